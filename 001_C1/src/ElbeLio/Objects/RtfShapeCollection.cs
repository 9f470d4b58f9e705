/*
 * Holds the RtfShape objects of one drawing canvas. RTF output writes each shape in order; every
 * other read and write override does nothing. OnValidate admits only shapes, and Clone refills the
 * target canvas's own shape collection.
 */
namespace C1.ElbeLio.Objects
{
	using System;
	using System.IO;
	using System.Xml;
	using System.Drawing;					// SizeF

	/// <summary>Contains <see cref="RtfShape"/> object. This class is a collection.</summary>
	internal class RtfShapeCollection : RtfCollection
	{
		// lock this collection with owner
		internal RtfShapeCollection(RtfDrawingCanvas owner)
			: base(owner)
		{
		}

		///////////////////////////////////////////////////////////////////////////
		#region ** Read & Write
		internal override void Read(RtfReader reader)
		{
		}

		internal override void Write(RtfWriter writer)
		{
			// An empty collection writes nothing.
			foreach (RtfShape shape in this)
				shape.Write(writer);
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
		#endregion

		#region ** public
		public RtfShape this[int index]
		{
			get { return (RtfShape)base[index]; }
			set { base[index] = value; }
		}
		#endregion
		
		#region ** override
		public override RtfCollection Clone(RtfObject owner)
		{
			// Clone needs a canvas as owner; any other owner raises FormatException.
			if(!(owner is RtfDrawingCanvas))
				throw new FormatException(Strings.Errors.RequiredCanvas);
			
			// No new collection is created: the target canvas's existing Shapes are cleared,
			// filled with clones of each shape and returned.
			RtfShapeCollection shapes = ((RtfDrawingCanvas)owner).Shapes;
			shapes.Clear();
			for(int i = 0; i < Count; i++)
			{
				RtfShape c = (RtfShape)this[i].Clone();
				shapes.Add(c);
			}			

			return shapes;
		}

		internal override bool OnValidate(RtfObject obj)
		{
			// Any object that is not an RtfShape is rejected before the base validation runs.
			if(!(obj is RtfShape))
				throw new ArgumentException(Strings.Errors.RequiredShape);

			return base.OnValidate(obj);
		}

		#endregion
	}
}
