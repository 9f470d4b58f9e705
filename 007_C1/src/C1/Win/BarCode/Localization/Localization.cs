using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;

using C1.Win.Localization;

namespace C1.Win.BarCode.Localization
{
    /// <summary>
    /// Binds description lookups to DesignStrings so the base attribute reads its text from that
    /// type's strings.
    /// </summary>
    [AttributeUsage(AttributeTargets.All), Obfuscation(Exclude = true, ApplyToMembers = true), SmartAssembly.Attributes.DoNotObfuscateType, EditorBrowsable(EditorBrowsableState.Never)]
    [SuppressMessage("Microsoft.Design", "CA1036:OverrideMethodsOnComparableTypes", Justification = ".NET 3.5 may be used")]
    internal class C1DescriptionAttribute : C1.Win.Localization.C1DescriptionAttribute
    {
        /// <summary>
        /// Localizable string attribute.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="description">Description.</param>
        /// <returns>Localizable string attribute.</returns>
        public C1DescriptionAttribute(string key, string description)
            : base(typeof(DesignStrings), key, description)
        {
        }
    }

    /// <summary>
    /// Binds category lookups to DesignStrings, with either the name itself or a separate key used
    /// for the lookup.
    /// </summary>
    [AttributeUsage(AttributeTargets.All), Obfuscation(Exclude = true, ApplyToMembers = true), SmartAssembly.Attributes.DoNotObfuscateType, EditorBrowsable(EditorBrowsableState.Never)]
    [SuppressMessage("Microsoft.Design", "CA1036:OverrideMethodsOnComparableTypes", Justification = ".NET 3.5 may be used")]
    internal class C1CategoryAttribute : C1.Win.Localization.C1CategoryAttribute
    {
        /// <summary>
        /// Localizable string attribute for Category.
        /// </summary>
        /// <param name="categoryName">The category name.</param>
        /// <returns>Localizable string attribute.</returns>
        public C1CategoryAttribute(string categoryName)
            : base(typeof(DesignStrings), categoryName)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="C1CategoryAttribute" /> class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="categoryName">The category name.</param>
        public C1CategoryAttribute(string key, string categoryName)
            : base(typeof(DesignStrings), key, categoryName)
        {
        }
    }


    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class DesignStrings
    {
        private static ResourceManager _rm;
        private static CultureInfo _ci;

        /// <summary>
        /// The ResourceManager that provides access to all resource strings in the Design-time assembly.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get { return _rm; }
            set { _rm = value; }
        }

        /// <summary>
        /// Gets the CultureInfo for Design-time.
        /// </summary>
        /// <value>CultureInfo.</value>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo UICulture
        {
            get
            {
                // The culture is captured on first read and kept, so later changes to
                // CurrentUICulture have no effect here.
                if (_ci == null)
                {
                    _ci = CultureInfo.CurrentUICulture;
                }

                return _ci;
            }
        }

        /// <summary>
        /// Looks up a string for the verb 'About...' in the resources.
        /// </summary>
        public static string AboutBarCode { get => StringsManager.GetString(MethodBase.GetCurrentMethod(), "About C1BarCode"); }

    }



    /// <summary>
    /// Accessor class to provide access to strings in this assembly.
    /// </summary>
    public static class Strings
    {
        #region ** fields
        private static ResourceManager s_ResourceManager;
        #endregion

        #region ** properties
        /// <summary>
        /// The ResourceManager that provides access to all resource strings in this assembly.
        /// </summary>
        public static ResourceManager ResourceManager
        {
            get { return s_ResourceManager; }
            set { s_ResourceManager = value; }
        }

        /// <summary>
        /// Gets the CultureInfo for this assembly.
        /// </summary>
        /// <value>CultureInfo.</value>
        public static CultureInfo UICulture => CultureInfo.CurrentUICulture;
        #endregion

        #region ** group classes
        #region ** Errors
        /// <summary>
        /// An enum type(Errors).
        /// </summary>
        public static class Errors
        {
            #region ** properties
            /// <summary>
            /// Looks up a string for the message 'Checksum for this barcode is mandatory.'.
            /// </summary>
            public static string BarCheckSumEnabledMustBeTrue => StringsManager.GetString(MethodBase.GetCurrentMethod(), "Checksum for this barcode is mandatory.");

            /// <summary>
            /// Looks up a string for the message 'BarNarrow must be > 0.'.
            /// </summary>
            public static string BarNarrowMustBePositive => StringsManager.GetString(MethodBase.GetCurrentMethod(), "BarNarrow must be > 0.");

            /// <summary>
            /// Looks up a string for the message 'BarWide must be > 0.'.
            /// </summary>
            public static string BarWideMustBePositive => StringsManager.GetString(MethodBase.GetCurrentMethod(), "BarWide must be > 0.");

            /// <summary>
            /// Looks up a string for the message 'BarHeight must be > 0.'.
            /// </summary>
            public static string BarHeightMustBePositive => StringsManager.GetString(MethodBase.GetCurrentMethod(), "BarHeight must be > 0.");

            /// <summary>
            /// Looks up a string for the message 'Invalid symbol size (should be between 2 and 10).'.
            /// </summary>
            public static string InvalidSymbolSize => StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid symbol size (should be between 2 and 10).");


            /// <summary>
            /// Looks up an error text by code under the "Errors." prefix, e.g. code "X" reads
            /// "Errors.X", falling back to defaultValue.
            /// </summary>
            public static string GetError(string code, string defaultValue)
            {
                return StringsManager.GetCustomString(typeof(Strings), "Errors." + code, defaultValue);
            }
            #endregion
        }
        #endregion

        #endregion
    }
}
