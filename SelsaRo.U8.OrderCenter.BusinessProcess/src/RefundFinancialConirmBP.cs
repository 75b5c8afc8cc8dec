/*
 * Sends a refund financial confirmation for one order to the switch service and, if it succeeds,
 * stamps the local refund row with the confirming user and time. Callers set ObjParam before
 * calling Do, which reads the user token, shop, order id, refund amounts and refund time from it.
 * Do fills an XML template with those values, posts it, and then updates EB_RefundOrder by shop id
 * and autoid. The service reply is returned to the caller as is.
 */
using System;
using SelsaRo.U8.EB.BusinessDB;
using System.Xml;
using SelsaRo.U8.EB.SwitchCenter.ServiceClient;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public class RefundFinancialConirmBP
    {
        public ObjParam ObjParam
        {
            get { return _objParam; }
            set { _objParam = value; }
        }

        public bool IsSysRequest
        {
            get { return _isSysRequest; }
            set { _isSysRequest = value; }
        }

        public string token
        {
            get { return _token; }
            set { _token = value; }
        }
        private string _token = "";

        public string CardRefundMoney
        {
            get { return _CardRefundMoney; }
            set { _CardRefundMoney = value; }
        }
 


       private ObjParam _objParam = null;

       private bool _isSysRequest = false;

       private string _CardRefundMoney;
       



       public   string   Do()
       {
           string atoken = token;
           atoken = this.ObjParam.User_Token;
           //拼写XML文本
           ISwitchService client = new SwitchServiceClient();
           // The template lists every child element the code fills, so each SelectSingleNode call
           // below finds its node directly under the root.
           String strPostValue = @"<commodity_qry_paras>
                                        <shop_id>1</shop_id>
                                        <shop_name></shop_name>
                                        <tid></tid>
                                        <card_refund_money></card_refund_money>
                                        <card_refund_dismoney></card_refund_dismoney>
                                        <refund_time></refund_time>
                                  </commodity_qry_paras>";


           XmlDocument xmlDoc = new XmlDocument();
           xmlDoc.LoadXml(strPostValue);
           // Each value replaces the empty text of its node; shop_id's default of 1 is always
           // overwritten.
           xmlDoc.DocumentElement.SelectSingleNode("tid").InnerText = this.ObjParam.tid;
           xmlDoc.DocumentElement.SelectSingleNode("shop_id").InnerText = this.ObjParam.ShopID.ToString();
           xmlDoc.DocumentElement.SelectSingleNode("card_refund_money").InnerText = this.ObjParam.card_refund_money.ToString();
           xmlDoc.DocumentElement.SelectSingleNode("card_refund_dismoney").InnerText = this.ObjParam.card_refund_dismoney.ToString();
           xmlDoc.DocumentElement.SelectSingleNode("refund_time").InnerText = this.ObjParam.refund_time.ToString();


           strPostValue = xmlDoc.InnerXml;

           // An empty reply counts as success; any other text skips the local update and is handed
           // back to the caller.
           string Result = client.RefundConfirm(atoken, strPostValue);
           string name = this.ObjParam.LoginInfo.UserInfo.UserName;



           //如果返回成功，则记录本地财务确认人和确认时间
           if (Result.Length == 0)
           {
             // Values are quote-escaped before concatenation, and getdate() takes the confirmation
             // time from the database server's clock.
             string tSql = "update EB_RefundOrder set cFinConfirmer = '" + EscapeSql(name) + "',dConfirmTime = getdate()  where cshopid ='" + EscapeSql(_objParam.ShopID.ToString()) + "'  and  autoid = '" + EscapeSql(this.ObjParam.autoID.ToString()) + "'";

             SelsaRo.U8.EB.BusinessDB.SqlDB.OpenConn(); 
             SqlDB.ExecuteNonQuery(tSql);
           }
            

           return Result;
       }

       /// <summary>
       /// Doubles each single quote, so it's becomes it''s inside a quoted SQL literal; null
       /// becomes an empty string.
       /// </summary>
       private static string EscapeSql(string value)
       {
           if (value == null)
           {
               return "";
           }
           return value.Replace("'", "''");
       }

    }
}
