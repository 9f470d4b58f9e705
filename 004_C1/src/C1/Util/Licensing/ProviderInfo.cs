/*
 * Decides whether a control may run under licensing and shows the outcome to the user. Validate
 * first asks C1AllowedCallerAttribute.IsAllowedAssembly, which scans the call stack for a caller
 * listed on this assembly's allowed-caller attributes and ends the check at once when it finds
 * one. Otherwise a design-tool or test-host entry assembly gets the design-time license, and
 * anything else goes through CheckRunTimeLicense, at most one nag per process, and a
 * LicenseException unless activated or in trial. The last result is kept in the static
 * _gcLicenseInfo so the about-box methods can show it without validating again, and every dialog
 * goes through ShowLicenseDialogCore.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using GrapeCity.Common;
using GrapeCity.Common.Resources;
using System.Windows.Forms;
using System.Resources;

namespace C1.Util.Licensing
{
    /// <summary>
    /// Each instance holds strings whose semicolon-separated parts must all appear, in order, in a
    /// calling assembly's full name for IsAllowedAssembly to accept that caller.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = true)]
    [SmartAssembly.Attributes.DoNotObfuscateType]
    sealed class C1AllowedCallerAttribute : System.Attribute
    {
        public C1AllowedCallerAttribute(params string[] tokens)
        {
            AllowedAssemblies = tokens;
        }

        /// <summary>
        /// Private, so only IsAllowedAssembly reads the lists gathered from the attribute
        /// instances.
        /// </summary>
        string[] AllowedAssemblies { get; set; }

        /// <summary>
        /// Returns the full name of the assembly whose type declares the frame's method, or null
        /// when the frame has no method or reflected type or reflection throws; IsAllowedAssembly
        /// skips the null results.
        /// </summary>
        static string? GetStackframeAssemblyName(StackFrame sf)
        {
            string? assemblyToken = null;

            try
            {
                MethodBase? method = sf.GetMethod();
                if (method != null)
                {
                    Type type = method.ReflectedType;
                    if (type != null)
                    {
                        System.Reflection.Assembly asm = type.Assembly;
                        if (asm != null)
                        {
                            assemblyToken = asm.FullName;
                        }
                    }
                }
            }
            catch
            {
                assemblyToken = null;
            }
            return assemblyToken;
        }

        /// <summary>
        /// Merged allowed-caller strings from all attribute instances. It stays null when this
        /// assembly has no such attributes, so the lookup repeats on each call, while an empty
        /// array records instances that listed nothing.
        /// </summary>
        static string[]? tokens = null;

        // we cache the result across calls, only done during design
        // time (hence the lack of locking) but correctness at runtime
        // is the most important and there the license is checked only once
        internal static bool IsAllowedAssembly()
        {
            C1AllowedCallerAttribute[]? attrs = null;
            if (tokens == null)
            {
                // Any failure while reading the attributes is treated as having none.
                try
                {
                    attrs = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(C1AllowedCallerAttribute), false) as C1AllowedCallerAttribute[];
                }
                catch
                {
                    attrs = null;
                }

                if (attrs != null && attrs.Length > 0)
                {
                    List<string> allAllowed = new List<string>();
                    for (int i = 0; i < attrs.Length; ++i)
                    {
                        string[] assemblies = attrs[i].AllowedAssemblies;
                        if (assemblies != null && assemblies.Length > 0)
                        {
                            allAllowed.AddRange(assemblies);
                        }
                    }

                    if (allAllowed.Count > 0)
                    {
                        tokens = allAllowed.ToArray();
                    }
                    else
                    {
                        tokens = new string[] { };
                    }
                }
            }

            // A missing or empty list means no caller is accepted, so the method falls through to
            // false.
            if (tokens != null && tokens.Length > 0)
            {
                string thisAssemblyName = Assembly.GetExecutingAssembly().FullName;

                // The key-token suffix of this assembly's own name is what callers are compared
                // against; a name ending in PublicKeyToken=abc yields the suffix
                // PublicKeyToken=abc. If the name lacks that text, no frame is checked and the
                // result is false.
                int tokenIndex = thisAssemblyName.LastIndexOf("PublicKeyToken=", StringComparison.OrdinalIgnoreCase);
                if (tokenIndex > 0)
                {
                    string publicKeyToken = thisAssemblyName.Substring(tokenIndex);

                    StackTrace st = new StackTrace();
                    var sf = st.GetFrames();
                    if (sf != null && sf.Length > 0)
                    {
                        // Frames run from this method outward, so the innermost foreign caller is
                        // tested first; frames from this assembly and frames with no resolvable
                        // assembly are skipped.
                        for (var i = 0; i < sf.Length; ++i)
                        {
                            string currentFrameAssemblyName = GetStackframeAssemblyName(sf[i]);

                            if (currentFrameAssemblyName == thisAssemblyName)
                                continue;

                            if (currentFrameAssemblyName == null)
                                continue;

                            int tokenStackOffset = currentFrameAssemblyName.LastIndexOf("PublicKeyToken=", StringComparison.OrdinalIgnoreCase);

                            string asmPublicKeyToken = currentFrameAssemblyName.Substring(tokenStackOffset);
                            // A caller whose name ends in the same key-token suffix is treated
                            // like this assembly and skipped.
                            if (asmPublicKeyToken == publicKeyToken)
                                continue;

                            // we aren't called from the same assembly, check if our token
                            // is in the allowed list
                            foreach (string tok in tokens)
                            {
                                // Each part is searched from just past the previous match, so
                                // Alpha;Beta accepts Alpha.Beta (Alpha at 0, search resumes at 5,
                                // Beta found at 6) but not Beta.Alpha.
                                string[] parts = tok.Split(';');

                                if (parts != null && parts.Length > 0)
                                {
                                    int idx = 0;
                                    foreach (string searchString in parts)
                                    {
                                        idx = currentFrameAssemblyName.IndexOf(searchString, idx, StringComparison.OrdinalIgnoreCase);
                                        if (idx < 0)
                                            break;
                                        else
                                        {
                                            idx += searchString.Length;
                                        }
                                    }

                                    // if we got this far without breaking, all parts were present
                                    if (idx >= 0)
                                        return true;
                                }    
                            }
                        }
                    }
                }
            }

            return false;
        }
    }

    [SmartAssembly.Attributes.DoNotObfuscateType]
    class ProviderInfo
    {
        /// <summary>
        /// Last license result from Validate, read by the about-box methods; null until Validate
        /// has run.
        /// </summary>
        static ILicenseData<C1Product> _gcLicenseInfo = null;
        /// <summary>
        /// Supplies the valid product codes given to the license manager and the product shown when
        /// a dialog gets no license data.
        /// </summary>
        static C1Product _product = new C1WinformProduct();

        /// <summary>
        /// Delegates to Validate with the nag dialog enabled, so this call can show a dialog or
        /// throw LicenseException.
        /// </summary>
        public ILicenseData<C1Product> GetLicense(Type type, object instance, bool allowExceptions)
        {                        
            return Validate(type, instance);
        }

        internal static ILicenseData<C1Product> Validate(Type type, object instance)
        {
            return Validate(type, instance, true);
        }

        /// <summary>
        /// Limits the nag to once per process, whether it is shown as a dialog or flagged through
        /// ShouldNag.
        /// </summary>
        static bool _nagged = false;

        internal static ILicenseData<C1Product> Validate(Type type, object instance, bool showNagDialog)
        {
            // An allowed caller skips every later step, including the design-time path, the nag
            // and the exception.
            if (C1AllowedCallerAttribute.IsAllowedAssembly())
            {
                return new LicenseData<C1Product>(null, true, DateTime.MinValue);
            }

            string? callerAssembly = Assembly.GetEntryAssembly().FullName;

            // Matches the start of the name and the key token at its very end, so both the tool
            // name and its signing must agree.
            static bool isAssembly(string assemblyName, string start, string end)
            {
                return assemblyName.StartsWith(start) && assemblyName.EndsWith("PublicKeyToken=" + end);
            }

            // Entry assemblies of these design tools and test hosts get the design-time license.
            // This path neither nags nor throws, and it returns whatever GetDesigntimeLicense
            // gives, null included.
            if (isAssembly(callerAssembly, "DesignToolsServer", "31bf3856ad364e35") ||
                isAssembly(callerAssembly, "testhost", "b03f5f7f11d50a3a")
                )
            {
                // The manager's ValidProductCodes is set before each lookup, on this path and in
                // CheckRunTimeLicense alike.
                C1GCLicenseManager.ValidProductCodes = _product.ValidProductCodes;

                ILicenseData<C1Product> licInfo = C1GCLicenseManager.GetDesigntimeLicense();
                ActivationState state = ActivationState.NoLicense;
                string? msg = "";
                if (licInfo != null)
                {
                    licInfo.VerifyLicense(out state, out msg);
                }

                _gcLicenseInfo = licInfo;

                return licInfo;
            }

            ILicenseData<C1Product> licenseData = CheckRunTimeLicense();

            // nag unless licensed
            if (licenseData.State != ActivationState.ProductActivated && !_nagged)
            {
                if (showNagDialog && Environment.UserInteractive)
                {
                    _nagged = true;
                    ShowLicenseDialogCore(licenseData.Product, licenseData.State, licenseData);
                }

                if (!_nagged)
                {
                    licenseData.ShouldNag = true;
                    _nagged = true;
                }
            }

            // Cached before the state check, so an about box can still report a failing license
            // after the exception below.
            _gcLicenseInfo = licenseData;

            // Only ProductActivated and TrialActivated pass; any other state throws with
            // LicenseText as the message.
            if (licenseData.State != ActivationState.ProductActivated &&
                licenseData.State != ActivationState.TrialActivated)
            {
                throw new LicenseException(type, instance, licenseData.LicenseText);
            }
            return licenseData;
        }

        [SmartAssembly.Attributes.DoNotObfuscate]
        [System.Reflection.Obfuscation(Exclude = true)] // just in case
        internal static string GetAboutBoxLicenseData(Type type, object instance)
        {
            // Reuses the cached result when there is one; otherwise a full Validate runs, which
            // can show the nag dialog or throw. For a product named P in trial with 12 days left,
            // the result is P;TrialActivated;12.
            ILicenseData<C1Product> lic = _gcLicenseInfo != null ? _gcLicenseInfo : Validate(type, instance);
            return lic.Product.Name + ";" + lic.State.ToString() + ";" + lic.GetLeftDays();
        }


        [SmartAssembly.Attributes.DoNotObfuscate]
        [System.Reflection.Obfuscation(Exclude = true)] // just in case
        internal static void ShowAboutBox(object instance)
        {
            // The dialog opens only for an instance whose type or a base type comes from a product
            // assembly, and it shows the cached license rather than anything tied to that type.
            Type type = GetC1Type(instance);
            if (type != null)
            {
                ShowAboutBox(type, _gcLicenseInfo);
            }
        }
        
        static void ShowAboutBox(Type type, ILicenseData<C1Product> licInfo)
        {
            ShowLicenseDialogCore(_product, licInfo.State, licInfo);
             
        }
        internal static void ShowAboutBox(Type type, ILicenseData<C1Product> licInfo, bool designTime)
        {
            ShowLicenseDialogCore(_product, licInfo.State, licInfo);
        }

        internal static Type GetC1Type(object instance)
        {
            // Walks from the runtime type toward object, stopping before object itself; for a user
            // class derived from a product control, the product control's type is returned, and
            // null when no ancestor qualifies.
            for (Type type = instance.GetType(); type != null && type != typeof(Object); type = type.BaseType)
            {
                if (IsC1Assembly(type.Assembly))
                {
                    return type;
                }
            }
            return null;
        }

        static bool IsC1Assembly(Assembly asm)
        {
            // Compares the attribute's simple type name only, so a C1ProductInfoAttribute declared
            // in any assembly counts, not just this one's.
            foreach (object attr in asm.GetCustomAttributes(false))
            {
                if (attr.GetType().Name == "C1ProductInfoAttribute")
                {
                    return true;
                }
            }
            return false;
        }

        static ILicenseData<C1Product> CheckRunTimeLicense()
        {
            C1GCLicenseManager.ValidProductCodes = _product.ValidProductCodes;

            // Verification runs only when a license object came back, and that object is returned
            // for Validate to read its State.
            ILicenseData<C1Product> licInfo = C1GCLicenseManager.GetRuntimeLicense(_product);

            ActivationState state = ActivationState.NoLicense;
            string? msg = "";
            if (licInfo != null)
            {
                licInfo.VerifyLicense(out state, out msg);
            }
            return licInfo;
        }

        static protected void ShowLicenseDialogCore(C1Product product, ActivationState state, ILicenseData<C1Product> licenseData)
        {
            // Only the exact culture name ja-JP switches to the Japanese resources embedded in
            // this assembly, and the replacement stays in place for later dialogs.
            if (System.Globalization.CultureInfo.CurrentUICulture.Name == "ja-JP")
            {
                LicenseResource.ResourceManager = new System.Resources.ResourceManager("GrapeCity.Common.Resources.ja.LicenseResource", Assembly.GetExecutingAssembly());
            }

            // When license data is present, its product takes precedence over the product
            // argument.
            if (licenseData != null)
                product = licenseData.Product;

            // Shown modally, so the calling thread waits until the user closes it.
            new LicenseDialog<C1Product>(product, licenseData, null).ShowDialog();

        }
    }
}
