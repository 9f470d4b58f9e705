/*
 * Adds background shading to a bordered RTF object: a pattern plus a foreground and background
 * colour, read from and written as RTF shading control words. ReadFilling and ReadPattern test the
 * reader's current token against a caller-given prefix and return true when it matched, so a
 * caller can try each in turn. WriteFilling and WritePattern take a prefix and the values to
 * write, but a value set on this object itself replaces the passed one. Write emits borders, then
 * pattern, then fill colours with an empty prefix. BeforeWrite passes the non-transparent fill
 * colours to the document before the border colours.
 */
using System;
using System.Drawing;

namespace C1.ElbeLio.Objects
{
    internal abstract class RtfFilledObject : RtfBorderObject
	{
		#region fields
        RtfPatternType _pattern;
        Color _foreFilling;
        Color _backFilling;
		#endregion

        internal RtfFilledObject(RtfObject owner)
            : base(owner)
		{
			this.Init();
		}

        internal RtfFilledObject()
		{
			this.Init();
		}

		/// <summary>
		/// The defaults mean no filling: Automatic pattern and white with alpha 0 for both colours.
		/// HasFilling is false in this state, and the A &gt; 0 tests in WriteFilling treat these
		/// fields as unset.
		/// </summary>
		private void Init()
		{
			this._pattern = RtfPatternType.Automatic;
            this._foreFilling = Color.FromArgb(0, 255, 255, 255);
            this._backFilling = Color.FromArgb(0, 255, 255, 255);
		}

		public virtual Color ForeFilling
		{
			get
			{
				return this._foreFilling;
			}
			set
			{
				this._foreFilling = value;
			}
		}

        public virtual Color BackFilling
		{
			get
			{
				return this._backFilling;
			}
			set
			{
				this._backFilling = value;
			}
		}

		public virtual RtfPatternType Pattern
		{
			get
			{
				return this._pattern;
			}
			set
			{
				this._pattern = value;
			}
		}

		/// <summary>
		/// Returns true when either fill is not transparent or a pattern is set.
		/// </summary>
		internal bool HasFilling
		{
			get
			{
				if (!RtfColor.IsTransparent ( this._backFilling) || !RtfColor.IsTransparent (this._foreFilling))
				{
					return true;
				}

				if (this._pattern != RtfPatternType.Automatic)
				{
					return true;
				}

				return false;
			}
		}


        #region support methods for filling/border/pattern reading & writing
        /// <summary>
        /// Only a numeric token is considered, and the reader is not advanced. With prefix "cl",
        /// clcfpat3 or clcfpatraw3 sets the foreground to colour index 2, and the cbpat forms set
        /// the background. Any other token returns false.
        /// </summary>
        internal bool ReadFilling(RtfReader reader, string name)
		{
            RtfNumberElement ele = reader.Element as RtfNumberElement;
            if (ele != null)
            {
                if (reader.Name == name + "cfpat" || reader.Name == name + "cfpatraw")
                {
                    this._foreFilling = this.Document.GetColorByIndex(ele.Number - 1);
                    return true;
                }
                else if (reader.Name == name + "cbpat" || reader.Name == name + "cbpatraw")
                {
                    this._backFilling = this.Document.GetColorByIndex(ele.Number - 1);
                    return true;
                }
            }
			return false;
		}

        /// <summary>
        /// Takes its values from the virtual ForeFilling and BackFilling, so an override of those
        /// properties decides what gets written.
        /// </summary>
        internal void WriteFilling(RtfWriter writer, string name)
		{
            WriteFilling(writer, name, ForeFilling, BackFilling);
		}

        /// <summary>
        /// Nothing is written when backFilling is transparent, even if foreFilling is not.
        /// </summary>
        internal void WriteFilling(RtfWriter writer, string name, Color foreFilling, Color backFilling)
		{
			if (!RtfColor.IsTransparent(backFilling))
			{
                // if the color is supposed to be written as is or we already overided by the field _forefilling/_backfilling (not automatically)
                string attr = (string.IsNullOrEmpty(name)) ? "raw" : string.Empty;
                // A foreground set on this object (alpha above 0) replaces the passed one and
                // drops the "raw" suffix. With an empty prefix, an opaque passed colour and a
                // transparent field give cfpatraw, while an opaque field gives cfpat. With a
                // non-empty prefix, the suffix is always empty.
                if (this._foreFilling.A > 0)
				{
                    foreFilling = this._foreFilling;
                    attr = string.Empty;
				}

                // A foreground that is still transparent writes nothing; the number written is one
                // above the GetColorIndex result, the reverse of ReadFilling.
                if (foreFilling.A > 0)
                {
                    writer.WriteNumber(name + "cfpat" + attr, this.Document.GetColorIndex(foreFilling) + 1);
                }

                // The suffix is decided again for the background, independently of what happened
                // to the foreground.
                attr = (string.IsNullOrEmpty(name)) ? "raw" : string.Empty;
                if (this._backFilling.A > 0)
                {
                    backFilling = this._backFilling;
                    attr = string.Empty;
                }

                if (backFilling.A > 0)
                {
                    writer.WriteNumber(name + "cbpat" + attr, this.Document.GetColorIndex(backFilling) + 1);
                }
			}
		}

