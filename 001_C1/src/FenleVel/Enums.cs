using System;

namespace C1.FenleVel
{
  /// <summary>Specifies how an object may be split between pages or columns.</summary>
  public enum SplitBehaviorEnum
  {
    /// <summary>The object is never split.</summary>
    Never,
    /// <summary>The object is split only when it does not fit on an empty page.</summary>
    SplitIfLarge,
    /// <summary>The object is split whenever it does not fit in the space left.</summary>
    SplitIfNeeded,
    /// <summary>The object is moved to a new page, and split only if it does not fit there.</summary>
    SplitNewPage
  }

  /// <summary>Specifies how a table cell behaves when its row or column is split.</summary>
  public enum CellSplitBehaviorEnum
  {
    /// <summary>The cell content is split.</summary>
    Split,
    /// <summary>The cell content is copied to each part.</summary>
    Copy,
    /// <summary>The cell content is cut at the split line.</summary>
    Cut
  }

  /// <summary>Specifies how the children of an object are split.</summary>
  public enum ChildrenSplitModeEnum
  {
    /// <summary>Each child is split on its own.</summary>
    Default,
    /// <summary>All children must split at the same position.</summary>
    AllChildrenShouldSplitAtSamePos
  }

  /// <summary>Specifies how the borders of an object are drawn at a split edge.</summary>
  public enum BordersSplitMode
  {
    /// <summary>No border is drawn at the split edge.</summary>
    None,
    /// <summary>The border is drawn at the split edge, with rounded corners.</summary>
    Round
  }

  /// <summary>Specifies how borders are laid out.</summary>
  public enum BordersModeEnum
  {
    /// <summary>The default layout.</summary>
    Default,
    /// <summary>The layout used by reports.</summary>
    C1Report,
    /// <summary>The RDL layout.</summary>
    Rdl
  }

  /// <summary>Specifies the native document formats.</summary>
  public enum C1DocumentFormatEnum
  {
    /// <summary>XML (.c1d).</summary>
    C1d,
    /// <summary>Zipped XML (.c1dx).</summary>
    C1dx,
    /// <summary>Binary (.c1db).</summary>
    C1db,
    /// <summary>Same as <see cref="C1d"/>.</summary>
    Xml = C1d,
    /// <summary>Same as <see cref="C1db"/>.</summary>
    Native = C1db
  }

  /// <summary>Specifies the state of an input control when it is drawn.</summary>
  [Flags]
  public enum ControlStateEnum
  {
    /// <summary>The normal state.</summary>
    Normal = 0,
    /// <summary>The control has the focus.</summary>
    Focused = 0x0001,
    /// <summary>The control is disabled.</summary>
    Disabled = 0x0002,
    /// <summary>The mouse is over the control.</summary>
    Hot = 0x0004,
    /// <summary>The control is read-only.</summary>
    ReadOnly = 0x0008,
    /// <summary>The control is pushed.</summary>
    Pushed = 0x0010,
    /// <summary>The control is the default button.</summary>
    Default = 0x0020,
    /// <summary>The control is checked.</summary>
    Checked = 0x0040,
    /// <summary>The control is unchecked.</summary>
    Unchecked = 0x0080,
    /// <summary>The control is in the indeterminate state.</summary>
    Indeterminate = 0x0100
  }

  /// <summary>Specifies how fonts are handled in the document.</summary>
  public enum FontHandling
  {
    /// <summary>Nothing is done with the fonts.</summary>
    None,
    /// <summary>The list of fonts the document uses is built.</summary>
    BuildDocumentFonts,
    /// <summary>The list of fonts actually used by the rendered text is built.</summary>
    BuildActualDocumentFonts,
    /// <summary>The fonts the document uses are embedded.</summary>
    EmbedFonts,
    /// <summary>The fonts actually used by the rendered text are embedded.</summary>
    EmbedActualFonts
  }

  /// <summary>Specifies which glyphs of embedded fonts are stored.</summary>
  public enum EmbeddedFontsGlyphsBuildMode
  {
    /// <summary>All glyphs.</summary>
    All,
    /// <summary>The glyphs of the Unicode ranges used.</summary>
    UnicodeRanges,
    /// <summary>Only the glyphs of the characters used.</summary>
    UsedChars
  }

