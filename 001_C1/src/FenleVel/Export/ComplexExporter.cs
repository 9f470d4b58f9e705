/*
 * Serves as the shared base for exporters that write a document page by page. It holds the
 * pagination and positioning settings and the zero-based index of the page being written. It also
 * provides helpers that run against that index: deciding whether a render object falls on the
 * page, replacing page and date tags in text, building link targets and page anchor names, and
 * measuring fragments and table cells in the exporter's own unit. Derived exporters set PageIndex
 * before calling the page-relative helpers, because most of them read it. Table row and column
 * offsets are cached per table across calls for the lifetime of the exporter.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.Drawing.Printing;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Drawing.Imaging;
using C1.FenleVel.Scripting;
using System.Collections.Generic;

namespace C1.FenleVel.Export
{
  /// <summary>
  /// Base class for complex exporters.
  /// </summary>
  public abstract class ComplexExporter : Exporter
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ComplexExporter"/> class.
    /// </summary>
    public ComplexExporter()
      : base()
    {
    }

    /// <summary>
    /// Gets or sets whether is expected generation of the open XML formatted files.
    /// </summary>
    public bool OpenXmlDocument
    {
      get
      {
        return _openXmlDocument;
      }
      set
      {
        // Only stored here; the options form round trip copies it in both directions.
        _openXmlDocument = value;
      }
    }

    /// <summary>
    /// Gets or sets whether the total number of pages should be taken into account.
    /// </summary>
    public bool Paginated
    {
      get
      {
        // While unset, the value follows PaginatedAuto and so tracks the current Document; after
        // any assignment it stays fixed at the assigned value.
        return (_paginated != null) ? (bool)_paginated : PaginatedAuto;
      }
      set
      {
        _paginated = new bool?(value);
      }
    }

    /// <summary>
    /// Gets default value for <see cref="Paginated"/> property.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    protected virtual bool PaginatedAuto
    {
      get
      {
        // Pagination defaults to on for every document except a TelviLor.
        return !(this.Document is TelviLor);
      }
    }

    /// <summary>
    /// Gets or sets whether is expected to use fixed page layout for float objects instead of flowed layout.
    /// </summary>
    public bool FixedPositioning
    {
      get
      {
        // Pagination forces fixed positioning, so the stored flag only matters when Paginated is
        // false; assigning false has no visible effect while paginated.
        return this.Paginated || _fixedPositioning;
      }
      set
      {
        _fixedPositioning = value;
      }
    }
    #region internals

    /// <summary>
    /// Total pages of the output: the print document's page count when one is set, otherwise the
    /// number of Metafile items in the document.
    /// </summary>
    internal int PageCount
    {
      get
      {
        // Check PrintDocument first.
        if (_printDocument != null)
          return _printDocument.Pages.Count;

        // If generating one output for each page, determine the number of pages by counting metafiles.
        int count = 0;
        // Items that are not Metafile are skipped, and a document that is not enumerable gives 0.
        IEnumerable enumerable = this.Document as IEnumerable;

        if (enumerable != null)
        {
          foreach (object o in enumerable)
          {
            if (o is Metafile)
              count++;
          }
        }

        return count;
      }
    }

    /// <summary>
    /// Zero-based index of the page now being exported; InPage, TextReplaces, BuildLinkURL and the
    /// bounds helpers all measure against it.
    /// </summary>
    internal int PageIndex
    {
      get
      {
        return _pageIndex;
      }
      set
      {
        _pageIndex = value;
      }
    }

    /// <summary>
    /// Picks the style's hyperlink attributes for a link state; Normal and any state not listed
    /// here both get the plain hyperlink attributes.
    /// </summary>
    internal C1HyperlinkAttrs GetHyperlinkAttrs(Style style, IScriptContext sc, C1HyperlinkStateEnum state)
    {
      switch (state)
      {
        case C1HyperlinkStateEnum.Active:
          return style.GetActiveHyperlinkAttrs(sc);

        case C1HyperlinkStateEnum.Hover:
          return style.GetHoverHyperlinkAttrs(sc);

        case C1HyperlinkStateEnum.Normal:
        default:
          return style.GetHyperlinkAttrs(sc);

        case C1HyperlinkStateEnum.Visited:
          return style.GetVisitedHyperlinkAttrs(sc);
      }
    }

    #region New in C1.Win.ComplexExporter - CopyPropertiesToOptionsForm
    /// <summary>
    /// Copies properties of this exporter to the options form.
    /// </summary>
    /// <param name="f">Instance of the options form.</param>
    protected override void CopyPropertiesToOptionsForm(ExportOptionsFormBase f)
    {
      base.CopyPropertiesToOptionsForm(f);

      // The cast throws InvalidCastException if the form is not a ComplexExporterOptionsForm.
      // FixedPositioning is read through its getter, so the form shows true whenever pagination is
      // on.
      ComplexExporterOptionsForm form = (ComplexExporterOptionsForm)(object)f;
      form.Paginated = this.Paginated;
      form.FixedPositioning = this.FixedPositioning;
      form.OpenXmlDocument = this.OpenXmlDocument;
    }
    #endregion

    #region New in C1.Win.ComplexExporter - CopyPropertiesFromOptionsForm
    /// <summary>
    /// Copies properties from the options form to this exporter.
    /// </summary>
    /// <param name="f">Instance of the options form.</param>
    protected override void CopyPropertiesFromOptionsForm(ExportOptionsFormBase f)
    {
      base.CopyPropertiesFromOptionsForm(f);

      ComplexExporterOptionsForm form = (ComplexExporterOptionsForm)(object)f;
      // After this assignment Paginated holds an explicit value, so PaginatedAuto no longer
      // applies once the form has been accepted.
      this.Paginated = form.Paginated;
      this.FixedPositioning = form.FixedPositioning;
      this.OpenXmlDocument = form.OpenXmlDocument;
    }
    #endregion

    internal bool InPage(RenderObject ro)
    {
      // Uses the page test only when Paginated is on.
      return this.InPage(ro, false);
    }

    // Checks whether the element will displayed on a current page index (when exporting single page)
    internal bool InPage(RenderObject ro, bool always)
    {
      // An object with no first fragment has not been laid out on any page, so it never counts as
      // on the page.
      if (ro == null || ro is RenderEmpty || ro.FirstFragment == null)
        return false;

      // Without pagination and without always, any laid-out object counts as being on every page.
      if (always || this.Paginated)
      {
        // A single-fragment object must sit exactly on the current page. A multi-page one must
        // span it: with fragments on pages 2 to 4, index 3 passes and index 5 fails.
        if (ro.LastFragment == null && _pageIndex != ro.FirstFragment.PageIndex)
          return false;

        if (_pageIndex < ro.FirstFragment.PageIndex || (ro.LastFragment != null && _pageIndex > ro.LastFragment.PageIndex))
          return false;
      }
      return true;
    }

    /// <summary>
    /// Climbs to the top-level fragment, so a fragment nested inside a watermark or overlay also
    /// matches, then compares its render object with each page layout's watermark and overlay.
    /// </summary>
    internal bool IsWatermarkOverlay(RenderFragment rf)
    {
      // try to use non-casing watermark
      rf = rf.TopParent; // robustly
      foreach (PageLayout pl in rf.Document.PageLayouts)
      {
        if (pl.Watermark == rf.RenderObject
          || pl.Overlay == rf.RenderObject)
          return true;
        // Also compares the object this one was made from, so a copy produced during layout still
        // matches the layout's watermark or overlay.
        RenderObject ro = rf.RenderObject.Original;
        if (ro != null)
          if (ro == pl.Watermark || ro == pl.Overlay)
            return true;
      }
      return false;
    }

    /// <summary>
    /// Same matching as IsWatermarkOverlay, limited to watermarks.
    /// </summary>
    internal bool IsWatermark(RenderFragment rf)
    {
      // try to use non-casing watermark
      rf = rf.TopParent; // robustly
      foreach (PageLayout pl in rf.Document.PageLayouts)
      {
        if (pl.Watermark == rf.RenderObject)
          return true;
        RenderObject ro = rf.RenderObject.Original;
        if (ro != null)
          if (ro == pl.Watermark)
            return true;
      }
      return false;
    }

    /// <summary>
    /// Same matching as IsWatermarkOverlay, limited to overlays.
    /// </summary>
    internal bool IsOverlay(RenderFragment rf)
    {
      // try to use non-casing watermark
      rf = rf.TopParent; // robustly
      foreach (PageLayout pl in rf.Document.PageLayouts)
      {
        if (pl.Overlay == rf.RenderObject)
          return true;
        RenderObject ro = rf.RenderObject.Original;
        if (ro != null)
          if (ro == pl.Overlay)
            return true;
      }
      return false;
    }

    /// <summary>
    /// Replaces page, hyperlink and date tags in sb in place, using numbers for the current
    /// PageIndex.
    /// </summary>
    internal void TextReplaces(StringBuilder sb, C1Hyperlink link)
    {
      int pageIndex = this.PageIndex;
      int iCurrent = pageIndex + 1;
      int iTotal = this.PageCount;

      // adjust current page index in last and first pages of a cluster
      if (_printDocument != null && pageIndex < iTotal)
      {
        // With a print document, the page's own number and count replace the plain index values,
        // so pages whose numbering restarts show their own numbers.
        iCurrent = _printDocument.Pages[pageIndex].PageNo;
        iTotal = _printDocument.Pages[pageIndex].PageCount;
      }

      if (link != null)
      {
        // Stays -1 when the link target gives no page number, and the tag is then left untouched.
        int hplpNo = -1;
        if (link.LinkTarget is C1LinkTargetDocumentLocation)
        {
          C1LinkTargetDocumentLocation docLinkTarget = (C1LinkTargetDocumentLocation)link.LinkTarget;
          // A document location with a negative page index is not resolved, so its tag stays in
          // the text.
          if (docLinkTarget.DocumentLocation != null && docLinkTarget.DocumentLocation.PageIndex >= 0)
            hplpNo = ((C1LinkTargetDocumentLocation)link.LinkTarget).DocumentLocation.PageNo;
        }
        else if (link.LinkTarget is C1LinkTargetPage)
        {
          hplpNo = ((C1LinkTargetPage)link.LinkTarget).PageNo;
        }

        if (hplpNo != -1)
        {
          sb.Replace("[HyperlinkPageNo]", hplpNo.ToString());
        }
      }

      int nLength = sb.Length;
      const string PageDeprecated = "[Page]";
      const string PagesDeprecated = "[Pages]";
      sb.Replace(PagesDeprecated, iTotal.ToString());
      sb.Replace(PageDeprecated, iCurrent.ToString());
      // A length change means a legacy tag was replaced, so the expression syntax around it is
      // stripped. For example, "Page " & [Page] on page 3 becomes "Page " & 3, then "Page "3, then
      // Page 3.
      if (nLength != sb.Length)
      {
        sb.Replace(" & ", string.Empty);
        sb.Replace("&", string.Empty);
        sb.Replace("\"", string.Empty);
      }

      string strOpenParen = "[PageNo]";
      string strCloseParen = "[PageCount]";
      if (_printDocument != null)
      {
        // The print document's own tag delimiters replace the brackets, so only tags written with
        // those delimiters are found.
        strOpenParen = _printDocument.TagOpenParen + "PageNo" + _printDocument.TagCloseParen;
        strCloseParen = _printDocument.TagOpenParen + "PageCount" + _printDocument.TagCloseParen;
      }
      sb.Replace(strOpenParen, iCurrent.ToString());
      sb.Replace(strCloseParen, iTotal.ToString());
      // Both date tags get the current local short date and time, so they show the moment of
      // export.
      sb.Replace("[GeneratedDateTime]", DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString());
      sb.Replace("[PrintedDateTime]", DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString());
    }

    /// <summary>
    /// Turns a hyperlink into an href: page jumps and document locations become "#" plus a page
    /// anchor name from GetExistPageBookmark, and other links go through the URL rules below.
    /// </summary>
    internal virtual string BuildLinkURL(C1Hyperlink hlink)
    {
      int iInputPage = 1;
      int iOutputPage = this.PageCount; // number of internal bookmarks.
      int iCurrent = this.PageIndex + 1;
      if (hlink.LinkTarget is C1LinkTargetPage)
      {
        C1LinkTargetPage locationPage = (C1LinkTargetPage)hlink.LinkTarget;
        switch (locationPage.PageJumpType)
        {
          case PageJumpTypeEnum.First:
            return "#" + GetExistPageBookmark(iInputPage, 0);

          case PageJumpTypeEnum.Last:
            return "#" + GetExistPageBookmark(iOutputPage, this.PageCount - 1);

          case PageJumpTypeEnum.Next:
            // Both the page number and the index are clamped to the last page. For example, at
            // index 2 (page 3) with a step of 1 and 5 pages, this gives number 4 and index 3.
            return "#" + GetExistPageBookmark(Math.Min(iCurrent + locationPage.PageNo, iOutputPage),
              Math.Min(this.PageIndex + locationPage.PageNo, this.PageCount - 1));

          case PageJumpTypeEnum.Previous:
            return "#" + GetExistPageBookmark(Math.Max(iCurrent - locationPage.PageNo, iInputPage),
              Math.Max(this.PageIndex - locationPage.PageNo, 0));

          case PageJumpTypeEnum.Absolute:
            // Index -1 keeps the given number, because GetExistPageBookmark only swaps in a page's
            // own number for a valid index.
            return "#" + GetExistPageBookmark(locationPage.PageNo, -1);
        }
      }

      // Page jump types not matched above also fall through to these checks.
      if (hlink.LinkTarget is C1LinkTargetDocumentLocation)
      {
        C1LinkTargetDocumentLocation docLinkTarget = (C1LinkTargetDocumentLocation)hlink.LinkTarget;
        if (docLinkTarget != null)
        {
          // An explicit Location takes precedence over DocumentLocation.
          if (docLinkTarget.Location != null)
          {
            int pageIndex = docLinkTarget.Location.PageIndex;
            // With a print document the target page's own number is used, otherwise the index plus
            // one.
            iCurrent = _printDocument != null ? _printDocument.Pages[pageIndex].PageNo : pageIndex + 1;
            return "#" + GetExistPageBookmark(iCurrent, pageIndex);
          }

          if (docLinkTarget.DocumentLocation != null)
          {
            return "#" + GetExistPageBookmark(
              docLinkTarget.DocumentLocation.PageNo, docLinkTarget.DocumentLocation.PageIndex);
          }
        }
      }

      // Leading and trailing '#' characters are removed only for the tests. The unchanged trimmed
      // text is returned when nothing matches or when it already looks like a URL.
      string strUrl = hlink.PdfURL.Trim();
      string strID = strUrl.Trim(new char[] { '#' });
      if (!IsUrlLink(strID))
      {
        if (IsFileLink(strID))
          return "file:\\\\" + strID;
        // The host test uses the string with its '#' characters kept, while the prefix added here
        // is followed by the stripped text.
        if (IsHttpLink(strUrl))
          return "http:\\\\" + strID;
      }
      return strUrl;
    }

    /// <summary>
    /// True for a known scheme prefix or a web-page suffix. The matching is case-sensitive, so
    /// "HTTP:" fails.
    /// </summary>
    internal static bool IsUrlLink(string link)
    {
      if (link != null && link.Length > 0)
      {
        if (link.StartsWith("http:") ||
          link.StartsWith("https:") ||
          link.StartsWith("mailto:") ||
          link.StartsWith("ftp:") ||
          link.StartsWith("file:"))
        {
          return true;
        }
        if (link.EndsWith("/") ||
          link.EndsWith(".htm") || link.EndsWith(".html") ||
          link.EndsWith(".asp") || link.EndsWith(".aspx"))
          return true;
      }
      return false;
    }

    internal static bool IsHttpLink(string link)
    {
      if (link != null && link.Length > 0)
      {
        if (link.StartsWith("www."))
          return true;

        if (link.EndsWith(".com") || link.EndsWith(".net") ||
          link.EndsWith(".biz") || link.EndsWith(".info") ||
          link.EndsWith(".gov") || link.EndsWith(".org") ||
          link.EndsWith(".de") || link.EndsWith(".ru") ||
          link.EndsWith(".it") || link.EndsWith(".tw") ||
          link.EndsWith(".fr") || link.EndsWith(".jp"))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Queries the file system; a relative path is resolved against the process's current
    /// directory.
    /// </summary>
    internal static bool IsFileLink(string link)
    {
      if (link != null && link.Length > 0 &&
          !link.StartsWith("#") && System.IO.File.Exists(link)
          )
        return true;
      return false;
    }

    // Name of the anchor written at the top of a page: "page" and the page number, as in the
    // navigation links of HtmlExporter; a page whose number an earlier page already has (the
    // numbering restarted) gets its 1-based index appended.
    internal string GetNewPageBookmark(int pageNo, int pageIndex)
    {
      // For example, with pages numbered 1, 2, 1, the page at index 2 with number 1 finds index 0
      // already using 1 and gets "page1_3".
      if (_printDocument != null)
      {
        for (int i = 0; i < pageIndex && i < _printDocument.Pages.Count; i++)
        {
          if (_printDocument.Pages[i].PageNo == pageNo)
            return "page" + pageNo.ToString() + "_" + (pageIndex + 1).ToString();
        }
      }
      return "page" + pageNo.ToString();
    }

    // Name of the anchor of a page that a link targets; an index of -1 finds the first page with
    // the number.
    internal string GetExistPageBookmark(int pageNo, int pageIndex)
    {
      // A valid index overrides the number the caller computed with that page's own number.
      if (_printDocument != null && pageIndex >= 0 && pageIndex < _printDocument.Pages.Count)
        pageNo = _printDocument.Pages[pageIndex].PageNo;
      return GetNewPageBookmark(pageNo, pageIndex);
    }

    // Use RectangleD.
    internal RectangleD GetRenderBounds(RenderObject ro)
    {
      return GetRenderBounds(ro, PageIndex);
    }

    /// <summary>
    /// Bounds of the object on the given page, converted from the document's unit to the exporter's
    /// UnitType.
    /// </summary>
    internal RectangleD GetRenderBounds(RenderObject ro, int pageIndex)
    {
      if (ro != null && ro.Fragments != null)
        foreach (RenderFragment frag in ro.Fragments)
        {
          // Only the first fragment found on that page is measured.
          if (frag.PageIndex == pageIndex)
          {
            RectangleD rc = frag.Bounds;
            double left = GetUnitValue(rc.Left);
            double top = (float)GetUnitValue(rc.Top);
            double width = (float)GetUnitValue(rc.Width);
            double height = (float)GetUnitValue(rc.Height);
            return new RectangleD(left, top, width, height);
          }
        }
      // An object with no fragment on the page gives RectangleD.Empty.
      return RectangleD.Empty;
    }

    /// <summary>
    /// Per-table cumulative offsets in the exporter's unit: the key is a row (or column) ordinal
    /// and the value is the offset where it starts, so the entry at endRow + 1 gives the bottom of
    /// a span.
    /// </summary>
    private Dictionary<RenderTable, SortedList<int, double>> _tops = new Dictionary<RenderTable, SortedList<int, double>>();
    private Dictionary<RenderTable, SortedList<int, double>> _lefts = new Dictionary<RenderTable, SortedList<int, double>>();

    // Use RectangleD's.
    internal RectangleD GetTableCellBounds(TableCell cell)
    {
      return GetTableCellBounds(cell, this.PageIndex);
    }

    // Use RectangleD's.
    internal RectangleD GetTableCellBounds(TableCell cell, int pageIndex)
    {
      // A cell may span several rows and columns, from Row to LastRow and from Col to LastCol.
      RenderTable table = cell.Table;
      int startRow = cell.Row;
      int endRow = cell.LastRow;
      int startCol = cell.Col;
      int endCol = cell.LastCol;

      double width = 0.0;
      double height = 0.0;
      double left = 0.0;
      double top = 0.0;
      // Try to get precalculated sizes
      if (!_tops.ContainsKey(table))
      {
        _tops.Add(table, new SortedList<int, double>());
      }
      else if (_tops[table].ContainsKey(startRow))
      {
        // The cache is only used when both start and end offsets are present; a span missing
        // either keeps a size of 0 and is measured from the fragments below.
        top = _tops[table][startRow];
        if (_tops[table].ContainsKey(endRow + 1))
        {
          height = (double)(_tops[table][endRow + 1] - top);
        }
      }
      if (!_lefts.ContainsKey(table))
      {
        _lefts.Add(table, new SortedList<int, double>());
      }
      else if (_lefts[table].ContainsKey(startCol))
      {
        left = _lefts[table][startCol];
        if (_lefts[table].ContainsKey(endCol + 1))
        {
          width = (double)(_lefts[table][endCol + 1] - left);
        }
      }
      // Return if all sizes were precalculated
      if (height > 0 && width > 0)
      {
        // Both sizes came from the cache, so the fragments are not walked.
        return new RectangleD(left, top, width, height);
      }

      // Sums converted row and column sizes of the fragment on the page, so offsets are relative
      // to the first row and column that fragment holds.
      foreach (RenderTableFragment f in table.Fragments)
      {
        if (f.PageIndex == pageIndex)
        {
          double[] rowsSizes = f.RowsSizes;
          int[] rowsOrdinals = f.RowsOrdinals;
          if (height == 0)
          {
            top = 0;
            for (int i = 0; i < f.RowsOrdinals.Length; i++)
            {
              // For example, with rows 0, 1, 2 of sizes 10, 20, 30 and a cell in row 1, top
              // becomes 10 and height 20, and reaching row 2 caches 10 for row 1 and 30 for row 2.
              int iRow = rowsOrdinals[i];
              if (iRow < startRow)
              {
                top = top + GetUnitValue(rowsSizes[i]);
              }
              else if (iRow <= endRow)
              {
                height = height + GetUnitValue(rowsSizes[i]);
              }
              else
              {
                // Offsets are cached only when a row after the span exists in the fragment, so
                // spans ending at the fragment's last row are measured again on every call.
                if (!_tops[table].ContainsKey(startRow))
                {
                  _tops[table].Add(startRow, top);
                }
                if (_tops[table].ContainsKey(endRow + 1))
                {
                  break;
                }
                _tops[table].Add(endRow + 1, top + height);
                break;
              }
            }
          }

          // Columns follow the same steps as rows, filling _lefts.
          double[] colsSizes = f.ColsSizes;
          int[] colsOrdinals = f.ColsOrdinals;
          if (width == 0)
          {
            left = 0;
            for (int i = 0; i < f.ColsOrdinals.Length; i++)
            {
              int iCol = colsOrdinals[i];
              if (iCol < startCol)
              {
                left = left + GetUnitValue(colsSizes[i]);
              }
              else if (iCol <= endCol)
              {
                width = width + GetUnitValue(colsSizes[i]);
              }
              else
              {
                if (!_lefts[table].ContainsKey(startCol))
                {
                  _lefts[table].Add(startCol, left);
                }
                if (_lefts[table].ContainsKey(endCol + 1))
                {
                  break;
                }
                _lefts[table].Add(endCol + 1, left + width);
                break;
              }
            }
          }

        }
      }
      // Remove negative values
      return new RectangleD(Math.Max(0, left), Math.Max(0, top), Math.Max(0, width), Math.Max(0, height));
    }

    /// <summary>
    /// Gets a flag that indicates whether a style has any grid borders (Left, Top, Right, Bottom or Cross).
    /// </summary>
    /// <param name="style">Style being processed.</param>
    /// <param name="sc">Scripting context.</param>
    /// <returns>True if there are grid lines.</returns>
    internal static bool IsGridLines(Style style, IScriptContext sc)
    {
      // Only the four sides are checked here; the inner vertical and horizontal lines are ignored.
      return IsGridLines(style, sc, false);
    }

    /// <summary>
    /// Gets a flag that indicates whether a style has any grid borders (Left, Top, Right, Bottom or Cross).
    /// </summary>
    /// <param name="style">Style being processed.</param>
    /// <param name="sc">Scripting context.</param>
    /// <param name="cross">Takes into account the cross line.</param>
    /// <returns>True if there are grid lines.</returns>
    internal static bool IsGridLines(Style style, IScriptContext sc, bool cross)
    {
      LineDef vert, horz, left, top, right, bottom;
      GetGridLines(style, sc, out left, out top, out right, out bottom, out vert, out horz);
      if (!cross)
      {
        // Dropping the inner lines makes them count as absent.
        vert = horz = null;
      }
      return IsGridLines(left, top, right, bottom, vert, horz);
    }

    internal static bool IsGridLines(LineDef leftLine, LineDef topLine, LineDef rightLine, LineDef bottomLine, LineDef vertLine, LineDef horzLine)
    {
      if (leftLine != null ||
        topLine != null ||
        rightLine != null ||
        bottomLine != null ||
        vertLine != null ||
        horzLine != null)
        return true;
      return false;
    }

    internal static void GetGridLines(Style s, IScriptContext sc, out LineDef vert, out LineDef horz)
    {
      LineDef left, top, right, bottom;
      // Returns only the inner vertical and horizontal lines; the side values are fetched and then
      // discarded.
      GetGridLines(s, sc, out left, out top, out right, out bottom, out vert, out horz);
    }

    internal static void GetGridLines(Style s, IScriptContext sc, out LineDef left, out LineDef top, out LineDef right, out LineDef bottom, out LineDef vert, out LineDef horz)
    {
      // Reads each border without falling back to style defaults, so null means not set on this
      // style.
      left = (LineDef)s.GetPropValueNoDef(StylePropEnum.BorderLeft, sc);
      top = (LineDef)s.GetPropValueNoDef(StylePropEnum.BorderTop, sc);
      right = (LineDef)s.GetPropValueNoDef(StylePropEnum.BorderRight, sc);
      bottom = (LineDef)s.GetPropValueNoDef(StylePropEnum.BorderBottom, sc);
      vert = (LineDef)s.GetPropValueNoDef(StylePropEnum.BorderVert, sc);
      horz = (LineDef)s.GetPropValueNoDef(StylePropEnum.BorderHorz, sc);

      // Only the four sides fall back to the Default* properties; the inner lines have no
      // fallback.
      if (left == null)
        left = (LineDef)s.GetPropValueNoDef(StylePropEnum.DefaultLeft, sc);
      if (top == null)
        top = (LineDef)s.GetPropValueNoDef(StylePropEnum.DefaultTop, sc);
      if (right == null)
        right = (LineDef)s.GetPropValueNoDef(StylePropEnum.DefaultRight, sc);
      if (bottom == null)
        bottom = (LineDef)s.GetPropValueNoDef(StylePropEnum.DefaultBottom, sc);
    }

    internal UnitTypeEnum GetUnitType(Unit unit)
    {
      // any unit
      try
      {
        // Reading Units may throw, and the catch then falls back to the document's default unit.
        return unit.Units;
      }
      catch
      {
      }
      // Units.Document
      return _printDocument != null ? _printDocument.DefaultUnit : UnitTypeEnum.Document;
    }

    // Convert value from specified unit to current unit.
    internal double GetUnitValue(UnitTypeEnum unitType, double value)
    {
      // Font-relative units are scaled by a metric of the document style's font at screen vertical
      // resolution; this needs a print document, and without one they go to the plain conversion.
      if (_printDocument != null &&
        (unitType == UnitTypeEnum.LineSpacing || unitType == UnitTypeEnum.Ex || unitType == UnitTypeEnum.Em))
      {
        return value * GraphicsUtils.GetFontMetric(_printDocument.ResolvedUnit, GraphicsUtils.ScreenDpiY,
          _printDocument.Style.Font, unitType);
      }

      return GetUnitValue(unitType, this.UnitType, value);
    }

    // Convert value from Document to current unit.
    internal double GetUnitValue(double value)
    {
      // Raw layout values are in the document's resolved unit, or pixels when there is no print
      // document.
      UnitTypeEnum unitType = _printDocument != null ? _printDocument.ResolvedUnit : UnitTypeEnum.Pixel;
      return this.GetUnitValue(unitType, value);
    }

    // Convert unit value to current unit.
    internal double GetUnitValue(Unit unit, double defaultValue)
    {
      double value = defaultValue;
      // Auto sizes and lengths that are not absolute both return defaultValue unchanged.
      if (unit.IsAuto)
        return value;
      if (!(unit.AsUnit is LengthAbs))
        return value;

      UnitTypeEnum unitType = GetUnitType(unit);

      if (_printDocument != null)
      {
        // The document unit is resolved to the location unit if that is set, otherwise to the
        // document's default unit.
        if (unitType == UnitTypeEnum.Document)
        {
          IDocumentLocation dl = _printDocument;
          if (dl != null && dl.LocationUnit != UnitTypeEnum.Document)
          {
            unitType = dl.LocationUnit;
          }
          else
          {
            // Get from the top-parent document
            unitType = _printDocument.DefaultUnit;
          }
        }
        // first, another font metrics are not supported
        if (unitType == UnitTypeEnum.LineSpacing || unitType == UnitTypeEnum.Ex || unitType == UnitTypeEnum.Em)
        {
          return unit.Value * GraphicsUtils.GetFontMetric(_printDocument.ResolvedUnit, GraphicsUtils.ScreenDpiY,
            _printDocument.Style.Font, unit.Units);
        }
      }

      // Converts into the exporter's UnitType.
      return GetUnitValue(unit, unitType, this.UnitType, defaultValue);
    }

    internal double GetDocumentUnitValue(Unit unit, double defaultValue)
    {
      // Converts into the document's resolved unit, or into Document (treated as pixels) when
      // there is no print document.
      UnitTypeEnum unitTypeFrom = this.GetUnitType(unit);
      UnitTypeEnum unitTypeTo = UnitTypeEnum.Document;
      if (_printDocument != null)
      {
        IDocumentLocation dl = _printDocument;
        if (dl != null && dl.LocationUnit != UnitTypeEnum.Document)
        {
          unitTypeFrom = dl.LocationUnit;
        }
        else
        {
          // Get from the top-parent document
          unitTypeFrom = _printDocument.DefaultUnit;
        }
        unitTypeTo = _printDocument.ResolvedUnit;
      }

      // The static overload keeps the unit's own unit unless it is Document, so the source unit
      // chosen above only takes effect for Document units.
      return ComplexExporter.GetUnitValue(unit, unitTypeFrom, unitTypeTo, defaultValue);
    }

    // Support Units.Document.
    internal static double GetUnitValue(UnitTypeEnum unitTypeFrom, UnitTypeEnum unitTypeTo, double value)
    {
      if (unitTypeFrom == UnitTypeEnum.Document)
        unitTypeFrom = UnitTypeEnum.Document;

      // A Document target is converted as pixels.
      if (unitTypeTo == UnitTypeEnum.Document)
        unitTypeTo = UnitTypeEnum.Pixel;

      // Both resolution arguments are fixed at 96, so the result does not depend on the output
      // device.
      return Utils.ConvertUnits(value, unitTypeFrom, unitTypeTo, 96, 96);
    }

    // Convert unit value to specified unit.
    internal static double GetUnitValue(Unit unit, UnitTypeEnum unitTypeFrom, UnitTypeEnum unitTypeTo, double defaultValue)
    {
      double value = defaultValue;
      if (unit.IsAuto)
        return value;
      if (!(unit.AsUnit is LengthAbs))
        return value;

      // An explicit unit on the value wins over the caller's source unit.
      if (unit.Units != UnitTypeEnum.Document)
        unitTypeFrom = unit.Units;

      return GetUnitValue(unitTypeFrom, unitTypeTo, unit.Value);
    }
    #endregion

    // returns true, if phisically empty image
    internal static bool IsEmptyBitmap(Bitmap bmp, Rectangle rc)
    {
      // True when every four-byte group in the locked region matches the first, that is, the
      // region is one flat color.
      BitmapData bmpData = bmp.LockBits(rc, ImageLockMode.ReadOnly, bmp.PixelFormat);
      try
      {
        IntPtr p0 = bmpData.Scan0;
        // Copies whole scan lines, so any row padding included in Stride is compared as well.
        int numBytes = bmpData.Height * bmpData.Stride;
        byte[] bytes = new byte[numBytes];
        System.Runtime.InteropServices.Marshal.Copy(p0, bytes, 0, numBytes);

        Color lastC = Color.Empty;
        for (int ind = 0; ind < numBytes; ind += 4)
        {
          // Each group is read as blue, green, red, alpha.
          Color c = Color.FromArgb(bytes[ind + 3], bytes[ind + 2], bytes[ind + 1], bytes[ind]);
          if (lastC == Color.Empty)
          {
            lastC = c;
            continue;
          }
          if (lastC != c)
            return false;
        }
        return true;
      }
      finally
      {
        // Unlocking in finally releases the bitmap even on the early false return.
        bmp.UnlockBits(bmpData);
      }
    }

    private bool _openXmlDocument;
    private bool _fixedPositioning;
    /// <summary>
    /// Null means Paginated follows PaginatedAuto.
    /// </summary>
    private bool? _paginated;
    private int _pageIndex;

    /// <summary>
    /// Target unit of every instance GetUnitValue conversion; each derived exporter supplies its
    /// own.
    /// </summary>
    internal abstract UnitTypeEnum UnitType
    {
      get;
    }
  }
}
