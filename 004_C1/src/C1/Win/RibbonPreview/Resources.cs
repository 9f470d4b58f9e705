/*
 * Loads the default side-bar images for pages, outline and search, each in three sizes, from the
 * assembly's embedded resources. This runs once, in the static constructor, before any field is
 * first read, and the nine read-only fields are then shared by every caller.
 */
using System;
using System.Drawing;
using System.Reflection;

namespace C1.Win.RibbonPreview
{
	internal static class Resources
	{
		static Resources()
		{
			Assembly asm = Assembly.GetExecutingAssembly();
			foreach (string s in asm.GetManifestResourceNames())
			{
				// Names are matched by suffix, so the namespace prefix in front of each manifest
				// resource name does not matter. Within one chain at most one branch can run.
				if (s.EndsWith("Resources.SideBarPages.16.png"))
					SideBarPages_DefaultImage16 = new Bitmap(asm.GetManifestResourceStream(s));
				else if (s.EndsWith("Resources.SideBarOutline.16.png"))
					SideBarOutline_DefaultImage16 = new Bitmap(asm.GetManifestResourceStream(s));
				else if (s.EndsWith("Resources.SideBarSearch.16.png"))
					SideBarSearch_DefaultImage16 = new Bitmap(asm.GetManifestResourceStream(s));

				// Each size is its own if chain, so every name is checked against all nine
				// suffixes.
				if (s.EndsWith("Resources.SideBarPages.32.png"))
					SideBarPages_DefaultImage32 = new Bitmap(asm.GetManifestResourceStream(s));
				else if (s.EndsWith("Resources.SideBarOutline.32.png"))
					SideBarOutline_DefaultImage32 = new Bitmap(asm.GetManifestResourceStream(s));
				else if (s.EndsWith("Resources.SideBarSearch.32.png"))
					SideBarSearch_DefaultImage32 = new Bitmap(asm.GetManifestResourceStream(s));

				if (s.EndsWith("Resources.SideBarPages.64.png"))
					SideBarPages_DefaultImage64 = new Bitmap(asm.GetManifestResourceStream(s));
				else if (s.EndsWith("Resources.SideBarOutline.64.png"))
					SideBarOutline_DefaultImage64 = new Bitmap(asm.GetManifestResourceStream(s));
				else if (s.EndsWith("Resources.SideBarSearch.64.png"))
					SideBarSearch_DefaultImage64 = new Bitmap(asm.GetManifestResourceStream(s));
			}
		}

		/// <summary>
		/// Each field stays null when no resource name ends with its suffix.
		/// </summary>
		internal static readonly Image SideBarPages_DefaultImage16;
		internal static readonly Image SideBarOutline_DefaultImage16;
		internal static readonly Image SideBarSearch_DefaultImage16;
		internal static readonly Image SideBarPages_DefaultImage32;
		internal static readonly Image SideBarOutline_DefaultImage32;
		internal static readonly Image SideBarSearch_DefaultImage32;
		internal static readonly Image SideBarPages_DefaultImage64;
		internal static readonly Image SideBarOutline_DefaultImage64;
		internal static readonly Image SideBarSearch_DefaultImage64;
	}
}
