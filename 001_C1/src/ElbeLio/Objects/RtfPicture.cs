#region Package Import Header

using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.IO;

#endregion

#region RTF Reference

/// 1. Specifying Images
/// Commonly used keywords:
/// \bin \bliptag \blipupi \blipuid \box \boxa \doctype \ilvl \int0
/// \object \objalias \objautlink \objclass \objdata \objemb \objlink
/// \objname \objsect \objsetsize \objsize \objsub \objupdate \objw \objwid
/// \pict \picscalex \picscaley \pngblip \shplid \shpname \shptxt \sub
/// \wmetafile

/// 2. Placing and Sizing Images
/// Commonly used keywords:
/// \box \caption \chftn \chftnsep \chftnsepc \column \else \field \footnoteregroup
/// \footer* \framepos \if \ifempty \intbl \off \page \picbmp \picscaled \pict
/// \popt \posxc \posxi \posxo \posxl \posxr \posx \posyb \posyc \posyil \posyin
/// \posyout \posyt \posy \sect \sect \sect \twoinone
    

/// 3. Picture properties keywords
/// Commonly used keywords:
/// Keyword	Description 
/// \picscaled	Specifies whether free sizing or autoscaling is used.
/// \picscalex	Specifies the amount of horizontal scaling. It is calculated by the ratio of the size of the original picture (picw) to the size of the desired internal picture (picw and picwgoal).
/// \picscaley	Specifies the amount of vertical scaling. It is calculated by the ratio of the size of the original picture (pich) to the size of the desired internal picture (pich and pichgoal).
/// \piccropl	Specifies the amount of left cropping. It is specified in twips.
/// \piccropr	Specifies the amount of right cropping. It is specified in twips.
/// \piccropt	Specifies the amount of top cropping. It is specified in twips.
/// \piccropb	Specifies the amount of bottom cropping. It is specified in twips.
/// Note that the optional /plusminus signifies that the negative number is allowed.
    

/// 4. Metfile support
/// Metafiles are internally represented as an array of windows message styles and a series of writes (for each shape into the array). 
/// In the destination text is written in hex coded format. Since the structure of the metafile is known, all info can be gotten from 
/// the structure. The constants are copied from win32 definitions in the docs for MSDN. The Constants are copied here from the RTF Spec.
/// \wmetafile {\*\picprop}
/// An initial tag that describes a Windows metafile. This tag can precede version 1 metafiles.
/// Parameters
/// Keyword	Description 
/// N	Specifies the mapping mode used by the Windows METAHEADER structure. The mapping modes specify the relationships between world and 
/// device coordinate spaces. If N is omitted, the default is 0. The following list shows the acceptable values for n:
/// Value	Meaning 
/// 1	Text is measured in pixels. For example, a font 12 point in height is displayed as 12 pixels high, and a 1-inch vertical line is 
/// 1 pixel high. The coordinates are relative to the upper-left corner.  
/// 2	Text has a constant size on the page, regardless of device resolution. Device pixels in the horizontal direction are given the same 
/// width as those in the vertical direction. The screen resolution for Windows 3.1 and later is 120 pixels per inch. The coordinates are 
/// relative to the upper-left corner. 
/// 3	Text is measured in 0.01-millimeter units. For example, a 1-inch vertical line is 2540. The coordinates are relative to the upper-left 
/// corner. 
/// 4	Text is measured in 0.01-inch units. For example, the screen resolution for Windows 3.1 and later is 1.2 units per inch. The coordinates
/// are relative to the upper-left corner.
/// 5	Coordinates are in 0.01-millimeter units. The coordinates are relative to the center of the page.
    

/// 5. Picture destination (pict)
/// When HEX is true start a hex read where two characters represent a byte. 
/// A different destination is read for other subgroups, and certain constants are treated in a special way.
    

