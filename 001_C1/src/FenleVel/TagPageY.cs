using C1.FenleVel.Scripting;
using System.ComponentModel;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents tag with the vertivcal number of the current page.
	/// </summary>
	public class TagPageY : TagPage
	{
		#region Constructors

		internal TagPageY()
		{
		}

		#endregion Constructors
		
		#region Overriden methods

		protected override string GetName()
		{
			return "PageY";
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override object GetPageValue(C1Page page)
		{
			// Y is zero-based, so the first row of pages shows as 1.
			return page.Y + 1;
		}
		#endregion Overriden methods


	}
}
