/*
 * Wraps a System.Drawing.Graphics with its resolution and a disposal flag, and defines the
 * layout-change objects, the name-indexed collection base and the outline tree that a document
 * holds. Layout changes, named items and outline nodes persist through property-id based native
 * serialization: NS_Serialize writes each field under a numeric id, and NS_Deserialize loops over
 * ReadProp, handing each id to NS_DeserializeProp. The layout-change subclasses pass any id they
 * don't know to their base. NamedCollection keeps a lazily built dictionary from item name to item
 * and rejects a duplicate name when an item is inserted, set or renamed while owned, and
 * NamedCollectionItem sends each such rename through its owner's CheckName. OutlineNode items live
 * in OutlineNodeCollection instances whose owner is either a parent node or, at the top, a
 * TelviLor, so parent, level and document are found by walking that chain upward.
 */
using System;

namespace C1.FenleVel {
  [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
  public partial class GraphicsHolder : IDisposable
  {
    /// <summary>
    /// Shared holder with no Graphics, both DPI values 0 and Disposable false, built by the
    /// parameterless constructor.
    /// </summary>
    public readonly static GraphicsHolder Empty = new GraphicsHolder();

    public System.Drawing.Graphics Graphics {
      get;
      private set;
    }

    /// <summary>
    /// Read once from the Graphics in the constructor; 0 when there is no Graphics.
    /// </summary>
    public float DpiX {
      get;
      private set;
    }

    public float DpiY {
      get;
      private set;
    }

    /// <summary>
    /// The handle passed to FromDC; IntPtr.Zero for every other factory.
    /// </summary>
    IntPtr DC {
      get;
      set;
    }

    /// <summary>
    /// The 1x1 bitmap that a FromBitmap holder draws on; null for the other factories.
    /// </summary>
    System.Drawing.Bitmap Bitmap {
      get;
      set;
    }

    /// <summary>
    /// True for FromDC, FromScreen and FromBitmap, which create their Graphics here, and false for
    /// FromGraphics and Empty, where the Graphics comes from the caller or is absent.
    /// </summary>
    bool Disposable {
      get;
      set;
    }

    public static GraphicsHolder FromDC(IntPtr dc)
    {
      // Creates a new Graphics from the device context, marks it disposable and keeps the handle
      // in DC.
      return new GraphicsHolder(System.Drawing.Graphics.FromHdc(dc), dc, null, true);
    }

    public static GraphicsHolder FromGraphics(System.Drawing.Graphics g)
    {
      // Wraps a Graphics owned by the caller, so the holder is marked not disposable.
      return new GraphicsHolder(g, IntPtr.Zero, null, false);
    }

    public static GraphicsHolder FromScreen()
    {
      // Asks for a Graphics on window handle zero; any exception from that is swallowed and a 1x1
      // bitmap holder is returned instead, so the caller still gets a holder with DPI values.
      try {
        return new GraphicsHolder(System.Drawing.Graphics.FromHwnd(IntPtr.Zero), IntPtr.Zero, null, true);
      } catch {
        return FromBitmap();
      }
      
    }

    public static GraphicsHolder FromBitmap()
    {
      // The holder's DpiX and DpiY then come from the Graphics of this bitmap.
      System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1);
      return new GraphicsHolder(System.Drawing.Graphics.FromImage(bitmap), IntPtr.Zero, bitmap, true);
    }

    /// <summary>
    /// DPI is copied here once, so later changes to the Graphics are not reflected in DpiX and
    /// DpiY. A null Graphics, as passed by the parameterless constructor, leaves both at 0.
    /// </summary>
    GraphicsHolder(System.Drawing.Graphics g, IntPtr dc, System.Drawing.Bitmap bmp, bool disposable)
    {
      this.Graphics = g;
      DC = dc;
      Bitmap = bmp;
      if (Graphics != null) {
        DpiX = Graphics.DpiX;
        DpiY = Graphics.DpiY;
      } else {
        DpiY = DpiX = 0f;
      }
      
      Disposable = disposable;
    }

    GraphicsHolder() : this(null, IntPtr.Zero, null, false)
    {
    }
  }
}
namespace C1.FenleVel {
  /// <summary>
  /// Base of the layout-change objects; it stores nothing itself, and its virtual hooks do nothing,
  /// so a subclass overrides only what it holds.
  /// </summary>
  [C1.FenleVel.Serialization.C1ClassSerialization(true)]
  public abstract class LayoutChangeBase : System.ICloneable, C1.FenleVel.NativeSerialization.IC1NativeSerializable
  {
    /// <summary>
    /// Property ids of this level start at 1; the subclasses below number theirs from 1001 so the
    /// two ranges stay apart.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal const int c_pidFirst = 1;

