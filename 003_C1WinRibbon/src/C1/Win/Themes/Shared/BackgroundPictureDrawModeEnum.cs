/*
 * Names four picture draw modes with explicit values 0 to 3, so Center is 0 and is the default
 * value.
 */
namespace C1.Win.Themes.Shared
{
    [System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
    [SmartAssembly.Attributes.DoNotObfuscateType]
    enum BackgroundPictureDrawModeEnum {Center=0, Stretch=1, Tile=2, Fill=3};
}
