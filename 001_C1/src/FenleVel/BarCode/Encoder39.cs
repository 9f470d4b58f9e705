/*
 * Turns the owner's text into one pattern string for a Code 39 style symbol: a '*' start pattern,
 * one pattern per character, an optional mod-43 check character, and a closing '*' pattern. Before
 * lookup, the whole text is rewritten through ExtendedSubstituteTable in a single pass if any
 * character needs it. The per-character loop, the error position and the checksum all work on that
 * rewritten text rather than on Text. Both tables are static and filled once by the static
 * constructor. Each character's n/w string goes through the inherited TranslatePattern_nw before
 * it is appended, and Options decides whether the check character is added.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace C1.FenleVel.BarCode
{
    internal class Encoder39 : BarWideEncoderBase
    {
        /// <summary>
        /// Maps each directly encodable character to its n/w element string. Any character left
        /// after substitution that is not a key here stops encoding with CanNotEncode.
        /// </summary>
        private static readonly Dictionary<char, string> Patterns = new Dictionary<char, string>();
        /// <summary>
        /// Two-character replacements for control codes, lowercase letters and punctuation that
        /// Patterns lacks. It also covers '$', '%', '/', '+' and '*', so once substitution is on,
        /// every shift character in the output comes from this table.
        /// </summary>
        private static readonly Dictionary<char, string> ExtendedSubstituteTable = new Dictionary<char, string>();
        /// <summary>
        /// These characters are keys of ExtendedSubstituteTable but cannot switch substitution on
        /// by themselves. The exception is '*', which GetPattern tests separately. A plain text
        /// such as "A$B" therefore keeps its literal '$'.
        /// </summary>
        private static readonly string SpecialChars = "*$/+%";
        /// <summary>
        /// A character's position here is its value in the check sum. Its 43 characters match sum %
        /// 43, so every remainder selects a valid check character.
        /// </summary>
        private static readonly string CharIndexes = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";

        /// <summary>
        /// Runs once before the class is first used, so the shared tables are complete before any
        /// instance reads them. Patterns.Add throws on a duplicate key, while the indexer
        /// assignments for the substitute table would overwrite one without error.
        /// </summary>
        static Encoder39()
        {
            Patterns.Add('1', "wnnwnnnnwn");
            Patterns.Add('2', "nnwwnnnnwn");
            Patterns.Add('3', "wnwwnnnnnn");
            Patterns.Add('4', "nnnwwnnnwn");
            Patterns.Add('5', "wnnwwnnnnn");
            Patterns.Add('6', "nnwwwnnnnn");
            Patterns.Add('7', "nnnwnnwnwn");
            Patterns.Add('8', "wnnwnnwnnn");
            Patterns.Add('9', "nnwwnnwnnn");
            Patterns.Add('0', "nnnwwnwnnn");
            Patterns.Add('A', "wnnnnwnnwn");
            Patterns.Add('B', "nnwnnwnnwn");
            Patterns.Add('C', "wnwnnwnnnn");
            Patterns.Add('D', "nnnnwwnnwn");
            Patterns.Add('E', "wnnnwwnnnn");
            Patterns.Add('F', "nnwnwwnnnn");
            Patterns.Add('G', "nnnnnwwnwn");
            Patterns.Add('H', "wnnnnwwnnn");
            Patterns.Add('I', "nnwnnwwnnn");
            Patterns.Add('J', "nnnnwwwnnn");
            Patterns.Add('K', "wnnnnnnwwn");
            Patterns.Add('L', "nnwnnnnwwn");
            Patterns.Add('M', "wnwnnnnwnn");
            Patterns.Add('N', "nnnnwnnwwn");
            Patterns.Add('O', "wnnnwnnwnn");
            Patterns.Add('P', "nnwnwnnwnn");
            Patterns.Add('Q', "nnnnnnwwwn");
            Patterns.Add('R', "wnnnnnwwnn");
            Patterns.Add('S', "nnwnnnwwnn");
            Patterns.Add('T', "nnnnwnwwnn");
            Patterns.Add('U', "wwnnnnnnwn");
            Patterns.Add('V', "nwwnnnnnwn");
            Patterns.Add('W', "wwwnnnnnnn");
            Patterns.Add('X', "nwnnwnnnwn");
            Patterns.Add('Y', "wwnnwnnnnn");
            Patterns.Add('Z', "nwwnwnnnnn");
            Patterns.Add('-', "nwnnnnwnwn");
            Patterns.Add('.', "wwnnnnwnnn");
            Patterns.Add(' ', "nwwnnnwnnn");
            Patterns.Add('*', "nwnnwnwnnn");
            Patterns.Add('$', "nwnwnwnnnn");
            Patterns.Add('/', "nwnwnnnwnn");
            Patterns.Add('+', "nwnnnwnwnn");
            Patterns.Add('%', "nnnwnwnwnn");
            ExtendedSubstituteTable['\x00'] = "%U";
            ExtendedSubstituteTable['\x01'] = "$A";
            ExtendedSubstituteTable['\x02'] = "$B";
            ExtendedSubstituteTable['\x03'] = "$C";
            ExtendedSubstituteTable['\x04'] = "$D";
            ExtendedSubstituteTable['\x05'] = "$E";
            ExtendedSubstituteTable['\x06'] = "$F";
            ExtendedSubstituteTable['\x07'] = "$G";
            ExtendedSubstituteTable['\x08'] = "$H";
            ExtendedSubstituteTable['\x09'] = "$I";
            ExtendedSubstituteTable['\x0a'] = "$J";
            ExtendedSubstituteTable['\x0b'] = "$K";
            ExtendedSubstituteTable['\x0c'] = "$L";
            ExtendedSubstituteTable['\x0d'] = "$M";
            ExtendedSubstituteTable['\x0e'] = "$N";
            ExtendedSubstituteTable['\x0f'] = "$O";
            ExtendedSubstituteTable['\x10'] = "$P";
            ExtendedSubstituteTable['\x11'] = "$Q";
            ExtendedSubstituteTable['\x12'] = "$R";
            ExtendedSubstituteTable['\x13'] = "$S";
            ExtendedSubstituteTable['\x14'] = "$T";
            ExtendedSubstituteTable['\x15'] = "$U";
            ExtendedSubstituteTable['\x16'] = "$V";
            ExtendedSubstituteTable['\x17'] = "$W";
            ExtendedSubstituteTable['\x18'] = "$X";
            ExtendedSubstituteTable['\x19'] = "$Y";
            ExtendedSubstituteTable['\x1a'] = "$Z";
            ExtendedSubstituteTable['\x1b'] = "%A";
            ExtendedSubstituteTable['\x1c'] = "%B";
            ExtendedSubstituteTable['\x1d'] = "%C";
            ExtendedSubstituteTable['\x1e'] = "%D";
            ExtendedSubstituteTable['\x1f'] = "%E";
            ExtendedSubstituteTable['!'] = "/A";
            ExtendedSubstituteTable['\"'] = "/B";
            ExtendedSubstituteTable['#'] = "/C";
            ExtendedSubstituteTable['$'] = "/D";
            ExtendedSubstituteTable['%'] = "/E";
            ExtendedSubstituteTable['&'] = "/F";
            ExtendedSubstituteTable['\''] = "/G";
            ExtendedSubstituteTable['('] = "/H";
            ExtendedSubstituteTable[')'] = "/I";
            ExtendedSubstituteTable['*'] = "/J";
            ExtendedSubstituteTable['+'] = "/K";
            ExtendedSubstituteTable[','] = "/L";
            ExtendedSubstituteTable['/'] = "/O";
            ExtendedSubstituteTable[':'] = "/Z";
            ExtendedSubstituteTable[';'] = "%F";
            ExtendedSubstituteTable['<'] = "%G";
            ExtendedSubstituteTable['='] = "%H";
            ExtendedSubstituteTable['>'] = "%I";
            ExtendedSubstituteTable['?'] = "%J";
            ExtendedSubstituteTable['@'] = "%V";
            ExtendedSubstituteTable['['] = "%K";
            ExtendedSubstituteTable['\\'] = "%L";
            ExtendedSubstituteTable[']'] = "%M";
            ExtendedSubstituteTable['^'] = "%N";
            ExtendedSubstituteTable['_'] = "%O";
            ExtendedSubstituteTable['`'] = "%W";
            ExtendedSubstituteTable['a'] = "+A";
            ExtendedSubstituteTable['b'] = "+B";
            ExtendedSubstituteTable['c'] = "+C";
            ExtendedSubstituteTable['d'] = "+D";
            ExtendedSubstituteTable['e'] = "+E";
            ExtendedSubstituteTable['f'] = "+F";
            ExtendedSubstituteTable['g'] = "+G";
            ExtendedSubstituteTable['h'] = "+H";
            ExtendedSubstituteTable['i'] = "+I";
            ExtendedSubstituteTable['j'] = "+J";
            ExtendedSubstituteTable['k'] = "+K";
            ExtendedSubstituteTable['l'] = "+L";
            ExtendedSubstituteTable['m'] = "+M";
            ExtendedSubstituteTable['n'] = "+N";
            ExtendedSubstituteTable['o'] = "+O";
            ExtendedSubstituteTable['p'] = "+P";
            ExtendedSubstituteTable['q'] = "+Q";
            ExtendedSubstituteTable['r'] = "+R";
            ExtendedSubstituteTable['s'] = "+S";
            ExtendedSubstituteTable['t'] = "+T";
            ExtendedSubstituteTable['u'] = "+U";
            ExtendedSubstituteTable['v'] = "+V";
            ExtendedSubstituteTable['w'] = "+W";
            ExtendedSubstituteTable['x'] = "+X";
            ExtendedSubstituteTable['y'] = "+Y";
            ExtendedSubstituteTable['z'] = "+Z";
            ExtendedSubstituteTable['{'] = "%P";
            ExtendedSubstituteTable['|'] = "%Q";
            ExtendedSubstituteTable['}'] = "%R";
            ExtendedSubstituteTable['~'] = "%S";
            ExtendedSubstituteTable['\x7f'] = "%T";
        }

        public Encoder39(BarCodeRenderer owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Adds the CharIndexes position of each character in the rewritten text and returns the
        /// remainder by 43. Example: "AB" gives 10 + 11 = 21, and GetPattern turns that into
        /// CharIndexes[21], the check character 'L'.
        /// </summary>
        private int CalcCheckSum(StringBuilder sb)
        {
            int sum = 0;

            for (int i = 0; i < sb.Length; i++)
            {
                // IndexOf returns -1 for a character outside the 43-character set; this guard
                // keeps such a character from subtracting one from the sum.
                if (CharIndexes.IndexOf(sb[i]) >= 0)
                    sum += CharIndexes.IndexOf(sb[i]);
            }
            return sum % 43;
        }

        /// <summary>
        /// Returns the same type that the Options property below casts base.Options to.
        /// </summary>
        protected internal override EncoderOptionsBase CreateOptions()
        {
            return new Encoder39Options();
        }

        /// <summary>
        /// Returns an empty string for null or empty text, and null after reporting CanNotEncode
        /// through SetError. Otherwise it joins the translated start pattern, character patterns,
        /// optional check character and stop pattern in that order.
        /// </summary>
        protected override string GetPattern()
        {
            if (string.IsNullOrEmpty(Text))
                return string.Empty;
            StringBuilder result = new StringBuilder();

            result.Append(TranslatePattern_nw(Patterns['*']));

            // Substitution turns on for a '*' in the text, since the same pattern frames the
            // symbol. It also turns on for any character that has a substitute and is not in
            // SpecialChars: "Ab" switches on because of 'b', while "A$B" does not.
            bool needExtended = false;
            foreach (char c in Text)
            {
                if (c == '*' || ExtendedSubstituteTable.ContainsKey(c) && SpecialChars.IndexOf(c) == -1)
                {
                    needExtended = true;
                    break;
                }
            }

            StringBuilder text = new StringBuilder();
            if (needExtended == true)
            {
                // In extended mode, every character with a table entry is replaced, including '$',
                // '/', '+' and '%', so "A$b" becomes "A/D+B". A character without an entry, such
                // as 'A', is copied unchanged.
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

            // The loop walks the rewritten text, so the position passed to SetError counts
            // rewritten characters. For "ab" followed by 'é', the rewritten text is "+A+Bé" and
            // the error position is 4, while 'é' sits at index 2 of Text.
            for (int i = 0; i < text.Length; i++)
            {
                string s;
                if (Patterns.TryGetValue(text[i], out s) == false)
                {
                    SetError(ErrorCode.CanNotEncode, i);
                    return null;
                }
                result.Append(TranslatePattern_nw(s));
            }
            // The check value is computed after substitution, so each substituted character
            // contributes both of its replacement characters.
            if (Options.CalcCheckSum == true)
            {
                result.Append(TranslatePattern_nw(Patterns[CharIndexes[CalcCheckSum(text)]]));
            }
            result.Append(TranslatePattern_nw(Patterns['*']));
            return result.ToString();
        }

        /// <summary>
        /// Hides the base property with a typed view. The cast throws InvalidCastException if the
        /// owner's options object is not an Encoder39Options.
        /// </summary>
        public Encoder39Options Options
        {
            get
            {
                return (Encoder39Options)base.Options;
            }
        }
    }
}
