using C1.FenleVel.Scripting;
using System.ComponentModel;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents tag with the index of the current page.
	/// </summary>
	public class TagPageNo : TagPage
	{
		#region Constructors

		internal TagPageNo()
		{
		}

		#endregion Constructors
		
		#region Overriden methods

		protected override string GetName()
		{
			return "PageNo";
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override object GetPageValue(C1Page page)
		{
			// Returned exactly as stored on the page, with no offset added.
			return page.PageNo;
		}
		#endregion Overriden methods


	}
}
