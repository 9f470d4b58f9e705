namespace C1.BarCode
{
    /// <summary>
    /// Specifies the symbol version for a MicroPDF417 barcode.
    /// </summary>
    public enum MicroPDF417SymbolVersion
    {
        /// <summary>
        /// Column Prior: auto.
        /// </summary>
        ColumnPriorAuto = 0,

        /// <summary>
        /// Row Prior: auto.
        /// </summary>
        RowPriorAuto = 1,

        /// <summary>
        /// Rows 11, columns 1, error correction 6, data area 51.
        /// </summary>
        Version1X11 = 2,

        /// <summary>
        /// Rows 14, columns 1, error correction 8, data area 70.
        /// </summary>
        Version1X14 = 3,

        /// <summary>
        /// Rows 17, columns 1, error correction 10, data area 103.
        /// </summary>
        Version1X17 = 4,

        /// <summary>
        /// Rows 20, columns 1, error correction 12, data area 136.
        /// </summary>
        Version1X20 = 5,

        /// <summary>
        /// Rows 24, columns 1, error correction 14, data area 194.
        /// </summary>
        Version1X24 = 6,

        /// <summary>
        /// Rows 28, columns 1, error correction 16, data area 288.
        /// </summary>
        Version1X28 = 7,

        /// <summary>
        /// Rows 8, columns 2, error correction 6, data area 87.
        /// </summary>
        Version2X8 = 8,

        /// <summary>
        /// Rows 11, columns 2, error correction 8, data area 126.
        /// </summary>
        Version2X11 = 9,

        /// <summary>
        /// Rows 14, columns 2, error correction 10, data area 182.
        /// </summary>
        Version2X14 = 10,

        /// <summary>
        /// Rows 17, columns 2, error correction 12, data area 231.
        /// </summary>
        Version2X17 = 11,

        /// <summary>
        /// Rows 20, columns 2, error correction 14, data area 279.
        /// </summary>
        Version2X20 = 12,

        /// <summary>
        /// Rows 23, columns 2, error correction 16, data area 347.
        /// </summary>
        Version2X23 = 13,

        /// <summary>
        /// Rows 26, columns 2, error correction 18, data area 479.
        /// </summary>
        Version2X26 = 14,

        /// <summary>
        /// Rows 6, columns 3, error correction 6, data area 117.
        /// </summary>
        Version3X6 = 15,

        /// <summary>
        /// Rows 8, columns 3, error correction 8, data area 160.
        /// </summary>
        Version3X8 = 16,

        /// <summary>
        /// Rows 10, columns 3, error correction 8, data area 200.
        /// </summary>
        Version3X10 = 17,

        /// <summary>
        /// Rows 12, columns 3, error correction 10, data area 244.
        /// </summary>
        Version3X12 = 18,

        /// <summary>
        /// Rows 15, columns 3, error correction 12, data area 311.
        /// </summary>
        Version3X15 = 19,

        /// <summary>
        /// Rows 20, columns 3, error correction 16, data area 435.
        /// </summary>
        Version3X20 = 20,

        /// <summary>
        /// Rows 26, columns 3, error correction 20, data area 587.
        /// </summary>
        Version3X26 = 21,

        /// <summary>
        /// Rows 32, columns 3, error correction 24, data area 835.
        /// </summary>
        Version3X32 = 22,

        /// <summary>
        /// Rows 38, columns 3, error correction 28, data area 1155.
        /// </summary>
        Version3X38 = 23,

        /// <summary>
        /// Rows 44, columns 3, error correction 32, data area 1519.
        /// </summary>
        Version3X44 = 24,

        /// <summary>
        /// Rows 4, columns 4, error correction 6, data area 163.
        /// </summary>
        Version4X4 = 25,

        /// <summary>
        /// Rows 6, columns 4, error correction 8, data area 227.
        /// </summary>
        Version4X6 = 26,

        /// <summary>
        /// Rows 8, columns 4, error correction 10, data area 256.
        /// </summary>
        Version4X8 = 27,

        /// <summary>
        /// Rows 10, columns 4, error correction 12, data area 343.
        /// </summary>
        Version4X10 = 28,

        /// <summary>
        /// Rows 12, columns 4, error correction 14, data area 476.
        /// </summary>
        Version4X12 = 29,

        /// <summary>
        /// Rows 15, columns 4, error correction 16, data area 587.
        /// </summary>
        Version4X15 = 30,

        /// <summary>
        /// Rows 20, columns 4, error correction 20, data area 799.
        /// </summary>
        Version4X20 = 31,

        /// <summary>
        /// Rows 26, columns 4, error correction 24, data area 1159.
        /// </summary>
        Version4X26 = 32,

        /// <summary>
        /// Rows 32, columns 4, error correction 28, data area 1559.
        /// </summary>
        Version4X32 = 33,

        /// <summary>
        /// Rows 38, columns 4, error correction 32, data area 1935.
        /// </summary>
        Version4X38 = 34,

        /// <summary>
        /// Rows 44, columns 4, error correction 36, data area 2255.
        /// </summary>
        Version4X44 = 35
    }
}
