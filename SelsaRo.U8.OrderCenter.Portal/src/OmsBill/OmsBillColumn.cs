/*
 * Builds the column-layout descriptors for a bill list and fills each one's DataTable, either from
 * local XML cache files under StartupPath/SelectFieldInfo or from view XML returned by
 * PubFuncYH.OmsGetView. GetOmsColumnSetting creates the descriptors, each with an empty DataTable.
 * HasCacheFile then decides between ReadCacheFile, which loads every cached file into those
 * tables, and OmsGetViewList. OmsGetViewList fetches one view per billno, uses GetColumnSetXml to
 * cut out the controls of each requested container group, assigns the resulting tables and
 * rewrites the cache. FindOmsColumnKey and FindOmsColumnSetting look up a descriptor's key or
 * table by billtype.
 */
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;
using SelsaRo.U8.OrderCenter.Portal;
using SelsaRo.U8.OrderCenter.Portal.CommonMethod;
using SelsaRo.U8.OrderCenter.Portal.Model;
using SelsaRo.U8.OrderCenter.VoucherControl;

namespace SelsaRo.U8.OrderCenter.Portal.OmsBill
{
    public class OmsBillColumn
    {
        /// <summary>
        /// 获得单据列表的列设置的方案
        /// </summary>
        /// <returns></returns>
        public static List<OmsColumnSetting> GetOmsColumnSetting(CommonCls.Enum.enumCardType _enumCardType)
        {
            // Only SaleOrderList produces descriptors; every other card type returns null, so
            // callers must check before iterating.
            switch (_enumCardType)
            {
                //销售订单-列表
                case CommonCls.Enum.enumCardType.SaleOrderList:
                    // Each key is billno, schamegroup and billtype joined by underscores, e.g.
                    // "ec_tradevouch" + "_" + "ec_tradevouch_body_page_base_data" + "_" + "body",
                    // and it also names the cache file. Each columnset starts as an empty
                    // DataTable so that ReadCacheFile has a table to read into.
                    List<OmsColumnSetting> omsColumnSettings = new List<OmsColumnSetting>{

                    //赠品 
                   new OmsColumnSetting{
                        billno = "ec_tradevouchlist",
                        billtype = "list",
                        schamegroup = "Tpl_ec_tradevouchlist_data",
                        columnset = new DataTable(),
                        key = "ec_tradevouchlist_Tpl_ec_tradevouchlist_data_list"
                    },
                    //线上通知单头
                    new OmsColumnSetting{
                        billno = "ec_tradevouch",
                        billtype = "head",
                        schamegroup = "ec_tradevouch_head_page_basr_data",
                        columnset = new DataTable(),
                        key = "ec_tradevouch_ec_tradevouch_head_page_basr_data_head"
                    },
                    //线上通知单表体
                    new OmsColumnSetting{
                        billno = "ec_tradevouch",
                        billtype = "body",
                        schamegroup = "ec_tradevouch_body_page_base_data",
                        columnset = new DataTable(),
                        key = "ec_tradevouch_ec_tradevouch_body_page_base_data_body"
                    },
                    //线上通知单表体服务产品
                    new OmsColumnSetting{
                        billno = "ec_tradevouch",
                        billtype = "service",
                        schamegroup = "ec_tradevouch_body_page_service_data",
                        columnset = new DataTable(),
                        key = "ec_tradevouch_ec_tradevouch_body_page_service_data_service"
                    },
                    //线上通知单表体促销
                    new OmsColumnSetting{
                        billno = "ec_tradevouch",
                        billtype = "promotion",
                        schamegroup = "ec_tradevouch_body_page_promotion_data",
                        columnset = new DataTable(),
                        key = "ec_tradevouch_ec_tradevouch_body_page_promotion_data_promotion"
                    }
                    };
                    return omsColumnSettings;
                default:
                    return null;
            }
        }


        public static string FindOmsColumnKey(List<OmsColumnSetting> omsColumnSettings, string billtype)
        {
            // Returns an empty string when no descriptor has this billtype; if several match, the
            // loop keeps overwriting, so the last one wins.
            string key = "";
            var dtQuery = from omsColumnSetting in omsColumnSettings
                          where omsColumnSetting.billtype == billtype
                          select new
                          {
                              Key = omsColumnSetting.key
                          };
            foreach (var dr in dtQuery)
            {
                key = dr.Key;
            }
            return key;
        }

        public static DataTable FindOmsColumnSetting(List<OmsColumnSetting> omsColumnSettings, string billtype)
        {
            // Falls back to a new empty table when nothing matches, and the last match wins. The
            // table returned is the descriptor's own instance, so changes made to it show up in
            // the descriptor.
            DataTable columnSet = new DataTable();
            var dtQuery = from omsColumnSetting in omsColumnSettings
                          where omsColumnSetting.billtype == billtype
                          select new
                          {
                              columnSet = omsColumnSetting.columnset
                          };
            foreach (var dr in dtQuery)
            {
                columnSet = dr.columnSet;
            }
            return columnSet;

        }

        /// <summary>
        /// 获得需要的缓存key
        /// </summary>
        /// <param name="omsColumnSettings">缓存信息</param>
        /// <returns></returns>
        public static List<string> GetColumnCacheKeys(List<OmsColumnSetting> omsColumnSettings)
        {
            // Keys come back in list order, and duplicates are kept.
            List<string> colKeys = new List<string>();
            foreach (OmsColumnSetting omsColumnSetting in omsColumnSettings)
            {
                colKeys.Add(omsColumnSetting.key);
            }

            return colKeys;
        }


