using System;
using System.Collections;

namespace C1.FenleVel
{
  /// <summary>
  /// Represents collection of render objects which can contain names.
  /// </summary>
  public class RenderObjectCollection : OwnedCollection, IRenderObjectContainer
  {
    // hashtable to store render objects by name
    private NamesHashTable _namesTable = null;

    // hidden constructor for native deserializer
    internal RenderObjectCollection()
    {
    }

    // hidden constructors for xml serializer
    internal RenderObjectCollection(ICollectionOwner owner)
      : base(owner)
    {
    }

    #region Collection

    // called when all items were removed from collection
    protected override void OnClearComplete()
    {
      // Dropping the table rather than emptying it means the next named insert builds a fresh one,
      // and FindByName and the string indexer return null until then.
      _namesTable = null;
    }

    // called after item was removed from collection
    protected override void OnRemoveComplete(int index, object value)
    {
      base.OnRemoveComplete(index, value);
      // Removal frees the name for reuse. An unnamed object is skipped, as its null or empty name
      // never reached the table, since CheckRenderObjectName skips such names.
      string name = ((RenderObject)value).Name;
      if (_namesTable != null && !string.IsNullOrEmpty(name))
        _namesTable.Remove(name);
    }

    // called after item value in collection was changed
    protected override void OnSetComplete(int index, object oldValue, object newValue)
    {
      // OnSet has already registered a differing new name, so only the old name is dropped here.
      // If the old and new items share a name, the entry is pointed at the new item instead.
      base.OnSetComplete(index, oldValue, newValue);
      // update names counter
      string oldName = ((RenderObject)oldValue).Name;
      if (_namesTable != null && !string.IsNullOrEmpty(oldName))
      {
        if (oldName == ((RenderObject)newValue).Name)
          _namesTable[oldName] = newValue;
        else
          _namesTable.Remove(oldName);
      }
    }

    // called when item value in collection is about to be changed
    protected override void OnSet(int index, object oldValue, object newValue)
    {
      // Runs before the replacement is stored, so a duplicate name throws and leaves the slot
      // unchanged.
      base.OnSet(index, oldValue, newValue);
      // ckeck name
      if (((RenderObject)newValue).Name != ((RenderObject)oldValue).Name)
        CheckRenderObjectName((RenderObject)newValue, ((RenderObject)newValue).Name);
    }

    // called when item is inserted to collection
    protected override void OnInsert(int index, object value)
    {
      // Checking before the insert means a duplicate name throws and the item is never added to
      // the collection.
      base.OnInsert(index, value);
      // ckeck name
      CheckRenderObjectName((RenderObject)value, ((RenderObject)value).Name);
    }

    // get collection item type
    protected internal override Type GetItemType()
    {
      return typeof(RenderObject);
    }

    #endregion Collection

    // count all nested objects
    internal int GetNestedObjectCount()
    {
      int count = 0;

      foreach (RenderObject ro in this)
      {
        // An object with copies is counted through its copies only, not through itself. For
        // example, two copies with three children each give 2 * (1 + 3) = 8.
        if (ro.Copies == null)
          // object itself
          // children
          count += 1 + ro.GetNestedObjectCount();
        else
          foreach (RenderObject copyRO in ro.Copies)
            // copy itself
            // copy children
            count += 1 + copyRO.GetNestedObjectCount();
      }

      return count;
    }

    #region Names

    // helper hashtable for fast storing and retrieving render objects
    class NamesHashTable : Hashtable
    {
      public NamesHashTable()
      {
      }
    }

    /// <summary>
    /// Registers a name as unique within this collection. Null and empty names are never tracked,
    /// so any number of unnamed objects may coexist. A duplicate throws before anything is added.
    /// </summary>
    internal void CheckRenderObjectName(RenderObject ro, string newName)
    {
      if (newName == null || newName.Length == 0)
      {
        RemoveOldName(ro, newName);
        return;
      }

      // create hashtablefor fast names
      if (_namesTable == null)
        _namesTable = new NamesHashTable();
      // already exists?
      if (_namesTable.ContainsKey(newName))
        throw new Exception(string.Format(Localization.Strings.NamedCollection.Errors.NameAlreadyExists, newName));
      // save in names hashtable
      _namesTable.Add(newName, ro);
      RemoveOldName(ro, newName);
    }

    // a renamed object frees its old name
    private void RemoveOldName(RenderObject ro, string newName)
    {
      if (_namesTable != null && !string.IsNullOrEmpty(ro.Name) && ro.Name != newName && _namesTable[ro.Name] == ro)
        _namesTable.Remove(ro.Name);
    }

    #endregion

    #region Public functions

    /// <summary>
    /// Adds a render object to the collection.
    /// </summary>
    /// <param name="ro">A render object to add.</param>
    /// <returns>The index of the render object that was added to the collection.</returns>
    public int Add(RenderObject ro)
    {
      return AddInt(ro);
    }

    /// <summary>
    /// Removes a specific render object from the collection.
    /// </summary>
    /// <param name="ro">A render object to remove.</param>
    public void Remove(RenderObject ro)
    {
      RemoveInt(ro);
    }

    /// <summary>
    /// Inserts a render object into the collection at a specified position.
    /// </summary>
    /// <param name="index">The index at which ro is to be inserted.</param>
    /// <param name="ro">The render object to insert.</param>
    public void Insert(int index, RenderObject ro)
    {
      InsertInt(index, ro);
    }

    /// <summary>
    /// Returns the zero-based index of the render object with a specified name.
    /// </summary>
    /// <remarks>
    /// <para>If name is not found in the collection, this method returns -1.</para>
    /// </remarks>
    /// <param name="name">A render object name to locate a collection.</param>
    /// <returns>The zero-based index of the render object with name in the collection.</returns>
    public int IndexOfName(string name)
    {
      // A missing name gives a null object here, and IndexOf(null) is relied on to give -1.
      RenderObject ro = FindByName(name);
      return IndexOf(ro);
    }

