using System;
using System.ComponentModel;
using C1.FenleVel.Localization;

namespace C1.FenleVel.Export
{
    /// <summary>
    /// Contains information about XLS (Excel) export.
    /// </summary>
    public class XlsExportProvider : ComplexExportProvider
    {
        /// <summary>
        /// Creates new instance of the <see cref="Exporter"/> class supporting this export, to be overridden.
        /// </summary>
        /// <returns>New instance of the concrete <see cref="Exporter"/> class.</returns>
        public override Exporter NewExporter() { return new XlsExporter(); }

        /// <summary>
        /// Determines whether export supports given <see cref="OutputRangeTypeEnum"/> range.
        /// </summary>
        /// <param name="range">The <see cref="OutputRangeTypeEnum"/> range to check.</param>
        /// <returns><c>True</c> if export supports given range and <c>false</c> otherwise.</returns>
        public override bool CanExportRange(OutputRangeTypeEnum range) { return true; }


        /// <summary>
        /// This <see cref="ExportProvider"/>'s preferred ordinal in <see cref="ExportProviders"/>' list,
        /// used when exporting document with <see cref="ExportProvider.Export(object, OutputRange, string, string)"/>,
        /// when format is based on detecting file extension and <see cref="FileExporter.IsResponsibleForFile"/>
        /// method is called for providers sequentially to detect the right one.
        /// </summary>
        public override int PreferredOrdinal { get { return 21; } }

        /// <summary>
        /// Gets a string representing format specified by this provider.
        /// </summary>
        public override string FormatName { get { return Strings.Export.XlsFormatName; } }

        /// <summary>
        /// Gets a default extension to use when creating new file, specified with method <see cref="Exporter.CreateOutputFile(string)"/>.
        /// </summary>
        public override string DefaultExtension { get { return "xls"; } }

        /// <summary>
        /// Indicates whether format supports setting document information in
        /// <see cref="PagesExporter.DocumentInfo"/>.
        /// </summary>
        public override DocumentInfoFields SupportedDocumentInfoFields
        { get { return DocumentInfoFields.Author; } }

        /// <summary>
        /// Indicates whether the export should use output stream instead of file name.
        /// </summary>
        public override bool CanExportToStream { get { return true; } }

        /// <summary>
        /// Indicates whether there are options available for this provider's format.
        /// </summary>
        public override bool CanShowOptions { get { return true; } }

        /// <summary>
        /// Gets the default <see cref="System.Type"/> of the form used to display options in <see cref="Exporter.ShowOptions"/>,
        /// or <c>null</c> if <see cref="ExportProvider.CanShowOptions"/> returns <c>false</c>.
        /// </summary>
        public override Type DefaultOptionsFormClass { get { return typeof(XlsOptionsForm); } }

        /// <summary>
        /// Specifies whether <see cref="FileExporter.Export"/> methods should pass document transformed with
        /// <see cref="FileExporter.GeneratedDocument"/> (<c>true</c>) or original document (<c>false</c>).
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal override bool ShouldEnsureGeneratedDocument => false;
    }

    /// <summary>
    /// Contains information about XLSX (Excel) export.
    /// </summary>
    public class XlsxExportProvider : XlsExportProvider
    {
        /// <summary>
        /// Creates new instance of the <see cref="Exporter"/> class supporting this export, to be overridden.
        /// </summary>
        /// <returns>New instance of the concrete <see cref="Exporter"/> class.</returns>
        public override Exporter NewExporter() { return new XlsExporter() { OpenXmlDocument = true}; }

        /// <summary>
        /// This <see cref="ExportProvider"/>'s preferred ordinal in <see cref="ExportProviders"/>' list,
        /// used when exporting document with <see cref="ExportProvider.Export(object, OutputRange, string, string)"/>,
        /// when format is based on detecting file extension and <see cref="FileExporter.IsResponsibleForFile"/>
        /// method is called for providers sequentially to detect the right one.
        /// </summary>
        public override int PreferredOrdinal { get { return 20; } }

        /// <summary>
        /// Gets a string representing format specified by this provider.
        /// </summary>
        public override string FormatName { get { return Strings.Export.XlsxFormatName; } }

        /// <summary>
        /// Gets a default extension to use when creating new file, specified with method <see cref="Exporter.CreateOutputFile(string)"/>.
        /// </summary>
        public override string DefaultExtension { get { return "xlsx"; } }

        /// <summary>
        /// Gets the default <see cref="System.Type"/> of the form used to display options in <see cref="Exporter.ShowOptions"/>,
        /// or <c>null</c> if <see cref="ExportProvider.CanShowOptions"/> returns <c>false</c>.
        /// </summary>
        public override Type DefaultOptionsFormClass { get { return typeof(XlsxOptionsForm); } }
    }
}
