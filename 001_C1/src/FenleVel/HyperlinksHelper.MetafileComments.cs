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
        /// <summary>
        /// The marker of the comment that <see cref="C1MetafileInfo"/> writes.
        /// </summary>
        private const uint C1_METAFILE_INFO = 0x88880004;

        #region Writing

        /// <summary>
        /// Opens a link: the link comment is written to the metafile being recorded on hdc. An
        /// empty rectangle leaves the area to the drawing records up to the end comment.
        /// </summary>
        public static void BeginWriteHyperlinkToMetafile(IntPtr hdc,
        C1Hyperlink hyperlink, C1LinkTarget linkTarget, Rectangle hyperlinkMetafileRect)
        {
            byte[] data = EncodeStartOfHyperlink(hyperlink, linkTarget, hyperlinkMetafileRect, 0, 0);
            Win32.GdiComment(hdc, (uint)data.Length, data);
        }

        /// <summary>
        /// Closes the link opened by the last begin comment.
        /// </summary>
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

        #region Reading

        /// <summary>
        /// Reads a comment record written by this library: a link begin or end, an anchor, or the
        /// metafile info. For an EMF comment the data starts with the byte count of the comment;
        /// an EMF+ comment holds the comment bytes alone. Other comments give false.
        /// </summary>
        internal static bool ParseCommentRecord(IntPtr data, int dataSize, EmfPlusRecordType recordType,
            out CommentRecordTypeEnum type, out string tag, out Rectangle rect)
        {
            type = CommentRecordTypeEnum.Unknown;
            tag = null;
            rect = Rectangle.Empty;
            if (data == IntPtr.Zero || dataSize < 4)
                return false;
            byte[] bytes = new byte[dataSize];
            Marshal.Copy(data, bytes, 0, dataSize);
            int pos = 0;
            int end = dataSize;
            if (recordType == EmfPlusRecordType.EmfGdiComment)
            {
                end = Math.Min(dataSize, 4 + BitConverter.ToInt32(bytes, 0));
                pos = 4;
            }
            if (end - pos < 4)
                return false;
            uint marker = BitConverter.ToUInt32(bytes, pos);
            pos += 4;
            switch (marker)
            {
                case C1_DOCUMENT_LINK_END:
                    type = CommentRecordTypeEnum.C1DocumentLinkEnd;
                    return true;
                case C1_DOCUMENT_LINK_BEGIN:
                case C1_DOCUMENT_ANCHOR:
                    if (end - pos < 20)
                        return false;
                    rect = Rectangle.FromLTRB(BitConverter.ToInt32(bytes, pos), BitConverter.ToInt32(bytes, pos + 4),
                        BitConverter.ToInt32(bytes, pos + 8), BitConverter.ToInt32(bytes, pos + 12));
                    pos += 16;
                    type = marker == C1_DOCUMENT_ANCHOR ? CommentRecordTypeEnum.C1ReportAnchor : CommentRecordTypeEnum.C1DocumentLinkBegin;
                    break;
                case C1_METAFILE_INFO:
                    type = CommentRecordTypeEnum.C1MetafileInfo;
                    break;
                default:
                    return false;
            }
            if (end - pos < 4)
                return false;
            int length = (int)BitConverter.ToUInt32(bytes, pos);
            pos += 4;
            if (length < 0 || end - pos < length * 2)
                return false;
            tag = Encoding.Unicode.GetString(bytes, pos, length * 2);
            // the anchor marker also carries the link and outline comments of reports, told apart
            // by their tags (see CreateHyperlinkFromLinkTag and the outline handling)
            if (type == CommentRecordTypeEnum.C1ReportAnchor)
            {
                if (tag.StartsWith("%PDFLink|"))
                    type = CommentRecordTypeEnum.C1ReportLink;
                else if (tag.StartsWith("%PDFHdr|"))
                    type = CommentRecordTypeEnum.C1ReportOutline;
            }
            return true;
        }

        /// <summary>
        /// Gets the bounds of an EMF drawing record (in device units) from the rectangle the
        /// record starts with; false for records without one or with empty bounds.
        /// </summary>
        internal static bool GetEmfRecordRect(EmfPlusRecordType recordType, IntPtr data, ref Rectangle rect)
        {
            if (data == IntPtr.Zero)
                return false;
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
                case EmfPlusRecordType.EmfExtTextOutA:
                case EmfPlusRecordType.EmfExtTextOutW:
                case EmfPlusRecordType.EmfBitBlt:
                case EmfPlusRecordType.EmfStretchBlt:
                case EmfPlusRecordType.EmfStretchDIBits:
                case EmfPlusRecordType.EmfRectangle:
                case EmfPlusRecordType.EmfEllipse:
                case EmfPlusRecordType.EmfRoundRect:
                case EmfPlusRecordType.EmfFillPath:
                case EmfPlusRecordType.EmfStrokePath:
                case EmfPlusRecordType.EmfStrokeAndFillPath:
                    Rectangle r = Rectangle.FromLTRB(Marshal.ReadInt32(data, 0), Marshal.ReadInt32(data, 4),
                        Marshal.ReadInt32(data, 8), Marshal.ReadInt32(data, 12));
                    if (r.Width <= 0 || r.Height <= 0)
                        return false;
                    rect = r;
                    return true;
            }
            return false;
        }

        #endregion
    }
}
