/*
 * Holds the state of a printable, previewable document component: its format version, option bits,
 * default values, serializer aliases, property ids and the per-instance fields for body, layout,
 * pages, styles, fonts, scripts and events. The static constructor runs once per application
 * domain, before any instance exists. It compares the compiled version constant with the loaded
 * assembly's version and then builds the shared format version object. Each instance constructor
 * delegates all field setup to InitDocument. Static measurement settings are shared by every
 * document, while the creation-device fields belong to one instance.
 */
namespace C1.FenleVel
{
	#region ** global using
	using C1.FenleVel.Scripting;
	using C1.FenleVel.NativeSerialization;
	using C1.FenleVel.Serialization;
	using C1.FenleVel.Localization;
	using C1.FenleVel.DataBinding;

	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Imaging;
	using System.Collections;
	using System.Collections.Generic;
	using System.Xml.Serialization;
	using System.Resources;
	using System.Reflection;
	using C1.Util;
	using C1.Win;
	using System.Windows.Forms;
	using Resources = System.Resources.ResourceManager;
	using DashStyle = System.Drawing.Drawing2D.DashStyle;


	using C1.FenleVel.NativeSerialization;
	using C1.FenleVel.Serialization;

	#endregion

	#region TelviLor

	/// <include file='Doc/TelviLor.xml' path='doc/members/member[@name="T:TelviLor"]/*'/>
	[
	ToolboxBitmap(typeof(C1.FenleVel.TelviLor), "TelviLor.png"),
	C1Description("TelviLor", "VelteNor Document. Represents a document that can be previewed, printed or exported to an external format."),
	Designer("C1.Win.Design.C1ComponentDesigner, C1.Win.Design.6, Version=6.0.20213.530")
	]
	[C1OpenXmlSerialization("/document/document.xml")]	
	public partial class TelviLor : Component, IStyleOwner, ICollectionOwner, IDocumentLocation, IC1FormatVersionProvider, IC1NativeSerializable, IC1SerializableObject, IScriptContext, IC1Document, ISupportInitialize
	{
		#region ** assembly version

		/// <summary>
		/// Internal constant string of three question marks, visible across the assembly.
		/// </summary>
		internal const string c_SubstituteValueString = "???";
		
		/// <summary>
		/// Combined with c_AssemblyVersion in the static constructor to build s_FormatVersion. It
		/// holds the same numbers as s_C1ReportReflowableDocumentFormatVersion, but as text rather
		/// than a Version.
		/// </summary>
		internal const string c_DocumentVersion = "2.7";

		/// <include file='Doc/TelviLor.xml' path='doc/members/member[@name="M:AssemblyVersion"]/*'/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public const string c_AssemblyVersion = "6.0.20213.530";

		/// <summary>
		/// Assigned once in the static constructor and never per instance, so every document in the
		/// application domain shares the same format version object.
		/// </summary>
		private static C1FormatVersion s_FormatVersion;

		#endregion

		#region ** flags

		/// <summary>
		/// Each flag below is a single distinct bit, so several can be held in one int such as
		/// _flags. For example, 0x01 | 0x04 gives 0x05, with throw-on-error and reflowable on and
		/// every other bit off. A bit is tested with (flags &amp; bit) != 0. Any new flag must take
		/// a power of two not already used, or it would alias an existing option.
		/// </summary>
		internal const int c_flgThrowExceptionOnError = 0x01;
		internal const int c_flgAllowNonReflowableDocs = 0x02;
		internal const int c_flgReflowable = 0x04;
		internal const int c_flgDisableUserReflow = 0x10;
		internal const int c_flgClipPage = 0x20;
		internal const int c_flgDoEvetns = 0x40;
		internal const int c_flgUseGdiPlusTextRendering = 0x80;
		internal const int c_flgAddWarningsWhenErrorInScript = 0x100;
		internal const int c_flgShowTagsInputDialog = 0x200;

		#endregion

		#region ** default values

