/*
 * Names chart border styles numbered implicitly. NotSet is 0 and is the default, which keeps it
 * separate from None=1 and Empty=2, and Opaque is 12.
 */
using System;

namespace C1.Win.Themes.Shared
{
    [System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
    [SmartAssembly.Attributes.DoNotObfuscateType]
    enum Chart_BorderStyleEnum
    {
        NotSet,
        None,
        Empty,
        Solid,
        Raised,
        Inset,
        RaisedBevel,
        InsetBevel,
        Groove,
        Fillet,
        Double,
        Dashed,
        Opaque,
    };
}