/// 6. Writing images
/// \picw Specifies the original horizontal width of the picture in pixels.
/// \pich Specifies the original vertical height of the picture in pixels.
/// \picwgoal	Specifies the desired horizontal width of the picture in twips.
/// \pichgoal Specifies the desired vertical height of the picture in twips.
/// picableft Specifies a left side bearing of the object picture, in twips. This is the amount to displace the graphic to the left from 
/// it's normal position. This is a negative, and the default is 0.  
/// picabottom Specifies a bottom side bearing of the object picture, in twips. This is the amount to displace the graphic to the bottom 
/// from it's normal position. This is a negative, and the default is 0.  
/// picaright Specifies a right side bearing of the object picture, in twips. This is the amount to displace the graphic to the 
/// right from it's normal position. This is a negative, and the default is 0.  
/// picatop Specifies a top side bearing of the object picture, in twips. This is the amount to displace the graphic to the top from it's 
/// normal position. This is a negative, and the default is 0.
#endregion

namespace C1.ElbeLio.Objects
{
	/// <summary>
	/// Class represents RTF picture.
	/// </summary>
	internal class RtfPicture : RtfFilledObject, IDocumentContent, IContent, IParagraphContent
	{
		//-----------------------------------------------------------------------------------------
		#region object model
		//-----------------------------------------------------------------------------------------
		#region fields
		private System.Drawing.Image _image;
		private float _width;
		private float _height;
		private float _clipLeft, _clipTop, _clipRight, _clipBottom;
		private int _horzScale, _vertScale;

		private string _title;
		
		private bool _proportionalScale;

		private RtfHorizontalAlignment _align;
		#endregion

		/// <summary>
		/// Create picture.
		/// </summary>
		/// <param name="img">Image.</param>
		public RtfPicture(System.Drawing.Image img)
			: this(null, img)
		{
		}
		/// <summary>
		/// Create picture.
		/// </summary>
		/// <param name="owner">Owner object.</param>
		/// <param name="img">Image.</param>
		public RtfPicture(RtfObject owner, System.Drawing.Image img)
			: this(owner)
		{
			_image = img;
		}
		
		/// <summary>
		/// Create picture.
		/// </summary>
		/// <param name="owner">Owner object.</param>
		internal RtfPicture(RtfObject owner)
			: base(owner)
		{
			Init();
		}

		private void Init()
		{
			_align = RtfHorizontalAlignment.Undefined;
			_horzScale = _vertScale = 100;
		}
		
		#region public members

		#region properties
		/// <summary>
		/// Gets image.
		/// </summary>
		public System.Drawing.Image Image
		{
			get
			{
				return _image;
			}
		}

		/// <summary>
		/// Gets or sets the horizontal alignment (only left, right and center has effect).
		/// </summary>
		public RtfHorizontalAlignment Alignment
		{
			get
			{
				// Justify is reported as Left because a picture cannot be justified; the stored
				// value is unchanged.
				if (_align == RtfHorizontalAlignment.Justify) return RtfHorizontalAlignment.Left;
				return _align;
			}
			set
			{
				// Also updates the document's current alignment, so this setter needs Document to
				// be available.
				Document.CurrentAlignment = _align = value;
			}
		}

		/// <summary>
		/// Gets or sets image title.
		/// </summary>
		public string Title
		{
			get
			{
				return _title == null ? string.Empty : _title;
			}
			set
			{
				_title = value;
			}
		}

		/// <summary>
		/// Gets or sets width in points of image.
		/// </summary>
		public float Width
		{
			get
			{
				// A stored 0 means "not set" and falls back to the image's size in points; with no
				// image that is 0.
				return _width != 0 ? _width : ImageSize.Width;
			}
			set
			{
				_width = value;
				// Proportional correction runs only once the other dimension is positive, so
				// setting the first dimension alone never rescales.
				if (_height > 0 && _proportionalScale) CorrectGoalSize();
			}
		}

		/// <summary>
		/// Gets or sets height in points of image.
		/// </summary>
		public float Height
		{
			get
			{
				return _height != 0 ? _height : ImageSize.Height;
			}
			set
			{
				_height = value;
				if (_width > 0 && _proportionalScale) CorrectGoalSize();
			}
		}

