/*
 * Edits an XML file in place. Each call loads the file, changes the nodes selected by an XPath
 * expression, and saves the whole document back. Calls share no state, so each one reads the
 * latest saved file and rewrites it completely.
 */
using System.Collections.Generic;
using System.Xml;

namespace SelsaRo.U8.OrderCenter.CommonCls.CommonMethod
{
    /// <summary>
    /// 按XPath修改xml配置文件
    /// </summary>
    public static class XMLNewHelper
    {
        /// <summary>
        /// 在xpath选中的节点下新建子节点，并写入文本和属性
        /// </summary>
        public static void CreateXmlNodeByXPath(string xmlFileName, string xpath, string xmlNodeName, string innerText, Dictionary<string, string> attributes)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlFileName);
            XmlNode parent = doc.SelectSingleNode(xpath);
            // If the XPath matches nothing, the file is neither changed nor saved. If it matches
            // several nodes, only the first in document order gets the new child.
            if (parent == null)
            {
                return;
            }
            XmlElement node = doc.CreateElement(xmlNodeName);
            node.InnerText = innerText;
            foreach (KeyValuePair<string, string> attr in attributes)
            {
                node.SetAttribute(attr.Key, attr.Value);
            }
            parent.AppendChild(node);
            doc.Save(xmlFileName);
        }

        /// <summary>
        /// Builds a one-entry attribute dictionary and delegates to the overload above.
        /// </summary>
        public static void CreateXmlNodeByXPath(string xmlFileName, string xpath, string xmlNodeName, string innerText, string xmlAttributeName, string value)
        {
            CreateXmlNodeByXPath(xmlFileName, xpath, xmlNodeName, innerText, new Dictionary<string, string>() { { xmlAttributeName, value } });
        }

        /// <summary>
        /// 删除xpath选中的全部节点
        /// </summary>
        public static void DeleteXmlNodeByXPath(string xmlFileName, string xpath)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlFileName);
            foreach (XmlNode node in doc.SelectNodes(xpath))
            {
                node.ParentNode.RemoveChild(node);
            }
            // The file is saved even when the XPath matched no nodes.
            doc.Save(xmlFileName);
        }
    }
}
