using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using C1.Win.RibbonPreview.Localization;

namespace C1.Win.RibbonPreview
{
    /// <summary>
    /// Contains references to the elements of the <see cref="C1RibbonPreview"/> ribbon.
    /// </summary>
    [TypeConverter(typeof(UnsortedExpandableConverter))]
    public class RibbonGroups
    {
        /// <summary>
        /// The five wrappers are created once in the constructor and never replaced, so the
        /// read-only properties below always return the same instances.
        /// </summary>
        private RibbonPreviewGroup _document;
        private RibbonPreviewGroup _page;
        private RibbonPreviewGroup _navigation;
        private RibbonPreviewGroup _zoom;
        private RibbonPreviewGroup _tools;

        /// <summary>
        /// Each wrapper is bound to a group object the control already owns. The control's group
        /// fields must therefore be set before this constructor runs.
        /// </summary>
        internal RibbonGroups(C1RibbonPreview rpc)
        {
            // The designer reaches each wrapper through a getter only.
            // DesignerSerializationVisibility.Content makes it write the wrapper's inner
            // properties rather than assign a new object.
            _document = new RibbonPreviewGroup(rpc, rpc._documentGroup);
            _page = new RibbonPreviewGroup(rpc, rpc._pageGroup);
            _navigation = new RibbonPreviewGroup(rpc, rpc._navigationGroup);
            _zoom = new RibbonPreviewGroup(rpc, rpc._zoomGroup);
            _tools = new RibbonPreviewGroup(rpc, rpc._toolsGroup); 
        }

        /// <summary>
        /// Gets the element for the <b>Page</b> group. 
        /// </summary>
        [C1Description("RibbonGroups.Page", "Gets the element for the Page group.")]
        [TypeConverter(typeof(GenericExpandableConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonPreviewGroup Page
        {
            // Returns the shared wrapper, so edits made in the property grid go straight to the
            // live Page group.
            get { return _page; }
        }

        /// <summary>
        /// Gets the element for the <b>Document</b> group. 
        /// </summary>
        [C1Description("RibbonGroups.Document", "Gets the element for the Document group.")]
        [TypeConverter(typeof(GenericExpandableConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonPreviewGroup Document
        {
            // Returns the shared wrapper for the Document group. Like the other groups, it is
            // serialized by content.
            get { return _document; }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes properties.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes properties.
        /// </returns>
        protected bool ShouldSerializePage()
        {
            // The designer finds this method by reflection from its name, ShouldSerialize plus the
            // property name. Renaming Page without renaming this method silently drops it from
            // serialization decisions.
            return Util.ShouldSerializeObject(_page);
        }

        /// <summary>
        /// Gets the element for the <b>Navigation</b> group. 
        /// </summary>
        [C1Description("RibbonGroups.Navigation", "Gets the element for the Navigation group.")]
        [TypeConverter(typeof(GenericExpandableConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonPreviewGroup Navigation
        {
            get { return _navigation; }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes properties.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes properties.
        /// </returns>
        protected bool ShouldSerializeNavigation()
        {
            // Navigation is written to designer code only when the helper reports a non-default
            // state in the wrapper.
            return Util.ShouldSerializeObject(_navigation);
        }

        /// <summary>
        /// Gets the element for the <b>Zoom</b> group. 
        /// </summary>
        [C1Description("RibbonGroups.Zoom", "Gets the element for the Zoom group.")]
        [TypeConverter(typeof(GenericExpandableConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonPreviewGroup Zoom
        {
            get { return _zoom; }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes properties.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes properties.
        /// </returns>
        protected bool ShouldSerializeZoom()
        {
            // The name must stay in step with the Zoom property for the designer to pair them.
            return Util.ShouldSerializeObject(_zoom);
        }

        /// <summary>
        /// Gets the element for the <b>Tools</b> group. 
        /// </summary>
        [C1Description("RibbonGroups.Tools", "Gets the element for the Tools group.")]
        [TypeConverter(typeof(GenericExpandableConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonPreviewGroup Tools
        {
            get { return _tools; }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes properties.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes properties.
        /// </returns>
        protected bool ShouldSerializeTools()
        {
            // The name must stay in step with the Tools property for the designer to pair them.
            return Util.ShouldSerializeObject(_tools);
        }
    }
}
