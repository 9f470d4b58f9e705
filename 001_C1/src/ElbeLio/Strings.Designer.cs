using System.Reflection;
using System.Resources;
using System.Globalization;
using C1.Win.Localization;

namespace C1.ElbeLio
{
    public static class Strings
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

        #region ** class Errors

        public static class Errors
        {
			
            /// <summary>
            /// Looks up a localized string similar to 'No selected shape.'.
            /// </summary>
			
            public static string NoSelectedShape
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "No selected shape."); }
            }
			
            /// <summary>
            /// Looks up a localized string similar to 'DrawBeziers requires a vector with 3n+1 points (n&gt;=1).'.
            /// </summary>
			
            public static string BeziersRequires
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "DrawBeziers requires a vector with 3n+1 points (n>=1)."); }
            }
			
            /// <summary>
            /// Looks up a localized string similar to 'Incorrect format of RTF (Word RTF) file (*.rtf).'.
            /// </summary>
			
            public static string IncorrectRtf
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Incorrect format of RTF (Word RTF) file (*.rtf)."); }
            }
			
            /// <summary>
            /// Looks up a localized string similar to 'Incorrect format of Word XML file (*.xml).'.
            /// </summary>
			
            public static string IncorrectXml
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Incorrect format of Word XML file (*.xml)."); }
            }
			
            /// <summary>
            /// Looks up a localized string similar to 'Incorrect format of Word Open XML file (*.docx).'.
            /// </summary>
			
            public static string IncorrectDocx
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Incorrect format of Word Open XML file (*.docx)."); }
            }
			
            /// <summary>
            /// Looks up a localized string similar to 'Required a RTF drawing canvas object for the owner.'.
            /// </summary>
			
            public static string RequiredCanvas
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Required a RTF drawing canvas object for the owner."); }
            }
			
            /// <summary>
            /// Looks up a localized string similar to 'Required a RTF shape object.'.
            /// </summary>
			
            public static string RequiredShape
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Required a RTF shape object."); }
            }
			
            /// <summary>
            /// Looks up a localized string similar to 'The drawing shape is already a member of this collection.'.
            /// </summary>
			
            public static string ExistShape
            {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The drawing shape is already a member of this collection."); }
            }
        }
        #endregion
    }
}