  /// <summary>Specifies the corners of a rectangle.</summary>
  [Flags]
  public enum RectangleCornerFlags
  {
    /// <summary>No corner.</summary>
    None = 0,
    /// <summary>The top left corner.</summary>
    TopLeft = 0x01,
    /// <summary>The top right corner.</summary>
    TopRight = 0x02,
    /// <summary>The bottom right corner.</summary>
    BottomRight = 0x04,
    /// <summary>The bottom left corner.</summary>
    BottomLeft = 0x08,
    /// <summary>Both top corners.</summary>
    Top = TopLeft | TopRight,
    /// <summary>Both bottom corners.</summary>
    Bottom = BottomLeft | BottomRight,
    /// <summary>Both left corners.</summary>
    Left = TopLeft | BottomLeft,
    /// <summary>Both right corners.</summary>
    Right = TopRight | BottomRight,
    /// <summary>All four corners.</summary>
    All = Top | Bottom
  }

  /// <summary>Specifies the object a length expression refers to.</summary>
  public enum ReferenceEnum
  {
    /// <summary>The object itself.</summary>
    Self,
    /// <summary>The parent object.</summary>
    Parent,
    /// <summary>The previous sibling.</summary>
    Prev,
    /// <summary>The next sibling.</summary>
    Next,
    /// <summary>The page.</summary>
    Page,
    /// <summary>The column.</summary>
    Column,
    /// <summary>An object found by its id.</summary>
    Id,
    /// <summary>An object found by its name.</summary>
    Name,
    /// <summary>A page found by its index.</summary>
    PageIndex
  }

  /// <summary>Specifies a dimension of an object.</summary>
  public enum DimensionEnum
  {
    /// <summary>The default dimension for the context.</summary>
    Default,
    /// <summary>The left edge.</summary>
    Left,
    /// <summary>The top edge.</summary>
    Top,
    /// <summary>The right edge.</summary>
    Right,
    /// <summary>The bottom edge.</summary>
    Bottom,
    /// <summary>The width.</summary>
    Width,
    /// <summary>The height.</summary>
    Height
  }

  /// <summary>Specifies the fields of the document information.</summary>
  [Flags]
  public enum DocumentInfoFields
  {
    /// <summary>No field.</summary>
    None = 0,
    /// <summary>The author.</summary>
    Author = 0x0001,
    /// <summary>The comment.</summary>
    Comment = 0x0002,
    /// <summary>The company.</summary>
    Company = 0x0004,
    /// <summary>The creation time.</summary>
    CreationTime = 0x0008,
    /// <summary>The creator.</summary>
    Creator = 0x0010,
    /// <summary>The keywords.</summary>
    Keywords = 0x0020,
    /// <summary>The manager.</summary>
    Manager = 0x0040,
    /// <summary>The operator.</summary>
    Operator = 0x0080,
    /// <summary>The producer.</summary>
    Producer = 0x0100,
    /// <summary>The revision time.</summary>
    RevisionTime = 0x0200,
    /// <summary>The subject.</summary>
    Subject = 0x0400,
    /// <summary>The title.</summary>
    Title = 0x0800,
    /// <summary>All fields.</summary>
    All = 0x0FFF
  }

  /// <summary>Specifies the kind of a problem found while the document is generated.</summary>
  public enum GenerateErrorEnum
  {
    /// <summary>No problem.</summary>
    None,
    /// <summary>Auto height is not supported here.</summary>
    AutoHeightNotSupproted,
    /// <summary>Auto width is not supported here.</summary>
    AutoWidthNotSupproted,
    /// <summary>Auto size is not supported here.</summary>
    AutoSizeNotSupported,
    /// <summary>Objects refer to each other in a cycle.</summary>
    CyclicReference,
    /// <summary>A data binding error.</summary>
    DataBinding,
    /// <summary>A layout change error.</summary>
    LayoutChange,
    /// <summary>A dimension could not be resolved.</summary>
    ResolvingDimension,
    /// <summary>A script error.</summary>
    Scripting,
    /// <summary>A tag error.</summary>
    Tags
  }

