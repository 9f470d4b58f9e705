using System.Text;
using System.Linq;

namespace C1.Win.Themes.Shared.Utils
{
	/// <summary>
	/// Compact store for text values. Stores text values into one string with delimiters.
	/// </summary>
	internal class ValuesStore
	{
		public ValuesStore()
		{
			_sb = new StringBuilder();
		}
		public ValuesStore(string data)
		{
			_sb = new StringBuilder(data);
		}

		/// <summary>
		/// Returns all of the text values in one delimited string.
		/// </summary>
		public string GetData()
		{
			return _sb.ToString();
		}

		private const char c_delim = '\r';
		private StringBuilder _sb;
		private bool _added;

		/// <summary>
		///  Adds new text value to the store.
		/// </summary>
		public void Add(string s)
		{
			// The delimiter goes before every value but the first, so N values use N-1 delimiters.
			// A null value is stored as empty.
			if (_sb.Length > 0 || _added)
				_sb.Append(c_delim);
			if (s != null)
				_sb.Append(s);
			_added = true;
		}

		private string _value = null;
		private int _pos = -1;

		/// <summary>
		/// Moves to the next text value in the store.
		/// </summary>
		/// <returns>true if there is a next text value in the store, false otherwise.</returns>
		public bool Next()
		{
			// _pos starts at -1 and is left on a delimiter after each read, so the increment below
			// steps past it. Once past the end, Value becomes null.
			if (_pos >= _sb.Length)
			{
				_value = null;
				return false;
			}

			// Skip pos
			_pos++;

			int start = _pos;

			// Find pos of next delimiter or last position
			while (_pos < _sb.Length && _sb[_pos] != c_delim)
				_pos++;

			// Empty value
			if (start == _pos)
			{
				_value = string.Empty;
			}
			else
			{
				_value = _sb.ToString(start, _pos - start);
			}
			return true;
		}

		/// <summary>
		/// Gets the current text value.
		/// </summary>
		public string Value
		{
			get
			{
				return _value;
			}
		}

	}
}
