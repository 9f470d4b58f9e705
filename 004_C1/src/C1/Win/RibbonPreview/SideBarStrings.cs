using System.Drawing.Design;
using C1.Win.RibbonPreview.Localization;

namespace C1.Win.RibbonPreview
{
    /// <summary>
    /// Contains strings for the localization of the side bar.
    /// </summary>
    public class SideBarStrings
    {
        /// <summary>
        /// Only the tooltips are stored here. The captions and page format are read from and
        /// written to the live controls.
        /// </summary>
        private C1RibbonPreview _rpc;
        private string _thumbnailButtonToolTip;
        private string _outlineButtonToolTip;
        private string _textSearchButtonToolTip;


        /// <summary>
        /// The reset calls set every string to its localized default. Without them, the tooltip
        /// fields would start as null, and the ShouldSerialize checks would report them as changed.
        /// </summary>
        internal SideBarStrings(C1RibbonPreview rpc)
        {
            _rpc = rpc;
            ResetThumbnailButtonToolTip();
            ResetThumbnailPageFormat();
            ResetThumbnailPanelCaption();
            ResetOutlineButtonToolTip();
            ResetOutlinePanelCaption();
            ResetTextSearchButtonToolTip();
            ResetTextSearchPanelCaption();
        }

        /// <summary>
        /// Gets or sets the tooltip text for the <b>Thumbnail</b> button.
        /// </summary>
        [C1Description("SideBarStrings.ThumbnailButtonToolTip", "Gets or sets the tooltip text for the Thumbnail button.")]
        public string ThumbnailButtonToolTip
        {
            get
            {
                return _thumbnailButtonToolTip;
            }
            set
            {
                // Null is stored as an empty string, so the getter never returns null. Assigning
                // null therefore counts as a non-default value.
                _thumbnailButtonToolTip = (value == null) ? string.Empty : value;
            }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes the <see cref="ThumbnailButtonToolTip"/> property.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes the <see cref="ThumbnailButtonToolTip"/> property.
        /// </returns>
        protected internal bool ShouldSerializeThumbnailButtonToolTip()
        {
            // Comparison is against the current localized default. The same text saved under one
            // culture may count as default under another culture and not under a third.
            return this.ThumbnailButtonToolTip != Strings.SideBar.ThumbnailButtonToolTip;
        }

        /// <summary>
        /// Resets the <see cref="ThumbnailButtonToolTip"/> property to its default value.
        /// </summary>
        protected internal void ResetThumbnailButtonToolTip()
        {
            this.ThumbnailButtonToolTip = Strings.SideBar.ThumbnailButtonToolTip;
        }

        /// <summary>
        /// Gets or sets the format used to display the page number below the page thumbnail.
        /// </summary>
        /// <remarks>
        /// The page number will be displayed below the page thumbnail. The initial value of
        /// this property is <b>{0} of {1}</b>, which means the page number will be displayed 
        /// as '1 of 5', '2 of 5', '3 of 5' etc.
        /// </remarks>
        [C1Description("SideBarStrings.ThumbnailPageFormat", "Gets or sets the format used to display the page number below the page thumbnail.")]
        public string ThumbnailPageFormat
        {
            get
            {
                // The format string is held by the page-preview object, not here. Changing it
                // there is visible through this property too.
                return _rpc._previewPages.PageNoFmt;
            }
            set
            {
                _rpc._previewPages.PageNoFmt = value;
            }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes the <see cref="ThumbnailPageFormat"/> property.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes the <see cref="ThumbnailPageFormat"/> property.
        /// </returns>
        protected internal bool ShouldSerializeThumbnailPageFormat()
        {
            // Serialized only when the format differs from the localized default, for example
            // anything other than "{0} of {1}" when that is the default text.
            return this.ThumbnailPageFormat != Strings.SideBar.ThumbnailPageFormat;
        }

        /// <summary>
        /// Resets the <see cref="ThumbnailPageFormat"/> property to its default value.
        /// </summary>
        protected internal void ResetThumbnailPageFormat()
        {
            this.ThumbnailPageFormat = Strings.SideBar.ThumbnailPageFormat;
        }

        /// <summary>
        /// Gets or sets the Thumbnail panel caption.
        /// </summary>
        [C1Description("SideBarStrings.ThumbnailPanelCaption", "Gets or sets the Thumbnail panel caption.")]
        public string ThumbnailPanelCaption
        {
            get
            {
                // The caption lives in the panel's Text. Windows Forms returns an empty string
                // rather than null for Text, so null assignments read back as empty.
                return _rpc._pagesPanel.Text;
            }
            set
            {
                _rpc._pagesPanel.Text = value;
            }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes the <see cref="ThumbnailPanelCaption"/> property.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes the <see cref="ThumbnailPanelCaption"/> property.
        /// </returns>
        protected internal bool ShouldSerializeThumbnailPanelCaption()
        {
            // A caption changed directly on the panel also makes this return true, because the
            // value is read from the panel.
            return this.ThumbnailPanelCaption != Strings.SideBar.ThumbnailPanelCaption;
        }

        /// <summary>
        /// Resets the <see cref="ThumbnailPanelCaption"/> property to its default value.
        /// </summary>
        protected internal void ResetThumbnailPanelCaption()
        {
            this.ThumbnailPanelCaption = Strings.SideBar.ThumbnailPanelCaption;
        }

        /// <summary>
        /// Gets or sets the tooltip text for the <b>Outline</b> button.
        /// </summary>
        [C1Description("SideBarStrings.OutlineButtonToolTip", "Gets or sets the tooltip text for the Outline button.")]
        public string OutlineButtonToolTip
        {
            get
            {
                return _outlineButtonToolTip;
            }
            set
            {
                // Null is stored as an empty string, the same as the thumbnail tooltip.
                _outlineButtonToolTip = (value == null) ? string.Empty : value;
            }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes the <see cref="OutlineButtonToolTip"/> property.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes the <see cref="OutlineButtonToolTip"/> property.
        /// </returns>
        protected internal bool ShouldSerializeOutlineButtonToolTip()
        {
            return this.OutlineButtonToolTip != Strings.SideBar.OutlineButtonToolTip;
        }

        /// <summary>
        /// Resets the <see cref="OutlineButtonToolTip"/> property to its default value.
        /// </summary>
        protected internal void ResetOutlineButtonToolTip()
        {
            this.OutlineButtonToolTip = Strings.SideBar.OutlineButtonToolTip;
        }
     
        /// <summary>
        /// Gets or sets the <b>Outline</b> panel caption.
        /// </summary>
        [C1Description("SideBarStrings.OutlinePanelCaption", "Gets or sets the Outline panel caption.")]
        public string OutlinePanelCaption
        {
            get
            {
                // Reads the outline panel's own Text, so there is no separate copy to keep in
                // sync.
                return _rpc._outlinePanel.Text;
            }
            set
            {
                _rpc._outlinePanel.Text = value;
            }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes the <see cref="OutlinePanelCaption"/> property.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes the <see cref="OutlinePanelCaption"/> property.
        /// </returns>
        protected internal bool ShouldSerializeOutlinePanelCaption()
        {
            // True whenever the panel text differs from the localized default, whoever changed it.
            return this.OutlinePanelCaption != Strings.SideBar.OutlinePanelCaption;
        }

        /// <summary>
        /// Resets the <see cref="OutlinePanelCaption"/> property to its default value.
        /// </summary>
        protected internal void ResetOutlinePanelCaption()
        {
            this.OutlinePanelCaption = Strings.SideBar.OutlinePanelCaption;
        }

        /// <summary>
        /// Gets or sets the tooltip text for the <b>Text Search</b> button.
        /// </summary>
        [C1Description("SideBarStrings.TextSearchButtonToolTip", "Gets or sets the tooltip text for the Text Search button.")]
        public string TextSearchButtonToolTip
        {
            get
            {
                return _textSearchButtonToolTip;
            }
            set
            {
                // Null is stored as an empty string, the same as the other tooltips.
                _textSearchButtonToolTip = (value == null) ? string.Empty : value;
            }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes the <see cref="TextSearchButtonToolTip"/> property.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes the <see cref="TextSearchButtonToolTip"/> property.
        /// </returns>
        protected internal bool ShouldSerializeTextSearchButtonToolTip()
        {
            return this.TextSearchButtonToolTip != Strings.SideBar.TextSearchButtonToolTip;
        }

        /// <summary>
        /// Resets the <see cref="TextSearchButtonToolTip"/> property to its default value.
        /// </summary>
        protected internal void ResetTextSearchButtonToolTip()
        {
            this.TextSearchButtonToolTip = Strings.SideBar.TextSearchButtonToolTip;
        }
      
        /// <summary>
        /// Gets or sets the caption of the text search panel.
        /// </summary>
        [C1Description("SideBarStrings.TextSearchPanelCaption", "Gets or sets the caption of the text search panel.")]
        public string TextSearchPanelCaption
        {
            get
            {
                // Reads the search panel's own Text, so there is no separate copy to keep in sync.
                return _rpc._searchPanel.Text;
            }
            set
            {
                _rpc._searchPanel.Text = value;
            }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes the <see cref="TextSearchPanelCaption"/> property.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes the <see cref="TextSearchPanelCaption"/> property.
        /// </returns>
        protected internal bool ShouldSerializeTextSearchPanelCaption()
        {
            // True whenever the panel text differs from the localized default, whoever changed it.
            return this.TextSearchPanelCaption != Strings.SideBar.TextSearchPanelCaption;
        }

        /// <summary>
        /// Resets the <see cref="TextSearchPanelCaption"/> property to its default value.
        /// </summary>
        protected internal void ResetTextSearchPanelCaption()
        {
            this.TextSearchPanelCaption = Strings.SideBar.TextSearchPanelCaption;
        }
    }
}
