namespace C1.BarCode
{
    /// <summary>
    /// Specifies the content structure for a MicroQRCode barcode.
    /// </summary>
    public enum MicroQRCodeMask
    {
        /// <summary>
        /// Auto.
        /// </summary>
        Auto = -1,

        /// <summary>
        /// Mask00 -- (y + 2x) mod 4 = 0.
        /// </summary>
        Mask00 = 0,

        /// <summary>
        /// Mask01 -- y mod 2 = 0.
        /// </summary>
        Mask01 = 1,

        /// <summary>
        /// Mask10 -- (floor(y/2) + floor(x/3)) mod 2 = 0.
        /// </summary>
        Mask10 = 2,

        /// <summary>
        /// Mask11 -- ((xy) mod 3 + xy) mod 2 = 0.
        /// </summary>
        Mask11 = 3
    }
}
