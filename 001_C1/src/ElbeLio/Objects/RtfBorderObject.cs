/*
 * Holds border settings for an RTF object and moves them to and from RTF control words. The
 * settings are width, colour and style for the top, left, right and bottom edges and for inside
 * horizontal and vertical grid lines. ReadBorder is given a border control word, lets the shared
 * Read loop consume the width, colour and style tokens after it, and stores them on the edge
 * picked by the word's last two letters. On output, BeforeWrite passes every border colour to the
 * document's GetColorIndex, then Write calls WriteBorders, which emits each edge through
 * WriteBorder and Write. Colour numbers in the file are one above the indices the document takes.
 */
using System;
using System.Drawing;

namespace C1.ElbeLio.Objects
{
    internal abstract class RtfBorderObject : RtfObject
	{
		#region fields

        /// <summary>
        /// Each of the six lines, the four outer edges plus the inside horizontal and vertical grid
        /// lines, has its own width, colour and style field.
        /// </summary>
        float _topBorderWidth;
        float _leftBorderWidth;
		float _rightBorderWidth;
		float _bottomBorderWidth;
		float _insideHBorderWidth;
		float _insideVBorderWidth;
		/// <summary>
		/// The space fields are not touched by Init, ReadBorder or WriteBorder; they start at the
		/// field default 0 and change only through their properties.
		/// </summary>
		float _topSpace;
        float _leftSpace;
		float _rightSpace;
		float _bottomSpace;
		Color _topBorderColor;
        Color _leftBorderColor;
		Color _rightBorderColor;
		Color _bottomBorderColor;
		Color _insideHBorderColor;
		Color _insideVBorderColor;
		RtfBorderStyle _topBorderStyle;
        RtfBorderStyle _leftBorderStyle;
		RtfBorderStyle _rightBorderStyle;
		RtfBorderStyle _bottomBorderStyle;
		RtfBorderStyle _insideHBorderStyle;
		RtfBorderStyle _insideVBorderStyle;
		#endregion

        internal RtfBorderObject(RtfObject owner)
            : base(owner)
		{
			this.Init();
		}

        internal RtfBorderObject()
		{
			this.Init();
		}

        /// <summary>
        /// Private and non-virtual, so each class in the hierarchy runs its own Init from its own
        /// constructor and from Reset. A fresh object has width 0, opaque black and Undefined style
        /// on all six lines, which is what DefaultBorder checks for on the outer four.
        /// </summary>
        void Init()
		{
			this._topBorderWidth = 0f;
            this._leftBorderWidth = 0f;
			this._rightBorderWidth = 0f;
			this._bottomBorderWidth = 0f;
			this._insideHBorderWidth = 0f;
			this._insideVBorderWidth = 0f;

			this._topBorderColor = Color.FromArgb( 255, 0, 0, 0 );
			this._leftBorderColor = Color.FromArgb(255, 0, 0, 0);
			this._rightBorderColor = Color.FromArgb(255, 0, 0, 0);
			this._bottomBorderColor = Color.FromArgb(255, 0, 0, 0);
			this._insideHBorderColor = Color.FromArgb(255, 0, 0, 0);
			this._insideVBorderColor = Color.FromArgb(255, 0, 0, 0);

            this._topBorderStyle = RtfBorderStyle.Undefined;
            this._leftBorderStyle = RtfBorderStyle.Undefined;
            this._rightBorderStyle = RtfBorderStyle.Undefined;
            this._bottomBorderStyle = RtfBorderStyle.Undefined;
            this._insideHBorderStyle = RtfBorderStyle.Undefined;
            this._insideVBorderStyle = RtfBorderStyle.Undefined;
		}


        public float TopBorderWidth
		{
            get
            {
                return this._topBorderWidth;
            }
            set
            {
                this._topBorderWidth = value;
            }
		}

        public float LeftBorderWidth
        {
            get
            {
                return this._leftBorderWidth;
            }
            set
            {
                this._leftBorderWidth = value;
            }
        }

        public float RightBorderWidth
        {
            get
            {
                return this._rightBorderWidth;
            }
            set
            {
                this._rightBorderWidth = value;
            }
        }

        public float BottomBorderWidth
        {
			get
			{
                return this._bottomBorderWidth;
			}
			set
			{
                this._bottomBorderWidth = value;
			}
		}

