/*
 * Builds the DrawingML theme part of an Office Open XML package by streaming elements through an
 * XmlWriter supplied by the caller. SaveTheme writes the root theme element, then a colour scheme
 * taken from the document's "Office" colour schema. It follows with a font scheme built from a
 * fixed script-to-typeface table, and a format scheme of fill, line, effect and background styles
 * read from hard-coded string tables. Each gradient fill goes through WriteGradFill, which turns
 * one table row per gradient stop into a gs element. Across these tables an empty string means
 * that attribute or child is left out, and all elements share _nsMainDrawing under the prefix
 * declared on the root.
 */
using System;
using System.Drawing;
using System.Xml;

namespace C1.ElbeLio
{
    internal partial class OpenXmlWriter
    {
        private void SaveTheme(XmlWriter writer)
        {
            // The false argument makes the XML declaration carry standalone="no"; the raw newline
            // then puts the root element on its own line after that declaration.
            writer.WriteStartDocument(false);
            writer.WriteRaw(Environment.NewLine);
            writer.WriteStartElement("a", "theme", _nsMainDrawing);
            // Writes the xmlns:a declaration on the root; child elements are later started with
            // only a local name and _nsMainDrawing, so the writer resolves this in-scope binding
            // and emits them as a:... without further declarations.
            writer.WriteAttributeString("xmlns", "a", null, _nsMainDrawing);
            writer.WriteAttributeString("name", "Office Theme");

            // themeElements stays open until the call after the format scheme, and clrScheme,
            // fontScheme and fmtScheme are written inside it in that order.
            writer.WriteStartElement("themeElements", _nsMainDrawing);
            // The array returned for "Office" must hold at least twelve entries, because indexes 0
            // to 11 are read below; a shorter array throws IndexOutOfRangeException partway
            // through, leaving the theme half written.
            Color[] colors;
            // default theme
            colors = _document.GetColorSchema("Office");

            writer.WriteStartElement("clrScheme", _nsMainDrawing);
            writer.WriteAttributeString("name", "Office");
            // The dark and light pairs read the odd entry before the even one: entry 1 becomes dk1
            // and entry 0 lt1, then entry 3 dk2 and entry 2 lt2. The first pair is written as
            // system colours with the scheme value in lastClr.
            writer.WriteStartElement("dk1", _nsMainDrawing);
            writer.WriteStartElement("sysClr", _nsMainDrawing);
            writer.WriteAttributeString("val", "windowText");
            writer.WriteAttributeString("lastClr", ElbeLioDocument.GetColorText(colors[1]));
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteStartElement("lt1", _nsMainDrawing);
            writer.WriteStartElement("sysClr", _nsMainDrawing);
            writer.WriteAttributeString("val", "window");
            writer.WriteAttributeString("lastClr", ElbeLioDocument.GetColorText(colors[0]));
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteStartElement("dk2", _nsMainDrawing);
            writer.WriteStartElement("srgbClr", _nsMainDrawing);
            writer.WriteAttributeString("val", ElbeLioDocument.GetColorText(colors[3]));
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteStartElement("lt2", _nsMainDrawing);
            writer.WriteStartElement("srgbClr", _nsMainDrawing);
            writer.WriteAttributeString("val", ElbeLioDocument.GetColorText(colors[2]));
            writer.WriteEndElement();
            writer.WriteEndElement();

            // Accents read entry i + 3, so accent1 takes entry 4 and accent6 entry 9, leaving
            // entries 10 and 11 for the two hyperlink colours below.
            for (int i = 1; i <= 6; i++)
            {
                writer.WriteStartElement("accent" + i.ToString(), _nsMainDrawing);
                writer.WriteStartElement("srgbClr", _nsMainDrawing);
                writer.WriteAttributeString("val", ElbeLioDocument.GetColorText(colors[i + 3]));
                writer.WriteEndElement();
                writer.WriteEndElement();
            }

            writer.WriteStartElement("hlink", _nsMainDrawing);
            writer.WriteStartElement("srgbClr", _nsMainDrawing);
            writer.WriteAttributeString("val", ElbeLioDocument.GetColorText(colors[10]));
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteStartElement("folHlink", _nsMainDrawing);
            writer.WriteStartElement("srgbClr", _nsMainDrawing);
            writer.WriteAttributeString("val", ElbeLioDocument.GetColorText(colors[11]));
            writer.WriteEndElement();
            writer.WriteEndElement();
            // Closes clrScheme.
            writer.WriteEndElement();

            writer.WriteStartElement("fontScheme", _nsMainDrawing);
            writer.WriteAttributeString("name", "Office");

            // Each row is script code, major-font typeface, then optional minor-font typeface. An
            // empty typeface is still written as an empty attribute rather than omitted.
            string[,] fontSubst = new[,]  
{
    {"Grek","",""},
    {"Cyrl","",""},
    {"Jpan","ＭＳ Ｐゴシック",""},
    {"Hang","맑은 고딕",""},
    {"Hans","宋体",""},
    {"Hant","微軟正黑體","新細明體"},
    {"Arab","Times New Roman","Arial"},
    {"Hebr","Times New Roman","Arial"},
    {"Thai","Angsana New","Cordia New"},
    {"Ethi","Nyala",""},
    {"Beng","Vrinda",""},
    {"Gujr","Shruti",""},
    {"Khmr","MoolBoran","DaunPenh"},
    {"Knda","Tunga",""},
    {"Guru","Raavi",""},
    {"Cans","Euphemia",""},
    {"Cher","Plantagenet Cherokee",""},
    {"Yiii","Microsoft Yi Baiti",""},
    {"Tibt","Microsoft Himalaya",""},
    {"Thaa","MV Boli",""},
    {"Deva","Mangal",""},
    {"Telu","Gautami",""},
    {"Taml","Latha",""},
    {"Syrc","Estrangelo Edessa",""},
    {"Orya","Kalinga",""},
    {"Mlym","Kartika",""},
    {"Laoo","DokChampa",""},
    {"Sinh","Iskoola Pota",""},
    {"Mong","Mongolian Baiti",""},
    {"Viet","Times New Roman","Arial"},
};

            // The major font gets a fixed Latin face and empty East Asian and complex-script
            // faces, then one font element per table row using column 1 only.
            writer.WriteStartElement("majorFont", _nsMainDrawing);
            writer.WriteStartElement("latin", _nsMainDrawing);
            writer.WriteAttributeString("typeface", "Cambria");
            writer.WriteEndElement();
            writer.WriteStartElement("ea", _nsMainDrawing);
            writer.WriteAttributeString("typeface", string.Empty);
            writer.WriteEndElement();
            writer.WriteStartElement("cs", _nsMainDrawing);
            writer.WriteAttributeString("typeface", string.Empty);
            writer.WriteEndElement();

            for (int i = 0; i < fontSubst.GetLength(0); i++)
            {
                writer.WriteStartElement("font", _nsMainDrawing);
                writer.WriteAttributeString("script", fontSubst[i, 0]);
                writer.WriteAttributeString("typeface", fontSubst[i, 1]);
                writer.WriteEndElement();
            }
            writer.WriteEndElement(); // majorFont

            writer.WriteStartElement("minorFont", _nsMainDrawing);
            writer.WriteStartElement("latin", _nsMainDrawing);
            writer.WriteAttributeString("typeface", "Calibri");
            writer.WriteEndElement();
            writer.WriteStartElement("ea", _nsMainDrawing);
            writer.WriteAttributeString("typeface", string.Empty);
            writer.WriteEndElement();
            writer.WriteStartElement("cs", _nsMainDrawing);
            writer.WriteAttributeString("typeface", string.Empty);
            writer.WriteEndElement();

            // Minor fonts prefer column 2 and fall back to column 1 when it is empty. The "Hant"
            // row yields its column 2 face, the "Jpan" row falls back to its column 1 face, and
            // "Grek", empty in both, gets typeface="".
            for (int i = 0; i < fontSubst.GetLength(0); i++)
            {
                writer.WriteStartElement("font", _nsMainDrawing);
                writer.WriteAttributeString("script", fontSubst[i, 0]);
                string typeface = fontSubst[i, 2];
                if (typeface != string.Empty)
                {
                    writer.WriteAttributeString("typeface", typeface);
                }
                else
                {
                    writer.WriteAttributeString("typeface", fontSubst[i, 1]);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement(); // minorFont

            writer.WriteEndElement(); // fontScheme

            writer.WriteStartElement("fmtScheme", _nsMainDrawing);
            writer.WriteAttributeString("name", "Office");

            writer.WriteStartElement("fillStyleLst", _nsMainDrawing);
            writer.WriteStartElement("solidFill", _nsMainDrawing);
            writer.WriteStartElement("schemeClr", _nsMainDrawing);
            writer.WriteAttributeString("val", "phClr");
            writer.WriteEndElement();
            writer.WriteEndElement();

            // Rows are gradient stops with columns pos, tint, shade, satMod as WriteGradFill reads
            // them; an empty cell drops that modifier, so the last stop here gets tint and satMod
            // but no shade.
            string[,] fillStyles = new[,]
        { 
            { "0", "50000", "98000", "300000"},
            { "25000", "37000", "98000", "300000"},
            { "100000", "5000", string.Empty, "350000"}
        };
            WriteGradFill(writer, fillStyles, true);

            string[,] fillStyles2 = new[,]
        { 
            { "0", string.Empty, "75000", "160000"},
            { "62000", string.Empty, string.Empty, "125000"},
            { "100000", "80000", string.Empty, "140000"}
        };
            // This second gradient is the only one in the theme written with scaled set to false;
            // the other three calls pass true.
            WriteGradFill(writer, fillStyles2, false);
            writer.WriteEndElement(); // fillStyleLst

            string[,] lineStyles = new[,]
        { 
            { "6350", "solid"},
            { "25400", "solid"},
            { "34925", "solid"}    
        };
            // Three ln elements are written, one per lineStyles row, each with that row's width
            // and dash preset plus fixed cap, compound and alignment values. The loop count is the
            // row count of fillStyles2, so lineStyles must keep at least that many rows.
            writer.WriteStartElement("lnStyleLst", _nsMainDrawing);

            for (int i = 0; i < fillStyles2.GetLength(0); i++)
            {
                writer.WriteStartElement("ln", _nsMainDrawing);
                writer.WriteAttributeString("w", lineStyles[i, 0]);
                writer.WriteAttributeString("cap", "rnd");
                writer.WriteAttributeString("cmpd", "sng");
                writer.WriteAttributeString("algn", "ctr");
                writer.WriteStartElement("solidFill", _nsMainDrawing);
                writer.WriteStartElement("schemeClr", _nsMainDrawing);
                writer.WriteAttributeString("val", "phClr");
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteStartElement("prstDash", _nsMainDrawing);
                writer.WriteAttributeString("val", lineStyles[i, 1]);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement(); // lnStyleLst

            // Each row has thirteen cells read by position in the loop below. Cells 0 to 6 drive
            // the shadow or reflection element and its colour, cells 7 to 12 the optional 3-D
            // scene and shape, and an empty cell omits the matching attribute or element.
            string[,] effectStyles = new[,]
        { 
            { "63500",string.Empty,string.Empty,"25400","5400000",string.Empty,"43137",string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty},
            { "50800",string.Empty,string.Empty,"38100","5400000",string.Empty,"45882","0","16500000","12700","powder",string.Empty,"50800"},
            { "12700","25000","28000","38100","5400000","-100000",string.Empty,"0","0",string.Empty,string.Empty,"139700","38100"}
        };
            writer.WriteStartElement("effectStyleLst", _nsMainDrawing);
            for (int i = 0; i < effectStyles.GetLength(0); i++)
            {
                writer.WriteStartElement("effectStyle", _nsMainDrawing);
                writer.WriteStartElement("effectLst", _nsMainDrawing);

                string blurRad = effectStyles[i, 0];
                string opacity = effectStyles[i, 1];
                string endPos = effectStyles[i, 2];
                string distance = effectStyles[i, 3];
                string direction = effectStyles[i, 4];
                string verticalScaley = effectStyles[i, 5];

                // A non-empty cell 1 switches the element to reflection. Rows 0 and 1 have it
                // empty and become outerShdw, while row 2 has "25000" and becomes a reflection
                // with stA, endPos, dist, dir and sy.
                writer.WriteStartElement(opacity != string.Empty ? "reflection" : "outerShdw", _nsMainDrawing);
                if (blurRad != string.Empty)
                {
                    writer.WriteAttributeString("blurRad", blurRad);
                }
                if (opacity != string.Empty)
                {
                    writer.WriteAttributeString("stA", opacity);
                }
                if (endPos != string.Empty)
                {
                    writer.WriteAttributeString("endPos", endPos);
                }
                if (distance != string.Empty)
                {
                    writer.WriteAttributeString("dist", distance);
                }
                if (direction != string.Empty)
                {
                    writer.WriteAttributeString("dir", direction);
                }
                if (verticalScaley != string.Empty)
                {
                    writer.WriteAttributeString("sy", verticalScaley);
                }
                string alpha = effectStyles[i, 6];
                // Rows 0 and 1 carry an alpha, so their shadow gets a black srgbClr child with
                // that alpha; row 2 has none, so its reflection has no colour child.
                if (alpha != string.Empty)
                {
                    // применяется к srgbClr
                    writer.WriteStartElement("srgbClr", _nsMainDrawing);
                    writer.WriteAttributeString("val", "000000");
                    writer.WriteStartElement("alpha", _nsMainDrawing);
                    writer.WriteAttributeString("val", alpha);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                // These two calls close the shadow or reflection element and then effectLst, so
                // scene3d and sp3d below become siblings of effectLst inside effectStyle.
                writer.WriteEndElement();
                writer.WriteEndElement();

                string lat = effectStyles[i, 7];
                string lon = effectStyles[i, 8];
                string rev = effectStyles[i, 9];
                string lightRigRig = effectStyles[i, 10];
                string lightRigDir = effectStyles[i, 11];
                string hsw = effectStyles[i, 12];
                // Row 0 has cells 7 and 8 empty and writes neither scene3d nor sp3d; rows 1 and 2
                // write both, since sp3d is emitted only within this branch.
                if (lat != string.Empty || lon != string.Empty)
                {
                    writer.WriteStartElement("scene3d", _nsMainDrawing);
                    if (lat != string.Empty)
                    {
                        // Cell 7 (lat) goes into the camera rotation's rev attribute, while that
                        // rotation's lat and lon stay fixed at "0".
                        writer.WriteStartElement("camera", _nsMainDrawing);
                        writer.WriteAttributeString("prst", "orthographicFront");
                        writer.WriteAttributeString("fov", "0");
                        writer.WriteStartElement("rot", _nsMainDrawing);
                        writer.WriteAttributeString("lat", "0");
                        writer.WriteAttributeString("lon", "0");
                        writer.WriteAttributeString("rev", lat);
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    if (lon != string.Empty)
                    {
                        writer.WriteStartElement("lightRig", _nsMainDrawing);
                        // Cell 8 (lon) both picks the rig, by exact string comparison, and becomes
                        // the light rotation's rev. Row 1 has "16500000" and gets contrasting,
                        // while row 2 has "0" and gets threePt.
                        writer.WriteAttributeString("rig", lon != "0" ? "contrasting" : "threePt");
                        writer.WriteAttributeString("dir", "t");
                        writer.WriteStartElement("rot", _nsMainDrawing);
                        writer.WriteAttributeString("lat", "0");
                        writer.WriteAttributeString("lon", "0");
                        writer.WriteAttributeString("rev", lon);
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();

                    writer.WriteStartElement("sp3d", _nsMainDrawing);
                    // Cells 9 and 10 (rev, lightRigRig) set sp3d's contourW and prstMaterial, and
                    // cells 11 and 12 (lightRigDir, hsw) set bevelT's w and h. Row 1 thus gets
                    // contourW, prstMaterial "powder" and only h, while row 2 gets only w and h.
                    if (rev != string.Empty)
                    {
                        writer.WriteAttributeString("contourW", rev);
                    }
                    if (lightRigRig != string.Empty)
                    {
                        writer.WriteAttributeString("prstMaterial", lightRigRig);
                    }
                    writer.WriteStartElement("bevelT", _nsMainDrawing);
                    if (lightRigDir != string.Empty)
                    {
                        writer.WriteAttributeString("w", lightRigDir);
                    }
                    if (hsw != string.Empty)
                    {
                        writer.WriteAttributeString("h", hsw);
                    }
                    writer.WriteEndElement();
                    writer.WriteStartElement("contourClr", _nsMainDrawing);
                    writer.WriteStartElement("schemeClr", _nsMainDrawing);
                    writer.WriteAttributeString("val", "phClr");
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                // Closes effectStyle; the call after the loop closes effectStyleLst.
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            // Background fills follow the same pattern as the fill style list: one solid phClr
            // fill, then two gradients, both written with scaled set.
            writer.WriteStartElement("bgFillStyleLst", _nsMainDrawing);

            writer.WriteStartElement("solidFill", _nsMainDrawing);
            writer.WriteStartElement("schemeClr", _nsMainDrawing);
            writer.WriteAttributeString("val", "phClr");
            writer.WriteEndElement();
            writer.WriteEndElement();

            string[,] bgFillStyles = new[,] 
        { 
            { "0", string.Empty, "75000", "250000"},
            { "20000", string.Empty, "85000", "175000"},
            { "100000", "5000", string.Empty, "350000"}
        };
            WriteGradFill(writer, bgFillStyles, true);

            string[,] bgFillStyles2 = new[,] 
        { 
            { "0", string.Empty, "50000", "145000"},
            { "30000", string.Empty, "65000", "155000"},
            { "100000", "60000", string.Empty, "170000"}
        };
            WriteGradFill(writer, bgFillStyles2, true);

            writer.WriteEndElement(); // bgFillStyleLst
            writer.WriteEndElement(); // fmtScheme
            // Closes themeElements, so objectDefaults and extraClrSchemeLst are written as its
            // siblings directly under the root.
            writer.WriteEndElement();

            // Both this element and extraClrSchemeLst are written empty.
            writer.WriteStartElement("objectDefaults", _nsMainDrawing);
            writer.WriteEndElement();

            writer.WriteStartElement("extraClrSchemeLst", _nsMainDrawing);
            writer.WriteEndElement();

            writer.WriteEndElement(); // a:theme

            // WriteEndDocument closes any element still open, but the writer itself is left open
            // for the caller to flush and dispose.
            writer.WriteEndDocument();
        }

        // для применения в SaveTheme
        private void WriteGradFill(XmlWriter writer, string[,] gfills, bool scaled)
        {
            // Passing an empty path selects the linear-gradient branch of the full overload.
            WriteGradFill(writer, gfills, scaled, string.Empty);
        }

        /// <summary>
        /// Writes one gradFill with rotWithShape set. Every gfills row must have four non-null
        /// cells, since each is read by index and the optional ones are tested through Length,
        /// which throws on null.
        /// </summary>
        private void WriteGradFill(XmlWriter writer, string[,] gfills, bool scaled, string path)
        {
            writer.WriteStartElement("gradFill", _nsMainDrawing);
            writer.WriteAttributeString("rotWithShape", "1");
            writer.WriteStartElement("gsLst", _nsMainDrawing);

            for (int i = 0; i < gfills.GetLength(0); i++)
            {
                // The stop position comes from cell 0 and is always written; the three modifiers
                // follow inside schemeClr in the fixed order tint, shade, satMod.
                writer.WriteStartElement("gs", _nsMainDrawing);
                writer.WriteAttributeString("pos", gfills[i, 0]);
                writer.WriteStartElement("schemeClr", _nsMainDrawing);
                writer.WriteAttributeString("val", "phClr");

                if (gfills[i, 1].Length > 0)
                {
                    writer.WriteStartElement("tint", _nsMainDrawing);
                    writer.WriteAttributeString("val", gfills[i, 1]);
                    writer.WriteEndElement();
                }

                if (gfills[i, 2].Length > 0)
                {
                    writer.WriteStartElement("shade", _nsMainDrawing);
                    writer.WriteAttributeString("val", gfills[i, 2]);
                    writer.WriteEndElement();
                }

                if (gfills[i, 3].Length > 0)
                {
                    writer.WriteStartElement("satMod", _nsMainDrawing);
                    writer.WriteAttributeString("val", gfills[i, 3]);
                    writer.WriteEndElement();
                }

                // Closes schemeClr before gs, so the modifiers stay children of schemeClr.
                writer.WriteEndElement();
                writer.WriteEndElement();  // gs
            }

            writer.WriteEndElement();  // gsLst

            // A non-empty path writes a path-shaded fill with a fixed fillToRect and ignores
            // scaled. An empty path writes a lin element with a fixed angle, and scaled is written
            // as "1" or "0".
            if (path.Length > 0)
            {
                writer.WriteStartElement("path", _nsMainDrawing);
                writer.WriteAttributeString("path", path);
                writer.WriteStartElement("fillToRect", _nsMainDrawing);
                writer.WriteAttributeString("l", "100000");
                writer.WriteAttributeString("t", "100000");
                writer.WriteAttributeString("r", "100000");
                writer.WriteAttributeString("b", "100000");
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteStartElement("lin", _nsMainDrawing);
                writer.WriteAttributeString("ang", "16200000");
                writer.WriteAttributeString("scaled", scaled ? "1" : "0");
                writer.WriteEndElement();
            }

            writer.WriteEndElement();  // gradFill
        }
    }
}
