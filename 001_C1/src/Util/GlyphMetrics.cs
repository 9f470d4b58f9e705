namespace C1.Util
{
    /// <summary>
    /// A character mapped to a glyph of a <see cref="FontSubSet"/>: the character (or its code
    /// point for supplementary characters), the glyph index and the advance width in font units.
    /// </summary>
    public struct GlyphMetrics
    {
        public static readonly GlyphMetrics Empty = new GlyphMetrics();

        public char Char;
        public int CharCode;
        public char Index;
        public int Width;

        /// <summary>
        /// Gets whether no character was mapped (neither Char nor CharCode is set).
        /// </summary>
        public bool IsEmpty
        {
            get { return Char == '\0' && CharCode == 0; }
        }
    }
}
