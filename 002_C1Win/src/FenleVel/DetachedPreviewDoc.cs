using System;
using System.Collections;

namespace C1.Win.FenleVel
{
	// class responsible for capturing the actual document from the display
	// whilst the actual preview pane object is used for other purposes

	/// <summary>
	/// Represents pages contained inside preview pane.
	/// </summary>
	internal class DetachedPreviewDoc : IList
	{
		private FenleVelPane _pane;

		public DetachedPreviewDoc(FenleVelPane pane)
		{
			_pane = pane;
		}

		/// <summary>
		/// After detaching, every member that reads _pane throws, because _pane is null.
		/// </summary>
		public void DetachFromPane()
		{
			_pane = null;
		}

		#region IList
		//-----------------------------------------------------------
		// IList/ICollection implementation
		public int Add(object item)
		{
			throw new Exception("Detached document cannot be manipulated directly.");
		}

		public void Clear()
		{
			throw new Exception("Detached document cannot be manipulated directly.");
		}

		public bool Contains(object item)
		{
			return (IndexOf(item) >= 0);
		}

		public void CopyTo(Array array, int index)
		{
			// The array must have room for every page starting at index.
			foreach (PreviewPageBase o in _pane.Pages)
			{
				array.SetValue(o.GetImage(true), index++);
			}
		}

		public int Count
		{
			get { return _pane.Pages.Count; }
		}

		public bool IsReadOnly
		{
			get { return true; }
		}

		public void Remove(object item)
		{
			throw new Exception("Detached document cannot be manipulated directly.");
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public object SyncRoot
		{
			get { return this; }
		}
		//-----------------------------------------------------------------------
		// simple page enumerator to access underlying pages collections members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new PageEnumerator(_pane);
		}

		public class PageEnumerator : System.Collections.IEnumerator
		{
			public PageEnumerator(FenleVelPane pane)
			{
				_pane = pane;
			}

			// IDispose
			public void Dispose()
			{
				_pane = null;
			}
			// IEnumerator
			public object Current
			{
				get
				{
					// render the preview page even though there are no input controls
					return _pane.Pages[_curr].GetImage(true);
				}
			}

			public bool MoveNext()
			{
				// The page count is read on every step, so pages added during enumeration are
				// included.
				return ++_curr < _pane.Pages.Count;
			}

			public void Reset()
			{
				_curr = - 1;
			}

			private FenleVelPane _pane;
			private int _curr = -1;
		}

		/// <summary>
		/// GetImage is called on each page until a match is found, and images are compared by
		/// reference.
		/// </summary>
		public int IndexOf(object item)
		{
			for (int i = 0; i < Count; ++i)
			{
				if (this[i] == item)
					return i;
			}
			return -1;
		}

		public void Insert(int index, object item)
		{
			throw new Exception("Detached document cannot be manipulated directly.");
		}

		public void RemoveAt(int index)
		{
			throw new Exception("Detached document cannot be manipulated directly.");
		}

		public object this[int index]
		{
			get
			{
				// Each call renders the page with input controls drawn.
				return _pane.Pages[index].GetImage(true);
			}
			set
			{
				throw new Exception("Detached document cannot be manipulated directly.");
			}
		}

		public bool IsFixedSize
		{
			get { return true; }
		}
		//--------------------------------------------------------------
		// end of 'IList/ICollection implementation'
		#endregion
	}
}
