/*
 * Packs string fields into one text separated by carriage returns and reads them back in order.
 * Writers call Add for each field and then GetData; readers build a store from that text and call
 * Next before reading each Value.
 */
using System.Linq;
using System.Text;

namespace C1.Win.Themes.Shared.Utils
{
	internal class ValuesStore
	{
		private StringBuilder _sb;
		private string _value;
		/// <summary>
		/// Index of the separator before the next field; starting at -1 puts the first field at
		/// index 0.
		/// </summary>
		private int _pos = -1;
		/// <summary>
		/// Records that a field was written, even when that field was null or empty.
		/// </summary>
		private bool _added;

		public ValuesStore()
		{
			_sb = new StringBuilder();
		}

		public ValuesStore(string data)
		{
			_sb = new StringBuilder(data);
		}

		public string GetData()
		{
			return _sb.ToString();
		}

		public void Add(string s)
		{
			// The separator goes before every field but the first, so a null or empty first field
			// is kept too.
			if (_sb.Length > 0 || _added)
			{
				_sb.Append("\r");
			}
			if (s != null)
			{
				_sb.Append(s);
			}
			_added = true;
		}

		public bool Next()
		{
			if (_pos >= _sb.Length)
			{
				_value = null;
				return false;
			}
			// Steps past the separator, then scans to the next separator or the end. For "a\r\rb",
			// successive calls yield "a", "", "b" and then false; an empty store yields one empty
			// field before false.
			_pos++;
			int left = _pos;
			while (_pos < _sb.Length && _sb[_pos] != '\r')
			{
				_pos++;
			}
			if (left == _pos)
			{
				_value = string.Empty;
				return true;
			}
			_value = _sb.ToString(left, _pos - left);
			return true;
		}

		public string Value
		{
			get
			{
				return _value;
			}
		}
	}
}
