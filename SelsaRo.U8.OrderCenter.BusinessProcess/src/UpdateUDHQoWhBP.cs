/*
 * Sends current ERP stock per external SKU to a 'udh' platform shop through the switch service.
 * The work runs only when ObjParam.ShopID is 0. Do then picks the first authorized 'udh' shop and
 * writes its ID and name back onto ObjParam. It reads stock summed per SKU and warehouse, groups
 * rows by SKU code, and sends JSON batches of at most 50 SKUs inside an XML envelope. Each batch
 * reply is parsed and turned into a line of text. Do returns the joined lines, a fixed text when
 * no shop or no stock is found, or an empty string when ShopID was not 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using SelsaRo.U8.EB.BusinessDB;
using System.Xml;
using System.Data;
using SelsaRo.U8.EB.SwitchCenter.ServiceClient;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// U订货商品上架BP
    /// </summary>
    public class UpdateUDHQoWhBP
    {
        /// <summary>
        /// 交易订单client商品数量上架
        /// </summary>
        private ObjParam _objParam;
        /// <summary>
        /// 交易订单client商品数量上架
        /// </summary>
        public ObjParam ObjParam
        {
            get { return _objParam; }
            set { _objParam = value; }
        }
        private bool _isSysRequest;
        /// <summary>
        /// 是否系统调用
        /// </summary>
        public bool IsSysRequest
        {
            get { return _isSysRequest; }
            set { _isSysRequest = value; }
        }
        /// <summary>
        /// 业务方法
        /// </summary>
        /// <returns></returns>
        public string Do()
        {
            string infoMessage = "";
            string logContent = "**EB_Log[UpdateUDHQoWhBP-上传商品库存]：上传开始[" + DateTime.Now.ToString() + "]*****************";
            LogHelper.Logger(logContent);
            string s_Sql = "";

            // A nonzero ShopID skips the whole block, and the method returns the empty
            // infoMessage.
            if (_objParam.ShopID == 0)
            {
                //1：检测是否存在已授权的U订货店铺
                s_Sql = "select top 1 p.oid,p.cshopname from eb_shop p inner join eb_switch_shopsetting s on s.ishopid = p.oid and p.cebplatform = 'udh' and s.iauthstatus = 1";
                logContent = "*****查询店铺：" + s_Sql + "***********************";
                LogHelper.Logger(logContent);
                // Only the first authorized 'udh' shop is used, so with several authorized shops
                // the one chosen depends on row order.
                DataSet ds = SqlDB.ExecuteDataSet(_objParam.LoginInfo.ConnectionStringForNet, s_Sql);
                if (ds == null || ds.Tables[0].Rows.Count == 0)
                {
                    infoMessage = "不存在已授权的U订货店铺，不能上传客户商品库存"; return infoMessage;
                }
                // Writes the found shop back onto the shared ObjParam, so the caller sees the
                // ShopID and ShopName afterwards.
                _objParam.ShopID = Convert.ToInt64(ds.Tables[0].Rows[0]["oid"]);
                _objParam.ShopName = ds.Tables[0].Rows[0]["cshopname"].ToString();
                // Stock is summed per free-item key, warehouse and cOutSKUID. Only items with a
                // nonempty cOutSKUID and warehouses with beb = 1 are included. Each quantity is
                // divided by the unit's iChangRate, defaulting to 1: 120 units with a rate of 12
                // gives 10.
                s_Sql = "select isnull(a.cOutSKUID,'') as cErpCode,s.cwhcode,sum(s.iquantity / ISNULL(u.iChangRate,1)) as qty " +
                        "from eb_iteminvcontrapose a with (nolock) " +
                        "inner join eb_item i with (nolock) on isnull(a.cOutSKUID,'') <> '' and isnull(a.citemoid,0) = i.oid " +
                        "INNER JOIN dbo.ComputationUnit u  with (nolock) ON u.cComunitCode = i.cEBFXUnitID " +
                        "inner join eb_shop p  with (nolock) on a.cshopoid = p.oid and p.cebplatform = 'udh' " +
                        "inner join currentstock s  with (nolock)  on i.cInvCode+isNull(i.cFree1,N'')+isNull(i.cFree2,N'')+isNull(i.cFree3,N'')+isNull(i.cFree4,N'')+isNull(i.cFree5,N'')+isNull(i.cFree6,N'')+isNull(i.cFree7,N'')+isNull(i.cFree8,N'')+isNull(i.cFree9,N'')+isNull(i.cFree10,N'') = s.cinvcode+isNull(s.cFree1,N'')+isNull(s.cFree2,N'')+isNull(s.cFree3,N'')+isNull(s.cFree4,N'')+isNull(s.cFree5,N'')+isNull(s.cFree6,N'')+isNull(s.cFree7,N'')+isNull(s.cFree8,N'')+isNull(s.cFree9,N'')+isNull(s.cFree10,N'') " +
                        "inner join warehouse w with (nolock) on s.cwhcode = w.cwhcode and isnull(w.beb,0) = 1 group by s.cinvcode+isNull(s.cFree1,N'')+isNull(s.cFree2,N'')+isNull(s.cFree3,N'')+isNull(s.cFree4,N'')+isNull(s.cFree5,N'')+isNull(s.cFree6,N'')+isNull(s.cFree7,N'')+isNull(s.cFree8,N'')+isNull(s.cFree9,N'')+isNull(s.cFree10,N''),s.cwhcode,isnull(a.cOutSKUID,'') order by isnull(a.cOutSKUID,''),s.cwhcode";
                logContent = "*****查询商品库存：" + s_Sql + "***********************";
                LogHelper.Logger(logContent);
                ds = SqlDB.ExecuteDataSet(s_Sql);
                if (ds == null || ds.Tables[0].Rows.Count == 0)
                {
                    infoMessage = "不存在需要上传的商品库存"; return infoMessage;
                }
                string sessionKey = this.ObjParam.User_Token;
                XmlDocument xmlbox = null;
                // Maps each SKU code to its stock rows, one row per warehouse. Grouping makes keys
                // distinct, so Add cannot hit a duplicate.
                Dictionary<string, List<DataRow>> dic = new Dictionary<string, List<DataRow>>();
                var result = from ord in ds.Tables[0].AsEnumerable()
                             group ord by ord["cErpCode"].ToString() into resultData
                             select resultData;
                foreach (var gr in result)
                {
                    dic.Add(gr.Key, gr.ToList<DataRow>());
                }
                // The shop_id and shop_name values in this template are overwritten for each batch
                // at 719–720 before sending.
                string s_XmlTemplate = @"<upload_info>
                                      <shop_id>1</shop_id>
                                      <shop_name>淘宝小屋</shop_name>
                                      <agentsJson></agentsJson>
                                   </upload_info>";
                StringBuilder jsonSB = null;
                XmlDocument xmlReturn = new XmlDocument();
                // iSend_count counts SKUs in the current batch, and dataCount holds the SKUs not
                // yet sent.
                int iSend_count = 0, dataCount = dic.Keys.Count;
                ISwitchService isw = new SwitchServiceClient();
                string rStr = "";
                foreach (string s_key in dic.Keys)
                {
                    iSend_count++;
                    // The first SKU of a batch starts a new JSON array and a fresh XML envelope;
                    // later SKUs are preceded by a comma.
                    if (iSend_count == 1)
                    {
                        jsonSB = new StringBuilder();
                        xmlbox = new XmlDocument();
                        xmlbox.LoadXml(s_XmlTemplate);
                        xmlbox.DocumentElement.SelectSingleNode("shop_id").InnerText = this.ObjParam.ShopID.ToString();
                        xmlbox.DocumentElement.SelectSingleNode("shop_name").InnerText = this.ObjParam.ShopName;
                        jsonSB.Append("[");
                    }
                    else
                    {
                        jsonSB.Append(",");
                    }
                    // Builds one object per SKU:
                    // {"cErpCode":"A1","lsInventory":[{"cStockERPCode":"W1","iInventory":10}]}.
                    // The values are inserted as they are, without escaping.
                    jsonSB.Append("{");
                    jsonSB.Append("\"cErpCode\":");
                    jsonSB.Append("\"" + s_key + "\"");
                    jsonSB.Append(",");
                    jsonSB.Append("\"lsInventory\":[");
                    //根据仓库查询数量
                    foreach (DataRow dr in dic[s_key])
                    {
                        jsonSB.Append("{");
                        jsonSB.Append("\"cStockERPCode\":");
                        jsonSB.Append("\"" + dr["cwhcode"].ToString() + "\"");
                        jsonSB.Append(",");
                        jsonSB.Append("\"iInventory\":");
                        jsonSB.Append(dr["qty"].ToString());
                        jsonSB.Append("}");
                        jsonSB.Append(",");
                    }
                    // Removes the comma left after the last warehouse entry; every group has at
                    // least one row, so a comma is always there.
                    jsonSB.Remove(jsonSB.Length - 1, 1);
                    jsonSB.Append("]}");
                    // A batch is sent at 50 SKUs or when it holds all the remaining ones. Example:
                    // 120 SKUs go out as 50, 50 and 20, with dataCount going 120 → 70 → 20 → 0.
                    if (iSend_count == 50 || iSend_count == dataCount)
                    {
                        dataCount -= iSend_count;
                        iSend_count = 0;
                        rStr = "";
                        jsonSB.Append("]");
                        xmlbox.DocumentElement.SelectSingleNode("agentsJson").InnerText = jsonSB.ToString();
                        logContent = "*****传入信息：" + xmlbox.OuterXml + "***********************";
                        LogHelper.Logger(logContent);

                        // Blocking call per batch, using the User_Token from ObjParam as the
                        // session key.
                        rStr = isw.UpdateItemQuantity(sessionKey, xmlbox.OuterXml);
                        logContent = "*****返回信息：" + infoMessage + "***********************";
                        logContent += "\r\n***************EB_Log[UpdateUDHQoWhBP-上传商品库存]：结束*******************";
                        LogHelper.Logger(logContent);
                        xmlReturn = new XmlDocument();
                        // The reply must be XML; a reply that is not XML makes LoadXml throw, and
                        // the exception leaves Do.
                        xmlReturn.LoadXml(rStr);
                        XmlNode code_message = xmlReturn.DocumentElement.SelectSingleNode("code");
                        if (code_message != null)
                        {
                            // Any code other than "200" is a failure, and the service's message
                            // text is used when present. The line names s_key, which here is the
                            // last SKU added to the batch.
                            if (code_message.InnerText != "200")
                            {
                                XmlNode node_message = xmlReturn.DocumentElement.SelectSingleNode("message");
                                if (node_message != null)
                                    rStr = s_key + "上传U订货存量失败" + node_message.InnerText + "\r\n";
                            }
                            else
                            {
                                // Code 200 with child nodes under data means partial failure, and
                                // each child's text is listed on its own indented line. Code 200
                                // with no children means success.
                                XmlNode node_data = xmlReturn.DocumentElement.SelectSingleNode("data");
                                if (node_data != null && node_data.ChildNodes != null && node_data.ChildNodes.Count > 0)
                                {
                                    rStr = s_key + "上传U订货存量部分失败 \r\n";
                                    foreach (XmlNode node_item in node_data.ChildNodes)
                                    {
                                        rStr += "    " + node_item.InnerText + "\r\n";
                                    }
                                }
                                else
                                {
                                    rStr = s_key + "上传U订货存量成功 \r\n";
                                }
                            }
                            // Appended only when a code node exists, so a reply without one adds
                            // nothing to the result.
                            infoMessage += rStr + "\r\n";
                        }
                    }
                }
            }
            // Returns the accumulated batch results; it is empty when ShopID was nonzero on entry.
            return infoMessage;
        }
    }
}
