/*
 * Holds one entry of an RTF font table: a font number, a name, a character set, a family keyword,
 * a panose string and an alternate name. An entry is either built from a System.Drawing Font or
 * filled by Read from an RtfReader. When Read reaches the entry's closing group, it creates a
 * 12-pixel regular Font from the name it read, or from the family if no name was read.
 * SetFontMetrics works out pitch, family and panose from a FontSubSet looked up for the font, or
 * from built-in byte arrays when that lookup fails, and takes the charset from the Font.
 * RtfFamily, RtfPanose and the Font getter compute missing values on first use, and the entry is
 * written as an RTF group or as a WordML font element.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using C1.Util;

namespace C1.ElbeLio.Objects
{
	// Represents a font table entry
	internal class RtfFont : RtfObject
	{
		/// <summary>
		/// Null until Init, SetFont or Read assigns it, or until the Font getter creates an
		/// approximate font.
		/// </summary>
		private Font _font;
		private int _number;
		private string _fontName;
		private byte _charSet;
		/// <summary>
		/// Panose as uppercase hex with two characters per byte, so a ten-byte array gives a
		/// 20-character string.
		/// </summary>
		private string _panose;
		/// <summary>
		/// RTF family keyword without its leading f, such as roman or swiss; Write adds the f back.
		/// </summary>
		private string _family;
		private bool _fixedPitch;
		/// <summary>
		/// Alternate font name read from a falt group; Write emits it only when it is set.
		/// </summary>
		private string _falt;
		/// <summary>
		/// Cached subset lookup; SetFont clears it so that SetFontMetrics looks the subset up again
		/// for the new font.
		/// </summary>
		private FontSubSet _fss;

		public RtfFont(Font font)
		{
			Init(font);
		}

		internal RtfFont()
		{
		}

		internal RtfFont(Font font, FontSubSet fss)
		{
			_fss = fss;
			Init(font);
		}

		private void Init(Font font)
		{
			// The original font name wins over the resolved name, so the table keeps the requested
			// name even when the system substituted another face.
			_fontName = font.Name;
			if(!string.IsNullOrEmpty(font.OriginalFontName))
			{
				_fontName = font.OriginalFontName;
			}

			_font = font;
			SetFontMetrics(font.Style);
		}

		// Font number.
		public int Number
		{
			get { return _number; }
			internal set { _number = value; }
		}

		// Character set
		public int CharSet
		{
			get { return _charSet; }
			internal set { _charSet = (byte)value; }
		}

		internal string Name
		{
			// Once a Font exists its resolved name is returned, so the stored _fontName shows only
			// before that; the setter changes only _fontName.
			get 
			{
				if(_font == null)
				{ 
					return _fontName;
				}
				return _font.Name; 
			}
			set 
			{
				_fontName = value;
			}
		}

		internal Font Font
		{
			get 
			{ 
				// On first access with no font set, a 12-pixel regular font is built from Name and
				// the stored charset, and metrics are derived from it.
				if(_font == null)
				{
					FontStyle fs = FontStyle.Regular;
					_font = GetAproximateFont(12, fs);
					SetFontMetrics(fs);
				}
				return _font; 
			}
			private set { _font = value; }
		}

		public Font GetAproximateFont(float fontSize, FontStyle style)
		{
			// The size is in pixels and _charSet is passed as the GDI charset; a new Font is
			// created on every call and nothing caches it.
			return new Font(Name, fontSize, style, GraphicsUnit.Pixel, _charSet);
		}

		// Encapsulates a Windows Drawing.Font
		internal void SetFont(Font font)
		{
			// Only a font whose name (original name first) equals this entry's name is accepted,
			// so the font number stays tied to the same face.
			if(!Matches(font))
				throw new ArgumentException();

			Font = font;
			// Clearing the cached subset and passing reset true make SetFontMetrics recompute
			// family, panose and charset from the new font instead of keeping the old values.
			_fss = null;
			SetFontMetrics(font.Style, true);
		}

		internal bool Matches(Font font)
		{
			string fontName = font.Name;
			if(!string.IsNullOrEmpty(font.OriginalFontName))
			{
				fontName = font.OriginalFontName;
			}

			// string.Equals compares ordinally, so a name that differs only in case does not
			// match.
			return	_fontName.Equals(fontName);
		}

		// Read this object from a reader
		internal override void Read(RtfReader reader)
		{
			// Starting with an empty name lets the first top-level text become the name; the
			// family stays nil if no family keyword appears.
			_fontName = "";
			_family = "nil";

			// lev is the depth of the font's own group: keywords at that depth belong to the entry
			// itself, and deeper ones come from nested groups such as panose or falt.
			int lev = reader.Depth + 1; // top level
			while (reader.Read(true))	// reading font, can't be deep in groups
			{
				switch (reader.ElementType)
				{
					case RtfElementType.NameAttribure:
						RtfNameElement nameElement = (RtfNameElement)reader.Element;
						if(lev == reader.Depth)
						{
							switch (nameElement.Name)
							{
								// These keywords are accepted and ignored.
								case "fbidi":
								case "fbimajor":
								case "flomajor":
								case "fdbmajor":
								case "fhimajor":
								case "fbiminor":
								case "flominor":
								case "fdbminor":
								case "fhiminor":
								break;
								case "fnil":
								case "froman":
								case "fswiss":
								case "fmodern":
								case "fdecor":
								case "ftech":
								// Strips the leading f, so fswiss stores swiss.
								_family = nameElement.Name.Substring(1);
								break;
							}
						}
						else
						{
							switch(nameElement.Name)
							{
                                case "panose":
									// The value is the next element; if the stream ends here, Read
									// returns without building a Font.
									if (!reader.Read())
										return;

									_panose = reader.Value;
									break;
								case "falt":
									if (!reader.Read())
										return;

									_falt = reader.Value;
									break;
								case "fname": // Additional info
									if (!reader.Read())
										return;

									_fontName = reader.Value;
									break;
							}
						}
						break;

					case RtfElementType.TextAttribute:
						RtfTextElement textElement = (RtfTextElement)reader.Element;
						// Only the first top-level text is taken, and trimming removes the entry's
						// closing ';', so "Name;" gives "Name".
						if(lev == reader.Depth && _fontName == "")
							// Font name can't be empty
							_fontName = textElement.Text.Trim(' ', ';');
						break;


					case RtfElementType.NumberAttribure:	// Attribure with number value
						RtfNumberElement numberElement = (RtfNumberElement)reader.Element;
						switch(reader.Name)
						{
							case "fprq":
								break;
							case "f":		// This is font number
								_number = numberElement.Number;
								break;
							case "fcharset": 
								// Both the entry and the reader get the value, truncated to a
								// byte.
								reader.CharSet = CharSet = (byte)numberElement.Number;
								break;
						}
						break;

					case RtfElementType.OrdinaryGroup:	// Group 
						RtfGroupElement groupElement = (RtfGroupElement)reader.Element;
						// If we have closed group with lower or same level as _font - stop.
						// Sometimes there are no font name and family (Times New Roman)
						if((lev-1) >= reader.Depth && groupElement.Closed) 
						{
							string fname = string.IsNullOrEmpty(_fontName) ? _family : _fontName;
							Font = new Font(fname, 12, FontStyle.Regular, GraphicsUnit.Pixel, _charSet);
							SetFontMetrics(Font.Style);
							return;
						}
						ElbeLioDocument.RtfTest(lev >= reader.Depth);
						break;

					case RtfElementType.SpecificGroup:
						break;

					case RtfElementType.NewLine:
						break;

					case RtfElementType.Semicolon:
						break;

					default:
						RtfInnerDocument.RtfFormat(reader);
						break;
				}
			}
		}

		// Write this object to a writer
		internal override void Write(RtfWriter writer)
		{
			writer.WriteStartGroup();
			writer.WriteNumber("f", _number);
			writer.WriteName("f" + RtfFamily);
			writer.WriteNumber("fcharset", _charSet);
			if (_panose != null)
			{
				writer.WriteStartSpecificGroup();
				writer.WriteName("panose");
				writer.WriteText(RtfPanose, true);
				writer.WriteEndGroup();
			}
			writer.WriteText(_fontName, true);

			if (_falt != null)
			{
				writer.WriteStartSpecificGroup();
				writer.WriteName("falt");
				writer.WriteText(_falt, true);
				writer.WriteEndGroup();
			}

			writer.WriteEndGroup();
		}

		// Read this object from a XmlReader
		internal override void Read(XmlReader reader)
		{
		}

		// Write this object to a XmlWriter
		internal override void Write(XmlWriter writer)
		{
			string urn = "http://schemas.microsoft.com/office/word/2003/wordml";

			//<w:font w:name="Calibri"> 
			writer.WriteStartElement("w", "font", urn);
			writer.WriteAttributeString("w", "name", urn, Name);

			// This may create the Font through the getter; the family's first name is written as
			// altName only when it differs from Name.
			string fontName = Font.FontFamily.GetName(0);
			if(!fontName.Equals(Name))
			{
				//	<w:altName w:val="Arial"/> 
				writer.WriteStartElement("w", "altName", urn);
				writer.WriteAttributeString("w", "val", urn, fontName);
				writer.WriteEndElement();
			}


			//	<w:panose-1 w:val="020F0502020204030204"/> 
			writer.WriteStartElement("w", "panose-1", urn);
			writer.WriteAttributeString("w", "val", urn, RtfPanose);
			writer.WriteEndElement();

			//    <w:charset w:val="CC"/> 
			writer.WriteStartElement("w", "charset", urn);
			// Charset as two uppercase hex digits, so 204 becomes CC.
			writer.WriteAttributeString("w", "val", urn, Font.GdiCharSet.ToString("X2"));
			writer.WriteEndElement();

			// <w:family w:val="Auto"/> 
			writer.WriteStartElement("w", "family", urn);
			// Family and pitch are written as fixed values, whatever _family and _fixedPitch hold.
			writer.WriteAttributeString("w", "val", urn, "Auto");
			writer.WriteEndElement();

			//            <w:pitch w:val="variable"/>
			writer.WriteStartElement("w", "pitch", urn);
			writer.WriteAttributeString("w", "val", urn, "variable");
			writer.WriteEndElement();

			writer.WriteEndElement();
		}

		// Read this object from a TextReader
		internal override void Read(TextReader reader)
		{
		}

		// Write this object to a TextWriter
		internal override void Write(TextWriter writer)
		{
		}

		#region implementation
		/// <summary>
		/// Without reset, family and panose are filled only while empty, and the charset only while
		/// 0 or 1, so values read from RTF are kept.
		/// </summary>
		void SetFontMetrics(FontStyle fontStyle, bool reset = false)
		{
			byte[] panose = null;
			bool fspec = false;
			int fclass = 0;
			_fixedPitch = false;

			if (_fss == null)
			{
				// Lookup failures are swallowed, so a font that FontSubSet does not know falls
				// through to the built-in table.
				try
				{
					_fss = GetFontSubSet(_font);
				}
				catch (Exception) { }
			}

			if (_fss != null)
			{
				_fixedPitch = _fss.IsFixedPitch;
				fclass = _fss.FamilyClass;
				fspec = _fss.IsFontSpecific;
				panose = _fss.Panose;
			}
			else
			{
				int ind = FontSubSet.GetBuiltInIndex(
					_font.Name, _font.Bold, _font.Italic, false, false, false);

				// Index ranges map to the static arrays: 13 to _pDings, 12 to _pSymbol (marked
				// font-specific), 8–11 to _pTimes, 4–7 to _pArial and 0–3 to _pCourier (fixed
				// pitch); any other index leaves panose null.
				if (ind == 13)
				{
					panose = _pDings;
				}
				else if (ind == 12)
				{
					panose = _pSymbol;
					fspec = true;
				}
				else if (ind >= 8 && ind < 12)
				{
					panose = _pTimes;
				}
				else if (ind >= 4 && ind < 8)
				{
					panose = _pArial;
				}
				else if (ind >= 0 && ind < 4)
				{
					panose = _pCourier;
					_fixedPitch = true;
				}
			}

			if (reset || string.IsNullOrEmpty(_family))
			{
				// With no panose, fixed pitch gives modern; family class 0 gives tech for
				// font-specific fonts and roman otherwise; any other class gives swiss.
				if (panose == null)
				{
					if (_fixedPitch)
					{
						_family = "modern";
					}
					else if (fclass == 0)
					{
						if (fspec)
						{
							_family = "tech";
						}
						else
						{
							_family = "roman";
						}
					}
					else
					{
						_family = "swiss";
					}
				}
				else
				{
					// The first panose byte picks the family; for 2, a second byte of 11–13 means
					// swiss, so _pArial (2, 11, …) maps to swiss and _pTimes (2, 2, …) to roman.
					switch (panose[0])
					{
						case 2:
							if (_fixedPitch)
							{
								_family = "modern";
							}
							else
							{
								switch (panose[1])
								{
									case 11:
									case 12:
									case 13:
										_family = "swiss";
										break;
									default:
										if(fspec)
										{
											_family = "tech";
										}
										else
										{
											_family = "roman";
										}
										break;
								}
							}
							break;
						case 3:
							_family = "script";
							break;
						case 4:
						case 5:
							_family = "decor";
							break;
						default:
							_family = "nil";
							break;
					}
				}
			}

			if (reset || string.IsNullOrEmpty(_panose))
			{
				StringBuilder sb = new StringBuilder();
				if (panose != null)
				{
					// Each byte becomes two hex digits, so { 2, 11, 6, … } gives "020B06…"; with
					// no bytes, _panose keeps its value.
					for (int i = 0; i < panose.Length; i++)
					{
						sb.Append(panose[i].ToString("X2"));
					}
					_panose = sb.ToString();
				}
			}

			if (reset || _charSet <= 1)
			{
				CharSet = _font.GdiCharSet;
			}
		}
		#endregion

		internal bool IsFixedPitch
		{
			get { return _fixedPitch; }
		}

		internal string RtfFamily
		{
			get
			{
				// Computes the family on demand when neither Read nor an earlier metrics pass set
				// it.
				if (string.IsNullOrEmpty(_family))
				{
					SetFontMetrics(FontStyle.Regular);
				}

				return _family;
			}
			set { _family = value; }
		}

		internal string RtfPanose
		{
			get
			{
				if (string.IsNullOrEmpty(_panose))
				{
					SetFontMetrics(FontStyle.Regular);
				}

				return _panose;
			}
			set { _panose = value; }
		}

		internal static FontSubSet GetFontSubSet(Font font)
		{
			// The lookup uses name, bold and italic only, so size and other style flags do not
			// change the result.
			return FontSubSet.GetFontSubSet(new FontKey(font.Name, font.Bold, font.Italic));
		}

		/// <summary>
		/// Ten-byte panose values used by the fallback in SetFontMetrics.
		/// </summary>
		static byte[] _pTimes = new byte[10] { 2, 2, 6, 3, 5, 4, 5, 2, 3, 4 };
		static byte[] _pSegoe = new byte[10] { 2, 11, 5, 2, 4, 2, 4, 2, 2, 3 };
		static byte[] _pArial = new byte[10] { 2, 11, 6, 4, 2, 2, 2, 2, 2, 4 };
		static byte[] _pDings = new byte[10] { 5, 3, 1, 2, 1, 5, 9, 6, 7, 3 };
		static byte[] _pSymbol = new byte[10] { 5, 5, 1, 2, 1, 7, 6, 2, 5, 7 };
		static byte[] _pCourier = new byte[10] { 2, 7, 3, 9, 2, 2, 5, 2, 4, 4 };

		public static implicit operator Font(RtfFont rtfFont)
		{
			// Lets an RtfFont be passed where a Font is expected; the getter may create an
			// approximate font on first use.
			return rtfFont.Font;
		}
	}
}
