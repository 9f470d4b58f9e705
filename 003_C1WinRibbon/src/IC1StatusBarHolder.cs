/*
 * Lets a container hand out its C1StatusBar, as IC1RibbonHolder does for ribbons.
 */
namespace C1.Win.Ribbon {
    public interface IC1StatusBarHolder {
        C1StatusBar GetStatusBarControl();
    }
}
