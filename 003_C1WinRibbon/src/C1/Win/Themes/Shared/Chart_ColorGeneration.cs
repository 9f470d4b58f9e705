/*
 * Gives the two special entries negative values, CopyCurrentToCustom=-2 and Custom=-1, so the
 * named palettes run from Standard=0 and Office=1 up to Verve=21. A zero-initialized value
 * therefore reads as Standard, not Custom.
 */
namespace C1.Win.Themes.Shared
{
    [System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
    [SmartAssembly.Attributes.DoNotObfuscateType]
    enum Chart_ColorGeneration
	{
		CopyCurrentToCustom = -2, 
		Custom = -1, 
		Standard,
		Office,
		GrayScale,
		Apex,
		Aspect,
		Civic,
		Concourse,
		Equity,
		Flow,
		Foundry,
		Median,
		Metro,
		Module,
		Opulent,
		Oriel,
		Origin,
		Paper,
		Solstice,
		Technic,
		Trek,
		Urban,
		Verve
	};
}