		/// <summary>
		/// Default values gathered as constants, so initialization code and the DefaultValue
		/// attributes below can refer to the same values.
		/// </summary>
		internal const bool c_DefUseGdiPlusTextRendering = false;
		internal const DocumentOriginEnum c_DefOrigin = DocumentOriginEnum.TelviLor;
		/// <summary>
		/// Default delimiter strings for the _tagOpenParen and _tagCloseParent fields.
		/// </summary>
		internal const string c_DefTagOpenParen = "[";
		internal const string c_DefTagCloseParen = "]";
		/// <summary>
		/// The C# literal "\\" is a one-character string holding a single backslash, used as the
		/// default for _tagEscapeString.
		/// </summary>
		internal const string c_DefTagEscapeString = "\\";
		/// <summary>
		/// EmfType.EmfPlusOnly makes System.Drawing metafiles contain only EMF+ records, with no
		/// plain EMF records to fall back on.
		/// </summary>
		internal const EmfType c_DefEmfType = EmfType.EmfPlusOnly;
		/// <summary>
		/// Default for _stacking. Block top-to-bottom is the starting arrangement until a document
		/// sets another.
		/// </summary>
		internal const StackingRulesEnum c_DefStacking = StackingRulesEnum.BlockTopToBottom;
		/// <summary>
		/// Default for _defaultUnit, which differs from the default for _resolvedUnit on the next
		/// line. The two unit fields start out independent.
		/// </summary>
		internal const UnitTypeEnum c_DefDefaultUnit = UnitTypeEnum.Inch;
		internal const UnitTypeEnum c_DefResolvedUnit = UnitTypeEnum.Document;
		/// <summary>
		/// _maxPages is initialized from this constant, so a new document starts with this value
		/// rather than 0.
		/// </summary>
		internal const int c_DefMaxPages = -1;
		internal const FormsKeyActionEnterEnum c_DefFormsKeyActionEnter = FormsKeyActionEnterEnum.None;
		internal const FormsKeyActionTabEnum c_DefFormsKeyActionTab = FormsKeyActionTabEnum.MoveAccrossDocOut;
		internal const FormsStyleEnum c_DefFormsStyle = FormsStyleEnum.Acrobat;
		internal const double c_ProgressStep = .009;

		#endregion

		#region ** serialize classes list

		/// <summary>
		/// Created once when the type initializes and shared by all instances. It names
		/// RenderObject, RenderFragment and C1Page, which are the base render object, its fragment
		/// type and the page type.
		/// </summary>
		private static Type[] s_SerializeProgressTypes = new Type[]{typeof(RenderObject), typeof(RenderFragment), typeof(C1Page)};

