/*
 * Turns a string dictionary into a list of key/value items that can be written as XML attributes,
 * and copies such a list back into a dictionary.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Imaging;
using C1.FenleVel.Design;
using C1.Zip;
using C1.FenleVel.Serialization;
using Microsoft.Win32;
using System.ComponentModel.Design;
using C1.FenleVel.Localization;

namespace C1.FenleVel.Serialization
{
	[C1ClassSerialization(true)]
	internal class StringDictionarySerilizer : List<StringDictionarySerilizerItem>
	{
		public StringDictionarySerilizer()
		{
		}

		public StringDictionarySerilizer(Dictionary<string, string> items)
		{
			foreach (KeyValuePair<string, string> item in items)
			{
				this.Add(new StringDictionarySerilizerItem(item.Key, item.Value));
			}
		}

		/// <summary>
		/// Empties the target dictionary first, so it ends up with exactly the listed pairs. A
		/// duplicate or null key makes Dictionary.Add throw partway through the copy.
		/// </summary>
		public void CopyTo(Dictionary<string, string> dict)
		{
			dict.Clear();
			foreach (StringDictionarySerilizerItem item in this)
			{
				dict.Add(item.Key, item.Value);
			}
		}
	}

	[C1ClassSerialization(true)]
	internal class StringDictionarySerilizerItem
	{
		[XmlAttribute("Key")]
		private string _key;

		[XmlAttribute("Value")]
		private string _value;

		public StringDictionarySerilizerItem()
		{
		}

		public StringDictionarySerilizerItem(string key, string value)
		{
			_key = key;
			_value = value;
		}

		public string Key
		{
			get { return _key; }
			set { _key = value; }
		}

		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}
	}
}
