/*
 * Keeps a per-thread list of FontHandle objects so that equal font requests share one GDI handle.
 * GetFont normalizes the angle and folds any forced underline into the style before hashing, the
 * same way FontHandle stores its fields. It then scans the list, comparing the hash and every
 * field. A hit gains a reference and is returned. On a miss, unreferenced entries are disposed and
 * removed while the list exceeds c_MaxCacheSize, and a new handle is added with one reference for
 * the caller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace C1.FenleVel.FontProcessing
{
    #region FontHandleCache
    /// <summary>
	/// Defines cache for FontHandle entries.
	/// </summary>
    internal class FontHandleCache : System.Collections.Generic.List<FontHandle>, IDisposable
    {
		#region private fields
        /// <summary>
        /// This is a soft limit: eviction runs only before an add and skips referenced handles. The
        /// list can therefore reach 201 entries, or more when every handle is in use.
        /// </summary>
        public const int c_MaxCacheSize = 200;

        /// <summary>
        /// ThreadStatic gives each thread its own cache, which Cache creates on first use in that
        /// thread.
        /// </summary>
        [ThreadStatic]
        private static FontHandleCache s_Cache;
        #endregion

        #region constructors
        ~FontHandleCache()
        {
            Dispose();
        }

        public void Dispose()
        {
            for (int i = 0; i < this.Count; i++)
            {
                ((FontHandle)base[i]).Dispose();
            }
            GC.SuppressFinalize(this);
        }
        #endregion

        #region public members

        public static FontHandle GetFont(Font font, string fontName, byte fontGdiCharSet, float fontAngle, TextPositionEnum fontTextPosition, bool forceUnderline, float dpiX, float dpiY, bool verticalFont)
        {
            fontAngle = Utils.NormalizeAngle(fontAngle);

            System.Drawing.FontStyle fontStyle = forceUnderline ? (System.Drawing.FontStyle)((int)font.Style | (int)System.Drawing.FontStyle.Underline) : font.Style;

            int hash = FontHandle.GetHashCode(fontTextPosition, fontAngle, fontName, font.Size, fontStyle, font.Unit, fontGdiCharSet, font.GdiVerticalFont, dpiX, dpiY, verticalFont);

            for (int i = 0; i < Cache.Count; i++)
            {
                FontHandle fontHandle = (FontHandle)Cache[i];

                if (fontHandle.Hash == hash &&
                    fontHandle.FontTextPosition == fontTextPosition &&
                    fontHandle.FontAngle == fontAngle &&
                    fontHandle.FontName == fontName &&
                    fontHandle.FontSize == font.Size &&
                    fontHandle.FontStyle == fontStyle &&
                    fontHandle.FontUnit == font.Unit &&
                    fontHandle.FontGdiCharSet == fontGdiCharSet && 
                    fontHandle.FontGdiVerticalFont == font.GdiVerticalFont &&
                    fontHandle.DpiX == dpiX &&
                    fontHandle.DpiY == dpiY &&
                    fontHandle.VerticalFont == verticalFont
                    )
                {
                    fontHandle.AddRef();
                    return fontHandle;
                }
            }


            // j moves on only past referenced entries, because RemoveAt shifts the next entry into
            // slot j. With 203 entries and free ones at the front, three are removed and the loop
            // stops at 200.
            int j = 0;
            while (Cache.Count > c_MaxCacheSize && j < Cache.Count)
            {
                if (Cache[j].RefCount == 0)
                {
                    Cache[j].Dispose();
                    Cache.RemoveAt(j);
                }
                else
                    j++;
            }

            FontHandle fontHandle2 = new FontHandle(font, fontName, fontGdiCharSet, fontAngle, fontTextPosition, forceUnderline, dpiX, dpiY, verticalFont);
            Cache.Add(fontHandle2);
            // The new handle starts at one reference, owned by the caller, just as on a cache hit.
            fontHandle2.AddRef();
            return fontHandle2;
        }

        #endregion

        #region properties
        public static FontHandleCache Cache
        {
            get
            {
                if (s_Cache == null) s_Cache = new FontHandleCache();
                return s_Cache;
            }
        }
        #endregion
    }
    #endregion
}
