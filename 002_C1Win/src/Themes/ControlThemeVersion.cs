/*
 * Exposes two fixed version strings, a minimum and a current one; nothing in this class parses or
 * compares them.
 */
namespace C1.Win.Themes
{
    [global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    [SmartAssembly.Attributes.DoNotObfuscateType]
    internal class ControlThemeVersion
    {
        public static readonly string Min = "1.0 5.0.20133.12";
        public static readonly string Current = "1.1 5.0.20141.20";
    }
}
