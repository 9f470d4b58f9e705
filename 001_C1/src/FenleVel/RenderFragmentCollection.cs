namespace C1.FenleVel
{
  /// <summary>
  /// Use this collection to access a list of child RenderFragments
  /// of the current RenderFragment object.
  /// </summary>
  public class RenderFragmentCollection : OwnedCollectionBase
  {
    internal RenderFragmentCollection()
    { }

    internal RenderFragmentCollection(object owner) : base(owner) { }

    /// <summary>
    /// Returns the insert position that keeps the list ordered by ascending ZOrder of the source
    /// objects. Scanning from the end puts a fragment after every existing fragment with an equal
    /// or lower ZOrder, so equal ZOrders keep insertion order. With ZOrders 0,1,1,3, a new fragment
    /// with ZOrder 1 gets index 3.
    /// </summary>
    private int FindFragmentIndex(RenderFragment rf)
    {
      // An empty list, or one where every fragment has a higher ZOrder, places the new fragment
      // first.
      if (InnerList.Count == 0)
        return 0;

      for (int i = InnerList.Count - 1; i >= 0; i--)
      {
        RenderFragment rf1 = this[i];
        if (rf.RenderObject.ZOrder >= rf1.RenderObject.ZOrder)
          return i + 1;
      }

      return 0;
    }

    /// <summary>
    /// The indexer is read-only. Replacing an element would bypass the ZOrder ordering that Add
    /// keeps.
    /// </summary>
    protected override void OnSet(int index, object oldValue, object newValue)
    {
      //--- protect from misusing:
      throw new System.NotSupportedException();
    }

    internal int Add(RenderFragment rf)
    {
      // Insertion goes through the ZOrder search rather than appending, so a later lookup by
      // position finds the topmost fragment first.
      int index = FindFragmentIndex(rf);
      InsertInt(index, rf);
      return index;
    }

    internal void Remove(RenderFragment rf)
    {
      RemoveInt(rf);
    }

    /// <summary>
    /// Walks from the end so that fragments with a higher ZOrder, which sit later in the list, win
    /// where bounds overlap. Returns null when no fragment contains the point.
    /// </summary>
    internal RenderFragment FindByPosition(PointD pt)
    {
      for (int i = Count - 1; i >= 0; i--)
      {
        RenderFragment rf = this[i];
        if (rf.Bounds.Contains(pt.X, pt.Y))
        {
          // Child bounds are relative to the parent's inner area. The point is shifted by the
          // parent's bounds origin plus its inner offset. For example, with Bounds.Left 100 and
          // InnerLeft 5, an X of 130 becomes 25.
          if (rf.HasChildren)
          {
            // convert absolute coordinates to the coordinates related
            //   to newFragment:
            PointD ptChild = new PointD(
              pt.X - rf.Bounds.Left - rf.InnerLeft,
              pt.Y - rf.Bounds.Top - rf.InnerTop
              );
            RenderFragment rfChild = rf.Children.FindByPosition(ptChild);
            // If no child contains the point, the containing parent is returned, so a hit inside
            // bounds never falls through to null.
            if (rfChild != null)
              return rfChild;
            else
              return rf;
          }
          else
            return rf;
        }
      }
      return null;
    }

    /// <summary>
    /// Finds the fragment by it source RenderObject
    /// </summary>
    /// <param name="ro">Source RenderObject</param>
    /// <param name="findInChildren">
    /// True - search in all child fragments (IMPORTANT: During the search
    /// result will be dependent on child fragment collecions initialization)
    /// False - search only in direct children fragments
    /// </param>
    /// <returns>First fragment that exactly link to the specified RenderObject</returns>
    public RenderFragment FindByObject(RenderObject ro, bool findInChildren)
    {
      // The search is depth-first in list order. A direct match at one level is checked before
      // that fragment's children, so an earlier sibling's descendant wins over a later sibling.
      foreach (RenderFragment rf in this)
      {
        if (rf.RenderObject == ro)
          return rf;
        if (findInChildren && rf.HasChildren)
        {
          RenderFragment rf1 = rf.Children.FindByObject(ro, findInChildren);
          if (rf1 != null)
            return rf1;
        }
      }
      return null;
    }

    /// <summary>
    /// Indicates the zero-based index position of the specified <see cref="RenderFragment"/> object in the collection.
    /// </summary>
    /// <param name="rf"><see cref="RenderFragment"/> object you want to locate in the collection.</param>
    /// <returns>Zero-based index position of the specified <see cref="RenderFragment"/> object in the collection.</returns>
    /// <remarks>
    /// Returns -1 if the  <see cref="RenderFragment"/> object  does not exist it the collection.
    /// </remarks>
    public int IndexOf(RenderFragment rf)
    {
      return base.IndexOf(rf);
    }

    /// <summary>
    /// Finds the fragment by it source RenderObject only in direct children fragments
    /// </summary>
    /// <param name="ro">Source RenderObject</param>
    /// <returns>First fragment that exactly link to the specified RenderObject</returns>
    public RenderFragment FindByObject(RenderObject ro)
    {
      return FindByObject(ro, false);
    }

    /// <summary>
    /// Find the fragment by the name of it source RenderObject
    /// </summary>
    /// <param name="renderObjectName">The name of source RenderObject</param>
    /// <returns>First fragment that exactly link to the
    /// RenderObject with specified name</returns>
    public RenderFragment FindByObjectName(string renderObjectName)
    {
      foreach (RenderFragment rf in this)
      {
        if (rf.RenderObject != null)
        {
          string name = rf.RenderObject.Name;
          // A non-empty name of the object itself takes precedence. The name of Original is
          // consulted only when the object's own name is null or empty. The comparison is
          // case-sensitive.
          if (name != null && name.Length > 0)
          { if (string.Compare(name, renderObjectName) == 0) return rf; }
          else
            if (rf.RenderObject.Original != null &&
              string.Compare(rf.RenderObject.Original.Name, renderObjectName) == 0)
              return rf;
        }
      }
      return null;
    }

    /// <summary>
    /// Find the fragment by the ID of it source RenderObject
    /// </summary>
    /// <param name="renderObjectId">The ID of source RenderObject.</param>
    /// <returns>First fragment that exactly link to the RenderObject with specified ID</returns>
    public RenderFragment FindByObjectId(int renderObjectId)
    {
      foreach (RenderFragment rf in this)
      {
        if (rf.RenderObject != null && rf.RenderObject.Id == renderObjectId)
          return rf;
      }
      return null;
    }

    /// <summary>
    /// Inserts a <see cref="RenderFragment" /> object into the collection at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index at which value should be inserted.</param>
    /// <param name="rf">The <see cref="RenderFragment" /> object to insert.</param>
    public void Insert(int index, RenderFragment rf)
    {
      ((System.Collections.IList)InnerList).Insert(index, rf);
    }

    /// <summary>
    /// Indicates the <see cref="RenderFragment" /> object at the specified zero-based index.
    /// </summary>
    public RenderFragment this[int index]
    {
      get { return (RenderFragment)InnerList[index]; }
    }
  }
}
