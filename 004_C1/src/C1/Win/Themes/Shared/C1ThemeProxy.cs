/*
 * Wraps a theme object whose type is known only at run time and reads its settings through
 * reflection. The constructor looks up each accessor once by name and exact parameter list and
 * keeps the MethodInfo objects. Each getter is then a single Invoke on the stored theme with the
 * path as argument, and the boxed result is unboxed or cast to the expected type. Most getters
 * come in pairs: the one-argument form returns whatever the theme returns, and the overload with a
 * default asks HasValue first. The brush and apply methods check whether their accessor exists and
 * fall back to a default, false or nothing when it doesn't.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;

namespace C1.Win.Themes.Shared
{
    internal class C1ThemeProxy
    {
        /// <summary>
        /// Lookups search public and non-public instance methods and match exact parameter types. A
        /// name that is absent, or present only with another signature, leaves its field null
        /// rather than throwing.
        /// </summary>
        public C1ThemeProxy(object theme)
        {
            _theme = theme;

            Type type = _theme.GetType();
            _hasValue = type.GetMethod("HasValue", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);
            _getBool = type.GetMethod("GetBool", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);
            _getInt = type.GetMethod("GetInt", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);
            _getDouble = type.GetMethod("GetDouble", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);
            _getColor = type.GetMethod("GetColor", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);
            _getFont = type.GetMethod("GetFont", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);
            // GetMergedFont and the two-argument GetFont take a path plus a fallback Font, so they
            // need their own signature array instead of s_Types. The next line reuses the name
            // GetFont with that wider signature, so _getFont and _getFontDef hold different
            // overloads.
            _getMergedFont = type.GetMethod("GetMergedFont", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(string), typeof(Font) }, null);
            _getFontDef = type.GetMethod("GetFont", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(string), typeof(Font) }, null);
            _getImage = type.GetMethod("GetImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);
            _getEnumStr = type.GetMethod("GetEnumStr", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);
            _getBlend = type.GetMethod("GetBlend", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);
            _getString = type.GetMethod("GetString", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);
            _getPoint = type.GetMethod("GetPoint", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);
            _getColorBlend = type.GetMethod("GetColorBlend", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);
            _getBackgroundBrushStr = type.GetMethod("GetBackgroundBrushStr", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);
            _applyThemeToObject = type.GetMethod("ApplyThemeToObject", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(object) }, null);
            _applyThemeToControlTree = type.GetMethod("ApplyThemeToControlTree", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(Control), typeof(Predicate<Control>) }, null);
            _isEmpty = type.GetMethod("IsEmpty", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);
            _isTreeEmpty = type.GetMethod("IsTreeEmpty", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);
            _getThickness = type.GetMethod("GetThickness", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);
            _isHidden = type.GetMethod("IsHidden", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);

            // FormatVersion is looked up as a public static property, so it is read with a null
            // target. A theme type without it is treated as ThemeVersions.InitialFormatVersion,
            // and the value is captured once here and never re-read.
            PropertyInfo pi = type.GetProperty("FormatVersion", BindingFlags.Static | BindingFlags.Public);
            if (pi != null)
            {
                _formatVersion = (Version)pi.GetValue(null, null);
            }
            else
            {
                _formatVersion = ThemeVersions.InitialFormatVersion;
            }
        }

        #region Properties

        public Version FormatVersion
        {
            get
            {
                return _formatVersion;
            }
        }

        #endregion // Properties

        public bool IsEmpty(string path)
        {
            // Like every reflective getter here, any exception thrown inside the theme method
            // reaches the caller wrapped in TargetInvocationException by MethodInfo.Invoke.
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
            return (Padding)_getThickness.Invoke(_theme, new object[] { path });
        }

        /// <summary>
        /// Defaulted overloads make two reflective calls when the path has a value: HasValue first,
        /// then the accessor. When the path has no value they return defaultValue without calling
        /// the accessor at all.
        /// </summary>
        public Padding GetThickness(string path, Padding defaultValue)
        {
            return (HasValue(path)) ? (Padding)_getThickness.Invoke(_theme, new object[] { path }) : defaultValue;
        }

        public bool GetBool(string path)
        {
            return (bool)_getBool.Invoke(_theme, new object[] { path });
        }

        public bool GetBool(string path, bool defaultValue)
        {
            return HasValue(path) ? GetBool(path) : defaultValue;
        }

        public int GetInt(string path)
        {
            return (int)_getInt.Invoke(_theme, new object[] { path });
        }

        public int GetInt(string path, int defaultValue)
        {
            return HasValue(path) ? GetInt(path) : defaultValue;
        }

        public double GetDouble(string path)
        {
            return (double)_getDouble.Invoke(_theme, new object[] { path });
        }

        public double GetDouble(string path, double defaultValue)
        {
            return HasValue(path) ? GetDouble(path) : defaultValue;
        }

        public Color GetColor(string path)
        {
            return (Color)_getColor.Invoke(_theme, new object[] { path });
        }

        public Color GetColor(string path, Color defaultValue)
        {
            return HasValue(path) ? GetColor(path) : defaultValue;
        }

        /// <summary>
        /// Returns defaultValue in three cases: the path has no value, the stored colour is the
        /// named Color.Transparent, or it is Color.Empty. Color's == also compares name and
        /// known-colour state. As a result, an unnamed colour with alpha 0 built from ARGB does not
        /// match Transparent and is returned unchanged.
        /// </summary>
        public Color GetColorNoTransparentOrEmpty(string path, Color defaultValue)
        {
            if (!HasValue(path))
            {
                return defaultValue;
            }

            Color color = GetColor(path);
            return (color == Color.Transparent || color == Color.Empty) ? defaultValue : color;

        }

        public string GetEnum(string path)
        {
            return (string)_getEnumStr.Invoke(_theme, new object[] { path });
        }

        public string GetEnum(string path, string defaultValue)
        {
            return HasValue(path) ? GetEnum(path) : defaultValue;
        }

        /// <summary>
        /// Reads the enum member name from the theme as a string and parses it into T with
        /// Enum.Parse, which is case-sensitive in this form. Any failure, from the theme call or
        /// from a name T doesn't define, is swallowed and defaultValue is returned. For example,
        /// "Middle" parsed into an enum that only has "MiddleCenter" yields defaultValue.
        /// </summary>
        public T GetEnum<T>(string path, T defaultValue)
        {
            if (!HasValue(path))
            {
                return defaultValue;
            }
            try
            {
                string value = (string)_getEnumStr.Invoke(_theme, new object[] { path });
                return (T)Enum.Parse(typeof(T), value);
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
        /// Unlike the other defaulted getters, no HasValue check is made here. The path and
        /// fallback go to the theme's own two-argument GetFont, which decides when the default is
        /// used.
        /// </summary>
        public Font GetFont(string path, Font defaultValue)
        {
            return (Font)_getFontDef.Invoke(_theme, new object[] { path, defaultValue });
        }

        /// <summary>
        /// How the theme value and the fallback font are combined is decided by the theme's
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
            return HasValue(path) ? GetImage(path) : defaultValue;
        }

        public Blend GetBlend(string path)
        {
            return (Blend)_getBlend.Invoke(_theme, new object[] { path });
        }

        public Blend GetBlend(string path, Blend defaultValue)
        {
            return HasValue(path) ? (Blend)_getBlend.Invoke(_theme, new object[] { path }) : defaultValue;
        }

        public ColorBlend GetColorBlend(string path)
        {
            return (ColorBlend)_getColorBlend.Invoke(_theme, new object[] { path });
        }

        public ColorBlend GetColorBlend(string path, ColorBlend defaultValue)
        {
            return HasValue(path) ? (ColorBlend)_getColorBlend.Invoke(_theme, new object[] { path }) : defaultValue;
        }

        public string GetString(string path)
        {
            return (string)_getString.Invoke(_theme, new object[] { path });
        }

        public string GetString(string path, string defaultValue)
        {
            return HasValue(path) ? GetString(path) : defaultValue;
        }

        public Point GetPoint(string path)
        {
            return (Point)_getPoint.Invoke(_theme, new object[] { path });
        }

        public Point GetPoint(string path, Point defaultValue)
        {
            return HasValue(path) ? GetPoint(path) : defaultValue;
        }

        /// <summary>
        /// Brushes come from the theme as encoded strings and are decoded by
        /// ThemeBrushBase.TryDecodeFromString into a new instance on every call. defaultValue is
        /// returned when the theme type has no GetBackgroundBrushStr, when that method returns null
        /// or empty, or when decoding fails.
        /// </summary>
        public ThemeBrushBase GetBrush(string path, ThemeBrushBase defaultValue)
        {
            if (_getBackgroundBrushStr == null)
            {
                return defaultValue;
            }

            string str = (string)_getBackgroundBrushStr.Invoke(_theme, new object[] { path });

            if (string.IsNullOrEmpty(str))
            {
                return defaultValue;
            }

            ThemeBrushBase result;
            if (!ThemeBrushBase.TryDecodeFromString(str, out result))
            {
                return defaultValue;
            }
            return result;
        }

        public bool IsHidden(string path)
        {
            return (bool)_isHidden.Invoke(_theme, new object[] { path });
        }

        /// <summary>
        /// Returns false without calling anything when the theme type has no
        /// ApplyThemeToObject(object); otherwise returns the theme's own result.
        /// </summary>
        public bool ApplyThemeToObject(object obj)
        {
            if (_applyThemeToObject == null)
            {
                return false;
            }
            return (bool)_applyThemeToObject.Invoke(_theme, new object[] { obj });
        }

        /// <summary>
        /// Passes a null predicate; what null means for subtree selection is left to the theme's
        /// ApplyThemeToControlTree.
        /// </summary>
        public void ApplyThemeToControlTree(Control root)
        {
            ApplyThemeToControlTree(root, null);
        }

        /// <summary>
        /// Returns without doing anything when the theme type lacks
        /// ApplyThemeToControlTree(Control, Predicate&lt;Control&gt;), so a caller can't tell
        /// whether anything was applied.
        /// </summary>
        public void ApplyThemeToControlTree(Control root, Predicate<Control> applyThemeToSubTree)
        {
            if (_applyThemeToControlTree == null)
            {
                return;
            }
            _applyThemeToControlTree.Invoke(_theme, new object[] { root, applyThemeToSubTree });
        }

        /// <summary>
        /// Every Invoke uses this instance as its target, so the MethodInfo fields match this
        /// object's runtime type only.
        /// </summary>
        private object _theme;
        private Version _formatVersion;

        /// <summary>
        /// Shared signature for the single-path accessors. GetMethod matches it exactly, so an
        /// accessor taking an object instead of a string is not found.
        /// </summary>
        private static Type[] s_Types = { typeof(string) };

        /// <summary>
        /// One cached accessor per theme method; any of these is null when the theme type lacks a
        /// method with the matching name and signature.
        /// </summary>
        MethodInfo _hasValue;
        MethodInfo _getBool;
        MethodInfo _getInt;
        MethodInfo _getDouble;
        MethodInfo _getColor;
        MethodInfo _getFont;
        MethodInfo _getMergedFont;
        MethodInfo _getFontDef;
        MethodInfo _getImage;
        MethodInfo _getEnumStr;
        MethodInfo _getBlend;
        MethodInfo _getColorBlend;
        MethodInfo _getString;
        MethodInfo _getPoint;
        MethodInfo _getThickness;
        MethodInfo _getBackgroundBrushStr;
        MethodInfo _applyThemeToObject;
        MethodInfo _applyThemeToControlTree;
        MethodInfo _isEmpty;
        MethodInfo _isTreeEmpty;
        MethodInfo _isHidden;
    }
}
