/*
 * Collects document outline entries, drops repeats, and writes them as a PDF outline tree. Add
 * keys each bookmark by page index, text, level and rounded Y, so a repeat is ignored. Write keeps
 * the bookmarks whose page belongs to the document, sorts them, writes the outline root, then
 * writes each bookmark right after it. A bookmark's object number is therefore the root's number
 * plus one plus its position in the sorted valid list. GetInfo and WriteInfo rely on that rule to
 * turn list positions into Parent, First, Last, Prev, Next and Count entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace C1.TorveRex {
  [EditorBrowsable(EditorBrowsableState.Never)]
  internal class PdfBookmarkCollection : List<PdfBookmark> {
    /// <summary>
    /// Maps the key built in Add to the list position of the first bookmark that had that key.
    /// </summary>
    Dictionary<string, int> _cache;
    internal int _objID;
    internal TorveRexDocumentBase _doc;
    /// <summary>
    /// Write fills this with the bookmarks on the document's pages, sorted; GetInfo resolves tree
    /// links against this list, not the full collection.
    /// </summary>
    internal PdfBookmarkCollection _valid;

    internal PdfBookmarkCollection(TorveRexDocumentBase doc) {
      _cache = new Dictionary<string, int>();
      _doc = doc;
    }

    public new void Add(PdfBookmark bookmark) {
      // Y is bucketed by Math.Round(Y / 4.0), which rounds halves to even: Y = 9 and Y = 10 both
      // give 2, so near-equal positions with the same page, text and level count as one bookmark.
      string key = string.Format("{0}{1}{2}{3}", bookmark.PageIndex, bookmark.Text, bookmark.Level, Math.Round(bookmark.Y / 4.0));
      if (!_cache.ContainsKey(key)) {
        // The stored value is Count before the add, which is the position the new bookmark takes.
        _cache.Add(key, Count);
        base.Add(bookmark);
      }
    }

    public PdfBookmark GetBy(string text, int page, int level, double y) {
      // Uses the same key formula as Add, so page, text, level and y must match the values used
      // when adding; returns null when there is no match.
      string key = string.Format("{0}{1}{2}{3}", page, text, level, Math.Round(y / 4.0));
      if (_cache.ContainsKey(key)) {
        var ctr = _cache[key];
        if (ctr >= 0 && ctr < Count)
          return this[ctr];
      }
      return null;
    }

    internal void Write() {
      const int maxLevels = 12;
      var stack = new PdfBookmark[maxLevels];
      _valid = new PdfBookmarkCollection(_doc);
      foreach (var bmk in this) {
        if (bmk.PageIndex > -1) {
          if (bmk.Level >= 0 && bmk.Level < maxLevels) {
            // _parent becomes the last valid bookmark seen at the same Level, or null for the
            // first one at that level; CompareTo uses it as a tie-breaker.
            bmk._parent = stack[bmk.Level];
          }
          if (bmk.Level < 12) {
            stack[bmk.Level] = bmk;
          }
          _valid.Add(bmk);
        }
      }
      // With no valid bookmarks, no outline object is written and _objID is not assigned here.
      if (_valid.Count == 0)
        return;
      _valid.Sort();
      _objID = _doc.BeginObj("Outline object");
      _doc.BeginDict();
      _doc.AddDictEntry("Count", _valid.Count);
      // First and Last assume each bookmark object is begun right after the outline object, in
      // _valid order, so bookmark i gets number _objID + 1 + i.
      _doc.Write("/First {0}", _doc.FmtReference(_objID + 1));
      int last = _valid.Count - 1;
      // Last is the final top-level entry: for levels 0, 1, 1, 0, 1 the scan stops at position 3,
      // giving _objID + 4; it falls back to position 0 if no later entry has level 0.
      while (last > 0 && _valid[last].Level > 0)
        last--;
      _doc.Write("/Last {0}", _doc.FmtReference(_objID + 1 + last));
      _doc.EndDict();
      _doc.EndObj();
      foreach (var bmk in _valid) {
        bmk.Write(_doc);
      }
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  internal class PdfBookmark : IComparable {
    internal int _objID;
    internal int _order;
    internal PdfBookmark _parent;
    internal bool _isOpen;

    /// <summary>
    /// Shared by all instances; each new bookmark takes the next value as its _order.
    /// </summary>
    static int _ctr;

    internal PdfBookmark(string text, int level, PdfPage page, double y, bool isOpen) {
      Text = text;
      Level = level;
      Page = page;
      Y = y;
      _isOpen = isOpen;
      _order = _ctr;
      _ctr++;
    }

    public string Text { get; set; }
    public int Level { get; set; }

    public PdfPage Page { get; set; }

    public double Y { get; set; }

    /// <summary>
    /// Position of Page in its document's page list, or -1 when the page is null or has no
    /// document; Write drops bookmarks with -1.
    /// </summary>
    public int PageIndex {
      get {
        if (Page != null && Page._doc != null) {
          return Page._doc.Pages.IndexOf(Page);
        }
        return -1;
      }
    }

    public int CompareTo(object obj) {
      if (obj == null)
        return 1;
      int result = 0;
      var bmk = (PdfBookmark)obj;
      // Because _order is compared first, the later keys decide only when both _order values are
      // equal.
      if (result == 0)
        result = _order - bmk._order;
      if (result == 0)
        result = Level - bmk.Level;
      if (result == 0 && _parent != null) {
        result = _parent.CompareTo(bmk._parent);
      }
      if (result == 0)
        result = PageIndex - bmk.PageIndex;
      // Higher Y sorts first; the difference is scaled by 1000 and truncated, so Y values closer
      // than 0.001 compare equal.
      if (result == 0)
        result = (int)(1000 * (bmk.Y - Y));
      return result;
    }

    internal void Write(TorveRexDocumentBase doc) {
      var pages = doc.Pages;
      _objID = doc.BeginObj("Bookmark");
      doc.BeginDict();
      doc.AddDictEntry("Title", Text, true);
      // The destination uses Page._objID, so the page must already hold its object number when
      // this runs.
      int pageObjID = Page._objID;
      doc.Write("/Dest [ {0} /XYZ null {1} null ]\r\n", doc.FmtReference(pageObjID), doc.FmtDouble(Y));
      WriteInfo(doc, "Parent", BookmarkInfoEnum.Parent);
      WriteInfo(doc, "First", BookmarkInfoEnum.FirstChild);
      WriteInfo(doc, "Prev", BookmarkInfoEnum.Previous);
      WriteInfo(doc, "Next", BookmarkInfoEnum.Next);
      WriteInfo(doc, "Last", BookmarkInfoEnum.LastChild);
      WriteInfo(doc, "Count", BookmarkInfoEnum.ChildCount);
      doc.EndDict();
      doc.EndObj();
    }

    internal void WriteInfo(TorveRexDocumentBase doc, string name, BookmarkInfoEnum info) {
      var n = GetInfo(doc, info);
      // GetInfo returns -2 for no entry; -1 passes on and maps to the outline root, since -1 +
      // _objID + 1 is the root's number.
      if (n < -1)
        return;
      if (info == BookmarkInfoEnum.ChildCount) {
        if (n > 0) {
          // A positive Count marks the subtree open and a negative one marks it closed; with zero
          // descendants no Count is written.
          doc.AddDictEntry("Count", _isOpen ? n : -n);
        }
        return;
      }
      int bmkObjID = n + doc.Bookmarks._objID + 1;
      doc.AddDictEntry(name, doc.FmtReference(bmkObjID));
    }

    internal int GetInfo(TorveRexDocumentBase doc, BookmarkInfoEnum info) {
      var bookmarks = doc.Bookmarks._valid;
      int n, index = bookmarks.IndexOf(this);
      switch (info) {
        case BookmarkInfoEnum.Parent:
          n = index - 1;
          while (n >= 0) {
            if (bookmarks[n].Level < Level)
              return n;
            n--;
          }
          // A top-level bookmark finds no lower level before it; with a conformance level set it
          // returns -1 so Parent points to the outline root, otherwise no Parent is written.
          if (Level == 0 && doc.ConformanceLevel != PdfConformanceLevel.None)
            return -1;
          break;
        case BookmarkInfoEnum.FirstChild:
          if (index < bookmarks.Count - 1) {
            if (bookmarks[index + 1].Level > Level)
              return index + 1;
          }
          break;
        case BookmarkInfoEnum.LastChild:
          n = index + 1;
          while (n < bookmarks.Count) {
            if (bookmarks[n].Level <= Level)
              break;
            n++;
          }
          n--;
          // After reaching the end of the subtree, steps back over deeper descendants to the last
          // direct child: for levels 0, 1, 2, 1, 2 at index 0, n goes 5, 4, 3 and returns 3.
          while (n > index + 1 && bookmarks[n].Level > bookmarks[index + 1].Level)
            n--;
          if (n > index)
            return n;
          break;
        case BookmarkInfoEnum.Next:
          n = index + 1;
          while (n < bookmarks.Count) {
            if (bookmarks[n].Level == Level)
              return n;
            if (bookmarks[n].Level < Level)
              break;
            n++;
          }
          break;
        case BookmarkInfoEnum.Previous:
          n = index - 1;
          while (n >= 0) {
            if (bookmarks[n].Level == Level)
              return n;
            if (bookmarks[n].Level < Level)
              break;
            n--;
          }
          break;
        case BookmarkInfoEnum.ChildCount:
          var ctr = 0;
          n = index + 1;
          while (n < bookmarks.Count) {
            // Counts every deeper bookmark up to the next one at this level or higher,
            // grandchildren included: levels 0, 1, 2, 0 give 2 for index 0.
            if (bookmarks[n].Level <= Level)
              return n - index - 1;
            ctr++;
            n++;
          }
          return ctr;
      }
      return -2;
    }

  }
}
