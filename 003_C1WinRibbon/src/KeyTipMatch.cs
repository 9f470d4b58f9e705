/*
 * Three match levels valued 0 to 2, with None as the default.
 */
namespace C1.Win.Ribbon {
    internal enum KeyTipMatch {
        None,
        Partial,
        Full,
    }
}
