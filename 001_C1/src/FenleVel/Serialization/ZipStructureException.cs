using System;

namespace C1.FenleVel.Serialization
{
	/// <summary>
	/// Represents the "exception for the stream to be opened, such as ZIP structure is invalid(broken or denied)".
	/// </summary>
	public class ZipStructureException : Exception
	{
		/// <summary>
		/// The constructor is internal, so this exception is only created inside this assembly and
		/// always wraps the underlying failure as its inner exception.
		/// </summary>
		internal ZipStructureException(string message, Exception innerException) : base(message, innerException) { }
	}
}
