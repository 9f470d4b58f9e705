namespace C1.BarCode
{
    /// <summary>
    /// Specifies the level of error correction for a DataMatrix barcode.
    /// </summary>
    public enum DataMatrixEccMode
    {
        /// <summary>
        /// Default ECC000 - 140.
        /// </summary>
        ECC000 = 0,

        /// <summary>
        /// No error correction ECC000 - 140.
        /// </summary>
        ECC050 = 1,

        /// <summary>
        /// Default error correction ECC000 - 140.
        /// </summary>
        ECC080 = 2,

        /// <summary>
        /// Error correction with 10% internal codewords ECC000 - 140.
        /// </summary>
        ECC100 = 3,

        /// <summary>
        /// Error correction with more than 10% internal codewords ECC000 - 140.
        /// </summary>
        ECC140 = 4,

        /// <summary>
        /// Error correction for larger symbols, better decoding guarantees than ECC000 - 140.
        /// </summary>
        ECC200 = 5
    }
}
