/*
 * Confirms shipment of online-shop trades by turning their sales orders into dispatch notes and
 * marking the trades as shipped. Do first narrows ObjParam.AutoIDList by checking that the ids are
 * numeric, that the shop's platform is allowed, and by dropping self-pickup trades and trades
 * without a sales order. It then checks the accounting month and can group trades for promotion
 * gifts. After that it takes one of two routes: a single SqlTransaction that stages rows in temp
 * tables for stored procedures, or a loop that builds XML notes for a late-bound voucher component
 * inside one ADODB transaction per trade. WriteBack, bInvNeedQMCheck and CheckAddDemandArc serve
 * the loop route, and WriteErrLog serves both. ObjParam must be set before Do, which rewrites its
 * id list and result counters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Linq;
using MSXML2;
using ADODB;
using Microsoft.VisualBasic;
using System.Data.SqlClient;
using Interop.UFArcCO;
using SelsaRo.U8.EB.BusinessDB;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// Shipping confirmation for online-shop trades. It creates dispatch notes either in one SQL
    /// batch or trade by trade through the sales voucher component.
    /// </summary>
    public class TradeShipBP
    {
        /// <summary>
        /// The request parameters: shop, trade ids, login and the result counters that Do fills in.
        /// </summary>
        private ObjParam _objParam;
        private bool _isSysRequest;
        /// <summary>
        /// True only while the batch SqlTransaction is open. The catch uses it to decide whether to
        /// roll back.
        /// </summary>
        private bool _InTrans;
        /// <summary>
        /// Do reads ShopID, AutoIDList, LoginInfo, User_Token and TempTableName from this object
        /// and writes back AutoIDList, SingleShipCount, SingleShipFCount and errMsg. It must
        /// therefore be assigned before Do runs and read again afterwards for the results. Do
        /// assigns new lists to AutoIDList instead of editing the existing list.
        /// </summary>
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
        /// Ships the listed trades and records the counts in ObjParam. It returns false for early
        /// rejections and batch failures. It returns true when the per-trade path finishes, even if
        /// some trades failed.
        /// </summary>
        public bool Do()
        {
            // Nothing is done without a shop and at least one trade id. In that case the method
            // returns false.
            if (_objParam.ShopID > 0 && _objParam.AutoIDList.Count > 0)
            {
                // Trade ids are concatenated into SQL in many places. Each one must parse as an
                // integer, or the whole call is rejected before any query runs.
                EnsureNumericIDs(_objParam.AutoIDList);
                // The shop's platform code decides whether this shipping route may be used at all.
                // ShopID is numeric and the trade ids were checked just before, so only numeric
                // values are joined into this SQL text and the later SQL text. ExecuteScalar
                // yields null when no eb_shop row has this oid, and the next check treats that the
                // same as the refused platform. Because of ToLower(), "UDH" and "udh" are refused
                // alike.
                object objEip = SqlDB.ExecuteScalar(_objParam.LoginInfo.ConnectionStringForNet, "select cebplatform from eb_shop where oid = " + _objParam.ShopID);
                // Trades from the "udh" platform, or from a shop that cannot be found, are
                // refused.
                if (objEip == null || objEip.ToString().ToLower() == "udh")
                    throw new Exception("U订货平台订单不支持此种方式发货");
                // errMsg collects one line per failed trade on the per-trade route. Only that
                // route copies it into ObjParam.errMsg at the end. The batch route returns without
                // setting ObjParam.errMsg.
                string errMsg = "";
                // The start line records the time and the number of ids that passed the numeric
                // and platform checks. Self-pickup and missing-order filtering happen after this
                // point.
                string msg = "**EB_Log[TradeShipBP-单张发货]：单张发货开始[" + DateTime.Now.ToString() + "]，单张发货订单数量：[" + _objParam.AutoIDList.Count + "]*****************";
                LogHelper.Logger(msg);
                // dt is the start time. The per-trade route subtracts it from the end time to log
                // the elapsed seconds.
                DateTime dt = DateTime.Now;

                // dicErrLog maps a log key to a message. A key is either a single tid or several
                // ids joined by commas, and WriteErrLog turns each pair into one EB_ErrLog row.
                // Dictionary.Add throws on a repeated key, so later additions check ContainsKey
                // first.
                Dictionary<string, string> dicErrLog = new Dictionary<string, string>();
                // Self-pickup trades are removed from AutoIDList before any other step and counted
                // as failures. If none remain, the error is logged and nothing else runs.
                string tid = RemovePickSelfTrade();
                // The returned value is the tids of the removed trades joined by commas. For
                // example, two self-pickup trades T1 and T2 share the single key "T1,T2" and one
                // log row.
                if (tid != "")
                {
                    dicErrLog.Add(tid, "自提订单不允许手工发货。");
                    if (this.ObjParam.AutoIDList.Count == 0)
                    {
                        WriteErrLog(dicErrLog);
                        return false;
                    }
                }

                #region 反审核的电商订单不允许发货
                // GetHasNotSOTradeIDs returns one list and fills a second list through ref. The
                // returned list is subtracted from AutoIDList and counted. The ref list supplies
                // the text of the log key. The ref list is initialised here because C# requires a
                // ref argument to be assigned before the call.
                List<string> hasNoSOTradeIDs = new List<string>();
                List<string> noSOTradeIDs = new List<string>();
                // Trades whose sales order is missing are removed and logged. SingleShipFCount is
                // assigned here rather than added to, so any earlier self-pickup count is
                // replaced.
                hasNoSOTradeIDs = EBPubClass.GetHasNotSOTradeIDs(_objParam.AutoIDList, _objParam.LoginInfo.ConnectionStringForNet, ref noSOTradeIDs);
                if (hasNoSOTradeIDs.Count > 0)
                {
                    // The log key is the ref list joined by commas, so all trades without a sales
                    // order share one log row.
                    string errtids = string.Join(",", noSOTradeIDs.ToArray());
                    // This guard stops Dictionary.Add from throwing when the joined key equals the
                    // self-pickup key already stored.
                    if(!dicErrLog.ContainsKey(errtids))
                        dicErrLog.Add(errtids, "电商订单生成的销售订单不存在，或已被卸载，无法发货。");
                    this.ObjParam.SingleShipFCount = hasNoSOTradeIDs.Count;
                    // Except is a set difference, so it also drops repeated ids: 7, 7, 8 minus 8
                    // leaves a single 7. The comparison is on the id text, so "07" and "7" count
                    // as different ids.
                    IEnumerable<string> nss = _objParam.AutoIDList.Except(hasNoSOTradeIDs);
                    this.ObjParam.AutoIDList = nss.ToList<string>();
                    if (this.ObjParam.AutoIDList.Count == 0)
                    {
                        WriteErrLog(dicErrLog);
                        return false;
                    }
                }
                #endregion

                // The login object is rebuilt from the user token. It is passed to the
                // account-month check, the voucher component, the quality check and the
                // demand-class service. The .NET and COM connection strings still come from
                // ObjParam.LoginInfo.
                U8Login.clsLogin loginInfo = new U8Login.clsLogin();
                loginInfo.ConstructLogin(_objParam.User_Token);
                string LocalCurrency = EBPubClass.getLocalCurrency(loginInfo);
                //开始时检查体统月是否已结账关闭
                if (!EBPubClass.CheckAccountMonth(loginInfo.CurDate.ToString(), loginInfo))
                {
                    // This exception leaves Do before any transaction starts. The only state
                    // changed by then is the filtering above, so the caller receives an exception
                    // rather than a false result.
                    throw new Exception("当前会计月销售模块已经结账!");

                }
                // bPage becomes true only when the promotion calculation answers "true". Later it
                // selects the merge procedure on the batch route and enables the offline gift step
                // on the per-trade route. With bMergeJoinPromo off, bPage stays false and promoIDs
                // stays empty.
                bool bPage = false;
                List<string> promoIDs = new List<string>();
                // Both names come from CreateRanTableName and are passed by name to the stored
                // procedures, so the procedures and the SQL built here refer to the same tables.
                // TradeTableName holds the candidate trades. MergeTradeTableName is the table the
                // group keys are read from after the calculation.
                string TradeTableName = EBPubClass.CreateRanTableName("trade", this.ObjParam.LoginInfo);
                string MergeTradeTableName = EBPubClass.CreateRanTableName("tradePromotion", this.ObjParam.LoginInfo);
                // Promotion merging is calculated only when the account setting is on. The result
                // picks the merged batch path (bPage) or leaves the trades unmerged.
                if (EBPubClass.GetAccInfo("bMergeJoinPromo"))
                {
                    // The candidate table excludes held trades and trades with bprepaid 2. Each
                    // trade starts as its own group key.
                    SqlDB.ExecuteNonQuery("select autoid,cast(autoid as nvarchar(20)) as groupKey into " + TradeTableName + " from eb_trade where isHold <> 1 and isnull(bprepaid,0) <> 2 and autoid in (" + string.Join(",", this.ObjParam.AutoIDList.ToArray()) + ")");

                    #region 合并发货标识计算
                    // The merge calculation runs on its own SqlConnection, so its work is not part
                    // of the batch transaction opened later. CommandTimeout 0 lets the procedure
                    // run with no time limit.
                    SqlCommand cmdmerge = new SqlCommand();
                    cmdmerge.Connection = new SqlConnection(this.ObjParam.LoginInfo.ConnectionStringForNet);
                    cmdmerge.CommandTimeout = 0;
                    cmdmerge.CommandType = CommandType.StoredProcedure;
                    cmdmerge.CommandText = "EB_PROC_PromotionMergeCalc";
                    SqlParameter paraTemp = SqlDB.BuildInParameter("tradeTemp", SqlDbType.NVarChar, 100, TradeTableName);
                    SqlParameter paraTradePromotion = SqlDB.BuildInParameter("tradePromotion", SqlDbType.NVarChar, 100, MergeTradeTableName);
                    // isSingle is passed as true on this route. The output parameter Return holds
                    // up to five characters, which is enough for the "true" and "none" answers
                    // tested below.
                    SqlParameter paraisSingle = SqlDB.BuildInParameter("isSingle", SqlDbType.Bit, 1, System.Data.SqlTypes.SqlBoolean.True);
                    SqlParameter paraReturn = SqlDB.BuildOutParameter("Return", SqlDbType.NVarChar, 5);
                    cmdmerge.Parameters.Clear();
                    cmdmerge.Parameters.Add(paraReturn);
                    cmdmerge.Parameters.Add(paraTemp);
                    cmdmerge.Parameters.Add(paraTradePromotion);
                    cmdmerge.Parameters.Add(paraisSingle);
                    cmdmerge.Connection.Open();
                    cmdmerge.ExecuteNonQuery();
                    // "true" means the merge succeeded: the group keys are read for the per-trade
                    // gift step. "none" means there is nothing to merge. Any other value logs
                    // every trade as failed, clears the list and returns true.
                    if (paraReturn.Value != null && paraReturn.Value.ToString() == "true")
                    {
                        bPage = true;//标识成功后走批量发货流程
                                     //检查处理是否有组合分组
                        cmdmerge.CommandType = CommandType.Text;
                        cmdmerge.CommandText = "select distinct groupKey from " + MergeTradeTableName;
                        // These reads share the command's connection, which every branch closes.
                        SqlDataReader drMerge = cmdmerge.ExecuteReader();
                        while (drMerge.Read())
                        {
                            // Group keys are kept as text. The per-trade route compares them with
                            // each trade's autoid text, so a trade gets the gift step only when
                            // its own autoid is one of the keys. A key that is not a plain autoid
                            // never matches a trade.
                            promoIDs.Add(drMerge["groupKey"].ToString());
                        }
                        drMerge.Close();
                        cmdmerge.Connection.Close();
                    }
                    else if (paraReturn.Value != null && paraReturn.Value.ToString() == "none")
                    {
                        bPage = false;
                        cmdmerge.Connection.Close();
                    }
                    else
                    {
                        // The failure insert reads TradeTableName, which holds only trades that
                        // are not held and whose bprepaid is not 2. The counter below uses the
                        // whole AutoIDList instead, so a held trade is counted as failed without
                        // getting a log row. The list is emptied so the caller sees no ids left to
                        // ship.
                        cmdmerge.Connection.Close();
                        //添加失败原因到日志
                        SqlDB.ExecuteNonQuery("insert into EB_ErrLog (tid, cErrLog, cAction, time) select b.tid,N'批量匹配促销赠品失败导致合并发货不成功',N'确认',getdate() from " + TradeTableName + " a inner join eb_trade b on a.autoid = b.autoid");
                        this.ObjParam.SingleShipCount = 0;
                        this.ObjParam.SingleShipFCount = this.ObjParam.AutoIDList.Count;
                        this.ObjParam.AutoIDList = new List<string>();
                        return true;
                    }
                    #endregion
                }

                // With bBatchShip on, all trades are shipped in one SQL transaction through stored
                // procedures. Otherwise each trade is saved through the voucher component.
                if (EBPubClass.GetAccInfo("bBatchShip")) //关联设置-发货需要批量调用销售接口
                {
                    // _InTrans is cleared before the connection opens and is set only after
                    // BeginTransaction succeeds. The catch and finally below therefore never try
                    // to roll back a transaction that was never started.
                    _InTrans = false;
                    string cShipShowTempCode = "";
                    // The platform query above has already shown that the shop row exists. A
                    // DBNull template code becomes an empty string through ToString and is passed
                    // to usp_satodisp as vt_id.
                    cShipShowTempCode = (SqlDB.ExecuteScalar(this.ObjParam.LoginInfo.ConnectionStringForNet, "select cShipShowTempCode from eb_shop where oid = " + _objParam.ShopID)).ToString();

                    #region 批量发货
                    // Opening the connection and starting the transaction happen before the try. A
                    // failure here propagates out of Do without setting the catch's counters or
                    // writing its log. From here on, every command on conn must carry tran,
                    // because SqlClient refuses commands that lack the pending local transaction.
                    SqlConnection conn = new SqlConnection(this.ObjParam.LoginInfo.ConnectionStringForNet);
                    conn.Open();
                    SqlTransaction tran = conn.BeginTransaction();
                    _InTrans = true;
                    try
                    {
                        #region 准备订单存储
                        // cmdDispatch is reused for every step below. Each step resets
                        // CommandType, CommandText and, for procedures, the parameter list.
                        // Anything a step does not reset carries over from the previous step.
                        SqlCommand cmdDispatch = new SqlCommand();
                        cmdDispatch.Connection = conn;
                        cmdDispatch.Transaction = tran;

                        if (cmdDispatch.Connection.State == ConnectionState.Closed)
                            cmdDispatch.Connection.Open();

                        // CommandTimeout 0 removes the time limit from every batch statement and
                        // procedure run through this command.
                        cmdDispatch.CommandTimeout = 0;
                        cmdDispatch.CommandType = CommandType.Text;
                        // The where 1=2 queries only create empty temp tables with the required
                        // columns. The procedures called later read and write these tables on the
                        // same connection. They must be created inside this transaction, or the
                        // procedures cannot see them.
                        cmdDispatch.CommandText = "select t.tid,sd.id,sd.isosid,o.cwhcode,o.ispostfee,o.isdiscount,cast(null as decimal(18,8)) as iqty,(o.payment - isnull(o.refund_fee,0)) as imoney," +
                        "cast(null as nvarchar(200)) as cgroupkey,N'EB10' as csvouchtype,N'05' as cvouchtype, t.cbustype as cbustype, N'人民币' as cexch_name,0 as bmustbook, 0 as iswfcontrolled, 0 as bcredit, 0 as breturnflag, 0 as isale, " +
                        "(case t.isinvoice when 1 then 0 else 1 end) as bnottogoldtax, sd.irowno, null as mergeid, CONVERT(nchar, CONVERT(money, so.ufts), 2) as corufts,cast(null as datetime) as ddate," +
                        "t.csocode as cordercode,sd.irowno as iorderrowno,t.cExpressCoID as iebexpresscoid,isnull(t.cExpressCode,N'') as cebexpresscode,cast(null as int) as iCheck ,CONVERT(decimal(18, 6),null) as fretailsettleamount," +
                        "isnull(o.isEBPlatDiscount,0) as isEBPlatDiscount,isnull(o.adjust_fee,0) as adjust_fee,isnull(t.iweight,0.000) as iweight " +
                        "into #sotodisp from eb_trade t inner join SO_SOMain so on t.csocode = so.csocode inner join eb_order o on t.autoid = o.parentid " +
                        "inner join SO_SODetails sd on o.autoID = sd.icorrowno and sd.ccorvouchtype = N'EB10' and isnull(sd.cchildcode,N'') = N'' where 1=2";

                        // Both dispatch procedures are checked for errors through #Errdesc.
                        // #disptosaout later holds the dispatch lines to be turned into outbound
                        // notes, together with the trade autoid as text for the operation log.
                        cmdDispatch.CommandText += "select cast(null as nvarchar(1000)) as errdesc into #Errdesc where 1=2 ";
                        cmdDispatch.CommandText += "select a.DLID,b.iDLsID,convert(char,convert(money,a.ufts),2) as corufts,b.cWhCode,cast(null as nvarchar(1000))as autoid into #disptosaout from DispatchList a inner join DispatchLists b on a.DLID=b.DLID where 1 = 2";

                        cmdDispatch.ExecuteNonQuery();
                        #endregion

                        #region 合并订单发货配置判断
                        // For merged promotions, the batch procedure must return "true" or "none".
                        // Any other value rolls everything back, logs all trades as failed and
                        // returns true.
                        if (bPage)
                        {
                            // EB_PROC_PromotionMergeExcuteBatch runs inside the batch transaction.
                            // Its work is therefore undone along with everything else when a later
                            // step rolls back.
                            cmdDispatch.CommandType = CommandType.StoredProcedure;
                            cmdDispatch.CommandText = "EB_PROC_PromotionMergeExcuteBatch";
                            // cshopid is passed as text, and cAcc_Id is the login's account id.
                            // The table name tells the procedure which result of the earlier
                            // calculation to use.
                            SqlParameter paraShopid = SqlDB.BuildInParameter("cshopid", SqlDbType.NVarChar, 50, this.ObjParam.ShopID.ToString());
                            SqlParameter paraCtable = SqlDB.BuildInParameter("cTable", SqlDbType.NVarChar, 100, MergeTradeTableName);
                            SqlParameter paraAccId = SqlDB.BuildInParameter("cAcc_Id", SqlDbType.NVarChar, 10, this.ObjParam.LoginInfo.UserInfo.AccID);
                            SqlParameter paraReturn = SqlDB.BuildOutParameter("Return", SqlDbType.NVarChar, 5);

                            // Clearing first matters because the command is reused. Parameters
                            // left from an earlier step would otherwise be sent along.
                            cmdDispatch.Parameters.Clear();
                            cmdDispatch.Parameters.Add(paraReturn);
                            cmdDispatch.Parameters.Add(paraShopid);
                            cmdDispatch.Parameters.Add(paraCtable);
                            cmdDispatch.Parameters.Add(paraAccId);
                            cmdDispatch.ExecuteNonQuery();
                            // Both "true" and "none" continue to the normal staging below. Neither
                            // branch contains any statements, so the two answers behave the same.
                            if (paraReturn.Value != null && paraReturn.Value.ToString() == "true")
                            {

                            }
                            else if (paraReturn.Value != null && paraReturn.Value.ToString() == "none")
                            {
                            }
                            else
                            {
                                //添加失败原因到日志
                                tran.Rollback();
                                // Clearing tran after the rollback makes the finally block's tran
                                // != null test fail. The finished transaction is therefore not
                                // rolled back a second time.
                                _InTrans = false;
                                tran = null;
                                // This log insert runs after the rollback, outside the
                                // transaction, so it survives.
                                SqlDB.ExecuteNonQuery("insert into EB_ErrLog (tid, cErrLog, cAction, time) select b.tid,N'批量匹配促销赠品失败导致合并发货不成功',N'确认',getdate() from " + TradeTableName + " a inner join eb_trade b on a.autoid = b.autoid");

                                this.ObjParam.SingleShipCount = 0;
                                this.ObjParam.SingleShipFCount = this.ObjParam.AutoIDList.Count;
                                this.ObjParam.AutoIDList = new List<string>();
                                // Both work tables are dropped just before this early return. The
                                // drop comes after the log insert above, which still needed to
                                // read TradeTableName.
                                EBPubClass.DropTable(TradeTableName, null, null);
                                EBPubClass.DropTable(MergeTradeTableName, null, null);
                                return true;// 表示由于促销merge计算问题，导致的合并订单多个按单张发货，发货成功
                            }
                        }
                        #endregion

                        #region 批量订单发货销售接口调用
                        // Staging begins here. The two inserts below fill #sotodisp in one batch
                        // and leave out held trades and lines whose cRefundState is 3.
                        cmdDispatch.CommandType = CommandType.Text;
                        //母订单无子订单的发货
                        cmdDispatch.CommandText = " insert into #sotodisp(tid, id, isosid, cwhcode,ispostfee,isdiscount, iqty, imoney,cgroupkey,csvouchtype,cvouchtype, cbustype, cexch_name, bmustbook,  iswfcontrolled, bcredit, breturnflag, isale, bnottogoldtax, irowno, mergeid, corufts, ddate,cordercode,iorderrowno,iebexpresscoid,cebexpresscode,iCheck,fretailsettleamount,isEBPlatDiscount,adjust_fee,iweight) " +
                        "select t.tid,sd.id,sd.isosid,o.cwhcode,o.ispostfee,o.isdiscount,case when isnull(i.iGroupType, 0) = 0 then (o.num - isnull(o.refund_num,0)) else (o.num - isnull(o.refund_num,0)) * isnull(u.ichangrate,1) end as iqty,(o.payment - isnull(o.refund_fee,0)) as imoney," +
                        "cast(t.autoid as nvarchar) as cgroupkey,N'EB10' as csvouchtype,N'05' as cvouchtype, N'普通销售' as cbustype, N'人民币' as cexch_name,0 as bmustbook, 0 as iswfcontrolled, 0 as bcredit, 0 as breturnflag, 0 as isale, " +
                        "(case t.isinvoice when 1 then 0 else 1 end) as bnottogoldtax,sd.irowno as irowno, null as mergeid, CONVERT(nchar, CONVERT(money, so.ufts), 2) as corufts,cast(null as datetime) as ddate,t.csocode as cordercode,sd.irowno as iorderrowno,t.cExpressCoID as iebexpresscoid,isnull(t.cExpressCode,N'') as cebexpresscode, cast(null as int) as iCheck ,( isnull (o.fStorageOffsetMoney,0)- isnull(o.fStorageDiscountMoney,0) - (isnull(o.fStorageRefundMoney,0) - isnull(o.fStorageDiscountRefundMoney,0))) as  fretailsettleamount,isnull(o.isEBPlatDiscount,0) as isEBPlatDiscount,isnull(o.adjust_fee,0) as adjust_fee,isnull(t.iweight,0.000) as iweight " +
                        "from eb_trade t inner join SO_SOMain so on t.csocode = so.csocode inner join eb_order o on t.autoid = o.parentid " +
                        "inner join SO_SODetails sd on o.autoID = sd.icorrowno and sd.ccorvouchtype = N'EB10' and isnull(sd.cchildcode,N'') = N'' left join inventory i with(nolock) on sd.cInvCode = i.cInvCode " +
                        "left join eb_item ii with(nolock) on ii.oid = o.citemid left join ComputationUnit u with(nolock) on u.cComunitCode = ii.cebunitid " +
                        "where t.isHold <> 1 and isnull(o.cRefundState,0) <> 3 and t.autoID in (" + string.Join(",", this.ObjParam.AutoIDList.ToArray()) + ")";

                        //母订单有子订单的发货
                        cmdDispatch.CommandText += " insert into #sotodisp(tid, id, isosid, cwhcode,ispostfee,isdiscount, iqty, imoney,cgroupkey,csvouchtype,cvouchtype, cbustype, cexch_name, bmustbook,  iswfcontrolled, bcredit, breturnflag, isale, bnottogoldtax, irowno, mergeid, corufts, ddate,cordercode,iorderrowno,iebexpresscoid,cebexpresscode,iCheck,isEBPlatDiscount,adjust_fee,iweight) " +
                           "select t.tid,sd.id,sd.isosid,o.cwhcode,o.ispostfee,o.isdiscount,case when isnull(i.iGroupType, 0) = 0 then ((o.num - isnull(o.refund_num,0)) * sd.fchildqty) else (o.num - isnull(o.refund_num,0)) * isnull(u.ichangrate,1) * sd.fchildqty end as iqty,0 as imoney," +
                           "cast(t.autoid as nvarchar) as cgroupkey,N'EB10',N'05', N'普通销售', N'人民币',0 , 0 , 0 , 0 , 0 , (case t.isinvoice when 1 then 0 else 1 end) ,sd.irowno as irowno, null as mergeid, CONVERT(nchar, CONVERT(money, so.ufts), 2)as corufts,cast(null as datetime) as ddate,t.csocode,sd.irowno,t.cExpressCoID,isnull(t.cExpressCode,N''), cast(null as int) as iCheck,isnull(o.isEBPlatDiscount,0) as isEBPlatDiscount,isnull(o.adjust_fee,0) as adjust_fee,isnull(t.iweight,0.000) as iweight " +
                           "from eb_trade t inner join SO_SOMain so on t.csocode = so.csocode inner join eb_order o on t.autoid = o.parentid " +
                           " inner join EB_OrderSub s " + //上传保持子订单分开进行发货
                           " on o.autoid = s.parentid " +
                           "inner join SO_SODetails sd on s.autoID = sd.icorrowno and sd.ccorvouchtype = N'EB10' and isnull(sd.cchildcode,N'') <> N'' left join inventory i with(nolock) on sd.cInvCode = i.cInvCode " +
                           "left join eb_item ii with(nolock) on ii.oid = o.citemid left join ComputationUnit u with(nolock) on u.cComunitCode = ii.cebunitid where t.isHold <> 1 and isnull(o.cRefundState,0) <> 3 and t.autoID in (" + string.Join(",", this.ObjParam.AutoIDList.ToArray()) + ")";
                        // Both inserts run here. For a line without bundle children, the quantity
                        // is num − refund_num, multiplied by ichangrate when the group type is not
                        // 0. For example, (5 − 1) × 6 = 24, or 4 with group type 0. For a child
                        // row, the quantity is also multiplied by fchildqty, so 4 × 2 = 8. Child
                        // rows get imoney 0 and no fretailsettleamount, so the money stays on the
                        // parent line. Both inserts use the trade autoid as cgroupkey.
                        cmdDispatch.ExecuteNonQuery();

                        #region 可用量检查
                        // When over-stock shipping is not allowed, usp_checkstockqty marks the
                        // rows it accepts through iCheck. Trades with unmarked rows are logged as
                        // short of stock, and their rows are removed.
                        int iStockFCount = 0;
                        // With bEBOverStock on, the stock check is skipped and every staged row
                        // goes on to usp_satodisp.
                        if (!EBPubClass.GetAccInfo("bEBOverStock"))
                        {
                            cmdDispatch.CommandType = CommandType.StoredProcedure;
                            cmdDispatch.CommandText = "usp_checkstockqty";
                            cmdDispatch.Parameters.Clear();
                            // usp_checkstockqty takes no parameters. It works on #sotodisp through
                            // the shared connection and transaction, so the staging table must
                            // already be filled when it runs.
                            cmdDispatch.ExecuteNonQuery();

                            cmdDispatch.CommandType = CommandType.Text;
                            cmdDispatch.CommandText = "select count(distinct tid) from #sotodisp where isnull(iCheck,0) = 0";
                            // count(distinct tid) counts trades, not rows, so a trade with three
                            // short lines adds one. The cast to int matches the type a SQL count
                            // returns.
                            int icount = (int)cmdDispatch.ExecuteScalar();
                            if (icount > 0)
                            {
                                // Each short trade gets one log row, with the action "发货", before
                                // its rows are deleted. The insert runs inside the transaction and
                                // is kept only if the transaction commits.
                                cmdDispatch.CommandText = "insert into EB_ErrLog (tid, cErrLog, cAction, time) select distinct tid,N'可用量不足',N'发货',getdate() from #sotodisp where isnull(iCheck,0) = 0  ";
                                cmdDispatch.ExecuteNonQuery();
                                // SingleShipFCount is assigned here, so any value left from the
                                // earlier filtering is replaced by the number of trades short of
                                // stock. iStockFCount keeps the same figure for the success count
                                // at the end.
                                this.ObjParam.SingleShipFCount = icount;
                                iStockFCount = icount;

                                // Only the rows with iCheck unset or 0 are deleted. Rows of the
                                // same trade that passed the check stay in the staging table.
                                cmdDispatch.CommandText = "delete from #sotodisp where id in (select id from #sotodisp where isnull(iCheck,0) = 0) ";
                                cmdDispatch.ExecuteNonQuery();
                                cmdDispatch.CommandText = "select count(1) from #sotodisp where isnull(iCheck,1) = 1";
                                // After the delete, rows whose iCheck was null or 0 are gone. The
                                // isnull(iCheck,1) = 1 test therefore counts only the rows marked
                                // 1.
                                icount = (int)cmdDispatch.ExecuteScalar();
                                // When no rows remain, the transaction commits so the stock error
                                // log is kept. All trades are counted as failed and the method
                                // returns false.
                                if (icount <= 0)
                                {
                                    this.ObjParam.SingleShipFCount = this.ObjParam.AutoIDList.Count;
                                    tran.Commit();
                                    _InTrans = false;
                                    return false;
                                }
                            }
                        }
                        #endregion

                        cmdDispatch.CommandType = CommandType.StoredProcedure;
                        cmdDispatch.CommandText = "usp_satodisp";
                        // usp_satodisp creates dispatch notes from the staging rows using the
                        // shop's print template. It reports problems by inserting rows into
                        // #Errdesc rather than by raising an error.
                        SqlParameter paraRemoteId = SqlDB.BuildInParameter("RemoteId", SqlDbType.NVarChar, 10, "00");
                        SqlParameter paraCAccId = SqlDB.BuildInParameter("cAcc_Id", SqlDbType.NVarChar, 10, this.ObjParam.LoginInfo.UserInfo.AccID);
                        SqlParameter paraUserName = SqlDB.BuildInParameter("username", SqlDbType.NVarChar, 100, this.ObjParam.LoginInfo.UserInfo.UserName);
                        SqlParameter paraDDate = SqlDB.BuildInParameter("ddate", SqlDbType.NVarChar, 10, this.ObjParam.LoginInfo.UserInfo.operDate);
                        // vt_id carries the shop's print template code, which was read before the
                        // transaction began.
                        SqlParameter paraVTId = SqlDB.BuildInParameter("vt_id", SqlDbType.NVarChar, 10, cShipShowTempCode);

                        cmdDispatch.Parameters.Clear();
                        cmdDispatch.Parameters.Add(paraRemoteId);
                        cmdDispatch.Parameters.Add(paraCAccId);
                        cmdDispatch.Parameters.Add(paraUserName);
                        cmdDispatch.Parameters.Add(paraDDate);
                        cmdDispatch.Parameters.Add(paraVTId);
                        // A SqlException raised here skips the #Errdesc check and goes to the
                        // catch. The catch rolls back and logs ex.Message instead of the #Errdesc
                        // text.
                        cmdDispatch.ExecuteNonQuery();

                        cmdDispatch.CommandType = CommandType.Text;
                        // #Errdesc was created empty inside this transaction, so any row counted
                        // now was added by usp_satodisp.
                        cmdDispatch.CommandText = "select count(*) from #Errdesc";
                        int ireCount = (int)cmdDispatch.ExecuteScalar();
                        // Any error row rolls back the whole batch. The joined messages are logged
                        // against the full list of ids.
                        if (ireCount > 0)
                        {
                            // Each error row is followed by "。", so rows "A" and "B" produce
                            // "A。B。". The reader is closed before the rollback so the connection
                            // is free for it.
                            cmdDispatch.CommandText = "select errdesc from #Errdesc";
                            string errdesc = "";
                            SqlDataReader dr = cmdDispatch.ExecuteReader();
                            while (dr.Read())
                            {
                                errdesc += dr[0].ToString() + "。";
                            }
                            dr.Close();

                            tran.Rollback();
                            _InTrans = false;
                            tran = null;

                            // SingleShipFCount becomes the size of the whole list, replacing any
                            // stock-failure count set above. The single log row is keyed by all
                            // ids joined with commas, for example "101,102,103".
                            this.ObjParam.SingleShipFCount = this.ObjParam.AutoIDList.Count;
                            Dictionary<string, string> dicErrInfos = new Dictionary<string, string>();
                            dicErrInfos.Add(string.Join(",", this.ObjParam.AutoIDList.ToArray()), errdesc);
                            WriteErrLog(dicErrInfos);
                            return false;
                        }
                        #endregion

                        #region 批量调用销售接口生成销售发货单再自动生成销售出库
                        // With bCreateSaleOut, sales outbound notes are also created from the new
                        // dispatch notes. Lines without a warehouse, service items, bInvType items
                        // and bundle children are excluded.
                        if (EBPubClass.GetAccInfo("bCreateSaleOut"))
                        {
                            # region 生成销售发货单
                            // Dispatch lines are matched to trades through eb_trade.cshipid =
                            // DLID, so a trade whose cshipid does not point at one of its notes
                            // stages nothing here. The trade autoid is kept with each line for the
                            // operation log.
                            cmdDispatch.CommandType = CommandType.Text;
                            cmdDispatch.CommandText = "insert into #disptosaout(DLID,iDLsID,corufts,cWhCode,autoid) " +
                            "select a.DLID,b.iDLsID,convert(char,convert(money,a.ufts),2) as corufts,b.cWhCode,t.autoid " +
                            " from DispatchList a inner join eb_trade t on a.dlid = t.cshipid inner join DispatchLists b on a.DLID=b.DLID and isnull(b.cwhcode,N'') <> N'' inner join inventory inv on b.cinvcode = inv.cinvcode and isnull(inv.bService,0) <> 1 and isnull(inv.bInvType ,0) <> 1  where t.isHold <> 1 and t.autoID in (" + string.Join(",", this.ObjParam.AutoIDList.ToArray()) + ") and isnull(b.cwhcode,N'') <> N'' and isnull(b.cparentcode,N'') = N''";
                            cmdDispatch.ExecuteNonQuery();
                            cmdDispatch.CommandText = "select count(*) from  #disptosaout";
                            ireCount = (int)cmdDispatch.ExecuteScalar();

                            cmdDispatch.CommandType = CommandType.StoredProcedure;
                            cmdDispatch.CommandText = "usp_disptosaout";
                            // vt_id "87" is passed as the template for the outbound notes.
                            SqlParameter paraVTId1 = SqlDB.BuildInParameter("vt_id", SqlDbType.NVarChar, 10, "87");
                            cmdDispatch.Parameters.Clear();
                            // The parameter objects from the usp_satodisp call are reused here.
                            // Parameters.Clear above released them first, which SqlClient requires
                            // before a parameter can join a collection again.
                            cmdDispatch.Parameters.Add(paraRemoteId);
                            cmdDispatch.Parameters.Add(paraCAccId);
                            cmdDispatch.Parameters.Add(paraUserName);
                            cmdDispatch.Parameters.Add(paraDDate);
                            cmdDispatch.Parameters.Add(paraVTId1);
                            cmdDispatch.ExecuteNonQuery();

                            cmdDispatch.CommandType = CommandType.Text;
                            cmdDispatch.CommandText = "select count(*) from #Errdesc";
                            // The earlier #Errdesc check returned when it found rows, so any row
                            // counted now was added by usp_disptosaout.
                            ireCount = (int)cmdDispatch.ExecuteScalar();
                            if (ireCount > 0)
                            {
                                cmdDispatch.CommandText = "select errdesc from #Errdesc";
                                string errdesc = "";
                                SqlDataReader dr = cmdDispatch.ExecuteReader();
                                while (dr.Read())
                                {
                                    errdesc += dr[0].ToString() + "。";
                                }
                                dr.Close();

                                // This rollback also undoes the dispatch notes created by
                                // usp_satodisp. A failure while creating outbound notes therefore
                                // leaves neither kind of note.
                                tran.Rollback();
                                _InTrans = false;
                                tran = null;
                                this.ObjParam.SingleShipFCount = this.ObjParam.AutoIDList.Count;
                                Dictionary<string, string> dicErrInfos = new Dictionary<string, string>();
                                dicErrInfos.Add(string.Join(",", this.ObjParam.AutoIDList.ToArray()), errdesc);
                                WriteErrLog(dicErrInfos);
                                return false;
                            }

                            cmdDispatch.CommandType = CommandType.StoredProcedure;
                            cmdDispatch.CommandText = "EB_PROC_Operationlog";
                            // id and tid are passed as the literal text "null", and bBatch is "1".
                            // The where parameter gives the procedure a SELECT over the temp
                            // table, which it can read because it runs on the same connection.
                            SqlParameter paraId = SqlDB.BuildInParameter("id", SqlDbType.NVarChar, 20, "null");
                            SqlParameter paraTid = SqlDB.BuildInParameter("tid", SqlDbType.NVarChar, 20, "null");
                            // The operation log reads trade ids from this temp table, so only
                            // trades with dispatch rows staged for outbound get a log entry.
                            SqlParameter paraWhere = SqlDB.BuildInParameter("where", SqlDbType.NVarChar, 100, "select  autoid from #disptosaout ");//临时表记录，防止产生组合的发货单发货。
                            SqlParameter paraBBatch = SqlDB.BuildInParameter("bBatch", SqlDbType.NVarChar, 10, "1");
                            SqlParameter paraAction = SqlDB.BuildInParameter("action", SqlDbType.NVarChar, 10, "发货");
                            SqlParameter paraUser = SqlDB.BuildInParameter("cUser", SqlDbType.NVarChar, 200, this.ObjParam.LoginInfo.UserInfo.UserName);

                            cmdDispatch.Parameters.Clear();
                            cmdDispatch.Parameters.Add(paraId);
                            cmdDispatch.Parameters.Add(paraTid);
                            cmdDispatch.Parameters.Add(paraWhere);
                            cmdDispatch.Parameters.Add(paraBBatch);
                            cmdDispatch.Parameters.Add(paraAction);
                            cmdDispatch.Parameters.Add(paraUser);
                            // The log call runs inside the transaction, so it is rolled back with
                            // everything else if the commit is never reached.
                            cmdDispatch.ExecuteNonQuery();
                            #endregion
                        }
                        else
                        {
                            //批量发货：操作日志记录
                            cmdDispatch.CommandType = CommandType.StoredProcedure;
                            // Apart from the where text, the parameters match the outbound branch
                            // above, and this call also runs inside the batch transaction.
                            cmdDispatch.CommandText = "EB_PROC_Operationlog";
                            SqlParameter paraId = SqlDB.BuildInParameter("id", SqlDbType.NVarChar, 20, "null");
                            SqlParameter paraTid = SqlDB.BuildInParameter("tid", SqlDbType.NVarChar, 20, "null");
                            // The same log procedure runs when no outbound notes are created,
                            // reading ids from #sotodisp.
                            SqlParameter paraWhere = SqlDB.BuildInParameter("where", SqlDbType.NVarChar, 100, " select  autoid from  #sotodisp ");//临时表记录，防止产生组合的发货单发货。
                            SqlParameter paraBBatch = SqlDB.BuildInParameter("bBatch", SqlDbType.NVarChar, 10, "1");
                            SqlParameter paraAction = SqlDB.BuildInParameter("action", SqlDbType.NVarChar, 10, "发货");
                            SqlParameter paraUser = SqlDB.BuildInParameter("cUser", SqlDbType.NVarChar, 200, this.ObjParam.LoginInfo.UserInfo.UserName);

                            cmdDispatch.Parameters.Clear();
                            cmdDispatch.Parameters.Add(paraId);
                            cmdDispatch.Parameters.Add(paraTid);
                            cmdDispatch.Parameters.Add(paraWhere);
                            cmdDispatch.Parameters.Add(paraBBatch);
                            cmdDispatch.Parameters.Add(paraAction);
                            cmdDispatch.Parameters.Add(paraUser);
                            cmdDispatch.ExecuteNonQuery();
                        }
                        #endregion

                        // The success count is whatever is left after the stock failures counted
                        // above.
                        this.ObjParam.SingleShipCount = this.ObjParam.AutoIDList.Count - iStockFCount;
                        // The commit makes the dispatch notes, any outbound notes, the stock error
                        // rows and the operation log permanent together. _InTrans is cleared right
                        // after it so the finally block does not roll back.
                        tran.Commit();
                        _InTrans = false;
                        // On the batch route, the entries gathered before it (self-pickup and
                        // missing sales orders) are written only on this successful exit. The
                        // other exits write their own entries or none.
                        if (dicErrLog.Count > 0)
                            WriteErrLog(dicErrLog);
                        return true;
                        #endregion

                    }
                    catch (SqlException ex)
                    {
                        #region 异常处理包括批量和单张发货

                        // A SqlException inside the batch rolls back only while the transaction is
                        // still open. All trades are logged as failed with the exception message.
                        if (!_InTrans)
                        {
                        }
                        else
                        {
                            // The catch handles only SqlException. The rollback runs only while
                            // _InTrans shows the transaction as open. After a commit or an earlier
                            // rollback, the flag is already false.
                            tran.Rollback();
                            _InTrans = false;
                        }
                        // As on the other failure exits, every remaining id counts as failed, and
                        // all ids share one log row keyed by the comma-joined list.
                        this.ObjParam.SingleShipFCount = this.ObjParam.AutoIDList.Count;
                        Dictionary<string, string> dicErrInfos = new Dictionary<string, string>();
                        dicErrInfos.Add(string.Join(",", this.ObjParam.AutoIDList.ToArray()), ex.Message);
                        WriteErrLog(dicErrInfos);
                        return false;
                        #endregion
                    }
                    finally
                    {
                        // finally also runs after every return above. On all normal exits the flag
                        // is already false, so this rollback covers only exceptions other than
                        // SqlException. conn is closed in every case.
                        if (_InTrans && tran != null)
                        {
                            tran.Rollback();
                            _InTrans = false;
                        }
                        conn.Close();
                    }
                }
                else //正常单张流程或者批量发货但无合并发货要求
                {
                    // A null result means there were no trade ids, and the method returns true
                    // without doing anything.
                    DataSet tradeDs = GetTrade(_objParam.ShopID, _objParam.AutoIDList);
                    if (tradeDs == null) return true;

                    // dicAutoIDDlid maps the autoID of each trade whose notes were saved to its
                    // header document. Its count at the end becomes SingleShipCount. The catch
                    // removes a trade that failed after it was added.
                    Dictionary<long, IXMLDOMDocument2> dicAutoIDDlid = new Dictionary<long, IXMLDOMDocument2>();

                    // strMsg goes to Init inside the argument array. Nothing the component writes
                    // back into that array is read afterwards.
                    string strMsg = string.Empty;
                    // Both COM objects are late bound through CallByName. Sys carries the module
                    // and permission flags. Permission checks by customer, item, department,
                    // person, warehouse and order are all turned off for this run.
                    object objVoucher = Interaction.CreateObject("VoucherCO_SA.ClsVoucherCO_SA", "");
                    // Sys is configured once here and passed to every voucher Init call below, so
                    // its mode and permission flags apply to every trade in the run.
                    object Sys = Interaction.CreateObject("USSAServer.clsSystem", "");
                    object[] _parameters = { loginInfo, strMsg };
                    // Init runs on Sys before any property is set. The login and strMsg are passed
                    // in through the argument array.
                    Interaction.CallByName(Sys, "Init", CallType.Method, _parameters);
                    Interaction.CallByName(Sys, "cModeCode", CallType.Let, "SA");
                    Interaction.CallByName(Sys, "sUseMode2", CallType.Let, "CS");
                    Interaction.CallByName(Sys, "bAuth_Cus", CallType.Let, false);
                    Interaction.CallByName(Sys, "bAuth_Inv", CallType.Let, false);
                    Interaction.CallByName(Sys, "bAuth_Dep", CallType.Let, false);
                    Interaction.CallByName(Sys, "bAuth_Per", CallType.Let, false);
                    Interaction.CallByName(Sys, "bMaker", CallType.Let, true);
                    Interaction.CallByName(Sys, "bAuth_ST", CallType.Let, false);
                    Interaction.CallByName(Sys, "bAuth_Wh", CallType.Let, false);
                    Interaction.CallByName(Sys, "bAuth_Order", CallType.Let, false);
                    Interaction.CallByName(Sys, "bManualTrans", CallType.Let, true);
                    Interaction.CallByName(Sys, "bEditBatch", CallType.Let, false);


                    // One ADODB connection serves every trade. It is opened with the COM
                    // connection string, closed after the loop, and each trade runs in its own
                    // transaction on it.
                    ADODB.Connection cn = new ADODB.ConnectionClass();


                    // Table 0 of GetTrade's result has one row per trade together with its sales
                    // order header, so the loop below runs once for each trade that has a sales
                    // order.
                    DataTable dtDispShipParam = tradeDs.Tables[0];
                    DataTable dtDispHvParam = null;
                    DataTable dtDispHvSubParam = null;
                    Dictionary<string, List<DataRow>> dicSubrows = new Dictionary<string, List<DataRow>>();
                    // irowsdispozhv is the row index at which the detail loops start. It is
                    // declared outside the trade loop, so its value carries from one trade to the
                    // next.
                    int irowsdispozhv = 0;

                    #region 批量订单发货点击单张调用操作
                    // When no trade joins to a sales order, all trades are counted as failed and
                    // an exception is thrown instead of returning.
                    if (dtDispShipParam == null || dtDispShipParam.Rows.Count == 0)
                    {
                        this.ObjParam.SingleShipFCount = this.ObjParam.AutoIDList.Count;
                        throw new Exception("电商订单生成的销售订单不存在，或已被卸载，无法发货。");
                    }

                    // These running values are overwritten for each detail row. itaxrate has no
                    // initial value because every path assigns it before use.
                    decimal timoney = 0;
                    decimal itax = 0;
                    decimal iquotedprice = 0;
                    decimal iquantity = 0;
                    decimal itaxrate;
                    bool bOverStock = EBPubClass.getSAAccInfomation("bOverStock");
                    // bInvCheckAll records whether a blank dispatch-note template has been fetched
                    // yet. It starts false, so the first trade calls GetVoucherData.
                    bool bInvCheckAll = false;


                    IXMLDOMDocument2 __dom = new DOMDocumentClass();
                    IXMLDOMDocument2 __domdetail = new DOMDocumentClass();


                    // The -1 leaves the ADO open options unspecified. The empty user and password
                    // leave the login details to the connection string.
                    cn.Open(_objParam.LoginInfo.ConnectionStringForCom, "", "", -1);

                    string strCurAccSet = "CS";


                    // This first Init picks the voucher mode from the first trade's business type.
                    // Each trade's own Init inside the loop replaces it before any note is built.
                    if ((tradeDs.Tables[0].Rows.Count > 0) && ((tradeDs.Tables[0].Rows[0]["cbustype"].ToString() == "普通销售") || (tradeDs.Tables[0].Rows[0]["cbustype"].ToString() == "分期收款")))
                    {
                        object[] _parameters1 = { 9, loginInfo, cn, strCurAccSet, Sys };
                        Interaction.CallByName(objVoucher, "Init", CallType.Method, _parameters1);
                    }
                    else
                    {
                        object[] _parameters2 = { 15, loginInfo, cn, strCurAccSet, Sys };
                        Interaction.CallByName(objVoucher, "Init", CallType.Method, _parameters2);
                    }

                    // Trades are processed in GetTrade's order, which is by sales order ID. Each
                    // trade is shipped or rolled back independently of the others.
                    foreach (DataRow dr in dtDispShipParam.Rows)
                    {
                        // irows numbers one trade's detail rows and restarts at 0 for each trade.
                        // Each detail row and each bundle child takes the next number. For
                        // example, with line A followed by line B that has two children, A is 1, B
                        // is 2, and the children are 3 and 4.
                        int irows = 0;
                        try
                        {
                            // Every path through one trade must end this transaction. It ends
                            // either with the commit after WriteBack, the rollback before continue
                            // on an empty dataset, or the rollback in the catch.
                            cn.BeginTrans();
                            // A trade whose sales order is gone, such as one that was unapproved
                            // or unloaded, cannot ship. Throwing sends it to the per-trade error
                            // log.
                            if (dr["cSOCode"] == null || dr["cSOCode"] == System.DBNull.Value)
                            {
                                //没有生成销售订单的无法进行发货确认
                                throw new Exception("电商订单生成的销售订单不存在，或已被卸载，无法发货。");
                            }
                            string SqlSon;

                            // When a snapshot table is given, the trade's stored timestamp must
                            // still match the one captured earlier. If the update touches no row,
                            // the trade changed after selection and is rejected.
                            if (this.ObjParam.TempTableName.Length > 0)
                            {
                                // The update writes trade_memo back onto itself and changes no
                                // data. The affected-row count then shows whether the trade still
                                // matches its snapshot row. The table name is bracket-quoted by
                                // QuoteTableName, so "tmp1" becomes "[tmp1]".
                                object objRowsAffected = null;
                                //判断线下订单是否修改
                                cn.Execute("update eb_trade set trade_memo = a.trade_memo from eb_trade a inner join " + QuoteTableName(this.ObjParam.TempTableName) + " b on a.autoid = b.autoid and CONVERT(nchar, CONVERT(money, a.utfs), 2) = b.utfs" +
                                                   " where a.autoid = " + dr["autoid"].ToString(), out objRowsAffected, -1);
                                // The affected count comes back as an object. Both null and 0 mean
                                // that no matching row was found.
                                if (objRowsAffected == null || (int)objRowsAffected == 0)
                                {
                                    throw new Exception("电商订单已被修改或删除，无法发货。");
                                }
                            }

                            // Result set 0 holds the normal lines. Platform-discount lines are
                            // included only when adjust_fee is negative. Lines fully refunded
                            // (state 3) and held trades are excluded.
                            SqlSon = "select isnull(so.cinvoicecompany,'')as cinvoicecompany,o.cwhcode,i.iGroupType,i.cGroupCode,isnull(i.bService,0) as bService,isnull(i.bInvType,0) as bInvType,o.num,o.payment,isnull(o.refund_num,0) as refund_num,isnull(o.refund_fee,0.00) as refund_fee,isnull(o.cRefundState,0) as crefundstate,o.autoid as iOrderID,o.isPostFee, o.isDiscount,u.ichangrate as iebrate, sd.* , ";
                            //增加商城服务类型单和专用赠品单差额计算
                            SqlSon += " isnull (o.fStorageOffsetMoney,0)as fStorageOffsetMoney,isnull(o.fStorageDiscountMoney,0) as fStorageDiscountMoney,isnull(o.fStorageRefundMoney,0)as fStorageRefundMoney,isnull(o.fStorageDiscountRefundMoney,0)as fStorageDiscountRefundMoney ";
                            SqlSon += " from EB_Trade t with(nolock) inner join EB_Order o with(nolock) on t.autoid = o.parentid " +
                            "inner join SO_SODetails sd with(nolock) on o.autoID = sd.icorrowno  and sd.ccorvouchtype = N'EB10' and isnull(sd.cchildcode,N'') = N'' inner join so_somain so with(nolock) on so.id = sd.id left join inventory i with(nolock) on sd.cInvCode = i.cInvCode " +
                            "left join eb_item ii with(nolock) on ii.oid = o.citemid left join ComputationUnit u with(nolock) on u.cComunitCode = ii.cebunitid where t.isHold <> 1 and isnull(o.cRefundState,0) <> 3 and (isnull(isEBPlatDiscount,0) = 0 or (isnull(isEBPlatDiscount,0) = 1 and isnull(o.adjust_fee,0) < 0)) and " +
                            "o.parentID  = " + dr["autoid"].ToString() + " order by sd.ID,sd.AutoID; ";
                            // Result set 1 holds the bundle child rows, keyed by their order line
                            // through s.parentid. They are later grouped into dicSubrows by that
                            // key.
                            SqlSon = SqlSon + "select o.cwhcode,i.iGroupType,i.cGroupCode,s.parentid,sd.* from EB_Trade t with(nolock) inner join EB_Order o with(nolock) on t.autoid = o.parentid " +
                            " inner join EB_OrderSub s with(nolock)  " +
                            " on o.autoid = s.parentid " + //此处sub的parentid是order的autoid
                            "inner join SO_SODetails sd with(nolock) on s.autoID = sd.icorrowno and sd.ccorvouchtype = N'EB10' and isnull(sd.cchildcode,N'') <> N''  left join inventory i with(nolock) on sd.cInvCode = i.cInvCode " +
                            " where t.isHold <> 1 and isnull(o.cRefundState,0) <> 3 and o.parentID = " + dr["autoid"].ToString() + " " +
                            "order by sd.ID,sd.AutoID;";
                            //增加专属赠品的订单计算方法变更
                            SqlSon = SqlSon + "select o.cwhcode,i.iGroupType,i.cGroupCode,isnull(i.bService,0) as bService,isnull(i.bInvType,0) as bInvType,o.num,o.payment,isnull(o.refund_num,0) as refund_num,isnull(o.refund_fee,0.00) as refund_fee,isnull(o.cRefundState,0) as crefundstate,o.autoid as iOrderID,u.ichangrate as iebrate,sd.*,isnull (o.fStorageOffsetMoney,0)as fStorageOffsetMoney,isnull(o.fStorageDiscountMoney,0) as fStorageDiscountMoney,isnull(o.fStorageRefundMoney,0)as fStorageRefundMoney,isnull(o.fStorageDiscountRefundMoney,0)as fStorageDiscountRefundMoney from EB_Trade t with(nolock) inner join EB_Order o with(nolock) on t.autoid = o.parentid " +
                            "inner join SO_SODetails sd with(nolock) on o.autoID = sd.icorrowno and sd.ccorvouchtype = N'EB10' and isnull(sd.cchildcode,N'') = N'' left join inventory i with(nolock) on sd.cInvCode = i.cInvCode " +
                            "left join eb_item ii with(nolock) on ii.oid = o.citemid left join ComputationUnit u with(nolock) on u.cComunitCode = ii.cebunitid where t.isHold <> 1 and isnull(o.cRefundState,0) <> 3 and (isnull(isEBPlatDiscount,0) = 1 and isnull(o.adjust_fee,0) > 0) and " +
                            "o.parentID  = " + dr["autoid"].ToString() + " order by sd.ID,sd.AutoID;";

                            // Every date-valued attribute below uses this 24-hour format. This
                            // covers cdefine36, cdefine37, dpremodate, dpredate and the header's
                            // cdefine4 and cdefine6.
                            string dpremodatedpredate = "yyyy-MM-dd HH:mm:ss";
                            #region 按件发货的线下促销赠品流程
                            // This applies only on the merged-promotion path (bPage), and only to
                            // trades whose autoid appears as a group key in the promotion table.
                            if (bPage && promoIDs.Contains(dr["autoid"].ToString()))
                            {
                                //根据交易ID查询是否存在线下促销赠品根据形成组合促销名称分别创建单据
                                ADODB.Command adoCommand = new ADODB.Command();
                                // The command runs on cn, so whatever the procedure changes is
                                // part of this trade's ADODB transaction and is undone if the
                                // trade fails.
                                adoCommand.ActiveConnection = cn;
                                adoCommand.CommandTimeout = 0;
                                adoCommand.CommandType = CommandTypeEnum.adCmdStoredProc;
                                adoCommand.CommandText = "EB_PROC_PromotionMergeExcute";
                                // The group key is the trade's autoid text. The table name points
                                // the procedure at the calculation result produced at the start of
                                // Do.
                                ADODB.Parameter paraCShopId = adoCommand.CreateParameter("cshopid", DataTypeEnum.adVarWChar, ParameterDirectionEnum.adParamInput, 50, this.ObjParam.ShopID.ToString());
                                ADODB.Parameter paraCGroupKey = adoCommand.CreateParameter("cGroupKey", DataTypeEnum.adVarWChar, ParameterDirectionEnum.adParamInput, 500, dr["autoid"].ToString());
                                ADODB.Parameter paraCTable = adoCommand.CreateParameter("cTable", DataTypeEnum.adVarWChar, ParameterDirectionEnum.adParamInput, 100, MergeTradeTableName);
                                ADODB.Parameter paraReturn = adoCommand.CreateParameter("Return", DataTypeEnum.adVarWChar, ParameterDirectionEnum.adParamOutput, 5, Type.Missing);
                                ADODB.Parameter paraTradeID = adoCommand.CreateParameter("tradeID", DataTypeEnum.adVarWChar, ParameterDirectionEnum.adParamOutput, 50, Type.Missing);

                                // ADO binds stored-procedure parameters by position unless
                                // NamedParameters is set. The append order here, with the outputs
                                // first, must therefore follow the order the procedure declares.
                                adoCommand.Parameters.Append(paraReturn);
                                adoCommand.Parameters.Append(paraTradeID);
                                adoCommand.Parameters.Append(paraCShopId);
                                adoCommand.Parameters.Append(paraCGroupKey);
                                adoCommand.Parameters.Append(paraCTable);
                                object objPromoRowsAffected;
                                // Passing Type.Missing as the Parameters argument makes Execute
                                // use the parameters appended above.
                                object objPromoParams = Type.Missing;
                                // The procedure fills the output parameters Return and tradeID.
                                // Only "true" together with a non-empty tradeID leads to adding
                                // offline gift rows to the sales order.
                                adoCommand.Execute(out objPromoRowsAffected, ref objPromoParams, -1);

                                string strReturn = "";
                                string strSaveTradeID = "";
                                if (paraReturn.Value != null)
                                    strReturn = paraReturn.Value.ToString();
                                // A null or DBNull output becomes an empty string. A procedure
                                // that leaves tradeID unset therefore ends up in the case where no
                                // gifts are added.
                                if (paraTradeID.Value != null)
                                    strSaveTradeID = paraTradeID.Value.ToString();
                                // Any return value other than the exact text compared here,
                                // including "true" without a trade ID, carries on without adding
                                // gifts.
                                if (strReturn == "false")
                                {
                                    // Throwing here sends the trade to the catch, which rolls back
                                    // this trade's transaction, including whatever the procedure
                                    // changed.
                                    throw new Exception("增加线下促销赠品失败，无法发货。");
                                }
                                else if (strReturn == "true" && strSaveTradeID.Length > 0)
                                {
                                    //正常有线下促销增加则插入销售订单赠品
                                    DataSet dsPromo = SqlDB.ExecuteDataSet(@"select distinct t.csoid,t.tid,t.created,o.* from eb_Trade t with(nolock) inner join EB_View_OrderList_neweb o with(nolock) on o.parentid = t.autoid where not exists " +
                                       " (select icorrowno from SO_SODetails with(nolock) where o.autoID = icorrowno and ccorvouchtype = N'EB10' and isnull(cchildcode,N'') = N'' and t.csoid = id) and t.autoid = " + strSaveTradeID + " and o.isgift = 1");
                                    // Nothing is added when every gift line is already on the
                                    // sales order, and the trade goes straight on to building its
                                    // dispatch note.
                                    if (dsPromo != null && dsPromo.Tables[0].Rows.Count > 0)
                                    {

                                        // New gift rows are numbered after the highest existing
                                        // sales order row number. For example, a max of 5 with two
                                        // gifts gives 6 and 7. The cast assumes the order already
                                        // has at least one row.
                                        int irows1 = (int)SqlDB.ExecuteScalar("select max(irowno) from SO_SODetails so with(nolock) inner join eb_trade t with(nolock) on so.id = t.csoid where t.autoid = " + strSaveTradeID);
                                        //获取已存在的数量行号

                                        object[] _parameters3 = { 12, loginInfo, cn, strCurAccSet, Sys };
                                        // Init with 12 switches the component to the sales order
                                        // voucher, so that Save below changes the sales order
                                        // rather than a dispatch note.
                                        Interaction.CallByName(objVoucher, "Init", CallType.Method, _parameters3);//VOUCHER_EB_XSDD
                                        // Fresh documents receive the existing sales order, so it
                                        // is not mixed with the dispatch-note documents built
                                        // later for this trade.
                                        IXMLDOMDocument2 __domGif = new DOMDocumentClass();
                                        IXMLDOMDocument2 __domdetailGif = new DOMDocumentClass();
                                        //据第一行数据根据赠品所在单据ID生成单据头
                                        object objcsoid = dsPromo.Tables[0].Rows[0]["csoid"];
                                        bool bInvnullcheckPro = false;
                                        string cbustypePro = string.Empty;
                                        object[] _parametersPro = { __domGif, __domdetailGif, objcsoid, bInvnullcheckPro, cbustypePro };
                                        Interaction.CallByName(objVoucher, "GetVoucherData", CallType.Method, _parametersPro);//根据ID找到单据数据并导入到xml

                                        // icount counts the gift rows and is added to irows1 to
                                        // give each row its irowno.
                                        int icount = 0;
                                        foreach (DataRow drPro in dsPromo.Tables[0].Rows)
                                        {
                                            // Each gift becomes one new detail row on the loaded
                                            // sales order documents.
                                            IXMLDOMElement rowDomPro = __domdetailGif.createElement("z:row");
                                            icount += 1;
                                            // A DBNull tax rate is written as 0 in the row's
                                            // itaxrate attribute.
                                            if (drPro["iTaxRate"] != null && drPro["iTaxRate"] != System.DBNull.Value)
                                                itaxrate = Convert.ToDecimal(drPro["iTaxRate"]);
                                            else
                                                itaxrate = 0;

                                            rowDomPro.setAttribute("bsaleprice", "1");
                                            rowDomPro.setAttribute("cinvcode", drPro["cInvCode"].ToString());
                                            rowDomPro.setAttribute("igrouptype", drPro["iGroupType"].ToString());

                                            // Group type 0 has no auxiliary unit, so the quantity
                                            // is taken as is and the conversion rate is 0.
                                            if (drPro["iGroupType"].ToString() == "0")
                                            {
                                                rowDomPro.setAttribute("iquantity", drPro["num"].ToString());
                                                rowDomPro.setAttribute("iinvexchrate", "0");
                                            }
                                            else if (drPro["iGroupType"].ToString() == "1")
                                            {
                                                // When the order unit is the sale unit, the sale
                                                // unit and rate are used and inum = num / rate. For
                                                // example, 12 / 6 = 2.
                                                if (drPro["cunitid"].ToString() == drPro["cebunitid"].ToString())
                                                {
                                                    rowDomPro.setAttribute("cunitid", drPro["cSAComUnitCode"].ToString());
                                                    rowDomPro.setAttribute("iinvexchrate", drPro["isachangrate"].ToString());
                                                    rowDomPro.setAttribute("iquantity", drPro["num"].ToString());
                                                    rowDomPro.setAttribute("inum", (Convert.ToDecimal(drPro["num"]) / Convert.ToDecimal(drPro["isachangrate"])).ToString());
                                                }
                                                else
                                                {
                                                    // Otherwise the shop unit is kept, inum = num, and
                                                    // the base quantity = num × shop rate. For example,
                                                    // 2 × 6 = 12.
                                                    rowDomPro.setAttribute("cunitid", drPro["cebunitid"].ToString());
                                                    rowDomPro.setAttribute("iinvexchrate", drPro["iebchangerate"].ToString());
                                                    rowDomPro.setAttribute("inum", drPro["num"].ToString());
                                                    rowDomPro.setAttribute("iquantity", (Convert.ToDecimal(drPro["num"]) * Convert.ToDecimal(drPro["iebchangerate"])).ToString());
                                                }
                                            }
                                            else
                                            {
                                                // Any group type other than 0 and 1 keeps the shop
                                                // unit with rate 1, so quantity and inum both equal
                                                // num.
                                                rowDomPro.setAttribute("cunitid", drPro["cebunitid"].ToString());
                                                rowDomPro.setAttribute("iinvexchrate", "1");
                                                rowDomPro.setAttribute("iquantity", drPro["num"].ToString());
                                                rowDomPro.setAttribute("inum", drPro["num"].ToString());
                                            }
                                            rowDomPro.setAttribute("cgroupcode", drPro["cGroupCode"].ToString());
                                            rowDomPro.setAttribute("itaxrate", itaxrate.ToString());
                                            // Gift rows carry zero price, tax, money and sum, kl
                                            // is fixed at 100 and bgift is 1.
                                            rowDomPro.setAttribute("isum", "0");
                                            rowDomPro.setAttribute("itax", "0");
                                            rowDomPro.setAttribute("imoney", "0");
                                            rowDomPro.setAttribute("inatmoney", "0");
                                            rowDomPro.setAttribute("inattax", "0");
                                            rowDomPro.setAttribute("inatsum", "0");
                                            rowDomPro.setAttribute("iquotedprice", "0");
                                            rowDomPro.setAttribute("itaxunitprice", "0");
                                            rowDomPro.setAttribute("iunitprice", "0");
                                            rowDomPro.setAttribute("inatunitprice", "0");
                                            rowDomPro.setAttribute("idiscount", "0");
                                            rowDomPro.setAttribute("inatdiscount", "0");
                                            rowDomPro.setAttribute("kl", "100");
                                            rowDomPro.setAttribute("cfree1", drPro["cFree1"].ToString());
                                            rowDomPro.setAttribute("cfree2", drPro["cFree2"].ToString());
                                            rowDomPro.setAttribute("cfree3", drPro["cFree3"].ToString());
                                            rowDomPro.setAttribute("cfree4", drPro["cFree4"].ToString());
                                            rowDomPro.setAttribute("cfree5", drPro["cFree5"].ToString());
                                            rowDomPro.setAttribute("cfree6", drPro["cFree6"].ToString());
                                            rowDomPro.setAttribute("cfree7", drPro["cFree7"].ToString());
                                            rowDomPro.setAttribute("cfree8", drPro["cFree8"].ToString());
                                            rowDomPro.setAttribute("cfree9", drPro["cFree9"].ToString());
                                            rowDomPro.setAttribute("cfree10", drPro["cFree10"].ToString());
                                            rowDomPro.setAttribute("cdefine22", drPro["cDefine22"].ToString());
                                            rowDomPro.setAttribute("cdefine23", drPro["cDefine23"].ToString());
                                            rowDomPro.setAttribute("cdefine24", drPro["cDefine24"].ToString());
                                            rowDomPro.setAttribute("cdefine25", drPro["cDefine25"].ToString());
                                            rowDomPro.setAttribute("cdefine26", drPro["cDefine26"].ToString());
                                            rowDomPro.setAttribute("cdefine27", drPro["cDefine27"].ToString());
                                            rowDomPro.setAttribute("cdefine28", drPro["cDefine28"].ToString());
                                            rowDomPro.setAttribute("cdefine29", drPro["cDefine29"].ToString());
                                            rowDomPro.setAttribute("cdefine30", drPro["cDefine30"].ToString());
                                            rowDomPro.setAttribute("cdefine31", drPro["cDefine31"].ToString());
                                            rowDomPro.setAttribute("cdefine32", drPro["cDefine32"].ToString());
                                            rowDomPro.setAttribute("cdefine33", drPro["cDefine33"].ToString());
                                            rowDomPro.setAttribute("cdefine34", drPro["cDefine34"].ToString());
                                            rowDomPro.setAttribute("cdefine35", drPro["cDefine35"].ToString());
                                            // The two date-type custom fields are reformatted when
                                            // present. An empty value stays empty instead of being
                                            // passed to Convert.ToDateTime.
                                            rowDomPro.setAttribute("cdefine36", drPro["cDefine36"].ToString() == "" ? "" : Convert.ToDateTime(drPro["cDefine36"]).ToString(dpremodatedpredate));
                                            rowDomPro.setAttribute("cdefine37", drPro["cDefine37"].ToString() == "" ? "" : Convert.ToDateTime(drPro["cDefine37"]).ToString(dpremodatedpredate));
                                            // An empty creation time falls back to today's short
                                            // date string. Otherwise the time is formatted as
                                            // yyyy-MM-dd HH:mm:ss.
                                            rowDomPro.setAttribute("dpremodate", drPro["created"].ToString() == "" ? System.DateTime.Now.ToShortDateString() : Convert.ToDateTime(drPro["created"]).ToString(dpremodatedpredate));
                                            rowDomPro.setAttribute("dpredate", drPro["created"].ToString() == "" ? System.DateTime.Now.ToShortDateString() : Convert.ToDateTime(drPro["created"]).ToString(dpremodatedpredate));
                                            rowDomPro.setAttribute("ccorvouchtype", "EB10");
                                            // icorrowno ties the gift row to its EB order line
                                            // autoID. The dsPromo query uses the same link to find
                                            // gift lines not yet on the sales order, so a gift
                                            // that has already been saved is not offered again.
                                            rowDomPro.setAttribute("icorrowno", drPro["autoID"].ToString());
                                            rowDomPro.setAttribute("editprop", "A");
                                            rowDomPro.setAttribute("irowno", (irows1 + icount).ToString());
                                            rowDomPro.setAttribute("bgift", "1");
                                            rowDomPro.setAttribute("batomodel", "否");
                                            rowDomPro.setAttribute("cconfigstatus", "未选配");
                                            rowDomPro.setAttribute("binvmodel", "否");
                                            //添加需求跟踪到销售订单的对应行上，并填写交易编号为需求跟踪号。
                                            #region 需求跟踪

                                            if (drPro["bTrackSaleBill"] != null && Convert.ToBoolean(drPro["bTrackSaleBill"]))
                                            {
                                                // This branch runs only for items whose
                                                // bTrackSaleBill is true, and a DBNull value there
                                                // makes Convert.ToBoolean throw and fails the trade.
                                                // The account's configured demand class code is
                                                // looked up first, with its quotes doubled before it
                                                // goes into the SQL literal.
                                                string cDemandCode = EBPubClass.GetAccInfoStr("cDemandCode");
                                                string sqlDemand = "SELECT cRClassCode,cRClassName from AA_RequirementClass where cRClassCode=N'" + (cDemandCode ?? "").Replace("'", "''") + "'";
                                                System.Data.SqlClient.SqlDataReader drd = SqlDB.ExecuteReader(sqlDemand);
                                                // If the configured class exists, its code and name
                                                // go on the row. Otherwise the trade's tid is used
                                                // as the demand code, and CheckAddDemandArc creates
                                                // that class when needed.
                                                if (drd.Read())
                                                {
                                                    rowDomPro.setAttribute("idemandtype", "4");
                                                    rowDomPro.setAttribute("cdemandmemo", drd["cRClassName"].ToString());
                                                    rowDomPro.setAttribute("cdemandcode", drd["cRClassCode"].ToString());
                                                    // The reader is closed on both branches before any
                                                    // other statement runs.
                                                    drd.Close();
                                                }
                                                else
                                                {
                                                    drd.Close();
                                                    // xmlDate is the trade's creation time, or a
                                                    // far-future fallback when it is empty.
                                                    // CheckAddDemandArc accepts an existing class only
                                                    // if its stop date is later than this value.
                                                    string xmlDate = drPro["created"].ToString() == "" ? "9999-12-31" : Convert.ToDateTime(drPro["created"]).ToString(dpremodatedpredate);
                                                    string errorsDemand = CheckAddDemandArc(drPro["tid"].ToString(), "电商订单交易编号", xmlDate, loginInfo);

                                                    // A non-empty message from CheckAddDemandArc fails
                                                    // the trade through the catch below. This includes
                                                    // the text of any exception it caught.
                                                    if (errorsDemand != null && errorsDemand != "")
                                                        throw new Exception(errorsDemand);
                                                    rowDomPro.setAttribute("idemandtype", "4");
                                                    rowDomPro.setAttribute("cdemandmemo", "电商订单交易编号");
                                                    rowDomPro.setAttribute("cdemandcode", drPro["tid"].ToString());
                                                }
                                            }
                                            #endregion

                                            IXMLDOMNode nodes2 = __domdetailGif.selectSingleNode("//rs:data");
                                            // rs:data is the data node of the ADO XML recordset
                                            // format the component uses. Each z:row appended there
                                            // becomes one detail line.
                                            nodes2.appendChild(rowDomPro);
                                        }
                                        // Save mode 2 is used here for changing the existing sales
                                        // order. A non-empty result fails the trade.
                                        object[] _parametersGif = { __domGif, __domdetailGif, 2 };
                                        // Save runs on the sales order documents because Init was
                                        // set to 12 just above. The trade's own Init further down
                                        // switches the component back before the dispatch note is
                                        // built.
                                        string resGif = (string)Interaction.CallByName(objVoucher, "Save", CallType.Method, _parametersGif);
                                        if (resGif != null && resGif != "")
                                        {
                                            string _errmggif = "变更销售订单增加线下赠品行失败，错误信息 " + resGif;
                                            throw new Exception(_errmggif);
                                        }
                                    }
                                }

                            }
                            #endregion
                            #region 获取交易头和表体数据供销售订单生成销售发货单
                            // The three queries in SqlSon run in one call on a SqlDB connection
                            // rather than on cn, and they return tables 0, 1 and 2 in query order.
                            // Each query filters on o.parentID, so each table holds only this
                            // trade's lines.
                            DataSet dsSon = SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, SqlSon);//查询订单数据
                            // With no normal lines, the trade is skipped. Its opened transaction
                            // is rolled back here, and it is counted neither
                            // as shipped nor as failed.
                            if (dsSon == null || dsSon.Tables[0].Rows.Count == 0)
                            {
                                cn.RollbackTrans();
                                continue;//空数据集
                            }
                            dtDispHvParam = dsSon.Tables[0];
                            //特殊交易订单行
                            dtDispHvSubParam = dsSon.Tables[2];
                            // dicSubrows is rebuilt for every trade, so one trade's bundle
                            // children are never looked up for another trade.
                            dicSubrows = new Dictionary<string, List<DataRow>>();
                            if (dsSon.Tables[1].Rows.Count > 0)
                            {
                                // Bundle child rows are grouped by the order line id they belong
                                // to. Each parent row looks up its children under its own
                                // iOrderID.
                                dicSubrows = ((from sub in EBPubClass.AsEnumerable(dsSon.Tables[1]) group sub by sub["parentid"].ToString() into result select result).ToDictionary
                                   (result => result.Key, result => result.ToList<DataRow>()));
                            }
                            // The voucher component is re-initialised for each trade because the
                            // business type can differ between trades. Init with 12 for gift rows
                            // below also leaves it in a different mode.
                            if (dr["cbustype"].ToString() == "普通销售" || dr["cbustype"].ToString() == "分期收款")
                            {
                                object[] _parameters1 = { 9, loginInfo, cn, strCurAccSet, Sys };
                                Interaction.CallByName(objVoucher, "Init", CallType.Method, _parameters1);
                            }
                            else
                            {
                                object[] _parameters2 = { 15, loginInfo, cn, strCurAccSet, Sys };
                                Interaction.CallByName(objVoucher, "Init", CallType.Method, _parameters2);
                            }
                            #endregion

                            // isChild starts as false for each trade. It becomes true at the first
                            // detail row whose ID matches the trade's sales order.
                            bool isChild = false;
                            DataRow rowParent = null;

                            #region 拼装XMLDOM准备生成销售发货单
                            #region 拼装XMLDOM
                            // dom and domdetail become the main dispatch note. dom_platdis and
                            // domdetail_platdis become the second note, for platform-discount
                            // lines with a positive adjust_fee.
                            IXMLDOMDocument2 dom = new DOMDocumentClass();
                            IXMLDOMDocument2 domdetail = new DOMDocumentClass();
                            IXMLDOMDocument2 dom_platdis = new DOMDocumentClass();
                            IXMLDOMDocument2 domdetail_platdis = new DOMDocumentClass();
                            // DLID 0 asks the component for a blank dispatch note template, not an
                            // existing note.
                            object DLID = 0;
                            // bCredit and ichkcredit go into GetVoucherData together with DLID.
                            // Their values are not read after the call.
                            bool bCredit = false;
                            string ichkcredit = string.Empty;
                            // GetVoucherData is called only for the first trade. Its empty note
                            // template is cached in __dom and __domdetail, and later trades copy
                            // the template through loadXML instead of calling the component again.
                            if (bInvCheckAll)
                            {
                                // loadXML copies the cached template text. Each trade therefore
                                // gets fresh documents that share no nodes with the previous
                                // trade's documents.
                                dom.loadXML(__dom.xml);
                                domdetail.loadXML(__domdetail.xml);
                                dom_platdis.loadXML(__dom.xml);
                                domdetail_platdis.loadXML(__domdetail.xml);
                            }
                            else
                            {
                                object[] _parameters1 = { dom, domdetail, DLID, bCredit, ichkcredit };
                                Interaction.CallByName(objVoucher, "GetVoucherData", CallType.Method, _parameters1);
                                bInvCheckAll = true;
                                __dom.loadXML(dom.xml);
                                __domdetail.loadXML(domdetail.xml);
                                dom_platdis.loadXML(dom.xml);
                                domdetail_platdis.loadXML(domdetail.xml);
                            }
                            // The header is one z:row element. Its attributes below are the
                            // dispatch-note header fields, taken from the trade's sales order row.
                            IXMLDOMElement rowDom = dom.createElement("z:row");

                            rowDom.setAttribute("csvouchtype", "EB10");
                            // Ordinary and instalment sales use voucher type 05. Every other
                            // business type uses 06. The Init code chosen below (9 or 15) follows
                            // the same split.
                            rowDom.setAttribute("cvouchtype", (dr["cbustype"].ToString() == "普通销售" || dr["cbustype"].ToString() == "分期收款") ? "05" : "06");
                            rowDom.setAttribute("csocode", dr["cSOCode"].ToString());
                            // The dispatch date is the later of the operator's date and the sales
                            // order's approval date. This keeps the dispatch note from being dated
                            // before its order.
                            rowDom.setAttribute("ddate", Convert.ToDateTime(_objParam.LoginInfo.UserInfo.operDate).Date > Convert.ToDateTime(dr["dverifydate"]).Date ? _objParam.LoginInfo.UserInfo.operDate : Convert.ToDateTime(dr["dverifydate"]).ToShortDateString());
                            rowDom.setAttribute("cbustype", dr["cbustype"].ToString());                                     //根据单据交易方式
                            rowDom.setAttribute("cstcode", dr["cSTcode"].ToString());
                            rowDom.setAttribute("ccuscode", dr["ccuscode"].ToString());
                            rowDom.setAttribute("ccusname", dr["ccusname"].ToString());
                            rowDom.setAttribute("ccusperson", dr["ccusperson"].ToString());
                            rowDom.setAttribute("ccuspersoncode", dr["ccuspersoncode"].ToString());
                            rowDom.setAttribute("cdepcode", dr["cDepCode"].ToString());
                            rowDom.setAttribute("cshipaddress", dr["ccusoaddress"].ToString());
                            rowDom.setAttribute("caddcode", dr["caddcode"].ToString());
                            rowDom.setAttribute("csccode", dr["cSCCode"].ToString());
                            rowDom.setAttribute("cpersoncode", dr["cPersonCode"].ToString());
                            // The currency is fixed to the text "人民币" with exchange rate 1 for
                            // every note, whatever the sales order holds.
                            rowDom.setAttribute("cexch_name", "人民币");
                            rowDom.setAttribute("iexchrate", "1");
                            rowDom.setAttribute("itaxrate", dr["itaxrate"].ToString());
                            // cmaker is the login user's name, so the note records who ran the
                            // shipment.
                            rowDom.setAttribute("cmaker", _objParam.LoginInfo.UserInfo.UserName);
                            rowDom.setAttribute("cinvoicecompany", dr["cinvoicecompany"].ToString());                     //- 开票单位
                            rowDom.setAttribute("bmustbook", "0");
                            rowDom.setAttribute("cmemo", dr["cMemo"].ToString());                                          // 备注
                            // Single quotes in these text custom fields are doubled before they
                            // are set. cdefine4 and cdefine6 hold dates and are reformatted
                            // instead, and an empty value stays empty.
                            rowDom.setAttribute("cdefine1", dr["cDefine1"].ToString().Replace("'", "''"));                 // 表头自定义项1~16
                            rowDom.setAttribute("cdefine2", dr["cDefine2"].ToString().Replace("'", "''"));
                            rowDom.setAttribute("cdefine3", dr["cDefine3"].ToString().Replace("'", "''"));
                            rowDom.setAttribute("cdefine4", dr["cDefine4"].ToString() == "" ? "" : Convert.ToDateTime(dr["cDefine4"]).ToString(dpremodatedpredate));
                            rowDom.setAttribute("cdefine5", dr["cDefine5"].ToString().Replace("'", "''"));
                            rowDom.setAttribute("cdefine6", dr["cDefine6"].ToString() == "" ? "" : Convert.ToDateTime(dr["cDefine6"]).ToString(dpremodatedpredate));
                            rowDom.setAttribute("cdefine7", dr["cDefine7"].ToString().Replace("'", "''"));
                            rowDom.setAttribute("cdefine8", dr["cDefine8"].ToString().Replace("'", "''"));
                            rowDom.setAttribute("cdefine9", dr["cDefine9"].ToString().Replace("'", "''"));
                            rowDom.setAttribute("cdefine10", dr["cDefine10"].ToString().Replace("'", "''"));
                            rowDom.setAttribute("cdefine11", dr["cDefine11"].ToString().Replace("'", "''"));
                            rowDom.setAttribute("cdefine12", dr["cDefine12"].ToString().Replace("'", "''"));
                            rowDom.setAttribute("cdefine13", dr["cDefine13"].ToString().Replace("'", "''"));
                            rowDom.setAttribute("cdefine14", dr["cDefine14"].ToString().Replace("'", "''"));
                            rowDom.setAttribute("cdefine15", dr["cDefine15"].ToString().Replace("'", "''"));
                            rowDom.setAttribute("cdefine16", dr["cDefine16"].ToString().Replace("'", "''"));
                            rowDom.setAttribute("iswfcontrolled", "0");
                            rowDom.setAttribute("bcredit", "0");                                        //超客户信用额度标识（保存时计算）
                            rowDom.setAttribute("breturnflag", "0");                                    //退货单标识
                            rowDom.setAttribute("isale", "0");
                            rowDom.setAttribute("cebexpresscode", dr["cExpressCode"].ToString());       //cebexpresscode快递单号
                            rowDom.setAttribute("iebexpresscoid", dr["cExpressCoID"].ToString());       //iebexpresscoid --快递ID

                            // A template code of "0", empty or null leaves ivtid unset, so the
                            // component falls back to its own default print template.
                            if (dr["cShipShowTempCode"] != null && dr["cShipShowTempCode"] != System.DBNull.Value && dr["cShipShowTempCode"].ToString() != "0")
                                rowDom.setAttribute("ivtid", dr["cShipShowTempCode"].ToString());       //ivtid --发货单打印模版ID
                            // isinvoice true gives bnottogoldtax "0", and false gives "1".
                            // Convert.ToBoolean throws on DBNull, which fails the trade through
                            // the catch.
                            rowDom.setAttribute("bnottogoldtax", Convert.ToBoolean(dr["isinvoice"]) ? "0" : "1");     //不转增值税专票标识
                            rowDom.setAttribute("cebtrnumber", dr["cebtrnumber"].ToString());           //cebtrnumber --单据号
                            rowDom.setAttribute("cebbuyer", dr["cebbuyer"].ToString());                //cebbuyer --客户会员名
                            rowDom.setAttribute("cebbuyernote", dr["cebbuyernote"].ToString());         //cebbuyernote --买家留言
                            rowDom.setAttribute("ccontactname", dr["ccontactname"].ToString());        //ccontactname --联系人
                            rowDom.setAttribute("cebprovince", dr["cebprovince"].ToString());           //cebprovince --收件人网上订单的省份
                            rowDom.setAttribute("cebcity", dr["cebcity"].ToString());                  //cebcity --收货人城市
                            rowDom.setAttribute("cebdistrict", dr["cebdistrict"].ToString());           //cebdistrict --收货人区域
                            rowDom.setAttribute("cshipaddress", dr["ccusoaddress"].ToString());        //cshipaddress --收货人地址
                            rowDom.setAttribute("cmobilephone", dr["cmobilephone"].ToString());        // cmobilephone --手机号
                            rowDom.setAttribute("cinvoicecusname", dr["cinvoicecusname"].ToString());   // cinvoicecusname --开票单位-开票名称
                            rowDom.setAttribute("febweight", dr["iweight"].ToString());                // febweight --重量
                            // saveafterok is set only when the sales setting bOverStock allows
                            // negative stock.
                            if (bOverStock)
                                rowDom.setAttribute("saveafterok", "1");

                            // selectSingleNode("//rs:data") finds the data node of the header
                            // document. Appending the row there makes it the header that Save
                            // receives.
                            IXMLDOMNode nodes = dom.selectSingleNode("//rs:data");
                            nodes.appendChild(rowDom);
                            #endregion

                            bool isTbRow = false; //退补行标识
                            // Table 2 holds platform-discount lines with a positive adjust_fee.
                            // These go on a separate dispatch note built on a copy of the header
                            // with an empty invoice name.
                            if (dtDispHvSubParam != null && dtDispHvSubParam.Rows.Count > 0)
                            {
                                #region 复制表头，清空开票名称
                                // The copy is taken after the header is complete, so the second
                                // note shares every header value except the invoice name, which is
                                // emptied.
                                dom_platdis.loadXML(dom.xml);
                                // get_item(0) assumes the header row appended above is present in
                                // dom.
                                dom_platdis.getElementsByTagName("z:row").get_item(0).attributes.getNamedItem("cinvoicecusname").nodeValue = "";
                                #endregion

                                #region 子订单交易方式-默认的销售业务数据处理
                                // This loop uses the same resume index, match flag and row counter
                                // (irowsdispozhv, isChild, irows) as the main order-line loop
                                // below. Rows added here advance the shared irowno sequence, so
                                // the main rows are numbered after them.
                                for (int i = irowsdispozhv; i < dtDispHvSubParam.Rows.Count; i++)
                                {
                                    irows += 1;
                                    rowParent = dtDispHvSubParam.Rows[i];
                                    if (rowParent["ID"].ToString() != dr["ID"].ToString())
                                    {
                                        if (isChild == true)
                                        {
                                            irowsdispozhv = i;
                                            break;
                                        }
                                        continue;
                                    }

                                    isChild = true;

                                    IXMLDOMElement rowparentDom = domdetail_platdis.createElement("z:row");
                                    rowparentDom.setAttribute("bsaleprice", "1");
                                    rowparentDom.setAttribute("cinvcode", rowParent["cInvCode"].ToString());
                                    rowparentDom.setAttribute("cinvname", rowParent["cInvName"].ToString());
                                    rowparentDom.setAttribute("cwhcode", rowParent["cWhCode"].ToString());

                                    rowparentDom.setAttribute("igrouptype", rowParent["igrouptype"].ToString());
                                    rowparentDom.setAttribute("cgroupcode", rowParent["cgroupcode"].ToString());


                                    // Unlike the main loop, this loop keeps each row's warehouse
                                    // even for service items, except that a bundle parent still
                                    // gets an empty one. It never marks a row as 退补 and sets no
                                    // fretailsettleamount. Money and quantity are worked out the
                                    // same way as in the main loop.
                                    timoney = Convert.ToDecimal(rowParent["payment"]) - Convert.ToDecimal(rowParent["refund_fee"]);
                                    iquantity = Convert.ToDecimal(rowParent["num"]) - Convert.ToDecimal(rowParent["refund_num"]);
                                    if (rowParent["igrouptype"].ToString() != "0")
                                    {
                                        iquantity = (Convert.ToDecimal(rowParent["num"]) - Convert.ToDecimal(rowParent["refund_num"])) * Convert.ToDecimal(rowParent["iebrate"]);
                                    }
                                    if (rowParent["itaxrate"] != null && rowParent["itaxrate"] != System.DBNull.Value)
                                        itaxrate = Convert.ToDecimal(rowParent["itaxrate"]);
                                    else
                                        itaxrate = 0;
                                    itax = Math.Round(timoney * ((itaxrate) / (100 + (itaxrate))), 2);

                                    iquotedprice = timoney - itax;


                                    // This follows the same rule as the main order-line loop:
                                    // stored amounts are reused for unrefunded lines or when the
                                    // net totals still match. Otherwise the line is re-priced from
                                    // the net figures.
                                    if (rowParent["crefundstate"].ToString() == "0" || (timoney == Convert.ToDecimal(rowParent["isum"]) && iquantity == Convert.ToDecimal(rowParent["iquantity"])))
                                    {
                                        //没有退款的订单，或者完全退款类型一致时使用原本的价税计算方法
                                        rowparentDom.setAttribute("iquantity", Convert.ToDecimal(rowParent["iquantity"]).ToString());
                                        // inum is written only when the sales order row has one.
                                        if (rowParent["inum"] != null && rowParent["inum"].ToString() != "")
                                            rowparentDom.setAttribute("inum", Convert.ToDecimal(rowParent["inum"]).ToString());
                                        rowparentDom.setAttribute("cunitid", rowParent["cUnitID"].ToString());
                                        rowparentDom.setAttribute("iinvexchrate", rowParent["iinvexchrate"].ToString());
                                        rowparentDom.setAttribute("itaxrate", Convert.ToDecimal(rowParent["itaxrate"]).ToString());
                                        rowparentDom.setAttribute("iquotedprice", Convert.ToDecimal(rowParent["iquotedprice"]).ToString());
                                        rowparentDom.setAttribute("iunitprice", Convert.ToDecimal(rowParent["iunitprice"]).ToString());
                                        rowparentDom.setAttribute("itaxunitprice", Convert.ToDecimal(rowParent["itaxunitprice"]).ToString());
                                        rowparentDom.setAttribute("imoney", Convert.ToDecimal(rowParent["imoney"]).ToString());
                                        rowparentDom.setAttribute("itax", Convert.ToDecimal(rowParent["itax"]).ToString());
                                        rowparentDom.setAttribute("isum", Convert.ToDecimal(rowParent["isum"]).ToString());
                                        rowparentDom.setAttribute("idiscount", Convert.ToDecimal(rowParent["idiscount"]).ToString());
                                        rowparentDom.setAttribute("inatunitprice", Convert.ToDecimal(rowParent["inatunitprice"]).ToString());
                                        rowparentDom.setAttribute("inatmoney", Convert.ToDecimal(rowParent["inatmoney"]).ToString());
                                        rowparentDom.setAttribute("inattax", Convert.ToDecimal(rowParent["inattax"]).ToString());
                                        rowparentDom.setAttribute("inatsum", Convert.ToDecimal(rowParent["inatsum"]).ToString());
                                        rowparentDom.setAttribute("inatdiscount", Convert.ToDecimal(rowParent["inatdiscount"]).ToString());
                                        rowparentDom.setAttribute("kl", Convert.ToDecimal(rowParent["kl"]).ToString());
                                        rowparentDom.setAttribute("kl2", Convert.ToDecimal(rowParent["kl2"]).ToString());
                                    }
                                    else
                                    {
                                        //平台发货的订单。其子分单退款后发货，需要按照退款的比例计算发货，即将金额和数量按照比例折算乘积。
                                        rowparentDom.setAttribute("iquantity", iquantity.ToString());
                                        if (rowParent["inum"] != null && rowParent["inum"].ToString() != "" && rowParent["iinvexchrate"] != null)
                                        {
                                            // When the conversion rate is zero, inum equals
                                            // iquantity. This avoids dividing by zero.
                                            if (Convert.ToDecimal(rowParent["iinvexchrate"]) != 0)
                                                rowparentDom.setAttribute("inum", (iquantity / Convert.ToDecimal(rowParent["iinvexchrate"])).ToString());
                                            else
                                                rowparentDom.setAttribute("inum", iquantity.ToString());
                                        }
                                        rowparentDom.setAttribute("cunitid", rowParent["cUnitID"].ToString());
                                        rowparentDom.setAttribute("iinvexchrate", rowParent["iinvexchrate"].ToString());
                                        rowparentDom.setAttribute("itaxrate", Convert.ToDecimal(rowParent["itaxrate"]).ToString());
                                        rowparentDom.setAttribute("iquotedprice", Convert.ToDecimal(rowParent["iquotedprice"]).ToString());
                                        // A zero net quantity sets the three unit prices to 0, so
                                        // the divisions in the other branch never see a zero
                                        // divisor.
                                        if (iquantity == 0) //计算发货数整体为0时存货单价得出为0，以免被除数为0
                                        {
                                            rowparentDom.setAttribute("iunitprice", "0");
                                            rowparentDom.setAttribute("itaxunitprice", "0");
                                            rowparentDom.setAttribute("inatunitprice", "0");
                                        }
                                        else
                                        {
                                            rowparentDom.setAttribute("iunitprice", (iquotedprice / iquantity).ToString());
                                            rowparentDom.setAttribute("itaxunitprice", (timoney / iquantity).ToString());
                                            rowparentDom.setAttribute("inatunitprice", (iquotedprice / iquantity).ToString());
                                        }
                                        rowparentDom.setAttribute("imoney", iquotedprice.ToString());
                                        rowparentDom.setAttribute("itax", itax.ToString());
                                        rowparentDom.setAttribute("isum", timoney.ToString());
                                        // The discount is the quoted price times the shipped
                                        // quantity, less the net payment, as on the main note.
                                        rowparentDom.setAttribute("idiscount", (Convert.ToDecimal(rowParent["iquotedprice"]) * iquantity - timoney).ToString());
                                        rowparentDom.setAttribute("inatmoney", iquotedprice.ToString());
                                        rowparentDom.setAttribute("inattax", itax.ToString());
                                        rowparentDom.setAttribute("inatsum", timoney.ToString());
                                        rowparentDom.setAttribute("inatdiscount", (Convert.ToDecimal(rowParent["iquotedprice"]) * iquantity - timoney).ToString());
                                        // kl falls back to 100 when the quoted price or the
                                        // quantity is zero, as on the main note.
                                        if (Convert.ToDecimal(rowParent["iquotedprice"]) == 0 || iquantity == 0)//除数-被除数不能为0
                                            rowparentDom.setAttribute("kl", "100");
                                        else
                                            rowparentDom.setAttribute("kl", (timoney * 100 / (Convert.ToDecimal(rowParent["iquotedprice"]) * iquantity)).ToString());
                                        rowparentDom.setAttribute("kl2", Convert.ToDecimal(rowParent["kl2"]).ToString());
                                    }
                                    rowparentDom.setAttribute("cfree1", rowParent["cFree1"].ToString());
                                    rowparentDom.setAttribute("cfree2", rowParent["cFree2"].ToString());
                                    rowparentDom.setAttribute("cfree3", rowParent["cFree3"].ToString());
                                    rowparentDom.setAttribute("cfree4", rowParent["cFree4"].ToString());
                                    rowparentDom.setAttribute("cfree5", rowParent["cFree5"].ToString());
                                    rowparentDom.setAttribute("cfree6", rowParent["cFree6"].ToString());
                                    rowparentDom.setAttribute("cfree7", rowParent["cFree7"].ToString());
                                    rowparentDom.setAttribute("cfree8", rowParent["cFree8"].ToString());
                                    rowparentDom.setAttribute("cfree9", rowParent["cFree9"].ToString());
                                    rowparentDom.setAttribute("cfree10", rowParent["cFree10"].ToString());
                                    rowparentDom.setAttribute("cdefine22", rowParent["cDefine22"].ToString().Replace("'", "''"));
                                    rowparentDom.setAttribute("cdefine23", rowParent["cDefine23"].ToString().Replace("'", "''"));
                                    rowparentDom.setAttribute("cdefine24", rowParent["cDefine24"].ToString().Replace("'", "''"));
                                    rowparentDom.setAttribute("cdefine25", rowParent["cDefine25"].ToString().Replace("'", "''"));
                                    rowparentDom.setAttribute("cdefine26", rowParent["cDefine26"].ToString().Replace("'", "''"));
                                    rowparentDom.setAttribute("cdefine27", rowParent["cDefine27"].ToString().Replace("'", "''"));
                                    rowparentDom.setAttribute("cdefine28", rowParent["cDefine28"].ToString().Replace("'", "''"));
                                    rowparentDom.setAttribute("cdefine29", rowParent["cDefine29"].ToString().Replace("'", "''"));
                                    rowparentDom.setAttribute("cdefine30", rowParent["cDefine30"].ToString().Replace("'", "''"));
                                    rowparentDom.setAttribute("cdefine31", rowParent["cDefine31"].ToString().Replace("'", "''"));
                                    rowparentDom.setAttribute("cdefine32", rowParent["cDefine32"].ToString().Replace("'", "''"));
                                    rowparentDom.setAttribute("cdefine33", rowParent["cDefine33"].ToString().Replace("'", "''"));
                                    rowparentDom.setAttribute("cdefine34", rowParent["cDefine34"].ToString().Replace("'", "''"));
                                    rowparentDom.setAttribute("cdefine35", rowParent["cDefine35"].ToString().Replace("'", "''"));
                                    rowparentDom.setAttribute("cdefine36", rowParent["cDefine36"].ToString() == "" ? "" : Convert.ToDateTime(rowParent["cDefine36"]).ToString(dpremodatedpredate));
                                    rowparentDom.setAttribute("cdefine37", rowParent["cDefine37"].ToString() == "" ? "" : Convert.ToDateTime(rowParent["cDefine37"]).ToString(dpremodatedpredate));



                                    // Both order-code attributes take the trade's sales order
                                    // code. The line links back to its sales order row through
                                    // isosid and iorderrowno.
                                    rowparentDom.setAttribute("cordercode", dr["cSOCode"].ToString());                          //订单号
                                    rowparentDom.setAttribute("csocode", dr["cSOCode"].ToString());                          //订单号
                                    rowparentDom.setAttribute("isosid", rowParent["iSOsID"].ToString());
                                    rowparentDom.setAttribute("iorderrowno", rowParent["iRowNo"].ToString());
                                    rowparentDom.setAttribute("memo", dr["seller_memo"].ToString());
                                    rowparentDom.setAttribute("editprop", "A");
                                    rowparentDom.setAttribute("irowno", irows.ToString());
                                    rowparentDom.setAttribute("bgift", rowParent["bgift"].ToString());


                                    // bInvNeedQMCheck answers "是" or "否" for the item and the
                                    // customer. It is called once per row, including every bundle
                                    // child.
                                    rowparentDom.setAttribute("bqaneedcheck", bInvNeedQMCheck(loginInfo, rowParent["cInvCode"].ToString(), dr["ccuscode"].ToString()));

                                    #region 需求跟踪
                                    // Only rows whose stored idemandtype is 4 carry demand
                                    // tracking. The stored cdemandcode is written to both
                                    // cdemandcode and cdemandid.
                                    if (rowParent["idemandtype"] != System.DBNull.Value && Convert.ToInt32(rowParent["idemandtype"]) == 4)
                                    {
                                        rowparentDom.setAttribute("idemandtype", "4");
                                        rowparentDom.setAttribute("cdemandmemo", "电商订单交易编号");
                                        rowparentDom.setAttribute("cdemandcode", rowParent["cdemandcode"].ToString());
                                        rowparentDom.setAttribute("cdemandid", rowParent["cdemandcode"].ToString());
                                    }
                                    #endregion

                                    // A line without bundle children in table 1 goes through as
                                    // one row. Otherwise the parent row is followed by one row per
                                    // child component.
                                    if (!dicSubrows.ContainsKey(rowParent["iOrderID"].ToString()))
                                    {
                                        #region 子订单兼容单张发货和批量发货：对于单张发货还是保持分开的子订单（即使存在无仓库的母订单，也不再将子订单数据挂到母订单名下），发送也是分开的子订单
                                        // A line with no bundle children keeps its warehouse and
                                        // is marked as not being a bundle parent.
                                        rowparentDom.setAttribute("bptomodel", "否");
                                        IXMLDOMNode nodes2 = domdetail_platdis.selectSingleNode("//rs:data");
                                        nodes2.appendChild(rowparentDom);
                                        #endregion
                                    }
                                    else
                                    {
                                        // A bundle parent gets icalctype 0, an empty warehouse and
                                        // its cparentcode. One row for each child follows it.
                                        rowparentDom.setAttribute("icalctype", "0");
                                        rowparentDom.setAttribute("bptomodel", "是");
                                        rowparentDom.setAttribute("cwhcode", "");
                                        rowparentDom.setAttribute("cparentcode", rowParent["cparentcode"].ToString());
                                        IXMLDOMNode nodes2 = domdetail_platdis.selectSingleNode("//rs:data");
                                        nodes2.appendChild(rowparentDom);

                                        decimal parentqty = 0;
                                        foreach (DataRow subrow in dicSubrows[rowParent["iOrderID"].ToString()])
                                        {
                                            irows++;
                                            IXMLDOMElement rowDomSlave = domdetail_platdis.createElement("z:row");
                                            rowDomSlave.setAttribute("icalctype", "0");
                                            rowDomSlave.setAttribute("bptomodel", "否");
                                            rowDomSlave.setAttribute("cchildcode", subrow["cchildcode"].ToString());
                                            rowDomSlave.setAttribute("fchildqty", subrow["fchildqty"].ToString());
                                            rowDomSlave.setAttribute("fchildrate", subrow["fchildrate"].ToString());
                                            // Child quantity equals parent shipped quantity ×
                                            // fchildqty. For example, 4 × 3 = 12.
                                            parentqty = iquantity * Convert.ToDecimal(subrow["fchildqty"]); //组合数量增加


                                            rowDomSlave.setAttribute("bsaleprice", "1");
                                            rowDomSlave.setAttribute("cinvcode", subrow["cInvCode"].ToString());
                                            rowDomSlave.setAttribute("cinvname", subrow["cInvName"].ToString());
                                            rowDomSlave.setAttribute("cwhcode", subrow["cWhCode"].ToString());

                                            rowDomSlave.setAttribute("igrouptype", subrow["igrouptype"].ToString());
                                            rowDomSlave.setAttribute("cgroupcode", subrow["cgroupcode"].ToString());

                                            rowDomSlave.setAttribute("iquantity", parentqty.ToString());
                                            // A zero iinvexchrate makes this division throw
                                            // DivideByZeroException, which fails the trade. An
                                            // empty inum leaves the attribute unset.
                                            if (subrow["inum"].ToString() != "")
                                                rowDomSlave.setAttribute("inum", (parentqty / Convert.ToDecimal(subrow["iinvexchrate"])).ToString());

                                            rowDomSlave.setAttribute("cunitid", subrow["cUnitID"].ToString());
                                            rowDomSlave.setAttribute("iinvexchrate", subrow["iinvexchrate"].ToString());
                                            rowDomSlave.setAttribute("itaxrate", Convert.ToDecimal(subrow["itaxrate"]).ToString());

                                            //组合的平台订单计算的子件没有分单，不重新计算
                                            rowDomSlave.setAttribute("iquotedprice", "0");
                                            rowDomSlave.setAttribute("iunitprice", "0");
                                            rowDomSlave.setAttribute("itaxunitprice", "0");
                                            rowDomSlave.setAttribute("imoney", "0");
                                            rowDomSlave.setAttribute("itax", "0");
                                            rowDomSlave.setAttribute("isum", "0");
                                            rowDomSlave.setAttribute("idiscount", "0");
                                            rowDomSlave.setAttribute("inatunitprice", "0");
                                            rowDomSlave.setAttribute("inatmoney", "0");
                                            rowDomSlave.setAttribute("inattax", "0");
                                            rowDomSlave.setAttribute("inatsum", "0");
                                            rowDomSlave.setAttribute("inatdiscount", "0");
                                            rowDomSlave.setAttribute("kl", "100");
                                            rowDomSlave.setAttribute("kl2", Convert.ToDecimal(subrow["kl2"]).ToString());
                                            rowDomSlave.setAttribute("cfree1", subrow["cFree1"].ToString());
                                            rowDomSlave.setAttribute("cfree2", subrow["cFree2"].ToString());
                                            rowDomSlave.setAttribute("cfree3", subrow["cFree3"].ToString());
                                            rowDomSlave.setAttribute("cfree4", subrow["cFree4"].ToString());
                                            rowDomSlave.setAttribute("cfree5", subrow["cFree5"].ToString());
                                            rowDomSlave.setAttribute("cfree6", subrow["cFree6"].ToString());
                                            rowDomSlave.setAttribute("cfree7", subrow["cFree7"].ToString());
                                            rowDomSlave.setAttribute("cfree8", subrow["cFree8"].ToString());
                                            rowDomSlave.setAttribute("cfree9", subrow["cFree9"].ToString());
                                            rowDomSlave.setAttribute("cfree10", subrow["cFree10"].ToString());
                                            rowDomSlave.setAttribute("cdefine22", subrow["cDefine22"].ToString().Replace("'", "''"));
                                            rowDomSlave.setAttribute("cdefine23", subrow["cDefine23"].ToString().Replace("'", "''"));
                                            rowDomSlave.setAttribute("cdefine24", subrow["cDefine24"].ToString().Replace("'", "''"));
                                            rowDomSlave.setAttribute("cdefine25", subrow["cDefine25"].ToString().Replace("'", "''"));
                                            rowDomSlave.setAttribute("cdefine26", subrow["cDefine26"].ToString().Replace("'", "''"));
                                            rowDomSlave.setAttribute("cdefine27", subrow["cDefine27"].ToString().Replace("'", "''"));
                                            rowDomSlave.setAttribute("cdefine28", subrow["cDefine28"].ToString().Replace("'", "''"));
                                            rowDomSlave.setAttribute("cdefine29", subrow["cDefine29"].ToString().Replace("'", "''"));
                                            rowDomSlave.setAttribute("cdefine30", subrow["cDefine30"].ToString().Replace("'", "''"));
                                            rowDomSlave.setAttribute("cdefine31", subrow["cDefine31"].ToString().Replace("'", "''"));
                                            rowDomSlave.setAttribute("cdefine32", subrow["cDefine32"].ToString().Replace("'", "''"));
                                            rowDomSlave.setAttribute("cdefine33", subrow["cDefine33"].ToString().Replace("'", "''"));
                                            rowDomSlave.setAttribute("cdefine34", subrow["cDefine34"].ToString().Replace("'", "''"));
                                            rowDomSlave.setAttribute("cdefine35", subrow["cDefine35"].ToString().Replace("'", "''"));
                                            rowDomSlave.setAttribute("cdefine36", subrow["cDefine36"].ToString() == "" ? "" : Convert.ToDateTime(subrow["cDefine36"]).ToString(dpremodatedpredate));
                                            rowDomSlave.setAttribute("cdefine37", subrow["cDefine37"].ToString() == "" ? "" : Convert.ToDateTime(subrow["cDefine37"]).ToString(dpremodatedpredate));

                                            rowDomSlave.setAttribute("cordercode", subrow["cSOCode"].ToString());                          //订单号
                                            rowDomSlave.setAttribute("csocode", subrow["cSOCode"].ToString());                          //订单号
                                            rowDomSlave.setAttribute("isosid", subrow["iSOsID"].ToString());
                                            rowDomSlave.setAttribute("iorderrowno", subrow["iRowNo"].ToString());
                                            rowDomSlave.setAttribute("editprop", "A");
                                            rowDomSlave.setAttribute("irowno", irows.ToString());
                                            rowDomSlave.setAttribute("bgift", subrow["bgift"].ToString());
                                            rowDomSlave.setAttribute("bqaneedcheck", bInvNeedQMCheck(loginInfo, subrow["cInvCode"].ToString(), dr["ccuscode"].ToString()));

                                            #region 需求跟踪

                                            if (subrow["idemandtype"] != System.DBNull.Value && Convert.ToInt32(subrow["idemandtype"]) == 4)
                                            {
                                                rowDomSlave.setAttribute("idemandtype", "4");
                                                rowDomSlave.setAttribute("cdemandmemo", "电商订单交易编号");
                                                rowDomSlave.setAttribute("cdemandcode", subrow["cdemandcode"].ToString());
                                                rowDomSlave.setAttribute("cdemandid", subrow["cdemandcode"].ToString());
                                            }
                                            #endregion
                                            IXMLDOMNode nodes_platdis_mutil = domdetail_platdis.selectSingleNode("//rs:data");
                                            nodes_platdis_mutil.appendChild(rowDomSlave);
                                        }
                                    }
                                }
                                #endregion
                            }

                            #region 订单行循环
                            // Scanning starts at irowsdispozhv, the position where the previous
                            // trade's rows ended. This relies on the detail rows being sorted by
                            // sales order ID, as the query's order by sd.ID does. Once rows for
                            // this trade have been seen (isChild), the first row with another ID
                            // stores the resume position and ends the loop. Rows before the first
                            // match are skipped.
                            for (int i = irowsdispozhv; i < dtDispHvParam.Rows.Count; i++)
                            {
                                // The counter rises before the ID test. A row skipped for a
                                // different ID, or the row that ends the loop, therefore still
                                // uses up a number.
                                irows += 1;
                                rowParent = dtDispHvParam.Rows[i];
                                if (rowParent["ID"].ToString() != dr["ID"].ToString())
                                {
                                    if (isChild == true)
                                    {
                                        irowsdispozhv = i;
                                        break;
                                    }
                                    continue;
                                }
                                // From here the row belongs to this trade. isTbRow is reset so the
                                // flag from the previous row does not carry over.
                                isChild = true;
                                isTbRow = false;
                                IXMLDOMElement rowparentDom = domdetail.createElement("z:row");
                                rowparentDom.setAttribute("bsaleprice", "1");
                                rowparentDom.setAttribute("cinvcode", rowParent["cInvCode"].ToString());
                                rowparentDom.setAttribute("cinvname", rowParent["cInvName"].ToString());
                                // Service items and items flagged by bInvType get an empty
                                // warehouse, so these lines are not tied to any warehouse.
                                rowparentDom.setAttribute("cwhcode", (Convert.ToBoolean(rowParent["bService"]) || Convert.ToBoolean(rowParent["bInvType"])) ? "" : rowParent["cWhCode"].ToString());

                                rowparentDom.setAttribute("igrouptype", rowParent["igrouptype"].ToString());
                                rowparentDom.setAttribute("cgroupcode", rowParent["cgroupcode"].ToString());


                                // timoney is the net amount paid for the line. For example,
                                // payment 120 with refund_fee 20 gives 100.
                                timoney = Convert.ToDecimal(rowParent["payment"]) - Convert.ToDecimal(rowParent["refund_fee"]);
                                // The shipped quantity is the ordered amount less the refunded
                                // amount. When the inventory group type is not 0, it is converted
                                // by the shop unit rate iebrate. For example, num 5 with
                                // refund_num 2 gives 3. With iebrate 10 that becomes 30 in the
                                // inventory's base unit.
                                iquantity = Convert.ToDecimal(rowParent["num"]) - Convert.ToDecimal(rowParent["refund_num"]);
                                if (rowParent["igrouptype"].ToString() != "0")
                                {
                                    iquantity = (Convert.ToDecimal(rowParent["num"]) - Convert.ToDecimal(rowParent["refund_num"])) * Convert.ToDecimal(rowParent["iebrate"]);
                                }
                                if (rowParent["itaxrate"] != null && rowParent["itaxrate"] != System.DBNull.Value)
                                    itaxrate = Convert.ToDecimal(rowParent["itaxrate"]);
                                else
                                    itaxrate = 0;
                                // Tax is split out of a tax-inclusive amount. For example, timoney
                                // 113 at itaxrate 13 gives 113 × 13 / 113 = 13.00 tax, leaving 100
                                // as the pre-tax amount. With a missing rate, itaxrate is 0 and
                                // all of timoney is pre-tax.
                                itax = Math.Round(timoney * ((itaxrate) / (100 + (itaxrate))), 2);

                                iquotedprice = timoney - itax;


                                // The stored sales order amounts are reused when the line has no
                                // refund state. They are also reused when the net payment and net
                                // quantity still equal the stored isum and iquantity. Otherwise
                                // the row is re-priced from what is actually shipped.
                                if (rowParent["crefundstate"].ToString() == "0" || (timoney == Convert.ToDecimal(rowParent["isum"]) && iquantity == Convert.ToDecimal(rowParent["iquantity"])))
                                {
                                    //没有退款的订单，或者完全退款类型一致时使用原本的价税计算方法
                                    rowparentDom.setAttribute("iquantity", Convert.ToDecimal(rowParent["iquantity"]).ToString());
                                    // On this path all quantities, prices, tax, discounts and kl
                                    // are copied unchanged from the sales order row. inum is
                                    // written only when that row has a value for it.
                                    if (rowParent["inum"] != null && rowParent["inum"].ToString() != "")
                                        rowparentDom.setAttribute("inum", Convert.ToDecimal(rowParent["inum"]).ToString());
                                    rowparentDom.setAttribute("cunitid", rowParent["cUnitID"].ToString());
                                    rowparentDom.setAttribute("iinvexchrate", rowParent["iinvexchrate"].ToString());
                                    rowparentDom.setAttribute("itaxrate", Convert.ToDecimal(rowParent["itaxrate"]).ToString());
                                    rowparentDom.setAttribute("iquotedprice", Convert.ToDecimal(rowParent["iquotedprice"]).ToString());
                                    rowparentDom.setAttribute("iunitprice", Convert.ToDecimal(rowParent["iunitprice"]).ToString());
                                    rowparentDom.setAttribute("itaxunitprice", Convert.ToDecimal(rowParent["itaxunitprice"]).ToString());
                                    rowparentDom.setAttribute("imoney", Convert.ToDecimal(rowParent["imoney"]).ToString());
                                    rowparentDom.setAttribute("itax", Convert.ToDecimal(rowParent["itax"]).ToString());
                                    rowparentDom.setAttribute("isum", Convert.ToDecimal(rowParent["isum"]).ToString());
                                    rowparentDom.setAttribute("idiscount", Convert.ToDecimal(rowParent["idiscount"]).ToString());
                                    rowparentDom.setAttribute("inatunitprice", Convert.ToDecimal(rowParent["inatunitprice"]).ToString());
                                    rowparentDom.setAttribute("inatmoney", Convert.ToDecimal(rowParent["inatmoney"]).ToString());
                                    rowparentDom.setAttribute("inattax", Convert.ToDecimal(rowParent["inattax"]).ToString());
                                    rowparentDom.setAttribute("inatsum", Convert.ToDecimal(rowParent["inatsum"]).ToString());
                                    rowparentDom.setAttribute("inatdiscount", Convert.ToDecimal(rowParent["inatdiscount"]).ToString());
                                    rowparentDom.setAttribute("kl", Convert.ToDecimal(rowParent["kl"]).ToString());
                                    rowparentDom.setAttribute("kl2", Convert.ToDecimal(rowParent["kl2"]).ToString());
                                }
                                else
                                {
                                    //平台发货的订单。其子分单退款后发货，需要按照退款的比例计算发货，即将金额和数量按照比例折算乘积。
                                    rowparentDom.setAttribute("iquantity", iquantity.ToString());
                                    if (rowParent["inum"] != null && rowParent["inum"].ToString() != "" && rowParent["iinvexchrate"] != null)
                                    {
                                        if (Convert.ToDecimal(rowParent["iinvexchrate"]) != 0)
                                            rowparentDom.setAttribute("inum", (iquantity / Convert.ToDecimal(rowParent["iinvexchrate"])).ToString());
                                        else
                                            rowparentDom.setAttribute("inum", iquantity.ToString());
                                    }
                                    rowparentDom.setAttribute("cunitid", rowParent["cUnitID"].ToString());
                                    rowparentDom.setAttribute("iinvexchrate", rowParent["iinvexchrate"].ToString());
                                    rowparentDom.setAttribute("itaxrate", Convert.ToDecimal(rowParent["itaxrate"]).ToString());
                                    rowparentDom.setAttribute("iquotedprice", Convert.ToDecimal(rowParent["iquotedprice"]).ToString());
                                    // When the net quantity is zero, the unit prices are set to 0
                                    // so the divisions below never divide by zero. Postage and
                                    // discount lines stay "正常". Any other zero-quantity line
                                    // becomes a "退补" (refund supplement) row with no warehouse, so
                                    // it moves no stock.
                                    if (iquantity == 0) //计算发货数整体为0时存货单价得出为0，以免被除数为0
                                    {
                                        rowparentDom.setAttribute("iunitprice", "0");
                                        rowparentDom.setAttribute("itaxunitprice", "0");
                                        rowparentDom.setAttribute("inatunitprice", "0");
                                        if (rowParent["isPostFee"].ToString() == "1" || rowParent["isDiscount"].ToString() == "1")
                                        {
                                            rowparentDom.setAttribute("itb", "正常");
                                            isTbRow = false;
                                        }
                                        else
                                        {
                                            rowparentDom.setAttribute("itb", "退补");
                                            rowparentDom.setAttribute("cwhcode", "");
                                            isTbRow = true;
                                        }
                                    }
                                    else
                                    {
                                        // Unit prices come from the net totals. For example, a
                                        // pre-tax amount of 100 over 4 units gives an iunitprice
                                        // of 25. A tax-inclusive amount of 113 over 4 units gives
                                        // an itaxunitprice of 28.25.
                                        rowparentDom.setAttribute("iunitprice", (iquotedprice / iquantity).ToString());
                                        rowparentDom.setAttribute("itaxunitprice", (timoney / iquantity).ToString());
                                        rowparentDom.setAttribute("inatunitprice", (iquotedprice / iquantity).ToString());
                                        rowparentDom.setAttribute("itb", "正常");
                                    }
                                    // imoney and inatmoney take the pre-tax amount, itax and
                                    // inattax take the tax, and isum and inatsum take the
                                    // tax-inclusive total. For example, timoney 113 at 13% shows
                                    // 100, 13 and 113.
                                    rowparentDom.setAttribute("imoney", iquotedprice.ToString());
                                    rowparentDom.setAttribute("itax", itax.ToString());
                                    rowparentDom.setAttribute("isum", timoney.ToString());
                                    // The discount is the list value of the shipped quantity minus
                                    // the amount actually paid. For example, a quoted price of 50
                                    // × 2 units − 90 paid gives 10.
                                    rowparentDom.setAttribute("idiscount", (Convert.ToDecimal(rowParent["iquotedprice"]) * iquantity - timoney).ToString());
                                    rowparentDom.setAttribute("inatmoney", iquotedprice.ToString());
                                    rowparentDom.setAttribute("inattax", itax.ToString());
                                    rowparentDom.setAttribute("inatsum", timoney.ToString());
                                    rowparentDom.setAttribute("inatdiscount", (Convert.ToDecimal(rowParent["iquotedprice"]) * iquantity - timoney).ToString());
                                    // kl is the paid share of the list value, as a percentage. For
                                    // example, 90 × 100 / (50 × 2) = 90. It falls back to 100 when
                                    // either divisor factor is zero.
                                    if (Convert.ToDecimal(rowParent["iquotedprice"]) == 0 || iquantity == 0)//除数-被除数不能为0
                                        rowparentDom.setAttribute("kl", "100");
                                    else
                                        rowparentDom.setAttribute("kl", (timoney * 100 / (Convert.ToDecimal(rowParent["iquotedprice"]) * iquantity)).ToString());
                                    // kl2 is always copied from the sales order row, even when kl
                                    // is recomputed.
                                    rowparentDom.setAttribute("kl2", Convert.ToDecimal(rowParent["kl2"]).ToString());
                                }
                                rowparentDom.setAttribute("cfree1", rowParent["cFree1"].ToString());
                                rowparentDom.setAttribute("cfree2", rowParent["cFree2"].ToString());
                                rowparentDom.setAttribute("cfree3", rowParent["cFree3"].ToString());
                                rowparentDom.setAttribute("cfree4", rowParent["cFree4"].ToString());
                                rowparentDom.setAttribute("cfree5", rowParent["cFree5"].ToString());
                                rowparentDom.setAttribute("cfree6", rowParent["cFree6"].ToString());
                                rowparentDom.setAttribute("cfree7", rowParent["cFree7"].ToString());
                                rowparentDom.setAttribute("cfree8", rowParent["cFree8"].ToString());
                                rowparentDom.setAttribute("cfree9", rowParent["cFree9"].ToString());
                                rowparentDom.setAttribute("cfree10", rowParent["cFree10"].ToString());
                                rowparentDom.setAttribute("cdefine22", rowParent["cDefine22"].ToString().Replace("'", "''"));
                                rowparentDom.setAttribute("cdefine23", rowParent["cDefine23"].ToString().Replace("'", "''"));
                                rowparentDom.setAttribute("cdefine24", rowParent["cDefine24"].ToString().Replace("'", "''"));
                                rowparentDom.setAttribute("cdefine25", rowParent["cDefine25"].ToString().Replace("'", "''"));
                                rowparentDom.setAttribute("cdefine26", rowParent["cDefine26"].ToString().Replace("'", "''"));
                                rowparentDom.setAttribute("cdefine27", rowParent["cDefine27"].ToString().Replace("'", "''"));
                                rowparentDom.setAttribute("cdefine28", rowParent["cDefine28"].ToString().Replace("'", "''"));
                                rowparentDom.setAttribute("cdefine29", rowParent["cDefine29"].ToString().Replace("'", "''"));
                                rowparentDom.setAttribute("cdefine30", rowParent["cDefine30"].ToString().Replace("'", "''"));
                                rowparentDom.setAttribute("cdefine31", rowParent["cDefine31"].ToString().Replace("'", "''"));
                                rowparentDom.setAttribute("cdefine32", rowParent["cDefine32"].ToString().Replace("'", "''"));
                                rowparentDom.setAttribute("cdefine33", rowParent["cDefine33"].ToString().Replace("'", "''"));
                                rowparentDom.setAttribute("cdefine34", rowParent["cDefine34"].ToString().Replace("'", "''"));
                                rowparentDom.setAttribute("cdefine35", rowParent["cDefine35"].ToString().Replace("'", "''"));
                                rowparentDom.setAttribute("cdefine36", rowParent["cDefine36"].ToString() == "" ? "" : Convert.ToDateTime(rowParent["cDefine36"]).ToString(dpremodatedpredate));
                                rowparentDom.setAttribute("cdefine37", rowParent["cDefine37"].ToString() == "" ? "" : Convert.ToDateTime(rowParent["cDefine37"]).ToString(dpremodatedpredate));

                                rowparentDom.setAttribute("cordercode", dr["cSOCode"].ToString());                          //订单号
                                rowparentDom.setAttribute("csocode", dr["cSOCode"].ToString());                          //订单号
                                rowparentDom.setAttribute("isosid", rowParent["iSOsID"].ToString());
                                rowparentDom.setAttribute("iorderrowno", rowParent["iRowNo"].ToString());
                                rowparentDom.setAttribute("memo", dr["seller_memo"].ToString());
                                rowparentDom.setAttribute("editprop", "A");
                                // irowno is this row's position on the note. The link to the order
                                // line is iorderrowno, which can differ from it.
                                rowparentDom.setAttribute("irowno", irows.ToString());
                                rowparentDom.setAttribute("bgift", rowParent["bgift"].ToString());
                                // The retail settlement amount is (offset − discount) − (refunded
                                // offset − refunded discount). For example, (100 − 10) − (20 − 2)
                                // = 72.
                                rowparentDom.setAttribute("fretailsettleamount", Convert.ToDecimal(rowParent["fStorageOffsetMoney"]) - Convert.ToDecimal(rowParent["fStorageDiscountMoney"]) - (Convert.ToDecimal(rowParent["fStorageRefundMoney"]) - Convert.ToDecimal(rowParent["fStorageDiscountRefundMoney"])));

                                rowparentDom.setAttribute("bqaneedcheck", bInvNeedQMCheck(loginInfo, rowParent["cInvCode"].ToString(), dr["ccuscode"].ToString()));

                                #region 需求跟踪
                                if (rowParent["idemandtype"] != System.DBNull.Value && Convert.ToInt32(rowParent["idemandtype"]) == 4)
                                {
                                    rowparentDom.setAttribute("idemandtype", "4");
                                    rowparentDom.setAttribute("cdemandmemo", "电商订单交易编号");
                                    rowparentDom.setAttribute("cdemandcode", rowParent["cdemandcode"].ToString());
                                    rowparentDom.setAttribute("cdemandid", rowParent["cdemandcode"].ToString());
                                }
                                #endregion

                                // A refund-supplement row (isTbRow) is always written as a plain
                                // row, even when its order line has bundle children. This keeps a
                                // zero-quantity row from expanding into child rows. isTbRow is
                                // reset at the start of each row.
                                if (isTbRow || !dicSubrows.ContainsKey(rowParent["iOrderID"].ToString()))
                                {
                                    rowparentDom.setAttribute("bptomodel", "否");
                                    IXMLDOMNode nodes2 = domdetail.selectSingleNode("//rs:data");
                                    nodes2.appendChild(rowparentDom);
                                }
                                else
                                {
                                    // A parent row with children is marked as a bundle parent
                                    // (bptomodel "是"). It has no warehouse, so stock moves only on
                                    // the child rows that follow it.
                                    rowparentDom.setAttribute("icalctype", "0");
                                    rowparentDom.setAttribute("bptomodel", "是");
                                    rowparentDom.setAttribute("cwhcode", "");
                                    rowparentDom.setAttribute("cparentcode", rowParent["cparentcode"].ToString());
                                    IXMLDOMNode nodes2 = domdetail.selectSingleNode("//rs:data");
                                    nodes2.appendChild(rowparentDom);

                                    decimal parentqty = 0;
                                    // The children are the table 1 rows grouped under this line's
                                    // iOrderID. Each child is written right after its parent and
                                    // advances irows.
                                    foreach (DataRow subrow in dicSubrows[rowParent["iOrderID"].ToString()])
                                    {
                                        irows++;
                                        IXMLDOMElement rowDomSlave = domdetail.createElement("z:row");
                                        rowDomSlave.setAttribute("icalctype", "0");
                                        rowDomSlave.setAttribute("bptomodel", "否");
                                        rowDomSlave.setAttribute("cchildcode", subrow["cchildcode"].ToString());
                                        rowDomSlave.setAttribute("fchildqty", subrow["fchildqty"].ToString());
                                        rowDomSlave.setAttribute("fchildrate", subrow["fchildrate"].ToString());
                                        // Each bundle child's quantity is the parent's shipped
                                        // quantity times the child's per-parent quantity. For
                                        // example, 3 parents × fchildqty 2 = 6. The inum below
                                        // divides this by the child's conversion rate, so 6 / 2 =
                                        // 3 in the auxiliary unit.
                                        parentqty = iquantity * Convert.ToDecimal(subrow["fchildqty"]); //组合数量增加


                                        rowDomSlave.setAttribute("bsaleprice", "1");
                                        rowDomSlave.setAttribute("cinvcode", subrow["cInvCode"].ToString());
                                        rowDomSlave.setAttribute("cinvname", subrow["cInvName"].ToString());
                                        rowDomSlave.setAttribute("cwhcode", subrow["cWhCode"].ToString());

                                        rowDomSlave.setAttribute("igrouptype", subrow["igrouptype"].ToString());
                                        rowDomSlave.setAttribute("cgroupcode", subrow["cgroupcode"].ToString());

                                        // The child's base quantity is the computed parentqty. The
                                        // quantity stored on the child's own sales order row is
                                        // not used.
                                        rowDomSlave.setAttribute("iquantity", parentqty.ToString());
                                        if (subrow["inum"].ToString() != "")
                                            rowDomSlave.setAttribute("inum", (parentqty / Convert.ToDecimal(subrow["iinvexchrate"])).ToString());

                                        rowDomSlave.setAttribute("cunitid", subrow["cUnitID"].ToString());
                                        rowDomSlave.setAttribute("iinvexchrate", subrow["iinvexchrate"].ToString());
                                        rowDomSlave.setAttribute("itaxrate", Convert.ToDecimal(subrow["itaxrate"]).ToString());

                                        // Bundle children carry no amounts. Price, tax and
                                        // discount stay with the parent row, and kl is fixed at
                                        // 100.
                                        rowDomSlave.setAttribute("iquotedprice", "0");
                                        rowDomSlave.setAttribute("iunitprice", "0");
                                        rowDomSlave.setAttribute("itaxunitprice", "0");
                                        rowDomSlave.setAttribute("imoney", "0");
                                        rowDomSlave.setAttribute("itax", "0");
                                        rowDomSlave.setAttribute("isum", "0");
                                        rowDomSlave.setAttribute("idiscount", "0");
                                        rowDomSlave.setAttribute("inatunitprice", "0");
                                        rowDomSlave.setAttribute("inatmoney", "0");
                                        rowDomSlave.setAttribute("inattax", "0");
                                        rowDomSlave.setAttribute("inatsum", "0");
                                        rowDomSlave.setAttribute("inatdiscount", "0");
                                        rowDomSlave.setAttribute("kl", "100");
                                        rowDomSlave.setAttribute("kl2", Convert.ToDecimal(subrow["kl2"]).ToString());
                                        rowDomSlave.setAttribute("cfree1", subrow["cFree1"].ToString());
                                        rowDomSlave.setAttribute("cfree2", subrow["cFree2"].ToString());
                                        rowDomSlave.setAttribute("cfree3", subrow["cFree3"].ToString());
                                        rowDomSlave.setAttribute("cfree4", subrow["cFree4"].ToString());
                                        rowDomSlave.setAttribute("cfree5", subrow["cFree5"].ToString());
                                        rowDomSlave.setAttribute("cfree6", subrow["cFree6"].ToString());
                                        rowDomSlave.setAttribute("cfree7", subrow["cFree7"].ToString());
                                        rowDomSlave.setAttribute("cfree8", subrow["cFree8"].ToString());
                                        rowDomSlave.setAttribute("cfree9", subrow["cFree9"].ToString());
                                        rowDomSlave.setAttribute("cfree10", subrow["cFree10"].ToString());
                                        rowDomSlave.setAttribute("cdefine22", subrow["cDefine22"].ToString().Replace("'", "''"));
                                        rowDomSlave.setAttribute("cdefine23", subrow["cDefine23"].ToString().Replace("'", "''"));
                                        rowDomSlave.setAttribute("cdefine24", subrow["cDefine24"].ToString().Replace("'", "''"));
                                        rowDomSlave.setAttribute("cdefine25", subrow["cDefine25"].ToString().Replace("'", "''"));
                                        rowDomSlave.setAttribute("cdefine26", subrow["cDefine26"].ToString().Replace("'", "''"));
                                        rowDomSlave.setAttribute("cdefine27", subrow["cDefine27"].ToString().Replace("'", "''"));
                                        rowDomSlave.setAttribute("cdefine28", subrow["cDefine28"].ToString().Replace("'", "''"));
                                        rowDomSlave.setAttribute("cdefine29", subrow["cDefine29"].ToString().Replace("'", "''"));
                                        rowDomSlave.setAttribute("cdefine30", subrow["cDefine30"].ToString().Replace("'", "''"));
                                        rowDomSlave.setAttribute("cdefine31", subrow["cDefine31"].ToString().Replace("'", "''"));
                                        rowDomSlave.setAttribute("cdefine32", subrow["cDefine32"].ToString().Replace("'", "''"));
                                        rowDomSlave.setAttribute("cdefine33", subrow["cDefine33"].ToString().Replace("'", "''"));
                                        rowDomSlave.setAttribute("cdefine34", subrow["cDefine34"].ToString().Replace("'", "''"));
                                        rowDomSlave.setAttribute("cdefine35", subrow["cDefine35"].ToString().Replace("'", "''"));
                                        rowDomSlave.setAttribute("cdefine36", subrow["cDefine36"].ToString() == "" ? "" : Convert.ToDateTime(subrow["cDefine36"]).ToString(dpremodatedpredate));
                                        rowDomSlave.setAttribute("cdefine37", subrow["cDefine37"].ToString() == "" ? "" : Convert.ToDateTime(subrow["cDefine37"]).ToString(dpremodatedpredate));

                                        // Child rows take the order code from their own sales
                                        // order row, not from the trade header.
                                        rowDomSlave.setAttribute("cordercode", subrow["cSOCode"].ToString());                          //订单号
                                        rowDomSlave.setAttribute("csocode", subrow["cSOCode"].ToString());                          //订单号
                                        rowDomSlave.setAttribute("isosid", subrow["iSOsID"].ToString());
                                        rowDomSlave.setAttribute("iorderrowno", subrow["iRowNo"].ToString());
                                        rowDomSlave.setAttribute("editprop", "A");
                                        rowDomSlave.setAttribute("irowno", irows.ToString());
                                        rowDomSlave.setAttribute("bgift", subrow["bgift"].ToString());
                                        rowDomSlave.setAttribute("bqaneedcheck", bInvNeedQMCheck(loginInfo, subrow["cInvCode"].ToString(), dr["ccuscode"].ToString()));

                                        #region 需求跟踪

                                        if (subrow["idemandtype"] != System.DBNull.Value && Convert.ToInt32(subrow["idemandtype"]) == 4)
                                        {
                                            rowDomSlave.setAttribute("idemandtype", "4");
                                            rowDomSlave.setAttribute("cdemandmemo", "电商订单交易编号");
                                            rowDomSlave.setAttribute("cdemandcode", subrow["cdemandcode"].ToString());
                                            rowDomSlave.setAttribute("cdemandid", subrow["cdemandcode"].ToString());
                                        }
                                        #endregion

                                        IXMLDOMNode nodes_mutil = domdetail.selectSingleNode("//rs:data");
                                        nodes_mutil.appendChild(rowDomSlave);
                                    }
                                }
                            }
                            #endregion
                            #endregion
                            // The main dispatch note is saved, then approved, then re-read. A
                            // failure at any step throws, and the catch rolls back this trade's
                            // ADODB transaction.
                            object outMsg = new object();
                            // Save receives the header and detail documents, with 0 as its third
                            // argument. A null or empty result string means the save went through.
                            object[] saveParam = { dom, domdetail, 0, outMsg };
                            string resSave = (string)Interaction.CallByName(objVoucher, "Save", CallType.Method, saveParam);
                            if (resSave != null && resSave != "")
                            {
                                string _errmgg = resSave;
                                // The credit and credit-date error nodes read here come from the
                                // dom passed to Save. Each node's cname and unpay values are
                                // appended to the returned message, so the logged error names the
                                // customer that blocked the save.
                                if (dom.selectNodes("//error/credit") != null && dom.selectNodes("//error/credit").length > 0)
                                {
                                    for (int r = 0; r < dom.selectNodes("//error/credit").length; r++)
                                    {
                                        // Each credit node's cname and unpay are added directly
                                        // after the message with no separator. For example, a
                                        // message M with a node for customer C and amount 500
                                        // reads M, C and 500 run together.
                                        _errmgg += dom.selectNodes("//error/credit").get_item(r).attributes.getNamedItem("cname").nodeValue + dom.selectNodes("//error/credit").get_item(r).attributes.getNamedItem("unpay").nodeValue.ToString();
                                    }
                                }
                                if (dom.selectNodes("//error/creditdate") != null && dom.selectNodes("//error/creditdate").length > 0)
                                {
                                    for (int n = 0; n < dom.selectNodes("//error/creditdate").length; n++)
                                    {
                                        _errmgg += dom.selectNodes("//error/creditdate").get_item(n).attributes.getNamedItem("cname").nodeValue + dom.selectNodes("//error/creditdate").get_item(n).attributes.getNamedItem("unpay").nodeValue.ToString();
                                    }
                                }

                                // The thrown text, made of the component's message plus the credit
                                // details, becomes this trade's log message in the catch.
                                throw new Exception(_errmgg);
                            }

                            #region 未完成发货单点击审核操作
                            // Approval runs right after a successful save. A rejection here, such
                            // as a credit check, also throws and undoes the saved note.
                            bool bverify = true;
                            // VerifyVouch receives the same dom that Save filled, so it approves
                            // the note that was just saved. bverify is passed as true.
                            object[] verifyVouchParam = { dom, bverify };
                            resSave = (string)Interaction.CallByName(objVoucher, "VerifyVouch", CallType.Method, verifyVouchParam);
                            if (resSave != null && resSave != "")
                            {
                                string _errmgg = resSave;
                                if (dom.selectNodes("//error/credit") != null && dom.selectNodes("//error/credit").length > 0)
                                {
                                    for (int r = 0; r < dom.selectNodes("//error/credit").length; r++)
                                    {
                                        _errmgg += dom.selectNodes("//error/credit").get_item(r).attributes.getNamedItem("cname").nodeValue + dom.selectNodes("//error/credit").get_item(r).attributes.getNamedItem("unpay").nodeValue.ToString();
                                    }
                                }
                                if (dom.selectNodes("//error/creditdate") != null && dom.selectNodes("//error/creditdate").length > 0)
                                {
                                    for (int n = 0; n < dom.selectNodes("//error/creditdate").length; n++)
                                    {
                                        _errmgg += dom.selectNodes("//error/creditdate").get_item(n).attributes.getNamedItem("cname").nodeValue + dom.selectNodes("//error/creditdate").get_item(n).attributes.getNamedItem("unpay").nodeValue.ToString();
                                    }
                                }

                                throw new Exception(_errmgg);
                            }
                            #endregion

                            // The dlid attribute on the header row after approval identifies the
                            // note just created. It is reloaded into dom through
                            // GetVoucherDataHead, so WriteBack reads the final dlid and cdlcode
                            // from it.
                            DLID = dom.getElementsByTagName("z:row").get_item(0).attributes.getNamedItem("dlid").text;
                            object[] objGetVoucher = { dom, DLID };
                            Interaction.CallByName(objVoucher, "GetVoucherDataHead", CallType.Method, objGetVoucher);

                            #region 销售发货单成功后发生会进行销售出库操作
                            // Add throws on a duplicate key, so each trade autoID can be counted
                            // only once. The dictionary's final count becomes SingleShipCount.
                            dicAutoIDDlid.Add((long)dr["autoID"], dom);

                            // The second note (dom_platdis) is saved and approved only when it
                            // holds rows. The same ADODB transaction covers both notes, so either
                            // both are kept or neither is.
                            if (dom_platdis.getElementsByTagName("z:row") != null && dom_platdis.getElementsByTagName("z:row").length > 0)
                            {
                                object[] saveParamSplit = { dom_platdis, domdetail_platdis, 0, outMsg };
                                // The second note uses the same component state and the same
                                // outMsg object as the first. It is saved only after the main note
                                // has been approved.
                                String resSaveSplit = (String)Interaction.CallByName(objVoucher, "Save", CallType.Method, saveParamSplit);
                                if (resSaveSplit != null && resSaveSplit != "")
                                {
                                    String _errmgg = resSaveSplit;
                                    if (dom_platdis.selectNodes("//error/credit") != null && dom_platdis.selectNodes("//error/credit").length > 0)
                                    {
                                        for (int r = 0; r < dom_platdis.selectNodes("//error/credit").length; r++)
                                        {
                                            _errmgg += dom_platdis.selectNodes("//error/credit").get_item(r).attributes.getNamedItem("cname").nodeValue + dom_platdis.selectNodes("//error/credit").get_item(r).attributes.getNamedItem("unpay").nodeValue.ToString();
                                        }
                                    }
                                    if (dom_platdis.selectNodes("//error/creditdate") != null && dom_platdis.selectNodes("//error/creditdate").length > 0)
                                    {
                                        for (int n = 0; n < dom_platdis.selectNodes("//error/creditdate").length; n++)
                                        {
                                            _errmgg += dom_platdis.selectNodes("//error/creditdate").get_item(n).attributes.getNamedItem("cname").nodeValue + dom_platdis.selectNodes("//error/creditdate").get_item(n).attributes.getNamedItem("unpay").nodeValue.ToString();
                                        }
                                    }
                                    throw new Exception(_errmgg);
                                }

                                #region 未完成发货单点击审核操作--------------------------
                                object[] verifyVouchParamSplit = { dom_platdis, bverify };
                                resSaveSplit = (String)Interaction.CallByName(objVoucher, "VerifyVouch", CallType.Method, verifyVouchParamSplit);
                                if (resSaveSplit != null && resSaveSplit != "")
                                {
                                    String _errmgg = resSaveSplit;
                                    if (dom_platdis.selectNodes("//error/credit") != null && dom_platdis.selectNodes("//error/credit").length > 0)
                                    {
                                        for (int r = 0; r < dom_platdis.selectNodes("//error/credit").length; r++)
                                        {
                                            _errmgg += dom_platdis.selectNodes("//error/credit").get_item(r).attributes.getNamedItem("cname").nodeValue + dom_platdis.selectNodes("//error/credit").get_item(r).attributes.getNamedItem("unpay").nodeValue.ToString();
                                        }
                                    }
                                    if (dom_platdis.selectNodes("//error/creditdate") != null && dom_platdis.selectNodes("//error/creditdate").length > 0)
                                    {
                                        for (int n = 0; n < dom_platdis.selectNodes("//error/creditdate").length; n++)
                                        {
                                            _errmgg += dom_platdis.selectNodes("//error/creditdate").get_item(n).attributes.getNamedItem("cname").nodeValue + dom_platdis.selectNodes("//error/creditdate").get_item(n).attributes.getNamedItem("unpay").nodeValue.ToString();
                                        }
                                    }
                                    throw new Exception(_errmgg);
                                }

                                // The second note's id is read the same way, and its header is
                                // reloaded into dom_platdis so WriteBack can write the second
                                // mapping row.
                                DLID = dom_platdis.getElementsByTagName("z:row").get_item(0).attributes.getNamedItem("dlid").text;
                                object[] objGetVoucherSplit = { dom_platdis, DLID };
                                Interaction.CallByName(objVoucher, "GetVoucherDataHead", CallType.Method, objGetVoucherSplit);


                                #endregion
                            }

                            // The shipping status is written back through the same ADODB
                            // connection before commit. The status update and the documents
                            // therefore commit or roll back together.
                            WriteBack((long)dr["autoid"], dom, dom_platdis, cn);
                            cn.CommitTrans();
                            #endregion
                        }
                        catch (Exception ex)
                        {
                            #region 异常处理
                            // A failure on one trade rolls back only that trade's transaction. The
                            // loop continues with the next trade. Each tid keeps only its first
                            // error message in dicErrLog.
                            cn.RollbackTrans();
                            // Dictionary.Remove returns false without throwing when the key is
                            // absent. This works whether the failure came before or after the Add.
                            dicAutoIDDlid.Remove((long)dr["autoID"]);
                            // SingleShipFCount is incremented here, on top of any count left by
                            // the filtering at the start of Do.
                            this.ObjParam.SingleShipFCount += 1;
                            if (!dicErrLog.ContainsKey(dr["tid"].ToString()))
                                dicErrLog.Add(dr["tid"].ToString(), ex.Message);
                            // Each errMsg line consists of the tid, the text "单张发货错误 ", the
                            // message and a newline, one line per failed trade.
                            errMsg += dr["tid"].ToString() + "单张发货错误 " + ex.Message + "\n";

                            // The logger also receives the stack trace, which the EB_ErrLog rows
                            // never contain.
                            LogHelper.Logger("[" + System.DateTime.Now.ToString() + "]订单单张发货错误：" + ex.Message + ex.StackTrace);
                            #endregion
                        }
                    }
                    // The counts are taken after the loop. Successes are trades whose notes were
                    // committed, and failures were added to one at a time in the catch.
                    cn.Close();
                    // Only trades that reached the Add and were not removed by the catch count as
                    // shipped. Trades skipped for having no lines count in neither figure.
                    this.ObjParam.SingleShipCount = dicAutoIDDlid.Count;

                    if (dicErrLog != null && dicErrLog.Count > 0)
                        WriteErrLog(dicErrLog);
                    #endregion

                    // The collected per-trade messages are handed back to the caller, and an empty
                    // string means that no trade failed inside the loop.
                    this.ObjParam.errMsg = errMsg;
                    // tradeDs is disposed only when at least one trade got as far as loading its
                    // detail tables. The remaining tables and collections are then disposed or
                    // cleared one by one.
                    if (dtDispHvParam != null)
                        tradeDs.Dispose();
                    if (dtDispShipParam != null)
                        dtDispShipParam.Dispose();
                    if (dtDispHvParam != null)
                        dtDispHvParam.Dispose();
                    if (dtDispHvSubParam != null)
                        dtDispHvSubParam.Dispose();
                    if (dicSubrows != null)
                        dicSubrows.Clear();
                    if (dicAutoIDDlid != null)
                        dicAutoIDDlid.Clear();
                    DateTime dtEnd = System.DateTime.Now;
                    TimeSpan ts = dtEnd.Subtract(dt);
                    // The closing log line gives the seconds elapsed since dt and the number of
                    // trades shipped.
                    msg = "**EB_Log[TradeShipBP-订单单张发货]：订单单张发货结束[" + System.DateTime.Now.ToString() + "]，用时[" + ts.TotalSeconds + "]秒，单张发货成功订单数量：[" + this.ObjParam.SingleShipCount + "]*****************";
                    LogHelper.Logger(msg);
                    // Each trade committed or rolled back on its own, so true only means the run
                    // finished. Check the counts for results.
                    return true;//事务提交上面已经提交，这里返回值控制较简单，返回true，否则返回值控制非常繁琐
                }
            }
            // This line is reached only when ShopID is not positive or AutoIDList is empty. No
            // counter has been changed at that point.
            return false;
        }
               
        #region private method
        /// <summary>
        /// Null or non-integer ids throw ArgumentException. Integer text in invariant culture,
        /// including a leading sign, is accepted.
        /// </summary>
        private static void EnsureNumericIDs(IEnumerable<string> ids)
        {
            foreach (string id in ids)
            {
                long value;
                // NumberStyles.Integer also allows surrounding white space, so " 12 " passes.
                // Values outside the long range, such as twenty nines, fail.
                if (id == null || !long.TryParse(id, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out value))
                    throw new ArgumentException("订单ID格式不正确：" + id);
            }
        }

        /// <summary>
        /// Each dot-separated part is bracket-quoted and empty parts are left empty. For example,
        /// "db..t" becomes "[db]..[t]".
        /// </summary>
        private static string QuoteTableName(string tableName)
        {
            // QuoteIdentifier wraps a name in brackets and doubles any closing bracket, so "a]b"
            // becomes "[a]]b]". The name is split at every dot first, so a single part never
            // contains a dot.
            SqlCommandBuilder builder = new SqlCommandBuilder();
            string[] parts = tableName.Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i].Length > 0)
                    parts[i] = builder.QuoteIdentifier(parts[i]);
            }
            return string.Join(".", parts);
        }

        /// <summary>
        /// 获取平台订单
        /// </summary>
        /// <param name="shopID"></param>
        /// <param name="tradeIDs"></param>
        /// <returns></returns>
        private DataSet GetTrade(long shopID, System.Collections.Generic.ICollection<string> tradeIDs)
        {
            // A null or empty id set returns null. The caller treats that as nothing to ship.
            if (tradeIDs == null || tradeIDs.Count == 0)
                return null;

            // Trades are joined to their sales order header through cSOID, so a trade without a
            // sales order returns no row. so.* supplies the header columns the dispatch note is
            // built from. A missing shop leaves cShipShowTempCode as DBNull.
            string sql = "";
            DataSet ds = null;

            // Held trades are dropped, and rows are ordered by sales order ID. The row-resume
            // logic in Do depends on this order matching the detail queries.
            sql = string.Format(@"select  t.tid,t.autoid,isnull(t.seller_memo,'') as seller_memo,s.cShipShowTempCode,so.*, t.cExpressCoID,t.cExpressCode,t.isinvoice,t.iweight from EB_Trade t inner join SO_SOMain so on t.cSOID = so.ID left join EB_Shop s on s.oid = t.cshopid where t.isHold <> 1 and " +
                "t.autoID in ({0}) order by ID;", string.Join(",", tradeIDs.ToArray()));

            // The ids were validated in Do before reaching this point, and they are joined
            // unquoted into the IN list.
            ds = SqlDB.ExecuteDataSet(this._objParam.LoginInfo.ConnectionStringForNet, sql);
            return ds;
        }

        /// <summary>
        /// 写入发货标志
        /// </summary>
        /// <param name="autoID">线上订单ID</param>
        /// <param name="dom">正常交易</param>
        /// <param name="dom_platdis">特殊交易</param>
        /// <param name="conn">数据库连接</param>
        private void WriteBack(long autoID, IXMLDOMDocument2 dom, IXMLDOMDocument2 dom_platdis, ADODB.Connection conn)
        {
            //sql 语句          
            StringBuilder sb = new StringBuilder();
            string sql = "";
            string sqlTemp = "";
            string dlid = "";
            string cdlcode = "";
            string action = "";
            IXMLDOMNode dataRow = null;
            // The first z:row of the reloaded header holds dlid and cdlcode. cdlcode has its
            // quotes doubled for the SQL literal, while dlid is placed in the SQL unquoted.
            dataRow = dom.getElementsByTagName("z:row").get_item(0);
            int iorder = 0, iRola = 0;
            dlid = dataRow.attributes.getNamedItem("dlid").text;
            cdlcode = dataRow.attributes.getNamedItem("cdlcode").text.Replace("'", "''");
            // Trades with no non-virtual items, or shipped by the platform (ECDeliver), go
            // straight to ShipConfirm and are marked uploaded. Others become Shipped.
            sql = "select count(1) from EB_Order o with(nolock) inner join EB_Item i with(nolock) on i.OID = o.cItemID where i.bVirtual = 0 and o.ParentID = " + autoID;
            sqlTemp = "select count(1) from EB_Trade with(nolock) where cShipMode = N'ECDeliver' and AutoID = " + autoID;
            // iorder counts the trade's lines whose item is not virtual, and iRola counts whether
            // the trade's cShipMode is ECDeliver. Both are read through SqlDB, outside the ADODB
            // transaction.
            iorder = (int)SqlDB.ExecuteScalar(this._objParam.LoginInfo.ConnectionStringForNet, sql);
            iRola = (int)SqlDB.ExecuteScalar(this._objParam.LoginInfo.ConnectionStringForNet, sqlTemp);
            if (iorder == 0 || iRola > 0)
            {
                // This branch also sets isupload to 1 and stamps dUploadTime. Its action text is
                // passed to the operation log call below.
                sb.Append("update eb_trade set dShipTime= getdate(), " +
                "sysstatus=N'ShipConfirm',isupload = 1,dUploadTime = getdate(),cShipCode=N'" + cdlcode + "',cShipID = " + dlid + " where autoID = " + autoID + ";");
                action = "发货确认-上传";
            }
            else
            {
                sb.Append("update eb_trade set dShipTime= getdate(), sysstatus=N'Shipped',cShipCode=N'" + cdlcode + "',cShipID = " + dlid + " where autoID = " + autoID + ";");
                action = "发货";
            }
            //手工发货记录dlid和cshipcode写入EB_TradeDispatchMapping
            sb.Append(" if not exists (select 1 from EB_TradeDispatchMapping where t_autoid=" + autoID + " and cshipid=" + dlid + ") insert into EB_TradeDispatchMapping(tid,t_autoid,ctradecode,cshipid,cShipCode,cshopid,cbustype) select tid,autoid,ctradecode," + dlid + ",'" + cdlcode + "',cshopid,isnull(cbustype,'普通销售') cbustype from eb_trade where autoid= " + autoID + ";");

            #region 记录发货线下订单的dlid和cshipcode
            // get_item returns null when the second note has no header row. In that case only the
            // main note is mapped.
            dataRow = dom_platdis.getElementsByTagName("z:row").get_item(0);
            if (dataRow != null)
            {
                dlid = dataRow.attributes.getNamedItem("dlid").text;
                cdlcode = dataRow.attributes.getNamedItem("cdlcode").text.Replace("'", "''");
                // As for the main note, the mapping insert is skipped when a row for this trade
                // and dispatch id already exists, so repeating the write adds nothing. Both
                // inserts copy tid, autoid, ctradecode, cshopid and cbustype from eb_trade, with
                // cbustype defaulting to "普通销售".
                sb.Append(" if not exists (select 1 from EB_TradeDispatchMapping where t_autoid=" + autoID + " and cshipid=" + dlid + ") insert into EB_TradeDispatchMapping(tid,t_autoid,ctradecode,cshipid,cShipCode,cshopid,cbustype) select tid,autoid,ctradecode," + dlid + ",'" + cdlcode + "',cshopid,isnull(cbustype,'普通销售') cbustype from eb_trade where autoid= " + autoID + ";");

            }
            #endregion
            if (sb.Length > 0)
            {
                // The log procedure receives the trade autoID as the id, 'null' for the next two
                // arguments and '0' for the batch flag, where the batch route passes '1'. The user
                // name has its quotes doubled.
                sb.Append("exec EB_PROC_Operationlog  N'" + autoID.ToString() + "', 'null', N'null', '0', N'" + action + "', '" + (this._objParam.LoginInfo.UserInfo.UserName ?? "").Replace("'", "''") + "';");
                object objRowsAffectedbatch = null;



                // All updates run as one batch on the caller's ADODB connection. They therefore
                // belong to the caller's per-trade transaction.
                conn.Execute(sb.ToString(), out objRowsAffectedbatch, -1);


            }

        }

        /// <summary>
        /// 异常日志
        /// </summary>
        /// <param name="dicErrLog"></param>
        private void WriteErrLog(Dictionary<string, string> dicErrLog)
        {
            // All log rows go into one SQL batch. Keys and messages have their single quotes
            // doubled before they are placed in the literals.
            StringBuilder sbStr = new StringBuilder();
            foreach (string key in dicErrLog.Keys)
            {
                string InfoMessage = dicErrLog[key];
                // Only the text before "，详细错误如下" is kept, so detailed stack-like parts of
                // component errors are not stored. Split always returns at least one element.
                string[] message = System.Text.RegularExpressions.Regex.Split(InfoMessage, "，详细错误如下", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                if (message.Length > 0)
                {
                    InfoMessage = message[0];
                }
                // Keys may be one tid or a comma-joined id list. Each becomes one log row with the
                // action "发货".
                sbStr.Append("insert into EB_ErrLog (tid, cErrLog, cAction, time) values('" + key.Replace("'", "''") + "','" + InfoMessage.Trim().Replace("'", "''") + "', '发货' , getdate());");
            }
            if (sbStr.Length > 0)
            {
                // The batch runs through SqlDB on the .NET connection. On the per-trade route it
                // runs after the loop, so no per-trade rollback can remove these rows.
                SqlDB.ExecuteNonQuery(this._objParam.LoginInfo.ConnectionStringForNet, sbStr.ToString());
            }
        }


        /// <summary>
        /// 检查存货是否质保管理
        /// </summary>
        /// <param name="login">登录信息</param>
        /// <param name="cinvcode">商品编码</param>
        /// <param name="ccuscode">客户编码</param>
        /// <returns>返回是否质保</returns>
        private string bInvNeedQMCheck(U8Login.clsLogin login, string cinvcode, string ccuscode)
        {
            #region 质保期
            string result = "否";
            bool bAbnormal = false;
            // The quality-check flag is asked of the component only when the sales setting
            // bFHQACheck is on. Otherwise the result is always "否".
            if (EBPubClass.getSAAccInfomation("bFHQACheck"))
            {

                // A new check object is created on every call. The call passes the item code, the
                // customer code, the default check type and the login, and its boolean answer
                // becomes "是" or "否".
                clsIsCheck obj = new clsIsCheckClass();
                object[] _params = { cinvcode, ccuscode, QMCheckType.SA_QMCheck_Default, login };
                bAbnormal = (bool)Interaction.CallByName(obj, "IsCheck", CallType.Method, _params);

            }
            result = bAbnormal ? "是" : "否";
            return result;
            #endregion
        }
        /// <summary>
        /// Removes self-pickup trades from AutoIDList. It returns their tids joined by commas, or
        /// an empty string when there are none.
        /// </summary>
        private string RemovePickSelfTrade()
        {
            List<string> needRemoveTradeIDs = new List<string>();
            List<string> removeTradeIDs = new List<string>();
            // Self-pickup trades are found by autoid. Both their autoids (to remove) and their
            // tids (for the log key) are collected.
            DataSet ds = SqlDB.ExecuteDataSet(_objParam.LoginInfo.ConnectionStringForNet, "select autoid, tid from eb_trade where autoid in (" + string.Join(",", _objParam.AutoIDList.ToArray()) + ") and isPickSelf = 1 ");
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                // DataRow looks up column names without regard to case, so "autoID" reads the
                // autoid column of the query.
                needRemoveTradeIDs = EBPubClass.AsEnumerable(ds.Tables[0]).Select(p => p["autoID"].ToString()).ToList<string>();
                removeTradeIDs = EBPubClass.AsEnumerable(ds.Tables[0]).Select(p => p["tid"].ToString()).ToList<string>();
            }
            if (needRemoveTradeIDs.Count > 0)
            {
                string tid = string.Join(",", removeTradeIDs.ToArray());
                // The removed count is added to SingleShipFCount. The returned comma-joined tids
                // become a single error-log key.
                this.ObjParam.SingleShipFCount += needRemoveTradeIDs.Count;
                // Except also reduces repeated ids in AutoIDList to a single entry.
                IEnumerable<string> nss = _objParam.AutoIDList.Except(needRemoveTradeIDs);
                _objParam.AutoIDList = nss.ToList<string>();
                return tid;
            }
            else
                return "";
        }
        #region   需求跟踪
        /// <summary>
        /// 需求跟踪的生效
        /// </summary>
        /// <param name="keyCode"></param>
        /// <param name="keyName"></param>
        /// <returns></returns>
        private string CheckAddDemandArc(string keyCode, string keyName, string sDate, U8Login.clsLogin login)
        {
            // An empty return means the class already exists or was added. Every failure path
            // returns a message instead.
            string errors = "";
            try
            {

                //检查存在判断
                string sqlCheck = "SELECT cRClassCode from AA_RequirementClass where cRClassCode=N'" + (keyCode ?? "").Replace("'", "''") + "' and isnull(dstopdate,'9999-12-31') > '" + (sDate ?? "").Replace("'", "''") + "'";
                // The query finds a class with this code whose stop date, or a far-future default
                // when it has none, is later than sDate. If such a row exists, there is nothing to
                // add.
                object existingClass = SqlDB.ExecuteScalar(sqlCheck);
                if (existingClass != null && existingClass != System.DBNull.Value)
                    return errors;

                // The service object is created only when the existence check finds no class, so
                // an existing class never involves it.
                U8SrvTrans.IClsCommon pComn = new U8SrvTrans.IClsCommonClass();
                //封装XML串
                string xmlData = "";
                string sTag = "";
                string strout = "";

                // The login is held in an object variable because InitNew takes its argument by
                // reference as an object.
                object _login = login;
                // The service must initialise with the login before Add. A failure returns a
                // message instead of throwing.
                if (!pComn.InitNew(ref _login))
                {
                    errors = "电商订单生效时初始化需求分类号保存失败！";
                    pComn = null;
                    return errors;

                }


                // The code and name are escaped for the XML. An empty dstopdate leaves the class
                // open-ended.
                xmlData = "<aa_requirementclass><crclasscode>" + System.Security.SecurityElement.Escape(keyCode) + "</crclasscode><crclassname>" + System.Security.SecurityElement.Escape(keyName) + "</crclassname><dstopdate></dstopdate></aa_requirementclass>";
                sTag = "aa_requirementclass";
                // Add takes the XML, the tag and the output text by reference. When Add reports
                // failure, strout supplies the reason that goes into the returned message.
                if (!pComn.Add(ref xmlData, ref sTag, ref strout))
                {
                    errors = "电商订单生效时需求分类号增加失败，错误原因:" + strout;
                    pComn = null;
                    return errors;
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes the returned message. The caller treats a non-empty string
                // as failure.
                errors = ex.Message;
            }
            return errors;
        }
        #endregion


        #endregion
    }
}
