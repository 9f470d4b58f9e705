/*
 * Finds up to maxCount start indexes of one string inside another within a limited range,
 * searching forward or backward, with options to ignore case and to keep only whole-word hits.
 */
using System;
using System.Collections.Generic;

namespace C1.Win.FenleVel
{
	internal class TextSearchUtil
	{
		public static int[] FindTextInstances(string what, string where, int fromIdx, int length, int maxCount, bool forward, bool matchCase, bool word)
		{			
			List<int> res = new List<int>();
			if (!matchCase)
			{
				// Both strings are lowered, so the returned indexes point into the lowered text.
				what = what.ToLower();
				where = where.ToLower();
			}
			// Int32.MaxValue means the search may run to the end of the text.
			if (length == Int32.MaxValue)
				length = where.Length;
			if (forward)
			{
				int toIdx = Math.Min(where.Length, fromIdx + length);
				int idx = fromIdx;
				// Each match counts against maxCount, even one that is rejected as not a whole
				// word.
				for (int i = 0; i < maxCount; ++i)
				{
					int newIdx = where.IndexOf(what, idx, toIdx - idx);
					if (newIdx < 0)
						break;

					if (!word || IsWholeWord(what, where, newIdx))
						res.Add(newIdx);
						
					// The next search starts after this match, so overlapping matches are skipped.
					idx = newIdx + what.Length;
				}
			}
			else
			{
				// E.g. fromIdx 10, length 4: toIdx 6, so matches may start at 7 through 10.
				int toIdx = Math.Max(-1, fromIdx - length);
				for (int i = fromIdx, c = 0; c < maxCount && i >= 0; ++c)
				{
					int newIdx = where.LastIndexOf(what, i, i - toIdx);
					if (newIdx < 0)
						break;

					if (!word || IsWholeWord(what, where, newIdx))
						res.Add(newIdx);
					
					i = newIdx - 1;
				}
			}
			return res.ToArray();
		}

		public static bool IsWholeWord(string word, string text, int idx)
		{
			if (idx > 0)
			{
				if (Char.IsLetterOrDigit(text, idx - 1))
					return false;
			}
			
			// A word's edges count as boundaries at either end of the text or next to a character
			// that is not a letter or digit.
			if (idx + word.Length < text.Length)
			{
				if (Char.IsLetterOrDigit(text, idx + word.Length))
					return false;
			}
			
			return true;
		}
	}
}