		/// <summary>
		/// Gets or sets flag that define to change size for save imag proportions.
		/// </summary>
		public bool ProportionalScale
		{
			get
			{
				return _proportionalScale;
			}
			set
			{
				_proportionalScale = value;
			}
		}

		internal float RealWidth
		{
			get
			{
				// Displayed width is the goal width minus left and right cropping, e.g. 100 points
				// with crops of 10 and 5 gives 85.
				return (_width == 0 ? ImageSize.Width : _width) - (_clipLeft + _clipRight);
			}
		}

		internal float RealHeight
		{
			get
			{
				return (_height == 0 ? ImageSize.Height : _height) - (_clipTop + _clipBottom);
			}
		}
		#endregion

		#region internal properties

		internal float ClipLeft
		{
			get { return _clipLeft; }
			set { _clipLeft = value; }
		}

		internal float ClipTop
		{
			get { return _clipTop; }
			set { _clipTop = value; }
		}

		internal float ClipRight
		{
			get { return _clipRight; }
			set { _clipRight = value; }
		}

		internal float ClipBottom
		{
			get { return _clipBottom; }
			set { _clipBottom = value; }
		}

		internal int HorizontalScale
		{
			get { return _horzScale; }
			set { _horzScale = value; }
		}

		internal int VerticalScale
		{
			get { return _vertScale; }
			set { _vertScale = value; }
		}
		
		internal ImageFormat ImageFormat
		{
			get
			{
				// Any metafile is written as EMF; a Jpeg raw format is matched by reference and
				// then by Guid, and every other format, or no image, becomes Png.
				if (_image != null)
				{
					if (_image is Metafile)
						return ImageFormat.Emf;
					else if (_image.RawFormat == ImageFormat.Jpeg)
						return ImageFormat.Jpeg;
					else if (_image.RawFormat == ImageFormat.Png)
						return ImageFormat.Png;
					else if (_image.RawFormat.Guid.Equals(ImageFormat.Jpeg.Guid))
						return ImageFormat.Jpeg;
				}
				
				return ImageFormat.Png;
			}
		}

		internal SizeF ImageSize
		{
			get
			{
				if (_image != null) return GetImageSizeInPoints(_image);
				return SizeF.Empty;
			}
		}
		#endregion


		#endregion

		#region private members

		private Metafile ConvertToEmf(Metafile meta)
		{
			// An EMF is returned unchanged; other metafiles are redrawn into a new EMF sized in
			// points.
			if (meta.GetMetafileHeader().Type == MetafileType.Emf) return meta;

			SizeF sd = GetImageSizeInPoints(meta);
			RectangleF r = new RectangleF(PointF.Empty, sd);
			using (Bitmap bmp = new Bitmap(1, 1))
			{
				using (Graphics g = Graphics.FromImage(bmp))
				{
					IntPtr hdc = g.GetHdc();
					Metafile emf = new Metafile(hdc, r, MetafileFrameUnit.Point, EmfType.EmfOnly);

					// draw original metafile into new one.
					using (Graphics g2 = Graphics.FromImage(emf))
					{
						g2.DrawImageUnscaled(meta, 0, 0);
					}

					meta = emf;
					// The HDC has to be released before the Graphics is disposed.
					g.ReleaseHdc(hdc);
				}
			}
			return meta;
		}

		#endregion

		#region internal members

