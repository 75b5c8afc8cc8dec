// 替身(stand-in)：MSXML2 COM 互操作程序集（本机无 MSXML COM 服务器）。
// 以 System.Xml.XmlDocument 实现同名接口；带前缀的名字按文档中声明的 xmlns 解析，与 MSXML 的用法一致。
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Xml;

namespace MSXML2
{
    /// <summary>
    /// Only a small subset of the MSXML node members is declared here; members such as nodeName,
    /// removeChild or parentNode are absent.
    /// </summary>
    [ComImport, Guid("8BFA7138-2059-40C6-91D2-8560EA0AC591")]
    public interface IXMLDOMNode
    {
        object nodeValue { get; set; }
        string text { get; }
        string xml { get; }
        IXMLDOMNamedNodeMap attributes { get; }
        IXMLDOMNodeList childNodes { get; }
        IXMLDOMNode appendChild(IXMLDOMNode newChild);
        IXMLDOMNodeList selectNodes(string queryString);
        IXMLDOMNode selectSingleNode(string queryString);
    }

    [ComImport, Guid("6842715B-6FE6-46AE-A780-F5A504783D49")]
    public interface IXMLDOMElement : IXMLDOMNode
    {
        object getAttribute(string name);
        void setAttribute(string name, object value);
        IXMLDOMNodeList getElementsByTagName(string tagName);
    }

    [ComImport, Guid("853E05E6-DA25-4CBD-9C97-4DDDBEE49E1F")]
    public interface IXMLDOMDocument : IXMLDOMNode
    {
        IXMLDOMElement documentElement { get; }
        bool loadXML(string bstrXML);
        IXMLDOMElement createElement(string tagName);
        IXMLDOMNodeList getElementsByTagName(string tagName);
    }

    [ComImport, Guid("74F79251-35C2-41BC-92FB-AA3225CEF255")]
    public interface IXMLDOMDocument2 : IXMLDOMDocument
    {
    }

    [ComImport, Guid("62769884-9238-40DF-B795-6A13DACD0DB5"), CoClass(typeof(DOMDocumentClass))]
    public interface DOMDocument : IXMLDOMDocument2
    {
    }

    [ComImport, Guid("A5E76082-E33D-4FD7-B6D9-EE30081421DF")]
    public interface IXMLDOMNodeList : IEnumerable
    {
        int length { get; }
        IXMLDOMNode get_item(int index);
        IXMLDOMNode this[int index] { get; }
    }

    [ComImport, Guid("08FA392C-0CFF-414E-832C-9AB6516F36FB")]
    public interface IXMLDOMNamedNodeMap
    {
        IXMLDOMNode getNamedItem(string name);
    }

    /// <summary>各种节点共用的实现</summary>
    public abstract class DOMNodeBase : IXMLDOMNode
    {
        internal abstract XmlNode Node { get; }

        internal XmlDocument Doc
        {
            get { return Node as XmlDocument ?? Node.OwnerDocument; }
        }

        /// <summary>
        /// Every non-null node is wrapped as the element class, including attribute, text and
        /// document nodes, whereas MSXML returns an object of the matching node type.
        /// </summary>
        internal static IXMLDOMNode Wrap(XmlNode n)
        {
            return n == null ? null : new DOMElementClass(n);
        }

        /// <summary>文档里声明过的前缀都可用于查询（如 //rs:data、z:row）</summary>
        internal XmlNamespaceManager Namespaces()
        {
            XmlNamespaceManager ns = new XmlNamespaceManager(Doc.NameTable);
            foreach (XmlElement e in Doc.GetElementsByTagName("*"))
            {
                foreach (XmlAttribute a in e.Attributes)
                {
                    // Namespaces() rebuilds this table on every query by scanning all elements in
                    // document order, and the first declaration of a prefix wins, so a prefix
                    // declared twice with different URIs resolves to the earlier one.
                    if (a.Prefix == "xmlns" && ns.LookupNamespace(a.LocalName) == null) ns.AddNamespace(a.LocalName, a.Value);
                }
            }
            return ns;
        }

        public object nodeValue
        {
            get { return Node.Value; }
            set { Node.Value = Convert.ToString(value); }
        }

        public string text
        {
            get { return Node.InnerText; }
        }

        public string xml
        {
            get { return Node.OuterXml; }
        }