		/// <summary>
		/// Pairs each serializable type with a short name and an integer id. Both the ids and the
		/// names are distinct across the table. Entries are not in id order: for example,
		/// EmbeddedFont 124 comes before LayoutChangeNewPage 107. Code that matches ids must
		/// therefore search by value, not by array position. Some names differ from their type
		/// names, such as LineDef as "LD", PageColumnDef as "ColDef" and C1Page as "Page". A new
		/// entry needs both an id and a name not already present.
		/// </summary>
		internal static SerializerBase.Alias[] s_Aliases = {
									new SerializerBase.Alias(typeof(TelviLor), "TelviLor", 1),
									new SerializerBase.Alias(typeof(LineDef), "LD", 2),
									new SerializerBase.Alias(typeof(Style.BoolPropSerializer), "BoolPropSerializer", 3),
									new SerializerBase.Alias(typeof(Style.IntPropSerializer), "IntPropSerializer", 4),
									new SerializerBase.Alias(typeof(Style.FloatPropSerializer), "FloatPropSerializer", 5),
									new SerializerBase.Alias(typeof(Style.LengthBasePropSerializer), "LengthBasePropSerializer", 6),
									new SerializerBase.Alias(typeof(Style.LineDefPropSerializer), "LineDefPropSerializer", 7),
									new SerializerBase.Alias(typeof(Style.ImageAlignHorzEnumPropSerializer), "ImageAlignHorzEnumPropSerializer", 8),
									new SerializerBase.Alias(typeof(Style.ImageAlignVertEnumPropSerializer), "ImageAlignVertEnumPropSerializer", 9),
									new SerializerBase.Alias(typeof(Style.StringPropSerializer), "StringPropSerializer", 10),
									new SerializerBase.Alias(typeof(Style.DictionaryImageLinkPropSerializer), "DictionaryImageLinkPropSerializer", 11),
									new SerializerBase.Alias(typeof(Style.FontPropSerializer), "FontPropSerializer", 12),
									new SerializerBase.Alias(typeof(Style.AlignHorzEnumPropSerializer), "AlignHorzEnumPropSerializer", 13),
									new SerializerBase.Alias(typeof(Style.AlignVertEnumPropSerializer), "AlignVertEnumPropSerializer", 14),
									new SerializerBase.Alias(typeof(Style.TextPositionEnumPropSerializer), "TextPositionEnumPropSerializer", 15),	
									new SerializerBase.Alias(typeof(Style.C1HyperlinkTextAttrsPropSerializer), "C1HyperlinkTextAttrsPropSerializer", 16),	
									new SerializerBase.Alias(typeof(Style.FlowAlignEnumPropSerializer), "FlowAlignEnumPropSerializer", 17),
									new SerializerBase.Alias(typeof(Style.WordWrapModePropSerializer), "WordWrapModePropSerializer", 18),
									new SerializerBase.Alias(typeof(Style.BrushPropSerializer), "BrushPropSerializer", 19),
									new SerializerBase.Alias(typeof(Style.ColorPropSerializer), "ColorPropSerializer", 20),
									new SerializerBase.Alias(typeof(SystemInfo), "SystemInfo", 21),
									new SerializerBase.Alias(typeof(Serialization.StringDictionarySerilizer), "StringDictionarySerilizer", 22),
									new SerializerBase.Alias(typeof(Serialization.StringDictionarySerilizerItem), "StringDictionarySerilizerItem", 23),
									new SerializerBase.Alias(typeof(PageLayout), "PageLayout", 24),
									new SerializerBase.Alias(typeof(C1PageSettings), "PageSettings", 25),
									new SerializerBase.Alias(typeof(PageColumnDef), "ColDef", 26),
									new SerializerBase.Alias(typeof(Style), "Style", 27),
									new SerializerBase.Alias(typeof(Tag), "Tag", 28),
									new SerializerBase.Alias(typeof(UnitPoint), "UnitPoint", 29),
									new SerializerBase.Alias(typeof(TabPosition), "TabPosition", 30),
									new SerializerBase.Alias(typeof(RenderEmpty), "RenderEmpty", 31),
									new SerializerBase.Alias(typeof(RenderImage), "RenderImage", 32),	
									new SerializerBase.Alias(typeof(RenderArea), "RenderArea", 33),	
									new SerializerBase.Alias(typeof(RenderText), "RenderText", 34),
									new SerializerBase.Alias(typeof(RenderParagraph), "RenderParagraph", 35),
									new SerializerBase.Alias(typeof(RenderTable), "RenderTable", 36),
									new SerializerBase.Alias(typeof(RenderRichText), "RenderRichText", 37),
									new SerializerBase.Alias(typeof(RenderLine), "RenderLine", 38),
									new SerializerBase.Alias(typeof(RenderPolygon), "RenderPolygon", 39),
									new SerializerBase.Alias(typeof(RenderRectangle), "RenderRectangle", 40),
									new SerializerBase.Alias(typeof(RenderEllipse), "RenderEllipse", 41),
									new SerializerBase.Alias(typeof(RenderArc), "RenderArc", 42),
									new SerializerBase.Alias(typeof(RenderPie), "RenderPie", 43),
									new SerializerBase.Alias(typeof(RenderRoundRectangle), "RenderRoundRectangle", 44),
									new SerializerBase.Alias(typeof(RenderGraphics), "RenderGraphics", 45),
									new SerializerBase.Alias(typeof(RenderToc), "RenderToc", 46),
									new SerializerBase.Alias(typeof(RenderTocItem), "RenderTocItem", 47),
									new SerializerBase.Alias(typeof(ParagraphText), "ParagraphText", 48),
									new SerializerBase.Alias(typeof(ParagraphImage), "ParagraphImage", 49),
									new SerializerBase.Alias(typeof(RenderInputButton), "RenderInputButton", 50),
									new SerializerBase.Alias(typeof(RenderInputCheckBox), "RenderInputCheckBox", 51),
									new SerializerBase.Alias(typeof(RenderInputRadioButton), "RenderInputRadioButton", 52),
									new SerializerBase.Alias(typeof(RenderInputText), "RenderInputText", 53),
									new SerializerBase.Alias(typeof(RenderInputComboBox), "RenderInputComboBox", 54),
									new SerializerBase.Alias(typeof(RenderInputFragment), "RenderInputFragment", 55),
									new SerializerBase.Alias(typeof(ActionHandlerLink), "ActionHandlerLink", 56),
									new SerializerBase.Alias(typeof(ActionHandlerFileOpen), "ActionHandlerFileOpen", 57),
									new SerializerBase.Alias(typeof(ActionHandlerFileSave), "ActionHandlerFileSave", 58),
									new SerializerBase.Alias(typeof(ActionHandlerHistoryNext), "ActionHandlerHistoryNext", 59),
									new SerializerBase.Alias(typeof(ActionHandlerHistoryPrev), "ActionHandlerHistoryPrev", 60),
									new SerializerBase.Alias(typeof(ActionHandlerPageSetup), "ActionHandlerPageSetup", 61),
									new SerializerBase.Alias(typeof(ActionHandlerPageView), "ActionHandlerPageView", 62),
									new SerializerBase.Alias(typeof(ActionHandlerPrint), "ActionHandlerPrint", 63),
									new SerializerBase.Alias(typeof(ActionHandlerReflow), "ActionHandlerReflow", 64),
									new SerializerBase.Alias(typeof(InputAction), "InputAction", 65),
									new SerializerBase.Alias(typeof(RenderInputComboBoxItem), "RenderInputComboBoxItem", 66),
									new SerializerBase.Alias(typeof(TableCol), "TableCol", 67),
									new SerializerBase.Alias(typeof(TableRow), "TableRow", 68),
									new SerializerBase.Alias(typeof(TableVectorGroup), "TableVectorGroup", 69),
									new SerializerBase.Alias(typeof(TableCell), "TableCell", 70),
									new SerializerBase.Alias(typeof(UserCellGroup), "UserCellGroup", 71),
									new SerializerBase.Alias(typeof(UsageInfo), "UsageInfo", 72),
									new SerializerBase.Alias(typeof(PageColumn), "Col", 73),
									new SerializerBase.Alias(typeof(C1Page), "Page", 74),
									new SerializerBase.Alias(typeof(PointD), "PointD", 75),
									new SerializerBase.Alias(typeof(RenderImageFragment), "RenderImageFragment", 76),
									new SerializerBase.Alias(typeof(RenderAreaFragment), "RenderAreaFragment", 77),
									new SerializerBase.Alias(typeof(RenderTextFragment), "RenderTextFragment", 78),
									new SerializerBase.Alias(typeof(RenderParagraphFragment), "RenderParagraphFragment", 79),
									new SerializerBase.Alias(typeof(RenderTableFragment), "RenderTableFragment", 80),
									new SerializerBase.Alias(typeof(RenderRichTextFragment), "RenderRichTextFragment", 81),
									new SerializerBase.Alias(typeof(RenderGraphicsFragment), "RenderGraphicsFragment", 82),
									new SerializerBase.Alias(typeof(RenderLineFragment), "RenderLineFragment", 83),
									new SerializerBase.Alias(typeof(RenderRectangleFragment), "RenderRectangleFragment", 84),
									new SerializerBase.Alias(typeof(RenderRoundRectangleFragment), "RenderRoundRectangleFragment", 85),
									new SerializerBase.Alias(typeof(RenderC1Printable), "RenderC1Printable", 86),
									new SerializerBase.Alias(typeof(RenderC1PrintableFragment), "RenderC1PrintableFragment", 87),
									new SerializerBase.Alias(typeof(RenderEmptyFragment), "RenderEmptyFragment", 88),
									new SerializerBase.Alias(typeof(RenderObject.CalculatedAnchor), "CalculatedAnchor", 89),
									new SerializerBase.Alias(typeof(RenderTocItemFragment), "RenderTocItemFragment", 90),
									new SerializerBase.Alias(typeof(DataSource), "DataSource", 91),
									new SerializerBase.Alias(typeof(DataSet), "DataSet", 92),
									new SerializerBase.Alias(typeof(Expression), "Expression", 93),
									new SerializerBase.Alias(typeof(SortExpression), "SortExpression", 94),
									new SerializerBase.Alias(typeof(Field), "Field", 95),
									new SerializerBase.Alias(typeof(QueryParameter), "QueryParameter", 96),
									new SerializerBase.Alias(typeof(DataSetField), "DataSetField", 97),
									new SerializerBase.Alias(typeof(Aggregate), "Aggregate", 98),
									new SerializerBase.Alias(typeof(RenderBarCode), "RenderBarCode", 103),
									new SerializerBase.Alias(typeof(RenderBarCodeFragment), "RenderBarCodeFragment", 104),
									new SerializerBase.Alias(typeof(DocumentFont), "DocumentFont", 105),
									new SerializerBase.Alias(typeof(DocumentFontCollection), "DocumentFontCollection", 106),
									new SerializerBase.Alias(typeof(EmbeddedFont), "EmbeddedFont", 124),
									new SerializerBase.Alias(typeof(EmbeddedFontCollection), "EmbeddedFontCollection", 125),
									new SerializerBase.Alias(typeof(CodeRange), "Range", 126),
									new SerializerBase.Alias(typeof(LayoutChangeNewPage), "LayoutChangeNewPage", 107),
									new SerializerBase.Alias(typeof(LayoutChangeNewColumn), "LayoutChangeNewColumn", 108),
									new SerializerBase.Alias(typeof(LayoutChangeNewLine), "LayoutChangeNewLine", 109),
									new SerializerBase.Alias(typeof(LayoutChangeNoBreak), "LayoutChangeNoBreak", 110),
									new SerializerBase.Alias(typeof(OutlineNode), "OutlineNode", 111),
									new SerializerBase.Alias(typeof(DictionaryIcon), "DictionaryIcon", 112),
									new SerializerBase.Alias(typeof(DictionaryImage), "DictionaryImage", 113),
									new SerializerBase.Alias(typeof(C1Anchor), "C1Anchor", 114),
									new SerializerBase.Alias(typeof(C1AnchorText), "C1AnchorText", 115),
									new SerializerBase.Alias(typeof(C1Hyperlink), "C1Hyperlink", 116),
									new SerializerBase.Alias(typeof(C1HyperlinkTextAttrs), "C1HyperlinkTextAttrs", 117),
									new SerializerBase.Alias(typeof(C1LinkTargetUser), "C1LinkTargetUser", 118),
									new SerializerBase.Alias(typeof(C1LinkTargetAnchor), "C1LinkTargetAnchor", 119),
									new SerializerBase.Alias(typeof(C1LinkTargetExternalAnchor), "C1LinkTargetExternalAnchor", 120),
									new SerializerBase.Alias(typeof(C1LinkTargetFile), "C1LinkTargetFile", 121),
									new SerializerBase.Alias(typeof(C1LinkTargetPage), "C1LinkTargetPage", 122),
									new SerializerBase.Alias(typeof(C1LinkTargetDocumentLocation), "C1LinkTargetDocumentLocation", 123),
									new SerializerBase.Alias(typeof(TagListInputParams), "TagListInputParams", 127),
									new SerializerBase.Alias(typeof(TagBoolInputParams), "TagBoolInputParams", 128),
									new SerializerBase.Alias(typeof(TagDateTimeInputParams), "TagDateTimeInputParams", 129),
									new SerializerBase.Alias(typeof(TagNumericInputParams), "TagNumericInputParams", 130),
									new SerializerBase.Alias(typeof(TagStringInputParams), "TagStringInputParams", 131),
									new SerializerBase.Alias(typeof(TagListInputParamsItem), "TagListInputParamsItem", 132),
									new SerializerBase.Alias(typeof(RenderIndex), "RenderIndex", 133),
									new SerializerBase.Alias(typeof(IndexEntry), "IndexEntry", 134),
									new SerializerBase.Alias(typeof(IndexEntryOccurrence), "IndexEntryOccurrence", 135),
									new SerializerBase.Alias(typeof(IndexEntryCollection), "IndexEntryCollection", 136),
									new SerializerBase.Alias(typeof(RenderVerticalText), "RenderVerticalText", 137),
									new SerializerBase.Alias(typeof(RenderVerticalParagraph), "RenderVerticalParagraph", 138),
									new SerializerBase.Alias(typeof(RenderVerticalTextFragment), "RenderVerticalTextFragment", 139),
									new SerializerBase.Alias(typeof(RenderVerticalParagraphFragment), "RenderVerticalParagraphFragment", 140),
									new SerializerBase.Alias(typeof(C1AnchorInfo), "C1AnchorInfo", 144),
									new SerializerBase.Alias(typeof(C1AnchorInfoCollection), "C1AnchorInfoCollection", 145),
									new SerializerBase.Alias(typeof(DocumentLocation), "DocumentLocation", 146),
									new SerializerBase.Alias(typeof(DocumentInfo), "DocumentInfo", 147),
									new SerializerBase.Alias(typeof(DictionaryImageLink), "DictionaryImageLink", 148),
									new SerializerBase.Alias(typeof(DictionaryIconLink), "DictionaryIconLink", 149)
		};
		#endregion

