using System;
using System.Drawing.Imaging;
using System.ComponentModel;

using C1.FenleVel;

namespace C1.FenleVel.Export
{
	/// <summary>
	/// Provides facilities for enumerating and instantiating exporters.
	/// </summary>
	public abstract class ExportProvider
	{
		/// <summary>
		/// Determines whether the snapshot can be exported by the exporter created from this provider.
		/// </summary>
		/// <param name="obj">The object to be tested whether it can be exported.</param>
		/// <returns><c>true</c> if the provided document can be exported by the exporter created from this provider.
		/// <c>false</c>; otherwise</returns>
		public abstract bool CanExportObject(object obj);

		/// <summary>
		/// Determines whether the specified document type can be exported by the exporter created from this provider.
		/// </summary>
		/// <param name="documentType">The type to be tested whether it can be exported by the exporter created from this provider.</param>
		/// <returns><c>true</c> if the provided document type can be exported by the exporter created from this provider.
		/// <c>false</c>; otherwise</returns>
		public abstract bool CanExportType(Type documentType);

		/// <summary>
		/// Determines whether the specified range can be exported by the exporter created from this provider.
		/// </summary>
		/// <param name="range">The range to be tested whether it can be exported by the exporter created from this provider.</param>
		/// <returns><c>true</c> if the provided range can be exported by the exporter created from this provider.
		/// <c>false</c>; otherwise</returns>
		public virtual bool CanExportRange(OutputRangeTypeEnum range)
		{
			// By default only whole-document export is accepted; providers that accept page lists
			// or ranges override this.
			return range == OutputRangeTypeEnum.All;
		}

		/// <summary>
		/// Returns the newly created <see cref="Exporter"/> instance.
		/// </summary>
		public abstract Exporter NewExporter();

		/// <summary>
		/// Returns the key that uniquely identifies the format of the exporter created by this provider.
		/// </summary>
		public virtual string FormatKey
		{
			// default implementation: don't make abstract for backwards compatibility
			get { return this.GetType().Name; }
		}
		
		/// <summary>
		/// Returns the ordinal value that determines the order of the ExportProvider.
		/// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
		public virtual int PreferredOrdinal
		{
			// default implementation: don't make abstract for backwards compatibility
            get { return Int32.MaxValue; }
		}

		/// <summary>
		///	Returns the format name that is displayed in the UI.
		/// </summary>
		public abstract string FormatName { get; }
		
		/// <summary>
		/// Gets the default file name extension for the output format produced by the exporter created by this provider.
		/// </summary>
		public abstract string DefaultExtension { get; }

		/// <summary>
		/// Gets a value indicating whether the exporter created by this provider can export the output to a stream.
		/// </summary>
        public virtual bool CanExportToStream // default implementation: don't make abstract for backwards compatibility
		{ 
			// Defaults to false, so a provider must opt in before its exporter is given a stream
			// to write to.
			get { return false; }
		}

		/// <summary>
		/// Gets a value indicating whether the exporter created by this provider supports showing the "Options" dialog.
		/// </summary>
		public virtual bool CanShowOptions
		{
			// Defaults to true; a provider without options should override this to return false.
			get { return true;  }
		}

		/// <summary>
		/// Returns the type of the class of the options dialog form to be used by the exporter instance created by this provider.
		/// </summary>
		/// <returns>
		/// An instance of the <see cref="System.Type"/> representing the type of the options dialog class. 
		/// The class must inherit from <see cref="ExportOptionsFormBase"/>.
		/// </returns>
        public virtual Type DefaultOptionsFormClass // default implementation: don't make abstract for backwards compatibility
		{
			// Any override must return a type that derives from ExportOptionsFormBase, because
			// exporters cast the created form to their own form class.
			get { return typeof(DefaultExportOptionsForm); }
		}

		/// <summary>
		/// Gets the document info fields supported by the exporter created by this provider.
		/// </summary>
		public virtual DocumentInfoFields SupportedDocumentInfoFields
		{
			// None means no document info fields are offered for this format unless a provider
			// overrides it.
			get { return DocumentInfoFields.None; }
		}

		/// <summary>
		/// Returns a boolean value indicating whether the output file should be previewed after export.
		/// </summary>
        /// <remarks>Please note that this property is for internal framework use and not for public use.</remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool PreviewOutputFileByDefault
        {
            // Defaults to true, so the output file is previewed after export unless a provider
            // returns false.
            get { return true; }
        }
		
		/// <summary>
		/// Determines whether the exporter created by this provider will call <see cref="Utils.EnsureGeneratedDocument"/>
		/// on the export target before exporting it.
		/// </summary>
		protected internal abstract bool ShouldEnsureGeneratedDocument { get; }
	}

	/// <summary>
	/// A base class for export provider whose <see cref="ExportProvider.CanExportObject"/>
	/// returns <c>true</c> for <see cref="DocumentSource"/> and <see cref="System.Drawing.Printing.PrintDocument"/>
	/// objects and types.
	/// </summary>
	public abstract class PagesExportProvider : ExportProvider
	{
		/// <summary>
		/// Gets a value indicating whether the <see cref="DocumentSource"/> or <see cref="System.Drawing.Printing.PrintDocument"/> object can be exported.
		/// </summary>
		/// <param name="obj">The object to be tested.</param>
		public override bool CanExportObject(object obj)
		{
			// Accepts any printable document: a C1 document, a PrintDocument, or an object that
			// Utils.ObjectIsMetafileList recognizes.
			return Utils.IsC1Document(obj) || obj is System.Drawing.Printing.PrintDocument ||
				Utils.ObjectIsMetafileList(obj, false);
		}

		/// <summary>
		/// Gets a value indicating whether the specified object type can be exported.
		/// </summary>
		/// <param name="documentType">The type to be tested.</param>
		public override bool CanExportType(Type documentType)
		{
			// Checks the type alone, so it can be used before any instance exists; derived
			// PrintDocument types are accepted through IsAssignableFrom.
			return Utils.IsTelviLorType(documentType) ||
				typeof(System.Drawing.Printing.PrintDocument).IsAssignableFrom(documentType)
				|| Utils.IsC1DocumentType(documentType);
		}

		/// <summary>
		/// Indicating whether this provider supports generating the export provider
		/// for a give range
		/// </summary>
		/// <param name="documentRange">The range to be tested.</param>
		public override bool CanExportRange(OutputRangeTypeEnum documentRange)
		{
			// Page exporters accept an explicit page list or page range as well as the whole
			// document, since each page is exported separately.
			return documentRange == OutputRangeTypeEnum.All || documentRange == OutputRangeTypeEnum.PageList ||
				documentRange == OutputRangeTypeEnum.PageRange;
		}

		/// <summary>
		/// Indicates whether the exporter created by this provider will call <see cref="Utils.EnsureGeneratedDocument"/>
		/// on the export target before exporting it.
		/// </summary>
		protected internal override bool ShouldEnsureGeneratedDocument
		{
			// Always true here, so the document is generated before export and its pages exist
			// when they are enumerated.
			get { return true; }
		}

	}
}
