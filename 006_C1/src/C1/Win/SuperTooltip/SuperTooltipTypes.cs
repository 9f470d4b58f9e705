using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Util.Licensing;

namespace C1.Win.SuperTooltip
{
	/// <summary>
	/// Background gradients of a tooltip. Flat (the same as None) fills it with BackColor only.
	/// </summary>
	public enum BackgroundGradient
	{
		None,
		Flat = None,
		Automatic,
		Silver,
		Blue,
		Gold,
		Olive,
		Vista,
	}

	/// <summary>Provides data for the Popup event of a tooltip.</summary>
	public class PopupEventArgs : CancelEventArgs
	{
		public PopupEventArgs(Control control, string text, Point location)
		{
			Control = control;
			Text = text;
			Location = location;
		}

		/// <summary>The control the tooltip is shown for.</summary>
		public Control Control { get; private set; }
		/// <summary>The tooltip text.</summary>
		public string Text { get; private set; }
		/// <summary>Screen location of the tooltip (a handler can move it).</summary>
		public Point Location { get; set; }
	}

	public delegate void PopupEventHandler(object sender, PopupEventArgs e);

	/// <summary>Provides data for the LinkClicked event of a tooltip or label.</summary>
	public class C1SuperLabelLinkClickedEventArgs : EventArgs
	{
		public C1SuperLabelLinkClickedEventArgs(MouseButtons button, string href, string target)
		{
			Button = button;
			HRef = href;
			Target = target;
		}

		/// <summary>The mouse button that clicked the link.</summary>
		public MouseButtons Button { get; private set; }
		/// <summary>The href attribute of the link.</summary>
		public string HRef { get; private set; }
		/// <summary>The target attribute of the link.</summary>
		public string Target { get; private set; }
	}

	public delegate void C1SuperLabelLinkClickedEventHandler(object sender, C1SuperLabelLinkClickedEventArgs e);

	public delegate void IconClickEventHandler(object sender, IconClickEventArgs e);

	/// <summary>The error provider seen by its design-time tools.</summary>
	public interface ISuperErrorProvider
	{
	}

	/// <summary>An image that the rich text of a tooltip or label shows by its key (&lt;img src="key"&gt;).</summary>
	public class ImageEntry
	{
		public ImageEntry()
		{
			Key = string.Empty;
		}

		public ImageEntry(string key, Image image)
		{
			Key = key;
			Image = image;
		}

		public string Key { get; set; }
		public Image Image { get; set; }

		public override string ToString()
		{
			return Key;
		}
	}

	/// <summary>The keyed images of a tooltip or label.</summary>
	public class ImageCollection : CollectionBase
	{
		public ImageEntry this[int index]
		{
			get { return (ImageEntry)List[index]; }
			set { List[index] = value; }
		}

		/// <summary>The image with the given key (null when there is none).</summary>
		public Image this[string key]
		{
			get
			{
				int i = IndexOf(key);
				return i >= 0 ? this[i].Image : null;
			}
		}

		public int Add(ImageEntry entry)
		{
			return List.Add(entry);
		}

		/// <summary>Index of the entry with the key (case-insensitive), or -1.</summary>
		public int IndexOf(string key)
		{
			for (int i = 0; i < Count; i++)
				if (string.Equals(this[i].Key, key, StringComparison.OrdinalIgnoreCase))
					return i;
			return -1;
		}

		public int IndexOf(ImageEntry entry)
		{
			return List.IndexOf(entry);
		}

		public void Remove(ImageEntry entry)
		{
			List.Remove(entry);
		}
	}

	/// <summary>Product data of the tooltip assembly.</summary>
	internal static class ProductInfo
	{
		public const string ProductName = "C1SuperTooltip";
		public const string Version = VersionConst.VersionStr;
		public const string VerDev = "20213";
		public const string VerInt = "530";
		public const string GitInt = "";
		public const string ProductCode = "";
		public const string DownloadCode = "";
	}

	/// <summary>Records the product data of the assembly.</summary>
	[AttributeUsage(AttributeTargets.Assembly)]
	internal sealed class AssemblyInfoAttribute : Attribute
	{
		public AssemblyInfoAttribute(string productName, string version, string verDev, string verInt, string gitInt, string productCode, string downloadCode)
		{
			ProductName = productName;
			Version = version;
			VerDev = verDev;
			VerInt = verInt;
			GitInt = gitInt;
			ProductCode = productCode;
			DownloadCode = downloadCode;
		}

		public string ProductName { get; private set; }
		public string Version { get; private set; }
		public string VerDev { get; private set; }
		public string VerInt { get; private set; }
		public string GitInt { get; private set; }
		public string ProductCode { get; private set; }
		public string DownloadCode { get; private set; }
	}
}
