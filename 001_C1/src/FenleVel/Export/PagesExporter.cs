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

		/// <summary>
		/// Gets the name of the file of a page. A single page goes to the output file itself;
		/// otherwise the page number is appended to the name: "report.png" gives "report1.png",
		/// "report2.png" and so on.
		/// </summary>
		/// <param name="pageNo">The page number.</param>
		/// <returns>The file name.</returns>
		protected string GetPageFileName(int pageNo)
		{
			if (Range.PageCount <= 1)
				return OutputFileName;
			string dir = System.IO.Path.GetDirectoryName(OutputFileName);
			string name = System.IO.Path.GetFileNameWithoutExtension(OutputFileName) + pageNo.ToString() + System.IO.Path.GetExtension(OutputFileName);
			return string.IsNullOrEmpty(dir) ? name : System.IO.Path.Combine(dir, name);
		}
	}
}
