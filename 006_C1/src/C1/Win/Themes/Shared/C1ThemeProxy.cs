/*
 * Wraps a theme object of any type and calls its members through reflection, so callers get typed
 * reads without referring to the theme's type. The constructor looks each method up once, by name
 * and exact parameter types, among public and non-public instance methods, and caches the
 * MethodInfo. Each accessor invokes its cached method on the wrapped theme and casts the result.
 * Overloads that take a default usually call HasValue first and return the default when the key is
 * missing. GetBrush, ApplyThemeToObject and ApplyThemeToControlTree check whether their method was
 * found; the other accessors call their cached method directly.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Drawing.Drawing2D;
using C1.Win.Themes.Shared.Utils;

namespace C1.Win.Themes.Shared
{
    internal class C1ThemeProxy
    {
        /// <summary>
        /// Shared parameter-type array used to look up methods that take a single string argument.
        /// </summary>
        private static Type[] s_Types = new Type[] { typeof(System.String) };

        /// <summary>
        /// The wrapped theme. Every reflective call is invoked on this instance.
        /// </summary>
        private object _theme;
        /// <summary>
        /// Set once in the constructor and exposed read-only through FormatVersion.
        /// </summary>
        private Version _formatVersion;

        private MethodInfo _hasValue;
        private MethodInfo _getBool;
        private MethodInfo _getInt;
        private MethodInfo _getDouble;
        private MethodInfo _getColor;
        private MethodInfo _getFont;
        private MethodInfo _getMergedFont;
        private MethodInfo _getFontDef;
        private MethodInfo _getImage;
        private MethodInfo _getEnumStr;
        private MethodInfo _getBlend;
        private MethodInfo _getColorBlend;
        private MethodInfo _getString;
        private MethodInfo _getPoint;
        private MethodInfo _getThickness;

        private MethodInfo _getBackgroundBrushStr;

        private MethodInfo _applyThemeToObject;
        private MethodInfo _applyThemeToControlTree;

        private MethodInfo _isEmpty;
        private MethodInfo _isTreeEmpty;
        private MethodInfo _isHidden;

        /// <summary>
        /// The theme must be non-null because its GetType is called. GetMethod returns null for any
        /// name or signature the theme type does not have.
        /// </summary>
        public C1ThemeProxy(object theme)
        {
            _theme = theme;

            Type themeType = _theme.GetType();

            _hasValue = themeType.GetMethod("HasValue", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, s_Types, null);
            _getBool = themeType.GetMethod("GetBool", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, s_Types, null);
            _getInt = themeType.GetMethod("GetInt", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, s_Types, null);
            _getDouble = themeType.GetMethod("GetDouble", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, s_Types, null);
            _getColor = themeType.GetMethod("GetColor", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, s_Types, null);
            _getFont = themeType.GetMethod("GetFont", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, s_Types, null);
            // GetMergedFont and the two-argument GetFont overload are matched on (string, Font).
            // _getFont and _getFontDef are therefore different overloads of the same method name.
            _getMergedFont = themeType.GetMethod("GetMergedFont", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(String), typeof(Font) }, null);
            _getFontDef = themeType.GetMethod("GetFont", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(String), typeof(Font) }, null);
            _getImage = themeType.GetMethod("GetImage", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, s_Types, null);
            _getEnumStr = themeType.GetMethod("GetEnumStr", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, s_Types, null);
            _getBlend = themeType.GetMethod("GetBlend", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, s_Types, null);
            _getString = themeType.GetMethod("GetString", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, s_Types, null);
            _getPoint = themeType.GetMethod("GetPoint", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, s_Types, null);
            _getColorBlend = themeType.GetMethod("GetColorBlend", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, s_Types, null);
            _getBackgroundBrushStr = themeType.GetMethod("GetBackgroundBrushStr", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, s_Types, null);
            // Looked up with an Object parameter, and ApplyThemeToControlTree with (Control,
            // Predicate<Control>). Both may stay null, which their wrappers check for.
            _applyThemeToObject = themeType.GetMethod("ApplyThemeToObject", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(Object) }, null);
            _applyThemeToControlTree = themeType.GetMethod("ApplyThemeToControlTree", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(Control), typeof(Predicate<Control>) }, null);
            _isEmpty = themeType.GetMethod("IsEmpty", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, s_Types, null);
            _isTreeEmpty = themeType.GetMethod("IsTreeEmpty", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, s_Types, null);
            _getThickness = themeType.GetMethod("GetThickness", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, s_Types, null);
            _isHidden = themeType.GetMethod("IsHidden", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, s_Types, null);

            // Only a public static property matches this lookup. It is read with a null target
            // because it is static.
            PropertyInfo pi = themeType.GetProperty("FormatVersion", BindingFlags.Public | BindingFlags.Static);
            if (pi != null)
            {
                _formatVersion = (Version)pi.GetValue(null, null);
            }
            else
            {
                // With no such property the version falls back to InitialFormatVersion, which
                // C1FrameworkHelper.ApplyStyle compares against NewBackgroundsFormatVersion.
                _formatVersion = ThemeVersions.InitialFormatVersion;
            }
        }

        public bool IsEmpty(string path)
        {
            return (bool)_isEmpty.Invoke(_theme, new object[] { path });
        }

        public bool IsTreeEmpty(string path)
        {
            return (bool)_isTreeEmpty.Invoke(_theme, new object[] { path });
        }

        public bool HasValue(string path)
        {
            return (bool)_hasValue.Invoke(_theme, new object[] { path });
        }

        public Padding GetThickness(string path)
        {
            // The result is unboxed as Padding, so the theme's GetThickness has to return a
            // Padding.
            return (Padding)_getThickness.Invoke(_theme, new object[] { path });
        }

        /// <summary>
        /// When the key exists, this costs two reflective calls, one to HasValue and one to the
        /// getter.
        /// </summary>
        public Padding GetThickness(string path, Padding defaultValue)
        {
            if (HasValue(path))
            {
                return (Padding)_getThickness.Invoke(_theme, new object[] { path });
            }
            return defaultValue;
        }


        public bool GetBool(string path)
        {
            return (bool)_getBool.Invoke(_theme, new object[] { path });
        }

        public bool GetBool(string path, bool defaultValue)
        {
            if (HasValue(path))
            {
                return GetBool(path);
            }
            return defaultValue;
        }

        public int GetInt(string path)
        {
            return (int)_getInt.Invoke(_theme, new object[] { path });
        }

        public int GetInt(string path, int defaultValue)
        {
            if (HasValue(path))
            {
                return GetInt(path);
            }
            return defaultValue;
        }

        public double GetDouble(string path)
        {
            return (double)_getDouble.Invoke(_theme, new object[] { path });
        }

        public double GetDouble(string path, double defaultValue)
        {
            if (HasValue(path))
            {
                return GetDouble(path);
            }
            return defaultValue;
        }

        public Color GetColor(string path)
        {
            return (Color)_getColor.Invoke(_theme, new object[] { path });
        }

        public Color GetColor(string path, Color defaultValue)
        {
            if (HasValue(path))
            {
                return GetColor(path);
            }
            return defaultValue;
        }

        /// <summary>
        /// Treats a stored Transparent or Empty colour the same as a missing key, and returns the
        /// default in all three cases.
        /// </summary>
        public Color GetColorNoTransparentOrEmpty(string path, Color defaultValue)
        {
            if (!HasValue(path))
            {
                return defaultValue;
            }
            Color color = GetColor(path);
            if (color == Color.Transparent ||
                color == Color.Empty)
            {
                return defaultValue;
            }
            return color;
        }

        public string GetEnum(string path)
        {
            return (string)_getEnumStr.Invoke(_theme, new object[] { path });
        }

        public string GetEnum(string path, string defaultValue)
        {
            if (HasValue(path))
            {
                return GetEnum(path);
            }
            return defaultValue;
        }

        /// <summary>
        /// Reads the value as a string and converts it with Enum.Parse, which is case-sensitive in
        /// this overload. Any exception, such as an unknown name or a null string, is caught and
        /// gives the default.
        /// </summary>
        public T GetEnum<T>(string path, T defaultValue)
        {
            if (!HasValue(path))
            {
                return defaultValue;
            }
            try
            {
                string result = (string)_getEnumStr.Invoke(_theme, new object[] { path });
                return (T)Enum.Parse(typeof(T), result);
            }
            catch
            {
                return defaultValue;
            }
        }

        public Font GetFont(string path)
        {
            return (Font)_getFont.Invoke(_theme, new object[] { path });
        }

        /// <summary>
        /// Unlike the other default-taking overloads, this does not call HasValue. The default is
        /// passed to the theme's own GetFont(string, Font) overload.
        /// </summary>
        public Font GetFont(string path, Font defaultValue)
        {
            return (Font)_getFontDef.Invoke(_theme, new object[] { path, defaultValue });
        }

        /// <summary>
        /// Also skips HasValue and leaves handling of the default font to the theme's
        /// GetMergedFont.
        /// </summary>
        public Font GetMergedFont(string path, Font defaultValue)
        {
            return (Font)_getMergedFont.Invoke(_theme, new object[] { path, defaultValue });
        }

        public Image GetImage(string path)
        {
            return (Image)_getImage.Invoke(_theme, new object[] { path });
        }

        public Image GetImage(string path, Image defaultValue)
        {
            if (HasValue(path))
            {
                return GetImage(path);
            }
            return defaultValue;
        }

        public Blend GetBlend(string path)
        {
            return (Blend)_getBlend.Invoke(_theme, new object[] { path });
        }

        public Blend GetBlend(string path, Blend defaultValue)
        {
            if (HasValue(path))
            {
                return (Blend)_getBlend.Invoke(_theme, new object[] { path });
            }
            return defaultValue;
        }

        public ColorBlend GetColorBlend(string path)
        {
            return (ColorBlend)_getColorBlend.Invoke(_theme, new object[] { path });
        }

        public ColorBlend GetColorBlend(string path, ColorBlend defaultValue)
        {
            if (HasValue(path))
            {
                return (ColorBlend)_getColorBlend.Invoke(_theme, new object[] { path });
            }
            return defaultValue;
        }

        public string GetString(string path)
        {
            return (string)_getString.Invoke(_theme, new object[] { path });
        }

        public string GetString(string path, string defaultValue)
        {
            if (HasValue(path))
            {
                return GetString(path);
            }
            return defaultValue;
        }

        public Point GetPoint(string path)
        {
            return (Point)_getPoint.Invoke(_theme, new object[] { path });
        }

        public Point GetPoint(string path, Point defaultValue)
        {
            if (HasValue(path))
            {
                return GetPoint(path);
            }
            return defaultValue;
        }

        /// <summary>
        /// Returns the default in three cases: the theme type has no GetBackgroundBrushStr, the
        /// stored string is null or empty, or ThemeBrushBase.TryDecodeFromString cannot decode it.
        /// </summary>
        public ThemeBrushBase GetBrush(string path, ThemeBrushBase defaultValue)
        {
            if (_getBackgroundBrushStr == null)
                return defaultValue;
            string brushStr = (string)_getBackgroundBrushStr.Invoke(_theme, new object[] { path });
            if (String.IsNullOrEmpty(brushStr))
            {
                return defaultValue;
            }
            ThemeBrushBase themeBrush;
            if (!ThemeBrushBase.TryDecodeFromString(brushStr, out themeBrush))
            {
                return defaultValue;
            }
            return themeBrush;
        }

        public bool IsHidden(string path)
        {
            return (bool)_isHidden.Invoke(_theme, new object[] { path });
        }

        public bool ApplyThemeToObject(object obj)
        {
            // Returns false when the theme type has no ApplyThemeToObject. Otherwise it returns
            // the theme method's result.
            if (_applyThemeToObject == null) return false;
            return (bool)_applyThemeToObject.Invoke(_theme, new object[] { obj });
        }

        public void ApplyThemeToControlTree(Control root)
        {
            // Passes a null predicate to the two-argument overload.
            ApplyThemeToControlTree(root, null);
        }

        public void ApplyThemeToControlTree(Control root, Predicate<Control> applyThemeToSubTree)
        {
            // Does nothing when the theme type has no ApplyThemeToControlTree.
            if (_applyThemeToControlTree == null) return;
            _applyThemeToControlTree.Invoke(_theme, new object[] { root, applyThemeToSubTree });
        }

        public Version FormatVersion
        {
            get { return _formatVersion; }
        }
    }
}
