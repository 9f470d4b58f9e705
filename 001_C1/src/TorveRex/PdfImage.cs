/*
 * Turns GDI+ images into PDF image XObjects and keeps the list of images a document refers to.
 * Write picks one of three encodings: 1bpp-indexed bitmaps take a Flate path of packed rows,
 * bitmaps judged opaque are saved as JPEG under DCTDecode, and everything else is downscaled to a
 * pixel budget and written as 8-bit RGB, with an optional grayscale soft-mask object written just
 * before it. CompressImageData and the nested BitmapPixelReader do the pixel work, reading indexed
 * bitmaps through a BMP serialization and other formats through a 32bpp copy. As a side effect
 * they set _chromaMask, which Write then emits. The collection lists only images whose Write has
 * already given them an object id.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace C1.TorveRex
{
    internal class PdfImageCollection : List<PdfImage>
    {
        private TorveRexDocumentBase _doc;

        public PdfImageCollection(TorveRexDocumentBase doc)
        {
            _doc = doc;
        }

        /// <summary>
        /// Emits one " /I&lt;index&gt; &lt;id&gt; 0 R" resource entry per written image. IndexOf
        /// uses the overridden Equals, so the index is that of the first element equal in chroma
        /// mask and pixels.
        /// </summary>
        public void Write()
        {
            foreach (PdfImage img in this)
            {
                // An id of zero means Write has not yet run for this image, so it has no object to
                // reference.
                if (img._objID != 0) 
                    _doc.Write(" /I{0} {1} 0 R", IndexOf(img), img._objID);
            }
        }

        /// <summary>
        /// Disposes every image before removing it, so images taken out by Clear cannot be drawn or
        /// written afterwards.
        /// </summary>
        public new void Clear()
        {
            foreach (PdfImage img in this)
                img.Dispose();
            base.Clear();
        }
    }


    internal class PdfImage : IDisposable
    {
        /// <summary>
        /// Set by Write to the object id of the main image; when a soft mask is written, the mask's
        /// object is opened first and this field is reassigned.
        /// </summary>
        internal int _objID;
        /// <summary>
        /// PDF color-key mask array such as "[254 254 254 254 254 254]", set by CompressImageData
        /// when some pixel has alpha 0 and reset to null at the start of each call; it also takes
        /// part in Equals.
        /// </summary>
        internal string _chromaMask;
        internal Image _image;
        internal PdfImage(Image image)
        {
            _image = image;
        }

        internal PdfImage(byte[] data)
        {
            // The stream is not disposed because Image.FromStream needs it kept open for the
            // lifetime of the image.
            MemoryStream ms = new MemoryStream(data);
            _image = Image.FromStream(ms);
        }
        /// <summary>
        /// Nulls the image after disposing it, so calling Dispose twice is harmless, but Width,
        /// Height and Write need an undisposed image.
        /// </summary>
        public virtual void Dispose()
        {
            if (_image != null)
            {
                _image.Dispose();
                _image = null;
            }
        }

        internal bool IsMask1
        {
            get { return this is PdfImageDIB && ((PdfImageDIB)this).IsMask; }
        }
        internal int Width
        {
            get { return _image.Width; }

        }
        internal int Height
        {
            get { return _image.Height; }
        }

        /// <summary>
        /// The order of paths matters: the 1bpp check runs first, then the JPEG attempt, and only
        /// when both return nothing does the scaled RGB path with an optional soft mask run.
        /// </summary>
        internal virtual void Write(TorveRexDocumentBase doc)
        {

            bool monochrome = false;
            _objID = doc.BeginObj("Image");
            byte[] maskData;
            byte[] data;
            // Null when the image is a metafile or another non-Bitmap image, which sends it
            // straight past the first two paths.
            Bitmap bmp = _image as Bitmap;
            if (bmp != null && bmp.PixelFormat == System.Drawing.Imaging.PixelFormat.Format1bppIndexed)
            {
                // For a 1bpp image whose palette could be read, the rows are copied packed and
                // monochrome comes back true, giving DeviceGray at 1 bit per component.
                data = CompressImageData(bmp, doc.Compression, out monochrome, out maskData);
                doc.BeginDict();
                doc.AddDictEntry("Type", "/XObject");
                doc.AddDictEntry("Subtype", "/Image");
                if (doc.IsCompressed)
                {
                    doc.AddDictEntry("Filter", "/FlateDecode");
                }
                doc.AddDictEntry("Length", doc.Security.GetStreamLength(data));
                doc.AddDictEntry("Width", _image.Width);
                doc.AddDictEntry("Height", _image.Height);
                doc.AddDictEntry("ColorSpace", monochrome ? "/DeviceGray" : "/DeviceRGB");
                doc.AddDictEntry("BitsPerComponent", monochrome ? 1 : 8);
                doc.AddDictEntry("Mask", _chromaMask);
                doc.EndDict();

                doc.WriteStream(_objID, data);
                doc.EndObj();
                return;
            }

            // ImageHasTransparency returns true for a null bitmap, which is what keeps non-Bitmap
            // images out of the JPEG path.
            bool hasTransparency = ImageHasTransparency(doc, bmp);
            if (bmp != null && !hasTransparency)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // If no JPEG encoder exists or saving throws, the method falls through to the
                    // RGB path below with the same object id still open.
                    if (SaveImageToJpg(_image, ms, doc.ImageQuality))
                    {
                        data = ms.ToArray();
                        doc.BeginDict();
                        doc.AddDictEntry("Type", "/XObject");
                        doc.AddDictEntry("Subtype", "/Image");
                        doc.AddDictEntry("Filter", "/DCTDecode");
                        doc.AddDictEntry("Length", doc.Security.GetStreamLength(data));
                        doc.AddDictEntry("Width", _image.Width);
                        doc.AddDictEntry("Height", _image.Height);
                        doc.AddDictEntry("BitsPerComponent", 8);
                        doc.AddDictEntry("ColorSpace", "/DeviceRGB");
                        doc.EndDict();

                        doc.WriteStream(_objID, data);
                        doc.EndObj();
                        return;
                    }
                }
            }

            // Downscales to the quality's pixel budget; an in-budget Bitmap comes back as the same
            // instance.
            bmp = TranslateScaleImage(_image, doc.ImageQuality);
            data = CompressImageData(bmp, doc.Compression, out maskData);

            // maskData is non-null only when some pixel had alpha between 1 and 237, and it then
            // holds one alpha byte per pixel in row order.
            if (maskData != null)
            {
                // The mask bytes are compressed on their own, separately from the color data
                // already compressed inside CompressImageData.
                maskData = TorveRexDocumentBase.CompressData(maskData, doc.Compression);

                doc.BeginDict();
                doc.AddDictEntry("Type", "/XObject");
                doc.AddDictEntry("Subtype", "/Image");
                if (doc.IsCompressed)
                {
                    doc.AddDictEntry("Filter", "/FlateDecode");
                }
                doc.AddDictEntry("Length", doc.Security.GetStreamLength(maskData));
                doc.AddDictEntry("Width", bmp.Width);
                doc.AddDictEntry("Height", bmp.Height);
                doc.AddDictEntry("BitsPerComponent", 8);
                doc.AddDictEntry("ColorSpace", "/DeviceGray");

                doc.EndDict();

                doc.WriteStream(_objID, maskData);

                doc.EndObj();

                // The mask object is closed and a second object is opened for the color data;
                // _objID now names this second object.
                _objID = doc.BeginObj("MainImage");
            }

            doc.BeginDict();
            doc.AddDictEntry("Type", "/XObject");
            doc.AddDictEntry("Subtype", "/Image");
            if (doc.IsCompressed)
            {
                doc.AddDictEntry("Filter", "/FlateDecode");
            }
            doc.AddDictEntry("Length", doc.Security.GetStreamLength(data));
            doc.AddDictEntry("Width", bmp.Width);
            doc.AddDictEntry("Height", bmp.Height);
            // The local monochrome is not updated by the two-argument overload called above, so on
            // this path these entries always come out as DeviceRGB and 8 bits.
            doc.AddDictEntry("ColorSpace", monochrome ? "/DeviceGray" : "/DeviceRGB");
            doc.AddDictEntry("BitsPerComponent", monochrome ? 1 : 8);

            if (maskData != null)
                doc.AddDictEntry("SMask", doc.FmtReference(_objID - 1));

            // A color-key Mask can be emitted together with an SMask: alpha-0 pixels are keyed out
            // and partially transparent pixels are covered by the soft mask.
            if (!string.IsNullOrEmpty(_chromaMask))
                doc.AddDictEntry("Mask", _chromaMask);

            doc.EndDict();

            doc.WriteStream(_objID, data);
            doc.EndObj();
        }

        /// <summary>
        /// Adds the image's hash to the base object hash.
        /// </summary>
        public override int GetHashCode()
        {
            int h = base.GetHashCode();
            if (_image != null) h += _image.GetHashCode();
            return h;
        }
        /// <summary>
        /// Two PdfImages are equal when their chroma mask strings match and BitmapEquals finds the
        /// same pixel bytes; a non-PdfImage argument gives false.
        /// </summary>
        public override bool Equals(object value)
        {
            if (value is PdfImage)
            {
                PdfImage other = (PdfImage)value;
                if (_chromaMask != other._chromaMask)
                {
                    return false;
                }
                else if (BitmapEquals(other, this))
                {
                    return true;
                }
            }
            return false;
        }

        public virtual Size GetPixelSize()
        {
            return _image.Size;
        }

        /// <summary>
        /// Bitmaps are compared directly; any other image pair is first rasterized through
        /// TranslateScaleImage at Low quality and the results compared, and a null image on either
        /// side gives false.
        /// </summary>
        private static bool BitmapEquals(PdfImage img1, PdfImage img2)
        {
            if (img1 == img2)
                return true;

            Bitmap bmp1 = img1._image as Bitmap;
            Bitmap bmp2 = img2._image as Bitmap;
            if (bmp1 != null && bmp2 != null)
                return BitmapEquals(bmp1, bmp2);

            if (img1._image != null && img2._image != null)
            {
                bmp1 = TranslateScaleImage(img1._image, ImageQualityEnum.Low);
                bmp2 = TranslateScaleImage(img2._image, ImageQualityEnum.Low);

                if (bmp1 != null && bmp2 != null)
                    return BitmapEquals(bmp1, bmp2);
            }
            return false;
        }

        /// <summary>
        /// Compares raw locked bytes, so bitmaps with the same pixels but different pixel formats
        /// or strides count as different.
        /// </summary>
        private static bool BitmapEquals(Bitmap bmp1, Bitmap bmp2)
        {
            if (bmp1 == bmp2)
                return true;

            if (bmp1.Size != bmp2.Size)
                return false;

            BitmapData bd1 = null;
            BitmapData bd2 = null;
            try
            {
                Rectangle rc = new Rectangle(0, 0, bmp1.Width, bmp1.Height);

                bd1 = bmp1.LockBits(rc, ImageLockMode.ReadOnly, bmp1.PixelFormat);
                bd2 = bmp2.LockBits(rc, ImageLockMode.ReadOnly, bmp2.PixelFormat);

                // Buffer sizes are stride times height and include row padding; a different format
                // gives a different stride and an early false.
                byte[] buff1 = new byte[Math.Abs(bd1.Stride) * bmp1.Height];
                byte[] buff2 = new byte[Math.Abs(bd2.Stride) * bmp2.Height];

                if (buff1.Length != buff2.Length)
                    return false;

                Marshal.Copy(bd1.Scan0, buff1, 0, buff1.Length);
                Marshal.Copy(bd2.Scan0, buff2, 0, buff2.Length);


                for (int i = 0; i < buff1.Length; i++)
                {
                    if (buff1[i] != buff2[i])
                        return false;
                }

            }
            finally
            {
                if (bd1 != null)
                    bmp1.UnlockBits(bd1);

                if (bd2 != null)
                    bmp2.UnlockBits(bd2);
            }
            return true;
        }
        /// <summary>
        /// Picks the first installed encoder with MIME type image/jpeg and saves with a quality
        /// parameter; it returns false when none is found or when saving throws.
        /// </summary>
        protected static bool SaveImageToJpg(Image img, Stream stream, ImageQualityEnum quality)
        {
            ImageCodecInfo jpgEncoder = null;
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();

            foreach (ImageCodecInfo item in encoders)
            {
                if (item.MimeType == "image/jpeg")
                {
                    jpgEncoder = item;
                    break;
                }
            }

            if (jpgEncoder != null)
            {
                // Create an Encoder object based on the GUID
                // for the Quality parameter category.
                System.Drawing.Imaging.Encoder encoder = System.Drawing.Imaging.Encoder.Quality;

                // Create an EncoderParameters object.
                // An EncoderParameters object has an array of EncoderParameter
                // objects. In this case, there is only one
                // EncoderParameter object in the array.
                long quality1 = 75L;
                // Low, Medium, Default and High map to JPEG quality 25, 50, 75 and 100; any other
                // value keeps 75.
                switch (quality)
                {
                    case ImageQualityEnum.Low:
                        quality1 = 25L;
                        break;
                    case ImageQualityEnum.Medium:
                        quality1 = 50L;
                        break;
                    case ImageQualityEnum.Default:
                        quality1 = 75L;
                        break;
                    case ImageQualityEnum.High:
                        quality1 = 100L;
                        break;
                }

                EncoderParameters myEncoderParameters = new EncoderParameters();
                myEncoderParameters.Param[0] = new EncoderParameter(encoder, quality1);
                // Any exception from Save is swallowed and reported as false, letting the caller
                // use the uncompressed path instead.
                try
                {
                    img.Save(stream, jpgEncoder, myEncoderParameters);
                    return true;
                }
                catch { }
            }
            return false;
        }

        /// <summary>
        /// Limits the total pixel count to a budget chosen by quality and converts non-Bitmap
        /// images to a Bitmap at their own size.
        /// </summary>
        protected static Bitmap TranslateScaleImage(Image image, ImageQualityEnum quality)
        {
            // Budgets are 490,000, 1,000,000, 4,000,000 and 9,000,000 pixels for Low, Medium,
            // Default and High; other values keep 4,000,000.
            int maxResolutionRate = 4000000; // default
            switch (quality)
            {
                case ImageQualityEnum.Low:
                    maxResolutionRate = 490000;
                    break;
                case ImageQualityEnum.Medium:
                    maxResolutionRate = 1000000;
                    break;
                case ImageQualityEnum.Default:
                    maxResolutionRate = 4000000;
                    break;
                case ImageQualityEnum.High:
                    maxResolutionRate = 9000000;
                    break;
            }

            double scale = 1;
            Size scaledSize = image.Size;
            if (scaledSize.Width > 0 && scaledSize.Height > 0 && maxResolutionRate > 0)
            {
                // The scale is the square root of the pixel-count ratio, applied to each side. For
                // example, a 4000x2000 image at Medium (1,000,000) gets scale about 0.354 and
                // becomes 1414x707, which is just under the limit.
                scale = Math.Sqrt((double)maxResolutionRate / scaledSize.Width / scaledSize.Height);
                // Images already within the budget give a scale of at least 1 and keep their size,
                // so the method never enlarges.
                if (scale < 1)
                {
                    scaledSize.Width = (int)(scaledSize.Width * scale);
                    scaledSize.Height = (int)(scaledSize.Height * scale);
                }
            }

            // Returns the original Bitmap instance when no scaling is needed, and a new Bitmap
            // otherwise or for non-Bitmap input.
            Bitmap bmp = image as Bitmap;
            if (bmp == null || scale < 1)
            {
                bmp = new Bitmap(image, scaledSize);
            }
            return bmp;
        }

        /// <summary>
        /// Decides whether Write may use JPEG: a true result sends the image to the RGB path, a
        /// false one allows JPEG.
        /// </summary>
        private static bool ImageHasTransparency(TorveRexDocumentBase doc, Bitmap bmp)
        {
            if (bmp == null)
                return true;
            // SaveAllImagesAsJpeg forces every Bitmap to be treated as opaque, regardless of
            // alpha.
            if (doc.SaveAllImagesAsJpeg)
                return false;

            bool hasTransparency = Image.IsAlphaPixelFormat(bmp.PixelFormat);
            // if format is TIFF and has transparency, we treat it as having no transparency
            // because TIF is usually just has some alpha-tail to the right or bottom
            // left-aligned (like 1px) or faded image
            if (hasTransparency && bmp.RawFormat.Equals(ImageFormat.Tiff))
                hasTransparency = false;
            // otherwise, look at which palette entries are all 255 alpha            
            if (!hasTransparency && bmp != null && bmp.Palette != null)
            {
                // A palette entry with alpha below 255 marks the image as transparent even when
                // its pixel format has no alpha channel.
                Color[] pal = bmp.Palette.Entries;
                for (int i = 0; i < pal.Length; i++)
                {
                    if (pal[i].A < 255)
                    {
                        hasTransparency = true;
                        break;
                    }
                }
            }
            return hasTransparency;
        }

        /// <summary>
        /// Replacement color for fully transparent pixels; Write then declares it as the color-key
        /// mask so those pixels are not painted.
        /// </summary>
        internal static Color _chromaKey = Color.FromArgb(255, 254, 254, 254);
        protected byte[] CompressImageData(Bitmap bmp, CompressionEnum compress, out byte[] maskData)
        {
            return CompressImageData(bmp, compress, out bool monochrome, out maskData);
        }

        /// <summary>
        /// Produces compressed pixel rows: packed 1-bit rows for monochrome input, otherwise three
        /// bytes R, G, B per pixel, top row first. It also sets _chromaMask, monochrome and
        /// maskData for Write.
        /// </summary>
        protected byte[] CompressImageData(Bitmap bmp, CompressionEnum compress, out bool monochrome, out byte[] maskData)
        {
            int width = bmp.Width;
            int height = bmp.Height;

            // The initial capacity reserves three bytes per pixel, the size of the RGB output.
            using (MemoryStream ms = new MemoryStream(3 * height * width))
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                _chromaMask = null;
                monochrome = false;
                var alphaList = new List<byte>();
                maskData = null;
                int tranparentAreaProbablyDetected = 0;
                bool hasTransparency = false;

                var reader = new BitmapPixelReader(bmp);
                // Monochrome rows are copied straight from the BMP buffer, BytesPerRow bytes each,
                // which drops the padding the BMP format adds to each row.
                if (reader.IsMonochrome)
                {
                    byte[] rawBits = reader.GetBuffer();
                    int bytesPerRow = reader.BytesPerRow;
                    for (int y = 0; y < height; y++)
                    {
                        bw.Write(rawBits, reader.GetRowIndex(y), bytesPerRow);
                    }
                    monochrome = true;
                }
                else
                {
                    for (int y = 0; y < height; ++y)
                    {
                        for (int x = 0; x < width; ++x)
                        {
                            Color c = reader.GetPixel(x, y);
                            // Alpha is collected for every pixel, including alpha-0 ones, so a
                            // mask built from this list lines up with the color rows.
                            alphaList.Add(c.A);
                            if (c.A == 0)
                            {
                                c = _chromaKey;
                                hasTransparency = true;
                            }
                            else
                            {
                                // Any alpha below 238 counts toward producing a soft mask; one
                                // such pixel is enough.
                                if (c.A < 238)
                                {
                                    tranparentAreaProbablyDetected++;
                                }
                                // we modify to help compress bitmaps where alpha blending
                                // occurs with background, which is a common way of scaling an image
                                var r = ((c.R + 2) / 5) * 5;
                                var g = ((c.G + 2) / 5) * 5;
                                var b = ((c.B + 2) / 5) * 5;
                                // With the rounding above, 203 becomes 205, 201 becomes 200 and
                                // 254 becomes 255, so values stay in byte range as multiples of
                                // five. No opaque pixel can therefore equal the 254 key, and the
                                // key only matches pixels that had alpha 0.
                                c = Color.FromArgb(c.A, r, g, b);
                            }
                            bw.Write(c.R);
                            bw.Write(c.G);
                            bw.Write(c.B);
                        }
                    }

                    if (hasTransparency)
                    {
                        // With the key color this gives "[254 254 254 254 254 254]", a range of
                        // exactly one value per component.
                        _chromaMask = string.Format("[{0} {0} {1} {1} {2} {2}]", _chromaKey.R, _chromaKey.G, _chromaKey.B);
                    }
                }

                bw.Flush();

                // A soft mask is returned only when partial alpha was seen; images whose only
                // transparency is alpha 0 rely on the color key alone.
                if (tranparentAreaProbablyDetected > 0)
                {
                    maskData = alphaList.ToArray();
                }

                // compress output
                return TorveRexDocumentBase.CompressData(ms.ToArray(), compress);
            }
        }

        /// <summary>
        /// Gives pixel and row access over one byte buffer: for 1bpp and 8bpp indexed bitmaps it is
        /// the bitmap saved as BMP with a palette read from it, otherwise a 32bpp ARGB copy.
        /// </summary>
        private class BitmapPixelReader
        {
            Bitmap _bmp;
            byte[] _buff;            // pixels
            int _offset;       // colors offset in buff
            int _bpr;           // bytes per row in source
            int _bytesPerRowOut;   // bytes per row in output
            int _bpp;           // bits per pixel on source
            int _height;        // height of source image
            Color[] _colors;    // colors table

            public BitmapPixelReader(Bitmap bmp)
            {
                var pf = bmp.PixelFormat;
                if (pf == PixelFormat.Format1bppIndexed || pf == PixelFormat.Format8bppIndexed)
                {
                    try
                    {

                        // If parsing the BMP throws, the reader falls back to the 32bpp copy.
                        GetBitmapInfoIndexed(bmp);
                    }
                    catch
                    {
                        GetBitmapInfo32bpp(bmp);
                    }
                }
                else
                {
                    GetBitmapInfo32bpp(bmp);
                }
            }

            /// <summary>
            /// Saves the bitmap as BMP and reads its headers. When the signature, planes,
            /// compression, file size or dimensions do not match, it returns without filling any
            /// fields.
            /// </summary>
            void GetBitmapInfoIndexed(Bitmap bmp)
            {
                MemoryStream ms = new MemoryStream();
                bmp.Save(ms, ImageFormat.Bmp);
                ms.Position = 0;

                BinaryReader r = new BinaryReader(ms);
                // we can use the BITMAPINFO structure
                byte[] fh = r.ReadBytes(2);
                int filesize = r.ReadInt32();
                int reserved1 = r.ReadInt32();
                int header_size = r.ReadInt32();
                int info_size = r.ReadInt32();
                int width = r.ReadInt32();
                int height = r.ReadInt32();
                short planes = r.ReadInt16();
                short bits_pix = r.ReadInt16();
                int compression = r.ReadInt32();
                int imagesize = r.ReadInt32();
                int xresolution = r.ReadInt32();
                int yresolution = r.ReadInt32();
                int ncolours = r.ReadInt32();
                int importantcolours = r.ReadInt32();

                // only bitmaps are allowed
                if (fh[0] != (byte)'B' ||
                    fh[1] != (byte)'M')
                    return;

                // only these are allowed and should be all of them
                if (planes != 1 || compression != 0)
                    return;

                // all sizes should match
                if (filesize != ms.Length)
                    return;

                if (width != bmp.Width || height != bmp.Height)
                    return;

                // read palette
                int ncolors = ((int)header_size - 52) / 4;
                // The palette entry count is derived from header_size, at four bytes per entry.
                _colors = new Color[ncolors];
                for (int i = 0; i < ncolors; ++i)
                {
                    byte b = r.ReadByte();
                    byte g = r.ReadByte();
                    byte red = r.ReadByte();
                    byte reserved = r.ReadByte();
                    // Entries are stored blue, green, red, reserved, and the reserved byte becomes
                    // the color's alpha.
                    _colors[i] = Color.FromArgb(reserved, red, g, b);
                }

                _bmp = bmp;
                // GetBuffer returns the stream's whole underlying array, so the offsets computed
                // below index straight into the serialized file.
                _buff = ms.GetBuffer();
                _offset = header_size;
                _bpp = bits_pix;
                // Source rows are padded to a multiple of four bytes: a 10-pixel-wide 1bpp image
                // gives (10 + 31) / 32 * 4 = 4 bytes per row.
                _bpr = ((_bmp.Width * bits_pix + 31) / 32) * 4;
                _height = _bmp.Height;

                switch (bits_pix)
                {
                    case 1:
                        // Output rows are byte-aligned only: a width of 10 gives 10 / 8 = 1 plus 1
                        // for the remainder, 2 bytes.
                        _bytesPerRowOut = _bmp.Width / 8;
                        if (_bmp.Width % 8 != 0)
                            _bytesPerRowOut++;
                        // Runs after _colors, _buff, _bpr and _height are set, because CheckInvert
                        // reads them through GetRowIndex.
                        CheckInvert();
                        break;
                    case 8:
                        _bytesPerRowOut = _bmp.Width;
                        break;
                    case 32:
                        _bytesPerRowOut = 4 * _bmp.Width;
                        break;
                }
            }

            /// <summary>
            /// Draws any non-ARGB bitmap onto a new 32bpp ARGB bitmap first, so the locked bytes
            /// always have four bytes per pixel.
            /// </summary>
            void GetBitmapInfo32bpp(Bitmap bmp)
            {
                if (bmp.PixelFormat != PixelFormat.Format32bppArgb)
                {
                    // convert to 32 bit
                    Bitmap tmp = new System.Drawing.Bitmap(bmp.Width, bmp.Height, PixelFormat.Format32bppArgb);
                    using (var g = Graphics.FromImage(tmp))
                    {
                        // The transparent fill leaves pixels that the source does not cover at
                        // alpha 0.
                        g.FillRectangle(Brushes.Transparent, 0, 0, bmp.Width, bmp.Height);
                        g.DrawImage(bmp, 0, 0, bmp.Width, bmp.Height);
                    }

                    bmp = tmp;
                }

                _bmp = bmp;

                // get bits for multiple times usage
                BitmapData bd = null;

                try
                {
                    Rectangle rc = new Rectangle(0, 0, bmp.Width, bmp.Height);

                    // The lock asks for Format32bppArgb, and the copy spans stride times height
                    // bytes.
                    bd = bmp.LockBits(rc, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    _buff = new byte[Math.Abs(bd.Stride) * bmp.Height];
                    Marshal.Copy(bd.Scan0, _buff, 0, _buff.Length);
                }
                finally
                {
                    if (bmp != null && bd != null)
                        bmp.UnlockBits(bd);
                }

                _bpp = 32;
                // Both row sizes equal the stride, so 32bpp rows are copied with their full width,
                // and _offset stays 0.
                _bytesPerRowOut = _bpr = _buff.Length / _bmp.Height;
                _height = _bmp.Height;
            }

            /// <summary>
            /// Indexed lookups go through the palette; 32bpp reads bytes directly; other depths
            /// return Color.Transparent.
            /// </summary>
            public Color GetPixel(int x, int y)
            {
                switch (_bpp)
                {
                    case 1:
                        {
                            // BMP rows are stored bottom-up, so row y is read from stored row
                            // height - 1 - y.
                            y = _height - 1 - y;
                            int ptr = _offset + y * _bpr + (x >> 3);
                            // The leftmost pixel is the high bit: x = 10 reads byte 1 with mask
                            // 0x80 >> 2 = 0x20.
                            int mask = 0x80 >> (x % 8);
                            if ((_buff[ptr] & mask) != 0)
                                return _colors[1];
                            else
                                return _colors[0];
                        }
                    case 8:
                        {
                            y = _height - 1 - y;
                            int ptr = _offset + y * _bpr + x;
                            return _colors[_buff[ptr]];
                        }
                    case 32:
                        {
                            // Format32bppArgb keeps each pixel in memory as blue, green, red,
                            // alpha, hence the reversed indexes.
                            int ptr = _offset + y * _bpr + x * 4;
                            return System.Drawing.Color.FromArgb(_buff[ptr + 3], _buff[ptr + 2], _buff[ptr + 1], _buff[ptr]);
                        }
                    default:
                        return Color.Transparent;
                }
            }

            public byte[] GetBuffer()
            {
                return _buff;
            }

            public int BytesPerRow
            {
                get { return _bytesPerRowOut; }
            }

            public bool IsMonochrome
            {
                get { return _bmp.PixelFormat == PixelFormat.Format1bppIndexed; }
            }

            /// <summary>
            /// Gives the start of row y in the buffer, flipped for the bottom-up indexed layout; -1
            /// for any other depth.
            /// </summary>
            public int GetRowIndex(int y)
            {
                switch (_bpp)
                {
                    case 1:
                    case 8:
                        y = _height - 1 - y;
                        return _offset + y * _bpr;
                    case 32:
                        return y * _bpr;
                    default:
                        return -1;
                }
            }

            /// <summary>
            /// Inverts the packed bits when palette entry 0 has the larger ARGB value. For a
            /// white-then-black palette, white is -1 and black is -16777216 as signed ints, so the
            /// bits are flipped and a 0 bit ends up meaning black as in DeviceGray. Only the
            /// reader's buffer changes, not the bitmap.
            /// </summary>
            void CheckInvert()
            {
                if (_colors[0].ToArgb() > _colors[1].ToArgb())
                {
                    byte[] buff = GetBuffer();
                    for (int y = 0; y < _height; ++y)
                    {
                        int index = GetRowIndex(y);
                        for (int j = 0; j < BytesPerRow; ++j)
                        {
                            buff[index + j] = (byte)~buff[index + j];
                        }
                    }
                }
            }
        }
    }
}
