using System;
using System.ComponentModel;
using System.Drawing.Design;

using C1.Win.BarCode.Localization;

namespace C1.BarCode
{
	#region Code49Options
	/// <summary>
	/// Specifies options for the Code 49 barcode.
	/// </summary>
	[TypeConverter(typeof(Code49Converter))]
	public class Code49Options : BarCodeOptionsBase
	{
		#region Constructors
		/// <summary>
		/// Class constructor.
		/// </summary>
		public Code49Options()
		{
			this.m_Grouping = false;
			this.m_GroupNo = 0;
		}

		/// <summary>
		/// Class constructor.  
		/// This constructor will populate the properties of this class based on the string specified.
		/// </summary>
		/// <param name="str">The string containing the Code 49 options.</param>
		public Code49Options(string str)
			: this()
		{
			// A null or empty string leaves the defaults from the parameterless constructor:
			// grouping off, group 0.
			if (string.IsNullOrEmpty(str))
				return;
			string[] options = str.Split(',');
			foreach (string option in options)
			{
				// Only options longer than six characters are checked, so a bare "Group=" with no
				// number is ignored; any other option is skipped silently.
				if (option.Length > 6 && option.Substring(0, 6).ToLower(System.Globalization.CultureInfo.CurrentCulture) ==
					"group=")
				{
					// Grouping must be switched on before Group is assigned, because the Group
					// setter forces the value to 0 while grouping is off.
					this.m_Grouping = true;
					// Parsing uses the current culture and throws on a non-numeric value; a number
					// outside 0 to 8 throws from the Group setter. Example: "Group=3" gives
					// grouping on with group 3.
					this.Group = int.Parse(option.Substring(6), System.Globalization.CultureInfo.CurrentCulture);
				}
			}
		}
		#endregion        
		#region Methods
		/// <summary>
		/// Checks to see whether one or more Code49Options properties require serialization, and returns true if so.
		/// </summary>
		/// <returns>True if one or more Code49Options properties have change; otherwise, false.</returns>
		public bool ShouldSerialize()
		{
			// The result is true if either field differs from its default.
			return this.m_Grouping || this.m_GroupNo != 0;
		}

		/// <summary>
		/// Resets the Code49Options to their default settings.
		/// </summary>
		public void Reset()
		{
			this.m_GroupNo = 0;
			this.m_Grouping = false;
		}

		/// <summary>
		/// Gets the Code49Options string that was set in the constructor.
		/// </summary>
		/// <returns>The Code49Options string.</returns>
		public override string ToString()
		{
			// Only the group is written, and only while grouping is on, so the output round-trips
			// through the string constructor.
			if (this.m_Grouping)
				return "Group=" + this.m_GroupNo.ToString();
			else
				return string.Empty;
		}
		#endregion
		#region Public Properties
		/// <summary>
		/// Gets or sets a value indicating whether grouping is set for the barcode.
		/// </summary>
		[DefaultValue(c_DefGrouping)]
		[C1Description("Desc_Code49Options_Grouping", "Gets or sets a value indicating whether grouping is set for the barcode.")]
		[NotifyParentProperty(true)]
		public bool Grouping
		{
			get
			{
				return this.m_Grouping;
			}
			set
			{
				if (this.m_Grouping == value)
					return;
				this.m_Grouping = value;

				// Turning grouping off clears the group number, so a group is never kept without
				// grouping.
				if (!this.m_Grouping)
					this.m_GroupNo = 0;

				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets groups number.
		/// </summary>
		[DefaultValue(c_DefGroup)]
		[C1Description("Desc_Code49Options_GroupNo", "Gets or sets groups number.")]
		[NotifyParentProperty(true)]
		public int Group
		{
			get
			{
				return this.m_GroupNo;
			}
			set
			{
				// While grouping is off, any assigned value is replaced by 0 instead of being
				// rejected.
				if (this.m_Grouping)
				{
					if (this.m_GroupNo == value)
						return;
					// The range check runs only after the equality check, so assigning the current
					// value never throws.
					if (value < 0 || value > 8)
						throw new BarCodeException(BarCodeException.EnumErrorCode.Code49GroupNo);
					this.m_GroupNo = value;
				}
				else
				{
					if (this.m_GroupNo == 0)
						return;
					this.m_GroupNo = 0;
				}
				NotifyChangeValue();
			}
		}
		#endregion

		#region BarCodeOptions Members
		/// <summary>
		/// This API supports the product infrastructure and is not intended to be used directly from your code.
		/// Create a copy of current BarCodeOptionsBase instance and return reference to the new cloned object.
		/// </summary>
		/// <returns>A reference to the cloned object.</returns>
		public override object Clone()
		{
			Code49Options newOptions = new Code49Options();
			newOptions.AssignFrom(this);
			return newOptions;
		}

		/// <summary>
		/// Assign a copy of source BarCodeOptionsBase instance into the current one.
		/// </summary>
		/// <param name="source">The <see cref="BarCodeOptionsBase"/> instance to be copied from.</param>
		public override void AssignFrom(BarCodeOptionsBase source)
		{
			Code49Options tmp = source as Code49Options;
			if (tmp == null)
				return;

			// Fields are copied directly to skip setter validation and its ordering rules; one
			// notification is raised at the end.
			this.m_Grouping = tmp.m_Grouping;
			this.m_GroupNo = tmp.m_GroupNo;

			NotifyChangeValue();
		}

		internal override void UpdateBarEngine(BarEngine engine)
		{
			if (engine == null)
				return;
			// Group is sent before Grouping; both values come from this object's fields.
			engine.Code49Group = this.Group;
			engine.Code49Grouping = this.Grouping;
		}
		#endregion
		#region Private members
		private bool m_Grouping;
		private int m_GroupNo;

		private const bool c_DefGrouping = false;
		private const int c_DefGroup = 0;
		#endregion
	}
	#endregion
}