        /// <summary>
        /// The HorizontalGrid and VerticalGrid properties expose the inside-border fields, which
        /// ReadBorder and WriteBorder address with the suffixes "rh" and "rv".
        /// </summary>
        public float HorizontalGridWidth
		{
			get
			{
                return this._insideHBorderWidth;
			}
			set
			{
                this._insideHBorderWidth = value;
			}
		}

        public float VerticalGridWidth
		{
			get
			{
                return this._insideVBorderWidth;
			}
			set
			{
                this._insideVBorderWidth = value;
			}
		}

        public float TopSpace
		{
			get
			{
                return this._topSpace ;
			}
			set
			{
                this._topSpace = value ;
			}
		}

        public float LeftSpace
        {
            get
            {
                return this._leftSpace ;
            }
            set
            {
                this._leftSpace = value;
            }
        }

        public float RightSpace
		{
			get
			{
                return this._rightSpace;
			}
			set
			{
                this._rightSpace = value;
			}
		}

        public float BottomSpace
		{
			get
			{
                return this._bottomSpace;
			}
			set
			{
                this._bottomSpace = value;
			}
		}

        public Color TopBorderColor
		{
			get
			{
                return this._topBorderColor;
			}
			set
			{
                this._topBorderColor = value;
			}
		}

        public Color LeftBorderColor
        {
            get
            {
                return this._leftBorderColor;
            }
            set
            {
                this._leftBorderColor = value;
            }
        }

        public Color RightBorderColor
        {
            get
            {
                return this._rightBorderColor;
            }
            set
            {
                this._rightBorderColor = value;
            }
        }

        public Color BottomBorderColor
        {
			get
			{
                return this._bottomBorderColor;
			}
			set
			{
                this._bottomBorderColor = value;
			}
		}

        public Color HorizontalGridColor
		{
			get
			{
                return this._insideHBorderColor;
			}
			set
			{
                this._insideHBorderColor = value;
			}
		}

        public Color VerticalGridColor
		{
			get
			{
                return this._insideVBorderColor;
			}
			set
			{
                this._insideVBorderColor = value;
			}
		}

        public RtfBorderStyle TopBorderStyle
		{
			get
			{
                return this._topBorderStyle;
			}
			set
			{
                this._topBorderStyle = value;
			}
		}

        public RtfBorderStyle LeftBorderStyle
        {
			get
			{
                return this._leftBorderStyle;
			}
			set
			{
                this._leftBorderStyle = value;
			}
		}

        public RtfBorderStyle RightBorderStyle
        {
			get
			{
                return this._rightBorderStyle;
			}
			set
			{
                this._rightBorderStyle = value;
			}
		}

        public RtfBorderStyle BottomBorderStyle
        {
			get
			{
                return this._bottomBorderStyle;
			}
			set
			{
                this._bottomBorderStyle = value;
			}
		}

        public RtfBorderStyle HorizontalGridStyle
		{
			get
			{
                return this._insideHBorderStyle;
			}
			set
			{
                this._insideHBorderStyle = value;
			}
		}

        public RtfBorderStyle VerticalGridStyle
		{
			get
			{
                return this._insideVBorderStyle;
			}
			set
			{
                this._insideVBorderStyle = value;
			}
		}

        /// <summary>
        /// Applies one style, colour and width to the four outer edges only; the inside grid lines
        /// keep their values.
        /// </summary>
        public void SetRectBorder(RtfBorderStyle style, Color clr, float width)
        {
            RightBorderColor = TopBorderColor = LeftBorderColor = BottomBorderColor = clr;
            RightBorderStyle = TopBorderStyle = LeftBorderStyle = BottomBorderStyle = style;
            RightBorderWidth = TopBorderWidth = LeftBorderWidth = BottomBorderWidth = width;
        }

		internal bool ExistBorder
		{
			get
			{
                // Any positive width counts, grid lines included; style and colour are ignored.
                // The width -1 stored for brdrnone does not count as a border.
                if (TopBorderWidth > 0 ||
                    LeftBorderWidth > 0 ||
                    RightBorderWidth > 0 ||
                    BottomBorderWidth > 0 ||
                    HorizontalGridWidth > 0 ||
                    VerticalGridWidth > 0)
				{
					return true;
				}

				return false;
			}
		}

