/*
 * Serves as the shared base for inline pieces of a paragraph and gives each one an optional
 * hyperlink, a lazily created style, user data and a lazily created table of calculated values. It
 * writes that state two ways: through XML attributes on the fields and helper properties, and
 * through native property ids handled by NS_Serialize and NS_DeserializeProp. Its location comes
 * from the chain owner collection, then RenderParagraph, then Document. Its character offset is
 * the sum of the lengths of the siblings before it, and that offset is mapped to fragments, pages
 * and points for IDocumentLocation. The calculated link target is dropped by
 * ClearCalculatedValues, filled by ResolveCalculatedValues and read by GetLinkTarget and
 * ScriptContext.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using C1.FenleVel.Scripting;
using C1.FenleVel.DataBinding;
using System.Xml.Serialization;
using C1.FenleVel.Serialization;

namespace C1.FenleVel
{
  /// <summary>
  /// Base class for every paragraph inline element like Text, Image, Tab etc.
  /// </summary>
  /// <remarks>
  /// See also <see cref="RenderParagraph"/>.
  /// </remarks>
  [C1ClassSerialization(true)]
  public abstract class ParagraphObject : IStyleOwner, ICloneable, IOwnedCollectionItem, IDocumentLocation, C1.FenleVel.NativeSerialization.IC1NativeSerializable
  {
    #region XML serialization support 

    /// <summary>
    /// Copied by cloning in AssignFrom; native serialization writes it only when it is non-null.
    /// </summary>
    [XmlElement("Hyperlink")]
    C1Hyperlink _hyperlink = null;

    /// <summary>
    /// Stays null until the Style getter creates an inline style, so HasStyle and
    /// ShouldSerializeStyle test this field rather than the property.
    /// </summary>
    [XmlElement("Style")]
    [C1ReferenceDest]
    [C1TypeSerialization(C1TypeSerializationEnum.None)]
    Style _style;

    /// <summary>
    /// Read back with no expected type or existing instance, so whatever object was written is
    /// recreated as is.
    /// </summary>
    [XmlElement("UserData")]
    [C1TypeSerialization(C1TypeSerializationEnum.Default)]
    [C1CheckSerializable]
    [C1IgnoreDeserializeError]
    object _userData;

    [XmlAttribute("DataBindingDependedFlags")]
    decimal DataBindingDependedFlags
    {
      get
      {
        // An empty or absent table reports 0 instead of creating one.
        if (!HasCalculatedValues)
          return 0;
        return CalculatedValues.GetDataDependentFlags();
      }
      set
      {
        // Goes through CalculatedValues, so setting the flags during deserialization creates the
        // table even when no values follow.
        CalculatedValues.SetDataDependentFlags(value);
      }
    }

    [Obfuscation(Exclude = true)]
    [SmartAssembly.Attributes.DoNotObfuscate]
    bool ShouldSerializeDataBindingDependedFlags()
    {
      // Flags are written only when the table has entries, which matches the getter's 0 fallback.
      return HasCalculatedValues;
    }

    [XmlElement("CalculatedLinkTarget")]
    C1LinkTarget SerializeCalculatedLinkTarget
    {
      get
      {
        // Yields null when no link target is stored, because GetCalculatedValue returns null for a
        // missing key.
        return (C1LinkTarget)GetCalculatedValue(c_flgCVLinkTarget);
      }
      set
      {
        SetCalculatedValue(c_flgCVLinkTarget, value);
      }
    }

    [Obfuscation(Exclude = true)]
    [SmartAssembly.Attributes.DoNotObfuscate]
    bool ShouldSerializeCalculatedLinkTarget()
    {
      return HasCalculatedValue(c_flgCVLinkTarget);
    }

    #endregion Xml serialization support

    #region Native serialization support 

    [C1ParentReference]
    ParagraphObjectCollection _owner;

    // serialized property ids
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal const int c_pidFirst = 1;

    /// <summary>
    /// These ids are stored in serialized data and matched in NS_DeserializeProp; changing one
    /// makes existing data land in the wrong case or go unread.
    /// </summary>
    const int c_pidHyperlink = 1;
    const int c_pidStyle = 2;
    const int c_pidUserData = 3;
    const int c_pidCalculatedValues = 4;

    // custom serialize code
    internal virtual void NS_Serialize(NativeSerialization.C1WriterBase writer)
    {
      // Each property is written only when set, so on reading, an absent id leaves the field at
      // its constructed value.
      writer.WriteObjectPropIfNotNull(c_pidHyperlink, _hyperlink, false, false);
      writer.WriteStylePropIfNotEmpty(c_pidStyle, _style);
      writer.WriteObjectPropIfNotNull(c_pidUserData, _userData, false, false);
      writer.WriteObjectPropIfNotNull(c_pidCalculatedValues, _calculatedValues, false, false);
    }

    // custom deserialize code
    internal virtual void NS_Deserialize(NativeSerialization.C1ReaderBase reader)
    {
      // The owner is taken from the serializer's parent before any property is read; a parent of
      // another type makes this cast throw.
      _owner = (ParagraphObjectCollection)reader.Serializer.ParentObject;

      while (reader.ReadProp())
      {
        // Virtual dispatch lets a subclass handle its own ids and pass the rest down to this
        // method.
        NS_DeserializeProp(reader);
      }
    }

    internal virtual void NS_DeserializeProp(NativeSerialization.C1ReaderBase reader)
    {
      // An id not listed here is left unhandled by this method.
      switch (reader.PropId)
      {
        case c_pidHyperlink:
          // The current field is passed as the existing instance along with the expected type.
          _hyperlink = (C1Hyperlink)reader.ReadObject(_hyperlink, null, typeof(C1Hyperlink));
          break;
        case c_pidStyle:
          _style = reader.ReadStyle(_style);
          break;
        case c_pidUserData:
          _userData = reader.ReadObject(null, null, null);
          break;
        case c_pidCalculatedValues:
          _calculatedValues = (CalculatedValuesHashtable)reader.ReadObject(_calculatedValues, null, typeof(CalculatedValuesHashtable));
          break;
      }
    }

    #endregion Native serialization support 

    #region Constructor

    ///<overload>Initializes a new instance of the ParagraphObject class.</overload>
    ///<summary>
    /// Initializes a new instance of the ParagraphObject class.
    ///</summary>
    public ParagraphObject()
    { }
    #endregion

    ///<summary>
    /// Use only to determine if Serialization is needed.
    ///</summary>
    [Obfuscation(Exclude = true)]
    [SmartAssembly.Attributes.DoNotObfuscate]
    protected bool ShouldSerializeStyle()
    {
      // A style that was never created, or has nothing of its own, is not written.
      return _style != null && _style.ShouldSerialize();
    }

    internal virtual void GetFonts(TelviLor.UniqueFonts fonts)
    {
      // Only a created style is added, so reading fonts never forces style creation.
      if (_style != null)
        fonts.AddStyle(_style);
    }

    internal ParagraphObjectCollection OwnerInt
    {
      get { return _owner; }
      set { _owner = value; }
    }

    /// <summary>
    /// Assign values from other ParagraphObject to this one.
    /// </summary>
    /// <param name="source">Paragraph object source.</param>
    public virtual void AssignFrom(ParagraphObject source)
    {
      // Hyperlink
      if (source.Hyperlink != null)
        _hyperlink = source.Hyperlink.Clone();
      else
        _hyperlink = null;

      // Style
      if (source._style != null)
        Style.AssignNonInheritedFrom(source.Style);
      else
        _style = null;
    }

    /// <summary>
    /// Creates a new paragraph object with the same values as this one.
    /// </summary>
    /// <returns>
    /// A ParagraphObject that represents a copy of the paragraph object.
    /// </returns>
    public ParagraphObject Clone()
    {
      // Pairs with AssignFrom, which copies only the hyperlink and style in this base class; user
      // data and calculated values are not copied by it.
      ParagraphObject clone = CreateSame(); // it should be a clean-n-empty class of the same exact type
      clone.AssignFrom(this);
      return clone;
    }

    ///<summary>
    /// Gets or sets the hyperlink for this paragraph object.
    ///</summary>
    public C1Hyperlink Hyperlink
    {
      get { return _hyperlink; }
      set
      {
        _hyperlink = value;
      }
    }

    /// <summary>
    /// The advanced style to define the visual appearance of a paragraph object.
    /// </summary>
    public Style Style
    {
      get
      {
        // Reading Style always yields a non-null style and creates it on first access, which then
        // makes HasStyle true.
        if (_style == null)
          _style = Style.CreateInlineStyle(this);

        return _style;
      }
    }

    ///<summary>
    /// Gets the paragraph collection which the paragraph object is belonged to.
    ///</summary>
    public ParagraphObjectCollection Owner
    {
      get { return _owner; }
    }

    ///<summary>
    /// Gets the render paragraph which owns the paragraph object.
    ///</summary>
    public RenderParagraph RenderParagraph
    {
      // Null for an object that is not in a collection, and Document and the IStyleOwner members
      // depend on this.
      get { return _owner == null ? null : _owner.RenderParagraph; }
    }

    ///<summary>
    /// Gets the document in which the render object is located.
    ///</summary>
    public TelviLor Document
    {
      get
      {
        return this.RenderParagraph == null ? null : this.RenderParagraph.Document;
      }
    }

    ///<summary>
    /// Gets index of the paragraph object in the paragraph collection.
    ///</summary>
    public int IndexInOwner
    {
      get
      {
        // Linear search of the owner; -1 when unowned.
        return _owner != null ? _owner.IndexOf(this) : -1;
      }
    }

    ///<summary>
    /// Gets the character position of paragraph object in the plain text of a paragraph.
    ///</summary>
    public int PositionInText
    {
      get
      {
        if (Owner == null)
          return -1;

        // Adds the lengths of the siblings before this one: after a text of length 2 and a tab of
        // length 1, this object starts at 3. If the object is not found in its owner, the
        // paragraph's total length is returned.
        int ret = 0;
        foreach (ParagraphObject o in Owner)
        {
          if (o == this)
            break;
          ret += o.TextLength;
        }

        return ret;
      }
    }

    ///<summary>
    /// Gets count of involved characters in plain text.
    ///</summary>
    public int TextLength
    {
      get { return GetLength(); }
    }

    /// <summary>
    /// Number of plain-text characters this piece contributes; PositionInText, LastFragment and
    /// RenderParagraph.TextLength all sum or use it.
    /// </summary>
    protected abstract int GetLength();

    /// <summary>
    /// Gets or sets any data to associate with paragraph object.
    /// </summary>
    public object UserData
    {
      get { return _userData; }
      set { _userData = value; }
    }

    #region IStyleOwner

    object IStyleOwner.GetProp(int propKey, IScriptContext context)
    {
      // This object supplies no property value of its own through this interface.
      return null;
    }

    object IStyleOwner.GetAmbientPropValue(int propKey, IScriptContext context)
    {
      return null;
    }

    object IStyleOwner.GetNonAmbientPropValue(int propKey, IScriptContext context)
    {
      return null;
    }

    IStyleOwner IStyleOwner.AmbientParent
    {
      get
      {
        // Ambient lookups continue at the owning paragraph, which is null when the object is
        // unowned.
        return this.RenderParagraph;
      }
    }

    bool IStyleOwner.HasStyle
    {
      get
      {
        // Tests the field so that asking does not create a style.
        return _style != null;
      }
    }

    Style IStyleOwner.Style
    {
      get
      {
        return this.Style;
      }
    }

    Dictionary IStyleOwner.Dictionary
    {
      get
      {
        // Needs an owning paragraph; with none, RenderParagraph is null and this cast yields
        // nothing to dereference.
        return ((IStyleOwner)RenderParagraph).Dictionary;
      }
    }

    EmbeddedFontCollection IStyleOwner.EmbeddedFonts
    {
      get
      {
        return ((IStyleOwner)RenderParagraph).EmbeddedFonts;
      }
    }
    #endregion

    #region ICloneable

    object ICloneable.Clone()
    {
      return Clone();
    }

    #endregion

    // create not-initialized object of the same class
    protected abstract ParagraphObject CreateSame();

    // IOwnedCollectionItem

    object IOwnedCollectionItem.Owner
    {
      get
      {
        return _owner;
      }

      set
      {
        _owner = (ParagraphObjectCollection)value;
      }
    }

    void C1.FenleVel.NativeSerialization.IC1NativeSerializable.Serialize(NativeSerialization.C1WriterBase writer)
    {
      this.NS_Serialize(writer);
    }

    void C1.FenleVel.NativeSerialization.IC1NativeSerializable.Deserialize(NativeSerialization.C1ReaderBase reader)
    {
      this.NS_Deserialize(reader);
    }

    #region Document rendering support

    C1Page GetDocumentLocationPage()
    {
      // With no fragment, the first copy of the paragraph is searched at the same index, which
      // assumes copies keep the original's content order.
      RenderParagraphFragment fragment = FirstFragment;
      if (fragment == null)
      {
        // if paragraph is located outside of pageable area,
        // look for a copy in a column.
        if (RenderParagraph.Copies != null && RenderParagraph.Copies.Count > 0)
        {
          // Recurses into the copy's object, which in turn returns its fragment's page or null.
          return ((RenderParagraph)(RenderParagraph.Copies[0])).Content[this.IndexInOwner].GetDocumentLocationPage();
        }
        return null;
      }
      return fragment.Page;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    protected internal virtual void ClearCalculatedValues(bool clearDataBindingDependent)
    {
      // The style is cleared first, with the same flag.
      if (_style != null)
        _style.ClearCalculatedValues(clearDataBindingDependent);

      if (clearDataBindingDependent)
      {
        // Clearing data-bound values drops the whole table, including the dependency flags.
        _calculatedValues = null;
        return;
      }

      // Clear output-dependent calculated values.
      if (HasCalculatedValues)
        CalculatedValues.ClearDataIndependentValues();
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    protected internal virtual void ResolveCalculatedValues()
    {
      // Link targets are resolved once; an already stored value is kept until
      // ClearCalculatedValues removes it.
      const int ev = c_flgCVLinkTarget;

      if (Hyperlink != null && !HasCalculatedValue(ev))
      {
        C1LinkTarget val;
        bool dependent;
        // A copied paragraph resolves against its Original, so scripts see the template paragraph;
        // the dependent flag is stored with the value so a later clear can keep or drop it.
        if (Hyperlink.LinkTarget.ResolveCalculatedValues(Document, new ScriptContext(this, RenderParagraph.Original == null ? RenderParagraph : RenderParagraph.Original), out val, out dependent))
          CalculatedValues.SetPropValue(ev, val, dependent);
      }
    }

    /// <summary>
    /// Unlike the overload below, this one tells a stored null apart from a missing key.
    /// </summary>
    protected internal bool GetCalculatedValue(int propKey, out object value)
    {
      int idx;
      if (HasCalculatedValues && (idx = CalculatedValues.GetPropIndex(propKey)) != -1)
      {
        value = CalculatedValues.Values[idx];
        return true;
      }
      value = null;
      return false;
    }

    protected object GetCalculatedValue(int propKey)
    {
      int idx;
      if (HasCalculatedValues && (idx = CalculatedValues.GetPropIndex(propKey)) != -1)
        return CalculatedValues.Values[idx];
      return null;
    }

    /// <summary>
    /// Creates the table if needed.
    /// </summary>
    protected void SetCalculatedValue(int propKey, object value)
    {
      CalculatedValues.SetPropValue(propKey, value);
    }

    protected bool HasCalculatedValue(int propKey)
    {
      return HasCalculatedValues && CalculatedValues.GetPropIndex(propKey) != -1;
    }

    internal void ResolveStyles(ParagraphObject dest)
    {
      RenderParagraph rp = RenderParagraph;
      // Called by RenderParagraph.InternalResolveStyles on the original's objects with the copy's
      // counterparts, so dest gets its style created and filled from this one.
      if (_style != null)
        rp.ResolveStyleProperties(_style, dest.Style);
    }

    internal C1LinkTarget GetLinkTarget(IScriptContext context)
    {
      // A calculated target takes precedence over the hyperlink's own target.
      C1LinkTarget result = (C1LinkTarget)GetCalculatedValue(c_flgCVLinkTarget);
      if (result == null)
        result = Hyperlink == null ? null : Hyperlink.LinkTarget;
      if (result == null)
        return null;

      bool dependent;
      C1LinkTarget lt;
      // Resolving again under the caller's context can still produce a value; if it does not, the
      // unresolved target is returned.
      if (result.ResolveCalculatedValues(Document, context, out lt, out dependent))
        return lt;

      return result;
    }
    #endregion Document rendering support

    #region Calculated Value support

    #region Calculated Values indexes within the CalculatedValues array
    internal const int c_flgCVMaxIndex = 0;
    /// <summary>
    /// Key of the resolved link target in the calculated values table, shared by the XML property,
    /// ResolveCalculatedValues and GetLinkTarget.
    /// </summary>
    internal const int c_flgCVLinkTarget = 21;
    #endregion Calculated Values indexes

    CalculatedValuesHashtable _calculatedValues;

    /// <summary>
    /// Gets hashtable with calculated values.
    /// </summary>
    protected CalculatedValuesHashtable CalculatedValues
    {
      get
      {
        if (_calculatedValues == null)
          _calculatedValues = new CalculatedValuesHashtable();
        return _calculatedValues;
      }
    }

    protected bool HasCalculatedValues
    {
      // An allocated but empty table counts as no values.
      get { return _calculatedValues != null && _calculatedValues.Count > 0; }
    }
    #endregion

    public RenderParagraphFragment FirstFragment
    {
      get
      {
        if (RenderParagraph == null)
          return null;

        if (!RenderParagraph.HasFragments)
          return null;

        int index = PositionInText;
        if (index == -1)
          return null;

        foreach (RenderParagraphFragment fr in RenderParagraph.Fragments)
        {
          // Fragment ranges are tested as half-open: with fragments [0,10) and [10,18), position
          // 12 falls in the second; a position at or past the last end finds none.
          if (index >= fr.FirstCharIndex && index < fr.LastCharIndex)
            return fr;
        }

        return null;
      }
    }

    public RenderParagraphFragment LastFragment
    {
      get
      {
        if (RenderParagraph == null)
          return null;

        if (!RenderParagraph.HasFragments)
          return null;

        int index = PositionInText;
        if (index == -1)
          return null;

        // This gives the position of the piece's last character, or its start when it has
        // no characters.
        index += Math.Max(TextLength - 1, 0);

        // For position 7 and length 3, index 9 is checked; with fragments [0,8) and [8,20),
        // FirstFragment is the first and LastFragment the second.
        foreach (RenderParagraphFragment fr in RenderParagraph.Fragments)
        {
          if (index >= fr.FirstCharIndex && index < fr.LastCharIndex)
            return fr;
        }

        return null;
      }
    }

    #region IDocumentLocation

    int IDocumentLocation.PageIndex
    {
      get
      {
        C1Page page = GetDocumentLocationPage();
        // -1 when neither this paragraph nor its first copy has a page.
        return page == null ? -1 : page.Index;
      }
    }

    int IDocumentLocation.PageNo
    {
      get
      {
        C1Page page = GetDocumentLocationPage();
        return page == null ? -1 : page.PageNo;
      }
    }

    RectangleD IDocumentLocation.Location
    {
      get
      {
        RenderParagraphFragment fr = FirstFragment;
        if (fr == null)
        {
          // Falls back to the same-index object in the first copy, as GetDocumentLocationPage
          // does.
          if (RenderParagraph.Copies != null && RenderParagraph.Copies.Count > 0)
          {
            return ((IDocumentLocation)
              ((RenderParagraph)RenderParagraph.Copies[0]).Content[this.IndexInOwner]).Location;
          }
          return RectangleD.Empty;
        }

        // Starts at the offset within the fragment and walks back until a character has points:
        // position 12 in a fragment starting at 10 tries 2, 1 and then 0.
        for (int pos = PositionInText - fr.FirstCharIndex; pos >= 0; pos--)
        {
          PointD[] pts = fr.GetCharPoints(pos);
          if (pts != null && pts.Length > 0)
          {
            // A 1x1 rectangle at the first point, moved from fragment-inner coordinates to page
            // coordinates by the inner offset and then the fragment's page bounds.
            RectangleD r = new RectangleD(pts[0].X, pts[0].Y, 1, 1);
            r.Offset(fr.InnerLeft, fr.InnerTop);
            r.Offset(fr.BoundsOnPage.TopLeft);
            return r;
          }
        }

        return RectangleD.Empty;
      }
    }

    UnitTypeEnum IDocumentLocation.LocationUnit
    {
      get
      {
        // Requires an owning paragraph that belongs to a document.
        return RenderParagraph.Document.ResolvedUnit;
      }
    }

    float IDocumentLocation.LocationDpi
    {
      get
      {
        return RenderParagraph.Document.CreationDpi;
      }
    }

    #endregion IDocumentLocation

    /// <summary>
    /// Wraps another script context: Hyperlink and LinkTarget come from the wrapped paragraph
    /// object, while document, page and data binding come from the inner context.
    /// </summary>
    internal class ScriptContext : C1.FenleVel.Scripting.IScriptContext
    {
      public ParagraphObject ParagraphObject;
      public C1.FenleVel.Scripting.IScriptContext Context;

      public ScriptContext(ParagraphObject paragraphObject, C1.FenleVel.Scripting.IScriptContext context)
      {
        ParagraphObject = paragraphObject;
        Context = context;
      }

      TelviLor C1.FenleVel.Scripting.IScriptContext.Document
      {
        get { return Context.Document; }
      }

      C1Page C1.FenleVel.Scripting.IScriptContext.Page
      {
        get { return Context.Page; }
      }

      C1DataBinding C1.FenleVel.Scripting.IScriptContext.GetActiveDataBinding()
      {
        return Context.GetActiveDataBinding();
      }

      C1Hyperlink C1.FenleVel.Scripting.IScriptContext.Hyperlink
      {
        get
        {
          return ParagraphObject.Hyperlink;
        }
      }

      C1LinkTarget C1.FenleVel.Scripting.IScriptContext.LinkTarget
      {
        get
        {
          // Passes the inner context, not this wrapper, so resolution inside GetLinkTarget does
          // not loop back through this property.
          return ParagraphObject.GetLinkTarget(Context);
        }
      }
    }

  }
}
