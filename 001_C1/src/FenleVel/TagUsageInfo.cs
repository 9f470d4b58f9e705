/*
 * Base for system tags read from the document's UsageInfo. GetValue calls GetSubstitutionValue
 * while the document is generating and GetUsageInfoValue otherwise, so each subclass defines both.
 */
using System.ComponentModel;
using C1.FenleVel.Scripting;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents base class for tags copied from UsageInfo.
	/// </summary>
	public abstract class TagUsageInfo : TagSys
	{
		#region Constructors

		internal TagUsageInfo()
		{                                            
		}

		#endregion Constructors

		#region Protected methods

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected abstract object GetUsageInfoValue(UsageInfo usageInfo);

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected abstract object GetSubstitutionValue(UsageInfo usageInfo);

		#endregion Protected methods

		#region Internal methods

		internal override bool GetValue(IScriptContext context, out object value, out DependenciesEnum dependencies)
		{
			// While generating, the substitution value is filled in but false is returned with a
			// usage-info dependency, so TagSys.Value throws UsageInfoNotAvailableException instead
			// of returning it.
			if (context.Document.IsGenerating)
			{
				dependencies = DependenciesEnum.DependsOnUsageInfo;
				value = GetSubstitutionValue(context.Document.UsageInfo);
				return false;
			}

			dependencies = DependenciesEnum.None;
			value = GetUsageInfoValue(context.Document.UsageInfo);
			return true;
		}

		#endregion Internal methods
	}
}
