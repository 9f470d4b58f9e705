/*
 * Connects these license checks to the .NET component licensing model.
 * GcNetFxLicenseProvider<T>.GetLicense fetches license data through the overridable
 * GetLicenseCore, which by default returns the runtime license from GcLicenseManager<T>, and then
 * verifies it. When exceptions are allowed, it may show a dialog, end the process, or throw a
 * LicenseException if no data is found. It returns a GcNetFxLicense whose key is the verification
 * text. Subclasses change the behaviour by overriding the hook methods, and the static helper
 * field limits the default ShowLicenseDialog to a single ShowLicenseDialogCore call per closed
 * generic type.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Text;
using GrapeCity.Common.Resources;
using System.Security.Cryptography;

namespace GrapeCity.Common
{
    /// <summary>
    ///	Combines .NET license and GC CLM license
    /// </summary>
    internal class GcNetFxLicense : System.ComponentModel.License
    {
        private string licenseKey;

        /// <summary>
        /// Initializes a new instance of the License class and sets the LicenseKey property to the specified value.
        /// </summary>
        /// <param name="licenseKey"></param>
        public GcNetFxLicense(string licenseKey)
        {
            this.licenseKey = licenseKey;
        }

        /// <summary>
        /// Gets the license key.
        /// </summary>
        public override string LicenseKey
        {
            get
            {
                return licenseKey;
            }
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public override void Dispose()
        {
        }
    }

    /// <summary>
    /// Provides properties and methods for .NET licensing, with product validation.
    /// </summary>
    internal class GcNetFxLicenseProvider<T> : LicenseProvider where T : Product, new()
    {
        /// <summary>
        /// Shared by all provider instances for the same T; once it is set, later calls to the
        /// default ShowLicenseDialog do nothing.
        /// </summary>
        private static ShowLicenseHelper _showLicenseHelper;

        /// <summary>
        /// Gets a .NET license.
        /// </summary>
        /// <param name="context">The <see cref="LicenseContext"/> object.</param>
        /// <param name="type">The type of component.</param>
        /// <param name="instance">The component context (must be an instance of a Control or Component).</param>
        /// <param name="allowExceptions">Whether to show the license dialog or return without doing anything</param>
        /// <returns>A .NET License object</returns>
        public sealed override System.ComponentModel.License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            ILicenseData<T> licenseData = null;
            try
            {
                licenseData = GetLicenseCore(context, type, instance);
            }
            catch (Exception ex)
            {
                // When exceptions are allowed, IO and access errors are rethrown as new exceptions
                // of the same type, without the original message or stack, and anything else is
                // rethrown unchanged. When they are not allowed, the error is swallowed and
                // handled as if there were no license.
                if (allowExceptions)
                {
                    if (ex is IOException)
                        throw new IOException();
                    if (ex is UnauthorizedAccessException)
                        throw new UnauthorizedAccessException();
                    throw;
                }
            }
            // With no license data, a call that allows exceptions shows the no-license dialog if
            // GetNoLicenseData supplies data, and then throws; a call that does not allow
            // exceptions returns null.
            if (licenseData == null)
            {
                if (allowExceptions)
                {
                    String errorMessage = null;
                    licenseData = GetNoLicenseData();
                    if (licenseData != null)
                    {
                        ShowLicenseDialog(licenseData.Product, ActivationState.NoLicense, licenseData, instance);
                        //show no license dialog, and then throw exception
                        LicenseDialogWebLinkTarget LandingPageType;
                        errorMessage = LicenseResource.GetDialogBodyText(licenseData.Product, licenseData.IsRuntime, ActivationState.NoLicense, 0, out LandingPageType);
                    }
                    else if (instance != null)
                    {
                        // Picks the RunNotExistBody or DesignNotExistBody resource according to
                        // the usage mode and fills in the component's type name.
                        var key = (LicenseManager.UsageMode == LicenseUsageMode.Runtime ? "Run" : "Design") + "NotExistBody";
                        key = LicenseResource.ResourceManager.GetString(key, LicenseResource.Culture);
                        errorMessage = string.Format(key, instance.GetType().ToString());
                    }
                    throw new LicenseException(type, instance, errorMessage);
                }
                return null;
            }
            var product = licenseData.Product;
            ActivationState state;
            string licenseString;
            // State and text come from a fresh verification, and the text becomes the key of the
            // returned license.
            licenseData.VerifyLicense(out state, out licenseString);
            if (allowExceptions)
            {
                if (ShouldShowLicenseDialog(product, state, licenseData, instance))
                    ShowLicenseDialog(product, state, licenseData, instance);
                // Only runtime licenses can end the process; a design-time failure at most shows
                // the dialog.
                if (licenseData.IsRuntime && ShouldEndApplication(product, state, licenseData, instance))
                    EndApplication(product, state, licenseData, instance);

            }
            return new GcNetFxLicense(licenseString);
        }

        /// <summary>
        /// Override point for choosing which license data to check; by default the context, type
        /// and instance are ignored.
        /// </summary>
        protected virtual ILicenseData<T> GetLicenseCore(LicenseContext context, Type type, object instance)
        {
            return GetRuntimeLicenseCore();
        }

        protected virtual ILicenseData<T> GetRuntimeLicenseCore()
        {
            return GcLicenseManager<T>.RunTimeLicense;
        }

        public virtual void ShowLicenseDialog(T product, ActivationState state, ILicenseData<T> licenseData, object instance)
        {
            if (_showLicenseHelper == null)
                _showLicenseHelper = new ShowLicenseHelper(this, product, state, licenseData, instance);
        }

        /// <summary>
        /// By default every state except an activated product license shows the dialog, including
        /// an active trial.
        /// </summary>
        protected virtual bool ShouldShowLicenseDialog(T product, ActivationState state, ILicenseData<T> licenseData, object instance)
        {
            return state != ActivationState.ProductActivated;
        }

        protected virtual void ShowLicenseDialogCore(T product, ActivationState state, ILicenseData<T> licenseData, object instance)
        {
        }

        /// <summary>
        /// Returns the title, the dialog kind and a message built from the header, the body, a
        /// detail header, a dashed separator and the detail info, with blank lines between them;
        /// the landing page target produced with the body text is discarded.
        /// </summary>
        protected Tuple<string, LicenseDialogKind, string> BuildDialogContents(T product, ActivationState state, ILicenseData<T> licenseData)
        {
            var isRuntime = licenseData.IsRuntime;
            var leftDays = licenseData.GetLeftDays();

            var title = LicenseResource.GetDialogTitle();
            var dialogKind = LicenseResource.GetDialogKind(state);
            var headerText = LicenseResource.GetDialogHeaderText(product, isRuntime, state, leftDays);
            LicenseDialogWebLinkTarget LandingPageType;
            var bodyText = LicenseResource.GetDialogBodyText(product, isRuntime, state, leftDays, out LandingPageType);
            var detailHeaderText = LicenseResource.GetDialogDetailHeaderText();
            var detailInfo = LicenseResource.GetDialogDetailInfo(product, isRuntime, state, licenseData.BaseDate, licenseData.MachineName, licenseData.SerialKey);
            var message = $"{headerText}{Environment.NewLine}{Environment.NewLine}{bodyText}{Environment.NewLine}"
                                  + $"{Environment.NewLine}{detailHeaderText}{Environment.NewLine}--------------------------------------------------------------"
                                  + $"{Environment.NewLine}{detailInfo}";

            return new Tuple<string, LicenseDialogKind, string>(title, dialogKind, message);
        }

        /// <summary>
        /// An active trial keeps the application running, unlike expired, invalid or missing
        /// licenses.
        /// </summary>
        protected virtual bool ShouldEndApplication(T product, ActivationState state, ILicenseData<T> licenseData, object instance)
        {
            return state != ActivationState.ProductActivated && state != ActivationState.TrialActivated;
        }

        protected virtual void EndApplication(T product, ActivationState state, ILicenseData<T> licenseData, object instance)
        {
            // Ends the process at once with exit code 0 instead of raising an exception.
            Environment.Exit(0);
        }

        /// <summary>
        /// True only when the entry assembly's full name starts with UserControlTestContainer,
        /// compared case-insensitively; a null entry assembly gives false.
        /// </summary>
        protected virtual bool VerifyDesignTimeEnvironment()
        {
            var entryAssembly = Assembly.GetEntryAssembly();
            if (entryAssembly != null && entryAssembly.FullName.StartsWith("UserControlTestContainer", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returning null makes GetLicense skip the no-license dialog and build its exception
        /// message from a resource instead.
        /// </summary>
        protected virtual ILicenseData<T> GetNoLicenseData()
        {
            return null;
        }

        /// <summary>
        /// Starts an activation tool from a fixed path under the common application data folder
        /// through the shell, and does nothing if that file does not exist.
        /// </summary>
        internal static void RunActivateTool()
        {
            var clmtoolPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "GrapeCity", "gclm", "gclm.exe");
            if (File.Exists(clmtoolPath))
            {
                var startInfo = new ProcessStartInfo
                {
                    FileName = clmtoolPath,
                    UseShellExecute = true
                };
                Process.Start(startInfo);
            }
        }

        /// <summary>
        /// Its constructor calls the dialog hook, so creating an instance is what shows the dialog.
        /// </summary>
        private class ShowLicenseHelper
        {
            public ShowLicenseHelper(GcNetFxLicenseProvider<T> provider, T product, ActivationState state, ILicenseData<T> licenseData, object instance)
            {
                provider.ShowLicenseDialogCore(product, state, licenseData, instance);
            }
        }
    }
}