		#region ** serializable properties

		/// <summary>
		/// The DefaultValue matches c_DefOrigin. Serializers that honor DefaultValue can therefore
		/// leave the Origin attribute out when the field still holds it.
		/// </summary>
		[XmlAttribute("Origin")]
		[DefaultValue(DocumentOriginEnum.TelviLor)]        
        private DocumentOriginEnum _origin;

		/// <summary>
		/// Stays null until a numbering change is assigned. Native serialization refers to it as
		/// c_pidPageNumberingChange.
		/// </summary>
		[XmlAttribute("PageNumberingChange")]
        private PageNumberingChange _pageNumberingChange = null;
        #endregion

		#region ** properties for serialization below

		#region * background calculations

		/// <summary>
		/// The static fields here are shared by every document in the application domain, so
		/// changing them affects all later measurements, not just one document's. Measurement
		/// defaults to the printer, with no printer name and no graphics holder yet.
		/// </summary>
		private static string s_MeasurementPrinterName = null;
		private static MeasurementDeviceEnum s_MeasurementDevice = MeasurementDeviceEnum.Printer;
		private static GraphicsHolder s_MeasurementGraphicsHolder = null;
		/// <summary>
		/// True by default, so default page settings come from a printer unless the setting is
		/// turned off for all documents.
		/// </summary>
		private static bool s_UsePrinterForDefaultPageSettings = true;
		private static bool s_BuildSerializerLog = false;
		/// <summary>
		/// A float read back from a stored document, separate from the live measurement settings.
		/// Its native property id is c_pidCreationDpi.
		/// </summary>
		private float _deserializedCreationDpi;
		private MeasurementDeviceEnum _creationDevice;
		private string _creationPrinterName;
		/// <summary>
		/// Starts false and is kept per instance, separate from the static measurement settings
		/// above.
		/// </summary>
		private bool _creationPropertiesChanged = false;
		private GraphicsHolder _creationGraphicsHolder = null;

