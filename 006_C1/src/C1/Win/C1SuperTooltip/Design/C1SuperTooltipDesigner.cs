/*
 * Gives C1SuperTooltip a smart-tag panel: the designer creates one action list on first request
 * and caches it. The list exposes IsBalloon, BackgroundGradient and an about-box link. Its items
 * are built once and reused. Getters read the tooltip directly, while setters go through the
 * tooltip's property descriptors so the designer is notified of each change.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Reflection;

namespace C1.Win.C1SuperTooltip.Design
{
    using C1.Win.SuperTooltip;

    internal class C1SuperTooltipDesigner : ComponentDesigner
    {
        private DesignerActionListCollection _actions;
        public override DesignerActionListCollection ActionLists
        {
            get
            {
                if (_actions == null)
                {
                    _actions = new DesignerActionListCollection();
                    _actions.Add(new SuperTooltipActionList(this));
                }

                return _actions;
            }
        }
    }

    internal class SuperTooltipActionList : DesignerActionList
    {
        private C1SuperTooltip _tip;
        /// <summary>
        /// Cached after the first GetSortedActionItems call; the item set does not depend on any
        /// state, so it is never rebuilt.
        /// </summary>
        private DesignerActionItemCollection _actions;

        public SuperTooltipActionList(C1SuperTooltipDesigner owner)
            : base(owner.Component)
        {
            _tip = Component as C1SuperTooltip;
        }

        public override DesignerActionItemCollection GetSortedActionItems()
        {
            if (this._actions == null)
            {
                _actions = new DesignerActionItemCollection();

                _actions.
                    Add(new DesignerActionPropertyItem("IsBalloon", Localization.DesignStrings.IsBalloon, "Appearance"));
                _actions.
                    Add(new DesignerActionPropertyItem("BackgroundGradient", Localization.DesignStrings.BackgroundGradient, "Appearance"));
                // The last argument also exposes the about-box action as a designer verb.
                _actions.
                    Add(new DesignerActionMethodItem(this, "ShowAboutBox", Localization.DesignStrings.AboutTooltip,
                    "Information", true));
            }
            return _actions;
        }

        public void ShowAboutBox()
        {
            _tip.ShowAboutBox();
        }

        public bool IsBalloon
        {
            get { return _tip.IsBalloon; }
            set 
            {
                // When the tooltip has no IsBalloon descriptor the value is dropped without error;
                // BackgroundGradient below follows the same rule.
                PropertyDescriptor pd = TypeDescriptor.GetProperties(_tip)["IsBalloon"];
                if (pd != null) 
                    pd.SetValue(_tip, value);
            }
        }

        public BackgroundGradient BackgroundGradient
        {
            get { return _tip.BackgroundGradient; }
            set
            {
                PropertyDescriptor pd = TypeDescriptor.GetProperties(_tip)["BackgroundGradient"];
                if (pd != null)
                    pd.SetValue(_tip, value);
            }
        }
    }
}
