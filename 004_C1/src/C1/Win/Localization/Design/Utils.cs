using System;
using System.Reflection;

namespace C1.Win.Localization.Design
{
    /// <summary>
    /// Reads an EndUserLocalizeOptionsAttribute by reflection, so that an attribute declared in
    /// another assembly under the same name is read too.
    /// </summary>
    internal static class Utils
    {
        private static object GetValue(object options, string name)
        {
            PropertyInfo pi = options.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return pi == null ? null : pi.GetValue(options, null);
        }

        public static bool GetExclude(object endUserLocalizeOptions)
        {
            object value = GetValue(endUserLocalizeOptions, "Exclude");
            return value is bool && (bool)value;
        }

        public static string[] GetProperties(object endUserLocalizeOptions)
        {
            return GetValue(endUserLocalizeOptions, "Properties") as string[];
        }
    }
}
