using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace C1.Util.Win
{
	/// <summary>
	/// A stand-in for the Windows RichEdit control where there is none (Mono): Win32.CreateWindowEx
	/// gives one out for a RichEdit window class, and Win32's SendMessage members hand it the
	/// messages that C1RichText sends. It keeps the RTF streamed in and gives it back, reads its
	/// plain text through WinForms' RichTextBox, and lays that text out with System.Drawing in the
	/// font and colour of its first character.
	/// </summary>
	internal sealed class RichEditStandIn : IDisposable
	{
		private const int c_BufferSize = 4096;

		private readonly RichTextBox _box = new RichTextBox();
		// the RTF as it was streamed in, given back until its formatting is changed
		private string _rtf;
		private string _text = string.Empty;

		/// <summary>EM_STREAMIN, EM_STREAMOUT: the RTF (SF_RTF) or plain text in or out through the callback.</summary>
		internal void Stream(bool streamIn, int flags, IntPtr cookie, Win32.EditStreamCallbackProc callback)
		{
			bool rtf = (flags & Win32.SF_RTF) != 0, selection = (flags & Win32.SFF_SELECTION) != 0;
			Encoding encoding = (flags & Win32.SF_UNICODE) != 0 ? Encoding.Unicode : Encoding.Default;
			byte[] bytes = new byte[c_BufferSize];
			IntPtr buffer = Marshal.AllocHGlobal(c_BufferSize);
			try
			{
				int count = 0;
				if (streamIn)
				{
					MemoryStream content = new MemoryStream();
					while (callback(cookie, buffer, c_BufferSize, ref count) == 0 && count > 0)
					{
						Marshal.Copy(buffer, bytes, 0, count);
						content.Write(bytes, 0, count);
					}
					string s = encoding.GetString(content.ToArray());
					if (rtf)
						_box.Rtf = _rtf = s;
					else
					{
						_box.Text = s;
						_rtf = null;
					}
					_text = _box.Text;
					_box.Select(0, 0);
					return;
				}
				bytes = encoding.GetBytes(rtf ? (selection ? _box.SelectedRtf : _rtf ?? _box.Rtf) : (selection ? _box.SelectedText : _text));
				for (int pos = 0; pos < bytes.Length; pos += count)
				{
					Marshal.Copy(bytes, pos, buffer, Math.Min(c_BufferSize, bytes.Length - pos));
					if (callback(cookie, buffer, Math.Min(c_BufferSize, bytes.Length - pos), ref count) != 0 || count <= 0)
						break;
				}
			}
			finally
			{
				Marshal.FreeHGlobal(buffer);
			}
		}

		/// <summary>EM_SETSEL: an end of -1 selects to the end of the text.</summary>
		internal void Select(int start, int end)
		{
			_box.Select(start, (end < 0 ? _text.Length : end) - start);
		}

		/// <summary>EM_SETCHARFORMAT: the font (CFM_FACE) and colour of the selection, or the default ones.</summary>
		internal void SetCharFormat(bool selection, ref Win32.CHARFORMAT cf)
		{
			if ((cf.dwMask & Win32.CFM_FACE) != 0)
			{
				Font font = new Font(cf.szFaceName, cf.yHeight / 20f, (FontStyle)(cf.dwEffects & 0xF));
				if (selection)
					_box.SelectionFont = font;
				else
					_box.Font = font;
			}
			if ((cf.dwMask & Win32.CFM_COLOR) != 0)
			{
				Color color = ColorTranslator.FromWin32((int)cf.crTextColor);
				if (selection)
					_box.SelectionColor = color;
				else
					_box.ForeColor = color;
			}
			_rtf = null;
		}

		/// <summary>EM_SETPARAFORMAT: the alignment of the selected paragraphs (justified is left here).</summary>
		internal void SetParaFormat(ref Win32.PARAFORMAT pf)
		{
			if ((pf.dwMask & Win32.PFM_ALIGNMENT) != 0)
				_box.SelectionAlignment = pf.wAlignment == 2 ? HorizontalAlignment.Right : pf.wAlignment == 3 ? HorizontalAlignment.Center : HorizontalAlignment.Left;
			_rtf = null;
		}

		/// <summary>
		/// EM_FORMATRANGE: lays the text of chrg out in whole lines in rc (twips), measured on the
		/// screen; rc.bottom comes back as the bottom of the lines that fit, and the result is the
		/// index of the first character that does not. With draw, the lines are drawn on hdc.
		/// </summary>
		internal int FormatRange(ref Win32.FORMATRANGE fr, bool draw)
		{
			int start = Math.Min(fr.chrg.cpMin, _text.Length);
			int end = fr.chrg.cpMax < 0 ? _text.Length : Math.Min(fr.chrg.cpMax, _text.Length);
			string text = _text.Substring(start, Math.Max(0, end - start));
			int selectionStart = _box.SelectionStart, selectionLength = _box.SelectionLength;
			_box.Select(0, 0);
			Font font = _box.SelectionFont ?? _box.Font;
			Color color = _box.SelectionColor;
			_box.Select(selectionStart, selectionLength);
			RectangleF rc = RectangleF.FromLTRB(fr.rc.left / 20f, fr.rc.top / 20f, fr.rc.right / 20f, fr.rc.bottom / 20f);
			int fitted, lines;
			using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
			{
				g.PageUnit = GraphicsUnit.Point;
				fr.rc.bottom = fr.rc.top + (int)Math.Ceiling(g.MeasureString(text, font, rc.Size, StringFormat.GenericTypographic, out fitted, out lines).Height * 20);
			}
			if (draw)
				using (Graphics g = Graphics.FromHdc(fr.hdc))
				using (Brush brush = new SolidBrush(color))
				{
					g.PageUnit = GraphicsUnit.Point;
					g.DrawString(text.Substring(0, fitted), font, brush, rc, StringFormat.GenericTypographic);
				}
			return start + fitted;
		}

		public void Dispose()
		{
			_box.Dispose();
		}
	}
}
