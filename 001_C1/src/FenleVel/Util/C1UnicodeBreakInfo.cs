namespace C1.FenleVel.Util
{
	internal partial class C1UnicodeBreakInfo
	{
		/// <summary>
		/// These values are ordinals into the break-class ordering and follow the class order of
		/// the Unicode line-breaking rules; renumbering one shifts every lookup that uses these
		/// codes as an index.
		/// </summary>
		public const byte BC_BK = 0; // Mandatory Break
		public const byte BC_CR = 1; // Carriage Return
		public const byte BC_LF = 2; // Line Feed 
		public const byte BC_CM = 3; // Attached Characters and Combining Marks
		public const byte BC_NL = 4; // Next Line 
		public const byte BC_SG = 5; // Surrogates
		public const byte BC_WJ = 6; // Word Joiner 
		public const byte BC_ZW = 7; // Zero Width Space 
		public const byte BC_GL = 8; // Non-breaking (Glue) 
		public const byte BC_SP = 9; // Space 
		public const byte BC_B2 = 10; // Break Opportunity Before and After 
		public const byte BC_BA = 11; // Break Opportunity After 
		public const byte BC_BB = 12; // Break Opportunity Before 
		public const byte BC_HY = 13; // Hyphen 
		public const byte BC_CB = 14; // Contingent Break Opportunity
		public const byte BC_CL = 15; // Closing Punctuation 
		public const byte BC_EX = 16; // Exclamation/Interrogation 
		public const byte BC_IN = 17; // Inseparable Characters 
		public const byte BC_NS = 18; // Non-starters 
		public const byte BC_OP = 19; // Opening Punctuation 
		public const byte BC_QU = 20; // Charaters Quatatation 
		public const byte BC_IS = 21; // Infix separator (numeric) 
		public const byte BC_NU = 22; // Numeric 
		public const byte BC_PO = 23; // Postfix (numeric) 
		public const byte BC_PR = 24; // Prefix (numeric) 
		public const byte BC_SY = 25; // Masquerading divison slash 
		public const byte BC_AI = 26; // Ambigious (Alphbetic or Ideograph) 
		public const byte BC_AL = 27; // Orinary Alphabetic and Symbol Characters
		public const byte BC_H2 = 28; // Korean Hangul LV 
		public const byte BC_H3 = 29; // Korean Hangul LVT 
		public const byte BC_ID = 30; // Ideograph 
		public const byte BC_JL = 31; // Hangul L Jamo 
		public const byte BC_JV = 32; // Hangul V Jamo 
		public const byte BC_JT = 33; // Hangul T Jamo 
		public const byte BC_SA = 34; // Complex Context (South East Asian) 
		public const byte BC_XX = 35; // Unknown 

        /// <summary>
        /// Classifies one char in isolation and does not check that a high half is followed by a
        /// low half.
        /// </summary>
        public static C1.FenleVel.Util.C1SurrogateTypeEnum GetSurrogateType(char c)
        {
            // UTF-16 reserves U+D800 to U+DFFF for surrogate halves, so any char outside this
            // range is a complete code unit on its own.
            if (c >= '\uD800' && c <= '\uDFFF')
            {
                // U+D800 to U+DBFF are high (leading) halves and U+DC00 to U+DFFF are low
                // (trailing) halves; e.g. U+1F600 is stored as D83D then DE00.
                if (c <= '\uDBFF')
                {
                    return C1SurrogateTypeEnum.High;
                }
                else
                {
                    return C1SurrogateTypeEnum.Low;
                }
            }
            else
            {
                return C1.FenleVel.Util.C1SurrogateTypeEnum.None;
            }
        }
	}
}
