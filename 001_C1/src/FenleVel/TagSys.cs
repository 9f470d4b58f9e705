using System;
using System.Drawing.Design;
using System.Xml.Serialization;
using System.Windows.Forms;
using C1.FenleVel.Localization;
using C1.FenleVel.Scripting;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents system tag.
	/// </summary>
	public abstract class TagSys : TagBase
    {
		#region Abstract methods

		/// <summary>
		/// Gets system tag name.
		/// </summary>
		/// <returns>Tag name.</returns>
		protected abstract string GetName();

		#endregion Abstract methods

		#region Constructors

		internal TagSys()
		{
			// Runs before the derived constructor body, so GetName must return a constant and not
			// depend on any instance state. SetNameInt is used because SetName always throws for
			// system tags.
			SetNameInt(GetName());
		}

		#endregion Constructors
		
		#region Overriden methods and properties

		/// <summary>
		/// Assigns another tag to this tag.
		/// </summary>
		/// <param name="source">Source tag.</param>
		public override void AssignFrom(NamedCollectionItem source)
		{
		}

		/// <summary>
		/// Gets or sets the value of the system tag.
		/// The property cannot be set.
		/// </summary>
		public override object Value
		{
			get
			{
				TelviLor document = Document;
				if (document == null)
				{
					return null;
				}
			
				// obtain value:
				DependenciesEnum dependencies;
				object value;
				// Uses the script context that is current at the moment of reading, so the same
				// tag can give different values on different pages.
				if (GetValue(document.ScriptEngine.CurrentScriptContext, out value, out dependencies))
				{
					return value;
				}

				// no value => throw where needed:
                if ((dependencies & DependenciesEnum.DependsOnUsageInfo) != 0)
				{
					throw new C1.FenleVel.Scripting.ScriptEngineBase.UsageInfoNotAvailableException();
				}
				if ((dependencies & DependenciesEnum.DependsOnDataBinding) != 0)
				{
					throw new C1.FenleVel.Scripting.ScriptEngineBase.DataBindingNotAvailableException();
				}
				if ((dependencies & DependenciesEnum.DependsOnPage) != 0)
				{
					throw new C1.FenleVel.Scripting.ScriptEngineBase.PageNotAvailableException();
				}

				// no value-exception specified:
				return null;
			}
			// System tag values are computed and always read-only.
			set
			{
				throw new Exception(String.Format(Strings.TagSys.Errors.ValueCantBeChanged, GetName()));
			}
		}
		#endregion Overriden methods and properties

		#region Protected methods

		/// <summary>
		/// The name of the tag cannot be changed. Method always throws an exception.
		/// </summary>
		/// <param name="newName">New name.</param>
		protected override void SetName(string newName)
		{
			// The name is fixed by GetName, so renaming always fails.
			throw new Exception(String.Format(C1.FenleVel.Localization.Strings.TagSys.Errors.NameCantBeChanged, GetName()));
		}
		#endregion Protected methods
    }
}
