/*
 * Reads consecutive RTF table rows from a reader into this collection and writes them back in
 * index order. OnValidate rejects any object that is not an RtfRow. Read lets each new RtfRow
 * consume its own keywords, then skips spaces, closed groups and "row" keywords so the loop test
 * sees the token that follows. Clone fills the target table's existing Rows collection instead of
 * building a new one.
 */
#region Package Import Header

using System;

#endregion

namespace C1.ElbeLio.Objects
{
	internal class RtfRowCollection: RtfCollection
	{
		//-----------------------------------------------------------------------------------------
		#region ** ctor
		
		internal RtfRowCollection(RtfTable owner)
			: base(owner)
		{
		}
		#endregion //ctor

		//-----------------------------------------------------------------------------------------
		#region ** overrides
		
		internal override void Read(RtfReader reader)
		{
			// The loop runs only while the current token is a "trowd" keyword; the first other
			// token ends it and is passed to Repeat.
			while (reader.Name == "trowd")	// for each row
			{
				RtfRow row = new RtfRow(this);
				row.Read(reader);

				// A row with no completed cells is dropped and not added.
				if (row.CompleteCells > 0) Add(row);

				// read close group
				do
				{
					// Running out of input here returns at once, so Repeat is not called.
					if (reader.Read(false) == false) return;
				} while (reader.IsSpace || reader.IsClosedGroup || reader.Name == "row");
			}
			// hasn't inner rows, just repeat.
			reader.Repeat();
		}

		internal override void Write(RtfWriter writer)
		{
			for (int i = 0; i < Count; i++)
			{
				this[i].Write(writer);
			}
		}
		#endregion //overrides

		//-----------------------------------------------------------------------------------------
		#region ** Not impl
		internal override void Read(System.Xml.XmlReader reader)
		{
		}

		internal override void Write(System.Xml.XmlWriter writer)
		{
		}

		internal override void Read(System.IO.TextReader reader)
		{
		}

		internal override void Write(System.IO.TextWriter writer)
		{
		}
		#endregion //Not impl

		//-----------------------------------------------------------------------------------------
		#region **
		/// <summary>
		/// Gets or sets RTF row using collection index.
		/// </summary>
		public RtfRow this[int index]
		{
			get
			{
				return (RtfRow)base[index];
			}
			set
			{
				base[index] = value;
			}
		}

		/// <summary>
		/// Clone the row collections.
		/// </summary>
		/// <param name="owner">RtfTable object to create rows for.</param>
		/// <returns>Cloned object.</returns>
		public override RtfCollection Clone(RtfObject owner)
		{
			if ((owner is RtfTable) == false) throw new FormatException("The owner is RTF table only.");
			RtfRowCollection rows = ((RtfTable)owner).Rows;
			// Any rows the target table already had are cleared first, and the collection returned
			// is that table's own.
			rows.Clear();
			for (int i = 0; i < this.Count; i++)
			{
				RtfRow row = (RtfRow)this[i].Clone();
				rows.Add(row);
			}
			return rows;
		}

		internal override bool OnValidate(RtfObject obj)
		{
			if ((obj is RtfRow) == false) throw new ArgumentException("Need real RTF row object.");
			return base.OnValidate(obj);
		}
		#endregion //member
	}

}