    /// <summary>
    /// Returns the render object with a specified name.
    /// </summary>
    /// <remarks>
    /// <para>This method returns a null reference if name is not found in the collection.</para>
    /// </remarks>
    /// <param name="name">A render object name to locate a collection.</param>
    /// <returns>The render object with name in the collection.</returns>
    public RenderObject FindByName(string name)
    {
      // The guard also avoids a lookup with a null key, which a Hashtable would reject.
      if (name == null || name.Length == 0 || _namesTable == null || _namesTable.Count == 0)
        return null;

      return (RenderObject)_namesTable[name];
    }

    internal C1Anchor FindObjectAnchorByName(RenderObject ro, string anchorName)
    {
      C1AnchorCollection anchors = ro.GetAnchors();
      if (anchors == null)
        return null;

      // For each anchor, every fragment's name is tried before moving to the next anchor, so the
      // first anchor in collection order wins.
      foreach (C1Anchor a in anchors)
      {
        if (ro.HasFragments)
        {
          foreach (RenderFragment fr in ro.Fragments)
          {
            string name = fr.GetAnchorName(a);
            if (name == anchorName)
              return a;
          }
        }
        else
        {
          string name = ro.GetAnchorName(a);
          if (name == anchorName)
            return a;
        }
      }

      return null;
    }

    /// <summary>
    /// Returns the render object with a specified anchor name.
    /// </summary>
    /// <remarks>
    /// <para>This method returns a null reference if anchor name is not found in the collection.</para>
    /// </remarks>
    /// <param name="anchorName">A render object anchor name to locate a collection.</param>
    /// <param name="anchor">Outputs an anchor with the specified name if found.</param>
    /// <returns>The render object with anchor in the collection.</returns>
    public RenderObject FindByAnchorName(string anchorName, out C1Anchor anchor)
    {
      foreach (RenderObject ro in this)
      {
        if (ro.HasAnchors)
        {
          if (ro.Copies == null)
          {
            anchor = FindObjectAnchorByName(ro, anchorName);
            if (anchor != null) return ro;
          }
          else
          {
            // Copies are searched first, so a match returns the copy that carries the anchor
            // rather than the template.
            foreach (RenderObject r in ro.Copies)
            {
              anchor = FindObjectAnchorByName(r, anchorName);
              if (anchor != null) return r;
            }
            // If only the template holds the anchor, the first copy is returned in its place,
            // while the anchor out value stays the template's. With no copies, the object is
            // skipped.
            anchor = FindObjectAnchorByName(ro, anchorName);
            if (anchor != null && ro.Copies.Count > 0)
              return ro.Copies[0];
          }
        }

        if (ro.HasChildren)
        {
          // Recurses depth-first into children after the object's own anchors, so a parent's match
          // wins over its descendants.
          RenderObject result = ro.Children.FindByAnchorName(anchorName, out anchor);
          if (result != null)
            return result;
        }
      }
      // The out parameter must be assigned on every path, including the miss.
      anchor = null;
      return null;
    }

    #endregion Public functions

    #region Public indexers

    /// <summary>
    /// Gets a specified render object to or from the collection.
    /// </summary>
    /// <param name="index">The index or name of the collection member to get or set.</param>
    public RenderObject this[string index]
    {
      get
      {
        // Unlike FindByName, this does not check Count. An empty table simply yields null.
        if (index == null || index.Length == 0 || _namesTable == null)
          return null;

        return (RenderObject)_namesTable[index];
      }
    }

    /// <summary>
    /// Gets or sets a specified render object to or from the collection.
    /// </summary>
    /// <param name="index">The zero-based index of the collection member.</param>
    public RenderObject this[int index]
    {
      get
      {
        return (RenderObject)GetByIndex(index);
      }
      set
      {
        SetByIndex(index, value);
      }
    }

    #endregion Public indexers

    #region IRenderObjectContainer

    RenderObject IRenderObjectContainer.RenderObject
    {
      get
      {
        // Null when the owner is not a RenderObject.
        return Owner as RenderObject;
      }
    }

    int IRenderObjectContainer.RenderObjectCount
    {
      get
      {
        return Count;
      }
    }

    RenderObject IRenderObjectContainer.this[int index]
    {
      get
      {
        return (RenderObject)GetByIndex(index);
      }
    }

    int IRenderObjectContainer.IndexOfRenderObject(RenderObject ro)
    {
      return IndexOf(ro);
    }

    void IRenderObjectContainer.CheckRenderObjectName(RenderObject ro, string newName)
    {
      CheckRenderObjectName(ro, newName);
    }

    #endregion IRenderObjectContainer

    /// <summary>
    /// Searches for a render object that has the specified id.
    /// </summary>
    /// <param name="id">Id to search for.</param>
    /// <returns>A render object that has the specified id.</returns>
    public RenderObject FindById(int id)
    {
      // linear search
      foreach (RenderObject ro in this)
        if (ro.Id == id)
          return ro;
      return null;
    }

    /// <summary>
    /// Searches for a copy of an object.
    /// </summary>
    /// <param name="original">Render object template.</param>
    /// <returns>A copy of the object.</returns>
    public RenderObject FindByOriginal(RenderObject original)
    {
      // linear search
      foreach (RenderObject ro in this)
        if (ro.Original == original)
          return ro;
      return null;
    }

    #region IRenderObjectContainer

    IDocumentPart IRenderObjectContainer.DocumentPart
    {
      get
      {
        // Null when the owner is not a document part.
        return Owner as IDocumentPart;
      }
    }

    #endregion IRenderObjectContainer
  }
}
