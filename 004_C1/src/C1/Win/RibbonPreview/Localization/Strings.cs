/*
 * Supplies the display text for a document preview's buttons, tooltips, group captions, side
 * panels, text search pane and zoom dialog, plus two range-validation messages. Each text is a
 * static read-only string property, and the properties are grouped into nested static classes. No
 * getter builds its text itself. Each one passes its own accessor's MethodBase, from
 * MethodBase.GetCurrentMethod(), and an English literal to StringsManager.GetString, and returns
 * that call's result unchanged, so nothing is cached and every read repeats the call. The outer
 * class also keeps one settable ResourceManager in a static field shared by all callers, and it
 * reports the calling thread's UI culture. Several texts carry composite-format placeholders and
 * are only complete after string.Format fills them.
 */
#region Using directives

using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Globalization;
using System;
using System.Reflection;
using C1.Win.Localization;
using System.Resources;

#endregion

namespace C1.Win.RibbonPreview.Localization
{
    /// <summary>
    /// Being static, the class has no instances and no constructor. Its single field lives as long
    /// as the type stays loaded, and the nested classes below only group properties: none of them
    /// declares a field.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public static class Strings
    {
        /// <summary>
        /// Backing store for ResourceManager. It starts out null and holds whichever reference was
        /// assigned last; being static, every reader anywhere sees that same single instance.
        /// </summary>
        private static ResourceManager s_ResourceManager;

        /// <summary>
        /// A plain pass-through to the static field. The getter returns null until something
        /// assigns a manager, and assigning null is accepted and clears it again.
        /// </summary>
        public static ResourceManager ResourceManager
        {
            get { return s_ResourceManager; }
            // Nothing is validated on assignment. The reference itself is stored, so the getter
            // hands back the very object that was assigned.
            set { s_ResourceManager = value; }
        }

        /// <summary>
        /// Not stored anywhere: each read returns CultureInfo.CurrentUICulture afresh. The value
        /// therefore depends on which thread asks and on any change to that thread's UI culture
        /// since the last read.
        /// </summary>
        public static CultureInfo UICulture
        {
            get
            {
                // CurrentUICulture is per thread. A worker thread can report a different culture
                // than the thread that created the controls.
                return CultureInfo.CurrentUICulture;
            }
        }

        /// <summary>
        /// Groups the texts for ribbon buttons, groups and tooltips, including the members prefixed
        /// Sb, Ctx, Qat and Tb. Each accessor here has RibbonItems as its DeclaringType, so
        /// renaming a property or moving it to another nested class changes the MethodBase that
        /// GetString receives.
        /// </summary>
        public static class RibbonItems
        {
            /// <summary>
            /// Every property in the four UI groups carries this attribute; its effect is defined
            /// in C1.Win.Localization, not here. A new property added to one of these groups needs
            /// the same attribute to be treated like its neighbours.
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string ReadyStatus
            {
                // MethodBase.GetCurrentMethod() inside a property getter yields the accessor
                // method itself, here get_ReadyStatus. The identity GetString receives therefore
                // comes from the property, not from the literal. The leading space in " Ready" is
                // part of the literal handed to GetString.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), " Ready"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string CloseSearchButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Close the text search bar"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string SearchTextBoxLabel
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Find:"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string SearchTextBoxToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Text to search"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string SearchNextButtonText
            {
                // Just "Next", while HistoryNextButtonText below reads "Next View". The two are
                // separate getters, so their wordings and translations are independent.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Next"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string SearchNextButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Search for the next occurrence"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string SearchPrevButtonText
            {
                // Same English text as HistoryPrevButtonText further down, yet the two getters
                // pass different MethodBase values. GetString therefore receives two distinct
                // identities, and each can resolve to its own translation.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Previous"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string SearchPrevButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Search for the previous occurrence"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string MatchCaseButtonText
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Match Case"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string MatchCaseButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Match case while searching"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string MatchWholeWordButtonText
            {
                // The shortest of three wordings of the whole-word option in this class. The
                // others are "Match whole word" just below and TextSearch.MatchWord's "Match Whole
                // Word", each reached through its own getter.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Whole Word"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string MatchWholeWordButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Match whole word"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string SinglePageButtonToolTip
            {
                // The four view-mode entries starting here supply only tooltip text; this group
                // declares no matching button-text properties for them.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Single page view"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string ContinuousViewButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Continuous view"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string TwoPagesButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Two pages view"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string TwoPagesContinuousButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Two pages continuous view"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string SbZoomLevelButtonText
            {
                // A composite format with one placeholder and three leading spaces:
                // string.Format(SbZoomLevelButtonText, 150) gives "   150%". The percent sign sits
                // outside the braces, so it is literal text, not a format specifier.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "   {0}%"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string SbZoomLevelButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Zoom level. Click to open the zoom dialog"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string ZoomTrackBarToolTip
            {
                // Same English "Zoom" as ZoomGroupText, ZoomLevelButtonText and
                // ZoomDialog.DialogCaption. These are four different accessors, so GetString sees
                // four separate identities.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Zoom"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string CtxCopyButtonText
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Copy"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string CtxDeselectAllButtonText
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Deselect All"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string CtxSelectToolButtonText
            {
                // Worded "Select Tool", while SelectToolButtonText below reads "Text Select Tool".
                // The two entries are independent, so changing one leaves the other untouched.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Select Tool"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string CtxSelectAllButtonText
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Select All"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string CtxZoomInButtonText
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Zoom In"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string CtxZoomOutButtonText
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Zoom Out"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string CtxTextSearchButtonText
            {
                // Worded "Search Text", while TextSearchButtonText further down is just "Search";
                // each is its own entry and can be translated differently.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Search Text"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string HandToolButtonText
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Hand Tool"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string HandToolButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Scroll in window using the mouse"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string SelectToolButtonText
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Text Select Tool"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string SelectToolButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Select text to copy"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string QatZoomInToolButtonText
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Zoom In Tool"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string QatZoomInToolButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Zoom into a mouse-selected area"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string QatZoomOutToolButtonText
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Zoom Out Tool"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string QatZoomOutToolButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Zoom out of a mouse-selected area"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string DocumentGroupText
            {
                // One of five group captions (Document, Page, Navigation, Zoom, Tools) marked by
                // the GroupText suffix. The suffix only matters as part of the accessor name that
                // reaches GetString.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Document"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string FileOpenButtonText
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Open"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string FileOpenButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Open a document"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string ExportButtonText
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Export"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string ExportButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Export the document to a file"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string PrintButtonText
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Print"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string PrintButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Print the document"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string PageGroupText
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Page"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string PageSetupButtonText
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Page Setup"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string PageSetupButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Change page settings of the current document"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string PortraitButtonText
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Portrait"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string PortraitButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Portrait orientation"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string LandscapeButtonText
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Landscape"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string LandscapeButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Landscape orientation"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string ReflowButtonText
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Reflow"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string ReflowButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Regenerate the document"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string NavigationGroupText
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Navigation"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string FirstPageButtonToolTip
            {
                // The ribbon's navigation tooltips end in "of the document"; their Tb-prefixed
                // counterparts near the end drop that phrase.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Go to the first page of the document"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string PrevPageButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Go to the previous page of the document"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string PageNumberBoxToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The current page number"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string PageNumberBoxLabel
            {
                // The trailing space is part of the literal. A number appended directly, as in
                // "Page " + 3, reads "Page 3" with no extra separator.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Page "); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string PageCountLabelText
            {
                // One placeholder with a leading space: string.Format(PageCountLabelText, 12)
                // returns " of 12". Text placed right after "Page 3" would therefore read "Page 3
                // of 12".
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), " of {0}"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string PageCountLabelToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Number of pages in the current document"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string NextPageButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Go to the next page of the document"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string LastPageButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Go to the last page of the document"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string HistoryPrevButtonText
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Previous"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string HistoryPrevButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Previous view in history"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string HistoryNextButtonText
            {
                // Unlike HistoryPrevButtonText, which is just "Previous", this text adds the word
                // View. The two are separate lookups and need not match.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Next View"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string HistoryNextButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Next view in history"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string ZoomGroupText
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Zoom"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string ZoomLevelButtonText
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Zoom"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string ZoomLevelButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Customize zoom level"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string PageWidthButtonText
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Fit Width"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string PageWidthButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Zoom pages to fill the window width"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string WholePageButtonText
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Fit Window"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string WholePageButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Zoom pages to fit within the window"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string Zoom100ButtonText
            {
                // Plain text, not a format string: there is no placeholder, so the percent sign
                // stays exactly as written. It matches ZoomDialog.ActualSizeOption word for word
                // but is a separate entry.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "100%"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string Zoom100ButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Zoom the document to 100% of the normal size"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string ToolsGroupText
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Tools"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string ThumbnailsButtonText
            {
                // The shown text "Pages" differs from the tooltip's "Thumbnails panel" and equals
                // SideBar.ThumbnailPanelCaption, yet each is reached through its own getter.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Pages"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string ThumbnailsButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Thumbnails panel"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string OutlineButtonText
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Outline"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string OutlineButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Outline panel"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string TextSearchButtonText
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Search"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string TextSearchButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Text Search panel"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string CopyTextButtonText
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Copy Text"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string CopyTextButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Copy the selected text"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string TbExportButtonToolTip
            {
                // The Tb-prefixed tooltips that follow are mostly shorter variants of the ribbon
                // tooltips above, for instance "Go to the first page" next to "Go to the first
                // page of the document". Each keeps its own getter, so changing one variant does
                // not touch the other.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Export to a file"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string TbPrintButtonToolTip
            {
                // Worded exactly like PrintButtonToolTip, but reached through a different
                // accessor, so the two identical strings remain two entries.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Print the document"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string TbFirstPageButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Go to the first page"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string TbPrevPageButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Go to the previous page"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string TbPageNumberBoxLabel
            {
                // Identical to PageNumberBoxLabel, trailing space included. They reach GetString
                // through different accessors, so one can be translated without changing the
                // other.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Page "); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string TbPageNumberBoxToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The current page number"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string TbPageCountLabelText
            {
                // Like PageCountLabelText, a one-placeholder format:
                // string.Format(TbPageCountLabelText, 5) gives " of 5".
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), " of {0}"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string TbPageCountLabelToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Number of pages"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string TbNextPageButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Go to the next page"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string TbLastPageButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Go to the last page"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string TbThumbnailsButtonToolTip
            {
                // This and the next two tooltips repeat RibbonItems' ThumbnailsButtonToolTip,
                // OutlineButtonToolTip and TextSearchButtonToolTip word for word, each under its
                // own Tb-prefixed getter.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Thumbnails panel"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string TbOutlineButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Outline panel"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string TbTextSearchButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Text Search panel"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string TbMinimizeRibbonButtonToolTip
            {
                // This and TbExpandRibbonButtonToolTip below carry opposite wording. The class
                // only supplies both texts; choosing between them is left to the caller.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Minimize the Ribbon"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string TbExpandRibbonButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Expand the Ribbon"); }
            }
        }

        /// <summary>
        /// Texts for the side panel: tooltips for three buttons, captions for the thumbnails,
        /// outline and text search panels, and a page label format. Some names also exist in
        /// RibbonItems, such as OutlineButtonToolTip. Both accessors are named
        /// get_OutlineButtonToolTip, but their DeclaringType differs.
        /// </summary>
        public static class SideBar
        {
            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string ThumbnailButtonToolTip
            {
                // Capitalised "Thumbnails Panel" here, versus "Thumbnails panel" in RibbonItems.
                // The differing case lives in two separate literals behind two separate accessors.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Thumbnails Panel"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string ThumbnailPageFormat
            {
                // One placeholder: string.Format(ThumbnailPageFormat, 4) gives "Page 4". A
                // translation that drops {0} loses the number, and a single unmatched brace makes
                // string.Format throw FormatException.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Page {0}"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string ThumbnailPanelCaption
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Pages"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string OutlineButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Outline Panel"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string OutlinePanelCaption
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Outline"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string TextSearchButtonToolTip
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Text Search Panel"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string TextSearchPanelCaption
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Text Search"); }
            }
        }

        /// <summary>
        /// Texts for the text search pane: its button and label, three search options, two captions
        /// and three status texts.
        /// </summary>
        public static class TextSearch
        {
            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string SearchButton
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Search"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string FindWhat
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Find What:"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string MatchCase
            {
                // Same English as RibbonItems.MatchCaseButtonText, yet a separate entry with its
                // own accessor and DeclaringType.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Match Case"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string MatchWord
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Match Whole Word"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string SearchUp
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Search Up"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string TextCaption
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Text"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string PageCaption
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Page"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string Searching
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Searching..."); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string InstancesFoundFmt
            {
                // One placeholder for the count: string.Format(InstancesFoundFmt, 7) gives "7
                // instances found.". NoInstancesFound below is a separate text with no
                // placeholder, so the caller decides which of the two to show.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "{0} instances found."); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string NoInstancesFound
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "No instances found."); }
            }
        }

        /// <summary>
        /// Texts for a zoom dialog: its caption, the percentage label, four preset options, a group
        /// box title, row and column labels, two check boxes and a close button.
        /// </summary>
        public static class ZoomDialog
        {
            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string DialogCaption
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Zoom"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string ZoomLabel
            {
                // The "%" in "Zoom %:" is outside any braces and there is no placeholder, so it is
                // literal text.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Zoom %:"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string ActualSizeOption
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "100%"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string FitWindowOption
            {
                // "Fit Window" here and "Fit Width" below repeat RibbonItems.WholePageButtonText
                // and PageWidthButtonText word for word. They are separate entries whose property
                // names differ from the ribbon ones.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Fit Window"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string FitWidthOption
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Fit Width"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string FitTextWidthOption
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Fit Text Width"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string AutoZoomGroupBox
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Auto Zoom"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string PageRowsLabel
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Page Rows:"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string PageColumnsLabel
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Page Columns:"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string ContinuousCheck
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Continuous"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string FacingPagesCheck
            {
                // One label holding two phrases joined by a comma. Translators receive it as a
                // single string, so the order of the two parts is theirs to choose.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Facing Pages, Cover on Right"); }
            }

            [C1.Win.Localization.EndUserLocalizeOptions]
            public static string CloseButton
            {
                // When a Windows Forms control with mnemonics enabled displays this text, the & is
                // not drawn. The C is underlined instead, and Alt+C activates the control. A
                // visible ampersand would have to be written as &&.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "&Close"); }
            }
        }

        /// <summary>
        /// Validation messages rather than UI labels. Unlike every property in the other four
        /// nested classes, these two carry no EndUserLocalizeOptions attribute, though they go
        /// through the same StringsManager.GetString call.
        /// </summary>
        public static class MiscStrings
        {
            public static string MustBeGreaterOrEqual
            {
                // Three placeholders: {0} the rejected value, {1} the name it was given for, {2}
                // the lower bound. For example, string.Format(MustBeGreaterOrEqual, -5, "Rows", 1)
                // gives "'-5' is not valid for 'Rows'. It must be greater than or equal to 1.".
                // The single quotes are ordinary characters in a composite format string.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "'{0}' is not valid for '{1}'. It must be greater than or equal to {2}."); }
            }

            public static string MustBeLessOrEqual
            {
                // Mirrors MustBeGreaterOrEqual, with {2} as the upper bound:
                // string.Format(MustBeLessOrEqual, 20, "Columns", 10) gives "'20' is not valid for
                // 'Columns'. It must be less than or equal to 10.". Both messages keep their
                // placeholders in the same order, so either can be formatted with the same
                // argument list.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "'{0}' is not valid for '{1}'. It must be less than or equal to {2}."); }
            }
        }

    }
}
