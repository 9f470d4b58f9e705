/*
 * Abstract base that keeps a stack of RTF elements, plus font and color stacks for subclasses, and
 * reports the type, name and value of the element on top. It also picks the text encoding for the
 * current character set, falling back to the charset of the font in use and then to a culture's
 * ANSI code page.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Drawing;

namespace C1.ElbeLio
{
    internal abstract class RtfElementFormater : IDisposable
    {
        #region fields
        protected Stack<Font> _fontStack;
        protected Stack<Color> _foreStack;
        protected Stack<RtfElement> _stack;
        protected ElbeLioDocument _document;
        protected int _charSet;
        #endregion
        #region construction & destruction
        public RtfElementFormater(ElbeLioDocument document)
        {
            _document = document;

            _stack = new Stack<RtfElement>();
            _foreStack = new Stack<Color>();
            _fontStack = new Stack<Font>();
        }
        #endregion

        /// <summary>
        /// Zero or negative values read back as 0, which GetEncoding treats as no charset set.
        /// </summary>
        public int CharSet
        {
            get
            {
                if (_charSet > 0)
                    return _charSet;
                return 0;

            }
            set
            {
                _charSet = value;
            }
        }

        #region properties
        /// <summary>
        /// An element's own depth wins unless it is -1; with no element, or depth -1, the stack
        /// count is used.
        /// </summary>
        public int Depth
        {
            get
            {
                if (Element != null && Element.Depth != -1)
                    return Element.Depth;

                return _stack.Count;
            }
        }

        /// <summary>
        /// The most recently pushed element, or null when the stack is empty.
        /// </summary>
        public RtfElement Element
        {
            get
            {
                if (_stack.Count <= 0)
                    return null;
                return (RtfElement)_stack.Peek();
            }
        }

        public RtfElementType ElementType
        {
            get
            {
                if (Element != null)
                    return Element.Type;

                return RtfElementType.Unknown;
            }
        }

        public string Name
        {
            get
            {
                if (Element is RtfNameElement)
                    return ((RtfNameElement)Element).Name;
                return "";
            }
        }

        /// <summary>
        /// Text elements give their text, number elements their number via ToString(); any other
        /// element, or none, gives an empty string.
        /// </summary>
        public string Value
        {
            get
            {
                if (Element is RtfTextElement)
                    return ((RtfTextElement)Element).Text;
                if (Element is RtfNumberElement)
                    return ((RtfNumberElement)Element).Number.ToString();
                return "";
            }
        }

        public ElbeLioDocument Document
        {
            get
            {
                return _document;
            }
        }
        #endregion

        public abstract void Dispose();

    public bool IsDepthCompleted(int depth)
        {
            return false;
        }

        /// <summary>
        /// Without an explicit charset the current font decides. When this instance is an
        /// RtfReader, its Font first replaces the document's current font and its attributes are
        /// saved, so document and reader hold the same font before its charset is read.
        /// </summary>
        public Encoding GetEncoding()
        {
            int charSet = CharSet;
            if (charSet == 0)
            {
                Font font = _document.CurrentFont;
                RtfReader r = this as RtfReader;
                if (r != null)
                {
                    font = r.Font;
                    _document.SetFont(font, false);
                    r.SaveAttributes();
                }

                charSet = font.GdiCharSet;
            }
            return GetEncoding(charSet, _document.CurrentCulture);
        }

        /// <summary>
        /// Maps GDI charset constants to Windows code pages: ANSI to 1252, Shift-JIS to 932,
        /// Hangeul to 949, Johab to 1361, GB2312 to 936, Big5 to 950. Any other charset uses the
        /// ANSI code page of the given culture, or of the current culture when culture is null.
        /// </summary>
        public static Encoding GetEncoding(int charSet, CultureInfo culture)
        {
            switch (charSet)
            {
                case Win32.ANSI_CHARSET:
                    return Encoding.GetEncoding(1252);
                case Win32.SHIFTJIS_CHARSET:
                    return Encoding.GetEncoding(932);
                case Win32.HANGEUL_CHARSET:
                    return Encoding.GetEncoding(949);
                case Win32.JOHAB_CHARSET:
                    return Encoding.GetEncoding(1361);
                case Win32.GB2312_CHARSET:
                    return Encoding.GetEncoding(936);
                case Win32.CHINESEBIG5_CHARSET:
                    {
                        return Encoding.GetEncoding(950);
                    }
                default:
                    return Encoding.GetEncoding((culture ?? CultureInfo.CurrentCulture).TextInfo.ANSICodePage);
            }
        }
    }
}
