/*
 * Reads a table row's RTF cell definitions into RtfCell objects, reusing existing cells by
 * position and appending new ones. For tables nested no deeper than one level, it then reads the
 * cells' content. Adding a cell raises the owning table's ColumnCount to at least the cell count.
 * Only RTF reading is implemented; the other Read and Write overrides do nothing.
 */
using System;
using System.Xml;
using System.IO;

namespace C1.ElbeLio.Objects
{
	/// <summary>
	///  Contain a collection of RTF cell.
	/// </summary>
	internal class RtfCellCollection : RtfCollection
	{
		internal RtfCellCollection(RtfRow owner)
			: base(owner)
		{
		}

		internal RtfRow Row
		{
			get { return Owner as RtfRow; }
		}

		internal RtfTable Table
		{
			// The table is the row's owner's owner.
			get { return Row == null ? null : Row.Owner.Owner as RtfTable; }
		}

		internal void ReadContent(RtfReader reader)
		{
			// Cells read their content in order, with the reader advanced between cells; input
			// that runs out stops the loop early.
			for (int i = 0; i < Count; ++i)
			{
				this[i].ReadContent(reader);
				if (!reader.Read(false))
					break;
			}
		}

		internal override void Read(RtfReader reader)
		{
			int index = 0;

			// Nested tables keep their existing cells, so repeated definitions update those cells
			// in place instead of rebuilding them.
			if (Table.NestedLevel < 2)
				Clear();

			// A cell definition begins with a control word starting with cl, or with cellx when it
			// has none; the first other word ends the definitions.
			while (reader.Name == "cellx" || (reader.Name.Length > 2 && reader.Name.Substring(0, 2) == "cl"))
			{
				// With 3 cells present, the fourth definition creates a new cell and adds it.
				bool exist = index < Count;

				RtfCell cell = exist ? this[index] : new RtfCell(this);
				cell.Read(reader);
				if (!exist)
					Add(cell);

				++index;

				// Skips whitespace to reach the next control word; running out of input returns
				// without reading content.
				while (true)
				{
					if (!reader.Read(false))
						return;

					if (!reader.IsSpace)
						break;
				}
			}

			//Read content only no nested tables
			if (Table.NestedLevel <= 1)
				ReadContent(reader);
		}

		internal override void Write(RtfWriter writer)
		{
		}

		internal override void Read(XmlReader reader)
		{
		}

		internal override void Write(XmlWriter writer)
		{
		}

		internal override void Read(TextReader reader)
		{
		}

		internal override void Write(TextWriter writer)
		{
		}

		public new RtfCell this[int index]
		{
			get { return (RtfCell)base[index]; }
			set { base[index] = value; }
		}

		public override RtfCollection Clone(RtfObject owner)
		{
			if (!(owner is RtfRow))
				throw new FormatException("The owner is RTF row only.");

			// The clone is the target row's own Cells collection, cleared and refilled, not a new
			// collection.
			RtfCellCollection cells = ((RtfRow)owner).Cells;
			cells.Clear();

			for (int i = 0; i < this.Count; i++)
			{
				RtfCell cell = (RtfCell)this[i].Clone();
				cells.Add(cell);
			}

			return cells;
		}

		internal override bool OnValidate(RtfObject obj)
		{
			if (!(obj is RtfCell))
				throw new ArgumentException("Need real RTF cell object.");

			return base.OnValidate(obj);
		}

		internal override void OnAdded(RtfObject obj)
		{
			RtfTable owner = Table;
			if (owner != null)
			{
				// Uses Max so a shorter row never lowers the table's column count.
				owner.ColumnCount = Math.Max(this.Count, owner.ColumnCount);
			}
		}
	}
}
