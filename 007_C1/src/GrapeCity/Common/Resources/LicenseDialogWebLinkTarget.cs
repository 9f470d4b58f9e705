namespace GrapeCity.Common.Resources
{
    /// <summary>
    /// The web page the licence dialog may offer to open; None hides the link.
    /// </summary>
    internal enum LicenseDialogWebLinkTarget
    {
        /// <summary>
        /// No web link avaliable.
        /// </summary>
        None,
        /// <summary>
        /// Goto web FAQ.
        /// </summary>
        GotoWebFAQ,
        /// <summary>
        /// Goto web activation page.
        /// </summary>
        GotoWebActivation,
        /// <summary>
        /// Goto online shop.
        /// </summary>
        GotoWebShop
    }
}