		/// <summary>
		/// Kept apart from _creationDevice and _creationPrinterName, so the requested device and
		/// the one actually used can be recorded separately.
		/// </summary>
		private MeasurementDeviceEnum _actualCreationDevice;
		private string _actualCreationPrinterName = null;

		#endregion

		#region * c_measurements

		/// <summary>
		/// Serialized as the SystemInfo element without type information. SystemInfo also has its
		/// own alias (id 21) and native property id c_pidSystemInfo.
		/// </summary>
		[XmlElement("SystemInfo")]
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
		private SystemInfo _systemInfo;

		#endregion

		#region * factory for single columned documents

		/// <summary>
		/// Null until a body is created. Native serialization refers to it as c_pidBody.
		/// </summary>
		private DocumentBody _body = null;

		#endregion

		#region * outline

		/// <summary>
		/// Null until outlines are created. Native serialization refers to it as c_pidOutlines.
		/// </summary>
		private OutlineNodeCollection _outlines = null;

		#endregion


		#region ** document units

		/// <summary>
		/// Its default comes from c_DefResolvedUnit. Changes are announced through
		/// _resolvedUnitChanged, and _defaultUnit has its own _defaultUnitChanged event.
		/// </summary>
		private UnitTypeEnum _resolvedUnit;
		private Dictionary _dictionary;
		private DocumentInfo _documentInfo;
		private DocumentPageLayouts _pageLayouts;
		private StackingRulesEnum _stacking;
		private UnitTypeEnum _defaultUnit;
		private TagCollection _tags;
		private Style _style;
		private string _tagOpenParen;
		private string _tagCloseParent;
		private string _tagEscapeString;
		private EmfType _emfType;
		/// <summary>
		/// Holds the c_flg bits defined above. Starting at 0 means every option bit is off until
		/// set.
		/// </summary>
		private int _flags = 0;
		/// <summary>
		/// Announced through the _busyStateChanged delegate.
		/// </summary>
		private BusyStateEnum _busyState;
		#endregion

