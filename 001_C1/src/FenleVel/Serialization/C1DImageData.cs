/*
 * Wraps an Image so it can be stored as text. The nested TypeConverter saves the image, compresses
 * the bytes and encodes them as base64, and decoding reverses these steps into a new C1DImageData.
 * A null image, or one that cannot be saved, encodes to null.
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
	[TypeConverter(typeof(C1DImageData.TypeConverter))]
	public sealed class C1DImageData
	{
		private Image _image;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1DImageData(Image image)
		{
			_image = image;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public Image Image
		{
			get { return _image; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public class TypeConverter : TypeConverterBase
		{
			private static string Encode(Image image)
			{
				if (image == null) return null;
				// The image is saved in its own format first. If that yields null, it falls back
				// to PNG, and if both fail the image encodes as null.
				MemoryStream stream = GraphicsUtils.SaveImageToStream(image, image.RawFormat);
				if (stream == null)
				{
					stream = GraphicsUtils.SaveImageToStream(image, System.Drawing.Imaging.ImageFormat.Png);
				}
				if (stream == null)
				{
					return null;
				}
				return Convert.ToBase64String(Utils.Compress(stream, C1.Zip.CompressionLevelEnum.BestCompression).ToArray());
			}

			private static Image Decode(string str)
			{
				MemoryStream tempStream = new MemoryStream(Convert.FromBase64String(str));
				Stream stream;
				try
				{
					stream = Utils.Decompress(tempStream);
					// The compressed source is disposed only after decompression succeeds. In the
					// fallback case it becomes the image's stream, which GDI+ needs to stay open
					// for the image's lifetime.
					tempStream.Dispose();
				}
				catch (C1.Zip.ZLib.ZStreamException)
				{
					stream = tempStream;
				}
				return Image.FromStream(stream);
			}

			[EditorBrowsable(EditorBrowsableState.Never)]
			protected override object ObjFromString(ITypeDescriptorContext context, string str)
			{
				return new C1DImageData(Decode(str));
			}

			[EditorBrowsable(EditorBrowsableState.Never)]
			protected override string StringFromObj(ITypeDescriptorContext context, object o)
			{
				return Encode(((C1DImageData)o).Image);
			}
		}
	}
}
