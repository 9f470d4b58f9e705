/*
 * Checks licensing when a licensed type is used and supplies data for the about box. Validate
 * first lets through any call whose stack holds an outside assembly matching the tokens from
 * C1AllowedCallerAttribute. Otherwise it takes a design-time license when the entry assembly
 * matches one of two name and public-key-token pairs, or else a runtime license that may trigger a
 * one-time nag and throws LicenseException unless the product or trial is activated. The latest
 * license is cached in a static field that the about-box methods reuse, and C1ProductInfoAttribute
 * marks the assemblies that GetC1Type recognises.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using SmartAssembly.Attributes;
using GrapeCity.Common;
using GrapeCity.Common.Resources;
using System.Reflection;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using System.Text;

namespace C1.Util.Licensing
{
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class, Inherited = false, AllowMultiple = true), DoNotObfuscateType]
    internal class C1ProductInfoAttribute : Attribute
    {
        private string _productCode;
        private string _productGUID;
        public C1ProductInfoAttribute(string productCode, string productGUID)
        {
            _productCode = productCode;
            _productGUID = productGUID;
        }
        public string ProductCode
        {
            get { return _productCode; }
        }
        public string ProductGUID { get { return _productGUID; } }

        public static C1ProductInfoAttribute[] GetProductInfoAttributes()
        {
            // Only attributes applied to the executing assembly are read.
            return Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(C1ProductInfoAttribute), false) as C1ProductInfoAttribute[];
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = true), DoNotObfuscateType]
    internal sealed class C1AllowedCallerAttribute : Attribute
    {
        /// <summary>
        /// Tokens combined from every C1AllowedCallerAttribute on this assembly, built on the first
        /// call that finds an attribute and reused afterwards; an empty array means no caller is
        /// ever allowed.
        /// </summary>
        private static string[] tokens = null;

        public C1AllowedCallerAttribute(params string[] tokens)
        {
            AllowedAssemblies = tokens;
        }
        private string[] AllowedAssemblies { get; set;}

        static private string GetStackframeAssemblyName(StackFrame sf)
        {
            string name = null;
            // Any reflection failure yields null, and IsAllowedAssembly skips such frames.
            try
            {
                MethodBase method = sf.GetMethod();
                if (method != null)
                {
                    var type = method.ReflectedType;
                    if (type != null)
                    {
                        var assm = type.Assembly;
                        if (assm != null)
                        {
                            name = assm.FullName;
                        }
                    }
                }
            }
            catch
            {
                name = null;
            }
            return name;
        }

        internal static bool IsAllowedAssembly()
        {
            C1AllowedCallerAttribute[] list = null;

            if (tokens == null)
            {
                try
                {
                    // get allow tokens
                    list = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(C1AllowedCallerAttribute), false) as C1AllowedCallerAttribute[];
                }
                catch
                {
                    list = null;
                }
                if (list != null && list.Length > 0)
                {
                    List<string> allTokens = new List<string>();
                    foreach (var item in list)
                    {
                        string[] ts = item.AllowedAssemblies;
                        if (ts != null && ts.Length > 0)
                        {
                            allTokens.AddRange(ts);
                        }
                    }
                    if (allTokens.Count > 0)
                    {
                        tokens = allTokens.ToArray();
                    }
                    else
                    {
                        tokens = new string[0];
                    }
                }
            }

            if (tokens != null && tokens.Length > 0)
            {
                var myAssemblyName = Assembly.GetExecutingAssembly().FullName;
                // The suffix from "PublicKeyToken=" to the end of this assembly's full name serves
                // as its signature; if it is not found after position 0, the check returns false.
                int idxMe = myAssemblyName.LastIndexOf("PublicKeyToken=", StringComparison.OrdinalIgnoreCase);
                if (idxMe > 0) 
                {
                    var myPublicToken = myAssemblyName.Substring(idxMe);
                    var stackTrace = new StackTrace();
                    var stackFrames = stackTrace.GetFrames();          
                    if (stackFrames != null && stackFrames.Length > 0)
                    {
                        foreach (var item in stackFrames)
                        {
                            var stackframeAssemblyName = GetStackframeAssemblyName(item);
                            // Frames from this assembly, from unknown assemblies and from any
                            // assembly sharing this one's public key token are skipped, so only
                            // outside callers are matched.
                            if (stackframeAssemblyName == myAssemblyName)
                                continue;
                            if (stackframeAssemblyName == null)
                                continue;

                            int idxSTF = stackframeAssemblyName.LastIndexOf("PublicKeyToken=", StringComparison.OrdinalIgnoreCase);
                            if (stackframeAssemblyName.Substring(idxSTF) == myPublicToken)
                            {
                                continue;
                            }

                            foreach (var item2 in tokens)
                            {
                                // Each token is split on ';' and its parts must occur in the
                                // caller's full name in that order, case-insensitively; e.g.
                                // "Foo;PublicKeyToken=abc" matches "Foo.Bar, Culture=neutral,
                                // PublicKeyToken=abc" because "Foo" is found at 0 and the token
                                // text after it. The first frame matching any token allows the
                                // call.
                                string[] subTokens = item2.Split(';');
                                if (subTokens != null && subTokens.Length > 0)
                                {
                                    int idx = 0;
                                    foreach (var subItem in subTokens)
                                    {
                                        idx = stackframeAssemblyName.IndexOf(subItem, idx, StringComparison.OrdinalIgnoreCase);
                                        if (idx < 0)
                                            break;
                                        idx += subItem.Length;
                                    }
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

    [DoNotObfuscateType]
    internal class ProviderInfo
    {
        #region ** static stuff
        /// <summary>
        /// Latest license obtained by Validate, shared process-wide and read by the about-box
        /// methods.
        /// </summary>
        private static ILicenseData<C1Product> _gcLicenseInfo = null;
        /// <summary>
        /// Set once the nag has been delivered, so a process gets at most one dialog or ShouldNag
        /// flag.
        /// </summary>
        private static bool _nagged = false;
        // Cached Info
        private static C1Product _product = new C1WinformProduct();
        #endregion

        /// <summary>
        /// Delegates to Validate with the nag dialog enabled, so a runtime license in any state
        /// other than activated or trial throws LicenseException from here.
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
            // An allowed caller gets a license object built here with no license lookup, and the
            // cached license is left unchanged.
            if (C1AllowedCallerAttribute.IsAllowedAssembly())
                return new LicenseData<C1Product>(null, true, DateTime.MinValue);
            var entryAssembly = Assembly.GetEntryAssembly().FullName;
            // Matches an assembly name by its start and by the exact public key token at its end.
            Func<string, string, string, bool> isAssembly = (string assemblyName, string start, string end) =>
            {
                return assemblyName.StartsWith(start) && assemblyName.EndsWith("PublicKeyToken=" + end);
            };
            // Design-time path: the design-time license is verified and cached, then returned
            // whatever its state, with no nag and no exception.
            if (
                    isAssembly(entryAssembly, "DesignToolsServer", "31bf3856ad364e35") //OnlineDesigner
                    || isAssembly(entryAssembly, "testhost", "b03f5f7f11d50a3a") // VS Desinger
               )
            {
                C1GCLicenseManager.ValidProductCodes = _product.ValidProductCodes;
                ILicenseData<C1Product> licInfo = GrapeCity.Common.C1GCLicenseManager.GetDesigntimeLicense();
                ActivationState state = ActivationState.NoLicense;
                string error = "";
                if (licInfo != null)
                {
                    licInfo.VerifyLicense(out state, out error);
                }
                _gcLicenseInfo = licInfo;
                return licInfo;
            }
            else
            {   
                ILicenseData<C1Product> licInfo = CheckRunTimeLicense();
                if (licInfo.State != ActivationState.ProductActivated)
                {
                    if (!_nagged)
                    {
                        // When the process is not interactive or showNagDialog is false, no dialog
                        // is shown and the license is flagged ShouldNag instead; either way
                        // _nagged becomes true, so neither happens again.
                        if (showNagDialog && Environment.UserInteractive)
                        {
                            _nagged = true;
                            ShowLicenseDialogCore(licInfo.Product, licInfo.State, licInfo);
                        }
                        if(!_nagged)
                        { 
                            licInfo.ShouldNag = true;
                            _nagged = true;
                        }
                    }
                }
                _gcLicenseInfo = licInfo;
                // Fully activated and trial licenses pass; every other state throws, with the
                // license text as the message.
                if (licInfo.State != ActivationState.ProductActivated && licInfo.State != ActivationState.TrialActivated)
                    throw new LicenseException(type, instance, licInfo.LicenseText);
                return licInfo;
            }
        }
        [DoNotObfuscate(), Obfuscation(Exclude = true)]
        internal static string GetAboutBoxLicenseData(Type type, object instance)
        {
            // Uses the cached license when Validate has already run, so the about data does not
            // repeat the check; otherwise it validates, which can show the nag or throw.
            ILicenseData<C1Product> licInfo = _gcLicenseInfo != null ? _gcLicenseInfo : Validate(type, instance);

            StringBuilder sb = new StringBuilder();

            sb.Append(licInfo.Product.Name);
            sb.Append(";");
            sb.Append(licInfo.State.ToString());
            sb.Append(";");
            // The result is "name;state;days", e.g. a trial with 25 days left gives "<product
            // name>;TrialActivated;25".
            sb.Append(licInfo.GetLeftDays().ToString());

            return sb.ToString();
        }

        [DoNotObfuscate(), Obfuscation(Exclude = true)]
        internal static void ShowAboutBox(object instance)
        {
            // Nothing is shown when no type in the instance's hierarchy comes from a marked
            // assembly.
            Type t = GetC1Type(instance);
            if (t != null)
            {
                ShowAboutBox(t, _gcLicenseInfo);
            }
        }
        private static void ShowAboutBox(Type type, ILicenseData<C1Product> licInfo)
        {
            ShowLicenseDialogCore(_product, licInfo.State, licInfo);
        }

        internal static void ShowAboutBox(Type type, ILicenseData<C1Product> licInfo, bool designTime)
        {
            ShowLicenseDialogCore(_product, licInfo.State, licInfo);
        }
        internal static Type GetC1Type(object instance)
        {
            // Walks from the instance's own type up through its base types, stopping before
            // object, and returns the most derived type whose assembly is marked.
            for (Type t = instance.GetType(); t != null && (t != typeof(object)); t = t.BaseType)
            {
                if (IsC1Assembly(t.Assembly))
                    return t;
            }
            return null;
        }
        
        private static bool IsC1Assembly(Assembly asm)
        {
            foreach (object o in asm.GetCustomAttributes(false))
            {
                // Attributes are compared by type name only, so a class named
                // C1ProductInfoAttribute from any assembly also counts.
                if (o.GetType().Name == typeof(C1ProductInfoAttribute).Name)
                {
                    return true;
                }
            }
            return false;
        }

        private static ILicenseData<C1Product> CheckRunTimeLicense()
        {
            // Valid product codes are configured before each runtime lookup; a null license from
            // the lookup is returned without verification.
            C1GCLicenseManager.ValidProductCodes = _product.ValidProductCodes;
            ILicenseData<C1Product> licInfo = C1GCLicenseManager.GetRuntimeLicense(_product);
            ActivationState state = ActivationState.NoLicense;
            string error = "";
            if (licInfo != null)
            {
                licInfo.VerifyLicense(out state, out error);
            }
            return licInfo;
        }

        /// <summary>
        /// Shows the license dialog.
        /// </summary>
        protected static void ShowLicenseDialogCore(C1Product product, ActivationState state, ILicenseData<C1Product> licenseData)
        {
            //Switch To JP Resource.
            if (System.Globalization.CultureInfo.CurrentUICulture.Name == "ja-JP")
            {
                // Under the ja-JP UI culture the dialog strings switch to the Japanese resource
                // set in this assembly; the setting is static and remains after the dialog closes.
                LicenseResource.ResourceManager = new ResourceManager(
                    "GrapeCity.Common.Resources.ja.LicenseResource",
                    Assembly.GetExecutingAssembly());
            }

            if(licenseData != null)
            {
                // Whenever license data is present, its own product replaces the one passed in.
                product = licenseData.Product;
            }
            LicenseDialog<C1Product> dlgLicense = new LicenseDialog<C1Product>(product, licenseData, null);
            // Shown modally, so the caller waits until the dialog is closed.
            dlgLicense.ShowDialog();
        }
    }
}
