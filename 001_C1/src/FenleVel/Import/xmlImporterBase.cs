/*
 * Adds XML loading and lookup to the import flow. InternalImport loads the file named by FileName
 * into an XmlDocument and builds a namespace manager over its name table. It then calls the
 * subclass's InternalXmlImport, which reads nodes through SelectSingleNode, SelectNodes, GetString
 * and GetInt. Those helpers rewrite each path so that unprefixed steps take the default namespace
 * prefix. The loaded document is shared state that lives only while InternalXmlImport runs.
 */
using System;
using System.Text;
using System.Xml;
using System.Globalization;

using C1.FenleVel.Localization;

namespace C1.FenleVel.Import
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal abstract class XmlImporterBase : ImporterBase
    {
        protected string m_fileName;
        protected XmlDocument m_xmlDocument;
        protected XmlNamespaceManager m_xmlNamespaceManager;

        // import
        protected override void InternalImport()
        {
            try
            {
                m_xmlDocument = new XmlDocument();
                // With a null resolver, no external DTDs or entities are fetched while loading.
                m_xmlDocument.XmlResolver = null;
                m_xmlDocument.PreserveWhitespace = false;
                m_xmlDocument.Load(m_fileName);
                m_xmlNamespaceManager = new XmlNamespaceManager(m_xmlDocument.NameTable);
            }
            catch (Exception e)
            {
                // Any load failure becomes a single Fatal warning carrying the file name and the
                // exception text, and the subclass import is skipped.
                AddWarning(WarningLevel.Fatal, Strings.XmlImporterBase.CantLoadXmlDocument, m_fileName, e.Message);
                return;
            }
            try
            {
                InternalXmlImport();
            }
            finally
            {
                // Runs even if InternalXmlImport throws, so the document is released; the base
                // Clear does not reset the namespace manager.
                Clear();
            }
        }
        protected abstract void InternalXmlImport();

        protected virtual string GetDefaultNamespace()
        {
            return null;
        }

        /// <summary>
        /// Splits on either kind of slash, prefixes each step that has no colon with the default
        /// namespace and a colon, and rejoins the steps with '/'. With default "ns", "a/b:c\d"
        /// becomes "ns:a/b:c/ns:d".
        /// </summary>
        private string CheckXPath(string xpath)
        {
            StringBuilder res = new StringBuilder();
            string[] ss = xpath.Split('/', '\\');
            for (int i = 0; i < ss.Length; i++)
            {
                int k = ss[i].IndexOf(':');
                if (i > 0)
                {
                    res.Append('/');
                }
                if (k < 0)
                {
                    res.Append(GetDefaultNamespace());
                    res.Append(':');
                }
                res.Append(ss[i]);
            }
            return res.ToString();
        }

        internal XmlNode SelectSingleNode(XmlNode parentNode, string xpath)
        {
            return parentNode.SelectSingleNode(CheckXPath(xpath), m_xmlNamespaceManager);
        }

        internal XmlNodeList SelectNodes(XmlNode parentNode, string xpath)
        {
            return parentNode.SelectNodes(CheckXPath(xpath), m_xmlNamespaceManager);
        }

        /// <summary>
        /// Builds a backslash-separated path from the root down, so an element b under a in a
        /// loaded document gives "#document\a\b".
        /// </summary>
        internal string GetNodePath(XmlNode node)
        {
            StringBuilder res = new StringBuilder(node.Name);
            for (XmlNode n = node.ParentNode; n != null; n = n.ParentNode)
            {
                res.Insert(0, '\\');
                res.Insert(0, n.Name);
            }
            return res.ToString();
        }

        internal string GetString(XmlNode parentNode, string propName, string defaultValue)
        {
            XmlNode node = SelectSingleNode(parentNode, propName);
            return node != null ? node.InnerText : defaultValue;
        }

        /// <summary>
        /// A null node, or text that does not parse, yields defaultValue; NumberStyles.Any with the
        /// invariant culture reads a form like "1,000" as 1000.
        /// </summary>
        internal int GetInt(XmlNode node, int defaultValue)
        {
            int val;
            return (node == null) ? defaultValue : int.TryParse(node.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out val) ? val : defaultValue;
        }

        internal int GetInt(XmlNode parentNode, string propName, int defaultValue)
        {
            return GetInt(SelectSingleNode(parentNode, propName), defaultValue);
        }

        virtual protected void Clear()
        {
            m_xmlDocument = null;
        }

        public string FileName
        {
            get
            {
                return m_fileName;
            }
            set
            {
                m_fileName = value;
            }
        }
    }
}
