using System.Globalization;

namespace C1.FenleVel.Util
{
	internal partial class C1UnicodeBreakInfo
	{
		/// <summary>
		/// Returns the line breaking class of a char. Chars of the complex-context scripts and
		/// unassigned chars are treated as alphabetic, so they never break inside a word.
		/// </summary>
		public static byte GetBreakClass(char c)
		{
			switch (c)
			{
				case '\r': return BC_CR;
				case '\n': return BC_LF;
				case '\u000B': case '\u000C': case '\u2028': case '\u2029': return BC_BK;
				case '\u0085': return BC_NL;
				case ' ': return BC_SP;
				case '\t': case '\u00AD': case '\u2010': case '\u2012': case '\u2013': case '|': return BC_BA;
				case '\u00A0': case '\u202F': case '\u2007': case '\u2011': case '\u0F0C': return BC_GL;
				case '\u2060': case '\uFEFF': return BC_WJ;
				case '\u200B': return BC_ZW;
				case '\u2014': return BC_B2;
				case '\u00B4': case '\u02C8': case '\u02CC': return BC_BB;
				case '-': return BC_HY;
				case '(': case '[': case '{': case '\u00A1': case '\u00BF': case '\u2018': case '\u201C':
				case '\u3008': case '\u300A': case '\u300C': case '\u300E': case '\u3010': case '\u3014':
				case '\uFF08': case '\uFF3B': case '\uFF5B':
					return BC_OP;
				case ')': case ']': case '}': case '\u2019': case '\u201D':
				case '\u3001': case '\u3002': case '\u3009': case '\u300B': case '\u300D': case '\u300F':
				case '\u3011': case '\u3015': case '\uFF09': case '\uFF0C': case '\uFF0E': case '\uFF3D': case '\uFF5D':
					return BC_CL;
				case '!': case '?': case '\uFF01': case '\uFF1F': return BC_EX;
				case ',': case '.': case ':': case ';': case '\u037E': case '\u0589': return BC_IS;
				case '/': return BC_SY;
				case '"': case '\'': case '\u00AB': case '\u00BB': return BC_QU;
				case '%': case '\u00A2': case '\u00B0': case '\u2030': case '\u2103': return BC_PO;
				case '$': case '+': case '\\': case '\u00A3': case '\u00A5': case '\u20AC': case '#': return BC_PR;
				case '\u2024': case '\u2025': case '\u2026': return BC_IN;
				case '\u3005': case '\u30FC': case '\u309D': case '\u309E': case '\u30FD': case '\u30FE': return BC_NS;
			}
			if (c >= '0' && c <= '9')
				return BC_NU;
			if (c >= '\uD800' && c <= '\uDFFF')
				return BC_SG;
			if ((c >= '\u1100' && c <= '\u115F') || (c >= '\uA960' && c <= '\uA97F'))
				return BC_JL;
			if (c >= '\uAC00' && c <= '\uD7A3')
				return (c - '\uAC00') % 28 == 0 ? BC_H2 : BC_H3;
			if ((c >= '\u2E80' && c <= '\u2FFF') || (c >= '\u3040' && c <= '\u30FF') || (c >= '\u3100' && c <= '\u9FFF') ||
				(c >= '\uF900' && c <= '\uFAFF') || (c >= '\uFF01' && c <= '\uFF60') || c == '\u3000')
				return BC_ID;
			switch (CharUnicodeInfo.GetUnicodeCategory(c))
			{
				case UnicodeCategory.NonSpacingMark:
				case UnicodeCategory.SpacingCombiningMark:
				case UnicodeCategory.EnclosingMark:
				case UnicodeCategory.Control:
				case UnicodeCategory.Format:
					return BC_CM;
				case UnicodeCategory.DecimalDigitNumber:
					return BC_NU;
				case UnicodeCategory.OpenPunctuation:
				case UnicodeCategory.InitialQuotePunctuation:
					return BC_OP;
				case UnicodeCategory.ClosePunctuation:
				case UnicodeCategory.FinalQuotePunctuation:
					return BC_CL;
				case UnicodeCategory.SpaceSeparator:
					return BC_BA;
				case UnicodeCategory.DashPunctuation:
					return BC_BA;
			}
			return BC_AL;
		}

