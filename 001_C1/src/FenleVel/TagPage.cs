/*
 * Base for system tags computed from the script context's current page. Subclasses supply only
 * GetPageValue, and GetValue calls it only when a page exists; otherwise it reports a page
 * dependency and no usable value.
 */
using System.ComponentModel;
using C1.FenleVel.Scripting;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents base class for tags related to the current page.
	/// </summary>
	public abstract class TagPage : TagSys
	{
		#region Constructors

		internal TagPage()
		{
		}

		#endregion Constructors

		#region Protected methods

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected abstract object GetPageValue(C1Page page);

		#endregion Protected methods

        #region Internal Methods

		internal override bool GetValue(IScriptContext context, out object value, out DependenciesEnum dependencies)
		{
			if (context.Page == null)
			{
				dependencies = DependenciesEnum.DependsOnPage;
				// Placeholder text only; the false return marks it as not a real value, so
				// TagSys.Value throws PageNotAvailableException.
				value = "XXX";
				return false;
			}

			dependencies = DependenciesEnum.None;
			value = GetPageValue(context.Page);
			return true;
		}

        #endregion

    }
}
