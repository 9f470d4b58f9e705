/*
 * Checks product licensing for the controls and shows license dialogs. Validate is the central
 * path: allowed callers get a new LicenseData with no lookup; a designer tools server or test host
 * entry assembly gets the design-time license; anything else gets the verified runtime license. On
 * the runtime path the user is nagged at most once per process, and LicenseException is thrown
 * unless the state is activated or trial. Each result is cached in static fields, which the
 * about-box members read later, so all instances share the same state.
 */
using System;
using System.ComponentModel;
using System.Reflection;

using GrapeCity.Common;
using GrapeCity.Common.Resources;

namespace C1.Util.Licensing
{
    internal class ProviderInfo
    {
        #region Instance data

        /// <summary>
        /// Last license result stored by Validate, and null until Validate first stores one; the
        /// about-box members read it so they need not validate again.
        /// </summary>
        private static ILicenseData<C1Product> _gcLicenseInfo = null;

        #endregion

        #region Internal instance data

        /// <summary>
        /// Set the first time a runtime license that is not ProductActivated is seen, whether a
        /// dialog was shown or ShouldNag was set; it is never reset, so this happens once per
        /// process.
        /// </summary>
        private static bool _nagged;
        /// <summary>
        /// Its ValidProductCodes are given to the license manager before every lookup, and it is
        /// the default product shown by the dialogs.
        /// </summary>
        private static C1Product _product = new C1WinformProduct();

        #endregion

        #region Used by developer

        /// <summary>
        /// allowExceptions is ignored; this is the same as Validate with the nag dialog enabled, so
        /// it can still throw LicenseException.
        /// </summary>
        public ILicenseData<C1Product> GetLicense(Type type, object instance, bool allowExceptions)
        {
            return Validate(type, instance);
        }

        #endregion

        #region Used by designer and runtime

        internal static ILicenseData<C1Product> Validate(Type type, object instance)
        {
            return Validate(type, instance, true);
        }

        internal static ILicenseData<C1Product> Validate(Type type, object instance, bool showNagDialog)
        {
            // Matches an assembly full name by its leading simple name and its trailing public key
            // token, e.g. a name starting with "testhost" and ending
            // "PublicKeyToken=b03f5f7f11d50a3a" passes.
            bool isAssembly(string assemblyName, string start, string end)
            {
                return assemblyName.StartsWith(start) && assemblyName.EndsWith("PublicKeyToken=" + end);
            }

            // Allowed callers skip every lookup, dialog and cache update.
            if (C1AllowedCallerAttribute.IsAllowedAssembly())
            {
                return new LicenseData<C1Product>(null, true, DateTime.MinValue);
            }

            string entryAssemblyName = Assembly.GetEntryAssembly().FullName;

            //Show design time license state if it is in VSIX
            if (isAssembly(entryAssemblyName, "DesignToolsServer", "31bf3856ad364e35")
               || isAssembly(entryAssemblyName, "testhost", "b03f5f7f11d50a3a"))
            {
                // The manager needs the valid product codes before the lookup. This branch never
                // shows a dialog or throws, even when no license is found.
                C1GCLicenseManager.ValidProductCodes = _product.ValidProductCodes;
                var dtLicence = C1GCLicenseManager.GetDesigntimeLicense();
                ActivationState dtState = ActivationState.NoLicense;
                string dtLicenseText = "";
                if (dtLicence != null)
                {
                    dtLicence.VerifyLicense(out dtState, out dtLicenseText);
                }
                // The possibly null design-time result is both cached and returned.
                _gcLicenseInfo = dtLicence;
                return dtLicence;
            }
            else
            {
                var licInfo = CheckRunTimeLicense();
                // Example: the first trial-activated check in an interactive process with
                // showNagDialog true sets _nagged and shows the dialog; later checks skip this
                // block.
                if (licInfo.State != ActivationState.ProductActivated && !_nagged)
                {
                    //Do not show the nag dialog if it is not from designer.
                    if (showNagDialog && Environment.UserInteractive)
                    {
                        _nagged = true;
                        ShowLicenseDialogCore(licInfo.Product, licInfo.State, licInfo);
                    }
                    // Reached when no dialog was shown because showNagDialog is false or the
                    // process is not interactive; the license carries ShouldNag instead, and
                    // _nagged still becomes true so neither path repeats.
                    if (!_nagged)
                    {
                        licInfo.ShouldNag = true;
                        _nagged = true;
                    }
                }
                _gcLicenseInfo = licInfo;
                // The result is cached before this check, so NoLicense, InvalidLicense and both
                // expired states throw but remain visible to the about box.
                if (licInfo.State != ActivationState.ProductActivated && licInfo.State != ActivationState.TrialActivated)
                {
                    throw new LicenseException(type, instance, licInfo.LicenseText);
                }

                return licInfo;
            }
        }


