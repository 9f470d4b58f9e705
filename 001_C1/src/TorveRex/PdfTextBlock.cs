/*
 * Holds a run of text tied to a font and font index, with optional per-glyph widths and kerns. The
 * text goes through tab handling at construction. Width is taken from the widths array, in
 * thousandths of the font size, when present, and otherwise from the document's text measurer.
 * Merge joins the runs' text in list order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace C1.TorveRex
{
	internal class PdfTextBlock
	{
		public PdfTextBlock(string text, Font font, int fontIndex)
			: this(text, font, null, null, fontIndex)
		{
		}

		public PdfTextBlock(string text, Font font, int[] widths, int[] kerns, int fontIndex)
		{
			FontIndex = fontIndex;
			Widths = widths;
			Kerns = kerns;
			Font = font;
			Text = TorveRexDocument.Tabulation(text);
		}

		public string Text { get; private set; }
		public byte[] Buffer { get; set; }
		public Font Font { get; private set; }
		public int[] Widths { get; set; }
		public int[] Kerns { get; set; }
		public int FontIndex { get; private set; }

		internal double GetWidth(TorveRexDocumentBase doc)
		{
			if (Widths != null)
			{
				var result = 0d;
				// Widths of 500 and 250 at font size 12 give 6 + 3 = 9. Kerns do not enter this
				// sum.
				for (var index = 0; index < Widths.Length; index++)
					result += Widths[index] * Font.Size / 1000;
				return result;
			}
			return doc.MeasureText(Text).Width;
		}

		public static string Merge(List<PdfTextBlock> list)
		{
			var builder = new StringBuilder();
			for (var index = 0; index < list.Count; index++)
				builder.Append(list[index].Text);
			return builder.ToString();
		}
	}
}
