/*
 * Translates the program's own barcode enumeration, BarCodeEnum, into the CodeType values of the
 * C1.BarCode library through a lookup table built on first access and then reused. Callers index
 * the returned dictionary with a BarCodeEnum key to get the matching CodeType. A key with no entry
 * makes the indexer throw KeyNotFoundException, so TryGetValue or ContainsKey is the way to test a
 * value first. The table sits in a static field, so every caller reads the same instance.
 */
using C1.FenleVel.BarCode;
using C1.BarCode;


namespace C1.FenleVel.Util
{
    /// <summary>
    /// Holds no instance state; the cached field and the property that fills it are its only
    /// members.
    /// </summary>
    internal static class BarCodeExUtils
    {
        /// <summary>
        /// Stays null until the first read of MappingCodeTypeToBarCodeEnum, and afterwards holds
        /// the filled table that every later read returns.
        /// </summary>
        private static System.Collections.Generic.Dictionary<BarCodeEnum, CodeType> _mappingCodeTypeToBarCodeEnum;
        /// <summary>
        /// Keys are BarCodeEnum and values are CodeType, whatever order the property name suggests.
        /// The same mutable dictionary comes back on every read, so an entry a caller adds or
        /// removes changes the mapping for all other callers.
        /// </summary>
        internal static System.Collections.Generic.Dictionary<BarCodeEnum, CodeType> MappingCodeTypeToBarCodeEnum
        {
            get
            {
                // After the first build this check returns the cached table at once, so the 39 Add
                // calls below run only while the field is still null.
                if (_mappingCodeTypeToBarCodeEnum != null)
                    return _mappingCodeTypeToBarCodeEnum;
                _mappingCodeTypeToBarCodeEnum = new System.Collections.Generic.Dictionary<BarCodeEnum, CodeType>();
                // Each pair links the like-named members of the two enumerations. Dictionary.Add
                // throws ArgumentException on a repeated key, so a new line must use a BarCodeEnum
                // member not already listed here.
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.Ansi39,                        CodeType.Code_39);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.Ansi39x,                       CodeType.Code_39x);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.Codabar,                       CodeType.Codabar);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.Code_128_A,                    CodeType.Code_128_A);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.Code_128_B,                    CodeType.Code_128_B);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.Code_128_C,                    CodeType.Code_128_C);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.Code_128auto,                  CodeType.Code_128auto);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.Code_2_of_5,                   CodeType.Code_2_of_5);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.Code25intlv,                   CodeType.Code25intlv);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.Code39,                        CodeType.Code39);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.Code39x,                       CodeType.Code39x);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.Code49,                        CodeType.Code49);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.Code93,                        CodeType.Code93);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.Code93x,                       CodeType.Code93x);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.DataMatrix,                    CodeType.DataMatrix);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.EAN_13,                        CodeType.EAN_13);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.EAN_8,                         CodeType.EAN_8);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.EAN128FNC1,                    CodeType.EAN128FNC1);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.IntelligentMail,               CodeType.IntelligentMail);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.JapanesePostal,                CodeType.JapanesePostal);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.MicroPDF417,                   CodeType.MicroPDF417);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.MSI,                           CodeType.MSI);
                // None is an ordinary key that maps to CodeType.None, so a value meaning no
                // barcode is translated like any other and needs no special case in callers.
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.None,                          CodeType.None);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.Pdf417,                        CodeType.Pdf417);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.PostNet,                       CodeType.PostNet);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.QRCode,                        CodeType.QRCode);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.RM4SCC,                        CodeType.RM4SCC);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.RSS14,                         CodeType.RSS14);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.RSS14Stacked,                  CodeType.RSS14Stacked);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.RSS14StackedOmnidirectional,   CodeType.RSS14StackedOmnidirectional);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.RSS14Truncated,                CodeType.RSS14Truncated);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.RSSExpanded,                   CodeType.RSSExpanded);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.RSSExpandedStacked,            CodeType.RSSExpandedStacked);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.RSSLimited,                    CodeType.RSSLimited);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.UCCEAN128,                     CodeType.UCCEAN128);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.UPC_A,                         CodeType.UPC_A);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.UPC_E0,                        CodeType.UPC_E0);
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.UPC_E1,                        CodeType.UPC_E1);
                // Insertion order has no effect on lookups. A BarCodeEnum member with no Add line
                // in this block cannot be translated, so supporting one means adding its pair here
                // before the return.
                _mappingCodeTypeToBarCodeEnum.Add(BarCodeEnum.Matrix_2_of_5,                 CodeType.Matrix_2_of_5);
                // Returns the newly filled field, the same instance that the null check hands back
                // on every later read.
                return _mappingCodeTypeToBarCodeEnum;
            }
        }
    }
}
