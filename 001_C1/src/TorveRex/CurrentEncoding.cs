/*
 * Returns the current culture's ANSI code page encoding, or ASCII if that encoding cannot be
 * loaded.
 */
using System.Text;
using System.Globalization;

namespace C1.TorveRex
{
	internal class CurrentEncoding
	{
		internal static Encoding Encoding
		{
			get
			{
				try
				{
					return Encoding.GetEncoding(CultureInfo.CurrentCulture.TextInfo.ANSICodePage);
				} 
				catch
				{
					return Encoding.ASCII;
				}
			}
		}
	}
}
