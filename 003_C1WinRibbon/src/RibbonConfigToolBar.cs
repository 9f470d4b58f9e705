using C1.Framework;
using C1.Win.Ribbon.Localization;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
namespace C1.Win.Ribbon
{
    /// <summary>
    /// Used to customize the Quick Access ToolBar. 
    /// </summary>
    public class RibbonConfigToolBar : RibbonItemContainer
    {
        /// <summary>
        /// Initializes a new instance of the RibbonConfigToolBar class.
        /// </summary>
        public RibbonConfigToolBar()
        {
        }

        /// <summary>
        /// Creates the element object.
        /// </summary>
        internal override void CreateElement()
        {
            XRibbonElement = new XRibbonConfigToolBar(this);
        }

        #region Public

        #region Behavior

        /// <summary>
        /// Gets or sets whether RibbonConfigToolBar is visible. 
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonConfigToolBar.Visible", "Gets or sets whether RibbonConfigToolBar is visible.")]
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                // Setting the same value again does nothing, so the ribbon is only refreshed on a
                // real change.
                if (Visible != value)
                {
                    base.Visible = value;
                    // While the ribbon is still initializing, the layout refresh is skipped and
                    // the new value is stored on the base only.
                    if (!Initializing)
                    {
                        Ribbon.UpdateState(true, true);
                    }
                }
            }
        }
        #endregion

        #endregion

        #region Non-Public
        /// <summary>
        /// Gets the ribbon item type code.
        /// </summary>
        /// <returns>The ribbon item type code.</returns>
        internal override RibbonItemTypeCode GetRibbonItemTypeCode()
        {
            return RibbonItemTypeCode.ConfigToolBar;
        }

        /// <summary>
        /// Only the Items list has an editor caption; any other list type gets null.
        /// </summary>
        internal override string GetEditorCaption(ItemListType listType)
        {
            if (listType == ItemListType.Items)
            {
                return Strings.MiscStrings.ConfigToolBarItemsCE;
            }
            return null;
        }
        #endregion

        #region Persistence
        internal override void Load(XmlNode node, IRibbonControl rc)
        {
            // The id attribute is read before the base load, so Name is already set while the
            // children load; a missing id gives an empty name.
            Name = XmlUtil.Read(node, "id", string.Empty);
            base.Load(node, rc);
        }
        internal override void Save(XmlWriter writer)
        {
            // The element name "configToolBar" has to match what the loader expects when it reads
            // this node back.
            writer.WriteStartElement("configToolBar");
            base.Save(writer);
            writer.WriteEndElement();
        }
        #endregion
    }
}
