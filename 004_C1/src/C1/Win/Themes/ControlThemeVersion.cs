using System.Reflection;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using C1.Win.Themes.Shared;
using C1.Win.Themes.Shared.Utils;

namespace C1.Win.Themes
{
    /// <summary>
    /// Utility class containing the minimum and current C1Themes format version.
    /// Only C1ThemeController should changed those version numbers.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true), SmartAssembly.Attributes.DoNotObfuscateType]
    internal class ControlThemeVersion
    {
        /// <summary>
        /// Minimum compatible version of C1Themes format.
        /// </summary>
        public static readonly string Min = "1.0 5.0.20133.12";

        /// <summary>
        /// Current version of C1Themes format.
        /// </summary>
        public static readonly string Current = "1.1 5.0.20141.20";
    }
}
