using System.ComponentModel;

namespace C1.BarCode
{
    /// <summary>
    /// Specifies the type of a barcode.
    /// </summary>
    /// <remarks>
    /// Use the Symbology value BarStyle.cbsNone to free allocated memory.
    /// </remarks>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum BarStyle
    {
        /// <summary>
        /// No barcode, free memory and crystal decoder.
        /// </summary>
        cbsNone = 0,

        /// <summary>
        /// Ansi39 barcode
        /// </summary>
        cbsAnsi39 = 1,

        /// <summary>
        /// Ansi 3 Of 9 Full ASCII (Ansi39x) barcode 
        /// </summary>
        cbsAnsi39x = 2,

        /// <summary>
        /// Standard 2of5 barcode
        /// </summary>
        cbsCode2Of5 = 3,

        /// <summary>
        /// Interlvd 2of5 barcode 
        /// </summary>
        cbsCode25Intlv = 4,

        /// <summary>
        /// Matrix 2of5 barcode 
        /// </summary>
        cbsCode25Mat = 5,

        /// <summary>
        /// Code 39 barcode 
        /// </summary>
        cbsCode39 = 6,

        /// <summary>
        /// Code 39 Extended Full ASCII (Code39x) barcode 
        /// </summary>
        cbsCode39x = 7,

        /// <summary>
        /// Code 128 A barcode 
        /// </summary>
        cbsCode128A = 8,

        /// <summary>
        /// Code 128 B (IEEE-818) barcode 
        /// </summary>
        cbsCode128B = 9,

        /// <summary>
        /// Code 128 C barcode 
        /// </summary>
        cbsCode128C = 10,

        /// <summary>
        /// Code 128 Auto barcode 
        /// </summary>
        cbsCode128Auto = 11,

        /// <summary>
        /// Code 93 barcode 
        /// </summary>
        cbsCode93 = 12,

        /// <summary>
        /// Code 93 Extended Full ASCII (Code93x) barcode
        /// </summary>
        cbsCode93x = 13,

        /// <summary>
        /// MSI barcode 
        /// </summary>
        cbsMsi = 14,

        /// <summary>
        /// PostNet barcode 
        /// </summary>
        cbsPostNet = 15,

        /// <summary>
        /// Codabar barcode 
        /// </summary>
        cbsCodabar = 16,

        /// <summary>
        /// Ean8 barcode 
        /// </summary>
        cbsEan8 = 17,

        /// <summary>
        /// Ean13 barcode 
        /// </summary>
        cbsEan13 = 18,

        /// <summary>
        /// UpcA barcode 
        /// </summary>
        cbsUpcA = 19,

        /// <summary>
        /// UpcE0 barcode 
        /// </summary>
        cbsUpcE0 = 20,

        /// <summary>
        /// UpcE Abcd barcode 
        /// </summary>
        cbsUpcE1 = 21,

        /// <summary>
        /// Rm4Scc barcode 
        /// </summary>
        cbsRm4Scc = 22,

        /// <summary>
        /// UCC/EAN128 barcode 
        /// </summary>
        cbsUccEan128 = 23,

        /// <summary>
        /// Qrcode 2D barcode 
        /// </summary>
        cbsQRCode = 24,

        /// <summary>
        /// Code 49 barcode 
        /// </summary>
        cbsCode49 = 25,

        /// <summary>
        /// Japanese Postal 4SCB barcode 
        /// </summary>
        cbsJapanesePostal = 26,

        /// <summary>
        /// Pdf417 2D Stacked barcode 
        /// </summary>
        cbsPdf417 = 27,

        /// <summary>
        /// EAN.UCC-128 (EAN128): FNC1 as first character after start code 
        /// </summary>
        /// <remarks>
        /// Each value to encode (Value Property) must starts with char FNC1 ("ESC+1")
        /// </remarks>
        cbsEAN128FNC1 = 28,

        /// <summary>
        /// RSS-14 barcode
        /// </summary>
        cbsRSS14 = 29,

        /// <summary>
        /// RSS-14 Truncated barcode
        /// </summary>
        cbsRSS14Truncated = 30,

        /// <summary>
        /// RSS-14 Stacked barcode
        /// </summary>
        cbsRSS14Stacked = 31,

        /// <summary>
        /// RSS-14 Stacked Omnidirectional barcode
        /// </summary>
        cbsRSS14StackedOmnidirectional = 32,

        /// <summary>
        /// RSS Expanded barcode
        /// </summary>
        cbsRSSExpanded = 33,

        /// <summary>
        /// RSS Expanded Stacked barcode
        /// </summary>
        cbsRSSExpandedStacked = 34,

        /// <summary>
        /// RSS Limited barcode
        /// </summary>
        cbsRSSLimited = 35,

        /// <summary>
        /// DataMatrix 2D Matrix barcode 
        /// </summary>
        cbsDataMatrix = 36,

        /// <summary>
        /// MicroPdf417 2D Stacked barcode 
        /// </summary>
        cbsMicroPDF417 = 37,

        /// <summary>
        /// MicroQRCode 2D barcode
        /// </summary>
        cbsMicroQRCode = 38,

        /// <summary>
        /// MaxiCode 2D barcode
        /// </summary>
        cbsMaxiCode = 39,

        /// <summary>
        /// IntelligentMail barcode
        /// </summary>
        cbsIntelligentMail = 64,

        /// <summary>
        /// EAN-14/ITF-14 barcode
        /// </summary>
        cbsITF14 = 65,

        /// <summary>
        /// Code 11 barcode
        /// </summary>
        cbsCode11 = 66,
            
        /// <summary>
        /// SSCC-18 barcode
        /// </summary>
        cbsSSCC18 = 67,

        /// <summary>
        /// Telepen barcode
        /// </summary>
        cbsTelepen = 68,
        
        /// <summary>
        /// Pharmacode
        /// </summary>
        cbsPharmacode = 69,

        /// <summary>
        /// PZN
        /// </summary>
        cbsPZN = 70,

        /// <summary>
        /// HIBCCode128
        /// </summary>
        cbsHIBCCode128 = 71,

        /// <summary>
        /// HIBCCode39
        /// </summary>
        cbsHIBCCode39 = 72,

        /// <summary>
        /// ISBN barcode
        /// </summary>
        cbsISBN = 73,

        /// <summary>
        /// ISSN barcode
        /// </summary>
        cbsISSN = 74,

        /// <summary>
        /// ISMN barcode
        /// </summary>
        cbsISMN = 75,

        /// <summary>
        /// Iata25
        /// </summary>
        cbsIata25 = 76,

        /// <summary>
        ///Bc412
        /// </summary>
        cbsBc412 = 77,

        /// <summary>
        /// Plessey 
        /// </summary>
        cbsPlessey = 78,

        /// <summary>
        /// Intelligent Mail Package 
        /// </summary>
        cbsIntelligentMailPackage = 79,

        /// <summary>
        /// Code128 barcode with Supplement EAN2
        /// Code128 only
        /// </summary>
        cbsSupplement2 = 1000,

        /// <summary>
        /// Code128 barcode with Supplement EAN5
        /// Code128 only
        /// </summary>
        cbsSupplement5 = 1001,

        /// <summary>
        /// Not realized now, may be in the future.
        /// </summary>
        cbsCCA = 1002,

        /// <summary>
        /// Not realized now, may be in the future.
        /// </summary>
        cbsCCB = 1003,
    }
}
