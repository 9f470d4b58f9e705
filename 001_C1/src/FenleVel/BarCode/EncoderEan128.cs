/*
 * Converts EAN-128 input between a human-readable form, with each application identifier in
 * parentheses, and a barcode form, where the 'Ê' marker starts each field. The result goes to the
 * Encoder128 base. The static constructor builds a table of known identifiers once. Each entry
 * tells whether its field has a fixed total length. PrepareStrings picks a conversion from the
 * characters in the input, and GetHumanText and PrepareBarcode each run it, keep one of its two
 * outputs and return null when it fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace C1.FenleVel.BarCode
{
	internal class EncoderEan128 : Encoder128
	{
		/// <summary>
		/// Entry order matters: FindAIElement scans this list from the start and returns the first
		/// entry whose id begins the text.
		/// </summary>
		private static List<AIElement> s_KnownAI = new List<AIElement>();
		/// <summary>
		/// Length counts the id's own characters, so "01" with 16 is two id digits plus 14 data
		/// digits. Entries marked false keep Length 0, because a variable field takes the rest of
		/// the text.
		/// </summary>
		static EncoderEan128()
		{
			s_KnownAI.Add(new AIElement("8001", 18, true));
			s_KnownAI.Add(new AIElement("8002", 0, false));
			s_KnownAI.Add(new AIElement("8003", 0, false));
			s_KnownAI.Add(new AIElement("8004", 0, false));
			s_KnownAI.Add(new AIElement("8005", 10, true));
			s_KnownAI.Add(new AIElement("8100", 10, true));
			s_KnownAI.Add(new AIElement("8101", 14, true));
			s_KnownAI.Add(new AIElement("8102", 6, true));
			s_KnownAI.Add(new AIElement("240", 0, false));
			s_KnownAI.Add(new AIElement("250", 0, false));
			// Each call adds nine four-character ids, the prefix followed by one of the digits 0
			// to 8, e.g. "3100" through "3108", all fixed at 10 characters.
			AddKnownAI_Y("310", 10, true);
			AddKnownAI_Y("311", 10, true);
			AddKnownAI_Y("312", 10, true);
			AddKnownAI_Y("313", 10, true);
			AddKnownAI_Y("314", 10, true);
			AddKnownAI_Y("315", 10, true);
			AddKnownAI_Y("316", 10, true);
			AddKnownAI_Y("320", 10, true);
			AddKnownAI_Y("321", 10, true);
			AddKnownAI_Y("322", 10, true);
			AddKnownAI_Y("323", 10, true);
			AddKnownAI_Y("324", 10, true);
			AddKnownAI_Y("325", 10, true);
			AddKnownAI_Y("326", 10, true);
			AddKnownAI_Y("327", 10, true);
			AddKnownAI_Y("328", 10, true);
			AddKnownAI_Y("329", 10, true);
			AddKnownAI_Y("330", 10, true);
			AddKnownAI_Y("331", 10, true);
			AddKnownAI_Y("332", 10, true);
			AddKnownAI_Y("333", 10, true);
			AddKnownAI_Y("334", 10, true);
			AddKnownAI_Y("335", 10, true);
			AddKnownAI_Y("336", 10, true);
			AddKnownAI_Y("340", 10, true);
			AddKnownAI_Y("341", 10, true);
			AddKnownAI_Y("342", 10, true);
			AddKnownAI_Y("343", 10, true);
			AddKnownAI_Y("344", 10, true);
			AddKnownAI_Y("345", 10, true);
			AddKnownAI_Y("346", 10, true);
			AddKnownAI_Y("347", 10, true);
			AddKnownAI_Y("348", 10, true);
			AddKnownAI_Y("349", 10, true);
			AddKnownAI_Y("350", 10, true);
			AddKnownAI_Y("351", 10, true);
			AddKnownAI_Y("352", 10, true);
			AddKnownAI_Y("353", 10, true);
			AddKnownAI_Y("354", 10, true);
			AddKnownAI_Y("355", 10, true);
			AddKnownAI_Y("356", 10, true);
			AddKnownAI_Y("360", 10, true);
			AddKnownAI_Y("361", 10, true);
			AddKnownAI_Y("362", 10, true);
			AddKnownAI_Y("363", 10, true);
			AddKnownAI_Y("364", 10, true);
			AddKnownAI_Y("365", 10, true);
			AddKnownAI_Y("366", 10, true);
			AddKnownAI_Y("367", 10, true);
			AddKnownAI_Y("368", 10, true);
			AddKnownAI_Y("369", 10, true);
			s_KnownAI.Add(new AIElement("400", 0, false));
			s_KnownAI.Add(new AIElement("410", 16, true));
			s_KnownAI.Add(new AIElement("411", 16, true));
			s_KnownAI.Add(new AIElement("412", 16, true));
			s_KnownAI.Add(new AIElement("420", 0, false));
			s_KnownAI.Add(new AIElement("421", 0, false));
			s_KnownAI.Add(new AIElement("00", 20, true));
			s_KnownAI.Add(new AIElement("01", 16, true));
			s_KnownAI.Add(new AIElement("02", 16, true));
			s_KnownAI.Add(new AIElement("03", 16, true));
			s_KnownAI.Add(new AIElement("04", 18, true));
			s_KnownAI.Add(new AIElement("11", 8, true));
			s_KnownAI.Add(new AIElement("13", 8, true));
			s_KnownAI.Add(new AIElement("15", 8, true));
			s_KnownAI.Add(new AIElement("17", 8, true));
			s_KnownAI.Add(new AIElement("20", 4, true));
			s_KnownAI.Add(new AIElement("231", 4, true));
			s_KnownAI.Add(new AIElement("232", 5, true));
			s_KnownAI.Add(new AIElement("233", 6, true));
			s_KnownAI.Add(new AIElement("234", 7, true));
			s_KnownAI.Add(new AIElement("235", 8, true));
			s_KnownAI.Add(new AIElement("236", 9, true));
			s_KnownAI.Add(new AIElement("237", 10, true));
			s_KnownAI.Add(new AIElement("238", 11, true));
			s_KnownAI.Add(new AIElement("239", 12, true));
			s_KnownAI.Add(new AIElement("10", 0, false));
			s_KnownAI.Add(new AIElement("21", 8, true));
			s_KnownAI.Add(new AIElement("22", 0, false));
			s_KnownAI.Add(new AIElement("30", 0, false));
			s_KnownAI.Add(new AIElement("37", 0, false));
			s_KnownAI.Add(new AIElement("90", 0, false));
			s_KnownAI.Add(new AIElement("91", 0, false));
			s_KnownAI.Add(new AIElement("92", 0, false));
			s_KnownAI.Add(new AIElement("93", 0, false));
			s_KnownAI.Add(new AIElement("94", 0, false));
			s_KnownAI.Add(new AIElement("95", 0, false));
			s_KnownAI.Add(new AIElement("96", 0, false));
			s_KnownAI.Add(new AIElement("97", 0, false));
			s_KnownAI.Add(new AIElement("98", 0, false));
			s_KnownAI.Add(new AIElement("99", 0, false));
		}

		public EncoderEan128(BarCodeRenderer owner) : base(owner)
		{
		}

		private static void AddKnownAI_Y(string prefix, int length, bool predefined)
		{
			for (int i = 0; i < 9; i++)
			{
				string text = string.Format("{0}{1}", prefix, i);
				s_KnownAI.Add(new AIElement(text, length, predefined));
			}
		}

		/// <summary>
		/// Returns null when no known id begins s, which includes an empty s.
		/// </summary>
		private static AIElement FindAIElement(string s)
		{
			foreach (AIElement item in s_KnownAI)
			{
				if (s.StartsWith(item.Id))
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// Removes the parentheses and puts 'Ê' where each id starts, without checking the ids
		/// against the table or their lengths. The flag is true while inside a field's data.
		/// Example: "(01)123(10)AB" gives "Ê01123Ê10AB". Null comes back for input not starting
		/// with '(', for a '(' met inside an id, and for a second ')' before the next '('.
		/// </summary>
		private string HumanReadableToBarcode(string s)
		{
			if (s[0] != '(')
			{
				return null;
			}
			StringBuilder stringBuilder = new StringBuilder();
			// The '(' at index 0, already checked, becomes this first marker, so the loop starts
			// at 1.
			stringBuilder.Append('Ê');
			bool flag = false;
			for (int i = 1; i < s.Length; i++)
			{
				switch (s[i])
				{
				case '(':
					if (!flag)
					{
						return null;
					}
					flag = false;
					stringBuilder.Append('Ê');
					continue;
				case ')':
					if (flag)
					{
						return null;
					}
					flag = true;
					continue;
				}
				stringBuilder.Append(s[i]);
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Splits on both 'Ê' and 'f' and rebuilds each known part as "(id)data". Parts with no
		/// known id are copied as they are, and a leading marker leaves an empty first part that
		/// adds nothing. Example: "Ê0112345678901231Ê10ABC" gives "(01)12345678901231(10)ABC". A
		/// fixed part longer than its length is not split; all of it follows the id.
		/// </summary>
		private string BarcodeToHumanReadable(string s)
		{
			string[] array = s.Split(new char[2] { 'Ê', 'f' });
			StringBuilder stringBuilder = new StringBuilder();
			string[] array2 = array;
			foreach (string text in array2)
			{
				AIElement aIElement = FindAIElement(text);
				if (aIElement == null)
				{
					stringBuilder.Append(text);
					continue;
				}
				// A part shorter than the fixed length of its id is rejected with null,
				// making the whole conversion fail.
				if (aIElement.FixedLength && aIElement.Length > text.Length)
				{
					return null;
				}
				stringBuilder.Append(string.Format("({0}){1}", aIElement.Id, text.Substring(aIElement.Id.Length)));
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Peels fixed-length fields off the front of plain input until it meets a variable field,
		/// an unknown start or a too-short fixed field, each of which takes all remaining text and
		/// ends the loop. Example: "0112345678901231" followed by "10ABC" gives human
		/// "(01)12345678901231(10)ABC" and barcode "Ê0112345678901231Ê10ABC". Empty input yields
		/// two empty strings.
		/// </summary>
		private void PrepareUnformatted(string text, out string humanReadableText, out string barcodeText)
		{
			StringBuilder stringBuilder = new StringBuilder();
			StringBuilder stringBuilder2 = new StringBuilder();
			while (text.Length > 0)
			{
				AIElement aIElement = FindAIElement(text);
				if (aIElement == null)
				{
					stringBuilder.Append(text);
					stringBuilder2.Append('Ê');
					stringBuilder2.Append(text);
					break;
				}
				if (aIElement.FixedLength)
				{
					// A short fixed field is not an error here, unlike in BarcodeToHumanReadable;
					// it is kept with whatever data it has.
					if (aIElement.Length > text.Length)
					{
						stringBuilder.Append(string.Format("({0}){1}", aIElement.Id, text.Substring(aIElement.Id.Length)));
						stringBuilder2.Append('Ê');
						stringBuilder2.Append(text);
						break;
					}
					stringBuilder.Append(string.Format("({0}){1}", aIElement.Id, text.Substring(aIElement.Id.Length, aIElement.Length - aIElement.Id.Length)));
					stringBuilder2.Append('Ê');
					stringBuilder2.Append(text.Substring(0, aIElement.Length));
					// Only this branch continues, so the loop repeats only after a whole fixed
					// field has been consumed.
					text = text.Substring(aIElement.Length);
					continue;
				}
				stringBuilder.Append(string.Format("({0}){1}", aIElement.Id, text.Substring(aIElement.Id.Length)));
				stringBuilder2.Append('Ê');
				stringBuilder2.Append(text);
				break;
			}
			humanReadableText = stringBuilder.ToString();
			barcodeText = stringBuilder2.ToString();
		}

		/// <summary>
		/// Parentheses take precedence, so input holding both a parenthesis and 'Ê' is read as
		/// human-readable. Returns false when the chosen conversion gives null or an empty string.
		/// The unformatted path always returns true.
		/// </summary>
		private bool PrepareStrings(string text, out string humanReadableText, out string barcodeText)
		{
			if (text.IndexOfAny(new char[2] { '(', ')' }) != -1)
			{
				humanReadableText = text;
				barcodeText = HumanReadableToBarcode(text);
				return !string.IsNullOrEmpty(barcodeText);
			}
			if (text.IndexOfAny(new char[2] { '\u00ca', 'f' }) != -1)
			{
				barcodeText = text;
				humanReadableText = BarcodeToHumanReadable(text);
				return !string.IsNullOrEmpty(humanReadableText);
			}
			PrepareUnformatted(text, out humanReadableText, out barcodeText);
			return true;
		}

		protected internal override EncoderOptionsBase CreateOptions()
		{
			return new EncoderEan128Options();
		}

		/// <summary>
		/// Null signals text that could not be parsed. PrepareBarcode does the same for the barcode
		/// form, so each of the two parses the input on its own.
		/// </summary>
		protected override string GetHumanText(string text)
		{
			if (PrepareStrings(text, out var humanReadableText, out var _))
			{
				return humanReadableText;
			}
			return null;
		}

		protected override string PrepareBarcode(string text)
		{
			if (PrepareStrings(text, out var _, out var barcodeText))
			{
				return barcodeText;
			}
			return null;
		}

        /// <summary>
        /// The cast succeeds only while base.Options holds an EncoderEan128Options, the type
        /// CreateOptions returns.
        /// </summary>
        public EncoderEan128Options Options => (EncoderEan128Options)base.Options;

        /// <summary>
        /// One table entry. Id is matched as a prefix of the text. Length includes the id's
        /// characters and is used only when FixedLength is true.
        /// </summary>
        private class AIElement
		{
			public string Id;

			public int Length;

			public bool FixedLength;

			public AIElement(string id, int length, bool fixedLength)
			{
				Id = id;
				Length = length;
				FixedLength = fixedLength;
			}
		}
	}
}
