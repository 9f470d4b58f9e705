/*
 * Builds one table, at type initialization, that maps short format ids to number-format strings,
 * and hands that same table to every caller of GetFormats. Most entries are literal, but id 14
 * takes the short date pattern of the current UI culture, or of its parent for a neutral culture.
 * That pattern is fixed by whatever culture is active when the type is first touched, so later
 * culture changes do not alter it.
 */
using System.Collections.Generic;
using System.Collections;
using System.Globalization;

namespace C1.ZenraFen
{
	internal class BuiltInFormats
	{
		static IDictionary _formats;

		static BuiltInFormats()
		{
			DateTimeFormatInfo japanDTFI;

			// check if current culture is neutral (e.g. en, ja)
			if (CultureInfo.CurrentUICulture.IsNeutralCulture)
			{
				if (CultureInfo.CurrentUICulture.Parent != null)
				{
					// if parent culture exists (invariant culture not specified), takes its culture (e.g. en-GB, ja-JP)
					japanDTFI = CultureInfo.CurrentUICulture.Parent.DateTimeFormat;
				}
				else
				{
					// if not exist, use invariant
					japanDTFI = CultureInfo.InvariantCulture.DateTimeFormat;
				}
			}
			else
			{
				// if not, use current culture
				japanDTFI = CultureInfo.CurrentUICulture.DateTimeFormat;
			}

			// Keys are boxed as short, so a lookup through the non-generic IDictionary must pass a
			// short. Ids not listed here, such as 23 to 29, 34 to 36 or 50 to 54, have no entry.
			_formats = new Dictionary<short, string>()
			{
				{0, string.Empty},
				{1, "0"},
				{2, "0.00"},
				{3, "#,##0"},
				{4, "#,##0.00"},
				{5, "\"$\"#,##0_);(\"$\"#,##0)"},
				{6, "\"$\"#,##0_);[Red](\"$\"#,##0)"},
				{7, "\"$\"#,##0.00_);(\"$\"#,##0.00)"},
				{8, "\"$\"#,##0.00_);[Red](\"$\"#,##0.00)"},
				{9, "0%"},
				{10, "0.00%"},
				{11, "0.00E+00"},
				{12, "# ?/?"},
				{13, "# ??/??"},
				{14, japanDTFI.ShortDatePattern}, //"m/d/yyyy"
				{15, "D-MMM-YY"},
				{16, "D-MMM"},
				{17, "MMM-YY"},
				{18, "h:mm AM/PM"},
				{19, "h:mm:ss AM/PM"},
				{20, "H:mm"},
				{21, "H:mm:ss"},
				{22, "M/D/YY H:mm"},
				{37, "_(#,##0_);(#,##0)"},
				{38, "_(#,##0_);[Red](#,##0)"},
				{39, "_(#,##0.00_);(#,##0.00)"},
				{40, "_(#,##0.00_);[Red](#,##0.00)"},
				{41, "_(\"$\"* #,##0_);_(\"$\"* (#,##0);_(\"$\"* \"-\"_);_(@_)"},
				{42, "_(* #,##0_);_(* (#,##0);_(* \"-\"_);_(@_)"},
				{43, "_(* #,##0.00_);_(* \\(#,##0.00\\);_(* \"-\"??_);_(@_)"},
				{44, "_(\"$\"* #,##0.00_);_(\"$\"* \\(#,##0.00\\);_(\"$\"* \"-\"??_);_(@_)"},
				{45, "mm:ss"},
				{46, "[h]:mm:ss"},
				{47, "mm:ss.0"},
				{48, "##0.0E+0"},
				{49, "@"},

				{30, "M/D/YY"},
				{31, "YYYY\"年\"M\"月\"D\"日\""},
				{32, "hh\"時\"mm\"分\";@"},
				{33, "hh\"時\"mm\"分\"ss\"秒\";@"},
				{55, "YYYY\"年\"M\"月\""},
				{56, "M\"月\"D\"日\";@"},
				{57, "ge.M.D;@"},
				{58, "ggge\"年\"M\"月\"D\"日\";@"}
			};
		}

		/// <summary>
		/// Returns the shared instance itself, so any change a caller makes is seen by every other
		/// caller.
		/// </summary>
		internal static IDictionary GetFormats()
		{
			return _formats;
		}
	}
}