        public IXMLDOMNamedNodeMap attributes
        {
            get { return Node.Attributes == null ? null : new DOMNamedNodeMapClass(Node.Attributes); }
        }

        public IXMLDOMNodeList childNodes
        {
            get { return new DOMNodeListClass(Node.ChildNodes); }
        }

        public IXMLDOMNode appendChild(IXMLDOMNode newChild)
        {
            XmlNode child = ((DOMNodeBase)newChild).Node;
            // 与 MSXML 一样允许插入别的文档里的节点
            if (child.OwnerDocument != Doc) child = Doc.ImportNode(child, true);
            return Wrap(Node.AppendChild(child));
        }

        public IXMLDOMNodeList selectNodes(string queryString)
        {
            return new DOMNodeListClass(Node.SelectNodes(queryString, Namespaces()));
        }

        public IXMLDOMNode selectSingleNode(string queryString)
        {
            return Wrap(Node.SelectSingleNode(queryString, Namespaces()));
        }

        public IXMLDOMNodeList getElementsByTagName(string tagName)
        {
            XmlNodeList list = Node is XmlDocument ? ((XmlDocument)Node).GetElementsByTagName(tagName) : ((XmlElement)Node).GetElementsByTagName(tagName);
            return new DOMNodeListClass(list);
        }
    }

    public class DOMDocumentClass : DOMNodeBase, DOMDocument
    {
        private readonly XmlDocument doc = new XmlDocument();

        internal override XmlNode Node
        {
            get { return doc; }
        }

        public IXMLDOMElement documentElement
        {
            get { return (IXMLDOMElement)Wrap(doc.DocumentElement); }
        }

        /// <summary>与 MSXML 相同：解析失败返回 false，文档清空</summary>
        public bool loadXML(string bstrXML)
        {
            try
            {
                doc.LoadXml(bstrXML);
                return true;
            }
            catch (XmlException)
            {
                doc.RemoveAll();
                return false;
            }
        }

        /// <summary>带前缀的名字取文档中该前缀声明的命名空间</summary>
        public IXMLDOMElement createElement(string tagName)
        {
            int i = tagName.IndexOf(':');
            string uri = i > 0 && doc.DocumentElement != null ? doc.DocumentElement.GetNamespaceOfPrefix(tagName.Substring(0, i)) : "";
            if (i > 0 && string.IsNullOrEmpty(uri)) uri = Namespaces().LookupNamespace(tagName.Substring(0, i)) ?? "";
            return new DOMElementClass(doc.CreateElement(tagName, uri));
        }
    }

    internal class DOMElementClass : DOMNodeBase, IXMLDOMElement
    {
        private readonly XmlNode node;

        internal DOMElementClass(XmlNode node)
        {
            this.node = node;
        }

        internal override XmlNode Node
        {
            get { return node; }
        }

        /// <summary>没有该属性时与 MSXML 一样返回空值（VT_NULL 即 DBNull）</summary>
        public object getAttribute(string name)
        {
            XmlAttribute a = node.Attributes[name];
            return a == null ? (object)DBNull.Value : a.Value;
        }

        public void setAttribute(string name, object value)
        {
            XmlAttribute a = node.Attributes[name];
            if (a == null)
            {
                a = Doc.CreateAttribute(name);
                node.Attributes.Append(a);
            }
            a.Value = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    internal class DOMNodeListClass : IXMLDOMNodeList
    {
        private readonly XmlNodeList list;

        internal DOMNodeListClass(XmlNodeList list)
        {
            this.list = list;
        }

        public int length
        {
            get { return list.Count; }
        }

        public IXMLDOMNode get_item(int index)
        {
            return DOMNodeBase.Wrap(list[index]);
        }

        public IXMLDOMNode this[int index]
        {
            get { return get_item(index); }
        }

        public IEnumerator GetEnumerator()
        {
            foreach (XmlNode n in list) yield return DOMNodeBase.Wrap(n);
        }
    }

    internal class DOMNamedNodeMapClass : IXMLDOMNamedNodeMap
    {
        private readonly XmlAttributeCollection map;

        internal DOMNamedNodeMapClass(XmlAttributeCollection map)
        {
            this.map = map;
        }

        public IXMLDOMNode getNamedItem(string name)
        {
            return DOMNodeBase.Wrap(map[name]);
        }
    }
}