        internal bool DefaultBorder
		{
			get
			{
                // Only the four outer edges are checked, and each needs width exactly 0 and
                // Undefined style. An edge read from brdrnone has width -1, so it makes this false
                // even though ExistBorder is also false.
                if (TopBorderWidth == 0 &&
                    TopBorderStyle == RtfBorderStyle.Undefined &&
                    LeftBorderWidth == 0 &&
                    LeftBorderStyle == RtfBorderStyle.Undefined &&
                    RightBorderWidth == 0 &&
                    RightBorderStyle == RtfBorderStyle.Undefined &&
                    BottomBorderWidth == 0 &&
                    BottomBorderStyle == RtfBorderStyle.Undefined)
				{
					return true;

				}
				return false;
			}
		}
		#region support methods for border reading and writing
		/// <summary>
		/// Consumes the tokens that follow a border control word until one is not a border
		/// attribute. The starting values are width 0, opaque black and Single style, so a word
		/// with no attributes after it yields a single-style border of width 0.
		/// </summary>
		internal void Read(RtfReader reader, out float width, out Color clr, out RtfBorderStyle style)
		{
			width = 0;
			clr = Color.FromArgb(255, 0, 0, 0);
			style = RtfBorderStyle.Single;
			// If the input runs out, the loop ends and the values gathered so far are returned.
			while (reader.Read(false))
			{
				if (reader.Name == "brdrnone")
				{
					// none border
					width = -1;
                    clr = Color.FromArgb(0, 0, 0, 0);
                    style = RtfBorderStyle.Undefined;
					// Returning at once discards anything read before brdrnone; width -1 keeps
					// WriteBorder from writing this edge and ExistBorder from counting it.
					return;
				}
				else if (reader.Name == "brdrw")
				{
                    ElbeLioDocument.RtfTest(reader.ElementType == RtfElementType.NumberAttribure);
					// brdrw is given in twips; dividing by 20 gives points, so brdrw30 becomes
					// 1.5.
					width = ((RtfNumberElement) reader.Element).Number / 20f;
				}
				else if (reader.Name == "brdrcf")
				{
                    ElbeLioDocument.RtfTest(reader.ElementType == RtfElementType.NumberAttribure);
					// One is subtracted from the colour number in the file to get the index
					// GetColorByIndex takes, and Write adds the 1 back.
					clr = this.Document.GetColorByIndex ( ((RtfNumberElement) reader.Element).Number - 1 );
				}
				else
				{
                    if (reader.ElementType == RtfElementType.NameAttribure)
					{
                        ElbeLioDocument.RtfTest(reader.ElementType == RtfElementType.NameAttribure);
                        // Any name that GetBorderStyle maps to something other than Undefined
                        // replaces the Single default, and the loop goes on reading.
                        RtfBorderStyle t = ElbeLioDocument.GetBorderStyle(reader.Name);
                        if (t != RtfBorderStyle.Undefined)
						{
							// set border style
							style = t;
                            continue;
						}
					}

					// The token belongs to whatever follows the border, so Repeat hands it back to
					// the reader for the caller to process next.
					reader.Repeat ();
					return;
				}
			}
		}

        /// <summary>
        /// Always consumes the attribute tokens, then stores them by the last two letters of name;
        /// for example, brdrt gives "rt" and the top edge. With a suffix that has no case, the
        /// values are dropped. The name must be at least two characters long, or Substring throws.
        /// </summary>
        internal virtual void ReadBorder(RtfReader reader, string name)
        {
            Color clr;
            float width;
            RtfBorderStyle style;
            this.Read(reader, out width, out clr, out style);
            string tmp = name.Substring(name.Length - 2);
            switch(tmp)
            {
                case "rt":
                    this._topBorderColor = clr;
                    this._topBorderWidth = width;
                    this._topBorderStyle = style;
                    break;
                case "rl":
                    this._leftBorderColor = clr;
                    this._leftBorderWidth = width;
                    this._leftBorderStyle = style;
                    break;
                case "rr":
                    this._rightBorderColor = clr;
                    this._rightBorderWidth = width;
                    this._rightBorderStyle = style;
                    break;
                case "rb":
                    this._bottomBorderColor = clr;
                    this._bottomBorderWidth = width;
                    this._bottomBorderStyle = style;
                    break;
                case "rh":
                    this._insideHBorderColor = clr;
                    this._insideHBorderWidth = width;
                    this._insideHBorderStyle = style;
                    break;
                case "rv":
                    this._insideVBorderColor = clr;
                    this._insideVBorderWidth = width;
                    this._insideVBorderStyle = style;
                    break;
            }
        }

