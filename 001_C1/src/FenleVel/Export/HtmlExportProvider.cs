using System;

namespace C1.FenleVel.Export
{
	/// <summary>
	/// Provides HTML export options for exporting the <see cref="TelviLor"/>.
	/// </summary>
	/// <seealso cref="ComplexExportProvider" />
	public class HtmlExportProvider : ComplexExportProvider
	{
		#region Common-Methods

		/// <summary>
		/// Determines whether the exporter can export the specified object.
		/// </summary>
		/// <param name="obj">The object to be exported by exporter.</param>
		/// <returns>
		/// 	<c>true</c> if the exporter can export the specified object; otherwise, <c>false</c>.
		///   </returns>
		public override bool CanExportObject(object obj)
		{
			// Null and any object that is not a TelviLor are refused.
			if (obj == null) return false;
			if (Utils.IsTelviLor(obj)) return true;
			return false;
		}

		/// <summary>
		/// Determines whether the exporter can export objects of the specified document type.
		/// </summary>
		/// <param name="documentType">Document type.</param>
		/// <returns>
		/// 	<c>true</c> if the exporter can export objects of the specified document type; otherwise, <c>false</c>.
		/// </returns>
		public override bool CanExportType(Type documentType)
		{
			return Utils.IsTelviLorType(documentType);
		}

		/// <summary>
		/// Creates the new Exporter instance.
		/// </summary>
		/// <returns>The <see cref="Exporter"/> object.</returns>
		public override Exporter NewExporter()
		{
			return new HtmlExporter();
		}

		/// <summary>
		/// Determines whether the exporter can export the specified output range.
		/// </summary>
		/// <param name="range">Output range.</param>
		/// <returns>
		/// <c>true</c> if the exporter supports specified output range; otherwise, <c>false</c>.
		/// </returns>
		public override bool CanExportRange(OutputRangeTypeEnum range)
		{
			// Every output range is accepted.
			return true;
		}
		/// <summary>
		/// Specifies the relative order to use when displaying a provider in the Preview UI Export dialog,
		/// or when enumerating export providers registered with the associated serivce registry.
		/// <para>Export formats will appear in the dialog box in the ascending order of their ordinal numbers.</para>
		/// </summary>
		/// <value>The preferred ordinal.</value>
		public override int PreferredOrdinal
		{
			// Places the web-page format in the export list relative to other providers; lower
			// numbers appear earlier.
			get { return 40; }
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the format name that this provider is designed to export.
		/// </summary>
		/// <value>The export name.</value>
		public override string FormatName
		{
			get { return C1.FenleVel.Localization.Strings.Export.HtmlFormatName; }
		}

		/// <summary>
		/// Gets the default file extension for provider.
		/// </summary>
		/// <value>The default file extension.</value>
		public override string DefaultExtension
		{
			// Extension without a leading dot.
			get { return "htm"; }
		}

		/// <summary>
		/// Gets a value indicating whether this provider can export to stream.
		/// </summary>
		/// <value>
		/// <c>true</c> if this exporter can export to stream; otherwise, <c>false</c>.
		/// </value>
		/// <remarks>The HTML style is an external file/folder of the HTML export. This is the reason for which the provider is not able to export to stream.</remarks>
		public override bool CanExportToStream
		{
			get
			{
				// Output needs an external style file or folder next to the page, which a single
				// stream cannot hold.
				return false;
			}
		}

		/// <summary>
		/// When implemented in a derived class, gets a value indicating whether this provider can show its
		/// options form.
		/// </summary>
		/// <value><c>true</c> if this instance can show options; otherwise, <c>false</c>.</value>
		public override bool CanShowOptions
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets the type of the default options form.
		/// </summary>
		/// <value>The type of the options form.</value>
		public override Type DefaultOptionsFormClass
		{
			get
			{
				// Dialog shown when CanShowOptions is true and no other options form is given.
				return typeof(HtmlOptionsForm);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the generated document should be ensured.
		/// </summary>
		/// <value><c>true</c> if the document should be ensured; otherwise, <c>false</c>.</value>
		protected internal override bool ShouldEnsureGeneratedDocument
		{
			get
			{
				// Asks for the document to be generated before export starts.
				return true;
			}
		}
		#endregion
	}
}
