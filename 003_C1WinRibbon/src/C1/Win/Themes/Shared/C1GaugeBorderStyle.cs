/*
 * Names six gauge border line styles, numbered implicitly from None=0 to DashDotDot=5.
 */
namespace C1.Win.Themes.Shared
{
    [System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
    [SmartAssembly.Attributes.DoNotObfuscateType]
    enum C1GaugeBorderStyle  {None, Solid, Dash, Dot, DashDot, DashDotDot};
}
