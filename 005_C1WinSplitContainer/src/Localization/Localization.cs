/*
 * Supplies localized texts for the designer and the runtime. Two attribute subclasses pass
 * descriptions and categories to the shared localization base classes with DesignStrings as the
 * resource holder. DesignStrings and Strings expose each text as a static property. Each getter
 * hands StringsManager.GetString the MethodBase of the running getter together with an English
 * default. Each holder keeps its resource manager in a static field that any code can replace.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;
using C1.Win.Localization;
using SmartAssembly.Attributes;

namespace C1.Win.SplitContainer.Localization
{
	/// <summary>
	/// Provides fields for localization of the design time stuff.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[DoNotObfuscateType]
	internal class C1DescriptionAttribute : C1.Win.Localization.C1DescriptionAttribute
	{
		/// <summary>
		/// Forwards the key and default description together with DesignStrings as the type whose
		/// resources hold the localized text.
		/// </summary>
		public C1DescriptionAttribute(string key, string description)
			: base(typeof(DesignStrings), key, description)
		{
		}
	}


	[AttributeUsage(AttributeTargets.All)]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[DoNotObfuscateType]
	internal class C1CategoryAttribute : C1.Win.Localization.C1CategoryAttribute
	{
		/// <summary>
		/// Passes only the category name, without a separate key.
		/// </summary>
		public C1CategoryAttribute(string categoryName)
			: base(typeof(DesignStrings), categoryName)
		{
		}

		public C1CategoryAttribute(string key, string categoryName)
			: base(typeof(DesignStrings), key, categoryName)
		{
		}
	}


	[EditorBrowsable(EditorBrowsableState.Never)]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[DoNotObfuscateType]
	public static class DesignStrings
	{
		/// <summary>
		/// Null until assigned through the public setter; shared by every caller in the process.
		/// </summary>
		private static ResourceManager _rm;
		private static CultureInfo _ci;

		public static ResourceManager ResourceManager
		{
			get { return DesignStrings._rm; }
			set { DesignStrings._rm = value; }
		}

		public static CultureInfo UICulture
		{
			get
			{
				// Captured on first read and cached, so later changes to the thread's UI culture
				// are not seen here.
				if (DesignStrings._ci == null)
					DesignStrings._ci = CultureInfo.CurrentUICulture;
				return DesignStrings._ci;
			}
		}


		public static string Categorized
		{
			// The '&' marks the following letter as the menu access key; BaseCollectionEditor uses
			// these four texts for its grid context menu.
			get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "&Categorized"); }
		}

		public static string Alphabetic
		{
			get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "&Alphabetic"); }
		}

		public static string Reset
		{
			get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "&Reset"); }
		}

		public static string Description
		{
			get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "&Description"); }
		}

		public static string CollectionEditorTitle
		{
			// {0} receives the short type name and {1} the property name, as filled in by
			// UpdateFormCaption.
			get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "{0}.{1} Collection Editor"); }
		}

		public static string PanelName
		{
			// {0} receives the current panel count plus one, so adding to two existing panels
			// gives "Panel 3".
			get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Panel {0}"); }
		}

		public static string AddNewPanel
		{
			get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add a new C1SplitterPanel"); }
		}

		public static string EditImageCollection
		{
			get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Edit Image Collection"); }
		}

		/// <summary>
		/// Texts nested under Actions; GetCurrentMethod here yields the nested class's getter, not
		/// one on DesignStrings.
		/// </summary>
		public static class Actions
		{
			public static string AddPanel
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add Panel"); }
			}

			public static string EditPanels
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Edit Panels"); }
			}

			public static string VisualStyle
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Visual Style"); }
			}

			public static string SplitterWidth
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Splitter Width"); }
			}

			public static string SplitterColor
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Splitter Color"); }
			}

			public static string FixedLineColor
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Fixed Line Color"); }
			}

			public static string HeaderHeight
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Header Height"); }
			}

			public static string LineBelowHeader
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Line Below Header"); }
			}


			public static string About
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "About C1SplitContainer"); }
			}

			public static string DockInParentContainer
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Dock in Parent Container"); }
			}

			public static string UndockInParentContainer
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Undock in Parent Container"); }
			}
			public static string Text
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Text"); }
			}
			public static string TextAlign
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Text Align"); }
			}
			public static string BorderWidth
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Border Width"); }
			}
			public static string Dock
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Dock"); }
			}
			public static string KeepRelativeSize
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Keep Relative Size"); }
			}
			public static string Resizable
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Resizable"); }
			}
			public static string ResizeWhileDraggingSplitter
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Resize While Dragging Splitter"); }
			}
			public static string Collapsible
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Collapsible"); }
			}
			public static string ShowCloseButton
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Show Close Button"); }
			}
		}
	}

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[DoNotObfuscateType]
	public static class Strings
	{
		/// <summary>
		/// Runtime counterpart of DesignStrings; its resource manager is also null until set.
		/// </summary>
		private static ResourceManager s_ResourceManager;

		public static ResourceManager ResourceManager
		{
			get { return Strings.s_ResourceManager; }
			set { Strings.s_ResourceManager = value; }
		}

		public static CultureInfo UICulture
		{
			// Unlike DesignStrings, this reads the current UI culture on every call instead of
			// caching it.
			get { return CultureInfo.CurrentUICulture; }
		}

		public static string CloseButtonToolTip
		{
			get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Close"); }
		}

		public static string Expand
		{
			// {0} is left for the caller to fill; Minimize follows the same pattern.
			get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Expand {0}"); }
		}

		public static string Minimize
		{
			get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Minimize {0}"); }
		}
	}
}
