namespace GrapeCity.Common.Resources {
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Builds the license dialog texts from localized resources. Each private constant is a
    /// resource key. The method that reads a key decides which format arguments it gets, so the
    /// placeholder numbers in each localized string must match the argument order noted below.
    /// </summary>
    internal static class LicenseResource {
        private static global::System.Globalization.CultureInfo resourceCulture;
        private static global::System.Resources.ResourceManager resourceMan;
        // Dialog columns ------------------
        private const string DialogText = "DialogText"; // for any title text of dialog.
        private const string OKButtonText = "OKButtonText"; // for label text of 'OK' button of dialog' and title of message box.
        /// <summary>
        /// Formatted with {0} = the access-key prefix character, which is '&amp;' unless a caller
        /// passes another.
        /// </summary>
        private const string AboutButtonText = "AboutButtonText"; // for label text of 'About' button of dialog' and title of message box.
        // Design time messages
        private const string DesignNotExistHeader = "DesignNotExistHeader"; // Gets string that contains header message about not existing of license is not found.
        private const string DesignNotExistBody = "DesignNotExistBody"; // Gets string that contains message about not existing of license is not found.
        private const string DesignInvalidHeader = "DesignInvalidHeader"; // Gets string that contains header message about invalid license in design time.
        private const string DesignInvalidBody = "DesignInvalidBody"; // Gets string that contains message about invalid license in design time.
        /// <summary>
        /// {0} = product name, {1} = line break, {2} = days left, formatted with the current
        /// culture.
        /// </summary>
        private const string DesignTrialNotExpiredHeader = "DesignTrialNotExpiredHeader"; // Gets string that contains header message about valid trial period in design time.
        private const string DesignTrialNotExpiredBodyFAQ = "DesignTrialNotExpiredBodyFAQ"; // Gets string which is related to 'FAQ' link (A) in message about valid trial period in design time.
        private const string DesignTrialNotExpiredBodyActivation = "DesignTrialNotExpiredBodyActivation"; // Gets string which is related to 'Activation' link (B) in message about valid trial period in design time.
        /// <summary>
        /// Chosen instead of the FAQ or Activation text once 3 or fewer days remain.
        /// </summary>
        private const string DesignTrialNotExpiredBodyShop = "DesignTrialNotExpiredBodyShop"; // Gets string that contains message about valid trial period in design time.
        private const string DesignTrialExpiredHeader = "DesignTrialExpiredHeader"; // Gets string that contains header message about expired trial period in design time.
        /// <summary>
        /// {0}, {1} and {2} all receive the same line break.
        /// </summary>
        private const string DesignTrialExpiredBody = "DesignTrialExpiredBody"; // Gets string that contains message about expired trial period in design time.
        /// <summary>
        /// Takes only {0} = product name. No line break is passed, so a {1} here would fail to
        /// format. The same applies to DesignProductActivatedHeader and both run-time product
        /// headers.
        /// </summary>
        private const string DesignProductExpiredHeader = "DesignProductExpiredHeader"; // Gets string that contains header message about expired maintenance period in design time.
        private const string DesignProductExpiredBody = "DesignProductExpiredBody"; // Gets string that contains message about expired maintenance period in design time.
        private const string DesignProductActivatedHeader = "DesignProductActivatedHeader"; // Gets string that contains header message about activated product in design time.
        /// <summary>
        /// {0} = product name. The run-time bodies for no license, invalid license, expired trial,
        /// active trial and activated product take the same single argument.
        /// </summary>
        private const string DesignProductActivatedBody = "DesignProductActivatedBody"; // Gets string that contains message about activated product in design time.
        private const string DesignLinkRunActivateTool = "DesignLinkRunActivateTool"; // Gets string which is related to 'Run license activate tool' link (C) in message about trial license and valid license in design time.
        private const string DesignLinkFAQ = "DesignLinkFAQ"; // Gets string which is related to 'FAQ' link (A) in message about valid trial period in design time.
        private const string DesignLinkActivation = "DesignLinkActivation"; // Gets string which is related to 'Activation' link (B) in message about valid trial period in design time.
        private const string DesignLinkShop = "DesignLinkShop"; // Gets string which is related to 'Shop' link (D) in message about expired trial period in design time.
        // RunTime messages
        private const string RunNotExistHeader = "RunNotExistHeader"; // Gets string that contains header message about not existing of license is not found.
        private const string RunNotExistBody = "RunNotExistBody"; // Gets string that contains message about not existing of license is not found.
        private const string RunInvalidHeader = "RunInvalidHeader"; // Gets string that contains header message about invalid license in run time.
        private const string RunInvalidBody = "RunInvalidBody"; // Gets string that contains message about invalid license in run time.
        /// <summary>
        /// Unlike the design-time header, this has no product name: {0} = line break, {1} = days
        /// left.
        /// </summary>
        private const string RunTrialNotExpiredHeader = "RunTrialNotExpiredHeader"; // Gets string that contains header message about valid trial period in run time.
        private const string RunTrialNotExpiredBody = "RunTrialNotExpiredBody"; // Gets string that contains message about valid trial period in run time.
        /// <summary>
        /// Takes only {0} = line break.
        /// </summary>
        private const string RunTrialExpiredHeader = "RunTrialExpiredHeader"; // Gets string that contains header message about expired trial period in run time.
        private const string RunTrialExpiredBody = "RunTrialExpiredBody"; // Gets string that contains message about expired trial period in run time.
        private const string RunProductExpiredHeader = "RunProductExpiredHeader"; // Gets string that contains header message about expired maintenance period in run time.
        private const string RunProductExpiredBody = "RunProductExpiredBody"; // Gets string that contains message about expired maintenance period in run time.
        private const string RunProductActivatedHeader = "RunProductActivatedHeader"; // Gets string that contains header message about activated product in run time.
        private const string RunProductActivatedBody = "RunProductActivatedBody"; // Gets string that contains message about activated product in run time.
        private const string RunBodyDetailHeader = "RunBodyDetailHeader"; // Gets string that contains header text of detail information.
        /// <summary>
        /// {0} = simple assembly name. The next four keys also take one value each: file version,
        /// build date as text, machine name and grouped serial key.
        /// </summary>
        private const string RunBodyDetailAssembly = "RunBodyDetailAssembly"; // Gets string that contains detail information of assembly.
        private const string RunBodyDetailAssemblyVersion = "RunBodyDetailAssemblyVersion"; // Gets string that contains detail information of assembly version.
        private const string RunBodyDetailBuildDate = "RunBodyDetailBuildDate"; // Gets string that contains detail information of build date.
        private const string RunBodyDetailBuildMachine = "RunBodyDetailBuildMachine"; // Gets string that contains detail information of build machine.
        private const string RunBodyDetailProductKey = "RunBodyDetailProductKey"; // Gets string that contains detail information of serial key.
        /// <summary>
        /// {0} = the code already formatted as "01-" followed by at least three digits.
        /// </summary>
        private const string ErrorCodeMessage = "ErrorCodeMessage"; // Gets string that contains error code.
        // License management messages
        private const string Exception_NoLicense = "Exception_NoLicense"; // Gets string that contains 'No license' exception message.
        private const string Exception_LicenseNotExist = "Exception_LicenseNotExist"; // Gets string that contains 'License does not exist' exception message.
        private const string Exception_LicenseInvalid = "Exception_LicenseInvalid"; // Gets string that contains 'License is invalid' exception message.
        private const string Exception_LicenseExpired = "Exception_LicenseExpired"; // Gets string that contains 'License is expired' exception message.
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            // The base name comes from the type's full name, so the .resources entry must be named
            // after LicenseResource in its own namespace and assembly.
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(typeof(LicenseResource));
                    resourceMan = temp;
                }
                return resourceMan;
            }
            // Takes effect only while nothing is cached. Any earlier read of ResourceManager,
            // including one made through a Get method, fixes the default manager for the rest of
            // the process.
            set {
                if (object.Equals(null, resourceMan)) {
                    resourceMan = value;
                }
            }
        }
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            // Null, the default, makes lookups follow the thread's CurrentUICulture. This setting
            // affects only which text is found, not how numbers are formatted.
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        /// <summary>
        /// The icon accessors return null when the entry is missing. They throw
        /// InvalidCastException when the entry is not stored as a MemoryStream.
        /// </summary>
        internal static global::System.IO.MemoryStream ErrorIcon {
            get {
                object obj = ResourceManager.GetObject("error", resourceCulture);
                return (global::System.IO.MemoryStream)obj;
            }
        }
        internal static global::System.IO.MemoryStream InfoIcon {
            get {
                object obj = ResourceManager.GetObject("info", resourceCulture);
                return (global::System.IO.MemoryStream)obj;
            }
        }
        internal static global::System.IO.MemoryStream WarningIcon {
            get {
                object obj = ResourceManager.GetObject("warning", resourceCulture);
                return (global::System.IO.MemoryStream)obj;
            }
        }
        internal static global::System.IO.MemoryStream GrapeCityIcon {
            get {
                object obj = ResourceManager.GetObject("GrapeCity", resourceCulture);
                return (global::System.IO.MemoryStream)obj;
            }
        }
        /// <summary>
        /// Returns null for a key absent from the resources. The result is shown as is, without
        /// String.Format.
        /// </summary>
        private static string GetString(string name) {
            return ResourceManager.GetString(name, Culture);
        }
        /// <summary>
        /// Lookup uses Culture, but numbers such as the days left are formatted with
        /// CurrentCulture. A missing key gives a null format string, which String.Format rejects
        /// with ArgumentNullException. A placeholder index beyond the supplied arguments throws
        /// FormatException, while unused arguments are ignored.
        /// </summary>
        private static string GetString(string name, params object[] args) {
            string formatString = ResourceManager.GetString(name, Culture);
            return global::System.String.Format(global::System.Globalization.CultureInfo.CurrentCulture, formatString, args);
        }

        #region [Public methods]
        /// <summary>
        /// Any state not listed maps to Error, the same as a missing or invalid license.
        /// </summary>
        public static LicenseDialogKind GetDialogKind(ActivationState state) {
            switch (state) {
                case ActivationState.NoLicense:
                case ActivationState.InvalidLicense:
                    return LicenseDialogKind.Error;
                case ActivationState.TrialExpired:
                case ActivationState.ProductExpired:
                    return LicenseDialogKind.Warning;
                case ActivationState.ProductActivated:
                case ActivationState.TrialActivated:
                    return LicenseDialogKind.Info;
                default:
                    return LicenseDialogKind.Error;
            }
        }
        public static string GetDialogTitle() {
            return GetString(DialogText);
        }
        public static string GetDialogOKButtonText() {
            return GetString(OKButtonText);
        }
        public static string GetDialogAboutButtonText() {
            // '&' is the Windows Forms marker that makes the next character the access key.
            return GetDialogAboutButtonText('&');
        }
        public static string GetDialogAboutButtonText(char accessKeyPrefix) {
            return GetString(AboutButtonText, accessKeyPrefix);
        }
        public static string GetDialogDetailHeaderText() {
            return GetString(RunBodyDetailHeader);
        }
        public static string GetDialogHeaderText(Product product, bool isRuntime, ActivationState licenseState, int leftDays) {
            return GetDialogHeaderText(product, isRuntime, licenseState, leftDays, Environment.NewLine);
        }
        /// <summary>
        /// newLine is inserted only into the texts that take it; the ProductExpired and
        /// ProductActivated headers get none. The default label shares the InvalidLicense branch,
        /// so any unlisted state shows the invalid-license header. Its position within the switch
        /// does not affect matching.
        /// </summary>
        public static string GetDialogHeaderText(Product product, bool isRuntime, ActivationState licenseState, int leftDays, string newLine) {
            if (!isRuntime) {
                switch (licenseState) {
                    case ActivationState.NoLicense:
                        return GetString(DesignNotExistHeader, product.Name, newLine);
                    case ActivationState.InvalidLicense:
                    default:
                        return GetString(DesignInvalidHeader, product.Name, newLine);
                    case ActivationState.TrialExpired:
                        return GetString(DesignTrialExpiredHeader, product.Name, newLine);
                    case ActivationState.TrialActivated:
                        return GetString(DesignTrialNotExpiredHeader, product.Name, newLine, leftDays);
                    case ActivationState.ProductExpired:
                        return GetString(DesignProductExpiredHeader, product.Name);
                    case ActivationState.ProductActivated:
                        return GetString(DesignProductActivatedHeader, product.Name);
                }
            } else {
                switch (licenseState) {
                    case ActivationState.NoLicense:
                        return GetString(RunNotExistHeader, product.Name, newLine);
                    case ActivationState.InvalidLicense:
                    default:
                        return GetString(RunInvalidHeader, product.Name, newLine);
                    case ActivationState.TrialExpired:
                        return GetString(RunTrialExpiredHeader, newLine);
                    case ActivationState.TrialActivated:
                        return GetString(RunTrialNotExpiredHeader, newLine, leftDays);
                    case ActivationState.ProductExpired:
                        return GetString(RunProductExpiredHeader, product.Name);
                    case ActivationState.ProductActivated:
                        return GetString(RunProductActivatedHeader, product.Name);
                }
            }
        }

        public static string GetDialogBodyText(Product product, bool isRuntime, ActivationState licenseState, int leftDays, out LicenseDialogWebLinkTarget target) {
            return GetDialogBodyText(product, isRuntime, licenseState, leftDays, Environment.NewLine, out target);
        }
        /// <summary>
        /// target starts as None so the out value is set on every path. Only design-time
        /// TrialExpired, TrialActivated and ProductExpired name a web link; run-time texts never
        /// do.
        /// </summary>
        public static string GetDialogBodyText(Product product, bool isRuntime, ActivationState licenseState, int leftDays, string newLine, out LicenseDialogWebLinkTarget target) {
            target = LicenseDialogWebLinkTarget.None;
            if (!isRuntime) {
                switch (licenseState) {
                    case ActivationState.NoLicense:
                        return GetString(DesignNotExistBody);
                    case ActivationState.InvalidLicense:
                    default:
                        return GetString(DesignInvalidBody);
                    case ActivationState.TrialExpired:
                        target = LicenseDialogWebLinkTarget.GotoWebShop;
                        return GetString(DesignTrialExpiredBody, newLine, newLine, newLine);
                    case ActivationState.TrialActivated:
                        // With more than 3 days left, the text alternates between FAQ and
                        // Activation. With 3 or fewer, including 0 or negative, it points to the
                        // shop.
                        if (leftDays > 3) {
                            DateTime now = DateTime.Now;
                            // Seeded from the current second (0 to 59), so calls within the same
                            // second pick the same text. Next(0, 2) excludes 2 and so gives 0 or
                            // 1, with the default branch taking 1.
                            Random rnd = new Random(now.Second);
                            int rndDicValue = rnd.Next(0, 2);
                            switch (rndDicValue) {
                                case 0:
                                    target = LicenseDialogWebLinkTarget.GotoWebFAQ;
                                    return GetString(DesignTrialNotExpiredBodyFAQ);
                                default:
                                    target = LicenseDialogWebLinkTarget.GotoWebActivation;
                                    return GetString(DesignTrialNotExpiredBodyActivation);
                            }
                        } else {
                            target = LicenseDialogWebLinkTarget.GotoWebShop;
                            return GetString(DesignTrialNotExpiredBodyShop);
                        }
                    case ActivationState.ProductExpired:
                        target = LicenseDialogWebLinkTarget.GotoWebActivation;
                        return GetString(DesignProductExpiredBody);
                    case ActivationState.ProductActivated:
                        return GetString(DesignProductActivatedBody, product.Name);
                }
            } else {
                switch (licenseState) {
                    case ActivationState.NoLicense:
                        return GetString(RunNotExistBody, product.Name);
                    case ActivationState.InvalidLicense:
                    default:
                        return GetString(RunInvalidBody, product.Name);
                    case ActivationState.TrialExpired:
                        return GetString(RunTrialExpiredBody, product.Name);
                    case ActivationState.TrialActivated:
                        return GetString(RunTrialNotExpiredBody, product.Name);
                    case ActivationState.ProductExpired:
                        return GetString(RunProductExpiredBody);
                    case ActivationState.ProductActivated:
                        return GetString(RunProductActivatedBody, product.Name);
                }
            }
        }
        public static string GetDialogActivateLinkText() {
            return GetString(DesignLinkRunActivateTool);
        }
        /// <summary>
        /// None, or any value not listed, throws. Call this only when GetDialogBodyText returned a
        /// target other than None.
        /// </summary>
        public static string GetDialogWebLinkText(LicenseDialogWebLinkTarget target) {
            switch (target) {
                case LicenseDialogWebLinkTarget.GotoWebFAQ:
                    return GetString(DesignLinkFAQ);
                case LicenseDialogWebLinkTarget.GotoWebActivation:
                    return GetString(DesignLinkActivation);
                case LicenseDialogWebLinkTarget.GotoWebShop:
                    return GetString(DesignLinkShop);
                default:
                    throw new System.InvalidOperationException();
            }
        }
        public static string GetDialogDetailInfo(Product product, bool isRuntime, ActivationState licenseState, DateTime? buildDate, string machineName, string serialKey) {
            return GetDialogDetailInfo(product, isRuntime, licenseState, buildDate, machineName, serialKey, Environment.NewLine);
        }
        /// <summary>
        /// Assembly name and version come from the assembly that defines product's runtime type, so
        /// a product subclass in another assembly reports that assembly. Every line, including the
        /// last, ends with newLine.
        /// </summary>
        public static string GetDialogDetailInfo(Product product, bool isRuntime, ActivationState licenseState, DateTime? buildDate, string machineName, string serialKey, string newLine) {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sb.Append(GetString(RunBodyDetailAssembly, GetAssemblyName(product.GetType().Assembly)));
            sb.Append(newLine);
            sb.Append(GetString(RunBodyDetailAssemblyVersion, GetAssemblyFileVersion(product.GetType().Assembly)));
            sb.Append(newLine);
            // Machine name and build date are left out only for NoLicense and InvalidLicense.
            // Every other state, including unlisted ones, gets them.
            if (licenseState != ActivationState.NoLicense && licenseState != ActivationState.InvalidLicense) {
                sb.Append(GetString(RunBodyDetailBuildMachine, machineName));
                sb.Append(newLine);
                // DateTime.MinValue counts as no date. Invariant culture keeps a four-digit year,
                // two-digit month and two-digit day joined by hyphens, whatever the UI culture.
                if (buildDate.HasValue && buildDate != DateTime.MinValue) {
                    sb.Append(GetString(RunBodyDetailBuildDate, buildDate.Value.ToString("yyyy-MM-dd", global::System.Globalization.CultureInfo.InvariantCulture)));
                    sb.Append(newLine);
                }
                // ProductExpired shows the machine and date but not the key.
                if (licenseState == ActivationState.TrialActivated || licenseState == ActivationState.TrialExpired || licenseState == ActivationState.ProductActivated) {
                    sb.Append(GetString(RunBodyDetailProductKey, FormatSerialKey(serialKey)));
                    sb.Append(newLine);
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// The file version attribute text is preferred as written and may differ from the assembly
        /// version. Without that attribute the assembly version is used. A SecurityException there,
        /// or a null assembly, yields an empty string.
        /// </summary>
        internal static string GetAssemblyFileVersion(System.Reflection.Assembly assembly) {
            if (assembly != null) {
                object[] customAttributes = assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyFileVersionAttribute), true);
                if (customAttributes.Length > 0) {
                    System.Reflection.AssemblyFileVersionAttribute versionAttribute = customAttributes[0] as System.Reflection.AssemblyFileVersionAttribute;
                    if (versionAttribute != null) {
                        return versionAttribute.Version;
                    }
                }
                try {
                    return assembly.GetName().Version.ToString();
                } catch (System.Security.SecurityException) {
                    // ignored
                }
            }
            return string.Empty;
        }
        internal static string GetAssemblyName(System.Reflection.Assembly assembly) {
            return assembly.FullName.Split(',')[0];
        }

        /// <summary>
        /// Splits the key into groups of four from the left, and the last group may be shorter.
        /// "ABCDEFGHIJ" gives "ABCD-EFGH-IJ", and eight characters give two groups with no trailing
        /// hyphen. Hyphens already in the input count as characters, so an already grouped key gets
        /// regrouped. Null or empty input gives an empty string.
        /// </summary>
        internal static string FormatSerialKey(string productKey) {
            if (string.IsNullOrEmpty(productKey)) {
                return string.Empty;
            }

            List<string> keys = new List<string>();
            for (int i = 0; i < productKey.Length; i += 4) {
                // Math.Min keeps Substring inside the string on the short last group.
                keys.Add(productKey.Substring(i, Math.Min(4, productKey.Length - i)));
            }

            return String.Join("-", keys);
        }
        #endregion [Public methods]
        #region [Internal methods]
        /// <summary>
        /// The prefix is always 01. D3 pads to at least three digits without truncating, so 7 gives
        /// "01-007" and 1234 gives "01-1234". Invariant culture keeps the text independent of the
        /// current culture.
        /// </summary>
        public static string GetErrorCodeMessage(int errorCode) {
            return GetString(ErrorCodeMessage, string.Format(CultureInfo.InvariantCulture, "{0:D2}-{1:D3}", 1, errorCode));
        }
        #endregion [Internal methods]
    }
}
namespace GrapeCity.ActiveReports.BarCodes.Resources {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // This class was auto-generated by the StronglyTypedResourceBuilder
    // class via a tool like ResGen or Visual Studio.
    // To add or remove a member, edit your .ResX file then rerun ResGen
    // with the /str option, or rebuild your VS project.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name is a fixed string, not derived from this class's namespace, so
                    // moving or renaming the class does not change it. It must match the name of
                    // the embedded resources, or lookups throw MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("C1.Win.BarCode.XBarcode.Resources.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            // Null means CurrentUICulture is used.
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto.
        /// </summary>
        internal static string Auto {
            // Each property looks up its key on every read and returns null if the key is absent.
            get {
                return ResourceManager.GetString("Auto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to [00005-Shift_JIS]JAPAN (Shift JIS).
        /// </summary>
        internal static string DefaultBarcodeCodePage {
            get {
                return ResourceManager.GetString("DefaultBarcodeCodePage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Adjust the thickness of the bar printout character by 1 dot. when the dpi of the output device and the value set by the DPI parameter are equal, resolution is fixed to Max.
        /// </summary>
        internal static string Desc_Code128Options_BarAdjust {
            get {
                return ResourceManager.GetString("Desc_Code128Options_BarAdjust", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can set either dpi or module. You can set dpi on the horizontal axis.
        /// </summary>
        internal static string Desc_Code128Options_Dpi {
            get {
                return ResourceManager.GetString("Desc_Code128Options_Dpi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can set either dpi or module. You can set module on the horizontal axis.
        /// </summary>
        internal static string Desc_Code128Options_ModuleSize {
            get {
                return ResourceManager.GetString("Desc_Code128Options_ModuleSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change sequence of connected data characters horizontally.  When selected False is specified, checksum is added.
        /// </summary>
        internal static string Desc_Code49Options_Grouping {
            get {
                return ResourceManager.GetString("Desc_Code49Options_Grouping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Input number to differentiate if group of data of CODE49 symbol is separated.
        /// </summary>
        internal static string Desc_Code49Options_GroupNo {
            get {
                return ResourceManager.GetString("Desc_Code49Options_GroupNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The size of a DataMatrix symbol of ECC000/050/080/100/140.
        /// </summary>
        internal static string Desc_DataMatrix_Ecc000_140SymbolSize {
            get {
                return ResourceManager.GetString("Desc_DataMatrix_Ecc000_140SymbolSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encoding mode data of ECC200.
        /// </summary>
        internal static string Desc_DataMatrix_Ecc200EncodingMode {
            get {
                return ResourceManager.GetString("Desc_DataMatrix_Ecc200EncodingMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The size of a DataMatrix symbol of ECC200.
        /// </summary>
        internal static string Desc_DataMatrix_Ecc200SymbolSize {
            get {
                return ResourceManager.GetString("Desc_DataMatrix_Ecc200SymbolSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mode of error corerection ability.
        /// </summary>
        internal static string Desc_DataMatrix_EccMode {
            get {
                return ResourceManager.GetString("Desc_DataMatrix_EccMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Input the file ID on the decoding side. File ID must be 4 columns. 1-899 numerical values can be specified for FNC1 as File ID.
        /// </summary>
        internal static string Desc_DataMatrix_FileIdentifier {
            get {
                return ResourceManager.GetString("Desc_DataMatrix_FileIdentifier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When true is specified, you can set a file ID and a file number.
        /// </summary>
        internal static string Desc_DataMatrix_StructuredAppend {
            get {
                return ResourceManager.GetString("Desc_DataMatrix_StructuredAppend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file number of 1-16 must be specified.
        /// </summary>
        internal static string Desc_DataMatrix_StructureNumber {
            get {
                return ResourceManager.GetString("Desc_DataMatrix_StructureNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can set type of GS1-Composite barcode.
        /// </summary>
        internal static string Desc_GS1Composite_Type {
            get {
                return ResourceManager.GetString("Desc_GS1Composite_Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Input the string value that you want to encode.
        /// </summary>
        internal static string Desc_GS1Composite_Value {
            get {
                return ResourceManager.GetString("Desc_GS1Composite_Value", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can set compaction mode. By selecting Text, the capacity of a symbol can be increased.
        /// </summary>
        internal static string Desc_MicroPDF417_CompactionMode {
            get {
                return ResourceManager.GetString("Desc_MicroPDF417_CompactionMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Input the file ID on the decoding side.
        /// </summary>
        internal static string Desc_MicroPDF417_FileID {
            get {
                return ResourceManager.GetString("Desc_MicroPDF417_FileID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Input the total number of the split MicroPDF417 symbols.
        /// </summary>
        internal static string Desc_MicroPDF417_SegmentCount {
            get {
                return ResourceManager.GetString("Desc_MicroPDF417_SegmentCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Input the split index of MicroPDF417 symbol of 1- 9 or 99999 or 99998.
        /// </summary>
        internal static string Desc_MicroPDF417_SegmentIndex {
            get {
                return ResourceManager.GetString("Desc_MicroPDF417_SegmentIndex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can set version of MicroPDF417 directly. When AUTO is set, symbol version of optimum size is selected automatically. When inputting 0.5 inch, select C5(3).
        /// </summary>
        internal static string Desc_MicroPDF417_SymbolVersion {
            get {
                return ResourceManager.GetString("Desc_MicroPDF417_SymbolVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of columns of data, Use 0 to specify automatic layout.
        /// </summary>
        internal static string Desc_PDF417Options_Column {
            get {
                return ResourceManager.GetString("Desc_PDF417Options_Column", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fault correction grade.
        /// </summary>
        internal static string Desc_PDF417Options_ErrorLevel {
            get {
                return ResourceManager.GetString("Desc_PDF417Options_ErrorLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of rows of data, Use 0 to specify automatic layout.
        /// </summary>
        internal static string Desc_PDF417Options_Row {
            get {
                return ResourceManager.GetString("Desc_PDF417Options_Row", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the PDF417 Type.
        /// </summary>
        internal static string Desc_PDF417Options_Type {
            get {
                return ResourceManager.GetString("Desc_PDF417Options_Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If used with other two dimension symbol, *Specify the symbol number* and *Total number of symbol*.
        /// </summary>
        internal static string Desc_QRCodeOptions_Connection {
            get {
                return ResourceManager.GetString("Desc_QRCodeOptions_Connection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set the output device and the resolution of dpi.
        /// </summary>
        internal static string Desc_QRCodeOptions_ConnectionNumber {
            get {
                return ResourceManager.GetString("Desc_QRCodeOptions_ConnectionNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The ECI number necessary for output of the symbol entirely with ECI mode indicator.
        ///Unicode(UTF-8) should be specified numerical value "0" for usual encoding.
        ///For notification, when ECI number is specified, all invalid data cannot be read yet.
        ///.
        /// </summary>
        internal static string Desc_QRCodeOptions_Encoding {
            get {
                return ResourceManager.GetString("Desc_QRCodeOptions_Encoding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of fault correction tables. Automatic setting becomes 0: (L), 1: (M), 2: (Q) and 3: (H).
        /// </summary>
        internal static string Desc_QRCodeOptions_ErrorLevel {
            get {
                return ResourceManager.GetString("Desc_QRCodeOptions_ErrorLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can set data masking pattern. The value selected in the masking pattern is shown in NT.
        /// </summary>
        internal static string Desc_QRCodeOptions_Mask {
            get {
                return ResourceManager.GetString("Desc_QRCodeOptions_Mask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can Specify the version of model.
        /// </summary>
        internal static string Desc_QRCodeOptions_Model {
            get {
                return ResourceManager.GetString("Desc_QRCodeOptions_Model", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The size of QRCode symbol of the context.
        /// </summary>
        internal static string Desc_QRCodeOptions_Version {
            get {
                return ResourceManager.GetString("Desc_QRCodeOptions_Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of stack rows of Stacked and StackedOmniDirectional mode (have even number).
        /// </summary>
        internal static string Desc_RssExpandedStackedOptions_RowCount {
            get {
                return ResourceManager.GetString("Desc_RssExpandedStackedOptions_RowCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The specified value is invalid.
        /// </summary>
        internal static string Error_BadValue {
            get {
                return ResourceManager.GetString("Error_BadValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CODE49 of group no must be in the range 1 - 9.
        /// </summary>
        internal static string Error_Code49GroupNo {
            get {
                return ResourceManager.GetString("Error_Code49GroupNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Conrverting has failed because of a mismatch between a stride and a bit per pixel of the image.
        /// </summary>
        internal static string Error_ConvertBitmapStrideError {
            get {
                return ResourceManager.GetString("Error_ConvertBitmapStrideError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File ID of DataMatrix must be a 4 columns numerical value.
        /// </summary>
        internal static string Error_DataMatrixFileIdentifier {
            get {
                return ResourceManager.GetString("Error_DataMatrixFileIdentifier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File number of DataMatrix must be a numerical value in the range 1 - 16.
        /// </summary>
        internal static string Error_DataMatrixStructureNumber {
            get {
                return ResourceManager.GetString("Error_DataMatrixStructureNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internal error occurs at the conversion to the AIMI dictionary.
        /// </summary>
        internal static string Error_InternalErrorAtoL {
            get {
                return ResourceManager.GetString("Error_InternalErrorAtoL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internal error occurred in the encoding of the PDF417Type symbol.
        /// </summary>
        internal static string Error_InternalErrorPDF417CodeConv {
            get {
                return ResourceManager.GetString("Error_InternalErrorPDF417CodeConv", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The compaction mode of the MicroPDF417 symbol must be of Text / Binary / Numeric.
        /// </summary>
        internal static string Error_MicroPDF417CompactionMode {
            get {
                return ResourceManager.GetString("Error_MicroPDF417CompactionMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FileID of MicroPDF417 must be a numerical value in the range 0 - 899.
        /// </summary>
        internal static string Error_MicroPDF417FileID {
            get {
                return ResourceManager.GetString("Error_MicroPDF417FileID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SegmentCount of MicroPDF417 must be a numerical value in the range 0 - 99998.
        /// </summary>
        internal static string Error_MicroPDF417SegmentCount {
            get {
                return ResourceManager.GetString("Error_MicroPDF417SegmentCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SegmentIndex of MicroPDF417 must be a numerical value in the range 0 - 99998.
        /// </summary>
        internal static string Error_MicroPDF417SegmentIndex {
            get {
                return ResourceManager.GetString("Error_MicroPDF417SegmentIndex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SegmentIndex must be such that [Segment index] &lt; [SegmentCount] +1 always holds.
        /// </summary>
        internal static string Error_MicroPDF417SegmentIndexCount {
            get {
                return ResourceManager.GetString("Error_MicroPDF417SegmentIndexCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Destination the device, refer to the specification of the dpi for more than the maximum value assigned to output device.
        /// </summary>
        internal static string Error_NoMoreConnection {
            get {
                return ResourceManager.GetString("Error_NoMoreConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exceed the upper bound of the method, data must be used in method.
        /// </summary>
        internal static string Error_NoMoreGroup {
            get {
                return ResourceManager.GetString("Error_NoMoreGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set value.
        /// </summary>
        internal static string Error_NotHaveValue {
            get {
                return ResourceManager.GetString("Error_NotHaveValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Destination the device, refer to the specification of the dpi for more than the maximum value assigned to output device.
        /// </summary>
        internal static string Error_OverConnection {
            get {
                return ResourceManager.GetString("Error_OverConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contradiction occurred in the combination of the options.
        /// </summary>
        internal static string Error_ParameterError {
            get {
                return ResourceManager.GetString("Error_ParameterError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The number of columns of the data region of PDF417 symbol must be in the range 1 - 30.
        /// </summary>
        internal static string Error_PDF417Col {
            get {
                return ResourceManager.GetString("Error_PDF417Col", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The fault correction level of PDF417 symbol must be in the range 1 - 8.
        /// </summary>
        internal static string Error_PDF417ErrorLevel {
            get {
                return ResourceManager.GetString("Error_PDF417ErrorLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The number of rows of PDF417 symbol must be in the range 3 - 90.
        /// </summary>
        internal static string Error_PDF417Row {
            get {
                return ResourceManager.GetString("Error_PDF417Row", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The sequence of a symbol of QRCode must be larger than 0 (serves as No. 1 symbol).
        /// </summary>
        internal static string Error_QRCodeConnectionNo {
            get {
                return ResourceManager.GetString("Error_QRCodeConnectionNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Version of QRCode must be in the range 1-14.
        /// </summary>
        internal static string Error_QRCodeModel1Version {
            get {
                return ResourceManager.GetString("Error_QRCodeModel1Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Version number of the data to be input must be in the range 1-40.
        /// </summary>
        internal static string Error_QRCodeModel2Version {
            get {
                return ResourceManager.GetString("Error_QRCodeModel2Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stacks of RSS must be an even number greater than or equal to 4 and less than or equal 22.
        /// </summary>
        internal static string Error_RSSExpandedStackedCount {
            get {
                return ResourceManager.GetString("Error_RSSExpandedStackedCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The specified value is too large.
        /// </summary>
        internal static string Error_TooBigValue {
            get {
                return ResourceManager.GetString("Error_TooBigValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The specified value is wrong.
        /// </summary>
        internal static string Error_ValueError {
            get {
                return ResourceManager.GetString("Error_ValueError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The character string contains switching to the Character set the system does not contain.
        /// </summary>
        internal static string Exception_Incorrect_Code128_Selector {
            get {
                return ResourceManager.GetString("Exception_Incorrect_Code128_Selector", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The length of the data exceeds the range.
        /// </summary>
        internal static string Exception_Incorrect_Data_Length {
            get {
                return ResourceManager.GetString("Exception_Incorrect_Data_Length", resourceCulture);
            }
        }
    }
}
