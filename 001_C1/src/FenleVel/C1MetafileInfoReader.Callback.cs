/*
 * Scans metafile records for a comment that holds metafile info. It keeps the first comment whose
 * tag parses, and then stops the enumeration.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace C1.FenleVel
{
    public partial class C1MetafileInfoReader
    {
        /// <summary>
        /// Keeps the info of the first metafile info comment met and then stops the enumeration.
        /// </summary>
        private bool FindMetafileInfoCallback(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
        {
            // Only GDI and EMF+ comment records can carry the info; any other record lets the
            // enumeration go on.
            if (recordType != EmfPlusRecordType.EmfGdiComment && recordType != EmfPlusRecordType.Comment)
                return true;
            HyperlinksHelper.CommentRecordTypeEnum type;
            string tag;
            Rectangle rect;
            if (HyperlinksHelper.ParseCommentRecord(data, dataSize, recordType, out type, out tag, out rect) &&
                type == HyperlinksHelper.CommentRecordTypeEnum.C1MetafileInfo)
            {
                _metafileInfo = C1MetafileInfo.FromMetafileTag(tag);
                // Returning false stops the enumeration, so a parsed tag ends the scan, while a
                // null result lets later comments be tried.
                return _metafileInfo == null;
            }
            return true;
        }
    }
}
