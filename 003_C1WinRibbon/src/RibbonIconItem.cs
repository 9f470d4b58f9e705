/*
 * Stores an item's images in the shared item's IconSet, where icons are keyed by size, and exposes
 * them both as IconSet and as the hidden SmallImage and LargeImage properties. The constructor,
 * the image setters, XML loading and default initialization all add icons by size, and the
 * replacing paths remove any icon of that size first. LoadImageProperties reads the older image
 * index, key and image attributes and then an optional iconSet element, while SaveImageProperties
 * writes images only through the IconSet. IsDarkTheme chooses a background brush from the item's
 * owner to tell whether its icons sit on a dark surface.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Xml;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents the base items with image.
	/// </summary>
	public abstract class RibbonIconItem : RibbonItem, IThemedIconItem
	{
		// Public properties
		#region RibbonItem Interface

		/// <summary>
		/// Indicates if the image should be flipped horizontally in right-to-left mode.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonItem.FlipImageRtl", "Indicates if the image should be flipped horizontally in RightToLeft mode.")]
		[DefaultValue(false)]
		public virtual bool FlipImageRtl
		{
			get { return this.SharedItem.FlipImageRtl; }
			set
			{
				// The value is compared first, so assigning an unchanged value, as
				// LoadImageProperties often does, triggers no redraw.
				if (this.FlipImageRtl != value)
				{
					this.SharedItem.FlipImageRtl = value;
					// An item not yet attached to a control still stores the value in SharedItem
					// and simply skips the update.
					if (this.RibbonControl != null)
						this.RibbonControl.Update(true, false);
				}
			}
		}

		/// <summary>
		/// Indicates if the image can be scaled in high-resolution applications.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonItem.AllowImageScaling", "Indicates if the image can be scaled in high-resolution applications.")]
		[DefaultValue(true)]
		public virtual bool AllowImageScaling
		{
			get { return this.SharedItem.AllowImageScaling; }
			set
			{
				if (this.AllowImageScaling != value)
				{
					this.SharedItem.AllowImageScaling = value;
					if (this.RibbonControl != null)
						this.RibbonControl.Update(true, false);
				}
			}
		}

		/// <summary>
		/// Specifies the position of text and image relative to each other.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonItem.TextImageRelation", "Specifies the position of text and image relative to each other.")]
		[DefaultValue(TextImageRelation.Automatic)]
		public virtual TextImageRelation TextImageRelation
		{
			get { return this.SharedItem.TextImageRelation; }
			set
			{
				// Elements that lack image or large-image support silently keep the old value, and
				// this setter never asks the control to update.
				if (this.XRibbonElement.SupportsImageProperty() && this.XRibbonElement.SupportsLargeImage())
					this.SharedItem.TextImageRelation = value;
			}
		}

		/// <summary>
		/// Gets the icon set.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonItem.IconSet", "Gets the icon set.")]
		[Editor("C1.Win.Ribbon.Design.IconSetEditor, C1.Win.Ribbon.6.Design", typeof(UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public IconSet IconSet
		{
			get { return this.SharedItem.IconSet; }
		}

		#endregion

		// Protected constructors
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the RibbonIconItem type.
		/// </summary>
		protected RibbonIconItem(Image smallImage, Image largeImage)
		{
			// Each image becomes a bitmap icon keyed by its size constant, and a null image adds
			// nothing for that size.
			if (largeImage != null)
			{
				IconSet.Add(new C1BitmapIcon { Source = largeImage, Size = RibbonConst.Ribbon_LargeImageSize });
			}
			if (smallImage != null)
			{
				IconSet.Add(new C1BitmapIcon { Source = smallImage, Size = RibbonConst.Ribbon_SmallImageSize });
			}
		}

		#endregion

		// Internal methods
		#region Load/Save icons

		/// <summary>
		/// Load image properties from <see cref="System.Xml.XmlNode"/>.
		/// </summary>
		internal void LoadImageProperties(XmlNode node)
		{
			// The fallbacks match the DefaultValue attributes, so an absent attribute resets the
			// property rather than keeping its current value.
			this.FlipImageRtl = XmlUtil.Read(node, "flipImageRtl", false);
			this.AllowImageScaling = XmlUtil.Read(node, "allowImageScaling", true);

			// An empty result means the attribute is missing; a present but unknown name makes
			// Enum.Parse throw.
			string textImageRelation = XmlUtil.Read(node, "textImageRelation", string.Empty);
			if (textImageRelation.Length > 0)
				this.TextImageRelation = (TextImageRelation)Enum.Parse(typeof(TextImageRelation), textImageRelation);
			else
				this.TextImageRelation = TextImageRelation.Automatic;

			// Clearing first makes the loaded icons replace, rather than add to, those from the
			// constructor or InitializeImage.
			this.IconSet.Clear();
			C1BitmapIcon smallIcon = new C1BitmapIcon
			{
				ImageIndex = XmlUtil.Read(node, "smallImageIndex", -1),
				ImageKey = XmlUtil.Read(node, "smallImageKey", string.Empty),
				Source = XmlUtil.ReadImage(node, "image"),
				Size = new Size(16, 16)
			};
			// For example, smallImageIndex="3" with no key binds the icon to the control's
			// SmallImageList (null when detached) and adds it even without an image, whereas no
			// index, no key and no image adds nothing.
			bool useSmallImageList = (smallIcon.ImageIndex != -1 || !string.IsNullOrEmpty(smallIcon.ImageKey));
			if (useSmallImageList)
				smallIcon.ImageList = this.RibbonControl?.SmallImageList;
			if (useSmallImageList || smallIcon.Source != null)
				this.IconSet.Add(smallIcon);

			C1BitmapIcon largeIcon = new C1BitmapIcon
			{
				ImageIndex = XmlUtil.Read(node, "largeImageIndex", -1),
				ImageKey = XmlUtil.Read(node, "largeImageKey", string.Empty),
				Source = XmlUtil.ReadImage(node, "largeImage"),
				Size = new Size(32, 32)
			};
			bool useLargeImageList = (largeIcon.ImageIndex != -1 || !string.IsNullOrEmpty(largeIcon.ImageKey));
			if (useLargeImageList)
				largeIcon.ImageList = this.RibbonControl?.LargeImageList;
			if (useLargeImageList || largeIcon.Source != null)
				this.IconSet.Add(largeIcon);

			// The iconSet element is read last, on top of any icons already added from the
			// attributes above.
			XmlNode iconSetNode = node.SelectSingleNode("iconSet");
			if (iconSetNode != null)
				this.IconSet.ReadXml(iconSetNode);
		}

		/// <summary>
		/// Save image properties to <see cref="System.Xml.XmlWriter"/>.
		/// </summary>
		internal void SaveImageProperties(XmlWriter writer)
		{
			XmlUtil.Write(writer, "flipImageRtl", this.FlipImageRtl, false);
			XmlUtil.Write(writer, "allowImageScaling", this.AllowImageScaling, true);
			// Automatic is left out, matching the fallback LoadImageProperties uses when the
			// attribute is absent.
			if (this.TextImageRelation != TextImageRelation.Automatic)
				writer.WriteAttributeString("textImageRelation", this.TextImageRelation.ToString());

			// Index and key attributes are never written; all icons go out through the IconSet.
			this.IconSet.WriteXml(writer, "");
		}

		#endregion

		// Hidden properties
		#region Hidden properties

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public virtual Image LargeImage
		{
			// Returns null when no icon has this size or when that icon is not a bitmap icon.
			get { return GetIcon(RibbonConst.Ribbon_LargeImageSize); }
			set
			{
				// Large images need both image and large-image support, while SmallImage needs
				// only image support.
				if (this.XRibbonElement.SupportsImageProperty() && this.XRibbonElement.SupportsLargeImage())
					AddIcon(value, RibbonConst.Ribbon_LargeImageSize);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public virtual Image SmallImage
		{
			get { return GetIcon(RibbonConst.Ribbon_SmallImageSize); }
			set
			{
				if (this.XRibbonElement.SupportsImageProperty())
					AddIcon(value, RibbonConst.Ribbon_SmallImageSize);
			}
		}

		#endregion

		// Implement IThemedIconItem interface
		#region Implement IThemedIconItem interface

		bool IThemedIconItem.IsDarkTheme()
		{
			IRibbonItem itemOwner = this.ItemOwner;

			C1BackstageView backstageView = itemOwner as C1BackstageView;
			if (backstageView != null)
			{
				// Inside a backstage view, only items in the left panes count as dark, whatever
				// the ribbon style is.
				return backstageView.LeftPaneItems.Contains((RibbonItem)this)
					|| backstageView.LeftBottomPaneItems.Contains((RibbonItem)this);
			}

			// With no attached control or style, the item is treated as light.
			RibbonStyle style = this.RibbonControl?.RibbonStyle;
			if (style == null)
				return false;

			IBrushProvider brushProvider = null;
			// A simplified overflow panel uses the group popup background; an item directly in a
			// group, or in a toggle group inside a group, uses the tab background; every other
			// owner leaves the provider null and so yields false.
			if (this.XRibbonElement.IsHostedInMoreSimplifiedPanel)
			{
				brushProvider = style.BrushSet.GetBrushProvider(StyleBrush.GroupPopupBackground);
			}
			else if (itemOwner is RibbonGroup ||
				itemOwner is RibbonToggleGroup && (itemOwner?.Owner is RibbonGroup))
			{
				brushProvider = style.BrushSet.GetBrushProvider(StyleBrush.TabBackground2);
			}
			// Dark means the chosen brush's color is not light.
			return brushProvider != null && !Util.IsLightColor(brushProvider.GetBrushColor());
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Remove an icon and add a new one with the proper image properties.
		/// </summary>
		private void AddIcon(Image image, Size imageSize)
		{
			// Removing before adding keeps at most one icon per size, and assigning null just
			// removes that size.
			if (this.IconSet.Contains(imageSize))
				this.IconSet.Remove(imageSize);

			if (image != null)
			{
				C1BitmapIcon icon = new C1BitmapIcon
				{
					Source = image,
					Size = imageSize
				};
				this.IconSet.Add(icon);
			}
		}

		/// <summary>
		/// Get the image for imageSize.
		/// </summary>
		private Image GetIcon(Size imageSize)
		{
			// The Contains check keeps the size indexer from being used for a missing size.
			if (this.IconSet.Contains(imageSize))
			{
				var icon = this.IconSet[imageSize] as C1BitmapIcon;
				if (icon != null)
					return icon.Source;
			}
			return null;
		}

		#endregion

		#region InitializeNew

		/// <summary>
		/// Initialize new item.
		/// </summary>
		internal override void InitializeNew(RibbonItemCollection collection)
		{
			this.InitializeImage(collection);
		}

		/// <summary>
		/// Initialize default image properties.
		/// </summary>
		internal void InitializeImage(RibbonItemCollection collection)
		{
			// Without a collection, the IconSet is left unchanged.
			if (collection == null)
				return;

			C1BitmapIcon icon = new C1BitmapIcon();
			IRibbonItem itemOwner = collection.Owner;
			// For example, an item added to a RibbonApplicationMenu's Items list, or to a non-list
			// item owned by the menu, gets the large default, and an item in an ordinary group
			// gets the small one.
			if (itemOwner != null 
				&& ((itemOwner is RibbonApplicationMenu && collection.ListType == ItemListType.Items)
					|| (!(itemOwner is RibbonListItem) && itemOwner.Owner is RibbonApplicationMenu)))
			{
				icon.Key = "DefaultLargeImage";
				icon.ImageList = "DefaultLargeImage";
				icon.Size = RibbonConst.Ribbon_LargeImageSize;
				// Replacing any icon of the same size keeps a single default icon for that size.
				if (this.IconSet.Contains(icon.Size))
					this.IconSet.Remove(icon.Size);
				this.IconSet.Add(icon);
			}
			else
			{
				icon.Key = "DefaultImage";
				icon.ImageList = "DefaultImage";
				icon.Size = RibbonConst.Ribbon_SmallImageSize;
				if (this.IconSet.Contains(icon.Size))
					this.IconSet.Remove(icon.Size);
				this.IconSet.Add(icon);
			}
		}
		#endregion
	}
}
