using System;

using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections;
using System.Resources;
using System.Reflection;
using System.Globalization;
using System.IO;
using System.Text;

namespace C1.Win.Localization
{
    /// <summary>
    /// Manages access to localized string resources and the localization of controls.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    [SmartAssembly.Attributes.DoNotObfuscateType]
    internal static class StringsManager
    {
        /// <summary>
        /// Names of the public static properties a "Strings" class must expose before it can serve
        /// as a source of strings.
        /// </summary>
        internal const string c_ResourceManagerPropertyName = "ResourceManager";
        internal const string c_UICulturePropertyName = "UICulture";
        /// <summary>
        /// Folder name of localize resources.
        /// </summary>
        public const string c_LocalizeFolderName = "C1LocalizedResources";
        /// <summary>
        /// Simple class name only, so a class named "Strings" in any namespace of this assembly
        /// matches.
        /// </summary>
        internal const string c_StringsClassName = "Strings";
        
        #region Fields
        // SPECIFIC FOR .NET Framework 3.x/4.0 (internal method pattern changed):

        static bool s_UseOldInternalGetSatelliteAssembly;

        /// <summary>
        /// Null when the runtime has no matching non-public method; GetSatelliteAssembly then uses
        /// the public Assembly.GetSatelliteAssembly instead.
        /// </summary>
        private static MethodInfo s_InternalGetSatelliteAssemblyMI;
        private static Type s_StackCrawlMarkType = null;
        private static Type s_StackCrawlMarkTypeRef = null;

        private static MethodInfo s_GetSimpleNameMI;

        /// <summary>
        /// Each cache is keyed first by strings type, then by culture name. A null value is stored
        /// on purpose to remember a failed lookup, so the assembly is not searched again for that
        /// culture.
        /// </summary>
        static Dictionary<Type, Dictionary<string, ResourceSet>> s_ResourceSets;
        static Dictionary<Type, Dictionary<string, ResourceSet>> s_C1LocalizableResourceSets;
        static Dictionary<Type, Dictionary<string, ResourceSet>> s_C1BuiltinResourceSets;
        /// <summary>
        /// Checked on every lookup and not cached, so changing it takes effect on the next call.
        /// </summary>
        static bool s_SkipUserResources;

        static Type s_StringsType;
        static PropertyInfo s_CultureInfoPI;
        static PropertyInfo s_ResourceManagerPI;
        #endregion

        #region Initialization