    internal virtual void NS_Serialize(C1.FenleVel.NativeSerialization.C1WriterBase writer)
    {
    }

    /// <summary>
    /// Reads properties until ReadProp returns false and hands each one to the virtual
    /// NS_DeserializeProp, so a subclass only overrides the per-property method.
    /// </summary>
    internal virtual void NS_Deserialize(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
    {
      while (reader.ReadProp()) {
        NS_DeserializeProp(reader);
      }
    }

    internal virtual void NS_DeserializeProp(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
    {
    }

    internal virtual void SetDocument(TelviLor doc)
    {
    }

    internal virtual void GetFonts(TelviLor.UniqueFonts fonts)
    {
    }

    public virtual void AssignFrom(LayoutChangeBase source)
    {
    }

    public LayoutChangeBase Clone()
    {
      // Looks up a constructor of the runtime type, public or not, whose parameter types match
      // Utils.EmptyTypeArray, invokes it with no arguments and then copies state through the
      // virtual AssignFrom.
      LayoutChangeBase lc = (LayoutChangeBase)GetType().GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Utils.EmptyTypeArray, null).Invoke(null);
      lc.AssignFrom(this);
      return lc;
    }

    object System.ICloneable.Clone()
    {
      return Clone();
    }

    void C1.FenleVel.NativeSerialization.IC1NativeSerializable.Serialize(C1.FenleVel.NativeSerialization.C1WriterBase writer)
    {
      NS_Serialize(writer);
    }

    void C1.FenleVel.NativeSerialization.IC1NativeSerializable.Deserialize(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
    {
      NS_Deserialize(reader);
    }

    /// <summary>
    /// No-op hook; subclasses that own header or footer content override it.
    /// </summary>
    internal virtual void ClearFragments()
    {
    }
  }
}
namespace C1.FenleVel {
  /// <summary>
  /// Layout change carrying an optional PageLayout, a page direction and a Nested flag.
  /// </summary>
  public class LayoutChangeNewPage : LayoutChangeBase
  {
    /// <summary>
    /// Written as a reference to the document, not as its content; AssignFrom does not copy it, so
    /// a clone has no document until SetDocument is called.
    /// </summary>
    [C1.FenleVel.Serialization.C1Reference]
    [System.Xml.Serialization.XmlAttribute("Document")]
    TelviLor _document;
    [System.Xml.Serialization.XmlElement("PageLayout")]
    PageLayout _pageLayout;
    [System.Xml.Serialization.XmlAttribute("Direction")]
    [System.ComponentModel.DefaultValue(PageDirectionEnum.Default)]
    PageDirectionEnum _direction;
    [System.Xml.Serialization.XmlAttribute("Nested")]
    [System.ComponentModel.DefaultValue(false)]
    bool _nested;
    /// <summary>
    /// Ids 1001 to 1004 below sit above the base range that starts at 1.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal const int c_pidFirst = 1001;
    internal const PageDirectionEnum c_DefDirection = PageDirectionEnum.Default;
    internal const bool c_DefNested = false;
    const int c_pidDocument = 1001;
    const int c_pidPageLayout = 1002;
    const int c_pidDirection = 1003;
    const int c_pidNested = 1004;

    public LayoutChangeNewPage()
    {
    }

    public LayoutChangeNewPage(PageLayout pageLayout)
    {
      _pageLayout = pageLayout;
    }

    internal override void NS_Serialize(C1.FenleVel.NativeSerialization.C1WriterBase writer)
    {
      base.NS_Serialize(writer);
      writer.WriteRefProp(c_pidDocument, _document);
      // The page layout is written only when one is set.
      writer.WriteObjectPropIfNotNull(c_pidPageLayout, _pageLayout);
      writer.WriteEnumProp(c_pidDirection, (System.Int64)_direction, 0);
      writer.WriteBoolProp(c_pidNested, _nested, false);
    }

