using System.IO;
using System.Xml;

namespace C1.ElbeLio.Objects
{
    /// <summary>
    /// An empty content object which doesn't present in XML.
    /// </summary>
    internal class RtfEmpty : RtfObject
	{
		/// <summary>
		/// Gets or sets a value indicating whether object is empty.
		/// </summary>
		public override bool IsEmpty
		{
			get
			{
				return true;
			}
		}

		internal override void Read(RtfReader reader)
		{
		}

		internal override void Write(RtfWriter writer)
		{
		}

		internal override void Read(XmlReader reader)
		{
		}

		internal override void Write(XmlWriter writer)
		{
		}

		internal override void Read(TextReader reader)
		{
		}

		internal override void Write(TextWriter writer)
		{
		}

		/// <summary>
		/// Returns an empty string.
		/// </summary>
		public override string ToString()
		{
			return "";
		}
	}
}
