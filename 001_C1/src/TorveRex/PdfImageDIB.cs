/*
 * Turns an uncompressed DIB from a metafile record into a PDF image object. The constructor reads
 * the BITMAPINFO fields and palette out of the record bytes and keeps those bytes, reaching the
 * pixels later through _offBits and Stride. GetPixel maps an output position to a stored pixel,
 * allowing for bottom-up rows and the two flip flags, and returns a palette colour or the direct
 * colour. Write emits the image's mask first when it has no object yet, then writes 1-bit mask
 * rows or 8-bit RGB samples with the matching dictionary entries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace C1.TorveRex
{
	/// <summary>
	/// An uncompressed device-independent bitmap from a metafile record (StretchDIBits): written
	/// as an RGB image, or as a 1-bit image mask when IsMask, with an optional mask of its own.
	/// </summary>
	internal class PdfImageDIB : PdfImage
	{
		internal BitmapInfo _bmi;
		internal PdfImageDIB _mask;
		// a mask whose bits 1 paint, instead of 0
		bool _invert;
		internal bool _horzRotate;
		internal bool _vertRotate;
		byte[] _bits;
		int _offBits;

		internal struct BitmapInfo
		{
			public int biSize;
			public int biWidth;
			public int biHeight;
			public short biPlanes;
			public short biBitCount;
			public int biCompression;
			public int biSizeImage;
			public int biClrUsed;
			public Color[] bmiColors;
		}

		/// <summary>
		/// Reads the BITMAPINFO and keeps the bits; the offsets count from the record start, and
		/// data holds the record without its 8 byte header.
		/// </summary>
		internal PdfImageDIB(BinaryReader br, byte[] data, int offBmi, int cbBmi, int offBits, int cbBits)
			: base((Image)null)
		{
			_bits = data;
			// The offsets count from the record start but data lacks the 8 byte header, so 8 is
			// taken off: offBits 120 becomes index 112.
			_offBits = offBits - 8;
			int pos = offBmi - 8;
			// On a short or out-of-range header _bmi keeps its defaults, so biWidth is 0 and
			// IsValid is false.
			if (pos < 0 || cbBmi < 40 || pos + cbBmi > data.Length)
				return;
			_bmi.biSize = BitConverter.ToInt32(data, pos);
			_bmi.biWidth = BitConverter.ToInt32(data, pos + 4);
			_bmi.biHeight = BitConverter.ToInt32(data, pos + 8);
			_bmi.biPlanes = BitConverter.ToInt16(data, pos + 12);
			_bmi.biBitCount = BitConverter.ToInt16(data, pos + 14);
			_bmi.biCompression = BitConverter.ToInt32(data, pos + 16);
			_bmi.biSizeImage = BitConverter.ToInt32(data, pos + 20);
			_bmi.biClrUsed = BitConverter.ToInt32(data, pos + 32);
			// Palette size for 8 bits or fewer is biClrUsed or 2^bitcount: 4 bpp with biClrUsed 0
			// gives 16; it is then capped to the entries fitting after the header, e.g. (104 - 40)
			// / 4 = 16.
			int colors = _bmi.biBitCount <= 8 ? (_bmi.biClrUsed > 0 ? _bmi.biClrUsed : 1 << _bmi.biBitCount) : 0;
			colors = Math.Max(0, Math.Min(colors, (cbBmi - _bmi.biSize) / 4));
			_bmi.bmiColors = new Color[colors];
			for (int i = 0; i < colors; i++)
			{
				int p = pos + _bmi.biSize + 4 * i;
				// Palette entries are stored blue, green, red, with a reserved fourth byte.
				_bmi.bmiColors[i] = Color.FromArgb(data[p + 2], data[p + 1], data[p]);
			}
		}

		int Stride
		{
			// Rows are padded to 4 bytes: 10 pixels at 1 bpp give 4 bytes, at 24 bpp (240 + 31) /
			// 32 * 4 = 32 bytes.
			get { return ((_bmi.biWidth * _bmi.biBitCount + 31) / 32) * 4; }
		}

		/// <summary>
		/// Uncompressed bitmaps of 1, 4, 8, 24 or 32 bits whose bits are all in the record.
		/// </summary>
		internal bool IsValid
		{
			get
			{
				int bpp = _bmi.biBitCount;
				return _bmi.biCompression == 0 && _bmi.biWidth > 0 && _bmi.biHeight != 0
					&& (bpp == 1 || bpp == 4 || bpp == 8 || bpp == 24 || bpp == 32)
					&& (bpp > 8 || _bmi.bmiColors.Length > 0)
					&& _offBits >= 0 && _offBits + Stride * Math.Abs(_bmi.biHeight) <= _bits.Length;
			}
		}

		internal bool IsMonochrome
		{
			get { return _bmi.biBitCount == 1; }
		}

		internal bool IsMask { get; set; }

		internal Size Size
		{
			get { return new Size(_bmi.biWidth, Math.Abs(_bmi.biHeight)); }
		}

		/// <summary>
		/// Masks this image with mask; invert paints where the mask's bits are 1 instead of 0.
		/// </summary>
		internal void SetMask(PdfImageDIB mask, bool invert)
		{
			_mask = mask;
			if (invert)
			{
				// The inverted mask is a copy, so the shared mask stays uninverted and the copy
				// becomes its own object.
				_mask = mask.Clone();
				_mask._invert = true;
			}
		}

		internal PdfImageDIB Clone()
		{
			PdfImageDIB clone = (PdfImageDIB)MemberwiseClone();
			// A zero id makes Write emit the clone as a new object.
			clone._objID = 0;
			return clone;
		}

		public override Size GetPixelSize()
		{
			return Size;
		}

		public override bool Equals(object value)
		{
			return ReferenceEquals(this, value);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		Color GetPixel(int x, int y)
		{
			// DIB rows are bottom-up when the height is positive
			bool bottomUp = _bmi.biHeight > 0;
			// The row is flipped when exactly one of bottom-up storage and _vertRotate holds:
			// height 4, y 0 bottom-up reads stored row 3.
			if (bottomUp != _vertRotate)
				y = Math.Abs(_bmi.biHeight) - 1 - y;
			if (_horzRotate)
				x = _bmi.biWidth - 1 - x;
			int row = _offBits + y * Stride;
			switch (_bmi.biBitCount)
			{
				// The high bit is the leftmost pixel: x 10 reads byte 1, shift 5; indices past the
				// palette take its last entry.
				case 1: return _bmi.bmiColors[Math.Min(_bmi.bmiColors.Length - 1, (_bits[row + x / 8] >> (7 - x % 8)) & 1)];
				// Even x uses the high nibble.
				case 4: return _bmi.bmiColors[Math.Min(_bmi.bmiColors.Length - 1, (_bits[row + x / 2] >> (x % 2 == 0 ? 4 : 0)) & 15)];
				case 8: return _bmi.bmiColors[Math.Min(_bmi.bmiColors.Length - 1, _bits[row + x])];
				case 24: return Color.FromArgb(_bits[row + 3 * x + 2], _bits[row + 3 * x + 1], _bits[row + 3 * x]);
				// For 32 bpp the fourth byte of each pixel is ignored.
				default: return Color.FromArgb(_bits[row + 4 * x + 2], _bits[row + 4 * x + 1], _bits[row + 4 * x]);
			}
		}

		internal override void Write(TorveRexDocumentBase doc)
		{
			// The mask goes out first so its _objID exists for the Mask entry below.
			if (_mask != null && _mask._objID == 0)
				_mask.Write(doc);
			int w = _bmi.biWidth, h = Math.Abs(_bmi.biHeight);
			MemoryStream ms = new MemoryStream();
			if (IsMask)
			{
				// Mask rows are whole bytes: 10 pixels take 2 bytes.
				int rowBytes = (w + 7) / 8;
				for (int y = 0; y < h; y++)
				{
					byte[] row = new byte[rowBytes];
					for (int x = 0; x < w; x++)
						if (GetPixel(x, y).GetBrightness() > 0.5f)
							row[x / 8] |= (byte)(0x80 >> (x % 8));
					ms.Write(row, 0, rowBytes);
				}
			}
			else
				for (int y = 0; y < h; y++)
					for (int x = 0; x < w; x++)
					{
						Color c = GetPixel(x, y);
						ms.WriteByte(c.R);
						ms.WriteByte(c.G);
						ms.WriteByte(c.B);
					}
			List<string> entries = new List<string> { "Type", "/XObject", "Subtype", "/Image", "Width", w.ToString(), "Height", h.ToString(),
				"BitsPerComponent", IsMask ? "1" : "8" };
			entries.AddRange(IsMask ? new[] { "ImageMask", "true" } : new[] { "ColorSpace", "/DeviceRGB" });
			// Decode [1 0] swaps which bit value paints.
			if (_invert)
				entries.AddRange(new[] { "Decode", "[1 0]" });
			if (_mask != null)
				entries.AddRange(new[] { "Mask", doc.FmtReference(_mask._objID) });
			_objID = doc.WriteStreamObj(IsMask ? "Image mask" : "Image", ms.ToArray(), entries.ToArray());
		}
	}
}