		/// <summary>
		/// Tells whether a line may break between a char of class before and a char of class
		/// after. Indirect means the break is allowed only when spaces stand between the two.
		/// The pairs follow the main rules of the Unicode line breaking algorithm.
		/// </summary>
		public static C1BreakOpportunityEnum GetBreakOpportunity(byte before, byte after)
		{
			// Explicit breaks and spaces are handled by the line builder.
			if (before == BC_BK || before == BC_CR || before == BC_LF || before == BC_NL)
				return C1BreakOpportunityEnum.Direct;
			if (after == BC_BK || after == BC_CR || after == BC_LF || after == BC_NL || after == BC_SP)
				return C1BreakOpportunityEnum.Prohibited;
			if (before == BC_ZW)
				return C1BreakOpportunityEnum.Direct;
			if (after == BC_ZW || after == BC_CM || after == BC_SG || before == BC_SG)
				return C1BreakOpportunityEnum.Prohibited;
			if (before == BC_WJ || after == BC_WJ || before == BC_GL || after == BC_GL)
				return C1BreakOpportunityEnum.Prohibited;
			if (after == BC_CL || after == BC_EX || after == BC_IS || after == BC_SY)
				return C1BreakOpportunityEnum.Prohibited;
			if (before == BC_OP)
				return C1BreakOpportunityEnum.Prohibited;
			if (before == BC_QU || after == BC_QU)
				return C1BreakOpportunityEnum.Indirect;
			if (before == BC_CL && after == BC_NS)
				return C1BreakOpportunityEnum.Prohibited;
			if (before == BC_B2 && after == BC_B2)
				return C1BreakOpportunityEnum.Prohibited;
			if (before == BC_B2 || after == BC_B2 || after == BC_BB)
				return C1BreakOpportunityEnum.Direct;
			if (before == BC_BB || after == BC_BA || after == BC_HY || after == BC_NS)
				return C1BreakOpportunityEnum.Prohibited;
			if (after == BC_IN && (before == BC_AL || before == BC_ID || before == BC_IN || before == BC_NU))
				return C1BreakOpportunityEnum.Prohibited;
			if (IsIdeographic(before) || IsIdeographic(after))
			{
				// Ideographs and Hangul syllables break freely, except that postfixes stay with the
				// syllable before them and prefixes with the one after.
				if ((after == BC_PO && IsIdeographic(before)) || (before == BC_PR && IsIdeographic(after)))
					return C1BreakOpportunityEnum.Prohibited;
				if (IsInHangulSyllable(before, after))
					return C1BreakOpportunityEnum.Prohibited;
				return C1BreakOpportunityEnum.Direct;
			}
			if (before == BC_HY && after == BC_NU)
				return C1BreakOpportunityEnum.Prohibited;
			if (before == BC_BA || before == BC_HY || before == BC_CL || before == BC_EX || before == BC_IS || before == BC_SY)
			{
				// Numbers such as 1,000.50 or dates such as 12/31 are kept together.
				if ((before == BC_IS || before == BC_SY) && after == BC_NU)
					return C1BreakOpportunityEnum.Prohibited;
				if (before == BC_CL && (after == BC_PO || after == BC_PR))
					return C1BreakOpportunityEnum.Prohibited;
				return C1BreakOpportunityEnum.Direct;
			}
			// Letters, digits, prefixes and postfixes form words.
			return C1BreakOpportunityEnum.Indirect;
		}

		private static bool IsIdeographic(byte bc)
		{
			return bc == BC_ID || bc == BC_H2 || bc == BC_H3 || bc == BC_JL || bc == BC_JV || bc == BC_JT;
		}

		/// <summary>
		/// Jamo that build one Hangul syllable: a leading consonant before a vowel or a syllable,
		/// a vowel before a vowel or a trailing consonant, a trailing consonant after a syllable.
		/// </summary>
		private static bool IsInHangulSyllable(byte before, byte after)
		{
			if (before == BC_JL)
				return after == BC_JL || after == BC_JV || after == BC_H2 || after == BC_H3;
			if (before == BC_JV || before == BC_H2)
				return after == BC_JV || after == BC_JT;
			if (before == BC_JT || before == BC_H3)
				return after == BC_JT;
			return false;
		}
	}
}
