namespace C1.BarCode
{
	/// <summary>
	/// Specifies the barcode symbology. Each value equals the BarStyle value of the same symbology.
	/// </summary>
	public enum CodeType
	{
		/// <summary>
		/// No barcode.
		/// </summary>
		None = (int)BarStyle.cbsNone,
		/// <summary>
		/// ANSI 3 of 9 (Code 39): uppercase letters, digits and - . space $ / + %.
		/// </summary>
		Code_39 = (int)BarStyle.cbsAnsi39,
		/// <summary>
		/// ANSI 3 of 9 full ASCII.
		/// </summary>
		Code_39x = (int)BarStyle.cbsAnsi39x,
		/// <summary>
		/// Standard (industrial) 2 of 5: digits only.
		/// </summary>
		Code_2_of_5 = (int)BarStyle.cbsCode2Of5,
		/// <summary>
		/// Interleaved 2 of 5: digit pairs.
		/// </summary>
		Code25intlv = (int)BarStyle.cbsCode25Intlv,
		/// <summary>
		/// Matrix 2 of 5: digits only.
		/// </summary>
		Matrix_2_of_5 = (int)BarStyle.cbsCode25Mat,
		/// <summary>
		/// Code 39.
		/// </summary>
		Code39 = (int)BarStyle.cbsCode39,
		/// <summary>
		/// Code 39 full ASCII.
		/// </summary>
		Code39x = (int)BarStyle.cbsCode39x,
		/// <summary>
		/// Code 128 set A.
		/// </summary>
		Code_128_A = (int)BarStyle.cbsCode128A,
		/// <summary>
		/// Code 128 set B.
		/// </summary>
		Code_128_B = (int)BarStyle.cbsCode128B,
		/// <summary>
		/// Code 128 set C: digit pairs.
		/// </summary>
		Code_128_C = (int)BarStyle.cbsCode128C,
		/// <summary>
		/// Code 128 with automatic set selection.
		/// </summary>
		Code_128auto = (int)BarStyle.cbsCode128Auto,
		/// <summary>
		/// Code 93.
		/// </summary>
		Code_93 = (int)BarStyle.cbsCode93,
		/// <summary>
		/// Code 93 full ASCII.
		/// </summary>
		Code93x = (int)BarStyle.cbsCode93x,
		/// <summary>
		/// MSI (modified Plessey): digits only.
		/// </summary>
		MSI = (int)BarStyle.cbsMsi,
		/// <summary>
		/// USPS POSTNET: 5, 9 or 11 digits.
		/// </summary>
		PostNet = (int)BarStyle.cbsPostNet,
		/// <summary>
		/// Codabar: digits and - $ : / . + with start/stop A-D.
		/// </summary>
		Codabar = (int)BarStyle.cbsCodabar,
		/// <summary>
		/// EAN-8: 7 digits and a check digit.
		/// </summary>
		EAN_8 = (int)BarStyle.cbsEan8,
		/// <summary>
		/// EAN-13: 12 digits and a check digit.
		/// </summary>
		EAN_13 = (int)BarStyle.cbsEan13,
		/// <summary>
		/// UPC-A: 11 digits and a check digit.
		/// </summary>
		UPC_A = (int)BarStyle.cbsUpcA,
		/// <summary>
		/// UPC-E, number system 0.
		/// </summary>
		UPC_E0 = (int)BarStyle.cbsUpcE0,
		/// <summary>
		/// UPC-E, number system 1.
		/// </summary>
		UPC_E1 = (int)BarStyle.cbsUpcE1,
		/// <summary>
		/// Royal Mail 4-state customer code.
		/// </summary>
		RM4SCC = (int)BarStyle.cbsRm4Scc,
		/// <summary>
		/// UCC/EAN-128 (GS1-128).
		/// </summary>
		UCCEAN128 = (int)BarStyle.cbsUccEan128,
		/// <summary>
		/// QR Code 2D symbol.
		/// </summary>
		QRCode = (int)BarStyle.cbsQRCode,
		/// <summary>
		/// Code 49 stacked symbol.
		/// </summary>
		Code49 = (int)BarStyle.cbsCode49,
		/// <summary>
		/// Japanese postal customer barcode.
		/// </summary>
		JapanesePostal = (int)BarStyle.cbsJapanesePostal,
		/// <summary>
		/// PDF417 stacked symbol.
		/// </summary>
		Pdf417 = (int)BarStyle.cbsPdf417,
		/// <summary>
		/// EAN.UCC-128 with FNC1 after the start code.
		/// </summary>
		EAN128FNC1 = (int)BarStyle.cbsEAN128FNC1,
		/// <summary>
		/// GS1 DataBar (RSS-14).
		/// </summary>
		RSS14 = (int)BarStyle.cbsRSS14,
		/// <summary>
		/// GS1 DataBar truncated.
		/// </summary>
		RSS14Truncated = (int)BarStyle.cbsRSS14Truncated,
		/// <summary>
		/// GS1 DataBar stacked.
		/// </summary>
		RSS14Stacked = (int)BarStyle.cbsRSS14Stacked,
		/// <summary>
		/// GS1 DataBar stacked omnidirectional.
		/// </summary>
		RSS14StackedOmnidirectional = (int)BarStyle.cbsRSS14StackedOmnidirectional,
		/// <summary>
		/// GS1 DataBar expanded.
		/// </summary>
		RSSExpanded = (int)BarStyle.cbsRSSExpanded,
		/// <summary>
		/// GS1 DataBar expanded stacked.
		/// </summary>
		RSSExpandedStacked = (int)BarStyle.cbsRSSExpandedStacked,
		/// <summary>
		/// GS1 DataBar limited.
		/// </summary>
		RSSLimited = (int)BarStyle.cbsRSSLimited,
		/// <summary>
		/// Data Matrix 2D symbol.
		/// </summary>
		DataMatrix = (int)BarStyle.cbsDataMatrix,
		/// <summary>
		/// MicroPDF417 stacked symbol.
		/// </summary>
		MicroPDF417 = (int)BarStyle.cbsMicroPDF417,
		/// <summary>
		/// Micro QR Code 2D symbol.
		/// </summary>
		MicroQRCode = (int)BarStyle.cbsMicroQRCode,
		/// <summary>
		/// MaxiCode 2D symbol.
		/// </summary>
		MaxiCode = (int)BarStyle.cbsMaxiCode,
		/// <summary>
		/// USPS Intelligent Mail barcode.
		/// </summary>
		IntelligentMail = (int)BarStyle.cbsIntelligentMail,
		/// <summary>
		/// Same as Code_93.
		/// </summary>
		[System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		Code93 = Code_93,
		/// <summary>
		/// Same as UPC_E0.
		/// </summary>
		[System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		UPC_E = UPC_E0,
		/// <summary>
		/// Same as UPC_E1.
		/// </summary>
		[System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		UPC_Ladder = UPC_E1,
	}
}
