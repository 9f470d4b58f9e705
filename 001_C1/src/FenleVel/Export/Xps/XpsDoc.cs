using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Xps.Packaging;
using System.Xml;
using System.Windows;
using System.IO.Packaging;
using System.Net.Mime;
using System.Windows.Xps.Serialization;
using System.Windows.Markup;
using System.Windows.Xps;
using System.Security.Cryptography;

namespace C1.FenleVel.Export.Xps
{
    /// <summary>
    /// Helper class to create or use an XPS package.
    /// </summary>
    internal class XpsDoc : IDisposable
    {
        //-------------------------------------------
        // private fields
        //
        private string _filename = string.Empty;

        private XpsDocument _xpsDocument;
        private bool _xpsDocumentWritten;

        private Package _package;
        private Stream _stream;

        private IXpsFixedDocumentSequenceWriter _fdSequenceWriter;
        private IXpsFixedDocumentWriter _fdWriter;
        private IXpsFixedPageWriter _fpWriter;

        private XpsStructure _xpsStructure;
        private List<OutlineEntryBase> _outlineEntries;
        private abstract class OutlineEntryBase
        {
            public int Level;
            public string Description;

            public OutlineEntryBase(int level, string description)
            {
                Level = level;
                Description = description;
            }
        }
        private class OutlineEntryPage : OutlineEntryBase
        {
            public int PageIndex;

            public OutlineEntryPage(int level, string description, int pageIndex) : base(level, description)
            {
                PageIndex = pageIndex;
            }
        }

        // URI used to store document in the package store
        private Uri _packageUri;
        private static int s_packageStoreDocIndex;

        //-------------------------------------------
        // constructors
        //
        /// <summary>
        /// Initializes a new writable instance of the <see cref="XpsDoc"/> class.
        /// </summary>
        public XpsDoc()
        {
            // document will be in memory
            _stream = new MemoryStream();
            // The package lives only in this memory stream, so there is no file to reopen later;
            // Commit leaves it open for reading.
            _package = Package.Open(_stream, FileMode.OpenOrCreate);

            // create XpsDocument using the Package
            _xpsDocument = new XpsDocument(_package);
        }

        /// <summary>
        /// Initializes a new writable instance of the <see cref="XpsDoc"/> class.
        /// </summary>
        /// <param name="filename">The filename.</param>
        public XpsDoc(string filename)
        {
            // document will be connected to disk file
            _filename = filename;
            // With a file name the package is closed on Commit and reopened read-only in
            // ReadableDocument.
            _package = Package.Open(_filename);

            // create XpsDocument based on the Package
            _xpsDocument = new XpsDocument(_package);
        }

        #region Dispose

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposing commits first, so an unfinished write is still closed and flushed.
                Commit();

                if (_package != null)
                {
                    _package.Close();
                    _package = null;
                }

