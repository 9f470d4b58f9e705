/*
 * Names five horizontal alignment values with explicit integers 0 to 4, so General is 0 and is
 * also the default value.
 */
namespace C1.Win.Themes.Shared
{
    [System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
    [SmartAssembly.Attributes.DoNotObfuscateType]
    enum AlignHorzEnum {General=0, Near=1, Center=2, Far=3, Justify=4};
}
