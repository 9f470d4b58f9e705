using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.ComponentModel;

using C1.FenleVel;

namespace C1.FenleVel.Export
{
	/// <summary>
	/// A base class for exporter sub-classes exporting image pages, .e.g. Tiff, Bmp, Emf.
	/// </summary>
	public abstract class PagesExporter : Exporter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PagesExporter"/> class.
		/// </summary>
		public PagesExporter()
		{
		}

		/// <summary>
		/// Exports document to specified image format files.
		/// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void InternalExport()
		{
			// Export is done entirely through page enumeration; subclasses handle each page in
			// their ProcessPage override.
			this.EnumeratePages();
		}
	}
}
