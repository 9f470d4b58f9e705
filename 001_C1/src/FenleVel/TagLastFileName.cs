using C1.FenleVel.Scripting;
using System.ComponentModel;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents tag with the file name of last export operation of the document or nothing if the document hadn't been exported yet.
	/// </summary>
	public class TagLastFileName : TagUsageInfo
	{
		#region Constructors

		internal TagLastFileName()
		{
		}

		#endregion Constructors

		#region Overriden methods

		protected override string GetName()
		{
			return "LastFileName";
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override object GetSubstitutionValue(UsageInfo usageInfo)
		{
			return usageInfo.LastFileName;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override object GetUsageInfoValue(UsageInfo usageInfo)
		{
			return usageInfo.LastFileName;
		}

		#endregion Overriden methods
	}
}