		internal override void Read(RtfReader reader)
		{
			// pict groups are recognized by:
			// control: destination \pict
			// properties: 2 types:
			// 1. metafile: picw\pich[\picwgoal[\pichgoal][\picscalex[N]\picscaley[N]]]
			// 2. binary or hex: picw\pich\picwgoal\pichgoal[\picscalex[N]\picscaley[N]]

			// by analogy with fonttbl, we save reading level to understand when we are 
			// outside the picture and don't make mistakes catching other styles etc.

			/// 2. Placing and Sizing Images
			/// Commonly used keywords:
			/// \box \caption \chftn \chftnsep \chftnsepc \column \else \field \footnoteregroup
			/// \footer* \framepos \if \ifempty \intbl \off \page \picbmp \picscaled \pict
			/// \popt \posxc \posxi \posxo \posxl \posxr \posx \posyb \posyc \posyil \posyin
			/// \posyout \posyt \posy \sect \sect \sect \twoinone

			///  3. Picture properties keywords
			///	Commonly used keywords:
			///	Keyword					 Description 
			///	\picscaled		Specifies whether free sizing or autoscaling is used.
			///	\picscalex		Specifies the amount of horizontal scaling. It is calculated by the ratio of the size of the original picture (picw) to the size of the desired internal picture (picw and picwgoal).
			///	\picscaley		Specifies the amount of vertical scaling. It is calculated by the ratio of the size of the original picture (pich) to the size of the desired internal picture (pich and pichgoal).
			///	\piccropl			Specifies the amount of left cropping. It is specified in twips.
			///	\piccropr			Specifies the amount of right cropping. It is specified in twips.
			///	\piccropt			Specifies the amount of top cropping. It is specified in twips.
			///	\piccropb			Specifies the amount of bottom cropping. It is specified in twips.
			///	Note that the optional /plusminus signifies that the negative number is allowed.

			// total: destination - \pict, type and size - \pngblip\picw\pich, 
			// with the following optional attributes: \picscalex\picscaley\picw\pich\picwgoal\pichgoal
			// and control collections i.e. encoded image, e.g.

			// {\pict\pngblip\picw1560\pich1560\picscalex49\picscaley50
			// edd062604111a72b9d0e076e12636a3706c2848d78231\par}
			
			bool to_skip = false;
			// Stay 0 when the group has no \picwgoal or \pichgoal, which makes Width and Height
			// fall back to the image's own size.
			float pcw = 0, pch = 0;
			int depth = reader.Depth;
			ImageFormat imgf = ImageFormat.MemoryBmp;
			StringBuilder builder = new StringBuilder();

			while (reader.Read(false))
			{
				switch (reader.ElementType)
				{
					case RtfElementType.OrdinaryGroup:
						// The group that closes below the starting depth ends this picture; only
						// then is the collected hex decoded and the method returns.
						if (depth > reader.Depth)
						{
							if (((RtfGroupElement)reader.Element).Closed)
							{
								try
								{
									// Two hex characters make one byte, so an odd trailing
									// character is dropped; a malformed pair throws and leaves
									// _image unset, which the empty catch swallows.
									byte[] binary = new byte[builder.Length / 2];
									for (int i = 0; i < binary.Length; i++)
										binary[i] = Convert.ToByte(builder.ToString(i * 2, 2), 16);

									// The stream stays open for the life of the image, as GDI+ requires.
									System.IO.MemoryStream stream = new System.IO.MemoryStream(binary);
									{
										if (imgf == ImageFormat.Emf)
											_image = new System.Drawing.Imaging.Metafile(stream);
										else
											_image = new System.Drawing.Bitmap(stream);
									}
								}
								catch { }
								// Goal sizes are applied even when decoding failed, so a picture
								// can keep a size with no image.
								_height = pch;
								_width = pcw;
								return;
							}
						}
						break;
					case RtfElementType.NewLine:
					case RtfElementType.SpecificGroup:
						break;
					case RtfElementType.TextAttribute:
						// Hex text is kept only after a blip type has been seen (imgf starts as
						// MemoryBmp), and the one text value right after \blipuid is skipped so
						// the id is not taken as image data.
						if (!to_skip && imgf != ImageFormat.MemoryBmp && reader.Value != "")
							builder.Append(reader.Value);
						to_skip = false;
						break;
					case RtfElementType.NameAttribure:
						switch (reader.Name)
						{
							case "pict":
								break;
							case "brdrt":
							case "brdrl":
							case "brdrb":
							case "brdrr":
								ReadBorder(reader, reader.Name);
								break;
							case "bmpblip": // Windows Bitmap
								imgf = ImageFormat.Bmp;
								break;
							case "emfblip": // Windows Enhanced Metafile
								imgf = ImageFormat.Emf;
								break;
							case "jpegblip":
								imgf = ImageFormat.Jpeg;
								break;
							case "pngblip":
								imgf = ImageFormat.Png;
								break;
							case "blipuid":
								// Marks the next text value to be skipped; the flag is cleared
								// after any text element.
								to_skip = true;
								break;

							default:	// format of content, for instance, pn & ... 
								RtfInnerDocument.RtfFormat(reader);
								break;
						}
						break;
					case RtfElementType.NumberAttribure:
						RtfNumberElement e = (RtfNumberElement)reader.Element;
						switch (reader.Name)
						{
							case "picscalex":
							case "picscaley":
								break;
							case "wmetafile":
								// Only mapping mode 8 is accepted; any other \wmetafile value
								// aborts the whole read with an exception.
								if (e.Number != 8) throw new NotSupportedException("Not support not 8 bit metafiles.");
								imgf = ImageFormat.Emf;
								break;
							case "picw":
								// ignore.
								break;
							case "pich":
								// ignore.
								break;
							case "picwgoal":
								// RTF goal and crop values are in twips; dividing by 20 gives
								// points, e.g. \picwgoal1440 becomes 72 points, one inch.
								pcw = (float)e.Number / 20;
								break;
							case "pichgoal":
								pch = (float)e.Number / 20;
								break;
							case "piccropl":
								ClipLeft = (float)e.Number / 20;
								break;
							case "piccropr":
								ClipRight = (float)e.Number / 20;
								break;
							case "piccropt":
								ClipTop = (float)e.Number / 20;
								break;
							case "piccropb":
								ClipBottom = (float)e.Number / 20;
								break;
							default:
								RtfInnerDocument.RtfFormat(reader);
								break;
						}
						break;
					default:
						RtfInnerDocument.RtfFormat(reader);
						break;
				}
			}
		}

