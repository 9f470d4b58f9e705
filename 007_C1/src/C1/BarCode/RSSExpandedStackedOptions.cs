using System;
using System.ComponentModel;
using C1.Win.BarCode.Localization;

namespace C1.BarCode
{
	/// <summary>
	/// The RssExpandedStackedOptions class.
	/// </summary>
	[TypeConverter(typeof(RssExpandedStackedConverter))]
	public class RssExpandedStackedOptions : BarCodeOptionsBase
	{
		#region fields
		private const int c_DefRowCount = 2;

		private int m_RowCount;
		#endregion

		#region ** constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="RssExpandedStackedOptions"/> class.
		/// </summary>
		public RssExpandedStackedOptions()
		{
			m_RowCount = c_DefRowCount;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RssExpandedStackedOptions"/> class.
		/// </summary>
		/// <param name="str">The string represents an options.</param>
		public RssExpandedStackedOptions(string str)
			: this()
		{
			// A null or empty string keeps the default of two rows.
			if (String.IsNullOrEmpty(str)) return;

			// split the string and add it to the collection.
			foreach (string s in str.Split(','))
			{
				// Create options from a RowCount=X string.
				if (s.Length > 9 && s.Substring(0, 9).ToLower() == "rowcount=")
				{
					// Goes through the setter so a count outside 1 to 11 throws, and Int32.Parse
					// throws on non-numeric text.
					this.RowCount = Int32.Parse(s.Substring(9));
					continue;
				}
			}
		}
		#endregion

		#region ** object model
		/// <summary>
		/// Determines whether the <see cref="RowCount"/> property should be persisted.
		/// </summary>
		/// <returns><b>True</b> if a <see cref="RowCount"/> property should be persisted, otherwise <b>false</b>.</returns>
		public bool ShouldSerialize()
		{
			// Only a count other than two is persisted, matching ToString, which writes nothing at
			// two.
			return m_RowCount != c_DefRowCount;
		}

		/// <summary>
		/// Sets the <see cref="RowCount"/> property to its default value of 2.
		/// </summary>
		public void Reset()
		{
			// Reset writes the field directly and raises no change notice.
			m_RowCount = c_DefRowCount;
		}

		/// <summary>
		/// Gets a string representation of this options object.
		/// </summary>
		/// <returns>The string containing options.</returns>
		public override string ToString()
		{
			return ((RowCount != c_DefRowCount) ? ("RowCount=" + RowCount) : "");
		}
		#endregion

		#region public properties
		/// <summary>
		/// Gets or sets the number of stacked rows.
		/// </summary>
		/// <value>The number of the stacked rows, from 1 to 11.</value>
		[DefaultValue(c_DefRowCount), C1Description("Desc_RssExpandedStackedOptions_RowCount", "Gets or sets the number of stacked rows.")]
		[NotifyParentProperty(true)]
		public int RowCount
		{
			get { return m_RowCount; }
			set
			{
				// An unchanged value returns before the range check, so setting the current count
				// never throws.
				if (m_RowCount == value)
					return;

				// Check value range
				if (value < 1 || value > 11)
					throw new BarCodeException(BarCodeException.EnumErrorCode.RSSExpandedStackedCount);

				m_RowCount = value;
				this.NotifyChangeValue();
			}
		}
		#endregion

		#region ** IBarCodeOptions
		/// <summary>
		/// Gets the purpose-specific options class instance.
		/// </summary>
		public override object Clone()
		{
			RssExpandedStackedOptions newOptions = new RssExpandedStackedOptions();
			newOptions.AssignFrom(this);
			return newOptions;
		}

		/// <summary>
		/// Assigns itself options from another options.
		/// </summary>
		/// <param name="source"></param>
		public override void AssignFrom(BarCodeOptionsBase source)
		{
			RssExpandedStackedOptions options = source as RssExpandedStackedOptions;
			if (options == null)
				return;
			// The field is copied directly; the source's count already passed the range check, so
			// no check is repeated.
			m_RowCount = options.m_RowCount;
			this.NotifyChangeValue();
		}
		#endregion

		#region ** Other methods
		internal override void UpdateBarEngine(BarEngine engine)
		{
			if (engine == null) return;

			engine.RSSRowCount = this.RowCount;
		}
		#endregion
	}
}
