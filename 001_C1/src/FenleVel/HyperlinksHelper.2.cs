namespace C1.FenleVel
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Runtime.InteropServices;
    using System.Text;
    using C1.Util.Win;

    internal static partial class HyperlinksHelper
    {
        private const uint C1_METAFILE_INFO = 0x88880004;

        #region Writing comments

        /// <summary>
        /// Writes the start of a hyperlink as a GDI comment; an empty rectangle lets the reader
        /// take the area from the drawing records up to the end comment.
        /// </summary>
        public static void BeginWriteHyperlinkToMetafile(IntPtr hdc,
        C1Hyperlink hyperlink, C1LinkTarget linkTarget, Rectangle hyperlinkMetafileRect)
        {
            byte[] data = EncodeStartOfHyperlink(hyperlink, linkTarget, hyperlinkMetafileRect, 0, 0);
            Win32.GdiComment(hdc, (uint)data.Length, data);
        }

        public static void EndWriteHyperlinkToMetafile(IntPtr hdc)
        {
            byte[] data = EncodeEndOfHyperlink();
            Win32.GdiComment(hdc, (uint)data.Length, data);
        }

        public static void WriteAnchorToMetafile(IntPtr hdc, string anchorName, Rectangle anchorMetafileRect)
        {
            byte[] data = EncodeAnchor(anchorName, anchorMetafileRect);
            Win32.GdiComment(hdc, (uint)data.Length, data);
        }

        #endregion

        #region Reading comments

        /// <summary>
        /// Parses a comment record met while enumerating a metafile. The payload is a marker, then
        /// (except for a link end) the rectangle as Left, Top, Right, Bottom (not for the metafile
        /// info), the tag length in characters and the tag in UTF-16. A GDI comment record starts
        /// with the byte count of the comment, an EMF+ comment does not. Returns false for
        /// comments of other kinds and for truncated ones.
        /// </summary>
        internal static bool ParseCommentRecord(IntPtr data, int dataSize, EmfPlusRecordType recordType,
            out CommentRecordTypeEnum type, out string tag, out Rectangle rect)
        {
            type = CommentRecordTypeEnum.Unknown;
            tag = null;
            rect = Rectangle.Empty;
            if (data == IntPtr.Zero)
                return false;
            int offset = recordType == EmfPlusRecordType.EmfGdiComment ? 4 : 0;
            if (dataSize < offset + 4)
                return false;
            uint marker = (uint)Marshal.ReadInt32(data, offset);
            offset += 4;
            switch (marker)
            {
                case C1_DOCUMENT_LINK_END:
                    type = CommentRecordTypeEnum.C1DocumentLinkEnd;
                    return true;
                case C1_METAFILE_INFO:
                    type = CommentRecordTypeEnum.C1MetafileInfo;
                    break;
                case C1_DOCUMENT_ANCHOR:
                case C1_DOCUMENT_LINK_BEGIN:
                    if (dataSize < offset + 16)
                        return false;
                    rect = Rectangle.FromLTRB(Marshal.ReadInt32(data, offset), Marshal.ReadInt32(data, offset + 4),
                        Marshal.ReadInt32(data, offset + 8), Marshal.ReadInt32(data, offset + 12));
                    offset += 16;
                    break;
                default:
                    return false;
            }

            if (dataSize < offset + 4)
                return false;
            int length = Marshal.ReadInt32(data, offset);
            offset += 4;
            if (length < 0 || dataSize < offset + length * 2)
                return false;
            byte[] bytes = new byte[length * 2];
            Marshal.Copy(new IntPtr(data.ToInt64() + offset), bytes, 0, bytes.Length);
            tag = Encoding.Unicode.GetString(bytes);

            if (marker == C1_DOCUMENT_LINK_BEGIN)
                type = CommentRecordTypeEnum.C1DocumentLinkBegin;
            else if (marker == C1_DOCUMENT_ANCHOR)
            {
                // the same marker carries the comments of reports, told apart by their tags
                if (tag.StartsWith("%PDFName|"))
                    type = CommentRecordTypeEnum.C1ReportAnchor;
                else if (tag.StartsWith("%PDFLink|"))
                    type = CommentRecordTypeEnum.C1ReportLink;
                else if (tag.StartsWith("%PDFHdr|"))
                    type = CommentRecordTypeEnum.C1ReportOutline;
                else
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the bounds (in device units) of an EMF drawing record whose data starts with them:
        /// polygons, lines and curves, text, bitmaps, regions and gradients. Returns false for
        /// other records and for empty bounds.
        /// </summary>
        internal static bool GetEmfRecordRect(EmfPlusRecordType recordType, IntPtr data, ref Rectangle rect)
        {
            switch (recordType)
            {
                case EmfPlusRecordType.EmfPolyBezier:
                case EmfPlusRecordType.EmfPolygon:
                case EmfPlusRecordType.EmfPolyline:
                case EmfPlusRecordType.EmfPolyBezierTo:
                case EmfPlusRecordType.EmfPolyLineTo:
                case EmfPlusRecordType.EmfPolyPolyline:
                case EmfPlusRecordType.EmfPolyPolygon:
                case EmfPlusRecordType.EmfPolyBezier16:
                case EmfPlusRecordType.EmfPolygon16:
                case EmfPlusRecordType.EmfPolyline16:
                case EmfPlusRecordType.EmfPolyBezierTo16:
                case EmfPlusRecordType.EmfPolylineTo16:
                case EmfPlusRecordType.EmfPolyPolyline16:
                case EmfPlusRecordType.EmfPolyPolygon16:
                case EmfPlusRecordType.EmfPolyDraw:
                case EmfPlusRecordType.EmfPolyDraw16:
                case EmfPlusRecordType.EmfExtTextOutA:
                case EmfPlusRecordType.EmfExtTextOutW:
                case EmfPlusRecordType.EmfPolyTextOutA:
                case EmfPlusRecordType.EmfPolyTextOutW:
                case EmfPlusRecordType.EmfBitBlt:
                case EmfPlusRecordType.EmfStretchBlt:
                case EmfPlusRecordType.EmfMaskBlt:
                case EmfPlusRecordType.EmfPlgBlt:
                case EmfPlusRecordType.EmfSetDIBitsToDevice:
                case EmfPlusRecordType.EmfStretchDIBits:
                case EmfPlusRecordType.EmfAlphaBlend:
                case EmfPlusRecordType.EmfTransparentBlt:
                case EmfPlusRecordType.EmfFillRgn:
                case EmfPlusRecordType.EmfFrameRgn:
                case EmfPlusRecordType.EmfInvertRgn:
                case EmfPlusRecordType.EmfPaintRgn:
                case EmfPlusRecordType.EmfGradientFill:
                    break;
                default:
                    return false;
            }
            if (data == IntPtr.Zero)
                return false;
            Rectangle bounds = Rectangle.FromLTRB(Marshal.ReadInt32(data, 0), Marshal.ReadInt32(data, 4),
                Marshal.ReadInt32(data, 8), Marshal.ReadInt32(data, 12));
            // (0, 0, -1, -1) is how a record says it has no bounds
            if (bounds.Width < 0 || bounds.Height < 0)
                return false;
            rect = bounds;
            return true;
        }

        #endregion
    }
}
