using System.ComponentModel;
using System.Xml;
using C1.Win.Ribbon.Localization;
namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents the settings of the more button for simplified view.
    /// </summary>
    [TypeConverter(typeof(GenericExpandableConverter))]
    public class MoreButtonSettings
    {
        /// <summary>
        /// Load and Save use the same element name and the same empty-string default, so an unset
        /// ToolTip is skipped on save and reads back as empty.
        /// </summary>
        internal void Load(XmlNode node)
        {
            ToolTip = Framework.XmlUtil.Read(node, "toolTip", "");
        }

        /// <summary>
        /// Writes a "moreButton" element holding only the tooltip; Load expects to be handed that
        /// node.
        /// </summary>
        internal void Save(XmlTextWriter writer)
        {
            writer.WriteStartElement("moreButton");
            Framework.XmlUtil.Write(writer, "toolTip", ToolTip, "");
            writer.WriteEndElement();
        }

        /// <summary>
        /// Sets the same empty value as the initializer and DefaultValue, so the designer treats a
        /// reset tooltip as unchanged.
        /// </summary>
        internal void Reset()
        {
            ToolTip = string.Empty;
        }

        #region Properties
        /// <summary>
        /// Gets or sets a value that indicates the ToolTip of more button for simplified view.
        /// </summary>
		[C1Description("MoreButtonSettings.ToolTip", "The ToolTip string of more button for simplified view.")]
		[C1Category("Behavior")]
		[DefaultValue("")]
        public string ToolTip { get; set; } = string.Empty;
        #endregion
    }
}