        [System.Reflection.Obfuscation(Exclude = true)]
        internal static string GetAboutBoxLicenseData(System.Type type, object instance)
        {
            // Validating here can show the nag dialog or throw.
            ILicenseData<C1Product> lic = _gcLicenseInfo != null ? 
                _gcLicenseInfo : Validate(type, instance);

            // Semicolon-separated name, state and remaining days, e.g. a trial with 30 days left
            // gives "<product name>;TrialActivated;30".
            return lic.Product.Name + ";"
                + lic.State.ToString() + ";"
                + lic.GetLeftDays().ToString();
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        internal static void ShowAboutBox(object instance)
        {
            // Nothing is shown when no type in the instance's hierarchy comes from an assembly
            // carrying the product-info attribute.
            Type type = GetC1Type(instance);
            if (type != null)
            {
                ShowAboutBox(type, _gcLicenseInfo);
            }
        }

        /// <summary>
        ///  Shows the license dialog for the given license information.
        /// </summary>
        /// <param name="type">Type of the control.</param>
        /// <param name="licInfo">License Information</param>
        private static void ShowAboutBox(Type type, ILicenseData<C1Product> licInfo)
        {
            // type is not used; the dialog shows _product unless licInfo has its own product,
            // which ShowLicenseDialogCore prefers.
            ShowLicenseDialogCore(_product, licInfo.State, licInfo);
        }

        internal static void ShowAboutBox(Type type, ILicenseData<C1Product> licInfo, bool designTime)
        {
            ShowLicenseDialogCore(_product, licInfo.State, licInfo);
        }

        internal static Type GetC1Type(object instance)
        {
            // Walks up from the runtime type through its base classes, stopping before object, and
            // returns the most derived type from a qualifying assembly; e.g. a user form deriving
            // from such a control yields the control's type.
            Type type = instance.GetType();
            while (type != null && type != typeof(object))
            {
                if (IsC1Assembly(type.Assembly))
                {
                    return type;
                }
                type = type.BaseType;
            }
            return null;
        }

        static bool IsC1Assembly(Assembly asm)
        {
            foreach (var ca in asm.GetCustomAttributes(false))
            {
                // Matches by attribute type name, not type identity, so an attribute with this
                // name declared in any assembly counts.
                if (ca.GetType().Name == "C1ProductInfoAttribute")
                {
                    return true;
                }
            }
            return false;
        }

        private static ILicenseData<C1Product> CheckRunTimeLicense()
        {
            C1GCLicenseManager.ValidProductCodes = _product.ValidProductCodes;
            var licInfo = C1GCLicenseManager.GetRuntimeLicense(_product);
            ActivationState state = ActivationState.NoLicense;
            string licenseText = "";
            if (licInfo != null)
            {
                // The state and text outputs are discarded; Validate reads State and LicenseText
                // from the returned object instead.
                licInfo.VerifyLicense(out state, out licenseText);
            }
            return licInfo;
        }

        protected static void ShowLicenseDialogCore(C1Product product, ActivationState state, ILicenseData<C1Product> licenseData)
        {
            // For a Japanese UI culture, the dialog strings switch to the Japanese resource set in
            // this assembly before the dialog is built.
            if (System.Globalization.CultureInfo.CurrentUICulture.Name == "ja-JP")
            {
                LicenseResource.ResourceManager = new System.Resources.ResourceManager(
                    "GrapeCity.Common.Resources.ja.LicenseResource", Assembly.GetExecutingAssembly());
            }

            // A license's own product overrides the product argument.
            if (licenseData != null)
            {
                product = licenseData.Product;
            }
            LicenseDialog<C1Product> licenseDialog = new LicenseDialog<C1Product>(
                product, licenseData,
                null);
            licenseDialog.ShowDialog();
        }

        #endregion Used by designer and runtime
    }
}
