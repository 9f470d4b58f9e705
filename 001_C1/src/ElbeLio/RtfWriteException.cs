using System;
using System.Security;
using System.Security.Cryptography;
using System.Drawing.Design;

namespace C1.ElbeLio
{
	/// <summary>
	/// This RtfWriteException class is Rtf Write Exception class for Rtf.
	/// </summary>
	internal class RtfWriteException : Exception
	{
		/// <summary>
		/// RtfWriteException constructor
		/// </summary>
		/// <param name="msg">Exception message</param>
		/// <param name="value">Exception source</param>
		public RtfWriteException(string msg, object value) : base(msg)
		{
			Value = value;
		}

		/// <summary>
		/// Source value of the exception
		/// </summary>
		public object Value;
	}
}
