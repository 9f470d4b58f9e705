/*
 * Lists the gradient choices with implicit values from None=0 to Vista=6, so a default-initialized
 * value reads as None.
 */
namespace C1.Win.Themes.Shared
{
    [System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
    [SmartAssembly.Attributes.DoNotObfuscateType]
    enum BackgroundGradient
    {
        None, 
        Automatic, 
        Silver, 
        Blue, 
        Gold, 
        Olive, 
        Vista
    }
}
