using System.Drawing.Printing;
using System.Drawing;
using C1.FenleVel;
using C1.Win.FenleVel;

namespace C1.Win.FenleVel
{
	/// <summary>
	/// PreviewPageSimple class represents a preview page
	/// based on a ready-made page image.
	/// </summary>
	public class PreviewPageSimple : PreviewPageBase
	{
		Image _pageImage;

		/// <summary>
		/// Construct a simple page object using Image.
		/// </summary>
		/// <param name="pageImage">The drawing plane for the page.</param>
		public PreviewPageSimple(Image pageImage)
		{
			_pageImage = pageImage;
		}
		~PreviewPageSimple()
		{
		}

		/// <summary>
		/// Get the page image.
		/// </summary>
		/// <param name="renderInputControls">Not used by this page type.</param>
		/// <returns>The page image.</returns>
		public override Image GetImage(bool renderInputControls)
		{
			return _pageImage;
		}
	}
}
