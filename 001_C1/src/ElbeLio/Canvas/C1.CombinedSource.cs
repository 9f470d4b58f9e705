namespace C1.ElbeLio.Canvas
{
    #region ** enums
    /// <summary>
    /// The byte base type limits every member to 0..255.
    /// </summary>
    internal enum ShapeWrapType : byte
    {
        Default = 0,
        Around = 1,
        Tight = 2,
        Through = 3
    }

    #endregion enums
}

namespace C1.ElbeLio.Canvas
{
    internal enum ZIndexType
    {
        /// <summary>
        /// Top and Bottom sit far outside the small Front..Back range, so they order above or below
        /// every other layer. Top is not the exact negation of Bottom, so do not mirror one to get
        /// the other.
        /// </summary>
        Top = 251657728,
        Front = 2,
        TextFront = 1,
        Default = 0,
        /// <summary>
        /// Text-relative layers are ±1 and the outer ones ±2, so comparing values numerically keeps
        /// the stacking order.
        /// </summary>
        TextBack = -1,
        Back = -2,
        Bottom = -251658240,
    }
}

namespace C1.ElbeLio.Objects
{
	/// <summary>
	/// Specifies the type of field character in the field code.
	/// </summary>
	internal enum FieldCharType
	{
		/// <summary>
		/// Char type was not yet identified
		/// </summary>
		Unknown = 0,
		/// <summary>
		/// Begin sequence of field char, e.g. char <see cref="Field.BeginChar"/> in <see cref="Field.BeginString"/>
		/// </summary>
		Begin = 1,
		/// <summary>
		/// Separate block of field, e.g. char <see cref="Field.SeparateChar"/> begin <see cref="Field.SeparateString"/>
		/// </summary>
		Separate = 2,
		/// <summary>
		/// End block of field, e.g. char <see cref="Field.EndChar"/> in <see cref="Field.EndString"/>
		/// </summary>
		End = 3,		
		/// <summary>
		/// In code block of field
		/// </summary>
		Code = 4,		
		/// <summary>
		/// In text block of field
		/// </summary>
		Text = 5
	}

	/// <summary>
	/// Specifies the interface to perform the basic operation of a class with parameters.
	/// </summary>
	internal interface IFieldParameters
	{
		/// <summary>
		/// Read internal properties from string array. 
		/// </summary>		
		void ReadParameters(string[] ss);

