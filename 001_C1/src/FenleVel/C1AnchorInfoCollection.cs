using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace C1.FenleVel
{
  /// <summary>
  /// A collection of <see cref="C1AnchorInfo"/> objects.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public class C1AnchorInfoCollection : CollectionBase
  {
    #region ** fields
    /// <summary>
    /// Maps an anchor name to the lowest-index info with that name; created lazily on the first
    /// named insert.
    /// </summary>
    Dictionary<string, C1AnchorInfo> _cache;
    #endregion fields

    #region ** implementation

    void DoRemove(int index, object value)
    {
      if (_cache == null || _cache.Count <= 0)
        return;
      C1AnchorInfo ai = value as C1AnchorInfo;
      if (ai == null)
        return;
      string key = ai.Key;
      if (key == null)
        return;
      C1AnchorInfo cached;
      if (!_cache.TryGetValue(key, out cached) || cached != ai)
        return;
      // The removed item held this slot, so the next holder of the key must come at or after the
      // index.
      int i = index;
      for (; i < Count && this[i].Key != key; i++)
      {
      }
      if (i >= Count)
        _cache.Remove(key);
      else
        _cache[key] = this[i];
    }

    void DoInsert(int index, object value)
    {
      C1AnchorInfo ai = value as C1AnchorInfo;
      if (ai == null)
        return;
      string key = ai.Key;
      if (key == null)
        return;
      if (_cache == null)
      {
        _cache = new Dictionary<string, C1AnchorInfo>();
        _cache.Add(ai.Key, ai);
        return;
      }
      C1AnchorInfo old;
      if (_cache.TryGetValue(key, out old))
      {
        // A new item takes the name only when it is placed at or before the current holder's
        // position, keeping first-in-list priority.
        if (ai != old && InnerList.IndexOf(old) >= index)
          _cache[key] = ai;
      }
      else
      {
        _cache.Add(key, ai);
      }
    }

    #endregion

    #region ** overrides

    /// <summary>
    /// Clears the name cache after the collection was cleared.
    /// </summary>
    protected override void OnClearComplete()
    {
      if (_cache != null)
        _cache.Clear();
      base.OnClearComplete();
    }

    /// <summary>
    /// Updates the name cache after an element was removed.
    /// </summary>
    /// <param name="index">The zero-based index at which an element was removed from the collection</param>
    /// <param name="value">The element that was removed from the collection.</param>
    protected override void OnRemoveComplete(int index, object value)
    {
      DoRemove(index, value);
      base.OnRemoveComplete(index, value);
    }

    /// <summary>
    /// Updates the name cache after an element was inserted.
    /// </summary>
    /// <param name="index">The zero-based index at which an element was inserted into the collection.</param>
    /// <param name="value">The element that was inserted into the collection.</param>
    protected override void OnInsertComplete(int index, object value)
    {
      DoInsert(index, value);
      base.OnInsertComplete(index, value);
    }

    /// <summary>
    /// Updates the name cache after an element was replaced.
    /// </summary>
    /// <param name="index">The zero-based index at which an element was set in the collection.</param>
    /// <param name="oldValue">The element that was replaced in the collection.</param>
    /// <param name="newValue">The element that was set in the collection.</param>
    protected override void OnSetComplete(int index, object oldValue, object newValue)
    {
      DoRemove(index, oldValue);
      DoInsert(index, newValue);
      base.OnSetComplete(index, oldValue, newValue);
    }

    #endregion

    #region ** object model

    /// <summary>
    /// Adds an <see cref="C1AnchorInfo"/> to the <see cref="C1AnchorInfoCollection"/>.
    /// </summary>
    /// <param name="anchorInfo">
    /// The <see cref="C1AnchorInfo"/> to add.
    /// </param>
    /// <returns>The zero-based index of the item in the collection.
    /// </returns>
    public int Add(C1AnchorInfo anchorInfo)
    {
      // Goes through List, unlike the other collections, so the insert hooks keep the name cache
      // up to date.
      return List.Add(anchorInfo);
    }

    /// <summary>
    /// Returns <see cref="C1AnchorInfo"/> or null for given name.
    /// </summary>
    /// <param name="name">Name of the <see cref="C1Anchor"/>.</param>
    public C1AnchorInfo FindByName(string name)
    {
      // Null until some anchor with a name has been added.
      if (_cache == null)
        return null;
      C1AnchorInfo ai;
      return _cache.TryGetValue(name, out ai) ? ai : null;
    }

    /// <summary>
    /// Gets the <see cref="C1AnchorInfo"/> object stored at a specified index.
    /// </summary>
    public C1AnchorInfo this[int index]
    {
      get { return (C1AnchorInfo)InnerList[index]; }
    }
    #endregion//** object model
  }
}