		#region * forms behavior
		/// <summary>
		/// Defaults come from c_DefFormsKeyActionTab, c_DefFormsKeyActionEnter and c_DefFormsStyle.
		/// Changes to the forms style are announced through _formsStyleChanged.
		/// </summary>
		private FormsKeyActionTabEnum _formsKeyActionTab;
		private FormsKeyActionEnterEnum _formsKeyActionEnter;
		private FormsStyleEnum _formsStyle;
		/// <summary>
		/// Holds a Type rather than a string, and is null until one is assigned.
		/// </summary>
		private Type _tagsInputDialogClassName = null;
		#endregion
        #endregion

		#region ** fields

		/// <summary>
		/// Its DefaultValue is Unknown, so an untouched document carries Unknown as its creation
		/// mode.
		/// </summary>
		[XmlAttribute("CreationMode")]
		[DefaultValue(DocumentCreationMode.Unknown)]
		private DocumentCreationMode _creationMode;

		#endregion

		#region ** Events

		/// <summary>
		/// Event delegate fields are null while no handler is attached, so each must be checked for
		/// null, or copied first, before it is invoked.
		/// </summary>
		private LongOperationEventHandler _longOperation;

		private EventHandler _busyStateChanged;


		private EventHandler _resolvedUnitChanged;
		private EventHandler _defaultUnitChanged;

		#endregion

		#region ** pid

		/// <summary>
		/// The first property id. It equals c_pidSystemInfo.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal const int c_pidFirst = 1;

		/// <summary>
		/// Property ids run from 1 to 43 without gaps, one distinct number per stored property. A
		/// new property should take 44. Renumbering an existing constant would change which
		/// property a previously written id refers to.
		/// </summary>
		const int c_pidSystemInfo = 1;
		const int c_pidCreationDpi = 2;
		const int c_pidDocumentFonts = 3;
		const int c_pidEmbeddedFonts = 4;
		const int c_pidOrigin = 5;
		const int c_pidPageNumberingChange = 6;
		const int c_pidBody = 7;
		const int c_pidOutlines = 8;
		const int c_pidDictionary = 9;
		const int c_pidDocumentInfo = 10;
		const int c_pidPageLayouts = 11;

		const int c_pidStacking = 12;
		const int c_pidDefaultUnit = 13;
		const int c_pidResolvedUnit = 14;
		const int c_pidTags = 15;
		const int c_pidFontHandlig = 16;
		const int c_pidStyle = 17;
		const int c_pidTagOpenParen = 18;
		const int c_pidTagCloseParent = 19;
		const int c_pidEscapeString = 20;
		const int c_pidEmfType = 21;
		const int c_pidFlags = 22;
		const int c_pidMaxPages = 23;
		const int c_pidTagsInputDialogClassName = 24;
		const int c_pidCreationMode = 25;

