using System;
using TorveRexAcrofieldType = C1.TorveRex.TorveRexAcrofieldType;
using TorveRexAcrofieldFlags = C1.TorveRex.TorveRexAcrofieldFlags;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Design;
using C1.FenleVel.Scripting;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents a button that allows the user to select a single option from a group of options.
	/// </summary>
  public class RenderInputRadioButton : RenderInputButtonBase
  {
    #region internal(NativeSerialization)
    /// <summary>
    /// The radio button uses the same flag layout as the check box: 0x40 for checked, and 0x80 as
    /// the first free bit for subclasses.
    /// </summary>
    internal const int c_flgChecked = 0x40;
    internal const int c_flgMaxRenderInputRadioButton = 0x80;
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal const int c_pidFirst = 3001;
    /// <summary>
    /// Ids 3001 and 3002 only need to be unique along this class's own base chain.
    /// </summary>
    private const int c_pidGroupIndex = 3001;
    private const int c_pidCheckAlign = 3002;
    #endregion

    #region ctor
    /// <summary>
    /// Initializes a new instance of the RenderInputRadioButton class.
    /// </summary>
    public RenderInputRadioButton()
      : this((TelviLor)null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the RenderInputRadioButton class with the specified string.
    /// </summary>
    /// <param name="text">String shown to the right of the radio button.</param>
    public RenderInputRadioButton(string text)
      : this((TelviLor)null, text)
    {
    }

    /// <summary>
    /// Initializes a new instance of the RenderInputRadioButton class with the specified name and string.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="text">String shown to the right of the radio button.</param>
    public RenderInputRadioButton(string name, string text)
      : this((TelviLor)null, name, text)
    {
    }

    /// <summary>
    /// Initializes a new instance of the RenderInputRadioButton class with the specified name, string and group index.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="text">String shown to the right of the radio button.</param>
    /// <param name="groupIndex">Determines which radio buttons are members of the same group.</param>
    public RenderInputRadioButton(string name, string text, int groupIndex)
      : this((TelviLor)null, name, text, groupIndex)
    {
    }

    /// <summary>
    /// Initializes a new instance of the RenderInputRadioButton class with the specified string and group index.
    /// </summary>
    /// <param name="text">String shown to the right of the radio button.</param>
    /// <param name="groupIndex">Determines which radio buttons are members of the same group.</param>
    public RenderInputRadioButton(string text, int groupIndex)
      : this((TelviLor)null, text, groupIndex)
    {
    }
    #endregion

    #region Fields
    /// <summary>
    /// Determines which radio buttons are members of the same group.
    /// </summary>
    [XmlAttribute("GroupIndex"), System.ComponentModel.DefaultValue(-1)]
    int _groupIndex = -1;
    /// <summary>
    /// Specifies the location of the checkbox on the radio button.
    /// </summary>
    [XmlAttribute("CheckAlign")]
    [System.ComponentModel.DefaultValue(ContentAlignment.MiddleLeft)]
    ContentAlignment _checkAlign = ContentAlignment.MiddleLeft;
    #endregion

    #region internal implementations
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public RenderInputRadioButton(TelviLor document)
      : base(document)
    {
    }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public RenderInputRadioButton(TelviLor document, string text)
      : this(document)
    {
      this.Text = text;
    }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public RenderInputRadioButton(TelviLor document, string name, string text)
      : this(document, text)
    {
      this.Name = name;
    }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public RenderInputRadioButton(TelviLor document, string name, string text, int groupIndex)
      : this(document, name, text)
    {
      this._groupIndex = groupIndex;
    }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public RenderInputRadioButton(TelviLor document, string text, int groupIndex)
      : this(document, text)
    {
      this._groupIndex = groupIndex;
    }

    internal override void NS_Serialize(C1WriterBase writer)
    {
      base.NS_Serialize(writer);
      // A group index of -1 is the default and is not written.
      writer.WriteIntProp(c_pidGroupIndex, _groupIndex, -1);
      writer.WriteEnumProp(c_pidCheckAlign, (long)_checkAlign, (long)ContentAlignment.MiddleLeft);
    }
    internal override void NS_DeserializeProp(C1ReaderBase reader)
    {
      switch (reader.PropId)
      {
        case c_pidGroupIndex:
          _groupIndex = reader.ReadInt();
          break;
        case c_pidCheckAlign:
          _checkAlign = (ContentAlignment)reader.ReadEnum();
          break;
        default:
          base.NS_DeserializeProp(reader);
          break;
      }
    }

    /// <summary>
    /// This walks the tree depth-first and clears every other radio button in the same group. this
    /// and rirb are skipped, and the children of every node are still visited.
    /// </summary>
    private void ResetChecked(RenderObject ro, RenderInputRadioButton rirb,int groupIndex)
    {
      if (ro != this)
      {
        RenderInputRadioButton radio = ro as RenderInputRadioButton;
        if (radio != null && radio.GroupIndex == groupIndex && radio != rirb)
          radio.Checked = false;
      }
      if (ro.HasChildren)
      {
        foreach (RenderObject rf in ro.Children)
        {
          ResetChecked(rf, rirb, groupIndex);
        }
      }
    }
    #endregion

    #region overrides
    protected override RenderObject CreateSame()
    {
      return new RenderInputRadioButton(this.Document);
    }

    protected override void InitRenderObject()
    {
      base.InitRenderObject();
    }

    protected override ContentAlignment GetDefaultTextAlign()
    {
      return ContentAlignment.MiddleLeft;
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
      // GroupIndex is copied, but the checked state comes only through the base flags, so a copy
      // can end up checked alongside the original.
      base.AssignFrom(source, assignDataBinding, assignChildren, assignAnchors, assignHyperlink, assignName, assignStyle);
      RenderInputRadioButton src = source as RenderInputRadioButton;
      if (src != null)
      {
        _checkAlign = src._checkAlign;
        _groupIndex = src._groupIndex;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether a RenderInputRadioButton is in the checked state.
    /// </summary>
    public bool Checked
    {
      get
      {
        return GetFlag(c_flgChecked);
      }
      set
      {
        if (Checked != value)
        {
          SetFlag(c_flgChecked, value);
          OnValueChanged();
          // Only setting the button to true clears the others in its group, and only when the
          // button belongs to a document. Each button cleared this way raises its own
          // OnValueChanged.
          if (this.Document != null && value)
          {
            foreach (PageLayout pl in Document.PageLayouts)
            {
              if (pl != null)
              {
                if (pl.PageFooter != null)
                  ResetChecked(pl.PageFooter, this, GroupIndex);
                if (pl.PageHeader != null)
                  ResetChecked(pl.PageHeader, this, GroupIndex);
                if (pl.Watermark != null)
                  ResetChecked(pl.Watermark, this, GroupIndex);
                if (pl.Overlay != null)
                  ResetChecked(pl.Overlay, this, GroupIndex);
              }
            }
            // Header, footer, watermark and overlay objects of every page layout are searched as
            // well as the body, so a group can span them.
            if (Document.Body.HasChildren)
            {
              foreach (RenderObject rfBody in Document.Body.Children)
              {
                ResetChecked(rfBody, this, GroupIndex);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the horizontal and vertical alignment of the checkbox on the RenderInputRadioButton.
    /// </summary>
    public ContentAlignment CheckAlign
    {
      get
      {
        return _checkAlign;
      }
      set
      {
        _checkAlign = value;
      }
    }

    /// <summary>
    /// Gets or sets the group index of a radio button.
    /// </summary>
    public int GroupIndex
    {
      get
      {
        return _groupIndex;
      }
      set
      {
        _groupIndex = value;
      }
    }
    #endregion

    #region base implementations
    protected override object GetValue()
    {
      return Checked;
    }

    protected override void SetValue(object value)
    {
      Checked = (bool)value;
    }

    protected override Type GetControlType()
    {
      return typeof(ScalableRadioButton);
    }


    /// <summary>
    /// GroupIndex is passed to the on-screen control so that buttons in the same group can exclude
    /// each other.
    /// </summary>
    protected override void InitControl(Control control, IScriptContext context)
    {
      base.InitControl(control, context);
      ScalableRadioButton rb = control as ScalableRadioButton;
      if (rb != null)
      {
        rb.ReadOnly = ReadOnly;
        rb.Checked = Checked;
        rb.CheckAlign = _checkAlign;
        rb.GroupIndex = _groupIndex;        
      }
    }

    internal override string AcrofieldInfoGetOtherInfo(RenderFragment rf)
    {
      return Text;
    }

    internal override string AcrofieldInfoGetValue(RenderFragment rf)
    {
      return Checked ? "True" : "False";
    }

    internal override TorveRexAcrofieldType AcrofieldInfoGetFieldType(RenderFragment rf)
    {
      return TorveRexAcrofieldType.RadioButton;
    }

    internal override TorveRexAcrofieldFlags AcrofieldInfoGetFlags(RenderFragment rf)
    {
      return base.AcrofieldInfoGetFlags(rf);
    }

    /// <summary>
    /// The group index is exported so that the PDF export can group the radio buttons; -1 means the
    /// button is in no group.
    /// </summary>
    internal override int AcrofieldInfoGetGroupIndex(RenderFragment rf)
    {
      return GroupIndex;
    }
    #endregion

    #region Accessiblity
    /// <summary>
    /// Calculates the best fitting size for a RenderInputRadioButton
    /// </summary>
    /// <param name="context">Script context.</param>
    /// <param name="width">Indicates the width available.</param>
    /// <param name="height">Indicates the height value to use.</param>
    public override void GetAutoSize(IScriptContext context, ref int width, ref int height)
    {
      using (Style.FontRef font = Style.GetFont(context))
      {
        System.Drawing.Size sz = ScalableRadioButton.GetAutoSize(Text, (System.Drawing.Font)font, TextAlign, _checkAlign);
        width = sz.Width;
        height = sz.Height;
      }
    }
    #endregion
  }
}
