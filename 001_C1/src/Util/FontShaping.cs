namespace C1.Util
{
    /// <summary>
    /// Script properties of text used when fonts are chosen and shaped.
    /// </summary>
    internal static class FontShaping
    {
        /// <summary>
        /// Gets whether the character belongs to a right-to-left script: Hebrew, Arabic, Syriac,
        /// Thaana, NKo, Samaritan, Mandaic and the Hebrew/Arabic presentation forms.
        /// </summary>
        public static bool IsRightToLeft(char ch)
        {
            return (ch >= 0x0590 && ch <= 0x08FF) || (ch >= 0xFB1D && ch <= 0xFDFF) || (ch >= 0xFE70 && ch <= 0xFEFF);
        }

        /// <summary>
        /// Gets whether the text holds at least one right-to-left character.
        /// </summary>
        public static bool IsRightToLeft(string text)
        {
            if (text != null)
                foreach (char ch in text)
                    if (IsRightToLeft(ch))
                        return true;
            return false;
        }
    }
}
