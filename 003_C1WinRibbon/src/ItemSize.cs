/*
 * Auto is 0 and so the default for an unset value; Large is 1.
 */
namespace C1.Win.Ribbon
{
    public enum ItemSize {
        Auto,
        Large,
    }
}
