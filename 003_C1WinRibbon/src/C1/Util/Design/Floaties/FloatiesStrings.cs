/*
 * Supplies the localized text for opening and closing the main menu. Each property looks up its
 * string through StringsManager, keyed by the calling property's method and falling back to the
 * English text given.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using C1.Win.Localization;

namespace C1.Util.Design.Floaties
{
#pragma warning disable 1591    // disable xml comment check for public members

    [
     EditorBrowsable(EditorBrowsableState.Never),
    ]
    public static class FloatiesStrings
    {
        public static string OpenMainMenu
        {
            get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Open the main menu"); }
        }

        public static string CloseMainMenu
        {
            get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Close the main menu"); }
        }

        /// <summary>
        /// Reads the calling thread's current UI culture on every access; nothing is cached.
        /// </summary>
        public static CultureInfo UICulture { get { return CultureInfo.CurrentUICulture; } }
    }
}
