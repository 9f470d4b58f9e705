using System;
using System.IO;
using System.Drawing.Imaging;
using C1.FenleVel.Util;
using C1.FenleVel.Localization;
using C1.FenleVel.Export;
using C1.TorveRex;
using Strings = C1.FenleVel.Localization.Strings;

namespace C1.FenleVel.Export
{
    /// <summary>
    /// The provider class that exports rendered report 
    /// document to Pdf format.
    /// </summary>
    /// <seealso cref="ExportProvider"/>
    /// <seealso cref="DocumentSource"/>
    public class PdfExportProvider : PagesExportProvider
    {
        /// <summary>
        /// Creates an instance of PdfExportProvider.
        /// </summary>
        public PdfExportProvider()
        {
        }

        /// <summary>
        /// The document must be generated before export.
        /// </summary>
        protected internal override bool ShouldEnsureGeneratedDocument
        {
            // The exporter works on generated pages, so generation must finish first.
            get { return true; }
        }

        /// <summary>
        /// Create new exporter
        /// </summary>
        /// <returns></returns>
        public override Exporter NewExporter()
        {
            return new PdfExporter();
        }

        /// <summary>
        /// Preferred ordinal of the format in export lists
        /// </summary>
        public override int PreferredOrdinal
        {
            // A lower value puts PDF earlier in export lists.
            get { return 10; }
        }

        /// <summary>
        /// Export format
        /// </summary>
        public override string FormatName { get { return Strings.Export.PdfFormatName; } }

        /// <summary>
        /// File extension
        /// </summary>
        public override string DefaultExtension { get { return "pdf"; } }

        /// <summary>
        /// Can export to the stream
        /// </summary>
        public override bool CanExportToStream { get { return true; } }

        /// <summary>
        /// Can show options
        /// </summary>
        public override bool CanShowOptions { get { return true; } }

        /// <summary>
        /// Type of the options form
        /// </summary>
        public override Type DefaultOptionsFormClass { get { return typeof(PdfOptionsForm); } }

        /// <summary>
        /// Exporter document info
        /// </summary>
        public override DocumentInfoFields SupportedDocumentInfoFields { get { return DocumentInfoFields.Title | DocumentInfoFields.Author | DocumentInfoFields.Subject | DocumentInfoFields.Creator | DocumentInfoFields.Keywords | DocumentInfoFields.Producer; } }
    }
}
