using System;
using System.Windows.Forms;
using Drawing = System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Xml;
using C1.Win.Ribbon.Localization;
using C1.Framework;

namespace C1.Win.Ribbon
{
	#region RibbonTextBox
	/// <summary>
	/// Adds a text box to a <see cref="RibbonGroup"/>.
	/// </summary>
	[DefaultEvent("ChangeCommitted")]
	public class RibbonTextBox : RibbonIconItem
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonTextBox"/> class.
		/// </summary>
		public RibbonTextBox()
			: base(null, null) // at design time, control is unknown
		{
		}

		/// <summary>
		/// Creates the element that XRibbonTextBox casts back to; CreateSharedItem reads
		/// XRibbonTextBox, so this must run first.
		/// </summary>
		internal override void CreateElement()
		{
			XRibbonElement = new XRibbonTextBox(this);
		}

		internal override void CreateSharedItem()
		{
			// The shared item wraps the element, and all public properties and events below
			// delegate to it; they fail if it has not been created.
			SharedItem = new SharedTextBox(XRibbonTextBox);
		}

		internal override void InitializeNew(RibbonItemCollection collection)
		{
			// Only a newly created item gets the localized default label; loaded items take their
			// label from XML instead.
			Label = Strings.MiscStrings.TextBox;
		}

		internal override RibbonItemTypeCode GetRibbonItemTypeCode()
		{
			return RibbonItemTypeCode.TextBox;
		}

		/// <summary>
		/// The text label shown for this item is the Label property, not Text.
		/// </summary>
		internal override string GetTextLabel()
		{
			return Label;
		}