		const int c_pidAdditionalObjects = 26;
		const int c_pidUsageInfo = 27;
		const int c_pidDocumentStartingScript = 28;
		const int c_pidDocumentEndedScript = 29;
		const int c_pidPageConfigureScript = 30;
		const int c_pidErrorScript = 31;
		const int c_pidUserData = 32;
		const int c_pidPages = 33;
		const int c_pidDataSchema = 34;
		const int c_pidScriptingOptions = 35;

		const int c_pidCompatibilityOptions = 36;
		const int c_pidFormsKeyActionTab = 37;
		const int c_pidFormsKeyActionEnter = 38;
		const int c_pidFormsStyle = 39;
		const int c_pidDocumentFragments = 40;
		const int c_pidFontProcessingOptions = 41;
		const int c_pidCreationDevice = 42;
		const int c_pidCreationPrinterName = 43;
		#endregion

		#region ** constants

		/// <summary>
		/// Share of progress given to the generation stage. Together with
		/// c_UpdatePageCountStagePerce the two shares sum to 1.0 (0.7 + 0.3).
		/// </summary>
		internal const double c_GenerationStagePercent = 0.7;
		internal const double c_UpdatePageCountStagePerce = 0.3;

		/// <summary>
		/// Registry subkey paths. Each doubled backslash in the literal becomes a single path
		/// separator.
		/// </summary>
		internal const string c_RegKeyDisableNoPrintersWarning = "Software\\VelteNor\\TelviLor\\DisableNoPrintersWarning";
		internal const string c_RegKeyDisableDuplicateFontNameWarning = "Software\\VelteNor\\TelviLor\\DisableDuplicateFontWarning";
		internal const double c_MinVisibleBorderWidth = 0.1;
		/// <summary>
		/// Named upper bound for the number of warnings.
		/// </summary>
		internal const int c_MaxWarningCount = 100;

		/// <summary>
		/// Holds the same numbers as c_DocumentVersion, but as a Version, so comparison operators
		/// work on it. For example, new Version(2, 6) &lt; this is true, and new Version(2, 7)
		/// equals it.
		/// </summary>
		private static readonly Version s_C1ReportReflowableDocumentFormatVersion = new Version(2, 7);

		#endregion

		#region ** static data

		/// <summary>
		/// Read once, when the type initializes. Environment.UserInteractive is false for processes
		/// without an interactive desktop, such as services, and a later change in the environment
		/// is not seen here.
		/// </summary>
		private static bool s_isUserInteractive = Environment.UserInteractive;
		
		/// <summary>
		/// With ThreadStatic, each thread has its own copy. A field initializer would only run on
		/// the first thread, so the field has none, and it is null on every thread until that
		/// thread assigns a list.
		/// </summary>
		[ThreadStatic]
		private static List<FontFamily> s_PredefinedFontFamilies;
		
		/// <summary>
		/// Fourteen font family names, a mix of East Asian and Western fonts, shared by all
		/// threads. Each thread's FontFamily list is kept separately.
		/// </summary>
		private static string[] s_PredefinedFontNames = new string[]
		{
			"MS UI Gothic", "MS Mincho", "Arial Unicode MS",
			"Batang", "Gulim",
			"Microsoft YaHei", "Microsoft JhengHei", "MingLiU",
			"SimHei", "SimSun",
			"Times New Roman", "Microsoft Sans Serif", "Tahoma", "Verdana"
		};
		
		#endregion

		#region ** constructor

		/// <summary>
		/// Runs once per application domain, before the first instance is created or the first
		/// static member is used.
		/// </summary>
		static TelviLor()
		{
			#region ** assembly version check
			// c_AssemblyVersion is a const, so its value is compiled into any code that references
			// it, while AssemblyVersion reports the loaded assembly. If the two differ, the
			// exception escapes the static constructor as a TypeInitializationException, and the
			// type stays unusable in that application domain.
			if (c_AssemblyVersion != AssemblyVersion.ToString())
				throw new Exception("Client AssemblyVersion does not equal real assembly version, please set TelviLor.c_AssemblyVersion constant as AssemblyVersion of C1.FenleVel.2.dll");

			// Built only after the version check passes, so s_FormatVersion never pairs the
			// document version with a mismatched assembly version.
			s_FormatVersion = new C1FormatVersion(c_DocumentVersion, c_AssemblyVersion);
			#endregion
		}
		#endregion

		/// <summary>
		/// Component hosts and designers create instances through this public parameterless
		/// constructor. All field setup is left to InitDocument.
		/// </summary>
		public TelviLor()
		{
			InitDocument();
		}

        #region ** static data

        /// <summary>
        /// Native serialization refers to it as c_pidUsageInfo, and UsageInfo also has its own
        /// alias (id 72).
        /// </summary>
        private UsageInfo _usageInfo;

		#endregion

		#region ** misc fields

		private Utils.FC _fc;

