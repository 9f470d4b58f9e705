namespace C1.BarCode
{
    /// <summary>
    /// Specifies the encoding mode for a DataMatrix Ecc 200 barcode.
    /// </summary>
    public enum DataMatrixEcc200EncodingMode
    {
        /// <summary>
        /// Auto.
        /// </summary>
        Auto = -1,

        /// <summary>
        /// ASCII.
        /// </summary>
        ASCII = 0,

        /// <summary>
        /// C40.
        /// </summary>
        C40 = 1,

        /// <summary>
        /// Text.
        /// </summary>
        Text = 2,

        /// <summary>
        /// Ansi X12.
        /// </summary>
        X12 = 3,

        /// <summary>
        /// EDIFACT.
        /// </summary>
        EDIFACT = 4,

        /// <summary>
        /// Base256.
        /// </summary>
        Base256 = 5,
    }
}
