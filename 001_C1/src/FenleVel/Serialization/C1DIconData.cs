/*
 * Wraps an Icon so it can be stored as text. The nested TypeConverter saves the icon, compresses
 * the bytes and encodes them as base64, and decoding reverses these steps into a new C1DIconData.
 * A null icon encodes to null.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.IO;
using C1.FenleVel.Localization;

namespace C1.FenleVel.Serialization
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	[TypeConverter(typeof(C1DIconData.TypeConverter))]
	public sealed class C1DIconData
	{
		private Icon _icon;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1DIconData(Icon icon)
		{
			_icon = icon;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public Icon Icon
		{
			get { return _icon; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public class TypeConverter : TypeConverterBase
		{
			private static string Encode(Icon icon)
			{
				if (icon == null) return null;
				using (MemoryStream stream = new MemoryStream())
				{
					icon.Save(stream);
					return Convert.ToBase64String(Utils.Compress(stream, C1.Zip.CompressionLevelEnum.BestCompression).ToArray());
				}
			}

			private static Icon Decode(string str)
			{
				MemoryStream tempStream = new MemoryStream(Convert.FromBase64String(str));
				Stream stream;
				try
				{
					stream = Utils.Decompress(tempStream);
				}
				catch (C1.Zip.ZLib.ZStreamException)
				{
					stream = tempStream;
				}
				return new Icon(stream);
			}

			[EditorBrowsable(EditorBrowsableState.Never)]
			protected override object ObjFromString(ITypeDescriptorContext context, string str)
			{
				return new C1DIconData(Decode(str));
			}

			[EditorBrowsable(EditorBrowsableState.Never)]
			protected override string StringFromObj(ITypeDescriptorContext context, object o)
			{
				return Encode(((C1DIconData)o).Icon);
			}
		}
	}
}
