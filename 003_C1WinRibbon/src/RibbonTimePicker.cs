using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using C1.Framework;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms.Design;
using System.Globalization;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents a Ribbon item for editing a time of day.
	/// </summary>
	[System.ComponentModel.DefaultEvent("ValueChanged")]
	public class RibbonTimePicker : RibbonIconItem
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonTimePicker"/> class.
		/// </summary>
		public RibbonTimePicker()
			: base(null, null)
		{
		}

        /// <summary>
        /// Create the XRibbonElement for this item.
        /// </summary>
        internal override void CreateElement()
        {
            XRibbonElement = new XRibbonTimePicker(this);
        }

        /// <summary>
        /// Create the shared item that provides properties for this item.
        /// </summary>
        internal override void CreateSharedItem()
        {
            // The shared item is built from the element, so XRibbonElement must already hold the
            // XRibbonTimePicker created in CreateElement.
            SharedItem = new SharedTimePicker(XRibbonTimePicker);
        }

		/// <summary>
		/// Setup values for a newly created item.
		/// </summary>
		internal override void InitializeNew(RibbonItemCollection collection)
        {
            // Only newly created items get the default label from the localized strings. Loaded
            // items take their label from the XML.
            Label = Strings.MiscStrings.TimePicker;
		}

		internal override RibbonItemTypeCode GetRibbonItemTypeCode()
		{
            return RibbonItemTypeCode.TimePicker;
		}

        internal override string GetTextLabel()
        {
            return Label;
        }

		internal override void Load(System.Xml.XmlNode node, IRibbonControl rc)
		{
			// Common properties are read first and image properties last, which mirrors the write
			// order in Save.
			LoadCommonProperties(node);

			// Value:
			string t = XmlUtil.Read(node, "value", string.Empty);
			// A missing or empty value attribute means null. Other text goes through
			// TimeSpan.Parse, which throws on a malformed string.
			if (t.Length > 0)
			{
				Value = TimeSpan.Parse(t);
			}
			else
			{
				ResetValue();
			}

			// Label:
			Label = XmlUtil.Read(node, "label", string.Empty);

			// LabelWidth:
			LabelWidth = XmlUtil.Read(node, "labelWidth", -1);

			// KeyTip:
			KeyTip = XmlUtil.Read(node, "keyTip", string.Empty);

			// CueBanner:
			CueBanner = XmlUtil.Read(node, "cueBanner", string.Empty);

			// GapBeforeTextArea:
			GapBeforeTextArea = XmlUtil.Read(node, "gapBeforeTextArea", 0);

			// TextAreaWidth:
			TextAreaWidth = XmlUtil.Read(node, "textAreaWidth", 70);

			// ReadOnly:
			ReadOnly = XmlUtil.Read(node, "readOnly", false);

			// TextAlign:
			t = XmlUtil.Read(node, "textAlign", string.Empty);
			// An empty or absent textAlign means Left, which matches Save, because Save writes the
			// attribute only for other values.
			if (t.Length > 0)
			{
				// Enum.Parse expects the member name as written by ToString in Save. An unknown
				// name throws.
				TextAlign = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), t);
			}
			else
			{
				TextAlign = HorizontalAlignment.Left;
			}

			// Format:
			Format = XmlUtil.Read(node, "format", string.Empty);
			// These values are assigned through the property setters, so a negative number in the
			// XML is clamped to 0 here.
			SpinButtonPressDelay = XmlUtil.Read(node, "spinButtonPressDelay", 500);
			SpinButtonPressInterval = XmlUtil.Read(node, "spinButtonPressInterval", 150);

			LoadImageProperties(node);
		}

		internal override void Save(System.Xml.XmlWriter writer)
		{
			// The element name is timePicker. Everything up to WriteEndElement becomes attributes
			// or content of that element, so the End call must come last.
			writer.WriteStartElement("timePicker");

			SaveCommonProperties(writer);

			// Value:
			if (ShouldSerializeValue())
			{
				// TimeSpan.ToString() uses the culture-independent constant format, for example
				// 09:30:00, so TimeSpan.Parse in Load reads it back whatever the current culture
				// is.
				writer.WriteAttributeString("value", Value.ToString());
			}

			// Label:
			XmlUtil.Write(writer, "label", Label, string.Empty);

			// LabelWidth:
			XmlUtil.Write(writer, "labelWidth", LabelWidth, -1);

			// KeyTip:
			XmlUtil.Write(writer, "keyTip", KeyTip, string.Empty);

			// CueBanner:
			XmlUtil.Write(writer, "cueBanner", CueBanner, string.Empty);

			// GapBeforeTextArea:
			XmlUtil.Write(writer, "gapBeforeTextArea", GapBeforeTextArea, 0);

			// TextAreaWidth:
			XmlUtil.Write(writer, "textAreaWidth", TextAreaWidth, 70);

			// ReadOnly:
			XmlUtil.Write(writer, "readOnly", ReadOnly, false);

			// TextAlign:
			if (TextAlign != HorizontalAlignment.Left)
			{
				writer.WriteAttributeString("textAlign", TextAlign.ToString());
			}

			// Format:
			XmlUtil.Write(writer, "format", Format, string.Empty);
			XmlUtil.Write(writer, "spinButtonPressDelay", SpinButtonPressDelay, 500);
			XmlUtil.Write(writer, "spinButtonPressInterval", SpinButtonPressInterval, 150);

			SaveImageProperties(writer);

			writer.WriteEndElement();
		}

		#region Properties

		/// <summary>
		/// Gets or sets whether the item can be moved to the Quick Access Toolbar.
		/// </summary>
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

		/// <summary>
		/// Gets or sets the label used to identify this RibbonTimePicker.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonTimePicker.Label", "Gets or sets the label used to identify this RibbonTimePicker.")]
		[DefaultValue("")]
		[Localizable(true)]
		public string Label
		{
			get
			{
				return SharedTimePicker.Label;
			}
			set
			{
				SharedTimePicker.Label = value;
			}
		}

        /// <summary>
        /// The width of the text label in pixels.  Set to -1 to let the label calculate width automatically.
        /// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonTimePicker.LabelWidth", "The width of the text label. Set to -1 to let the label calculate width automatically.")]
		[DefaultValue(-1)]
		[Localizable(true)]
		public int LabelWidth
		{
			get
			{
				return SharedTimePicker.LabelWidth;
			}
			set
			{
				SharedTimePicker.LabelWidth = value;
			}
		}

		/// <summary>
		/// Gets or sets the KeyTip providing keyboard access to a RibbonTimePicker.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTimePicker.KeyTip", "Gets or sets the KeyTip providing keyboard access to a RibbonTimePicker.")]
		[DefaultValue("")]
		[Localizable(true)]
		public string KeyTip
		{
			get
			{
				return SharedTimePicker.KeyTip;
			}
			set
			{
				SharedTimePicker.KeyTip = value;
			}
		}

        /// <summary>
        /// Gets or sets the gap between the label and text area when this RibbonTimePicker appears on a RibbonGroup.
        /// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonTimePicker.GapBeforeTextArea", "Gets or sets the gap between the label and text area when this RibbonTimePicker appears on a RibbonGroup.")]
		[DefaultValue(0)]
		[Localizable(true)]
		public int GapBeforeTextArea
		{
			get
			{
				return SharedTimePicker.GapBeforeTextArea;
			}
			set
			{
				SharedTimePicker.GapBeforeTextArea = value;
			}
		}

        #region Code migrated from RibbonTextBox

        /// <summary>
		/// Gets or sets the current text in the editing control. 
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Localizable(false)]
		public string Text
		{
			get
			{
				return XRibbonTimePicker.Text;
			}
			set
			{
				// Null text is treated as empty text, and empty text clears the value.
				if (value == null)
				{
					value = string.Empty;
				}
				// Assigning the current text again does nothing, so no parse happens and no value
				// event is raised.
				if (Text != value)
				{
                    DateTime date;
                    // The text is parsed with TimeFormat and NoCurrentDateDefault, and only
                    // TimeOfDay is kept, so any date part in the text is dropped. Empty or
                    // unparsable text does not throw; it makes the value null.
                    if (value.Length > 0
						&& DateTime.TryParse(value, TimeFormat, DateTimeStyles.NoCurrentDateDefault, out date))
					{
						Value = date.TimeOfDay;
					}
					else
					{
						ValueIsNull = true;
					}
				}
			}
		}

		internal void SetTextInner(XRibbonTimePicker xPicker)
		{
			SharedTimePicker.SetInnerText(xPicker);
			// The text is updated in the shared item before TextChanged is raised, so handlers
			// read the new text.
			RaiseTextChanged();
		}

		/// <summary>
		/// Gets or sets the width of RibbonTimePicker's text area.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonTimePicker.TextAreaWidth", "Gets or sets the width of RibbonTimePicker's text area.")]
		[DefaultValue(70)]
		[Localizable(true)]
		public int TextAreaWidth
		{
			get
			{
				return SharedTimePicker.TextAreaWidth;
			}
			set
			{
				SharedTimePicker.TextAreaWidth = value;
			}
		}

        /// <summary>
        /// Gets or sets textual cue, or tip, to prompt the user for information.
        /// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonTimePicker.CueBanner", "Textual cue, or tip, to prompt the user for information.")]
		[DefaultValue("")]
		[Localizable(true)]
		public string CueBanner
		{
			get
			{
				return SharedTimePicker.CueBanner;
			}
			set
			{
				SharedTimePicker.CueBanner = value;
			}
		}

		/// <summary>
		/// Gets or sets how text is aligned in the RibbonTimePicker.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonTimePicker.TextAlign", "Gets or sets how text is aligned in the RibbonTimePicker.")]
		[DefaultValue(HorizontalAlignment.Left)]
		[Localizable(true)]
		public HorizontalAlignment TextAlign
		{
			get
			{
				return SharedTimePicker.TextAlign;
			}
			set
			{
				SharedTimePicker.TextAlign = value;
			}
		}

		#endregion

		#region Code migrated from DateTimePicker

		/// <summary>
		/// Gets or sets the time value assigned to the component.
		/// </summary>
		[C1Category("Data")]
		[C1Description("RibbonTimePicker.Value", "The time value assigned to the component.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Bindable(true)]
        public TimeSpan Value
		{
			get
			{
				// While ValueIsNull is true, this still returns whatever time is stored in the
				// shared item, so callers should check ValueIsNull first.
				return SharedTimePicker.Value.TimeOfDay;
			}
			set
			{
				// The time is stored as a DateTime on the minimum date returned by
				// Util.GetMinDate(), so only its time part matters. For example, 9:30 becomes that
				// date at 09:30:00, and the getter returns 09:30:00 again through TimeOfDay.
				DateTime newValue = Util.GetMinDate() + value;
				// A real change is either leaving the null state or storing a different time, and
				// only a real change calls SetValueInner and raises ValueChanged. If the same time
				// is assigned again, the shared item gets a ResetValue call, and ChangeCanceled is
				// raised only when that call returns true.
				if (SharedTimePicker.ValueIsNull || SharedTimePicker.Value != newValue)
				{
					SetValueInner(false, newValue);
				}
				else if (SharedTimePicker.ResetValue())
				{
					RaiseChangeCanceled();
				}
			}
		}

		/// <summary>
		/// Unlike the ValueIsNull setter, this method raises ValueChanged even when the stored
		/// state has not changed. Clearing to null leaves the stored time in place.
		/// </summary>
		internal void SetValueInner(bool isNull, DateTime value)
		{
			if (isNull)
			{
				SharedTimePicker.ValueIsNull = true;
			}
			else
			{
				SharedTimePicker.Value = value;
			}
			RaiseValueChanged();
		}

		/// <summary>
		/// Determines whether to serialize the <see cref="Value"/> property.
		/// This method is used by the designer.
		/// </summary>
		/// <returns>True if the <see cref="Value"/> property should be serialized; otherwise false.</returns>
		protected bool ShouldSerializeValue()
		{
			// A null value is never written out. Load then finds no value attribute and goes back
			// to the null state.
			return !ValueIsNull;
		}

		/// <summary>
		/// Resets the <see cref="Value"/> property.
		/// </summary>
		protected void ResetValue()
		{
			ValueIsNull = true;
		}

        /// <summary>
        /// Gets or sets a value indicating whether the selected time is null.
        /// </summary>
		[C1Category("Data")]
		[C1Description("RibbonTimePicker.ValueIsNull", "Indicates whether the selected time is null.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(true)]
		public bool ValueIsNull
		{
			get
			{
				return SharedTimePicker.ValueIsNull;
			}
			set
			{
				// ValueChanged is raised only when the null state actually flips.
				if (SharedTimePicker.ValueIsNull != value)
				{
					SharedTimePicker.ValueIsNull = value;
					RaiseValueChanged();
				}
			}
		}

		/// <summary>
		/// Gets the DateTimeFormatInfo containing the format we use.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DateTimeFormatInfo TimeFormat
		{
			get
			{
                return XRibbonTimePicker.TimeFormat;
			}
		}

        /// <summary>
		/// Gets or sets the custom time format string.
		/// </summary>
    	[C1Category("Format")]
		[C1Description("RibbonTimePicker.Format", "The custom time format string.")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Localizable(true)]
		public string Format
		{
			get
			{
				return SharedTimePicker.Format;
			}
			set
			{
				// Null is stored as empty, so Format is never null and StandardFormat can read its
				// Length.
				if (value == null)
				{
					value = string.Empty;
				}
				// FormatChanged is raised only on a real change of the string.
				if (Format != value)
				{
					SharedTimePicker.Format = value;
					RaiseFormatChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the standard time format.
		/// </summary>
		[C1Category("Format")]
		[C1Description("RibbonTimePicker.StandardFormat", "Sets the standard time format.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonTimeFormat StandardFormat
		{
			get
			{
				String format = Format;
				// Both an empty Format and "t" count as ShortTime. Any other string except "T"
				// counts as Custom.
				if (format.Length == 0 || format == "t")
					return RibbonTimeFormat.ShortTime;
				else if (format == "T")
					return RibbonTimeFormat.LongTime;
				else
					return RibbonTimeFormat.Custom;
			}
			set
			{
				if (value == RibbonTimeFormat.ShortTime)
				{
					// An existing "t" is kept because it already means ShortTime. Any other format
					// is cleared to empty, which also means ShortTime. Assigning Custom changes
					// nothing.
					if (Format != "t")
						Format = string.Empty;
				}
				else if (value == RibbonTimeFormat.LongTime)
				{
					Format = "T";
				}
			}
		}

		/// <summary>
		/// Determines whether to serialize the <see cref="StandardFormat"/> property.
		/// This method is used by the designer.
		/// </summary>
		/// <returns>True if the <see cref="StandardFormat"/> property should be serialized; otherwise false.</returns>
		protected bool ShouldSerializeStandardFormat()
		{
			// NOTE: this property is not serialized(by design).
			return false;
		}

		/// <summary>
		/// The amount of time in milliseconds before the buttons are clicked. 
		/// After the inital delay they will click again every <see cref="SpinButtonPressInterval"/> milliseconds until released. 
		/// Valid values are 0 or more.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTimePicker.SpinButtonPressDelay", "The interval before the spin buttons start firing click events, in milliseconds.")]
		[DefaultValue(500)]
		public int SpinButtonPressDelay
		{
			get
			{
				return SharedTimePicker.SpinButtonPressDelay;
			}
			set
			{
				// Negative delays are clamped to 0. For example, -5 is stored as 0.
				if (value < 0)
				{
					value = 0;
				}
				SharedTimePicker.SpinButtonPressDelay = value;
			}
		}

		/// <summary>
		/// The amount of time in milliseconds between each automatic button click. 
		/// After the inital delay they will click again every SpinButtonPressInterval milliseconds until released. 
		/// Valid values are 0 or more.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTimePicker.SpinButtonPressInterval", "The interval between clicks when the spin buttons are kept pressed, in milliseconds.")]
		[DefaultValue(150)]
		public int SpinButtonPressInterval
		{
			get
			{
				return SharedTimePicker.SpinButtonPressInterval;
			}
			set
			{
				// Negative intervals are clamped to 0, the same way as the delay.
				if (value < 0)
				{
					value = 0;
				}
				SharedTimePicker.SpinButtonPressInterval = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the contents of the component can be changed.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTimePicker.ReadOnly", "Indicates whether the contents of the component can be changed.")]
		[DefaultValue(false)]
		public bool ReadOnly
		{
			get
			{
				return SharedTimePicker.ReadOnly;
			}
			set
			{
				SharedTimePicker.ReadOnly = value;
			}
		}

		/// <summary>
		/// Gets or sets the shortcut menu associated with the control. 
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public ContextMenuStrip ContextMenuStrip
		{
			get
			{
				return SharedTimePicker.ContextMenuStrip;
			}
			set
			{
				SharedTimePicker.ContextMenuStrip = value;
			}
		}

		/// <summary>
		/// Gets the <see cref="TextBox"/> that the <see cref="RibbonTimePicker"/> uses.
		/// </summary>
		/// <remarks>
		/// Can be null, in that case input field is not created.
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public TextBox TextBox
		{
			get
			{
				return XRibbonTimePicker.TextBox;
			}
		}

		#endregion

		#region Hide properties

		/// <summary>
		/// Gets or sets the large image. This property is not used by the RibbonTimePicker.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override System.Drawing.Image LargeImage
		{
			get
			{
				// No large image is ever shown. The value assigned is ignored and reads always
				// return null.
				return null;
			}
			set
			{
				// NOTE: this property is not used.
			}
		}

		/// <summary>
		/// Gets or sets how image and text are displayed in a control. 
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override TextImageRelation TextImageRelation
		{
			get
			{
				// Reads always return Automatic, and assigned values are ignored.
				return TextImageRelation.Automatic;
			}
			set
			{
				// NOTE: this property is not used.
			}
		}

		#endregion

		#endregion

		#region Events

        #region Code migrated from RibbonTextBox

        /// <summary>
		/// Event raised when focus enter the text box.
		/// </summary>
		[C1Category("Focus")]
		[C1Description("RibbonTimePicker.GotFocus", "Occurs when the RibbonTimePicker receives focus.")]
		public event EventHandler GotFocus
		{
			add
			{
				// Adding a handler assumes the shared item exists. Removing one, below, tolerates
				// a null shared item, so removing handlers still works during teardown.
				SharedTimePicker.GotFocus += value;
			}
			remove
			{
				// A null check lets a handler be detached after the shared item is gone.
				if (SharedTimePicker != null)
				{
					SharedTimePicker.GotFocus -= value;
				}
			}
		}

		/// <summary>
		/// Raise GotFocus event.
		/// </summary>
		protected virtual void OnGotFocus(EventArgs e)
		{
            // Handlers are kept by the shared item and invoked with this item as the sender. The
            // ?. skips the call when no handler is attached.
            SharedTimePicker.GetGotFocusHandler()?.Invoke(this, e);
		}

		internal void RaiseGotFocus()
		{
			// Nothing is raised after disposal.
			if (IsDisposed)
			{
				return;
			}

			// Subscribers to this item are notified before the ribbon-wide event.
			OnGotFocus(EventArgs.Empty);
			RaiseRibbonEvent(RibbonEventType.GotFocus);
		}

		/// <summary>
		/// Event raised when focus leaves the text box.
		/// </summary>
		[C1Category("Focus")]
		[C1Description("RibbonTimePicker.LostFocus", "Occurs when the RibbonTimePicker loses focus.")]
		public event EventHandler LostFocus
		{
			add
			{
				SharedTimePicker.LostFocus += value;
			}
			remove
			{
				if (SharedTimePicker != null)
				{
					SharedTimePicker.LostFocus -= value;
				}
			}
		}

		/// <summary>
		/// Raise LostFocus event.
		/// </summary>
		protected virtual void OnLostFocus(EventArgs e)
		{
			SharedTimePicker.GetLostFocusHandler()?.Invoke(this, e);
        }

		internal void RaiseLostFocus()
		{
			if (IsDisposed)
			{
				return;
			}

			OnLostFocus(EventArgs.Empty);
			RaiseRibbonEvent(RibbonEventType.LostFocus);
		}

		/// <summary>
		/// Event raised when key is down.
		/// </summary>
		[C1Category("Key")]
		[C1Description("RibbonTimePicker.KeyDown", "Occurs when a key is first pressed.")]
		public event KeyEventHandler KeyDown
		{
			add
			{
				SharedTimePicker.KeyDown += value;
			}
			remove
			{
				if (SharedTimePicker != null)
				{
					SharedTimePicker.KeyDown -= value;
				}
			}
		}

		/// <summary>
		/// Raise KeyDown event.
		/// </summary>
		protected virtual void OnKeyDown(KeyEventArgs e)
		{
			SharedTimePicker.GetKeyDownHandler()?.Invoke(this, e);
		}

		internal void RaiseKeyDown(KeyEventArgs e)
		{
			// Key events reach only this item's subscribers, and no ribbon event is raised for
			// them.
			if (!IsDisposed)
			{
				OnKeyDown(e);
			}
		}

		/// <summary>
		/// Event raised when key is pressed.
		/// </summary>
		[C1Category("Key")]
		[C1Description("RibbonTimePicker.KeyPress", "Occurs when the user presses and releases a key.")]
		public event KeyPressEventHandler KeyPress
		{
			add
			{
				SharedTimePicker.KeyPress += value;
			}
			remove
			{
				if (SharedTimePicker != null)
				{
					SharedTimePicker.KeyPress -= value;
				}
			}
		}

		/// <summary>
		/// Raise KeyPress event.
		/// </summary>
		protected virtual void OnKeyPress(KeyPressEventArgs e)
		{
			SharedTimePicker.GetKeyPressHandler()?.Invoke(this, e);
		}

		internal void RaiseKeyPress(KeyPressEventArgs e)
		{
			if (!IsDisposed)
			{
				OnKeyPress(e);
			}
		}

		/// <summary>
		/// Event raised when key is up.
		/// </summary>
		[C1Category("Key")]
		[C1Description("RibbonTimePicker.KeyUp", "Occurs when a key is released.")]
		public event KeyEventHandler KeyUp
		{
			add
			{
				SharedTimePicker.KeyUp += value;
			}
			remove
			{
				if (SharedTimePicker != null)
				{
					SharedTimePicker.KeyUp -= value;
				}
			}
		}

		/// <summary>
		/// Raise KeyUp event.
		/// </summary>
		protected virtual void OnKeyUp(KeyEventArgs e)
		{
			SharedTimePicker.GetKeyUpHandler()?.Invoke(this, e);
		}

		internal void RaiseKeyUp(KeyEventArgs e)
		{
			if (!IsDisposed)
			{
				OnKeyUp(e);
			}
		}

		/// <summary>
		/// Event raised when the text is changed.
		/// </summary>
		[C1Category("PropertyChanged", "Property Changed")]
		[C1Description("RibbonTimePicker.TextChanged", "Event raised when the text is changed.")]
		public event EventHandler TextChanged
		{
			add
			{
				SharedTimePicker.TextChanged += value;
			}
			remove
			{
				if (SharedTimePicker != null)
				{
					SharedTimePicker.TextChanged -= value;
				}
			}
		}

		/// <summary>
		/// Raise TextChanged event.
		/// </summary>
		protected virtual void OnTextChanged(EventArgs e)
		{
            SharedTimePicker.GetTextChangedHandler()?.Invoke(this, e);
        }

		internal void RaiseTextChanged()
		{
			if (!IsDisposed)
			{
				OnTextChanged(EventArgs.Empty);
				RaiseRibbonEvent(RibbonEventType.TextChanged);
			}
		}

		/// <summary>
		/// Occurs when the user commits changes to the RibbonTimePicker.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTimePicker.ChangeCommitted", "Occurs when the user commits changes to the RibbonTimePicker.")]
		public event EventHandler ChangeCommitted
		{
			add
			{
				SharedTimePicker.ChangeCommitted += value;
			}
			remove
			{
				if (SharedTimePicker != null)
				{
					SharedTimePicker.ChangeCommitted -= value;
				}
			}
		}

		/// <summary>
		/// Raise ChangeCommitted event.
		/// </summary>
		protected virtual void OnChangeCommitted(EventArgs e)
		{
			SharedTimePicker.GetChangeCommittedHandler()?.Invoke(this, e);
		}

		internal void RaiseChangeCommitted()
		{
			if (!IsDisposed)
			{
				OnChangeCommitted(EventArgs.Empty);
				RaiseRibbonEvent(RibbonEventType.ChangeCommitted);
			}
		}

		/// <summary>
		/// Occurs when the user cancels changes to the RibbonTimePicker.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTimePicker.ChangeCanceled", "Occurs when the user cancels changes to the RibbonTimePicker.")]
		public event EventHandler ChangeCanceled
		{
			add
			{
				SharedTimePicker.ChangeCanceled += value;
			}
			remove
			{
				if (SharedTimePicker != null)
				{
					SharedTimePicker.ChangeCanceled -= value;
				}
			}
		}

		/// <summary>
		/// Raise ChangeCanceled event.
		/// </summary>
		protected virtual void OnChangeCanceled(EventArgs e)
		{
			SharedTimePicker.GetChangeCanceledHandler()?.Invoke(this, e);
		}

		internal void RaiseChangeCanceled()
		{
			if (!IsDisposed)
			{
				OnChangeCanceled(EventArgs.Empty);
				RaiseRibbonEvent(RibbonEventType.ChangeCanceled);
			}
		}

		#endregion

		#region New events

		/// <summary>
		/// Fires when the <see cref="Value"/> property changes.
		/// </summary>
		[C1Category("Action")]
        [C1Description("RibbonTimePicker.ValueChanged", "Fires when the Value property changes.")]
		public event EventHandler ValueChanged
		{
			add
			{
				SharedTimePicker.ValueChanged += value;
			}
			remove
			{
				if (SharedTimePicker != null)
				{
					SharedTimePicker.ValueChanged -= value;
				}
			}
		}

		/// <summary>
		/// Raise ValueChanged event.
		/// </summary>
		protected virtual void OnValueChanged(EventArgs e)
		{
            SharedTimePicker.GetValueChangedHandler()?.Invoke(this, e);
        }

		internal void RaiseValueChanged()
		{
			if (!IsDisposed)
			{
				OnValueChanged(EventArgs.Empty);
				RaiseRibbonEvent(RibbonEventType.ValueChanged);
			}
		}

		/// <summary>
		/// Fires when the <see cref="TimeFormat"/> is recreated.
		/// </summary>
		[C1Category("Format")]
        [C1Description("RibbonTimePicker.PrepareTimeFormat", "Fires when the TimeFormat property is recreated.")]
        public event EventHandler<PrepareDateTimeFormatEventArgs> PrepareTimeFormat
		{
			add
			{
				SharedTimePicker.PrepareTimeFormat += value;
			}
			remove
			{
				if (SharedTimePicker != null)
				{
					SharedTimePicker.PrepareTimeFormat -= value;
				}
			}
		}

		/// <summary>
		/// Raise PrepareTimeFormat event.
		/// </summary>
        protected virtual void OnPrepareTimeFormat(PrepareDateTimeFormatEventArgs e)
		{
			SharedTimePicker.GetPrepareTimeFormatHandler()?.Invoke(this, e);
		}

		internal void RaisePrepareTimeFormat()
		{
			if (IsDisposed)
			{
				return;
			}

			// A new argument object wraps the current TimeFormat, so handlers can adjust that
			// format.
			OnPrepareTimeFormat(new PrepareDateTimeFormatEventArgs(this.TimeFormat));
		}

		/// <summary>
		/// Fires when <see cref="Format"/> property changed.
		/// </summary>
		[C1Category("PropertyChanged", "Property Changed")]
		[C1Description("RibbonTimePicker.FormatChanged", "Fires when the Format property changes.")]
		public event EventHandler FormatChanged
		{
			add
			{
				SharedTimePicker.FormatChanged += value;
			}
			remove
			{
				if (SharedTimePicker != null)
				{
					SharedTimePicker.FormatChanged -= value;
				}
			}
		}

		/// <summary>
		/// Raise FormatChanged event.
		/// </summary>
		protected virtual void OnFormatChanged(EventArgs e)
		{
			SharedTimePicker.GetFormatChangedHandler()?.Invoke(this, e);
		}

		internal void RaiseFormatChanged()
		{
			if (!IsDisposed)
			{
				// Unlike value and text changes, a format change raises no ribbon event.
				OnFormatChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Fires when the up/down buttons are clicked, before handling them.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTimePicker.SpinButtonClick", "Fires when the up/down buttons are clicked, before their built-in processing.")]
		public event EventHandler<SpinButtonClickEventArgs> SpinButtonClick
		{
			add
			{
				SharedTimePicker.SpinButtonClick += value;
			}
			remove
			{
				if (SharedTimePicker != null)
				{
					SharedTimePicker.SpinButtonClick -= value;
				}
			}
		}

		/// <summary>
		/// Raise SpinButtonClick event.
		/// </summary>
		protected virtual void OnSpinButtonClick(SpinButtonClickEventArgs e)
		{
			SharedTimePicker.GetSpinButtonClickHandler()?.Invoke(this, e);
        }

		internal void RaiseSpinButtonClick(SpinButtonClickEventArgs e)
		{
			if (!IsDisposed)
			{
				// This is raised before the spin button's own processing, so handlers see the
				// value from before the step.
				OnSpinButtonClick(e);	
			}
		}

        /// <summary>
        /// Simulates clicking the up button.
        /// </summary>
        public void UpButton()
        {
            // Up and down steps are applied only when RibbonUtil.CanClick allows the element to be
            // clicked. Otherwise the call does nothing.
            if (RibbonUtil.CanClick(XRibbonElement))
            {
                XRibbonTimePicker.IncFieldEx();
            }
        }

        /// <summary>
        /// Simulates clicking the down button.
        /// </summary>
        public void DownButton()
        {
            if (RibbonUtil.CanClick(XRibbonElement))
            {
                XRibbonTimePicker.DecFieldEx();
            }
        }

        #endregion

        #endregion

        private XRibbonTimePicker XRibbonTimePicker
        {
            get
            {
                // This cast relies on CreateElement having stored an XRibbonTimePicker. It throws
                // if the element is of another type.
                return (XRibbonTimePicker)XRibbonElement;
            }
        }

        private SharedTimePicker SharedTimePicker
        {
            get
            {
                // This cast relies on CreateSharedItem having stored a SharedTimePicker.
                return (SharedTimePicker)SharedItem;
            }
        }
    }
}
