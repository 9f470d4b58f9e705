/*
 * Helpers for reading bound data. They include null checks that treat DBNull like null, and field
 * lookups by name over DataRowView, DataRow and DbDataReader that return null for unknown names.
 * They also include loaders that fill a System.Data.DataSet from an XML file. The loaders first
 * pass the file through PrepareXml, which copies it node by node into memory and drops elements
 * declaring an XHTML default namespace. When that copy cannot be made, they read the original file
 * directly. CreateDataSet gives both loaders the same settings.
 */
using System;
using System.ComponentModel;
using C1.FenleVel.Localization;
using System.Xml;
using System.IO;
using System.Data;
using System.Data.Common;
using System.Globalization;

namespace C1.FenleVel.DataBinding
{
	/// <summary>
	/// Helper methods used by databinding.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class DatabindingUtils
	{
        /// <summary>
		/// Checks if a given value is NULL.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static bool IsNull(object value)
        {
            // Database nulls arrive as DBNull.Value rather than null, so both count as null. The
            // null that GetFieldValue returns for an unknown name counts as well.
            return value == null || value is System.DBNull;
		}

        [EditorBrowsable(EditorBrowsableState.Never)]
		public static object GetFieldValue(DataRowView dataRowView, string fieldName)
		{
            // Checking for the column first returns null for an unknown name instead of letting
            // the indexer throw. A present column with no value still yields DBNull.
            if (dataRowView.Row.Table.Columns.IndexOf(fieldName) == -1)
                return null;
			return dataRowView[fieldName];
		}

        [EditorBrowsable(EditorBrowsableState.Never)]
		public static object GetFieldValue(DataRow dataRow, string fieldName)
		{
            if (dataRow.Table.Columns.IndexOf(fieldName) == -1)
                return null;
			return dataRow[fieldName];
		}

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static object GetFieldValue(DbDataReader dataReader, string fieldName)
		{
            // Scans the columns in order and returns the value of the first one whose name equals
            // fieldName under ordinal string equality, or null if none does.
            for (int i = 0; i < dataReader.FieldCount; i++)
            {
                if (dataReader.GetName(i) == fieldName)
                    return dataReader.GetValue(i);
            }
            return null;
		}

        /// <summary>
        /// Returns a rewound MemoryStream holding a filtered copy of the file. It returns null when
        /// the file cannot be opened or parsed, or when it contains a node type this copier does
        /// not handle. Callers treat null as a signal to read the file directly.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
		public static Stream PrepareXml(string fileName)
		{
            try
            {
                using (FileStream fileStream = new FileStream(fileName, FileMode.Open))
                using (XmlTextReader xr = new XmlTextReader(fileStream))
                {
                    // With no resolver, DTDs and other external references named in the file are
                    // not fetched while reading.
                    xr.XmlResolver = null;
                    // done marks a successful copy. Until it is set, the finally block disposes
                    // result, so every early null return and every exception releases the memory
                    // stream. A successful call hands the stream to the caller.
                    bool done = false;
                    MemoryStream result = new MemoryStream();
                    XmlTextWriter writer = null;
                    try
                    {
                        while (xr.Read())
                        {
                            // The writer is created on the first node because the reader's
                            // Encoding is known only once reading has started. This way the copy
                            // keeps the source encoding.
                            if (writer == null)
                                writer = new XmlTextWriter(result, xr.Encoding);
                            switch (xr.NodeType)
                            {
                                case XmlNodeType.CDATA:
                                    {
                                        writer.WriteCData(xr.Value);
                                        break;
                                    }
                                case XmlNodeType.Comment:
                                    {
                                        writer.WriteComment(xr.Value);
                                        break;
                                    }
                                // These node kinds abort the copy with null and send callers back
                                // to the unmodified file. They include a DOCTYPE declaration,
                                // entity references, and whitespace under xml:space preserve.
                                case XmlNodeType.DocumentFragment:
                                case XmlNodeType.Document:
                                case XmlNodeType.DocumentType:
                                case XmlNodeType.Entity:
                                case XmlNodeType.EndEntity:
                                case XmlNodeType.EntityReference:
                                case XmlNodeType.Notation:
                                case XmlNodeType.SignificantWhitespace:
                                    {
                                        return null;
                                    }
                                case XmlNodeType.None:
                                    {
                                        return null;
                                    }
                                case XmlNodeType.Element:
                                    {
                                        string ns = xr.Prefix;
                                        string name = xr.LocalName;
                                        string nsuri = xr.NamespaceURI;
                                        bool iee = xr.IsEmptyElement;
                                        bool skip = false;
                                        // Only a plain xmlns attribute counts, compared in lower
                                        // case. xmlns="...XHTML..." marks the element for
                                        // skipping, but a prefixed declaration such as xmlns:h
                                        // does not, because its Name is not exactly xmlns.
                                        while (xr.MoveToNextAttribute())
                                        {
                                            string attr = xr.Name.ToLower();
                                            string val = xr.Value.ToLower();
                                            if (attr == "xmlns" && val.Contains("xhtml"))
                                            {
                                                skip = true;
                                                break;
                                            }
                                        }
                                        if (skip)
                                        {
                                            // The reader is left on the last node of the skipped
                                            // subtree, so the loop's next read reaches the node
                                            // after it. The skipped element itself is never
                                            // written.
                                            xr.MoveToElement();
                                            if (!iee)
                                            {
                                                int depth = xr.Depth;
                                                while (xr.Read() && xr.Depth > depth) { }
                                            }
                                        }
                                        else
                                        {
                                            // Moves back to the first attribute, because the scan
                                            // above left the reader on the last one.
                                            // WriteAttributes then copies every attribute,
                                            // defaults included. With no attributes the reader
                                            // stays on the element and nothing is copied.
                                            xr.MoveToFirstAttribute();
                                            writer.WriteStartElement(ns, name, nsuri);
                                            writer.WriteAttributes(xr, true);
                                            // An empty element produces no EndElement node, so it
                                            // is closed here.
                                            if (iee)
                                                writer.WriteEndElement();
                                        }
                                        break;
                                    }
                                case XmlNodeType.EndElement:
                                    {
                                        writer.WriteEndElement();
                                        break;
                                    }
                                case XmlNodeType.ProcessingInstruction:
                                    {
                                        writer.WriteProcessingInstruction(xr.Name, xr.Value);
                                        break;
                                    }
                                case XmlNodeType.Text:
                                    {
                                        writer.WriteString(xr.Value);
                                        break;
                                    }
                                case XmlNodeType.Whitespace:
                                    {
                                        writer.WriteWhitespace(xr.Value);
                                        break;
                                    }
                                case XmlNodeType.XmlDeclaration:
                                    {
                                        // Rebuilt as raw text from the reader's name and value:
                                        // name xml and value version="1.0" give <?xml
                                        // version="1.0"?>.
                                        writer.WriteRaw(string.Format("<?{0} {1}?>", xr.Name, xr.Value));
                                        break;
                                    }
                                default:
                                    {
                                        return null;
                                    }
                            }
                        }
                        // Flushes the writer's buffer into result before rewinding. The writer is
                        // not closed, because closing it would also close result.
                        writer.Flush();
                        done = true;
                        result.Seek(0, SeekOrigin.Begin);
                        return result;
                    }
                    finally
                    {
                        if (!done)
                            result.Dispose();
                    }
                }
            }
            catch
            {
                // Any failure, such as a missing file or malformed XML, yields null so callers
                // fall back to reading the file by path.
                return null;
            }
		}

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static System.Data.DataSet CreateDataSet()
        {
            System.Data.DataSet data = new System.Data.DataSet();
            data.Locale = CultureInfo.InvariantCulture;
            data.Locale = CultureInfo.CurrentCulture;
            // With constraints off, loaded rows that break keys or relations do not throw during
            // ReadXml.
            data.EnforceConstraints = false;
            return data;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static System.Data.DataSet ReadXmlDataSet(string fileName)
        {
            System.Data.DataSet data = CreateDataSet();
            Stream stream = PrepareXml(fileName);
            // A null stream means the filtered copy was unavailable, so the file is read by path
            // with nothing removed.
            if (stream == null)
                data.ReadXml(fileName);
            else
                data.ReadXml(stream);
            return data;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static System.Data.DataSet ReadXmlSchema(string fileName)
        {
            System.Data.DataSet data = CreateDataSet();
            // Uses the same fallback as ReadXmlDataSet, but only the schema is loaded into the
            // empty data set.
            Stream stream = PrepareXml(fileName);
            if (stream == null)
                data.ReadXmlSchema(fileName);
            else
                data.ReadXmlSchema(stream);
            return data;
        }
	}
}
