/*
 * Provides static GDI and GDI+ helpers for screen DPI, metafile and image serialization, color
 * strings, rounded-corner paths, image alignment and drawing, window capture and pixel-level image
 * comparison. The static constructor reads the screen DPI into six static fields and caches
 * reflection handles to non-public framework members. The DPI fields are refreshed on every
 * display-settings change and by RecalcScreenDpi. Image measuring (GetImageSize, GetMetafileInfo)
 * feeds AlignImage, whose result DrawImage uses to place, tile and clip an image. GdiDc wraps a
 * raw device context for pen, brush and text drawing that must be paired with restoring the
 * previous GDI selections. The comparison helpers render images onto bitmaps and compare their
 * locked pixel bytes.
 */
using System;
using System.Collections;
using Microsoft.Win32;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Globalization;
using System.Windows.Forms;
using System.Runtime.Versioning;
using System.ComponentModel;

using C1.FenleVel.Design;
using C1.FenleVel.Scripting;
using C1.Util;
using C1.Util.Licensing;
using C1.Util.Win;
using C1.Win.BarCode;
using Win32 = C1.Util.Win.Win32;

namespace C1.FenleVel
{
	/// <summary>
	/// Utility functions for some graphics operations.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static partial class GraphicsUtils
	{
		// these fields shouldn't be used directly because code bases on them may disconnect on resolution change.
		// To get the latest dpi values, call GetScreenDpi method and keep returned values on local variables.
		static private float _realDpiX;
		static private float _realDpiY;
		static private float _screenDpiX;
		static private float _screenDpiY;
		static private float _realScreenDpiX;
		static private float _realScreenDpiY;
		/// <summary>
		/// Reflection handles resolved once in the static constructor; each is null if the member
		/// was not found, and the methods that use them invoke them without re-resolving.
		/// </summary>
		static private MethodInfo s_GetStyleMethodInfo;
		static private MethodInfo s_SetStyleMethodInfo;
		static private MethodInfo s_FindEncoderMethodInfo;
		static private FieldInfo s_InterpolationColorsWasSetInfo;
		/// <summary>
		/// Static lock object, so only one ConvertToEmf call in the process records a metafile at a
		/// time.
		/// </summary>
		static private readonly object s_ConvertToEmfLock = new object();

		/// <summary>
		/// Fills the DPI fields first, so the DPI properties have values before any other member of
		/// the class runs.
		/// </summary>
		static GraphicsUtils()
		{
			GetScreenDpi(out _screenDpiX, out _screenDpiY, out _realDpiX, out _realDpiY, out _realScreenDpiX, out _realScreenDpiY);
			s_GetStyleMethodInfo = typeof(Control).GetMethod("GetStyle", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new Type[] { typeof(ControlStyles) }, null);
			s_SetStyleMethodInfo = typeof(Control).GetMethod("SetStyle", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new Type[] { typeof(ControlStyles), typeof(bool) }, null);
			s_FindEncoderMethodInfo = typeof(ImageFormat).GetMethod("FindEncoder", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new Type[0], null);
			// The private flag is looked up under two field names; the second name is tried only
			// when the first is not found.
			s_InterpolationColorsWasSetInfo = typeof(LinearGradientBrush).GetField("interpolationColorsWasSet", BindingFlags.Instance | BindingFlags.NonPublic)
				?? typeof(LinearGradientBrush).GetField("_interpolationColorsWasSet", BindingFlags.Instance | BindingFlags.NonPublic);
			// Keeps the cached DPI values in step with display changes; the static class has no
			// matching unsubscribe.
			SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
		}

		static void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
		{
			GetScreenDpi(out _screenDpiX, out _screenDpiY, out _realDpiX, out _realDpiY, out _realScreenDpiX, out _realScreenDpiY);
		}

		/// <summary>
		/// Returns the rotation angle in radians from 0 up to 2π. Acos of m22 over the length of
		/// (m21, m22) gives 0 to π, and a negative m12 mirrors it to the lower half. Example: a
		/// 270° rotation has m12 = -1, m21 = 1, m22 = 0, so acos(0) = π/2 becomes 2π − π/2 = 3π/2.
		/// dx and dy do not affect the result.
		/// </summary>
		internal static double GetAngleFromTransformMatrix(double m12, double m21, double m22, double dx, double dy)
		{
			double angle = Math.Acos(m22 / Math.Sqrt(m21 * m21 + m22 * m22));

			if (m12 < 0)
			{
				angle = 2 * Math.PI - angle;
			}
			return angle;
		}

		internal static Color ConvertColor(Color source)
		{
			return source;
		}

		/// <summary>
		/// Reads the cached private flag of the brush. RecreateLinearGradientBrush uses it to copy
		/// InterpolationColors only when the source brush had them set.
		/// </summary>
		internal static bool IsLinearGradientBrushHasInterpolationColors(LinearGradientBrush brush)
		{
			return (bool)s_InterpolationColorsWasSetInfo.GetValue(brush);
		}

		/// <summary>
		/// Writes the specified metafile data to a single memory locates with the metafile's header. This method support WMF and EMF/EMF+ file format, files with unknown format will be ignored.
		/// </summary>
		public static byte[] WriteMetafileToMemory(Metafile metafile)
		{
			// Works on a clone because GetHenhmetafile leaves the Metafile it is called on
			// unusable, and the caller's metafile must stay usable.
			using (Metafile clone = (Metafile)metafile.Clone())
			{
				MetafileHeader header = clone.GetMetafileHeader();

				// WMF output is the raw metafile bits preceded by a placeable header that this
				// branch builds. EMF output is the raw enhanced-metafile bits with no extra
				// header. Any other format gives null.
				if (header.IsWmf())
				{
					int width = clone.Width;
					int height = clone.Height;
					float dpi = clone.VerticalResolution;

					IntPtr hEmf = clone.GetHenhmetafile();
					// The first call passes size 0 and no buffer only to learn the number of
					// bytes. A result of 0 makes the method return null.
					uint size = Win32.GetMetaFileBitsEx(hEmf, 0, IntPtr.Zero);

					if (size > 0)
					{
						Win32.WMF_SPECIAL_HEADER wmfHeader;
						// The fixed key is written first and also takes part in the checksum
						// below.
						wmfHeader.Key = 0x9AC6CDD7;
						wmfHeader.Handle = 0;
						wmfHeader.Left = 0;
						wmfHeader.Top = 0;
						// The bounds come from the pixel width and height truncated to short, and
						// Inch is the vertical resolution truncated to ushort (96.0 gives 96).
						wmfHeader.Right = (short)width;
						wmfHeader.Bottom = (short)height;
						wmfHeader.Inch = (ushort)dpi;
						wmfHeader.Reserved = 0;

						// calculate checksum
						wmfHeader.Checksum = 0;
						// The checksum XORs every 16-bit word of the header that precedes it: both
						// halves of Key and of Reserved, and each 16-bit field in between.
						wmfHeader.Checksum ^= (UInt16)(wmfHeader.Key & 0xFFFF);
						wmfHeader.Checksum ^= (UInt16)((wmfHeader.Key & 0xFFFF0000) >> 16);
						wmfHeader.Checksum ^= (UInt16)wmfHeader.Handle;
						wmfHeader.Checksum ^= (UInt16)wmfHeader.Left;
						wmfHeader.Checksum ^= (UInt16)wmfHeader.Top;
						wmfHeader.Checksum ^= (UInt16)wmfHeader.Right;
						wmfHeader.Checksum ^= (UInt16)wmfHeader.Bottom;
						wmfHeader.Checksum ^= (UInt16)wmfHeader.Inch;
						wmfHeader.Checksum ^= (UInt16)(wmfHeader.Reserved & 0xFFFF);
						wmfHeader.Checksum ^= (UInt16)((wmfHeader.Reserved & 0xFFFF0000) >> 16);

						// The second call fills a buffer of exactly the reported size. The handle
						// is deleted only after the bits have been copied out.
						byte[] buffer = new byte[size];
						Win32.GetMetaFileBitsEx(hEmf, size, buffer);
						Win32.DeleteMetaFile(hEmf);
						using (MemoryStream stream = new MemoryStream())
						using (BinaryWriter writer = new BinaryWriter(stream))
						{
							// Fields are written in declaration order and little-endian by
							// BinaryWriter, so the header comes before the metafile bits, in the
							// layout that ReadMetafileFromMemory hands back to the Metafile
							// constructor.
							writer.Write(wmfHeader.Key);
							writer.Write(wmfHeader.Handle);
							writer.Write(wmfHeader.Left);
							writer.Write(wmfHeader.Top);
							writer.Write(wmfHeader.Right);
							writer.Write(wmfHeader.Bottom);
							writer.Write(wmfHeader.Inch);
							writer.Write(wmfHeader.Reserved);
							writer.Write(wmfHeader.Checksum);
							writer.Write(buffer, 0, buffer.Length);
							return stream.ToArray();
						}
					}
					else
					{
						return null;
					}
				}
				else if (header.IsEmfOrEmfPlus())
				{
					// Same two-call pattern as the WMF branch: query the size, then copy the bits,
					// then delete the enhanced-metafile handle.
					IntPtr hEmf = clone.GetHenhmetafile();
					uint size = Win32.GetEnhMetaFileBits(hEmf, 0, IntPtr.Zero);
					if (size > 0)
					{
						byte[] buffer = new byte[size];
						Win32.GetEnhMetaFileBits(hEmf, size, buffer);
						Win32.DeleteEnhMetaFile(hEmf);
						return buffer;
					}
					else
					{
						return null;
					}
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Writes the specified metafile data to a stream.
		/// </summary>
		public static bool WriteMetafileToStream(Metafile metafile, Stream stream)
		{
			byte[] data = WriteMetafileToMemory(metafile);
			if (data == null)
			{
				return false;
			}
			else
			{
				stream.Write(data, 0, data.Length);
				return true;
			}
		}

		/// <summary>
		/// Writes the specified metafile data to a file.
		/// </summary>
		public static bool WriteMetafileToFile(Metafile metafile, string fileName)
		{
			// FileMode.Create truncates or creates the file before writing. If the metafile format
			// is not WMF or EMF, false is returned and the file is left empty.
			using (FileStream stream = new FileStream(fileName, FileMode.Create))
			{
				return WriteMetafileToStream(metafile, stream);
			}
		}

		/// <summary>
		/// Saves an image to a memory immediately. Try to keep metafile in the memory if the specified image
		/// is a metafile object.
		/// </summary>
		/// <returns>Returns the memory stream contains the serialized image data. Null is returned if
		/// the image cannot be serialized.</returns>
		public static MemoryStream SaveImageToStream(Image image, ImageFormat imageFormat)
		{
			return SaveImageToStream(image, imageFormat, true);
		}

		/// <summary>
		/// Saves an image to a memory immediately.
		/// </summary>
		/// <returns>Returns the memory stream contains the serialized image data. Null is returned if
		/// the image cannot be serialized.</returns>
		public static MemoryStream SaveImageToStream(Image image, ImageFormat imageFormat, bool keepAsMetafile)
		{
			MemoryStream stream = new MemoryStream();
			try
			{
				// The metafile path is tried only when requested and the image is a Metafile. If
				// it writes nothing, ok turns false and the code falls through to encoding the
				// image.
				bool ok = keepAsMetafile && image is Metafile;

				if (ok)
				{
					ok = WriteMetafileToStream((Metafile)image, stream);
				}

				if (!ok)
				{
					// A format with no registered encoder is saved as PNG instead of throwing.
					// s_FindEncoderMethodInfo is invoked here without a null check, unlike in
					// FindImageCodecInfo.
					if (s_FindEncoderMethodInfo.Invoke(imageFormat, null) == null)
					{
						image.Save(stream, ImageFormat.Png);
					}
					else
					{
						try
						{
							image.Save(stream, imageFormat);
						}
						catch
						{
							// A failed save in a non-PNG format is retried as PNG into the same
							// stream. A failure while saving as PNG gives null.
							if (imageFormat.Guid != ImageFormat.Png.Guid)
							{
								image.Save(stream, ImageFormat.Png);
							}
							else
							{
								return null;
							}
						}
					}
				}

				// An empty stream is closed and reported as null. A non-empty stream is returned
				// still open and not rewound, and the caller owns it.
				if (stream.Length > 0)
				{
					return stream;
				}
				else
				{
					stream.Close();
					return null;
				}
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Saves an image to a memory array immediately.
		/// </summary>
		/// <returns>Returns the image data. Null is returned if the image cannot be serialized.</returns>
		public static byte[] SaveImageToMemory(Image image, ImageFormat imageFormat, bool keepAsMetafile)
		{
			MemoryStream stream = null;
			try
			{
				// ToArray copies the whole buffer regardless of the stream position, so the
				// unrewound stream from SaveImageToStream is fine here. The stream is disposed in
				// every case.
				stream = GraphicsUtils.SaveImageToStream(image, imageFormat, keepAsMetafile);
				return (stream == null) ? null : stream.ToArray();
			}
			finally
			{
				if (stream != null)
				{
					stream.Dispose();
				}
			}
		}

		/// <summary>
		/// Loads an image from memory.
		/// </summary>
		public static Image LoadImageFromMemory(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				return null;
			}
			else
			{
				// The stream is not disposed on success because an Image created by
				// Image.FromStream needs its stream for as long as the image lives. It is disposed
				// only when decoding fails.
				MemoryStream stream = new MemoryStream();
				stream.Write(data, 0, data.Length);
				stream.Seek(0, SeekOrigin.Begin);
				try
				{
					return Image.FromStream(stream);
				}
				catch
				{
					stream.Dispose();
					return null;
				}
			}
		}

		/// <summary>
		/// Reads a metafile from the data written by <see cref="WriteMetafileToMemory"/>.
		/// Returns null if the data is empty or holds no metafile.
		/// </summary>
		public static Metafile ReadMetafileFromMemory(byte[] data)
		{
			if (data == null || data.Length == 0)
				return null;
			// the stream stays open for as long as the metafile lives
			MemoryStream stream = new MemoryStream(data);
			try
			{
				// Accepts both outputs of WriteMetafileToMemory, raw EMF bits and WMF bits with a
				// placeable header. Any decoding failure disposes the stream and gives null.
				return new Metafile(stream);
			}
			catch
			{
				stream.Dispose();
				return null;
			}
		}

		/// <summary>
		/// Finds Image Codec Info for specified format. Needed to get encoder/decoder parameters for EncoderValue format properties.
		/// </summary>
		public static ImageCodecInfo FindImageCodecInfo(ImageFormat imageFormat)
		{
			try
			{
				// Returns null both when the reflection lookup failed at startup and when the call
				// throws, for example on a null format.
				if (s_FindEncoderMethodInfo == null)
				{
					return null;
				}
				else
				{
					return s_FindEncoderMethodInfo.Invoke(imageFormat, null) as ImageCodecInfo;
				}
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Gets the LogPixelsX & LogPixelsY values returned by GetDeviceCaps call.
		/// </summary>
		public static void GetScreenDpi(out float logicalDpiX, out float logicalDpiY, out float physicalDpiX, out float physicalDpiY, out float realLogicalDpiX, out float realLogicalDpiY)
		{
			try
			{
				// A Graphics for the null window handle describes the desktop. Its DpiX and DpiY
				// become the logical DPI.
				using (var referenceGraphics = Graphics.FromHwnd(IntPtr.Zero))
				{
					logicalDpiX = referenceGraphics.DpiX;
					logicalDpiY = referenceGraphics.DpiY;

					var hdc = referenceGraphics.GetHdc();
					// HORZRES and VERTRES give the pixel size of the screen as GDI reports it,
					// which can differ from DESKTOPHORZRES and DESKTOPVERTRES when the desktop is
					// scaled. The ratio between them is used below.
					var horzRes = Win32.GetDeviceCaps(hdc, (int)Win32.DeviceCap.HORZRES);
					var vertRes = Win32.GetDeviceCaps(hdc, (int)Win32.DeviceCap.VERTRES);
					var desktopHorzRes = Win32.GetDeviceCaps(hdc, (int)Win32.DeviceCap.DESKTOPHORZRES);
					var desktopVertRes = Win32.GetDeviceCaps(hdc, (int)Win32.DeviceCap.DESKTOPVERTRES);
					// The physical DPI is the pixel count divided by the screen size in
					// millimetres, times 25.4. Example: 1920 px over 510 mm gives about 95.6.
					physicalDpiX = (float)(horzRes * 25.4 / Win32.GetDeviceCaps(hdc, (int)Win32.DeviceCap.HORZSIZE));
					physicalDpiY = (float)(vertRes * 25.4 / Win32.GetDeviceCaps(hdc, (int)Win32.DeviceCap.VERTSIZE));
					// Scales the logical DPI by the ratio of desktop pixels to reported pixels and
					// rounds the result. Example: logical 96, desktop 2880, reported 1920 gives
					// 144.
					realLogicalDpiX = (float)Math.Round(logicalDpiX * desktopHorzRes / horzRes);
					realLogicalDpiY = (float)Math.Round(logicalDpiY * desktopVertRes / vertRes);

					referenceGraphics.ReleaseHdc(hdc);
				}
			}
			catch
			{
				// If any step fails, all six outputs fall back to the default resolution of a new
				// 1×1 bitmap.
				using (var bmp = new Bitmap(1, 1))
				{
					logicalDpiX = bmp.HorizontalResolution;
					logicalDpiY = bmp.VerticalResolution;
				}
				physicalDpiX = logicalDpiX;
				physicalDpiY = logicalDpiY;
				realLogicalDpiX = logicalDpiX;
				realLogicalDpiY = logicalDpiY;
			}
		}

		/// <summary>
		/// Refreshes the same six cached values as the display-change handler, for callers that
		/// know the DPI changed.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void RecalcScreenDpi()
		{
			GetScreenDpi(out _screenDpiX, out _screenDpiY, out _realDpiX, out _realDpiY, out _realScreenDpiX, out _realScreenDpiY);
		}

		/// <summary>
		/// Measures against a throwaway 1×1 bitmap Graphics. The returned HFONT is not deleted
		/// here, so the caller owns it and must release it with DeleteObject.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static IntPtr CreateFontHandle(Font font)
		{
			using (var bmp = new Bitmap(1, 1))
			using (var g = Graphics.FromImage(bmp))
				return CreateFontHandle(font, g);
		}

		/// <summary>
		/// The LOGFONT is filled for the given Graphics, so its height follows that Graphics' DPI.
		/// The returned GDI handle belongs to the caller.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static IntPtr CreateFontHandle(
			Font font, Graphics graphics)
		{
			Win32.LOGFONT logFont = new Win32.LOGFONT();
			font.ToLogFont(logFont, graphics);
			return Win32.CreateFontIndirect(logFont);
		}

		/// <summary>
		/// Returns the physical, size-based value computed by GetScreenDpi, not the logical value
		/// that ScreenDpiX returns.
		/// </summary>
		public static float RealDpiX
		{
			get { return _realDpiX; }
		}

		public static float RealDpiY
		{
			get { return _realDpiY; }
		}

		/// <summary>
		/// Returns the logical DPI of the desktop Graphics. Most size conversions in this class use
		/// this value.
		/// </summary>
		public static float ScreenDpiX
		{
			get { return _screenDpiX; }
		}

		public static float ScreenDpiY
		{
			get { return _screenDpiY; }
		}

		/// <summary>
		/// Gets a value giving a horizontal resolution, in dots per inch (dpi) of the display device associated 
		/// with the current container.
		/// 
		/// This method is provided for backward compatibilty only.
		/// </summary>
		public static float RealScreenDpiX
		{
			// Returns the logical DPI rescaled by the desktop-to-reported pixel ratio in
			// GetScreenDpi.
			get { return _realScreenDpiX; }
		}

		/// <summary>
		/// Gets a value giving a vertical resolution, in dots per inch (dpi) of the display device associated 
		/// with the current container.
		/// 
		/// This method is provided for backward compatibilty only.
		/// </summary>
		public static float RealScreenDpiY
		{
			get { return _realScreenDpiY; }
		}

		/// <summary>
		/// Places an image of the given length in a space of the given size along one axis. Tiling
		/// always starts at 0 and counts whole tiles, plus one for any partial tile. Example: space
		/// 100, length 30 gives 3 tiles, plus 1 because the remainder is not zero, so 4. Space 90
		/// gives exactly 3. Without tiling there is one copy offset by alignment, and Center on
		/// space 100 and length 30 gives 35. An image longer than the space gets a negative offset.
		/// </summary>
		static void AlignDir(float length, float space, ImageAlignBaseEnum align, bool tile, out float offset, out int repeat)
		{
			if (tile)
			{
				offset = 0;
				repeat = (int)(space / length);
				repeat += (Math.IEEERemainder(space, length) == 0) ? 0 : 1;
			}
			else
			{
				repeat = 1;
				switch (align)
				{
					case ImageAlignBaseEnum.Center:
						offset = (space - length) / 2;
						break;

					case ImageAlignBaseEnum.Max:
						offset = space - length;
						break;

					default: //case ImageAlignBaseEnum.Min:
						offset = 0;
						break;
				}
			}
		}

		/// <summary>
		/// Non-EMF+ input is returned as the same object and not disposed. EMF+ input is converted
		/// and then always disposed, even when the conversion throws, so callers must use only the
		/// returned metafile afterwards.
		/// </summary>
		internal static Metafile ConvertToEmfDisposeOld(Metafile metafile, Graphics referenceGraphics)
		{
			MetafileType sourceType = metafile.GetMetafileHeader().Type;

			if (sourceType != MetafileType.EmfPlusDual && sourceType != MetafileType.EmfPlusOnly)
			{
				return metafile;
			}

			try
			{
				return ConvertToEmf(metafile, referenceGraphics);
			}
			finally
			{
				metafile.Dispose();
			}
		}

		/// <summary>
		/// Accepts "#RRGGBB", "#AARRGGBB" or a name of a public static Color property, with the
		/// name case-insensitive. Example: "#80FF0000" gives A=128, R=255, G=0, B=0. Null, empty,
		/// other lengths after '#' and bad hex digits give false with value set to Color.Empty.
		/// </summary>
		internal static bool TryParseRdlColor(string s, out Color value)
		{
			value = Color.Empty;
			if (string.IsNullOrEmpty(s))
			{
				return false;
			}

			if (s[0] == '#')
			{
				if (s.Length == 7)
				{
					byte r, g, b;
					if (byte.TryParse(s.Substring(1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out r) &&
						byte.TryParse(s.Substring(3, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out g) &&
						byte.TryParse(s.Substring(5, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out b))
					{
						value = Color.FromArgb(r, g, b);
						return true;
					}
				}
				else
				{
					byte a, r, g, b;
					if (s.Length == 9 &&
						byte.TryParse(s.Substring(1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out a) &&
						byte.TryParse(s.Substring(3, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out r) &&
						byte.TryParse(s.Substring(5, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out g) &&
						byte.TryParse(s.Substring(7, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out b))
					{
						value = Color.FromArgb(a, r, g, b);
						return true;
					}
				}
			}
			else
			{
				// "LightGrey" is mapped by hand because Color has only a LightGray property, so
				// the reflection lookup below would not find it.
				if (string.Compare(s, "LightGrey", true) == 0)
				{
					value = Color.LightGray;
					return true;
				}

				// Any public static Color property whose name matches is accepted, for example
				// "red" or "TRANSPARENT".
				PropertyInfo colorProperty = typeof(Color).GetProperty(s, BindingFlags.IgnoreCase | BindingFlags.Static | BindingFlags.Public);
				if (colorProperty != null)
				{
					value = (Color)colorProperty.GetValue(null, null);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Writes the form that TryParseRdlColor reads back. Custom named colors keep their name,
		/// while known colors such as Color.Red are written as hex, "#FF0000".
		/// </summary>
		internal static string ColorToRdlString(Color value)
		{
			if (value.IsNamedColor && !value.IsKnownColor && !value.IsSystemColor)
			{
				return value.Name;
			}

			if (value.A == 255)
			{
				return string.Format("#{0:X2}{1:X2}{2:X2}", value.R, value.G, value.B);
			}
			// When alpha is not 255, it is written first, matching the "#AARRGGBB" layout the
			// parser expects.
			return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", value.A, value.R, value.G, value.B);
		}

		/// <summary>
		/// Computes eight points around the rectangle, going clockwise from the left edge's top
		/// point (P1) to the left edge's bottom point (P8), plus the bounding rectangle of each
		/// corner's ellipse. Edges are inset by half of each border width. A corner that is not
		/// rounded has its two points coincide at the inset corner, which gives an ellipse of zero
		/// size.
		/// </summary>
		internal static void GetRoundRectanglePoints(Rectangle r, int lbw, int tbw, int rbw, int bbw, int radiusX, int radiusY, bool rtl, bool rtr, bool rbr, bool rbl, out RoundRectangle rr)
		{
			rr = new RoundRectangle();
			// Left and top insets round half the width down, while right and bottom round it up
			// (w/2 + w%2). Example: a 3-pixel border is inset 1 on the left but 2 on the right,
			// which accounts for all 3 pixels.
			rr.P1.X = rr.P8.X = r.Left + lbw / 2;
			rr.P2.Y = rr.P3.Y = r.Top + tbw / 2;
			rr.P4.X = rr.P5.X = r.Right - (rbw / 2 + rbw % 2);
			rr.P6.Y = rr.P7.Y = r.Bottom - (bbw / 2 + bbw % 2);

			if (rtl)
			{
				// The radius is measured from the outer rectangle, not from the inset edge.
				// Example: with lbw = 4 and radiusX = 10, P1.X is 2 and P2.X is 10.
				rr.P1.Y = r.Top + radiusY;
				rr.P2.X = r.Left + radiusX;
			}
			else
			{
				rr.P1.Y = rr.P2.Y;
				rr.P2.X = rr.P1.X;
			}

			if (rtr)
			{
				rr.P3.X = r.Right - radiusX;
				rr.P4.Y = r.Top + radiusY;
			}
			else
			{
				rr.P3.X = rr.P4.X;
				rr.P4.Y = rr.P3.Y;
			}

			if (rbr)
			{
				rr.P5.Y = r.Bottom - radiusY;
				rr.P6.X = r.Right - radiusX;
			}
			else
			{
				rr.P5.Y = rr.P6.Y;
				rr.P6.X = rr.P5.X;
			}

			if (rbl)
			{
				rr.P7.X = r.Left + radiusX;
				rr.P8.Y = r.Bottom - radiusY;
			}
			else
			{
				rr.P7.X = rr.P8.X;
				rr.P8.Y = rr.P7.Y;
			}

			// Each ellipse is twice the corner's offsets in size. Example: rectangle (0,0,100,50),
			// no borders, radius 10×10 gives P1 = (0,10), P2 = (10,0) and TLE = (0,0,20,20).
			rr.TLE = new Rectangle(rr.P1.X, rr.P2.Y, (rr.P2.X - rr.P1.X) * 2, (rr.P1.Y - rr.P2.Y) * 2);
			rr.TRE = new Rectangle(rr.P3.X - (rr.P4.X - rr.P3.X), rr.P3.Y, (rr.P4.X - rr.P3.X) * 2, (rr.P4.Y - rr.P3.Y) * 2);
			rr.BRE = new Rectangle(rr.P6.X - (rr.P5.X - rr.P6.X), rr.P5.Y - (rr.P6.Y - rr.P5.Y), (rr.P5.X - rr.P6.X) * 2, (rr.P6.Y - rr.P5.Y) * 2);
			rr.BLE = new Rectangle(rr.P8.X, rr.P8.Y - (rr.P7.Y - rr.P8.Y), (rr.P7.X - rr.P8.X) * 2, (rr.P7.Y - rr.P8.Y) * 2);
		}

		/// <summary>
		/// Builds the clip outline clockwise from the top-left corner. Arcs sweep 90° from 180°,
		/// 270°, 0° and 90° for the four corners, and each line joins the end of one corner to the
		/// start of the next.
		/// </summary>
		internal static GraphicsPath CreateRoundClipPath(Rectangle r, Size e, int lbw, int tbw, int rbw, int bbw, bool roundTopLeft, bool roundTopRight, bool roundBottomRight, bool roundBottomLeft)
		{
			RoundRectangle rr;
			GetRoundRectanglePoints(r, lbw, tbw, rbw, bbw, e.Width, e.Height, roundTopLeft, roundTopRight, roundBottomRight, roundBottomLeft, out rr);

			GraphicsPath path = new GraphicsPath();
			// Equal points mean a square corner. The zero-size ellipse is skipped there, and only
			// the straight lines meet at the corner.
			if (rr.P1 != rr.P2)
			{
				path.AddArc(rr.TLE, 180, 90);
			}
			path.AddLine(rr.P2, rr.P3);
			if (rr.P3 != rr.P4)
			{
				path.AddArc(rr.TRE, 270, 90);
			}
			path.AddLine(rr.P4, rr.P5);
			if (rr.P5 != rr.P6)
			{
				path.AddArc(rr.BRE, 0, 90);
			}
			path.AddLine(rr.P6, rr.P7);
			if (rr.P7 != rr.P8)
			{
				path.AddArc(rr.BLE, 90, 90);
			}
			path.AddLine(rr.P8, rr.P1);
			path.CloseFigure();
			return path;
		}

		/// <summary>
		/// Builds the same rounded outline as CreateRoundClipPath, but as a GDI path in the device
		/// context, turned into a region handle that the caller owns and must delete.
		/// </summary>
		internal static IntPtr CreateRoundClipRegion(IntPtr dc, Rectangle r, Size e, int lbw, int tbw, int rbw, int bbw, bool roundTopLeft, bool roundTopRight, bool roundBottomRight, bool roundBottomLeft)
		{
			RoundRectangle rr;
			GetRoundRectanglePoints(r, lbw, tbw, rbw, bbw, e.Width, e.Height, roundTopLeft, roundTopRight, roundBottomRight, roundBottomLeft, out rr);

			Win32.POINT p = new Win32.POINT();
			// The outline runs the other way from CreateRoundClipPath, from P8 through P7, P6 and
			// on back to P1 and P8. Each ArcTo gets the corner's bounding box and then the start
			// and end points of the arc.
			Win32.BeginPath(dc);
			Win32.MoveToEx(dc, rr.P8.X, rr.P8.Y, ref p);
			if (rr.P7 != rr.P8)
			{
				Win32.ArcTo(dc, rr.P8.X, rr.P8.Y - (rr.P7.Y - rr.P8.Y), rr.P7.X + (rr.P7.X - rr.P8.X), rr.P7.Y, rr.P8.X, rr.P8.Y, rr.P7.X, rr.P7.Y);
			}
			Win32.LineTo(dc, rr.P6.X, rr.P6.Y);
			if (rr.P5 != rr.P6)
			{
				Win32.ArcTo(dc, rr.P6.X - (rr.P5.X - rr.P6.X), rr.P5.Y - (rr.P6.Y - rr.P5.Y), rr.P5.X, rr.P6.Y, rr.P6.X, rr.P6.Y, rr.P5.X, rr.P5.Y);
			}
			Win32.LineTo(dc, rr.P4.X, rr.P4.Y);
			if (rr.P3 != rr.P4)
			{
				Win32.ArcTo(dc, rr.P3.X - (rr.P4.X - rr.P3.X), rr.P3.Y, rr.P4.X, rr.P4.Y + (rr.P4.Y - rr.P3.Y), rr.P4.X, rr.P4.Y, rr.P3.X, rr.P3.Y);
			}
			Win32.LineTo(dc, rr.P2.X, rr.P2.Y);
			if (rr.P1 != rr.P2)
			{
				Win32.ArcTo(dc, rr.P1.X, rr.P2.Y, rr.P2.X + (rr.P2.X - rr.P1.X), rr.P1.Y + (rr.P1.Y - rr.P2.Y), rr.P2.X, rr.P2.Y, rr.P1.X, rr.P1.Y);
			}
			Win32.LineTo(dc, rr.P8.X, rr.P8.Y);
			Win32.CloseFigure(dc);
			Win32.EndPath(dc);
			// PathToRegion consumes the path that was just built in the context.
			return Win32.PathToRegion(dc);
		}

		/// <summary>
		/// A non-empty back color wins and is filled as a solid brush. Otherwise the brush property
		/// is used, except that a solid brush with an empty color paints nothing. A linear gradient
		/// is rebuilt for the target rectangle so that its colors span the area being filled.
		/// </summary>
		internal static void FillRect(Graphics graphics, Style style, IScriptContext context, int propBackColor, int propBrush, float left, float top, float width, float height)
		{
			Color backColor = (Color)style.GetPropValue(propBackColor, context);
			if (!Utils.IsColorEmpty(backColor))
			{
				using (SolidBrush brush = new SolidBrush(backColor))
				{
					graphics.FillRectangle(brush, left, top, width, height);
				}
			}
			else
			{
				object value = style.GetPropValue(propBrush, context);
				if (value != null)
				{
					Brush brush = (Brush)value;
					SolidBrush solidBrush = brush as SolidBrush;
					if (solidBrush == null || !Utils.IsColorEmpty(solidBrush.Color))
					{
						LinearGradientBrush gradientBrush = brush as LinearGradientBrush;
						if (gradientBrush != null)
						{
							// The rebuilt brush is disposed here, but the brush taken from the
							// style is not, because the style still holds it.
							using (LinearGradientBrush newBrush = RecreateLinearGradientBrush(gradientBrush, new RectangleF(left, top, width, height)))
							{
								graphics.FillRectangle(newBrush, left, top, width, height);
							}
						}
						else
						{
							graphics.FillRectangle(brush, left, top, width, height);
						}
					}
				}
			}
		}

		internal static void FillRect(Graphics graphics, Style style, IScriptContext context, float left, float top, float width, float height)
		{
			// Fills with the fixed property ids 47 and 28 as the back-color and brush properties,
			// then draws any background image on top.
			FillRect(graphics, style, context, 47, 28, left, top, width, height);
			if (style.HasActualBackgroundImage(context))
			{
				using (DictionaryImageLink.ImageInfo imageInfo = style.GetBackgroundImage(context))
				{
					if (imageInfo.Image != null)
					{
						ImageAlign imageAlign = style.GetBackgroundImageAlign(context);
						RectangleF rect = new RectangleF(left, top, width, height);
						// The fill rectangle is both the drawing area and the clip, so a tiled
						// background image does not spill outside it.
						DrawImage(graphics, imageInfo.Image, rect, rect, imageAlign, null, false);
					}
				}
			}
		}

		/// <summary>
		/// Result of AlignImage: the scaled image size, plus the first offset and the tile count
		/// along each axis.
		/// </summary>
		internal class ImageAlignInfo
		{
			public SizeF ImageSize;
			public float OffsetX;
			public int RepeatX;
			public float OffsetY;
			public int RepeatY;

			public ImageAlignInfo(SizeF imageSize, float offsetX, int repeatX, float offsetY, int repeatY)
			{
				this.ImageSize = imageSize;
				this.OffsetX = offsetX;
				this.RepeatX = repeatX;
				this.OffsetY = offsetY;
				this.RepeatY = repeatY;
			}
		}
		/// <summary>
		/// Eight outline points and four corner ellipse rectangles, as filled by
		/// GetRoundRectanglePoints.
		/// </summary>
		internal struct RoundRectangle
		{
			public Point P1, P2, P3, P4, P5, P6, P7, P8;
			public Rectangle TLE, TRE, BRE, BLE;
		}

		/// <summary>
		/// Narrows the clip of a Graphics for the length of a using block and restores it when the
		/// block ends. Dispose is an explicit interface member, so it runs only through using or a
		/// cast to IDisposable.
		/// </summary>
		internal struct ClipRec : IDisposable
		{
			private Graphics _graphics;
			private bool _clip;
			private Region _oldClipRegion;
			private Rectangle _clipRectangle;
			private GraphicsPath _clipGraphicsPath;

			public ClipRec(
				Graphics graphics,
				Rectangle clipRectangle,
				GraphicsPath clipGraphicsPath,
				bool clip)
			{
				_clip = clip;
				_oldClipRegion = null;

				_graphics = graphics;
				_clipRectangle = clipRectangle;
				_clipGraphicsPath = clipGraphicsPath;

				if (_clip)
				{
					// Nothing is saved or changed when clipping is off or neither a path nor a
					// rectangle is given. Dispose checks the same condition, so it restores only
					// what was changed here.
					if (_clipGraphicsPath != null || !_clipRectangle.IsEmpty)
					{
						// Graphics.Clip returns a new Region object, so keeping it saves the
						// current clip. The path and the rectangle are then both intersected into
						// the clip.
						_oldClipRegion = _graphics.Clip;

						if (_clipGraphicsPath != null)
						{
							_graphics.SetClip(_clipGraphicsPath, CombineMode.Intersect);
						}

						if (!_clipRectangle.IsEmpty)
						{
							_graphics.SetClip(_clipRectangle, CombineMode.Intersect);
						}
					}
				}
			}

			public ClipRec(Graphics graphics, Rectangle clipRectangle, GraphicsPath clipGraphicsPath)
				: this(graphics, clipRectangle, clipGraphicsPath, true)
			{
			}

			public ClipRec(Graphics graphics, Rectangle clipRectangle, bool clip)
				: this(graphics, clipRectangle, null, clip)
			{
			}

			public ClipRec(Graphics graphics, GraphicsPath clipGraphicsPath)
				: this(graphics, Rectangle.Empty, clipGraphicsPath, true)
			{
			}

			public ClipRec(Graphics graphics, Rectangle clipRectangle)
				: this(graphics, clipRectangle, null, true)
			{
			}

			#region IDisposable Members

			void IDisposable.Dispose()
			{
				if (_clip)
				{
					if (_clipGraphicsPath != null || !_clipRectangle.IsEmpty)
					{
						// Puts the saved clip back, then disposes the saved Region because it
						// belongs to this struct.
						_graphics.Clip = _oldClipRegion;
						if (_oldClipRegion != null)
						{
							_oldClipRegion.Dispose();
							_oldClipRegion = null;
						}
					}
				}
			}

			#endregion
		}

		public partial class GdiDc : IDisposable
		{
			/// <summary>
			/// A check mark is drawn in a 7×7 cell by DrawCheck.
			/// </summary>
			internal const int c_CheckWidth = 7, c_CheckHeight = 7;

			public enum TextAlign
			{
				Near,
				Center,
				Far
			}

			/// <summary>
			/// Bit flags stored in _flags.
			/// </summary>
			internal const int c_flgSaveClipRegion = 1;
			internal const int c_flgDisposed = 2;

			private Graphics _graphics;
			private IntPtr _dc;
			private IntPtr _initialClipRegion;
			private float _dpiX;
			private float _dpiY;
			private int _flags;

			/// <summary>
			/// Wraps an existing DC. Its DPI comes from LOGPIXELSX and LOGPIXELSY. When asked, the
			/// current clip region is captured, and it stays IntPtr.Zero if the DC has none.
			/// </summary>
			public GdiDc(IntPtr dc, bool saveClipRegion)
			{
				_graphics = null;
				_dc = dc;
				_dpiX = GetDcDpiX(_dc);
				_dpiY = GetDcDpiY(_dc);

				if (saveClipRegion)
				{
					_flags |= c_flgSaveClipRegion;
					_initialClipRegion = GetClipRegion();
				}
			}

			public GdiDc(Graphics graphics, bool saveClipRegion)
			{
				_graphics = graphics;
				_dpiX = graphics.DpiX;
				_dpiY = graphics.DpiY;
				// GetHdc locks the Graphics for GDI+ drawing until ReleaseHdc is called. The DPI
				// is read before that, while the Graphics is still usable.
				_dc = graphics.GetHdc();

				if (saveClipRegion)
				{
					_flags |= c_flgSaveClipRegion;
					_initialClipRegion = GetClipRegion();
				}
			}

			/// <summary>
			/// Falls back to Dispose when the object is collected without an explicit call.
			/// </summary>
			~GdiDc()
			{
				Dispose();
			}

			#region Draw Drawings

			/// <summary>
			/// Creates a brush and a pen, selects them, draws, and then selects the saved objects
			/// back before deleting its own. Deleting a GDI object while it is still selected into
			/// a DC is not allowed.
			/// </summary>
			internal void Ellipse(Win32.RECT rc, Color borderColor, Color fillColor)
			{
				IntPtr hbrBkg = Win32.CreateSolidBrush(ColorTranslator.ToWin32(fillColor));
				IntPtr hpnBorder = Win32.CreatePen(Win32.PS_SOLID, 1, ColorTranslator.ToWin32(borderColor));

				IntPtr hbrSaved = Win32.SelectObject(_dc, hbrBkg);
				IntPtr hpnSaved = Win32.SelectObject(_dc, hpnBorder);

				Win32.Ellipse(_dc, rc.left, rc.top, rc.right, rc.bottom);

				Win32.SelectObject(_dc, hpnSaved);
				Win32.SelectObject(_dc, hbrSaved);

				Win32.DeleteObject(hpnBorder);
				Win32.DeleteObject(hbrBkg);
			}

			internal void FrameRect(Win32.RECT rc, Color color)
			{
				IntPtr brush = Win32.CreateSolidBrush(ColorTranslator.ToWin32(color));
				Win32.FrameRect(_dc, ref rc, brush);
				Win32.DeleteObject(brush);
			}

			internal void Rectangle(Win32.RECT rc, Color borderColor, Color fillColor)
			{
				IntPtr hbrBkg = Win32.CreateSolidBrush(ColorTranslator.ToWin32(fillColor));
				IntPtr hpnBorder = Win32.CreatePen(Win32.PS_SOLID, 1, ColorTranslator.ToWin32(borderColor));

				IntPtr hbrSaved = Win32.SelectObject(_dc, hbrBkg);
				IntPtr hpnSaved = Win32.SelectObject(_dc, hpnBorder);

				Win32.Rectangle(_dc, rc.left, rc.top, rc.right, rc.bottom);

				Win32.SelectObject(_dc, hpnSaved);
				Win32.SelectObject(_dc, hbrSaved);

				Win32.DeleteObject(hpnBorder);
				Win32.DeleteObject(hbrBkg);
			}

			internal void FillRect(Win32.RECT rc, IntPtr brush)
			{
				Win32.FillRect(_dc, ref rc, brush);
			}

			internal void FillRect(Win32.RECT rc, Color color)
			{
				IntPtr brush = Win32.CreateSolidBrush(ColorTranslator.ToWin32(color));
				Win32.FillRect(_dc, ref rc, brush);
				Win32.DeleteObject(brush);
			}

			/// <summary>
			/// Draws a one-pixel outline as four one-pixel-thick fills sharing one brush. Each RECT
			/// here is built as left, top, width, height.
			/// </summary>
			internal void DrawFrameRectangle(Win32.RECT rc, Color color)
			{
				IntPtr brush = Win32.CreateSolidBrush(ColorTranslator.ToWin32(color));
				FillRect(new Win32.RECT(rc.left, rc.top, 1, rc.Height), brush);
				FillRect(new Win32.RECT(rc.left, rc.top, rc.Width, 1), brush);
				FillRect(new Win32.RECT(rc.right - 1, rc.top, 1, rc.Height), brush);
				FillRect(new Win32.RECT(rc.left, rc.bottom - 1, rc.Width, 1), brush);
				Win32.DeleteObject(brush);
			}

			/// <summary>
			/// Paints the left and top edges in one color and the right and bottom edges in
			/// another, which gives a raised or sunken frame.
			/// </summary>
			internal void DrawComplexFrame(Win32.RECT rc, Color leftTopColor, Color rightBottomColor)
			{
				IntPtr brush = Win32.CreateSolidBrush(ColorTranslator.ToWin32(leftTopColor));
				FillRect(new Win32.RECT(rc.left, rc.top, 1, rc.Height), brush);
				FillRect(new Win32.RECT(rc.left, rc.top, rc.Width, 1), brush);
				Win32.DeleteObject(brush);

				brush = Win32.CreateSolidBrush(ColorTranslator.ToWin32(rightBottomColor));
				FillRect(new Win32.RECT(rc.right - 1, rc.top, 1, rc.Height), brush);
				FillRect(new Win32.RECT(rc.left, rc.bottom - 1, rc.Width, 1), brush);
				Win32.DeleteObject(brush);
			}

			#endregion

			#region Text drawing

			/// <summary>
			/// DT_CALCRECT only measures, into a copy, without drawing. The measured height is then
			/// used to move rc.top for bottom or vertical centering, because this method does that
			/// itself instead of relying on DT_BOTTOM and DT_VCENTER. Example: a 40-pixel box with
			/// 16-pixel text and DT_VCENTER gets top += 12.
			/// </summary>
			internal static void AdjustTextRect(IntPtr dc, string s, ref Win32.RECT rc, uint formatFlags)
			{
				Win32.RECT rcCopy = rc;
				Win32.DrawText(dc, s, s.Length, ref rcCopy, formatFlags | Win32.DT_CALCRECT);
				// Text taller than the box leaves rc unchanged.
				if ((formatFlags & Win32.DT_BOTTOM) != 0 && rcCopy.Height < rc.Height)
				{
					rc.top = rc.bottom - rcCopy.Height;
				}
				else if ((formatFlags & Win32.DT_VCENTER) != 0 && rcCopy.Height < rc.Height)
				{
					rc.top += (rc.Height - rcCopy.Height) / 2;
				}
			}

			/// <summary>
			/// Null or empty text draws nothing. The font, background mode and text color are set
			/// on the DC and each is restored afterwards, and the temporary HFONT is deleted only
			/// once it is no longer selected.
			/// </summary>
			internal void DrawText(string s, Win32.RECT rc, Font font, Color color, uint formatFlags)
			{
				if (s == null || s.Length <= 0)
				{
					return;
				}

				Win32.LOGFONT logFont = new Win32.LOGFONT();
				GraphicsUtils.ToLogFont(font, logFont);
				IntPtr hFont = Win32.CreateFontIndirect(logFont);
				IntPtr hOldFont = Win32.SelectObject(Dc, hFont);
				int bkmode = Win32.SetBkMode(Dc, (int)Win32.BkMode.TRANSPARENT);
				int colorOld = Win32.SetTextColor(Dc, ColorTranslator.ToWin32(color));

				GraphicsUtils.GdiDc.AdjustTextRect(Dc, s, ref rc, formatFlags);
				Win32.DrawText(Dc, s, s.Length, ref rc, formatFlags);

				Win32.SetTextColor(Dc, colorOld);
				Win32.SetBkMode(Dc, bkmode);
				Win32.SelectObject(Dc, hOldFont);

				Win32.DeleteObject(hFont);
			}

			/// <summary>
			/// Draws embossed text in two passes. The highlight color is drawn one pixel down and
			/// to the right, then the shadow color at the original position on top of it.
			/// </summary>
			internal void DrawDisabledText(string s, Win32.RECT rc, Font font, uint formatFlags)
			{
				if (s == null || s.Length <= 0)
				{
					return;
				}

				Win32.LOGFONT logFont = new Win32.LOGFONT();
				GraphicsUtils.ToLogFont(font, logFont);
				IntPtr hFont = Win32.CreateFontIndirect(logFont);
				IntPtr hOldFont = Win32.SelectObject(Dc, hFont);
				int bkmode = Win32.SetBkMode(Dc, (int)Win32.BkMode.TRANSPARENT);

				AdjustTextRect(Dc, s, ref rc, formatFlags);
				int colorOld = Win32.SetTextColor(Dc, ColorTranslator.ToWin32(SystemColors.ButtonHighlight));
				rc.Offset(1, 1);
				Win32.DrawText(Dc, s, s.Length, ref rc, formatFlags);
				Win32.SetTextColor(Dc, ColorTranslator.ToWin32(SystemColors.ButtonShadow));
				rc.Offset(-1, -1);
				Win32.DrawText(Dc, s, s.Length, ref rc, formatFlags);
				Win32.SetTextColor(Dc, colorOld);

				Win32.SetBkMode(Dc, bkmode);
				Win32.SelectObject(Dc, hOldFont);
				Win32.DeleteObject(hFont);
			}

			internal void DrawFocusRect(Win32.RECT rc)
			{
				Win32.DrawFocusRect(_dc, ref rc);
			}

			#endregion

			#region Clipping

			/// <summary>
			/// Returns a region handle the caller owns, or IntPtr.Zero when the DC has no clip
			/// region. GetClipRgn returns 0 in that case and the temporary region is deleted.
			/// </summary>
			public IntPtr GetClipRegion()
			{
				IntPtr region = Win32.CreateRectRgn(0, 0, 1, 1);
				if (Win32.GetClipRgn(_dc, region) == 0)
				{
					Win32.DeleteObject(region);
					return IntPtr.Zero;
				}
				else
				{
					return region;
				}
			}

			public void SetClipRegion(IntPtr region, int mode)
			{
				// mode is a GDI combine mode. ExtSelectClipRgn uses a copy of the region, so
				// callers may delete their region right afterwards.
				Win32.ExtSelectClipRgn(_dc, region, mode);
			}

			public void SetClipRegion(int left, int top, int width, int height)
			{
				SetClipRegion(left, top, width, height, Win32.RGN_COPY);
			}

			public void SetClipRegion(int left, int top, int width, int height, int mode)
			{
				// The width and height are turned into right and bottom edges. The temporary
				// region is freed once it has been selected.
				IntPtr region = Win32.CreateRectRgn(left, top, left + width, top + height);
				SetClipRegion(region, mode);
				Win32.DeleteObject(region);
			}

			public void SetClipRegion(float left, float top, float width, float height)
			{
				// Float bounds are rounded one value at a time, so the rounded width is not
				// derived from the rounded right edge.
				SetClipRegion(Utils.Round(left), Utils.Round(top), Utils.Round(width), Utils.Round(height));
			}

			public void SetClipRegion(RectangleF rect)
			{
				SetClipRegion(rect.Left, rect.Top, rect.Width, rect.Height);
			}

			public void SetClipRegion(Rectangle rect)
			{
				SetClipRegion(rect.Left, rect.Top, rect.Width, rect.Height);
			}

			public void SetClipRegion(Rectangle rect, int mode)
			{
				SetClipRegion(rect.Left, rect.Top, rect.Width, rect.Height, mode);
			}

			#endregion

			#region Draw/Fill Rect

			public void DrawFrameRectangle(Rectangle rect, Color color)
			{
				DrawFrameRectangle(new Win32.RECT(rect), color);
			}

			public void FillRect(Rectangle rect, Color color)
			{
				Win32.RECT rc = new Win32.RECT();
				rc.CopyFrom(rect);
				FillRect(rc, color);
			}

			public void DrawFocusRect(Rectangle rect)
			{
				DrawFocusRect(new Win32.RECT(rect));
			}

			#endregion

			#region Draw text

			public void DrawText(string s, Rectangle bounds, Font font, Color color, int formatFlags)
			{
				DrawText(s, new Win32.RECT(bounds), font, color, (uint)formatFlags);
			}

			public void DrawDisabledText(string s, Rectangle bounds, Font font, int formatFlags)
			{
				DrawDisabledText(s, new Win32.RECT(bounds), font, (uint)formatFlags);
			}

			#endregion

			/// <summary>
			/// Draws a one-pixel solid line with a temporary pen, restoring the previous pen before
			/// deleting it.
			/// </summary>
			public void Line(int x1, int y1, int x2, int y2, Color color)
			{
				IntPtr oldPen, pen;
				pen = Win32.CreatePen(Win32.PS_SOLID, 1, ColorTranslator.ToWin32(color));

				oldPen = Win32.SelectObject(Dc, pen);

				Win32.POINT p = new Win32.POINT();
				Win32.MoveToEx(Dc, x1, y1, ref p);
				Win32.LineTo(Dc, x2, y2);

				Win32.SelectObject(Dc, oldPen);
				Win32.DeleteObject(pen);
			}

			public void Rectangle(Rectangle bounds, Color borderColor, Color fillColor)
			{
				Rectangle(new Win32.RECT(bounds), borderColor, fillColor);
			}

			public void FrameRect(Rectangle bounds, Color color)
			{
				FrameRect(new Win32.RECT(bounds), color);
			}

			public void FillRect(int x, int y, int width, int height, IntPtr brush)
			{
				FillRect(new Win32.RECT(x, y, width, height), brush);
			}

			/// <summary>
			/// Centers the 7×7 check cell in bounds. Example: a 17×17 box at the origin puts the
			/// cell at (5,5).
			/// </summary>
			public void DrawCheck(Rectangle bounds, Color color)
			{
				int x = bounds.X + (bounds.Width - c_CheckWidth) / 2;
				int y = bounds.Y + (bounds.Height - c_CheckHeight) / 2;

				IntPtr brush = Win32.CreateSolidBrush(ColorTranslator.ToWin32(color));

				// The short stroke is three 1×3 columns, stepping one pixel left and up each time,
				// starting at (x+2, y+4).
				for (int i = 0; i < 3; i++)
				{
					FillRect(x + 2 - i, y + 4 - i, 1, 3, brush);
				}

				// The long stroke is four 1×3 columns rising to the right, from (x+3, y+3) to
				// (x+6, y).
				for (int i = 0; i < 4; i++)
				{
					FillRect(x + 3 + i, y + 3 - i, 1, 3, brush);
				}

				Win32.DeleteObject(brush);
			}

			public void Ellipse(Rectangle bounds, Color borderColor, Color fillColor)
			{
				Ellipse(new Win32.RECT(bounds), borderColor, fillColor);
			}

			/// <summary>
			/// The setter sets the disposed bit.
			/// </summary>
			internal bool Disposed
			{
				get { return (_flags & c_flgDisposed) != 0; }
				set { _flags |= c_flgDisposed; }
			}

			internal bool SaveClipRegion
			{
				get { return (_flags & c_flgSaveClipRegion) != 0; }
			}

			/// <summary>
			/// Gets the handle to a device context (HDC).
			/// </summary>
			public IntPtr Dc
			{
				get
				{
					return _dc;
				}
			}

			public float DpiX
			{
				get
				{
					return _dpiX;
				}
			}

			public float DpiY
			{
				get
				{
					return _dpiY;
				}
			}
		}

		/// <summary>
		/// The order Min, Center, Max matters because AlignImage casts the alignment values of
		/// IImageAlign to this enum by number.
		/// </summary>
		private enum ImageAlignBaseEnum
		{
			Min,
			Center,
			Max
		}

		/// <summary>
		/// Wraps Font.ToLogFont to overcome a bug of this method.
		/// </summary>
		internal static void ToLogFont(Font font, Win32.LOGFONT logFont, Graphics graphics)
		{
			// When Font.ToLogFont throws, the LOGFONT is filled by hand from the font's own
			// properties.
			try
			{
				font.ToLogFont(logFont, graphics);
			}
			catch
			{
				logFont.lfCharSet = font.GdiCharSet;
				logFont.lfEscapement = 0;
				logFont.lfOrientation = 0;
				// A negative height asks GDI for a character height in pixels, taken as points
				// times ScreenDpiY over 72. Example: 9 pt at 96 DPI gives -12.
				logFont.lfHeight = -Utils.Round(font.Size * ScreenDpiY / 72f);
				logFont.lfWidth = 0;
				logFont.lfWeight = font.Bold ? (int)Win32.FontWeight.Bold : (int)Win32.FontWeight.Normal;
				logFont.lfItalic = font.Italic ? (byte)1 : (byte)0;
				logFont.lfUnderline = font.Underline ? (byte)1 : (byte)0;
				logFont.lfStrikeOut = font.Strikeout ? (byte)1 : (byte)0;
				logFont.lfOutPrecision = 0; // OUT_DEFAULT_PRECIS;
				logFont.lfClipPrecision = 0; // CLIP_DEFAULT_PRECIS;
				logFont.lfPitchAndFamily = 0; // DEFAULT_PITCH
				logFont.lfFaceName = font.Name;
			}
		}

		/// <summary>
		/// One cached 1×1 bitmap per thread backs the reference Graphics below, because a Graphics
		/// must not be shared across threads.
		/// </summary>
		[ThreadStatic]
		private static Bitmap s_ToLogFontBitmap;

		/// <summary>
		/// Created lazily on first use on each thread and kept for the rest of that thread's life.
		/// </summary>
		[ThreadStatic]
		private static Graphics s_ToLogFontGraphics;

		internal static void ToLogFont(Font font, Win32.LOGFONT logFont)
		{
			// Creating a Graphics object from a bitmap is much faster than using FromHdc(IntPtr.Zero)
			if (s_ToLogFontGraphics == null)
			{
				// The bitmap is assigned before the Graphics because the Graphics is drawn on that
				// bitmap, and it is the null check on the Graphics that decides creation.
				s_ToLogFontBitmap = new Bitmap(1, 1);
				s_ToLogFontGraphics = Graphics.FromImage(s_ToLogFontBitmap);
			}
			ToLogFont(font, logFont, s_ToLogFontGraphics);
		}

		/// <summary>
		/// Gets the metric of specified font.
		/// </summary>
		/// <param name="destUnits">Destination units.</param>
		/// <param name="destDpi">Destination DPI</param>
		/// <param name="font">Source font.</param>
		/// <param name="metric">Required metric.</param>
		/// <returns>Value of the required value in destination units.</returns>
		/// <remarks>UnitTypeEnum.Point and UnitTypeEnum.Inch are not valid destionation unit type values.</remarks>
		internal static double GetFontMetric(UnitTypeEnum destUnits, float destDpi, Font font, UnitTypeEnum metric)
		{
			// Converts the font size from its own unit into the target unit, using the logical
			// screen DPI as the source DPI.
			double value = Utils.ConvertUnits(font.Size, Utils.GraphicsUnitToUnitTypeEnum(font.Unit), destUnits, GraphicsUtils.ScreenDpiY, destDpi);

			switch (metric)
			{
				case UnitTypeEnum.Em:
					return value;

				case UnitTypeEnum.LineSpacing:
					FontFamily ff = font.FontFamily;
					// Line spacing is the em size scaled by the family's design line spacing over
					// its em height. Example: em height 2048 and line spacing 2355 turn 10 units
					// into 11.5.
					return ff.GetLineSpacing(font.Style) * value / ff.GetEmHeight(font.Style);

				case UnitTypeEnum.Ex:
					ff = font.FontFamily;
					// Ex is taken as two thirds of the cell ascent scaled to the em size.
					return ff.GetCellAscent(font.Style) * value / ff.GetEmHeight(font.Style) * 2 / 3;

				default:
					// Any other metric, such as Point or Inch, is rejected.
					throw new ArgumentException();
			}
		}

		internal static double GetAngleFromLinearGradientBrush(LinearGradientBrush source)
		{
			// Matrix.Elements holds m11, m12, m21, m22, dx, dy, so indices 1 to 5 line up with the
			// parameters of GetAngleFromTransformMatrix.
			return GetAngleFromTransformMatrix(source.Transform.Elements[1], source.Transform.Elements[2], source.Transform.Elements[3], source.Transform.Elements[4], source.Transform.Elements[5]);
		}

		internal static LinearGradientBrush RecreateLinearGradientBrush(LinearGradientBrush source, RectangleF newRectangle)
		{
			// The angle is in radians and is turned into degrees for the brush constructor.
			double angle = GraphicsUtils.GetAngleFromLinearGradientBrush(source) * 180 / Math.PI;

			// The colors given here are only placeholders. LinearColors, and InterpolationColors
			// when set, are copied over them below.
			LinearGradientBrush brush = new LinearGradientBrush(
				newRectangle,
				Color.Empty,
				Color.Empty,
				(float)angle
				);

			if (source.Blend != null)
			{
				brush.Blend = source.Blend;
			}

			brush.GammaCorrection = source.GammaCorrection;

			// Interpolation colors are copied only when the private flag shows they were set on
			// the source.
			if (GraphicsUtils.IsLinearGradientBrushHasInterpolationColors(source))
			{
				brush.InterpolationColors = source.InterpolationColors;
			}

			brush.LinearColors = source.LinearColors;
			brush.WrapMode = source.WrapMode;

			return brush;
		}

		/// <summary>
		/// Returns the client rectangle in coordinates relative to the window's outer top-left
		/// corner. A zero handle gives Rectangle.Empty.
		/// </summary>
		internal static Rectangle GetClientRectOfWindow(IntPtr hWnd)
		{
			if (hWnd == IntPtr.Zero)
			{
				return Rectangle.Empty;
			}

			Win32.RECT rc = new Win32.RECT();
			Win32.GetWindowRect(hWnd, ref rc);
			Win32.RECT rcClient = new Win32.RECT();
			Win32.GetClientRect(hWnd, ref rcClient);
			Rectangle bounds = new Rectangle(rcClient.left, rcClient.top, rcClient.right - rcClient.left, rcClient.bottom - rcClient.top);
			Win32.POINT p = new Win32.POINT();
			p.x = p.y = 0;
			Win32.ClientToScreen(hWnd, ref p);
			// The offset is the client origin in screen coordinates minus the window's screen
			// corner. Example: window at (100,100) with client origin (108,131) moves the bounds
			// by (8,31).
			int dx = p.x - rc.left;
			int dy = p.y - rc.top;

			bounds.Offset(dx, dy);

			return bounds;
		}

		/// <summary>
		/// Returns the control's client rectangle relative to the control's outer top-left corner.
		/// A null control gives Rectangle.Empty.
		/// </summary>
		internal static Rectangle GetClientRectOfControl(Control control)
		{
			if (control == null)
			{
				return Rectangle.Empty;
			}

			Rectangle bounds = control.ClientRectangle;

			if (control.Parent != null)
			{
				// The parent turns the control's Location into screen coordinates for the outer
				// corner. PointToScreen(Point.Empty) gives the client origin, and the difference
				// is the border and caption offset.
				Point p = control.Parent.PointToScreen(control.Location);
				Point p2 = control.PointToScreen(Point.Empty);
				bounds.Offset(p2.X - p.X, p2.Y - p.Y);
			}
			else
			{
				Point p;
				Point p2;
				// A parentless Form's Location is already in screen coordinates.
				if (control is System.Windows.Forms.Form)
				{
					p = control.Location;
					p2 = control.PointToScreen(Point.Empty);
				}
				else
				{
					// Other parentless controls use the screen point of a temporary borderless
					// Panel's origin as the outer corner.
					using (Panel tempPanel = new Panel())
					{
						tempPanel.BorderStyle = System.Windows.Forms.BorderStyle.None;
						p = tempPanel.PointToScreen(Point.Empty);
					}
					p2 = control.PointToScreen(Point.Empty);
				}
				bounds.Offset(p2.X - p.X, p2.Y - p.Y);
			}
			return bounds;
		}

		/// <summary>
		/// Reads both style bits through the cached reflection handles and clears whichever were
		/// set. The old values are returned so UnPrepareControlWmPrint turns back on only what was
		/// cleared here.
		/// </summary>
		internal static void PrepareControlWmPrint(Control control, out bool isDoubleBuffer, out bool isAllPaintingInWmPaint)
		{
			isDoubleBuffer = (bool)s_GetStyleMethodInfo.Invoke(control, new object[] { ControlStyles.OptimizedDoubleBuffer });
			isAllPaintingInWmPaint = (bool)s_GetStyleMethodInfo.Invoke(control, new object[] { ControlStyles.AllPaintingInWmPaint });

			if (isDoubleBuffer)
			{
				s_SetStyleMethodInfo.Invoke(control, new object[] { ControlStyles.OptimizedDoubleBuffer, false });
			}

			if (isAllPaintingInWmPaint)
			{
				s_SetStyleMethodInfo.Invoke(control, new object[] { ControlStyles.AllPaintingInWmPaint, false });
			}
		}

		/// <summary>
		/// Must be passed the values from PrepareControlWmPrint. Styles that were off then are left
		/// untouched.
		/// </summary>
		internal static void UnPrepareControlWmPrint(Control control, bool isDoubleBuffer, bool isAllPaintingInWmPaint)
		{
			if (isDoubleBuffer)
			{
				s_SetStyleMethodInfo.Invoke(control, new object[] { ControlStyles.OptimizedDoubleBuffer, true });
			}

			if (isAllPaintingInWmPaint)
			{
				s_SetStyleMethodInfo.Invoke(control, new object[] { ControlStyles.AllPaintingInWmPaint, true });
			}
		}

		/// <summary>
		/// Checks if user-defined bitmap resolution are same with the real screen resolution.
		/// </summary>
		/// <remarks>
		/// This method is useful to detect the resolution of to-be-exported window image.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static bool IsScreenRealResolution(float dpiX, float dpiY)
		{
			// Values match when both axes agree within 1 after rounding. This method compares
			// against RealDpiX and RealDpiY, while IsScreenResolution compares against the logical
			// ScreenDpiX and ScreenDpiY. Example: 95.6 against 96 rounds to 96 and 96, so it
			// matches.
			return Math.Abs(Utils.Round(dpiX) - Utils.Round(RealDpiX)) <= 1 && Math.Abs(Utils.Round(dpiY) - Utils.Round(RealDpiY)) <= 1;
		}

		/// <summary>
		/// Checks if user-defined bitmap resolution are same with the real screen resolution or
		/// any resolution that may have rational differences.
		/// </summary>
		/// <remarks>
		/// This method is useful to detect the resolution of to-be-exported window image.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static bool IsScreenResolution(float dpiX, float dpiY)
		{
			return Math.Abs(Utils.Round(dpiX) - Utils.Round(ScreenDpiX)) <= 1 && Math.Abs(Utils.Round(dpiY) - Utils.Round(ScreenDpiY)) <= 1;
		}

		/// <summary>
		/// Captures a control or window into a new bitmap at the logical screen DPI, drawing
		/// visible children on top through recursion. Without a control and without a handle the
		/// result is null. Client-area capture needs a control. A zero or negative size gives null.
		/// The caller owns the returned bitmap.
		/// </summary>
		internal static Bitmap GetWindowImage(Control control, IntPtr hWnd, bool clientAreaOnly, bool includeControls, bool includeWindows)
		{
			bool isControl = control != null;

			// Control has priority over hWnd.
			if (!isControl && hWnd == IntPtr.Zero)
			{
				return null;
			}

			// Client-area cropping needs a Control, so a bare window handle with clientAreaOnly
			// set throws NotSupportedException.
			if (!isControl && clientAreaOnly)
			{
				throw new NotSupportedException();
			}

			if (isControl)
			{
				// A given control overrides any handle passed in, and reading Handle creates the
				// control's window if it does not exist yet.
				hWnd = control.Handle;
			}

			// Get window rectangle
			int width, height;
			Rectangle rcClient;
			if (isControl)
			{
				width = control.Width;
				height = control.Height;
				rcClient = GetClientRectOfControl(control);
			}
			else
			{
				Win32.RECT rc = new Win32.RECT();
				Win32.GetWindowRect(hWnd, ref rc);
				width = rc.Width;
				height = rc.Height;
				rcClient = GetClientRectOfWindow(hWnd);
			}

			if (width <= 0 || height <= 0)
			{
				return null;
			}

			// The bitmap is the outer window size, and rcClient records where the client area sits
			// inside it.
			Bitmap bitmap = new Bitmap(width, height);
			bitmap.SetResolution(ScreenDpiX, ScreenDpiY);
			Graphics g = Graphics.FromImage(bitmap);

			try
			{
				// Draw the window
				{
					// The GDI+ Graphics is locked while its HDC is out, and the finally block
					// releases it before any DrawImageUnscaled call below.
					IntPtr destHdc = g.GetHdc();
					try
					{
						bool oldDoubleBuffer, oldWmPaint;
						oldDoubleBuffer = oldWmPaint = false;
						if (isControl)
						{
							PrepareControlWmPrint(control, out oldDoubleBuffer, out oldWmPaint);
						}
						try
						{
							// WM_PRINT asks the window to draw its non-client area, client area,
							// background and owned windows into the bitmap's DC. For a control,
							// its double-buffering styles are cleared around the call and restored
							// in the finally block even if it throws.
							Win32.SendMessage(hWnd, Win32.WM_PRINT, destHdc, (IntPtr)(Win32.PRF_NONCLIENT | Win32.PRF_CLIENT | Win32.PRF_ERASEBKGND | Win32.PRF_OWNED));
						}
						finally
						{
							if (isControl)
							{
								UnPrepareControlWmPrint(control, oldDoubleBuffer, oldWmPaint);
							}
						}
					}
					finally
					{
						g.ReleaseHdc(destHdc);
					}
				}

				// Make sure for controls, window's children returns controls.
				if (isControl)
				{
					// Reading each child's Handle forces window creation, so the child window list
					// below includes every child control.
					for (int i = 0; i < control.Controls.Count; i++)
					{
						IntPtr hControl = control.Controls[i].Handle;
					}
				}

				ArrayList childhWnds = GetChildHwnds(hWnd);
				// Children are walked through their window handles when there are more child
				// windows than child controls, and otherwise through the Controls collection.
				bool byhWnd = isControl ? control.Controls.Count < childhWnds.Count : true;

				// Walks the list from the last index to the first. For Controls, index 0 is the
				// front of the z-order, so it is drawn last and ends up on top.
				for (int i = (byhWnd ? childhWnds.Count : control.Controls.Count) - 1; i >= 0; i--)
				{
					// Control of a child control.
					Control child;
					if (byhWnd)
					{
						child = Control.FromHandle((IntPtr)childhWnds[i]);
					}
					else
					{
						child = control.Controls[i];
					}

					if (child != null)
					{
						if (includeControls && child.Visible)
						{
							// Draw the child conrol
							Bitmap childImage = GetWindowImage(
								child,
								IntPtr.Zero, // hWnd is useless
								false,
								includeControls,
								includeWindows);
							if (childImage != null)
							{
								// A child's Left and Top are in its parent's client coordinates.
								// Adding the client offset places it in the parent's full-window
								// bitmap.
								g.DrawImageUnscaled(childImage, child.Left + rcClient.X, child.Top + rcClient.Y);
								childImage.Dispose();
							}
						}
					}
					else if (includeWindows)
					{
						// Draw the child window
						IntPtr childhWnd = (IntPtr)childhWnds[i];
						if (Win32.IsWindowVisible(childhWnd))
						{
							Bitmap childImage = GetWindowImage(
								null, // child control is not available
								childhWnd,
								false,
								includeControls,
								includeWindows);
							if (childImage != null)
							{
								Win32.RECT wndRect = new Win32.RECT();
								Win32.GetWindowRect(childhWnd, ref wndRect);
								Win32.POINT p = new Win32.POINT();
								p.x = wndRect.left; p.y = wndRect.top;
								// A child window's screen corner is turned into the parent's
								// client coordinates and then moved by the client offset, like the
								// control case.
								Win32.ScreenToClient(hWnd, ref p);
								g.DrawImageUnscaled(childImage, p.x + rcClient.X, p.y + rcClient.Y);
								childImage.Dispose();
							}
						}
					}
				}
			}
			finally
			{
				if (g != null)
				{
					g.Dispose();
				}
			}

			// Without client-only mode the full-window bitmap is returned.
			if (!clientAreaOnly)
			{
				return bitmap;
			}

			// Client area
			Bitmap bmpClientArea = new Bitmap(rcClient.Width, rcClient.Height);
			bmpClientArea.SetResolution(bitmap.HorizontalResolution, bitmap.VerticalResolution);
			Graphics gClientArea = Graphics.FromImage(bmpClientArea);

			try
			{
				// Copies the rcClient part of the full capture into a new bitmap of the client
				// size with the same resolution. The full bitmap is then disposed, and only the
				// crop is returned.
				gClientArea.DrawImage(bitmap, new Rectangle(0, 0, rcClient.Width, rcClient.Height), rcClient, GraphicsUnit.Pixel);
				bitmap.Dispose();
			}
			finally
			{
				if (gClientArea != null)
				{
					gClientArea.Dispose();
				}
			}

			return bmpClientArea;
		}

		/// <summary>
		/// Gets the value of the LOGPIXELSX from the given DC.
		/// </summary>
		public static int GetDcDpiX(IntPtr dc)
		{
			// Returns the logical DPI that GDI reports for that DC.
			return Win32.GetDeviceCaps(dc, (int)Win32.DeviceCap.LOGPIXELSX);
		}

		/// <summary>
		/// Gets the value of the LOGPIXELSY from the given DC.
		/// </summary>
		public static int GetDcDpiY(IntPtr dc)
		{
			return Win32.GetDeviceCaps(dc, (int)Win32.DeviceCap.LOGPIXELSY);
		}

		/// <summary>
		/// Gets the dpi of specified metafile. Metafiles may technically have wrong dpi information, so it
		/// would tried to recover. An exception could be thrown if failed to recover. On success, this method
		/// returns the actual dpi of the metafile.
		/// </summary>
		public static void GetMetafileInfo(Metafile metafile, out MetafileInfo metafileInfo)
		{
			// Fills a MetafileInfo from the metafile itself, trusting a custom header found by the
			// reader and otherwise inferring screen or printer origin from the metafile's DPI.
			metafileInfo = new MetafileInfo();

			// Save the dpi read from metafile.
			metafileInfo.MetafileDpi = new PointF(metafile.HorizontalResolution, metafile.VerticalResolution);
			// PhysicalDimension is in hundredths of a millimetre, so dividing by 100 gives
			// millimetres, by 25.4 gives inches, and multiplying by 72 gives points. Example:
			// 21000 gives about 595.3 points.
			metafileInfo.MetafileSizePoints = new SizeF((float)(metafile.PhysicalDimension.Width / 100f / 25.4 * 72), (float)(metafile.PhysicalDimension.Height / 100f / 25.4 * 72));

			C1MetafileInfo info = null;
			using (C1MetafileInfoReader reader = new C1MetafileInfoReader())
			{
				info = reader.ReadMetafileInfo(metafile);
			}
			// With a custom header, the printer flag, the reference DPI and the size in points
			// come straight from it, and the creator is marked as TelviLor.
			if (info != null)
			{
				// Custom header was found, trust header information.
				metafileInfo.IsPrinter = info.IsPrinter;
				metafileInfo.Creator = C1MetafileCreator.TelviLor;
				metafileInfo.ReferenceGraphicsDpi = new PointF(info.DpiX, info.DpiY);
				metafileInfo.ReferenceGraphicsSizePoints = new SizeF(info.WidthPoints, info.HeightPoints);
			}
			else
			{
				// Custom header not found, it's metafile from unknown source. Try to guess.
				metafileInfo.Creator = C1MetafileCreator.Unknown;
				// A DPI within 1 of the physical screen DPI is treated as screen output recorded
				// at the logical screen DPI. Any other DPI is treated as printer output at the
				// metafile's own DPI.
				if (GraphicsUtils.IsScreenRealResolution(metafileInfo.MetafileDpi.X, metafileInfo.MetafileDpi.Y))
				{
					metafileInfo.IsPrinter = false;
					metafileInfo.ReferenceGraphicsDpi = new PointF(GraphicsUtils.ScreenDpiX, GraphicsUtils.ScreenDpiY);
				}
				else
				{
					metafileInfo.IsPrinter = true;
					metafileInfo.ReferenceGraphicsDpi = metafileInfo.MetafileDpi;
				}
				// Converts pixel size to points at the chosen reference DPI. Example: 960 pixels
				// at 96 DPI gives 720 points.
				metafileInfo.ReferenceGraphicsSizePoints = new SizeF((float)(metafile.Width * 72d / metafileInfo.ReferenceGraphicsDpi.X), (float)(metafile.Height * 72d / metafileInfo.ReferenceGraphicsDpi.Y));
			}
		}

		/// <summary>
		/// Gets size in specified units of the specified metafile.
		/// </summary>
		public static SizeF GetMetafileSize(Metafile metafile, UnitTypeEnum destType, float destDpiX, float destDpiY)
		{
			MetafileInfo info;
			GetMetafileInfo(metafile, out info);
			// The size in points is converted with the destination DPI given as both source and
			// target DPI, so only the unit change depends on it.
			return new SizeF(
				(float)Utils.ConvertUnits(info.ReferenceGraphicsSizePoints.Width, UnitTypeEnum.Point, destType, destDpiX, destDpiX),
				(float)Utils.ConvertUnits(info.ReferenceGraphicsSizePoints.Height, UnitTypeEnum.Point, destType, destDpiY, destDpiY)
				);
		}

		/// <summary>
		/// Gets the size in specified unit type of an image.
		/// </summary>
		public static SizeF GetImageSize(Image image, UnitTypeEnum destType, float destDpiX, float destDpiY)
		{
			if (image is Metafile)
			{
				return GetMetafileSize((Metafile)image, destType, destDpiX, destDpiY);
			}
			else
			{
				// Bitmaps are measured in pixels at their own stored resolution. Example: 300
				// pixels at 300 DPI is one inch in any destination unit.
				return new SizeF(
					(float)Utils.ConvertUnits(image.Width, UnitTypeEnum.Pixel, destType, image.HorizontalResolution, destDpiX),
					(float)Utils.ConvertUnits(image.Height, UnitTypeEnum.Pixel, destType, image.VerticalResolution, destDpiY)
					);
			}
		}

		/// <summary>
		/// Metafiles report the reference DPI worked out by GetMetafileInfo, not the resolution
		/// stored in the file.
		/// </summary>
		public static PointF GetImageDpi(Image image)
		{
			if (image is Metafile)
			{
				MetafileInfo info;
				GetMetafileInfo((Metafile)image, out info);
				return info.ReferenceGraphicsDpi;
			}
			else
			{
				return new PointF(image.HorizontalResolution, image.VerticalResolution);
			}
		}
		
		/// <summary>
		/// A null alignment uses ImageAlign.Default. Stretching sets the image size first, and then
		/// AlignDir works out offsets and tile counts for each axis from that size.
		/// </summary>
		internal static ImageAlignInfo AlignImage(SizeF imageSize, IImageAlign align, RectangleF alignRect)
		{
			if (align == null)
			{
				align = ImageAlign.Default;
			}

			if (align.StretchHorz && align.StretchVert)
			{
				if (align.KeepAspectRatio)
				{
					// With the aspect ratio kept, the smaller of the two scale factors is used so
					// the image fits inside. Example: 200×100 into 100×100 uses 0.5, giving
					// 100×50, which Center alignment then offsets by 25 vertically.
					float ratio = Math.Min(alignRect.Width / imageSize.Width, alignRect.Height / imageSize.Height);
					imageSize.Width *= ratio;
					imageSize.Height *= ratio;
				}
				else
				{
					imageSize.Width = alignRect.Width;
					imageSize.Height = alignRect.Height;
				}
			}
			else if (align.StretchVert)
			{
				imageSize.Height = alignRect.Height;
			}
			else if (align.StretchHorz)
			{
				imageSize.Width = alignRect.Width;
			}

			float offsetX, offsetY;
			int repeatX, repeatY;
			// The casts keep the numeric value, so the members of ImageAlignBaseEnum must line up
			// with the values of AlignHorz and AlignVert.
			AlignDir(imageSize.Width, alignRect.Width, (ImageAlignBaseEnum)align.AlignHorz, align.TileHorz, out offsetX, out repeatX);
			AlignDir(imageSize.Height, alignRect.Height, (ImageAlignBaseEnum)align.AlignVert, align.TileVert, out offsetY, out repeatY);

			return new ImageAlignInfo(imageSize, offsetX, repeatX, offsetY, repeatY);
		}

		/// <summary>
		/// Draws an image on a graphics object.
		/// </summary>
		/// <param name="clipRect">Clip rect that used to clip the drawings when the image will be repeated.</param>
		/// <param name="metafilePainter">Metafile painter object that will be used to draw the image.</param>
		public static void DrawImage(Graphics graphics, Image image, RectangleF drawRect, RectangleF clipRect, IImageAlign align, IMetafilePainter metafilePainter, bool useClassicDrawMethod)
		{
			// A graphics with no resolution (Mono's metafile graphics) gives the image no size to draw at.
			if (image == null || graphics.DpiX == 0)
			{
				// A null image, or a Graphics whose DpiX is zero, draws nothing.
				return;
			}

			// Get the destination rect.
			SizeF s = GraphicsUtils.GetImageSize(image, Utils.GraphicsUnitToUnitTypeEnum(graphics.PageUnit), graphics.DpiX, graphics.DpiY);
			// The measured size is turned into page units and then replaced by the stretched size
			// from AlignImage. Every tile position below is drawRect's corner plus the offset plus
			// the tile index times this size.
			ImageAlignInfo align2 = AlignImage(s, align, drawRect);
			s = align2.ImageSize;

			// Get width of the handler dots if tiling.
			SizeF dotSizeFix = SizeF.Empty;
			// When tiling, each tile is widened by 1.5 device pixels converted to page units, so
			// neighbouring tiles overlap slightly instead of meeting edge to edge.
			if (align2.RepeatX > 1)
			{
				dotSizeFix.Width = (float)Utils.ConvertUnits(1, UnitTypeEnum.Pixel, Utils.GraphicsUnitToUnitTypeEnum(graphics.PageUnit), graphics.DpiX, graphics.DpiX);
				dotSizeFix.Width *= 1.5f;
			}

			if (align2.RepeatY > 1)
			{
				dotSizeFix.Height = (float)Utils.ConvertUnits(1, UnitTypeEnum.Pixel, Utils.GraphicsUnitToUnitTypeEnum(graphics.PageUnit), graphics.DpiY, graphics.DpiY);
				dotSizeFix.Height *= 1.5f;
			}

			// Set new clip region.
			Region clip = null;
			// The clip is changed only when some tile, widened as above, reaches outside clipRect.
			// An empty clipRect never clips.
			bool isClipped = !clipRect.IsEmpty;
			if (isClipped)
			{
				isClipped = false;
				for (int x = 0; x < align2.RepeatX; x++)
				{
					for (int y = 0; y < align2.RepeatY; y++)
					{
						RectangleF rc = new RectangleF(
							drawRect.Left + align2.OffsetX + x * s.Width,
							drawRect.Top + align2.OffsetY + y * s.Height,
							s.Width + dotSizeFix.Width,
							s.Height + dotSizeFix.Height
							);

						if (!clipRect.Contains(rc))
						{
							isClipped = true;
							// Setting x to RepeatX ends the outer loop once the inner break has
							// run, so the search stops at the first tile outside.
							x = ((int)align2.RepeatX);
							break;
						}
					}
				}

				if (isClipped)
				{
					// Graphics.Clip returns a copy, which is kept to restore and then disposed at
					// the end of the method.
					clip = graphics.Clip;
					graphics.IntersectClip(clipRect);
				}
			}

			// Check if metafile is WMF, then EMF driver cannot draw the metafile directly.
			bool isWmf = false;
			if (image is Metafile)
			{
				isWmf = ((Metafile)image).GetMetafileHeader().IsWmf();
			}

			// A supplied metafile painter draws every metafile tile. Bitmaps always go through
			// Graphics.DrawImage.
			if (image is Metafile && metafilePainter != null)
			{
				for (int x = 0; x < align2.RepeatX; x++)
				{
					for (int y = 0; y < align2.RepeatY; y++)
					{
						metafilePainter.DrawMetafile(graphics, (Metafile)image, drawRect.Left + align2.OffsetX + x * s.Width, drawRect.Top + align2.OffsetY + y * s.Height, s.Width + dotSizeFix.Width, s.Height + dotSizeFix.Height);
					}
				}
			}
			else
			{
				PixelOffsetMode oldOffsetMode = graphics.PixelOffsetMode;
				// Half pixel offset is used only around this drawing and is put back in the
				// finally block, even if a draw throws.
				graphics.PixelOffsetMode = PixelOffsetMode.Half;
				try
				{
					RectangleF imageRect = new RectangleF(0, 0, image.Width, image.Height);
					for (int x = 0; x < align2.RepeatX; x++)
					{
						for (int y = 0; y < align2.RepeatY; y++)
						{
							RectangleF rc = new RectangleF(
								drawRect.Left + align2.OffsetX + x * s.Width,
								drawRect.Top + align2.OffsetY + y * s.Height,
								s.Width + dotSizeFix.Width,
								s.Height + dotSizeFix.Height
								);
							// WMF images and the classic option use DrawImage with only a
							// destination rectangle. Other images name the full source rectangle
							// in pixels.
							if (isWmf)
							{
								graphics.DrawImage(image, rc);
							}
							else if (useClassicDrawMethod)
							{
								graphics.DrawImage(image, rc); // using classic method
							}
							else
							{
								graphics.DrawImage(image, rc, imageRect, GraphicsUnit.Pixel); // using more recent method
							}
						}
					}
				}
				finally
				{
					graphics.PixelOffsetMode = oldOffsetMode;
				}
			}

			// Restore clip region.
			if (isClipped)
			{
				// Restores the clip only if it was changed above.
				graphics.Clip = clip;
				if (clip != null)
				{
					clip.Dispose();
					clip = null;
				}
			}
		}

		/// <summary>
		/// Converts an EMF+ metafile to an EMF metafile.
		/// </summary>
		/// <param name="referenceGraphics">Reference graphics object that will be used to create new metafile. Pass null if a Graphics object is not available.</param>
		/// <returns>Converted metafile or original metafile if the source metafile is not an EMF+ metafile.</returns>
		public static Metafile ConvertToEmf(Metafile metafile, Graphics referenceGraphics)
		{
			// The global lock serializes all conversions.
			lock (s_ConvertToEmfLock)
			{
				MetafileType sourceType = metafile.GetMetafileHeader().Type;

				// Anything other than EMF+ dual or EMF+ only is returned as the same object. The
				// source is never disposed here.
				if (sourceType != MetafileType.EmfPlusDual && sourceType != MetafileType.EmfPlusOnly)
				{
					return metafile;
				}

				Metafile emf;

				using (var graphicsHolder = referenceGraphics == null ? GraphicsHolder.FromBitmap() : GraphicsHolder.FromGraphics(referenceGraphics))
				{
					// The new metafile records against the reference HDC, or a bitmap-based one
					// when no Graphics is given. The HDC is released in the finally block even if
					// recording throws.
					IntPtr monoHdc = graphicsHolder.Graphics.GetHdc();
					try
					{
						emf = new Metafile(monoHdc, EmfType.EmfOnly);
						using (Graphics g = Graphics.FromImage(emf))
						{
							// Playing the EMF+ source into a Graphics on an EmfOnly metafile
							// records it again as plain EMF records. Disposing that Graphics ends
							// the recording, and the caller owns the returned metafile.
							g.DrawImageUnscaled(metafile, 0, 0);
						}
					}
					finally
					{
						graphicsHolder.Graphics.ReleaseHdc(monoHdc);
					}
				}
				return emf;
			}
		}

		/// <summary>
		/// Creates a graphics path that constituted by 4 straight lines and 4 quarter elliptical lines.
		/// </summary>
		/// <param name="ellipse">Size of the elliptical related part. Width and Height indicates the size and ratio of the ellipse each corner.</param>
		public static GraphicsPath CreateRoundRectPath(RectangleF rectangle, SizeF ellipse)
		{
			// ellipse is the full size of each corner's ellipse, so the straight edges start and
			// end half of it from the corners. Example: rectangle (0,0,100,50) with a 20×20
			// ellipse gives a top edge from x = 10 to x = 90.
			GraphicsPath path = new GraphicsPath();
			path.AddLine(
				rectangle.X + ellipse.Width / 2,
				rectangle.Y,
				rectangle.Right - ellipse.Width / 2,
				rectangle.Y
				);
			// Each corner arc sweeps 90°, starting at 270° top right, 0° bottom right, 90° bottom
			// left and 180° top left, so the outline runs clockwise.
			path.AddArc(
				rectangle.Right - ellipse.Width,
				rectangle.Y,
				ellipse.Width,
				ellipse.Height,
				270,
				90
				);
			path.AddLine(
				rectangle.Right,
				rectangle.Y + ellipse.Height / 2,
				rectangle.Right,
				rectangle.Bottom - ellipse.Height / 2
				);
			path.AddArc(
				rectangle.Right - ellipse.Width,
				rectangle.Bottom - ellipse.Height,
				ellipse.Width,
				ellipse.Height,
				0,
				90
				);
			path.AddLine(
				rectangle.Right - ellipse.Width / 2,
				rectangle.Bottom,
				rectangle.X + ellipse.Width + 2,
				rectangle.Bottom
				);
			path.AddArc(
				rectangle.X,
				rectangle.Bottom - ellipse.Height,
				ellipse.Width,
				ellipse.Height,
				90,
				90
				);
			path.AddLine(
				rectangle.X,
				rectangle.Bottom - ellipse.Height / 2,
				rectangle.X,
				rectangle.Y + ellipse.Height / 2
				);
			path.AddArc(
				rectangle.X,
				rectangle.Y,
				ellipse.Width,
				ellipse.Height,
				180,
				90
				);
			path.CloseFigure();
			return path;
		}
		/// <summary>
		/// Converts to the float overload, so integer and float rectangles follow the same path.
		/// </summary>
		public static GraphicsPath CreateRoundRectPath(Rectangle rectangle, Size ellipse)
		{
			return CreateRoundRectPath((RectangleF)rectangle, ellipse);
		}

		/// <summary>
		/// Draws specified graphics path constituted by 4 straight lines and 4 quarter elliptical lines.
		/// </summary>
		/// <param name="ellipse">Size of the elliptical related part. Width and Height indicates the size and ratio of the ellipse each corner.</param>
		public static void DrawRoundRect(Graphics graphics, Pen pen, RectangleF rectangle, SizeF ellipse)
		{
			using (GraphicsPath path = CreateRoundRectPath(rectangle, ellipse))
			{
				graphics.DrawPath(pen, path);
			}
		}

		/// <summary>
		/// Fills specified graphics path constituted by 4 straight lines and 4 quarter elliptical lines.
		/// </summary>
		/// <param name="ellipse">Size of the elliptical related part. Width and Height indicates the size and ratio of the ellipse each corner.</param>
		public static void FillRoundRect(Graphics graphics, Brush brush, RectangleF rectangle, SizeF ellipse)
		{
			using (GraphicsPath path = CreateRoundRectPath(rectangle, ellipse))
			{
				graphics.FillPath(brush, path);
			}
		}

		/// <summary>
		/// Draws specified graphics path constituted by 4 straight lines and 4 quarter elliptical lines.
		/// </summary>
		/// <param name="ellipse">Size of the elliptical related part. Width and Height indicates the size and ratio of the ellipse each corner.</param>
		public static void DrawRoundRect(Graphics graphics, Pen pen, Rectangle rectangle, Size ellipse)
		{
			using (GraphicsPath path = CreateRoundRectPath(rectangle, ellipse))
			{
				graphics.DrawPath(pen, path);
			}
		}

		/// <summary>
		/// Fills specified graphics path constituted by 4 straight lines and 4 quarter elliptical lines.
		/// </summary>
		/// <param name="ellipse">Size of the elliptical related part. Width and Height indicates the size and ratio of the ellipse each corner.</param>
		public static void FillRoundRect(Graphics graphics, Brush brush, Rectangle rectangle, Size ellipse)
		{
			using (GraphicsPath path = CreateRoundRectPath(rectangle, ellipse))
			{
				graphics.FillPath(brush, path);
			}
		}

		/// <summary>
		/// Tests the content of two image.
		/// </summary>
		public static bool IsImagesContentEqual(Image i1, Image i2)
		{
			return IsImagesContentEqual(i1, i2, false);
		}

		/// <summary>
		/// Tests the content of two image.
		/// </summary>
		/// <param name="useFuzzyComparison">Use fuzzy comparison in image content comparison.</param>
		public static bool IsImagesContentEqual(Image i1, Image i2, bool useFuzzyComparison)
		{
			// Images of different runtime types or sizes are unequal without any drawing.
			if (i1.GetType() != i2.GetType())
			{
				return false;
			}
			else if (i1.Size != i2.Size)
			{
				return false;
			}
			else
			{
				int width1 = i1.Width, height1 = i1.Height;
				int width2 = i2.Width, height2 = i2.Height;

				try
				{
					// Both images are drawn unscaled onto white 32-bit RGB bitmaps at the origin,
					// so pixel format and transparency do not affect the comparison, only the
					// drawn result does.
					using (Bitmap bmp1 = new Bitmap(i1.Width, i1.Height, PixelFormat.Format32bppRgb))
					using (Bitmap bmp2 = new Bitmap(i2.Width, i2.Height, PixelFormat.Format32bppRgb))
					{
						// Metafiles (depending on their environment) tend to get the same drawings different with high or low contrast in
						// different positions. Neutralize by set white background, and always draw the memory mart to the left-top corner.

						using (Graphics g = Graphics.FromImage(bmp1))
						using (Graphics g2 = Graphics.FromImage(bmp2))
						{
							g.FillRectangle(Brushes.White, 0, 0, i1.Width, i1.Height);
							g2.FillRectangle(Brushes.White, 0, 0, i2.Width, i2.Height);
							g.DrawImageUnscaled(i1, Point.Empty);
							g2.DrawImageUnscaled(i2, Point.Empty);
						}

						// The two bitmaps share a size and a format, so the byte comparison gets
						// past its size and format checks.
						return GraphicsUtils.IsBitmapsContentEqual(bmp1, bmp2, useFuzzyComparison);
					}
				}
				catch (Exception ex)
				{
					// The sizes and the message are written to the debug log before the exception
					// is rethrown unchanged.
					DebugUtils.WriteLine("Image1: {0}x{1}   Image2: {2}x{3}    Exception: {4}", width1, height1, width2, height2, ex.Message);
					throw;
				}
			}
		}

		/// <summary>
		/// Tests the if an image is generated from Image resource member of an ToolStripItem.
		/// </summary>
		public static bool IsImageEqualToolStripItemImage(Image image, ToolStripItem item)
		{
			// When both are bitmaps and the item has a transparent color, a clone of the image has
			// that color made transparent and is compared fuzzily. Otherwise the exact comparison
			// is used.
			if (image is Bitmap && item.Image is Bitmap && item.ImageTransparentColor != Color.Empty)
			{
				using (Bitmap img2 = (Bitmap)image.Clone())
				{
					img2.MakeTransparent(item.ImageTransparentColor);

					return GraphicsUtils.IsImagesContentEqual(img2, item.Image, true);
				}
			}
			else
			{
				return GraphicsUtils.IsImagesContentEqual(image, item.Image);
			}
		}

		/// <summary>
		/// Tests the content of two image.
		/// </summary>
		/// <param name="useFuzzyComparison">Use fuzzy comparison in image content comparison.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static bool IsMetafilesContentEqual(Metafile m1, Metafile m2, float zoom, bool useFuzzyComparison)
		{
			// Size and both resolutions must match exactly before any drawing.
			if (m1.Size != m2.Size)
			{
				return false;
			}
			else if (m1.VerticalResolution != m2.VerticalResolution)
			{
				return false;
			}
			else if (m1.HorizontalResolution != m2.HorizontalResolution)
			{
				return false;
			}

			// Zoom 1 compares at natural size. Any other zoom draws both metafiles scaled into
			// bitmaps of the truncated zoomed size.
			if (zoom == 1)
			{
				return IsImagesContentEqual(m1, m2, useFuzzyComparison);
			}
			else
			{
				// Example: 101 pixels at zoom 1.5 gives 151. A zoom that truncates to 0 gives a
				// size that a Bitmap cannot be created with.
				Size s = new Size((int)(m1.Width * zoom), (int)(m1.Height * zoom));
				using (Bitmap bmp1 = new Bitmap(s.Width, s.Height, PixelFormat.Format32bppRgb))
				using (Bitmap bmp2 = new Bitmap(s.Width, s.Height, PixelFormat.Format32bppRgb))
				{
					using (Graphics g = Graphics.FromImage(bmp1))
					using (Graphics g2 = Graphics.FromImage(bmp2))
					{
						g.FillRectangle(Brushes.White, 0, 0, s.Width, s.Height);
						g2.FillRectangle(Brushes.White, 0, 0, s.Width, s.Height);
						g.DrawImage(m1, 0, 0, s.Width, s.Height);
						g2.DrawImage(m2, 0, 0, s.Width, s.Height);
					}

					return IsBitmapsContentEqual(bmp1, bmp2, useFuzzyComparison);
				}
			}
		}

		/// <summary>
		/// Get the bits per pixel from the pixel format.
		/// Returns -1 if pixel format is not supported or is not supported bit depth format.
		/// </summary>
		public static int PixelFormatToBytesPerPixel(PixelFormat pixelFormat)
		{
			// Returns a bit count, not bytes. Flag-only values and unknown formats give -1, which
			// IsBitmapsContentEqual handles by comparing whole strides.
			switch (pixelFormat)
			{
				case PixelFormat.Undefined:
				case PixelFormat.Max:
				case PixelFormat.Indexed:
				case PixelFormat.Gdi:
				case PixelFormat.Alpha:
				case PixelFormat.PAlpha:
				case PixelFormat.Extended:
					return -1;
				case PixelFormat.Format32bppRgb:
				case PixelFormat.Format32bppPArgb:
				case PixelFormat.Canonical:
				case PixelFormat.Format32bppArgb:
					return 32;
				case PixelFormat.Format16bppRgb555:
				case PixelFormat.Format16bppRgb565:
				case PixelFormat.Format16bppArgb1555:
				case PixelFormat.Format16bppGrayScale:
					return 16;
				case PixelFormat.Format1bppIndexed:
					return 1;
				case PixelFormat.Format24bppRgb:
					return 24;
				case PixelFormat.Format48bppRgb:
					return 48;
				case PixelFormat.Format4bppIndexed:
					return 4;
				case PixelFormat.Format64bppPArgb:
				case PixelFormat.Format64bppArgb:
					return 64;
				case PixelFormat.Format8bppIndexed:
					return 8;
				default:
					return -1;
			}
		}

		/// <summary>
		/// Tests the content of two bitmaps.
		/// </summary>
		public static bool IsBitmapsContentEqual(Bitmap bmp1, Bitmap bmp2)
		{
			return IsBitmapsContentEqual(bmp1, bmp2, false);
		}

		/// <summary>
		/// Tests the content of the two bitmaps.
		/// </summary>
		/// <param name="bmp1">Bitmap to be tested.</param>
		/// <param name="bmp2">Bitmap to be compared with.</param>
		/// <param name="useFuzzyComparison">Ignores differences of 3 or less for each Red, Blue and Green value.</param>
		/// <returns>True when the two bitmaps are equal, false otherwise.</returns>
		public static unsafe bool IsBitmapsContentEqual(Bitmap bmp1, Bitmap bmp2, bool useFuzzyComparison)
		{
			// Bitmaps of different size or pixel format are unequal without locking any pixels.
			if (bmp1.Size != bmp2.Size)
			{
				return false;
			}

			if (bmp1.PixelFormat != bmp2.PixelFormat)
			{
				return false;
			}

			// Both bitmaps are locked read-only in their own format and are unlocked in the
			// finally block on every return path.
			BitmapData bd1 = bmp1.LockBits(new Rectangle(0, 0, bmp1.Width, bmp1.Height), ImageLockMode.ReadOnly, bmp1.PixelFormat);
			BitmapData bd2 = bmp2.LockBits(new Rectangle(0, 0, bmp2.Width, bmp2.Height), ImageLockMode.ReadOnly, bmp2.PixelFormat);

			try
			{
				byte* p1 = (byte*)bd1.Scan0.ToPointer(), p2 = (byte*)bd2.Scan0.ToPointer();
				int bytesPerPixel = PixelFormatToBytesPerPixel(bmp1.PixelFormat);
				int posStrideMultiplayer = bd1.Stride < 0 ? -1 : 1;
				int maxByteCompare;
				byte endByteMask;

				// For an unknown bit depth, the whole stride is compared, including any row
				// padding.
				if (bytesPerPixel == -1)
				{
					maxByteCompare = bd1.Stride - 1;
					endByteMask = 0xFF;
				}
				else
				{
					// For a known depth, only the bits that hold pixels are compared. Whole bytes
					// come first, then a final byte that is checked in full or masked. Example: 32
					// bpp and width 3 gives 96 bits, so bytes 0 to 10 are compared in the loop and
					// byte 11 in full.
					int widthBits = bd1.Width * bytesPerPixel;
					if ((widthBits % 8) == 0)
					{
						endByteMask = 0xFF;
						maxByteCompare = widthBits / 8 - 1;
					}
					else
					{
						// Example: 1 bpp and width 10 gives 10 bits, so byte 0 is compared in full
						// and byte 1 with mask 0x03.
						endByteMask = (byte)((1 << (widthBits % 8)) - 1);
						maxByteCompare = widthBits / 8;
					}
				}

				// Fuzzy mode allows a difference of up to 3 in each byte, including the masked
				// last byte. Exact mode needs every compared byte to be equal.
				if (useFuzzyComparison)
				{
					for (int line = 0; line < bd1.Height; line++)
					{
						byte* pp1 = p1, pp2 = p2;
						for (int nextByte = 0; nextByte < maxByteCompare; ++nextByte)
						{
							if (Math.Abs((int)(*pp1) - (*pp2)) > 3)
							{
								return false;
							}
							pp1 += posStrideMultiplayer;
							pp2 += posStrideMultiplayer;
						}
						if (Math.Abs((int)((*pp1) & endByteMask) - ((*pp2) & endByteMask)) > 3)
						{
							return false;
						}
						// Each row starts one stride further on from the previous row, so row
						// padding beyond the last compared byte is skipped.
						p1 += bd1.Stride;
						p2 += bd2.Stride;
					}
				}
				else
				{
					for (int line = 0; line < bd1.Height; line++)
					{
						byte* pp1 = p1, pp2 = p2;
						for (int nextByte = 0; nextByte < maxByteCompare; ++nextByte)
						{
							if ((*pp1) != (*pp2))
							{
								return false;
							}
							pp1 += posStrideMultiplayer;
							pp2 += posStrideMultiplayer;
						}
						if (((*pp1) & endByteMask) != ((*pp2) & endByteMask))
						{
							return false;
						}
						p1 += bd1.Stride;
						p2 += bd2.Stride;
					}
				}
			}
			finally
			{
				bmp1.UnlockBits(bd1);
				bmp2.UnlockBits(bd2);
			}

			return true;
		}
	}
}
