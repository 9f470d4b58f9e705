using System;
using System.Collections.Generic;

namespace C1.FenleVel.Serialization
{
	/// <summary>
	/// Represents the exception that is thrown when an error occurs during serialization process.
	/// </summary>
	public class SerializeException : SerializeExceptionBase
	{
		/// <summary>
		/// Adds no members; it lets callers catch serialization failures apart from
		/// DeserializeException while sharing the Log from the base class.
		/// </summary>
		internal SerializeException(List<string> log, string message) : base(log, message) { }
		internal SerializeException(List<string> log, string message, Exception innerException) : base(log, message, innerException) { }
	}
}
