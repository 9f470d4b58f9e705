/*
 * Holds a document either as an open stream or as bytes with a file name, depending on which
 * constructor was used. Ext gives the extension, which subclasses can override.
 */
using System.Drawing.Imaging;
using System.IO;
using C1.FenleVel.Design;
using C1.Zip;
using C1.FenleVel.Serialization;
using Microsoft.Win32;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using C1.FenleVel.Localization;

namespace C1.FenleVel.Serialization
{
	#region Utils
	internal class DocumentData
	{
		public byte[] Data;
		public string FileName;
		public Stream Stream;

		public DocumentData(Stream stream)
		{
			Stream = stream;
		}

		public DocumentData(byte[] data, string fileName)
		{
			Data = data;
			FileName = fileName;
		}

		public virtual string Ext
		{
			get { return "c1db"; }
		}
	}
	#endregion //Utils
}