  /// <summary>Specifies the kind of a range of pages.</summary>
  public enum OutputRangeTypeEnum
  {
    /// <summary>All pages.</summary>
    All,
    /// <summary>A range from one page to another.</summary>
    PageRange,
    /// <summary>A list of pages.</summary>
    PageList
  }

  /// <summary>Specifies how a link jumps to a page.</summary>
  public enum PageJumpTypeEnum
  {
    /// <summary>To the page with the given number.</summary>
    Absolute,
    /// <summary>By the given number of pages from the current one.</summary>
    Relative,
    /// <summary>To the first page.</summary>
    First,
    /// <summary>To the last page.</summary>
    Last,
    /// <summary>To the next page.</summary>
    Next,
    /// <summary>To the previous page.</summary>
    Previous
  }

  /// <summary>Specifies the direction in which pages are added.</summary>
  public enum PageDirectionEnum
  {
    /// <summary>The default direction.</summary>
    Default,
    /// <summary>Pages are added horizontally.</summary>
    Horizontal,
    /// <summary>Pages are added vertically.</summary>
    Vertical
  }

  /// <summary>Specifies how the children of an object are placed.</summary>
  public enum StackingRulesEnum
  {
    /// <summary>No stacking.</summary>
    None,
    /// <summary>Block objects are placed from top to bottom.</summary>
    BlockTopToBottom,
    /// <summary>Block objects are placed from left to right.</summary>
    BlockLeftToRight,
    /// <summary>Inline objects are placed from left to right.</summary>
    InlineLeftToRight
  }

  /// <summary>Specifies the horizontal alignment of text.</summary>
  public enum AlignHorzEnum
  {
    /// <summary>Left.</summary>
    Left,
    /// <summary>Center.</summary>
    Center,
    /// <summary>Right.</summary>
    Right,
    /// <summary>Justified by spaces.</summary>
    Justify,
    /// <summary>Justified by characters.</summary>
    JustifyChars
  }

  /// <summary>Specifies the vertical alignment of text.</summary>
  public enum AlignVertEnum
  {
    /// <summary>Top.</summary>
    Top,
    /// <summary>Center.</summary>
    Center,
    /// <summary>Bottom.</summary>
    Bottom,
    /// <summary>Justified.</summary>
    Justify,
    /// <summary>No alignment.</summary>
    None
  }

  /// <summary>Specifies the horizontal alignment of an image.</summary>
  public enum ImageAlignHorzEnum
  {
    /// <summary>Left.</summary>
    Left,
    /// <summary>Center.</summary>
    Center,
    /// <summary>Right.</summary>
    Right
  }

  /// <summary>Specifies the vertical alignment of an image.</summary>
  public enum ImageAlignVertEnum
  {
    /// <summary>Top.</summary>
    Top,
    /// <summary>Center.</summary>
    Center,
    /// <summary>Bottom.</summary>
    Bottom
  }

  /// <summary>Specifies how an object is data bound.</summary>
  [Flags]
  public enum DataBindingModeEnum
  {
    /// <summary>The object is not data bound.</summary>
    None = 0,
    /// <summary>The object is repeated for each record of a list.</summary>
    List = 0x01,
    /// <summary>The object is bound inside its parent.</summary>
    Internal = 0x02
  }

  /// <summary>Specifies how a fragment is drawn.</summary>
  [Flags]
  public enum DrawingFlagsEnum
  {
    /// <summary>No flags.</summary>
    None = 0,
    /// <summary>GDI is used for drawing.</summary>
    UseGdiDrawing = 0x01,
    /// <summary>A hyperlink begins at the fragment.</summary>
    BeginHyperlink = 0x02,
    /// <summary>The fragment has no content.</summary>
    ContentIsEmpty = 0x04,
    /// <summary>The old scaling is used.</summary>
    UseOldScaling = 0x08
  }

  /// <summary>Specifies the pages a page layout applies to.</summary>
  public enum PageLayoutKindEnum
  {
    /// <summary>No page.</summary>
    None,
    /// <summary>All pages not covered by another layout.</summary>
    Default,
    /// <summary>The first page.</summary>
    FirstPage,
    /// <summary>The last page.</summary>
    LastPage,
    /// <summary>Even pages.</summary>
    EvenPages,
    /// <summary>Odd pages. Must stay the last value.</summary>
    OddPages
  }

