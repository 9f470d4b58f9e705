/*
 * Copies ribbon styling out of a theme into a RibbonStyle. UpdateRibbonStyle reads the palette
 * color and lightness and calls Refresh with them. It then walks the ribbon area by area, mostly
 * through seven Load helpers, one call per setting. Each helper builds a backslash-separated key
 * from the constants below, asks C1ThemeProxy.HasValue for it, and only on success reads the value
 * into the matching set of the RibbonStyle: colors, brushes, fonts, integers, flags or glyphs.
 * Keys the theme lacks leave the style's existing entry as it stood after Refresh. The whole walk
 * sits inside a BeginUpdate/EndUpdate pair.
 */
using C1.Win.Themes.Shared;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Stateless helper: every member is a constant or a static method, so it can be called from
    /// any ribbon code that holds a RibbonStyle and a theme proxy, and nothing carries over between
    /// calls.
    /// </summary>
    internal static class CommonTheme
    {
        /// <summary>
        /// State segments that sit between a section path and a leaf key name. Each one ends in a
        /// backslash, so a path is built by plain concatenation, for example sFormButtons + sHot +
        /// "GlyphColor" gives C1Ribbon365\Form\Buttons\Hot\GlyphColor.
        /// </summary>
        private const string sDefault = "Default\\";
        private const string sInactive = "Inactive\\";
        private const string sDisabled = "Disabled\\";
        private const string sHot = "Hot\\";
        /// <summary>
        /// HotPressed and Pressed are separate segments. The loader maps them to different style
        /// entries per section: in Content and ToolBar, HotPressed feeds the Pressed entries and
        /// Pressed feeds the Toggled entries.
        /// </summary>
        private const string sHotPressed = "HotPressed\\";
        private const string sPressed = "Pressed\\";
        private const string sHotToggled = "HotToggled\\";

        /// <summary>
        /// Prefix shared by every section path in this class. It is internal, unlike the other
        /// roots, so code outside this class can build keys under the same root.
        /// </summary>
        internal const string sRoot = @"C1Ribbon365\";

        /// <summary>
        /// Holds the two palette enums read at the start of UpdateRibbonStyle, ThemeColor and
        /// ThemeLightness.
        /// </summary>
        private const string sMainPalette = sRoot + @"Palette\";
        private const string sForm = sRoot + @"Form\";
        /// <summary>
        /// Form sub-sections are spelled out in full rather than derived from sForm, so each
        /// constant is one complete key prefix ending in a backslash.
        /// </summary>
        private const string sFormTitle = sRoot + @"Form\Title\";
        private const string sFormButtons = sRoot + @"Form\Buttons\";
        private const string sFormQat = sRoot + @"Form\Qat\";
        /// <summary>
        /// Internal like sRoot, so keys under Form\Miscellaneous can be built outside this class as
        /// well; here it is used for the key tip colors and the watermark opacity.
        /// </summary>
        internal const string sFormMisc = sRoot + @"Form\Miscellaneous\";
        private const string sAppButton = sRoot + @"AppButton\";
        private const string sAppMenuItems = sRoot + @"AppMenuItems\";
        private const string sAppMenuSubmenuArrow = sRoot + @"AppMenuItems\SubmenuArrow\";
        private const string sTabs = sRoot + @"Tabs\";
        private const string sTabGroups = sRoot + @"TabGroups\";
        /// <summary>
        /// Seven colored tab-group sections. UpdateRibbonStyle reads the same five leaf keys under
        /// each: Background, TextColor, TabTextColor, HotTabTextColor and LineColor.
        /// </summary>
        private const string sCT_Blue = sRoot + @"TabGroups\Blue\";
        private const string sCT_Cyan = sRoot + @"TabGroups\Cyan\";
        private const string sCT_Green = sRoot + @"TabGroups\Green\";
        private const string sCT_Orange = sRoot + @"TabGroups\Orange\";
        private const string sCT_Red = sRoot + @"TabGroups\Red\";
        private const string sCT_Violet = sRoot + @"TabGroups\Violet\";
        private const string sCT_Yellow = sRoot + @"TabGroups\Yellow\";
        private const string sGroups = sRoot + @"Groups\";
        /// <summary>
        /// Group sub-sections: the dialog launcher's state glyph colors and glyph, the collapsed
        /// group button with its box, and the popup that opens from it.
        /// </summary>
        private const string sDialogLauncher = sRoot + @"Groups\DialogLauncher\";
        private const string sGroupButton = sRoot + @"Groups\GroupButton\";
        private const string sGroupPopup = sRoot + @"Groups\GroupPopup\";
        private const string sToolBar = sRoot + @"ToolBar\";
        private const string sContent = sRoot + @"Content\";
        private const string sElements = sRoot + @"Elements\";
        /// <summary>
        /// Elements nests one more level for check boxes, progress bars and track bars, each with
        /// its own state segments below.
        /// </summary>
        private const string sCheckBox = sRoot + @"Elements\CheckBox\";
        private const string sCheckBoxBox = sRoot + @"Elements\CheckBox\Box\";
        private const string sCheckMark = sRoot + @"Elements\CheckBox\Mark\";
        private const string sEditBox = sRoot + @"Elements\EditBox\";
        private const string sProgressBar = sRoot + @"Elements\ProgressBar\";
        /// <summary>
        /// Progress and track bars each have a Ribbon and a StatusBar sub-section that share key
        /// names, so the same leaf keys are read twice into differently named style entries.
        /// </summary>
        private const string sRibbonProgress = sRoot + @"Elements\ProgressBar\Ribbon\";
        private const string sStatusProgress = sRoot + @"Elements\ProgressBar\StatusBar\";
        private const string sTrackBar = sRoot + @"Elements\TrackBar\";
        private const string sRibbonTrack = sRoot + @"Elements\TrackBar\Ribbon\";
        private const string sStatusTrack = sRoot + @"Elements\TrackBar\StatusBar\";
        private const string sElemMisc = sRoot + @"Elements\Miscellaneous\";
        /// <summary>
        /// Dropdown sub-sections: menu headers and items, check marks, submenu arrows, button
        /// boxes, gallery items, the calendar, palette color cells and miscellaneous settings.
        /// </summary>
        private const string sDropDowns = sRoot + @"DropDowns\";
        private const string sMenuHeader = sRoot + @"DropDowns\MenuHeader\";
        private const string sMenuItems = sRoot + @"DropDowns\MenuItems\";
        private const string sMenuCheck = sRoot + @"DropDowns\MenuCheck\";
        private const string sSubmenuArrow = sRoot + @"DropDowns\SubmenuArrow\";
        private const string sButtonBox = sRoot + @"DropDowns\ButtonBox\";
        private const string sGallery = sRoot + @"DropDowns\Gallery\";
        private const string sGalleryItem = sRoot + @"DropDowns\Gallery\Item\";
        private const string sCalendar = sRoot + @"DropDowns\Calendar\";
        private const string sCalendarHeader = sRoot + @"DropDowns\Calendar\Header\";
        private const string sPaletteColor = sRoot + @"DropDowns\PaletteColor\";
        private const string sDropMisc = sRoot + @"DropDowns\Miscellaneous\";
        /// <summary>
        /// Scroll bar track, buttons and thumb. The buttons and the thumb each read Default, Hot
        /// and HotPressed states.
        /// </summary>
        private const string sScrollBars = sRoot + @"ScrollBars\";
        private const string sSB_Buttons = sRoot + @"ScrollBars\Buttons\";
        private const string sSB_Thumb = sRoot + @"ScrollBars\Thumb\";
        private const string sStatusBar = sRoot + @"StatusBar\";
        private const string sTooltips = sRoot + @"Tooltips\";
        /// <summary>
        /// Tooltips holds the flags and the gradient enum, while Tooltips\TooltipStyle holds the
        /// font and colors.
        /// </summary>
        private const string sTooltipStyle = sRoot + @"Tooltips\TooltipStyle\";

        /// <summary>
        /// Applies one theme to rs. Reads the palette enums, calls Refresh with them, then
        /// overwrites individual entries with whatever the theme defines. rs and tp must both be
        /// usable. Nothing is returned; all effects land in rs's color, brush, font, const, flag
        /// and glyph sets.
        /// </summary>
        internal static void UpdateRibbonStyle(RibbonStyle rs, C1ThemeProxy tp)
        {
            // Read before BeginUpdate. Blue and Colorful are passed to GetEnum as the fallback
            // values when the theme does not name a palette.
            ThemeColor themeColor = tp.GetEnum<ThemeColor>(sMainPalette + "ThemeColor", ThemeColor.Blue);
            ThemeLightness themeLightness = tp.GetEnum<ThemeLightness>(sMainPalette + "ThemeLightness", ThemeLightness.Colorful);
            // BeginUpdate must pair with the EndUpdate in the finally block below. Any exception
            // thrown by a load still ends the update bracket.
            rs.BeginUpdate();
            try
            {
                // Runs before every Load call, so any entry the theme supplies is written after
                // Refresh and wins. Entries the theme lacks keep whatever Refresh left in rs. The
                // third argument is passed as false.
                rs.Refresh(themeColor, themeLightness, false);

                //form
                LoadColorFromBackground(tp, rs, StyleColor.FormBackground, sForm + "Background");
                LoadColor(tp, rs, StyleColor.FormActiveBorder, sForm + "ActiveBorderColor");
                LoadColor(tp, rs, StyleColor.FormInactiveBorder, sForm + "InactiveBorderColor");

                //form titlebar
                LoadBackground(tp, rs, StyleBrush.FormTitle, sFormTitle + "Background");
                LoadColor(tp, rs, StyleColor.FormActiveTitleText, sFormTitle + "ActiveTextColor");
                LoadColor(tp, rs, StyleColor.FormActiveAppMenuTitleText, sFormTitle + "ActiveAppMenuTextColor");
                LoadColor(tp, rs, StyleColor.FormInactiveTitleText, sFormTitle + "InactiveTextColor");
                LoadColor(tp, rs, StyleColor.FormInactiveAppMenuTitleText, sFormTitle + "InactiveAppMenuTextColor");
                LoadFont(tp, rs, StyleFont.FormTitle, sFormTitle + "Font");
                LoadColor(tp, rs, StyleColor.FormTitleLine, sFormTitle + "HorizontalLineColor");
                // Offsets and sizes pass true for scale, so the stored value is Util.Scale of the
                // theme number; a theme value of 4 is stored as Util.Scale(4).
                LoadInt(tp, rs, StyleConst.FormIconOffsetX, sFormTitle + "IconOffsetX", true);
                LoadInt(tp, rs, StyleConst.FormIconOffsetY, sFormTitle + "IconOffsetY", true);
                LoadInt(tp, rs, StyleConst.FormTextOffsetX, sFormTitle + "TextOffsetX", true);
                LoadInt(tp, rs, StyleConst.FormTextOffsetY, sFormTitle + "TextOffsetY", true);
                LoadInt(tp, rs, StyleConst.FormTitleHeight, sFormTitle + "TitleHeight", true);

                //form titlebar buttons
                LoadColor(tp, rs, StyleColor.FormAppMenuActiveGlyph, sFormButtons + "AppMenuDefault" + @"\GlyphColor");
                LoadColor(tp, rs, StyleColor.FormAppMenuInactiveGlyph, sFormButtons + "AppMenuInactive" + @"\GlyphColor");
                LoadColor(tp, rs, StyleColor.FormAppMenuDisabledGlyph, sFormButtons + "AppMenuDisabled" + @"\GlyphColor");
                LoadBackground(tp, rs, StyleBrush.FormAppMenuHotButton, sFormButtons + "AppMenuHot" + @"\Background");
                LoadColor(tp, rs, StyleColor.FormAppMenuHotGlyph, sFormButtons + "AppMenuHot" + @"\GlyphColor");
                LoadBackground(tp, rs, StyleBrush.FormAppMenuPressedButton, sFormButtons + "AppMenuHotPressed" + @"\Background");
                LoadColor(tp, rs, StyleColor.FormAppMenuPressedGlyph, sFormButtons + "AppMenuHotPressed" + @"\GlyphColor");
                // Caption buttons use the shared state segments: Default for active, Inactive and
                // Disabled for the other glyph colors, then Hot and HotPressed for the hovered and
                // pressed brushes.
                LoadColor(tp, rs, StyleColor.FormActiveGlyph, sFormButtons + sDefault + "GlyphColor");
                LoadColor(tp, rs, StyleColor.FormInactiveGlyph, sFormButtons + sInactive + "GlyphColor");
                LoadColor(tp, rs, StyleColor.FormDisabledGlyph, sFormButtons + sDisabled + "GlyphColor");
                LoadBackground(tp, rs, StyleBrush.FormHotButton, sFormButtons + sHot + "Background");
                LoadColor(tp, rs, StyleColor.FormHotGlyph, sFormButtons + sHot + "GlyphColor");
                // The close button's hot and pressed look comes from a CloseButton sub-key under
                // the same state folder, so it can differ from the other caption buttons.
                LoadBackground(tp, rs, StyleBrush.FormHotCloseButton, sFormButtons + sHot + @"CloseButton\Background");
                LoadColor(tp, rs, StyleColor.FormHotCloseButton, sFormButtons + sHot + @"CloseButton\GlyphColor");
                LoadBackground(tp, rs, StyleBrush.FormPressedButton, sFormButtons + sHotPressed + "Background");
                LoadColor(tp, rs, StyleColor.FormPressedGlyph, sFormButtons + sHotPressed + "GlyphColor");
                LoadBackground(tp, rs, StyleBrush.FormPressedCloseButton, sFormButtons + sHotPressed + @"CloseButton\Background");
                LoadColor(tp, rs, StyleColor.FormPressedCloseButton, sFormButtons + sHotPressed + @"CloseButton\GlyphColor");
                // Button geometry, scaled like the title metrics. MdiChildButtonWidth comes from
                // the same Buttons section as the form buttons.
                LoadInt(tp, rs, StyleConst.FormButtonOffsetY, sFormButtons + "ButtonOffsetY", true);
                LoadInt(tp, rs, StyleConst.FormButtonWidth, sFormButtons + "ButtonWidth", true);
                LoadInt(tp, rs, StyleConst.MdiChildButtonWidth, sFormButtons + "MdiChildButtonWidth", true);
                LoadInt(tp, rs, StyleConst.FormButtonHeight, sFormButtons + "ButtonHeight", true);
                // Each caption glyph image is handed to GlyphSet.Update only when its key exists;
                // otherwise the glyph already in rs remains.
                LoadGlyph(tp, rs, StyleGlyph.HelpButton, sFormButtons + "HelpGlyph");
                LoadGlyph(tp, rs, StyleGlyph.MinimizeButton, sFormButtons + "MinimizeGlyph");
                LoadGlyph(tp, rs, StyleGlyph.MaximizeButton, sFormButtons + "MaximizeGlyph");
                LoadGlyph(tp, rs, StyleGlyph.RestoreButton, sFormButtons + "RestoreGlyph");
                LoadGlyph(tp, rs, StyleGlyph.CloseButton, sFormButtons + "CloseGlyph");

                //form Qat
                LoadBackground(tp, rs, StyleBrush.FormBackground2, sFormQat + sDefault + "Background");
                LoadColor(tp, rs, StyleColor.FormItemText, sFormQat + sDefault + "TextColor");
                LoadColor(tp, rs, StyleColor.FormDropDownArrow, sFormQat + sDefault + "ArrowColor");
                LoadColor(tp, rs, StyleColor.MenuDropDownArrow, sFormQat + sDefault + "PopupArrowColor");
                LoadColor(tp, rs, StyleColor.FormItemImageRecolor, sFormQat + sDefault + "ImageRecolor");
                LoadColor(tp, rs, StyleColor.FormItemDisabledText, sFormQat + sDisabled + "TextColor");
                LoadColor(tp, rs, StyleColor.FormDropDownArrowDisabled, sFormQat + sDisabled + "ArrowColor");
                LoadColor(tp, rs, StyleColor.MenuDropDownArrowDisabled, sFormQat + sDisabled + "PopupArrowColor");
                // The QAT customize arrow and chevron are image glyphs, read separately from the
                // arrow colors above.
                LoadGlyph(tp, rs, StyleGlyph.CustomizeQatArrow, sFormQat + "CustomizeQatGlyph");
                LoadGlyph(tp, rs, StyleGlyph.QatChevron, sFormQat + "QatChevronGlyph");
                LoadInt(tp, rs, StyleConst.QatIndent, sFormQat + "QatIndent", true);
                LoadInt(tp, rs, StyleConst.QatItemHeight, sFormQat + "QatItemHeight", true);

                //form misc
                LoadColorFromBackground(tp, rs, StyleColor.KeyTipBackground, sFormMisc + "KeyTipBackground");
                LoadColor(tp, rs, StyleColor.KeyTipText, sFormMisc + "KeyTipTextColor");
                // Passes false for scale, so the opacity number is stored exactly as the theme
                // holds it; a theme value of 50 stays 50.
                LoadInt(tp, rs, StyleConst.WatermarkOpacity, sFormMisc + "WatermarkOpacity", false);

                //app button
                LoadBackground(tp, rs, StyleBrush.AppButton, sAppButton + sDefault + "Background");
                LoadColor(tp, rs, StyleColor.AppButtonText, sAppButton + sDefault + "TextColor");
                LoadBackground(tp, rs, StyleBrush.AppButtonDisabled, sAppButton + sDisabled + "Background");
                LoadColor(tp, rs, StyleColor.AppButtonDisabledText, sAppButton + sDisabled + "TextColor");
                // The hot state carries its own font in addition to the general app button font
                // read a few lines below.
                LoadFont(tp, rs, StyleFont.AppButtonHotText, sAppButton + sHot + "Font");
                LoadBackground(tp, rs, StyleBrush.AppButtonHot, sAppButton + sHot + "Background");
                LoadColor(tp, rs, StyleColor.AppButtonHotText, sAppButton + sHot + "TextColor");
                LoadBackground(tp, rs, StyleBrush.AppButtonPressed, sAppButton + sPressed + "Background");
                LoadColor(tp, rs, StyleColor.AppButtonPressedText, sAppButton + sPressed + "TextColor");
                LoadFont(tp, rs, StyleFont.AppButtonText, sAppButton + "Font");
                // Each font in this method has a companion FontPadding flag, read through LoadBool
                // right after the font.
                LoadBool(tp, rs, StyleFlag.AppButtonTextFontPadding, sAppButton + "FontPadding");

                //app menu items
                LoadBackground(tp, rs, StyleBrush.AppMenuBackground, sAppMenuItems + sDefault + "Background");
                LoadColor(tp, rs, StyleColor.AppMenuItemText, sAppMenuItems + sDefault + "TextColor");
                LoadColor(tp, rs, StyleColor.AppMenuTabLine, sAppMenuItems + sDefault + "LineColor");
                LoadColor(tp, rs, StyleColor.AppMenuTabGlyph, sAppMenuItems + sDefault + "GlyphColor");
                LoadColor(tp, rs, StyleColor.AppMenuItemDisabledText, sAppMenuItems + sDisabled + "TextColor");
                LoadBackground(tp, rs, StyleBrush.AppMenuHotItem, sAppMenuItems + sHot + "Background");
                LoadColor(tp, rs, StyleColor.AppMenuItemHotText, sAppMenuItems + sHot + "TextColor");
                LoadBackground(tp, rs, StyleBrush.AppMenuPressedItem, sAppMenuItems + sPressed + "Background");
                LoadColor(tp, rs, StyleColor.AppMenuItemPressedText, sAppMenuItems + sPressed + "TextColor");
                // The app menu submenu arrow has its own glyph color per state, kept apart from
                // the dropdown submenu arrow read later.
                LoadColor(tp, rs, StyleColor.AppMenuSubmenuArrow, sAppMenuSubmenuArrow + sDefault + "GlyphColor");
                LoadColor(tp, rs, StyleColor.AppMenuDisabledSubmenuArrow, sAppMenuSubmenuArrow + sDisabled + "GlyphColor");
                LoadColor(tp, rs, StyleColor.AppMenuHotSubmenuArrow, sAppMenuSubmenuArrow + sHot + "GlyphColor");
                LoadColor(tp, rs, StyleColor.AppMenuPressedSubmenuArrow, sAppMenuSubmenuArrow + sPressed + "GlyphColor");

                //tabs
                LoadColor(tp, rs, StyleColor.TabText, sTabs + sDefault + "TextColor");
                LoadColor(tp, rs, StyleColor.DisabledTabText, sTabs + sDisabled + "TextColor");
                LoadFont(tp, rs, StyleFont.TabHotText, sAppButton + sHot + "Font");
                // The hot tab background is read as a solid color, not as a brush.
                LoadColorFromBackground(tp, rs, StyleColor.HotTabBackground, sTabs + sHot + "Background");
                LoadColor(tp, rs, StyleColor.HotTabText, sTabs + sHot + "TextColor");
                LoadColorFromBackground(tp, rs, StyleColor.TabBackground, sTabs + sPressed + "Background");
                LoadColor(tp, rs, StyleColor.TabCaptionBorder, sTabs + sPressed + "UnderlineColor");
                LoadColor(tp, rs, StyleColor.SelectedTabText, sTabs + sPressed + "TextColor");
                LoadColor(tp, rs, StyleColor.TabBorder, sTabs + sPressed + "BorderColor");
                LoadFont(tp, rs, StyleFont.TabText, sTabs + "Font");
                LoadBool(tp, rs, StyleFlag.TabTextFontPadding, sTabs + "FontPadding");
                // The tab strip height is scaled like the other sizes.
                LoadInt(tp, rs, StyleConst.TabAreaHeight, sTabs + "TabAreaHeight", true);

                //tab groups
                LoadBackground(tp, rs, StyleBrush.TabGroup_Blue, sCT_Blue + "Background");
                LoadColor(tp, rs, StyleColor.TabGroupText_Blue, sCT_Blue + "TextColor");
                LoadColor(tp, rs, StyleColor.TabText_Blue, sCT_Blue + "TabTextColor");
                LoadColor(tp, rs, StyleColor.HotTabText_Blue, sCT_Blue + "HotTabTextColor");
                LoadColor(tp, rs, StyleColor.TabGroupLine_Blue, sCT_Blue + "LineColor");

                LoadBackground(tp, rs, StyleBrush.TabGroup_Cyan, sCT_Cyan + "Background");
                LoadColor(tp, rs, StyleColor.TabGroupText_Cyan, sCT_Cyan + "TextColor");
                LoadColor(tp, rs, StyleColor.TabText_Cyan, sCT_Cyan + "TabTextColor");
                LoadColor(tp, rs, StyleColor.HotTabText_Cyan, sCT_Cyan + "HotTabTextColor");
                LoadColor(tp, rs, StyleColor.TabGroupLine_Cyan, sCT_Cyan + "LineColor");

                LoadBackground(tp, rs, StyleBrush.TabGroup_Green, sCT_Green + "Background");
                LoadColor(tp, rs, StyleColor.TabGroupText_Green, sCT_Green + "TextColor");
                LoadColor(tp, rs, StyleColor.TabText_Green, sCT_Green + "TabTextColor");
                LoadColor(tp, rs, StyleColor.HotTabText_Green, sCT_Green + "HotTabTextColor");
                LoadColor(tp, rs, StyleColor.TabGroupLine_Green, sCT_Green + "LineColor");

                LoadBackground(tp, rs, StyleBrush.TabGroup_Orange, sCT_Orange + "Background");
                LoadColor(tp, rs, StyleColor.TabGroupText_Orange, sCT_Orange + "TextColor");
                LoadColor(tp, rs, StyleColor.TabText_Orange, sCT_Orange + "TabTextColor");
                LoadColor(tp, rs, StyleColor.HotTabText_Orange, sCT_Orange + "HotTabTextColor");
                LoadColor(tp, rs, StyleColor.TabGroupLine_Orange, sCT_Orange + "LineColor");

                LoadBackground(tp, rs, StyleBrush.TabGroup_Red, sCT_Red + "Background");
                LoadColor(tp, rs, StyleColor.TabGroupText_Red, sCT_Red + "TextColor");
                LoadColor(tp, rs, StyleColor.TabText_Red, sCT_Red + "TabTextColor");
                LoadColor(tp, rs, StyleColor.HotTabText_Red, sCT_Red + "HotTabTextColor");
                LoadColor(tp, rs, StyleColor.TabGroupLine_Red, sCT_Red + "LineColor");

                LoadBackground(tp, rs, StyleBrush.TabGroup_Violet, sCT_Violet + "Background");
                LoadColor(tp, rs, StyleColor.TabGroupText_Violet, sCT_Violet + "TextColor");
                LoadColor(tp, rs, StyleColor.TabText_Violet, sCT_Violet + "TabTextColor");
                LoadColor(tp, rs, StyleColor.HotTabText_Violet, sCT_Violet + "HotTabTextColor");
                LoadColor(tp, rs, StyleColor.TabGroupLine_Violet, sCT_Violet + "LineColor");

                LoadBackground(tp, rs, StyleBrush.TabGroup_Yellow, sCT_Yellow + "Background");
                LoadColor(tp, rs, StyleColor.TabGroupText_Yellow, sCT_Yellow + "TextColor");
                LoadColor(tp, rs, StyleColor.TabText_Yellow, sCT_Yellow + "TabTextColor");
                LoadColor(tp, rs, StyleColor.HotTabText_Yellow, sCT_Yellow + "HotTabTextColor");
                LoadColor(tp, rs, StyleColor.TabGroupLine_Yellow, sCT_Yellow + "LineColor");

                // Font, padding and metrics shared by all seven tab group colors.
                LoadFont(tp, rs, StyleFont.TabGroup, sTabGroups + "TabGroupFont");
                LoadBool(tp, rs, StyleFlag.TabGroupFontPadding, sTabGroups + "TabGroupFontPadding");
                LoadInt(tp, rs, StyleConst.TabGroupTopLineHeight, sTabGroups + "TopLineHeight", true);
                LoadInt(tp, rs, StyleConst.TabGroupBottomPadding, sTabGroups + "BottomPadding", true);

                //groups
                LoadColor(tp, rs, StyleColor.GroupCaptionText, sGroups + "TextColor");
                LoadColor(tp, rs, StyleColor.GroupCaptionDisabledText, sGroups + "DisabledTextColor");
                LoadColor(tp, rs, StyleColor.GroupSeparator, sGroups + "SeparatorColor");
                // The dialog launcher glyph color has four states. Its pressed color comes from
                // HotPressed.
                LoadColor(tp, rs, StyleColor.Glyph, sDialogLauncher + sDefault + "GlyphColor");
                LoadColor(tp, rs, StyleColor.GlyphDisabled, sDialogLauncher + sDisabled + "GlyphColor");
                LoadColor(tp, rs, StyleColor.GlyphHot, sDialogLauncher + sHot + "GlyphColor");
                LoadColor(tp, rs, StyleColor.GlyphPressed, sDialogLauncher + sHotPressed + "GlyphColor");
                LoadGlyph(tp, rs, StyleGlyph.DialogLauncher, sDialogLauncher + "Glyph");
                // The collapsed group button has a brush per state plus a separate box brush, box
                // border color and scaled box size.
                LoadBackground(tp, rs, StyleBrush.GroupButton, sGroupButton + sDefault + "Background");
                LoadBackground(tp, rs, StyleBrush.GroupButtonHot, sGroupButton + sHot + "Background");
                LoadBackground(tp, rs, StyleBrush.GroupButtonPressed, sGroupButton + sPressed + "Background");
                LoadBackground(tp, rs, StyleBrush.GroupButtonBox, sGroupButton + "BoxBackground");
                LoadColor(tp, rs, StyleColor.GroupButtonBoxBorder, sGroupButton + "BoxBorderColor");
                LoadInt(tp, rs, StyleConst.GroupButtonBoxSize, sGroupButton + "BoxSize", true);
                // The popup that opens from a collapsed group reads a brush and a border color.
                LoadBackground(tp, rs, StyleBrush.GroupPopupBackground, sGroupPopup + "Background");
                LoadColor(tp, rs, StyleColor.GroupPopupBorder, sGroupPopup + "BorderColor");
                LoadFont(tp, rs, StyleFont.GroupText, sGroups + "Font");
                LoadBool(tp, rs, StyleFlag.GroupTextFontPadding, sGroups + "FontPadding");

                //toolbars
                LoadColor(tp, rs, StyleColor.ToolBarText, sToolBar + sDefault + "TextColor");
                LoadColor(tp, rs, StyleColor.ToolBarArrow, sToolBar + sDefault + "ArrowColor");
                LoadColor(tp, rs, StyleColor.ToolBarDisabledText, sToolBar + sDisabled + "TextColor");
                LoadColor(tp, rs, StyleColor.ToolBarArrowDisabled, sToolBar + sDisabled + "ArrowColor");
                LoadBackground(tp, rs, StyleBrush.ToolBarHot, sToolBar + sHot + "Background");
                LoadColor(tp, rs, StyleColor.ToolBarHotText, sToolBar + sHot + "TextColor");
                LoadColor(tp, rs, StyleColor.ToolBarArrowHot, sToolBar + sHot + "ArrowColor");
                LoadBackground(tp, rs, StyleBrush.ToolBarPressed, sToolBar + sHotPressed + "Background");
                LoadColor(tp, rs, StyleColor.ToolBarPressedText, sToolBar + sHotPressed + "TextColor");
                LoadColor(tp, rs, StyleColor.ToolBarArrowPressed, sToolBar + sHotPressed + "ArrowColor");
                LoadBackground(tp, rs, StyleBrush.ToolBarToggled, sToolBar + sPressed + "Background");
                LoadColor(tp, rs, StyleColor.ToolBarToggledText, sToolBar + sPressed + "TextColor");
                // HotToggled supplies only a border color, for an item that is both toggled and
                // hovered.
                LoadColor(tp, rs, StyleColor.ToolBarHotToggledBorder, sToolBar + sHotToggled + "BorderColor");

                //content
                LoadBackground(tp, rs, StyleBrush.TabBackground2, sContent + sDefault + "Background");
                LoadBackground(tp, rs, StyleBrush.FormBackground3, sContent + sDefault + "Background");
                LoadColor(tp, rs, StyleColor.Text, sContent + sDefault + "TextColor");
                LoadColor(tp, rs, StyleColor.DropDownArrow, sContent + sDefault + "ArrowColor");
                // ImageRecolor is read as a plain color for ribbon item images; the QAT, dropdown
                // items, gallery items and status bar each read their own.
                LoadColor(tp, rs, StyleColor.RibbonItemImageRecolor, sContent + sDefault + "ImageRecolor");
                LoadColor(tp, rs, StyleColor.DisabledText, sContent + sDisabled + "TextColor");
                LoadColor(tp, rs, StyleColor.DropDownArrowDisabled, sContent + sDisabled + "ArrowColor");
                // Same mapping as the toolbar: HotPressed feeds Pressed, Pressed feeds Toggled.
                LoadBackground(tp, rs, StyleBrush.Hot, sContent + sHot + "Background");
                LoadColor(tp, rs, StyleColor.HotText, sContent + sHot + "TextColor");
                LoadColor(tp, rs, StyleColor.DropDownArrowHot, sContent + sHot + "ArrowColor");
                LoadBackground(tp, rs, StyleBrush.Pressed, sContent + sHotPressed + "Background");
                LoadColor(tp, rs, StyleColor.PressedText, sContent + sHotPressed + "TextColor");
                LoadColor(tp, rs, StyleColor.DropDownArrowPressed, sContent + sHotPressed + "ArrowColor");
                LoadBackground(tp, rs, StyleBrush.Toggled, sContent + sPressed + "Background");
                LoadColor(tp, rs, StyleColor.ToggledText, sContent + sPressed + "TextColor");
                LoadColor(tp, rs, StyleColor.HotToggledBorder, sContent + sHotToggled + "BorderColor");
                // Content area and item heights, scaled.
                LoadInt(tp, rs, StyleConst.ContentAreaHeight, sContent + "ContentAreaHeight", true);
                LoadInt(tp, rs, StyleConst.SmallItemHeight, sContent + "SmallItemHeight", true);
                LoadInt(tp, rs, StyleConst.LargeItemHeight, sContent + "LargeItemHeight", true);

                //checkbox
                LoadBackground(tp, rs, StyleBrush.CheckBox, sCheckBoxBox + sDefault + "Background");
                LoadColor(tp, rs, StyleColor.CheckBoxBorder, sCheckBoxBox + sDefault + "BorderColor");
                LoadBackground(tp, rs, StyleBrush.CheckBoxDisabled, sCheckBoxBox + sDisabled + "Background");
                LoadColor(tp, rs, StyleColor.CheckBoxDisabledBorder, sCheckBoxBox + sDisabled + "BorderColor");
                LoadColor(tp, rs, StyleColor.CheckBoxHotBorder, sCheckBoxBox + sHot + "BorderColor");
                // The box size is scaled like the other sizes.
                LoadInt(tp, rs, StyleConst.CheckBoxSize, sCheckBoxBox + "Size", true);
                LoadColor(tp, rs, StyleColor.CheckMark, sCheckMark + sDefault + "GlyphColor");
                LoadColor(tp, rs, StyleColor.CheckMarkDisabled, sCheckMark + sDisabled + "GlyphColor");
                LoadColor(tp, rs, StyleColor.CheckMarkHot, sCheckMark + sHot + "GlyphColor");
                // Hot and pressed check box brushes are filled from the Mark sub-section, next to
                // the matching mark glyph colors.
                LoadBackground(tp, rs, StyleBrush.CheckBoxHot, sCheckMark + sHot + "Background");
                LoadColor(tp, rs, StyleColor.CheckMarkPressed, sCheckMark + sHotPressed + "GlyphColor");
                LoadBackground(tp, rs, StyleBrush.CheckBoxPressed, sCheckMark + sHotPressed + "Background");
                LoadGlyph(tp, rs, StyleGlyph.CheckMark, sCheckMark + "Glyph");

                //editbox
                LoadColorFromBackground(tp, rs, StyleColor.BoxBackground, sEditBox + sDefault + "Background");
                LoadColor(tp, rs, StyleColor.BoxText, sEditBox + sDefault + "TextColor");
                LoadColor(tp, rs, StyleColor.BoxBorder, sEditBox + sDefault + "BorderColor");
                LoadColor(tp, rs, StyleColor.BoxDropDownArrow, sEditBox + sDefault + "ArrowColor");
                LoadColorFromBackground(tp, rs, StyleColor.BoxDisabledBackground, sEditBox + sDisabled + "Background");
                LoadColor(tp, rs, StyleColor.BoxDisabledText, sEditBox + sDisabled + "TextColor");
                LoadColor(tp, rs, StyleColor.BoxDisabledBorder, sEditBox + sDisabled + "BorderColor");
                LoadColor(tp, rs, StyleColor.BoxDropDownArrowDisabled, sEditBox + sDisabled + "ArrowColor");
                LoadColor(tp, rs, StyleColor.BoxHotBorder, sEditBox + sHot + "BorderColor");

                //progressbar
                LoadBackground(tp, rs, StyleBrush.RibbonProgress, sRibbonProgress + sDefault + "Background");
                LoadColor(tp, rs, StyleColor.RibbonProgressBorder, sRibbonProgress + sDefault + "BorderColor");
                LoadBackground(tp, rs, StyleBrush.RibbonDisabledProgress, sRibbonProgress + sDisabled + "Background");
                LoadColor(tp, rs, StyleColor.RibbonProgressDisabledBorder, sRibbonProgress + sDisabled + "BorderColor");

                LoadBackground(tp, rs, StyleBrush.StatusProgress, sStatusProgress + sDefault + "Background");
                LoadColor(tp, rs, StyleColor.StatusProgressBorder, sStatusProgress + sDefault + "BorderColor");
                LoadBackground(tp, rs, StyleBrush.StatusDisabledProgress, sStatusProgress + sDisabled + "Background");
                LoadColor(tp, rs, StyleColor.StatusProgressDisabledBorder, sStatusProgress + sDisabled + "BorderColor");
                // A single padding value under ProgressBar serves both variants.
                LoadInt(tp, rs, StyleConst.ProgressBarPadding, sProgressBar + "Padding", true);

                //trackbar
                LoadColor(tp, rs, StyleColor.RibbonTrackBar, sRibbonTrack + sDefault + "SliderColor");
                LoadColor(tp, rs, StyleColor.RibbonTrackBarGlyph, sRibbonTrack + sDefault + "GlyphColor");
                LoadColor(tp, rs, StyleColor.RibbonTrackBarDisabled, sRibbonTrack + sDisabled + "SliderColor");
                LoadColor(tp, rs, StyleColor.RibbonTrackBarDisabledGlyph, sRibbonTrack + sDisabled + "GlyphColor");
                LoadColor(tp, rs, StyleColor.RibbonTrackBarHotGlyph, sRibbonTrack + sHot + "GlyphColor");
                LoadColor(tp, rs, StyleColor.RibbonTrackBarPressedGlyph, sRibbonTrack + sHotPressed + "GlyphColor");

                LoadColor(tp, rs, StyleColor.StatusTrackBar, sStatusTrack + sDefault + "SliderColor");
                LoadColor(tp, rs, StyleColor.StatusTrackBarGlyph, sStatusTrack + sDefault + "GlyphColor");
                LoadColor(tp, rs, StyleColor.StatusTrackBarDisabled, sStatusTrack + sDisabled + "SliderColor");
                LoadColor(tp, rs, StyleColor.StatusTrackBarDisabledGlyph, sStatusTrack + sDisabled + "GlyphColor");
                LoadColor(tp, rs, StyleColor.StatusTrackBarHotGlyph, sStatusTrack + sHot + "GlyphColor");
                LoadColor(tp, rs, StyleColor.StatusTrackBarPressedGlyph, sStatusTrack + sHotPressed + "GlyphColor");

                // Plus and minus glyph images are shared by both track bar variants.
                LoadGlyph(tp, rs, StyleGlyph.MinusButton, sTrackBar + "MinusGlyph");
                LoadGlyph(tp, rs, StyleGlyph.PlusButton, sTrackBar + "PlusGlyph");

                // Thumb and tick dimensions, scaled.
                LoadInt(tp, rs, StyleConst.TrackBarThumbWidth, sTrackBar + "ThumbWidth", true);
                LoadInt(tp, rs, StyleConst.TrackBarThumbHeight, sTrackBar + "ThumbHeight", true);
                LoadInt(tp, rs, StyleConst.TrackBarTickWidth, sTrackBar + "TickWidth", true);
                LoadInt(tp, rs, StyleConst.TrackBarTickHeight, sTrackBar + "TickHeight", true);

                //other elements
                LoadColor(tp, rs, StyleColor.ItemSeparator, sElemMisc + "SeparatorColor");
                LoadInt(tp, rs, StyleConst.ItemSeparatorWidth, sElemMisc + "SeparatorWidth", true);
                LoadGlyph(tp, rs, StyleGlyph.SmallArrowUp, sElemMisc + "ArrowUpGlyph");
                LoadGlyph(tp, rs, StyleGlyph.SmallArrowDown, sElemMisc + "ArrowDownGlyph");
                // The general element font and its padding flag sit directly under Elements.
                LoadFont(tp, rs, StyleFont.Text, sElements + "Font");
                LoadBool(tp, rs, StyleFlag.TextFontPadding, sElements + "FontPadding");

                //dropdown
                LoadColorFromBackground(tp, rs, StyleColor.DropDownBackground, sDropDowns + "Background");
                LoadColor(tp, rs, StyleColor.DropDownBorder, sDropDowns + "BorderColor");

                //menuheader
                LoadBackground(tp, rs, StyleBrush.MenuHeader, sMenuHeader + "Background");
                LoadColor(tp, rs, StyleColor.MenuHeaderText, sMenuHeader + "TextColor");
                LoadFont(tp, rs, StyleFont.MenuHeader, sMenuHeader + "Font");
                LoadBool(tp, rs, StyleFlag.MenuHeaderFontPadding, sMenuHeader + "FontPadding");

                //dropdown items
                LoadColor(tp, rs, StyleColor.DropDownText, sMenuItems + sDefault + "TextColor");
                LoadColor(tp, rs, StyleColor.MenuBoldText, sMenuItems + sDefault + "BoldTextColor");
                LoadColor(tp, rs, StyleColor.DropDownImageRecolor, sMenuItems + sDefault + "ImageRecolor");
                LoadColor(tp, rs, StyleColor.DropDownDisabledText, sMenuItems + sDisabled + "TextColor");
                LoadBackground(tp, rs, StyleBrush.DropDownHotItem, sMenuItems + sHot + "Background");
                LoadColor(tp, rs, StyleColor.DropDownHotText, sMenuItems + sHot + "TextColor");
                LoadBackground(tp, rs, StyleBrush.DropDownPressedItem, sMenuItems + sPressed + "Background");
                LoadColor(tp, rs, StyleColor.DropDownPressedText, sMenuItems + sPressed + "TextColor");
                // The bold item font has its own padding flag.
                LoadFont(tp, rs, StyleFont.MenuBold, sMenuItems + "BoldFont");
                LoadBool(tp, rs, StyleFlag.MenuBoldFontPadding, sMenuItems + "BoldFontPadding");

                //menu
                LoadBackground(tp, rs, StyleBrush.MenuCheckBox, sMenuCheck + "Background");
                LoadColor(tp, rs, StyleColor.MenuCheckBoxBorder, sMenuCheck + "BorderColor");
                LoadColor(tp, rs, StyleColor.MenuCheckMark, sMenuCheck + "GlyphColor");
                LoadGlyph(tp, rs, StyleGlyph.MenuCheckMark, sMenuCheck + "CheckMarkGlyph");
                // Submenu arrow colors for four states, followed by its glyph image.
                LoadColor(tp, rs, StyleColor.SubmenuArrow, sSubmenuArrow + sDefault + "GlyphColor");
                LoadColor(tp, rs, StyleColor.DisabledSubmenuArrow, sSubmenuArrow + sDisabled + "GlyphColor");
                LoadColor(tp, rs, StyleColor.HotSubmenuArrow, sSubmenuArrow + sHot + "GlyphColor");
                LoadColor(tp, rs, StyleColor.PressedSubmenuArrow, sSubmenuArrow + sPressed + "GlyphColor");
                LoadGlyph(tp, rs, StyleGlyph.SubmenuArrow, sSubmenuArrow + "Glyph");
                // The button box folder also supplies the stack scroll arrow colors, from its
                // Default and Hot GlyphColor keys.
                LoadColor(tp, rs, StyleColor.ButtonBoxBorder, sButtonBox + sDefault + "BorderColor");
                LoadColor(tp, rs, StyleColor.StackScrollArrow, sButtonBox + sDefault + "GlyphColor");
                LoadColor(tp, rs, StyleColor.ButtonBoxDisabledBorder, sButtonBox + sDisabled + "BorderColor");
                LoadColor(tp, rs, StyleColor.ButtonBoxHotBorder, sButtonBox + sHot + "BorderColor");
                LoadColor(tp, rs, StyleColor.StackScrollHotArrow, sButtonBox + sHot + "GlyphColor");
                LoadColor(tp, rs, StyleColor.ButtonBoxPressedBorder, sButtonBox + sHotPressed + "BorderColor");
                // The stack scroll button height is scaled.
                LoadInt(tp, rs, StyleConst.StackScrollButtonHeight, sButtonBox + "StackScrollHeight", true);

                //gallery
                LoadBackground(tp, rs, StyleBrush.GalleryItem, sGalleryItem + sDefault + "Background");
                LoadColor(tp, rs, StyleColor.GalleryItemText, sGalleryItem + sDefault + "TextColor");
                LoadColor(tp, rs, StyleColor.GalleryItemImageRecolor, sGalleryItem + sDefault + "ImageRecolor");
                LoadBackground(tp, rs, StyleBrush.GalleryItemHot, sGalleryItem + sHot + "Background");
                LoadBackground(tp, rs, StyleBrush.GalleryItemToggled, sGalleryItem + sHot + "Background");
                LoadColor(tp, rs, StyleColor.GalleryItemHotText, sGalleryItem + sHot + "TextColor");
                LoadBackground(tp, rs, StyleBrush.GalleryItemPressed, sGalleryItem + sHotPressed + "Background");
                LoadColor(tp, rs, StyleColor.GalleryItemPressedText, sGalleryItem + sHotPressed + "TextColor");
                // Gallery-wide settings: gripper color and glyphs, then the scaled expanded
                // height, padding and button width.
                LoadColor(tp, rs, StyleColor.GalleryResizeGripper, sGallery + "ResizeGripperColor");
                LoadGlyph(tp, rs, StyleGlyph.GalleryBottomGripper, sGallery + "BottomGripperGlyph");
                LoadGlyph(tp, rs, StyleGlyph.GalleryTopGripper, sGallery + "TopGripperGlyph");
                LoadInt(tp, rs, StyleConst.ExpandedGalleryHeight, sGallery + "ExpandedGalleryHeight", true);
                LoadInt(tp, rs, StyleConst.ExpandedGalleryPadding, sGallery + "ExpandedGalleryPadding", true);
                LoadInt(tp, rs, StyleConst.GalleryButtonWidth, sGallery + "GalleryButtonWidth", true);

                //calendar
                LoadBackground(tp, rs, StyleBrush.CalendarHeader, sCalendarHeader + sDefault + "Background");
                LoadColor(tp, rs, StyleColor.CalendarHeaderText, sCalendarHeader + sDefault + "TextColor");
                LoadColor(tp, rs, StyleColor.CalendarArrowGlyph, sCalendarHeader + sDefault + "GlyphColor");
                LoadColor(tp, rs, StyleColor.CalendarArrowGlyphHot, sCalendarHeader + sHot + "GlyphColor");
                LoadColor(tp, rs, StyleColor.CalendarArrowGlyphPressed, sCalendarHeader + sHotPressed + "GlyphColor");
                LoadGlyph(tp, rs, StyleGlyph.PrevMonthArrow, sCalendarHeader + "PrevMonthGlyph");
                LoadGlyph(tp, rs, StyleGlyph.NextMonthArrow, sCalendarHeader + "NextMonthGlyph");
                LoadGlyph(tp, rs, StyleGlyph.PrevYearArrow, sCalendarHeader + "PrevYearGlyph");
                LoadGlyph(tp, rs, StyleGlyph.NextYearArrow, sCalendarHeader + "NextYearGlyph");
                // Day cells: Inactive text, Hot and HotPressed brushes, and a Pressed brush stored
                // as the toggled day.
                LoadColor(tp, rs, StyleColor.CalendarText, sCalendar + sDefault + "TextColor");
                LoadColor(tp, rs, StyleColor.CalendarTextInactive, sCalendar + sInactive + "TextColor");
                LoadBackground(tp, rs, StyleBrush.CalendarHotDay, sCalendar + sHot + "Background");
                LoadBackground(tp, rs, StyleBrush.CalendarPressedDay, sCalendar + sHotPressed + "Background");
                LoadBackground(tp, rs, StyleBrush.CalendarToggledDay, sCalendar + sPressed + "Background");
                // Border for a day that is toggled and hovered, then the border for today.
                LoadColor(tp, rs, StyleColor.CalendarHotToggledBorder, sCalendar + sHotToggled + "BorderColor");
                LoadColor(tp, rs, StyleColor.DayTodayBorder, sCalendar + "TodayBorderColor");
                LoadGlyph(tp, rs, StyleGlyph.CalendarDropDown, sCalendar + "DropDownGlyph");

                //dropdown palette
                LoadColor(tp, rs, StyleColor.ColorBorder, sPaletteColor + sDefault + "BorderColor");
                LoadColor(tp, rs, StyleColor.ColorHotBorder, sPaletteColor + sHot + "BorderColor");
                LoadColor(tp, rs, StyleColor.ColorInnerHotBorder, sPaletteColor + sHot + "InnerBorderColor");
                LoadColor(tp, rs, StyleColor.ColorPressedBorder, sPaletteColor + sPressed + "BorderColor");

                //dropdown misc
                LoadColor(tp, rs, StyleColor.DropDownItemSeparator, sMenuItems + "SeparatorColor");
                // Both separator left paddings pass false for scale, so they are stored as raw
                // theme numbers, like the watermark opacity.
                LoadInt(tp, rs, StyleConst.MenuSeparatorLeftPadding, sDropMisc + "ItemSeparatorLeftPadding", false);
                LoadInt(tp, rs, StyleConst.LargeMenuSeparatorLeftPadding, sDropMisc + "LargeItemSeparatorLeftPadding", false);
                LoadColor(tp, rs, StyleColor.MenuResizeGripper, sDropMisc + "ResizeGripperColor");
                LoadGlyph(tp, rs, StyleGlyph.PopupResizeGripper, sDropMisc + "ResizeGripperGlyph");
                // The grip panel height is scaled, unlike the two paddings above.
                LoadInt(tp, rs, StyleConst.GripPanelHeight, sDropMisc + "GripPanelHeight", true);
                // Font used for font preview samples.
                LoadFont(tp, rs, StyleFont.FontSample, sDropMisc + "FontSampleFont");

                //scrollbar
                LoadBackground(tp, rs, StyleBrush.ScrollBarTrack, sScrollBars + "TrackBackground");
                LoadBackground(tp, rs, StyleBrush.ScrollBarButton, sSB_Buttons + sDefault + "Background");
                LoadColor(tp, rs, StyleColor.ScrollBarButtonBorder, sSB_Buttons + sDefault + "BorderColor");
                LoadColor(tp, rs, StyleColor.ScrollBarArrow, sSB_Buttons + sDefault + "ArrowColor");
                LoadBackground(tp, rs, StyleBrush.ScrollBarButtonHot, sSB_Buttons + sHot + "Background");
                LoadColor(tp, rs, StyleColor.ScrollBarButtonHotBorder, sSB_Buttons + sHot + "BorderColor");
                LoadBackground(tp, rs, StyleBrush.ScrollBarButtonPressed, sSB_Buttons + sHotPressed + "Background");
                LoadColor(tp, rs, StyleColor.ScrollBarButtonPressedBorder, sSB_Buttons + sHotPressed + "BorderColor");
                // Four arrow glyph images for the scroll buttons.
                LoadGlyph(tp, rs, StyleGlyph.ArrowUp, sSB_Buttons + "ArrowUpGlyph");
                LoadGlyph(tp, rs, StyleGlyph.ArrowDown, sSB_Buttons + "ArrowDownGlyph");
                LoadGlyph(tp, rs, StyleGlyph.ArrowLeft, sSB_Buttons + "ArrowLeftGlyph");
                LoadGlyph(tp, rs, StyleGlyph.ArrowRight, sSB_Buttons + "ArrowRightGlyph");
                // The thumb reads the same three states as the buttons.
                LoadBackground(tp, rs, StyleBrush.ScrollBarThumb, sSB_Thumb + sDefault + "Background");
                LoadColor(tp, rs, StyleColor.ScrollBarThumbBorder, sSB_Thumb + sDefault + "BorderColor");
                LoadBackground(tp, rs, StyleBrush.ScrollBarThumbHot, sSB_Thumb + sHot + "Background");
                LoadColor(tp, rs, StyleColor.ScrollBarThumbHotBorder, sSB_Thumb + sHot + "BorderColor");
                LoadBackground(tp, rs, StyleBrush.ScrollBarThumbPressed, sSB_Thumb + sHotPressed + "Background");
                LoadColor(tp, rs, StyleColor.ScrollBarThumbPressedBorder, sSB_Thumb + sHotPressed + "BorderColor");

                //statusbar
                LoadBackground(tp, rs, StyleBrush.StatusBar, sStatusBar + sDefault + "Background");
                LoadColor(tp, rs, StyleColor.StatusBarBorder, sStatusBar + sDefault + "BorderColor");
                LoadColor(tp, rs, StyleColor.StatusBarText, sStatusBar + sDefault + "TextColor");
                LoadColor(tp, rs, StyleColor.StatusDropDownArrow, sStatusBar + sDefault + "ArrowColor");
                LoadColor(tp, rs, StyleColor.StatusBarImageRecolor, sStatusBar + sDefault + "ImageRecolor");
                LoadColor(tp, rs, StyleColor.StatusBarDisabledText, sStatusBar + sDisabled + "TextColor");
                LoadColor(tp, rs, StyleColor.StatusDropDownArrowDisabled, sStatusBar + sDisabled + "ArrowColor");
                LoadBackground(tp, rs, StyleBrush.StatusBarHotItem, sStatusBar + sHot + "Background");
                LoadColor(tp, rs, StyleColor.StatusBarHotText, sStatusBar + sHot + "TextColor");
                LoadColor(tp, rs, StyleColor.StatusDropDownArrowHot, sStatusBar + sHot + "ArrowColor");
                LoadBackground(tp, rs, StyleBrush.StatusBarPressedItem, sStatusBar + sPressed + "Background");
                LoadColor(tp, rs, StyleColor.StatusBarPressedText, sStatusBar + sPressed + "TextColor");
                LoadColor(tp, rs, StyleColor.StatusDropDownArrowPressed, sStatusBar + sPressed + "ArrowColor");
                LoadColor(tp, rs, StyleColor.StatusBarSeparator, sStatusBar + "SeparatorColor");
                // Separator and grip widths, paddings and the bar height, all scaled.
                LoadInt(tp, rs, StyleConst.StatusBarAreaSeparatorWidth, sStatusBar + "AreaSeparatorWidth", true);
                LoadInt(tp, rs, StyleConst.StatusBarSeparatorWidth, sStatusBar + "SeparatorWidth", true);
                LoadInt(tp, rs, StyleConst.StatusBarSeparatorHorizontalPadding, sStatusBar + "SeparatorHorizontalPadding", true);
                LoadInt(tp, rs, StyleConst.StatusBarSeparatorVerticalPadding, sStatusBar + "SeparatorVerticalPadding", true);
                LoadInt(tp, rs, StyleConst.SizingGripAreaWidth, sStatusBar + "SizingGripAreaWidth", true);
                LoadInt(tp, rs, StyleConst.StatusBarHeight, sStatusBar + "StatusBarHeight", true);

                //tooltip
                LoadFont(tp, rs, StyleFont.Tooltip, sTooltipStyle + "Font");
                LoadColorFromBackground(tp, rs, StyleColor.TooltipBackground, sTooltipStyle + "Background");
                LoadColor(tp, rs, StyleColor.TooltipText, sTooltipStyle + "ForeColor");
                LoadColor(tp, rs, StyleColor.TooltipBorder, sTooltipStyle + "BorderColor");
                // Unlike every Load helper, this assignment runs with no HasValue check. The enum
                // is cast to int and stored, with ToolTipGradient.None passed to GetEnum as the
                // fallback.
                rs.ConstSet[StyleConst.TooltipGradient] = (int)tp.GetEnum<ToolTipGradient>(sTooltips + "BackgroundGradient", ToolTipGradient.None);
                // Shadow, border, rounded corners and fading are four independent flags.
                LoadBool(tp, rs, StyleFlag.TooltipShadow, sTooltips + "Shadow");
                LoadBool(tp, rs, StyleFlag.TooltipBorder, sTooltips + "Border");
                LoadBool(tp, rs, StyleFlag.TooltipRoundedCorners, sTooltips + "RoundedCorners");
                LoadBool(tp, rs, StyleFlag.TooltipUseFading, sTooltips + "UseFading");
            }
            finally
            {
                // Runs on both normal exit and exception, so each BeginUpdate above is matched by
                // exactly one EndUpdate.
                rs.EndUpdate();
            }
        }

        #region Load Helper Methods
        /// <summary>
        /// Sets SpecificFont on the existing FontSet entry instead of replacing the entry. A
        /// missing key leaves the font unchanged.
        /// </summary>
        private static void LoadFont(C1ThemeProxy tp, RibbonStyle rs, StyleFont styleFont, string path)
        {
            if (tp.HasValue(path))
                rs.FontSet[styleFont].SpecificFont = tp.GetFont(path);
        }

        /// <summary>
        /// Stores the theme color as is, with no opacity change. A missing key leaves the entry
        /// unchanged.
        /// </summary>
        private static void LoadColor(C1ThemeProxy tp, RibbonStyle rs, StyleColor styleColor, string path)
        {
            if (tp.HasValue(path))
                rs.ColorSet[styleColor] = tp.GetColor(path);
        }

        /// <summary>
        /// Used where the style keeps a plain color but the theme stores a brush. A solid brush
        /// contributes its color after Util.MakeOpaque. Any other brush type, or a null result,
        /// makes the as-cast yield null and nothing is written.
        /// </summary>
        private static void LoadColorFromBackground(C1ThemeProxy tp, RibbonStyle rs, StyleColor styleColor, string path)
        {
            if (tp.HasValue(path))
            {
                ThemeSolidBrush solidBrush = ThemeBrushHelper.CreateThemeBrush(tp, path) as ThemeSolidBrush; ;
                if (solidBrush != null)
                    rs.ColorSet[styleColor] = Util.MakeOpaque(solidBrush.Color);
            }
        }

        /// <summary>
        /// Stores the whole brush in BrushSet through SetThemeBrush. Nothing is written when the
        /// key is absent or CreateThemeBrush returns null.
        /// </summary>
        private static void LoadBackground(C1ThemeProxy tp, RibbonStyle rs, StyleBrush styleBrush, string path)
        {
            if (tp.HasValue(path))
            {
                ThemeBrushBase themeBrush = ThemeBrushHelper.CreateThemeBrush(tp, path);
                if (themeBrush != null)
                    rs.BrushSet.SetThemeBrush(styleBrush, themeBrush);
            }
        }

        /// <summary>
        /// The scale argument picks between two stores of the same theme integer. Callers pass true
        /// for pixel sizes and offsets, and false for opacity and the menu separator paddings.
        /// </summary>
        private static void LoadInt(C1ThemeProxy tp, RibbonStyle rs, StyleConst styleConst, string path, bool scale)
        {
            if (tp.HasValue(path))
            {
                // GetInt is called only on the branch taken, so the theme value is read once per
                // call.
                if (scale)
                    rs.ConstSet[styleConst] = Util.Scale(tp.GetInt(path));
                else
                    rs.ConstSet[styleConst] = tp.GetInt(path);
            }
        }

        /// <summary>
        /// Copies the theme flag into FlagSet. A missing key keeps the current flag.
        /// </summary>
        private static void LoadBool(C1ThemeProxy tp, RibbonStyle rs, StyleFlag styleFlag, string path)
        {
            if (tp.HasValue(path))
                rs.FlagSet[styleFlag] = tp.GetBool(path);
        }

        /// <summary>
        /// Hands the theme image to GlyphSet.Update with false as the third argument. A missing key
        /// leaves the existing glyph.
        /// </summary>
        private static void LoadGlyph(C1ThemeProxy tp, RibbonStyle rs, StyleGlyph styleGlyph, string path)
        {
            if (tp.HasValue(path))
                rs.GlyphSet.Update(styleGlyph, tp.GetImage(path), false);
        }
        #endregion
    }
}
