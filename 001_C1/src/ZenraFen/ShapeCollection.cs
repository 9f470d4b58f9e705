/*
 * Keeps an ordered list of shapes for one sheet, where a shape's identity is its Id. Lookup,
 * containment and removal all scan for the first shape with a matching Id. Inserting attaches the
 * shape to the owning sheet, and Clone builds a new collection for another sheet from copies of
 * each shape.
 */
using System.Collections;
using System.Collections.Generic;

namespace C1.ZenraFen
{
	internal class ShapeCollection : IEnumerable
	{
		//--------------------------------------------------------------------------
		#region ** fields

		private XLSheet _sheet;
		private List<XLShape> _list;

		#endregion

		//--------------------------------------------------------------------------
		#region ** ctor

		internal ShapeCollection(XLSheet sheet)
		{
			_list = new List<XLShape>();
			_sheet = sheet;
		}

		#endregion

		//--------------------------------------------------------------------------
		#region ** IEnumerable interface

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		#endregion

		//--------------------------------------------------------------------------
		#region ** object model

		public XLShape this[int index]
		{
			get
			{
				return _list[index];
			}
		}

		public int Count
		{
			get
			{
				return _list.Count;
			}
		}

		public XLSheet Sheet
		{
			get { return _sheet; }
		}

		/// <summary>
		/// Reads shape.Id directly, so a null shape throws NullReferenceException, unlike
		/// Remove(XLShape), which returns false for null.
		/// </summary>
		public bool Contains(XLShape shape)
		{
			return Contains(shape.Id);
		}

		public bool Contains(int id)
		{
			return this.IndexOf(id) != -1;
		}

		public int IndexOf(XLShape shape)
		{
			return IndexOf(shape.Id);
		}

		/// <summary>
		/// Linear scan. When Ids repeat, only the first index is returned, so Remove deletes only
		/// that one entry.
		/// </summary>
		public int IndexOf(int id)
		{
			for (int i = 0; i < _list.Count; ++i)
			{
				if (this[i].Id == id)
				{
					return i;
				}	
			}
			return -1;
		}

		public bool Remove(XLShape shape)
		{
			return shape != null && Remove(shape.Id);
		}

		public bool Remove(int id)
		{
			var index = IndexOf(id);
			if (index < 0)
			{
				return false;
			}

			_list.RemoveAt(index);
			return true;
		}

		public XLShape Add(XLShape shape)
		{
			return Insert(_list.Count, shape);
		}

		public virtual XLShape Insert(int index, XLShape shape)
		{
			// An empty shape is skipped and null is returned instead of the shape, so callers of
			// Add must check the result.
			if (shape.IsEmpty)
			{
				return null;
			}

			// The duplicate check runs only when the shape already has a sheet, and it throws when
			// a shape with the same Id is already in this list.
			if (shape.Sheet != null && Contains(shape))
			{
				throw new System.ArgumentException(Strings.ShapeAlreadyInSheet);
			}

			shape._sheet = _sheet;
			_list.Insert(index, shape);
			return shape;
		}

		internal void RemoveAt(int index)
		{
			_list.RemoveAt(index);
		}

		#endregion

		// clone
		internal ShapeCollection Clone(XLSheet sheet)
		{
			ShapeCollection newCollection = new ShapeCollection(sheet);
			foreach (XLShape shape in this)
			{
				newCollection.Add(shape.Clone());
			}

			return newCollection;
		}
	}
}
