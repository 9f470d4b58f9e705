using System;
using System.Collections.Generic;

namespace C1.FenleVel.Serialization
{
	/// <summary>
	/// Represents the exception that is thrown when an error occurs during deserialization process.
	/// </summary>
	public class DeserializeException : SerializeExceptionBase
	{
		private int _lineNumber;
		private int _linePosition;

		/// <summary>
		/// -1 marks an unknown location; LineNumber and LinePosition return -1 when created through
		/// this overload.
		/// </summary>
		internal DeserializeException(List<string> log, string message) : this(log, -1, -1, message) { }
		/// <summary>
		/// lineNumber and linePosition are stored exactly as given, with no range check.
		/// </summary>
		internal DeserializeException(List<string> log, int lineNumber, int linePosition, string message) : base(log, message)
		{
			_lineNumber = lineNumber;
			_linePosition = linePosition;
		}
		internal DeserializeException(List<string> log, int lineNumber, int linePosition, string message, Exception innerException) : base(log, message, innerException)
		{
			_lineNumber = lineNumber;
			_linePosition = linePosition;
		}

		/// <summary>Returns line number where the error occurs.</summary>
		/// <value>Integer value reated to line number property.</value>
		public int LineNumber
		{
			// The value is -1 when the position was not known.
			get { return _lineNumber; }
		}

		/// <summary>Returns line position where the error ocurs.</summary>
		/// <value>Integer value related to line position property.</value>
		public int LinePosition
		{
			get { return _linePosition; }
		}
	}
}
