using System;
using System.Globalization;
using System.Resources;
using System.Reflection;

namespace C1.Win.RibbonPreview.Localization
{
    /// <summary>
	/// Localization attribute on design-time-related strings only.
	/// </summary>
	[AttributeUsage(AttributeTargets.All), System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true), SmartAssembly.Attributes.DoNotObfuscateType]
	class C1DescriptionAttribute : C1.Win.Localization.C1DescriptionAttribute
	{
		/// <summary>
		/// Initializes a new instance of the C1DescriptionAttribute class with the specified name and description.
		/// </summary>
		/// <param name="key">The name to associate with this attribute.</param>
		/// <param name="description">The description to associate with this attribute.</param>
		public C1DescriptionAttribute(string key, string description)
			: base(
			typeof(DesignStrings), key, description)
		{
		}	
	}

	/// <summary>
	/// Localization attribute on design-time-releated strings only.
	/// </summary>
	[AttributeUsage(AttributeTargets.All), System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	class C1CategoryAttribute : C1.Win.Localization.C1CategoryAttribute
	{
		/// <summary>
		/// Initializes a new instance of the C1CategoryAttribute class.
		/// </summary>
		/// <param name="categoryName">The name of the category.</param>
		public C1CategoryAttribute(string categoryName)
			: base(typeof(DesignStrings), categoryName)
		{
		}

		/// <summary>
		/// Initializes a new instance of the C1CategoryAttribute class with the specified key and category.
		/// </summary>
		/// <param name="key">The key in the string resource to obtain the localized name.</param>
		/// <param name="categoryName">The name of the category.</param>
		public C1CategoryAttribute(string key, string categoryName)
			: base(typeof(DesignStrings), key, categoryName)
		{
		}
	}

    /// <summary>
	/// Strings that are used at design time only.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public static class DesignStrings
   {
		/// <summary>
		/// Null until a caller assigns ResourceManager; the getter performs no lazy initialization
		/// here, so readers must tolerate a null value.
		/// </summary>
		private static ResourceManager _rm;
		private static CultureInfo _ci;

        /// <summary>
        /// Specifies the resource to use for localization.
        /// </summary>
        public static ResourceManager ResourceManager
        {
            get { return _rm; }
            // Assigning null is accepted without a check.
            set { _rm = value; }
        }

        /// <summary>
        /// Override the current UI culture to retrieve localized strings.
        /// </summary>
        public static CultureInfo UICulture
        {
            get
            {
                // The culture is captured on first read and cached; later changes to
                // CultureInfo.CurrentUICulture are not picked up, and there is no setter to
                // replace it.
                if (_ci == null)
                    _ci = CultureInfo.CurrentUICulture;
                return _ci;
            }
        }

        /// <summary>
        /// Setup on the smart tags.
        /// </summary>
        public static class Actions
        {
			/// <summary>
			/// Gets the text of the Localize smart tag item in Visual Studio designer.
			/// </summary>
			public static string Localize
			{
				// MethodInfo.GetCurrentMethod() yields this property's getter, so the lookup is
				// tied to the accessor itself; renaming or moving the property changes what is
				// passed, and "Localize..." is the text returned when no localized string is
				// found.
				get { return C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Localize..."); }
			}

			/// <summary>
			/// Gets the text of the About smart tag item in Visual Studio designer.
			/// </summary>
			public static string AboutC1RibbonPreview
			{
				// Same pattern as Localize: the getter's MethodInfo identifies the string, and
				// "About C1RibbonPreview" is the default text.
				get { return C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "About C1RibbonPreview"); }
			}
		}
   }
}
