using C1.Win;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Specifies the gradient coloring to use on the tool tip.
    /// </summary>
    public enum ToolTipGradient
    {
        /// <summary>
        /// Tool tip with no gradient coloring.
        /// </summary>
        None,
        /// <summary>
        /// Select a color based on the visual styles of the user's operating system.
        /// </summary>
        Automatic = 1,
        /// <summary>
        /// Use a silver color.
        /// </summary>
        Silver,
        /// <summary>
        /// Use a blue color.
        /// </summary>
        Blue,
        /// <summary>
        /// Use a gold color.
        /// </summary>
        Gold,
        /// <summary>
        /// Use an olive color.
        /// </summary>
        Olive,
        /// <summary>
        /// Use a Windows Vista Basic like color.
        /// </summary>
        Vista
    }
}
