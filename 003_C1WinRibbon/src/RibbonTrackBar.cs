using System;
using System.ComponentModel;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents a RibbonItem control which consists of the center thumb, two 'pull' buttons (minus and plus), and track. Tracks are inserted into Ribbon groups.
	/// </summary>
	public class RibbonTrackBar : RibbonItem
	{
		/// <summary>
		/// Creates a new instance of RibbonTrackBar
		/// </summary>
		public RibbonTrackBar()
		{
		}

		internal override void CreateElement()
		{
			XRibbonElement = new XRibbonTrackBar(this);
		}

		internal override void CreateSharedItem()
		{
			SharedItem = new SharedTrackBar(XRibbonTrackBar);
		}

		internal override RibbonItemTypeCode GetRibbonItemTypeCode()
		{
			return RibbonItemTypeCode.TrackBar;
		}

		internal override void Load(System.Xml.XmlNode node, IRibbonControl rc)
		{
			LoadCommonProperties(node);

			// Minimum is loaded before Maximum and Value so each setter clamps against bounds
			// already read; Value last means it is checked against the final range.
			Minimum = Framework.XmlUtil.Read(node, "minimum", 0);
			Maximum = Framework.XmlUtil.Read(node, "maximum", 100);
			// A stored value outside the loaded range goes to Value's setter, which reports it
			// through the Util constraint helpers rather than clamping.
			Value = Framework.XmlUtil.Read(node, "value", 0);

			// Defaults here match the DefaultValue attributes and the defaults passed to Save, so
			// omitted attributes round-trip to the same settings.
			ButtonPressDelay = Framework.XmlUtil.Read(node, "buttonPressDelay", 500);
			ButtonPressInterval = Framework.XmlUtil.Read(node, "buttonPressInterval", 150);
			StepFrequency = Framework.XmlUtil.Read(node, "stepFrequency", 5);
			TickFrequency = Framework.XmlUtil.Read(node, "tickFrequency", 25);
			Width = Framework.XmlUtil.Read(node, "width", 120);

			// load smallChange to be compatible with RibbonNumericBox.:
			string smallChangeValue = Framework.XmlUtil.Read(node, "smallChange", string.Empty);
			// A non-empty smallChange attribute overrides stepFrequency read above; Int32.Parse
			// throws on non-numeric text.
			if (smallChangeValue.Length > 0)
			{
				StepFrequency = Int32.Parse(smallChangeValue);
			}
		}

		internal override void Save(System.Xml.XmlWriter writer)
		{
			// Each Write call gets the property's default, matching the Load defaults so that the
			// two stay symmetric.
			writer.WriteStartElement("trackBar");
			SaveCommonProperties(writer);

			Framework.XmlUtil.Write(writer, "minimum", Minimum, 0);
			Framework.XmlUtil.Write(writer, "maximum", Maximum, 100);
			Framework.XmlUtil.Write(writer, "value", Value, 0);

			Framework.XmlUtil.Write(writer, "buttonPressDelay", ButtonPressDelay, 500);
			Framework.XmlUtil.Write(writer, "buttonPressInterval", ButtonPressInterval, 150);
			Framework.XmlUtil.Write(writer, "stepFrequency", StepFrequency, 5);
			Framework.XmlUtil.Write(writer, "tickFrequency", TickFrequency, 25);
			Framework.XmlUtil.Write(writer, "width", Width, 120);

			writer.WriteEndElement();
		}

		#region Public Properties

		/// <summary>
		/// Gets or sets a value indicating if this RibbonItem can be shown in drop down part of the More button when ribbon is simplified.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonItem.ShowInMore", "Gets or sets a value indicating if this RibbonItem can be shown in drop down part of the More button when ribbon is simplified.")]
		[DefaultValue(true)]
		public bool ShowInMore
		{
			get { return SharedTrackBar.ShowInMore; }
			set
			{
				SharedTrackBar.ShowInMore = value;
			}
		}

		/// <summary>
		/// The minimum value of the track bar range.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTrackBar.Minimum", "The minimum value of the track bar range.")]
		[DefaultValue(0)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public int Minimum
		{
			get
			{
				return SharedTrackBar.Minimum;
			}
			set
			{
				// The new minimum is stored first, so the Maximum and Value setters below compare
				// against it. Example: range 0..100, Value 10, Minimum set to 50 moves Value to
				// 50.
				if (Minimum != value)
				{
					SharedTrackBar.Minimum = value;

					// Required to maintain constraint Maximum >= Minimum
					if (Maximum < value)
					{
						// Raising Maximum here calls back into Minimum's setter, which sees no
						// change and stops, so the pair cannot recurse endlessly.
						Maximum = value;
					}
					// Required to maintain constraint Value >= Minimum
					if (Value < value)
					{
						// Clamping Value goes through its setter, so ValueChanged is raised for
						// the forced change too.
						Value = value;
					}
				}
			}
		}
		/// <summary>
		/// The maximum value of the track bar range.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTrackBar.Maximum", "The maximum value of the track bar range.")]
		[DefaultValue(100)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public int Maximum
		{
			get
			{
				return SharedTrackBar.Maximum;
			}
			set
			{
				// Mirrors Minimum: store first, then pull Minimum and Value down. Example: range
				// 0..100, Value 80, Maximum set to 60 makes Value 60.
				if (Maximum != value)
				{
					SharedTrackBar.Maximum = value;

					// Required to maintain constraint Minimum <= Maximum
					if (Minimum > value)
					{
						Minimum = value;
					}
					// Required to maintain constraint Value <= Maximum
					if (Value > value)
					{
						Value = value;
					}
				}
			}
		}
		/// <summary>
		/// Gets or sets the current value of the RibbonTrackBar.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTrackBar.Value", "Gets or sets the current value of the RibbonTrackBar.")]
		[DefaultValue(0)]
		public int Value
		{
			get
			{
				return SharedTrackBar.Value;
			}
			set
			{
				// Assigning the current value does nothing and raises no event.
				if (Value != value)
				{
					// Check constraints: Minimum <= value <= Maximum.
					if (value < Minimum)
					{
						// The range check runs before storing, so an out-of-range value only
						// reaches SharedTrackBar if the Util helper returns without throwing.
						Util.ConstraintGE("RibbonTrackBar.Value", value, Minimum);
					}
					if (value > Maximum)
					{
						Util.ConstraintLE("RibbonTrackBar.Value", value, Maximum);
					}

					SharedTrackBar.Value = value;
					// The event fires only after the new value is stored, so handlers read the
					// updated Value.
					RaiseValueChanged();
				}
			}
		}
		/// <summary>
		/// Specifies the delta between thumb positions on the RibbonTrackBar.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTrackBar.StepFrequency", "Specifies the delta between thumb positions on the RibbonTrackBar.")]
		[DefaultValue(5)]
		public int StepFrequency
		{
			get
			{
				return SharedTrackBar.StepFrequency;
			}
			set
			{
				if (StepFrequency != value)
				{
					// Zero and negatives are rejected; the step must be at least 1.
					if (value <= 0)
					{
						Util.ConstraintPositive("RibbonTrackBar.StepFrequency");
					}
					SharedTrackBar.StepFrequency = value;
				}
			}
		}
		/// <summary>
		/// Specifies the delta between ticks drawn on the RibbonTrackBar.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonTrackBar.TickFrequency", "Specifies the delta between ticks drawn on the RibbonTrackBar.")]
		[DefaultValue(25)]
		public int TickFrequency
		{
			get
			{
				return SharedTrackBar.TickFrequency;
			}
			set
			{
				if (TickFrequency != value)
				{
					// Zero is allowed here, unlike StepFrequency; only negatives are rejected.
					if (value < 0)
					{
						Util.ConstraintGE("RibbonTrackBar.TickFrequency", value, 0);
					}
					SharedTrackBar.TickFrequency = value;
				}
			}
		}
		/// <summary>
		/// The interval before the '+' and '-' buttons start firing click events, in milliseconds.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTrackBar.ButtonPressDelay", "The interval before the '+' and '-' buttons start firing click events, in milliseconds.")]
		[DefaultValue(500)]
		public int ButtonPressDelay
		{
			get { return SharedTrackBar.ButtonPressDelay; }
			set
			{
				SharedTrackBar.ButtonPressDelay = value;
			}
		}
		/// <summary>
		/// The interval between clicks when the '+' or '-' buttons are kept pressed, in milliseconds.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTrackBar.ButtonPressInterval", "The interval between clicks when the '+' or '-' buttons are kept pressed, in milliseconds.")]
		[DefaultValue(150)]
		public int ButtonPressInterval
		{
			get { return SharedTrackBar.ButtonPressInterval; }
			set
			{
				SharedTrackBar.ButtonPressInterval = value;
			}
		}
		/// <summary>
		/// The width of the RibbonTrackBar.
		/// </summary>
		[C1Category("Layout")]
		[C1Description("RibbonTrackBar.Width", "The width of the RibbonTrackBar.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(120)]
		[Localizable(true)]
		public int Width
		{
			get
			{
				return SharedTrackBar.Width;
			}
			set
			{
				if (Width != value)
				{
					// Width must be at least 1.
					if (value <= 0)
					{
						Util.ConstraintPositive("RibbonTrackBar.Width");
					}

					SharedTrackBar.Width = value;
				}
			}
		}

		/// <summary>
		/// Determines which group sizing options this RibbonControl supports.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override SupportedGroupSizing SupportedGroupSizing
		{
			// Fixed at Any; the setter ignores assignments so the item is never restricted to one
			// group size.
			get
			{
				return SupportedGroupSizing.Any;
			}
			set
			{
				// do nothing
			}
		}
		#endregion

		#region Action Events

		/// <summary>
		/// Fires when the user clicks the Minus button.
		/// </summary>
		[C1Category("Action")]
		[C1Description("RibbonTrackBar.MinusClick", "Fires when the user clicks the Minus button.")]
		public event System.ComponentModel.CancelEventHandler MinusClick
		{
			add
			{
				this.SharedTrackBar.MinusClick += value;
			}
			remove
			{
				// Removal tolerates a missing shared item, but adding does not.
				if (SharedTrackBar != null)
				{
					SharedTrackBar.MinusClick -= value;
				}
			}
		}
		/// <summary>
		/// Raises the MinusClick event.
		/// </summary>
		protected virtual void OnMinusClick(System.ComponentModel.CancelEventArgs e)
		{
			System.ComponentModel.CancelEventHandler handler = this.SharedTrackBar.GetMinusClickHandler();
			if (handler != null)
				handler(this, e);
		}
		/// <summary>
		/// Returns true when a handler set Cancel; a disposed item raises nothing and reports no
		/// cancel.
		/// </summary>
		internal bool RaiseMinusClick()
		{
			if (!IsDisposed)
			{
				System.ComponentModel.CancelEventArgs args = new System.ComponentModel.CancelEventArgs();
				OnMinusClick(args);
				return args.Cancel;
			}
			return false;
		}

		/// <summary>
		/// Fires when the user clicks the Plus button.
		/// </summary>
		[C1Category("Action")]
		[C1Description("RibbonTrackBar.PlusClick", "Fires when the user clicks the Plus button.")]
		public event System.ComponentModel.CancelEventHandler PlusClick
		{
			add
			{
				SharedTrackBar.PlusClick += value;
			}
			remove
			{
				if (SharedTrackBar != null)
				{
					SharedTrackBar.PlusClick -= value;
				}
			}
		}
		/// <summary>
		/// Raises the PlusClick event.
		/// </summary>
		protected virtual void OnPlusClick(System.ComponentModel.CancelEventArgs e)
		{
			System.ComponentModel.CancelEventHandler handler = this.SharedTrackBar.GetPlusClickHandler();
			if (handler != null)
				handler(this, e);
		}
		internal bool RaisePlusClick()
		{
			if (!IsDisposed)
			{
				System.ComponentModel.CancelEventArgs args = new System.ComponentModel.CancelEventArgs();
				OnPlusClick(args);
				return args.Cancel;
			}
			return false;
		}
		/// <summary>
		/// Fires when the Value property changes.
		/// </summary>
		[C1Category("Action")]
		[C1Description("RibbonTrackBar.ValueChanged", "Fires when the Value property changes.")]
		public event System.EventHandler ValueChanged
		{
			add
			{
				this.SharedTrackBar.ValueChanged += value;
			}
			remove
			{
				if (SharedTrackBar != null)
				{
					SharedTrackBar.ValueChanged -= value;
				}
			}
		}
		/// <summary>
		/// Raises the ValueChanged event.
		/// </summary>
		protected virtual void OnValueChanged(EventArgs e)
		{
			System.EventHandler handler = this.SharedTrackBar.GetValueChangedHandler();
			if (handler != null)
				handler(this, e);
		}
		/// <summary>
		/// Handlers on this item run before the ribbon-wide ValueChanged notification.
		/// </summary>
		internal void RaiseValueChanged()
		{
			if (!IsDisposed)
			{
				OnValueChanged(EventArgs.Empty);
				RaiseRibbonEvent(RibbonEventType.ValueChanged);
			}
		}
		#endregion

		#region Mouse Events
		/// <summary>
		/// Fires when the mouse pointer is over the RibbonTrackBar and the left mouse button is released.
		/// </summary>
		[C1Category("Mouse")]
		[C1Description("RibbonTrackBar.MouseUp", "Fires when the mouse pointer is over the RibbonTrackBar and the left mouse button is released.")]
		public new event System.Windows.Forms.MouseEventHandler MouseUp
		{
			add
			{
				this.SharedTrackBar.MouseUp += value;
			}
			remove
			{
				if (SharedTrackBar != null)
				{
					SharedTrackBar.MouseUp -= value;
				}
			}
		}
		/// <summary>
		/// Raises the MouseUp event.
		/// </summary>
		protected virtual void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			System.Windows.Forms.MouseEventHandler handler = this.SharedTrackBar.GetMouseUpHandler();
			if (handler != null)
				handler(this, e);
		}
		internal void RaiseMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			if (!IsDisposed)
				OnMouseUp(e);
		}
		#endregion

		#region Behavior Events
		/// <summary>
		/// Fires when either a mouse or keyboard action moves the thumb.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTrackBar.Scroll", "Fires when either a mouse or keyboard action moves the thumb.")]
		public event System.EventHandler Scroll
		{
			add
			{
				this.SharedTrackBar.Scroll += value;
			}
			remove
			{
				if (SharedTrackBar != null)
				{
					SharedTrackBar.Scroll -= value;
				}
			}
		}
		/// <summary>
		/// Raises the Scroll event.
		/// </summary>
		protected virtual void OnScroll(EventArgs e)
		{
			System.EventHandler handler = this.SharedTrackBar.GetScrollHandler();
			if (handler != null)
				handler(this, e);
		}
		internal void RaiseScroll()
		{
			if (!IsDisposed)
			{
				OnScroll(EventArgs.Empty);
			}
		}
		#endregion

		#region Internal Properties
		internal XRibbonTrackBar XRibbonTrackBar
		{
			get
			{
				// Valid only after CreateElement has set XRibbonElement.
				return (XRibbonTrackBar)XRibbonElement;
			}
		}

		private SharedTrackBar SharedTrackBar
		{
			get
			{
				// Null until CreateSharedItem runs; the event remove accessors check for that.
				return (SharedTrackBar)SharedItem;
			}
		}
		#endregion
	}
}