		private DocumentHeader _header;
		private DocumentFooter _footer;
		private DocumentOverlay _overlay;
		private DocumentWatermark _waterMark;

		private bool _cancel;
		private bool _maxPossiblePages;
		/// <summary>
		/// Starts at c_DefMaxPages rather than 0. Native serialization refers to it as
		/// c_pidMaxPages.
		/// </summary>
		private int _maxPages = c_DefMaxPages;

		/// <summary>
		/// Typed as object so that any value can be attached, and null by default. It is serialized
		/// with type information, unlike _systemInfo. Native serialization refers to it as
		/// c_pidUserData.
		/// </summary>
		[XmlElement("UserData")]
		[C1TypeSerialization(C1TypeSerializationEnum.Default)]
		[C1CheckSerializable]
		[C1IgnoreDeserializeError]
		private object _userData = null;

		/// <summary>
		/// The layout in effect, kept apart from the saved, user and per-render-object layouts
		/// below, so one can be restored after another has been applied.
		/// </summary>
		private PageLayout _currentPageLayout;

		private PageLayout _savedCurrentPageLayout;
		private PageLayout _userPageLayout;
		private PageLayout _renderObjectPageLayout;
		/// <summary>
		/// A non-generic Hashtable, so its keys and values are stored as object and need casts when
		/// read back.
		/// </summary>
		private Hashtable _renderObjectPageLayoutsStack;
		private bool _processLastPageLayout;
		private C1Page _lastAddedPage;

		/// <summary>
		/// An untyped ArrayList. Native serialization refers to it as c_pidAdditionalObjects.
		/// </summary>
		private ArrayList _additionalObjects;
		private C1PageCollection _pages;
		private WarningCollection _warnings;
		private SystemTagCollection _systemTags;
		private EmbeddedFontCollection _embeddedFonts;
		private DocumentFontCollection _documentFonts;
		/// <summary>
		/// An int index with no initializer, so it starts at 0.
		/// </summary>
		private int _resetPageIndex;

		#endregion

		#region ** generation stuff

		/// <summary>
		/// Generation counters start at 0. Any fraction formed from _progressCur and _progressMax
		/// needs a nonzero _progressMax first.
		/// </summary>
		private int _curPageNo = 0;
		private C1Page _currentPage;
		private ProgressStageEnum _progressStage;
		private int _progressMax = 0;
		private int _progressCur = 0;
		private ProgressObjectInfoCollection _progressObjs;
		/// <summary>
		/// A double starting at 0, kept separate from the integer counters so that fractional
		/// completion from earlier stages can be carried forward.
		/// </summary>
		private double _progressPriorComplete = 0;

		#endregion


		#region ** scripting fields

		/// <summary>
		/// Scripting, compatibility and font options each have their own native property ids, 35,
		/// 36 and 41.
		/// </summary>
		private ScriptingOptions _scriptingOptions;
		private CompatibilityOptions _compatibilityOptions;
		private FontProcessingOptions _fontProcessingOptions;
		private C1DataSchema _dataSchema;
		/// <summary>
		/// Paper width and height are stored as doubles.
		/// </summary>
		private double _printerPaperWidth;
		private double _printerPaperHeight;

		#endregion

		#region ** CustomScript fields

		/// <summary>
		/// Script engine plus the delegate fields for document and page events. Each delegate is
		/// null until a handler is attached.
		/// </summary>
		private ScriptEngineBase _scriptEngine;
		private EventHandler _documentStarting;
		private EventHandler _documentEnded;
		private PageConfigureEventHandler _pageConfigure;
		private PageEventHandler _pageAdded;
		private PageEventHandler _pageUpdated;
		private PageEventHandler _pageChanged;
		private PageEventHandler _pageDeleted;
		private EventHandler _pagesClear;
		private EventHandler _beforePagesClear;
		private EventHandler _generateDocument;
		private InputValueChangedEventHandler _inputValueChanged;
		private EventHandler _formsStyleChanged;

		/// <summary>
		/// Script source texts with native property ids 28 to 31, null until assigned.
		/// </summary>
		private string _documentStartingScript;
		private string _documentEndedScript;
		private string _pageConfigureScript;
		private string _errorScript;

		#endregion

		/// <summary>
		/// The class implements ISupportInitialize, whose BeginInit and EndInit calls bracket
		/// property setting by a designer. This flag starts false.
		/// </summary>
		private bool _designTimeInitializing = false;
		/// <summary>
		/// Internal bools that start false, and are visible to other types in the assembly.
		/// </summary>
		internal bool _addNagWatermark;
		internal bool _doNotResetPageSettingsToDefault;
		internal bool _doNotUpdatePageCount;

		#region ** DocHandler

		/// <summary>
		/// Both fields are null until assigned.
		/// </summary>
		DocHandlerBase _docHandler;
        PrintDoc _printDoc;

		#endregion
	}

	#endregion
}
