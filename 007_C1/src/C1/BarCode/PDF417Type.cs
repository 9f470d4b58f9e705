namespace C1.BarCode
{
    /// <summary>
    /// Specifies the barcode type for a PDF417 barcode.
    /// </summary>
    public enum PDF417Type
    {
        /// <summary>
        /// Normal PDF417.
        /// </summary>
        Normal = 0,

        /// <summary>
        /// Simple PDF417.
        /// </summary>
        Simple = 1,
    }
}
