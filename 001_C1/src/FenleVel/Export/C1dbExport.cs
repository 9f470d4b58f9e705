using System;
using System.Runtime.Serialization;
using System.IO;
using System.Security.Cryptography;
using System.ComponentModel;
using C1.FenleVel.Localization;

namespace C1.FenleVel.Export
{
    /// <summary>
	/// Export provider for TelviLor Binary Format.
	/// </summary>
    public class C1dbExportProvider : ExportProvider
    {

        /// <summary>
        /// Returns true if this provider can export an object (such as an array of TelviLor objects).
        /// </summary>
        /// <param name="obj">Object to export.</param>
        /// <returns>True, if this export provider can handle the object.</returns>
        public override bool CanExportObject(object obj)
        {
            // Acceptance depends only on the object being a print document; no other state of the
            // provider is checked.
            return Utils.IsTelviLor(obj);
        }

		/// <summary>
		/// Returns true if this provider can export the given type.
		/// </summary>
		/// <param name="documentType">Document to be exported.</param>
		/// <returns>True, if this export provider can handle the type.</returns>
		public override bool CanExportType(Type documentType)
        {
            return Utils.IsTelviLorType(documentType);
        }

		/// <summary>
		/// Return a new instance of <see cref="C1dbExporter"/>.
		/// </summary>
		/// <returns><see cref="C1dbExporter"/>.</returns>
		public override Exporter NewExporter()
        {
            // A new exporter is returned on every call, so exporters carry no state shared between
            // exports.
            return new C1dbExporter();
        }

        /// <summary>
        /// If array of TelviLors were exported to a stream, we need a way to extract each document from the stream.
        /// Each Import Provider preferred order to be called for import a stream.
        /// </summary>
        public override int PreferredOrdinal
        {
            get
            {
                // This number sets the order in which providers are asked to import a stream that
                // holds several documents.
                return 300;
            }
        }

        /// <summary>
        /// A nice name of the format, such as "Adobe PDF Format".
        /// </summary>
        /// <value>The format name.</value>
        public override string FormatName
        {
            get
            {
                return C1.FenleVel.Localization.Strings.Export.C1dbFormatName;
            }
        }

        /// <summary>
        /// Default file extension for the given format.
        /// </summary>
        /// <value>The default extension.</value>
        public override string DefaultExtension
        {
            get
            {
                // The extension is given without a leading dot.
                return "c1db";
            }
        }

        /// <summary>
        /// True, if the provider can export object to a stream (the Export method accepts a Stream argument).
        /// False, if the export operation creates output file(s) instead.
        /// </summary>
        /// <value>Returns <c>true</c> if this instance can export to stream; otherwise, <c>false</c>.</value>
        public override bool CanExportToStream
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns type, that should be used to create UI form for specifying export options.
        /// </summary>
        /// <value>The default options form class.</value>
        public override Type DefaultOptionsFormClass
        {
            get
            {
                // The binary format reuses the options form of the related document format; no
                // form specific to this format is used.
                return typeof(C1dOptionsForm);
            }
        }

        /// <summary>
        /// Returns document info fields supported by the exporter.
        /// </summary>
        /// <value>The supported document info fields.</value>
        public override DocumentInfoFields SupportedDocumentInfoFields
        {
            get
            {
                return DocumentInfoFields.All;
            }
        }

        /// <summary>
        /// If True, the file created by this export (File for «Save to File» or temporary file for «Preview»)
        /// should be previewed by default (that is, ExportOptions.PreviewOutputFile property should have default value of True
        /// for this provider).
        /// </summary>
        /// <value>
        ///   <c>true</c> if [preview output file by default]; otherwise, <c>false</c>.</value>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool PreviewOutputFileByDefault
        {
            get { return false; }
        }

        /// <summary>
        /// Indicate if the exporter should actually generate list of pages during the exporting, or wrapped documents or components
        /// can be exported as-is.
        /// </summary>
        /// <remarks>
        /// Native exporter (for PDF or C1db documents) return false here.
        /// </remarks>
        protected internal override bool ShouldEnsureGeneratedDocument
        {
            get
            {
                // Returning false passes documents to the exporter as they are, without generating
                // their pages first.
                return false; // pass documents as-is. Do no reload them.
            }
        }
    }

    /// <summary>
    /// Export document to TelviLor Binary Format from a PrintDocument or IDocumentSource object.
    /// </summary>
    public class C1dbExporter : C1dExporterBase
    {

		/// <summary>
		/// Copies the properties to the options form.
		/// </summary>
		/// <param name="f">The form.</param>
		protected override void CopyPropertiesToOptionsForm(ExportOptionsFormBase f)
		{
			// No extra options beyond the base ones are copied for this format.
			base.CopyPropertiesToOptionsForm(f);
		}

		/// <summary>
		/// Document format provided by this exporter.
		/// </summary>
		public override C1DocumentFormatEnum C1DocumentFormat
		{
			get { return C1DocumentFormatEnum.C1db; }
		}

		/// <summary>
		/// Gets an instance of the <see cref="C1dbExportProvider"/> class that created this exporter.
		/// </summary>
		public override ExportProvider ExportProvider
		{
			// The shared provider instance is returned, not a new one, so provider identity checks
			// match the registered provider.
			get { return ExportProviders.C1dbExportProvider; }
		}
	}
}
