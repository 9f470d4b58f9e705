/*
 * Tracks layout progress while fragments are split across page areas: the current page area and
 * position, a list of predefined split positions with a cursor into it, and three lists of
 * split-behavior objects. GetState and SetState take and restore a snapshot of the position and
 * cursor. They clone the SplitCollection and remap CurSplit to the element at the same index in
 * the clone. GetSplitPos uses the Splits in order, turning each into a hard break while it fits
 * the available space. The two Reset methods move pending objects into the processed list.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace C1.FenleVel
{
  /// <summary>
  /// Keeps all information about fragment split.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class SplitContext
  {
    /// <summary>
    /// Snapshot of the position and split cursor only. The object lists and flags are not part of
    /// it.
    /// </summary>
    internal struct State
    {
      public PageAreaBase CurPageArea;
      public double CurLeft, CurTop;
      public SplitCollection Splits;
      public int CurSplitIndex;
      public Split CurSplit;
    }

    internal State GetState()
    {
      State res = new State();
      res.CurLeft = CurLeft;
      res.CurTop = CurTop;
      res.CurPageArea = CurPageArea;
      res.CurSplitIndex = CurSplitIndex;
      // A null or empty collection is stored as null, and CurSplit is kept as the same reference.
      if(Splits == null || Splits.Count == 0)
      {
        res.Splits = null;
        res.CurSplit = CurSplit;
      }
      else
      {
        res.Splits = Splits.Clone();
        // The current split's index in the live collection selects its counterpart in the clone,
        // so the snapshot points into its own copy.
        res.CurSplit = (CurSplit == null) ? null : res.Splits[Splits.IndexOf(CurSplit)];
      }

      return res;
    }

    internal void SetState(State state)
    {
      CurLeft = state.CurLeft;
      CurTop = state.CurTop;
      CurPageArea = state.CurPageArea;
      CurSplitIndex = state.CurSplitIndex;
      if (state.Splits == null || state.Splits.Count == 0)
      {
        Splits = null;
        CurSplit = state.CurSplit;
      }
      else
      {
        // Restores from a fresh clone of the stored collection, with CurSplit remapped by index as
        // in GetState.
        Splits = state.Splits.Clone();
        CurSplit = (state.CurSplit == null) ? null : Splits[state.Splits.IndexOf(state.CurSplit)];
      }
    }

    /// <summary>
    /// Objects that the layout has marked as split-if-large, and as split-new-page. Once reset,
    /// they move into _processedObjects.
    /// </summary>
    private List<ISplitBehaviorObject> _splitIfLargeObjects;
    private List<ISplitBehaviorObject> _splitNewPageObjects;
    private List<ISplitBehaviorObject> _processedObjects;
    /// <summary>In this property we store the state if we start to layout
    /// columns fragment</summary>
    public bool ColumnStarted;
    /// <summary>In this property we store the state if we start to layout
    /// new page to indicate that page is empty</summary>
    public bool IsPageAreaEmpty;
    /// <summary>Current pagearea</summary>
    public PageAreaBase CurPageArea;
    /// <summary>Specifies the left position to start layout a next fragment.</summary>
    public double CurLeft;
    /// <summary>Specifies the top position to start layout a next fragment.</summary>
    public double CurTop;
    public System.Collections.Hashtable SaveResolvedInfo;

    // Current split info
    internal Split CurSplit;
    /// <summary>
    /// Index of the next entry in Splits that GetSplitPos will use.
    /// </summary>
    internal int CurSplitIndex;
    internal SplitCollection Splits;

    public int CountOfSplitNewPage()
    {
      return _splitNewPageObjects != null ? _splitNewPageObjects.Count : 0;
    }

    public bool ContainsSplitIfLarge()
    {
      return _splitIfLargeObjects != null && _splitIfLargeObjects.Count > 0;
    }

    public bool ContainsSplitNewPage()
    {
      return _splitNewPageObjects != null && _splitNewPageObjects.Count > 0;
    }

    /// <summary>
    /// Expects AddAsSplitIfLarge to have created the list already. Unlike AddAsProcessed, this
    /// performs no duplicate check, so the processed list may repeat an object.
    /// </summary>
    public void ResetSplitIfLarge()
    {
      if (_processedObjects == null)
        _processedObjects = new List<ISplitBehaviorObject>();
      _processedObjects.AddRange(_splitIfLargeObjects);
      _splitIfLargeObjects.Clear();
    }

    public void ResetSplitNewPage()
    {
      if (_processedObjects == null)
        _processedObjects = new List<ISplitBehaviorObject>();
      _processedObjects.AddRange(_splitNewPageObjects);
      _splitNewPageObjects.Clear();
    }

    /// <summary>
    /// Checks that, for every split-if-large object on this fragment's RenderObject, the FC tests
    /// pass: the top is not L than 0, and the bottom shifted by top is not G than the page area's
    /// bottom. Children are checked recursively. With top 100, bottom 650 and page bottom 700, the
    /// total 750 exceeds 700 and the result is false.
    /// </summary>
    public bool IsAllSplitIfLargeFitVert(RenderFragment rf, PageAreaBase pageArea, double top, Utils.FC FC)
    {
      foreach (ISplitBehaviorObject sbo in _splitIfLargeObjects)
      {
        if (sbo.RenderObject == rf.RenderObject)
        {
          RectangleD childBounds = sbo.GetPageBounds(rf);
          if (FC.L(childBounds.Top, 0) || FC.G(childBounds.Bottom + top, pageArea.Bounds.Bottom))
            return false;
        }
      }
      if (rf.HasChildren)
      {
        foreach (RenderFragment childRF in rf.Children)
        {
          if (!IsAllSplitIfLargeFitVert(childRF, pageArea, top, FC))
            return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Same check as IsAllSplitIfLargeFitVert along the horizontal axis, using Left, Right and the
    /// page area's right edge.
    /// </summary>
    public bool IsAllSplitIfLargeFitHorz(RenderFragment rf, PageAreaBase pageArea, double left, Utils.FC FC)
    {
      foreach (ISplitBehaviorObject sbo in _splitIfLargeObjects)
      {
        if (sbo.RenderObject == rf.RenderObject)
        {
          RectangleD childBounds = sbo.GetPageBounds(rf);
          if (FC.L(childBounds.Left, 0) || FC.G(childBounds.Right + left, pageArea.Bounds.Right))
            return false;
        }
      }
      if (rf.HasChildren)
      {
        foreach (RenderFragment childRF in rf.Children)
        {
          if (!IsAllSplitIfLargeFitHorz(childRF, pageArea, left, FC))
            return false;
        }
      }
      return true;
    }

    public bool IsSplitIfLarge(ISplitBehaviorObject sbo)
    {
      return _splitIfLargeObjects != null && _splitIfLargeObjects.Contains(sbo);
    }

    public bool IsSplitNewPage(ISplitBehaviorObject sbo)
    {
      return _splitNewPageObjects != null && _splitNewPageObjects.Contains(sbo);
    }

    public bool IsProcessed(ISplitBehaviorObject sbo)
    {
      return _processedObjects != null && _processedObjects.Contains(sbo);
    }

    public void AddAsSplitIfLarge(ISplitBehaviorObject sbo)
    {
      if (_splitIfLargeObjects == null)
        _splitIfLargeObjects = new List<ISplitBehaviorObject>();
      _splitIfLargeObjects.Add(sbo);
    }

    public void AddAsSplitNewPage(ISplitBehaviorObject sbo)
    {
      if (_splitNewPageObjects == null)
        _splitNewPageObjects = new List<ISplitBehaviorObject>();
      _splitNewPageObjects.Add(sbo);
    }
    
    /// <summary>
    /// Only this add method skips objects that are already present. The other two add methods
    /// accept duplicates.
    /// </summary>
    public void AddAsProcessed(ISplitBehaviorObject sbo)
    {
      if (_processedObjects == null)
        _processedObjects = new List<ISplitBehaviorObject>();
      else
        if (_processedObjects.Contains(sbo))
          return;
      _processedObjects.Add(sbo);
    }

    /// <summary>
    /// Rewinds the cursor to the first split but leaves Splits in place.
    /// </summary>
    public void ResetSplit()
    {
      CurSplitIndex = 0;
      CurSplit = null;
    }

    public void GetSplitPos(ref SplitPos pos, double maxPossibleSplitPos, Utils.FC FC)
    {
      // With no Splits, or with every Split used, the whole available space is used as a soft
      // break.
      if (Splits == null || CurSplitIndex >= Splits.Count)
      {
        pos.Pos = maxPossibleSplitPos;
        pos.HardBreak = false;
        pos.SpaceForHardBreak = 0;
        CurSplit = null;
      }
      else if (FC.G(Splits[CurSplitIndex].PositionInTopParent, maxPossibleSplitPos))
      {
        // The next split lies beyond the available space. The cursor is not advanced, so the same
        // split is tried again on the next call.
        pos.Pos = maxPossibleSplitPos;
        pos.HardBreak = false;
        pos.SpaceForHardBreak = 0;
        CurSplit = null;
      }
      else
      {
        // With a maximum of 500 and the next split at 420, Pos becomes 420 with a hard break, 80
        // is left as SpaceForHardBreak, and the cursor moves on.
        CurSplit = Splits[CurSplitIndex];
        pos.Pos = CurSplit.PositionInTopParent;
        pos.HardBreak = true;
        pos.SpaceForHardBreak = maxPossibleSplitPos - CurSplit.PositionInTopParent;
        CurSplitIndex++;
      }
    }
  }
}
