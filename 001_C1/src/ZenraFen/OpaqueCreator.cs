/*
 * Builds the binary drawing data for a workbook's shapes and pictures and appends it as records to
 * an OpaqueRecordList. For a workbook owner, Create scans every sheet and rebuilds the shared
 * drawing-group record (plus a second group for header/footer pictures) with CreateDrawingGroup,
 * which also stores the deduplicated image lists on the book. For a sheet owner, it writes one
 * drawing record, one object record and sometimes a textbox record per shape, through
 * XLSheetEscher and ObjectWrite. Length fields that depend on bytes not yet written are first
 * written as placeholders and their offsets collected; SetPositions or the last loop of
 * CreateDrawingGroup later patches them in place. Sheet passes read Book._images and
 * Book._hfImages, so a workbook pass must already have set those lists for picture indexes to
 * resolve.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.IO;
using C1.Zip;

namespace C1.ZenraFen
{
    /// <summary>
    /// Carries state between its methods: the owner chooses the branch Create takes, and _shape and
    /// _maxShapeId are written by some methods and read by others, so calls on one instance depend
    /// on each other's order.
    /// </summary>
    class OpaqueCreator
    {
        /// <summary>
        /// Destination list; every record built here is added to it, and Create does nothing when
        /// it is null.
        /// </summary>
        private OpaqueRecordList _opaqueTable;
        /// <summary>
        /// Either a BelbeNix or an XLSheet; for any other object Create does nothing and Book
        /// returns null.
        /// </summary>
        private object _owner;
        /// <summary>
        /// Shape being serialized right now; Create sets it just before calling XLSheetEscher and
        /// ObjectWrite, which read it instead of taking a parameter.
        /// </summary>
        private XLShape _shape;
        /// <summary>
        /// Highest shape id seen so far; CreateDrawingGroup raises it while scanning sheets, and
        /// the sheet branch of Create increments it to number shapes whose Id is -1. It starts at 0
        /// on a new instance.
        /// </summary>
        private int _maxShapeId;

        #region ** constructor

        /// <summary>
        /// Only stores references; nothing is read or written until Create runs.
        /// </summary>
        internal OpaqueCreator(OpaqueRecordList opaqueTable, object owner)
        {
            _opaqueTable = opaqueTable;
            _owner = owner;
        }

        #endregion

        #region ** local props

        /// <summary>
        /// Workbook reached from the owner: the owner itself, or the sheet's Book; null for any
        /// other owner.
        /// </summary>
        internal BelbeNix Book
        {
            get
            {
                if (_owner is BelbeNix)
                {
                    return (BelbeNix)_owner;
                }
                if (_owner is XLSheet)
                {
                    return ((XLSheet)_owner).Book;
                }
                return null;
            }
        }
        /// <summary>
        /// Non-null only when the owner is a sheet.
        /// </summary>
        internal XLSheet Sheet
        {
            get
            {
                if (_owner is XLSheet)
                {
                    return (XLSheet)_owner;
                }
                return null;
            }
        }
        /// <summary>
        /// After Create this holds the last shape that was written, or null if none was.
        /// </summary>
        internal XLShape Shape
        {
            get { return _shape; }
        }

        #endregion

        #region ** opaque creation

        /// <summary>
        /// Dispatches on the owner type. Records are appended in the order they are built, so a
        /// shape's drawing record always comes before its object record and its optional textbox
        /// header.
        /// </summary>
        internal void Create()
        {
            if (_opaqueTable == null)
            {
                return;
            }
            // book
            if (_owner is BelbeNix)
            {
                // count totals the shapes on all sheets; msodsCount totals drawing records already
                // held in the sheets' opaque tables rather than built as shapes; hasHF becomes
                // true if any sheet has header/footer drawings.
                int count = 0, msodsCount = 0;
                bool hasHF = false;
                foreach (XLSheet sheet in Book.Sheets)
                {
                    if (sheet._opaqueTable != null)
                    {
                        foreach (OpaqueRecord or in sheet._opaqueTable)
                        {
                            if (or.Code == BiffCode.MSODRAWING)
                            {
                                msodsCount++;
                            }
                        }
                    }
                    if (sheet.HasDrawingEx)
                    {
                        hasHF = true;
                    }
                    count += sheet.Shapes.Count;
                }
                // remove MsoDrawingGroup, which has been written with no shapes
                if ((count == 0) && (msodsCount > 0))
                {
                    // When there are no shapes but drawing records still exist, finding a group
                    // record in the table zeroes msodsCount, so the next check fails and the
                    // existing group record is neither removed nor rebuilt.
                    foreach (OpaqueRecord or in _opaqueTable)
                    {
                        if (or.Code == BiffCode.MSODRAWINGGROUP)
                        {
                            msodsCount = 0;
                        }
                    }
                }
                // Rebuild: the first group record found is removed, and the break stops
                // enumerating right after the Remove so the changed list is not walked further. A
                // fresh group built from the current sheets is then appended.
                if (count > 0 || msodsCount > 0)
                {
                    foreach (OpaqueRecord or in _opaqueTable)
                    {
                        if (or.Code == BiffCode.MSODRAWINGGROUP)
                        {
                            _opaqueTable.Remove(or);
                            break;
                        }
                    }
                    // CreateDrawingGroup(false) also replaces Book._images, which ObjectWrite
                    // later uses to number pictures.
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (BinaryWriter bw = new BinaryWriter(ms))
                        {
                            CreateDrawingGroup(bw, false);
                            _opaqueTable.Add(BiffCode.MSODRAWINGGROUP, ms.ToArray(), null);
                        }
                    }
                }
                // Header/footer pictures get their own group inside a record that starts with a
                // 14-byte prefix (2+4+4+2+2 bytes) written by the five calls below;
                // CreateDrawingGroup(true) stores its image list in Book._hfImages.
                if (hasHF)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (BinaryWriter bw = new BinaryWriter(ms))
                        {
                            bw.Write((ushort)BiffCode.FEATHEADR);
                            bw.Write(0);
                            bw.Write(0);
                            bw.Write((ushort)0);
                            bw.Write((ushort)2);
                            CreateDrawingGroup(bw, true);
                            _opaqueTable.Add(BiffCode.FEATHEADR, ms.ToArray(), BiffCode.MSODRAWINGGROUP);
                        }
                    }
                }
            }
            // sheet
            else if (_owner is XLSheet)
            {
                // Header/footer shapes are numbered from 1 in the order they are collected below,
                // separately from grid shape ids.
                int curShapeId = 1;
                XLSheet sheet = (XLSheet)_owner;
                List<XLShape> shapes = new List<XLShape>();
                // lastLen sums the sizes of the drawing records in the sheet's table that come
                // after its last TXO record. For drawing records of 100 bytes, then a TXO, then 40
                // and 20 bytes, it ends at 60. It is added to the grid total below, so container
                // lengths also span those records.
                int lastLen = 0;
                foreach (OpaqueRecord or in sheet._opaqueTable)
                {
                    if (or.Code == BiffCode.TXO)
                    {
                        lastLen = 0;
                    }
                    if (or.Code == BiffCode.MSODRAWING)
                    {
                        lastLen += or.Buffer.Length;
                    }
                }
                // Copies into a separate list so the loop below works on its own snapshot of the
                // sheet's shapes.
                for (int i = 0; i < sheet.Shapes.Count; i++)
                {
                    shapes.Add(sheet.Shapes[i]);
                }
                // process pictures in header/footer
                if (sheet.HasDrawingEx)
                {
                    // hfLength is the running total that SetPositions counts down from for the
                    // header/footer record.
                    int hfLength = 0;
                    List<object> hfShapes = new List<object>();
                    Dictionary<OpaqueRecord, List<int>> hfMsodrawings = new Dictionary<OpaqueRecord, List<int>>();
                    XLPrintSettings ps = sheet.PrintSettings;
                    // Collects left, center and right for the header, then for the footer, keeping
                    // only picture shapes that have an image. CreateDrawingGroup's extended pass
                    // walks them in the same order, so the images land in Book._hfImages in this
                    // order.
                    if (ps != null)
                    {
                        // Excel requires the order to be like this
                        if (ps.HeaderPictureLeft is XLPictureShape && ((XLPictureShape)ps.HeaderPictureLeft).Image != null)
                        {
                            hfShapes.Add(ps.HeaderPictureLeft);
                        }
                        if (ps.HeaderPictureCenter is XLPictureShape && ((XLPictureShape)ps.HeaderPictureCenter).Image != null)
                        {
                            hfShapes.Add(ps.HeaderPictureCenter);
                        }
                        if (ps.HeaderPictureRight is XLPictureShape && ((XLPictureShape)ps.HeaderPictureRight).Image != null)
                        {
                            hfShapes.Add(ps.HeaderPictureRight);
                        }
                        if (ps.FooterPictureLeft is XLPictureShape && ((XLPictureShape)ps.FooterPictureLeft).Image != null)
                        {
                            hfShapes.Add(ps.FooterPictureLeft);
                        }
                        if (ps.FooterPictureCenter is XLPictureShape && ((XLPictureShape)ps.FooterPictureCenter).Image != null)
                        {
                            hfShapes.Add(ps.FooterPictureCenter);
                        }
                        if (ps.FooterPictureRight is XLPictureShape && ((XLPictureShape)ps.FooterPictureRight).Image != null)
                        {
                            hfShapes.Add(ps.FooterPictureRight);
                        }
                    }
                    // All header/footer pictures go into one record: the same 14-byte prefix as
                    // the workbook's header/footer group but with 1 in its last field, then one
                    // shape per picture. Each picture gets its id just before it is written, and
                    // only the first one (i == 0) opens the enclosing containers.
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (BinaryWriter bw = new BinaryWriter(ms))
                        {
                            bw.Write((ushort)BiffCode.FEATHEADR);
                            bw.Write(0);
                            bw.Write(0);
                            bw.Write((ushort)0);
                            bw.Write((ushort)1);
                            List<int> positions = new List<int>();
                            for (int i = 0; i < hfShapes.Count; i++)
                            {
                                _shape = (XLShape)hfShapes[i];
                                _shape._id = curShapeId + i;
                                XLSheetEscher(bw, positions, i == 0, true);
                            }
                            // hfLength covers the whole record including the prefix, which is what
                            // the placeholder offsets are measured against.
                            hfLength += (int)ms.Length;
                            _opaqueTable.Add(BiffCode.FEATHEADR, ms.ToArray(), null);
                            // CurrentRecord is the record just added, so its buffer is the one
                            // SetPositions patches in place.
                            hfMsodrawings.Add(_opaqueTable.CurrentRecord, positions);
                        }
                    }
                    SetPositions(hfMsodrawings, hfLength);
                }
                // process shapes
                if (shapes.Count > 0)
                {
                    int gridShapesLength = 0;
                    Dictionary<OpaqueRecord, List<int>> gridShapesMsodrawings = new Dictionary<OpaqueRecord, List<int>>();
                    for (int i = 0; i < shapes.Count; i++)
                    {
                        _shape = shapes[i];
                        // A shape without an id (-1) gets the next value after _maxShapeId; when
                        // that is 0, as on a new instance, ids run 1, 2, 3 and so on.
                        if (_shape.Id == -1)
                        {
                            _maxShapeId++;
                            _shape._id = _maxShapeId;
                        }
                        using (MemoryStream ms = new MemoryStream())
                        {
                            using (BinaryWriter bw = new BinaryWriter(ms))
                            {
                                List<int> positions = new List<int>();
                                // Only the first shape writes the drawing and group containers;
                                // each shape's length placeholders are recorded in its own
                                // positions list, keyed below by its record.
                                XLSheetEscher(bw, positions, i == 0, false);
                                gridShapesLength += (int)ms.Length;
                                // Records are added in the order drawing, object, then optional
                                // textbox header, each passing the shape's LinkRecord to Add.
                                _opaqueTable.Add(BiffCode.MSODRAWING, ms.ToArray(), _shape.LinkRecord);
                                gridShapesMsodrawings.Add(_opaqueTable.CurrentRecord, positions);
                            }
                        }
                        using (MemoryStream ms = new MemoryStream())
                        {
                            using (BinaryWriter bw = new BinaryWriter(ms))
                            {
                                ObjectWrite(bw);
                                _opaqueTable.Add(BiffCode.OBJ, ms.ToArray(), _shape.LinkRecord);
                            }
                        }
                        // A client-textbox shape is followed by a separate 8-byte drawing record:
                        // a header with id 0xF00D and a zero length field. Its 8 bytes count
                        // toward gridShapesLength but it has no placeholder of its own, which is
                        // why the shape's container was written with the -2 marker that makes
                        // SetPositions add these 8 bytes.
                        if (_shape.IsClientTextbox)
                        {
                            using (MemoryStream ms = new MemoryStream())
                            {
                                using (BinaryWriter bw = new BinaryWriter(ms))
                                {
                                    bw.Write((ushort)0);
                                    bw.Write((ushort)0xF00D);
                                    bw.Write(0);
                                    gridShapesLength += (int)ms.Length;
                                    _opaqueTable.Add(BiffCode.MSODRAWING, ms.ToArray(), _shape.LinkRecord);
                                }
                            }
                        }
                    }
                    // The total passed is every drawing byte written here plus lastLen, so the
                    // first record's container lengths reach past all later drawing records.
                    SetPositions(gridShapesMsodrawings, gridShapesLength + lastLen);
                }
            }
        }

        /// <summary>
        /// Patches length placeholders in the buffers of records already added. For each record,
        /// the int at each stored offset is read and replaced, then length drops by that record's
        /// size. The countdown therefore assumes the dictionary yields records in the order they
        /// were added, with length being the byte total from the first record to the end.
        /// </summary>
        void SetPositions(Dictionary<OpaqueRecord, List<int>> dic, int length)
        {
            foreach (OpaqueRecord ro in dic.Keys)
            {
                List<int> positions = dic[ro];
                // A MemoryStream over an existing array writes straight into it and cannot grow,
                // so the patches land in ro.Buffer without being copied back.
                using (MemoryStream ms = new MemoryStream(ro.Buffer))
                {
                    using (BinaryReader br = new BinaryReader(ms))
                    {
                        using (BinaryWriter bw = new BinaryWriter(ms))
                        {
                            foreach (int pos in positions)
                            {
                                br.BaseStream.Position = pos;
                                int continueSize = br.ReadInt32();
                                bw.BaseStream.Position = pos;
                                // -1 becomes the bytes after the field up to the end of this
                                // record: for a 100-byte record with the field at 20, that is
                                // 100-20-4 = 76. -2 gives 100-20+4 = 84, the same plus the
                                // separate 8-byte textbox header.
                                if (continueSize == -1)
                                {
                                    bw.Write((int)(ms.Length - pos - 4));
                                }
                                else if (continueSize == -2)
                                {
                                    bw.Write((int)(ms.Length - pos + 4));
                                }
                                else
                                {
                                    // Any other value v becomes the bytes after the field up to
                                    // the end of all remaining records, plus v. With records of
                                    // 100 and 60 bytes and length 160, a zero at offset 4 in the
                                    // first record becomes 160-4-4 = 152.
                                    bw.Write(length - pos - 4 + continueSize);
                                }
                            }
                            length -= (int)ms.Length;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the object record body for _shape as a chain of subrecords (id, length, data),
        /// closed by four zero bytes. The first subrecord is 18 bytes: an object type chosen by
        /// ShapeType (and, for lines, rectangles and text boxes, by whether the anchor is a
        /// comment), the id, the option flags, the 64-bit extended flags, and four zero bytes.
        /// </summary>
        internal void ObjectWrite(BinaryWriter bw)
        {
            bw.Write((ushort)BiffCode.ftCmo);
            bw.Write((ushort)0x0012);
            switch (_shape.ShapeType)
            {
                case ShapeType.Line:
                case ShapeType.Rect:
                case ShapeType.TextBox:
                    if (_shape.AnchorType == AnchorType.Comment)
                    {
                        bw.Write((ushort)0x0019);
                    }
                    else
                    {
                        bw.Write((ushort)0x0006);
                    }
                    break;
                case ShapeType.PictureFrame:
                    bw.Write((ushort)0x0008);
                    break;
                default:
                    bw.Write((ushort)0x001E);
                    break;
            }
            // Only the low 16 bits of the id fit here.
            bw.Write((ushort)_shape.Id);
            bw.Write((ushort)(short)_shape.ObjectOptionFlags);
            long lOOEF = _shape.ObjectOptionExFlags;
            // The 64-bit extended flags are split into two ints, high half first.
            bw.Write((int)(lOOEF >> 32)); // write hi part
            bw.Write((int)(lOOEF & 0xFFFFFFFF)); // lo
            bw.Write((int)0x00000000);
            // Pictures add a 2-byte subrecord with id 7 and value 0xFFFF, then a picture subrecord
            // holding the image's 1-based position in Book._images. An image missing from that
            // list gives IndexOf -1 and so 0; the list must already have been set by
            // CreateDrawingGroup(false).
            if (_shape is XLPictureShape)
            {
                bw.Write((ushort)0x0007);
                bw.Write((ushort)0x0002);
                bw.Write((ushort)0xFFFF);
                bw.Write((ushort)BiffCode.ftPioGrbit);
                bw.Write((ushort)0x0002);
                bw.Write((ushort)(1 + Book._images.IndexOf(((XLPictureShape)_shape).Image)));
            }
            else if (_shape is XLOpaqueShape)
            {
                // Opaque shapes replay their stored subrecords unchanged, in the order SubTypes
                // enumerates them, each with its byte length.
                var c = ((XLOpaqueShape)_shape).SubTypes;
                foreach (ObjectSubType ro in c.Keys)
                {
                    byte[] data = c[ro];
                    bw.Write((ushort)ro);
                    bw.Write((ushort)data.Length);
                    bw.Write(data);
                }
            }
            bw.Write((int)0x00000000); // term
        }

        /// <summary>
        /// Writes the workbook drawing group: shared counts, a store with one entry per distinct
        /// image, a property record (normal group only) and a color record. extended selects
        /// header/footer pictures instead of sheet shapes. Lengths are first written as
        /// placeholders whose offsets go into positions, and the loop at the end patches them once
        /// the stream length is known. The method also raises _maxShapeId and replaces Book._images
        /// or Book._hfImages with the images in store order.
        /// </summary>
        private void CreateDrawingGroup(BinaryWriter bw, bool extended)
        {
            Guid guid;
            // The extended group starts its shape count at 1, and the header/footer loop below
            // does not add to it.
            int shapeCount = extended ? 1 : 0;
            int drawingCount = 0;
            List<int> positions = new List<int>();
            // Keyed by drawing index, not sheet index: a sheet whose count stays 0 does not
            // advance drawingCount, so the next sheet resets and reuses the same key. With sheets
            // holding 2, 0 and 3 shapes, the entries end as {0:2, 1:3} and drawingCount is 2.
            Dictionary<int, int> sheetShapesCounts = new Dictionary<int, int>();
            // images counts how many shapes use each Image object; imagesList keeps first-seen
            // order. That order is the store order and the basis of ObjectWrite's 1-based picture
            // index.
            Dictionary<Image, int> images = new Dictionary<Image, int>();
            List<Image> imagesList = new List<Image>();
            // process the book
            foreach (XLSheet sheet in Book.Sheets)
            {
                sheetShapesCounts[drawingCount] = 0;
                if (!extended)
                {
                    // just shapes
                    foreach (XLShape shape in sheet.Shapes)
                    {
                        _maxShapeId = Math.Max(shape.Id, _maxShapeId);
                        XLPictureShape ps = shape as XLPictureShape;
                        if (ps != null && ps.Image != null)
                        {
                            if (images.ContainsKey(ps.Image))
                            {
                                images[(ps).Image]++;
                            }
                            else
                            {
                                imagesList.Add(ps.Image);
                                images.Add(ps.Image, 1);
                            }
                        }
                        sheetShapesCounts[drawingCount]++;
                        shapeCount++;
                    }
                    // Drawing records already held in a sheet's table add their shapes to the ids
                    // and counts, but not to the image store.
                    if (sheet._opaqueTable != null)
                    {
                        foreach (OpaqueRecord or in sheet._opaqueTable)
                        {
                            if (or.Code == BiffCode.MSODRAWING)
                            {
                                foreach (XLShape shape in or.Shapes)
                                {
                                    _maxShapeId = Math.Max(shape.Id, _maxShapeId);
                                    sheetShapesCounts[drawingCount]++;
                                    shapeCount++;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // header/footer pictures
                    XLPrintSettings ps = sheet.PrintSettings;
                    if (ps != null)
                    {
                        List<Image> hfShapes = new List<Image>();
                        if ((ps.HeaderPictureLeft is XLPictureShape) && ((XLPictureShape)ps.HeaderPictureLeft).Image != null)
                        {
                            hfShapes.Add(((XLPictureShape)ps.HeaderPictureLeft).Image);
                            // For header/footer pictures the maximum also takes the running
                            // picture count, so with three pictures _maxShapeId is at least 3 even
                            // when their own ids are lower.
                            _maxShapeId = Math.Max(Math.Max(((XLPictureShape)ps.HeaderPictureLeft).Id, hfShapes.Count), _maxShapeId);
                        }
                        if ((ps.HeaderPictureCenter is XLPictureShape) && ((XLPictureShape)ps.HeaderPictureCenter).Image != null)
                        {
                            hfShapes.Add(((XLPictureShape)ps.HeaderPictureCenter).Image);
                            _maxShapeId = Math.Max(Math.Max(((XLPictureShape)ps.HeaderPictureCenter).Id, hfShapes.Count), _maxShapeId);
                        }
                        if ((ps.HeaderPictureRight is XLPictureShape) && ((XLPictureShape)ps.HeaderPictureRight).Image != null)
                        {
                            hfShapes.Add(((XLPictureShape)ps.HeaderPictureRight).Image);
                            _maxShapeId = Math.Max(Math.Max(((XLPictureShape)ps.HeaderPictureRight).Id, hfShapes.Count), _maxShapeId);
                        }
                        if ((ps.FooterPictureLeft is XLPictureShape) && ((XLPictureShape)ps.FooterPictureLeft).Image != null)
                        {
                            hfShapes.Add(((XLPictureShape)ps.FooterPictureLeft).Image);
                            _maxShapeId = Math.Max(Math.Max(((XLPictureShape)ps.FooterPictureLeft).Id, hfShapes.Count), _maxShapeId);
                        }
                        if ((ps.FooterPictureCenter is XLPictureShape) && ((XLPictureShape)ps.FooterPictureCenter).Image != null)
                        {
                            hfShapes.Add(((XLPictureShape)ps.FooterPictureCenter).Image);
                            _maxShapeId = Math.Max(Math.Max(((XLPictureShape)ps.FooterPictureCenter).Id, hfShapes.Count), _maxShapeId);
                        }
                        if ((ps.FooterPictureRight is XLPictureShape) && ((XLPictureShape)ps.FooterPictureRight).Image != null)
                        {
                            hfShapes.Add(((XLPictureShape)ps.FooterPictureRight).Image);
                            _maxShapeId = Math.Max(Math.Max(((XLPictureShape)ps.FooterPictureRight).Id, hfShapes.Count), _maxShapeId);
                        }
                        foreach (Image img in hfShapes)
                        {
                            if (images.ContainsKey(img))
                            {
                                images[img]++;
                            }
                            else
                            {
                                imagesList.Add(img);
                                images.Add(img, 1);
                            }
                            // Each header/footer picture counts as one shape of the current
                            // drawing.
                            sheetShapesCounts[drawingCount]++;
                        }
                    }
                }
                if (sheetShapesCounts[drawingCount] > 0)
                {
                    drawingCount++;
                }
            }
            ////////////////////////////////////////////////////
            // the dgg container is common to all the sheets. //
            ////////////////////////////////////////////////////
            bw.Write((ushort)0x000F); // dggContainer
            bw.Write((ushort)0xF000);
            positions.Add((int)bw.BaseStream.Position); // dggContainer continue size position - write dggContainerLength-8
            // Placeholder 50; the final loop turns it into globalLength - ll - 4, the container's
            // content length to the end of the stream.
            bw.Write((int)50);
            // dgg
            bw.Write((ushort)0x0000);
            bw.Write((ushort)0xF006);
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter tmpBW = new BinaryWriter(ms))
                {
                    tmpBW.Write(Math.Max(_maxShapeId, shapeCount)); // max shape ID
                    tmpBW.Write(1 + drawingCount);
                    tmpBW.Write(shapeCount + drawingCount);
                    tmpBW.Write(drawingCount);
                    for (int i = 0; i < drawingCount; i++) // count of shapes in individual drawings
                    {
                        tmpBW.Write(1 + i); // drawing id
                        tmpBW.Write(1 + sheetShapesCounts[i]); // count of individual shapes + 1
                    }
                    // The counts block is 16 bytes plus 8 per drawing: with drawingCount 2 it is
                    // 32.
                    bw.Write((int)ms.Length);
                    bw.Write(ms.ToArray());
                }
            }

            // The store header word packs the entry count above the low 4 bits, which hold 15:
            // with 3 images the word is 0x003F.
            if (imagesList.Count > 0)
            {
                // bstoreContainer
                bw.Write((ushort)((imagesList.Count << 4) | 15));
                bw.Write((ushort)0xF001);
                positions.Add((int)bw.BaseStream.Position); // bstoreContainer continue size position - write bstoreContainerLength-8
                // The final loop turns a value v here into globalLength - ll - 54 + v. With 0 that
                // leaves out the 26-byte property record and the 24-byte color record that follow
                // the store; with 26 (extended, no property record) it leaves out only the 24-byte
                // color record.
                bw.Write((int)(extended ? 26 : 0)); // adaptive length

                foreach (Image img in imagesList)
                {
                    // position is the start of this entry; the negative placeholders below encode
                    // it so the final loop can turn them into fixed sizes.
                    int position = (int)bw.BaseStream.Position;
                    // The format is normalized through the blip type, so an image that is not JPEG
                    // or a metafile is saved in whatever format OpaqueParser.GetImageFormat
                    // returns for type 6.
                    var imgf = OpaqueParser.GetImageFormat(GetBlipType(img.RawFormat));
                    byte[] buffer = ImageToBuffer(img, imgf);
                    int buflen = buffer.Length;
                    int instbuflen = buffer.Length;
                    // For metafiles buflen is raised by 33, the extra fixed bytes of a metafile
                    // blip (50 after its header versus 17 for bitmaps), so the shared patch
                    // formulas work for both.
                    if (imgf == ImageFormat.Emf || imgf == ImageFormat.Wmf)
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            using (C1ZStreamWriter zsw = new C1ZStreamWriter(ms))
                            {
                                buflen = buffer.Length + 33;
                            }
                        }
                    }
                    // bstoreContainer->BSE
                    bw.Write((ushort)((GetBlipType(imgf) << 4) | 2));
                    bw.Write((ushort)0xF007);
                    positions.Add((int)bw.BaseStream.Position); // BSE continue size position - write BSELength
                    // Patched to buflen + 61: 36 bytes of entry fields, then the blip's 8-byte
                    // header and 17 fixed bytes, plus the image. For a 1000-byte PNG that is 1061.
                    bw.Write(-buflen - position);

                    // BSE->Blip
                    bw.Write(GetBlipType(imgf)); // blip type win32 - see MSOBLIPTYPE enum
                    bw.Write(GetBlipType(imgf)); // blip type mac OS
                    guid = Guid.NewGuid();
                    bw.Write(guid.ToByteArray()); // file id guid

                    bw.Write((ushort)0xFF);
                    positions.Add((int)bw.BaseStream.Position); // F018 continue size position - write BLIPLength+12
                    // This field sits at position + 28, so the patch gives buflen + 25, the whole
                    // blip record including its 8-byte header; for the 1000-byte PNG, 1025.
                    bw.Write(-buflen - position + 12);
                    bw.Write(images[img]); // image ref count
                    bw.Write((int)0x00000000);

                    bw.Write((byte)0x00); // cto = compression type
                    bw.Write((byte)(0x00)); // flag byte
                    // 0x02 is set for non-metafile images and 0x04 when more than one shape uses
                    // the image.
                    byte flags = 0;
                    if (imgf != ImageFormat.Emf && imgf != ImageFormat.Wmf)
                    {
                        flags |= 0x02;
                    }
                    if (images[img] > 1)
                    {
                        flags |= 0x04;
                    }
                    bw.Write(flags);
                    bw.Write((byte)0x00); // unused1
                    // The blip record's first word comes from GetBlipCode, which throws for a blip
                    // type it does not list.
                    bw.Write(GetBlipCode(GetBlipType(imgf)));
                    // Actual BLIP info
                    bw.Write((ushort)(0xF018 | GetBlipType(imgf)));
                    // for Emf, Wmf there are additional information
                    if (imgf == ImageFormat.Emf || imgf == ImageFormat.Wmf)
                    {
                        bw.Write((int)(buffer.Length + 50)); // length = size of the whole blip (which follows this field) in bytes, including the 16-byte header
                        bw.Write(guid.ToByteArray()); // raw file id guid
                        bw.Write(instbuflen); // instance length
                        bw.Write((int)0x00000000); // unused1
                        bw.Write((int)0x00000000); // unused2
                        bw.Write((int)0xF0); // L
                        bw.Write((int)0xB4); // T
                        bw.Write(2784240); // R
                        bw.Write(2109240); // B
                        bw.Write(buffer.Length);
                        if (instbuflen == buffer.Length)
                        {
                            bw.Write((byte)0xFE);
                        }
                        else
                        {
                            bw.Write((byte)0x00);
                        }
                        bw.Write((byte)0xFE);
                        bw.Write(buffer);
                    }
                    else
                    {
                        bw.Write((int)(buffer.Length + 17)); // length = size of the whole blip (which follows this field) in bytes, including the 16-byte header
                        bw.Write(guid.ToByteArray()); // raw file id guid
                        bw.Write((byte)0xFF);
                        bw.Write(buffer);
                    }
                }
            }
            // The property record appears only in the normal group; 0x0033 packs a count of three
            // (3 << 4 | 3), matching its 18-byte length of three 6-byte entries.
            if (!extended)
            {
                // OPT
                bw.Write((ushort)0x0033);
                bw.Write((ushort)0xF00B);
                bw.Write(18);
                bw.Write((ushort)0x00BF);
                bw.Write(0x00080008);
                bw.Write((ushort)0x0181);
                bw.Write(0x08000041);
                bw.Write((ushort)0x01C0);
                bw.Write(0x08000040);
            }
            // SplitMenuColors
            bw.Write((ushort)0x0040);
            // Four 32-bit values, 16 bytes; the first three differ between the normal and
            // header/footer groups, and the last is the same.
            bw.Write((ushort)0xF11E);
            bw.Write(16); // record length
            if (extended)
            {
                bw.Write((int)0x0000FFFF);
                bw.Write((int)0x00000000);
                bw.Write((int)0x00808080);
            }
            else
            {
                bw.Write((int)0x0800000D);
                bw.Write((int)0x0800000C);
                bw.Write((int)0x08000017);
            }
            bw.Write((int)0x100000F7);

            // The list is published only after writing, so sheet passes index pictures by exactly
            // the store order written above.
            if (extended)
            {
                Book._hfImages = imagesList;
            }
            else
            {
                Book._images = imagesList;
            }
            // Negative placeholders hold -buflen - position (+12 for the blip size) and become
            // fixed sizes that do not depend on what follows. Others become globalLength - ll - 54
            // + v. The group container at ll 4 with v 50 gives globalLength - 8; in the
            // header/footer group the 14-byte prefix moves it to 18, giving globalLength - 22.
            int globalLength = (int)bw.BaseStream.Length;
            foreach (int ll in positions)
            {
                // The reader shares the stream, and so its position, with bw, which is why the
                // position is set again before each write.
                BinaryReader br = new BinaryReader(bw.BaseStream);
                br.BaseStream.Position = ll;
                int buflen = br.ReadInt32();
                bw.BaseStream.Position = ll;
                bw.Write(buflen < 0 ? -buflen - ll + 65 : globalLength - ll - 54 + buflen);
            }
        }

        /// <summary>
        /// Writes the drawing data for _shape into bw, opening the sheet's drawing and group
        /// containers first when first is true. extended writes a header/footer picture: properties
        /// resolved against the header/footer image list, a size-only anchor and no client data.
        /// Container lengths are either computed directly or left as placeholders (0, -1, -2) whose
        /// offsets go into positions for SetPositions. Properties are kept as fixed 6-byte entries
        /// plus trailing variable data, whose byte count is tracked in propertiesLength.
        /// </summary>
        private void XLSheetEscher(BinaryWriter bw, List<int> positions, bool first, bool extended)
        {
            XLSheet sheet = _owner as XLSheet;
            // shapesCount also includes the shapes of drawing records already in the sheet's
            // table, and it is written into the drawing header below.
            int shapesCount = extended ? sheet.DrawingExCount : sheet.Shapes.Count;
            int sheetsCount = Book.Sheets.Count;
            int sheetIndex = Book.Sheets.IndexOf(sheet);
            if (sheet._opaqueTable != null)
            {
                foreach (OpaqueRecord rec in sheet._opaqueTable)
                {
                    if (rec.Code == BiffCode.MSODRAWING)
                    {
                        shapesCount += rec.Shapes.Count;
                    }
                }
            }
            int shapeIdOffset = 1024 + sheetsCount;

            // two passes required for splitting into smaller MsoDrawing records not longer
            // than 2084 bytes due to CONTINUE restriction
            int propertiesLength = 0;
            byte[] link = null;
            // SortedList keeps entries in ascending property id; every key is a ushort because its
            // default comparer throws on keys of mixed types. The trailing data later follows the
            // same id order: 0x105, 0x380, 0x381, 0x382.
            var shapePropBits = new SortedList();
            if (_shape != null)
            {
                if (extended)
                {
                    // create properties with modified images list
                    var imgs = Book._images; // save
                    // Book._images is swapped for the header/footer list only while
                    // CreateProperties runs, so anything it reads from Book._images comes from
                    // that list; it is restored right after.
                    Book._images = Book._hfImages;
                    _shape.CreateProperties(shapePropBits);
                    Book._images = imgs; // restore
                    if (!shapePropBits.ContainsKey((ushort)0x7F))
                    {
                        shapePropBits.Add((ushort)0x7F, 0x01000100); // Added for happy Excel rendering many pictures
                    }
                }
                else
                {
                    _shape.CreateProperties(shapePropBits);
                }
                // When the line width is positive, the line-style property is replaced or added;
                // opaque shapes keep whatever CreateProperties produced.
                if (_shape.LineWidth > 0 && !(_shape is XLOpaqueShape))
                {
                    int lineFlags = (_shape.LineWidth > 0f) ? 0x180018 : 0x180010;
                    if (shapePropBits.ContainsKey((ushort)PropertyTypes.LineStyleBooleanProperties))
                    {
                        shapePropBits[(ushort)PropertyTypes.LineStyleBooleanProperties] = lineFlags;
                    }
                    else
                    {
                        shapePropBits.Add((ushort)PropertyTypes.LineStyleBooleanProperties, lineFlags);
                    }
                }
                if (_shape is XLPictureShape)
                {
                    // A variable-size property's value is the byte length of its UTF-16 string
                    // plus a 2-byte terminator: a 5-character file name gives 12. The same amount
                    // is added to propertiesLength.
                    int filen = 2 * (1 + ((XLPictureShape)_shape).FileName.Length);
                    shapePropBits.Add((ushort)0x105, filen);
                    propertiesLength += filen;
                }
                if (_shape.Name != string.Empty)
                {
                    int propname = 2 * (1 + _shape.Name.Length);
                    shapePropBits.Add((ushort)0x380, propname);
                    propertiesLength += propname;
                }
                // The description property is skipped for header/footer pictures, and its string
                // bytes are skipped below as well, so the OPT length and count stay consistent.
                if (!extended && _shape.Description != string.Empty)
                {
                    int propdesc = 2 * (1 + _shape.Description.Length);
                    shapePropBits.Add((ushort)0x381, propdesc);
                    propertiesLength += propdesc;
                }
                // The hyperlink's value is its buffer length, and 0x3BF is added with a fixed
                // value only if CreateProperties did not set it.
                if (_shape.Hyperlink != string.Empty)
                {
                    link = XLHyperlink.GetLinkBuffer(_shape.Hyperlink);
                    propertiesLength += link.Length;
                    ushort plink = 0x382;
                    shapePropBits.Add(plink, link.Length);
                    if (!shapePropBits.ContainsKey((ushort)0x3BF))
                    {
                        shapePropBits.Add((ushort)0x3BF, 0x080008);
                    }
                }
            }
            // The first call opens the drawing container with a zero length placeholder, writes
            // the drawing header with one more shape than shapesCount to count the group shape,
            // then opens the group container with another zero placeholder. SetPositions turns
            // both zeros into the byte count to the end of all remaining records.
            if (first) // OBJ written separately
            {
                // DGContainer (dwgContainer, OfficeArtContent)
                bw.Write((ushort)0x000F);
                bw.Write((ushort)0xF002);
                positions.Add((int)bw.BaseStream.Position); // DGContainer continue size position - write DGContainerLength-8

                bw.Write(0);

                // FSPGR
                bw.Write((ushort)0x0010);
                bw.Write((ushort)0xF008);
                bw.Write(8);

                bw.Write(1 + shapesCount); // total number of shapes in the drawing
                bw.Write(shapeIdOffset); // current (last) shape ID in the drawing

                // SPGRContainer

                bw.Write((ushort)0x000F);
                bw.Write((ushort)0xF003);
                positions.Add((int)bw.BaseStream.Position); // SPGRContainer continue size position - write SPGRContainerLength-8 (only needed for the first shape actually)

                bw.Write(0);
            }

            // SpContainer (shapeContainer)
            bw.Write((ushort)0x000F);
            bw.Write((ushort)0xF004);
            if (first)
            {
                // The group shape's container is always 40 bytes: a 24-byte group record and a
                // 16-byte shape record. Without a prefix the stream is at 36 here (8 + 16 + 8 +
                // 4), giving 36 + 4; after the 14-byte header/footer prefix it is at 50, giving 50
                // - 10.
                if (extended)
                {
                    bw.Write((int)bw.BaseStream.Position - 10);
                }
                else
                {
                    int groupLength = (int)bw.BaseStream.Position + 4;
                    bw.Write(groupLength);
                }
            }
            else
            {
                if (extended)
                {
                    // 40 covers the shape record (16), the property record header (8) and the
                    // 16-byte anchor; each property adds 6 bytes plus its trailing data. With two
                    // entries and an 8-byte name the length is 60.
                    bw.Write(40 + propertiesLength + shapePropBits.Count * 6); // record length also includes all shape options
                }
                else
                {
                    // -2 marks a textbox shape, so SetPositions adds the separate 8-byte textbox
                    // header to this container's length.
                    positions.Add((int)bw.BaseStream.Position); // SPGRContainer continue size position - write SPGRContainerLength-8
                    bw.Write((_shape != null && _shape.IsClientTextbox) ? -2 : -1);
                }
            }

            if (first)
            {
                // group shape

                bw.Write((ushort)0x0001); // no parameters - 1 member
                bw.Write((ushort)0xF009);
                bw.Write(16); // length: 16 bytes
                for (int j = 0; j < 16; j++)
                {
                    bw.Write((byte)0x00);
                }

                // shape group shape
                bw.Write((ushort)0x0002); // general shape
                bw.Write((ushort)0xF00A);
                bw.Write(8); // length: 8 bytes
                bw.Write((ushort)0x0400); // can always use first ID in the sheet
                bw.Write(0x00050000); // shape flags
                bw.Write((ushort)0x0000); // material for shape - white

                // After the group shape, the first real shape opens its own container here,
                // written the same way as the non-first shapes above.
                if (_shape != null)
                {
                    bw.Write((ushort)0x000F);
                    bw.Write((ushort)0xF004);
                    if (extended)
                    {
                        bw.Write(40 + propertiesLength + shapePropBits.Count * 6); // record length also includes all shape options
                    }
                    else
                    {
                        positions.Add((int)bw.BaseStream.Position); // SPGRContainer continue size position - write SPGRContainerLength-8
                        bw.Write(_shape.IsClientTextbox ? -2 : -1);
                    }
                }
            }
            // With no shape, only the containers and the group shape are written.
            if (_shape == null)
            {
                return;
            }

            // shape
            bw.Write((ushort)(((ushort)_shape.ShapeType << 4) | 2));
            // The header word before this line puts the shape type above the low 4 bits, which
            // hold 2; the id below is ORed with 0x0400.
            bw.Write((ushort)0xF00A);
            bw.Write(8); // length: 8 bytes
            bw.Write((ushort)(0x0400 | _shape.Id)); // shape ID value
            bw.Write((int)0x0A000000); // shape flags
            bw.Write((ushort)0x0000); // shape drawing material

            // number of options or shape properties
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter optionsbw = new BinaryWriter(ms))
                {
                    // Write the OPT record
                    foreach (ushort option in shapePropBits.Keys)
                    {
                        ushort optionId = option;
                        // Variable-size properties get 0xC000 ORed into their id and 0x104 gets
                        // 0x4000; their values are byte lengths, and the data itself follows all
                        // the entries.
                        switch (option)
                        {
                            case 0x104:
                                optionId |= 0x4000;
                                break;
                            case 0x105:
                            case 0x380:
                            case 0x381:
                            case 0x382:
                                optionId |= 0xC000;
                                break;
                            default:
                                break;
                        }
                        optionsbw.Write(optionId);
                        optionsbw.Write((int)shapePropBits[option]);

                    }
                    if (_shape is XLPictureShape)
                    {
                        optionsbw.Write(Encoding.Unicode.GetBytes(((XLPictureShape)_shape).FileName));
                        optionsbw.Write((ushort)0x0000); // Unicode 0 terminator
                    }
                    if (_shape.Name != string.Empty)
                    {
                        optionsbw.Write(Encoding.Unicode.GetBytes(_shape.Name));
                        optionsbw.Write((ushort)0x0000);
                    }
                    if (!extended && _shape.Description != string.Empty)
                    {
                        optionsbw.Write(Encoding.Unicode.GetBytes(_shape.Description));
                        optionsbw.Write((ushort)0x0000);
                    }
                    if (link != null && link.Length > 0)
                    {
                        optionsbw.Write(link);
                    }
                    int shapeOptionsLength = (int)ms.Length;
                    // The entry count is derived from the buffer size as (total -
                    // propertiesLength) / 6. With three fixed properties and a 3-character name (8
                    // bytes), the buffer is 4*6 + 8 = 32, the count is 4 and the word is 0x0043.
                    // This holds only while propertiesLength matches the trailing data written
                    // above exactly.
                    bw.Write((ushort)(((shapeOptionsLength - propertiesLength) / 6 << 4) | 3)); // number of attributes
                    bw.Write((ushort)(0xF00B)); // OPT
                    bw.Write(shapeOptionsLength);
                    bw.Write(ms.ToArray());
                }
            }
            // Anchor record header; its length and body depend on the branch below.
            bw.Write((ushort)0x0000);
            bw.Write((ushort)0xF010);

            // anchor
            if (extended)
            {
                // Header/footer pictures are anchored by size only: width and height converted
                // from twips to pixels, 8 bytes.
                Rectangle rc = _shape.Rectangle;
                bw.Write(8);
                bw.Write(BelbeNix.TwipsToPixels(rc.Width));
                bw.Write(BelbeNix.TwipsToPixels(rc.Height));
            }
            else
            {
                // Cell indexes are clamped to the book's last row and column, or to 0x7FFF when
                // the sheet has no book.
                int maxRow = sheet.Book != null ? (sheet.Book.MaxRows - 1) : 0x7FFF;
                int maxCol = sheet.Book != null ? (sheet.Book.MaxColumns - 1) : 0x7FFF;
                // The start and end points are shifted by the width or height of the shape's own
                // column and row, then mapped to a cell index, with the remainder coming back
                // through colw and rowh for GetToDeltaX and GetToDeltaY. The end search starts at
                // the start cell, with that cell's size taken off x2 and y2.
                int colw = sheet.GetColumnWidth(_shape.Column);
                int rowh = sheet.GetRowHeight(_shape.Row);
                int x2 = _shape.EndPoint.X + colw;
                int y2 = _shape.EndPoint.Y + rowh;
                ushort c0 = (ushort)Math.Min(sheet.GetColumnForWidth(0, _shape.StartPoint.X + colw, out colw), maxCol);
                ushort r0 = (ushort)Math.Min(sheet.GetRowForHeight(0, _shape.StartPoint.Y + rowh, out rowh), maxRow);
                ushort dx0 = sheet.GetToDeltaX(c0, colw);
                ushort dy0 = sheet.GetToDeltaY(r0, rowh);
                x2 -= sheet.GetColumnWidth(c0);
                y2 -= sheet.GetRowHeight(r0);
                ushort c1 = (ushort)Math.Min(sheet.GetColumnForWidth(c0, x2, out colw), maxCol);
                ushort r1 = (ushort)Math.Min(sheet.GetRowForHeight(r0, y2, out rowh), maxRow);
                ushort dx1 = sheet.GetToDeltaX(c1, colw);
                ushort dy1 = sheet.GetToDeltaY(r1, rowh);

                // 18 bytes: the anchor type and eight 16-bit cell and offset values.
                bw.Write(18);
                bw.Write((short)(ushort)_shape.AnchorType);
                bw.Write(c0);
                bw.Write(dx0);
                bw.Write(r0);
                bw.Write(dy0);
                bw.Write(c1);
                bw.Write(dx1);
                bw.Write(r1);
                bw.Write(dy1);
            }

            // client data
            if (!extended)
            {
                // An empty client-data record (zero length), written only for sheet shapes.
                bw.Write((ushort)0x0000);
                bw.Write((ushort)0xF011);
                bw.Write(0);
            }
        }

        /// <summary>
        /// Maps a blip type to the fixed word written at the start of a blip record. Only 0 and 2
        /// to 7 are accepted, and anything else throws ArgumentException; GetBlipType itself only
        /// produces 2, 5 and 6.
        /// </summary>
        internal static ushort GetBlipCode(byte blipType)
        {
            switch (blipType)
            {
                case 0: return 0;
                case 2: return 15680;
                case 3: return 8544;
                case 4: return 21536;
                case 5: return 18080;
                case 6: return 28160;
                case 7: return 31360;
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Reduces an ImageFormat to one of three blip types: 5 for JPEG, 2 for EMF and WMF, and 6
        /// for everything else, including PNG, BMP and GIF.
        /// </summary>
        internal static byte GetBlipType(ImageFormat format)
        {
            if (format == ImageFormat.Jpeg)
            {
                return 0x05; // JPEG
            }
            if (format == ImageFormat.Png)
            {
                return 0x06; // PNG
            }
            if (format == ImageFormat.Emf)
            {
                return 0x02; // EMF
            }
            if (format == ImageFormat.Wmf)
            {
                return 0x02; // WMF
            }
            // The Guid checks catch format objects, such as an image's RawFormat, that describe
            // the same format but are different ImageFormat instances from the static ones the
            // reference comparisons above test.
            if (format.Guid.Equals(ImageFormat.Emf.Guid))
            {
                return 2;
            }
            if (format.Guid.Equals(ImageFormat.Wmf.Guid))
            {
                return 2;
            }
            if (format.Guid.Equals(ImageFormat.Jpeg.Guid))
            {
                return 0x05;
            }
            return 0x06;
        }

        /// <summary>
        /// Returns img when it already is a Metafile. Otherwise it records a new EMF, sized to the
        /// image in pixels, against a 1x1 bitmap's device context and draws img into it. The device
        /// context is released in finally even if recording throws, and the caller owns the
        /// returned metafile.
        /// </summary>
        private static Metafile ImageToMetafile(Image img)
        {
            if (img is Metafile)
            {
                return (Metafile)img;
            }
            using (Bitmap bmp = new Bitmap(1, 1))
            {
                using (Graphics graph = Graphics.FromImage(bmp))
                {
                    IntPtr hdc = graph.GetHdc();
                    try
                    {
                        RectangleF rc = new RectangleF((float)0, (float)0, img.Width, img.Height);
                        Metafile mf = new Metafile(hdc, rc, MetafileFrameUnit.Pixel, EmfType.EmfOnly);
                        using (Graphics gr = Graphics.FromImage(mf))
                        {
                            gr.DrawImage(img, rc);
                        }
                        return mf;
                    }
                    finally
                    {
                        graph.ReleaseHdc(hdc);
                    }
                }
            }
        }

        /// <summary>
        /// Re-records mf into a new EMF written into a memory stream and returns the bytes. The
        /// drawing rectangle comes from the header bounds, or from the full width and height when
        /// the header is null or its bounds are empty. The bytes are read only after the recording
        /// Graphics has been disposed.
        /// </summary>
        internal static byte[] MetafileToBuffer(Metafile mf)
        {
            byte[] buffer;
            using (MemoryStream ms = new MemoryStream())
            {
                using (Bitmap bmp = new Bitmap(1, 1))
                {
                    using (Graphics bg = Graphics.FromImage(bmp))
                    {
                        IntPtr hdc = bg.GetHdc();
                        MetafileHeader mh = mf.GetMetafileHeader();
                        Rectangle rc = (mh == null || mh.Bounds.IsEmpty)
                            ? new Rectangle(0, 0, mf.Width, mf.Height)
                            : mh.Bounds;
                        RectangleF rcEx = new RectangleF(0, 0, mf.Width, mf.Height);
                        using (Graphics g = Graphics.FromImage(new Metafile(ms, hdc, rcEx, MetafileFrameUnit.Pixel, EmfType.EmfOnly)))
                        {
                            g.DrawImage(mf, rc.X, rc.Y, rc.Width, rc.Height);
                        }
                        bg.ReleaseHdc(hdc);
                        ms.Flush();
                    }
                }
                buffer = ms.ToArray();
            }
            return buffer;
        }

        /// <summary>
        /// Chooses the output format from the image's own RawFormat through the blip type, so the
        /// bytes match what CreateDrawingGroup stores for the same image.
        /// </summary>
        internal static byte[] ImageToBuffer(Image img)
        {
            return ImageToBuffer(img, OpaqueParser.GetImageFormat(GetBlipType(img.RawFormat)));
        }

        /// <summary>
        /// Metafile formats go through MetafileToBuffer; every other format is saved with
        /// Image.Save.
        /// </summary>
        internal static byte[] ImageToBuffer(Image img, ImageFormat imgf)
        {
            if (imgf == ImageFormat.Emf || imgf == ImageFormat.Wmf)
            {
                return MetafileToBuffer(img as Metafile);
            }
            using (MemoryStream ms = new MemoryStream())
            {
                img.Save(ms, imgf);
                byte[] buffer = ms.ToArray();
                // A BMP file starts with a 14-byte file header, which is stripped so the buffer
                // holds only the bitmap info and the pixels.
                if (imgf == ImageFormat.Bmp)
                {
                    byte[] b = new byte[buffer.Length - 14];
                    Array.Copy(buffer, 14, b, 0, b.Length);
                    buffer = b;
                }
                return buffer;
            }
        }

        #endregion
    }
}
