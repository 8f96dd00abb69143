using System.Xml;

namespace TeldaRo.Classes.General
{
	/// <summary>
	/// An XML document whose XPath queries know the prefix x for the document's default namespace and
	/// every prefix that the root element declares.
	/// </summary>
	public class clsXml
	{
		private XmlDocument m_Doc = new XmlDocument();
		private XmlNamespaceManager m_NsMgr;

		public string XmlStream
		{
			get { return m_Doc.OuterXml; }
			set
			{
				m_Doc.LoadXml(value);
				m_NsMgr = new XmlNamespaceManager(m_Doc.NameTable);
				foreach (XmlAttribute attr in m_Doc.DocumentElement.Attributes)
				{
					if (attr.Prefix == "xmlns")
						m_NsMgr.AddNamespace(attr.LocalName, attr.Value);
					else if ((attr.Name == "xmlns") && (attr.Value != ""))
						m_NsMgr.AddNamespace("x", attr.Value);
				}
			}
		}

		/// <summary>
		/// Throws an XPathException when the query uses a prefix that is not bound.
		/// </summary>
		public XmlNode SelectSingleNode(string xpath)
		{
			return m_Doc.SelectSingleNode(xpath, m_NsMgr);
		}
	}
}