                // The package-store entry is removed so the URI no longer points at a closed
                // package.
                if (_packageUri != null)
                {
                    PackageStore.RemovePackage(_packageUri);
                    _packageUri = null;
                }
            }
        }
        #endregion

        /// <summary>
        /// Gets the document object to write.
        /// </summary>
        public XpsDocument WritableDocument
        {
            get { return _xpsDocument; }
        }

        /// <summary>
        /// Gets the document object to read.
        /// </summary>
        public XpsDocument ReadableDocument
        {
            get
            {
                // Any pending write is finished first, so reading always sees a closed, flushed
                // writable document.
                Commit();

                // in case if it was committed and disposed
                if (_xpsDocument == null)
                {
                    if (_package == null)
                    {
                        // reopen the package, because it was closed
                        _package = Package.Open(_filename, FileMode.Open);
                    }

                    // create XpsDocument based on the Package
                    _packageUri = new Uri(string.Format(@"http://docstore.example/in.memory.document{0}", s_packageStoreDocIndex++));
                    // Registering the package lets XpsDocument resolve it by this URI; the static
                    // counter keeps each instance's URI unique within the process.
                    PackageStore.AddPackage(_packageUri, _package);
                    _xpsDocument = new XpsDocument(_package, CompressionOption.Maximum, _packageUri.ToString());
                }

                return _xpsDocument;
            }
        }

        /// <summary>
        /// Gets the fixed document sequence writer.
        /// </summary>
        public IXpsFixedDocumentSequenceWriter FixedDocumentSequenceWriter
        {
            get { return _fdSequenceWriter; }
        }

        /// <summary>
        /// Gets the fixed document writer.
        /// </summary>
        public IXpsFixedDocumentWriter FixedDocumentWriter
        {
            get { return _fdWriter; }
        }

        /// <summary>
        /// Gets the fixed page writer.
        /// </summary>
        public IXpsFixedPageWriter FixedPageWriter
        {
            get { return _fpWriter; }
        }

        public XmlWriter XmlWriter
        {
            get { return _fpWriter.XmlWriter; }
        }

        /// <summary>
        /// Commits changes.
        /// </summary>
        public void Commit()
        {
            // commit changes if it was written
            if (!_xpsDocumentWritten)
            {
                // Commit runs once: the flag stops a second close, so Dispose after
                // ReadableDocument does not close the reading document.
                _xpsDocument.Close();

                // we are going to use _xpsDocument to read, then it should be
                // recreated
                _xpsDocument = null;

                // flush package
                _package.Flush();

                // Only file-backed packages are closed here; a memory package stays open because
                // its stream cannot be reopened by name.
                if (!string.IsNullOrEmpty(_filename))
                {
                    _package.Close();
                    _package = null;
                }

                _xpsDocumentWritten = true;
            }
        }

        /// <summary>
        /// Adds a fixed document sequence to be written into the Xps document.
        /// </summary>
        public IXpsFixedDocumentSequenceWriter AddFixedDocumentSequence()
        {
            _fdSequenceWriter = _xpsDocument.AddFixedDocumentSequence();
            return _fdSequenceWriter;
        }

        /// <summary>
        /// Commits the fixed document sequence.
        /// </summary>
        public void CommitFixedDocumentSequence()
        {
            _fdSequenceWriter.Commit();
            _fdSequenceWriter = null;
        }

        /// <summary>
        /// Adds a fixed document to be written into the Xps document.
        /// </summary>
        public IXpsFixedDocumentWriter AddFixedDocument()
        {
            _fdWriter = _fdSequenceWriter.AddFixedDocument();
            return _fdWriter;
        }

        /// <summary>
        /// Commits the fixed document.
        /// </summary>
        public void CommitFixedDocument()
        {
            // The outline must be written while the fixed document writer is still open, because
            // the structure part is attached to it.
            _commitOutlineEntries();
            _fdWriter.Commit();
            _fdWriter = null;
        }

        /// <summary>
        /// Adds a fixed page to be written into the Xps document.
        /// </summary>
        public IXpsFixedPageWriter AddFixedPage()
        {
            _fpWriter = _fdWriter.AddFixedPage();
            return _fpWriter;
        }

        public void CommitFixedPage()
        {
            _fpWriter.Commit();
            _fpWriter = null;
        }

        public XpsImage AddPageImage(XpsImageType imageType, byte[] imageBuffer, int length)
        {
            // The image is committed right away so it can be linked to later pages through
            // ReusePageImage.
            XpsImage xpsImage = _fpWriter.AddImage(imageType);
            xpsImage.GetStream().Write(imageBuffer, 0, length);
            xpsImage.Commit();
            return xpsImage;
        }

        public XpsImage AddPageImage(XpsImageType imageType, byte[] imageBuffer)
        {
            return AddPageImage(imageType, imageBuffer, imageBuffer.Length);
        }

        /// <summary>
        /// Allows to use already existed image (<see cref="XpsImage"/>).
        /// </summary>
        /// <param name="xpsImage">The XPS image.</param>
        public void ReusePageImage(XpsImage xpsImage)
        {
            // The already written image part is linked to the current page instead of storing its
            // bytes again.
            _fpWriter.AddResource(typeof(XpsImage), xpsImage.Uri);
        }

        public XpsFont AddPageFont(bool obfuscate, bool addRestrictedRelationship, byte[] fontBuffer, int length)
        {
            XpsFont xpsFont = _fpWriter.AddFont(obfuscate, addRestrictedRelationship);

            if (obfuscate)
            {
                // obfuscate first 32 bytes, according to the ECMA spec
                var obfuscatedBytes = _obfuscateFontBuffer(xpsFont, fontBuffer, length);
                xpsFont.GetStream().Write(obfuscatedBytes, 0, obfuscatedBytes.Length);

                // The rest of the font follows unchanged; only the first 32 bytes are replaced.
                xpsFont.GetStream().Write(fontBuffer, obfuscatedBytes.Length, length - obfuscatedBytes.Length);
            }
            else
            {
                // copy as is
                xpsFont.GetStream().Write(fontBuffer, 0, length);
            }

            xpsFont.Commit();
            return xpsFont;
        }

        public XpsFont AddPageFont(bool obfuscate, bool addRestrictedRelationship, byte[] fontBuffer)
        {
            return AddPageFont(obfuscate, addRestrictedRelationship, fontBuffer, fontBuffer.Length);
        }

        /// <summary>
        /// Allows to use already existed font (<see cref="XpsFont"/>).
        /// </summary>
        /// <param name="xpsFont">The xpsFont.</param>
        public void ReusePageFont(XpsFont xpsFont)
        {
            // As with images, the existing font part is linked to this page without writing a new
            // copy.
            _fpWriter.AddResource(typeof(XpsFont), xpsFont.Uri);
        }

        /// <summary>
        /// Writes a new page.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public void PageBegin(double width, double height)
        {
            XmlWriter writer = _fpWriter.XmlWriter;

            // PageBegin and PageEnd must be paired on the same page writer, with content written
            // between them.
            writer.WriteStartElement("FixedPage");

            writer.WriteAttributeString("Width", _numberToString(width));
            writer.WriteAttributeString("Height", _numberToString(height));
            writer.WriteAttributeString("xmlns", "http://schemas.microsoft.com/xps/2005/06");
            // The xml prefix needs no namespace URI because it is bound to the XML namespace by
            // definition.
            writer.WriteAttributeString("xml", "lang", null, "en-US");
        }

        /// <summary>
        /// Writes the end of the page.
        /// </summary>
        public void PageEnd()
        {
            _fpWriter.XmlWriter.WriteEndElement(); // FixedPage
        }

        /// <summary>
        /// Converts standart double value to string accroding to the XPS specification
        /// </summary>
        /// <param name="n">Double value</param>
        /// <returns>String</returns>
        private static string _numberToString(double n)
        {
            return XpsUtil.NumberToString(n);
        }

        // ECMA spec: "If the font has an extension other than .odttf, the first octet
        // of the file should be maintained, and the second octet should be incremented
        // in cyclic fashion if the entire font file will not fit within 32 octets.
        // If the entire font is within 32 octets in size, the first octet, at a minimum,
        // will be incremented cyclically. If the font file extension is .odttf, the 
        // obfuscation should start at the beginning of the file and not leave any bytes
        // unobscured."
        // source - http://www.ecma-international.org/publications/standards/EcmaST-TC46-107.htm
        private byte[] _obfuscateFontBuffer(XpsFont xpsFont, byte[] fontBuffer, int fontBufferLength)
        {
            if (32 > fontBufferLength)
            {
                // font file is not big enough
                return null;
            }

            // extract GUID based on Uri (URI platform uses random GUIDs)
            string fileName = xpsFont.Uri.ToString();
            // The part name is taken as the text between the last '/' and the last '.', which must
            // parse as a GUID; any other name makes the Guid constructor throw.
            int startIndex = fileName.LastIndexOf('/') + 1;
            int len = fileName.LastIndexOf('.') - startIndex;
            fileName = fileName.Substring(startIndex, len);

            // create GUID and convert it into the 32 length string
            Guid fontGuid = new Guid(fileName);
            string guidStr = fontGuid.ToString("N");

            // corvert GUID into the 16 length bytes array
            var guidData = new byte[16];
            for (var i = 0; i < guidData.Length; i++)
            {
                // Each pair of hex digits in the "N" form becomes one byte in text order, so the
                // key bytes follow the written GUID rather than Guid.ToByteArray order.
                guidData[i] = Convert.ToByte(guidStr.Substring(i * 2, 2), 16);
            }

            // create obfuscated array of bytes
            var obfuscatedBytes = new byte[32];
            for (int i = 0; i < 32; i++)
            {
                // The key is read back to front and wraps every 16 bytes: byte 0 uses key[15],
                // byte 15 uses key[0], byte 16 uses key[15] again.
                int k = guidData.Length - i % guidData.Length - 1;
                // XOR with the same key restores the original, so a reader reverses this with the
                // same loop.
                obfuscatedBytes[i] = (byte)(fontBuffer[i] ^ guidData[k]);
            }

            return obfuscatedBytes;
        }

        /// <summary>
        /// Collects an entry to be used when page document structure is saved
        /// </summary>
        /// <param name="level"></param>
        /// <param name="description"></param>
        /// <param name="pageIndex"></param>
        public void AddOutlineEntry(int level, string description, int pageIndex)
        {
            // The list is created lazily; with no entries no structure part is written.
            if (_outlineEntries == null)
            {
                _outlineEntries = new List<OutlineEntryBase>();
            }

            _outlineEntries.Add(new OutlineEntryPage(level, description, pageIndex));
        }

        private void _commitOutlineEntries()
        {
            if (_outlineEntries == null || _outlineEntries.Count == 0)
            {
                return;
            }

            // Only one structure part is created per instance, even if several fixed documents are
            // committed.
            if (_xpsStructure == null)
            {
                // Throws if the fixed document writer does not provide document structure, since
                // the cast result is used without a check.
                _xpsStructure = (_fdWriter as IDocumentStructureProvider).AddDocumentStructure();
            }

            var sw = new XmlTextWriter(_xpsStructure.GetStream(), null);

            sw.WriteStartElement("DocumentStructure", "http://schemas.microsoft.com/xps/2005/06/documentstructure");
            sw.WriteStartElement("DocumentStructure.Outline");
            sw.WriteStartElement("DocumentOutline");

            sw.WriteAttributeString("xml", "lang", null, "en-US");

            foreach (OutlineEntryBase entry in _outlineEntries)
            {
                sw.WriteStartElement("OutlineEntry");
                sw.WriteAttributeString("OutlineLevel", entry.Level.ToString());
                sw.WriteAttributeString("Description", entry.Description);
                if (entry is OutlineEntryPage)
                {
                    // Needs the sequence writer still open; calling CommitFixedDocumentSequence
                    // before CommitFixedDocument leaves it null.
                    Uri fdswRelativeUri = _xpsStructure.RelativeUri(FixedDocumentSequenceWriter.Uri);
                    // Targets are 1-based page numbers after '#', so page index 0 becomes "...#1".
                    string outlineTarget = string.Format("{0}#{1}", fdswRelativeUri, ((OutlineEntryPage)entry).PageIndex + 1);

                    sw.WriteAttributeString("OutlineTarget", outlineTarget);
                }
                sw.WriteEndElement();
            }

            sw.WriteEndElement(); // DocumentOutline
            sw.WriteEndElement(); // DocumentStructure.Outline
            sw.WriteEndElement(); // DocumentStructure
            sw.Flush();

            _xpsStructure.Commit();
        }
    }
}
