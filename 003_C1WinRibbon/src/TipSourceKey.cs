/*
 * Names three key tip sources: None=0 as the default, then Alt=1 and F10=2.
 */
namespace C1.Win.Ribbon
{
	internal enum TipSourceKey
	{
		None,
		Alt,
		F10
	}
}
