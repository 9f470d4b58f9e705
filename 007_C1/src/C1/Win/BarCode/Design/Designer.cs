using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using C1.Win.BarCode.Localization;

namespace C1.Win.BarCode.Design
{

    /// <summary>
    /// Control designer class for the <see cref="C1BarCode"/> class.
    /// </summary>
    public class Designer : ControlDesigner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Designer"/> class.
        /// </summary>
        public Designer()
            : base()
        { }

        /// <summary>
        /// Initializes the designer with the specified component.
        /// </summary>
        /// <param name="component">The <see cref="IComponent"/> to associate with the designer.</param>
        public override void Initialize(IComponent component)
        {
            // The base designer is initialized first, so Verbs and Component are available before
            // the verb is added.
            base.Initialize(component);
            // add verb to be able to 'About' by right-clicking the control
            this.Verbs.Add(new DesignerVerb(DesignStrings.AboutBarCode, new EventHandler(this.ShowAboutBox)));
        }

        /// <summary>
        /// Does nothing when the designed component is not a C1BarCode.
        /// </summary>
        private void ShowAboutBox(object sender, EventArgs e)
        {
            (this.Component as C1BarCode)?.ShowAboutBox();
        }
    }
}
