using C1.FenleVel.Localization;
using System;
using System.ComponentModel;

namespace C1.FenleVel.Export
{
    /// <summary>
    /// Export provider for C1MDX file format.
    /// </summary>
    public class C1mdxExportProvider : ExportProvider
    {
        /// <summary>
        /// \~ 
        /// [Net]Overridden.
        /// </summary>
        /// <param name="obj">
        /// -
        /// </param>
        public override bool CanExportObject(object obj)
        {
            // Only multi-documents are accepted. A single print document is handled by the C1D
            // exporters.
            return obj is C1MultiDocument;
        }

        /// <summary>
        /// \~ 
        /// [Net]Overridden.
        /// </summary>
        /// <param name="documentType">
        /// -
        /// </param>
        public override bool CanExportType(Type documentType)
        {
            // Derived types of C1MultiDocument are accepted too.
            return typeof(C1MultiDocument).IsAssignableFrom(documentType);
        }

        /// <summary>
        /// \~ 
        /// [Net]Overridden.
        /// </summary>
        public override Exporter NewExporter()
        {
            return new C1mdxExporter();
        }

        /// <summary>
        /// \~ 
        /// [Net]Overridden.
        /// </summary>
        public override int PreferredOrdinal
        {
            // This is the ordinal that sorts the provider among the other export formats.
            get { return 300; }
        }

        /// <summary>
        /// \~ 
        /// [Net]Overridden.
        /// </summary>
        public override string FormatName
        {
            get { return Strings.Export.C1mdxFormatName; }
        }

        /// <summary>
        /// \~ 
        /// [Net]Overridden.
        /// </summary>
        public override string DefaultExtension
        {
            get { return "c1mdx"; }
        }

        /// <summary>
        /// \~ 
        /// [Net]Overridden.
        /// </summary>
        public override bool CanExportToStream
        {
            get { return true; }
        }

        /// <summary>
        /// \~ 
        /// [Net]Overridden.
        /// </summary>
        public override Type DefaultOptionsFormClass
        {
            get { return typeof(C1mdxOptionsForm); }
        }

        /// <summary>
        /// \~ 
        /// [Net]Overridden.
        /// </summary>
        public override DocumentInfoFields SupportedDocumentInfoFields
        {
            get { return DocumentInfoFields.All; }
        }

        /// <summary>
        /// Whether to offer the user view the output file(s) created by the exporter.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool PreviewOutputFileByDefault
        {
            get { return false; }
        }

        /// <summary>
        /// False keeps the exporter from generating the multi-document before export. The documents
        /// are saved as they are.
        /// </summary>
        protected internal override bool ShouldEnsureGeneratedDocument
        {
            get { return false; }
        }
    }

    /// <summary>
    /// Exporter class for export to C1MDX format.
    /// </summary>
    public class C1mdxExporter : C1ExporterBase
    {
        /// <summary>
        /// \~English Performs an export process.
        /// Derived classes should override this method and perform actual export in it.
        /// \~Japanese エクスポート処理を実行する。
        /// </summary>
        protected override void InternalExport()
        {
            // The cast gives null for other document types. The provider accepts only
            // C1MultiDocument.
            C1MultiDocument mdx = Document as C1MultiDocument;
            if (m_LongOperation != null)
                mdx.LongOperation += m_LongOperation;
            try
            {
                // A stream target takes priority and adds nothing to OutputFiles.
                if (OutputStream != null)
                    mdx.Save(OutputStream);
                else
                {
                    OutputFiles.Add(OutputFileName);
                    mdx.Save(OutputFileName);
                }
            }
            finally
            {
                if (m_LongOperation != null)
                    mdx.LongOperation -= m_LongOperation;
            }
        }

        /// <summary>
        /// \~English Gets an export provider that created this exporter.
        /// \~Japanese このエクスポートを作成エクスポートプロバイダを取得。
        /// </summary>
        public override ExportProvider ExportProvider
        {
            // This returns the shared provider instance, not a new one.
            get { return ExportProviders.C1mdxExportProvider; }
        }
    }
}
