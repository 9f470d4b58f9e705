/*
 * Holds one piece of a text fragment as placed on a line: the source fragment, its line index, its
 * position among that line's pieces, its text, and whether a word was broken there. Every value
 * except Index is fixed when the object is made.
 */
using System;

namespace C1.FenleVel.Util
{
    internal class TextLineFragInfo
    {
        private IRenderTextFragment _frag;
        private int _lineIndex;
        private int _lineFragIndex;
        private string _text;
        private bool _splitWord;
        private int _index;

        public TextLineFragInfo(IRenderTextFragment frag, int lineIndex, int lineFragIndex, string text, bool splitWord)
        {
            _frag = frag;
            _lineIndex = lineIndex;
            _lineFragIndex = lineFragIndex;
            _text = text;
            _splitWord = splitWord;
            // Index starts at -1 and stays there until a caller assigns it through the Index
            // property.
            _index = -1;
        }

        public IRenderTextFragment Fragment
        {
            get { return _frag; }
        }
        public int LineIndex
        {
            get { return _lineIndex; }
        }
        public int LineFragIndex
        {
            get { return _lineFragIndex; }
        }
        public string Text
        {
            get { return _text; }
        }
        public bool SplitWord
        {
            get { return _splitWord; }
        }
        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }
    }
}
