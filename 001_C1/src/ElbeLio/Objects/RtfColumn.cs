/*
 * Reads and writes a section's column layout in RTF. RtfColumnCollection parses the cols, colno,
 * colw, colsr and colsx control words into RtfColumn items, and each RtfColumn holds one column's
 * width and the space to its right. Lengths read from RTF numbers are divided by 20, turning twips
 * into points. Before writing, BeforeWrite calls WidthsCalculate, which shares the client width
 * left by fixed columns and gaps among the auto-width columns, so Write emits computed widths.
 * Per-column words are written only when some column has a fixed width, and the XML and text
 * read/write overrides do nothing.
 */
using System;
using System.IO;
using System.Xml;

namespace C1.ElbeLio.Objects
{
    /// <summary>
    /// The collection of RtfColumn objects.
    /// </summary>
    internal class RtfColumnCollection : RtfCollection
    {
        #region fields
        /// <summary>
        /// Section-wide gap between columns, written as colsx. It is set from colsx on read,
        /// through AutoSpacing, or by WidthsCalculate to the smallest right spacing.
        /// </summary>
        private float _spacing;
        #endregion

        #region ctor
        internal RtfColumnCollection(RtfSection owner) : base(owner)
        {
			_spacing = 35.45f;
		}
        #endregion

        #region read, write
        /// <summary>
        /// Consumes column control words until it meets one that belongs elsewhere. That element is
        /// handed back with Repeat before returning, so the caller reads it next. Any other exit
        /// leaves the last element consumed.
        /// </summary>
        internal override void Read(RtfReader reader)
        {
            // 1-based number of the column named by the last colno. It is 0 until one is read, so
            // a colw or colsr that comes before any colno is not stored on a column.
            int curret = 0;
            float x = Document.ClientRectangle.Left;

			do
			{
				switch(reader.ElementType)
                {
                    case RtfElementType.NewLine:
						break;

                    case RtfElementType.NameAttribure:
						// endnhere is the only name word accepted here, and Write emits it right
						// after colsx. Any other name ends the column block.
						if(reader.Name != "endnhere")
						{
							reader.Repeat();
							return;
						}
						break;

                    case RtfElementType.NumberAttribure:
				    {
                        RtfNumberElement number = (RtfNumberElement)reader.Element;
                        float value;
                        switch(reader.Name)
						{
                            case "cols":
								// cols appends new auto-width columns to whatever the collection
								// already holds. A count of 0 or less adds none.
								for(int index = 0; index < number.Number; ++index)
								{
                                    Add(new RtfColumn());
								}
                                break;

                            case "colno":
                                curret = number.Number;
                                break;

                            case "colw":
                                // Twips to points: colw2880 gives a width of 144.
                                value = (float)number.Number / 20f;
                                if(curret >= 1 && curret <= Count)
                                {
                                    this[curret - 1].Width = value;
                                }

                                x+= value;
                                // After the width of the last column (colno equal to Count),
                                // reading stops without Repeat. That colw is consumed and the
                                // section reader resumes after it. A colno beyond Count also stops
                                // here, with no width stored.
                                if(curret >= Count)
                                {
                                    return;
                                }
                                break;

                            case "colsr":
                                value = (float)number.Number / 20f;
                                if(curret >= 1 && curret <= Count)
                                {
                                    this[curret - 1].RightSpacing = value;
                                }

                                x += value;
                                break;

                            case "colsx":
                                _spacing = (float)number.Number / 20f;
                                break;

                            default:
                                reader.Repeat();
                                return;
						}
                        break;
				    }

				    case RtfElementType.TextAttribute:
                        // Empty text elements are skipped. Any non-empty text ends the column
                        // block.
                        if(reader.Value != "")
                        {
                            reader.Repeat();
                            return;
                        }
                        break;

                    default:
                        reader.Repeat();
                        return;
				}
			}
			while(reader.Read(false));
		}

