using System;
using TorveRexAcrofieldType = C1.TorveRex.TorveRexAcrofieldType;
using TorveRexAcrofieldFlags = C1.TorveRex.TorveRexAcrofieldFlags;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Design;
using System.Xml.Serialization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Design;
using C1.FenleVel.Scripting;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents a text box control in PrintDocument.  You can use it to get and set text.
	/// </summary>
  public class RenderInputText : RenderInputBase
  {
    #region internal(NativeSerialization)
    /// <summary>
    /// These are the same flag bit values as the combo box, but they belong to a separate class
    /// hierarchy.
    /// </summary>
    internal const int c_FlgAcceptReturn = 0x40;
    internal const int c_FlgBorderNotVisible = 0x80;
    internal const int c_FlgMaxRenderInputTextBox = 0x100;
    [XmlAttribute("Text")]
    private string _text;
    [XmlAttribute("PasswordChar"), System.ComponentModel.DefaultValue('\0')]
    char _passwordChar;
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal const int c_pidFirst = 2001;
    private const int c_pidText = 2001;
    /// <summary>
    /// Ids 2001 and 2002 are laid out like the combo box ids; subclasses start at 2003.
    /// </summary>
    private const int c_pidPasswordChart = 2002;
    #endregion

    #region ctor
    /// <summary>
    /// Initializes a new instance of the RenderInputText class.
    /// </summary>
    public RenderInputText()
      : this((TelviLor)null)
    {
    }

    public RenderInputText(string text)
      : this((TelviLor)null, text)
    {
    }
    #endregion

    #region internal implementations
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public RenderInputText(TelviLor document)
      : base(document)
    {
    }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public RenderInputText(TelviLor document, string text)
      : this(document)
    {
      this.Text = text;
    }

    internal override void NS_Serialize(C1WriterBase writer)
    {
      base.NS_Serialize(writer);
      writer.WriteStringPropIfNotEmpty(c_pidText, _text);
      writer.WriteCharProp(c_pidPasswordChart, this._passwordChar, '\0');
    }

    internal override void NS_DeserializeProp(C1ReaderBase reader)
    {
      switch (reader.PropId)
      {
        case c_pidText:
          _text = reader.ReadString();
          break;
        case c_pidPasswordChart:
          _passwordChar = reader.ReadChar();
          break;
        default:
          base.NS_DeserializeProp(reader);
          break;
      }
    }
    #endregion

    #region Override
    protected override RenderObject CreateSame()
    {
      return new RenderInputText(this.Document);
    }

    protected override Cursor GetDefaultCursor()
    {
      return Cursors.IBeam;
    }
    #endregion

    #region public methods
    /// <summary>
    /// Copy the specified attributes.
    /// </summary>
    /// <param name="source">Source object.</param>
    /// <param name="assignDataBinding">Copy value of <see cref="DataField"/> property.</param>
    /// <param name="assignChildren">Copy all children controls.</param>
    /// <param name="assignAnchors">Copy value of <see cref="RenderObject.HorzAnchor"/> and <see cref="RenderObject.VertAnchor"/> properties.</param>
    /// <param name="assignHyperlink">Copy value of <see cref="Hyperlink"/> property.</param>
    /// <param name="assignName">Copy value of <see cref="Name"/> property.</param>
    /// <param name="assignStyle">Copy <see cref="Style"/> property.</param>
    public override void AssignFrom(RenderObject source, bool assignDataBinding, bool assignChildren, bool assignAnchors, bool assignHyperlink, bool assignName, bool assignStyle)
    {
      base.AssignFrom(source, assignDataBinding, assignChildren, assignAnchors, assignHyperlink, assignName, assignStyle);
      RenderInputText src = source as RenderInputText;
      if (src != null)
      {
        this._passwordChar = src._passwordChar;
        this._text = src._text;
      }
    }

    /// <summary>
    /// Gets or sets the text associated with the RenterTextBox.
    /// </summary>
    public string Text
    {
      get { return _text == null ? String.Empty : _text; }
      set 
      {
        // OnValueChanged fires only on a real change of the stored field, so null and "" are
        // treated as different values.
        if (_text != value)
        {
          _text = value;
          OnValueChanged();
        }
      }
    }

    /// <summary>
    /// Gets or sets the character used to mask characters of a password in a RenderTextBox control.
    /// </summary>
    public char PasswordChar
    {
      get { return this._passwordChar; }
      set { this._passwordChar = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this RenderInputText control accepts multiple lines of typed text.
    /// </summary>
    [Obsolete("Not supported")]
    public bool AcceptsReturn
    {
      get
      {
        return GetFlag(c_FlgAcceptReturn);
      }
      set
      {
        SetFlag(c_FlgAcceptReturn, value);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whther a border is display around the RenderInputText.
    /// </summary>
    public bool BorderVisible
    {
      get
      {
        return !GetFlag(c_FlgBorderNotVisible);
      }
      set
      {
        SetFlag(c_FlgBorderNotVisible, !value);
      }
    }
    #endregion

    #region base implementation
    protected override object GetValue()
    {
      return this.Text;
    }

    protected override void SetValue(object value)
    {
      this.Text = value as string;
    }

    protected override Type GetControlType()
    {
      return typeof(ScalableTextBox);
    }

    protected override void InitControl(Control control, IScriptContext context)
    {
      base.InitControl(control, context);
      ScalableTextBox sTextBox = control as ScalableTextBox;
      if (sTextBox != null)
      {
        // Multiline input is always turned off on the control, whatever the AcceptsReturn flag
        // holds.
        sTextBox.AcceptsReturn = false;
        sTextBox.ReadOnly = ReadOnly;
        sTextBox.BorderVisible = BorderVisible;
        sTextBox.PasswordChar = _passwordChar;
        sTextBox.Text = Text;
      }
    }

    internal override TorveRexAcrofieldType AcrofieldInfoGetFieldType(RenderFragment rf)
    {
      return TorveRexAcrofieldType.TextBox;
    }

    internal override TorveRexAcrofieldFlags AcrofieldInfoGetFlags(RenderFragment rf)
    {
      TorveRexAcrofieldFlags flags = base.AcrofieldInfoGetFlags(rf);
      // A nonzero mask character makes the exported PDF field a password field.
      if (_passwordChar != '\0')
        flags |= TorveRexAcrofieldFlags.Password;
      return flags;
    }

    internal override string AcrofieldInfoGetValue(RenderFragment rf)
    {
      // This returns the raw field, which can be null when no text was ever set.
      return _text;
    }
    internal override bool AcrofieldInfoGetBorderVisible(RenderFragment rf)
    {
      return BorderVisible;
    }
    #endregion base implementation

    #region Accessablity
    public override bool IsResetSelectionNeeded()
    {
      return true;
    }

    /// <summary>
    /// Calculates the best fitting size for a RenderInputText
    /// </summary>
    /// <param name="context">Script context.</param>
    /// <param name="width">Indicates the width available.</param>
    /// <param name="height">Indicates the height value to use.</param>
    public override void GetAutoSize(IScriptContext context, ref int width, ref int height)
    {
      // The size is measured from the current text and border only; the incoming width and height
      // are overwritten.
      using (Style.FontRef font = Style.GetFont(context))
      {
        System.Drawing.Size sz = ScalableTextBox.GetAutoSize(Text, (System.Drawing.Font)font, BorderVisible);
        width = sz.Width;
        height = sz.Height;
      }
    }
    #endregion


  }
}
