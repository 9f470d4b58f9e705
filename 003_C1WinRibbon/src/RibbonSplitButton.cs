using System;
using System.Windows.Forms;
using System.ComponentModel;
using C1.Util.Win;
using C1.Framework;
using C1.Win.Ribbon.Localization;
using System.Drawing;
using System.Xml;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents the split button which allows user to select from a couple of action choices.
	/// </summary>
	[DefaultEvent("Click")]
	public class RibbonSplitButton : RibbonDropDownBase, ILargeDropDownItems
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="C1.Win.Ribbon.RibbonSplitButton"/> class.
		/// </summary>
		public RibbonSplitButton()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="C1.Win.Ribbon.RibbonSplitButton"/> class.
		/// </summary>
		/// <param name="text">Button text.</param>
		public RibbonSplitButton(string text)
			: this(text, null, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="C1.Win.Ribbon.RibbonSplitButton"/> class.
		/// </summary>
		/// <param name="text">Button text.</param>
		/// <param name="smallImage">Image for <see cref="P:C1.Win.Ribbon.RibbonItem.SmallImage"/> property.</param>
		public RibbonSplitButton(string text, Image smallImage) :
			this(text, smallImage, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="C1.Win.Ribbon.RibbonSplitButton"/> class.
		/// </summary>
		/// <param name="text">Button text.</param>
		/// <param name="smallImage">Image for <see cref="P:C1.Win.Ribbon.RibbonItem.SmallImage"/> property.</param>
		/// <param name="largeImage">Image for <see cref="P:C1.Win.Ribbon.RibbonItem.LargeImage"/> property.</param>
		public RibbonSplitButton(string text, Image smallImage, Image largeImage) :
			base(smallImage, largeImage)
		{
			Text = text;
		}

		internal override void CreateElement()
		{
			XRibbonElement = new XRibbonSplitButton(this);
		}

		internal override void CreateSharedItem()
		{
			SharedItem = new SharedSplitButton(XRibbonSplitButton);
		}

		internal override void InitializeNew(RibbonItemCollection collection)
		{
			InitializeImage(collection);
			// Newly created items get localized default text in place of an empty string.
			Text = Strings.MiscStrings.SplitButton;
		}

		internal override RibbonItemTypeCode GetRibbonItemTypeCode()
		{
			return RibbonItemTypeCode.SplitButton;
		}

		internal override bool SetRibbonControl(IRibbonControl ribbonControl)
		{
			if (base.SetRibbonControl(ribbonControl))
			{
				// This registers a shortcut that was assigned before the item had a ribbon
				// control.
				if (ShortcutKeys != Keys.None)
					ribbonControl.AddShortcut(SharedItem, ShortcutKeys);
				return true;
			}
			return false;
		}

		internal override string GetEditorCaption(ItemListType listType)
		{
			switch (listType)
			{
				case ItemListType.Items:
					return Strings.MiscStrings.SplitButtonItemsCE;
				default:
					return null;
			}
		}

		internal override string GetTextLabel()
		{
			return Text;
		}

		internal override void Load(XmlNode node, IRibbonControl rc)
		{
			base.Load(node, rc);
			// Pressed images are loaded after the base properties, from the same node.
			LoadPressedImageProperties(node);
		}

		internal override void LoadDropDownProperties(XmlNode node)
		{
			// Each attribute falls back to the same default that SaveDropDownProperties omits, so
			// values left at their defaults round-trip without being stored.
			Text = XmlUtil.Read(node, "text", string.Empty);
			KeyTip = XmlUtil.Read(node, "keyTip", string.Empty);
			string shortcutKey = XmlUtil.Read(node, "shortcutKey", string.Empty);
			// A missing or empty attribute means no shortcut. Save omits the attribute for
			// Keys.None, so the two round-trip.
			if (shortcutKey.Length != 0)
				ShortcutKeys = Util.ParseKeys(shortcutKey);
			else
				ShortcutKeys = Keys.None;
			string dropDownAlign = XmlUtil.Read(node, "dropDownAlign", string.Empty);
			// Enum.Parse throws on a name that is not a DropDownAlignment member. An absent
			// attribute falls back to Default, which Save never writes.
			if (dropDownAlign.Length > 0)
				DropDownAlign = (DropDownAlignment)Enum.Parse(typeof(DropDownAlignment), dropDownAlign);
			else
				DropDownAlign = DropDownAlignment.Default;
			LargeItemDropDownWidth = XmlUtil.Read(node, "largeItemDropDownWidth", 0);
			MaxDropDownItems = XmlUtil.Read(node, "maxDropDownItems", 0);
			GripHandleVisible = XmlUtil.Read(node, "gripHandleVisible", false);
			ButtonEnabled = XmlUtil.Read(node, "buttonEnabled", true);
			ToggleOnClick = XmlUtil.Read(node, "toggleOnClick", false);
			// Pressed is read last, after ToggleOnClick. If the loaded value differs from the
			// current one, the setter raises PressedChanged during load.
			Pressed = XmlUtil.Read(node, "pressed", false);
		}

		internal override void Save(XmlWriter writer)
		{
			writer.WriteStartElement("splitButton");
			// Base attributes have to be written before the pressed icon set's child content,
			// because XmlWriter does not accept attributes after child elements have been written.
			base.Save(writer);
			PressedIconSet.WriteXml(writer, "Pressed");
			writer.WriteEndElement();
		}

		internal override void SaveDropDownProperties(XmlWriter writer)
		{
			XmlUtil.Write(writer, "text", Text, string.Empty);
			XmlUtil.Write(writer, "keyTip", KeyTip, string.Empty);
			string shortcutKey = string.Empty;
			if (ShortcutKeys != Keys.None)
				shortcutKey = Util.FormatKeys(ShortcutKeys);
			XmlUtil.Write(writer, "shortcutKey", shortcutKey, string.Empty);
			// Written only when not Default, matching the fallback in LoadDropDownProperties.
			if (DropDownAlign != DropDownAlignment.Default)
				writer.WriteAttributeString("dropDownAlign", DropDownAlign.ToString());
			XmlUtil.Write(writer, "largeItemDropDownWidth", LargeItemDropDownWidth, 0);
			XmlUtil.Write(writer, "maxDropDownItems", MaxDropDownItems, 0);
			XmlUtil.Write(writer, "gripHandleVisible", GripHandleVisible, false);
			XmlUtil.Write(writer, "buttonEnabled", ButtonEnabled, true);
			XmlUtil.Write(writer, "toggleOnClick", ToggleOnClick, false);
			XmlUtil.Write(writer, "pressed", Pressed, false);
		}

		internal void LoadPressedImageProperties(XmlNode node)
		{
			// Clear first so that loading replaces any pressed icons already present instead of
			// adding to them.
			PressedIconSet.Clear();
			C1BitmapIcon defaultSmallIcon = new C1BitmapIcon
			{
				ImageIndex = XmlUtil.Read(node, "smallPressedImageIndex", -1),
				ImageKey = XmlUtil.Read(node, "smallPressedImageKey", string.Empty),
				Source = XmlUtil.ReadImage(node, "pressedImage"),
			};
			((C1Icon)defaultSmallIcon).Size = new Size(16, 16);
			// An index of -1 and an empty key both mean "no image list entry". The ribbon's small
			// image list is attached only when one of them is set.
			bool imageListAssigned = (defaultSmallIcon.ImageIndex != -1 || !string.IsNullOrEmpty(defaultSmallIcon.ImageKey));
			if (imageListAssigned)
				defaultSmallIcon.ImageList = RibbonControl?.SmallImageList;
			// The icon is kept only if it refers to an image list entry or carries its own bitmap.
			// With neither, nothing is added, so an empty layout leaves PressedIconSet empty.
			if (imageListAssigned || defaultSmallIcon.Source != null)
				PressedIconSet.Add(defaultSmallIcon);
			C1BitmapIcon defaultLargeIcon = new C1BitmapIcon
			{
				ImageIndex = XmlUtil.Read(node, "largePressedImageIndex", -1),
				ImageKey = XmlUtil.Read(node, "largePressedImageKey", string.Empty),
				Source = XmlUtil.ReadImage(node, "largePressedImage"),
			};
			((C1Icon)defaultLargeIcon).Size = new Size(32, 32);
			// Same rule as for the small icon, but using the large image list and a 32x32 size.
			imageListAssigned = (defaultLargeIcon.ImageIndex != -1 || !string.IsNullOrEmpty(defaultLargeIcon.ImageKey));
			if (imageListAssigned)
				defaultLargeIcon.ImageList = RibbonControl?.LargeImageList;
			if (imageListAssigned || defaultLargeIcon.Source != null)
				PressedIconSet.Add(defaultLargeIcon);
			// An explicit "iconSetPressed" child element is read after the legacy attributes, so
			// its icons are merged into whatever those attributes produced.
			XmlNode iconSet = node.SelectSingleNode("iconSetPressed");
			if (iconSet != null)
				PressedIconSet.ReadXml(iconSet);
		}

		internal XRibbonSplitButton XRibbonSplitButton
		{
			get
			{
				// The element created in CreateElement is always an XRibbonSplitButton, so this
				// cast holds once it exists.
				return (XRibbonSplitButton)XRibbonElement;
			}
		}

		internal SharedSplitButton SharedSplitButton
		{
			get
			{
				// SharedItem is created in CreateSharedItem as a SharedSplitButton, so this cast
				// holds once it exists.
				return (SharedSplitButton)SharedItem;
			}
		}

		#region Public properties

		#region DependentProperties

		/// <summary>
		/// Gets or sets a value indicating if this <see cref="RibbonItem"/> can be shown in drop down part of the More button when ribbon is simplified.
		/// </summary>
		[DefaultValue(true)]
		[C1Category("Behavior")]
		[C1Description("RibbonItem.ShowInMore", "Gets or sets a value indicating if this RibbonItem can be shown in drop down part of the More button when ribbon is simplified.")]
		public bool ShowInMore
		{
			get
			{
				return SharedSplitButton.ShowInMore;
			}
			set
			{
				SharedSplitButton.ShowInMore = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public override bool CanBeAddedToQat
		{
			get
			{
				return base.CanBeAddedToQat;
			}
			set
			{
				base.CanBeAddedToQat = value;
			}
		}

		#endregion

		#region Independent Properties

		/// <summary>
		/// Gets or sets the text associated with the split button.
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		[C1Category("Appearance")]
		[C1Description("RibbonSplitButton.Text", "Gets or sets the text associated with the split button.")]
		public string Text
		{
			get { return SharedSplitButton.Text; }
			set { SharedSplitButton.Text = value; }
		}

		/// <summary>
		/// Gets or sets the KeyTip providing keyboard access to a <see cref="RibbonSplitButton"/>.
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		[C1Description("RibbonSplitButton.KeyTip", "Gets or sets the KeyTip providing keyboard access to a RibbonSplitButton.")]
		[C1Category("Behavior")]
		public string KeyTip
		{
			get
			{
				return SharedSplitButton.KeyTip;
			}
			set
			{
				SharedSplitButton.KeyTip = value;
			}
		}

		/// <summary>
		/// The shortcut keys associated with the split button.
		/// </summary>
		[DefaultValue(Keys.None)]
		[Localizable(true)]
		[C1Category("Behavior")]
		[C1Description("RibbonSplitButton.ShortcutKeys", "The shortcut keys associated with the split button.")]
		public Keys ShortcutKeys
		{
			get
			{
				return SharedSplitButton.ShortcutKeys;
			}
			set
			{
				// If the value is unchanged, validation and shortcut registration are skipped.
				if (ShortcutKeys != value)
				{
					string keyString = Util.FormatKeys(value);
					// Keys.None is always accepted and clears the shortcut. Any other value must
					// pass ToolStripManager.IsValidShortcut. If it fails, the exception is thrown
					// before the shared value is changed, so the old shortcut stays.
					if (value != Keys.None &&
						!System.Windows.Forms.ToolStripManager.IsValidShortcut(value))
					{
						throw new InvalidEnumArgumentException(string.Format(Strings.MiscStrings.KeysNotShortcut, keyString));
					}
					SharedSplitButton.ShortcutKeys = value;
					// The shortcut is registered here only when the item is already attached to a
					// ribbon control. Otherwise SetRibbonControl registers it when the item is
					// attached.
					if (ItemOwner != null && ItemOwner.RibbonControl != null)
						ItemOwner.RibbonControl.AddShortcut(SharedItem, value);
				}
			}
		}

		/// <summary>
		/// The direction of the drop-down portion relative to this component.
		/// </summary>
		[DefaultValue(DropDownAlignment.Default)]
		[Localizable(true)]
		[C1Category("Appearance")]
		[C1Description("RibbonDropDownBase.DropDownAlign", "Alignment of the drop-down portion relative to this component.")]
		public DropDownAlignment DropDownAlign
		{
			get { return SharedSplitButton.DropDownAlign; }
			set { SharedSplitButton.DropDownAlign = value; }
		}

		/// <summary>
		/// Specifies the width of a drop-down menu with large items if the value is greter then 100.
		/// Large items (buttons and menus) show the <see cref="RibbonItem.Description"/> text.
		/// </summary>
		[DefaultValue(0)]
		[C1Category("Behavior")]
		[C1Description("RibbonSplitButton.LargeItemDropDownWidth", "Specifies the width of a drop-down menu with large items if the value is greater than 100. Large items (buttons and menus) show the Description text.")]
		public int LargeItemDropDownWidth
		{
			get
			{
				return SharedSplitButton.LargeItemDropDownWidth;
			}
			set
			{
				SharedSplitButton.LargeItemDropDownWidth = value;
			}
		}

		/// <summary>
		/// Specifies the size of the drop down items.
		/// </summary>
		[DefaultValue(ItemSize.Auto)]
		[C1Category("Behavior")]
		[C1Description("RibbonSplitButton.PreferredItemSize", "Specifies the size of the drop down items.")]
		public ItemSize PreferredItemSize
		{
			get
			{
				return SharedSplitButton.PreferredItemSize;
			}
			set
			{
				SharedSplitButton.PreferredItemSize = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum number of items to display in the drop-down list.
		/// </summary>
		[DefaultValue(0)]
		[C1Category("Behavior")]
		[C1Description("RibbonSplitButton.MaxDropDownItems", "Gets or sets the maximum number of items to display in the drop-down list.")]
		public virtual int MaxDropDownItems
		{
			get
			{
				return SharedSplitButton.MaxDropDownItems;
			}
			set
			{
				SharedSplitButton.MaxDropDownItems = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the drop-down can be resized.
		/// </summary>
		[DefaultValue(false)]
		[C1Category("Appearance")]
		[C1Description("RibbonSplitButton.GripHandleVisible", "Gets or sets a value indicating whether the drop-down can be resized.")]
		public virtual bool GripHandleVisible
		{
			get
			{
				return SharedSplitButton.GripHandleVisible;
			}
			set
			{
				SharedSplitButton.GripHandleVisible = value;
			}
		}

		/// <summary>
		/// Indicates whether the button portion of the split button is enabled or disabled. It doesn't affect the state of the drop-down.
		/// </summary>
		[DefaultValue(true)]
		[C1Category("Behavior")]
		[C1Description("RibbonSplitButton.ButtonEnabled", "Indicates whether the button portion of the split button is enabled or disabled. It doesn't affect the state of the drop-down.")]
		public bool ButtonEnabled
		{
			get
			{
				return SharedSplitButton.ButtonEnabled;
			}
			set
			{
				SharedSplitButton.ButtonEnabled = value;
			}
		}

		/// <summary>
		/// Indicates whether the split button should remain in pressed state after clicking on it.
		/// </summary>
		[DefaultValue(false)]
		[C1Category("Behavior")]
		[C1Description("RibbonSplitButton.ToggleOnClick", "Indicates whether the split button should remain in pressed state after clicking on it.")]
		public bool ToggleOnClick
		{
			get
			{
				return SharedSplitButton.ToggleOnClick;
			}
			set
			{
				SharedSplitButton.ToggleOnClick = value;
			}
		}

		/// <summary>
		/// Gets the icon set for the Pressed state.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Editor("C1.Win.Ribbon.Design.IconSetEditor, C1.Win.Ribbon.6.Design", typeof(UITypeEditor))]
		[C1Category("Appearance")]
		[C1Description("RibbonSplitButton.PressedIconSet", "Gets the icon set for the Pressed state.")]
		public IconSet PressedIconSet
		{
			get
			{
				return SharedSplitButton.PressedIconSet;
			}
		}

		/// <summary>
		/// Indicates whether the split button is pressed (toggled).
		/// </summary>
		[DefaultValue(false)]
		[C1Category("Appearance")]
		[C1Description("RibbonSplitButton.Pressed", "Indicates whether the split button is pressed (toggled).")]
		public bool Pressed
		{
			get
			{
				return SharedSplitButton.Pressed;
			}
			set
			{
				// PressedChanged fires only on an actual change. Setting the same value twice
				// raises it once.
				if (SharedSplitButton.Pressed != value)
				{
					SharedSplitButton.Pressed = value;
					RaisePressedChanged();
				}
			}
		}
		#endregion
		#endregion

		#region Public events

		/// <summary>
		/// Occurs when the button is clicked.
		/// </summary>
		[C1Category("Action")]
		[C1Description("RibbonSplitButton.Click", "Occurs when the button is clicked.")]
		public event EventHandler Click
		{
			add
			{
				SharedSplitButton.Click += value;
			}
			remove
			{
				// Removal tolerates a missing shared item. Adding does not check for one.
				if (SharedSplitButton != null)
					SharedSplitButton.Click -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="Click"/> event.
		/// </summary>
		/// <param name="e"><see cref="EventArgs"/> instance containing the event data.</param>
		protected virtual void OnClick(EventArgs e)
		{
			// Handlers are stored on the shared item but invoked with this instance as the sender.
			EventHandler eh = SharedSplitButton.GetClickHandler();
			if (eh != null)
				eh(this, e);
		}

		/// <summary>
		/// Raises <see cref="Click"/> event.
		/// </summary>
		internal void RaiseClick()
		{
			if (!IsDisposed)
			{
				// Mouse capture is released before handlers run, so a handler that opens a dialog
				// or menu gets normal mouse input.
				Win32.ReleaseCapture();
				OnClick(EventArgs.Empty);
				// Handlers attached directly through Click run first, then the general ribbon
				// event.
				RaiseRibbonEvent(RibbonEventType.Click);
			}
		}

		/// <summary>
		/// Occurs whenever the Pressed property is changed.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonToggleButton.PressedChanged", "Occurs whenever the Pressed property is changed.")]
		public event EventHandler PressedChanged
		{
			add
			{
				SharedSplitButton.PressedChanged += value;
			}
			remove
			{
				// Removal tolerates a missing shared item. Adding does not check for one.
				if (SharedSplitButton != null)
					SharedSplitButton.PressedChanged -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="PressedChanged"/> event.
		/// </summary>
		/// <param name="e"><see cref="EventArgs"/> instance containing the event data.</param>
		protected virtual void OnPressedChanged(EventArgs e)
		{
			EventHandler eh = SharedSplitButton.GetPressedChangedHandler();
			if (eh != null)
				eh(this, e);
		}

		/// <summary>
		/// Raises <see cref="PressedChanged"/> event.
		/// </summary>
		internal void RaisePressedChanged()
		{
			if (!IsDisposed)
			{
				OnPressedChanged(EventArgs.Empty);
				// As with Click, direct PressedChanged handlers run before the ribbon-wide event.
				RaiseRibbonEvent(RibbonEventType.PressedChanged);
			}
		}
		#endregion

		#region Dispose

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and its child controls and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing"><b>true</b> to release both managed and unmanaged resources; <b>false</b> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (!this.IsDisposed)
			{
				// A shared item can back several synchronized elements. The shortcut is
				// unregistered only when this is the last element still using it, so copies that
				// stay in place keep their shortcut.
				if (this.SharedItem.SyncElements.Count == 1 && ShortcutKeys != Keys.None && RibbonControl != null)
				{
					RibbonControl.RemoveShortcut(SharedItem);
				}
			}
			base.Dispose(disposing);
		}
		#endregion
	}
}