		internal override void Write(RtfWriter writer)
		{
			// The paragraph alignment control word goes before the \pict group; Left and Undefined
			// write nothing.
			switch (Alignment)
			{
				case RtfHorizontalAlignment.Center:
					writer.WriteName("qc");
					break;
				case RtfHorizontalAlignment.Right:
					writer.WriteName("qr");
					break;
				case RtfHorizontalAlignment.Justify:
					writer.WriteName("qj");
					break;
				case RtfHorizontalAlignment.Left:
					break;
				default:
					break;
			}

			writer.WriteStartGroup();
			writer.WriteName("pict");

			// The base class writes its own control words (borders) right after \pict and before
			// the blip type.
			base.Write(writer);

			ImageFormat imgf = this.ImageFormat;

			WriteAttributes(writer, imgf);

			WriteData(writer, imgf);

			writer.WriteEndGroup();
		}

		internal void WriteAttributes(RtfWriter writer, ImageFormat imgf)
		{
			// The image must not be null; null images are expected to be caught earlier through
			// IsEmpty.
			SizeF ims = GetImageSizeInPoints(_image);
			float h = this.Height;
			float w = this.Width;

			if (System.Drawing.Imaging.ImageFormat.Jpeg == imgf)
				writer.WriteName("jpegblip");
			else if (System.Drawing.Imaging.ImageFormat.Emf == imgf)
				writer.WriteName("emfblip");
			else if (System.Drawing.Imaging.ImageFormat.Bmp == imgf)
				writer.WriteName("bmpblip");
			else
				writer.WriteName("pngblip");

			// With a zero goal size only the blip type is written, with no size, scale or crop
			// words.
			if (w == 0 || h == 0) return;

			// EMF output carries no \picw, \pich or scale words, only goal sizes and crops.
			if (System.Drawing.Imaging.ImageFormat.Emf != imgf)
			{
				writer.WriteNumber("picw", ims.Width);
				writer.WriteNumber("pich", ims.Height);
			}
			writer.WriteNumber("picwgoal", w);
			writer.WriteNumber("pichgoal", h);
			if (System.Drawing.Imaging.ImageFormat.Emf != imgf)
			{
				if (this.HorizontalScale != 100) writer.WriteNumber("picscalex", this.HorizontalScale);
				if (this.VerticalScale != 100) writer.WriteNumber("picscaley", this.VerticalScale);
			}
			writer.WriteNumber("piccropl", this.ClipLeft);
			writer.WriteNumber("piccropr", this.ClipRight);
			writer.WriteNumber("piccropt", this.ClipTop);
			writer.WriteNumber("piccropb", this.ClipBottom);
		}

