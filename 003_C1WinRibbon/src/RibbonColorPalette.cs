/*
 * Holds an ordered, index-addressed list of color entries, and builds a table of shared built-in
 * palettes keyed by OfficeColorPalette once, when the type is first initialized. The static
 * constructor calls BuildThemeTable. That method first fills a lookup from ARGB integers to named
 * System.Drawing colors, then creates each built-in palette. Every built-in color passes through
 * Rgb and ColorFromArgb, so a value that matches a named color is stored as that named Color.
 * Office supplies ten entries, and each later theme is a Clone of the theme before it with only
 * indices 2 through 9 replaced. GetColorPalette hands out the shared instances, while Clone gives
 * callers an independent copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents a collection of color values, grouped by descriptive names.
	/// </summary>
	public class RibbonColorPalette : IEnumerable<RibbonColorPaletteEntry>
	{
		#region → Predefined

		/// <summary>
		/// Runs once, before the first use of the type, so _builtIns and _knownColors are filled
		/// before any member can read them. If BuildThemeTable throws, later access to the type
		/// fails with TypeInitializationException.
		/// </summary>
		static RibbonColorPalette()
		{
			BuildThemeTable();
		}

		#endregion

		#region ** fields

		/// <summary>
		/// Entries in display order. A position here is the index used by the indexer, Set and
		/// IndexOf, and each entry is created with this palette as its owner.
		/// </summary>
		List<RibbonColorPaletteEntry> _entries;
		/// <summary>
		/// Label given to the constructor or to Clone. The Standard and Highlight built-ins use an
		/// empty string here.
		/// </summary>
		String _themeName;

		#endregion

		#region → Predefined table

		/// <summary>
		/// Shared built-in palettes, one per OfficeColorPalette value registered in
		/// BuildThemeTable. GetColorPalette returns these same instances, not copies.
		/// </summary>
		static Dictionary<OfficeColorPalette, RibbonColorPalette>	_builtIns;
		/// <summary>
		/// Maps a full ARGB integer, alpha included, to the first named Color registered with that
		/// value. ColorFromArgb uses it to turn raw values back into named colors.
		/// </summary>
		static Dictionary<int, Color>								_knownColors;

		/// <summary>
		/// Order matters here. _knownColors must be complete before the first Rgb call, because Rgb
		/// goes through ColorFromArgb, which reads that table. Each palette must also exist before
		/// the next one is cloned from it.
		/// </summary>
		static void BuildThemeTable()
		{
			_builtIns = new Dictionary<OfficeColorPalette, RibbonColorPalette>();
			_knownColors = new Dictionary<int, Color>();

			AddKnown(Color.AliceBlue);
			AddKnown(Color.AntiqueWhite);
			// Some named colors share an ARGB value, such as Aqua and Cyan, or Fuchsia and
			// Magenta. AddKnown keeps the first one added, so the value 0xFF00FFFF maps back to
			// Aqua, not Cyan.
			AddKnown(Color.Aqua);
			AddKnown(Color.Aquamarine);
			AddKnown(Color.Azure);
			AddKnown(Color.Beige);
			AddKnown(Color.Bisque);
			AddKnown(Color.Black);
			AddKnown(Color.BlanchedAlmond);
			AddKnown(Color.Blue);
			AddKnown(Color.BlueViolet);
			AddKnown(Color.Brown);
			AddKnown(Color.BurlyWood);
			AddKnown(Color.CadetBlue);
			AddKnown(Color.Chartreuse);
			AddKnown(Color.Chocolate);
			AddKnown(Color.Coral);
			AddKnown(Color.CornflowerBlue);
			AddKnown(Color.Cornsilk);
			AddKnown(Color.Crimson);
			AddKnown(Color.Cyan);
			AddKnown(Color.DarkBlue);
			AddKnown(Color.DarkCyan);
			AddKnown(Color.DarkGoldenrod);
			AddKnown(Color.DarkGray);
			AddKnown(Color.DarkGreen);
			AddKnown(Color.DarkKhaki);
			AddKnown(Color.DarkMagenta);
			AddKnown(Color.DarkOliveGreen);
			AddKnown(Color.DarkOrange);
			AddKnown(Color.DarkOrchid);
			AddKnown(Color.DarkRed);
			AddKnown(Color.DarkSalmon);
			AddKnown(Color.DarkSeaGreen);
			AddKnown(Color.DarkSlateBlue);
			AddKnown(Color.DarkSlateGray);
			AddKnown(Color.DarkTurquoise);
			AddKnown(Color.DarkViolet);
			AddKnown(Color.DeepPink);
			AddKnown(Color.DeepSkyBlue);
			AddKnown(Color.DimGray);
			AddKnown(Color.DodgerBlue);
			AddKnown(Color.Firebrick);
			AddKnown(Color.FloralWhite);
			AddKnown(Color.ForestGreen);
			AddKnown(Color.Fuchsia);
			AddKnown(Color.Gainsboro);
			AddKnown(Color.GhostWhite);
			AddKnown(Color.Gold);
			AddKnown(Color.Goldenrod);
			AddKnown(Color.Gray);
			AddKnown(Color.Green);
			AddKnown(Color.GreenYellow);
			AddKnown(Color.Honeydew);
			AddKnown(Color.HotPink);
			AddKnown(Color.IndianRed);
			AddKnown(Color.Indigo);
			AddKnown(Color.Ivory);
			AddKnown(Color.Khaki);
			AddKnown(Color.Lavender);
			AddKnown(Color.LavenderBlush);
			AddKnown(Color.LawnGreen);
			AddKnown(Color.LemonChiffon);
			AddKnown(Color.LightBlue);
			AddKnown(Color.LightCoral);
			AddKnown(Color.LightCyan);
			AddKnown(Color.LightGoldenrodYellow);
			AddKnown(Color.LightGray);
			AddKnown(Color.LightGreen);
			AddKnown(Color.LightPink);
			AddKnown(Color.LightSalmon);
			AddKnown(Color.LightSeaGreen);
			AddKnown(Color.LightSkyBlue);
			AddKnown(Color.LightSlateGray);
			AddKnown(Color.LightSteelBlue);
			AddKnown(Color.LightYellow);
			AddKnown(Color.Lime);
			AddKnown(Color.LimeGreen);
			AddKnown(Color.Linen);
			AddKnown(Color.Magenta);
			AddKnown(Color.Maroon);
			AddKnown(Color.MediumAquamarine);
			AddKnown(Color.MediumBlue);
			AddKnown(Color.MediumOrchid);
			AddKnown(Color.MediumPurple);
			AddKnown(Color.MediumSeaGreen);
			AddKnown(Color.MediumSlateBlue);
			AddKnown(Color.MediumSpringGreen);
			AddKnown(Color.MediumTurquoise);
			AddKnown(Color.MediumVioletRed);
			AddKnown(Color.MidnightBlue);
			AddKnown(Color.MintCream);
			AddKnown(Color.MistyRose);
			AddKnown(Color.Moccasin);
			AddKnown(Color.NavajoWhite);
			AddKnown(Color.Navy);
			AddKnown(Color.OldLace);
			AddKnown(Color.Olive);
			AddKnown(Color.OliveDrab);
			AddKnown(Color.Orange);
			AddKnown(Color.OrangeRed);
			AddKnown(Color.Orchid);
			AddKnown(Color.PaleGoldenrod);
			AddKnown(Color.PaleGreen);
			AddKnown(Color.PaleTurquoise);
			AddKnown(Color.PaleVioletRed);
			AddKnown(Color.PapayaWhip);
			AddKnown(Color.PeachPuff);
			AddKnown(Color.Peru);
			AddKnown(Color.Pink);
			AddKnown(Color.Plum);
			AddKnown(Color.PowderBlue);
			AddKnown(Color.Purple);
			AddKnown(Color.Red);
			AddKnown(Color.RosyBrown);
			AddKnown(Color.RoyalBlue);
			AddKnown(Color.SaddleBrown);
			AddKnown(Color.Salmon);
			AddKnown(Color.SandyBrown);
			AddKnown(Color.SeaGreen);
			AddKnown(Color.SeaShell);
			AddKnown(Color.Sienna);
			AddKnown(Color.Silver);
			AddKnown(Color.SkyBlue);
			AddKnown(Color.SlateBlue);
			AddKnown(Color.SlateGray);
			AddKnown(Color.Snow);
			AddKnown(Color.SpringGreen);
			AddKnown(Color.SteelBlue);
			AddKnown(Color.Tan);
			AddKnown(Color.Teal);
			AddKnown(Color.Thistle);
			AddKnown(Color.Tomato);
			// Transparent has a zero alpha byte. Rgb always forces alpha to 0xFF, so it never
			// produces this key; only a direct ColorFromArgb call with zero alpha can reach it.
			AddKnown(Color.Transparent);
			AddKnown(Color.Turquoise);
			AddKnown(Color.Violet);
			AddKnown(Color.Wheat);
			AddKnown(Color.White);
			AddKnown(Color.WhiteSmoke);
			AddKnown(Color.Yellow);
			AddKnown(Color.YellowGreen);

			// Standard palette, built with Add, so each color's index equals its position in this
			// sequence; for example, Red is at index 1 and Purple at index 9.
			RibbonColorPalette standard = new RibbonColorPalette(String.Empty);

			// Registered before its entries are added. The dictionary holds a reference to the
			// same object, so the entries appended next are visible through GetColorPalette.
			_builtIns[OfficeColorPalette.Standard] = standard;
			standard.Add(Rgb(0x00C00000), Ribbon.Localization.Strings.Colors.DarkRed);
			// Trace: Rgb(0x00FF0000) sets the alpha byte to give 0xFFFF0000. That key was
			// registered by Color.Red, so the stored entry holds the named Color.Red and compares
			// equal to it.
			standard.Add(Rgb(0x00FF0000), Ribbon.Localization.Strings.Colors.Red);
			standard.Add(Rgb(0x00FFC000), Ribbon.Localization.Strings.Colors.Orange);
			standard.Add(Rgb(0x00FFFF00), Ribbon.Localization.Strings.Colors.Yellow);
			standard.Add(Rgb(0x0092D050), Ribbon.Localization.Strings.Colors.LightGreen);
			standard.Add(Rgb(0x0000B050), Ribbon.Localization.Strings.Colors.Green);
			standard.Add(Rgb(0x0000B0F0), Ribbon.Localization.Strings.Colors.LightBlue);
			standard.Add(Rgb(0x000070C0), Ribbon.Localization.Strings.Colors.Blue);
			standard.Add(Rgb(0x00002060), Ribbon.Localization.Strings.Colors.DarkBlue);
			standard.Add(Rgb(0x007030A0), Ribbon.Localization.Strings.Colors.Purple);

			// Highlight palette, fifteen entries, also without a theme name. Its Yellow and Red
			// use the same values as Standard's but are separate entry objects owned by this
			// palette.
			RibbonColorPalette highlight = new RibbonColorPalette(String.Empty);

			_builtIns[OfficeColorPalette.Highlight] = highlight;
			highlight.Add(Rgb(0x00FFFF00), Ribbon.Localization.Strings.Colors.Yellow);
			highlight.Add(Rgb(0x0000FF00), Ribbon.Localization.Strings.Colors.BrightGreen);
			highlight.Add(Rgb(0x0000FFFF), Ribbon.Localization.Strings.Colors.Turquoise);
			highlight.Add(Rgb(0x00FF00FF), Ribbon.Localization.Strings.Colors.Pink);
			highlight.Add(Rgb(0x000000FF), Ribbon.Localization.Strings.Colors.Blue);
			highlight.Add(Rgb(0x00FF0000), Ribbon.Localization.Strings.Colors.Red);
			highlight.Add(Rgb(0x00000080), Ribbon.Localization.Strings.Colors.DarkBlue);
			highlight.Add(Rgb(0x00008080), Ribbon.Localization.Strings.Colors.Teal);
			highlight.Add(Rgb(0x00008000), Ribbon.Localization.Strings.Colors.Green);
			highlight.Add(Rgb(0x00800080), Ribbon.Localization.Strings.Colors.Violet);
			highlight.Add(Rgb(0x00800000), Ribbon.Localization.Strings.Colors.DarkRed);
			highlight.Add(Rgb(0x00808000), Ribbon.Localization.Strings.Colors.DarkYellow);
			highlight.Add(Rgb(0x00808080), Ribbon.Localization.Strings.Colors.Gray50);
			highlight.Add(Rgb(0x00C0C0C0), Ribbon.Localization.Strings.Colors.Gray25);
			// A zero input still comes out opaque: alpha forced to 0xFF gives 0xFF000000, which is
			// Color.Black's ARGB, so this entry is the named Black.
			highlight.Add(Rgb(0x00000000), Ribbon.Localization.Strings.Colors.Black);

			// Office is the base of every themed palette below. Its ten entries each carry a name
			// and a description, and every clone inherits all ten.
			RibbonColorPalette office = new RibbonColorPalette(Ribbon.Localization.Strings.Palettes.Office);

			_builtIns[OfficeColorPalette.Office] = office;

			// Index 0 is the white background entry and index 1 the black text entry. No later Set
			// call touches indices 0 or 1, so every theme in the chain keeps these two values.
			office.Add(Rgb(0x00FFFFFF), Ribbon.Localization.Strings.Colors.White, Ribbon.Localization.Strings.OfficeColorDescriptions.Background1);
			office.Add(Rgb(0x00000000), Ribbon.Localization.Strings.Colors.Black, Ribbon.Localization.Strings.OfficeColorDescriptions.Text1);
			office.Add(Rgb(0x00EEECE1), Ribbon.Localization.Strings.Colors.Tan, Ribbon.Localization.Strings.OfficeColorDescriptions.Background2);
			office.Add(Rgb(0x001F497D), Ribbon.Localization.Strings.Colors.DarkBlue, Ribbon.Localization.Strings.OfficeColorDescriptions.Text2);
			office.Add(Rgb(0x004F81BD), Ribbon.Localization.Strings.Colors.Blue, Ribbon.Localization.Strings.OfficeColorDescriptions.Accent1);
			office.Add(Rgb(0x00C0504D), Ribbon.Localization.Strings.Colors.Red, Ribbon.Localization.Strings.OfficeColorDescriptions.Accent2);
			office.Add(Rgb(0x009BBB59), Ribbon.Localization.Strings.Colors.OliveGreen, Ribbon.Localization.Strings.OfficeColorDescriptions.Accent3);
			office.Add(Rgb(0x008064A2), Ribbon.Localization.Strings.Colors.Purple, Ribbon.Localization.Strings.OfficeColorDescriptions.Accent4);
			office.Add(Rgb(0x004BACC6), Ribbon.Localization.Strings.Colors.Aqua, Ribbon.Localization.Strings.OfficeColorDescriptions.Accent5);
			office.Add(Rgb(0x00F79646), Ribbon.Localization.Strings.Colors.Orange, Ribbon.Localization.Strings.OfficeColorDescriptions.Accent6);

			// GrayScale starts as a ten-entry copy of Office. Set only replaces indices 2 to 9; an
			// index of 10 or more would throw ArgumentOutOfRangeException from the list. After
			// these calls, indices 1 and 3 both hold Black, so IndexOf(Color.Black) on this
			// palette returns 1.
			RibbonColorPalette grayScale = office.Clone(Ribbon.Localization.Strings.Palettes.GrayScale);
			
			_builtIns[OfficeColorPalette.GrayScale] = grayScale;
			grayScale.Set(2, Rgb(0x00F8F8F8), Ribbon.Localization.Strings.Colors.White);
			grayScale.Set(3, Rgb(0x00000000), Ribbon.Localization.Strings.Colors.Black);
			grayScale.Set(4, Rgb(0x00DDDDDD), Ribbon.Localization.Strings.Colors.Gray25);
			grayScale.Set(5, Rgb(0x00B2B2B2), Ribbon.Localization.Strings.Colors.Gray25);
			grayScale.Set(6, Rgb(0x00969696), Ribbon.Localization.Strings.Colors.Gray50);
			grayScale.Set(7, Rgb(0x00808080), Ribbon.Localization.Strings.Colors.Gray50);
			grayScale.Set(8, Rgb(0x005F5F5F), Ribbon.Localization.Strings.Colors.Gray80);
			grayScale.Set(9, Rgb(0x004D4D4D), Ribbon.Localization.Strings.Colors.Gray80);

			// Each theme clones the one built just before it rather than Office. Every theme
			// resets all of indices 2 to 9, so the result matches a clone of Office. A theme that
			// skipped an index would instead inherit the previous theme's color there.
			RibbonColorPalette apex = grayScale.Clone(Ribbon.Localization.Strings.Palettes.Apex);

			_builtIns[OfficeColorPalette.Apex] = apex;
			apex.Set(2, Rgb(0x00C9C2D1), Ribbon.Localization.Strings.Colors.Lavender);
			apex.Set(3, Rgb(0x0069676D), Ribbon.Localization.Strings.Colors.Gray50);
			apex.Set(4, Rgb(0x00CEB966), Ribbon.Localization.Strings.Colors.Tan);
			apex.Set(5, Rgb(0x009CB084), Ribbon.Localization.Strings.Colors.OliveGreen);
			apex.Set(6, Rgb(0x006BB1C9), Ribbon.Localization.Strings.Colors.Aqua);
			apex.Set(7, Rgb(0x006585CF), Ribbon.Localization.Strings.Colors.Blue);
			apex.Set(8, Rgb(0x007E6BC9), Ribbon.Localization.Strings.Colors.Lavender);
			apex.Set(9, Rgb(0x00A379BB), Ribbon.Localization.Strings.Colors.Lavender);

			RibbonColorPalette aspect = apex.Clone(Ribbon.Localization.Strings.Palettes.Aspect);

			_builtIns[OfficeColorPalette.Aspect] = aspect;
			aspect.Set(2, Rgb(0x00E3DED1), Ribbon.Localization.Strings.Colors.Tan);
			aspect.Set(3, Rgb(0x00323232), Ribbon.Localization.Strings.Colors.Gray80);
			aspect.Set(4, Rgb(0x00F07F09), Ribbon.Localization.Strings.Colors.Orange);
			aspect.Set(5, Rgb(0x009F2936), Ribbon.Localization.Strings.Colors.Red);
			aspect.Set(6, Rgb(0x001B587C), Ribbon.Localization.Strings.Colors.DarkBlue);
			aspect.Set(7, Rgb(0x004E8542), Ribbon.Localization.Strings.Colors.DarkGreen);
			aspect.Set(8, Rgb(0x00604878), Ribbon.Localization.Strings.Colors.DarkPurple);
			aspect.Set(9, Rgb(0x00C19859), Ribbon.Localization.Strings.Colors.Tan);

			RibbonColorPalette civic = aspect.Clone(Ribbon.Localization.Strings.Palettes.Civic);

			_builtIns[OfficeColorPalette.Civic] = civic;
			civic.Set(2, Rgb(0x00C5D1D7), Ribbon.Localization.Strings.Colors.IceBlue);
			civic.Set(3, Rgb(0x00646B86), Ribbon.Localization.Strings.Colors.BlueGray);
			civic.Set(4, Rgb(0x00D16349), Ribbon.Localization.Strings.Colors.Red);
			civic.Set(5, Rgb(0x00CCB400), Ribbon.Localization.Strings.Colors.DarkYellow);
			civic.Set(6, Rgb(0x008CADAE), Ribbon.Localization.Strings.Colors.Teal);
			civic.Set(7, Rgb(0x008C7B70), Ribbon.Localization.Strings.Colors.Brown);
			civic.Set(8, Rgb(0x008FB08C), Ribbon.Localization.Strings.Colors.Green);
			civic.Set(9, Rgb(0x00D19049), Ribbon.Localization.Strings.Colors.Orange);

			RibbonColorPalette concourse = civic.Clone(Ribbon.Localization.Strings.Palettes.Concourse);

			_builtIns[OfficeColorPalette.Concourse] = concourse;
			concourse.Set(2, Rgb(0x00DEF5FA), Ribbon.Localization.Strings.Colors.LightTurquoise);
			concourse.Set(3, Rgb(0x00464646), Ribbon.Localization.Strings.Colors.Gray80);
			concourse.Set(4, Rgb(0x002DA2BF), Ribbon.Localization.Strings.Colors.Turquoise);
			concourse.Set(5, Rgb(0x00DA1F28), Ribbon.Localization.Strings.Colors.Red);
			concourse.Set(6, Rgb(0x00EB641B), Ribbon.Localization.Strings.Colors.Orange);
			concourse.Set(7, Rgb(0x0039639D), Ribbon.Localization.Strings.Colors.Blue);
			concourse.Set(8, Rgb(0x00474B78), Ribbon.Localization.Strings.Colors.Indigo);
			concourse.Set(9, Rgb(0x007D3C4A), Ribbon.Localization.Strings.Colors.DarkRed);

			RibbonColorPalette equity = concourse.Clone(Ribbon.Localization.Strings.Palettes.Equity);

			_builtIns[OfficeColorPalette.Equity] = equity;
			equity.Set(2, Rgb(0x00E9E5DC), Ribbon.Localization.Strings.Colors.Tan);
			equity.Set(3, Rgb(0x00696464), Ribbon.Localization.Strings.Colors.Gray50);
			equity.Set(4, Rgb(0x00D34817), Ribbon.Localization.Strings.Colors.Orange);
			equity.Set(5, Rgb(0x009B2D1F), Ribbon.Localization.Strings.Colors.DarkRed);
			equity.Set(6, Rgb(0x00A28E6A), Ribbon.Localization.Strings.Colors.Brown);
			equity.Set(7, Rgb(0x00956251), Ribbon.Localization.Strings.Colors.Brown);
			equity.Set(8, Rgb(0x00918485), Ribbon.Localization.Strings.Colors.Gray50);
			equity.Set(9, Rgb(0x00855D5D), Ribbon.Localization.Strings.Colors.Brown);

			RibbonColorPalette flow = equity.Clone(Ribbon.Localization.Strings.Palettes.Flow);

			_builtIns[OfficeColorPalette.Flow] = flow;
			flow.Set(2, Rgb(0x00DBF5F9), Ribbon.Localization.Strings.Colors.LightTurquoise);
			flow.Set(3, Rgb(0x0004617B), Ribbon.Localization.Strings.Colors.DarkTeal);
			flow.Set(4, Rgb(0x000F6FC6), Ribbon.Localization.Strings.Colors.Blue);
			flow.Set(5, Rgb(0x00009DD9), Ribbon.Localization.Strings.Colors.Turquoise);
			flow.Set(6, Rgb(0x000BD0D9), Ribbon.Localization.Strings.Colors.Turquoise);
			flow.Set(7, Rgb(0x0010CF9B), Ribbon.Localization.Strings.Colors.BrightGreen);
			flow.Set(8, Rgb(0x007CCA62), Ribbon.Localization.Strings.Colors.Green);
			flow.Set(9, Rgb(0x00A5C249), Ribbon.Localization.Strings.Colors.Lime);

			RibbonColorPalette foundry = flow.Clone(Ribbon.Localization.Strings.Palettes.Foundry);

			_builtIns[OfficeColorPalette.Foundry] = foundry;
			foundry.Set(2, Rgb(0x00EAEBDE), Ribbon.Localization.Strings.Colors.Tan);
			foundry.Set(3, Rgb(0x00676A55), Ribbon.Localization.Strings.Colors.OliveGreen);
			foundry.Set(4, Rgb(0x0072A376), Ribbon.Localization.Strings.Colors.Green);
			foundry.Set(5, Rgb(0x00B0CCB0), Ribbon.Localization.Strings.Colors.LightGreen);
			foundry.Set(6, Rgb(0x00A8CDD7), Ribbon.Localization.Strings.Colors.SkyBlue);
			foundry.Set(7, Rgb(0x00C0BEAF), Ribbon.Localization.Strings.Colors.Tan);
			foundry.Set(8, Rgb(0x00CEC597), Ribbon.Localization.Strings.Colors.Tan);
			foundry.Set(9, Rgb(0x00E8B7B7), Ribbon.Localization.Strings.Colors.Rose);

			RibbonColorPalette median = foundry.Clone(Ribbon.Localization.Strings.Palettes.Median);

			_builtIns[OfficeColorPalette.Median] = median;
			median.Set(2, Rgb(0x00EBDDC3), Ribbon.Localization.Strings.Colors.Tan);
			median.Set(3, Rgb(0x00775F55), Ribbon.Localization.Strings.Colors.Brown);
			median.Set(4, Rgb(0x0094B6D2), Ribbon.Localization.Strings.Colors.IceBlue);
			median.Set(5, Rgb(0x00DD8047), Ribbon.Localization.Strings.Colors.Orange);
			median.Set(6, Rgb(0x00A5AB81), Ribbon.Localization.Strings.Colors.OliveGreen);
			median.Set(7, Rgb(0x00D8B25C), Ribbon.Localization.Strings.Colors.Gold);
			median.Set(8, Rgb(0x007BA79D), Ribbon.Localization.Strings.Colors.Green);
			median.Set(9, Rgb(0x00968C8C), Ribbon.Localization.Strings.Colors.Gray50);

			RibbonColorPalette metro = median.Clone(Ribbon.Localization.Strings.Palettes.Metro);

			_builtIns[OfficeColorPalette.Metro] = metro;
			metro.Set(2, Rgb(0x00D6ECFF), Ribbon.Localization.Strings.Colors.LightBlue);
			metro.Set(3, Rgb(0x004E5B6F), Ribbon.Localization.Strings.Colors.BlueGray);
			metro.Set(4, Rgb(0x007FD13B), Ribbon.Localization.Strings.Colors.Green);
			metro.Set(5, Rgb(0x00EA157A), Ribbon.Localization.Strings.Colors.Pink);
			metro.Set(6, Rgb(0x00FEB80A), Ribbon.Localization.Strings.Colors.Gold);
			metro.Set(7, Rgb(0x0000ADDC), Ribbon.Localization.Strings.Colors.Turquoise);
			metro.Set(8, Rgb(0x00738AC8), Ribbon.Localization.Strings.Colors.Periwinkle);
			metro.Set(9, Rgb(0x001AB39F), Ribbon.Localization.Strings.Colors.Teal);

			RibbonColorPalette module = metro.Clone(Ribbon.Localization.Strings.Palettes.Module);

			_builtIns[OfficeColorPalette.Module] = module;
			module.Set(2, Rgb(0x00D4D4D6), Ribbon.Localization.Strings.Colors.Gray25);
			module.Set(3, Rgb(0x005A6378), Ribbon.Localization.Strings.Colors.BlueGray);
			module.Set(4, Rgb(0x00F0AD00), Ribbon.Localization.Strings.Colors.Gold);
			module.Set(5, Rgb(0x0060B5CC), Ribbon.Localization.Strings.Colors.Aqua);
			module.Set(6, Rgb(0x00E66C7D), Ribbon.Localization.Strings.Colors.Rose);
			module.Set(7, Rgb(0x006BB76D), Ribbon.Localization.Strings.Colors.Green);
			module.Set(8, Rgb(0x00E88651), Ribbon.Localization.Strings.Colors.Orange);
			module.Set(9, Rgb(0x00C64847), Ribbon.Localization.Strings.Colors.Red);

			RibbonColorPalette opulent = module.Clone(Ribbon.Localization.Strings.Palettes.Opulent);

			_builtIns[OfficeColorPalette.Opulent] = opulent;
			opulent.Set(2, Rgb(0x00F4E7ED), Ribbon.Localization.Strings.Colors.Lavender);
			opulent.Set(3, Rgb(0x00B13F9A), Ribbon.Localization.Strings.Colors.Pink);
			opulent.Set(4, Rgb(0x00B83D68), Ribbon.Localization.Strings.Colors.Pink);
			opulent.Set(5, Rgb(0x00AC66BB), Ribbon.Localization.Strings.Colors.Purple);
			opulent.Set(6, Rgb(0x00DE6C36), Ribbon.Localization.Strings.Colors.Orange);
			opulent.Set(7, Rgb(0x00F9B639), Ribbon.Localization.Strings.Colors.Gold);
			opulent.Set(8, Rgb(0x00CF6DA4), Ribbon.Localization.Strings.Colors.Pink);
			opulent.Set(9, Rgb(0x00FA8D3D), Ribbon.Localization.Strings.Colors.Orange);

			RibbonColorPalette oriel = opulent.Clone(Ribbon.Localization.Strings.Palettes.Oriel);

			_builtIns[OfficeColorPalette.Oriel] = oriel;
			oriel.Set(2, Rgb(0x00FFF39D), Ribbon.Localization.Strings.Colors.LightYellow);
			oriel.Set(3, Rgb(0x00575F6D), Ribbon.Localization.Strings.Colors.BlueGray);
			oriel.Set(4, Rgb(0x00FE8637), Ribbon.Localization.Strings.Colors.Orange);
			oriel.Set(5, Rgb(0x007598D9), Ribbon.Localization.Strings.Colors.Blue);
			oriel.Set(6, Rgb(0x00B32C16), Ribbon.Localization.Strings.Colors.Red);
			oriel.Set(7, Rgb(0x00F5CD2D), Ribbon.Localization.Strings.Colors.Gold);
			oriel.Set(8, Rgb(0x00AEBAD5), Ribbon.Localization.Strings.Colors.IceBlue);
			oriel.Set(9, Rgb(0x00777C84), Ribbon.Localization.Strings.Colors.Gray50);

			RibbonColorPalette origin = oriel.Clone(Ribbon.Localization.Strings.Palettes.Origin);

			_builtIns[OfficeColorPalette.Origin] = origin;
			origin.Set(2, Rgb(0x00DDE9EC), Ribbon.Localization.Strings.Colors.IceBlue);
			origin.Set(3, Rgb(0x00464653), Ribbon.Localization.Strings.Colors.Indigo);
			origin.Set(4, Rgb(0x00727CA3), Ribbon.Localization.Strings.Colors.BlueGray);
			origin.Set(5, Rgb(0x009FB8CD), Ribbon.Localization.Strings.Colors.IceBlue);
			origin.Set(6, Rgb(0x00D2DA7A), Ribbon.Localization.Strings.Colors.Lime);
			origin.Set(7, Rgb(0x00FADA7A), Ribbon.Localization.Strings.Colors.LightYellow);
			origin.Set(8, Rgb(0x00B88472), Ribbon.Localization.Strings.Colors.Brown);
			origin.Set(9, Rgb(0x008E736A), Ribbon.Localization.Strings.Colors.Brown);

			RibbonColorPalette paper = origin.Clone(Ribbon.Localization.Strings.Palettes.Paper);

			_builtIns[OfficeColorPalette.Paper] = paper;
			paper.Set(2, Rgb(0x00FEFAC9), Ribbon.Localization.Strings.Colors.LightYellow);
			paper.Set(3, Rgb(0x00444D26), Ribbon.Localization.Strings.Colors.DarkGreen);
			paper.Set(4, Rgb(0x00A5B592), Ribbon.Localization.Strings.Colors.OliveGreen);
			paper.Set(5, Rgb(0x00F3A447), Ribbon.Localization.Strings.Colors.Orange);
			paper.Set(6, Rgb(0x00E7BC29), Ribbon.Localization.Strings.Colors.Gold);
			paper.Set(7, Rgb(0x00D092A7), Ribbon.Localization.Strings.Colors.Lavender);
			paper.Set(8, Rgb(0x009C85C0), Ribbon.Localization.Strings.Colors.Lavender);
			paper.Set(9, Rgb(0x00809EC2), Ribbon.Localization.Strings.Colors.BlueGray);

			RibbonColorPalette solstice = paper.Clone(Ribbon.Localization.Strings.Palettes.Solstice);

			_builtIns[OfficeColorPalette.Solstice] = solstice;
			solstice.Set(2, Rgb(0x00E7DEC9), Ribbon.Localization.Strings.Colors.Tan);
			solstice.Set(3, Rgb(0x004F271C), Ribbon.Localization.Strings.Colors.Brown);
			solstice.Set(4, Rgb(0x003891A7), Ribbon.Localization.Strings.Colors.Aqua);
			solstice.Set(5, Rgb(0x00FEB80A), Ribbon.Localization.Strings.Colors.Gold);
			solstice.Set(6, Rgb(0x00C32D2E), Ribbon.Localization.Strings.Colors.Red);
			solstice.Set(7, Rgb(0x0084AA33), Ribbon.Localization.Strings.Colors.Green);
			solstice.Set(8, Rgb(0x00964305), Ribbon.Localization.Strings.Colors.Brown);
			solstice.Set(9, Rgb(0x00475A8D), Ribbon.Localization.Strings.Colors.Indigo);

			RibbonColorPalette technic = solstice.Clone(Ribbon.Localization.Strings.Palettes.Technic);

			_builtIns[OfficeColorPalette.Technic] = technic;
			technic.Set(2, Rgb(0x00D4D2D0), Ribbon.Localization.Strings.Colors.Gray25);
			technic.Set(3, Rgb(0x003B3B3B), Ribbon.Localization.Strings.Colors.Gray80);
			technic.Set(4, Rgb(0x006EA0B0), Ribbon.Localization.Strings.Colors.Aqua);
			technic.Set(5, Rgb(0x00CCAF0A), Ribbon.Localization.Strings.Colors.Gold);
			technic.Set(6, Rgb(0x008D89A4), Ribbon.Localization.Strings.Colors.Lavender);
			technic.Set(7, Rgb(0x00748560), Ribbon.Localization.Strings.Colors.OliveGreen);
			technic.Set(8, Rgb(0x009E9273), Ribbon.Localization.Strings.Colors.Brown);
			technic.Set(9, Rgb(0x007E848D), Ribbon.Localization.Strings.Colors.Gray50);

			RibbonColorPalette trek = technic.Clone(Ribbon.Localization.Strings.Palettes.Trek);

			_builtIns[OfficeColorPalette.Trek] = trek;
			trek.Set(2, Rgb(0x00FBEEC9), Ribbon.Localization.Strings.Colors.LightYellow);
			trek.Set(3, Rgb(0x004E3B30), Ribbon.Localization.Strings.Colors.Brown);
			trek.Set(4, Rgb(0x00F0A22E), Ribbon.Localization.Strings.Colors.Orange);
			trek.Set(5, Rgb(0x00A5644E), Ribbon.Localization.Strings.Colors.Brown);
			trek.Set(6, Rgb(0x00B58B80), Ribbon.Localization.Strings.Colors.Brown);
			trek.Set(7, Rgb(0x00C3986D), Ribbon.Localization.Strings.Colors.Brown);
			trek.Set(8, Rgb(0x00A19574), Ribbon.Localization.Strings.Colors.Brown);
			trek.Set(9, Rgb(0x00C17529), Ribbon.Localization.Strings.Colors.Orange);

			RibbonColorPalette urban = trek.Clone(Ribbon.Localization.Strings.Palettes.Urban);

			_builtIns[OfficeColorPalette.Urban] = urban;
			urban.Set(2, Rgb(0x00DEDEDE), Ribbon.Localization.Strings.Colors.Gray25);
			urban.Set(3, Rgb(0x00424456), Ribbon.Localization.Strings.Colors.BlueGray);
			urban.Set(4, Rgb(0x0053548A), Ribbon.Localization.Strings.Colors.Indigo);
			urban.Set(5, Rgb(0x00438086), Ribbon.Localization.Strings.Colors.Teal);
			urban.Set(6, Rgb(0x00A04DA3), Ribbon.Localization.Strings.Colors.Purple);
			urban.Set(7, Rgb(0x00C4652D), Ribbon.Localization.Strings.Colors.Orange);
			urban.Set(8, Rgb(0x008B5D3D), Ribbon.Localization.Strings.Colors.Brown);
			urban.Set(9, Rgb(0x005C92B5), Ribbon.Localization.Strings.Colors.BlueGray);

			// Verve ends the chain: it is cloned from Urban, and no palette is cloned from it.
			RibbonColorPalette verve = urban.Clone(Ribbon.Localization.Strings.Palettes.Verve);

			_builtIns[OfficeColorPalette.Verve] = verve;
			verve.Set(2, Rgb(0x00D2D2D2), Ribbon.Localization.Strings.Colors.Gray25);
			verve.Set(3, Rgb(0x00666666), Ribbon.Localization.Strings.Colors.Gray50);
			verve.Set(4, Rgb(0x00FF388C), Ribbon.Localization.Strings.Colors.Pink);
			verve.Set(5, Rgb(0x00E40059), Ribbon.Localization.Strings.Colors.Pink);
			verve.Set(6, Rgb(0x009C007F), Ribbon.Localization.Strings.Colors.Plum);
			verve.Set(7, Rgb(0x0068007F), Ribbon.Localization.Strings.Colors.DarkPurple);
			verve.Set(8, Rgb(0x00005BD3), Ribbon.Localization.Strings.Colors.Blue);
			verve.Set(9, Rgb(0x0000349E), Ribbon.Localization.Strings.Colors.DarkBlue);
		}

		/// <summary>
		/// Duplicate ARGB values are skipped rather than overwritten, so the earliest call for a
		/// value wins and Dictionary.Add never sees an existing key.
		/// </summary>
		static void AddKnown(Color c)
		{
			int rgb = c.ToArgb();

			if (!_knownColors.ContainsKey(rgb))
			{
				_knownColors.Add(rgb, c);
			}
		}

		/// <summary>
		/// Takes a 0xRRGGBB value and ORs in an alpha of 0xFF, so the result is always opaque
		/// whatever the top byte was; for example, 0x00FFC000 becomes 0xFFFFC000.
		/// </summary>
		static Color Rgb(int rgb)
		{
			// unchecked lets the constant 0xFF000000, which is above int.MaxValue, be cast to the
			// negative int with the same bits.
			return ColorFromArgb(rgb | unchecked((int)0xFF000000));
		}

		#endregion

		#region → Construction

		/// <summary>
		/// Constructct a RibbonColorPalette with the specified label
		/// </summary>
		public RibbonColorPalette(string themeName)
		{
			// Starts empty. Entries arrive through Add, or through Clone, which writes to the
			// copy's list directly.
			_entries = new List<RibbonColorPaletteEntry>();
			_themeName = themeName;
		}

		#endregion

		#region IEnumerable<RibbonColorPaletteEntry> Members

		/// <summary>
		/// Both enumerators come straight from the list. An Add or Clear during a foreach over this
		/// palette makes the next MoveNext throw InvalidOperationException. Set changes an entry
		/// rather than the list, so it does not cause this.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return _entries.GetEnumerator();
		}

		IEnumerator<RibbonColorPaletteEntry> IEnumerable<RibbonColorPaletteEntry>.GetEnumerator()
		{
			return _entries.GetEnumerator();
		}

		#endregion

		#region → Public properties

		/// <summary>
		/// No check is made on the value. Renaming a palette returned by GetColorPalette renames
		/// the shared built-in for every caller.
		/// </summary>
		public String ThemeName
		{
			get { return _themeName; }
			set { _themeName = value; }
		}


		/// <summary>
		/// Read-only; an index outside 0 to Count - 1 throws ArgumentOutOfRangeException from the
		/// list. Colors are changed through Set, never by replacing the entry object.
		/// </summary>
		public RibbonColorPaletteEntry this[int index]
		{
			get { return _entries[index]; }
		}

		/// <summary>
		/// Built-in counts: Standard has 10, Highlight 15, and Office plus every theme cloned from
		/// it 10.
		/// </summary>
		public int Count
		{
			get { return _entries.Count; }
		}

		#endregion

		#region → Methods

		/// <summary>
		/// Linear scan using Color.Equals. In System.Drawing, Equals compares known-color identity
		/// and name as well as ARGB. So Color.FromArgb(255, 255, 0, 0) does not match an entry
		/// holding Color.Red, while Color.Red does. Built-in entries go through ColorFromArgb and
		/// hold named colors wherever one exists. An empty palette returns false.
		/// </summary>
		public bool Contains(Color color)
		{
			for (int n = 0; n < _entries.Count; ++n)
			{
				if (_entries[n].Color.Equals(color))
				{
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Uses the same comparison as Contains and returns the first match, so a later duplicate
		/// of a color is never reported. Returns -1 when nothing matches or the palette is empty.
		/// </summary>
		public int IndexOf(Color color)
		{
			for (int n = 0; n < _entries.Count; ++n)
			{
				if (_entries[n].Color.Equals(color))
				{
					return n;
				}
			}
			return -1;
		}


		/// <summary>
		/// Appends without checking for duplicates; the new entry's index is the Count before the
		/// call.
		/// </summary>
		public void Add(Color color)
		{
			_entries.Add(new RibbonColorPaletteEntry(this, color));
		}


		public void Add(Color color, String colorName)
		{
			_entries.Add(new RibbonColorPaletteEntry(this, color, colorName));
		}


		/// <summary>
		/// Office uses this overload so its entries carry a description. Clone copies color, name
		/// and description alike.
		/// </summary>
		public void Add(Color color, String colorName, String description)
		{
			_entries.Add(new RibbonColorPaletteEntry(this, color, colorName, description));
		}


		/// <summary>
		/// Changes the existing entry in place, so the entry object and its position stay the same.
		/// The index must be between 0 and Count - 1, or the list throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public void Set(int index, Color color)
		{
			_entries[index].SetColor(color);
		}


		public void Set(int index, Color color, String colorName)
		{
			_entries[index].SetColor(color, colorName);
		}


		/// <summary>
		/// Removes every entry. On a palette obtained from GetColorPalette, this empties the shared
		/// built-in for all callers.
		/// </summary>
		public void Clear()
		{
			_entries.Clear();
		}


		/// <summary>
		/// Builds new entry objects owned by the copy, so later Set or Clear calls on the copy
		/// leave the source unchanged. BuildThemeTable relies on this when it edits each clone. The
		/// copy has the same count and order as the source.
		/// </summary>
		public RibbonColorPalette Clone(String themeName)
		{
			RibbonColorPalette copy = new RibbonColorPalette(themeName);

			foreach (RibbonColorPaletteEntry item in _entries)
			{
				// Writes to the copy's list directly instead of calling Add, copying the Color,
				// ColorName and Description read from each source entry.
				copy._entries.Add(new RibbonColorPaletteEntry(copy, item.Color, item.ColorName, item.Description));
			}
			return copy;
		}


		/// <summary>
		/// Returns the shared instance stored by BuildThemeTable, not a copy; callers that want to
		/// edit should Clone it. A value with no registered palette, such as an undefined enum
		/// value, makes the dictionary indexer throw KeyNotFoundException.
		/// </summary>
		public static RibbonColorPalette GetColorPalette(OfficeColorPalette colorPalette)
		{
			return _builtIns[colorPalette];
		}

		#endregion

		#region → Internal methods/internal static methods
		/// <summary>
		/// Looks up the full ARGB value. On a hit it returns the named color registered first for
		/// that value; for example, 0xFFFF0000 yields Color.Red and 0x00FFFFFF yields
		/// Color.Transparent. On a miss it returns an unnamed Color built from the same value.
		/// </summary>
		internal static Color ColorFromArgb(int argb)
		{
			Color knownColor;

			if (!_knownColors.TryGetValue(argb, out knownColor))
			{
				// Color.FromArgb keeps all four bytes, so the result has the requested ARGB. It is
				// not a named color, however, and does not compare equal to any named one.
				knownColor = Color.FromArgb(argb);
			}
			return knownColor;
		}

		#endregion

	}
}
