namespace C1.FenleVel.Export
{
    using System;
    using System.ComponentModel;
 
    /// <summary>
    /// Represents the ExportProvider for the native C1D file format.
    /// </summary>
    public class C1dExportProvider : ExportProvider
    {
        /// <summary>
        /// Determines whether the specified document is of type <see cref="C1.FenleVel.TelviLor"/>.
        /// </summary>
        /// <param name="obj">The document object.</param>
        /// <returns>True if the document is of type <see cref="C1.FenleVel.TelviLor"/>. Otherwise false.</returns>
        public override bool CanExportObject(object obj)
        {
            // This accepts the object only when Utils recognizes it as a TelviLor, so any
            // other document type is never offered the native format.
            return Utils.IsTelviLor(obj);
        }

        /// <summary>
        /// Determines whether the specified document class type is <see cref="C1.FenleVel.TelviLor"/>
        /// </summary>
        /// <param name="documentType">The document class type.</param>
        /// <returns>True if the document class type is <see cref="C1.FenleVel.TelviLor"/>. Otherwise false.</returns>
        public override bool CanExportType(Type documentType)
        {
            return Utils.IsTelviLorType(documentType);
        }

        /// <summary>
        /// Returns a new <see cref="C1dExporter"/> object. <see cref="C1dExporter"/> for more details.
        /// </summary>
        /// <returns>A new <see cref="C1dExporter"/> object.</returns>
        public override Exporter NewExporter()
        {
            return new C1dExporter();
        }

        /// <summary>
        /// Gets the preferred ordinal. 
        /// </summary>
        public override int PreferredOrdinal
        {
            // The ordinal places this provider relative to the other export providers; changing it
            // moves the native format's position wherever providers are ordered by this value.
            get { return 301; }
        }

        /// <summary>
        /// <see cref="ExportProvider.FormatName"/>
        /// </summary>
        public override string FormatName
        {
            get { return Localization.Strings.Export.C1dFormatName; }
        }

        /// <summary>
        /// <see cref="ExportProvider.DefaultExtension"/>
        /// </summary>
        public override string DefaultExtension
        {
            // The extension is given without a leading dot.
            get { return "c1d"; }
        }

        /// <summary>
        /// <see cref="ExportProvider.CanExportToStream"/>
        /// </summary>
        public override bool CanExportToStream
        {
            // Returning true declares that this format can be written to a stream as well as to a
            // file.
            get { return true; }
        }

        /// <summary>
        /// <see cref="ExportProvider.DefaultOptionsFormClass"/>
        /// </summary>
        public override Type DefaultOptionsFormClass
        {
            get { return typeof(C1dOptionsForm); }
        }

        /// <summary>
        /// <see cref="ExportProvider.SupportedDocumentInfoFields"/>
        /// </summary>
        public override DocumentInfoFields SupportedDocumentInfoFields
        {
            // The native format keeps every document info field, so the options dialog has no
            // field to hide for this provider.
            get { return DocumentInfoFields.All; }
        }

        /// <summary>
        /// <see cref="ExportProvider.PreviewOutputFileByDefault"/>
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool PreviewOutputFileByDefault
        {
            // The output of this format is not previewed after export by default.
            get { return false; }
        }

        /// <summary>
        /// <see cref="ExportProvider.ShouldEnsureGeneratedDocument"/>
        /// </summary>
        protected internal override bool ShouldEnsureGeneratedDocument
        {
            get
            {
                // Returning false means export does not first force the document to be generated.
                return false;
            }
        }
    }
}