		internal void WriteData(RtfWriter writer, ImageFormat imgf)
		{
			// Zero-sized images write no data, which leaves an empty \pict group.
			if (_image.Width == 0 || _image.Height == 0) return;

			byte[] data;
			using (MemoryStream ms = new MemoryStream())
			{
				SaveImage(ms, _image, imgf);
				data = ms.ToArray();
			}

			StringBuilder hexMetafile = new StringBuilder();
			for (int i = 0; i < data.Length; i++)
			{
				// Each byte becomes two uppercase hex characters, the same pairing Read decodes.
				hexMetafile.Append(data[i].ToString("X2"));
			}

			writer.WriteText(hexMetafile.ToString(), true);
		}

		//-------------------------------------------------------------------------------------
		#region NotImpl
		internal override void Read(System.Xml.XmlReader reader)
		{
		}

		internal override void Write(System.Xml.XmlWriter writer)
		{
		}

		internal override void Read(System.IO.TextReader reader)
		{
		}

		internal override void Write(System.IO.TextWriter writer)
		{
		}
		#endregion
		#endregion

		#region Nested classes and overrided interface members

		public override bool IsEmpty
		{
			get
			{
				return _image == null;
			}
		}

		internal override void Reset()
		{
			base.Reset();
			Init();
			_image = null;
		}

		/// <summary>
		/// Missing goal sizes come from the image size, capped at the document's client area, and
		/// then go through CorrectGoalSize to keep the aspect ratio.
		/// </summary>
		internal override void BeforeWrite(ElbeLioDocument document)
		{
			// set pciwgol and pichgol.
			if (_width == 0 || _height == 0)
			{
				if (_width == 0)
					_width = Math.Min(this.Width, document.ClientRectangle.Width);
				if (_height == 0)
					_height = Math.Min(this.Height, document.ClientRectangle.Height);
				CorrectGoalSize();
			}
			base.BeforeWrite(document);
		}

		#region aux
		/// <summary>
		/// Shrinks one goal dimension so it matches the image's aspect ratio; it does nothing when
		/// the image fits in both dimensions. Example: an image of 200x100 points with goal 100x100
		/// gives rw 2 and rh 1, so the height becomes 50.
		/// </summary>
		private void CorrectGoalSize()
		{
			if (_image != null)
			{
				SizeF iz = GetImageSizeInPoints(_image);
				float iw = iz.Width, ih = iz.Height;
				if (iw > _width)
				{
					// _height must be nonzero here, or rh becomes infinite.
					float rw = iw / _width, rh = ih / _height;
					if (rw > rh)
						_height = (float)((_width / iw) * ih);
					else
						_width = (float)((_height / ih) * iw);
				}
				else if (ih > _height)
				{
					_width = (float)((_height / ih) * iw);
				}
			}
		}
		#endregion //CorrectGoalSize
		#endregion //Nested classes

		#endregion

		//-----------------------------------------------------------------------------------------
		#region aux methods
		//-----------------------------------------------------------------------------------------
		#region statics
		/// <summary>
		/// Get Image size in the points. The method corrects image HorizontalResolution and VerticalResolution.
		/// </summary>
		/// <returns>Image sizes in points.</returns>
		internal static SizeF GetImageSizeInPoints(System.Drawing.Image img)
		{
			// A resolution of 0 is treated as 96 dpi. Points are pixels times 72 over dpi, e.g. 96
			// pixels at 96 dpi is 72 points, rounded to 4 decimals.
			float hr = img.HorizontalResolution, vr = img.VerticalResolution;
			if (hr == 0.0) hr = (float)96.0;   // default values
			if (vr == 0.0) vr = (float)96.0;
			float w = (float)Math.Round(img.Width * 72f / hr, 4);
			float h = (float)Math.Round(img.Height * 72f / vr, 4);
			return new SizeF(w, h);
		}

