/*
 * Keeps fonts in list order and maps each UniqueCode to a list index, so GetIndex finds a font
 * without a scan and returns -1 for an unknown code. The Collection overrides update the map on
 * insert, replace, remove and clear. For duplicate codes, the index of the first insert is kept.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace C1.ZenraFen
{
	internal class XLFontList : Collection<XLFont>
	{
        Dictionary<string, int> _cache;
        internal XLFontList()
        {
            _cache = new Dictionary<string, int>();
        }
        public int GetIndex(string code)
        {
            if (_cache.ContainsKey(code))
                return _cache[code];
            else
                return -1;
        }
        protected override void InsertItem(int index, XLFont item)
        {
            string code = item.UniqueCode;
            base.InsertItem(index, item);
            if (!_cache.ContainsKey(code))
                _cache.Add(code, index);
        }
        /// <summary>
        /// The old font's code is dropped first. Add throws if the new code already maps to another
        /// index.
        /// </summary>
        protected override void SetItem(int index, XLFont item)
        {
            string code = this.Items[index].UniqueCode;
            if (_cache.ContainsKey(code))
                _cache.Remove(code);
            base.SetItem(index, item);
            _cache.Add(item.UniqueCode, index);
        }
        protected override void RemoveItem(int index)
        {
            string code = this.Items[index].UniqueCode;
            base.RemoveItem(index);
            if (_cache.ContainsKey(code))
                _cache.Remove(code);
        }
        protected override void ClearItems()
        {
            base.ClearItems();
            _cache.Clear();
        }
	}
}
