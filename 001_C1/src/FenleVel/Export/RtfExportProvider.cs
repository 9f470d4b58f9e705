/*
 * Defines two export choices that both use RtfExporter: RTF, which accepts any output range, can
 * write to a stream and supports eleven document info fields, and DOCX, which inherits all of this
 * but sets OpenXmlDocument on the exporter.
 */
using System;

namespace C1.FenleVel.Export
{
	public class RtfExportProvider : ComplexExportProvider
	{
		#region Overrides

		public override Exporter NewExporter()
		{
			return new RtfExporter();
		}

		/// <summary>
		/// The range type is not inspected, so every value is accepted.
		/// </summary>
		public override bool CanExportRange(OutputRangeTypeEnum range)
		{
			return true;
		}

		public override int PreferredOrdinal
		{
			get { return 30; }
		}

		public override string FormatName
		{
			get { return Localization.Strings.Export.RtfFormatName; }
		}

		public override string DefaultExtension { get { return "rtf"; } }


		/// <summary>
		/// The supported fields are combined flags, and any field not listed here is not offered
		/// for this format.
		/// </summary>
		public override DocumentInfoFields SupportedDocumentInfoFields
		{
			get
			{
				return
					DocumentInfoFields.Title
					| DocumentInfoFields.Author
					| DocumentInfoFields.Operator
					| DocumentInfoFields.Manager
					| DocumentInfoFields.Company
					| DocumentInfoFields.Subject
					| DocumentInfoFields.Comment
					| DocumentInfoFields.CreationTime
					| DocumentInfoFields.RevisionTime
					| DocumentInfoFields.Creator
					| DocumentInfoFields.Keywords;
			}
		}

		public override bool CanExportToStream { get { return true; } }

		public override bool CanShowOptions
		{
			get
			{
				return true;
			}
		}

		public override Type DefaultOptionsFormClass
		{
			get
			{
				return typeof(RtfOptionsForm);
			}
		}
		#endregion

		#region Internal Properties

		/// <summary>
		/// (Internal) Determines whether the Exporter's method EnsureGeneratedDocument(...) should be called
		/// in the static methods DoExport(...), that are defined in the ExportProvider class.
		/// </summary>
		protected internal override bool ShouldEnsureGeneratedDocument { get { return false; } }

		#endregion
	}


	/// <summary>
	/// Writes Word documents through the RTF exporter with OpenXmlDocument set, and accepts only
	/// TelviLor sources.
	/// </summary>
	public class DocxExportProvider : RtfExportProvider
	{
		/// <summary>
		/// Any object that Utils.IsTelviLor rejects is refused.
		/// </summary>
		public override bool CanExportObject(object obj)
		{
			if (Utils.IsTelviLor(obj))
			{
				return true;
			}

			return false;
		}

		public override bool CanExportType(Type documentType)
		{
			return Utils.IsTelviLorType(documentType);
		}

		public override Exporter NewExporter()
		{
			// The same exporter class writes the Word format once OpenXmlDocument is true.
			return new RtfExporter() { OpenXmlDocument = true };
		}

		public override int PreferredOrdinal
		{
			get { return 31; }
		}

		public override string FormatName
		{
			get { return Localization.Strings.Export.DocxFormatName; }
		}

		public override string DefaultExtension { get { return "docx"; } }

		/// <summary>
		/// DOCX uses its own options form instead of the RTF one it would otherwise inherit.
		/// </summary>
		public override Type DefaultOptionsFormClass
		{
			get
			{
				return typeof(DocxOptionsForm);
			}
		}
	}
}
