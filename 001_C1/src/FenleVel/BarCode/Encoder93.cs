/*
 * Builds the pattern string for a Code 93 style symbol: a '*' start pattern, one pattern per
 * character, two mod-47 check characters, and the '|' stop pattern. As in Encoder39, the text is
 * rewritten through ExtendedSubstituteTable in one pass when any character needs it. The loop, the
 * error position and both check characters all use the rewritten text. Patterns here are digit run
 * lengths rather than n/w letters, so the private TranslatePattern expands each one into letters
 * before it is appended. Both check characters are always added; no option controls them.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace C1.FenleVel.BarCode
{
    internal class Encoder93 : BarEncoder
    {
        /// <summary>
        /// Each value is a string of single-digit run lengths that TranslatePattern expands, so
        /// values must contain only digits. The '|' entry has seven runs, one more than '*'.
        /// </summary>
        private static readonly Dictionary<char, string> Patterns = new Dictionary<char, string>();
        /// <summary>
        /// Replacement pairs are built from the shift characters '?', ':', '!' and '~'. Because
        /// these shift characters are also keys, a literal one in the text is replaced too, so "a?"
        /// becomes "~A:J".
        /// </summary>
        private static readonly Dictionary<char, string> ExtendedSubstituteTable = new Dictionary<char, string>();
        /// <summary>
        /// Code 93's own shift and control characters. Any input character from this set switches
        /// on extended mode.
        /// </summary>
        private static readonly string SpecialChars = "*|:?!~";
        /// <summary>
        /// A character's position is its value in CalcCheckDigit, and the 48 characters run to
        /// index 47 for '*'. Both check digits are taken modulo 47, so they index 0 to 46 and never
        /// select '*'.
        /// </summary>
        private static readonly string CharIndexes = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%?:!~*";
        
        /// <summary>
        /// Uses indexer assignment throughout, so a repeated key would overwrite the earlier entry
        /// without error rather than throw.
        /// </summary>
        static Encoder93()
        {
            Patterns['0'] = "131112";
            Patterns['1'] = "111213";
            Patterns['2'] = "111312";
            Patterns['3'] = "111411";
            Patterns['4'] = "121113";
            Patterns['5'] = "121212";
            Patterns['6'] = "121311";
            Patterns['7'] = "111114";
            Patterns['8'] = "131211";
            Patterns['9'] = "141111";
            Patterns['A'] = "211113";
            Patterns['B'] = "211212";
            Patterns['C'] = "211311";
            Patterns['D'] = "221112";
            Patterns['E'] = "221211";
            Patterns['F'] = "231111";
            Patterns['G'] = "112113";
            Patterns['H'] = "112212";
            Patterns['I'] = "112311";
            Patterns['J'] = "122112";
            Patterns['K'] = "132111";
            Patterns['L'] = "111123";
            Patterns['M'] = "111222";
            Patterns['N'] = "111321";
            Patterns['O'] = "121122";
            Patterns['P'] = "131121";
            Patterns['Q'] = "212112";
            Patterns['R'] = "212211";
            Patterns['S'] = "211122";
            Patterns['T'] = "211221";
            Patterns['U'] = "221121";
            Patterns['V'] = "222111";
            Patterns['W'] = "112122";
            Patterns['X'] = "112221";
            Patterns['Y'] = "122121";
            Patterns['Z'] = "123111";
            Patterns['-'] = "121131";
            Patterns['.'] = "311112";
            Patterns[' '] = "311211";
            Patterns['$'] = "321111";
            Patterns['/'] = "112131";
            Patterns['+'] = "113121";
            Patterns['%'] = "211131";
            Patterns['?'] = "121221";
            Patterns[':'] = "312111";
            Patterns['!'] = "311121";
            Patterns['~'] = "122211";
            Patterns['*'] = "111141";
            Patterns['|'] = "1111411";

            ExtendedSubstituteTable['\x00'] = ":U";
            ExtendedSubstituteTable['\x01'] = "?A";
            ExtendedSubstituteTable['\x02'] = "?B";
            ExtendedSubstituteTable['\x03'] = "?C";
            ExtendedSubstituteTable['\x04'] = "?D";
            ExtendedSubstituteTable['\x05'] = "?E";
            ExtendedSubstituteTable['\x06'] = "?F";
            ExtendedSubstituteTable['\x07'] = "?G";
            ExtendedSubstituteTable['\x08'] = "?H";
            ExtendedSubstituteTable['\x09'] = "?I";
            ExtendedSubstituteTable['\x0a'] = "?J";
            ExtendedSubstituteTable['\x0b'] = "?K";
            ExtendedSubstituteTable['\x0c'] = "?L";
            ExtendedSubstituteTable['\x0d'] = "?M";
            ExtendedSubstituteTable['\x0e'] = "?N";
            ExtendedSubstituteTable['\x0f'] = "?O";
            ExtendedSubstituteTable['\x10'] = "?P";
            ExtendedSubstituteTable['\x11'] = "?Q";
            ExtendedSubstituteTable['\x12'] = "?R";
            ExtendedSubstituteTable['\x13'] = "?S";
            ExtendedSubstituteTable['\x14'] = "?T";
            ExtendedSubstituteTable['\x15'] = "?U";
            ExtendedSubstituteTable['\x16'] = "?V";
            ExtendedSubstituteTable['\x17'] = "?W";
            ExtendedSubstituteTable['\x18'] = "?X";
            ExtendedSubstituteTable['\x19'] = "?Y";
            ExtendedSubstituteTable['\x1a'] = "?Z";
            ExtendedSubstituteTable['\x1b'] = ":A";
            ExtendedSubstituteTable['\x1c'] = ":B";
            ExtendedSubstituteTable['\x1d'] = ":C";
            ExtendedSubstituteTable['\x1e'] = ":D";
            ExtendedSubstituteTable['\x1f'] = ":E";
            ExtendedSubstituteTable['!'] = "!A";
            ExtendedSubstituteTable['\"'] = "!B";
            ExtendedSubstituteTable['#'] = "!C";
            ExtendedSubstituteTable['$'] = "!D";
            ExtendedSubstituteTable['%'] = "!E";
            ExtendedSubstituteTable['&'] = "!F";
            ExtendedSubstituteTable['\''] = "!G";
            ExtendedSubstituteTable['('] = "!H";
            ExtendedSubstituteTable[')'] = "!I";
            ExtendedSubstituteTable['*'] = "!J";
            ExtendedSubstituteTable['+'] = "!K";
            ExtendedSubstituteTable[','] = "!L";
            ExtendedSubstituteTable['/'] = "!O";
            ExtendedSubstituteTable[':'] = "!Z";
            ExtendedSubstituteTable[';'] = ":F";
            ExtendedSubstituteTable['<'] = ":G";
            ExtendedSubstituteTable['='] = ":H";
            ExtendedSubstituteTable['>'] = ":I";
            ExtendedSubstituteTable['?'] = ":J";
            ExtendedSubstituteTable['@'] = ":V";
            ExtendedSubstituteTable['['] = ":K";
            ExtendedSubstituteTable['\\'] = ":L";
            ExtendedSubstituteTable[']'] = ":M";
            ExtendedSubstituteTable['^'] = ":N";
            ExtendedSubstituteTable['_'] = ":O";
            ExtendedSubstituteTable['`'] = ":W";
            ExtendedSubstituteTable['a'] = "~A";
            ExtendedSubstituteTable['b'] = "~B";
            ExtendedSubstituteTable['c'] = "~C";
            ExtendedSubstituteTable['d'] = "~D";
            ExtendedSubstituteTable['e'] = "~E";
            ExtendedSubstituteTable['f'] = "~F";
            ExtendedSubstituteTable['g'] = "~G";
            ExtendedSubstituteTable['h'] = "~H";
            ExtendedSubstituteTable['i'] = "~I";
            ExtendedSubstituteTable['j'] = "~J";
            ExtendedSubstituteTable['k'] = "~K";
            ExtendedSubstituteTable['l'] = "~L";
            ExtendedSubstituteTable['m'] = "~M";
            ExtendedSubstituteTable['n'] = "~N";
            ExtendedSubstituteTable['o'] = "~O";
            ExtendedSubstituteTable['p'] = "~P";
            ExtendedSubstituteTable['q'] = "~Q";
            ExtendedSubstituteTable['r'] = "~R";
            ExtendedSubstituteTable['s'] = "~S";
            ExtendedSubstituteTable['t'] = "~T";
            ExtendedSubstituteTable['u'] = "~U";
            ExtendedSubstituteTable['v'] = "~V";
            ExtendedSubstituteTable['w'] = "~W";
            ExtendedSubstituteTable['x'] = "~X";
            ExtendedSubstituteTable['y'] = "~Y";
            ExtendedSubstituteTable['z'] = "~Z";
            ExtendedSubstituteTable['{'] = ":P";
            ExtendedSubstituteTable['|'] = ":Q";
            ExtendedSubstituteTable['}'] = ":R";
            ExtendedSubstituteTable['~'] = ":S";
            ExtendedSubstituteTable['\x7f'] = ":T";
        }

        public Encoder93(BarCodeRenderer owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Expands run lengths into letters: a digit at an even position becomes that many 'n', and
        /// a digit at an odd position that many 's'. Example: "131112" yields "nsssnsnss", nine
        /// letters for a digit sum of nine. The stop pattern "1111411" ends on an even position, so
        /// it ends in 'n'.
        /// </summary>
        private string TranslatePattern(string s)
        {
            StringBuilder result = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                if (i % 2 == 0)
                    result.Append(new string('n', s[i] - '0'));
                else
                    result.Append(new string('s', s[i] - '0'));
            }
            return result.ToString();
        }

        /// <summary>
        /// Walks the text from right to left and multiplies each character's CharIndexes position
        /// by a weight. The weight starts at 1 and returns to 1 after reaching weighting, and the
        /// method returns the sum modulo modulo. Example with weighting 20: "AB" gives 11×1 + 10×2
        /// = 31, so the check character is CharIndexes[31], 'V'.
        /// </summary>
        private int CalcCheckDigit(StringBuilder sb, int weighting, int modulo)
        {
            int sum = 0;
            int weight = 1;

            for (int i = sb.Length - 1; i >= 0; i--)
            {
                int idx = CharIndexes.IndexOf(sb[i]);
                // A character not in CharIndexes is skipped without advancing the weight, so it
                // does not shift the weights of the characters to its left.
                if (idx >= 0)
                {
                    sum += idx * weight;
                    if (weight == weighting)
                        weight = 1;
                    else
                        weight++;
                }
            }
            return sum % modulo;
        }

        /// <summary>
        /// Returns an empty string for null or empty text, and null after SetError reports
        /// CanNotEncode at a position in the rewritten text. Otherwise it returns the expanded
        /// start, data, two check and stop patterns.
        /// </summary>
        protected override string GetPattern()
        {
            if (string.IsNullOrEmpty(Text))
                return string.Empty;
            StringBuilder result = new StringBuilder();

            result.Append(TranslatePattern(Patterns['*']));

            // As in Code 39, substitution is all or nothing once any character needs it,
            // including any character in SpecialChars.
            bool needExtended = false;
            foreach (char c in Text)
            {
                if (SpecialChars.IndexOf(c) != -1 || ExtendedSubstituteTable.ContainsKey(c))
                {
                    needExtended = true;
                    break;
                }
            }

            StringBuilder text = new StringBuilder();
            if (needExtended == true)
            {
                for (int i = 0; i < this.Text.Length; i++)
                {
                    string s;
                    if (ExtendedSubstituteTable.TryGetValue(this.Text[i], out s) == true)
                        text.Append(s);
                    else
                        text.Append(this.Text[i]);
                }
            }
            else
                text.Append(this.Text);

            // Every rewritten character must be a Patterns key. A '|' never reaches this loop from
            // the text, because it is in SpecialChars and is replaced by ":Q".
            for (int i = 0; i < text.Length; i++)
            {
                string s;
                if (Patterns.TryGetValue(text[i], out s) == false)
                {
                    SetError(ErrorCode.CanNotEncode, i);
                    return null;
                }
                result.Append(TranslatePattern(s));
            }

            // The first check digit uses weights 1 to 20 over the rewritten data only.
            int checkdigit1 = CalcCheckDigit(text, 20, 47);
            result.Append(TranslatePattern(Patterns[CharIndexes[checkdigit1]]));
            // Appending the first check character before computing the second makes the second one
            // cover it. For "AB", the text becomes "ABV"; with weights up to 15 the sum is 31×1 +
            // 11×2 + 10×3 = 83, and 83 % 47 = 36 gives '-'.
            text.Append(CharIndexes[checkdigit1]);

            int checkdigit2 = CalcCheckDigit(text, 15, 47);
            result.Append(TranslatePattern(Patterns[CharIndexes[checkdigit2]]));

            // The symbol closes with the seven-run '|' pattern rather than the '*' used at the
            // start.
            result.Append(TranslatePattern(Patterns['|']));
            return result.ToString();
        }

        public Encoder39Options Options
        {
            get
            {
                return (Encoder39Options)base.Options;
            }
        }

    }
}