		/// <summary>
		/// Write internal properties to code string. 
		/// </summary>		
		void WriteParameters(out string s);
	}
	internal interface IRtfContainer : IRtfContent, IContent
	{
		/// <summary>
		/// The name is used as it stands. Implementations report whether the reader's current input
		/// is taken as an attribute of this container.
		/// </summary>
		bool IsAttribure(RtfReader reader);
	}
	/// <summary>
	/// Define a wrapper for collection of <see cref="RtfObject"/>.
	/// </summary>
	/// <remarks>
	/// This is used in RTF tree to compose objects into collection.
	/// </remarks>
	internal interface IRtfContent : System.Collections.IEnumerable
	{
		/// <summary>
		/// Get an RTF object at the current position.
		/// </summary>
		/// <overloads>Gets the element in the collection at the current position of the enumerator.</overloads>
		/// <returns>
		/// The current element in the collection.
		/// </returns>
		RtfObject Current
		{
			// This gives the element at the enumerator's current position, as described above.
			get;
		}
		/// <summary>
		/// Gets the number of items contained in the underlying collection.
		/// </summary>
		int Count
		{
			get;
		}
		/// <summary>
		/// Adds an RTF object to the collection.
		/// If obj is RtfContainer and Can't add child to collection, then~   RtfObject.HandleResult.Break
		/// If obj is RtfContainer and need Pop current collection and insert obj at top collection, then~   RtfObject.HandleResult.Reentrant
		/// </summary>
		/// <param name="obj"></param>
		void Add(RtfObject obj);
	}
	/// <summary>
	/// Implementers expose a read-only integer Id.
	/// </summary>
	internal interface IRtfList
	{
		int Id
		{
			get;
		}
	}
	/// <summary>
	/// Marks an object that may stand in the body of a document, a cell or a header/footer.
	/// </summary>
	internal interface IDocumentContent : IContent
	{
	}
	/// <summary>
	/// Marks an object that may stand inside a paragraph (loose ones are gathered into one).
	/// </summary>
	internal interface IParagraphContent : IContent
	{
	}
	/// <summary>
	/// Marks an object that an inner content (RtfInnerContent) accepts: document and paragraph
	/// content, and containers such as sections, headers/footers and hyperlinks.
	/// </summary>
	internal interface IContent
	{
	}
	internal interface IRtfTocField
	{
		/// <summary>
		/// This reads and assigns the TOC field associated with the implementing object.
		/// </summary>
		RtfTocField TocField{get;set;} 			
	}
	internal enum RtfCanvasFlowEnum
	{
		/// <summary>
		/// Default is 3, the numeric sum of InText and AroundFrame. The enum is not marked [Flags],
		/// and the values are not sequential, so do not treat them as a contiguous range.
		/// </summary>
		Default = 3,
		InText = 1,
		AroundFrame = 2,
		AroundContour = 4,
	}
	internal enum RtfCanvasRelationEnum
	{
		/// <summary>
		/// Members after Margin take implicit values 1, 2 and 3 in declaration order, so reordering
		/// them changes their stored values.
		/// </summary>
		Margin = 0,
		Page,
		Para,
		Column
	}
	/// <summary>
	/// Codes of a poly shape's segment info. They are the codes the DOCX writer reads back as
	/// <see cref="OpenXmlWriter.VmlSegmentInfo"/>; a Line or Curve code is followed by its count.
	/// </summary>
	internal enum RtfPolyVectorEnum
	{
		MoveTo = OpenXmlWriter.VmlSegmentInfo.MoveTo,
		Line = OpenXmlWriter.VmlSegmentInfo.LineTo,
		Curve = OpenXmlWriter.VmlSegmentInfo.CurveTo,
		End = OpenXmlWriter.VmlSegmentInfo.Close,
		SegmentEnd = OpenXmlWriter.VmlSegmentInfo.EndPath,
	}
	/// <summary> Define a section break type. </summary>
	internal enum RtfSectionBreak
	{
		Default = 0
		, Odd = 1
		, Even = 2
		, None = -1
	}
}
namespace C1.Util
{
	/// <summary>
	/// Defines values that specify how to render the brush paint.
	/// </summary>
	internal enum BrushTypeEnum
	{
		/// <summary>
		/// Use a SolidBrush class to create.
		/// </summary>
		SolidColor = 0,
		/// <summary>
		/// Use a HatchBrush class to create.
		/// </summary>
		HatchFill = 1,
		/// <summary>
		/// Use a TextureBrush class to create.
		/// </summary>
		TextureFill = 2,
		/// <summary>
		/// Use a PathGradientBrush class to create.
		/// </summary>
		PathGradient = 3,
		/// <summary>
		/// Use a LineGradient class to create.
		/// </summary>
		LinearGradient = 4
	}

