/*
 * Holds localized text for the design-time input-mask and format-string pickers, grouped in one
 * nested static class per picker. Each property fetches its text on every read by passing
 * StringsManager.GetString the MethodBase of its own getter and an English text. A settable
 * ResourceManager and the current UI culture are exposed alongside.
 */
using System;
using System.Resources;

namespace C1.Design
{
    using C1.Win.Localization;

    public static class UITypeEditorStrings
    {
        /// <summary>
        /// Shared by all callers and never assigned in this class, so it stays null until some code
        /// sets ResourceManager.
        /// </summary>
        private static ResourceManager s_ResourceManager;

        public static ResourceManager ResourceManager
        {
            get
            {
                return s_ResourceManager;
            }
            set
            {
                s_ResourceManager = value;
            }
        }

        public static System.Globalization.CultureInfo UICulture
        {
            get
            {
                // Not cached: each read returns the calling thread's current UI culture, so a
                // culture change takes effect on the next lookup.
                return System.Globalization.CultureInfo.CurrentUICulture;
            }
        }

        /// <summary>
        /// Text for the input-mask picker: two descriptive labels, then the &lt;Custom&gt; entry
        /// and nine predefined masks.
        /// </summary>
        public static class InputMaskPicker
        {
            /// <summary>
            /// Inside a property getter GetCurrentMethod returns the getter itself
            /// (get_MaskDescription here), so every property passes a distinct method and renaming
            /// a property changes what is passed; the second argument is the English text for that
            /// entry.
            /// </summary>
            public static string MaskDescription { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Mask Description"); } }
            public static string DataFormat { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Data Format"); } }

            // Default masks display in the 'InputMaskPicker' dropdown list
            public static string Custom { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "<Custom>"); } }
            /// <summary>
            /// Every mask entry follows the same pattern; to add one, copy a line and change only
            /// the property name and text, because the method argument is resolved at run time.
            /// </summary>
            public static string ZipCode { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Zip Code"); } }
            public static string TimeUS { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Time (US)"); } }
            public static string TimeMilitary { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Time (European/Military)"); } }
            public static string SocialSecurityNumber { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Social Security number"); } }
            public static string ShortDateTimeUS { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Short date and time (US)"); } }
            public static string ShortDate { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Short date"); } }
            public static string PhoneNumberNoArea { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Phone number no area code"); } }
            public static string PhoneNumber { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Phone number"); } }
            public static string Numeric5Digits { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Numeric (5-digits)"); } }
        }

        /// <summary>
        /// Format types and descriptions come in six matching pairs: FormatDescX holds the
        /// explanatory sentence for the choice named by FormatTypeX, for Currency, Custom,
        /// DateTime, None, Numeric and Scientific.
        /// </summary>
        public static class FormatStringPicker
        {
            /// <summary>
            /// Like every property here, the description is looked up again on each read rather
            /// than stored.
            /// </summary>
            public static string FormatDescCurrency { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Specify the format for monetary values."); } }
            public static string FormatDescCustom { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Type a custom format string. A custom string may require extra handling unless it is a read-only value."); } }
            public static string FormatDescDateTime { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Specify the format for date and time values."); } }
            public static string FormatDescNone { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Use no formatting to display the value from the source without adornment."); } }
            public static string FormatDescNumeric { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Specify the format for numbers. Note that the currency format type offers specialized formatting for monetary values."); } }
            public static string FormatDescScientific { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Specify the format for values that use scientific notation."); } }
            public static string FormatTypeCurrency { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Currency"); } }
            public static string FormatTypeCustom { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Custom"); } }
            public static string FormatTypeDateTime { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Date Time"); } }
            public static string FormatTypeNone { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "No Formatting"); } }
            public static string FormatTypeNumeric { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Numeric"); } }
            public static string FormatTypeScientific { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Scientific"); } }
        }
    } // end class: UITypeEditorStrings
} //end of root namespace
