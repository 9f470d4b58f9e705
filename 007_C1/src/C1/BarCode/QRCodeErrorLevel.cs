namespace C1.BarCode
{
    /// <summary>
    /// Specifies the error correction level for a QRCode barcode.
    /// </summary>
    public enum QRCodeErrorLevel
    {
        /// <summary>
        /// Low error correction level.
        /// </summary>
        Low = 0,

        /// <summary>
        /// Medium error correction level.
        /// </summary>
        Medium = 1,

        /// <summary>
        /// Quality error correction level.
        /// </summary>
        Quality = 2,

        /// <summary>
        /// High error correction level.
        /// </summary>
        High = 3,
    }
}