    /// <summary>
    /// Only runs the base loop; unlike LayoutChangeNoBreak it does not relink the page layout to
    /// the document afterwards, so that link waits for a later SetDocument.
    /// </summary>
    internal override void NS_Deserialize(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
    {
      base.NS_Deserialize(reader);
    }

    internal override void NS_DeserializeProp(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
    {
      switch (reader.PropId) {
        case c_pidDocument:
          // The document is assigned in the callback that ReadRef invokes with the referenced
          // object.
          reader.ReadRef((v) => {
            _document = (TelviLor)v;
          });
          break;
        case c_pidPageLayout:
          _pageLayout = (PageLayout)reader.ReadObject(_pageLayout, null, typeof(PageLayout));
          break;
        case c_pidDirection:
          _direction = (PageDirectionEnum)reader.ReadEnum();
          break;
        case c_pidNested:
          _nested = reader.ReadBool();
          break;
        default:
          // Unknown ids fall through to the base, whose handler does nothing.
          base.NS_DeserializeProp(reader);
          break;
      }
    }

    /// <summary>
    /// Stores the document and passes it on to the page layout, if any, so both point at the same
    /// document.
    /// </summary>
    internal override void SetDocument(TelviLor doc)
    {
      _document = doc;
      if (_pageLayout != null) {
        _pageLayout.SetDocument(doc);
      }
    }

    internal override void GetFonts(TelviLor.UniqueFonts fonts)
    {
      if (_pageLayout != null) {
        fonts.AddPageLayout(_pageLayout);
      }
    }

    /// <summary>
    /// Copies direction and nesting, and gives this change its own copy of the page layout through
    /// PageLayout.Clone; the document is not copied, so the cloned layout is not linked to one. A
    /// source of any other type leaves this object unchanged.
    /// </summary>
    public override void AssignFrom(LayoutChangeBase source)
    {
      LayoutChangeNewPage lcSource = source as LayoutChangeNewPage;
      if (lcSource != null) {
        _direction = lcSource._direction;
        _nested = lcSource._nested;
        _pageLayout = lcSource._pageLayout == null ? null : lcSource._pageLayout.Clone();
      }
      base.AssignFrom(source);
    }

    public PageLayout PageLayout {
      get
      {
        return _pageLayout;
      }
      set
      {
        // The new layout is linked to the current document, which is still null if SetDocument has
        // not been called.
        _pageLayout = value;
        if (_pageLayout != null) {
          _pageLayout.SetDocument(_document);
        }

      }
    }

    public PageDirectionEnum Direction {
      get
      {
        return _direction;
      }
      set
      {
        _direction = value;
      }
    }

    public bool Nested {
      get
      {
        return _nested;
      }
      set
      {
        _nested = value;
      }
    }

    /// <summary>
    /// Clears the fragments of the page header and footer; a missing layout, header or footer is
    /// skipped.
    /// </summary>
    internal override void ClearFragments()
    {
      if (_pageLayout == null) {
        return;
      }
      if (_pageLayout.PageHeader != null) {
        _pageLayout.PageHeader.ClearFragments();
      }
      if (_pageLayout.PageFooter != null) {
        _pageLayout.PageFooter.ClearFragments();
      }
    }

    /// <summary>
    /// An explicit direction decides alone: Vertical gives true, any other explicit value false.
    /// Only Default looks at stacking, e.g. Default with BlockTopToBottom gives true, Default with
    /// another stacking rule gives false.
    /// </summary>
    internal static bool IsVerticalPage(PageDirectionEnum direction, StackingRulesEnum stacking)
    {
      if (direction == PageDirectionEnum.Default) {
        return stacking == StackingRulesEnum.BlockTopToBottom;
      }
      return direction == PageDirectionEnum.Vertical;
    }
  }
}
namespace C1.FenleVel {
  /// <summary>
  /// Carries no data of its own; only its type tells it apart.
  /// </summary>
  public class LayoutChangeNewColumn : LayoutChangeBase
  {
  }
}
namespace C1.FenleVel {
  /// <summary>
  /// Carries no data of its own; only its type tells it apart.
  /// </summary>
  public class LayoutChangeNewLine : LayoutChangeBase
  {
  }
}
namespace C1.FenleVel {
  /// <summary>
  /// Layout change carrying an optional PageLayout and its document, serialized like
  /// LayoutChangeNewPage without the direction and nesting fields.
  /// </summary>
  public class LayoutChangeNoBreak : LayoutChangeBase
  {
    [C1.FenleVel.Serialization.C1Reference]
    [System.Xml.Serialization.XmlAttribute("Document")]
    TelviLor _document;
    [System.Xml.Serialization.XmlElement("PageLayout")]
    PageLayout _pageLayout;
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal const int c_pidFirst = 1001;
    const int c_pidDocument = 1001;
    const int c_pidPageLayout = 1002;

    public LayoutChangeNoBreak()
    {
    }

    public LayoutChangeNoBreak(PageLayout pageLayout)
    {
      _pageLayout = pageLayout;
    }

