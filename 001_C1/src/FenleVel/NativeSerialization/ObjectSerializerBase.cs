/*
 * Declares the contract for custom object serializers: Serialize writes an object through a
 * C1WriterBase, and Deserialize reads one from a C1ReaderBase.
 */
using System;
using System.Drawing.Imaging;
using C1.FenleVel.Design;
using C1.Zip;
using C1.FenleVel.Serialization;
using Microsoft.Win32;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using C1.FenleVel.Localization;

namespace C1.FenleVel.NativeSerialization
{
	internal abstract class ObjectSerializerBase
	{
		public abstract void Serialize(C1WriterBase writer, object o, bool writeType);
		/// <summary>
		/// The object is passed by ref, so an implementation can hand the object it reads back to
		/// the caller's variable.
		/// </summary>
		public abstract void Deserialize(C1ReaderBase reader, Type type, int refId, ref object o);
	}
}
