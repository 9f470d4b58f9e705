/*
 * Sorts UTF-16 code units into named Unicode blocks and picks the blocks each supported culture
 * needs. It also provides a linear progress-scaling value and several small event-argument
 * holders. UnicodeRange keeps three static structures: a table of blocks whose position equals the
 * enum value, an array with one enum value per code unit, and a name dictionary. The static
 * constructor fills the last two from the table, so each lookup is a single array index or
 * dictionary probe. Culture lookup walks a switch on the culture name, appends blocks in a fixed
 * order and returns them as an array. ProgressRange maps a 0-to-1 progress value into a
 * sub-interval, GenerateData pairs one with an item being generated, and the EventArgs classes
 * carry page counts, an item, or an item with its loaded document.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Timer = System.Threading.Timer;

namespace C1.FenleVel
{
    /// <summary>
    /// Specifies the Unicode characters ranges.
    /// </summary>
    internal class UnicodeRange
    {
        /// <summary>
        /// Maps each block's display name, exactly as written in the table, to its entry. It is
        /// filled by the static constructor and read by GetRangeByName; keys use the default string
        /// comparer, so lookups are case-sensitive.
        /// </summary>
        private static Dictionary<string, UnicodeRange> s_nameBy = new Dictionary<string, UnicodeRange>();
        /// <summary>
        /// One slot per UTF-16 code unit, 0 to 65535, holding the enum of the block that contains
        /// it. Slots for code units in gaps between table entries, such as 2144 to 2207 between
        /// Mandaic and Arabic Extended-A, are never written and keep the enum's default value,
        /// whose integer is 0.
        /// </summary>
        private static UnicodeRangeEnum[] s_RangeByChar = new UnicodeRangeEnum[65536];
        /// <summary>
        /// Block definitions in ascending, non-overlapping code order. GetRangeByNumber and
        /// GetRangeByCode index this array with the enum's integer value, and GetRangesCulture uses
        /// literal positions such as 7 and 12, so each entry's position must equal the integer
        /// value of its enum member. Inserting or reordering an entry shifts every later lookup.
        /// </summary>
        private static UnicodeRange[] s_Table = new UnicodeRange[]
		{
			new UnicodeRange(UnicodeRangeEnum.C0ControlsandBasicLatin, 0, 127, "C0 Controls and Basic Latin"),
			new UnicodeRange(UnicodeRangeEnum.C1ControlsandLatin1Supplement, 128, 255, "C1 Controls and Latin-1 Supplement"),
			new UnicodeRange(UnicodeRangeEnum.LatinExtendedA, 256, 383, "Latin Extended-A"),
			new UnicodeRange(UnicodeRangeEnum.LatinExtendedB, 384, 591, "Latin Extended-B"),
			new UnicodeRange(UnicodeRangeEnum.IPAExtensions, 592, 687, "IPA Extensions"),
			new UnicodeRange(UnicodeRangeEnum.SpacingModifierLetters, 688, 767, "Spacing Modifier Letters"),
			new UnicodeRange(UnicodeRangeEnum.CombiningDiacriticalMarks, 768, 879, "Combining Diacritical Marks"),
			new UnicodeRange(UnicodeRangeEnum.GreekandCoptic, 880, 1023, "Greek and Coptic"),
			new UnicodeRange(UnicodeRangeEnum.Cyrillic, 1024, 1279, "Cyrillic"),
			new UnicodeRange(UnicodeRangeEnum.CyrillicSupplement, 1280, 1327, "Cyrillic Supplement"),			
			new UnicodeRange(UnicodeRangeEnum.Armenian, 1328, 1423, "Armenian"),
			new UnicodeRange(UnicodeRangeEnum.Hebrew, 1424, 1535, "Hebrew"),
			new UnicodeRange(UnicodeRangeEnum.Arabic, 1536, 1791, "Arabic"),
			new UnicodeRange(UnicodeRangeEnum.Syriac, 1792, 1871, "Syriac"),
			new UnicodeRange(UnicodeRangeEnum.ArabicSupplement, 1872, 1919, "Arabic Supplement"),
			new UnicodeRange(UnicodeRangeEnum.Thaana, 1920, 1983, "Thaana"),
			new UnicodeRange(UnicodeRangeEnum.NKo, 1984, 2047, "NKo"),
			new UnicodeRange(UnicodeRangeEnum.Samaritan, 2048, 2111, "Samaritan"),
			new UnicodeRange(UnicodeRangeEnum.Mandaic, 2112, 2143, "Mandaic"),
			new UnicodeRange(UnicodeRangeEnum.ArabicExtendedA, 2208, 2303, "Arabic Extended-A"),
			new UnicodeRange(UnicodeRangeEnum.Devanagari, 2304, 2431, "Devanagari"),
			new UnicodeRange(UnicodeRangeEnum.Bengali, 2432, 2559, "Bengali"),
			new UnicodeRange(UnicodeRangeEnum.Gurmukhi, 2560, 2687, "Gurmukhi"),
			new UnicodeRange(UnicodeRangeEnum.Gujarati, 2688, 2815, "Gujarati"),
			new UnicodeRange(UnicodeRangeEnum.Oriya, 2816, 2943, "Oriya"),
			new UnicodeRange(UnicodeRangeEnum.Tamil, 2944, 3071, "Tamil"),
			new UnicodeRange(UnicodeRangeEnum.Telugu, 3072, 3199, "Telugu"),
			new UnicodeRange(UnicodeRangeEnum.Kannada, 3200, 3327, "Kannada"),
			new UnicodeRange(UnicodeRangeEnum.Malayalam, 3328, 3455, "Malayalam"),
			new UnicodeRange(UnicodeRangeEnum.Sinhala, 3456, 3583, "Sinhala"),
			new UnicodeRange(UnicodeRangeEnum.Thai, 3584, 3711, "Thai"),
			new UnicodeRange(UnicodeRangeEnum.Lao, 3712, 3839, "Lao"),
			new UnicodeRange(UnicodeRangeEnum.Tibetan, 3840, 4095, "Tibetan"),
			new UnicodeRange(UnicodeRangeEnum.Myanmar, 4096, 4255, "Myanmar"),
			new UnicodeRange(UnicodeRangeEnum.Georgian, 4256, 4351, "Georgian"),
			new UnicodeRange(UnicodeRangeEnum.HangulJamo, 4352, 4607, "Hangul Jamo"),
			new UnicodeRange(UnicodeRangeEnum.Ethiopic, 4608, 4991, "Ethiopic"),
			new UnicodeRange(UnicodeRangeEnum.EthiopicSupplement, 4992, 5023, "Ethiopic Supplement"),
			new UnicodeRange(UnicodeRangeEnum.Cherokee, 5024, 5119, "Cherokee"),
			new UnicodeRange(UnicodeRangeEnum.UnifiedCanadianAboriginalSyllabics, 5120, 5759, "Unified Canadian Aboriginal Syllabics"),
			new UnicodeRange(UnicodeRangeEnum.Ogham, 5760, 5791, "Ogham"),
			new UnicodeRange(UnicodeRangeEnum.Runic, 5792, 5887, "Runic"),
			new UnicodeRange(UnicodeRangeEnum.Tagalog, 5888, 5919, "Tagalog"),
			new UnicodeRange(UnicodeRangeEnum.Hanunoo, 5920, 5951, "Hanunoo"),
			new UnicodeRange(UnicodeRangeEnum.Buhid, 5952, 5983, "Buhid"),
			new UnicodeRange(UnicodeRangeEnum.Tagbanwa, 5984, 6015, "Tagbanwa"),
			new UnicodeRange(UnicodeRangeEnum.Khmer, 6016, 6143, "Khmer"),
			new UnicodeRange(UnicodeRangeEnum.Mongolian, 6144, 6319, "Mongolian"),
			new UnicodeRange(UnicodeRangeEnum.UnifiedCanadianAboriginalSyllabicsExtended, 6320, 6399, "Unified Canadian Aboriginal Syllabics Extended"),
			new UnicodeRange(UnicodeRangeEnum.Limbu, 6400, 6479, "Limbu"),
			new UnicodeRange(UnicodeRangeEnum.TaiLe, 6480, 6527, "Tai Le"),
			new UnicodeRange(UnicodeRangeEnum.NewTaiLue, 6528, 6623, "New Tai Lue"),
			new UnicodeRange(UnicodeRangeEnum.KhmerSymbols, 6624, 6655, "Khmer Symbols"),
			new UnicodeRange(UnicodeRangeEnum.Buginese, 6656, 6687, "Buginese"),
			new UnicodeRange(UnicodeRangeEnum.TaiTham, 6688, 6831, "Tai Tham"),
			new UnicodeRange(UnicodeRangeEnum.Balinese, 6912, 7039, "Balinese"),
			new UnicodeRange(UnicodeRangeEnum.Sundanese, 7040, 7103, "Sundanese"),
			new UnicodeRange(UnicodeRangeEnum.Batak, 7104, 7167, "Batak"),
			new UnicodeRange(UnicodeRangeEnum.Lepcha, 7168, 7247, "Lepcha"),
			new UnicodeRange(UnicodeRangeEnum.OlChiki, 7248, 7295, "Ol Chiki"),
			new UnicodeRange(UnicodeRangeEnum.SundaneseSupplement, 7360, 7375, "Sundanese Supplement"),
			new UnicodeRange(UnicodeRangeEnum.VedicExtensions, 7376, 7423, "Vedic Extensions"),
			new UnicodeRange(UnicodeRangeEnum.PhoneticExtensions, 7424, 7551, "Phonetic Extensions"),
			new UnicodeRange(UnicodeRangeEnum.PhoneticExtensionsSupplement, 7552, 7615, "Phonetic Extensions Supplement"),
			new UnicodeRange(UnicodeRangeEnum.CombiningDiacriticalMarksSupplement, 7616, 7679, "Combining Diacritical Marks Supplement"),
			new UnicodeRange(UnicodeRangeEnum.LatinExtendedAdditional, 7680, 7935, "Latin Extended Additional"),
			new UnicodeRange(UnicodeRangeEnum.GreekExtended, 7936, 8191, "Greek Extended"),
			new UnicodeRange(UnicodeRangeEnum.GeneralPunctuation, 8192, 8303, "General Punctuation"),
			new UnicodeRange(UnicodeRangeEnum.SuperscriptsandSubscripts, 8304, 8351, "Superscripts and Subscripts"),
			new UnicodeRange(UnicodeRangeEnum.CurrencySymbols, 8352, 8399, "Currency Symbols"),
			new UnicodeRange(UnicodeRangeEnum.CombiningDiacriticalMarksforSymbols, 8400, 8447, "Combining Diacritical Marks for Symbols"),
			new UnicodeRange(UnicodeRangeEnum.LetterlikeSymbols, 8448, 8527, "Letterlike Symbols"),
			new UnicodeRange(UnicodeRangeEnum.NumberForms, 8528, 8591, "Number Forms"),
			new UnicodeRange(UnicodeRangeEnum.Arrows, 8592, 8703, "Arrows"),
			new UnicodeRange(UnicodeRangeEnum.MathematicalOperators, 8704, 8959, "Mathematical Operators"),
			new UnicodeRange(UnicodeRangeEnum.MiscellaneousTechnical, 8960, 9215, "Miscellaneous Technical"),
			new UnicodeRange(UnicodeRangeEnum.ControlPictures, 9216, 9279, "Control Pictures"),
			new UnicodeRange(UnicodeRangeEnum.OpticalCharacterRecognition, 9280, 9311, "Optical Character Recognition"),
			new UnicodeRange(UnicodeRangeEnum.EnclosedAlphanumerics, 9312, 9471, "Enclosed Alphanumerics"),
			new UnicodeRange(UnicodeRangeEnum.BoxDrawing, 9472, 9599, "Box Drawing"),
			new UnicodeRange(UnicodeRangeEnum.BlockElements, 9600, 9631, "Block Elements"),
			new UnicodeRange(UnicodeRangeEnum.GeometricShapes, 9632, 9727, "Geometric Shapes"),
			new UnicodeRange(UnicodeRangeEnum.MiscellaneousSymbols, 9728, 9983, "Miscellaneous Symbols"),
			new UnicodeRange(UnicodeRangeEnum.Dingbats, 9984, 10175, "Dingbats"),
			new UnicodeRange(UnicodeRangeEnum.MiscellaneousMathematicalSymbolsA, 10176, 10223, "Miscellaneous Mathematical Symbols-A"),
			new UnicodeRange(UnicodeRangeEnum.SupplementalArrowsA, 10224, 10239, "Supplemental Arrows-A"),
			new UnicodeRange(UnicodeRangeEnum.BraillePatterns, 10240, 10495, "Braille Patterns"),
			new UnicodeRange(UnicodeRangeEnum.SupplementalArrowsB, 10496, 10623, "Supplemental Arrows-B"),
			new UnicodeRange(UnicodeRangeEnum.MiscellaneousMathematicalSymbolsB, 10624, 10751, "Miscellaneous Mathematical Symbols-B"),
			new UnicodeRange(UnicodeRangeEnum.SupplementalMathematicalOperators, 10752, 11007, "Supplemental Mathematical Operators"),
			new UnicodeRange(UnicodeRangeEnum.MiscellaneousSymbolsandArrows, 11008, 11263, "Miscellaneous Symbols and Arrows"),
			new UnicodeRange(UnicodeRangeEnum.Glagolitic, 11264, 11359, "Glagolitic"),
			new UnicodeRange(UnicodeRangeEnum.LatinExtendedC, 11360, 11391, "Latin Extended-C"),
			new UnicodeRange(UnicodeRangeEnum.Coptic, 11392, 11519, "Coptic"),
			new UnicodeRange(UnicodeRangeEnum.GeorgianSupplement, 11520, 11567, "Georgian Supplement"),
			new UnicodeRange(UnicodeRangeEnum.Tifinagh, 11568, 11647, "Tifinagh"),
			new UnicodeRange(UnicodeRangeEnum.EthiopicExtended, 11648, 11743, "Ethiopic Extended"),
			new UnicodeRange(UnicodeRangeEnum.CyrillicExtendedA, 11744, 11775, "Cyrillic Extended-A"),
			new UnicodeRange(UnicodeRangeEnum.SupplementalPunctuation, 11776, 11903, "Supplemental Punctuation"),
			new UnicodeRange(UnicodeRangeEnum.CJKRadicalsSupplement, 11904, 12031, "CJK Radicals Supplement"),
			new UnicodeRange(UnicodeRangeEnum.KangxiRadicals, 12032, 12255, "Kangxi Radicals"),
			new UnicodeRange(UnicodeRangeEnum.IdeographicDescriptionCharacters, 12272, 12287, "Ideographic Description Characters"),
			new UnicodeRange(UnicodeRangeEnum.CJKSymbolsandPunctuation, 12288, 12351, "CJK Symbols and Punctuation"),
			new UnicodeRange(UnicodeRangeEnum.Hiragana, 12352, 12447, "Hiragana"),
			new UnicodeRange(UnicodeRangeEnum.Katakana, 12448, 12543, "Katakana"),
			new UnicodeRange(UnicodeRangeEnum.Bopomofo, 12544, 12591, "Bopomofo"),
			new UnicodeRange(UnicodeRangeEnum.HangulCompatibilityJamo, 12592, 12687, "Hangul Compatibility Jamo"),
			new UnicodeRange(UnicodeRangeEnum.Kanbun, 12688, 12703, "Kanbun"),
			new UnicodeRange(UnicodeRangeEnum.BopomofoExtended, 12704, 12735, "Bopomofo Extended"),
			new UnicodeRange(UnicodeRangeEnum.CJKStrokes, 12736, 12783, "CJK Strokes"),
			new UnicodeRange(UnicodeRangeEnum.KatakanaPhoneticExtensions, 12784, 12799, "Katakana Phonetic Extensions"),
			new UnicodeRange(UnicodeRangeEnum.EnclosedCJKLettersandMonths, 12800, 13055, "Enclosed CJK Letters and Months"),
			new UnicodeRange(UnicodeRangeEnum.CJKCompatibility, 13056, 13311, "CJK Compatibility"),
			new UnicodeRange(UnicodeRangeEnum.CJKUnifiedIdeographsExtensionA, 13312, 19893, "CJK Unified Ideographs Extension A"),
			new UnicodeRange(UnicodeRangeEnum.YijingHexagramSymbols, 19904, 19967, "Yijing Hexagram Symbols"),
			new UnicodeRange(UnicodeRangeEnum.CJKUnifiedIdeographs, 19968, 40908, "CJK Unified Ideographs"),
			new UnicodeRange(UnicodeRangeEnum.YiSyllables, 40960, 42127, "Yi Syllables"),
			new UnicodeRange(UnicodeRangeEnum.YiRadicals, 42128, 42191, "Yi Radicals"),
			new UnicodeRange(UnicodeRangeEnum.Lisu, 42192, 42239, "Lisu"),
			new UnicodeRange(UnicodeRangeEnum.Vai, 42240, 42559, "Vai"),
			new UnicodeRange(UnicodeRangeEnum.CyrillicExtendedB, 42560, 42655, "Cyrillic Extended-B"),
			new UnicodeRange(UnicodeRangeEnum.Bamum, 42656, 42751, "Bamum"),
			new UnicodeRange(UnicodeRangeEnum.ModifierToneLetters, 42752, 42783, "Modifier Tone Letters"),
			new UnicodeRange(UnicodeRangeEnum.LatinExtendedD, 42784, 43007, "Latin Extended-D"),
			new UnicodeRange(UnicodeRangeEnum.SylotiNagri, 43008, 43055, "Syloti Nagri"),
			new UnicodeRange(UnicodeRangeEnum.CommonIndicNumberForms, 43056, 43071, "Common Indic Number Forms"),
			new UnicodeRange(UnicodeRangeEnum.Phagspa, 43072, 43135, "Phags-pa"),
			new UnicodeRange(UnicodeRangeEnum.Saurashtra, 43136, 43231, "Saurashtra"),
			new UnicodeRange(UnicodeRangeEnum.DevanagariExtended, 43232, 43263, "Devanagari Extended"),
			new UnicodeRange(UnicodeRangeEnum.KayahLi, 43264, 43311, "Kayah Li"),
			new UnicodeRange(UnicodeRangeEnum.Rejang, 43312, 43359, "Rejang"),
			new UnicodeRange(UnicodeRangeEnum.HangulJamoExtendedA, 43360, 43391, "Hangul Jamo Extended-A"),
			new UnicodeRange(UnicodeRangeEnum.Javanese, 43392, 43487, "Javanese"),
			new UnicodeRange(UnicodeRangeEnum.Cham, 43520, 43615, "Cham"),
			new UnicodeRange(UnicodeRangeEnum.MyanmarExtendedA, 43616, 43647, "Myanmar Extended-A"),
			new UnicodeRange(UnicodeRangeEnum.TaiViet, 43648, 43743, "Tai Viet"),
			new UnicodeRange(UnicodeRangeEnum.MeeteiMayekExtensions, 43744, 43775, "Meetei Mayek Extensions"),
			new UnicodeRange(UnicodeRangeEnum.EthiopicExtendedA, 43776, 43823, "Ethiopic Extended-A"),
			new UnicodeRange(UnicodeRangeEnum.MeeteiMayek, 43968, 44031, "Meetei Mayek"),
			new UnicodeRange(UnicodeRangeEnum.HangulSyllables, 44032, 55203, "Hangul Syllables"),
			new UnicodeRange(UnicodeRangeEnum.HangulJamoExtendedB, 55216, 55295, "Hangul Jamo Extended-B"),
			new UnicodeRange(UnicodeRangeEnum.HighSurrogates, 55296, 56191, "High Surrogates"),
			new UnicodeRange(UnicodeRangeEnum.HighPrivateUseSurrogates, 56192, 56319, "High Private Use Surrogates"),
			new UnicodeRange(UnicodeRangeEnum.LowSurrogates, 56320, 57343, "Low Surrogates"),
			new UnicodeRange(UnicodeRangeEnum.PrivateUseArea, 57344, 63743, "Private Use Area"),
			new UnicodeRange(UnicodeRangeEnum.CJKCompatibilityIdeographs, 63744, 64255, "CJK Compatibility Ideographs"),
			new UnicodeRange(UnicodeRangeEnum.AlphabeticPresentationForms, 64256, 64335, "Alphabetic Presentation Forms"),
			new UnicodeRange(UnicodeRangeEnum.ArabicPresentationFormsA, 64336, 65023, "Arabic Presentation Forms-A"),
			new UnicodeRange(UnicodeRangeEnum.VariationSelectors, 65024, 65039, "Variation Selectors"),
			new UnicodeRange(UnicodeRangeEnum.VerticalForms, 65040, 65055, "Vertical Forms"),
			new UnicodeRange(UnicodeRangeEnum.CombiningHalfMarks, 65056, 65071, "Combining Half Marks"),
			new UnicodeRange(UnicodeRangeEnum.CJKCompatibilityForms, 65072, 65103, "CJK Compatibility Forms"),
			new UnicodeRange(UnicodeRangeEnum.SmallFormVariants, 65104, 65135, "Small Form Variants"),
			new UnicodeRange(UnicodeRangeEnum.ArabicPresentationFormsB, 65136, 65279, "Arabic Presentation Forms-B"),
			new UnicodeRange(UnicodeRangeEnum.HalfwidthandFullwidthForms, 65280, 65519, "Halfwidth and Fullwidth Forms"),
			new UnicodeRange(UnicodeRangeEnum.Specials, 65520, 65535, "Specials"),
		};

        // Staic constructor. Initializes the range character table.
        static UnicodeRange()
        {

            // Static field initializers run in textual order before this constructor, so s_nameBy,
            // s_RangeByChar and s_Table all exist here. Each block is registered by name and then
            // stamped into every code unit it covers.
            for (int i = 0; i < s_Table.Length; i++)
            {
                UnicodeRange r = s_Table[i];
                // Dictionary.Add throws on a repeated key, so two entries sharing a name would
                // make the type initializer fail and leave the whole class unusable.
                s_nameBy.Add(r.Name, r);
                // The counter is an int rather than a ushort so that the last block, which ends at
                // 65535, terminates: a ushort would wrap to 0 after 65535 and c <= 65535 would
                // never become false. If two blocks overlapped, the later one in the table would
                // own the shared code units.
                for (int c = r.First; c <= r.Last; c++)
                    s_RangeByChar[c] = r.Number;
            }

        }

        // Creates a new unicode range structure.
        private UnicodeRange(UnicodeRangeEnum number, ushort first, ushort last, string name)
        {
            // Reached only from the s_Table initializer, since the constructor is private; first
            // and last are inclusive bounds.
            this.Number = number;
            this.First = first;
            this.Last = last;
            this.Name = name;
        }

        /// <summary>
        /// Enum identity of the block, which must also be its index in s_Table.
        /// </summary>
        public readonly UnicodeRangeEnum Number;

        /// <summary>
        /// Inclusive lower bound of the block, as a UTF-16 code unit.
        /// </summary>
        public readonly ushort First;

        /// <summary>
        /// Inclusive upper bound; for example the first block covers 0 through 127, that is 128
        /// code units.
        /// </summary>
        public readonly ushort Last;

        /// <summary>
        /// Display name, also the key under which GetRangeByName finds the block.
        /// </summary>
        public readonly string Name;

        /// <summary>
        /// Gets the UnicodeRange by enum number.
        /// </summary>
        /// <param name="number">Number of the range.</param>
        /// <returns></returns>
        public static UnicodeRange GetRangeByNumber(UnicodeRangeEnum number)
        {
            // A direct array index with no range check of its own: an enum value outside 0 to the
            // table length minus one throws IndexOutOfRangeException.
            return s_Table[(int)number];
        }

        /// <summary>
        /// Gets the UnicodeRange by string name.
        /// </summary>
        /// <param name="name">Name of the range.</param>
        /// <returns></returns>
        public static UnicodeRange GetRangeByName(string name)
        {
            UnicodeRange range;
            // Returns null rather than throwing when the name is unknown or differs only in case,
            // for example "hebrew". A null name makes TryGetValue throw ArgumentNullException.
            if (s_nameBy.TryGetValue(name, out range))
                return range;
            return null;
        }

        /// <summary>
        /// Gets the range by character code.
        /// </summary>
        /// <param name="code">Character to get the range.</param>
        public static UnicodeRange GetRangeByCode(ushort code)
        {
            // Two array reads: the code unit picks an enum value, and that value's integer picks
            // the table entry. For 'A' (65) this yields the C0 Controls and Basic Latin entry. For
            // a code unit in a gap, such as 2150, the unset slot holds 0, so the same first entry
            // is returned.
            return s_Table[(int)s_RangeByChar[(int)code]];
        }

        /// <summary>
        /// Gets array of ranges of the specified culture.
        /// </summary>
        /// <param name="culture">Culture to get ranges.</param>
        /// <returns></returns>
        public static UnicodeRange[] GetRangesCulture(int culture)
        {
            // Treats the integer as a culture identifier; one that the CultureInfo constructor
            // does not recognise makes it throw before any range lookup happens.
            return GetRangesCulture(new System.Globalization.CultureInfo(culture));
        }

        /// <summary>
        /// Gets array of ranges of the specified culture.
        /// </summary>
        /// <param name="culture">Name of culture to get ranges.</param>
        /// <returns></returns>
        public static UnicodeRange[] GetRangesCulture(string culture)
        {
            // The string is first resolved by CultureInfo, and the switch then matches on the
            // resulting CultureInfo.Name, not on the string passed in.
            return GetRangesCulture(new System.Globalization.CultureInfo(culture));
        }

        /// <summary>
        /// Gets array of ranges of the specified culture.
        /// </summary>
        /// <param name="ci">Culture to get ranges.</param>
        /// <returns></returns>
        public static UnicodeRange[] GetRangesCulture(System.Globalization.CultureInfo ci)
        {
            // Blocks are appended in a fixed order per culture, and the returned array keeps that
            // order.
            ArrayList list = new ArrayList();
            // The first table entry, C0 Controls and Basic Latin, is added for every supported
            // culture, so the result always has at least one element. English, Malay and the other
            // cultures in the final group get only this entry.
            list.Add(s_Table[0]);

            // Each group of case labels adds its culture-specific blocks and then jumps with goto
            // case "eu" to the final group, whose only action is to return the list. A name
            // matching no label reaches default and throws, and a null ci throws
            // NullReferenceException here.
            switch (ci.Name)
            {
                case "ca": // Catalan 
                case "ca-ES":
                case "cs": // Czech 
                case "cs-CZ":
                case "da": // Danish 
                case "da-DK":
                case "de": // German 
                case "de-DE":
                case "de-CH":
                case "de-AT":
                case "de-LU":
                case "de-LI":
                case "es": // Spanish 
                case "es-MX":
                case "es-ES":
                case "es-GT":
                case "es-CR":
                case "es-PA":
                case "es-DO":
                case "es-VE":
                case "es-CO":
                case "es-PE":
                case "es-AR":
                case "es-EC":
                case "es-CL":
                case "es-UY":
                case "es-PY":
                case "es-BO":
                case "es-SV":
                case "es-HN":
                case "es-NI":
                case "es-PR":
                case "fi": // Finnish 
                case "fi-FI":
                case "fr": // French 
                case "fr-FR":
                case "fr-BE":
                case "fr-CA":
                case "fr-CH":
                case "fr-LU":
                case "fr-MC":
                case "hu": // Hungarian 
                case "hu-HU":
                case "is": // Icelandic 
                case "is-IS":
                case "it": // Italian 
                case "it-IT":
                case "it-CH":
                case "nl": // Dutch 
                case "nl-NL":
                case "nl-BE":
                case "no": // Norwegian 
                case "nb-NO":
                case "pl": // Polish 
                case "pl-PL":
                case "pt": // Portuguese 
                case "pt-BR":
                case "pt-PT":
                case "ro": // Romanian 
                case "ro-RO":
                case "hr": // Croatian 
                case "hr-HR":
                case "hr-BA":
                case "sk": // Slovak 
                case "sk-SK":
                case "sq": // Albanian 
                case "sq-AL":
                case "sv": // Swedish 
                case "sv-SE":
                case "sv-FI":
                case "sl": // Slovenian 
                case "sl-SI":
                case "et": //  Estonian 
                case "et-EE":
                case "lv": //  Latvian 
                case "lv-LV":
                case "lt": //  Lithuanian 
                case "lt-LT":
                case "fo": // Faroese 
                case "fo-FO":
                case "az-AZ-Latn":
                case "bs-BA-Latn":
                case "sr-BA-Latn":
                case "sr-SP-Latn":
                case "uz-UZ-Latn":
                case "nn-NO":
                case "sma-NO":
                case "se-SE":
                case "sma-SE":
                case "smn-FI":
                case "se-FI":
                case "sms-FI":
                case "tr": // Turkish 
                case "tr-TR":
                case "vi": // Vietnamese 
                case "vi-VN":
                    // Latin-script cultures add the Latin-1 Supplement block at position 1.
                    list.Add(s_Table[1]);

                    // Only Estonian, Latvian and Lithuanian also get Latin Extended-A at position
                    // 2. For "lv-LV" the result is C0 Controls and Basic Latin, C1 Controls and
                    // Latin-1 Supplement, then Latin Extended-A; for "de-DE" it stops after the
                    // first two.
                    switch (ci.TwoLetterISOLanguageName)
                    {
                        case "et":
                        case "lv":
                        case "lt":
                            list.Add(s_Table[2]);
                            break;
                    }
                    // C# forbids falling through between non-empty case sections, so each section
                    // ends by jumping to the returning group.
                    goto case "eu";

                case "el": // Greek 
                case "el-GR":
                    // Position 7 is the Greek and Coptic block.
                    list.Add(s_Table[7]);
                    goto case "eu";

                case "az": // Azeri
                case "az-AZ-Cyrl":
                case "be": // Belarusian 
                case "be-BY":
                case "bg": // Bulgarian 
                case "bg-BG":
                case "uz": // Uzbek 
                case "uz-UZ-Cyrl":
                case "kk": // Kazakh 
                case "kk-KZ":
                case "ky": // Kyrgyz 
                case "ky-KG":
                case "mk": // Macedonian 
                case "mk-MK":
                case "ru": // Russian 
                case "ru-RU":
                case "sr": // Serbian 
                case "sr-SP-Cyrl":
                case "sr-BA-Cyrl":
                case "tt": // Tatar 
                case "tt-RU":
                case "uk": // Ukrainian 
                case "uk-UA":
                    // Position 8 is the Cyrillic block; Cyrillic Supplement at position 9 is not
                    // added for any culture.
                    list.Add(s_Table[8]);
                    goto case "eu";

                case "hy": // Armenian 
                case "hy-AM":
                    // Position 10 is Armenian.
                    list.Add(s_Table[10]);
                    goto case "eu";

                case "he": // Hebrew 
                case "he-IL":
                    // Position 11 is Hebrew.
                    list.Add(s_Table[11]);
                    goto case "eu";

                case "ar": // Arabic 
                case "ar-SA":
                case "ar-IQ":
                case "ar-EG":
                case "ar-LY":
                case "ar-DZ":
                case "ar-MA":
                case "ar-TN":
                case "ar-OM":
                case "ar-YE":
                case "ar-SY":
                case "ar-JO":
                case "ar-LB":
                case "ar-KW":
                case "ar-AE":
                case "ar-BH":
                case "ar-QA":
                case "fa": // Farsi 
                case "fa-IR":
                case "ur": // Urdu 
                case "ur-PK":
                case "syr": // Syriac 
                case "syr-SY":
                    // Position 12 is Arabic. The two presentation-form blocks that follow are
                    // looked up through their enum values instead of literal positions, which
                    // equally relies on the table order.
                    list.Add(s_Table[12]);
                    list.Add(s_Table[(int)UnicodeRangeEnum.ArabicPresentationFormsA]);
                    list.Add(s_Table[(int)UnicodeRangeEnum.ArabicPresentationFormsB]);

                    // Only Syriac additionally gets position 13. For "syr-SY" the result is Basic
                    // Latin, Arabic, Arabic Presentation Forms-A, Arabic Presentation Forms-B,
                    // then Syriac.
                    switch (ci.TwoLetterISOLanguageName)
                    {
                        case "syr":
                            list.Add(s_Table[13]);
                            break;
                    }
                    goto case "eu";

                case "mn": // Mongolian 
                case "mn-MN":
                    // Mongolian receives both the Cyrillic block and the Mongolian block.
                    list.Add(s_Table[8]);
                    list.Add(s_Table[(int)UnicodeRangeEnum.Mongolian]);
                    goto case "eu";

                case "ka": // Georgian 
                case "ka-GE":
                    // Georgian adds only its base block, not Georgian Supplement.
                    list.Add(s_Table[(int)UnicodeRangeEnum.Georgian]);
                    goto case "eu";

                case "zh": // Chinese 
                case "zh-CHT":
                case "zh-TW":
                case "zh-CN":
                case "zh-HK":
                case "zh-SG":
                case "zh-MO":
                    // The Chinese and Korean lists share most of these positions. Korean uses
                    // Hangul entries in place of the Bopomofo entries and adds Hangul Syllables.
                    list.Add(s_Table[(int)UnicodeRangeEnum.CJKRadicalsSupplement]);
                    list.Add(s_Table[(int)UnicodeRangeEnum.KangxiRadicals]);
                    list.Add(s_Table[(int)UnicodeRangeEnum.CJKSymbolsandPunctuation]);
                    list.Add(s_Table[(int)UnicodeRangeEnum.Bopomofo]);
                    list.Add(s_Table[(int)UnicodeRangeEnum.BopomofoExtended]);
                    list.Add(s_Table[(int)UnicodeRangeEnum.CJKCompatibility]);
                    list.Add(s_Table[(int)UnicodeRangeEnum.CJKUnifiedIdeographsExtensionA]);
                    list.Add(s_Table[(int)UnicodeRangeEnum.CJKUnifiedIdeographs]);
                    goto case "eu";

                case "ja": // Japanese
                case "ja-JP":
                    // Japanese gets the kana blocks and the halfwidth and fullwidth forms ahead of
                    // the CJK blocks it shares with Chinese and Korean. It has no Bopomofo, Hangul
                    // or CJK Compatibility entry.
                    list.Add(s_Table[(int)UnicodeRangeEnum.Hiragana]);
                    list.Add(s_Table[(int)UnicodeRangeEnum.Katakana]);
                    list.Add(s_Table[(int)UnicodeRangeEnum.KatakanaPhoneticExtensions]);
                    list.Add(s_Table[(int)UnicodeRangeEnum.HalfwidthandFullwidthForms]);
                    list.Add(s_Table[(int)UnicodeRangeEnum.CJKRadicalsSupplement]);
                    list.Add(s_Table[(int)UnicodeRangeEnum.KangxiRadicals]);
                    list.Add(s_Table[(int)UnicodeRangeEnum.CJKSymbolsandPunctuation]);
                    list.Add(s_Table[(int)UnicodeRangeEnum.CJKUnifiedIdeographsExtensionA]);
                    list.Add(s_Table[(int)UnicodeRangeEnum.CJKUnifiedIdeographs]);
                    goto case "eu";

                case "ko": // Korean
                case "ko-KR":
                    list.Add(s_Table[(int)UnicodeRangeEnum.CJKRadicalsSupplement]);
                    list.Add(s_Table[(int)UnicodeRangeEnum.KangxiRadicals]);
                    list.Add(s_Table[(int)UnicodeRangeEnum.CJKSymbolsandPunctuation]);
                    list.Add(s_Table[(int)UnicodeRangeEnum.HangulJamo]);
                    list.Add(s_Table[(int)UnicodeRangeEnum.HangulCompatibilityJamo]);
                    list.Add(s_Table[(int)UnicodeRangeEnum.CJKCompatibility]);
                    list.Add(s_Table[(int)UnicodeRangeEnum.CJKUnifiedIdeographsExtensionA]);
                    list.Add(s_Table[(int)UnicodeRangeEnum.CJKUnifiedIdeographs]);
                    // Korean is the only culture whose list includes Hangul Syllables, which spans
                    // 44032 to 55203.
                    list.Add(s_Table[(int)UnicodeRangeEnum.HangulSyllables]);
                    goto case "eu";

                case "ta": // Tamil
                case "ta-IN":
                    // Tamil, Telugu, Kannada and Thai each add a single block. Hindi, Punjabi,
                    // Gujarati and the other Indic cultures in the final group get only the first
                    // entry.
                    list.Add(s_Table[(int)UnicodeRangeEnum.Tamil]);
                    goto case "eu";

                case "te": // Telugu
                case "te-IN":
                    list.Add(s_Table[(int)UnicodeRangeEnum.Telugu]);
                    goto case "eu";

                case "kn": // Kannada
                case "kn-IN":
                    list.Add(s_Table[(int)UnicodeRangeEnum.Kannada]);
                    goto case "eu";

                case "ms": // Malay
                case "ms-MY":
                case "ms-BN":
                    // Malay adds nothing beyond the first entry.
                    goto case "eu";

                case "th": // Thai
                case "th-TH":
                    list.Add(s_Table[(int)UnicodeRangeEnum.Thai]);
                    goto case "eu";

                // Terminal group and target of every goto case "eu". It copies the list into a new
                // typed array on each call, so a caller changing the returned array does not
                // affect s_Table or later results.
                case "eu": // Basque 
                case "eu-ES":
                case "af": // Afrikaans 
                case "af-ZA":
                case "sw": // Swahili 
                case "sw-KE":
                case "hi": // Hindi 
                case "hi-IN":
                case "pa": // Punjabi 
                case "pa-IN":
                case "gu": // Gujarati 
                case "gu-IN":
                case "mr": // Marathi 
                case "mr-IN":
                case "sa": // Sanskrit 
                case "sa-IN":
                case "kok": // Konkani 
                case "kok-IN":
                case "div": // Divehi 
                case "div-MV":
                case "gl": // Galician 
                case "gl-ES":
                case "id": // Indonesian 
                case "id-ID":
                case "zu-ZA":
                case "xh-ZA":
                case "tn-ZA":
                case "quz-PE":
                case "cy-GB":
                case "mi-NZ":
                case "quz-EC":
                case "ns-ZA":
                case "quz-BO":
                case "mt-MT":
                case "en": // English 
                case "en-US":
                case "en-GB":
                case "en-AU":
                case "en-CA":
                case "en-NZ":
                case "en-ZA":
                case "en-IE":
                case "en-JM":
                case "en-CB":
                case "en-BZ":
                case "en-TT":
                case "en-ZW":
                case "en-PH":
                    return (UnicodeRange[])list.ToArray(typeof(UnicodeRange));

                default:
                    // Any culture name not listed here ends in ArgumentException, including
                    // specific cultures of listed languages such as "en-IN".
                    throw new ArgumentException("Not support culture.");
            }
        }
    }

    /// <summary>
    /// Represents a range of progress values of a task where the task progress values
    /// (usually from 0.0 to 1.0) should be scaled to (e.g. to 0.3 - 0.6).
    /// </summary>
    internal struct ProgressRange
    {
        /// <summary>
        /// The range with NaN values.
        /// </summary>
        public static readonly ProgressRange Empty = new ProgressRange(double.NaN, double.NaN);

        /// <summary>
        /// The range from 0 to 1.
        /// </summary>
        public static readonly ProgressRange Full = new ProgressRange(0, 1);

        /// <summary>
        /// Gets or sets the start of the progress interval.
        /// </summary>
        public double Min;

        /// <summary>
        /// Gets or sets the end of the progress interval.
        /// </summary>
        public double Max;

        /// <summary>
        /// No validation is done: Max may be below Min, which makes Delta negative and
        /// ScaleComplete run backwards.
        /// </summary>
        public ProgressRange(double min, double max)
        {
            Min = min;
            Max = max;
        }

        /// <summary>
        /// Given the task progress value (usually from 0.0 to 1.0), returns the value within the interval
        /// from Min to Max.
        /// </summary>
        /// <param name="complete"></param>
        /// <returns></returns>
        public double ScaleComplete(double complete)
        {
            // Linear interpolation. With Min 0.3, Max 0.6 and complete 0.5 the result is 0.3 + 0.3
            // * 0.5 = 0.45. The input is not clamped, so complete 1.5 gives 0.75, and on Empty the
            // NaN bounds make the result NaN.
            return Min + (Max - Min)*complete;
        }

        public bool IsEmpty
        {
            get
            {
                // NaN never compares equal to anything, including Empty's own fields, so emptiness
                // has to be tested with IsNaN rather than by comparing with Empty.
                return double.IsNaN(Min) || double.IsNaN(Max);
            }
        }

        public double Delta
        {
            get
            {
                // Width of the interval, for example 0.3 for 0.3 to 0.6; it is NaN when the range
                // is empty.
                return Max - Min;
            }
        }
    }

    /// <summary>
    /// Pairs an item with the progress sub-interval that its generation reports into.
    /// </summary>
    internal class GenerateData
    {
        /// <summary>
        /// The C1MultiDocumentItem being generated.
        /// </summary>
        public C1MultiDocumentItem GeneratedItem;

        /// <summary>
        /// Progress range to which progress of the Base Document's CreateDocument should be mapped.
        /// </summary>
        public ProgressRange ProgressRange;

        /// <summary>
        /// Leaves both fields at their defaults: GeneratedItem is null and ProgressRange has Min
        /// and Max 0. That range is not Empty, so IsEmpty is false and ScaleComplete returns 0 for
        /// any finite input until the range is set.
        /// </summary>
        public GenerateData()
        {
        }
    }

    /// <summary>
    /// Provides data for the <see cref="TelviLor.PageGenerated"/> event.
    /// </summary>
    public class PagesEventArgs : EventArgs
    {
        /// <summary>
        /// Index of the first generated page.
        /// </summary>
        int _firstPageIndex;
 
        /// <summary>
        /// Gets a count of generated pages.
        /// </summary>
        int _pageCount;
 
        /// <summary>
        /// Only code in this assembly can construct it. The values are stored without checks and
        /// cannot change afterwards, since the properties have no setters.
        /// </summary>
        internal PagesEventArgs(int firstPageIdx, int pageCount)
        {
            _firstPageIndex = firstPageIdx;
            _pageCount = pageCount;
        }

        /// <summary>
        /// Index of the first generated page.
        /// </summary>
        public int FirstPageIndex { get { return _firstPageIndex; } }

        /// <summary>
        /// Count of generated pages.
        /// </summary>
        public int PageCount { get { return _pageCount; } }
    }

    /// <summary>
    /// Provides data for events in which you need to know the affected <see cref="C1MultiDocumentItem"/>.
    /// </summary>
    public class MultiDocumentItemEventArgs : EventArgs
    {
        /// <summary>
        /// Set once in the constructor, with no null check.
        /// </summary>
        private readonly C1MultiDocumentItem _item;

        internal MultiDocumentItemEventArgs(C1MultiDocumentItem item)
        {
            _item = item;
        }

        /// <summary>
        /// <see cref="C1MultiDocumentItem"/> affected by the event.
        /// </summary>
        public C1MultiDocumentItem Item { get { return _item; } }
    }

    /// <summary>
    /// Provides data for the <see cref="C1MultiDocumentItem.Loaded"/> event.
    /// </summary>
    public class MultiDocumentItemLoadedEventArgs : MultiDocumentItemEventArgs
    {
        /// <summary>
        /// Typed as object, so handlers must cast it to the concrete document type they expect.
        /// </summary>
        readonly object _document;

        /// <summary>
        /// The item goes to the base class, which exposes it through Item; only the document is
        /// stored here.
        /// </summary>
        internal MultiDocumentItemLoadedEventArgs(C1MultiDocumentItem item, object document) :
            base(item)
        {
            _document = document;
        }

        /// <summary>
        /// The <see cref="C1MultiDocumentItem.Document"/> object.
        /// </summary>
        public object Document { get { return _document; } }
    }
}
