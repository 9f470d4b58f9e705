/*
 * Supplies the engine's messages, log texts and display names as static read-only string
 * properties, grouped into nested static classes that mirror the types that use them. Every getter
 * hands StringsManager.GetString the MethodBase of its own get accessor along with an English
 * literal, and returns whatever that call yields. Nothing is cached in this class, so every read
 * repeats the lookup. Texts that contain {0}, {1} and so on are composite format strings that
 * callers fill with string.Format. ResourceManager and UICulture are separate static members: one
 * holds the resource manager shared by all callers, the other reports the calling thread's UI
 * culture.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;
using SmartAssembly.Attributes;
using C1.Win.Localization;

namespace C1.FenleVel.Localization
{
	/// <summary>
	/// Run-time strings of the document engine. Each text is looked up through StringsManager by
	/// the name of its property (nested class names included, e.g. "TelviLor.Errors.NoFont"); the
	/// English text in the getter is the default when no resource holds the key.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[DoNotObfuscateType]
	public static class Strings
	{
		/// <summary>
		/// Static, so one value is shared by every caller and thread. It stays null until something
		/// assigns the ResourceManager property.
		/// </summary>
		private static ResourceManager _rm;

		/// <summary>
		/// Gets or sets the resource manager that supplies localized texts.
		/// </summary>
		public static ResourceManager ResourceManager
		{
			get { return _rm; }
			// The setter accepts any value, null included, without checks or locking. Each
			// assignment replaces the value for every caller at once, and the last write wins.
			set { _rm = value; }
		}

		/// <summary>
		/// Gets the current UI culture.
		/// </summary>
		public static CultureInfo UICulture
		{
			// The culture is read on each call and never stored, so the result follows the calling
			// thread. Two threads with different CurrentUICulture settings get different cultures
			// from this same property.
			get { return CultureInfo.CurrentUICulture; }
		}

		/// <summary>
		/// Inside a property getter, MethodBase.GetCurrentMethod() returns the get accessor itself
		/// (get_Assert_FastList_Insert, declared on Strings). Each property therefore identifies
		/// itself to StringsManager without a hand-written key, and every property below follows
		/// the same pattern.
		/// </summary>
		public static string Assert_FastList_Insert { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Inserting at an index is not supported by a sorted list."); } }
		/// <summary>
		/// This is the counterpart of the Insert message above, for replacing an item by index
		/// rather than inserting one.
		/// </summary>
		public static string Assert_FastList_Set { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Setting an item by index is not supported by a sorted list."); } }
		/// <summary>
		/// This text has no placeholders, so callers can use it directly as a name without
		/// formatting it.
		/// </summary>
		public static string DefaultPrintJobName { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Document"); } }
		public static string Error { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Error"); } }
		/// <summary>
		/// Two placeholders: {0} is the class and {1} the required base. For example,
		/// string.Format(Strings.InvalidClass, "A", "B") gives "Invalid class A: it must derive
		/// from B."
		/// </summary>
		public static string InvalidClass { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid class {0}: it must derive from {1}."); } }
		/// <summary>
		/// The escaped \" sequences become literal quote marks, so ("abc", "Width") produces:
		/// Invalid string "abc" for Width.
		/// </summary>
		public static string InvalidString { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid string \"{0}\" for {1}."); } }
		public static string PrintErrorNullDocument { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The document cannot be null."); } }
		/// <summary>
		/// Like other texts whose names end in Fmt, this one expects string.Format with one
		/// argument, which becomes {0}.
		/// </summary>
		public static string PrintErrorUnsupportedDocumentTypeFmt { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Unsupported document type: {0}."); } }
		public static string Warning { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Warning"); } }

		/// <summary>
		/// A nested group changes the accessor's declaring type. AboutFmt's getter is declared on
		/// Strings.About, not on Strings, so it stays distinct from any top-level property with the
		/// same name.
		/// </summary>
		public static class About
		{
			/// <summary>
			/// {0} receives the subject. For example, "X" yields "About X".
			/// </summary>
			public static string AboutFmt { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "About {0}"); } }
		}

		public static class Aggregate
		{
			/// <summary>
			/// With two levels of nesting, these getters are declared on Strings.Aggregate.Errors.
			/// That type, together with the property name, sets them apart from other Errors
			/// groups.
			/// </summary>
			public static class Errors
			{
				public static string AggregateWithUnknownScope { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The aggregate has an unknown scope."); } }
				/// <summary>
				/// {0} takes the expression or the error detail. A localized text must not use
				/// indices above {0}, because string.Format throws a FormatException when an index
				/// exceeds the number of arguments.
				/// </summary>
				public static string InvalidAggregateExpression { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid aggregate expression: {0}"); } }
			}
		}

		/// <summary>
		/// Unlike most groups here, these barcode messages sit directly in the group, with no
		/// Errors class beneath it.
		/// </summary>
		public static class BarCodeStrings
		{
			/// <summary>
			/// {0} is written between quotes. For example, "12345" gives: The area is too small to
			/// draw the barcode "12345".
			/// </summary>
			public static string AreaTooSmall { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The area is too small to draw the barcode \"{0}\"."); } }
			public static string BarCodeErrorInvalidData { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The barcode data is invalid."); } }
			public static string BarHeightOutOfRange { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The bar height is out of range."); } }
			public static string NarrowBarWidthOutOfRange { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The narrow bar width is out of range."); } }
			/// <summary>
			/// This message only names the ratio. The allowed range appears nowhere in this class,
			/// so the check that raises the message decides it.
			/// </summary>
			public static string NarrowWideRatioOutOfRange { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The narrow to wide bar ratio is out of range."); } }
			public static string ResolutionTooSmall { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The resolution is too small to draw the barcode."); } }
			public static string SupplementSpacingOutOfRange { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The supplement spacing is out of range."); } }
			/// <summary>
			/// {0} receives the barcode type that could not be handled.
			/// </summary>
			public static string UnsupportedBarCode { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Unsupported barcode type: {0}."); } }
		}

		public static class C1DBrush
		{
			public static class Errors
			{
				public static string UnknownBrushType { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Unknown brush type: {0}."); } }
			}
		}

		public static class C1DataBinding
		{
			public static class Errors
			{
				/// <summary>
				/// These three data-binding messages differ only in their subject. The last two
				/// echo the offending expression through {0}.
				/// </summary>
				public static string InvalidDataSource { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid data source."); } }
				public static string InvalidDataSourceExpression { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid data source expression: {0}"); } }
				public static string InvalidOutlineExpression { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid outline expression: {0}"); } }
			}
		}

		/// <summary>
		/// Inside Strings, an unqualified C1MultiDocument resolves to this nested class rather than
		/// to a document type of the same name, because C# looks up nested types first. Code added
		/// in this class must qualify the outer type.
		/// </summary>
		public static class C1MultiDocument
		{
			/// <summary>
			/// The English text is close to TelviLor.Errors.DocumentNotInGeneratingState, but the
			/// accessors differ, so each can be translated on its own.
			/// </summary>
			public static string DocumentNotInGeneratingState { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The multi-document is not being generated."); } }
			public static string GenerateError { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Error generating the multi-document: {0}"); } }
			public static string InvalidC1MDXFormat { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid C1MDX file format."); } }
			public static string UnknownDocument { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Unknown document type: {0}."); } }
		}

		public static class C1PageSettings
		{
			public static class Errors
			{
				/// <summary>
				/// InvalidPaperKind and InvalidSize each echo the rejected value through {0}.
				/// </summary>
				public static string InvalidPaperKind { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid paper kind: {0}."); } }
				public static string InvalidSize { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid size: {0}."); } }
				/// <summary>
				/// The text shows {1} before {0}. With arguments ("Width", "50%") it reads "The
				/// value 50% of Width must be in absolute units...". Translations may move the
				/// indices but must keep {0} as the name and {1} as the value.
				/// </summary>
				public static string InvalidUnits { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The value {1} of {0} must be in absolute units when the page settings have no document."); } }
			}
		}

		public static class DataHandlerBase
		{
			public static class Errors
			{
				/// <summary>
				/// Both this message and the three that follow take one placeholder, which is the
				/// expression that failed.
				/// </summary>
				public static string FilterExpressionReturnsNotBool { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The filter expression does not return a boolean value: {0}"); } }
				public static string InvalidFilterExpression { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid filter expression: {0}"); } }
				public static string InvalidGroupingExpression { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid grouping expression: {0}"); } }
				public static string InvalidSortingExpression { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid sorting expression: {0}"); } }
			}
		}

		public static class DataHandlerDataSet
		{
			public static class Errors
			{
				/// <summary>
				/// There are two placeholders, the query and then the error text. For example,
				/// ("SELECT 1", "timeout") yields: Error filling the data table with the query
				/// "SELECT 1": timeout.
				/// </summary>
				public static string FillDataTable { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Error filling the data table with the query \"{0}\": {1}"); } }
			}
		}

		public static class DataHandlerDataSetBase
		{
			public static class Errors
			{
				/// <summary>
				/// {0} is the field and {1} the error detail, written in that order.
				/// </summary>
				public static string InvalidExpression { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid expression of field {0}: {1}"); } }
			}
		}

		public static class DataHandlerDataSetSimple
		{
			public static class Errors
			{
				/// <summary>
				/// This text has no placeholders and can be used as is.
				/// </summary>
				public static string DataSourceNotDefined { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The data source is not defined."); } }
			}
		}

		public static class DataSource
		{
			public static class Errors
			{
				/// <summary>
				/// The connection is quoted and comes first, then the reason after the colon.
				/// </summary>
				public static string OpenConnection { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Cannot open the connection \"{0}\": {1}"); } }
			}
		}

		public static class DictionaryIcon
		{
			public static class Errors
			{
				/// <summary>
				/// This text matches DictionaryImage.Errors.UnsupportedSourceType except for the
				/// word "icon". The two live on different accessors, so they are looked up and
				/// translated independently.
				/// </summary>
				public static string UnsupportedSourceType { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Unsupported icon source type."); } }
			}
		}

		public static class DictionaryImage
		{
			public static class Errors
			{
				public static string UnsupportedSourceType { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Unsupported image source type."); } }
			}
		}

		public static class DictionaryItem
		{
			public static class Errors
			{
				/// <summary>
				/// Null and empty names share this one text, so the message does not say which of
				/// the two occurred.
				/// </summary>
				public static string NameCantBeNullOrEmpty { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The name of a dictionary item cannot be null or empty."); } }
			}
		}

		public static class DocumentBody
		{
			public static class Errors
			{
				/// <summary>
				/// {0} receives the stacking mode in effect when the request was refused.
				/// </summary>
				public static string NewInlineLineCanBeUsedOnlyInInlineFlow { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "A new inline line can be started only in the inline flow (current stacking: {0})."); } }
				/// <summary>
				/// The same English text appears as TelviLor.Errors.RenderBlock. Because the
				/// accessors are declared on different nested classes, changing the default here
				/// leaves the other message unchanged.
				/// </summary>
				public static string RenderBlock { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Block objects can be rendered only between StartDoc and EndDoc."); } }
				/// <summary>
				/// This one likewise duplicates TelviLor.Errors.RenderDirect and has its own
				/// accessor.
				/// </summary>
				public static string RenderDirect { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Objects can be rendered directly only between StartDoc and EndDoc."); } }
				/// <summary>
				/// This text has no placeholders.
				/// </summary>
				public static string RenderObjectAlreadyResolved { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The render object has already been rendered."); } }
			}
		}

		public static class DocumentLocation
		{
			/// <summary>
			/// This is a label, not an error. For example, 3 gives "Page 3".
			/// </summary>
			public static string Page { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Page {0}"); } }
		}

		public static class DocumentTitle
		{
			public static class Errors
			{
				/// <summary>
				/// This text has no placeholders.
				/// </summary>
				public static string DoLayoutChange { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The layout cannot be changed in the document title."); } }
			}
		}

		public static class EmbeddedFontCollection
		{
			public static class Errors
			{
				/// <summary>
				/// There are four placeholders, in the order name, charset, bold, italic. For
				/// example, ("Arial", 0, true, false) formats as "...name Arial, charset 0, bold
				/// True, italic False." because string.Format writes booleans as True and False.
				/// </summary>
				public static string FontAlreadyExists { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The font already exists: name {0}, charset {1}, bold {2}, italic {3}."); } }
			}
		}

		public static class Export
		{
			/// <summary>
			/// These format names take no arguments and are meant to be shown as they are, or
			/// inserted into SaveAsFmt below.
			/// </summary>
			public static string BmpFormatName { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "BMP image"); } }
			public static string C1dFormatName { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "C1D document"); } }
			public static string C1dbFormatName { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "C1DB document"); } }
			public static string C1dxFormatName { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "C1DX document"); } }
			public static string C1mdxFormatName { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "C1MDX multi-document"); } }
			public static string DocxFormatName { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Microsoft Word (DOCX)"); } }
			public static string EmfFormatName { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Enhanced metafile (EMF)"); } }
			/// <summary>
			/// This error text has no placeholders, unlike the names around it.
			/// </summary>
			public static string ErrorUnknownDocType { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Unknown document type."); } }
			public static string ErrorUnsupportedImageFormat { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Unsupported image format."); } }
			public static string GifFormatName { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "GIF image"); } }
			public static string HtmlFormatName { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "HTML"); } }
			public static string JpegFormatName { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "JPEG image"); } }
			public static string PdfFormatName { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Adobe PDF"); } }
			public static string PngFormatName { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "PNG image"); } }
			public static string RtfFormatName { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Rich Text Format (RTF)"); } }
			/// <summary>
			/// This one combines with a format name from this group. For example,
			/// string.Format(Strings.Export.SaveAsFmt, Strings.Export.PdfFormatName) gives "Save as
			/// Adobe PDF", and both parts are looked up separately.
			/// </summary>
			public static string SaveAsFmt { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Save as {0}"); } }
			public static string TiffFormatName { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "TIFF image"); } }
			public static string XlsFormatName { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Microsoft Excel 97 (XLS)"); } }
			public static string XlsxFormatName { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Microsoft Excel (XLSX)"); } }
			public static string XpsFormatName { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "XPS document"); } }
		}

		public static class ImageExporter
		{
			public static class Errors
			{
				/// <summary>
				/// This text has no placeholders.
				/// </summary>
				public static string OnlyOnePageCanBeExportedInStream { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Only one page can be exported to a stream."); } }
				public static string UnknownImageFormat { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Unknown image format."); } }
			}
		}

		public static class LengthBase
		{
			public static class Errors
			{
				/// <summary>
				/// This is the message for an empty input string. The other messages here quote the
				/// string they reject.
				/// </summary>
				public static string EmptyString { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The string is empty."); } }
				public static string ParseLengthAbsInvalidString { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid absolute length: \"{0}\"."); } }
				/// <summary>
				/// {0} is the whole length text and {1} its units. For example, ("5xx", "xx")
				/// gives: Unsupported units in the length "5xx": xx.
				/// </summary>
				public static string ParseLengthAbsUnsupportedUnits { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Unsupported units in the length \"{0}\": {1}."); } }
				/// <summary>
				/// {0} is the quoted expression and {1} the detail appended after the colon.
				/// </summary>
				public static string ParseLengthExpInvalidString { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid length expression \"{0}\": {1}"); } }
				public static string ParseLengthRefInvalidString { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid length reference: \"{0}\"."); } }
			}
		}

		public static class LengthExpCompiler
		{
			public static class Errors
			{
				/// <summary>
				/// {0} is the function and {1} the number of parameters it received.
				/// </summary>
				public static string ErrorInFunction { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Error in function {0} with {1} parameter(s)."); } }
				public static string InvalidBrackets { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Brackets do not match."); } }
				public static string InvalidExpression { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid expression."); } }
				public static string InvalidIdent { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid identifier: {0}."); } }
				public static string InvalidLength { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid length: {0}."); } }
				/// <summary>
				/// There are three placeholders: the operation, the operand count found, and the
				/// count expected. For example, ("+", 1, 2) gives "Operation + has 1 operand(s), 2
				/// expected."
				/// </summary>
				public static string InvalidNumberOfOperationOperands { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Operation {0} has {1} operand(s), {2} expected."); } }
				/// <summary>
				/// There are five placeholders: {0} is the operation, followed by two operands,
				/// each written as "{n} ({n+1})". A translation needs all five indices kept in
				/// their pairs.
				/// </summary>
				public static string InvalidOperationOperandType { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid operand types of operation {0}: {1} ({2}) and {3} ({4})."); } }
				/// <summary>
				/// This is the one-operand form of the message above, so it has three placeholders.
				/// </summary>
				public static string InvalidUnaryOperationOperandType { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid operand type of unary operation {0}: {1} ({2})."); } }
				/// <summary>
				/// {0} is a position in the expression text, not a line number.
				/// </summary>
				public static string ParameterWithoutFunction { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Parameter delimiter outside of a function at position {0}."); } }
				/// <summary>
				/// This text and the three below it put the unknown token in {0} and its position
				/// in {1}.
				/// </summary>
				public static string UnknownFunction { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Unknown function {0} at position {1}."); } }
				public static string UnknownObjectInExpression { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Unknown object in the expression: {0}."); } }
				public static string UnknownOperation { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Unknown operation {0} at position {1}."); } }
				public static string UnknownUnaryOperation { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Unknown unary operation {0} at position {1}."); } }
			}
		}

		public static class LineDef
		{
			public static class Errors
			{
				/// <summary>
				/// {0} receives the offending width.
				/// </summary>
				public static string WidthNotAbs { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The line width must be in absolute units: {0}."); } }
			}
		}

		public static class NamedCollection
		{
			public static class Errors
			{
				/// <summary>
				/// {0} is the duplicate name, written between quotes.
				/// </summary>
				public static string NameAlreadyExists { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "An item named \"{0}\" already exists."); } }
			}
		}

		public static class NativeSerializer
		{
			/// <summary>
			/// {0} receives the type of the object that could not be written.
			/// </summary>
			public static string CannotSerializeObject { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Cannot serialize an object of type {0}."); } }
			public static string InvalidStreamFormat { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid stream format."); } }
		}

		public static class OutputRange
		{
			/// <summary>
			/// These two labels take no placeholders.
			/// </summary>
			public static string AllPages { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "All pages"); } }
			public static string NoPages { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "No pages"); } }
		}

		public static class OutputRangeForm
		{
			/// <summary>
			/// These form messages have no placeholders. One covers a list of pages and the other a
			/// range.
			/// </summary>
			public static string InvalidPagesList { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid list of pages."); } }
			public static string InvalidPagesRange { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid range of pages."); } }
		}

		public static class OwnedCollection
		{
			public static class Errors
			{
				/// <summary>
				/// {0} is the type that was given and {1} the type expected, in that order.
				/// </summary>
				public static string InvalidItemType { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid item type {0}: {1} expected."); } }
				/// <summary>
				/// This covers inserting an item that is already in another collection.
				/// </summary>
				public static string ItemAlreadyHasOwner { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The item already belongs to another collection."); } }
				/// <summary>
				/// This text has no placeholders.
				/// </summary>
				public static string ItemIsNotCloneable { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The item cannot be cloned."); } }
			}
		}

		public static class Page
		{
			public static class Errors
			{
				/// <summary>
				/// This text has no placeholders.
				/// </summary>
				public static string PageIsNotResolved { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The page is not resolved."); } }
			}
		}

		public static class PageArea
		{
			public static class Errors
			{
				/// <summary>
				/// This one is worded as a notice rather than a failure. {0} is the spacing given
				/// and {1} the spacing used in its place.
				/// </summary>
				public static string ColumnSpacingNotAbs { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The column spacing {0} is not in absolute units; {1} is used."); } }
				public static string ColumnWidth { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid column width: {0}."); } }
			}
		}

		public static class PageColumnDef
		{
			public static class Errors
			{
				/// <summary>
				/// These two messages have no placeholders. They do not echo the rejected value,
				/// unlike PageArea.Errors.ColumnWidth.
				/// </summary>
				public static string InvalidSpacing { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid column spacing."); } }
				public static string InvalidWidth { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid column width."); } }
			}
		}

		public static class PageLayout
		{
			public static class Errors
			{
				/// <summary>
				/// This text has no placeholders.
				/// </summary>
				public static string ObjectAlreadyAddedToDocument { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The object has already been added to the document."); } }
			}
		}

		public static class PdfOptionsForm
		{
			/// <summary>
			/// The two mismatch messages have no placeholders.
			/// </summary>
			public static string ErrorOwnerPwdMismatch { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The owner passwords do not match."); } }
			public static string ErrorUserPwdMismatch { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The user passwords do not match."); } }
			/// <summary>
			/// This is a yes/no question ending in "Continue?", so the caller needs a dialog that
			/// offers both answers.
			/// </summary>
			public static string RestrictionsWarning { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The restrictions take effect only if an owner password is set. Continue?"); } }
		}

		public static class Query
		{
			public static class Errors
			{
				/// <summary>
				/// {0} is the table and {1} the file, both written between quotes.
				/// </summary>
				public static string DataTableNotExistsInXmlFile { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The data table \"{0}\" does not exist in the XML file \"{1}\"."); } }
				public static string GetFields { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Cannot get the fields: {0}"); } }
				/// <summary>
				/// {0} is the quoted file and {1} the error detail.
				/// </summary>
				public static string LoadXmlFile { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Cannot load the XML file \"{0}\": {1}"); } }
			}
		}

		public static class RenderArea
		{
			public static class Errors
			{
				/// <summary>
				/// These area messages have no placeholders.
				/// </summary>
				public static string CantResolveAutoDimension { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Cannot resolve the auto dimension of the area."); } }
				public static string OnlyChildCanBeHeader { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Only a child object can be a header."); } }
			}
		}

		public static class RenderC1Printable
		{
			public static class Errors
			{
				/// <summary>
				/// This text has no placeholders.
				/// </summary>
				public static string NoIC1Printable { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The object does not implement IC1Printable."); } }
			}
		}

		public static class RenderFragment
		{
			public static class Errors
			{
				/// <summary>
				/// {0} names the coordinate or size that was asked for.
				/// </summary>
				public static string ChildCoordOrSizeRequested { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The coordinate or size {0} of a child is requested."); } }
				/// <summary>
				/// Every message below except the first starts with "{0} = {1}:", meaning the
				/// property and its expression. For example, ("Left", "prev.right") gives "Left =
				/// prev.right: the column number is invalid."
				/// </summary>
				public static string ColumnNoIsInvalid { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "{0} = {1}: the column number is invalid."); } }
				public static string CurrentColumnIsNull { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "{0} = {1}: there is no current column."); } }
				/// <summary>
				/// The wording differs from RenderShapeFragment.Errors.CyclicReference, which has
				/// no placeholders.
				/// </summary>
				public static string CyclicReference { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "{0} = {1}: cyclic reference."); } }
				/// <summary>
				/// There are four placeholders: the shared prefix, then the dimension in {2} and
				/// the object in {3}.
				/// </summary>
				public static string DimensionCantBeReferenced { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "{0} = {1}: the dimension {2} of {3} cannot be referenced."); } }
				/// <summary>
				/// {2} carries the detail after the shared prefix.
				/// </summary>
				public static string InvalidExpression { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "{0} = {1}: invalid expression: {2}"); } }
				public static string InvalidReference { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "{0} = {1}: invalid reference."); } }
				/// <summary>
				/// {2} is the quoted name that was looked up.
				/// </summary>
				public static string NameNotFound { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "{0} = {1}: the object named \"{2}\" is not found."); } }
				public static string PageIndexIsInvalid { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "{0} = {1}: the page index is invalid."); } }
				public static string PageNoIsInvalid { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "{0} = {1}: the page number is invalid."); } }
			}
		}

		public static class RenderInputBase
		{
			public static class Errors
			{
				/// <summary>
				/// This text has no placeholders.
				/// </summary>
				public static string SplittingNotSupported { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Input objects cannot be split."); } }
			}
		}

		public static class RenderObject
		{
			public static class Errors
			{
				/// <summary>
				/// This text has no placeholders.
				/// </summary>
				public static string DataBindingInCell { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Data binding of an object in a table cell is not supported."); } }
				/// <summary>
				/// This text has no placeholders.
				/// </summary>
				public static string InvalidBarCodeNone { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The barcode type cannot be None."); } }
			}
		}

		public static class RenderRichText
		{
			public static class Errors
			{
				/// <summary>
				/// This text has no placeholders.
				/// </summary>
				public static string AutoWidthIsNotSupported { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Auto width is not supported for rich text."); } }
			}
		}

		public static class RenderShapeBase
		{
			public static class Errors
			{
				/// <summary>
				/// This text has no placeholders.
				/// </summary>
				public static string InvalidTypeOfCoord { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid type of coordinate."); } }
			}
		}

		public static class RenderShapeFragment
		{
			public static class Errors
			{
				/// <summary>
				/// This text has no placeholders.
				/// </summary>
				public static string CyclicReference { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Cyclic reference in the shape coordinates."); } }
			}
		}

		public static class RenderToc
		{
			public static class Errors
			{
				/// <summary>
				/// {0} receives the rejected spacing.
				/// </summary>
				public static string InvalidLineSpacing { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid line spacing: {0}."); } }
			}
		}

		public static class RenderTocItem
		{
			public static class Errors
			{
				/// <summary>
				/// {0} receives the rejected parent.
				/// </summary>
				public static string InvalidParent { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid parent: {0}."); } }
			}
		}

		public static class ResolvedInfo
		{
			public static class Errors
			{
				/// <summary>
				/// {0} names the dimension in this message and in UnsupportedDimension below.
				/// </summary>
				public static string DimensionNotResolved { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The dimension {0} is not resolved."); } }
				public static string LeftTopPageAreaNotResolved { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The left top page area is not resolved."); } }
				public static string RightBottomPageAreaNotResolved { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The right bottom page area is not resolved."); } }
				public static string UnsupportedDimension { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Unsupported dimension: {0}."); } }
			}
		}

		public static class Script
		{
			public static class Errors
			{
				/// <summary>
				/// This text has no placeholders.
				/// </summary>
				public static string CanNotCreateScriptObject { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Cannot create the script object."); } }
				/// <summary>
				/// {0} is the quoted expression and {1} the detail.
				/// </summary>
				public static string InvalidExpression2 { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid expression \"{0}\": {1}"); } }
			}
		}

		public static class Serializer
		{
			public static class Errors
			{
				/// <summary>
				/// {0} is the quoted alias and {1} whatever already holds it.
				/// </summary>
				public static string AliasAlreadyUsed { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The alias \"{0}\" is already used by {1}."); } }
				public static string AttributeCantBeSerializedInDifferentPart { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The attribute {0} of {1} cannot be serialized in a different part."); } }
				/// <summary>
				/// This text, like several Serializer errors, ends with a placeholder after the
				/// sentence, so the caller appends further text there.
				/// </summary>
				public static string CantCreateElementItsTypeUnknown { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Cannot create the element {0}, its type is unknown. {1}"); } }
				public static string Constructor { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The type has no default constructor."); } }
				/// <summary>
				/// There are three placeholders: the property, the owner, and trailing text.
				/// </summary>
				public static string ContentProperty { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid content property {0} of {1}. {2}"); } }
				public static string DeserializeAttributeGetTypeConverter { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "No type converter for the attribute {0} of type {1}. {2}"); } }
				/// <summary>
				/// There are five placeholders: attribute, quoted value, target type, and two
				/// trailing slots. Callers must pass all five, or string.Format throws.
				/// </summary>
				public static string DeserializeAttributeInvokeTypeConverter { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Cannot convert the attribute {0} = \"{1}\" to type {2}. {3} {4}"); } }
				public static string DeserializeElementTextGetTypeConverter { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "No type converter for the text of element {0} of type {1}. {2}"); } }
				/// <summary>
				/// Here the text shows {1} before {0}. {0} is the element and {1} the quoted text,
				/// so the arguments come in a different order from the reading order.
				/// </summary>
				public static string DeserializeElementTextInvokeTypeConverter { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Cannot convert the text \"{1}\" of element {0} to type {2}. {3} {4}"); } }
				public static string DeserializeError { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Deserialization error: {0}"); } }
				/// <summary>
				/// {1} appears before {0} in this text too. With ("a", 7), it reads: The id 7 of
				/// alias "a" is already used.
				/// </summary>
				public static string IdAlreadyUsed { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The id {1} of alias \"{0}\" is already used."); } }
				public static string InadmissibleAttribute { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The attribute {0} is not allowed on the member {1} of {2}."); } }
				public static string InvalidContent { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid content. {0}"); } }
				/// <summary>
				/// The quoted value is {1}, and {0} is the trailing text.
				/// </summary>
				public static string InvalidTypeAttribute { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid type attribute \"{1}\". {0}"); } }
				/// <summary>
				/// There are three placeholders: two describing the object, then the existing id.
				/// </summary>
				public static string ObjectAlreadyAddedToReferences { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The object {0} ({1}) has already been added to the references with id {2}."); } }
				public static string PackageCanContainsOnlyOneRelationship { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The package can contain only one relationship."); } }
				public static string PackageRelationshipsNotFound { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The package relationships part \"{0}\" is not found."); } }
				/// <summary>
				/// {0} receives where the invalid reference was found.
				/// </summary>
				public static string ParentReference { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid parent reference in {0}."); } }
				public static string PartForRelationshipsNotFound { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The part \"{0}\" for the relationships \"{1}\" is not found."); } }
				/// <summary>
				/// This message and the three below it take the member in {0} and the type in {1}.
				/// </summary>
				public static string ReferenceAttributes { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The reference member {0} of {1} cannot be serialized as an attribute."); } }
				public static string ReferenceDest { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid reference destination {0} of {1}."); } }
				public static string ReferenceInArray { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The reference member {0} of {1} cannot be in an array."); } }
				public static string ReferenceValueType { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The reference member {0} of {1} cannot be of a value type."); } }
				/// <summary>
				/// {0} is the quoted part and {1} the reason.
				/// </summary>
				public static string RelationshipCantBeResolved { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The relationship in \"{0}\" cannot be resolved: {1}."); } }
				/// <summary>
				/// These relationship messages each take only the quoted part in {0}.
				/// </summary>
				public static string RelationshipHasInvalidId { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "A relationship in \"{0}\" has an invalid id."); } }
				public static string RelationshipWithoutId { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "A relationship in \"{0}\" has no id."); } }
				public static string RelationshipWithoutTarget { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "A relationship in \"{0}\" has no target."); } }
				/// <summary>
				/// {0} is the reference, {1} the property, and {2} the object. ResolveReference2
				/// below is the list form with two placeholders.
				/// </summary>
				public static string ResolveReference { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Cannot resolve the reference {0} of the property {1} of {2}."); } }
				public static string ResolveReference2 { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Cannot resolve the reference {0} in the list {1}."); } }
				public static string SerializeError { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Serialization error: {0}"); } }
				/// <summary>
				/// {1} is the type and {0} the alias, again reversed in reading order.
				/// </summary>
				public static string TypeAlreadyAliased { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The type {1} already has an alias other than \"{0}\"."); } }
				/// <summary>
				/// The unresolved type name is {1}, and {0} is the trailing text.
				/// </summary>
				public static string TypeAttributeResolving { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Cannot resolve the type \"{1}\". {0}"); } }
				public static string TypeNameForAttribute { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "A type name is not allowed for the attribute member {0} of {1}."); } }
				/// <summary>
				/// This message and UnknownElement share the same shape: the name, the owner, and
				/// trailing text.
				/// </summary>
				public static string UnknownAttribute { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Unknown attribute {0} of {1}. {2}"); } }
				public static string UnknownElement { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Unknown element {0} of {1}. {2}"); } }
				public static string XmlPositionMask { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "(line {0}, position {1}, node \"{2}\")"); } }
			}

			/// <summary>
			/// These texts are for progress logging rather than errors. Most end with the object
			/// description in their last placeholder.
			/// </summary>
			public static class Log
			{
				public static string DeserializingArrayItem { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Deserializing array item {0}: {1}"); } }
				/// <summary>
				/// There are three placeholders: the index, a parenthesized part, and then the
				/// description.
				/// </summary>
				public static string DeserializingCollectionItem { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Deserializing collection item {0} ({1}): {2}"); } }
				public static string DeserializingObject { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Deserializing element {0}: {1}"); } }
				public static string DeserializingProcessAttribute { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Deserializing attribute {0}: {1}"); } }
				public static string DeserializingProperty { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Deserializing property {0} ({1}): {2}"); } }
				/// <summary>
				/// The three ObjTextMask texts are alternative descriptions of an object: one for
				/// null, one with only the type, and one in the form "{0} ({1})".
				/// </summary>
				public static string ObjTextMask1 { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "null"); } }
				public static string ObjTextMask2 { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "object of type {0}"); } }
				/// <summary>
				/// For example, ("name", "Type") gives "name (Type)".
				/// </summary>
				public static string ObjTextMask3 { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "{0} ({1})"); } }
				public static string SerializingAttribute { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Serializing attribute {0}"); } }
				public static string SerializingCollectionItem { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Serializing collection item {0}"); } }
				public static string SerializingElement { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Serializing element {0}"); } }
				/// <summary>
				/// This text has no placeholders.
				/// </summary>
				public static string SerializingNullObject { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Serializing null object"); } }
				/// <summary>
				/// {0} comes first and {1} follows in parentheses.
				/// </summary>
				public static string SerializingObject { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Serializing object {0} ({1})"); } }
			}
		}

		public static class Style
		{
			public static class Errors
			{
				/// <summary>
				/// The four "NotAbs" messages in this group share one form, with the offending
				/// value in {0}.
				/// </summary>
				public static string CharSpacingNotAbs { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The character spacing must be in absolute units: {0}."); } }
				public static string DistanceNotAbs { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The distance must be in absolute units: {0}."); } }
				/// <summary>
				/// There are four placeholders: the value and its type, then the property and its
				/// type.
				/// </summary>
				public static string InvalidExprValue { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The value {0} of type {1} is invalid for the property {2} of type {3}."); } }
				public static string OffsetNotAbs { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The offset must be in absolute units: {0}."); } }
				public static string RadiusNotAbs { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The radius must be in absolute units: {0}."); } }
				/// <summary>
				/// The text states a range of 0 to 100. This class only reports the range; the
				/// check itself is done by whoever raises the message.
				/// </summary>
				public static string Transparency { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid transparency: {0}. It must be from 0 to 100."); } }
			}
		}

		public static class StyleCollection
		{
			public static class Errors
			{
				/// <summary>
				/// This text has no placeholders.
				/// </summary>
				public static string NoOwner { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The style collection has no owner."); } }
			}
		}

		public static class TabPosition
		{
			public static class Errors
			{
				/// <summary>
				/// This text has no placeholders.
				/// </summary>
				public static string AutoPosition { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "A tab position cannot be auto."); } }
			}
		}

		public static class TableCell
		{
			public static class Errors
			{
				/// <summary>
				/// The column and row span messages each echo the rejected span through {0}.
				/// </summary>
				public static string SpanCols { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid column span: {0}."); } }
				public static string SpanRows { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid row span: {0}."); } }
			}
		}

		public static class TableVectorGroup
		{
			public static class Errors
			{
				/// <summary>
				/// These four messages differ only in which header or footer is repeated, and none
				/// has a placeholder.
				/// </summary>
				public static string ColumnFooterDefinedAlready { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The column footer is already defined."); } }
				public static string ColumnHeaderDefinedAlready { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The column header is already defined."); } }
				public static string PageFooterDefinedAlready { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The page footer is already defined."); } }
				public static string PageHeaderDefinedAlready { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The page header is already defined."); } }
			}
		}

		public static class Tag
		{
			public static class Errors
			{
				/// <summary>
				/// This text has no placeholders.
				/// </summary>
				public static string Name { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The tag name cannot be empty."); } }
			}
		}

		public static class TagInputParams
		{
			/// <summary>
			/// There are three placeholders: the name, the lower bound, and the upper bound. For
			/// example, ("Count", 1, 10) gives "The value of Count must be from 1 to 10."
			/// </summary>
			public static string InvalidValueRange { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The value of {0} must be from {1} to {2}."); } }
		}

		public static class TagListInputParams
		{
			/// <summary>
			/// {0} names the input that still needs a value.
			/// </summary>
			public static string ValueNotSelected { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Select a value of {0}."); } }
		}

		public static class TagSys
		{
			public static class Errors
			{
				/// <summary>
				/// This message and ValueCantBeChanged both take the tag in {0}.
				/// </summary>
				public static string NameCantBeChanged { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The name of the system tag {0} cannot be changed."); } }
				public static string ValueCantBeChanged { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The value of the system tag {0} cannot be changed."); } }
			}
		}

		/// <summary>
		/// Inside Strings, an unqualified TelviLor means this nested class. The two warnings below
		/// sit directly on it, and the errors are one level deeper.
		/// </summary>
		public static class TelviLor
		{
			/// <summary>
			/// This is a notice, not a failure; it says that the screen is used instead.
			/// </summary>
			public static string NoPrintersWarning { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "No printers are installed. The screen is used to measure the document."); } }
			/// <summary>
			/// This text has no placeholders.
			/// </summary>
			public static string UnlicensedWarning { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "This document was made with an unlicensed copy of the library."); } }

			public static class Errors
			{
				/// <summary>
				/// {0} is the quoted target for which no provider was found.
				/// </summary>
				public static string CantDetermineExportProvider { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Cannot find an export provider for \"{0}\"."); } }
				public static string CantReflow { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The document cannot be reflowed."); } }
				public static string CreationPropertyCanNotBeChanged { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "This property cannot be changed while the document is busy."); } }
				public static string DefaultCantBeDefaultUnit { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Document cannot be the default unit."); } }
				/// <summary>
				/// This is the short form. DeserializeError2 adds two placeholders for the file
				/// format version and the assembly version.
				/// </summary>
				public static string DeserializeError1 { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Error loading the document: {0}"); } }
				/// <summary>
				/// There are three placeholders: the error, the file format version, and the
				/// assembly version, in that order.
				/// </summary>
				public static string DeserializeError2 { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Error loading the document: {0} (file format version {1}, assembly version {2})."); } }
				public static string DocumentHasNoPages { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The document has no pages."); } }
				public static string DocumentNotInGeneratingState { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The document is not being generated."); } }
				public static string GenerationAlreadyStarted { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The document generation has already started."); } }
				public static string GenerationIsNotStarted { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The document generation has not started."); } }
				/// <summary>
				/// The three invalid-format messages have no placeholders and differ only in the
				/// format name.
				/// </summary>
				public static string InvalidC1DBFormat { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid C1DB file format."); } }
				public static string InvalidC1DFormat { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid C1D file format."); } }
				public static string InvalidC1DXFormat { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid C1DX file format."); } }
				public static string NoFont { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The font cannot be null."); } }
				public static string NonReflowableDocsNotAllowed { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Non-reflowable documents are not allowed."); } }
				/// <summary>
				/// The printer message above and this one each take the quoted printer name in {0}.
				/// </summary>
				public static string PrinterCantBeUsedAsMeasurementDevice { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The printer \"{0}\" cannot be used as the measurement device."); } }
				public static string PrinterIsInvalid { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The printer \"{0}\" is invalid."); } }
				public static string RenderBlock { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Block objects can be rendered only between StartDoc and EndDoc."); } }
				/// <summary>
				/// RenderBlockGraphicsBegin and RenderDirectGraphicsBegin are written literally in
				/// their texts, not filled through a placeholder.
				/// </summary>
				public static string RenderBlockGraphicsBegin { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "RenderBlockGraphicsBegin has already been called."); } }
				public static string RenderDirect { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Objects can be rendered directly only between StartDoc and EndDoc."); } }
				public static string RenderDirectGraphicsBegin { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "RenderDirectGraphicsBegin has already been called."); } }
				public static string RenderDirectLine { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The coordinates of a directly rendered line must be absolute."); } }
				public static string RenderDirectPolygon { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The points of a directly rendered polygon must be absolute."); } }
				public static string ResolvedUnitTypeCanNotBeChanged { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The resolved unit type cannot be changed."); } }
				/// <summary>
				/// There are three placeholders. With (5, "x", "y"), it reads "Error 5: x (y)".
				/// </summary>
				public static string SetErrorException { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Error {0}: {1} ({2})"); } }
				public static string StartEndDocMode { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "This method can be used only between StartDoc and EndDoc."); } }
				public static string TagCannotBeEdited { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The tag {0} cannot be edited."); } }
				/// <summary>
				/// This message and TagPrefixString have no placeholders. Both cover null as well
				/// as empty input.
				/// </summary>
				public static string TagEscapeString { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The tag escape string cannot be null or empty."); } }
				public static string TagPrefixString { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The tag parenthesis string cannot be null or empty."); } }
			}
		}

		public static class Unit
		{
			public static class Errors
			{
				/// <summary>
				/// Both messages about building a unit are for values that cannot become one. The
				/// second names the type in {0}.
				/// </summary>
				public static string CantBuildUnitFromNull { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Cannot build a unit from null."); } }
				public static string CantBuildUnitFromType { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Cannot build a unit from the type {0}."); } }
				public static string CantConvertFromPixels { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Cannot convert from pixels."); } }
				public static string CantConvertToPixels { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Cannot convert to pixels."); } }
				public static string UnitIsNotAbs { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The unit is not absolute."); } }
				/// <summary>
				/// {0} receives the value that is not a number.
				/// </summary>
				public static string ValueIsNotNumber { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The value {0} is not a number."); } }
			}
		}

		public static class Utils
		{
			public static class Errors
			{
				/// <summary>
				/// These two conversion messages mirror each other. Each echoes the unit it could
				/// not map.
				/// </summary>
				public static string GraphicsUnitToUnitTypeEnum { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Cannot convert the graphics unit {0}."); } }
				public static string UnitTypeEnumToGraphicsUnit { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Cannot convert the unit {0} to a graphics unit."); } }
				public static string UnsupportedUnits { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Unsupported units: {0}."); } }
			}
		}

		public static class XmlImporterBase
		{
			/// <summary>
			/// {0} is the quoted document and {1} the error detail.
			/// </summary>
			public static string CantLoadXmlDocument { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Cannot load the XML document \"{0}\": {1}"); } }
		}
	}
}
