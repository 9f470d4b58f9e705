using System.ComponentModel;
using System.Drawing.Design;

using C1.Win.BarCode.Localization;

namespace C1.BarCode
{
	#region Code25IntlvOptions
	/// <summary>
	/// Specifies options for Interleave 2 of 5 barcodes.
	/// </summary>
	public class Code25intlvOptions : BarCodeOptionsBase
	{
		#region Constructors
		/// <summary>
		/// Class constructor.
		/// </summary>
		public Code25intlvOptions()
		{
			// The defaults here must stay in step with ShouldSerialize and Reset.
			this.m_lineStrokeThickness = c_DefLineStrokeThickness;
			this.m_bearBar = c_DefBearBar;
			this.m_lineStroke = c_DefLineStroke;
		}
		#endregion        
		#region Methods
		/// <summary>
		/// Checks to see whether the LineStroke needs to be serialized.
		/// </summary>
		protected bool ShouldSerializeLineStroke()
		{
			return this.m_lineStroke != c_DefLineStroke;
		}

		/// <summary>
		/// Resets LineStroke to its default value.
		/// </summary>
		protected void ResetLineStroke()
		{
			this.m_lineStroke = c_DefLineStroke;
		}

		/// <summary>
		/// Checks to see whether one or more Code25IntlvOptions properties require serialization, and returns true if so.
		/// </summary>
		/// <returns>True if one or more Code25IntlvOptions properties have change; otherwise, false.</returns>
		public bool ShouldSerialize()
		{
			return this.m_bearBar != c_DefBearBar ||
				   this.m_lineStrokeThickness != c_DefLineStrokeThickness ||
				   this.m_lineStroke != c_DefLineStroke;
		}

		/// <summary>
		/// Resets the Code25IntlvOptions to their default settings.
		/// </summary>
		public void Reset()
		{
			// Literal values are used that match c_DefBearBar and c_DefLineStrokeThickness; change
			// them together.
			this.m_bearBar = false;
			this.m_lineStrokeThickness = 1;
			this.m_lineStroke = c_DefLineStroke;
		}

		/// <summary>
		/// Gets the Code25intlvOptions as a string of comma separated options.
		/// </summary>
		/// <returns>The options as a string.</returns>
		public override string ToString()
		{
			// Only values other than the defaults are written, so the defaults give an empty string.
			string options = "";
			if (this.m_bearBar != c_DefBearBar)
				options += ",BearBar=" + this.m_bearBar.ToString();
			if (this.m_lineStrokeThickness != c_DefLineStrokeThickness)
				options += ",LineStrokeThickness=" + this.m_lineStrokeThickness.ToString();
			if (this.m_lineStroke != c_DefLineStroke)
				options += ",LineStroke=" + this.m_lineStroke.Name;
			if (options.Length == 0) return string.Empty;
			return options.Substring(1);
		}
		#endregion
		#region Public Properties
		/// <summary>
		/// Gets or sets a value which indicates whether the bear bar is displayed.
		/// </summary>
		[DefaultValue(c_DefBearBar)]
		public bool BearBar
		{
			get
			{
				return this.m_bearBar;
			}
			set
			{
				// Unlike the other option classes, these setters notify even when the value has
				// not changed.
				this.m_bearBar = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the thickness of the lines in pixels.
		/// </summary>
		[DefaultValue(c_DefLineStrokeThickness)]
		public int LineStrokeThickness
		{
			get
			{
				return this.m_lineStrokeThickness;
			}
			set
			{
				// No range is checked, so zero or negative thickness reaches the engine unchanged.
				this.m_lineStrokeThickness = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the stroke color for the barcode.
		/// </summary>
		public System.Drawing.Color LineStroke
		{
			get
			{
				return this.m_lineStroke;
			}
			set
			{
				this.m_lineStroke = value;
				NotifyChangeValue();
			}
		}
		#endregion

		#region BarCodeOptionsBase Members
		/// <summary>
		/// This API supports the product infrastructure and is not intended to be used directly from your code.
		/// Create a copy of current BarCodeOptionsBase instance and return reference to the new cloned object.
		/// </summary>
		/// <returns>A reference to the cloned object.</returns>
		public override object Clone()
		{
			Code25intlvOptions newOptions = new Code25intlvOptions();
			newOptions.AssignFrom(this);
			return newOptions;
		}

		/// <summary>
		/// Assign a copy of source BarCodeOptionsBase instance into the current one.
		/// </summary>
		/// <param name="source">The <see cref="BarCodeOptionsBase"/> instance to be copied from.</param>
		public override void AssignFrom(BarCodeOptionsBase source)
		{
			Code25intlvOptions newOptions = source as Code25intlvOptions;
			if (newOptions == null)
				return;
			this.m_bearBar = newOptions.m_bearBar;
			this.m_lineStrokeThickness = newOptions.m_lineStrokeThickness;
			this.m_lineStroke = newOptions.m_lineStroke;
			NotifyChangeValue();
		}

		internal override void UpdateBarEngine(BarEngine engine)
		{
			if (engine == null)
				return;
			engine.Code25IntlvBearBar = this.BearBar;
			engine.Code25IntlvLineStrokeThickness = this.LineStrokeThickness;
			engine.Code25IntlvLineStroke = this.LineStroke;
		}
		#endregion
		#region Private members
		private bool m_bearBar;
		private int m_lineStrokeThickness;
		private System.Drawing.Color m_lineStroke;

		/// <summary>
		/// Color cannot be a const, so the default is a static readonly field; this is also why
		/// LineStroke has no DefaultValue attribute and uses the ShouldSerialize and Reset pair.
		/// </summary>
		private static readonly System.Drawing.Color c_DefLineStroke = System.Drawing.Color.Black;
		private const bool c_DefBearBar = false;
		private const int c_DefLineStrokeThickness = 1;
		#endregion
	}
	#endregion
}