        /// <summary>
        /// 判断缓存是否都存在
        /// </summary>
        /// <param name="omsColumnSettings"></param>
        /// <returns></returns>
        public static bool HasCacheFile(List<OmsColumnSetting> omsColumnSettings)
        {
            // Stops and returns false at the first missing file; an empty list yields true.
            foreach (OmsColumnSetting omsColumnSetting in omsColumnSettings)
            {
                if (!System.IO.File.Exists(PubFuncYH.StartupPath + "/SelectFieldInfo/" + omsColumnSetting.key + ".xml"))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 获取缓存信息
        /// </summary>
        /// <param name="omsColumnSettings"></param>
        /// <returns></returns>
        public static bool ReadCacheFile(ref List<OmsColumnSetting> omsColumnSettings)
        {
            // ReadXml loads into the existing columnset, so that property must already hold a
            // DataTable and the file must exist (see HasCacheFile). Failures surface as
            // exceptions, not as a false result.
            foreach (OmsColumnSetting omsColumnSetting in omsColumnSettings)
            {
                omsColumnSetting.columnset.ReadXml(PubFuncYH.StartupPath + "/SelectFieldInfo/" + omsColumnSetting.key + ".xml");
            }

            return true;
        }

        public static bool OmsGetViewList(ref List<OmsColumnSetting> omsColumnSettings)
        {
            // Collects the schamegroups under their billno so that each view is fetched only once.
            // For the sale-order list this gives ec_tradevouchlist with one group and
            // ec_tradevouch with four.
            Dictionary<string, List<string>> tempGroup = new Dictionary<string, List<string>>();

            //按类型分组
            foreach (OmsColumnSetting omsColumnSetting in omsColumnSettings)
            {
                if (!tempGroup.ContainsKey(omsColumnSetting.billno))
                {
                    tempGroup.Add(omsColumnSetting.billno, new List<string> { omsColumnSetting.schamegroup });
                }
                else
                {
                    tempGroup[omsColumnSetting.billno].Add(omsColumnSetting.schamegroup);
                }
            }

            // Keyed by schamegroup across all billnos; Dictionary.Add throws if the same group
            // code arrives from two views.
            Dictionary<string, DataTable> dtDic = new Dictionary<string, DataTable>();
            List<string> objects = new List<string>();
            //按类型读取
            foreach (var group in tempGroup)
            {
                //获得xml
                string xml = PubFuncYH.OmsGetView(@group.Key);

                Dictionary<string, DataTable> tempDic = GetColumnSetXml(xml, group.Value);
                foreach (var row in tempDic)
                {
                    dtDic.Add(row.Key, row.Value);
                }

            }
            //赋值返回，写入缓存
            foreach (OmsColumnSetting omsColumnSetting in omsColumnSettings)
            {
                // A schamegroup missing from the returned views is skipped, which leaves its
                // columnset and its cache file untouched. HasCacheFile may therefore still report
                // false afterwards.
                if (dtDic.ContainsKey(omsColumnSetting.schamegroup))
                {
                    omsColumnSetting.columnset = dtDic[omsColumnSetting.schamegroup];

                    // The schema is written along with the data so that ReadXml in ReadCacheFile
                    // can rebuild the columns and their types.
                    dtDic[omsColumnSetting.schamegroup].WriteXml(PubFuncYH.StartupPath + "/SelectFieldInfo/" + omsColumnSetting.key + ".xml", XmlWriteMode.WriteSchema);
                }
            }
            return true;
        }

        /// <summary>
        /// 获得所有栏位匹配信息
        /// </summary>
        /// <param name="xml">oms.getview返回的xml</param>
        /// <returns></returns>
        public static Dictionary<string, DataTable> GetColumnSetXml(string xml, List<string> billnotypes)
        {
            // Every "containers" element anywhere in the document is checked against each
            // requested group code. A container matches when it has a direct "controls" child and
            // a "cGroupCode" child whose text equals the code.
            Dictionary<string, DataTable> xmlDataSet = new Dictionary<string, DataTable>();
            List<XmlNode> viewContainerNodeSet = new List<XmlNode>();
            XmlDocument viewXmlDoc = new XmlDocument();
            viewXmlDoc.LoadXml(xml);
            XmlNodeList viewContainerNodeSetRoot = viewXmlDoc.SelectNodes("//containers");
            foreach (XmlNode node in viewContainerNodeSetRoot)
            {
                //获取方案中的栏位信息
                foreach (string billnotype in billnotypes)
                {
                    if (node.SelectSingleNode("controls") != null && node.SelectSingleNode("cGroupCode") != null &&
                        node.SelectSingleNode("cGroupCode").InnerText == billnotype)
                    {
                        // Rebuilds a small document in which each controls child's inner XML is
                        // rewrapped in its own controls element under a root. A container with two
                        // controls children becomes
                        // <root><controls>…</controls><controls>…</controls></root>, which
                        // XmlToDataTable then turns into a table.
                        StringBuilder rebuildXml = new StringBuilder();
                        rebuildXml.Append("<root>");
                        XmlNodeList controlsNodeSet = node.SelectNodes("controls");
                        if (controlsNodeSet.Count > 0)
                        {
                            foreach (XmlNode controlsNode in controlsNodeSet)
                            {
                                rebuildXml.Append("<controls>");
                                rebuildXml.Append(controlsNode.InnerXml);
                                rebuildXml.Append("</controls>");
                            }
                        }
                        rebuildXml.Append("</root>");
                        string rebuildXmlString = rebuildXml.ToString();
                        // Throws if two containers share the same matching cGroupCode, since Add
                        // refuses duplicate keys.
                        xmlDataSet.Add(billnotype, PubFuncYH.XmlToDataTable(rebuildXmlString));
                    }
                }
            }
            return xmlDataSet;
        }


    }
}
