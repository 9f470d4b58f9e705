/*
 * Parses a font's TrueType/OpenType tables into metrics, names, character-to-glyph maps, glyph
 * widths and a glyph-to-glyph map used for vertical text, then answers character lookups, measures
 * text and scores how closely other fonts match. Each table is read through GetFontTableStream, by
 * default a FontStream that pulls bytes from GDI in 64 KiB windows, and is parsed with a
 * big-endian reader whose positions are relative to the start of that table. Instances come from a
 * lock-guarded static cache keyed by FontKey, and the constructor runs Init, which reads headers,
 * then names, then widths and character maps, then GSUB, then checks that loca and glyf exist,
 * stopping at the first failing step. A missing required table calls SetInvalid, which clears both
 * main character maps so IsInvalid becomes true. Nested table parsers save and restore the stream
 * position, so callers can keep reading the fields that follow an offset. Sizes returned to
 * callers are scaled from font units to a 1000-unit em.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Drawing;
using System.Linq;
using C1.Util.Win;

#endregion

namespace C1.Util
{
    [CLSCompliant(false)]
    public partial class FontSubSet
    {
        #region Static cache

        /// <summary>
        /// Shared by every thread: GetFontSubSet and SetFontSubSet create it on first use and touch
        /// it only while holding the lock on typeof(FontSubSet).
        /// </summary>
        static Dictionary<FontKey, FontSubSet> s_FontCache;

        #endregion

        #region FontStream

        internal partial class FontStream : Stream
        {
            IntPtr _hfont;
            Graphics _graphics;
            /// <summary>
            /// Device context passed to GetFontData on every cache fill; GDI returns table bytes
            /// for whichever font is selected into this context.
            /// </summary>
            IntPtr _dc;
            IntPtr _ofont;

            /// <summary>
            /// _tableCode is the table tag packed by GetTableCode and passed to GetFontData as the
            /// table to read; _length is that table's size in bytes, and _position is the next byte
            /// Read will return.
            /// </summary>
            int _tableCode;
            int _length;
            int _position;

            /// <summary>
            /// Window size for one GetFontData call; tables larger than this are fetched window by
            /// window as Read moves through them.
            /// </summary>
            const int c_MaxCacheLength = 65536;
            byte[] _cache = new byte[c_MaxCacheLength];
            /// <summary>
            /// Both start at -1 so the first UpdateCache finds no window (_position &lt; -1 + -1 is
            /// false for any position) and always fetches.
            /// </summary>
            int _cachePosition = -1;
            int _cacheLength = -1;

            /// <summary>
            /// Private so instances come only from FontStream.Create, which GetFontTableStream
            /// calls.
            /// </summary>
            FontStream()
            {
            }

            /// <summary>
            /// Makes sure the byte at _position lies inside the cached window, fetching a new
            /// window when it doesn't; returns false when GDI can't supply the bytes.
            /// </summary>
            bool UpdateCache()
            {
                // The current window already holds _position, so no GDI call is made; sequential
                // reads within 64 KiB reuse the same fill.
                if (_position >= _cachePosition &&
                    _position < _cachePosition + _cacheLength)
                {
                    return true;
                }

                // Near the end of the table the window is pinned to the table's last 64 KiB
                // instead of starting at _position, so a window never reaches past _length.
                // Example: _length 100000, _position 50000: 50000 + 65536 >= 100000, so the window
                // becomes [34464, 100000). With _length 1000 the window is [0, 1000).
                if (_position + c_MaxCacheLength >= _length)
                {
                    _cachePosition = Math.Max(0, _length - c_MaxCacheLength);
                    _cacheLength = Math.Min(c_MaxCacheLength, _length - _cachePosition);
                }
                else
                {
                    // Far from the end the window starts exactly at _position and spans a full 64
                    // KiB, e.g. _position 0 with _length 200000 caches [0, 65536).
                    _cachePosition = _position;
                    _cacheLength = c_MaxCacheLength;
                }

                // GetFontData copies _cacheLength bytes starting _cachePosition bytes into the
                // table into _cache and returns the count copied, or GDI_ERROR.
                uint count = Win32.GetFontData(_dc, _tableCode, _cachePosition, _cache, _cacheLength);
                if (count == Win32.GDI_ERROR)
                {
                    return false;
                }

                // A short read is treated as a failure too, because the window bounds above assume
                // all _cacheLength bytes are valid.
                if (count != _cacheLength)
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Copies up to count bytes, refilling the window whenever _position leaves it, and
            /// returns how many were copied; 0 at end of table.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count)
            {
                int countRead = 0;
                while (_position < _length && countRead < count)
                {
                    // On a failed fill Read returns 0, which a BinaryReader reading through this
                    // stream reports as end of stream.
                    if (!UpdateCache())
                    {
                        return 0;
                    }
                    // Takes the smaller of the bytes still wanted and the bytes left in the window
                    // after _position. Example: window [0, 65536), _position 65530, 10 wanted: 6
                    // are copied now and the next pass refills for the remaining 4.
                    int used = Math.Min(count - countRead, _cachePosition + _cacheLength - _position);
                    Array.Copy(_cache, _position - _cachePosition, buffer, offset, used);
                    _position += used;
                    countRead += used;
                    offset += used;
                }
                return countRead;
            }

            /// <summary>
            /// The stream is read-only; Write and SetLength always throw NotSupportedException.
            /// </summary>
            public override void Write(byte[] buffer, int offset, int count)
            {
                throw new NotSupportedException();
            }

            public override void SetLength(long value)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// All three origins go through the Position setter, so any target outside [0, _length)
            /// throws ArgumentException. For SeekOrigin.End the offset is subtracted from the
            /// length, so Seek(4, End) lands 4 bytes before the end.
            /// </summary>
            public override long Seek(long offset, SeekOrigin origin)
            {
                switch (origin)
                {
                    case SeekOrigin.Begin:
                        Position = (long)(int)offset;
                        break;
                    case SeekOrigin.Current:
                        Position += (int)offset;
                        break;
                    case SeekOrigin.End:
                        Position = _length - (int)offset;
                        break;
                }
                return Position;
            }

            public override void Flush()
            {
            }

            /// <summary>
            /// Parsers throughout the class move around a table by assigning BaseStream.Position,
            /// which arrives here.
            /// </summary>
            public override long Position
            {
                get { return _position; }
                set
                {
                    // Valid positions are 0 to _length - 1; the end position itself is rejected,
                    // so on a zero-length table every assignment throws.
                    if (value < 0 || value >= _length)
                    {
                        throw new ArgumentException();
                    }
                    _position = (int)value;
                }
            }

            public override long Length
            {
                get { return _length; }
            }

            public override bool CanWrite
            {
                get { return false; }
            }

            /// <summary>
            /// Reports seeking as supported because the parsers jump to offsets inside each table.
            /// </summary>
            public override bool CanSeek
            {
                get { return true; }
            }

            public override bool CanRead
            {
                get { return true; }
            }
        }

        #endregion

        #region Protected fields

        /// <summary>
        /// Cache key this instance was created for; FontName, FontBold, FontItalic and FontStyle
        /// read from it, and SetFontSubSet(FontSubSet) registers the instance under it.
        /// </summary>
        internal FontKey _fontKey;
        /// <summary>
        /// PostScript name (name ID 4) chosen by ReadFontNames; if none is found the instance is
        /// marked invalid.
        /// </summary>
        string _fontFileName;
        /// <summary>
        /// Family name (name ID 1); required in the same way as the PostScript name.
        /// </summary>
        string _fontFamilyName;
        /// <summary>
        /// Name ID 6 entry; optional, stays null when the name table has no usable record.
        /// </summary>
        string _baseFont2Name;

        /// <summary>
        /// Number of full advance/bearing pairs in hmtx, read from hhea; sizes _advanceWidths and
        /// sets the last index reused for higher glyph ids.
        /// </summary>
        int _numberOfHMetrics;
        /// <summary>
        /// Read from vhea; ReadGlyphHeights raises it to _numGlyphs while reading the trailing
        /// bearings.
        /// </summary>
        int _numberOfVMetrics;
        /// <summary>
        /// Font design units per em from head; divisor of every conversion to the 1000-unit scale.
        /// </summary>
        int _unitsPerEm;
        /// <summary>
        /// Font bounding box from head, in font units; exposed scaled through LeftBBox, RightBBox,
        /// TopBBox and BottomBBox.
        /// </summary>
        short _xLeftBBox;
        short _yTopBBox;
        short _xRightBBox;
        short _yBottomBBox;
        /// <summary>
        /// Style bits from head; bit 0 drives CoreFontBold and bit 1 CoreFontItalic.
        /// </summary>
        int _style;
        /// <summary>
        /// OS/2 table version; decides how far ReadHeaders skips and whether x-height and cap
        /// height are read.
        /// </summary>
        ushort _version;
        ushort _avgCharWidth;
        ushort _weight;
        /// <summary>
        /// Embedding permission bits from OS/2; stays 0 when there is no OS/2 table, which makes
        /// CanSubset true and MustRestrict false.
        /// </summary>
        ushort _fsType;
        /// <summary>
        /// Ten PANOSE classification bytes from OS/2, compared by GetPanoseIndex and
        /// GetDiffPanoseIndex; null when OS/2 is absent or after SetInvalid.
        /// </summary>
        byte[] _panose;
        /// <summary>
        /// First and last character codes covered by the font as recorded in OS/2.
        /// </summary>
        ushort _firstCharIndex;
        ushort _lastCharIndex;
        /// <summary>
        /// Typographic ascender and descender from OS/2, kept as read.
        /// </summary>
        short _ascender;
        short _descender;
        short _lineGap;
        /// <summary>
        /// Set from hhea first, then replaced by the OS/2 win ascent and descent when that table
        /// exists; they feed Ascent, Descent, Height and InternalLeading.
        /// </summary>
        ushort _ascent;
        ushort _descent;
        /// <summary>
        /// Vertical metrics from vhea, read only when that table exists.
        /// </summary>
        ushort _verticalAscent;
        ushort _verticalDescent;
        short _verticalLineGap;
        /// <summary>
        /// Read from OS/2 version 2 or later; otherwise ReadHeaders derives them from units per em.
        /// </summary>
        short _sCapHeight;
        short _sxHeight;
        int _familyClass;
        /// <summary>
        /// From the post table; compared between fonts by the matching methods, which never pair
        /// fixed-pitch with proportional except in GetAlternativeFont's first choice.
        /// </summary>
        bool _isFixedPitch;
        /// <summary>
        /// Italic angle in degrees, converted from the post table's 16.16 fixed-point value.
        /// </summary>
        float _italicAngle;
        /// <summary>
        /// True when loca uses short offsets, as read from head.
        /// </summary>
        bool _locaShortTable;
        /// <summary>
        /// Set only while ReadExtensionSubstitution runs a nested subtable; single substitutions
        /// read in that window leave _verticalMap unchanged.
        /// </summary>
        bool _extGSub;

        /// <summary>
        /// Glyph class per glyph id from GDEF, sized by _numGlyphs.
        /// </summary>
        GlyphClassDef[] _classDefs;
        /// <summary>
        /// Set when cmap lists a platform 3 encoding 0 subtable; changes how codes are folded in
        /// ReadMicrosoftFormat and how lookups fall back.
        /// </summary>
        bool _isFontSpecific;
        /// <summary>
        /// Main character map; filled from the platform 3 encoding 1, 3/0 or 3/10 subtable, with
        /// the one parsed last in ReadCMap winning.
        /// </summary>
        Dictionary<ushort, ushort> _cmap_1_0;
        /// <summary>
        /// Filled from the platform 1 encoding 0 subtable; consulted before _cmap_1_0 unless the
        /// font is font-specific and _cmap_1_0 exists.
        /// </summary>
        Dictionary<ushort, ushort> _cmap_3_1;
        /// <summary>
        /// Format 12 map keyed by full code points, so characters beyond U+FFFF (surrogate pairs)
        /// can be resolved.
        /// </summary>
        Dictionary<int, ushort> _cmap_ext;

        /// <summary>
        /// Kerning subtables filled by ReadKernings; an empty array means the kern table version
        /// wasn't 0.
        /// </summary>
        KernSubtable[] _kerns;
        /// <summary>
        /// GSUB script and feature lists read by ReadGSub.
        /// </summary>
        ScriptTable[] _gsubScripts;
        FeatureTable[] _gsubFeatures;

        /// <summary>
        /// Glyph replacements collected from GSUB single substitutions; GetMetrics applies them
        /// when vertical is requested. Never null after construction.
        /// </summary>
        Dictionary<ushort, ushort> _verticalMap;

        /// <summary>
        /// Advance width per glyph for the first _numberOfHMetrics glyphs; higher glyph ids reuse
        /// the entry at _lastHMetricsIndex.
        /// </summary>
        ushort[] _advanceWidths;
        short[] _leftSideBearings;
        int _lastHMetricsIndex;

        /// <summary>
        /// Vertical counterparts of the horizontal metrics, filled by ReadGlyphHeights.
        /// </summary>
        ushort[] _advanceHeights;
        short[] _topSideBearings;
        int _lastVMetricsIndex;

        /// <summary>
        /// Glyph count from maxp; stays 0 when maxp is missing or has an unrecognised version.
        /// </summary>
        int _numGlyphs;

        #endregion

        #region Ctor

        /// <summary>
        /// Creates the vertical map up front so SetInvalid can always call Clear on it.
        /// </summary>
        protected FontSubSet()
        {
            _verticalMap = new Dictionary<ushort, ushort>();
        }

        /// <summary>
        /// Reads the font right away through Init; a font lacking required tables yields an invalid
        /// instance rather than an exception.
        /// </summary>
        protected FontSubSet(FontKey fontKey) : this()
        {
            _fontKey = fontKey;
            Init();
        }

        #endregion

        #region reading fonts --------------------------------------------------
        /// <summary>
        /// Drops the parsed maps and arrays so IsInvalid reports true; scalar metrics read earlier
        /// keep their values.
        /// </summary>
        void SetInvalid()
        {
            _panose = null;
            _cmap_1_0 = null;
            _cmap_3_1 = null;
            _cmap_ext = null;
            _gsubScripts = null;
            _gsubFeatures = null;
            _advanceWidths = null;
            _advanceHeights = null;
            _verticalMap.Clear();
        }

        /// <summary>
        /// Reads hmtx's leading pairs into _advanceWidths and _leftSideBearings. Needs
        /// _numberOfHMetrics and _numGlyphs from ReadHeaders, so it runs after it. A missing hmtx
        /// still returns true, leaving _advanceWidths null so widths report 0.
        /// </summary>
        bool ReadGlyphWidths()
        {
            using (Stream st = GetFontTableStream("hmtx"))
            {
                if (st == null)
                {
                    return true;
                }

                using (BigEndianBinaryReader br = new BigEndianBinaryReader(st))
                {
                    // _leftSideBearings is sized for every glyph but only its first
                    // _numberOfHMetrics entries are filled here.
                    _advanceWidths = new ushort[_numberOfHMetrics];
                    _leftSideBearings = new short[_numGlyphs];
                    // Glyph ids above this index take the last width, following hmtx's rule that
                    // trailing glyphs share the final advance.
                    _lastHMetricsIndex = _numberOfHMetrics - 1;

                    for (int i = 0; i < _numberOfHMetrics; i++)
                    {
                        _advanceWidths[i] = br.ReadUInt16();
                        _leftSideBearings[i] = br.ReadInt16();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Reads vmtx the same way as hmtx, then the bearings for glyphs past the last full pair.
        /// </summary>
        bool ReadGlyphHeights()
        {
            using (Stream st = GetFontTableStream("vmtx"))
            {
                if (st == null)
                {
                    return true;
                }

                using (BigEndianBinaryReader br = new BigEndianBinaryReader(st))
                {
                    _advanceHeights = new ushort[_numberOfVMetrics];
                    _topSideBearings = new short[_numGlyphs];
                    _lastVMetricsIndex = _numberOfVMetrics - 1;

                    for (int i = 0; i < _numberOfVMetrics; i++)
                    {
                        _advanceHeights[i] = br.ReadUInt16();
                        _topSideBearings[i] = br.ReadInt16();
                    }

                    // Reads one bare top bearing per remaining glyph. Example: 3 full pairs and 5
                    // glyphs read bearings for glyphs 3 and 4, leaving _numberOfVMetrics at 5
                    // while _lastVMetricsIndex stays 2.
                    while (_numberOfVMetrics < _numGlyphs)
                    {
                        _topSideBearings[_numberOfVMetrics] = br.ReadInt16();
                        _numberOfVMetrics++;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Parses a cmap format 0 subtable: 256 one-byte glyph ids, one per code 0 to 255.
        /// </summary>
        Dictionary<ushort, ushort> ReadAppleFormat(BinaryReader br)
        {
            Dictionary<ushort, ushort> dict = new Dictionary<ushort, ushort>();

            // Entered just after ReadCMap consumed the 2-byte format word; the 4 bytes skipped sit
            // before the 256-entry glyph array.
            br.BaseStream.Position += 4;  // skip format and language

            // Always 256 entries, so every code 0 to 255 gets a key, including those mapped to
            // glyph 0.
            for (ushort ch = 0; ch < 256; ch++)
            {
                byte gid = br.ReadByte();
                dict.Add(ch, gid);
            }

            return dict;
        }

        /// <summary>
        /// Parses a cmap format 4 subtable (segment arrays) into code-to-glyph pairs; entered right
        /// after the format word.
        /// </summary>
        Dictionary<ushort, ushort> ReadMicrosoftFormat(BinaryReader br)
        {
            Dictionary<ushort, ushort> dict = new Dictionary<ushort, ushort>();

            // Subtable length in bytes; used below to size glyphIdArray.
            ushort length = br.ReadUInt16();
            br.BaseStream.Position += 2;  // skip language
            // The field stores twice the segment count, hence the division.
            int segCount = br.ReadUInt16() / 2;
            br.BaseStream.Position += 6;  // skip searchRange, entrySelector, rangeShift

            ushort[] endCount = new ushort[segCount];

            for (int i = 0; i < segCount; i++)
            {
                endCount[i] = br.ReadUInt16();
            }

            // The reserved pad word sits between the end codes and the start codes.
            br.BaseStream.Position += 2;  // skip reservedPad

            ushort[] startCount = new ushort[segCount];
            for (int i = 0; i < segCount; i++)
            {
                startCount[i] = br.ReadUInt16();
            }

            ushort[] idDelta = new ushort[segCount];
            for (int i = 0; i < segCount; i++)
            {
                idDelta[i] = br.ReadUInt16();
            }

            ushort[] idRangeOffset = new ushort[segCount];
            for (int i = 0; i < segCount; i++)
            {
                idRangeOffset[i] = br.ReadUInt16();
            }

            // Words left for glyphIdArray: length in words, minus 8 header words (format, length,
            // language, segCountX2, three search fields, pad), minus four arrays of segCount
            // words. Example: length 48 and 2 segments give 24 - 8 - 8 = 8 entries.
            int cnt = length / 2 - 8 - segCount * 4;
            ushort[] glyphIdArray = new ushort[cnt];
            for (int i = 0; i < glyphIdArray.Length; i++)
            {
                glyphIdArray[i] = br.ReadUInt16();
            }

            // Each segment covers codes startCount..endCount with either a delta or an indirection
            // through glyphIdArray.
            for (int i = 0; i < segCount; i++)
            {
                ushort glyphId;
                // Code 0xFFFF is skipped; it appears in the closing segment.
                for (int code = startCount[i]; code <= endCount[i] && code != 0xFFFF; code++)
                {
                    if (idRangeOffset[i] == 0)
                    {
                        // Direct mapping: the delta is added modulo 65536. Example: code 0x41 with
                        // delta 0xFFE3 gives 0x10024 & 0xFFFF = 0x24.
                        glyphId = (ushort)((code + idDelta[i]) & 0xffff);
                    }
                    else
                    {
                        // idRangeOffset[i] is a byte offset from its own slot, which lies segCount
                        // - i words before glyphIdArray, so the array index is i +
                        // idRangeOffset[i] / 2 - segCount + (code - startCount[i]). Example:
                        // segCount 2, i 1, idRangeOffset 4, code at the segment start gives 1 + 2
                        // - 2 + 0 = 1.
                        int index = i + idRangeOffset[i] / 2 - segCount + code - startCount[i];
                        // Indices past the array are skipped, so those codes simply stay unmapped.
                        if (index >= glyphIdArray.Length)
                        {
                            continue;
                        }
                        glyphId = (ushort)((glyphIdArray[index] + idDelta[i]) & 0xffff);
                    }

                    // In font-specific fonts codes 0xF000 to 0xF0FF are stored under their low
                    // byte (0xF041 becomes 0x41) so plain single-byte characters find them.
                    // _isFontSpecific is already final here because ReadCMap scans the whole
                    // directory first. Dictionary.Add throws ArgumentException if two codes fold
                    // to the same key.
                    dict.Add((ushort)(
                                 (IsFontSpecific
                                     ? (code & 0xff00) == 0xf000
                                           ? (code & 0xff)
                                           : code
                                     : code)
                                 ),
                             glyphId);
                }
            }

            return dict;
        }

        /// <summary>
        /// Parses a cmap format 6 subtable: a run of glyph ids for consecutive codes starting at
        /// firstcode.
        /// </summary>
        Dictionary<ushort, ushort> ReadFormat6(BinaryReader br)
        {
            Dictionary<ushort, ushort> cmap = new Dictionary<ushort, ushort>();
            // Entered after the format word; the 4 bytes skipped precede firstCode and entryCount.
            br.BaseStream.Position += 4;  // skip format and language

            ushort firstcode = br.ReadUInt16();
            ushort entryCount = br.ReadUInt16();
            for (ushort i = 0; i < entryCount; i++)
            {
                ushort glyphId = br.ReadUInt16();
                // Keys are firstcode + i cast to ushort, so a run that passes 0xFFFF wraps back to
                // low codes.
                cmap.Add((ushort)(firstcode + i), glyphId);
            }

            return cmap;
        }

        /// <summary>
        /// Parses a cmap format 12 subtable of sequential groups into a map keyed by full code
        /// points.
        /// </summary>
        Dictionary<int, ushort> ReadFormat12(BinaryReader br)
        {
            Dictionary<int, ushort> cmap = new Dictionary<int, ushort>();
            // The caller read the 16-bit format; this skips the reserved word, and the next read
            // consumes the 32-bit length.
            br.BaseStream.Position += 2;//skip reserved
            br.ReadInt32();
            br.BaseStream.Position += 4;//skip language
            // Number of sequential groups; each is 12 bytes of start code, end code and first
            // glyph.
            int nGroups = br.ReadInt32();

            for (int i = 0; i < nGroups; i++)
            {
                int startCharCode = br.ReadInt32();
                int endCharCode = br.ReadInt32();
                int startGlyphId = br.ReadInt32();
                // Codes in a group map to consecutive glyphs. Example: codes 0x1F600..0x1F602
                // starting at glyph 10 map to 10, 11 and 12.
                for (int index = startCharCode; index <= endCharCode; index++)
                {
                    // Glyph ids are cast to ushort, keeping only the low 16 bits.
                    cmap.Add(index, (ushort)startGlyphId);
                    startGlyphId++;
                }
            }

            return cmap;
        }

        /// <summary>
        /// Loads glyph widths, then reads the cmap directory and parses the subtables it
        /// recognises. Returns true even when cmap is missing; callers tell a usable font apart
        /// through IsInvalid.
        /// </summary>
        protected bool ReadCMap()
        {
            // Widths are loaded here so later lookups always find them; ReadGlyphWidths returns
            // true even when hmtx is absent.
            if (!ReadGlyphWidths())
            {
                return false;
            }

            using (Stream st = GetFontTableStream("cmap"))
            {
                if (st == null)
                {
                    return true;
                }

                using (BigEndianBinaryReader br = new BigEndianBinaryReader(st))
                {
                    // The version is read only to advance past it.
                    br.ReadUInt16(); //ver nr
                    int ntables = br.ReadUInt16();

                    int offsetFormat0 = 0;
                    int offsetFormat1033 = 0;
                    int offsetFormat1033W = 0;
                    int offsetFormatUnicode = 0;
                    // The whole directory is scanned before any subtable is parsed, so
                    // _isFontSpecific is known when the format 4 reader folds codes.
                    for (int i = 0; i < ntables; i++)
                    {
                        int pid = br.ReadUInt16();
                        int peid = br.ReadUInt16();
                        int offset = br.ReadInt32();

                        // Platform 3 encodings 0, 1 and 10 are remembered; if a platform/encoding
                        // pair repeats, the last offset listed wins.
                        if (pid == 3 && peid == 0)
                        {
                            _isFontSpecific = true;
                            offsetFormat0 = offset;
                        }
                        else if (pid == 3 && peid == 1)
                        {
                            offsetFormat1033 = offset;
                        }
                        else if (pid == 3 && peid == 10)
                        {
                            offsetFormatUnicode = offset;
                        }

                        // Separate if, so platform 1 encoding 0 is checked for every record
                        // independently of the platform 3 chain above.
                        if (pid == 1 && peid == 0)
                        {
                            offsetFormat1033W = offset;
                        }
                    }

                    // Order matters: 3/1 is parsed first, 3/0 then replaces _cmap_1_0 if it is
                    // format 4, and 3/10 replaces it again. Example: a font with a 3/1 format 4
                    // and a 3/10 format 12 ends with _cmap_1_0 from 3/1 and _cmap_ext from 3/10.
                    if (offsetFormat1033 > 0)
                    {
                        br.BaseStream.Position = offsetFormat1033;

                        int format = br.ReadUInt16();
                        switch (format)
                        {
                            case 0:
                                _cmap_1_0 = ReadAppleFormat(br);
                                break;
                            case 4:
                                _cmap_1_0 = ReadMicrosoftFormat(br);
                                break;
                            case 6:
                                _cmap_1_0 = ReadFormat6(br);
                                break;
                        }
                    }

                    // A platform 3 encoding 0 subtable is used only in format 4; other formats
                    // leave the earlier map in place.
                    if (offsetFormat0 > 0)
                    {
                        br.BaseStream.Position = offsetFormat0;

                        int format = br.ReadUInt16();
                        if (format == 4)
                        {
                            _cmap_1_0 = ReadMicrosoftFormat(br);
                        }
                    }

                    // Fills _cmap_3_1 from the platform 1 subtable, either format 0 or format 4.
                    if (offsetFormat1033W > 0)
                    {
                        br.BaseStream.Position = offsetFormat1033W;
                        int format = br.ReadUInt16();
                        // A format 0 map is taken only for font-specific fonts or when no Windows
                        // map was found, so a full Windows map normally keeps precedence for plain
                        // text.
                        if (format == 0 && (_isFontSpecific || _cmap_1_0 == null))
                        {
                            _cmap_3_1 = ReadAppleFormat(br);
                        }
                        else if (format == 4)
                        {
                            _cmap_3_1 = ReadMicrosoftFormat(br);
                        }
                    }

                    // A 3/10 subtable in formats 0, 4 or 6 replaces _cmap_1_0; format 12 goes to
                    // _cmap_ext and leaves _cmap_1_0 alone.
                    if (offsetFormatUnicode > 0)
                    {
                        br.BaseStream.Position = offsetFormatUnicode;
                        int format = br.ReadUInt16();
                        switch (format)
                        {
                            case 0:
                                _cmap_1_0 = ReadAppleFormat(br);
                                break;
                            case 4:
                                _cmap_1_0 = ReadMicrosoftFormat(br);
                                break;
                            case 6:
                                _cmap_1_0 = ReadFormat6(br);
                                break;
                            case 12:
                                _cmap_ext = ReadFormat12(br);
                                break;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the coverage table at offset: format 1 is a plain glyph list, format 2 a list of
        /// glyph ranges. Returns null for any other format. The reader is put back where it was, so
        /// callers continue with the fields after the coverage offset.
        /// </summary>
        CoverageTable GetCoverage(long offset, BinaryReader br)
        {
            long save = br.BaseStream.Position;
            br.BaseStream.Position = offset;
            try
            {
                // The finally block restores the position on every exit, including the returns
                // inside the switch and the null return below.
                ushort format = br.ReadUInt16();
                switch (format)
                {
                    // Format 1: glyphs listed one by one, their order giving the coverage index.
                    case 1:
                        {
                            int cnt = br.ReadUInt16();
                            var table = new MappedCoverageTable();
                            for (int j = 0; j < cnt; j++)
                            {
                                ushort glyph = br.ReadUInt16();
                                table.Add(glyph);
                            }
                            return table;
                        }

                    // Format 2: each record is first glyph, last glyph and the coverage index of
                    // the first glyph.
                    case 2:
                        {
                            int cnt = br.ReadUInt16();
                            var range = new RangeCoverageTable();
                            for (int j = 0; j < cnt; j++)
                            {
                                ushort first = br.ReadUInt16();
                                ushort last = br.ReadUInt16();
                                ushort index = br.ReadUInt16();
                                // Parsing stops at the first reversed range or one whose index
                                // would pass 65535; ranges read so far are kept.
                                if (first > last || last - first + index > ushort.MaxValue)
                                {
                                    break;
                                }
                                range.Add(first, last, index);
                            }
                            return range;
                        }
                }
            }
            finally
            {
                br.BaseStream.Position = save;
            }

            return null;
        }

        /// <summary>
        /// Reads a class definition table at offset into a mapped or range table, restoring the
        /// reader position afterwards; unknown formats give null.
        /// </summary>
        ClassTable ReadClassDefTable(long offset, BinaryReader br)
        {
            long save = br.BaseStream.Position;
            br.BaseStream.Position = offset;
            try
            {
                ushort format = br.ReadUInt16();
                switch (format)
                {
                    case 1:
                        {
                            var table = new MappedClassTable();
                            // In format 1 the first stored value is the start glyph id, followed
                            // by one class value per glyph.
                            table.Add(br.ReadUInt16());
                            int cnt = br.ReadUInt16();
                            for (int j = 0; j < cnt; j++)
                            {
                                ushort classValue = br.ReadUInt16();
                                table.Add(classValue);
                            }
                            return table;
                        }

                    // Format 2 records are first glyph, last glyph, class; the class is stored in
                    // the range's Index field.
                    case 2:
                        {
                            var range = new RangeClassTable();
                            int cnt = br.ReadUInt16();
                            for (int j = 0; j < cnt; j++)
                            {
                                ushort first = br.ReadUInt16();
                                ushort last = br.ReadUInt16();
                                ushort index = br.ReadUInt16();
                                // A reversed range ends parsing; ranges read before it are kept.
                                if (last < first)
                                {
                                    break;
                                }
                                range.Add(first, last, index);
                            }
                            return range;
                        }
                }
            }
            finally
            {
                br.BaseStream.Position = save;
            }

            return null;
        }

        void AddLookup(Substitution substitution)
        {
        }

        /// <summary>
        /// Reads a single substitution subtable and records each covered glyph's replacement in
        /// _verticalMap, skipping this while an extension subtable is being read.
        /// </summary>
        void ReadSingleSubstitution(long offset, BinaryReader br)
        {
            long save = br.BaseStream.Position;
            br.BaseStream.Position = offset;
            try
            {
                ushort substFormat = br.ReadUInt16();
                ushort coverageOffset = br.ReadUInt16();
                // GetCoverage returns with the reader still just after coverageOffset, so the next
                // read gets the format-specific field.
                CoverageTable coverage = GetCoverage(offset + coverageOffset, br);

                // Format 1 shifts every covered glyph by one delta; format 2 lists one replacement
                // per covered glyph.
                switch (substFormat)
                {
                    case 1:
                        {
                            short deltaGlyphID = br.ReadInt16();
                            // Later lookups overwrite earlier entries for the same glyph because
                            // the indexer is used instead of Add. Example: coverage 10 and 11 with
                            // delta 5 maps 10 to 15 and 11 to 16.
                            if (!_extGSub && coverage != null && coverage.Count > 0)
                            {
                                if (_verticalMap == null)
                                {
                                    _verticalMap = new Dictionary<ushort, ushort>();
                                }
                                for (int i = 0; i < coverage.Count; i++)
                                {
                                    ushort glyphId = coverage.GetGlyph(i);
                                    // The sum is cast to ushort, so it wraps modulo 65536: glyph 3
                                    // with delta -5 becomes 65534.
                                    _verticalMap[glyphId] = (ushort)(glyphId + deltaGlyphID);
                                }
                            }
                            break;
                        }
                    case 2:
                        {
                            List<ushort> substitutes = new List<ushort>();
                            ushort glyphCount = br.ReadUInt16();
                            for (int j = 0; j < glyphCount; j++)
                            {
                                ushort glyphID = br.ReadUInt16();
                                substitutes.Add(glyphID);
                            }

                            // Format 2 entries are used only when the coverage holds exactly as
                            // many glyphs as replacements, because replacement i pairs with
                            // coverage index i.
                            if (!_extGSub && coverage != null && coverage.Count == glyphCount)
                            {
                                if (_verticalMap == null)
                                {
                                    _verticalMap = new Dictionary<ushort, ushort>();
                                }

                                for (int i = 0; i < coverage.Count; i++)
                                {
                                    ushort glyphId = coverage.GetGlyph(i);
                                    _verticalMap[glyphId] = substitutes[i];
                                }
                            }
                            break;
                        }
                }
            }
            finally
            {
                br.BaseStream.Position = save;
            }
        }

        /// <summary>
        /// Reads a multiple substitution subtable: for each covered glyph, the sequence of glyphs
        /// that replaces it.
        /// </summary>
        void ReadMutipleSubstitution(long offset, BinaryReader br)
        {
            long save = br.BaseStream.Position;
            br.BaseStream.Position = offset;
            try
            {
                // Skips the format word; only one format exists for this subtable type.
                br.ReadInt16();
                int coverageOffset = br.ReadUInt16();
                int seqCount = br.ReadUInt16();
                CoverageTable coverage = GetCoverage(offset + coverageOffset, br);
                // Sequences are read only when each covered glyph has exactly one sequence offset.
                if (seqCount > 0 && coverage != null && coverage.Count == seqCount)
                {
                    List<ushort[]> sequences = new List<ushort[]>();
                    int[] seqOffsets = new int[seqCount];
                    for (int i = 0; i < seqCount; i++)
                    {
                        seqOffsets[i] = br.ReadUInt16();
                    }
                    for (int i = 0; i < seqCount; i++)
                    {
                        int so = seqOffsets[i];
                        ushort[] substituteGlyphIds = null;
                        // A zero offset yields a null sequence entry, keeping the list aligned
                        // with coverage indexes.
                        if (so > 0)
                        {
                            // Sequence offsets are relative to the start of this subtable.
                            br.BaseStream.Position = offset + so;
                            int glyphCount = br.ReadUInt16();
                            substituteGlyphIds = new ushort[glyphCount];
                            for (int j = 0; j < glyphCount; j++)
                            {
                                substituteGlyphIds[j] = br.ReadUInt16();
                            }
                        }

                        sequences.Add(substituteGlyphIds);
                    }

                    AddLookup(new MultipleSubstitution(coverage, sequences));
                }
            }
            finally
            {
                br.BaseStream.Position = save;
            }
        }

        /// <summary>
        /// Reads an alternate substitution subtable, the same layout as multiple substitution but
        /// listing alternatives for each covered glyph.
        /// </summary>
        void ReadAlternateSubstitution(long offset, BinaryReader br)
        {
            long save = br.BaseStream.Position;
            br.BaseStream.Position = offset;
            try
            {
                br.ReadInt16();
                int coverageOffset = br.ReadUInt16();
                int seqCount = br.ReadUInt16();
                // An empty subtable ends reading before any coverage table is parsed.
                if (seqCount == 0)
                {
                    return;
                }

                CoverageTable coverage = GetCoverage(offset + coverageOffset, br);
                // Alternate sets pair with coverage indexes, so a count mismatch abandons the
                // subtable.
                if (coverage == null || coverage.Count != seqCount)
                {
                    return;
                }

                List<ushort[]> sequences = new List<ushort[]>();
                int[] seqOffsets = new int[seqCount];
                for (int i = 0; i < seqCount; i++)
                {
                    seqOffsets[i] = br.ReadUInt16();
                }
                for (int i = 0; i < seqCount; i++)
                {
                    int so = seqOffsets[i];
                    ushort[] substituteGlyphIds = null;
                    if (so > 0)
                    {
                        br.BaseStream.Position = offset + so;
                        int glyphCount = br.ReadUInt16();
                        substituteGlyphIds = new ushort[glyphCount];
                        for (int j = 0; j < glyphCount; j++)
                        {
                            substituteGlyphIds[j] = br.ReadUInt16();
                        }
                    }

                    sequences.Add(substituteGlyphIds);
                }

                AddLookup(new AlternateSubstitution(coverage, sequences));
            }
            finally
            {
                br.BaseStream.Position = save;
            }
        }

        /// <summary>
        /// Reads a ligature substitution subtable: each covered glyph starts one set of ligatures.
        /// </summary>
        void ReadLigatureSubstitution(long offset, BinaryReader br)
        {
            long save = br.BaseStream.Position;
            br.BaseStream.Position = offset;

            try
            {
                br.ReadInt16();
                int coverageOffset = br.ReadUInt16();
                // The coverage is read before ligSetCount; GetCoverage restores the position so
                // the count is read from the right place.
                var coverage = GetCoverage(offset + coverageOffset, br);

                int ligSetCount = br.ReadUInt16();
                // Ligature sets are read only when the coverage lists one glyph per set.
                if (ligSetCount > 0 && coverage != null &&
                    coverage.Count == ligSetCount)
                {
                    List<Ligature[]> ligatureSets = new List<Ligature[]>();
                    int[] ligatureSetOffsets = new int[ligSetCount];

                    for (int i = 0; i < ligSetCount; i++)
                    {
                        ligatureSetOffsets[i] = br.ReadUInt16();
                    }
                    for (int i = 0; i < ligSetCount; i++)
                    {
                        int lo = ligatureSetOffsets[i];
                        if (lo > 0)
                        {
                            br.BaseStream.Position = offset + lo;
                            int ligatureCount = br.ReadUInt16();
                            Ligature[] ligatures = new Ligature[ligatureCount];
                            ligatureSets.Add(ligatures);

                            for (int j = 0; j < ligatureCount; j++)
                            {
                                ushort liOffset = br.ReadUInt16();
                                // Ligature offsets are relative to their ligature set; the covered
                                // glyph at index i is passed in as the ligature's first component,
                                // since the table stores only the rest.
                                ligatures[j] = Ligature.Read(offset + lo + liOffset, br, coverage.GetGlyph(i));
                            }
                        }
                    }

                    AddLookup(new LigatureSubstitution(coverage, ligatureSets));
                }
            }
            finally
            {
                br.BaseStream.Position = save;
            }
        }

        /// <summary>
        /// Reads count substitution lookup records (input position, lookup index) from the reader's
        /// current position.
        /// </summary>
        RuleLookup[] ReadRuleLookups(int count, BinaryReader br)
        {
            var lookups = new RuleLookup[count];

            for (int i = 0; i < count; i++)
            {
                int seqIndex = br.ReadUInt16();
                int lookupIDX = br.ReadUInt16();
                lookups[i] = new RuleLookup(seqIndex, lookupIDX);
            }

            return lookups;
        }

        /// <summary>
        /// Reads the rule sets at offset + offsets[i] into SubRuleSet objects; a zero offset leaves
        /// that slot null. The rule's type decides the record layout: plain rules are glyph count,
        /// lookup count, inputs, lookups, and chained rules are backtrack, input, lookahead and
        /// lookups, each with its own count first.
        /// </summary>
        SubRuleSet[] ReadRuleSets(long offset, int[] offsets, BinaryReader br, SubGlyphRule rule)
        {
            // Chained rules are recognised by the IChainedRule interface, not by the concrete
            // class.
            bool chainedRule = rule is IChainedRule;
            var sets = new SubRuleSet[offsets.Length];

            for (int i = 0; i < offsets.Length; i++)
            {
                SubRuleSet set = null;

                int setOffset = offsets[i];
                if (setOffset > 0)
                {
                    br.BaseStream.Position = offset + setOffset;

                    // Rule offsets inside a set are relative to the set, hence offset + setOffset
                    // + ruleOffset below.
                    int ruleCount = br.ReadUInt16();
                    int[] ruleOffsets = new int[ruleCount];
                    SubGlyphRule[] rules = new SubGlyphRule[ruleCount];
                    for (int j = 0; j < ruleCount; j++)
                    {
                        ruleOffsets[j] = br.ReadUInt16();
                    }

                    for (int j = 0; j < ruleCount; j++)
                    {
                        int ruleOffset = ruleOffsets[j];
                        if (ruleOffset > 0)
                        {
                            br.BaseStream.Position = offset + setOffset + ruleOffset;

                            // Backtrack glyphs come first in chained rules, each array preceded by
                            // its count.
                            ushort[] rData = null;
                            if (chainedRule)
                            {
                                int rCount = br.ReadUInt16();
                                rData = new ushort[rCount];
                                for (int k = 0; k < rData.Length; k++)
                                {
                                    rData[k] = br.ReadUInt16();
                                }
                            }
                            // The input glyph count includes the first glyph, which the table
                            // doesn't store.
                            int glyphCount = br.ReadUInt16();
                            int iCount = !chainedRule
                                             ? br.ReadUInt16()
                                             : 0;

                            // Only glyphCount - 1 inputs are stored because the first input glyph
                            // is the covered glyph. Example: glyphCount 3 reads 2 ids; glyphCount
                            // 0 reads none.
                            ushort[] iData = glyphCount > 0
                                                 ? new ushort[glyphCount - 1]
                                                 : new ushort[0];
                            for (int k = 0; k < iData.Length; k++)
                            {
                                iData[k] = br.ReadUInt16();
                            }

                            ushort[] lData = null;
                            if (chainedRule)
                            {
                                int lCount = br.ReadUInt16();
                                lData = new ushort[lCount];
                                for (int k = 0; k < lData.Length; k++)
                                {
                                    lData[k] = br.ReadUInt16();
                                }
                            }

                            // In chained rules the lookup count comes after the lookahead array;
                            // in plain rules it was read right after the glyph count.
                            if (chainedRule)
                            {
                                iCount = br.ReadUInt16();
                            }

                            // The reader is now at the lookup records that close the rule.
                            var lookups = ReadRuleLookups(iCount, br);

                            rule.Lookups = lookups;
                            rule.InputSequenceLength = glyphCount;
                            rule.Inputs = iData;

                            if (chainedRule)
                            {
                                ((IChainedRule)rule).Backtrack = rData;
                                ((IChainedRule)rule).Lookahead = lData;
                            }
                        }

                        rules[j] = rule;
                    }

                    set = new SubRuleSet(rules, true);
                }

                sets[i] = set;
            }

            return sets;
        }

        /// <summary>
        /// Reads a contextual substitution subtable in one of three formats: glyph rule sets,
        /// class-based rule sets, or one coverage table per input position.
        /// </summary>
        void ReadContextSubstitution(long offset, BinaryReader br)
        {
            long save = br.BaseStream.Position;
            br.BaseStream.Position = offset;
            try
            {

                short substFormat = br.ReadInt16();
                switch (substFormat)
                {
                    // Format 1: rule sets indexed by coverage index of the first glyph.
                    case 1:
                        {
                            int coverageOffset = br.ReadUInt16();
                            int ruleSetCount = br.ReadUInt16();
                            
                            int[] offsets = new int[ruleSetCount];
                            for (int i = 0; i < ruleSetCount; i++)
                            {
                                offsets[i] = br.ReadUInt16();
                            }

                            // The coverage is read after the set offsets; ReadRuleSets then moves
                            // the reader freely since every read uses explicit offsets.
                            var coverage = GetCoverage(offset + coverageOffset, br);
                            var sets = ReadRuleSets(offset, offsets, br, new SubGlyphRule());

                            AddLookup(new ContextualSubstitution1(coverage, sets));
                        }
                        break;

                    // Format 2 adds a class definition table and uses class-based rules.
                    case 2:
                        {
                            int coverageOffset = br.ReadUInt16();
                            ushort classOffset = br.ReadUInt16();
                            ushort sCount = br.ReadUInt16();
                            int[] setOffsets = new int[sCount];
                            for (int i = 0; i < sCount; i++)
                            {
                                setOffsets[i] = br.ReadUInt16();
                            }

                            var coverage = GetCoverage(offset + coverageOffset, br);
                            // The class definition offset is relative to this subtable, like the
                            // coverage offset.
                            var ctdef = this.ReadClassDefTable(offset + classOffset, br);
                            var sets = ReadRuleSets(offset, setOffsets, br, new SubClassRule());

                            AddLookup(new ContextualSubstitution2(coverage, sets, ctdef));
                        }
                        break;

                    // Format 3 lists the glyph count and lookup count, then one coverage offset
                    // per input position, then the lookup records.
                    case 3:
                        {
                            ushort glyphCount = br.ReadUInt16();
                            ushort subRuleCount = br.ReadUInt16();
                            int[] coverages = new int[glyphCount];
                            for (int i = 0; i < glyphCount; i++)
                            {
                                coverages[i] = br.ReadUInt16();
                            }

                            CoverageTable[] coverageObjs = new CoverageTable[glyphCount];
                            for (int i = 0; i < glyphCount; i++)
                            {
                                int covOf = coverages[i];
                                coverageObjs[i] = covOf > 0
                                                      ? GetCoverage(offset + covOf, br)
                                                      : null;
                            }
                            // GetCoverage restored the position after each coverage table, so the
                            // reader sits right after the coverage offsets where the lookup
                            // records begin.
                            var lookups = ReadRuleLookups(subRuleCount, br);
                            var substitution = new ContextualSubstitution3(coverageObjs, lookups);
                            AddLookup(substitution);
                        }
                        break;
                }
            }
            finally
            {
                br.BaseStream.Position = save;
            }
        }

        /// <summary>
        /// Reads a chaining contextual substitution subtable in one of three formats, mirroring the
        /// contextual reader with added backtrack and lookahead context.
        /// </summary>
        void ReadChainingContextSubstitution(long offset, BinaryReader br)
        {
            long save = br.BaseStream.Position;
            br.BaseStream.Position = offset;
            try
            {
                short substFormat = br.ReadInt16();
                switch (substFormat)
                {
                    // Format 1: glyph-based chained rule sets indexed by coverage of the first
                    // input glyph.
                    case 1:
                        {
                            int coverageOffset = br.ReadUInt16();
                            int ruleSetCount = br.ReadUInt16();
                            int[] setOffsets = new int[ruleSetCount];
                            for (int i = 0; i < ruleSetCount; i++)
                            {
                                setOffsets[i] = br.ReadUInt16();
                            }

                            CoverageTable coverage = GetCoverage(offset + coverageOffset, br);
                            var sets = ReadRuleSets(offset, setOffsets, br, new SubChainedGlyphRule());
                            AddLookup(new ChainedContextualSubstitution1(coverage, sets));
                        }
                        break;

                    // Format 2: class-based chained rules with separate class tables for
                    // backtrack, input and lookahead.
                    case 2:
                        {
                            ushort coverageOffset = br.ReadUInt16();
                            ushort backtrackOffset = br.ReadUInt16();
                            ushort inputClassOffset = br.ReadUInt16();
                            ushort lookaheadClassOffset = br.ReadUInt16();
                            ushort ruleCount = br.ReadUInt16();
                            int[] sOffsets = new int[(int)ruleCount];
                            for (int i = 0; i < ruleCount; i++)
                            {
                                sOffsets[i] = br.ReadUInt16();
                            }

                            var coverage = GetCoverage(offset + coverageOffset, br);
                            // Each class table offset of zero leaves that context as null instead
                            // of an empty table.
                            var sets = ReadRuleSets(offset, sOffsets, br, new SubChainedClassRule());
                            ClassTable backtrack = backtrackOffset > 0
                                ? ReadClassDefTable(offset + backtrackOffset, br)
                                : null;
                            ClassTable input = inputClassOffset > 0
                                ? ReadClassDefTable(offset + inputClassOffset, br)
                                : null;
                            ClassTable lookahead = lookaheadClassOffset > 0
                                ? ReadClassDefTable(offset + lookaheadClassOffset, br)
                                : null;
                            var substitution = new ChainedContextualSubstitution2(coverage, sets,
                                                                                  backtrack, input, lookahead);
                            AddLookup(substitution);
                        }
                        break;
                    // Format 3: coverage offsets for backtrack, input and lookahead, each list
                    // preceded by its count, then the lookup records.
                    case 3:
                        {
                            int backtrackCount = br.ReadUInt16();
                            int[] backtracks = new int[backtrackCount];
                            for (int i = 0; i < backtrackCount; i++)
                            {
                                backtracks[i] = br.ReadUInt16();
                            }

                            int inputCount = br.ReadUInt16();
                            int[] inputs = new int[inputCount];
                            for (int i = 0; i < inputCount; i++)
                            {
                                inputs[i] = br.ReadUInt16();
                            }

                            int lookaheadCount = br.ReadUInt16();
                            int[] lookaheads = new int[lookaheadCount];
                            for (int i = 0; i < lookaheadCount; i++)
                            {
                                lookaheads[i] = br.ReadUInt16();
                            }

                            // The lookup count is read before any coverage table is parsed;
                            // because GetCoverage restores the position, ReadRuleLookups below
                            // starts right after this count.
                            int lookupCount = br.ReadUInt16(); // substLookupRecords

                            CoverageTable[] backtrackCovs = new CoverageTable[backtrackCount];
                            for (int i = 0; i < backtrackCount; i++)
                            {
                                int cnt = backtracks[i];
                                backtrackCovs[i] = cnt > 0
                                                      ? GetCoverage(offset + cnt, br)
                                                      : null;
                            }

                            CoverageTable[] inputCovs = new CoverageTable[inputCount];
                            for (int i = 0; i < inputCount; i++)
                            {
                                int cnt = inputs[i];
                                inputCovs[i] = cnt > 0
                                                   ? GetCoverage(offset + cnt, br)
                                                   : null;
                            }

                            CoverageTable[] lookaheadCovs = new CoverageTable[lookaheadCount];
                            for (int i = 0; i < lookaheadCount; i++)
                            {
                                int cnt = lookaheads[i];
                                lookaheadCovs[i] = cnt > 0
                                                       ? GetCoverage(offset + cnt, br)
                                                       : null;
                            }

                            var lookups = ReadRuleLookups(lookupCount, br);
                            var substitution = new ChainedContextualSubstitution3(backtrackCovs,
                                                                                  inputCovs,
                                                                                  lookaheadCovs,
                                                                                  lookups);
                            AddLookup(substitution);
                        }
                        break;
                }
            }
            finally
            {
                br.BaseStream.Position = save;
            }
        }

        /// <summary>
        /// Reads an extension subtable and hands the nested subtable it points to back to
        /// ReadSubstitution.
        /// </summary>
        void ReadExtensionSubstitution(long offset, BinaryReader br)
        {
            long save = br.BaseStream.Position;
            br.BaseStream.Position = offset;
            // Raised before the nested read and lowered in finally, so single substitutions
            // reached through an extension never touch _verticalMap.
            _extGSub = true;
            try
            {
                short substFormat = br.ReadInt16();
                if (substFormat != 1)
                {
                    return;
                }

                // The real lookup type of the nested subtable, which the extension wrapper carries
                // in its own record.
                GSubLookupType extensionLookupType = (GSubLookupType)br.ReadUInt16();

                // A 32-bit offset from the start of this extension subtable, allowing nested
                // subtables beyond the 16-bit offset range.
                int extensionOffset = br.ReadInt32();
                ReadSubstitution(extensionLookupType, offset + extensionOffset, br);
            }
            finally
            {
                _extGSub = false;
                br.BaseStream.Position = save;
            }
        }

        /// <summary>
        /// Reads a reverse chaining single substitution subtable: coverage, backtrack and lookahead
        /// coverage offsets, and one replacement glyph per covered glyph.
        /// </summary>
        void ReadReverseChainingContextSingleSubstitution(long offset, BinaryReader br)
        {
            long save = br.BaseStream.Position;
            br.BaseStream.Position = offset;
            try
            {

                short substFormat = br.ReadInt16();
                if (substFormat != 1)
                {
                    return;
                }

                // All counts and offsets are read first in table order; coverage tables are parsed
                // afterwards because each GetCoverage call jumps elsewhere and returns.
                int coverageOffset = br.ReadUInt16();
                var backTrackCovCount = br.ReadUInt16();
                var backTrackCovs = new ushort[backTrackCovCount];
                for (int i = 0; i < backTrackCovCount; i++)
                {
                    backTrackCovs[i] = br.ReadUInt16();
                }
                var lookAheadCovCount = br.ReadUInt16();
                var lookAheadCovs = new ushort[lookAheadCovCount];
                for (int i = 0; i < lookAheadCovCount; i++)
                {
                    lookAheadCovs[i] = br.ReadUInt16();
                }
                // Replacement glyphs pair with the coverage indexes of the main coverage table.
                var glyphCount = br.ReadUInt16();
                var glyphs = new ushort[glyphCount];
                for (int i = 0, j = glyphCount; i < j; i++)
                {
                    glyphs[i] = br.ReadUInt16();
                }

                // Zero offsets in the context lists give null coverage entries in the same
                // position.
                var coverage = GetCoverage(offset + coverageOffset, br);
                var backTrackCoverages = new CoverageTable[backTrackCovCount];
                for (int i = 0; i < backTrackCovCount; i++)
                {
                    var offs = backTrackCovs[i];
                    backTrackCoverages[i] = offs > 0
                                                ? GetCoverage(offset + offs, br)
                                                : null;
                }
                var lookAeadCoverages = new CoverageTable[lookAheadCovCount];
                for (int i = 0; i < lookAheadCovCount; i++)
                {
                    var offs = lookAheadCovs[i];
                    lookAeadCoverages[i] = offs > 0
                                               ? GetCoverage(offset + offs, br)
                                               : null;
                }

                var substitution = new ReverseChainingContextSingleSubstitution(coverage, glyphs,
                                                                                backTrackCoverages, lookAeadCoverages);
                AddLookup(substitution);
            }
            finally
            {
                br.BaseStream.Position = save;
            }
        }

        /// <summary>
        /// Sends a subtable to the reader for its lookup type; unknown types are ignored.
        /// </summary>
        void ReadSubstitution(GSubLookupType lookupType, long offset, BinaryReader br)
        {
            switch (lookupType)
            {
                case GSubLookupType.Single:
                    ReadSingleSubstitution(offset, br);
                    break;

                case GSubLookupType.Multiple:
                    ReadMutipleSubstitution(offset, br);
                    break;

                case GSubLookupType.Alternate:
                    ReadAlternateSubstitution(offset, br);
                    break;

                case GSubLookupType.Ligature:
                    ReadLigatureSubstitution(offset, br);
                    break;

                case GSubLookupType.Contextual:
                    ReadContextSubstitution(offset, br);
                    break;

                case GSubLookupType.ChainedContextual:
                    ReadChainingContextSubstitution(offset, br);
                    break;

                case GSubLookupType.Extension:
                    this.ReadExtensionSubstitution(offset, br);
                    break;

                case GSubLookupType.ReverseChainedSingle:
                    this.ReadReverseChainingContextSingleSubstitution(offset, br);
                    break;
            }
        }

        /// <summary>
        /// Reads a lookup table header and passes each subtable, at an offset relative to the
        /// lookup table, to ReadSubstitution.
        /// </summary>
        void ReadGSubLookup(long offsetLookup, BinaryReader br)
        {
            long save = br.BaseStream.Position;
            br.BaseStream.Position = offsetLookup;
            try
            {
                // Each lookup starts with its type, flags and subtable count.
                GSubLookupType lookupType = (GSubLookupType)br.ReadUInt16();
                ushort lookupFlag = br.ReadUInt16();
                ushort subTableCount = br.ReadUInt16();
                var lookup = new GSubLookup(lookupType, lookupFlag);
                for (int j = 0; j < subTableCount; j++)
                {
                    ushort subTableOffset = br.ReadUInt16();
                    // ReadSubstitution restores the position, so the loop keeps reading
                    // consecutive subtable offsets.
                    ReadSubstitution(lookupType, offsetLookup + subTableOffset, br);
                }

                // The mark filtering set index follows the subtable offsets and exists only when
                // flag bit 16 is set.
                if (lookup.UseMarkFilteringSet)
                {
                    lookup.MarkFilteringSet = br.ReadUInt16();
                }
            }
            finally
            {
                br.BaseStream.Position = save;
            }
        }

        /// <summary>
        /// Reads the GSUB header, script list, feature list and every lookup; a missing GSUB table
        /// returns true with nothing loaded.
        /// </summary>
        bool ReadGSub()
        {
            using (Stream st = GetFontTableStream("GSUB"))
            {
                if (st == null)
                {
                    return true;
                }

                using (BigEndianBinaryReader br = new BigEndianBinaryReader(st))
                {
                    // Skips the 32-bit version; the three list offsets that follow are relative to
                    // the GSUB table start.
                    br.ReadInt32();
                    ushort scriptOffset = br.ReadUInt16();
                    ushort featureOffset = br.ReadUInt16();
                    ushort lookupOffset = br.ReadUInt16();

                    // Both list readers restore the position, so the lookup list is reached by the
                    // explicit seek below.
                    _gsubScripts = ScriptTable.ReadList(scriptOffset, br);
                    _gsubFeatures = FeatureTable.ReadList(featureOffset, br);

                    // The lookup list is a count followed by offsets relative to the list itself,
                    // hence lookupOffset + lookupOfffset.
                    br.BaseStream.Position = lookupOffset;
                    ushort lookupTableCount = br.ReadUInt16();
                    for (int i = 0; i < lookupTableCount; i++)
                    {
                        ushort lookupOfffset = br.ReadUInt16();

                        // ReadGSubLookup restores the position, letting the loop read the next
                        // offset in sequence.
                        ReadGSubLookup(lookupOffset + lookupOfffset, br);
                    }
                }
            }
            return true;
        }

        void ReadGPosLookup(long offsetLookup, BinaryReader br)
        {
            long save = br.BaseStream.Position;
            br.BaseStream.Position = offsetLookup;
            try
            {
            }
            finally
            {
                br.BaseStream.Position = save;
            }
        }

        bool ReadGPos()
        {
            using (Stream st = GetFontTableStream("GPOS"))
            {
                if (st == null)
                {
                    return true;
                }

                using (BigEndianBinaryReader br = new BigEndianBinaryReader(st))
                {
                    br.ReadInt32();
                    br.ReadUInt16();
                    br.ReadUInt16();
                    ushort lookupOffset = br.ReadUInt16();

                    br.BaseStream.Position = lookupOffset;
                    ushort lookupTableCount = br.ReadUInt16();
                    for (int i = 0; i < lookupTableCount; i++)
                    {
                        ushort lookupOfffset = br.ReadUInt16();

                        ReadGPosLookup(lookupOffset + lookupOfffset, br);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the kern table into _kerns; a missing table returns true and leaves _kerns null.
        /// </summary>
        bool ReadKernings()
        {
            using (Stream st = GetFontTableStream("kern"))
            {
                if (st == null)
                {
                    return true;
                }

                using (BigEndianBinaryReader br = new BigEndianBinaryReader(st))
                {

                    // Only table version 0 is parsed; any other version leaves an empty array.
                    if (br.ReadUInt16() != 0)
                    {
                        _kerns = new KernSubtable[0];
                        return true;
                    }
                    int nTables = br.ReadUInt16();
                    _kerns = new KernSubtable[nTables];
                    long tableOffset = br.BaseStream.Position;
                    for (int i = 0; i < nTables; i++)
                    {
                        _kerns[i] = KernSubtable.Read(tableOffset, br);
                        br.ReadUInt16();
                        var padding = br.ReadUInt16();
                        tableOffset = tableOffset + padding;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the GDEF glyph class definitions when the table and its class definition offset
        /// are present.
        /// </summary>
        bool ReadGDef()
        {
            using (Stream st = GetFontTableStream("GDEF"))
            {
                if (st == null)
                {
                    return true;
                }

                using (BigEndianBinaryReader br = new BigEndianBinaryReader(st))
                {
                    // Skips the 32-bit version; the glyph class definition offset follows.
                    br.ReadInt32();
                    int glyphClassDefOffset = br.ReadUInt16();
                    // An offset of zero means the font defines no glyph classes, leaving
                    // _classDefs null.
                    if (glyphClassDefOffset != 0)
                    {
                        ReadClassDefs(glyphClassDefOffset, br);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Fills _classDefs from a GDEF class definition table at offset, restoring the reader
        /// position afterwards.
        /// </summary>
        void ReadClassDefs(long offset, BinaryReader br)
        {
            long save = br.BaseStream.Position;
            br.BaseStream.Position = offset;
            try
            {
                ushort classFormat = br.ReadUInt16();
                if (classFormat == 1)
                {
                    int startGlyph = br.ReadUInt16();
                    int cnt = br.ReadUInt16();
                    if (cnt > 0)
                    {
                        byte unclassified = br.ReadByte();
                        _classDefs = new GlyphClassDef[_numGlyphs];
                        for (int j = 0; j < cnt; j++)
                        {
                            GlyphClassDef classType = (GlyphClassDef)br.ReadByte();
                            _classDefs[startGlyph + j] = classType;
                            byte isSpacingAdjust = br.ReadByte();
                        }
                    }
                }
                else if (classFormat == 2)
                {
                    // Format 2 assigns one class to each glyph range; glyph ids up to endGlyph
                    // must be below _numGlyphs to fit the array.
                    int cnt = br.ReadUInt16();
                    if (cnt > 0)
                    {
                        _classDefs = new GlyphClassDef[_numGlyphs];
                        for (int i = 0; i < cnt; i++)
                        {
                            ushort startGlyph = br.ReadUInt16();
                            ushort endGlyph = br.ReadUInt16();
                            // The class is a 16-bit value read as two bytes: the high byte is
                            // dropped and the low byte becomes the GlyphClassDef.
                            byte unclassified = br.ReadByte();
                            GlyphClassDef classType = (GlyphClassDef)br.ReadByte();
                            for (int j = startGlyph; j <= endGlyph; j++)
                            {
                                _classDefs[j] = classType;
                            }
                        }
                    }
                }
            }
            finally
            {
                br.BaseStream.Position = save;
            }
        }

        /// <summary>
        /// Reads head and hhea (both required), then maxp, vhea, OS/2 and post when present.
        /// Returns false and marks the instance invalid when head or hhea is missing. Must run
        /// before any reader that uses units per em, metric counts or the glyph count.
        /// </summary>
        bool ReadHeaders()
        {
            using (Stream st = GetFontTableStream("head"))
            {
                // Without head there is no units-per-em value, so nothing else can be scaled.
                if (st == null)
                {
                    SetInvalid();
                    return false;
                }
                using (BigEndianBinaryReader br = new BigEndianBinaryReader(st))
                {
                    // unitsPerEm sits at byte 18 of head.
                    br.BaseStream.Position = 18;
                    _unitsPerEm = br.ReadUInt16();
                    // Skips the two 8-byte date fields to reach the bounding box at byte 36.
                    br.BaseStream.Position += 16;
                    _xLeftBBox = br.ReadInt16();
                    _yTopBBox = br.ReadInt16();
                    _xRightBBox = br.ReadInt16();
                    _yBottomBBox = br.ReadInt16();
                    // macStyle follows the bounding box directly.
                    _style = br.ReadUInt16();
                    br.BaseStream.Position = 51;
                    _locaShortTable = br.ReadUInt16() == 0;
                }
            }

            // hhea is required too; its values are the fallback ascent, descent and line gap when
            // OS/2 is absent.
            using (Stream st = GetFontTableStream("hhea"))
            {
                if (st == null)
                {
                    SetInvalid();
                    return false;
                }
                using (BigEndianBinaryReader br = new BigEndianBinaryReader(st))
                {
                    // Ascender, descender and line gap start at byte 4 of hhea.
                    br.BaseStream.Position = 4;
                    _ascent = (ushort)br.ReadInt16();
                    // The descender is negative below the baseline; its absolute value is stored
                    // so descent is a positive distance.
                    _descent = (ushort)Math.Abs(br.ReadInt16());
                    _lineGap = br.ReadInt16();

                    // numberOfHMetrics is the last field of hhea, at byte 34.
                    br.BaseStream.Position = 34;
                    _numberOfHMetrics = br.ReadUInt16();
                }
            }

            // maxp is optional here; a missing table or an unknown version leaves _numGlyphs at 0.
            using (Stream st = GetFontTableStream("maxp"))
            {
                if (st != null)
                {
                    using (BigEndianBinaryReader br = new BigEndianBinaryReader(st))
                    {
                        int version = br.ReadInt32();
                        // Version 1.0 and 0.5 tables both carry numGlyphs right after the version.
                        if (version == 0x00010000 || version == 0x00005000)
                        {
                            _numGlyphs = br.ReadUInt16();
                        }
                    }
                }
            }

            // vhea is optional and feeds only the vertical fields.
            using (Stream st = GetFontTableStream("vhea"))
            {
                if (st != null)
                {
                    using (BigEndianBinaryReader br = new BigEndianBinaryReader(st))
                    {
                        // Vertical ascent, descent and line gap start at byte 4, like in hhea.
                        br.BaseStream.Position = 4;
                        _verticalAscent = br.ReadUInt16();
                        _verticalDescent = br.ReadUInt16();
                        _verticalLineGap = br.ReadInt16();

                        // numOfLongVerMetrics sits at byte 34, matching the hhea layout.
                        br.BaseStream.Position = 34;
                        _numberOfVMetrics = br.ReadUInt16();
                    }
                }
            }

            // Reset before reading OS/2 so a font without that table reports no embedding bits,
            // family class 0 and no PANOSE data.
            _fsType = 0;
            _familyClass = 0;
            _panose = null;

            using (Stream st = GetFontTableStream("OS/2"))
            {
                if (st != null)
                {
                    using (BigEndianBinaryReader br = new BigEndianBinaryReader(st))
                    {
                        // OS/2 starts with version, average width and weight class, read in order.
                        _version = br.ReadUInt16();
                        _avgCharWidth = br.ReadUInt16();
                        _weight = br.ReadUInt16();
                        // Skips the width class to reach fsType.
                        br.BaseStream.Position += 2;
                        _fsType = br.ReadUInt16();
                        // Skips ten 2-byte subscript, superscript and strikeout fields to reach
                        // sFamilyClass.
                        br.BaseStream.Position += 20;
                        _familyClass = br.ReadUInt16();
                        // PANOSE is always 10 bytes.
                        _panose = br.ReadBytes(10);
                        if (_version == 0)
                        {
                            br.BaseStream.Position += 10;
                        }
                        else
                        {
                            // Skips the 16 bytes of Unicode range bits, the 4-byte vendor id and
                            // the 2-byte selection flags, landing on the first character index.
                            br.BaseStream.Position += 22;
                        }
                        // The typographic fields are followed by the Windows ascent and descent,
                        // which replace the hhea values read earlier.
                        _firstCharIndex = br.ReadUInt16();
                        _lastCharIndex = br.ReadUInt16();
                        _ascender = br.ReadInt16();
                        _descender = br.ReadInt16();
                        short lineGap = br.ReadInt16();
                        // _ascent and _descent now hold the OS/2 Windows ascent and descent.
                        _ascent = br.ReadUInt16();
                        _descent = br.ReadUInt16();
                        // The line gap shrinks by however much ascent plus descent exceeds the em,
                        // and is floored at 0. Example: gap 67, ascent 1900, descent 500, em 2048
                        // gives -285, stored as 0; gap 90, ascent 800, descent 200, em 1000 stays
                        // 90.
                        _lineGap = (short)Math.Max(0, lineGap - _ascent - _descent + _unitsPerEm);

                        // x-height and cap height exist from version 2 and need a table longer
                        // than 86 bytes; skipping the 8 bytes of code page bits reaches them.
                        if (_version > 1 && st.Length > 86)
                        {
                            br.BaseStream.Position += 8;
                            _sxHeight = br.ReadInt16();
                            _sCapHeight = br.ReadInt16();
                        }
                        else
                        {
                            // Fallback estimates: cap height at 70% of the em and x-height at half
                            // of that. Example: em 2048 gives 1433 and 716.
                            _sCapHeight = (short)(0.7 * _unitsPerEm);
                            _sxHeight = (short)(_sCapHeight / 2);
                        }
                    }
                }
            }

            // Reset so a font without post reports upright and proportional.
            _italicAngle = 0;
            _isFixedPitch = false;

            using (Stream st = GetFontTableStream("post"))
            {
                if (st != null)
                {
                    using (BigEndianBinaryReader br = new BigEndianBinaryReader(st))
                    {
                        // italicAngle is a 16.16 fixed number at byte 4 of post.
                        br.BaseStream.Position = 4;
                        short angleint = br.ReadInt16();
                        int anglefraction = br.ReadUInt16();
                        // The signed integer part plus the fraction over 65536. Example: -13 and
                        // 32768 give -12.5 degrees.
                        _italicAngle = angleint + anglefraction / 65536.0f;
                        br.BaseStream.Position += 4;
                        // Skips the underline position and thickness; isFixedPitch is a 32-bit
                        // flag where any nonzero value means fixed pitch.
                        _isFixedPitch = br.ReadInt32() != 0;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// One decoded name record with the platform, encoding and language it came from, so
        /// ReadFontNames can pick the preferred record later.
        /// </summary>
        struct FontNameInfo
        {
            internal readonly int Platform;
            internal readonly int Encoding;
            internal readonly int Language;
            internal readonly string Name;

            internal FontNameInfo(int platform, int encoding, int language, string name)
            {
                Platform = platform;
                Encoding = encoding;
                Language = language;
                Name = name;
            }

            /// <summary>
            /// The default struct has a null name, so a List.Find that matches nothing returns a
            /// value that reports empty here.
            /// </summary>
            internal bool IsEmpty { get { return String.IsNullOrEmpty(Name); } }
        }

        /// <summary>
        /// Reads name IDs 1, 4 and 6 from the name table, decodes each record, then chooses one per
        /// ID by preference. Returns false and marks the instance invalid when the table is missing
        /// or no PostScript or family name can be chosen.
        /// </summary>
        bool ReadFontNames()
        {
            using (Stream st = GetFontTableStream("name"))
            {
                if (st == null)
                {
                    SetInvalid();
                    return false;
                }

                var psNames = new List<FontNameInfo>();
                var families = new List<FontNameInfo>();
                var baseFonts = new List<FontNameInfo>();

                using (BigEndianBinaryReader br = new BigEndianBinaryReader(st))
                {
                    // Skips the format word; the record count and string storage offset follow.
                    br.BaseStream.Position = 2;
                    int count = br.ReadUInt16();
                    int offsetStringPool = br.ReadUInt16();
                    
                    // Each record is six 16-bit fields: platform, encoding, language, name id,
                    // length and offset into string storage.
                    for (int i = 0; i < count; i++)
                    {
                        int pid = br.ReadUInt16();
                        int peid = br.ReadUInt16();
                        int language = br.ReadUInt16();
                        int taggedFontName = br.ReadUInt16();
                        int stringLen = br.ReadUInt16();
                        int stringOff = br.ReadUInt16();

                        // Only family (1), PostScript (4) and ID 6 names are kept; everything else
                        // is skipped without moving to its string.
                        if (taggedFontName != 1 && taggedFontName != 4 && taggedFontName != 6)
                        {
                            continue;
                        }

                        // The string is read out of line, so the position is saved and restored to
                        // keep walking the fixed-size records.
                        long save = br.BaseStream.Position;
                        br.BaseStream.Position = offsetStringPool + stringOff;

                        byte[] buf = br.ReadBytes(stringLen);
                        string name;
                        // Unicode platform, Windows and ISO encoding 1 records are UTF-16
                        // big-endian.
                        if ((pid == 0 || pid == 3) ||
                            (pid == 2 && peid == 1))
                        {
                            name = Encoding.BigEndianUnicode.GetString(buf, 0, buf.Length);
                        }
                        else
                        {
                            // Macintosh records are decoded with Encoding.GetEncoding(0), the
                            // process default code page.
                            if (pid == 1)
                            {
                                name = GetEncodingString(0, buf);
                            }
                            else
                            {
                                // Other platforms pass the language id as a code page number; if
                                // no encoding exists for it, the default code page is used
                                // instead.
                                try
                                {
                                    name = GetEncodingString(language, buf);
                                }
                                catch (Exception)
                                {
                                    name = GetEncodingString(0, buf);
                                }
                            }
                        }

                        // Strips padding spaces and NUL characters and keeps only the first line.
                        // Example: "Name\0\r\nMore" becomes "Name".
                        name = name.Trim(new char[] { ' ', '\0' }).Split(new char[]{'\n', '\r'})[0];
                        switch (taggedFontName)
                        {
                            case 1:
                                families.Add(new FontNameInfo(pid, peid, language, name));
                                break;
                            case 4:
                                psNames.Add(new FontNameInfo(pid, peid, language, name));
                                break;
                            case 6:
                                baseFonts.Add(new FontNameInfo(pid, peid, language, name));
                                break;
                        }

                        br.BaseStream.Position = save;
                    }
                }
                // Preference order for every name ID: Windows US English, then Macintosh Roman
                // English, then any Windows record. Within a tier, List.Find returns the first
                // match in table order.
                Predicate<FontNameInfo> enPredicate = fni => fni.Platform == 3 && ((fni.Encoding == 1 || fni.Encoding == 0) && fni.Language == 0x409);
                Predicate<FontNameInfo> macPredicate = fni => fni.Platform == 1 && fni.Encoding == 0 && fni.Language == 0x0;
                Predicate<FontNameInfo> anyPredicate = fni => fni.Platform == 3 && (fni.Encoding == 1 || fni.Encoding == 0);
                
                // The PostScript name becomes _fontFileName; with no acceptable record the font is
                // marked invalid.
                var psName = psNames.Find(enPredicate);
                if (psName.IsEmpty)
                    psName = psNames.Find(macPredicate);
                if (psName.IsEmpty)
                    psName = psNames.Find(anyPredicate);
                
                if (!psName.IsEmpty)
                    _fontFileName = psName.Name;
                else
                {
                    SetInvalid();
                    return false;
                }
                
                var family = families.Find(enPredicate);
                if (family.IsEmpty)
                    family = families.Find(macPredicate);
                if (family.IsEmpty)
                    family = families.Find(anyPredicate);

                // A family name is required in the same way as the PostScript name.
                if (!family.IsEmpty)
                    _fontFamilyName = family.Name;
                else
                {
                    SetInvalid();
                    return false;
                }
                

                var baseFont = baseFonts.Find(enPredicate);
                if (baseFont.IsEmpty)
                    baseFont = baseFonts.Find(macPredicate);
                if (baseFont.IsEmpty)
                    baseFont = baseFonts.Find(anyPredicate);

                // The ID 6 name is optional and leaves _baseFont2Name null when missing.
                if (!baseFont.IsEmpty)
                    _baseFont2Name = baseFont.Name;
            }

            return true;
        }

        /// <summary>
        /// Only checks that loca can be opened; its contents are not read here.
        /// </summary>
        bool CheckLoca()
        {
            using (Stream st = GetFontTableStream("loca"))
            {
                if (st == null)
                {
                    SetInvalid();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Only checks that glyf can be opened; a font without glyf makes the instance invalid.
        /// </summary>
        bool CheckGlyf()
        {
            using (Stream st = GetFontTableStream("glyf"))
            {
                if (st == null)
                {
                    SetInvalid();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Packs a table name into an int with the first character in the lowest byte. Example:
        /// "ab" gives 'b' * 256 + 'a' = 98 * 256 + 97 = 25185.
        /// </summary>
        protected static int GetTableCode(string tableName)
        {
            int code = 0;

            // Walking from the last character while shifting left puts each earlier character in a
            // lower byte.
            for (int i = tableName.Length - 1; i >= 0; i--)
            {
                code <<= 8;
                code += tableName[i];
            }

            return code;

        }

        /// <summary>
        /// Reads the font in a fixed order and stops at the first step that returns false, leaving
        /// later fields unset. ReadHeaders goes first because every later reader depends on its
        /// counts and units per em.
        /// </summary>
        protected virtual void Init()
        {
            if (!ReadHeaders())
            {
                return;
            }

            if (!ReadFontNames())
            {
                return;
            }

            // ReadCMap and ReadGSub return true even when their tables are missing, so only the
            // header, name, loca and glyf steps can stop Init.
            if (!ReadCMap())
            {
                return;
            }

            if (!ReadGSub())
            {
                return;
            }

            if (!CheckLoca())
            {
                return;
            }

            if (!CheckGlyf())
            {
                return;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns the bytes of one table as a stream positioned at 0; callers treat null as a
        /// missing table. Subclasses can override it to supply tables another way.
        /// </summary>
        public virtual Stream GetFontTableStream(string name)
        {
            return FontStream.Create(this, name);
        }

        /// <summary>
        /// Follows the same lookup order as GetMetrics, minus the format 12 map, reporting only
        /// whether a glyph mapping exists.
        /// </summary>
        public bool IsCharSupported(char ch)
        {
            // _cmap_3_1 is consulted unless the font is font-specific and already has a _cmap_1_0
            // map.
            if (!_isFontSpecific || _cmap_1_0 == null)
            {
                if (_cmap_3_1 != null && _cmap_3_1.ContainsKey(ch))
                {
                    return true;
                }
            }

            if (_cmap_1_0 != null)
            {
                if (_cmap_1_0.ContainsKey(ch))
                {
                    return true;
                }

                // In font-specific fonts a character up to 0xFF is also tried in the 0xF000 range.
                // Example: 'A' (0x41) is tried again as 0xF041.
                if (_isFontSpecific && ch <= 0xff)
                {
                    ushort code = (ushort)(ch | 0xf000);
                    if (_cmap_1_0.ContainsKey(code))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Compares PANOSE bytes with another font: -1 when either font is invalid, pitches differ,
        /// data is missing or lengths differ, or the family kind byte differs; otherwise the sum of
        /// absolute differences of bytes 1 onward.
        /// </summary>
        public int GetPanoseIndex(FontSubSet fss)
        {
            if (this.IsInvalid || fss.IsInvalid || this.IsFixedPitch != fss.IsFixedPitch)
            {
                return -1;
            }

            if (_panose == null || fss._panose == null ||
                _panose.Length == 0 || _panose.Length != fss._panose.Length)
            {
                return -1;
            }

            if (_panose[0] != fss._panose[0])
            {
                // Family Kinds
                return -1;
            }

            // Example: bytes 1..3 of 2, 11, 6 against 2, 8, 6 with the rest equal give a score of
            // 3.
            int index = 0;
            for (int i = 1; i < _panose.Length; i++)
            {
                index += Math.Abs(_panose[i] - fss._panose[i]);
            }
            return index;
        }

        /// <summary>
        /// Scales the glyph's advance to a 1000-unit em with integer division, truncating. Example:
        /// advance 1229 at 2048 units per em gives 1229000 / 2048 = 600.
        /// </summary>
        public int GetGlyphWidth(int glyphIndex)
        {
            if (_advanceWidths == null)
            {
                return 0;
            }
            return 1000 * GetAdvanceWidth(glyphIndex) / _unitsPerEm;
        }

        /// <summary>
        /// Raw advance in font units; 0 when hmtx wasn't loaded.
        /// </summary>
        internal ushort GetAdvanceWidth(int glyphIndex)
        {
            if (_advanceWidths == null)
            {
                return 0;
            }

            // Glyph ids past the last full hmtx pair share its advance. Example: 100 pairs mean
            // glyph 250 gets the advance of glyph 99.
            if (glyphIndex <= _lastHMetricsIndex)
            {
                return _advanceWidths[glyphIndex];
            }
            else
            {
                return _advanceWidths[_lastHMetricsIndex];
            }
        }

        /// <summary>
        /// Vertical counterpart of GetAdvanceWidth, using the vmtx arrays filled by
        /// ReadGlyphHeights.
        /// </summary>
        internal ushort GetAdvanceHeight(int glyphIndex)
        {
            if (glyphIndex <= _lastVMetricsIndex)
            {
                return _advanceHeights[glyphIndex];
            }
            else
            {
                return _advanceHeights[_lastVMetricsIndex];
            }
        }

        /// <summary>
        /// Looks up a surrogate pair only in the format 12 map; without that map, or when the code
        /// point is absent, GlyphMetrics.Empty is returned.
        /// </summary>
        public GlyphMetrics GetMetrics(char highSurrogate, char lowSurrogate)
        {
            if (_cmap_ext != null)
            {
                ushort glyphIndex;
                // Combines the pair into one code point. Example: 0xD83D and 0xDE00 give 0x1F600.
                int charCode = CodeRange.ToUtf32(highSurrogate, lowSurrogate);
                if (_cmap_ext.TryGetValue(charCode, out glyphIndex))
                {
                    return new GlyphMetrics()
                    {
                        CharCode = charCode,
                        Index = (char)glyphIndex,
                        Width = GetGlyphWidth(glyphIndex)
                    };
                }
            }
            return GlyphMetrics.Empty;
        }

        /// <summary>
        /// Resolves one UTF-16 unit to a glyph and its width. The format 12 map goes first, then
        /// _cmap_3_1 (unless the font is font-specific with a _cmap_1_0 map), then _cmap_1_0 with a
        /// font-specific fallback. When vertical is true the glyph index is replaced through
        /// _verticalMap; the width stays the horizontal advance.
        /// </summary>
        public GlyphMetrics GetMetrics(char ch, bool vertical)
        {
            ushort glyphIndex;
            GlyphMetrics metrics = GlyphMetrics.Empty;

            // The format 12 map takes int keys, so the char converts to its code point implicitly.
            if (_cmap_ext != null)
            {
                if (_cmap_ext.TryGetValue(ch, out glyphIndex))
                {
                    metrics = new GlyphMetrics()
                        {
                            Char = ch,
                            Index = (char)glyphIndex,
                            Width = GetGlyphWidth(glyphIndex)
                        };
                }
            }

            if (metrics.IsEmpty)
            {
                // Skipped for font-specific fonts that have a _cmap_1_0 map, so their 0xF0xx codes
                // take precedence over the platform 1 map.
                if (!_isFontSpecific || _cmap_1_0 == null)
                {
                    if (_cmap_3_1 != null && _cmap_3_1.TryGetValue(ch, out glyphIndex))
                    {
                        metrics = new GlyphMetrics()
                            {
                                Char = ch,
                                Index = (char)glyphIndex,
                                Width = GetGlyphWidth(glyphIndex)
                            };
                    }
                }
            }

            // Tried only when nothing matched yet.
            if (metrics.IsEmpty && _cmap_1_0 != null)
            {
                if (_cmap_1_0.TryGetValue(ch, out glyphIndex))
                {
                    metrics = new GlyphMetrics()
                        {
                            Char = ch,
                            Index = (char)glyphIndex,
                            Width = GetGlyphWidth(glyphIndex)
                        };
                }
                else if (_isFontSpecific)
                {
                    // Font-specific fallback in both directions: a code up to 0xFF is tried as
                    // 0xF000 | code, anything higher keeps only its low 12 bits. Example: 'A'
                    // becomes 0xF041, and 0xF041 becomes 0x041.
                    ushort code = ch <= 0xff ? (ushort)(ch | 0xf000) : (ushort)(ch & 0x0fff);
                    if (_cmap_1_0.TryGetValue(code, out glyphIndex))
                    {
                        metrics = new GlyphMetrics()
                            {
                                Char = ch,
                                Index = (char)glyphIndex,
                                Width = GetGlyphWidth(glyphIndex)
                            };
                    }
                }
            }

            // Vertical substitution applies only to a found glyph that has an entry in
            // _verticalMap; other glyphs keep their horizontal index.
            ushort verticalGlyphIndex;
            if (vertical &&
                !metrics.IsEmpty &&
                _verticalMap != null &&
                _verticalMap.TryGetValue((ushort)metrics.Index, out verticalGlyphIndex))
            {
                metrics.Index = (char)verticalGlyphIndex;
            }

            return metrics;
        }

        /// <summary>
        /// Counts characters that are whitespace or have a glyph mapping; used as the coverage
        /// measure when comparing fonts.
        /// </summary>
        public int GetCountMetrics(string text)
        {
            int count = 0;
            for (int i = 0; i < text.Length; i++)
            {
                // The string overload of IsWhiteSpace checks the character at index i.
                if (Char.IsWhiteSpace(text, i) ||
                    this.IsCharSupported(text[i]))
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// True when every non-control character has a mapping; an empty string returns true.
        /// </summary>
        public bool IsSupportAllSymbols(string text)
        {
            for (int i = 0; i < text.Length; i++)
            {
                // Control characters such as line breaks and tabs are never required to map.
                if (!Char.IsControl(text[i]) && !this.IsCharSupported(text[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Finds a character that maps to the glyph by a linear scan of the chosen map; returns 0
        /// when no key maps to it. When the font forbids subsetting, the glyph index itself is
        /// returned as the character.
        /// </summary>
        public char GetCharForGlyph(int glyphIndex)
        {
            // CanEmbed is always true, so the branch depends only on CanSubset.
            if (this.CanEmbed && this.CanSubset)
            {
                Dictionary<ushort, ushort> o = null;
                if (!this.IsFontSpecific || _cmap_1_0 == null)
                {
                    if (_cmap_3_1 != null)
                    {
                        o = _cmap_3_1;
                    }
                }
                
                if (o == null && _cmap_1_0 != null)
                {
                    o = _cmap_1_0;
                }

                // Dictionary key order decides which character wins when several map to the same
                // glyph.
                if (o != null)
                {
                    foreach (ushort key in o.Keys)
                    {
                        if (o[key] == glyphIndex)
                        {
                            return (char)key;
                        }
                    }
                    return (char)0;
                }
            }

            return (char)glyphIndex;
        }

        #endregion

        #region MeasureString
        /// <summary>
        /// Convenience overload for callers that don't need per-character widths.
        /// </summary>
        public int MeasureText(string text, bool vertical,
                               out int width, out int height, int defaultWidth = 1000)
        {
            int[] widths;
            return MeasureText(text, vertical, out width, out height, out widths, defaultWidth);
        }

        /// <summary>
        /// Walks the text once, adding widths in 1000-unit em per line, returning the widest line
        /// in width and the total height across lines. The returned count rises by one for each
        /// line break, tab, space and character with found metrics; characters that fall back to
        /// defaultWidth don't add to it.
        /// </summary>
        public int MeasureText(string text, bool vertical,
                               out int width, out int height, out int[] charWidths, int defaultWidth = 1000)
        {
            // charWidths has one slot per UTF-16 unit; line breaks and the low half of a surrogate
            // pair keep 0.
            int lineCount = 0;
            int lineLength = 0;
            charWidths = new int[text.Length];
            int maxLineWidth = 0;
            width = 0;

            int heightBase;
            int delta = 0;

            // With no external leading but internal leading above the x-height, lines advance by
            // Height minus internal leading, and each extra line adds a fifth of that as spacing.
            // Example: Height 1200, internal 200, x-height 150 give a base of 1000 and a delta of
            // 200, so two lines measure 2200.
            if (ExternalLeading == 0 && InternalLeading > XHeight)
            {
                heightBase = Height - InternalLeading;
                delta = heightBase / 5;
            }
            else
            {
                // Otherwise each line advances by the font height plus the line gap, with no extra
                // spacing.
                heightBase = ExternalLeading + Height;
            }
            height = heightBase;

            // The space width also drives tabs; a font without a space glyph uses half of
            // defaultWidth.
            GlyphMetrics gm = GetMetrics(' ', vertical);
            int spaceWidth = gm.IsEmpty ? defaultWidth / 2 : gm.Width;

            for (int i = 0; i < text.Length; i++)
            {
                int ch = text[i];
                switch (ch)
                {
                    // A break closes the line: the running width is folded into maxLineWidth and a
                    // new line starts at width 0.
                    case '\n':
                    case '\r':
                        height += delta + heightBase;
                        maxLineWidth = Math.Max(width, maxLineWidth);
                        width = 0;
                        charWidths[i] = width;
                        // A CR followed by LF counts as a single break; the LF is skipped.
                        if (ch == '\r')
                        {
                            if (i + 1 < text.Length && text[i + 1] == '\n')
                            {
                                i++;
                            }
                        }
                        lineLength = 0;
                        lineCount++;
                        break;
                    // A tab advances to the next multiple of 8 columns measured in characters.
                    // Example: after 3 characters it spans 5 spaces.
                    case '\t':
                        int count = 8 - lineLength % 8;
                        width += charWidths[i] = count * spaceWidth;
                        lineLength += count;
                        lineCount++;
                        break;
                    // Regular and non-breaking spaces (U+00A0) both use the space width.
                    case ' ':
                    case (char)160: // for nonbreaking spaces
                        width += charWidths[i] = spaceWidth;
                        lineLength += 1;
                        lineCount++;
                        break;
                    default:
                        // A surrogate pair is measured as one character through the format 12 map,
                        // and its width is stored at the high surrogate's index.
                        if (CodeRange.IsSurrogatePair(text, i))
                        {
                            gm = GetMetrics((char)ch, text[i + 1]);
                            i++;
                        }
                        else
                        {
                            gm = GetMetrics((char)ch, vertical);
                        }
                        // Characters without a glyph are charged defaultWidth.
                        int glyphWidth = defaultWidth;
                        if (!gm.IsEmpty)
                        {
                            glyphWidth = gm.Width;
                            lineCount++;
                        }

                        width += charWidths[i] = glyphWidth;
                        lineLength += 1;
                        break;
                }
            }
            // The final line, which has no break after it, is compared with the widest earlier
            // line.
            width = Math.Max(width, maxLineWidth);

            return lineCount;
        }

        #region Fonts Matching

        /// <summary>
        /// Scores how far fss is from this font for the given text: PANOSE difference, plus fss's
        /// family class when the text is right to left, plus a penalty for characters fss can't
        /// show. Returns -1 and count 0 for invalid fonts, empty text or differing pitch.
        /// </summary>
        public void GetFontDifference(string text, FontSubSet fss, out int panoseIndex, out int supportedGlyphCount)
        {
            if (this.IsInvalid || fss.IsInvalid ||
                string.IsNullOrEmpty(text) ||
                this.IsFixedPitch != fss.IsFixedPitch)
            {
                panoseIndex = -1;
                supportedGlyphCount = 0;
                return;
            }

            // A candidate that supports none of the characters gets -1, with the zero count kept.
            supportedGlyphCount = fss.GetCountMetrics(text);
            if (supportedGlyphCount <= 0)
            {
                panoseIndex = -1;
                return;
            }

            // The first PANOSE byte is weighted by 256 in GetDiffPanoseIndex, so differing family
            // kinds dominate the score.
            panoseIndex = GetDiffPanoseIndex(fss);
            // Right-to-left text adds the candidate's family class to the score.
            if (FontShaping.IsRightToLeft(text))
            {
                panoseIndex += fss._familyClass;
            }
            // Unsupported characters add up to 16384 in proportion. Example: 10 characters with 8
            // supported add 2 * 16384 / 10 = 3276.
            panoseIndex += (text.Length - supportedGlyphCount) * 16384 / text.Length;
        }

        /// <summary>
        /// Returns the candidate with the lowest score, computed as in GetFontDifference; null when
        /// this font is invalid, the text is empty or no candidate supports any character.
        /// </summary>
        public FontSubSet GetAlternativeFont(string text, IEnumerable<FontSubSet> substitutions)
        {
            if (this.IsInvalid)
            {
                return null;
            }

            if (String.IsNullOrEmpty(text))
            {
                return null;
            }

            // Direction is checked once for the whole text, not per candidate.
            bool rtl = FontShaping.IsRightToLeft(text);

            int maxIndex = int.MaxValue;
            FontSubSet fss = null;
            foreach (FontSubSet value in substitutions)
            {
                int supportedGlyphCount = value.GetCountMetrics(text);
                if (supportedGlyphCount > 0)
                {
                    // The first candidate with any coverage is accepted whatever its pitch; after
                    // that only candidates with this font's pitch are scored.
                    if (fss == null || this.IsFixedPitch == value.IsFixedPitch)
                    {
                        int panoseIndex = GetDiffPanoseIndex(value);
                        if (rtl)
                        {
                            panoseIndex += value._familyClass;
                        }
                        // The same missing-character penalty as GetFontDifference, e.g. 2
                        // unsupported of 10 adds 3276.
                        panoseIndex += (text.Length - supportedGlyphCount) * 16384 / text.Length;

                        if (panoseIndex < maxIndex)
                        {
                            maxIndex = panoseIndex;
                            fss = value;
                            // A score of 0 can't be beaten, so the scan stops early.
                            if (maxIndex == 0)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return fss;
        }

        /// <summary>
        /// Sums PANOSE byte differences, weighting the first byte by 256; returns 0 when either
        /// array is missing or the other font's array is longer. Example: first bytes 2 and 3 plus
        /// one later byte differing by 4 give 256 + 4 = 260.
        /// </summary>
        public int GetDiffPanoseIndex(FontSubSet fss)
        {
            int diffIndex = 0;
            // Iterates over this font's length, so it needs the other array to be at least as
            // long; PANOSE data is always 10 bytes when read.
            if (_panose != null && fss._panose != null && _panose.Length >= fss._panose.Length)
            {
                for (int i = 0; i < _panose.Length; i++)
                {
                    if (i == 0)
                    {
                        diffIndex += Math.Abs(_panose[i] - fss._panose[i]) * 256;
                    }
                    else
                    {
                        diffIndex += Math.Abs(_panose[i] - fss._panose[i]);
                    }
                }
            }
            return diffIndex;
        }


        #endregion

        #endregion

        #region Static Methods

        /// <summary>
        /// Keys the cache by the font's name and its bold and italic flags; size and other style
        /// bits don't distinguish entries.
        /// </summary>
        public static FontSubSet GetFontSubSet(Font font)
        {
            return GetFontSubSet(new FontKey(font.Name, font.Bold, font.Italic));
        }

        public static FontSubSet GetFontSubSet(string fontName, bool bold, bool italic)
        {
            return GetFontSubSet(new FontKey(fontName, bold, italic));
        }

        /// <summary>
        /// Returns the cached instance for the key, or builds one and caches it; repeated calls
        /// with equal keys share one instance.
        /// </summary>
        public static FontSubSet GetFontSubSet(FontKey fk)
        {
            // The font is parsed while the lock is held, so concurrent first requests for the same
            // key build it only once.
            lock (typeof(FontSubSet))
            {
                if (s_FontCache == null)
                {
                    s_FontCache = new Dictionary<FontKey, FontSubSet>();
                }

                FontSubSet fss;
                if (s_FontCache.TryGetValue(fk, out fss))
                {
                    return fss;
                }

                // An instance that came out invalid is still cached, so later calls return the
                // same invalid instance.
                fss = new FontSubSet(fk);
                s_FontCache.Add(fk, fss);
                return fss;
            }
        }

        /// <summary>
        /// Registers under the instance's own FontKey.
        /// </summary>
        public static void SetFontSubSet(FontSubSet fss)
        {
            SetFontSubSet(fss._fontKey, fss);
        }

        /// <summary>
        /// The first instance registered for a key stays; later calls with the same key are
        /// ignored.
        /// </summary>
        public static void SetFontSubSet(FontKey fk, FontSubSet fss)
        {
            lock (typeof(FontSubSet))
            {
                if (s_FontCache == null)
                {
                    s_FontCache = new Dictionary<FontKey, FontSubSet>();
                }

                if (!s_FontCache.ContainsKey(fk))
                {
                    s_FontCache.Add(fk, fss);
                }
            }
        }

        /// <summary>
        /// Picks one of 14 slots from name keywords and flags: 0-3 fixed pitch, 4-7 the sans
        /// default, 8-11 serif, 12 symbol, 13 names containing "ding". Within a group the offset
        /// encodes style. Example: "Times New Roman" bold italic, not sans-serif, gives 8 + 3 = 11.
        /// </summary>
        public static int GetBuiltInIndex(string fontName, bool bold, bool italic, bool sansSerif, bool fixedPitch, bool symbol)
        {
            string name = fontName.ToLower();
            // Symbol is checked first, so a symbol font that is also fixed pitch still gets 12.
            if (name.Contains("symbol") || symbol)
            {
                return 12;
            }

            if (name.Contains("ding"))
            {
                return 13;
            }

            // Fixed pitch names or the flag win over serif detection.
            if (name.Contains("courier") || name.Contains("lucida") ||
                name.Contains("system") || name.Contains("fixed") || fixedPitch)
            {
                return GetOffset(bold, italic);
            }

            // Serif names count only when the caller hasn't marked the font sans-serif; everything
            // else falls through to the 4-7 group.
            if (!sansSerif)
            {
                if (name.Contains("times") || name.Contains("roman") ||
                    name.Contains("cambria") || name.Contains("georgia"))
                {
                    return 8 + GetOffset(bold, italic);
                }
            }

            return 4 + GetOffset(bold, italic);
        }

        /// <summary>
        /// Style offset inside a group of four: 0 regular, 1 bold, 2 italic, 3 bold italic.
        /// </summary>
        static int GetOffset(bool bold, bool italic)
        {
            if (bold && italic)
            {
                return 3;
            }
            if (bold)
            {
                return 1;
            }
            if (italic)
            {
                return 2;
            }
            return 0;
        }

        /// <summary>
        /// Both use the process default encoding, so the bytes depend on the machine's
        /// configuration.
        /// </summary>
        public static byte[] GetDefaultBytes(string text)
        {
            return Encoding.Default.GetBytes(text);
        }

        public static string GetDefaultString(byte[] buffer)
        {
            return Encoding.Default.GetString(buffer);
        }

        /// <summary>
        /// Treats the number as a code page; GetEncoding throws for numbers with no encoding, which
        /// ReadFontNames catches for non-Macintosh records.
        /// </summary>
        internal static string GetEncodingString(int langId, byte[] buffer)
        {
            return Encoding.GetEncoding(langId).GetString(buffer);
        }
        #endregion

        #region Properties

        public string FontName
        {
            get { return _fontKey.Name; }
        }

        public FontStyle FontStyle
        {
            get { return _fontKey.Style; }
        }

        public bool FontBold
        {
            get { return _fontKey.Bold; }
        }

        public bool FontItalic
        {
            get { return _fontKey.Italic; }
        }

        public string FontFileName
        {
            get { return _fontFileName; }
        }

        public string FontFamilyName
        {
            get { return _fontFamilyName; }
        }

        public string BaseFont2Name
        {
            get { return _baseFont2Name; }
        }

        public int FamilyClass
        {
            get { return _familyClass; }
        }

        /// <summary>
        /// Replacing the key doesn't move the instance in the static cache; it changes what the
        /// name and style properties and SetFontSubSet(FontSubSet) use.
        /// </summary>
        public FontKey FontKey
        {
            get { return _fontKey; }
            set { _fontKey = value; }
        }

        /// <summary>
        /// Bold and italic as recorded in head, as opposed to FontBold and FontItalic which come
        /// from the key used to request the font.
        /// </summary>
        public bool CoreFontBold
        {
            get { return (_style & 1) != 0; }
        }

        public bool CoreFontItalic
        {
            get { return (_style & 2) != 0; }
        }

        /// <summary>
        /// Always true; GetCharForGlyph's condition then depends only on CanSubset.
        /// </summary>
        public bool CanEmbed
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// fsType bit 2 (value 4) is the restricted license flag.
        /// </summary>
        public bool MustRestrict
        {
            get
            {
                return (_fsType & 4) != 0;
            }
        }

        /// <summary>
        /// True when any of fsType bits 2, 3, 8 or 9 (values 4, 8, 256, 512) is set. Example:
        /// fsType 8 makes this true while MustRestrict stays false.
        /// </summary>
        public bool MustObfuscate
        {
            get
            {
                return (_fsType & (4 + 8 + 256 + 512)) != 0;
            }
        }

        /// <summary>
        /// fsType bit 8 (value 256) forbids subsetting; a font without OS/2 has fsType 0 and may be
        /// subset.
        /// </summary>
        public bool CanSubset
        {
            get
            {
                return (_fsType & 256) == 0;
            }
        }

        /// <summary>
        /// Invalid means neither main character map was loaded, whether from SetInvalid or from a
        /// cmap without usable subtables; the format 12 map alone doesn't count.
        /// </summary>
        public bool IsInvalid
        {
            get
            {
                return _cmap_1_0 == null && _cmap_3_1 == null;
            }
        }

        public bool IsFixedPitch
        {
            get
            {
                return _isFixedPitch;
            }
        }

        /// <summary>
        /// True when the second PANOSE byte is 11; false when PANOSE data is missing.
        /// </summary>
        public bool IsSansSerif
        {
            get
            {
                return _panose != null && _panose.Length != 0 && _panose[1] == 11;
            }
        }

        public bool IsFontSpecific
        {
            get
            {
                return _isFontSpecific;
            }
        }

        public bool LocaShortTable { get { return _locaShortTable; } }

        /// <summary>
        /// Number of full hmtx entries, not the glyph count.
        /// </summary>
        public int NumberOfMetrics
        {
            get { return _numberOfHMetrics; }
        }

        public byte[] Panose
        {
            get { return _panose; }
        }

        public float ItalicAngle
        {
            get { return _italicAngle; }
        }

        /// <summary>
        /// True only when a format 12 map was read and holds at least one entry.
        /// </summary>
        public bool IsExtended
        {
            get { return _cmap_ext != null && _cmap_ext.Count > 0; }
        }

        public int FirstChar { get { return _firstCharIndex; } }
        public int LastChar { get { return _lastCharIndex; } }

        /// <summary>
        /// Font-unit values are scaled to a 1000-unit em and rounded to the nearest integer.
        /// Example: ascent 1854 at 2048 units per em gives 905.27, rounded to 905.
        /// </summary>
        public int Ascent
        {
            get { return (int)Math.Round(_ascent * 1000.0 / _unitsPerEm); }
        }
        public int Descent
        {
            get { return (int)Math.Round(_descent * 1000.0 / _unitsPerEm); }
        }
        public int Height { get { return Ascent + Descent; } }
        /// <summary>
        /// The line gap after the OS/2 adjustment in ReadHeaders, scaled to 1000 units.
        /// </summary>
        public int ExternalLeading { get { return (int)Math.Round(_lineGap * 1000.0 / _unitsPerEm); } }
        /// <summary>
        /// How far ascent plus descent exceeds the em. Example: ascent 1900, descent 500, em 2048
        /// give 352 / 2048 * 1000, about 172.
        /// </summary>
        public int InternalLeading { get { return (int)Math.Round((_ascent + _descent - _unitsPerEm) * 1000.0 / _unitsPerEm); } }
        /// <summary>
        /// Average character width from OS/2, 0 when that table is missing.
        /// </summary>
        public int AveCharWidth { get { return (int)Math.Round(_avgCharWidth * 1000.0 / _unitsPerEm); } }
        /// <summary>
        /// Cap height and x-height use the OS/2 values or the 70% and 35% estimates from
        /// ReadHeaders.
        /// </summary>
        public int CapHeight { get { return (int)Math.Round(_sCapHeight * 1000.0 / _unitsPerEm); } }
        public int XHeight { get { return (int)Math.Round(_sxHeight * 1000.0 / _unitsPerEm); } }
        public int LeftBBox { get { return (int)Math.Round(_xLeftBBox * 1000.0 / _unitsPerEm); } }
        public int TopBBox { get { return (int)Math.Round(_yBottomBBox * 1000.0 / _unitsPerEm); } }
        public int RightBBox { get { return (int)Math.Round(_xRightBBox * 1000.0 / _unitsPerEm); } }
        public int BottomBBox { get { return (int)Math.Round(_yTopBBox * 1000.0 / _unitsPerEm); } }
        #endregion


        /// <summary>
        /// One kern subtable with its pairs as sorted 32-bit keys (left glyph in the high 16 bits,
        /// right in the low) and a value per pair.
        /// </summary>
        public class KernSubtable
        {
            /// <summary>
            /// Coverage word of the subtable: low bits are the flags below, the high byte is the
            /// format.
            /// </summary>
            ushort _coverage;

            internal KernSubtable()
            {
            }

            /// <summary>
            /// KerningPairs and KerningValues are parallel arrays of PairCount entries.
            /// </summary>
            public int PairCount { get; private set; }
            public uint[] KerningPairs { get; private set; }
            public short[] KerningValues { get; private set; }

            /// <summary>
            /// Coverage flag bits 0 to 3 map to these four properties in order.
            /// </summary>
            public bool HorizontalData { get { return (_coverage & 1) != 0; } }
            public bool MinimumValues { get { return (_coverage & 2) != 0; } }
            public bool CrossStream { get { return (_coverage & 4) != 0; } }
            public bool ReplaceAccumulatedValue { get { return (_coverage & 8) != 0; } }

            /// <summary>
            /// Binary search for the pair's key; returns its index into KerningValues or -1.
            /// KerningPairs must be ascending, which format 0 tables store and ReadFormat2 builds
            /// left glyph first.
            /// </summary>
            public int IndexOfPair(ushort firstGlyph, ushort secondGlyph)
            {
                uint[] keys = KerningPairs;

                // Example: glyphs 5 and 7 give key 0x00050007.
                uint key = ((uint)firstGlyph << 16) | secondGlyph;

                int left = 0;
                int right = PairCount - 1;

                // Halves the search range until the key is found or the range is empty.
                while (left <= right)
                {
                    int mid = (left + right) >> 1;
                    uint groupMid = keys[mid];
                    if (key < groupMid)
                    {
                        right = mid - 1;
                    }
                    else if (groupMid < key)
                    {
                        left = mid + 1;
                    }
                    else
                    {
                        return mid;
                    }
                }

                return -1;
            }

            /// <summary>
            /// Reads one subtable at offset, restoring the reader position so the caller can
            /// continue where it was.
            /// </summary>
            internal static KernSubtable Read(long offset, BinaryReader br)
            {
                long save = br.BaseStream.Position;
                // Skips the subtable's version and length to reach the coverage word.
                br.BaseStream.Position = offset + 4;
                try
                {
                    ushort coverage = br.ReadUInt16();
                    KernSubtable subtable = new KernSubtable();
                    subtable._coverage = coverage;

                    // The high byte of coverage picks the format; only 0 and 2 are parsed, others
                    // return a subtable with no pairs.
                    switch (coverage >> 8)
                    {
                        case 0:
                            subtable.ReadFormat0(br);
                            break;
                        case 2:
                            subtable.ReadFormat2(br);
                            break;
                    }

                    return subtable;
                }
                finally
                {
                    br.BaseStream.Position = save;
                }
            }

            /// <summary>
            /// Format 0 stores the pairs directly as a 32-bit key and a signed 16-bit value each.
            /// </summary>
            void ReadFormat0(BinaryReader br)
            {
                int nPairs = br.ReadUInt16();
                // The three binary search helper fields aren't needed, since IndexOfPair runs its
                // own search.
                br.BaseStream.Position += 6;  // skip searchRange, entrySelector, rangeShift
                PairCount = nPairs;
                KerningPairs = new uint[nPairs];
                KerningValues = new short[nPairs];

                for (int i = 0; i < nPairs; i++)
                {
                    KerningPairs[i] = br.ReadUInt32();
                    KerningValues[i] = br.ReadInt16();
                }
            }

            /// <summary>
            /// Format 2 builds a pair for every combination of left and right glyphs that have
            /// nonzero class offsets, reading each value from the class array.
            /// </summary>
            void ReadFormat2(BinaryReader br)
            {
                ushort leftOffsetTable = br.ReadUInt16();
                ushort rightOffsetTable = br.ReadUInt16();
                ushort arrayOffset = br.ReadUInt16();

                br.BaseStream.Position = leftOffsetTable;
                int leftFirstGlyph = br.ReadUInt16();
                int leftNGlyphs = br.ReadUInt16();
                ushort[] leftOffsets = new ushort[leftNGlyphs];
                int nLeftGlyphs = 0;
                for (int i = 0; i < leftNGlyphs; i++)
                {
                    ushort v = br.ReadUInt16();
                    if (v == 0)
                        continue;

                    leftOffsets[i] = v;
                    nLeftGlyphs++;
                }

                br.BaseStream.Position = rightOffsetTable;
                int rightFirstGlyph = br.ReadUInt16();
                int rightNGlyphs = br.ReadUInt16();
                ushort[] rightOffsets = new ushort[rightNGlyphs];
                int nRightGlyphs = 0;
                for (int i = 0; i < rightNGlyphs; i++)
                {
                    ushort v = br.ReadUInt16();
                    if (v == 0)
                        continue;

                    rightOffsets[i] = v;
                    nRightGlyphs++;
                }

                // Only glyphs with nonzero offsets produce pairs. Example: 3 left glyphs with 2
                // nonzero and 4 right glyphs with 3 nonzero give 6 pairs.
                PairCount = nLeftGlyphs * nRightGlyphs;
                KerningPairs = new uint[PairCount];
                KerningValues = new short[PairCount];

                int index = 0;
                for (int i = 0; i < leftNGlyphs; i++)
                {
                    int leftOffset = leftOffsets[i];
                    if (leftOffset == 0)
                        continue;

                    // The left glyph id goes into the high 16 bits of every key built in the inner
                    // loop.
                    uint left = (uint)((leftFirstGlyph + i) << 16);
                    for (int j = 0; j < rightNGlyphs; j++)
                    {
                        int rightOffset = rightOffsets[j];
                        if (rightOffset == 0)
                            continue;

                        br.BaseStream.Position = arrayOffset + leftOffset + rightOffset;

                        // Keys are produced left glyph first, then right glyph, so the array comes
                        // out ascending for IndexOfPair.
                        KerningPairs[index] = (uint)(rightFirstGlyph + j) | left;
                        KerningValues[index] = br.ReadInt16();
                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// One language system from a GSUB script table: its required feature index and the indexes
        /// of its features.
        /// </summary>
        internal class LangSysTable
        {
            /// <summary>
            /// Lookup from a raw 32-bit tag to LangSysTag and the reverse array, both built once by
            /// the static constructor.
            /// </summary>
            static Dictionary<uint, LangSysTag> _tagsToLangSys;
            static uint[] _tags;

            internal LangSysTable()
            {
            }

            /// <summary>
            /// Reads one LangSys record at offset with the tag already resolved by the caller,
            /// restoring the reader position.
            /// </summary>
            internal static LangSysTable Read(long offset, BinaryReader br, LangSysTag tag)
            {
                long save = br.BaseStream.Position;
                br.BaseStream.Position = offset;
                try
                {
                    // Skips the lookup order word.
                    br.ReadUInt16();
                    var value = br.ReadUInt16();
                    // 0xFFFF means no required feature, stored as -1.
                    int reqFeatureIndex = value == 0xffff ? -1 : value;
                    int featureCount = br.ReadUInt16();
                    ushort[] indices = new ushort[featureCount];
                    // Counts above 0xFFF leave the index array allocated but all zero instead of
                    // reading that many entries.
                    if (featureCount <= 0xfff)
                    {
                        for (int i = 0; i < featureCount; i++)
                        {
                            indices[i] = br.ReadUInt16();
                        }
                    }

                    LangSysTable ls = new LangSysTable();
                    ls.ReqFeatureIndex = reqFeatureIndex;
                    ls.FeatureIndices = indices;
                    ls.Tag = tag;
                    return ls;
                }
                finally
                {
                    br.BaseStream.Position = save;
                }
            }

            /// <summary>
            /// Position i of the tag array pairs with LangSysTag value i + 1, so the array and the
            /// enum must stay in the same order; Default (0) has no entry.
            /// </summary>
            static LangSysTable()
            {
                _tags = new uint[]
                {
                    1094861088u, 1094863648u, 1094928416u, 1094930976u, 1094998304u, 1095125792u, 1095127584u, 1095194400u,
                    1095323424u, 1095450912u, 1095521056u, 1095521312u, 1095583776u, 1095649056u, 1095782472u, 1095909664u,
                    1095911200u, 1095911712u, 1095912224u, 1095978272u, 1095980064u, 1096042528u, 1096176160u, 1096237344u,
                    1096371488u, 1096434208u, 1096434976u, 1111573536u, 1111573552u, 1111574304u, 1111575584u, 1111576096u,
                    1111577120u, 1111577888u, 1111638816u, 1111642656u, 1111705632u, 1111708192u, 1111775520u, 1111837728u,
                    1111837984u, 1111838240u, 1111966496u, 1111970080u, 1111970336u, 1112033568u, 1112035104u, 1112099616u,
                    1112099872u, 1112101664u, 1112164896u, 1112229408u, 1112295712u, 1112296224u, 1112296992u, 1112298528u,
                    1112359456u, 1112362016u, 1112494880u, 1112561952u, 1112687904u, 1112688672u, 1112688928u, 1112689952u,
                    1112692768u, 1112754208u, 1112754976u, 1112820000u, 1112822560u, 1112885024u, 1113151008u, 1128352544u,
                    1128354848u, 1128418080u, 1128612384u, 1128809760u, 1128810272u, 1128810528u, 1128810784u, 1128811296u,
                    1128811312u, 1128812320u, 1128812576u, 1128813088u, 1128808736u, 1128813856u, 1128814880u, 1128744736u,
                    1128939808u, 1128942880u, 1129140768u, 1129271328u, 1129271840u, 1129272096u, 1129336864u, 1129465120u,
                    1129468448u, 1129468960u, 1129529888u, 1129532448u, 1129535776u, 1129596704u, 1129663264u, 1145130528u,
                    1145131552u, 1145133088u, 1145262624u, 1145394464u, 1145524000u, 1145524768u, 1145587488u, 1145591328u,
                    1145655584u, 1145656864u, 1145721376u, 1145721392u, 1145980704u, 1145981472u, 1145981728u, 1146243360u,
                    1146440224u, 1146441248u, 1146768928u, 1161972000u, 1162039840u, 1162104608u, 1162234144u, 1162628128u,
                    1162693408u, 1162757920u, 1163024928u, 1163087904u, 1163089184u, 1163151648u, 1163219232u, 1163283232u,
                    1163284000u, 1163347232u, 1178684960u, 1178684976u, 1178685984u, 1178686496u, 1179209248u, 1179273504u,
                    1179403552u, 1179471904u, 1179534624u, 1179602464u, 1179603744u, 1179795744u, 1179796256u, 1179797792u,
                    1179798560u, 1179799584u, 1179926816u, 1179995168u, 1179997728u, 1195459616u, 1195459872u, 1195460384u,
                    1195461664u, 1195463200u, 1195464480u, 1195727392u, 1195984928u, 1195985952u, 1195985968u, 1196118048u,
                    1196182304u, 1196251680u, 1196314144u, 1196377888u, 1196379680u, 1196576288u, 1196576544u, 1196769568u,
                    1196770080u, 1196770848u, 1196771872u, 1196775968u, 1212238112u, 1212238880u, 1212240416u, 1212241184u,
                    1212241696u, 1212242208u, 1212242464u, 1212304928u, 1212502560u, 1212763168u, 1212763680u, 1213022496u,
                    1213025824u, 1213026080u, 1213088800u, 1213145120u, 1213352224u, 1213355552u, 1213550112u, 1213809952u,
                    1213809968u, 1229078816u, 1229079072u, 1229082400u, 1229606688u, 1229213472u, 1229735200u, 1229737760u,
                    1229865248u, 1229866016u, 1229866784u, 1229870368u, 1229998880u, 1230000200u, 1230129440u, 1230132256u,
                    1230195744u, 1230196000u, 1230258464u, 1230459424u, 1245793568u, 1245793824u, 1245795872u, 1245859616u,
                    1245926432u, 1246316832u, 1247101984u, 1247104032u, 1262567968u, 1262567984u, 1262568224u, 1262570528u,
                    1262571040u, 1262572064u, 1262572576u, 1262574112u, 1262765344u, 1262829856u, 1262830112u, 1262832416u,
                    1262961952u, 1263026464u, 1263029024u, 1263029536u, 1263031072u, 1263031328u, 1263031840u, 1263032096u,
                    1263094560u, 1263096352u, 1263096608u, 1263097120u, 1263158304u, 1263161376u, 1263226400u, 1263291680u,
                    1263354400u, 1263357472u, 1263357728u, 1263358752u, 1263360544u, 1263424032u, 1263485984u, 1263487008u,
                    1263487776u, 1263488544u, 1263488288u, 1263488560u, 1263489056u, 1263489568u, 1263489824u, 1263491616u,
                    1263553568u, 1263683872u, 1263684384u, 1263684640u, 1263684896u, 1263685152u, 1263686688u, 1263749152u,
                    1263749168u, 1263749408u, 1263750432u, 1263752992u, 1263878432u, 1263880480u, 1263881248u, 1263881504u,
                    1263882784u, 1263883552u, 1263884576u, 1264143136u, 1264145696u, 1279345696u, 1279346720u, 1279347488u,
                    1279348000u, 1279348512u, 1279349792u, 1279351328u, 1279480352u, 1279544096u, 1279613472u, 1279871520u,
                    1279872288u, 1279872544u, 1279873824u, 1279938592u, 1280002336u, 1280131360u, 1280131616u, 1280134944u,
                    1280136992u, 1280265504u, 1280459552u, 1280524832u, 1280527648u, 1280591904u, 1280596512u, 1280655648u,
                    1280655904u, 1280657184u, 1280657440u, 1280659232u, 1280723232u, 1296122912u, 1296123680u, 1296123936u,
                    1296124448u, 1296124704u, 1296124960u, 1296125216u, 1296125472u, 1296125984u, 1296126496u, 1296127776u,
                    1296191008u, 1296191264u, 1296255008u, 1296257568u, 1296319776u, 1296323104u, 1296387616u, 1296388640u,
                    1296450848u, 1296649760u, 1296652832u, 1296778272u, 1296781856u, 1296783136u, 1296844064u, 1296844576u,
                    1296846368u, 1296847392u, 1296849184u, 1296974880u, 1296975648u, 1296976160u, 1296976672u, 1296980000u,
                    1297041440u, 1297042208u, 1297042464u, 1297042976u, 1297044000u, 1297044256u, 1297238304u, 1297369120u,
                    1297371936u, 1297436192u, 1297437472u, 1297566752u, 1297569568u, 1297698336u, 1297763872u, 1312900896u,
                    1312901152u, 1312902688u, 1312903200u, 1312903968u, 1312904480u, 1312904736u, 1313034784u, 1313096224u,
                    1313096480u, 1313097504u, 1313100576u, 1313165344u, 1313167136u, 1313292576u, 1313296928u, 1313358624u,
                    1313428256u, 1313428768u, 1313557536u, 1313558304u, 1313621024u, 1313817888u, 1313818400u, 1313821216u,
                    1313822240u, 1314082080u, 1314082592u, 1314144544u, 1314148128u, 1314475296u, 1314475552u, 1314537760u,
                    1329809696u, 1329812000u, 1330266656u, 1330792736u, 1330794272u, 1330860832u, 1346453792u, 1346455328u,
                    1346456608u, 1346456864u, 1346457120u, 1346457632u, 1346457648u, 1346458400u, 1346458912u, 1346585376u,
                    1346585632u, 1346650912u, 1346851360u, 1346915104u, 1346979872u, 1346980896u, 1347176224u, 1347177248u,
                    1347244832u, 1347306016u, 1347373088u, 1347374624u, 1347571488u, 1347700512u, 1347899168u, 1363758624u,
                    1364542240u, 1364543520u, 1364548128u, 1364609312u, 1364674592u, 1380010528u, 1380012576u, 1380078880u,
                    1380143648u, 1380272672u, 1380532512u, 1380533792u, 1380537376u, 1380669216u, 1380799264u, 1380800800u,
                    1380928800u, 1380931872u, 1381194016u, 1381256480u, 1381318944u, 1381322272u, 1381322784u, 1381323552u,
                    1396786208u, 1396788768u, 1396790048u, 1396790304u, 1396791584u, 1396919840u, 1396920096u, 1397050144u,
                    1397050400u, 1397178656u, 1397182240u, 1397183264u, 1397246240u, 1397247520u, 1397309984u, 1397310496u,
                    1397311264u, 1397445408u, 1397446944u, 1396921120u, 1397506336u, 1397511712u, 1397574688u, 1397575456u,
                    1397637408u, 1397637424u, 1397638176u, 1397639200u, 1397639968u, 1397704480u, 1397706784u, 1397707808u,
                    1397836064u, 1397899808u, 1397900320u, 1397902112u, 1397903904u, 1397967904u, 1397968160u, 1398034720u,
                    1398098720u, 1398099488u, 1398100512u, 1398161696u, 1398162720u, 1398227232u, 1398229792u, 1398233632u,
                    1398297632u, 1398297888u, 1398361120u, 1398362656u, 1398362693u, 1398362698u, 1398362702u, 1398426656u,
                    1413562912u, 1413564960u, 1413565728u, 1413567520u, 1413698080u, 1413760032u, 1413827616u, 1413829664u,
                    1413958688u, 1413959200u, 1413960224u, 1413962016u, 1414021408u, 1414026272u, 1414087200u, 1414092320u,
                    1414221088u, 1414350880u, 1414352416u, 1414414624u, 1414415648u, 1414416160u, 1414480928u, 1414480944u,
                    1414547744u, 1414679328u, 1414743840u, 1414873376u, 1414876448u, 1414876192u, 1414878752u, 1414941728u,
                    1415006496u, 1415141920u, 1415204128u, 1415204640u, 1430539552u, 1430999584u, 1431126560u, 1431454752u,
                    1431519776u, 1431914272u, 1431978528u, 1447379744u, 1447382560u, 1447646240u, 1448037408u, 1448234784u,
                    1463885856u, 1463895840u, 1463898656u, 1464029728u, 1464159264u, 1464618528u, 1464616480u, 1465142560u,
                    1480737824u, 1481134880u, 1481261600u, 1481590560u, 1481655584u, 1497451296u, 1497452320u, 1497452576u,
                    1497514272u, 1497584160u, 1497973536u, 1497976096u, 1514488096u, 1514620960u, 1514684704u, 1514686496u,
                    1514688544u, 1514689312u, 1514689568u, 1515078688u, 1515539488u, 1515864352u
                };

                // Builds the reverse map; Dictionary.Add throws if the array ever holds the same
                // value twice.
                _tagsToLangSys = new Dictionary<uint, LangSysTag>(_tags.Length);
                for (int i = 0; i < _tags.Length; i++)
                {
                    _tagsToLangSys.Add(_tags[i], (LangSysTag)(i + 1));
                }
            }

            /// <summary>
            /// Returns the raw tag for an enum value, or 0 for Default and out-of-range values.
            /// </summary>
            internal static uint FromTag(LangSysTag tag)
            {
                int index = (int)tag;
                if (index <= 0 || index > _tags.Length)
                {
                    return 0;
                }
                return _tags[index - 1];
            }

            /// <summary>
            /// Unknown tags fall back to Default.
            /// </summary>
            internal static LangSysTag FromValue(uint value)
            {
                LangSysTag result = LangSysTag.Default;
                LangSysTag tag;
                if (_tagsToLangSys.TryGetValue(value, out tag))
                {
                    result = tag;
                }
                return result;
            }

            public LangSysTag Tag { get; private set; }
            public int ReqFeatureIndex { get; private set; }
            public ushort[] FeatureIndices { get; private set; }
        }

        /// <summary>
        /// One GSUB script with its default language system and the named ones.
        /// </summary>
        internal class ScriptTable
        {
            static Dictionary<uint, ScriptTag> _tagsToScript;
            static uint[] _tags;

            internal ScriptTable()
            {
            }

            /// <summary>
            /// Reads the script table at offset, with the tag resolved by the caller, restoring the
            /// reader position.
            /// </summary>
            internal static ScriptTable Read(long offset, BinaryReader br, ScriptTag tag)
            {
                long save = br.BaseStream.Position;
                br.BaseStream.Position = offset;
                try
                {
                    LangSysTable lsDefault = null;
                    // A zero default offset leaves DefaultLangSys null.
                    ushort defaultLangSysOffset = br.ReadUInt16();

                    // LangSysTable.Read restores the position, so the count is read right after
                    // the default offset.
                    if (defaultLangSysOffset != 0)
                    {
                        lsDefault = LangSysTable.Read(offset + defaultLangSysOffset, br, LangSysTag.Default);
                    }
                    int langSysCount = br.ReadUInt16();
                    LangSysTable[] langSys = new LangSysTable[langSysCount];
                    // Language system offsets in this loop are taken relative to the start of
                    // the script table.
                    for (int i = 0; i < langSysCount; i++)
                    {
                        LangSysTag ls = LangSysTable.FromValue(br.ReadUInt32());
                        ushort langSysOffset = br.ReadUInt16();
                        langSys[i] = LangSysTable.Read(offset + langSysOffset, br, ls);
                    }

                    ScriptTable st = new ScriptTable();
                    st.DefaultLangSys = lsDefault;
                    st.LangSysList = langSys;
                    st.Tag = tag;

                    return st;
                }
                finally
                {
                    br.BaseStream.Position = save;
                }
            }

            /// <summary>
            /// Reads the script list: a count, then a 4-byte tag and a 2-byte offset per script,
            /// with offsets relative to the list.
            /// </summary>
            internal static ScriptTable[] ReadList(long offset, BinaryReader br)
            {
                long save = br.BaseStream.Position;
                br.BaseStream.Position = offset;
                try
                {
                    int scriptCount = br.ReadUInt16();
                    ScriptTable[] scripts = new ScriptTable[scriptCount];
                    for (int i = 0; i < scriptCount; i++)
                    {
                        // Tags not in the table become DFLT, not Unknown.
                        ScriptTag scriptTag = ScriptTable.FromValue(br.ReadUInt32());
                        ushort scriptOffset = br.ReadUInt16();
                        scripts[i] = ScriptTable.Read(offset + scriptOffset, br, scriptTag);
                    }
                    return scripts;
                }
                finally
                {
                    br.BaseStream.Position = save;
                }
            }

            /// <summary>
            /// As for language systems: position i pairs with ScriptTag value i + 1, so DFLT
            /// corresponds to the first entry and the order must match the enum.
            /// </summary>
            static ScriptTable()
            {
                _tags = new uint[]
                {
                    1145457748u, 1633971309u, 1634166882u, 1634234221u, 1634885986u, 1634889065u, 1634889070u, 1635152756u,
                    1650551913u, 1650552181u, 1650553715u, 1650553963u, 1650814567u, 1651010419u, 1651402546u, 1651470447u,
                    1651663208u, 1651663209u, 1651861353u, 1651861604u, 1652128365u, 1667328877u, 1667329651u, 1667330665u,
                    1667785069u, 1667786098u, 1668247668u, 1668313716u, 1668903532u, 1684370994u, 1684371041u, 1685287540u,
                    1685418092u, 1701280112u, 1701601889u, 1702127721u, 1734700914u, 1735029298u, 1735156071u, 1735357544u,
                    1735549294u, 1735550315u, 1735748210u, 1735750194u, 1735750261u, 1751215719u, 1751215721u, 1751215727u,
                    1751217266u, 1751474802u, 1751938423u, 1752002151u, 1752526439u, 1769234796u, 1784769903u, 1784772193u,
                    1801546857u, 1801547361u, 1802002802u, 1802005874u, 1802006378u, 1802396722u, 1802396769u, 1802791017u,
                    1818324577u, 1818324768u, 1818326126u, 1818587235u, 1818848610u, 1818848865u, 1818848866u, 1818850165u,
                    1819894633u, 1819894889u, 1835100266u, 1835101796u, 1835101801u, 1835102819u, 1835103336u, 1835363940u,
                    1835364963u, 1835364975u, 1835822386u, 1835825517u, 1836016745u, 1836019303u, 1836216175u, 1836344681u,
                    1836412020u, 1836413795u, 1836674354u, 1836674418u, 1851880034u, 1851941236u, 1852143457u, 1852534560u,
                    1869046125u, 1869374315u, 1869769576u, 1869773106u, 1869773153u, 1869834085u, 1869835617u, 1885432941u,
                    1885435235u, 1885696621u, 1885888871u, 1885891689u, 1885891696u, 1885892216u, 1886155364u, 1886549097u,
                    1919577703u, 1920298610u, 1935764850u, 1935766114u, 1935766898u, 1936158327u, 1936220535u, 1936224868u,
                    1936286820u, 1936289380u, 1936289384u, 1936683617u, 1937075812u, 1937337455u, 1937338979u, 1952540514u,
                    1952541554u, 1952541797u, 1952541813u, 1952542060u, 1952542311u, 1952544372u, 1952803890u, 1952803957u,
                    1952869991u, 1952935015u, 1952997729u, 1952997737u, 1953063540u, 1953067624u, 1953328178u, 1969709426u,
                    1986095392u, 2002874977u, 2020631919u, 2020832632u, 2036932640u
                };

                _tagsToScript = new Dictionary<uint, ScriptTag>();
                for (int i = 0; i < _tags.Length; i++)
                {
                    _tagsToScript.Add(_tags[i], (ScriptTag)(i + 1));
                }
            }

            /// <summary>
            /// Takes the enum's underlying short; 0 and out-of-range values return 0.
            /// </summary>
            internal static uint FromTag(short tag)
            {
                if (tag <= 0 || tag > _tags.Length)
                {
                    return 0;
                }
                return _tags[tag - 1];
            }

            /// <summary>
            /// FromValue never yields ScriptTag.Unknown, since the fallback is DFLT and every
            /// mapped value is at least 1.
            /// </summary>
            internal static ScriptTag FromValue(uint value)
            {
                ScriptTag result = ScriptTag.DFLT;
                ScriptTag tag;
                if (_tagsToScript.TryGetValue(value, out tag))
                {
                    result = tag;
                }
                return result;
            }

            public ScriptTag Tag { get; private set; }
            public LangSysTable DefaultLangSys { get; private set; }
            public LangSysTable[] LangSysList { get; private set; }
        }

        /// <summary>
        /// One GSUB feature: its tag, optional parameters and the indexes of the lookups it uses.
        /// </summary>
        public class FeatureTable
        {
            static Dictionary<uint, FeatureTag> _tagsToFeature;
            static uint[] _tags;

            internal FeatureTable()
            {
            }

            /// <summary>
            /// Reads the feature table at offset, restoring the reader position.
            /// </summary>
            internal static FeatureTable Read(long offset, BinaryReader br, FeatureTag tag)
            {
                long save = br.BaseStream.Position;
                br.BaseStream.Position = offset;
                try
                {
                    FeatureParams prms = null;
                    // Parameters are read only for character variant and stylistic set features;
                    // other features with a parameter offset get null.
                    ushort prmOffset = br.ReadUInt16();
                    if (prmOffset != 0)
                    {
                        // Range checks on the enum rely on cv01..cv99 and ss01..ss20 being
                        // contiguous in FeatureTag.
                        if (tag >= FeatureTag.cv01 && tag <= FeatureTag.cv99)
                        {
                            prms = CharacterVariantParams.Read(offset + prmOffset, br);
                        }
                        else if (tag >= FeatureTag.ss01 && tag <= FeatureTag.ss20)
                        {
                            prms = StylisticSetParams.Read(offset + prmOffset, br);
                        }
                    }
                    // The reader is back after the parameter offset, since the parameter readers
                    // restore it.
                    ushort lookupIndexCount = br.ReadUInt16();
                    ushort[] indices = new ushort[lookupIndexCount];

                    for (int i = 0; i < lookupIndexCount; i++)
                    {
                        indices[i] = br.ReadUInt16();
                    }

                    FeatureTable ft = new FeatureTable();
                    ft.Tag = tag;
                    ft.Params = prms;
                    ft.LookupIndices = indices;
                    return ft;
                }
                finally
                {
                    br.BaseStream.Position = save;
                }
            }

            /// <summary>
            /// Reads the feature list: a count, then a tag and an offset per feature, offsets
            /// relative to the list.
            /// </summary>
            internal static FeatureTable[] ReadList(long offset, BinaryReader br)
            {
                long save = br.BaseStream.Position;
                br.BaseStream.Position = offset;
                try
                {
                    int featureCount = br.ReadUInt16();
                    FeatureTable[] features = new FeatureTable[featureCount];
                    for (int i = 0; i < featureCount; i++)
                    {
                        FeatureTag featureTag = FeatureTable.FromValue(br.ReadUInt32());
                        ushort featureOffset = br.ReadUInt16();
                        features[i] = FeatureTable.Read(offset + featureOffset, br, featureTag);
                    }
                    return features;
                }
                finally
                {
                    br.BaseStream.Position = save;
                }
            }

            /// <summary>
            /// Position i pairs with FeatureTag value i + 1; the groups marked in the array must
            /// follow the enum's order, including its cv and ss runs.
            /// </summary>
            static FeatureTable()
            {
                _tags = new uint[]
                {
                    // aalt .. curs
                    1633774708u, 1633842790u, 1633842797u, 1633842803u, 1634103907u, 1634429038u, 1651275622u, 1651275629u,
                    1651275635u, 1667329140u, 1667330917u, 1667460464u, 1667654002u, 1667916660u, 1668049255u, 1668309876u,
                    1668313968u, 1668511592u, 1668641395u,
                    // cv01 .. cv99
                    1668689969u, 1668689970u, 1668689971u, 1668689972u, 1668689973u, 1668689974u, 1668689975u, 1668689976u, 1668689977u,
                    1668690224u, 1668690225u, 1668690226u, 1668690227u, 1668690228u, 1668690229u, 1668690230u, 1668690231u, 1668690232u, 1668690233u,
                    1668690480u, 1668690481u, 1668690482u, 1668690483u, 1668690484u, 1668690485u, 1668690486u, 1668690487u, 1668690488u, 1668690489u,
                    1668690736u, 1668690737u, 1668690738u, 1668690739u, 1668690740u, 1668690741u, 1668690742u, 1668690743u, 1668690744u, 1668690745u,
                    1668690992u, 1668690993u, 1668690994u, 1668690995u, 1668690996u, 1668690997u, 1668690998u, 1668690999u, 1668691000u, 1668691001u,
                    1668691248u, 1668691249u, 1668691250u, 1668691251u, 1668691252u, 1668691253u, 1668691254u, 1668691255u, 1668691256u, 1668691257u,
                    1668691504u, 1668691505u, 1668691506u, 1668691507u, 1668691508u, 1668691509u, 1668691510u, 1668691511u, 1668691512u, 1668691513u,
                    1668691760u, 1668691761u, 1668691762u, 1668691763u, 1668691764u, 1668691765u, 1668691766u, 1668691767u, 1668691768u, 1668691769u,
                    1668692016u, 1668692017u, 1668692018u, 1668692019u, 1668692020u, 1668692021u, 1668692022u, 1668692023u, 1668692024u, 1668692025u,
                    1668692272u, 1668692273u, 1668692274u, 1668692275u, 1668692276u, 1668692277u, 1668692278u, 1668692279u, 1668692280u, 1668692281u,
                    // c2pc .. smpl
                    1664249955u, 1664250723u, 1684632436u, 1684826471u, 1684959085u, 1685351539u, 1702391924u, 1717660788u,
                    1718185522u, 1718185523u, 1718185569u, 1718378851u, 1718772067u, 1719101796u, 1751215206u, 1751215214u,
                    1751215220u, 1751741300u, 1751871073u, 1751935335u, 1752065900u, 1752132207u, 1752656228u, 1768843636u,
                    1769172844u, 1769234796u, 1784769652u, 1785739064u, 1785739315u, 1785739568u, 1785737268u, 1801810542u,
                    1818649188u, 1818847073u, 1818914159u, 1819178349u, 1819239276u, 1819570785u, 1819570797u, 1835102827u,
                    1835361330u, 1835361385u, 1835496043u, 1835756907u, 1836279156u, 1851878516u, 1852597099u, 1853188980u,
                    1853189490u, 1869509997u, 1869636196u, 1869767790u, 1869770349u, 1885432948u, 1885561200u, 1886088801u,
                    1886287213u, 1886545254u, 1886545267u, 1886614630u, 1886614643u, 1886873956u, 1903651172u, 1918987876u,
                    1919118452u, 1919644262u, 1919707495u, 1919969382u, 1920229988u, 1920232545u, 1920232557u, 1920295545u,
                    1920365166u, 1935764596u, 1936289382u, 1936292453u, 1936548720u, 1936552044u,
                    // ss01 .. ss20
                    1936928817u, 1936928818u, 1936928819u, 1936928820u, 1936928821u, 1936928822u, 1936928823u, 1936928824u, 1936928825u,
                    1936929072u, 1936929073u, 1936929074u, 1936929075u, 1936929076u, 1936929077u, 1936929078u, 1936929079u, 1936929080u, 1936929081u,
                    1936929328u,
                    // ssty .. zero
                    1936946297u, 1937007464u, 1937072755u, 1937076339u, 1937208168u, 1953068140u, 1953131887u, 1953390957u,
                    1953396077u, 1953653092u, 1953982820u, 1970170211u, 1986096244u, 1986098293u, 1986359924u, 1986552172u,
                    1986686319u, 1986752097u, 1986753134u, 1987076460u, 1987212338u, 1987212402u, 2053468783u
                };

                // Dictionary.Add throws if a value appears twice, so every tag in the array must
                // be distinct.
                _tagsToFeature = new Dictionary<uint, FeatureTag>(_tags.Length);
                for (int i = 0; i < _tags.Length; i++)
                {
                    _tagsToFeature.Add(_tags[i], (FeatureTag)(i + 1));
                }
            }

            /// <summary>
            /// Returns 0 for Unknown and values outside the array.
            /// </summary>
            internal static uint FromTag(FeatureTag tag)
            {
                int index = (int)tag;
                if (index <= 0 || index > _tags.Length)
                {
                    return 0;
                }
                return _tags[index - 1];
            }

            /// <summary>
            /// Unrecognised tags become FeatureTag.Unknown.
            /// </summary>
            internal static FeatureTag FromValue(uint value)
            {
                FeatureTag result = FeatureTag.Unknown;
                FeatureTag tag;
                if (_tagsToFeature.TryGetValue(value, out tag))
                {
                    result = tag;
                }
                return result;
            }

            public FeatureTag Tag { get; private set; }

            public FeatureParams Params { get; private set; }
            public ushort[] LookupIndices { get; private set; }
        }

        /// <summary>
        /// Base type for the optional parameter blocks of features.
        /// </summary>
        public abstract class FeatureParams
        {
            protected FeatureParams()
            {
            }
        }

        /// <summary>
        /// Parameters of a character variant feature: name ids for its UI texts and the characters
        /// it affects.
        /// </summary>
        public class CharacterVariantParams : FeatureParams
        {
            internal CharacterVariantParams()
            {
            }

            /// <summary>
            /// Reads the parameter block at offset, restoring the reader position.
            /// </summary>
            internal static CharacterVariantParams Read(long offset, BinaryReader br)
            {
                long save = br.BaseStream.Position;
                br.BaseStream.Position = offset;
                try
                {
                    // Skips the format word.
                    br.ReadUInt16();
                    ushort uiLabelId = br.ReadUInt16();
                    ushort toolTitId = br.ReadUInt16();
                    ushort sampleId = br.ReadUInt16();
                    ushort nparams = br.ReadUInt16();
                    ushort firstParamId = br.ReadUInt16();
                    int cnt = Math.Max(0, (int)br.ReadUInt16());
                    int[] cv = new int[cnt];
                    for (int i = 0; i < cnt; i++)
                    {
                        // Characters are stored as 24-bit big-endian values.
                        byte[] buf = br.ReadBytes(3);
                        // Example: bytes 0x01, 0xF6, 0x00 give 0x01F600.
                        cv[i] = (buf[0] << 8 | buf[1]) << 8 | buf[2];
                    }
                    CharacterVariantParams prms = new CharacterVariantParams();
                    prms.Characters = cv;
                    prms.FeatUILabelNameID = uiLabelId;
                    prms.FeatUITooltipTextNameID = toolTitId;
                    prms.SampleTextNameID = sampleId;
                    prms.NumNamedParameters = nparams;
                    prms.FirstParamUILabelNameID = firstParamId;
                    return prms;
                }
                finally
                {
                    br.BaseStream.Position = save;
                }
            }

            public int[] Characters { get; private set; }
            public int NumNamedParameters { get; private set; }
            public ushort FirstParamUILabelNameID { get; private set; }
            public ushort FeatUILabelNameID { get; private set; }
            public ushort FeatUITooltipTextNameID { get; private set; }
            public ushort SampleTextNameID { get; private set; }
        }

        /// <summary>
        /// Parameters of a stylistic set feature: a single name id.
        /// </summary>
        public class StylisticSetParams : FeatureParams
        {
            internal StylisticSetParams()
            {
            }

            internal static StylisticSetParams Read(long offset, BinaryReader br)
            {
                long save = br.BaseStream.Position;
                br.BaseStream.Position = offset;
                try
                {
                    return new StylisticSetParams { UINameID = br.ReadUInt16() };
                }
                finally
                {
                    br.BaseStream.Position = save;
                }
            }

            public ushort UINameID { get; private set; }
        }

        /// <summary>
        /// A feature request: a tag, an on/off state and a positive parameter, such as which
        /// alternate to pick. Enabled and Parameter are kept consistent: disabling makes Parameter
        /// report 0, and a parameter of 0 or less disables.
        /// </summary>
        public class FontFeature
        {
            /// <summary>
            /// Enabled with parameter 1 and ApplyLastAlternativeIfNotAvailable false.
            /// </summary>
            public FontFeature(FeatureTag featureTag)
            {
                FeatureTag = featureTag;
            }

            /// <summary>
            /// Passing false disables the feature and clears the parameter; true leaves the
            /// defaults of parameter 1.
            /// </summary>
            public FontFeature(FeatureTag featureTag, bool enabled)
            {
                FeatureTag = featureTag;
                if (!enabled)
                {
                    _parameter = 0;
                    _enabled = false;
                }
            }

            /// <summary>
            /// A parameter of 0 or less creates a disabled feature. This constructor defaults
            /// ApplyLastAlternativeIfNotAvailable to true, unlike the others.
            /// </summary>
            public FontFeature(FeatureTag featureTag, int parameter, bool applyLastAlternativeIfNotAvailable = true)
            {
                FeatureTag = featureTag;
                ApplyLastAlternativeIfNotAvailable = applyLastAlternativeIfNotAvailable;
                if (parameter > 0)
                {
                    _parameter = parameter;
                }
                else
                {
                    _parameter = 0;
                    _enabled = false;
                }
            }
            public FeatureTag FeatureTag { get; private set; }
            public bool Enabled
            {
                get { return _enabled; }
                // Re-enabling a feature whose parameter was cleared restores parameter 1.
                set
                {
                    if (!value)
                    {
                        _enabled = false;
                    }
                    else
                    {
                        if (_parameter == 0)
                        {
                            _parameter = 1;
                        }
                        _enabled = true;
                    }
                }
            }

            /// <summary>
            /// Initial values make a new feature enabled with parameter 1 unless a constructor
            /// changes them.
            /// </summary>
            int _parameter = 1;
            bool _enabled = true;

            /// <summary>
            /// Reads 0 whenever the feature is disabled, whatever parameter is stored.
            /// </summary>
            public int Parameter
            {
                get
                {
                    return _enabled ? _parameter : 0;
                }
                // Setting a positive value also enables the feature; 0 or less disables it.
                set
                {
                    if (value > 0)
                    {
                        _parameter = value;
                        _enabled = true;
                    }
                    else
                    {
                        _parameter = 0;
                        _enabled = false;
                    }
                }
            }
            public bool ApplyLastAlternativeIfNotAvailable { get; set; }
            /// <summary>
            /// Packs the state into one int: 0 when disabled, otherwise the parameter, negated when
            /// ApplyLastAlternativeIfNotAvailable is set. Example: parameter 3 with the flag gives
            /// -3, without it 3.
            /// </summary>
            internal int InnerValue
            {
                get
                {
                    if (_enabled)
                    {
                        return ApplyLastAlternativeIfNotAvailable ? -_parameter : _parameter;
                    }
                    return 0;
                }
            }

            /// <summary>
            /// Two features are equal when their tags and packed values match. Example:
            /// FontFeature(tag) packs 1 while FontFeature(tag, 1) packs -1, so those two differ.
            /// </summary>
            static bool Equals(FontFeature f1, FontFeature f2)
            {
                if (ReferenceEquals(f1, f2))
                {
                    return true;
                }

                if (f1 == null || f2 == null)
                {
                    return false;
                }

                return f1.FeatureTag.Equals(f2.FeatureTag) 
                    && f1.InnerValue == f2.InnerValue;
            }

            /// <summary>
            /// Compares arrays element by element in order; the same features in a different order
            /// count as different.
            /// </summary>
            internal static bool SameFeatures(FontFeature[] arr1, FontFeature[] arr2)
            {
                if(ReferenceEquals(arr1, arr2))
                {
                    return true;
                }

                if (arr1 == null || arr2 == null || arr1.Length != arr2.Length)
                {
                    return false;
                }

                for (int i = 0; i < arr1.Length; i++)
                {
                    if (!Equals(arr1[i],arr2[i]))
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        #region Table References Entity

        #region Rule Lookup

        /// <summary>
        /// A lookup record from a contextual rule: the input position to act on and the index of
        /// the lookup to apply there.
        /// </summary>
        private class RuleLookup
        {
            public RuleLookup(int sequenceIndex, int lookupIndex)
            {
                SequenceIndex = sequenceIndex;
                LookupIndex = lookupIndex;
            }
            public int SequenceIndex { get; private set; }
            public int LookupIndex { get; private set; }
        }

        #endregion

        #region Sub Rule

        /// <summary>
        /// A glyph-based contextual rule: the lookups to run, the full input length and the stored
        /// input glyphs after the first.
        /// </summary>
        private class SubGlyphRule
        {
            internal SubGlyphRule()
            {
            }

            public RuleLookup[] Lookups { get; set; }
            /// <summary>
            /// Counts the first glyph too, so it is one more than Inputs.Length for rules read by
            /// ReadRuleSets.
            /// </summary>
            public int InputSequenceLength { get; set; }

            public ushort[] Inputs { get; set; }

            /// <summary>
            /// Rebuilds the full input sequence by putting the covered first glyph in front.
            /// Example: first 10 with Inputs 11 and 12 gives 10, 11, 12.
            /// </summary>
            public ushort[] GetItems(ushort first)
            {
                var items = new ushort[Inputs.Length + 1];
                items[0] = first;
                Array.Copy(Inputs, 0, items, 1, Inputs.Length);
                return items;
            }
            public CoverageTable Coverage { get; set; }
        }

        private class SubClassRule : SubGlyphRule
        {
            public SubClassRule()
            {
            }
        }
        #endregion

        #region Sub Coverage Rule

        /// <summary>
        /// A format 3 rule, where each input position is matched by its own coverage table.
        /// </summary>
        private class SubCoverageRule
        {
            internal SubCoverageRule(RuleLookup[] lookups, int inputSequenceLength, CoverageTable[] coverages)
            {
                Lookups = lookups;
                InputSequenceLength = inputSequenceLength;
                Coverages = coverages;
            }

            public RuleLookup[] Lookups { get; private set; }
            public int InputSequenceLength { get; private set; }
            public CoverageTable[] Coverages { get; private set; }
        }

        #endregion

        #region Chained Sub Rule

        /// <summary>
        /// Lets ReadRuleSets detect chained rules and fill their backtrack and lookahead glyphs
        /// whatever the base class.
        /// </summary>
        private interface IChainedRule
        {
            ushort[] Backtrack { get; set; }
            ushort[] Lookahead { get; set; }
        }

        /// <summary>
        /// Chained glyph rule: the glyph-based rule plus context glyphs before and after the input.
        /// </summary>
        private class SubChainedGlyphRule : SubGlyphRule, IChainedRule
        {
            internal SubChainedGlyphRule()
            {
            }
            public ushort[] Backtrack { get; set; }
            public ushort[] Lookahead { get; set; }
        }

        /// <summary>
        /// Chained class rule: the class-based rule plus context before and after the input.
        /// </summary>
        private class SubChainedClassRule : SubClassRule, IChainedRule
        {
            internal SubChainedClassRule()
            {
            }
            public ushort[] Backtrack { get; set; }
            public ushort[] Lookahead { get; set; }
        }

        /// <summary>
        /// Chained coverage rule: coverage tables for the backtrack and lookahead contexts as well.
        /// </summary>
        private class SubChainedCoverageRule : SubCoverageRule
        {
            internal SubChainedCoverageRule(RuleLookup[] lookups, int inputSequenceLength, CoverageTable[] coverages)
                : base(lookups, inputSequenceLength, coverages)
            {
            }

            public CoverageTable[] BacktrackCoverages { get; set; }
            public CoverageTable[] LookaheadCoverages { get; set; }
        }

        #endregion

        #region Rule Set

        private class SubRuleSet
        {
            internal SubRuleSet(SubGlyphRule[] rules, bool homogeneity = false)
            {
                Rules = rules;
                if (homogeneity)// Consider whether all types is the same
                {
                    Type firstType = null;
                    for (int i = 1; i < Rules.Length; i++)
                    {
                        if (rules[i] != null)
                        {
                            if (firstType == null)
                            {
                                firstType = rules[i].GetType();
                            }
                        }
                    }
                }
            }

            public SubGlyphRule[] Rules { get; private set; }
        }

        #endregion

        #endregion
        #region LookupTable References Entity

        #region GlyphRange

        /// <summary>
        /// An inclusive glyph range with the index or class value attached to its first glyph.
        /// </summary>
        struct GlyphRange
        {
            public ushort First;
            public ushort Last;
            public ushort Index;

            /// <summary>
            /// Both ends count. Example: First 20 and Last 24 give 5.
            /// </summary>
            public int Count
            {
                get { return Last - First + 1; }
            }
        }
        #endregion

        #region Lookup

        /// <summary>
        /// Shared flag decoding for lookup tables.
        /// </summary>
        private abstract class Lookup
        {
            protected Lookup()
            {
            }

            /// <summary>
            /// Bit values of the lookup flag word.
            /// </summary>
            const int FLAG_RightToLeft = 1;
            const int FLAG_IgnoreBaseGlyphs = 2;
            const int FLAG_IgnoreLigatures = 4;
            const int FLAG_IgnoreMarks = 8;
            const int FLAG_UseMarkFilteringSet = 16;

            protected ushort Flags { get; set; }

            public bool RightToLeft { get { return (Flags & FLAG_RightToLeft) != 0; } }
            public bool IgnoreBaseGlyphs { get { return (Flags & FLAG_IgnoreBaseGlyphs) != 0; } }
            public bool IgnoreLigatures { get { return (Flags & FLAG_IgnoreLigatures) != 0; } }
            public bool IgnoreMarks { get { return (Flags & FLAG_IgnoreMarks) != 0; } }
            public bool UseMarkFilteringSet { get { return (Flags & FLAG_UseMarkFilteringSet) != 0; } }
            /// <summary>
            /// The high byte of the flags. Example: flags 0x0308 give IgnoreMarks true and mark
            /// attachment type 3.
            /// </summary>
            public int MarkAttachmentType { get { return Flags >> 8; } }
            /// <summary>
            /// Read from the lookup table only when UseMarkFilteringSet is set.
            /// </summary>
            public ushort MarkFilteringSet { get; set; }
        }

        /// <summary>
        /// A GSUB lookup with its type, flags and a list for its substitutions, starting empty.
        /// </summary>
        private class GSubLookup : Lookup
        {
            public GSubLookup(GSubLookupType type, ushort flags)
            {
                Type = type;
                Flags = flags;
                Substitutions = new List<Substitution>();
            }

            public GSubLookupType Type { get; private set; }
            public List<Substitution> Substitutions { get; private set; }
        }

        /// <summary>
        /// Common base of the parsed substitution subtables, recording the lookup type and subtable
        /// format.
        /// </summary>
        private abstract class Substitution
        {
            public GSubLookupType Type { get; protected set; }
            public int SubstFormat { get; protected set; }
        }

        /// <summary>
        /// Single substitution base holding the coverage shared by both formats.
        /// </summary>
        private abstract class SingleSubstitution : Substitution
        {
            public SingleSubstitution(CoverageTable coverage)
            {
                Type = GSubLookupType.Single;
                Coverage = coverage;
            }

            public CoverageTable Coverage { get; protected set; }
        }

        /// <summary>
        /// Format 1: every covered glyph shifts by Delta.
        /// </summary>
        private class SingleSubstitution1 : SingleSubstitution
        {
            public SingleSubstitution1(CoverageTable coverage, short delta)
                : base(coverage)
            {
                Delta = delta;
                SubstFormat = 1;
            }

            public short Delta { get; private set; }
        }

        /// <summary>
        /// Format 2: replacement i applies to coverage index i.
        /// </summary>
        private class SingleSubstitution2 : SingleSubstitution
        {
            public SingleSubstitution2(CoverageTable coverage, ushort[] glyphs)
                : base(coverage)
            {
                Glyphs = glyphs;
                SubstFormat = 2;
            }

            public ushort[] Glyphs { get; private set; }
        }

        /// <summary>
        /// One sequence per coverage index; null entries stand for zero offsets in the table.
        /// </summary>
        private class MultipleSubstitution : Substitution
        {
            public MultipleSubstitution(CoverageTable coverage, List<ushort[]> sequences)
            {
                Type = GSubLookupType.Multiple;
                Coverage = coverage;
                SubstFormat = 1;
                // The sequences are copied into a new list, so the caller's list isn't shared.
                Sequences = new List<ushort[]>();
                Sequences.AddRange(sequences);
            }

            public CoverageTable Coverage { get; private set; }
            public List<ushort[]> Sequences { get; private set; }
        }

        private class AlternateSubstitution : Substitution
        {
            public AlternateSubstitution(CoverageTable coverage, List<ushort[]> sequences)
            {
                Type = GSubLookupType.Alternate;
                Coverage = coverage;
                SubstFormat = 1;
                Sequences = new List<ushort[]>();
                Sequences.AddRange(sequences);
            }

            public CoverageTable Coverage { get; private set; }
            public List<ushort[]> Sequences { get; private set; }
        }

        private class LigatureSubstitution : Substitution
        {
            public LigatureSubstitution(CoverageTable coverage, List<Ligature[]> sequences)
            {
                Type = GSubLookupType.Ligature;
                Coverage = coverage;
                SubstFormat = 1;
                Sequences = new List<Ligature[]>();
                Sequences.AddRange(sequences);
            }

            public CoverageTable Coverage { get; protected set; }
            public List<Ligature[]> Sequences { get; protected set; }
        }

        /// <summary>
        /// A ligature: the glyph that replaces it and its full component list, first component
        /// included.
        /// </summary>
        public class Ligature
        {
            internal Ligature()
            {
            }

            /// <summary>
            /// Reads the ligature at offset, with its first component supplied by the caller from
            /// the coverage table, restoring the reader position.
            /// </summary>
            internal static Ligature Read(long offset, BinaryReader br, ushort firstCompID)
            {
                long save = br.BaseStream.Position;
                br.BaseStream.Position = offset;
                try
                {
                    ushort ligGlyph = br.ReadUInt16();
                    // The component count includes the first component, so it must be at least 1;
                    // only count - 1 ids follow in the table.
                    int compCount = br.ReadUInt16();

                    ushort[] comps = new ushort[compCount];
                    // The first component isn't stored in the ligature record; it is the covered
                    // glyph of the set.
                    comps[0] = firstCompID;

                    for (int i = 1; i < compCount; i++)
                    {
                        comps[i] = br.ReadUInt16();
                    }

                    Ligature lg = new Ligature();
                    lg.Components = comps;
                    lg.LigGlyph = ligGlyph;

                    return lg;
                }
                finally
                {
                    br.BaseStream.Position = save;
                }
            }

            public ushort[] Components { get; private set; }
            public ushort LigGlyph { get; private set; }
        }

        /// <summary>
        /// Base for contextual formats 1 and 2, which both start from a coverage table; format 3
        /// derives from Substitution because it has one coverage per input position.
        /// </summary>
        private abstract class ContextualSubstitution : Substitution
        {
            public ContextualSubstitution(CoverageTable coverage)
            {
                Type = GSubLookupType.Contextual;
                Coverage = coverage;
            }

            public CoverageTable Coverage { get; protected set; }
        }

        private class ContextualSubstitution1 : ContextualSubstitution
        {
            public ContextualSubstitution1(CoverageTable coverage, SubRuleSet[] ruleSets)
                : base(coverage)
            {
                RuleSets = ruleSets;
                SubstFormat = 1;
            }

            public SubRuleSet[] RuleSets { get; private set; }
        }

        private class ContextualSubstitution2 : ContextualSubstitution
        {
            public ContextualSubstitution2(CoverageTable coverage,
                                           SubRuleSet[] ruleSets,
                                           ClassTable ctdef)
                : base(coverage)
            {
                CTDef = ctdef;
                SubstFormat = 2;
            }

            public SubRuleSet[] ClassSets { get; private set; }
            public ClassTable CTDef { get; private set; }
        }

        /// <summary>
        /// Format 3 contextual substitution: coverage per input position plus the lookup records.
        /// </summary>
        private class ContextualSubstitution3 : Substitution
        {
            public ContextualSubstitution3(CoverageTable[] coverages, RuleLookup[] lookups)
            {
                Type = GSubLookupType.Contextual;
                Coverages = coverages;
                Lookups = lookups;
                SubstFormat = 3;
            }

            public CoverageTable[] Coverages { get; private set; }
            public RuleLookup[] Lookups { get; private set; }
        }

        /// <summary>
        /// Reuses the contextual base for its coverage, then overrides the type to chained
        /// contextual.
        /// </summary>
        private class ChainedContextualSubstitution1 : ContextualSubstitution
        {
            public ChainedContextualSubstitution1(CoverageTable coverage,
                                                  SubRuleSet[] ruleSets)
                : base(coverage)
            {
                // The base constructor set Contextual; this resets it.
                Type = GSubLookupType.ChainedContextual;
                RuleSets = ruleSets;
                SubstFormat = 1;
            }
            public SubRuleSet[] RuleSets { get; private set; }
        }

        private class ChainedContextualSubstitution2 : ChainedContextualSubstitution1
        {
            public ChainedContextualSubstitution2(CoverageTable coverage,
                                                  SubRuleSet[] ruleSets,
                                                  ClassTable backtrack,
                                                  ClassTable input,
                                                  ClassTable lookahead)
                : base(coverage, ruleSets)
            {
                Backtrack = backtrack;
                Input = input;
                Lookahead = lookahead;
                SubstFormat = 2;
            }

            public ClassTable Backtrack { get; private set; }
            public ClassTable Input { get; private set; }
            public ClassTable Lookahead { get; private set; }
        }

        /// <summary>
        /// Format 3 chained substitution: coverage arrays for backtrack, input and lookahead plus
        /// lookup records.
        /// </summary>
        private class ChainedContextualSubstitution3 : Substitution
        {
            public ChainedContextualSubstitution3(CoverageTable[] backtrack,
                                                  CoverageTable[] input,
                                                  CoverageTable[] lookahead,
                                                  RuleLookup[] lookups)
            {
                Type = GSubLookupType.ChainedContextual;
                Backtrack = backtrack;
                Input = input;
                Lookahead = lookahead;
                Lookups = lookups;

                SubstFormat = 3;
            }

            public CoverageTable[] Backtrack { get; private set; }
            public CoverageTable[] Input { get; private set; }
            public CoverageTable[] Lookahead { get; private set; }
            public RuleLookup[] Lookups { get; private set; }
        }

        /// <summary>
        /// Built on the single substitution format 2 class so Glyphs pairs replacements with
        /// coverage indexes, while Type and SubstFormat are reset to reverse chained format 1.
        /// </summary>
        private class ReverseChainingContextSingleSubstitution : SingleSubstitution2
        {
            public ReverseChainingContextSingleSubstitution(CoverageTable coverage,
                                                            ushort[] glyphs,
                                                            CoverageTable[] backtrack,
                                                            CoverageTable[] lookahead)
                : base(coverage, glyphs)
            {
                Type = GSubLookupType.ReverseChainedSingle;
                Backtrack = backtrack;
                Lookahead = lookahead;
                SubstFormat = 1;
            }

            public CoverageTable[] Backtrack { get; private set; }
            public CoverageTable[] Lookahead { get; private set; }
        }

        #endregion

        #region Coverage

        /// <summary>
        /// Maps between glyph ids and coverage indexes; the two subclasses store a glyph list or
        /// glyph ranges.
        /// </summary>
        private abstract class CoverageTable
        {
            protected CoverageTable()
            {
            }

            public abstract int Count { get; }
            public abstract ushort GetGlyph(int index);
            public abstract int IndexOf(ushort glyph);
            /// <summary>
            /// A glyph is covered exactly when IndexOf finds it.
            /// </summary>
            public bool Contains(ushort glyph)
            {
                return IndexOf(glyph) >= 0;
            }
        }

        /// <summary>
        /// Coverage format 1: the list order gives each glyph's coverage index.
        /// </summary>
        private class MappedCoverageTable : CoverageTable
        {
            public MappedCoverageTable()
            {
            }

            private List<ushort> _list = new List<ushort>();

            public override int Count { get { return _list.Count; } }

            public void Add(ushort glyph)
            {
                _list.Add(glyph);
            }

            public override ushort GetGlyph(int index)
            {
                return _list[index];
            }

            /// <summary>
            /// Linear search; the first position holding the glyph wins.
            /// </summary>
            public override int IndexOf(ushort glyph)
            {
                for (int i = 0; i < _list.Count; i++)
                {
                    if (_list[i] == glyph)
                    {
                        return i;
                    }
                }

                return -1;
            }
        }

        /// <summary>
        /// Coverage format 2: glyph ranges, each carrying the coverage index of its first glyph.
        /// </summary>
        private class RangeCoverageTable : CoverageTable
        {
            public RangeCoverageTable()
            {
            }

            private List<GlyphRange> _list = new List<GlyphRange>();

            /// <summary>
            /// Recomputed on each call by summing range sizes.
            /// </summary>
            public override int Count
            {
                get
                {
                    int cnt = 0;
                    for (int i = 0; i < _list.Count; i++)
                    {
                        cnt += _list[i].Count;
                    }
                    return cnt;
                }
            }
            public GlyphRange GetRange(int index)
            {
                return _list[index];
            }

            /// <summary>
            /// Reversed ranges are dropped silently.
            /// </summary>
            public void Add(ushort first, ushort last, ushort index)
            {
                if (last >= first)
                {
                    _list.Add(new GlyphRange { First = first, Last = last, Index = index });
                }
            }

            /// <summary>
            /// Returns the glyph at a running position counted across ranges in stored order, or 0
            /// past the end. Example: ranges 20-24 and 30-31, index 6 gives 31.
            /// </summary>
            public override ushort GetGlyph(int index)
            {
                int curIndex = 0;
                for (int i = 0; i < _list.Count; i++)
                {
                    int cnt = _list[i].Last - _list[i].First + 1;
                    if (index >= curIndex && index < curIndex + cnt)
                    {
                        return (ushort)(_list[i].First + (index - curIndex));
                    }
                    curIndex += cnt;
                }
                return (ushort)0;
            }

            /// <summary>
            /// The coverage index is the range's start index plus the distance from its first
            /// glyph. Example: range 20-24 starting at index 3, glyph 22 gives 5.
            /// </summary>
            public override int IndexOf(ushort glyph)
            {
                for (int i = 0; i < _list.Count; i++)
                {
                    if (_list[i].First <= glyph && _list[i].Last >= glyph)
                    {
                        return _list[i].Index + (glyph - _list[i].First);
                    }
                }

                return -1;
            }
        }
        #endregion

        #region ClassTable

        /// <summary>
        /// Class definitions read from GSUB class definition tables, stored as a list or as ranges.
        /// </summary>
        private abstract class ClassTable
        {
            protected ClassTable()
            {
            }

            /// <summary>
            /// For ranges, the total number of glyphs covered.
            /// </summary>
            public abstract int Count { get; }

            public abstract ushort GetClass(int index);
            public abstract int GetIndex(ushort glyph);
        }

        private class MappedClassTable : ClassTable
        {
            public MappedClassTable()
            {
            }

            private List<ushort> _list = new List<ushort>();

            public override int Count { get { return _list.Count; } }

            public void Add(ushort glyph)
            {
                _list.Add(glyph);
            }

            public override ushort GetClass(int index)
            {
                return _list[index];
            }

            public override int GetIndex(ushort glyph)
            {
                for (int i = 0; i < _list.Count; i++)
                {
                    if (_list[i] == glyph)
                    {
                        return i;
                    }
                }

                return -1;
            }
        }

        private class RangeClassTable : ClassTable
        {
            public RangeClassTable()
            {
            }

            private List<GlyphRange> _list = new List<GlyphRange>();

            public override int Count
            {
                get
                {
                    int cnt = 0;
                    for (int i = 0; i < _list.Count; i++)
                    {
                        cnt += _list[i].Count;
                    }
                    return cnt;
                }
            }
            public GlyphRange GetRange(int index)
            {
                return _list[index];
            }

            /// <summary>
            /// Reversed ranges are dropped, as in RangeCoverageTable.
            /// </summary>
            public void Add(ushort first, ushort last, ushort index)
            {
                if (last >= first)
                {
                    _list.Add(new GlyphRange { First = first, Last = last, Index = index });
                }
            }

            public override ushort GetClass(int index)
            {
                int curIndex = 0;
                for (int i = 0; i < _list.Count; i++)
                {
                    int cnt = _list[i].Last - _list[i].First + 1;
                    if (index >= curIndex && index < curIndex + cnt)
                    {
                        return (ushort)(_list[i].First + (index - curIndex) + _list[i].Index);
                    }
                    curIndex += cnt;
                }
                return (ushort)0;
            }

            public override int GetIndex(ushort glyph)
            {
                for (int i = 0; i < _list.Count; i++)
                {
                    if (_list[i].First <= glyph && _list[i].Last >= glyph)
                    {
                        return _list[i].Index + (glyph - _list[i].First);
                    }
                }

                return -1;
            }
        }
        #endregion
        /// <summary>
        /// Placement and advance adjustments for a glyph, in font units.
        /// </summary>
        public class ValueRecord
        {
            internal ValueRecord(short xPlacement, short xAdvance, short yPlacement, short yAdvance)
            {
                XPlacement = xPlacement;
                XAdvance = xAdvance;
                YPlacement = yPlacement;
                YAdvance = yAdvance;
            }

            public short XPlacement { get; private set; }
            public short XAdvance { get; private set; }
            public short YPlacement { get; private set; }
            public short YAdvance { get; private set; }
        }

        #endregion

        #region Reader, Writer
        /// <summary>
        /// BinaryReader that reads multi-byte numbers most significant byte first, as font tables
        /// store them. With leaveOpen true, disposing the reader leaves the stream open.
        /// </summary>
        public class BigEndianBinaryReader : BinaryReader
        {
            public BigEndianBinaryReader(Stream stream)
                : base(stream)
            {
            }
            /// <summary>
            /// These constructors pass Encoding.Default when none is given, which affects only
            /// character reads.
            /// </summary>
            public BigEndianBinaryReader(Stream stream, bool leaveOpen)
                : this(stream, Encoding.Default, leaveOpen)
            {
            }
            internal BigEndianBinaryReader(Stream stream, Encoding encoding)
                : this(stream, encoding, false)
            {
            }
            /// <summary>
            /// Keeps its own copy of the encoding, readable and replaceable through the Encoding
            /// property.
            /// </summary>
            internal BigEndianBinaryReader(Stream stream, Encoding encoding, bool leaveOpen)
                : base(stream, encoding)
            {
                _encoding = encoding;
                _leaveOpen = leaveOpen;
            }

            bool _leaveOpen;
            Encoding _encoding = Encoding.Default;

            internal Encoding Encoding
            {
                get { return _encoding; }
                set { _encoding = value; }
            }

            /// <summary>
            /// With leaveOpen true the base Dispose is skipped entirely, so the underlying stream
            /// stays open; the parsers' own using blocks always create readers with leaveOpen
            /// false.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (!_leaveOpen)
                {
                    base.Dispose(disposing);
                }
            }

            /// <summary>
            /// C# evaluates operands left to right, so the first ReadByte is the high byte.
            /// Example: 0xFF, 0xFE give 0xFFFE, which the cast turns into -2.
            /// </summary>
            public override short ReadInt16()
            {
                return (short)((this.ReadByte() << 8) + this.ReadByte());
            }
            /// <summary>
            /// Example: 0x00, 0x01, 0x00, 0x00 give 65536. A leading byte of 0x80 or more shifts
            /// into the sign bit, giving the negative value.
            /// </summary>
            public override int ReadInt32()
            {
                return ((this.ReadByte() << 24) + (this.ReadByte() << 16) + (this.ReadByte() << 8) + this.ReadByte());
            }
            /// <summary>
            /// The high 32-bit word is read first, then the low word added.
            /// </summary>
            public override long ReadInt64()
            {
                return (((long)ReadUInt32()) << 32) + (ReadUInt32() & 0xFFFFFFFFL);
            }
            /// <summary>
            /// Example: bytes 0x01, 0x02 give 258.
            /// </summary>
            public override ushort ReadUInt16()
            {
                return (ushort)((this.ReadByte() << 8) + this.ReadByte());
            }
            public override uint ReadUInt32()
            {
                return (uint)((((this.ReadByte() << 24) + (this.ReadByte() << 16) + (this.ReadByte() << 8) + this.ReadByte())));
            }
            /// <summary>
            /// Two big-endian 32-bit halves, high half first.
            /// </summary>
            public override ulong ReadUInt64()
            {
                return (((ulong)this.ReadUInt32()) << 32) + (this.ReadUInt32() & 0xFFFFFFFFuL);
            }
            public override char ReadChar()
            {
                return (char)((this.ReadByte() << 8) + this.ReadByte());
            }

            public override char[] ReadChars(int count)
            {
                char[] ch = new char[count * 2];
                for (int i = 0; i < count; i++)
                {
                    ch[i] = this.ReadChar();
                }
                return ch;
            }

            public override float ReadSingle()
            {
                return (float)BitConverter.Int64BitsToDouble(this.ReadUInt32());
            }

            /// <summary>
            /// Reinterprets the 8 big-endian bytes as an IEEE 754 double.
            /// </summary>
            public override double ReadDouble()
            {
                return BitConverter.Int64BitsToDouble(this.ReadInt64());
            }
        }

        /// <summary>
        /// BinaryWriter that writes 16, 32 and 64-bit integers most significant byte first,
        /// matching BigEndianBinaryReader.
        /// </summary>
        public class BigEndianBinaryWriter : BinaryWriter
        {
            Encoding _encoding = Encoding.Default;
            public BigEndianBinaryWriter(Stream stream)
                : base(stream)
            {
            }

            public BigEndianBinaryWriter(Stream stream, Encoding encoding)
                : base(stream, encoding)
            {
                _encoding = encoding;
            }

            internal Encoding Encoding
            {
                get { return _encoding; }
                set { _encoding = value; }
            }

            /// <summary>
            /// Example: 258 is written as 0x01 then 0x02.
            /// </summary>
            public override void Write(short value)
            {
                this.Write((byte)(value >> 8));
                this.Write((byte)(value & 0xFF));
            }
            /// <summary>
            /// Split into two 16-bit halves, high half first, each written big-endian.
            /// </summary>
            public override void Write(int value)
            {
                this.Write((short)(value >> 16));
                this.Write((short)(value & 0xFFFF));
            }
            /// <summary>
            /// Split into two 32-bit halves, high half first.
            /// </summary>
            public override void Write(long value)
            {
                this.Write((int)(value >> 32));
                this.Write((int)(value & 0xFFFFFFFFL));
            }
            /// <summary>
            /// Writes the characters through the char array overload with no length prefix, unlike
            /// BinaryWriter's usual string format.
            /// </summary>
            public override void Write(string value)
            {
                Write(value.ToCharArray());
            }
        }

        #endregion

        #region Tables Enums

        /// <summary>
        /// Values from 1 upward pair with FeatureTable's tag array by position, so members can't be
        /// reordered or inserted without changing that array too.
        /// </summary>
        public enum FeatureTag
        {
            Unknown = 0,
            aalt,//Access All Alternates
            abvf,//Above-Base Forms
            abvm,//Above-Base Mark Positioning
            abvs,//Above-Base Substitutions
            afrc,//Alternative Fractions
            akhn,//Akhands
            blwf,//Below-Base Forms
            blwm,//Below-Base Mark Positioning
            blws,//Below-Base Substitutions
            calt,//Contextual Alternates
            @case,//Case-Sensitive Forms
            ccmp,//Glyph Composition / Decomposition
            cfar,//Conjunct Form After Ro
            cjct,//Conjunct Forms
            clig,//Contextual Ligatures
            cpct,//Centered CJK Punctuation
            cpsp,//Capital Spacing
            cswh,//Contextual Swash
            curs,//Cursive Positioning
            /// <summary>
            /// cv01 through cv99 must stay contiguous, since FeatureTable.Read tests the range
            /// between them.
            /// </summary>
            cv01,
            cv02,
            cv03,
            cv04,
            cv05,
            cv06,
            cv07,
            cv08,
            cv09,
            cv10,
            cv11,
            cv12,
            cv13,
            cv14,
            cv15,
            cv16,
            cv17,
            cv18,
            cv19,
            cv20,
            cv21,
            cv22,
            cv23,
            cv24,
            cv25,
            cv26,
            cv27,
            cv28,
            cv29,
            cv30,
            cv31,
            cv32,
            cv33,
            cv34,
            cv35,
            cv36,
            cv37,
            cv38,
            cv39,
            cv40,
            cv41,
            cv42,
            cv43,
            cv44,
            cv45,
            cv46,
            cv47,
            cv48,
            cv49,
            cv50,
            cv51,
            cv52,
            cv53,
            cv54,
            cv55,
            cv56,
            cv57,
            cv58,
            cv59,
            cv60,
            cv61,
            cv62,
            cv63,
            cv64,
            cv65,
            cv66,
            cv67,
            cv68,
            cv69,
            cv70,
            cv71,
            cv72,
            cv73,
            cv74,
            cv75,
            cv76,
            cv77,
            cv78,
            cv79,
            cv80,
            cv81,
            cv82,
            cv83,
            cv84,
            cv85,
            cv86,
            cv87,
            cv88,
            cv89,
            cv90,
            cv91,
            cv92,
            cv93,
            cv94,
            cv95,
            cv96,
            cv97,
            cv98,
            cv99,//Character Variants
            c2pc,//Petite Capitals From Capitals
            c2sc,//Small Capitals From Capitals
            dist,//Distances
            dlig,//Discretionary Ligatures
            dnom,//Denominators
            dtls,//Dotless Forms
            expt,//Expert Forms
            falt,//Final Glyph on Line Alternates
            fin2,//Terminal Forms #2
            fin3,//Terminal Forms #3
            fina,//Terminal Forms
            flac,//Flattened accent forms
            frac,//Fractions
            fwid,//Full Widths
            half,//Half Forms
            haln,//Halant Forms
            halt,//Alternate Half Widths
            hist,//Historical Forms
            hkna,//Horizontal Kana Alternates
            hlig,//Historical Ligatures
            hngl,//Hangul
            hojo,//Hojo Kanji Forms (JIS X 0212-1990 Kanji Forms)
            hwid,//Half Widths
            init,//Initial Forms
            isol,//Isolated Forms
            ital,//Italics
            jalt,//Justification Alternates
            jp78,//JIS78 Forms
            jp83,//JIS83 Forms
            jp90,//JIS90 Forms
            jp04,//JIS2004 Forms
            kern,//Kerning
            lfbd,//Left Bounds
            liga,//Standard Ligatures
            ljmo,//Leading Jamo Forms
            lnum,//Lining Figures
            locl,//Localized Forms
            ltra,//Left-to-right alternates
            ltrm,//Left-to-right mirrored forms
            mark,//Mark Positioning
            med2,//Medial Forms #2
            medi,//Medial Forms
            mgrk,//Mathematical Greek
            mkmk,//Mark to Mark Positioning
            mset,//Mark Positioning via Substitution
            nalt,//Alternate Annotation Forms
            nlck,//NLC Kanji Forms
            nukt,//Nukta Forms
            numr,//Numerators
            onum,//Oldstyle Figures
            opbd,//Optical Bounds
            ordn,//Ordinals
            ornm,//Ornaments
            palt,//Proportional Alternate Widths
            pcap,//Petite Capitals
            pkna,//Proportional Kana
            pnum,//Proportional Figures
            pref,//Pre-Base Forms
            pres,//Pre-base Substitutions
            pstf,//Post-base Forms
            psts,//Post-base Substitutions
            pwid,//Proportional Widths
            qwid,//Quarter Widths
            rand,//Randomize
            rclt,//Required Contextual Forms
            rkrf,//Rakar Forms
            rlig,//Required Ligatures
            rphf,//Reph Forms
            rtbd,//Right Bounds
            rtla,//Right-to-left alternates
            rtlm,//Right-to-left mirrored forms
            ruby,//Ruby Notation Forms
            rvrn,//Required Variation Alternates
            salt,//Stylistic Alternates
            sinf,//Scientific Inferiors
            size,//Optical size
            smcp,//Small Capitals
            smpl,//Simplified Forms
            /// <summary>
            /// ss01 through ss20 must stay contiguous for the same range test.
            /// </summary>
            ss01,
            ss02,
            ss03,
            ss04,
            ss05,
            ss06,
            ss07,
            ss08,
            ss09,
            ss10,
            ss11,
            ss12,
            ss13,
            ss14,
            ss15,
            ss16,
            ss17,
            ss18,
            ss19,
            ss20,
            ssty,//Math Script-Style Alternates
            stch,//Stretching Glyph Decomposition
            subs,//Subscript
            sups,//Superscript
            swsh,//Swash
            titl,//Titling
            tjmo,//Trailing Jamo Forms
            tnam,//Traditional Name Forms
            tnum,//Tabular Figures
            trad,//Traditional Forms
            twid,//Third Widths
            unic,//Unicase
            valt,//Alternate Vertical Metrics
            vatu,//Vattu Variants
            vert,//Vertical Writing
            vhal,//Alternate Vertical Half Metrics
            vjmo,//Vowel Jamo Forms
            vkna,//Vertical Kana Alternates
            vkrn,//Vertical Kerning
            vpal,//Proportional Alternate Vertical Metrics
            vrt2,//Vertical Alternates and Rotation
            vrtr,//Vertical Alternates for Rotation
            zero//Slashed Zero
        }

        /// <summary>
        /// Numbered to match the lookup type field of GSUB lookup tables, so a value read from the
        /// font casts directly.
        /// </summary>
        private enum GSubLookupType : ushort
        {
            Single = 1,
            Multiple = 2,
            Alternate = 3,
            Ligature = 4,
            Contextual = 5,
            ChainedContextual = 6,
            Extension = 7,
            ReverseChainedSingle = 8
        }

        /// <summary>
        /// Byte values match GDEF glyph class numbers, with 0 for glyphs outside any class.
        /// </summary>
        internal enum GlyphClassDef : byte
        {
            Unclassified,
            Base,
            Ligature,
            Mark,
            Component
        }

        /// <summary>
        /// Values from 1 upward pair with LangSysTable's tag array by position; Default is what
        /// FromValue returns for unknown tags.
        /// </summary>
        internal enum LangSysTag : short
        {
            Default = 0,
            ABA,
            ABK,
            ACH,
            ACR,
            ADY,
            AFK,
            AFR,
            AGW,
            AIO,
            AKA,
            ALS,
            ALT,
            AMH,
            ANG,
            APPH,
            ARA,
            ARG,
            ARI,
            ARK,
            ASM,
            AST,
            ATH,
            AVR,
            AWA,
            AYM,
            AZB,
            AZE,
            BAD,
            BAD0,
            BAG,
            BAL,
            BAN,
            BAR,
            BAU,
            BBC,
            BBR,
            BCH,
            BCR,
            BDY,
            BEL,
            BEM,
            BEN,
            BGC,
            BGQ,
            BGR,
            BHI,
            BHO,
            BIK,
            BIL,
            BIS,
            BJJ,
            BKF,
            BLI,
            BLK,
            BLN,
            BLT,
            BMB,
            BML,
            BOS,
            BPY,
            BRE,
            BRH,
            BRI,
            BRM,
            BRX,
            BSH,
            BSK,
            BTI,
            BTS,
            BUG,
            BYV,
            CAK,
            CAT,
            CBK,
            CEB,
            CHE,
            CHG,
            CHH,
            CHI,
            CHK,
            CHK0,
            CHO,
            CHP,
            CHR,
            CHA,
            CHU,
            CHY,
            CGG,
            CJA,
            CJM,
            CMR,
            COP,
            COR,
            COS,
            CPP,
            CRE,
            CRR,
            CRT,
            CSB,
            CSL,
            CSY,
            CTG,
            CUK,
            DAN,
            DAR,
            DAX,
            DCR,
            DEU,
            DGO,
            DGR,
            DHG,
            DHV,
            DIQ,
            DIV,
            DJR,
            DJR0,
            DNG,
            DNJ,
            DNK,
            DRI,
            DUJ,
            DUN,
            DZN,
            EBI,
            ECR,
            EDO,
            EFI,
            ELL,
            EMK,
            ENG,
            ERZ,
            ESP,
            ESU,
            ETI,
            EUQ,
            EVK,
            EVN,
            EWE,
            FAN,
            FAN0,
            FAR,
            FAT,
            FIN,
            FJI,
            FLE,
            FMP,
            FNE,
            FON,
            FOS,
            FRA,
            FRC,
            FRI,
            FRL,
            FRP,
            FTA,
            FUL,
            FUV,
            GAD,
            GAE,
            GAG,
            GAL,
            GAR,
            GAW,
            GEZ,
            GIH,
            GIL,
            GIL0,
            GKP,
            GLK,
            GMZ,
            GNN,
            GOG,
            GON,
            GRN,
            GRO,
            GUA,
            GUC,
            GUF,
            GUJ,
            GUZ,
            HAI,
            HAL,
            HAR,
            HAU,
            HAW,
            HAY,
            HAZ,
            HBN,
            HER,
            HIL,
            HIN,
            HMA,
            HMN,
            HMO,
            HND,
            HO,
            HRI,
            HRV,
            HUN,
            HYE,
            HYE0,
            IBA,
            IBB,
            IBO,
            IJO,
            IDO,
            ILE,
            ILO,
            INA,
            IND,
            ING,
            INU,
            IPK,
            IPPH,
            IRI,
            IRT,
            ISL,
            ISM,
            ITA,
            IWR,
            JAM,
            JAN,
            JAV,
            JBO,
            JCT,
            JII,
            JUD,
            JUL,
            KAB,
            KAB0,
            KAC,
            KAL,
            KAN,
            KAR,
            KAT,
            KAZ,
            KDE,
            KEA,
            KEB,
            KEK,
            KGE,
            KHA,
            KHK,
            KHM,
            KHS,
            KHT,
            KHV,
            KHW,
            KIK,
            KIR,
            KIS,
            KIU,
            KJD,
            KJP,
            KKN,
            KLM,
            KMB,
            KMN,
            KMO,
            KMS,
            KMZ,
            KNR,
            KOD,
            KOH,
            KOK,
            KON,
            KOM,
            KON0,
            KOP,
            KOR,
            KOS,
            KOZ,
            KPL,
            KRI,
            KRK,
            KRL,
            KRM,
            KRN,
            KRT,
            KSH,
            KSH0,
            KSI,
            KSM,
            KSW,
            KUA,
            KUI,
            KUL,
            KUM,
            KUR,
            KUU,
            KUY,
            KYK,
            KYU,
            LAD,
            LAH,
            LAK,
            LAM,
            LAO,
            LAT,
            LAZ,
            LCR,
            LDK,
            LEZ,
            LIJ,
            LIM,
            LIN,
            LIS,
            LJP,
            LKI,
            LMA,
            LMB,
            LMO,
            LMW,
            LOM,
            LRC,
            LSB,
            LSM,
            LTH,
            LTZ,
            LUA,
            LUB,
            LUG,
            LUH,
            LUO,
            LVI,
            MAD,
            MAG,
            MAH,
            MAJ,
            MAK,
            MAL,
            MAM,
            MAN,
            MAP,
            MAR,
            MAW,
            MBN,
            MBO,
            MCH,
            MCR,
            MDE,
            MDR,
            MEN,
            MER,
            MFE,
            MIN,
            MIZ,
            MKD,
            MKR,
            MKW,
            MLE,
            MLG,
            MLN,
            MLR,
            MLY,
            MND,
            MNG,
            MNI,
            MNK,
            MNX,
            MOH,
            MOK,
            MOL,
            MON,
            MOR,
            MOS,
            MRI,
            MTH,
            MTS,
            MUN,
            MUS,
            MWL,
            MWW,
            MYN,
            MZN,
            NAG,
            NAH,
            NAN,
            NAP,
            NAS,
            NAU,
            NAV,
            NCR,
            NDB,
            NDC,
            NDG,
            NDS,
            NEP,
            NEW,
            NGA,
            NGR,
            NHC,
            NIS,
            NIU,
            NKL,
            NKO,
            NLD,
            NOE,
            NOG,
            NOR,
            NOV,
            NSM,
            NSO,
            NTA,
            NTO,
            NYM,
            NYN,
            NZA,
            OCI,
            OCR,
            OJB,
            ORI,
            ORO,
            OSS,
            PAA,
            PAG,
            PAL,
            PAM,
            PAN,
            PAP,
            PAP0,
            PAS,
            PAU,
            PCC,
            PCD,
            PDC,
            PGR,
            PHK,
            PIH,
            PIL,
            PLG,
            PLK,
            PMS,
            PNB,
            POH,
            PON,
            PRO,
            PTG,
            PWO,
            QIN,
            QUC,
            QUH,
            QUZ,
            QVI,
            QWH,
            RAJ,
            RAR,
            RBU,
            RCR,
            REJ,
            RIA,
            RIF,
            RIT,
            RKW,
            RMS,
            RMY,
            ROM,
            ROY,
            RSY,
            RTM,
            RUA,
            RUN,
            RUP,
            RUS,
            SAD,
            SAN,
            SAS,
            SAT,
            SAY,
            SCN,
            SCO,
            SEK,
            SEL,
            SGA,
            SGO,
            SGS,
            SHI,
            SHN,
            SIB,
            SID,
            SIG,
            SKS,
            SKY,
            SCS,
            SLA,
            SLV,
            SML,
            SMO,
            SNA,
            SNA0,
            SND,
            SNH,
            SNK,
            SOG,
            SOP,
            SOT,
            SQI,
            SRB,
            SRD,
            SRK,
            SRR,
            SSL,
            SSM,
            STQ,
            SUK,
            SUN,
            SUR,
            SVA,
            SVE,
            SWA,
            SWK,
            SWZ,
            SXT,
            SXU,
            SYL,
            SYR,
            SYRE,
            SYRJ,
            SYRN,
            SZL,
            TAB,
            TAJ,
            TAM,
            TAT,
            TCR,
            TDD,
            TEL,
            TET,
            TGL,
            TGN,
            TGR,
            TGY,
            THA,
            THT,
            TIB,
            TIV,
            TKM,
            TMH,
            TMN,
            TNA,
            TNE,
            TNG,
            TOD,
            TOD0,
            TPI,
            TRK,
            TSG,
            TUA,
            TUM,
            TUL,
            TUV,
            TVL,
            TWI,
            TYZ,
            TZM,
            TZO,
            UDM,
            UKR,
            UMB,
            URD,
            USB,
            UYG,
            UZB,
            VEC,
            VEN,
            VIT,
            VOL,
            VRO,
            WA,
            WAG,
            WAR,
            WCR,
            WEL,
            WLN,
            WLF,
            WTM,
            XBD,
            XHS,
            XJB,
            XOG,
            XPE,
            YAK,
            YAO,
            YAP,
            YBA,
            YCR,
            YIC,
            YIM,
            ZEA,
            ZGH,
            ZHA,
            ZHH,
            ZHP,
            ZHS,
            ZHT,
            ZND,
            ZUL,
            ZZA
        }

        public enum Language : short
        {
            Default = 0,
            Abaza,
            Abkhazian,
            Acholi,
            Achi,
            Adyghe,
            Afrikaans,
            Afar,
            Agaw,
            Aiton,
            Akan,
            Alsatian,
            Altai,
            Amharic,
            AngloSaxon,
            PhoneticAmerican,
            Arabic,
            Aragonese,
            Aari,
            Rakhine,
            Assamese,
            Asturian,
            Athapaskan,
            Avar,
            Awadhi,
            Aymara,
            Torki,
            Azerbaijani,
            Badaga,
            Banda,
            Baghelkhandi,
            Balkar,
            Balinese,
            Bavarian,
            Baule,
            BatakToba,
            Berber,
            Bench,
            BibleCree,
            Bandjalang,
            Belarusian,
            Bemba,
            Bengali,
            Haryanvi,
            Bagri,
            Bulgarian,
            Bhili,
            Bhojpuri,
            Bikol,
            Bilen,
            Bislama,
            Kanauji,
            Blackfoot,
            Baluchi,
            PaoKaren,
            XXXXX,
            Balti,
            Bambara,
            Bamileke,
            Bosnian,
            BishnupriyaManipuri,
            Breton,
            Brahui,
            BrajBhasha,
            Burmese,
            Bodo,
            Bashkir,
            Burushaski,
            Beti,
            BatakSimalungun,
            Bugis,
            Medumba,
            Kaqchikel,
            Catalan,
            ZamboangaChavacano,
            Cebuano,
            Chechen,
            ChahaGurage,
            Chattisgarhi,
            Chichewa,
            Chukchi,
            Chuukese,
            Choctaw,
            Chipewyan,
            Cherokee,
            Chamorro,
            Chuvash,
            Cheyenne,
            Chiga,
            WesternCham,
            EasternCham,
            Comorian,
            Coptic,
            Cornish,
            Corsican,
            Creoles,
            Cree,
            Carrier,
            CrimeanTatar,
            Kashubian,
            ChurchSlavonic,
            Czech,
            Chittagonian,
            SanBlasKuna,
            Danish,
            Dargwa,
            Dayi,
            WoodsCree,
            German,
            DogriProper,
            Dogri,
            Dhangu,
            DivehiDeprecated,
            Dimli,
            Divehi,
            Zarma,
            Djambarrpuyngu,
            Dangme,
            Dan,
            Dinka,
            Dari,
            Dhuwal,
            Dungan,
            Dzongkha,
            Ebira,
            EasternCree,
            Edo,
            Efik,
            Greek,
            EasternManinkakan,
            English,
            Erzya,
            Spanish,
            CentralYupik,
            Estonian,
            Basque,
            Evenki,
            Even,
            Ewe,
            FrenchAntillean,
            Fang,
            Persian,
            Fanti,
            Finnish,
            Fijian,
            DutchFlemish,
            Fefe,
            ForestNenets,
            Fon,
            Faroese,
            French,
            CajunFrench,
            Frisian,
            Friulian,
            Arpitan,
            Futa,
            Fulah,
            NigerianFulfulde,
            Ga,
            ScottishGaelic,
            Gagauz,
            Galician,
            Garshuni,
            Garhwali,
            Geez,
            Githabul,
            Gilyak,
            Kiribati,
            KpelleGuinea,
            Gilaki,
            Gumuz,
            Gumatj,
            Gogo,
            Gondi,
            Greenlandic,
            Garo,
            Guarani,
            Wayuu,
            Gupapuyngu,
            Gujarati,
            Gusii,
            Haitian,
            Halam,
            Harauti,
            Hausa,
            Hawaiian,
            Haya,
            Hazaragi,
            HammerBanna,
            Herero,
            Hiligaynon,
            Hindi,
            HighMari,
            Hmong,
            HiriMotu,
            Hindko,
            Ho,
            Harari,
            Croatian,
            Hungarian,
            Armenian,
            ArmenianEast,
            Iban,
            Ibibio,
            Igbo,
            Ijo,
            Ido,
            Interlingue,
            Ilokano,
            Interlingua,
            Indonesian,
            Ingush,
            Inuktitut,
            Inupiat,
            PhoneticIPA,
            Irish,
            IrishTraditional,
            Icelandic,
            InariSami,
            Italian,
            Hebrew,
            JamaicanCreole,
            Japanese,
            Javanese,
            Lojban,
            Krymchak,
            Yiddish,
            Ladino,
            Jula,
            Kabardian,
            Kabyle,
            Kachchi,
            Kalenjin,
            Kannada,
            Karachay,
            Georgian,
            Kazakh,
            Makonde,
            Kabuverdianu,
            Kebena,
            Kekchi,
            KhutsuriGeorgian,
            Khakass,
            KhantyKazim,
            Khmer,
            KhantyShurishkar,
            KhamtiShan,
            KhantyVakhi,
            Khowar,
            Kikuyu,
            Kyrgyz,
            Kisii,
            Kirmanjki,
            SouthernKiwai,
            EasternPwoKaren,
            Kokni,
            Kalmyk,
            Kamba,
            Kumaoni,
            Komo,
            Komso,
            KhorasaniTurkic,
            Kanuri,
            Kodagu,
            KoreanOldHangul,
            Konkani,
            Kikongo,
            Komi,
            Kongo,
            KomiPermyak,
            Korean,
            Kosraean,
            KomiZyrian,
            Kpelle,
            Krio,
            Karakalpak,
            Karelian,
            Karaim,
            Karen,
            Koorete,
            Kashmiri,
            Ripuarian,
            Khasi,
            KildinSami,
            SgawKaren,
            Kuanyama,
            Kui,
            Kulvi,
            Kumyk,
            Kurdish,
            Kurukh,
            Kuy,
            Koryak,
            WesternKayah,
            Ladin,
            Lahuli,
            Lak,
            Lambani,
            Lao,
            Latin,
            Laz,
            LCree,
            Ladakhi,
            Lezgi,
            Ligurian,
            Limburgish,
            Lingala,
            Lisu,
            Lampung,
            Laki,
            LowMari,
            Limbu,
            Lombard,
            Lomwe,
            Loma,
            Luri,
            LowerSorbian,
            LuleSami,
            Lithuanian,
            Luxembourgish,
            LubaLulua,
            LubaKatanga,
            Ganda,
            Luyia,
            Luo,
            Latvian,
            Madura,
            Magahi,
            Marshallese,
            Majang,
            Makhuwa,
            Malayalam,
            Mam,
            Mansi,
            Mapudungun,
            Marathi,
            Marwari,
            Mbundu,
            Mbo,
            Manchu,
            MooseCree,
            Mende,
            Mandar,
            Mekan,
            Meru,
            Morisyen,
            Minangkabau,
            Mizo,
            Macedonian,
            Makasar,
            Kituba,
            Male,
            Malagasy,
            Malinke,
            MalayalamReformed,
            Malay,
            Mandinka,
            Mongolian,
            Manipuri,
            Maninka,
            Manx,
            Mohawk,
            Moksha,
            Moldavian,
            Mon,
            Moroccan,
            Mossi,
            Maori,
            Maithili,
            Maltese,
            Mundari,
            Muscogee,
            Mirandese,
            HmongDaw,
            Mayan,
            Mazanderani,
            NagaAssamese,
            Nahuatl,
            Nanai,
            Neapolitan,
            Naskapi,
            Nauruan,
            Navajo,
            NCree,
            Ndebele,
            Ndau,
            Ndonga,
            LowSaxon,
            Nepali,
            Newari,
            Ngbaka,
            Nagari,
            NorwayHouseCree,
            Nisi,
            Niuean,
            Nyankole,
            NKo,
            Dutch,
            Nimadi,
            Nogai,
            Norwegian,
            Novial,
            NorthernSami,
            NorthernSotho,
            NorthernTai,
            Esperanto,
            Nyamwezi,
            NorwegianNynorsk,
            MbembeTigon,
            Occitan,
            OjiCree,
            Ojibway,
            Odia,
            Oromo,
            Ossetian,
            PalestinianAramaic,
            Pangasinan,
            Pali,
            Pampangan,
            Punjabi,
            Palpa,
            Papiamento,
            Pashto,
            Palauan,
            Bouyei,
            Picard,
            PennsylvaniaGerman,
            PolytonicGreek,
            Phake,
            Norfolk,
            Filipino,
            Palaung,
            Polish,
            Piemontese,
            WesternPanjabi,
            Pocomchi,
            Pohnpeian,
            Provencal,
            Portuguese,
            WesternPwoKaren,
            Chin,
            Quiche,
            QuechuaBolivia,
            Quechua,
            QuechuaEcuador,
            QuechuaPeru,
            Rajasthani,
            Rarotongan,
            RussianBuriat,
            RCree,
            Rejang,
            Riang,
            Tarifit,
            Ritarungo,
            Arakwal,
            Romansh,
            VlaxRomani,
            Romanian,
            Romany,
            Rusyn,
            Rotuman,
            Kinyarwanda,
            Rundi,
            Aromanian,
            Russian,
            Sadri,
            Sanskrit,
            Sasak,
            Santali,
            Sayisi,
            Sicilian,
            Scots,
            Sekota,
            Selkup,
            OldIrish,
            Sango,
            Samogitian,
            Tachelhit,
            Shan,
            Sibe,
            Sidamo,
            SilteGurage,
            SkoltSami,
            Slovak,
            NorthSlavey,
            Slavey,
            Slovenian,
            Somali,
            Samoan,
            Sena,
            Shona,
            Sindhi,
            Sinhala,
            Soninke,
            SodoGurage,
            Songe,
            SouthernSotho,
            Albanian,
            Serbian,
            Sardinian,
            Saraiki,
            Serer,
            SouthSlavey,
            SouthernSami,
            SaterlandFrisian,
            Sukuma,
            Sundanese,
            Suri,
            Svan,
            Swedish,
            SwadayaAramaic,
            Swahili,
            Swati,
            Sutu,
            UpperSaxon,
            Sylheti,
            Syriac,
            SyriacEstrangela,
            SyriacWestern,
            SyriacEastern,
            Silesian,
            Tabasaran,
            Tajiki,
            Tamil,
            Tatar,
            THCree,
            DehongDai,
            Telugu,
            Tetum,
            Tagalog,
            Tongan,
            Tigre,
            Tigrinya,
            Thai,
            Tahitian,
            Tibetan,
            Tiv,
            Turkmen,
            Tamashek,
            Temne,
            Tswana,
            TundraNenets,
            Tonga,
            Todo,
            Toma,
            TokPisin,
            Turkish,
            Tsonga,
            TuroyoAramaic,
            Tulu,
            Tumbuka,
            Tuvin,
            Tuvalu,
            Twi,
            Tay,
            Tamazight,
            Tzotzil,
            Udmurt,
            Ukrainian,
            Umbundu,
            Urdu,
            UpperSorbian,
            Uyghur,
            Uzbek,
            Venetian,
            Venda,
            Vietnamese,
            Volapuk,
            Voro,
            Wa,
            Wagdi,
            WarayWaray,
            WestCree,
            Welsh,
            Walloon,
            Wolof,
            Mewati,
            Lu,
            Xhosa,
            Minjangbal,
            Soga,
            KpelleLiberia,
            Sakha,
            Yao,
            Yapese,
            Yoruba,
            YCree,
            YiClassic,
            YiModern,
            Zealandic,
            StandardMoroccanTamazigh,
            Zhuang,
            ChineseHongKongSAR,
            ChinesePhonetic,
            ChineseSimplified,
            ChineseTraditional,
            Zande,
            Zulu,
            Zazaki
        }

        /// <summary>
        /// Values from 1 upward pair with ScriptTable's tag array by position; Unknown is never
        /// produced by ScriptTable.FromValue.
        /// </summary>
        public enum ScriptTag : short
        {
            Unknown = 0,
            /// <summary>
            /// First array entry; unknown script tags also map here.
            /// </summary>
            DFLT,
            adlm,
            aghb,
            ahom,
            arab,
            armi,
            armn,
            avst,
            bali,
            bamu,
            bass,
            batk,
            beng,
            bhks,
            bng2,
            bopo,
            brah,
            brai,
            bugi,
            buhd,
            byzm,
            cakm,
            cans,
            cari,
            cham,
            cher,
            copt,
            cprt,
            cyrl,
            dev2,
            deva,
            dsrt,
            dupl,
            egyp,
            elba,
            ethi,
            geor,
            gjr2,
            glag,
            goth,
            gran,
            grek,
            gujr,
            gur2,
            guru,
            hang,
            hani,
            hano,
            hatr,
            hebr,
            hluw,
            hmng,
            hung,
            ital,
            jamo,
            java,
            kali,
            kana,
            khar,
            khmr,
            khoj,
            knd2,
            knda,
            kthi,
            lana,
            lao,
            latn,
            lepc,
            limb,
            lina,
            linb,
            lisu,
            lyci,
            lydi,
            mahj,
            mand,
            mani,
            marc,
            math,
            mend,
            merc,
            mero,
            mlm2,
            mlym,
            modi,
            mong,
            mroo,
            mtei,
            mult,
            musc,
            mym2,
            mymr,
            narb,
            nbat,
            newa,
            nko,
            ogam,
            olck,
            orkh,
            ory2,
            orya,
            osge,
            osma,
            palm,
            pauc,
            perm,
            phag,
            phli,
            phlp,
            phnx,
            plrd,
            prti,
            rjng,
            runr,
            samr,
            sarb,
            saur,
            sgnw,
            shaw,
            shrd,
            sidd,
            sind,
            sinh,
            sora,
            sund,
            sylo,
            syrc,
            tagb,
            takr,
            tale,
            talu,
            taml,
            tang,
            tavt,
            tel2,
            telu,
            tfng,
            tglg,
            thaa,
            thai,
            tibt,
            tirh,
            tml2,
            ugar,
            vai,
            wara,
            xpeo,
            xsux,
            yi
        }

        #endregion
    }
}
