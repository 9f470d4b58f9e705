namespace C1.BarCode
{
    /// <summary>
    /// Specifies the symbol version for a MicroQRCode barcode.
    /// </summary>
    public enum MicroQRVersion
    {
        /// <summary>
        /// Auto.
        /// </summary>
        Auto = -1,

        /// <summary>
        /// 11x11 modules.
        /// </summary>
        M1 = 1,

        /// <summary>
        /// 13x13 modules.
        /// </summary>
        M2 = 2,

        /// <summary>
        /// 15x15 modules.
        /// </summary>
        M3 = 3,

        /// <summary>
        /// 17x17 modules.
        /// </summary>
        M4 = 4
    }
}
