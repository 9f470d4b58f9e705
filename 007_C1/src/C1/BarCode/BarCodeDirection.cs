namespace C1.BarCode
{
    /// <summary>
    /// Specifies the direction to print a barcode.
    /// </summary>
    public enum BarCodeDirection
    {
        /// <summary>
        /// From left to right.
        /// </summary>
        LeftToRight = 0,

        /// <summary>
        /// From right to left.
        /// </summary>
        RightToLeft = 1,

        /// <summary>
        /// From top to bottom.
        /// </summary>
        TopToBottom = 2,

        /// <summary>
        /// From bottom to top.
        /// </summary>
        BottomToTop = 3,
    }
}
