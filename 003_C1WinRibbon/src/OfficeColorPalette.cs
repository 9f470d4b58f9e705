/*
 * Offers twenty-three palette choices; Standard is value 0 and so the default for an unset field.
 */
namespace C1.Win.Ribbon
{
    public enum OfficeColorPalette
    {
        Standard,
        Highlight,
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
    }
}
