using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using C1.FenleVel.Localization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Serialization;

namespace C1.FenleVel
{
  /// <summary>
  /// Represents the content area, framed by two optional headers.
  /// </summary>
  public class RenderArea : RenderObject
  {
    #region Fields

    /// <summary>
    /// Headers must be children of this area; the reference points into Children rather than owning
    /// a separate object.
    /// </summary>
    [C1Reference]
    [XmlAttribute("HeaderVert")]
    private RenderObject _headerVert = null;
    [C1Reference]
    [XmlAttribute("HeaderHorz")]
    private RenderObject _headerHorz = null;

    #endregion

    #region Native serializable constants

    private const int c_pidHeaderVert = 1001;
    private const int c_pidHeaderHorz = 1002;

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal const int c_pidFirst = 1001;

    #endregion

    #region Object model

    /// <summary>
    /// Initializes a new instance of the <see cref="C1.FenleVel.RenderArea" /> class.
    /// </summary>
    public RenderArea()
      : this(null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="C1.FenleVel.RenderArea" /> class for the specified <see cref="C1.FenleVel.TelviLor" />.
    /// </summary>
    /// <param name="document">The owner document.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RenderArea(TelviLor document)
      : base(document)
    {
    }

    #endregion

    #region Native serializable methods

    internal override void NS_Serialize(C1WriterBase writer)
    {
      base.NS_Serialize(writer);
      writer.WriteRefProp(c_pidHeaderVert, _headerVert);
      writer.WriteRefProp(c_pidHeaderHorz, _headerHorz);
    }

    internal override void NS_DeserializeProp(C1ReaderBase reader)
    {
      switch (reader.PropId)
      {
        case c_pidHeaderVert:
          reader.ReadRef(v => _headerVert = (RenderObject)v);
          break;
        case c_pidHeaderHorz:
          reader.ReadRef(v => _headerHorz = (RenderObject)v);
          break;
        default:
          base.NS_DeserializeProp(reader);
          break;
      }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Finds the header in this copy by the position the source header has among the source
    /// children, so children must be copied in the same order first.
    /// </summary>
    private void AssignHeader(RenderArea source, RenderObject sourceHeader, out RenderObject header)
    {
      // With no children copied, no header can be matched, so the header is cleared.
      if (sourceHeader == null || !HasChildren)
      {
        header = null;
        return;
      }

      int index = source.Children.IndexOf(sourceHeader);
      // An index outside this object's children (header not found in the source, or fewer children
      // copied) leaves the header null.
      if (index >= 0 && index < this.Children.Count)
      {
        header = this.Children[index];
        return;
      }

      header = null;
    }

    #endregion

    #region Overrides

    /// <exclude/>
    protected override RenderObject CreateSame()
    {
      return new RenderArea(this.Document);
    }

    /// <exclude/>
    protected override int GetDefaultFlags()
    {
      return base.GetDefaultFlags() | 2 | 1;
    }

    /// <exclude/>
    protected override SplitBehaviorEnum GetDefaultSplitHorzBehavior()
    {
      return SplitBehaviorEnum.SplitIfNeeded;
    }

    /// <exclude/>
    protected override SplitBehaviorEnum GetDefaultSplitVertBehavior()
    {
      return SplitBehaviorEnum.SplitIfNeeded;
    }

    /// <exclude/>
    protected override Unit GetDefaultWidth()
    {
      return new Unit(LengthRef.Predefined.ParentWidth);
    }

    /// <summary>
    /// Assigns the contents of a given render object to this render object.
    /// </summary>
    /// <param name="source">The reference to the object being assigned.</param>
    /// <param name="assignDataBinding">Determines whether to assign the <see cref="P:C1.FenleVel.RenderObject.DataBinding"/> property value.</param>
    /// <param name="assignChildren">Determines whether to assign the <see cref="P:C1.FenleVel.RenderObject.Children"/> collection.</param>
    /// <param name="assignAnchors">Determines whether to assign the <see cref="P:C1.FenleVel.RenderObject.Anchor"/> collection.</param>
    /// <param name="assignHyperlink">Determines whether to assign the <see cref="P:C1.FenleVel.RenderObject.Hyperlink"/> property value.</param>
    /// <param name="assignName">Determines whether to assign the <see cref="P:C1.FenleVel.RenderObject.Name"/> property value.</param>
    /// <param name="assignStyle">Determines whether to assign the <see cref="P:C1.FenleVel.RenderObject.Style"/> property value.</param>
    /// <remarks>
    /// This method overrides the base method.
    /// </remarks>
    public override void AssignFrom(RenderObject source, bool assignDataBinding, bool assignChildren, bool assignAnchors, bool assignHyperlink, bool assignName,
      bool assignStyle)
    {
      // Children are assigned by the base call first; AssignHeader depends on them already being
      // present.
      base.AssignFrom(source, assignDataBinding, assignChildren, assignAnchors, assignHyperlink, assignName, assignStyle);

      RenderArea t = source as RenderArea;
      if (t != null)
      {
        AssignHeader(t, t.HeaderVert, out _headerVert);
        AssignHeader(t, t.HeaderHorz, out _headerHorz);
      }
    }

    #endregion

    #region Public & internal properties

    /// <summary>
    /// Gets or sets the object drawn by the area as the Vertical Header.
    /// </summary>
    public RenderObject HeaderVert
    {
      get { return _headerVert; }
      set
      {
        if (_headerVert == value)
        {
          return;
        }

        // An object owned by a different parent is rejected; an unparented object is adopted as a
        // child below.
        if (value != null && value.Parent != null && value.Parent != this)
        {
          throw new ArgumentException(Strings.RenderArea.Errors.OnlyChildCanBeHeader);
        }
        _headerVert = value;

        // Adding to Children keeps the rule that a header is always one of this area's children.
        if (_headerVert != null && _headerVert.Parent != this)
        {
          this.Children.Add(_headerVert);
        }
      }
    }

    /// <summary>
    /// Gets or sets the object drawn by the area as the Horizontal Header.
    /// </summary>
    public RenderObject HeaderHorz
    {
      get { return _headerHorz; }
      set
      {
        if (_headerHorz == value)
        {
          return;
        }

        if (value != null && value.Parent != null && value.Parent != this)
        {
          throw new ArgumentException(Strings.RenderArea.Errors.OnlyChildCanBeHeader);
        }

        _headerHorz = value;
        if (_headerHorz != null && _headerHorz.Parent != this)
        {
          this.Children.Add(_headerHorz);
        }
      }
    }

    #endregion

    #region RenderObject Members

    internal override RenderFragment InternalBuildFragment()
    {
      RenderFragment mainFragment = new RenderAreaFragment(this);
      BuildMainFragmentProcessChildren(mainFragment);
      return mainFragment;
    }

    internal override FragmentResolvedInfo CreateResolvedInfo()
    {
      return new AreaResolvedInfo(this);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    protected override void ResolveChildrenDataBinding(RenderObject copiesParent, OutlineNode parentOutline)
    {
      // The base call creates the copies' children first, then the headers are remapped by index
      // onto those copies.
      base.ResolveChildrenDataBinding(copiesParent, parentOutline);
      RenderArea t = copiesParent as RenderArea;
      if (t != null)
      {
        t.AssignHeader(this, this.HeaderVert, out t._headerVert);
        t.AssignHeader(this, this.HeaderHorz, out t._headerHorz);
      }
    }

    internal new AreaResolvedInfo ResolvedInfo
    {
      [DebuggerStepThrough]
      get { return (AreaResolvedInfo)base.ResolvedInfo; }
    }

    #endregion
  }
}
