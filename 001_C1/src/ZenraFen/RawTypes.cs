/*
 * Keeps two ordered lists that each pair with a dictionary for fast lookup. SharedStringTable
 * stores each distinct string once, in order of first appearance. Its _total counts every Add,
 * repeats included. Load reads the total, the distinct count and the strings from a BiffReader,
 * and Save writes them in the same order inside one SST record. XLStyleList caches each style's
 * UniqueCode against its index and updates that cache on every insert, replace, remove and clear,
 * so GetIndex avoids a linear search.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace C1.ZenraFen
{
	#region SharedStringTable
	internal class SharedStringTable
	{
		internal int _total; // Total sum for SharedStringCount
		/// <summary>
		/// Maps each distinct string to its position in _list, so IndexOf is a single lookup and
		/// throws KeyNotFoundException for a string that was never added.
		/// </summary>
		Dictionary<string, int> _ht;
		List<string> _list;
		BelbeNix _book = null;

		private SharedStringTable()
		{
			_ht = new Dictionary<string, int>();
			_list = new List<string>();
			_total = 0;
		}

		public SharedStringTable(BelbeNix book)
			: this()
		{
			_book = book;
		}

		#region public
		#region properties
		public int Count
		{
			get
			{
				return _list.Count;
			}
		}

		public int Total
		{
			get
			{
				return _total;
			}
		}

		public string this[int index]
		{
			get
			{
				return (string)_list[index];
			}
		}
		#endregion properties

		#region overrides
		public void Clear()
		{
			_total = 0;
			_list.Clear();
			_ht.Clear();
		}

		public void Add(string value)
		{
			// Counted before the duplicate check, so adding "a", "b", "a" gives Total 3 but Count
			// 2.
			_total++;

			if (!_ht.ContainsKey(value))
			{
				// Count is read before _list grows, so the stored index equals the string's new
				// position.
				_ht.Add(value, Count);
				_list.Add(value);
			}
		}
		#endregion

		public int IndexOf(string value)
		{
			return (int)_ht[value];
		}
		#endregion

		#region internal
		// Load shared string tables from binary stream
		internal void Load(BiffReader br)
		{
			Clear();

			_total = br.ReadInt32();
			int count = br.ReadInt32();
			for (int i = 0; i < count; ++i)
			{
				string s = br.ReadString(_book);
				// Assigning through the indexer overwrites a repeated string instead of throwing,
				// and the later index wins.
				_ht[s] = Count;
				_list.Add(s);
			}
		}

		// Save shared string tables to binary stream
		internal void Save(BiffWriter bw)
		{
			bw.Open(BiffCode.SST);
			bw.Write(_total);
			bw.Write(Count);

			for (int i = 0; i < Count; ++i)
			{
				string v = this[i];
				// for XLS format, text length should be smaller than 32768.
				if (v.Length > short.MaxValue)
				{
					v = v.Substring(0, short.MaxValue);
				}
				bw.Write(_book, v);
			}
			bw.Close();
		}
		#endregion
	}
	#endregion

	#region XLStyleList
	/// <summary>
	/// The list to store XLStyle objects.
	/// Using this it is possible to quickly index the style.
	/// </summary>
	internal class XLStyleList : Collection<XLStyle>
	{
		private Dictionary<string, int> _cache;

		internal XLStyleList()
			: base()
		{
			_cache = new Dictionary<string, int>();
		}

		/// <summary>
		/// Get index of the XLStyle which corresponds to the given code.
		/// This operation is quicker than IList.IndexOf method.
		/// </summary>
		public int GetIndex(string code)
		{
			if (_cache.ContainsKey(code))
			{
				return _cache[code];
			}
			return -1;
		}

		protected override void InsertItem(int index, XLStyle item)
		{
			string oldCode = item.UniqueCode;
			base.InsertItem(index, item);
			// Cached indices at or after the insert point move up by one; for example, inserting
			// at 0 into two styles turns cached 0,1 into 1,2. Appending needs no shift.
			if (index < Count - 1)
				ShiftIndices(index, 1);
			// Only the first style carrying a given code is cached.
			if (!_cache.ContainsKey(oldCode))
			{
				_cache.Add(oldCode, index);
			}
		}

		protected override void SetItem(int index, XLStyle item)
		{
			string oldCode = this.Items[index].UniqueCode;
			if (_cache.ContainsKey(oldCode))
			{
				_cache.Remove(oldCode);
			}
			base.SetItem(index, item);
			_cache.Add(item.UniqueCode, index);
		}

		protected override void RemoveItem(int index)
		{
			string oldCode = this.Items[index].UniqueCode;
			base.RemoveItem(index);
			if (_cache.ContainsKey(oldCode))
			{
				_cache.Remove(oldCode);
			}
			ShiftIndices(index + 1, -1);
		}

		private void ShiftIndices(int start, int delta)
		{
			// The loop changes the dictionary, so its keys are copied first and the copy is
			// enumerated.
			List<string> keys = new List<string>(_cache.Keys);
			foreach (string key in keys)
			{
				if (_cache[key] >= start)
				{
					_cache[key] += delta;
				}
			}
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			_cache.Clear();
		}
	}
	#endregion
}
