/*
 * Maps a string and a requested font to runs of font subsets, so that characters the requested
 * font lacks are drawn with a substitute. When asked to, it also records each run's characters as
 * glyphs of a DocumentFont in _documentFonts. FindFonts chooses between the older split-by-metrics
 * algorithm and the newer per-character one by an option; the newer one ranks predefined font
 * families by panose index and cuts the string with SplitString, merging neighbouring runs of the
 * same subset. The same partial class keeps generation bookkeeping: progress counters fed by
 * OnPutFragment and undone by OnReresolveRenderObject, warnings, page creation, numbering resets,
 * tag access, and unit and border conversions. AddPage relies on RebuildCurrentPageLayout, which
 * layers default, positional, render-object and user layouts.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml.Serialization;

using C1.FenleVel.Serialization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Scripting;
using C1.FenleVel.Localization;
using C1.Util;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents a document that can be previewed, printed or exported to an external format.
	/// </summary>
	public partial class TelviLor : IStyleOwner, IDocumentLocation
	{
		#region Old Variant of FindFonts

		/// <summary>
		/// Older substitution: SplitByMetrics cuts the string into pieces, and the loop treats
		/// even-indexed pieces as drawable by the requested font and odd-indexed ones as needing a
		/// substitute. One FontGlyphRange is returned per piece, without merging neighbours, so the
		/// range lengths add up to the string length.
		/// </summary>
		internal FontGlyphRange[] FindFontsOld(string s, string fontName,
			bool fontBold, bool fontItalic, bool updateDocumentFonts)
		{
			// Null is treated as empty, which gives a single zero-length range on the early-return
			// paths.
			if (s == null)
                s = string.Empty;

			// Correct font subset
			FontSubSet fss = FontSubSet.GetFontSubSet(fontName, fontBold, fontItalic);

			// Reuses the document font already registered under this name and style, so its glyph
			// set keeps growing across calls; a fresh one joins the collection only when
			// updateDocumentFonts is set and it has no Owner yet.
			DocumentFont df = _documentFonts.FindByName(fontName, fontBold, fontItalic);

			if (df == null)
				df = new DocumentFont(fontName, fontBold, fontItalic, fss);

			// When fonts are built or embedded, or the subset is font-specific, no substitution is
			// done and the whole string becomes one range in the requested subset.
			if (FontProcessingOptions.FontHandling == FontHandling.BuildDocumentFonts ||
				FontProcessingOptions.FontHandling == FontHandling.EmbedFonts || 
				fss.IsFontSpecific)
			{
				df.AddGlyphs(s);
				if (updateDocumentFonts && df.Owner == null)
					_documentFonts.Add(df);

				return new FontGlyphRange[] { new FontGlyphRange(s.Length, fss) };
			}

			string[] ss = SplitByMetrics(fss, s);

			// A single piece means the metrics found nothing to substitute.
			if (ss.Length == 1)
			{
				df.AddGlyphs(s);
				if (updateDocumentFonts && df.Owner == null)
					_documentFonts.Add(df);

				return new FontGlyphRange[] { new FontGlyphRange(s.Length, fss) };
			}

			List<FontGlyphRange> ranges = new List<FontGlyphRange>();
			for (int i = 0; i < ss.Length; i++)
			{
				// Example: pieces {"ab", "X", "cd"} give ranges (2, main), (1, substitute or
				// main), (2, main).
				if (i % 2 == 0)
				{
					df.AddGlyphs(ss[i]);
					if (updateDocumentFonts && df.Owner == null)
						_documentFonts.Add(df);

					ranges.Add(new FontGlyphRange(ss[i].Length, fss));
				}
				else
				{
					// An odd piece falls back to the requested subset when no valid alternative is
					// found.
					FontSubSet fssSubs = GetAlternativeFont(ss[i], fss);
					if (fssSubs != null && !fssSubs.IsInvalid)
					{
						DocumentFont dfSubs = _documentFonts.FindByFamilyName(
							fssSubs.FontFamilyName, fontBold, fontItalic);

						if (dfSubs == null)
						{
							// The substitute document font keeps the user's font name and style
							// but carries the substitute subset, and it is looked up by the
							// substitute's family name. Glyphs are added to it even when it is not
							// put into the collection.
							dfSubs = new DocumentFont(fontName,
								fontBold, fontItalic, fssSubs);

							if (updateDocumentFonts)
								_documentFonts.Add(dfSubs);
						}

						dfSubs.AddGlyphs(ss[i]);
						ranges.Add(new FontGlyphRange(ss[i].Length, fssSubs));
					}
					else
					{
						df.AddGlyphs(ss[i]);
						if (updateDocumentFonts && df.Owner == null)
							_documentFonts.Add(df);

						ranges.Add(new FontGlyphRange(ss[i].Length, fss));
					}
				}
			}

			return ranges.ToArray();
		}

		#endregion

		#region New Variant of FindFonts

		/// <summary>
		/// Returns the document font for the requested name and style that wraps this subset,
		/// creating and registering one if absent, so every result is in _documentFonts. With an
		/// invalid subset only name, bold and italic are compared. Otherwise the subset's file
		/// name, family name and core bold and italic flags must match too, so one requested font
		/// can own several document fonts, one per substitute.
		/// </summary>
		private DocumentFont FindOrAddDocumentFont(
			string originalUserSpecifiedFontName,
			bool originalUserSpecifiedFontBold,
			bool originalUserSpecifiedFontItalic,
			FontSubSet fss)
		{
			DocumentFont df;

			if (fss.IsInvalid)
				df = _documentFonts.FindByName(originalUserSpecifiedFontName, originalUserSpecifiedFontBold, originalUserSpecifiedFontItalic);
			else
			{
				df = null;
				foreach (DocumentFont item in _documentFonts)
				{
					if (item.FontName == originalUserSpecifiedFontName &&
						item.Bold == originalUserSpecifiedFontBold && item.Italic == originalUserSpecifiedFontItalic &&
						item.FontFileName == fss.FontFileName && item.FontFamilyName == fss.FontFamilyName &&
						item.CoreFontBold == fss.CoreFontBold && item.CoreFontItalic == fss.CoreFontItalic)
					{
						df = item;
						break;
					}
				}
			}

			if (df == null)
			{
				df = new DocumentFont(originalUserSpecifiedFontName, originalUserSpecifiedFontBold, originalUserSpecifiedFontItalic, fss);
				_documentFonts.Add(df);
			}

			return df;
		}

		/// <summary>
		/// Pairs a candidate substitute subset with its panose index against the main subset;
		/// FindFontsNew keeps only candidates whose index is zero or more.
		/// </summary>
		private class FontSubSetInfo
		{
			public FontSubSetInfo(FontSubSet fss, int panoseIndex)
			{
				_fss = fss;
				_panoseIndex = panoseIndex;
			}

			public FontSubSet FontSubSet
			{
				get { return _fss; }
			}

			public int PanoseIndex
			{
				get { return _panoseIndex; }
			}

			private FontSubSet _fss;
			private int _panoseIndex;
		}

		/// <summary>
		/// Sorts in ascending order, so a candidate with a lower panose index is tried first by
		/// FindFontSubSetInfo and SplitString.
		/// </summary>
		private static int CompareFontSubSetInfoByPanoseIndex(FontSubSetInfo v1, FontSubSetInfo v2)
		{
			return v1.PanoseIndex - v2.PanoseIndex;
		}

		/// <summary>
		/// Returns the first candidate, in list order, whose subset supports every character of s,
		/// or null when none does or the list is empty.
		/// </summary>
		private static FontSubSetInfo FindFontSubSetInfo(List<FontSubSetInfo> fonts, string s)
		{
			foreach (FontSubSetInfo item in fonts)
			{
				if (item.FontSubSet.IsSupportAllSymbols(s))
					return item;
			}

			return null;
		}

		/// <summary>
		/// Merges with the previous run when it uses the same subset object, so [(3, A)] plus (2,
		/// A) becomes [(5, A)] rather than two runs.
		/// </summary>
		private static void AddFontGlyphRange(List<FontGlyphRange> ranges, int length, FontSubSet fss)
		{
			if (ranges.Count > 0 && ranges[ranges.Count - 1].FontSubSet == fss)
				ranges[ranges.Count - 1] = new FontGlyphRange(ranges[ranges.Count - 1].Length + length, fss);
			else
				ranges.Add(new FontGlyphRange(length, fss));
		}	

		/// <summary>
		/// Walks the string once and cuts it into runs. A run in the main subset or in a candidate
		/// extends over the following control characters and over characters that the same subset
		/// supports. A character that no candidate supports becomes a one-character run in the
		/// fallback font if that font supports it, else in the main subset. Example, with main
		/// supporting a, b and c and only candidate F supporting X: "abXc" gives (2, main), (1, F),
		/// (1, main).
		/// </summary>
		private List<FontGlyphRange> SplitString(string s, string fontName, bool fontBold, bool fontItalic, FontSubSet fssMain, List<FontSubSetInfo> fonts, bool updateDocumentFonts)
		{
			List<FontGlyphRange> result = new List<FontGlyphRange>();
			int i = 0;
			while (i < s.Length)
			{
				if (fssMain.IsCharSupported(s[i]))
				{
					// j marks the run start; i moves past the first character, which is already
					// known to be supported.
					int j = i++;
					while (i < s.Length && (char.IsControl(s, i) || fssMain.IsCharSupported(s[i])))
						i++;
					AddFontGlyphRange(result, i - j, fssMain);
					if (updateDocumentFonts)
						FindOrAddDocumentFont(fontName, fontBold, fontItalic, fssMain).AddGlyphs(s.Substring(j, i - j));
					continue;
				}

				int start = i;

				FontSubSetInfo ss = null;
				// Candidates are scanned in panose order, so the closest supporting font wins for
				// this character.
				for (int k = 0; k < fonts.Count; k++)
				{
					if (fonts[k].FontSubSet.IsCharSupported(s[i]))
					{
						ss = fonts[k];
						break;
					}
				}

				if (ss == null)
				{
					FontSubSet fss = FontSubSet.GetFontSubSet(FontProcessingOptions.SubstitutionFallbackFontName, fontBold, fontItalic);
					if (!fss.IsInvalid && fss.IsCharSupported(s[i]))
						AddFontGlyphRange(result, 1, fss);
					else
						AddFontGlyphRange(result, 1, fssMain);

					i += 1;
				}
				else
				{
					i += 1;
					while (i < s.Length && (char.IsControl(s, i) || ss.FontSubSet.IsCharSupported(s[i])))
						i++;
					AddFontGlyphRange(result, i - start, ss.FontSubSet);
				}

				// After AddFontGlyphRange the last range always carries the subset just used, even
				// when merged, so it names the font for the characters from start to i.
				if (updateDocumentFonts)
					FindOrAddDocumentFont(fontName, fontBold, fontItalic, result[result.Count - 1].FontSubSet).AddGlyphs(s.Substring(start, i - start));
			}
			return result;
		}

		/// <summary>
		/// Newer substitution. After the early exits, one scan classifies the string, and the
		/// result is then either one range for the whole string or a split from SplitString.
		/// Right-to-left text is never split: it goes whole to a candidate that supports all its
		/// characters, else to the fallback font, else to the requested subset.
		/// </summary>
		internal IEnumerable<FontGlyphRange> FindFontsNew(string s, string fontName,
			bool fontBold, bool fontItalic, bool updateDocumentFonts)
		{
			if (s == null)
				s = string.Empty;

			// Main font subset
			FontSubSet fss = FontSubSet.GetFontSubSet(fontName, fontBold, fontItalic);

			// Building or embedding fonts, a font-specific subset, or an invalid one all keep the
			// requested subset for the whole string.
			if (FontProcessingOptions.FontHandling == FontHandling.BuildDocumentFonts ||
				FontProcessingOptions.FontHandling == FontHandling.EmbedFonts ||
				fss.IsFontSpecific || fss.IsInvalid)
			{
				if (updateDocumentFonts)
					FindOrAddDocumentFont(fontName, fontBold, fontItalic, fss).AddGlyphs(s);

				return new FontGlyphRange[] { new FontGlyphRange(s.Length, fss) };
			}
			
            // Flags set by the scan. useMainFontSubSet stays true only if the requested subset
            // supports every non-control character, and containsLetters means it supports at least
            // one letter or digit. containsRtlChars and containsLettersOrDigits look at letters
            // and digits regardless of support.
            bool useMainFontSubSet = true;
			bool containsLetters = false;
            bool containsRtlChars = false;
            bool containsLettersOrDigits = false;
            
            // The scan stops early once no flag can change: main support is lost and all three
            // other flags are set.
            for (int i = 0; i < s.Length && (useMainFontSubSet || !containsLetters || !containsRtlChars || !containsLettersOrDigits); i++)
			{
                if (!char.IsControl(s[i]))
				{
					if (fss.IsCharSupported(s[i]))
					{
                        if (char.IsLetterOrDigit(s[i]))
                            containsLetters = true;
					}
					else
						useMainFontSubSet = false;

					if (char.IsLetterOrDigit(s[i]))
					{
                        if (FontShaping.IsRightToLeft(s[i]))
                            containsRtlChars = true;

                        containsLettersOrDigits = true;
					}
                }
			}

            if (useMainFontSubSet)
            {
                if (updateDocumentFonts)
					FindOrAddDocumentFont(fontName, fontBold, fontItalic, fss).AddGlyphs(s);

				return new FontGlyphRange[] { new FontGlyphRange(s.Length, fss) };
			}

            // List of usable document font subsets
            List<FontSubSetInfo> fonts = new List<FontSubSetInfo>();

            // Must run before s_PredefinedFontFamilies is read. A candidate must offer the
            // requested bold and italic combination, give a valid subset and have a non-negative
            // panose index against the requested subset.
            InitPredefinedFonts();
            // Collect predefined font subsets that are close to the main font
            FontStyle style = FontStyle.Regular;
            if (fontBold)
                style |= FontStyle.Bold;
            if (fontItalic)
                style |= FontStyle.Italic;

            foreach (FontFamily ff in s_PredefinedFontFamilies)
            {
                if (ff.IsStyleAvailable(style))
                {
                    FontSubSet fssPredefined = FontSubSet.GetFontSubSet(ff.Name, fontBold, fontItalic);
                    if (!fssPredefined.IsInvalid)
                    {
                        int panoseIndex = fss.GetPanoseIndex(fssPredefined);
                        if (panoseIndex >= 0)
                            fonts.Add(new FontSubSetInfo(fssPredefined, panoseIndex));
                    }
                }
            }

            // Sort fonts by priority
            fonts.Sort(CompareFontSubSetInfoByPanoseIndex);

            if (containsRtlChars)
            {
                FontSubSetInfo ssi = FindFontSubSetInfo(fonts, s);
                if (ssi != null)
                {
                    if (updateDocumentFonts)
                        FindOrAddDocumentFont(fontName, fontBold, fontItalic, ssi.FontSubSet).AddGlyphs(s);

                    return new FontGlyphRange[] { new FontGlyphRange(s.Length, ssi.FontSubSet) };
                }

                FontSubSet fssBidiFallback = FontSubSet.GetFontSubSet(FontProcessingOptions.SubstitutionFallbackFontName, fontBold, fontItalic);
                if (!fssBidiFallback.IsInvalid && fssBidiFallback.IsSupportAllSymbols(s))
                {
                    if (updateDocumentFonts)
                        FindOrAddDocumentFont(fontName, fontBold, fontItalic, fssBidiFallback).AddGlyphs(s);

                    return new FontGlyphRange[] { new FontGlyphRange(s.Length, fssBidiFallback) };
                }

                if (updateDocumentFonts)
                    FindOrAddDocumentFont(fontName, fontBold, fontItalic, fss).AddGlyphs(s);

                return new FontGlyphRange[] { new FontGlyphRange(s.Length, fss) };
            }

            // When the requested font supports some letter or digit, or the string has no letters
            // or digits at all, the string is split with the requested subset as base so that its
            // supported parts stay in it.
            if (containsLetters || !containsLettersOrDigits)
                return SplitString(s, fontName, fontBold, fontItalic, fss, fonts, updateDocumentFonts);

            // Here the requested font supports none of the letters or digits present. A single
            // candidate covering everything is preferred; otherwise the candidate with the highest
            // GetCountMetrics becomes the base for splitting.
            if (fonts.Count > 0)
            {
                FontSubSetInfo ssi = FindFontSubSetInfo(fonts, s);
                if (ssi != null)
                {
                    if (updateDocumentFonts)
                        FindOrAddDocumentFont(fontName, fontBold, fontItalic, ssi.FontSubSet).AddGlyphs(s);

                    return new FontGlyphRange[] { new FontGlyphRange(s.Length, ssi.FontSubSet) };
                }

                // Choose the font subset that supports the most symbols
                FontSubSet fssBest = null;
                int maxCount = 0;
                foreach (FontSubSetInfo item in fonts)
                {
                    int count = item.FontSubSet.GetCountMetrics(s);
                    // The strict comparison keeps the earlier, lower-panose candidate on ties. If
                    // every count is zero, fssBest stays null and the fallback font is tried.
                    if (count > maxCount)
                    {
                        maxCount = count;
                        fssBest = item.FontSubSet;
                    }
                }

                if (fssBest != null)
                    return SplitString(s, fontName, fontBold, fontItalic, fssBest, fonts, updateDocumentFonts);
            }

            // Last resort: the fallback font if it covers the whole string, else the requested
            // subset, even though it lacks some characters.
            FontSubSet fssFallback = FontSubSet.GetFontSubSet(FontProcessingOptions.SubstitutionFallbackFontName, fontBold, fontItalic);
            if (!fssFallback.IsInvalid && fssFallback.IsSupportAllSymbols(s))
            {
                if (updateDocumentFonts)
                    FindOrAddDocumentFont(fontName, fontBold, fontItalic, fssFallback).AddGlyphs(s);

                return new FontGlyphRange[] { new FontGlyphRange(s.Length, fssFallback) };
            }

            if (updateDocumentFonts)
                FindOrAddDocumentFont(fontName, fontBold, fontItalic, fss).AddGlyphs(s);

            return new FontGlyphRange[] { new FontGlyphRange(s.Length, fss) };
        }

		/// <summary>
		/// Always updates document fonts. Only the bold and italic bits of fontStyle are passed on,
		/// and the returned ranges are discarded.
		/// </summary>
		internal void HandleFont(string s, string fontName, byte fontCharSet, FontStyle fontStyle)
		{
			FindFonts(s, fontName, (fontStyle & FontStyle.Bold) != 0, (fontStyle & FontStyle.Italic) != 0, true);
		}

		/// <summary>
		/// Both variants return ranges whose lengths add up to the string length.
		/// </summary>
		internal IEnumerable<FontGlyphRange> FindFonts(string s, string fontName,
			bool fontBold, bool fontItalic, bool updateDocumentFonts)
		{
			if (FontProcessingOptions.UseOldSubstitutionAlgorithm)
				return FindFontsOld(s, fontName, fontBold, fontItalic, updateDocumentFonts);

			return FindFontsNew(s, fontName, fontBold, fontItalic, updateDocumentFonts);
        }
		#endregion

		#region Private definitions

		/// <summary>
		/// Returns null when EditTags returns false; otherwise maps each tag name to its value.
		/// Dictionary.Add throws on a repeated name.
		/// </summary>
		internal Dictionary<string, object> GetParameters()
		{
			if (!EditTags())
				return null;

			Dictionary<string, object> parameters = new Dictionary<string, object>();
			foreach (Tag t in Tags)
			{
				parameters.Add(t.Name, t.Value);
			}
			return parameters;
		}

		/// <summary>
		/// Keys without a matching tag are skipped, and tags not named in the dictionary keep their
		/// values.
		/// </summary>
		internal void SetParameters(Dictionary<string, object> parameters)
		{
			foreach (string key in parameters.Keys)
			{
				Tag t = (Tag)Tags.FindByName(key);
				if (t != null)
				{
					t.Value = parameters[key];
				}
			}
		}

		/// <summary>
		/// Returns the border's share of an offset under the document's BordersMode, using the
		/// static overloads below.
		/// </summary>
		internal double GetBorder(double border)
		{
			return GetBorder(CompatibilityOptions.BordersMode, border);
		}

		internal double GetOffset(double spacing, double border, double padding)
		{
			return GetOffset(CompatibilityOptions.BordersMode, spacing, border, padding);
		}

		/// <summary>
		/// Converts from the resolved unit at CreationDpi to device pixels. Widths under
		/// c_MinVisibleBorderWidth drop to 0, any visible width under one pixel rises to 1, and
		/// larger widths are truncated, so 2.7 pixels draws as 2.
		/// </summary>
		internal int GetDrawBorderWidth(double value, float dpi)
		{
			double tmp = Utils.ConvertUnits(value, _resolvedUnit, UnitTypeEnum.Pixel, CreationDpi, dpi);
			return tmp < TelviLor.c_MinVisibleBorderWidth ? 0 : tmp < 1 ? 1 : (int)tmp;
		}

		/// <summary>
		/// Horizontal sides use dpiX and vertical sides use dpiY.
		/// </summary>
		internal OffsetsI GetDrawBorderWidth(OffsetsD value, float dpiX, float dpiY)
		{
			return new OffsetsI(
				GetDrawBorderWidth(value.Left, dpiX),
				GetDrawBorderWidth(value.Top, dpiY),
				GetDrawBorderWidth(value.Right, dpiX),
				GetDrawBorderWidth(value.Bottom, dpiY));
		}

		/// <summary>
		/// Returns defaultValue when the tag is missing, or when defaultValue is non-null and the
		/// tag value is null or not assignable to its type; for example, a default of 0 with a
		/// string tag value yields 0. With a null default the tag value is returned as is.
		/// </summary>
		internal object GetTagValue(string tagName, object defaultValue)
		{
			Tag t = this.Tags[tagName];
			if (t == null)
			{
				return defaultValue;
			}
			if (defaultValue != null && (t.Value == null || !defaultValue.GetType().IsAssignableFrom(t.Value.GetType())))
			{
				return defaultValue;
			}
			return t.Value;
		}        

		/// <summary>
		/// Creates the tag on first use, so a later GetTagValue finds it.
		/// </summary>
		internal void SetTagValue(string tagName, object tagValue)
		{
			Tag t = this.Tags[tagName];
			if (t == null)
			{
				t = new Tag(tagName, tagValue);
				this.Tags.Add(t);
			}
			else
			{
				t.Value = tagValue;
			}
		}

		/// <summary>
		/// Adds the number of fragments in rfc, and recursively in every child collection, to
		/// count; the caller must initialize count.
		/// </summary>
		internal void CalcFragments(RenderFragmentCollection rfc, ref int count)
		{
			count += rfc.Count;

			foreach (RenderFragment rf in rfc)
			{
				if (rf.HasChildren)
					CalcFragments(rf.Children, ref count);
			}
		}

		/// <summary>
		/// _progressPriorComplete starts at double.MinValue so that the first GenerateProgressEvent
		/// always reports.
		/// </summary>
		private void InitProgress(ProgressStageEnum progressStage, int progressMax)
		{
			_progressStage = progressStage;
			_progressCur = 0;
			_progressMax = progressMax;
			_progressPriorComplete = double.MinValue;
		}

		private void GenerateProgressEvent(RenderFragment rf)
		{
			GenerateProgressEvent(rf.RenderObject);
		}

		/// <summary>
		/// Cancellation is offered only for top-level render objects, those without a parent.
		/// </summary>
		private void GenerateProgressEvent(RenderObject ro)
		{
			GenerateProgressEvent(ro.Parent == null);
		}

		/// <summary>
		/// Reports only when completion has moved by more than c_ProgressStep since the last
		/// report, or when the current count equals the maximum. A false answer from
		/// OnLongOperation sets _cancel, which GeneratingStopped then reports.
		/// </summary>
		private void GenerateProgressEvent(bool canCancel)
		{
			double dblCur = GeneratingComplete;
			if (Math.Abs(dblCur - _progressPriorComplete) > c_ProgressStep || _progressMax == _progressCur)
			{
				_progressPriorComplete = dblCur;
				if (!OnLongOperation(dblCur, canCancel))
					_cancel = true;
			}
		}

		/// <summary>
		/// Keeps _progressMax as an estimate of all fragments to be put, and does nothing in
		/// start/end-doc mode. While an object's main fragment is not yet put, its expected count
		/// (existing fragments plus GetApproximateCountOfFragmentsToProcess) is tracked in
		/// _progressObjs, and the maximum moves by each change in that estimate. Putting the main
		/// fragment replaces the estimate with the real fragment count and stops tracking.
		/// </summary>
		internal void OnPutFragment(RenderFragment rf)
		{
			if (IsStartEndDocMode)
				return;

			int index = _progressObjs.IndexByRenderObject(rf.RenderObject);
			ProgressObjectInfo cpoi = index < 0 ? null : (ProgressObjectInfo)_progressObjs[index];

			if (rf.RenderObject.MainFragmentInt == rf)
			{
				if (cpoi == null)
				{
					// Example: an untracked object whose main fragment arrives with 3 fragments
					// raises the maximum by 2.
					_progressMax += rf.RenderObject.Fragments.Count - 1;
				}
				else
				{
					// Example: a tracked estimate of 5 with 4 actual fragments changes the maximum
					// by -1.
					_progressMax += rf.RenderObject.Fragments.Count - cpoi.LastFragmentCount;
					_progressObjs.RemoveAt(index);
				}
			}
			else
			{
				int fragmentCount = rf.RenderObject.Fragments.Count + rf.RenderObject.GetApproximateCountOfFragmentsToProcess();
				if (cpoi == null)
				{
					cpoi = new ProgressObjectInfo(rf.RenderObject, fragmentCount);
					_progressObjs.Add(cpoi);
					_progressMax += cpoi.LastFragmentCount - 1;
				}
				else
				{
					_progressMax += fragmentCount - cpoi.LastFragmentCount;
					cpoi.LastFragmentCount = fragmentCount;
				}
			}
			_progressCur++;
			GenerateProgressEvent(rf);
		}

		/// <summary>
		/// Undoes the progress of an object about to be laid out again, and of all its descendants.
		/// A top-level object counts only fragments still found on their page, while a nested one
		/// counts all of them. A tracked estimate, less one, is removed from the maximum; otherwise
		/// the counted fragments less one are removed, mirroring the minus one in OnPutFragment.
		/// </summary>
		internal void OnReresolveRenderObject(RenderObject ro)
		{
			if (IsStartEndDocMode)
				return;

			int fragmentCount = 0;
			if (ro.HasFragments)
			{
				if (ro.Parent != null)
				{
					fragmentCount = ro.Fragments.Count;
				}
				else
				{
					foreach (RenderFragment rf in ro.Fragments)
					{
						if (rf.Page != null && rf.Page.HasFragments && rf.Page.Fragments.IndexOf(rf) != -1)
							fragmentCount++;
					}
				}
			}
			_progressCur -= fragmentCount;
			int index = _progressObjs.IndexByRenderObject(ro);
			if (index >= 0)
			{
				ProgressObjectInfo cpoi = (ProgressObjectInfo)_progressObjs[index];
				_progressMax -= cpoi.LastFragmentCount - 1;
				_progressObjs.RemoveAt(index);
			}
			else
			{
				_progressMax -= fragmentCount - 1;
			}
			if (ro.HasChildren)
			{
				foreach (RenderObject child in ro.Children)
					OnReresolveRenderObject(child);
			}
			GenerateProgressEvent(ro);
		}

		/// <summary>
		/// Raises OnPageUpdated for every change, but OnPageChanged only while generating and never
		/// for the page added last, whose OnPageAdded is raised by AddPage only when the next page
		/// is added.
		/// </summary>
		internal void OnPageChangedInt(C1Page page)
		{
			OnPageUpdated(page);
			if (IsGenerating && page != _lastAddedPage)
				OnPageChanged(page);
		}

		/// <summary>
		/// Stores at most c_MaxWarningCount warnings; with ThrowExceptionOnError set, it throws
		/// even when the warning was not stored.
		/// </summary>
		internal void AddWarning(GenerateErrorEnum code, IDocumentLocation location, string description)
		{
			if (_warnings.Count < c_MaxWarningCount)
				_warnings.Add(new Warning(code, description, location));

			if (ThrowExceptionOnError)
			{
				throw new Exception(string.Format(Strings.TelviLor.Errors.SetErrorException, code, description, location));
			}
		}

		/// <summary>
		/// Closes the numbering section that started at _resetPageIndex and starts a new one at
		/// pageIndex. Pages of the old section get PageCountInt equal to the last number reached;
		/// for example, reset index 2 with PageCount 3 and new index 5 gives 3 + 5 - 2 - 1 = 5 for
		/// pages 2 to 4. The new number comes from pageNumberingChange applied to the page's
		/// current number.
		/// </summary>
		internal void ChangePageNumbering(int pageIndex, PageNumberingChange pageNumberingChange)
		{
			int pageCount = _pages[_resetPageIndex].PageCount + pageIndex - _resetPageIndex - 1;
			for (int x = _resetPageIndex; x < pageIndex; x++)
				_pages[x].PageCountInt = pageCount;
			_curPageNo = pageNumberingChange.GetPageNo(_pages[pageIndex].PageNoInt);
			_pages[pageIndex].PageNo = _curPageNo;
			_pages[pageIndex].PageCount = _curPageNo;
			_resetPageIndex = pageIndex;
		}

		/// <summary>
		/// Returns the existing page at (pageX, pageY), or inserts a new one at the sorted position
		/// that Find reports. Once MaxPages is reached it returns null and sets _maxPossiblePages,
		/// which stops generation. _currentPage is set only while the new page is being configured.
		/// </summary>
		internal C1Page AddPage(int pageX, int pageY)
		{
			int index;

			if (_pages.Find(pageX, pageY, out index))
				return _pages[index];

			if (MaxPages > 0 && _pages.Count >= MaxPages)
			{
				_maxPossiblePages = true;
				return null;
			}

			// OnPageAdded for the previous page is raised only now, once a following page starts.
			if (_lastAddedPage != null)
				OnPageAdded(_lastAddedPage);

			// The page number must advance before the layout is rebuilt, because the rebuild
			// chooses the first, even or odd layout from it.
			_curPageNo++;
			RebuildCurrentPageLayout();

			C1Page page = new C1Page(pageX, pageY, _currentPageLayout.PageSettings, _curPageNo, _curPageNo);
			_pages.Insert(index, page);
			_currentPage = page;

			// A layout returned by the handler has its header, footer, watermark and overlay
			// registered as additional objects and is mixed into the user layout, and the current
			// layout is then rebuilt with it.
			PageLayout pl = OnPageConfigure(page);
			if (pl != null)
			{
				AddAdditionalObject(pl.PageFooter);
				AddAdditionalObject(pl.PageHeader);
				AddAdditionalObject(pl.Watermark);
				AddAdditionalObject(pl.Overlay);

				_userPageLayout.MixWith(pl);
				RebuildCurrentPageLayout();
			}

			if (_pageConfigureScript != null && _pageConfigureScript.Length > 0)
				ScriptEngine.Execute(_pageConfigureScript, this);

			// Copies the page settings again after configuration and the script have run, so the
			// page reflects layout changes made after it was created.
			page.PageSettings.AssignFrom(_currentPageLayout.PageSettings);
			_lastAddedPage = page;
			page.Resolve();
			if (_docHandler != null) _docHandler.PageCount = Pages.Count;

			_currentPage = null;

			return page;
		}

		internal C1Page FindPageByXY(int pageX, int pageY)
		{
			return _pages.Find(pageX, pageY);
		}

		internal C1Page FindPageByPageNo(int pageNo)
		{
			return _pages.Find(pageNo);
		}

		internal void CheckGenerating()
		{
			if (!IsGenerating)
				throw new Exception(Strings.TelviLor.Errors.GenerationIsNotStarted);
		}

		internal void CheckNotGenerating()
		{
			if (IsGenerating)
				throw new Exception(Strings.TelviLor.Errors.GenerationAlreadyStarted);
		}

		internal void CheckCanRenderBlock()
		{
			CheckGenerating();
			if (!IsStartEndDocMode)
				throw new Exception(Strings.TelviLor.Errors.RenderBlock);
		}

		internal void CheckCanRenderDirect()
		{
			CheckGenerating();
			if (!IsStartEndDocMode)
				throw new Exception(Strings.TelviLor.Errors.RenderDirect);
		}

		internal void CheckStartEndDocMode()
		{
			if (!IsStartEndDocMode)
				throw new Exception(Strings.TelviLor.Errors.StartEndDocMode);
		}

		/// <summary>
		/// Reflowable is cleared before the check, so it stays false even when the exception is
		/// thrown.
		/// </summary>
		internal void CheckAllowNonReflowableDocs()
		{
			Reflowable = false;
			if (!AllowNonReflowableDocs)
				throw new Exception(Strings.TelviLor.Errors.NonReflowableDocsNotAllowed);
		}

		/// <summary>
		/// When Compare with the saved copy returns true, the layout is rebuilt in layers: Default;
		/// then FirstPage for page 1 if set, else LastPage while the last page is processed, else
		/// EvenPages or OddPages by number; then the render-object layout and the user layout.
		/// Finally the header or footer is dropped on the first or last page if disabled there.
		/// Otherwise only header, footer, watermark or overlay objects that differ from the saved
		/// copy are registered.
		/// </summary>
		internal void RebuildCurrentPageLayout()
		{
			if (_currentPageLayout.Compare(_savedCurrentPageLayout))
			{
				_currentPageLayout.AssignFrom(PageLayouts.Default, false, false);

				// Page 1 without a FirstPage layout falls through; if it is not the last page, 1 %
				// 2 is odd, so OddPages applies.
				if (_curPageNo == 1 && PageLayouts.FirstPage != null)
					_currentPageLayout.MixWith(PageLayouts.FirstPage);
				else if (_processLastPageLayout)
					_currentPageLayout.MixWith(PageLayouts.LastPage);
				else if (_curPageNo % 2 == 0)
					_currentPageLayout.MixWith(PageLayouts.EvenPages);
				else
					_currentPageLayout.MixWith(PageLayouts.OddPages);

				_currentPageLayout.MixWith(_renderObjectPageLayout);

				_currentPageLayout.MixWith(_userPageLayout);

				if (_curPageNo == 1)
				{
					if (!PageLayouts.PrintHeaderOnFirstPage)
						_currentPageLayout.PageHeader = null;
					if (!PageLayouts.PrintFooterOnFirstPage)
						_currentPageLayout.PageFooter = null;
				}
				else if (_processLastPageLayout)
				{
					if (!PageLayouts.PrintHeaderOnLastPage)
						_currentPageLayout.PageHeader = null;
					if (!PageLayouts.PrintFooterOnLastPage)
						_currentPageLayout.PageFooter = null;
				}

				// The saved copy lets the next call detect changes.
				_savedCurrentPageLayout.AssignFrom(_currentPageLayout, false, false);
			}
			else
			{
				if (_currentPageLayout.PageHeader != _savedCurrentPageLayout.PageHeader &&
					_currentPageLayout.PageHeader != null)
					AddAdditionalObject(_currentPageLayout.PageHeader);

				if (_currentPageLayout.PageFooter != _savedCurrentPageLayout.PageFooter
					&& _currentPageLayout.PageFooter != null)
					AddAdditionalObject(_currentPageLayout.PageFooter);

				if (_currentPageLayout.Watermark != _savedCurrentPageLayout.Watermark
					&& _currentPageLayout.Watermark != null)
					AddAdditionalObject(_currentPageLayout.Watermark);

				if (_currentPageLayout.Overlay != _savedCurrentPageLayout.Overlay
					&& _currentPageLayout.Overlay != null)
					AddAdditionalObject(_currentPageLayout.Overlay);
			}
		}

		/// <summary>
		/// Reverts the render-object layout to the copy stored under this key by
		/// MixWithRenderObjectPageLayout and forgets the key; unknown keys are ignored.
		/// </summary>
		internal void RestoreRenderObjectPageLayout(object pageLayoutKey)
		{
			if (!_renderObjectPageLayoutsStack.Contains(pageLayoutKey))
				return;

			_renderObjectPageLayout.AssignFrom((PageLayout) _renderObjectPageLayoutsStack[pageLayoutKey], false, false);
			_renderObjectPageLayoutsStack.Remove(pageLayoutKey);
		}

		/// <summary>
		/// With a key, a clone of the current render-object layout is stored first so that
		/// RestoreRenderObjectPageLayout can revert the mix; a null key makes the mix permanent.
		/// Storing again under an existing key overwrites the earlier copy.
		/// </summary>
		internal void MixWithRenderObjectPageLayout(PageLayout pageLayout, object pageLayoutKey)
		{
			if (pageLayoutKey != null)
				_renderObjectPageLayoutsStack[pageLayoutKey] = _renderObjectPageLayout.Clone(false);

			_renderObjectPageLayout.MixWith(pageLayout);
		}

		/// <summary>
		/// Converts a length to the resolved unit at the creation DPI. Document units are read in
		/// the default unit. Em, Ex and line spacing multiply by a metric of the font, so 2 Em with
		/// a metric of 12 gives 24, and they throw ArgumentException without a font. All other
		/// units convert directly.
		/// </summary>
		internal static double GetLengthAbsValue(LengthAbs length, Font font,
			UnitTypeEnum documentDefaultUnit,
			UnitTypeEnum documentResolvedUnit,
			float documentCreationDpi)
		{
			switch (length.Units)
			{
				case UnitTypeEnum.Document:
					return Utils.ConvertUnits(length.Value, documentDefaultUnit, documentResolvedUnit, documentCreationDpi, documentCreationDpi);
				case UnitTypeEnum.Em:
				case UnitTypeEnum.Ex:
				case UnitTypeEnum.LineSpacing:
					if (font == null)
						throw new ArgumentException(Strings.TelviLor.Errors.NoFont, "font");
					return length.Value * GraphicsUtils.GetFontMetric(documentResolvedUnit, documentCreationDpi, font, length.Units);
				default:
					return Utils.ConvertUnits(length.Value, length.Units, documentResolvedUnit, documentCreationDpi, documentCreationDpi);
			}
		}

		/// <summary>
		/// Resolves the style's font only for font-relative units and disposes the reference
		/// afterwards; a null style passes a null font, which fails for those units.
		/// </summary>
		internal static double GetLengthAbsValue(LengthAbs length, Style style, IScriptContext context,
			UnitTypeEnum documentDefaultUnit,
			UnitTypeEnum documentResolvedUnit,
			float documentCreationDpi)
		{
			if (style == null)
				return GetLengthAbsValue(length, null, documentDefaultUnit, documentResolvedUnit, documentCreationDpi);
			switch (length.Units)
			{
				case UnitTypeEnum.Em:
				case UnitTypeEnum.Ex:
				case UnitTypeEnum.LineSpacing:
					using (Style.FontRef fontRef = style.GetFont(context))
						return GetLengthAbsValue(length, fontRef, documentDefaultUnit, documentResolvedUnit, documentCreationDpi);
				default:
					return GetLengthAbsValue(length, null, documentDefaultUnit, documentResolvedUnit, documentCreationDpi);
			}
		}

		/// <summary>
		/// Example in C1Report mode: spacing 1, border 2 and padding 3 give 1 + 1 + 3 = 5.
		/// </summary>
		internal static double GetOffset(BordersModeEnum bordersMode, double spacing, double border, double padding)
		{
			return spacing + GetBorder(bordersMode, border) + padding;
		}

		/// <summary>
		/// C1Report counts half the border, Rdl counts none, and any other mode counts the full
		/// width.
		/// </summary>
		internal static double GetBorder(BordersModeEnum bordersMode, double border)
		{
			switch (bordersMode)
			{
				case BordersModeEnum.C1Report:
					return border / 2;
				case BordersModeEnum.Rdl:
					return 0;
				default:
					return border;
			}
		}

		#region Internal properties

		internal DocumentHeader Header
		{
			get { return _header; }
		}

		internal DocumentFooter Footer
		{
			get { return _footer; }
		}

		internal DocumentOverlay Overlay
		{
			get { return _overlay; }
		}

		internal DocumentWatermark WaterMark
		{
			get { return _waterMark; }
		}

		internal Utils.FC FC
		{
			get { return _fc; }
		}

		/// <summary>
		/// Scales the comparison precision of _fc by 1000.
		/// </summary>
		internal double MinResolvedUnit
		{
			get { return _fc.ComparePrecision * 1000; }
		}

		internal int ProgressMax
		{
			get { return _progressMax; }
			set { _progressMax = value; }
		}

		[
		XmlElement("AdditionalObjects"),
		C1CollectionSerialization(false, true),
		C1TypeSerialization(C1TypeSerializationEnum.None)
		]
		internal ArrayList AdditionalObjects
		{
			// Created on first access, so the getter never returns null.
			get
			{
				if (_additionalObjects == null) _additionalObjects = new ArrayList();
				return _additionalObjects;
			}
		}

		internal double PrinterPaperWidth
		{
			get { return _printerPaperWidth; }
		}

		internal double PrinterPaperHeight
		{
			get { return _printerPaperHeight; }
		}

		/// <summary>
		/// True once AddPage hits the page limit or a progress callback asks to cancel.
		/// </summary>
		internal bool GeneratingStopped
		{
			get { return _maxPossiblePages || _cancel; }
		}

		internal ScriptEngineBase ScriptEngine
		{
			get { return _scriptEngine; }
		}

		internal DocHandlerBase DocHandler
		{
			get { return _docHandler; }
			set { _docHandler = value; }
		}

        internal static bool IsUserInteractive
        {
            get { return s_isUserInteractive; }
        }

		#endregion

		#endregion

		#region  Public definitions

		/// <summary>
		/// Clears information about generated pages.
		/// </summary>
		public void ClearGeneratedPages()
		{
			ClearGeneratedInfo(true, true);
		}

		/// <summary>
		/// Converts a value from the internal unit to the specified unit.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <param name="destType">The measure that is the destination for the conversion.</param>
		/// <param name="destDpi">The DPI for the destination.</param>
		public double FromRU(double value, UnitTypeEnum destType, float destDpi)
		{
			// The source is always the resolved unit at CreationDpi, while the destination DPI is
			// chosen by the caller.
			return Utils.ConvertUnits(value, _resolvedUnit, destType, CreationDpi, destDpi);
		}
		#endregion
	}
}
