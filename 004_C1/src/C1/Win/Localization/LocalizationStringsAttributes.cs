/*
 * Lets property descriptions and category names be looked up through
 * StringsManager.GetCustomString, with the text written in the attribute as the fallback. Each
 * attribute carries a strings type and a key, and the lookup key is built as
 * "Attributes.Description." or "Attributes.Category." plus that key. C1DescriptionAttribute runs
 * the lookup every time Description is read. C1CategoryAttribute resolves its name once and caches
 * it. EndUserLocalizeOptionsAttribute only holds options and does no lookup itself.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using System.Reflection.Emit;

namespace C1.Win.Localization
{
		/// <summary>
		/// Add this attribute to strings class
		/// </summary>
		[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field), Obfuscation(Exclude = true, ApplyToMembers = true), SmartAssembly.Attributes.DoNotObfuscateType()]
		internal class EndUserLocalizeOptionsAttribute : Attribute
		{
			/// <summary>
			/// Properties wich should be used in end user localiztion
			/// </summary>
			readonly string[] _properties;
			/// <summary>
			/// Stays null until assigned through ExcludedMembers, so readers of that property must
			/// allow for null.
			/// </summary>
			private string[] _excludedMembers = null;
			/// <summary>
			/// Only the bool constructor sets this, so it is false for attributes built with either
			/// of the other constructors.
			/// </summary>
			readonly bool _exclude;
			string _description;
			Type _stringsType;
			private string _key;

			public EndUserLocalizeOptionsAttribute(params string[] properties)
			{
				// Stores the array reference as passed. Writing the attribute with no arguments
				// picks the parameterless constructor, which leaves _properties null, so
				// Properties can return null.
				_properties = properties;
			}

			public EndUserLocalizeOptionsAttribute()
			{
			}

			public EndUserLocalizeOptionsAttribute(bool exclude)
			{
				_exclude = exclude;
			}

			public string[] Properties
			{get{return _properties;}}

			/// <summary>
			/// Exclude members from string generation
			/// </summary>
			public string[] ExcludedMembers
			{
				get {return _excludedMembers;}
				set { _excludedMembers = value;}
			}

			public bool Exclude
			{get{return _exclude;}}

			/// <summary>
			/// </summary>
			/// <returns>Returns description for class or property</returns>
			public string Description
			{
				get 
				{ 
					// An unset description reads as an empty string rather than null.
					if(_description != null)
					{
						return _description;
					}

					return string.Empty;
				}
				set
				{
					_description = value;
				}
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

		[AttributeUsage(AttributeTargets.All), Obfuscation(Exclude = true, ApplyToMembers = true), SmartAssembly.Attributes.DoNotObfuscateType()]
		internal class C1DescriptionAttribute : DescriptionAttribute
		{
			private Type _stringsType;
			private string _key;
			public C1DescriptionAttribute(Type stringsType, string key, string description) :
				base()
			{
				// The key is checked before the strings type, so when both are missing the
				// exception names the key.
				if (string.IsNullOrEmpty(key))
				{
					throw new ArgumentNullException("key");
				}

				if (stringsType == null)
				{
					throw new ArgumentException("stringsType");
				}

				this._stringsType = stringsType;
				_key = key;
				// DescriptionValue keeps the built-in text, which the Description getter passes as
				// the default for the lookup.
				DescriptionValue = description;
			}

			/// <summary>
			/// Formats the text before chaining. For example, "Gets the {0}" with ag0 "row" stores
			/// "Gets the row". A null or malformed format string makes string.Format throw here.
			/// </summary>
			public C1DescriptionAttribute(Type stringsType, string key, string formatDescription, string ag0) :
				this(stringsType, key, string.Format(formatDescription, ag0))
			{
			}

			public override string Description
			{
				get
				{
					// The result is not cached, so each read repeats the lookup. For example, key
					// "Caption" is looked up as "Attributes.Description.Caption".
					string val = StringsManager.GetCustomString(_stringsType, "Attributes.Description." + this._key, DescriptionValue);
					if (!string.IsNullOrEmpty(val))
					{
						return val;
					}
					// When both the lookup and the fallback text are empty, the raw key is shown
					// instead.
					return _key;
				}
			}
		}

		[AttributeUsage(AttributeTargets.All), Obfuscation(Exclude = true, ApplyToMembers = true), SmartAssembly.Attributes.DoNotObfuscateType()]
		internal class C1CategoryAttribute : CategoryAttribute
		{
			private string _value;
			private string _defaultValue;
			Type _stringsType;
			readonly string _key;

			/// <summary>
			/// The category name serves as both the base value and the key, and _defaultValue stays
			/// null, so the lookup has no fallback text of its own.
			/// </summary>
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

			/// <summary>
			/// The base receives the key, not the display name; categoryName is only used as the
			/// fallback passed to the lookup.
			/// </summary>
			public C1CategoryAttribute(Type stringsType, string key, string categoryName) :
				base(key)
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
				// Once a value is resolved it is reused, and the value argument of later calls is
				// ignored.
				if (_value != null)
				{
					return _value;
				}

				_value = StringsManager.GetCustomString(_stringsType, "Attributes.Category." + _key, _defaultValue);
				if (_value == null)
				{
					// This runs only when the lookup returned null. The base class may map
					// standard category names; otherwise the incoming value itself is used.
					_value = base.GetLocalizedString(value) ?? value;
				}
				return _value;
			}
		}

	}
