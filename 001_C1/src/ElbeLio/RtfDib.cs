/*
 * Wraps a device-independent bitmap that lives inside a larger byte buffer, located by the offset
 * and length of its header block and of its pixel block. The nested header class reads the header
 * fields and color table from a BinaryReader positioned at the header, and recomputes the image
 * size from width, height and bit depth. IsValid, Size and BytesPerRow are derived from that
 * parsed header. Equals compares the two byte ranges of the buffers, and GetImage copies both
 * ranges behind a BMP file header so System.Drawing can decode them.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.IO;

namespace C1.ElbeLio
{
    internal class RtfDib
    {
        /// <summary>
        /// Fields follow the Windows BITMAPINFOHEADER order, sequential with 1-byte packing,
        /// followed by a fixed 256-entry color table, matching what the GDI imports below take.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal class BitmapInfo
        {
            internal Int32 biSize;
            internal Int32 biWidth;
            internal Int32 biHeight;
            internal Int16 biPlanes;
            internal Int16 biBitCount;
            internal Int32 biCompression;
            internal Int32 biSizeImage;
            internal Int32 biXPelsPerMeter;
            internal Int32 biYPelsPerMeter;
            internal Int32 biClrUsed;
            internal Int32 biClrImportant;
            // define the maximum number of entries in the color table
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            internal Int32[] bmiColors;

            /// <summary>
            /// Reads the eleven header fields in declaration order (40 bytes) from the reader's
            /// current position, then reads the color table that directly follows them.
            /// </summary>
            internal BitmapInfo(BinaryReader br)
            {
                biSize = br.ReadInt32();
                biWidth = br.ReadInt32();
                biHeight = br.ReadInt32();
                biPlanes = br.ReadInt16();
                biBitCount = br.ReadInt16();
                biCompression = br.ReadInt32();
                biSizeImage = br.ReadInt32();
                biXPelsPerMeter = br.ReadInt32();
                biYPelsPerMeter = br.ReadInt32();
                biClrUsed = br.ReadInt32();
                biClrImportant = br.ReadInt32();

                // Recomputed as stride times rows, each row rounded up to a multiple of 4 bytes:
                // for 24 bits and width 10, (240 + 31) / 32 = 8 words, so 32 bytes per row, and
                // with biHeight -5 that gives 32 * 5 = 160. The value read from the stream is
                // discarded.
                Int32 nSizeImage = (((biBitCount * biWidth) + 31) / 32) * 4 * Math.Abs(biHeight);
                biSizeImage = nSizeImage;

                int iColors = 0;

                // Only depths below 16 read a palette: a positive biClrUsed wins, otherwise 1, 4
                // and 8 bits give 2, 16 and 256 entries, and any other depth reads none.
                if (biBitCount < 16)
                {
                    if (biClrUsed > 0)
                        iColors = biClrUsed;
                    else
                    {
                        switch (biBitCount)
                        {
                            case 1: iColors = 2; break;
                            case 4: iColors = 16; break;
                            case 8: iColors = 256; break;
                        }
                    }
                }

                // The array always has 256 slots; at most 256 entries are read even if biClrUsed
                // is larger, and unread slots stay 0.
                bmiColors = new Int32[256];
                for (int i = 0; i < iColors && i < bmiColors.Length; i++)
                    bmiColors[i] = br.ReadInt32();
            }
        }

        internal BitmapInfo _bmi;
        int _offBmiSrc, _cbBmiSrc;
        int _offBitsSrc, _cbBitsSrc;
        byte[] _data;

        /// <summary>
        /// Seeks the reader to the header and parses it, so the reader's position changes; the same
        /// offsets are later applied to data, so both must hold the same bytes.
        /// </summary>
        internal RtfDib(BinaryReader br, byte[] data, Int32 offBmiSrc, int cbBmiSrc, Int32 offBitsSrc, int cbBitsSrc)
        {
            // The incoming offsets are 8 larger than positions in data and in the stream, so 8 is
            // subtracted once here and the stored offsets are used directly everywhere else.
            _offBmiSrc = offBmiSrc - 8;
            _cbBmiSrc = cbBmiSrc;
            _offBitsSrc = offBitsSrc - 8;
            _cbBitsSrc = cbBitsSrc;

            br.BaseStream.Position = _offBmiSrc;
            _bmi = new BitmapInfo(br);

            _data = data;
        }

        internal bool IsValid
        {
            get
            {
                // we understand only one-plane images
                if (_bmi == null || _data == null)
                    return false;

                // code cannot handle compressed formats
                if (_bmi.biCompression != (int)BitmapCompressionMode.BI_RGB || _bmi.biPlanes != 1)
                    return false;

                // Only uncompressed, single-plane images at 1, 4, 8, 16, 24 or 32 bits count as
                // valid.
                int c = _bmi.biBitCount;
                switch (c)
                {
                    case 1:
                    case 4:
                    case 8:
                    case 16:
                    case 24:
                    case 32:
                        return true;
                }

                return false;
            }
        }

        internal bool IsMonochrome
        {
            get
            {
                return _bmi.biBitCount == 1;
            }
        }

        internal Size Size
        {
            get
            {
                return new Size(_bmi.biWidth, Math.Abs(_bmi.biHeight));
            }
        }

        internal int BytesPerRow
        {
            get
            {
                // Because biSizeImage was recomputed as stride times rows, this division yields
                // the padded row length, e.g. 160 / 5 = 32.
                return _bmi.biSizeImage / Size.Height;
            }
        }

        public override int GetHashCode()
        {
            // The hash comes from the data array itself, not from the compared byte ranges.
            return _data.GetHashCode();
        }

        public override bool Equals(object value)
        {
            RtfDib rtfDib = value as RtfDib;
            if (rtfDib == null)
                return false;
            // Offsets and lengths must match before any byte is compared; each range is then
            // compared byte by byte, both objects reading the same index in their own buffers.
            if (_cbBmiSrc != rtfDib._cbBmiSrc ||
                _offBmiSrc != rtfDib._offBmiSrc ||
                _cbBitsSrc != rtfDib._cbBitsSrc ||
                _offBitsSrc != rtfDib._offBitsSrc
                )
                return false;

            int idx = _offBmiSrc;
            int n = _offBmiSrc + _cbBmiSrc;
            for (int i = idx; i < n; i++)
                if (_data[i] != rtfDib._data[i])
                    return false;

            idx = _offBitsSrc;
            n = _offBitsSrc + _cbBitsSrc;
            for (int i = idx; i < n; i++)
                if (_data[i] != rtfDib._data[i])
                    return false;

            return true;
        }


        /// <summary>
        /// Gets the bitmap: the DIB is given a BMP file header and read by System.Drawing.
        /// </summary>
        internal Image GetImage()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryWriter bw = new BinaryWriter(ms);
                bw.Write((short)0x4D42); // "BM"
                // File size: the 14-byte file header plus the header block plus the pixel block.
                bw.Write(14 + _cbBmiSrc + _cbBitsSrc);
                // The two reserved 16-bit fields, written as one zero Int32.
                bw.Write(0);
                // Offset of the pixel data, which follows the file header and the whole header
                // block, color table included.
                bw.Write(14 + _cbBmiSrc);
                bw.Write(_data, _offBmiSrc, _cbBmiSrc);
                bw.Write(_data, _offBitsSrc, _cbBitsSrc);
                ms.Position = 0;
                // GDI+ keeps reading from the stream a Bitmap was created from, so a copy is
                // returned before the stream is disposed.
                using (Bitmap bmp = new Bitmap(ms))
                    return new Bitmap(bmp);
            }
        }

        #region DLL import
        [DllImport("GDI32.DLL")]
        static extern IntPtr DeleteObject(IntPtr hObject);

        [DllImport("GDI32.DLL")]
        static extern IntPtr CreateDIBitmap(
            IntPtr hdc,            // handle to device context
            BitmapInfo bmpInfoHdr,// bitmap info header
            int fdwInit,
            byte[] data,
            BitmapInfo bmpInfo,
            int fuUsage
            );
        #endregion
    }

    /// <summary>
    /// The biCompression value of an uncompressed DIB.
    /// </summary>
    internal enum BitmapCompressionMode
    {
        BI_RGB = 0
    }
}
