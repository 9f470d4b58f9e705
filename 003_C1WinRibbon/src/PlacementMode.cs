/*
 * Four placement choices; Default is 0, so an unassigned value means Default.
 */
namespace C1.Win.Ribbon {
    public enum PlacementMode {
        Default,
        Bottom,
        MousePoint,
        Right
    }
}
