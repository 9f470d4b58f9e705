using System;
using System.Windows.Forms;
using C1.Win.Ribbon.Localization;
using System.ComponentModel;


namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents the RibbonProgressBar instance.
	/// </summary>
	public class RibbonProgressBar : RibbonItem
	{
		/// <summary>
		/// Constructs a RibbonProgressBar instance.
		/// </summary>
		public RibbonProgressBar()
		{
		}

		internal override void CreateElement()
		{
			XRibbonElement = new XRibbonProgressBar(this);
		}

		internal override void CreateSharedItem()
		{
			SharedItem = new SharedProgressBar(XRibbonProgressBar);
		}

		internal override RibbonItemTypeCode GetRibbonItemTypeCode()
		{
			return RibbonItemTypeCode.ProgressBar;
		}

		internal override bool SetRibbonControl(IRibbonControl ribbonControl)
		{
			var res = base.SetRibbonControl(ribbonControl);

			if (ribbonControl is C1.Win.Ribbon.C1StatusBar && Height > 21)
				Height = 21;

			return res;
		}

		internal override void Load(System.Xml.XmlNode node, IRibbonControl rc)
		{
			LoadCommonProperties(node);

			Minimum = Framework.XmlUtil.Read(node, "minimum", 0);
			Maximum = Framework.XmlUtil.Read(node, "maximum", 100);
			Value = Framework.XmlUtil.Read(node, "value", 0);
			Step = Framework.XmlUtil.Read(node, "step", 10);
			Height = Framework.XmlUtil.Read(node, "height", 14);
			Width = Framework.XmlUtil.Read(node, "width", 100);
		}

		internal override void Save(System.Xml.XmlWriter writer)
		{
			writer.WriteStartElement("progressBar");
			SaveCommonProperties(writer);

			Framework.XmlUtil.Write(writer, "minimum", Minimum, 0);
			Framework.XmlUtil.Write(writer, "maximum", Maximum, 100);
			Framework.XmlUtil.Write(writer, "value", Value, 0);
			Framework.XmlUtil.Write(writer, "step", Step, 10);
			Framework.XmlUtil.Write(writer, "height", Height, 14);
			Framework.XmlUtil.Write(writer, "width", Width, 100);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Gets or sets the minimum value of the progress bar range.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonProgressBar.Minimum", "Gets or sets the minimum value of the progress bar range.")]
		[DefaultValue(0)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public int Minimum
		{
			get
			{
				return SharedProgressBar.Minimum;
			}
			set
			{
				if (Minimum != value)
				{
					if (Maximum < value)
						Maximum = value;

					SharedProgressBar.Minimum = value;

					if (Value < value)
						Value = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the maximum value of the progress bar range.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonProgressBar.Maximum", "Gets or sets the maximum value of the progress bar range.")]
		[DefaultValue(100)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public int Maximum
		{
			get
			{
				return SharedProgressBar.Maximum;
			}
			set
			{
				if (Maximum != value)
				{
					if (Minimum > value)
						Minimum = value;

					SharedProgressBar.Maximum = value;

					if (Value > value)
						Value = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the current value of the progress bar range.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonProgressBar.Value", "Gets or sets the current value of the progress bar range.")]
		[DefaultValue(0)]
		public int Value
		{
			get
			{
				return SharedProgressBar.Value;
			}
			set
			{
				if (Value != value)
				{
					if (value < Minimum)
						Util.ConstraintGE("RibbonProgressBar.Value", value, Minimum);
					if (value > Maximum)
						Util.ConstraintLE("RibbonProgressBar.Value", value, Maximum);

					SharedProgressBar.Value = value;

					RaiseValueChanged();
				}
			}
		}

		/// <summary>
		/// The amount to increment current value of the progress bar by when the PerformStep() method is called.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonProgressBar.Step", "The amount to increment current value of the progress bar by when the PerformStep() method is called.")]
		[DefaultValue(10)]
		public int Step
		{
			get
			{
				return SharedProgressBar.Step;
			}
			set
			{
				SharedProgressBar.Step = value;
			}
		}

		/// <summary>
		/// Gets or sets the height of the progress bar.
		/// </summary>
		[C1Category("Layout")]
		[C1Description("RibbonProgressBar.Height", "Gets or sets the height of the progress bar.")]
		[DefaultValue(14)]
		[Localizable(true)]
		public int Height
		{
			get
			{
				return SharedProgressBar.Height;
			}
			set
			{
				if (Height != value)
				{
					if (value < 5)
						Util.ConstraintGE("RibbonProgressBar.Height", value, 5);
#if !AVALONIA && !XAMARIN
					if (Parent is C1.Win.Ribbon.C1StatusBar)
					{
						if (value > 21)
							Util.ConstraintLE("RibbonProgressBar.Height", value, 21);
					}
					else
#endif
					{
						if (value > 24)
							Util.ConstraintLE("RibbonProgressBar.Height", value, 24);
					}

					SharedProgressBar.Height = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the width of the progress bar.
		/// </summary>
		[C1Category("Layout")]
		[C1Description("RibbonProgressBar.Width", "Gets or sets the width of the progress bar.")]
		[DefaultValue(100)]
		[Localizable(true)]
		public int Width
		{
			get
			{
				return SharedProgressBar.Width;
			}
			set
			{
				if (Width != value)
				{
					if (value <= 0)
						Util.ConstraintPositive("RibbonProgressBar.Width");

					SharedProgressBar.Width = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the item can be sized to groups. Default value is 'Any'. Cannot be changed.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override SupportedGroupSizing SupportedGroupSizing
		{
			get { return SupportedGroupSizing.Any; }
			set { }
		}

		/// <summary>
		/// Fires when the <see cref="Value"/> property changes.
		/// </summary>
		[C1Category("Action")]
		[C1Description("RibbonProgressBar.ValueChanged", "Fires when the Value property changes.")]
		public event EventHandler ValueChanged
		{
			add
			{
				SharedProgressBar.ValueChanged += value;
			}
			remove
			{
				if (SharedProgressBar != null)
					SharedProgressBar.ValueChanged -= value;
			}
		}

		/// <summary>
		/// Raise the <see cref="ValueChanged"/> event with specified EventArgs.
		/// </summary>
		/// <param name="e">EventArgs instance for event.</param>
		protected virtual void OnValueChanged(EventArgs e)
		{
			if (SharedProgressBar.GetValueChangedHandler() is EventHandler handler)
				handler(this, e);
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
		/// Advances the current value of the progress bar by the amount of the <see cref="Step"/> property.
		/// </summary>
		public void PerformStep()
		{
			Increment(Step);
		}

		/// <summary>
		/// Advances the current value of the progress bar by specified amount.
		/// </summary>
		/// <param name="value">The amount by which to increment the progress bar's current value.</param>
		public void Increment(int value)
		{
			int val = Value + value;
			
			if (val < Minimum)
				val = Minimum;
			if (val > Maximum)
				val = Maximum;

			Value = val;
		}

		#region private

		internal XRibbonProgressBar XRibbonProgressBar
		{
			get { return (XRibbonProgressBar)XRibbonElement; }
		}

		internal SharedProgressBar SharedProgressBar
		{
			get { return (SharedProgressBar)SharedItem; }
		}

		#endregion
	}
}
