using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using SmartAssembly.Attributes;
using C1.Win.Localization;

namespace C1.FenleVel.Localization
{
	#region DesignStrings
	/// <summary>
	/// Binds the key and the default text to DesignStrings, so descriptions are looked up through
	/// that type.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[DoNotObfuscateType]
	internal sealed class C1DescriptionAttribute : C1.Win.Localization.C1DescriptionAttribute
	{
		public C1DescriptionAttribute(string key, string description) : base(typeof(DesignStrings), key, description)
		{
		}
	}

	[AttributeUsage(AttributeTargets.All)]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[DoNotObfuscateType]
	internal sealed class C1CategoryAttribute : C1.Win.Localization.C1CategoryAttribute
	{
		/// <summary>
		/// Without a key, only the category name is passed to the base.
		/// </summary>
		public C1CategoryAttribute(string categoryName) : base(typeof(DesignStrings), categoryName)
		{
		}
		public C1CategoryAttribute(string key, string categoryName)
			: base(typeof(DesignStrings), key, categoryName)
		{
		}
	}

	/// <summary>
	/// Defines design-time strings.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[DoNotObfuscateType]
	public static class DesignStrings
	{
		private static ResourceManager _rm;
		private static CultureInfo _ci;

		/// <summary>
		/// Gets or sets the current UI resource manager.
		/// </summary>
		public static ResourceManager ResourceManager
		{
			get { return DesignStrings._rm; }
			// Can be replaced at any time, and null is accepted here.
			set { DesignStrings._rm = value; }
		}

		/// <summary>
		/// Gets the current UI culture.
		/// </summary>
		public static CultureInfo UICulture
		{
			get
			{
				// The culture is captured on first read and cached, so later changes to
				// CurrentUICulture are not seen.
				if (_ci == null)
					_ci = CultureInfo.CurrentUICulture;
				return _ci;
			}
		}

		/// <summary>
		/// Print document strings.
		/// </summary>
		public static class TelviLor
		{
			/// <summary>
			/// Gets the caption of the list of viewers for the document.
			/// </summary>
			public static string ViewersForDocumentCaption
			{
				get
				{
					// GetCurrentMethod identifies this getter to StringsManager, so renaming the
					// property changes what it receives; the literal is passed along as the
					// default caption.
					return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Viewers for this document");
				}
			}
			/// <summary>
			/// Gets the note shown when more viewers are available.
			/// </summary>
			public static string MoreViewersExist
			{
				get
				{
					return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Note: more viewers are available...");
				}
			}
		}
	}
	#endregion
}
