using System;
using System.Drawing.Design;
using C1.Win.RibbonPreview.Localization;

namespace C1.Win.RibbonPreview
{
    /// <summary>
    /// Contains strings for the localization of the <see cref="C1RibbonPreview"/> side bar search panel.
    /// </summary>
    public class TextSearchPanelStrings
    {
        /// <summary>
        /// This class stores no strings of its own. Every property passes through to the control's
        /// text-search panel.
        /// </summary>
        private C1RibbonPreview _rpc;
        /// <summary>
        /// Unlike SideBarStrings, nothing is reset here. The initial texts are whatever the search
        /// panel already holds.
        /// </summary>
        internal TextSearchPanelStrings(C1RibbonPreview rpc)
        {
            _rpc = rpc;
        }

        /// <summary>
        /// Gets or sets the text of the <b>"Search"</b> button.
        /// </summary>
        [C1Description("TextSearchPanelStrings.SearchButton", "Gets or sets the text of the \"Search\" button.")]
        public string SearchButton
        {
            get
            {
                // Reads the panel's text each time, so changes made on the panel directly show up
                // here as well.
                return _rpc.PreviewTextSearchPanel.SearchButtonText;
            }
            set
            {
                _rpc.PreviewTextSearchPanel.SearchButtonText = value;
            }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes the <see cref="SearchButton"/> property.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes the <see cref="SearchButton"/> property.
        /// </returns>
        protected internal bool ShouldSerializeSearchButton()
        {
            // Serialized only when the text differs from the localized default for the current
            // culture.
            return this.SearchButton != Strings.TextSearch.SearchButton;
        }

        /// <summary>
        /// Resets the <see cref="SearchButton"/> property to its default value.
        /// </summary>
        protected internal void ResetSearchButton()
        {
            // Reset writes the localized default back into the panel itself.
            this.SearchButton = Strings.TextSearch.SearchButton;
        }

        /// <summary>
        /// Gets or sets the text of the <b>"Find What:"</b> label.
        /// </summary>
        [C1Description("TextSearchPanelStrings.FindWhat", "Gets or sets the text of the \"Find What:\" label.")]
        public string FindWhat
        {
            get
            {
                return _rpc.PreviewTextSearchPanel.FindWhatText;
            }
            set
            {
                _rpc.PreviewTextSearchPanel.FindWhatText = value;
            }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes the <see cref="FindWhat"/> property.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes the <see cref="FindWhat"/> property.
        /// </returns>
        protected internal bool ShouldSerializeFindWhat()
        {
            // True whenever the panel's label text differs from the localized default.
            return this.FindWhat != Strings.TextSearch.FindWhat;
        }

        /// <summary>
        /// Resets the <see cref="FindWhat"/> property to its default value.
        /// </summary>
        protected internal void ResetFindWhat()
        {
            this.FindWhat = Strings.TextSearch.FindWhat;
        }

        /// <summary>
        /// Gets or sets the text of the <b>"Match Case"</b> checkbox.
        /// </summary>
        [C1Description("TextSearchPanelStrings.MatchCase", "Gets or sets the text of the \"Match Case\" checkbox.")]
        public string MatchCase
        {
            get
            {
                return _rpc.PreviewTextSearchPanel.MatchCaseText;
            }
            set
            {
                _rpc.PreviewTextSearchPanel.MatchCaseText = value;
            }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes the <see cref="MatchCase"/> property.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes the <see cref="MatchCase"/> property.
        /// </returns>
        protected internal bool ShouldSerializeMatchCase()
        {
            // True whenever the panel's checkbox text differs from the localized default.
            return this.MatchCase != Strings.TextSearch.MatchCase;
        }

        /// <summary>
        /// Resets the <see cref="MatchCase"/> property to its default value.
        /// </summary>
        protected internal void ResetMatchCase()
        {
            this.MatchCase = Strings.TextSearch.MatchCase;
        }

        /// <summary>
        /// Gets or sets the text of the <b>"Math Whole Word"</b> checkbox.
        /// </summary>
        [C1Description("TextSearchPanelStrings.MatchWord", "Gets or sets the text of the \"Math Whole Word\" checkbox.")]
        public string MatchWord
        {
            get
            {
                return _rpc.PreviewTextSearchPanel.MatchWordText;
            }
            set
            {
                _rpc.PreviewTextSearchPanel.MatchWordText = value;
            }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes the <see cref="MatchWord"/> property.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes the <see cref="MatchWord"/> property.
        /// </returns>
        protected internal bool ShouldSerializeMatchWord()
        {
            // The name must match MatchWord for the designer to pair this method with the
            // property.
            return this.MatchWord != Strings.TextSearch.MatchWord;
        }

        /// <summary>
        /// Resets the <see cref="MatchWord"/> property to its default value.
        /// </summary>
        protected internal void ResetMatchWord()
        {
            this.MatchWord = Strings.TextSearch.MatchWord;
        }


        /// <summary>
        /// Gets or sets the text of the <b>"Search Up"</b> checkbox.
        /// </summary>
        [C1Description("TextSearchPanelStrings.SearchUp", "Gets or sets the text of the \"Search Up\" checkbox.")]
        public string SearchUp
        {
            get
            {
                return _rpc.PreviewTextSearchPanel.SearchUpText;
            }
            set
            {
                _rpc.PreviewTextSearchPanel.SearchUpText = value;
            }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes the <see cref="SearchUp"/> property.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes the <see cref="SearchUp"/> property.
        /// </returns>
        protected internal bool ShouldSerializeSearchUp()
        {
            // True whenever the panel's checkbox text differs from the localized default.
            return this.SearchUp != Strings.TextSearch.SearchUp;
        }

        /// <summary>
        /// Resets the <see cref="SearchUp"/> property to its default value.
        /// </summary>
        protected internal void ResetSearchUp()
        {
            this.SearchUp = Strings.TextSearch.SearchUp;
        }

        /// <summary>
        /// Gets or sets the text of the caption of the <b>"Text"</b> column in the result list.
        /// </summary>
        [C1Description("TextSearchPanelStrings.TextCaption", "Gets or sets the text of the caption of the \"Text\" column in the result list.")]
        public string TextCaption
        {
            get
            {
                return _rpc.PreviewTextSearchPanel.TextCaptionText;
            }
            set
            {
                _rpc.PreviewTextSearchPanel.TextCaptionText = value;
            }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes the <see cref="TextCaption"/> property.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes the <see cref="TextCaption"/> property.
        /// </returns>
        protected internal bool ShouldSerializeTextCaption()
        {
            // True whenever the result-list column caption differs from the localized default.
            return this.TextCaption != Strings.TextSearch.TextCaption;
        }

        /// <summary>
        /// Resets the <see cref="TextCaption"/> property to its default value.
        /// </summary>
        protected internal void ResetTextCaption()
        {
            this.TextCaption = Strings.TextSearch.TextCaption;
        }

        /// <summary>
        /// Gets or sets the text of the caption of the <b>"Page"</b> column in the result list.
        /// </summary>
        [C1Description("TextSearchPanelStrings.PageCaption", "Gets or sets the text of the caption of the \"Page\" column in the result list.")]
        public string PageCaption
        {
            get
            {
                return _rpc.PreviewTextSearchPanel.PageCaptionText;
            }
            set
            {
                _rpc.PreviewTextSearchPanel.PageCaptionText = value;
            }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes the <see cref="PageCaption"/> property.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes the <see cref="PageCaption"/> property.
        /// </returns>
        protected internal bool ShouldSerializePageCaption()
        {
            // True whenever the result-list column caption differs from the localized default.
            return this.PageCaption != Strings.TextSearch.PageCaption;
        }

        /// <summary>
        /// Resets the <see cref="PageCaption"/> property to its default value.
        /// </summary>
        protected internal void ResetPageCaption()
        {
            this.PageCaption = Strings.TextSearch.PageCaption;
        }

    }
}
