/*
 * Token types for an RTF stream. Each element reports its kind through Type and carries a Depth
 * that starts at -1, and ToString writes the element back as RTF text. A group element stands for
 * either an opening or a closing brace, switched by Closed. The attribute elements carry a text
 * value, a control word name, or a name with an integer.
 */
namespace C1.ElbeLio
{
    internal abstract class RtfElement
    {
        /// <summary>
        /// Stays -1 until Depth is assigned; no constructor here sets a real depth.
        /// </summary>
        private int _depth;
        public RtfElement()
        {
            _depth = -1;
        }

        internal int Depth
        {
            get
            {
                return _depth;
            }
            set
            {
                _depth = value;
            }
        }

        public abstract RtfElementType Type
        {
            get;
        }
    }

    internal class RtfNewLineElement : RtfElement
    {
        public RtfNewLineElement() : base() { }

        public override RtfElementType Type
        {
            get
            {
                return RtfElementType.NewLine;
            }
        }

        /// <summary>
        /// Writes the platform line break from Environment.NewLine, not a fixed character.
        /// </summary>
        public override string ToString()
        {
            return System.Environment.NewLine;
        }
    }

    internal class RtfSemicolonElement : RtfElement
    {
        public RtfSemicolonElement()
            : base()
        {
        }

        public override RtfElementType Type
        {
            get
            {
                return RtfElementType.Semicolon;
            }
        }

        public override string ToString()
        {
            return ";";
        }
    }

    /// <summary>
    /// One class covers both braces: ToString prints "{" while Closed is false and "}" once it is
    /// set.
    /// </summary>
    internal class RtfGroupElement : RtfElement
    {
        /// <summary>
        /// _position is fixed at construction and has no setter; _closed starts false and changes
        /// only through Closed.
        /// </summary>
        private long _position;
        private bool _closed;

        public RtfGroupElement(long position) : base()
        {
            _position = position;
            _closed = false;
        }

        internal long Position
        {
            get
            {
                return _position;
            }
        }

        internal bool Closed
        {
            get
            {
                return _closed;
            }
            set
            {
                _closed = value;
            }
        }

        public override RtfElementType Type
        {
            get
            {
                return RtfElementType.OrdinaryGroup;
            }
        }

        public override string ToString()
        {
            if (!_closed)
                return "{";
            return "}";
        }
    }

    internal class RtfSpecificGroupElement : RtfGroupElement
    {
        public RtfSpecificGroupElement(long position) : base(position) { }

        public override RtfElementType Type
        {
            get
            {
                return RtfElementType.SpecificGroup;
            }
        }

        /// <summary>
        /// The opening form includes the \* marker and ends with a backslash, so a following name
        /// element prints straight after it. The closing form is the same plain brace an ordinary
        /// group prints.
        /// </summary>
        public override string ToString()
        {
            if (!Closed)
                return "{\\*\\";
            return "}";
        }
    }

    internal abstract class RtfAttributeElement : RtfElement
    {
        public RtfAttributeElement() : base() { }

        /// <summary>
        /// Boxes the int of a number element or returns the string of a text element. A plain
        /// RtfNameElement gives null, because its name is not treated as a value.
        /// </summary>
        public object Value
        {
            get
            {
                if (this is RtfNumberElement)
                    return ((RtfNumberElement)this).Number;
                if (this is RtfTextElement)
                    return ((RtfTextElement)this).Text;
                return null;
            }
        }
    }

    internal class RtfTextElement : RtfAttributeElement
    {
        private string _value;

        public RtfTextElement(string value)
        {
            _value = value;
        }

        public string Text
        {
            get
            {
                return _value;
            }
        }

        public override RtfElementType Type
        {
            get
            {
                return RtfElementType.TextAttribute;
            }
        }

        public override string ToString()
        {
            return _value;
        }
    }

    internal class RtfNameElement : RtfAttributeElement
    {
        private string _name;

        public RtfNameElement(string name)
        {
            _name = name;
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        public override RtfElementType Type
        {
            get
            {
                return RtfElementType.NameAttribure;
            }
        }

        public override string ToString()
        {
            return _name;
        }
    }

    /// <summary>
    /// Derives from RtfNameElement, so it also has a Name, but Value returns the number, not the
    /// name.
    /// </summary>
    internal class RtfNumberElement : RtfNameElement
    {
        private int _value;

        public RtfNumberElement(string name, int value) : base(name)
        {
            _value = value;
        }

        public int Number
        {
            get
            {
                return _value;
            }
        }

        public override RtfElementType Type
        {
            get
            {
                return RtfElementType.NumberAttribure;
            }
        }

        /// <summary>
        /// Joins name and number without a backslash: "fs" with 24 gives "fs24", and with -1 gives
        /// "fs-1".
        /// </summary>
        public override string ToString()
        {
            return base.Name.ToString() + _value.ToString();
        }
    }
}
