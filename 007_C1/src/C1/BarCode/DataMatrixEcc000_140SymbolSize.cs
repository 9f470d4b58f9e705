namespace C1.BarCode
{
    /// <summary>
    /// Specifies the symbol size for a DataMatrix Ecc 000 - 140 barcode.
    /// </summary>
    public enum DataMatrixEcc000_140SymbolSize
    {
        /// <summary>
        /// Auto.
        /// </summary>
        Auto = -1,

        /// <summary>
        /// 9x9 modules.
        /// </summary>
        Square9 = 0,

        /// <summary>
        /// 11x11 modules.
        /// </summary>
        Square11 = 1,

        /// <summary>
        /// 13x13 modules.
        /// </summary>
        Square13 = 2,

        /// <summary>
        /// 15x15 modules.
        /// </summary>
        Square15 = 3,

        /// <summary>
        /// 17x17 modules.
        /// </summary>
        Square17 = 4,

        /// <summary>
        /// 19x19 modules.
        /// </summary>
        Square19 = 5,

        /// <summary>
        /// 21x21 modules.
        /// </summary>
        Square21 = 6,

        /// <summary>
        /// 23x23 modules.
        /// </summary>
        Square23 = 7,

        /// <summary>
        /// 25x25 modules.
        /// </summary>
        Square25 = 8,

        /// <summary>
        /// 27x27 modules.
        /// </summary>
        Square27 = 9,

        /// <summary>
        /// 29x29 modules.
        /// </summary>
        Square29 = 10,

        /// <summary>
        /// 31x31 modules.
        /// </summary>
        Square31 = 11,

        /// <summary>
        /// 33x33 modules.
        /// </summary>
        Square33 = 12,

        /// <summary>
        /// 35x35 modules.
        /// </summary>
        Square35 = 13,

        /// <summary>
        /// 37x37 modules.
        /// </summary>
        Square37 = 14,

        /// <summary>
        /// 39x39 modules.
        /// </summary>
        Square39 = 15,

        /// <summary>
        /// 41x41 modules.
        /// </summary>
        Square41 = 16,

        /// <summary>
        /// 43x43 modules.
        /// </summary>
        Square43 = 17,

        /// <summary>
        /// 45x45 modules.
        /// </summary>
        Square45 = 18,

        /// <summary>
        /// 47x47 modules.
        /// </summary>
        Square47 = 19,

        /// <summary>
        /// 49x49 modules.
        /// </summary>
        Square49 = 20
    }
}
