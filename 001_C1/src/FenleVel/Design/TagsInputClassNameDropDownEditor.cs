using System;
using System.ComponentModel;
using C1.FenleVel.Forms;

namespace C1.FenleVel.Design
{
	/// <summary>
	/// Provides a list of <see cref="TagsInputFormBase"/> handler classes inside the project.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class TagsInputClassNameDropDownEditor : DropDownFormClassNameEditor
	{
		#region DropDownFormClassNameEditor

		/// <summary>
		/// Returns the name of the base form for this type.
		/// </summary>
		/// 
		/// <param name="context">
		/// <see cref="ITypeDescriptorContext"/>
		/// </param>
		///  
		/// <param name="provider">
		/// <see cref="IServiceProvider"/>
		/// </param>
		/// 
		/// <param name="instance">
		/// The property value.
		/// </param>
		/// 
		/// <returns>
		/// The name of the base form.
		/// </returns>
		protected override string GetBaseFormClassNameEx(ITypeDescriptorContext context, IServiceProvider provider, object instance)
		{
			// Only classes derived from TagsInputFormBase are offered in the project's class-name
			// list.
			return typeof(TagsInputFormBase).FullName;
		}

		#endregion DropDownFormClassNameEditor
	}
}
