using System;
using System.Text;
using System.Drawing;

namespace C1.FenleVel.BarCode
{
	// this class implements UPC-E barcode
	internal class EncoderUpcE : EncoderUpcA
	{
		// constructor
		public EncoderUpcE(BarCodeRenderer owner) : base(owner)
		{
		}

// #region fields
		static readonly string[] Parity0 = new string[] {"eeeooo", "eeoeoo", "eeooeo", "eeoooe", "eoeeoo", "eooeeo", "eoooee", "eoeoeo", "eoeooe", "eooeoe"};
		/// <summary>
		/// Parity tables are indexed by the check digit; Parity0 is used for number system 0 and
		/// Parity1 for number system 1, and each entry gives the odd/even parity of the six encoded
		/// digits.
		/// </summary>
		static readonly string[] Parity1 = new string[] {"oooeee", "ooeoee", "ooeeoe", "ooeeeo", "oeooee", "oeeooe", "oeeeoo", "oeoeoe", "oeoeeo", "oeeoeo"};
// #endregion

// #region overrides
		protected override string GetPattern()
		{
			// there are two versions of UPC-E: UPC-E0 with number system 0 and UPC-E1 with number system 1
			// we're going to use that text for compact UPC (UPC-E0) version and use full size version
			// (UPC-E1) for the generation when text version can not be used
			string fullUpcA = StripOptionalControlDigit(Text);
			// string shouldn't be empty and must contain only digits, number system should be 0 or 1
			if (fullUpcA.Length != 11 || !EncoderBase.IsAllDigits(fullUpcA, 0, 11) || (fullUpcA[0] != '0' && fullUpcA[0] != '1'))
			{
				SetError(ErrorCode.CanNotEncode, 0);
				return null;
			}
			// parse text (and convert to UPC-E0 if possible)
			char numberSystem;
			string manufacturer, productCode;
			char checkDigit;
			// ParseText replaces fullUpcA with the six-digit compressed form, so the loop below
			// reads those six digits rather than the original UPC-A text.
			if (!ParseText(ref fullUpcA, out numberSystem, out manufacturer, out productCode, out checkDigit))
			{
				SetError(ErrorCode.CanNotEncode, 0);
				return null;
			}
			StringBuilder sb = new StringBuilder();
			// leading quiet zone
			sb.Append("sssssssss"); // 9 modules
			// guard bars
			sb.Append("nsn");
			// parity
			int index = checkDigit - '0';
			// The check digit is encoded only through the parity pattern of the six digits, not as
			// a symbol of its own.
			string parity = (numberSystem == '0') ? Parity0[index] : Parity1[index];
// #region product codes (6 digits each)
			for (int i = 0; i < 6; ++i)
				sb.Append(TranslatePattern(fullUpcA[i], parity[i]));
// #endregion
			// guard bars
			sb.Append("snsns"); // 6 modules
			// trailing quite zone
			sb.Append("n");
			// The full pattern is 9 + 3 + 42 + 6 + 1 + 9 modules, so the captions in DrawText line
			// up with these offsets.
			sb.Append("sssssssss"); // 9 modules
			return sb.ToString();
		}

		protected override void DrawText(Graphics g, Brush brush, float x, float y, SizeF size, string pattern)
		{
			// text should be already converted to UPC-E0
			string fullUpcA = StripOptionalControlDigit(Text);
			char numberSystem;
			string manufacturer, productCode;
			char checkDigit;
			// GetPattern has already rejected text that cannot be compressed, so the result is not
			// checked here and fullUpcA holds the six UPC-E digits.
			ParseText(ref fullUpcA, out numberSystem, out manufacturer, out productCode, out checkDigit);
			// number system (9 modules wide)
			float h = Font.GetHeight(g) / 2f;
			int dx = 0; // x-coord of specific symbology
			// The number system and check digit are drawn in the quiet zones at reduced height,
			// outside the bars.
			DrawText(g, brush, numberSystem.ToString(), dx, 9, x, y, size.Height - h, 0f);
			// manufacturer code (42 modules wide)
			dx += 9; // position of the initial guard bar
			dx += 3; // guard
			DrawText(g, brush, fullUpcA, dx, 42, x, y, size.Height, 8f);
			// product code (42 modules wide)
			dx += 42; // position of the next center guard bar
			dx += 6; // guard
			// check digit (9 modules wide
			DrawText(g, brush, checkDigit.ToString(), dx, 9, x, y, size.Height - h, 0f);
		}
// #endregion

// #region helpers
		// parse text
		// returns true if the text is parsed and we can represent it using compact (UPC-E) format
		// returns false if we shouldn't use zero-stripping version
		// Manufacturer code, product code and number system are initialized with appropriate values
		// if this method returns true
		bool ParseText(ref string text, out char numberSystem, out string manufacturer, out string productCode, out char checkDigit)
		{
			// initialize out params
			numberSystem = text[0];
			manufacturer = text.Substring(1, 5);
			productCode = text.Substring(6, 5);
			// A "0" is prefixed so the UPC-A digits are checked as a 12-digit string with a
			// leading zero.
			checkDigit = GetCheckDigit("0" + text);

			text = GetUpcE(manufacturer, productCode, checkDigit);
			return (text != null);
		}

		string GetUpcE(string manufacturer, string productCode, char checkDigit)
		{
			// The branch order matters: "000", "100" and "200" must be tested before the broader
			// "00" and "0" suffixes. For example, manufacturer 12000 with product 00345 gives "12"
			// + "345" + "0" = "123450".
			int pc = int.Parse(productCode);
			if (manufacturer.EndsWith("000") || manufacturer.EndsWith("100") || manufacturer.EndsWith("200"))
			{
				// A null result means the product code has too many significant digits to
				// compress, and the caller then reports CanNotEncode.
				if (pc > 999) return null;
				return manufacturer.Substring(0, 2) + productCode.Substring(2, 3) + manufacturer[2];
			}
			else if (manufacturer.EndsWith("00"))
			{
				if (pc > 99) return null;
				return manufacturer.Substring(0, 3) + productCode.Substring(3, 2) + "3";
			}
			else if (manufacturer.EndsWith("0"))
			{
				if (pc > 9) return null;
				return manufacturer.Substring(0, 4) + productCode.Substring(4, 1) + "4";
			}
			else
			{
				// With no trailing zeros in the manufacturer, the last digit of the product code
				// must be 5 through 9, because 0 through 4 are taken as the suffix markers of the
				// other forms.
				if (pc < 5 || pc > 9) return null;
				return manufacturer + productCode.Substring(4, 1);
			}
		}
// #endregion
	}
}
