using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using C1.Win.RibbonPreview.Localization;

namespace C1.Win.RibbonPreview
{
    /// <summary>
    /// Contains references to the elements of the search bar control.
    /// </summary>
    [TypeConverter(typeof(UnsortedExpandableConverter))]
    public class SearchBarElements
    {
        /// <summary>
        /// Each field wraps a search-bar item that the control already owns. All are created once
        /// and never reassigned.
        /// </summary>
        private ButtonPreviewElement _closeSearch;
        private TextBoxPreviewElement _searchTextBox;
        private ButtonPreviewElement _searchNext;
        private ButtonPreviewElement _searchPrev;
        private ButtonPreviewElement _matchCase;
        private ButtonPreviewElement _matchWholeWord;
        /// <summary>
        /// The three separators are wrapped here but have no public property in this class.
        /// </summary>
        private BasePreviewElement _separator1;
        private BasePreviewElement _separator2;
        private BasePreviewElement _separator3;


        /// <summary>
        /// Every wrapper receives false as its last argument, which is the same for all search-bar
        /// items. The control's item fields must exist before this runs.
        /// </summary>
        internal SearchBarElements(C1RibbonPreview rpc)
        {
            // The action value ties this wrapper to the CloseSearch command of the control.
            _closeSearch = new ButtonPreviewElement(rpc, rpc._closeSearchButton, RibbonPreviewAction.CloseSearch, false);
            // The text box is wrapped with its own element type, so it exposes a different set of
            // settings from the buttons.
            _searchTextBox = new TextBoxPreviewElement(rpc, rpc._searchTextBox, RibbonPreviewAction.SearchTextBox, false);
            _searchNext = new ButtonPreviewElement(rpc, rpc._searchNextButton, RibbonPreviewAction.SearchNext, false);
            _searchPrev = new ButtonPreviewElement(rpc, rpc._searchPrevButton, RibbonPreviewAction.SearchPrev, false);
            _matchCase = new ButtonPreviewElement(rpc, rpc._matchCaseButton, RibbonPreviewAction.MatchCase, false);
            _matchWholeWord = new ButtonPreviewElement(rpc, rpc._matchWholeWordButton, RibbonPreviewAction.MatchWholeWord, false);
            // All three separators share a single action value. The action alone cannot tell them
            // apart, only the wrapped item can.
            _separator1 = new BasePreviewElement(rpc, rpc._sbSearchSeparator1, RibbonPreviewAction.SearchBarSeparator, false);
            _separator2 = new BasePreviewElement(rpc, rpc._sbSearchSeparator2, RibbonPreviewAction.SearchBarSeparator, false);
            _separator3 = new BasePreviewElement(rpc, rpc._sbSearchSeparator3, RibbonPreviewAction.SearchBarSeparator, false);
        }

        /// <summary>
        /// Gets the element for the <b>CloseSearch</b> action.
        /// </summary>
        [C1Description("SearchBarElements.CloseSearch", "Gets the element for the CloseSearch action.")]
        [TypeConverter(typeof(GenericExpandableConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonPreviewElement CloseSearch
        {
            // Returns the shared wrapper, so property-grid edits apply directly to the live
            // button.
            get { return _closeSearch; }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes properties.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes properties.
        /// </returns>
        protected bool ShouldSerializeCloseSearch()
        {
            // The designer locates this method by name. It must stay named after the CloseSearch
            // property.
            return Util.ShouldSerializeObject(_closeSearch);
        }

        /// <summary>
        /// Gets the element for the <b>SearchTextBox</b> item.
        /// </summary>
        [C1Description("SearchBarElements.SearchTextBox", "Gets the element for the SearchTextBox item.")]
        [TypeConverter(typeof(GenericExpandableConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TextBoxPreviewElement SearchTextBox
        {
            get { return _searchTextBox; }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes properties.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes properties.
        /// </returns>
        protected bool ShouldSerializeSearchTextBox()
        {
            // The text box is serialized only when the helper finds non-default settings on its
            // wrapper.
            return Util.ShouldSerializeObject(_searchTextBox);
        }

        /// <summary>
        /// Gets the element for the <b>SearchNext</b> action.
        /// </summary>
        [C1Description("SearchBarElements.SearchNext", "Gets the element for the SearchNext action.")]
        [TypeConverter(typeof(GenericExpandableConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonPreviewElement SearchNext
        {
            get { return _searchNext; }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes properties.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes properties.
        /// </returns>
        protected bool ShouldSerializeSearchNext()
        {
            // The name must match SearchNext for the designer to pair it with the property.
            return Util.ShouldSerializeObject(_searchNext);
        }
        
        /// <summary>
        /// Gets the element for the <b>SearchPrev</b> action.
        /// </summary>
        [C1Description("SearchBarElements.SearchPrev", "Gets the element for the SearchPrev action.")]
        [TypeConverter(typeof(GenericExpandableConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonPreviewElement SearchPrev
        {
            get { return _searchPrev; }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes properties.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes properties.
        /// </returns>
        protected bool ShouldSerializeSearchPrev()
        {
            // The name must match SearchPrev for the designer to pair it with the property.
            return Util.ShouldSerializeObject(_searchPrev);
        }

        /// <summary>
        /// Gets the element for the <b>MatchCase</b> action.
        /// </summary>
        [C1Description("SearchBarElements.MatchCase", "Gets the element for the MatchCase action.")]
        [TypeConverter(typeof(GenericExpandableConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonPreviewElement MatchCase
        {
            get { return _matchCase; }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes properties.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes properties.
        /// </returns>
        protected bool ShouldSerializeMatchCase()
        {
            // The name must match MatchCase for the designer to pair it with the property.
            return Util.ShouldSerializeObject(_matchCase);
        }

        /// <summary>
        /// Gets the element for the <b>MatchWholeWord</b> action.
        /// </summary>
        [C1Description("SearchBarElements.MatchWholeWord", "Gets the element for the MatchWholeWord action.")]
        [TypeConverter(typeof(GenericExpandableConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonPreviewElement MatchWholeWord
        {
            get { return _matchWholeWord; }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes properties.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes properties.
        /// </returns>
        protected bool ShouldSerializeMatchWholeWord()
        {
            // The name must match MatchWholeWord for the designer to pair it with the property.
            return Util.ShouldSerializeObject(_matchWholeWord);
        }

    }
}
