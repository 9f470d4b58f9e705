/*
 * Checks the license for a component type and shows the license dialog. Validate returns a valid
 * license when IsAllowedAssembly accepts a caller, and a design-time license when the entry
 * assembly is one of two named hosts. Otherwise it returns a runtime license, showing the dialog
 * or setting ShouldNag at most once per process when the product is not activated. It throws
 * LicenseException unless the state is product- or trial-activated. The last license obtained is
 * kept for the about-box methods.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using C1.Win.Localization;
using GrapeCity.Common;
// ReSharper disable once CheckNamespace

namespace C1.Util.Licensing
{
    /// <summary>
    /// For internal use only. Provides VelteNor Product information to implement licensing model.
    /// </summary>
    internal class ProviderInfo
    {
        /// <summary>
        /// Last license returned by Validate. GetAboutBoxLicenseData reuses it, and ShowAboutBox
        /// passes it to the dialog.
        /// </summary>
        private static ILicenseData<C1Product> _gcLicenseInfo = null;
        private static C1Product _product = new C1WinformProduct();
        /// <summary>
        /// Set the first time the dialog is shown or ShouldNag is marked; from then on, failing
        /// validations do neither.
        /// </summary>
        private static bool _nagged;

        #region Licensing

        /// <summary>
        /// Delegates to Validate with the license dialog enabled.
        /// </summary>
        public ILicenseData<C1Product> GetLicense(Type type, object instance, bool allowExceptions)
        {
            return Validate(type, instance);
        }

        internal static ILicenseData<C1Product> Validate(Type type, object instance)
        {
            return Validate(type, instance, true);
        }

        internal static ILicenseData<C1Product> Validate(Type type, object instance, bool showNagDialog)
        {
            // Matches a full assembly name by its leading text and its trailing public key token.
            bool isAssembly(string assemblyName, string start, string end)
            {
                return (assemblyName.StartsWith(start) && assemblyName.EndsWith("PublicKeyToken=" + end));
            }
            if (C1.Util.Licensing.C1AllowedCallerAttribute.IsAllowedAssembly())
                return new LicenseData<C1Product>(null, true, DateTime.MinValue);

            string entryAssemblyName = Assembly.GetEntryAssembly().FullName;

            // For these hosts the design-time license is verified and returned without the
            // activation test below, so this path never throws LicenseException.
            if (isAssembly(entryAssemblyName, "DesignToolsServer", "31bf3856ad364e35") ||   // VS server
                isAssembly(entryAssemblyName, "testhost", "b03f5f7f11d50a3a"))  // .NET SDK
            {
                C1GCLicenseManager.ValidProductCodes = _product.ValidProductCodes;
                var _designLicense = C1GCLicenseManager.GetDesigntimeLicense();
                var state = ActivationState.NoLicense;
                string msg = "";
                if (_designLicense != null)
                    _designLicense.VerifyLicense(out state, out msg);
                _gcLicenseInfo = _designLicense;
                return _designLicense;
            }

            ILicenseData<C1Product> info = CheckRunTimeLicense();
            if (info.State != ActivationState.ProductActivated && !_nagged)
            {
                // The dialog appears only in an interactive session when showNagDialog is set.
                // Otherwise the not-yet-nagged license is marked ShouldNag.
                if (showNagDialog && (Environment.UserInteractive))
                {
                    // Need to set it here to avoid loop
                    _nagged = true;
                    ShowLicenseDialogCore(info.Product, info.State, info);
                }
                // Show nag screen
                if (!_nagged)
                {
                    info.ShouldNag = true;
                    _nagged = true;
                }
            }
            _gcLicenseInfo = info;
            // A trial-activated license returns normally after any nag; a NoLicense state throws
            // with the license text.
            if (info.State != ActivationState.ProductActivated && info.State != ActivationState.TrialActivated)
                throw new LicenseException(type, instance, info.LicenseText);

            return info;
        }

        [global::System.Reflection.Obfuscation(Exclude = true)]
        internal static string GetAboutBoxLicenseData(Type type, object instance)
        {
            // Produces "name;state;days left", validating first when no license has been cached
            // yet.
            var li = _gcLicenseInfo != null ? _gcLicenseInfo : Validate(type, instance);
            return li.Product.Name + ";" + li.State.ToString() + ";" + li.GetLeftDays();
        }

        [global::System.Reflection.Obfuscation(Exclude = true)]
        internal static void ShowAboutBox(object instance)
        {
            var type = GetC1Type(instance);
            // Should never be null
            if (type != null)
                ShowAboutBox(type, _gcLicenseInfo);
        }

        private static void ShowAboutBox(Type type, ILicenseData<C1Product> licInfo)
        {
            ShowLicenseDialogCore(_product, licInfo.State, licInfo);
        }

        internal static void ShowAboutBox(Type type, ILicenseData<C1Product> licInfo, bool designTime)
        {
            ShowLicenseDialogCore(_product, licInfo.State, licInfo);
        }

        /// <summary>
        /// Walks up from the instance's type to the first type, other than Object, whose assembly
        /// carries C1ProductInfoAttribute. Returns null if no such type exists.
        /// </summary>
        internal static Type GetC1Type(object instance)
        {
            Type type = instance.GetType();
            while (type != null)
            {
                if (type != typeof(Object))
                {
                    if (IsC1Assembly(type.Assembly))
                        return type;
                }
                type = type.BaseType;
            }
            return null;
        }

        /// <summary>
        /// Compares type names only, so an attribute class of that name from any namespace counts.
        /// </summary>
        private static bool IsC1Assembly(Assembly asm)
        {
            object[] attributes = asm.GetCustomAttributes(false);
            foreach (object obj in attributes)
            {
                if (obj.GetType().Name == "C1ProductInfoAttribute")
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the valid product codes before the lookup, then verifies the license found, if any.
        /// </summary>
        private static ILicenseData<C1Product> CheckRunTimeLicense()
        {
            C1GCLicenseManager.ValidProductCodes = _product.ValidProductCodes;
            ILicenseData<C1Product> info = C1GCLicenseManager.GetRuntimeLicense(_product);
            var state = ActivationState.NoLicense;
            string msg = "";
            if (info != null)
                info.VerifyLicense(out state, out msg);

            return info;
        }
        #endregion // Licensing

        /// <summary>
        /// Under the ja-JP UI culture, license text resources switch to the Japanese set in this
        /// assembly. A given license replaces the product argument with its own product. The dialog
        /// is shown modally.
        /// </summary>
        protected static void ShowLicenseDialogCore(C1Product product, ActivationState state, ILicenseData<C1Product> licenseData)
        {
            if (CultureInfo.CurrentUICulture.Name == "ja-JP")
                GrapeCity.Common.Resources.LicenseResource.ResourceManager = new System.Resources.ResourceManager("GrapeCity.Common.Resources.ja.LicenseResource",
                                             Assembly.GetExecutingAssembly());
            if (licenseData != null)
                product = licenseData.Product;

            LicenseDialog<C1Product> ld = new LicenseDialog<C1Product>(product, licenseData, null);
            ld.ShowDialog();
        }
    }
}
