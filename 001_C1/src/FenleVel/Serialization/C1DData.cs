/*
 * Wraps a byte array so it can be stored as text. The nested TypeConverter encodes the bytes as
 * base64 of a best-compression copy, and decodes such text back into a new C1DData. A null array
 * encodes to null.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.IO;
using C1.FenleVel.Localization;

namespace C1.FenleVel.Serialization
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	[TypeConverter(typeof(C1DData.TypeConverter))]
	public sealed class C1DData
	{
		private byte[] _data;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1DData(byte[] data)
		{
			_data = data;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public byte[] Data
		{
			get { return _data; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public class TypeConverter : TypeConverterBase
		{
			private static string Encode(byte[] data)
			{
				if (data == null) return null;
				MemoryStream stream = new MemoryStream();
				stream.Write(data, 0, data.Length);
				return Convert.ToBase64String(Utils.Compress(stream, C1.Zip.CompressionLevelEnum.BestCompression).ToArray());
			}

			private static byte[] Decode(string str)
			{
				using (MemoryStream tempStream = new MemoryStream(Convert.FromBase64String(str)))
				{
					MemoryStream stream;
					// If decompression fails with ZStreamException, the decoded bytes are used as
					// they are, so base64 of uncompressed data also loads. Other exceptions,
					// including those from invalid base64, propagate.
					try
					{
						stream = Utils.Decompress(tempStream);
					}
					catch (C1.Zip.ZLib.ZStreamException)
					{
						stream = tempStream;
					}
					return stream.ToArray();
				}
			}

			[EditorBrowsable(EditorBrowsableState.Never)]
			protected override object ObjFromString(ITypeDescriptorContext context, string str)
			{
				return new C1DData(Decode(str));
			}

			[EditorBrowsable(EditorBrowsableState.Never)]
			protected override string StringFromObj(ITypeDescriptorContext context, object o)
			{
				return Encode(((C1DData)o).Data);
			}
		}
	}
}
