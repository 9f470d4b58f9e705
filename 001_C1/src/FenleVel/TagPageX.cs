using C1.FenleVel.Scripting;
using System.ComponentModel;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents tag with the horisontal number of the current page.
	/// </summary>
	public class TagPageX : TagPage
	{
		#region Constructors

		internal TagPageX()
		{
		}

		#endregion Constructors
		
		#region Overriden methods

		protected override string GetName()
		{
			return "PageX";
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override object GetPageValue(C1Page page)
		{
			// X is zero-based, so the first column of pages shows as 1.
			return page.X + 1;
		}
		#endregion Overriden methods


	}
}
