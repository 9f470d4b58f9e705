/*
 * Supplies localizable text for the SuperTooltip designer. Each string property passes its own
 * getter (from MethodInfo.GetCurrentMethod) and an English default text to
 * StringsManager.GetString and returns the result. The two internal attribute classes name
 * DesignStrings as the type that holds their descriptions and categories. DesignStrings also keeps
 * a settable ResourceManager slot and a culture that is cached on first read. Strings is a smaller
 * wrapper with its own ResourceManager slot and a culture that is not cached.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Reflection;
using System.ComponentModel;

#region Localization.EditorStrings

namespace C1.Win.SuperTooltip.Localization
{
	// localizable custom attributes
	[AttributeUsage(AttributeTargets.All)]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal class C1DescriptionAttribute : C1.Win.Localization.C1DescriptionAttribute
	{
		/// <summary>
		/// Passes DesignStrings as the string-holding type to the base attribute, together with the
		/// lookup key and the default description text.
		/// </summary>
		public C1DescriptionAttribute(string key, string description)
			: base(typeof(C1.Win.SuperTooltip.Localization.DesignStrings), key, description)
		{
		}
	}

	[AttributeUsage(AttributeTargets.All)]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal class C1CategoryAttribute : C1.Win.Localization.C1CategoryAttribute
	{
		/// <summary>
		/// The single-argument form gives only the category name and no separate key. The
		/// two-argument form below supplies both.
		/// </summary>
		public C1CategoryAttribute(string categoryName)
			: base(typeof(C1.Win.SuperTooltip.Localization.DesignStrings), categoryName)
		{
		}

		public C1CategoryAttribute(string key, string categoryName)
			: base(typeof(C1.Win.SuperTooltip.Localization.DesignStrings), key, categoryName)
		{
		}
	}

	/// <summary>
	/// EditorBrowsableState.Never hides this class from IntelliSense, but it stays public and
	/// callable.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class DesignStrings
	{
		/// <summary>
		/// The nested class groups the validation messages. Its getters follow the same GetString
		/// pattern as the outer class.
		/// </summary>
		public static class Errors
		{
			public static string BadBlinkCount
			{
				get
				{
					// GetCurrentMethod returns this property's get accessor, so StringsManager
					// receives the accessor method object. Renaming the property changes what it
					// is handed. The second argument is the default English text.
					return C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), 
						"BlinkCount must be positive. Negative and zero values are not permitted."
						);
				}
			}

			public static string BadBlinkRate
			{
				get
				{
					// This message allows zero, unlike BadBlinkCount, which rejects zero.
					return C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(),
						"BlinkRate must be zero or greater. Negative values are not permitted."
						);
				}
			}
		}

		/// <summary>
		/// Stays null until assigned through the ResourceManager property. This class only reads it
		/// back through that property.
		/// </summary>
		private static ResourceManager _rm;
		/// <summary>
		/// Stays null until UICulture is first read.
		/// </summary>
		private static CultureInfo _ci;

		/// <summary>
		/// Gets or sets the <see cref="ResourceManager"/> to allow the calling assembly
		/// to share its own ResourceManager with the localization helper.
		/// </summary>
		public static ResourceManager ResourceManager
		{
			get { return C1.Win.SuperTooltip.Localization.DesignStrings._rm; }
			set { C1.Win.SuperTooltip.Localization.DesignStrings._rm = value; }
		}

		/// <summary>
		/// Gets the current <see cref="CultureInfo"/> used for localization strings.
		/// </summary>
		public static CultureInfo UICulture
		{
			get
			{
				// The culture is captured on the first read and then reused. A later change to
				// CultureInfo.CurrentUICulture is not seen by this property.
				if (C1.Win.SuperTooltip.Localization.DesignStrings._ci == null)
				{
					C1.Win.SuperTooltip.Localization.DesignStrings._ci = CultureInfo.CurrentUICulture;
				}
				return C1.Win.SuperTooltip.Localization.DesignStrings._ci;
			}
		}

		public static string AboutLabel
		{
			get
			{
				return C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), 
					"About C1SuperLabel");
			}
		}

		public static string EditLabel
		{
			get
			{
				return C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), 
					"Edit label...");
			}
		}

		public static string AboutTooltip
		{
			get
			{
				return C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(),
					"About C1SuperTooltip");
			}
		}

        public static string IsBalloon
        {
            get
            {
                return C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(),
                    "Is Balloon");
            }
        }

        public static string BackgroundGradient
        {
            get
            {
                return C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(),
                    "Background Gradient");
            }
        }

		public static string AboutErrorProvider
		{
			get
			{
				return C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), 
					"About C1SuperErrorProvider");
			}
		}

        public static string BlinkStyle
        {
            get
            {
                return C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), 
                    "Blink Style");
            }
        }

        public static string ChooseDataSource
        {
            get
            {
                return C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(),
                    "Choose Data Source");
            }
        }

        public static string TooltipEditorCaption
        {
            get
            {
                return C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(),
                    "C1SuperTooltip Editor");
            }
        }

        /// <summary>
        /// Composite format string. The caller fills {0}, for example with the name of the
        /// property.
        /// </summary>
        public static string CannotModifyPropFmt
        {
            get
            {
                return C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(),
                    "Unable to modify the {0} property while the debugger is running.");
            }
        }

        /// <summary>
        /// Composite format string whose {0} placeholder is filled by the caller.
        /// </summary>
        public static string ModifyPropTransNameFmt
        {
            get
            {
                return C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(),
                    "Modify {0}.");
            }
        }

        public static string ChooseC1SuperTooltip
        {
            get
            {
                return C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(),
                    "Choose C1SuperTooltip");
            }
        }
	}
}

#endregion Localization.EditorStrings

namespace C1.Win.SuperTooltip.Localization {

#region Strings

/// <summary>Simple "strongly type" style ResourceManager wrapper class</summary>
public static class Strings 
{

   /// <summary>
   /// Backing field for ResourceManager. It stays null until a caller assigns it.
   /// </summary>
   private static ResourceManager s_ResourceManager;

   public static ResourceManager ResourceManager
   {
      get
      {
         return s_ResourceManager; 
      }
      set
      {
         s_ResourceManager = value;
      }
   }

   /// <summary>
   /// Unlike DesignStrings.UICulture, this reads CultureInfo.CurrentUICulture on every call and
   /// caches nothing.
   /// </summary>
   public static CultureInfo UICulture
   {
      get
      {
         return CultureInfo.CurrentUICulture;
      }
   }

}
#endregion Strings


}
