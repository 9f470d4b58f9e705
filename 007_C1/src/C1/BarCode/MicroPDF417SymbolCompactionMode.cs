namespace C1.BarCode
{
    /// <summary>
    /// Specifies the symbol compaction mode for a MicroPDF417 barcode.
    /// </summary>
    public enum MicroPDF417SymbolCompactionMode
    {
        /// <summary>
        /// Auto.
        /// </summary>
        Auto = 0,

        /// <summary>
        /// Text.
        /// </summary>
        TextCompactionMode = 1,

        /// <summary>
        /// Numeric digits.
        /// </summary>
        NumericCompactionMode = 2,

        /// <summary>
        /// Binary code page 1252.
        /// </summary>
        ByteCompactionMode = 3
    }
}
