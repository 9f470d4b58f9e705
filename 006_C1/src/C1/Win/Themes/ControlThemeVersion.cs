/*
 * Holds two fixed version strings, named Min and Current, as static read-only fields.
 */
namespace C1.Win.Themes
{
    [System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
    [SmartAssembly.Attributes.DoNotObfuscateType]
    class ControlThemeVersion
    {
        public static readonly string Min = "1.0 5.0.20133.12";
        public static readonly string Current = "1.1 5.0.20141.20";
    }
}
