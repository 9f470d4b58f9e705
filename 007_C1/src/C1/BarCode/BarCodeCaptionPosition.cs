namespace C1.BarCode
{
    /// <summary>
    /// Specifies the position of a caption relative to a barcode.
    /// </summary>
    public enum BarCodeCaptionPosition
    {
        /// <summary>
        /// No caption.
        /// </summary>
        None = 0,

        /// <summary>
        /// Caption above.
        /// </summary>
        Above = 1,

        /// <summary>
        /// Caption below.
        /// </summary>
        Below = 2
    }
}
