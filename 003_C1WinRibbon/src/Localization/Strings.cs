using System.Resources;
using System.Globalization;

namespace C1.Win.Ribbon.Localization
{
	///<summary>
	/// Provides access to all localizable strings.
	///</summary>
	public static class Strings
	{
		/// <summary>
		/// There is no initializer here, so this holds null until a caller assigns it through the
		/// ResourceManager setter. It is static, so a single assignment affects every user of these
		/// strings in the process.
		/// </summary>
		static ResourceManager/*!*/ s_ResourceManager;

		/// <summary>
		/// Gets or sets the resource manager to be used in this assembly.
		/// </summary>
		public static ResourceManager ResourceManager {
			get { return s_ResourceManager; }
			// The new value is stored without any check or synchronization. Assigning null is
			// accepted and simply replaces the earlier manager.
			set { s_ResourceManager = value; }
		}

		/// <summary>
		/// Gets the culture info of the strings for this assembly.
		/// </summary>
		public static CultureInfo UICulture {
			// This is read on every lookup and never cached, so a change to the thread's
			// CurrentUICulture affects the very next property read. Because it is per-thread, two
			// threads with different UI cultures can get different texts from the same property.
			get { return System.Globalization.CultureInfo.CurrentUICulture; }
		}

		/// <summary>
		/// This groups the calendar navigation texts. Each public property goes through Item, and
		/// the EndUserLocalizeOptions attribute marks the texts as localizable by end users, with
		/// the English defaults taken from the table.
		/// </summary>
		public static class Calendar
		{
			static System.Collections.Hashtable _strings;

			static Calendar() {
				// The static constructor runs once, before the first access to any member of
				// Calendar, and this table is never written after that, so later callers only read
				// it. Hashtable.Add throws on a duplicate key. A repeated key in this list
				// therefore makes the type initializer fail, and every later access to any
				// Calendar property then throws a TypeInitializationException instead of returning
				// text.
				_strings = new System.Collections.Hashtable();
				_strings.Add("NextMonth", "Next Month");
				_strings.Add("NextYear", "Next Year");
				_strings.Add("PreviousMonth", "Previous Month");
				_strings.Add("PreviousYear", "Previous Year");
				// The {0} placeholder is filled by the caller through string.Format. For example,
				// formatting with the text "3/4" gives "Today: 3/4". An override for another
				// culture must keep exactly one argument slot: a placeholder such as {1} with only
				// one argument throws a FormatException at format time.
				_strings.Add("Today", "Today: {0}");
			}

			static string Item(string key) {
				// The key sent to the manager is the nested class name, a dot and the table key,
				// for example "Calendar.NextMonth". Renaming either the class prefix here or a
				// table key changes the key under which end users' per-culture overrides are
				// stored, so existing overrides stop matching. The English default comes from the
				// table. A key that was never added makes the Hashtable indexer return null, so
				// the manager receives a null default and no exception is thrown here.
				return C1.Win.Localization.StringsManager.GetCustomString(typeof(Strings), "Calendar." + key, (string)_strings[key], Strings.UICulture);
			}

