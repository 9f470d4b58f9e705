/*
 * Defines a toggle button: a ribbon button that stays pressed after a click. CreateElement builds
 * the visual element, and CreateSharedItem builds the SharedToggleButton from it, so the element
 * must exist first. The shared item holds the pressed, depress and group state. Load reads that
 * state from an XML node, and Save writes it back inside a "toggleButton" element. Pressed-state
 * images are loaded into a separate icon set.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;
using System.Drawing;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Toggle button.
	/// </summary>
	public partial class RibbonToggleButton : RibbonButton
	{
		/// <summary>
		/// Cached once per type and passed to the client designer when the property setters change
		/// Pressed or CanDepress on other buttons in the same group.
		/// </summary>
		private static PropertyDescriptor _pd_CanDepress;
		private static PropertyDescriptor _pd_Pressed;

		static RibbonToggleButton()
		{
			// Find is case-sensitive here and returns null if no property has exactly that name.
			PropertyDescriptorCollection pds = TypeDescriptor.GetProperties(typeof(RibbonToggleButton));
			_pd_CanDepress = pds.Find("CanDepress", false);
			_pd_Pressed = pds.Find("Pressed", false);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonToggleButton"/> class.
		/// </summary>
		public RibbonToggleButton()
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonToggleButton"/> class with specified small icon for this button.
		/// </summary>
		/// <param name="smallImage">The small (16x16) image for this button.</param>
		public RibbonToggleButton(Image smallImage)
			: base(String.Empty, smallImage, null)
		{
		}

		internal override void CreateElement()
		{
			this.XRibbonElement = new XRibbonToggleButton(this);
		}
		internal override void CreateSharedItem()
		{
			this.SharedItem = new SharedToggleButton(this.XRibbonToggleButton);
		}

		internal override void InitializeNew(RibbonItemCollection collection)
		{
			// A new item dropped into a collection starts with the localized default caption.
			this.Text = (string)Strings.MiscStrings.ToggleButton;
		}
		internal override RibbonItemTypeCode GetRibbonItemTypeCode()
		{
			return RibbonItemTypeCode.ToggleButton;
		}

		internal override void Load(XmlNode node, IRibbonControl rc)
		{
			// Pressed goes through its public setter, so loading a pressed button can unpress
			// other members of its group and raise the pressed events.
			this.LoadCommonProperties(node);

			// Button Properties:
			this.Pressed = XmlUtil.Read(node, "pressed", false);
			// A missing attribute reads as an empty string and falls back to ResetCanDepress,
			// which sets true. Otherwise Boolean.Parse accepts only "True" or "False", ignoring
			// case, and throws on anything else.
			string strCanDepress = XmlUtil.Read(node, "canDepress", String.Empty);
			if (strCanDepress.Length > 0)
				this.CanDepress = Boolean.Parse(strCanDepress);
			else
				this.ResetCanDepress();
			this.ToggleGroupName = XmlUtil.Read(node, "toggleGroupName", String.Empty);

			this.LoadButtonProperties(node);

			this.LoadImageProperties(node);

			// Pressed Image
			this.LoadPressedImageProperties(node);
		}

		internal override void Save(XmlWriter writer)
		{
			writer.WriteStartElement("toggleButton");

			this.SaveCommonProperties(writer);

			// Button Properties:
			XmlUtil.Write(writer, "pressed", this.Pressed, false);
			// Only a false value outside a toggle group is written, so a later Load of a file
			// without the attribute restores the default true.
			if (this.ShouldSerializeCanDepress())
			{
				writer.WriteAttributeString("canDepress", this.CanDepress.ToString());
			}
			if (this.ShouldSerializeToggleGroupName())
			{
				writer.WriteAttributeString("toggleGroupName", this.ToggleGroupName);
			}

			this.SaveButtonProperties(writer);
			this.SaveImageProperties(writer);

			// Save Pressed IconSet
			this.PressedIconSet.WriteXml(writer, "Pressed");

			writer.WriteEndElement();
		}

		internal void LoadPressedImageProperties(XmlNode node)
		{
			// The set is cleared first, so icons from an earlier load or assignment do not remain
			// mixed in.
			this.PressedIconSet.Clear();

			C1BitmapIcon smallPressedIcon = new C1BitmapIcon
			{
				ImageIndex = XmlUtil.Read(node, "smallPressedImageIndex", -1),
				ImageKey = XmlUtil.Read(node, "smallPressedImageKey", String.Empty),
				Source = XmlUtil.ReadImage(node, "pressedImage")
			};
			smallPressedIcon.Size = new Size(16, 16);
			// An icon counts as an image-list reference when its index is not -1 or its key is
			// non-empty. For example, smallPressedImageIndex 3 is added with the control's
			// SmallImageList, or a null list if there is no control. Index -1 with an empty key
			// and no pressedImage adds nothing.
			bool b0 = smallPressedIcon.ImageIndex != -1 || !String.IsNullOrEmpty(smallPressedIcon.ImageKey);
			if (b0)
				smallPressedIcon.ImageList = this.RibbonControl?.SmallImageList;
			if (b0 || smallPressedIcon.Source != null)
				this.PressedIconSet.Add(smallPressedIcon);

			C1BitmapIcon largePressedIcon = new C1BitmapIcon
			{
				ImageIndex = XmlUtil.Read(node, "largePressedImageIndex", -1),
				ImageKey = XmlUtil.Read(node, "largePressedImageKey", String.Empty),
				Source = XmlUtil.ReadImage(node, "largePressedImage")
			};
			largePressedIcon.Size = new Size(32, 32);
			bool b1 = largePressedIcon.ImageIndex != -1 || !String.IsNullOrEmpty(largePressedIcon.ImageKey);
			if (b1)
				largePressedIcon.ImageList = this.RibbonControl?.LargeImageList;
			if (b1 || largePressedIcon.Source != null)
				this.PressedIconSet.Add(largePressedIcon);

			// An "iconSetPressed" child node is read after the attribute icons, so its icons go
			// into the same set after them.
			XmlNode nodePressedIconSet = node.SelectSingleNode("iconSetPressed");
			if (nodePressedIconSet != null)
				this.PressedIconSet.ReadXml(nodePressedIconSet);
		}
	}
}