		/// <summary>
		/// Writes the style keyword, then brdrw with the width as passed, then brdrcf only for a
		/// non-black colour. Black can be left out because Read falls back to black. The colour
		/// number is the document index plus 1, the reverse of Read.
		/// </summary>
		internal void Write(RtfWriter writer, float width, Color clr, RtfBorderStyle style)
		{
            writer.WriteName ( ElbeLioDocument.GetBorderStyleText(style));
			writer.WriteNumber ( "brdrw", width);
			if (!RtfColor.IsBlack(clr))
			{
                writer.WriteNumber("brdrcf", this.Document.GetColorIndex(clr) + 1);
			}

			return;
		}

        /// <summary>
        /// Picks the edge by the same two-letter suffix as ReadBorder. Only a positive width
        /// produces output: the name, then the attributes from Write. A zero or negative width, or
        /// an unknown suffix that leaves count at 0, writes nothing unless the name starts with
        /// "ts".
        /// </summary>
        internal virtual void WriteBorder(RtfWriter writer, string name)
        {
            float count = 0;
            Color clr = Color.FromArgb(255, 0, 0, 0);
            RtfBorderStyle style = RtfBorderStyle.Single;

            string tmp = name.Substring(name.Length - 2);
            switch (tmp)
            {
                case "rt":
                    clr = this._topBorderColor;
                    count = this._topBorderWidth;
                    style = this._topBorderStyle;
                    break;
                case "rl":
                    clr = this._leftBorderColor;
                    count = this._leftBorderWidth;
                    style = this._leftBorderStyle;
                    break;
                case "rr":
                    clr = this._rightBorderColor;
                    count = this._rightBorderWidth;
                    style = this._rightBorderStyle;
                    break;
                case "rb":
                    clr = this._bottomBorderColor;
                    count = this._bottomBorderWidth;
                    style = this._bottomBorderStyle;
                    break;
                case "rh":
                    clr = this._insideHBorderColor;
                    count = this._insideHBorderWidth;
                    style = this._insideHBorderStyle;
                    break;
                case "rv":
                    clr = this._insideVBorderColor;
                    count = this._insideVBorderWidth;
                    style = this._insideVBorderStyle;
                    break;
            }

            if (count > 0)
            {
                writer.WriteName(name);
                this.Write(writer, count, clr, style);
            }
            else if (name.StartsWith("ts"))
            {
                // Names from WriteBorders start with "brdr", so this bare-name output only happens
                // for callers passing other names.
                writer.WriteName(name);
            }
        }

        /// <summary>
        /// Output order is top, left, bottom, right, then inside horizontal and vertical.
        /// RtfDiagonalObject overrides this, calls it first and appends its diagonals.
        /// </summary>
        internal virtual void WriteBorders(RtfWriter writer)
        {
            // only draw border with width > 0
            // the RTF specification indicates that borders with width 0 are drawn with the
            // width of a hairline
            this.WriteBorder(writer, "brdrt");
            this.WriteBorder(writer, "brdrl");
            this.WriteBorder(writer, "brdrb");
            this.WriteBorder(writer, "brdrr");
            this.WriteBorder(writer, "brdrh");
            this.WriteBorder(writer, "brdrv");
        }

        internal override void Read(RtfReader reader)
		{
		}
		/// <summary>
		/// For this level, writing means emitting only the border words.
		/// </summary>
		internal override void Write(RtfWriter writer)
		{
            this.WriteBorders(writer);
		}
		#endregion

		#region support methods for serialization
		internal override void Read(System.Xml.XmlReader reader)
		{
		}
		internal override void Write(System.Xml.XmlWriter writer)
		{
		}
		#endregion

		/// <summary>
		/// The base reset runs first, then the six lines return to Init's defaults.
		/// </summary>
		internal override void Reset()
		{
			base.Reset();
			this.Init();
		}

		/// <summary>
		/// All six border colours go to GetColorIndex before the base step, black ones included,
		/// although Write only looks up non-black colours on edges with positive width. The results
		/// are discarded, so the calls are made for their effect on the document.
		/// </summary>
		internal override void BeforeWrite(ElbeLioDocument document)
		{
            document.GetColorIndex(this._topBorderColor);
            document.GetColorIndex(this._leftBorderColor);
            document.GetColorIndex(this._bottomBorderColor);
            document.GetColorIndex(this._rightBorderColor);
            document.GetColorIndex(this._insideHBorderColor);
            document.GetColorIndex(this._insideVBorderColor);

			base.BeforeWrite (document);
		}
	}
}
