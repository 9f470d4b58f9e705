namespace C1.BarCode
{
    /// <summary>
    /// Specifies the symbol size for a DataMatrix Ecc 200 barcode.
    /// </summary>
    public enum DataMatrixEcc200SymbolSize
    {
        /// <summary>
        /// Square Auto.
        /// </summary>
        SquareAuto = -2,

        /// <summary>
        /// Rectangular Auto.
        /// </summary>
        RectangularAuto = -1,

        /// <summary>
        /// 10x10 modules.
        /// </summary>
        Square10 = 0,

        /// <summary>
        /// 12x12 modules.
        /// </summary>
        Square12 = 1,

        /// <summary>
        /// 14x14 modules.
        /// </summary>
        Square14 = 2,

        /// <summary>
        /// 16x16 modules.
        /// </summary>
        Square16 = 3,

        /// <summary>
        /// 18x18 modules.
        /// </summary>
        Square18 = 4,

        /// <summary>
        /// 20x20 modules.
        /// </summary>
        Square20 = 5,

        /// <summary>
        /// 22x22 modules.
        /// </summary>
        Square22 = 6,

        /// <summary>
        /// 24x24 modules.
        /// </summary>
        Square24 = 7,

        /// <summary>
        /// 26x26 modules.
        /// </summary>
        Square26 = 8,

        /// <summary>
        /// 32x32 modules.
        /// </summary>
        Square32 = 9,

        /// <summary>
        /// 36x36 modules.
        /// </summary>
        Square36 = 10,

        /// <summary>
        /// 40x40 modules.
        /// </summary>
        Square40 = 11,

        /// <summary>
        /// 44x44 modules.
        /// </summary>
        Square44 = 12,

        /// <summary>
        /// 48x48 modules.
        /// </summary>
        Square48 = 13,

        /// <summary>
        /// 52x52 modules.
        /// </summary>
        Square52 = 14,

        /// <summary>
        /// 64x64 modules.
        /// </summary>
        Square64 = 15,

        /// <summary>
        /// 72x72 modules.
        /// </summary>
        Square72 = 16,

        /// <summary>
        /// 80x80 modules.
        /// </summary>
        Square80 = 17,

        /// <summary>
        /// 88x88 modules.
        /// </summary>
        Square88 = 18,

        /// <summary>
        /// 96x96 modules.
        /// </summary>
        Square96 = 19,

        /// <summary>
        /// 104x104 modules.
        /// </summary>
        Square104 = 20,

        /// <summary>
        /// 120x120 modules.
        /// </summary>
        Square120 = 21,

        /// <summary>
        /// 132x132 modules.
        /// </summary>
        Square132 = 22,

        /// <summary>
        /// 144x144 modules.
        /// </summary>
        Square144 = 23,

        /// <summary>
        /// 18x8 modules.
        /// </summary>
        Rectangular8x18 = 24,

        /// <summary>
        /// 32x8 modules.
        /// </summary>
        Rectangular8x32 = 25,

        /// <summary>
        /// 26x12 modules.
        /// </summary>
        Rectangular12x26 = 26,

        /// <summary>
        /// 36x12 modules.
        /// </summary>
        Rectangular12x36 = 27,

        /// <summary>
        /// 36x16 modules.
        /// </summary>
        Rectangular16x36 = 28,

        /// <summary>
        /// 48x16 modules.
        /// </summary>
        Rectangular16x48 = 29
    }
}