			/// <summary>
			/// Looks up a localized string similar to Next Month.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ NextMonth  {
				// The string literal must equal both the table key added in the static constructor
				// and this property's name. A mismatch silently yields a null default rather than
				// failing at compile time.
				get { return Strings.Calendar.Item("NextMonth"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Next Year.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ NextYear  {
				get { return Strings.Calendar.Item("NextYear"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Previous Month.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ PreviousMonth  {
				get { return Strings.Calendar.Item("PreviousMonth"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Previous Year.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ PreviousYear  {
				get { return Strings.Calendar.Item("PreviousYear"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Today: {0}.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Today  {
				get { return Strings.Calendar.Item("Today"); }
			}
		}
		/// <summary>
		/// These texts carry no EndUserLocalizeOptions attribute and are looked up by their getter
		/// through StringsManager.GetString instead of through a key table. Most of them are
		/// collection-editor titles and error message formats.
		/// </summary>
		public static class MiscStrings
		{

            /// <summary>
			/// Looks up a localized string similar to BackstageView LeftPaneItems Collection Editor.
			/// </summary>

			public static string/*!*/ BackstageViewLeftCE {
				// Unlike the table-based classes, these texts are identified by the executing
				// getter that GetCurrentMethod returns, here get_BackstageViewLeftCE, and not by
				// an explicit string key. Renaming a property therefore changes its lookup
				// identity, and the English text in the second argument is the fallback default.
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "BackstageView LeftPaneItems Collection Editor"); }
			}

			/// <summary>
			/// Looks up a localized string similar to BackstageView LeftBottomPaneItems Collection Editor.
			/// </summary>

			public static string/*!*/ BackstageViewLeftBottomCE {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "BackstageView LeftBottomPaneItems Collection Editor"); }
			}

            /// <summary>
			/// Looks up a localized string similar to RibbonApplicationMenu BottomPaneItems Collection Editor.
			/// </summary>

			public static string/*!*/ AppMenuBottomCE {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "RibbonApplicationMenu BottomPaneItems Collection Editor"); }
			}

			/// <summary>
			/// Looks up a localized string similar to RibbonApplicationMenu LeftPaneItems Collection Editor.
			/// </summary>

			public static string/*!*/ AppMenuLeftCE {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "RibbonApplicationMenu LeftPaneItems Collection Editor"); }
			}

			/// <summary>
			/// Looks up a localized string similar to RibbonApplicationMenu RightPaneItems Collection Editor.
			/// </summary>

			public static string/*!*/ AppMenuRightCE {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "RibbonApplicationMenu RightPaneItems Collection Editor"); }
			}

			/// <summary>
			/// Looks up a localized string similar to RibbonComboBox Items Collection Editor.
			/// </summary>

			public static string/*!*/ ComboBoxItemsCE {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "RibbonComboBox Items Collection Editor"); }
			}

			/// <summary>
			/// Looks up a localized string similar to RibbonComboBox Menu Items Collection Editor.
			/// </summary>