        /// <summary>
        /// Always writes cols and colsx. colno, colw and colsr are written per column only when
        /// some column has a fixed width, and colsr is left out after the last column, since only
        /// gaps between columns are written. BeforeWrite must run first so that auto-width columns
        /// carry computed widths.
        /// </summary>
        internal override void Write(RtfWriter writer)
        {
            writer.WriteNumber("cols", Count);
            writer.WriteNumber("colsx", _spacing);
            writer.WriteName("endnhere");
            if(!IsAutomatic)
            {
				for(int index = 0; index < Count; ++index)
				{
                    RtfColumn column = this[index];
                    writer.WriteNumber("colno", index + 1);
                    column.Write(writer);
                    if(index < Count - 1)
                    {
                        writer.WriteNumber("colsr", column.RightSpacing);
                    }
				}
            }
        }

        internal override void Read(XmlReader reader)
        {
        }

        internal override void Write(XmlWriter writer)
        {
        }

        internal override void Read(TextReader reader)
        {
        }

        internal override void Write(TextWriter writer)
        {
        }
        #endregion

        #region public
        /// <summary>
        /// Gets and sets a <see cref="RtfColumn"/> at the specified index.
        /// </summary>
        public new RtfColumn this[int index]
        {
            get
            {
                return (RtfColumn)base[index];
            }
            set
            {
                base[index] = value;
            }
        }

        /// <summary>
        /// Copys the elements of this collection to the specified collection owner.
        /// </summary>
        /// <param name="owner">The collection owner.</param>
        /// <returns>The new collection was created.</returns>
        public override RtfCollection Clone(RtfObject owner)
        {
            // Fills the target section's existing Columns collection and returns that same
            // instance rather than a new one. It is cleared first, then receives a copy of each
            // column made by RtfColumn.Clone.
            if(!(owner is RtfSection))
            {
                throw new FormatException("The owner is RTF section only.");
            }

            RtfColumnCollection columns = ((RtfSection)owner).Columns;
            columns.Clear();
            for(int index = 0; index < Count; index++)
            {
                RtfColumn column = (RtfColumn)this[index].Clone();
                columns.Add(column);
            }
            return columns;
        }

        /// <summary>
        /// Gets and sets the automatic spacing between columns.
        /// </summary>
        public float AutoSpacing
        {
            get
            {
                return _spacing;
            }
            set
            {
                // Negative values are clamped to 0.
                _spacing = Math.Max(value, 0);
            }
        }
        #endregion

