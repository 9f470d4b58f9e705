/*
 * Shares the group name, text and text-image relation across the XRibbonGalleryItem elements in
 * SyncElements, on top of the common item values kept by the base class. Append copies these three
 * values onto a new element before the base adds it, and each setter pushes a changed value to all
 * elements.
 */
using System;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
	internal class SharedGalleryItem : SharedItem
	{
		private GalleryItemTextImageRelation _galleryItemTextImageRelation;
		private string _text = string.Empty;
		private string _groupName = string.Empty;

		#region Constructors & others

		internal SharedGalleryItem(XRibbonGalleryItem firstElement)
			: base(firstElement)
		{			
		}

		internal override void Append(XRibbonElement newElement)
		{
			XRibbonGalleryItem galleryItem = (XRibbonGalleryItem)newElement;
			galleryItem.GalleryItemTextImageRelation = _galleryItemTextImageRelation;
			galleryItem.Text = _text;
			galleryItem.GroupName = _groupName;
			base.Append(newElement);

		}

		#endregion

		#region Public properties

		internal string GroupName
		{
			get { return _groupName; }
			set
			{
				if (_groupName != value)
				{
					_groupName = value;
					foreach (XRibbonGalleryItem galleryItem in SyncElements)
						galleryItem.GroupName = value;
				}
			}
		}

		internal GalleryItemTextImageRelation GalleryItemTextImageRelation
		{
			get { return _galleryItemTextImageRelation; }
			set
			{
				if (_galleryItemTextImageRelation != value)
				{
					_galleryItemTextImageRelation = value;
					foreach (XRibbonGalleryItem galleryItem in SyncElements)
						galleryItem.GalleryItemTextImageRelation = value;
				}
			}
		}	

		/// <summary>
		/// Gets or sets text of which is shown on the gallery item.
		/// </summary>
		internal string Text
		{
			get { return _text; }
			set
			{
				// Null text is stored as an empty string, so setting null when the text is already
				// empty changes nothing.
				if (value == null) value = string.Empty;
				if (_text != value)
				{
					_text = value;
					foreach (XRibbonGalleryItem galleryItem in SyncElements)
						galleryItem.Text = value;
				}				
			}
		}

		#endregion

		#region Public events

		internal event EventHandler Click;		
		internal event MouseEventHandler ShowContextMenu;

		#endregion

		/// <summary>
		/// Returns the Click delegate so code outside the class can raise it. The result is null
		/// when there are no subscribers.
		/// </summary>
		internal EventHandler GetClickHandler()
		{
			return Click;
		}

		
		internal MouseEventHandler GetShowContextMenu()
		{
			return ShowContextMenu;
		}

	}
}
