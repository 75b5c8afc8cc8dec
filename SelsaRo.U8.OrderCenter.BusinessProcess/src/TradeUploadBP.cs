/*
 * Confirms shipment of e-commerce trades to their sales platforms through the switch-center
 * service, then records the outcome in the database. Do is the entry point. It needs ObjParam
 * filled with ShopID, AutoIDList, LoginInfo and User_Token. It opens one SqlConnection and passes
 * it to every helper, and it checks the shop's authorization and platform code before anything is
 * sent. For most platform codes it loads trades with GetTrade, removes rows lacking carrier data
 * with DeleteDataTable, sends them in one batch with UploadTrade and parses the reply with
 * ProcessXml, after which it marks successes as uploaded, writes an operation log and calls the
 * upload-after plugin. Shops with the "udh" code go through DoUdhDeliver instead, which sends one
 * request per record group and updates its own tables, and results reach the caller only through
 * ObjParam's counts and errMsg or through a rethrown exception.
 */
#region 命名空间引用
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Data;

using SelsaRo.U8.EB.SwitchCenter.ServiceClient;
using System.Data.SqlClient;
using SelsaRo.U8.EB.BusinessDB;
using System.Text.RegularExpressions;
using System.Transactions;
#endregion


namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    // 订单上传
    public class TradeUploadBP
    {
        /// <summary>
        /// Backing field for ObjParam. Every method reads its input (shop id and name, ids, token,
        /// login info) from this object and writes UploadCount, UploadFCount and errMsg back to it,
        /// so it must be set before Do or DeleteFHD is called.
        /// </summary>
        private ObjParam _objParam;
        private bool _isSysRequest;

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
        /// Returns false without opening a connection when ShopID is not positive or AutoIDList is
        /// null or empty. Otherwise it returns the udh path's result or true. If any step threw, it
        /// throws a new exception carrying the caught message, and it does so only after the error
        /// log rows and the summary log line are written.
        /// </summary>
        public bool Do()
        {
            // Cleared first, so that errMsg carries only messages from this run.
            this.ObjParam.errMsg = "";
            if (_objParam.ShopID > 0 && _objParam.AutoIDList != null && _objParam.AutoIDList.Count > 0)
            {
                List<string> listAutoID = this.ObjParam.AutoIDList;

                if (listAutoID.Count == 0) return false;

                // successOid collects tids the service accepted. failShipInfo holds failures as a
                // flat list of pairs, tid then reason, and is filled by both DeleteDataTable and
                // ProcessXml. tid lists the tids that were gathered or sent, which the catch block
                // writes into EB_ErrLog.
                List<string> successOid = new List<string>();
                List<string> failShipInfo = new List<string>();
                List<string> tid = new List<string>();
                // strError accumulates the caught exception text; once it is non-empty, the method
                // throws after cleanup instead of returning.
                String strError = "";
                String strLog = "";
                strLog = "**EB_Log[TradeUploadBP-上传]：上传开始[" + DateTime.Now.ToString() + "]，上传订单数量：["  + this.ObjParam.AutoIDList.Count + "]*****************";
                LogHelper.Logger(strLog);
                DateTime dfStart = DateTime.Now;
                
                // One connection is opened here and shared by every helper call below. It is
                // closed and disposed on three exits: the udh return, the error rethrow and the
                // normal return.
                System.Data.SqlClient.SqlConnection sqlconn = new SqlConnection(this.ObjParam.LoginInfo.ConnectionStringForNet);

                sqlconn.Open();

                try
                {
                    #region 判断平台

                    // A shop is rejected if it has no EB_Switch_ShopSetting row with iAuthStatus
                    // 1. Before throwing, the tids behind the requested autoids are looked up so
                    // that the catch block can name them in EB_ErrLog, and the whole requested
                    // list is counted as failed.
                    if (!IsCanUpload(this.ObjParam.ShopID, sqlconn))
                    {
                        // The ids are written to a table so the tid lookup can use them in a
                        // subquery; the table is dropped before the throw.
                        string ids = EBPubClass.CreateTempBulkTablebyIdList(listAutoID, "tmptbl", sqlconn);
                        string strtid = "select distinct(tid) from eb_trade where autoid in (select autoid from " + ids + ")";
                        var tidList = SqlDB.ExecuteDataSet(sqlconn, strtid);

                        if (tidList != null && tidList.Tables[0].Rows.Count > 0)
                        {
                            tid = tidList.Tables[0].AsEnumerable().Select(p => p["tid"].ToString()).ToList();
                        }
                        this.ObjParam.UploadFCount = this.ObjParam.AutoIDList.Count;
                        EBPubClass.DropTable(ids, null, sqlconn);

                        throw new Exception("当前店铺不支持订单上传");
                    }


                    // The shop's platform code decides whether the udh path is taken and which
                    // extra elements UploadTrade adds; a missing shop row gives null here.
                    var ping = SqlDB.ExecuteScalar(sqlconn, "select cebplatform from eb_shop where oid = " + this.ObjParam.ShopID);
                    // Only the fourteen codes in this condition are accepted, compared in
                    // lowercase. A null code or any other value is rejected the same way as an
                    // unauthorized shop: the tids are gathered for the error log, the whole list
                    // is counted as failed, and an exception is thrown into the catch below.
                    if (ping == null || (ping.ToString().ToLower() != "top" && ping.ToString().ToLower() != "jingdong" && ping.ToString().ToLower() != "paipai" && ping.ToString().ToLower() != "dangdang" && ping.ToString().ToLower() != "yhd" && ping.ToString().ToLower() != "suning" && ping.ToString().ToLower() != "yilian" && ping.ToString().ToLower() != "jumei" && ping.ToString().ToLower() != "udh" && ping.ToString().ToLower() != "umall" && ping.ToString().ToLower() != "vip"&&ping.ToString().ToLower() !="bop"&&ping.ToString().ToLower()!="alibaba"&&ping.ToString().ToLower()!="mls"))
                    {
                        this.ObjParam.UploadFCount = this.ObjParam.AutoIDList.Count;
                        string ids = EBPubClass.CreateTempBulkTablebyIdList(listAutoID, "tmptbl", sqlconn);
                        string strtid = "select distinct(tid) from eb_trade where autoid in (select autoid from " + ids + ")";
                        var tidList = SqlDB.ExecuteDataSet(sqlconn, strtid);

                        if (tidList != null && tidList.Tables[0].Rows.Count > 0)
                        {
                            tid = tidList.Tables[0].AsEnumerable().Select(p => p["tid"].ToString()).ToList();
                        }
                        strLog = "当前店铺所在电商平台不支持上传";
                        LogHelper.Logger(strLog);
                        EBPubClass.DropTable(ids, null, sqlconn);
                        throw new Exception("当前店铺所在电商平台不支持上传");
                    }

                    //  U订货走单独的上传流程
                    if (ping.ToString().ToLower() == "udh")
                    {
                        // udh orders skip the batch upload because DoUdhDeliver sends and records
                        // its results itself. The connection is closed here since this return
                        // bypasses the cleanup at the end of the method, and an exception from
                        // DoUdhDeliver still reaches the catch below.
                        bool udhResult = DoUdhDeliver(listAutoID, sqlconn);
                        sqlconn.Close();
                        sqlconn.Dispose();
                        return udhResult;
                    }
                    #endregion

                    #region 上传

                    strLog = "根据oid得到上传需要的信息开始[" + DateTime.Now.ToString() + "]";
                    LogHelper.Logger(strLog);
                    DateTime dfStep = DateTime.Now;
                    // GetTrade returns only trades whose isupload is still 0, so requested autoids
                    // that were already uploaded drop out here without being counted as successes
                    // or failures.
                    DataSet ds = GetTrade(_objParam.ShopID, _objParam.AutoIDList, sqlconn);
                    TimeSpan ts2 = DateTime.Now.Subtract(dfStep);
                    strLog = "根据oid得到上传需要的信息结束[" + DateTime.Now.ToString() + "],用时[" + ts2.TotalSeconds + "秒]";
                    LogHelper.Logger(strLog);


                    // The first table of the set holds one row per trade to ship, with the columns
                    // UploadTrade and DeleteDataTable read by name.
                    DataTable dt_trade = ds.Tables[0];

                    // Rows missing required carrier data are removed from dt_trade in place and
                    // recorded as failure pairs before anything is sent, so they never reach the
                    // service but still count in UploadFCount.
                    DeleteDataTable(dt_trade, failShipInfo, sqlconn);
                    if (dt_trade != null)
                    {
                        strLog = "交换中心上传开始[" + DateTime.Now.ToString() + "]";
                        LogHelper.Logger(strLog);
                        dfStep = DateTime.Now;

                        // Besides returning the reply, UploadTrade appends every tid it sends to
                        // tid, which the catch block uses if parsing or a later step fails.
                        String strxml = UploadTrade(dt_trade, tid, sqlconn);

                        ts2 = DateTime.Now.Subtract(dfStep);
                        strLog = "交换中心上传结束[" + DateTime.Now.ToString() + "],用时[" + ts2.TotalSeconds + "秒]";
                        LogHelper.Logger(strLog);

                        
                        strLog = "处理上传返回XML开始[" + DateTime.Now.ToString() + "]";
                        LogHelper.Logger(strLog);
                        dfStep = DateTime.Now;
                        List<string> dicErrLog = new List<string>();
                        // ProcessXml adds accepted tids to successOid and failure pairs to
                        // failShipInfo, after the pairs DeleteDataTable already placed there, and
                        // writes one "[tid]:message" line per failure into dicErrLog.
                        ProcessXml(strxml, successOid, failShipInfo, dicErrLog);

                        ts2 = DateTime.Now.Subtract(dfStep);
                        strLog = "处理上传返回XML结束[" + DateTime.Now.ToString() + "],用时[" + ts2.TotalSeconds + "秒]";
                        LogHelper.Logger(strLog);

                        // Counts combine the parsed reply with the rows removed earlier. For
                        // example, with two accepted tids and failure list [T3, reason, T4,
                        // reason], UploadCount is 2 and UploadFCount is 4 / 2 = 2.
                        this.ObjParam.UploadCount = successOid.Count;
                        this.ObjParam.UploadFCount = failShipInfo.Count / 2;//  失败个数，ProcessXml()返回的失败信息列表中，每一单以两个值存储，第一个是单号，第二个失败原因
                        strLog = "处理上传返回XML结束成功失败数：]" + successOid.Count.ToString() + ";" + failShipInfo.Count.ToString() + "****";
                        LogHelper.Logger(strLog);
                        // The failure lines replace errMsg, each followed by a semicolon:
                        // "[T3]:msg;[T4]:msg;". Failures found only by DeleteDataTable are not in
                        // dicErrLog and so do not appear here.
                        if (dicErrLog.Count > 0)
                        {
                            string strerrMsg = "";
                            foreach (string str in dicErrLog)
                            {
                                strerrMsg += str + ";";
                            }
                            this.ObjParam.errMsg = strerrMsg;
                        }
                        strLog = "处理上传返回XML结束 [CreateTempBulkTablebyTid方法]";
                        LogHelper.Logger(strLog);
                        // The follow-up updates, operation log and plugin call run only when at
                        // least one trade was accepted.
                        if (this.ObjParam.UploadCount > 0)
                        {
                            strLog = "处理上传返回XML结束 [CreateTempBulkTablebyTid方法 begin]";
                            LogHelper.Logger(strLog);
                            // Two lookup tables are built, one of accepted tids and one of
                            // requested autoids. This lets the update below change only EB_Trade
                            // rows that match both an accepted tid and a requested autoid.
                            string ids = EBPubClass.CreateTempBulkTablebyTid(successOid, "successOidtbl", sqlconn, "tid");
                            string iidlist = EBPubClass.CreateTempBulkTablebyIdList(this.ObjParam.AutoIDList, "autoidtmptbl", sqlconn);

                            // The left joins to EB_Shop and eb_switch_mutistatusmap do not remove
                            // rows. Every matched trade gets isUpload 1, the current time and the
                            // fixed status WAIT_BUYER_CONFIRM_GOODS.
                            string sql = "update EB_Trade set isUpload = 1 , dUploadTime = getdate(), status ='WAIT_BUYER_CONFIRM_GOODS' from EB_Trade a left join EB_Shop s on a.cshopid = s.oid left join eb_switch_mutistatusmap b on s.cebplatform = b.cebplat and b.cebstatus = N'shipped' where  a.tid in(select tid from " + ids + ") and a.autoID in (select autoid from " + iidlist + "); ";
                            SqlDB.ExecuteNonQuery(sqlconn, sql);

                            // The same set of autoids is copied into a newly named table, so that
                            // the operation-log procedure can be given a select statement over it
                            // as text.
                            string logtable = EBPubClass.CreateWellTableName("logtable", this.ObjParam.LoginInfo);
                            sql = "select autoid into  " + logtable + " from eb_trade  where autoid in (select a.autoid   from EB_Trade a left join EB_Shop s on a.cshopid = s.oid left join eb_switch_mutistatusmap b on s.cebplatform = b.cebplat and b.cebstatus = N'shipped' where  a.tid in(select tid from " + ids + ") and a.autoID in ( select autoid from " + iidlist + "));";
                            SqlDB.ExecuteNonQuery(sqlconn, sql);

                            // EB_PROC_Operationlog receives the select statement as a string
                            // argument. Single quotes in the user name are doubled because the
                            // name is concatenated into the SQL.
                            sql = "exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + logtable + " ', '1', N'订单上传', '" + Convert.ToString(this.ObjParam.LoginInfo.UserInfo.UserName).Replace("'", "''") + "';";
                            SqlDB.ExecuteNonQuery(sqlconn, sql);

                            // The plugin call must come before the tid table is dropped, since
                            // CallPluginAfter selects the trades through that table.
                            CallPluginAfter(ids, sqlconn);
                            EBPubClass.DropTable(ids, null, sqlconn);
                            EBPubClass.DropTable(iidlist, null, sqlconn);
                            strLog = "处理上传返回XML结束 [CreateTempBulkTablebyTid方法 end]";
                            LogHelper.Logger(strLog);
                        }
                    }
                    #endregion
                }
                catch (Exception exp)
                {
                    // Any exception from the checks, the upload or the follow-up ends up here. Its
                    // message is appended to strError, which forces a rethrow at the end of the
                    // method.
                    strError += "上传错误： " + exp.Message + "\n";
                    if (this.ObjParam.AutoIDList == null || this.ObjParam.AutoIDList.Count == 0)
                    {
                        LogHelper.Logger("[" + DateTime.Now.ToString() + "]订单上传错误：" + exp.Message + exp.StackTrace);
                        this.ObjParam.errMsg = exp.Message;
                    }
                    else
                    {
                        if (this.ObjParam.UploadCount == 0)// 如果订单上传成功量为 0 则认为所有传入的订单都上传失败
                        {
                            this.ObjParam.UploadFCount = this.ObjParam.AutoIDList.Count;
                        }
                        // All tids gathered so far are joined with commas into a single EB_ErrLog
                        // row; single quotes in the tids and the message are doubled for the SQL
                        // literal.
                        string strtID = string.Join(",", tid.ToArray());
                        String sql = "insert into EB_ErrLog (tid, cErrLog, cAction, time) values(N'" + strtID.Replace("'", "''") + "','" + exp.Message.Replace("'", "''") + "', '上传' , getdate());";
                        LogHelper.Logger("[" + DateTime.Now.ToString() + "]订单上传错误：" + exp.Message + exp.StackTrace);
                        // On this path errMsg gets the stack trace as well as the message,
                        // replacing any failure lines set earlier in the try block.
                        this.ObjParam.errMsg = exp.Message + exp.StackTrace;
                        if (sql.Length > 0)
                        {
                            SqlDB.ExecuteNonQuery(sqlconn, sql.ToString());
                        }
                    }
                    
                }
                finally
                {
                    
                }
                // Runs after both success and failure. WriteErrLog issues nothing when
                // failShipInfo is empty, which is the case after a shop or platform rejection even
                // though UploadFCount was set from the whole list.
                if (this.ObjParam.UploadFCount > 0)
                    WriteErrLog(failShipInfo, sqlconn);
                DateTime dfEnd = DateTime.Now;
                TimeSpan ts = dfEnd.Subtract(dfStart);
                strLog = "**EB_Log[TradeUploadBP-订单上传]：订单上传结束[" + DateTime.Now.ToString() + "]，用时[" + ts.TotalSeconds + "]秒，上传成功订单数量：[" + this.ObjParam.UploadCount  + "]*****************";
                LogHelper.Logger(strLog);
                // Any caught error is thrown again here, after the connection is closed and
                // disposed.
                if (strError != "")
                {
                    sqlconn.Close();
                    sqlconn.Dispose();
                    throw new Exception(strError);
                }

                sqlconn.Close();
                sqlconn.Dispose();

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Sends shipment confirmations for udh orders and records the results. The ids in udhList
        /// are matched against rdrecords32.id, not against EB_Trade autoids, and the tid values in
        /// the replies are those record ids. There is one service call per group of record id and
        /// tid. The method always returns true; exceptions from the queries, date parsing or the
        /// service propagate to Do.
        /// </summary>
        public bool DoUdhDeliver(List<string> udhList, System.Data.SqlClient.SqlConnection sqlconn)
        {
            #region 从U8物流平台上传发货可信息到电商平台
            string strLog = "**EB_Log[TradeUploadBP-订单上传]：Udh订单上传结束[" + DateTime.Now.ToString() + "]*****************";
            LogHelper.Logger(strLog);

            List<string> successOid = new List<string>();
            // Failures are keyed by the reply's tid text. If the same id fails in more than one
            // group, only the first message is kept.
            Dictionary<string, string> failShipInfo = new Dictionary<string, string>();

            ISwitchService switchService = new SwitchServiceClient();
            // The caller's User_Token is passed as the key with every ConfirmShipped request.
            string key = this.ObjParam.User_Token;
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("ship_infos");

            //  创建临时表
            string udhList_tmp = EBPubClass.CreateTempBulkTablebyIdList(udhList, "udhupload_tmpids", sqlconn);

            //  根据临时表查询发货单信息
            var strUdhDeliverSql = string.Empty;

            // Returns one row per shipped order line for the given record ids. Lines must be on
            // the udh platform, have non-empty outer_sku_id and num_iid, vouch type EB10 and no
            // child code. cKey joins record id and tid, so 57 and T100 give "57|T100". Quantity
            // and tax price are divided by the line's iebchangerate, or by 1 when it is null. Rows
            // are sorted by record id, tid and oid, so a group's first row is its lowest oid.
            strUdhDeliverSql =
               @"select t.autoid,
            cast(rd.ID as nvarchar(20)) + N'|' + t.tid as cKey,
            rd.ID as cOutSysKey,
            t.cShopID,
            o.cShopName,
            t.tid as cOrderNo,
            t.receiver_name as cReceiver,
            t.receiver_mobile as cReceiveMobile,
            replace(t.receiver_address,'_',' ') as cReceiveAddress,
            ISNULL(t.receiver_zip,'') as cReceiveZipCode,
            o.num_iid as cProductCode,
            o.sku_id as iSKUId,
            rd.iquantity / isnull(o.iebchangerate,1) as iSendQuantity,
            sd.itaxunitprice / isnull(o.iebchangerate,1) as fSalePrice,
            isnull(rd.cbatch,'') as cbatch,
            isnull(Convert(varchar(10),rd.dvdate,121),'') as dvdate,
             ro.cwhcode,
            isnull(o.oid,'') as iOrderDetailId,
            isnull(o.outer_sku_id,'') as cErpCode ,
            ISNULL(co.cExpressCoCode,'') AS cLogisticsWayErpCode,
            ISNULL(dl.cEBExpressCode,'') AS cLogisticsBillNo,
               ISNULL(ro.cdefine1,'') AS cdefine1,
               ISNULL(ro.cdefine2,'') AS cdefine2,
               ISNULL(ro.cdefine3,'') AS cdefine3,
               ISNULL(ro.cdefine4,'') AS cdefine4,
              ISNULL(ro.cdefine5,'') AS cdefine5,
               ISNULL(ro.cdefine6,'') AS cdefine6,
              ISNULL(ro.cdefine7,'') AS cdefine7,
               ISNULL(ro.cdefine8,'') AS cdefine8,
               ISNULL(ro.cdefine9,'') AS cdefine9,
               ISNULL(ro.cdefine10,'') AS cdefine10,
               ISNULL(ro.cdefine11,'') AS cdefine11,
               ISNULL(ro.cdefine12,'') AS cdefine12,
              ISNULL(ro.cdefine13,'') AS cdefine13,
               ISNULL(ro.cdefine14,'') AS cdefine14,
              ISNULL(ro.cdefine15,'') AS cdefine15,
              ISNULL(ro.cdefine16,'') AS cdefine16,
              ro.dnmaketime as dCreated,
              ro.dnverifytime as dSendDate
              from rdrecord32 ro
            inner join rdrecords32 rd on rd.id = ro.id
            INNER JOIN dispatchlists dls ON rd.iDLsID=dls.iDLsID
            INNER JOIN dbo.DispatchList dl ON dl.DLID=dls.DLID
            inner join so_sodetails sd on dls.iSOsID=sd.iSOsID
            inner join EB_View_OrderList_neweb o on o.autoID = sd.icorrowno and sd.ccorvouchtype = N'EB10' and isnull(sd.cchildcode,N'') = N'' 
            and isnull(o.num_iid,'') <> ''
            inner join eb_trade t on t.autoid = o.parentid
            LEFT JOIN dbo.EB_ExpressCo co ON co.oid = ISNULL(dl.iEBExpressCoID,0)
            inner join " + udhList_tmp + @" tmp on tmp.autoid=rd.id
             where o.cebplatform = 'udh' 
              and isnull(o.outer_sku_id,'') <> '' 
              and sd.ccorvouchtype = N'EB10' and isnull(sd.cchildcode,N'') = N'' 
              and isnull(o.num_iid,'') <> '' 
              order by rd.ID,t.tid,o.oid";
            // The full query text is written to the log before it runs.
            strLog = "**EB_Log[TradeUploadBP-订单上传]：[" + DateTime.Now.ToString() + "]Udh订单信息查询：" + strUdhDeliverSql + "*****************";
            LogHelper.Logger(strLog);
            
            DataSet ds = SqlDB.ExecuteDataSet(sqlconn, strUdhDeliverSql);

            DataTable dt_tradeinfo = ds.Tables[0];
            // Rows are grouped by cKey. Each group becomes one request, with header fields taken
            // from its first row and one detail object per row.
            Dictionary<string, List<DataRow>> dicOutWhsvidinfo = new Dictionary<string, List<DataRow>>();
            var query1 = from trd in dt_tradeinfo.AsEnumerable()
                         group trd by trd["cKey"].ToString() into result
                         select result;
            foreach (IGrouping<string, DataRow> result in query1)
            {
                dicOutWhsvidinfo.Add(result.Key, result.ToList());
            }

            //  查询自定义信息的键值对，后面传入ssc使用
            string strIsDefineSql = "select cOrderInfoKey, lower(cDefineKey) AS cDefineKey from EB_OrderDefineMapping where cdeftype = 'udh'";
            // defDic maps a lowercased column name of the query above (cDefineKey) to the JSON
            // property name sent for it (cOrderInfoKey). Mappings with either side blank are
            // skipped. A repeated cDefineKey makes Dictionary.Add throw, and a key that names no
            // column makes the row lookup later throw.
            bool IsDefineSql = false;
            Dictionary<string, string> defDic = new Dictionary<string, string>();
            DataSet dsIsDefineSql = SqlDB.ExecuteDataSet(sqlconn, strIsDefineSql);
            if (dsIsDefineSql != null)
            {
                if (dsIsDefineSql.Tables != null)
                {
                    if (dsIsDefineSql.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow dt in dsIsDefineSql.Tables[0].Rows)
                        {
                            if ((dt["cOrderInfoKey"].ToString().Trim() != "") && (dt["cDefineKey"].ToString().Trim() != ""))
                            {
                                IsDefineSql = true;
                                defDic.Add(dt["cDefineKey"].ToString().Trim(), dt["cOrderInfoKey"].ToString().Trim());
                            }
                        }
                    }
                }
            }
            dsIsDefineSql.Dispose();

            //  发货单数量
            int iExpressTradeCount = dicOutWhsvidinfo.Count;            

            int iSuccessCount = 0;//上传成功的个数
            int iFailedCount = 0;

            foreach (string tp in dicOutWhsvidinfo.Keys)
            {
                // A fresh document per group, so each ConfirmShipped call carries exactly one
                // ship_info.
                doc = new XmlDocument();

                root = doc.CreateElement("ship_infos");

                doc.AppendChild(root);

                XmlNode deliverDetail = doc.CreateElement("ship_info");

                //  店铺信息
                XmlElement e_shop_id = doc.CreateElement("shop_id");

                // Header values come from the group's first row. All rows in a group share the
                // same record id and tid because both are part of cKey.
                e_shop_id.InnerText = dicOutWhsvidinfo[tp][0]["cShopID"].ToString();

                deliverDetail.AppendChild(e_shop_id);

                XmlElement e_shop_name = doc.CreateElement("shop_name");

                e_shop_name.InnerText = dicOutWhsvidinfo[tp][0]["cShopName"].ToString();

                deliverDetail.AppendChild(e_shop_name);

                //  物流信息
                //需要传入单号,见交换中心写入NO_ERP的逻辑
                //发货单信息
                XmlElement e_tid = doc.CreateElement("tid");

                // The record id (cOutSysKey) is sent as tid, so the ids in the reply are record
                // ids, which is what the temporary tables and updates after the loop expect.
                e_tid.InnerText = dicOutWhsvidinfo[tp][0]["cOutSysKey"].ToString();

                deliverDetail.AppendChild(e_tid);

                XmlElement e_is_success = doc.CreateElement("is_success");

                // is_success and err_msg go out empty; when the reply uses the ship_infos format,
                // the service returns them filled in.
                e_is_success.InnerText = "";

                deliverDetail.AppendChild(e_is_success);

                XmlElement e_err_msg = doc.CreateElement("err_msg");

                e_err_msg.InnerText = "";

                deliverDetail.AppendChild(e_err_msg);

                //  JSON发货单信息
                StringBuilder sbJson = new StringBuilder();

                // The delivery is built as JSON text by hand. Each value is placed between quotes
                // as its ToString result, so numbers such as price and quantity are sent as
                // strings too.
                sbJson.Append("{");
                #region 发货单信息
                sbJson.Append("\"cOrderNo\":");
                sbJson.Append("\"" + dicOutWhsvidinfo[tp][0]["cOrderNo"].ToString() + "\"");

                //  发货单编号
                sbJson.Append(",\"cOutSysKey\":");
                sbJson.Append("\"" + dicOutWhsvidinfo[tp][0]["cOutSysKey"].ToString() + "\"");

                //  收货地址
                sbJson.Append(",\"cReceiveAddress\":");
                sbJson.Append("\"" + dicOutWhsvidinfo[tp][0]["cReceiveAddress"].ToString() + "\"");

                //  收货人手机号
                sbJson.Append(",\"cReceiveMobile\":");
                sbJson.Append("\"" + dicOutWhsvidinfo[tp][0]["cReceiveMobile"].ToString() + "\"");

                //  收货人
                sbJson.Append(",\"cReceiver\":");
                sbJson.Append("\"" + dicOutWhsvidinfo[tp][0]["cReceiver"].ToString() + "\"");

                //  收货邮编
                sbJson.Append(",\"cReceiveZipCode\":");
                sbJson.Append("\"" + dicOutWhsvidinfo[tp][0]["cReceiveZipCode"].ToString() + "\"");


                //  物流公司编号
                sbJson.Append(",\"cLogisticsWayErpCode\":");
                sbJson.Append("\"" + dicOutWhsvidinfo[tp][0]["cLogisticsWayErpCode"].ToString() + "\"");

                //  物流单号
                sbJson.Append(",\"cLogisticsBillNo\":");
                sbJson.Append("\"" + dicOutWhsvidinfo[tp][0]["cLogisticsBillNo"].ToString() + "\"");

                //  订单创建时间
                sbJson.Append(",\"dCreated\":");
                // Both dates are parsed from their default string form and re-formatted as
                // yyyy-MM-dd HH:mm:ss.
                sbJson.Append("\"" + DateTime.Parse(dicOutWhsvidinfo[tp][0]["dCreated"].ToString()).ToString("yyyy-MM-dd HH:mm:ss") + "\"");

                //  订单生成时间
                sbJson.Append(",\"dSendDate\":");
                sbJson.Append("\"" + DateTime.Parse(dicOutWhsvidinfo[tp][0]["dSendDate"].ToString()).ToString("yyyy-MM-dd HH:mm:ss") + "\"");

                //自定义的明细
                if (IsDefineSql)
                {
                    // Each mapping adds one extra header property, named by cOrderInfoKey, with
                    // the value from the mapped column of the group's first row.
                    foreach (string key1 in defDic.Keys)
                    {
                        sbJson.Append(",\"" + defDic[key1] + "\":");
                        sbJson.Append("\"" + dicOutWhsvidinfo[tp][0][key1].ToString() + "\"");
                    }
                }

                // Json发货单明细信息
                sbJson.Append(",\"oDeliveryDetails\":[");
                #endregion

                // The first detail object is written without a leading comma and each later row
                // with one, so the array is well formed for any group size.
                sbJson.Append("{");

                //  订单编号
                sbJson.Append("\"cOrderNo\":");
                sbJson.Append("\"" + dicOutWhsvidinfo[tp][0]["cOrderNo"].ToString() + "\"");

                //  订单明细ID
                sbJson.Append(",\"iOrderDetailId\":");
                sbJson.Append("\"" + dicOutWhsvidinfo[tp][0]["iOrderDetailId"].ToString() + "\"");

                //  商品编号
                sbJson.Append(",\"cProductCode\":");
                sbJson.Append("\"" + dicOutWhsvidinfo[tp][0]["cProductCode"].ToString() + "\"");

                //  销售单价
                sbJson.Append(",\"fSalePrice\":");
                sbJson.Append("\"" + dicOutWhsvidinfo[tp][0]["fSalePrice"].ToString() + "\"");


                //  实发数量
                sbJson.Append(",\"iSendQuantity\":");
                sbJson.Append("\"" + dicOutWhsvidinfo[tp][0]["iSendQuantity"].ToString() + "\"");

                //  SKU编号
                sbJson.Append(",\"iSKUId\":");
                sbJson.Append("\"" + dicOutWhsvidinfo[tp][0]["iSKUId"].ToString() + "\"");


                //  SKU商品ERP编码
                sbJson.Append(",\"cErpCode\":");
                sbJson.Append("\"" + dicOutWhsvidinfo[tp][0]["cErpCode"].ToString() + "\"");

                //  批次
                sbJson.Append(",\"cBatchNo\":");
                sbJson.Append("\"" + dicOutWhsvidinfo[tp][0]["cbatch"].ToString() + "\"");

                //  有效期
                sbJson.Append(",\"dValidDate\":");
                sbJson.Append("\"" + dicOutWhsvidinfo[tp][0]["dvdate"].ToString() + "\"");

                

                sbJson.Append("}");

                // A single-row group closes the array right after the first object.
                if (dicOutWhsvidinfo[tp].Count > 1)
                {
                    for (int j = 1; j < dicOutWhsvidinfo[tp].Count; j++)
                    {
                        DataRow row = dicOutWhsvidinfo[tp][j];

                        sbJson.Append(",{");

                        //  订单编号
                        sbJson.Append("\"cOrderNo\":");
                        sbJson.Append("\"" + row["cOrderNo"].ToString() + "\"");

                        //  订单明细ID
                        sbJson.Append(",\"iOrderDetailId\":");
                        sbJson.Append("\"" + row["iOrderDetailId"].ToString() + "\"");

                        //  商品编号
                        sbJson.Append(",\"cProductCode\":");
                        sbJson.Append("\"" + row["cProductCode"].ToString() + "\"");

                        //  销售单价
                        sbJson.Append(",\"fSalePrice\":");
                        sbJson.Append("\"" + row["fSalePrice"].ToString() + "\"");


                        //  实发数量
                        sbJson.Append(",\"iSendQuantity\":");
                        sbJson.Append("\"" + row["iSendQuantity"].ToString() + "\"");

                        //  SKU编号
                        sbJson.Append(",\"iSKUId\":");
                        sbJson.Append("\"" + row["iSKUId"].ToString() + "\"");


                        //  SKU商品ERP编码
                        sbJson.Append(",\"cErpCode\":");
                        sbJson.Append("\"" + row["cErpCode"].ToString() + "\"");

                        //  批次
                        sbJson.Append(",\"cBatchNo\":");
                        sbJson.Append("\"" + row["cbatch"].ToString() + "\"");

                        //  有效期
                        sbJson.Append(",\"dValidDate\":");
                        sbJson.Append("\"" + row["dvdate"].ToString() + "\"");

                        //  出库仓库编码
                        sbJson.Append(",\"cStoreErpCode\":");
                        sbJson.Append("\"" + row["cwhcode"].ToString() + "\"");


                        sbJson.Append("}");
                    }
                }
                sbJson.Append("]");
                sbJson.Append("}");

                // The JSON is stored as element text, so XmlDocument escapes any markup characters
                // in it when OuterXml is produced.
                XmlElement e_sjson = doc.CreateElement("deliveryJson");

                e_sjson.InnerText = sbJson.ToString();

                deliverDetail.AppendChild(e_sjson);


                root.AppendChild(deliverDetail);

                iSuccessCount++;//上传成功的个数追加1

                //  为每个发货单组装一个XML
                iFailedCount = 0;
                strLog = "**EB_Log[TradeUploadBP-UDH订单上传]：[" + DateTime.Now.ToString() + "]Udh调用API传入参数：" + doc.OuterXml + "*****************";
                LogHelper.Logger(strLog);

                string strxml = string.Empty;
                // The reply is loaded into the same document, replacing the request. The document
                // is rebuilt at the top of the next iteration.
                strxml = switchService.ConfirmShipped(key, doc.OuterXml);

                doc.LoadXml(strxml);

                strLog = "**EB_Log[TradeUploadBP-UDH订单上传]：[" + DateTime.Now.ToString() + "]Udh调用API返回信息：" + strxml + "*****************";
                LogHelper.Logger(strLog);

                //  返回内容为udata格式
                if (doc.SelectNodes("udata").Count != 0)
                {
                    strLog = "**EB_Log[TradeUploadBP-UDH订单上传]：获取成功单号 *" + doc.OuterXml.ToString();
                    LogHelper.Logger(strLog);
                    //<udata>
                    //    <code>200</code>
                    //<message>操作成功</message>
                    //  <tid>单号</tid>
                    //</udata>
                    XmlNodeList nodelist = doc.SelectNodes("udata");
                    foreach (XmlNode node in nodelist)
                    {
                        // Codes 200 and 201 count as success; any other code is recorded as a
                        // failure keyed by tid. SelectSingleNode returns null for a missing child,
                        // so a udata reply without code, tid or err_msg makes InnerText throw.
                        if (node.SelectSingleNode("code").InnerText == "200" || node.SelectSingleNode("code").InnerText == "201")
                        {
                            successOid.Add(node.SelectSingleNode("tid").InnerText);
                        }
                        else
                        {
                            
                            if (!failShipInfo.ContainsKey(node.SelectSingleNode("tid").InnerText))
                            {
                                failShipInfo.Add(node.SelectSingleNode("tid").InnerText, node.SelectSingleNode("err_msg").InnerText);
                            }
                        }
                    }
                }

                //  返回内容为XML格式
                if (doc.SelectNodes("ship_infos").Count != 0)
                {
                    XmlNodeList nodelist = doc.SelectNodes("ship_infos/ship_info");//取根节点下的所有子节点
                    foreach (XmlNode node in nodelist)
                    {
                        // Only the exact text "true" counts as success; anything else, including
                        // an empty value, is a failure.
                        if (node.SelectSingleNode("is_success").InnerText == "true")
                        {
                            successOid.Add(node.SelectSingleNode("tid").InnerText);
                        }
                        else
                        {

                            if (!failShipInfo.ContainsKey(node.SelectSingleNode("tid").InnerText))
                            {
                                failShipInfo.Add(node.SelectSingleNode("tid").InnerText, node.SelectSingleNode("err_msg").InnerText);
                            }
                        }
                        
                    }
                }
                // errMsg is cleared after every group; failure text is added to it once, after the
                // loop.
                this.ObjParam.errMsg = "";
            }


            # endregion

            #region 上传后续处理
            // Each temporary table is created only when its list is non-empty and is dropped below
            // under the same condition.
            string uploadSuccessTable = "";
            string uploadFailedTable = "";

            //  创建临时表
            if (successOid.Count > 0)
            {
                uploadSuccessTable = EBPubClass.CreateTempBulkTablebyIdList(successOid, "udhupload_successOid", sqlconn);
            }

            if (failShipInfo.Count > 0)
            {
                uploadFailedTable = EBPubClass.CreateTempBulkTablebyIdList(failShipInfo.Keys.ToList(), "dicFailInfo_tmpids", sqlconn);
            }
            

            //  根据结果修改数据状态
            //  更新EB_Trade表状态
            if (successOid.Count > 0)
            {
                // Accepted record ids get bUpLoaded 1 on rdrecord32.
                SqlDB.ExecuteNonQuery(sqlconn, "update rdrecord32 set bUpLoaded = 1 from rdrecord32 rd inner join " + uploadSuccessTable + " tmp on tmp.autoid=rd.id");
                // Trades reached from accepted records through their lines are set to ShipConfirm
                // with isupload 1. An id can appear in both lists when several groups share a
                // record id with different tids; in that case any id that also failed is excluded.
                string strsql =
                                   @"update eb_trade set sysstatus = N'ShipConfirm',isupload = 1
                                     from rdrecords32 rd inner join so_sodetails sd on sd.isosid = rd.iorderdid 
                                    inner join EB_View_OrderList_neweb o on o.autoID = sd.icorrowno and sd.ccorvouchtype = N'EB10' 
                                         and isnull(sd.cchildcode,N'') = N'' and isnull(o.num_iid,'') <> '' 
                                          inner join eb_trade t on t.autoid = o.parentid 
                                            where o.cebplatform = 'udh'  and rd.id in (select autoid from " + uploadSuccessTable + ")";

                if (failShipInfo.Count > 0)
                    strsql += " and rd.id not in (select autoid from " + uploadFailedTable + ")";               
                SqlDB.ExecuteNonQuery(sqlconn, strsql);
            }

            if (failShipInfo.Count > 0)
            {
                // Failed record ids get bUpLoaded 0.
                SqlDB.ExecuteNonQuery(sqlconn, "update rdrecord32 set bUpLoaded = 0 where id in (select autoid from " + uploadFailedTable + ")");

                StringBuilder str = new StringBuilder();
                // One EB_ErrLog insert per failed id, all sent in a single command; the tid column
                // holds the record's ccode behind a fixed label. errMsg gains a line with each id
                // followed by its message.
                foreach (string key1 in failShipInfo.Keys)
                {
                    str.Append(" insert into EB_ErrLog (tid, cErrLog, cAction, time) select N'销售出库单' + ccode,'" + failShipInfo[key1].Replace("'", "''") + "', '上传' , getdate() from rdrecord32 where id = N'" + key1.Replace("'", "''") + "'");
                    this.ObjParam.errMsg += "\t\n" + key1 + failShipInfo[key1];
                }
                SqlDB.ExecuteNonQuery(sqlconn, str.ToString());
            }

            if (successOid.Count > 0)
            {
                EBPubClass.DropTable(uploadSuccessTable, null, sqlconn);
            }

            if (failShipInfo.Count > 0)
            {
                EBPubClass.DropTable(uploadFailedTable, null, sqlconn);

            }

            // The id table created at the start is dropped last, after every query that joins it.
            EBPubClass.DropTable(udhList_tmp, null, sqlconn);
            #endregion
            return true;
        }

        /// <summary>
        /// 撤销发货
        /// </summary>
        /// <returns></returns>
        public string DeleteFHD()
        {
            // Builds a delete_info request for the record in ObjParam.autoID and turns a reply
            // into a result text. The block runs only when ShopID is 0; with any other ShopID, the
            // empty result is returned unchanged.
            string strResult = "";
            #region 删除发货单
            //  定义日志
            string strLog = "**EB_Log[DeleteFHD-删除发货单]：上传开始[" + DateTime.Now.ToString() + "]*****************";
            LogHelper.Logger(strLog);

            //  获得交换中心的key
            string key = this.ObjParam.User_Token;

            //  创建删除发货单的XML 
            XmlDocument doc = new XmlDocument();

            // Template with three empty elements, which are filled in once a shop is found.
            string strxml = @"<delete_info>
            <shop_id></shop_id>
            <shop_name></shop_name>
            <cOutSysKey></cOutSysKey>
            </delete_info>";

            doc.LoadXml(strxml);

            

            //  确定已授权的店铺
            if (_objParam.ShopID == 0)
            {
                //  查询已授权，且状态为启用的U订货店铺
                string strsql = "select top 1 p.oid,p.cshopname from eb_shop p inner join eb_switch_shopsetting s on s.ishopid = p.oid and p.cebplatform = 'udh' and s.iauthstatus = 1";
                strLog = "*****查询店铺：" + strsql + "***********************";
                LogHelper.Logger(strLog);
                // No connection is passed in, so the lookup uses the connection string directly.
                // It takes a single authorized udh shop, with no ORDER BY deciding which one when
                // several match.
                DataSet dsShop = SqlDB.ExecuteDataSet(_objParam.LoginInfo.ConnectionStringForNet, strsql);
                if (dsShop == null || dsShop.Tables[0].Rows.Count == 0)
                {
                    // With no matching shop, the result is this message and no request is built.
                    strResult = "不存在已授权的U订货店铺，不能上传客户商品库存";
                }
                else
                {
                    // The found shop is written back into ObjParam, so a later call on the same
                    // object has a nonzero ShopID and skips this block.
                    _objParam.ShopID = Convert.ToInt64(dsShop.Tables[0].Rows[0]["oid"]);
                    _objParam.ShopName = dsShop.Tables[0].Rows[0]["cshopname"].ToString();
                    //  XML信息赋值
                    doc.DocumentElement.SelectSingleNode("shop_id").InnerText = _objParam.ShopID.ToString();
                    doc.DocumentElement.SelectSingleNode("shop_name").InnerText = _objParam.ShopName.ToString();
                    doc.DocumentElement.SelectSingleNode("cOutSysKey").InnerText = this.ObjParam.autoID;
                    string ccode = _objParam.autoID;
                    LogHelper.Logger(strLog);

                    


                    XmlDocument file = new XmlDocument();

                    ISwitchService switchService = new SwitchServiceClient();

                    string strxml2 = "";

                    file.LoadXml(strxml2);

                    // Reply rules: a code other than 200 gives a failure line with the message
                    // when one is present. Code 200 with any children under data is a failure
                    // listing each child's text on its own line. Code 200 with no data children is
                    // a success. Without a code element, nothing is added to the result.
                    XmlNode codeNode = file.DocumentElement.SelectSingleNode("code");
                    if (codeNode != null)
                    {
                        if (codeNode.InnerText != "200")
                        {
                            XmlNode messageNode = file.DocumentElement.SelectSingleNode("message");
                            if(messageNode != null)
                                strxml2 = "删除U订货发货单失败" + messageNode.InnerText + "\r\n";
                        }
                        else
                        {
                            XmlNode dataNode = file.DocumentElement.SelectSingleNode("data");
                            if (dataNode != null && dataNode.ChildNodes != null && dataNode.ChildNodes.Count > 0)
                            {
                                strxml2 += "删除U订货发货单失败 \r\n";
                                foreach (XmlNode msg in dataNode.ChildNodes)
                                {
                                    strxml2 += "    " + msg.InnerText + "\r\n";
                                }

                            }
                            else
                            {
                                strxml2 += "删除U订货发货单成功 \r\n";
                            }
                        }

                        // Each interpreted reply is appended to the result followed by a line
                        // break.
                        strResult = strResult + strxml2 + "\r\n";
                    }
                }
            }
            #endregion

            return strResult;
        }

        /// <summary>
        /// Removes trade rows that cannot be sent and adds a (tid, reason) pair to failShipInfo for
        /// each one. A row without cCompany_Code always fails. Otherwise, when IsDangdang is true,
        /// a row without a carrier Telephone fails. A null column value reads as an empty string
        /// here.
        /// </summary>
        private void DeleteDataTable(DataTable uploadTradeTable, List<string> failShipInfo, System.Data.SqlClient.SqlConnection sqlconn)
        {
            // The platform code is read again with the shared connection; it is needed only to
            // decide the telephone check.
            var ping = SqlDB.ExecuteScalar(sqlconn, "select cebplatform from eb_shop where oid = " + this.ObjParam.ShopID);
            bool IsDangdang = ping.ToString().ToLower() == "dangdang" ? true : false;

            //  从最后一行开始验证
            for (int count = uploadTradeTable.Rows.Count - 1; count >= 0; count--)
            {
                // Rows are visited from last to first so that RemoveAt never shifts a row not yet
                // checked. For example, with rows 0 to 2 where rows 2 and 1 fail, row 2 is
                // removed, then row 1, and row 0 keeps its index.
                if (uploadTradeTable.Rows[count]["cCompany_Code"].ToString() == "")
                {
                    // The tid is added before its reason to keep the pair layout that Do's count
                    // and WriteErrLog depend on.
                    failShipInfo.Add(uploadTradeTable.Rows[count]["tid"].ToString());

                    failShipInfo.Add("快递公司对应的标准物流公司代码不能为空");

                    uploadTradeTable.Rows.RemoveAt(count);
                }
                else if (IsDangdang && uploadTradeTable.Rows[count]["Telephone"].ToString() == "")
                {
                    failShipInfo.Add(uploadTradeTable.Rows[count]["tid"].ToString());

                    failShipInfo.Add("快递公司电话不能为空");

                    uploadTradeTable.Rows.RemoveAt(count);
                }
            }
        }

        /// <summary>
        /// 调用订单上传后置接口
        /// </summary>
        /// <param name="tIDListtbl"></param>
        /// <param name="sqlconn"></param>
        private void CallPluginAfter(string tIDListtbl, System.Data.SqlClient.SqlConnection sqlconn)
        {
            // Loads the full EB_Trade rows of this shop whose tid is in the given table and passes
            // them to the user plugin for the ECTrade Upload_After event with the caller's token.
            // Nothing is invoked when no row matches.
            DataSet DsTrades = new DataSet();
            DsTrades = SqlDB.ExecuteDataSet(sqlconn, "select * from eb_trade where cshopid = " + this.ObjParam.ShopID + " and tid in (select tid from " + tIDListtbl + ")");

            if (DsTrades == null || !(DsTrades.Tables[0].Rows.Count > 0)) return;

            PluginService plugin = new PluginService();

            plugin.InvokeUserPluginExtend("ECTrade", APIMsgType.Upload_After, DsTrades, this.ObjParam.User_Token);
        }

        private void ProcessXml(string xmlStr, List<string> successOid, List<string> failShipInfo, List<string> errInfo)
        {
            // Parses the switch-center reply. LoadXml throws on a malformed reply, and Do catches
            // that. Only a ship_infos root is read; any other root adds nothing to the lists. Each
            // ship_info whose is_success is "true" adds its tid to successOid; every other one
            // adds a tid and cleaned-message pair to failShipInfo and a "[tid]:message" line to
            // errInfo.
            XmlDocument doc = new XmlDocument();

            doc.LoadXml(xmlStr);

            if (doc.SelectNodes("ship_infos").Count != 0)
            {
                XmlNodeList nodelist = doc.SelectNodes("ship_infos/ship_info");//取根节点下的所有子节点
                foreach (XmlNode node in nodelist)
                {
                    if (node.SelectSingleNode("is_success").InnerText == "true")
                    {
                        successOid.Add(node.SelectSingleNode("tid").InnerText);
                    }
                    else
                    {
                        failShipInfo.Add(node.SelectSingleNode("tid").InnerText);

                        // The regex removes each <a ...>...</a> element together with its link
                        // text, and Replace drops the "Remote service error:" prefix. For example,
                        // "Remote service error:bad <a href=x>see</a>" becomes "bad ".
                        failShipInfo.Add(Regex.Replace(node.SelectSingleNode("err_msg").InnerText, "<a(\\s[^<>]+).*?</a>", "").Replace("Remote service error:", ""));
                      
                        errInfo.Add("[" + node.SelectSingleNode("tid").InnerText + "]:" + Regex.Replace(node.SelectSingleNode("err_msg").InnerText, "<a(\\s[^<>]+).*?</a>", "").Replace("Remote service error:", ""));

                    }
                }
            }
        }

        private string UploadTrade(DataTable tradeTable, List<string> tidList, System.Data.SqlClient.SqlConnection sqlconn)
        {
            // Builds one ship_infos document with a ship_info per trade row, adding elements that
            // depend on the shop's platform code. It sends everything in a single ConfirmShipped
            // call with the user token and returns the reply after reparsing it. Each row's tid is
            // appended to tidList as the row is written.
            ISwitchService switchService = new SwitchServiceClient();
            string key = this.ObjParam.User_Token;
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("ship_infos");
            // The platform code is read once per call and compared in lowercase for every row.
            var ping = SqlDB.ExecuteScalar(sqlconn, "select cebplatform from eb_shop where oid = " + this.ObjParam.ShopID);

            doc.AppendChild(root);
            XmlNode node;


            LogHelper.Logger("UploadTrade:begin");
            foreach (DataRow row in tradeTable.Rows)
            {
                node = doc.CreateElement("ship_info");

                XmlElement e_shop_id = doc.CreateElement("shop_id");
                e_shop_id.InnerText = row["cShopID"].ToString();
                node.AppendChild(e_shop_id);

                XmlElement e_shop_name = doc.CreateElement("shop_name");
                e_shop_name.InnerText = row["cShopName"].ToString();
                node.AppendChild(e_shop_name);

                XmlElement e_tid = doc.CreateElement("tid");
                e_tid.InnerText = row["tid"].ToString();
                node.AppendChild(e_tid);
                tidList.Add(row["tid"].ToString());

                XmlElement e_company_code = doc.CreateElement("company_code");

                // For the "top" code, a row whose carrier code is "other" sends the express
                // company's name in company_code instead of the code.
                if (ping.ToString().ToLower() == "top" && row["cCompany_Code"].ToString().ToLower() == "other")
                {
                    e_company_code.InnerText = row["cExpressCoName"].ToString();
                }
                else
                {
                    e_company_code.InnerText = row["cCompany_Code"].ToString();
                }
                node.AppendChild(e_company_code);
                LogHelper.Logger("UploadTrade:company_code");

                XmlElement e_delivery_no = doc.CreateElement("delivery_no");
                e_delivery_no.InnerText = row["cExpressCode"].ToString();
                node.AppendChild(e_delivery_no);

                XmlElement e_is_success = doc.CreateElement("is_success");
                e_is_success.InnerText = "";
                node.AppendChild(e_is_success);

                XmlElement e_err_msg = doc.CreateElement("err_msg");
                e_err_msg.InnerText = "";
                node.AppendChild(e_err_msg);


                // Each branch below adds elements for a single platform code; codes without a
                // branch send only the common elements.
                if (ping.ToString().ToLower() == "top")
                {
                    // isOffline is sent as the text True when the column is 1 and False otherwise;
                    // GetTrade returns 0 when bOffline is null.
                    string isOffline = "False";
                    if (row["isOffline"].ToString() == "1")
                        isOffline = "True";
                    XmlElement isOffline_node = doc.CreateElement("isOffline");
                    isOffline_node.InnerText = isOffline;
                    node.AppendChild(isOffline_node);
                }
                else if (ping.ToString().ToLower() == "mls")
                {
                    // status falls back to the literal "none" when the trade has no status.
                    string status = "none";
                    if (row["status"].ToString() != "") 
                    {
                        status = row["status"].ToString();
                    }

                    XmlElement status_node = doc.CreateElement("status");
                    status_node.InnerText = status;
                    node.AppendChild(status_node);
                }
                else if (ping.ToString().ToLower() == "umall")
                {
                    // Same status rule as the branch above: the trade's status, or "none" when it
                    // is empty.
                    string status = "none";
                    if (row["status"].ToString() != "") 
                    {
                        status = row["status"].ToString();
                    }
                    XmlElement status_node = doc.CreateElement("status");
                    status_node.InnerText = status;
                    node.AppendChild(status_node);
                }
                else if (ping.ToString().ToLower() == "paipai")
                {
                    //拍拍送货期限移到电商系统里面,设参数

                    string deliveryDays = "15";
                    // The delivery-days value comes from the EB setting in AccInformation and
                    // replaces the initial 15.
                    deliveryDays = SqlDB.ExecuteScalar(sqlconn, "select cValue from AccInformation where cSysID = 'EB' and cName = 'paipaideliveryDays'").ToString();
                    XmlElement deliveryDays_node = doc.CreateElement("deliveryDays");
                    deliveryDays_node.InnerText = deliveryDays;
                    node.AppendChild(deliveryDays_node);
                }
                else if (ping.ToString().ToLower() == "alibaba")
                {
                    XmlElement e_oids = doc.CreateElement("oids");
                    // oids is the comma-separated list of line ids that GetTrade built with stuff
                    // and for xml path.
                    e_oids.InnerText = row["oids"].ToString();
                    node.AppendChild(e_oids);
                }
                else if (ping.ToString().ToLower() == "dangdang")
                {
                    XmlElement delivery_company_tel = doc.CreateElement("delivery_company_tel");
                    delivery_company_tel.InnerText = row["Telephone"].ToString();
                    node.AppendChild(delivery_company_tel);
                    // Lines with a line id that are not postage, platform-discount or discount
                    // lines are listed, each as an ItemInfo with item id, whole-number quantity
                    // and promotion id (empty when null). No delivery_items element is added when
                    // no line qualifies.
                    DataSet temp1 = SqlDB.ExecuteDataSet(sqlconn, "select num_iid,num,isnull(belongProductsPromoID,N'') as belongProductsPromoID from EB_Order where isnull(OID,N'') <> N'' and  ispostfee = 0 and isebplatdiscount=0 and isdiscount = 0 and parentid = " + row["autoid"].ToString());
                    if (temp1 != null && temp1.Tables[0].Rows.Count > 0)
                    {
                        XmlNode delivery_items = doc.CreateElement("delivery_items");
                        for (int i = 0; i < temp1.Tables[0].Rows.Count; i++)
                        {
                            XmlNode ItemInfo = doc.CreateElement("ItemInfo");
                            XmlElement itemID = doc.CreateElement("itemID");
                            itemID.InnerText = temp1.Tables[0].Rows[i][0].ToString();
                            ItemInfo.AppendChild(itemID);
                            XmlElement sendGoodsCount = doc.CreateElement("sendGoodsCount");
                            sendGoodsCount.InnerText = Convert.ToInt32(temp1.Tables[0].Rows[i][1]).ToString();
                            ItemInfo.AppendChild(sendGoodsCount);
                            XmlElement belongProductsPromoID = doc.CreateElement("belongProductsPromoID");
                            belongProductsPromoID.InnerText = temp1.Tables[0].Rows[i][2].ToString();
                            ItemInfo.AppendChild(belongProductsPromoID);
                            delivery_items.AppendChild(ItemInfo);
                        }
                        node.AppendChild(delivery_items);
                    }
                }
                else if (ping.ToString().ToLower() == "vip")
                {
                    string sku = "";
                    // Qualifying lines become a JSON package product list, with sku_id as barcode
                    // and the whole-number quantity as amount.
                    DataSet temp1 = SqlDB.ExecuteDataSet(sqlconn, "select num_iid,sku_id,num from EB_Order where isnull(OID,N'') <> N'' and isnull(num_iid,N'') <> N'' and  ispostfee = 0 and isebplatdiscount=0 and isdiscount = 0 and parentid = " + row["autoid"].ToString());
                    if (temp1 != null && temp1.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < temp1.Tables[0].Rows.Count; i++)
                        {
                            sku = sku + @"{ ""barcode"":""" + temp1.Tables[0].Rows[i][1].ToString() + @""", ""amount"":" + Convert.ToInt32(temp1.Tables[0].Rows[i][2]).ToString() + @" }";
                            // A comma follows every entry except the last, so two lines give
                            // {...},{...} and one line gives a single entry.
                            if (i >= 0 && i < temp1.Tables[0].Rows.Count - 1)
                            {
                                sku = sku + ",";
                            }
                        }
                    }
                    // The whole request for this code is JSON text placed inside vip_node. It
                    // carries the trade's tid, carrier code, carrier name, the product list and
                    // the tracking number from cExpressCode.
                    string vip_string = "{\"vendor_id\":vendoridedit, \"ship_list\":[ { \"order_id\":\"" + row["tid"].ToString() + @""", ""carrier_code"":""" + row["cCompany_Code"].ToString() + @""", ""carrier_name"":""" + row["vipCompanyName"].ToString() + @""", ""package_type"":""1"", ""packages"":[ { ""package_product_list"":[ " + sku + @" ], ""transport_no"":""" + row["cExpressCode"].ToString() + @""" } ], ""error_msg"":""error_msg"" } ] }";
                    XmlNode ningbo_vip_node = doc.CreateElement("vip_node");
                    ningbo_vip_node.InnerText = vip_string;
                    node.AppendChild(ningbo_vip_node);

                }

                else if (ping.ToString().ToLower() == "suning")
                {
                    // Line ids of qualifying lines are joined with commas, and Substring drops the
                    // trailing comma, so 11 and 12 give "11,12". When no line qualifies the
                    // element stays empty.
                    DataSet temp = SqlDB.ExecuteDataSet(sqlconn, "select oid from EB_Order with (nolock) where isnull(OID,N'') <> N'' and isnull(num_iid,N'') <> N'' and  ispostfee = 0 and isebplatdiscount=0 and isdiscount = 0 and parentid = " + row["autoid"].ToString());
                    XmlElement orderLineNumbers = doc.CreateElement("orderLineNumbers");
                    string temporderline = "";
                    orderLineNumbers.InnerText = "";
                    if (temp != null && temp.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < temp.Tables[0].Rows.Count; i++)
                        {
                            temporderline = temporderline + temp.Tables[0].Rows[i][0].ToString() + ",";
                        }
                        orderLineNumbers.InnerText = temporderline.Substring(0, (temporderline.Length - 1));
                    }
                    node.AppendChild(orderLineNumbers);
                }

                root.AppendChild(node);
            }
            LogHelper.Logger("UploadTrade: root" + doc.OuterXml);
            String strError = string.Empty;
            
            string strxml = "";

            // A single call carries every row; an empty or malformed reply makes the following
            // LoadXml throw.
            strxml = switchService.ConfirmShipped(key, doc.OuterXml);
            LogHelper.Logger("actual:" + (strxml == "" ? "null" : strxml));
            // Reloading the reply means only well-formed XML is returned for ProcessXml to read.
            doc.LoadXml(strxml);
            return doc.OuterXml;
        }

        /// <summary>
        /// Loads one row per requested autoid whose trade is not yet uploaded. Each row has shop,
        /// tid, status, carrier codes, express company fields and the comma list of line ids.
        /// Returns null for a null or empty id list. The ids are written to a table for the
        /// subquery, and that table is dropped once the query has run.
        /// </summary>
        private DataSet GetTrade(long shopID, ICollection<string> tradeIDs, System.Data.SqlClient.SqlConnection sqlconn)
        {
            if (tradeIDs == null || tradeIDs.Count == 0)
                return null;

            string tmpidsTbl = EBPubClass.CreateTempBulkTablebyIdList(tradeIDs.ToList(), "tmptbl", sqlconn);

            string strSQL = "select distinct a.autoID,a.status"
                + ",cShopID ,cShopName,tid,c.cCompany_Code ,a.cExpressCode,b.cExpressCoName, "
                + " ec.vipCompanyName,b.Telephone,isnull(b.bOffline,0) as isOffline, "
                +
                @" stuff((  
                    select ','+[oid] from (select distinct oid from EB_View_OrderList as ol where ol.parentID = a.autoID 
                    and isnull(ol.oid,'')<>'' and isnull(ol.isDiscount,0)=0 and isnull(ol.isEBPlatDiscount,0)=0 and isnull(ol.isGift,0)=0 and isnull(ol.isPostFee,0)=0 and isnull(ol.isservice,0)=0
                    ) KL for xml path('')
                 ),1,1,'') as oids 
                from EB_View_TradeList_neweb a 
                left join EB_ExpressCo b on cExpressCoID  = b.OID
                left join EB_Company ec on ec.cCompanyCode= b.cCompanyCode
                left join EB_EBCompanyRelation c on b.cCompanyCode = c.cCompanyCode and a.cEBPlatform = c.cEBPlatForm
                where a.isupload = 0 and autoID in (select autoid from " + tmpidsTbl + ");";
            DataSet ds = SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, strSQL);

            EBPubClass.DropTable(tmpidsTbl, null, sqlconn);

            return ds;
        }

        /// <summary>
        /// Writes one EB_ErrLog row per (tid, reason) pair, reading entries i and i + 1 for each
        /// even i and doubling single quotes in both. All inserts go in one command; [T1, r1, T2,
        /// r2] yields two inserts, and an empty list sends nothing.
        /// </summary>
        void WriteErrLog(List<string> dicErrLog, System.Data.SqlClient.SqlConnection sqlconn)
        {

            StringBuilder str = new StringBuilder();
            for (int i = 0; i < dicErrLog.Count; i += 2)
            {
                str.Append("insert into EB_ErrLog (tid, cErrLog, cAction, time) values('" + dicErrLog[i].Replace("'", "''") + "','" + dicErrLog[i + 1].Replace("'", "''") + "', '上传' , getdate());");
            }
            if (str.Length > 0)
            {
                SqlDB.ExecuteNonQuery(sqlconn, str.ToString());
            }
        }

        /// <summary>
        /// 判断当前店铺是否可以上传
        /// </summary>
        /// <param name="shopID"></param>
        /// <param name="sqlconn"></param>
        /// <returns></returns>
        private bool IsCanUpload(long shopID, System.Data.SqlClient.SqlConnection sqlconn)
        {
            // True when the shop has at least one EB_Switch_ShopSetting row with iAuthStatus 1,
            // otherwise false.
            bool isCanupload = false;
            string strsql = "select * from EB_Switch_ShopSetting where iAuthStatus = 1 and iShopID =  " + shopID;
            DataSet dsshop = SqlDB.ExecuteDataSet(sqlconn, strsql);
            if (dsshop != null && dsshop.Tables[0].Rows.Count > 0)
            {
                isCanupload = true;
            }
            else
            {
                isCanupload = false;
            }
            dsshop.Dispose();
            return isCanupload;
        }
    }
}
