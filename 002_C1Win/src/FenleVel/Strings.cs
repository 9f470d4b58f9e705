using System;
using System.Resources;
using System.Reflection;
using System.Globalization;

namespace C1.Win.FenleVel
{
	/// <summary>Provides access to string resources.</summary>
	public static class Strings
	{
		/// <summary>
		/// Shared by every thread because it is static; whatever is assigned here replaces the
		/// previous manager for all callers.
		/// </summary>
		static ResourceManager s_ResourceManager;
		/// <summary>Sets the <see cref="ResourceManager"/>.</summary>
		/// <value>The <see cref="ResourceManager"/>.</value>
		public static ResourceManager ResourceManager
		{
			set { s_ResourceManager = value; }
			get { return s_ResourceManager; }
		}
		/// <summary>Gets the <see cref="CultureInfo"/>.</summary>
		/// <value>The <see cref="CultureInfo"/>.</value>
		public static CultureInfo UICulture
		{
			// Read on every access rather than cached, so two threads with different UI cultures
			// can get different values, and a culture change on a thread shows up on its next
			// read.
			get { return System.Threading.Thread.CurrentThread.CurrentUICulture; }
		}
/// <summary>
/// Each nested class groups the texts for one area. Every getter passes its own accessor method as
/// the lookup key, so moving a property to another class or renaming it changes the key. A
/// translation stored under the old key would then no longer match.
/// </summary>
public static class DocumentHandler {
	/// <summary>Gets a localized string similar to Cannot assign PageSettings..</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string CannotAssignPageSettings {
		get {
			// The second argument is the text used when no culture-specific value replaces it.
			// Translations in this file must keep any {n} placeholders the default has, because
			// callers supply the arguments that fill them.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Cannot assign PageSettings.");
		}
	}
}
public static class Export {
	/// <summary>Gets a localized string similar to Options for exporter to {0}..</summary>
	public static string OptionsForExporterFmt {
		get {
			// The {0} slot takes the exporter's target name. A translation may move the slot
			// within the sentence but must keep it.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Options for exporter to {0}.");
		}
	}
	/// <summary>Gets a localized string similar to The default export provider for the save file dialog..</summary>
	public static string DefaultProviderDesc {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "The default export provider for the save file dialog.");
		}
	}
}
/// <summary>
/// Texts that are part of file names or data rather than prose sit in this class, so overriding
/// them changes behaviour, not just wording.
/// </summary>
public static class Global {
	/// <summary>Gets a localized string similar to .c1d.</summary>
	public static string DotC1d {
		get {
			// Returned as an extension with its leading dot. If a translation changed it, file
			// names built or matched with it would no longer agree with existing files.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), ".c1d");
		}
	}
	/// <summary>Gets a localized string similar to .c1dx.</summary>
	public static string DotC1dx {
		get {
			// Same rule as DotC1d: this is a file extension and must keep its leading dot.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), ".c1dx");
		}
	}
	/// <summary>Gets a localized string similar to .c1mdx.</summary>
	public static string DotC1mdx {
		get {
			// Same rule as DotC1d: this is a file extension and must keep its leading dot.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), ".c1mdx");
		}
	}
	/// <summary>Gets a localized string similar to (null).</summary>
	public static string Null {
		get {
			// A readable placeholder for a missing value. It is displayed text, not the null
			// reference itself.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "(null)");
		}
	}
	/// <summary>Gets a localized string similar to (none).</summary>
	public static string None {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "(none)");
		}
	}
	/// <summary>Gets a localized string similar to (unknown).</summary>
	public static string Unknown {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "(unknown)");
		}
	}
	/// <summary>Gets a localized string similar to a DOS newline.</summary>
	public static string DosNewline {
		get {
			// The default is a carriage return followed by a line feed. An override changes the
			// line breaks wherever this value is used to join or split text, not just how it
			// reads.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "\r\n");
		}
	}
	/// <summary>Gets a localized string similar to &lt;&lt;Error&gt;&gt;.</summary>
	public static string ErrorEntry {
		get {
			// The angle brackets are literal. Only the XML doc comment above needs them escaped.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "<<Error>>");
		}
	}
}
/// <summary>
/// Captions for entries in the navigation history. Several are fragments that are appended to or
/// formatted into a larger caption.
/// </summary>
public static class History {
	/// <summary>Gets a localized string similar to Document{0}.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string UnnamedDocumentCaption {
		get {
			// There is no space before {0}, so a value of 3 yields "Document3". A translation
			// decides its own spacing.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Document{0}");
		}
	}
	/// <summary>Gets a localized string similar to  (margins changed).</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string DocumentChangeMargins {
		get {
			// The leading space is deliberate: this fragment is appended after an existing
			// caption. Dropping the space in a translation runs the two words together.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), " (margins changed)");
		}
	}
	/// <summary>Gets a localized string similar to  (page settings changed).</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string DocumentChangePageSettings {
		get {
			// Appended fragment with a leading space, as with DocumentChangeMargins.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), " (page settings changed)");
		}
	}
	/// <summary>Gets a localized string similar to  (reflowed).</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string DocumentReflowed {
		get {
			// Appended fragment with a leading space, as with DocumentChangeMargins.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), " (reflowed)");
		}
	}
	/// <summary>Gets a localized string similar to Open document.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string DocumentOpenNoCaption {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Open document");
		}
	}
	/// <summary>Gets a localized string similar to Open document &quot;{0}&quot;.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string DocumentOpen {
		get {
			// The quotes around {0} are escaped in C#; the user sees ordinary double quotes around
			// the document name.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Open document \"{0}\"");
		}
	}
	/// <summary>Gets a localized string similar to Go to &quot;{0}&quot;.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string HyperlinkJump {
		get {
			// The quotes are literal, as in DocumentOpen.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Go to \"{0}\"");
		}
	}
	/// <summary>Gets a localized string similar to Page {0}.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string StartPageChange {
		get {
			// Has the same default text as Thumbnails.PageFmt. Because the key is this accessor,
			// the two can still be translated differently.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Page {0}");
		}
	}
	/// <summary>Gets a localized string similar to Scroll.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string Scroll {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Scroll");
		}
	}
	/// <summary>Gets a localized string similar to Cols changed to {0}.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string Cols {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Cols changed to {0}");
		}
	}
	/// <summary>Gets a localized string similar to Rows changed to {0}.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string Rows {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Rows changed to {0}");
		}
	}
	/// <summary>Gets a localized string similar to Show document pages continuously.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ContinuousTrue {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Show document pages continuously");
		}
	}
	/// <summary>Gets a localized string similar to Show document pages non continuously.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ContinuousFalse {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Show document pages non continuously");
		}
	}
	/// <summary>Gets a localized string similar to Collapse margins: {0}.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string HideMarginsState {
		get {
			// {0} receives whatever value the caller formats in. A translation should keep it at
			// the point where that value makes sense.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Collapse margins: {0}");
		}
	}
	/// <summary>Gets a localized string similar to Page layout changed to {0}.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string PageLayout {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Page layout changed to {0}");
		}
	}
	/// <summary>Gets a localized string similar to Printer settings changed, printer: &quot;{0}&quot;.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string PrinterSettings {
		get {
			// The printer name fills {0} inside literal quotes.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Printer settings changed, printer: \"{0}\"");
		}
	}
	/// <summary>Gets a localized string similar to Show printing layout.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string PrintingLayoutTrue {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Show printing layout");
		}
	}
	/// <summary>Gets a localized string similar to Hide printing layout.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string PrintingLayoutFalse {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Hide printing layout");
		}
	}
	/// <summary>Gets a localized string similar to Visible rulers: {0}.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ShowRulers {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Visible rulers: {0}");
		}
	}
	/// <summary>Gets a localized string similar to Zoom set to {0:##.#%}.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string Zoom {
		get {
			// The custom format multiplies by 100 and adds the percent sign of the current
			// culture. For example, 1.25 shows as "125%" and 0.755 as "75.5%". The # digits are
			// optional, so a zero value prints no digits before the sign. At most one decimal
			// place is kept.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Zoom set to {0:##.#%}");
		}
	}
	/// <summary>Gets a localized string similar to Zoom mode changed to {0}.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ZoomMode {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Zoom mode changed to {0}");
		}
	}
	/// <summary>Gets a localized string similar to Show printable area.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ShowPrintableAreaTrue {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Show printable area");
		}
	}
	/// <summary>Gets a localized string similar to Hide printable area.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ShowPrintableAreaFalse {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Hide printable area");
		}
	}
	/// <summary>Gets a localized string similar to Value of MaxHistoryLength must be greater than 1..</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string MaxHistoryLimit {
		get {
			// The limit is stated only in the message text. Changing the wording here does not
			// change any check that raises it.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Value of MaxHistoryLength must be greater than 1.");
		}
	}
	/// <summary>Gets a localized string similar to Value of the MaxVisitedDocuments must be greater than 1..</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string MaxVisitedLimit {
		get {
			// As with MaxHistoryLimit, the number appears only in the message.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Value of the MaxVisitedDocuments must be greater than 1.");
		}
	}
}
/// <summary>
/// Tooltip texts for toolbar actions. Several share wording with the context menu texts but have
/// their own keys.
/// </summary>
public static class PreviewAction {
	/// <summary>Gets a localized string similar to Open File.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipFileOpen {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Open File");
		}
	}
	/// <summary>Gets a localized string similar to Save File.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipFileSave {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Save File");
		}
	}
	/// <summary>Gets a localized string similar to Page Setup.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipPageSetup {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Page Setup");
		}
	}
	/// <summary>Gets a localized string similar to Print.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipPrint {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Print");
		}
	}
	/// <summary>Gets a localized string similar to Reflow.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipReflow {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Reflow");
		}
	}
	/// <summary>Gets a localized string similar to Single Page View.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipViewSinglePage {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Single Page View");
		}
	}
	/// <summary>Gets a localized string similar to Continuous View.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipViewContinuous {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Continuous View");
		}
	}
	/// <summary>Gets a localized string similar to Pages Facing View.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipViewFacing {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Pages Facing View");
		}
	}
	/// <summary>Gets a localized string similar to Pages Facing Continuous View.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipViewFacingContinuous {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Pages Facing Continuous View");
		}
	}
	/// <summary>Gets a localized string similar to Go To First Page.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipGoToFirstPage {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Go To First Page");
		}
	}
	/// <summary>Gets a localized string similar to Go To Previous Page.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipGoToPrevPage {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Go To Previous Page");
		}
	}
	/// <summary>Gets a localized string similar to Go To Next Page.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipGoToNextPage {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Go To Next Page");
		}
	}
	/// <summary>Gets a localized string similar to Go To Last Page.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipGotoLastPage {
		get {
			// The property name spells "Goto" with a lowercase t, unlike its siblings. The key
			// follows the name as written, so a renamed property would stop matching any stored
			// translation.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Go To Last Page");
		}
	}
	/// <summary>Gets a localized string similar to Next View.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipHistoryNext {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Next View");
		}
	}
	/// <summary>Gets a localized string similar to Previous View.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipHistoryPrev {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Previous View");
		}
	}
	/// <summary>Gets a localized string similar to Page Number.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipPageNo {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Page Number");
		}
	}
	/// <summary>Gets a localized string similar to Page Count.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipPageCount {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Page Count");
		}
	}
	/// <summary>Gets a localized string similar to Zoom In.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipZoomIn {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Zoom In");
		}
	}
	/// <summary>Gets a localized string similar to Zoom Out.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipZoomOut {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Zoom Out");
		}
	}
	/// <summary>Gets a localized string similar to Zoom Factor.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipZoomFactor {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Zoom Factor");
		}
	}
	/// <summary>Gets a localized string similar to Zoom In Tool.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipToolZoomIn {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Zoom In Tool");
		}
	}
	/// <summary>Gets a localized string similar to Zoom Out Tool.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipToolZoomOut {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Zoom Out Tool");
		}
	}
	/// <summary>Gets a localized string similar to Hand Tool.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipToolHand {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Hand Tool");
		}
	}
	/// <summary>Gets a localized string similar to Text Select Tool.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipToolTextSelect {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Text Select Tool");
		}
	}
	/// <summary>Gets a localized string similar to Find Text.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipFind {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Find Text");
		}
	}
	/// <summary>Gets a localized string similar to Navigation Pane.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipNavigationPane {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Navigation Pane");
		}
	}
	/// <summary>Gets a localized string similar to Print Layout.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipPrintLayout {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Print Layout");
		}
	}
	/// <summary>Gets a localized string similar to Report Parameters.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipParameters {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Report Parameters");
		}
	}
	/// <summary>Gets a localized string similar to Stop.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipStop {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Stop");
		}
	}
	/// <summary>Gets a localized string similar to Search Next.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipSearchNext {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Search Next");
		}
	}
	/// <summary>Gets a localized string similar to Search Previous.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipSearchPrevious {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Search Previous");
		}
	}
	/// <summary>Gets a localized string similar to Search with case sensitivity.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipMatchCase {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Search with case sensitivity");
		}
	}
	/// <summary>Gets a localized string similar to Match whole word only.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipMatchWholeWord {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Match whole word only");
		}
	}
	/// <summary>Gets a localized string similar to Close.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ToolTipCloseSearch {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Close");
		}
	}
}
/// <summary>
/// A WinForms FileDialog filter is a list of "description|pattern" pairs joined by '|'. A
/// translation may change only the description halves. Every pattern, and the even number of
/// '|'-separated parts, must stay, or the dialog rejects the filter.
/// </summary>
public static class PreviewFileActions {
	/// <summary>Gets a localized string similar to All C1 Documents (*.c1dx;*.c1d;*.c1db;*.c1mdx)|*.c1dx;*.c1d;*.c1db;*.c1mdx|C1 Open XML Documents (*.c1dx)|*.c1dx|C1 Documents (*.c1d)|*.c1d|C1 Binary Documents (*.c1db)|*.c1db|C1 Open XML Multi Documents (*.c1mdx)|*.c1mdx|All Files (*.*)|*.*.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string C1dFileFilter {
		get {
			// Each pattern half may hold several masks separated by ';', as in the first pair. The
			// last pair, *.*, lets any file be chosen.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "All C1 Documents (*.c1dx;*.c1d;*.c1db;*.c1mdx)|*.c1dx;*.c1d;*.c1db;*.c1mdx|C1 Open XML Documents (*.c1dx)|*.c1dx|C1 Documents (*.c1d)|*.c1d|C1 Binary Documents (*.c1db)|*.c1db|C1 Open XML Multi Documents (*.c1mdx)|*.c1mdx|All Files (*.*)|*.*");
		}
	}
}
/// <summary>
/// Texts used by the preview pane itself. The nested ContextMenu class gives its items keys
/// separate from the similarly worded toolbar tooltips.
/// </summary>
public static class PreviewPane {
	/// <summary>Gets a localized string similar to FenleVelPane is busy..</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string PaneIsBusy {
		get {
			// The control's class name is part of the default text. A translation would normally
			// leave it untranslated.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "FenleVelPane is busy.");
		}
	}
	/// <summary>Gets a localized string similar to SaveVisitedDocument event is not defined..</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string SaveVisitedDocEventNotDefined {
		get {
			// SaveVisitedDocument is an event name written into the message. A translation should
			// keep the identifier as it is.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "SaveVisitedDocument event is not defined.");
		}
	}
	/// <summary>Gets a localized string similar to LoadVisitedDocument event is not defined..</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string LoadVisitedDocEventNotDefined {
		get {
			// LoadVisitedDocument is an event name inside the message, as with
			// SaveVisitedDocEventNotDefined.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "LoadVisitedDocument event is not defined.");
		}
	}
	/// <summary>Gets a localized string similar to Page {0} of {1}.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ScrollPageOfPagesFmt {
		get {
			// Two arguments: {0} is the current page and {1} the page total, so 3 and 10 give
			// "Page 3 of 10". A language with a different word order may swap the slots but must
			// keep both indexes.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Page {0} of {1}");
		}
	}
	/// <summary>
	/// Menu item captions. The nesting puts these keys under PreviewPane.ContextMenu, so moving a
	/// property out of this class changes its key.
	/// </summary>
	public static class ContextMenu {
		/// <summary>Gets a localized string similar to Select Tool.</summary>
		[C1.Win.Localization.EndUserLocalizeOptions]
		public static string SelectTool {
			get {
				return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Select Tool");
			}
		}
		/// <summary>Gets a localized string similar to Hand Tool.</summary>
		[C1.Win.Localization.EndUserLocalizeOptions]
		public static string HandTool {
			get {
				// Same default as PreviewAction.ToolTipToolHand. This separate key lets the menu
				// and the tooltip be worded differently.
				return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Hand Tool");
			}
		}
		/// <summary>Gets a localized string similar to Zoom Tool.</summary>
		[C1.Win.Localization.EndUserLocalizeOptions]
		public static string ZoomTool {
			get {
				return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Zoom Tool");
			}
		}
		/// <summary>Gets a localized string similar to Copy.</summary>
		[C1.Win.Localization.EndUserLocalizeOptions]
		public static string Copy {
			get {
				return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Copy");
			}
		}
		/// <summary>Gets a localized string similar to Select All.</summary>
		[C1.Win.Localization.EndUserLocalizeOptions]
		public static string SelectAll {
			get {
				return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Select All");
			}
		}
		/// <summary>Gets a localized string similar to Deselect All.</summary>
		[C1.Win.Localization.EndUserLocalizeOptions]
		public static string DeselectAll {
			get {
				return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Deselect All");
			}
		}
		/// <summary>Gets a localized string similar to Print...</summary>
		[C1.Win.Localization.EndUserLocalizeOptions]
		public static string Print {
			get {
				// The trailing ellipsis follows the usual menu convention for an item that opens a
				// dialog. Translations typically keep it.
				return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Print...");
			}
		}
		/// <summary>Gets a localized string similar to Find...</summary>
		[C1.Win.Localization.EndUserLocalizeOptions]
		public static string Find {
			get {
				// Trailing ellipsis as with Print.
				return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Find...");
			}
		}
		/// <summary>Gets a localized string similar to Zoom In.</summary>
		[C1.Win.Localization.EndUserLocalizeOptions]
		public static string ZoomIn {
			get {
				return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Zoom In");
			}
		}
		/// <summary>Gets a localized string similar to Zoom Out.</summary>
		[C1.Win.Localization.EndUserLocalizeOptions]
		public static string ZoomOut {
			get {
				return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Zoom Out");
			}
		}
	}
}
/// <summary>
/// Texts for the print preview control, including descriptions shown for item and toolbar
/// visibility.
/// </summary>
public static class PrintPreviewControl {
	/// <summary>Gets a localized string similar to Pages.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ThumbnailViewCaption {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Pages");
		}
	}
	/// <summary>Gets a localized string similar to Outline.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string OutlineViewCaption {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Outline");
		}
	}
	/// <summary>Gets a localized string similar to Unknown ToolStrip Item..</summary>
	public static string UnknownToolStripItem {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Unknown ToolStrip Item.");
		}
	}
	/// <summary>Gets a localized string similar to Determines whether the item is visible or hidden..</summary>
	public static string DescriptionItemVisible {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Determines whether the item is visible or hidden.");
		}
	}
	/// <summary>Gets a localized string similar to Determines whether the toolbar is visible or hidden..</summary>
	public static string DescriptionToolbarVisible {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Determines whether the toolbar is visible or hidden.");
		}
	}
}
/// <summary>
/// Margin tooltips come in Horz, Vert and All variants, each with a hide and a show form. Keeping
/// the pairs worded alike lets the UI swap between them.
/// </summary>
public static class PreviewPaneToolTips {
	/// <summary>Gets a localized string similar to Hide top/bottom margins and headers.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string HideMarginsHorz {
		get {
			// "Horz" refers to the top and bottom margins, which also cover headers. "Vert" refers
			// to the left and right margins.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Hide top/bottom margins and headers");
		}
	}
	/// <summary>Gets a localized string similar to Hide left/right margins.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string HideMarginsVert {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Hide left/right margins");
		}
	}
	/// <summary>Gets a localized string similar to Hide all margins.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string HideMarginsAll {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Hide all margins");
		}
	}
	/// <summary>Gets a localized string similar to Show top/bottom margins and headers.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ShowMarginsHorz {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Show top/bottom margins and headers");
		}
	}
	/// <summary>Gets a localized string similar to Show left/right margins.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ShowMarginsVert {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Show left/right margins");
		}
	}
	/// <summary>Gets a localized string similar to Show all margins.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ShowMarginsAll {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Show all margins");
		}
	}
	/// <summary>Gets a localized string similar to Double-click to hide top/bottom margins and headers.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string DoubleClickToHideMarginsHorz {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Double-click to hide top/bottom margins and headers");
		}
	}
	/// <summary>Gets a localized string similar to Double-click to hide left/right margins.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string DoubleClickToHideMarginsVert {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Double-click to hide left/right margins");
		}
	}
	/// <summary>Gets a localized string similar to Double-click to hide all margins.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string DoubleClickToHideMarginsAll {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Double-click to hide all margins");
		}
	}
	/// <summary>Gets a localized string similar to Double-click to show top/bottom margins and headers.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string DoubleClickToShowMarginsHorz {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Double-click to show top/bottom margins and headers");
		}
	}
	/// <summary>Gets a localized string similar to Double-click to show left/right margins.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string DoubleClickToShowMarginsVert {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Double-click to show left/right margins");
		}
	}
	/// <summary>Gets a localized string similar to Double-click to show all margins.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string DoubleClickToShowMarginsAll {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Double-click to show all margins");
		}
	}
	/// <summary>Gets a localized string similar to Resize top margin.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ResizeMarginTop {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Resize top margin");
		}
	}
	/// <summary>Gets a localized string similar to Resize bottom margin.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ResizeMarginBottom {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Resize bottom margin");
		}
	}
	/// <summary>Gets a localized string similar to Resize left margin.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ResizeMarginLeft {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Resize left margin");
		}
	}
	/// <summary>Gets a localized string similar to Resize right margin.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ResizeMarginRight {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Resize right margin");
		}
	}
}
/// <summary>
/// Message box captions and message formats.
/// </summary>
public static class ShowMessage {
	/// <summary>Gets a localized string similar to Error.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ErrorCaption {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Error");
		}
	}
	/// <summary>Gets a localized string similar to Warning.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string WarningCaption {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Warning");
		}
	}
	/// <summary>Gets a localized string similar to Message.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string MessageCaption {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Message");
		}
	}
	/// <summary>Gets a localized string similar to Critical Error.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string CriticalCaption {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Critical Error");
		}
	}
	/// <summary>Gets a localized string similar to {0}.</summary>
	public static string ExceptionFmt {
		get {
			// The default passes the exception text through unchanged. An override can wrap it but
			// must keep {0}.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "{0}");
		}
	}
	/// <summary>Gets a localized string similar to {0} ({1}).</summary>
	public static string ExceptionInnerExceptionFmt {
		get {
			// {0} is the outer message and {1} the inner one, so "A" and "B" give "A (B)".
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "{0} ({1})");
		}
	}
	/// <summary>Gets a localized string similar to Cannot open specified file..</summary>
	public static string CannotOpenFile {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Cannot open specified file.");
		}
	}
}
public static class TextSearch {
	/// <summary>Gets a localized string similar to Searching....</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string Searching {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Searching...");
		}
	}
	/// <summary>Gets a localized string similar to {0} instances found..</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string InstancesFoundFmt {
		get {
			// The count fills {0}, so 5 gives "5 instances found.". The zero case uses
			// NoInstancesFound instead of this text.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "{0} instances found.");
		}
	}
	/// <summary>Gets a localized string similar to No instances found..</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string NoInstancesFound {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "No instances found.");
		}
	}
}
public static class Thumbnails {
	/// <summary>Gets a localized string similar to Page {0}.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string PageFmt {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Page {0}");
		}
	}
	/// <summary>Gets a localized string similar to Page ?.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string UnknownPage {
		get {
			// The question mark is literal text shown when a page number is not known.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Page ?");
		}
	}
}
public static class ToolsIntegrator {
	/// <summary>Gets a localized string similar to {0:##.#%}.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ZoomPercentItemFmt {
		get {
			// Uses the same percent format as History.Zoom: 0.5 shows as "50%" and 1.333 as
			// "133.3%". ZoomPercentTextFmt has an identical default but its own key, so list items
			// and the text box can be formatted differently.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "{0:##.#%}");
		}
	}
	/// <summary>Gets a localized string similar to {0:##.#%}.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ZoomPercentTextFmt {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "{0:##.#%}");
		}
	}
	/// <summary>Gets a localized string similar to Page.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string LabelPage {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Page");
		}
	}
	/// <summary>Gets a localized string similar to of {0}.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string OfPagesFmt {
		get {
			// Only the "of N" half of a page counter. LabelPage supplies the word placed before
			// the page number box, so a translation must read correctly when split in two.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "of {0}");
		}
	}
	/// <summary>Gets a localized string similar to Actual size.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ZoomItemActualSize {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Actual size");
		}
	}
	/// <summary>Gets a localized string similar to Page width.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ZoomItemPageWidth {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Page width");
		}
	}
	/// <summary>Gets a localized string similar to Text width.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ZoomItemTextWidth {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Text width");
		}
	}
	/// <summary>Gets a localized string similar to Whole page.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string ZoomItemWholePage {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Whole page");
		}
	}
	/// <summary>Gets a localized string similar to Find:.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string LabelFind {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Find:");
		}
	}
	/// <summary>Gets a localized string similar to Match Case.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string LabelMatchCase {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Match Case");
		}
	}
	/// <summary>Gets a localized string similar to Whole Word.</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string LabelMatchWholeWord {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Whole Word");
		}
	}
	/// <summary>Gets a localized string similar to No matches found..</summary>
	[C1.Win.Localization.EndUserLocalizeOptions]
	public static string NoMatchesFoundText {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "No matches found.");
		}
	}
}
public static class VNext {
	/// <summary>Gets a localized string similar to Can not check parameter values, exception occurs during server request:
	///
	///{0}..</summary>
	public static string CheckParametersError {
		get {
			// The default contains two CRLF pairs, leaving a blank line before the server's
			// exception text in {0}. A translation needs to keep the escapes for the layout to
			// stay the same.
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Can not check parameter values, exception occurs during server request:\r\n\r\n{0}.");
		}
	}
	/// <summary>Gets a localized string similar to Invalid values specified for some parameters..</summary>
	public static string InvalidParameters {
		get {
			return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid values specified for some parameters.");
		}
	}
}
}
}
