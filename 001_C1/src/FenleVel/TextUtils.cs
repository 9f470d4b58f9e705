/*
 * Text-specific layout helpers for render fragments whose objects carry text. They decide whether
 * a fragment may break across pages by its own lines, resolve the auto properties (line direction,
 * tab positions, left indent) once per render object, measure auto sizes, draw, and pick
 * page-split positions. A split is a two-step exchange: FindVertSplitPosContent or
 * FindHorzSplitPosContent fills the ITextSplitParams, then SplitVertContent or SplitHorzContent
 * uses those counts to divide the characters between two fragments. Every measuring path builds a
 * fresh text object with BuildC1Text and disposes it through using.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using C1.FenleVel.Util;

namespace C1.FenleVel
{
	#region ** TextUtils
	/// <summary>
	/// Define text utilities.
	/// </summary>
	internal static class TextUtils
	{
		#region ** constants
		/// <summary>
		/// Tolerance in 96-DPI pixels for Draw. If the laid-out inner size and the target rectangle
		/// differ by more than this in either dimension, the text is remeasured to the rectangle.
		/// For example, measureW 200 with drawW 205 keeps the layout size, while drawW 210
		/// remeasures.
		/// </summary>
		private const int c_Delta = 6;
		#endregion

		#region ** object model
		/// <summary>
		/// Determines whether text fragment should be splitted vertically because of its content (lines).
		/// This property ignores current design state of the renderer.
		/// </summary>
		public static bool IsSplitVertByContent(RenderFragment rf)
		{
			// rf must implement IRenderTextFragment; otherwise the as-cast gives null and reading
			// Length throws.
			var rtf = rf as IRenderTextFragment;
			// True only when the fragment has characters, the effective angle (TextAngle combined
			// with VerticalText) is 0, and the height is auto or the vertical alignment is None or
			// Justify.
			return rtf.Length != 0 && C1TextBase.IsAngle_0(C1TextBase.GetRealTextAngle(rf.RenderObject.Style.GetTextAngle(rf), rtf.VerticalText))
				&& (rf.RenderObject.Height.IsAuto || rf.RenderObject.Style.GetTextAlignVert(rf) == AlignVertEnum.None || rf.RenderObject.Style.GetTextAlignVert(rf) == AlignVertEnum.Justify);
		}

		/// <summary>
		/// Determines whether text fragment should be splitted horizontally because of its content (lines).
		/// This property ignores current design state of the renderer.
		/// </summary>
		public static bool IsSplitHorzByContent(RenderFragment rf)
		{
			var rtf = rf as IRenderTextFragment;
			// Same test as IsSplitVertByContent, but for a 90-degree effective angle and an auto
			// width.
			return rtf.Length != 0 && C1TextBase.IsAngle_90(C1TextBase.GetRealTextAngle(rf.RenderObject.Style.GetTextAngle(rf), rtf.VerticalText))
				&& (rf.RenderObject.Width.IsAuto || rf.RenderObject.Style.GetTextAlignVert(rf) == AlignVertEnum.None || rf.RenderObject.Style.GetTextAlignVert(rf) == AlignVertEnum.Justify);
		}

		/// <summary>
		/// Check that all properties with 'auto' value are resolved.
		/// </summary>
		public static void CheckTextPropsResolved(RenderFragment rf)
		{
			// The resolved values are stored on the fragment, while the done-flags live on the
			// render object's ResolvedInfo. A later fragment of the same object therefore skips
			// resolution, which is why the split methods copy these values to the new fragment.
			var rtf = (IRenderTextFragment)rf;
			var ri = (ITextResolvedInfo)rf.RenderObject.ResolvedInfo;
			if (!ri.IsLinesDirectionResolved)
			{
				rtf.IsLinesVertical = ResolveLinesDirection(rf);
				ri.IsLinesDirectionResolved = true;
			}
			if (!ri.IsTabPositionsResolved)
			{
				rtf.TabPositions = ResolveTabPositions(rf);
				ri.IsTabPositionsResolved = true;
			}
			if (!ri.IsTextIndentResolved)
			{
				rtf.LeftIndent = ResolveLeftIndent(rf);
				ri.IsTextIndentResolved = true;
			}
		}
		#endregion

		#region ** object model
		/// <summary>
		/// Resolves the value of TextIndent property.
		/// </summary>
		/// <returns>The resolved value of TextIndent property.</returns>
		public static double ResolveLeftIndent(RenderFragment rf)
		{
			// The page area returned by CalcLength is not needed; only the length resolved against
			// the width reference is kept.
			PageAreaBase a; double res;
			rf.CalcLength(RefDim.Width, rf.RenderObject.Style.GetTextIndent(rf), true, out a, out res);
			return res;
		}

		/// <summary>
		/// Resolves the value of TabPosition property.
		/// </summary>
		/// <returns>The resolved value of TabPosition property.</returns>
		public static double[] ResolveTabPositions(RenderFragment rf)
		{
			var rtf = (IRenderTextFragment)rf;
			var rtobj = (IRenderTextObject)rf.RenderObject;
			// A missing tab list resolves to null, not to an empty array.
			if (rtobj.TabPositions == null)
				return null;
			double[] res = new double[rtobj.TabPositions.Count];
			PageAreaBase a;
			// Each tab position is resolved against the width and written straight into its array
			// slot through the out parameter.
			for (int i = 0; i < rtobj.TabPositions.Count; i++)
				rf.CalcLength(RefDim.Width, rtobj.TabPositions[i].Position.AsUnit, true, out a, out res[i]);
			return res;
		}

		/// <summary>
		/// Resolves TextAngle and LightOrientation properties.
		/// </summary>
		/// <param name="textAngle">Text angle.</param>
		/// <param name="verticalText">Vertical text.</param>
		/// <param name="autoWidth">Width is auto.</param>
		/// <param name="width">Width.</param>
		/// <param name="autoHeight">Height is auto.</param>
		/// <param name="height">Height.</param>
		/// <returns>Resolved value.</returns>
		public static bool ResolveLinesDirection(float textAngle, bool verticalText, bool autoWidth, double width, bool autoHeight, double height)
		{
			// Axis angles are settled without trigonometry, so the divisions at the end never meet
			// the 90 or 180 degree cases. Angles 0 and 180 give true; 90 and 270 give false.
			double ta = C1.FenleVel.Utils.NormalizeAngle(C1TextBase.GetRealTextAngle(textAngle, verticalText));
			if (C1TextBase.AngleFC.EQ(ta, 0) || C1TextBase.AngleFC.EQ(ta, 180))
				return true;
			if (C1TextBase.AngleFC.EQ(ta, 90) || C1TextBase.AngleFC.EQ(ta, 270))
				return false;

			double rad = ((double)ta) * Math.PI / 180;

			// With both sizes auto, the dominant axis of the slanted line decides. At 30 degrees
			// cos 0.866 beats sin 0.5, giving true; at 60 degrees the result is false.
			if (autoWidth & autoHeight)
				return (Math.Abs(Math.Cos(rad)) > Math.Abs(Math.Sin(rad)));
			// When exactly one dimension is fixed, the result depends only on which one it is.
			if (autoWidth && !autoHeight)
				return false;
			if (!autoWidth & autoHeight)
				return true;

			// With both sizes fixed, the line length that spans the width is compared with the
			// length that spans the height. Example: width 100, height 100 at 30 degrees gives
			// 115.5 against 200, so the result is true.
			return (Math.Abs(width / Math.Cos(rad)) < Math.Abs(height / Math.Sin(rad)));
		}

		/// <summary>
		/// Resolves TextAngle and LightOrientation properties.
		/// </summary>
		/// <returns>Resolved value.</returns>
		public static bool ResolveLinesDirection(RenderFragment rf)
		{
			bool autoWidth, autoHeight; double width, height;
			// A dimension already resolved in ResolvedInfo counts as fixed and uses its value.
			// Otherwise autoness comes from ActualWidth or ActualHeight, and the size is 0.
			if (rf.RenderObject.ResolvedInfo.HasDim(RefDim.Width))
			{
				autoWidth = false;
				width = rf.RenderObject.ResolvedInfo.Width;
			}
			else
			{
				autoWidth = rf.RenderObject.ActualWidth.IsAuto;
				width = 0;
			}
			if (rf.RenderObject.ResolvedInfo.HasDim(RefDim.Height))
			{
				autoHeight = false;
				height = rf.RenderObject.ResolvedInfo.Height;
			}
			else
			{
				autoHeight = rf.RenderObject.ActualHeight.IsAuto;
				height = 0;
			}
			var rtf = rf as IRenderTextFragment;
			return ResolveLinesDirection(rf.RenderObject.Style.GetTextAngle(rf), rtf.VerticalText, autoWidth, width, autoHeight, height);
		}
		#endregion

		#region ** get size

		/// <summary>
		/// Measures with the width fixed and the height free. When the text is not split by its
		/// lines, the DrawInner vertical values are folded into the fitted height.
		/// </summary>
		public static double GetContentAutoHeight(RenderFragment rf, double width)
		{
			var rtf = (IRenderTextFragment)rf;

			// An object without text measures as 0 and never builds a text object.
			if (((IRenderTextObject)rf.RenderObject).HasText)
			{
				// Auto properties must be resolved before BuildC1Text, because the built text
				// reads them from the fragment.
				CheckTextPropsResolved(rf);
				using (var text = rtf.BuildC1Text(false))
				{
					text.Measure(rf.Document, width, 0, false, true);
					double h = text.FittedHeight;
					if (!IsSplitVertByContent(rf))
					{
						h += rf.DrawInner.Top - rf.DrawInner.Bottom;
					}
					return h;
				}
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Counterpart of GetContentAutoHeight: the height is fixed, the width is free, and the
		/// DrawInner horizontal values are folded in when the text is not split horizontally by
		/// content.
		/// </summary>
		public static double GetContentAutoWidth(RenderFragment rf, double height)
		{
			var rtf = (IRenderTextFragment)rf;

			if (((IRenderTextObject)rf.RenderObject).HasText)
			{
				CheckTextPropsResolved(rf);
				using (var text = rtf.BuildC1Text(false))
				{
					text.Measure(rf.Document, 0, height, true, false);
					double w = text.FittedWidth;
					if (!IsSplitHorzByContent(rf))
					{
						w += rf.DrawInner.Left - rf.DrawInner.Right;
					}
					return w;
				}
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Measures with neither dimension constrained and overwrites both ref values, setting both
		/// to 0 when there is no text.
		/// </summary>
		public static void GetContentAutoSize(RenderFragment rf, ref double width, ref double height)
		{
			var rtf = (IRenderTextFragment)rf;

			if (((IRenderTextObject)rf.RenderObject).HasText)
			{
				CheckTextPropsResolved(rf);
				using (var text = rtf.BuildC1Text(false))
				{
					text.Measure(rf.Document, 0, 0, true, true);
					width = text.FittedWidth;
					height = text.FittedHeight;
					if (!IsSplitVertByContent(rf))
					{
						height += rf.DrawInner.Top - rf.DrawInner.Bottom;
					}
					if (!IsSplitHorzByContent(rf))
					{
						width += rf.DrawInner.Left - rf.DrawInner.Right;
					}
				}
			}
			else
			{
				width = 0;
				height = 0;
			}
		}
		#endregion

		#region ** draw
		/// <summary>
		/// The fragment's inner size, in document units at CreationDpi, and the draw rectangle, in
		/// device pixels, are both brought to a 96-DPI pixel scale and compared. Small differences
		/// keep the laid-out size, so line breaks match those chosen during layout. Larger ones
		/// measure against the rectangle converted back to document units.
		/// </summary>
		public static void Draw(RenderFragment rf, Graphics graphics, Rectangle clipRect, Rectangle drawRect, bool writeMetafileComments)
		{
			var rtf = (IRenderTextFragment)rf;

			//// draw inner text
			// avoid trimming text by clip region
			int measureW = C1.FenleVel.Utils.Round(C1.FenleVel.Utils.ConvertUnits(rf.InnerWidth - rf.DrawInner.Left - rf.DrawInner.Right, rf.Document.ResolvedUnit, UnitTypeEnum.Pixel, rf.Document.CreationDpi, 96));
			int measureH = C1.FenleVel.Utils.Round(C1.FenleVel.Utils.ConvertUnits(rf.InnerHeight - rf.DrawInner.Top - rf.DrawInner.Bottom, rf.Document.ResolvedUnit, UnitTypeEnum.Pixel, rf.Document.CreationDpi, 96));
			// Converts device pixels at graphics.DpiX to the same 96-DPI scale as measureW.
			int drawW = C1.FenleVel.Utils.Round(C1.FenleVel.Utils.ConvertUnits(drawRect.Width, UnitTypeEnum.Pixel, UnitTypeEnum.Pixel, graphics.DpiX, 96));
			int drawH = C1.FenleVel.Utils.Round(C1.FenleVel.Utils.ConvertUnits(drawRect.Height, UnitTypeEnum.Pixel, UnitTypeEnum.Pixel, graphics.DpiY, 96));
			double measureDisplayW;
			double measureDisplayH;
			if (Math.Abs(measureW - drawW) > c_Delta || Math.Abs(measureH - drawH) > c_Delta)
			{
				// measure using drawRect size
				measureDisplayW = C1.FenleVel.Utils.ConvertUnits(drawRect.Size.Width, UnitTypeEnum.Pixel, rf.Document.ResolvedUnit, graphics.DpiX, rf.Document.CreationDpi);
				measureDisplayH = C1.FenleVel.Utils.ConvertUnits(drawRect.Size.Height, UnitTypeEnum.Pixel, rf.Document.ResolvedUnit, graphics.DpiY, rf.Document.CreationDpi);
			}
			else
			{
				measureDisplayW = rf.InnerWidth - rf.DrawInner.Left - rf.DrawInner.Right;
				measureDisplayH = rf.InnerHeight - rf.DrawInner.Top - rf.DrawInner.Bottom;
			}
			using (var text = rtf.BuildC1Text(true))
			{
				// Both sizes are fixed here, unlike the auto-size measurements, so the text lays
				// out inside the chosen box.
				text.Measure(rf.Document, measureDisplayW, measureDisplayH, false, false);
				text.Draw(graphics, drawRect.X, drawRect.Y, clipRect, writeMetafileComments);
			}
		}

		/// <summary>
		/// Same algorithm as the Graphics overload, but it takes its DPI from the GdiDc and draws
		/// into it.
		/// </summary>
		public static void Draw(RenderFragment rf, C1.FenleVel.GraphicsUtils.GdiDc dc, Rectangle clipRect, Rectangle drawRect, bool writeMetafileComments)
		{
			var rtf = (IRenderTextFragment)rf;

			//// draw inner text
			// avoid trimming text by clip region
			int measureW = C1.FenleVel.Utils.Round(C1.FenleVel.Utils.ConvertUnits(rf.InnerWidth - rf.DrawInner.Left - rf.DrawInner.Right, rf.Document.ResolvedUnit, UnitTypeEnum.Pixel, rf.Document.CreationDpi, 96));
			int measureH = C1.FenleVel.Utils.Round(C1.FenleVel.Utils.ConvertUnits(rf.InnerHeight - rf.DrawInner.Top - rf.DrawInner.Bottom, rf.Document.ResolvedUnit, UnitTypeEnum.Pixel, rf.Document.CreationDpi, 96));
			int drawW = C1.FenleVel.Utils.Round(C1.FenleVel.Utils.ConvertUnits(drawRect.Width, UnitTypeEnum.Pixel, UnitTypeEnum.Pixel, dc.DpiX, 96));
			int drawH = C1.FenleVel.Utils.Round(C1.FenleVel.Utils.ConvertUnits(drawRect.Height, UnitTypeEnum.Pixel, UnitTypeEnum.Pixel, dc.DpiY, 96));
			double measureDisplayW;
			double measureDisplayH;
			if (Math.Abs(measureW - drawW) > c_Delta || Math.Abs(measureH - drawH) > c_Delta)
			{
				// measure using drawRect size
				measureDisplayW = C1.FenleVel.Utils.ConvertUnits(drawRect.Size.Width, UnitTypeEnum.Pixel, rf.Document.ResolvedUnit, dc.DpiX, rf.Document.CreationDpi);
				measureDisplayH = C1.FenleVel.Utils.ConvertUnits(drawRect.Size.Height, UnitTypeEnum.Pixel, rf.Document.ResolvedUnit, dc.DpiY, rf.Document.CreationDpi);
			}
			else
			{
				measureDisplayW = rf.InnerWidth - rf.DrawInner.Left - rf.DrawInner.Right;
				measureDisplayH = rf.InnerHeight - rf.DrawInner.Top - rf.DrawInner.Bottom;
			}
			using (var text = rtf.BuildC1Text(true))
			{
				text.Measure(rf.Document, measureDisplayW, measureDisplayH, false, false);
				text.Draw(dc, drawRect.X, drawRect.Y, clipRect, writeMetafileComments);
			}
		}
		#endregion

		#region ** vertical split when PageSplitHeight = auto
		/// <summary>
		/// Returns false when no acceptable split exists inside the available height. Otherwise it
		/// fills ITextSplitParams and may lower ContentRealSplitPos to a line boundary.
		/// </summary>
		public static bool FindVertSplitPosContent(RenderFragment rf, SplitParams p)
		{
			var rtf = (IRenderTextFragment)rf;
			var tsp = (ITextSplitParams)p;

			using (var text = rtf.BuildC1Text(false))
			{
				// measure text
				text.Measure(rf.Document, p.NonSplitDimensionContentSize, p.ContentRealSplitPos, false, false);

				// no line fits
				if (text.FittedLineCount == 0)
					return false;

				// check minimum
				int minOrphans = rf.RenderObject.Style.GetMinOrphanLines(rf);
				// A zero MinOrphanLines disables both the orphan check and the widow check.
				if (minOrphans != 0)
				{
					// at least minOrphans lines should fit
					if (text.FittedLineCount < minOrphans)
						return false;

					// not all lines fit
					if (text.Lines.Count - text.FittedLineCount < minOrphans)
					{
						// don't have enough lines on next page
						if (text.Lines.Count - minOrphans < minOrphans)
							return false;

						// adjust fragment size to be fitted by lines on this page
						var last = text.Lines[text.Lines.Count - minOrphans - 1];
						PointD pt1, pt2, pt3, pt4;
						text.GetLineCorners(text.Lines.Count - minOrphans - 1, out pt1, out pt2, out pt3, out pt4);
						// The split height becomes the Y of the third corner reported for the last
						// kept line.
						p.ContentRealSplitPos = pt3.Y;
						tsp.AllCharsFitted = false;
						// The fitted character count runs through the end of the last kept line.
						tsp.FittedCharCount = last.From + last.Length;
						tsp.IsNewParagraph = last.CrLf;

						return true;
					}
				}

				// prepare split parameters
				tsp.AllCharsFitted = text.AllCharsFitted;
				tsp.FittedCharCount = text.FittedCharCount;
				// When all characters fit, ContentRealSplitPos and IsNewParagraph are left as they
				// were.
				if (!tsp.AllCharsFitted)
				{
					// FittedLineCount is at least 1 here because of the early return, so the index
					// is valid.
					tsp.IsNewParagraph = text.Lines[text.FittedLineCount - 1].CrLf;
					p.ContentRealSplitPos = text.FittedHeight;
				}

				return true;
			}
		}
		#endregion

		#region ** horz split when PageSplitWidth = auto
		/// <summary>
		/// Horizontal counterpart of FindVertSplitPosContent. The split position is passed as the
		/// width, and the line's X coordinate and FittedWidth become the split point.
		/// </summary>
		public static bool FindHorzSplitPosContent(RenderFragment rf, SplitParams p)
		{
			var rtf = (IRenderTextFragment)rf;
			var tsp = (ITextSplitParams)p;

			using (var text = rtf.BuildC1Text(false))
			{
				// measure text
				text.Measure(rf.Document, p.ContentRealSplitPos, p.NonSplitDimensionContentSize, false, false);

				// no line fits
				if (text.FittedLineCount == 0)
					return false;

				// check minimum
				int minOrphans = rf.RenderObject.Style.GetMinOrphanLines(rf);
				if (minOrphans != 0)
				{
					// at least minOrphans lines should fit
					if (text.FittedLineCount < minOrphans)
						return false;

					// not all lines fit
					if (text.Lines.Count - text.FittedLineCount < minOrphans)
					{
						// don't have enough lines on next page
						if (text.Lines.Count - minOrphans < minOrphans)
							return false;

						// adjust fragment size to be fitted by lines on this page
						var last = text.Lines[text.Lines.Count - minOrphans - 1];
						PointD pt1, pt2, pt3, pt4;
						text.GetLineCorners(text.Lines.Count - minOrphans - 1, out pt1, out pt2, out pt3, out pt4);
						p.ContentRealSplitPos = pt3.X;
						tsp.AllCharsFitted = false;
						tsp.FittedCharCount = last.From + last.Length;
						tsp.IsNewParagraph = last.CrLf;

						return true;
					}
				}

				// prepare split parameters
				tsp.AllCharsFitted = text.AllCharsFitted;
				tsp.FittedCharCount = text.FittedCharCount;
				if (!tsp.AllCharsFitted)
				{
					tsp.IsNewParagraph = text.Lines[text.FittedLineCount - 1].CrLf;
					p.ContentRealSplitPos = text.FittedWidth;
				}

				return true;
			}
		}
		#endregion

		#region ** split methods
		/// <summary>
		/// The new fragment takes the resolved text properties, with an empty tab array normalized
		/// to null. When the text is not split by content, the base split runs and both fragments
		/// keep the same character range.
		/// </summary>
		public static void SplitHorzContent(RenderFragment thisFragment, RenderFragment newFragment, SplitParams p)
		{
			var rtf = (IRenderTextFragment)thisFragment;
			var ntf = (IRenderTextFragment)newFragment;

			// keep all documemt specific resolved properties
			if (rtf.TabPositions == null || rtf.TabPositions.Length == 0)
				ntf.TabPositions = null;
			else
				ntf.TabPositions = rtf.TabPositions;
			ntf.LeftIndent = rtf.LeftIndent;
			ntf.IsLinesVertical = rtf.IsLinesVertical;

			if (!IsSplitHorzByContent(thisFragment))
			{
				rtf.BaseSplitHorzContent(newFragment, p);
				ntf.FirstCharIndex = rtf.FirstCharIndex;
				ntf.Length = rtf.Length;
				return;
			}

			var tsp = (ITextSplitParams)p;
			ntf.FirstCharIndex = rtf.FirstCharIndex;
			// The new fragment covers the fitted characters from the old start, using -1 as its
			// length when everything fitted. This fragment advances past them, with a length of 0
			// if nothing remains or -1 otherwise. Example: start 0 with 120 fitted of more gives
			// the new fragment 0 and 120, and this fragment 120 and -1.
			ntf.Length = tsp.AllCharsFitted ? -1 : tsp.FittedCharCount;
			rtf.FirstCharIndex += tsp.FittedCharCount;
			rtf.Length = tsp.AllCharsFitted ? 0 : -1;
			rtf.IsNewParagraph = tsp.IsNewParagraph;
		}

		/// <summary>
		/// Vertical counterpart of SplitHorzContent: it copies the same resolved properties and
		/// uses the same character-range bookkeeping, chosen by IsSplitVertByContent.
		/// </summary>
		public static void SplitVertContent(RenderFragment thisFragment, RenderFragment newFragment, SplitParams p)
		{
			var rtf = (IRenderTextFragment)thisFragment;
			var ntf = (IRenderTextFragment)newFragment;

			// keep all documemt specific resolved properties
			if (rtf.TabPositions == null || rtf.TabPositions.Length == 0)
				ntf.TabPositions = null;
			else
				ntf.TabPositions = rtf.TabPositions;
			ntf.LeftIndent = rtf.LeftIndent;
			ntf.IsLinesVertical = rtf.IsLinesVertical;

			if (!IsSplitVertByContent(thisFragment))
			{
				rtf.BaseSplitVertContent(newFragment, p);
				ntf.FirstCharIndex = rtf.FirstCharIndex;
				ntf.Length = rtf.Length;
				return;
			}

			var tsp = (ITextSplitParams)p;
			ntf.FirstCharIndex = rtf.FirstCharIndex;
			ntf.Length = tsp.AllCharsFitted ? -1 : tsp.FittedCharCount;
			rtf.FirstCharIndex += tsp.FittedCharCount;
			rtf.Length = tsp.AllCharsFitted ? 0 : -1;
			rtf.IsNewParagraph = tsp.IsNewParagraph;
		}
		#endregion
	}
	#endregion
}
