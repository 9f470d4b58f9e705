/*
 * Holds a fixed set of system tags, all added in the constructor through AddTag. AddTag writes to
 * InnerList directly and then sets each tag's owner to this collection. The public list operations
 * are overridden to throw, and callers read tags by index or by name.
 */
using System;
using System.ComponentModel;

namespace C1.FenleVel
{
  public class SystemTagCollection : NamedCollection
  {
    #region ** initialization

    internal SystemTagCollection(ICollectionOwner owner)
      : base(owner)
    {
      AddTag(new TagPageNo());
      AddTag(new TagPageCount());
      AddTag(new TagPageX());
      AddTag(new TagPageXCount());
      AddTag(new TagPageY());
      AddTag(new TagPageYCount());
      AddTag(new TagHyperlinkPageNo());
      AddTag(new TagGeneratedDateTime());
      AddTag(new TagPrintedDateTime());
      AddTag(new TagLastFileName());
      AddTag(new TagLastPrinterName());
    }

    #endregion//** initialization

    #region ** tags

    private void AddTag(TagSys tag)
    {
      CheckName(tag, tag.Name);
      // Writing to InnerList skips the OnInsert override, which would otherwise throw
      // NotSupportedException for every tag added here.
      InnerList.Add(tag);
      ((IOwnedCollectionItem)tag).Owner = this;
    }
    #endregion//** tags

    #region IOwnedCollection

    #region not allowed

    [EditorBrowsable(EditorBrowsableState.Never)]
    protected internal override Type GetItemType()
    {
      return typeof(TagSys);
    }

    /// <summary>
    /// These overrides make the CollectionBase Clear, Insert, Remove and indexer-set operations
    /// fail, so callers cannot change the collection through them.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    protected override void OnClear()
    {
      throw new NotSupportedException();
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    protected override void OnInsert(int index, object value)
    {
      throw new NotSupportedException();
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    protected override void OnRemove(int index, object value)
    {
      throw new NotSupportedException();
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    protected override void OnSet(int index, object oldValue, object newValue)
    {
      throw new NotSupportedException();
    }
    #endregion//not allowed

    #endregion//IOwnedCollection

    #region ** Object Model

    public TagSys this[int index]
    {
      get
      {
        return (TagSys)InnerList[index];
      }
    }
    public TagSys this[string tagName]
    {
      get
      {
        // When no tag has this name, IndexOfName returns -1, and the indexer returns null instead
        // of throwing.
        int index = IndexOfName(tagName);
        if (index != -1)
          return this[index];
        return null;
      }
    }
    #endregion//** Object Model
  }
}
