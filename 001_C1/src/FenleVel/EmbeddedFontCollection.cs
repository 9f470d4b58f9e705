using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;

using C1.Util;

namespace C1.FenleVel
{
    /// <summary>
    /// Represents a collection of <see cref="EmbeddedFont"/> objects.
    /// </summary>
    public class EmbeddedFontCollection : CollectionBase
    {
        //--------------------------------------------------------------------
        #region ** private

        private class UnitName
        {
            public string Name;
            public GraphicsUnit Unit;
            //
            public UnitName(string name, GraphicsUnit unit)
            {
                Name = name;
                Unit = unit;
            }
            //
            public static GraphicsUnit GraphicsUnitByName(string name)
            {
                // search unit by name
                foreach (UnitName item in Names)
                {
                    if (item.Name == name)
                        return item.Unit;
                }

                // no luck...
                throw new Exception(string.Format("Unknown units of font: [{0}].", name));
            }
            /// <summary>
            /// Unit suffixes accepted after the size in a font string; matching is exact and
            /// case-sensitive.
            /// </summary>
            public static UnitName[] Names = new UnitName[]{
        new UnitName("world", GraphicsUnit.World),
        new UnitName("display", GraphicsUnit.Display),
        new UnitName("px", GraphicsUnit.Pixel),
        new UnitName("pt", GraphicsUnit.Point),
        new UnitName("in", GraphicsUnit.Inch),
        new UnitName("doc", GraphicsUnit.Document),
        new UnitName("mm", GraphicsUnit.Millimeter)
      };
        }

        /// <summary>
        /// Identity is name, charset, bold and italic; throws when a font with all four equal
        /// already exists.
        /// </summary>
        private void CheckFont(string fontName, byte charSet, bool bold, bool italic)
        {
            foreach (EmbeddedFont item in this)
            {
                if (item.FontName == fontName &&
                    item.CharSet == charSet &&
                    item.Bold == bold && item.Italic == italic)
                    throw new Exception(string.Format(Localization.Strings.EmbeddedFontCollection.Errors.FontAlreadyExists, fontName, charSet, bold, italic));
            }
        }

        #endregion//** private
        //--------------------------------------------------------------------
        #region ** internal

