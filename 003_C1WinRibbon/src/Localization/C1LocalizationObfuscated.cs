using System;
using System.ComponentModel;
using C1.Win.Localization;

namespace C1.Win.Ribbon.Localization
{
  /// <summary>
  /// Description attribute whose text is looked up in <see cref="DesignStrings"/>.
  /// </summary>
  [System.AttributeUsage(AttributeTargets.All)]
  [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
  [SmartAssembly.Attributes.DoNotObfuscateType]
  internal class C1DescriptionAttribute : C1.Win.Localization.C1DescriptionAttribute
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="C1DescriptionAttribute"/> class.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="description">The description.</param>
    public C1DescriptionAttribute(string key, string description)
      : base(typeof(DesignStrings), key, description)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="C1DescriptionAttribute"/> class whose text is found by its key alone.
    /// </summary>
    /// <param name="key">The key.</param>
    public C1DescriptionAttribute(string key)
      : this(key, null)
    {
    }
  }

  /// <summary>
  /// Category attribute whose text is looked up in <see cref="DesignStrings"/>.
  /// </summary>
  [System.AttributeUsage(AttributeTargets.All)]
  [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
  [SmartAssembly.Attributes.DoNotObfuscateType]
  internal class C1CategoryAttribute : C1.Win.Localization.C1CategoryAttribute
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="C1CategoryAttribute"/> class.
    /// </summary>
    /// <param name="categoryName">The category name.</param>
    public C1CategoryAttribute(string categoryName)
      : base(typeof(DesignStrings), categoryName)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="C1CategoryAttribute"/> class.
    /// </summary>
    /// <param name="key">The key that is defined in the <see cref="DesignStrings"/>.</param>
    /// <param name="categoryName">The category.</param>
    public C1CategoryAttribute(string key, string categoryName)
      : base(typeof(DesignStrings), key, categoryName)
    {
    }
  }
}
