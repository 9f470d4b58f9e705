namespace C1.BarCode
{
    /// <summary>
    /// Specifies the error correction level for a MicroQRCode barcode.
    /// </summary>
    public enum MicroQRCodeErrorLevel
    {
        /// <summary>
        /// No correction level.
        /// </summary>
        None = -1,

        /// <summary>
        /// Low error correction level.
        /// </summary>
        L = 1,

        /// <summary>
        /// Medium error correction level.
        /// </summary>
        M = 0,

        /// <summary>
        /// Quality error correction level.
        /// </summary>
        Q = 3,
    }
}
