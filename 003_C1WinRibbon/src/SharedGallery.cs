/*
 * Keeps several XRibbonGallery elements that stand for one gallery in step by storing the shared
 * values in fields and copying them onto every element in the inherited SyncElements list. Each
 * setter stores a changed value and then pushes it to all elements. Append copies every stored
 * value onto an element before the base class adds it, so a gallery added later starts in the same
 * state as the others. The shared items panel is subscribed for its drop-down-closed and
 * selected-view events, which are relayed to every gallery. Event delegates are handed out through
 * getter methods so code outside the class can raise them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using C1.Framework;

namespace C1.Win.Ribbon
{
	internal class SharedGallery : SharedDropDown
	{
		private bool _allowGroupFiltering;
		private bool _allowZooming;
		private RibbonControlHost _itemsPanel;
		private string _text = string.Empty;
		private string _selectedGroupName = string.Empty;
		/// <summary>
		/// Item size and spacing start from the RibbonConst defaults. The setters below keep each
		/// size dimension within 1..1000 and each spacing dimension within 0..1000.
		/// </summary>
		private Size _itemSize = RibbonConst.Gallery_DefaultItemSize;
		private Size _itemSpacing = RibbonConst.Gallery_DefaultItemSpacing;
		private int _visibleItems = 3;
		/// <summary>
		/// Starts at -1. The SelectedIndex setter compares against it to choose between selecting a
		/// new item and only scrolling.
		/// </summary>
		private int _selectedIndex = -1;
		private bool _gripHandleVisible = true;
		private bool _expanded = true;
		private bool _showInMore = true;

		#region Constructors & others

		internal SharedGallery(XRibbonGallery firstElement)
			: base(firstElement)
		{
		}

		/// <summary>
		/// This also runs for the first gallery, from the base constructor. C# runs this class's
		/// field initializers before the base constructor, so the defaults above are already set
		/// when they are copied here.
		/// </summary>
		internal override void Append(XRibbonElement newElement)
		{
			XRibbonGallery gallery = (XRibbonGallery)newElement;
			gallery.CanAppearExpanded = _expanded;
			gallery.Text = _text;
			gallery.ItemSize = _itemSize;
			gallery.ItemSpacing = _itemSpacing;
			gallery.VisibleItems = _visibleItems;
			gallery.GripHandleVisible = _gripHandleVisible;
			gallery.AllowGroupFiltering = _allowGroupFiltering;
			gallery.AllowZooming = _allowZooming;
			gallery.ShowInMore = _showInMore;			
			gallery.ItemsPanel = _itemsPanel;
			base.Append(newElement);
		}
		/// <summary>
		/// Detaches the shared items panel from the leaving gallery before the base class drops it
		/// from SyncElements.
		/// </summary>
		internal override void Remove(XRibbonElement element)
		{	
			((XRibbonGallery)element).ItemsPanel = null;
			base.Remove(element);			
		}

		#endregion

		#region Public properties

		internal bool ShowInMore
		{
			get { return _showInMore; }
			set
			{
				// As in most setters here, an equal value is ignored, so the elements are touched
				// only on a real change.
				if (_showInMore != value)
				{
					_showInMore = value;
					foreach (XRibbonElement el in SyncElements)
						el.ShowInMore = value;
				}
			}
		}

		internal string SelectedGroupName
		{
			get { return _selectedGroupName; }
			set
			{
				if (_selectedGroupName != value)
				{
					_selectedGroupName = value;
					foreach (XRibbonGallery gallery in SyncElements)
						gallery.SelectedGroupName = value;
				}
			}
		}
		
		internal bool AllowZooming
		{
			get { return _allowZooming; }
			set
			{
				if (_allowZooming != value)
				{					
					_allowZooming = value;
					foreach (XRibbonGallery gallery in SyncElements)
						gallery.AllowZooming = value;
				}
			}
		}
		internal bool AllowGroupFiltering
		{
			get { return _allowGroupFiltering; }
			set
			{
				if (_allowGroupFiltering != value)
				{
					_allowGroupFiltering = value;
					foreach (XRibbonGallery gallery in SyncElements)
						gallery.AllowGroupFiltering = value;
				}
			}
		}

		/// <summary>
		/// Should the gallery appear expanded?
		/// </summary>
		internal bool Expanded
		{
			get { return _expanded; }
			set
			{
				if (_expanded != value)
				{
					_expanded = value;
					foreach (XRibbonElement el in SyncElements)
						((XRibbonGallery)el).CanAppearExpanded = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets text.
		/// </summary>
		internal string Text
		{
			get { return _text; }
			set
			{
				if (_text != value)
				{
					_text = value;
					foreach (XRibbonGallery gallery in SyncElements)
						gallery.Text = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the size of item which will be used as a default in the gallery.
		/// </summary>
		internal Size ItemSize
		{
			get { return _itemSize; }
			set
			{
				// Each out-of-range dimension is reported through a Util constraint helper. For
				// example, Size(0, 40) fails the width check against 1, and Size(40, 1200) fails
				// the height check against 1000.
				if (value.Width < 1) Util.ConstraintGE("RibbonGallery.ItemSize.Width", value.Width, 1);
				if (value.Height < 1) Util.ConstraintGE("RibbonGallery.ItemSize.Height", value.Height, 1);
				if (value.Width > 1000) Util.ConstraintLE("RibbonGallery.ItemSize.Width", value.Width, 1000);
				if (value.Height > 1000) Util.ConstraintLE("RibbonGallery.ItemSize.Height", value.Height, 1000);
				if (_itemSize != value)
				{
					_itemSize = value;
					foreach (XRibbonGallery gallery in SyncElements)
						gallery.ItemSize = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the spacing between the items.
		/// </summary>
		internal Size ItemSpacing
		{
			get { return _itemSpacing; }
			set
			{
				// Spacing may be zero, unlike item size, so the lower bound here is 0.
				if (value.Width < 0) Util.ConstraintGE("RibbonGallery.ItemSpacing.Width", value.Width, 0);
				if (value.Height < 0) Util.ConstraintGE("RibbonGallery.ItemSpacing.Height", value.Height, 0);
				if (value.Width > 1000) Util.ConstraintLE("RibbonGallery.ItemSpacing.Width", value.Width, 1000);
				if (value.Height > 1000) Util.ConstraintLE("RibbonGallery.ItemSpacing.Height", value.Height, 1000);
				if (_itemSpacing != value)
				{
					_itemSpacing = value;
					foreach (XRibbonGallery gallery in SyncElements)
						gallery.ItemSpacing = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the base number of lines of items which is used to calculate height of the gallery.
		/// </summary>
		internal int VisibleItems
		{
			get { return _visibleItems; }
			set
			{
				// A zero or negative line count is reported as a positivity constraint.
				if (value <= 0) Util.ConstraintPositive("RibbonGallery.VisibleItems");
				if (_visibleItems != value)
				{
					_visibleItems = value;
					foreach (XRibbonGallery gallery in SyncElements)
						gallery.VisibleItems = value;
				}
			}
		}

		internal bool GripHandleVisible
		{
			get { return _gripHandleVisible; }
			set
			{
				if (_gripHandleVisible != value)
				{
					_gripHandleVisible = value;
					foreach (XRibbonGallery gallery in SyncElements)
						gallery.GripHandleVisible = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the index of the selected item.
		/// </summary>
		internal int SelectedIndex
		{
			get { return _selectedIndex; }
			set
			{
				// Setting the current index again does not reselect anything. It only scrolls the
				// expanded galleries back to the selected item, for example when 4 is assigned
				// while the index is already 4.
				if (_selectedIndex != value)
				{
					_selectedIndex = value;
					foreach (XRibbonGallery gallery in SyncElements)
						gallery.SetSelectedIndex(value);
				}
				else ScrollToSelectedItem();
			}
		}
		/// <summary>
		/// Only expanded galleries are handled. When the host control is missing or hidden the
		/// scroll cannot happen now, so FirstLayout is set on that gallery instead.
		/// </summary>
		internal void ScrollToSelectedItem()
		{
			foreach (XRibbonGallery gallery in SyncElements)
			{
				if (gallery.IsExpanded)
				{
					Control c = gallery.HostControl;
					if (c != null && c.Visible) gallery.ScrollToSelectedItem();
					else gallery.FirstLayout = true;
				}
			}
		}

		internal RibbonControlHost ItemsPanel
		{
			get { return _itemsPanel; }
			set
			{
				// The old panel is unhooked before the field changes and the new one is hooked
				// afterwards, so no handlers remain on a replaced panel. The equality check keeps
				// a repeated assignment from subscribing twice.
				if (_itemsPanel != value)
				{
					UnhookItemsPanel();
					_itemsPanel = value;

					foreach (XRibbonGallery gallery in SyncElements)
						gallery.ItemsPanel = value;
					
					HookItemsPanel();
				}
			}
		}
		
		/// <summary>
		/// Does nothing when no panel is set or when its Control is not an IGalleryItemsPanel.
		/// </summary>
		private void UnhookItemsPanel()
		{
			{
				if (_itemsPanel?.Control is IGalleryItemsPanel panel)
				{
					panel.DropDownClosed -= GalleryItemsPanel_DropDownClosed;
					panel.SelectedViewChanged -= GalleryItemsPanel_SelectedViewChanged;
				}
			}
		}
		private void HookItemsPanel()
		{
			{
				if (_itemsPanel?.Control is IGalleryItemsPanel panel)
				{
					panel.DropDownClosed += GalleryItemsPanel_DropDownClosed;
					panel.SelectedViewChanged += GalleryItemsPanel_SelectedViewChanged;
				}
			}
		}

		/// <summary>
		/// Scrolls every gallery to the view rectangle chosen in the panel.
		/// </summary>
		private void GalleryItemsPanel_SelectedViewChanged(object sender, SelectedViewChangedEventArgs e)
		{
			foreach (XRibbonGallery gallery in SyncElements)
				gallery.ScrollToRect(e.SelectedView);
		}

		/// <summary>
		/// Closing the panel's drop-down clears IsDroppedDown on all galleries.
		/// </summary>
		private void GalleryItemsPanel_DropDownClosed(object sender, EventArgs e)
		{
			foreach (XRibbonGallery gallery in SyncElements)
				gallery.IsDroppedDown = false;
		}

		#endregion

		#region Public events

		internal event EventHandler SelectedIndexChanged;
		internal event EventHandler<GalleryEventArgs> HighlightedItemChanged;
		internal event EventHandler<DrawItemEventArgs> DrawItem;

		#endregion
		

		/// <summary>
		/// An event can only be invoked inside its declaring class, so these getters return the
		/// current delegate for other code to call. The result is null when nothing is subscribed.
		/// </summary>
		internal EventHandler GetSelectedIndexChangedHandler()
		{
			return SelectedIndexChanged;
		}

		internal EventHandler<GalleryEventArgs> GetHighlightedItemChangedHandler()
		{
			return HighlightedItemChanged;
		}

		internal EventHandler<DrawItemEventArgs> GetDrawItemHandler()
		{
			return DrawItem;
		}
	}
}
