using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using C1.Util;

namespace C1.TorveRex
{
	/// <summary>
	/// A font read from a TrueType file (such as an EUDC font file) rather than from an installed
	/// font: its tables come from the file's table directory.
	/// </summary>
	internal class RawFontSubSet : FontSubSet
	{
		Dictionary<string, byte[]> _tables = new Dictionary<string, byte[]>();

		RawFontSubSet(string fileName)
		{
			byte[] data;
			try
			{
				data = File.ReadAllBytes(fileName);
			}
			catch (IOException)
			{
				data = new byte[12];
			}
			int count = data.Length >= 12 ? (data[4] << 8) | data[5] : 0;
			for (int i = 0; i < count && 28 + 16 * i <= data.Length; i++)
			{
				int entry = 12 + 16 * i;
				string tag = Encoding.ASCII.GetString(data, entry, 4);
				int offset = ReadInt(data, entry + 8), length = ReadInt(data, entry + 12);
				if (offset >= 0 && length >= 0 && offset + length <= data.Length)
				{
					byte[] table = new byte[length];
					Array.Copy(data, offset, table, 0, length);
					_tables[tag] = table;
				}
			}
			_fontKey = new FontKey(Path.GetFileNameWithoutExtension(fileName), false, false);
			Init();
		}

		static int ReadInt(byte[] data, int pos)
		{
			return (data[pos] << 24) | (data[pos + 1] << 16) | (data[pos + 2] << 8) | data[pos + 3];
		}

		/// <summary>
		/// The font of the file; a font without tables (IsInvalid) when the file can't be read.
		/// </summary>
		internal static RawFontSubSet GetFontSubSet(string fileName)
		{
			return new RawFontSubSet(fileName);
		}

		public override Stream GetFontTableStream(string name)
		{
			byte[] table;
			return _tables != null && _tables.TryGetValue(name, out table) ? new MemoryStream(table, false) : null;
		}
	}
}
