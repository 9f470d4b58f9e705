/*
 * Builds a searchable map of the text drawn on a preview page by replaying the page metafile as
 * EMF and recording what each text-output record draws. The constructor reads resolutions and
 * enumerates the records through ScanRecord. ScanRecord keeps the text alignment and the selected
 * font in fields shared with EmfExtTextOutW. The constructor then sorts the collected elements,
 * numbers them and appends a page-ending element. Lookups by point binary-search that sorted list,
 * and PixToEmf and EmfToPix convert between preview pixels and map coordinates using ratios
 * computed in the constructor.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using C1.FenleVel;
using C1.Util.Win;

namespace C1.Win.FenleVel
{
    /// <summary>
    /// Map of the text elements contained in a page metafile.
    /// </summary>
    internal partial class EmfPageMap
    {
        #region ** fields
        /// <summary>
        /// Alignment mode from the last set-text-align record, kept as state for the records
        /// scanned after it.
        /// </summary>
        private uint _textAlign;
        /// <summary>
        /// Ratio of the converted EMF's resolution to the requested preview DPI, or 1 when the
        /// source has the real screen resolution; e.g. 96 over 72 gives about 1.333, so pixel 72
        /// maps to 96.
        /// </summary>
        private float _qDpiX;
        private float _qDpiY;
        /// <summary>
        /// LOGFONT of the font named by the last select-object record whose handle is in the font
        /// table; null until such a record is seen.
        /// </summary>
        private object _selectedFont;
        private IntPtr _referenceDC;
        private float _enumGraphicsDpiX;
        private float _enumGraphicsDpiY;
        private float _metafileDpiX;
        private float _metafileDpiY;
        /// <summary>
        /// Elements collected during enumeration, sorted, and ending with the page-ending element
        /// once the constructor returns.
        /// </summary>
        private ArrayList _map = new ArrayList();
        /// <summary>
        /// Font LOGFONTs keyed by EMF object handle index; only create-font records add entries.
        /// </summary>
        private Hashtable _gdiObjects = new Hashtable();
        /// <summary>
        /// Index of the record being scanned: counts up from 0 during enumeration and is -1 outside
        /// it.
        /// </summary>
        private int _currentEmfRecordIdx = -1;
        #endregion

        #region ** ctor
        public EmfPageMap(Metafile metafile, float dpiX, float dpiY)
        {
            // A null metafile skips scanning, leaving a map that holds only the page-ending
            // element.
            if (metafile != null)
            {
                try
                {
                    MetafileInfo info;
                    GraphicsUtils.GetMetafileInfo(metafile, out info);
                    _metafileDpiX = info.ReferenceGraphicsDpi.X;
                    _metafileDpiY = info.ReferenceGraphicsDpi.Y;
                }
                catch
                {
                    // If the reference DPI cannot be read, the metafile's own resolution is used
                    // instead.
                    _metafileDpiX = metafile.HorizontalResolution;
                    _metafileDpiY = metafile.VerticalResolution;
                }
                // Screen DC held while the records are scanned and released in the finally block
                // below.
                _referenceDC = Win32.GetDC(IntPtr.Zero);
                Metafile emf = GraphicsUtils.ConvertToEmf(metafile, (Graphics)null);
                try
                {
                    using (GraphicsHolder holder = GraphicsHolder.FromBitmap())
                    {
                        _enumGraphicsDpiX = holder.Graphics.DpiX;
                        _enumGraphicsDpiY = holder.Graphics.DpiY;
                        // Screen-resolution sources keep a 1:1 mapping; otherwise coordinates are
                        // scaled by the EMF resolution over the requested DPI.
                        if (GraphicsUtils.IsScreenRealResolution(metafile.HorizontalResolution, metafile.VerticalResolution))
                        {
                            _qDpiX = 1f;
                            _qDpiY = 1f;
                        }
                        else
                        {
                            _qDpiX = emf.HorizontalResolution / dpiX;
                            _qDpiY = emf.VerticalResolution / dpiY;
                        }
                        // Counting starts here so ScanRecord sees 0 for the first record; it is
                        // set back to -1 after the scan, also when the platform cannot enumerate.
                        _currentEmfRecordIdx = 0;
                        try
                        {
                            holder.Graphics.EnumerateMetafile(emf, Point.Empty, new Graphics.EnumerateMetafileProc(ScanRecord), IntPtr.Zero);
                        }
                        catch (Exception e) when (e is NotImplementedException || e is EntryPointNotFoundException || e is DllNotFoundException)
                        {
                            // the platform can't play metafiles (no GDI, no EnumerateMetafile): the map stays empty
                        }
                        _currentEmfRecordIdx = -1;
                    }
                }
                finally
                {
                    // ConvertToEmf may return the same instance; only a converted copy is
                    // disposed, since the caller still owns the original.
                    if (emf != metafile)
                    {
                        emf.Dispose();
                    }
                    Win32.ReleaseDC(IntPtr.Zero, _referenceDC);
                }
                // Sorting uses the elements' own comparison, which the binary search in ElemAt
                // relies on; indices are then assigned to match the sorted positions.
                _map.Sort();
                int idx = 0;
                foreach (EmfPageMapElem elem in _map)
                {
                    elem.SetIdx(idx++);
                }
            }
            // page ending element
            _map.Add(new EmfPageMapElem(-1, MapItemFlags.Any, new Rectangle(int.MaxValue, int.MaxValue, 0, 0), string.Empty, new int[1]));
            ((EmfPageMapElem)_map[_map.Count - 1]).SetIdx(_map.Count - 1);
        }
        #endregion

        #region ** record processing
        /// <summary>
        /// Empties the font table and forgets the selected font.
        /// </summary>
        private void ClearObjects()
        {
            _gdiObjects.Clear();
            _selectedFont = null;
        }

        private unsafe void EmfSetTextAlign(IntPtr data, int dataSize)
        {
            Win32.EMRSETTEXTALIGN* record = (Win32.EMRSETTEXTALIGN*)data.ToPointer();
            _textAlign = record->iMode;
        }

        /// <summary>
        /// A handle already in the table keeps its first LOGFONT; a new one is stored only after
        /// the old entry is deleted.
        /// </summary>
        private unsafe void EmfCreateFontIndirect(IntPtr data, int dataSize)
        {
            Win32.EMREXTCREATEFONTINDIRECT_UNMANAGED* record = (Win32.EMREXTCREATEFONTINDIRECT_UNMANAGED*)data.ToPointer();
            if (!_gdiObjects.ContainsKey(record->ihFont))
            {
                _gdiObjects.Add(record->ihFont, record->elfw.elfLogFont);
            }
        }

        private unsafe void EmfSelectObject(IntPtr data, int dataSize)
        {
            Win32.EMRSELECTOBJECT* record = (Win32.EMRSELECTOBJECT*)data.ToPointer();
            // stock objects have the high bit set
            if ((record->ihObject & 0x80000000u) == 0u && _gdiObjects.ContainsKey(record->ihObject))
            {
                // Handles not in the table, such as non-font objects, leave the current selection
                // unchanged.
                _selectedFont = (Win32.LOGFONT_UNMANAGED)_gdiObjects[record->ihObject];
            }
        }

        private unsafe void EmfDeleteObject(IntPtr data, int dataSize)
        {
            Win32.EMRDELETEOBJECT* record = (Win32.EMRDELETEOBJECT*)data.ToPointer();
            // Deleting does not clear _selectedFont, so a deleted font stays selected until
            // another known font is selected.
            if (_gdiObjects.ContainsKey(record->ihObject))
            {
                _gdiObjects.Remove(record->ihObject);
            }
        }

        /// <summary>
        /// Enumeration callback that handles five record types and ignores all others. It then
        /// advances the record index, so each handler sees the index of its own record. Returning
        /// true keeps the enumeration going.
        /// </summary>
        private bool ScanRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
        {
            if (recordType == EmfPlusRecordType.EmfSetTextAlign)
            {
                EmfSetTextAlign(data, dataSize);
            }
            else if (recordType == EmfPlusRecordType.EmfExtCreateFontIndirect)
            {
                EmfCreateFontIndirect(data, dataSize);
            }
            else if (recordType == EmfPlusRecordType.EmfSelectObject)
            {
                EmfSelectObject(data, dataSize);
            }
            else if (recordType == EmfPlusRecordType.EmfDeleteObject)
            {
                EmfDeleteObject(data, dataSize);
            }
            else if (recordType == EmfPlusRecordType.EmfExtTextOutW)
            {
                EmfExtTextOutW(data, dataSize);
            }
            _currentEmfRecordIdx++;
            return true;
        }
        #endregion

        #region ** methods
        /// <summary>
        /// Orders each pair, then reports overlap when an end of one interval lies inside the
        /// other; intervals that only touch do not count. E.g. (0,10) and (5,15) overlap because 5
        /// lies in [0,10), while (0,10) and (10,20) fail every test and return false.
        /// </summary>
        private static bool _intervalsOverlap(int a1, int a2, int b1, int b2)
        {
            if (a2 < a1)
            {
                C1.FenleVel.Utils.Swap(ref a1, ref a2);
            }
            if (b2 < b1)
            {
                C1.FenleVel.Utils.Swap(ref b1, ref b2);
            }
            if (b1 < a1 || b1 >= a2)
            {
                if (b2 <= a1 || b2 > a2)
                {
                    if (a1 < b1 || a1 >= b2)
                    {
                        return a2 > b1 && !(a2 > b2);
                    }
                }
            }
            return true;
        }

        public EmfPageMapElem ElemAt(Point p)
        {
            return ElemAt(p, MapItemFlags.String);
        }

        public EmfPageMapElem ElemAt(Point p, MapItemFlags flags)
        {
            EmfPageMapElem elem;
            // A negative result is the complement of the insertion point. When the point matches
            // nothing, the loop looks back up to two lines for an element whose rectangle contains
            // it. A line change is counted when an element starts to the right of the element
            // after it.
            int idx = _map.BinarySearch(p);
            if (idx < 0)
            {
                idx = ~idx;
                for (int linesLeft = 2, i = idx - 1; i >= 0 && linesLeft > 0; i--)
                {
                    elem = (EmfPageMapElem)_map[i];
                    if (elem.Rect.Contains(p))
                    {
                        idx = i;
                        break;
                    }
                    if (i + 1 < _map.Count)
                    {
                        if (elem.Rect.Left > ((EmfPageMapElem)_map[i + 1]).Rect.Left)
                        {
                            linesLeft--;
                        }
                    }
                }
            }
            // Returns the first element from idx onward that has any of the requested flags. The
            // page-ending element has Any flags, so with non-zero flags the scan stops there when
            // nothing earlier matches; with None it always returns null.
            for (int i = idx; i < _map.Count; i++)
            {
                elem = (EmfPageMapElem)_map[i];
                if ((elem.Flags & flags) != 0)
                {
                    return elem;
                }
            }
            return null;
        }

        public EmfPageMapElem ElemAt(int idx)
        {
            return ElemAt(idx, MapItemFlags.String);
        }

        /// <summary>
        /// Returns the element at idx; an index outside the list throws from the ArrayList indexer.
        /// </summary>
        public EmfPageMapElem ElemAt(int idx, MapItemFlags flags)
        {
            return _map[idx] as EmfPageMapElem;
        }

        public string StringAt(Metafile emf, Point p)
        {
            EmfPageMapElem elem = ElemAt(p, MapItemFlags.String);
            // An empty string means no string element was found at or after the point.
            if (elem == null)
            {
                return string.Empty;
            }
            return elem.Text;
        }

        /// <summary>
        /// Multiplies by the DPI ratio and rounds; the 1:1 case only rounds.
        /// </summary>
        public Point PixToEmf(PointF ptPix)
        {
            if (_qDpiX == 1f && _qDpiY == 1f)
            {
                return Point.Round(ptPix);
            }
            return new Point((int)Math.Round((double)(ptPix.X * _qDpiX)), (int)Math.Round((double)(ptPix.Y * _qDpiY)));
        }

        public Point PixToEmf(Point ptPix)
        {
            return PixToEmf(new PointF(ptPix.X, ptPix.Y));
        }

        /// <summary>
        /// Inverse of PixToEmf: divides by the ratio and rounds, or returns the point unchanged for
        /// a 1:1 mapping.
        /// </summary>
        public Point EmfToPix(Point ptEmf)
        {
            if (_qDpiX == 1f && _qDpiY == 1f)
            {
                return ptEmf;
            }
            return new Point((int)Math.Round((double)(ptEmf.X / _qDpiX)), (int)Math.Round((double)(ptEmf.Y / _qDpiY)));
        }

        /// <summary>
        /// Scales position and size separately, each divided by its axis ratio and rounded.
        /// </summary>
        public Rectangle EmfToPix(Rectangle rtEmf)
        {
            if (_qDpiX == 1f && _qDpiY == 1f)
            {
                return rtEmf;
            }
            return new Rectangle(
                (int)Math.Round((double)(rtEmf.X / _qDpiX)),
                (int)Math.Round((double)(rtEmf.Y / _qDpiY)),
                (int)Math.Round((double)(rtEmf.Width / _qDpiX)),
                (int)Math.Round((double)(rtEmf.Height / _qDpiY)));
        }

        /// <summary>
        /// The page-ending element is created with record index -1, and this check relies on that
        /// value.
        /// </summary>
        public static bool IsPageEndingElem(EmfPageMapElem pme)
        {
            return pme != null && pme.EmfRecordIndex == -1;
        }

        /// <summary>
        /// Shrinks each rectangle by 15% of its height at top and bottom before testing vertical
        /// overlap, so slightly overlapping lines stay apart. E.g. tops 100 and 115 with height 20
        /// give 103–117 and 118–132, which do not overlap.
        /// </summary>
        public static bool SameLine(Rectangle r1, Rectangle r2)
        {
            int top1 = (int)Math.Round(r1.Top + r1.Height * 0.15);
            int bottom1 = (int)Math.Round(r1.Bottom - r1.Height * 0.15);
            int top2 = (int)Math.Round(r2.Top + r2.Height * 0.15);
            int bottom2 = (int)Math.Round(r2.Bottom - r2.Height * 0.15);
            return _intervalsOverlap(top1, bottom1, top2, bottom2);
        }
        #endregion

        #region ** properties
        /// <summary>
        /// Includes the page-ending element, so it is at least 1 after construction.
        /// </summary>
        public int ElemCount
        {
            get { return _map.Count; }
        }
        #endregion

        /// <summary>
        /// Any has all bits set, so it matches every non-zero flag mask.
        /// </summary>
        [Flags]
        public enum MapItemFlags : int
        {
            None = 0,
            Any = -1,
            String = 1,
            Hyperlink = 2,
        }
    }
}