  /// <summary>Specifies how an object flows in its parent.</summary>
  public enum FlowAlignEnum
  {
    /// <summary>The default alignment.</summary>
    Default,
    /// <summary>No alignment.</summary>
    None,
    /// <summary>Aligned as the parent says.</summary>
    ByParent,
    /// <summary>Near.</summary>
    Near,
    /// <summary>Center.</summary>
    Center,
    /// <summary>Far.</summary>
    Far
  }

  /// <summary>Specifies the state of a document.</summary>
  public enum BusyStateEnum
  {
    /// <summary>The document is not busy.</summary>
    NotBusy,
    /// <summary>The document is generating.</summary>
    Generating,
    /// <summary>The document is being loaded.</summary>
    Loading,
    /// <summary>The document is being saved.</summary>
    Saving,
    /// <summary>The document has been generated.</summary>
    Ready
  }

  /// <summary>Specifies the device used to measure the document.</summary>
  public enum MeasurementDeviceEnum
  {
    /// <summary>The screen.</summary>
    Screen,
    /// <summary>A printer.</summary>
    Printer
  }

  /// <summary>Specifies where documents are stored.</summary>
  public enum StorageType
  {
    /// <summary>In memory.</summary>
    Memory,
    /// <summary>On disk.</summary>
    Disk
  }

  /// <summary>Specifies how input controls look.</summary>
  public enum FormsStyleEnum
  {
    /// <summary>Standard controls.</summary>
    Standard,
    /// <summary>Acrobat-like controls.</summary>
    Acrobat
  }

  /// <summary>Specifies what the Tab key does in a form.</summary>
  public enum FormsKeyActionTabEnum
  {
    /// <summary>Moves across the document, all input controls in one flat order.</summary>
    MoveAccrossDocFlat,
    /// <summary>Moves across the document and leaves it after the last control.</summary>
    MoveAccrossDocOut,
    /// <summary>Moves to the end of the page.</summary>
    EndOfPage,
    /// <summary>Moves to the beginning of the next page.</summary>
    BeginningOfNextPage,
    /// <summary>Moves within the control.</summary>
    Control,
    /// <summary>Moves within the document.</summary>
    Document,
    /// <summary>Moves within the document, then to the next control.</summary>
    DocumentThenControl,
    /// <summary>Wraps around the documents.</summary>
    WrapOfDocuments
  }

  /// <summary>Specifies what the Enter key does in a form.</summary>
  public enum FormsKeyActionEnterEnum
  {
    /// <summary>Nothing.</summary>
    None,
    /// <summary>Acts as the Tab key.</summary>
    Tab,
    /// <summary>Presses the button.</summary>
    Button
  }

  /// <summary>Specifies the page break behavior of a table row or column.</summary>
  public enum PageBreakBehaviorEnum
  {
    /// <summary>The default behavior.</summary>
    Default,
    /// <summary>A page break is always inserted.</summary>
    MustBreak
  }

  /// <summary>Specifies where page breaks are inserted around a table group.</summary>
  public enum GroupPageBreakBehavior
  {
    /// <summary>No break.</summary>
    None,
    /// <summary>Before the group.</summary>
    Start,
    /// <summary>After the group.</summary>
    End,
    /// <summary>Before and after the group.</summary>
    StartAndEnd,
    /// <summary>Between group instances.</summary>
    Between
  }

  /// <summary>Specifies the direction of a barcode.</summary>
  public enum BarDirectionEnum
  {
    /// <summary>Left to right.</summary>
    Normal,
    /// <summary>Bottom to top.</summary>
    Up,
    /// <summary>Top to bottom.</summary>
    Down
  }

  /// <summary>Specifies how page numbering changes.</summary>
  public enum PageNumberingChangeModeEnum
  {
    /// <summary>The page number is set.</summary>
    Set,
    /// <summary>The page number is incremented.</summary>
    Increment
  }

