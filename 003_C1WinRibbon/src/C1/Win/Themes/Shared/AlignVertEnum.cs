/*
 * Names three vertical alignment values with explicit integers, so Top is 0 and is also the
 * default value.
 */
namespace C1.Win.Themes.Shared
{
    [System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
    [SmartAssembly.Attributes.DoNotObfuscateType]
    enum AlignVertEnum {Top=0, Center=1, Bottom=2};
}