        /// <summary>
        /// Tries the current token as a pattern word with the given prefix; "shading" is matched
        /// without the prefix. The reader is not advanced, and false means the token was not a
        /// pattern word.
        /// </summary>
        internal bool ReadPattern(RtfReader reader, string name)
        {
            RtfNumberElement ele = reader.Element as RtfNumberElement;
            if (ele != null) // deal with those patterns specified as a number, match them using the Math.Round method
            {
                if (reader.Name == "shading" || reader.Name == name + "shdng" || reader.Name == name + "shdngraw")
                {
                    // Shading is in hundredths of a percent, rounded to the nearest multiple of
                    // 250: 1234 / 250 = 4.936, which rounds to 5, times 250 gives 1250 and
                    // Percent12_5. Math.Round rounds halves to even, so 375 and 625 both become
                    // 500.
                    switch ((int)Math.Round(ele.Number / 250.0d) * 250)
                    {
                         case 10000:
                            _pattern = RtfPatternType.Solid;
                            break;
                        case 250:
                            _pattern = RtfPatternType.Percent2_5;
                            break;
                        case 500:
                            _pattern = RtfPatternType.Percent5;
                            break;
                        case 750:
                            _pattern = RtfPatternType.Percent7_5;
                            break;
                        case 1000:
                            _pattern = RtfPatternType.Percent10;
                            break;
                        case 1250:
                            _pattern = RtfPatternType.Percent12_5;
                            break;
                        case 1500:
                            _pattern = RtfPatternType.Percent15;
                            break;
                        case 1750:
                            _pattern = RtfPatternType.Percent17_5;
                            break;
                        case 2000:
                            _pattern = RtfPatternType.Percent20;
                            break;
                        case 2250:
                            _pattern = RtfPatternType.Percent22_5;
                            break;
                        case 2500:
                            _pattern = RtfPatternType.Percent25;
                            break;
                        case 2750:
                            _pattern = RtfPatternType.Percent27_5;
                            break;
                        case 3000:
                            _pattern = RtfPatternType.Percent30;
                            break;
                        case 3250:
                            _pattern = RtfPatternType.Percent32_5;
                            break;
                        case 3500:
                            _pattern = RtfPatternType.Percent35;
                            break;
                        case 3750:
                            _pattern = RtfPatternType.Percent37_5;
                            break;
                        case 4000:
                            _pattern = RtfPatternType.Percent40;
                            break;
                        case 4250:
                            _pattern = RtfPatternType.Percent42_5;
                            break;
                        case 4500:
                            _pattern = RtfPatternType.Percent45;
                            break;
                        case 4750:
                            _pattern = RtfPatternType.Percent47_5;
                            break;
                        case 5000:
                            _pattern = RtfPatternType.Percent50;
                            break;
                        case 5250:
                            _pattern = RtfPatternType.Percent52_5;
                            break;
                        case 5500:
                            _pattern = RtfPatternType.Percent55;
                            break;
                        case 5750:
                            _pattern = RtfPatternType.Percent57_5;
                            break;
                        case 6000:
                            _pattern = RtfPatternType.Percent60;
                            break;
                        case 6250:
                            _pattern = RtfPatternType.Percent62_5;
                            break;
                        case 6500:
                            _pattern = RtfPatternType.Percent65;
                            break;
                        case 6750:
                            _pattern = RtfPatternType.Percent67_5;
                            break;
                        case 7000:
                            _pattern = RtfPatternType.Percent70;
                            break;
                        case 7250:
                            _pattern = RtfPatternType.Percent72_5;
                            break;
                        case 7500:
                            _pattern = RtfPatternType.Percent75;
                            break;
                        case 7750:
                            _pattern = RtfPatternType.Percent77_5;
                            break;
                        case 8000:
                            _pattern = RtfPatternType.Percent80;
                            break;
                        case 8250:
                            _pattern = RtfPatternType.Percent82_5;
                            break;
                        case 8500:
                            _pattern = RtfPatternType.Percent85;
                            break;
                        case 8750:
                            _pattern = RtfPatternType.Percent87_5;
                            break;
                        case 9000:
                            _pattern = RtfPatternType.Percent90;
                            break;
                        case 9250:
                            _pattern = RtfPatternType.Percent92_5;
                            break;
                        case 9500:
                            _pattern = RtfPatternType.Percent95;
                            break;
                        case 9750:
                            _pattern = RtfPatternType.Percent97_5;
                            break;
                    }

                    // True is returned whenever the name matched, even if no case did. Values of
                    // 125 or less, and values above 10125, leave the pattern unchanged.
                    return true;
                }
            }
            else if (reader.Element is RtfNameElement) // deal with those patterns that require name identifying
            {
                // Each named pattern accepts the prefixed word and its "raw" variant; any other
                // name falls through to false.
                if (reader.Name == name + "bgdkhoriz" || reader.Name == name + "bgdkhorizraw")
                {
                    _pattern = RtfPatternType.DarkHorizontal;
                    return true;
                }
                else if (reader.Name == name + "bgdkvert" || reader.Name == name + "bgdkvertraw")
                {
                    _pattern = RtfPatternType.DarkVertical;
                    return true;
                }
                else if (reader.Name == name + "bgdkfdiag" || reader.Name == name + "bgdkfdiagraw")
                {
                    _pattern = RtfPatternType.DarkForwardDiagonal;
                    return true;
                }
                else if (reader.Name == name + "bgdkbdiag" || reader.Name == name + "bgdkbdiagraw")
                {
                    _pattern = RtfPatternType.DarkBackwardDiagonal;
                    return true;
                }
                else if (reader.Name == name + "bgdkcross" || reader.Name == name + "bgdkcrossraw")
                {
                    _pattern = RtfPatternType.DarkCross;
                    return true;
                }
                else if (reader.Name == name + "bgdkdcross" || reader.Name == name + "bgdkdcrossraw")
                {
                    _pattern = RtfPatternType.DarkDiagonalCross;
                    return true;
                }
                else if (reader.Name == name + "bghoriz" || reader.Name == name + "bghorizraw")
                {
                    _pattern = RtfPatternType.Horizontal;
                    return true;
                }
                else if (reader.Name == name + "bgvert" || reader.Name == name + "bgvertraw")
                {
                    _pattern = RtfPatternType.Vertical;
                    return true;
                }
                else if (reader.Name == name + "bgfdiag" || reader.Name == name + "bgfdiagraw")
                {
                    _pattern = RtfPatternType.ForwardDiagonal;
                    return true;
                }
                else if (reader.Name == name + "bgbdiag" || reader.Name == name + "bgbdiagraw")
                {
                    _pattern = RtfPatternType.BackwardDiagonal;
                    return true;
                }
                else if (reader.Name == name + "bgcross" || reader.Name == name + "bgcrossraw")
                {
                    _pattern = RtfPatternType.Cross;
                    return true;
                }
                else if (reader.Name == name + "bgdcross" || reader.Name == name + "bgdcrossraw")
                {
                    _pattern = RtfPatternType.DiagonalCross;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Takes its value from the virtual Pattern property.
        /// </summary>
        internal void WritePattern(RtfWriter writer, string name)
        {
            WritePattern(writer, name, Pattern);
        }

		internal void WritePattern(RtfWriter writer, string name, RtfPatternType pattern)
		{
			// Nothing is written when the passed pattern is Automatic, whatever this object's own
			// pattern is. Otherwise, a non-Automatic pattern set on this object replaces the
			// passed one and drops the "raw" suffix.
			if (pattern != RtfPatternType.Automatic)
			{
                string attr = string.IsNullOrEmpty(name) ? "raw" : string.Empty;
                if (this._pattern != RtfPatternType.Automatic)
				{
					pattern = this._pattern;
					attr = string.Empty;
				}

                // An empty prefix puts numeric shading under the plain shading word, and a
                // non-empty prefix always has an empty suffix, so shdngraw is never produced.
                // Prefix "cl" gives clshdng.
                string tag = name.Length > 0 ? name + "shdng" + attr : "shading";
				switch (pattern)
				{
				case RtfPatternType.Solid:
					writer.WriteNumber ( tag, 10000);
					break ;
				case RtfPatternType.Percent2_5:
				case RtfPatternType.Percent5:
				case RtfPatternType.Percent10:
				case RtfPatternType.Percent20:
				case RtfPatternType.Percent25:
				case RtfPatternType.Percent30:
				case RtfPatternType.Percent40:
				case RtfPatternType.Percent50:
				case RtfPatternType.Percent60:
				case RtfPatternType.Percent70:
				case RtfPatternType.Percent75:
				case RtfPatternType.Percent80:
				case RtfPatternType.Percent90:
				case RtfPatternType.Percent7_5:
				case RtfPatternType.Percent12_5:
				case RtfPatternType.Percent15:
				case RtfPatternType.Percent17_5:
				case RtfPatternType.Percent22_5:
				case RtfPatternType.Percent27_5:
				case RtfPatternType.Percent32_5:
				case RtfPatternType.Percent35:
				case RtfPatternType.Percent37_5:
				case RtfPatternType.Percent42_5:
				case RtfPatternType.Percent45:
				case RtfPatternType.Percent47_5:
				case RtfPatternType.Percent52_5:
				case RtfPatternType.Percent55:
				case RtfPatternType.Percent57_5:
				case RtfPatternType.Percent62_5:
				case RtfPatternType.Percent65:
				case RtfPatternType.Percent67_5:
				case RtfPatternType.Percent72_5:
				case RtfPatternType.Percent77_5:
				case RtfPatternType.Percent82_5:
				case RtfPatternType.Percent85:
				case RtfPatternType.Percent87_5:
				case RtfPatternType.Percent92_5:
				case RtfPatternType.Percent95 :
				case RtfPatternType.Percent97_5:
					// Derives the number from the enum name: Percent12_5 loses its seven-letter
					// prefix to give "12_5", then "12.5", then 12.5 × 100 = 1250. The invariant
					// culture keeps the decimal point independent of locale, and renaming these
					// members would break this parse.
					float rate = Convert.ToSingle (pattern.ToString().Substring(7).Replace('_', '.'), System.Globalization.CultureInfo.InvariantCulture);
					writer.WriteNumber ( tag, (int) Math.Round( rate * 100));
					break ;
				case RtfPatternType.DarkHorizontal:
					writer.WriteName (name + "bgdkhoriz" + attr);
					break;
				case RtfPatternType.DarkVertical:
					writer.WriteName (name + "bgdkvert" + attr);
					break;
				case RtfPatternType.DarkForwardDiagonal:
					writer.WriteName (name + "bgdkfdiag" + attr);
					break;
				case RtfPatternType.DarkBackwardDiagonal:
					writer.WriteName (name + "bgdkbdiag" + attr);
					break ;
				case RtfPatternType.DarkCross:
					writer.WriteName (name + "bgdkcross" + attr);
					break;
				case RtfPatternType.DarkDiagonalCross:
					writer.WriteName (name + "bgdkdcross" + attr);
					break ;
				case RtfPatternType.Horizontal:
					writer.WriteName (name + "bghoriz" + attr);
					break;
				case RtfPatternType.Vertical:
					writer.WriteName (name + "bgvert" + attr);
					break ;
				case RtfPatternType.ForwardDiagonal:
					writer.WriteName (name + "bgfdiag" + attr);
					break;
				case RtfPatternType.BackwardDiagonal:
					writer.WriteName (name + "bgbdiag" + attr);
					break;
				case RtfPatternType.Cross:
					writer.WriteName (name + "bgcross" + attr);
					break;
				case RtfPatternType.DiagonalCross:
					writer.WriteName (name + "bgdcross" + attr);
					break;
				}
			}
		}
		#endregion

		#region support methods for border/filling/pattern reading & writing
		internal override void Read(RtfReader reader)
		{
		}

		/// <summary>
		/// Output order is borders, then pattern, then fill colours, each with an empty prefix.
		/// </summary>
		internal override void Write(RtfWriter writer)
		{
			base.Write (writer);
            WritePattern(writer, "");
            WriteFilling(writer, "");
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
		/// The base reset runs first, then the pattern and both colours return to their unset
		/// defaults.
		/// </summary>
		internal override void Reset()
		{
			base.Reset ();
			this.Init();
		}

		internal override void BeforeWrite(ElbeLioDocument document)
		{
			// now process filling colors, so if this is called 
			// elsewhere, the filling colors are processed anyway
			if (!RtfColor.IsTransparent(_foreFilling))
			{
				document.GetColorIndex(_foreFilling);
			}
			if (!RtfColor.IsTransparent(_backFilling))
			{
				document.GetColorIndex(_backFilling);
			}

			// The fill colours reach the document before the border colours handled by the base.
			base.BeforeWrite(document);
		}
	}
}
