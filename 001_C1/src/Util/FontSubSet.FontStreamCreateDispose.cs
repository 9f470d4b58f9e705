using System;
using System.Drawing;
using System.IO;
using C1.Util.Win;

namespace C1.Util
{
    public partial class FontSubSet
    {
        internal partial class FontStream
        {
            /// <summary>
            /// Opens the table <paramref name="tableName"/> ("head", "cmap", "OS/2"...) of the font
            /// of <paramref name="fss"/>: the font is selected into a screen DC and read through
            /// GetFontData. Returns null when the font has no such table or GDI cannot read it.
            /// </summary>
            internal static FontStream Create(FontSubSet fss, string tableName)
            {
                FontStream fs = new FontStream();
                fs._tableCode = GetTableCode(tableName);
                using (Font font = new Font(fss._fontKey.Name, 1000f, fss._fontKey.Style, GraphicsUnit.Pixel))
                    fs._hfont = font.ToHfont();
                fs._graphics = Graphics.FromHwnd(IntPtr.Zero);
                fs._dc = fs._graphics.GetHdc();
                fs._ofont = Win32.SelectObject(fs._dc, fs._hfont);
                uint length = Win32.GetFontData(fs._dc, fs._tableCode, 0, null, 0);
                if (length == Win32.GDI_ERROR)
                {
                    fs.Dispose();
                    return null;
                }
                fs._length = (int)length;
                return fs;
            }

            protected override void Dispose(bool disposing)
            {
                if (_graphics != null)
                {
                    Win32.SelectObject(_dc, _ofont);
                    Win32.DeleteObject(_hfont);
                    _graphics.ReleaseHdc(_dc);
                    _graphics.Dispose();
                    _graphics = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
