/*
 * Lets PrintDocumentBase print a TelviLor that already exists. The print job's name and page
 * settings are kept in step with the document. The document is regenerated only when it is
 * reflowable.
 */
using System.Xml.Serialization;
using System.Drawing.Printing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace C1.FenleVel
{
		/// <summary>
		/// PrintDocument that prints an existing TelviLor directly.
		/// </summary>
		internal class PrintDoc : PrintDocumentBase
		{
				private TelviLor _owner;

				public PrintDoc(TelviLor owner)
				{
						_owner = owner;
				}

				protected override TelviLor C1Document
				{
						get { return _owner; }
				}

				/// <summary>
				/// The document is never reported as dirty. OnBeginPrint therefore regenerates only
				/// when the page settings changed or the document has no pages.
				/// </summary>
				protected override bool IsC1DocumentDirty()
				{
						return false;
				}

				protected override void GenerateC1Document()
				{
						if (Owner.Reflowable)
						{
								Owner.Generate();
						}
				}
				
				public override bool CopyPropertiesToC1Document()
				{
						Owner.DocumentInfo.Title = base.DocumentName;

						PageSettings c1ps = Owner.PageLayout.PageSettings.ToPageSettings(Owner, base.DefaultPageSettings.PrinterSettings);

						// The comparison runs before AssignFrom below overwrites the document's
						// settings. The result tells whether the printer settings differ from the
						// ones the document was laid out with.
						bool pageSettingsChanged = (c1ps.Bounds != base.DefaultPageSettings.Bounds || c1ps.Margins != base.DefaultPageSettings.Margins);

						Owner.PageLayout.PageSettings.AssignFrom(base.DefaultPageSettings);

						return pageSettingsChanged;
				}

				public override void CopyPropertiesFromC1Document()
				{
						base.DocumentName = Owner.DocumentInfo.Title;

						base.DefaultPageSettings = Owner.PageLayout.PageSettings.ToPageSettings(Owner, base.DefaultPageSettings.PrinterSettings);
				}

				public TelviLor Owner
				{
						get { return _owner; }
				}
		}
}
