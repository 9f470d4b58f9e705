using System.ComponentModel;
using System.Xml.Serialization;
using System.Windows.Forms;
using C1.FenleVel.Serialization;
using C1.FenleVel.Localization;
using C1.FenleVel.Scripting;

namespace C1.FenleVel
{
	/// <summary>
	/// Base class for all tags.
	/// </summary>
	[C1ClassSerialization(true)]
    public abstract class TagBase : NamedCollectionItem
    {
		#region Abstract methods and properties

		/// <summary>
		/// Gets or sets the value of a tag.
		/// </summary>
		public abstract object Value
		{
			get;
			set;
		}

		internal abstract bool GetValue(IScriptContext context, out object value, out DependenciesEnum dependencies);

		#endregion Abstract methods and properties
		
		#region Constructor

		internal TagBase()
		{
		}

		#endregion Constructor

		#region Properties

		/// <summary>
		/// Gets the parent document.
		/// </summary>
		[Browsable(false)]
		public TelviLor Document
		{
			// Null while the tag is not in a collection or when the collection's owner is not a
			// document.
			get { return Owner == null ? null : Owner.Owner as TelviLor; }
		}

		#endregion Properties
    }
}
