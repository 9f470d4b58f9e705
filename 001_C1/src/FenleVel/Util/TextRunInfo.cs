/*
 * Describes placed text runs, each a string paired with a RectangleD. TextWordsRunInfo adds a list
 * of word offsets and character positions, which starts empty. FoundTextEntry collects runs in the
 * order they are added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace C1.FenleVel.Util
{
    [Serializable]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class TextRunInfo
    {
        string _text;
        RectangleD _rc;

        public TextRunInfo(string text, RectangleD rc)
        {
            _text = text;
            _rc = rc;
        }

        public string Text
        {
            get { return _text; }
        }

        public RectangleD Rectangle
        {
            get { return _rc; }
            // Code outside the assembly can only read the rectangle; the text is never replaced
            // after construction.
            internal set { _rc = value; }
        }
    }

    [Serializable]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class TextWordsRunInfo : TextRunInfo
    {
        private List<WordInfo> _words;

        public TextWordsRunInfo(string text, RectangleD rc)
            : base(text, rc)
        {
            _words = new List<WordInfo>();
        }

        public List<WordInfo> Words
        {
            // Returns the live list, so callers fill in word entries by adding to it directly.
            get { return _words; }
        }

        [Serializable]
        public struct WordInfo
        {
            public double Offset; // Offset value relative to the base point (in points).
            public int Position; // Char position relative to the text.
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class FoundTextEntry
    {
        private List<TextRunInfo> _runs;

        public FoundTextEntry()
        {
            _runs = new List<TextRunInfo>();
        }

        /// <summary>
        /// The arguments come rectangle first, which is the reverse of the TextRunInfo
        /// constructor's order.
        /// </summary>
        public void AddRun(RectangleD rc, string text)
        {
            _runs.Add(new TextRunInfo(text, rc));
        }

        public TextRunInfo[] GetRuns()
        {
            // ToArray builds a new array, so changing it leaves the stored list alone, though the
            // run objects themselves are shared.
            return _runs.ToArray();
        }
    }
}