        #region internal
        /// <summary>
        /// True when every column is auto-width, which includes an empty collection. Write then
        /// leaves out all per-column data.
        /// </summary>
        internal bool IsAutomatic
        {
            get
            {
                foreach(RtfColumn column in this)
                {
                    if(!column.IsAutoWidth)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        #endregion

        #region before write, override
        internal override void BeforeWrite(ElbeLioDocument document)
        {
            // Widths are computed before the base class prepares the items for writing.
            WidthsCalculate(document);
            base.BeforeWrite (document);
        }

        internal override bool OnValidate(RtfObject value)
        {
            // Only RtfColumn items are admitted, which keeps the casts in the indexer and in Clone
            // valid.
            if(!(value is RtfColumn))
            {
                throw new ArgumentException("Collection for only RtfColumn objects.");
            }
            return base.OnValidate(value);
        }
        #endregion

        #region private
        /// <summary>
        /// Adds up the fixed widths plus the right spacing of every column but the last, then gives
        /// each auto-width column an equal share of what remains of the document client width. The
        /// smallest gap is recorded as the section spacing. Example: client width 500 and two auto
        /// columns, the first with spacing 35.4, leave (500 - 35.4) / 2 = 232.3 per column.
        /// </summary>
        internal void WidthsCalculate(ElbeLioDocument document)
        {
            int autoWidth = 0;
            float width = 0;
            // Tracks the smallest right spacing seen. float.MaxValue means none was seen, as
            // happens with fewer than two columns.
            float maxSpacing = float.MaxValue;
            for(int index = 0; index < Count; index++)
            {
                RtfColumn column = this[index];
                if(column.IsAutoWidth)
                {
                    autoWidth ++;
                }
                else
                {
                    width += column.Width;
                }

                if(index < Count - 1)
                {
                    width += column.RightSpacing;
                    if(maxSpacing > column.RightSpacing)
                    {
                        maxSpacing = column.RightSpacing;
                    }
                }
            }

            // With no auto-width column this float division is by zero and throws nothing; the
            // result is simply never assigned. A negative share becomes 0 in WidthInternal.
            width = (float)(document.ClientRectangle.Width - width) / autoWidth;
            for(int index = 0; index < Count; index++)
            {
                RtfColumn column = this[index];
                if(column.IsAutoWidth)
                {
                    column.WidthInternal = width;
                }
            }

            if(maxSpacing < float.MaxValue)
            {
                _spacing = maxSpacing;
            }
        }
        #endregion
    }

    /// <summary>
    /// Represents a RTF column element.
    /// </summary>
    internal class RtfColumn : RtfObject
    {
        #region fields
        private float _space;
        private float _width;
        /// <summary>
        /// When _autoWidth is true the collection computes the width. _width then holds that
        /// computed value, or -1 before any calculation.
        /// </summary>
        private bool _autoWidth;
        #endregion

        #region ctor
        public RtfColumn()
        {
            Init();
        }

        public RtfColumn(float width)
        {
            Init();
            Width = width;
        }

        /// <summary>
        /// Defaults: auto width, an unset width of -1, and a right gap of 35.4.
        /// </summary>
        private void Init()
        {
            _autoWidth = true;
            _space = 35.4f;
            _width = -1;
        }
        #endregion

        #region public
        /// <summary>
        /// Gets and sets whether the width is automatically calculated and the width is fixed.
        /// </summary>
        public bool IsAutoWidth
        {
            get
            {
                return _autoWidth;
            }
            set
            {
                _autoWidth = value;
            }
        }

        /// <summary>
        /// Gets and sets the width of the fixed width column.
        /// </summary>
        public float Width
        {
            get
            {
                // Auto-width columns report -1 here even after WidthsCalculate has stored a value.
                // WidthInternal returns the computed width.
                return _autoWidth ? -1 : _width;
            }
            set
            {
                // Negative input becomes 0. Only a positive width switches the column to fixed, so
                // setting 0 leaves the auto flag as it was.
                _width = Math.Max(value, 0);
                if(_width > 0)
                {
                    _autoWidth = false;
                }
            }
        }

        /// <summary>
        /// Sets or returns the spacing to the right of the column, written as the \colsr command.
        /// </summary>
        public float RightSpacing
        {
            get
            {
                return _space;
            }
            set
            {
                _space = Math.Max(value, 0);
            }
        }
        #endregion

        #region internal
        /// <summary>
        /// Raw width access used by the collection. It sets _width, clamped to 0 or more, without
        /// changing IsAutoWidth.
        /// </summary>
        internal float WidthInternal
        {
            get
            {
                return _width;
            }
            set
            {
                _width = Math.Max(value, 0);
            }
        }
        #endregion

        #region read, write
        internal override void Read(RtfReader reader)
        {
        }

        internal override void Write(RtfWriter writer)
        {
            // Writes the raw _width, so an auto-width column emits the width computed by
            // WidthsCalculate.
            writer.WriteNumber("colw", _width);
        }

        internal override void Read(XmlReader reader)
        {
        }

        internal override void Write(XmlWriter writer)
        {
        }

        internal override void Read(TextReader reader)
        {
        }

        internal override void Write(TextWriter writer)
        {
        }

        internal override void Reset()
        {
            base.Reset();
            // Init runs after the base reset to restore the column defaults.
            Init();
        }
        #endregion
    }
}
