/*
 * Declares what the owner of a Floatie exposes: its control, selection state, owning form and
 * designer event service, whether the mouse is over it, a position and opacity, and two callbacks
 * around showing and hiding.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel.Design;
using System.ComponentModel;


namespace C1.Util.Design.Floaties
{
    internal interface IFloatieOwner
    {
        System.Windows.Forms.Control Control { get; }
        bool ControlSelected{ get; }
        System.Windows.Forms.Form OwnerForm { get; }
        System.ComponentModel.Design.IDesignerEventService DesignerEventService { get; }
        /// <summary>
        /// マウスがオーナー上にあるかどうか
        /// </summary>
        bool InsideOwner { get; }
        Point Position { get; }
        double Opacity { get; }
        void OnFloatieShowing();
        void OnFloatieHidden();
    }

    /// <summary>
    /// Adds a logical parent control and the designed component for owners that need them.
    /// </summary>
    internal interface IFloatieOwnerExt
    {
        System.Windows.Forms.Control LogicalParent { get; }
        System.ComponentModel.IComponent DesignedComponent { get; }
    }
}
