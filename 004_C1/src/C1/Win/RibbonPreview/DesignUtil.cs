using System.ComponentModel;

namespace C1.Win.Design
{
	internal static class DesignUtil
	{
		/// <summary>
		/// True while the components are created by a designer host.
		/// </summary>
		internal static bool IsInDesignMode()
		{
			return LicenseManager.UsageMode == LicenseUsageMode.Designtime;
		}
	}
}
