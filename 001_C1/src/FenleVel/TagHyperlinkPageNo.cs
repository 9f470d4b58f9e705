using System;
using C1.FenleVel.Scripting;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents tag with the number of the page the current hyperlink is refering to.
	/// </summary>
	public class TagHyperlinkPageNo : TagSys
	{
		#region Constructors

		internal TagHyperlinkPageNo()
		{
		}

		#endregion Constructors
		
		#region Overriden methods

		protected override string GetName()
		{
			return "HyperlinkPageNo";
		}

		internal override bool GetValue(IScriptContext context, out object value, out DependenciesEnum dependencies)
		{
			// get link (it's target may have not been resolved):
			C1Hyperlink hyperlink = context.Hyperlink;
			C1LinkTarget target = context.LinkTarget;
			// Outside a hyperlink there is no dependency to report, so Value returns null rather
			// than throwing.
			if (hyperlink == null || target == null)
			{
				value = null;
				dependencies = DependenciesEnum.None;
				return false;
			}

			// resolve it if not done yet:
			int pageNo = target.GetPageNo(context.Page, context.Document);
			// A non-positive page number means the target is not on a page yet; reporting a page
			// dependency lets evaluation be retried once pages exist.
			if (pageNo <= 0)
			{
				value = null;
				dependencies = DependenciesEnum.DependsOnPage;
				return false;
			}

			// return the value:
			value = Convert.ToString(pageNo);
			dependencies = DependenciesEnum.None;
			return true;
		}
		
		#endregion Overriden methods

	}
}