        /// <summary>
        /// Returns <see cref="EmbeddedFont"/> or null for given <see cref="FontSubSet"/>.
        /// </summary>
        internal EmbeddedFont FindFont(FontSubSet fss)
        {
            // Charset is ignored here, so the first font with a matching name and style wins.
            foreach (EmbeddedFont item in this)
            {
                // Bold and Italic are the only flags which GDI+ needs...
                if (item.FontName == fss.FontFamilyName &&
                    item.Bold == fss.CoreFontBold && item.Italic == fss.CoreFontItalic)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Walks backwards so RemoveAt does not shift items that are still to be checked.
        /// </summary>
        internal void RemoveFontsWithoutFontData()
        {
            for (int i = Count - 1; i >= 0; i--)
            {
                if (this[i].FontData == null)
                    RemoveAt(i);
            }
        }
        #endregion//** internal
        //--------------------------------------------------------------------
        #region ** static

        internal static EmbeddedFont FindFont(ICollection coll, string name, int charSet, bool bold, bool italic)
        {
            foreach (EmbeddedFont ef in coll)
            {
                if (ef.FontName == name)
                {
                    // Int32.MinValue means any charset.
                    if (charSet == Int32.MinValue || ef.CharSet == charSet)
                    {

                        if (ef.Bold == bold && ef.Italic == italic)
                            return ef;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Fallback order: exact style, then bold alone when bold italic was asked for, then
        /// regular; italic alone is never tried.
        /// </summary>
        internal static EmbeddedFont FindBestMatch(ICollection coll, string name, int charSet, bool bold, bool italic)
        {
            EmbeddedFont ef;

            ef = FindFont(coll, name, charSet, bold, italic);
            if (ef != null)
                return ef;

            if (bold & italic)
            {
                ef = FindFont(coll, name, charSet, true, false);
                if (ef != null)
                    return ef;
            }

            return FindFont(coll, name, charSet, false, false);
        }

        internal static Font BuildFont(EmbeddedFontCollection embeddedFonts, string fontName, float fontSize, FontStyle fontStyle, GraphicsUnit fontUnit)
        {
            if (embeddedFonts == null)
                return new Font(fontName, fontSize, fontStyle, fontUnit);
            // Matches any charset; the charset of the found embedded font is passed on to the new
            // Font.
            EmbeddedFont ef = embeddedFonts.FindFont(fontName, Int32.MinValue, fontStyle);
            if (ef == null)
                return new Font(fontName, fontSize, fontStyle, fontUnit);

            FontFamily ff = ef.GetFontFamily();
            if (ff == null)
                return new Font(fontName, fontSize, fontStyle, fontUnit, ef.CharSet);
            return new Font(ff, fontSize, fontStyle, fontUnit, ef.CharSet);
        }

        internal static Font BuildFont(EmbeddedFontCollection embeddedFonts, string s, ITypeDescriptorContext context, CultureInfo culture)
        {
            if (s == null)
                return null;
            s = s.Trim();
            if (s.Length == 0)
                return null;
            if (culture == null)
                culture = CultureInfo.InvariantCulture;

            string name = String.Empty;
            float size = 8.25f;
            FontStyle fontStyle = FontStyle.Regular;
            GraphicsUnit unit = GraphicsUnit.Point;

            // Expected form is "name, size+unit, style=..." split on the culture list separator;
            // e.g. "Arial, 10pt, style=Bold" gives 10 points bold.
            string[] a = s.Split(culture.TextInfo.ListSeparator[0]);
            name = a[0].Trim();

            // A string with no separator has no a[1], so the default size and unit are kept.
            int n;
            if (a.Length > 1)
            {
                a[1] = a[1].Trim();
                // The size runs up to the first letter; the rest must be a unit from Names.
                for (n = 0; n < a[1].Length && !Char.IsLetter(a[1][n]); n++)
                {
                }
                string number = a[1].Substring(0, n);
                string unitName = a[1].Substring(n);

                size = (float)TypeDescriptor.GetConverter(typeof(float)).ConvertFromString(context, culture, number);
                if (unitName.Length > 0)
                    unit = UnitName.GraphicsUnitByName(unitName);
            }

            // The search is for a literal "style=" with no regard for case; 6 is its length, and
            // each listed style is ORed into the result.
            n = s.IndexOf("style=");
            if (n >= 0)
            {
                string[] styles = s.Substring(n + 6).Trim().Split(culture.TextInfo.ListSeparator[0]);
                foreach (string styleName in styles)
                {
                    fontStyle |= (FontStyle)Enum.Parse(typeof(FontStyle), styleName, true);
                }
            }

            return BuildFont(embeddedFonts, name, size, fontStyle, unit);
        }

        #endregion//** static
        //--------------------------------------------------------------------
        #region ** object model
        /// <summary>
        /// Adds an <see cref="EmbeddedFont"/> in the <see cref="EmbeddedFontCollection"/>.
        /// </summary>
        /// <param name="embeddedFont">
        /// The embedded font to be added.
        /// </param>
        /// <returns>
        /// The zero-based index of the item in the collection.
        /// </returns>
        public int Add(EmbeddedFont embeddedFont)
        {
            // Adds straight to InnerList, skipping the CollectionBase hooks, after the duplicate
            // check.
            CheckFont(embeddedFont.FontName, embeddedFont.CharSet, embeddedFont.Bold, embeddedFont.Italic);
            return InnerList.Add(embeddedFont);
        }

        /// <summary>
        /// Adds an embeddable font in the <see cref="EmbeddedFontCollection"/>.
        /// </summary>
        /// <param name="font">
        /// The embeddable font to be added.
        /// </param>
        /// <returns>
        /// The zero-based index of the item in the collection.
        /// </returns>
        public int Add(Font font)
        {
            // The duplicate check uses the style of the underlying font file, not only font.Style.
            FontSubSet fss = FontSubSet.GetFontSubSet(font);
            CheckFont(font.Name, font.GdiCharSet, fss.CoreFontBold, fss.CoreFontItalic);
            return InnerList.Add(new EmbeddedFont(font));
        }

        /// <summary>
        /// Removes the specified <see cref="EmbeddedFont"/> from the collection.
        /// </summary>
        /// <param name="embeddedFont">
        /// The <see cref="EmbeddedFont"/> to remove from the collection.
        /// </param>
        public void Remove(EmbeddedFont embeddedFont)
        {
            InnerList.Remove(embeddedFont);
        }

        /// <summary>
        /// Returns the zero-based index of the specified item.
        /// </summary>
        /// <param name="embeddedFont">
        /// The <see cref="EmbeddedFont"/> to search for.
        /// </param>
        /// <returns>
        /// If found, the zero-based index of the item; otherwise -1.
        /// </returns>
        public int IndexOf(EmbeddedFont embeddedFont)
        {
            return InnerList.IndexOf(embeddedFont);
        }

        /// <summary>
        /// Returns <see cref="EmbeddedFont"/> or null for given arguments.
        /// </summary>
        /// <param name="name">Name of the font family.</param>
        /// <param name="charSet">Character code.</param>
        /// <param name="bold">Font bold flag.</param>
        /// <param name="italic">Font italic flag.</param>
        public EmbeddedFont FindFont(string name, int charSet, bool bold, bool italic)
        {
            return FindFont(this, name, charSet, bold, italic);
        }

        /// <summary>
        /// Returns <see cref="EmbeddedFont"/> or null for given arguments.
        /// </summary>
        /// <param name="name">Name of the font family.</param>
        /// <param name="charSet">Character code.</param>
        /// <param name="fontStyle">Style of the font.</param>
        public EmbeddedFont FindFont(string name, int charSet, FontStyle fontStyle)
        {
            bool bold = (fontStyle & FontStyle.Bold) != 0;
            bool italic = (fontStyle & FontStyle.Italic) != 0;
            return FindFont(this, name, charSet, bold, italic);
        }

        /// <summary>
        /// Returns <see cref="EmbeddedFont"/> or null for given arguments.
        /// </summary>
        /// <param name="name">Name of the font family.</param>
        /// <param name="charSet">Character code.</param>
        /// <param name="fontStyle">Style of the font.</param>
        public EmbeddedFont FindBestMatch(string name, int charSet, FontStyle fontStyle)
        {
            bool bold = (fontStyle & FontStyle.Bold) != 0;
            bool italic = (fontStyle & FontStyle.Italic) != 0;
            return FindBestMatch(this, name, charSet, bold, italic);
        }

        /// <summary>
        /// Builds a font from its string representation, using the embedded fonts of this collection where they match.
        /// </summary>
        /// <param name="s">String representation of the font.</param>
        /// <param name="context">Context used to convert the font size.</param>
        /// <param name="culture">Culture used to parse the string.</param>
        /// <returns>The built font, or null if the string is empty.</returns>
        public Font BuildFont(string s, ITypeDescriptorContext context, CultureInfo culture)
        {
            return BuildFont(this, s, context, culture);
        }

        #endregion//** object model
        //--------------------------------------------------------------------
        #region ** object model

        /// <summary>
        /// Gets the <see cref="EmbeddedFont"/> stored at a specified index.
        /// </summary>
        public EmbeddedFont this[int index]
        {
            get { return (EmbeddedFont)InnerList[index]; }
        }

        #endregion//** object model
    }
}
