/*
 * Supplies the split container's images and default element styles. The static constructor picks
 * five images from the assembly's embedded resources by a name suffix built from ScUtil.DpiMode,
 * then creates the shared Theme instance. Reading DpiMode first runs ScUtil's static constructor,
 * which measures the screen. Each ScTheme holds one Style per ScStyles value in an array indexed
 * by the enum's integer value. The instance constructor fills it, and the indexer reads and
 * replaces entries.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.SplitContainer
{
	internal class ScTheme : Theme
	{
		/// <summary>
		/// Splitter_DefaultColor has the same ARGB as FixedLine_DefaultColor. ScPreset's System
		/// preset uses both, plus the two collapsing colors.
		/// </summary>
		internal readonly static Color FixedLine_DefaultColor = Color.FromArgb(255, 160, 160, 180);
		internal readonly static Color CollapsingArea_DefaultColor = Color.FromArgb(255, 248, 248, 255);
		internal readonly static Color CollapsingCue_DefaultColor = Color.FromArgb(255, 133, 133, 150);
		internal readonly static Color Splitter_DefaultColor = Color.FromArgb(255, 160, 160, 180);

		internal readonly static Color Splitter_DefaultMovingColor = Color.FromArgb(255, 0, 0, 0);

		/// <summary>
		/// Created at the end of the static constructor, after the images are loaded.
		/// </summary>
		internal readonly static ScTheme Theme;
		/// <summary>
		/// Each image stays null when no resource name ends with its suffix.
		/// </summary>
		internal readonly static Image CloseButton;
		internal readonly static Image HCollapseLarge;
		internal readonly static Image HCollapseSmall;
		internal readonly static Image VCollapseLarge;
		internal readonly static Image VCollapseSmall;

		private Style[] _styles;

		static ScTheme()
		{
			var assembly = System.Reflection.Assembly.GetExecutingAssembly();
			var resNames = assembly.GetManifestResourceNames();
			var dpiMode = ScUtil.DpiMode.ToString();
			// For DpiMode Dpi120 this suffix is ".CloseBtnDpi120.png". Matching only the end lets
			// any namespace prefix come before it.
			var sfxCloseBtn = $".CloseBtn{dpiMode}.png";
			var sfxHCLarge = $".HCLarge{dpiMode}.png";
			var sfxHCSmall = $".HCSmall{dpiMode}.png";
			var sfxVCLarge = $".VCLarge{dpiMode}.png";
			var sfxVCSmall = $".VCSmall{dpiMode}.png";
			for (var i = 0; i < resNames.Length; i++)
			{
				string resName = resNames[i];
				// If several resources end with the same suffix, the later one in resNames
				// overwrites the field.
				if (resName.EndsWith(sfxCloseBtn))
					CloseButton = new Bitmap(assembly.GetManifestResourceStream(resName));
				else if (resName.EndsWith(sfxHCLarge))
					HCollapseLarge = new Bitmap(assembly.GetManifestResourceStream(resName));
				else if (resName.EndsWith(sfxHCSmall))
					HCollapseSmall = new Bitmap(assembly.GetManifestResourceStream(resName));
				else if (resName.EndsWith(sfxVCLarge))
					VCollapseLarge = new Bitmap(assembly.GetManifestResourceStream(resName));
				else if (resName.EndsWith(sfxVCSmall))
					VCollapseSmall = new Bitmap(assembly.GetManifestResourceStream(resName));
			}

			Theme = new ScTheme();
		}

		public ScTheme()
		{
			// The array has one slot per name in ScStyles, so the indexer works only while the
			// enum's values run from zero without gaps.
			_styles = new Style[Enum.GetNames(typeof(ScStyles)).Length];

			// Both brushes are created once and shared by the disabled styles of the header text
			// and the splitter.
			Brush grayTxtBrush = new SolidBrush(Color.FromArgb(122, 134, 153));
			Brush grayBkgBrush = new SolidBrush(Color.FromArgb(193, 193, 193));

			#region ScBorder element styles

			Style scBorderBkgStyle = new Style();
			scBorderBkgStyle.HorizontalAlignment = Alignment.Far;
			scBorderBkgStyle.VerticalAlignment = Alignment.Far;
			this[ScStyles.CollapsingArea] = scBorderBkgStyle;

			#endregion
			#region ScCollapsingHandle element styles

			Style scCollapsingHandleStyle = new Style();
			scCollapsingHandleStyle.BackImageScaling = ImageScaling.None;
			scCollapsingHandleStyle.Cursor = Cursors.Hand;
			this[ScStyles.CollapsingHandle] = scCollapsingHandleStyle;

			#endregion
			#region FixedLine element styles

			Style scFixedLineStyle = new Style();
			this[ScStyles.FixedLine] = scFixedLineStyle;

			#endregion
			#region ScStyles.OuterPanel element styles

			Style scBasePanelStyle = new Style();
			this[ScStyles.OuterPanel] = scBasePanelStyle;

			#endregion
			#region PanelHeader element styles

			Style scPanelHeaderStyle = new Style();
			scPanelHeaderStyle.VerticalAlignment = Alignment.Near;
			scPanelHeaderStyle.HorizontalAlignment = Alignment.Stretch;

			this[ScStyles.PanelHeader] = scPanelHeaderStyle;

			#endregion
			#region PanelHeaderText element styles

			Style scPanelHeaderTextStyle = new Style();
			scPanelHeaderTextStyle.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			scPanelHeaderTextStyle.WordWrap = false;
			this[ScStyles.PanelHeaderText] = scPanelHeaderTextStyle;

			// Disabled is cloned after WordWrap and HotkeyPrefix are set, so it keeps them and
			// only swaps the text brush to gray.
			scPanelHeaderTextStyle.Disabled = scPanelHeaderTextStyle.Clone();
			scPanelHeaderTextStyle.Disabled.ForeBrush = grayTxtBrush;

			#endregion
			#region PanelHost element styles

			Style scPanelHostStyle = new Style();
			this[ScStyles.PanelHost] = scPanelHostStyle;

			#endregion
			#region ScStyles.PanelTextCell element styles

			Style scPanelTextCellStyle = new Style();
			scPanelTextCellStyle.VerticalAlignment = Alignment.Far;
			scPanelTextCellStyle.HorizontalAlignment = Alignment.Stretch;
			this[ScStyles.PanelTextCell] = scPanelTextCellStyle;

			#endregion
			#region ScStyles.CloseButtonCell element styles

			Style scCloseButtonCellStyle = new Style();
			scCloseButtonCellStyle.VerticalAlignment = Alignment.Far;
			this[ScStyles.CloseButtonCell] = scCloseButtonCellStyle;

			#endregion
			#region CloseButton element styles

			Style closeButtonStyle = new Style();
			closeButtonStyle.BackImageAlignment = ImageAlignment.MiddleCenter;
			closeButtonStyle.BackImageScaling = ImageScaling.None;
			this[ScStyles.CloseButton] = closeButtonStyle;

			// Hot and Pressed are cloned after the image alignment and scaling are set, so all
			// three states start out identical.
			closeButtonStyle.Hot = closeButtonStyle.Clone();
			closeButtonStyle.Pressed = closeButtonStyle.Clone();

			#endregion
			#region ScSplitter element styles

			Style scSplitterStyle = new Style();
			this[ScStyles.Splitter] = scSplitterStyle;

			scSplitterStyle.Disabled = scSplitterStyle.Clone();
			scSplitterStyle.Disabled.BackBrush = grayBkgBrush;

			#endregion
			#region ScStyles.ViewPanel element styles

			Style scViewPanelStyle = new Style();
			scViewPanelStyle.HorizontalAlignment = Alignment.Stretch;
			scViewPanelStyle.VerticalAlignment = Alignment.Stretch;
			this[ScStyles.ViewPanel] = scViewPanelStyle;

			#endregion
		}

		/// <summary>
		/// Casting the enum to int gives the array slot. A value outside the array's range throws
		/// IndexOutOfRangeException.
		/// </summary>
		internal Style this[ScStyles styleElement]
		{
			get
			{
				return _styles[(int)styleElement];
			}
			set
			{
				_styles[(int)styleElement] = value;
			}
		}

		protected override string ComponentType
		{
			get
			{
				return "C1SplitContainer";
			}
		}
	}
}
