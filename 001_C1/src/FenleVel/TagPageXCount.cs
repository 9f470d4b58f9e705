using C1.FenleVel.Scripting;
using System.ComponentModel;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents tag with the maximal horisontal number of pages.
	/// </summary>
	public class TagPageXCount : TagPage
	{
		#region Constructors

		internal TagPageXCount()
		{
		}

		#endregion Constructors
		
		#region Overriden methods

		protected override string GetName()
		{
			return "PageXCount";
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override object GetPageValue(C1Page page)
		{
			// MaxPageX is a zero-based index, so adding one gives the count; for example a
			// MaxPageX of 2 means 3 columns.
			return page.Owner.MaxPageX + 1;
		}
		#endregion Overriden methods


	}
}
