using System;
using C1.FenleVel.Scripting;
using System.ComponentModel;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents tag with the generation date/time of the current document.
	/// </summary>
	public class TagGeneratedDateTime : TagUsageInfo
	{
		#region Constructors

		internal TagGeneratedDateTime()
		{
		}

		#endregion Constructors

		#region Overriden methods

		protected override string GetName()
		{
			return "GeneratedDateTime";
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override object GetSubstitutionValue(UsageInfo usageInfo)
		{
			return DateTime.Now.ToString();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override object GetUsageInfoValue(UsageInfo usageInfo)
		{
			return usageInfo.GeneratedDateTime;
		}

		#endregion Overriden methods
	}
}