    internal override void NS_Serialize(C1.FenleVel.NativeSerialization.C1WriterBase writer)
    {
      base.NS_Serialize(writer);
      writer.WriteRefProp(c_pidDocument, _document);
      writer.WriteObjectPropIfNotNull(c_pidPageLayout, _pageLayout);
    }

    /// <summary>
    /// After all properties are read, relinks the page layout to whatever document was read.
    /// </summary>
    internal override void NS_Deserialize(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
    {
      base.NS_Deserialize(reader);
      SetDocument(_document);
    }

    internal override void NS_DeserializeProp(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
    {
      switch (reader.PropId) {
        case c_pidDocument:
          reader.ReadRef((v) => {
            _document = (TelviLor)v;
          });
          break;
        case c_pidPageLayout:
          _pageLayout = (PageLayout)reader.ReadObject(_pageLayout, null, typeof(PageLayout));
          break;
        default:
          base.NS_DeserializeProp(reader);
          break;
      }
    }

    internal override void SetDocument(TelviLor doc)
    {
      _document = doc;
      if (_pageLayout != null) {
        _pageLayout.SetDocument(doc);
      }
    }

    internal override void GetFonts(TelviLor.UniqueFonts fonts)
    {
      if (_pageLayout != null) {
        fonts.AddPageLayout(_pageLayout);
      }
    }

    /// <summary>
    /// Gives this change its own copy of the page layout through PageLayout.Clone; the document
    /// reference is not copied, and a source of another type changes nothing.
    /// </summary>
    public override void AssignFrom(LayoutChangeBase source)
    {
      LayoutChangeNoBreak lcSource = source as LayoutChangeNoBreak;
      if (lcSource != null) {
        _pageLayout = lcSource._pageLayout == null ? null : lcSource._pageLayout.Clone();
      }
      base.AssignFrom(source);
    }

    public PageLayout PageLayout {
      get
      {
        return _pageLayout;
      }
      set
      {
        _pageLayout = value;
        if (_pageLayout != null) {
          _pageLayout.SetDocument(_document);
        }
      }
    }

    internal override void ClearFragments()
    {
      if (_pageLayout == null) {
        return;
      }
      if (_pageLayout.PageHeader != null) {
        _pageLayout.PageHeader.ClearFragments();
      }
      if (_pageLayout.PageFooter != null) {
        _pageLayout.PageFooter.ClearFragments();
      }
    }
  }
}
namespace C1.FenleVel {
  /// <summary>
  /// Collection that keeps item names unique by mapping each non-empty name to its item, so name
  /// lookups do not scan the list; items with an empty name are never entered in the table.
  /// </summary>
  public abstract class NamedCollection : OwnedCollection
  {
    /// <summary>
    /// Null until the first non-empty name is checked, and set back to null when the collection is
    /// cleared.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, NamedCollectionItem> _namesTable;

    internal NamedCollection()
    {
    }

    public NamedCollection(ICollectionOwner owner) : base(owner)
    {
    }

    protected internal override Type GetItemType()
    {
      return typeof(NamedCollectionItem);
    }

    /// <summary>
    /// Drops the whole table; the next insert with a name builds a fresh one.
    /// </summary>
    protected override void OnClearComplete()
    {
      _namesTable = null;
    }

    /// <summary>
    /// Removes the removed item's name from the table; an empty name simply finds no entry.
    /// </summary>
    protected override void OnRemoveComplete(int index, object value)
    {
      base.OnRemoveComplete(index, value);
      if (_namesTable != null) {
        _namesTable.Remove(((NamedCollectionItem)value).Name);
      }
    }

    /// <summary>
    /// The old item's name is removed only after the replacement, while OnSet has already entered
    /// the new item's name.
    /// </summary>
    protected override void OnSetComplete(int index, object oldValue, object newValue)
    {
      base.OnSetComplete(index, oldValue, newValue);
      if (_namesTable != null) {
        _namesTable.Remove(((NamedCollectionItem)oldValue).Name);
      }
    }

    /// <summary>
    /// Checks the new item's name before OnSetComplete runs; if that name is already in the table,
    /// including when the same item is set into its own slot, this throws.
    /// </summary>
    protected override void OnSet(int index, object oldValue, object newValue)
    {
      base.OnSet(index, oldValue, newValue);
      CheckName((NamedCollectionItem)newValue, ((NamedCollectionItem)newValue).Name);
    }