			public static string/*!*/ ComboBoxMenuCE {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "RibbonComboBox Menu Items Collection Editor"); }
			}

			/// <summary>
			/// Looks up a localized string similar to RibbonConfigToolBar Items Collection Editor.
			/// </summary>

			public static string/*!*/ ConfigToolBarItemsCE {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "RibbonConfigToolBar Items Collection Editor"); }
			}

			/// <summary>
			/// Looks up a localized string similar to RibbonFontComboBox Menu Items Collection Editor.
			/// </summary>

			public static string/*!*/ FontComboBoxMenuCE {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "RibbonFontComboBox Menu Items Collection Editor"); }
			}

			/// <summary>
			/// Looks up a localized string similar to RibbonGallery Items Collection Editor.
			/// </summary>

			public static string/*!*/ GalleryItemsCE {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "RibbonGallery Items Collection Editor"); }
			}

			/// <summary>
			/// Looks up a localized string similar to RibbonGallery Menu Items Collection Editor.
			/// </summary>

			public static string/*!*/ GalleryMenuCE {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "RibbonGallery Menu Items Collection Editor"); }
			}

			/// <summary>
			/// Looks up a localized string similar to RibbonGroup Items Collection Editor.
			/// </summary>

			public static string/*!*/ GroupItemsCE {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "RibbonGroup Items Collection Editor"); }
			}

			/// <summary>
			/// Looks up a localized string similar to RibbonListItem Items Collection Editor.
			/// </summary>

			public static string/*!*/ ListItemItemsCE {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "RibbonListItem Items Collection Editor"); }
			}

			/// <summary>
			/// Looks up a localized string similar to RibbonMenu Items Collection Editor.
			/// </summary>

			public static string/*!*/ MenuItemsCE {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "RibbonMenu Items Collection Editor"); }
			}

			/// <summary>
			/// Looks up a localized string similar to RibbonSplitButton Items Collection Editor.
			/// </summary>

			public static string/*!*/ SplitButtonItemsCE {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "RibbonSplitButton Items Collection Editor"); }
			}

			/// <summary>
			/// Looks up a localized string similar to RibbonToggleGroup Items Collection Editor.
			/// </summary>

			public static string/*!*/ ToggleGroupItemsCE {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "RibbonToggleGroup Items Collection Editor"); }
			}

			/// <summary>
			/// Looks up a localized string similar to RibbonToolBar Items Collection Editor.
			/// </summary>

			public static string/*!*/ ToolBarItemsCE {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "RibbonToolBar Items Collection Editor"); }
			}

			/// <summary>
			/// Looks up a localized string similar to RibbonTopToolBar Items Collection Editor.
			/// </summary>

			public static string/*!*/ TopToolBarItemsCE {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "RibbonTopToolBar Items Collection Editor"); }
			}

			/// <summary>
			/// Looks up a localized string similar to RibbonBottomToolBar Items Collection Editor.
			/// </summary>

			public static string/*!*/ BottomToolBarItemsCE {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "RibbonBottomToolBar Items Collection Editor"); }
			}

			/// <summary>
			/// Looks up a localized string similar to '{0}' is not valid for '{1}'. It must be greater than or equal to {2}..
			/// </summary>

			public static string/*!*/ MustBeGreaterOrEqual {
				// The three placeholders are the offered value, the property name and the lower
				// bound. For example, formatting with "-1", "Width" and 0 gives "'-1' is not valid
				// for 'Width'. It must be greater than or equal to 0." Overrides may reorder the
				// placeholders but must not add an index above {2}, or formatting throws.
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "'{0}' is not valid for '{1}'. It must be greater than or equal to {2}."); }
			}

			/// <summary>
			/// Looks up a localized string similar to '{0}' is not valid for '{1}'. It must be less than or equal to {2}..
			/// </summary>

			public static string/*!*/ MustBeLessOrEqual {
				// This is the upper-bound counterpart of MustBeGreaterOrEqual and uses the same
				// three argument slots. For example, formatting with "120", "Percent" and 100
				// gives "'120' is not valid for 'Percent'. It must be less than or equal to 100."
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "'{0}' is not valid for '{1}'. It must be less than or equal to {2}."); }
			}

			/// <summary>
			/// Looks up a localized string similar to (default).
			/// </summary>

			public static string/*!*/ PaDefault {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "(default)"); }
			}

			/// <summary>
			/// Looks up a localized string similar to --- (separator) ---.
			/// </summary>

			public static string/*!*/ Separator {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "--- (separator) ---"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Button.
			/// </summary>

			public static string/*!*/ Button {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Button"); }
			}

			/// <summary>
			/// Looks up a localized string similar to C1StatusBar LeftPaneItems Collection Editor.
			/// </summary>

			public static string/*!*/ SbLeftPaneItemsCE {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "C1StatusBar LeftPaneItems Collection Editor"); }
			}

			/// <summary>
			/// Looks up a localized string similar to C1StatusBar RightPaneItems Collection Editor.
			/// </summary>

			public static string/*!*/ SbRightPaneItemsCE {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "C1StatusBar RightPaneItems Collection Editor"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Cannot find RibbonGalleryItem '{0}'..
			/// </summary>

			public static string/*!*/ GalleryItemNotFound {
				// {0} receives the name of the gallery item that was looked for. The closing
				// period follows the quote mark in the default text.
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Cannot find RibbonGalleryItem '{0}'."); }
			}

			/// <summary>
			/// Looks up a localized string similar to Cannot find RibbonItem '{0}'..
			/// </summary>

			public static string/*!*/ RibbonItemNotFound {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Cannot find RibbonItem '{0}'."); }
			}

			/// <summary>
			/// Looks up a localized string similar to Check Box.
			/// </summary>

			public static string/*!*/ CheckBox {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Check Box"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Combo Box.
			/// </summary>

			public static string/*!*/ ComboBox {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Combo Box"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Date Picker.
			/// </summary>

			public static string/*!*/ DatePicker {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Date Picker"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Gallery.
			/// </summary>

			public static string/*!*/ Gallery {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Gallery"); }
			}

			/// <summary>
			/// Looks up a localized string similar to All.
			/// </summary>

			public static string/*!*/ GalleryFilterAll {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "All"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Gallery Item.
			/// </summary>

			public static string/*!*/ GalleryItem {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Gallery Item"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Group.
			/// </summary>

			public static string/*!*/ Group {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Group"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Group does not derive from 'RibbonGroup'..
			/// </summary>

			public static string/*!*/ GroupNotDeriveFromRibbonGroup {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Group does not derive from 'RibbonGroup'."); }
			}

			/// <summary>
			/// Looks up a localized string similar to Label.
			/// </summary>

			public static string/*!*/ Label {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Label"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Menu.
			/// </summary>

			public static string/*!*/ Menu {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Menu"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Numeric Box.
			/// </summary>

			public static string/*!*/ NumericBox {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Numeric Box"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Split Button.
			/// </summary>

			public static string/*!*/ SplitButton {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Split Button"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Tab.
			/// </summary>

			public static string/*!*/ Tab {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Tab"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Tab does not derive from 'RibbonTab'..
			/// </summary>

			public static string/*!*/ TabNotDeriveFromRibbonTab {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Tab does not derive from 'RibbonTab'."); }
			}

			/// <summary>
			/// Looks up a localized string similar to Tab Group.
			/// </summary>

			public static string/*!*/ TabGroup {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Tab Group"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Text Box.
			/// </summary>

			public static string/*!*/ TextBox {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Text Box"); }
			}

			/// <summary>
			/// Looks up a localized string similar to The ApplicationMenu has already been assigned..
			/// </summary>

			public static string/*!*/ ApplicationMenuAlreadyAssigned {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "The ApplicationMenu has already been assigned."); }
			}

			/// <summary>
			/// Looks up a localized string similar to The ConfigToolBar has already been assigned..
			/// </summary>

			public static string/*!*/ ConfigToolBarAlreadyAssigned {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "The ConfigToolBar has already been assigned."); }
			}

			/// <summary>
			/// Looks up a localized string similar to The TopToolBar has already been assigned..
			/// </summary>

			public static string/*!*/ TopToolBarAlreadyAssigned {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "The TopToolBar has already been assigned."); }
			}

			/// <summary>
			/// Looks up a localized string similar to The BottomToolBar has already been assigned..
			/// </summary>

			public static string/*!*/ BottomToolBarAlreadyAssigned {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "The BottomToolBar has already been assigned."); }
			}

			/// <summary>
			/// Looks up a localized string similar to The QAT has already been assigned..
			/// </summary>

			public static string/*!*/ QatAlreadyAssigned {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "The QAT has already been assigned."); }
			}

			/// <summary>
			/// Looks up a localized string similar to The value assigned to the {0} property must be positive..
			/// </summary>

			public static string/*!*/ ValueMustBePositive {
				// {0} is the property name. For example, formatting with "MaxWidth" gives "The
				// value assigned to the {0} property must be positive." with {0} replaced by
				// MaxWidth.
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "The value assigned to the {0} property must be positive."); }
			}

			/// <summary>
			/// Looks up a localized string similar to The value of the RibbonComboBox.SelectedIndex property is out of range..
			/// </summary>

			public static string/*!*/ IndexOutOfRange {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "The value of the RibbonComboBox.SelectedIndex property is out of range."); }
			}

			/// <summary>
			/// Looks up a localized string similar to These keys cannot be used as a shortcut: {0}..
			/// </summary>

			public static string/*!*/ KeysNotShortcut {
				// {0} receives the rejected key combination as text. For example, formatting with
				// "Ctrl+Alt" gives "These keys cannot be used as a shortcut: Ctrl+Alt.".
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "These keys cannot be used as a shortcut: {0}."); }
			}

			/// <summary>
			/// Looks up a localized string similar to This collection can't contain items of the type:
			///{0}..
			/// </summary>

			public static string/*!*/ CollectionCantContainType {
				// The \n makes the type name appear on a second line of the message. For example,
				// formatting with "RibbonTab" gives "This collection can't contain items of the
				// type:" followed by a line break and "RibbonTab.".
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "This collection can't contain items of the type:\n{0}."); }
			}

			/// <summary>
			/// Looks up a localized string similar to Time Picker.
			/// </summary>

			public static string/*!*/ TimePicker {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Time Picker"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Toggle Button.
			/// </summary>

			public static string/*!*/ ToggleButton {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Toggle Button"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Unknown Ribbon item type: '{0}' (case-sensitive...).
			/// </summary>

			public static string/*!*/ UnknownItemType {
				// {0} is the type name as given. The text itself tells the user that the type name
				// is compared case-sensitively.
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Unknown Ribbon item type: '{0}' (case-sensitive...)"); }
			}
		}
		/// <summary>
		/// This groups the Quick Access Toolbar and ribbon customization menu texts. The defaults
		/// include &amp; access-key markers that Windows Forms renders as underlined letters.
		/// </summary>
		public static class RibbonCustomization
		{
			static System.Collections.Hashtable _strings;

			static RibbonCustomization() {
				// Filled once by the static constructor and only read afterwards. A duplicate key
				// in these Add calls throws, which makes every RibbonCustomization property
				// unusable for the rest of the process, not just the duplicated one.
				_strings = new System.Collections.Hashtable();
				// In Windows Forms menu text, the character after & is drawn underlined and acts
				// as the access key, so this entry responds to A. To show a literal ampersand, an
				// override must write &&.
				_strings.Add("AddToQat", "&Add to Quick Access Toolbar");
				_strings.Add("CustomizeQat", "Customize Quick Access Toolbar");
				// The & sits before the n, so this entry's access key is N. That keeps it apart
				// from the A, R and S keys used by the other customization entries.
				_strings.Add("MinimizeRibbon", "Mi&nimize the Ribbon");
				_strings.Add("MoreControls", "More Controls");
				_strings.Add("RemoveFromQat", "&Remove from Quick Access Toolbar");
				// ShowAboveRibbon, ShowBelowRibbon and the two ShowQat entries all use S as their
				// access key. If two of them appear in the same menu, pressing S moves between
				// them instead of choosing one directly.
				_strings.Add("ShowAboveRibbon", "&Show Above the Ribbon");
				_strings.Add("ShowBelowRibbon", "&Show Below the Ribbon");
				_strings.Add("ShowQatAboveRibbon", "&Show Quick Access Toolbar Above the Ribbon");
				_strings.Add("ShowQatBelowRibbon", "&Show Quick Access Toolbar Below the Ribbon");
			}

			static string Item(string key) {
				// The key becomes "RibbonCustomization." plus the table key, for example
				// "RibbonCustomization.AddToQat". A key missing from the table yields a null
				// default, because the Hashtable indexer returns null and does not throw.
				return C1.Win.Localization.StringsManager.GetCustomString(typeof(Strings), "RibbonCustomization." + key, (string)_strings[key], Strings.UICulture);
			}

			/// <summary>
			/// Looks up a localized string similar to &amp;Add to Quick Access Toolbar.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ AddToQat  {
				// The literal here must match the key added to the table above, or the default
				// text passed to the manager is null.
				get { return Strings.RibbonCustomization.Item("AddToQat"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Customize Quick Access Toolbar.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ CustomizeQat  {
				get { return Strings.RibbonCustomization.Item("CustomizeQat"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Mi&amp;nimize the Ribbon.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ MinimizeRibbon  {
				get { return Strings.RibbonCustomization.Item("MinimizeRibbon"); }
			}

			/// <summary>
			/// Looks up a localized string similar to More Controls.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ MoreControls  {
				get { return Strings.RibbonCustomization.Item("MoreControls"); }
			}

			/// <summary>
			/// Looks up a localized string similar to &amp;Remove from Quick Access Toolbar.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ RemoveFromQat  {
				get { return Strings.RibbonCustomization.Item("RemoveFromQat"); }
			}

			/// <summary>
			/// Looks up a localized string similar to &amp;Show Above the Ribbon.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ ShowAboveRibbon  {
				get { return Strings.RibbonCustomization.Item("ShowAboveRibbon"); }
			}

			/// <summary>
			/// Looks up a localized string similar to &amp;Show Below the Ribbon.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ ShowBelowRibbon  {
				get { return Strings.RibbonCustomization.Item("ShowBelowRibbon"); }
			}

			/// <summary>
			/// Looks up a localized string similar to &amp;Show Quick Access Toolbar Above the Ribbon.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ ShowQatAboveRibbon  {
				get { return Strings.RibbonCustomization.Item("ShowQatAboveRibbon"); }
			}

			/// <summary>
			/// Looks up a localized string similar to &amp;Show Quick Access Toolbar Below the Ribbon.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ ShowQatBelowRibbon  {
				get { return Strings.RibbonCustomization.Item("ShowQatBelowRibbon"); }
			}
		}
		/// <summary>
		/// This groups the window caption button tooltip texts, with defaults taken from the table
		/// built by the static constructor.
		/// </summary>
		public static class WindowButtons
		{
			static System.Collections.Hashtable _strings;

			static WindowButtons() {
				// Filled once by the static constructor and only read afterwards. Hashtable.Add
				// rejects duplicate keys, and the resulting exception turns into a
				// TypeInitializationException on every later access to WindowButtons.
				_strings = new System.Collections.Hashtable();
				_strings.Add("Close", "Close");
				_strings.Add("CloseWindow", "Close Window");
				_strings.Add("Help", "Help");
				_strings.Add("Maximize", "Maximize");
				_strings.Add("Minimize", "Minimize");
				_strings.Add("MinimizeWindow", "Minimize Window");
				_strings.Add("RestoreDown", "Restore Down");
				_strings.Add("RestoreUp", "Restore Up");
				_strings.Add("RestoreWindow", "Restore Window");
			}

			static string Item(string key) {
				// The key becomes "WindowButtons." plus the table key, for example
				// "WindowButtons.RestoreDown". An unknown key passes a null default to the
				// manager, because the Hashtable indexer returns null and does not throw.
				return C1.Win.Localization.StringsManager.GetCustomString(typeof(Strings), "WindowButtons." + key, (string)_strings[key], Strings.UICulture);
			}

			/// <summary>
			/// Looks up a localized string similar to Close.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Close  {
				// The literal here must match the key added to the table above, or the default
				// text passed to the manager is null.
				get { return Strings.WindowButtons.Item("Close"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Close Window.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ CloseWindow  {
				get { return Strings.WindowButtons.Item("CloseWindow"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Help.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Help  {
				get { return Strings.WindowButtons.Item("Help"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Maximize.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Maximize  {
				get { return Strings.WindowButtons.Item("Maximize"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Minimize.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Minimize  {
				get { return Strings.WindowButtons.Item("Minimize"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Minimize Window.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ MinimizeWindow  {
				get { return Strings.WindowButtons.Item("MinimizeWindow"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Restore Down.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ RestoreDown  {
				get { return Strings.WindowButtons.Item("RestoreDown"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Restore Up.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ RestoreUp  {
				get { return Strings.WindowButtons.Item("RestoreUp"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Restore Window.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ RestoreWindow  {
				get { return Strings.WindowButtons.Item("RestoreWindow"); }
			}
		}
		/// <summary>
		/// This groups the color names. The texts are overridable per culture like the other
		/// groups, but their owning type in the lookup is DesignStrings.
		/// </summary>
		public static class Colors
		{
			static System.Collections.Hashtable _strings;

			static Colors() {
				// Filled once by the static constructor. Each key here must be spelled exactly
				// like the string passed by the matching property getter below, because the getter
				// looks the default up by that string. A misspelled key gives a null default, and
				// a duplicated key makes the whole Colors class fail to initialize.
				_strings = new System.Collections.Hashtable();
				_strings.Add("Aqua", "Aqua");
				_strings.Add("Black", "Black");
				_strings.Add("Blue", "Blue");
				_strings.Add("BlueGray", "Blue-Gray");
				_strings.Add("BrightGreen", "Bright Green");
				_strings.Add("Brown", "Brown");
				_strings.Add("DarkBlue", "Dark Blue");
				_strings.Add("DarkGreen", "Dark Green");
				_strings.Add("DarkPurple", "Dark Purple");
				_strings.Add("DarkRed", "Dark Red");
				_strings.Add("DarkTeal", "Dark Teal");
				_strings.Add("DarkYellow", "Dark Yellow");
				_strings.Add("Gold", "Gold");
				// The percent sign is ordinary text and has no special meaning in string.Format,
				// so these color names can be formatted without escaping. Only braces would need
				// to be doubled.
				_strings.Add("Gray25", "Gray-25%");
				_strings.Add("Gray50", "Gray-50%");
				_strings.Add("Gray80", "Gray-80%");
				_strings.Add("Green", "Green");
				_strings.Add("IceBlue", "Ice Blue");
				_strings.Add("Indigo", "Indigo");
				_strings.Add("Lavender", "Lavender");
				_strings.Add("LightBlue", "Light Blue");
				_strings.Add("LightGreen", "Light Green");
				_strings.Add("LightTurquoise", "Light Turquoise");
				_strings.Add("LightYellow", "Light Yellow");
				_strings.Add("Lime", "Lime");
				_strings.Add("OliveGreen", "Olive Green");
				_strings.Add("Orange", "Orange");
				_strings.Add("Periwinkle", "Periwinkle");
				_strings.Add("Pink", "Pink");
				_strings.Add("Plum", "Plum");
				_strings.Add("Purple", "Purple");
				_strings.Add("Red", "Red");
				_strings.Add("Rose", "Rose");
				_strings.Add("SkyBlue", "Sky Blue");
				_strings.Add("Tan", "Tan");
				_strings.Add("Teal", "Teal");
				_strings.Add("Turquoise", "Turquoise");
				_strings.Add("Violet", "Violet");
				_strings.Add("White", "White");
				_strings.Add("Yellow", "Yellow");
			}

			static string Item(string key) {
				// Unlike the Calendar, RibbonCustomization and WindowButtons tables, this lookup
				// passes typeof(DesignStrings) as the owning type, so custom texts for the color
				// names are resolved against DesignStrings and not against Strings. The key sent
				// is still prefixed with "Colors.", for example "Colors.Gray25" for the Gray25
				// property. Changing the type here changes where existing per-culture overrides
				// are looked up.
				return C1.Win.Localization.StringsManager.GetCustomString(typeof(DesignStrings), "Colors." + key, (string)_strings[key], Strings.UICulture);
			}

			/// <summary>
			/// Looks up a localized string similar to Aqua.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Aqua  {
				// The literal here must match the table key exactly, including case, because
				// Hashtable lookups with string keys are case-sensitive by default.
				get { return Strings.Colors.Item("Aqua"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Black.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Black  {
				get { return Strings.Colors.Item("Black"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Blue.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Blue  {
				get { return Strings.Colors.Item("Blue"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Blue-Gray.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ BlueGray  {
				get { return Strings.Colors.Item("BlueGray"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Bright Green.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ BrightGreen  {
				get { return Strings.Colors.Item("BrightGreen"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Brown.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Brown  {
				get { return Strings.Colors.Item("Brown"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Dark Blue.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ DarkBlue  {
				get { return Strings.Colors.Item("DarkBlue"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Dark Green.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ DarkGreen  {
				get { return Strings.Colors.Item("DarkGreen"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Dark Purple.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ DarkPurple  {
				get { return Strings.Colors.Item("DarkPurple"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Dark Red.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ DarkRed  {
				get { return Strings.Colors.Item("DarkRed"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Dark Teal.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ DarkTeal  {
				get { return Strings.Colors.Item("DarkTeal"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Dark Yellow.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ DarkYellow  {
				get { return Strings.Colors.Item("DarkYellow"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Gold.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Gold  {
				get { return Strings.Colors.Item("Gold"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Gray-25%.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Gray25  {
				get { return Strings.Colors.Item("Gray25"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Gray-50%.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Gray50  {
				get { return Strings.Colors.Item("Gray50"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Gray-80%.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Gray80  {
				get { return Strings.Colors.Item("Gray80"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Green.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Green  {
				get { return Strings.Colors.Item("Green"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Ice Blue.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ IceBlue  {
				get { return Strings.Colors.Item("IceBlue"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Indigo.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Indigo  {
				get { return Strings.Colors.Item("Indigo"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Lavender.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Lavender  {
				get { return Strings.Colors.Item("Lavender"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Light Blue.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ LightBlue  {
				get { return Strings.Colors.Item("LightBlue"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Light Green.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ LightGreen  {
				get { return Strings.Colors.Item("LightGreen"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Light Turquoise.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ LightTurquoise  {
				get { return Strings.Colors.Item("LightTurquoise"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Light Yellow.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ LightYellow  {
				get { return Strings.Colors.Item("LightYellow"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Lime.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Lime  {
				get { return Strings.Colors.Item("Lime"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Olive Green.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ OliveGreen  {
				get { return Strings.Colors.Item("OliveGreen"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Orange.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Orange  {
				get { return Strings.Colors.Item("Orange"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Periwinkle.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Periwinkle  {
				get { return Strings.Colors.Item("Periwinkle"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Pink.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Pink  {
				get { return Strings.Colors.Item("Pink"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Plum.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Plum  {
				get { return Strings.Colors.Item("Plum"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Purple.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Purple  {
				get { return Strings.Colors.Item("Purple"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Red.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Red  {
				get { return Strings.Colors.Item("Red"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Rose.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Rose  {
				get { return Strings.Colors.Item("Rose"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Sky Blue.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ SkyBlue  {
				get { return Strings.Colors.Item("SkyBlue"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Tan.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Tan  {
				get { return Strings.Colors.Item("Tan"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Teal.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Teal  {
				get { return Strings.Colors.Item("Teal"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Turquoise.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Turquoise  {
				get { return Strings.Colors.Item("Turquoise"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Violet.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Violet  {
				get { return Strings.Colors.Item("Violet"); }
			}

			/// <summary>
			/// Looks up a localized string similar to White.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ White  {
				get { return Strings.Colors.Item("White"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Yellow.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Yellow  {
				get { return Strings.Colors.Item("Yellow"); }
			}
		}
		/// <summary>
		/// Palette names are looked up through the executing getter, like MiscStrings, and carry no
		/// EndUserLocalizeOptions attribute.
		/// </summary>
		public static class Palettes
		{

			/// <summary>
			/// Looks up a localized string similar to Office.
			/// </summary>

			public static string/*!*/ Office {
				// Palette names follow the same pattern as MiscStrings: the running getter, here
				// get_Office, identifies the text, and the literal is the English default.
				// Renaming a property therefore changes which override applies.
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Office"); }
			}

			/// <summary>
			/// Looks up a localized string similar to GrayScale.
			/// </summary>

			public static string/*!*/ GrayScale {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "GrayScale"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Apex.
			/// </summary>

			public static string/*!*/ Apex {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Apex"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Aspect.
			/// </summary>

			public static string/*!*/ Aspect {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Aspect"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Civic.
			/// </summary>

			public static string/*!*/ Civic {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Civic"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Concourse.
			/// </summary>

			public static string/*!*/ Concourse {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Concourse"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Equity.
			/// </summary>

			public static string/*!*/ Equity {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Equity"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Flow.
			/// </summary>

			public static string/*!*/ Flow {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Flow"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Foundry.
			/// </summary>

			public static string/*!*/ Foundry {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Foundry"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Median.
			/// </summary>

			public static string/*!*/ Median {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Median"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Metro.
			/// </summary>

			public static string/*!*/ Metro {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Metro"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Module.
			/// </summary>

			public static string/*!*/ Module {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Module"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Opulent.
			/// </summary>

			public static string/*!*/ Opulent {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Opulent"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Oriel.
			/// </summary>

			public static string/*!*/ Oriel {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Oriel"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Origin.
			/// </summary>

			public static string/*!*/ Origin {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Origin"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Paper.
			/// </summary>

			public static string/*!*/ Paper {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Paper"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Solstice.
			/// </summary>

			public static string/*!*/ Solstice {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Solstice"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Technic.
			/// </summary>

			public static string/*!*/ Technic {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Technic"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Trek.
			/// </summary>

			public static string/*!*/ Trek {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Trek"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Urban.
			/// </summary>

			public static string/*!*/ Urban {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Urban"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Verve.
			/// </summary>

			public static string/*!*/ Verve {
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Verve"); }
			}
		}
		/// <summary>
		/// This groups the theme color slot descriptions: six accents, two backgrounds and two text
		/// slots. Lookups go through DesignStrings, like the Colors group.
		/// </summary>
		public static class OfficeColorDescriptions
		{
			static System.Collections.Hashtable _strings;

			static OfficeColorDescriptions() {
				// Filled once by the static constructor. Each key must match the string used by
				// its property getter exactly, because a mismatch yields a null default. A
				// duplicate key throws in Add, and the whole class then fails to initialize.
				_strings = new System.Collections.Hashtable();
				_strings.Add("Accent1", "Accent 1");
				_strings.Add("Accent2", "Accent 2");
				_strings.Add("Accent3", "Accent 3");
				_strings.Add("Accent4", "Accent 4");
				_strings.Add("Accent5", "Accent 5");
				_strings.Add("Accent6", "Accent 6");
				_strings.Add("Background1", "Background 1");
				_strings.Add("Background2", "Background 2");
				_strings.Add("Text1", "Text 1");
				_strings.Add("Text2", "Text 2");
			}

			static string Item(string key) {
				// Like Colors.Item, this passes typeof(DesignStrings) and not typeof(Strings) as
				// the owning type, so overrides for theme color descriptions are resolved against
				// DesignStrings. The key becomes "OfficeColorDescriptions." plus the table key,
				// for example "OfficeColorDescriptions.Accent1".
				return C1.Win.Localization.StringsManager.GetCustomString(typeof(DesignStrings), "OfficeColorDescriptions." + key, (string)_strings[key], Strings.UICulture);
			}

			/// <summary>
			/// Looks up a localized string similar to Accent 1.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Accent1  {
				// The literal must match the table key exactly, including case, because the table
				// was created without a case-insensitive comparer.
				get { return Strings.OfficeColorDescriptions.Item("Accent1"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Accent 2.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Accent2  {
				get { return Strings.OfficeColorDescriptions.Item("Accent2"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Accent 3.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Accent3  {
				get { return Strings.OfficeColorDescriptions.Item("Accent3"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Accent 4.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Accent4  {
				get { return Strings.OfficeColorDescriptions.Item("Accent4"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Accent 5.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Accent5  {
				get { return Strings.OfficeColorDescriptions.Item("Accent5"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Accent 6.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Accent6  {
				get { return Strings.OfficeColorDescriptions.Item("Accent6"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Background 1.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Background1  {
				get { return Strings.OfficeColorDescriptions.Item("Background1"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Background 2.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Background2  {
				get { return Strings.OfficeColorDescriptions.Item("Background2"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Text 1.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Text1  {
				get { return Strings.OfficeColorDescriptions.Item("Text1"); }
			}

			/// <summary>
			/// Looks up a localized string similar to Text 2.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions]
			public static string/*!*/ Text2  {
				get { return Strings.OfficeColorDescriptions.Item("Text2"); }
			}
		}
	}
}
