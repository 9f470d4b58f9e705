/*
 * Enumerations and a delegate used to model RTF content: borders, languages, lists, merged table
 * cells, underlines, alignment, tabs and shading patterns. Many members carry explicit numbers, so
 * a value can be cast directly from or to an integer read or written elsewhere.
 */
using System;

namespace C1.ElbeLio
{
  /// <summary>
  /// Values run without gaps from 0 to 25, and Undefined at 0 is what an unset field holds.
  /// </summary>
  internal enum RtfBorderStyle
  {
    Undefined = 0,
    Single = 1,
    DoubleThick = 2,
    Shadowed = 3,
    Dotted = 4,
    Dashed = 5,
    DashSmall = 6,
    Hairline = 7,
    Double = 8,
    DotDash = 9,
    DotDotDash = 10,
    Triple = 11,
    ThickThin = 12,
    ThinThick = 13,
    ThinThickThin =14,
    ThickThinMedium = 15,
    ThinThickMedium = 16,
    ThinThickThinMedium = 17,
    ThickThinLarge = 18,
    ThinThickLarge = 19,
    ThinThickThinLarge = 20,
    Wavy = 21,
    DoubleWavy = 22,
    DashDotStroked = 23,
    Emboss = 24,
    Engrave = 25
  }

  /// <summary>
  /// The values are Windows locale identifiers, for example EnglishUS is 1033 and German is 1031.
  /// NoLanguage is 1024.
  /// </summary>
  internal enum RtfLanguage
  {
    NoLanguage = 1024,
    Albanian = 1052,
    Arabic = 1025,
    Bahasa = 1057,
    BelgianDutch = 2067,
    BelgianFrench = 2060,
    BrazilianPortuguese = 1046,
    Bulgarian = 1026,
    Catalan = 1027,
    CroatoSerbianLatin = 1050,
    Czech = 1029,
    Danish = 1030,
    Dutch = 1043,
    EnglishAustralia = 3081,
    EnglishUK = 2057,
    EnglishUS = 1033,
    Finnish = 1035,
    French = 1036,
    FrenchCanadian = 3084,
    German = 1031,
    Greek = 1032,
    Hebrew = 1037,
    Hungarian = 1038,
    Icelandic = 1039,
    Italian = 1040,
    Japanese = 1041,
    Korean = 1042,
    NorwegianBokmal = 1044,
    NorwegianNynorsk = 2068,
    Polish = 1045,
    Portuguese = 2070,
    RhaetoRomanic = 1047,
    Romanian = 1048,
    Russian = 1049,
    SerboCroatianCyrillic = 2074,
    SimplifiedChinese = 2052,
    Slovak = 1051,
    SpanishCastilian = 1034,
    SpanishMexican = 2058,
    Swedish = 1053,
    SwissFrench = 4108,
    SwissGerman = 2055,
    SwissItalian = 2064,
    Thai = 1054,
    TraditionalChinese = 1028,
    Turkish = 1055,
    Urdu = 1056
  }

  /// <summary>
  /// The numbers are not contiguous, for example 18, 20, 22, 23 and 62 to 64, so only the named
  /// values are meaningful. None is 255.
  /// </summary>
  enum RtfListType
  {
    ArabicNumeral = 0,
    UpperRomanNumeral = 1,
    LowerRomanNumeral = 2,
    UpperLetter = 3,
    LowerLetter = 4,
    OrdinalNumber = 5,
    CardinalTextNumber = 6,
    OrdinalTextNumber = 7,
    EnclosedCircle = 18,
    FullWidthBullet = 20,
    ZeroArabicNumeral = 22,
    Bullet = 23,
    Zero2ArabicNumeral = 62,
    Zero3ArabicNumeral = 63,
    Zero4ArabicNumeral = 64,
    None = 255
  }

  enum RtfListLevelChar
  {
    Tab = 0,
    Space = 1,
    Nothing =2  
  }

  /// <summary>
  /// The members have no explicit values, so None is 0 and the others follow in declaration order
  /// up to BothPrevious at 6.
  /// </summary>
  enum RtfMergeCellType
  {
    None,
    HorizontalFirst,
    VerticalFirst,
    BothFirst,
    HorizontalPrevious,
    VerticalPrevious,
    BothPrevious
  }

  /// <summary>
  /// The stored type is byte. The heavy variants append the digit 1 to their base value, for
  /// example Dotted 4 becomes DottedHeavy 41 and DashLong 12 becomes DashLongHeavy 121. All of
  /// these fit within the byte limit of 255.
  /// </summary>
  enum RtfUnderlineStyle : byte
  {
    None = 0,
    Single = 1,
    ByWord = 2,
    Double = 3,
    Dotted = 4,
    DottedHeavy = 41,
    Hidden = 5,
    Thick = 6,
    Dash = 7,
    DashedHeavy = 71,
    Dot = 8,
    DotDash = 9,
    DotDashHeavy = 91,
    DotDotDash = 10,
    DotDotDashHeavy =101,
    Wave = 11,
    WavyHeavy = 111,
    WavyDouble = 112,
    DashLong = 12,
    DashLongHeavy = 121
  }

  /// <summary>
  /// Undefined is -1, so Left, at 0, is what a default-initialised field holds.
  /// </summary>
  internal enum RtfHorizontalAlignment
  {
      Left,
      Right,
      Center,
      Justify,
      Undefined = -1
  }

  /// <summary>
  /// Clear is 0, so an unset tab type means Clear.
  /// </summary>
  internal enum RtfTabIndentType
  {
      Clear = 0,
      Left = 1,
      Center = 2,
      Right = 3
  }

  /// <summary>
  /// Signature for handlers notified with RtfPageAddedArgs when a page is added.
  /// </summary>
  internal delegate void RtfPageAddedHandler(object sender, RtfPageAddedArgs e);

  /// <summary>
  /// Values 0 to 25 cover the basic patterns. Nothing is defined from 26 to 34, and 35 to 61 hold
  /// the half-step percentages.
  /// </summary>
  internal enum RtfPatternType : int
  {
      Automatic = 0,
      Solid = 1,
      Percent5 = 2,
      Percent10 = 3,
      Percent20 = 4,
      Percent25 = 5,
      Percent30 = 6,
      Percent40 = 7,
      Percent50 = 8,
      Percent60 = 9,
      Percent70 = 10,
      Percent75 = 11,
      Percent80 = 12,
      Percent90 = 13,
      DarkHorizontal = 14,
      DarkVertical = 15,
      DarkForwardDiagonal = 16,
      DarkBackwardDiagonal = 17,
      DarkCross = 18,
      DarkDiagonalCross = 19,
      Horizontal = 20,
      Vertical = 21,
      ForwardDiagonal = 22,
      BackwardDiagonal = 23,
      Cross = 24,
      DiagonalCross = 25,
      Percent2_5 = 35,
      Percent7_5 = 36,
      Percent12_5 = 37,
      Percent15 = 38,
      Percent17_5 = 39,
      Percent22_5 = 40,
      Percent27_5 = 41,
      Percent32_5 = 42,
      Percent35 = 43,
      Percent37_5 = 44,
      Percent42_5 = 45,
      Percent45 = 46,
      Percent47_5 = 47,
      Percent52_5 = 48,
      Percent55 = 49,
      Percent57_5 = 50,
      Percent62_5 = 51,
      Percent65 = 52,
      Percent67_5 = 53,
      Percent72_5 = 54,
      Percent77_5 = 55,
      Percent82_5 = 56,
      Percent85 = 57,
      Percent87_5 = 58,
      Percent92_5 = 59,
      Percent95 = 60,
      Percent97_5 = 61
  }
}
