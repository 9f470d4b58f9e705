/*
 * Walks a list of raw BIFF drawing, object, text and image-data records owned by a workbook or
 * sheet. It decodes embedded pictures into Image objects and picture or opaque shapes, and removes
 * from the list the records it has consumed. Parse moves the list's shared cursor and sends OBJ
 * records to ObjectRead and drawing and CONTINUE records to EscherRead; it decodes IMDATA records
 * itself. The _shape field carries the shape under construction across these calls, so an OBJ or
 * IMDATA record read after a drawing record updates the shape that drawing created. Images go into
 * the book's _images or _hfImages list. Null placeholders are reserved there when a BSE record is
 * read and filled when the matching BLIP bytes arrive.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using C1.Util;
using C1.Zip;
using System.ComponentModel;

namespace C1.ZenraFen
{
	#region Opaque Parser
	internal class OpaqueParser
	{
		private OpaqueRecordList _opaqueTable;

		/// <summary>
		/// Raw bytes of each kept OBJ subrecord, keyed by subtype. ObjectRead clears this at the
		/// start of each call and hands it to an opaque shape only if that shape has no subtypes
		/// yet.
		/// </summary>
		private Dictionary<ObjectSubType, byte[]> _subTypes;

		/// <summary>
		/// Shape under construction. EscherRead resets it to null on entry and sets it on an Sp
		/// record; ObjectRead and the IMDATA branch of Parse then update that same instance.
		/// </summary>
		private XLShape _shape;

		/// <summary>
		/// Either a BelbeNix or an XLSheet; Book and Sheet derive from it. Sheet is null for a book
		/// owner, so the paths that create shapes require a sheet owner.
		/// </summary>
		private object _owner;

		internal OpaqueParser(OpaqueRecordList opaqueTable, object owner)
		{
			_subTypes = new Dictionary<ObjectSubType, byte[]>();

			_opaqueTable = opaqueTable;
			_owner = owner;
		}

		internal BelbeNix Book
		{
			get
			{
				if (_owner is BelbeNix)				return (BelbeNix)_owner;
				else if (_owner is XLSheet)			return ((XLSheet)_owner).Book;
				return null;
			}
		}

		internal XLSheet Sheet
		{
			get
			{
				if (_owner is XLSheet) return (XLSheet)_owner;
				else return null;
			}
		}

		internal XLShape Shape
		{
			get
			{
				return _shape;
			}
		}

		/// <summary>
		/// Returns at once on a null or empty list. Otherwise the loop starts at the list's current
		/// cursor and ends only when the cursor leaves the list. Every branch must therefore either
		/// advance with NextRecord or remove the record with DeleteRecord, which leaves the next
		/// record current.
		/// </summary>
		internal void Parse()
		{
			if (_opaqueTable == null || (_opaqueTable.Count == 0))
				return;

			// Reading Book requires a book or sheet owner. If the book holds no images yet,
			// records start out kept rather than deleted, until a drawing record yields an image.
			bool saveImage = Book._images.Count > 0;
			// Cleared once a drawing record produces an image; after that, a record with an
			// unhandled code turns delete mode off again.
			bool isOuterShape = true;

			while (_opaqueTable.CurrentRecord != null)
			{
				OpaqueRecord opqRecord = _opaqueTable.CurrentRecord;
				using (MemoryStream mStream = new MemoryStream(opqRecord.Buffer))
				{
					BiffReader br = new BiffReader(mStream, _opaqueTable);
					BiffCode code = br.Code;

					switch (code)
					{
						case BiffCode.OBJ:
							// The OBJ record is removed only in delete mode and only when
							// ObjectRead reports a finished shape; otherwise the cursor moves past
							// it.
							if (saveImage && ObjectRead(br))
								_opaqueTable.DeleteRecord();
							else _opaqueTable.NextRecord();
							break;

						case BiffCode.MSODRAWINGSELECTION:
							_opaqueTable.DeleteRecord();
							break;

						case BiffCode.CONTINUE:
						case BiffCode.MSODRAWINGGROUP:
						case BiffCode.MSODRAWING:
						case BiffCode.MSODRAWINGEX:
							byte[] buffer = opqRecord.Buffer;
							// A CONTINUE is skipped outside delete mode. In delete mode it is
							// parsed as drawing data only when the next record is an OBJ or TXO
							// and its first four bytes equal the constant paired with that code.
							// With no next record or fewer than four bytes, it is parsed
							// regardless.
							if (br.Code == BiffCode.CONTINUE)
							{
								if (!saveImage)
								{
									_opaqueTable.NextRecord();
									break;
								}
								if (_opaqueTable.PeekNextRecord != null
									&& opqRecord.Buffer.Length >= 4)
								{
									// The four bytes are read little-endian, so bytes 0F 00 04 F0
									// give 0xF004000F.
									uint temp =
										(((uint)buffer[3]) << 24) + 
										(((uint)buffer[2]) << 16) +
										(((uint)buffer[1]) << 8) +
										buffer[0];
									OpaqueRecord nextRecord = _opaqueTable.PeekNextRecord;
									if (!((nextRecord.Code == BiffCode.OBJ && temp == 0xF004000F) ||
										(nextRecord.Code == BiffCode.TXO && temp == 0xF00D0000)))
									{
										_opaqueTable.NextRecord();
										break;
									}
								}
							}
							else
							{
								// Extended records may begin with a 14-byte prefix, matching the
								// one OpaqueRecordList.Add writes on follow-on MSODRAWINGEX
								// chunks. That prefix is skipped only when the buffer can hold it.
								if (br.Code == BiffCode.MSODRAWINGEX)
								{
									if (opqRecord.Buffer.Length >= 14)
									{
										br.ReadBytes(14);
									}
								}
							}
							// A parse that yields an image removes this record along with the
							// CONTINUE or duplicate records before it, and switches on delete
							// mode. The OBJ and TXO records of the same drawing are then removed
							// as well.
							if (EscherRead(br, br.Code == BiffCode.MSODRAWINGEX))
							{
								_opaqueTable.DeleteRecord();
								isOuterShape = false;
								saveImage = true;
							}
							else
							{
								if (saveImage)
								{
									_opaqueTable.DeleteRecord();
								}
								else
								{
									_opaqueTable.NextRecord();
								}
								// If an OBJ now sits under the cursor, it belongs to the drawing
								// that produced no image. It is deleted or skipped like that
								// drawing, without going through ObjectRead.
								opqRecord = _opaqueTable.CurrentRecord;
								if ((opqRecord != null) && (opqRecord.Code == BiffCode.OBJ))
								{
									if (saveImage)
									{
										_opaqueTable.DeleteRecord();
									}
									else
										_opaqueTable.NextRecord();
								}
							}
							break;

						case BiffCode.NOTE:
							_opaqueTable.NextRecord();
							break;

						// Reads two format words and a byte count, then clamps the count to the
						// bytes left in the record. For example, a count of 5000 with 3000 bytes
						// left reads 3000, and a negative count reads nothing. The image joins the
						// book and, if the current shape is a picture, is attached to it and
						// registered on the sheet.
						case BiffCode.IMDATA:
							Int16 iFormat = br.ReadInt16();
							Int16 mmFormat = br.ReadInt16();
							int cbData = br.ReadInt32();
							cbData = (int)Math.Max(0, Math.Min(cbData, br.Size - br.Position));
							Image Img = null;
							System.IO.MemoryStream mStreamBuff = new System.IO.MemoryStream(br.ReadBytes(cbData));
							{
								Img = Image.FromStream(mStreamBuff);
							}
							if (Img != null)
							{
								Book._images.Add(Img);
								if (_shape is XLPictureShape)
								{
									((XLPictureShape)_shape)._img = Img;
									if (!Sheet.Shapes.Contains(_shape))
										Sheet.Shapes.Add(_shape);
								}
							}
							_opaqueTable.NextRecord();
							break;

						// In delete mode the text record and the CONTINUE records directly after
						// it are removed by index; otherwise it is kept.
						case BiffCode.TXO:
							if (saveImage)
							{
								_opaqueTable.DeleteRecord(_opaqueTable._currentIndex);
							}
							else
							{
								_opaqueTable.NextRecord();
								saveImage = false;
							}
							break;
							
						// After a drawing has produced an image, any record with an unhandled code
						// ends delete mode.
						default:
							if (saveImage && (br.Code == BiffCode.TXO))
							{
								_opaqueTable.DeleteRecord(_opaqueTable._currentIndex);
							}
							else
							{
								_opaqueTable.NextRecord();
								if (!isOuterShape)
									saveImage = false;
							}
							break;
					}
				}
			}
		}
		/// <summary>
		/// Reads OBJ subrecords, each a 16-bit subtype and a 16-bit length, restoring the position
		/// to start plus length after each one so unread fields are skipped. Reading stops at End,
		/// at ListBoxData, or at a zero-length Button subrecord. It returns true after a
		/// zero-length Button, or at End if a common-data subrecord was applied to an existing
		/// shape.
		/// </summary>
		internal bool ObjectRead(BiffReader br)
		{
			bool getShape = false;
			_subTypes.Clear();
			try
			{
				while (true)
				{
					ObjectSubType subType = (ObjectSubType)br.ReadInt16();
					int rLen = br.ReadInt16();
					long curPos = br.Position;

					switch (subType)
					{
						case ObjectSubType.CommonObjectData:
							byte ft = (byte)br.ReadInt16();
							if (_shape != null)
							{
								_shape._id = br.ReadInt16();
								_shape.ObjectOptionFlags = (ObjectOptionFlags)br.ReadInt16();

								Int32 high = br.ReadInt32();
								Int32 low = br.ReadInt32();
								// The low half is sign-extended before adding, so high 1 with low
								// -1 gives 0xFFFFFFFF.
								_shape.ObjectOptionExFlags = ((Int64)high << 32) + low;
								getShape = true;
							}
							break;
						case ObjectSubType.Button:
							// A zero-length Button subrecord is read as a fixed layout: a type
							// word, two skipped words, then cell and offset pairs for the left,
							// top, right and bottom corners. The method returns true here whatever
							// the type.
							if (rLen == 0)
							{
								byte rZero1 = (byte)br.ReadInt16();
								br.ReadInt16(); br.ReadInt16();
								Int16 left = br.ReadInt16();
								Int16 xLeft = br.ReadInt16();
								Int16 row = br.ReadInt16();
								Int16 yTop = br.ReadInt16();
								Int16 right = br.ReadInt16();
								Int16 xRight = br.ReadInt16();
								Int16 bottom = br.ReadInt16();
								Int16 yBottom = br.ReadInt16();
								br.ReadInt16();

								// The picture takes the last image in _images, or null if the list
								// is empty.
								if (rZero1 == 0x08)	// Picture
								{
									XLSheet sheet = _owner as XLSheet;
									int idxImage = Book._images.Count;
									Image img = null;
									if (idxImage > 0)
										img = Book._images[idxImage - 1];

									_shape = new XLPictureShape(Sheet, img);
									_shape._id = Sheet.Shapes.Count + 1; // ważne!Excel zaczyna indeksować od 1
									Sheet.Shapes.Add(_shape);
									_shape._col = left;
									_shape._row = row;
									_shape.StartPoint = new Point(xLeft, yTop);

									// The end point is the difference of GetColumnWidth for the
									// right and left columns plus xRight; the row difference plus
									// yBottom is computed the same way.
									int x2 = sheet.GetColumnWidth(right) - sheet.GetColumnWidth(left);
									int y2 = sheet.GetRowHeight(bottom) - sheet.GetRowHeight(row);
									x2 += xRight;
									y2 += yBottom;
									_shape.EndPoint = new Point(x2, y2);

									// Skips 6 bytes, then discards two colour indexes and two more
									// bytes, before reading line colour, dash style and width.
									br.Position += 6;
									// GRBIT.
									XLStyle.ColorFromIndex(br.ReadByte());
									XLStyle.ColorFromIndex(br.ReadByte());
									br.ReadByte(); br.ReadByte();
									((XLPictureShape)_shape).LineColor = XLStyle.ColorFromIndex(br.ReadByte());
									((XLPictureShape)_shape).DashedLineStyle = (XLShapeDashedLineStyleEnum)br.ReadByte();

									((XLPictureShape)_shape).LineWidth = br.ReadByte();
									br.ReadByte();
									br.ReadInt16(); br.ReadInt16();
								}

								return (true);
							}
							else
							{
								_subTypes.Add(subType, br.ReadBytes(rLen));
							}
							break;
						case ObjectSubType.Macro:
						case ObjectSubType.GroupMarker:
						case ObjectSubType.CheckBox:
						case ObjectSubType.RadioButton:
						case ObjectSubType.ScrollBar:
						case ObjectSubType.Note:
						case ObjectSubType.ScrollBarFormula:
						case ObjectSubType.GroupBoxData:
						case ObjectSubType.EditControlData:
						case ObjectSubType.RadioButtonData:
						case ObjectSubType.CheckBoxData:
						case ObjectSubType.CheckBoxFormula:
							// Kept raw for the opaque shape. If the same subtype appears twice
							// within one OBJ record, Dictionary.Add throws.
							_subTypes.Add(subType, br.ReadBytes(rLen));
							break;
						// List boxes end the read with false, so Parse keeps the OBJ record.
						case ObjectSubType.ListBoxData:
							return false;

						case ObjectSubType.End:
							return getShape;
					}
					br.Position = curPos + rLen;
				}
			}
			finally
			{
				// Runs on every exit, including each return. Collected subrecords go to an opaque
				// shape only if it has none yet, so the first OBJ read for a shape wins.
				if (_subTypes.Count > 0 && _shape is XLOpaqueShape)
				{
					if (((XLOpaqueShape)_shape).SubTypes.Count == 0)
					{
						foreach (ObjectSubType subT in _subTypes.Keys)
						{
							((XLOpaqueShape)_shape).SubTypes.Add(subT, _subTypes[subT]);
						}
						_subTypes.Clear();
					}
				}
			}
		}
		/// <summary>
		/// Reads the Escher records in one drawing buffer; bufferLen tracks the bytes not yet
		/// accounted for. Each record starts with an 8-byte header: a version/instance word, a type
		/// word and a 32-bit length. Container headers are not skipped, so their children are read
		/// next; other records are consumed field by field and any remainder is skipped. A child
		/// anchor or a host-control shape ends the read with false.
		/// </summary>
		private bool EscherRead(BiffReader br, bool extended)
		{
			// Too short for even one record header.
			if (br.Size < 8)
				return false;

			bool getImage = false;
			// Stays PNG until a BSE record sets it from its type byte; it decides how the
			// following BLIP bytes are decoded.
			ImageFormat imageFormat = ImageFormat.Png;
			List<XLShape> results = new List<XLShape>();

			int bufferLen = br.Size;
			int curPos = 0;
			_shape = null;
			while (bufferLen > 0 && br.Position < br.Size)
			{
				if (curPos > br.Position)
					bufferLen = (int)(br.Size - br.Position);
				curPos = (int)br.Position;
				UInt16 recVerInst = br.ReadUInt16();
				UInt16 recType = br.ReadUInt16();
				int recLen = br.ReadInt32();

				bufferLen -= 8;

				// After the 16-byte UID, a metafile BLIP has a 34-byte header. If the byte at
				// offset 32 of that header is not 0xFE, the data is read through C1ZStreamReader;
				// other formats skip one byte.
				if (recType >= 0xF018 && recType <= 0xF117)
				{
					// BLIP record
					bool isOleBitMap = false;

					// UID
					br.ReadBytes(16);
					recLen -= 16;

					OpaqueRecord opqExcel8 = _opaqueTable.CurrentRecord;

					// metafile blip
					if (imageFormat == ImageFormat.Emf || imageFormat == ImageFormat.Wmf)
					{
						br.ReadInt32(); br.ReadInt32(); br.ReadInt32(); br.ReadInt32();
						br.ReadInt32(); br.ReadInt32(); br.ReadInt32(); br.ReadInt32();
						byte info0 = br.ReadByte();
						byte info1 = br.ReadByte();
						if ((info0 != 0xFE))
						{
							isOleBitMap = true;
						}
						recLen -= 34;
					}
					else
					{
						br.ReadByte();
						recLen--;
					}

					// Limited to the bytes the reader still holds, and never negative.
					recLen = (int)Math.Max(0, Math.Min(recLen, br.Size - br.Position));

					MemoryStream stream1 = new MemoryStream();
					byte[] readBytes = br.ReadBytes(recLen);
					Image image;

					// Prepends the 14-byte bitmap file header: signature, total size (recLen +
					// 14), four reserved zero bytes, and the offset to the pixel data.
					if (imageFormat == ImageFormat.Bmp && readBytes.Length >= 36)
					{
						stream1.WriteByte(0x42);
						stream1.WriteByte(0x4D);
						int size = recLen + 14;
						stream1.WriteByte((byte)(size & 0xFF));
						stream1.WriteByte((byte)((size >> 8) & 0xFF));
						stream1.WriteByte((byte)((size >> 16) & 0xFF));
						stream1.WriteByte((byte)((size >> 24) & 0xFF));
						stream1.WriteByte(0x00);
						stream1.WriteByte(0x00);
						stream1.WriteByte(0x00);
						stream1.WriteByte(0x00);

						// For example, a 40-byte info header and 256 colour entries give offbits =
						// 40 + 1024 + 14 = 1078.
						int offset = readBytes[0] + (readBytes[1] << 8) + (readBytes[2] << 16) + (readBytes[3] << 24);
						int QUAD_RGB_Length = readBytes[32] + (readBytes[33] << 8) + (readBytes[34] << 16) + (readBytes[35] << 24);

						int offbits = offset + 4 * QUAD_RGB_Length + 14;

						stream1.WriteByte((byte)(offbits & 0xFF));
						stream1.WriteByte((byte)((offbits >> 8) & 0xFF));
						stream1.WriteByte((byte)((offbits >> 16) & 0xFF));
						stream1.WriteByte((byte)((offbits >> 24) & 0xFF));
					}
					stream1.Write(readBytes, 0, readBytes.Length);
					stream1.Position = 0;

					image = null;
					if (imageFormat == ImageFormat.Emf || imageFormat == ImageFormat.Wmf)
					{
						if (isOleBitMap)
						{
							C1ZStreamReader sr = new C1ZStreamReader(stream1);
							image = Image.FromStream(sr);
						}
						else
						{
							image = Image.FromStream(stream1);
						}
					}
					else
					{
						image = Image.FromStream(stream1);
					}
					if (image != null)
					{
						getImage = true;
						// A header or footer image fills a trailing null placeholder in _hfImages
						// if there is one; otherwise it is appended.
						if (extended)
						{
							int index = Book._hfImages.Count;
							if (index > 0 && Book._hfImages[index - 1] == null)
								Book._hfImages[index - 1] = image;
							else
								Book._hfImages.Add(image);
						}
						else
						{
							{
								// Fills every trailing null in _images with this image, stopping
								// at the last non-null entry, so [img, null, null] becomes [img,
								// image, image]. The image is appended only if no trailing null
								// was found.
								int cAdded = 0;
								for (int i = Book._images.Count; i > 0; i--)
								{
									if (Book._images[i - 1] != null)
										break;
									Book._images[i - 1] = image;
									cAdded++;
								}
								if (cAdded == 0)
									Book._images.Add(image);

								// A picture shape built earlier in this buffer receives the image
								// only if it has none.
								if (_shape is XLPictureShape
									&& ((XLPictureShape)_shape).Image == null)
								{
									((XLPictureShape)_shape)._img = image;
								}
							}
						}
					}
					// The BLIP bytes were read in full above, so the generic skipping step is
					// bypassed.
					continue;
				}
				else if (recType == 0xF007 && (36 <= bufferLen && 36 <= recLen))
				{
					// MsofbtBSE

					int pos = (int)br.Position;
					// The first type byte sets the format for the BLIP that follows; the second is
					// read and ignored.
					ImageFormat chkImageFormat = GetImageFormat(br.ReadByte());
					GetImageFormat(br.ReadByte());
					imageFormat = chkImageFormat;
					br.ReadBytes(16); // MD4 Diigest
					br.ReadInt16();
					br.ReadInt32(); br.ReadInt32(); br.ReadInt32();
					br.ReadByte(); // Unused1 must 0
					br.ReadByte(); br.ReadByte();
					byte chBitmap = br.ReadByte();

					if (extended)
						Book._hfImages.Add(null);
					else
						Book._images.Add(null);

					// Only the bytes read are subtracted. recLen is zeroed so the generic step
					// skips nothing further; the null placeholder added above is filled later by
					// the BLIP branch.
					bufferLen -= (int)(br.Position - pos);
					recLen = 0;
				}
				else if (recType == 0xF010 && (bufferLen >= recLen && 18 <= recLen))
				{
					// client anchor
					int pos = (int)br.Position;

					// The low three flag bits give the anchor type. StartPoint converts the
					// top-left offsets with GetFromDeltaX/Y. EndPoint is the column and row span
					// between the corner cells plus the converted bottom-right offsets.
					XLSheet sheet = _owner as XLSheet;

					Int16 uFlags = br.ReadInt16();
					if (_shape != null)
						_shape.AnchorType = (AnchorType)(uFlags & 0x0007);

					Int32 colLeft = br.ReadInt16(); Int32 dxLeft = br.ReadInt16();
					Int32 rwTop = br.ReadInt16(); Int32 dyTop = br.ReadInt16();
					Int32 colRight = br.ReadInt16(); Int32 dxRight = br.ReadInt16();
					Int32 rwBottom = br.ReadInt16(); Int32 dyBottom = br.ReadInt16();
					if (_shape != null)
					{
						// top row , left col
						_shape._col = colLeft;
						_shape._row = rwTop;

						int x = sheet.GetFromDeltaX(colLeft, dxLeft);
						int y = sheet.GetFromDeltaY(rwTop, dyTop);
						_shape.StartPoint = new Point(x, y);

						x = sheet.GetColumnWidth(colRight) - sheet.GetColumnWidth(colLeft);
						y = sheet.GetRowHeight(rwBottom) - sheet.GetRowHeight(rwTop);
						x += sheet.GetFromDeltaX(colRight, dxRight);
						y += sheet.GetFromDeltaY(rwBottom, dyBottom);

						_shape.EndPoint = new Point(x, y);
					}

					// Only the bytes consumed are subtracted, so any extra bytes in a longer
					// anchor are skipped by the generic step.
					long diffPos = br.Position - pos;
					bufferLen -= (int)diffPos;
					recLen = (int)(recLen - diffPos);
				}
				else if (recType == 0xF010 && (bufferLen >= recLen && 8 == recLen))
				{
					// anchor given in pixels
					int pos = (int)br.Position;

					// An 8-byte anchor holds right and bottom in pixels. The shape spans (0,0) to
					// those values converted to twips, so this branch needs a current shape.
					Int32 right = br.ReadInt32();
					Int32 bottom = br.ReadInt32();

					_shape.StartPoint = new Point(0, 0);
					_shape.EndPoint = new Point(BelbeNix.PixelsToTwips(right), 
						BelbeNix.PixelsToTwips(bottom));

					int temp = (int)(br.Position - pos);
					bufferLen -= temp;
					recLen -= temp;
				}
				else if (recType == 0xF00F && (24 <= bufferLen && 16 <= recLen))
				{
					// Child Anchor
					return false;
				}
				else if (recType == 0xF00B || recType == 0xF122)
				{
					// MSODRAWINGOBJECTRECORD or UserDefined

					int cch = 0;
					// Each property takes 6 bytes: a 16-bit id and a 32-bit value. If bit 15 is
					// clear, the value goes into propTable, and the first occurrence wins on
					// duplicates. If bit 15 is set, the value is the length of complex data
					// following the table: ids 261, 896 and 897 (low 12 bits) add to cch, and id
					// 898 sets c.
					int cchContaining = 0;
					int c = 0;
					Dictionary<UInt16, int> propTable = new Dictionary<ushort, int>();
					// Stops once only complex data remains. For example, a 44-byte record with
					// four properties, one of them complex with length 20, ends with recLen 20,
					// which is below 6 + 20.
					while (recLen >= 6 + cchContaining && bufferLen >= 6 + cchContaining)
					{
						UInt16 opProp = br.ReadUInt16();
						recLen -= 6;
						bufferLen -= 6;

						// if bit 15 , data ~ fixed len
						if ((opProp & 0x8000) == 0x0000)
						{
							if (!propTable.ContainsKey(opProp))
								propTable.Add(opProp, br.ReadInt32());
						}
						else
						{
							Int32 Value = br.ReadInt32();

							if ((opProp & 0xFFF) == 261 || (opProp & 0xFFF) == 896 || (opProp & 0xFFF) == 897)
								cch += Value;
							else if ((opProp & 0xFFF) == 898)
								c = Value;

							cchContaining += Value;
						}
					}
					// For extended buffers, _images is swapped with _hfImages during
					// ParseProperties, so that call sees the header/footer list as Book._images.
					if (_shape != null && (recType == 0xF00B))
					{
						if (extended)
						{
							var swap = Book._images;
							Book._images = Book._hfImages;
							_shape.ParseProperties(propTable);
							Book._images = swap;
						}
						else
							_shape.ParseProperties(propTable);
						// Replaces any earlier result: true for picture shapes, false for opaque
						// ones.
						getImage = !(_shape is XLOpaqueShape);
					}

					// Complex data is walked in chunks capped by bufferLen. After each chunk the
					// position is reset to its start plus cnt, however much was actually read.
					while (cchContaining > 0 && bufferLen > 0)
					{
						int cnt = cchContaining > bufferLen ? bufferLen : cchContaining;
						long curPosOriginal = br.Position + cnt;

						if (cnt % 2 == 0)
						{
							if (cch > 0)
							{
								// Text is read only for even-length chunks: cch/2 characters split
								// on NUL. For pictures the parts are file name, name and
								// description; for other shapes they are name, then description.
								string[] aTemp = br.ReadText(true, cch / 2).Split(new char[] { '\0' });

								if (_shape is XLPictureShape)
								{
									((XLPictureShape)_shape).FileName = aTemp[0];
									// trim '\0'
									_shape.Name = aTemp.Length >= 2 ? aTemp[1] : String.Empty;
									_shape.Description = aTemp.Length >= 3 ? aTemp[2] : String.Empty;
								}
								else if (_shape != null)
								{
									_shape.Description = aTemp.Length >= 2 ? aTemp[1] : String.Empty;
									_shape.Name = aTemp.Length >= 1 ? aTemp[0] : String.Empty;
								}
							}
							if (_shape != null)
							{
								if (c > 0)
								{
									_shape.Hyperlink = XLHyperlink.GetLoadedLink(br);
								}
							}
						}
						if (_shape is XLOpaqueShape)
						{
							if (recType == 0xF122)
							{
								((XLOpaqueShape)_shape).UDefPropData = br.ReadBytes(cnt);
							}
						}
						br.Position = curPosOriginal;
						cchContaining -= cnt;
						recLen -= cnt;
						bufferLen -= cnt;
					}

					// Extended buffers pass the shape to the sheet's print settings, as null if it
					// is not a picture; other shapes are collected for the sheet.
					if (_shape != null & extended == true)
					{
						Sheet.PrintSettings.SetPicture(_shape as XLPictureShape);
					}
					else if (_shape != null && !results.Contains(_shape))
					{
						results.Add(_shape);
					}

				}
				else if (recType == 0xF00A)
				{
					// shape (an instance of an Office Art Sp record)

					ShapeType shapeType = (ShapeType)(recVerInst >> 4);
					// The type is the instance, the top 12 bits of the header's first word, so
					// 0x04B2 gives type 0x4B.
					switch (shapeType)
					{
						case ShapeType.PictureFrame:
							_shape = new XLPictureShape(this.Sheet);
							break;

						case ShapeType.HostControl:
							return false;

						case ShapeType.None:
							_shape = null;
							break;

						default:
							_shape = new XLOpaqueShape(this.Sheet);
							((XLOpaqueShape)_shape).SetShapeType(shapeType);
							// Scans forward for this textbox's TXO, ignoring CONTINUE records.
							// Counting the other records, the scan stops at a TXO, which becomes
							// LinkRecord. It also stops at an OBJ in any position but the first,
							// or an MSODRAWING in any position but the second.
							if (_shape.IsClientTextbox)
							{
								int opqRecOffset = 0;
								for (int idx = _opaqueTable._currentIndex + 1;
									idx < _opaqueTable.Count;
									idx++)
								{
									if (_opaqueTable[idx].Code == BiffCode.TXO)
									{
										_shape.LinkRecord = _opaqueTable[idx];
									}
									if (_opaqueTable[idx].Code != BiffCode.CONTINUE)
									{
										opqRecOffset++;
										if (_opaqueTable[idx].Code == BiffCode.TXO
											|| (opqRecOffset != 1 && _opaqueTable[idx].Code == BiffCode.OBJ)
											|| (opqRecOffset != 2 && _opaqueTable[idx].Code == BiffCode.MSODRAWING))
										{
											break;
										}
									}
								}
							}
							break;
					}
					UInt16 nth = br.ReadUInt16();
					if (_shape != null)
					{
						// The id is the low 10 bits of the first word after the header. The shape
						// is registered on the current record unless that record already holds a
						// shape with this id.
						int tempID = 0x03FF & nth;
						if (tempID == Sheet.Shapes.Count + 1)
							_shape._id = Sheet.Shapes.Count + 1; // ważne!Excel zaczyna indeksować od 1
						else _shape._id = tempID;

						if (br._opaqueTable != null
							&& !br._opaqueTable.CurrentRecord.Shapes.Contains(_shape._id))
							br._opaqueTable.CurrentRecord.Shapes.Add(_shape);
					}
					// Together with the word above, 8 bytes are consumed.
					br.ReadInt32(); br.ReadUInt16();
					bufferLen -= 8;
					recLen -= 8;
				}
				else if (recType == 0xF00D)
				{
					// MSODRAWINGCLIENTTEXTBOX
				}
				else if (recType == 0xF012)
				{
					bufferLen -= 24;
					recLen -= 24;
				}
				else
				{
					// A drawing container spanning the rest of the buffer is entered directly at
					// its first child.
					if (recType == 0xF002 && (0 < recLen && recLen == bufferLen))
					{
						// drawing container
						continue;
					}

				}
				if ((recVerInst & 0x000F) == 0x000F)
				{
					// container record, its children follow
				}
				else
				{
					if (bufferLen >= 0)
					{
						// Skips the unread remainder of a non-container record, limited to the
						// bytes left in the buffer.
						int temp = (recLen > bufferLen) ? bufferLen : recLen;
						if (temp > 0)
						{
							br.Position += temp;
							bufferLen -= temp;
						}
					}
				}
			}
			// Collected shapes join the sheet only when the result is true, and each at most once.
			if (getImage)
			{
				foreach (XLShape shape in results)
				{
					if (!Sheet.Shapes.Contains(shape))
						Sheet.Shapes.Add(shape);
				}
			}
			return getImage;
		}
		/// <summary>
		/// Any code not listed, including zero, falls back to GIF.
		/// </summary>
		internal static ImageFormat GetImageFormat(byte type)
		{
			switch (type)
			{
				case 2: return ImageFormat.Emf;
				case 3: return ImageFormat.Wmf;
				case 5: return ImageFormat.Jpeg;
				case 6: return ImageFormat.Png;
				case 7: return ImageFormat.Bmp;
				default: return ImageFormat.Gif;
			}
		}
	}
	#endregion
}
