/*
 * Adds two diagonal lines, forward and backward, each with width, colour and style, on top of the
 * borders, pattern and fill inherited from RtfFilledObject. Its ReadBorder and WriteBorder
 * overrides claim the suffixes "gl" and "gr" and pass every other control word to the base, so one
 * dispatch covers all eight lines. WriteBorders emits the six base lines first and the two
 * diagonals last. BeforeWrite passes the diagonal colours to the document ahead of the base
 * colours.
 */
using System;
using System.Drawing;

namespace C1.ElbeLio.Objects
{
    internal abstract class RtfDiagonalObject : RtfFilledObject
	{
		#region fields
		float _forwardDiagonalWidth;
		float _backwardDiagonalWidth;
		Color _forwardDiagonalColor;
		Color _backwardDiagonalColor;
		RtfBorderStyle _forwardDiagonalStyle;
		RtfBorderStyle _backwardDiagonalStyle;
		#endregion

        internal RtfDiagonalObject(RtfObject owner)
            : base(owner)
		{
			this.Init();
		}

        internal RtfDiagonalObject()
		{
			this.Init();
		}

		/// <summary>
		/// Private, so it runs alongside the base Init calls made by the base constructors rather
		/// than replacing them. Both diagonals start at width 0, opaque black and Undefined style.
		/// </summary>
		void Init()
		{
			this._forwardDiagonalWidth = 0;
			this._backwardDiagonalWidth = 0;
			this._forwardDiagonalColor = Color.FromArgb ( 255, 0, 0, 0);
			this._backwardDiagonalColor = Color.FromArgb ( 255, 0, 0, 0);
			this._forwardDiagonalStyle = RtfBorderStyle.Undefined;
			this._backwardDiagonalStyle = RtfBorderStyle.Undefined;
		}

		public float ForwardDiagonalWidth
		{
			get
			{
				return this._forwardDiagonalWidth ;
			}
			set
			{
				this._forwardDiagonalWidth = value;
			}
		}

		public float BackwardDiagonalWidth
		{
			get
			{
				return this._backwardDiagonalWidth;
			}
			set
			{
				this._backwardDiagonalWidth = value;
			}
		}

		public Color ForwardDiagonalColor
		{
			get
			{
				return this._forwardDiagonalColor;
			}
			set
			{
				this._forwardDiagonalColor = value;
			}
		}

		public Color BackwardDiagonalColor
		{
			get
			{
				return this._backwardDiagonalColor;
			}
			set
			{
				this._backwardDiagonalColor = value;
			}
		}

		public RtfBorderStyle ForwardDiagonalStyle
		{
			get
			{
				return this._forwardDiagonalStyle;
			}
			set
			{
				this._forwardDiagonalStyle = value;
			}
		}

		public RtfBorderStyle BackwardDiagonalStyle
		{
			get
			{
				return this._backwardDiagonalStyle;
			}
			set
			{
				this._backwardDiagonalStyle = value;
			}
		}

        /// <summary>
        /// brdgl ends in "gl" and sets the forward diagonal; brdgr sets the backward one. The
        /// inherited Read loop consumes the attribute tokens. Any other name, such as brdrt, goes
        /// to RtfBorderObject.ReadBorder, which also handles the edges.
        /// </summary>
        internal override void ReadBorder(RtfReader reader, string name)
        {
            string tmp = name.Substring(name.Length - 2);
            switch(tmp)
            {
                case "gl":
                case "gr":
                    Color clr;
                    float width;
                    RtfBorderStyle style;
                    this.Read(reader, out width, out clr, out style);
                    if(tmp.Equals("gl"))
                    {
                        this._forwardDiagonalColor = clr;
                        this._forwardDiagonalWidth = width;
                        this._forwardDiagonalStyle = style;
                    }
                    else
                    {
                        this._backwardDiagonalColor = clr;
                        this._backwardDiagonalWidth = width;
                        this._backwardDiagonalStyle = style;
                    }
                    break;
                default:
                    base.ReadBorder(reader, name);
                    break;
            }
        }

        internal override void WriteBorder(RtfWriter writer, string name)
        {
            string tmp = name.Substring(name.Length - 2);
            switch (tmp)
            {
                case "gl":
                case "gr":
                    float count = 0;
                    Color clr = Color.FromArgb(255, 0, 0, 0);
                    RtfBorderStyle style = RtfBorderStyle.Single;
                    if (tmp.Equals("gl"))
                    {
                        clr = this._forwardDiagonalColor;
                        count = this._forwardDiagonalWidth;
                        style = this._forwardDiagonalStyle;
                    }
                    else
                    {
                        clr = this._backwardDiagonalColor;
                        count = this._backwardDiagonalWidth;
                        style = this._backwardDiagonalStyle;
                    }

                    // Same rule as the base WriteBorder: only a positive width writes the word and
                    // its attributes; otherwise only a name starting with "ts" is written, and it
                    // is written bare.
                    if (count > 0)
                    {
                        writer.WriteName(name);
                        this.Write(writer, count, clr, style);
                    }
                    else if (name.StartsWith("ts"))
                    {
                        writer.WriteName(name);
                    }

                    break;
                default:
                    base.WriteBorder(writer, name);
                    break;
            }
        }

        internal override void WriteBorders(RtfWriter writer)
        {
            base.WriteBorders(writer);
            this.WriteBorder(writer, "brdgl");
            this.WriteBorder(writer, "brdgr");
        }

		/// <summary>
		/// base.Reset runs the reset chain of every base level, so their Init methods run first and
		/// the diagonals are restored last.
		/// </summary>
		internal override void Reset()
		{
			base.Reset();
			this.Init();
		}

		/// <summary>
		/// The diagonal colours reach GetColorIndex before the fill and border colours handled in
		/// base.BeforeWrite.
		/// </summary>
		internal override void BeforeWrite(ElbeLioDocument document)
		{
			document.GetColorIndex(this._forwardDiagonalColor);
			document.GetColorIndex(this._backwardDiagonalColor);

			base.BeforeWrite (document);
		}
	}
}
