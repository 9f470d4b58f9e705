using C1.FenleVel.Scripting;
using System.ComponentModel;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents tag with the number of the pages in the document.
	/// </summary>
	public class TagPageCount : TagPage
	{
		#region Constructors

		internal TagPageCount()
		{
		}

		#endregion Constructors
		
		#region Overriden methods

		protected override string GetName()
		{
			return "PageCount";
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override object GetPageValue(C1Page page)
		{
			// Read from the page being evaluated rather than from the document.
			return page.PageCount;
		}
		#endregion Overriden methods


	}
}
