/*
 * Downloads e-commerce trades for one shop into EB_Trade and EB_Order, then fills in shop
 * defaults, ERP item mappings, customer codes and invoice types with per-platform SQL. Do opens
 * one SqlConnection, reads the shop's platform and distribution flag, and takes its XML either
 * from ObjParam.XmlStr or from GetTrade, which sends a query to the switch service. A reply with a
 * Msg element is handled as a list of autoids already present in EB_Trade and goes straight to the
 * update SQL; any other reply is parsed into Trade objects, post-processed, stripped of trades
 * that must not be overwritten, saved, and then updated the same way. ObjParam carries the inputs
 * and receives AutoIDList and DownloadCount as results, so it must be set before Do is called.
 * Each batch of updates joins through a temporary bulk table of ids that is created for the batch
 * and dropped once the batch is done.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Xml;
using System.Transactions;
using System.Linq;

using System.Text;
using SelsaRo.U8.EB.SwitchCenter.ServiceClient;
using SelsaRo.U8.EB.BusinessDB;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// Runs one download for the shop described by ObjParam; the class keeps no state between calls
    /// except its two properties.
    /// </summary>
    public class TradeDownloadBP
    {
        /// <summary>
        /// Holds both the inputs Do and GetTrade read (ShopID, ShopName, LoginInfo, XmlStr, time
        /// range, status flags, token, buyer nick, tid list) and the outputs Do writes (AutoIDList,
        /// DownloadCount); Do dereferences it at once, so it must be assigned first.
        /// </summary>
        private ObjParam _objParam;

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
        /// <summary>
        /// Only read by GetTrade, where true sends the request type "auto" and false sends "hand";
        /// it has no effect when ObjParam.XmlStr supplies the XML.
        /// </summary>
        private bool _isSysRequest;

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
        /// Returns true on every path that does not throw, including early exits with nothing
        /// saved, so callers learn the outcome from ObjParam.AutoIDList, ObjParam.DownloadCount or
        /// the rethrown exception rather than from the return value.
        /// </summary>
        public bool Do()
        {
            // Only this opening message and the closing one near the end are written to the log;
            // the intermediate log_info assignments just overwrite the string.
            string log_info = "**EB_Log[TradeDownloadBP-订单下载]：订单下载开始[" + DateTime.Now.ToString() + "]*****************";
            LogHelper.Logger(log_info);

            // Later receives the tids of the parsed trades and feeds the temporary tid table used
            // by the overwrite checks.
            List<string> dicNonTrd = new List<string>();

            // Start of the whole run, used only for the total seconds in the final log line.
            DateTime dtStart = DateTime.Now;
            // The connection is opened before the try, so a failure to open propagates unchanged
            // and skips both the catch's rewording and the finally block.
            SqlConnection sqlconn = new SqlConnection(ObjParam.LoginInfo.ConnectionStringForNet);
            sqlconn.Open();
            try
            {
                // The per-stage timer dt is reset before each stage and subtracted afterwards to
                // get the seconds placed into log_info.
                log_info = "交换中心下载开始[" + DateTime.Now.ToString() + "]";
                DateTime dt = DateTime.Now;

                // Stays empty when the shop row is missing, which sends every platform switch
                // below into its final else branch and skips all platform-specific follow-ups.
                string ebPlat = "";
                bool bfenxiaoShop = false;
                // ShopID is concatenated into the SQL text as is, so it must be the numeric OID of
                // an EB_Shop row; bfenxiao comes back as 0 when NULL.
                DataSet dstemp = SqlDB.ExecuteDataSet(sqlconn, "select cEBPlatform, isnull(bfenxiao,0) as bfenxiao from EB_Shop where OID = " + ObjParam.ShopID);

                // Only the first row is read; OID is expected to identify a single shop.
                if (dstemp != null && dstemp.Tables != null && dstemp.Tables[0].Rows.Count > 0)
                {
                    ebPlat = dstemp.Tables[0].Rows[0]["cEBPlatform"].ToString();
                    // bfenxiao is passed to PostProcess only; the SQL branches read the flag again
                    // from EB_Shop themselves.
                    bfenxiaoShop = Convert.ToBoolean(dstemp.Tables[0].Rows[0]["bfenxiao"]);
                }
                dstemp.Dispose();

                string strXml = "";
                // An empty XmlStr means a live download through GetTrade; any other text is
                // processed as if it were the switch service reply.
                if (ObjParam.XmlStr == "")
                {
                    strXml = GetTrade(ebPlat, sqlconn);
                }
                else
                {
                    strXml = ObjParam.XmlStr;
                }
                // Malformed XML makes LoadXml throw, which ends in the catch block and is rethrown
                // with the download-error prefix.
                XmlDocument mXmlDoc = new XmlDocument();
                mXmlDoc.LoadXml(strXml);
                string strMsg = "OK";
                string ebBulkTable;
                StringBuilder sbSql;
                // A Msg element marks the reply as a result list (message, sucucessCount,
                // autoidList) instead of trade data; this branch never reaches the Trade parsing
                // below and always returns from inside.
                if (mXmlDoc.DocumentElement.SelectSingleNode("Msg") != null)
                {
                    strMsg = mXmlDoc.DocumentElement.SelectSingleNode("Msg").InnerText.ToString();
                    // Any Msg text other than exactly "OK" returns true without touching
                    // ObjParam.AutoIDList or DownloadCount, so they keep whatever values the
                    // caller left in them.
                    if (strMsg != "OK")
                    {
                        LogHelper.Logger("**EB_Log[return] != OK");
                        return true;
                    }
                    // Parses the same text a second time only to log its InnerXml.
                    XmlDocument mXmlDoc2 = new XmlDocument();
                    mXmlDoc2.LoadXml(strXml);
                    LogHelper.Logger("BP gettrade return XML :" + mXmlDoc2.InnerXml.ToString());
                    // AutoIDList is replaced, not appended to, so results from an earlier call on
                    // the same ObjParam are discarded.
                    ObjParam.AutoIDList = new List<string>();
                    // int.Parse throws if sucucessCount is missing or not a whole number, which
                    // ends in the catch block; the count is taken as reported and not checked
                    // against the id list.
                    ObjParam.DownloadCount = int.Parse(mXmlDoc2.DocumentElement.SelectSingleNode("sucucessCount").InnerText.ToString());
                   
                    // The autoid values are comma separated and are joined against EB_Trade.autoid
                    // below, so they must be ids of rows that already exist there.
                    string strAudoidList = mXmlDoc2.DocumentElement.SelectSingleNode("autoidList").InnerText.ToString();
                    LogHelper.Logger("**back sucess");
                    // For example "12,15" gives two entries, each copied into AutoIDList in order.
                    string[] item = strAudoidList.Split(',');
                    #region eb_shop、eb_trade、eb_order关联更新
                    foreach (string tmpS in item)
                    {
                        ObjParam.AutoIDList.Add(tmpS);
                    }
                    if (ObjParam.AutoIDList.Count == 0)
                    {
                        LogHelper.Logger("**EB_Log[return]this.ObjParam.AutoIDList.Count == 0");
                        return true;
                    }
                    // From here the reported autoids get the same shop, express and item mapping
                    // updates that freshly saved trades get further down.
                    log_info = "关联更新订单店铺-快递公司-商品对照等信息开始[" + DateTime.Now.ToString() + "]";
                    dt = DateTime.Now;
                    List<string> retList = ObjParam.AutoIDList;
                    // Loads the ids into a temporary table whose name is returned; all SQL in this
                    // branch joins on its autoid column and the table is dropped at the end of the
                    // branch.
                    ebBulkTable = EBPubClass.CreateTempBulkTablebyIdList(retList, "successList", sqlconn);
                    // One builder is reused for several batches; it is emptied with Remove after
                    // each execution so statements are not run twice.
                    sbSql = new StringBuilder(1000);

                    //根据传入的店铺ID、快递公司、商品ERP对照更新

                    if (ebPlat.ToLower() == "paipai")
                    {
                        // Paipai: every trade of this shop in the id table gets the shop's
                        // business type, customer, department, person, two code fields and ship
                        // mode, overwriting the trade's own ship mode, and its status is set to
                        // UnApprove.
                        sbSql.Append("Update EB_Trade set cBusType=b.cBusType,cCusCode =b.cCusCode,cDepCode = b.cDepCode,");
                        sbSql.Append("cPersonCode = b.cPersonCode,cSTCode = b.cSTCode,cSSCode = b.cSSCode,");
                        sbSql.Append("cShipMode = b.cShipMode ");
                        sbSql.Append(",sysStatus = N'UnApprove' from EB_Trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid inner join EB_Shop b on t.cShopID=b.OID ");
                        sbSql.Append("where b.Oid = " + ObjParam.ShopID + ";");

                        //与子表关联更新

                        //先按照商品编码对照规则更新
                        
                        sbSql.Append("Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 ");
                        // First paipai pass for lines without outer_sku_id: match num_iid to
                        // cEBItemCode and outer_iid to cOutSKUID; like every line mapping here, it
                        // fills only lines with no cItemID yet and skips postage, discount,
                        // service and platform-discount lines.
                        sbSql.Append("from EB_Order a inner join " + ebBulkTable + " tmp on tmp.autoid=a.parentid inner join EB_View_ItemInvDetails b on a.num_iid = b.cEBItemCode and isnull(a.outer_iid,'' ) = isnull(b.cOutSKUID,'') where isnull(a.cItemID,0) = 0 and " + ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isEBPlatDiscount,0) = 0 and isnull(a.outer_sku_id,'') = N'';");

                        //再按照货品编码对照规则更新
                        sbSql.Append("Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 ");
                        // Second paipai pass for lines that do have outer_sku_id, matching it to
                        // cOutSKUID; the two WHERE clauses split the lines so no line is matched
                        // by both passes.
                        sbSql.Append("from EB_Order a inner join " + ebBulkTable + " tmp on tmp.autoid=a.parentid inner join EB_View_ItemInvDetails b on a.num_iid = b.cEBItemCode and isnull(a.outer_sku_id,'') = isnull(b.cOutSKUID,'') where isnull(a.cItemID,0) = 0 and " + ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isEBPlatDiscount,0) = 0 and isnull(a.outer_sku_id,'') <> N'';");
                    }
                    else if (ebPlat.ToLower() == "dangdang" || ebPlat.ToLower() == "suning")
                    {
                        // Dangdang and suning use the same header update as paipai, including the
                        // unconditional shop ship mode.
                        sbSql.Append("Update EB_Trade set cBusType=b.cBusType,cCusCode =b.cCusCode,cDepCode = b.cDepCode,");
                        sbSql.Append("cPersonCode = b.cPersonCode,cSTCode = b.cSTCode,cSSCode = b.cSSCode,");
                        sbSql.Append("cShipMode = b.cShipMode");
                        sbSql.Append(",sysStatus = N'UnApprove' from EB_Trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid inner join EB_Shop b on t.cShopID=b.OID ");
                        sbSql.Append("where b.Oid = " + ObjParam.ShopID + ";");

                        //与子表关联更新
                        sbSql.Append("Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 ");
                        // Lines match when num_iid equals either the item code or the platform SKU
                        // id of a mapping row; the SKU of the line itself is not compared.
                        sbSql.Append("from EB_Order a inner join " + ebBulkTable + " tmp on tmp.autoid=a.parentid inner join EB_View_ItemInvDetails b on (a.num_iid = b.cEBItemCode or a.num_iid = isnull(b.cEBSKUID,'')) where isnull(a.cItemID,0) = 0 and " + ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isEBPlatDiscount,0) = 0;");
                    }
                    else if (ebPlat.ToLower() == "yhd")
                    {
                        // Yhd is handled exactly like dangdang and suning in both the header and
                        // the line update.
                        sbSql.Append("Update EB_Trade set cBusType=b.cBusType,cCusCode =b.cCusCode,cDepCode = b.cDepCode,");
                        sbSql.Append("cPersonCode = b.cPersonCode,cSTCode = b.cSTCode,cSSCode = b.cSSCode,");
                        sbSql.Append("cShipMode = b.cShipMode");
                        sbSql.Append(",sysStatus = N'UnApprove' from EB_Trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid inner join EB_Shop b on t.cShopID=b.OID ");
                        sbSql.Append("where b.Oid = " + ObjParam.ShopID + ";");

                        //与子表关联更新
                        sbSql.Append("Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 ");
                        // Same either-code match on num_iid as dangdang and suning.
                        sbSql.Append("from EB_Order a inner join " + ebBulkTable + " tmp on tmp.autoid=a.parentid inner join EB_View_ItemInvDetails b on (a.num_iid = b.cEBItemCode or a.num_iid = isnull(b.cEBSKUID,'')) where isnull(a.cItemID,0) = 0 and " + ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isEBPlatDiscount,0) = 0;");
                    }
                    else if (ebPlat.ToLower() == "jumei")
                    {
                        // Jumei takes the shop's ship mode unconditionally, like paipai.
                        sbSql.Append("Update EB_Trade set cBusType=b.cBusType,cCusCode =b.cCusCode,cDepCode = b.cDepCode,");
                        sbSql.Append("cPersonCode = b.cPersonCode,cSTCode = b.cSTCode,cSSCode = b.cSSCode,");
                        sbSql.Append("cShipMode = b.cShipMode");
                        sbSql.Append(",sysStatus = N'UnApprove' from EB_Trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid inner join EB_Shop b on t.cShopID=b.OID ");
                        sbSql.Append("where b.Oid = " + ObjParam.ShopID + ";");

                        //与子表关联更新
                        sbSql.Append("Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 ");
                        // Jumei lines need both num_iid equal to cEBItemCode and sku_id equal to
                        // cEBSKUID, with NULL on either side treated as an empty string.
                        sbSql.Append("from EB_Order a inner join " + ebBulkTable + " tmp on tmp.autoid=a.parentid inner join EB_View_ItemInvDetails b on a.num_iid = b.cEBItemCode and isnull(a.sku_id,'') = isnull(b.cEBSKUID,'') where isnull(a.cItemID,0) = 0 and " + ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isEBPlatDiscount,0) = 0;");
                    }
                    else if (ebPlat.ToLower() == "jingdong")
                    {
                        // For the four municipalities the state value moves into city and the old
                        // city into district; SQL Server evaluates every right side with the
                        // pre-update values, so a row with state "北京市" and city "朝阳区" ends with
                        // city "北京市" and district "朝阳区".
                        sbSql.Append("update a set a.receiver_city=a.receiver_state,a.receiver_district=a.receiver_city from eb_trade a " +
                                       " inner join " + ebBulkTable + " tmp on tmp.autoid=a.autoid where replace(a.receiver_state,N'市',N'') in (N'北京',N'天津',N'上海',N'重庆');");
                        // Jingdong trades whose invoice_name is the "no invoice needed" text get
                        // isInvoice 0; other trades keep their isInvoice.
                        sbSql.Append("Update EB_Trade set isInvoice=(case when  invoice_name ='不需要开具发票' then 0 else isInvoice  end ), cBusType=b.cBusType,cCusCode =b.cCusCode,cDepCode = b.cDepCode,");
                        sbSql.Append("cPersonCode = b.cPersonCode,cSTCode = b.cSTCode,cSSCode = b.cSSCode,");
                        // Unlike paipai, the trade's own ship mode is kept when present and the
                        // shop's ship mode only fills an empty one.
                        sbSql.Append("cShipMode = (case when isnull(t.cshipmode,'') = '' then b.cShipMode else t.cshipmode end)");
                        sbSql.Append(",sysStatus = N'UnApprove' from EB_Trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid inner join EB_Shop b on t.cShopID=b.OID ");
                        sbSql.Append("where b.Oid = " + ObjParam.ShopID + ";");

                        //与子表关联更新
                        sbSql.Append("Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 ");
                        // Jingdong lines use the num_iid plus sku_id match.
                        sbSql.Append("from EB_Order a inner join " + ebBulkTable + " tmp on tmp.autoid=a.parentid inner join EB_View_ItemInvDetails b on a.num_iid = b.cEBItemCode and isnull(a.sku_id,'') = isnull(b.cEBSKUID,'') where isnull(a.cItemID,0) = 0 and " + ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0  and isnull(isEBPlatDiscount,0) = 0;");

                        //京东：对方单位开票信息齐全的订单设置为专票
                        sbSql.Append("update eb_trade set iinvoicetype = '专票' from eb_trade a " +
                                       " inner join " + ebBulkTable + " tmp on tmp.autoid=a.autoid " +
                                       " where ISNULL(a.cinvoicecompanyaccount,'')<> '' and ISNULL(a.cinvoicecompanyaddr,'')<> '' and ISNULL(a.cinvoicecompanybank,'')<> '' and ISNULL(a.cinvoicecompanyphone,'')<> '' and ISNULL(a.cinvoicetaxpayernum,'')<> '' ;");
                    }
                    else if (ebPlat.ToLower() == "udh")
                    {
                        // Udh sets neither cCusCode nor cSSCode here; both are filled by the
                        // follow-up batch below.
                        sbSql.Append("Update EB_Trade set cBusType=b.cBusType,cDepCode = b.cDepCode,");
                        // The CASE returns the trade's own cPersonCode when it is non-empty and ''
                        // otherwise, so a NULL person code becomes an empty string and the shop's
                        // person code is never used.
                        sbSql.Append("cPersonCode =(case when isnull(t.cPersonCode,'') = '' then '' else t.cPersonCode end),cSTCode = b.cSTCode,");
                        sbSql.Append("cShipMode = (case when isnull(t.cshipmode,'') = '' then b.cShipMode else t.cshipmode end)");
                        sbSql.Append(",sysStatus = N'UnApprove' from EB_Trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid inner join EB_Shop b on t.cShopID=b.OID ");
                        sbSql.Append("where b.Oid = " + ObjParam.ShopID + ";");

                        //与子表关联更新
                        sbSql.Append("Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 ");
                        // Udh lines match on outer_sku_id against cOutSKUID alone, without
                        // num_iid.
                        sbSql.Append("from EB_Order a inner join " + ebBulkTable + " tmp on tmp.autoid=a.parentid inner join EB_View_ItemInvDetails b on isnull(a.outer_sku_id,'') = isnull(b.cOutSKUID,'') where isnull(a.cItemID,0) = 0 and " + ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isEBPlatDiscount,0) = 0;");
                    }
                    else if (ebPlat.ToLower() == "umall")
                    {
                        // Umall, bop, alibaba and feiniu leave cCusCode untouched in this
                        // statement.
                        sbSql.Append("Update EB_Trade set cBusType=b.cBusType,cDepCode = b.cDepCode,");
                        sbSql.Append("cPersonCode = b.cPersonCode,cSTCode = b.cSTCode,cSSCode = b.cSSCode,");
                        sbSql.Append("cShipMode = (case when isnull(t.cshipmode,'') = '' then b.cShipMode else t.cshipmode end)");
                        sbSql.Append(",sysStatus = N'UnApprove' from EB_Trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid inner join EB_Shop b on t.cShopID=b.OID ");
                        sbSql.Append("where b.Oid = " + ObjParam.ShopID + ";");

                        //与子表关联更新
                        sbSql.Append("Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 ");
                        // In this batch umall lines match on outer_sku_id against cOutSKUID alone.
                        sbSql.Append("from EB_Order a inner join " + ebBulkTable + " tmp on tmp.autoid=a.parentid inner join EB_View_ItemInvDetails b on isnull(a.outer_sku_id,'') = isnull(b.cOutSKUID,'') where isnull(a.cItemID,0) = 0 and " + ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isEBPlatDiscount,0) = 0;");
                    }
                    else if (ebPlat.ToLower() == "bop")
                    {
                        // Bop keeps the trade's ship mode when present, like umall.
                        sbSql.Append("Update EB_Trade set cBusType=b.cBusType,cDepCode = b.cDepCode,");
                        sbSql.Append("cPersonCode = b.cPersonCode,cSTCode = b.cSTCode,cSSCode = b.cSSCode,");
                        sbSql.Append("cShipMode = (case when isnull(t.cshipmode,'') = '' then b.cShipMode else t.cshipmode end)");
                        sbSql.Append(",sysStatus = N'UnApprove' from EB_Trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid inner join EB_Shop b on t.cShopID=b.OID ");
                        sbSql.Append("where b.Oid = " + ObjParam.ShopID + ";");

                        //与子表关联更新
                        sbSql.Append("Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 ");
                        // Bop lines use the num_iid plus sku_id match.
                        sbSql.Append("from EB_Order a inner join " + ebBulkTable + " tmp on tmp.autoid=a.parentid inner join EB_View_ItemInvDetails b on a.num_iid = b.cEBItemCode and isnull(a.sku_id,'') = isnull(b.cEBSKUID,'') where isnull(a.cItemID,0) = 0 and " + ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isEBPlatDiscount,0) = 0;");
                    }
                    else if (ebPlat.ToLower() == "alibaba")
                    {
                        // Alibaba header update matches bop and umall.
                        sbSql.Append("Update EB_Trade set cBusType=b.cBusType,cDepCode = b.cDepCode,");
                        sbSql.Append("cPersonCode = b.cPersonCode,cSTCode = b.cSTCode,cSSCode = b.cSSCode,");
                        sbSql.Append("cShipMode = (case when isnull(t.cshipmode,'') = '' then b.cShipMode else t.cshipmode end)");
                        sbSql.Append(",sysStatus = N'UnApprove' from EB_Trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid inner join EB_Shop b on t.cShopID=b.OID ");
                        sbSql.Append("where b.Oid = " + ObjParam.ShopID + ";");

                        //与子表关联更新
                        sbSql.Append("Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 ");
                        // Alibaba lines use the num_iid plus sku_id match.
                        sbSql.Append("from EB_Order a inner join " + ebBulkTable + " tmp on tmp.autoid=a.parentid inner join EB_View_ItemInvDetails b on a.num_iid = b.cEBItemCode and isnull(a.sku_id,'') = isnull(b.cEBSKUID,'') where isnull(a.cItemID,0) = 0 and " + ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isEBPlatDiscount,0) = 0;");
                    }
                    else if (ebPlat.ToLower() == "feiniu")
                    {
                        // Feiniu header update matches bop and umall.
                        sbSql.Append("Update EB_Trade set cBusType=b.cBusType,cDepCode = b.cDepCode,");
                        sbSql.Append("cPersonCode = b.cPersonCode,cSTCode = b.cSTCode,cSSCode = b.cSSCode,");
                        sbSql.Append("cShipMode = (case when isnull(t.cshipmode,'') = '' then b.cShipMode else t.cshipmode end)");
                        sbSql.Append(",sysStatus = N'UnApprove' from EB_Trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid inner join EB_Shop b on t.cShopID=b.OID ");
                        sbSql.Append("where b.Oid = " + ObjParam.ShopID + ";");

                        //与子表关联更新
                        sbSql.Append("Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 ");
                        // First feiniu pass covers lines with an empty num_iid and matches on
                        // sku_id alone.
                        sbSql.Append("from EB_Order a inner join " + ebBulkTable + " tmp on tmp.autoid=a.parentid inner join EB_View_ItemInvDetails b on isnull(a.sku_id,'') = isnull(b.cEBSKUID,'') where isnull(a.cItemID,0) = 0 and " + ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isEBPlatDiscount,0) = 0 and isnull(a.num_iid,'')='';");

                        //按货品编码对照
                        sbSql.Append("Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 ");
                        // Second feiniu pass covers lines with a num_iid and needs both num_iid
                        // and sku_id to match; together the two passes split the lines by whether
                        // num_iid is empty.
                        sbSql.Append("from EB_Order a inner join " + ebBulkTable + " tmp on tmp.autoid=a.parentid inner join EB_View_ItemInvDetails b on a.num_iid = b.cEBItemCode and isnull(a.sku_id,'') = isnull(b.cEBSKUID,'') where isnull(a.cItemID,0) = 0 and " + ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isEBPlatDiscount,0) = 0 and isnull(a.num_iid,'')<>'';");
                    }
                    else
                    {
                        // Every other platform, including top and an empty platform name, lands
                        // here; cCusCode comes from the shop only when the shop's bfenxiao is 0,
                        // otherwise it is cleared to ''.
                        sbSql.Append("Update EB_Trade set cBusType=b.cBusType,cCusCode =( case when isnull(b.bfenxiao,0)=0 then b.cCusCode else '' end),cDepCode = b.cDepCode,");
                        sbSql.Append("cPersonCode = b.cPersonCode,cSTCode = b.cSTCode,cSSCode = b.cSSCode,");
                        sbSql.Append("cShipMode = (case when isnull(t.cshipmode,'') = '' then b.cShipMode else t.cshipmode end)");
                        sbSql.Append(",sysStatus = N'UnApprove' from EB_Trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid inner join EB_Shop b on t.cShopID=b.OID ");
                        sbSql.Append("where b.Oid = " + ObjParam.ShopID + ";");

                        //与子表关联更新
                        sbSql.Append("Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 ");
                        // Default line mapping: num_iid plus sku_id, as for jumei.
                        sbSql.Append("from EB_Order a inner join " + ebBulkTable + " tmp on tmp.autoid=a.parentid inner join EB_View_ItemInvDetails b on a.num_iid = b.cEBItemCode and isnull(a.sku_id,'') = isnull(b.cEBSKUID,'') where isnull(a.cItemID,0) = 0 and " + ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isEBPlatDiscount,0) = 0;");
                    }
                    //执行Sql
                    SqlDB.ExecuteNonQuery(sqlconn, sbSql.ToString());
                    // The mapping batch has just run; the builder is cleared so the customer-code
                    // batch that follows starts empty.
                    sbSql.Remove(0, sbSql.Length);
                    // This batch runs after the shop defaults so the customer codes it writes are
                    // not overwritten by the shop's cCusCode.
                    if (ebPlat.ToLower() == "udh")
                    {
                        // Udh uses the buyer nick as customer code and copies the shop's cSSCode
                        // only into trades whose own value is empty.
                        sbSql.Append("update eb_trade set cCusCode = buyer_nick from eb_trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid;");
                        sbSql.Append("Update EB_Trade set cSSCode = b.cSSCode from EB_Trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid inner join EB_Shop b on t.cShopID=b.OID ");
                        sbSql.Append("where isnull(t.cSSCode,'') = '' and b.Oid = " + ObjParam.ShopID + ";");
                    }
                    else if (ebPlat.ToLower() == "yilian")
                    {
                        // Yilian uses applier_nick as customer code when it is non-empty; trades
                        // without it keep the value set earlier.
                        sbSql.Append("update eb_trade set cCusCode = isnull(applier_nick,N'') from eb_trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid where isnull(t.applier_nick,N'') <> '';");
                    }
                    else
                    {
                        // Other platforms look up applier_nick in eb_distributor for the same
                        // shop; trades with an empty applier_nick or no matching distributor keep
                        // the code set earlier.
                        sbSql.Append("update eb_trade set cCusCode = b.cCusCode from eb_trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid inner join eb_shop s on t.cshopid = s.oid inner join eb_distributor b on isnull(t.applier_nick,N'') = b.distributor_nick " +
                            " and t.cshopid=b.ishopid "  +
                            " and isnull(t.applier_nick,N'')<>'';");

                        // For top, receiver_address is prefixed with state, city and district
                        // joined by underscores, so "Street 5" with state A, city B and an empty
                        // district becomes "A_B__Street 5".
                        if (ebPlat.ToLower() == "top")
                        {
                            sbSql.Append("update eb_trade set receiver_address = isnull(receiver_state,'') + '_' + isnull(receiver_city,'') + '_' + isnull(receiver_district,'') + '_' + receiver_address from eb_trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid;");
                        }

                        if (ebPlat.ToLower() == "top") //由子表更新订单表的发货单号
                        {
                            // For top the header cExpressCode is copied from an order line with a
                            // non-empty invoice_no; when several lines qualify, SQL Server does
                            // not specify which line's value is kept.
                            sbSql.Append("update eb_trade set cExpressCode = od.invoice_no " +
                                " from eb_trade main " +
                                " inner join EB_Order od " +
                                " on od.parentID =main.autoid " +
                                " inner join " + ebBulkTable + " tmp on tmp.autoid=main.autoid where isnull(od.invoice_no,'')<>'';");
                        }
                    }
                   

                    // Executes even when the builder holds only one statement; for udh, yilian and
                    // other platforms it always has at least one.
                    SqlDB.ExecuteNonQuery(sqlconn, sbSql.ToString());
                    sbSql.Remove(0, sbSql.Length);

                    // Runs after the jingdong special-invoice update, so only trades still without
                    // an invoice type and with isInvoice 1 are set to the ordinary-invoice value.
                    sbSql.Append("update eb_trade set iinvoicetype=N'普票' from eb_trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid and isnull(t.isInvoice,0)=1 and isnull(t.iinvoicetype,'')=''  ");
                    SqlDB.ExecuteNonQuery(sqlconn, sbSql.ToString());
                    sbSql.Remove(0, sbSql.Length);

                    //销毁临时表
                    EBPubClass.DropTable(ebBulkTable, null, sqlconn);
                    #endregion
                    // The result-list path ends here with AutoIDList and DownloadCount taken from
                    // the reply.
                    return true;
                }
                // Reached only when the reply had no Msg element, so it is treated as trade data.
                List<Trade> downLoadTradeList = new List<Trade>();
                mXmlDoc.LoadXml(strXml);

                TimeSpan span = DateTime.Now.Subtract(dt);
                log_info = "交换中心下载结束[" + DateTime.Now.ToString() + "],用时[" + span.TotalSeconds + "秒]";

                #region 解析成对象并后处理
                #region 生成对象
                //生成订单对象
                log_info = "XML预处理及转换对象并后处理开始[" + DateTime.Now.ToString() + "]";
                // The stage timer restarts for parsing and post-processing.
                dt = DateTime.Now;

                // The document is changed in place, and its OuterXml, not the original string, is
                // what the parser reads next.
                PreprocessXml.PromotionToOrder(mXmlDoc);
                
                // Fills downLoadTradeList from the trade elements under trades in the serialized
                // document.
                Parser.TradeXmlToObject<Trade>(mXmlDoc.OuterXml, "trades", "trade", downLoadTradeList);

                // Releases the reference so the document can be collected before the heavier
                // database stages.
                mXmlDoc = null;

                //订单为空直接返回
                if (downLoadTradeList == null || downLoadTradeList.Count == 0)
                {
                    // An empty result clears AutoIDList so the caller sees nothing was saved;
                    // DownloadCount is left as it was.
                    ObjParam.AutoIDList = new List<string>();
                    return true;
                }

                #endregion

                #region 后处理

                //交换中心后处理
                PostProcess.PostProcessMethod(downLoadTradeList, ebPlat, bfenxiaoShop, sqlconn);

                // PostProcess has run on the objects with the shop's platform, distribution flag
                // and this connection before any overwrite check or save.
                span = DateTime.Now.Subtract(dt);
                log_info = "XML预处理及转换对象并后处理结束[" + DateTime.Now.ToString() + "],用时[" + span.TotalSeconds + "秒]";

                #endregion
                #region 去除不可覆盖的订单

                // Trades that already exist are either removed from the list or left in it to
                // overwrite the stored copy, depending on state and modified time.
                log_info = "检查并去除不可覆盖订单开始[" + DateTime.Now.ToString() + "]";
                dt = DateTime.Now;

                // Trade ids from the download are collected to query their existing copies in one
                // round trip.
                var tids = downLoadTradeList.Select(t => t.Tid).ToArray();
                DataSet dsExist = new DataSet();
                dicNonTrd = tids.ToList<string>();
                // Builds a temporary table keyed on tid; it is dropped right after the three
                // selects below.
                ebBulkTable = EBPubClass.CreateTempBulkTablebyTid(dicNonTrd, "successList", sqlconn, "tid");
                sbSql = new StringBuilder(1000);
                // Result 0: tid and modified of existing trades of this shop, used to skip trades
                // that have not changed.
                sbSql.Append("select distinct t.tid, modified from EB_Trade t inner join " + ebBulkTable + " tmp on tmp.tid = t.tid where cShopID = " + ObjParam.ShopID + "; ");
                // Result 1: trades of this shop that have an auditor or a status other than
                // UnConfirm, UnApprove or empty; a NULL SysStatus fails all three inequalities and
                // so does not qualify on its own.
                sbSql.Append("select distinct t.tid from EB_Trade t inner join " + ebBulkTable + " tmp on tmp.tid = t.tid where cShopID = " + ObjParam.ShopID + " and(isnull(cBizAuditer, N'') <> N'' or(SysStatus <> N'UnConfirm' and SysStatus <> N'UnApprove' and SysStatus <> N'')); ");
                // Result 2: trades with this tid in any shop that are posted, uploaded, blended or
                // closed; there is no shop filter on this query.
                sbSql.Append("select distinct t.tid from EB_Trade t inner join " + ebBulkTable + " tmp on tmp.tid = t.tid where(isnull(btradeposted, 0) = 1 or isUpload = 1 or isBlend = 1 or isClosed = 1); ");
                dsExist = SqlDB.ExecuteDataSet(sqlconn, sbSql.ToString());
                sbSql.Remove(0, sbSql.Length);

                // The temporary tid table is no longer needed once the results are in memory.
                EBPubClass.DropTable(ebBulkTable, null, sqlconn);
                
                // Maps tid to its existing row; stays empty when no downloaded tid exists yet.
                Dictionary<string, DataRow> dicExist = new Dictionary<string, DataRow>();

                //增加单据存在性验证  
                List<string> dicNonTrd1 = new List<string>();
                // dicNonTrd1 holds audited or advanced trades and dicNonTrd2 holds posted or
                // closed ones; both are removed from the download.
                List<string> dicNonTrd2 = new List<string>();

                //此处要区分是否已经审核，符合条件将更新该订单 
                if (dsExist.Tables[0].Rows.Count > 0)
                {
                    // ToDictionary throws if the same tid comes back with two different modified
                    // values, since distinct is taken over the pair.
                    dicExist = EBPubClass.AsEnumerable(dsExist.Tables[0]).ToDictionary(p => p["tid"].ToString());
                }
                //已经存在审核或有下游单据状态已发货的
                if (dsExist.Tables[1].Rows.Count > 0)
                {
                    dicNonTrd1 = EBPubClass.AsEnumerable(dsExist.Tables[1]).Select(p => p["tid"].ToString()).ToList();
                }
                //已经转为销售单 发货 已中止 的交易 
                if (dsExist.Tables[2].Rows.Count > 0)
                {
                    dicNonTrd2 = EBPubClass.AsEnumerable(dsExist.Tables[2]).Select(p => p["tid"].ToString()).ToList();
                }

                //处理不能被覆盖的单据交易 
                if (dicNonTrd1.Count > 0)
                {
                    // Removes every downloaded trade whose tid is in result 1, so those stored
                    // trades are never overwritten.
                    downLoadTradeList.RemoveAll(t => dicNonTrd1.Contains(t.Tid));
                }
                if (dicNonTrd2.Count > 0)
                {
                    // Same removal for trades found in result 2.
                    downLoadTradeList.RemoveAll(t => dicNonTrd2.Contains(t.Tid));
                }


                // Walks backwards because Remove shifts later elements down; going from the end
                // keeps each index valid after a removal.
                for (int i = downLoadTradeList.Count - 1; i >= 0; i--)
                {
                    if (dicExist.ContainsKey(downLoadTradeList[i].Tid))
                    {
                        // Convert.ToDateTime throws on a NULL modified column, which ends in the
                        // catch block.
                        var dtModified = Convert.ToDateTime(dicExist[downLoadTradeList[i].Tid]["modified"]);

                        // An existing trade with the same modified time has not changed and is
                        // dropped; a download with no Modified value compares as DateTime.MinValue
                        // and so is kept unless the stored value equals it.
                        if (downLoadTradeList[i].Modified.GetValueOrDefault() == dtModified)
                            downLoadTradeList.Remove(downLoadTradeList[i]);
                    }
                }
                // Only the remaining trades, new ones and changed ones that are still editable, go
                // on to be saved.
                dsExist.Dispose();
                span = DateTime.Now.Subtract(dt);
                log_info = "检查并去除不可覆盖订单结束[" + DateTime.Now.ToString() + "],用时[" + span.TotalSeconds + "秒]";

                #endregion
                #endregion

                #region 保存订单
                log_info = "订单保存开始[" + DateTime.Now.ToString() + "]";
                dt = DateTime.Now;
                // Save receives the connection string and the shop id and returns the autoids of
                // the saved EB_Trade rows, which become the input of every update below.
                ObjParam.AutoIDList = Trade.Save(downLoadTradeList, sqlconn.ConnectionString, ObjParam.ShopID);

                // The objects are no longer needed once saved.
                downLoadTradeList.Clear();

                span = DateTime.Now.Subtract(dt);
                log_info = "订单保存结束[" + DateTime.Now.ToString() + "],用时[" + span.TotalSeconds + "秒]";

                //下载的数据出错就返回标志
                if ( ObjParam.AutoIDList == null || ObjParam.AutoIDList.Count == 0)
                {
                    // Nothing saved, for example because every trade was filtered out, means an
                    // empty AutoIDList and an early true; the update stage is skipped.
                    ObjParam.AutoIDList = new List<string>();
                    return true;
                }
                else
                {
                    // The count reported to the caller is the number of saved ids, not the number
                    // downloaded.
                    ObjParam.DownloadCount = ObjParam.AutoIDList.Count;
                }
                #endregion

                #region eb_shop、eb_trade、eb_order关联更新
                log_info = "关联更新订单店铺-快递公司-商品对照等信息开始[" + DateTime.Now.ToString() + "]";
                dt = DateTime.Now;
                // Creates a temporary table of the saved autoids; the first statement run on it
                // marks every saved trade with ibiztype 1, one package and bTradePosted 0 before
                // any platform logic.
                ebBulkTable = EBPubClass.CreateTempBulkTablebyIdList(ObjParam.AutoIDList, "download_tmpids", sqlconn);

                //根据传入的店铺ID、快递公司、商品ERP对照更新
                sbSql.Append("update EB_Trade set ibiztype=1,ipackagecnt=1,bTradePosted=0 from eb_trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid;");
                SqlDB.ExecuteNonQuery(sqlconn, sbSql.ToString());
                sbSql.Remove(0, sbSql.Length);
                // Udh then clears bTradePosted to NULL for all saved trades, overriding the 0 just
                // written.
                if (ebPlat.ToLower() == "udh")
                {
                    sbSql.Append("update EB_Trade set bTradePosted=null from eb_trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid;");
                    SqlDB.ExecuteNonQuery(sqlconn, sbSql.ToString());
                    sbSql.Remove(0, sbSql.Length);
                }
                // Yilian clears bTradePosted to NULL only for prepaid trades; the rest keep 0.
                if (ebPlat.ToLower() == "yilian")
                {
                    sbSql.Append("update EB_Trade set bTradePosted=null from eb_trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid where isnull(t.bprepaid,0) =1;");
                    SqlDB.ExecuteNonQuery(sqlconn, sbSql.ToString());
                    sbSql.Remove(0, sbSql.Length);

                }

                // The platform branches below repeat the header and line mapping of the
                // result-list path, now for the freshly saved trades.
                if (ebPlat.ToLower() == "paipai")
                {
                    // Paipai header: shop defaults including its ship mode, status UnApprove.
                    sbSql.Append("Update EB_Trade set cBusType=b.cBusType,cCusCode =b.cCusCode,cDepCode = b.cDepCode,");
                    sbSql.Append("cPersonCode = b.cPersonCode,cSTCode = b.cSTCode,cSSCode = b.cSSCode,");
                    sbSql.Append("cShipMode = b.cShipMode ");
                    sbSql.Append(",sysStatus = N'UnApprove' from EB_Trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid inner join EB_Shop b on t.cShopID=b.OID ");
                    sbSql.Append("where b.Oid = " + ObjParam.ShopID + ";");

                    //与子表关联更新

                    //先按照商品编码对照规则更新
                    sbSql.Append("Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 ");
                    // Paipai lines without outer_sku_id match num_iid and outer_iid.
                    sbSql.Append("from EB_Order a inner join " + ebBulkTable + " tmp on tmp.autoid=a.parentid inner join EB_View_ItemInvDetails b on a.num_iid = b.cEBItemCode and isnull(a.outer_iid,'' ) = isnull(b.cOutSKUID,'') where isnull(a.cItemID,0) = 0 and " + ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isEBPlatDiscount,0) = 0 and isnull(a.outer_sku_id,'') = N'';");

                    //再按照货品编码对照规则更新
                    sbSql.Append("Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 ");
                    // Paipai lines with outer_sku_id match on it against cOutSKUID.
                    sbSql.Append("from EB_Order a inner join " + ebBulkTable + " tmp on tmp.autoid=a.parentid inner join EB_View_ItemInvDetails b on a.num_iid = b.cEBItemCode and isnull(a.outer_sku_id,'') = isnull(b.cOutSKUID,'') where isnull(a.cItemID,0) = 0 and " + ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isEBPlatDiscount,0) = 0 and isnull(a.outer_sku_id,'') <> N'';");
                }
                else if (ebPlat.ToLower() == "dangdang" || ebPlat.ToLower() == "suning")
                {
                    // Dangdang and suning header update with the shop's ship mode.
                    sbSql.Append("Update EB_Trade set cBusType=b.cBusType,cCusCode =b.cCusCode,cDepCode = b.cDepCode,");
                    sbSql.Append("cPersonCode = b.cPersonCode,cSTCode = b.cSTCode,cSSCode = b.cSSCode,");
                    sbSql.Append("cShipMode = b.cShipMode");
                    sbSql.Append(",sysStatus = N'UnApprove' from EB_Trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid inner join EB_Shop b on t.cShopID=b.OID ");
                    sbSql.Append("where b.Oid = " + ObjParam.ShopID + ";");

                    //与子表关联更新
                    sbSql.Append("Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 ");
                    // Either-code match on num_iid for dangdang and suning.
                    sbSql.Append("from EB_Order a inner join " + ebBulkTable + " tmp on tmp.autoid=a.parentid inner join EB_View_ItemInvDetails b on (a.num_iid = b.cEBItemCode or a.num_iid = isnull(b.cEBSKUID,'')) where isnull(a.cItemID,0) = 0 and " + ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isEBPlatDiscount,0) = 0;");
                }
                else if (ebPlat.ToLower() == "yhd")
                {
                    // Yhd header update, same as dangdang.
                    sbSql.Append("Update EB_Trade set cBusType=b.cBusType,cCusCode =b.cCusCode,cDepCode = b.cDepCode,");
                    sbSql.Append("cPersonCode = b.cPersonCode,cSTCode = b.cSTCode,cSSCode = b.cSSCode,");
                    sbSql.Append("cShipMode = b.cShipMode");
                    sbSql.Append(",sysStatus = N'UnApprove' from EB_Trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid inner join EB_Shop b on t.cShopID=b.OID ");
                    sbSql.Append("where b.Oid = " + ObjParam.ShopID + ";");

                    //与子表关联更新
                    sbSql.Append("Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 ");
                    // Either-code match on num_iid for yhd.
                    sbSql.Append("from EB_Order a inner join " + ebBulkTable + " tmp on tmp.autoid=a.parentid inner join EB_View_ItemInvDetails b on (a.num_iid = b.cEBItemCode or a.num_iid = isnull(b.cEBSKUID,'')) where isnull(a.cItemID,0) = 0 and " + ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isEBPlatDiscount,0) = 0;");
                }
                else if (ebPlat.ToLower() == "jumei")
                {
                    // Jumei header update with the shop's ship mode.
                    sbSql.Append("Update EB_Trade set cBusType=b.cBusType,cCusCode =b.cCusCode,cDepCode = b.cDepCode,");
                    sbSql.Append("cPersonCode = b.cPersonCode,cSTCode = b.cSTCode,cSSCode = b.cSSCode,");
                    sbSql.Append("cShipMode = b.cShipMode");
                    sbSql.Append(",sysStatus = N'UnApprove' from EB_Trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid inner join EB_Shop b on t.cShopID=b.OID ");
                    sbSql.Append("where b.Oid = " + ObjParam.ShopID + ";");

                    //与子表关联更新
                    sbSql.Append("Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 ");
                    // Jumei lines use the num_iid plus sku_id match.
                    sbSql.Append("from EB_Order a inner join " + ebBulkTable + " tmp on tmp.autoid=a.parentid inner join EB_View_ItemInvDetails b on a.num_iid = b.cEBItemCode and isnull(a.sku_id,'') = isnull(b.cEBSKUID,'') where isnull(a.cItemID,0) = 0 and " + ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isEBPlatDiscount,0) = 0;");
                }
                else if (ebPlat.ToLower() == "jingdong")
                {
                    // The same municipality shift as in the result-list path, run before the
                    // header update so later steps see the shifted fields.
                    sbSql.Append("update a set a.receiver_city=a.receiver_state,a.receiver_district=a.receiver_city from eb_trade a" +
                        " inner join " + ebBulkTable + " tmp on tmp.autoid=a.autoid  where replace(a.receiver_state,N'市',N'') in (N'北京',N'天津',N'上海',N'重庆');");
                    // Clears isInvoice for the "no invoice needed" title and applies shop defaults
                    // while keeping a non-empty trade ship mode.
                    sbSql.Append("Update EB_Trade set isInvoice=(case when  invoice_name ='不需要开具发票' then 0 else isInvoice  end ), cBusType=b.cBusType,cCusCode =b.cCusCode,cDepCode = b.cDepCode,");
                    sbSql.Append("cPersonCode = b.cPersonCode,cSTCode = b.cSTCode,cSSCode = b.cSSCode,");
                    sbSql.Append("cShipMode = (case when isnull(t.cshipmode,'') = '' then b.cShipMode else t.cshipmode end)");
                    sbSql.Append(",sysStatus = N'UnApprove' from EB_Trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid inner join EB_Shop b on t.cShopID=b.OID ");
                    sbSql.Append("where b.Oid = " + ObjParam.ShopID + ";");

                    //与子表关联更新
                    sbSql.Append("Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 ");
                    // Jingdong lines use the num_iid plus sku_id match.
                    sbSql.Append("from EB_Order a inner join " + ebBulkTable + " tmp on tmp.autoid=a.parentid inner join EB_View_ItemInvDetails b on a.num_iid = b.cEBItemCode and isnull(a.sku_id,'') = isnull(b.cEBSKUID,'') where isnull(a.cItemID,0) = 0 and " + ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0  and isnull(isEBPlatDiscount,0) = 0;");


                    //京东：对方单位开票信息齐全的订单设置为专票
                    sbSql.Append("update eb_trade set iinvoicetype = '专票' from eb_trade a " +
                                   " inner join " + ebBulkTable + " tmp on tmp.autoid=a.autoid " +
                                   " where ISNULL(a.cinvoicecompanyaccount,'')<> '' and ISNULL(a.cinvoicecompanyaddr,'')<> '' and ISNULL(a.cinvoicecompanybank,'')<> '' and ISNULL(a.cinvoicecompanyphone,'')<> '' and ISNULL(a.cinvoicetaxpayernum,'')<> '' ;");
                }
                else if (ebPlat.ToLower() == "udh")
                {
                    // Udh header leaves cCusCode and cSSCode for the follow-up batch and keeps the
                    // trade's own person code.
                    sbSql.Append("Update EB_Trade set cBusType=b.cBusType,cDepCode = b.cDepCode,");
                    sbSql.Append("cPersonCode =(case when isnull(t.cPersonCode,'') = '' then '' else t.cPersonCode end),cSTCode = b.cSTCode,");
                    sbSql.Append("cShipMode = (case when isnull(t.cshipmode,'') = '' then b.cShipMode else t.cshipmode end)");
                    sbSql.Append(",sysStatus = N'UnApprove' from EB_Trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid inner join EB_Shop b on t.cShopID=b.OID ");
                    sbSql.Append("where b.Oid = " + ObjParam.ShopID + ";");

                    //与子表关联更新
                    sbSql.Append("Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 ");
                    // Udh lines match on outer_sku_id alone.
                    sbSql.Append("from EB_Order a inner join " + ebBulkTable + " tmp on tmp.autoid=a.parentid inner join EB_View_ItemInvDetails b on isnull(a.outer_sku_id,'') = isnull(b.cOutSKUID,'') where isnull(a.cItemID,0) = 0 and " + ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isEBPlatDiscount,0) = 0;");
                }
                else if (ebPlat.ToLower() == "umall")
                {
                    // Umall header without customer code.
                    sbSql.Append("Update EB_Trade set cBusType=b.cBusType,cDepCode = b.cDepCode,");
                    sbSql.Append("cPersonCode = b.cPersonCode,cSTCode = b.cSTCode,cSSCode = b.cSSCode,");
                    sbSql.Append("cShipMode = (case when isnull(t.cshipmode,'') = '' then b.cShipMode else t.cshipmode end)");
                    sbSql.Append(",sysStatus = N'UnApprove' from EB_Trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid inner join EB_Shop b on t.cShopID=b.OID ");
                    sbSql.Append("where b.Oid = " + ObjParam.ShopID + ";");

                    //与子表关联更新
                    sbSql.Append("Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 ");
                    // In this pass umall lines match on num_iid and sku_id, not on outer_sku_id as
                    // in the result-list path.
                    sbSql.Append("from EB_Order a inner join " + ebBulkTable + " tmp on tmp.autoid=a.parentid inner join EB_View_ItemInvDetails b on  a.num_iid = b.cEBItemCode and isnull(a.sku_id,'') = isnull(b.cEBSKUID,'') where isnull(a.cItemID,0) = 0 and " + ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isEBPlatDiscount,0) = 0;");
                }
                else if (ebPlat.ToLower() == "bop")
                {
                    // Bop header without customer code.
                    sbSql.Append("Update EB_Trade set cBusType=b.cBusType,cDepCode = b.cDepCode,");
                    sbSql.Append("cPersonCode = b.cPersonCode,cSTCode = b.cSTCode,cSSCode = b.cSSCode,");
                    sbSql.Append("cShipMode = (case when isnull(t.cshipmode,'') = '' then b.cShipMode else t.cshipmode end)");
                    sbSql.Append(",sysStatus = N'UnApprove' from EB_Trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid inner join EB_Shop b on t.cShopID=b.OID ");
                    sbSql.Append("where b.Oid = " + ObjParam.ShopID + ";");

                    //与子表关联更新
                    sbSql.Append("Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 ");
                    // Bop lines use the num_iid plus sku_id match.
                    sbSql.Append("from EB_Order a inner join " + ebBulkTable + " tmp on tmp.autoid=a.parentid inner join EB_View_ItemInvDetails b on a.num_iid = b.cEBItemCode and isnull(a.sku_id,'') = isnull(b.cEBSKUID,'') where isnull(a.cItemID,0) = 0 and " + ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isEBPlatDiscount,0) = 0;");
                }
                else if (ebPlat.ToLower() == "alibaba")
                {
                    // Alibaba header without customer code.
                    sbSql.Append("Update EB_Trade set cBusType=b.cBusType,cDepCode = b.cDepCode,");
                    sbSql.Append("cPersonCode = b.cPersonCode,cSTCode = b.cSTCode,cSSCode = b.cSSCode,");
                    sbSql.Append("cShipMode = (case when isnull(t.cshipmode,'') = '' then b.cShipMode else t.cshipmode end)");
                    sbSql.Append(",sysStatus = N'UnApprove' from EB_Trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid inner join EB_Shop b on t.cShopID=b.OID ");

                    sbSql.Append("where b.Oid = " + ObjParam.ShopID + ";");

                    //与子表关联更新
                    sbSql.Append("Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 ");
                    // Alibaba lines use the num_iid plus sku_id match.
                    sbSql.Append("from EB_Order a inner join " + ebBulkTable + " tmp on tmp.autoid=a.parentid inner join EB_View_ItemInvDetails b on a.num_iid = b.cEBItemCode and isnull(a.sku_id,'') = isnull(b.cEBSKUID,'') where isnull(a.cItemID,0) = 0 and " + ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isEBPlatDiscount,0) = 0;");
                }
                else if (ebPlat.ToLower() == "feiniu")
                {
                    // Feiniu header without customer code.
                    sbSql.Append("Update EB_Trade set cBusType=b.cBusType,cDepCode = b.cDepCode,");
                    sbSql.Append("cPersonCode = b.cPersonCode,cSTCode = b.cSTCode,cSSCode = b.cSSCode,");
                    sbSql.Append("cShipMode = (case when isnull(t.cshipmode,'') = '' then b.cShipMode else t.cshipmode end)");
                    sbSql.Append(",sysStatus = N'UnApprove' from EB_Trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid inner join EB_Shop b on t.cShopID=b.OID ");
                    sbSql.Append("where b.Oid = " + ObjParam.ShopID + ";");

                    //与子表关联更新
                    sbSql.Append("Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 ");
                    // Feiniu lines with an empty num_iid match on sku_id alone.
                    sbSql.Append("from EB_Order a inner join " + ebBulkTable + " tmp on tmp.autoid=a.parentid inner join EB_View_ItemInvDetails b on isnull(a.sku_id,'') = isnull(b.cEBSKUID,'') where isnull(a.cItemID,0) = 0 and " + ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isEBPlatDiscount,0) = 0 and isnull(a.num_iid,'')='';");

                    //按货品编码对照
                    sbSql.Append("Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 ");
                    // Feiniu lines with a num_iid need both codes to match.
                    sbSql.Append("from EB_Order a inner join " + ebBulkTable + " tmp on tmp.autoid=a.parentid inner join EB_View_ItemInvDetails b on a.num_iid = b.cEBItemCode and isnull(a.sku_id,'') = isnull(b.cEBSKUID,'') where isnull(a.cItemID,0) = 0 and " + ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isEBPlatDiscount,0) = 0 and isnull(a.num_iid,'')<>'';");
                }
                else
                {
                    // Default platforms: customer code from the shop only for non-distribution
                    // shops.
                    sbSql.Append("Update EB_Trade set cBusType=b.cBusType,cCusCode =( case when isnull(b.bfenxiao,0)=0 then b.cCusCode else '' end),cDepCode = b.cDepCode,");
                    sbSql.Append("cPersonCode = b.cPersonCode,cSTCode = b.cSTCode,cSSCode = b.cSSCode,");
                    sbSql.Append("cShipMode = (case when isnull(t.cshipmode,'') = '' then b.cShipMode else t.cshipmode end)");
                    sbSql.Append(",sysStatus = N'UnApprove' from EB_Trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid inner join EB_Shop b on t.cShopID=b.OID ");
                    sbSql.Append("where b.Oid = " + ObjParam.ShopID + ";");
                    //与子表关联更新
                    sbSql.Append("Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 ");
                    // Default line mapping on num_iid plus sku_id.
                    sbSql.Append("from EB_Order a inner join " + ebBulkTable + " tmp on tmp.autoid=a.parentid inner join EB_View_ItemInvDetails b on a.num_iid = b.cEBItemCode and isnull(a.sku_id,'') = isnull(b.cEBSKUID,'') where isnull(a.cItemID,0) = 0 and " + ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isEBPlatDiscount,0) = 0;");
                }
                // Header and line mapping run as one batch before the customer-code batch, which
                // depends on the shop defaults already being in place.
                SqlDB.ExecuteNonQuery(sqlconn, sbSql.ToString());
                sbSql.Remove(0, sbSql.Length);
                // Udh: buyer nick as customer code and the shop's cSSCode only where the trade has
                // none.
                if (ebPlat.ToLower() == "udh")
                {
                    sbSql.Append("update eb_trade set cCusCode = buyer_nick from eb_trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid;");
                    sbSql.Append("Update EB_Trade set cSSCode = b.cSSCode from EB_Trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid inner join EB_Shop b on t.cShopID=b.OID ");
                    sbSql.Append("where isnull(t.cSSCode,'') = '' and b.Oid = " + ObjParam.ShopID + ";");
                }
                else if (ebPlat.ToLower() == "yilian")
                {
                    // Yilian: applier_nick as customer code when present.
                    sbSql.Append("update eb_trade set cCusCode = isnull(applier_nick,N'') from eb_trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid where isnull(t.applier_nick,N'') <> '';");
                }
                else
                {
                    // Other platforms: customer code from the distributor whose nick equals
                    // applier_nick in the same shop.
                    sbSql.Append("update eb_trade set cCusCode = b.cCusCode from eb_trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid inner join eb_shop s on t.cshopid = s.oid inner join eb_distributor b on isnull(t.applier_nick,N'') = b.distributor_nick " +
                        " and t.cshopid=b.ishopid "  +
                         " and isnull(t.applier_nick,N'')<>'';");

                    // Top: prefix receiver_address with state, city and district joined by
                    // underscores.
                    if (ebPlat.ToLower() == "top")
                    {
                        sbSql.Append("update eb_trade set receiver_address = isnull(receiver_state,'') + '_' + isnull(receiver_city,'') + '_' + isnull(receiver_district,'') + '_' + receiver_address from eb_trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid;");
                    }

                    if (ebPlat.ToLower() == "top") //由子表更新订单表的发货单号
                    {
                        // Top: copy a non-empty invoice_no from an order line into the header's
                        // cExpressCode.
                        sbSql.Append("update eb_trade set cExpressCode = od.invoice_no " +
                            " from eb_trade main " +
                            " inner join EB_Order od " +
                            " on od.parentID =main.autoid " +
                            " inner join " + ebBulkTable + " tmp on tmp.autoid=main.autoid where isnull(od.invoice_no,'')<>'';");
                    }
                }
                // The builder always holds at least the customer-code statement at this point.
                SqlDB.ExecuteNonQuery(sqlconn, sbSql.ToString());
                sbSql.Remove(0, sbSql.Length);

                // Ordinary invoice type for trades wanting an invoice that still have none, after
                // any jingdong special-invoice setting.
                sbSql.Append("update eb_trade set iinvoicetype=N'普票' from eb_trade t inner join " + ebBulkTable + " tmp on tmp.autoid=t.autoid and isnull(t.isInvoice,0)=1 and isnull(t.iinvoicetype,'')='' ");
                SqlDB.ExecuteNonQuery(sqlconn, sbSql.ToString());
                sbSql.Remove(0, sbSql.Length);

                //销毁临时表
                EBPubClass.DropTable(ebBulkTable, null, sqlconn);

                // The saved-id temporary table has been dropped; only timing and the final log
                // remain.
                span = DateTime.Now.Subtract(dt);
                log_info = "关联更新订单店铺-快递公司-商品对照等信息结束[" + DateTime.Now.ToString() + "],用时[" + span.TotalSeconds + "秒]";
                #endregion

                // The final log reports total seconds and DownloadCount, the number of saved
                // trades.
                TimeSpan totalSpan = DateTime.Now.Subtract(dtStart);
                log_info = "**EB_Log[TradeDownloadBP-订单下载]：订单下载结束[" + DateTime.Now.ToString() + "]，用时[" + totalSpan.TotalSeconds + "]秒，下载并成功保存订单数量：[" + ObjParam.DownloadCount + "] *****************";
                LogHelper.Logger(log_info);
            }
            catch (Exception e)
            {
                // The original message and stack trace are written to the log here, since the
                // exceptions thrown below carry only rebuilt message text.
                LogHelper.Logger("[" + DateTime.Now.ToString() + "]订单下载处理错误：" + e.Message + e.StackTrace);
                // An exact match on this message is reported as a tid that must not contain
                // letters.
                string strMsg1 = "Invalid arguments:tid(41)";
                string strMsg2 = e.Message;
                string[] spit = new string[] { "Remote service error:", "(520" };
                // Splits on both markers and keeps the first non-empty piece: "Remote service
                // error:Timeout(520)" gives "Timeout", while a message without either marker, such
                // as "Timeout expired", comes back whole; an empty message leaves strMsg2 empty.
                string[] strArray = strMsg2.Split(spit, StringSplitOptions.RemoveEmptyEntries);
                if (strArray.Length > 0)
                {
                    strMsg2 = strArray[0];
                }
                // Checked first, so this message is never passed through the splitting branches.
                if (e.Message.Equals(strMsg1))
                {
                    Exception ex = new Exception("订单下载处理错误:交易编号不能含有字母!");
                    throw ex;
                }
                else if (("Remote service error:" + strMsg2) != e.Message)
                {
                    // Taken when the message did not consist solely of the prefix plus the first
                    // piece, for example "Remote service error:Timeout(520)" rethrows with
                    // "Timeout" and "所选…" from GetTrade rethrows with its full text after the
                    // prefix.
                    Exception ex = new Exception("订单下载处理错误:" + strMsg2);
                    throw ex;
                }
                else 
                {
                    // Taken when the message was exactly the prefix followed by text without
                    // "(520", such as "Remote service error:bad"; the full message, prefix
                    // included, is kept.
                    Exception ex = new Exception("订单下载处理错误:" + e.Message);
                    throw ex;
                }
            }
            finally
            {
                // Runs on every exit after the connection opened, including early returns and
                // rethrown errors.
                sqlconn.Close();
                sqlconn.Dispose();
            }
            // Reached after the saved-trade path completes without error.
            return true;
        }

        /// <summary>
        /// Builds the switch-service query XML from ObjParam, calls GetTrades and returns the reply
        /// re-serialized; a reply that is not well-formed XML makes LoadXml throw into Do's catch.
        /// </summary>
        private string GetTrade(string ebPlat, SqlConnection sqlconn)
        {
            // The user token is passed through to the service as is.
            string uToken = ObjParam.User_Token;
            XmlDocument mXmlDoc1 = new XmlDocument();
            // Template whose placeholder values are replaced below; exstatus and tid keep their
            // empty text unless ObjParam provides values for them.
            string strXML = "<trade_qry_paras>\r\n" +
                                  "                         <shop_id>1</shop_id>\r\n" +
                                  "                         <shop_name>淘宝小屋</shop_name>\r\n" +
                                  "                         <start_created></start_created>\r\n" +
                                  "                         <end_created></end_created>\r\n" +
                                  "                         <buyer_nick></buyer_nick>\r\n" +
                                  "                         <tid></tid>\r\n" +
                                  "                         <status></status>\r\n" +
                                  "                         <exstatus></exstatus>\r\n" +
                                  "                         <getserviceorder>1</getserviceorder>\r\n" +
                                  "                      </trade_qry_paras>";
            // Times go out with four-digit year, 24-hour hours and seconds, dash and colon
            // separated.
            string strDateTimeformat = "yyyy-MM-dd HH:mm:ss";
            mXmlDoc1.LoadXml(strXML);
            // Each SelectSingleNode relies on the element existing in the template above; renaming
            // one there makes this line throw.
            mXmlDoc1.DocumentElement.SelectSingleNode("shop_id").InnerText = ObjParam.ShopID.ToString();
            mXmlDoc1.DocumentElement.SelectSingleNode("shop_name").InnerText = ObjParam.ShopName;
            // Only creation-time bounds are sent; the trades returned are those the service
            // selects for this window.
            mXmlDoc1.DocumentElement.SelectSingleNode("start_created").InnerText = ObjParam.StartTime.ToString(strDateTimeformat);
            mXmlDoc1.DocumentElement.SelectSingleNode("end_created").InnerText = ObjParam.EndTime.ToString(strDateTimeformat);
            //增加下载服务订单
            mXmlDoc1.DocumentElement.SelectSingleNode("getserviceorder").InnerText = EBPubClass.GetAccInfoStr("bLoadServiceOrder", null, sqlconn);
            // Translates the caller's status into the platform's own status code; an empty result
            // means no mapping exists.
            string strStatus = EBPubClass.GetDownStatus(ebPlat, ObjParam.Status, sqlconn);
            // A requested status with no platform mapping aborts the download; an empty or null
            // status simply sends an empty status element.
            if (strStatus == "" && ObjParam.Status != null && ObjParam.Status != "")
                throw new Exception("所选电商平台或店铺不支持下载该状态的订单");
            mXmlDoc1.DocumentElement.SelectSingleNode("status").InnerText = strStatus;
            string strExStatus = "";
            string strT = "";
            // Each enabled flag appends its platform code and a comma: nopay mapped to "A" and
            // finished mapped to "C" give "A,C,"; flags whose mapping is empty add nothing.
            if (ObjParam.IsLoadNoPay)
            {
                strT = EBPubClass.GetDownStatus(ebPlat, "nopay", sqlconn);
                if (strT != "") strExStatus += strT + ",";
            }
            if (ObjParam.IsLoadDeliver)
            {
                strT = EBPubClass.GetDownStatus(ebPlat, "shipped", sqlconn);
                if (strT != "") strExStatus += strT + ",";
            }
            if (ObjParam.IsLoadSucess)
            {
                strT = EBPubClass.GetDownStatus(ebPlat, "finished", sqlconn);
                if (strT != "") strExStatus += strT + ",";
            }
            // A non-empty code always adds at least two characters, so Length above 1 means at
            // least one code was added; the trailing comma is then cut, turning "A,C," into "A,C".
            if (strExStatus.Length > 1)
            {
                mXmlDoc1.DocumentElement.SelectSingleNode("exstatus").InnerText = strExStatus.Substring(0, strExStatus.Length - 1);
            }
            // A null buyer nick is sent as empty text.
            if (ObjParam.Buyer_nike == null)
            {
                mXmlDoc1.DocumentElement.SelectSingleNode("buyer_nick").InnerText = "";
            }
            else
            {
                mXmlDoc1.DocumentElement.SelectSingleNode("buyer_nick").InnerText = ObjParam.Buyer_nike.ToString();
            }
            // Only the first entry of TidList is sent; any further tids are not part of the query.
            if (ObjParam.TidList != null && ObjParam.TidList.Count > 0)
            {
                mXmlDoc1.DocumentElement.SelectSingleNode("tid").InnerText = ObjParam.TidList[0].ToString();
            }
            // The request type tells the service whether the call was automatic ("auto") or manual
            // ("hand") and follows IsSysRequest.
            string strType = "hand";
            if (IsSysRequest)
            {
                strType = "auto";
            }
            else
            {
                strType = "hand";
            }

            string strResult = string.Empty;
            // A new service client is created for each call and used for this single request.
            ISwitchService m_proxy = new SwitchServiceClient();
            strResult = m_proxy.GetTrades(uToken, mXmlDoc1.InnerXml, strType);
            XmlDocument mRetXmlDoc = new XmlDocument();
            // Parsing the reply checks it is well-formed before Do reads Msg or trade elements
            // from it.
            mRetXmlDoc.LoadXml(strResult);
            return mRetXmlDoc.OuterXml;
        }

       
    }
}
