using System.Collections;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents a warning generated during rendering.
	/// </summary>
	public class Warning
	{
		private GenerateErrorEnum _code;
		private string _description;
		private object _source;

		/// <summary>
		/// Used only through chaining; every field is set by the public constructor.
		/// </summary>
		private Warning()
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="Warning"/> class.
		/// </summary>
		/// <param name="code">The warning code.</param>
		/// <param name="description">The warning description.</param>
		/// <param name="source">Document item generated a warning.</param>
		public Warning(GenerateErrorEnum code, string description, object source) : this()
		{
			_code = code;
			_description = description;
			_source = source;
		}
		/// <summary>
		/// Gets the warning code.
		/// </summary>
		public GenerateErrorEnum Code
		{
			get
			{
				return _code;
			}
		}
		/// <summary>
		/// Gets the warning information.
		/// </summary>
		public string Description
		{
			get
			{
				// A null description is returned as an empty string, so callers need no null
				// check.
				if (_description != null)
				{
					return _description;
				}
				return string.Empty;
			}
		}
		/// <summary>
		/// Gets the object generated the warning.
		/// </summary>
		public object Source
		{
			get
			{
				return _source;
			}
		}
	}

	/// <summary>
	/// Represents the collection of warnings.
	/// </summary>
	public class WarningCollection : CollectionBase
	{
		/// <summary>
		/// Adds warning to the collection.
		/// </summary>
		/// <param name="item">The warning to add.</param>
		/// <returns>The index of the added warning.</returns>
		public int Add(Warning item) { return InnerList.Add(item); }
		/// <summary>
		/// Gets a Warning at a particular index.
		/// </summary>
		public Warning this[int index]
		{
			get
			{
				// There is no setter. An index out of range throws ArgumentOutOfRangeException.
				return (Warning)InnerList[index];
			}
		}
	}
}
