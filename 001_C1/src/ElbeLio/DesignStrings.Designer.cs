using System;
using System.Reflection;
using System.Resources;
using System.Globalization;
using System.ComponentModel;
using C1.Win.Localization;

namespace C1.ElbeLio
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class DesignStrings
    {
        static ResourceManager s_ResourceManager;

        public static ResourceManager ResourceManager
        {
            get { return s_ResourceManager; }
            set { s_ResourceManager = value; }
        }

        public static CultureInfo UICulture
        {
            get { return System.Globalization.CultureInfo.CurrentUICulture; }
        }

        #region ** resource strings

        /// <summary>
        /// Looks up a localized string similar to 'About ElbeLioDocument...'.
        /// </summary>

        public static string AboutWordDocument
        {
            get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "About ElbeLioDocument..."); }
        }

        #endregion
    }
}
namespace C1.ElbeLio
{
		[AttributeUsage(AttributeTargets.All)]
		[Obfuscation(Exclude = true, ApplyToMembers = true)]
		internal class  C1DescriptionAttribute : C1.Win.Localization.C1DescriptionAttribute
		{
			public C1DescriptionAttribute(string key, string description)
				: base(typeof(DesignStrings), key, description)
			{
			}
		}
		
		[AttributeUsage(AttributeTargets.All)]
		[Obfuscation(Exclude = true, ApplyToMembers = true)]
		internal class  C1CategoryAttribute : C1.Win.Localization.C1CategoryAttribute
		{
			public C1CategoryAttribute(string categoryName)
				: base(typeof(DesignStrings), categoryName)
			{
			}
		}
}
