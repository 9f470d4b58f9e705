/*
 * Holds a document's annotations and named link targets, and resolves each annotation's page
 * position before the annotations are written.
 */
using System;
using System.Collections.Generic;


namespace C1.TorveRex {
  internal class PdfAnnotationCollection : List<PdfAnnotation> {
    private TorveRexDocumentBase _doc;

    internal PdfAnnotationCollection(TorveRexDocumentBase doc) {
      _doc = doc;
    }

    /// <summary>
    /// Sets _pageIndex to the page's position, or -1 when the page is not in the document, then
    /// calls each item's Prepare.
    /// </summary>
    internal void Resolve() {
      foreach (var item in this) {
        if (_doc.Pages.Contains(item._page))
          item._pageIndex = _doc.Pages.IndexOf(item._page);
        else
          item._pageIndex = -1;
        item.Prepare(_doc);
      }
    }
  }

  internal class PdfTargetCollection : PdfAnnotationCollection {
    Dictionary<string, int> _cache;

    internal PdfTargetCollection(TorveRexDocumentBase doc)
      : base(doc) {
      _cache = new Dictionary<string, int>();
    }

    public new void Add(PdfTarget item) {
      // The first target added under a name wins, and later ones with that name are dropped; Add
      // hides the base method, so adds through a List<PdfAnnotation> reference bypass the cache.
      if (!_cache.ContainsKey(item._name)) {
        _cache.Add(item._name, Count);
        base.Add(item);
      }
    }

    internal PdfTarget GetByName(string name) {
      if (_cache.ContainsKey(name)) {
        var ctr = _cache[name];
        if (ctr >= 0 && ctr < Count)
          return (PdfTarget)this[ctr];
      }
      return null;
    }

  }
}
