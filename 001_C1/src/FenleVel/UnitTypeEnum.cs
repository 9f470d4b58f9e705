namespace C1.FenleVel
{
  /// <summary>
  /// Specifies the units of size.
  /// </summary>
  public enum UnitTypeEnum
  {
    /// <summary>
    /// (Not used)
    /// </summary>
    Default,
    /// <summary>Size is in hundredths of an inch (1/100 of inch, same as hundredth).</summary>
    Document,
    /// <summary>Size is in inches.</summary>
    Inch,
    /// <summary>Size is in millimeters.</summary>
    Mm,
    /// <summary>Size is in sixth of an inch (1/6 of inch).</summary>
    Pica,
    /// <summary>Size is in device dependent units, which are usually pixels.</summary>
    Pixel,
    /// <summary>Size is in printer's points (1/72 of inch).</summary>
    Point,
    /// <summary>
    /// Size is in twentieth of a printer's point (1/1440 of inch).
    /// </summary>
    Twip, 
    /// <summary>
    /// Size is in in thousandth-inch, half-point units (1/2000 of inch),
    /// used to measure font sizes.
    /// </summary>
    InHs,
    /// <summary>
    /// Size is in screen-dependent display units, usually 1/96 of inch.
    /// </summary>
    Display,
    /// <summary>
    /// Size is in centimeters.
    /// </summary>
    Cm,
    /// <summary>
    /// Size as em of the current font.
    /// </summary>
    Em,
    /// <summary>
    /// Size as ex of the current font.
    /// </summary>
    Ex,
    /// <summary>
    /// Size as line spacing of the current font
    /// </summary>
    LineSpacing,
    /// <summary>
    /// Size is in the units of the browser showing an HTML export (its pixels); it is converted
    /// from and to other units through Document and Pixel.
    /// </summary>
    Browser
  }
}
