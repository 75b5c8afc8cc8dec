/*
 * Supplies two helpers for the reference controls. GetDT posts parameters to a URL, keeps the raw
 * reply in PostResult and parses it into a DataTable. LoadConfig picks one filter element by refid
 * from an XML settings file in the application's ConfigFiles folder. GetDT never throws: when the
 * reply code is not 1 it returns an empty table whose columns come from the item captions, and on
 * any exception it returns a table with no columns.
 */
using SelsaRo.U8.OrderCenter.HttpHelper;
using Newtonsoft.Json;
using System.Data;
using System.Xml;
using System;
using SelsaRo.U8.OrderCenter.ReturnJsonResult;
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter
{
    /// <summary>
    /// 公共方法
    /// </summary>
    public class Common
    {
        /// <summary>
        /// 后台返回json信息
        /// </summary>
        public string PostResult { get; private set; }
        /// <summary>
        /// 获取结果集
        /// </summary>
        /// <param name="dataUrl">路径,从菜单配置中获取</param>
        /// <param name="dic">参数</param>
        /// <param name="nodelist">菜单的表头信息</param>
        /// <param name="m_Helper">http连接</param>
        public DataTable GetDT(string dataUrl, Dictionary<string, string> dic, XmlNode nodelist, HttpHelper.HttpHelper m_Helper)
        {
            try
            {
                // The reply is stored before parsing, so callers can still read it when parsing
                // fails.
                this.PostResult = m_Helper.post(dataUrl, "", dic);

                var result = ParseTools.Parsemsg<DataTable>(this.PostResult);
                if (result.code == 1)
                {
                    return result.data;
                }
                else
                {
                    DataTable dt = new DataTable();
                    // Each items/item node must carry a caption attribute, which becomes one
                    // column name; the caller gets the expected layout with no rows.
                    foreach (XmlNode item in nodelist.SelectNodes("items/item"))
                    {
                        DataColumn column = new DataColumn(item.Attributes["caption"].Value);
                        dt.Columns.Add(column);
                    }
                    return dt;
                }

            }
            catch (Exception e)
            {

                return new DataTable();
            }

        }
        //加载配置文件
        public static bool LoadConfig(ref XmlNode mConfigXMLNode, string RefId)
        {
            try
            {
                // An empty id returns false without touching the file.
                if (RefId == "")
                {
                    return false;
                }
                string pathxml = System.Windows.Forms.Application.StartupPath + "\\ConfigFiles\\SelsaRo.U8.OrderCenter.RefCtrlSet.xml";
                if (!System.IO.File.Exists(pathxml))
                {
                    return false;
                }
                XmlDocument doc = new XmlDocument();
                doc.Load(pathxml);
                // The id is placed between double quotes, e.g. abc gives
                // /root/filters/filter[@refid="abc"].
                string path = "/root/filters/filter[@refid=\"" + RefId + "\"]";

                mConfigXMLNode = doc.DocumentElement.SelectSingleNode(path);
                // When no element matches, a message is shown but the method still returns true
                // with mConfigXMLNode null, so callers must check the node rather than the result.
                if (mConfigXMLNode == null)
                {
                    System.Windows.Forms.MessageBox.Show("配置文件中未找到refid为" + RefId + "的参照!");
                }

                return true;
            }
            catch (Exception)
            {

                // Load or XPath errors return false.
                return false;
            }

        }

    }
}