    /// <summary>
    /// An inserted item whose name is already in the table makes this throw.
    /// </summary>
    protected override void OnInsert(int index, object value)
    {
      base.OnInsert(index, value);
      CheckName((NamedCollectionItem)value, ((NamedCollectionItem)value).Name);
    }

    internal bool ContainsItemName(string name)
    {
      if (_namesTable == null) {
        return false;
      }
      return _namesTable.ContainsKey(name);
    }

    /// <summary>
    /// Enters the new name first and then removes the old one, which it reads from item.Name, so
    /// SetName must assign _name only after this call. Example: renaming an item from "A" to "B"
    /// adds B for the item, then removes A. A null or empty new name only removes the old entry,
    /// and a name already present throws a System.Exception with the localized message.
    /// </summary>
    internal void CheckName(NamedCollectionItem item, string newName)
    {
      if (newName == null || newName.Length == 0) {
        RemoveOldName(item, newName);
        return;
      }

      if (_namesTable == null) {
        _namesTable = new System.Collections.Generic.Dictionary<string, NamedCollectionItem>();
      }

      if (_namesTable.ContainsKey(newName)) {
        throw new System.Exception(string.Format(C1.FenleVel.Localization.Strings.NamedCollection.Errors.NameAlreadyExists, newName));
      }

      _namesTable.Add(newName, item);
      RemoveOldName(item, newName);
    }

    /// <summary>
    /// Removes the old entry only when it is non-empty, differs from the new name and still maps to
    /// this very item, so another item registered under that name keeps its entry.
    /// </summary>
    private void RemoveOldName(NamedCollectionItem item, string newName)
    {
      string oldName = item.Name;
      NamedCollectionItem existing;
      if (_namesTable != null && oldName.Length > 0 && oldName != newName && _namesTable.TryGetValue(oldName, out existing) && existing == item) {
        _namesTable.Remove(oldName);
      }
    }

    /// <summary>
    /// Returns -1 for a null or empty name, an empty table or a name not found; otherwise the list
    /// position of the mapped item.
    /// </summary>
    public int IndexOfName(string name)
    {
      if (name == null || name.Length == 0 || _namesTable == null || _namesTable.Count == 0) {
        return -1;
      }
      NamedCollectionItem item;
      if (!_namesTable.TryGetValue(name, out item)) {
        return -1;
      }
      return IndexOf(item);
    }

    /// <summary>
    /// Returns null when IndexOfName gives -1.
    /// </summary>
    public NamedCollectionItem FindByName(string name)
    {
      var index = IndexOfName(name);
      if (index >= 0) {
        return (NamedCollectionItem)GetByIndex(index);
      }
      return null;
    }
  }
}
namespace C1.FenleVel {
  /// <summary>
  /// Base for items whose name must be unique within the NamedCollection that owns them.
  /// </summary>
  [C1.FenleVel.Serialization.C1ClassSerialization(true)]
  public abstract class NamedCollectionItem : IOwnedCollectionItem, System.ICloneable, C1.FenleVel.NativeSerialization.IC1NativeSerializable
  {
    /// <summary>
    /// Set by the collection through IOwnedCollectionItem.Owner, or during deserialization from the
    /// serializer's parent object.
    /// </summary>
    [C1.FenleVel.Serialization.C1ParentReference]
    NamedCollection _owner;
    string _name;
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal const int c_pidFirst = 1;
    const int c_pidName = 1;

    internal virtual void NS_Serialize(C1.FenleVel.NativeSerialization.C1WriterBase writer)
    {
      // The name is written only when it is not empty.
      writer.WriteStringPropIfNotEmpty(c_pidName, _name);
    }

