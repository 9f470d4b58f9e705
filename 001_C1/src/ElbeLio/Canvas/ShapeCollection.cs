/*
 * Ordered list of shapes backed by a sorted Id index, kept in step on every insert, replace,
 * remove and clear; adding a shape checks it for null and for a duplicate Id and makes the
 * collection's container its Owner.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace C1.ElbeLio.Canvas
{
	internal class ShapeCollection : Collection<DrawingShape>
	{
		private SortedList<int, DrawingShape> _cache;
		private IShapeContainer _owner;

		internal ShapeCollection(IShapeContainer container)
		{
			_cache = new SortedList<int, DrawingShape>();
			_owner = container;
		}

		public IShapeContainer Owner
		{
			get { return _owner; }
		}
		public int IndexOf(int id)
		{
			// Looks up the shape by Id in the index, then finds it by reference in the list; an
			// unknown Id gives -1.
			return _cache.ContainsKey(id) ? IndexOf(_cache[id]) : -1;
		}
		public bool Remove(int id)
		{
			return _cache.ContainsKey(id) ? Remove(_cache[id]) : false;
		}
		public ShapeCollection Clone(IShapeContainer container)
		{
			ShapeCollection newShapes = new ShapeCollection(container);
			foreach (DrawingShape item in this)
			{
				// Each copy keeps its source's Id, which works because the new collection starts
				// empty, and it gets the new container as Owner on add.
				newShapes.Add(item.Clone());
			}
			return newShapes;
		}
		private void TestItem(DrawingShape item)
		{
			if (item == null)
			{
				throw new ArgumentNullException();
			}
			if (_cache.ContainsKey(item.Id))
			{
				throw new ArgumentException(Strings.Errors.ExistShape);
			}
			item.Owner = _owner;
		}
		protected override void InsertItem(int index, DrawingShape item)
		{
			TestItem(item);
			base.InsertItem(index, item);
			// The index entry is added only after the base insert succeeds, so an out-of-range
			// index leaves the cache untouched.
			_cache.Add(item.Id, item);
		}
		protected override void SetItem(int index, DrawingShape item)
		{
			// The replaced shape's id is released before the check and restored if the check fails.
			DrawingShape old = Items[index];
			int id = old.Id;
			bool removed = _cache.Remove(id);
			try
			{
				TestItem(item);
			}
			catch
			{
				if (removed)
				{
					_cache.Add(id, old);
				}
				throw;
			}
			base.SetItem(index, item);
			_cache.Add(item.Id, item);
		}
		protected override void RemoveItem(int index)
		{
			// The Id is read before removal because the item is gone afterwards.
			int id = Items[index].Id;
			base.RemoveItem(index);
			if (_cache.ContainsKey(id))
			{
				_cache.Remove(id);
			}
		}
		protected override void ClearItems()
		{
			base.ClearItems();
			_cache.Clear();
		}
	}
}