	[System.Flags]
	public enum GlyphFlags
	{
		None = 0,
		ClusterStart = 1,
		RunStart = 2,
		GSubRunStart = 4,
		GPosRunStart = 8,
		BreakGPosContext = 16,
		Vertical = 32,
		Sideways = 64,
		NoKerning = 128,
		/// <summary>
		/// XN, RomanBaseline and OtherClass are zero, so HasFlag always reports them as set. Test
		/// them as (flags &amp; mask) == value instead.
		/// </summary>
		XN = 0,
		XR = 256,
		XL = 512,
		/// <summary>
		/// XM is XR | XL (256 | 512 = 768). ArabicJoiningMask covers both bits, so these four
		/// values form a two-bit field, not independent flags.
		/// </summary>
		XM = 768,
		ArabicJoiningMask = 768,
		IsInlineObject = 1024,
		IsTab = 2048,
		/// <summary>
		/// The baseline field is the two bits 4096 and 8192. HangingBaseline is their sum, 12288,
		/// and equals BaselineMask, so it must be read through the mask.
		/// </summary>
		RomanBaseline = 0,
		IdeographicBaseline = 4096,
		MathBaseline = 8192,
		HangingBaseline = 12288,
		BaselineMask = 12288,
		/// <summary>
		/// The glyph class uses bits 16384 and 32768. MarkClass is their sum, 49152, and equals
		/// ClassMask. Setting one class value over another without clearing the mask first produces
		/// a third class.
		/// </summary>
		OtherClass = 0,
		BaseClass = 16384,
		LigatureClass = 32768,
		MarkClass = 49152,
		ClassMask = 49152,
		/// <summary>
		/// NoAdvance and TabWithAlignment lie above every masked field, so they can be combined
		/// freely with any class, baseline or joining value.
		/// </summary>
		NoAdvance = 65536,
		TabWithAlignment = 131072
	}
}
namespace C1.Util.Win
{
	internal enum BALLOON
	{
		TTBS_NORMAL = 1,
		TTBS_LINK = 2
	}
	internal enum BGTYPE
	{
		/// <summary>
		/// The property-value enums such as this one start at 0 and number implicitly, so member
		/// order fixes the values.
		/// </summary>
		BT_IMAGEFILE,
		BT_BORDERFILL,
		BT_NONE
	}
	internal enum BORDERTYPE
	{
		BT_RECT,
		BT_ROUNDRECT,
		BT_ELLIPSE
	}
	internal enum BUTTONPARTS
	{
		/// <summary>
		/// Part and state identifiers here start at 1, so 0 (the default of an uninitialised enum
		/// field) matches no member.
		/// </summary>
		BP_PUSHBUTTON = 1,
		BP_RADIOBUTTON = 2,
		BP_CHECKBOX = 3,
		BP_GROUPBOX = 4,
		BP_USERBUTTON = 5,
	}
	internal enum CAPTION
	{
		CS_ACTIVE = 1,
		CS_INACTIVE = 2,
		CS_DISABLED = 3
	}
	internal enum CHEVRON
	{
		CHEVS_NORMAL = 1,
		CHEVS_HOT = 2,
		CHEVS_PRESSED = 3
	}
	/// <summary>
	/// Values start at 1 and follow declaration order implicitly. Inserting or removing a member
	/// shifts every later value.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true), SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum CLASSES
	{
		/// <summary>Class for buttons.</summary>
		BUTTON = 1,
		/// <summary>Class for clocks.</summary>
		CLOCK,
		/// <summary>Class for comboboxes.</summary>
		COMBOBOX,
		/// <summary>Class for edit boxes.</summary>
		EDIT,
		/// <summary>Class for the Explorer bars.</summary>
		EXPLORERBAR,
		/// <summary>Class for the window globals.</summary>
		GLOBALS,
		/// <summary>Class for headers.</summary>
		HEADER,
		/// <summary>Class for listviews.</summary>
		LISTVIEW,
		/// <summary>Class for menus.</summary>
		MENU,
		/// <summary>Class for menu bands.</summary>
		MENUBAND,
		/// <summary>Class for pages.</summary>
		PAGE,
		/// <summary>Class for progress bars.</summary>
		PROGRESS,
		/// <summary>Class for rebars.</summary>
		REBAR,
		/// <summary>Class for scroll bars.</summary>
		SCROLLBAR,
		/// <summary>Class for spin buttons.</summary>
		SPIN,
		/// <summary>Class for the Start panel.</summary>
		STARTPANEL,
		/// <summary>Class for status bars.</summary>
		STATUS,
		/// <summary>Class for tabs.</summary>
		TAB,
		/// <summary>Class for the taskbands.</summary>
		TASKBAND,
		/// <summary>Class for the taskbars.</summary>
		TASKBAR,
		/// <summary>Class for toolbars.</summary>
		TOOLBAR,
		/// <summary>Class for tooltips.</summary>
		TOOLTIP,
		/// <summary>Class for trackbars.</summary>
		TRACKBAR,
		/// <summary>Class for the status area.</summary>
		TRAYNOTIFY,
		/// <summary>Class for treeviews.</summary>
		TREEVIEW,
		/// <summary>Class for windows.</summary>
		WINDOW,
	}
	internal enum CLOCK
	{
		CLS_NORMAL = 1
	}
	internal enum CLOCKPARTS
	{
		CLP_TIME = 1
	}
	internal enum CLOSE
	{
		TTCS_NORMAL = 1,
		TTCS_HOT = 2,
		TTCS_PRESSED = 3
	}
	internal enum CLOSEBUTTON
	{
		CBS_NORMAL = 1,
		CBS_HOT = 2,
		CBS_PUSHED = 3,
		CBS_DISABLED = 4
	}
	internal enum COMBOBOX
	{
		CBXS_NORMAL = 1,
		CBXS_HOT = 2,
		CBXS_PRESSED = 3,
		CBXS_DISABLED = 4
	}
	internal enum COMBOBOXPATS
	{
		/// <summary>
		/// This is the only member, with value 1.
		/// </summary>
		CP_DROPDOWNBUTTON = 1,
	}
	internal enum CONTENTALIGNMENT
	{
		CA_LEFT,
		CA_CENTER,
		CA_RIGHT
	}
	internal enum DOWN
	{
		DNS_NORMAL = 1,
		DNS_HOT = 2,
		DNS_PRESSED = 3,
		DNS_DISABLED = 4
	}
	internal enum DOWNHORZ
	{
		DNHZS_NORMAL = 1,
		DNHZS_HOT = 2,
		DNHZS_PRESSED = 3,
		DNHZS_DISABLED = 4
	}
	internal enum EDITPARTS
	{
		EP_EDITTEXT = 1,
		EP_CARET = 2
	}
	internal enum FILLTYPE
	{
		FT_SOLID,
		FT_VERTGRADIENT,
		FT_HORZGRADIENT,
		FT_RADIALGRADIENT,
		FT_TILEIMAGE
	}
	internal enum FRAME
	{
		FS_ACTIVE = 1,
		FS_INACTIVE = 2
	}
	internal enum GLYPH
	{
		GLPS_CLOSED = 1,
		GLPS_OPENED = 2
	}
	internal enum GLYPHFONTSIZINGTYPE
	{
		GFST_NONE,
		GFST_SIZE,
		GFST_DPI
	}
	internal enum GLYPHTYPE
	{
		GT_NONE,
		GT_IMAGEGLYPH,
		GT_FONTGLYPH
	}
	internal enum GROUPBOX
	{
		GBS_NORMAL = 1,
		GBS_DISABLED = 2
	}
	internal enum HALIGN
	{
		HA_LEFT,
		HA_CENTER,
		HA_RIGHT
	}
	internal enum HEADERCLOSE
	{
		EBHC_NORMAL = 1,
		EBHC_HOT = 2,
		EBHC_PRESSED = 3
	}
	internal enum HEADERITEM
	{
		HIS_NORMAL = 1,
		HIS_HOT = 2,
		HIS_PRESSED = 3
	}
	internal enum HEADERITEMLEFT
	{
		HILS_NORMAL = 1,
		HILS_HOT = 2,
		HILS_PRESSED = 3
	}
	internal enum HEADERITEMRIGHT
	{
		HIRS_NORMAL = 1,
		HIRS_HOT = 2,
		HIRS_PRESSED = 3
	}
	internal enum HEADERPARTS
	{
		HP_HEADERITEM = 1,
		/// <summary>
		/// The implicit numbering continues from 1, giving 2, 3 and 4 for the following parts.
		/// </summary>
		HP_HEADERITEMLEFT,
		HP_HEADERITEMRIGHT,
		HP_HEADERSORTARROW
	}
	internal enum HEADERPIN : int
	{
		/// <summary>
		/// Later members take 2..6 implicitly, so the selected states are 4..6.
		/// </summary>
		EBHP_NORMAL = 1,
		EBHP_HOT,
		EBHP_PRESSED,
		EBHP_SELECTEDNORMAL,
		EBHP_SELECTEDHOT,
		EBHP_SELECTEDPRESSED
	}
	internal enum HEADERSORTARROW
	{
		HSAS_SORTEDUP = 1,
		HSAS_SORTEDDOWN = 2
	}
	internal enum HELPBUTTON
	{
		HBS_NORMAL = 1,
		HBS_HOT = 2,
		HBS_PUSHED = 3,
		HBS_DISABLED = 4
	}
	internal enum HORZSCROLL
	{
		HSS_NORMAL = 1,
		HSS_HOT = 2,
		HSS_PUSHED = 3,
		HSS_DISABLED = 4
	}
	internal enum HORZTHUMB
	{
		HTS_NORMAL = 1,
		HTS_HOT = 2,
		HTS_PUSHED = 3,
		HTS_DISABLED = 4
	}
	internal enum ICONEFFECT
	{
		ICE_NONE,
		ICE_GLOW,
		ICE_SHADOW,
		ICE_PULSE,
		ICE_ALPHA
	}
	internal enum IEBARMENU
	{
		EBM_NORMAL = 1,
		EBM_HOT = 2,
		EBM_PRESSED = 3
	}
	internal enum IMAGELAYOUT
	{
		IL_VERTICAL,
		IL_HORIZONTAL
	}
	internal enum IMAGESELECTTYPE
	{
		IST_NONE,
		IST_SIZE,
		IST_DPI
	}
	internal enum LISTITEM
	{
		LIS_NORMAL = 1,
		LIS_HOT = 2,
		LIS_SELECTED = 3,
		LIS_DISABLED = 4,
		LIS_SELECTEDNOTFOCUS = 5
	}
	internal enum LISTVIEWPARTS
	{
		LVP_LISTITEM = 1,
		/// <summary>
		/// The following parts number 2..5 implicitly.
		/// </summary>
		LVP_LISTGROUP,
		LVP_LISTDETAIL,
		LVP_LISTSORTEDDETAIL,
		LVP_EMPTYTEXT
	}
	internal enum LOGOFFBUTTONS
	{
		SPLS_NORMAL = 1,
		SPLS_HOT = 2,
		SPLS_PRESSED = 3
	}
	internal enum MAXBUTTON
	{
		MAXBS_NORMAL = 1,
		MAXBS_HOT = 2,
		MAXBS_PUSHED = 3,
		MAXBS_DISABLED = 4
	}
	internal enum MAXCAPTION
	{
		MXCS_ACTIVE = 1,
		MXCS_INACTIVE = 2,
		MXCS_DISABLED = 3
	}
	internal enum MENU
	{
		MS_NORMAL = 1,
		MS_SELECTED = 2,
		MS_DEMOTED = 3
	}
	internal enum MENUBAND
	{
		MDS_NORMAL = 1,
		MDS_HOT = 2,
		MDS_PRESSED = 3,
		MDS_DISABLED = 4,
		MDS_CHECKED = 5,
		MDS_HOTCHECKED = 6
	}
	internal enum MENUBANDPARTS
	{
		MDP_NEWAPPBUTTON = 1,
		/// <summary>
		/// This takes the value 2 implicitly. The name is used as it stands.
		/// </summary>
		MDP_SEPERATOR
	}
	internal enum MENUPARTS
	{
		/// <summary>
		/// The following parts number 2..6 implicitly.
		/// </summary>
		MP_MENUITEM = 1,
		MP_MENUDROPDOWN,
		MP_MENUBARITEM,
		MP_MENUBARDROPDOWN,
		MP_CHEVRON,
		MP_SEPARATOR
	}
	internal enum MINBUTTON
	{
		MINBS_NORMAL = 1,
		MINBS_HOT = 2,
		MINBS_PUSHED = 3,
		MINBS_DISABLED = 4
	}
	internal enum MINCAPTION
	{
		MNCS_ACTIVE = 1,
		MNCS_INACTIVE = 2,
		MNCS_DISABLED = 3
	}
	internal enum MOREPROGRAMSARROW
	{
		SPS_NORMAL = 1,
		SPS_HOT = 2,
		SPS_PRESSED = 3
	}
	internal enum NORMALGROUPCOLLAPSE
	{
		EBNGC_NORMAL = 1,
		EBNGC_HOT = 2,
		EBNGC_PRESSED = 3
	}
	internal enum NORMALGROUPEXPAND
	{
		EBNGE_NORMAL = 1,
		EBNGE_HOT = 2,
		EBNGE_PRESSED = 3
	}
	internal enum PAGEPARTS
	{
		/// <summary>
		/// The following parts number 2..4 implicitly.
		/// </summary>
		PGRP_UP = 1,
		PGRP_DOWN,
		PGRP_UPHORZ,
		PGRP_DOWNHORZ
	}
	internal enum PROGRESSPARTS
	{
		/// <summary>
		/// The following parts number 2..4 implicitly.
		/// </summary>
		PP_BAR = 1,
		PP_BARVERT,
		PP_CHUNK,
		PP_CHUNKVERT
	}
	internal enum PUSHBUTTON
	{
		PBS_NORMAL = 1,
		PBS_HOT = 2,
		PBS_PRESSED = 3,
		PBS_DISABLED = 4,
		PBS_DEFAULTED = 5
	}
	internal enum REBARPARTS
	{
		/// <summary>
		/// The following parts number 2..5 implicitly.
		/// </summary>
		RP_GRIPPER = 1,
		RP_GRIPPERVERT,
		RP_BAND,
		RP_CHEVRON,
		RP_CHEVRONVERT
	}
	internal enum RESTOREBUTTON
	{
		RBS_NORMAL = 1,
		RBS_HOT = 2,
		RBS_PUSHED = 3,
		RBS_DISABLED = 4
	}
	internal enum SCROLLBAR
	{
		SCRBS_NORMAL = 1,
		SCRBS_HOT = 2,
		SCRBS_PRESSED = 3,
		SCRBS_DISABLED = 4
	}
	internal enum SIZEBOX
	{
		SZB_RIGHTALIGN = 1,
		SZB_LEFTALIGN = 2
	}
	internal enum SIZINGTYPE
	{
		ST_TRUESIZE,
		ST_STRETCH,
		ST_TILE
	}
	internal enum SPECIALGROUPCOLLAPSE
	{
		EBSGC_NORMAL = 1,
		EBSGC_HOT = 2,
		EBSGC_PRESSED = 3
	}
	internal enum SPECIALGROUPEXPAND
	{
		EBSGE_NORMAL = 1,
		EBSGE_HOT = 2,
		EBSGE_PRESSED = 3
	}
	internal enum SPINPARTS
	{
		/// <summary>
		/// The following parts number 2..4 implicitly.
		/// </summary>
		SPNP_UP = 1,
		SPNP_DOWN,
		SPNP_UPHORZ,
		SPNP_DOWNHORZ
	}
	internal enum STANDARD
	{
		TTSS_NORMAL = 1,
		TTSS_LINK = 2
	}
	internal enum STATUSPARTS
	{
		/// <summary>
		/// The following parts number 2 and 3 implicitly.
		/// </summary>
		SP_PANE = 1,
		SP_GRIPPERPANE,
		SP_GRIPPER
	}
	internal enum SYSBUTTON
	{
		SBS_NORMAL = 1,
		SBS_HOT = 2,
		SBS_PUSHED = 3,
		SBS_DISABLED = 4
	}
	internal enum TABITEM
	{
		/// <summary>
		/// In the tab item enums FOCUSED follows DISABLED as 5.
		/// </summary>
		TIS_NORMAL = 1,
		TIS_HOT = 2,
		TIS_SELECTED = 3,
		TIS_DISABLED = 4,
		TIS_FOCUSED = 5
	}
	internal enum TABITEMBOTHEDGES
	{
		TIBES_NORMAL = 1,
		TIBES_HOT = 2,
		TIBES_SELECTED = 3,
		TIBES_DISABLED = 4,
		TIBES_FOCUSED = 5
	}
	internal enum TABITEMLEFTEDGE
	{
		TILES_NORMAL = 1,
		TILES_HOT = 2,
		TILES_SELECTED = 3,
		TILES_DISABLED = 4,
		TILES_FOCUSED = 5
	}
	internal enum TABITEMRIGHTEDGE
	{
		TIRES_NORMAL = 1,
		TIRES_HOT = 2,
		TIRES_SELECTED = 3,
		TIRES_DISABLED = 4,
		TIRES_FOCUSED = 5
	}
	internal enum TASKBANDPARTS
	{
		/// <summary>
		/// The following parts number 2 and 3 implicitly.
		/// </summary>
		TDP_GROUPCOUNT = 1,
		TDP_FLASHBUTTON,
		TDP_FLASHBUTTONGROUPMENU
	}
	internal enum TEXTSHADOWTYPE
	{
		TST_NONE,
		TST_SINGLE,
		TST_CONTINUOUS
	}
	internal enum THEMESIZE
	{
		/// <summary>
		/// The members take 0, 1 and 2 in declaration order.
		/// </summary>
		TS_MIN,
		TS_TRUE,
		TS_DRAW
	}
	internal enum THUMB
	{
		/// <summary>
		/// In the thumb state enums FOCUSED is 4 and DISABLED is 5. This is the reverse of the
		/// button enums, where DISABLED is 4.
		/// </summary>
		TUS_NORMAL = 1,
		TUS_HOT = 2,
		TUS_PRESSED = 3,
		TUS_FOCUSED = 4,
		TUS_DISABLED = 5
	}
	internal enum THUMBBOTTOM
	{
		TUBS_NORMAL = 1,
		TUBS_HOT = 2,
		TUBS_PRESSED = 3,
		TUBS_FOCUSED = 4,
		TUBS_DISABLED = 5
	}
	internal enum THUMBLEFT
	{
		TUVLS_NORMAL = 1,
		TUVLS_HOT = 2,
		TUVLS_PRESSED = 3,
		TUVLS_FOCUSED = 4,
		TUVLS_DISABLED = 5
	}
	internal enum THUMBRIGHT
	{
		TUVRS_NORMAL = 1,
		TUVRS_HOT = 2,
		TUVRS_PRESSED = 3,
		TUVRS_FOCUSED = 4,
		TUVRS_DISABLED = 5
	}
	internal enum THUMBTOP
	{
		TUTS_NORMAL = 1,
		TUTS_HOT = 2,
		TUTS_PRESSED = 3,
		TUTS_FOCUSED = 4,
		TUTS_DISABLED = 5
	}
	internal enum THUMBVERT
	{
		TUVS_NORMAL = 1,
		TUVS_HOT = 2,
		TUVS_PRESSED = 3,
		TUVS_FOCUSED = 4,
		TUVS_DISABLED = 5
	}
	internal enum TICS
	{
		TSS_NORMAL = 1
	}
	internal enum TICSVERT
	{
		TSVS_NORMAL = 1
	}
	internal enum TOOLBAR
	{
		TS_NORMAL = 1,
		TS_HOT = 2,
		TS_PRESSED = 3,
		TS_DISABLED = 4,
		TS_CHECKED = 5,
		TS_HOTCHECKED = 6
	}
	internal enum TOOLBARPARTS
	{
		/// <summary>
		/// The following parts number 2..6 implicitly.
		/// </summary>
		TP_BUTTON = 1,
		TP_DROPDOWNBUTTON,
		TP_SPLITBUTTON,
		TP_SPLITBUTTONDROPDOWN,
		TP_SEPARATOR,
		TP_SEPARATORVERT
	}
	internal enum TOOLTIPPARTS
	{
		TTP_STANDARD = 1,
		TTP_STANDARDTITLE = 2,
		TTP_BALLOON = 3,
		TTP_BALLOONTITLE = 4,
		TTP_CLOSE = 5
	}
	internal enum TOPTABITEM
	{
		TTIS_NORMAL = 1,
		TTIS_HOT = 2,
		TTIS_SELECTED = 3,
		TTIS_DISABLED = 4,
		TTIS_FOCUSED = 5
	}
}
