using System;

namespace GrapeCity.Common
{
    /// <summary>
    /// A license record for a product, as read and verified by <see cref="LicenseData{T}"/>.
    /// </summary>
    internal interface ILicenseData<out T>
        where T : Product
    {
        ActivationState State { get; }
        string LicenseText { get; }
        bool Trial { get; }
        string Edition { get; }
        string Features { get; }
        string Domains { get; }
        string SerialKey { get; }
        bool ShouldNag { get; set; }
        string MachineName { get; }
        string NativeData { get; }
        bool IsRuntime { get; }
        bool IsValid { get; }
        DateTime BaseDate { get; }
        T Product { get; }
        int GetLeftDays();
        void VerifyLicense(out ActivationState state, out string licenseText);
    }
}