		internal static System.Drawing.Imaging.ImageFormat GetBaseImageFormat(System.Drawing.Image image)
		{
			return GetBaseImageFormat(image.RawFormat);
		}

		internal static ImageFormat GetBaseImageFormat(ImageFormat format)
		{
			// Formats are compared by reference and then by Guid, because RawFormat can be a
			// separate instance with the same Guid. WMF and icons map to formats this writer can
			// emit.
			if (format == ImageFormat.Emf || format.Guid.Equals(ImageFormat.Emf.Guid))
				return ImageFormat.Emf;
			if (format == ImageFormat.Wmf || format.Guid.Equals(ImageFormat.Wmf.Guid))
				return ImageFormat.Emf;
			if (format == ImageFormat.Jpeg || format.Guid.Equals(ImageFormat.Jpeg.Guid))
				return ImageFormat.Jpeg;
			if (format == ImageFormat.Png || format.Guid.Equals(ImageFormat.Png.Guid))
				return ImageFormat.Png;
			if (format == ImageFormat.Gif || format.Guid.Equals(ImageFormat.Gif.Guid))
				return ImageFormat.Gif;
			if (format == ImageFormat.Bmp || format.Guid.Equals(ImageFormat.Bmp.Guid) || format.Guid.Equals(ImageFormat.MemoryBmp.Guid))
				return ImageFormat.Bmp;
			if (format == ImageFormat.Tiff || format.Guid.Equals(ImageFormat.Tiff.Guid))
				return ImageFormat.Tiff;
			if (format == ImageFormat.Icon || format.Guid.Equals(ImageFormat.Icon.Guid))
				return ImageFormat.Png;
			return format;
		}

		internal static Image LoadImage(Stream stream, string fileName)
		{
				// read image instance
			try
			{
				// The first attempt can move the stream position before the Bitmap fallback; a
				// failure returns null rather than throwing.
				return Image.FromStream(stream);
			}
			catch (Exception)
			{
			}
			
			try
			{
				return new Bitmap(stream);
			}
			catch 
			{
				return null;
			}
		}

		internal static void SaveMetafile(Stream stream, Metafile mf)
		{
			using (Bitmap bmp = new Bitmap(1, 1))
			{
				using (Graphics g = Graphics.FromImage(bmp))
				{
					IntPtr hdc = g.GetHdc();
					RectangleF rect = new RectangleF(0, 0, mf.Width, mf.Height);
					// The new EMF records straight into the caller's stream, in pixel units, with
					// the source metafile's size.
					Metafile rtfMeta = new Metafile(stream, hdc, rect, MetafileFrameUnit.Pixel, EmfType.EmfOnly);
					using (Graphics g2 = Graphics.FromImage(rtfMeta))
					{
						g2.DrawImage(mf, 0, 0);
					}

					g.ReleaseHdc(hdc);
					stream.Flush();
				}
			}
		}

		internal static void SaveImage(Stream stream, Image img, ImageFormat imgf)
		{
			imgf = GetBaseImageFormat(imgf);
			if (imgf == ImageFormat.Emf || imgf == ImageFormat.Wmf)
				SaveMetafile(stream, img as System.Drawing.Imaging.Metafile);
			else
			{
				try
				{
					img.Save(stream, imgf);
				}
				catch (Exception)
				{
					// Some images cannot be saved directly in the target encoder, so they are
					// copied to a Bitmap first; a failure there propagates.
					Bitmap bmp = new Bitmap(img);
					bmp.Save(stream, imgf);
				}
			}
		}
		#endregion //statics
		#endregion //aux methods
	}

	
}
