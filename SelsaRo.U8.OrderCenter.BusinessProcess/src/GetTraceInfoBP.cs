/*
 * Looks up one trade by the first entry of the ID list and the shop ID, reading its trade ID,
 * platform code, express number, company code and seller nick from the database. It checks that
 * the fields each platform needs are present, fills an XML query document with them, and passes it
 * with the user token to the switch service's GetTrace call. Do returns a single string in every
 * case: the service reply, a validation message, an exception message or a default not-found
 * message. ObjParam must be assigned before Do runs.
 */
using System;
using System.Linq;
using System.Xml;
using System.Data.SqlClient;
using SelsaRo.U8.EB.SwitchCenter.ServiceClient;
using SelsaRo.U8.EB.BusinessDB;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public class GetTraceInfoBP
    {
        /// <summary>
        /// Do reads AutoIDList, ShopID, ShopName, User_Token and LoginInfo from this object without
        /// a null check.
        /// </summary>
        private ObjParam _objParam;
        private bool _isSysRequest = false;

        public ObjParam ObjParam
        {
            set { this._objParam = value; }
            get { return this._objParam; }
        }

        public bool IsSysRequest
        {
            set { this._isSysRequest = value; }
            get { return this._isSysRequest; }
        }

        /// <summary>
        /// Every path ends in one returned string, so callers show it as is rather than checking a
        /// status.
        /// </summary>
        public string Do()
        {
            //第一步：检查是否可查询物流信息
            string message = "";
            // Returns before the fallback at the end, so an empty list yields an empty string, not
            // the not-found message.
            if (this.ObjParam.AutoIDList.Count == 0)
            {
                return message;
            }
            try
            {
                //1.准备参数
                string AutoID = this.ObjParam.AutoIDList[0];
                string TID = "";
                string EBPlatform = "";
                string CExpressCode = "";
                string CompanyCode = "";
                string SellerNick = "";
                long autoIdValue;
                long shopIdValue;
                // If parsing fails, TryParse leaves the value at 0, and 0 is what goes into the
                // query.
                long.TryParse(AutoID, out autoIdValue);
                long.TryParse(this.ObjParam.ShopID.ToString(), out shopIdValue);
                // seller_nick uses the shop's nick and falls back to the shop-setting nick when
                // that is null or empty, e.g. shop '' and setting 'abc' gives 'abc'. The company
                // code joins on both company code and platform.
                string strSql = " select t.tid,s.cebplatform,isnull(t.cexpresscode,N'') as cexpresscode,"
                                + " isnull(r.ccompany_code,N'') as ccompany_code,"
                                + " (case isnull(s.csellernick,N'') when N'' then isnull(o.cSellerNick,N'') else isnull(s.csellernick,N'') end) as seller_nick "
                                + " from eb_trade t " 
                                + " left join eb_shop s on t.cshopid = s.oid"
                                + " left join eb_switch_shopsetting o on o.ishopid = s.oid "
                                + " left join eb_expressco c on t.cexpresscoid = c.oid "
                                + " left join eb_ebcompanyrelation r on c.ccompanycode = r.ccompanycode and r.cebplatform = s.cebplatform"
                                + " where t.autoID = " + autoIdValue + " and s.oid = " + shopIdValue;

                SqlDataReader dr = SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteReader(this.ObjParam.LoginInfo.ConnectionStringForNet, strSql);
                // Only the first row is used; with no row, TID stays empty and the check below
                // returns.
                if (dr.Read())
                {
                    TID = dr["tid"].ToString();
                    // Lowercased so the platform comparisons below match whatever case is stored.
                    EBPlatform = dr["cebplatform"].ToString().ToLower();
                    CExpressCode = dr["cexpresscode"].ToString();
                    SellerNick = dr["seller_nick"].ToString();
                    CompanyCode = dr["ccompany_code"].ToString();
                }
                dr.Close();

                if (TID.Length == 0)
                {
                    message = "您所查询的订单交易编号为空，无法查询。";
                    return message;
                }

                // Checks run in order and the first failure's message is returned: "top" also
                // needs a seller nick, "jingdong" and "paipai" need an express number, and
                // "paipai" also needs a company code.
                if (EBPlatform != "top" && EBPlatform != "jingdong" && EBPlatform != "paipai")
                {
                    message = "对不起，暂不支持该平台查询物流信息，可到对应物流公司网站查询。";
                    return message;
                }

                if ((EBPlatform == "top") && SellerNick.Length == 0)
                {
                    message = "卖家会员号不能为空，请补充店铺档案或店铺设置中的卖家会员号信息。";
                    return message;
                }

                if ((EBPlatform == "jingdong" || EBPlatform == "paipai") && CExpressCode.Length == 0)
                {
                    message = "订单快递单号为空，无法查询物流信息。";
                    return message;
                }

                if ((EBPlatform == "paipai") && CompanyCode.Length == 0)
                {
                    message = "物流公司信息不完整，没有标准物流代码，请设置。";
                    return message;
                }

                //2.传递物流查询的项目{TID、company_name、sid}
                //xml格式：
                //<trade_qry_paras>
                //   <shop_id>1</shop_id>
                //   <shop_name>淘宝小屋</shop_name>
                //   <tid></tid>
                //   <seller_nick></seller_nick>
                //   <company_name></company_name>
                //   <sid></sid>
                //</trade_qry_paras>
                string user_token = this.ObjParam.User_Token;
                XmlDocument xmlTokenNodes = new XmlDocument();
                // The template's values are placeholders; every element is overwritten below.
                string tokennodes = @"<trade_qry_paras>
                                      <shop_id>1</shop_id>
                                      <shop_name>淘宝小屋</shop_name>
                                      <tid></tid>
                                      <seller_nick></seller_nick>
                                      <company_name></company_name>
                                      <sid></sid>
                                   </trade_qry_paras>";

                xmlTokenNodes.LoadXml(tokennodes);
                xmlTokenNodes.DocumentElement.SelectSingleNode("shop_id").InnerText = this.ObjParam.ShopID.ToString();
                xmlTokenNodes.DocumentElement.SelectSingleNode("shop_name").InnerText = this.ObjParam.ShopName;
                xmlTokenNodes.DocumentElement.SelectSingleNode("tid").InnerText = TID;
                xmlTokenNodes.DocumentElement.SelectSingleNode("seller_nick").InnerText = SellerNick;
                // sid carries the express number and company_name carries the company code, not a
                // display name.
                xmlTokenNodes.DocumentElement.SelectSingleNode("sid").InnerText = CExpressCode;
                xmlTokenNodes.DocumentElement.SelectSingleNode("company_name").InnerText = CompanyCode;
                //3.数据打入EBSwitchCenter并返回结果集
                string littleMessage = string.Empty;
                ISwitchService s = new SwitchServiceClient();
                // The filled document is sent as a string, and the reply is returned unchanged.
                string xmldata = s.GetTrace(user_token, xmlTokenNodes.InnerXml);
                message = xmldata;
            }
            catch (Exception ex)
            {
                // Database or service failures become the returned text instead of propagating.
                message = ex.Message;
            }
            // Also covers an empty service reply or an exception with an empty message.
            if (message.Length == 0)
            {
                message = "对不起，暂时未查询到此订单物流信息，可到对应物流公司网站查询。";
            }
            return message;
        }
    }
}
