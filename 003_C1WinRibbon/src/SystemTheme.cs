namespace C1.Win.Ribbon
{
    /// <summary>
    /// Specifies the system theme.
    /// </summary>
    internal enum SystemTheme
    {
        /// <summary>
        /// Underlying values follow declaration order.
        /// </summary>
        Aero,
        Basic,
        Classic,
        XP
    }
}
