/*
 * Names eleven gradient directions numbered implicitly from None=0 to FromCenter=10. Each
 * direction and its Center variant sit next to each other, for example Horizontal=1 and
 * HorizontalCenter=2.
 */
namespace C1.Win.Themes.Shared
{
    [System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
    [SmartAssembly.Attributes.DoNotObfuscateType]
    enum C1MapGradientStyle
    {
        None,
        Horizontal,
        HorizontalCenter,
        Vertical,
        VerticalCenter,
        Diagonal,
        DiagonalCenter,
        DiagonalBack,
        DiagonalBackCenter,
        Radial,
        FromCenter
    }
}
