using System;
using System.Collections.Generic;

namespace C1.FenleVel.Serialization
{
	/// <summary>
	/// Represents the base class for serialization exceptions classes.
	/// </summary>
	public abstract class SerializeExceptionBase : Exception
	{
		/// <summary>
		/// The log list is kept as the reference passed in, not copied, and may be null if the
		/// caller passes null.
		/// </summary>
		List<string> _log;

		internal SerializeExceptionBase(List<string> log, string message) : base(message)
		{
			_log = log;
		}
		internal SerializeExceptionBase(List<string> log, string message, Exception innerException) : base(message, innerException)
		{
			_log = log;
		}

		/// <summary>Serialization process log.</summary>
		/// <value>List of strings.</value>
		public List<string> Log
		{
			get { return _log;  }
		}
	}
}
