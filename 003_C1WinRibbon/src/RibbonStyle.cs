/*
 * Builds and holds the visual values of a ribbon theme: colours, brushes, integer layout
 * constants, flags, fonts and glyph images. Each kind lives in its own set object, created with
 * this style as its owner. For a ThemeColor and ThemeLightness pair, FillColors writes the colour
 * table, FillBrushes then reads parts of that table to set brush colours, and InitializeSets adds
 * flags, scaled sizes, fonts and glyphs. A lazily built shared instance, guarded by
 * RibbonUtil.RibbonLock, starts from static defaults that UpdateInstance can change and push into
 * it. A nesting counter batches changes so StyleChanged fires once, when the outermost EndUpdate
 * closes.
 */
#nullable disable
using System;
using System.Drawing.Imaging;

using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
    /// <include file="Docs/RibbonStyle.xml" path="docs/RibbonStyle/class/*" />
    public class RibbonStyle : IDisposable
    {
        /// <include file="Docs/RibbonStyle.xml" path="docs/RibbonStyle.ctor/*" />
        public RibbonStyle()
        {
            // Only the six empty sets are created here and no theme value is written, so a style
            // built with new stays unfilled until Refresh runs. The shared Instance fills its own
            // copy right after construction. Each set receives this style as its owner, and the
            // properties that hold them are get-only, so these six objects are the ones every
            // later clear and fill works on.
            BrushSet = new StyleBrushSet(this);
            ColorSet = new StyleColorSet(this);
            ConstSet = new StyleConstSet(this);
            FlagSet = new StyleFlagSet(this);
            FontSet = new StyleFontSet(this);
            GlyphSet = new StyleGlyphSet(this);
        }

        /// <include file="Docs/RibbonStyle.xml" path="docs/RibbonStyle.Dispose/*" />
        public void Dispose()
        {
            // A counter this large makes any NotifyStyleChanged reached while the sets are being
            // cleared, or afterwards, raise nothing. A later EndUpdate only decrements it, so it
            // would take a million EndUpdate calls before StyleChanged could fire again. ConstSet
            // and FlagSet are not cleared here; only the brush, colour, font and glyph sets are.
            _updating = 1000000;
            BrushSet.Clear();
            ColorSet.Clear();
            FontSet.Clear();
            GlyphSet.Clear();
        }

        /// <summary>
        /// Depth of BeginUpdate calls not yet closed by EndUpdate; zero means no batch is open and
        /// NotifyStyleChanged may raise the event. It never goes below zero, because EndUpdate sets
        /// it to zero instead of decrementing from one, and an EndUpdate with no open batch leaves
        /// it alone.
        /// </summary>
        private int _updating;

        #region static

        // when instance is not created yet then these are the default themee color and lightness
        internal static ThemeColor DefaultThemeColor = ThemeColor.Blue;
        internal static ThemeLightness DefaultThemeLightness = ThemeLightness.Colorful;

        /// <summary>
        /// Backing field for Instance. It stays null until the first Instance read, and no code
        /// here replaces it once set, so UpdateInstance recolours this same object instead of
        /// building a new one, and holders of the reference keep seeing the current theme.
        /// </summary>
        static RibbonStyle _instance;

        /// <include file="Docs/RibbonStyle.xml" path="docs/RibbonStyle.Instance/*" />
        [Browsable(false)]
        public static RibbonStyle Instance
        {
            get
            {
                // The lock makes the null check and the creation one step, so two threads reading
                // Instance at once cannot both build and fill a style. UpdateInstance takes the
                // same lock, so the defaults cannot change halfway through a creation that is
                // reading them.
                lock (RibbonUtil.RibbonLock)
                {
                    if (_instance == null)
                    {
                        _instance = new RibbonStyle();

                        // The fill is wrapped in a batch so the many writes end in a single
                        // NotifyStyleChanged from EndUpdate; at this point the object is brand new
                        // and no handler can be attached yet, so that call raises nothing.
                        _instance.BeginUpdate();
                        _instance.Lightness = DefaultThemeLightness;
                        // Runs the full fill of colours, brushes, flags, constants, fonts and
                        // glyphs with the current static defaults. With the initial field values
                        // that is ThemeColor.Blue and ThemeLightness.Colorful, unless
                        // UpdateInstance changed the defaults before the first read.
                        _instance.InitializeSets(DefaultThemeColor, DefaultThemeLightness);
                        _instance.EndUpdate();
                    }
                }
                // The reference is read after the lock is released; by then it is non-null and
                // fully filled, because creation and filling both finished inside the lock.
                return _instance;
            }
        }

        /// <include file="Docs/RibbonStyle.xml" path="docs/RibbonStyle.UpdateInstance/*" />
        public static void UpdateInstance(ThemeColor themeColor, ThemeLightness themeLightness)
        {
            // Holding the lock across Refresh means a concurrent first read of Instance waits
            // until both the defaults and any existing instance have been updated, so it never
            // builds a style from the old defaults after this call has started.
            lock (RibbonUtil.RibbonLock)
            {
                // Storing the new defaults first means that if no instance exists yet, the next
                // Instance read builds one already in this theme, and nothing else happens now.
                DefaultThemeColor = themeColor;
                DefaultThemeLightness = themeLightness;

                if (_instance != null)
                {
                    // An existing instance is recoloured only: passing true makes Refresh replace
                    // colours and brushes and keep constants, flags, fonts and glyphs. Example:
                    // switching from Blue with Colorful to Teal with Black rewrites the colour and
                    // brush tables and sets Lightness to Black, while sizes and glyph images stay
                    // as they were. StyleChanged handlers are called from Refresh's EndUpdate
                    // while this lock is still held, unless a batch is already open on the
                    // instance.
                    _instance.Refresh(themeColor, themeLightness, true);
                }
            }
        }

        #endregion

        #region version

        /// <include file="Docs/RibbonStyle.xml" path="docs/RibbonStyle.Version/*" />
        public readonly int Version = 2;

        #endregion

        #region event

        /// <include file="Docs/RibbonStyle.xml" path="docs/RibbonStyle.StyleChanged/*" />
        public event EventHandler StyleChanged;

        /// <include file="Docs/RibbonStyle.xml" path="docs/RibbonStyle.BeginUpdate/*" />
        public void BeginUpdate()
        {
            // Opens or nests a batch. Calls may nest: two BeginUpdate calls need two EndUpdate
            // calls before StyleChanged can fire. A BeginUpdate left without its EndUpdate keeps
            // notifications suppressed for the rest of the object's life, since nothing else
            // lowers the counter.
            _updating++;
        }

        /// <include file="Docs/RibbonStyle.xml" path="docs/RibbonStyle.EndUpdate/*" />
        public void EndUpdate()
        {
            // Worked through: after two BeginUpdate calls the counter is 2; the first EndUpdate
            // takes this branch and leaves 1 with no event; the second takes the next branch, sets
            // 0 and notifies once.
            if (_updating > 1)
            {
                _updating--;
            }
            else if (_updating != 0)
            {
                // Reached when the counter is 1, closing the outermost batch. The reset must come
                // before the notify call, because NotifyStyleChanged does nothing while the
                // counter is nonzero; swapping the two lines would silently drop every batched
                // notification.
                _updating = 0;
                NotifyStyleChanged();
            }
        }

        internal void NotifyStyleChanged()
        {
            // Raises StyleChanged with the style as sender and empty arguments, but only outside a
            // batch and only when a handler is attached. Inside a batch the call is dropped rather
            // than queued; the outermost EndUpdate makes its own single call instead. Being
            // internal, it can be reached from other code in the assembly as well as from
            // EndUpdate.
            if (_updating == 0 && StyleChanged != null)
                StyleChanged(this, EventArgs.Empty);
        }

        #endregion

        #region logic functions

        /// <include file="Docs/RibbonStyle.xml" path="docs/RibbonStyle.IsDarkTheme/*" />
        [Browsable(false)]
        public bool IsDarkTheme
        {
            get
            {
                // Only Black counts as dark; DarkGray, Colorful and White all return false, even
                // though DarkGray also uses grey form surfaces.
                return Lightness == ThemeLightness.Black;
            }
        }

        /// <include file="Docs/RibbonStyle.xml" path="docs/RibbonStyle.Lightness/*" />
        public ThemeLightness Lightness
        {
            // A style created with new and never refreshed reports the enum's zero value here,
            // since nothing else assigns the property before Refresh or Instance.
            get;
            // Set by Refresh, and by Instance when it creates the shared instance, since
            // InitializeSets does not set this.
            private set;
        }

        /// <include file="Docs/RibbonStyle.xml" path="docs/RibbonStyle.BrushSet/*" />
        public StyleBrushSet BrushSet
        {
            // Get-only and assigned once in the constructor, so every reader shares one set object
            // for the style's lifetime; Refresh and Dispose clear its contents rather than
            // replacing it. FillBrushes writes it and reads ColorSet to do so.
            get;
        }

        /// <include file="Docs/RibbonStyle.xml" path="docs/RibbonStyle.ColorSet/*" />
        public StyleColorSet ColorSet
        {
            // Cleared by every Refresh, whichever mode, and by Dispose. FillColors writes it, and
            // FillBrushes and GetPaletteColor read from it.
            get;
        }

        /// <include file="Docs/RibbonStyle.xml" path="docs/RibbonStyle.ConstSet/*" />
        public StyleConstSet ConstSet
        {
            // Holds integer sizes and a few other integer values. It is cleared by a full Refresh
            // but not by Dispose or by a colours-only Refresh, so sizes survive UpdateInstance.
            get;
        }

        /// <include file="Docs/RibbonStyle.xml" path="docs/RibbonStyle.FlagSet/*" />
        public StyleFlagSet FlagSet
        {
            // No method here clears FlagSet; InitializeSets overwrites only the flags it names, so
            // any other flag keeps whatever value it was given.
            get;
        }

        /// <include file="Docs/RibbonStyle.xml" path="docs/RibbonStyle.FontSet/*" />
        public StyleFontSet FontSet
        {
            // Cleared by Dispose and by a full Refresh; RescaleConstsSet gives the fonts their
            // sizes and InitializeSets their bold and italic settings.
            get;
        }

        /// <include file="Docs/RibbonStyle.xml" path="docs/RibbonStyle.GlyphSet/*" />
        public StyleGlyphSet GlyphSet
        {
            // Cleared by Dispose and by a full Refresh, then refilled by RescaleConstsSet from
            // embedded image resources; a colours-only Refresh leaves the loaded images in place.
            get;
        }

        /// <include file="Docs/RibbonStyle.xml" path="docs/RibbonStyle.Refresh/*" />
        public void Refresh(ThemeColor themeColor, ThemeLightness themeLightness, bool updateColorsOnly)
        {
            // The whole refresh is one batch, so subscribers get a single StyleChanged at the end
            // instead of one per write. If the caller already holds a batch open, the event waits
            // for that caller's final EndUpdate.
            BeginUpdate();

            // Colours and brushes are cleared in both modes, so no entry that the new theme does
            // not write can survive from the previous theme.
            BrushSet.Clear();
            ColorSet.Clear();

            // Lightness is stored before filling so the new value is in place whichever branch
            // runs; the fill methods receive it as a parameter and do not read the property
            // themselves.
            Lightness = themeLightness;

            if (updateColorsOnly)
            {
                // Colours must be filled before brushes: FillBrushes reads ColorSet entries such
                // as TabBackground, DisabledText and HotTabBackground, and with the order swapped
                // those reads would run against the table cleared just above instead of the new
                // theme.
                FillColors(themeColor, Lightness);
                FillBrushes(themeColor, Lightness);
            }
            else
            {
                // A full refresh also clears constants, fonts and glyphs so InitializeSets
                // rebuilds them; FlagSet is not cleared, and InitializeSets rewrites only the
                // flags it lists.
                ConstSet.Clear();
                FontSet.Clear();
                GlyphSet.Clear();

                // InitializeSets runs FillColors and FillBrushes itself, in the required order,
                // and then sets flags, scaled constants, fonts, watermark opacity and glyph
                // images.
                InitializeSets(themeColor, Lightness);
            }

            // Closes the batch opened at the start; StyleChanged fires here only if this was the
            // outermost batch.
            EndUpdate();
        }

        internal Color GetPaletteColor(StyleImagePalette palette)
        {
            // Maps an image palette to the ColorSet entry used to recolour images for that area.
            // Four palettes have explicit cases; any other value falls through to the status bar
            // recolour entry, so the default doubles as the status bar case.
            switch (palette)
            {
                case StyleImagePalette.FormItem: return ColorSet[StyleColor.FormItemImageRecolor];
                case StyleImagePalette.RibbonItem: return ColorSet[StyleColor.RibbonItemImageRecolor];
                case StyleImagePalette.GalleryItem: return ColorSet[StyleColor.GalleryItemImageRecolor];
                case StyleImagePalette.DropDown: return ColorSet[StyleColor.DropDownImageRecolor];
                default: return ColorSet[StyleColor.StatusBarImageRecolor];
            }
        }

        /// <summary>
        /// Writes layout constants, font sizes and glyph images. Each constant is a base value
        /// passed through Util.Scale and each font size a base point size passed through
        /// Util.ScaleFont, so running this again recomputes everything from the fixed bases instead
        /// of compounding earlier results. InitializeSets calls it as part of every full fill.
        /// </summary>
        internal void RescaleConstsSet()
        {
            // Form caption offsets in base units: the icon sits 6 across and 4 down, the title
            // text 4 across and 8 down, and caption buttons have no vertical offset.
            ConstSet[StyleConst.FormIconOffsetX] = Util.Scale(6);
            ConstSet[StyleConst.FormIconOffsetY] = Util.Scale(4);
            ConstSet[StyleConst.FormTextOffsetX] = Util.Scale(4);
            ConstSet[StyleConst.FormTextOffsetY] = Util.Scale(8);
            ConstSet[StyleConst.FormButtonOffsetY] = Util.Scale(0);
            // Caption buttons are 46 by 34 base units and an MDI child button is 34 wide; the form
            // title bar is 34 high, the same as the caption button height, and an MDI form title
            // is 24.
            ConstSet[StyleConst.FormButtonWidth] = Util.Scale(46);
            ConstSet[StyleConst.FormButtonHeight] = Util.Scale(34);
            ConstSet[StyleConst.MdiChildButtonWidth] = Util.Scale(34);
            ConstSet[StyleConst.FormTitleHeight] = Util.Scale(34);
            ConstSet[StyleConst.MdiFormTitleHeight] = Util.Scale(24);
            // Status bar metrics: 22 high, with 2-unit separators between areas, 10-unit
            // separators between items padded 0 across and 1 down, and a 12-unit sizing grip area.
            ConstSet[StyleConst.StatusBarHeight] = Util.Scale(22);
            ConstSet[StyleConst.StatusBarAreaSeparatorWidth] = Util.Scale(2);
            ConstSet[StyleConst.StatusBarSeparatorWidth] = Util.Scale(10);
            ConstSet[StyleConst.StatusBarSeparatorHorizontalPadding] = Util.Scale(0);
            ConstSet[StyleConst.StatusBarSeparatorVerticalPadding] = Util.Scale(1);
            ConstSet[StyleConst.SizingGripAreaWidth] = Util.Scale(12);
            // Tab and content heights: a 4-unit tab group line, 2 units of bottom padding, a
            // 28-unit tab row, and a content area of 99 in the normal layout against 43 in the
            // simplified one.
            ConstSet[StyleConst.TabGroupTopLineHeight] = Util.Scale(4);
            ConstSet[StyleConst.TabGroupBottomPadding] = Util.Scale(2);
            ConstSet[StyleConst.TabAreaHeight] = Util.Scale(28);
            ConstSet[StyleConst.ContentAreaHeight] = Util.Scale(99);
            ConstSet[StyleConst.SimplifiedContentAreaHeight] = Util.Scale(43);
            ConstSet[StyleConst.GroupButtonBoxSize] = Util.Scale(30);
            // Item heights grow from 23 for small to 38 for medium to 69 for large; three small
            // items take 3 × 23 = 69, the height of one large item. The 30 given to QatItemHeight
            // is also the group button box size.
            ConstSet[StyleConst.SmallItemHeight] = Util.Scale(23);
            ConstSet[StyleConst.MediumItemHeight] = Util.Scale(38);
            ConstSet[StyleConst.LargeItemHeight] = Util.Scale(69);
            ConstSet[StyleConst.CheckBoxSize] = Util.Scale(13);
            ConstSet[StyleConst.ItemSeparatorWidth] = Util.Scale(1);
            ConstSet[StyleConst.QatItemHeight] = Util.Scale(30);
            ConstSet[StyleConst.ProgressBarPadding] = Util.Scale(2);
            // Track bar thumbs are 5 by 11 base units and ticks 1 by 5; the grip panel is 7 high
            // and stack scroll buttons 12.
            ConstSet[StyleConst.TrackBarThumbWidth] = Util.Scale(5);
            ConstSet[StyleConst.TrackBarThumbHeight] = Util.Scale(11);
            ConstSet[StyleConst.TrackBarTickWidth] = Util.Scale(1);
            ConstSet[StyleConst.TrackBarTickHeight] = Util.Scale(5);
            ConstSet[StyleConst.GripPanelHeight] = Util.Scale(7);
            ConstSet[StyleConst.StackScrollButtonHeight] = Util.Scale(12);
            // The expanded medium gallery height of 38 equals MediumItemHeight; the full expanded
            // gallery is 64 with 1 unit of padding, and gallery buttons are 15 wide.
            ConstSet[StyleConst.ExpandedMediumGalleryHeight] = Util.Scale(38);
            ConstSet[StyleConst.ExpandedGalleryHeight] = Util.Scale(64);
            ConstSet[StyleConst.ExpandedGalleryPadding] = Util.Scale(1);
            ConstSet[StyleConst.GalleryButtonWidth] = Util.Scale(15);
            // Menu separators start 32 units in, or 41 for large menus, a difference of 9 base
            // units; the QAT indent is 5 and simplified edit padding 4.
            ConstSet[StyleConst.MenuSeparatorLeftPadding] = Util.Scale(32);
            ConstSet[StyleConst.LargeMenuSeparatorLeftPadding] = Util.Scale(41);
            ConstSet[StyleConst.QatIndent] = Util.Scale(5);
            ConstSet[StyleConst.SimplifiedEditPadding] = Util.Scale(4);
            // The application button is as high as the tab row, or as the QAT row it moves to
            // when the tab header row is hidden; the top and bottom toolbars are QAT rows.
            ConstSet[StyleConst.TabSectionHeight] = ConstSet[StyleConst.TabAreaHeight];
            // These copies read entries already written above, so they must stay after the base
            // assignments, and they are not passed through Util.Scale again because the source
            // values are already scaled. At base size TabSectionHeight and AppButtonTabHeight are
            // 28, and TabSectionHeightQat, AppButtonTabConnectedHeight and ToolBarHeight are 30.
            ConstSet[StyleConst.TabSectionHeightQat] = ConstSet[StyleConst.QatItemHeight];
            ConstSet[StyleConst.AppButtonTabHeight] = ConstSet[StyleConst.TabAreaHeight];
            ConstSet[StyleConst.AppButtonTabConnectedHeight] = ConstSet[StyleConst.QatItemHeight];
            ConstSet[StyleConst.ToolBarHeight] = ConstSet[StyleConst.QatItemHeight];

            // Each font gets a scaled Size and a scaled MaxSize: at base scale FormTitle, Text and
            // GroupText use 9 with a MaxSize of 12, while the app button, tab group and tab texts
            // use 10 with 14. FontSample gets only a Size of 12. Bold and italic are not touched
            // here, so rescaling keeps whatever InitializeSets set.
            FontSet[StyleFont.FormTitle].MaxSize = Util.ScaleFont(12f);
            FontSet[StyleFont.FormTitle].Size = Util.ScaleFont(9f);
            FontSet[StyleFont.Text].MaxSize = Util.ScaleFont(12f);
            FontSet[StyleFont.Text].Size = Util.ScaleFont(9f);
            FontSet[StyleFont.AppButtonText].MaxSize = Util.ScaleFont(14f);
            FontSet[StyleFont.AppButtonText].Size = Util.ScaleFont(10f);
            FontSet[StyleFont.AppButtonHotText].MaxSize = Util.ScaleFont(14f);
            FontSet[StyleFont.AppButtonHotText].Size = Util.ScaleFont(10f);
            FontSet[StyleFont.TabGroup].MaxSize = Util.ScaleFont(14f);
            FontSet[StyleFont.TabGroup].Size = Util.ScaleFont(10f);
            FontSet[StyleFont.TabText].MaxSize = Util.ScaleFont(14f);
            FontSet[StyleFont.TabText].Size = Util.ScaleFont(10f);
            FontSet[StyleFont.TabHotText].MaxSize = Util.ScaleFont(14f);
            FontSet[StyleFont.TabHotText].Size = Util.ScaleFont(10f);
            FontSet[StyleFont.GroupText].MaxSize = Util.ScaleFont(12f);
            FontSet[StyleFont.GroupText].Size = Util.ScaleFont(9f);
            FontSet[StyleFont.FontSample].Size = Util.ScaleFont(12f);

            // Walks every member of StyleGlyph and reloads its image from an embedded resource
            // whose name is a fixed prefix, the member's name and ".png". None and the five
            // caption button glyphs are skipped, so this loop never replaces their images.
            foreach (StyleGlyph glyph in Enum.GetValues(typeof(StyleGlyph)))
            {
                switch (glyph)
                {
                    case StyleGlyph.None:
                    case StyleGlyph.CloseButton:
                    case StyleGlyph.HelpButton:
                    case StyleGlyph.RestoreButton:
                    case StyleGlyph.MaximizeButton:
                    case StyleGlyph.MinimizeButton:
                        break;
                    default:
                        // string.Format turns the enum value into its member name, so renaming a
                        // StyleGlyph member changes the resource name it looks up; for a member
                        // named Check the name ends in ".Check.png".
                        GlyphSet.Update(glyph, ImageUtil.ReadImageFromResource(string.Format("Office2019.{0}.png", glyph)), true);
                        break;
                }
            }
        }

        #endregion

        #region fill

        /// <summary>
        /// Full fill for one theme, used by Instance at creation and by Refresh when
        /// updateColorsOnly is false: colours, then brushes, which read colours, then fixed flags,
        /// scaled sizes, fonts and glyphs, then the lightness-dependent watermark opacity and font
        /// weights. It neither sets Lightness nor clears anything; callers clear sets first where
        /// needed.
        /// </summary>
        void InitializeSets(ThemeColor themeColor, ThemeLightness themeLightness)
        {
            FillColors(themeColor, themeLightness);
            FillBrushes(themeColor, themeLightness);

            // The tooltip flags are identical for every theme colour and lightness; only the
            // tooltip colours set in FillColors differ between themes.
            FlagSet[StyleFlag.TooltipBorder] = true;
            FlagSet[StyleFlag.TooltipShadow] = false;
            FlagSet[StyleFlag.TooltipRoundedCorners] = false;
            FlagSet[StyleFlag.TooltipUseFading] = false;

            // Every font padding flag listed here is turned off for all themes. FlagSet is not
            // cleared by Refresh, so these assignments are what put back any of these flags a
            // caller changed in between.
            FlagSet[StyleFlag.TextFontPadding] = false;
            FlagSet[StyleFlag.AppButtonTextFontPadding] = false;
            FlagSet[StyleFlag.TabGroupFontPadding] = false;
            FlagSet[StyleFlag.TabTextFontPadding] = false;
            FlagSet[StyleFlag.GroupTextFontPadding] = false;
            FlagSet[StyleFlag.MenuBoldFontPadding] = false;
            FlagSet[StyleFlag.MenuHeaderFontPadding] = false;

            // RescaleConstsSet also writes font sizes and loads glyphs; it runs before the font
            // weight lines below, which touch only the bold and italic settings of those same font
            // entries.
            RescaleConstsSet();

            // Watermark opacity depends only on lightness: 0x0c is 12 for Black, 0x0f is 15 for
            // DarkGray, 0x10 is 16 for Colorful, and White uses 8. A lightness outside these four
            // cases leaves the constant unwritten by this call.
            switch (themeLightness)
            {
                case ThemeLightness.Black:
                    {
                        ConstSet[StyleConst.WatermarkOpacity] = 0x0c;
                        break;
                    }
                case ThemeLightness.DarkGray:
                    {
                        ConstSet[StyleConst.WatermarkOpacity] = 0x0f;
                        break;
                    }
                case ThemeLightness.Colorful:
                    {
                        ConstSet[StyleConst.WatermarkOpacity] = 0x10;
                        break;
                    }
                case ThemeLightness.White:
                    {
                        ConstSet[StyleConst.WatermarkOpacity] = 8;
                        break;
                    }
            }

            ConstSet[StyleConst.TooltipGradient] = 0;

            // Hot app button text, hot tab text, bold menu and menu header fonts are made bold,
            // and the tooltip font non-italic; TooltipGradient just above is 0 for every theme.
            FontSet[StyleFont.AppButtonHotText].Bold = true;
            FontSet[StyleFont.TabHotText].Bold = true;
            FontSet[StyleFont.MenuBold].Bold = true;
            FontSet[StyleFont.MenuHeader].Bold = true;
            FontSet[StyleFont.Tooltip].Italic = false;
        }

        /// <summary>
        /// Writes the colour table for one lightness and theme colour in layers: a few values
        /// common to all themes, then one large branch per lightness that writes most entries and,
        /// inside it, a switch on theme colour for accent entries, then tail sections that use
        /// values the branch left in shared locals. Later writes replace earlier ones, so the
        /// common values at the top act as defaults for branches that do not overwrite them.
        /// </summary>
        void FillColors(ThemeColor themeColor, ThemeLightness lightness)
        {
            // Defaults shared by all lightness values. Black and DarkGray overwrite
            // AppMenuItemHotText, AppMenuItemPressedText and GroupButtonBoxBorder, while Colorful
            // and White keep these values; for example, with Colorful the hot app menu item text
            // stays white and the group button box border stays (198,198,198).
            ColorSet[StyleColor.FormHotCloseButton] = Color.White;
            ColorSet[StyleColor.FormPressedCloseButton] = Color.White;
            ColorSet[StyleColor.AppMenuItemText] = Color.White;
            ColorSet[StyleColor.AppMenuItemHotText] = Color.White;
            ColorSet[StyleColor.AppMenuItemPressedText] = Color.White;
            ColorSet[StyleColor.AppMenuItemDisabledText] = Color.FromArgb(255, 177, 177, 177);
            ColorSet[StyleColor.AppMenuTabGlyph] = Color.FromArgb(255, 212, 212, 212);
            ColorSet[StyleColor.GroupButtonBoxBorder] = Color.FromArgb(255, 198, 198, 198);

            // Locals that each branch may assign; the tail of the method writes formGlyph to the
            // form glyph and drop-down arrow entries, tabCaptionBorder to TabCaptionBorder and
            // generalText to the app menu glyph entries. They start as Color.Empty, so a lightness
            // outside the four branches writes Color.Empty to all of those entries.
            Color formActiveBorder = Color.Empty;
            Color generalText = Color.Empty;
            Color formGlyph = Color.Empty;
            Color tabCaptionBorder = Color.Empty;

            // Black branch: dark greys for surfaces and near-white for text and glyphs. Named
            // locals carry each shade to every entry that shares it, so changing one local
            // recolours all of them together; for example glyph (210,210,210) feeds drop-down,
            // calendar, check mark and track bar glyphs, and glyphHot, white, their hot and
            // pressed states.
            if (lightness == ThemeLightness.Black)
            {
                Color formInactiveBorder = Color.FromArgb(255, 10, 10, 10);
                Color formBackground = Color.FromArgb(255, 38, 38, 38);
                Color dropDownBackground = Color.FromArgb(255, 54, 54, 54);
                Color boxBackground = Color.FromArgb(255, 68, 68, 68);
                Color boxDisabled = boxBackground;
                Color disabledGlyph = Color.FromArgb(255, 80, 80, 80);
                formActiveBorder = dropDownBackground;
                // Chained assignment: generalText and tabCaptionBorder both become white, so in
                // Black the tab caption border written at the end of the method is white, as are
                // all the texts and app menu glyphs fed by generalText.
                generalText = tabCaptionBorder = Color.White;
                formGlyph = Color.White;
                Color tabBackground = Color.FromArgb(255, 50, 49, 48);
                Color dropDownBorder = Color.FromArgb(255, 94, 94, 94);
                Color formInactiveText = Color.FromArgb(255, 177, 177, 177);
                Color disabledText = Color.FromArgb(255, 96, 94, 92);
                Color glyph = Color.FromArgb(255, 210, 210, 210);
                Color glyphHot = Color.White;
                Color separator = Color.FromArgb(255, 72, 70, 68);
                Color border = Color.FromArgb(255, 104, 104, 104);
                Color itemText = Color.FromArgb(255, 240, 240, 240);
                Color itemDisabledText = Color.FromArgb(255, 136, 136, 136);
                Color boxText = Color.FromArgb(255, 218, 218, 218);
                Color buttonBoxBorder = Color.FromArgb(255, 96, 94, 92);
                Color hotToggledBorder = Color.FromArgb(255, 96, 94, 92);
                Color scrollBarBorder = Color.FromArgb(255, 59, 59, 59);

                // StatusBarBorder and AppMenuTabLine are fixed in this branch; in Colorful and
                // White AppMenuTabLine comes from the theme colour switch instead.
                ColorSet[StyleColor.StatusBarBorder] = Color.FromArgb(255, 59, 58, 57);
                ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 177, 177, 177);
                ColorSet[StyleColor.AppButtonDisabledText] = disabledText;
                ColorSet[StyleColor.AppButtonHotText] = generalText;
                ColorSet[StyleColor.AppButtonPressedText] = generalText;
                ColorSet[StyleColor.AppButtonText] = generalText;
                ColorSet[StyleColor.AppMenuDisabledSubmenuArrow] = disabledGlyph;
                ColorSet[StyleColor.AppMenuHotSubmenuArrow] = glyph;
                ColorSet[StyleColor.AppMenuPressedSubmenuArrow] = glyphHot;
                ColorSet[StyleColor.AppMenuSubmenuArrow] = glyph;
                ColorSet[StyleColor.BoxBackground] = boxBackground;
                ColorSet[StyleColor.BoxBorder] = border;
                ColorSet[StyleColor.BoxDisabledBackground] = disabledText;
                ColorSet[StyleColor.BoxDisabledBorder] = boxDisabled;
                ColorSet[StyleColor.BoxDisabledText] = boxDisabled;
                ColorSet[StyleColor.BoxDropDownArrow] = glyph;
                ColorSet[StyleColor.BoxDropDownArrowDisabled] = boxDisabled;
                ColorSet[StyleColor.BoxSuggestedText] = boxDisabled;
                ColorSet[StyleColor.BoxText] = boxText;
                ColorSet[StyleColor.ButtonBoxBorder] = buttonBoxBorder;
                ColorSet[StyleColor.ButtonBoxDisabledBorder] = boxDisabled;
                ColorSet[StyleColor.ButtonBoxHotBorder] = buttonBoxBorder;
                ColorSet[StyleColor.ButtonBoxPressedBorder] = buttonBoxBorder;
                ColorSet[StyleColor.CalendarArrowGlyph] = glyph;
                ColorSet[StyleColor.CalendarArrowGlyphHot] = glyphHot;
                ColorSet[StyleColor.CalendarArrowGlyphPressed] = glyphHot;
                ColorSet[StyleColor.CalendarHeaderText] = itemText;
                ColorSet[StyleColor.CalendarHotToggledBorder] = hotToggledBorder;
                ColorSet[StyleColor.CalendarText] = itemText;
                ColorSet[StyleColor.CalendarTextInactive] = disabledText;
                // Check box borders use their own fixed greys, 158 normally and 174 when hot,
                // rather than the glyph locals, while disabled borders and check marks share
                // disabledGlyph (80,80,80).
                ColorSet[StyleColor.CheckBoxBorder] = Color.FromArgb(255, 158, 158, 158);
                ColorSet[StyleColor.CheckBoxDisabledBorder] = disabledGlyph;
                ColorSet[StyleColor.CheckBoxHotBorder] = Color.FromArgb(255, 174, 174, 174);
                ColorSet[StyleColor.CheckMark] = glyph;
                ColorSet[StyleColor.CheckMarkDisabled] = disabledGlyph;
                ColorSet[StyleColor.CheckMarkHot] = glyphHot;
                ColorSet[StyleColor.CheckMarkPressed] = glyphHot;
                ColorSet[StyleColor.DisabledSubmenuArrow] = disabledGlyph;
                ColorSet[StyleColor.DisabledTabText] = disabledText;
                ColorSet[StyleColor.DisabledText] = disabledText;
                ColorSet[StyleColor.DropDownArrow] = glyph;
                ColorSet[StyleColor.DropDownArrowDisabled] = disabledGlyph;
                ColorSet[StyleColor.DropDownArrowHot] = glyph;
                ColorSet[StyleColor.DropDownArrowPressed] = glyph;
                ColorSet[StyleColor.DropDownBackground] = dropDownBackground;
                ColorSet[StyleColor.DropDownBorder] = dropDownBorder;
                ColorSet[StyleColor.DropDownDisabledText] = itemDisabledText;
                ColorSet[StyleColor.DropDownHotText] = itemText;
                ColorSet[StyleColor.DropDownItemSeparator] = Color.FromArgb(255, 78, 78, 78);
                ColorSet[StyleColor.DropDownPressedText] = itemText;
                ColorSet[StyleColor.DropDownText] = itemText;
                ColorSet[StyleColor.FormActiveAppMenuTitleText] = Color.FromArgb(255, 210, 210, 210);
                ColorSet[StyleColor.FormActiveBorder] = Color.FromArgb(255, 121, 119, 117);
                ColorSet[StyleColor.FormActiveTitleText] = Color.White;
                ColorSet[StyleColor.FormAppMenuDisabledGlyph] = disabledGlyph;
                ColorSet[StyleColor.FormBackground] = formBackground;
                ColorSet[StyleColor.FormDisabledGlyph] = disabledGlyph;
                ColorSet[StyleColor.FormDropDownArrowDisabled] = disabledGlyph;
                ColorSet[StyleColor.FormInactiveAppMenuTitleText] = formInactiveText;
                ColorSet[StyleColor.FormInactiveBorder] = formInactiveBorder;
                ColorSet[StyleColor.FormInactiveGlyph] = formInactiveText;
                ColorSet[StyleColor.FormInactiveTitleText] = formInactiveText;
                ColorSet[StyleColor.FormItemDisabledText] = itemDisabledText;
                ColorSet[StyleColor.FormItemText] = itemText;
                ColorSet[StyleColor.FormTitleLine] = formInactiveBorder;
                ColorSet[StyleColor.GalleryItemHotText] = itemText;
                ColorSet[StyleColor.GalleryItemPressedText] = itemText;
                ColorSet[StyleColor.GalleryItemText] = itemText;
                ColorSet[StyleColor.Glyph] = glyph;
                ColorSet[StyleColor.GlyphDisabled] = disabledGlyph;
                ColorSet[StyleColor.GlyphHot] = glyphHot;
                ColorSet[StyleColor.GlyphPressed] = glyphHot;
                ColorSet[StyleColor.GroupCaptionText] = generalText;
                ColorSet[StyleColor.GroupCaptionDisabledText] = disabledText;
                ColorSet[StyleColor.GroupPopupBorder] = border;
                ColorSet[StyleColor.GroupSeparator] = separator;
                ColorSet[StyleColor.GroupButtonBoxBorder] = border;
                ColorSet[StyleColor.HotSubmenuArrow] = glyphHot;
                // HotTabBackground is read back by FillBrushes for the AppButtonHot and
                // AppButtonPressed brushes in Black, DarkGray and Colorful, so changing it here
                // also changes the hot and pressed app button in those themes. In Black it equals
                // the separator colour (72,70,68).
                ColorSet[StyleColor.HotTabBackground] = Color.FromArgb(255, 72, 70, 68);
                ColorSet[StyleColor.HotTabText] = generalText;
                ColorSet[StyleColor.HotText] = generalText;
                ColorSet[StyleColor.HotToggledBorder] = hotToggledBorder;
                ColorSet[StyleColor.ItemSeparator] = separator;
                // Key tips use a yellow background with black text in Black and DarkGray, and a
                // (82,82,82) background with white text in Colorful and White.
                ColorSet[StyleColor.KeyTipBackground] = Color.FromArgb(255, 255, 214, 51);
                ColorSet[StyleColor.KeyTipText] = Color.Black;
                ColorSet[StyleColor.MenuBoldText] = itemText;
                ColorSet[StyleColor.MenuCheckBoxBorder] = hotToggledBorder;
                ColorSet[StyleColor.MenuCheckMark] = glyph;
                ColorSet[StyleColor.MenuDropDownArrow] = glyph;
                ColorSet[StyleColor.MenuDropDownArrowDisabled] = disabledGlyph;
                ColorSet[StyleColor.MenuHeaderText] = Color.FromArgb(255, 235, 235, 235);
                ColorSet[StyleColor.PressedSubmenuArrow] = glyphHot;
                ColorSet[StyleColor.PressedText] = generalText;
                ColorSet[StyleColor.RibbonProgressBorder] = border;
                ColorSet[StyleColor.RibbonProgressDisabledBorder] = boxDisabled;
                ColorSet[StyleColor.RibbonTrackBar] = generalText;
                ColorSet[StyleColor.RibbonTrackBarDisabled] = disabledText;
                ColorSet[StyleColor.RibbonTrackBarDisabledGlyph] = disabledGlyph;
                ColorSet[StyleColor.RibbonTrackBarGlyph] = glyph;
                ColorSet[StyleColor.RibbonTrackBarHotGlyph] = glyphHot;
                ColorSet[StyleColor.RibbonTrackBarPressedGlyph] = glyphHot;
                // Scroll bar button and thumb borders share scrollBarBorder (59,59,59) in their
                // normal state, the button keeps it when hot or pressed, and only the thumb's hot
                // and pressed borders darken to (16,16,16).
                ColorSet[StyleColor.ScrollBarArrow] = Color.FromArgb(255, 153, 153, 153);
                ColorSet[StyleColor.ScrollBarButtonBorder] = scrollBarBorder;
                ColorSet[StyleColor.ScrollBarButtonHotBorder] = scrollBarBorder;
                ColorSet[StyleColor.ScrollBarButtonPressedBorder] = scrollBarBorder;
                ColorSet[StyleColor.ScrollBarThumbBorder] = scrollBarBorder;
                ColorSet[StyleColor.ScrollBarThumbHotBorder] = Color.FromArgb(255, 16, 16, 16);
                ColorSet[StyleColor.ScrollBarThumbPressedBorder] = Color.FromArgb(255, 16, 16, 16);
                ColorSet[StyleColor.SelectedTabText] = generalText;
                ColorSet[StyleColor.StackScrollArrow] = glyph;
                ColorSet[StyleColor.StackScrollHotArrow] = glyphHot;
                ColorSet[StyleColor.StatusBarDisabledText] = disabledText;
                ColorSet[StyleColor.StatusBarHotText] = generalText;
                ColorSet[StyleColor.StatusBarPressedText] = generalText;
                // StatusBarSeparator uses tabBackground, the same colour as TabBackground and
                // TabBorder in this branch; FillBrushes reads TabBackground for the TabBackground2
                // and GroupPopupBackground brushes.
                ColorSet[StyleColor.StatusBarSeparator] = tabBackground;
                ColorSet[StyleColor.StatusBarText] = generalText;
                ColorSet[StyleColor.StatusDropDownArrow] = glyph;
                ColorSet[StyleColor.StatusDropDownArrowDisabled] = disabledGlyph;
                ColorSet[StyleColor.StatusDropDownArrowHot] = glyphHot;
                ColorSet[StyleColor.StatusDropDownArrowPressed] = glyphHot;
                ColorSet[StyleColor.StatusProgressBorder] = border;
                ColorSet[StyleColor.StatusProgressDisabledBorder] = boxDisabled;
                ColorSet[StyleColor.StatusTrackBar] = glyph;
                ColorSet[StyleColor.StatusTrackBarDisabled] = boxDisabled;
                ColorSet[StyleColor.StatusTrackBarDisabledGlyph] = boxDisabled;
                ColorSet[StyleColor.StatusTrackBarGlyph] = glyph;
                ColorSet[StyleColor.StatusDropDownArrowPressed] = glyphHot;
                ColorSet[StyleColor.SubmenuArrow] = glyph;
                ColorSet[StyleColor.TabBackground] = tabBackground;
                ColorSet[StyleColor.TabBorder] = tabBackground;
                ColorSet[StyleColor.TabText] = generalText;
                ColorSet[StyleColor.Text] = generalText;
                ColorSet[StyleColor.ToggledText] = generalText;
                ColorSet[StyleColor.ToolBarArrow] = glyph;
                ColorSet[StyleColor.ToolBarArrowDisabled] = disabledGlyph;
                ColorSet[StyleColor.ToolBarArrowHot] = glyphHot;
                ColorSet[StyleColor.ToolBarArrowPressed] = glyphHot;
                ColorSet[StyleColor.ToolBarDisabledText] = disabledText;
                ColorSet[StyleColor.ToolBarHotText] = generalText;
                ColorSet[StyleColor.ToolBarHotToggledBorder] = border;
                ColorSet[StyleColor.ToolBarPressedText] = generalText;
                ColorSet[StyleColor.ToolBarText] = generalText;
                ColorSet[StyleColor.ToolBarToggledText] = generalText;
                // Tooltips use a light scheme even in Black: a (235,235,235) background and
                // (190,190,190) border, with the text drawn in formBackground (38,38,38).
                ColorSet[StyleColor.TooltipBackground] = Color.FromArgb(255, 235, 235, 235);
                ColorSet[StyleColor.TooltipBorder] = Color.FromArgb(255, 190, 190, 190);
                ColorSet[StyleColor.TooltipText] = formBackground;

                // In Black the theme colour changes only five accent entries: app menu item hot
                // and pressed text, the status track bar hot and pressed glyphs, and the hot box
                // border. Every case sets all five. A theme colour outside the eight cases leaves
                // the two app menu item texts white from the top of the method and the other three
                // unwritten.
                switch (themeColor)
                {
                    case ThemeColor.Azure:
                        {
                            ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 0, 120, 212);
                            ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 16, 110, 190);
                            ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(255, 43, 136, 216);
                            ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(255, 43, 136, 216);
                            // BoxHotBorder stays the neutral (181,181,181) for six of the eight
                            // colours; only the Red and Violet cases give it another value.
                            ColorSet[StyleColor.BoxHotBorder] = Color.FromArgb(255, 181, 181, 181);
                            break;
                        }
                    case ThemeColor.Blue:
                        {
                            ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 60, 101, 164);
                            ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 43, 87, 154);
                            ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(255, 74, 120, 176);
                            ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(255, 74, 120, 176);
                            ColorSet[StyleColor.BoxHotBorder] = Color.FromArgb(255, 181, 181, 181);
                            break;
                        }
                    case ThemeColor.Green:
                        {
                            ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 63, 129, 89);
                            ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 33, 115, 70);
                            ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(255, 78, 150, 104);
                            ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(255, 78, 150, 104);
                            ColorSet[StyleColor.BoxHotBorder] = Color.FromArgb(255, 181, 181, 181);
                            break;
                        }
                    case ThemeColor.Orange:
                        {
                            ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 199, 80, 51);
                            ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 173, 71, 42);
                            ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(255, 232, 110, 88);
                            ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(255, 232, 110, 88);
                            ColorSet[StyleColor.BoxHotBorder] = Color.FromArgb(255, 181, 181, 181);
                            break;
                        }
                    case ThemeColor.Orchid:
                        {
                            ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 153, 83, 192);
                            ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 119, 25, 170);
                            ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(255, 153, 83, 192);
                            ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(255, 153, 83, 192);
                            ColorSet[StyleColor.BoxHotBorder] = Color.FromArgb(255, 181, 181, 181);
                            break;
                        }
                    case ThemeColor.Red:
                        {
                            ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 63, 129, 89);
                            ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 33, 115, 70);
                            ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(255, 63, 129, 89);
                            ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(255, 63, 129, 89);
                            ColorSet[StyleColor.BoxHotBorder] = Color.FromArgb(255, 164, 55, 58);
                            break;
                        }
                    case ThemeColor.Teal:
                        {
                            ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 62, 148, 138);
                            ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 7, 117, 104);
                            ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(255, 78, 150, 104);
                            ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(255, 78, 150, 104);
                            ColorSet[StyleColor.BoxHotBorder] = Color.FromArgb(255, 181, 181, 181);
                            break;
                        }
                    case ThemeColor.Violet:
                        {
                            ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 135, 82, 165);
                            ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 106, 56, 137);
                            ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(255, 78, 150, 104);
                            ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(255, 78, 150, 104);
                            ColorSet[StyleColor.BoxHotBorder] = Color.FromArgb(255, 115, 184, 174);
                            break;
                        }
                }
            }
            else if (lightness == ThemeLightness.DarkGray)
            {
                // DarkGray branch: mid-grey form surfaces, light drop-downs, boxes and tooltips,
                // and dark text. Several locals alias others, so one value drives several roles:
                // glyphHot equals glyph (48,48,48), so hot and pressed glyphs match normal ones;
                // border and progressDisabled equal disabledGlyph (128); boxDisabled equals
                // itemDisabledText (136); formInactiveBorder equals itemText (68).
                Color scrollBarHotBorder = Color.FromArgb(255, 16, 16, 16);
                Color darkText = Color.FromArgb(255, 38, 38, 38);
                Color glyph = Color.FromArgb(255, 48, 48, 48);
                Color glyphHot = glyph;
                Color scrollBarBorder = Color.FromArgb(255, 54, 54, 54);
                Color itemText = Color.FromArgb(255, 68, 68, 68);
                Color formInactiveBorder = itemText;
                Color checkBoxHotBorder = Color.FromArgb(255, 80, 80, 80);
                Color formBackground = Color.FromArgb(255, 102, 102, 102);
                Color disabledGlyph = Color.FromArgb(255, 128, 128, 128);
                Color border = disabledGlyph;
                Color progressDisabled = disabledGlyph;
                Color itemDisabledText = Color.FromArgb(255, 136, 136, 136);
                Color boxDisabled = itemDisabledText;
                Color boxBackground = Color.FromArgb(255, 212, 212, 212);
                Color dropDownBackground = Color.FromArgb(255, 240, 240, 240);
                // formActiveBorder and tabCaptionBorder become darkText (38,38,38), which the tail
                // writes to TabCaptionBorder; generalText is set to (37,36,35), and formGlyph to
                // white for the form caption glyphs on the (102,102,102) form background.
                formActiveBorder = tabCaptionBorder = darkText;
                generalText = Color.FromArgb(255, 37, 36, 35);
                formGlyph = Color.White;
                Color tabBackground = Color.FromArgb(255, 190, 187, 184);
                Color dropDownBorder = Color.FromArgb(255, 172, 172, 172);
                Color formInactiveText = Color.FromArgb(255, 177, 177, 177);
                Color disabledText = Color.FromArgb(255, 121, 119, 117);
                Color separator = Color.FromArgb(255, 121, 119, 117);
                Color buttonBoxBorder = Color.FromArgb(255, 161, 159, 157);
                Color hotToggledBorder = Color.FromArgb(255, 138, 136, 134);

                ColorSet[StyleColor.StatusBarBorder] = Color.FromArgb(255, 59, 58, 57);
                // AppMenuTabLine reuses formBackground (102,102,102) here; Black uses a fixed
                // (177,177,177) and the other two lightness values take it from the theme colour.
                ColorSet[StyleColor.AppMenuTabLine] = formBackground;
                ColorSet[StyleColor.AppButtonDisabledText] = disabledText;
                ColorSet[StyleColor.AppButtonHotText] = generalText;
                ColorSet[StyleColor.AppButtonPressedText] = generalText;
                ColorSet[StyleColor.AppButtonText] = generalText;
                ColorSet[StyleColor.AppMenuDisabledSubmenuArrow] = disabledGlyph;
                ColorSet[StyleColor.AppMenuHotSubmenuArrow] = glyph;
                ColorSet[StyleColor.AppMenuPressedSubmenuArrow] = glyphHot;
                ColorSet[StyleColor.AppMenuSubmenuArrow] = glyph;
                ColorSet[StyleColor.BoxBackground] = boxBackground;
                ColorSet[StyleColor.BoxBorder] = border;
                ColorSet[StyleColor.BoxDisabledBackground] = disabledText;
                ColorSet[StyleColor.BoxDisabledBorder] = boxDisabled;
                ColorSet[StyleColor.BoxDisabledText] = boxDisabled;
                ColorSet[StyleColor.BoxDropDownArrow] = glyph;
                ColorSet[StyleColor.BoxDropDownArrowDisabled] = boxDisabled;
                ColorSet[StyleColor.BoxSuggestedText] = boxDisabled;
                ColorSet[StyleColor.BoxText] = darkText;
                ColorSet[StyleColor.ButtonBoxBorder] = buttonBoxBorder;
                ColorSet[StyleColor.ButtonBoxDisabledBorder] = boxDisabled;
                ColorSet[StyleColor.ButtonBoxHotBorder] = buttonBoxBorder;
                ColorSet[StyleColor.ButtonBoxPressedBorder] = buttonBoxBorder;
                ColorSet[StyleColor.CalendarArrowGlyph] = glyph;
                ColorSet[StyleColor.CalendarArrowGlyphHot] = glyphHot;
                ColorSet[StyleColor.CalendarArrowGlyphPressed] = glyphHot;
                ColorSet[StyleColor.CalendarHeaderText] = itemText;
                ColorSet[StyleColor.CalendarHotToggledBorder] = hotToggledBorder;
                ColorSet[StyleColor.CalendarText] = itemText;
                ColorSet[StyleColor.CalendarTextInactive] = disabledText;
                ColorSet[StyleColor.CheckBoxBorder] = Color.FromArgb(255, 69, 69, 69);
                ColorSet[StyleColor.CheckBoxDisabledBorder] = disabledGlyph;
                ColorSet[StyleColor.CheckBoxHotBorder] = checkBoxHotBorder;
                ColorSet[StyleColor.CheckMark] = glyph;
                ColorSet[StyleColor.CheckMarkDisabled] = disabledGlyph;
                ColorSet[StyleColor.CheckMarkHot] = glyphHot;
                ColorSet[StyleColor.CheckMarkPressed] = glyphHot;
                ColorSet[StyleColor.DisabledSubmenuArrow] = disabledGlyph;
                ColorSet[StyleColor.DisabledTabText] = disabledText;
                ColorSet[StyleColor.DisabledText] = disabledText;
                ColorSet[StyleColor.DropDownArrow] = glyph;
                ColorSet[StyleColor.DropDownArrowDisabled] = disabledGlyph;
                ColorSet[StyleColor.DropDownArrowHot] = glyph;
                ColorSet[StyleColor.DropDownArrowPressed] = glyph;
                ColorSet[StyleColor.DropDownBackground] = dropDownBackground;
                ColorSet[StyleColor.DropDownBorder] = dropDownBorder;
                ColorSet[StyleColor.DropDownDisabledText] = itemDisabledText;
                ColorSet[StyleColor.DropDownHotText] = itemText;
                ColorSet[StyleColor.DropDownItemSeparator] = Color.FromArgb(255, 224, 227, 230);
                ColorSet[StyleColor.DropDownPressedText] = itemText;
                ColorSet[StyleColor.DropDownText] = itemText;
                // Form title texts are white, while FormActiveBorder and FormInactiveBorder both
                // end up as the item text grey (68,68,68), because formInactiveBorder aliases
                // itemText.
                ColorSet[StyleColor.FormActiveAppMenuTitleText] = Color.White;
                ColorSet[StyleColor.FormActiveBorder] = itemText;
                ColorSet[StyleColor.FormActiveTitleText] = Color.White;
                ColorSet[StyleColor.FormAppMenuDisabledGlyph] = disabledGlyph;
                ColorSet[StyleColor.FormBackground] = formBackground;
                ColorSet[StyleColor.FormDisabledGlyph] = disabledGlyph;
                ColorSet[StyleColor.FormDropDownArrowDisabled] = disabledGlyph;
                ColorSet[StyleColor.FormInactiveAppMenuTitleText] = formInactiveText;
                ColorSet[StyleColor.FormInactiveBorder] = formInactiveBorder;
                ColorSet[StyleColor.FormInactiveGlyph] = formInactiveText;
                ColorSet[StyleColor.FormInactiveTitleText] = formInactiveText;
                ColorSet[StyleColor.FormItemDisabledText] = itemDisabledText;
                ColorSet[StyleColor.FormItemText] = itemText;
                ColorSet[StyleColor.FormTitleLine] = formInactiveBorder;
                ColorSet[StyleColor.GalleryItemHotText] = itemText;
                ColorSet[StyleColor.GalleryItemPressedText] = itemText;
                ColorSet[StyleColor.GalleryItemText] = itemText;
                ColorSet[StyleColor.Glyph] = glyph;
                ColorSet[StyleColor.GlyphDisabled] = disabledGlyph;
                ColorSet[StyleColor.GlyphHot] = glyphHot;
                ColorSet[StyleColor.GlyphPressed] = glyphHot;
                ColorSet[StyleColor.GroupCaptionText] = generalText;
                ColorSet[StyleColor.GroupCaptionDisabledText] = disabledText;
                ColorSet[StyleColor.GroupPopupBorder] = border;
                ColorSet[StyleColor.GroupSeparator] = separator;
                ColorSet[StyleColor.GroupButtonBoxBorder] = border;
                ColorSet[StyleColor.HotSubmenuArrow] = glyphHot;
                ColorSet[StyleColor.HotTabBackground] = Color.FromArgb(255, 200, 198, 196);
                ColorSet[StyleColor.HotTabText] = generalText;
                ColorSet[StyleColor.HotText] = generalText;
                ColorSet[StyleColor.HotToggledBorder] = hotToggledBorder;
                ColorSet[StyleColor.ItemSeparator] = separator;
                ColorSet[StyleColor.KeyTipBackground] = Color.FromArgb(255, 255, 214, 51);
                ColorSet[StyleColor.KeyTipText] = Color.Black;
                ColorSet[StyleColor.MenuBoldText] = itemText;
                ColorSet[StyleColor.MenuCheckBoxBorder] = hotToggledBorder;
                ColorSet[StyleColor.MenuCheckMark] = glyph;
                ColorSet[StyleColor.MenuDropDownArrow] = glyph;
                ColorSet[StyleColor.MenuDropDownArrowDisabled] = disabledGlyph;
                ColorSet[StyleColor.MenuHeaderText] = Color.FromArgb(255, 96, 96, 96);
                ColorSet[StyleColor.PressedSubmenuArrow] = glyphHot;
                ColorSet[StyleColor.PressedText] = generalText;
                ColorSet[StyleColor.RibbonProgressBorder] = border;
                ColorSet[StyleColor.RibbonProgressDisabledBorder] = progressDisabled;
                ColorSet[StyleColor.RibbonTrackBar] = generalText;
                ColorSet[StyleColor.RibbonTrackBarDisabled] = disabledText;
                ColorSet[StyleColor.RibbonTrackBarDisabledGlyph] = disabledGlyph;
                ColorSet[StyleColor.RibbonTrackBarGlyph] = glyph;
                ColorSet[StyleColor.RibbonTrackBarHotGlyph] = glyphHot;
                ColorSet[StyleColor.RibbonTrackBarPressedGlyph] = glyphHot;
                ColorSet[StyleColor.ScrollBarArrow] = glyph;
                ColorSet[StyleColor.ScrollBarButtonBorder] = scrollBarBorder;
                // Unlike Black, the scroll bar button hot and pressed borders also switch to
                // scrollBarHotBorder (16,16,16), not only the thumb's.
                ColorSet[StyleColor.ScrollBarButtonHotBorder] = scrollBarHotBorder;
                ColorSet[StyleColor.ScrollBarButtonPressedBorder] = scrollBarHotBorder;
                ColorSet[StyleColor.ScrollBarThumbBorder] = scrollBarBorder;
                ColorSet[StyleColor.ScrollBarThumbHotBorder] = scrollBarHotBorder;
                ColorSet[StyleColor.ScrollBarThumbPressedBorder] = scrollBarHotBorder;
                ColorSet[StyleColor.SelectedTabText] = generalText;
                ColorSet[StyleColor.StackScrollArrow] = glyph;
                ColorSet[StyleColor.StackScrollHotArrow] = glyphHot;
                ColorSet[StyleColor.StatusBarDisabledText] = disabledText;
                ColorSet[StyleColor.StatusBarHotText] = generalText;
                ColorSet[StyleColor.StatusBarPressedText] = generalText;
                ColorSet[StyleColor.StatusBarSeparator] = tabBackground;
                ColorSet[StyleColor.StatusBarText] = generalText;
                ColorSet[StyleColor.StatusDropDownArrow] = glyph;
                ColorSet[StyleColor.StatusDropDownArrowDisabled] = disabledGlyph;
                ColorSet[StyleColor.StatusDropDownArrowHot] = glyphHot;
                ColorSet[StyleColor.StatusDropDownArrowPressed] = glyphHot;
                ColorSet[StyleColor.StatusProgressBorder] = border;
                ColorSet[StyleColor.StatusProgressDisabledBorder] = progressDisabled;
                ColorSet[StyleColor.StatusTrackBar] = glyph;
                ColorSet[StyleColor.StatusTrackBarDisabled] = progressDisabled;
                ColorSet[StyleColor.StatusTrackBarDisabledGlyph] = progressDisabled;
                ColorSet[StyleColor.StatusTrackBarGlyph] = glyph;
                ColorSet[StyleColor.StatusDropDownArrowPressed] = glyphHot;
                ColorSet[StyleColor.SubmenuArrow] = glyph;
                ColorSet[StyleColor.TabBackground] = tabBackground;
                ColorSet[StyleColor.TabBorder] = tabBackground;
                ColorSet[StyleColor.TabText] = generalText;
                ColorSet[StyleColor.Text] = generalText;
                ColorSet[StyleColor.ToggledText] = generalText;
                ColorSet[StyleColor.ToolBarArrow] = glyph;
                ColorSet[StyleColor.ToolBarArrowDisabled] = disabledGlyph;
                ColorSet[StyleColor.ToolBarArrowHot] = glyphHot;
                ColorSet[StyleColor.ToolBarArrowPressed] = glyphHot;
                ColorSet[StyleColor.ToolBarDisabledText] = disabledText;
                ColorSet[StyleColor.ToolBarHotText] = generalText;
                ColorSet[StyleColor.ToolBarHotToggledBorder] = border;
                ColorSet[StyleColor.ToolBarPressedText] = generalText;
                ColorSet[StyleColor.ToolBarText] = generalText;
                ColorSet[StyleColor.ToolBarToggledText] = generalText;
                // TooltipBackground reuses dropDownBackground (240,240,240), so tooltips and
                // drop-downs share one light surface in DarkGray, with darkText for tooltip text.
                ColorSet[StyleColor.TooltipBackground] = dropDownBackground;
                ColorSet[StyleColor.TooltipBorder] = Color.FromArgb(255, 190, 190, 190);
                ColorSet[StyleColor.TooltipText] = darkText;
                // Accents that Black sets per theme colour are fixed here: the status track bar
                // hot and pressed glyphs are greys, and BoxHotBorder reuses checkBoxHotBorder
                // (80,80,80), so only the two app menu item text entries in the switch below vary
                // with theme colour.
                ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(255, 138, 136, 134);
                ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(255, 151, 149, 147);
                ColorSet[StyleColor.BoxHotBorder] = checkBoxHotBorder;

                // Every case writes both app menu item text colours, using the same values as the
                // Black branch for the same colour; a value outside the eight cases leaves them
                // white from the top of the method.
                switch (themeColor)
                {
                    case ThemeColor.Azure:
                        {
                            ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 0, 120, 212);
                            ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 16, 110, 190);
                            break;
                        }
                    case ThemeColor.Blue:
                        {
                            ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 60, 101, 164);
                            ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 43, 87, 154);
                            break;
                        }
                    case ThemeColor.Green:
                        {
                            ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 63, 129, 89);
                            ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 33, 115, 70);
                            break;
                        }
                    case ThemeColor.Orange:
                        {
                            ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 199, 80, 51);
                            ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 173, 71, 42);
                            break;
                        }
                    case ThemeColor.Orchid:
                        {
                            ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 153, 83, 192);
                            ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 119, 25, 170);
                            break;
                        }
                    case ThemeColor.Red:
                        {
                            ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 63, 129, 89);
                            ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 33, 115, 70);
                            break;
                        }
                    case ThemeColor.Teal:
                        {
                            ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 62, 148, 138);
                            ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 7, 117, 104);
                            break;
                        }
                    case ThemeColor.Violet:
                        {
                            ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 135, 82, 165);
                            ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 106, 56, 137);
                            break;
                        }
                }
            }
            else if (lightness == ThemeLightness.Colorful)
            {
                // Colorful branch: a light grey form surface (241) with white drop-downs and
                // boxes. glyphHot (80) is darker than glyph (126), so hot and pressed glyphs
                // darken. tabBackground aliases formBackground, so the tab background, status bar
                // separator and form background are one colour, while TabBorder gets its own
                // (210,208,206).
                Color boxText = Color.FromArgb(255, 68, 68, 68);
                Color glyphHot = Color.FromArgb(255, 80, 80, 80);
                Color itemText = Color.FromArgb(255, 94, 94, 94);
                Color scrollBarArrow = Color.FromArgb(255, 119, 119, 119);
                Color glyph = Color.FromArgb(255, 126, 126, 126);
                Color checkBoxHotBorder = Color.FromArgb(255, 150, 150, 150);
                Color scrollBarBorder = Color.FromArgb(255, 171, 171, 171);
                Color itemDisabledText = Color.FromArgb(255, 177, 177, 177);
                Color boxDisabled = itemDisabledText;
                Color disabledGlyph = Color.FromArgb(255, 197, 197, 197);
                Color border = disabledGlyph;
                Color progressDisabled = disabledGlyph;
                Color dropDownBorder = Color.FromArgb(255, 198, 198, 198);
                Color formBackground = Color.FromArgb(255, 241, 241, 241);
                Color tabBackground = formBackground;
                // generalText (72,70,68) is also what the tail writes to the four FormAppMenu
                // glyph entries; formGlyph is white, and in Colorful FillBrushes gives the
                // FormTitle brush the saturated theme colour.
                generalText = Color.FromArgb(255, 72, 70, 68);
                formGlyph = Color.White;
                Color dropDownBackground = Color.White;
                Color disabledText = Color.FromArgb(255, 179, 176, 173);
                Color separator = Color.FromArgb(255, 179, 176, 173);
                Color boxBackground = Color.White;
                Color buttonBoxBorder = Color.FromArgb(255, 225, 223, 221);
                Color hotToggledBorder = Color.FromArgb(255, 179, 176, 173);

                // Colorful writes no value for GroupButtonBoxBorder, AppMenuItemHotText or
                // AppMenuItemPressedText, so they keep the defaults set at the top of the method.
                // The form border entries are written after the theme colour switch further down.
                ColorSet[StyleColor.StatusBarBorder] = Color.FromArgb(255, 200, 198, 196);
                ColorSet[StyleColor.AppButtonDisabledText] = disabledText;
                ColorSet[StyleColor.AppButtonHotText] = generalText;
                ColorSet[StyleColor.AppButtonPressedText] = generalText;
                ColorSet[StyleColor.AppButtonText] = generalText;
                ColorSet[StyleColor.AppMenuDisabledSubmenuArrow] = disabledGlyph;
                ColorSet[StyleColor.AppMenuHotSubmenuArrow] = glyph;
                ColorSet[StyleColor.AppMenuPressedSubmenuArrow] = glyphHot;
                ColorSet[StyleColor.AppMenuSubmenuArrow] = glyph;
                ColorSet[StyleColor.BoxBackground] = boxBackground;
                ColorSet[StyleColor.BoxBorder] = border;
                ColorSet[StyleColor.BoxDisabledBackground] = disabledText;
                ColorSet[StyleColor.BoxDisabledBorder] = boxDisabled;
                ColorSet[StyleColor.BoxDisabledText] = boxDisabled;
                ColorSet[StyleColor.BoxDropDownArrow] = glyph;
                ColorSet[StyleColor.BoxDropDownArrowDisabled] = boxDisabled;
                ColorSet[StyleColor.BoxSuggestedText] = boxDisabled;
                ColorSet[StyleColor.BoxText] = boxText;
                ColorSet[StyleColor.ButtonBoxBorder] = buttonBoxBorder;
                ColorSet[StyleColor.ButtonBoxDisabledBorder] = boxDisabled;
                ColorSet[StyleColor.ButtonBoxHotBorder] = buttonBoxBorder;
                ColorSet[StyleColor.ButtonBoxPressedBorder] = buttonBoxBorder;
                ColorSet[StyleColor.CalendarArrowGlyph] = glyph;
                ColorSet[StyleColor.CalendarArrowGlyphHot] = glyphHot;
                ColorSet[StyleColor.CalendarArrowGlyphPressed] = glyphHot;
                ColorSet[StyleColor.CalendarHeaderText] = itemText;
                ColorSet[StyleColor.CalendarHotToggledBorder] = hotToggledBorder;
                ColorSet[StyleColor.CalendarText] = itemText;
                ColorSet[StyleColor.CalendarTextInactive] = disabledText;
                ColorSet[StyleColor.CheckBoxBorder] = Color.FromArgb(255, 110, 110, 110);
                ColorSet[StyleColor.CheckBoxDisabledBorder] = disabledGlyph;
                ColorSet[StyleColor.CheckBoxHotBorder] = checkBoxHotBorder;
                ColorSet[StyleColor.CheckMark] = glyph;
                ColorSet[StyleColor.CheckMarkDisabled] = disabledGlyph;
                ColorSet[StyleColor.CheckMarkHot] = glyphHot;
                ColorSet[StyleColor.CheckMarkPressed] = glyphHot;
                ColorSet[StyleColor.DisabledSubmenuArrow] = disabledGlyph;
                ColorSet[StyleColor.DisabledTabText] = disabledText;
                ColorSet[StyleColor.DisabledText] = disabledText;
                ColorSet[StyleColor.DropDownArrow] = glyph;
                ColorSet[StyleColor.DropDownArrowDisabled] = disabledGlyph;
                ColorSet[StyleColor.DropDownArrowHot] = glyph;
                ColorSet[StyleColor.DropDownArrowPressed] = glyph;
                ColorSet[StyleColor.DropDownBackground] = dropDownBackground;
                ColorSet[StyleColor.DropDownBorder] = dropDownBorder;
                ColorSet[StyleColor.DropDownDisabledText] = itemDisabledText;
                ColorSet[StyleColor.DropDownHotText] = itemText;
                ColorSet[StyleColor.DropDownItemSeparator] = Color.FromArgb(255, 224, 227, 230);
                ColorSet[StyleColor.DropDownPressedText] = itemText;
                ColorSet[StyleColor.DropDownText] = itemText;
                ColorSet[StyleColor.FormActiveAppMenuTitleText] = generalText;
                ColorSet[StyleColor.FormActiveTitleText] = Color.White;
                ColorSet[StyleColor.FormBackground] = formBackground;
                ColorSet[StyleColor.FormDisabledGlyph] = disabledGlyph;
                ColorSet[StyleColor.FormDropDownArrowDisabled] = disabledGlyph;
                ColorSet[StyleColor.FormItemText] = itemText;
                ColorSet[StyleColor.GalleryItemHotText] = itemText;
                ColorSet[StyleColor.GalleryItemPressedText] = itemText;
                ColorSet[StyleColor.GalleryItemText] = itemText;
                ColorSet[StyleColor.Glyph] = glyph;
                ColorSet[StyleColor.GlyphDisabled] = disabledGlyph;
                ColorSet[StyleColor.GlyphHot] = glyphHot;
                ColorSet[StyleColor.GlyphPressed] = glyphHot;
                ColorSet[StyleColor.GroupCaptionText] = generalText;
                ColorSet[StyleColor.GroupCaptionDisabledText] = disabledText;
                ColorSet[StyleColor.GroupPopupBorder] = border;
                ColorSet[StyleColor.GroupSeparator] = separator;
                ColorSet[StyleColor.HotSubmenuArrow] = glyphHot;
                ColorSet[StyleColor.HotTabBackground] = Color.FromArgb(255, 250, 249, 248);
                ColorSet[StyleColor.HotTabText] = generalText;
                ColorSet[StyleColor.HotText] = generalText;
                ColorSet[StyleColor.HotToggledBorder] = hotToggledBorder;
                ColorSet[StyleColor.ItemSeparator] = separator;
                ColorSet[StyleColor.KeyTipBackground] = Color.FromArgb(255, 82, 82, 82);
                ColorSet[StyleColor.KeyTipText] = Color.White;
                ColorSet[StyleColor.MenuBoldText] = itemText;
                ColorSet[StyleColor.MenuCheckBoxBorder] = hotToggledBorder;
                ColorSet[StyleColor.MenuCheckMark] = glyph;
                ColorSet[StyleColor.MenuDropDownArrow] = glyph;
                ColorSet[StyleColor.MenuDropDownArrowDisabled] = disabledGlyph;
                ColorSet[StyleColor.MenuHeaderText] = Color.FromArgb(255, 106, 106, 106);
                ColorSet[StyleColor.PressedSubmenuArrow] = glyphHot;
                ColorSet[StyleColor.PressedText] = generalText;
                ColorSet[StyleColor.RibbonProgressBorder] = border;
                ColorSet[StyleColor.RibbonProgressDisabledBorder] = progressDisabled;
                ColorSet[StyleColor.RibbonTrackBar] = generalText;
                ColorSet[StyleColor.RibbonTrackBarDisabled] = disabledText;
                ColorSet[StyleColor.RibbonTrackBarDisabledGlyph] = disabledGlyph;
                ColorSet[StyleColor.RibbonTrackBarGlyph] = glyph;
                ColorSet[StyleColor.RibbonTrackBarHotGlyph] = glyphHot;
                ColorSet[StyleColor.RibbonTrackBarPressedGlyph] = glyphHot;
                // Scroll bar hot and pressed borders use scrollBarArrow (119), darker than the
                // normal border (171); the thumb keeps the normal shade when hot and darkens only
                // when pressed.
                ColorSet[StyleColor.ScrollBarArrow] = scrollBarArrow;
                ColorSet[StyleColor.ScrollBarButtonBorder] = scrollBarBorder;
                ColorSet[StyleColor.ScrollBarButtonHotBorder] = scrollBarArrow;
                ColorSet[StyleColor.ScrollBarButtonPressedBorder] = scrollBarArrow;
                ColorSet[StyleColor.ScrollBarThumbBorder] = scrollBarBorder;
                ColorSet[StyleColor.ScrollBarThumbHotBorder] = scrollBarBorder;
                ColorSet[StyleColor.ScrollBarThumbPressedBorder] = scrollBarArrow;
                ColorSet[StyleColor.SelectedTabText] = generalText;
                ColorSet[StyleColor.StackScrollArrow] = glyph;
                ColorSet[StyleColor.StackScrollHotArrow] = glyphHot;
                ColorSet[StyleColor.StatusBarDisabledText] = disabledText;
                ColorSet[StyleColor.StatusBarHotText] = generalText;
                ColorSet[StyleColor.StatusBarPressedText] = generalText;
                ColorSet[StyleColor.StatusBarSeparator] = tabBackground;
                ColorSet[StyleColor.StatusBarText] = generalText;
                ColorSet[StyleColor.StatusDropDownArrow] = glyph;
                ColorSet[StyleColor.StatusDropDownArrowDisabled] = disabledGlyph;
                ColorSet[StyleColor.StatusDropDownArrowHot] = glyphHot;
                ColorSet[StyleColor.StatusDropDownArrowPressed] = glyphHot;
                ColorSet[StyleColor.StatusProgressBorder] = border;
                ColorSet[StyleColor.StatusProgressDisabledBorder] = progressDisabled;
                ColorSet[StyleColor.StatusTrackBar] = glyph;
                ColorSet[StyleColor.StatusTrackBarDisabled] = progressDisabled;
                ColorSet[StyleColor.StatusTrackBarDisabledGlyph] = progressDisabled;
                ColorSet[StyleColor.StatusTrackBarGlyph] = glyph;
                ColorSet[StyleColor.StatusDropDownArrowPressed] = glyphHot;
                ColorSet[StyleColor.SubmenuArrow] = glyph;
                ColorSet[StyleColor.TabBackground] = tabBackground;
                ColorSet[StyleColor.TabBorder] = Color.FromArgb(255, 210, 208, 206);
                ColorSet[StyleColor.TabText] = generalText;
                ColorSet[StyleColor.Text] = generalText;
                ColorSet[StyleColor.ToggledText] = generalText;
                ColorSet[StyleColor.ToolBarArrow] = glyph;
                ColorSet[StyleColor.ToolBarArrowDisabled] = disabledGlyph;
                ColorSet[StyleColor.ToolBarArrowHot] = glyphHot;
                ColorSet[StyleColor.ToolBarArrowPressed] = glyphHot;
                ColorSet[StyleColor.ToolBarDisabledText] = disabledText;
                ColorSet[StyleColor.ToolBarHotText] = generalText;
                ColorSet[StyleColor.ToolBarHotToggledBorder] = border;
                ColorSet[StyleColor.ToolBarPressedText] = generalText;
                ColorSet[StyleColor.ToolBarText] = generalText;
                ColorSet[StyleColor.ToolBarToggledText] = generalText;
                ColorSet[StyleColor.TooltipBackground] = Color.White;
                ColorSet[StyleColor.TooltipBorder] = Color.FromArgb(255, 190, 190, 190);
                ColorSet[StyleColor.TooltipText] = Color.FromArgb(255, 93, 93, 93);
                // As in DarkGray, the status track bar glyph accents and BoxHotBorder are fixed
                // greys in Colorful, independent of theme colour; BoxHotBorder reuses
                // checkBoxHotBorder (150,150,150).
                ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(255, 151, 149, 147);
                ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(255, 179, 176, 173);
                ColorSet[StyleColor.BoxHotBorder] = checkBoxHotBorder;
                // The inactive app menu title uses the disabled item grey; the other inactive form
                // entries are set after the switch from inactiveGlyph.
                ColorSet[StyleColor.FormInactiveAppMenuTitleText] = itemDisabledText;

                // Filled by the switch below and then written to the inactive glyph, inactive
                // title text and app menu disabled glyph entries; a theme colour outside the eight
                // cases leaves them Color.Empty, and those entries are written as Color.Empty.
                Color inactiveGlyph = Color.Empty;
                Color appMenuDisabledGlyph = Color.Empty;

                // Each case picks four values: the inactive glyph tint, the form border colour,
                // kept in the shared formActiveBorder local, the app menu disabled glyph and the
                // app menu tab line. Example for Blue: borders become (43,87,154), inactive glyphs
                // and title text (107,138,184), and the tab line (62,109,181).
                switch (themeColor)
                {
                    case ThemeColor.Azure:
                        {
                            inactiveGlyph = Color.FromArgb(255, 88, 154, 210);
                            formActiveBorder = Color.FromArgb(255, 16, 110, 190);
                            appMenuDisabledGlyph = Color.FromArgb(255, 43, 136, 216);
                            ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 42, 141, 212);
                            break;
                        }
                    case ThemeColor.Blue:
                        {
                            inactiveGlyph = Color.FromArgb(255, 107, 138, 184);
                            formActiveBorder = Color.FromArgb(255, 43, 87, 154);
                            appMenuDisabledGlyph = Color.FromArgb(255, 74, 120, 176);
                            ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 62, 109, 181);
                            break;
                        }
                    case ThemeColor.Green:
                        {
                            inactiveGlyph = Color.FromArgb(255, 159, 205, 179);
                            formActiveBorder = Color.FromArgb(255, 33, 115, 70);
                            appMenuDisabledGlyph = Color.FromArgb(255, 79, 145, 109);
                            ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 67, 148, 103);
                            break;
                        }
                    case ThemeColor.Orange:
                        {
                            inactiveGlyph = Color.FromArgb(255, 153, 210, 181);
                            formActiveBorder = Color.FromArgb(255, 183, 71, 42);
                            appMenuDisabledGlyph = Color.FromArgb(255, 232, 110, 88);
                            ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 240, 98, 62);
                            break;
                        }
                    case ThemeColor.Orchid:
                        {
                            inactiveGlyph = Color.FromArgb(255, 221, 197, 236);
                            formActiveBorder = Color.FromArgb(255, 119, 25, 170);
                            appMenuDisabledGlyph = Color.FromArgb(255, 208, 175, 226);
                            ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 80, 80, 80);
                            break;
                        }
                    case ThemeColor.Red:
                        {
                            inactiveGlyph = Color.FromArgb(255, 248, 200, 204);
                            formActiveBorder = Color.FromArgb(255, 164, 55, 58);
                            appMenuDisabledGlyph = Color.FromArgb(255, 182, 95, 97);
                            ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 199, 86, 8);
                            break;
                        }
                    case ThemeColor.Teal:
                        {
                            inactiveGlyph = Color.FromArgb(255, 207, 230, 227);
                            formActiveBorder = Color.FromArgb(255, 7, 117, 104);
                            appMenuDisabledGlyph = Color.FromArgb(255, 57, 145, 134);
                            ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 62, 148, 138);
                            break;
                        }
                    case ThemeColor.Violet:
                        {
                            inactiveGlyph = Color.FromArgb(255, 135, 82, 165);
                            formActiveBorder = Color.FromArgb(255, 106, 57, 137);
                            appMenuDisabledGlyph = Color.FromArgb(255, 135, 82, 165);
                            ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 80, 80, 80);
                            break;
                        }
                }

                // One theme colour drives the tab caption border and the active, inactive and
                // title line form borders, so in Colorful the form border colour is the same
                // whether the form is active or not; only the inactive glyph and title text
                // change, both to inactiveGlyph.
                tabCaptionBorder = formActiveBorder;
                ColorSet[StyleColor.FormActiveBorder] = formActiveBorder;
                ColorSet[StyleColor.FormInactiveBorder] = formActiveBorder;
                ColorSet[StyleColor.FormTitleLine] = formActiveBorder;
                ColorSet[StyleColor.FormAppMenuDisabledGlyph] = appMenuDisabledGlyph;
                ColorSet[StyleColor.FormInactiveGlyph] = inactiveGlyph;
                ColorSet[StyleColor.FormInactiveTitleText] = inactiveGlyph;
                ColorSet[StyleColor.FormItemDisabledText] = itemDisabledText;
            }
            else if (lightness == ThemeLightness.White)
            {
                // White branch: white surfaces with grey text and theme-tinted hot and pressed
                // states. Several entries here take literal colours directly. App button and
                // status bar texts are white, matching the AppButton and StatusBar brushes, which
                // FillBrushes sets to the saturated theme colour in White.
                Color boxText = Color.FromArgb(255, 68, 68, 68);
                Color itemText = Color.FromArgb(255, 106, 106, 106);
                Color checkBoxBorder = Color.FromArgb(255, 114, 114, 114);
                Color glyph = Color.FromArgb(255, 119, 119, 119);
                Color border = Color.FromArgb(255, 171, 171, 171);
                Color itemDisabledText = Color.FromArgb(255, 177, 177, 177);
                Color disabledGlyph = Color.FromArgb(255, 198, 198, 198);
                Color progressDisabled = Color.FromArgb(255, 225, 225, 225);
                generalText = Color.FromArgb(255, 72, 70, 68);
                // formGlyph reuses the grey glyph (119,119,119) here, the only branch where the
                // form caption glyphs are not white; FillBrushes sets the FormTitle brush to white
                // for this lightness.
                formGlyph = glyph;
                Color disabledText = Color.FromArgb(255, 179, 176, 173);
                Color separator = Color.FromArgb(255, 200, 198, 196);

                // The status drop-down arrows are white in their normal, hot and pressed states,
                // while StatusDropDownArrowDisabled is set further down to disabledGlyph.
                ColorSet[StyleColor.StatusDropDownArrowPressed] = Color.White;
                ColorSet[StyleColor.StatusDropDownArrowHot] = Color.White;
                ColorSet[StyleColor.StatusDropDownArrow] = Color.White;
                ColorSet[StyleColor.AppButtonDisabledText] = disabledText;
                ColorSet[StyleColor.AppButtonHotText] = Color.White;
                ColorSet[StyleColor.AppButtonPressedText] = Color.White;
                ColorSet[StyleColor.AppButtonText] = Color.White;
                ColorSet[StyleColor.AppMenuDisabledSubmenuArrow] = disabledGlyph;
                ColorSet[StyleColor.AppMenuSubmenuArrow] = glyph;
                ColorSet[StyleColor.BoxBackground] = Color.White;
                ColorSet[StyleColor.BoxBorder] = border;
                ColorSet[StyleColor.BoxDisabledBackground] = disabledText;
                ColorSet[StyleColor.BoxDisabledBorder] = itemDisabledText;
                ColorSet[StyleColor.BoxDisabledText] = itemDisabledText;
                ColorSet[StyleColor.BoxDropDownArrow] = glyph;
                ColorSet[StyleColor.BoxDropDownArrowDisabled] = itemDisabledText;
                ColorSet[StyleColor.BoxSuggestedText] = itemDisabledText;
                ColorSet[StyleColor.BoxText] = boxText;
                ColorSet[StyleColor.ButtonBoxDisabledBorder] = itemDisabledText;
                ColorSet[StyleColor.CalendarArrowGlyph] = glyph;
                ColorSet[StyleColor.CalendarHeaderText] = itemText;
                ColorSet[StyleColor.CalendarText] = itemText;
                ColorSet[StyleColor.CalendarTextInactive] = disabledText;
                ColorSet[StyleColor.CheckBoxBorder] = checkBoxBorder;
                ColorSet[StyleColor.CheckBoxDisabledBorder] = disabledGlyph;
                ColorSet[StyleColor.CheckMark] = glyph;
                ColorSet[StyleColor.CheckMarkDisabled] = disabledGlyph;
                // Hot and pressed check marks darken rather than take the theme colour: boxText
                // (68) when hot and black when pressed.
                ColorSet[StyleColor.CheckMarkHot] = boxText;
                ColorSet[StyleColor.CheckMarkPressed] = Color.Black;
                ColorSet[StyleColor.DisabledSubmenuArrow] = disabledGlyph;
                ColorSet[StyleColor.DisabledTabText] = disabledText;
                ColorSet[StyleColor.DisabledText] = disabledText;
                ColorSet[StyleColor.DropDownArrow] = glyph;
                ColorSet[StyleColor.DropDownArrowDisabled] = disabledGlyph;
                ColorSet[StyleColor.DropDownBackground] = Color.White;
                ColorSet[StyleColor.DropDownBorder] = disabledGlyph;
                ColorSet[StyleColor.DropDownDisabledText] = itemDisabledText;
                ColorSet[StyleColor.DropDownHotText] = itemText;
                ColorSet[StyleColor.DropDownItemSeparator] = Color.FromArgb(255, 226, 228, 231);
                ColorSet[StyleColor.DropDownPressedText] = itemText;
                ColorSet[StyleColor.DropDownText] = itemText;
                ColorSet[StyleColor.FormActiveAppMenuTitleText] = generalText;
                // The active title text is black, and the inactive title text, inactive glyph and
                // inactive app menu title become itemDisabledText further down.
                ColorSet[StyleColor.FormActiveTitleText] = Color.Black;
                ColorSet[StyleColor.StatusBarText] = Color.White;
                ColorSet[StyleColor.StatusBarHotText] = Color.White;
                ColorSet[StyleColor.StatusBarPressedText] = Color.White;
                ColorSet[StyleColor.StatusBarDisabledText] = disabledGlyph;
                ColorSet[StyleColor.FormBackground] = Color.White;
                ColorSet[StyleColor.FormDisabledGlyph] = disabledGlyph;
                ColorSet[StyleColor.FormDropDownArrowDisabled] = disabledGlyph;
                ColorSet[StyleColor.FormItemText] = itemText;
                ColorSet[StyleColor.GalleryItemHotText] = itemText;
                ColorSet[StyleColor.GalleryItemPressedText] = itemText;
                ColorSet[StyleColor.GalleryItemText] = itemText;
                ColorSet[StyleColor.Glyph] = glyph;
                ColorSet[StyleColor.GlyphDisabled] = disabledGlyph;
                ColorSet[StyleColor.GroupCaptionText] = generalText;
                ColorSet[StyleColor.GroupCaptionDisabledText] = disabledText;
                ColorSet[StyleColor.GroupPopupBorder] = border;
                ColorSet[StyleColor.GroupSeparator] = separator;
                ColorSet[StyleColor.HotText] = generalText;
                ColorSet[StyleColor.ItemSeparator] = separator;
                ColorSet[StyleColor.KeyTipBackground] = Color.FromArgb(255, 82, 82, 82);
                ColorSet[StyleColor.KeyTipText] = Color.White;
                ColorSet[StyleColor.MenuBoldText] = itemText;
                ColorSet[StyleColor.MenuCheckBoxBorder] = checkBoxBorder;
                ColorSet[StyleColor.MenuCheckMark] = glyph;
                ColorSet[StyleColor.MenuDropDownArrow] = glyph;
                ColorSet[StyleColor.MenuDropDownArrowDisabled] = disabledGlyph;
                ColorSet[StyleColor.MenuHeaderText] = itemText;
                ColorSet[StyleColor.PressedText] = generalText;
                ColorSet[StyleColor.RibbonProgressBorder] = border;
                ColorSet[StyleColor.RibbonProgressDisabledBorder] = progressDisabled;
                ColorSet[StyleColor.RibbonTrackBar] = generalText;
                ColorSet[StyleColor.RibbonTrackBarDisabled] = disabledText;
                ColorSet[StyleColor.RibbonTrackBarDisabledGlyph] = disabledGlyph;
                ColorSet[StyleColor.RibbonTrackBarGlyph] = glyph;
                ColorSet[StyleColor.ScrollBarArrow] = glyph;
                ColorSet[StyleColor.ScrollBarButtonBorder] = border;
                ColorSet[StyleColor.ScrollBarButtonHotBorder] = glyph;
                ColorSet[StyleColor.ScrollBarButtonPressedBorder] = glyph;
                ColorSet[StyleColor.ScrollBarThumbBorder] = border;
                ColorSet[StyleColor.ScrollBarThumbHotBorder] = border;
                ColorSet[StyleColor.ScrollBarThumbPressedBorder] = glyph;
                ColorSet[StyleColor.SelectedTabText] = generalText;
                ColorSet[StyleColor.StackScrollArrow] = glyph;
                ColorSet[StyleColor.StatusBarSeparator] = formActiveBorder;
                ColorSet[StyleColor.StatusDropDownArrowDisabled] = disabledGlyph;
                ColorSet[StyleColor.StatusProgressBorder] = border;
                ColorSet[StyleColor.StatusProgressDisabledBorder] = progressDisabled;
                ColorSet[StyleColor.StatusTrackBar] = glyph;
                ColorSet[StyleColor.StatusTrackBarDisabled] = progressDisabled;
                ColorSet[StyleColor.StatusTrackBarDisabledGlyph] = progressDisabled;
                ColorSet[StyleColor.StatusTrackBarGlyph] = glyph;
                ColorSet[StyleColor.SubmenuArrow] = glyph;
                ColorSet[StyleColor.TabBackground] = Color.White;
                ColorSet[StyleColor.TabBorder] = Color.FromArgb(255, 210, 208, 206);
                ColorSet[StyleColor.TabText] = generalText;
                ColorSet[StyleColor.Text] = generalText;
                ColorSet[StyleColor.ToggledText] = generalText;
                ColorSet[StyleColor.ToolBarArrow] = glyph;
                ColorSet[StyleColor.ToolBarArrowDisabled] = disabledGlyph;
                ColorSet[StyleColor.ToolBarDisabledText] = disabledText;
                ColorSet[StyleColor.ToolBarHotText] = generalText;
                ColorSet[StyleColor.ToolBarHotToggledBorder] = border;
                ColorSet[StyleColor.ToolBarPressedText] = generalText;
                ColorSet[StyleColor.ToolBarText] = generalText;
                ColorSet[StyleColor.ToolBarToggledText] = generalText;
                ColorSet[StyleColor.TooltipBackground] = Color.White;
                ColorSet[StyleColor.TooltipBorder] = Color.FromArgb(255, 190, 190, 190);
                ColorSet[StyleColor.TooltipText] = Color.FromArgb(255, 93, 93, 93);
                ColorSet[StyleColor.HotTabBackground] = Color.FromArgb(255, 250, 249, 248);
                ColorSet[StyleColor.FormInactiveGlyph] = itemDisabledText;
                ColorSet[StyleColor.FormInactiveAppMenuTitleText] = itemDisabledText;
                ColorSet[StyleColor.FormInactiveTitleText] = itemDisabledText;
                // FormTitleLine is a fixed light grey in White, whereas FormActiveBorder and
                // FormInactiveBorder come from the theme colour after the switch.
                ColorSet[StyleColor.FormTitleLine] = Color.FromArgb(255, 225, 223, 221);

                // Per-colour values filled by the switch and spread over many entries after it; a
                // theme colour outside the eight cases leaves them Color.Empty, which is then
                // written to every entry that uses them.
                Color buttonBoxBorder = Color.Empty;
                Color glyphHot = Color.Empty;
                Color glyphPressed = Color.Empty;
                Color hotToggledBorder = Color.Empty;
                Color appMenuDisabledGlyph = Color.Empty;
                Color checkBoxHotBorder = Color.Empty;

                // Each case sets the same six locals plus the app menu tab line. Orchid and Violet
                // use greys, (80,80,80) and (68,68,68), for hot and pressed glyphs instead of
                // tinted values, and checkBoxHotBorder is (134,191,160) for every colour except
                // Azure and Blue.
                switch (themeColor)
                {
                    case ThemeColor.Azure:
                        {
                            hotToggledBorder = Color.FromArgb(255, 43, 136, 216);
                            formActiveBorder = Color.FromArgb(255, 16, 110, 190);
                            appMenuDisabledGlyph = Color.FromArgb(255, 43, 136, 216);
                            glyphHot = Color.FromArgb(255, 42, 141, 212);
                            glyphPressed = Color.FromArgb(255, 0, 103, 176);
                            buttonBoxBorder = Color.FromArgb(255, 222, 236, 249);
                            checkBoxHotBorder = Color.FromArgb(255, 146, 192, 224);
                            ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 42, 141, 212);
                            break;
                        }
                    case ThemeColor.Blue:
                        {
                            hotToggledBorder = Color.FromArgb(255, 74, 120, 176);
                            formActiveBorder = Color.FromArgb(255, 43, 87, 154);
                            appMenuDisabledGlyph = Color.FromArgb(255, 74, 120, 176);
                            glyphHot = Color.FromArgb(255, 62, 109, 181);
                            glyphPressed = Color.FromArgb(255, 25, 71, 138);
                            buttonBoxBorder = Color.FromArgb(255, 165, 185, 209);
                            checkBoxHotBorder = Color.FromArgb(255, 163, 189, 227);
                            ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 62, 109, 181);
                            break;
                        }
                    case ThemeColor.Green:
                        {
                            hotToggledBorder = Color.FromArgb(255, 78, 150, 104);
                            formActiveBorder = Color.FromArgb(255, 33, 115, 70);
                            appMenuDisabledGlyph = Color.FromArgb(255, 79, 145, 109);
                            glyphHot = Color.FromArgb(255, 67, 148, 103);
                            glyphPressed = Color.FromArgb(255, 10, 99, 50);
                            buttonBoxBorder = Color.FromArgb(255, 159, 205, 179);
                            checkBoxHotBorder = Color.FromArgb(255, 134, 191, 160);
                            ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 67, 148, 103);
                            break;
                        }
                    case ThemeColor.Orange:
                        {
                            hotToggledBorder = Color.FromArgb(255, 232, 110, 88);
                            formActiveBorder = Color.FromArgb(255, 183, 71, 42);
                            appMenuDisabledGlyph = Color.FromArgb(255, 232, 110, 88);
                            glyphHot = Color.FromArgb(255, 240, 98, 62);
                            glyphPressed = Color.FromArgb(255, 184, 59, 29);
                            buttonBoxBorder = Color.FromArgb(255, 253, 201, 181);
                            checkBoxHotBorder = Color.FromArgb(255, 134, 191, 160);
                            ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 240, 98, 62);
                            break;
                        }
                    case ThemeColor.Orchid:
                        {
                            hotToggledBorder = Color.FromArgb(255, 172, 114, 203);
                            formActiveBorder = Color.FromArgb(255, 119, 25, 170);
                            appMenuDisabledGlyph = Color.FromArgb(255, 208, 175, 226);
                            glyphHot = Color.FromArgb(255, 80, 80, 80);
                            glyphPressed = Color.FromArgb(255, 68, 68, 68);
                            buttonBoxBorder = Color.FromArgb(255, 131, 62, 168);
                            checkBoxHotBorder = Color.FromArgb(255, 134, 191, 160);
                            ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 80, 80, 80);
                            break;
                        }
                    case ThemeColor.Red:
                        {
                            hotToggledBorder = Color.FromArgb(255, 211, 95, 97);
                            formActiveBorder = Color.FromArgb(255, 164, 55, 58);
                            appMenuDisabledGlyph = Color.FromArgb(255, 182, 95, 97);
                            glyphHot = Color.FromArgb(255, 199, 86, 89);
                            glyphPressed = Color.FromArgb(255, 145, 44, 47);
                            buttonBoxBorder = Color.FromArgb(255, 250, 220, 221);
                            checkBoxHotBorder = Color.FromArgb(255, 134, 191, 160);
                            ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 199, 86, 8);
                            break;
                        }
                    case ThemeColor.Teal:
                        {
                            hotToggledBorder = Color.FromArgb(255, 115, 184, 174);
                            formActiveBorder = Color.FromArgb(255, 7, 117, 104);
                            appMenuDisabledGlyph = Color.FromArgb(255, 57, 145, 134);
                            glyphHot = Color.FromArgb(255, 62, 148, 138);
                            glyphPressed = Color.FromArgb(255, 35, 100, 92);
                            buttonBoxBorder = Color.FromArgb(255, 207, 230, 227);
                            checkBoxHotBorder = Color.FromArgb(255, 134, 191, 160);
                            ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 62, 148, 138);
                            break;
                        }
                    case ThemeColor.Violet:
                        {
                            hotToggledBorder = Color.FromArgb(255, 136, 81, 132);
                            formActiveBorder = Color.FromArgb(255, 106, 57, 137);
                            appMenuDisabledGlyph = Color.FromArgb(255, 135, 82, 165);
                            glyphHot = Color.FromArgb(255, 80, 80, 80);
                            glyphPressed = Color.FromArgb(255, 68, 68, 68);
                            buttonBoxBorder = Color.FromArgb(255, 135, 82, 164);
                            checkBoxHotBorder = Color.FromArgb(255, 134, 191, 160);
                            ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 80, 80, 80);
                            break;
                        }
                }

                // After the switch the shared formActiveBorder drives the tab caption border, the
                // status bar border, the hot tab text and both form borders. Example for Azure:
                // all five become (16,110,190).
                tabCaptionBorder = formActiveBorder;
                ColorSet[StyleColor.StatusBarBorder] = formActiveBorder;
                ColorSet[StyleColor.HotTabText] = formActiveBorder;
                ColorSet[StyleColor.FormActiveBorder] = formActiveBorder;
                ColorSet[StyleColor.FormInactiveBorder] = formActiveBorder;
                ColorSet[StyleColor.FormAppMenuDisabledGlyph] = appMenuDisabledGlyph;
                ColorSet[StyleColor.FormItemDisabledText] = itemDisabledText;
                // glyphHot feeds every hot arrow and glyph entry below and glyphPressed every
                // pressed one, so in White hot and pressed glyphs take the theme tint while normal
                // glyphs stay grey.
                ColorSet[StyleColor.AppMenuHotSubmenuArrow] = glyphHot;
                ColorSet[StyleColor.CalendarArrowGlyphHot] = glyphHot;
                ColorSet[StyleColor.DropDownArrowHot] = glyphHot;
                ColorSet[StyleColor.GlyphHot] = glyphHot;
                ColorSet[StyleColor.HotSubmenuArrow] = glyphHot;
                ColorSet[StyleColor.RibbonTrackBarHotGlyph] = glyphHot;
                ColorSet[StyleColor.StackScrollHotArrow] = glyphHot;
                ColorSet[StyleColor.ToolBarArrowHot] = glyphHot;
                ColorSet[StyleColor.AppMenuPressedSubmenuArrow] = glyphPressed;
                ColorSet[StyleColor.CalendarArrowGlyphPressed] = glyphPressed;
                ColorSet[StyleColor.DropDownArrowPressed] = glyphPressed;
                ColorSet[StyleColor.GlyphPressed] = glyphPressed;
                ColorSet[StyleColor.RibbonTrackBarPressedGlyph] = glyphPressed;
                ColorSet[StyleColor.PressedSubmenuArrow] = glyphPressed;
                ColorSet[StyleColor.ToolBarArrowPressed] = glyphPressed;
                ColorSet[StyleColor.CalendarHotToggledBorder] = hotToggledBorder;
                ColorSet[StyleColor.HotToggledBorder] = hotToggledBorder;
                // buttonBoxBorder is used for the normal, hot and pressed button box borders and
                // for the status track bar hot and pressed glyphs; checkBoxHotBorder serves both
                // the check box and the box hot borders.
                ColorSet[StyleColor.ButtonBoxHotBorder] = buttonBoxBorder;
                ColorSet[StyleColor.ButtonBoxPressedBorder] = buttonBoxBorder;
                ColorSet[StyleColor.ButtonBoxBorder] = buttonBoxBorder;
                ColorSet[StyleColor.StatusTrackBarHotGlyph] = buttonBoxBorder;
                ColorSet[StyleColor.StatusTrackBarPressedGlyph] = buttonBoxBorder;
                ColorSet[StyleColor.CheckBoxHotBorder] = checkBoxHotBorder;
                ColorSet[StyleColor.BoxHotBorder] = checkBoxHotBorder;
            }

            // Tail shared by all lightness values: writes out the locals the branches left behind.
            // Example: with Colorful and Blue, formGlyph is white, tabCaptionBorder is (43,87,154)
            // from the switch, and generalText (72,70,68) becomes the colour of all four
            // FormAppMenu glyph states.
            ColorSet[StyleColor.FormActiveGlyph] = formGlyph;
            ColorSet[StyleColor.FormHotGlyph] = formGlyph;
            ColorSet[StyleColor.FormPressedGlyph] = formGlyph;
            ColorSet[StyleColor.FormDropDownArrow] = formGlyph;
            ColorSet[StyleColor.TabCaptionBorder] = tabCaptionBorder;

            ColorSet[StyleColor.FormAppMenuActiveGlyph] = generalText;
            ColorSet[StyleColor.FormAppMenuHotGlyph] = generalText;
            ColorSet[StyleColor.FormAppMenuInactiveGlyph] = generalText;
            ColorSet[StyleColor.FormAppMenuPressedGlyph] = generalText;

            // DayTodayBorder, ColorBorder, ColorInnerHotBorder and both resize gripper colours
            // take the same values for every theme colour and lightness.
            ColorSet[StyleColor.DayTodayBorder] = Color.FromArgb(255, 239, 72, 16);

            ColorSet[StyleColor.ColorBorder] = Color.FromArgb(255, 226, 228, 231);
            ColorSet[StyleColor.ColorInnerHotBorder] = Color.FromArgb(255, 255, 226, 148);
            ColorSet[StyleColor.GalleryResizeGripper] = Color.FromArgb(255, 167, 167, 167);
            ColorSet[StyleColor.MenuResizeGripper] = Color.FromArgb(255, 181, 190, 199);

            // Black uses brighter tab text tints, and its hot tab text values equal the normal tab
            // text values used by the other three lightness values; for example HotTabText_Blue in
            // Black and TabText_Blue elsewhere are both (52,96,157).
            if (lightness == ThemeLightness.Black)
            {
                ColorSet[StyleColor.TabText_Blue] = Color.FromArgb(255, 80, 142, 230);
                ColorSet[StyleColor.TabText_Cyan] = Color.FromArgb(255, 34, 153, 171);
                ColorSet[StyleColor.TabText_Green] = Color.FromArgb(255, 73, 163, 73);
                ColorSet[StyleColor.TabText_Orange] = Color.FromArgb(255, 255, 157, 0);
                ColorSet[StyleColor.TabText_Red] = Color.FromArgb(255, 134, 51, 60);
                ColorSet[StyleColor.TabText_Violet] = Color.FromArgb(255, 147, 94, 211);
                ColorSet[StyleColor.TabText_Yellow] = Color.FromArgb(255, 242, 203, 29);

                ColorSet[StyleColor.HotTabText_Blue] = Color.FromArgb(255, 52, 96, 157);
                ColorSet[StyleColor.HotTabText_Cyan] = Color.FromArgb(255, 0, 108, 125);
                ColorSet[StyleColor.HotTabText_Green] = Color.FromArgb(255, 6, 112, 6);
                ColorSet[StyleColor.HotTabText_Orange] = Color.FromArgb(255, 196, 83, 0);
                ColorSet[StyleColor.HotTabText_Red] = Color.FromArgb(255, 100, 38, 45);
                ColorSet[StyleColor.HotTabText_Violet] = Color.FromArgb(255, 107, 37, 186);
                ColorSet[StyleColor.HotTabText_Yellow] = Color.FromArgb(255, 133, 99, 0);
            }
            else
            {
                ColorSet[StyleColor.TabText_Blue] = Color.FromArgb(255, 52, 96, 157);
                ColorSet[StyleColor.TabText_Cyan] = Color.FromArgb(255, 0, 108, 125);
                ColorSet[StyleColor.TabText_Green] = Color.FromArgb(255, 6, 112, 6);
                ColorSet[StyleColor.TabText_Orange] = Color.FromArgb(255, 196, 83, 0);
                ColorSet[StyleColor.TabText_Red] = Color.FromArgb(255, 100, 38, 45);
                ColorSet[StyleColor.TabText_Violet] = Color.FromArgb(255, 107, 37, 186);
                ColorSet[StyleColor.TabText_Yellow] = Color.FromArgb(255, 133, 99, 0);

                ColorSet[StyleColor.HotTabText_Blue] = Color.FromArgb(255, 36, 67, 108);
                ColorSet[StyleColor.HotTabText_Cyan] = Color.FromArgb(255, 0, 82, 94);
                ColorSet[StyleColor.HotTabText_Green] = Color.FromArgb(255, 4, 81, 4);
                ColorSet[StyleColor.HotTabText_Orange] = Color.FromArgb(255, 132, 56, 0);
                ColorSet[StyleColor.HotTabText_Red] = Color.FromArgb(255, 71, 27, 32);
                ColorSet[StyleColor.HotTabText_Violet] = Color.FromArgb(255, 72, 24, 124);
                ColorSet[StyleColor.HotTabText_Yellow] = Color.FromArgb(255, 98, 73, 0);
            }

            // Only White uses tinted tab group text; the other lightness values use white text,
            // and FillBrushes gives them TabGroup brushes with the same saturated values as the
            // TabGroupLine colours below.
            if (lightness == ThemeLightness.White)
            {
                ColorSet[StyleColor.TabGroupText_Blue] = Color.FromArgb(255, 52, 96, 157);
                ColorSet[StyleColor.TabGroupText_Cyan] = Color.FromArgb(255, 0, 132, 152);
                ColorSet[StyleColor.TabGroupText_Green] = Color.FromArgb(255, 17, 138, 17);
                ColorSet[StyleColor.TabGroupText_Orange] = Color.FromArgb(255, 207, 92, 10);
                ColorSet[StyleColor.TabGroupText_Red] = Color.FromArgb(255, 161, 64, 122);
                ColorSet[StyleColor.TabGroupText_Violet] = Color.FromArgb(255, 136, 78, 207);
                ColorSet[StyleColor.TabGroupText_Yellow] = Color.FromArgb(255, 152, 119, 21);
            }
            else
            {
                ColorSet[StyleColor.TabGroupText_Blue] = Color.White;
                ColorSet[StyleColor.TabGroupText_Cyan] = Color.White;
                ColorSet[StyleColor.TabGroupText_Green] = Color.White;
                ColorSet[StyleColor.TabGroupText_Orange] = Color.White;
                ColorSet[StyleColor.TabGroupText_Red] = Color.White;
                ColorSet[StyleColor.TabGroupText_Violet] = Color.White;
                ColorSet[StyleColor.TabGroupText_Yellow] = Color.White;
            }

            // The tab group line colours are the same for every lightness; for all but White they
            // also equal the TabGroup brush colours set in FillBrushes, for example (52,96,157)
            // for Blue, which in White is also the TabGroupText_Blue colour.
            ColorSet[StyleColor.TabGroupLine_Blue] = Color.FromArgb(255, 52, 96, 157);
            ColorSet[StyleColor.TabGroupLine_Cyan] = Color.FromArgb(255, 0, 132, 152);
            ColorSet[StyleColor.TabGroupLine_Green] = Color.FromArgb(255, 17, 138, 17);
            ColorSet[StyleColor.TabGroupLine_Orange] = Color.FromArgb(255, 207, 92, 10);
            ColorSet[StyleColor.TabGroupLine_Red] = Color.FromArgb(255, 164, 62, 72);
            ColorSet[StyleColor.TabGroupLine_Violet] = Color.FromArgb(255, 136, 78, 207);
            ColorSet[StyleColor.TabGroupLine_Yellow] = Color.FromArgb(255, 152, 119, 21);
        }

        /// <summary>
        /// Sets the brush colours for one theme. It must run after FillColors for the same theme,
        /// because several brushes copy ColorSet entries. Like FillColors it is layered: common
        /// brushes, one branch per lightness with a switch on theme colour inside, and a tail that
        /// writes three shared locals. Each brush is described by a single colour passed to
        /// BrushSet.SetColor.
        /// </summary>
        void FillBrushes(ThemeColor themeColor, ThemeLightness lightness)
        {
            // The caption close button uses fixed hot and pressed colours in every theme and
            // GroupButton is Color.Empty; the next four brushes copy what FillColors just wrote:
            // TabBackground2 and GroupPopupBackground take TabBackground, and both disabled
            // progress brushes take DisabledText.
            BrushSet.SetColor(StyleBrush.FormHotCloseButton, Color.FromArgb(232, 17, 35));
            BrushSet.SetColor(StyleBrush.FormPressedCloseButton, Color.FromArgb(241, 112, 122));
            BrushSet.SetColor(StyleBrush.GroupButton, Color.Empty);
            BrushSet.SetColor(StyleBrush.TabBackground2, ColorSet[StyleColor.TabBackground]);
            BrushSet.SetColor(StyleBrush.GroupPopupBackground, ColorSet[StyleColor.TabBackground]);
            BrushSet.SetColor(StyleBrush.StatusDisabledProgress, ColorSet[StyleColor.DisabledText]);
            BrushSet.SetColor(StyleBrush.RibbonDisabledProgress, ColorSet[StyleColor.DisabledText]);

            // Shared locals written at the end to FormBackground2 (formTitle), FormBackground3
            // (appButton) and AppMenuBackground (appMenu); they stay Color.Empty wherever a branch
            // or case does not assign them.
            Color appMenu = Color.Empty;
            Color appButton = Color.Empty;
            Color formTitle = Color.Empty;

            if (lightness == ThemeLightness.Black)
            {
                // Black branch: greys for surfaces and states. hot (72,70,68) equals the
                // HotTabBackground colour FillColors wrote for Black, and pressed is lighter
                // (96,94,92); most hot, toggled and pressed brushes for buttons, drop-downs, the
                // calendar and the toolbar use these two.
                Color menuHeader = Color.FromArgb(255, 54, 54, 54);
                Color itemBackground = Color.FromArgb(255, 68, 68, 68);
                Color scrollBar = Color.FromArgb(255, 87, 87, 87);
                Color scrollBarHot = Color.FromArgb(255, 128, 128, 128);
                Color scrollBarPressed = Color.FromArgb(255, 153, 153, 153);
                // appMenu and formTitle are both (10,10,10), the same as formInactiveBorder in
                // FillColors for Black; the app button (50,49,48) equals the Black tab background.
                appMenu = Color.FromArgb(255, 10, 10, 10);
                Color hot = Color.FromArgb(255, 72, 70, 68);
                Color pressed = Color.FromArgb(255, 96, 94, 92);
                formTitle = Color.FromArgb(255, 10, 10, 10);
                Color formPressedButton = Color.FromArgb(255, 150, 150, 150);
                appButton = Color.FromArgb(255, 50, 49, 48);

                // The app button hot and pressed brushes read HotTabBackground from ColorSet
                // instead of a local, so they follow whatever FillColors wrote; this depends on
                // FillColors having run first for the same theme.
                BrushSet.SetColor(StyleBrush.AppButtonHot, ColorSet[StyleColor.HotTabBackground]);
                BrushSet.SetColor(StyleBrush.AppButtonPressed, ColorSet[StyleColor.HotTabBackground]);
                BrushSet.SetColor(StyleBrush.AppButton, appButton);
                BrushSet.SetColor(StyleBrush.StatusBar, appButton);
                BrushSet.SetColor(StyleBrush.StatusBarHotItem, hot);
                BrushSet.SetColor(StyleBrush.RibbonProgress, appMenu);
                BrushSet.SetColor(StyleBrush.Pressed, pressed);
                BrushSet.SetColor(StyleBrush.FormPressedButton, formPressedButton);
                BrushSet.SetColor(StyleBrush.FormAppMenuPressedButton, pressed);
                BrushSet.SetColor(StyleBrush.DropDownPressedItem, pressed);
                BrushSet.SetColor(StyleBrush.CalendarPressedDay, pressed);
                BrushSet.SetColor(StyleBrush.ToolBarPressed, pressed);
                BrushSet.SetColor(StyleBrush.Hot, hot);
                BrushSet.SetColor(StyleBrush.FormHotButton, itemBackground);
                BrushSet.SetColor(StyleBrush.FormAppMenuHotButton, hot);
                BrushSet.SetColor(StyleBrush.DropDownHotItem, hot);
                BrushSet.SetColor(StyleBrush.CalendarHotDay, hot);
                BrushSet.SetColor(StyleBrush.ToolBarHot, hot);
                BrushSet.SetColor(StyleBrush.Toggled, hot);
                BrushSet.SetColor(StyleBrush.ToolBarToggled, hot);
                BrushSet.SetColor(StyleBrush.CalendarToggledDay, hot);
                BrushSet.SetColor(StyleBrush.GroupButtonHot, hot);
                BrushSet.SetColor(StyleBrush.GroupButtonPressed, pressed);
                // GroupButtonBox, ScrollBarTrack, StatusBar and AppButtonDisabled all share
                // appButton, so they match the app button colour (50,49,48).
                BrushSet.SetColor(StyleBrush.GroupButtonBox, appButton);
                BrushSet.SetColor(StyleBrush.ScrollBarThumbHot, scrollBarHot);
                BrushSet.SetColor(StyleBrush.ScrollBarThumbPressed, scrollBarPressed);
                BrushSet.SetColor(StyleBrush.ScrollBarButtonHot, scrollBarHot);
                BrushSet.SetColor(StyleBrush.ScrollBarButtonPressed, scrollBarPressed);
                BrushSet.SetColor(StyleBrush.ScrollBarTrack, appButton);
                BrushSet.SetColor(StyleBrush.StatusBarPressedItem, pressed);
                BrushSet.SetColor(StyleBrush.FormTitle, formTitle);
                BrushSet.SetColor(StyleBrush.MenuHeader, menuHeader);
                // Gallery items and check boxes start from itemBackground (68,68,68), which is
                // also BoxBackground in FillColors for Black; hot states lighten to 90 for gallery
                // items and 106 for check boxes, and pressed states lighten further.
                BrushSet.SetColor(StyleBrush.CalendarHeader, Color.FromArgb(255, 56, 56, 56));
                BrushSet.SetColor(StyleBrush.GalleryItem, itemBackground);
                BrushSet.SetColor(StyleBrush.GalleryItemHot, Color.FromArgb(255, 90, 90, 90));
                BrushSet.SetColor(StyleBrush.GalleryItemToggled, Color.FromArgb(255, 90, 90, 90));
                BrushSet.SetColor(StyleBrush.GalleryItemPressed, Color.FromArgb(255, 106, 106, 106));
                BrushSet.SetColor(StyleBrush.MenuCheckBox, itemBackground);
                BrushSet.SetColor(StyleBrush.CheckBox, itemBackground);
                BrushSet.SetColor(StyleBrush.CheckBoxHot, Color.FromArgb(255, 106, 106, 106));
                BrushSet.SetColor(StyleBrush.CheckBoxPressed, Color.FromArgb(255, 174, 174, 174));
                BrushSet.SetColor(StyleBrush.CheckBoxDisabled, Color.FromArgb(255, 225, 225, 225));
                BrushSet.SetColor(StyleBrush.StatusProgress, itemBackground);
                BrushSet.SetColor(StyleBrush.ScrollBarThumb, scrollBar);
                BrushSet.SetColor(StyleBrush.ScrollBarButton, scrollBar);
                BrushSet.SetColor(StyleBrush.AppButtonDisabled, appButton);

                // Only the app menu hot and pressed item brushes vary with theme colour in Black,
                // and they use the same colours as the AppMenuItemHotText and
                // AppMenuItemPressedText entries FillColors writes for Black. A theme colour
                // outside the eight cases leaves both brushes unwritten.
                switch (themeColor)
                {
                    case ThemeColor.Azure:
                        {
                            BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 0, 120, 212));
                            BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 16, 110, 190));
                            break;
                        }
                    case ThemeColor.Blue:
                        {
                            BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 60, 101, 164));
                            BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 43, 87, 154));
                            break;
                        }
                    case ThemeColor.Green:
                        {
                            BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 63, 129, 89));
                            BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 33, 115, 70));
                            break;
                        }
                    case ThemeColor.Orange:
                        {
                            BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 199, 80, 51));
                            BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 173, 71, 42));
                            break;
                        }
                    case ThemeColor.Orchid:
                        {
                            BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 153, 83, 192));
                            BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 119, 25, 170));
                            break;
                        }
                    case ThemeColor.Red:
                        {
                            BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 63, 129, 89));
                            BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 33, 115, 70));
                            break;
                        }
                    case ThemeColor.Teal:
                        {
                            BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 62, 148, 138));
                            BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 7, 117, 104));
                            break;
                        }
                    case ThemeColor.Violet:
                        {
                            BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 135, 82, 165));
                            BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 106, 56, 137));
                            break;
                        }
                }
            }
            else if (lightness == ThemeLightness.DarkGray)
            {
                // DarkGray branch: the first locals run from dark (48) to light (240) grey. hot
                // (151,149,147) and pressed (138,136,134) drive most state brushes, so in this
                // lightness pressed is darker than hot, the reverse of Black.
                Color formPressedButton = Color.FromArgb(255, 48, 48, 48);
                Color formHotButton = Color.FromArgb(255, 87, 87, 87);
                Color calendarHeader = Color.FromArgb(255, 88, 88, 88);
                Color galleryItemPressed = Color.FromArgb(255, 128, 128, 128);
                Color galleryItemHot = Color.FromArgb(255, 150, 150, 150);
                Color scrollBar = Color.FromArgb(255, 153, 153, 153);
                Color scrollBarHot = Color.FromArgb(255, 179, 179, 179);
                Color scrollBarPressed = Color.FromArgb(255, 196, 196, 196);
                Color checkBoxHot = Color.FromArgb(255, 197, 197, 197);
                Color checkBoxDisabled = Color.FromArgb(255, 210, 210, 210);
                Color groupButtonBox = Color.FromArgb(255, 212, 212, 212);
                Color menuHeader = Color.FromArgb(255, 240, 240, 240);
                // formTitle (68) and appMenu (38) become FormBackground2 and AppMenuBackground
                // after the branch; appButton (190,187,184) equals the DarkGray tab background
                // written by FillColors.
                formTitle = Color.FromArgb(255, 68, 68, 68);
                appButton = Color.FromArgb(255, 190, 187, 184);
                appMenu = Color.FromArgb(255, 38, 38, 38);
                Color hot = Color.FromArgb(255, 151, 149, 147);
                Color pressed = Color.FromArgb(255, 138, 136, 134);

                // As in Black, the app button hot and pressed brushes come from HotTabBackground,
                // which FillColors set to (200,198,196) for DarkGray.
                BrushSet.SetColor(StyleBrush.AppButtonHot, ColorSet[StyleColor.HotTabBackground]);
                BrushSet.SetColor(StyleBrush.AppButtonPressed, ColorSet[StyleColor.HotTabBackground]);
                BrushSet.SetColor(StyleBrush.AppButton, appButton);
                BrushSet.SetColor(StyleBrush.StatusBar, appButton);
                BrushSet.SetColor(StyleBrush.StatusBarHotItem, hot);
                BrushSet.SetColor(StyleBrush.RibbonProgress, appMenu);
                BrushSet.SetColor(StyleBrush.Pressed, pressed);
                BrushSet.SetColor(StyleBrush.FormPressedButton, formPressedButton);
                BrushSet.SetColor(StyleBrush.FormAppMenuPressedButton, pressed);
                BrushSet.SetColor(StyleBrush.DropDownPressedItem, pressed);
                BrushSet.SetColor(StyleBrush.CalendarPressedDay, pressed);
                BrushSet.SetColor(StyleBrush.ToolBarPressed, pressed);
                BrushSet.SetColor(StyleBrush.Hot, hot);
                BrushSet.SetColor(StyleBrush.FormHotButton, formHotButton);
                BrushSet.SetColor(StyleBrush.FormAppMenuHotButton, hot);
                BrushSet.SetColor(StyleBrush.DropDownHotItem, hot);
                BrushSet.SetColor(StyleBrush.CalendarHotDay, hot);
                BrushSet.SetColor(StyleBrush.ToolBarHot, hot);
                BrushSet.SetColor(StyleBrush.Toggled, hot);
                BrushSet.SetColor(StyleBrush.ToolBarToggled, hot);
                BrushSet.SetColor(StyleBrush.CalendarToggledDay, hot);
                BrushSet.SetColor(StyleBrush.GroupButtonHot, hot);
                BrushSet.SetColor(StyleBrush.GroupButtonPressed, pressed);
                BrushSet.SetColor(StyleBrush.GroupButtonBox, groupButtonBox);
                BrushSet.SetColor(StyleBrush.ScrollBarThumbHot, scrollBarHot);
                BrushSet.SetColor(StyleBrush.ScrollBarThumbPressed, scrollBarPressed);
                BrushSet.SetColor(StyleBrush.ScrollBarButtonHot, scrollBarHot);
                BrushSet.SetColor(StyleBrush.ScrollBarButtonPressed, scrollBarPressed);
                BrushSet.SetColor(StyleBrush.ScrollBarTrack, appButton);
                BrushSet.SetColor(StyleBrush.StatusBarPressedItem, pressed);
                BrushSet.SetColor(StyleBrush.FormTitle, formTitle);
                BrushSet.SetColor(StyleBrush.MenuHeader, menuHeader);
                BrushSet.SetColor(StyleBrush.CalendarHeader, calendarHeader);
                // Gallery items and the status progress brush reuse groupButtonBox (212), the same
                // grey as BoxBackground in FillColors for DarkGray; the pressed check box reuses
                // galleryItemHot.
                BrushSet.SetColor(StyleBrush.GalleryItem, groupButtonBox);
                BrushSet.SetColor(StyleBrush.GalleryItemHot, galleryItemHot);
                BrushSet.SetColor(StyleBrush.GalleryItemToggled, galleryItemHot);
                BrushSet.SetColor(StyleBrush.GalleryItemPressed, galleryItemPressed);
                BrushSet.SetColor(StyleBrush.CheckBox, Color.White);
                BrushSet.SetColor(StyleBrush.CheckBoxHot, checkBoxHot);
                BrushSet.SetColor(StyleBrush.CheckBoxPressed, galleryItemHot);
                BrushSet.SetColor(StyleBrush.CheckBoxDisabled, checkBoxDisabled);
                BrushSet.SetColor(StyleBrush.StatusProgress, groupButtonBox);
                BrushSet.SetColor(StyleBrush.ScrollBarThumb, scrollBar);
                BrushSet.SetColor(StyleBrush.ScrollBarButton, scrollBar);
                BrushSet.SetColor(StyleBrush.AppButtonDisabled, appButton);

                // Theme colour affects the two app menu item brushes, which use the same colours
                // as FillColors' app menu item text for that colour, and the menu check box brush;
                // a value outside the eight cases leaves these three unwritten.
                switch (themeColor)
                {
                    case ThemeColor.Azure:
                        {
                            BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 0, 120, 212));
                            BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 16, 110, 190));
                            // The menu check box tints are identical in DarkGray, Colorful and
                            // White for each colour, for example (230,242,250) for Azure in all
                            // three.
                            BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 230, 242, 250));
                            break;
                        }
                    case ThemeColor.Blue:
                        {
                            BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 60, 101, 164));
                            BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 43, 87, 154));
                            BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 230, 238, 250));
                            break;
                        }
                    case ThemeColor.Green:
                        {
                            BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 63, 129, 89));
                            BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 33, 115, 70));
                            BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 233, 245, 238));
                            break;
                        }
                    case ThemeColor.Orange:
                        {
                            BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 199, 80, 51));
                            BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 173, 71, 42));
                            BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 252, 240, 237));
                            break;
                        }
                    case ThemeColor.Orchid:
                        {
                            BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 153, 83, 192));
                            BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 119, 25, 170));
                            BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 247, 237, 247));
                            break;
                        }
                    case ThemeColor.Red:
                        {
                            BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 63, 129, 89));
                            BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 33, 115, 70));
                            BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 252, 240, 240));
                            break;
                        }
                    case ThemeColor.Teal:
                        {
                            BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 62, 148, 138));
                            BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 7, 117, 104));
                            BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 233, 245, 243));
                            break;
                        }
                    case ThemeColor.Violet:
                        {
                            BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 135, 82, 165));
                            BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 106, 56, 137));
                            BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 244, 237, 247));
                            break;
                        }
                }
            }
            else if (lightness == ThemeLightness.Colorful)
            {
                // Colorful branch: mostly white and light grey brushes, with hot (200,198,196) and
                // pressed (179,176,173) greys for state brushes; the saturated theme colour comes
                // from the switch below.
                Color checkBoxPressed = Color.FromArgb(255, 150, 150, 150);
                Color galleryItemPressed = Color.FromArgb(255, 174, 174, 174);
                Color galleryItemHot = Color.FromArgb(255, 197, 197, 197);
                Color scrollBarHot = Color.FromArgb(255, 240, 240, 240);
                appButton = Color.FromArgb(255, 243, 242, 241);
                Color menuHeader = Color.White;
                Color groupButtonBox = Color.White;
                Color hot = Color.FromArgb(255, 200, 198, 196);
                Color pressed = Color.FromArgb(255, 179, 176, 173);

                // The app button hot and pressed brushes take HotTabBackground, which FillColors
                // set to (250,249,248) for Colorful.
                BrushSet.SetColor(StyleBrush.AppButtonHot, ColorSet[StyleColor.HotTabBackground]);
                BrushSet.SetColor(StyleBrush.AppButtonPressed, ColorSet[StyleColor.HotTabBackground]);
                BrushSet.SetColor(StyleBrush.AppButton, appButton);
                BrushSet.SetColor(StyleBrush.StatusBar, appButton);
                BrushSet.SetColor(StyleBrush.StatusBarHotItem, hot);
                BrushSet.SetColor(StyleBrush.Pressed, pressed);
                BrushSet.SetColor(StyleBrush.FormAppMenuPressedButton, pressed);
                BrushSet.SetColor(StyleBrush.DropDownPressedItem, pressed);
                BrushSet.SetColor(StyleBrush.CalendarPressedDay, pressed);
                BrushSet.SetColor(StyleBrush.ToolBarPressed, pressed);
                BrushSet.SetColor(StyleBrush.Hot, hot);
                BrushSet.SetColor(StyleBrush.FormAppMenuHotButton, hot);
                BrushSet.SetColor(StyleBrush.DropDownHotItem, hot);
                BrushSet.SetColor(StyleBrush.CalendarHotDay, hot);
                BrushSet.SetColor(StyleBrush.ToolBarHot, hot);
                BrushSet.SetColor(StyleBrush.Toggled, hot);
                BrushSet.SetColor(StyleBrush.ToolBarToggled, hot);
                BrushSet.SetColor(StyleBrush.CalendarToggledDay, hot);
                BrushSet.SetColor(StyleBrush.GroupButtonHot, hot);
                BrushSet.SetColor(StyleBrush.GroupButtonPressed, pressed);
                BrushSet.SetColor(StyleBrush.GroupButtonBox, groupButtonBox);
                BrushSet.SetColor(StyleBrush.ScrollBarThumbHot, scrollBarHot);
                // The pressed scroll bar thumb uses the same colour as its hot state, and the hot
                // scroll bar button is white.
                BrushSet.SetColor(StyleBrush.ScrollBarThumbPressed, scrollBarHot);
                BrushSet.SetColor(StyleBrush.ScrollBarButtonHot, Color.White);
                BrushSet.SetColor(StyleBrush.ScrollBarButtonPressed, scrollBarHot);
                BrushSet.SetColor(StyleBrush.ScrollBarTrack, appButton);
                BrushSet.SetColor(StyleBrush.StatusBarPressedItem, pressed);
                BrushSet.SetColor(StyleBrush.MenuHeader, menuHeader);
                BrushSet.SetColor(StyleBrush.CalendarHeader, scrollBarHot);
                BrushSet.SetColor(StyleBrush.GalleryItem, Color.White);
                BrushSet.SetColor(StyleBrush.GalleryItemHot, galleryItemHot);
                BrushSet.SetColor(StyleBrush.GalleryItemToggled, galleryItemHot);
                BrushSet.SetColor(StyleBrush.GalleryItemPressed, galleryItemPressed);
                BrushSet.SetColor(StyleBrush.CheckBox, Color.White);
                BrushSet.SetColor(StyleBrush.CheckBoxHot, galleryItemHot);
                BrushSet.SetColor(StyleBrush.CheckBoxPressed, checkBoxPressed);
                BrushSet.SetColor(StyleBrush.CheckBoxDisabled, Color.White);
                BrushSet.SetColor(StyleBrush.ScrollBarThumb, Color.White);
                BrushSet.SetColor(StyleBrush.ScrollBarButton, Color.White);
                BrushSet.SetColor(StyleBrush.AppButtonDisabled, appButton);

                // Each case sets formTitle and appMenu to one saturated colour and fills the form
                // title, form hot and pressed button, ribbon progress, app menu item and menu
                // check box brushes; form title and ribbon progress equal the form border colour
                // FillColors wrote for Colorful. Example for Green: (33,115,70) goes to FormTitle,
                // RibbonProgress, FormBackground2, AppMenuBackground and StatusProgress. A value
                // outside the eight cases leaves these brushes unwritten and the locals Empty.
                switch (themeColor)
                {
                    case ThemeColor.Azure:
                        {
                            formTitle = appMenu = Color.FromArgb(255, 16, 110, 190);
                            BrushSet.SetColor(StyleBrush.FormTitle, formTitle);
                            BrushSet.SetColor(StyleBrush.FormHotButton, Color.FromArgb(255, 42, 138, 212));
                            BrushSet.SetColor(StyleBrush.FormPressedButton, Color.FromArgb(255, 1, 92, 159));
                            BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 16, 110, 190));
                            BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 0, 90, 158));
                            BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 0, 69, 120));
                            BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 230, 242, 250));
                            break;
                        }
                    case ThemeColor.Blue:
                        {
                            formTitle = appMenu = Color.FromArgb(255, 43, 87, 154);
                            BrushSet.SetColor(StyleBrush.FormTitle, formTitle);
                            BrushSet.SetColor(StyleBrush.FormHotButton, Color.FromArgb(255, 62, 109, 182));
                            BrushSet.SetColor(StyleBrush.FormPressedButton, Color.FromArgb(255, 18, 64, 120));
                            BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 43, 87, 154));
                            BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 18, 64, 120));
                            BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 0, 38, 80));
                            BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 230, 238, 250));
                            break;
                        }
                    case ThemeColor.Green:
                        {
                            formTitle = appMenu = Color.FromArgb(255, 33, 115, 70);
                            BrushSet.SetColor(StyleBrush.FormTitle, formTitle);
                            BrushSet.SetColor(StyleBrush.FormHotButton, Color.FromArgb(255, 67, 148, 103));
                            BrushSet.SetColor(StyleBrush.FormPressedButton, Color.FromArgb(255, 27, 93, 57));
                            BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 33, 115, 70));
                            BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 14, 92, 47));
                            BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 0, 75, 28));
                            BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 233, 245, 238));
                            break;
                        }
                    case ThemeColor.Orange:
                        {
                            formTitle = appMenu = Color.FromArgb(255, 183, 71, 42);
                            BrushSet.SetColor(StyleBrush.FormTitle, formTitle);
                            BrushSet.SetColor(StyleBrush.FormHotButton, Color.FromArgb(255, 220, 89, 57));
                            BrushSet.SetColor(StyleBrush.FormPressedButton, Color.FromArgb(255, 146, 57, 34));
                            BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 183, 71, 42));
                            BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 169, 43, 26));
                            BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 116, 9, 17));
                            BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 252, 240, 237));
                            break;
                        }
                    case ThemeColor.Orchid:
                        {
                            formTitle = appMenu = Color.FromArgb(255, 119, 25, 170);
                            BrushSet.SetColor(StyleBrush.FormTitle, formTitle);
                            BrushSet.SetColor(StyleBrush.FormHotButton, Color.FromArgb(255, 153, 83, 192));
                            BrushSet.SetColor(StyleBrush.FormPressedButton, Color.FromArgb(255, 101, 21, 144));
                            BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 119, 25, 170));
                            BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 131, 62, 168));
                            BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 75, 33, 73));
                            BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 247, 237, 247));
                            break;
                        }
                    case ThemeColor.Red:
                        {
                            formTitle = appMenu = Color.FromArgb(255, 164, 55, 58);
                            BrushSet.SetColor(StyleBrush.FormTitle, formTitle);
                            BrushSet.SetColor(StyleBrush.FormHotButton, Color.FromArgb(255, 199, 86, 89));
                            BrushSet.SetColor(StyleBrush.FormPressedButton, Color.FromArgb(255, 131, 44, 46));
                            BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 164, 55, 58));
                            BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 145, 44, 47));
                            BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 108, 30, 1));
                            BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 252, 240, 240));
                            break;
                        }
                    case ThemeColor.Teal:
                        {
                            formTitle = appMenu = Color.FromArgb(255, 7, 117, 104);
                            BrushSet.SetColor(StyleBrush.FormTitle, formTitle);
                            BrushSet.SetColor(StyleBrush.FormHotButton, Color.FromArgb(255, 62, 148, 138));
                            BrushSet.SetColor(StyleBrush.FormPressedButton, Color.FromArgb(255, 6, 94, 83));
                            BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 7, 117, 104));
                            BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 35, 100, 92));
                            BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 0, 75, 80));
                            BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 233, 245, 243));
                            break;
                        }
                    case ThemeColor.Violet:
                        {
                            formTitle = appMenu = Color.FromArgb(255, 106, 57, 137);
                            BrushSet.SetColor(StyleBrush.FormTitle, formTitle);
                            BrushSet.SetColor(StyleBrush.FormHotButton, Color.FromArgb(255, 135, 82, 164));
                            BrushSet.SetColor(StyleBrush.FormPressedButton, Color.FromArgb(255, 48, 48, 48));
                            BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 106, 57, 137));
                            BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 135, 82, 164));
                            BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 84, 46, 109));
                            BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 244, 237, 247));
                            break;
                        }
                }

                // StatusProgress is written after the switch so it picks up the appMenu value the
                // case chose; above the switch it would receive Color.Empty.
                BrushSet.SetColor(StyleBrush.StatusProgress, appMenu);
            }
            else if (lightness == ThemeLightness.White)
            {
                // White branch: plain white for the form title, the appButton local and most
                // control backgrounds, and (240,240,240) for the calendar header and the scroll
                // bar hot and pressed states. The theme colour drives the hot, pressed and app
                // menu brushes below.
                Color light = Color.FromArgb(255, 240, 240, 240);
                Color menuHeader = Color.White;
                formTitle = Color.White;
                appButton = Color.White;

                BrushSet.SetColor(StyleBrush.FormTitle, Color.White);
                BrushSet.SetColor(StyleBrush.GroupButtonBox, Color.White);
                BrushSet.SetColor(StyleBrush.ScrollBarButtonHot, Color.White);
                BrushSet.SetColor(StyleBrush.ScrollBarTrack, Color.White);
                BrushSet.SetColor(StyleBrush.FormTitle, Color.White);
                BrushSet.SetColor(StyleBrush.GalleryItem, Color.White);
                BrushSet.SetColor(StyleBrush.CheckBox, Color.White);
                BrushSet.SetColor(StyleBrush.CheckBoxDisabled, Color.White);
                BrushSet.SetColor(StyleBrush.StatusProgress, Color.White);
                BrushSet.SetColor(StyleBrush.ScrollBarThumb, Color.White);
                BrushSet.SetColor(StyleBrush.ScrollBarButton, Color.White);
                BrushSet.SetColor(StyleBrush.AppButtonDisabled, Color.White);
                BrushSet.SetColor(StyleBrush.MenuHeader, menuHeader);
                BrushSet.SetColor(StyleBrush.CalendarHeader, light);
                BrushSet.SetColor(StyleBrush.ScrollBarThumbHot, light);
                BrushSet.SetColor(StyleBrush.ScrollBarThumbPressed, light);
                BrushSet.SetColor(StyleBrush.ScrollBarButtonPressed, light);

                // Filled by the switch below and spread over many brushes after it; a theme colour
                // outside the eight cases leaves them Color.Empty and every brush fed by them is
                // set to Color.Empty.
                Color hot = Color.Empty;
                Color pressed = Color.Empty;
                Color itemPressed = Color.Empty;
                Color itemHot = Color.Empty;
                Color itemPressedStrong = Color.Empty;
                Color appMenuHot = Color.Empty;
                Color appMenuPressed = Color.Empty;

                // Each case chooses a pale hot tint and a pressed tint, an item hot tint and a
                // stronger item pressed tint, and three saturated app menu colours; appMenu
                // matches the form border colour FillColors wrote for White, for example
                // (43,87,154) for Blue.
                switch (themeColor)
                {
                    case ThemeColor.Azure:
                        {
                            hot = Color.FromArgb(255, 239, 246, 252);
                            pressed = Color.FromArgb(255, 222, 236, 249);
                            itemHot = Color.FromArgb(255, 205, 230, 247);
                            itemPressedStrong = Color.FromArgb(255, 146, 192, 224);
                            appMenu = Color.FromArgb(255, 16, 110, 190);
                            appMenuHot = Color.FromArgb(255, 0, 120, 212);
                            appMenuPressed = Color.FromArgb(255, 0, 90, 158);
                            BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 16, 110, 190));
                            BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 230, 242, 250));
                            break;
                        }
                    case ThemeColor.Blue:
                        {
                            hot = Color.FromArgb(255, 227, 236, 250);
                            pressed = Color.FromArgb(255, 165, 185, 209);
                            itemHot = Color.FromArgb(255, 213, 225, 242);
                            itemPressedStrong = Color.FromArgb(255, 163, 189, 227);
                            appMenu = Color.FromArgb(255, 43, 87, 154);
                            appMenuHot = Color.FromArgb(255, 60, 101, 164);
                            appMenuPressed = Color.FromArgb(255, 18, 64, 120);
                            BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 43, 87, 154));
                            BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 230, 238, 250));
                            break;
                        }
                    case ThemeColor.Green:
                        {
                            hot = Color.FromArgb(255, 233, 245, 238);
                            pressed = Color.FromArgb(255, 159, 205, 179);
                            itemHot = Color.FromArgb(255, 211, 240, 224);
                            itemPressedStrong = Color.FromArgb(255, 134, 191, 160);
                            appMenu = Color.FromArgb(255, 33, 115, 70);
                            appMenuHot = Color.FromArgb(255, 63, 129, 89);
                            appMenuPressed = Color.FromArgb(255, 14, 92, 47);
                            BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 33, 115, 70));
                            BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 233, 245, 238));
                            break;
                        }
                    case ThemeColor.Orange:
                        {
                            hot = Color.FromArgb(255, 252, 240, 237);
                            pressed = Color.FromArgb(255, 253, 201, 181);
                            itemHot = Color.FromArgb(255, 252, 208, 220);
                            itemPressedStrong = Color.FromArgb(255, 245, 186, 157);
                            appMenu = Color.FromArgb(255, 183, 71, 42);
                            appMenuHot = Color.FromArgb(255, 199, 80, 51);
                            appMenuPressed = Color.FromArgb(255, 169, 43, 26);
                            BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 183, 71, 42));
                            BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 252, 240, 237));
                            break;
                        }
                    case ThemeColor.Orchid:
                        {
                            hot = Color.FromArgb(255, 214, 185, 230);
                            pressed = Color.FromArgb(255, 196, 154, 218);
                            itemHot = Color.FromArgb(255, 173, 117, 204);
                            itemPressedStrong = Color.FromArgb(255, 125, 26, 179);
                            appMenu = Color.FromArgb(255, 119, 25, 170);
                            appMenuHot = Color.FromArgb(255, 131, 62, 168);
                            appMenuPressed = Color.FromArgb(255, 75, 33, 73);
                            BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 119, 25, 170));
                            BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 247, 237, 247));
                            break;
                        }
                    case ThemeColor.Red:
                        {
                            hot = Color.FromArgb(255, 250, 220, 221);
                            pressed = Color.FromArgb(255, 248, 200, 204);
                            itemHot = Color.FromArgb(255, 250, 220, 221);
                            itemPressedStrong = Color.FromArgb(255, 247, 168, 171);
                            appMenu = Color.FromArgb(255, 164, 55, 58);
                            appMenuHot = Color.FromArgb(255, 197, 76, 81);
                            appMenuPressed = Color.FromArgb(255, 145, 44, 47);
                            BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 164, 55, 58));
                            BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 252, 240, 240));
                            break;
                        }
                    case ThemeColor.Teal:
                        {
                            hot = Color.FromArgb(255, 255, 247, 240);
                            pressed = Color.FromArgb(255, 207, 230, 227);
                            itemHot = Color.FromArgb(255, 211, 240, 236);
                            itemPressedStrong = Color.FromArgb(255, 124, 186, 178);
                            appMenu = Color.FromArgb(255, 7, 117, 104);
                            appMenuHot = Color.FromArgb(255, 62, 148, 138);
                            appMenuPressed = Color.FromArgb(255, 35, 100, 92);
                            BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 7, 117, 104));
                            BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 233, 245, 243));
                            break;
                        }
                    case ThemeColor.Violet:
                        {
                            hot = Color.FromArgb(255, 211, 191, 225);
                            pressed = Color.FromArgb(255, 192, 163, 211);
                            itemHot = Color.FromArgb(255, 211, 191, 225);
                            itemPressedStrong = Color.FromArgb(255, 192, 163, 211);
                            appMenu = Color.FromArgb(255, 106, 57, 137);
                            appMenuHot = Color.FromArgb(255, 135, 82, 164);
                            appMenuPressed = Color.FromArgb(255, 84, 46, 109);
                            BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 106, 57, 137));
                            BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 244, 237, 247));
                            break;
                        }
                }

                // hot feeds the general hot, toggled and group button hot brushes for toolbars,
                // drop-downs, the app menu caption button and the calendar.
                BrushSet.SetColor(StyleBrush.Hot, hot);
                BrushSet.SetColor(StyleBrush.FormAppMenuHotButton, hot);
                BrushSet.SetColor(StyleBrush.DropDownHotItem, hot);
                BrushSet.SetColor(StyleBrush.CalendarHotDay, hot);
                BrushSet.SetColor(StyleBrush.ToolBarHot, hot);
                BrushSet.SetColor(StyleBrush.Toggled, hot);
                BrushSet.SetColor(StyleBrush.ToolBarToggled, hot);
                BrushSet.SetColor(StyleBrush.CalendarToggledDay, hot);
                BrushSet.SetColor(StyleBrush.GroupButtonHot, hot);
                // itemPressed is simply pressed, so item and general pressed brushes share one
                // tint.
                itemPressed = pressed;
                BrushSet.SetColor(StyleBrush.GroupButtonPressed, itemPressed);
                BrushSet.SetColor(StyleBrush.FormAppMenuPressedButton, itemPressed);
                BrushSet.SetColor(StyleBrush.DropDownPressedItem, itemPressed);
                BrushSet.SetColor(StyleBrush.CalendarPressedDay, itemPressed);
                BrushSet.SetColor(StyleBrush.ToolBarPressed, pressed);
                BrushSet.SetColor(StyleBrush.Pressed, pressed);
                // itemHot covers hot check boxes, gallery items and form buttons, and
                // itemPressedStrong their pressed states, including the form pressed button.
                BrushSet.SetColor(StyleBrush.CheckBoxHot, itemHot);
                BrushSet.SetColor(StyleBrush.GalleryItemHot, itemHot);
                BrushSet.SetColor(StyleBrush.GalleryItemToggled, itemHot);
                BrushSet.SetColor(StyleBrush.FormHotButton, itemHot);
                BrushSet.SetColor(StyleBrush.CheckBoxPressed, itemPressedStrong);
                BrushSet.SetColor(StyleBrush.GalleryItemPressed, itemPressedStrong);
                BrushSet.SetColor(StyleBrush.FormPressedButton, itemPressedStrong);
                // AppButton and StatusBar take the saturated appMenu colour while the appButton
                // local stays white, so FormBackground3 written below is white even though the
                // AppButton brush is coloured; hot and pressed app buttons both use
                // appMenuPressed, and the status bar hot item uses appMenuHot.
                BrushSet.SetColor(StyleBrush.AppButton, appMenu);
                BrushSet.SetColor(StyleBrush.StatusBar, appMenu);
                BrushSet.SetColor(StyleBrush.AppMenuHotItem, appMenuHot);
                BrushSet.SetColor(StyleBrush.StatusBarHotItem, appMenuHot);
                BrushSet.SetColor(StyleBrush.AppMenuPressedItem, appMenuPressed);
                BrushSet.SetColor(StyleBrush.AppButtonHot, appMenuPressed);
                BrushSet.SetColor(StyleBrush.AppButtonPressed, appMenuPressed);
                BrushSet.SetColor(StyleBrush.StatusBarPressedItem, appMenuPressed);
            }

            // Tail for every lightness: the three shared locals become the form background and app
            // menu background brushes. Example: Black writes (10,10,10) to FormBackground2 and
            // AppMenuBackground and (50,49,48) to FormBackground3; Colorful with Teal writes
            // (7,117,104) to the first two and (243,242,241) to the third.
            BrushSet.SetColor(StyleBrush.FormBackground2, formTitle);
            BrushSet.SetColor(StyleBrush.FormBackground3, appButton);
            BrushSet.SetColor(StyleBrush.AppMenuBackground, appMenu);

            // In White the TabGroup brushes are pale tints that pair with the tinted TabGroupText
            // colours from FillColors; the other lightness values use saturated colours equal to
            // the TabGroupLine colours, paired with white TabGroupText.
            if (lightness == ThemeLightness.White)
            {
                BrushSet.SetColor(StyleBrush.TabGroup_Blue, Color.FromArgb(255, 240, 245, 252));
                BrushSet.SetColor(StyleBrush.TabGroup_Cyan, Color.FromArgb(255, 239, 248, 249));
                BrushSet.SetColor(StyleBrush.TabGroup_Green, Color.FromArgb(255, 230, 243, 230));
                BrushSet.SetColor(StyleBrush.TabGroup_Orange, Color.FromArgb(255, 255, 248, 237));
                BrushSet.SetColor(StyleBrush.TabGroup_Red, Color.FromArgb(255, 252, 240, 247));
                BrushSet.SetColor(StyleBrush.TabGroup_Violet, Color.FromArgb(255, 246, 241, 252));
                BrushSet.SetColor(StyleBrush.TabGroup_Yellow, Color.FromArgb(255, 255, 251, 230));
            }
            else
            {
                BrushSet.SetColor(StyleBrush.TabGroup_Blue, Color.FromArgb(255, 52, 96, 157));
                BrushSet.SetColor(StyleBrush.TabGroup_Cyan, Color.FromArgb(255, 0, 132, 152));
                BrushSet.SetColor(StyleBrush.TabGroup_Green, Color.FromArgb(255, 17, 138, 17));
                BrushSet.SetColor(StyleBrush.TabGroup_Orange, Color.FromArgb(255, 207, 92, 10));
                BrushSet.SetColor(StyleBrush.TabGroup_Red, Color.FromArgb(255, 164, 62, 72));
                BrushSet.SetColor(StyleBrush.TabGroup_Violet, Color.FromArgb(255, 136, 78, 207));
                BrushSet.SetColor(StyleBrush.TabGroup_Yellow, Color.FromArgb(255, 152, 119, 21));
            }
        }
        #endregion
    }
}
