using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using C1.Win.RibbonPreview.Localization;

namespace C1.Win.RibbonPreview
{
    /// <summary>
    /// Contains references to the elements of the status bar.
    /// </summary>
    [TypeConverter(typeof(UnsortedExpandableConverter))]
    public class StatusBarElements
    {
        /// <summary>
        /// Each field wraps a status-bar item that the control already owns. All are created once
        /// and never reassigned.
        /// </summary>
        private LabelPreviewElement _statusLabel;
        private BasePreviewElement _progressBar;
        private ButtonPreviewElement _pageViewSingle;
        private ButtonPreviewElement _pageViewContinuous;
        private ButtonPreviewElement _pageViewTwoUp;
        private ButtonPreviewElement _pageViewTwoUpContinuous;
        private BasePreviewElement _zoomTrack;
        private ButtonPreviewElement _zoomLevel;

        /// <summary>
        /// The control's status-bar item fields must exist before this runs. Every wrapper is
        /// created with false as its last argument.
        /// </summary>
        internal StatusBarElements(C1RibbonPreview rpc)
        {
            // The label gets its own element type, while the progress bar and zoom track use the
            // base type with its smaller set of settings.
            _statusLabel = new LabelPreviewElement(rpc, rpc._statusLabel, RibbonPreviewAction.StatusLabel, false);
            _progressBar = new BasePreviewElement(rpc, rpc._sbProgressBar, RibbonPreviewAction.ProgressBar, false);
            _pageViewSingle = new ButtonPreviewElement(rpc, rpc._singlePageButton, RibbonPreviewAction.PageViewSingle, false);
            _pageViewContinuous = new ButtonPreviewElement(rpc,  rpc._continuousViewButton, RibbonPreviewAction.PageViewContinuous , false);
            _pageViewTwoUp = new ButtonPreviewElement(rpc, rpc._twoPagesButton, RibbonPreviewAction.PageViewTwoUp, false);
            _pageViewTwoUpContinuous = new ButtonPreviewElement(rpc, rpc._twoPagesContinuousButton, RibbonPreviewAction.PageViewTwoUpContinuous, false);
            _zoomTrack = new BasePreviewElement(rpc, rpc._zoomTrackBar, RibbonPreviewAction.ZoomTrack, false);
            _zoomLevel = new ButtonPreviewElement(rpc, rpc._sbZoomLevelButton, RibbonPreviewAction.ZoomLevel, false);
        }

        /// <summary>
        /// Gets the element for the <b>StatusLabel</b> item.
        /// </summary>
        [C1Description("StatusBarElements.StatusLabel", "Gets the element for the StatusLabel item.")]
        [TypeConverter(typeof(GenericExpandableConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public LabelPreviewElement StatusLabel
        {
            // Returns the shared wrapper, so property-grid edits apply directly to the live label.
            get { return _statusLabel; }
        }

        /// <summary>
        /// Gets the element for the <b>ProgressBar</b> item.
        /// </summary>
        [C1Description("StatusBarElements.ProgressBar", "Gets the element for the ProgressBar item.")]
        [TypeConverter(typeof(GenericExpandableConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BasePreviewElement ProgressBar
        {
            get { return _progressBar; }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes properties.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes properties.
        /// </returns>
        protected bool ShouldSerializeProgressBar()
        {
            // The designer locates this method by name. It must stay named after the ProgressBar
            // property.
            return Util.ShouldSerializeObject(_progressBar);
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes properties.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes properties.
        /// </returns>
        protected bool ShouldSerializeStatusLabel()
        {
            // The name must match StatusLabel for the designer to pair it with the property. Its
            // position in the file does not matter.
            return Util.ShouldSerializeObject(_statusLabel);
        }

        /// <summary>
        /// Gets the element for the <b>PageViewSingle</b> action.
        /// </summary>
        [C1Description("StatusBarElements.PageViewSingle", "Gets the element for the PageViewSingle action.")]
        [TypeConverter(typeof(GenericExpandableConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonPreviewElement PageViewSingle
        {
            get { return _pageViewSingle; }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes properties.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes properties.
        /// </returns>
        protected bool ShouldSerializePageViewSingle()
        {
            // The name must match PageViewSingle for the designer to pair it with the property.
            return Util.ShouldSerializeObject(_pageViewSingle);
        }




        /// <summary>
        /// Gets the element for the <b>PageViewContinuous</b> action.
        /// </summary>
        [C1Description("StatusBarElements.PageViewContinuous", "Gets the element for the PageViewContinuous action.")]
        [TypeConverter(typeof(GenericExpandableConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonPreviewElement PageViewContinuous
        {
            get { return _pageViewContinuous; }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes properties.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes properties.
        /// </returns>
        protected bool ShouldSerializePageViewContinuous()
        {
            // The name must match PageViewContinuous for the designer to pair it with the
            // property.
            return Util.ShouldSerializeObject(_pageViewContinuous);
        }


        /// <summary>
        /// Gets the element for the <b>PageViewTwoUp</b> action.
        /// </summary>
        [C1Description("StatusBarElements.PageViewTwoUp", "Gets the element for the PageViewTwoUp action.")]
        [TypeConverter(typeof(GenericExpandableConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonPreviewElement PageViewTwoUp
        {
            get { return _pageViewTwoUp; }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes properties.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes properties.
        /// </returns>
        protected bool ShouldSerializePageViewTwoUp()
        {
            // The name must match PageViewTwoUp for the designer to pair it with the property.
            return Util.ShouldSerializeObject(_pageViewTwoUp);
        }

        /// <summary>
        /// Gets the element for the <b>PageViewTwoUpContinuous</b> action.
        /// </summary>
        [C1Description("StatusBarElements.PageViewTwoUpContinuous", "Gets the element for the PageViewTwoUpContinuous action.")]
        [TypeConverter(typeof(GenericExpandableConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonPreviewElement PageViewTwoUpContinuous
        {
            get { return _pageViewTwoUpContinuous; }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes properties.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes properties.
        /// </returns>
        protected bool ShouldSerializePageViewTwoUpContinuous()
        {
            // The name must match PageViewTwoUpContinuous for the designer to pair it with the
            // property.
            return Util.ShouldSerializeObject(_pageViewTwoUpContinuous);
        }

        /// <summary>
        /// Gets the element for the <b>ZoomTrack</b> item.
        /// </summary>
        [C1Description("StatusBarElements.ZoomTrack", "Gets the element for the ZoomTrack item.")]
        [TypeConverter(typeof(GenericExpandableConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BasePreviewElement ZoomTrack
        {
            get { return _zoomTrack; }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes properties.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes properties.
        /// </returns>
        protected bool ShouldSerializeZoomTrack()
        {
            // The zoom track is serialized only when its wrapper holds non-default settings.
            return Util.ShouldSerializeObject(_zoomTrack);
        }

        /// <summary>
        /// Gets the element for the <b>ZoomLevel</b> action.
        /// </summary>
        [C1Description("StatusBarElements.ZoomLevel", "Gets the element for the ZoomLevel action.")]
        [TypeConverter(typeof(GenericExpandableConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonPreviewElement ZoomLevel
        {
            get { return _zoomLevel; }
        }

        /// <summary>
        /// This method returns a value indicating whether this serializes properties.
        /// </summary>
        /// <returns>
        /// This method returns a value indicating whether this serializes properties.
        /// </returns>
        protected bool ShouldSerializeZoomLevel()
        {
            // The name must match ZoomLevel for the designer to pair it with the property.
            return Util.ShouldSerializeObject(_zoomLevel);
        }
    }
}
