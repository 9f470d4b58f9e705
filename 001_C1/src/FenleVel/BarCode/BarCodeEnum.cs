using System;
using System.ComponentModel;
using System.Resources;

namespace C1.FenleVel.BarCode
{
  /// <summary>
  /// Type of bar code.
  /// </summary>
  public enum BarCodeEnum
  {
    /// <summary>Undefined bar code type.</summary>
    None,
    /// <summary>Ansi 39.</summary>
    Ansi39,
    /// <summary>Ansi 39 with partial charcter set.</summary>
    Ansi39x,
    /// <summary>Code 39.</summary>
    Code39,
    /// <summary>Code 39 with partial character set.</summary>
    Code39x,
    /// <summary>Code 93.</summary>
    Code93,
    /// <summary>Code 93 with partial character set.</summary>
    Code93x,
    /// <summary>Code 128 subset A (alphabetic including control characters).</summary>
    Code_128_A,
    /// <summary>Code 128 subset B (alphabetic including lower case).</summary>
    Code_128_B,
    /// <summary>Code 128 subset C (numeric only).</summary>
    Code_128_C,
    /// <summary>Code 128 automatic switching subsets A, B, C.</summary>
    Code_128auto,
    /// <summary>Code 128 automatic switching subsets A, B, C.</summary>
    [Obsolete]
    [Browsable(false)]
    Code128 = Code_128auto,
    /// <summary>Code 2 of 5.</summary>
    Code_2_of_5,
    /// <summary>Code 2 of 5 Interleaved.</summary>
    Code25intlv,
    /// <summary>Code 2 of 5 Interleaved.</summary>
    [Obsolete]
    [Browsable(false)]
    CodeI2of5 = Code25intlv,
    /// <summary>Codabar.</summary>
    Codabar,
    /// <summary>Matrix 2 of 5.</summary>
    Matrix_2_of_5,
    /// <summary>MSI.</summary>
    MSI,
    /// <summary>PostNet.</summary>
    PostNet,
    /// <summary>EAN 13.</summary>
    EAN_13,
    /// <summary>EAN 13.</summary>
    [Obsolete]
    [Browsable(false)]
    Ean13 = EAN_13,
    /// <summary>EAN 8.</summary>
    EAN_8,
    /// <summary>EAN 8.</summary>
    [Obsolete]
    [Browsable(false)]
    Ean8 = EAN_8,
    /// <summary>UPC Version A.</summary>
    UPC_A,
    /// <summary>UPC Version A.</summary>
    [Obsolete]
    [Browsable(false)]
    UpcA = UPC_A,
    /// <summary>UPC Version E with 0 numeral.</summary>
    UPC_E0,
    /// <summary>UPC Version E.</summary>
    [Obsolete]
    [Browsable(false)]
    UpcE = UPC_E0,
    /// <summary>UPC Version E with 1 numeral.</summary>
    UPC_E1,
    /// <summary>RM4SCC.</summary>
    RM4SCC,
    /// <summary>UCCEAN 128.</summary>
    UCCEAN128,
    /// <summary>QRCode.</summary>
    QRCode,
    /// <summary>Code 49.</summary>
    Code49,
    /// <summary>Japanese Postal.</summary>
    JapanesePostal,
    /// <summary>Pdf-417.</summary>
    Pdf417,
    /// <summary>EAN-128 w/ 128 CCC.</summary>
    EAN128FNC1,
    /// <summary>EAN-128 w/ 128 CCC.</summary>
    [Obsolete]
    [Browsable(false)]
    Ean128 = EAN128FNC1,
    /// <summary>RSS-14 Omnidirectional.</summary>
    RSS14,
    /// <summary>RSS-14 Truncated.</summary>
    RSS14Truncated,
    /// <summary>RSS-14 Stacked.</summary>
    RSS14Stacked,
    /// <summary>RSS-14 Stacked Omnidirectional.</summary>
    RSS14StackedOmnidirectional,
    /// <summary>RSS Expanded.</summary>
    RSSExpanded,
    /// <summary>RSS Expanded Stacked.</summary>
    RSSExpandedStacked,
    /// <summary>RSS Limited.</summary>
    RSSLimited,
    /// <summary>Matrix DataMatrix.</summary>
    DataMatrix,
    /// <summary>MicroPDF417.</summary>
    MicroPDF417,
    /// <summary>Imb Intelligent mail.</summary>
    IntelligentMail
  }
}
