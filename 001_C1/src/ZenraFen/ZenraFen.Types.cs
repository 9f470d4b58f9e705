using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace C1.ZenraFen
{
	[System.Reflection.Obfuscation( Exclude = true )]
	internal enum AnchorType : ushort
	{
		Default = 0x0000,
		Picture = 0x0002,
		Comment = 0x0003
	}

	/// <summary>
	/// Bit flags of an XF record that mark which attribute groups are used.
	/// </summary>
	[Flags()]
	internal enum AttributeFlags : byte
	{
		Internal = 0x01,
		/// <summary>Attribute: Number format used.</summary>
		Format = 0x04,
		/// <summary>Attribute: Font attributes.</summary>
		Font = 0x08,
		/// <summary>Attribute: Alignment attributes.</summary>
		Align = 0x10,
		/// <summary>Attribute: Border lines.</summary>
		Border = 0x20,
		/// <summary>Attribute: Background area.</summary>
		Background = 0x40,
		/// <summary>Attribute: Cell protection.</summary>
		Protection = 0x80,

		None = 0x00,
		/// <summary>
		/// All is the six attribute bits 0x04 through 0x80 together, 0x04+0x08+0x10+0x20+0x40+0x80
		/// = 0xFC; Internal 0x01 is not part of it.
		/// </summary>
		All = 0xFC
	}

	/// <summary>
	/// (internal use)
	/// BIFF specification identifiers of records.
	/// </summary>
	internal enum BiffCode : ushort
	{
		UNKNOWN = 0x0000,

		/// <summary>
		/// Record ids in a BIFF stream; the values must match the file format exactly, since
		/// records are read and written by these numbers.
		/// </summary>
		BOF = 0x0809,
		EOF = 0x000A,

		FONT = 0x0031,
		FORMAT = 0x041E,
		STYLE = 0x293,
		XF = 0x00E0,

		SST = 0x00FC,
		/// <summary>
		/// Carries on a preceding record whose data does not fit in one record.
		/// </summary>
		CONTINUE = 0x003C,

		BOUNDSHEET = 0x0085,
		DIMENSIONS = 0x0200,

		DEFROWHEIGHT = 0x225,
		DEFCOLWIDTH = 0x0055,
		STANDARDWIDTH = 0x99,
		ROWINFO = 0x0208,
		COLINFO = 0x7D,

		LABELSST = 0x00FD,
		NUMBER = 0x0203,
		RK = 0x027E,
		MULRK = 0x00BD,
		MULBLANK = 0x00BE,
		FORMULA = 0x0006,
		SHRFMLA = 0x04BC,
		ARRAY = 0x0221,
		TABLE = 0x0236,
		BLANK = 0x0201,
		BOOLERR = 0x0205,
		LABEL = 0x0204,

		PALETTE = 0x92,
		STRINGRESULT = 0x0207,

		MERGEDCELLS = 0xE5,
		HLINK = 0x1B8,

		WRITEACCESS = 0x005C,
		PROTECT = 0x0012,
		OBJECTPROTECT = 0x0063,
		SCENPROTECT = 0x00DD,
		PRINTHEADERS = 0x002A,
		PRINTGRIDLINES = 0x002B,
		GRIDSET = 0x0082,
		HEADER = 0x0014,
		FOOTER = 0x0015,
		HCENTER = 0x83,
		VCENTER = 0x84,
		WSBOOL = 0x81,
		LEFTMARGIN = 0x26,
		RIGHTMARGIN = 0x27,
		TOPMARGIN = 0x28,
		BOTTOMMARGIN = 0x29,
		HEADERFOOTER = 0x089C,
		SETUP = 0x00A1,

		SCL = 0x00A0,

		CFEX = 0x87B,
		XFCRC = 0x87C,
		XFEXT = 0x87D,
		STYLEEXT = 0x892,

		THEME = 0x0896,

		WINDOW1 = 0x003D,
		WINDOW2 = 0x023E,
		SELECTION = 0x001D,
		PANE = 0x0041,

		FILEPASS = 0x002F,
		PASSWORD = 0x0013,

		SUPBOOK = 0x1AE,
		EXTERNCOUNT = 0x0016,
		EXTERNSHEET = 0x0017,
		EXTERNNAME = 0x0023,
		XCT = 0x0059,
		CRN = 0x005A,
		NAME = 0x0018,
		NAMECOMMENT = 0x894,

		AUTOFILTER = 0x009E,
		AUTOFILTERINFO = 0x009D,
		FILTERMODE = 0x009B,

		MSODRAWINGGROUP = 0x00EB,
		MSODRAWING = 0x00EC,
		MSODRAWINGSELECTION = 0x00ED,
		MSODRAWINGEX = 0x866,
		IMDATA = 0x007F,
		OBJ = 0x005D,
		TXO = 0x1B6,
        NOTE = 0x001C,

		QUICKTIP = 0x800,

		QUERYTABLE = 0x878,
		CONDFMT = 0x01B0,
		CF = 0x01B1,

		VERTICALPAGEBREAK = 0x001A,
        HORIZONTALPAGEBREAK = 0x001B,
		REFMODE = 0x000F,
		CALCMODE = 0x000D,
		GUTS = 0x0080,

		/// <summary>
		/// Records known only by their id; keeping them lets their ids be recognized.
		/// </summary>
		EXCEL9FILE = 0x1C0,
		RECALCID = 0x1C1,
		UNK_4 = 0x0805,

		// SpreadSheetML

		BOOKEXT = 0X863,
		/// <summary>
		/// Ids of records whose meaning is not described here, named only by where they occur.
		/// </summary>
		UNK_XML_BOOK_2 = 0X876,
		UNK_XML_SHEET_STYLE = 0X877,
		UNK_XML_SHEET_1 = 0X871,
		UNK_XML_SHEET_2 = 0X872,
		UNK_XML_SHEET_3 = 0X874,
		UNK_XML_SHEET_4 = 0X875,

		UNK_DB_SHEET_1 = 0X00CD,
		UNK_DB_SHEET_2 = 0X00DC,
		UNK_DB_SHEET_3 = 0X01AD,
		UNK_DB_SHEET_4 = 0X0802,
		UNK_DB_SHEET_5 = 0X0803,
		UNK_DB_SHEET_6 = 0X0804,
		UNK_DB_SHEET_7 = 0X0806,
		UNK_DB_SHEET_8 = 0X0807,
		UNK_DB_SHEET_9 = 0X080A,

		DV = 0x1be,
		DVAL = 0x1b2,

		SHEETEXT = 0X862,
		DATEMODE = 0x0022,
		BITMAP = 0x00E9,
		FEATHEADR = 0x0867,

		// OBJ subrecord ids
		ftPioGrbit = 0x08,
		ftCmo = 0x15,
    }

	/// <summary>
	/// Reports progress while a BIFF stream is processed.
	/// </summary>
	internal delegate void BiffProgressEventHandler( object sender, BiffProgressEventArgs e );

	internal enum CalculationMode : int
	{
		Manual,
		Auto,
		AutoNoTable
	}

	internal enum CompatibilityMode : int
	{
		Excel2003,
		Excel2007,
		NoLimits
	}

	internal enum ConsolidationFunction : int
	{
		Sum, Count, Average, Max, Min, Product, CountNums, StdDev, StdDevp, Var, Varp
	}

	/// <summary>
	/// Indicates the file format.
	/// </summary>
	internal enum FileFormat : int
	{
		/// <summary>
		/// Order matters only if the values are stored or compared as numbers; the members use
		/// default numbering starting at 0.
		/// </summary>
		Biff8,
		OpaqueBiff8,
		OpenXml,
		OpenXmlTemplate,
		OpenXmlMacro,
		Csv
	}

	/// <summary>
	/// Array of flags that specifies the attributes of the formula.
	/// </summary>
	[Flags()]
	internal enum FormulaFlags : int
	{
		/// <summary>
		/// Attribute bits of a formula; values are bit masks and may be combined.
		/// </summary>
		RecalcAlways = 0x01,
		CalcOnOpen = 0x02,

		PartShared = 0x08,
		
		Array = 0x20,

		ArrayShared = 0x2000,

		DTR = 0x40000,
		DT2D = 0x80000,

		RowDeleted = 0x100000,
		ColumnDeleted = 0x200000
	}

	/// <summary>
	/// Enumerates well known types of formula evaluation methods.
	/// </summary>
	internal enum FormulaType : int
	{
		Cell,
		Shared,
		Array,
		ReArray,
		Table,
		NamedRange,
		DataValidation
	}

	internal enum ImageScaling : int
	{
		None, Clip, Scale, Stretch
	}

	/// <summary>
	/// Options associated with the position and clipping of Excel object.
	/// </summary>
	[Flags()]
	internal enum ObjectOptionFlags : short
	{
		Locked = 0x0001,
		Printable = 0x0010,
		AutoFill = 0x2000,
		AutoLine = 0x4000
	}

	internal enum ObjectSubType : short
	{
		End = 0x00,
		Macro = 0x04,
		Button = 0x05,
		GroupMarker = 0x06,
		ClipboardFormat = 0x07,
		PictureOptions = 0x08,
		PictureFormula = 0x09,
		CheckBox = 0x0A,
		RadioButton = 0x0B,
		ScrollBar = 0x0C,
		Note = 0x0D,
		ScrollBarFormula = 0x0E,
		GroupBoxData = 0x0F,
		EditControlData = 0x10,
		RadioButtonData = 0x11,
		CheckBoxData = 0x12,
		ListBoxData = 0x13,
		CheckBoxFormula = 0x14,
		CommonObjectData = 0x15
	}

	/// <summary>
	/// Miscellanous flags for obsolete objects.
	/// </summary>
	[Flags()]
	internal enum OldObjectFlags : short
	{
		Selected = 0x0001,
		AutoSize = 0x0002,
		Move = 0x0004,
		Locked = 0x0010,
		Grouped = 0x0080,
		Hidden = 0x0100,
		Visible = 0x0200,
		Printable = 0x0400
	}

	/// <summary>
	/// Office drawing shape property ids.
	/// </summary>
	internal enum PropertyTypes : ushort
	{
		LineStyleBooleanProperties = 0x01FF
	}

	/// <summary>
	/// Flags indicating the shape's characteristics.
	/// </summary>
	[Flags()]
	internal enum ShapeFlags : int
	{
		/// <summary>
		/// These values are 0 to 3 rather than single bits, so combining them with | does not give
		/// separate flags; FlipHorizontal is 0 and cannot be tested with a bitwise and.
		/// </summary>
		FlipHorizontal = 0,
		FlipVertical = 1,
		Shadow = 2,
		View3D = 3
	}

	/// <summary>
	/// Office drawing shape types (the instance of an OfficeArtSp record).
	/// </summary>
	internal enum ShapeType : int
	{
		/// <summary>Not a primitive; the shape that heads a group carries it.</summary>
		None = 0,
		Group = None,
		Rectangle = 1,
		Rect = Rectangle,
		RoundRectangle = 2,
		Line = 20,
		PictureFrame = 75,
		HostControl = 201,
		TextBox = 202
	}

	/// <summary>
	/// Defines stream types.
	/// </summary>
	internal enum StreamType : int
	{
		// Global Workbook
		GLOBALS = 0x0005,

		// Visual Basic Module
		VBMODULE = 0x0006,

		// Sheet or Dialog
		SHEET = 0x0010,

		// Chart
		CHART = 0x0020,

		// Macro Sheet
		MACRO = 0x0040,

		// Workspace file
		WORKSPACE = 0x0100
	}

	// COM Interop declarations.
	[ComImport()]
		[InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
		[Guid( "0000000b-0000-0000-C000-000000000046" )]
		internal interface UCOMIStorage
		{
			// Note that the signatures are modified to automatically marshal
			// managed types for the parameters.

			[return: MarshalAs( UnmanagedType.I4 )]
			int CreateStream(
				[In, MarshalAs( UnmanagedType.LPWStr )] string wcsName,
				[In, MarshalAs( UnmanagedType.I4 )] int grfMode,
				[In, MarshalAs( UnmanagedType.I4 )] int reserved1,
				[In, MarshalAs( UnmanagedType.I4 )] int reserved2,
				out System.Runtime.InteropServices.ComTypes.IStream stream );

			/// <summary>
			/// Signatures of the IStorage COM interface; member order must follow the vtable
			/// layout, so methods must not be reordered or inserted.
			/// </summary>
			[return: MarshalAs( UnmanagedType.I4 )]
			int OpenStream(
				[In, MarshalAs( UnmanagedType.LPWStr )] string wcsName,
				IntPtr reserved1,
				[In, MarshalAs( UnmanagedType.I4 )] int grfMode,
				[In, MarshalAs( UnmanagedType.I4 )] int reserved2,
				out System.Runtime.InteropServices.ComTypes.IStream stream );

			[return: MarshalAs( UnmanagedType.I4 )]
			int CreateStorage(
				[In, MarshalAs( UnmanagedType.LPWStr )] string wcsName,
				[In, MarshalAs( UnmanagedType.I4 )] int grfMode,
				[In, MarshalAs( UnmanagedType.I4 )] int reserved1,
				[In, MarshalAs( UnmanagedType.I4 )] int reserved2,
				out UCOMIStorage stg );

			[return: MarshalAs( UnmanagedType.I4 )]
			int OpenStorage(
				[In, MarshalAs( UnmanagedType.LPWStr )] string wcsName,
				IntPtr prty,
				[In, MarshalAs( UnmanagedType.I4 )] int grfMode,
				IntPtr snbExclude,
				[In, MarshalAs( UnmanagedType.I4 )] int reserved,
				out UCOMIStorage stg );

			[return: MarshalAs( UnmanagedType.I4 )]
			int CopyTo(
				[In, MarshalAs( UnmanagedType.I4 )] int ciidExclude,
				IntPtr rgiidExclude,
				IntPtr snbExclude,
				[In, MarshalAs( UnmanagedType.Interface )] UCOMIStorage stg );

			[return: MarshalAs( UnmanagedType.I4 )]
			int MoveElementTo(
				[In, MarshalAs( UnmanagedType.LPWStr )] string wcsName,
				IntPtr pstgDest,
				[In, MarshalAs( UnmanagedType.LPWStr )] string pwcsNewName,
				[In, MarshalAs( UnmanagedType.I4 )] int grfFlags );

			[return: MarshalAs( UnmanagedType.I4 )]
			int Commit( [In, MarshalAs( UnmanagedType.I4 )] int grfCommitFlags );
		}

	/// <summary>
	/// Enumerates different kinds of worksheets.
	/// </summary>
	internal enum ViewLayout : int
	{
		/// <summary>
		/// Normal view.
		/// </summary>
		Normal,

		/// <summary>
		/// Page break preview.
		/// </summary>
		PageBreakPreview,

		/// <summary>
		/// Page layout view.
		/// </summary>
		PageLayout
	}

	/// <summary>
	/// Horizontal alignment of a cell (the XF record's 3-bit value).
	/// </summary>
	internal enum XLAlignHorzEnum : int
	{
		Undefined = -1,
		General,
		Left,
		Center,
		Right,
		Fill,
		Justify,
		/// <summary>Centered across the selection.</summary>
		Selection,
		Distributed
	}

	internal enum XLAlignVertEnum : int
	{
		/// <summary>
		/// Undefined is -1 so that the defined values still start at 0.
		/// </summary>
		Undefined = -1,
		Top,
		Center,
		Bottom,
		Justify
	}

	[Flags()]
	internal enum XLDiagonalFlags : byte
	{
		None = 0,
		Forward = 0x01,
		Backward = 0x02
	}

	[Flags()]
	internal enum XLFontFlags : byte
	{
		Bold = 0x01,
		Italic = 0x02,
		Strikeout = 0x04
	}

	internal enum XLFontScript : byte
	{
		Normal = 0,
		Superscript = 1,
		Subscript = 2
	}

	internal enum XLHorizTextAlign : short
	{
		/*
		 * The alignment flags as they are in the BIFF records are stored as a 3-bit value
		 * in XF records.  Since we're replacing them with our own structure, we're going to store
		 * the values in the same fashion instead of using bit flags.
		 * 
		 * As we can only represent the justify condition through a text alignment member, we'll have
		 * to rely on that.
		 */

		Left = 0x01,
		// Center         2   Centered in the cell
		Center = 0x02,
		// Right          3   Right-aligned text
		Right = 0x03,
		/// <summary>
		/// Alignment kept as the 3-bit number used in XF records, not as bit flags.
		/// </summary>
		Justify = 0x04
	}

	/// <summary>
	/// Cell border line styles (BIFF order).
	/// </summary>
	internal enum XLLineStyleEnum : int
	{
		None,
		Thin,
		Medium,
		Dashed,
		Dotted,
		Thick,
		Double,
		Hair,
		MediumDashed,
		ThinDashDotted,
		MediumDashDotted,
		ThinDashDotDotted,
		MediumDashDotDotted,
		SlantedMediumDashDotted
	}

	/// <summary>
	/// Cell fill patterns (BIFF order).
	/// </summary>
	internal enum XLPatternEnum : int
	{
		None,
		Solid,
		Gray50,
		Gray75,
		Gray25,
		HorizontalStripe,
		VerticalStripe,
		ReverseDiagonalStripe,
		DiagonalStripe,
		DiagonalCrosshatch,
		ThickDiagonalCrosshatch,
		ThinHorizontalStripe,
		ThinVerticalStripe,
		ThinReverseDiagonalStripe,
		ThinDiagonalStripe,
		ThinHorizontalCrosshatch,
		ThinDiagonalCrosshatch,
		Gray12,
		Gray06
	}

	internal enum XLPictureViewType : int
	{
		Auto,
		GrayScale,
		BlackAndWhite
	}

	/// <summary>
	/// Enumerates the known walk stages.
	/// If ever a new overload calling OffsetRow or OffsetCol
	/// is introducded, then it must be introduced here as well.
	/// </summary>
	internal enum XLRangeType : byte
	{
		/// <summary>
		/// Represents a single cell, indirect, or name reference.
		/// </summary>
		Default,

		/// <summary>
		/// Represents an indirect reference to a single cell.
		/// </summary>
		Indirect,

		/// <summary>
		/// Represents a name offset.
		/// </summary>
		Offset,

		/// <summary>
		/// Reprents a name.
		/// </summary>
		Name,

		/// <summary>
		/// Represents an in-formula alloted text value.
		/// </summary>
		Text,

		/// <summary>
		/// Represents a formula.
		/// </summary>
		Formula
	}

	internal enum XLReadingDirection : byte
	{
		Context = 0,
		LeftToRight = 1,
		RightToLeft = 2
	}

	/// <summary>
	/// Enumerates the known reference mode types.
	/// </summary>
	internal enum XLReferenceMode : short
	{
		/// <summary>
		/// A1 syntax reference mode (default).
		/// </summary>
		A1 = 0,

		/// <summary>
		/// R1C1 syntax reference mode.
		/// </summary>
		R1C1 = 1
	}

	internal enum XLReferenceType : byte
	{
		/// <summary>
		/// Absolute reference
		/// </summary>
		Absolute,

		/// <summary>
		/// Relative reference
		/// </summary>
		Relative
	}

	internal enum XLShapeDashedLineStyleEnum : int
	{
		/// <summary>
		/// Solid line (default).
		/// </summary>
		Solid,

		/// <summary>
		/// Dash.
		/// </summary>
		Dash,

		/// <summary>
		/// Dot.
		/// </summary>
		Dot,

		/// <summary>
		/// Dash-dot.
		/// </summary>
		DashDot,

		/// <summary>
		/// Dash-dot-dot.
		/// </summary>
		DashDotDot,

		/// <summary>
		/// Square dot.
		/// </summary>
		SquareDot,

		/// <summary>
		/// Short dash
		/// </summary>
		ShortDash,

		/// <summary>
		/// Long dash.
		/// </summary>
		LongDash,

		/// <summary>
		/// Short dash dot.
		/// </summary>
		ShortDashDot,

		/// <summary>
		/// Long dash dot.
		/// </summary>
		LongDashDot,

		/// <summary>
		/// Long dash dot dot.
		/// </summary>
		LongDashDotDot
	}

	/// <summary>
	/// Enumerates the known line styles.
	/// </summary>
	internal enum XLShapeLineStyleEnum : int
	{
		Simple,
		Double,
		ThickThin,
		ThinThick,
		Triple
	}

	internal enum XLTextOrientation : short
	{
		Default = 0x00,
		TopToBottom = 0x01,
		RightRotation = 0x02,
		LeftRotation = 0x03
	}

	internal enum XLUnderlineStyle : byte
	{
		None = 0x00,
		Single = 0x01,
		Double = 0x02,
		/// <summary>
		/// The accounting styles use values above 0x20 and are not bit combinations of Single and
		/// Double.
		/// </summary>
		SingleAccounting = 0x21,
		DoubleAccounting = 0x22
	}

	internal enum XLVertTextAlign : short
	{
		Top = 0x01,
		Center = 0x02,
		Bottom = 0x03,
		Justify = 0x04
	}
}
