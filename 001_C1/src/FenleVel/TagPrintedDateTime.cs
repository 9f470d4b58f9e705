using System;
using C1.FenleVel.Scripting;
using System.ComponentModel;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents tag with last printing date/time of the document or nothing if the document hadn't been printed yet.
	/// </summary>
	public class TagPrintedDateTime : TagUsageInfo
	{
		#region Constructors

		internal TagPrintedDateTime()
		{
		}

		#endregion Constructors

		#region Overriden methods

		protected override string GetName()
		{
			return "PrintedDateTime";
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override object GetSubstitutionValue(UsageInfo usageInfo)
		{
			return DateTime.Now.ToString();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override object GetUsageInfoValue(UsageInfo usageInfo)
		{
			return usageInfo.PrintedDateTime;
		}

		#endregion Overriden methods
	}
}
