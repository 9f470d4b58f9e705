/*
 * Builds and holds the layout styles for one ribbon or status-bar control: fourteen Style arrays,
 * each indexed by its own enum, plus a few font heights and a content-area height derived from the
 * control's current RibbonStyle. The constructor allocates only the arrays that suit the control
 * kind. Refresh then rebuilds the styles from the RibbonStyle's font, flag, color, brush and
 * constant sets, and each indexer setter stamps a style with its enum member's name as it is
 * stored. Until Refresh runs, the allocated arrays hold only nulls. Its trailing clone assignments
 * depend on base styles set earlier in the same call.
 */
using System;
using System.Drawing;
using C1.Framework;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Indexers are chosen by the enum type of the argument, so the same this[...] syntax reaches a
	/// different array for each enum family. Ribbon-only arrays stay null for a status-bar set, and
	/// the status-bar array stays null for a ribbon set. Reading or writing the wrong family
	/// therefore throws NullReferenceException instead of returning null.
	/// </summary>
	internal class XStyleSet
	{
		/// <summary>
		/// Enum.GetNames returns names in ascending order of their values. Position i holds the
		/// name of the member whose value is i only while an enum's values run 0, 1, 2 and so on
		/// without gaps. The indexers depend on that when they cast a member to int and use it for
		/// both the Style array and this names array. These static arrays are filled once, when the
		/// type is first used, and every instance shares them.
		/// </summary>
		private static string[] _formAreaStyleNames = Enum.GetNames(typeof(XFormAreaStyles));
		private static string[] _ribbonStyleNames = Enum.GetNames(typeof(XRibbonStyles));
		private static string[] _appMenuStyleNames = Enum.GetNames(typeof(XAppMenuStyles));
		private static string[] _backstageViewStyleNames = Enum.GetNames(typeof(XBackStageViewStyles));
		private static string[] _qatStyleNames = Enum.GetNames(typeof(XQatStyles));
		private static string[] _groupStyleNames = Enum.GetNames(typeof(XGroupStyles));
		private static string[] _statusBarStyleNames = Enum.GetNames(typeof(XStatusBarStyles));
		private static string[] _commonStyleNames = Enum.GetNames(typeof(XCommonStyles));
		private static string[] _elementStyleNames = Enum.GetNames(typeof(XElementStyles));
		private static string[] _comboEditStyleNames = Enum.GetNames(typeof(XComboEditStyles));
		private static string[] _dropDownStyleNames = Enum.GetNames(typeof(XDropDownStyles));
		private static string[] _galleryStyleNames = Enum.GetNames(typeof(XGalleryStyles));
		private static string[] _calendarStyleNames = Enum.GetNames(typeof(XCalendarStyles));
		/// <summary>
		/// Each names array's Length also sizes the matching Style array in the constructor. A
		/// member added to one of these enums therefore gets a slot in sets built after the change,
		/// and the setter finds its name at the same index.
		/// </summary>
		private static string[] _menuStyleNames = Enum.GetNames(typeof(XMenuStyles));

		// Ribbon 용 스타일셋 생성자.
        internal XStyleSet(IRibbonControl ribbonControl)
		{
            // The control is kept because Refresh reads its RibbonStyle and Font on each call. A
            // change to either on the control reaches these styles only when Refresh is called
            // again.
            _ribbonControl = ribbonControl;
            // A C1Ribbon gets the form-area, ribbon, app-menu, backstage, QAT and group arrays,
            // and any other IRibbonControl gets the status-bar array instead. Refresh repeats this
            // same type test to decide which slots to fill, so the two tests must stay in step. If
            // Refresh took the ribbon branch for a control that got the status-bar arrays, the
            // first form-area assignment would throw.
            if (ribbonControl is C1Ribbon)
            {
                _formAreaStyles = new Style[_formAreaStyleNames.Length];
                _ribbonStyles = new Style[_ribbonStyleNames.Length];
                _appMenuStyles = new Style[_appMenuStyleNames.Length];
                _backstageViewStyles = new Style[_appMenuStyleNames.Length];
                _qatStyles = new Style[_qatStyleNames.Length];
                _groupStyles = new Style[_groupStyleNames.Length];
            }
            else
                _statusBarStyles = new Style[_statusBarStyleNames.Length];
            // The common, element, combo-edit, drop-down, gallery, calendar and menu arrays are
            // allocated for both control kinds. Refresh fills them after its type test, for any
            // control.
            _commonStyles = new Style[_commonStyleNames.Length];
            _elementStyles = new Style[_elementStyleNames.Length];
            _comboEditStyles = new Style[_comboEditStyleNames.Length];
            _dropDownStyles = new Style[_dropDownStyleNames.Length];
            _galleryStyles = new Style[_galleryStyleNames.Length];
            _calendarStyles = new Style[_calendarStyleNames.Length];
            _menuStyles = new Style[_menuStyleNames.Length];
		}
		// 스타일 set.
        private Style[] _formAreaStyles;
        private Style[] _ribbonStyles;
        private Style[] _appMenuStyles;
        private Style[] _backstageViewStyles;
        /// <summary>
        /// Null for a non-ribbon control. Refresh tests it against null before writing the QAT
        /// image clones near its end.
        /// </summary>
        private Style[] _qatStyles;
        private Style[] _groupStyles;
        /// <summary>
        /// Null for a C1Ribbon, and allocated only for other controls. Refresh tests it against
        /// null before writing the status-bar image clones near its end.
        /// </summary>
        private Style[] _statusBarStyles;
        private Style[] _commonStyles;
        private Style[] _elementStyles;
        private Style[] _comboEditStyles;
        private Style[] _dropDownStyles;
        private Style[] _galleryStyles;
        private Style[] _calendarStyles;
        private Style[] _menuStyles;

        // 컨트롤.
        private IRibbonControl _ribbonControl;
        /// <summary>
        /// Holds null until the first Refresh. Refresh assigns the control's current RibbonStyle
        /// here before it builds any style, so anything that reads RibbonStyle from this set during
        /// the rebuild sees the new value.
        /// </summary>
        private RibbonStyle _ribbonStyle;

        // 스타일 get, set.
        internal Style this[XFormAreaStyles styleElement] { get { return _formAreaStyles[(int)styleElement]; } set { int index = (int)styleElement; value.Name = _formAreaStyleNames[index]; _formAreaStyles[index] = value; } }
        internal Style this[XRibbonStyles styleElement] { get { return _ribbonStyles[(int)styleElement]; } set { int index = (int)styleElement; value.Name = _ribbonStyleNames[index]; _ribbonStyles[index] = value; } }
        internal Style this[XAppMenuStyles styleElement] { get { return _appMenuStyles[(int)styleElement]; } set { int index = (int)styleElement; value.Name = _appMenuStyleNames[index]; _appMenuStyles[index] = value; } }
        internal Style this[XBackStageViewStyles styleElement] { get { return _backstageViewStyles[(int)styleElement]; } set { int index = (int)styleElement; value.Name = _backstageViewStyleNames[index]; _backstageViewStyles[index] = value; } }
        internal Style this[XQatStyles styleElement] { get { return _qatStyles[(int)styleElement]; } set { int index = (int)styleElement; value.Name = _qatStyleNames[index]; _qatStyles[index] = value; } }
        internal Style this[XGroupStyles styleElement] { get { return _groupStyles[(int)styleElement]; } set { int index = (int)styleElement; value.Name = _groupStyleNames[index]; _groupStyles[index] = value; } }
        /// <summary>
        /// This indexer works only in a set built for a non-ribbon control. For a C1Ribbon,
        /// _statusBarStyles is null, so both the getter and the setter throw.
        /// </summary>
        internal Style this[XStatusBarStyles styleElement] { get { return _statusBarStyles[(int)styleElement]; } set { int index = (int)styleElement; value.Name = _statusBarStyleNames[index]; _statusBarStyles[index] = value; } }
        internal Style this[XCommonStyles styleElement] { get { return _commonStyles[(int)styleElement]; } set { int index = (int)styleElement; value.Name = _commonStyleNames[index]; _commonStyles[index] = value; } }
        internal Style this[XElementStyles styleElement] { get { return _elementStyles[(int)styleElement]; } set { int index = (int)styleElement; value.Name = _elementStyleNames[index]; _elementStyles[index] = value; } }
        internal Style this[XComboEditStyles styleElement] { get { return _comboEditStyles[(int)styleElement]; } set { int index = (int)styleElement; value.Name = _comboEditStyleNames[index]; _comboEditStyles[index] = value; } }
        internal Style this[XDropDownStyles styleElement] { get { return _dropDownStyles[(int)styleElement]; } set { int index = (int)styleElement; value.Name = _dropDownStyleNames[index]; _dropDownStyles[index] = value; } }
        internal Style this[XGalleryStyles styleElement] { get { return _galleryStyles[(int)styleElement]; } set { int index = (int)styleElement; value.Name = _galleryStyleNames[index]; _galleryStyles[index] = value; } }
        internal Style this[XCalendarStyles styleElement] { get { return _calendarStyles[(int)styleElement]; } set { int index = (int)styleElement; value.Name = _calendarStyleNames[index]; _calendarStyles[index] = value; } }
        internal Style this[XMenuStyles styleElement] { get { return _menuStyles[(int)styleElement]; } set { int index = (int)styleElement; value.Name = _menuStyleNames[index]; _menuStyles[index] = value; } }

        // 폰트 높이들.
        internal int TextFontHeight;
        /// <summary>
        /// All four heights are zero until Refresh runs. Refresh recomputes each one as its font's
        /// Font.Height plus 2 pixels.
        /// </summary>
        internal int GroupTextFontHeight;
        internal int MenuBoldFontHeight;
        internal int MenuHeaderFontHeight;

	    // 샘플에 그려질 폰트.
		internal Font SampleFont;
		/// <summary>
		/// Cached by Refresh from SampleFont.SizeInPoints, so it matches the sample font only as of
		/// the last Refresh.
		/// </summary>
		internal float SampleFontSize;

        // 간소화된 Tab의 높이.
		internal int SimplifiedInnerContentAreaHeight;
        // 리본스타일 set get.
        internal RibbonStyle RibbonStyle { get { return _ribbonStyle; } }
        // 컨트롤 set get.
        internal IRibbonControl RibbonControl { get { return _ribbonControl; } }

		// 스타일셋 리프레시.
		internal void Refresh()
		{
            // Reads the style once and uses that single instance for the whole rebuild, so every
            // style built in one call comes from the same RibbonStyle. Refresh replaces the slots
            // it touches with new Style objects. It must be called again whenever the control's
            // RibbonStyle or Font changes, because nothing else in this class updates the stored
            // styles.
            RibbonStyle ribbonStyle = _ribbonControl.RibbonStyle;

            // 각 리본전체 스타일별 색, 브러시, 상수, 플래그셋의 holder list.
			StyleColorSet colorSet = ribbonStyle.ColorSet;
			StyleBrushSet brushSet = ribbonStyle.BrushSet;
			// The constant-set values are used in two ways below. Some go straight into Thickness
			// or Size as given; others are passed through Util.ThickScale together with literal
			// numbers.
			StyleConstSet constSet = ribbonStyle.ConstSet;

            // 리본스타일 설정.
            _ribbonStyle = ribbonStyle;

            // 폰트관련 변수 저장 및 계산.
			Font baseFont = _ribbonControl.Font;

			// Each font comes from FontSet through GetFont, with the control's own Font as the
			// base. The text font f and its flag p are reused by most text styles below, including
			// the ribbon, tab popup, group popup, QAT text, group button text, common text, combo
			// item, calendar and menu text entries.
			Font f = ribbonStyle.FontSet[StyleFont.Text].GetFont(baseFont);
			bool p = ribbonStyle.FlagSet[StyleFlag.TextFontPadding];
			// Font.Height is the font's line spacing in pixels, and 2 is added to it. For example,
			// a text font with Height 15 gives TextFontHeight 17. The sum does not depend on the
			// padding flag p, which is only handed to the styles.
			TextFontHeight = f.Height + 2;

			Font groupFont = ribbonStyle.FontSet[StyleFont.GroupText].GetFont(baseFont);
			bool groupPadding = ribbonStyle.FlagSet[StyleFlag.GroupTextFontPadding];
			// Uses the same Height + 2 rule for the group caption font. In the ribbon branch,
			// groupFont and groupPadding are used again only by GroupLabelText.
			GroupTextFontHeight = groupFont.Height + 2;

			Font boldFont = ribbonStyle.FontSet[StyleFont.MenuBold].GetFont(baseFont);
			bool boldPadding = ribbonStyle.FlagSet[StyleFlag.MenuBoldFontPadding];
			// boldFont and boldPadding feed only the XMenuStyles.BoldText entry further down. The
			// bold menu height is computed here even for a status-bar set.
			MenuBoldFontHeight = boldFont.Height + 2;

			Font headerFont = ribbonStyle.FontSet[StyleFont.MenuHeader].GetFont(baseFont);
			bool headerPadding = ribbonStyle.FlagSet[StyleFlag.MenuHeaderFontPadding];
			// headerFont and headerPadding feed only the XMenuStyles.HeaderText entry further
			// down.
			MenuHeaderFontHeight = headerFont.Height + 2;

			// SampleFont is obtained the same way as the other fonts but gets no height entry. Its
			// point size comes from Font.SizeInPoints, which gives points whatever unit the font
			// was created in.
			SampleFont = ribbonStyle.FontSet[StyleFont.FontSample].GetFont(baseFont);
			SampleFontSize = SampleFont.SizeInPoints;

            // Starts from the raw constant. In the ribbon branch only, the padding Height of
            // TabPagesArea and then of TabContentArea is subtracted. For a status-bar set the
            // constant is kept unchanged. Example: a constant of 100 with padding Heights of 1 and
            // 3 would end at 96.
            SimplifiedInnerContentAreaHeight = ribbonStyle.ConstSet[StyleConst.SimplifiedContentAreaHeight];


            // One style local and one dStyle local serve every entry. style is rebound to a fresh
            // Style before each slot. dStyle is rebuilt only for entries that need a border, a
            // border brush, a background brush provider or a fore color, and it is passed to
            // Freeze in place of DynamicStyle.Empty.
            Style style;
            DynamicStyle dStyle;

            // 리본 컨트롤 일때와
            if (this._ribbonControl is C1Ribbon)
            {
                // This branch must run only when the constructor allocated the ribbon arrays, and
                // the type test above ensures that. Most entries follow the same steps: construct
                // a Style with this set, set its layout properties, assign it through the indexer
                // so it gets its name, and then, for many entries, call Freeze.
                style = new Style(this);
                style.ImageScaling = ImageScaling.NoScale;
                this[XFormAreaStyles.FormIcon] = style;
                // The indexer assignment comes before Freeze here and in the other frozen entries,
                // so the name is already set when the style is frozen. DynamicStyle.Empty is
                // passed when the entry has no border, brush or color of its own.
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.VerticalAlignment = Alignment.Near;
                // Only the first two Thickness arguments are nonzero, and they come from the
                // FormIconOffsetX and FormIconOffsetY constants as given, without Util scaling.
                style.Padding = new Thickness(constSet[StyleConst.FormIconOffsetX], constSet[StyleConst.FormIconOffsetY], 0, 0);
                this[XFormAreaStyles.FormIconArea] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.HorizontalAlignment = Alignment.StretchFar;
                style.VerticalAlignment = Alignment.StretchFar;
                this[XFormAreaStyles.WindowCaptionArea] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.VerticalAlignment = Alignment.Near;
                this[XFormAreaStyles.WindowButtonArea] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.BackImageAlignment = ImageAlignment.Center;
                style.BackImageScaling = ImageScaling.LeftRightSplit;       // 버튼에 쓰이는 바탕이미지가 몇 버전 몇 서브버전이냐에 따라 달라짐.
                // Unlike the form-area entries around it, WindowButton is stored without a Freeze
                // call. Several button, text and image entries below are also left unfrozen.
                this[XFormAreaStyles.WindowButton] = style;

                style = new Style(this);
                style.Font = f;
                style.FontPadding = p;
                style.HorizontalAlignment = Alignment.StretchFar;
                // The top-level Ribbon entry takes the shared text font f with flag p and a
                // horizontal StretchFar alignment.
                this[XRibbonStyles.Ribbon] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.BackImageScaling = ImageScaling.LeftRightSplit;       // 리본탭 영역에 그려지는 이미지가 몇 버전 몇 서브버전이냐에 따라 달라짐.
                style.BackImageAlignment = ImageAlignment.Left;
                this[XRibbonStyles.RibbonHeaderArea] = style;

                style = new Style(this);
                style.Padding = Util.ThickScale(1, 1, 0, 1);
                this[XRibbonStyles.RibbonBottomArea] = style;
                dStyle = new DynamicStyle(style);
                // RibbonBottomArea and TabScrollableArea both take their background from the
                // FormBackground3 brush provider. Each does so through its own DynamicStyle built
                // over the style that is about to be frozen.
                dStyle.BackBrushProvider = brushSet.GetBrushProvider(StyleBrush.FormBackground3);
                style.Freeze(dStyle);

                style = new Style(this);
                this[XRibbonStyles.TabScrollableArea] = style;
                dStyle = new DynamicStyle(style);
                dStyle.BackBrushProvider = brushSet.GetBrushProvider(StyleBrush.FormBackground3);
                style.Freeze(dStyle);

                style = new Style(this);
                // The first and third arguments are Util.Scale(5). The second and fourth come
                // directly from the TabGroupTopLineHeight and TabGroupBottomPadding constants.
                style.Padding = new Thickness(Util.Scale(5), constSet[StyleConst.TabGroupTopLineHeight], Util.Scale(5), constSet[StyleConst.TabGroupBottomPadding]);
                style.HorizontalAlignment = Alignment.StretchNear;
                style.VerticalAlignment = Alignment.StretchNear;
                this[XRibbonStyles.ContextTabGroup] = style;

                style = new Style(this);
                this[XRibbonStyles.ContextTabPlace] = style;

                style = new Style(this);
                style.Font = ribbonStyle.FontSet[StyleFont.TabGroup].GetFont(baseFont);
                style.FontPadding = ribbonStyle.FlagSet[StyleFlag.TabGroupFontPadding];
                // HotkeyPrefix.None draws an ampersand in the context-tab group caption as a
                // literal character. The tab texts below use Hide, which drops the ampersand and
                // draws no underline.
                style.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
                style.WordWrap = false;
                this[XRibbonStyles.TabGroupText] = style;

                style = new Style(this);
                style.VerticalAlignment = Alignment.StretchFar;
                this[XRibbonStyles.TabArea] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.Padding = Util.ThickScale(12, 2, 12, 2);
                style.ChildSpacing = Util.SizeScale(2, 0);
                style.VerticalAlignment = Alignment.StretchNear;
                // Tab uses the same padding numbers, child spacing and vertical alignment as the
                // app-menu AppButton entry further down, except that its left padding is 12 where
                // AppButton's is 10.
                this[XRibbonStyles.Tab] = style;

                style = new Style(this);
                style.Font = ribbonStyle.FontSet[StyleFont.TabText].GetFont(baseFont);
                style.FontPadding = ribbonStyle.FlagSet[StyleFlag.TabTextFontPadding];
                style.HorizontalAlignment = Alignment.StretchNear;
                style.VerticalAlignment = Alignment.StretchNear;
                style.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
                style.WordWrap = false;
                this[XRibbonStyles.TabText] = style;

                style = new Style(this);
                // TabHotText repeats TabText's settings but takes its font from
                // StyleFont.TabHotText. Both entries read the TabTextFontPadding flag.
                style.Font = ribbonStyle.FontSet[StyleFont.TabHotText].GetFont(baseFont);
                style.FontPadding = ribbonStyle.FlagSet[StyleFlag.TabTextFontPadding];
                style.HorizontalAlignment = Alignment.StretchNear;
                style.VerticalAlignment = Alignment.StretchNear;
                style.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
                style.WordWrap = false;
                this[XRibbonStyles.TabHotText] = style;

                style = new Style(this);
                style.ImageAlignment = ImageAlignment.Center;
                style.ImageScaling = ImageScaling.NoScale;
                // TabImage is centered and unscaled, the same ImageScaling.NoScale choice made for
                // FormIcon.
                this[XRibbonStyles.TabImage] = style;

                style = new Style(this);
                style.VerticalAlignment = Alignment.StretchFar;
                style.HorizontalAlignment = Alignment.Near;
                style.Padding = Util.ThickScale(0, 0, 0, 1);
                this[XRibbonStyles.TabPagesArea] = style;
                // TabPagesArea's DynamicStyle sets a bottom-only border in the TabBorder color
                // over the TabBackground2 brush provider. TabPopup below builds the same pair for
                // its own style.
                dStyle = new DynamicStyle(style);
                dStyle.Border = Util.ThickScale(0, 0, 0, 1);
                dStyle.BorderBrush = colorSet.GetBrush(StyleColor.TabBorder);
                dStyle.BackBrushProvider = brushSet.GetBrushProvider(StyleBrush.TabBackground2);
                style.Freeze(dStyle);
                // Takes this style's padding Height off SimplifiedInnerContentAreaHeight.
                // TabContentArea repeats the subtraction below, so the final value is the constant
                // minus both paddings.
                SimplifiedInnerContentAreaHeight -= style.Padding.Height;

                style = new Style(this);
                style.VerticalAlignment = Alignment.Far;
                style.HorizontalAlignment = Alignment.StretchFar;
                this[XRibbonStyles.TabArrowPanel] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.VerticalAlignment = Alignment.StretchNear;
                style.HorizontalAlignment = Alignment.StretchNear;
                style.Padding = Util.ThickScale(7, 4, 7, 4);
                // TabArrowButton gets padding but no Freeze, while its panel TabArrowPanel just
                // above is frozen with DynamicStyle.Empty.
                this[XRibbonStyles.TabArrowButton] = style;

                style = new Style(this);
                style.VerticalAlignment = Alignment.StretchNear;
                style.HorizontalAlignment = Alignment.StretchNear;
                this[XRibbonStyles.TabArrow] = style;

                style = new Style(this);
                style.Padding = Util.ThickScale(0, 3, 0, 0);
                style.VerticalAlignment = Alignment.Far;
                style.HorizontalAlignment = Alignment.Near;
                this[XRibbonStyles.TabContentArea] = style;
                style.Freeze(DynamicStyle.Empty);
                // This is the second and last reduction of the simplified content height. A
                // status-bar set reaches neither subtraction.
                SimplifiedInnerContentAreaHeight -= style.Padding.Height;

                style = new Style(this);
                style.Font = f;
                style.FontPadding = p;
                style.Padding = Util.ThickScale(0, 3, 0, 1);
                style.VerticalAlignment = Alignment.Far;
                style.HorizontalAlignment = Alignment.StretchFar;
                // TabPopup combines the shared text font with the same bottom border and
                // TabBackground2 brush as TabPagesArea, plus its own padding and Far vertical
                // alignment.
                this[XRibbonStyles.TabPopup] = style;
                dStyle = new DynamicStyle(style);
                dStyle.Border = Util.ThickScale(0, 0, 0, 1);
                dStyle.BorderBrush = colorSet.GetBrush(StyleColor.TabBorder);
                dStyle.BackBrushProvider = brushSet.GetBrushProvider(StyleBrush.TabBackground2);
                style.Freeze(dStyle);

                style = new Style(this);
                style.Font = f;
                style.FontPadding = p;
                style.Padding = Util.ThickScale(1, 3, 1, 1);
                style.HorizontalAlignment = Alignment.Near;
                style.VerticalAlignment = Alignment.StretchFar;
                this[XRibbonStyles.GroupPopup] = style;
                dStyle = new DynamicStyle(style);
                dStyle.Border = Util.ThickScale(1);
                // GroupPopup's border is set by Util.ThickScale(1) in the GroupPopupBorder color,
                // and its background comes from the GroupPopupBackground brush provider.
                dStyle.BorderBrush = colorSet.GetBrush(StyleColor.GroupPopupBorder);
                dStyle.BackBrushProvider = brushSet.GetBrushProvider(StyleBrush.GroupPopupBackground);
                style.Freeze(dStyle);

                style = new Style(this);
                style.HorizontalAlignment = Alignment.Near;
                style.VerticalAlignment = Alignment.Near;
                style.Padding = Util.ThickScale(0, 0, 0, 1);
                this[XRibbonStyles.ConfigToolBar] = style;
                dStyle = new DynamicStyle(style);
                // ConfigToolBar takes only a background, the TabBackground2 brush provider also
                // used by TabPagesArea and TabPopup, and has no border.
                dStyle.BackBrushProvider = brushSet.GetBrushProvider(StyleBrush.TabBackground2);
                style.Freeze(dStyle);

                style = new Style(this);
                style.VerticalAlignment = Alignment.Near;
                style.Padding = Util.ThickScale(0, 0, 0, 1);
                this[XRibbonStyles.ChildButtonArea] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.HorizontalAlignment = Alignment.Near;
                style.VerticalAlignment = Alignment.Near;
                this[XRibbonStyles.TopToolBar] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.HorizontalAlignment = Alignment.Near;
                style.VerticalAlignment = Alignment.Near;
                this[XRibbonStyles.BottomToolBar] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.HorizontalAlignment = Alignment.StretchFar;
                this[XAppMenuStyles.AppMenu] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.Padding = Util.ThickScale(0, 0, 1, 0);
                this[XAppMenuStyles.AppMenuArea] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.Padding = Util.ThickScale(10, 2, 12, 2);
                style.ChildSpacing = Util.SizeScale(2, 0);
                style.VerticalAlignment = Alignment.StretchNear;
                this[XAppMenuStyles.AppButton] = style;

                style = new Style(this);
                // Uses the same unscaled numbers as AppButton's padding, but passes them through
                // four Util.Scale calls instead of one Util.ThickScale. The backstage
                // AppPaneButton below is written the same way.
                style.Padding = new Thickness(Util.Scale(10), Util.Scale(2), Util.Scale(12), Util.Scale(2));
                style.ChildSpacing = Util.SizeScale(2, 0);
                style.VerticalAlignment = Alignment.StretchNear;
                this[XAppMenuStyles.AppPaneButton] = style;

                style = new Style(this);
                style.Font = ribbonStyle.FontSet[StyleFont.AppButtonText].GetFont(baseFont);
                style.FontPadding = ribbonStyle.FlagSet[StyleFlag.AppButtonTextFontPadding];
                style.HorizontalAlignment = Alignment.StretchNear;
                style.VerticalAlignment = Alignment.StretchNear;
                style.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
                style.Margins = Util.ThickScale(4, 0, 2, 0);
                style.WordWrap = false;
                this[XAppMenuStyles.AppButtonText] = style;

                style = new Style(this);
                // AppButtonHotText repeats AppButtonText but takes its font from
                // StyleFont.AppButtonHotText. Both read the AppButtonTextFontPadding flag and
                // share the 4,0,2,0 margins.
                style.Font = ribbonStyle.FontSet[StyleFont.AppButtonHotText].GetFont(baseFont);
                style.FontPadding = ribbonStyle.FlagSet[StyleFlag.AppButtonTextFontPadding];
                style.HorizontalAlignment = Alignment.StretchNear;
                style.VerticalAlignment = Alignment.StretchNear;
                style.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
                style.Margins = Util.ThickScale(4, 0, 2, 0);
                style.WordWrap = false;
                this[XAppMenuStyles.AppButtonHotText] = style;

                style = new Style(this);
                style.Margins = Util.ThickScale(2, 0);
                this[XAppMenuStyles.AppButtonImage] = style;

                style = new Style(this);
                style.HorizontalAlignment = Alignment.Near;
                style.VerticalAlignment = Alignment.Near;
                this[XAppMenuStyles.AppMenuTopArea] = style;

                style = new Style(this);
                style.VerticalAlignment = Alignment.StretchFar;
                style.HorizontalAlignment = Alignment.StretchFar;
                this[XAppMenuStyles.AppMenuMiddleArea] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.HorizontalAlignment = Alignment.StretchFar;
                this[XAppMenuStyles.AppMenuLeftRightPane] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                this[XAppMenuStyles.AppMenuVerticalBorder] = style;
                dStyle = new DynamicStyle(style);
                // The vertical border is set up as a background fill from the DropDownBorder
                // color's brush provider, not through DynamicStyle.Border. AppMenuItemSeparator
                // below is filled the same way.
                dStyle.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.DropDownBorder);
                style.Freeze(dStyle);

                style = new Style(this);
                // The left margin is the LargeMenuSeparatorLeftPadding constant passed into
                // Util.ThickScale, unlike the form-icon offsets, which go into Thickness as given.
                style.Margins = Util.ThickScale(constSet[StyleConst.LargeMenuSeparatorLeftPadding], 0, 0, 0);
                this[XAppMenuStyles.AppMenuItemSeparator] = style;
                dStyle = new DynamicStyle(style);
                dStyle.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.DropDownBorder);
                style.Freeze(dStyle);

                style = new Style(this);
                style.Padding = Util.ThickScale(1, 4, 4, 4);
                style.HorizontalAlignment = Alignment.Far;
                style.VerticalAlignment = Alignment.StretchFar;
                this[XAppMenuStyles.AppMenuBottomArea] = style;
                dStyle = new DynamicStyle(style);
                dStyle.Border = Util.ThickScale(1);
                // AppMenuBottomArea sets a border on all sides with Util.ThickScale(1) in the
                // DropDownBorder color, and no background brush.
                dStyle.BorderBrush = colorSet.GetBrush(StyleColor.DropDownBorder);
                style.Freeze(dStyle);

                style = new Style(this);
                style.ChildSpacing = Util.SizeScale(3, 0);
                this[XAppMenuStyles.AppMenuBottomPane] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.HorizontalAlignment = Alignment.Near;
                style.VerticalAlignment = Alignment.StretchNear;
                style.ChildSpacing = Util.SizeScale(3, 0);
                style.Padding = Util.ThickScale(3, 3, 5, 3);
                this[XAppMenuStyles.BottomButton] = style;

                style = new Style(this);
                style.HorizontalAlignment = Alignment.StretchFar;
                style.VerticalAlignment = Alignment.StretchFar;
                this[XAppMenuStyles.ListItem] = style;

                style = new Style(this);
                style.Padding = Util.ThickScale(0, 1);
                style.BackImageScaling = ImageScaling.ScaleBoth;
                this[XAppMenuStyles.ListItemSeparator] = style;
                dStyle = new DynamicStyle(style);
                dStyle.Border = Util.ThickScale(0, 1);
                // ListItemSeparator combines ScaleBoth back-image scaling with a 0,1 border and a
                // DropDownBorder background fill.
                dStyle.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.DropDownBorder);
                style.Freeze(dStyle);

                style = new Style(this);
                style.Padding = Util.ThickScale(6, 3, 4, 1);
                style.HorizontalAlignment = Alignment.Near;
                style.VerticalAlignment = Alignment.StretchNear;
                this[XAppMenuStyles.ListItemHeaderLabel] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.Padding = Util.ThickScale(6, 3, 4, 2);
                style.ChildSpacing = Util.SizeScale(4, 0);
                style.HorizontalAlignment = Alignment.Near;
                style.VerticalAlignment = Alignment.StretchNear;
                // ListItemLabel matches ListItemHeaderLabel's alignment and left and top padding.
                // It adds a child spacing of 4 and a bottom padding of 2 instead of 1.
                this[XAppMenuStyles.ListItemLabel] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.HorizontalAlignment = Alignment.Near;
                style.VerticalAlignment = Alignment.StretchNear;
                style.Margins = Util.ThickScale(0, 0, 1, 0);
                style.Padding = Util.ThickScale(4, 3, 4, 2);
                style.ChildSpacing = Util.SizeScale(4, 0);
                this[XAppMenuStyles.ListItemButton] = style;

                style = new Style(this);
                this[XBackStageViewStyles.BackstageView] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.Padding = Util.ThickScale(10, 2, 12, 2);
                style.ChildSpacing = Util.SizeScale(2, 0);
                style.VerticalAlignment = Alignment.StretchNear;
                this[XBackStageViewStyles.AppButton] = style;

                style = new Style(this);
                style.Padding = new Thickness(Util.Scale(10), Util.Scale(2), Util.Scale(12), Util.Scale(2));
                style.ChildSpacing = Util.SizeScale(2, 0);
                style.VerticalAlignment = Alignment.StretchNear;
                this[XBackStageViewStyles.AppPaneButton] = style;

                style = new Style(this);
                // Uses the same font and flag as the app-menu AppButtonText, but with Near instead
                // of StretchNear horizontal alignment. No backstage hot-text entry is set in this
                // method.
                style.Font = ribbonStyle.FontSet[StyleFont.AppButtonText].GetFont(baseFont);
                style.FontPadding = ribbonStyle.FlagSet[StyleFlag.AppButtonTextFontPadding];
                style.HorizontalAlignment = Alignment.Near;
                style.VerticalAlignment = Alignment.StretchNear;
                style.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
                style.Margins = Util.ThickScale(4, 0, 2, 0);
                style.WordWrap = false;
                this[XBackStageViewStyles.AppButtonText] = style;

                style = new Style(this);
                style.Margins = Util.ThickScale(2, 0);
                this[XBackStageViewStyles.AppButtonImage] = style;

                style = new Style(this);
                style.Margins = Util.ThickScale(constSet[StyleConst.LargeMenuSeparatorLeftPadding], 0, 0, 0);
                this[XBackStageViewStyles.ItemSeparator] = style;
                dStyle = new DynamicStyle(style);
                // Backstage item separators fill with the AppMenuTabLine color, while the app-menu
                // separators use DropDownBorder.
                dStyle.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.AppMenuTabLine);
                style.Freeze(dStyle);

                style = new Style(this);
                this[XBackStageViewStyles.TopArea] = style;

                style = new Style(this);
                style.HorizontalAlignment = Alignment.StretchFar;
                this[XBackStageViewStyles.LeftPane] = style;

                style = new Style(this);
                style.HorizontalAlignment = Alignment.StretchFar;
                // RightPane is frozen, but TopArea and LeftPane just above are stored without a
                // Freeze call.
                this[XBackStageViewStyles.RightPane] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.VerticalAlignment = Alignment.StretchNear;
                this[XQatStyles.TopQatArea] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.VerticalAlignment = Alignment.StretchNear;
                this[XQatStyles.QatRowPanel] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.VerticalAlignment = Alignment.StretchFar;
                style.HorizontalAlignment = Alignment.StretchFar;
                this[XQatStyles.QatDropDownRowPanel] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.HorizontalAlignment = Alignment.StretchFar;
                style.VerticalAlignment = Alignment.StretchNear;
                this[XQatStyles.QatDropDownOuter] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.Padding = Util.ThickScale(3, 0);
                style.VerticalAlignment = Alignment.StretchNear;
                this[XQatStyles.QatDropDown] = style;

                style = new Style(this);
                style.Padding = Util.ThickScale(2, 0);
                style.VerticalAlignment = Alignment.StretchNear;
                this[XQatStyles.QatShevron] = style;

                style = new Style(this);
                this[XQatStyles.QatDropDownArrow] = style;

                style = new Style(this);
                style.HorizontalAlignment = Alignment.Near;
                style.VerticalAlignment = Alignment.StretchFar;
                // The third Thickness argument is the QatIndent constant, used as given.
                // ShevronPane below reuses the same constant, unscaled, as its horizontal child
                // spacing.
                style.Padding = new Thickness(0, 0, constSet[StyleConst.QatIndent], 0);
                this[XQatStyles.BottomQat] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.HorizontalAlignment = Alignment.Near;
                style.VerticalAlignment = Alignment.StretchFar;
                this[XQatStyles.QatOuter] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.HorizontalAlignment = Alignment.Near;
                style.VerticalAlignment = Alignment.StretchFar;
                style.Margins = Util.ThickScale(2, 0);
                this[XQatStyles.QatLeftRightCell] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.Padding = Util.ThickScale(1);
                style.ChildSpacing = new Size(constSet[StyleConst.QatIndent], 0);
                this[XQatStyles.ShevronPane] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.HorizontalAlignment = Alignment.Near;
                style.VerticalAlignment = Alignment.StretchFar;
                this[XQatStyles.ShevronScrollableStack] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.Padding = Util.ThickScale(3, 0);
                this[XQatStyles.Separator] = style;
                dStyle = new DynamicStyle(style);
                dStyle.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.ItemSeparator);
                dStyle.Border = Util.ThickScale(3, 0, 3, 1);
                // The QAT Separator pairs the ItemSeparator brush provider with a 3,0,3,1 border.
                // GroupItemSeparator and ToolBarSeparator follow the same pattern with their own
                // border numbers.
                style.Freeze(dStyle);

                style = new Style(this);
                style.Font = f;
                style.FontPadding = p;
                style.HorizontalAlignment = Alignment.Near;
                style.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
                style.WordWrap = false;
                this[XQatStyles.QatText] = style;

                style = new Style(this);
                style.ImageScaling = ImageScaling.LeftRightSplit;
                style.ImageAlignment = ImageAlignment.Center;
                this[XQatStyles.QatButtonImage] = style;

                style = new Style(this);
                style.ImageScaling = ImageScaling.LeftRightSplit;
                style.ImageAlignment = ImageAlignment.Center;
                style.ImageAllowFlip = true;
                // The Flip entry differs from QatButtonImage only by ImageAllowFlip = true. The
                // same plain/Flip pairing recurs for the common button images and their clones.
                this[XQatStyles.QatButtonImageFlip] = style;

                style = new Style(this);
                style.VerticalAlignment = Alignment.StretchFar;
                style.Padding = Util.ThickScale(0, 1, 0, 4);
                this[XGroupStyles.GroupButtonOuter] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.VerticalAlignment = Alignment.Near;
                style.HorizontalAlignment = Alignment.StretchNear;
                style.Padding = Util.ThickScale(4, 0, 5, 0);
                style.ChildSpacing = Util.SizeScale(0, 1);
                this[XGroupStyles.GroupButtonInner] = style;

                style = new Style(this);
                style.HorizontalAlignment = Alignment.StretchNear;
                style.VerticalAlignment = Alignment.StretchNear;
                this[XGroupStyles.GroupImageBox] = style;
                dStyle = new DynamicStyle(style);
                dStyle.Border = Util.ThickScale(1);
                dStyle.BorderBrush = colorSet.GetBrush(StyleColor.GroupButtonBoxBorder);
                dStyle.BackBrushProvider = brushSet.GetBrushProvider(StyleBrush.GroupButtonBox);
                // GroupImageBox sets a border on all sides in the GroupButtonBoxBorder color over
                // the GroupButtonBox brush provider.
                style.Freeze(dStyle);

                style = new Style(this);
                style.ImageAlignment = ImageAlignment.Center;
                this[XGroupStyles.GroupImage] = style;
                style.Freeze(dStyle);

                style = new Style(this);
                style.Font = f;
                style.FontPadding = p;
                style.Margins = Util.ThickScale(0, 4, 0, 0);
                style.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
                style.WordWrap = false;
                this[XGroupStyles.GroupButtonText] = style;

                style = new Style(this);
                style.Margins = Util.ThickScale(0, 1, 0, 4);
                this[XGroupStyles.GroupSeparator] = style;
                dStyle = new DynamicStyle(style);
                dStyle.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.GroupSeparator);
                style.Freeze(dStyle);

                style = new Style(this);
                style.VerticalAlignment = Alignment.StretchFar;
                style.HorizontalAlignment = Alignment.StretchNear;
                this[XGroupStyles.CenterGroupPane] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.Padding = Util.ThickScale(4, 0);
                style.VerticalAlignment = Alignment.StretchNear;
                style.ChildSpacing = new Size(0, 1);
                this[XGroupStyles.GroupContentArea] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.Padding = Util.ThickScale(4, 0);
                this[XGroupStyles.GroupItemSeparator] = style;
                dStyle = new DynamicStyle(style);
                dStyle.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.ItemSeparator);
                // GroupItemSeparator's border of 4,7,4,7 is larger than its 4,0 padding, and its
                // line comes from the ItemSeparator brush provider.
                dStyle.Border = Util.ThickScale(4, 7, 4, 7);
                style.Freeze(dStyle);

                style = new Style(this);
                this[XGroupStyles.HiddenItemSeparator] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.HorizontalAlignment = Alignment.StretchFar;
                style.VerticalAlignment = Alignment.StretchFar;
                this[XGroupStyles.GroupCaptionArea] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.HorizontalAlignment = Alignment.StretchNear;
                style.VerticalAlignment = Alignment.StretchNear;
                style.Padding = Util.ThickScale(4, 0, 2, 1);
                this[XGroupStyles.GroupLabelArea] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.HorizontalAlignment = Alignment.StretchFar;
                style.VerticalAlignment = Alignment.StretchNear;
                style.Padding = Util.ThickScale(4, 0, 2, 1);
                this[XGroupStyles.TrimmedLabelArea] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                // GroupLabelText is the only entry that uses the group caption font and its
                // padding flag.
                style.Font = groupFont;
                style.FontPadding = groupPadding;
                style.HorizontalAlignment = Alignment.StretchNear;
                style.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
                style.WordWrap = false;
                this[XGroupStyles.GroupLabelText] = style;

                style = new Style(this);
                style.VerticalAlignment = Alignment.Far;
                this[XGroupStyles.LauncherOuter] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.Padding = Util.ThickScale(4);
                style.BackImageAlignment = ImageAlignment.Center;
                style.BackImageScaling = ImageScaling.LeftRightSplit;       // 런쳐에 쓰이는 바탕이미지가 몇 버전 몇 서브버전이냐에 따라 달라짐.
                // LauncherInner uses left-right-split back-image scaling with uniform padding of
                // 4, and it is left unfrozen.
                this[XGroupStyles.LauncherInner] = style;
            }
            // 상태바 스타일세팅일 때.
            else
            {
                // Runs for any control that is not a C1Ribbon and fills only status-bar slots; the
                // shared arrays are filled after this branch. StatusBar calls GetFont for the text
                // font again instead of reusing f, and sets no FontPadding.
                style = new Style(this);
                style.Font = ribbonStyle.FontSet[StyleFont.Text].GetFont(baseFont);
                this[XStatusBarStyles.StatusBar] = style;
                dStyle = new DynamicStyle(style);
                // The top-only border is a literal Thickness without Util scaling, drawn in the
                // StatusBarBorder color over the StatusBar brush provider.
                dStyle.Border = new Thickness(0, 1, 0, 0);
                dStyle.BorderBrush = colorSet.GetBrush(StyleColor.StatusBarBorder);
                dStyle.BackBrushProvider = brushSet.GetBrushProvider(StyleBrush.StatusBar);
                style.Freeze(dStyle);

                style = new Style(this);
                style.VerticalAlignment = Alignment.StretchNear;
                style.HorizontalAlignment = Alignment.Near;
                this[XStatusBarStyles.NotificationsArea] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.VerticalAlignment = Alignment.StretchNear;
                this[XStatusBarStyles.ViewControlsArea] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                this[XStatusBarStyles.AreaSeparator] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                this[XStatusBarStyles.SizingGrip] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.VerticalAlignment = Alignment.StretchFar;
                style.HorizontalAlignment = Alignment.StretchFar;
                style.Padding = Util.ThickScale(2, 8, 0, 0);
                this[XStatusBarStyles.SizingGripArea] = style;
                style.Freeze(DynamicStyle.Empty);

                style = new Style(this);
                style.HorizontalAlignment = Alignment.Near;
                style.VerticalAlignment = Alignment.StretchNear;
                style.ChildSpacing = Util.SizeScale(3, 0);
                // The top padding is the sum of two Util.Scale(1) results. StatusSplitButton,
                // StatusSplitDropDown and TextArea use the same top value, and StatusSplitDropDown
                // differs in its left value.
                style.Padding = new Thickness(Util.Scale(3), Util.Scale(1) + Util.Scale(1), Util.Scale(3), 0);
                this[XStatusBarStyles.StatusButton] = style;

                style = new Style(this);
                style.HorizontalAlignment = Alignment.Near;
                style.VerticalAlignment = Alignment.StretchFar;
                this[XStatusBarStyles.StatusSplit] = style;

                style = new Style(this);
                style.HorizontalAlignment = Alignment.Near;
                style.VerticalAlignment = Alignment.StretchNear;
                style.Padding = new Thickness(Util.Scale(3), Util.Scale(1) + Util.Scale(1), Util.Scale(3), 0);
                style.ChildSpacing = Util.SizeScale(3, 0);
                this[XStatusBarStyles.StatusSplitButton] = style;

                style = new Style(this);
                style.HorizontalAlignment = Alignment.Near;
                style.VerticalAlignment = Alignment.StretchNear;
                style.Padding = new Thickness(Util.Scale(2), Util.Scale(1) + Util.Scale(1), Util.Scale(3), 0);
                this[XStatusBarStyles.StatusSplitDropDown] = style;

                style = new Style(this);
                style.VerticalAlignment = Alignment.StretchFar;
                // The margins come from the two status-bar separator constants passed through
                // Util.ThickScale. The line itself is a background fill from the
                // StatusBarSeparator color.
                style.Margins = Util.ThickScale(constSet[StyleConst.StatusBarSeparatorHorizontalPadding], constSet[StyleConst.StatusBarSeparatorVerticalPadding]);
                this[XStatusBarStyles.ItemSeparator] = style;
                dStyle = new DynamicStyle(style);
                dStyle.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.StatusBarSeparator);
                style.Freeze(dStyle);

                style = new Style(this);
                style.HorizontalAlignment = Alignment.StretchNear;
                style.VerticalAlignment = Alignment.StretchNear;
                style.Padding = new Thickness(Util.Scale(3), Util.Scale(1) + Util.Scale(1), Util.Scale(3), 0);
                style.ChildSpacing = Util.SizeScale(3, 0);
                this[XStatusBarStyles.TextArea] = style;
                style.Freeze(DynamicStyle.Empty);
            }


            // 공통 스타일.
            style = new Style(this);
			// From here to the end, the code runs for both control kinds and writes into the
			// arrays the constructor allocates for every control. The exceptions are the two
			// null-guarded blocks near the end.
			style.HorizontalAlignment = Alignment.Far;
			style.VerticalAlignment = Alignment.StretchFar;
            this[XCommonStyles.FarHContents] = style;
			style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.HorizontalAlignment = Alignment.StretchFar;
            style.VerticalAlignment = Alignment.StretchFar;
            this[XCommonStyles.SpreadContents] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.HorizontalAlignment = Alignment.StretchFar;
            style.VerticalAlignment = Alignment.StretchFar;
            style.Margins = Util.ThickScale(4, 0, 0, 0);
            this[XCommonStyles.SpreadContentsIndent] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
			style.Font = f;
			style.FontPadding = p;
			style.HorizontalAlignment = Alignment.StretchNear;
            style.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
            style.WordWrap = false;
            this[XCommonStyles.CenteredText] = style;

            style = new Style(this);
			style.Font = f;
			style.FontPadding = p;
            // The margins are set explicitly to ThickScale(0,0,0,0). Apart from that, NormalText
            // has the same settings as OuterText below.
            style.Margins = Util.ThickScale(0, 0, 0, 0);
            style.HorizontalAlignment = Alignment.Near;
			style.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
			style.WordWrap = false;
            this[XCommonStyles.NormalText] = style;

            // Rebinds the local to the clone of NormalText. The indexer then names whatever Clone
            // returns ConfigText, and neither of these two entries is frozen.
            style = style.Clone();
            this[XCommonStyles.ConfigText] = style;

            style = new Style(this);
            style.Font = f;
            style.FontPadding = p;
            style.HorizontalAlignment = Alignment.Near;
			style.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
			style.WordWrap = false;
            this[XCommonStyles.OuterText] = style;

            style = new Style(this); 
            style.Font = f;
			style.FontPadding = p;
            style.HorizontalAlignment = Alignment.Near;
            // HotkeyPrefix.Show removes the ampersand and underlines the character after it. Among
            // the common text styles, only OuterTextWithHotKey uses Show.
            style.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
			style.WordWrap = false;
            this[XCommonStyles.OuterTextWithHotKey] = style;

            style = new Style(this);
            style.ImageAlignment = ImageAlignment.Center;
            style.ImageScaling = ImageScaling.LeftRightSplit;
            style.Margins = Util.ThickScale(0, 0, 0, 1);
            this[XCommonStyles.InnerButtonImage] = style;

            style = new Style(this);
            style.ImageAlignment = ImageAlignment.Center;
            style.ImageScaling = ImageScaling.LeftRightSplit;
            style.ImageAllowFlip = true;
            style.Margins = Util.ThickScale(0, 0, 0, 1);
            this[XCommonStyles.InnerButtonImageFlip] = style;

            style = new Style(this);
            style.ImageScaling = ImageScaling.LeftRightSplit;
            style.ImageAlignment = ImageAlignment.Center;
            this[XCommonStyles.ButtonImage] = style;

            style = new Style(this);
            style.ImageScaling = ImageScaling.LeftRightSplit;
			style.ImageAlignment = ImageAlignment.Center;
			style.ImageAllowFlip = true;
			this[XCommonStyles.ButtonImageFlip] = style;

			// These clones read ButtonImage and ButtonImageFlip, which are assigned just above.
			// Moved earlier, they would clone the previous Refresh's styles, or call Clone on a
			// null slot during the first Refresh.
			this[XCommonStyles.ConfigButtonImage] = this[XCommonStyles.ButtonImage].Clone();
			this[XCommonStyles.ConfigButtonImageFlip] = this[XCommonStyles.ButtonImageFlip].Clone();

            this[XCommonStyles.OuterButtonImage] = this[XCommonStyles.ButtonImage].Clone();
            this[XCommonStyles.OuterButtonImageFlip] = this[XCommonStyles.ButtonImageFlip].Clone();

            style = new Style(this);
            style.HorizontalAlignment = Alignment.StretchFar;
            this[XCommonStyles.DropDownToggleGroup] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.BackImageAlignment = ImageAlignment.Center;
            style.BackImageScaling = ImageScaling.LeftRightSplit;
            style.Padding = Util.ThickScale(1, 0);
            this[XCommonStyles.DropDownArrow] = style;
            // ToolBarArrow is a clone of DropDownArrow. OuterDropDownArrow below repeats the same
            // values as a fresh Style instead of a clone.
            this[XCommonStyles.ToolBarArrow] = style.Clone();

            style = new Style(this);
            style.BackImageAlignment = ImageAlignment.Center;
            style.BackImageScaling = ImageScaling.LeftRightSplit;
            style.Padding = Util.ThickScale(1, 0);
            this[XCommonStyles.OuterDropDownArrow] = style;

            style = new Style(this);
            style.HorizontalAlignment = Alignment.Near;
            style.VerticalAlignment = Alignment.StretchFar;
            this[XCommonStyles.ToolBar] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.Padding = Util.ThickScale(4, 0);
            this[XCommonStyles.ToolBarSeparator] = style;
            dStyle = new DynamicStyle(style);
            dStyle.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.ItemSeparator);
            // The ToolBarSeparator line comes from the ItemSeparator brush provider with a 4,0,4,1
            // border inside a 4,0 padding.
            dStyle.Border = Util.ThickScale(4, 0, 4, 1);
            style.Freeze(dStyle);

            style = new Style(this);
            style.HorizontalAlignment = Alignment.StretchFar;
            style.VerticalAlignment = Alignment.StretchFar;
            style.Padding = Util.ThickScale(0, 1, 0, 1);
            this[XCommonStyles.MoreSpreadContents] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.VerticalAlignment = Alignment.StretchFar;
            style.Padding = Util.ThickScale(0, 1, 0, 0);
            // TrackBarOuter starts the element styles, which cover the track bar, progress bar,
            // button and split families.
            this[XElementStyles.TrackBarOuter] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.VerticalAlignment = Alignment.StretchFar;
            this[XElementStyles.TrackBarInner] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.BackImageAlignment = ImageAlignment.Center;
            style.BackImageScaling = ImageScaling.LeftRightSplit;       // 컨트롤의 바탕색이 UX에 따라 달라지면 LRS 필요.
            style.Padding = Util.ThickScale(4, 0);
            this[XElementStyles.TrackBarButton] = style;

            style = new Style(this);
            style.VerticalAlignment = Alignment.StretchNear;
            style.HorizontalAlignment = Alignment.Near;
            this[XElementStyles.TrackBarSlider] = style;

            style = new Style(this);
            this[XElementStyles.TrackBarThumb] = style;

            style = new Style(this);
            style.VerticalAlignment = Alignment.StretchNear;
            style.Padding = Util.ThickScale(2, 1, 2, 0);
            this[XElementStyles.ProgressBarOuter] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            // ProgressBarInner's padding is built from the ProgressBarPadding constant alone,
            // passed to Thickness without Util scaling.
            style.Padding = new Thickness(constSet[StyleConst.ProgressBarPadding]);
            this[XElementStyles.ProgressBarInner] = style;

            style = new Style(this);
            // The progress fill scales its back image with ImageScaling.ScaleV. Nearby arrows and
            // buttons use LeftRightSplit.
            style.BackImageScaling = ImageScaling.ScaleV;
            this[XElementStyles.ProgressBarProgress] = style;

            style = new Style(this);
            style.HorizontalAlignment = Alignment.StretchNear;
            style.VerticalAlignment = Alignment.Near;
            style.Padding = Util.ThickScale(3, 3, 3, 1);
            this[XElementStyles.LargeButton] = style;

            style = new Style(this);
            style.HorizontalAlignment = Alignment.Near;
            style.VerticalAlignment = Alignment.StretchNear;
            style.ChildSpacing = Util.SizeScale(3, 0);
            style.Padding = Util.ThickScale(8, 3);
            this[XElementStyles.MediumButton] = style;

            style = new Style(this);
            style.HorizontalAlignment = Alignment.Near;
            style.VerticalAlignment = Alignment.StretchNear;
            style.ChildSpacing = Util.SizeScale(3, 0);
            style.Padding = Util.ThickScale(3);
            this[XElementStyles.SmallButton] = style;

            // ToolBarButton copies SmallButton right after SmallButton is stored. ToolBarSplit,
            // ToolBarSplitButton and ToolBarSplitDropDown below copy their Small counterparts the
            // same way.
            this[XElementStyles.ToolBarButton] = style.Clone();

            style = new Style(this);
            style.HorizontalAlignment = Alignment.StretchNear;
            style.VerticalAlignment = Alignment.StretchNear;
            style.ChildSpacing = Util.SizeScale(3, 1);
            style.Padding = Util.ThickScale(3, 1);
            this[XElementStyles.VerticalButton] = style;

            style = new Style(this);
            style.HorizontalAlignment = Alignment.StretchNear;
            style.VerticalAlignment = Alignment.StretchNear;
            style.ChildSpacing = Util.SizeScale(3, 0);
            style.Padding = Util.ThickScale(8);
            this[XElementStyles.MoreButton] = style;

            style = new Style(this);
            style.VerticalAlignment = Alignment.StretchNear;
            style.ChildSpacing = Util.SizeScale(3, 0);
            this[XElementStyles.Text2ArrowCell] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.BackImageAlignment = ImageAlignment.Center;
            style.BackImageScaling = ImageScaling.LeftRightSplit;
            // CheckBoxImage combines left-right-split back-image scaling with uneven 1,1,2,2
            // margins.
            style.Margins = Util.ThickScale(1,1,2,2);
            this[XElementStyles.CheckBoxImage] = style;

            style = new Style(this);
            style.HorizontalAlignment = Alignment.StretchFar;
            style.VerticalAlignment = Alignment.Near;
            style.ChildSpacing = Util.SizeScale(0, 1);
            // LargeSplit stacks its two parts with a vertical child spacing of 1. The button
            // part's padding leaves out the bottom, and the drop-down part's padding leaves out
            // the top.
            this[XElementStyles.LargeSplit] = style;

            style = new Style(this);
            style.HorizontalAlignment = Alignment.StretchNear;
            style.VerticalAlignment = Alignment.Near;
            style.Padding = Util.ThickScale(3, 3, 3, 0);
            this[XElementStyles.LargeSplitButton] = style;

            style = new Style(this);
            style.HorizontalAlignment = Alignment.StretchNear;
            style.VerticalAlignment = Alignment.Near;
            style.Padding = Util.ThickScale(3, 0, 3, 1);
            this[XElementStyles.LargeSplitDropDown] = style;

            style = new Style(this);
            style.HorizontalAlignment = Alignment.Near;
            style.VerticalAlignment = Alignment.StretchFar;
            this[XElementStyles.MediumSplit] = style;

            style = new Style(this);
            style.HorizontalAlignment = Alignment.Near;
            style.VerticalAlignment = Alignment.StretchNear;
            style.Padding = Util.ThickScale(8, 3);
            style.ChildSpacing = Util.SizeScale(3, 0);
            this[XElementStyles.MediumSplitButton] = style;

            style = new Style(this);
            style.HorizontalAlignment = Alignment.Near;
            style.VerticalAlignment = Alignment.StretchNear;
            style.Padding = Util.ThickScale(6, 3, 7, 3);
            this[XElementStyles.MediumSplitDropDown] = style;

            style = new Style(this);
            style.HorizontalAlignment = Alignment.StretchNear;
            style.VerticalAlignment = Alignment.Near;
            style.Padding = Util.ThickScale(3, 1, 3, 0);
            this[XElementStyles.VerticalSplitButton] = style;

            style = new Style(this);
            style.HorizontalAlignment = Alignment.StretchNear;
            style.VerticalAlignment = Alignment.Near;
            style.Padding = Util.ThickScale(3, 0, 3, 2);
            this[XElementStyles.VerticalSplitDropDown] = style;

            style = new Style(this);
            style.HorizontalAlignment = Alignment.Near;
            style.VerticalAlignment = Alignment.StretchFar;
            this[XElementStyles.SmallSplit] = style;

            this[XElementStyles.ToolBarSplit] = style.Clone();

            style = new Style(this);
            style.HorizontalAlignment = Alignment.Near;
            style.VerticalAlignment = Alignment.StretchNear;
            style.Padding = Util.ThickScale(3);
            style.ChildSpacing = Util.SizeScale(3, 0);
            this[XElementStyles.SmallSplitButton] = style;

            this[XElementStyles.ToolBarSplitButton] = style.Clone();
            
            style = new Style(this);
            style.HorizontalAlignment = Alignment.Near;
            style.VerticalAlignment = Alignment.StretchNear;
            style.Padding = Util.ThickScale(2, 3, 3, 3);
            this[XElementStyles.SmallSplitDropDown] = style;
            
            this[XElementStyles.ToolBarSplitDropDown] = style.Clone();


            style = new Style(this);
            style.HorizontalAlignment = Alignment.Near;
            style.VerticalAlignment = Alignment.StretchNear;
            style.Padding = Util.ThickScale(0, 0, 1, 0);
            style.ChildSpacing = Util.SizeScale(3, 0);
            // ComboEdit is frozen, while the TextBoxPanel and ComboPanel entries after it are not.
            // SmallComboEdit near the end of Refresh is cloned from ComboEdit.
            this[XComboEditStyles.ComboEdit] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.Padding = Util.ThickScale(3,1);
            style.VerticalAlignment = Alignment.StretchNear;
            this[XComboEditStyles.TextBoxPanel] = style;

            style = new Style(this);
            style.Padding = Util.ThickScale(1);
            style.VerticalAlignment = Alignment.StretchFar;
            this[XComboEditStyles.ComboPanel] = style;

            style = new Style(this);
            style.Padding = Util.ThickScale(2, 0);
            style.VerticalAlignment = Alignment.StretchNear;
            this[XComboEditStyles.ComboTextPanel] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.HorizontalAlignment = Alignment.Near;
            style.VerticalAlignment = Alignment.StretchNear;
            style.Padding = Util.ThickScale(3);
            this[XComboEditStyles.ComboDropDown] = style;

            style = new Style(this);
            style.HorizontalAlignment = Alignment.Near;
            style.VerticalAlignment = Alignment.StretchNear;
            style.Padding = Util.ThickScale(3, 1, 2, 1);
            this[XComboEditStyles.CalendarDropDown] = style;

            style = new Style(this);
            style.Padding = Util.ThickScale(1);
            style.VerticalAlignment = Alignment.StretchNear;
            this[XComboEditStyles.UpDownOuterPanel] = style;

            style = new Style(this);
            style.ChildSpacing = Util.SizeScale(2, 0);
            style.Padding = Util.ThickScale(2, 0, 0, 0);
            style.VerticalAlignment = Alignment.StretchNear;
            this[XComboEditStyles.UpDownTextPanel] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.Padding = Util.ThickScale(1, 0, 0, 0);
            this[XComboEditStyles.SpinPanel] = style;

            style = new Style(this);
            style.Padding = Util.ThickScale(4, 0);
            style.VerticalAlignment = Alignment.StretchNear;
            this[XComboEditStyles.SpinUpButton] = style;

            style = new Style(this);
            style.Padding = Util.ThickScale(4, 0);
            style.VerticalAlignment = Alignment.StretchNear;
            this[XComboEditStyles.SpinDownButton] = style;

            style = new Style(this);
            // BoxText takes f but sets no FontPadding. HotkeyPrefix.None keeps any ampersand in
            // the box text visible as a character.
            style.Font = f;
            style.VerticalAlignment = Alignment.StretchNear;
            style.HorizontalAlignment = Alignment.Near;
            style.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            style.WordWrap = false;
            this[XComboEditStyles.BoxText] = style;

            style = new Style(this);
            style.BackImageAlignment = ImageAlignment.Center;
            style.BackImageScaling = ImageScaling.LeftRightSplit;       // 버튼 내 이미지 LRS 필요.
            style.Padding = Util.ThickScale(1, 0);
            this[XComboEditStyles.SpinUpArrow] = style;

            style = new Style(this);
            style.BackImageAlignment = ImageAlignment.Center;
            style.BackImageScaling = ImageScaling.LeftRightSplit;       // 버튼 내 이미지 LRS 필요.
            style.Padding = Util.ThickScale(1, 0);
            // SpinUpArrow and SpinDownArrow carry identical settings. SpinUpButton and
            // SpinDownButton above are likewise identical.
            this[XComboEditStyles.SpinDownArrow] = style;

            style = new Style(this);
            style.HorizontalAlignment = Alignment.Near;
            style.VerticalAlignment = Alignment.StretchNear;
            style.Padding = Util.ThickScale(2, 0, 0, 0);
            style.ChildSpacing = Util.SizeScale(6, 0);
            this[XComboEditStyles.MenuComboBox] = style;

            style = new Style(this);
            style.HorizontalAlignment = Alignment.Near;
            style.VerticalAlignment = Alignment.StretchNear;
            style.Padding = Util.ThickScale(2, 1, 0, 1);
            style.ChildSpacing = Util.SizeScale(6, 0);
            this[XComboEditStyles.MorePaneComboBox] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            this[XDropDownStyles.ScrollBar] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.BackImageAlignment = ImageAlignment.Center;
            style.BackImageScaling = ImageScaling.LeftRightSplit;       // 버튼 내 이미지 LRS 필요.
            this[XDropDownStyles.ScrollArrow] = style;

            style = new Style(this);
            style.HorizontalAlignment = Alignment.StretchNear;
            style.VerticalAlignment = Alignment.StretchNear;
            this[XDropDownStyles.ScrollBarButton] = style;

            style = new Style(this);
            this[XDropDownStyles.ScrollBarThumb] = style;

            style = new Style(this);
            this[XDropDownStyles.ScrollBarPage] = style;

            style = new Style(this);
            style.HorizontalAlignment = Alignment.StretchNear;
            style.VerticalAlignment = Alignment.Near;
            style.Padding = Util.ThickScale(0, 3, 0, 0);
            // Cursors.SizeNS is the north-south resize cursor. Both combo grip panels set it, and
            // they differ only in their top padding.
            style.Cursor = System.Windows.Forms.Cursors.SizeNS;
            this[XDropDownStyles.ComboGripPanel] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.HorizontalAlignment = Alignment.StretchNear;
            style.VerticalAlignment = Alignment.Near;
            style.Padding = Util.ThickScale(0, 2, 0, 0);
            style.Cursor = System.Windows.Forms.Cursors.SizeNS;
            this[XDropDownStyles.ComboGripTopPanel] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            this[XDropDownStyles.ComboGripHandle] = style;

            style = new Style(this);
            style.HorizontalAlignment = Alignment.Near;
            style.VerticalAlignment = Alignment.StretchNear;
            style.Padding = Util.ThickScale(0, 0, 1, 0);
            this[XDropDownStyles.ComboItem] = style;

            style = new Style(this);
            style.Font = f;
            style.FontPadding = p;
            style.Margins = Util.ThickScale(0, 1, 0, 0);
            style.HorizontalAlignment = Alignment.Near;
            style.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            style.WordWrap = false;
            // ComboItemText uses HotkeyPrefix.None like BoxText, so item text is drawn with its
            // ampersands, and it has a 1-unit top margin.
            this[XDropDownStyles.ComboItemText] = style;

            style = new Style(this);
            style.Padding = Util.ThickScale(4, 4, 3, 4);
            this[XDropDownStyles.OptionalImageCell] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.HorizontalAlignment = Alignment.Near;
            style.VerticalAlignment = Alignment.StretchNear;
            style.Padding = Util.ThickScale(3, 2, 2, 2);
            this[XDropDownStyles.ComboLabelCell] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.HorizontalAlignment = Alignment.Near;
            style.VerticalAlignment = Alignment.StretchNear;
            style.Padding = Util.ThickScale(4, 2, 2, 1);
            this[XDropDownStyles.ComboLabel2Cell] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.HorizontalAlignment = Alignment.StretchFar;
            this[XDropDownStyles.Panel] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.Margins = Util.ThickScale(0, 1, 0, 1);
            this[XDropDownStyles.PanelSeparator] = style;
            dStyle = new DynamicStyle(style);
            dStyle.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.DropDownItemSeparator);
            // PanelSeparator's line is a background fill from the DropDownItemSeparator color with
            // 0,1,0,1 margins.
            style.Freeze(dStyle);


            style = new Style(this);
            this[XGalleryStyles.Gallery] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            // The margin mixes a Util.Scale(1) value with the ExpandedGalleryPadding constant,
            // which is used as given.
            style.Margins = new Thickness(Util.Scale(1), constSet[StyleConst.ExpandedGalleryPadding]);
            this[XGalleryStyles.OuterPanel] = style;
            dStyle = new DynamicStyle(style);
            dStyle.Border = Util.ThickScale(1);
            dStyle.BorderBrush = colorSet.GetBrush(StyleColor.BoxBorder);
            dStyle.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.DropDownBackground);
            // OuterPanel sets a border on all sides in the BoxBorder color over the
            // DropDownBackground color's brush provider.
            style.Freeze(dStyle);

            style = new Style(this);
            style.BackImageAlignment = ImageAlignment.Center;
            style.BackImageScaling = ImageScaling.LeftRightSplit;       // 버튼 내 이미지 LRS 필요.
            style.Margins = Util.ThickScale(0, 1, 1, 0);
            this[XGalleryStyles.UpScrollButton] = style;

            style = new Style(this);
            style.BackImageAlignment = ImageAlignment.Center;
            style.BackImageScaling = ImageScaling.LeftRightSplit;       // 버튼 내 이미지 LRS 필요.
            style.Margins = Util.ThickScale(0, 0, 1, 0);
            this[XGalleryStyles.DownScrollButton] = style;

            style = new Style(this);
            style.BackImageAlignment = ImageAlignment.Center;
            style.BackImageScaling = ImageScaling.LeftRightSplit;       // 버튼 내 이미지 LRS 필요.
            style.Margins = Util.ThickScale(0, 0, 1, 1);
            // The gallery scroll and drop-down buttons share centered left-right-split back
            // images. Only their margins differ.
            this[XGalleryStyles.DropDownButton] = style;

            style = new Style(this);
            style.BackImageAlignment = ImageAlignment.Center;
            style.BackImageScaling = ImageScaling.LeftRightSplit;       // 버튼 내 이미지 LRS 필요.
            style.Padding = Util.ThickScale(1);
            this[XGalleryStyles.GripHandle] = style;

            style = new Style(this);
            style.HorizontalAlignment = Alignment.Far;
            style.VerticalAlignment = Alignment.Far;
            this[XGalleryStyles.GripPanel] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.HorizontalAlignment = Alignment.Far;
            style.VerticalAlignment = Alignment.Near;
            style.Padding = Util.ThickScale(1);
            this[XGalleryStyles.TopGripPanel] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.HorizontalAlignment = Alignment.StretchFar;
            style.VerticalAlignment = Alignment.StretchFar;
            this[XGalleryStyles.ItemOuter] = style;

            style = new Style(this);
            style.HorizontalAlignment = Alignment.StretchNear;
            style.VerticalAlignment = Alignment.StretchNear;
            style.ChildSpacing = Util.SizeScale(2, 0);
            style.Margins = Util.ThickScale(4);
            this[XGalleryStyles.ItemInner] = style;


            style = new Style(this);
            style.Padding = Util.ThickScale(2);
            this[XCalendarStyles.PaneGrid] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.Margins = Util.ThickScale(0, 0, 0, 3);
            style.Padding = Util.ThickScale(2);
            style.HorizontalAlignment = Alignment.StretchNear;
            style.VerticalAlignment = Alignment.StretchFar;
            this[XCalendarStyles.Header] = style;
            dStyle = new DynamicStyle(style);
            dStyle.BackBrushProvider = brushSet.GetBrushProvider(StyleBrush.CalendarHeader);
            // The calendar Header's fill comes from the CalendarHeader brush provider in the brush
            // set, not from the color set.
            style.Freeze(dStyle);

            style = new Style(this);
            style.Font = f;
            style.FontPadding = p;
            style.HorizontalAlignment = Alignment.StretchNear;
            style.VerticalAlignment = Alignment.StretchNear;
            this[XCalendarStyles.HeaderText] = style;
            dStyle = new DynamicStyle(style);
            // HeaderText sets its text color through DynamicStyle.ForeColor, read from the
            // CalendarHeaderText entry of the color set, rather than through a brush provider.
            dStyle.ForeColor = colorSet[StyleColor.CalendarHeaderText];
            style.Freeze(dStyle);

            style = new Style(this);
            style.Padding = Util.ThickScale(5, 5, 6, 5);
            style.VerticalAlignment = Alignment.StretchNear;
            this[XCalendarStyles.PrevButton] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.Padding = Util.ThickScale(6, 5, 5, 5);
            style.VerticalAlignment = Alignment.StretchNear;
            this[XCalendarStyles.NextButton] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.BackImageAlignment = ImageAlignment.Center;
            style.BackImageScaling = ImageScaling.LeftRightSplit;       // LRS 필요.
            this[XCalendarStyles.PrevNextArrow] = style;

            style = new Style(this);
            style.Font = f;
            style.FontPadding = p;
            style.Padding = Util.ThickScale(4, 1, 4, 2);
            style.HorizontalAlignment = Alignment.Far;
            style.VerticalAlignment = Alignment.StretchNear;
            style.WordWrap = false;
            this[XCalendarStyles.DayHeader] = style;
            dStyle = new DynamicStyle(style);
            dStyle.Border = Util.ThickScale(0, 0, 0, 1);
            dStyle.BorderBrush = colorSet.GetBrush(StyleColor.DropDownItemSeparator);
            dStyle.ForeColor = colorSet[StyleColor.CalendarText];
            // DayHeader adds a bottom border in the DropDownItemSeparator color and sets its fore
            // color from CalendarText.
            style.Freeze(dStyle);

            style = new Style(this);
            style.Font = f;
            style.FontPadding = p;
            style.Padding = Util.ThickScale(0, 2, 4, 2);
            style.HorizontalAlignment = Alignment.Far;
            style.VerticalAlignment = Alignment.StretchNear;
            style.WordWrap = false;
            this[XCalendarStyles.Day] = style;

            style = new Style(this);
            style.Font = f;
            style.FontPadding = p;
            style.Padding = Util.ThickScale(0, 2, 4, 2);
            style.HorizontalAlignment = Alignment.Far;
            style.VerticalAlignment = Alignment.StretchNear;
            style.WordWrap = false;
            // Day, DayToday and DayTrail carry identical settings here, and none of them is
            // frozen. Only their slots and names differ.
            this[XCalendarStyles.DayToday] = style;

            style = new Style(this);
            style.Font = f;
            style.FontPadding = p;
            style.Padding = Util.ThickScale(0, 2, 4, 2);
            style.HorizontalAlignment = Alignment.Far;
            style.VerticalAlignment = Alignment.StretchNear;
            style.WordWrap = false;
            this[XCalendarStyles.DayTrail] = style;

            style = new Style(this);
            style.HorizontalAlignment = Alignment.StretchFar;
            style.VerticalAlignment = Alignment.StretchFar;
            this[XCalendarStyles.DayCell] = style;

            style = new Style(this);
            style.HorizontalAlignment = Alignment.StretchFar;
            style.VerticalAlignment = Alignment.StretchFar;
            // DayCellFocused repeats DayCell's stretch alignment exactly.
            this[XCalendarStyles.DayCellFocused] = style;

            style = new Style(this);
            style.Padding = Util.ThickScale(0, 4, 0, 0);
            style.HorizontalAlignment = Alignment.StretchNear;
            this[XCalendarStyles.BottomCell] = style;
            dStyle = new DynamicStyle(style);
            dStyle.Border = Util.ThickScale(0, 1, 0, 0);
            dStyle.BorderBrush = colorSet.GetBrush(StyleColor.DropDownItemSeparator);
            // BottomCell's top border uses the same DropDownItemSeparator color as DayHeader's
            // bottom border.
            style.Freeze(dStyle);

            style = new Style(this);
            style.VerticalAlignment = Alignment.StretchNear;
            style.ChildSpacing = Util.SizeScale(6, 0);
            this[XCalendarStyles.TodayDemo] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.Font = f;
            style.FontPadding = p;
            style.HorizontalAlignment = Alignment.StretchNear;
            style.VerticalAlignment = Alignment.StretchNear;
            this[XCalendarStyles.TodayDemoText] = style;
            dStyle = new DynamicStyle(style);
            dStyle.ForeColor = colorSet[StyleColor.CalendarText];
            // TodayDemoText is the second calendar text entry whose fore color is taken from
            // CalendarText.
            style.Freeze(dStyle);


            style = new Style(this);
            style.HorizontalAlignment = Alignment.StretchFar;
            style.VerticalAlignment = Alignment.StretchNear;
            style.Padding = Util.ThickScale(2);
            // MenuItem is left unfrozen, and AppMenuItem near the end of Refresh is cloned from
            // it.
            this[XMenuStyles.MenuItem] = style;

            style = new Style(this);
            style.Padding = Util.ThickScale(2);
            style.HorizontalAlignment = Alignment.Near;
            style.VerticalAlignment = Alignment.Near;
            this[XMenuStyles.MenuImageCell] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.HorizontalAlignment = Alignment.StretchNear;
            style.VerticalAlignment = Alignment.StretchNear;
            style.BackImageAlignment = ImageAlignment.Center;
            style.BackImageScaling = ImageScaling.LeftRightSplit;       // 토글이미지 버튼 안에 그려짐 따라서 LRS.
            style.Padding = Util.ThickScale(2);
            this[XMenuStyles.MenuToggleImageCell] = style;

            style = new Style(this);
            style.HorizontalAlignment = Alignment.Near;
            style.VerticalAlignment = Alignment.StretchNear;
            style.Padding = Util.ThickScale(7, 0, 6, 0);
            this[XMenuStyles.MenuLabelCell] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.HorizontalAlignment = Alignment.Far;
            style.VerticalAlignment = Alignment.StretchNear;
            style.Padding = Util.ThickScale(8, 0, 2, 0);
            style.WordWrap = false;
            // MenuShortcutCell is the only menu cell entry that sets WordWrap, which it sets to
            // false.
            this[XMenuStyles.MenuShortcutCell] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.VerticalAlignment = Alignment.StretchNear;
            style.Padding = Util.ThickScale(7, 1, 5, 0);
            this[XMenuStyles.SubmenuArrowCell] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.BackImageAlignment = ImageAlignment.Center;
            style.BackImageScaling = ImageScaling.LeftRightSplit;       // LRS 필요.
            this[XMenuStyles.SubmenuArrowElement] = style;

            style = new Style(this);
            style.HorizontalAlignment = Alignment.StretchFar;
            style.VerticalAlignment = Alignment.StretchFar;
            this[XMenuStyles.MenuSplit] = style;

            style = new Style(this);
            style.HorizontalAlignment = Alignment.Near;
            style.VerticalAlignment = Alignment.StretchNear;
            style.Padding = Util.ThickScale(2, 2, 1, 2);
            this[XMenuStyles.MenuSplitButton] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.VerticalAlignment = Alignment.StretchNear;
            style.Padding = Util.ThickScale(0, 2, 2, 2);
            this[XMenuStyles.MenuSplitDropDown] = style;

            style = new Style(this);
            style.Font = f;
            style.FontPadding = p;
            style.Margins = Util.ThickScale(0, 1, 0, 0);
            style.HorizontalAlignment = Alignment.Near;
            // LabelText uses Show, so an ampersand marks an underlined access key. MenuText below
            // is otherwise the same but uses Hide.
            style.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
            style.WordWrap = false;
            this[XMenuStyles.LabelText] = style;

            style = new Style(this);
            style.Font = f;
            style.FontPadding = p;
            style.Margins = Util.ThickScale(0, 1, 0, 0);
            style.HorizontalAlignment = Alignment.Near;
            style.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
            style.WordWrap = false;
            this[XMenuStyles.MenuText] = style;

            style = new Style(this);
            style.Font = boldFont;
            // BoldText uses the bold menu font and its own padding flag; its other settings match
            // MenuText.
            style.FontPadding = boldPadding;
            style.Margins = Util.ThickScale(0, 1, 0, 0);
            style.HorizontalAlignment = Alignment.Near;
            style.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
            style.WordWrap = false;
            this[XMenuStyles.BoldText] = style;

            style = new Style(this);
            style.Font = headerFont;
            style.FontPadding = headerPadding;
            // HeaderText adds a 2,3,0,1 padding on top of the header font and flag that were
            // loaded at the start of Refresh.
            style.Padding = Util.ThickScale(2, 3, 0, 1);
            style.Margins = Util.ThickScale(0, 1, 0, 0);
            style.HorizontalAlignment = Alignment.Near;
            style.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
            style.WordWrap = false;
            this[XMenuStyles.HeaderText] = style;

            style = new Style(this);
            style.Padding = Util.ThickScale(5, 2, 4, 2);
            style.Margins = Util.ThickScale(0, 0, 0, 1);
            style.HorizontalAlignment = Alignment.Near;
            style.VerticalAlignment = Alignment.StretchNear;
            this[XMenuStyles.HeaderPanel] = style;

            style = new Style(this);
            style.HorizontalAlignment = Alignment.StretchFar;
            style.VerticalAlignment = Alignment.Near;
            this[XMenuStyles.ScrollableStack] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.HorizontalAlignment = Alignment.StretchNear;
            style.VerticalAlignment = Alignment.StretchNear;
            this[XMenuStyles.StackScrollButton] = style;

            style = new Style(this);
            style.Margins = Util.ThickScale(0, 0, 1, 0);
            this[XMenuStyles.StackScrollArrowHPrev] = style;

            style = new Style(this);
            style.Margins = Util.ThickScale(1, 0, 0, 0);
            this[XMenuStyles.StackScrollArrowHNext] = style;

            style = new Style(this);
            style.Margins = Util.ThickScale(0, 0, 0, 1);
            this[XMenuStyles.StackScrollArrowVPrev] = style;

            style = new Style(this);
            style.Margins = Util.ThickScale(0, 1, 0, 0);
            this[XMenuStyles.StackScrollArrowVNext] = style;

            style = new Style(this);
            style.VerticalAlignment = Alignment.Near;
            this[XMenuStyles.LargeImagePanel] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.HorizontalAlignment = Alignment.Near;
            style.VerticalAlignment = Alignment.StretchNear;
            style.Padding = Util.ThickScale(4, 3, 8, 2);
            this[XMenuStyles.LargeLabelCell] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.HorizontalAlignment = Alignment.Near;
            style.Padding = Util.ThickScale(4, 0, 2, 4);
            this[XMenuStyles.DescriptionCell] = style;
            style.Freeze(DynamicStyle.Empty);

            style = new Style(this);
            style.Font = f;
            style.FontPadding = p;
            style.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            // DescriptionElement is the only entry in Refresh that sets WordWrap to true.
            style.WordWrap = true;
            this[XMenuStyles.DescriptionElement] = style;

            style = new Style(this);
            // The menu separators take their left margin from MenuSeparatorLeftPadding, or from
            // LargeMenuSeparatorLeftPadding for the large variant, passed through Util.ThickScale.
            // Both fill from the DropDownItemSeparator color.
            style.Margins = Util.ThickScale(constSet[StyleConst.MenuSeparatorLeftPadding], 1, 0, 1);
            this[XMenuStyles.ItemSeparator] = style;
            dStyle = new DynamicStyle(style);
            dStyle.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.DropDownItemSeparator);
            style.Freeze(dStyle);

            style = new Style(this);
            style.Margins = Util.ThickScale(constSet[StyleConst.LargeMenuSeparatorLeftPadding], 1, 0, 1);
            this[XMenuStyles.LargeItemSeparator] = style;
            dStyle = new DynamicStyle(style);
            dStyle.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.DropDownItemSeparator);
            style.Freeze(dStyle);

            // These menu image clones read the common ButtonImage and ButtonImageFlip entries set
            // earlier in this method, and they run for both control kinds.
            this[XMenuStyles.AppSubButtonImage] = this[XCommonStyles.ButtonImage].Clone();
            this[XMenuStyles.AppSubButtonImageFlip] = this[XCommonStyles.ButtonImageFlip].Clone();

            this[XMenuStyles.MenuButtonImage] = this[XCommonStyles.ButtonImage].Clone();
            this[XMenuStyles.MenuButtonImageFlip] = this[XCommonStyles.ButtonImageFlip].Clone();

            // The image styles the elements name by place (small, large, left, right, menu, QAT,
            // status bar ...) are the common button image styles, the flipping ones where the name
            // says Flip; the remaining panel styles follow the panels they stand for.
            this[XCommonStyles.ButtonInPanel] = this[XCommonStyles.MoreSpreadContents].Clone();
            this[XCommonStyles.ConfigImage] = this[XCommonStyles.ButtonImage].Clone();
            this[XCommonStyles.ConfigImageFlip] = this[XCommonStyles.ButtonImageFlip].Clone();
            // GroupItem, SimpleButton and SimpleContent copy SpreadContents. ButtonInPanel,
            // LayoutMenuItem and SmallItem copy MoreSpreadContents.
            this[XCommonStyles.GroupItem] = this[XCommonStyles.SpreadContents].Clone();
            this[XCommonStyles.IconContentCell] = this[XCommonStyles.ButtonImage].Clone();
            this[XCommonStyles.IconContentCellFlip] = this[XCommonStyles.ButtonImageFlip].Clone();
            this[XCommonStyles.Image16] = this[XCommonStyles.ButtonImage].Clone();
            this[XCommonStyles.Image16FlipSb] = this[XCommonStyles.ButtonImageFlip].Clone();
            this[XCommonStyles.LargeImage] = this[XCommonStyles.ButtonImage].Clone();
            this[XCommonStyles.LargeImageFlip] = this[XCommonStyles.ButtonImageFlip].Clone();
            this[XCommonStyles.LayoutMenuItem] = this[XCommonStyles.MoreSpreadContents].Clone();
            this[XCommonStyles.LeftImage] = this[XCommonStyles.ButtonImage].Clone();
            this[XCommonStyles.LeftImageStyle] = this[XCommonStyles.ButtonImage].Clone();
            this[XCommonStyles.OuterImage16] = this[XCommonStyles.ButtonImage].Clone();
            this[XCommonStyles.OuterImage16Flip] = this[XCommonStyles.ButtonImageFlip].Clone();
            this[XCommonStyles.OuterTextImage] = this[XCommonStyles.ButtonImage].Clone();
            this[XCommonStyles.OuterTextImageFlip] = this[XCommonStyles.ButtonImageFlip].Clone();
            this[XCommonStyles.RightImage] = this[XCommonStyles.ButtonImage].Clone();
            this[XCommonStyles.RightImageStyle] = this[XCommonStyles.ButtonImage].Clone();
            this[XCommonStyles.SimpleButton] = this[XCommonStyles.SpreadContents].Clone();
            this[XCommonStyles.SimpleContent] = this[XCommonStyles.SpreadContents].Clone();
            this[XCommonStyles.SimplifiedInnerImage] = this[XCommonStyles.ButtonImage].Clone();
            this[XCommonStyles.SimplifiedInnerImageFlip] = this[XCommonStyles.ButtonImageFlip].Clone();
            this[XCommonStyles.SmallImage] = this[XCommonStyles.ButtonImage].Clone();
            this[XCommonStyles.SmallImageFlip] = this[XCommonStyles.ButtonImageFlip].Clone();
            this[XCommonStyles.SmallItem] = this[XCommonStyles.MoreSpreadContents].Clone();
            this[XCommonStyles.ConfigSplitImage] = this[XCommonStyles.ButtonImage].Clone();
            this[XCommonStyles.ConfigSplitImageFlip] = this[XCommonStyles.ButtonImageFlip].Clone();
            this[XMenuStyles.AppMenuButtonImage] = this[XCommonStyles.ButtonImage].Clone();
            this[XMenuStyles.AppMenuButtonImage2] = this[XCommonStyles.ButtonImage].Clone();
            this[XMenuStyles.AppMenuButtonImageFlip] = this[XCommonStyles.ButtonImageFlip].Clone();
            this[XMenuStyles.AppMenuButtonImageFlip2] = this[XCommonStyles.ButtonImageFlip].Clone();
            // AppMenuItem copies MenuItem and BackStageMenuImageCell copies MenuImageCell, so
            // these clones must stay after those entries are assigned.
            this[XMenuStyles.AppMenuItem] = this[XMenuStyles.MenuItem].Clone();
            this[XMenuStyles.AppMenuSplitImage] = this[XCommonStyles.ButtonImage].Clone();
            this[XMenuStyles.AppMenuSplitImageFlip] = this[XCommonStyles.ButtonImageFlip].Clone();
            this[XMenuStyles.AppSubMenuSplitImage] = this[XCommonStyles.ButtonImage].Clone();
            this[XMenuStyles.AppSubMenuSplitImageFlip] = this[XCommonStyles.ButtonImageFlip].Clone();
            this[XMenuStyles.BackStageMenuImageCell] = this[XMenuStyles.MenuImageCell].Clone();
            this[XMenuStyles.Image16Single] = this[XCommonStyles.ButtonImage].Clone();
            this[XMenuStyles.Image16SingleFlip] = this[XCommonStyles.ButtonImageFlip].Clone();
            this[XMenuStyles.LargeImage] = this[XCommonStyles.ButtonImage].Clone();
            this[XMenuStyles.LargeImageFlip] = this[XCommonStyles.ButtonImageFlip].Clone();
            this[XMenuStyles.LargeImageLeftStyle] = this[XCommonStyles.ButtonImage].Clone();
            this[XMenuStyles.LargeImageRightStyle] = this[XCommonStyles.ButtonImage].Clone();
            this[XMenuStyles.LargeMenuImage] = this[XCommonStyles.ButtonImage].Clone();
            this[XMenuStyles.LargeMenuImageFlip] = this[XCommonStyles.ButtonImageFlip].Clone();
            this[XMenuStyles.LeftImageStyle] = this[XCommonStyles.ButtonImage].Clone();
            this[XMenuStyles.MenuImage] = this[XCommonStyles.ButtonImage].Clone();
            this[XMenuStyles.MenuImageFlip] = this[XCommonStyles.ButtonImageFlip].Clone();
            this[XMenuStyles.RightImageStyle] = this[XCommonStyles.ButtonImage].Clone();
            this[XMenuStyles.SmallImage] = this[XCommonStyles.ButtonImage].Clone();
            this[XMenuStyles.SmallImageFlip] = this[XCommonStyles.ButtonImageFlip].Clone();
            this[XMenuStyles.SmallMenuSplitImage] = this[XCommonStyles.ButtonImage].Clone();
            this[XMenuStyles.SmallMenuSplitImageFlip] = this[XCommonStyles.ButtonImageFlip].Clone();
            // _qatStyles is null when the control is not a C1Ribbon. Without this test, the first
            // QAT assignment would throw NullReferenceException in a status-bar set.
            if (_qatStyles != null)
            {
                this[XQatStyles.ConfigButton] = this[XCommonStyles.ButtonImage].Clone();
                this[XQatStyles.ConfigButtonFlip] = this[XCommonStyles.ButtonImageFlip].Clone();
                this[XQatStyles.IconContentCell] = this[XCommonStyles.ButtonImage].Clone();
                this[XQatStyles.IconContentCellFlip] = this[XCommonStyles.ButtonImageFlip].Clone();
                this[XQatStyles.LeftImage] = this[XCommonStyles.ButtonImage].Clone();
                this[XQatStyles.LeftImageStyle] = this[XCommonStyles.ButtonImage].Clone();
                this[XQatStyles.QatButton] = this[XCommonStyles.ButtonImage].Clone();
                this[XQatStyles.QatButtonFlip] = this[XCommonStyles.ButtonImageFlip].Clone();
                this[XQatStyles.QatImage] = this[XCommonStyles.ButtonImage].Clone();
                this[XQatStyles.QatImage16] = this[XCommonStyles.ButtonImage].Clone();
                this[XQatStyles.QatImage16Flip] = this[XCommonStyles.ButtonImageFlip].Clone();
                this[XQatStyles.QatImageFlip] = this[XCommonStyles.ButtonImageFlip].Clone();
                this[XQatStyles.RightImage] = this[XCommonStyles.ButtonImage].Clone();
                this[XQatStyles.RightImageStyle] = this[XCommonStyles.ButtonImage].Clone();
            }
            // SmallComboEdit and UpDownOuterPanelSpecial copy their base combo-edit entries, which
            // exist for both control kinds, so they need no guard.
            this[XComboEditStyles.SmallComboEdit] = this[XComboEditStyles.ComboEdit].Clone();
            this[XComboEditStyles.UpDownOuterPanelSpecial] = this[XComboEditStyles.UpDownOuterPanel].Clone();
            // This guard matches the QAT guard above. _statusBarStyles is null for a C1Ribbon, so
            // these two image clones are written only in a status-bar set.
            if (_statusBarStyles != null)
            {
                this[XStatusBarStyles.LeftImageStyle] = this[XCommonStyles.ButtonImage].Clone();
                this[XStatusBarStyles.RightImageStyle] = this[XCommonStyles.ButtonImage].Clone();
            }
        }

    }
}
