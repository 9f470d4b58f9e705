namespace C1.FenleVel.Export
{
  /// <summary>
  /// Names after Automatic mirror the PDF PageMode names. Automatic is the zero member and so the
  /// default.
  /// </summary>
  public enum PageModeEnum
  {
    /// <summary>
    /// Behave based on Acrobat version.
    /// </summary>
    Automatic,

    /// <summary>
    /// Neither document outline nor thumbnail images visible.
    /// </summary>
    UseNone,
    /// <summary>
    /// Document outline visible based on C1DocumentOutline.
    /// </summary>
    UseOutlines,
    /// <summary>
    /// Thumbnail images visible.
    /// </summary>
    UseThumbs,

    /// <summary>
    /// Full-screen mode, with no menu bar, window controls, or any other window visible.
    /// Can be changed to any other mode by pressing Esc.
    /// </summary>
    FullScreen
  }

  /// <summary>
  /// ViewerDefault is zero and leaves layout to the viewer. The other members mirror the PDF
  /// PageLayout names.
  /// </summary>
  public enum PageLayoutEnum
  {
    /// <summary>
    /// Default page layout defined in Acrobat Reader.
    /// </summary>
    ViewerDefault,
    /// <summary>
    /// Display one page at a time.
    /// </summary>
    SinglePage,
    /// <summary>
    /// Display the pages in one column.
    /// </summary>
    OneColumn,
    /// <summary>
    /// Display the pages in two columns , with odd-numbered pages on the left.
    /// </summary>
    TwoColumnLeft,
    /// <summary>
    /// Display the pages in two columns, with odd-numbered pages on the right.
    /// </summary>
    TwoColumnRight
  }

}
