/*
 * Lists the theme format versions and pairs each with an assembly version string; the combined
 * constants join the two with a space, so c_NewBackgrounds is "1.1 5.0.20141.20". The Version
 * fields parse only the format strings so that code can compare them, as ThemeBrushHelper does
 * when it chooses its property layout.
 */
using System;

namespace C1.Win.Themes.Shared
{
	internal static class ThemeVersions
	{
		#region NewBackgroundsFormatVersion

		internal const string c_PlatformVersionPrefix = "5.0";

		internal const string c_InitialFormatVersion = "1.0";
		internal const string c_InitialAssemblyVersion = "5.0.20133.12";
		internal const string c_Initial = c_InitialFormatVersion + " " + c_InitialAssemblyVersion;

		internal const string c_NewBackgroundsFormatVersion = "1.1";
		internal const string c_NewBackgroundsAssemblyVersion = "5.0.20141.20";
		internal const string c_NewBackgrounds = c_NewBackgroundsFormatVersion + " " + c_NewBackgroundsAssemblyVersion;

		internal const string c_NewRibbonFormatVersion = "1.1.1";
		internal const string c_NewRibbonAssemblyVersion = "5.0.20141.30";
		internal const string c_NewRibbon = c_NewRibbonFormatVersion + " " + c_NewRibbonAssemblyVersion;

		internal const string c_C1PrefixRemovedFormatVersion = "1.1.2";
		internal const string c_C1PrefixRemovedAssemblyVersion = "5.0.20202.429";
		internal const string c_C1PrefixRemoved = c_C1PrefixRemovedFormatVersion + " " + c_C1PrefixRemovedAssemblyVersion;

		internal const string c_NewInputFormatVersion = "1.1.3";
		/// <summary>
		/// This shares its assembly version with c_C1PrefixRemovedAssemblyVersion, so only the
		/// format version tells these two apart.
		/// </summary>
		internal const string c_NewInputAssemblyVersion = "5.0.20202.429";
		internal const string c_NewInput = c_NewInputFormatVersion + " " + c_NewInputAssemblyVersion;
		#endregion

		#region Versions
		internal static readonly Version InitialFormatVersion = new Version(c_InitialFormatVersion);
		/// <summary>
		/// Version compares component by component and treats a missing build as lower, so 1.0 &lt;
		/// 1.1 &lt; 1.1.1 &lt; 1.1.2 &lt; 1.1.3.
		/// </summary>
		internal static readonly Version NewBackgroundsFormatVersion = new Version(c_NewBackgroundsFormatVersion);
		internal static readonly Version NewRibbonFormatVersion = new Version(c_NewRibbonFormatVersion);
		internal static readonly Version C1PrefixRemovedFormatVersion = new Version(c_C1PrefixRemovedFormatVersion);
		internal static readonly Version NewInputFormatVersion = new Version(c_NewInputFormatVersion);

		#endregion
	}
}
