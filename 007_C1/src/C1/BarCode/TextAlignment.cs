namespace C1.BarCode
{
    /// <summary>
    /// Specifies the alignment of a caption text.
    /// </summary>
    public enum TextAlignment
    {
        /// <summary>
        /// Caption text aligned to the left.
        /// </summary>
        Left = 0,

        /// <summary>
        /// Caption text aligned to the center.
        /// </summary>
        Center = 1,

        /// <summary>
        /// Caption text aligned to the right.
        /// </summary>
        Right = 2,
    }
}
