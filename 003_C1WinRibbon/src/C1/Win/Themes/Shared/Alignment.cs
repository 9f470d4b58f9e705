/*
 * Defines an alignment enum stored as a byte, so NotSet is 0 and is the value of any field that
 * was never assigned.
 */
namespace C1.Win.Themes.Shared
{
    [System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
    [SmartAssembly.Attributes.DoNotObfuscateType]
    internal enum Alignment : byte
    {
        NotSet = 0,
        /// <summary>
        /// These members take implicit values Near=1, Far=2, Center=3 and Spread=4, so inserting a
        /// member above any of them shifts its number.
        /// </summary>
        Near,
        Far,
        Center,
        Spread
    }
}