    internal virtual void NS_Deserialize(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
    {
      // The owner is taken before any property is read, so setting Name below is checked against
      // that collection.
      _owner = (NamedCollection)reader.Serializer.ParentObject;
      while (reader.ReadProp()) {
        NS_DeserializeProp(reader);
      }
    }

    internal virtual void NS_DeserializeProp(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
    {
      if (reader.PropId == c_pidName) {
        Name = reader.ReadString();
      }
    }

    /// <summary>
    /// The XML Name attribute goes through SetName, so reading XML is checked for duplicates like
    /// any other rename.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute("Name")]
    string _serializeName {
      get
      {
        return _name;
      }
      set
      {
        SetName(value);
      }
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    [SmartAssembly.Attributes.DoNotObfuscate]
    bool ShouldSerializeName()
    {
      return true;
    }

    public abstract void AssignFrom(NamedCollectionItem source);

    /// <summary>
    /// Sets the name without any check against the owner's name table.
    /// </summary>
    protected void SetNameInt(string newName)
    {
      _name = newName;
    }

    /// <summary>
    /// An unchanged name returns at once, so it never counts as a duplicate of itself. The owner
    /// check runs before assignment, so a duplicate throws and the old name stays.
    /// </summary>
    protected virtual void SetName(string newName)
    {
      if (_name == newName) {
        return;
      }
      if (_owner != null) {
        _owner.CheckName(this, newName);
      }
      _name = newName;
    }

    /// <summary>
    /// Needs a parameterless constructor, public or not, and throws NotSupportedException without
    /// one. The name is copied straight into _name after AssignFrom, with no owner check; the copy
    /// has no owner.
    /// </summary>
    public NamedCollectionItem Clone()
    {
      System.Reflection.ConstructorInfo ctor = GetType().GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
      if (ctor == null) {
        throw new NotSupportedException();
      }

      NamedCollectionItem ret = (NamedCollectionItem)ctor.Invoke(null);
      ret.AssignFrom(this);
      ret._name = this._name;
      return ret;
    }

    [System.ComponentModel.Browsable(false)]
    public NamedCollection Owner {
      get
      {
        return _owner;
      }
    }

    public string Name {
      get
      {
        // A null name reads as an empty string.
        return _name == null ? string.Empty : _name;
      }
      set
      {
        SetName(value);
      }
    }

    object IOwnedCollectionItem.Owner {
      get
      {
        return _owner;
      }

      set
      {
        // The value is cast to NamedCollection, so an owner of another type throws.
        _owner = (NamedCollection)value;
      }
    }

    object System.ICloneable.Clone()
    {
      return Clone();
    }

    void C1.FenleVel.NativeSerialization.IC1NativeSerializable.Serialize(C1.FenleVel.NativeSerialization.C1WriterBase writer)
    {
      NS_Serialize(writer);
    }

    void C1.FenleVel.NativeSerialization.IC1NativeSerializable.Deserialize(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
    {
      NS_Deserialize(reader);
    }
  }
}
namespace C1.FenleVel {
  /// <summary>
  /// Outline entry holding a caption, a link target, an icon link and a child collection that is
  /// created only when first asked for.
  /// </summary>
  [C1.FenleVel.Serialization.C1ClassSerialization(true)]
  public class OutlineNode : ICollectionOwner, IOwnedCollectionItem, IDictionaryItemLinkOwner, System.ICloneable, C1.FenleVel.NativeSerialization.IC1NativeSerializable
  {
    [C1.FenleVel.Serialization.C1ParentReference]
    OutlineNodeCollection _owner;
    [System.Xml.Serialization.XmlElement("Children")]
    [C1.FenleVel.Serialization.C1TypeSerialization(C1.FenleVel.Serialization.C1TypeSerializationEnum.None)]
    [C1.FenleVel.Serialization.C1CollectionSerialization(false, true)]
    OutlineNodeCollection _children;
    [System.Xml.Serialization.XmlElement("LinkTarget")]
    C1LinkTarget _linkTarget;
    [System.Xml.Serialization.XmlAttribute("Caption")]
    string _caption;
    const int c_pidChildren = 1;
    const int c_pidLinkTarget = 2;
    const int c_pidCaption = 3;
    const int c_pidIconLink = 4;
    const int c_pidGenerated = 5;
    [System.Xml.Serialization.XmlElement("Icon")]
    [C1.FenleVel.Serialization.C1TypeSerialization(C1.FenleVel.Serialization.C1TypeSerializationEnum.Content)]
    DictionaryIconLink _iconLink;
    [System.Xml.Serialization.XmlAttribute("Generated")]
    [System.ComponentModel.DefaultValue(false)]
    bool _generated;
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal const int c_pidFirst = 1;

    public OutlineNode()
    {
      // The icon link is given this node, which implements IDictionaryItemLinkOwner and so
      // supplies the document's Dictionary.
      _iconLink = new DictionaryIconLink(this);
    }

    public OutlineNode(string caption) : this()
    {
      _caption = caption;
      _linkTarget = null;
    }

    public OutlineNode(string caption, IDocumentLocation location) : this()
    {
      _caption = caption;
      _linkTarget = new C1LinkTargetDocumentLocation(location);
    }

    public OutlineNode(string caption, C1LinkTarget linkTarget) : this()
    {
      _caption = caption;
      _linkTarget = linkTarget;
    }

    public OutlineNode(string caption, IDocumentLocation location, System.Drawing.Icon icon) : this(caption, location)
    {
      _iconLink.Icon = icon;
    }

    internal virtual void NS_Serialize(C1.FenleVel.NativeSerialization.C1WriterBase writer)
    {
      // Children are written only when the collection exists and is not empty.
      writer.WriteListPropIfNotEmpty(c_pidChildren, _children, NativeSerialization.OwnedCollectionBaseSerializer.Instance, false);
      writer.WriteObjectPropIfNotNull(c_pidLinkTarget, _linkTarget, false, true);
      writer.WriteStringPropIfNotEmpty(c_pidCaption, _caption);
      writer.WriteObjectPropIfNotNull(c_pidIconLink, _iconLink, false, false);
      writer.WriteBoolProp(c_pidGenerated, _generated, false);
    }

    internal virtual void NS_Deserialize(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
    {
      // The owner is taken from the serializer's parent before any property is read.
      _owner = (OutlineNodeCollection)reader.Serializer.ParentObject;
      while (reader.ReadProp()) {
        NS_DeserializeProp(reader);
      }
    }

    internal virtual void NS_DeserializeProp(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
    {
      // Ids not listed here are not handled.
      switch (reader.PropId) {
        case c_pidChildren:
          _children = (OutlineNodeCollection)reader.ReadObject(_children, NativeSerialization.OwnedCollectionBaseSerializer.Instance, typeof(OutlineNodeCollection));
          break;
        case c_pidLinkTarget:
          _linkTarget = (C1LinkTarget)reader.ReadObject(_linkTarget, null, null);
          break;
        case c_pidCaption:
          _caption = reader.ReadString();
          break;
        case c_pidIconLink:
          // The result of ReadObject is not stored; _iconLink keeps the instance the constructor
          // created.
          reader.ReadObject(_iconLink, null, null);
          break;
        case c_pidGenerated:
          _generated = reader.ReadBool();
          break;
      }
    }

    /// <summary>
    /// Maps the XML Location attribute to a document-location link target; the getter returns null
    /// when the link target is of another kind.
    /// </summary>
    [C1.FenleVel.Serialization.C1Reference]
    [System.Xml.Serialization.XmlAttribute("Location")]
    IDocumentLocation SerializeLocation {
      get
      {
        var target = _linkTarget as C1LinkTargetDocumentLocation;
        return target != null ? target.DocumentLocation : null;
      }
      set
      {
        _linkTarget = new C1LinkTargetDocumentLocation(value);
      }
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    [SmartAssembly.Attributes.DoNotObfuscate]
    bool ShouldSerializeLocation()
    {
      return false;
    }

    internal bool Generated {
      get
      {
        return _generated;
      }
      set
      {
        _generated = value;
      }
    }

    public OutlineNode Clone()
    {
      // Shares the same link target object rather than copying it, copies the icon link through
      // AssignFrom, and leaves the copy with no children and no owner.
      var ret = new OutlineNode() { _linkTarget = _linkTarget, _caption = _caption };
      ret._iconLink.AssignFrom(_iconLink);
      ret._generated = _generated;
      return ret;
    }

    public C1LinkTarget LinkTarget {
      get
      {
        return _linkTarget;
      }
      set
      {
        _linkTarget = value;
      }
    }

    public OutlineNodeCollection Owner {
      get
      {
        return _owner;
      }
    }

    public OutlineNode Parent {
      get
      {
        // A node in a top-level collection has a collection owner that is not an OutlineNode, so
        // its Parent is null.
        return _owner != null ? _owner.Owner as OutlineNode : null;
      }
    }

    public int Level {
      get
      {
        // Counts the steps up to a node without a parent, e.g. a top-level node gives 0 and a
        // child of a child gives 2.
        int lvl = 0;
        OutlineNode node = this;
        while (node.Parent != null) {
          node = node.Parent;
          ++lvl;
        }

        return lvl;
      }
    }

    [Obsolete("Use LinkTarget instead.")]
    public IDocumentLocation Location {
      get
      {
        var target = _linkTarget as C1LinkTargetDocumentLocation;
        return target != null ? target.DocumentLocation : null;
      }
      set
      {
        // Any value, null included, is wrapped in a new document-location link target.
        _linkTarget = new C1LinkTargetDocumentLocation(value);
      }
    }

    public string Caption {
      get
      {
        return _caption;
      }
      set
      {
        _caption = value;
      }
    }

    public System.Drawing.Icon Icon {
      get
      {
        return _iconLink.Icon;
      }
      set
      {
        _iconLink.Icon = value;
      }
    }

    public string IconName {
      get
      {
        return _iconLink.ItemName;
      }
      set
      {
        _iconLink.ItemName = value;
      }
    }

    public OutlineNodeCollection Children {
      get
      {
        // Creates the collection with this node as owner, so nodes added to it report this node as
        // Parent.
        if (_children == null) {
          _children = new OutlineNodeCollection(this);
        }
        return _children;
      }
    }

    public bool HasChildren {
      get
      {
        // Checks the field directly, so it does not create an empty collection the way Children
        // does.
        return _children != null && _children.Count > 0;
      }
    }

    public OutlineNode TopParent {
      get
      {
        // Returns the topmost ancestor, or null for a top-level node; for A > B > C, C gives A and
        // A gives null.
        OutlineNode ret = Parent;
        if (ret == null) {
          return null;
        }
        while (ret.Parent != null) {
          ret = ret.Parent;
        }

        return ret;
      }
    }

    public TelviLor Document {
      get
      {
        OutlineNode n = TopParent;
        // For a nested node, the document is the owner of the top ancestor's collection; for a
        // top-level node, the owner of its own collection. It is null when a link in the chain is
        // missing or that owner is not a TelviLor.
        return n != null ? (n.Owner == null ? null : n.Owner.Owner as TelviLor) : _owner == null ? null : _owner.Owner as TelviLor;
      }
    }

    object IOwnedCollectionItem.Owner {
      get
      {
        return _owner;
      }

      set
      {
        _owner = (OutlineNodeCollection)value;
      }
    }

    /// <summary>
    /// Changes to the child collection need no action from the node, so all these notifications are
    /// empty.
    /// </summary>
    void ICollectionOwner.OnClear(object sender)
    {
    }

    void ICollectionOwner.OnClearComplete(object sender)
    {
    }

    void ICollectionOwner.OnInsert(object sender, int index, object item)
    {
    }

    void ICollectionOwner.OnInsertComplete(object sender, int index, object item)
    {
    }

    void ICollectionOwner.OnRemove(object sender, int index, object item)
    {
    }

    void ICollectionOwner.OnRemoveComplete(object sender, int index, object item)
    {
    }

    void ICollectionOwner.OnSet(object sender, int index, object oldValue, object newValue)
    {
    }

    void ICollectionOwner.OnSetComplete(object sender, int index, object oldValue, object newValue)
    {
    }

    C1.FenleVel.Dictionary IDictionaryItemLinkOwner.Dictionary {
      get
      {
        // Null while the node is not attached to a document; Document walks the parent chain on
        // each access.
        if (Document == null) {
          return null;
        }
        return Document.Dictionary;
      }
    }

    object System.ICloneable.Clone()
    {
      return Clone();
    }

    void C1.FenleVel.NativeSerialization.IC1NativeSerializable.Serialize(C1.FenleVel.NativeSerialization.C1WriterBase writer)
    {
      NS_Serialize(writer);
    }

    void C1.FenleVel.NativeSerialization.IC1NativeSerializable.Deserialize(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
    {
      NS_Deserialize(reader);
    }
  }
}
namespace C1.FenleVel
{
  /// <summary>
  /// Typed collection of outline nodes; its owner is a parent node or, at the top, the document.
  /// </summary>
  public class OutlineNodeCollection : OwnedCollection
  {
    internal OutlineNodeCollection() : base()
    {
    }

    internal OutlineNodeCollection(ICollectionOwner owner) : base(owner)
    {
    }

    protected internal override System.Type GetItemType()
    {
      return typeof(OutlineNode);
    }

    public int Add(OutlineNode node)
    {
      // Returns what AddInt returns for the node; the overloads below build a node from their
      // arguments and pass it here.
      return AddInt(node);
    }

    public int Add(string caption)
    {
      return Add(new OutlineNode(caption));
    }

    public int Add(string caption, IDocumentLocation location)
    {
      return Add(new OutlineNode(caption, location));
    }

    public int Add(string caption, C1LinkTarget linkTarget)
    {
      return Add(new OutlineNode(caption, linkTarget));
    }

    public int Add(string caption, IDocumentLocation location, System.Drawing.Icon icon)
    {
      return Add(new OutlineNode(caption, location, icon));
    }

    public void Remove(OutlineNode node)
    {
      RemoveInt(node);
    }

    public OutlineNode this[int index] {
      get
      {
        // Items are cast to OutlineNode on the way out.
        return (OutlineNode)GetByIndex(index);
      }
      set
      {
        SetByIndex(index, value);
      }
    }
  }
}
