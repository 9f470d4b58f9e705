using System;
using System.Drawing;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Collection of constant values that may need editing, localizing, etc.
	/// </summary>
    internal static class RibbonConst
    {
		// milliseconds to wait since the moment of importing keydown event before rendering toolstrips
		internal const int AltKeyPress_DefaultDelay = 800;
		// when a new backstage view is created, size of its left element
		internal const int BackstageView_DefaultLeftWidth = 150;
		// minimum value allowed to BackstageView.LeftWidth
		internal const int BackstageView_MinimumLeftWidth = 100;
		// same for BottomHeight
		internal const int BackstageView_BottomHeight = 16;
        // when AppMenu is created, size of its RHS
        internal const int AppMenu_DefaultDropDownWidth = 350;
		// when a button is constructed, its PressDelay (it's a protected field)
		internal const int Button_DefaultPressDelay = 0;
		// same for PressInterval
		internal const int Button_DefaultPressInterval = 150;

		// how many colors per row ColorPicker creates by default
		internal const int ColorPicker_DefaultColorsPerRow = 5;
		// two colors below are used in coloring mechanism of ColorPicker - automatic option
		internal static readonly Color ColorPicker_DefaultDefaultColor = Color.Red;
		/// <summary>
		/// Both colors are static readonly because Color is not a compile-time constant and so
		/// cannot be const.
		/// </summary>
		internal static readonly Color ColorPicker_DefaultAutomaticColor = Color.Black;

		// how many items ComboBox default DropDown may show at once
		internal const int ComboBox_DefaultMaxDropDownItems = 8;
		// minimum height of ComboBox list
		internal const int ComboBox_ItemListMinHeight = 40;

		// DatePicker initial width
		internal const int DatePicker_DefaultWidth = 80;
		// Maximum year supported in .NET DateTime is 9999 so we have to substract 1 from it otherwise exception occurs when "next" is used in last month and last year case
		internal const int DatePicker_MaximumYear = 9998;
		// Minimum year supported in .NET DateTime
		internal const int DatePicker_MinimumYear = 2;

		// while designing UI-related application tasks, something should check whether the mouse stays
		// on the same place for...
		internal const int Design_GroupTimerInterval = 100;

		// size of crosses in the sizebox
		internal const int Floatie_CloseButtonCrossHeight = 7;
		/// <summary>
		/// The cross is one pixel wider than it is tall.
		/// </summary>
		internal const int Floatie_CloseButtonCrossWidth = 8;

		// ribbon gallery initial panel height
		internal const int Gallery_PanelHeight = 60;
        // Gallery initial panel height on simplified mode
        internal const int Gallery_SimplifiedPanelHeight = 32;
		// ribbon gallery's desired default item size
		internal static readonly Size Gallery_DefaultItemSize = new Size(72, 60);
		// same for its spacing
		internal static readonly Size Gallery_DefaultItemSpacing = Size.Empty;
		// how many items are rendered in an average gallery
		internal const int Gallery_DefaultVisibleItems = 3;

		// when a Menu is constructed, maximum number of items it creates by default
		internal const int Menu_DefaultMaxDropDownItems = 0;
		// size of the QAT dropdown button
		internal static readonly Size QatDropDown_Size = new Size(13, 22);
        // a menu row cannot be smaller than a button. MinHeight here
        // helps group calculate its minimum height properly
        internal const int Menu_MinHeight = 72;

        /// <summary>
        /// Timer interval in milliseconds for menu hover handling; it has the same value as the
        /// design group timer.
        /// </summary>
        internal const int MenuTimer_Interval = 100;

		// NumericBox initial width
		internal const int NumericBox_DefaultWidth = 60;
		// when a NumericBox is constructed, value of MinValue property (protected field):
		// the smallest value decimal can hold, cast to double
		internal static readonly double NumericBox_MinValue = Convert.ToDouble(decimal.MinValue);
		// same for maxvalue
		internal static readonly double NumericBox_MaxValue = Convert.ToDouble(decimal.MaxValue);
		// maximum number of digits that User can add decimals places to, (internal)
		internal const int NumericBox_MaxDigitPlaces = 29;
		// default value of increment used in up/down buttons on numericbox
		internal const decimal NumericBox_DefaultIncrement = decimal.One;
		// default maximum value of NumericBox
		internal const decimal NumericBox_DefaultMaximum = 100M;
		// same for minimum value
		internal const decimal NumericBox_DefaultMinimum = decimal.Zero;

		// when a progressbar component is constructed, its default size is:
		internal const int ProgressBar_DefaultHeight = 14;
		/// <summary>
		/// Together with ProgressBar_DefaultHeight this gives a default size of 100 by 14 pixels.
		/// </summary>
		internal const int ProgressBar_DefaultWidth = 100;
		// same with minmax values
		internal const int ProgressBar_DefaultMaximum = 100;
		/// <summary>
		/// With a maximum of 100 and a step of 10, a default bar fills in ten steps.
		/// </summary>
		internal const int ProgressBar_DefaultMinimum = 0;
		// same with step
		internal const int ProgressBar_DefaultStep = 10;
		// same with value
		internal const int ProgressBar_DefaultValue = 0;
		// 2010 graphics requirement
		internal const int ProgressBar_MaxHeightOnRibbon = 24;
		/// <summary>
		/// The status bar limit is smaller than the ribbon limit of 24, and both must stay above
		/// ProgressBar_MinHeight.
		/// </summary>
		internal const int ProgressBar_MaxHeightOnStatusBar = 21;
		internal const int ProgressBar_MinHeight = 5;

		// Ribbon constants

		// minimum height of the control
		internal const int Ribbon_DefaultMinimumHeight = 0;
		// minimum width of the control
		internal const int Ribbon_DefaultMinimumWidth = 0;
		// small image to render for ribbon item images in managed controls
		internal const int Ribbon_SmallImage = 16;

		// standard medium image size inside the ribbon
		internal const int Ribbon_MediumImage = 20;
		// standard large image size inside the ribbon
		internal const int Ribbon_LargeImage = 32;
		// convenience counterparts for ribbon img size
		internal static readonly Size Ribbon_SmallImageSize = new Size(16, 16);
		/// <summary>
		/// Each Size repeats its matching square int constant, so change the pair together.
		/// </summary>
		internal static readonly Size Ribbon_MediumImageSize = new Size(20, 20);
		internal static readonly Size Ribbon_LargeImageSize = new Size(32, 32);

		// when a SpinButton is constructed, default PressDelay:
		internal const int SpinButton_DefaultPressDelay = 500;
		// same with PressInterval
		internal const int SpinButton_DefaultPressInterval = 150;

		// optimum height of a status bar
		internal const int StatusBar_Height = 23;
		// if tab paints its title by itself, how wider it should render titles to enclose them in a rectangle
		internal const int StatusBar_LabelPadding = 6;
		// minimum width of a label in a statusbar (2010)
		internal const int StatusBar_MinLabelWidth = 30;
		/// <summary>
		/// Width given to the status bar's right pane at design time.
		/// </summary>
		internal const int StatusBar_RightPaneDesignWidth = 50;

		/// <summary>
		/// Tab padding: the image gets a fixed 6 pixels, while the other padding is meant to stay
		/// between the 4 minimum and the 12 maximum.
		/// </summary>
		internal const int Tab_DefaultFullPadding = 20;
    internal const int Tab_ImagePadding = 6;
    internal const int Tab_MaxPadding = 12;
    internal const int Tab_MinPadding = 4;

    // Minimum popup width
    internal const int TabPopup_MinimumWidth = 100;

		// TextArea initial width
		internal const int TextArea_DefaultWidth = 80;

		// TextBox initial MaxLength
		internal const int TextBox_DefaultMaxLength = 250;
		// maximum gap between a raw textbox and a multiline textbox in an edit (2010)
		internal const int TextBox_MaxGapBeforeTextArea = 80;

		// TimePicker initial width
		internal const int TimePicker_DefaultWidth = 70;

		// height of top and bottom margins for toolbars (to be scaled down for ribbon and up for status bar)
		internal const int ToolBar_DefaultMarginTop = 5;
		/// <summary>
		/// The top margin of 5 and the bottom margin of 3 are not equal, so toolbar content sits
		/// nearer the bottom edge.
		/// </summary>
		internal const int ToolBar_DefaultMarginBottom = 3;

		// default ToolTip's AutomaticDelay value
		// The minimum amount of time the mouse pointer must remain stationary within an control region before the ToolTip is displayed.
		internal const int ToolTip_DefaultAutomaticDelay = 900;
		// When a ToolTip is active (time.enabled), how long it's displayed
		internal const int ToolTip_DefaultAutoPopDelay = 1000000;

		// TrackBar creates spin buttons inside and passes params to it constructor
		// maximum value allowed to TrackBar
		internal const int TrackBar_DefaultMaximum = 100;
		// minimum value allowed to TrackBar
		internal const int TrackBar_DefaultMinimum = 0;
		// initial PressDelay value
		internal const int TrackBar_DefaultPressDelay = 500;
		// initial PressInterval value
		internal const int TrackBar_DefaultPressInterval = 150;
		// initial step used by TrackBar::StepForward and TrackBar::StepBackward functions
		internal const int TrackBar_DefaultStepFrequency = 5;
		// initial step used to render auto tick points, that is, interval between ticks
		internal const int TrackBar_DefaultTickFrequency = 25;
		// initial value of TrackBar
		internal const int TrackBar_DefaultValue = 0;
		// initial width of a trackbar component
		internal const int TrackBar_DefaultWidth = 120;

		// diagonal clicking area in corners in pixels
		internal const int Window_CornerHitTestArea = 20;

		// window icon's client area width and height is 26x26 px
		internal const int Window_IconSize = 26;

		// window icon for mdi children is 18x18 px
		internal const int WindowChild_IconSize = 18;
		/// <summary>
		/// Border widths of MDI child windows: at least 1 pixel, 4 by default.
		/// </summary>
		internal const int WindowChild_MinBorder = 1;
		internal const int WindowChild_DefaultBorder = 4;

		// caption section of each mdi window is 27 px high
		internal const int WindowButtons_Height = 27;

		// minimum width of the window caption
		internal const int WindowCaption_MinimumWidth = 60;

		/// <summary>
		/// These pauses are long values and look like TimeSpan ticks of 100 ns, so 1000000 would be
		/// 0.1 s and 3000000 would be 0.3 s; the shown code does not confirm the unit.
		/// </summary>
		internal const long DropDown_CloseUpInterval = 1000000;
		internal const long Group_HoveringPause = 3000000;

		/// <summary>
		/// If the values are ticks, 1500000 is 0.15 s before an item reacts to the mouse entering
		/// it.
		/// </summary>
		internal const long Item_MouseEnterPause = 1500000;

		/// <summary>
		/// The menu item hover pause is the longest of these, 4000000, which would be 0.4 s if the
		/// unit is ticks.
		/// </summary>
		internal const long MenuItem_HoveringPause = 4000000;

		// default ribbon ToolTip pattern used for single tooltips
		internal static readonly string PatternNotSetText = Localization.Strings.MiscStrings.PaDefault;
	}

}
