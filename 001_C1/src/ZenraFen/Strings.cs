using C1.Win.Localization;

namespace C1.ZenraFen
{
    /// <summary>
    /// Constants defined in the resource file.
    /// </summary>
    public static class Strings
    {
        #region ** Properties

        #region ** Book, Sheet, Row, Column
        /// <summary>
        /// "Cannot save book without any visible sheets."
        /// </summary>
        public static string CannotSaveWithoutSheets
        {
            // Each getter passes its own MethodInfo together with the English text.
            // GetCurrentMethod must stay inside each getter: moved into a shared helper, it would
            // return the helper's method instead, and every property would pass the same one.
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Cannot save book without any visible sheets."); }  
        }

        /// <summary>
        /// "Cannot save empty book (need at least one sheet)"
        /// </summary>
        public static string CannotSaveEmptyBook
        {
            // The literal ends with a period that the summary text omits. Callers receive the
            // literal.
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Cannot save empty book (need at least one sheet)."); }  
        }

        /// <summary>
        /// "Cannot seek to end of stream."
        /// </summary>
        public static string CannotSeekToEndOfStream
        {
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Cannot seek to end of stream."); }  
        }

        /// <summary>
        /// "Cannot set stream length."
        /// </summary>
        public static string CannotSetStreamLength
        {
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Cannot set stream length."); }  
        }

        /// <summary>
        /// "Column belongs to another sheet."
        /// </summary>
        public static string ColumnFromOtherSheet
        {
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Column belongs to another sheet."); }  
        }

        /// <summary>
        /// "Column is already a member of this sheet."
        /// </summary>
        public static string ColumnAlreadyInSheet
        {
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Column is already a member of this sheet."); }  
        }
 
        /// <summary>
        /// "Row belongs to another sheet."
        /// </summary>
        public static string RowFromOtherSheet
        {
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Row belongs to another sheet."); }  
        }

        /// <summary>
        /// "Row is already a member of this sheet."
        /// </summary>
        public static string RowAlreadyInSheet
        {
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Row is already a member of this sheet."); }  
        }

        /// <summary>
        /// "Sheet belongs to another book."
        /// </summary>
        public static string SheetFromOtherBook
        {
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Sheet belongs to another book."); }  
        }

        /// <summary>
        /// "Sheet is already a member of this book."
        /// </summary>
        public static string SheetAlreadyInBook
        {
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Sheet is already a member of this book."); }  
        }

        /// <summary>
        /// "Sheet names must be unique."
        /// </summary>
        public static string DuplicateSheetName
        {
            // Two separate messages cover sheet names. This one and SheetNameInUse below are
            // distinct properties, so each has its own text.
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Sheet names must be unique."); }  
        }

