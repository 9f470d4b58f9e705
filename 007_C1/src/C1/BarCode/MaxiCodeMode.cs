namespace C1.BarCode
{
    /// <summary>
    /// Specifies the MaxiCode mode.
    /// </summary>
    public enum MaxiCodeMode
    {
        /// <summary>
        /// Standard symbol with Standard Secondary data message.
        /// </summary>
        Mode2 = 2,

        /// <summary>
        /// Standard symbol with Enhanced Secondary data message.
        /// </summary>
        Mode3 = 3,

        /// <summary>
        /// Full EEC standard error correction mode.
        /// </summary>
        Mode4 = 4,

        /// <summary>
        /// Enhanced EEC error correction mode.
        /// </summary>
        Mode5 = 5,

        /// <summary>
        /// Enhanced EEC error correction mode for reader programming.
        /// </summary>
        Mode6 = 6
    }
}
