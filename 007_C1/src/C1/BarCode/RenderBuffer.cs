/*
 * Collects a barcode as an ordered list of items that can be drawn: bars with a width index and a
 * colour, special S2/S4 bars, and caption markers. Each AppendPattern method checks its whole
 * pattern string first and appends nothing if any character is outside its alphabet. The 93 and
 * 412 patterns alternate black and white across calls, and Reset restarts them. Label characters
 * gather in a text buffer until GuardBar(true) or RenderComplete turns them into a CaptionItem.
 * Leaving a guard section adds a CaptionStartItem marker.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace C1.BarCode
{
    internal sealed class RenderBuffer : IBarcodeRenderBuffer
    {
        private readonly IList<BufferItem> _itemBuffer = new List<BufferItem>();
        private readonly StringBuilder _labelBuffer = new StringBuilder();
        /// <summary>
        /// True between GuardBar(true) and GuardBar(false); it is copied into each BarItem created
        /// meanwhile.
        /// </summary>
        private bool _guardBar;
        /// <summary>
        /// The colour of the next 93 bar; it persists between AppendPattern93 calls until Reset.
        /// </summary>
        private bool _93black = true;
        private bool _412black = true;

        private const char BC412_MAX_WIDTH_CODE = '5';

        /// <summary>
        /// A width is looked up in a width table the caller passes in, so the same items can be
        /// measured at any scale.
        /// </summary>
        public abstract class BufferItem
        {
            public abstract float GetWidth(float[] widths);
        }

        /// <summary>
        /// Stores an index into the caller's width table, not a physical width.
        /// </summary>
        public class BarItem : BufferItem
        {
            private const int DEFAULT_MAX_WIDTH = 4;
            private readonly int _widthIndex;
            public bool Black { get; private set; }
            public bool IsGuardbar { get; private set; }

            public BarItem(int widthIndex, bool isBlack, bool guardBar)
                : this(widthIndex, isBlack, guardBar, DEFAULT_MAX_WIDTH) { }

            public BarItem(int widthIndex, bool isBlack, bool guardBar, int maxWidth)
            {
                _widthIndex = widthIndex;
                Black = isBlack;
                IsGuardbar = guardBar;
            }

            public override float GetWidth(float[] widths)
            {
                return widths[_widthIndex];
            }

            public void ResetBlack()
            {
                Black = true;
            }
        }

        /// <summary>
        /// Digits '0'–'3' give white bars and '4'–'8' give black bars. The table maps both '0' and
        /// '4' to index 0, so for example '6' is a black bar of width index 2.
        /// </summary>
        public bool AppendPattern505(string data505)
        {
            if (!data505.All(c => c >= '0' && c <= '8'))
                return false;

            int[] widths = new int[] { 0, 1, 2, 3, 0, 0, 1, 2, 3 };
            BarItem[] items = (from ch in data505
                               select new BarItem(widths[ch - '0'], ch >= '4', _guardBar)).ToArray();

            AddBufferItems(items);
            return true;
        }

        private void AddBufferItems(IEnumerable items)
        {
            foreach (BufferItem item in items)
                _itemBuffer.Add(item);
        }

        /// <summary>
        /// '1'–'4' become width indices 0–3. Colours alternate from the carried state, so after
        /// "123" starting black, the next call starts with white.
        /// </summary>
        public bool AppendPattern93(string data93)
        {
            if (!data93.All(c => c >= '1' && c <= '4'))
                return false;

            bool black = _93black;
            foreach (char ch in data93)
            {
                BarItem item = new BarItem(ch - '1', black, _guardBar);
                _itemBuffer.Add(item);
                black = !black;
            }

            _93black = black;
            return true;
        }


        /// <summary>
        /// A repeated call with the same state does nothing, so no duplicate caption marker or
        /// flush occurs.
        /// </summary>
        public void GuardBar(bool startEnd)
        {
            if (_guardBar == startEnd)
                return;

            _guardBar = startEnd;
            if (startEnd)
                FlushLabel();
            else
                _itemBuffer.Add(new CaptionStartItem());
        }

        /// <summary>
        /// Only the colour alternation restarts; buffered items, pending label text and the guard
        /// state stay as they are.
        /// </summary>
        public void Reset()
        {
            // Both the 93 and 412 alternations restart.
            _93black = true;
            _412black = true;
        }

        /// <summary>
        /// Turns pending label text into one CaptionItem at the current position in the item list,
        /// then empties the text buffer.
        /// </summary>
        private void FlushLabel()
        {
            if (_labelBuffer.Length > 0)
            {
                _itemBuffer.Add(new CaptionItem(_labelBuffer.ToString()));
                _labelBuffer.Remove(0, _labelBuffer.Length);
            }
        }

        public IEnumerable<BufferItem> Items
        {
            // The result is not the list object itself and is evaluated lazily, so enumerating it
            // later also shows items added since.
            get { return _itemBuffer.Where(_ => true); }
        }

        public class BarItemS2 : BufferItem
        {
            private bool _isStop;
            public bool Tall { get; private set; }

            public BarItemS2(bool tall)
                : this(tall, false)
            {
            }

            public BarItemS2(bool tall, bool isStop)
            {
                Tall = tall;
                _isStop = isStop;
            }

            /// <summary>
            /// A stop bar measures widths[0]; every other bar measures widths[0] + widths[1].
            /// </summary>
            public override float GetWidth(float[] widths)
            {
                if (_isStop)
                    return widths[0];
                else
                    return widths[0] + widths[1];
            }
        }

        public class CaptionItem : BufferItem
        {
            public string Caption { get; private set; }

            public CaptionItem(string caption)
            {
                Caption = caption;
            }

            /// <summary>
            /// Captions take no horizontal space in the item sequence.
            /// </summary>
            public override float GetWidth(float[] widths)
            {
                return 0;
            }
        }

        public class CaptionStartItem : BufferItem
        {
            public override float GetWidth(float[] widths)
            {
                return 0;
            }
        }

        public void AppendLabel(char ch)
        {
            _labelBuffer.Append(ch);
        }

        /// <summary>
        /// Here it is the same as AppendLabel; RenderBufferOmitLabel can suppress the two
        /// separately.
        /// </summary>
        public void AppendChecksumLabel(char ch)
        {
            AppendLabel(ch);
        }

        /// <summary>
        /// Call this once after the last pattern, or label text added after the final
        /// GuardBar(true) is never emitted.
        /// </summary>
        public void RenderComplete()
        {
            FlushLabel();
        }


        public bool AppendPatternS2(string dataS2)
        {
            // A trailing '*' is removed before checking, and it marks only the last remaining bar
            // as the stop bar. Either "*" or "" appends nothing and returns true.
            bool stopMark = dataS2.EndsWith("*");
            int lastIndex = dataS2.Length;
            if (stopMark)
                dataS2 = dataS2.Substring(0, lastIndex - 1);

            if (!dataS2.All(c => c == '0' || c == '1'))
                return false;

            for (int i = 0; i < dataS2.Length; ++i)
            {
                // In "101*" only the third bar gets the stop flag.
                bool isStopItem = (i == dataS2.Length - 1);
                _itemBuffer.Add(new BarItemS2(dataS2[i] == '1', stopMark && isStopItem));
            }
            return true;
        }

        /// <summary>
        /// Every bar uses width index 1; '1' is black and '0' is white.
        /// </summary>
        public bool AppendPatternS(string dataS)
        {
            if (!dataS.All(c => c == '0' || c == '1'))
                return false;

            BarItem[] items = (from ch in dataS
                               select new BarItem(1, ch == '1', _guardBar)).ToArray();

            AddBufferItems(items);
            return true;
        }

        public class BarItemS4 : BufferItem
        {
            private bool _isStop;
            public int Code { get; private set; }

            public BarItemS4(int code)
                : this(code, false)
            {
            }

            public BarItemS4(int code, bool isStop)
            {
                Code = code;
                _isStop = isStop;
            }

            /// <summary>
            /// A stop item is one width wide and the others are two, so "23*" measures 2·w + w.
            /// </summary>
            public override float GetWidth(float[] widths)
            {
                if (_isStop)
                    return widths[0];
                else
                    return 2 * widths[0];
            }
        }

        public bool AppendPatternS4(string dataS4)
        {
            bool stopMark = dataS4.EndsWith("*");
            int lastIndex = dataS4.Length;
            if (stopMark)
                dataS4 = dataS4.Substring(0, lastIndex - 1);

            if (!dataS4.All(c => c >= '0' && c <= '3'))
                return false;

            for (int i = 0; i < dataS4.Length; ++i)
            {
                bool isStopItem = (i == dataS4.Length - 1);
                _itemBuffer.Add(new BarItemS4(dataS4[i] - '0', stopMark && isStopItem));
            }
            return true;
        }

        /// <summary>
        /// Accepts '1'–'5' as width indices 0–4, alternating colours with its own carried state,
        /// kept apart from the 93 state.
        /// </summary>
        public bool AppendPattern412(string data412)
        {
            if (!data412.All(c => c >= '1' && c <= BC412_MAX_WIDTH_CODE))
                return false;

            bool black = _412black;
            foreach (char ch in data412)
            {
                BarItem item = new BarItem(ch - '1', black, _guardBar, 5);
                _itemBuffer.Add(item);
                black = !black;
            }

            _412black = black;
            return true;
        }
    }
}
