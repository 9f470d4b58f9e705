/*
 * Ties a newly created C1SuperErrorProvider to a C1SuperTooltip at design time, reusing the first
 * one in the root component's container or having the designer host create one. It also offers a
 * smart-tag action list, built once and cached. The list's properties read straight from the
 * provider but write through its property descriptors, so the design environment is notified of
 * each change. The DataSource and ToolTip items are offered only for components that are not
 * inherited from a base class.
 */
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace C1.Win.C1SuperTooltip.Design
{
    using C1.Win.SuperTooltip;

    internal class C1SuperErrorProviderDesigner : ComponentDesigner
    {
        /// <summary>
        /// Built on the first read of ActionLists and returned unchanged afterwards.
        /// </summary>
        private DesignerActionListCollection _actions;
        public override void InitializeNewComponent(IDictionary defaultValues)
        {
            base.InitializeNewComponent(defaultValues);

            // The tooltip link is made only when a host, a sited root component and its container
            // all exist; otherwise the provider keeps no tooltip.
            IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (host != null)
            {
                IComponent c = host.RootComponent;
                if (c != null && c.Site != null)
                {
                    IContainer container = c.Site.Container;
                    if (container != null)
                    {
                        C1SuperTooltip tip = null;
                        // Stops at the first C1SuperTooltip in component order, so with several on
                        // the form the earliest one is shared.
                        foreach (object obj in container.Components)
                        {
                            tip = obj as C1SuperTooltip;
                            if (tip != null)
                                break;
                        }
                        // CreateComponent adds the new tooltip to the designer's container; the as
                        // cast leaves tip null if the host returns another type.
                        if (tip == null)
                            tip = host.CreateComponent(typeof(C1SuperTooltip)) as C1SuperTooltip;
                        ((C1SuperErrorProvider)Component).ToolTip = tip;
                    }
                }
            }
        }

        public override DesignerActionListCollection ActionLists
        {
            get
            {
                if (_actions == null)
                {
                    _actions = new DesignerActionListCollection();
                    _actions.Add(new SuperErrorProviderActionList(this));
                }
                return _actions;
            }
        }

        internal class SuperErrorProviderActionList : DesignerActionList
        {
            C1SuperErrorProviderDesigner _designer;
            C1SuperErrorProvider _ep;

            public SuperErrorProviderActionList(C1SuperErrorProviderDesigner owner) : base(owner.Component)
            {
                _designer = owner;
                _ep = owner.Component as C1SuperErrorProvider;
            }
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                DesignerActionItemCollection items = new DesignerActionItemCollection();

                if (this._designer.InheritanceAttribute == InheritanceAttribute.NotInherited)
                {
                    DesignerActionPropertyItem data = new DesignerActionPropertyItem("DataSource", 
                        Localization.DesignStrings.ChooseDataSource);
                    data.RelatedComponent = _ep;
                    items.Add(data);

                    DesignerActionPropertyItem data2 = new DesignerActionPropertyItem("ToolTip", 
                        Localization.DesignStrings.ChooseC1SuperTooltip);
                    data2.RelatedComponent = _ep;
                    items.Add(data2);
                }

                // BlinkStyle and the about link are listed even for inherited components; the
                // final true also shows the about action as a designer verb.
                items.Add(new DesignerActionPropertyItem("BlinkStyle",
                    Localization.DesignStrings.BlinkStyle, "Appearance"));
                items.Add(new DesignerActionMethodItem(this, "ShowAboutBox",
                    Localization.DesignStrings.AboutErrorProvider, "Information", true));
                return items;
            }

            /// <summary>
            /// Lets the designer offer its usual data-source picker for this property.
            /// </summary>
            [AttributeProvider(typeof(IListSource))]
            public object DataSource
            {
                get { return _ep.DataSource; }
                set
                {
                    // Going through the descriptor instead of assigning _ep.DataSource raises the
                    // design-time change notifications; with no such descriptor the value is
                    // dropped. ToolTip and BlinkStyle below work the same way.
                    PropertyDescriptor var = TypeDescriptor.GetProperties(_ep)["DataSource"];
                    if (var != null)
                        var.SetValue(_ep, value);
                }
            }

            public C1SuperTooltip ToolTip
            {
                get { return _ep.ToolTip; }
                set
                {
                    PropertyDescriptor var = TypeDescriptor.GetProperties(_ep)["ToolTip"];
                    if (var != null)
                        var.SetValue(_ep, value);
                }
            }

            public ErrorBlinkStyle BlinkStyle
            {
                get { return _ep.BlinkStyle; }
                set
                {
                    PropertyDescriptor var = TypeDescriptor.GetProperties(_ep)["BlinkStyle"];
                    if (var != null)
                        var.SetValue(_ep, value);
                }
            }

            public void ShowAboutBox()
            {
                _ep.ShowAboutBox();
            }
        }
    }
}
