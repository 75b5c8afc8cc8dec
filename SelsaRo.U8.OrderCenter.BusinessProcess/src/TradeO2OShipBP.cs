/*
 * Confirms shipment of an O2O e-commerce trade from an XML message and, when the shop is
 * authorized, reports the shipment to the online platform. Do parses the message and marks the
 * matching EB_Trade row as awaiting buyer confirmation, then logs the step. It then calls
 * IsCanUpload and Upload, which either reuses an earlier upload of the same tid or sends a
 * ConfirmShipped request through the switch service, built by UploadTrade or inline for the yilian
 * platform. ObjParam supplies the XML, both connection strings, the user and the token, and
 * receives ShopID and SingleShipCount. Further helpers write back delivery data, log errors, check
 * quality inspection, save serial numbers and create a sales outbound voucher through U8 COM
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Data.SqlClient;
using System.Data;
using SelsaRo.U8.EB.BusinessDB;
using System.Xml;
using MSXML2;
using U8Login;
using ADODB;
using SelsaRo.U8.EB.SwitchCenter.ServiceClient;
using Interop.UFArcCO;
namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// An instance holds no state beyond its two properties, so ObjParam must be set before Do or
    /// any helper runs; every method takes its connection strings and user name from it.
    /// </summary>
    public class TradeO2OShipBP
    {
        /// <summary>
        /// Shared request context: Do reads XmlStr and LoginInfo from it and writes ShopID and
        /// SingleShipCount back, and the upload path reads User_Token.
        /// </summary>
        private ObjParam _objParam;
        private bool _isSysRequest = false;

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

        /// <summary>
        /// Returns an empty string both when the shipment is confirmed and when no store-type-2
        /// trade was updated; callers tell the second case apart only by ObjParam.SingleShipCount
        /// being 1. Parse, SQL and platform errors leave as exceptions.
        /// </summary>
        public string Do()
        {
            // Only an empty string gets this message; a null XmlStr would throw on Length instead.
            if(ObjParam.XmlStr.Length == 0)
                return "O2O传入信息为空，无法发货";
            

            var sMessage = "";
            Dictionary<string, string> dicErrLog = new Dictionary<string, string>();

            //接收订XML
            XmlDocument xmlDoc = new XmlDocument();
            // The same text goes into a System.Xml document, used for the XPath lookups below, and
            // into an MSXML DOM; malformed XML throws here before any database work.
            xmlDoc.LoadXml(_objParam.XmlStr);

            MSXML2.IXMLDOMDocument2 dom = new MSXML2.DOMDocumentClass();
            dom.loadXML(_objParam.XmlStr);


            // Per-line serial number, expiry date and position values, keyed by the composite line
            // key built in the loop below.
            Dictionary<string, string> serialnos = new Dictionary<string, string>();
            Dictionary<string, string> maturedates = new Dictionary<string, string>();
            Dictionary<string, string> cpositions = new Dictionary<string, string>();


            // A missing child element in an entry is treated like an empty one.
            XmlNodeList nodes = xmlDoc.SelectNodes("ufinterface/o2o_ship/body/entry");

            foreach (XmlNode node in nodes)
            {
                string lineid = "";

                XmlNode nLineID = node.SelectSingleNode("lineid");
                XmlNode nPID = node.SelectSingleNode("pid");
                XmlNode nSN = node.SelectSingleNode("serial");
                XmlNode nDate = node.SelectSingleNode("invaliddate");
                XmlNode nCpos = node.SelectSingleNode("cposition");

               
                // The key is "pid+lineid" when a non-empty pid is present, otherwise just lineid:
                // pid 7 with lineid 3 gives "7+3", lineid 3 alone gives "3", and an entry with
                // neither gives "".
                if ((nPID != null) && (nPID.InnerText != ""))
                    lineid = nPID.InnerText + "+";

                if (nLineID != null)
                    lineid += nLineID.InnerText;

                // Only serialnos is checked, so an entry is skipped once its key already holds a
                // serial number; an element with empty InnerXml adds nothing for its field.
                if (!serialnos.ContainsKey(lineid))
                {
                    if ((nSN != null) && (nSN.InnerXml != ""))
                    {
                        serialnos.Add(lineid, nSN.InnerText);
                    }
                    if ((nDate != null) && (nDate.InnerXml != ""))
                    {
                        maturedates.Add(lineid, nDate.InnerText);
                    }
                    if ((nCpos != null) && (nCpos.InnerXml != ""))
                    {
                        cpositions.Add(lineid, nCpos.InnerText);
                    }
                }      

            }

            //定义U8连接
            ADODB.Connection CN = new ADODB.ConnectionClass();
            // The COM connection is opened before the try, so the finally block closes it on every
            // exit, including exceptions thrown by Upload.
            CN.Open(_objParam.LoginInfo.ConnectionStringForCom, "", "", -1);
            try
            {

	        //获取快递公司及快递号
            XmlNode expressCoIDNode = xmlDoc.SelectSingleNode("ufinterface/o2o_ship/header/cExpressCoID");
            XmlNode expressCodeNode = xmlDoc.SelectSingleNode("ufinterface/o2o_ship/header/cExpressCode");
			
            var sExpressCoID = "";
            var sExpressCode = "";
            if (expressCoIDNode != null && expressCoIDNode.InnerText != "")
                sExpressCoID = long.Parse(expressCoIDNode.InnerText).ToString();
            if (expressCodeNode != null && expressCodeNode.InnerText != "")
                sExpressCode = expressCodeNode.InnerText;

            //获取autoid
            long lngID = long.Parse(xmlDoc.SelectSingleNode("ufinterface/o2o_ship/header/autoid").InnerText.ToString());

            var shopid = SqlDB.ExecuteScalar(ObjParam.LoginInfo.ConnectionStringForNet, "select cshopid from eb_trade where autoid = " + lngID);
            
            // When no trade row matches, ObjParam.ShopID keeps whatever value it already had, and
            // that value drives the platform lookup and IsCanUpload.
            if(shopid != null)   
                ObjParam.ShopID= Convert.ToInt64(shopid);

            var cebplat = "";
            var shop = SqlDB.ExecuteScalar(ObjParam.LoginInfo.ConnectionStringForNet, "select cebplatform from eb_shop where oid = " + ObjParam.ShopID);

            // cebplat stays empty when the shop has no row, which keeps Upload out of the yilian
            // branch and keeps UploadTrade from adding platform-specific fields.
            if(shop != null)
                cebplat = shop.ToString();
                                  
            // Only trades whose istoretype is 2 (null counted as 0) are updated; the shipment is
            // recorded with an empty cShipCode and a null cShipID. Doubling single quotes keeps
            // the trade code inside its literal, and the affected-row count decides the branch
            // below.
            var result = SqlDB.ExecuteNonQuery("update eb_trade set dShipTime= getdate(), sysstatus=N'ShipConfirm',cShipCode=N'',cShipID = null, status = N'WAIT_BUYER_CONFIRM_GOODS' where cTradeCode = '" + xmlDoc.SelectSingleNode("ufinterface/o2o_ship/header/ctradecode").InnerText.Replace("'", "''") + "' and isnull(istoretype,0)  = 2");

            // The trade code sits in a literal nested inside another literal, so each quote is
            // quadrupled: A'B becomes A''''B, which the outer statement hands to the procedure as
            // A''B, read as A'B by the inner query. This log row is written whether or not the
            // update matched.
            SqlDB.ExecuteNonQuery("exec EB_PROC_Operationlog  'null', 'null', N'(select autoid eb_trade where cTradeCode = ''" + xmlDoc.SelectSingleNode("ufinterface/o2o_ship/header/ctradecode").InnerText.Replace("'", "''''") + "'' and isnull(istoretype,0)  = 2 )', '1', N'O2O发货确认-上传', '" + _objParam.LoginInfo.UserInfo.UserName + "';");

            // Zero rows means the trade code is unknown or not store type 2; nothing is uploaded
            // in that case.
            if (Convert.ToInt32(result) > 0)
            {

                // Upload runs before the express fields are saved to the trade, so it sees them
                // only through the sExpressCoID and sExpressCode arguments, not through the trade
                // row.
                if (IsCanUpload(ObjParam.ShopID))
                {
                    Upload(lngID, CN, cebplat, sExpressCoID, sExpressCode,"");
                }

                if (sExpressCoID.Length > 0 && sExpressCode.Length > 0)
                {
                    // sExpressCoID is parsed again so only a number reaches the numeric column,
                    // and the tracking number has its quotes doubled.
                    SqlDB.ExecuteNonQuery("update eb_trade set cexpresscoid = " + long.Parse(sExpressCoID).ToString() + ",cexpresscode = N'" + sExpressCode.ToString().Replace("'", "''") + "'  where cTradeCode = '" + xmlDoc.SelectSingleNode("ufinterface/o2o_ship/header/ctradecode").InnerText.Replace("'", "''") + "' and isnull(istoretype,0)  = 2");

                }
            }
            else
            {
                // Tells the caller that this message shipped nothing.
                ObjParam.SingleShipCount = 1;
                return sMessage;

            }

            return "";
            }
            finally
            {
                // Closes the COM connection that Upload used for its status updates and log
                // entries.
                CN.Close();
            }
        }

        /// <summary>
        /// Returns three result tables for the header's trade code: the trade joined to its sales
        /// order main row and shop, the order lines with their non-child sales order details, and
        /// the sub-order lines with child-coded details. Held trades and lines with refund state 3
        /// are left out; only the second query also requires isClosed = 0.
        /// </summary>
        private DataSet GetTrade(XmlDocument doc)
        {
            // 查询订单信息
            var sSQL = "";

            DataSet ds = null;
            // Quotes are doubled so the code stays inside the N'...' literals of all three
            // queries.
            var tradeCode = doc.SelectSingleNode("ufinterface/o2o_ship/header/ctradecode").InnerText.Replace("'", "''");  // 交易号处理		

            sSQL = "select  t.tid,t.autoid,isnull(t.istoretype,0) as istoretype, isnull(t.seller_memo,'') as seller_memo,s.cShipShowTempCode,so.*, t.cExpressCoID,t.cExpressCode,t.isinvoice,t.iweight from EB_Trade t inner join SO_SOMain so on t.cSOID = so.ID left join EB_Shop s on s.oid = t.cshopid where t.isHold <> 1 and t.cTradeCode = N'" + tradeCode + "' order by ID; select o.cwhcode,i.iGroupType,i.cGroupCode,o.num,o.payment,isnull(o.refund_num,0) as refund_num,isnull(o.refund_fee,0.00) as refund_fee,isnull(o.cRefundState,0) as crefundstate,o.autoid as iOrderID,u.ichangrate as iebrate,sd.*,isnull (o.fStorageOffsetMoney,0)as fStorageOffsetMoney,isnull(o.fStorageDiscountMoney,0) as fStorageDiscountMoney,isnull(o.fStorageRefundMoney,0)as fStorageRefundMoney,isnull(o.fStorageDiscountRefundMoney,0)as fStorageDiscountRefundMoney from EB_Trade t inner join EB_Order o on t.autoid = o.parentid left join SO_SODetails sd on o.autoID = sd.icorrowno and sd.ccorvouchtype = N'EB10' and isnull(sd.cchildcode,N'') = N'' left join inventory i on sd.cInvCode = i.cInvCode  left join eb_item ii with(nolock) on ii.oid = o.citemid left join ComputationUnit u with(nolock) on u.cComunitCode = ii.cebunitid  where t.isHold <> 1 and t.isClosed=0 and isnull(o.cRefundState,0) <> 3 and o.parentID in (select autoid from eb_trade where cTradeCode = N'" + tradeCode + "') order by sd.ID,sd.AutoID; select o.cwhcode,i.iGroupType,i.cGroupCode,s.parentid,s.autoid as sID,sd.* from EB_Trade t inner join EB_Order o on t.autoid = o.parentid inner join EB_OrderSub s  on o.autoid = s.parentid left join SO_SODetails sd on s.autoID = sd.icorrowno and sd.ccorvouchtype = N'EB10' and isnull(sd.cchildcode,N'') <> N''  left join inventory i on sd.cInvCode = i.cInvCode  where t.isHold <> 1 and isnull(o.cRefundState,0) <> 3 and o.parentID in (select autoid from eb_trade where cTradeCode = N'" + tradeCode + "') order by sd.ID,sd.AutoID";
            ds = SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, sSQL);                                   

            return ds;  
        }

        /// <summary>
        /// Reads dlid and cdlcode from the first z:row of an ADO-persisted recordset, so dom must
        /// hold at least one row or the lookup throws. The status update runs on the passed COM
        /// connection while the log entry goes through the .NET connection string.
        /// </summary>
        private void WriteBack(long autoID, MSXML2.IXMLDOMDocument2 dom, ADODB.Connection conn)
        {            
            // WriteBack
            var builder = new System.Text.StringBuilder();
            var sSQL = "";
            var sSQL1 = "";
            var sSQL2 = "";
            var DeliveryID = "";
            var DeliveryCode = "";
            var writeBackResult = "";

            MSXML2.IXMLDOMNode node = null;

            object obj;

            int objCount = 0;
            int objCount1 = 0;
            int objCount2 = 0;


            node = dom.getElementsByTagName("z:row").get_item(0);

            DeliveryID = node.attributes.getNamedItem("dlid").text;
            DeliveryCode = node.attributes.getNamedItem("cdlcode").text;
            // objCount counts non-virtual items on the trade; objCount1 is non-zero when the trade
            // uses the ECDeliver ship mode.
            sSQL = "select count(1) from EB_Order o inner join EB_Item i on i.OID = o.cItemID where i.bVirtual = 0 and o.ParentID = " + autoID;
            sSQL1 = "select count(1) from EB_Trade with(nolock) where cShipMode = N'ECDeliver' and AutoID = " + autoID;
            sSQL2 = "select count(1) from EB_Trade with(nolock) where isupload = 1 and tid = (select tid from eb_trade where autoid = " + autoID + ")";
            objCount = (int)SqlDB.ExecuteScalar(this.ObjParam.LoginInfo.ConnectionStringForNet, sSQL);
            objCount1 = (int)SqlDB.ExecuteScalar(this.ObjParam.LoginInfo.ConnectionStringForNet, sSQL1);
            objCount2 = (int)SqlDB.ExecuteScalar(this.ObjParam.LoginInfo.ConnectionStringForNet, sSQL2);

            // A trade with only virtual items, or one shipped by ECDeliver, is confirmed and
            // flagged as uploaded at once; any other trade becomes Shipped and keeps its upload
            // flag. Example: two lines, both virtual, give objCount 0 and take this first branch.
            if (objCount == 0 || objCount1>0)
            {
                // 虚拟商品
                builder.Append("update eb_trade set dShipTime= getdate(),status ='WAIT_BUYER_CONFIRM_GOODS',sysstatus=N'ShipConfirm',isupload = 1,dUploadTime = getdate(),cShipCode=N'" + DeliveryCode + "',cShipID = " + DeliveryID + " where autoID = " + autoID.ToString() + ";");                
                writeBackResult = "发货确认";
            }
            else
            {
                // 回写EB_Trade表发货信息
                builder.Append("update eb_trade set dShipTime= getdate(), sysstatus=N'Shipped',cShipCode=N'" + DeliveryCode + "',cShipID = " + DeliveryID + " where autoID = " + autoID.ToString() + ";");
                writeBackResult = "发货";
            }
            
            // 执行回写		     
            if (builder.Length > 0)
            {                
                // The log entry follows as a separate statement, so it is written only after this
                // update returns without an exception.
                conn.Execute(builder.ToString(), out obj, -1);

                // 记录发货日志
                var sWriteLog = "exec EB_PROC_Operationlog  N'" + autoID.ToString() + "', 'null', N'null', '0', N'" + writeBackResult + "', '" + this.ObjParam.LoginInfo.UserInfo.UserName + "';";
                SqlDB.ExecuteNonQuery(_objParam.LoginInfo.ConnectionStringForNet, sWriteLog); 
                
            }
        }

        /// <summary>
        /// Applies the same virtual/ECDeliver decision as the DOM overload for a trade without a
        /// dispatch voucher. cShipID is written as SQL NULL through the literal "null" and
        /// cShipCode as empty text, and both statements go through the .NET connection string.
        /// </summary>
        private void WriteBack(long autoID)
        {            
            // WriteBack
            var builder = new System.Text.StringBuilder();
            var sSQL = "";
            var sSQL1 = "";
            var sSQL2 = "";
            // 无发货单：发货单号为空、发货单ID写null
            var DeliveryID = "null";
            var DeliveryCode = "";
            var writeBackResult = "";                                 
                       
            int objCount = 0;
            int objCount1 = 0;            

            sSQL = "select count(1) from EB_Order o inner join EB_Item i on i.OID = o.cItemID where i.bVirtual = 0 and o.ParentID = " + autoID;
            sSQL1 = "select count(1) from EB_Trade with(nolock) where cShipMode = N'ECDeliver' and AutoID = " + autoID;            
            objCount = (int)SqlDB.ExecuteScalar(this.ObjParam.LoginInfo.ConnectionStringForNet, sSQL);
            objCount1 = (int)SqlDB.ExecuteScalar(this.ObjParam.LoginInfo.ConnectionStringForNet, sSQL1);
        

            // Virtual-only or ECDeliver trades are confirmed and flagged as uploaded; all others
            // become Shipped.
            if (objCount == 0 || objCount1 > 0)
            {
                // 虚拟商品
                builder.Append("update eb_trade set dShipTime= getdate(),status ='WAIT_BUYER_CONFIRM_GOODS',sysstatus=N'ShipConfirm',isupload = 1,dUploadTime = getdate(),cShipCode=N'" + DeliveryCode + "',cShipID = " + DeliveryID + " where autoID = " + autoID.ToString() + ";");
                writeBackResult = "发货确认";
            }
            else
            {
                // 回写EB_Trade表发货信息
                builder.Append("update eb_trade set dShipTime= getdate(), sysstatus=N'Shipped',cShipCode=N'" + DeliveryCode + "',cShipID = " + DeliveryID + " where autoID = " + autoID.ToString() + ";");
                writeBackResult = "发货";
            }

            // 执行回写		     
            if (builder.Length > 0)
            {
                SqlDB.ExecuteNonQuery(_objParam.LoginInfo.ConnectionStringForNet, builder.ToString());

                // 记录发货日志
                var sWriteLog = "exec EB_PROC_Operationlog  N'" + autoID.ToString() + "', 'null', N'null', '0', N'" + writeBackResult + "', '" + this.ObjParam.LoginInfo.UserInfo.UserName + "';";
                SqlDB.ExecuteNonQuery(_objParam.LoginInfo.ConnectionStringForNet, sWriteLog);
                
            }
        }

        /// <summary>
        /// Reports the shipment of trade autoID and, on success, sets it to ShipConfirm with
        /// isupload = 1 through conn, then logs the step on the same connection. A platform line
        /// that fails raises an exception with the cleaned error text before the trade row is
        /// touched.
        /// </summary>
        private void Upload(long autoID, ADODB.Connection conn,string cebplat,string cexcoid,string cexcode,string dlid)
        { 
            var builder = new System.Text.StringBuilder();
            object obj;
            var cShopid = "";
	        var cShopName = "";
	        var tid = "";
            // Finds trades sharing this trade's tid that are already uploaded; if any exist the
            // platform call is skipped and only the local status is updated.
            var sSQL = "select tid  from eb_trade  with(nolock) where tid in (select tid from eb_Trade with(nolock)  where   autoID = "+autoID+")  and isupload =1 ";
            object obj1;
            string logSql;
            DataSet ds = SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, sSQL);            
            if (ds!=null && ds.Tables[0].Rows.Count>0)
            {              
                // Only this trade row is updated, not the sibling that was already uploaded.
                builder.Append("update eb_trade set sysstatus=N'ShipConfirm',isupload = 1,dUploadTime = getdate(),status ='WAIT_BUYER_CONFIRM_GOODS' where autoid = " + autoID);
		        conn.Execute(builder.ToString(), out obj, -1);
		        logSql = "exec EB_PROC_Operationlog  N'" + autoID.ToString() + "', 'null', N'null', '0', N'O2O发货确认', '" + this.ObjParam.LoginInfo.UserInfo.UserName + "';";
                conn.Execute(logSql, out obj1, -1);

            }
            else
            {

                // A yilian shop without complete express data is sent as a self-pickup: company
                // code and tracking number are empty and selfpick is 1.
                if (cebplat.ToLower() == "yilian" && (cexcoid.Length == 0 || cexcode.Length == 0))
                {
                    // isupload must still be 0; if the trade is already flagged as uploaded no row
                    // returns and nothing is sent.
                    sSQL = "select s.cebplatform,t.sysstatus,t.cshopid,s.cshopname,t.tid,isnull(t.isupload,0) as isupload from EB_Trade t with(nolock) inner join eb_shop s on t.cshopid = s.oid where isnull(t.isupload,0) = 0 and AutoID = " + autoID;
                    DataSet dsTrade = SqlDB.ExecuteDataSet(ObjParam.LoginInfo.ConnectionStringForNet, sSQL);
                    if (dsTrade != null && dsTrade.Tables[0].Rows.Count > 0)
                    {
                        cShopid = dsTrade.Tables[0].Rows[0]["cshopid"].ToString().Trim();
                        cShopName = dsTrade.Tables[0].Rows[0]["cshopname"].ToString().Trim();
                        tid = dsTrade.Tables[0].Rows[0]["tid"].ToString().Trim();

                        // The service client is created per call and authenticated by
                        // ObjParam.User_Token.
                        ISwitchService sw = new SwitchServiceClient();
                        string token = ObjParam.User_Token;
                        XmlDocument _docXml = new XmlDocument();
                        XmlElement root = _docXml.CreateElement("ship_infos");
                        _docXml.AppendChild(root);

                        XmlNode root2 = _docXml.CreateElement("ship_info");

                        XmlElement shop_id = _docXml.CreateElement("shop_id");
                        shop_id.InnerText = cShopid;
                        root2.AppendChild(shop_id);

                        XmlElement shop_name = _docXml.CreateElement("shop_name");
                        shop_name.InnerText = cShopName;
                        root2.AppendChild(shop_name);

                        XmlElement t_id = _docXml.CreateElement("tid");
                        t_id.InnerText = tid;
                        root2.AppendChild(t_id);

                        XmlElement company_code = _docXml.CreateElement("company_code");
                        company_code.InnerText = "";
                        root2.AppendChild(company_code);

                        XmlElement delivery_no = _docXml.CreateElement("delivery_no");
                        delivery_no.InnerText = "";
                        root2.AppendChild(delivery_no);

                        XmlElement is_success = _docXml.CreateElement("is_success");
                        is_success.InnerText = "";
                        root2.AppendChild(is_success);

                        XmlElement err_msg = _docXml.CreateElement("err_msg");
                        err_msg.InnerText = "";
                        root2.AppendChild(err_msg);

                        XmlElement selfpick = _docXml.CreateElement("selfpick");
                        selfpick.InnerText = "1";
                        root2.AppendChild(selfpick);

                        root.AppendChild(root2);                        

                        string result1 = string.Empty;

                        // The response text replaces the request in _docXml.
                        result1 = sw.ConfirmShipped(token, _docXml.OuterXml);

                        _docXml.LoadXml(result1);

                        //判断返回值，是否成功
                        if (_docXml.SelectNodes("ship_infos").Count != 0)
                        {
                            XmlNodeList node = _docXml.SelectNodes("ship_infos/ship_info");

                            foreach (XmlNode nd in node)
                            {
                                if (nd.SelectSingleNode("is_success").InnerText != "true")
                                {
                                    dsTrade.Dispose();
                                    // Anchor elements are cut out of err_msg by the regex and the
                                    // "Remote service error:" prefix is dropped before the text is
                                    // thrown.
                                    throw new Exception("线上订单修改发货状态出错：" + Regex.Replace(nd.SelectSingleNode("err_msg").InnerText, "<a(\\s[^<>]+).*?</a>", "").Replace("Remote service error:", ""));
                                }
                            }
                        }


                        // The local status is written only after every ship_info in the response
                        // passed.
                        builder.Append("update eb_trade set sysstatus=N'ShipConfirm',isupload = 1,dUploadTime = getdate(),status ='WAIT_BUYER_CONFIRM_GOODS' where autoid = " + autoID);
                        conn.Execute(builder.ToString(), out obj, -1);
                        logSql = "exec EB_PROC_Operationlog  N'" + autoID.ToString() + "', 'null', N'null', '0', N'O2O发货确认', '" + this.ObjParam.LoginInfo.UserInfo.UserName + "';";
                        conn.Execute(logSql, out obj1, -1);

                        _docXml = null; 
                    }
                    dsTrade.Dispose();
                }
                else
                {
                    // Without both express values from the message, company and tracking number
                    // come from the trade view's own express company. With both given, the company
                    // id is put into the join and the tracking number, quotes doubled, is selected
                    // as cExpressCode.
                    if (cexcoid.Length == 0 || cexcode.Length == 0)
                        sSQL = "select a.autoID,cShopID ,cShopName,tid,c.cCompany_Code,cExpressCode,b.Telephone,isnull(b.bOffline,0) as isOffline  from eb_view_tradelist_neweb a with(nolock) left join EB_ExpressCo b on  a.cexpresscoid  = b.OID left join EB_EBCompanyRelation c on b.cCompanyCode = c.cCompanyCode and a.cEBPlatform = c.cEBPlatForm where a.isupload = 0 and autoID = " + autoID;

                    else
                        sSQL = "select a.autoID,cShopID ,cShopName,tid,c.cCompany_Code, N'" + cexcode.ToString().Replace("'", "''") + "'  as cExpressCode,b.Telephone,isnull(b.bOffline,0) as isOffline  from eb_view_tradelist_neweb a with(nolock) left join EB_ExpressCo b on  "+ long.Parse(cexcoid).ToString() +"  = b.OID left join EB_EBCompanyRelation c on b.cCompanyCode = c.cCompanyCode and a.cEBPlatform = c.cEBPlatForm where a.isupload = 0 and autoID = " + autoID ;

                    DataSet dsUpLoad = SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, sSQL);
                    if (dsUpLoad != null && dsUpLoad.Tables[0].Rows.Count > 0)
                    {

                        XmlDocument _docXml = new XmlDocument();
                        // UploadTrade builds the request from these rows, calls the service and
                        // returns the parsed response.
                        _docXml = UploadTrade(dsUpLoad.Tables[0], cebplat);
                        //判断返回值，是否成功
                        if (_docXml.SelectNodes("ship_infos").Count != 0)
                        {
                            XmlNodeList node = _docXml.SelectNodes("ship_infos/ship_info");

                            foreach (XmlNode nd in node)
                            {
                                if (nd.SelectSingleNode("is_success").InnerText != "true")
                                {
                                    dsUpLoad.Dispose();
                                    throw new Exception("线上订单修改发货状态出错：" + Regex.Replace(nd.SelectSingleNode("err_msg").InnerText, "<a(\\s[^<>]+).*?</a>", "").Replace("Remote service error:", ""));
                                }
                            }
                        }

                        builder.Append("update eb_trade set sysstatus=N'ShipConfirm',isupload = 1,dUploadTime = getdate(),status ='WAIT_BUYER_CONFIRM_GOODS' where autoid = " + autoID);
                        conn.Execute(builder.ToString(), out obj, -1);
                        logSql = "exec EB_PROC_Operationlog  N'" + autoID.ToString() + "', 'null', N'null', '0', N'O2O发货确认', '" + this.ObjParam.LoginInfo.UserInfo.UserName + "';";
                        conn.Execute(logSql, out obj1, -1);

                        _docXml = null; 
                    }
                    dsUpLoad.Dispose();
                }
                
            }
            ds.Dispose();

        }       

        /// <summary>
        /// Inserts one EB_ErrLog row per tid in dicErrLog, all with the same action text and in a
        /// single batch; an empty dictionary sends nothing.
        /// </summary>
        private void WriteErrLog(Dictionary<string, string> dicErrLog)
        {
            var builder = new System.Text.StringBuilder();

            foreach (string keyTid in dicErrLog.Keys)
            {
                string sMsg = dicErrLog[keyTid];
                // Keeps only the text before the first detail separator: "A，详细错误如下B" is stored as
                // "A", and a message without the separator is stored whole, trimmed.
                string[] arrMsg = Regex.Split(sMsg, "，详细错误如下", RegexOptions.IgnoreCase);  //过滤详细信息
                if (arrMsg.Length != 0)
                {
                    sMsg = arrMsg[0];
                }
                builder.Append("insert into EB_ErrLog (tid, cErrLog, cAction, time) values('" + keyTid + "','" + sMsg.Trim() + "', '发货' , getdate());");                      
		    }
		    if (builder.Length > 0)
            {
                SqlDB.ExecuteNonQuery(this.ObjParam.LoginInfo.ConnectionStringForNet, builder.ToString());
            }
        }

        /// <summary>
        /// Returns "是" when the account option bFHQACheck is on and the U8 check object reports
        /// that this inventory needs inspection for this customer under cus_2_inv; otherwise "否".
        /// When the option is off, the COM check object is never created.
        /// </summary>
        private string bInvNeedQMCheck(U8Login.clsLogin login, string cinvcode, string ccuscode)
        {
            string sRet = "否";
            bool bNeedQMCheck = false;
            if (EBPubClass.getSAAccInfomation("bFHQACheck"))
            {
	            clsIsCheck isCheck = new clsIsCheckClass();
	            QMCheckType checkType = QMCheckType.cus_2_inv;
	            bNeedQMCheck = isCheck.IsCheck(ref cinvcode, ref ccuscode, ref checkType, ref login);	
            }
            sRet = bNeedQMCheck? "是" : "否";
            return sRet;
        }

        // 创建销售出库单
        private string CreateSaleOut(U8Login.clsLogin login, object sys, object voucher, string lngID, string strVouchCode, ADODB.Connection CN, MSXML2.IXMLDOMElement ele)
        {
            object obj;
            object[] args;
            try
            {
                // needed by SA.DLL because this dll will call sa.dll with Authority[check]
                var ret = "";
                // Each flag is a late-bound property assignment on sys; the five bAuth_ flags and
                // bCrCheckBalance, bCrCheckDate, bLowPrice, bCheckDispFormula, bCheckZeroOut and
                // bCusInvLimited are set false, the rest true.
                Microsoft.VisualBasic.Interaction.CallByName(sys, "bManualTrans", Microsoft.VisualBasic.CallType.Let, new object[] { true });
                Microsoft.VisualBasic.Interaction.CallByName(sys, "bAuth_Cus", Microsoft.VisualBasic.CallType.Let, new object[] { false });
                Microsoft.VisualBasic.Interaction.CallByName(sys, "bAuth_Dep", Microsoft.VisualBasic.CallType.Let, new object[] { false });
                Microsoft.VisualBasic.Interaction.CallByName(sys, "bAuth_Inv", Microsoft.VisualBasic.CallType.Let, new object[] { false });
                Microsoft.VisualBasic.Interaction.CallByName(sys, "bAuth_Per", Microsoft.VisualBasic.CallType.Let, new object[] { false });
                Microsoft.VisualBasic.Interaction.CallByName(sys, "bAuth_Quo", Microsoft.VisualBasic.CallType.Let, new object[] { false });
                Microsoft.VisualBasic.Interaction.CallByName(sys, "bMaker", Microsoft.VisualBasic.CallType.Let, new object[] { true });
                Microsoft.VisualBasic.Interaction.CallByName(sys, "bChangTaxRate", Microsoft.VisualBasic.CallType.Let, new object[] { true });
                Microsoft.VisualBasic.Interaction.CallByName(sys, "bCrCheckBalance", Microsoft.VisualBasic.CallType.Let, new object[] { false });
                Microsoft.VisualBasic.Interaction.CallByName(sys, "bCrCheckDate", Microsoft.VisualBasic.CallType.Let, new object[] { false });
                Microsoft.VisualBasic.Interaction.CallByName(sys, "bLowPrice", Microsoft.VisualBasic.CallType.Let, new object[] { false });
                Microsoft.VisualBasic.Interaction.CallByName(sys, "bCheckDispFormula", Microsoft.VisualBasic.CallType.Let, new object[] { false });
                Microsoft.VisualBasic.Interaction.CallByName(sys, "bAutoVerSaleOut", Microsoft.VisualBasic.CallType.Let, new object[] { true });
                Microsoft.VisualBasic.Interaction.CallByName(sys, "bCheckZeroOut", Microsoft.VisualBasic.CallType.Let, new object[] { false });
                Microsoft.VisualBasic.Interaction.CallByName(sys, "bCusInvLimited", Microsoft.VisualBasic.CallType.Let, new object[] { false });
                Microsoft.VisualBasic.Interaction.CallByName(sys, "bNotNeedInitEA", Microsoft.VisualBasic.CallType.Let, new object[] { true });
                // 获取对应订单所有序列号信息
                bool bUseSerialNo = false;
                // Serial numbers are used only when ele has a serialno element with at least one
                // child.
                MSXML2.IXMLDOMDocument2 domSN = SplitVouch(ele);
                if (domSN != null)
                {
                    if (domSN.documentElement.childNodes.length >= 1)
                    {
                        bUseSerialNo = true;
                    }
                }
            // 查询发货单body
            MSXML2.IXMLDOMDocument2 domBody = new MSXML2.DOMDocumentClass();
            ADODB.Recordset rs = new ADODB.RecordsetClass();
            // Only parent-level dispatch lines (empty cparentcode) are read, each with its sales
            // order line's row number, and persisted as XML so SaveSN can match them to serial
            // rows.
            string sSql = "select idlsid,d.isosid,isnull(d.cchildcode,N'') as childcode,icorrowno from dispatchlists d inner join so_sodetails sd on d.isosid = sd.isosid where dlid = " + lngID + " and isnull(d.cparentcode,N'') = N''";
            rs.Open(sSql, CN, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockOptimistic, -1);
            rs.Save(domBody, PersistFormatEnum.adPersistXML);
            // 保存序列号信息
            if (bUseSerialNo)
            {
                ret = SaveSN(login, CN, lngID, domSN, domBody);          
            }
            // A serial-number failure returns here before any temp table or voucher work.
            if (ret != "") return ret;
            // 清除临时表
            CN.Execute("if exists(select 1  where isnull(object_id(N'tempdb..#saleconsignmentbp'),0)<>0 ) drop table #saleconsignmentbp ", out obj, -1);
            CN.Execute(" select idlsid,cbatch,cposition,dvdate,dmdate,imassdate,cmassunit,dexpirationdate,iexpiratdatecalcu,cexpirationdate into #saleconsignmentbp from dispatchlists with (nolock) where 1=2 ", out obj, -1);
            CN.Execute("insert into #saleconsignmentbp(idlsid,cbatch,cposition,dvdate,dmdate,imassdate,cmassunit,dexpirationdate,iexpiratdatecalcu,cexpirationdate) select idlsid,cbatch,cposition,dvdate,dmdate,imassdate,cmassunit,dexpirationdate,iexpiratdatecalcu,cexpirationdate from dispatchlists where dlid = " + lngID + " and isnull(cparentcode,N'') = N'' ", out obj, -1);
            int intID = int.Parse(lngID);            
            bool bChkNegSales = true;
            string sNegCheckType = "1";
            // The voucher receives the integer id and the same connection CN, the session that
            // holds #saleconsignmentbp.
            args = new object[] { intID, CN, bChkNegSales, sNegCheckType };
            ret = (string)Microsoft.VisualBasic.Interaction.CallByName(voucher, "CreateSaleOut", Microsoft.VisualBasic.CallType.Method, args);

            return ret;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        // 生成发货单序列号

        private string SaveSN(U8Login.clsLogin login, ADODB.Connection CN, string strMainID, MSXML2.IXMLDOMDocument2 domSN, MSXML2.IXMLDOMDocument2 domBody)
        {
            string ret = "";
            string strVouchKey = "";
            if (domSN != null)
            {
                if (domSN.documentElement.childNodes.length >= 1)
                {                    
                    domSN.documentElement.setAttribute("vouchtype", "dispatchlist");
                    domSN.documentElement.setAttribute("mainid", strMainID);
                    MSXML2.IXMLDOMNodeList nodData = domBody.selectNodes("//z:row");
                    foreach (MSXML2.IXMLDOMElement eleData in nodData)
                    {
                        MSXML2.IXMLDOMNodeList list;
                        // Parent lines match serial rows with the same lineid and an empty pid,
                        // child lines match rows with a non-empty pid; a line with icorrowno 12
                        // and no childcode takes rows with lineid='12' and pid=''.
                        if (eleData.attributes.getNamedItem("childcode") == null || (eleData.attributes.getNamedItem("childcode").nodeValue).ToString() == "")
                            list = domSN.documentElement.selectNodes("//row[@lineid='" + (eleData.attributes.getNamedItem("icorrowno").nodeValue).ToString() + "' and @pid='']");
                        else
                            list = domSN.documentElement.selectNodes("//row[@lineid='" + (eleData.attributes.getNamedItem("icorrowno").nodeValue).ToString() + "' and @pid!='']");
                        foreach (MSXML2.IXMLDOMElement element in list)
                        {
                            // saleautoid ties the serial row to the dispatch line id idlsid.
                            element.setAttribute("saleautoid", eleData.attributes.getNamedItem("idlsid").nodeValue);
                        }
                    }
                    Interop.U8SCMSTImportSN_EB.clsImportFromEAIClass checkSN = new Interop.U8SCMSTImportSN_EB.clsImportFromEAIClass();
                    if (checkSN != null)
                    {
                        bool logFlag = true;
                        object loginObject = login;
                        checkSN.SaveSNForSaleEAI(ref loginObject, ref CN, ref domSN, ref strVouchKey, ref logFlag);
                        if (strVouchKey != "")
                        {
                            ret = "序列号处理失败";
                        }
                    }                                                                                
                }
            }
            return ret;
        }

        // 根据子件参数拆分序列号
        private MSXML2.IXMLDOMDocument2 SplitVouch(MSXML2.IXMLDOMElement ele)
        {
            MSXML2.IXMLDOMNode snNode = ele.selectSingleNode("serialno");
            if (snNode == null) return null;
            
            MSXML2.IXMLDOMDocument2 dom = new MSXML2.DOMDocumentClass();
            dom.loadXML("<?xml version='1.0' encoding='gb2312'?> \n" + snNode.xml);

            snNode = null;

            return dom;            
        }

        /// <summary>
        /// True when EB_Switch_ShopSetting has at least one row for the shop with iAuthStatus 1,
        /// otherwise false.
        /// </summary>
        private bool IsCanUpload(long shopID)
        {
            var result = false;
            var sSQL = "select * from EB_Switch_ShopSetting where iAuthStatus = 1 and iShopID =  " + shopID;
            DataSet objDs = SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, sSQL);       
            if(objDs !=null && objDs.Tables[0].Rows.Count >0)
            {
                result = true;
            }
            else
            {
                result = false;
            }

            objDs.Dispose();
            return result;
        }

        /// <summary>
        /// Builds one ship_info per row with shop, tid, express company code and tracking number,
        /// adds fields chosen by the lower-cased ebPlat, and sends them in one ConfirmShipped call
        /// with the user token. Returns the response loaded into the same document.
        /// </summary>
        private XmlDocument UploadTrade(DataTable tradeTable, string ebPlat)
        {
            ISwitchService sw = new SwitchServiceClient();
            string token = ObjParam.User_Token;
            XmlDocument _docXml = new XmlDocument();
            XmlElement root = _docXml.CreateElement("ship_infos");
            _docXml.AppendChild(root);
            foreach (DataRow dRow in tradeTable.Rows)
            {
                XmlNode root2 = _docXml.CreateElement("ship_info");

                XmlElement shop_id = _docXml.CreateElement("shop_id");
                shop_id.InnerText = dRow["cShopID"].ToString();
                root2.AppendChild(shop_id);

                XmlElement shop_name = _docXml.CreateElement("shop_name");
                shop_name.InnerText = dRow["cShopName"].ToString();
                root2.AppendChild(shop_name);

                XmlElement t_id = _docXml.CreateElement("tid");
                t_id.InnerText = dRow["tid"].ToString();
                root2.AppendChild(t_id);

                XmlElement company_code = _docXml.CreateElement("company_code");
                company_code.InnerText = dRow["cCompany_Code"].ToString();
                root2.AppendChild(company_code);

                XmlElement delivery_no = _docXml.CreateElement("delivery_no");
                delivery_no.InnerText = dRow["cExpressCode"].ToString();
                root2.AppendChild(delivery_no);

                XmlElement is_success = _docXml.CreateElement("is_success");
                is_success.InnerText = "";
                root2.AppendChild(is_success);

                XmlElement err_msg = _docXml.CreateElement("err_msg");
                err_msg.InnerText = "";
                root2.AppendChild(err_msg);

                // For top, isOffline is "True" only when the row's isOffline is "1"; any other
                // value gives "False".
                if (ebPlat.ToLower() == "top")
                {
                    var isOffline = "False";
                    if (dRow["isOffline"].ToString() == "1")
                        isOffline = "True";

                    XmlElement isoffline = _docXml.CreateElement("isOffline");
                    isoffline.InnerText = isOffline;
                    root2.AppendChild(isoffline);
                }
                else if(ebPlat.ToLower() == "paipai")
                {                    
                    // For paipai, the configured paipaideliveryDays value replaces the initial 15.
                    var sValue = "15";
                    sValue = SqlDB.ExecuteScalar(this.ObjParam.LoginInfo.ConnectionStringForNet, "select cValue from AccInformation where cSysID = 'EB' and cName = 'paipaideliveryDays'").ToString();

                    XmlElement deliveryDays = _docXml.CreateElement("deliveryDays");
                    deliveryDays.InnerText = sValue;
                    root2.AppendChild(deliveryDays);
                }
                else if (ebPlat.ToLower() == "dangdang")
                {
                    // For dangdang, adds the express company telephone and one ItemInfo per order
                    // line with a non-empty OID, reading num_iid, num as an integer and the
                    // promotion id by column position.
                    XmlElement delivery_company_tel = _docXml.CreateElement("delivery_company_tel");
                    delivery_company_tel.InnerText = dRow["Telephone"].ToString();
                    root2.AppendChild(delivery_company_tel);
                    DataSet dstmp = SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, "select num_iid,num,isnull(belongProductsPromoID,N'') as belongProductsPromoID from EB_Order where isnull(OID,N'') <> N'' and parentid = " + dRow["autoid"].ToString());

                    if (dstmp != null && dstmp.Tables[0].Rows.Count > 0)
                    {
                        XmlNode delivery_items = _docXml.CreateElement("delivery_items");
                        for (int i = 0; i < dstmp.Tables[0].Rows.Count; i++)
                        {
                            XmlNode ItemInfo = _docXml.CreateElement("ItemInfo");

                            XmlElement itemID = _docXml.CreateElement("itemID");
                            itemID.InnerText = dstmp.Tables[0].Rows[i][0].ToString();
                            ItemInfo.AppendChild(itemID);

                            XmlElement sendGoodsCount = _docXml.CreateElement("sendGoodsCount");
                            sendGoodsCount.InnerText = Convert.ToInt32(dstmp.Tables[0].Rows[i][1]).ToString();
                            ItemInfo.AppendChild(sendGoodsCount);

                            XmlElement belongProductsPromoID = _docXml.CreateElement("belongProductsPromoID");
                            belongProductsPromoID.InnerText = dstmp.Tables[0].Rows[i][2].ToString();
                            ItemInfo.AppendChild(belongProductsPromoID);

                            delivery_items.AppendChild(ItemInfo);
                        }
                        root2.AppendChild(delivery_items);
                    }
                }
                else if(ebPlat.ToLower() == "suning")
                {
                    // For suning, lists the OIDs of order lines that have a num_iid, comma-joined;
                    // OIDs 11 and 12 build "11,12," and Substring drops the trailing comma to give
                    // "11,12".
                    DataSet dstmp = SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, "select oid from EB_Order where isnull(OID,N'') <> N'' and isnull(num_iid,N'') <> N'' and parentid = " + dRow["autoid"].ToString());
                    if (dstmp != null && dstmp.Tables[0].Rows.Count > 0)
                    {
                        XmlElement orderLineNo = _docXml.CreateElement("orderLineNumbers");
                        string sOrders = "";
                        for (int j = 0; j < dstmp.Tables[0].Rows.Count; j++)
                        {                            
                            sOrders = sOrders + dstmp.Tables[0].Rows[j][0].ToString() + ",";
                        }
                        orderLineNo.InnerText = sOrders.Substring(0, sOrders.Length - 1);
                        root2.AppendChild(orderLineNo);
                    }

                }
                // Each ship_info is attached only after all its fields are added.
                root.AppendChild(root2);
            }

            string result = string.Empty;

            result = sw.ConfirmShipped(token, _docXml.OuterXml);

            // The response replaces the request; a response that is not XML throws here and
            // propagates out of Upload.
            _docXml.LoadXml(result);
           return _docXml;
        }





    }
    
}
