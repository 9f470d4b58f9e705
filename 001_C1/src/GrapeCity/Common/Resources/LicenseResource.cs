/*
 * Supplies the texts, icons and error-code strings for a licensing status dialog from an embedded
 * string table, reached through one lazily created ResourceManager. A caller maps an
 * ActivationState to an icon kind with GetDialogKind, then asks for header, body, link and detail
 * texts. Each getter picks a resource key by design time versus runtime and by state, then fills
 * its placeholders with the product name, a caller-chosen line break or a day count.
 * GetDialogBodyText also reports through its out parameter which web link should go with the body,
 * and GetDialogWebLinkText turns that choice into the link's label.
 */
namespace GrapeCity.Common.Resources {
    using System;
    using System.Reflection;
    using System.CodeDom.Compiler;
    using System.Resources;
    using System.Globalization;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    internal static class LicenseResource {

        /// <summary>
        /// Created on the first read of ResourceManager. The setter can only fill it while it is
        /// still null, so once any lookup has run the manager cannot be replaced.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Stays null until Culture is set. A null culture makes ResourceManager lookups use the
        /// current UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;



        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The base name must match the namespace-qualified name of the embedded resources
                // in this assembly. Otherwise every lookup throws
                // MissingManifestResourceException.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.Common.Resources.LicenseResource", typeof(LicenseResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
            set {
                // The assignment is ignored once a manager exists, whether it came from this
                // setter or from the getter.
                if ((resourceMan == null)) {
                    resourceMan = value;
                }
            }
        }
        
