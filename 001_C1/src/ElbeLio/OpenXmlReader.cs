/*
 * Reads a zipped word-processing package of XML parts into an ElbeLioDocument, streaming each part
 * through forward-only XmlReader loops. Load opens the parts in a fixed order: content types and
 * relationships first, then core properties, styles, theme colors, fonts and numbering, and the
 * body last, because the body readers look up styles, list templates, colors and relationship
 * targets gathered earlier. The body is read by mutually recursive Read* methods; each records the
 * depth of its start element, returns at the matching end tag and leaves the reader there for its
 * caller. Relationship maps, the current relationship domain, table merge spans and the bookmark
 * name stack live in instance fields shared by these methods. Malformed input is reported through
 * DocxTest as a FormatException.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using C1.ElbeLio.Objects;
using C1.ElbeLio.Canvas;
using C1.Zip;

namespace C1.ElbeLio
{
    /// <summary>
    /// Reads a word-processing package (a zip of XML parts) into the supplied ElbeLioDocument. One
    /// instance holds per-load state (relationships, merges, bookmarks, current domain), so the
    /// same instance should not be used for two loads at the same time.
    /// </summary>
    class OpenXmlReader
    {
        // Constants and Field
        #region Constants and Field

        internal const string Relationships = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        internal const string WordMain = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

        /// <summary>
        /// Included XML parts relationships.
        /// </summary>
        /// <remarks>
        /// Outer dictionary has a key namespace of XmlPart and inner dictionary 
        /// has a key index from Id value and value as relationship file name.
        /// </remarks>
        private Dictionary<string, Dictionary<int, string>> _relationships;

        /// <summary>
        /// Filled by LoadContextType from the Default entries of the content-types part, mapping a
        /// file extension to its content type. Entries are added with Dictionary.Add, so a package
        /// that lists the same extension twice ends the load with an ArgumentException.
        /// </summary>
        private Dictionary<string, string> _extensions;

        // The other files in the document.
        // Key is the part name and value is its content type.
        private Dictionary<string, string> _relations;

        // A dictionary for theme color schema.
        // Key is the name of theme, and value is the color.
        private Dictionary<string, Color> _clrSchema;

        // A container for the merged cells (RtfCell object is key, values is high 32 bit for 
        // row span and low 32 bit for column span).
        private Dictionary<RtfCell, long> _merges;

        // Bookmark stask for resolving delta between document reading process. 
        private Stack<string> _bookmarks;

        // Reference to the opened Zip file.
        private C1ZipFile _zip;

        /// <summary>
        /// Font family from the ascii attribute of the document defaults, stored when the
        /// rPrDefault element closes in LoadStyles. ReadTextProperties falls back to it, ahead of
        /// the current document font's name, when a run's properties name no family.
        /// </summary>
        private string _fontName;

        /// <summary>
        /// Starts as the current UI culture and is replaced by a culture built from each lang value
        /// that LoadStyles meets outside a style's run properties, so the last such value in the
        /// styles part is the one kept.
        /// </summary>
        private CultureInfo _ci;

        /// <summary>
        /// Target of the load. Every Load* and Read* method writes into it, and several read back
        /// its current font, culture, alignment and page size as defaults, so the order in which
        /// parts and elements are read changes the result.
        /// </summary>
        private ElbeLioDocument _document;

        /// <summary>
        /// Relationship domain that image, hyperlink and header/footer ids are resolved against. It
        /// is "document" while the body is read; LoadHeaderFooter switches it to a header or footer
        /// part name only while that part is read, so ids inside the part resolve against that
        /// part's own relationships, and then sets it back.
        /// </summary>
        private string _domain;

        #endregion //Constants and Field

        /// <summary>
        /// Initialize new instance of OpenXmlReader.
        /// </summary>
        /// <param name="document">Word document.</param>
        public OpenXmlReader(ElbeLioDocument document)
        {
            // All lookup tables start empty and are filled by Load. Nothing here touches the
            // package: image and header/footer lookups need _zip, which only Load(C1ZipFile) sets.
            _relations = new Dictionary<string, string>();
            _extensions = new Dictionary<string, string>();
            _relationships = new Dictionary<string, Dictionary<int, string>>();
            _clrSchema = new Dictionary<string, Color>();
            _bookmarks = new Stack<string>();
            // Keys will identify unique. Don't change to List; otherwise program will have more bugs.
            _merges = new Dictionary<RtfCell, long>();
            _ci = System.Globalization.CultureInfo.CurrentUICulture;

            _document = document;
            // Matches the domain key Load registers for the body's relationship part, so id
            // lookups start against the document's relationships.
            _domain = "document";
        }
        /// <summary>
        /// Load document from Microsoft Word 2007 (Open XML)
        /// </summary>
        /// <param name="fileName">Path and name of file.</param>
        public void Load(string fileName)
        {
            // The package is disposed when this using block ends, after the whole load has
            // finished. LoadImage copies each image into a MemoryStream before decoding it, so
            // decoded pictures are not tied to the package once it is closed.
            using (C1.Zip.C1ZipFile zip = new C1.Zip.C1ZipFile(fileName))
            {
                zip.CompressionLevel = CompressionLevelEnum.BestCompression;
                Load(zip);
            }
        }
        /// <summary>
        /// Load doecument from Microsoft Word 2007 (Open XML)
        /// </summary>
        /// <param name="zip">Zip package</param>
        public void Load(C1ZipFile zip)
        {
            List<string> xmlParts = new List<string>();

            // Stored for LoadImage and LoadHeaderFooter, which open further parts of the same
            // package while the body is being read.
            _zip = zip;

            // Parts opened with a plain using block are required: GetZipStream returns null for a
            // missing entry, and XmlReader.Create then throws, ending the load. Parts wrapped in a
            // null check (core properties, settings, web settings, theme, numbering) are optional
            // and simply skipped when absent.
            using (Stream stream = GetZipStream(zip, @"[Content_Types].xml"))
            {
                using (XmlReader reader = XmlReader.Create(stream))
                {
                    LoadContextType(reader);
                }
            }

            // Package-level relationships are registered under the empty domain key. The id
            // lookups in LoadImage, LoadHeaderFooter and ReadHyperlink skip that key, so these
            // targets are never used to resolve body ids.
            using (Stream stream = GetZipStream(zip, @"_rels/.rels"))
            {
                using (XmlReader reader = XmlReader.Create(stream))
                {
                    LoadRelationships(reader, string.Empty);
                }
            }

            // The body's relationships are registered under "document", the initial value of
            // _domain, so picture, hyperlink and header/footer ids in the main part resolve here.
            using (Stream stream = GetZipStream(zip, "word/_rels/document.xml.rels"))
            {
                using (XmlReader reader = XmlReader.Create(stream))
                {
                    LoadRelationships(reader, "document");
                }
            }

            // Core properties fill the document Info block; the using on s disposes the entry
            // stream after its reader is done.
            Stream s = GetZipStream(zip, "docProps/core.xml");
            if (s != null)
            {
                using (s)
                {
                    using (XmlReader reader = XmlReader.Create(s))
                    {
                        LoadCoreProperties(reader);
                    }
                }
            }

            // Settings and web settings are opened and a reader is created over each, but nothing
            // is read from them.
            s = GetZipStream(zip, "word/settings.xml");
            if (s != null)
            {
                using (s)
                {
                    using (XmlReader.Create(s))
                    {
                        // reserved 
                    }
                }
            }

            s = GetZipStream(zip, "word/webSettings.xml");
            if (s != null)
            {
                using (s)
                {
                    using (XmlReader.Create(s))
                    {
                        // reserved 
                    }
                }
            }

            // Styles come before numbering and the body: ReadParagraphProperties,
            // ReadTextProperties and ReadTable look styles up by id, and the document defaults
            // read here set _fontName and the document font that the run readers fall back to.
            using (Stream stream = GetZipStream(zip, "word/styles.xml"))
            {
                using (XmlReader reader = XmlReader.Create(stream))
                {
                    LoadStyles(reader);
                }
            }

            // Theme colors fill _clrSchema, which ReadDrawingColor consults when a color slot
            // refers to another scheme color. Only the first theme part is read.
            s = GetZipStream(zip, "word/theme/theme1.xml");
            if (s != null)
            {
                using (s)
                {
                    using (XmlReader reader = XmlReader.Create(s))
                    {
                        LoadThemes(reader);
                    }

                }
            }

            // LoadFontTable clears the document's font collection again on entry, after LoadStyles
            // has cleared it once, and then feeds each font of the table through SetFont.
            using (Stream stream = GetZipStream(zip, "word/fontTable.xml"))
            {
                using (XmlReader reader = XmlReader.Create(stream))
                {
                    LoadFontTable(reader);
                }
            }

            // Numbering must be read before the body so list templates exist when
            // ReadParagraphProperties and ReadParagraph fill list text; it follows styles because
            // level paragraph properties can name a paragraph style.
            s = GetZipStream(zip, "word/numbering.xml");
            if (s != null)
            {
                using (s)
                {
                    using (XmlReader reader = XmlReader.Create(s))
                    {
                        LoadNumbering(reader);
                    }
                }
            }

            // The body is read last. While it is read, header, footer and image parts are opened
            // through _zip and header/footer relationship domains are added to _relationships.
            using (Stream stream = GetZipStream(zip, "word/document.xml"))
            {
                using (XmlReader reader = XmlReader.Create(stream))
                {
                    LoadDocument(reader);
                }
            }
        }

        /// <summary>
        /// Gets specified Stream for Zip package.
        /// </summary>
        /// <param name="zip">Zip package</param>
        /// <param name="name">Path and name of stream.</param>
        /// <returns>The late loaded Stream object.</returns>
        private static Stream GetZipStream(C1ZipFile zip, string name)
        {
            long length;
            // Discards the entry size; these callers only need the stream, or null when the entry
            // is absent.
            return GetZipStream(zip, name, out length);
        }

        /// <summary>
        /// Gets specified Stream for Zip package.
        /// </summary>
        /// <param name="zip">Zip package</param>
        /// <param name="name">Path and name of stream.</param>
        /// <param name="length">Out parameter for file size.</param>
        /// <returns>The late loaded Stream object.</returns>
        private static Stream GetZipStream(C1ZipFile zip, string name, out long length)
        {
            // A length of -1 and a null stream both mark a missing entry.
            length = -1;
            Stream result = null;
            // Entry names may be stored with either separator, so the name is tried with
            // backslashes first and then with forward slashes. For "word\media/image1.png" the
            // lookups are "word\media\image1.png" and then "word/media/image1.png".
            C1ZipEntry subFile = zip.Entries[name.Replace('/', '\\')];
            if (subFile == null)
                subFile = zip.Entries[name.Replace('\\', '/')];
            if (subFile != null)
            {
                length = subFile.SizeUncompressed;
                // The returned stream belongs to the caller, which disposes it through a using
                // block.
                result = subFile.OpenReader();
            }
            return result;
        }

        /// <summary>
        /// Load content type in document.
        /// </summary>
        /// <param name="reader">Content type reader.</param>
        private void LoadContextType(XmlReader reader)
        {
            // Walks the content-types part element by element. Default entries (extension to
            // content type) go to _extensions and Override entries (part name to content type) go
            // to _relations.
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element)
                    continue;
                switch (reader.Name)
                {
                    // The root element carries no data; its namespace attribute is not inspected.
                    case "Types":
                        continue;
                    case "Default":
                        string extension = null;
                        string contentType = null;
                        // Attributes are matched by name, so their order inside the element does
                        // not matter.
                        while (reader.MoveToNextAttribute())
                        {
                            switch (reader.Name)
                            {
                                case "Extension":
                                    extension = reader.Value;
                                    break;
                                case "ContentType":
                                    contentType = reader.Value;
                                    break;
                            }
                        }
                        // DocxTest passes when either attribute was found. Dictionary.Add then
                        // throws for an extension listed twice, which ends the load.
                        DocxTest(extension != null || contentType != null);
                        _extensions.Add(extension, contentType);
                        break;
                    case "Override":
                        string partName = null;
                        contentType = null;
                        while (reader.MoveToNextAttribute())
                        {
                            switch (reader.Name)
                            {
                                case "PartName":
                                    partName = reader.Value;
                                    break;
                                case "ContentType":
                                    contentType = reader.Value;
                                    break;
                            }
                        }
                        DocxTest(partName != null || contentType != null);
                        // Part names must be unique for the same reason; a repeated Override part
                        // name makes Add throw.
                        _relations.Add(partName, contentType);
                        break;
                }
            }
        }

        /// <summary>
        /// Loads relationship between parts.
        /// </summary>
        /// <param name="reader">Relationship reader.</param>
        /// <param name="domain">Domain of relationship.</param>
        private void LoadRelationships(XmlReader reader, string domain)
        {
            // The inner map is registered under domain before any element is read, so the domain
            // exists even when the part holds no Relationship elements. Registration uses
            // Dictionary.Add, so each domain can be registered once per reader.
            Dictionary<int, string> current = new Dictionary<int, string>();
            _relationships.Add(domain, current);
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element)
                    continue;
                switch (reader.Name)
                {
                    case "Relationships":
                        // Sanity checks on the root: it is at depth 0 and its first attribute is
                        // the default namespace declaration. Anything else ends the load with
                        // FormatException.
                        DocxTest(reader.Depth == 0);
                        DocxTest(reader.MoveToNextAttribute());
                        DocxTest(reader.Name == "xmlns");
                        break;
                    case "Relationship":
                        string id = null;
                        string relationshipType = null;
                        string target = null;
                        while (reader.MoveToNextAttribute())
                        {
                            switch (reader.Name)
                            {
                                case "Id":
                                    id = reader.Value;
                                    break;
                                case "Type":
                                    relationshipType = reader.Value;
                                    break;
                                case "Target":
                                    target = reader.Value;
                                    break;
                                // TargetMode is accepted but not stored, so external and internal
                                // targets are kept alike as plain target strings.
                                case "TargetMode":
                                    break;
                            }
                        }
                        // Requires only one of Id or Type; the target may still be null and is
                        // stored as such.
                        DocxTest(id != null || relationshipType != null);
                        try
                        {
                            // The key is the id after its first three characters, parsed as a
                            // decimal integer: "rId7" gives 7. An id that does not follow that
                            // pattern, a missing id, or a number already present throws inside the
                            // try and is turned into FormatException by DocxTest.
                            int index = Convert.ToInt32(id.Substring(3));
                            current.Add(index, target);
                        }
                        catch
                        {
                            DocxTest(false);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Load Core properties of file.
        /// </summary>
        /// <param name="reader">Core properties reader.</param>
        private void LoadCoreProperties(XmlReader reader)
        {
            // Each recognised element raises one flag, and the next Text node is stored into the
            // matching Info property and lowers that flag. Any node that is neither an element nor
            // text, such as an end tag or whitespace, lowers every flag, so text is only taken
            // while its element is still the last thing seen.
            bool isTitle = false, isAuthor = false, isDescription = false, isSubject = false;
            bool isKeywords = false, isLastModifiedBy = false, isModified = false, isCreated = false;

            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.Name)
                        {
                            case "dc:creator":
                                isAuthor = true;
                                break;
                            case "dc:title":
                                isTitle = true;
                                break;
                            case "dc:subject":
                                isSubject = true;
                                break;
                            case "cp:keywords":
                                isKeywords = true;
                                break;
                            case "dc:description":
                                isDescription = true;
                                break;
                            case "cp:lastModifiedBy":
                                isLastModifiedBy = true;
                                break;
                            case "dcterms:created":
                                isCreated = true;
                                break;
                            case "dcterms:modified":
                                isModified = true;
                                break;
                        }
                        break;
                    // The else-if chain fixes the order when two flags are up at once: an empty
                    // title element directly followed by a subject element holding X leaves both
                    // flags set, and X is stored as the Title because Title is tested before
                    // Subject.
                    case XmlNodeType.Text:
                        if (isAuthor)
                        {
                            _document.Info.Author = reader.Value;
                            isAuthor = false;
                        }
                        else if (isTitle)
                        {
                            _document.Info.Title = reader.Value;
                            isTitle = false;
                        }
                        else if (isSubject)
                        {
                            _document.Info.Subject = reader.Value;
                            isSubject = false;
                        }
                        else if (isKeywords)
                        {
                            // Keywords are split on commas and semicolons without trimming, so "a,
                            // b;c" becomes "a", " b" and "c".
                            _document.Info.Keywords = reader.Value.Split(new char[] { ',', ';' });
                            isKeywords = false;
                        }
                        else if (isDescription)
                        {
                            _document.Info.Comment = reader.Value;
                            isDescription = false;
                        }
                        else if (isLastModifiedBy)
                        {
                            _document.Info.Operator = reader.Value;
                            isLastModifiedBy = false;
                        }
                        else if (isCreated)
                        {
                            // Creation and revision times go through ToDateTimeFromUniversal,
                            // which throws FormatException for any value outside the expected
                            // pattern, so a malformed timestamp ends the whole load.
                            _document.Info.CreationTime = ToDateTimeFromUniversal(reader.Value);
                            isCreated = false;
                        }
                        else if (isModified)
                        {
                            _document.Info.RevisionTime = ToDateTimeFromUniversal(reader.Value);
                            isModified = false;
                        }
                        break;
                    default:
                        isModified = isCreated = isLastModifiedBy = isDescription =
                            isKeywords = isSubject = isAuthor = isTitle = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Loads image with specified Id.
        /// </summary>
        /// <param name="id">Id of image.</param>
        /// <returns>The Image object.</returns>
        private Image LoadImage(string id)
        {
            // gets numeric part of Id
            StringBuilder builder = new StringBuilder();
            // Keeps only the digits of the relationship id, so "rId12" gives 12, the key
            // LoadRelationships stored for it. An id with no digits makes int.Parse throw
            // FormatException.
            foreach (char c in id)
                if (char.IsDigit(c))
                    builder.Append(c);
            int index = int.Parse(builder.ToString());
            
            // search file
            string domainName = string.Empty;
            // Picks the domain: the first non-empty key seen, replaced by any key whose lower-case
            // form equals _domain. With keys "", "document" and "header1" and _domain "header1"
            // the result is "header1"; with _domain "document" it is "document". The package-level
            // empty key is never chosen.
            foreach (string key in _relationships.Keys)
            {
                if (!string.IsNullOrEmpty(key))
                {
                    // choice document domain preferentially
                    if (string.IsNullOrEmpty(domainName) || key.ToLower().Equals(_domain))
                        domainName = key;
                }
            }
            Dictionary<int, string> relationships = _relationships[domainName];
            // Targets are relative to the word folder; the mixed separators are resolved by
            // GetZipStream. An index missing from the chosen domain throws KeyNotFoundException
            // from the dictionary indexer.
            string fileName = @"word\" + relationships[index];
            using (Stream stream = GetZipStream(_zip, fileName))
            {
                // association
                using (MemoryStream memory = new MemoryStream())
                {
                    // The entry is copied into memory and rewound, because CopyTo leaves the
                    // position at the end; the decoder then reads a seekable stream that is
                    // independent of the zip entry disposed by the outer using.
                    stream.CopyTo(memory);
                    memory.Position = 0;

                    // load image
                    return RtfPicture.LoadImage(memory, fileName);
                }
            }
        }

        /// <summary>
        /// Loads color schema of thems in document.
        /// </summary>
        /// <param name="reader">Theme reader.</param>
        private void LoadThemes(XmlReader reader)
        {
            // Non-empty only while inside a color scheme element, so only that element's children
            // are read as named color slots.
            string schemaName = string.Empty;
            // Clearing first means the map holds only the colors of this theme part.
            _clrSchema.Clear();
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name == "a:clrScheme")
                        {
                            // The scheme is expected exactly two levels below the root; any other
                            // depth ends the load with FormatException.
                            DocxTest(reader.Depth == 2);

                            schemaName = string.Empty;
                            // The scheme name only gates reading; colors of every scheme go into
                            // one flat map keyed by slot name.
                            while (reader.MoveToNextAttribute())
                            {
                                if (reader.Name == "name")
                                    schemaName = reader.Value;
                            }
                        }
                        else if (!string.IsNullOrEmpty(schemaName) && reader.Name.StartsWith("a:"))
                        {
                            // Any a-prefixed child inside a scheme is a color slot: its local
                            // name, for example dk1, becomes the key, and ReadDrawingColor reads
                            // the nested color element up to the slot's end tag, so that nested
                            // element is never mistaken for another slot.
                            string schemaValue = reader.Name.Substring(2);
                            Color clr = ReadDrawingColor(reader);
                            // Transparent results, meaning no usable color was found, are not
                            // stored, and the ContainsKey test makes the first scheme that defines
                            // a slot win.
                            if (!RtfColor.IsTransparent(clr))
                            {
                                if (!_clrSchema.ContainsKey(schemaValue))
                                {
                                    _clrSchema.Add(schemaValue, clr);
                                    // implements bg and tx color schema.
                                    switch (schemaValue)
                                    {
                                        // Light and dark slots are also stored under the
                                        // background and text names, so a scheme reference by
                                        // either name gets the same color: lt1 is stored again as
                                        // bg1, dk1 as tx1, and likewise for lt2 and dk2.
                                        case "lt1":
                                            _clrSchema.Add("bg1", clr);
                                            break;
                                        case "lt2":
                                            _clrSchema.Add("bg2", clr);
                                            break;
                                        case "dk1":
                                            _clrSchema.Add("tx1", clr);
                                            break;
                                        case "dk2":
                                            _clrSchema.Add("tx2", clr);
                                            break;
                                    }
                                }
                            }
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // Leaving the scheme element stops slot reading until the next scheme
                        // starts.
                        if (reader.Name == "a:clrScheme")
                            schemaName = string.Empty;
                        break;
                }
            }
        }

        /// <summary>
        /// Loads special styles defined in document.
        /// </summary>
        /// <param name="reader">Styles reader.</param>
        private void LoadStyles(XmlReader reader)
        {
            // State shared across iterations: fontName and fontSize collect the document defaults,
            // style is the style whose child elements are being read, and type and id hold the
            // attributes of the current style element.
            string fontName = string.Empty;
            float fontSize = 0;
            RtfStyle style = null;
            string type = string.Empty;
            string id = string.Empty;

            // Both collections are rebuilt from this part, so anything they held before the load
            // is dropped.
            _document.Inner.Fonts.Clear();
            _document.Inner.Styles.Clear();

            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (GetName(reader))
                        {
                            case "docDefaults":
                                continue;
                            case "rPrDefault": // run properties
                                // Entering the default run properties resets the collected font to
                                // no name and 12 points. The rPr element inside rPrDefault arrives
                                // while style is still null, so the rPr case below does nothing
                                // and its rFonts and sz children reach this loop directly.
                                fontName = string.Empty;
                                fontSize = 12;
                                break;
                            case "rFonts":
                                // Only the ascii attribute is kept. Inside a style's rPr the same
                                // element never reaches here, because ReadTextProperties consumes
                                // that whole subtree.
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "ascii")
                                        fontName = reader.Value;
                                }
                                break;
                            case "sz":
                            case "szCs":
                                // Sizes are in half-points: val 22 gives 11. sz and szCs share the
                                // case, so whichever of the two comes last wins.
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "val")
                                        fontSize = ToInteger(reader.Value) / 2f;
                                }
                                break;
                            case "lang":
                                // The culture is built from the lang val; the last lang element
                                // outside a style's run properties decides _ci.
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "val")
                                        _ci = new System.Globalization.CultureInfo(reader.Value);
                                }
                                break;
                            case "latentStyles":  // latent style List
                            case "lsdException":  // latent style
                                // Latent style entries are walked attribute by attribute, but
                                // nothing is stored from them.
                                while (reader.MoveToNextAttribute())
                                {
                                    string propName = reader.Name;
                                }
                                break;
                            case "style": // Defined Style
                                // Both fields are cleared so values from the previous style
                                // element cannot carry into this one.
                                type = id = string.Empty;
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "type":
                                            type = reader.Value;
                                            break;
                                        case "default":
                                            ToInteger(reader.Value); // just verify value!
                                            break;
                                        case "styleId":
                                            id = reader.Value;
                                            break;
                                    }
                                }
                                // A style element missing either its type or its styleId creates
                                // no style.
                                if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(id))
                                    break;
                                // Types other than the four handled leave style null, so the name,
                                // basedOn and property children that follow are ignored until the
                                // next style element.
                                style = null;
                                switch (type)
                                {
                                    case "paragraph":
                                        style = new RtfParagraphStyle(_document.Inner.Styles);
                                        break;
                                    case "character":
                                        style = new RtfCharacterStyle(_document.Inner.Styles);
                                        break;
                                    case "table":
                                        style = new RtfTableStyle(_document.Inner.Styles);
                                        break;
                                    case "numbering":
                                        style = new RtfListStyle(_document.Inner.Styles);
                                        break;
                                }
                                if (style != null)
                                {
                                    // The style joins the collection before its Name is set to the
                                    // styleId. Later lookups by id, from basedOn, pStyle, rStyle
                                    // and tblStyle, go through that name.
                                    _document.Inner.Styles.Add(style);
                                    style.Name = id;
                                }
                                type = string.Empty;
                                break;
                            case "name":
                                while (reader.MoveToNextAttribute())
                                {
                                    // The display name goes to Title, keeping Name equal to the
                                    // styleId used for lookups.
                                    if (GetName(reader) == "val" && style != null)
                                        style.Title = reader.Value;
                                }
                                break;
                            case "uiPriority":
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "val" && style != null)
                                        style.Priority = ToInteger(reader.Value);
                                }
                                break;
                            case "qFormat":
                                break;
                            case "basedOn":
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "val" && style != null)
                                    {
                                        // The base is looked up by id among the styles added so
                                        // far, so it resolves when the base style appears earlier
                                        // in the part.
                                        RtfStyle baseStyle = _document.Inner.Styles[reader.Value];
                                        style.BaseStyle = baseStyle;
                                    }
                                }
                                break;
                            case "pPr":
                                // Paragraph properties of a paragraph style are read into its
                                // template paragraph; ReadParagraphProperties consumes the whole
                                // pPr subtree.
                                if (style is RtfParagraphStyle)
                                    ReadParagraphProperties(reader, ((RtfParagraphStyle)style).Paragraph);
                                break;
                            case "rPr":
                                // Run properties are consumed by ReadTextProperties. Each
                                // paragraph or character style that has an rPr also overwrites the
                                // document's DefaultFont, so the last such style in the part
                                // decides it; table and list styles skip their rPr entirely.
                                if (style is RtfParagraphStyle)
                                {
                                    ReadTextProperties(reader, ((RtfParagraphStyle)style).String);
                                    _document.DefaultFont = ((RtfParagraphStyle)style).String.Font;
                                }
                                else if (style is RtfCharacterStyle)
                                {
                                    ReadTextProperties(reader, ((RtfCharacterStyle)style).String);
                                    _document.DefaultFont = ((RtfCharacterStyle)style).String.Font;
                                }
                                break;
                            case "tblInd":
                                // The table indent is converted from twentieths of a point: w 720
                                // gives 36. Only a positive result on a table style is applied;
                                // the type attribute is read but not used.
                                float pos = 0;
                                string type1 = string.Empty;
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "w":
                                            pos = ToCoordinate(reader.Value);
                                            break;
                                        case "type": // dxa
                                            type1 = reader.Value;
                                            break;
                                    }
                                }
                                if ((style is RtfTableStyle) && pos > 0)
                                    ((RtfTableStyle)style).Table.Indent = pos;
                                break;
                            case "tblCellMar":
                                // Cell margins and borders of a table style go to its cell and
                                // table templates; both helpers read until the end tag of the
                                // element they start on.
                                if (style is RtfTableStyle)
                                    ReadCellMargins(reader, ((RtfTableStyle)style).Cell);
                                break;
                            case "tblBorders":
                                if (style is RtfTableStyle)
                                    ReadBorder(reader, ((RtfTableStyle)style).Table);
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        switch (GetName(reader))
                        {
                            case "docDefaults":
                                break;
                            case "rPrDefault":
                                // At the end of the defaults a named font becomes the document
                                // font at the collected size, 12 if the size read as 0, and the
                                // name is remembered in _fontName. Without a name, a non-zero size
                                // is applied with a fixed fallback family. Because entering
                                // rPrDefault sets the size to 12, only an explicit sz of 0 without
                                // a name skips both branches.
                                if (!string.IsNullOrEmpty(fontName))
                                {
                                    fontSize = fontSize == 0 ? 12 : fontSize;
                                    _document.SetFont(new Font(fontName, fontSize), false);
                                    _fontName = fontName;
                                }
                                else if (fontSize != 0)
                                {
                                    _document.SetFont(new Font("Times New Roman", fontSize), false);
                                }
                                break;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Loads the font information for document.
        /// </summary>
        /// <param name="reader">Styles reader.</param>
        private void LoadFontTable(XmlReader reader)
        {
            // One font is built per font element and finished at its end tag. The DocxTest calls
            // require the child elements to appear inside a font element, otherwise the load ends
            // with FormatException.
            RtfFont font = null;
            _document.Inner.Fonts.Clear();
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (GetName(reader))
                        {
                            case "fonts":
                                break;
                            case "font":
                                font = new RtfFont();
                                while (reader.MoveToNextAttribute())
                                {
                                    // The font element's name attribute becomes the font's family
                                    // name.
                                    if (GetName(reader) == "name")
                                        font.Name = reader.Value;
                                }
                                break;
                            case "panose1":
                                DocxTest(font != null);
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "val")
                                        font.RtfPanose = reader.Value;
                                }
                                break;
                            case "charset":
                                DocxTest(font != null);
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "val":
                                            // The charset val is hexadecimal: "80" gives 128 and
                                            // "00" gives 0. A non-hex value makes Convert.ToByte
                                            // throw FormatException.
                                            font.CharSet = Convert.ToByte(reader.Value, 16);
                                            break;
                                        case "characterSet":
                                            break;
                                    }
                                }
                                break;
                            case "family":
                                DocxTest(font != null);
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "val")
                                        font.RtfFamily = reader.Value;
                                }
                                break;
                            case "sig":
                                DocxTest(font != null);
                                // Signature attributes are recognised one by one, but nothing is
                                // stored from them.
                                while (reader.MoveToNextAttribute())
                                {
                                    string propName = GetName(reader);
                                    switch (propName)
                                    {
                                        case "usb0":
                                            break;
                                        case "usb1":
                                            break;
                                        case "usb2":
                                            break;
                                        case "usb3":
                                            break;
                                        case "csb0":
                                            break;
                                        case "csb1":
                                            break;
                                    }
                                }
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        switch (GetName(reader))
                        {
                            case "font":
                                DocxTest(font != null);
                                // The finished font is converted to a Font through RtfFont's
                                // explicit conversion and passed to SetFont, then the previous
                                // current font is set back, so CurrentFont after the table is the
                                // same as before it.
                                Font oldFont = _document.CurrentFont;
                                _document.SetFont((Font)font, false);
                                _document.SetFont(oldFont, false);
                                font = null;
                                break;
                            case "fonts":
                                // Returning at the fonts end tag stops reading; nothing after the
                                // root is visited.
                                return;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Loads numbering format of list.
        /// </summary>
        /// <param name="reader">Numbering reader.</param>
        private void LoadNumbering(XmlReader reader)
        {
            // listId carries the numId of the num element being read to its abstractNumId child;
            // templateDic maps abstractNumId values to templates for that link.
            int listId = -1;
            RtfListTable list = null;
            RtfListTemplate template = null;
            RtfListLevel level = null;

            Dictionary<int, RtfListTemplate> templateDic = new Dictionary<int, RtfListTemplate>();
            // A numbering part replaces any list table the document had; the new table is created
            // when the root element is read.
            _document.Inner.ListTable = null;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (GetName(reader))
                        {
                            case "numbering":
                                list = new RtfListTable(_document.Inner);
                                _document.Inner.ListTable = list;
                                break;
                            case "abstractNum":
                                DocxTest(list != null);
                                // Each abstractNum becomes a template owned by the list table;
                                // DocxTest requires the root to have been read first.
                                template = new RtfListTemplate(list);
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "abstractNumId")
                                    {
                                        // Ids use automatic base parsing: digits only, with an
                                        // optional leading minus, is decimal, anything else
                                        // hexadecimal, so "10" gives 10 and "1A" gives 26. A
                                        // repeated id keeps its first template in templateDic, but
                                        // the template is still appended to the list.
                                        template.NumId = ToInteger(reader.Value, true);
                                        if (!templateDic.ContainsKey(template.NumId))
                                            templateDic.Add(template.NumId, template);
                                        // some file, the The List Style is not defined in Document defined order.
                                        // So we need it ordered
                                        list.Add(template);
                                    }
                                }
                                break;
                            case "multiLevelType":
                                DocxTest(list != null);
                                while (reader.MoveToNextAttribute())
                                {
                                    // IsHybrid belongs to the whole list table, so the last
                                    // multiLevelType read in the part decides it.
                                    if (GetName(reader) == "val" && list != null)
                                        list.IsHybrid = reader.Value.Equals("hybridMultilevel");
                                }
                                break;
                            case "tmpl":
                                DocxTest(template != null);
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "val" && template != null)
                                        template.TemplateId = ToInteger(reader.Value, true);
                                }
                                break;
                            case "lvl":
                                DocxTest(template != null);
                                // A new level is created for each lvl element. It joins the
                                // template only through the ilvl branch below, while the start,
                                // numFmt, lvlText, lvlJc, pPr and rPr children write into it
                                // either way.
                                level = new RtfListLevel(template);
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "ilvl":
                                            // The level number is parsed so non-numeric text fails
                                            // the load, but levels are kept in the order they are
                                            // read, not by their number.
                                            ToInteger(reader.Value, true); // is unique
                                            template.Add(level);
                                            // do add method here, because sometime "lvl" don't have "ilvl" properties, but "Word" application always set the property by compile. 
                                            break;
                                        case "tplc":
                                            break;
                                    }
                                }
                                break;
                            case "start":
                                DocxTest(level != null);
                                while (reader.MoveToNextAttribute())
                                {
                                    // StartAt uses the same automatic base parsing as the ids
                                    // above.
                                    if (GetName(reader) == "val" && level != null)
                                        level.StartAt = ToInteger(reader.Value, true);
                                }
                                break;
                            case "numFmt":
                                DocxTest(level != null);
                                while (reader.MoveToNextAttribute())
                                {
                                    // numFmt values are mapped by GetListType; unknown formats
                                    // become RtfListType.None.
                                    if (GetName(reader) == "val" && level != null)
                                        level.ListType = GetListType(reader.Value);
                                }
                                break;
                            case "lvlText":
                                DocxTest(level != null);
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "val" && level != null)
                                        level.LevelText = reader.Value;
                                }
                                break;
                            case "lvlJc":
                                DocxTest(level != null);
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "val" && level != null)
                                        level.Alignment = GetAlignment(reader.Value);
                                }
                                break;
                            case "pPr":
                                DocxTest(level != null);
                                // Level paragraph properties are read without filling styles; the
                                // DocxTest just above guarantees level is set.
                                ReadParagraphProperties(reader, level.Paragraph, false);
                                break;
                            case "rPr":
                                DocxTest(level != null);
                                if (level != null)
                                    ReadTextProperties(reader, level.Text);
                                break;
                            case "numPicBullet":
                                // Picture bullet definitions are skipped together with their whole
                                // subtree.
                                ReadIgnored(reader);
                                break;
                            case "num": // <w:num w:numId="1"> || <w:num numId="1">
                                // The numId is remembered until this num element's abstractNumId
                                // child is read.
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "numId")
                                        listId = ToInteger(reader.Value, true);
                                }
                                break;
                            case "abstractNumId": // <w:abstractNumId w:val="0"/> || <w:abstractNumId val="0"/>
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "val")
                                    {
                                        int abstractNumId = ToInteger(reader.Value, true);
                                        // Links a num element to its abstract template by setting
                                        // ListId. A numId of 0 is skipped by the listId > 0 test,
                                        // and when several num elements name one template the last
                                        // one wins. listId is never reset, so a num without a
                                        // numId reuses the previous value.
                                        if (listId > 0 && templateDic.ContainsKey(abstractNumId))
                                            templateDic[abstractNumId].ListId = listId;
                                    }
                                }
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        switch (GetName(reader))
                        {
                            case "lvl":
                                // Closing tags release the current level and template, so stray
                                // children after them fail the DocxTest checks above.
                                level = null;
                                break;
                            case "abstractNum":
                                template = null;
                                break;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Loads the major body of document.
        /// </summary>
        /// <param name="reader">Document reader.</param>
        private void LoadDocument(XmlReader reader)
        {
            // Scans for the body and hands it to ReadSection with the document's main section.
            // ReadSection consumes the body up to its end tag, after which this loop only meets
            // the root's end tag.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (GetName(reader))
                    {
                        case "document":
                            // Loose depth checks: the root is at depth 0 or 1, and the body at
                            // most at depth 2.
                            DocxTest(reader.Depth <= 1);
                            break;
                        case "body":
                            DocxTest(reader.Depth <= 2);
                            ReadSection(reader, _document.MainSection);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the header/footer in defined sections.
        /// </summary>
        /// <param name="section">Section defines in document.</param>
        /// <param name="id">Id of image.</param>
        /// <param name="tag">Node tag in current position.</param>
        private void LoadHeaderFooter(RtfSection section, string id, string tag)
        {
            // gets numeric part of Id 
            StringBuilder builder = new StringBuilder();
            // As in LoadImage, only the digits of the id are kept: "rId8" gives 8.
            foreach (char c in id)
                if (char.IsDigit(c))
                    builder.Append(c);
            int index = int.Parse(builder.ToString());

            // search file
            string domainName = string.Empty;
            // Domain choice follows LoadImage's rule. Called from the body, _domain is "document",
            // because it is reset after every header or footer, so the reference resolves against
            // the body's relationships.
            foreach (string key in _relationships.Keys)
            {
                if (!string.IsNullOrEmpty(key))
                {
                    // choice document domain preferentially
                    if (string.IsNullOrEmpty(domainName) || key.ToLower().Equals(_domain)) 
                        domainName = key;
                }
            }
            Dictionary<int, string> relationships = _relationships[domainName];
            // fileName is the header or footer part, e.g. "word\header1.xml", and name is its file
            // name without extension, "header1", used both as the part's domain and to find its
            // relationship part.
            string fileName = @"word\" + relationships[index];
            string name = Path.GetFileNameWithoutExtension(fileName);

            // load relationships of the part
            Stream restionStream = GetZipStream(_zip, string.Format("word/_rels/{0}.xml.rels", name));
            // When the part has relationships, they are registered under name and _domain is
            // switched to it, so images and hyperlinks inside the part resolve against the part's
            // own relationships. Without a relationship part _domain stays "document".
            if (restionStream != null)
            {
                using (restionStream)
                {
                    using (XmlReader restionReader = XmlReader.Create(restionStream))
                    {
                        LoadRelationships(restionReader, name);
                    }
                }
                _domain = name;
            }

            // load file
            using (Stream stream = GetZipStream(_zip, fileName))
            {
                using (XmlReader reader = XmlReader.Create(stream))
                {
                    // tag is passed on; ReadHeaderFooter picks Header or Footer from the part's
                    // root element.
                    ReadHeaderFooter(reader, section, tag);
                }
            }
            // Restoring the body domain keeps later ids in the body resolving against the
            // document's relationships.
            _domain = "document";
        }

        /// <summary>
        /// Reads the header/footer.
        /// </summary>
        /// <param name="reader">Header/Footer reader.</param>
        /// <param name="section">Section defines in document.</param>
        /// <param name="tag">Node tag in current position.</param>
        private void ReadHeaderFooter(XmlReader reader, RtfSection section, string tag)
        {
            // owner stays null until the hdr or ftr root is seen; content read before it is
            // dropped.
            RtfHeaderFooter owner = null;

            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (GetName(reader))
                        {
                            case "hdr":
                                owner = section.Header;
                                break;
                            case "ftr":
                                owner = section.Footer;
                                break;
                            // Structured document tags are read with the section as their owner
                            // and then added to the header or footer.
                            case "sdt":
                                RtfSdtContent sdt = ReadSdt(reader, section);
                                if (sdt != null && owner != null)
                                    owner.Add(sdt);
                                break;
                            default:
                                // Every other element goes through ReadObject, which returns null
                                // for names it does not handle and leaves the reader in place so
                                // this loop walks into their children. Only results that implement
                                // IDocumentContent are kept. Children of handled elements are
                                // consumed by the readers they go to.
                                RtfObject obj = ReadObject(reader, owner);
                                if ((obj is IDocumentContent) && owner != null)
                                    owner.Content.Add(obj);
                                break;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Reads the interval between tabs.
        /// </summary>
        /// <param name="reader">Tabs reader.</param>
        /// <returns>An array of Single values representing interval between tabs.</returns>
        private float[] ReadTabIndents(XmlReader reader)
        {
            // Collects the left-aligned tab stops of a tabs element in points and returns at its
            // end tag.
            List<float> tabIndents = new List<float>();
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (GetName(reader) == "tab")
                        {
                            string val = string.Empty;
                            while (reader.MoveToNextAttribute())
                            {
                                switch (GetName(reader))
                                {
                                    case "val":
                                        // val is read when its attribute is met and tested when
                                        // pos is met, so a stop is only kept when the val
                                        // attribute precedes pos in the element.
                                        val = reader.Value.Trim().ToLower();
                                        break;
                                    case "pos":
                                        // Positions are in twentieths of a point: pos 720 gives
                                        // 36. Stops of any alignment other than left or start are
                                        // dropped.
                                        float pos = (float)(ToDouble(reader.Value) / 20.0);
                                        if (val.Equals("left") || val.Equals("start"))
                                            tabIndents.Add(pos);
                                        break;
                                }
                            }
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (GetName(reader) == "tabs")
                            return tabIndents.ToArray();
                        break;
                }
            }
            return tabIndents.ToArray();
        }

        /// <summary>
        /// Reads properties of paragraph.
        /// </summary>
        /// <param name="reader">Paragraph properties reader.</param>
        /// <param name="paragraph">Paragraph defines properties definded.</param>
        /// <returns>New section for all document.</returns>
        private RtfSection ReadParagraphProperties(XmlReader reader, RtfParagraph paragraph, bool fillStyle = false)
        {
            // Convenience overload that discards the alignment found in the properties.
            RtfHorizontalAlignment alignment;
            return ReadParagraphProperties(reader, paragraph, fillStyle, out alignment);
        }

        /// <summary>
        /// Reads properties of paragraph.
        /// </summary>
        /// <param name="reader">Paragraph properties reader.</param>
        /// <param name="paragraph">Paragraph defines properties definded.</param>
        /// <param name="alignment">The align style is defined in paragraph.</param>
        /// <returns>New section for all document.</returns>
        private RtfSection ReadParagraphProperties(XmlReader reader, RtfParagraph paragraph, bool fillStyle, out RtfHorizontalAlignment alignment)
        {
            // alignment starts as Undefined, so a caller that passes its own variable as the out
            // argument loses any earlier value unless a jc element sets it.
            alignment = RtfHorizontalAlignment.Undefined;
            // An empty pPr has no children and no end tag, so there is nothing to read.
            if (reader.IsEmptyElement)
                return null;
            // The start depth lets the loop stop at the end tag of this pPr rather than at an
            // inner one.
            int depth = reader.Depth;
            RtfListText listText = null;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (GetName(reader))
                        {
                            case "widowControl":
                                XmlNodeType type = reader.NodeType;
                                break;
                            case "numPr":
                                // numPr adds a list-text object to the paragraph; its level and id
                                // come from the ilvl and numId children, and it is filled at the
                                // next end tag.
                                listText = new RtfListText(paragraph);
                                paragraph.Add(listText);
                                break;
                            case "ilvl":
                                while (reader.MoveToNextAttribute())
                                {
                                    // ilvl is zero-based in the file and one-based here: val 0
                                    // gives ListLevel 1. Both ilvl and numId are ignored when no
                                    // numPr opened first.
                                    if (GetName(reader) == "val" && listText != null)
                                        listText.ListLevel = ToInteger(reader.Value) + 1;
                                }
                                break;
                            case "numId":
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "val" && listText != null)
                                        listText.ListId = ToInteger(reader.Value);
                                }
                                break;
                            case "spacing":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "before":
                                            // Spacing before and after is in twentieths of a
                                            // point: 240 gives 12. The line spacing attribute is
                                            // not read.
                                            paragraph.SpacesBefore = ToCoordinate(reader.Value);
                                            break;
                                        case "after":
                                            paragraph.SpacesAfter = ToCoordinate(reader.Value);
                                            break;
                                    }
                                }
                                break;
                            case "outlineLvl":
                                bool isLevel = false;
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "val")
                                        isLevel = true;
                                }
                                break;
                            case "pStyle":
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "val")
                                    {
                                        // The paragraph style is looked up by id, and only a
                                        // paragraph style is applied. Its font also becomes the
                                        // document's current font, which ReadTextProperties uses
                                        // as the fallback for runs that name no family or size.
                                        RtfStyle style = _document.Inner.Styles[reader.Value];
                                        if (style is RtfParagraphStyle)
                                        {
                                            paragraph.Style = (RtfParagraphStyle)style;
                                            _document.SetFont(paragraph.Style.Paragraph.Font, false);
                                        }
                                    }
                                }
                                break;
                            case "jc":
                                while (reader.MoveToNextAttribute())
                                {
                                    // jc is mapped by GetAlignment and handed back through the out
                                    // parameter; ReadParagraph applies it when the paragraph ends.
                                    if (GetName(reader) == "val")
                                        alignment = GetAlignment(reader.Value);
                                }
                                break;
                            case "tabs":
                                // ReadTabIndents consumes the tabs subtree and returns on its end
                                // tag, so this loop never sees the tab stops themselves.
                                paragraph.TabIndents = ReadTabIndents(reader);
                                break;
                            case "shd":
                                // The fill is a six-digit hex color made opaque; values such as
                                // auto give transparent white through ToRgbColor.
                                while (reader.MoveToNextAttribute())
                                {
                                    // make paragraph filling
                                    if (GetName(reader) == "fill")
                                        paragraph.BackFilling = ToRgbColor(reader.Value, 0xFF);
                                }
                                break;
                            case "ind":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "leftChars":
                                            // leftChars is stored as an integer; left and right
                                            // indents are converted from twentieths of a point.
                                            paragraph.LeftChars = ToInteger(reader.Value);
                                            break;
                                        case "left":
                                            paragraph.LeftIndent = ToCoordinate(reader.Value);
                                            break;
                                        case "right":
                                            paragraph.RightIndent = ToCoordinate(reader.Value);
                                            break;
                                    }
                                }
                                break;
                            case "sectPr":
                                // A section break inside the paragraph applies its properties to
                                // the paragraph's owning section and returns a new section under
                                // the main section, ending this read early; ReadParagraph returns
                                // that section and ReadSection makes it current. When the
                                // paragraph is not owned by a section, the sectPr children are
                                // read by this loop as ordinary paragraph properties.
                                RtfSection parentOwner = paragraph.Owner as RtfSection;
                                if (parentOwner != null)
                                {
                                    ReadSectionProperies(reader, parentOwner);
                                    return new RtfSection(paragraph.DocumentOwner.MainSection);
                                }
                                break;
                            case "rPr":
                                // Paragraph-mark run properties are read into a scratch string;
                                // only its resulting font is kept, and only when it differs from
                                // the paragraph's font.
                                RtfString text = new RtfString(paragraph);
                                ReadTextProperties(reader, text);
                                if (!text.Font.Equals(paragraph.Font))
                                    paragraph.Font = text.Font;
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // The list text is filled at the first end tag after numPr opened, which
                        // is numPr's own end tag when its children are self-closing; fillStyle is
                        // passed through.
                        if (listText != null)
                        {
                            listText.Fill(_document, fillStyle);
                            listText = null;
                        }
                        // Returning at this pPr's end tag leaves the reader on it for the caller's
                        // loop.
                        if (reader.Depth <= depth)
                            return null;
                        break;
                }
            }
            // Reached only when the input ends inside the element.
            return null;
        }

        /// <summary>
        /// Reads paragraph defined in document.
        /// </summary>
        /// <param name="reader">Paragraph reader.</param>
        /// <param name="owner">Owner of paragraph.</param>
        /// <returns>The RtfObject object.</returns>
        private RtfObject ReadParagraph(XmlReader reader, RtfObject owner, bool fillStyle = false)
        {
            // depth bounds the read at this element's end tag. The element need not be a
            // paragraph: ReadHyperlink and the text box readers also call this to collect their
            // element's children as paragraph content.
            int depth = reader.Depth;
            string type = reader.Name;
            RtfParagraph paragraph = new RtfParagraph(owner);
            // An empty paragraph returns at once, with no alignment or culture applied.
            if (reader.IsEmptyElement)
                return paragraph;
            string fontName = string.Empty;
            // Culture and alignment start from the document's current values; pPr and lang can
            // override them for this paragraph. CurrentAlignment itself is set by table and row
            // justification in ReadTable and ReadRow.
            CultureInfo ci = _document.CurrentCulture;
            RtfHorizontalAlignment alignment = _document.CurrentAlignment;
            RtfString str = new RtfString(paragraph);
            RtfListText listText = null;
            while (reader.Read())
            {
                // numPr met outside pPr is handled before the node-type switch because both its
                // start and end tags matter: the start adds a list-text object, the end fills it.
                // The ilvl and numId cases below write into that object.
                if (GetName(reader) == "numPr")
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        listText = new RtfListText(paragraph);
                        paragraph.Add(listText);
                    }
                    else
                    {
                        listText.Fill(_document, false);
                        listText = null;
                    }
                    continue;
                }
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (GetName(reader))
                        {
                            case "sdt":
                                break;
                            case "pPr":
                                // The paragraph's properties are consumed here. A non-null result
                                // means pPr held a section break, and the new section is returned
                                // in place of the paragraph.
                                RtfSection section = ReadParagraphProperties(reader, paragraph, fillStyle, out alignment);
                                if (section != null)
                                    return section;
                                break;
                            case "rFonts":
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "ascii")
                                        fontName = reader.Value;
                                }
                                break;
                            case "rPr":
                                // Run properties met directly at this level only contribute their
                                // shading to the paragraph's background.
                                RtfString paragraphStr = new RtfString(paragraph);
                                ReadTextProperties(reader, paragraphStr);
                                paragraph.BackFilling = paragraphStr.BackColor;
                                break;
                            case "lang":
                                while (reader.MoveToNextAttribute())
                                {
                                    // CultureInfo.GetCultureInfo returns a cached read-only
                                    // culture; it is applied to the paragraph's strings when the
                                    // paragraph ends.
                                    if (GetName(reader) == "val")
                                        ci = CultureInfo.GetCultureInfo(reader.Value);
                                }
                                break;
                            case "jc":
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "val")
                                        alignment = GetAlignment(reader.Value);
                                }
                                break;
                            case "textAlignment":
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "val")
                                        GetAlignment(reader.Value);
                                }
                                break;
                            case "ilvl":
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "val")
                                        listText.ListLevel = ToInteger(reader.Value) + 1;
                                }
                                break;
                            case "numId":
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "val")
                                        listText.ListId = ToInteger(reader.Value);
                                }
                                break;
                            case "oMath": // Equation
                                // Math content is skipped whole, so equations leave nothing in the
                                // paragraph.
                                ReadIgnored(reader);
                                break;
                            default:
                                // Other children are read by ReadObject and placed by kind:
                                // drawing canvases go to the paragraph's owner container rather
                                // than the paragraph, and are dropped when the owner is not a
                                // container; a paragraph-content group is unpacked so its items
                                // become direct children; other paragraph content is added as is.
                                // Anything else, including null for unhandled names, is dropped.
                                RtfObject obj = ReadObject(reader, paragraph);
                                if (obj == null)
                                    break;
                                if (obj is RtfDrawingCanvas)
                                {
                                    IRtfContainer container = paragraph.Owner as IRtfContainer;
                                    if (container == null)
                                        break;
                                    container.Add(obj);
                                }
                                else if (obj is RtfParagraphContent)
                                {
                                    foreach (RtfObject rpcObj in (RtfParagraphContent)obj)
                                        paragraph.Add(rpcObj);
                                }
                                else if (obj is IParagraphContent)
                                {
                                    paragraph.Add(obj);
                                }
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // At this element's end tag the collected alignment is applied. For a
                        // paragraph inside a cell, the cell keeps its vertical part and takes the
                        // new horizontal one: MiddleLeft with Center becomes MiddleCenter.
                        if (reader.Depth <= depth)
                        {
                            if (alignment != RtfHorizontalAlignment.Undefined)
                            {
                                paragraph.Alignment = alignment;
                                RtfCell cell = paragraph.Owner as RtfCell;
                                if (cell != null)
                                    cell.Alignment = SetAlingment(cell.Alignment, alignment);
                            }
                            // A lang found at paragraph level is pushed to every string already in
                            // the paragraph, overriding the culture each string read for itself.
                            if (ci != _document.CurrentCulture)
                            {
                                foreach (var o in paragraph.Content)
                                {
                                    if (o is RtfString)
                                        ((RtfString)o).Culture = ci;
                                }
                            }
                            return paragraph;
                        }
                        break;
                }
            }
            // Running out of input before the end tag means a truncated part, reported as
            // FormatException.
            DocxTest(false);
            return null;
        }

        /// <summary>
        /// Reads text properties defined for paragraph.
        /// </summary>
        /// <param name="reader">Paragraph properties reader.</param>
        /// <param name="str">Text object for joined paragraph string.</param>
        private void ReadTextProperties(XmlReader reader, RtfString str)
        {
            // An empty rPr has no end tag, so the method returns before the font is built and str
            // keeps whatever font it already had.
            if (reader.IsEmptyElement)
                return;
            int depth = reader.Depth;
            // Family, size and style flags are collected while reading and turned into one Font at
            // the end tag, because a Font cannot be changed after it is constructed.
            string fontFamily = string.Empty;
            float fontSize = 0;
            bool bold = false, italic = false, strikethrough = false;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (GetName(reader))
                        {
                            case "rStyle":
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "val")
                                    {
                                        RtfCharacterStyle style = _document.Inner.Styles[reader.Value] as RtfCharacterStyle;
                                    }
                                }
                                break;
                            case "rFonts":
                                while (reader.MoveToNextAttribute())
                                {
                                    // ascii always sets the family; hAnsi and eastAsia only fill
                                    // it while it is still empty, so their order among the
                                    // attributes matters: with hAnsi before eastAsia and no ascii,
                                    // hAnsi wins.
                                    switch (GetName(reader))
                                    {
                                        case "ascii":
                                            fontFamily = reader.Value;
                                            break;
                                        case "hAnsi":
                                            if (!string.IsNullOrEmpty(fontFamily))
                                                break;
                                            fontFamily = reader.Value;
                                            break;
                                        case "eastAsia":
                                            if (!string.IsNullOrEmpty(fontFamily))
                                                break;
                                            fontFamily = reader.Value;
                                            break;
                                        case "hint":
                                            // The hint marks the run as East Asian text only for
                                            // the value eastAsia.
                                            str.IsEastAsia = reader.Value.Equals("eastAsia");
                                            break;
                                    }
                                }
                                break;
                            case "sz":
                                while (reader.MoveToNextAttribute())
                                {
                                    // sz is in half-points: 28 gives 14.
                                    if (GetName(reader) == "val")
                                        fontSize = ToInteger(reader.Value) / 2f;
                                }
                                break;
                            case "szCs":
                                while (reader.MoveToNextAttribute())
                                {
                                    // szCs counts only when no size has been read yet; an sz that
                                    // follows it still overrides.
                                    if (GetName(reader) == "val" && fontSize == 0)
                                        fontSize = ToInteger(reader.Value) / 2f;
                                }
                                break;
                            case "b":
                            case "bCs":
                                // These flags are set by the element's presence alone; a val
                                // attribute on them is not read.
                                bold = true;
                                break;
                            case "i":
                            case "iCs":
                                italic = true;
                                break;
                            case "strike":
                                strikethrough = true;
                                break;
                            case "u":
                                while (reader.MoveToNextAttribute())
                                {
                                    // Underline names are mapped by GetUnderline,
                                    // case-insensitively; unknown names give no underline.
                                    if (GetName(reader) == "val")
                                        str.Underline = GetUnderline(reader.Value);
                                }
                                break;
                            case "vertAlign":
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "val")
                                    {
                                        // Only subscript and superscript set anything; baseline
                                        // leaves both flags as they were.
                                        switch (reader.Value.Trim().ToLower())
                                        {
                                            case "subscript":
                                                str.Subscript = true;
                                                break;
                                            case "superscript":
                                                str.Superscript = true;
                                                break;
                                        }
                                    }
                                }
                                break;
                            case "spacing":
                                if (string.IsNullOrEmpty(reader.Value))
                                    break;
                                str.Expand = ToInteger(reader.Value) / 20f;
                                break;
                            case "vanish":
                                // Hidden text gets a fully transparent white fore color; a color
                                // element later in the same properties replaces it.
                                str.ForeColor = Color.FromArgb(0, 255, 255, 255);
                                break;
                            case "color":
                                while (reader.MoveToNextAttribute())
                                {
                                    // The color val is hex: "FF0000" gives opaque red, while
                                    // "auto", not being six characters, gives transparent white.
                                    if (GetName(reader) == "val")
                                        str.ForeColor = ToRgbColor(reader.Value, 0xFF);
                                }
                                break;
                            case "shd":
                                string pattern = string.Empty;
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "val":
                                            break;
                                        case "color":
                                            break;
                                        case "fill":
                                            // Only the shading's fill is used, as the run
                                            // background; the pattern and pattern color are read
                                            // but not applied.
                                            str.BackColor = ToRgbColor(reader.Value, 0xFF);
                                            break;
                                    }
                                }
                                break;
                            case "lang":
                                while (reader.MoveToNextAttribute())
                                {
                                    // GetCultureInfo throws CultureNotFoundException for a tag the
                                    // platform does not know.
                                    if (GetName(reader) == "val")
                                        str.Culture = CultureInfo.GetCultureInfo(reader.Value);
                                }
                                break;
                            case "highlight":
                                while (reader.MoveToNextAttribute())
                                {
                                    // Highlight names go through ToNamedColor, which knows eight
                                    // basic names; other names give transparent white.
                                    if (GetName(reader) == "val")
                                        str.BackColor = ToNamedColor(reader.Value);
                                }
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // At this rPr's end tag the font is built. A missing family falls back to
                        // _fontName from the document defaults, else to the current document
                        // font's name; a missing size falls back to the current document font's
                        // size, or 12. For example sz 28 with b and no rFonts gives a 14-point
                        // bold font in the default family.
                        if (reader.Depth <= depth)
                        {
                            // set effect of fonts
                            FontStyle fs = FontStyle.Regular;
                            if (bold)
                                fs |= FontStyle.Bold;
                            if (italic)
                                fs |= FontStyle.Italic;
                            if (strikethrough)
                                fs |= FontStyle.Strikeout;
                            if (string.IsNullOrEmpty(fontFamily))
                                fontFamily = string.IsNullOrEmpty(this._fontName) ? _document.CurrentFont.Name : this._fontName;
                            if (fontSize == 0)
                                fontSize = (float)(_document.CurrentFont != null ? _document.CurrentFont.Size : 12);
                            str.Font = new Font(fontFamily, fontSize, fs);
                            return;
                        }
                        break;
                }
            }
            DocxTest(false);
        }

        /// <summary>
        /// Reads text defined in document.
        /// </summary>
        /// <param name="reader">Text reader.</param>
        /// <param name="owner">Owner of text.</param>
        /// <returns>The RtfObject object.</returns>
        /// <remarks>
        /// Not all of usefull element be supported. (SmartTage, CustomXml, ...)
        /// </remarks>
        private RtfObject ReadText(XmlReader reader, RtfObject owner)
        {
            // Reads a run. A plain run yields one RtfString at its end tag. A run that begins a
            // complex field keeps the read going across the following sibling runs until the
            // field's end character, and then returns an RtfParagraphContent holding any text
            // before the field and the field object.
            int depth = reader.Depth;
            RtfString str = new RtfString(owner);
            StringBuilder result = new StringBuilder();
            bool isBreak = false;

            // cpyStr is the group returned for a recognised field; complexField is the field being
            // built, seeded from an enclosing table-of-contents owner if there is one. isComplex
            // is true between the begin and separate characters, isToc from the first instruction
            // text until the end character.
            RtfInnerContent cpyStr = null;
            IRtfTocField tocOwner = (IRtfTocField)owner.GetNearOwner(typeof(IRtfTocField));
            RtfField complexField = tocOwner != null ? tocOwner.TocField : null;
            bool isComplex = false;
            bool isToc = false;

            // A sym element's font and character code, applied when the run ends.
            string complexSymbolFont = string.Empty;
            int complexSymbolCode = -1;

            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (GetName(reader))
                        {
                            case "r":
                                // A new run met during a field read starts with an empty text
                                // buffer, so text of earlier runs survives only if it was already
                                // moved into the group.
                                result.Remove(0, result.Length);
                                break;
                            case "rPr":
                                // Run properties set str's font and colors; in a field spanning
                                // several runs each run's properties overwrite the previous ones.
                                ReadTextProperties(reader, str);
                                break;
                            case "hyperlink":
                                // Because a field read continues past its own run, sibling
                                // hyperlinks of a table of contents reach this loop. Inside such a
                                // field a hyperlink is read with the current group as owner, added
                                // to it, and the group is returned at once.
                                if (complexField == null)
                                    break;
                                RtfHyperlink rhlink = ReadHyperlink(reader, cpyStr);
                                cpyStr.Add(rhlink);
                                return cpyStr;
                            case "br":
                                // A page-type break returns immediately as an RtfPageBreak without
                                // collecting the run's text; other break types only mark the run
                                // for a line break, handled at the run end.
                                isBreak = true;
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "type":
                                            switch (reader.Value)
                                            {
                                                case "page":
                                                    return new RtfPageBreak(owner);
                                                case "column":
                                                case "textWrapping":
                                                default:
                                                    break;
                                            }
                                            break;
                                        case "clear": // none, left, right, all
                                            bool clear = reader.Value == "all";
                                            break;
                                    }
                                }
                                break;
                            case "tab":
                                // Tab elements become tab characters in the run text.
                                result.Append('\t');
                                break;
                            case "sym":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "font":
                                            complexSymbolFont = reader.Value;
                                            break;
                                        case "char":
                                            // The char attribute is hexadecimal and is appended as
                                            // that character code when the run ends.
                                            complexSymbolCode = ToInteger(reader.Value, 16);
                                            break;
                                    }
                                }
                                break;
                            case "t":
                                while (reader.MoveToNextAttribute())
                                {
                                    // With xml:space preserve a space is appended before the text
                                    // node is read; GetName with the xml prefix matches the
                                    // attribute as "space".
                                    if (GetName(reader, "xml") == "space")
                                    {
                                        if (reader.Value.ToLower().Equals("preserve"))
                                            result.Append(' ');
                                    }
                                }
                                break;
                            case "fldChar":
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "fldCharType")
                                    {
                                        string value = reader.Value;
                                        switch (value)
                                        {
                                            // begin opens the instruction part, separate closes it
                                            // and marks the field, and end marks the field
                                            // complete and clears isToc so the run end can return
                                            // the group.
                                            case "begin":
                                                isComplex = true;
                                                break;
                                            case "separate":
                                                if (complexField != null)
                                                    complexField.CharType = FieldCharType.Separate;
                                                isComplex = false;
                                                break;
                                            case "end":
                                                if (complexField != null)
                                                    complexField.CharType = FieldCharType.End;
                                                isToc = false;
                                                break;
                                        }
                                    }
                                }
                                break;
                            case "instrText":
                                // Instruction text makes the following text nodes be parsed as a
                                // field instruction, as long as isComplex is also set.
                                isToc = true;
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader, "xml") == "space")
                                    {
                                        if (reader.Value.ToLower().Equals("preserve"))
                                            result.Append(' ');
                                    }
                                }
                                break;
                            case "pict":
                                // A VML picture ends the run read; ReadPicture stops at the pict
                                // end tag.
                                return ReadPicture(reader, owner, false);
                            case "drawing":
                            case "mc:AlternateContent":
                                // A drawing or alternate-content block is read by
                                // ReadDrawingCanvas, then the reader advances to the first node at
                                // or above the run's depth, which is the run's end tag, so the
                                // caller continues after the run.
                                RtfDrawingCanvas drawingCanvas = ReadDrawingCanvas(reader, owner);
                                // ignore content
                                do
                                {
                                    reader.Read();
                                } while (reader.Depth > depth);
                                return drawingCanvas;
                            case "object":
                                // OLE objects are read like VML pictures; when nothing is built,
                                // reading of the run goes on.
                                RtfObject injectObj = ReadOleObject(reader, owner);
                                if (injectObj != null)
                                    return injectObj;
                                break;
                        }
                        break;
                    case XmlNodeType.SignificantWhitespace:
                        // Whitespace-only text under xml:space preserve replaces the space
                        // appended for the attribute instead of adding to it, so a text element
                        // holding one space yields one space.
                        if (result.Length > 0 && result[result.Length - 1] == ' ')
                            result.Remove(result.Length - 1, 1);
                        result.Append(RtfString.GetInside(reader.Value));
                        break;
                    case XmlNodeType.Text:
                        if (isComplex && isToc)
                        {
                            string[] toc = string.Empty.Split(' ');
                            // The instruction is split on spaces and its first word picks the
                            // field type, e.g. PAGE gives an RtfPageField and TOC an RtfTocField.
                            // The whole word array, keyword included, goes to ReadParameters for
                            // fields that take parameters. An unknown keyword clears complexField
                            // and the instruction text is kept as plain text.
                            toc = reader.Value.Trim().Split(' ');
                            string tocFlag = toc[0];
                            switch (tocFlag)
                            {
                                case "AUTONUM":
                                    complexField = new RtfNumField(owner);
                                    break;
                                case "SEQ":
                                    complexField = new RtfSequenceField(owner);
                                    break;
                                case "PAGE":
                                    complexField = new RtfPageField(owner);
                                    break;
                                case "NUMPAGES":
                                    complexField = new RtfNumPagesField(owner);
                                    break;
                                case "DATE":
                                    complexField = new RtfDateField(owner);
                                    break;
                                case "TIME":
                                    complexField = new RtfPageField(owner);
                                    break;
                                case "FILENAME":
                                    complexField = new RtfFileNameField(owner);
                                    break;
                                case "PAGEREF":
                                    complexField = new RtfPageRefField(owner);
                                    break;
                                case "TOC":
                                    complexField = new RtfTocField(owner);
                                    // A new table-of-contents field is also registered on the
                                    // enclosing owner, so later runs and hyperlinks read under
                                    // that owner find it through GetNearOwner.
                                    if (tocOwner != null)
                                        tocOwner.TocField = (RtfTocField)complexField;
                                    break;
                                default:
                                    complexField = null;
                                    break;
                            }
                            if (complexField != null)
                            {
                                if (complexField is IFieldParameters)
                                    ((IFieldParameters)complexField).ReadParameters(toc);
                                // A recognised field starts the group: text already collected in
                                // this run goes first as a string, then the field. str is replaced
                                // by a fresh string so later text cannot alter the one already
                                // added.
                                complexField.CharType = FieldCharType.Begin;
                                cpyStr = new RtfParagraphContent(owner);
                                if (result.Length > 0)
                                {
                                    str.Text = result.ToString();
                                    result.Remove(0, result.Length);
                                    cpyStr.Add(str);
                                }
                                if (complexField.ParagraphOwner != null) // patch for simple Line.
                                {
                                    complexField.ParagraphOwner.Font = str.Font;
                                    complexField.ParagraphOwner.ForeColor = str.ForeColor;
                                }
                                cpyStr.Add(complexField);
                                str = new RtfString(owner);
                            }
                            else
                            {
                                result.Append(RtfString.GetInside(reader.Value));
                            }
                        }
                        else
                        {
                            result.Append(RtfString.GetInside(reader.Value));
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // At a run end tag. A field group is returned once the field's end
                        // character has been seen.
                        if (reader.Depth <= depth)
                        {
                            if (cpyStr != null && !isToc)
                                return cpyStr;
                            // A symbol switches the string's font to the symbol font, keeping size
                            // and style, and appends the character.
                            if (complexSymbolCode >= 0)
                            {
                                if (!string.IsNullOrEmpty(complexSymbolFont))
                                {
                                    Font currentFont = str.Font;
                                    str.Font = new Font(complexSymbolFont, currentFont.Size, currentFont.Style);
                                }
                                result.Append((char)complexSymbolCode);
                            }
                            str.Text = result.ToString();
                            // A non-page break with no text becomes a line break on its own. With
                            // text, the break is added straight into the owning paragraph before
                            // the caller adds the returned string, so it lands ahead of the run's
                            // text.
                            if (isBreak)
                            {
                                if (result.Length == 0)
                                    return new RtfLineBreak(owner);
                                else if (owner is RtfParagraph)
                                    ((RtfParagraph)owner).Content.Add(new RtfLineBreak(owner));
                            }
                            // Inside a field nothing is returned and reading goes on into the next
                            // run. Text collected between begin and separate is kept in the group;
                            // the field result text after separate is discarded.
                            if (isComplex | isToc)
                            {
                                if (cpyStr != null && isComplex && str.Text.Length > 0)
                                    cpyStr.Add(str);
                                // ignore text in complex field, the text is field result
                            }
                            else
                            {
                                return str;
                            }
                        }
                        break;
                }
            }
            // Reached only when input ends inside the run or field.
            DocxTest(false);
            return null;
        }

        /// <summary>
        /// Reads hyperlink defined in text.
        /// </summary>
        /// <param name="reader">Hyperlink reader</param>
        /// <param name="owner">Owner of hyperlink.</param>
        /// <returns>A RtfHyperlink object.</returns>
        private RtfHyperlink ReadHyperlink(XmlReader reader, RtfObject owner)
        {
            // Builds a hyperlink from its attributes, then reads the element's children as a
            // paragraph whose content is moved into the link.
            int depth = reader.Depth;
            string type = GetName(reader);
            string relationshipId = string.Empty;
            RtfHyperlink link = new RtfHyperlink(owner);

            while (reader.MoveToNextAttribute())
            {
                // Attributes with the w or r prefix are matched by local name: anchor sets an
                // in-document target and id a relationship whose target replaces the anchor when
                // both are present, because the id is resolved after the loop.
                switch (GetName(reader, "w", "r"))
                {
                    case "anchor":
                        link.Target = reader.Value;
                        break;
                    case "history":
                        // History is on only for the value 1.
                        link.History = (ToInteger(reader.Value) == 1);
                        break;
                    case "id":
                        relationshipId = reader.Value;
                        break;
                }
            }

            if (!string.IsNullOrEmpty(relationshipId))
            {
                // gets numeric part of Id
                StringBuilder builder = new StringBuilder();
                // The relationship target is resolved as in LoadImage: digits of the id, with the
                // domain chosen from _domain.
                foreach (char c in relationshipId)
                    if (char.IsDigit(c))
                        builder.Append(c);
                int index = int.Parse(builder.ToString());

                // search file
                string domainName = string.Empty;
                foreach (string key in _relationships.Keys)
                {
                    if (!string.IsNullOrEmpty(key))
                    {
                        // choice document domain preferentially
                        if (string.IsNullOrEmpty(domainName) || key.ToLower().Equals(_domain))
                            domainName = key;
                    }
                }
                Dictionary<int, string> relationships = _relationships[domainName];
                link.Target = relationships[index];
            }

            // ReadParagraph consumes the link's children up to its end tag, including any runs and
            // nested objects.
            RtfParagraph paragraph = ReadParagraph(reader, owner) as RtfParagraph;
            if (paragraph != null)
            {
                Font font = paragraph.Font;
                // The link takes the paragraph's fore color and background fill and all of its
                // content items; the paragraph object itself is dropped.
                link.ForeColor = paragraph.ForeColor;
                link.BackColor = paragraph.BackFilling;
                foreach (RtfObject obj in paragraph.Content)
                    link.Content.Add(obj);
            }
            return link;
        }

        /// <summary>
        /// Reads table defined in document.
        /// </summary>
        /// <param name="reader">Table reader.</param>
        /// <param name="owner">Owner of table.</param>
        /// <returns>The RtfTable object.</returns>
        private RtfTable ReadTable(XmlReader reader, RtfObject owner)
        {
            // Reads a tbl element up to its end tag: table properties, grid column widths and
            // rows. Merge spans gathered by the cell readers are applied at the end.
            string type = GetName(reader);
            if (!type.Equals("tbl"))
                return null;
            RtfTable result = new RtfTable(owner);
            // Merge spans live in the shared _merges map, filled by ReadCell and emptied as each
            // table starts.
            _merges.Clear();
            string fontName = string.Empty;
            string tblEx = string.Empty;
            bool isTblPr = false, isTblCell = false;
            Color bg = Color.FromArgb(0, 0, 0, 0);
            string pattern = string.Empty;
            CultureInfo ci = _document.CurrentCulture;
            RtfHorizontalAlignment align = RtfHorizontalAlignment.Undefined;
            while (reader.Read())
            {
                string xmlName = GetName(reader);
                switch (xmlName)
                {
                    // Flag elements switch on at their start tag and off at their end tag;
                    // continue skips the node switch for them.
                    case "tblPr":
                        isTblPr = (reader.NodeType == XmlNodeType.Element);
                        continue;
                    case "tblCellMar":
                        // Cell margins count only inside table properties; isTblCell routes their
                        // left and right widths to the document indents below.
                        if (isTblPr)
                        {
                            isTblCell = (reader.NodeType == XmlNodeType.Element);
                            continue;
                        }
                        isTblCell = false;
                        continue;
                    case "tblGrid":
                        XmlNodeType gridType = reader.NodeType;
                        continue;
                }
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (GetName(reader))
                        {
                            case "tblBorders":
                                // Borders are read only inside table properties.
                                if (isTblPr)
                                    ReadBorder(reader, result);
                                break;
                            case "tblpPr":
                                // Floating table position attributes are walked but none of them
                                // is applied.
                                while (reader.MoveToNextAttribute())
                                {
                                    string propName = GetName(reader);
                                    switch (propName)
                                    {
                                        case "leftFromText":
                                            break;
                                        case "rightFromText":
                                            break;
                                        case "horzAnchor":
                                            break;
                                        case "tblpX":
                                            break;
                                        case "tblpY":
                                            break;
                                    }
                                }
                                break;
                            case "tblW":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "w":
                                            // Width is converted from twentieths of a point, w
                                            // 9000 giving 450; a type of auto sets it to 0, but
                                            // only when type follows w among the attributes.
                                            result.Width = ToCoordinate(reader.Value);
                                            break;
                                        case "type":
                                            if (reader.Value.Equals("auto"))
                                                result.Width = 0;
                                            break;
                                    }
                                }
                                break;
                            case "tblOverlap":
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "val")
                                    {
                                    }
                                }
                                break;
                            case "tblLayout":
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "type")
                                    {
                                        switch (reader.Value)
                                        {
                                            case "fixed":
                                                break;
                                            case "auto":
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                }
                                break;
                            case "tblInd":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "w":
                                            // Unlike the width, the indent keeps the raw w value
                                            // with no unit conversion: 720 stays 720. auto sets 0
                                            // when it follows w.
                                            result.Indent = (float)ToDouble(reader.Value);
                                            break;
                                        case "type":
                                            if (reader.Value.Equals("auto"))
                                                result.Indent = 0;
                                            break;
                                    }
                                }
                                break;
                            case "left":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "w":
                                            // Inside tblCellMar the left and right widths are
                                            // written as raw values to the document-wide
                                            // LeftIndent and RightIndent.
                                            if (isTblCell)
                                                _document.LeftIndent = (float)ToDouble(reader.Value);
                                            break;
                                        case "type":
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                break;
                            case "right":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "w":
                                            if (isTblCell)
                                                _document.RightIndent = (float)ToDouble(reader.Value);
                                            break;
                                        case "type":
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                break;
                            case "jc":
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "val")
                                    {
                                        // Table justification also becomes the document's
                                        // CurrentAlignment, which ReadParagraph uses as the
                                        // starting alignment of later paragraphs; the table's own
                                        // alignment keeps its vertical part.
                                        _document.CurrentAlignment = GetAlignment(reader.Value);
                                        result.Alignment = SetAlingment(result.Alignment, _document.CurrentAlignment);
                                    }
                                }
                                break;
                            case "tblStyle":
                                while (reader.MoveToNextAttribute())
                                {
                                    // tblStyle is looked up by id and kept only when it is a table
                                    // style; otherwise Style becomes null.
                                    if (GetName(reader) == "val")
                                        result.Style = _document.Inner.Styles[reader.Value] as RtfTableStyle;
                                }
                                break;
                            case "gridCol":
                                while (reader.MoveToNextAttribute())
                                {
                                    // Each gridCol width becomes one column width in points: 2880
                                    // gives 144.
                                    if (GetName(reader) == "w")
                                        result.Widths.Add(ToCoordinate(reader.Value));
                                }
                                break;
                            case "tr":
                                // Rows are read whole by ReadRow, then added here; align is always
                                // Undefined at this call.
                                RtfRow row = ReadRow(reader, result, align);
                                if (row == null)
                                    break;
                                result.Rows.Add(row);
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // At the table's end tag the merges and widths are finished.
                        if (GetName(reader).Equals(type))
                        {
                            foreach (RtfCell cell in _merges.Keys)
                            {
                                long span = _merges[cell];
                                if (!cell.IsMerged)
                                {
                                    // Each map value holds a row count in its high 32 bits and a
                                    // column count in its low bits, masked here to 20 bits, passed
                                    // to SetMerged as right and bottom in that order. A gridSpan
                                    // of 3 is stored as 0x100000003, giving right 1 and bottom 3.
                                    // Only spans above 1 in either part are applied, and cells
                                    // already merged are skipped.
                                    int right = (int)(span >> 32);
                                    int bottom = (int)(span & 0xFFFFFL);
                                    if (right > 1 || bottom > 1)
                                    {
                                        cell.SetMerged(right, bottom, true);
                                    }
                                }
                            }
                            if (result.Widths.Count > 0)
                            {
                                // Grid widths fill cells that have no width of their own. Rows are
                                // scanned from the top; every visible, unmerged zero-width cell in
                                // a row gets the grid width of its column index, and scanning
                                // stops after the first row in which at least one cell was filled.
                                int count = 0;
                                for (int i = 0; i < result.Rows.Count; i++)
                                {
                                    for (int j = 0; j < result.Widths.Count; j++)
                                    {
                                        RtfCell cell = result[i, j];
                                        if (cell != null && cell.IsVisible && cell.Merge == RtfMergeCellType.None && cell.Width == 0f)
                                        {
                                            cell.Width = result.Widths[j];
                                            count++;
                                        }
                                    }
                                    if (count > 0)
                                        break;
                                }
                            }
                            return result;
                        }
                        break;
                }
            }
            // Reached only when input ends inside the table.
            DocxTest(false);
            return null;
        }

        /// <summary>
        /// Reads row defined in table.
        /// </summary>
        /// <param name="reader">Row reader.</param>
        /// <param name="table">Table that the row is contained.</param>
        /// <param name="align">Align style for cell.</param>
        /// <returns>The RtfRow object.</returns>
        private RtfRow ReadRow(XmlReader reader, RtfTable table, RtfHorizontalAlignment align = RtfHorizontalAlignment.Undefined)
        {
            // Reads a tr element: row property exceptions, height, justification and cells.
            string type = GetName(reader);
            if (!type.Equals("tr"))
                return null;
            RtfRow row = new RtfRow(table.Rows);
            bool isTrPr = false, isTblPrEx = false;
            Color bg = Color.FromArgb(0, 0, 0, 0);
            string pattern = string.Empty;
            CultureInfo ci = _document.CurrentCulture;
            List<float> widthList = new List<float>();
            while (reader.Read())
            {
                string xmlName = GetName(reader);
                switch (xmlName)
                {
                    // Row-level cell margins count only inside table property exceptions; isTrPr
                    // then routes their top and bottom widths to the row's cell spacing.
                    case "tblPrEx":
                        isTblPrEx = (reader.NodeType == XmlNodeType.Element);
                        continue;
                    case "tblCellMar":
                        if (isTblPrEx)
                        {
                            isTrPr = (reader.NodeType == XmlNodeType.Element);
                            continue;
                        }
                        isTrPr = false;
                        continue;
                    case "trPr":
                        XmlNodeType rowType = reader.NodeType;
                        continue;
                }
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (GetName(reader))
                        {
                            case "top":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "w":
                                            // Cell spacing keeps the raw w value with no unit
                                            // conversion.
                                            if (isTrPr)
                                                row.TopCellSpacing = (float)ToDouble(reader.Value);
                                            break;
                                        case "type":
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                break;
                            case "bottom":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "w":
                                            if (isTrPr)
                                                row.BottomCellSpacing = (float)ToDouble(reader.Value);
                                            break;
                                        case "type":
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                break;
                            case "trHeight":
                                while (reader.MoveToNextAttribute())
                                {
                                    // Row height val is in twentieths of a point: 400 gives 20.
                                    // The height rule attribute is not read.
                                    if (GetName(reader) == "val")
                                        row.Height = ToCoordinate(reader.Value);
                                }
                                break;
                            case "jc":
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "val")
                                    {
                                        // As in ReadTable, row justification also updates the
                                        // document's CurrentAlignment, which later paragraphs
                                        // start from.
                                        _document.CurrentAlignment = GetAlignment(reader.Value);
                                        row.Alignment = SetAlingment(row.Alignment, _document.CurrentAlignment);
                                    }
                                }
                                break;
                            case "tc":
                                // Each cell is read by ReadCell up to its end tag, so cell borders
                                // and margins named top or bottom never reach the cases above.
                                // ReadTable adds this row to the table only after this method
                                // returns, which ReadCell's vertical merge test relies on.
                                RtfCell cell = ReadCell(reader, row);
                                if (cell == null)
                                    break;
                                row.Cells.Add(cell);
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (GetName(reader).Equals(type))
                            return row;
                        break;
                }
            }
            DocxTest(false);
            return null;
        }

        /// <summary>
        /// Reads cell defined in row.
        /// </summary>
        /// <param name="reader">Cell reader.</param>
        /// <param name="row">Row that the cell is contained.</param>
        /// <returns>The RtfCell object.</returns>
        private RtfCell ReadCell(XmlReader reader, RtfRow row)
        {
            // Reads a tc element: its properties and the block content it holds.
            string type = GetName(reader);
            if (!type.Equals("tc"))
                return null;
            RtfCell cell = new RtfCell(row.Cells);
            string fontName = string.Empty;
            string pattern = string.Empty;
            bool isPr = false;
            Color bg = Color.FromArgb(0, 0, 0, 0);
            string vertAlign = string.Empty;
            CultureInfo ci = _document.CurrentCulture;
            List<float> widthList = new List<float>();
            while (reader.Read())
            {
                string xmlName = GetName(reader);
                switch (xmlName)
                {
                    case "tcPr":
                        // isPr is on between the tcPr start and end tags; borders, margins and
                        // width are read only then.
                        isPr = (reader.NodeType == XmlNodeType.Element);
                        continue;
                    case "tblCellMar":
                        continue;
                    case "tblGrid":
                        isPr = (reader.NodeType == XmlNodeType.Element);
                        continue;
                }
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (GetName(reader))
                        {
                            case "tcBorders":
                                if (isPr)
                                    ReadBorder(reader, cell);
                                break;
                            case "tcMar":
                                if (isPr)
                                    ReadCellMargins(reader, cell);
                                break;
                            case "tcW":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "w":
                                            // Width w is in twentieths of a point; auto resets it
                                            // to 0 when type follows w.
                                            if (isPr)
                                                cell.Width = ToCoordinate(reader.Value);
                                            break;
                                        case "type":
                                            if (reader.Value.Equals("auto"))
                                                cell.Width = 0;
                                            break;
                                    }
                                }
                                break;
                            case "gridSpan":
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "val")
                                    {
                                        // A gridSpan records the cell with one row and the given
                                        // columns: val 2 stores 0x100000002. Dictionary.Add throws
                                        // when the cell is already in the map, so for one cell the
                                        // gridSpan has to be read before a vMerge restart.
                                        int width = ToInteger(reader.Value);
                                        if (width > 0)
                                            _merges.Add(cell, (width + 0x100000000));
                                    }
                                }
                                break;
                            case "vMerge": // just vertical merge
                                string restart = string.Empty;
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "val")
                                        restart = reader.Value;
                                }
                                // A restart cell starts a span of one row and one column, unless
                                // gridSpan already recorded it.
                                if (restart.Equals("restart"))
                                {
                                    if (!_merges.ContainsKey(cell))
                                        _merges.Add(cell, 0x100000001L);
                                }
                                else
                                {
                                    // A continuation cell extends the first recorded span whose
                                    // last row is the row just above. The current row is not yet
                                    // in the table, so Rows.Count is its index: a span starting at
                                    // row 0 with one row matches in row 1 (0 + 1 == 1) and grows
                                    // to two rows, keeping its column count.
                                    foreach (var pair in _merges)
                                    {
                                        int top = pair.Key.Row.Index;
                                        long span = pair.Value;
                                        int right = ((int)(span >> 32));
                                        if (top + right == cell.Table.Rows.Count)
                                        {
                                            int bottom = (int)(span & 0xFFFFFL);
                                            _merges[pair.Key] = ((right + 1L) << 32) + bottom;
                                            break;
                                        }
                                    }
                                }
                                break;
                            case "vAlign":
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "val")
                                    {
                                        // Vertical alignment keeps the horizontal part: center
                                        // turns TopRight into MiddleRight and bottom turns
                                        // MiddleCenter into BottomCenter. Left or unmatched
                                        // alignments become the left variant, and top or other
                                        // values change nothing.
                                        vertAlign = reader.Value.Trim().ToLower();
                                        switch (vertAlign)
                                        {
                                            case "center":
                                                switch (cell.Alignment)
                                                {
                                                    case ContentAlignment.TopCenter:
                                                    case ContentAlignment.BottomCenter:
                                                        cell.Alignment = ContentAlignment.MiddleCenter;
                                                        break;
                                                    case ContentAlignment.TopRight:
                                                    case ContentAlignment.BottomRight:
                                                        cell.Alignment = ContentAlignment.MiddleRight;
                                                        break;
                                                    default:
                                                        cell.Alignment = ContentAlignment.MiddleLeft;
                                                        break;
                                                }
                                                break;
                                            case "bottom":
                                                switch (cell.Alignment)
                                                {
                                                    case ContentAlignment.TopLeft:
                                                    case ContentAlignment.MiddleLeft:
                                                        cell.Alignment = ContentAlignment.BottomLeft;
                                                        break;
                                                    case ContentAlignment.TopCenter:
                                                    case ContentAlignment.MiddleCenter:
                                                        cell.Alignment = ContentAlignment.BottomCenter;
                                                        break;
                                                    case ContentAlignment.TopRight:
                                                    case ContentAlignment.MiddleRight:
                                                        cell.Alignment = ContentAlignment.BottomRight;
                                                        break;
                                                    default:
                                                        cell.Alignment = ContentAlignment.BottomLeft;
                                                        break;
                                                }
                                                break;
                                        }
                                    }
                                }
                                break;
                            case "shd":
                                pattern = string.Empty;
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "val":
                                            break;
                                        case "color":
                                            break;
                                        case "fill":
                                            // Only the shading's fill is used, as the cell
                                            // background.
                                            cell.BackFilling = ToRgbColor(reader.Value, 0xFF);
                                            break;
                                    }
                                }
                                break;
                            case "p":
                            case "pict":
                            case "r":
                            case "tbl":
                            case "hyperlink":
                            case "bookmarkStart":
                            case "bookmarkEnd":
                                // Block and inline children are read by ReadObject with the cell
                                // as owner and appended in document order; a nested tbl recurses
                                // into ReadTable.
                                RtfObject obj = ReadObject(reader, cell);
                                cell.Content.Add(obj);
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (GetName(reader).Equals(type))
                            return cell;
                        break;
                }
            }
            DocxTest(false);
            return null;
        }

        /// <summary>
        /// Gets object in current position.
        /// </summary>
        /// <param name="reader">Object reader.</param>
        /// <param name="owner">Owner of Object.</param>
        /// <returns>The RtfObject object owned by owner.</returns>
        private RtfObject ReadObject(XmlReader reader, RtfObject owner)
        {
            // Central dispatch by local element name for body, cell, header, section and field
            // content. Names it does not handle give null without moving the reader, so callers'
            // loops descend into those elements' children.
            switch (GetName(reader))
            {
                case "p":
                    return ReadParagraph(reader, owner);
                case "pict":
                    return ReadPicture(reader, owner);
                case "hyperlink":
                    return ReadHyperlink(reader, owner);
                case "r":
                    return ReadText(reader, owner);
                case "tbl":
                    return ReadTable(reader, owner);
                case "drawing":
                    return ReadDrawingCanvas(reader, owner);
                case "bookmarkStart":
                    // Bookmark starts push their name, so an end that cannot find its start can
                    // still take a name from the stack.
                    RtfBookmarkStart rbs = new RtfBookmarkStart(owner);
                    while (reader.MoveToNextAttribute())
                    {
                        switch (GetName(reader))
                        {
                            case "id":
                                rbs.Identifier = ToInteger(reader.Value);
                                break;
                            case "name":
                                rbs.Name = reader.Value;
                                _bookmarks.Push(rbs.Name);
                                break;
                        }
                    }
                    return rbs;
                case "bookmarkEnd":
                    RtfBookmarkEnd rbe = new RtfBookmarkEnd(owner);
                    // The end's id is used to find its start: first in the owning paragraph, then
                    // in that paragraph's owner, searched as a collection or as a section's
                    // content.
                    while (reader.MoveToNextAttribute())
                    {
                        if (GetName(reader) == "id")
                            rbe.Identifier = ToInteger(reader.Value);
                    }
                    RtfBookmarkStart rbst = null;
                    if (owner is RtfParagraph)
                    {
                        rbst = GetBookmarkStart(((RtfParagraph)owner).Content, rbe.Identifier);
                        if (rbst == null)
                            owner = ((RtfParagraph)owner).Owner;
                    }
                    if (rbst == null && owner is RtfCollection)
                        rbst = GetBookmarkStart((RtfCollection)owner, rbe.Identifier);
                      
                    if (rbst == null && owner is RtfSection)
                        rbst = GetBookmarkStart(((RtfSection)owner).Content, rbe.Identifier);
                    // One name is popped per end regardless of the search, keeping the stack in
                    // step with start and end counts; the popped name is used only when no start
                    // with the same id was found.
                    string name=_bookmarks.Count>0? _bookmarks.Pop():string.Empty;
                    if (rbst != null)
                    {
                        rbe.Name = rbst.Name;
                    }
                    else
                    {
                        // This situation is different Word.
                        rbe.Name = name;
                    }
                    return rbe;
            }
            return null;
        }

        /// <summary>
        ///  Get bookmark start in specified content.
        /// </summary>
        /// <param name="content">Container.</param>
        /// <param name="id">Bookmark id.</param>
        /// <returns>The return value is RtfBookmarkStart object. You may return null if object isn't find.</returns>
        private RtfBookmarkStart GetBookmarkStart(RtfCollection content, int id)
        {
            // Searches the items and one level inside items that implement IRtfContent; deeper
            // nesting is not searched. The first start with the id wins, and null content gives
            // null.
            if (content == null)
                return null;
            foreach(var item in content)
            {
                // find in current item.
                if (item is RtfBookmarkStart && ((RtfBookmarkStart)item).Identifier == id)
                    return (RtfBookmarkStart)item;
                // Deeply find in child items.
                if (item is IRtfContent)
                {
                    foreach (var innerItem in (IRtfContent)item)
                    {
                        if (innerItem is RtfBookmarkStart)
                        {
                            if (((RtfBookmarkStart)innerItem).Identifier == id)
                                return (RtfBookmarkStart)innerItem;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reads section defined in document.
        /// </summary>
        /// <param name="reader">Section properties reader.</param>
        /// <param name="section">Section object defines properties readed.</param>
        private void ReadSectionProperies(XmlReader reader, RtfSection section)
        {
            // Reads a sectPr up to its end tag into the given section; colNum carries the cols
            // count to the col children and to the padding at the end.
            int depth = reader.Depth;
            int colNum = 0;
            while (reader.Read())
            {
                string xmlName = GetName(reader);
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (xmlName)
                        {
                            case "pgSz":
                                // Page size is in twentieths of a point: w 12240 gives 612.
                                double width = 0, height = 0;
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "w":
                                            width = ToCoordinate(reader.Value);
                                            break;
                                        case "h":
                                            height = ToCoordinate(reader.Value);
                                            break;
                                    }
                                }
                                section.PageSize = new SizeF((float)width, (float)height);
                                break;
                            case "pgMar":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "top":
                                            // Margins and the header and footer distances use the
                                            // same unit; gutter is recognised but not read.
                                            section.TopMargin = ToCoordinate(reader.Value);
                                            break;
                                        case "right":
                                            section.RightMargin = ToCoordinate(reader.Value);
                                            break;
                                        case "bottom":
                                            section.BottomMargin = ToCoordinate(reader.Value);
                                            break;
                                        case "left":
                                            section.LeftMargin = ToCoordinate(reader.Value);
                                            break;
                                        case "header":
                                            section.HeaderY = ToCoordinate(reader.Value);
                                            break;
                                        case "footer":
                                            section.FooterY = ToCoordinate(reader.Value);
                                            break;
                                        case "gutter":
                                            break;
                                    }
                                }
                                break;
                            case "pgBorders":
                                // Page borders are read whole by ReadBorder, since a section is a
                                // border object.
                                ReadBorder(reader, section);
                                break;
                            case "type":
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "val")
                                    {
                                        string property = reader.Value;
                                        // Only even, odd and continuous change the break type;
                                        // other values leave it as it was.
                                        switch (property)
                                        {
                                            case "evenPage":
                                                section.SectionBreak = RtfSectionBreak.Even;
                                                break;
                                            case "oddPage":
                                                section.SectionBreak = RtfSectionBreak.Odd;
                                                break;
                                            case "continuous":
                                                section.SectionBreak = RtfSectionBreak.None;
                                                break;
                                        }
                                    }
                                }
                                break;
                            case "cols":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "num":
                                            // num sets the expected column count; space is
                                            // converted and stored as ColumnsX.
                                            colNum = ToInteger(reader.Value);
                                            break;
                                        case "space":
                                            section.ColumnsX = ToCoordinate(reader.Value);
                                            break;
                                    }
                                }
                                break;
                            case "col":
                                RtfColumn col = new RtfColumn();
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "w":
                                            col.WidthInternal = ToCoordinate(reader.Value);
                                            break;
                                        case "space":
                                            col.RightSpacing = ToCoordinate(reader.Value);
                                            break;
                                    }
                                }
                                // More col elements than the cols num attribute announced ends the
                                // load with FormatException.
                                DocxTest((section.Columns.Count < colNum));
                                section.Columns.Add(col);
                                break;
                            case "headerReference": // type="default" r:id="rId8"/>
                            case "footerReference":
                                while (reader.MoveToNextAttribute())
                                {
                                    // GetName with the r prefix turns r:id into id. The
                                    // reference's type attribute is not read, so each referenced
                                    // part is read into the section's single Header or Footer.
                                    string refType = GetName(reader, "r");
                                    if (refType == "id")
                                        LoadHeaderFooter(section, reader.Value, xmlName == "headerReference" ? "hdr" : "ftr");
                                }
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (reader.Depth <= depth)
                        {
                            // Missing col elements are made up with default columns so
                            // Columns.Count reaches num.
                            while (section.Columns.Count < colNum)
                                section.Columns.Add(new RtfColumn());
                            return;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Reads Structured document tag defined in document.
        /// </summary>
        /// <param name="reader">sdt reader.</param>
        /// <param name="section">"Section in document.</param>
        /// <returns>THe RtfSdtContent object.</returns>
        /// <remarks>
        /// The Sdt is Word content container, that it allow template and content control.
        /// </remarks>
        private RtfSdtContent ReadSdt(XmlReader reader, RtfSection section)
        {
            // Reads an sdt element: its properties, end properties and content. The flags track
            // which of the three parts the reader is in, and only objects inside sdtContent are
            // kept.
            RtfSdtContent content = new RtfSdtContent(section);
            int depth = reader.Depth;
            bool isPartDefine = false;
            bool isContent = false, isEndProperties = false, isProperties = false;
            while (reader.Read())
            {
                string xmlName = GetName(reader);
                switch (xmlName)
                {
                    case "sdtPr":
                        isProperties = (reader.NodeType == XmlNodeType.Element);
                        continue;
                    case "sdtEndPr":
                        isEndProperties = (reader.NodeType == XmlNodeType.Element);
                        continue;
                    case "sdtContent":
                        isContent = (reader.NodeType == XmlNodeType.Element);
                        continue;
                    case "docPartObj":
                        // docPartObj counts only inside sdtPr; the gallery and unique values below
                        // are read only there.
                        if (isProperties)
                        {
                            isPartDefine = (reader.NodeType == XmlNodeType.Element);
                            continue;
                        }
                        isPartDefine = false;
                        continue;
                }
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (xmlName)
                        {
                            case "rPr":
                                // Run properties go to the opening or closing text template
                                // depending on which properties part they are in.
                                if (isProperties)
                                    ReadTextProperties(reader, content.SdtText);
                                else if (isEndProperties)
                                    ReadTextProperties(reader, content.SdtEndText);
                                break;
                            case "id":
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "val")
                                    {
                                        int val;
                                        // A non-numeric id is ignored instead of failing the load.
                                        if (isProperties && Int32.TryParse(reader.Value, out val))
                                            content.Id = val;
                                    }
                                }
                                break;
                            case "docPartGallery":
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "val" && isProperties & isPartDefine)
                                        content.PartGallery = reader.Value; // just import "Quick Part" (To see "5.1.2.56 Structured Document Tags (Document Building Blocks)".
                                }
                                break;
                            case "docPartUnique":
                                while (reader.MoveToNextAttribute())
                                {
                                    if (GetName(reader) == "val" && isProperties & isPartDefine)
                                        content.PartUnique = reader.Value;
                                }
                                break;
                            case "br":
                                // Breaks map as in ReadSection: page and column types get their
                                // own break objects, any other or missing type a line break. The
                                // clear attribute is read but not applied.
                                RtfBreak brk = null;
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader)) // type="page" || type="textWrapping"
                                    {
                                        case "type":
                                            switch (reader.Value)
                                            {
                                                case "page":
                                                    brk = new RtfPageBreak(section);
                                                    break;
                                                case "column":
                                                    brk = new RtfColumnBreak(section);
                                                    break;
                                                case "textWrapping":
                                                default:
                                                    brk = new RtfLineBreak(section);
                                                    break;
                                            }
                                            break;
                                        case "clear": // null | left | right | all
                                            bool isAll = (reader.Value == "all");
                                            break;
                                    }
                                }
                                if (brk == null)
                                    brk = new RtfLineBreak(section);
                                content.Add(brk);
                                RtfObject readOwner = brk.ParagraphOwner;
                                break;
                            default:
                                RtfObject obj = ReadObject(reader, content);
                                // Content is kept only inside sdtContent, and only until the sdt's
                                // table-of-contents field has reached its end character; results
                                // read outside the content part are dropped.
                                if (obj != null && isContent && (content.TocField == null || content.TocField.CharType != FieldCharType.End))
                                    content.Add(obj);
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (reader.Depth <= depth)
                            return content;
                        break;
                }
            }
            return content;
        }

        /// <summary>
        /// Reads section defined in document.
        /// </summary>
        /// <param name="reader">Section reader.</param>
        /// <param name="section">Section object defines properties readed.</param>
        /// <returns></returns>
        private RtfSection ReadSection(XmlReader reader, RtfSection section = null)
        {
            // Reads the body's children into sections. Content goes into the current section until
            // a paragraph carrying a section break returns a new section, which is added to the
            // main section and becomes current.
            int depth = reader.Depth;
            if (section == null)
            {
                section = new RtfSection();
                section.Owner = _document.MainSection;
            }
            while (reader.Read())
            {
                string xmlName = GetName(reader);
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (xmlName)
                        {
                            case "body":
                                DocxTest(reader.Depth == 2);
                                break;
                            case "sectPr":
                                // The body's final sectPr applies to whichever section is current
                                // at that point, which is the last one created.
                                ReadSectionProperies(reader, section);
                                break;
                            case "sdt":
                                RtfSdtContent sdt = ReadSdt(reader, section);
                                if (sdt != null)
                                    section.Add(sdt);
                                break;
                            case "br":
                                // Body-level break elements become page, column or line break
                                // objects; a break without a type is a line break.
                                RtfBreak brk = null;
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader)) // type="page" || type="textWrapping"
                                    {
                                        case "type":
                                            switch (reader.Value)
                                            {
                                                case "page":
                                                    brk = new RtfPageBreak(section);
                                                    break;
                                                case "column":
                                                    brk = new RtfColumnBreak(section);
                                                    break;
                                                case "textWrapping":
                                                default:
                                                    brk = new RtfLineBreak(section);
                                                    break;
                                            }
                                            break;
                                        case "clear": // null | left | right | all
                                            bool isAll = (reader.Value == "all");
                                            break;
                                    }
                                }
                                if (brk == null)
                                    brk = new RtfLineBreak(section);
                                section.Add(brk);
                                RtfObject readOwner = brk.ParagraphOwner;
                                break;
                            default:
                                RtfObject obj = ReadObject(reader, section);
                                // A section result comes from ReadParagraph, through a section
                                // break in its pPr. Other results are kept only when they are
                                // document content.
                                if (obj is RtfSection)
                                {
                                    _document.MainSection.Content.Add(obj);
                                    section = (RtfSection)obj;
                                }
                                else if (obj is IDocumentContent)
                                {
                                    section.Content.Add(obj);
                                }
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // Returning at the body's end tag leaves the reader there for
                        // LoadDocument.
                        if (reader.Depth <= depth)
                            return section;
                        break;
                }
            }
            return section;
        }

        /// <summary>
        /// Reads elements that isn't handled.
        /// </summary>
        /// <param name="reader">Reader of elements.</param>
        private void ReadIgnored(XmlReader reader)
        {
            // An empty element has nothing to skip. Otherwise the reader stops on the element's
            // own end tag, the first end tag at or above its depth.
            if (reader.IsEmptyElement) 
                return;
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.Depth <= depth)
                    return;
            }
        }

        /// <summary>
        /// Reads picture defined in object as Ole.
        /// </summary>
        /// <param name="reader">Picture reader.</param>
        /// <param name="owner">Owner of Object.</param>
        /// <returns>The RtfObject object representing the Ole of object.</returns>
        private RtfObject ReadOleObject(XmlReader reader, RtfObject owner)
        {
            return ReadPicture(reader, owner, true); // OLE object is "object > shapetype+shape"
        }

        /// <summary>
        /// Reads picture defined in document.
        /// </summary>
        /// <param name="reader">Picture reader.</param>
        /// <param name="owner">Owner of picture.</param>
        /// <param name="ole">Flag indicating the representing the Ole or not.</param>
        /// <returns>The Picture object owner by owner.</returns>
        private RtfObject ReadPicture(XmlReader reader, RtfObject owner, bool ole = false)
        {
            // Reads a VML picture or object up to its end tag into a drawing canvas. Shape-type
            // defaults (kind, filled, stroked) are collected first and applied to each shape
            // element that follows; images, text boxes and fills attach to the most recent shape.
            int depth = reader.Depth;
            string fileId = string.Empty;
            RtfDrawingCanvas picture = new RtfDrawingCanvas(owner);

            bool isFormula = false;
            bool isHandles = false;
            bool isTextBox = false;

            ShapeType stParentType = ShapeType.None;
            Color fillColor = Color.FromArgb(0, 0, 0, 0);
            Color outlineColor = Color.FromArgb(0, 0, 0, 0);
            string lineType = string.Empty;
            CultureInfo ci = _document.CurrentCulture;
            Color pageWhite = Color.FromArgb(0, 0xFF, 0xFF, 0xFF);
            Color pageBlack = Color.FromArgb(0xFF, 0, 0, 0);

            bool isFilled = false;
            bool isVisible = true;

            SizeF initSize = this._document.PageSize;
            RtfShape shape = null;
            while (reader.Read())
            {
                // Names with the v or w prefix are reduced to their local name, so the flag
                // elements match in either namespace.
                string xmlName = GetName(reader, "v", "w");
                switch (xmlName)
                {
                    case "formulas":
                        isFormula = (reader.NodeType == XmlNodeType.Element);
                        continue;
                    case "handles":
                        isHandles = (reader.NodeType == XmlNodeType.Element);
                        continue;
                    case "txbxContent":
                        isTextBox = (reader.NodeType == XmlNodeType.Element);
                        continue;
                }
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        string pictName = GetName(reader, "v", "o", "w");
                        switch (pictName)
                        {
                            case "group":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader, "o"))
                                    {
                                        case "id":
                                            // Group ids of 12 characters starting with _x have
                                            // their last four characters parsed as hex, so an id
                                            // ending in 1026 gives 4134; other ids longer than 8
                                            // characters have everything from index 8 parsed as
                                            // decimal. Remaining ids become the canvas name.
                                            if (reader.Value.ToLower().StartsWith("_x") && reader.Value.Length > 8)
                                            {
                                                if (reader.Value.Length == 12)
                                                    picture.Id = ToInteger(reader.Value.Substring(8), 16);
                                                else
                                                    picture.Id = ToInteger(reader.Value.Substring(8));
                                            }
                                            else
                                            {
                                                picture.Name = reader.Value;
                                            }
                                            break;
                                        case "spid":
                                            if (reader.Value.ToLower().StartsWith("_x") && reader.Value.Length > 8)
                                            {
                                                if (reader.Value.Length == 12)
                                                    picture.Id = ToInteger(reader.Value.Substring(8), 16);
                                                else
                                                    picture.Id = ToInteger(reader.Value.Substring(8));
                                            }
                                            break;
                                        case "style":
                                            // The inline style is a semicolon list of name:value
                                            // pairs, and entries without a colon are skipped.
                                            // Width and height are added to the Left and Top read
                                            // so far, so the margins have to come first:
                                            // margin-left:10pt;width:50pt gives Left 10 and Right
                                            // 60.
                                            string[] styles = reader.Value.Split(';');
                                            for (int i = 0; i < styles.Length; i++)
                                            {
                                                string[] style = styles[i].Split(':');
                                                if (style.Length < 2)
                                                    continue;
                                                switch (style[0].Trim().ToLower())
                                                {
                                                    case "position":
                                                        break;
                                                    case "margin-left":
                                                        picture.Left = ToCoordinate(style[1]);
                                                        break;
                                                    case "margin-top":
                                                        picture.Top = ToCoordinate(style[1]);
                                                        break;
                                                    case "width":
                                                        picture.Right = picture.Left + ToCoordinate(style[1]);
                                                        break;
                                                    case "height":
                                                        picture.Bottom = picture.Top + ToCoordinate(style[1]);
                                                        break;
                                                    case "mso-position-horizontal-relative":
                                                        // Horizontal anchoring maps margin, page and
                                                        // paragraph, and anything else means column.
                                                        // Vertical anchoring maps column, margin and page,
                                                        // with line, paragraph or anything else meaning
                                                        // paragraph.
                                                        switch (style[1].Trim().ToLower())
                                                        {
                                                            case "margin":
                                                                picture.HorizontalPositionRelation = RtfCanvasRelationEnum.Margin;
                                                                break;
                                                            case "page":
                                                                picture.HorizontalPositionRelation = RtfCanvasRelationEnum.Page;
                                                                break;
                                                            case "paragraph":
                                                                picture.HorizontalPositionRelation = RtfCanvasRelationEnum.Para;
                                                                break;
                                                            default:
                                                                picture.HorizontalPositionRelation = RtfCanvasRelationEnum.Column;
                                                                break;
                                                        }
                                                        break;
                                                    case "mso-position-vertical-relative":
                                                        switch (style[1].Trim().ToLower())
                                                        {
                                                            case "column":
                                                                picture.VerticalPositionRelation = RtfCanvasRelationEnum.Column;
                                                                break;
                                                            case "margin":
                                                                picture.VerticalPositionRelation = RtfCanvasRelationEnum.Margin;
                                                                break;
                                                            case "page":
                                                                picture.VerticalPositionRelation = RtfCanvasRelationEnum.Page;
                                                                break;
                                                            default: // "line" or "paragraph"
                                                                picture.VerticalPositionRelation = RtfCanvasRelationEnum.Para;
                                                                break;
                                                        }
                                                        break;
                                                }
                                            }
                                            break;
                                    }
                                }
                                break;
                            case "lock":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader, "v"))
                                    {
                                        case "ext":
                                            break;
                                        case "rotation":
                                            break;
                                        case "aspectratio":
                                            break;
                                        case "position":
                                            break;
                                    }
                                }
                                break;
                            case "shapetype":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader, "o"))
                                    {
                                        case "id":
                                            // The shapetype id from index 8 on is parsed as
                                            // decimal and cast to ShapeType; an spt attribute,
                                            // when present, replaces it.
                                            if (reader.Value.ToLower().StartsWith("_x") && reader.Value.Length > 8)
                                                stParentType = (ShapeType)ToInteger(reader.Value.Substring(8));
                                            break;
                                        case "spt":
                                            ShapeType type = (ShapeType)ToInteger(reader.Value);
                                            if (type != stParentType)
                                                stParentType = type;
                                            break;
                                        case "preferrelative":
                                            bool preferrelative = reader.Value.ToLower().Equals("t");
                                            break;
                                        case "filled":
                                            // filled and stroked are VML booleans written as t or
                                            // f, and only t turns them on. They apply to every
                                            // shape element read after this shapetype.
                                            isFilled = reader.Value.ToLower().Equals("t");
                                            break;
                                        case "stroked":
                                            isVisible = reader.Value.ToLower().Equals("t");
                                            break;
                                    }
                                }
                                break;
                            case "line":
                            case "rect":
                            case "oval":
                            case "shape":
                                // The element name overrides the shape-type default for line, rect
                                // and oval; a plain shape element keeps what the shapetype gave.
                                if (pictName.Equals("line") && stParentType != ShapeType.Line)
                                    stParentType = ShapeType.Line;
                                else if (pictName.Equals("rect") && stParentType != ShapeType.Rectangle)
                                    stParentType = ShapeType.Rectangle;
                                else if (pictName.Equals("oval") && stParentType != ShapeType.Ellipse)
                                    stParentType = ShapeType.Ellipse;
                                shape = new RtfShape(picture, stParentType);
                                shape.IsFilled = isFilled;
                                // An unstroked shapetype makes the shape's outline transparent.
                                if (!isVisible)
                                    shape.LineColor = Color.Transparent;
                                picture.Shapes.Add(shape);
                                while (reader.MoveToNextAttribute())
                                {
                                    // Attributes here are matched by their full name, prefix
                                    // included.
                                    switch (reader.Name)
                                    {
                                        case "id":
                                            if (reader.Value.ToLower().StartsWith("_x") && reader.Value.Length > 8)
                                            {
                                                if (reader.Value.Length == 12)
                                                    shape.Id = ToInteger(reader.Value.Substring(8), 16);
                                                else
                                                    shape.Id = ToInteger(reader.Value.Substring(8));
                                            }
                                            break;
                                        case "spid":
                                            if (reader.Value.ToLower().StartsWith("_x") && reader.Value.Length > 8)
                                            {
                                                if (reader.Value.Length == 12)
                                                    picture.Id = ToInteger(reader.Value.Substring(8), 16);
                                                else
                                                    picture.Id = ToInteger(reader.Value.Substring(8));
                                            }
                                            break;
                                        case "type":
                                            // The type reference has its first nine characters
                                            // dropped and the rest parsed as an integer:
                                            // "#_x0000_t75" gives 75, cast to ShapeType.
                                            shape.ShapeType = (ShapeType)ToInteger(reader.Value.Substring(9));
                                            break;
                                        case "style":
                                            string[] styles = reader.Value.Split(';');
                                            for (int i = 0; i < styles.Length; i++)
                                            {
                                                string[] style = styles[i].Split(':');
                                                if (style.Length < 2)
                                                    continue;
                                                switch (style[0].Trim().ToLower())
                                                {
                                                    case "position":
                                                        break;
                                                    case "mso-position-horizontal":
                                                        break;
                                                    case "mso-position-vertical":
                                                        break;
                                                    case "left":
                                                    case "margin-left":
                                                        shape.Left = ToCoordinate(style[1]);
                                                        break;
                                                    case "top":
                                                    case "margin-top":
                                                        shape.Top = ToCoordinate(style[1]);
                                                        break;
                                                    case "rotation":
                                                        // The rotation value is multiplied by the constant
                                                        // shown and by π/180 before it is stored.
                                                        shape.Rotation = (float)(ToDouble(style[1]) * 187746.796875 / 180.0 * Math.PI);
                                                        break;
                                                    case "width":
                                                        shape.Width = ToCoordinate(style[1]);
                                                        break;
                                                    case "height":
                                                        shape.Height = ToCoordinate(style[1]);
                                                        break;
                                                    case "flip":
                                                        string flip = style[1].Trim().ToLower();
                                                        // Flip values containing x or y set horizontal or
                                                        // vertical flipping; a value naming both sets both.
                                                        if (flip.Contains("x"))
                                                            shape.IsFlipHorizontal = true;
                                                        if (flip.Contains("y"))
                                                            shape.IsFlipVertical = true;
                                                        break;
                                                    case "mso-wrap-style":
                                                        // none turns wrapping off, tight follows the inverse
                                                        // of IsFitShapeToText as set so far, and square or
                                                        // any other value turns it on.
                                                        switch (style[1].Trim().ToLower())
                                                        {
                                                            case "none":
                                                                shape.IsWrapText = false;
                                                                break;
                                                            case "tight":
                                                                shape.IsWrapText = !shape.IsFitShapeToText;
                                                                break;
                                                            default:
                                                                shape.IsWrapText = true;
                                                                break;
                                                        }
                                                        break;
                                                    case "visibility":
                                                        shape.IsHidden = style[1].Trim().ToLower().Equals("hidden");
                                                        break;
                                                }
                                            }
                                            break;
                                        case "from":
                                            // from and to give a line's endpoints as comma pairs
                                            // with optional units: from 0,0 to 100pt,50pt gives
                                            // Left 0, Top 0, Right 100 and Bottom 50.
                                            string[] fromValues = reader.Value.Split(',');
                                            if (fromValues.Length == 2)
                                            {
                                                shape.Left = ToCoordinate(fromValues[0]);
                                                shape.Top = ToCoordinate(fromValues[1]);
                                            }
                                            break;
                                        case "to":
                                            string[] toValues = reader.Value.Split(',');
                                            if (toValues.Length == 2)
                                            {
                                                shape.Right = ToCoordinate(toValues[0]);
                                                shape.Bottom = ToCoordinate(toValues[1]);
                                            }
                                            break;
                                        case "path":
                                            // A path replaces any preset type with a free-form one
                                            // built from the path commands.
                                            shape.ShapeType = ShapeType.None;
                                            int pointCount = 0;
                                            int lineCount = -1;
                                            int curveCount = -1;
                                            Stack<int> numbers = new Stack<int>();
                                            List<Point> points = new List<Point>();
                                            List<int> segments = new List<int>();
                                            StringBuilder digits = new StringBuilder();
                                            string path = reader.Value.Trim();
                                            // The path is parsed character by character. Digits
                                            // accumulate; any other character closes the current
                                            // number, an empty number counting as 0, and pushes
                                            // it. Once a command's coordinate pairs are complete
                                            // they are popped into points in order, and before a
                                            // new command a pending line or curve count is written
                                            // to the segment list.
                                            for (int k = 0; k < path.Length; k++)
                                            {
                                                char pathChar = path[k];
                                                if (char.IsDigit(pathChar))
                                                {
                                                    digits.Append(pathChar);
                                                    continue;
                                                }
                                                int number;
                                                if (!int.TryParse(digits.ToString(), out number))
                                                    number = 0;
                                                digits.Remove(0, digits.Length);
                                                numbers.Push(number);
                                                // A line command collects one point per pair and a
                                                // curve three points; lineCount counts points and
                                                // curveCount counts curves, that is points divided
                                                // by three.
                                                if (pointCount > 0 && numbers.Count == 2 * pointCount)
                                                {
                                                    if (lineCount >= 0)
                                                        lineCount += pointCount;
                                                    else if (curveCount >= 0)
                                                        curveCount += pointCount / 3;
                                                    List<Point> commandPoints = new List<Point>();
                                                    for (int n = 0; n < pointCount; n++)
                                                    {
                                                        int py = numbers.Pop();
                                                        int px = numbers.Pop();
                                                        commandPoints.Insert(0, new Point(px, py));
                                                    }
                                                    points.AddRange(commandPoints);
                                                }
                                                if (pathChar == ',')
                                                    continue;
                                                if (lineCount > 0)
                                                {
                                                    segments.Add(lineCount);
                                                    segments.Add(0xAC00);
                                                    lineCount = -1;
                                                }
                                                else if (curveCount > 0)
                                                {
                                                    segments.Add(0x2000 | curveCount);
                                                    segments.Add(0xAC00);
                                                    curveCount = -1;
                                                }
                                                // For "m0,0l100,0e" the points are (0,0) and (100,0)
                                                // and the segment list is 0x4000, 0xAC00, 1, 0xAC00,
                                                // 0x8000. Only unsigned digits form numbers; m
                                                // clears the number stack, x and e stop point
                                                // collection.
                                                switch (pathChar)
                                                {
                                                    case 'm': // move to
                                                        segments.Add(0x4000);
                                                        pointCount = 1;
                                                        numbers.Clear();
                                                        break;
                                                    case 'x': // close
                                                        segments.Add(0x6001);
                                                        pointCount = 0;
                                                        break;
                                                    case 'e': // end
                                                        segments.Add(0x8000);
                                                        pointCount = 0;
                                                        break;
                                                    case 'l': // line to
                                                        segments.Add(0xAC00);
                                                        lineCount = 0;
                                                        pointCount = 1;
                                                        break;
                                                    case 'c': // curve to
                                                        segments.Add(0xAD00);
                                                        curveCount = 0;
                                                        pointCount = 3;
                                                        break;
                                                }
                                            }
                                            // Points are copied into the vertex array as x,y rows,
                                            // one row per point.
                                            int count = points.Count;
                                            shape.SegmentInfo = segments.ToArray();
                                            shape.Verticies = new int[count, 2];
                                            for (int n = 0; n < count; n++)
                                            {
                                                shape.Verticies[n, 0] = points[n].X;
                                                shape.Verticies[n, 1] = points[n].Y;
                                            }
                                            break;
                                        case "filled":
                                            shape.IsFill = reader.Value.ToLower().Equals("t");
                                            break;
                                        case "fillcolor":
                                            // Colors go through ToNamedColor: a basic name, or a #
                                            // followed by six hex digits made opaque; a bracketed
                                            // suffix such as " [5]" is cut off first.
                                            shape.FillColor = ToNamedColor(reader.Value);
                                            break;
                                        case "strokecolor":
                                            shape.LineColor = ToNamedColor(reader.Value);
                                            break;
                                        case "strokeweight":
                                            // Stroke weight is converted to points and multiplied
                                            // by 12700: 2pt gives 25400.
                                            shape.LineWidth = (int)Math.Round(ToCoordinate(reader.Value) * 12700f);
                                            break;
                                    }
                                }
                                break;
                            case "f":
                                // Formula, handle and connection data are walked attribute by
                                // attribute, but nothing from them is stored.
                                if (isFormula)
                                {
                                    while (reader.MoveToNextAttribute())
                                    {
                                        switch (reader.Name)
                                        {
                                            case "eqn":
                                                break;
                                        }
                                    }
                                }
                                break;
                            case "path":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader, "o"))
                                    {
                                        case "connecttype":
                                            string connectType = reader.Value.ToLower();
                                            break;
                                        case "connectlocs":
                                            break;
                                        case "arrowok":
                                            break;
                                        case "gradientshapeok":
                                            break;
                                        case "extrusionok":
                                            break;
                                    }
                                }
                                break;
                            case "h":
                                if (isHandles)
                                {
                                    while (reader.MoveToNextAttribute())
                                    {
                                        switch (GetName(reader, "v"))
                                        {
                                            case "position":
                                                break;
                                            case "polar":
                                                break;
                                        }
                                    }
                                }
                                break;
                            case "imagedata":
                                string relationshipId = string.Empty;
                                string title = string.Empty;
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader, "r", "o"))
                                    {
                                        case "id":
                                            relationshipId = reader.Value;
                                            break;
                                        case "title":
                                            title = reader.Value;
                                            break;
                                    }
                                }
                                // A picture is made only when the imagedata names a relationship;
                                // LoadImage resolves it against the current domain, and the
                                // picture is attached to the most recent shape.
                                if (string.IsNullOrEmpty(relationshipId))
                                    break;
                                Image image = LoadImage(relationshipId);
                                if (image == null)
                                    break;
                                RtfPicture pic = new RtfPicture(owner, image);
                                pic.Title = title;
                                shape.Picture = pic;
                                break;
                            case "wrap":
                                while (reader.MoveToNextAttribute())
                                {
                                    // Wrap types are mapped by GetWrapType; unknown values give
                                    // the default wrap.
                                    if (GetName(reader) == "type" && shape != null)
                                        shape.DrawingShape.Wrap = GetWrapType(reader.Value);
                                }
                                break;
                            case "textbox":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (reader.Name)
                                    {
                                        case "style":
                                            // Text box style entries are matched by their exact,
                                            // untrimmed key. mso-fit-shape-to-text without a value
                                            // counts as on; vertical-ideographic flow reads top to
                                            // bottom, other vertical flows bottom to top.
                                            string[] styles = reader.Value.Split(';');
                                            for (int i = 0; i < styles.Length; i++)
                                            {
                                                string[] style = styles[i].Split(':');
                                                string key = style[0];
                                                switch (key)
                                                {
                                                    case "mso-fit-shape-to-text":
                                                        RtfShape tShape = shape;
                                                        tShape.IsFitShapeToText = style.Length >= 2 ? style[1].Equals("t") : true;
                                                        break;
                                                    case "layout-flow":
                                                        if (style.Length <= 1)
                                                            break;
                                                        if (style[1].Equals("vertical-ideographic"))
                                                            shape.TextFlow = RtfTextFlow.TopToBottom;
                                                        else if (style[1].Contains("vertical"))
                                                            shape.TextFlow = RtfTextFlow.BottomToTop;
                                                        break;
                                                    case "mso-layout-flow-alt": // OpenOffice has a similar property.
                                                        if (style.Length <= 1)
                                                            break;
                                                        if (style[1].Equals("bottom-to-top"))
                                                            shape.TextFlow = RtfTextFlow.BottomToTop;
                                                        break;
                                                }
                                            }
                                            break;
                                        case "inset":
                                            // Insets apply only when the shape's drawing shape is
                                            // a text box. The comma-separated values are taken by
                                            // position as left, top, right and bottom; each value
                                            // that parses as a plain number is multiplied by 635
                                            // and rounded, so 4 gives 2540, while values with
                                            // units fail to parse and are skipped.
                                            TextBoxShape textBoxShape = shape.DrawingShape as TextBoxShape;
                                            if (textBoxShape == null)
                                                break;
                                            int l = 0;
                                            string[] insets = reader.Value.Split(',');
                                            for (int i = 0; i < insets.Length; i++)
                                            {
                                                string inset = insets[i];
                                                l++;
                                                double offset;
                                                if (Double.TryParse(inset, out offset))
                                                {
                                                    switch (l)
                                                    {
                                                        case 1://left
                                                            textBoxShape.TextMarginLeft = (int)Math.Round(offset * 635);
                                                            break;
                                                        case 2: //top
                                                            textBoxShape.TextMarginTop = (int)Math.Round(offset * 635);
                                                            break;
                                                        case 3:// right
                                                            textBoxShape.TextMarginRight = (int)Math.Round(offset * 635);
                                                            break;
                                                        case 4: // bottom
                                                            textBoxShape.TextMarginBottom = (int)Math.Round(offset * 635);
                                                            break;
                                                    }
                                                }
                                            }
                                            break;
                                    }
                                }
                                break;
                            case "p":
                                // Paragraphs are collected only inside txbxContent and only when
                                // the current shape has a text box; ReadParagraph consumes each
                                // one.
                                if (!isTextBox)
                                    break;
                                TextBoxShape box = shape.DrawingShape as TextBoxShape;
                                if (box == null)
                                    break;
                                RtfParagraph textboxParagraph = ReadParagraph(reader, shape) as RtfParagraph;
                                if (textboxParagraph != null)
                                    box.Content.Add(textboxParagraph);
                                break;
                            case "fill":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "opacity":
                                            if (shape != null)
                                            {
                                                // Opacity is a fraction scaled to 65536: 0.5 gives
                                                // 32768.
                                                double opacity = ToDouble(reader.Value);
                                                shape.FillOpacity = (int)Math.Round(65536 * opacity);
                                            }
                                            break;
                                    }
                                }
                                break;
                            case "OLEObject":
                                ReadIgnored(reader);
                                break;
                            default:
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // At the element's end tag, a canvas with exactly one shape holding a
                        // picture is replaced by that picture sized to the shape; otherwise the
                        // canvas itself is returned.
                        if (reader.Depth <= depth)
                        {
                            if (picture.Shapes.Count == 1 && picture.Shapes[0].Picture != null)
                            {
                                RtfPicture rpic = picture.Shapes[0].Picture;
                                rpic.Width = picture.Shapes[0].Width;
                                rpic.Height = picture.Shapes[0].Height;
                                return rpic;
                            }
                            return picture;
                        }
                        break;
                }
            }
            DocxTest(false);
            return null;
        }

        /// <summary>
        /// Reads Drawing element defined in document.
        /// </summary>
        /// <param name="reader">Drawing element reader.</param>
        /// <param name="owner">Owner of Drawing element.</param>
        /// <returns>The PictByScale object.</returns>
        /// <remarks>
        /// The element name maybe one of "drawing", "Requires", "Freeform", "Line", "Oval", "TextBox" ...
        /// </remarks>
        private RtfDrawingCanvas ReadDrawingCanvas(XmlReader reader, RtfObject owner)
        {
            // Reads a drawing or alternate-content element up to its end tag into a canvas: anchor
            // position and extent, one shape per wsp, inline or wrapTight element, and pictures
            // attached to the current shape.
            int depth = reader.Depth;
            float width = -1f, height = -1f;
            string fileId = string.Empty;
            RtfDrawingCanvas pObj = new RtfDrawingCanvas(owner);
            bool isVertical = false, isHorizontal = false;
            string rootName = reader.Name;

            bool isSize = false;

            Color fillColor = Color.FromArgb(0, 0, 0, 0);
            Color outlineColor = Color.FromArgb(0, 0, 0, 0);
            string lineType = string.Empty;
            CultureInfo ci = _document.CurrentCulture;
            Color pageWhite = Color.FromArgb(0, 0xFF, 0xFF, 0xFF);
            Color pageBlack = Color.FromArgb(0xFF, 0, 0, 0);
            SizeF initSize = this._document.PageSize;
            RtfShape shape = null;
            RtfShape container=null;
            
            while (reader.Read())
            {
                // positionH, positionV and xfrm set flags on both their tags and then still pass
                // through the element switch below; the elements that continue are skipped there.
                string xmlName = GetName(reader, "mc", "a", "w", "wp", "wpc", "wps");
                switch (xmlName)
                {
                    case "positionH":
                        isHorizontal = reader.NodeType == XmlNodeType.Element;
                        break;
                    case "positionV":
                        isVertical = reader.NodeType == XmlNodeType.Element;
                        break;
                    case "cNvGraphicFramePr":
                        continue;
                    case "xfrm":
                        isSize = reader.NodeType == XmlNodeType.Element;
                        break;
                    case "extLst":
                        isSize = reader.NodeType == XmlNodeType.Element;
                        continue;
                    case "solidFill":
                    case "bg":
                    case "whole":
                    case "ln":
                        continue;
                }
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (GetName(reader, "mc", "a", "a14", "pic", "w", "wp", "wpc", "wps", "wp14"))
                        {
                            case "Choice":
                                while (reader.MoveToNextAttribute())
                                {
                                    string requiresName = reader.Name;
                                    switch (requiresName)
                                    {
                                        case "Requires":
                                            break;
                                    }
                                }
                                break;
                            case "anchor":
                                while (reader.MoveToNextAttribute())
                                {
                                    string propName = reader.Name;
                                    switch (propName)
                                    {
                                        case "distT":
                                            break;
                                        case "distB":
                                            break;
                                        case "distL":
                                            break;
                                        case "distR":
                                            break;
                                        case "simplePos":
                                            break;
                                        case "relativeHeight":
                                            break;
                                        case "behindDoc":
                                            break;
                                        case "locked":
                                            break;
                                        case "layoutInCell":
                                            break;
                                        case "allowOverlap":
                                            break;
                                    }
                                }
                                break;
                            case "simplePos":
                                while (reader.MoveToNextAttribute())
                                {
                                    string propName = reader.Name;
                                    switch (propName)
                                    {
                                        case "x":
                                            int xPos = ToInteger(reader.Value);
                                            // simplePos coordinates are divided by 12600: 126000
                                            // gives 10.
                                            pObj.Left = xPos / 12600f;
                                            break;
                                        case "y":
                                            int yPos = ToInteger(reader.Value);
                                            pObj.Top = yPos / 12600f;
                                            break;
                                    }
                                }
                                break;
                            case "positionH":
                                isHorizontal = reader.NodeType == XmlNodeType.Element;
                                // relativeFrom maps margin, page, character (as paragraph) and
                                // column; other values keep the default relation.
                                while (reader.MoveToNextAttribute())
                                {
                                    if (reader.Name == "relativeFrom")
                                    {
                                        switch (reader.Value.ToLower())
                                        {
                                            case "margin":
                                                pObj.HorizontalPositionRelation = RtfCanvasRelationEnum.Margin;
                                                break;
                                            case "page":
                                                pObj.HorizontalPositionRelation = RtfCanvasRelationEnum.Page;
                                                break;
                                            case "character":
                                                pObj.HorizontalPositionRelation = RtfCanvasRelationEnum.Para;
                                                break;
                                            case "column":
                                                pObj.HorizontalPositionRelation = RtfCanvasRelationEnum.Column;
                                                break;
                                        }
                                    }
                                }
                                break;
                            case "positionV":
                                isVertical = reader.NodeType == XmlNodeType.Element;
                                while (reader.MoveToNextAttribute())
                                {
                                    if (reader.Name == "relativeFrom")
                                    {
                                        switch (reader.Value.ToLower())
                                        {
                                            case "margin":
                                                pObj.VerticalPositionRelation = RtfCanvasRelationEnum.Margin;
                                                break;
                                            case "page":
                                                pObj.VerticalPositionRelation = RtfCanvasRelationEnum.Page;
                                                break;
                                            case "paragraph":
                                            case "line":
                                                pObj.VerticalPositionRelation = RtfCanvasRelationEnum.Para;
                                                break;
                                        }
                                    }
                                }
                                break;
                            case "posOffset":
                                if (isHorizontal) // horizontal
                                {
                                    // posOffset holds its value as text, so the reader steps onto
                                    // the text node; the offset goes to whichever axis element is
                                    // open, horizontal first.
                                    reader.Read();//should read current value.
                                    pObj.HorizontalPosition = ToInteger(reader.Value) / 12600f;
                                }
                                else if (isVertical) // vertical
                                {
                                    reader.Read();//should read current value.
                                    pObj.VerticalPosition = ToInteger(reader.Value) / 12600f;
                                }
                                break;
                            case "extent":
                                while (reader.MoveToNextAttribute())
                                {
                                    string propName = reader.Name;
                                    switch (propName)
                                    {
                                        case "cx":
                                            // extent sets the canvas size relative to the Left and
                                            // Top already set: cx 1260000 gives a width of 100.
                                            width = ToInteger(reader.Value) / 12600f;
                                            pObj.Right = pObj.Left + width;
                                            break;
                                        case "cy":
                                            height = ToInteger(reader.Value) / 12600f;
                                            pObj.Bottom = pObj.Top + height;
                                            break;
                                    }
                                }
                                break;
                            case "effectExtent":
                                while (reader.MoveToNextAttribute())
                                {
                                    string propName = reader.Name;
                                    switch (propName)
                                    {
                                        case "l":
                                            break;
                                        case "t":
                                            break;
                                        case "r":
                                            break;
                                        case "b":
                                            break;
                                    }
                                }
                                break;
                            case "docPr":
                                while (reader.MoveToNextAttribute())
                                {
                                    string propName = reader.Name;
                                    switch (propName)
                                    {
                                        case "id":
                                            // docPr supplies the canvas id and name.
                                            pObj.Id = ToInteger(reader.Value);
                                            break;
                                        case "name":
                                            pObj.Name = reader.Value;
                                            break;
                                    }
                                }
                                break;
                            case "graphicFrameLocks":
                                while (reader.MoveToNextAttribute())
                                {
                                    string propName = reader.Name;
                                    switch (propName)
                                    {
                                        case "noChangeAspect":
                                            break;
                                        case "noMove":
                                            break;
                                        case "noResize":
                                            break;
                                    }
                                }
                                break;
                            case "wsp":
                                // Each wsp becomes a shape read whole by ReadDrawingShape; it
                                // becomes the current shape for a following pic.
                                RtfShape drawingShape = ReadDrawingShape(reader, pObj);
                                if (drawingShape == null)
                                    break;
                                if (pObj.Shapes.Count == 0 && container == null)
                                {
                                    RectangleF rect = drawingShape.Rectangle;
                                    if (rect.X == 0 && rect.Y == 0)
                                        container = drawingShape;
                                }
                                pObj.Shapes.Add(drawingShape);
                                shape = drawingShape;
                                break;
                            case "inline":
                                // An inline drawing gets one shape with a transparent outline; its
                                // text distances are stored as the raw integers read.
                                shape = new RtfShape(pObj);
                                shape.LineColor = Color.FromArgb(0, 255, 255, 255);
                                while (reader.MoveToNextAttribute())
                                {
                                    string propName = reader.Name;
                                    switch (propName)
                                    {
                                        case "distT":
                                            shape.TextTop = ToInteger(reader.Value);
                                            break;
                                        case "distB":
                                            shape.TextBottom = ToInteger(reader.Value);
                                            break;
                                        case "distL":
                                            shape.TextLeft = ToInteger(reader.Value);
                                            break;
                                        case "distR":
                                            shape.TextRight = ToInteger(reader.Value);
                                            break;
                                    }
                                }
                                pObj.Shapes.Add(shape);
                                break;
                            case "cNvPr":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (reader.Name)
                                    {
                                        case "id":
                                            int id = ToInteger(reader.Value);
                                            break;
                                        case "name":
                                            string name = reader.Value;
                                            break;
                                    }
                                }
                                break;
                            case "spLocks":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (reader.Name)
                                    {
                                        case "noChangeArrowheads":
                                            break;
                                    }
                                }
                                break;
                            case "spPr":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (reader.Name)
                                    {
                                        case "mode":
                                            break;
                                    }
                                }
                                break;
                            case "off":
                                if (!isSize)
                                    break;
                                while (reader.MoveToNextAttribute())
                                {
                                    string propName = reader.Name;
                                    switch (propName)
                                    {
                                        case "x":
                                            break;
                                        case "у":
                                            break;
                                    }
                                }
                                break;
                            case "ext":
                                if (!isSize)
                                    break;
                                while (reader.MoveToNextAttribute())
                                {
                                    string propName = reader.Name;
                                    switch (propName)
                                    {
                                        case "cx":
                                            float cx = ToInteger(reader.Value) / 12600f;
                                            break;
                                        case "cy":
                                            float cy = ToInteger(reader.Value) / 12600f;
                                            break;
                                    }
                                }
                                break;
                            case "srgbClr":
                                while (reader.MoveToNextAttribute())
                                {
                                    string propName = reader.Name;
                                    switch (propName)
                                    {
                                        case "val":
                                            Color color = ToRgbColor(reader.Value, 0xFF);
                                            break;

                                    }
                                }
                                break;
                            case "pic":
                                // Pictures need a current shape created earlier by an inline, wsp
                                // or wrapTight element; ReadShapePicture consumes the pic element.
                                if (shape != null)
                                    shape.Picture = ReadShapePicture(reader, shape);
                                break;
                            case "hiddenLine":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (reader.Name)
                                    {
                                        case "w":
                                            break;
                                    }
                                }
                                break;
                            case "Fallback":
                                // Only the Choice branch of alternate content is read; the
                                // fallback subtree is skipped.
                                ReadIgnored(reader);
                                break;
                            case "wrapTight":
                                // A tight wrap adds an empty shape and skips the wrap polygon
                                // beneath it.
                                shape = new RtfShape(pObj);
                                pObj.Shapes.Add(shape);
                                ReadIgnored(reader);
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // The canvas is returned at the first end tag at or above the start depth;
                        // a deeper end tag with the same full name as the start element returns
                        // null instead.
                        if (reader.Depth <= depth)
                        {
                            return pObj;
                        }
                        else if (reader.Name.Equals(rootName))
                        {
                            return null;
                        }
                        break;
                }
            }
            DocxTest(false);
            return null;
        }

        /// <summary>
        /// Reads shape defined in specified location.
        /// </summary>
        /// <param name="reader">Shape properties reader.</param>
        /// <param name="owner">Owner of shape.</param>
        /// <returns>The RtfShape object defined by owner.</returns>
        private RtfShape ReadDrawingShape(XmlReader reader, RtfObject owner)
        {
            // Reads a wsp element up to its end tag into a shape: non-visual properties,
            // transform, geometry path, line and fill colors, text body settings and text box
            // paragraphs. Path commands are collected as PathItem entries and turned into segment
            // and vertex arrays at the end tag.
            int depth = reader.Depth;
            RtfShape result = new RtfShape(owner);
            // The outline starts transparent; an ln with a width makes it opaque black before any
            // color inside the ln applies.
            result.LineColor = Color.FromArgb(0, 255, 255, 255);
            string name = string.Empty;
            string categoryId = string.Empty;

            bool isTextBox = false;
            bool isConnectionList = false;
            bool isPathList = false;
            bool isBodyProperties = false;
            bool isTextContent = false;
            bool isLine = false;
            List<PathItem> paths = new List<PathItem>();
            Dictionary<string, string> gdList = new Dictionary<string, string>();
            int j = 0;
            while (reader.Read())
            {
                string xmlName = GetName(reader, "a", "w", "wp", "wps", "wne");
                switch (xmlName)
                {
                    case "cNvSpPr":
                        XmlNodeType cnvType = reader.NodeType;
                        break;
                    case "spPr": // shape attributes
                        if (reader.NodeType == XmlNodeType.Element)
                            break;
                        // When spPr closes, the shape name from cNvPr picks the type by its
                        // leading word: "Rectangle 3" gives Rectangle. Other names leave the type
                        // unchanged.
                        if (name.StartsWith("Line "))
                            result.ShapeType = ShapeType.Line;
                        else if (name.StartsWith("Rectangle "))
                            result.ShapeType = ShapeType.Rectangle;
                        else if (name.StartsWith("Oval "))
                            result.ShapeType = ShapeType.Ellipse;
                        else if (name.StartsWith("Arc "))
                            result.ShapeType = ShapeType.Arc;
                        else if (name.StartsWith("Text Box "))
                            result.ShapeType = ShapeType.TextBox;
                        continue;
                    case "xfrm":
                        XmlNodeType n = reader.NodeType;
                        break;
                    case "extLst":
                    case "avLst":
                    case "gdLst":
                        continue;
                    case "cxnLst":
                        isConnectionList = reader.NodeType == XmlNodeType.Element;
                        continue;
                    case "pathLst":
                        isPathList = reader.NodeType == XmlNodeType.Element;
                        continue;
                    case "txbx":
                        isTextBox = reader.NodeType == XmlNodeType.Element;
                        // A text box body makes the shape a text box unless a type was already
                        // set.
                        if (isTextBox && result.ShapeType == ShapeType.None)
                            result.ShapeType = ShapeType.TextBox;
                        continue;
                    case "txbxContent":
                        // Paragraphs are read only while inside txbxContent of a txbx.
                        isTextContent = isTextBox && reader.NodeType == XmlNodeType.Element;
                        continue;
                    case "solidFill":
                        continue;
                    case "style":
                        XmlNodeType currNodeType1 = reader.NodeType;
                        // The style subtree is skipped whole. Skip leaves the reader on the next
                        // node, which then goes through the element switch below without passing
                        // the flag switch above.
                        reader.Skip();
                        break;
                    case "ln":
                        // Between the ln tags, srgbClr and schemeClr set the line color instead of
                        // the fill color.
                        isLine = reader.NodeType == XmlNodeType.Element;
                        if (!isLine)
                            continue;
                        while (reader.MoveToNextAttribute())
                        {
                            string prpName = reader.Name;
                            switch (prpName)
                            {
                                case "w":
                                    result.LineColor = Color.FromArgb(0xFF, 0, 0, 0);
                                    // The line width is stored as the raw integer from the w
                                    // attribute.
                                    result.LineWidth = ToInteger(reader.Value);
                                    break;
                                case "cmpd":// line-style
                                    ShapeLineStyle lineStyle = GetShapeLineStyle(reader.Value);
                                    result.DrawingShape.LineStyle = lineStyle;
                                    break;
                            }
                        }
                        continue;
                }
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        string childXmlName = GetName(reader, "a", "a14", "w", "wp", "wps", "wne");
                        switch (childXmlName)
                        {
                            case "avLst":
                                break;
                            case "cNvPr":
                                while (reader.MoveToNextAttribute())
                                {
                                    string propName = reader.Name;
                                    switch (propName)
                                    {
                                        case "id":
                                            result.Id = ToInteger(reader.Value);
                                            break;
                                        case "name":
                                            name = reader.Value;
                                            break;
                                    }
                                }
                                break;
                            case "cNvSpPr":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (reader.Name)
                                    {
                                        case "txBox":
                                            isTextBox = (ToInteger(reader.Value) == 1);
                                            break;
                                    }
                                }
                                break;
                            case "spLocks":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (reader.Name)
                                    {
                                        case "noChangeArrowheads":
                                            break;
                                    }
                                }
                                break;
                            case "spPr":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (reader.Name)
                                    {
                                        case "bwMode":
                                            break;
                                    }
                                }
                                break;
                            case "xfrm":
                                while (reader.MoveToNextAttribute())
                                {
                                    string prpName = reader.Name;
                                    switch (prpName)
                                    {
                                        case "flipH":
                                            break;
                                        case "flipV":
                                            break;
                                    }
                                }
                                break;
                            case "off":
                                while (reader.MoveToNextAttribute())
                                {
                                    string prpName = reader.Name;
                                    switch (prpName)
                                    {
                                        case "x":
                                            // Offsets and extents are divided by 12700: 127000
                                            // gives 10. Right and Bottom are added to Left and
                                            // Top, so off has to come before ext.
                                            result.Left = ToInteger(reader.Value) / 12700f;
                                            break;
                                        case "y":
                                            result.Top = ToInteger(reader.Value) / 12700f;
                                            break;
                                    }
                                }
                                break;
                            case "ext":
                                while (reader.MoveToNextAttribute())
                                {
                                    string prpName = reader.Name;
                                    switch (prpName)
                                    {
                                        case "cx":
                                            result.Right = result.Left + ToInteger(reader.Value) / 12700f;
                                            break;
                                        case "cy":
                                            result.Bottom = result.Top + ToInteger(reader.Value) / 12700f;
                                            break;
                                    }
                                }
                                break;
                            case "gd":
                                string currName = string.Empty;
                                while (reader.MoveToNextAttribute())
                                {
                                    string prpName = reader.Name;
                                    switch (prpName)
                                    {
                                        case "name":
                                            currName = reader.Value;
                                            break;
                                        case "fmla":
                                            // A guide is stored only when its name attribute
                                            // precedes fmla; a repeated name keeps the first
                                            // formula.
                                            if (!string.IsNullOrEmpty(currName) && !gdList.ContainsKey(currName))
                                                gdList.Add(currName, reader.Value);
                                            break;
                                    }
                                }
                                break;
                            case "cxn":
                                while (reader.MoveToNextAttribute())
                                {
                                    string prpName = reader.Name;
                                    switch (prpName)
                                    {
                                        case "ang":
                                            break;
                                    }
                                }
                                break;
                            case "pos":
                                // Connection positions and rectangles are read only inside the
                                // connection list, and nothing from them is stored.
                                if (!isConnectionList)
                                    break;
                                while (reader.MoveToNextAttribute())
                                {
                                    string prpName = reader.Name;
                                    switch (prpName)
                                    {
                                        case "x":
                                            break;
                                        case "y":
                                            break;
                                    }
                                }
                                break;
                            case "rect":
                                if (!isConnectionList)
                                    break;
                                while (reader.MoveToNextAttribute())
                                {
                                    string prpName = reader.Name;
                                    switch (prpName)
                                    {
                                        case "l":
                                            break;
                                        case "t":
                                            break;
                                        case "r":
                                            break;
                                        case "b":
                                            break;
                                    }
                                }
                                break;
                            case "path":
                                while (reader.MoveToNextAttribute())
                                {
                                    string prpName = reader.Name;
                                    switch (prpName)
                                    {
                                        case "w":
                                            int pw = ToInteger(reader.Value);
                                            break;
                                        case "h":
                                            int ph = ToInteger(reader.Value);
                                            break;
                                    }
                                }
                                break;
                            case "moveTo":
                                // Each path command adds an item with slots for its points: one
                                // for move, line and close, three for a cubic curve. j counts the
                                // slots of the last item already filled.
                                paths.Add(new PathItem() { Cmd = 0x4000, Pts = new Point[1] });
                                j = 0;
                                break;
                            case "lnTo":
                                paths.Add(new PathItem() { Cmd = 0xAC00, Pts = new Point[1] });
                                j = 0;
                                break;
                            case "cubicBezTo":
                                paths.Add(new PathItem() { Cmd = 0xAD00, Pts = new Point[3] });
                                j = 0;
                                break;
                            case "close":
                                paths.Add(new PathItem() { Cmd = 0x6001, Pts = new Point[1] });
                                j = 0;
                                break;
                            case "pt":
                                int x = 0, y = 0;
                                while (reader.MoveToNextAttribute())
                                {
                                    string prpName = reader.Name;
                                    switch (prpName)
                                    {
                                        case "x":
                                            x = ToInteger(reader.Value);
                                            break;
                                        case "y":
                                            y = ToInteger(reader.Value);
                                            break;
                                    }
                                }
                                // A pt outside the path list is ignored; inside it fills the next
                                // free slot of the last command, and points beyond the slots are
                                // dropped.
                                if (!isPathList)
                                    break;
                                if (paths.Count > 0)
                                {
                                    PathItem pi = paths[paths.Count - 1];
                                    if (pi.Pts.Length > 0 && j < pi.Pts.Length)
                                    {
                                        pi.Pts[j] = new Point(x, y);
                                        j++;
                                    }
                                }
                                break;
                            case "srgbClr":
                                while (reader.MoveToNextAttribute())
                                {
                                    string prpName = reader.Name;
                                    switch (prpName)
                                    {
                                        case "val":
                                            if (isLine)
                                                result.LineColor = ToRgbColor(reader.Value, 0xFF);
                                            else
                                                result.FillColor = ToRgbColor(reader.Value, 0xFF);
                                            break;

                                    }
                                }
                                break;
                            case "schemeClr":
                                // schemeClr resolves through ReadSchemaColor, which uses the
                                // document's default scheme and applies lumMod and shade.
                                Color schemeColor = ReadSchemaColor(reader);
                                if (isLine)
                                    result.LineColor = schemeColor;
                                else
                                    result.FillColor = schemeColor;
                                break;
                            case "hiddenLine":
                                ReadIgnored(reader);
                                break;
                            case "miter":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (reader.Name)
                                    {
                                        case "lim":
                                            break;
                                    }
                                }
                                break;
                            case "bodyPr":
                                isBodyProperties = true;
                                while (reader.MoveToNextAttribute())
                                {
                                    string prpName = reader.Name;
                                    switch (prpName)
                                    {
                                        case "rot":
                                            // The body rotation is stored as the raw number read.
                                            result.Rotation = (float)ToDouble(reader.Value);
                                            break;
                                        case "vert": // https://msdn.microsoft.com/en-us/library/office/documentformat.openxml.drawing.textvericaltvalues.aspx
                                            switch (reader.Value)
                                            {
                                                case "horz":
                                                    result.TextFlow = RtfTextFlow.LeftToRight;
                                                    break;
                                                case "eaVert":
                                                    result.TextFlow = RtfTextFlow.TopToBottom;
                                                    break;
                                                case "vert270":
                                                    result.TextFlow = RtfTextFlow.BottomToTop;
                                                    break;
                                            }
                                            break;
                                        case "wrap": // square | none
                                            // Only square wrapping turns wrapping on; none or any
                                            // other value turns it off.
                                            result.IsWrapText = (reader.Value.Equals("square"));
                                            break;
                                        case "lIns":
                                            // Insets are divided by 20 with integer division:
                                            // 91440 gives 4572.
                                            result.TextLeft = ToInteger(reader.Value) / 20;
                                            break;
                                        case "tIns":
                                            result.TextTop = ToInteger(reader.Value) / 20;
                                            break;
                                        case "rIns":
                                            result.TextRight = ToInteger(reader.Value) / 20;
                                            break;
                                        case "bIns":
                                            result.TextBottom = ToInteger(reader.Value) / 20;
                                            break;
                                        case "anchor":
                                            // Only ctr anchoring sets IsUseShapeAnchor; other
                                            // anchors clear it.
                                            result.IsUseShapeAnchor = reader.Value.Equals("ctr");
                                            break;
                                        case "anchorCtr":
                                            break;
                                        case "upright":
                                            break;
                                    }
                                }
                                break;
                            case "spAutoFit":
                                // The auto-fit elements count only after bodyPr has been seen in
                                // this shape.
                                if (!isBodyProperties)
                                    break;
                                result.IsFitShapeToText = true;
                                break;
                            case "noAutofit":
                                if (!isBodyProperties)
                                    break;
                                result.IsFitShapeToText = false;
                                break;
                            case "prstTxWarp":
                                if (!isBodyProperties)
                                    break;
                                while (reader.MoveToNextAttribute())
                                {
                                    if (reader.Name == "prst" && reader.Value.Equals("textNoShape"))
                                    {
                                        result.IsWrapText = false;
                                    }
                                }
                                break;
                            case "p":
                                if (!isTextContent)
                                    break;
                                TextBoxShape box = result.DrawingShape as TextBoxShape;
                                if (box == null)
                                    break;
                                // Text box paragraphs go into the TextBoxShape content; a shape
                                // whose drawing shape is not a text box drops them.
                                RtfParagraph parag = ReadParagraph(reader, result) as RtfParagraph;
                                if (parag != null)
                                    box.Content.Add(parag);
                                break;
                            case "pic":
                                result.Picture = ReadShapePicture(reader, result);
                                break;
                            case "prstGeom":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (reader.Name) 
                                    {
                                        case "prst":
                                            string presName = reader.Value;
                                            break;
                                    }
                                }
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (reader.Depth <= depth)
                        {
                            // For moveTo (0,0), lnTo (100,0) and close, the segment list becomes
                            // 0x4000, 0xAC00, 1, 0xAC00, 0x6001, 0x8000 and the vertices (0,0) and
                            // (100,0). A close first repeats the previous command code, a line
                            // adds its point count, a curve adds 8193, and the list always ends
                            // with 0x8000.
                            if (paths.Count > 0)
                            {
                                bool start = true;
                                int cmd = 0;
                                Point start_pt = new Point(0, 0);
                                List<int> segmentInfo = new List<int>();
                                List<Point> points = new List<Point>();
                                foreach (PathItem item in paths)
                                {
                                    // M 10,10 l 30,50 e
                                    segmentInfo.Add(item.Cmd == 0x6001 ? cmd : item.Cmd);
                                    if (item.Pts.Length != 0)
                                    {
                                        if (start)
                                        {
                                            start_pt = item.Pts[0];
                                            start = false;
                                        }
                                        switch (item.Cmd)
                                        {
                                            case 0x6001: // kShapeGeometrySegmentItemWWClose, cShadowPath_Close
                                                break;
                                            case 0x4000: // kShapeGeometrySegmentItemWWMove, cShadowPath_MoveTo
                                                points.AddRange(item.Pts);
                                                break;
                                            case 0xAC00: // kShapeGeometrySegmentItemWWLine, cShadowPath_LineTo
                                                segmentInfo.Add(item.Pts.Length);
                                                points.AddRange(item.Pts);
                                                break;
                                            case 0xAD00: // kShapeGeometrySegmentItemWWCurve, cShadowPath_CurveTo
                                                segmentInfo.Add(8193);
                                                points.AddRange(item.Pts);
                                                break;
                                        }
                                    }
                                    if (item.Cmd == 0x6001)
                                    {
                                        segmentInfo.Add(item.Cmd);
                                    }
                                    cmd = item.Cmd;
                                }
                                segmentInfo.Add(0x8000); // cPT_End
                                int count = points.Count;
                                result.SegmentInfo = segmentInfo.ToArray();
                                result.Verticies = new int[count, 2];
                                for (int i = 0; i < count; i++)
                                {
                                    result.Verticies[i, 0] = points[i].X;
                                    result.Verticies[i, 1] = points[i].Y;
                                }
                            }
                            return result;
                        }
                        break;
                }
            }
            DocxTest(false);
            return null;
        }

        /// <summary>
        /// Reads picture defined in shape main.
        /// </summary>
        /// <param name="reader">Picture properties reader.</param>
        /// <param name="shape">Shape defines picture.</param>
        /// <returns>The RtfPicture object owned by shape</returns>
        private RtfPicture ReadShapePicture(XmlReader reader, RtfShape shape)
        {
            // Reads a pic element up to its end tag: the non-visual name as title, the embedded
            // image id from blip, and size and offset from the transform; the picture is built at
            // the end tag.
            int depth = reader.Depth;
            bool isBlipFill = false;
            bool isStretch = false;
            bool isExtLst = false;

            string title = string.Empty;
            Guid id = Guid.Empty;
            string embedId = string.Empty;

            double cx = 0;
            double cy = 0;
            while (reader.Read())
            {
                string xmlName = GetName(reader, "a", "pic");
                switch (xmlName)
                {
                    case "nvPicPr":
                        XmlNodeType n = reader.NodeType;
                        break;
                    case "blipFill":
                        isBlipFill = (reader.NodeType == XmlNodeType.Element);
                        break;
                    case "extLst":
                        bool isUri = false;
                        if (isExtLst)
                            isUri = reader.NodeType == XmlNodeType.Element;
                        break;
                    case "avLst":
                        XmlNodeType t = reader.NodeType;
                        break;
                    case "stretch":
                        isStretch = isBlipFill && reader.NodeType == XmlNodeType.Element;
                        break;
                    case "spPr":
                        XmlNodeType n1 = reader.NodeType;
                        break;
                }
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (GetName(reader, "w", "a", "a14", "pic"))
                        {
                            case "cNvPr":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (reader.Name)
                                    {
                                        case "id":
                                            int fileId = ToInteger(reader.Value);
                                            break;
                                        case "name":
                                            title = reader.Value;
                                            break;
                                    }
                                }
                                break;
                            case "picLocks":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (reader.Name)
                                    {
                                        case "noChangeAspect":
                                            break;
                                        case "noChangeArrowheads":
                                            break;
                                    }
                                }
                                break;
                            case "blip":
                                isExtLst = true;
                                while (reader.MoveToNextAttribute())
                                {
                                    // r:embed is the relationship id of the image part, resolved
                                    // later by LoadImage.
                                    if (GetName(reader, "r") == "embed")
                                        embedId = reader.Value;
                                }
                                break;
                            case "ext":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader, "a"))
                                    {
                                        case "uri":
                                            // An ext carrying a uri parses it as a Guid, so the
                                            // Guid constructor throws FormatException for a uri
                                            // not in a Guid format.
                                            id = new Guid(reader.Value);
                                            break;
                                        case "cx":
                                            // Extents are divided by 12600, 1260000 giving 100,
                                            // and fill the shape size only where it is not yet
                                            // positive.
                                            cx = ToDouble(reader.Value) / 12600.0;
                                            if (shape.Width <= 0)
                                                shape.Width = (float)cx;
                                            break;
                                        case "cy":
                                            cy = ToDouble(reader.Value) / 12600.0;
                                            if (shape.Height <= 0)
                                                shape.Height = (float)cy;
                                            break;
                                    }
                                }
                                break;
                            case "useLocalDpi":
                                while (reader.MoveToNextAttribute())
                                {
                                    if (reader.Name == "val")
                                        ToInteger(reader.Value);
                                }
                                break;
                            case "off":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (reader.Name)
                                    {
                                        case "x":
                                            // Offsets are divided by 12700 and set the shape
                                            // position directly.
                                            shape.Left = ToInteger(reader.Value) / 12700f;
                                            break;
                                        case "y":
                                            shape.Top = ToInteger(reader.Value) / 12700f;
                                            break;
                                    }
                                }
                                break;
                            case "noFill":
                                break;
                            case "ln":
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (reader.Depth <= depth)
                        {
                            if (!string.IsNullOrEmpty(embedId))
                            {
                                // The image is resolved with LoadImage against the current domain;
                                // the picture takes the extent size and the shape becomes a
                                // picture frame. Without an embed id no picture is returned.
                                Image image = LoadImage(embedId);
                                RtfPicture pict = new RtfPicture(shape, image);
                                pict.Width = (float)cx;
                                pict.Height = (float)cy;
                                pict.Title = title;
                                shape.ShapeType = ShapeType.PictureFrame;
                                return pict;
                            }
                            return null;
                        }
                        break;
                }
            }
            DocxTest(false);
            return null;
        }


        /// <summary>
        /// Read borders of object.
        /// </summary>
        /// <param name="reader">Border properties reader.</param>
        /// <param name="bo">The object containing properties.</param>
        /// <returns>Returns true if successful.</returns>
        private bool ReadBorder(XmlReader reader, RtfBorderObject bo)
        {
            // Reads border children until the end tag whose full name equals the start element's;
            // it returns false only if input ends first.
            string xmlName = reader.Name;
            string colorVal;
            while (reader.Read())
            {
                XmlNodeType type = reader.NodeType;
                switch (type)
                {

                    case XmlNodeType.Element:
                        string borderName = GetName(reader);
                        switch (borderName)
                        {

                            case "top":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "val":
                                            // none maps to Undefined and sets the width to -1, but
                                            // an sz attribute that follows still overwrites that
                                            // width.
                                            bo.TopBorderStyle = GetBorderStyle(reader.Value);
                                            if (bo.TopBorderStyle == RtfBorderStyle.Undefined)
                                                bo.TopBorderWidth = -1;
                                            break;
                                        case "sz":
                                            // Both sz and space are divided by 8: sz 4 gives 0.5
                                            // and sz 12 gives 1.5.
                                            bo.TopBorderWidth = (float)ToDouble(reader.Value) / 8f;
                                            break;
                                        case "space":
                                            bo.TopSpace = (float)ToDouble(reader.Value) / 8f;
                                            break;
                                        case "color":
                                            // auto means opaque black; anything else is read as a
                                            // six-digit hex color made opaque.
                                            bo.TopBorderColor = (reader.Value.Equals("auto")) ? Color.FromArgb(0xFF, 0, 0, 0) : ToRgbColor(reader.Value, 0xff);
                                            break;
                                    }
                                }
                                break;
                            case "bottom":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "val":
                                            bo.BottomBorderStyle = GetBorderStyle(reader.Value);
                                            if (bo.BottomBorderStyle == RtfBorderStyle.Undefined)
                                                bo.BottomBorderWidth = -1;
                                            break;
                                        case "sz":
                                            bo.BottomBorderWidth = (float)ToDouble(reader.Value) / 8f;
                                            break;
                                        case "space":
                                            bo.BottomSpace = (float)ToDouble(reader.Value) / 8f;
                                            break;
                                        case "color":
                                            bo.BottomBorderColor = (reader.Value.Equals("auto")) ? Color.FromArgb(0xFF, 0, 0, 0) : ToRgbColor(reader.Value, 0xff);
                                            break;
                                    }
                                }
                                break;
                            case "left":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "val":
                                            bo.LeftBorderStyle = GetBorderStyle(reader.Value);
                                            if (bo.LeftBorderStyle == RtfBorderStyle.Undefined)
                                                bo.LeftBorderWidth = -1;
                                            break;
                                        case "sz":
                                            bo.LeftBorderWidth = (float)ToDouble(reader.Value) / 8f;
                                            break;
                                        case "space":
                                            bo.LeftSpace = (float)ToDouble(reader.Value) / 8f;
                                            break;
                                        case "color":
                                            bo.LeftBorderColor = (reader.Value.Equals("auto")) ? Color.FromArgb(0xFF, 0, 0, 0) : ToRgbColor(reader.Value, 0xff);
                                            break;
                                    }
                                }
                                break;
                            case "right":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "val":
                                            bo.RightBorderStyle = GetBorderStyle(reader.Value);
                                            if (bo.RightBorderStyle == RtfBorderStyle.Undefined)
                                                bo.RightBorderWidth = -1;
                                            break;
                                        case "sz":
                                            bo.RightBorderWidth = (float)ToDouble(reader.Value) / 8f;
                                            break;
                                        case "space":
                                            bo.RightSpace = (float)ToDouble(reader.Value) / 8f;
                                            break;
                                        case "color":
                                            bo.RightBorderColor = (reader.Value.Equals("auto")) ? Color.FromArgb(0xFF, 0, 0, 0) : ToRgbColor(reader.Value, 0xff);
                                            break;
                                    }
                                }
                                break;
                            case "insideH":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "val":
                                            // insideH sets the horizontal grid and insideV the
                                            // vertical grid; they carry no spacing.
                                            bo.HorizontalGridStyle = GetBorderStyle(reader.Value);
                                            break;
                                        case "sz":
                                            bo.HorizontalGridWidth = (float)ToDouble(reader.Value) / 8f;
                                            break;
                                        case "color":
                                            bo.HorizontalGridColor = (reader.Value.Equals("auto")) ? Color.FromArgb(0xFF, 0, 0, 0) : ToRgbColor(reader.Value, 0xff);
                                            break;
                                    }
                                }
                                break;
                            case "insideV":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "val":
                                            bo.VerticalGridStyle = GetBorderStyle(reader.Value);
                                            break;
                                        case "sz":
                                            bo.VerticalGridWidth = (float)ToDouble(reader.Value) / 8f;
                                            break;
                                        case "color":
                                            bo.VerticalGridColor = (reader.Value.Equals("auto")) ? Color.FromArgb(0xFF, 0, 0, 0) : ToRgbColor(reader.Value, 0xff);
                                            break;
                                    }
                                }
                                break;
                            case "tr2bl":
                                // Diagonal borders cast the target to RtfDiagonalObject, so they
                                // are only valid on objects of that type; tr2bl sets the forward
                                // diagonal, tl2br the backward one.
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "val":
                                            ((RtfDiagonalObject)bo).ForwardDiagonalStyle = GetBorderStyle(reader.Value);
                                            break;
                                        case "sz":
                                            ((RtfDiagonalObject)bo).ForwardDiagonalWidth = (float)ToDouble(reader.Value) / 8f;
                                            break;
                                        case "color":
                                            ((RtfDiagonalObject)bo).ForwardDiagonalColor = (reader.Value.Equals("auto")) ? Color.FromArgb(0xFF, 0, 0, 0) : ToRgbColor(reader.Value, 0xff);
                                            break;
                                    }
                                }
                                break;
                            case "tl2br":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "val":
                                            ((RtfDiagonalObject)bo).BackwardDiagonalStyle = GetBorderStyle(reader.Value);
                                            break;
                                        case "sz":
                                            ((RtfDiagonalObject)bo).BackwardDiagonalWidth = (float)ToDouble(reader.Value) / 8f;
                                            break;
                                        case "color":
                                            ((RtfDiagonalObject)bo).BackwardDiagonalColor = (reader.Value.Equals("auto")) ? Color.FromArgb(0xFF, 0, 0, 0) : ToRgbColor(reader.Value, 0xff);
                                            break;
                                    }
                                }
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (reader.Name.Equals(xmlName))
                            return true;
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads margin defined in cell.
        /// </summary>
        /// <param name="reader">Margin reader.</param>
        /// <param name="cell">The object defines cell margin settings.</param>
        /// <returns>Return true if successful.</returns>
        private bool ReadCellMargins(XmlReader reader, RtfCell cell)
        {
            // Reads top, bottom, left and right margins until the end tag named like the start
            // element.
            string rootXmlName = reader.Name;
            while (reader.Read())
            {
                XmlNodeType type = reader.NodeType;
                switch (type)
                {
                    case XmlNodeType.Element:
                        switch (GetName(reader))
                        {
                            case "top":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "w":
                                            // w is in twentieths of a point: 108 gives 5.4. type
                                            // auto sets 0 when it follows w.
                                            cell.TopPadding = ToCoordinate(reader.Value);
                                            break;
                                        case "type":
                                            if (reader.Value.Equals("auto"))
                                                cell.TopPadding = 0;
                                            break;
                                    }
                                }
                                break;
                            case "bottom":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "w":
                                            cell.BottomPadding = ToCoordinate(reader.Value);
                                            break;
                                        case "type":
                                            if (reader.Value.Equals("auto"))
                                                cell.BottomPadding = 0;
                                            break;
                                    }
                                }
                                break;
                            case "left":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "w":
                                            cell.LeftPadding = ToCoordinate(reader.Value);
                                            break;
                                        case "type":
                                            if (reader.Value.Equals("auto"))
                                                cell.LeftPadding = 0;
                                            break;
                                    }
                                }
                                break;
                            case "right":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (GetName(reader))
                                    {
                                        case "w":
                                            cell.RightPadding = ToCoordinate(reader.Value);
                                            break;
                                        case "type":
                                            if (reader.Value.Equals("auto"))
                                                cell.RightPadding = 0;
                                            break;
                                    }
                                }
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (reader.Name.Equals(rootXmlName))
                            return true;
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the default theme color.
        /// </summary>
        /// <param name="reader">Object reader.</param>
        /// <returns>The Color object for default theme.</returns>
        /// <remarks>
        /// The Color schema like this ... &lt;a:schemeClr val=\"tx1\"&gt; ...
        /// </remarks>
        private Color ReadSchemaColor(XmlReader reader)
        {
            // Resolves a schemeClr against the document's default color scheme, not the theme
            // colors in _clrSchema, then applies lumMod and shade.
            int depth = reader.Depth;
            Color result = Color.FromArgb(0, 0, 0, 0);
            string schemeStr = string.Empty;
            int lum = 0;
            int shade = 0;
            double tint = 0;

            while (reader.MoveToNextAttribute())
            {
                if (reader.Name == "val")
                    schemeStr = reader.Value.Trim();
            }
            // The scheme name is mapped to an index into DefaultColorSchema by
            // ElbeLioDocument.GetColorIndex.
            int index = ElbeLioDocument.GetColorIndex(schemeStr);
            // The reader moves back from the attributes to the element so IsEmptyElement refers to
            // the element; an empty element has no modifiers.
            reader.MoveToElement();
            if (reader.IsEmptyElement)
                return ElbeLioDocument.DefaultColorSchema[index];
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (GetName(reader, "a"))
                        {
                            case "shade":
                                while (reader.MoveToNextAttribute())
                                {
                                    if (reader.Name == "val")
                                        shade = ToInteger(reader.Value);
                                }
                                break;
                            case "lumMod":
                                while (reader.MoveToNextAttribute())
                                {
                                    if (reader.Name == "val")
                                        lum = ToInteger(reader.Value);
                                }
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (reader.Depth <= depth)
                        {
                            Color themeColor = ElbeLioDocument.DefaultColorSchema[index];
                            // lumMod and shade are in thousandths of a percent and combined into
                            // one tint: lumMod 75000 alone gives 0.75, shade 20000 alone gives
                            // -0.2, and both give 0.55. A tint of 0 returns the scheme color
                            // unchanged.
                            tint = lum / 100000.0;
                            tint = tint + (-shade) / 100000.0;
                            if (tint != 0)
                                themeColor = ElbeLioDocument.GetTintColor(themeColor, tint);
                            return themeColor;
                        }
                        break;
                }
            }
            // Reached only if input ends inside the element; the result is transparent white.
            return Color.FromArgb(0, 255, 255, 255);
        }

        /// <summary>
        /// Reads color defined in object.
        /// </summary>
        /// <param name="reader">Color reader.</param>
        /// <returns>The Color object represented color element properties.</returns>
        private Color ReadDrawingColor(XmlReader reader)
        {
            // Reads the color inside a theme slot up to the end tag named like it. A scheme
            // reference found in _clrSchema wins, with any tint applied; else six hex digits from
            // srgbClr val or sysClr lastClr give a color with the read alpha; else the result is
            // transparent.
            int alpha = 0xFF;
            string rootXmlName = reader.Name;
            Color result = Color.Empty;
            string rgb = string.Empty;
            double tint = 0;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (GetName(reader, "a"))
                        {
                            case "sysClr":
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (reader.Name)
                                    {
                                        case "val":
                                            break;
                                        case "lastClr":
                                            rgb = reader.Value;
                                            break;
                                    }
                                }
                                break;
                            case "srgbClr":
                                while (reader.MoveToNextAttribute())
                                {
                                    if (reader.Name == "val")
                                        rgb = reader.Value;
                                }
                                break;
                            case "alpha":
                                while (reader.MoveToNextAttribute())
                                {
                                    if (reader.Name == "val")
                                        alpha = ToInteger(reader.Value);
                                }
                                break;
                            case "tint":
                                while (reader.MoveToNextAttribute())
                                {
                                    // tint is in thousandths of a percent: 40000 gives 0.4.
                                    if (reader.Name == "val")
                                        tint = ToDouble(reader.Value) / 100000.0;
                                }
                                break;
                            case "schemeClr":
                                while (reader.MoveToNextAttribute())
                                {
                                    // Only names already in _clrSchema resolve, so a slot can
                                    // refer only to slots stored before it.
                                    if (reader.Name == "val" && _clrSchema.ContainsKey(reader.Value))
                                        result = _clrSchema[reader.Value];
                                }
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (reader.Name.Equals(rootXmlName))
                        {
                            // check alpha
                            if (!RtfColor.IsEmpty(result))
                            {
                                // ToTintColor with 0.4 lightens each channel toward 255: 100
                                // becomes 162.
                                if (tint != 0)
                                    return ToTintColor(result, tint);
                                return result;
                            }
                            else if (rgb != string.Empty && rgb.Length == 6)
                            {
                                return ToRgbColor(rgb, alpha);
                            }
                            return Color.Transparent;
                        }
                        break;
                }
            }

            return Color.Transparent;
        }

        /// <summary>
        /// Tests if the specified condition is satisfied.
        /// </summary>
        /// <param name="condition">A condition to be satisfied.</param>
        /// <exception cref="FormatException">
        /// The condition isn't satisfied.
        /// </exception>
        private static void DocxTest(bool condition)
        {
            // Single failure path for malformed input: every format check and parse failure in
            // this reader ends the load with this FormatException.
            if (!condition)
                throw new FormatException("Incorrect format of Word Open XML file (*.docx).");
        }

        /// <summary>
        /// Gets the real name of specified reader.
        /// </summary>
        /// <param name="reader">An XML reader.</param>
        /// <returns>A real name or empty string.</returns>
        internal static string GetName(XmlReader reader)
        {
            // Body elements use the w prefix, so this form strips only that one.
            return GetName(reader, "w");
        }

        /// <summary>
        /// Gets the real name of specified reader.
        /// </summary>
        /// <param name="reader">An XML reader.</param>
        /// <param name="prefixs">A collection of constant outer prefix.</param>
        /// <returns>A real name or empty string.</returns>
        internal static string GetName(XmlReader reader, params string[] prefixs)
        {
            // Compares the current node's prefix with each candidate and drops the prefix and
            // colon when one matches: w:p with prefixes v and w gives p, while a:blip with only w
            // stays a:blip. It works on attributes too, since it reads the current node.
            string name = reader.Name;
            for (int i = 0; i < prefixs.Length; i++)
            {
                if (reader.Prefix == prefixs[i])
                    name = name.Substring(prefixs[i].Length + 1);
            }
            return name;
        }

        /// <summary>
        /// Gets a type of list.
        /// </summary>
        /// <param name="format">Type of list.</param>
        /// <returns>The RtfListType object.</returns>
        private static RtfListType GetListType(string format)
        {
            // Formats are matched after trimming and lower-casing; unknown formats map to None.
            switch (format.Trim().ToLower())
            {
                case "decimal":
                    return RtfListType.ArabicNumeral;
                case "bullet":
                    return RtfListType.Bullet;
                case "lowerroman":
                    return RtfListType.LowerRomanNumeral;
                case "lowerletter":
                    return RtfListType.LowerLetter;
                case "upperroman":
                    return RtfListType.UpperRomanNumeral;
                case "upperletter":
                    return RtfListType.UpperLetter;
                case "none":
                    return RtfListType.None;
                case "aiueofullwidth":
                    return RtfListType.FullWidthBullet;
                case "decimalenclosedcircle":
                    return RtfListType.EnclosedCircle;
                case "ordinal":
                    return RtfListType.OrdinalNumber;
                case "ordinaltext":
                    return RtfListType.OrdinalTextNumber;
                case "cardinaltext":
                    return RtfListType.CardinalTextNumber;
                case "decimalzero":
                    return RtfListType.ZeroArabicNumeral;
                default:
                    return RtfListType.None;
            }
        }

        /// <summary>
        /// Get the dashed line style of line element.
        /// </summary>
        /// <param name="textLineStyle">Text string of line style.</param>
        /// <returns>A ShapeDashedLineStyle value of specified lines style.</returns>
        private static ShapeLineStyle GetShapeLineStyle(string textLineStyle)
        {
            // Compound line names are matched exactly; unknown values give Simple.
            switch (textLineStyle)
            {
                case "sng":
                    return ShapeLineStyle.Simple;
                case "dbl":
                    return ShapeLineStyle.Double;
                case "thickThin":
                    return ShapeLineStyle.ThickThin;
                case "thinThick":
                    return ShapeLineStyle.ThinThick;
                case "tri":
                    return ShapeLineStyle.Triple;
                default:
                    return ShapeLineStyle.Simple;
            }
        }

        /// <summary>
        /// Gets the dashed line style of line element.
        /// </summary>
        /// <param name="textLineStyle">Text string of line style.</param>
        /// <returns>A ShapeDashedLineStyle value of specified lines style.</returns>
        private static ShapeDashedLineStyle GetShapeDashedLineStyle(string textLineStyle)
        {
            // Dash names are case-sensitive; unknown names give Solid.
            switch (textLineStyle)
            {
                case "solid":
                    return ShapeDashedLineStyle.Solid;
                case "sysDash":
                    return ShapeDashedLineStyle.Dash;
                case "sysDot":
                    return ShapeDashedLineStyle.Dot;
                case "sysDashDot":
                    return ShapeDashedLineStyle.DashDot;
                case "sysDashDotDot":
                    return ShapeDashedLineStyle.DashDotDot;
                case "dot":
                    return ShapeDashedLineStyle.SquareDot;
                case "dash":
                    return ShapeDashedLineStyle.ShortDash;
                case "lgDash":
                    return ShapeDashedLineStyle.LongDash;
                case "dashDot":
                    return ShapeDashedLineStyle.ShortDashDot;
                case "lgDashDot":
                    return ShapeDashedLineStyle.LongDashDot;
                case "lgDashDotDot":
                    return ShapeDashedLineStyle.LongDashDotDot;
                default:
                    return ShapeDashedLineStyle.Solid;
            }
        }

        /// <summary>
        /// Gets a wrap style of shape.
        /// </summary>
        /// <param name="wrapType">Text string of wrap type.</param>
        /// <returns>A ShapeWrapType object.</returns>
        private static ShapeWrapType GetWrapType(string wrapType)
        {
            // Three wrap names are recognised, case-sensitively; anything else gives the default
            // wrap.
            switch (wrapType) //round keepLines keepFirst
            {
                case "around":
                    return ShapeWrapType.Around;
                case "through":
                    return ShapeWrapType.Through;
                case "tight":
                    return ShapeWrapType.Tight;
                default:
                    return ShapeWrapType.Default;
            }
        }

        /// <summary>
        /// Gets the align style definded in text string.
        /// </summary>
        /// <param name="alignment">The align string.</param>
        /// <returns>The RtfAlignment object.</returns>
        private static RtfHorizontalAlignment GetAlignment(string alignment)
        {
            // Case-insensitive. both and justify map to Justify, while auto, none and unknown
            // values map to Undefined, which ReadParagraph treats as no alignment.
            switch (alignment.ToLower())
            {
                case "auto":
                case "none":
                    return RtfHorizontalAlignment.Undefined;
                case "left":
                    return RtfHorizontalAlignment.Left;
                case "right":
                    return RtfHorizontalAlignment.Right;
                case "center":
                    return RtfHorizontalAlignment.Center;
                case "justify":
                case "both":
                    return RtfHorizontalAlignment.Justify;
                default:
                    return RtfHorizontalAlignment.Undefined;
            }
        }

        /// <summary>
        /// Sets the text align whether change.
        /// </summary>
        /// <param name="exist">Exist ContentAlignment value.</param>
        /// <param name="align">New HorizontalAlignment value.</param>
        /// <returns>New ContentAlignment value.</returns>
        private static ContentAlignment SetAlingment(ContentAlignment exist, RtfHorizontalAlignment align)
        {
            // Keeps the vertical row of the existing alignment and replaces its horizontal part:
            // BottomRight with Center gives BottomCenter. Any other alignment, such as Justify or
            // Undefined, resets to TopLeft.
            switch (align)
            {
                case RtfHorizontalAlignment.Left:
                    switch (exist)
                    {
                        case ContentAlignment.TopCenter:
                        case ContentAlignment.TopRight:
                            return ContentAlignment.TopLeft;
                        case ContentAlignment.MiddleLeft:
                        case ContentAlignment.MiddleCenter:
                        case ContentAlignment.MiddleRight:
                            return ContentAlignment.MiddleLeft;
                        case ContentAlignment.BottomLeft:
                        case ContentAlignment.BottomCenter:
                        case ContentAlignment.BottomRight:
                            return ContentAlignment.BottomLeft;
                        default:
                            return ContentAlignment.TopLeft;
                    }
                case RtfHorizontalAlignment.Center:
                    switch (exist)
                    {
                        case ContentAlignment.TopLeft:
                        case ContentAlignment.TopRight:
                            return ContentAlignment.TopCenter;
                        case ContentAlignment.MiddleLeft:
                        case ContentAlignment.MiddleCenter:
                        case ContentAlignment.MiddleRight:
                            return ContentAlignment.MiddleCenter;
                        case ContentAlignment.BottomLeft:
                        case ContentAlignment.BottomCenter:
                        case ContentAlignment.BottomRight:
                            return ContentAlignment.BottomCenter;
                        default:
                            return ContentAlignment.TopCenter;
                    }
                case RtfHorizontalAlignment.Right:
                    switch (exist)
                    {
                        case ContentAlignment.TopLeft:
                        case ContentAlignment.TopCenter:
                            return ContentAlignment.TopRight;
                        case ContentAlignment.MiddleLeft:
                        case ContentAlignment.MiddleCenter:
                        case ContentAlignment.MiddleRight:
                            return ContentAlignment.MiddleRight;
                        case ContentAlignment.BottomLeft:
                        case ContentAlignment.BottomCenter:
                        case ContentAlignment.BottomRight:
                            return ContentAlignment.BottomRight;
                        default:
                            return ContentAlignment.TopRight;
                    }
                default:
                    return ContentAlignment.TopLeft;
            }
        }

        /// <summary>
        /// Gets a underline style defined in string value.
        /// </summary>
        /// <param name="underline">Underline string value.</param>
        /// <returns>The RtfUnderlineStyle object.</returns>
        private static RtfUnderlineStyle GetUnderline(string underline)
        {
            // Case-insensitive; dot and dotted both give Dotted, and unknown names give None.
            switch (underline.ToLower())
            {
                case "none":
                    return RtfUnderlineStyle.None;
                case "single":
                    return RtfUnderlineStyle.Single;
                case "words":
                    return RtfUnderlineStyle.ByWord;
                case "double":
                    return RtfUnderlineStyle.Double;
                case "dotted":
                    return RtfUnderlineStyle.Dotted;
                case "hidden":
                    return RtfUnderlineStyle.Hidden;
                case "thick":
                    return RtfUnderlineStyle.Thick;
                case "dash":
                    return RtfUnderlineStyle.Dash;
                case "dashedheavy":
                    return RtfUnderlineStyle.DashedHeavy;
                case "dashlong":
                    return RtfUnderlineStyle.DashLong;
                case "dashlongheavy":
                    return RtfUnderlineStyle.DashLongHeavy;
                case "dot":
                    return RtfUnderlineStyle.Dotted;
                case "dotdash":
                    return RtfUnderlineStyle.DotDash;
                case "dashdotheavy":
                    return RtfUnderlineStyle.DotDashHeavy;
                case "dotdotdash":
                    return RtfUnderlineStyle.DotDotDash;
                case "dashdotdotheavy":
                    return RtfUnderlineStyle.DotDotDashHeavy;
                case "wave":
                    return RtfUnderlineStyle.Wave;
                case "wavydouble":
                    return RtfUnderlineStyle.WavyDouble;
                case "wavyheavy":
                    return RtfUnderlineStyle.WavyHeavy;
                default:
                    return RtfUnderlineStyle.None;
            }
        }

        /// <summary>
        /// Gets a border style defined in string value.
        /// </summary>
        /// <param name="borderStyle">Border style string value.</param>
        /// <returns>The RtfBorderStyle object.</returns>
        private static RtfBorderStyle GetBorderStyle(string borderStyle)
        {
            // Case-sensitive; none and unknown names both give Undefined, which ReadBorder pairs
            // with a width of -1 on outer edges.
            switch (borderStyle)
            {
                case "none":
                    return RtfBorderStyle.Undefined;
                case "single":
                    return RtfBorderStyle.Single;
                case "doubleThick":
                    return RtfBorderStyle.DoubleThick;
                case "shadowed":
                    return RtfBorderStyle.Shadowed;
                case "dotted":
                    return RtfBorderStyle.Dotted;
                case "dashed":
                    return RtfBorderStyle.Dashed;
                case "dashSmallGap":
                    return RtfBorderStyle.DashSmall;
                case "hairline":
                    return RtfBorderStyle.Hairline;
                case "triple":
                    return RtfBorderStyle.Triple;
                case "double":
                    return RtfBorderStyle.Double;
                case "dotDash":
                    return RtfBorderStyle.DotDash;
                case "dotDotDash":
                    return RtfBorderStyle.DotDotDash;
                case "thickThinSmallGap":
                    return RtfBorderStyle.ThickThin;
                case "thinThickSmallGap":
                    return RtfBorderStyle.ThinThick;
                case "thinThickThinSmallGap":
                    return RtfBorderStyle.ThinThickThin;
                case "thickThinMediumGap":
                    return RtfBorderStyle.ThickThinMedium;
                case "thinThickMediumGap":
                    return RtfBorderStyle.ThinThickMedium;
                case "thinThickThinMediumGap":
                    return RtfBorderStyle.ThinThickThinMedium;
                case "thickThinLargeGap":
                    return RtfBorderStyle.ThickThinLarge;
                case "thinThickLargeGap":
                    return RtfBorderStyle.ThinThickLarge;
                case "thinThickThinLargeGap":
                    return RtfBorderStyle.ThinThickThinLarge;
                case "wavy":
                    return RtfBorderStyle.Wavy;
                case "doubleWave":
                    return RtfBorderStyle.DoubleWavy;
                case "dashDotStroked":
                    return RtfBorderStyle.DashDotStroked;
                case "threeDEmboss":
                    return RtfBorderStyle.Emboss;
                case "threeDEngrave":
                    return RtfBorderStyle.Engrave;
                default:
                    return RtfBorderStyle.Undefined;
            }
        }

        /// <summary>
        /// Gets a pattern style defined in string value.
        /// </summary>
        /// <param name="pattern">Pattern style string value.</param>
        /// <returns>The RtfPatternType object.</returns>
        private static RtfPatternType GetPattern(string pattern)
        {
            // Case-sensitive. The two-digit names stand for half-step percentages, so pct12 gives
            // Percent12_5 and pct2 gives Percent2_5; unknown names give Automatic.
            switch (pattern)
            {
                case "solid":
                    return RtfPatternType.Solid;
                case "horzStripe":
                    return RtfPatternType.DarkHorizontal;
                case "vertStripe":
                    return RtfPatternType.DarkVertical;
                case "reverseDiagStripe":
                    return RtfPatternType.DarkForwardDiagonal;
                case "diagStripe":
                    return RtfPatternType.DarkBackwardDiagonal;
                case "horzCross":
                    return RtfPatternType.DarkCross;
                case "diagCross":
                    return RtfPatternType.DarkDiagonalCross;
                case "thinHorzStripe":
                    return RtfPatternType.Horizontal;
                case "thinVertStripe":
                    return RtfPatternType.Vertical;
                case "thinReverseDiagStripe":
                    return RtfPatternType.ForwardDiagonal;
                case "thinDiagStripe":
                    return RtfPatternType.BackwardDiagonal;
                case "thinHorzCross":
                    return RtfPatternType.Cross;
                case "thinDiagCross":
                    return RtfPatternType.DiagonalCross;
                case "pct10":
                    return RtfPatternType.Percent10;
                case "pct12":
                    return RtfPatternType.Percent12_5;
                case "pct15":
                    return RtfPatternType.Percent15;
                case "pct17":
                    return RtfPatternType.Percent17_5;
                case "pct2":
                    return RtfPatternType.Percent2_5;
                case "pct20":
                    return RtfPatternType.Percent20;
                case "pct22":
                    return RtfPatternType.Percent22_5;
                case "pct25":
                    return RtfPatternType.Percent25;
                case "pct27":
                    return RtfPatternType.Percent27_5;
                case "pct30":
                    return RtfPatternType.Percent30;
                case "pct32":
                    return RtfPatternType.Percent32_5;
                case "pct35":
                    return RtfPatternType.Percent35;
                case "pct37":
                    return RtfPatternType.Percent37_5;
                case "pct40":
                    return RtfPatternType.Percent40;
                case "pct42":
                    return RtfPatternType.Percent42_5;
                case "pct45":
                    return RtfPatternType.Percent45;
                case "pct47":
                    return RtfPatternType.Percent47_5;
                case "pct5":
                    return RtfPatternType.Percent5;
                case "pct50":
                    return RtfPatternType.Percent50;
                case "pct52":
                    return RtfPatternType.Percent52_5;
                case "pct55":
                    return RtfPatternType.Percent55;
                case "pct57":
                    return RtfPatternType.Percent57_5;
                case "pct60":
                    return RtfPatternType.Percent60;
                case "pct62":
                    return RtfPatternType.Percent62_5;
                case "pct65":
                    return RtfPatternType.Percent65;
                case "pct67":
                    return RtfPatternType.Percent67_5;
                case "pct7":
                    return RtfPatternType.Percent7_5;
                case "pct70":
                    return RtfPatternType.Percent70;
                case "pct72":
                    return RtfPatternType.Percent72_5;
                case "pct75":
                    return RtfPatternType.Percent75;
                case "pct77":
                    return RtfPatternType.Percent77_5;
                case "pct80":
                    return RtfPatternType.Percent80;
                case "pct82":
                    return RtfPatternType.Percent82_5;
                case "pct85":
                    return RtfPatternType.Percent85;
                case "pct87":
                    return RtfPatternType.Percent87_5;
                case "pct90":
                    return RtfPatternType.Percent90;
                case "pct92":
                    return RtfPatternType.Percent92_5;
                case "pct95":
                    return RtfPatternType.Percent95;
                case "pct97":
                    return RtfPatternType.Percent97_5;
                default:
                    return RtfPatternType.Automatic;
            }
        }

        /// <summary>
        /// Transforms a date and time string value to a DateTime object.
        /// </summary>
        /// <param name="value">Date and time string value.</param>
        /// <returns>The DateTime object.</returns>
        private static DateTime ToDateTimeFromUniversal(string value)
        {
            // Every T is replaced by a space so the value matches the invariant universal sortable
            // pattern "u", which also requires a trailing Z. Values with fractional seconds or an
            // offset do not match; the parse failure becomes FormatException, so the initial
            // DateTime.Now is never returned.
            DateTime dateTime = DateTime.Now;
            try
            {
                dateTime = DateTime.ParseExact(value.Replace('T', ' ').Trim(), "u", CultureInfo.InvariantCulture);
            }
            catch
            {
                DocxTest(false);
            }
            return dateTime;
        }

        /// <summary>
        /// Transforms a string to a coordinate.
        /// </summary>
        /// <param name="value">A string value of numeric with units.</param>
        /// <returns>The Single object.</returns>
        /// <remarks>
        /// If value doesn't contain any units, twips (1/20 th point) is used.
        /// </remarks>
        private static float ToCoordinate(string value)
        {
            // Converts a length to points: pt as is, in times 72, pc times 12, mm times 72/25.4,
            // cm times 72/2.54, and tw or no unit divided by 20. So 1in, 25.4mm and 1440 all give
            // 72. Unitless and tw values must be whole numbers, 1.5 failing with FormatException;
            // null or empty gives 0.
            if (string.IsNullOrEmpty(value))
                return 0;
            else if (value.EndsWith("pt"))
                return (float)ToDouble(value.Substring(0, value.Length - 2).Trim());
            else if (value.EndsWith("in"))
                return (float)(72 * ToDouble(value.Substring(0, value.Length - 2).Trim()));
            else if (value.EndsWith("pc"))
                return (float)(12 * ToDouble(value.Substring(0, value.Length - 2).Trim()));
            else if (value.EndsWith("mm"))
                return (float)(72 * ToDouble(value.Substring(0, value.Length - 2).Trim()) / 25.4);
            else if (value.EndsWith("cm"))
                return (float)(72 * ToDouble(value.Substring(0, value.Length - 2).Trim()) / 2.54);
            else if (value.EndsWith("tw"))
                return (float)ToInteger(value.Substring(0, value.Length - 2).Trim()) / 20f;
            else
                return (float)ToInteger(value, 10) / 20f;
        }

        /// <summary>
        /// Transforms a string to a integer.
        /// </summary>
        /// <param name="value">A string value of number.</param>
        /// <returns>The Int32 object.</returns>
        private static int ToInteger(string value)
        {
            int result;
            // TryParse accepts ordinary decimal integers; anything else is retried with
            // Convert.ToInt32 in base 10, which fails and is reported as FormatException.
            if (int.TryParse(value, out result))
                return result;
            return ToInteger(value, 10);
        }

        /// <summary>
        /// Transforms a string to a integer.
        /// </summary>
        /// <param name="value">A string value to detect.</param>
        /// <returns>The Int32 object.</returns>
        private static int ToInteger(string value, bool auto)
        {
            // Picks the base from the characters: digits only, optionally after a leading minus,
            // is decimal, and any other character switches to hexadecimal. So "42" gives 42, "2A"
            // gives 42 and "-7" gives -7.
            int numBase = 10;
            for (int i = 0; i < value.Length; i++)
            {
                if (!char.IsDigit(value, i) && !(i == 0 && value[0] == '-'))
                {
                    numBase = 16;
                    break;
                }
            }
            return ToInteger(value, numBase);
        }

        /// <summary>
        /// Transforms a string to a integer.
        /// </summary>
        /// <param name="value">A string value of number.</param>
        /// <param name="fromBase">Binary base.</param>
        /// <returns>The Int32 object.</returns>
        private static int ToInteger(string value, int fromBase)
        {
            // Every conversion failure, including overflow and invalid digits, becomes a
            // FormatException through DocxTest, so the 0 result is never returned on failure.
            int result = 0;
            try
            {
                result = Convert.ToInt32(value, fromBase);
            }
            catch
            {
                DocxTest(false);
            }
            return result;
        }

        /// <summary>
        /// Transforms a string to a double.
        /// </summary>
        /// <param name="value">A string value of number.</param>
        /// <returns>The Double object.</returns>
        private static double ToDouble(string value)
        {
            double result = 0;
            try
            {
                result = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            catch
            {
                DocxTest(false);
            }
            return result;
        }

        /// <summary>
        /// Transforms a integer value to theme Color object
        /// </summary>
        /// <param name="theme">A string value to be transformed.</param>
        /// <returns>The Color object.</returns>
        private static Color ToThemeColor(int theme)
        {
            // Maps a theme index to a fixed opaque color; per the inline notes, 0 is the
            // background and 1 the text color. Indexes outside 0 to 9 give opaque white.
            switch (theme)
            {
                case 0:
                    return Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF);// bg1
                case 1:
                    return Color.FromArgb(0xFF, 0, 0, 0); // tx1
                case 2:
                    return Color.FromArgb(0xFF, 0xEE, 0xEC, 0xE1);
                case 3:
                    return Color.FromArgb(0xFF, 0x1F, 0x49, 0x7D);
                case 4:
                    return Color.FromArgb(0xFF, 0x4F, 0x81, 0xBD);
                case 5:
                    return Color.FromArgb(0xFF, 0xC0, 0x50, 0x4D);
                case 6:
                    return Color.FromArgb(0xFF, 0x9B, 0xBB, 0x59);
                case 7:
                    return Color.FromArgb(0xFF, 0x80, 0x64, 0xA2);
                case 8:
                    return Color.FromArgb(0xFF, 0x4B, 0xAC, 0xC6);
                case 9:
                    return Color.FromArgb(0xFF, 0xF7, 0X96, 0x46);
                default:
                    return Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF);
            }
        }

        /// <summary>
        /// Transforms a string to a named Color object
        /// </summary>
        /// <param name="colorName">A string value to be transformed.</param>
        /// <returns>The Color object.</returns>
        private static Color ToNamedColor(string colorName)
        {
            // The part before any [ is trimmed, lower-cased and compared with eight basic names,
            // so "Black [5]" gives opaque black. Otherwise a leading # is read as six hex digits
            // made opaque, and anything else gives transparent white.
            switch (colorName.Split('[')[0].Trim().ToLower())
            {
                case "red":
                    return Color.FromArgb(0xFF, 0xFF, 0, 0);
                case "green":
                    return Color.FromArgb(0xFF, 0, 0xFF, 0);
                case "blue":
                    return Color.FromArgb(0xFF, 0, 0, 0xFF);
                case "cian":
                    return Color.FromArgb(0xFF, 0, 0xFF, 0xFF);
                case "yellow":
                    return Color.FromArgb(0xFF, 0xFF, 0xFF, 0);
                case "magenta":
                    return Color.FromArgb(0xFF, 0xFF, 0, 0xFF);
                case "white":
                    return Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF);
                case "black":
                    return Color.FromArgb(0xFF, 0, 0, 0);
                default:
                    // http://schemas.microsoft.com/windows/2009/wordml/extensions/textshadow
                    if (colorName.StartsWith("#"))
                        return ToRgbColor(colorName.Substring(1), 0xFF);
                    return Color.FromArgb(0, 0xFF, 0xFF, 0xFF);
            }
        }

        /// <summary>
        /// Transforms a string to a Color object
        /// </summary>
        /// <param name="colorValue">A string value to be transformed.</param>
        /// <param name="alpha">Alpha value of color.</param>
        /// <returns>The Color object.</returns>
        private static Color ToRgbColor(string colorValue, int alpha)
        {
            // Exactly six hex digits are read as red, green and blue pairs with the given alpha:
            // "FF8000" with 255 gives alpha 255, red 255, green 128, blue 0. Anything else,
            // including auto, gives transparent white.
            if (!string.IsNullOrEmpty(colorValue) && colorValue.Length == 6)
            {
                int red = ToInteger(colorValue.Substring(0, 2), 16);
                int green = ToInteger(colorValue.Substring(2, 2), 16);
                int blue = ToInteger(colorValue.Substring(4, 2), 16);
                return Color.FromArgb((byte)alpha, (byte)red, (byte)green, (byte)blue);
            }
            return Color.FromArgb(0, 0x0FF, 0xFF, 0xFF);
        }

        /// <summary>
        /// Transforms a base color to a new Color object using a tint value.
        /// </summary>
        /// <param name="baseColor">The base color used to transform.</param>
        /// <param name="tint">The specified factor that can be from -1 (black) to 1 (white).</param>
        /// <returns>The new Color object.</returns>
        private static Color ToTintColor(Color baseColor, double tint)
        {
            // Positive tints move each channel toward 255 by the tint fraction; negative tints
            // scale every channel, alpha included, by 1 + tint. The factor is rounded to two
            // decimals: 0.4 on 100 gives 100 × 0.6 + 255 × 0.4 = 162, and -0.25 turns 200 into 150
            // and alpha 255 into 191.
            if (tint == 0 || Double.IsNaN(tint)) // No transformation necessary
                return baseColor;

            byte a = baseColor.A;
            byte r = baseColor.R;
            byte g = baseColor.G;
            byte b = baseColor.B;
            if (tint > 0)
            {
                // Lighter
                double c = Math.Round(1 - tint, 2);
                r = (byte)Math.Round(r * c + 255 * (1 - c));
                g = (byte)Math.Round(g * c + 255 * (1 - c));
                b = (byte)Math.Round(b * c + 255 * (1 - c));
            }
            else
            {
                // Darker
                double c = Math.Round(1 + tint, 2);
                a = (byte)(Math.Round(a * (c)));
                r = (byte)(Math.Round(r * (c)));
                g = (byte)(Math.Round(g * (c)));
                b = (byte)Math.Round(b * (c));
            }
            return Color.FromArgb(a, r, g, b);
        }

        /// <summary>
        /// One geometry path command collected by ReadDrawingShape: Cmd is the segment code written
        /// to SegmentInfo, and Pts holds a fixed number of point slots that pt elements fill in
        /// order.
        /// </summary>
        class PathItem
        {
            internal int Cmd;
            internal Point[] Pts;
        }
    }
}
