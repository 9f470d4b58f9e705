using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Xml;

namespace C1.Framework
{
	/// <summary>
	/// Reads and writes values as attributes of XML layout files. A value equal to its default
	/// is not written, and a missing (or unreadable) attribute reads as the default, so Load and
	/// Save that pass the same defaults round-trip.
	/// </summary>
	public static class XmlUtil
	{
		private static string GetAttribute(XmlNode node, string name)
		{
			if (node == null || node.Attributes == null)
				return null;
			XmlAttribute a = node.Attributes[name];
			return a != null ? a.Value : null;
		}

		public static string Read(XmlNode node, string name, string defaultValue)
		{
			return GetAttribute(node, name) ?? defaultValue;
		}

		public static bool Read(XmlNode node, string name, bool defaultValue)
		{
			bool b;
			string s = GetAttribute(node, name);
			return s != null && bool.TryParse(s, out b) ? b : defaultValue;
		}

		public static int Read(XmlNode node, string name, int defaultValue)
		{
			int i;
			string s = GetAttribute(node, name);
			return s != null && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : defaultValue;
		}

		public static double Read(XmlNode node, string name, double defaultValue)
		{
			double d;
			string s = GetAttribute(node, name);
			return s != null && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : defaultValue;
		}

		public static void Write(XmlWriter writer, string name, string value, string defaultValue)
		{
			if (value != null && value != defaultValue)
				writer.WriteAttributeString(name, value);
		}

		public static void Write(XmlWriter writer, string name, bool value, bool defaultValue)
		{
			if (value != defaultValue)
				writer.WriteAttributeString(name, value ? "true" : "false");
		}

		public static void Write(XmlWriter writer, string name, int value, int defaultValue)
		{
			if (value != defaultValue)
				writer.WriteAttributeString(name, value.ToString(CultureInfo.InvariantCulture));
		}

		public static void Write(XmlWriter writer, string name, double value, double defaultValue)
		{
			if (value != defaultValue)
				writer.WriteAttributeString(name, value.ToString("R", CultureInfo.InvariantCulture));
		}

		/// <summary>An image stored as base64 PNG (null when the attribute is missing or unreadable).</summary>
		public static Image ReadImage(XmlNode node, string name)
		{
			string s = GetAttribute(node, name);
			if (string.IsNullOrEmpty(s))
				return null;
			try
			{
				using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(s)))
				using (Image img = Image.FromStream(ms))
					return new Bitmap(img);
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException)
			{
				return null;
			}
		}

		/// <summary>Writes an image as base64 PNG (nothing for null).</summary>
		public static void WriteImage(XmlWriter writer, string name, Image image)
		{
			if (image == null)
				return;
			using (MemoryStream ms = new MemoryStream())
			{
				image.Save(ms, ImageFormat.Png);
				writer.WriteAttributeString(name, Convert.ToBase64String(ms.ToArray()));
			}
		}
	}
}
