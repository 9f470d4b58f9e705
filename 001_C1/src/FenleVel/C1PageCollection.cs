using System;
using System.Drawing;
using System.Collections.Generic;

namespace C1.FenleVel
{
	/// <summary>
	/// Collection of pages.
	/// </summary>
	public class C1PageCollection : OwnedFastList
	{
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="document">The owner document.</param>
		internal C1PageCollection(TelviLor document): base(document)
		{
		}
		#endregion

		#region Other methods

		/// <summary>
		/// Removes the fragment from the referenced render object.
		/// Do not remove it from the fragment collection of page, because we are already iterating this collection.
		/// </summary>
		/// <param name="rf">The render fragment before removal.</param>
		private void RemoveFragmentFromRenderObject(RenderFragment rf)
		{
			// Unlinks the fragment and its whole subtree from their render objects, leaving the
			// page's own list untouched.
			RenderObject ro = rf.RenderObject;
			if (ro != null)
			{
				// Clears the main-fragment reference too, so the render object keeps no reference
				// to a removed page.
				if (ro.MainFragmentInt == rf)
					ro.MainFragmentInt = null;
				ro.Fragments.Remove(rf);
			}

			if (rf.HasChildren)
			foreach (RenderFragment child in rf.Children)
				RemoveFragmentFromRenderObject(child);
		}
		#endregion

		#region Overridden FastList implementation

		/// <summary>
		/// Updates pages on both sides from the removed page.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			C1Page p = (C1Page)value;
			// If another page remains on the same row, the pages to its right shift left by one;
			// otherwise the row vanished and all later rows shift up by one.
			if ((index > 0 && this[index - 1].Y == p.Y) ||
				(index < this.Count && this[index].Y == p.Y))
			{
				// decrease X
				for (int i = index; i < this.Count && this[i].Y == p.Y; i++)
					this[i].X--;
			}
			else
				// decrease Y
				for (int i = index; i < this.Count; i++)
					this[i].Y--;
			// Runs after the grid shift, before the base completion handler.
			if (p.HasFragments)
			{
				foreach (RenderFragment rf in p.Fragments)
					RemoveFragmentFromRenderObject(rf);
			}
			base.OnRemoveComplete(index, value);
		}
		#endregion

		#region Page finding

		/// <summary>
		/// Adds the page to the collection.
		/// </summary>
		/// <param name="page"><see cref="C1Page"/> to be added.</param>
		/// <returns>Index of added page.</returns>
		internal int Add(C1Page page)
		{
			return base.Add(page);
		}

		/// <summary>
		/// Adds the page to the collection at the specified position.
		/// </summary>
		/// <param name="index">Zero-based index of the position where the page is to be added.</param>
		/// <param name="page"><see cref="C1Page"/> to be inserted into the collection.</param>
		internal void Insert(int index, C1Page page)
		{
			base.Insert(index, page);
		}

		/// <summary>
		/// Finds the index of the page in the collection based on its position.
		/// </summary>
		/// <param name="pageX">The X coordinate of the page to be found.</param>
		/// <param name="pageY">The Y coordinate of the page to be found.</param>
		/// <param name="index">Returned index - if the page was found.</param>
		/// <returns>Whether the page was found in the collection.</returns>
		internal bool Find(int pageX, int pageY, out int index)
		{
			// Grid lookup by position depends on the list staying sorted by Y then X, as the page
			// comparison orders it.
			return this.FindObjectIndex(new Point(pageX, pageY), out index);
		}

		/// <summary>
		/// Returns a reference to the page by position.
		/// </summary>
		/// <param name="pageX">The X coordinate of the page to be found.</param>
		/// <param name="pageY">The Y coordinate of the page to be found.</param>
		/// <returns>Reference to <see cref="C1Page"/> if the page was found, otherwise null.</returns>
		public C1Page Find(int pageX, int pageY)
		{
			int index;
			if (this.FindObjectIndex(new Point(pageX, pageY), out index))
				return this[index];
			return null;
		}

		/// <summary>
		/// Returns a reference to the page by page number.
		/// </summary>
		/// <param name="pageNo">The page number of the page to be found.</param>
		/// <returns>Reference to <see cref="C1Page"/> if the page was found, otherwise null.</returns>
		public C1Page Find(int pageNo)
		{
			// Linear scan using PageNo, which may come from the doc handler rather than the stored
			// number.
			foreach (C1Page p in this.InnerList)
			{
				if (p.PageNo == pageNo)
					return p;
			}
			return null;
		}

		/// <summary>
		/// Removes from the collection the page at the specified index.
		/// </summary>
		/// <param name="index">Zero-based index of the page to be removed.</param>
		public void RemoveAt(int index)
		{
			base.RemoveAt(index);
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets a reference to the owner document.
		/// </summary>
		public TelviLor Document
		{
			get
			{
				return (TelviLor)this.Owner;
			}
		}

		/// <summary>
		/// Provides the indexer.
		/// </summary>
		public C1Page this[int index]
		{
			get
			{
				return (C1Page)this.InnerList[index];
			}
		}

		/// <summary>
		/// Gets the lowest page number used by the document.
		/// </summary>
		public int MinPageNo
		{
			get
			{
				// Returns 0 for an empty collection instead of int.MaxValue.
				if (this.InnerList.Count <= 0)
					return 0;
				int min = int.MaxValue;
				foreach (C1Page p in this.InnerList)
					min = Math.Min(min, p.PageNo);
				return min;
			}
		}

		/// <summary>
		/// Gets the highest page number used by the document.
		/// </summary>
		public int MaxPageNo
		{
			get
			{
				// Starts at 0, so it never returns a negative number even if every page number is
				// negative.
				int max = 0;
				foreach (C1Page p in this.InnerList)
					max = Math.Max(max, p.PageNo);
				return max;
			}
		}

		/// <summary>
		/// Gets the highest page X coordinate.
		/// </summary>
		public int MaxPageX
		{
			get
			{
				int max = 0;
				foreach (C1Page p in this.InnerList)
					max = Math.Max(max, p.X);
				return max;
			}
		}

		/// <summary>
		/// Gets the highest page Y coordinate.
		/// </summary>
		public int MaxPageY
		{
			get
			{
				int max = 0;
				foreach (C1Page p in this.InnerList)
					max = Math.Max(max, p.Y);
				return max;
			}
		}

		/// <summary>
		/// Gets the total number of pages added to the collection.
		/// </summary>
		public int Count
		{
			get
			{
				return this.InnerList.Count;
			}
		}
		#endregion
	}
}
