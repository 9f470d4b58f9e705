using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents a Ribbon item for editing a number, with spin buttons and a .NET numeric format.
	/// </summary>
	[DefaultEvent("ValueChanged")]
	public class RibbonNumericBox : RibbonIconItem
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonNumericBox"/> class.
		/// </summary>
		public RibbonNumericBox()
			: base(null, null)
		{
		}

		internal override void CreateElement()
		{
			XRibbonElement = new XRibbonNumericBox(this);
		}

		internal override void CreateSharedItem()
		{
			SharedItem = new SharedNumericBox(XRibbonNumericBox);
		}

		internal override void InitializeNew(RibbonItemCollection collection)
		{
			Label = Strings.MiscStrings.NumericBox;
		}

		internal override RibbonItemTypeCode GetRibbonItemTypeCode()
		{
			return RibbonItemTypeCode.NumericBox;
		}

		internal override string GetTextLabel()
		{
			return Label;
		}

		/// <summary>
		/// Reads the attributes Save writes; a missing one means the default Save omits.
		/// </summary>
		internal override void Load(XmlNode node, IRibbonControl rc)
		{
			LoadCommonProperties(node);
			Label = XmlUtil.Read(node, "label", string.Empty);
			LabelWidth = XmlUtil.Read(node, "labelWidth", -1);
			KeyTip = XmlUtil.Read(node, "keyTip", string.Empty);
			CueBanner = XmlUtil.Read(node, "cueBanner", string.Empty);
			GapBeforeTextArea = XmlUtil.Read(node, "gapBeforeTextArea", 0);
			TextAreaWidth = XmlUtil.Read(node, "textAreaWidth", 60);
			ReadOnly = XmlUtil.Read(node, "readOnly", false);
			string t = XmlUtil.Read(node, "textAlign", string.Empty);
			TextAlign = t.Length > 0 ? (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), t) : HorizontalAlignment.Left;
			Minimum = decimal.Parse(XmlUtil.Read(node, "minimum", "0"), CultureInfo.InvariantCulture);
			Maximum = decimal.Parse(XmlUtil.Read(node, "maximum", "100"), CultureInfo.InvariantCulture);
			Increment = decimal.Parse(XmlUtil.Read(node, "increment", "1"), CultureInfo.InvariantCulture);
			Format = XmlUtil.Read(node, "format", string.Empty);
			DecimalPlaces = XmlUtil.Read(node, "decimalPlaces", -1);
			CurrencySymbol = XmlUtil.Read(node, "currencySymbol", string.Empty);
			PositivePattern = XmlUtil.Read(node, "positivePattern", -1);
			NegativePattern = XmlUtil.Read(node, "negativePattern", -1);
			SpinButtonPressDelay = XmlUtil.Read(node, "spinButtonPressDelay", 500);
			SpinButtonPressInterval = XmlUtil.Read(node, "spinButtonPressInterval", 150);
			t = XmlUtil.Read(node, "value", string.Empty);
			if (t.Length > 0)
				Value = decimal.Parse(t, CultureInfo.InvariantCulture);
			else
				ResetValue();
			LoadImageProperties(node);
		}

		internal override void Save(XmlWriter writer)
		{
			writer.WriteStartElement("numericBox");
			SaveCommonProperties(writer);
			if (ShouldSerializeValue())
				writer.WriteAttributeString("value", Value.ToString(CultureInfo.InvariantCulture));
			XmlUtil.Write(writer, "label", Label, string.Empty);
			XmlUtil.Write(writer, "labelWidth", LabelWidth, -1);
			XmlUtil.Write(writer, "keyTip", KeyTip, string.Empty);
			XmlUtil.Write(writer, "cueBanner", CueBanner, string.Empty);
			XmlUtil.Write(writer, "gapBeforeTextArea", GapBeforeTextArea, 0);
			XmlUtil.Write(writer, "textAreaWidth", TextAreaWidth, 60);
			XmlUtil.Write(writer, "readOnly", ReadOnly, false);
			if (TextAlign != HorizontalAlignment.Left)
				writer.WriteAttributeString("textAlign", TextAlign.ToString());
			XmlUtil.Write(writer, "minimum", Minimum.ToString(CultureInfo.InvariantCulture), "0");
			XmlUtil.Write(writer, "maximum", Maximum.ToString(CultureInfo.InvariantCulture), "100");
			XmlUtil.Write(writer, "increment", Increment.ToString(CultureInfo.InvariantCulture), "1");
			XmlUtil.Write(writer, "format", Format, string.Empty);
			XmlUtil.Write(writer, "decimalPlaces", DecimalPlaces, -1);
			XmlUtil.Write(writer, "currencySymbol", CurrencySymbol, string.Empty);
			XmlUtil.Write(writer, "positivePattern", PositivePattern, -1);
			XmlUtil.Write(writer, "negativePattern", NegativePattern, -1);
			XmlUtil.Write(writer, "spinButtonPressDelay", SpinButtonPressDelay, 500);
			XmlUtil.Write(writer, "spinButtonPressInterval", SpinButtonPressInterval, 150);
			SaveImageProperties(writer);
			writer.WriteEndElement();
		}

		#region Properties

		/// <summary>
		/// Gets or sets the text of the label in front of the text area.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonNumericBox.Label", "Gets or sets the text of the label in front of the text area.")]
		[DefaultValue("")]
		public string Label
		{
			get { return SharedNumericBox.Label; }
			set { SharedNumericBox.Label = value; }
		}

		/// <summary>
		/// Gets or sets the width of the label (-1: as wide as its text).
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonNumericBox.LabelWidth", "Gets or sets the width of the label (-1: as wide as its text).")]
		[DefaultValue(-1)]
		public int LabelWidth
		{
			get { return SharedNumericBox.LabelWidth; }
			set { SharedNumericBox.LabelWidth = value; }
		}

		/// <summary>
		/// Gets or sets the KeyTip providing keyboard access to the numeric box.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonNumericBox.KeyTip", "Gets or sets the KeyTip providing keyboard access to the numeric box.")]
		[DefaultValue("")]
		public string KeyTip
		{
			get { return SharedNumericBox.KeyTip; }
			set { SharedNumericBox.KeyTip = value; }
		}

		/// <summary>
		/// Gets or sets the gap between the label and the text area.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonNumericBox.GapBeforeTextArea", "Gets or sets the gap between the label and the text area.")]
		[DefaultValue(0)]
		public int GapBeforeTextArea
		{
			get { return SharedNumericBox.GapBeforeTextArea; }
			set { SharedNumericBox.GapBeforeTextArea = value; }
		}

		/// <summary>
		/// Gets or sets the width of the text area.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonNumericBox.TextAreaWidth", "Gets or sets the width of the text area.")]
		[DefaultValue(60)]
		public int TextAreaWidth
		{
			get { return SharedNumericBox.TextAreaWidth; }
			set { SharedNumericBox.TextAreaWidth = value; }
		}

		/// <summary>
		/// Gets or sets the text shown while the numeric box is empty.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonNumericBox.CueBanner", "Gets or sets the text shown while the numeric box is empty.")]
		[DefaultValue("")]
		public string CueBanner
		{
			get { return SharedNumericBox.CueBanner; }
			set { SharedNumericBox.CueBanner = value; }
		}

		/// <summary>
		/// Gets or sets how the text is aligned in the text area.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonNumericBox.TextAlign", "Gets or sets how the text is aligned in the text area.")]
		[DefaultValue(HorizontalAlignment.Left)]
		public HorizontalAlignment TextAlign
		{
			get { return SharedNumericBox.TextAlign; }
			set { SharedNumericBox.TextAlign = value; }
		}

		/// <summary>
		/// Gets or sets whether the value can only be read.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonNumericBox.ReadOnly", "Gets or sets whether the value can only be read.")]
		[DefaultValue(false)]
		public bool ReadOnly
		{
			get { return SharedNumericBox.ReadOnly; }
			set { SharedNumericBox.ReadOnly = value; }
		}

		/// <summary>
		/// Gets or sets the context menu of the text area.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonNumericBox.ContextMenuStrip", "Gets or sets the context menu of the text area.")]
		public ContextMenuStrip ContextMenuStrip
		{
			get { return SharedNumericBox.ContextMenuStrip; }
			set { SharedNumericBox.ContextMenuStrip = value; }
		}

		/// <summary>
		/// Gets or sets the text of the numeric box; the text is parsed with the current format.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Text
		{
			get { return XRibbonNumericBox.Text; }
			set
			{
				if (value == null)
					value = string.Empty;
				if (Text != value)
					XRibbonNumericBox.Text = value;
			}
		}

		/// <summary>The text one copy shows goes to the others, then TextChanged is raised.</summary>
		internal void SetTextInner(XRibbonNumericBox xBox)
		{
			SharedNumericBox.SetInnerText(xBox);
			RaiseTextChanged();
		}

		/// <summary>
		/// Gets or sets the value (kept within Minimum and Maximum).
		/// </summary>
		[C1Category("Data")]
		[C1Description("RibbonNumericBox.Value", "Gets or sets the value of the numeric box.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Bindable(true)]
		public decimal Value
		{
			get { return SharedNumericBox.Value; }
			set
			{
				if (value < Minimum)
					Util.ConstraintGE("RibbonNumericBox.Value", value, Minimum);
				if (value > Maximum)
					Util.ConstraintLE("RibbonNumericBox.Value", value, Maximum);
				if (SharedNumericBox.ValueIsNull || SharedNumericBox.Value != value)
					SetValueInner(false, value);
				else if (SharedNumericBox.ResetValue())
					RaiseChangeCanceled();
			}
		}

		/// <summary>Stores the value a copy took (or null) in all copies and raises ValueChanged.</summary>
		internal void SetValueInner(bool isNull, decimal value)
		{
			if (isNull)
				SharedNumericBox.ValueIsNull = true;
			else
				SharedNumericBox.Value = value;
			RaiseValueChanged();
		}

		/// <summary>A null value is not written; loading then resets it.</summary>
		protected bool ShouldSerializeValue()
		{
			return !ValueIsNull;
		}

		/// <summary>Resets the value to null.</summary>
		protected void ResetValue()
		{
			ValueIsNull = true;
		}

		/// <summary>
		/// Gets or sets whether the value is null (the box is empty).
		/// </summary>
		[C1Category("Data")]
		[C1Description("RibbonNumericBox.ValueIsNull", "Indicates whether the value is null.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(true)]
		public bool ValueIsNull
		{
			get { return SharedNumericBox.ValueIsNull; }
			set
			{
				if (SharedNumericBox.ValueIsNull != value)
				{
					SharedNumericBox.ValueIsNull = value;
					RaiseValueChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the smallest value; a smaller Maximum or Value is raised to it.
		/// </summary>
		[C1Category("Data")]
		[C1Description("RibbonNumericBox.Minimum", "Gets or sets the minimum value.")]
		[DefaultValue(typeof(decimal), "0")]
		public decimal Minimum
		{
			get { return SharedNumericBox.Minimum; }
			set
			{
				SharedNumericBox.Minimum = value;
				if (Maximum < value)
					Maximum = value;
				if (!ValueIsNull && Value < value)
					Value = value;
			}
		}

		/// <summary>
		/// Gets or sets the largest value; a larger Minimum or Value is lowered to it.
		/// </summary>
		[C1Category("Data")]
		[C1Description("RibbonNumericBox.Maximum", "Gets or sets the maximum value.")]
		[DefaultValue(typeof(decimal), "100")]
		public decimal Maximum
		{
			get { return SharedNumericBox.Maximum; }
			set
			{
				SharedNumericBox.Maximum = value;
				if (Minimum > value)
					Minimum = value;
				if (!ValueIsNull && Value > value)
					Value = value;
			}
		}

		/// <summary>
		/// Gets or sets the step of the spin buttons and arrow keys.
		/// </summary>
		[C1Category("Data")]
		[C1Description("RibbonNumericBox.Increment", "Gets or sets the step of the spin buttons and arrow keys.")]
		[DefaultValue(typeof(decimal), "1")]
		public decimal Increment
		{
			get { return SharedNumericBox.Increment; }
			set { SharedNumericBox.Increment = value; }
		}

		/// <summary>
		/// Gets or sets the .NET numeric format string (standard or custom) of the value.
		/// </summary>
		[C1Category("Format")]
		[C1Description("RibbonNumericBox.Format", "Gets or sets the numeric format string.")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Localizable(true)]
		public string Format
		{
			get { return SharedNumericBox.Format; }
			set
			{
				if (value == null)
					value = string.Empty;
				if (Format != value)
				{
					SharedNumericBox.Format = value;
					RaiseFormatChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the standard format that Format names (Custom for a custom format string).
		/// </summary>
		[C1Category("Format")]
		[C1Description("RibbonNumericBox.StandardFormat", "Sets the standard number format.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonNumberFormat StandardFormat
		{
			get
			{
				string format = Format;
				if (format.Length == 0)
					return RibbonNumberFormat.General;
				bool standard = format.Length == 1 || (format.Length <= 3 && char.IsDigit(format[1]) && (format.Length == 2 || char.IsDigit(format[2])));
				if (!standard)
					return RibbonNumberFormat.Custom;
				switch (char.ToUpperInvariant(format[0]))
				{
					case 'C': return RibbonNumberFormat.Currency;
					case 'D': return RibbonNumberFormat.Decimal;
					case 'E': return RibbonNumberFormat.Scientific;
					case 'F': return RibbonNumberFormat.FixedPoint;
					case 'G': return RibbonNumberFormat.General;
					case 'N': return RibbonNumberFormat.Number;
					case 'P': return RibbonNumberFormat.Percent;
					case 'X': return RibbonNumberFormat.Hexadecimal;
					default: return RibbonNumberFormat.Custom;
				}
			}
			set
			{
				// Custom keeps the format as it is.
				switch (value)
				{
					case RibbonNumberFormat.Currency: Format = "C"; break;
					case RibbonNumberFormat.Decimal: Format = "D"; break;
					case RibbonNumberFormat.Scientific: Format = "E"; break;
					case RibbonNumberFormat.FixedPoint: Format = "F"; break;
					case RibbonNumberFormat.General: Format = string.Empty; break;
					case RibbonNumberFormat.Number: Format = "N"; break;
					case RibbonNumberFormat.Percent: Format = "P"; break;
					case RibbonNumberFormat.Hexadecimal: Format = "X"; break;
				}
			}
		}

		/// <summary>This property is not serialized (Format is).</summary>
		protected bool ShouldSerializeStandardFormat()
		{
			return false;
		}

		/// <summary>
		/// Gets or sets the number of decimal places of a standard format (-1: as the culture has it).
		/// </summary>
		[C1Category("Format")]
		[C1Description("RibbonNumericBox.DecimalPlaces", "Gets or sets the number of decimal places of a standard format (-1: as the culture has it).")]
		[DefaultValue(-1)]
		public int DecimalPlaces
		{
			get { return SharedNumericBox.DecimalPlaces; }
			set { SharedNumericBox.DecimalPlaces = value; }
		}

		/// <summary>
		/// Gets or sets the currency symbol (empty: the culture's).
		/// </summary>
		[C1Category("Format")]
		[C1Description("RibbonNumericBox.CurrencySymbol", "Gets or sets the currency symbol (empty: the culture's).")]
		[DefaultValue("")]
		public string CurrencySymbol
		{
			get { return SharedNumericBox.CurrencySymbol; }
			set { SharedNumericBox.CurrencySymbol = value; }
		}

		/// <summary>
		/// Gets or sets the pattern of positive values (-1: the culture's).
		/// </summary>
		[C1Category("Format")]
		[C1Description("RibbonNumericBox.PositivePattern", "Gets or sets the pattern of positive values (-1: the culture's).")]
		[DefaultValue(-1)]
		[TypeConverter(typeof(PositivePatternConverter))]
		public int PositivePattern
		{
			get { return SharedNumericBox.PositivePattern; }
			set { SharedNumericBox.PositivePattern = value; }
		}

		/// <summary>
		/// Gets or sets the pattern of negative values (-1: the culture's).
		/// </summary>
		[C1Category("Format")]
		[C1Description("RibbonNumericBox.NegativePattern", "Gets or sets the pattern of negative values (-1: the culture's).")]
		[DefaultValue(-1)]
		[TypeConverter(typeof(NegativePatternConverter))]
		public int NegativePattern
		{
			get { return SharedNumericBox.NegativePattern; }
			set { SharedNumericBox.NegativePattern = value; }
		}

		/// <summary>
		/// Gets or sets the delay before a held spin button repeats, in milliseconds.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonNumericBox.SpinButtonPressDelay", "The interval before the spin buttons start firing click events, in milliseconds.")]
		[DefaultValue(500)]
		public int SpinButtonPressDelay
		{
			get { return SharedNumericBox.SpinButtonPressDelay; }
			set { SharedNumericBox.SpinButtonPressDelay = Math.Max(0, value); }
		}

		/// <summary>
		/// Gets or sets the interval of the repeated clicks of a held spin button, in milliseconds.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonNumericBox.SpinButtonPressInterval", "The interval between the click events of a held spin button, in milliseconds.")]
		[DefaultValue(150)]
		public int SpinButtonPressInterval
		{
			get { return SharedNumericBox.SpinButtonPressInterval; }
			set { SharedNumericBox.SpinButtonPressInterval = Math.Max(1, value); }
		}

		/// <summary>
		/// Gets the number format in use (the culture's, with the settings above applied).
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public NumberFormatInfo NumberFormat
		{
			get { return XRibbonNumericBox.NumberFormat; }
		}

		/// <summary>
		/// Gets the text box of the numeric box.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TextBox TextBox
		{
			get { return XRibbonNumericBox.TextBox; }
		}

		/// <summary>A numeric box shows no large image.</summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Image LargeImage
		{
			get { return null; }
			set { }
		}

		internal XRibbonNumericBox XRibbonNumericBox
		{
			get { return (XRibbonNumericBox)XRibbonElement; }
		}

		internal SharedNumericBox SharedNumericBox
		{
			get { return (SharedNumericBox)SharedItem; }
		}

		#endregion

		#region Events

		/// <summary>
		/// Occurs when the numeric box receives the focus.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonNumericBox.GotFocus", "Occurs when the numeric box receives the focus.")]
		public event EventHandler GotFocus
		{
			add { SharedNumericBox.GotFocus += value; }
			remove
			{
				if (SharedNumericBox != null)
					SharedNumericBox.GotFocus -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="GotFocus"/> event.
		/// </summary>
		protected virtual void OnGotFocus(EventArgs e)
		{
			EventHandler handler = SharedNumericBox.GetGotFocusHandler();
			if (handler != null)
				handler(this, e);
		}

		internal void RaiseGotFocus()
		{
			if (!IsDisposed)
				OnGotFocus(EventArgs.Empty);
		}

		/// <summary>
		/// Occurs when the numeric box loses the focus.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonNumericBox.LostFocus", "Occurs when the numeric box loses the focus.")]
		public event EventHandler LostFocus
		{
			add { SharedNumericBox.LostFocus += value; }
			remove
			{
				if (SharedNumericBox != null)
					SharedNumericBox.LostFocus -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="LostFocus"/> event.
		/// </summary>
		protected virtual void OnLostFocus(EventArgs e)
		{
			EventHandler handler = SharedNumericBox.GetLostFocusHandler();
			if (handler != null)
				handler(this, e);
		}

		internal void RaiseLostFocus()
		{
			if (!IsDisposed)
				OnLostFocus(EventArgs.Empty);
		}

		/// <summary>
		/// Occurs when a key is pressed while the numeric box has the focus.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonNumericBox.KeyDown", "Occurs when a key is pressed while the numeric box has the focus.")]
		public event KeyEventHandler KeyDown
		{
			add { SharedNumericBox.KeyDown += value; }
			remove
			{
				if (SharedNumericBox != null)
					SharedNumericBox.KeyDown -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="KeyDown"/> event.
		/// </summary>
		protected virtual void OnKeyDown(KeyEventArgs e)
		{
			KeyEventHandler handler = SharedNumericBox.GetKeyDownHandler();
			if (handler != null)
				handler(this, e);
		}

		internal void RaiseKeyDown(KeyEventArgs e)
		{
			if (!IsDisposed)
				OnKeyDown(e);
		}

		/// <summary>
		/// Occurs when a character is typed while the numeric box has the focus.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonNumericBox.KeyPress", "Occurs when a character is typed while the numeric box has the focus.")]
		public event KeyPressEventHandler KeyPress
		{
			add { SharedNumericBox.KeyPress += value; }
			remove
			{
				if (SharedNumericBox != null)
					SharedNumericBox.KeyPress -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="KeyPress"/> event.
		/// </summary>
		protected virtual void OnKeyPress(KeyPressEventArgs e)
		{
			KeyPressEventHandler handler = SharedNumericBox.GetKeyPressHandler();
			if (handler != null)
				handler(this, e);
		}

		internal void RaiseKeyPress(KeyPressEventArgs e)
		{
			if (!IsDisposed)
				OnKeyPress(e);
		}

		/// <summary>
		/// Occurs when a key is released while the numeric box has the focus.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonNumericBox.KeyUp", "Occurs when a key is released while the numeric box has the focus.")]
		public event KeyEventHandler KeyUp
		{
			add { SharedNumericBox.KeyUp += value; }
			remove
			{
				if (SharedNumericBox != null)
					SharedNumericBox.KeyUp -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="KeyUp"/> event.
		/// </summary>
		protected virtual void OnKeyUp(KeyEventArgs e)
		{
			KeyEventHandler handler = SharedNumericBox.GetKeyUpHandler();
			if (handler != null)
				handler(this, e);
		}

		internal void RaiseKeyUp(KeyEventArgs e)
		{
			if (!IsDisposed)
				OnKeyUp(e);
		}

		/// <summary>
		/// Occurs when the text changes.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonNumericBox.TextChanged", "Occurs when the text changes.")]
		public event EventHandler TextChanged
		{
			add { SharedNumericBox.TextChanged += value; }
			remove
			{
				if (SharedNumericBox != null)
					SharedNumericBox.TextChanged -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="TextChanged"/> event.
		/// </summary>
		protected virtual void OnTextChanged(EventArgs e)
		{
			EventHandler handler = SharedNumericBox.GetTextChangedHandler();
			if (handler != null)
				handler(this, e);
		}

		internal void RaiseTextChanged()
		{
			if (!IsDisposed)
				OnTextChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Occurs when the user commits the change of the value.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonNumericBox.ChangeCommitted", "Occurs when the user commits the change of the value.")]
		public event EventHandler ChangeCommitted
		{
			add { SharedNumericBox.ChangeCommitted += value; }
			remove
			{
				if (SharedNumericBox != null)
					SharedNumericBox.ChangeCommitted -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="ChangeCommitted"/> event.
		/// </summary>
		protected virtual void OnChangeCommitted(EventArgs e)
		{
			EventHandler handler = SharedNumericBox.GetChangeCommittedHandler();
			if (handler != null)
				handler(this, e);
		}

		internal void RaiseChangeCommitted()
		{
			if (!IsDisposed)
				OnChangeCommitted(EventArgs.Empty);
		}

		/// <summary>
		/// Occurs when the user cancels the change of the value.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonNumericBox.ChangeCanceled", "Occurs when the user cancels the change of the value.")]
		public event EventHandler ChangeCanceled
		{
			add { SharedNumericBox.ChangeCanceled += value; }
			remove
			{
				if (SharedNumericBox != null)
					SharedNumericBox.ChangeCanceled -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="ChangeCanceled"/> event.
		/// </summary>
		protected virtual void OnChangeCanceled(EventArgs e)
		{
			EventHandler handler = SharedNumericBox.GetChangeCanceledHandler();
			if (handler != null)
				handler(this, e);
		}

		internal void RaiseChangeCanceled()
		{
			if (!IsDisposed)
				OnChangeCanceled(EventArgs.Empty);
		}

		/// <summary>
		/// Occurs when the value changes.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonNumericBox.ValueChanged", "Occurs when the value changes.")]
		public event EventHandler ValueChanged
		{
			add { SharedNumericBox.ValueChanged += value; }
			remove
			{
				if (SharedNumericBox != null)
					SharedNumericBox.ValueChanged -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="ValueChanged"/> event.
		/// </summary>
		protected virtual void OnValueChanged(EventArgs e)
		{
			EventHandler handler = SharedNumericBox.GetValueChangedHandler();
			if (handler != null)
				handler(this, e);
		}

		internal void RaiseValueChanged()
		{
			if (!IsDisposed)
				OnValueChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Occurs before the number format is applied, so that it can be adjusted.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonNumericBox.PrepareNumberFormat", "Occurs before the number format is applied, so that it can be adjusted.")]
		public event EventHandler<PrepareNumberFormatEventArgs> PrepareNumberFormat
		{
			add { SharedNumericBox.PrepareNumberFormat += value; }
			remove
			{
				if (SharedNumericBox != null)
					SharedNumericBox.PrepareNumberFormat -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="PrepareNumberFormat"/> event.
		/// </summary>
		protected virtual void OnPrepareNumberFormat(PrepareNumberFormatEventArgs e)
		{
			EventHandler<PrepareNumberFormatEventArgs> handler = SharedNumericBox.GetPrepareNumberFormatHandler();
			if (handler != null)
				handler(this, e);
		}

		internal void RaisePrepareNumberFormat()
		{
			if (!IsDisposed)
				OnPrepareNumberFormat(new PrepareNumberFormatEventArgs(XRibbonNumericBox.NumberFormat));
		}

		/// <summary>
		/// Occurs when the Format property changes.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonNumericBox.FormatChanged", "Occurs when the Format property changes.")]
		public event EventHandler FormatChanged
		{
			add { SharedNumericBox.FormatChanged += value; }
			remove
			{
				if (SharedNumericBox != null)
					SharedNumericBox.FormatChanged -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="FormatChanged"/> event.
		/// </summary>
		protected virtual void OnFormatChanged(EventArgs e)
		{
			EventHandler handler = SharedNumericBox.GetFormatChangedHandler();
			if (handler != null)
				handler(this, e);
		}

		internal void RaiseFormatChanged()
		{
			if (!IsDisposed)
				OnFormatChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Occurs when a spin button is clicked.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonNumericBox.SpinButtonClick", "Occurs when a spin button is clicked.")]
		public event EventHandler<SpinButtonClickEventArgs> SpinButtonClick
		{
			add { SharedNumericBox.SpinButtonClick += value; }
			remove
			{
				if (SharedNumericBox != null)
					SharedNumericBox.SpinButtonClick -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="SpinButtonClick"/> event.
		/// </summary>
		protected virtual void OnSpinButtonClick(SpinButtonClickEventArgs e)
		{
			EventHandler<SpinButtonClickEventArgs> handler = SharedNumericBox.GetSpinButtonClickHandler();
			if (handler != null)
				handler(this, e);
		}

		internal void RaiseSpinButtonClick(SpinButtonClickEventArgs e)
		{
			if (!IsDisposed)
				OnSpinButtonClick(e);
		}

		#endregion

		/// <summary>Steps the value up by Increment, as the up spin button does.</summary>
		public void UpButton()
		{
			XRibbonNumericBox.IncValueEx();
		}

		/// <summary>Steps the value down by Increment, as the down spin button does.</summary>
		public void DownButton()
		{
			XRibbonNumericBox.DecValueEx();
		}
	}
}
