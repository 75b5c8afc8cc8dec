/*
 * Imports distributors for the shop. Do takes distributor XML from ObjParam.XmlStr, or from the
 * switch service via GetTrade when XmlStr is empty, and parses it into Distributor objects. It
 * drops those whose distributor_id already exists in EB_Distributor for ObjParam.ShopID and saves
 * the rest. The result is an empty string on success or when nothing is new, error when
 * Distributor.Save returns false, or an exception message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using SelsaRo.U8.EB.BusinessDB;
using SelsaRo.U8.EB.SwitchCenter.ServiceClient;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 分销商业务逻辑
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("B9D1D508-A44F-4B5A-B5FD-8D0EEED87CDF")]
    [ProgId("SelsaRo_U8_OrderCenter_BusinessProcess.DistributorBP")]
    public class DistributorBP
    {
        /// <summary>
        /// The class is COM-visible with a fixed Guid and ProgId, which COM clients use to create
        /// it, so changing those attributes changes how they find it.
        /// </summary>
        private ObjParam _objParam = null;

        private bool _isSysRequest = false;
        public ObjParam ObjParam
        {
            get
            {
                return _objParam;
            }
            set
            {
                _objParam = value;
            }
        }

        public bool IsSysRequest
        {
            get
            {
                return _isSysRequest;
            }
            set
            {
                _isSysRequest = value;
            }
        }

        /// <summary>
        /// 数据执行业务函数
        /// </summary>
        /// <returns></returns>
        public string Do()
        {
            // Every failure inside, including ones GetTrade rethrows, is turned into its message
            // and returned, so callers receive text rather than an exception.
            try
            {               

                // Caller-supplied XML takes precedence. The service is only called when XmlStr is
                // exactly the empty string.
                string tradeXml;
                //获取平台分销商数据
                if (this.ObjParam.XmlStr == "")
                {
                    tradeXml = GetTrade();
                }
                else
                {
                    tradeXml = this.ObjParam.XmlStr;
                }
            
                List<Distributor> lstDistributor = new List<Distributor>();
                XmlDocument doc = new XmlDocument();
                // Loading into XmlDocument first makes malformed input fail here. Parser then
                // works on the re-serialized OuterXml, with distributors as the list element and
                // distributor as each item.
                doc.LoadXml(tradeXml);
                //实例化分销商
                Parser.XmlToDistributor(doc.OuterXml, "distributors", "distributor", lstDistributor);
                var _ary = lstDistributor.Select(t => t.distributor_id).ToArray();
                // No ids means nothing to import, which counts as success.
                if (_ary.Count() == 0)
                {
                    return "";
                }
                var ds = new System.Data.DataSet();
                // Builds the body of the IN list: ids A and B'C become A','B''C, and the
                // surrounding quotes in the statement complete it to ('A','B''C').
                string _rec = String.Join("','", _ary.Select(id => EscapeSql(id)).ToArray()); 
                //查询分销商是否存在
                string strsql = "select distinct distributor_id from EB_Distributor where distributor_id in ('" + _rec + "') and iShopID = " + this.ObjParam.ShopID  + ";"; 
                SelsaRo.U8.EB.BusinessDB.SqlDB.OpenConn();
                 ds = SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteDataSet(strsql);
            
                List<string> dicNonTrd = new List<string>();
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // dicNonTrd holds the ids already stored for this shop.
                    dicNonTrd = EBPubClass.AsEnumerable((ds.Tables[0]))
                .Select(p => p["distributor_id"].ToString())
                .ToList();
                
                }
                //筛选掉已有数据
                if (dicNonTrd.Count > 0)
                {
                    // Removes every parsed distributor whose id is already stored, so only new
                    // ones reach Save.
                    lstDistributor.RemoveAll(t => dicNonTrd.Contains(t.distributor_id));
                }

                if (lstDistributor.Count > 0)
                {
                    // Save receives the connection string and shop id from ObjParam. Its boolean
                    // result decides between success and the error reply.
                    if (Distributor.Save(lstDistributor, this.ObjParam.LoginInfo.ConnectionStringForNet,this.ObjParam.ShopID))
                    {
                        return "";
                    }
                    else
                    {
                        return "error";
                    }

                }
                else
                {
                    return "";
                }


            }
            catch (Exception ex)
            {

                return ex.Message;
            }
           

        }
        /// <summary>
        /// 调用淘宝服务获取分销商信息
        /// </summary>
        /// <returns>分销商数据</returns>
        private string GetTrade()
        {
            //初始化调接口类
            ISwitchService ss = new SwitchServiceClient();
            string token = this.ObjParam.User_Token;

            // Only shop_id and shop_name are sent, and both placeholders are replaced from
            // ObjParam below.
            string tradeSearch = @"<commodity_qry_paras>
                                    <shop_id>1</shop_id>
                                    <shop_name>淘宝小屋</shop_name>
                              </commodity_qry_paras>";

            XmlDocument search = new XmlDocument();
            search.LoadXml(tradeSearch);
            search.DocumentElement.SelectSingleNode("shop_id").InnerText = this.ObjParam.ShopID.ToString();
            search.DocumentElement.SelectSingleNode("shop_name").InnerText = this.ObjParam.ShopName;

         
            string strtemp = string.Empty;
            try
            {
                strtemp = ss.GetDistributors(token, search.InnerXml);

                // Round-trips the reply through XmlDocument so that a reply that is not
                // well-formed XML throws here.
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(strtemp);
                return doc.OuterXml;
            }
            catch(Exception bbb)
            {
                // Rethrows with the message only. Do catches it and returns that message.
                throw new Exception(bbb.Message);
            }
            

        }

        /// <summary>
        /// Doubles single quotes so each id fits inside its quoted literal. Null stays null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