        /// <summary>
        ///  "This sheet name is already in use."
        /// </summary>
        public static string SheetNameInUse
        {
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "This sheet name is already in use."); }  
        }

        /// <summary>
        /// "Failed to create storage file."
        /// </summary>
        public static string CannotCreateStorageFile
        {
            // Used when creating a compound file from a file name. The stream overload uses
            // CannotCreateStorageStream instead.
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Failed to create storage file."); }  
        }

        /// <summary>
        /// "Failed to create stream."
        /// </summary>
        public static string CannotCreateStream 
        {
            // C1OleStorage.CreateStream formats this with the stream name in parentheses, e.g.
            // "Failed to create stream. (Data).".
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Failed to create stream."); }  
        }

        /// <summary>
        /// "Failed to open storage file."
        /// </summary>
        public static string CannotOpenStorageFile   
        {
            // Both C1OleStorage.Open overloads use this text, for a file name and for a stream
            // alike.
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Failed to open storage file."); }  
        }

        /// <summary>
        /// "Failed to create storage stream."
        /// </summary>
        public static string CannotCreateStorageStream 
        {
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Failed to create storage stream."); }  
        }

        /// <summary>
        /// "Failed to open stream."
        /// </summary>
        public static string CannotOpenStream 
        {
            // C1OleStorage.OpenStream appends the stream name in parentheses, the same way as
            // CannotCreateStream.
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Failed to open stream."); }  
        }

        /// <summary>
        /// "Invalid file format."
        /// </summary>
        public static string InvalidFileFormat   
        {
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Invalid file format."); }  
        }

        /// <summary>
        /// "Invalid parameter in XLSheet ctor ('book' must be non-null)."
        /// </summary>
        public static string BadParamInSheetCtor     
        {
            // The text names the 'book' parameter, so it fits only a null book passed to the
            // XLSheet constructor.
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Invalid parameter in XLSheet ctor ('book' must be non-null)."); }  
        }

        /// <summary>
        /// "Invalid parameter in XLStyle ctor ('book' must be non-null)."
        /// </summary>
        public static string BadParamInStyleCtor     
        {
            // Same pattern as BadParamInSheetCtor, but for the XLStyle constructor.
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Invalid parameter in XLStyle ctor ('book' must be non-null)."); }  
        }


        /// <summary>
        /// "This sheet name is invalid (must be between 1 and 31 
        /// characters and not contain any of the following characters: : * [ ] / \ or ?."
        /// </summary>
        public static string InvalidSheetName 
        {
            // The second literal is verbatim, so "\" stays one backslash. The two parts join at
            // compile time into one message.
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "This sheet name is invalid (must be between 1 and 31 characters " +
                        @"and not contain any of the following characters: : * [ ] / \ or ?."); }  
        }
        #endregion

        #region ** Errors related to limitations of Excel

        /// <summary>
        /// "Maximum number of columns exceeded ({0:N0})."
        /// </summary>
        public static string TooManyColsFmt  
        {
            // Format string taking one argument. N0 prints an integer with group separators and no
            // decimals, e.g. 16384 becomes "16,384" under en-US.
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Maximum number of columns exceeded ({0:N0})."); }  
        }

        /// <summary>
        /// "Maximum number of rows exceeded ({0:N0})."
        /// </summary>
        public static string TooManyRowsFmt  
        {
            // Same format as TooManyColsFmt, e.g. 1048576 becomes "1,048,576" under en-US.
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Maximum number of rows exceeded ({0:N0})."); }  
        }

        /// <summary>
        /// "This file cannot be read because it is password-protected."
        /// </summary>
        public static string FilePasswordProtected   
        {
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "This file cannot be read because it is password-protected."); }  
        }

        /// <summary>
        /// "Sheet '{0}' not found."
        /// </summary>
        public static string SheetNotFoundFmt  
        {
            // {0} takes the sheet name, shown between single quotes: "Sheet 'Data' not found.".
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Sheet '{0}' not found."); }  
        }

        /// <summary>
        /// "Graphic canvas shape is already a member of this sheet."
        /// </summary>
        public static string ShapeAlreadyInSheet 
        {
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Graphic canvas shape is already a member of this sheet."); }  
        }

        /// <summary>
        /// "Invalid Excel OpenXml file (*.xlsx)."
        /// </summary>
        public static string BadOpenXmlFile 
        {
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Invalid Excel OpenXml file (*.xlsx)."); }  
        }

        /// <summary>
        /// "Cannot save this book using this format, it has too many styles."
        /// </summary>
        public static string CannotSaveBookTooManyStyles 
        {
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Cannot save this book using this format, it has too many styles."); }  
        }

        /// <summary>
        /// "Cannot save this book using this format, at least one sheet has too many rows."
        /// </summary>
        public static string CannotSaveBookTooManyRows 
        {
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Cannot save this book using this format, at least one sheet has too many rows."); }  
        }

        /// <summary>
        /// "Cannot save this book using this format, at least one sheet has too many columns."
        /// </summary>
        public static string CannotSaveBookTooManyCols 
        {
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Cannot save this book using this format, at least one sheet has too many columns."); }  
        }

        /// <summary>
        /// "Negative starting index of cell range."
        /// </summary>
        public static string NegativeStartIndexOfCellRange 
        {
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Negative starting index of cell range."); }  
        }

        /// <summary>
        /// "Maximum number of sheets exceeded (32767)."
        /// </summary>
        public static string MaxNoOfSheetsExceeded 
        {
            // The limit is fixed in the text rather than passed as a placeholder. 32767 equals
            // short.MaxValue.
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Maximum number of sheets exceeded (32767)."); }  
        }
        #endregion

        #region ** NamedRanges
        /// <summary>
        /// "This named range is already a member of this workbook."
        /// </summary>
        public static string NamedRangeAlreadyInBook 
        {
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "This named range is already a member of this workbook."); }  
        }
        #endregion

        #region ** Reader related

        /// <summary>
        /// "The workbook must be loaded prior to loading the workseets using the BelbeNix.Load() method."
        /// </summary>
        public static string WorkbookMustBeLoaded
        {
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "The workbook must be loaded prior to loading the workseets using the BelbeNix.Load() method."); }
        }

        /// <summary>
        /// "Bad format run data length ({0})."
        /// </summary>
        public static string BadFormatRunDataLenFmt
        {
            // {0} has no format specifier, so the length prints with the current culture's default
            // formatting.
            get { return StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Bad format run data length ({0})."); } 
        }
        #endregion

        #endregion
    }
}
