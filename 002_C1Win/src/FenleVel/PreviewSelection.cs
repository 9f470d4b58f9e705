/*
 * Tracks and edits a text selection over the pages of a preview pane, where each page exposes a
 * map of text elements whose rectangles are in EMF coordinates. A selection is an anchor page plus
 * one PageSelection per page, stored in order moving away from the anchor in the current
 * direction, so list index 0 is always the anchor page. Interactive selection goes Start, then Add
 * any number of times, then Stop; each Add trims the list back to the anchor and rebuilds it up to
 * the page under the point. Word selection and text search flatten a page's elements into one
 * string with a parallel character map, then turn string positions back into element and character
 * indices. Selected rectangles, lines and fragments are read out per page, and the selection is
 * cleared whenever the pane's document or page collection changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using C1.FenleVel.Export;

namespace C1.Win.FenleVel
{
    /// <summary>
    /// Stores information about the selection on the preview pane.
    /// </summary>
    internal class PreviewSelection
    {
        #region CharMapElem structure

        /// <summary>
        /// CharMapElem used to describe mapping of character index in line to character index in EMF page map element.
        /// </summary>
        private struct CharMapElem
        {
            /// <summary>
            /// One entry per character of a flattened line: the page map element the character came
            /// from and its offset in that element's text; a separator inserted before an element
            /// maps to that element with offset 0.
            /// </summary>
            public int FragIdx;
            public int CharIdx;
            public CharMapElem(int fragIdx, int charIdx)
            {
                this.FragIdx = fragIdx;
                this.CharIdx = charIdx;
            }
        }

        #endregion

        #region PageSelection class

        /// <summary>
        /// Selection within one page, stored relative to an anchor. Forward, it covers elements
        /// StartFragIdx through StartFragIdx+FragCount-1, starting at StartCharIdx in the first;
        /// backward, it covers StartFragIdx-FragCount+1 through StartFragIdx, ending just before
        /// StartCharIdx in the anchor element. CharCountInFinalFrag counts the characters taken
        /// from the element farthest from the anchor, measured from the anchor character when
        /// FragCount is 1.
        /// </summary>
        private class PageSelection
        {
            public int StartFragIdx;
            public int StartCharIdx;
            public int FragCount;
            public int CharCountInFinalFrag;
            /// <summary>
            /// Selects the whole page forward, from character 0 of element 0 through the end of the
            /// last element's text; the map needs at least one element because the last one is read
            /// by index.
            /// </summary>
            public void SelectPageForward(FenleVelPane pane, PreviewPageBase pg)
            {
                EmfPageMap map = pg.GetPageMap(pane.DpiX, pane.DpiY);

                StartFragIdx = 0;
                StartCharIdx = 0;
                FragCount = map.ElemCount;
                CharCountInFinalFrag = map.ElemAt(map.ElemCount - 1).Text.Length;
            }
            /// <summary>
            /// The anchor is just past the last character of the last element, and the selection
            /// extends back to element 0. Math.Max keeps the index at 0 when that element's text is empty.
            /// </summary>
            public void SelectPageBackward(FenleVelPane pane, PreviewPageBase pg)
            {
                EmfPageMap map = pg.GetPageMap(pane.DpiX, pane.DpiY);

                StartFragIdx = map.ElemCount - 1;
                StartCharIdx = Math.Max(map.ElemAt(map.ElemCount - 1).Text.Length, 0);
                FragCount = map.ElemCount;
                CharCountInFinalFrag = map.ElemAt(0).Text.Length;
            }

            /// <summary>
            /// Forward, StartFragIdx is the lowest element; backward it is the highest. Example:
            /// backward with StartFragIdx 7 and FragCount 3 covers elements 5 to 7.
            /// </summary>
            public int FirstFragIdx(bool forward)
            {
                return forward ? StartFragIdx : StartFragIdx - FragCount + 1;
            }
            public int LastFragIdx(bool forward)
            {
                return forward ? StartFragIdx + FragCount - 1 : StartFragIdx;
            }
            /// <summary>
            /// Backward with one element, the range ends at StartCharIdx and reaches back
            /// CharCountInFinalFrag characters; with several, the lowest element keeps its last
            /// CharCountInFinalFrag characters. Example: StartCharIdx 7 and count 3 give 4 for one
            /// element; with several elements and a 10-character first element they give 7.
            /// </summary>
            public int FirstCharIdx(bool forward, int charsInFirstFrag)
            {
                return forward ? StartCharIdx : FragCount == 1 ? StartCharIdx - CharCountInFinalFrag : charsInFirstFrag - CharCountInFinalFrag;
            }
            /// <summary>
            /// Returns the exclusive end index in the highest element. Forward with one element,
            /// StartCharIdx 2 plus 4 gives 6; forward with several, the count itself, since the
            /// last element is taken from character 0; backward, the anchor StartCharIdx.
            /// </summary>
            public int AfterLastCharIdx(bool forward, int charsInLastFrag)
            {
                return forward ? FragCount == 1 ? StartCharIdx + CharCountInFinalFrag : CharCountInFinalFrag : StartCharIdx;
            }

        }
        #endregion

        private FenleVelPane _pane;
        /// <summary>
        /// Set by _start and Resume, cleared by Stop and Clear; Add throws unless it is set.
        /// </summary>
        private bool _selecting = false;

        //the selection is represented by a first page index and a list of sub-selections -- one per page.
        private int _startPageIdx = -1;
        /// <summary>
        /// Entry 0 belongs to _startPageIdx (-1 when nothing is selected); later entries step one
        /// page up when Forward is true and one page down otherwise, which is the order
        /// _selByPageIdx relies on.
        /// </summary>
        private List<PageSelection> _pageSels = new List<PageSelection>();

        #region Ctor
        /// <summary>
        /// Clears first so the fields start in the empty state, then subscribes to the pane so that
        /// a new document or a change to its page collection drops the selection, whose indices
        /// belong to the previous page maps.
        /// </summary>
        public PreviewSelection(FenleVelPane pane)
        {
            _pane = pane;
            Clear();

            _pane.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(_pane_PropertyChanged);
            _pane.Pages.PagesChanging += new PagesChangeEventHandler(Pages_PagesChanging);
        }
        #endregion

        #region PreviewSelection members

        public FenleVelPane Owner
        {
            get
            {
                return _pane;
            }
        }

        /// <summary>
        /// Returns one rectangle per selected element on the page, in pixel coordinates, or an
        /// empty array when the page is outside the selection. The first element contributes only
        /// its selected span, the last only its span from character 0, and elements between
        /// contribute their full rectangles; when first and last coincide the span runs from
        /// FirstCharIdx to AfterLastCharIdx.
        /// </summary>
        public Rectangle[] SelectedRects(int pageIdx)
        {
            PageSelection psel = _selByPageIdx(pageIdx);
            if (psel == null) { return new Rectangle[0]; }
            Rectangle[] rects = new Rectangle[psel.FragCount];
            EmfPageMap map = _pane.Pages[pageIdx].GetPageMap(_pane.DpiX, _pane.DpiY);
            int first = psel.FirstFragIdx(Forward);
            int last = psel.LastFragIdx(Forward);
            int j = 0;
            for (int i = first; i <= last; i++, j++)
            {
                EmfPageMapElem pme = map.ElemAt(i);
                if (i == first)
                {
                    int fIdx = psel.FirstCharIdx(Forward, pme.Text.Length);
                    int lIdx = i == last ? psel.AfterLastCharIdx(Forward, pme.Text.Length) : pme.Text.Length;
                    rects[j] = pme.CharRect(fIdx, lIdx - fIdx);
                }
                else if (i == last)
                {
                    rects[j] = pme.CharRect(0, psel.AfterLastCharIdx(Forward, pme.Text.Length));
                }
                else
                {
                    rects[j] = pme.Rect;
                }
                // convert from EMF to pixel coordinates...
                rects[j] = map.EmfToPix(rects[j]);
            }
            return rects;
        }

        /// <summary>
        /// Empty when there is no anchor, no page entry, or a single page entry with no elements or
        /// with one element and zero characters; two or more page entries, or two or more elements,
        /// count as non-empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (_startPageIdx == -1)
                { return true; }
                if (_pageSels.Count == 0 ||
                    (_pageSels.Count == 1 &&
                    _pageSels[_pageSels.Count - 1].FragCount == 0))
                { return true; }
                if (_pageSels.Count > 1)
                { return false; }
                if (_pageSels[_pageSels.Count - 1].FragCount > 1)
                { return false; }
                return _pageSels[_pageSels.Count - 1].CharCountInFinalFrag == 0;
            }
        }
        public bool Selecting
        {
            get { return _selecting; }
        }
        private bool _forward = true;
        /// <summary>
        /// True when the selection runs from the anchor toward higher pages and elements; Clear
        /// resets it to true.
        /// </summary>
        public bool Forward
        {
            get { return _forward; }
        }

        /// <summary>
        /// Lowest page index covered. Example: anchor page 5 with three entries backward gives 3;
        /// with no selection it gives -1 with zero entries, so PageHasSelection matches no page.
        /// </summary>
        public int FirstPageIdx
        {
            get
            {
                return Forward ? _startPageIdx : _startPageIdx - _pageSels.Count + 1;
            }
        }
        public int PageCount
        {
            get
            {
                return _pageSels.Count;
            }
        }
        public bool PageHasSelection(int pageIdx)
        {
            int first = FirstPageIdx;
            int count = PageCount;
            return (pageIdx >= first && pageIdx < first + count);
        }

        /// <summary>
        /// Selected text of one page split into visual lines; the list stays empty when the page is
        /// outside the selection.
        /// </summary>
        public List<string> GetSelectedLines(int pageIdx)
        {
            List<string> result = new List<string>();
            _addLinesSelectedOnPage(result, pageIdx);
            return result;
        }

        /// <summary>
        /// Starts a new selection at a client point, mapped to a page and document point and then
        /// to that page's EMF coordinates. When the point falls on no page the selection stays
        /// cleared and Selecting stays false, so a following Add throws.
        /// </summary>
        public void Start(Point clientPt)
        {
            Clear();
            int pageIdx;
            PointF docPt;
            if (_pane.ClientToDocument(clientPt, out pageIdx, out docPt))
            {
                PreviewPageBase pg = _pane.Pages[pageIdx];
                EmfPageMap map = pg.GetPageMap(_pane.DpiX, _pane.DpiY);
                _start(pageIdx, map.PixToEmf(docPt));
            }
        }
        /// <summary>
        /// Extends the selection to the point while Selecting is set; a point on no page is ignored
        /// and the current selection is kept.
        /// </summary>
        public void Add(Point clientPt)
        {
            if (!Selecting) { throw new ArgumentException(); }
            int pageIdx;
            PointF docPt;
            if (_pane.ClientToDocument(clientPt, out pageIdx, out docPt))
            {
                PreviewPageBase pg = _pane.Pages[pageIdx];
                EmfPageMap map = pg.GetPageMap(_pane.DpiX, _pane.DpiY);
                _add(pageIdx, map.PixToEmf(docPt));
            }
        }
        public void Stop()
        {
            if (Selecting) { _selecting = false; }
        }
        /// <summary>
        /// Reopens the current selection for Add; an empty selection is replaced by a fresh anchor
        /// at EMF point (0,0) on page 0.
        /// </summary>
        public void Resume()
        {
            if (!_selecting)
            {
                if (IsEmpty) { Clear(); _start(0, Point.Empty); return; }
                _selecting = true;
            }
        }
        /// <summary>
        /// Returns to the state IsEmpty reports as empty: no anchor, no page entries, forward
        /// direction, not selecting.
        /// </summary>
        public void Clear()
        {
            Stop();
            _startPageIdx = -1;
            _selecting = false;
            _forward = true;
            _pageSels.Clear();
        }
        /// <summary>
        /// Selects every page forward from page 0, each from its first character through the end of
        /// its last element; an empty pane leaves the selection cleared.
        /// </summary>
        public void SelectAll()
        {
            Clear();
            if (_pane.Pages.IsEmpty) { return; }
            _startPageIdx = 0;
            PageSelection psel;
            for (int j = _startPageIdx; j <= _pane.Pages.Count - 1; j++)
            {
                psel = new PageSelection();
                psel.SelectPageForward(_pane, _pane.Pages[j]);
                _pageSels.Add(psel);
            }
        }

        /// <summary>
        /// Selects one whole page; does nothing on an empty pane and throws
        /// IndexOutOfRangeException for an index outside the page range.
        /// </summary>
        public void SelectPage(int pageIdx)
        {
            Clear();
            if (_pane.Pages.IsEmpty) { return; }
            if (pageIdx < 0 || pageIdx >= _pane.Pages.Count) { throw new IndexOutOfRangeException(); }
            _startPageIdx = pageIdx;
            PageSelection psel = new PageSelection();
            psel.SelectPageForward(_pane, _pane.Pages[pageIdx]);
            _pageSels.Add(psel);
        }

        /// <summary>
        /// Selects the word under a client point. The elements on the hit element's visual line are
        /// flattened into text with a character map, word boundaries are found around the hit
        /// character, and the first and last word characters are mapped back into a single-page
        /// forward selection. Returns false when the point is on no page or no word is found;
        /// Selecting stays false in every case.
        /// </summary>
        public bool SelectWord(Point clientPt)
        {
            Clear();
            PointF docPt;
            // The out argument writes the anchor page straight into _startPageIdx.
            if (!_pane.ClientToDocument(clientPt, out _startPageIdx, out docPt)) { return false; }
            PreviewPageBase pg = _pane.Pages[_startPageIdx];
            EmfPageMap map = pg.GetPageMap(_pane.DpiX, _pane.DpiY);
            Point emfPt = map.PixToEmf(docPt);
            EmfPageMapElem pme = map.ElemAt(emfPt);
            int emfCharIdx = pme.CharIdxAt(emfPt);
            int pmeIdx = pme.Idx;
            int lineFromIdx, lineToIdx;
            _findLine(map, pme, out lineFromIdx, out lineToIdx);
            int charIdxInLine;
            ArrayList charMap = new ArrayList();
            // charIdxInLine is the hit character's position in the flattened line, counting any
            // separators inserted before it.
            string line = _makeMappedLine(pg, lineFromIdx, lineToIdx, pmeIdx, emfCharIdx, out charIdxInLine, charMap);
            int selPos, selLen;
            _locateWord(line, charIdxInLine, out selPos, out selLen);
            if (selLen == 0) { return false; }

            CharMapElem cme1 = (CharMapElem)charMap[selPos];
            CharMapElem cme2 = (CharMapElem)charMap[selPos + selLen - 1];
            PageSelection psel = new PageSelection();
            psel.StartFragIdx = cme1.FragIdx;
            psel.FragCount = cme2.FragIdx - cme1.FragIdx + 1;
            psel.StartCharIdx = cme1.CharIdx;
            // Example: word characters 3 to 7 of one element give StartCharIdx 3 and 7 + 1 - 3 = 5
            // characters; if the word ended at character 2 of the next element, FragCount would be
            // 2 and the count 3, taken from character 0.
            psel.CharCountInFinalFrag = cme2.CharIdx + 1 - (psel.FragCount == 1 ? psel.StartCharIdx : 0);
            _pageSels.Add(psel);
            return true;
        }

        /// <summary>
        /// Selects a fragment produced by FindAll. The whole page is flattened exactly as FindAll
        /// does it, so frag.StartPos indexes the same string and maps back through the character
        /// map; the fragment's text must be non-empty.
        /// </summary>
        public void SelectFragment(C1TextFragment frag)
        {
            Clear();

            PreviewPageBase page = _pane.Pages[frag.PageIdx];
            EmfPageMap map = page.GetPageMap(_pane.DpiX, _pane.DpiY);
            int charIdxInLine;
            ArrayList charMap = new ArrayList();
            _makeMappedLine(page, 0, map.ElemCount - 1, 0, 0, out charIdxInLine, charMap);

            CharMapElem cme1 = (CharMapElem)charMap[frag.StartPos];
            CharMapElem cme2 = (CharMapElem)charMap[frag.StartPos + frag.Text.Length - 1];

            _startPageIdx = frag.PageIdx;
            PageSelection psel = new PageSelection();
            psel.StartFragIdx = cme1.FragIdx;
            psel.FragCount = cme2.FragIdx - cme1.FragIdx + 1;
            psel.StartCharIdx = cme1.CharIdx;
            psel.CharCountInFinalFrag = cme2.CharIdx + 1 - (psel.FragCount == 1 ? psel.StartCharIdx : 0);
            _pageSels.Add(psel);
        }

        /// <summary>
        /// Returns every match on every page, scanning pages from last to first when backward. Each
        /// page's elements are flattened into one line so a match can span elements; its start maps
        /// back through the character map to the element where it begins. An empty pane or empty
        /// search text yields an empty array.
        /// </summary>
        public C1TextFragment[] FindAll(string searchTxt, bool matchCase, bool matchWords, bool backward)
        {
            if (_pane.Pages.IsEmpty) { return new C1TextFragment[0]; }
            if (searchTxt.Length == 0) { return new C1TextFragment[0]; }

            List<C1TextFragment> lst = new List<C1TextFragment>();

            int first = (backward) ? _pane.Pages.Count - 1 : 0;
            int last = (backward) ? -1 : _pane.Pages.Count;
            int step = backward ? -1 : 1;
            for (int pageIdx = first; pageIdx != last; pageIdx += step)
            {
                PreviewPageBase pg = _pane.Pages[pageIdx];
                EmfPageMap map = pg.GetPageMap(_pane.DpiX, _pane.DpiY);
                const int pmeOrg = 0;
                int pmeOrgCharIdx = 0;
                int fromPmeIdx = 0;
                int toPmeIdx = map.ElemCount - 1;
                int charIdxInLine;
                ArrayList charmap = new ArrayList();
                string line = _makeMappedLine(pg, fromPmeIdx, toPmeIdx, pmeOrg, pmeOrgCharIdx, out charIdxInLine, charmap);
                // Backward scans start at the line's last character, forward scans at position 0.
                int[] chrIdxs = TextSearchUtil.FindTextInstances(searchTxt, line, backward ? line.Length - 1 : 0, line.Length, int.MaxValue, !backward, matchCase, matchWords);
                foreach (int chrIdx in chrIdxs)
                {
                    C1TextFragment frag = new C1TextFragment(pageIdx, chrIdx, searchTxt.Length);
                    CharMapElem cme = (CharMapElem)charmap[chrIdx];
                    EmfPageMapElem pme1 = map.ElemAt(cme.FragIdx);
                    // Prefix and Suffix are cut from the element where the match starts, using
                    // that element's own character offset. Text is taken from the line, since a
                    // match may span several elements.
                    frag.Prefix = pme1.Text.Substring(0, cme.CharIdx);
                    frag.Text = line.Substring(chrIdx, searchTxt.Length);
                    frag.Suffix = pme1.Text.Substring(Math.Min(cme.CharIdx + searchTxt.Length, pme1.Text.Length));
                    lst.Add(frag);
                }
            }
            return lst.ToArray();
        }

        /// <summary>
        /// Finds the next match, selects it and returns true; otherwise clears the selection and
        /// returns false. Pages are walked in the search direction, and each is first turned into a
        /// selection covering the text still to be searched, from the current anchor or the page
        /// edge to the far end of the page; only that element range is flattened and searched.
        /// </summary>
        public bool FindText(string searchTxt, bool fromSelection, bool forward, bool matchCase, bool wholeWord)
        {
            if (_pane.Pages.IsEmpty) { return false; }
            if (searchTxt.Length == 0) { return false; }
            this.Stop();
            // A search from an empty selection behaves like one starting on the first page
            // (forward) or the last page (backward).
            fromSelection = fromSelection && !IsEmpty;

            int first = fromSelection ? _startPageIdx : forward ? 0 : _pane.Pages.Count - 1;
            int last = forward ? _pane.Pages.Count : -1;
            int step = forward ? 1 : -1;
            // emfPt is the page edge a search on a fresh page starts from and nextEmfPt the edge
            // it runs to: the origin, then a point at int.MaxValue - 1 on both axes when forward,
            // and the reverse when backward, so _start and _add span the page in the search
            // direction.
            Point emfPt = forward ? Point.Empty : new Point(int.MaxValue - 1, int.MaxValue - 1);
            Point nextEmfPt = forward ? new Point(int.MaxValue - 1, int.MaxValue - 1) : Point.Empty;
            for (int pageIdx = first; pageIdx != last; pageIdx += step)
            {
                // On the anchor page of a non-empty selection the existing anchor is kept and
                // extended to the page end, so the search resumes from the current selection
                // instead of the page edge.
                if (fromSelection && pageIdx == first)
                {
                    Resume();
                    _add(pageIdx, nextEmfPt);
                }
                else
                {
                    // _start needs an empty list so the new anchor entry lands at index 0.
                    Clear();
                    _start(pageIdx, emfPt);
                    _add(pageIdx, nextEmfPt);
                }
                PreviewPageBase pg = _pane.Pages[pageIdx];
                EmfPageMap map = pg.GetPageMap(_pane.DpiX, _pane.DpiY);
                PageSelection psel = _selByPageIdx(pageIdx);
                int length;
                ArrayList charmap = new ArrayList();
                int fromPmeIdx = psel.FirstFragIdx(Forward);
                int toPmeIdx = psel.LastFragIdx(Forward);
                string line = _makeMappedLine(pg, fromPmeIdx, toPmeIdx, 0, 0, out length, charmap);
                int[] loc;
                if (fromSelection && pageIdx == first)
                {
                    if (forward)
                    {
                        // Forward from a selection, the search begins at the anchor's character
                        // index in the first element plus one.
                        int startCharIndex = psel.FirstCharIdx(Forward, map.ElemAt(fromPmeIdx).Text.Length);
                        loc = TextSearchUtil.FindTextInstances(searchTxt, line, startCharIndex + 1, int.MaxValue, 1, forward, matchCase, wholeWord);
                    }
                    else
                    {
                        // The anchor element is the last one flattened, so its text fills the last
                        // charsInFinalFrag positions of the line and the start index is the
                        // position just before the anchor. Example: a 50-character line, a
                        // 10-character anchor element and anchor index 4 give 50 - 10 + 4 - 1 =
                        // 43.
                        int charsInFinalFrag = map.ElemAt(toPmeIdx).Text.Length;
                        int startAfterLastCharIndex = psel.AfterLastCharIdx(Forward, charsInFinalFrag);
                        loc = TextSearchUtil.FindTextInstances(searchTxt, line, line.Length - charsInFinalFrag + startAfterLastCharIndex - 1, int.MaxValue, 1, forward, matchCase, wholeWord);
                    }
                }
                else
                {
                    loc = forward
                              ? TextSearchUtil.FindTextInstances(searchTxt, line, 0, int.MaxValue, 1, forward, matchCase, wholeWord)
                              : TextSearchUtil.FindTextInstances(searchTxt, line, line.Length - 1, int.MaxValue, 1, forward, matchCase, wholeWord);
                }
                // Only a result with exactly one index counts as a hit.
                int charIdx = loc.Length == 1 ? loc[0] : -1;
                if (charIdx >= 0)
                {
                    // The match replaces the search range as a single-page forward selection,
                    // built the same way as in SelectWord.
                    Clear();
                    _startPageIdx = pageIdx;
                    CharMapElem cme1 = (CharMapElem)charmap[charIdx];
                    CharMapElem cme2 = (CharMapElem)charmap[charIdx + searchTxt.Length - 1];
                    psel = new PageSelection();
                    psel.StartFragIdx = cme1.FragIdx;
                    psel.FragCount = cme2.FragIdx - cme1.FragIdx + 1;
                    psel.StartCharIdx = cme1.CharIdx;
                    psel.CharCountInFinalFrag = cme2.CharIdx + 1 - (psel.FragCount == 1 ? psel.StartCharIdx : 0);
                    _pageSels.Add(psel);
                    return true;
                }
            }
            Clear();
            return false;
        }
        #endregion

        #region PreviewSelection local
        /// <summary>
        /// Converts a page index into a list index. Example: anchor page 5 backward, page 3 gives
        /// entry 2; forward it would give -2, so null is returned for pages outside the selection.
        /// </summary>
        private PageSelection _selByPageIdx(int pageIdx)
        {
            int i = Forward ? pageIdx - _startPageIdx : _startPageIdx - pageIdx;
            return (i >= 0 && i < _pageSels.Count) ? _pageSels[i] : null;
        }

        /// <summary>
        /// Adds a zero-character anchor entry at the element under the point and enters selecting
        /// mode, clamping a negative character index to 0; callers clear first so this entry
        /// becomes index 0.
        /// </summary>
        private void _start(int pageIdx, Point emfPt)
        {
            _startPageIdx = pageIdx;
            PreviewPageBase pg = _pane.Pages[_startPageIdx];
            EmfPageMap map = pg.GetPageMap(_pane.DpiX, _pane.DpiY);
            EmfPageMapElem pme = map.ElemAt(emfPt);
            PageSelection psel = new PageSelection();
            psel.StartFragIdx = pme.Idx;
            psel.StartCharIdx = Math.Max(pme.CharIdxAt(emfPt), 0);
            psel.FragCount = 1;
            psel.CharCountInFinalFrag = 0;
            _pageSels.Add(psel);
            _selecting = true;
        }

        /// <summary>
        /// Re-extends the selection from the anchor to a point. Entries beyond the anchor are
        /// dropped first; if the point is on another page, the anchor entry is stretched to its
        /// page's end or start and every page from the next one through the target is added whole
        /// in that direction, after which the target entry is trimmed to end at the point.
        /// </summary>
        private void _add(int pageIdx, Point emfPt)
        {
            // RemoveRange(1, Count - 1) needs the anchor entry to be present.
            _pageSels.RemoveRange(1, _pageSels.Count - 1);
            PageSelection psel;
            EmfPageMap map;
            EmfPageMapElem pme;
            if (pageIdx != _startPageIdx)
            {
                _forward = pageIdx > _startPageIdx;
                psel = _selByPageIdx(_startPageIdx);
                map = _pane.Pages[_startPageIdx].GetPageMap(_pane.DpiX, _pane.DpiY);
                if (_forward)
                {
                    EmfPageMapElem last = map.ElemAt(map.ElemCount - 1);
                    // Forward, the anchor entry runs to the end of its page; with a single element
                    // the count is measured from StartCharIdx, so AfterLastCharIdx equals that
                    // element's full length.
                    psel.FragCount = map.ElemCount - psel.StartFragIdx;
                    psel.CharCountInFinalFrag = last.Text.Length - (psel.FragCount == 1 ? psel.StartCharIdx : 0);
                    for (int j = _startPageIdx + 1; j <= pageIdx; j++)
                    {
                        psel = new PageSelection();
                        psel.SelectPageForward(_pane, _pane.Pages[j]);
                        _pageSels.Add(psel);
                    }
                }
                else
                {
                    EmfPageMapElem first = map.ElemAt(0);
                    // Backward, the anchor entry runs down to element 0; with a single element the
                    // count equals StartCharIdx so FirstCharIdx becomes 0, otherwise the whole
                    // first element is taken.
                    psel.FragCount = psel.StartFragIdx + 1;
                    psel.CharCountInFinalFrag = psel.FragCount == 1 ? psel.StartCharIdx : first.Text.Length;
                    for (int j = _startPageIdx - 1; j >= pageIdx; j--)
                    {
                        psel = new PageSelection();
                        psel.SelectPageBackward(_pane, _pane.Pages[j]);
                        _pageSels.Add(psel);
                    }
                }
            }
            // For a different target page this is the whole-page entry just added, anchored at its
            // first element forward or its last element backward.
            psel = _selByPageIdx(pageIdx);
            map = _pane.Pages[pageIdx].GetPageMap(_pane.DpiX, _pane.DpiY);
            pme = map.ElemAt(emfPt);
            int charIdx = pme.CharIdxAt(emfPt);
            // A negative comparison is handled as the point lying after the element and a positive
            // one as lying before it; these decide how much of the element is taken when CharIdxAt
            // returns no character.
            int charIdxCmp = ((IComparable)pme).CompareTo(emfPt);
            if (pme.Idx == psel.StartFragIdx)
            {
                if (pageIdx == _startPageIdx)
                { _forward = charIdxCmp < 0 || charIdx >= psel.StartCharIdx; }
                psel.FragCount = 1;
                if (charIdx < 0)
                {
                    charIdx = charIdxCmp < 0 ? pme.Text.Length - 1 : -1;
                }
                if (Forward)
                {
                    // Forward includes the character under the point. Example: anchor 2 and a
                    // point on character 5 give 4 characters, 2 to 5.
                    psel.CharCountInFinalFrag = charIdx - psel.StartCharIdx + 1;
                }
                else
                {
                    // Backward stops before the character under the point. Example: anchor 5 and a
                    // point on character 2 give 2 characters, 3 and 4.
                    psel.CharCountInFinalFrag = psel.StartCharIdx - charIdx - 1;
                }
            }
            else if (pme.Idx > psel.StartFragIdx)
            {
                if (pageIdx == _startPageIdx)
                { _forward = true; }
                psel.FragCount = pme.Idx - psel.StartFragIdx + 1;
                if (charIdx < 0)
                {
                    // A later element is taken from character 0 through charIdx; a point before it
                    // takes none of it and a point after it takes all of it.
                    charIdx = charIdxCmp > 0 ? -1 : pme.Text.Length - 1;
                }
                psel.CharCountInFinalFrag = charIdx + 1;
            }
            else
            {
                if (pageIdx == _startPageIdx)
                { _forward = false; }
                psel.FragCount = psel.StartFragIdx - pme.Idx + 1;
                if (charIdx < 0)
                {
                    // An earlier element is taken from charIdx to its end; a point before it takes
                    // all of it and a point after it takes none.
                    charIdx = charIdxCmp > 0 ? 0 : pme.Text.Length;
                }
                psel.CharCountInFinalFrag = pme.Text.Length - charIdx;
            }
        }

        /// <summary>
        /// Concatenates the texts of elements pmeFrom to pmeTo into one string, inserting a '\0'
        /// separator where two pieces would otherwise run together, and adds one character-map
        /// entry per character so charmap[k] locates line[k]. charIdxInLine receives the line
        /// position of character charIdxInPmeOrg of element pmeOrg, clamped to the last line
        /// position.
        /// </summary>
        private string _makeMappedLine(PreviewPageBase pg, int pmeFrom, int pmeTo, int pmeOrg, int charIdxInPmeOrg, out int charIdxInLine, ArrayList charmap)
        {
            charIdxInLine = 0;
            StringBuilder line = new StringBuilder();
            // The seed is a one-character non-space string, so the space test never suppresses a
            // separator before the first element; since lineRect starts as that element's own
            // rectangle, the gap test compares its right edge with its left edge, and an element
            // wider than 2 units gets a leading separator.
            string lastString = new string('\0', 1);
            EmfPageMap map = pg.GetPageMap(_pane.DpiX, _pane.DpiY);
            Rectangle lineRect = map.ElemAt(pmeFrom).Rect;
            for (int i = pmeFrom; i <= pmeTo; i++)
            {
                EmfPageMapElem pmeElem = map.ElemAt(i);
                int p1 = line.Length;
                // An empty last element adds no text and, through the loop below, no map entries.
                if (i < pmeTo || pmeElem.Text.Length > 0)
                {
                    if (_appendTextToLine(line, pmeElem.Text, pmeElem, lineRect, lastString, '\0'))
                    {
                        // The separator's entry points at the element it precedes, character 0; p1
                        // then skips it so the element's own characters are numbered from 0.
                        charmap.Add(new CharMapElem(i, 0));
                        p1++;
                    }
                }
                for (int j = 0; j < line.Length - p1; j++)
                {
                    charmap.Add(new CharMapElem(i, j));
                }
                if (i == pmeOrg)
                {
                    // Example: an element starting at line position 10 with origin character 3
                    // gives 13; a negative origin index counts as 0.
                    charIdxInLine = Math.Min(p1 + Math.Max(charIdxInPmeOrg, 0), line.Length - 1);
                }
                lastString = pmeElem.Text;
                lineRect = _appendRect(lineRect, pmeElem.Rect);
            }
            return line.ToString();
        }

        /// <summary>
        /// Finds the run of letters and digits around startPos: scans back to the nearest other
        /// character, then forward to the next. Example: in "ab cd", position 4 gives pos 3 and len
        /// 2; position 2, the space, also gives "cd" because the run starts after it. An empty line
        /// with startPos -1 yields length 0.
        /// </summary>
        private void _locateWord(string line, int startPos, out int pos, out int len)
        {
            pos = 0;
            for (int i = startPos; i >= 0; i--)
            {
                if (!Char.IsLetterOrDigit(line, i))
                {
                    pos = i + 1;
                    break;
                }
            }
            len = line.Length - pos;
            for (int i = pos; i < line.Length; i++)
            {
                if (!Char.IsLetterOrDigit(line, i))
                {
                    len = i - pos;
                    return;
                }
            }
        }

        /// <summary>
        /// Widens from element pme to neighbouring elements on the same visual line, first backward
        /// then forward, growing the line rectangle as it goes, and stops in each direction at the
        /// first element EmfPageMap.SameLine rejects. The outputs are inclusive element indices.
        /// </summary>
        private void _findLine(EmfPageMap map, EmfPageMapElem pme, out int pmeFrom, out int pmeTo
            )
        {
            Rectangle lineRect = pme.Rect;
            int pmeOrg = pmeTo = pmeFrom = pme.Idx;
            for (int i = pmeOrg - 1; i >= 0; i--)
            {
                pme = map.ElemAt(i);
                if (!EmfPageMap.SameLine(pme.Rect, lineRect))
                {
                    pmeFrom = i + 1;
                    break;
                }
                pmeFrom = i;
                lineRect = _appendRect(pme.Rect, lineRect);
            }
            for (int i = pmeOrg + 1; i < map.ElemCount; i++)
            {
                pme = map.ElemAt(i);
                if (!EmfPageMap.SameLine(lineRect, pme.Rect))
                {
                    pmeTo = i - 1;
                    return;
                }
                pmeTo = i;
                lineRect = _appendRect(lineRect, pme.Rect);
            }
        }
        /// <summary>
        /// Appends str and reports whether a separator went before it. A separator is considered
        /// only when the previous text doesn't end and str doesn't begin with a space, and is added
        /// when the element is on another line than lineRect or more than 2 units away
        /// horizontally.
        /// </summary>
        private bool _appendTextToLine(StringBuilder sb, string str, EmfPageMapElem pme, Rectangle lineRect,
            string lastString, char separator)
        {
            bool chrSeparatorAppended = false;
            if (!lastString.EndsWith(" ") && !str.StartsWith(" "))
            {
                if (!EmfPageMap.SameLine(lineRect, pme.Rect) || _inlineRectsSeparated(lineRect, pme.Rect))
                {
                    sb.Append(separator);
                    chrSeparatorAppended = true;
                }
            }
            sb.Append(str);
            return chrSeparatorAppended;
        }
        /// <summary>
        /// Keeps r1's position and stretches its width to r2's right edge and its height to the
        /// combined vertical extent of both. Example: r1 (10,20,30,10) and r2 (50,18,20,14) give
        /// (10,20,60,14).
        /// </summary>
        private static Rectangle _appendRect(Rectangle
            r1, Rectangle r2)
        {
            r1.Width = Math.Abs(r2.Right - r1.Left);
            r1.Height = Math.Max(r2.Bottom, r1.Bottom) - Math.Min(r2.Top, r1.Top);
            return r1;
        }

        /// <summary>
        /// Measures from the right edge of r1 to the left edge of r2; the absolute value makes an
        /// overlap of more than 2 count as separated too.
        /// </summary>
        private bool _inlineRectsSeparated(Rectangle r1, Rectangle
            r2)
        {
            return Math.Abs(r1.Right - r2.Left) > 2; // distance between words in pixel.
        }

        /// <summary>
        /// Lists the selected characters on a page as EMF record index with inclusive first and
        /// last character indices, skipping page-ending elements, using the same first, middle and
        /// last element rule as SelectedRects; returns null rather than an empty list when the page
        /// is outside the selection.
        /// </summary>
        public List<EmfTextFragment> GetSelectedFragments(int pageIdx)
        {
            PageSelection psel = _selByPageIdx(pageIdx);
            if (psel == null) { return null; }
            var list = new List<EmfTextFragment>();
            EmfPageMap map = _pane.Pages[pageIdx].GetPageMap(_pane.DpiX, _pane.DpiY);
            int first = psel.FirstFragIdx(Forward);
            int last = psel.LastFragIdx(Forward);
            for (int i = first; i <= last; i++)
            {
                EmfPageMapElem pme = map.ElemAt(i);
                if (!EmfPageMap.IsPageEndingElem(pme))
                {
                    int fIdx, lIdx;
                    if (i == first)
                    {
                        fIdx = psel.FirstCharIdx(Forward, pme.Text.Length);
                        lIdx = i == last ? psel.AfterLastCharIdx(Forward, pme.Text.Length) : pme.Text.Length;
                    }
                    else if (i == last)
                    {
                        fIdx = 0;
                        lIdx = psel.AfterLastCharIdx(Forward, pme.Text.Length);
                    }
                    else
                    {
                        fIdx = 0;
                        lIdx = pme.Text.Length;
                    }
                    // lIdx is exclusive, so it is reduced by one: characters 2 to 5 of a record
                    // are passed as 2 and 5.
                    list.Add(new EmfTextFragment(pme.EmfRecordIndex, fIdx, lIdx - 1));
                }
            }
            return list;
        }

        /// <summary>
        /// Rebuilds the selected text on a page as visual lines: consecutive elements on the same
        /// line are joined, with a space where _appendTextToLine finds a gap, and an element on
        /// another line starts a new string. Page-ending elements are skipped; the final line is
        /// always added, so a selected page yields at least one string.
        /// </summary>
        private void _addLinesSelectedOnPage(List<string> lines, int pageIdx)
        {
            PageSelection psel = _selByPageIdx(pageIdx);
            if (psel == null) { return; }
            StringBuilder sbLine = new StringBuilder();
            EmfPageMap map = _pane.Pages[pageIdx].GetPageMap(_pane.DpiX, _pane.DpiY);
            int first = psel.FirstFragIdx(Forward);
            int last = psel.LastFragIdx(Forward);
            string lastString = String.Empty;
            Rectangle lineRect = Rectangle.Empty;
            string pmeString = String.Empty;
            for (int i = first; i <= last; i++)
            {
                EmfPageMapElem pme = map.ElemAt(i);
                if (!EmfPageMap.IsPageEndingElem(pme))
                {
                    if (i == first)
                    {
                        int fIdx = psel.FirstCharIdx(Forward, pme.Text.Length);
                        int lIdx = i == last ? psel.AfterLastCharIdx(Forward, pme.Text.Length) : pme.Text.Length;
                        pmeString = pme.Text.Substring(fIdx, lIdx - fIdx);
                        lineRect = pme.Rect;
                        // A space in lastString keeps a separator from being put in front of the
                        // first piece.
                        lastString = " ";
                    }
                    else if (i == last)
                    {
                        pmeString = pme.Text.Substring(0, psel.AfterLastCharIdx(Forward, pme.Text.Length));
                    }
                    else
                    {
                        pmeString = pme.Text;
                    }
                    if (EmfPageMap.SameLine(lineRect, pme.Rect))
                    {
                        _appendTextToLine(sbLine, pmeString, pme, lineRect, lastString, ' ');
                        lineRect = _appendRect(lineRect, pme.Rect);
                    }
                    else
                    {
                        lines.Add(sbLine.ToString());
                        sbLine.Remove(0, sbLine.Length);
                        sbLine.Append(pmeString);
                        lineRect = pme.Rect;
                    }
                    lastString = pmeString;
                }
            }
            lines.Add(sbLine.ToString());
        }
        #endregion

        /// <summary>
        /// Stored page and element indices refer to the previous document's page maps, so the
        /// selection is dropped.
        /// </summary>
        private void _pane_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Document")
            { Clear(); }
        }

        /// <summary>
        /// Any change to the page collection drops the selection for the same reason.
        /// </summary>
        private void Pages_PagesChanging(object sender, PagesChangeEventArgs e)
        {
            Clear();
        }
    }
}
