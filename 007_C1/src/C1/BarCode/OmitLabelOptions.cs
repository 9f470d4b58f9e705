namespace C1.BarCode
{
    /// <summary>
    /// Specifies the ability to omit label and/or checksum label.
    /// </summary>
    internal enum OmitLabelOptions
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,
        /// <summary>
        /// Omit label.
        /// </summary>
        OmitLabel = 1,
        /// <summary>
        /// Omit checksum label.
        /// </summary>
        OmitCheckSumLabel = 2
    }
}