		internal override void Load(XmlNode node, IRibbonControl rc)
		{
			LoadCommonProperties(node);
			// Each Read default here must equal the default passed to the matching Write in Save,
			// or a value equal to the default is dropped on save and restored differently on load.
			Label = XmlUtil.Read(node, "label", string.Empty);
			// -1 lets the label size itself; any other value is a fixed width.
			LabelWidth = XmlUtil.Read(node, "labelWidth", -1);
			KeyTip = XmlUtil.Read(node, "keyTip", string.Empty);
			GapBeforeTextArea = XmlUtil.Read(node, "gapBeforeTextArea", 0);
			TextAreaWidth = XmlUtil.Read(node, "textAreaWidth", 80);
			// A missing attribute yields 250, matching the DefaultValue; Save omits the attribute
			// when MaxLength is 250, so both sides must change together.
			MaxLength = XmlUtil.Read(node, "maxLength", 250);
			// Only the first character of the stored string is used; an absent or empty attribute
			// maps to (char)0, which means no masking character.
			string passwordChar = XmlUtil.Read(node, "passwordChar", string.Empty);
			PasswordChar = (passwordChar.Length > 0) ? passwordChar[0] : (char)0;
			UseSystemPasswordChar = XmlUtil.Read(node, "useSystemPasswordChar", false);
			CueBanner = XmlUtil.Read(node, "cueBanner", string.Empty);
			// Text goes through the property setter, so loading a value that differs from the
			// current text raises TextChanged and the matching ribbon event.
			Text = XmlUtil.Read(node, "text", string.Empty);
			ReadOnly = XmlUtil.Read(node, "readOnly", false);
			// An absent textAlign attribute means Left, because Save writes the attribute only for
			// non-Left values. Enum.Parse throws on a name that is not a HorizontalAlignment
			// member.
			string ta = XmlUtil.Read(node, "textAlign", string.Empty);
			if (ta.Length > 0)
				TextAlign = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), ta);
			else
				TextAlign = HorizontalAlignment.Left;
			// image properties at the end, to catch ToolTip
			LoadImageProperties(node);
		}

		internal override void Save(XmlWriter writer)
		{
			// The element name "textBox" is written for RibbonEditBox too, because Save is
			// inherited unchanged.
			writer.WriteStartElement("textBox");
			SaveCommonProperties(writer);
			XmlUtil.Write(writer, "label", Label, string.Empty);
			XmlUtil.Write(writer, "labelWidth", LabelWidth, -1);
			XmlUtil.Write(writer, "keyTip", KeyTip, string.Empty);
			XmlUtil.Write(writer, "gapBeforeTextArea", GapBeforeTextArea, 0);
			XmlUtil.Write(writer, "textAreaWidth", TextAreaWidth, 80);
			XmlUtil.Write(writer, "maxLength", MaxLength, 250);
			// (char)0 is written as an empty string, which XmlUtil.Write treats as the default, so
			// no passwordChar attribute is emitted; Load reverses this at the matching read.
			string passwordChar = (PasswordChar != (char)0) ? new string(PasswordChar, 1) : string.Empty;
			XmlUtil.Write(writer, "passwordChar", passwordChar, string.Empty);
			XmlUtil.Write(writer, "useSystemPasswordChar", UseSystemPasswordChar, false);
			XmlUtil.Write(writer, "cueBanner", CueBanner, string.Empty);
			XmlUtil.Write(writer, "text", Text, string.Empty);
			XmlUtil.Write(writer, "readOnly", ReadOnly, false);
			// Written directly instead of through XmlUtil.Write so that Left, the default, leaves
			// no attribute; Load relies on that absence.
			if (TextAlign != HorizontalAlignment.Left)
				writer.WriteAttributeString("textAlign", TextAlign.ToString());
			// image properties at the end, to catch ToolTip
			SaveImageProperties(writer);
			writer.WriteEndElement();
		}

		#region public RibbonTextBox properties
		/// <summary>
		/// Gets or sets the label used to identify this <see cref="RibbonTextBox"/>.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonTextBox.Label", "Gets or sets the label used to identify this RibbonTextBox.")]
		[DefaultValue("")]
		[Localizable(true)]
		public string Label
		{
			get { return SharedTextBox.Label; }
			set { SharedTextBox.Label = value; }
		}

		/// <summary>
		/// Gets or sets the KeyTip providing keyboard access to a <see cref="RibbonTextBox"/>.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTextBox.KeyTip", "Gets or sets the KeyTip providing keyboard access to a RibbonTextBox.")]
		[DefaultValue("")]
		[Localizable(true)]
		public string KeyTip
		{
			get { return SharedTextBox.KeyTip; }
			set { SharedTextBox.KeyTip = value; }
		}

		/// <summary>
		/// Gets or sets the text in this <see cref="RibbonTextBox"/>.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonTextBox.Text", "Gets or sets the text in this RibbonTextBox.")]
		[DefaultValue("")]
		[Localizable(true)]
		public string Text
		{
			get { return SharedTextBox.Text; }
			set
			{
				// Null is stored as an empty string, so the getter never returns null after a set
				// and a null set on an empty box raises no event.
				if (value == null)
					value = string.Empty;
				// TextChanged is raised only on a real change; assigning the same string is a
				// no-op.
				if (SharedTextBox.Text != value)
				{
					SharedTextBox.Text = value;
					// Raised after the shared item holds the new value, so handlers reading Text
					// see the updated string.
					RaiseTextChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets how text is aligned in the <see cref="RibbonTextBox"/>.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonTextBox.TextAlign", "Gets or sets how text is aligned in the RibbonTextBox.")]
		[DefaultValue(HorizontalAlignment.Left)]
		[Localizable(true)]
		public HorizontalAlignment TextAlign
		{
			get { return SharedTextBox.TextAlign; }
			set { SharedTextBox.TextAlign = value; }
		}

		/// <internalonly/>
		/// <summary>
		/// Underlying <see cref="TextBox"/>.
		/// </summary>
		/// <remarks>
		/// <para style="red"><b>Warning</b>: strongly recommended against accessing this object directly,
		/// because this may lead to internal inconsistencies.</para>
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public TextBox TextBox
		{
			// Goes to the element created in CreateElement, not to the shared item, so it reflects
			// only this item's own TextBox control.
			get { return XRibbonTextBox.TextBox; }
		}

		/// <summary>
		/// Gets or sets the width of the text label.
		/// Set to -1 to let the label calculate width automatically.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonTextBox.LabelWidth", "The width of the text label. Set to -1 to let the label calculate width automatically.")]
		[DefaultValue(-1)]
		[Localizable(true)]
		public int LabelWidth
		{
			get { return SharedTextBox.LabelWidth; }
			set { SharedTextBox.LabelWidth = value; }
		}

		/// <summary>
		/// Gets or sets the gap between the label and text area when this <see cref="RibbonTextBox"/>
		/// appears on a <see cref="RibbonGroup"/>.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonTextBox.GapBeforeTextArea", "Gets or sets the gap between the label and text area when this RibbonTextBox appears on a RibbonGroup.")]
		[DefaultValue(0)]
		[Localizable(true)]
		public int GapBeforeTextArea
		{
			get { return SharedTextBox.GapBeforeTextArea; }
			set { SharedTextBox.GapBeforeTextArea = value; }
		}

		/// <summary>
		/// Gets or sets the width of the text area.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonTextBox.TextAreaWidth", "Gets or sets the width of the text area.")]
		[DefaultValue(80)]
		[Localizable(true)]
		public int TextAreaWidth
		{
			get { return SharedTextBox.TextAreaWidth; }
			set { SharedTextBox.TextAreaWidth = value; }
		}

		/// <summary>
		/// Gets or sets the textual cue, or tip, that is displayed in text box in prompt users for information.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The cue banner is usually text displayed in light gray to provide information to the user
		/// such as what is expected to be typed in the textbox.
		/// </para>
        /// </remarks>
        [C1Category("Appearance")]
		[C1Description("RibbonTextBox.CueBanner", "Textual cue, or tip, to prompt the user for information.")]
		[DefaultValue("")]
		[Localizable(true)]
		public string CueBanner
		{
			get { return SharedTextBox.CueBanner; }
			set { SharedTextBox.CueBanner = value; }
		}

		/// <summary>
		/// Gets or sets the maximum length of the string in the <see cref="Text"/> property in this <see cref="RibbonTextBox"/>.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTextBox.MaxLength", "Gets or sets the maximum length of the string in the Text property in this RibbonTextBox.")]
		[DefaultValue(250)]
		[Localizable(true)]
		public int MaxLength
		{
			get { return SharedTextBox.MaxLength; }
			set { SharedTextBox.MaxLength = value; }
		}

		/// <summary>
		/// Gets or sets the character used to mask characters of a password in the <see cref="RibbonTextBox"/>.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTextBox.PasswordChar", "Gets or sets the character used to mask characters of a password in the RibbonTextBox.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue((char)0)]
		[Localizable(true)]
		public char PasswordChar
		{
			get { return SharedTextBox.PasswordChar; }
			set { SharedTextBox.PasswordChar = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text in the <see cref="RibbonTextBox"/> should appear as the default password character.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTextBox.UseSystemPasswordChar", "Gets or sets a value indicating whether the text in the RibbonTextBox should appear as the default password character.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(false)]
		public bool UseSystemPasswordChar
		{
			get { return SharedTextBox.UseSystemPasswordChar; }
			set { SharedTextBox.UseSystemPasswordChar = value; }
		}

		/// <summary>
		/// Indicates whether the contents of the component can be changed.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTextBox.ReadOnly", "Indicates whether the contents of the component can be changed.")]
		[DefaultValue(false)]
		public bool ReadOnly
		{
			get { return SharedTextBox.ReadOnly; }
			set { SharedTextBox.ReadOnly = value; }
		}

		/// <summary>
		/// Gets or sets a shortcut menu to associate with the <see cref="RibbonTextBox"/>.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ContextMenuStrip ContextMenuStrip
		{
			get { return SharedTextBox.ContextMenuStrip; }
			set { SharedTextBox.ContextMenuStrip = value; }
		}

		/// <summary>
		/// RibbonTextBox does not support the <see cref="LargeImage"/> property.
		/// </summary>
		/// <exclude/>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Drawing.Image LargeImage
		{
			// LargeImage always reads null and ignores writes, so designers and serialization
			// never store a large image for this item.
			get { return null; }
			set { }
		}

		/// <summary>
		/// RibbonTextBox does not support the <see cref="TextImageRelation"/> property.
		/// </summary>
		/// <exclude/>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override TextImageRelation TextImageRelation
		{
			// TextImageRelation always reads Automatic and ignores writes, for the same reason.
			get { return TextImageRelation.Automatic; }
			set { }
		}
		#endregion

		#region Focus events
		/// <summary>
		/// Occurs when the text box receives focus.
		/// </summary>
		[C1Category("Focus")]
		[C1Description("RibbonTextBox.GotFocus", "Occurs when the text box receives focus.")]
		public event EventHandler GotFocus
		{
			add
			{
				SharedTextBox.GotFocus += value;
			}
			remove
			{
				// Removal tolerates a null SharedTextBox while add does not; subscribers may still
				// be detaching after the shared item is gone, but adding needs it to exist.
				if (SharedTextBox != null)
					SharedTextBox.GotFocus -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="GotFocus"/> event.
		/// Override to handle control specific processing of this event.
		/// </summary>
		/// <param name="e"><see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnGotFocus(EventArgs e)
		{
			// Handlers live on the shared item, not on this object, so every subscriber is invoked
			// with this RibbonTextBox as sender.
			EventHandler handler = SharedTextBox.GetGotFocusHandler();
			if (handler != null)
				handler(this, e);
		}

		internal void RaiseGotFocus()
		{
			// Events are dropped once disposed so handlers never run against a torn-down item.
			if (IsDisposed)
				return;
			OnGotFocus(EventArgs.Empty);
			// The typed event fires first, then the generic ribbon notification; the same order
			// holds for every Raise method that sends both.
			RaiseRibbonEvent(RibbonEventType.GotFocus);
		}

		/// <summary>
		/// Occurs when the text box loses focus.
		/// </summary>
		[C1Category("Focus")]
		[C1Description("RibbonTextBox.LostFocus", "Occurs when the text box loses focus.")]
		public event EventHandler LostFocus
		{
			add
			{
				SharedTextBox.LostFocus += value;
			}
			remove
			{
				if (SharedTextBox != null)
					SharedTextBox.LostFocus -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="LostFocus"/> event.
		/// Override to handle control specific processing of this event.
		/// </summary>
		/// <param name="e"><see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnLostFocus(EventArgs e)
		{
			EventHandler handler = SharedTextBox.GetLostFocusHandler();
			if (handler != null)
				handler(this, e);
		}

		internal void RaiseLostFocus()
		{
			if (IsDisposed)
				return;
			OnLostFocus(EventArgs.Empty);
			RaiseRibbonEvent(RibbonEventType.LostFocus);
		}
		#endregion

		#region Key events
		/// <summary>
		/// Occurs when a key is first pressed.
		/// </summary>
		[C1Category("Key")]
		[C1Description("RibbonTextBox.KeyDown", "Occurs when a key is first pressed.")]
		public event KeyEventHandler KeyDown
		{
			add
			{
				SharedTextBox.KeyDown += value;
			}
			remove
			{
				if (SharedTextBox != null)
					SharedTextBox.KeyDown -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="KeyDown"/> event.
		/// Override to handle control specific processing of this event.
		/// </summary>
		/// <param name="e"><see cref="KeyEventArgs"/> that contains the event data.</param>
		protected virtual void OnKeyDown(KeyEventArgs e)
		{
			KeyEventHandler handler = SharedTextBox.GetKeyDownHandler();
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Key events are raised only through the typed event; unlike focus, text and commit
		/// events, no ribbon event is sent for them.
		/// </summary>
		internal void RaiseKeyDown(KeyEventArgs e)
		{
			if (IsDisposed)
				return;
			OnKeyDown(e);
		}

		/// <summary>
		/// Occurs when the user presses and releases a key.
		/// </summary>
		[C1Category("Key")]
		[C1Description("RibbonTextBox.KeyPress", "Occurs when the user presses and releases a key.")]
		public event KeyPressEventHandler KeyPress
		{
			add
			{
				SharedTextBox.KeyPress += value;
			}
			remove
			{
				if (SharedTextBox != null)
					SharedTextBox.KeyPress -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="KeyPress"/> event.
		/// Override to handle control specific processing of this event.
		/// </summary>
		/// <param name="e"><see cref="KeyPressEventArgs"/> that contains the event data.</param>
		protected virtual void OnKeyPress(KeyPressEventArgs e)
		{
			KeyPressEventHandler handler = SharedTextBox.GetKeyPressHandler();
			if (handler != null)
				handler(this, e);
		}

		internal void RaiseKeyPress(KeyPressEventArgs e)
		{
			if (IsDisposed)
				return;
			OnKeyPress(e);
		}

		/// <summary>
		/// Occurs when a key is released.
		/// </summary>
		[C1Category("Key")]
		[C1Description("RibbonTextBox.KeyUp", "Occurs when a key is released.")]
		public event KeyEventHandler KeyUp
		{
			add
			{
				SharedTextBox.KeyUp += value;
			}
			remove
			{
				if (SharedTextBox != null)
					SharedTextBox.KeyUp -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="KeyUp"/> event.
		/// Override to handle control specific processing of this event.
		/// </summary>
		/// <param name="e"><see cref="KeyEventArgs"/> that contains the event data.</param>
		protected virtual void OnKeyUp(KeyEventArgs e)
		{
			KeyEventHandler handler = SharedTextBox.GetKeyUpHandler();
			if (handler != null)
				handler(this, e);
		}

		internal void RaiseKeyUp(KeyEventArgs e)
		{
			if (IsDisposed)
				return;
			OnKeyUp(e);
		}
		#endregion

		#region PropertyChanged events
		/// <summary>
		/// Event raised when the text is changed.
		/// </summary>
		[C1Category("PropertyChanged", "Property Changed")]
		[C1Description("RibbonTextBox.TextChanged", "Event raised when the text is changed.")]
		public event EventHandler TextChanged
		{
			add
			{
				SharedTextBox.TextChanged += value;
			}
			remove
			{
				if (SharedTextBox != null)
					SharedTextBox.TextChanged -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="TextChanged"/> event.
		/// Override to handle control specific processing of this event.
		/// </summary>
		/// <param name="e"><see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnTextChanged(EventArgs e)
		{
			EventHandler handler = SharedTextBox.GetTextChangedHandler();
			if (handler != null)
				handler(this, e);
		}

		internal void RaiseTextChanged()
		{
			if (IsDisposed)
				return;
			OnTextChanged(EventArgs.Empty);
			RaiseRibbonEvent(RibbonEventType.TextChanged);
		}
		#endregion

		#region Behavior events
		/// <summary>
		/// Occurs when the user commits changes to the text box.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTextBox.ChangeCommitted", "Occurs when the user commits changes to the text box.")]
		public event EventHandler ChangeCommitted
		{
			add
			{
				SharedTextBox.ChangeCommitted += value;
			}
			remove
			{
				if (SharedTextBox != null)
					SharedTextBox.ChangeCommitted -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="ChangeCommitted"/> event.
		/// Override to handle control specific processing of this event.
		/// </summary>
		/// <param name="e"><see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnChangeCommitted(EventArgs e)
		{
			EventHandler handler = SharedTextBox.GetChangeCommittedHandler();
			if (handler != null)
				handler(this, e);
		}

		internal void RaiseChangeCommitted()
		{
			if (IsDisposed)
				return;
			OnChangeCommitted(EventArgs.Empty);
			RaiseRibbonEvent(RibbonEventType.ChangeCommitted);
		}

		/// <summary>
		/// Occurs when the user cancels changes to the text box.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTextBox.ChangeCanceled", "Occurs when the user cancels changes to the text box.")]
		public event EventHandler ChangeCanceled
		{
			add
			{
				SharedTextBox.ChangeCanceled += value;
			}
			remove
			{
				if (SharedTextBox != null)
					SharedTextBox.ChangeCanceled -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="ChangeCanceled"/> event.
		/// Override to handle control specific processing of this event.
		/// </summary>
		/// <param name="e"><see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnChangeCanceled(EventArgs e)
		{
			EventHandler handler = SharedTextBox.GetChangeCanceledHandler();
			if (handler != null)
				handler(this, e);
		}

		internal void RaiseChangeCanceled()
		{
			if (IsDisposed)
				return;
			OnChangeCanceled(EventArgs.Empty);
			RaiseRibbonEvent(RibbonEventType.ChangeCanceled);
		}
		#endregion

		#region Private
		/// <summary>
		/// The cast assumes XRibbonElement was set by CreateElement; any other element type throws
		/// InvalidCastException.
		/// </summary>
		private XRibbonTextBox XRibbonTextBox
		{
			get { return (XRibbonTextBox)XRibbonElement; }
		}

		/// <summary>
		/// The cast assumes SharedItem was set by CreateSharedItem; it is null before that, which
		/// the remove accessors allow for.
		/// </summary>
		internal SharedTextBox SharedTextBox
		{
			get { return (SharedTextBox)SharedItem; }
		}
		#endregion
	}
	#endregion

	#region RibbonEditBox
	/// <summary>
	/// A text box item that behaves like <see cref="RibbonTextBox"/>.
	/// </summary>
	public class RibbonEditBox: RibbonTextBox
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonEditBox"/> class.
		/// </summary>
		public RibbonEditBox()
			: base()
		{
		}
	}
	#endregion
}
