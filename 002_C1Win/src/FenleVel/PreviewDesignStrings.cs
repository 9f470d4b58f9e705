/*
 * Supplies the localizable text for the preview designers and controls. Two internal attribute
 * classes derive from the shared localization attributes and pass typeof(DesignStrings) to their
 * bases, which ties descriptions and categories written on properties to this class, such as the
 * C1Description entries on ExporterOptions. DesignStrings holds a settable ResourceManager and a
 * lazily cached UI culture, and groups read-only strings into nested static classes by designer
 * area. Each string property passes its own getter, obtained through MethodBase.GetCurrentMethod,
 * along with its English text to StringsManager.GetString. No property stores its result, so every
 * read makes that call again.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Globalization;
using System.Reflection;
using C1.Win.Localization;
using SmartAssembly.Attributes;

namespace C1.Win.FenleVel
{
	[AttributeUsage(AttributeTargets.All), DoNotObfuscateType]
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal class C1DescriptionAttribute : C1.Win.Localization.C1DescriptionAttribute
	{
#pragma warning disable IDE0060
		/// <summary>
		/// Takes a dotted key such as "ExporterOptions.Enabled" and the English description. It
		/// adds only typeof(DesignStrings) as the first base argument, naming the class these
		/// strings belong to.
		/// </summary>
		public C1DescriptionAttribute(string key, string description)
			: base(typeof(global::C1.Win.FenleVel.DesignStrings), key, description) { }
	}

	[AttributeUsage(AttributeTargets.All), DoNotObfuscateType]
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal class C1CategoryAttribute : C1.Win.Localization.C1CategoryAttribute
	{
		/// <summary>
		/// The one-argument form passes only the category name. The two-argument form below also
		/// passes an explicit key, in the same way the description attribute does.
		/// </summary>
		public C1CategoryAttribute(string categoryName)
			: base(typeof(global::C1.Win.FenleVel.DesignStrings), categoryName) { }
		public C1CategoryAttribute(string key, string categoryName)
			: base(typeof(global::C1.Win.FenleVel.DesignStrings), key, categoryName) { }
#pragma warning restore IDE0060

	}

	/// <summary>
	/// Localization resources for FenleVel.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class DesignStrings
	{
		/// <summary>
		/// Gets or sets the <see cref="System.Resources.ResourceManager"/> with the localized strings.
		/// </summary>
		public static ResourceManager ResourceManager
		{
			// Returns null until a caller assigns a manager, because nothing else in this class
			// sets the field.
			get => _rm;
			// The field is static, so an assignment replaces the manager for every user of
			// DesignStrings in the process.
			set => _rm = value;
		}

		/// <summary>
		/// Gets the <see cref="System.Globalization.CultureInfo"/> for localization, same as <see cref="System.Globalization.CultureInfo.CurrentUICulture"/>.
		/// </summary>
		public static CultureInfo UICulture
		{
			get
			{
				// The culture is cached on first read. It is the CurrentUICulture of whichever
				// thread reads it first, and later culture changes on any thread are not picked
				// up, because there is no setter or reset here.
				if (_ci == null) _ci = CultureInfo.CurrentUICulture;
				return _ci;
			}
		}

		/// <summary>
		/// Backing fields for the two static properties. Both start null; _ci is filled on first
		/// read of UICulture.
		/// </summary>
		private static ResourceManager _rm;
		private static CultureInfo _ci;

		#region PreviewDesignerBase

		/// <summary>
		/// Each nested static class groups the strings for one designer area.
		/// </summary>
		public static class PreviewDesignerBase
		{
			/// <summary>
			/// In an expression-bodied property, MethodBase.GetCurrentMethod returns the property's
			/// get accessor, here get_EnableDesignerUI. The call therefore identifies this exact
			/// property without a hand-written key string.
			/// </summary>
			public static string EnableDesignerUI => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Enable Smart Designer");
		}

		#endregion PreviewDesignerBase

		#region PreviewPane 

		public static class PreviewPane
		{
			/// <summary>
			/// Short labels for the three creation actions. The matching ...Desc properties below
			/// hold the longer description of each action.
			/// </summary>
			public static string CreatePreview => StringsManager.GetString(MethodBase.GetCurrentMethod(), "Create preview control");
			public static string CreateToolBars => StringsManager.GetString(MethodBase.GetCurrentMethod(), "Create toolbars");
			public static string CreateStatusBar => StringsManager.GetString(MethodBase.GetCurrentMethod(), "Create status bar");

			public static string CreatePreviewDesc => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Creates an integrated preview control on the form, using the current preview pane and adding navigation panel, toolbars, and status bar.");
			public static string CreateToolBarsDesc => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Adds standard preview toolbars to the form, and connects them to the current preview pane.");
			public static string CreateStatusBarDesc => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Adds status bar with the status text and progress bar to the form, and connects them to the current preview pane.");
			/// <summary>
			/// A composite format with one placeholder. For example,
			/// string.Format(PropertyNotFoundFmt, "Zoom") yields "FenleVelPaneDesigner: Property
			/// Zoom not found." with the English text.
			/// </summary>
			public static string PropertyNotFoundFmt => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"FenleVelPaneDesigner: Property {0} not found.");
			public static string NotSupportedInControl => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Not supported when the preview pane is part of a C1PrintPreviewControl.");
			public static string Integration => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Integration");

			/// <summary>
			/// Status texts naming the pane area under the pointer: rulers, margins, padding, and
			/// page body.
			/// </summary>
			public static string VerticalRulerStatus => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Vertical ruler area");
			public static string HorizontalRulerStatus => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Horizontal ruler area");
			public static string VerticalPageMarginStatus => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Vertical margins");
			public static string HorizontalPageMarginStatus => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Horizontal margins");
			public static string VerticalPagePaddingStatus => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Vertical page padding");
			public static string HorizontalPagePaddingStatus => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Horizontal page padding");
			public static string PageBodyStatus => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Page body");
			public static string MarginResizeStatus => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Click and drag to resize the page margin");

			/// <summary>
			/// Tooltips for the pane's designer buttons, each a plain string with no placeholders.
			/// </summary>
			public static string RulerButtonToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Ruler options");
			public static string PageMarginToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Margin options");
			public static string PageGapsToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Preview area padding options");
			public static string PageBodyToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Preview pane layout options");
			public static string EnableRulersToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Enable/disable rulers");
			public static string LayoutAndZoomToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Preview pane layout and zoom settings");
			public static string BehaviorToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Preview pane behavior (mouse, keyboard, history settings)");
			public static string MarginsToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Hide/show document page margins");
			/// <summary>
			/// The leading and trailing spaces are part of the text. With "HTML" as the argument,
			/// the English result is " Options for: HTML ", spaces included.
			/// </summary>
			public static string ExportOptionsFmt => StringsManager.GetString(MethodBase.GetCurrentMethod(), @" Options for: {0} ");
			public static string SetPrintOptionsToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Set printing options");
			public static string SetTooltipsToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Set preview pane tooltips");
			public static string SetExportOptionsToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Set export options");
			public static string AppearanceToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Preview pane appearance (colors, padding, etc.)");
		}

		#endregion PreviewPane

		#region PrintPreviewControl

		/// <summary>
		/// Strings for the print preview control designer: panel visibility, status texts, undo
		/// transaction names, and toolbar editing tooltips.
		/// </summary>
		public static class PrintPreviewControl
		{
			public static string InplaceTextEditStatus => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Click to edit text");
			public static string ClickToSwitchToPanelStatus => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Click to switch to this panel");
			public static string ToolBarsVisible => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Toolbars visible");
			public static string NavigationPanelVisible => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Navigation panel visible");
			public static string StatusBarVisible => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Status bar visible");

			public static string NavigationPanelStatus => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Preview navigation panel");
			public static string StatusBarStatus => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Preview status bar");
			public static string ToolStripStatus => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Preview control toolbars");
			/// <summary>
			/// Each ...Fmt status string takes one argument, an item or toolbar name. For example,
			/// ToolBarStatusFmt with "Navigation" gives "'Navigation' toolbar".
			/// </summary>
			public static string ToolStripItemStatusFmt => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"ToolStrip item '{0}'");
			public static string ToolStripItemButtonStatusFmt => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Click to edit '{0}' item properties");
			public static string ToolBarStatusFmt => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"'{0}' toolbar");
			public static string ToolBarButtonStatusFmt => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Click to edit '{0}' toolbar properties");

			/// <summary>
			/// Transaction names take one argument: the property, component, or toolbar name. For
			/// example, ChangeToolbarTransactionFmt with "Standard" gives "Change toolbar
			/// 'Standard'".
			/// </summary>
			public static string ChangePropertyTransactionFmt => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Set property '{0}'");
			public static string ChangeComponentTransactionFmt => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Change component '{0}'");
			public static string ChangeToolbarTransactionFmt => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Change toolbar '{0}'");

			/// <summary>
			/// NavigationPanelToolTip and StatusBarToolTip share the same English text. They are
			/// still two properties with different accessors passed to GetString, so changing one
			/// leaves the other as it is.
			/// </summary>
			public static string NavigationPanelToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Preview control layout options");
			public static string StatusBarToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Preview control layout options");
			public static string ToolbarToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Toolbar options");
			public static string ImageSetToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Select preset toolbar images");
			public static string PanelVisibilityToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Hide or show preview control panels");
			public static string ToolbarVisibilityToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Hide or show toolbars");
			public static string LocalizeToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Localize preview");

			public static string ToolbarsTreeNode => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"ToolBars");

			public static string ChangeToolbarsSectionName => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Change preview toolbars");

			public static string ToolbarTextToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Edit text-related properties");
			public static string ToolbarImageToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Edit image and background image");
			public static string ToolbarColorToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Edit item colors");
			public static string ToolbarLayoutToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Edit item layout");
			public static string ToolbarMoreToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Edit other properties");
		}

		#endregion PrintPreviewControl

		#region SampleDocument
		/// <summary>
		/// Texts used to build the sample document shown in the designer.
		/// </summary>
		public static class SampleDocument
		{
			public static string Sample => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Sample");
			public static string PageHeader => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Sample document page header");
			public static string PageFooter => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Sample document page footer");
			/// <summary>
			/// [PageNo] and [PageCount] are bracket tags, not {n} placeholders, so string.Format
			/// would leave them as they are.
			/// </summary>
			public static string PageOfPages => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Page [PageNo] of [PageCount]");

			/// <summary>
			/// Each of these takes one number. For example, with 3, TextOnPageFmt gives "Sample
			/// text on page 3" and PageOutlineFmt gives "Page 3".
			/// </summary>
			public static string TextOnPageFmt => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Sample text on page {0}");
			public static string PageOutlineFmt => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Page {0}");
			public static string TopNodeFmt => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Node {0}");
			public static string NestedNodeFmt => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Nested node {0}");
		}
		#endregion SampleDocument

		#region TextSearch

		/// <summary>
		/// TextSearch, Outline and Thumbnails each declare StatusText, AppearanceToolTip and
		/// BehaviorToolTip. The names repeat, but MethodBase carries the declaring type, so the
		/// accessor passed to GetString differs for each class.
		/// </summary>
		public static class TextSearch
		{
			public static string StatusText => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Text search panel");
			public static string AppearanceToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Text search panel appearance");
			public static string BehaviorToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Text search panel behavior");
		}
		#endregion TextSearch

		#region Outline

		/// <summary>
		/// The same three members as TextSearch, worded for the outline view.
		/// </summary>
		public static class Outline
		{
			public static string StatusText => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Outline view");
			public static string AppearanceToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Outline view appearance");
			public static string BehaviorToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Outline view behavior");
		}
		#endregion Outline


		#region Thumbnails
		/// <summary>
		/// The same three-member shape as Outline and TextSearch; only the English texts differ.
		/// </summary>
		public static class Thumbnails
		{
			public static string StatusText => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Thumbnail view");
			public static string AppearanceToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Thumbnail view appearance");
			public static string BehaviorToolTip => StringsManager.GetString(MethodBase.GetCurrentMethod(), @"Thumbnail view behavior");
		}
		#endregion Thumbnails
	}
}
