/*
 * Severity levels a license dialog can be shown with.
 */
namespace GrapeCity.Common.Resources
{
    internal enum LicenseDialogKind
    {
        Info,
        Warning,
        Error
    }
}
