/*
 * Pushes customer credit lines to the first authorised udh shop through the switch service. Do
 * first looks up that shop and stores its id and name in the shared ObjParam. It then sends a get
 * request to collect the ERP codes of customers already online. Next it builds a credit-used SQL
 * sum from the SA cCrCheckFunction setting, queries customers that have a credit line or nonzero
 * usage, optionally limited to those codes, and posts each customer in its own request. ObjParam,
 * with LoginInfo and User_Token, must be set before Do; nothing here is caught, so XML and
 * database errors propagate to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Data.SqlClient;
using SelsaRo.U8.EB.BusinessDB;
using System.Xml;
using System.Data;
using SelsaRo.U8.EB.SwitchCenter.ServiceClient;
using U8Login;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// U订货客户信用额度
    /// </summary>
    public class UploadCusCreditBP
    {
        /// <summary>
        /// 交易订单client客户上架
        /// </summary>
        private ObjParam _objParam;
        /// <summary>
        /// 交易订单client客户上架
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
            string logContent = "**EB_Log[UploadCusCredit-上传客户信用额度]：上传开始[" + DateTime.Now.ToString() + "]*****************";
            LogHelper.Logger(logContent);
            string s_Sql = "";
            // Work runs only when ShopID is 0. Otherwise an empty message is returned.
            if (_objParam.ShopID == 0)
            {
                //1：检测是否存在已授权的U订货店铺
                s_Sql = "select top 1 p.oid,p.cshopname from eb_shop p inner join eb_switch_shopsetting s on s.ishopid = p.oid and p.cebplatform = 'udh' and s.iauthstatus = 1";
                logContent = "*****查询店铺：" + s_Sql + "***********************";
                LogHelper.Logger(logContent);
                // The shop lookup passes the login connection string explicitly, while the credit
                // query further down uses the SqlDB overload that takes only the SQL text.
                DataSet ds = SqlDB.ExecuteDataSet(_objParam.LoginInfo.ConnectionStringForNet, s_Sql);
                if (ds == null || ds.Tables[0].Rows.Count == 0)
                {
                    infoMessage = "不存在已授权的U订货店铺，不能上传客户信用额度"; return infoMessage;
                }
                // ShopID is written back into the shared ObjParam. Calling Do again with the same
                // ObjParam therefore skips the whole block and returns an empty string.
                _objParam.ShopID = Convert.ToInt64(ds.Tables[0].Rows[0]["oid"]);
                _objParam.ShopName = ds.Tables[0].Rows[0]["cshopname"].ToString();
                // Holds the distinct ERP codes returned by the get call. It stays empty when the
                // reply has no code node or a non-200 code, and then the credit query is not
                // narrowed by code.
                List<string> lstErpCode = new List<string>();

                logContent = "*****查询U订货线上存在ERP编码的客户列表***********************";
                LogHelper.Logger(logContent);
                //获取线上客户列表
                ISwitchService isw = new SwitchServiceClient();
                // One template serves both calls: shop_id and shop_name are overwritten before
                // each send, and method_type switches between get and post.
                string s_XmlTemplate = @"<upload_info>
                                      <shop_id>1</shop_id>
                                      <shop_name>淘宝小屋</shop_name>
                                      <agentsJson></agentsJson>
                                        <method_type>get</method_type>
                                   </upload_info>";
                XmlDocument xmlbox = new XmlDocument();
                xmlbox.LoadXml(s_XmlTemplate);
                string sessionKey = this.ObjParam.User_Token;
                XmlDocument xmlReturn = new XmlDocument();
                xmlbox.DocumentElement.SelectSingleNode("shop_id").InnerText = this.ObjParam.ShopID.ToString();
                xmlbox.DocumentElement.SelectSingleNode("shop_name").InnerText = this.ObjParam.ShopName;
                xmlbox.DocumentElement.SelectSingleNode("method_type").InnerText = "get";
                // The first call uses method_type get, to list the online customers that have ERP
                // codes.
                infoMessage = isw.UploadCusCredit(sessionKey, xmlbox.OuterXml);
                // At this point infoMessage holds the raw reply XML, and it is still returned
                // as-is if a later step exits early without replacing it.
                logContent = "*****查询U订货线上存在ERP编码的客户列表返回：" + infoMessage + "***********************";
                LogHelper.Logger(logContent);
                // The reply must be well-formed XML with a root element, or LoadXml throws and Do
                // ends with an exception.
                xmlReturn.LoadXml(infoMessage);
                XmlNode ret_code = xmlReturn.DocumentElement.SelectSingleNode("code");
                // With no code node, the ERP-code list stays empty and execution goes straight on
                // to the credit query.
                if (ret_code != null)
                {
                    // The items are selected before the code is checked, so that on a non-200
                    // reply without a message their count decides between stopping and continuing.
                    XmlNodeList xmllst = xmlReturn.DocumentElement.SelectNodes("data/item");
                    if (ret_code.InnerText != "200")
                    {
                        XmlNode ret_mess = xmlReturn.DocumentElement.SelectSingleNode("message");
                        if (ret_mess != null)
                        {
                            infoMessage = ret_mess.InnerText;
                            return infoMessage;
                        }
                        else
                        {
                            // When there is a non-200 code without a message but with items,
                            // execution falls through to the upload with an empty code list.
                            if (xmllst.Count == 0)
                            {
                                infoMessage = "不存在需要上传的客户信用额度";
                                return infoMessage;
                            }
                        }
                    }
                    else
                    {
                        foreach (XmlNode itemNode in xmllst)
                        {
                            string s_ErpCode = itemNode.SelectSingleNode("cErpCode").InnerText;
                            // Each code is kept only once; for example, items A, B, A give the
                            // list A, B.
                            if (!lstErpCode.Contains(s_ErpCode))
                            {
                                lstErpCode.Add(s_ErpCode);
                            }
                        }
                    }
                }
                //获取信用额度设置
                string s_Credit = EBPubClass.GetAccInfoStrBySysID(@"cCrCheckFunction", "SA", null);
                // The setting is split on '+' into at least five flags. They select, in order, the
                // SO, DL, BL, AR and 08 sums that make up the credit-used expression.
                List<string> lstCredit = Regex.Split(s_Credit, @"\+").ToList();
                // Each selected term ends in "+ ", and the trailing separator is trimmed below.
                string credit = "";
                if (lstCredit[0] == "1")
                    credit += "isnull(fSOSum,0) + ";
                if (lstCredit[1] == "1")
                    credit += "isnull(fDLSum,0) + ";
                if (lstCredit[2] == "1")
                    credit += "isnull(fBLSum,0) + ";
                if (lstCredit[3] == "1")
                    credit += "isnull(farsum,0) + ";
                if (lstCredit[4] == "1")
                    credit += "isnull(f08sum,0) + ";
                // If every flag is off, the expression is the constant 0. Otherwise the last two
                // characters are cut; for example, flags 1+0+1+0+0 give "isnull(fSOSum,0) +
                // isnull(fBLSum,0) ".
                if (credit.Length == 0)
                    credit = "0";
                else
                    credit = credit.Substring(0, credit.Length - 2);
                // The right join keeps customers with no type-1 SA_CreditSum row, and isnull turns
                // their sums into 0. The where clause drops customers whose credit line is 0 and
                // whose used amount is also 0.
                s_Sql = "select c.cCusCode as cErpCode,isnull(c.iCusCreLine,0) as iCusCreLine," + credit + " as iCreditworthiness from SA_CreditSum s right join customer c on s.cCusCode = c.cCusCode and s.iType = 1 where (isnull(c.iCusCreLine,0) > 0  or (" + credit + ") != 0)";
                if (lstErpCode.Count > 0)
                    s_Sql += " and c.cCusCode in ('" + string.Join("','", lstErpCode.Select(c => c.Replace("'", "''")).ToArray()) + "')";
                logContent = "*****查询客户信用额度：" + s_Sql + "***********************";
                LogHelper.Logger(logContent);
                ds = SqlDB.ExecuteDataSet(s_Sql);
                if (ds == null || ds.Tables[0].Rows.Count == 0)
                {
                    infoMessage = "不存在需要上传的客户信用额度"; return infoMessage;
                }
                int iSend_count = 0;
                xmlbox = new XmlDocument();
                xmlbox.LoadXml(s_XmlTemplate);
                xmlbox.DocumentElement.SelectSingleNode("shop_id").InnerText = this.ObjParam.ShopID.ToString();
                xmlbox.DocumentElement.SelectSingleNode("shop_name").InnerText = this.ObjParam.ShopName;
                // The post request reuses the template, and each pass of the loop below overwrites
                // agentsJson with a single customer.
                xmlbox.DocumentElement.SelectSingleNode("method_type").InnerText = "post";
                StringBuilder jsonSB = new StringBuilder();
                int iCount = 0;
                string failMessage = "";
                if (ds.Tables[0].Rows.Count >= 1)
                {
                    for (int j = 0; j < ds.Tables[0].Rows.Count; j++)
                    {
                        iCount++;
                        iSend_count++;
                        // Each customer is posted on its own, as a one-element JSON array.
                        jsonSB = new StringBuilder();
                        jsonSB.Append("[");
                        jsonSB.Append("{");
                        jsonSB.Append("\"cErpCode\":");
                        jsonSB.Append("\"" + ds.Tables[0].Rows[j]["cErpCode"].ToString() + "\"");
                        jsonSB.Append(",");
                        jsonSB.Append("\"iCusCreLine\":");
                        // Both amounts are written unquoted, using the DataRow value's ToString.
                        jsonSB.Append(ds.Tables[0].Rows[j]["iCusCreLine"].ToString());
                        jsonSB.Append(",");
                        jsonSB.Append("\"iCreditworthiness\":");
                        jsonSB.Append(ds.Tables[0].Rows[j]["iCreditworthiness"].ToString());
                        jsonSB.Append("}");
                        jsonSB.Append("]");
                        // Setting InnerText means the JSON is XML-escaped when OuterXml is
                        // produced.
                        xmlbox.DocumentElement.SelectSingleNode("agentsJson").InnerText = jsonSB.ToString();
                        logContent = "*****传入信息：" + xmlbox.OuterXml + "***********************";
                        LogHelper.Logger(logContent);
                        // Each reply replaces infoMessage, so earlier per-customer results survive
                        // only in failMessage.
                        infoMessage = isw.UploadCusCredit(sessionKey, xmlbox.OuterXml);
                        logContent = "*****返回信息：" + infoMessage + "***********************";
                        logContent += "\r\n***************EB_Log[UploadCusCredit-上传客户信用额度]：结束*******************";
                        LogHelper.Logger(logContent);
                        xmlReturn = new XmlDocument();
                        // A reply that is not valid XML throws here, and the remaining customers
                        // are not posted.
                        xmlReturn.LoadXml(infoMessage);
                        XmlNode code_message = xmlReturn.DocumentElement.SelectSingleNode("code");
                        if (code_message != null)
                        {
                            if (code_message.InnerText != "200")
                            {
                                XmlNode node_message = xmlReturn.DocumentElement.SelectSingleNode("message");
                                if (node_message != null)
                                    infoMessage = node_message.InnerText;
                                // On a non-200 code without a message node, the raw reply XML
                                // itself is what gets appended to failMessage.
                                failMessage += infoMessage + "；";
                            }
                            else
                                infoMessage = "上传U订货客户信用额度成功";
                        }
                    }
                    // If any customer failed, the return value is all the failure texts, each
                    // ending in '；'. Otherwise it is whatever the last reply left in infoMessage:
                    // the success text, or the raw XML when that reply had no code node.
                    if (failMessage.Length > 0)
                        infoMessage = failMessage;
                }
            }
            // When ShopID was nonzero on entry, this returns the empty string set at the start.
            return infoMessage;

        }
    }
}
