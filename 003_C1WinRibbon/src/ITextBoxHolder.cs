/*
 * Exposes a Focused flag and the RibbonItem.
 */
namespace C1.Win.Ribbon {
    internal interface ITextBoxHolder {
        bool Focused {
            get;
        }
      RibbonItem RibbonItem { get; }
    }
}
