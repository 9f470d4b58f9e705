namespace C1.FenleVel
{
  /// <summary>
  /// Specifies the control that will be used to display tag list entries.
  /// </summary>
  public enum TagListInputParamsTypeEnum
  {
    /// <summary>
    /// The tag list will be displayed as a list box. 
    /// </summary>
    ListBox,
    /// <summary>
    /// The tag list will be displayed as a combo box.  
    /// </summary>
    ComboBox
  }
}
