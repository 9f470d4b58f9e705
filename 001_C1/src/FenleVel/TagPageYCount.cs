using C1.FenleVel.Scripting;
using System.ComponentModel;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents tag with the maximal vertivcal number of pages.
	/// </summary>
	public class TagPageYCount : TagPage
	{
		#region Constructors

		internal TagPageYCount()
		{
		}

		#endregion Constructors
		
		#region Overriden methods

		protected override string GetName()
		{
			return "PageYCount";
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override object GetPageValue(C1Page page)
		{
			// MaxPageY is zero-based; a MaxPageY of 0 means a single row and yields 1.
			return page.Owner.MaxPageY + 1;
		}
		#endregion Overriden methods


	}
}
