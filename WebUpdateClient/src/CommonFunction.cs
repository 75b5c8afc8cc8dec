/*
 * Reads the update request type and the update service address from EBSpusConfig.xml in the
 * application's startup folder, loading the file again on every call.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace WebUpdateClient
{
    /// <summary>
    /// 升级请求的公共设置，读取 EBSpusConfig.xml
    /// </summary>
    public class CommonFunction
    {
        /// <summary>
        /// 请求类型：EBServerCSC 客户端请求，EBServerCSS 服务端请求（requesttype 默认 CSC，服务器端安装时改为 CSS）
        /// </summary>
        public static string GetRequesType()
        {
            // A requesttype value of " csc" becomes "EBServerCSC", which GetRequestURL then uses
            // as the element name under configuration.
            return "EBServer" + ReadValue("/configuration/requesttype").Trim().ToUpper();
        }

        /// <summary>
        /// 升级服务地址：请求类型下 othersetting/ussurl
        /// </summary>
        public static string GetRequestURL()
        {
            return ReadValue("/configuration/" + GetRequesType() + "/othersetting/ussurl").Trim();
        }

        private static string ReadValue(string xpath)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, the load does not fetch external DTDs or entities.
            doc.XmlResolver = null;
            doc.Load(Application.StartupPath + "\\" + "EBSpusConfig.xml");
            return ((XmlElement)doc.SelectSingleNode(xpath)).GetAttribute("value");
        }
    }
}
