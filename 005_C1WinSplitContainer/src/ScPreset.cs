/*
 * Keeps a fixed table of color presets, one for each built-in VisualStyle, and maps between a
 * style and a C1SplitContainer's nine appearance values. The static constructor fills the table
 * once, in a set order. ApplyVisualStyle copies the matching preset onto the container.
 * IdentifyCurrentStyle goes the other way: it compares the container's current values with each
 * preset and returns the first exact match, or Custom when none matches. Both walk the same shared
 * list, so a preset that was just applied is found again as long as the container returns the
 * values it was given.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using C1.Framework;
using System.Windows.Forms;
using ToolTipGradient = C1.Win.SuperTooltip.BackgroundGradient;

namespace C1.Win.SplitContainer
{
	/// <summary>
	/// Instances are created only by the static constructor through the private constructor. Each
	/// one is a plain set of values read by the two static methods.
	/// </summary>
	internal class ScPreset
	{
		/// <summary>
		/// Filled once by the static constructor before either static method can run, and not
		/// changed afterwards. Order matters because both lookups stop at the first match.
		/// </summary>
		static List<ScPreset> _list;

		/// <summary>
		/// A style with no entry in the list, such as Custom, matches nothing and leaves the
		/// container unchanged.
		/// </summary>
		internal static void ApplyVisualStyle(C1SplitContainer sc, VisualStyle vs)
		{
			ScPreset vsp = null;

			// find visual style
			foreach (ScPreset sp in _list)
			{
				if (sp.VisualStyle == vs)
				{
					vsp = sp;
					break;
				}
			}

			// apply visual style
			if (vsp != null)
			{
				// At design time each value goes through its property descriptor instead of a
				// direct assignment, so the design host is notified of every property change.
				if (!sc.InDesignMode)
				{
					((Control)sc).BackColor = vsp.BackColor;
					((Control)sc).ForeColor = vsp.ForeColor;
					sc.ToolTipGradient = vsp.ToolTipGradient;
					sc.CollapsingAreaColor = vsp.CollapsingAreaColor;
					sc.CollapsingCueColor = vsp.CollapsingCueColor;
					sc.SplitterColor = vsp.SplitterColor;
					sc.FixedLineColor = vsp.FixedLineColor;
					sc.HeaderBackColor = vsp.HeaderBackColor;
					sc.HeaderForeColor = vsp.HeaderForeColor;
				}
				else
				{
					#region use property descriptor
					// Find looks each property up by its exact, case-sensitive name, so renaming a
					// property on C1SplitContainer means changing the string here as well.
					TypeDescriptor.GetProperties(sc).Find("BackColor", false).SetValue(sc, vsp.BackColor);
					TypeDescriptor.GetProperties(sc).Find("ForeColor", false).SetValue(sc, vsp.ForeColor);
					TypeDescriptor.GetProperties(sc).Find("ToolTipGradient", false).SetValue(sc, vsp.ToolTipGradient);
					TypeDescriptor.GetProperties(sc).Find("CollapsingAreaColor", false).SetValue(sc, vsp.CollapsingAreaColor);
					TypeDescriptor.GetProperties(sc).Find("CollapsingCueColor", false).SetValue(sc, vsp.CollapsingCueColor);
					TypeDescriptor.GetProperties(sc).Find("SplitterColor", false).SetValue(sc, vsp.SplitterColor);
					TypeDescriptor.GetProperties(sc).Find("FixedLineColor", false).SetValue(sc, vsp.FixedLineColor);
					TypeDescriptor.GetProperties(sc).Find("HeaderBackColor", false).SetValue(sc, vsp.HeaderBackColor);
					TypeDescriptor.GetProperties(sc).Find("HeaderForeColor", false).SetValue(sc, vsp.HeaderForeColor);
					#endregion
				}
			}
		}

		/// <summary>
		/// Returns Custom unless all nine values of some preset equal the container's. A single
		/// differing color makes that preset fail, even one with the same ARGB but a different
		/// named state.
		/// </summary>
		internal static VisualStyle IdentifyCurrentStyle(C1SplitContainer sc)
		{
			VisualStyle current = VisualStyle.Custom;

			foreach (ScPreset sp in _list)
			{
				// Any mismatch skips to the next preset. Color's operators compare the name and
				// known-color state as well as the ARGB value.
				if (sp.BackColor != ((Control)sc).BackColor ||
					sp.ForeColor != ((Control)sc).ForeColor ||
					sp.ToolTipGradient != sc.ToolTipGradient ||
					sp.CollapsingAreaColor != sc.CollapsingAreaColor ||
					sp.CollapsingCueColor != sc.CollapsingCueColor ||
					sp.SplitterColor != sc.SplitterColor ||
					sp.FixedLineColor != sc.FixedLineColor ||
					sp.HeaderBackColor != sc.HeaderBackColor ||
					sp.HeaderForeColor != sc.HeaderForeColor)
					continue;

				current = sp.VisualStyle;
				break;
			}

			return current;
		}

		/// <summary>
		/// Builds eight presets in this order: System, the three 2007 styles, the three 2010
		/// styles, then Windows7. If two presets ever held identical values, IdentifyCurrentStyle
		/// would report the earlier one.
		/// </summary>
		static ScPreset()
		{
			_list = new List<ScPreset>();

			#region System

			ScPreset spSystem = new ScPreset(VisualStyle.System);

			// The system colors are copied to plain ARGB colors at type init. The preset keeps the
			// value the system had then and compares by that value, not as a named system color.
			spSystem.BackColor = Color.FromArgb(SystemColors.Control.ToArgb());
			spSystem.ForeColor = Color.FromArgb(SystemColors.ControlText.ToArgb());
			spSystem.ToolTipGradient = ToolTipGradient.None;

			// System takes the theme's default colors rather than literals, so changing ScTheme's
			// defaults changes this preset too.
			spSystem.CollapsingAreaColor = ScTheme.CollapsingArea_DefaultColor;
			spSystem.CollapsingCueColor = ScTheme.CollapsingCue_DefaultColor;

			spSystem.FixedLineColor = ScTheme.FixedLine_DefaultColor;
			spSystem.SplitterColor = ScTheme.Splitter_DefaultColor;

			// Empty is stored and compared like any other color, so System is only identified when
			// the container's header colors are also Empty.
			spSystem.HeaderBackColor = Color.Empty;
			spSystem.HeaderForeColor = Color.Empty;

			//--add
			_list.Add(spSystem);

			#endregion
			#region Office2007Black

			ScPreset spOffice2007Black = new ScPreset(VisualStyle.Office2007Black);

			spOffice2007Black.BackColor = Color.FromArgb(255, 70, 70, 70);
			spOffice2007Black.ForeColor = Color.FromArgb(255, 0, 0, 0);
			spOffice2007Black.ToolTipGradient = ToolTipGradient.Vista;

			spOffice2007Black.CollapsingAreaColor = Color.DimGray;
			// Only System, Office2010Silver and Windows7 set a non-empty cue color; here it is
			// Empty.
			spOffice2007Black.CollapsingCueColor = Color.Empty;

			spOffice2007Black.FixedLineColor = Color.FromArgb(255, 197, 197, 197);
			// The splitter reuses the fixed line color in this preset and in all later Office and
			// Windows7 presets, so changing one literal changes both.
			spOffice2007Black.SplitterColor = spOffice2007Black.FixedLineColor;

			spOffice2007Black.HeaderBackColor = Color.Empty;
			// Office2007Black and Office2010Black are the only presets with a header fore color.
			// Every preset leaves HeaderBackColor Empty.
			spOffice2007Black.HeaderForeColor = Color.FromArgb(255, 255, 255, 255);

			//--add
			_list.Add(spOffice2007Black);

			#endregion
			#region Office2007Blue

			ScPreset spOffice2007Blue = new ScPreset(VisualStyle.Office2007Blue);

			spOffice2007Blue.BackColor = Color.FromArgb(255, 164, 195, 235);
			spOffice2007Blue.ForeColor = Color.FromArgb(255, 21, 66, 139);
			spOffice2007Blue.ToolTipGradient = ToolTipGradient.Blue;

			spOffice2007Blue.CollapsingAreaColor = Color.FromArgb(255, 221, 231, 238);
			spOffice2007Blue.CollapsingCueColor = Color.Empty;

			spOffice2007Blue.FixedLineColor = Color.FromArgb(255, 119, 147, 185);
			spOffice2007Blue.SplitterColor = spOffice2007Blue.FixedLineColor;

			spOffice2007Blue.HeaderBackColor = Color.Empty;
			spOffice2007Blue.HeaderForeColor = Color.Empty;

			//--add
			_list.Add(spOffice2007Blue);

			#endregion
			#region Office2007Silver

			ScPreset spOffice2007Silver = new ScPreset(VisualStyle.Office2007Silver);

			spOffice2007Silver.BackColor = Color.FromArgb(255, 170, 174, 181);
			spOffice2007Silver.ForeColor = Color.FromArgb(255, 76, 83, 92);
			spOffice2007Silver.ToolTipGradient = ToolTipGradient.Silver;

			spOffice2007Silver.CollapsingAreaColor = Color.FromArgb(255, 156, 161, 168);
			spOffice2007Silver.CollapsingCueColor = Color.Empty;

			spOffice2007Silver.FixedLineColor = Color.FromArgb(255, 235, 235, 235);
			spOffice2007Silver.SplitterColor = spOffice2007Silver.FixedLineColor;

			spOffice2007Silver.HeaderBackColor = Color.Empty;
			spOffice2007Silver.HeaderForeColor = Color.Empty;

			//--add
			_list.Add(spOffice2007Silver);

			#endregion
			#region Office2010Black

			ScPreset spOffice2010Black = new ScPreset(VisualStyle.Office2010Black);

			spOffice2010Black.BackColor = Color.FromArgb(255, 139, 139, 139);
			spOffice2010Black.ForeColor = Color.FromArgb(255, 0, 0, 0);
			spOffice2010Black.ToolTipGradient = ToolTipGradient.Vista;

			spOffice2010Black.CollapsingAreaColor = Color.FromArgb(255, 180, 180, 180);
			spOffice2010Black.CollapsingCueColor = Color.Empty;

			spOffice2010Black.FixedLineColor = Color.FromArgb(255, 82, 82, 82);
			spOffice2010Black.SplitterColor = spOffice2010Black.FixedLineColor;

			spOffice2010Black.HeaderBackColor = Color.Empty;
			spOffice2010Black.HeaderForeColor = Color.FromArgb(255, 226, 226, 226);

			//--add
			_list.Add(spOffice2010Black);

			#endregion
			#region Office2010Blue

			ScPreset spOffice2010Blue = new ScPreset(VisualStyle.Office2010Blue);

			spOffice2010Blue.BackColor = Color.FromArgb(255, 207, 221, 238);
			spOffice2010Blue.ForeColor = Color.FromArgb(255, 30, 57, 91);
			spOffice2010Blue.ToolTipGradient = ToolTipGradient.Blue;

			spOffice2010Blue.CollapsingAreaColor = Color.FromArgb(255, 240, 245, 250);
			spOffice2010Blue.CollapsingCueColor = Color.Empty;

			spOffice2010Blue.FixedLineColor = Color.FromArgb(255, 145, 166, 194);
			spOffice2010Blue.SplitterColor = spOffice2010Blue.FixedLineColor;

			spOffice2010Blue.HeaderBackColor = Color.Empty;
			spOffice2010Blue.HeaderForeColor = Color.Empty;

			//--add
			_list.Add(spOffice2010Blue);

			#endregion
			#region Office2010Silver

			ScPreset spOffice2010Silver = new ScPreset(VisualStyle.Office2010Silver);

			spOffice2010Silver.BackColor = Color.FromArgb(255, 233, 237, 241);
			spOffice2010Silver.ForeColor = Color.FromArgb(255, 59, 59, 59);
			spOffice2010Silver.ToolTipGradient = ToolTipGradient.Silver;

			spOffice2010Silver.CollapsingAreaColor = Color.FromArgb(255, 248, 251, 255);
			spOffice2010Silver.CollapsingCueColor = Color.FromArgb(255, 160, 164, 168);

			spOffice2010Silver.FixedLineColor = Color.FromArgb(255, 191, 195, 199);
			spOffice2010Silver.SplitterColor = spOffice2010Silver.FixedLineColor;

			spOffice2010Silver.HeaderBackColor = Color.Empty;
			spOffice2010Silver.HeaderForeColor = Color.Empty;

			//--add
			_list.Add(spOffice2010Silver);

			#endregion
			#region Windows7

			ScPreset spWindows7 = new ScPreset(VisualStyle.Windows7);

			spWindows7.BackColor = Color.FromArgb(255, 197, 207, 223);
			spWindows7.ForeColor = Color.FromArgb(255, 30, 57, 91);
			spWindows7.ToolTipGradient = ToolTipGradient.None;

			spWindows7.CollapsingAreaColor = Color.FromArgb(255, 225, 232, 237);
			spWindows7.CollapsingCueColor = Color.FromArgb(255, 119, 136, 153);

			spWindows7.FixedLineColor = Color.FromArgb(255, 138, 156, 184);
			spWindows7.SplitterColor = spWindows7.FixedLineColor;

			spWindows7.HeaderBackColor = Color.Empty;
			spWindows7.HeaderForeColor = Color.Empty;

			//--add
			_list.Add(spWindows7);

			#endregion
		}

		/// <summary>
		/// Private, so the static constructor is the only place presets are made. The style is
		/// fixed here and has no setter.
		/// </summary>
		ScPreset(VisualStyle vs)
		{
			_vs = vs;
		}

		private VisualStyle _vs;

		VisualStyle VisualStyle
		{
			get { return _vs; }
		}

		/// <summary>
		/// These nine values are exactly the ones ApplyVisualStyle writes and IdentifyCurrentStyle
		/// compares. Adding one means updating both methods and every preset.
		/// </summary>
		Color BackColor { get; set; }
		Color ForeColor { get; set; }

		ToolTipGradient ToolTipGradient { get; set; }

		Color CollapsingAreaColor { get; set; }
		Color CollapsingCueColor { get; set; }

		Color SplitterColor { get; set; }
		Color FixedLineColor { get; set; }

		Color HeaderBackColor { get; set; }
		Color HeaderForeColor { get; set; }
	}
}
