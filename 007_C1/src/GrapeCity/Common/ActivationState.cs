using System;

namespace GrapeCity.Common
{
    /// <summary>
    /// Enum used by <see cref="LicenseData"/>.
    /// </summary>
    internal enum ActivationState
    {
        /// <summary>
        /// Only ProductActivated and TrialActivated let validation pass without an exception.
        /// </summary>
        NoLicense = 0,
        InvalidLicense = 1,
        ProductActivated = 2,
        ProductExpired = 3,
        TrialActivated = 4,
        TrialExpired = 5
    }
}
