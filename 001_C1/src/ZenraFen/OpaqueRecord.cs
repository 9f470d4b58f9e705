/*
 * Holds, in file order, the raw BIFF records the library keeps as opaque data. It has a cursor,
 * _currentIndex, that OpaqueParser moves with NextRecord and that the DeleteRecord overloads
 * adjust as they remove records. Read loads one record and its CONTINUE records from a BiffReader.
 * Add inserts generated records at the position GetNextIndex chooses, splitting large buffers into
 * several records. Save writes every record and then drops those marked Internal.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace C1.ZenraFen
{
	#region OpaqueRecord
	internal class OpaqueRecordList :
		System.Collections.ObjectModel.Collection<OpaqueRecord>
	{
		/// <summary>
		/// Link records that GetNextIndex has already returned as insertion points.
		/// </summary>
		private List<OpaqueRecord> _used;

		public OpaqueRecord this[int index]
		{
			get { return base[index]; }
			set { base[index] = value; }
		}

		/// <summary>
		/// Cursor into the list. It may equal Count after NextRecord, and CurrentRecord then
		/// returns null.
		/// </summary>
		internal int _currentIndex;

		internal OpaqueRecordList()
		{
			_used = new List<OpaqueRecord>();
		}

		internal void Read(BiffReader br)
		{
			this.Read(br, Int32.MaxValue);
		}
		/// <summary>
		/// If a BOF comes next, the record just added and the one before it are removed (only one
		/// if the list held one), and the reader skips forward to EOF. Otherwise up to maxContinue
		/// following CONTINUE records are added as separate entries.
		/// </summary>
		internal void Read(BiffReader br, int maxContinue)
		{
			base.Add(new OpaqueRecord(br));
			if (br.PeekCode() == BiffCode.BOF)
			{
				int pos = Math.Max(0, this.Count - 2);
				this.RemoveAt(pos);
				if (pos < this.Count)
					this.RemoveAt(pos);

				while (br.Code != BiffCode.EOF)
				{
					br.Read();
				}
			}
			else
			{
				int cnt = 0;
				while (br.PeekCode() == BiffCode.CONTINUE)
				{
					br.Read();
					base.Add(new OpaqueRecord(br));
					cnt++;
					if (cnt >= maxContinue)
						break;
				}
			}
		}
		internal void Save(BiffWriter bw)
		{
			foreach (OpaqueRecord rec in this)
			{
				bw.Open(rec.Code);
				bw.Write(rec.Buffer);
				bw.Close();
			}

			// Records created by Add are dropped after writing, leaving only the records read from
			// the file.
			for (int i = 0; i < this.Count; )
			{
				if (this[i].Internal)
				{
					this.RemoveAt(i);
				}
				else i++;
			}
		}

		internal OpaqueRecord CurrentRecord
		{
			get
			{
				if (_currentIndex < 0 || _currentIndex >= Count)
					return null;
				return this[_currentIndex];
			}
		}

		internal OpaqueRecord PeekNextRecord
		{
			get
			{
				if (_currentIndex + 1 >= Count)
					return null;
				return this[_currentIndex + 1];
			}
		}

		internal OpaqueRecord NextRecord()
		{
			_currentIndex++;
			return this.CurrentRecord;
		}

		/// <summary>
		/// Removes the record at index and the CONTINUE records directly after it. The cursor is
		/// not moved unless it falls past the end, so the next record becomes current; an emptied
		/// list leaves it at -1.
		/// </summary>
		internal void DeleteRecord(int index)
		{
			this.RemoveAt(index);
			while (index < Count)
			{
				if (this[index].Code != BiffCode.CONTINUE)
					break;
				this.RemoveAt(index);
			}
			if (_currentIndex >= Count)
				_currentIndex = Count - 1;
		}

		/// <summary>
		/// Walks back from the cursor, removing CONTINUE records and repeated MSODRAWINGGROUP or
		/// MSODRAWINGEX records. It stops at any other record, at index 0, or at a CONTINUE whose
		/// first four bytes match the constant for a following OBJ or TXO. That stopping record is
		/// removed too. For example, [D, C, C, X] with the cursor at 2 becomes [X] with the cursor
		/// at 0.
		/// </summary>
		internal OpaqueRecord DeleteRecord()
		{
			int pos = _currentIndex;
			while (pos > 0)
			{
				if (pos > 0 && this[pos].Code == BiffCode.MSODRAWINGGROUP
					&& this[pos - 1].Code == BiffCode.MSODRAWINGGROUP)
				{
					this.RemoveAt(pos);
				}
				else if (pos > 0 && this[pos].Code == BiffCode.MSODRAWINGEX
					&& this[pos - 1].Code == BiffCode.MSODRAWINGEX)
				{
					this.RemoveAt(pos);
				}
				else if (this[pos].Code == BiffCode.CONTINUE && pos + 1 < Count)
				{
					byte[] buffer = this[pos].Buffer;
					uint temp =
						(((uint)buffer[3]) << 24) +
						(((uint)buffer[2]) << 16) +
						(((uint)buffer[1]) << 8) +
						buffer[0];
					if (this[pos + 1].Code == BiffCode.OBJ && temp == 0xF004000F)
						break;
					else if (this[pos + 1].Code == BiffCode.TXO && temp == 0xF00D0000)
						break;
					this.RemoveAt(pos);
				}
				else if (this[pos].Code == BiffCode.CONTINUE)
				{
					this.RemoveAt(pos);
				}
				else
				{
					break;
				}
				pos--;
			}

			// pos 目前指向不需要刪除的record
			_currentIndex = pos;
			this.RemoveAt(_currentIndex);
			return this.CurrentRecord;
		}
		/// <summary>
		/// Returns the index of linkRecord, recording it in _used. Returns Count when the link is
		/// null or not in the list, which means append.
		/// </summary>
		internal int GetNextIndex(OpaqueRecord linkRecord)
		{
			int index = this.Count;
			if (linkRecord == null)
			{
				return index;
			}

			for (int i = 0; i < this.Count; i++)
			{
				OpaqueRecord record = this[i];
				if (linkRecord != null)
				{
					if (record != linkRecord)
						continue;
					if (!_used.Contains(record))
						_used.Add(record);
					index = i;
					break;
				}
				if (record.Code == BiffCode.BOOKEXT)
				{
					index = i;
					break;
				}
				if (record.Code == BiffCode.TXO && !_used.Contains(record))
				{
					index = i;
					break;
				}
				if (record.Code == BiffCode.NOTE)
				{
					index = i;
					break;
				}
			}
			return index;
		}

		/// <summary>
		/// Inserts before the first record with code nextCode, or at the end if there is none.
		/// </summary>
		internal void Add(BiffCode code, byte[] buffer, BiffCode nextCode)
		{
			OpaqueRecord linkRecord = null;
			for (int i = 0; i < this.Count; i++)
			{
				OpaqueRecord record = this[i];
				if (record.Code == nextCode)
				{
					linkRecord = record;
					break;
				}
			}
			this.Add(code, buffer, linkRecord);
		}

		/// <summary>
		/// Moves the cursor to the insertion point. Buffers up to 8224 bytes become one record;
		/// larger ones are split and the chunks inserted in order. For example, a 20000-byte
		/// MSODRAWING becomes 8224, 8224 and 3552 bytes.
		/// </summary>
		internal void Add(BiffCode code, byte[] buffer, OpaqueRecord linkRecord)
		{
			int index = this.GetNextIndex(linkRecord);
			_currentIndex = index;

			if (buffer.Length <= 8224)
			{
				OpaqueRecord opaque = new OpaqueRecord(code, buffer);
				this.Insert(index, opaque);
			}
			else
			{
				int rLen = buffer.Length;
				while (rLen > 0)
				{
					using (MemoryStream mStream = new MemoryStream())
					{
						using (BinaryWriter bWriter = new BinaryWriter(mStream))
						{
							int sLen = Math.Min(8224, rLen);
							// Follow-on MSODRAWINGEX chunks get a 14-byte prefix, which leaves
							// 8210 bytes for data.
							if (rLen != buffer.Length && code == BiffCode.MSODRAWINGEX)
							{
								bWriter.Write((ushort)0x866);
								bWriter.Write((int)0x0);
								bWriter.Write((int)0x0);
								bWriter.Write((short)0x0);
								bWriter.Write((short)6);
								sLen = Math.Min(8224 - 14, rLen);
							}
							byte[] bArray = new byte[sLen];
							Array.Copy(buffer, buffer.Length - rLen, bArray, 0, bArray.Length);
							bWriter.Write(bArray);
							OpaqueRecord opaque = new OpaqueRecord(code, mStream.ToArray());
							this.Insert(index, opaque);
							index++;

							// This test runs before rLen is reduced, so an MSODRAWINGGROUP's
							// second chunk keeps its code and only the third onward become
							// CONTINUE. MSODRAWINGEX chunks always keep MSODRAWINGEX.
							if (buffer.Length - rLen > 0 || code != BiffCode.MSODRAWINGGROUP)
								code = code == BiffCode.MSODRAWINGEX ? BiffCode.MSODRAWINGEX : BiffCode.CONTINUE;
							rLen -= sLen;
						}
					}
				}
			}
		}

		/// <summary>
		/// The new list shares the same OpaqueRecord instances; its cursor and _used start fresh.
		/// </summary>
		public object Clone()
		{
			OpaqueRecordList list = new OpaqueRecordList();
			foreach (OpaqueRecord item in this)
				list.Add(item);
			return list;
		}

		/// <summary>
		/// Joins the record at index with the CONTINUE records after it. The record at index is
		/// always included, whatever its code.
		/// </summary>
		public byte[] GetBuffer(int index)
		{
			using (MemoryStream mStream = new MemoryStream())
			{
				do
				{
					byte[] buffer = this[index].Buffer;
					mStream.Write(buffer, 0, buffer.Length);
					index++;
				}
				while (index < this.Count
					&& this[index].Code == BiffCode.CONTINUE);
				return mStream.ToArray();
			}
		}
	}

	/// <summary>
	/// One record's code and data. Internal is true for records built by Add and false for those
	/// read from a file. Shapes lists the shapes whose Sp record EscherRead found in this record.
	/// </summary>
	internal class OpaqueRecord
	{
		public readonly BiffCode Code;
		public readonly byte[] Buffer;
		public readonly bool Internal;
		public readonly ShapeCollection Shapes;

		internal OpaqueRecord(BiffCode code, byte[] buffer)
		{
			this.Internal = true;
			this.Code = code;
			this.Buffer = buffer;
			this.Shapes = new ShapeCollection(null);
		}

		public OpaqueRecord(BiffReader br)
		{
			this.Internal = false;
			this.Code = br.Code;
			this.Buffer = br.CopyBuffer();
			this.Shapes = new ShapeCollection(null);
		}
	}

	#endregion
}
