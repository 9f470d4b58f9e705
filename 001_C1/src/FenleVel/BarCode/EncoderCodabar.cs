/*
 * Builds the pattern string for a Codabar style symbol from the owner's text. GetPattern
 * upper-cases the text and adds 'A' as start and 'D' as stop when the text does not already begin
 * or end with one of A to D. It then looks up each character through RetrievePattern and appends
 * the result, and the first unsupported character stops encoding with CanNotEncode. Each lookup
 * returns an n/w string already passed through the inherited TranslatePattern_nw.
 */
using System;
using System.Text;

namespace C1.FenleVel.BarCode
{
    internal class EncoderCodabar : BarWideEncoderBase
    {
        /// <summary>
        /// Start and stop characters; a text that already begins and ends with one of these is kept
        /// as it is.
        /// </summary>
        private const string abcd = "ABCD";

        public EncoderCodabar(BarCodeRenderer owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Returns null for any character without a case, which GetPattern treats as unencodable.
        /// Only matched patterns reach TranslatePattern_nw.
        /// </summary>
        private string RetrievePattern(char c)
        {
            string result;

            switch (c)
            {
                case '0':
                    result = "nnnnnwwn";
                    break;
                case '1':
                    result = "nnnnwwnn";
                    break;
                case '2':
                    result = "nnnwnnwn";
                    break;
                case '3':
                    result = "wwnnnnnn";
                    break;
                case '4':
                    result = "nnwnnwnn";
                    break;
                case '5':
                    result = "wnnnnwnn";
                    break;
                case '6':
                    result = "nwnnnnwn";
                    break;
                case '7':
                    result = "nwnnwnnn";
                    break;
                case '8':
                    result = "nwwnnnnn";
                    break;
                case '9':
                    result = "wnnwnnnn";
                    break;
                case '-':
                    result = "nnnwwnnn";
                    break;
                case '$':
                    result = "nnwwnnnn";
                    break;
                case ':':
                    result = "wnnnwnwn";
                    break;
                case '/':
                    result = "wnwnnnwn";
                    break;
                case '.':
                    result = "wnwnwnnn";
                    break;
                case '+':
                    result = "nnwnwnwn";
                    break;
                case 'A':
                    result = "nnwwnwnn";
                    break;
                case 'B':
                    result = "nwnwnnwn";
                    break;
                case 'C':
                    result = "nnnwnwwn";
                    break;
                case 'D':
                    result = "nnnwwwnn";
                    break;
                default:
                    return null;
            }
            return TranslatePattern_nw(result);

        }

        protected override string GetPattern()
        {
            if (string.IsNullOrEmpty(Text))
                return string.Empty;

            // Upper-casing lets 'a' to 'd' serve as start and stop characters.
            string input = Text.ToUpper();
            if (input.Length < 1 || abcd.IndexOf(input[0]) < 0)
                input = "A" + input;
            // The length test keeps a single start character from also serving as the stop: "A"
            // becomes "AD", and "12" becomes "A12D".
            if (input.Length < 2 || abcd.IndexOf(input[input.Length - 1]) < 0)
                input = input + "D";
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < input.Length; i++)
            {
                string r = RetrievePattern(input[i]);
                if (r == null)
                {
                    // Here i counts positions in input, so when 'A' was prepended the reported
                    // position is one more than in Text. For example, "x" becomes "AXD" and fails
                    // at position 1.
                    SetError(ErrorCode.CanNotEncode, i);
                    return null;
                }
                result.Append(r);
            }
            return result.ToString();
        }
    }
}
