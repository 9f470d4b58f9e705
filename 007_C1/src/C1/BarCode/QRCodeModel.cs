namespace C1.BarCode
{
    /// <summary>
    /// Specifies the model for a QRCode barcode.
    /// </summary>
    public enum QRCodeModel
    {
        /// <summary>
        /// Model 1.
        /// </summary>
        Model1 = 1,

        /// <summary>
        /// Model 2.
        /// </summary>
        Model2 = 2,
    }
}
