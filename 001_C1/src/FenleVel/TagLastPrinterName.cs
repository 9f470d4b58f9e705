using C1.FenleVel.Scripting;
using System.ComponentModel;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents tag with the name of the last printer the document had been printed at or nothing if it hadn't been printed yet.
	/// </summary>
	public class TagLastPrinterName : TagUsageInfo
	{
		#region Constructors

		internal TagLastPrinterName()
		{
		}

		#endregion Constructors

		#region Overriden methods

		protected override string GetName()
		{
			return "LastPrinterName";
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override object GetSubstitutionValue(UsageInfo usageInfo)
		{
			return usageInfo.LastPrinterName;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override object GetUsageInfoValue(UsageInfo usageInfo)
		{
			return usageInfo.LastPrinterName;
		}

		#endregion Overriden methods
	}
}
