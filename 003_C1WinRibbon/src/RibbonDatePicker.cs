using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using System.Xml;

using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	#region RibbonDatePicker

	/// <summary>
	/// Represents a drop-down date picker in C1Ribbon.
	/// </summary>
	[DefaultEvent("ValueChanged")]
	public class RibbonDatePicker : RibbonDropDownBase
	{
		/// <summary>
		/// Initializes a new instance of the C1.Win.Ribbon.RibbonDatePicker class.
		/// </summary>
		public RibbonDatePicker()
		{
		}

		internal override void CreateElement()
		{
			XRibbonElement = new XRibbonDatePicker(this);
		}

		internal override void CreateSharedItem()
		{
			SharedItem = new SharedDatePicker(XRibbonDatePicker);
		}

		internal override void CreateCollections()
		{
		}  

		internal override void ClearCollections()
		{
		}

		internal override void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
		{
		}

		internal override void CopyItemsFrom(RibbonItem sourceItem)
		{
		}

		internal override void InitializeNew(RibbonItemCollection collection)
		{
			// New items start with a localized default label.
			Label = Strings.MiscStrings.DatePicker;
		}

		internal override RibbonItemTypeCode GetRibbonItemTypeCode()
		{
			return RibbonItemTypeCode.DatePicker;
		}

		internal override RibbonItemCollectionBase GetItems(ItemListType listType)
		{
			// A date picker has no child items, so item lists are null and element lists are
			// empty.
			return null;
		}

		internal override ElementList GetElements(ItemListType listType)
		{
			return RibbonUtil.EmptyElementList;
		}

		internal override Type[] GetEditorNewItemTypes(ItemListType listType)
		{
			return null;
		}

		internal override bool IsValidItem(IRibbonItem item, ItemListType listType)
		{
			// No item type can be added as a child.
			return false;
		}

		internal override string GetTextLabel()
		{
			return Label;
		}

		internal override void Load(XmlNode node, IRibbonControl rc)
		{
			LoadCommonProperties(node);
			
			// Dates are read with the invariant culture to match Save. The same file then loads
			// under any user culture. An unparsable string throws here.
			string value = XmlUtil.Read(node, "value", String.Empty);
			if (value.Length > 0)
			{
				// Value drops any time part, and it raises ValueChanged during load whenever the
				// stored date is new.
				Value = DateTime.Parse(value, CultureInfo.InvariantCulture);
			}
			else
			{
				// A missing or empty attribute means a null date, which is the state Save leaves
				// when it writes no "value".
				ResetValue();
			}

			Label = XmlUtil.Read(node, "label", String.Empty);
			// Each default here must match the default passed to XmlUtil.Write in Save. Save omits
			// attributes equal to their default, and Load restores them from that same default.
			LabelWidth = XmlUtil.Read(node, "labelWidth", -1);
			KeyTip = XmlUtil.Read(node, "keyTip", String.Empty);
			CueBanner = XmlUtil.Read(node, "cueBanner", String.Empty);
			GapBeforeTextArea = XmlUtil.Read(node, "gapBeforeTextArea", 0);
			TextAreaWidth = XmlUtil.Read(node, "textAreaWidth", 80);
			ReadOnly = XmlUtil.Read(node, "readOnly", false);
			
			// The alignment is stored as the enum name, so renaming a HorizontalAlignment or
			// DropDownAlignment member breaks loading of older files. Enum.Parse here is
			// case-sensitive and throws on an unknown name.
			value = XmlUtil.Read(node, "textAlign", String.Empty);
			if (value.Length > 0)
			{
				TextAlign = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), value);
			}
			else
			{
				TextAlign = HorizontalAlignment.Left;
			}

			value = XmlUtil.Read(node, "dropDownAlign", String.Empty);
			if (value.Length > 0)
			{
				DropDownAlign = (DropDownAlignment)Enum.Parse(typeof(DropDownAlignment), value);
			}
			else
			{
				DropDownAlign = DropDownAlignment.Default;
			}

			// The empty format is the short-date standard format; see StandardFormat.
			Format = XmlUtil.Read(node, "format", String.Empty);
			ShowToday = XmlUtil.Read(node, "showToday", true);
			
			// Image properties are loaded last, mirroring Save, so the attribute order in both
			// methods stays the same.
			LoadImageProperties(node);
		}

		internal override void Save(XmlWriter writer)
		{
			// The element name "datePicker" identifies this item type in saved XML and must stay
			// in step with whatever reads it back.
			writer.WriteStartElement("datePicker");

			SaveCommonProperties(writer);

			// Nothing is written for a null date, and Load treats the missing attribute as null.
			if (ShouldSerializeValue())
			{
				// The invariant culture keeps the text readable by DateTime.Parse in Load,
				// whatever the current culture is.
				writer.WriteAttributeString("value", Value.ToString(CultureInfo.InvariantCulture));
			}

			XmlUtil.Write(writer, "label", Label, String.Empty);
			XmlUtil.Write(writer, "labelWidth", LabelWidth, -1);
			XmlUtil.Write(writer, "keyTip", KeyTip, String.Empty);
			XmlUtil.Write(writer, "cueBanner", CueBanner, String.Empty);
			XmlUtil.Write(writer, "gapBeforeTextArea", GapBeforeTextArea, 0);
			XmlUtil.Write(writer, "textAreaWidth", TextAreaWidth, 80);
			XmlUtil.Write(writer, "readOnly", ReadOnly, false);
			
			// Left is omitted because Load falls back to Left when the attribute is absent.
			if (TextAlign != HorizontalAlignment.Left)
			{
				writer.WriteAttributeString("textAlign", TextAlign.ToString());
			}

			// Default is omitted because Load falls back to Default when the attribute is absent.
			if (DropDownAlign != DropDownAlignment.Default)
			{
				writer.WriteAttributeString("dropDownAlign", DropDownAlign.ToString());
			}

			XmlUtil.Write(writer, "format", Format, String.Empty);
			XmlUtil.Write(writer, "showToday", ShowToday, true);
			
			SaveImageProperties(writer);

			writer.WriteEndElement();
		}

		//-------------------------------------------------------------------
		#region ** properties

		/// <summary>
        /// Gets or sets a value indicating whether the RibbonDatePicker can be added to the quick access toolbar (QAT) or not.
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
		/// Gets or sets the label used to identify this RibbonDatePicker.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonDatePicker.Label", "Gets or sets the label used to identify this RibbonDatePicker.")]
		[DefaultValue("")]
		[Localizable(true)]
		public string Label
		{
			get
			{
				return SharedDatePicker.Label; 
			}
			set
			{
				SharedDatePicker.Label = value; 
			}
		}

		/// <summary>
		/// The width of the text label. Set to -1 to let the label calculate width automatically.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonDatePicker.LabelWidth", "The width of the text label. Set to -1 to let the label calculate width automatically.")]
		[DefaultValue(-1)]
		[Localizable(true)]
		public int LabelWidth
		{
			get
			{
				return SharedDatePicker.LabelWidth; 
			}
			set
			{
				SharedDatePicker.LabelWidth = value;
			}
		}


		/// <summary>
		/// Gets or sets the KeyTip providing keyboard access to a RibbonDatePicker.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonDatePicker.KeyTip", "Gets or sets the KeyTip providing keyboard access to a RibbonDatePicker.")]
		[DefaultValue("")]
		[Localizable(true)]
		public string KeyTip
		{
			get
			{
				return SharedDatePicker.KeyTip; 
			}
			set
			{
				SharedDatePicker.KeyTip = value; 
			}
		}

		/// <summary>
		/// Gets or sets the gap between the label and text area when this RibbonDatePicker appears on a RibbonGroup.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonDatePicker.GapBeforeTextArea", "Gets or sets the gap between the label and text area when this RibbonDatePicker appears on a RibbonGroup.")]
		[DefaultValue(0)]
		[Localizable(true)]
		public int GapBeforeTextArea
		{
			get
			{
				return SharedDatePicker.GapBeforeTextArea; 
			}
			set
			{
				SharedDatePicker.GapBeforeTextArea = value; 
			}
		}

		/// <summary>
		/// Gets or sets the contents of the component.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Localizable(false)]
		public string Text
		{
			get
			{
				return XRibbonDatePicker.Text; 
			}
			set
			{
				// Null is treated as empty text, which clears the value.
				if (value == null)
				{
					value = String.Empty;
				}
				// This compares against the displayed text, so assigning the same text again does
				// nothing.
				if (Text != value)
				{
					DateTime val;
					// Empty text, or text that does not parse with DateFormat, clears the value
					// instead of throwing. NoCurrentDateDefault stops a time-only string from
					// taking today's date.
					if (value.Length > 0 && DateTime.TryParse(value, DateFormat, DateTimeStyles.NoCurrentDateDefault, out val))
					{
						// This goes through Value, so the time part is dropped and ValueChanged
						// fires. That happens only when the parsed date differs from the stored
						// one or the stored value is null.
						Value = val;
					}
					else
					{
						// This sets the null flag directly and raises no ValueChanged event.
						ValueIsNull = true;
					}
				}
			}
		}

		internal void SetTextInner(XRibbonDatePicker xPicker)
		{
			// The shared item takes the text from the given element first, so handlers reading
			// Text during TextChanged see the new value.
			SharedDatePicker.SetInnerText(xPicker);
			RaiseTextChanged();
		}

		/// <summary>
		/// Gets or sets the width of RibbonDatePicker's text area.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonDatePicker.TextAreaWidth", "Gets or sets the width of RibbonDatePicker's text area.")]
		[DefaultValue(70)]
		[Localizable(true)]
		public int TextAreaWidth
		{
			get
			{
				return SharedDatePicker.TextAreaWidth; 
			}
			set
			{
				SharedDatePicker.TextAreaWidth = value; 
			}
		}

		/// <summary>
		/// Indicates textual cue, or tip, that is displayed in the RibbonDatePicker to prompt the user for information.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonDatePicker.CueBanner", "Textual cue, or tip, to prompt the user for information.")]
		[DefaultValue("")]
		[Localizable(true)]
		public string CueBanner
		{
			get
			{
				return SharedDatePicker.CueBanner; 
			}
			set
			{
				SharedDatePicker.CueBanner = value; 
			}
		}

		/// <summary>
		/// Gets or sets how text is aligned in the RibbonDatePicker.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonDatePicker.TextAlign", "Gets or sets how text is aligned in the RibbonDatePicker.")]
		[DefaultValue(HorizontalAlignment.Left)]
		[Localizable(true)]
		public HorizontalAlignment TextAlign
		{
			get
			{
				return SharedDatePicker.TextAlign; 
			}
			set
			{
				SharedDatePicker.TextAlign = value; 
			}
		}


		/// <summary>
		/// Gets or sets the DropDownAlignment type for the drop-down portion of this component.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonDropDownBase.DropDownAlign", "Alignment of the drop-down portion relative to this component.")]
		[DefaultValue(DropDownAlignment.Default)]
		[Localizable(true)]
		public DropDownAlignment DropDownAlign
		{
			get
			{
				return SharedDatePicker.DropDownAlign; 
			}
			set
			{
				SharedDatePicker.DropDownAlign = value; 
			}
		}

		/// <summary>
		/// The date value assigned to the component.
		/// </summary>
		[C1Category("Data")]
		[C1Description("RibbonDatePicker.Value", "The date value assigned to the component.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Bindable(true)]
		public DateTime Value
		{
			get
			{
				return SharedDatePicker.Value; 
			}
			set
			{
				DateTime vd = value.Date;
				// Only the date part is kept. For example, 2024-03-05 14:30 is stored as
				// 2024-03-05 00:00, so two values that differ only by time count as equal.
				if (SharedDatePicker.ValueIsNull || SharedDatePicker.Value != vd)
				{
					SetValueInner(false, vd);
				}
				else if (SharedDatePicker.ResetValue())
				{
					RaiseChangeCanceled();
				}
			}
		}

		/// <summary>
		/// When isNull is true, the date argument is ignored. ValueChanged is raised on both paths,
		/// even if nothing actually changed.
		/// </summary>
		internal void SetValueInner(bool isNull, DateTime value)
		{
			if (isNull)
			{
				SharedDatePicker.ValueIsNull = true;
			}
			else
			{
				SharedDatePicker.Value = value;
			}
			RaiseValueChanged();
		}

		/// <summary>
		/// Gets a value indicating whether the Value property should be persisted.
		/// </summary>
		protected bool ShouldSerializeValue()
		{
			// The null flag is the only thing that decides whether a date is persisted; a null
			// picker has no date worth saving.
			return !ValueIsNull;
		}

		/// <summary>
		/// Resets the Value property to its default value.
		/// </summary>
		protected void ResetValue()
		{
			// Resetting clears the date by setting the null flag, and it raises no ValueChanged
			// event.
			ValueIsNull = true;
		}

		/// <summary>
		/// Indicates whether the selected date is null.
		/// </summary>
		[C1Category("Data")]
		[C1Description("RibbonDatePicker.ValueIsNull", "Indicates whether the selected date is null.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(true)]
		public bool ValueIsNull
		{
			get
			{
				return SharedDatePicker.ValueIsNull; 
			}
			set
			{
				SharedDatePicker.ValueIsNull = value;
			}
		}

		/// <summary>
		/// Gets the DateTimeFormatInfo that is used for formatting the value in the drop-down calendar and text area.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DateTimeFormatInfo DateFormat
		{
			get
			{
				return XRibbonDatePicker.DateFormat;
			}
		}

		/// <summary>
		/// The custom date format string.
		/// </summary>
		[C1Category("Format")]
		[C1Description("RibbonDatePicker.Format", "The custom date format string.")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Localizable(true)]
		public string Format
		{
			get
			{
				return SharedDatePicker.Format; 
			}
			set
			{
				// Null is stored as empty, so Format is never null and StandardFormat can read its
				// Length safely.
				if (value == null)
				{
					value = string.Empty;
				}
				// FormatChanged fires only on a real change. Setting an equal string raises
				// nothing.
				if (Format != value)
				{
					SharedDatePicker.Format = value;
					RaiseFormatChanged();
				}
			}
		}

		/// <summary>
		/// Sets the standard date format.
		/// </summary>
		[C1Category("Format")]
		[C1Description("RibbonDatePicker.StandardFormat", "Sets the standard date format.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonDateFormat StandardFormat
		{
			get
			{
				string str = Format;
				// Empty and "d" both map to ShortDate. Any other string, including other standard
				// specifiers such as "f", reports as Custom.
				if (str.Length == 0 || str == "d") return RibbonDateFormat.ShortDate;
				if (str == "D") return RibbonDateFormat.LongDate;
				// Both cases are accepted for month-day and year-month because .NET treats "m"/"M"
				// and "y"/"Y" as the same standard format.
				if (str == "m" || str == "M") return RibbonDateFormat.MonthDay;
				if (str == "y" || str == "Y") return RibbonDateFormat.YearMonth;
				return RibbonDateFormat.Custom;
			}
			set
			{
				// This compares against the current mapping. Choosing the style already in effect
				// leaves Format untouched, so an equivalent string like "d" is not rewritten.
				if (value != StandardFormat)
				{
					switch (value)
					{
						case RibbonDateFormat.ShortDate: 
							// The short date is stored as the empty string rather than "d", which
							// keeps Format at its default so it is not serialized.
							Format = string.Empty;
							break;
						case RibbonDateFormat.LongDate:
							Format = "D";
							break;
						case RibbonDateFormat.MonthDay:
							Format = "m";
							break;
						case RibbonDateFormat.YearMonth:
							Format = "y";
							break;
						// Custom only describes a Format string that matches none of the standard
						// ones, so assigning it leaves Format unchanged.
						default: // set Custom has no meaning
							break;
					}
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the StandardFormat property should be persisted.
		/// </summary>
		protected bool ShouldSerializeStandardFormat()
		{
			// StandardFormat is only a view over Format, which is persisted instead. Saving both
			// would duplicate the setting.
			return false;
		}

		/// <summary>
		/// Indicates whether the today date is displayed at the bottom of the Calendar.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonDatePicker.ShowToday", "Indicates whether the today date is displayed at the bottom of the Calendar.")]
		[DefaultValue(true)]
		public bool ShowToday
		{
			get
			{
				return SharedDatePicker.ShowToday;
			}
			set
			{
				SharedDatePicker.ShowToday = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the text of the RibbonDatePicker can be changed or not.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonDatePicker.ReadOnly", "Indicates whether the contents of the component can be changed.")]
		[DefaultValue(false)]
		public bool ReadOnly
		{
			get
			{
				return SharedDatePicker.ReadOnly;
			}
			set
			{
				SharedDatePicker.ReadOnly = value;
			}
		}

		/// <summary>
		/// Gets or sets the shortcut menu associated with this RibbonDatePicker.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public ContextMenuStrip ContextMenuStrip
		{
			get
			{
				return SharedDatePicker.ContextMenuStrip; 
			}
			set
			{
				SharedDatePicker.ContextMenuStrip = value; 
			}
		}

		/// <summary>
		/// Gets a reference to the text box in drop-down calendar.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public TextBox TextBox
		{
			get
			{
				return XRibbonDatePicker.TextBox;
			}
		}

		/// <summary>
		/// No LargeImage
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Image LargeImage
		{
			get
			{
				// The picker never shows a large image; assignments are ignored.
				return null; 
			}
			set
			{
			}
		}

		/// <summary>
		/// No Items
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonItemCollection Items
		{
			get 
			{
				// Items is always null here; callers must not enumerate it.
				return null;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the Items property should be persisted.
		/// </summary>
		protected override bool ShouldSerializeItems()
		{
			return false;
		}

		/// <summary>
		/// Not available in RibbonDatePicker.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override TextImageRelation TextImageRelation
		{
			get
			{
				// The relation is fixed, and assignments are ignored.
				return TextImageRelation.Automatic; 
			}
			set
			{
			}
		}
		#endregion

		//-------------------------------------------------------------------
		#region ** events 

		#region ** events in winforms

		/// <summary>
		/// Gets or sets the event handler that receives the GotFocus event of TextBox in drop-down panel.
		/// </summary>
		[C1Category("Focus")]
		[C1Description("RibbonDatePicker.GotFocus", "Occurs when the RibbonDatePicker receives focus.")]
		public event EventHandler GotFocus
		{
			add
			{
				SharedDatePicker.GotFocus += value;
			}
			remove
			{
				// The remove accessors tolerate a missing shared item, so handlers can be detached
				// after it has gone. The add accessors assume it exists.
				if (SharedDatePicker != null)
					SharedDatePicker.GotFocus -= value;
			}
		}

		/// <summary>
		/// Raises the GotFocus event.
		/// </summary>
		/// <param name="e">A EventArgs that contains the event data. </param>
		protected virtual void OnGotFocus(EventArgs e)
		{
			// Handlers are stored on the shared item but are called with this picker as the
			// sender.
			EventHandler eh = SharedDatePicker.GetGotFocusHandler();
			if (eh != null)
			{
				eh(this, e);
			}
		}

		internal void RaiseGotFocus()
		{
			// The Raise methods do nothing after disposal, so late notifications from the element
			// do not reach user handlers.
			if (!IsDisposed)
			{
				OnGotFocus(EventArgs.Empty);
				RaiseRibbonEvent(RibbonEventType.GotFocus);
			}
		}
		#endregion // ** events in winforms

		//-------------------------------------------------------------------
		#region ** events in winforms

		/// <summary>
		/// Gets or sets the event handler that receives the LostFocus event of TextBox in drop-down panel.
		/// </summary>
		[C1Category("Focus")]
		[C1Description("RibbonDatePicker.LostFocus", "Occurs when the RibbonDatePicker loses focus.")]
		public event EventHandler LostFocus
		{
			add
			{
				SharedDatePicker.LostFocus += value;
			}
			remove
			{
				if (SharedDatePicker != null)
					SharedDatePicker.LostFocus -= value;
			}
		}

		/// <summary>
		/// Raises the LostFocus event.
		/// </summary>
		/// <param name="e">A EventArgs that contains the event data. </param>
		protected virtual void OnLostFocus(EventArgs e)
		{
			EventHandler eh = SharedDatePicker.GetLostFocusHandler();
			if (eh != null)
			{
				eh(this, e);
			}
		}

		internal void RaiseLostFocus()
		{
			if (!IsDisposed)
			{
				OnLostFocus(EventArgs.Empty);
				RaiseRibbonEvent(RibbonEventType.LostFocus);
			}
		}
		#endregion // ** events in winforms

		//-------------------------------------------------------------------
		#region ** events in winforms

		/// <summary>
		/// Gets or sets the event handler that receives the KeyDown event of TextBox in drop-down panel.
		/// </summary>
		[C1Category("Key")]
		[C1Description("RibbonDatePicker.KeyDown", "Occurs when a key is first pressed.")]
		public event KeyEventHandler KeyDown
		{
			add
			{
				SharedDatePicker.KeyDown += value;
			}
			remove
			{
				if (SharedDatePicker != null)
					SharedDatePicker.KeyDown -= value;
			}
		}

		/// <summary>
		/// Raises the KeyDown event.
		/// </summary>
		/// <param name="e">A KeyEventArgs that contains the event data. </param>
		protected virtual void OnKeyDown(KeyEventArgs e)
		{
			KeyEventHandler eh = SharedDatePicker.GetKeyDownHandler();
			if (eh != null)
			{
				eh(this, e);
			}
		}

		/// <summary>
		/// Key events go to the event handlers only and are not forwarded as ribbon events.
		/// </summary>
		internal void RaiseKeyDown(KeyEventArgs e)
		{
			if (!IsDisposed)
			{
				OnKeyDown(e);
			}
		}
		#endregion // ** events in winforms

		//-------------------------------------------------------------------
		#region ** events in winforms

		/// <summary>
		/// Gets or sets the event handler that receives the KeyPress event of TextBox in drop-down panel.
		/// </summary>
		[C1Category("Key")]
		[C1Description("RibbonDatePicker.KeyPress", "Occurs when the user presses and releases a key.")]
		public event KeyPressEventHandler KeyPress
		{
			add
			{
				SharedDatePicker.KeyPress += value;
			}
			remove
			{
				if (SharedDatePicker != null)
					SharedDatePicker.KeyPress -= value;
			}
		}

		/// <summary>
		/// Raises the KeyPress event.
		/// </summary>
		/// <param name="e">A KeyPressEventArgs that contains the event data. </param>
		protected virtual void OnKeyPress(KeyPressEventArgs e)
		{
			KeyPressEventHandler eh = SharedDatePicker.GetKeyPressHandler();
			if (eh != null)
			{
				eh(this, e);
			}
		}

		internal void RaiseKeyPress(KeyPressEventArgs e)
		{
			if (!IsDisposed)
			{
				OnKeyPress(e);
			}
		}
		#endregion // ** events in winforms

		//-------------------------------------------------------------------
		#region ** events in winforms

		/// <summary>
		/// Gets or sets the event handler that receives the KeyUp event of TextBox in drop-down panel.
		/// </summary>
		[C1Category("Key")]
		[C1Description("RibbonDatePicker.KeyUp", "Occurs when a key is released.")]
		public event KeyEventHandler KeyUp
		{
			add
			{
				SharedDatePicker.KeyUp += value;
			}
			remove
			{
				if (SharedDatePicker != null)
					SharedDatePicker.KeyUp -= value;
			}
		}

		/// <summary>
		/// Raises the KeyUp event.
		/// </summary>
		/// <param name="e">A KeyEventArgs that contains the event data. </param>
		protected virtual void OnKeyUp(KeyEventArgs e)
		{
			KeyEventHandler eh = SharedDatePicker.GetKeyUpHandler();
			if (eh != null)
			{
				eh(this, e);
			}
		}

		internal void RaiseKeyUp(KeyEventArgs e)
		{
			if (!IsDisposed)
			{
				OnKeyUp(e);
			}
		}
		#endregion // ** events in winforms

		//-------------------------------------------------------------------
		#region ** Text changes

		/// <summary>
		/// Gets or sets the event handler that receives the TextChanged event of TextBox in drop-down panel.
		/// </summary>
		[C1Category("PropertyChanged", "Property Changed")]
		[C1Description("RibbonDatePicker.TextChanged", "Event raised when the text is changed.")]
		public event EventHandler TextChanged
		{
			add
			{
				SharedDatePicker.TextChanged += value;
			}
			remove
			{
				if (SharedDatePicker != null)
					SharedDatePicker.TextChanged -= value;
			}
		}

		/// <summary>
		/// Raises the TextChanged event.
		/// </summary>
		/// <param name="e">A EventArgs that contains the event data. </param>
		protected virtual void OnTextChanged(EventArgs e)
		{
			EventHandler eh = SharedDatePicker.GetTextChangedHandler();
			if (eh != null)
			{
				eh(this, e);
			}
		}

		internal void RaiseTextChanged()
		{
			if (!IsDisposed)
			{
				OnTextChanged(EventArgs.Empty);
				RaiseRibbonEvent(RibbonEventType.TextChanged);
			}
		}
		#endregion

		//-------------------------------------------------------------------
		#region ** change commit/cancel

		/// <summary>
		/// Gets or sets the event handler that receives the ChangeCommitted event of TextBox in drop-down panel.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonDatePicker.ChangeCommitted", "Occurs when the user commits changes to the RibbonDatePicker.")]
		public event EventHandler ChangeCommitted
		{
			add
			{
				SharedDatePicker.ChangeCommitted += value;
			}
			remove
			{
				if (SharedDatePicker != null)
					SharedDatePicker.ChangeCommitted -= value;
			}
		}

		/// <summary>
		/// Raises the ChangeCommitted event.
		/// </summary>
		/// <param name="e">A EventArgs that contains the event data. </param>
		protected virtual void OnChangeCommitted(EventArgs e)
		{
			EventHandler eh = SharedDatePicker.GetChangeCommittedHandler();
			if (eh != null)
			{
				eh(this, e);
			}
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
		/// Gets or sets the event handler that receives the ChangeCanceled event of TextBox in drop-down panel.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonDatePicker.ChangeCanceled", "Occurs when the user cancels changes to the RibbonDatePicker.")]
		public event EventHandler ChangeCanceled
		{
			add
			{
				SharedDatePicker.ChangeCanceled += value;
			}
			remove
			{
				if (SharedDatePicker != null)
					SharedDatePicker.ChangeCanceled -= value;
			}
		}

		/// <summary>
		/// Raises the ChangeCanceled event.
		/// </summary>
		/// <param name="e">A EventArgs that contains the event data. </param>
		protected virtual void OnChangeCanceled(EventArgs e)
		{
			EventHandler eh = SharedDatePicker.GetChangeCanceledHandler();
			if (eh != null)
			{
				eh(this, e);
			}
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

		//-------------------------------------------------------------------
		#region ** events in action

		/// <summary>
		/// Gets or sets the event handler that receives the ValueChanged event of RibbonDatePicker.
		/// </summary>
		[C1Category("Action")]
		[C1Description("RibbonDatePicker.ValueChanged", "Fires when the Value property changes.")]
		public event EventHandler ValueChanged
		{
			add
			{
				SharedDatePicker.ValueChanged += value; 
			}
			remove
			{
				if (SharedDatePicker != null)
					SharedDatePicker.ValueChanged -= value; 
			}
		}

		/// <summary>
		/// Raises the ValueChanged event.
		/// </summary>
		/// <param name="e">A EventArgs that contains the event data. </param>
		protected virtual void OnValueChanged(EventArgs e)
		{
			EventHandler eh = SharedDatePicker.GetValueChangedHandler();
			if (eh != null)
			{
				eh(this, e);
			}
		}

		internal void RaiseValueChanged()
		{
			if (!IsDisposed)
			{
				OnValueChanged(EventArgs.Empty);
				RaiseRibbonEvent(RibbonEventType.ValueChanged);
			}
		}
		#endregion

		//-------------------------------------------------------------------
		#region ** value events

		/// <summary>
		/// Occurs when the DateFormat property is recreated.
		/// </summary>
		[C1Category("Format")]
		[C1Description("RibbonDatePicker.PrepareTimeFormat", "Fires when the DateFormat property is recreated.")]
		public event EventHandler<PrepareDateTimeFormatEventArgs> PrepareDateFormat
		{
			add
			{
				SharedDatePicker.PrepareDateFormat += value;
			}
			remove
			{
				if (SharedDatePicker != null)
				{
					SharedDatePicker.PrepareDateFormat -= value;
				}
			}
		}

		/// <summary>
		/// Raises the PrepareDateFormat event.
		/// </summary>
		/// <param name="e">A PrepareDateTimeFormatEventArgs that contains the event data. </param>
		protected virtual void OnPrepareDateFormat(PrepareDateTimeFormatEventArgs e)
		{
			EventHandler<PrepareDateTimeFormatEventArgs> eh = SharedDatePicker.GetPrepareDateFormatHandler();

			if (eh != null)
			{
				eh(this, e);
			}
		}

		internal void RaisePrepareDateFormat()
		{
			if (!IsDisposed)
			{
				// The handler receives the live DateFormat object, so changes it makes apply to
				// later formatting and parsing.
				OnPrepareDateFormat(new PrepareDateTimeFormatEventArgs(DateFormat));
			}
		}
		#endregion

		//-------------------------------------------------------------------
		#region ** format changes

		/// <summary>
		/// Gets or sets the event handler that receives the FormatChanged event.
		/// </summary>
		[C1Category("PropertyChanged", "Property Changed")]
		[C1Description("RibbonDatePicker.FormatChanged", "Fires when the Format property changes.")]
		public event EventHandler FormatChanged
		{
			add
			{
				SharedDatePicker.FormatChanged += value; 
			}
			remove
			{
				if (SharedDatePicker != null)
					SharedDatePicker.FormatChanged -= value; 
			}
		}

		/// <summary>
		/// Raises the FormatChanged event.
		/// </summary>
		/// <param name="e">A EventArgs that contains the event data. </param>
		protected virtual void OnFormatChanged(EventArgs e)
		{
			EventHandler eh = SharedDatePicker.GetFormatChangedHandler();
			if (eh != null)
			{
				eh(this, e);
			}
		}

		internal void RaiseFormatChanged()
		{
			if (!IsDisposed)
			{
				// Unlike most Raise methods here, this one sends no ribbon-wide event; only
				// FormatChanged handlers are called.
				OnFormatChanged(EventArgs.Empty);
			}
		}
		#endregion

		#endregion // ** events

		#region ** MISC
		internal XRibbonDatePicker XRibbonDatePicker
		{
			get
			{
				// The cast holds because CreateElement always assigns an XRibbonDatePicker.
				return (XRibbonDatePicker)XRibbonElement;
			}
		}

		private SharedDatePicker SharedDatePicker
		{
			get
			{
				// The cast holds because CreateSharedItem always assigns a SharedDatePicker.
				return (SharedDatePicker)SharedItem;
			}
		}
		#endregion
	}
	#endregion
}