        /// <summary>
        ///   Returns the cached Culture instance used by this class.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.IO.MemoryStream.
        /// </summary>
        internal static System.IO.MemoryStream ErrorIcon {
            get {
                // GetObject returns null for a missing key, and the cast passes null through. A
                // resource of any other type makes the cast throw InvalidCastException. The three
                // icon getters below behave the same way.
                object obj = ResourceManager.GetObject("error", resourceCulture);
                return ((System.IO.MemoryStream)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.IO.MemoryStream.
        /// </summary>
        internal static System.IO.MemoryStream InfoIcon {
            get {
                object obj = ResourceManager.GetObject("info", resourceCulture);
                return ((System.IO.MemoryStream)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.IO.MemoryStream.
        /// </summary>
        internal static System.IO.MemoryStream WarningIcon {
            get {
                object obj = ResourceManager.GetObject("warning", resourceCulture);
                return ((System.IO.MemoryStream)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.IO.MemoryStream.
        /// </summary>
        internal static System.IO.MemoryStream GrapeCityIcon {
            get {
                object obj = ResourceManager.GetObject("GrapeCity", resourceCulture);
                return ((System.IO.MemoryStream)(obj));
            }
        }

        /// <summary>
        /// Looks up the text for the Culture property, falling back to the current UI culture when
        /// it is null.
        /// </summary>
        private static string GetString(string name) {
            return ResourceManager.GetString(name, Culture);
        }
        private static string GetString(string name, params object[] args) {
            string format = ResourceManager.GetString(name, Culture);
            // The lookup uses Culture, but placeholder values such as day counts are formatted
            // with the current culture. A null format string, from a missing key, makes
            // string.Format throw ArgumentNullException.
            return string.Format(System.Globalization.CultureInfo.CurrentCulture, format, args);
        }

        /// <summary>
        /// Each constant is a resource key whose value equals its own name, so renaming one
        /// requires the same key in the resource table.
        /// </summary>
        const string DialogText                        = "DialogText";
        const string OKButtonText                      = "OKButtonText";
        const string AboutButtonText                   = "AboutButtonText";

        const string DesignNotExistHeader              = "DesignNotExistHeader";
        const string DesignNotExistBody                = "DesignNotExistBody";
        const string DesignInvalidHeader               = "DesignInvalidHeader";
        const string DesignInvalidBody                 = "DesignInvalidBody";
        const string DesignTrialNotExpiredHeader       = "DesignTrialNotExpiredHeader";
        const string DesignTrialNotExpiredBodyFAQ      = "DesignTrialNotExpiredBodyFAQ";
        const string DesignTrialNotExpiredBodyActivation = "DesignTrialNotExpiredBodyActivation";
        const string DesignTrialNotExpiredBodyShop     = "DesignTrialNotExpiredBodyShop";
        const string DesignTrialExpiredHeader          = "DesignTrialExpiredHeader";
        const string DesignTrialExpiredBody            = "DesignTrialExpiredBody";
        const string DesignProductExpiredHeader        = "DesignProductExpiredHeader";
        const string DesignProductExpiredBody          = "DesignProductExpiredBody";
        const string DesignProductActivatedHeader      = "DesignProductActivatedHeader";
        const string DesignProductActivatedBody        = "DesignProductActivatedBody";

        const string DesignLinkRunActivateTool         = "DesignLinkRunActivateTool";
        const string DesignLinkFAQ                     = "DesignLinkFAQ";
        const string DesignLinkActivation              = "DesignLinkActivation";
        const string DesignLinkShop                    = "DesignLinkShop";

        const string RunNotExistHeader                 = "RunNotExistHeader";
        const string RunNotExistBody                   = "RunNotExistBody";
        const string RunInvalidHeader                  = "RunInvalidHeader";
        const string RunInvalidBody                    = "RunInvalidBody";
        const string RunTrialNotExpiredHeader          = "RunTrialNotExpiredHeader";
        const string RunTrialNotExpiredBody            = "RunTrialNotExpiredBody";
        const string RunTrialExpiredHeader             = "RunTrialExpiredHeader";
        const string RunTrialExpiredBody               = "RunTrialExpiredBody";
        const string RunProductExpiredHeader           = "RunProductExpiredHeader";
        const string RunProductExpiredBody             = "RunProductExpiredBody";
        const string RunProductActivatedHeader         = "RunProductActivatedHeader";
        const string RunProductActivatedBody           = "RunProductActivatedBody";

        const string RunBodyDetailHeader               = "RunBodyDetailHeader";
        const string RunBodyDetailAssembly             = "RunBodyDetailAssembly";
        const string RunBodyDetailAssemblyVersion      = "RunBodyDetailAssemblyVersion";
        const string RunBodyDetailBuildDate            = "RunBodyDetailBuildDate";
        const string RunBodyDetailBuildMachine         = "RunBodyDetailBuildMachine";
        const string RunBodyDetailProductKey           = "RunBodyDetailProductKey";

        const string ErrorCodeMessage                  = "ErrorCodeMessage";

        const string Exception_NoLicense               = "Exception_NoLicense";
        const string Exception_LicenseNotExist         = "Exception_LicenseNotExist";
        const string Exception_LicenseInvalid          = "Exception_LicenseInvalid";
        const string Exception_LicenseExpired          = "Exception_LicenseExpired";

        /// <summary>
        /// Returns Dialog icon kind for the specified state.
        /// </summary>
        public static LicenseDialogKind GetDialogKind(ActivationState state) {
            // NoLicense and InvalidLicense map to Error, the two expired states map to Warning,
            // and the two activated states map to Info.
            switch (state)
            {
                case ActivationState.NoLicense:
                case ActivationState.InvalidLicense:
                    return LicenseDialogKind.Error;

                case ActivationState.TrialExpired:
                case ActivationState.ProductExpired:
                    return LicenseDialogKind.Warning;

                case ActivationState.TrialActivated:
                case ActivationState.ProductActivated:
                    return LicenseDialogKind.Info;

            }
            // Any state not listed above also gets the Error icon.
            return LicenseDialogKind.Error;
        }

        /// <summary>
        /// Returns licensing dialog title.
        /// </summary>
        public static string GetDialogTitle() {
            return GetString(DialogText);
        }

        /// <summary>
        ///  Returns text of OK button.
        /// </summary>
        public static string GetDialogOKButtonText() {
            return GetString(OKButtonText);
        }

        /// <summary>
        ///  Returns text of About button.
        /// </summary>
        public static string GetDialogAboutButtonText() {
            // Passes '&' as format argument {0}. The resource text decides where it lands, and the
            // overload accepts another prefix character.
            return GetDialogAboutButtonText('&');
        }

        /// <summary>
        ///  Returns text of About button with accessKeyPrefix.
        /// </summary>
        public static string GetDialogAboutButtonText(char accessKeyPrefix) {
            return GetString(AboutButtonText, accessKeyPrefix);
        }

        /// <summary>
        ///  Returns text of the detail header in the body section.
        /// </summary>
        public static string GetDialogDetailHeaderText() {
            return GetString(RunBodyDetailHeader);
        }

        /// <summary>
        ///  Returns information of the licensing status in the body section.
        /// </summary>
        public static string GetDialogHeaderText(Product product, bool isRuntime, ActivationState licenseState, int leftDays) {
            // Uses Environment.NewLine as the line break inserted into the header.
            return GetDialogHeaderText(product, isRuntime, licenseState, leftDays, Environment.NewLine);
        }

        /// <summary>
        ///  Returns information of the licensing status in the body section.
        /// </summary>
        public static string GetDialogHeaderText(Product product, bool isRuntime, ActivationState licenseState, int leftDays, string newLine) {
            if (isRuntime == false)
            {
                // C# matches case labels by value, not by position, so the default listed second
                // only catches states without their own label, such as InvalidLicense.
                switch (licenseState)
                {
                    case ActivationState.NoLicense: return GetString(DesignNotExistHeader, product.Name, newLine);
                    default: return GetString(DesignInvalidHeader, product.Name, newLine);
                    case ActivationState.TrialExpired: return GetString(DesignTrialExpiredHeader, product.Name, newLine);
                    // The arguments are {0} product name, {1} line break and {2} days left. For
                    // example, product "X" with 5 days fills "X", newLine and 5.
                    case ActivationState.TrialActivated: return GetString(DesignTrialNotExpiredHeader, product.Name, newLine, leftDays);
                    // The product headers get only the product name; no line break is passed.
                    case ActivationState.ProductExpired: return GetString(DesignProductExpiredHeader, product.Name);
                    case ActivationState.ProductActivated: return GetString(DesignProductActivatedHeader, product.Name);
                }
            }
            else
            {
                switch (licenseState)
                {
                    case ActivationState.NoLicense: return GetString(RunNotExistHeader, product.Name, newLine);
                    default: return GetString(RunInvalidHeader, product.Name, newLine);
                    // The runtime trial headers omit the product name, so the line break is {0}
                    // and, for TrialActivated, the day count is {1}.
                    case ActivationState.TrialExpired: return GetString(RunTrialExpiredHeader, newLine);
                    case ActivationState.TrialActivated: return GetString(RunTrialNotExpiredHeader, newLine, leftDays);
                    case ActivationState.ProductExpired: return GetString(RunProductExpiredHeader, product.Name);
                    case ActivationState.ProductActivated: return GetString(RunProductActivatedHeader, product.Name);
                }
            }
        }

        /// <summary>
        ///  Returns information of the licensing status in the body section.
        /// </summary>
        public static string GetDialogBodyText(Product product, bool isRuntime, ActivationState licenseState, int leftDays, out LicenseDialogWebLinkTarget target) {
            // Uses Environment.NewLine as the line break inserted into the body.
            return GetDialogBodyText(product, isRuntime, licenseState, leftDays, Environment.NewLine, out target);
        }

        /// <summary>
        ///  Returns information of the licensing status in the body section.
        /// </summary>
        public static string GetDialogBodyText(Product product, bool isRuntime, ActivationState licenseState, int leftDays, string newLine, out LicenseDialogWebLinkTarget target) {
            // Starts as None, so every path that returns without setting it reports no link. These
            // are NoLicense, invalid states, ProductActivated and every runtime state.
            target = LicenseDialogWebLinkTarget.None;

            if (isRuntime == false) {
                switch (licenseState) {
                    case ActivationState.NoLicense:
                        return GetString(DesignNotExistBody);
                    default:
                        return GetString(DesignInvalidBody);
                    case ActivationState.TrialExpired:
                        target = LicenseDialogWebLinkTarget.GotoWebShop;
                        // The same line break fills three placeholders, {0}, {1} and {2}.
                        return GetString(DesignTrialExpiredBody, newLine, newLine, newLine);
                    case ActivationState.TrialActivated:
                        // With more than three days left, FAQ or Activation is chosen at random.
                        // With 3 or fewer, including zero or negative counts, the Shop text is
                        // used. For example, 4 days gives a random pick and 3 days gives Shop.
                        if (leftDays > 3) {
                            DateTime now = DateTime.Now;

                            // The generator is seeded with the clock's current second (0–59), and
                            // Next(0, 2) yields only 0 or 1. Calls within the same second
                            // therefore make the same choice, and the default label is reached
                            // only through case 1.
                            switch(new Random(now.Second).Next(0, 2))
                            {
                                case 0:
                                    target = LicenseDialogWebLinkTarget.GotoWebFAQ;
                                    return GetString(DesignTrialNotExpiredBodyFAQ);
                                case 1:
                                default:
                                    target = LicenseDialogWebLinkTarget.GotoWebActivation;
                                    return GetString(DesignTrialNotExpiredBodyActivation);
                            }
                        }
                        target = LicenseDialogWebLinkTarget.GotoWebShop;
                        return GetString(DesignTrialNotExpiredBodyShop);
                    case ActivationState.ProductExpired:
                        target = LicenseDialogWebLinkTarget.GotoWebActivation;
                        return GetString(DesignProductExpiredBody);
                    case ActivationState.ProductActivated:
                        return GetString(DesignProductActivatedBody, product.Name);
                }
            }
            else
            {
                // No runtime branch sets target, so runtime callers always receive None.
                switch (licenseState)
                {
                    case ActivationState.NoLicense:
                        return GetString(RunNotExistBody, product.Name);
                    default:
                        return GetString(RunInvalidBody, product.Name);
                    case ActivationState.TrialExpired:
                        return GetString(RunTrialExpiredBody, product.Name);
                    case ActivationState.TrialActivated:
                        return GetString(RunTrialNotExpiredBody, product.Name);
                    case ActivationState.ProductExpired:
                        // The ProductExpired body takes no format arguments.
                        return GetString(RunProductExpiredBody);
                    case ActivationState.ProductActivated:
                        return GetString(RunProductActivatedBody, product.Name);
                }
            }
        }

        /// <summary>
        /// Returns text of ActivateTool Link.
        /// </summary>
        public static string GetDialogActivateLinkText() {
            return GetString(DesignLinkRunActivateTool);
        }

        /// <summary>
        /// Returns text of link label.
        /// </summary>
        /// <param name="target">Link target</param>
        public static string GetDialogWebLinkText(LicenseDialogWebLinkTarget target) {
            // Only the three link targets have texts. None or any other value throws
            // InvalidOperationException, so callers must check the target from GetDialogBodyText
            // before asking for link text.
            switch (target) {
                case LicenseDialogWebLinkTarget.GotoWebFAQ:
                    return GetString(DesignLinkFAQ);
                case LicenseDialogWebLinkTarget.GotoWebActivation:
                    return GetString(DesignLinkActivation);
                case LicenseDialogWebLinkTarget.GotoWebShop:
                    return GetString(DesignLinkShop);
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Get the detailed Licensing status.
        /// </summary>
        public static string GetDialogDetailInfo(Product product, bool isRuntime, ActivationState licenseState, DateTime? buildDate, string machineName, string serialKey) {
            // Uses Environment.NewLine after each detail line.
            return GetDialogDetailInfo(product, isRuntime, licenseState, buildDate, machineName, serialKey, Environment.NewLine);
        }

        /// <summary>
        /// Get the detailed Licensing status.
        /// </summary>
        public static string GetDialogDetailInfo(Product product, bool isRuntime, ActivationState licenseState, DateTime? buildDate, string machineName, string serialKey, string newLine) {
            // Every appended line is followed by newLine, so a non-empty result ends with a line
            // break.
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // Reports the assembly that defines the product object's runtime type, not this
            // class's assembly.
            builder.Append(GetString(RunBodyDetailAssembly, GetAssemblyName(product.GetType().GetTypeInfo().Assembly)));
            builder.Append(newLine);
            builder.Append(GetString(RunBodyDetailAssemblyVersion, GetAssemblyFileVersion(product.GetType().GetTypeInfo().Assembly)));
            builder.Append(newLine);

            // Build machine, build date and product key lines appear only when a license exists
            // and is valid. NoLicense and InvalidLicense show just the assembly name and version.
            if (licenseState != ActivationState.NoLicense && licenseState != ActivationState.InvalidLicense) {
                builder.Append(GetString(RunBodyDetailBuildMachine, machineName));
                builder.Append(newLine);
                // A null date or DateTime.MinValue is treated as unknown and skipped. Other dates
                // use a four-digit year, month and day joined by hyphens under the invariant
                // culture.
                if (buildDate != null && buildDate != DateTime.MinValue) {
                    builder.Append(GetString(RunBodyDetailBuildDate, buildDate.Value.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)));
                    builder.Append(newLine);
                }

                // The key is shown for both trial states and ProductActivated, but not for
                // ProductExpired.
                if (licenseState == ActivationState.TrialActivated ||
                    licenseState == ActivationState.TrialExpired   ||
                    licenseState == ActivationState.ProductActivated) {
                    builder.Append(GetString(RunBodyDetailProductKey, FormatSerialKey(serialKey)));
                    builder.Append(newLine);
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Prefers the first AssemblyFileVersionAttribute, searching inherited attributes too, and
        /// falls back to the assembly name's version. A null assembly, or a SecurityException from
        /// GetName, yields an empty string.
        /// </summary>
        internal static string GetAssemblyFileVersion(System.Reflection.Assembly assembly)
        {
            if (assembly != null)
            {
                object[] customAttributes = assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true);
                if (customAttributes.Length != 0)
                {
                    AssemblyFileVersionAttribute fileVersionAttribute = customAttributes[0] as AssemblyFileVersionAttribute;
                    if (fileVersionAttribute != null)
                    {
                        return fileVersionAttribute.Version;
                    }
                }
                try
                {
                    return assembly.GetName().Version.ToString();
                }
                catch (System.Security.SecurityException) {} // Windows Store
            }
            return string.Empty;
        }

        /// <summary>
        /// Keeps the text before the first comma of FullName. For example, "Lib, Version=...,
        /// Culture=neutral" becomes "Lib".
        /// </summary>
        internal static string GetAssemblyName(System.Reflection.Assembly assembly)
        {
            // The assembly name can include the version, so we need to remove it.
            return assembly.FullName.Split(',')[0];
        }

        /// <summary>
        /// Null or empty keys give an empty string instead of an empty group list.
        /// </summary>
        internal static string FormatSerialKey(string productKey) {
            if(string.IsNullOrEmpty(productKey)) {
                return string.Empty;
            }

            System.Collections.Generic.List<string> arr = new System.Collections.Generic.List<string>();
            // Cuts the key into groups of four characters, with the last group holding the
            // remainder. For example, "ABCDEFGHIJ" becomes "ABCD", "EFGH", "IJ" and is joined as
            // "ABCD-EFGH-IJ".
            for (int i = 0; i < productKey.Length; i += 4) {
                arr.Add(productKey.Substring(i, Math.Min(4, productKey.Length - i)));
            }

            return string.Join("-", arr.ToArray());
       }

        /// <summary>
        /// Returns ErroCode for ErrorMessage.
        /// </summary>
        public static string GetErrorCodeMessage(int errorCode) {
            // Builds the code as a fixed "01" prefix, a hyphen, and the error code padded to at
            // least three digits. For example, 7 gives "01-007" and 1234 gives "01-1234". The
            // result is then inserted into the localized message.
            return GetString(ErrorCodeMessage, string.Format(CultureInfo.InvariantCulture, "{0:D2}-{1:D3}", 1, errorCode));
        }
    }
}