        /// <summary>
        /// Builds the reflection handles first, then the caches, then picks the fallback strings
        /// type. The early return makes the first qualifying "Strings" class win.
        /// </summary>
        static StringsManager()
        {
            BuildInternalSatelliteAssemblyMethodInfoExt();
            s_UseOldInternalGetSatelliteAssembly = false; // Always use new settings if possible.

            s_ResourceSets = new Dictionary<Type, Dictionary<string, ResourceSet>>();
            s_C1LocalizableResourceSets = new Dictionary<Type, Dictionary<string, ResourceSet>>();
            s_C1BuiltinResourceSets = new Dictionary<Type, Dictionary<string, ResourceSet>>();

            Assembly asm = Assembly.GetExecutingAssembly();
            s_StringsType = null;
            Type[] asmTypes;
            try
            {
                asmTypes = asm.GetTypes();
            }
            catch (ReflectionTypeLoadException exc)
            {
                // When some types fail to load, the types that did load are still scanned.
                asmTypes = exc.Types;
            }
            catch (Exception)
            {
                throw;
            }
            foreach (Type type in asmTypes)
            {
                if (type != null && type.IsClass && type.Name == c_StringsClassName)
                {
                    // A class qualifies only with a readable public static ResourceManager
                    // property and a readable public static CultureInfo UICulture property.
                    // Otherwise the search goes on to the next type.
                    s_ResourceManagerPI = type.GetProperty(c_ResourceManagerPropertyName, BindingFlags.Static | BindingFlags.Public);
                    if (s_ResourceManagerPI != null)
                    {
                        if (s_ResourceManagerPI.PropertyType == typeof(ResourceManager) && s_ResourceManagerPI.CanRead)
                        {
                            s_CultureInfoPI = type.GetProperty(c_UICulturePropertyName, BindingFlags.Static | BindingFlags.Public);
                            if (s_CultureInfoPI != null)
                            {
                                if (s_CultureInfoPI.PropertyType == (typeof(CultureInfo)) && s_CultureInfoPI.CanRead)
                                {
                                    s_StringsType = type;
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up non-public runtime members by name and signature. If any of them is missing,
        /// s_InternalGetSatelliteAssemblyMI stays null and the public API is used.
        /// </summary>
        private static void BuildInternalSatelliteAssemblyMethodInfoExt()
        {
            Type asmType = typeof(Assembly); // At least this type must be accessible (documented in MSDN).
            Assembly mscorlib = asmType.Assembly;
            s_StackCrawlMarkType = mscorlib.GetType("System.Threading.StackCrawlMark", false, true);
            if (s_StackCrawlMarkType != null)
                s_StackCrawlMarkTypeRef = s_StackCrawlMarkType.MakeByRefType();
            else
                s_StackCrawlMarkTypeRef = null;
            Type runtimeAssemblyType = mscorlib.GetType("System.Reflection.RuntimeAssembly", false);
            if (runtimeAssemblyType != null &&
                s_StackCrawlMarkType != null && s_StackCrawlMarkTypeRef != null)
            {
                s_GetSimpleNameMI = runtimeAssemblyType.GetMethod(
                    "GetSimpleName", BindingFlags.NonPublic | BindingFlags.Instance,
                    null, new Type[0], null);
                // The fifth parameter is the by-ref stack crawl mark, so it is flagged as by-ref
                // for the signature match.
                ParameterModifier lookForAssemblyResolvePM = new ParameterModifier(5);
                lookForAssemblyResolvePM[4] = true;
                s_InternalGetSatelliteAssemblyMI = runtimeAssemblyType.GetMethod(
                    "InternalGetSatelliteAssembly",
                    BindingFlags.NonPublic | BindingFlags.Instance,
                    null,
                    new Type[] { typeof(string), typeof(CultureInfo), typeof(Version), typeof(bool), s_StackCrawlMarkTypeRef },
                    new ParameterModifier[] { lookForAssemblyResolvePM });
            }
            else
                s_InternalGetSatelliteAssemblyMI = null;
        }
        /// <summary>
        /// Returns null for names the runtime rejects, so callers can end a culture walk instead of
        /// throwing.
        /// </summary>
        static CultureInfo GetCulture(string cultureName)
        {
            try
            {
                return new CultureInfo(cultureName);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// The UICulture property on the given type takes precedence. The one found in the static
        /// constructor is only a fallback. Returns null when neither exists.
        /// </summary>
        private static CultureInfo GetCurrentCulture(Type stringsType)
        {
            PropertyInfo prop = stringsType.GetProperty(c_UICulturePropertyName, BindingFlags.Static | BindingFlags.Public);
            if (prop != null && prop.PropertyType == typeof(CultureInfo) && prop.CanRead)
                return (CultureInfo)prop.GetValue(null, null);
            if (s_CultureInfoPI != null)
                return (CultureInfo)s_CultureInfoPI.GetValue(null, null);
            return null;
        }
        /// <summary>
        /// Matches by suffix, so a namespace prefix on the manifest name is accepted. The first
        /// match wins. The returned name has no ".resources" on it, and callers append it again.
        /// </summary>
        private static string FindResourceName(Assembly assembly, string resName)
        {
            string[] resNames = assembly.GetManifestResourceNames();
            resName += ".resources";
            foreach (string s in resNames)
            {
                if (s.EndsWith(resName))
                {
                    // 10 is the length of ".resources". For example, "X.de.Strings.resources"
                    // becomes "X.de.Strings".
                    return s.Substring(0, s.Length - 10); // remove ".resources"
                }
            }
            return null;
        }
        /// <summary>
        /// Same precedence as GetCurrentCulture: the given type first, then the fallback type. The
        /// out value is null when neither has the property.
        /// </summary>
        private static void GetInfo(Type stringsType,
            out ResourceManager userResourceManager)
        {
            PropertyInfo prop = stringsType.GetProperty(c_ResourceManagerPropertyName, BindingFlags.Static | BindingFlags.Public);
            if (prop != null && prop.PropertyType == typeof(ResourceManager) && prop.CanRead)
            {
                userResourceManager = (ResourceManager)prop.GetValue(null, null);
                return;
            }
            else if (s_ResourceManagerPI != null)
            {
                userResourceManager = (ResourceManager)s_ResourceManagerPI.GetValue(null, null);
                return;
            }
            userResourceManager = null;
        }
        // assembly is the calling assembly
        // tries to locate a culture specific version of assembly
        private static Assembly GetSatelliteAssembly(Assembly assembly, string cultureName)
        {
            // An unparseable culture name yields null here, not an exception.
            CultureInfo culture = GetCulture(cultureName);
            if (culture == null)
                return null;

            Assembly satelliteAssembly;
            if (s_InternalGetSatelliteAssemblyMI == null)
            {
                try
                {
                    satelliteAssembly = assembly.GetSatelliteAssembly(culture);
                }
                catch
                {
                    satelliteAssembly = null;
                }
            }
            else
            {
                if (s_UseOldInternalGetSatelliteAssembly)
                {
                    try
                    {
                        satelliteAssembly =
                            s_InternalGetSatelliteAssemblyMI.Invoke(
                            assembly, new object[] { culture, null, false }) as Assembly;
                    }
                    catch
                    {
                        satelliteAssembly = null;
                    }
                }
                else
                {
                    // The satellite is requested as "<simple name>.resources" in the given
                    // culture. Any failure in the call is turned into null.
                    string simpleName = s_GetSimpleNameMI.Invoke(assembly, null) as string;
                    if (string.IsNullOrEmpty(simpleName))
                        return null;
                    try
                    {
                        // Passes the first defined value of the runtime's stack crawl mark enum;
                        // the method only needs an argument of that type.
                        object stackCrawlMark = Enum.GetValues(s_StackCrawlMarkType).GetValue(0);
                        object[] parameters = new object[5] {
                          simpleName + ".resources",
                          culture,
                          null,
                          false, // Lookup only
                          stackCrawlMark                             
                        };
                        satelliteAssembly = (Assembly)
                          s_InternalGetSatelliteAssemblyMI.Invoke(assembly, parameters);
                    }
                    catch
                    {
                        satelliteAssembly = null;
                    }
                }
            }

            return satelliteAssembly;
        }
        private static Stream GetC1BuiltinResourceStream(string resourceName,
            Assembly assembly, string cultureName)
        {
            // Built-in resources put the culture first, e.g. "de.C1.Win.Strings". A missing
            // culture maps to "en.".
            string actualsPath = resourceName;
            if (!string.IsNullOrEmpty(cultureName))
                actualsPath = cultureName + "." + actualsPath;
            else // Strings.resources means English without localization in C1NLS (Pure English)
                actualsPath = "en." + actualsPath;
            string name = FindResourceName(assembly, actualsPath);
            if (name == null)
                return null;
            return assembly.GetManifestResourceStream(name + ".resources");
        }
        private static Stream GetResourceStream(
            string resourceName, Assembly assembly, string cultureName, bool searchInSatelliteOnly)
        {
            // The leading dot makes the suffix match begin at a name boundary. The culture goes
            // last here, e.g. ".C1.Win.Strings.pt-BR". This order is the reverse of the built-in
            // layout.
            string resPath = "." + resourceName;
            // resPath = "C1NLS.Strings"
            if (!string.IsNullOrEmpty(cultureName))
                resPath += "." + cultureName; // "C1NLS.Strings.pt-br"
            else // Strings.resources without an ending culture, means English without localization in C1NLS (Pure English)
                resPath += ".en";

            Stream stream = null;
            // When searchInSatelliteOnly is true, the main assembly's manifest is skipped and only
            // the culture's satellite assembly is searched.
            if (!searchInSatelliteOnly)
            {
                string name = FindResourceName(assembly, resPath); // Takes the namespace into account
                if (name != null)
                    stream = assembly.GetManifestResourceStream(name + ".resources");
            }
            if (stream == null)
            {
                Assembly culture = GetSatelliteAssembly(assembly, cultureName);
                if (culture != null)
                {
                    string name = FindResourceName(culture, resPath); // Takes the namespace into account
                    if (name != null)
                        stream = culture.GetManifestResourceStream(name + ".resources");
                }
            }

            return stream;
        }
        #endregion

        #region C1 builtin string resources
        /// <summary>
        /// Thread-safe lookup of built-in resources embedded in the strings type's own assembly.
        /// The result, or null for a miss, is cached per type and culture.
        /// </summary>
        static ResourceSet GetC1BuiltinResourceSet(Type stringsType, string cultureName)
        {
            lock (s_C1BuiltinResourceSets)
            {
                ResourceSet rs;
                Dictionary<string, ResourceSet> c1BuiltinResourceSetsByCultureName;
                if (s_C1BuiltinResourceSets.TryGetValue(stringsType, out c1BuiltinResourceSetsByCultureName))
                {
                    if (c1BuiltinResourceSetsByCultureName.TryGetValue(cultureName, out rs))
                        return rs;
                }
                else
                {
                    c1BuiltinResourceSetsByCultureName = new Dictionary<string, ResourceSet>();
                    s_C1BuiltinResourceSets.Add(stringsType, c1BuiltinResourceSetsByCultureName);
                }
                string resourceName = stringsType.FullName;
                Stream s = GetC1BuiltinResourceStream(resourceName, stringsType.Assembly, cultureName);
                // The second name is tried only when it differs. AlterNamespace returns its input
                // unchanged for names with fewer than four dotted parts.
                if (s == null)
                {
                    // Try alternative resource name by moving C1 prefix from namespace to class name or
                    // from class to namespace:
                    string altResourceName = AlterNamespace(resourceName);
                    if (altResourceName != resourceName)
                        s = GetC1BuiltinResourceStream(altResourceName, stringsType.Assembly, cultureName);
                }
                if (s == null)
                {
                    c1BuiltinResourceSetsByCultureName.Add(cultureName, null);
                    return null;
                }
                // The ResourceSet takes over the stream and is kept in the cache for the life of
                // the process.
                rs = new ResourceSet(s);
                c1BuiltinResourceSetsByCultureName.Add(cultureName, rs);
                return rs;
            }
        }
        /// <summary>
        /// Moves C1 prefix from namespace to class name or from class to namespace, for the given
        /// full type name.
        /// </summary>
        /// <param name="fullName">Full type name.</param>
        /// <returns>Alternative full type name for the same type.</returns>
        internal static string AlterNamespace(string fullName)
        {
            string alterFullName = fullName;
            string[] classNs = fullName.Split(new char[] { '.' }, 4);
            if (classNs.Length == 4)
            {
                if (classNs[0].StartsWith("C1"))
                {
                    if (classNs[2].StartsWith("C1"))
                        classNs[2] = classNs[2].Substring(2);
                    else
                        classNs[2] = "C1" + classNs[2];
                    alterFullName = string.Join(".", classNs);
                }
            }
            return alterFullName;
        }
        /// <summary>
        /// Looks only in satellite assemblies of the strings type's assembly, using the
        /// culture-last naming. Results are cached the same way as the built-in sets.
        /// </summary>
        static ResourceSet GetC1LocalizableResourceSet(Type stringsType, string cultureName)
        {
            // This resource can be found anywhere.
            lock (s_C1LocalizableResourceSets)
            {
                ResourceSet rs;
                Dictionary<string, ResourceSet> rsBycultureName;
                if (s_C1LocalizableResourceSets.TryGetValue(stringsType, out rsBycultureName))
                {
                    if (rsBycultureName.TryGetValue(cultureName, out rs))
                        return rs;
                }
                else
                {
                    rsBycultureName = new Dictionary<string, ResourceSet>();
                    s_C1LocalizableResourceSets.Add(stringsType, rsBycultureName);
                }
                Stream s = GetResourceStream(stringsType.FullName, stringsType.Assembly, cultureName, true);
                if (s == null)
                {
                    rsBycultureName.Add(cultureName, null);
                    return null;
                }
                rs = new ResourceSet(s);
                rsBycultureName.Add(cultureName, rs);
                return rs;
            }
        }
        #endregion

        #region Default and custom resources
        // Searches in entry assembly only -- application-level resources.
        private static ResourceSet GetDefaultResourceSet(Type stringsType, string cultureName)
        {
            // Application-level overrides come from the entry assembly. The assembly-name resource
            // is tried before the full-type-name one.
            lock (s_ResourceSets)
            {
                ResourceSet rs;
                Dictionary<string, ResourceSet> rsBycultureName;
                if (s_ResourceSets.TryGetValue(stringsType, out rsBycultureName))
                {
                    if (rsBycultureName.TryGetValue(cultureName, out rs))
                        return rs;
                }
                else
                {
                    rsBycultureName = new Dictionary<string, ResourceSet>();
                    s_ResourceSets.Add(stringsType, rsBycultureName);
                }

                // Only search for localized resources in entry assembly
                var assembly = Assembly.GetEntryAssembly();
                // Returns without caching a miss. The empty per-type dictionary stays, and the
                // next call searches again.
                if (assembly == null)
                    return null;

                Stream stream = GetResourceStream(stringsType.Assembly.GetName().Name, assembly, cultureName, false);
                if (stream == null)
                {
                    // first, assembly.Name.Strings.resources
                    stream = GetResourceStream(stringsType.FullName, assembly, cultureName, false);
                    if (stream == null)
                    {
                        rsBycultureName.Add(cultureName, null);
                        return null;
                    }
                }

                rs = new ResourceSet(stream);
                rsBycultureName.Add(cultureName, rs);
                return rs;
            }
        }
        /// <summary>
        /// Gives the next culture name to try, or null to end the walk. A culture whose Parent is
        /// itself, such as the invariant culture, ends it.
        /// </summary>
        static string GetParentCulture(string cultureName)
        {
            // "zh" goes straight to the invariant culture's name.
            if (cultureName == "zh")
                return CultureInfo.InvariantCulture.Name; // "bug"
            CultureInfo ci = GetCulture(cultureName);
            if (ci == null)
                return null;
            CultureInfo parent = ci.Parent;
            if (ci.Equals(parent)) // invariant culture for instance
                return null;
            // A "zh-" culture whose runtime parent is the invariant culture is routed through
            // "zh", so the neutral Chinese resources are still tried.
            if (parent == CultureInfo.InvariantCulture && ci.Name.StartsWith("zh-"))
                return "zh"; // "bug"
            return parent.Name;
        }
        /// <summary>
        /// Searches instance fields first and then properties, public or not. A leading "m_" is
        /// ignored, so the key segment "bNext" finds a field named m_bNext. Returns null when
        /// nothing matches, which stops the path walk in LocalizeControl.
        /// </summary>
        static object GetNestedObject(object c, string memberName)
        {
            Type t = c.GetType();
            foreach (FieldInfo fieldInfo in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                string fieldName = fieldInfo.Name;
                if (fieldName.StartsWith("m_"))
                    fieldName = fieldName.Substring(2);
                if (fieldName == memberName)
                    return fieldInfo.GetValue(c);

            }
            foreach (PropertyInfo propInfo in t.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                string propName = propInfo.Name;
                if (propName.StartsWith("m_"))
                    propName = propName.Substring(2);
                if (propName == memberName)
                    return propInfo.GetValue(c, null);

            }
            return null;

        }
        /// <summary>
        /// Only public writable instance properties are considered. When none has the name, nothing
        /// happens and no error is raised.
        /// </summary>
        static void SetPropertyValue(object c, string memberName, object value)
        {
            Type t = c.GetType();
            PropertyInfo[] propInfo = t.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo info in propInfo)
            {
                if (!info.CanWrite)
                    continue;// skip properties that have no setter
                if (info.Name != memberName)
                    continue; // skip other properties
                info.SetValue(c, value, null);
                break;
            }
        }
        #endregion

        /// <summary>
        /// When true, skips user resources. This is for internal development
        /// only and does not need to be used by customers.
        /// </summary>
        public static bool SkipUserResources
        {
            get
            {
                return s_SkipUserResources;
            }
            set
            {
                s_SkipUserResources = value;
            }
        }

        #region GetCustomString,GetString

        /// <summary>
        /// Gets the custom string by looking for custom resources with <see cref="ResourceSet"/>ing to the current culture
        /// and then up the culture hierarchy.
        /// </summary>
        /// <param name="stringsType">Type of the strings.</param>
        /// <param name="resourceName">Resource name value to be used as a resources key name.</param>
        /// <param name="defaultValue">Default value if no custom string was found.</param>
        /// <returns>Returns value of the custom string associated with the key or the default value of there is no custom string.</returns>
        public static string GetCustomString(Type stringsType, string resourceName, string defaultValue)
        {
            return GetCustomString(stringsType, resourceName, defaultValue, StringsManager.GetCurrentCulture(stringsType));
        }
        /// <summary>
        /// Gets the custom string by looking for a resource with <see cref="ResourceSet"/>ing to <paramref name="culture"/> and then up the culture hierarchy.
        /// </summary>
        /// <param name="stringsType">Type of the strings.</param>
        /// <param name="resourceName">Resource name value to be used as a resources key name.</param>
        /// <param name="defaultValue">Default value if no custom string was found.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>Returns value of the custom string associated with the key or the default value of there is no custom string.</returns>
        /// <remarks>The parameter culture would normally be <see cref="CultureInfo.CurrentUICulture"/>.</remarks>
        public static string GetCustomString(Type stringsType, string resourceName, string defaultValue, CultureInfo culture)
        {
            // Precedence is the user ResourceManager, then entry-assembly resources for each
            // culture up the chain, then satellite and built-in resources for each culture up the
            // chain. The first non-null string wins. A null culture skips both culture walks.
            string str = null;
            string cultureName = culture == null ? null : culture.Name;
            ResourceManager userResourceManager;
            GetInfo(stringsType, out userResourceManager);
            if (!SkipUserResources)
            {
                if (userResourceManager != null)
                {
                    try
                    {
                        // The ResourceManager does its own parent-culture fallback. Its exceptions
                        // are swallowed so the remaining sources are still tried.
                        str = userResourceManager.GetString(resourceName, culture);
                    }
                    catch
                    {
                        str = null;
                    }
                    if (str != null)
                        return str;
                }
                for (string c = cultureName;
                        c != null;
                        c = GetParentCulture(c))
                {
                    // rs contains ALL resources of "Assembly.Name.Strings.resources" file
                    ResourceSet rs = GetDefaultResourceSet(stringsType, c);
                    if (rs != null)
                    {
                        str = rs.GetString(resourceName);
                        if (str != null)
                            return str;
                    }
                }
            }
            for (string c = cultureName; str == null && c != null; c = GetParentCulture(c))
            {
                ResourceSet rs = GetC1LocalizableResourceSet(stringsType, c);
                // For each culture, a satellite set takes precedence over the built-in set. The
                // built-in set is read only when no satellite set exists.
                if (rs == null)
                    rs = GetC1BuiltinResourceSet(stringsType, c);
                if (rs != null)
                    str = rs.GetString(resourceName);
            }
            if (str != null)
                return str;

            return defaultValue;
        }
        /// <summary>
        /// Simplifies getting a string from localized resources.
        /// </summary>
        /// <param name="type">The type -- normally C1.Win.Strings.</param>
        /// <param name="resourceName">The public string field to retrieve.</param>
        /// <param name="defaultValue">The string to retrieve if localized resources is not available -- normally equal to the value of resourceName.</param>
        /// <param name="culture">The culture -- a null value is the same as calling GetCustomString.</param>
        /// <returns>Localized string value.</returns>
        public static string GetString(Type type, string resourceName, string defaultValue, CultureInfo culture)
        {
            if (culture == null)
                return GetCustomString(type, resourceName, defaultValue);
            return GetCustomString(type, resourceName, defaultValue, culture);
        }
        /// <summary>
        /// Remember to include a MethodAttributes.Static already calculated in mi.Attributes.
        /// </summary>
        /// <param name="mi">THe MethodInfo class that represents a static method in C1.Win.Strings.</param>
        /// <param name="defaultValue">THe string to retrieve if localized resources is not available.</param>
        /// <returns>Localized string value.</returns>
        public static string GetString(MethodBase mi, string defaultValue)
        {
            // Removes four characters, so a property getter "get_Close" gives "Close". A method
            // name shorter than four characters throws here.
            StringBuilder sb = new StringBuilder(mi.Name.Substring(4)); // Remove the Get_ prefix.
            Type declaringType = mi.DeclaringType;
            // Prepends each enclosing type's name. For example, getter get_Close on nested class
            // Strings.Forms gives key "Forms.Close", with the outermost type Strings used as the
            // strings type.
            for (;
                    declaringType.DeclaringType != null;
                    declaringType = declaringType.DeclaringType)
            {
                sb.Insert(0, ".");
                sb.Insert(0, declaringType.Name);
            }
            return GetCustomString(declaringType, sb.ToString(), defaultValue);
        }
        #endregion

        #region LocalizeControl
        /// <summary>
        /// Localizes localizable properties of a control and its children.
        /// </summary>
        /// <param name="stringsType">The string type that localizes the forms.</param>
        /// <param name="control">The control that would be localized.</param>
        /// <param name="type">The expected type of the control.</param>
        /// <param name="culture">The culture with which you are localizing your control.</param>
        public static void LocalizeControl(Type stringsType, Control control, Type type, CultureInfo culture)
        {
            // Resources for this control are the keys starting with "Forms.<type name>.".
            LocalizeControl(stringsType, control, "Forms." + type.Name, culture);
        }
        /// <summary>
        /// Localizes <paramref name="control"/> using <see cref="CultureInfo.CurrentUICulture"/>.
        /// </summary>
        /// <param name="stringsType">Type with default thread's culture information.</param>
        /// <param name="control">The control being localized.</param>
        /// <param name="type">Type for <see cref="Control"/>.</param>
        public static void LocalizeControl(Type stringsType, Control control, Type type)
        {
            LocalizeControl(stringsType, control, "Forms." + type.Name);
        }
        /// <summary>
        /// Localizes <paramref name="control"/> using a naming pattern and the specified <paramref name="culture"/>.
        /// </summary>
        /// <param name="stringsType">The string type that localizes the forms.</param>
        /// <param name="control">The control that will be localized.</param>
        /// <param name="resourceStringsPrefix">Prefix for all resources being localized.</param>
        /// <param name="culture">The culture with which you are localizing your control.</param>
        /// <remarks>
        /// <paramref name="resourceStringsPrefix"/> specifies the top-level bit for the resource names. 
        /// For example, a value of "Forms.Report" allows the localization of all strings that start with <c>Forms.Report.</c>. 
        /// If it is a user control called <c>OptionsTab</c> it is best to specify a value of <c>Forms.Report.OptionsTab</c> (case-sensitive). 
        /// This means that if your strings class has a definition such as
        /// <example>
        /// public static string Forms_Report_OptionsTab_bClose_ToolTipText
        /// { get { return GetCustomString(MethodBase.GetCurrentMethod().DeclaringType, "Forms.Report.OptionsTab.bClose.ToolTipText", "Close this dialog box."); } }
        /// </example>
        /// Then the <c>ToolTipText</c> for the close button (control name <c>bClose</c>) of the control with value <c>Forms.Report.OptionsTab</c> for                             
        /// resourceStringsPrefix would be localized to the <i>Close this dialog box</i>.
        /// </remarks>
        public static void LocalizeControl(Type stringsType, Control control, string resourceStringsPrefix, CultureInfo culture)
        {
            // A null culture localizes nothing. The overload without a culture passes null when no
            // UICulture property is found.
            if (culture == null)
                return;

            ResourceManager userResourceManager;
            GetInfo(stringsType, out userResourceManager);
            Dictionary<string, string> resources = new Dictionary<string, string>();
            // The trailing dot stops a prefix such as "Forms.Report" from also matching
            // "Forms.ReportX" keys.
            resourceStringsPrefix += ".";
            // Get strings from c1custom and c1 resources:
            string cultureName;
            // Sources are collected in precedence order, and ContainsKey keeps the first value
            // seen. So earlier sources, and more specific cultures within a source, override later
            // ones.
            if (!SkipUserResources)
            {
                if (userResourceManager != null)
                {
                    for (cultureName = culture.Name;
                         cultureName != null;
                         cultureName = GetParentCulture(cultureName))
                    {
                        CultureInfo ci = GetCulture(cultureName);
                        if (ci != null)
                        {
                            // createIfNotExists true, tryParents false: the parent walk is done by
                            // this loop, one culture at a time.
                            ResourceSet rsc = userResourceManager.GetResourceSet(ci, true, false);
                            if (rsc != null)
                            {
                                foreach (DictionaryEntry reso in rsc)
                                {
                                    string key = reso.Key as string;
                                    if (key != null)
                                    {
                                        string value = reso.Value as string;
                                        if (value != null)
                                        {
                                            if (key.StartsWith(resourceStringsPrefix) // the right prefix.
                                                && !resources.ContainsKey(key)) // first one found prevails.
                                                resources.Add(key, value);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                for (cultureName = culture.Name; cultureName != null; cultureName = GetParentCulture(cultureName))
                {
                    ResourceSet rs = GetDefaultResourceSet(stringsType, cultureName);
                    if (rs != null)
                    {
                        foreach (DictionaryEntry reso in rs)
                        {
                            string key = reso.Key as string;
                            if (key != null)
                            {
                                string value = reso.Value as string;
                                if (value != null)
                                    if (key.StartsWith(resourceStringsPrefix) // the right prefix.
                                        && !resources.ContainsKey(key)) // first one found prevails.
                                        resources.Add(key, value);
                            }
                        }
                    }
                }
            }
            for (cultureName = culture.Name; cultureName != null; cultureName = GetParentCulture(cultureName))
            {
                ResourceSet rs = GetC1LocalizableResourceSet(stringsType, cultureName);
                if (rs == null)
                    rs = GetC1BuiltinResourceSet(stringsType, cultureName);
                if (rs != null)
                {
                    foreach (DictionaryEntry reso in rs)
                    {
                        string key = reso.Key as string;
                        if (key != null)
                        {
                            string value = reso.Value as string;
                            if (value != null)
                            {
                                if (key.StartsWith(resourceStringsPrefix) // the right prefix.
                                    && !resources.ContainsKey(key)) // first one found prevails.
                                    resources.Add(key, value);
                            }
                        }
                    }
                }
            }

            // Localize resources for control, e.g., if:
            // resourceStringsPrefix = "Forms.MyControl."
            // key = "Forms.MyControl.bNext.Text;
            // value = "Continue" (Translated value)
            //
            // So for "bNext.Text" this wil localize button's Text to "Continue"
            // But for "Next Page.bNext.Text" it will try to find sub-object on this control, named "Next Page", search "bNext.Text" resource instead and localize its Text with translated value of "Continue"

            int offset = resourceStringsPrefix.Length;
            // Each key is a dotted path relative to the control. All segments but the last are
            // resolved with GetNestedObject, and the last one names the property to set.
            foreach (KeyValuePair<string, string> pair in resources)
            {
                // Get the part of resource name after ResourceManagerName path for form strings, e.g., for:
                // "Forms.MyControl.bNext.Text" -> "bNext.Text"
                // "Forms.MyControl.MyPanel.bNext.Text" -> "MyPanel.bNext.Text"
                string resourceName = pair.Key.Substring(offset);

                // Trying to resolve dot separated path in resource name relative to control, e.g., for chain:
                // "MyPanel.bNext.Text"
                // The root object is passed "control", name to which is "MyControl"
                object currentObject = control;
                string[] propPath = resourceName.Split('.');
                // A key equal to the prefix itself leaves an empty name, and there is no property
                // to set.
                if (resourceName.Length == 0)
                    continue; // skip property with an empty name
                // Stops as soon as a segment cannot be resolved, so keys for members the control
                // lacks are ignored.
                for (int i = 0; i < propPath.Length - 1 && currentObject != null; i++)
                {
                    currentObject = GetNestedObject(currentObject, propPath[i]);
                }
                if (currentObject != null)
                {
                    string value = pair.Value;

                    SetPropertyValue(currentObject, propPath[propPath.Length - 1], value);
                }
            }
        }
        /// <summary>
        /// Localizes <paramref name="control"/> using a naming pattern and <see cref="CultureInfo.CurrentUICulture"/>.
        /// </summary>
        /// <param name="stringsType">The string type that localizes the forms.</param>
        /// <param name="control">The control that would be localized.</param>
        /// <param name="resourceStringsPrefix">Prefix for all resources being localized. An example would be Forms.MyControl.MyPanel. </param>
        /// <remarks>See the remarks for <see cref="LocalizeControl(Type,Control,string,CultureInfo)"/>.</remarks>
        public static void LocalizeControl(Type stringsType, Control control, string resourceStringsPrefix)
        {
            LocalizeControl(stringsType, control, resourceStringsPrefix, GetCurrentCulture(stringsType));
        }
        #endregion
    }
}
