/*
 * Exposes the IRibbonItem linked to an element, read-only.
 */
namespace C1.Win.Ribbon {
    internal interface IRibbonElement {
        IRibbonItem RibbonItem {
            get;
        }
    }
}
