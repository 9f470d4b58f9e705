/*
 * Attributes that let designer descriptions and categories come from a strings type instead of
 * fixed text. The description and category attributes build a key from a prefix and their own key
 * and pass it to StringsManager.GetCustomString with a default text. Each then falls back when the
 * lookup yields nothing. The description is looked up on every read, while the category keeps its
 * first result. The end-user options attribute only holds settings that other code reads.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace C1.Win.Localization
{
    /// <summary>
    /// Specifies options for end-user localization of a class, property or field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field), Obfuscation(Exclude = true, ApplyToMembers = true), SmartAssembly.Attributes.DoNotObfuscateType]
    internal class EndUserLocalizeOptionsAttribute : Attribute
    {
        private string[] _properties;
        private string[] _excludedMembers;
        private bool _exclude;
        private string _description;
        private Type _stringsType;
        private string _key;

        public EndUserLocalizeOptionsAttribute()
        {
        }

        public EndUserLocalizeOptionsAttribute(params string[] properties)
        {
            // Properties is set only here and stays null with the other constructors.
            _properties = properties;
        }

        public EndUserLocalizeOptionsAttribute(bool exclude)
        {
            // Exclude can be set only through this constructor, because its property has no
            // setter.
            _exclude = exclude;
        }

        public string[] Properties
        {
            get { return _properties; }
        }

        public string[] ExcludedMembers
        {
            get { return _excludedMembers; }
            set { _excludedMembers = value; }
        }

        public bool Exclude
        {
            get { return _exclude; }
        }

        public string Description
        {
            get
            {
                // Readers never get null; an unset description reads as an empty string.
                if (_description != null)
                {
                    return _description;
                }

                return string.Empty;
            }
            set { _description = value; }
        }

        public Type StringsType
        {
            get { return _stringsType; }
            set { _stringsType = value; }
        }

        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }
    }

    /// <summary>
    /// Description attribute whose text is looked up in the strings of a given type.
    /// </summary>
    [AttributeUsage(AttributeTargets.All), Obfuscation(Exclude = true, ApplyToMembers = true), SmartAssembly.Attributes.DoNotObfuscateType]
    internal class C1DescriptionAttribute : DescriptionAttribute
    {
        private Type _stringsType;
        private string _key;

        public C1DescriptionAttribute(Type stringsType, string key, string description)
        {
            // The key is checked before the type, and an empty key throws the same exception as a
            // null one.
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key");
            }

            if (stringsType == null)
            {
                throw new ArgumentException("stringsType");
            }

            _stringsType = stringsType;
            _key = key;
            DescriptionValue = description;
        }

        /// <summary>
        /// The format is applied before delegating, so "Width of {0}" with "bar" stores "Width of
        /// bar" as the default.
        /// </summary>
        public C1DescriptionAttribute(Type stringsType, string key, string formatDescription, string arg0)
            : this(stringsType, key, string.Format(formatDescription, arg0))
        {
        }

        public override string Description
        {
            get
            {
                // The stored description is passed as the default. The key itself is returned only
                // when the lookup gives null or an empty string.
                string description = StringsManager.GetCustomString(_stringsType, "Attributes.Description." + _key, DescriptionValue);
                if (!string.IsNullOrEmpty(description))
                {
                    return description;
                }

                return _key;
            }
        }
    }

    /// <summary>
    /// Category attribute whose text is looked up in the strings of a given type.
    /// </summary>
    [AttributeUsage(AttributeTargets.All), Obfuscation(Exclude = true, ApplyToMembers = true), SmartAssembly.Attributes.DoNotObfuscateType]
    internal class C1CategoryAttribute : CategoryAttribute
    {
        private Type _stringsType;
        private string _value;
        private string _defaultValue;
        private readonly string _key;

        public C1CategoryAttribute(Type stringsType, string categoryName)
            : base(categoryName)
        {
            if (stringsType == null)
            {
                throw new ArgumentException("stringsType");
            }

            _stringsType = stringsType;
            _key = categoryName;
        }

        public C1CategoryAttribute(Type stringsType, string key, string categoryName)
            : base(key)
        {
            if (stringsType == null)
            {
                throw new ArgumentException("stringsType");
            }

            _stringsType = stringsType;
            _defaultValue = categoryName;
            _key = key;
        }

        protected override string GetLocalizedString(string value)
        {
            // The first result is cached, so later resource or culture changes do not reach this
            // attribute.
            if (_value != null)
            {
                return _value;
            }

            _value = StringsManager.GetCustomString(_stringsType, "Attributes.Category." + _key, _defaultValue);
            if (_value == null)
            {
                // If the lookup gives null, the standard CategoryAttribute localization is tried
                // next, and the raw value is used if that also gives null.
                _value = base.GetLocalizedString(value) ?? value;
            }

            return _value;
        }
    }
}