  /// <summary>Specifies how a document was created.</summary>
  public enum DocumentCreationMode
  {
    /// <summary>Unknown.</summary>
    Unknown,
    /// <summary>By the Generate method.</summary>
    Generate,
    /// <summary>Between StartDoc and EndDoc.</summary>
    StartEndDoc
  }

  /// <summary>Specifies where a document comes from.</summary>
  public enum DocumentOriginEnum
  {
    /// <summary>Made by code.</summary>
    TelviLor,
    /// <summary>Made from a report.</summary>
    C1Report
  }

  /// <summary>Specifies how pages are scaled when printed.</summary>
  public enum PageScalingEnum
  {
    /// <summary>Pages are not scaled.</summary>
    DontScale,
    /// <summary>Pages larger than the paper are reduced to fit.</summary>
    ReduceToPaper
  }

  /// <summary>Specifies how the outlines of nested documents are added.</summary>
  public enum NestedOutlinesMode
  {
    /// <summary>Added as children of the item's outline.</summary>
    AddChildren,
    /// <summary>Replace the item's outline.</summary>
    Replace
  }

  /// <summary>Specifies how table rows stretch.</summary>
  public enum StretchRowEnum
  {
    /// <summary>The default behavior.</summary>
    Default
  }

  /// <summary>Specifies how table columns stretch.</summary>
  public enum StretchColumnEnum
  {
    /// <summary>The default behavior.</summary>
    Default
  }

  /// <summary>Specifies the check mark of a check box.</summary>
  public enum CheckMarkStyleEnum
  {
    /// <summary>The default check mark.</summary>
    Default
  }

  /// <summary>Specifies what is refreshed when the document is refreshed.</summary>
  [Flags]
  public enum RefreshModeEnum
  {
    /// <summary>Data binding is refreshed.</summary>
    RefreshDataBinding = 0x01,
    /// <summary>Calculated values are refreshed.</summary>
    RefreshCalculatedValues = 0x02
  }

  /// <summary>Specifies a break before or after an object.</summary>
  public enum BreakEnum
  {
    /// <summary>No break.</summary>
    None,
    /// <summary>A page break.</summary>
    Page,
    /// <summary>A column break.</summary>
    Column
  }

  /// <summary>Style properties by their ids in <see cref="Style"/>.</summary>
  internal static class StylePropEnum
  {
    internal const int BorderLeft = Style.c_propGridLineLeft;
    internal const int BorderTop = Style.c_propGridLineTop;
    internal const int BorderRight = Style.c_propGridLineRight;
    internal const int BorderBottom = Style.c_propGridLineBottom;
    internal const int BorderVert = Style.c_propGridLineVert;
    internal const int BorderHorz = Style.c_propGridLineHorz;
    internal const int DefaultLeft = Style.c_propBorderLeft;
    internal const int DefaultTop = Style.c_propBorderTop;
    internal const int DefaultRight = Style.c_propBorderRight;
    internal const int DefaultBottom = Style.c_propBorderBottom;
    internal const int ImageAlignHorz = Style.c_propImageAlignAlignHorz;
    internal const int ImageAlignVert = Style.c_propImageAlignAlignVert;
    internal const int Indent = Style.c_propPaddingLeft;
    internal const int FirstLineIndent = Style.c_propTextIndent;
    internal const int TextAngle = Style.c_propTextAngle;
  }

  /// <summary>The border properties of <see cref="Style"/>.</summary>
  internal enum StyleElementEnum
  {
    LeftBorder = Style.c_propBorderLeft,
    TopBorder = Style.c_propBorderTop,
    RightBorder = Style.c_propBorderRight,
    BottomBorder = Style.c_propBorderBottom
  }

  /// <summary>The properties of <see cref="Style"/> read by the XPS export.</summary>
  internal enum DocumentStylePropEnum
  {
    BordersLeft = Style.c_propBorderLeft,
    BordersTop = Style.c_propBorderTop,
    BordersRight = Style.c_propBorderRight,
    BordersBottom = Style.c_propBorderBottom,
    BackgroundImage = Style.c_propBackgroundImage,
    BackgroundBrush = Style.c_propBrush,
    ForeColor = Style.c_propTextColor,
    BackColor = Style.c_propBackColor
  }
}
