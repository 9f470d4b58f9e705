using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;
using C1.Util.Win;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// A push button of the ribbon (in a group, a toolbar, a menu, the QAT, the status bar or the
	/// application menu). A click raises <see cref="Click"/>.
	/// </summary>
	public class RibbonButton : RibbonIconItem
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonButton"/> class.
		/// </summary>
		public RibbonButton()
			: this(string.Empty, null, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonButton"/> class.
		/// </summary>
		/// <param name="text">Button text.</param>
		public RibbonButton(string text)
			: this(text, null, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonButton"/> class.
		/// </summary>
		/// <param name="text">Button text.</param>
		/// <param name="smallImage">Image for the <see cref="RibbonIconItem.SmallImage"/> property.</param>
		public RibbonButton(string text, Image smallImage)
			: this(text, smallImage, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonButton"/> class.
		/// </summary>
		/// <param name="text">Button text.</param>
		/// <param name="smallImage">Image for the <see cref="RibbonIconItem.SmallImage"/> property.</param>
		/// <param name="largeImage">Image for the <see cref="RibbonIconItem.LargeImage"/> property.</param>
		public RibbonButton(string text, Image smallImage, Image largeImage)
			: base(smallImage, largeImage)
		{
			Text = text;
		}

		#endregion

		#region Overrides

		internal override void CreateElement()
		{
			XRibbonElement = new XRibbonButton(this);
		}

		internal override void CreateSharedItem()
		{
			SharedItem = new SharedButton(XRibbonButton);
		}

		internal override void InitializeNew(RibbonItemCollection collection)
		{
			InitializeImage(collection);
			// Newly created items get localized default text in place of an empty string.
			Text = Strings.MiscStrings.Button;
		}

		internal override RibbonItemTypeCode GetRibbonItemTypeCode()
		{
			return RibbonItemTypeCode.Button;
		}

		internal override string GetTextLabel()
		{
			return Text;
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

		internal override void Load(XmlNode node, IRibbonControl rc)
		{
			LoadCommonProperties(node);
			LoadButtonProperties(node);
			LoadImageProperties(node);
		}

		internal override void Save(XmlWriter writer)
		{
			// The element name must match the one RibbonItem.Create reads back.
			writer.WriteStartElement("button");
			SaveCommonProperties(writer);
			SaveButtonProperties(writer);
			SaveImageProperties(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Reads the button's own attributes; each falls back to the default that
		/// SaveButtonProperties omits.
		/// </summary>
		internal void LoadButtonProperties(XmlNode node)
		{
			Text = XmlUtil.Read(node, "text", string.Empty);
			KeyTip = XmlUtil.Read(node, "keyTip", string.Empty);
			string shortcutKey = XmlUtil.Read(node, "shortcutKey", string.Empty);
			ShortcutKeys = shortcutKey.Length != 0 ? Util.ParseKeys(shortcutKey) : Keys.None;
			ShortcutKeyDisplayString = XmlUtil.Read(node, "shortcutKeyDisplayString", string.Empty);
			SelectableInListItem = XmlUtil.Read(node, "selectableInListItem", false);
			RepeatPressDelay = XmlUtil.Read(node, "repeatPressDelay", 0);
			RepeatPressInterval = XmlUtil.Read(node, "repeatPressInterval", 150);
		}

		internal void SaveButtonProperties(XmlWriter writer)
		{
			XmlUtil.Write(writer, "text", Text, string.Empty);
			XmlUtil.Write(writer, "keyTip", KeyTip, string.Empty);
			XmlUtil.Write(writer, "shortcutKey", ShortcutKeys != Keys.None ? Util.FormatKeys(ShortcutKeys) : string.Empty, string.Empty);
			XmlUtil.Write(writer, "shortcutKeyDisplayString", ShortcutKeyDisplayString, string.Empty);
			XmlUtil.Write(writer, "selectableInListItem", SelectableInListItem, false);
			XmlUtil.Write(writer, "repeatPressDelay", RepeatPressDelay, 0);
			XmlUtil.Write(writer, "repeatPressInterval", RepeatPressInterval, 150);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the text associated with the button.
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		[C1Category("Appearance")]
		[C1Description("RibbonButton.Text", "Gets or sets the text associated with the button.")]
		public string Text
		{
			get { return SharedButton.Text; }
			set { SharedButton.Text = value; }
		}

		/// <summary>
		/// Gets or sets the KeyTip providing keyboard access to the button.
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		[C1Category("Behavior")]
		[C1Description("RibbonButton.KeyTip", "Gets or sets the KeyTip providing keyboard access to the button.")]
		public string KeyTip
		{
			get { return SharedButton.KeyTip; }
			set { SharedButton.KeyTip = value; }
		}

		/// <summary>
		/// The shortcut keys associated with the button.
		/// </summary>
		[DefaultValue(Keys.None)]
		[Localizable(true)]
		[C1Category("Behavior")]
		[C1Description("RibbonButton.ShortcutKeys", "The shortcut keys associated with the button.")]
		public Keys ShortcutKeys
		{
			get { return SharedButton.ShortcutKeys; }
			set
			{
				if (ShortcutKeys != value)
				{
					// Keys.None clears the shortcut; any other value must be a valid shortcut, or
					// the old one stays and the exception is thrown.
					if (value != Keys.None && !ToolStripManager.IsValidShortcut(value))
						throw new InvalidEnumArgumentException(string.Format(Strings.MiscStrings.KeysNotShortcut, Util.FormatKeys(value)));
					SharedButton.ShortcutKeys = value;
					// Registered now when attached to a ribbon control; SetRibbonControl does it
					// otherwise.
					if (ItemOwner != null && ItemOwner.RibbonControl != null)
						ItemOwner.RibbonControl.AddShortcut(SharedItem, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the text shown for the shortcut keys in a menu (empty: the keys themselves).
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		[C1Category("Appearance")]
		[C1Description("RibbonButton.ShortcutKeyDisplayString", "Gets or sets the text shown for the shortcut keys in a menu.")]
		public string ShortcutKeyDisplayString
		{
			get { return SharedButton.ShortcutKeyDisplayString; }
			set { SharedButton.ShortcutKeyDisplayString = value; }
		}

		/// <summary>
		/// Gets or sets whether a button inside a list item can be clicked by itself (otherwise a
		/// click goes to the list item).
		/// </summary>
		[DefaultValue(false)]
		[C1Category("Behavior")]
		[C1Description("RibbonButton.SelectableInListItem", "Gets or sets whether a button inside a list item can be clicked by itself.")]
		public bool SelectableInListItem { get; set; }

		/// <summary>
		/// Gets or sets the initial delay (in milliseconds) of the button's repeat press feature (0: no repeat).
		/// </summary>
		[DefaultValue(0)]
		[C1Category("Behavior")]
		[C1Description("RibbonButton.RepeatPressDelay", "Gets or sets the initial delay (in milliseconds) of the button's repeat press feature.")]
		public virtual int RepeatPressDelay
		{
			get { return SharedButton.RepeatPressDelay; }
			set { SharedButton.RepeatPressDelay = value; }
		}

		/// <summary>
		/// Gets or sets the interval (in milliseconds) between the repeated Click events while the button is held down.
		/// </summary>
		[DefaultValue(150)]
		[C1Category("Behavior")]
		[C1Description("RibbonButton.RepeatPressInterval", "Gets or sets the interval (in milliseconds) between the repeated Click events while the button is held down.")]
		public virtual int RepeatPressInterval
		{
			get { return SharedButton.RepeatPressInterval; }
			set { SharedButton.RepeatPressInterval = value; }
		}

		/// <summary>
		/// Gets or sets whether the button is drawn by the <see cref="MeasureItem"/> and <see cref="DrawItem"/> handlers.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool OwnerDraw
		{
			get { return SharedButton.OwnerDraw; }
			set { SharedButton.OwnerDraw = value; }
		}

		internal XRibbonButton XRibbonButton
		{
			get { return (XRibbonButton)XRibbonElement; }
		}

		internal SharedButton SharedButton
		{
			get { return (SharedButton)SharedItem; }
		}

		#endregion

		#region Events

		/// <summary>
		/// Occurs when the button is clicked.
		/// </summary>
		[C1Category("Action")]
		[C1Description("RibbonButton.Click", "Occurs when the button is clicked.")]
		public event EventHandler Click
		{
			add { SharedButton.Click += value; }
			remove
			{
				if (SharedButton != null)
					SharedButton.Click -= value;
			}
		}

		/// <summary>
		/// Occurs when the button is double-clicked.
		/// </summary>
		[C1Category("Action")]
		[C1Description("RibbonButton.DoubleClick", "Occurs when the button is double-clicked.")]
		public event EventHandler DoubleClick
		{
			add { SharedButton.DoubleClick += value; }
			remove
			{
				if (SharedButton != null)
					SharedButton.DoubleClick -= value;
			}
		}

		/// <summary>
		/// Occurs when an owner-drawn button is measured.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonButton.MeasureItem", "Occurs when an owner-drawn button is measured.")]
		public event EventHandler<MeasureItemEventArgs> MeasureItem
		{
			add { SharedButton.MeasureItem += value; }
			remove
			{
				if (SharedButton != null)
					SharedButton.MeasureItem -= value;
			}
		}

		/// <summary>
		/// Occurs when an owner-drawn button is painted.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonButton.DrawItem", "Occurs when an owner-drawn button is painted.")]
		public event EventHandler<DrawItemEventArgs> DrawItem
		{
			add { SharedButton.DrawItem += value; }
			remove
			{
				if (SharedButton != null)
					SharedButton.DrawItem -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="Click"/> event.
		/// </summary>
		protected virtual void OnClick(EventArgs e)
		{
			// Handlers are stored on the shared item but invoked with this instance as the sender.
			EventHandler eh = SharedButton.GetClickHandler();
			if (eh != null)
				eh(this, e);
		}

		/// <summary>
		/// Raises the <see cref="DoubleClick"/> event.
		/// </summary>
		protected virtual void OnDoubleClick(EventArgs e)
		{
			EventHandler eh = SharedButton.GetDoubleClickHandler();
			if (eh != null)
				eh(this, e);
		}

		/// <summary>
		/// Clicks the button: raises <see cref="Click"/>, then the ribbon's general event.
		/// </summary>
		public void PerformClick()
		{
			if (!IsDisposed && Enabled)
			{
				// Mouse capture is released before handlers run, so a handler that opens a dialog
				// or menu gets normal mouse input.
				Win32.ReleaseCapture();
				OnClick(EventArgs.Empty);
				RaiseRibbonEvent(RibbonEventType.Click);
			}
		}

		internal void PerformDoubleClick()
		{
			if (!IsDisposed && Enabled)
			{
				OnDoubleClick(EventArgs.Empty);
				RaiseRibbonEvent(RibbonEventType.DoubleClick);
			}
		}

		internal void RaiseMeasureItem(MeasureItemEventArgs e)
		{
			EventHandler<MeasureItemEventArgs> eh = SharedButton.GetMeasureItemHandler();
			if (eh != null)
				eh(this, e);
		}

		internal void RaiseDrawItem(DrawItemEventArgs e)
		{
			EventHandler<DrawItemEventArgs> eh = SharedButton.GetDrawItemHandler();
			if (eh != null)
				eh(this, e);
		}

		#endregion
	}
}
