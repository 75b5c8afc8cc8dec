/*
 * Ships a batch of e-commerce trades by merging trades that share a group key onto common dispatch
 * vouchers. Do checks and narrows the trade IDs in ObjParam, can run promotion matching into two
 * work tables, and then takes one of two paths. The set-based path stages rows in session temp
 * tables and lets stored procedures build the vouchers inside one SqlTransaction. The per-group
 * path builds voucher XML for each group, saves and verifies it through late-bound COM objects,
 * and calls WriteBack, each group in its own ADODB transaction. Results come back only through
 * ObjParam's ID list, counters and errMsg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Globalization;
using Microsoft.VisualBasic;
using SelsaRo.U8.EB.BusinessDB;
using System.Text.RegularExpressions;
using System.Data.SqlClient;
using ADODB;
using Interop.UFArcCO;
using U8SrvTrans;


namespace SelsaRo.U8.OrderCenter.BusinessProcess
{

    /// <summary>
    /// Handles one merge-ship request. The caller fills ObjParam and then calls Do. Besides the two
    /// property backing fields the instance holds no state, so every count and message a caller
    /// needs is read back from ObjParam after Do returns.
    /// </summary>
    public class TradeMergeShipBP
    {
        
        /// <summary>
        /// Serves as both input and output of Do. ShopID, AutoIDList, LoginInfo, User_Token and
        /// TempTableName are read from it. AutoIDList is replaced as trades are rejected, and
        /// SingleShipCount, SingleShipFCount and errMsg are written back into it.
        /// </summary>
        private ObjParam _objParam;
        private bool _isSysRequest;


        /// <summary>
        /// 业务参数
        /// </summary>
        public ObjParam ObjParam
        {
            get { return _objParam; }
            set { _objParam = value; }
        }

        /// <summary>
        /// 是否平台发起操作
        /// </summary>
        public bool IsSysRequest
        {
            get { return _isSysRequest; }
            set { _isSysRequest = value; }
        }

        /// <summary>
        /// 合并发货
        /// </summary>
        public bool Do()
        {
            // Guard clauses. A non-positive shop ID or an empty ID list ends the call with false
            // before any database work. CheckAutoIDs then throws on the first ID that is not a
            // plain integer. The IDs are joined into SQL IN lists throughout this method, so this
            // check must stay ahead of every query.
            if (_objParam.ShopID <= 0) return false;
            if(this.ObjParam.AutoIDList.Count == 0) return false;
            CheckAutoIDs(this.ObjParam.AutoIDList);

            // Looks up the shop's platform code. A missing shop row yields a null scalar and takes
            // the same throwing branch as the rejected "udh" platform. Every later step can
            // therefore rely on the shop row existing.
            object udh = SqlDB.ExecuteScalar(this.ObjParam.LoginInfo.ConnectionStringForNet, "select cebplatform from eb_shop where oid = " + this.ObjParam.ShopID.ToString());
            // The comparison is case-insensitive because the value is lowered first, so "UDH" is
            // rejected as well.
            if (udh == null || udh.ToString().ToLower() == "udh")
            {
                throw new Exception("U订货平台订单不支持此种方式发货");
            }

            //发货出错原因
            string errMsg = "";
            // Writes the start-of-run log line with the requested count. beginTime is taken right
            // after it, and the closing log on the per-group path subtracts beginTime to report
            // elapsed seconds.
            string t = "**EB_Log[TradeMergeShipBP-合并发货]：" + "合并发货开始[" + System.DateTime.Now.ToString() + "]，合并发货订单数量：[" + this.ObjParam.AutoIDList.Count + "]" + "*****************";
            LogHelper.Logger(t);
            System.DateTime beginTime = System.DateTime.Now;
            // GetTrade fills dicMemoList, keyed by group key, on the per-group path only. It holds
            // each group's seller memos and buyer messages joined together, and becomes the
            // voucher head's cmemo.
            Dictionary<string, string> dicMemoList = new Dictionary<string, string>();

            // RemovePickSelfTrade has already taken self-pickup trades out of AutoIDList and added
            // them to SingleShipFCount. Here they are only written to the error log. If nothing is
            // left to ship, the call returns false.
            List<string> pickList = this.RemovePickSelfTrade();
            if (pickList != null && pickList.Count > 0)
            {
                this.WriteErrLog(pickList, "自提订单不允许手工发货。");
                if (this.ObjParam.AutoIDList.Count == 0) return false;
            }

            // GetHasNotSOTradeIDs returns the IDs whose generated sales order is missing or
            // unloaded. Those trades cannot be shipped, because both paths join each trade to
            // SO_SOMain and SO_SODetails.
            List<string> errList = new List<string>();
            List<string> errArray = new List<string>();
            errList = EBPubClass.GetHasNotSOTradeIDs(_objParam.AutoIDList, _objParam.LoginInfo.ConnectionStringForNet, ref errArray);
            if (errList.Count > 0)
            {
                // The rejected trades are logged with one shared message. SingleShipFCount is set
                // to their count and AutoIDList keeps only the rest.
                this.WriteErrLog(errList, "电商订单生成的销售订单不存在，或已被卸载，无法发货。");

                this.ObjParam.SingleShipFCount = errList.Count;
                // Except yields distinct values, so duplicate IDs in AutoIDList collapse to one
                // entry here. For example, {5,7,7,9} minus {9} gives {5,7}.
                IEnumerable<string> lac = this.ObjParam.AutoIDList.Except(errList);
                this.ObjParam.AutoIDList = lac.ToList();

                // An empty list after filtering ends the call with false, so the expensive login
                // and voucher setup below runs only when at least one trade remains.
                if (this.ObjParam.AutoIDList.Count == 0) return false;
            }

            // mergeSql is a SQL expression over EB_Trade columns that produces the merge key.
            // Trades with equal keys land on one dispatch voucher. GetTrade, tes1 and the staged
            // rows all rely on this one expression, so a change affects every path.
            string mergeSql = EBPubClass.GetMergeGroupSql();

            // noChr is the configured seller-memo marker that keeps a trade out of any merge.
            // Single quotes are doubled because it is spliced into LIKE literals. An empty value
            // turns the opt-out off everywhere below.
            string noChr = EBPubClass.GetAccInfoStr("NoMergeChr").Replace("'", "''");

            // Rebuilds a login object from the caller's token. It is used for the local currency
            // of the voucher head, the period check, the COM voucher and system objects, the QM
            // check and demand-class creation.
            U8Login.clsLogin loginSA = new U8Login.clsLoginClass();

            loginSA.ConstructLogin(_objParam.User_Token);
            string _strLocalCurrency = EBPubClass.getLocalCurrency(loginSA, null);

            // The whole run stops with an exception when the sales module has already closed the
            // accounting month of the login's current date. Nothing has been written yet at this
            // point.
            if (EBPubClass.CheckAccountMonth(loginSA.CurDate.ToString(), loginSA) == false)
            {
                throw new Exception("当前会计月销售模块已经结账!");
            }


            // bPromoApp and eGroup record whether batch promotion matching found gifts, and for
            // which group keys. tes1 and tes2 are per-run work tables named by CreateRanTableName.
            // They are created only when bMergeJoinPromo is set, and they are dropped through
            // DropTable as the shipping paths finish.
            bool bPromoApp = false;
            List<string> eGroup = new List<string>();
            string tes1 = EBPubClass.CreateRanTableName("trade", this.ObjParam.LoginInfo);
            string tes2 = EBPubClass.CreateRanTableName("tradePromotion", this.ObjParam.LoginInfo);
            // Promotion matching runs only under the bMergeJoinPromo option. tes1 is first filled
            // with each eligible trade's autoid and group key, so the stored procedure can work
            // per group. Held trades and trades with bprepaid 2 are left out.
            if (EBPubClass.GetAccInfo("bMergeJoinPromo"))
            {
                if (noChr.Length == 0)
                {
                    // Without an opt-out marker, every eligible trade gets its computed merge key.
                    // SELECT INTO creates tes1 with this query's column types.
                    SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery("select autoid," + mergeSql + " as groupKey into " + tes1 + " from eb_trade where isHold <> 1  and isnull(bprepaid,0) <> 2 and autoid in (" + string.Join(",", this.ObjParam.AutoIDList.ToArray()) + ")");
                }
                else
                {
                    // With a marker, trades whose seller memo lacks it get the computed key first.
                    SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery("select autoid," + mergeSql + " as groupKey into " + tes1 + " from eb_trade where isHold <> 1  and isnull(bprepaid,0) <> 2 and isnull(seller_memo,'') not like '%" + noChr + "%' and autoid in (" + string.Join(",", this.ObjParam.AutoIDList.ToArray()) + ")");
                    // Marked trades are then added with their own autoid cast to text as the key,
                    // so each forms a group of one. SELECT INTO carries over an identity property
                    // of autoid to tes1. IDENTITY_INSERT must therefore be on to insert explicit
                    // autoid values, and it is switched off again in the same batch.
                    SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery("set identity_insert " + tes1 + " on insert into " + tes1 + "(autoid,groupKey) select autoid,cast(autoid as nvarchar) as groupKey from eb_trade where isHold <> 1 and isnull(bprepaid,0) <> 2 and isnull(seller_memo,'') like '%" + noChr + "%' and autoid in (" + string.Join(",", this.ObjParam.AutoIDList.ToArray()) + ") set identity_insert " + tes1 + " off");
                }

                // Runs EB_PROC_PromotionMergeCalc on a connection of its own, outside any shipping
                // transaction, and passes both work table names. Its 5-character Return output is
                // read as "true", "none" or failure. Five characters is enough for "false" as
                // well.
                SqlCommand sqlCmd = new SqlCommand();
                sqlCmd.Connection = new SqlConnection(this.ObjParam.LoginInfo.ConnectionStringForNet);
                sqlCmd.CommandTimeout = 0;  //设置等待时间无限长
                sqlCmd.CommandType = CommandType.StoredProcedure;
                sqlCmd.CommandText = "EB_PROC_PromotionMergeCalc";
                // The work tables are passed by name. The names go into NVarChar(100) parameters,
                // so they must stay within 100 characters.
                SqlParameter parameterTemp = SqlDB.BuildInParameter("tradeTemp", SqlDbType.NVarChar, 100, tes1);
                SqlParameter parameterPromotion = SqlDB.BuildInParameter("tradePromotion", SqlDbType.NVarChar, 100, tes2);
                SqlParameter oPromoParameter = SqlDB.BuildOutParameter("Return", SqlDbType.NVarChar, 5);
                sqlCmd.Parameters.Clear();
                sqlCmd.Parameters.Add(oPromoParameter);
                sqlCmd.Parameters.Add(parameterTemp);
                sqlCmd.Parameters.Add(parameterPromotion);
                sqlCmd.Connection.Open();
                sqlCmd.ExecuteNonQuery();
                // With "true", promotions apply. The distinct group keys the procedure left in
                // tes2 become eGroup, and later only those groups run the per-group gift step.
                if (oPromoParameter.Value != null && oPromoParameter.Value.ToString() == "true")
                {
                    bPromoApp = true;
                    sqlCmd.CommandType = CommandType.Text;
                    // This reuses the same open connection as a plain text command. The reader
                    // must be closed before the connection is.
                    sqlCmd.CommandText = "select distinct groupKey from " + tes2;
                    SqlDataReader sdr2 = sqlCmd.ExecuteReader();
                    while (sdr2.Read())
                    {
                        eGroup.Add(sdr2["groupKey"].ToString());
                    }
                    sdr2.Close();
                    sqlCmd.Connection.Close();
                }
                else if (oPromoParameter.Value != null && oPromoParameter.Value.ToString() == "none")
                {
                    bPromoApp = false;
                }
                else
                {
                    // Any other result aborts the batch before shipping. Every trade staged in
                    // tes1 gets an error-log row. All of AutoIDList is counted as failed and then
                    // cleared. Do still returns true, so callers must read the counters to see the
                    // outcome.
                    SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery("insert into EB_ErrLog (tid, cErrLog, cAction, time) select b.tid,N'批量匹配促销赠品失败导致合并发货不成功',N'确认',getdate() from " + tes1 + " a inner join eb_trade b on a.autoid = b.autoid");
                    this.ObjParam.SingleShipCount = 0;
                    this.ObjParam.SingleShipFCount = this.ObjParam.AutoIDList.Count;
                    this.ObjParam.AutoIDList = new List<string>();
                    return true;
                }
            }

            #region 非价税分离批量发货

            // The set-based path is chosen by the bBatchShip option. Rows for all trades are
            // staged in session temp tables, and stored procedures create the vouchers inside one
            // SqlTransaction on con2, so the batch succeeds or fails as a whole.
            if (EBPubClass.GetAccInfo("bBatchShip"))
            {
                string cShipTempCode = "";
                // Gets the dispatch display template code for the shop. It is passed to
                // usp_satodisp as vt_id. The shop row exists here because the platform lookup
                // above would have thrown otherwise.
                cShipTempCode = SqlDB.ExecuteScalar(this.ObjParam.LoginInfo.ConnectionStringForNet, "select cShipShowTempCode from eb_shop where oid = " + this.ObjParam.ShopID).ToString();
                SqlConnection con2 = new SqlConnection(this.ObjParam.LoginInfo.ConnectionStringForNet);
                con2.Open();
                // Every command below is enlisted in this transaction through cmd. Procedures that
                // run on cmd see the staged rows and write their results under it.
                SqlTransaction tr = con2.BeginTransaction();

                try
                {
                    #region 批量发货
                    // A single SqlCommand bound to con2 and tr carries every step. A # temp table
                    // lives only in the session that created it, so each step that reads or writes
                    // one must go through cmd.
                    SqlCommand cmd = new SqlCommand();
                    cmd.Connection = con2;
                    cmd.Transaction = tr;
                    if (cmd.Connection.State == ConnectionState.Closed) cmd.Connection.Open();
                    cmd.CommandTimeout = 0;  //设置等待时间无限长
                    cmd.CommandType = CommandType.Text;
                    // Creates #sotodisp empty: WHERE 1=2 makes SELECT INTO copy only the shape of
                    // the projected columns. The column list and types here must stay in step with
                    // the two INSERT statements further down, which name the same columns.
                    cmd.CommandText = "select cast(null as nvarchar(100)) as autoid, t.tid,sd.id,sd.isosid,o.cwhcode,o.ispostfee,o.isdiscount,cast(null as decimal(18,8)) as iqty,(o.payment - isnull(o.refund_fee,0)) as imoney,convert(nvarchar(200),null) as cgroupkey,convert(nvarchar(20),null) as csvouchtype,convert(nvarchar(20),null) as cvouchtype, convert(nvarchar(20),null) as cbustype, convert(nvarchar(20),null) as cexch_name,0 as bmustbook, 0 as iswfcontrolled, 0 as bcredit, 0 as breturnflag, 0 as isale, (case t.isinvoice when 1 then 0 else 1 end) as bnottogoldtax, sd.irowno, null as mergeid, CONVERT(nchar, CONVERT(money, so.ufts), 2) as corufts" + ",cast(null as datetime) as ddate" + ",t.csocode as cordercode" + ",sd.irowno as iorderrowno" + ",t.cExpressCoID as iebexpresscoid" + ",isnull(t.cExpressCode,N'') as cebexpresscode" + ",cast(null as int) as iCheck" + ",CONVERT(decimal(18, 6),null) as fretailsettleamount" +//零售核算
                        ",isnull(o.isEBPlatDiscount,0) as isEBPlatDiscount" + ",isnull(o.adjust_fee,0) as adjust_fee" + ",isnull(t.iweight,0.000) as iweight" + "  into #sotodisp" + " from eb_trade t inner join SO_SOMain so on t.csocode = so.csocode inner join eb_order o on t.autoid = o.parentid inner join SO_SODetails sd on o.autoID = sd.icorrowno and sd.ccorvouchtype = N'EB10' and isnull(sd.cchildcode,N'') = N'' where 1=2";
                    // #Errdesc is created empty in the same way. After each voucher procedure, any
                    // row in it means the batch failed, and its errdesc texts become the logged
                    // message.
                    cmd.CommandText += "select cast(null as nvarchar(1000)) as errdesc into #Errdesc where 1=2";

                    //销售订单转发货单
                    cmd.CommandText += "select a.DLID,b.iDLsID,convert(char,convert(money,a.ufts),2) as corufts" + ",b.cWhCode,cast(null as nvarchar(1000)) as autoid into #disptosaout from DispatchList a inner join DispatchLists b on a.DLID=b.DLID where 1 = 2";
                    // The three CREATE statements run as one batch, before any command that fills
                    // or reads the tables.
                    cmd.ExecuteNonQuery();


                    // When promotions matched, the gifts are applied to all groups at once inside
                    // the transaction, using the keys in tes2. Both "true" and "none" simply
                    // continue.
                    if (bPromoApp == true)
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandText = "EB_PROC_PromotionMergeExcuteBatch";
                        SqlParameter oParamShiopIDs = SqlDB.BuildInParameter("cshopid", SqlDbType.NVarChar, 50, this.ObjParam.ShopID.ToString());
                        SqlParameter oParamTable = SqlDB.BuildInParameter("cTable", SqlDbType.NVarChar, 100, tes2);
                        SqlParameter oParamAccID = SqlDB.BuildInParameter("cAcc_Id", SqlDbType.NVarChar, 10, this.ObjParam.LoginInfo.UserInfo.AccID);
                        SqlParameter oParamReturnID = SqlDB.BuildOutParameter("Return", SqlDbType.NVarChar, 5);
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add(oParamReturnID);
                        cmd.Parameters.Add(oParamShiopIDs);
                        cmd.Parameters.Add(oParamTable);
                        cmd.Parameters.Add(oParamAccID);
                        cmd.ExecuteNonQuery();
                        if (oParamReturnID.Value != null && oParamReturnID.Value.ToString() == "true")
                        {
                        }
                        else if (oParamReturnID.Value != null && oParamReturnID.Value.ToString() == "none")
                        {
                        }
                        else
                        {
                            // On failure the transaction is rolled back first. The error rows are
                            // then written through SqlDB, outside the rolled-back transaction, so
                            // they are kept. All trades count as failed, AutoIDList is emptied,
                            // the work tables are dropped and true is returned.
                            tr.Rollback();
                            tr = null;
                            SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery("insert into EB_ErrLog (tid, cErrLog, cAction, time) select b.tid,N'批量匹配促销赠品失败导致合并发货不成功',N'确认',getdate() from " + tes1 + " a inner join eb_trade b on a.autoid = b.autoid");
                            this.ObjParam.SingleShipCount = 0;
                            this.ObjParam.SingleShipFCount = this.ObjParam.AutoIDList.Count;
                            this.ObjParam.AutoIDList = new List<string>();
                            EBPubClass.DropTable(tes1, null, null);
                            EBPubClass.DropTable(tes2, null, null);
                            return true;
                        }
                    }

                    // checkGkey rebuilds the merge key for the aliased join by inserting "t."
                    // after every opening parenthesis, so it assumes every column reference in
                    // mergeSql directly follows a "(". For an expression like isnull(col,'') the
                    // result is isnull(t.col,''). With a marker, marked trades fall back to their
                    // autoid as key, just as in tes1.
                    string checkGkey = "";
                    if (noChr.Length == 0)
                        checkGkey = mergeSql.Replace("(", "(t.");
                    else
                        checkGkey = " case when isnull(t.seller_memo,N'') like '%" + noChr + "%' then cast(t.autoid as nvarchar) else " + mergeSql.Replace("(", "(t.") + " end ";
                    cmd.CommandType = CommandType.Text;
                    // Stages one row per ordinary sales order line (no child code) of every
                    // non-held requested trade, skipping order lines in refund state 3. Quantity
                    // is num minus refund_num, multiplied by the platform unit's rate when the
                    // inventory uses a unit group (rate defaults to 1). For example, num 3, refund
                    // 1 and rate 12 give 24. Amount is payment minus refund_fee.
                    cmd.CommandText = " insert into #sotodisp(autoid,tid, id, isosid, cwhcode,ispostfee,isdiscount, iqty, imoney,cgroupkey,csvouchtype,cvouchtype, cbustype, cexch_name, bmustbook,  iswfcontrolled, bcredit, breturnflag, isale, bnottogoldtax, irowno, mergeid, corufts" + ",ddate" + ",cordercode" + ",iorderrowno" + ",iebexpresscoid" + ",cebexpresscode" + ",iCheck" + ",fretailsettleamount" +//零售核算
                        ",isEBPlatDiscount" + ",adjust_fee" + ",iweight" + ") select t.autoid,t.tid,sd.id,sd.isosid,o.cwhcode,o.ispostfee,o.isdiscount,case when isnull(i.iGroupType, 0) = 0 then (o.num - isnull(o.refund_num,0)) else (o.num - isnull(o.refund_num,0)) * isnull(u.ichangrate,1) end as iqty,(o.payment - isnull(o.refund_fee,0)) as imoney," + checkGkey + " as cgroupkey,N'EB10' as csvouchtype,N'05' as cvouchtype, N'普通销售' as cbustype, N'人民币' as cexch_name,0 as bmustbook, 0 as iswfcontrolled, 0 as bcredit, 0 as breturnflag, 0 as isale, (case t.isinvoice when 1 then 0 else 1 end) as bnottogoldtax, sd.irowno, null as mergeid, CONVERT(nchar, CONVERT(money, so.ufts), 2) as corufts" + ",cast(null as datetime) as ddate" + ",t.csocode as cordercode" + ",sd.irowno as iorderrowno" + ",t.cExpressCoID as iebexpresscoid" + ",isnull(t.cExpressCode,N'') as cebexpresscode" + ",cast(null as int) as iCheck" + ",( isnull (o.fStorageOffsetMoney,0)- isnull(o.fStorageDiscountMoney,0) - (isnull(o.fStorageRefundMoney,0) - isnull(o.fStorageDiscountRefundMoney,0))) as  fretailsettleamount" +//零售核算
                        ",isnull(o.isEBPlatDiscount,0) as isEBPlatDiscount" + ",isnull(o.adjust_fee,0) as adjust_fee" + ",isnull(t.iweight,0.000) as iweight" +
                        "   from eb_trade t inner join SO_SOMain so on t.csocode = so.csocode inner join eb_order o on t.autoid = o.parentid inner join SO_SODetails sd on o.autoID = sd.icorrowno and sd.ccorvouchtype = N'EB10' and isnull(sd.cchildcode,N'') = N'' left join inventory i with(nolock) on sd.cInvCode = i.cInvCode left join eb_item ii with(nolock) on ii.oid = o.citemid left join ComputationUnit u with(nolock) on u.cComunitCode = ii.cebunitid " +
                        " where t.isHold <> 1 and isnull(o.cRefundState,0) <> 3 and t.autoID in (" + string.Join(",", this.ObjParam.AutoIDList.ToArray()) + ")";
                    // Stages the component rows of kit lines through EB_OrderSub. Their quantity
                    // is the parent quantity times fchildqty, so 2 kits with fchildqty 3 give 6.
                    // Their amount is fixed at 0 and fretailsettleamount is left null. Both
                    // INSERTs share checkGkey, so components carry their trade's group key.
                    cmd.CommandText += " insert into #sotodisp(autoid,tid,id, isosid, cwhcode,ispostfee,isdiscount, iqty, imoney,cgroupkey,csvouchtype,cvouchtype, cbustype, cexch_name, bmustbook,  iswfcontrolled, bcredit, breturnflag, isale, bnottogoldtax, irowno, mergeid, corufts" + ",ddate" + ",cordercode" + ",iorderrowno" + ",iebexpresscoid" + ",cebexpresscode" + ",iCheck" + ",isEBPlatDiscount" + ",adjust_fee" + ",iweight" + ") select t.autoid,t.tid,sd.id,sd.isosid,o.cwhcode,o.ispostfee,o.isdiscount,case when isnull(i.iGroupType, 0) = 0 then ((o.num - isnull(o.refund_num,0)) * sd.fchildqty) else (o.num - isnull(o.refund_num,0)) * isnull(u.ichangrate,1) * sd.fchildqty end as iqty,0 as imoney," + checkGkey + " as cgroupkey,N'EB10',N'05', N'普通销售', N'人民币',0 , 0 , 0 , 0 , 0 , (case t.isinvoice when 1 then 0 else 1 end) ,sd.irowno, null as mergeid, CONVERT(nchar, CONVERT(money, so.ufts), 2) as corufts" + ",cast(null as datetime) as ddate" + ",t.csocode" + ",sd.irowno" + ",t.cExpressCoID" + ",isnull(t.cExpressCode,N'')" + ",cast(null as int) as iCheck" + ",isnull(o.isEBPlatDiscount,0) as isEBPlatDiscount" + ",isnull(o.adjust_fee,0) as adjust_fee" + ",isnull(t.iweight,0.000) as iweight" +
                        " from eb_trade t inner join SO_SOMain so on t.csocode = so.csocode inner join eb_order o on t.autoid = o.parentid  inner join EB_OrderSub s  on o.autoid = s.parentid  inner join SO_SODetails sd on s.autoID = sd.icorrowno and sd.ccorvouchtype = N'EB10' and isnull(sd.cchildcode,N'') <> N'' left join inventory i with(nolock) on sd.cInvCode = i.cInvCode left join eb_item ii with(nolock) on ii.oid = o.citemid left join ComputationUnit u with(nolock) on u.cComunitCode = ii.cebunitid " +
                        " where t.isHold <> 1 and isnull(o.cRefundState,0) <> 3 and t.autoID in (" + string.Join(",", this.ObjParam.AutoIDList.ToArray()) + ")";
                    // Parent and component rows are written in one batch, so #sotodisp is complete
                    // before the stock check reads it.
                    cmd.ExecuteNonQuery();


                    //检查可用量的值，保存时被U8过掉，导致没有预警
                    if (!EBPubClass.GetAccInfo("bEBOverStock"))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandText = "usp_checkstockqty";
                        // Parameters are cleared because this procedure takes none, and the
                        // collection may still hold the promotion parameters added above.
                        cmd.Parameters.Clear();
                        cmd.ExecuteNonQuery();

                        cmd.CommandType = CommandType.Text;
                        cmd.CommandText = "select count(distinct tid) from #sotodisp where cgroupkey in (select cgroupkey from #sotodisp where isnull(iCheck,0) = 0)";
                        // Counts the distinct trades in groups that have a short row. For example,
                        // a group of three trades with one short line counts 3.
                        int n0 = (int)cmd.ExecuteScalar();
                        if (n0 > 0)
                        {
                            // Each affected trade gets one 可用量不足 (insufficient available quantity)
                            // log row. These log rows are written inside tr, so a later rollback
                            // of this batch removes them as well.
                            cmd.CommandText = "insert into EB_ErrLog (tid, cErrLog, cAction, time) select distinct tid,N'可用量不足',N'发货',getdate() from #sotodisp where cgroupkey in (select cgroupkey from #sotodisp where isnull(iCheck,0) = 0) ";
                            cmd.ExecuteNonQuery();
                            this.ObjParam.SingleShipFCount = n0;
                            // All rows of the rejected groups are deleted, so usp_satodisp never
                            // sees a partial group.
                            cmd.CommandText = " delete from #sotodisp where cgroupkey in (select cgroupkey from #sotodisp where isnull(iCheck,0) = 0) ";
                            cmd.ExecuteNonQuery();
                            // Counts the rows left with iCheck 1 or null. If none remain, the
                            // transaction is committed so the log rows are kept, every requested
                            // trade is counted as failed, and Do returns false.
                            cmd.CommandText = "select count(1) from #sotodisp where isnull(iCheck,1) = 1";
                            n0 = (int)cmd.ExecuteScalar();
                            if (n0 <= 0)
                            {
                                this.ObjParam.SingleShipFCount = this.ObjParam.AutoIDList.Count;
                                tr.Commit();
                                return false;
                            }
                        }
                    }

                    // usp_satodisp builds dispatch vouchers from the staged rows. It receives the
                    // account, user, operating date and the shop's template code, with RemoteId
                    // fixed at "00". These parameter objects are added again for usp_disptosaout,
                    // so their names and sizes have to suit both procedures.
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "usp_satodisp";
                    SqlParameter paramRemoteID = SqlDB.BuildInParameter("RemoteId", SqlDbType.NVarChar, 10, "00");
                    SqlParameter paramAccID = SqlDB.BuildInParameter("cAcc_Id", SqlDbType.NVarChar, 10, this.ObjParam.LoginInfo.UserInfo.AccID);
                    SqlParameter paramUserName = SqlDB.BuildInParameter("username", SqlDbType.NVarChar, 100, this.ObjParam.LoginInfo.UserInfo.UserName);
                    // operDate is passed as text in an NVarChar(10) parameter, so it is expected
                    // in a 10-character date form.
                    SqlParameter paramddate = SqlDB.BuildInParameter("ddate", SqlDbType.NVarChar, 10, this.ObjParam.LoginInfo.UserInfo.operDate);
                    SqlParameter paramvt_id = SqlDB.BuildInParameter("vt_id", SqlDbType.NVarChar, 10, cShipTempCode);
                    // Clear detaches earlier SqlParameter objects. A parameter can belong to only
                    // one collection at a time, and this is what lets the same objects be added
                    // again below.
                    cmd.Parameters.Clear();
                    cmd.Parameters.Add(paramRemoteID);
                    cmd.Parameters.Add(paramAccID);
                    cmd.Parameters.Add(paramUserName);
                    cmd.Parameters.Add(paramddate);
                    cmd.Parameters.Add(paramvt_id);
                    cmd.ExecuteNonQuery();
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "select count(*) from #Errdesc";
                    // Any row in #Errdesc fails the whole batch, even if only one trade caused it.
                    int n = (int)cmd.ExecuteScalar();
                    if (n > 0)
                    {
                        // The messages are joined, each ended with "。". The reader is closed
                        // before Rollback because the connection cannot run another command while
                        // a reader is open on it.
                        cmd.CommandText = "select errdesc from #Errdesc";
                        string errMessage = "";
                        SqlDataReader dr = cmd.ExecuteReader();
                        while (dr.Read())
                        {
                            errMessage += dr[0].ToString() + "。";
                        }
                        dr.Close();
                        tr.Rollback();
                        tr = null;
                        // Every requested trade counts as failed. One log row is written with the
                        // comma-joined ID list as its key, through the dictionary overload of
                        // WriteErrLog, after the rollback so it is kept.
                        this.ObjParam.SingleShipFCount = this.ObjParam.AutoIDList.Count;
                        Dictionary<string, string> dicError = new Dictionary<string, string>();
                        dicError.Add(string.Join(",", this.ObjParam.AutoIDList.ToArray()), errMessage);
                        this.WriteErrLog(dicError);
                        EBPubClass.DropTable(tes1, null, null);
                        EBPubClass.DropTable(tes2, null, null);

                        return false;
                    }

                    #region 销售订单转发货单
                    // With the bCreateSaleOut option, the dispatch vouchers for these trades are
                    // also turned into sales-out vouchers within the same transaction.
                    if (EBPubClass.GetAccInfo("bCreateSaleOut"))
                    {
                        cmd.CommandType = CommandType.Text;
                        // #disptosaout takes each dispatch line found through eb_trade.cshipid
                        // that has a warehouse, is not a service or bInvType item and has no
                        // parent code, with its dispatch ufts formatted as text. DISTINCT keeps
                        // one row per line even when several merged trades point to the same
                        // dispatch.
                        cmd.CommandText = "insert into #disptosaout(DLID,iDLsID,corufts" +
                            ",cWhCode) select distinct a.DLID,b.iDLsID,convert(char,convert(money,a.ufts),2) as corufts" +
                            ",b.cWhCode  from DispatchList a inner join eb_trade t on a.dlid = t.cshipid inner join DispatchLists b on a.DLID=b.DLID and isnull(b.cwhcode,N'') <> N'' inner join inventory inv on b.cinvcode = inv.cinvcode and isnull(inv.bService,0) <> 1 and isnull(inv.bInvType ,0) <> 1 where t.isHold <> 1 and t.autoID in (" + string.Join(",", this.ObjParam.AutoIDList.ToArray()) + ") and isnull(b.cwhcode,N'') <> N''" + " and isnull(b.cparentcode,N'') = N''";
                        cmd.ExecuteNonQuery();

                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandText = "usp_disptosaout";
                        // vt_id is replaced by a new parameter carrying the fixed template code
                        // "87". The other four parameter objects are reused unchanged.
                        paramvt_id = SqlDB.BuildInParameter("vt_id", SqlDbType.NVarChar, 10, "87");
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add(paramRemoteID);
                        cmd.Parameters.Add(paramAccID);
                        cmd.Parameters.Add(paramUserName);
                        cmd.Parameters.Add(paramddate);
                        cmd.Parameters.Add(paramvt_id);
                        cmd.ExecuteNonQuery();
                        cmd.CommandType = CommandType.Text;
                        cmd.CommandText = "select count(*) from #Errdesc";
                        // Same #Errdesc check as after usp_satodisp. Because that check returned
                        // on any row, rows seen here come from usp_disptosaout.
                        n = (int)cmd.ExecuteScalar();
                        if (n > 0)
                        {
                            cmd.CommandText = "select errdesc from #Errdesc";
                            string errMessage = "";
                            SqlDataReader dr = cmd.ExecuteReader();
                            while (dr.Read())
                            {
                                errMessage += dr[0].ToString() + "。";
                            }
                            dr.Close();
                            tr.Rollback();
                            tr = null;
                            this.ObjParam.SingleShipFCount = this.ObjParam.AutoIDList.Count;
                            Dictionary<string, string> dicError2 = new Dictionary<string, string>();
                            dicError2.Add(string.Join(",", this.ObjParam.AutoIDList.ToArray()), errMessage);
                            this.WriteErrLog(dicError2);
                            EBPubClass.DropTable(tes1, null, null);
                            EBPubClass.DropTable(tes2, null, null);
                            return false;
                        }

                        // Writes the batch operation log with action 发货-出库 (ship and stock out).
                        // The id and tid parameters get the text "null", bBatch "1", and where a
                        // query text that selects the trades whose cshipid is among the staged
                        // dispatch vouchers.
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandText = "EB_PROC_Operationlog";
                        SqlParameter paramGid = SqlDB.BuildInParameter("id", SqlDbType.NVarChar, 20, "null");
                        SqlParameter paramTid = SqlDB.BuildInParameter("tid", SqlDbType.NVarChar, 20, "null");
                        // The where text must fit its declared 100-character parameter size.
                        // SqlClient cuts longer input strings to Size.
                        SqlParameter paramWhere = SqlDB.BuildInParameter("where", SqlDbType.NVarChar, 100, "select autoid " + " from eb_trade " + " where  cshipid in ( select  DLID from #disptosaout) ");
                        SqlParameter paramBatch = SqlDB.BuildInParameter("bBatch", SqlDbType.NVarChar, 10, "1");
                        SqlParameter paramaction = SqlDB.BuildInParameter("action", SqlDbType.NVarChar, 10, "发货-出库");
                        SqlParameter paramcUser = SqlDB.BuildInParameter("cUser", SqlDbType.NVarChar, 200, this.ObjParam.LoginInfo.UserInfo.UserName);
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add(paramGid);
                        cmd.Parameters.Add(paramTid);
                        cmd.Parameters.Add(paramWhere);
                        cmd.Parameters.Add(paramBatch);
                        cmd.Parameters.Add(paramaction);
                        cmd.Parameters.Add(paramcUser);
                        cmd.ExecuteNonQuery();
                    }
                    else
                    {
                        // Without sales-out generation, the operation log selects the trades
                        // straight from #sotodisp. It still holds only the rows that passed the
                        // stock check, and its action is plain 发货.
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandText = "EB_PROC_Operationlog";
                        SqlParameter paramGid = SqlDB.BuildInParameter("id", SqlDbType.NVarChar, 20, "null");
                        SqlParameter paramTid = SqlDB.BuildInParameter("tid", SqlDbType.NVarChar, 20, "null");
                        SqlParameter paramWhere = SqlDB.BuildInParameter("where", SqlDbType.NVarChar, 100, " select  autoid from  #sotodisp ");
                        SqlParameter paramBatch = SqlDB.BuildInParameter("bBatch", SqlDbType.NVarChar, 10, "1");
                        SqlParameter paramaction = SqlDB.BuildInParameter("action", SqlDbType.NVarChar, 10, "发货");
                        SqlParameter paramcUser = SqlDB.BuildInParameter("cUser", SqlDbType.NVarChar, 200, this.ObjParam.LoginInfo.UserInfo.UserName);
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add(paramGid);
                        cmd.Parameters.Add(paramTid);
                        cmd.Parameters.Add(paramWhere);
                        cmd.Parameters.Add(paramBatch);
                        cmd.Parameters.Add(paramaction);
                        cmd.Parameters.Add(paramcUser);
                        cmd.ExecuteNonQuery();
                    }
                    #endregion

                    // The success count is what remains after the failures counted so far. For
                    // example, 10 requested with 3 rejected for stock gives 7. Commit comes before
                    // the work tables are dropped, and DropTable runs outside tr.
                    this.ObjParam.SingleShipCount = this.ObjParam.AutoIDList.Count - this.ObjParam.SingleShipFCount;
                    tr.Commit();
                    EBPubClass.DropTable(tes1, null, null);
                    EBPubClass.DropTable(tes2, null, null);
                    return true;
                    #endregion
                }
                catch (SqlException ex)
                {
                    tr.Rollback();
                    tr = null;
                    this.ObjParam.SingleShipFCount = this.ObjParam.AutoIDList.Count;
                    Dictionary<string, string> dicError = new Dictionary<string, string>();
                    dicError.Add(string.Join(",", this.ObjParam.AutoIDList.ToArray()), ex.Message);
                    this.WriteErrLog(dicError);
                    EBPubClass.DropTable(tes1, null, null);
                    EBPubClass.DropTable(tes2, null, null);
                    return false;
                }
                finally
                {
                    // Closing con2 ends the session, which also removes #sotodisp, #Errdesc and
                    // #disptosaout.
                    con2.Close();
                }

            }
            #endregion
            else
            {
                // Per-group path. Each merge group becomes its own dispatch voucher, plus a second
                // voucher when it has positive-adjust platform-discount lines. The vouchers are
                // saved, verified and written back in the group's own ADODB transaction, so a
                // failing group leaves the others intact.
                Dictionary<string, string> dicSMemoList = new Dictionary<string, string>();
                Dictionary<string, string> dicBMsgList = new Dictionary<string, string>();
                #region 批量发货
                //存放分组的订单集合
                Dictionary<string, List<string>> listGroup = GetTrade(_objParam.ShopID, _objParam.AutoIDList, mergeSql, noChr, ref dicMemoList, ref dicSMemoList, ref dicBMsgList);
                if (listGroup == null || listGroup.Count == 0) return true;

                // Collects each saved main voucher DOM during the loop. It is cleared after the
                // loop.
                Dictionary<long, MSXML2.IXMLDOMDocument2> dicVouchs = new Dictionary<long, MSXML2.IXMLDOMDocument2>();
                string objMsg = string.Empty;
                // The voucher and system objects are created by ProgID and driven through
                // CallByName (late binding). The system object is initialised with the login. It
                // is then set to SA mode and CS use mode, with every customer, inventory,
                // department, person, stock, warehouse and order permission check off. bMaker and
                // bManualTrans are on and batch editing is off.
                object voucher = Interaction.CreateObject("VoucherCO_SA.ClsVoucherCO_SA");
                object syst = Interaction.CreateObject("USSAServer.clsSystem");
                Interaction.CallByName(syst, "Init", CallType.Method, loginSA, objMsg);
                Interaction.CallByName(syst, "cModeCode", CallType.Let, "SA");
                Interaction.CallByName(syst, "sUseMode2", CallType.Let, "CS");
                Interaction.CallByName(syst, "bAuth_Cus", CallType.Let, false);
                Interaction.CallByName(syst, "bAuth_Inv", CallType.Let, false);
                Interaction.CallByName(syst, "bAuth_Dep", CallType.Let, false);
                Interaction.CallByName(syst, "bAuth_Per", CallType.Let, false);
                Interaction.CallByName(syst, "bMaker", CallType.Let, true);
                Interaction.CallByName(syst, "bAuth_ST", CallType.Let, false);
                Interaction.CallByName(syst, "bAuth_Wh", CallType.Let, false);
                Interaction.CallByName(syst, "bAuth_Order", CallType.Let, false);
                Interaction.CallByName(syst, "bManualTrans", CallType.Let, true);
                Interaction.CallByName(syst, "bEditBatch", CallType.Let, false);
                // A single ADODB connection serves all groups. Each group opens and ends its own
                // transaction on it, and it is handed to the voucher object on every Init and to
                // WriteBack.
                ADODB.Connection conn = new ADODB.Connection();
                // mainRow, invTable, giftTable and subDic are reassigned for each group. After the
                // loop they hold the last group's data, which the cleanup releases.
                DataRow mainRow = null;
                DataTable invTable = null;
                DataTable giftTable = null;
                Dictionary<string, List<DataRow>> subDic = null;
                // Per-line working values. mPayment is the net payment and mNum the net quantity.
                // In the line loops mTaxprice receives the tax portion and mTax the amount without
                // tax.
                decimal mPayment = 0;
                decimal mTaxprice = 0;
                decimal mTax = 0;
                decimal mNum = 0;
                // bOverStock from the sales module options adds saveafterok="1" to every voucher
                // head. cExpressWeightBy decides whether the group weight is the maximum or the
                // sum of the trade weights.
                bool bCheckOverUseQty = EBPubClass.getSAAccInfomation("bOverStock");
                string sAccCode = EBPubClass.GetAccInfoStr("cExpressWeightBy");
                // bCangWei records that the empty voucher templates have been fetched once.
                // domtemp and dom2temp cache their XML so later groups copy it instead of calling
                // GetVoucherData again.
                bool bCangWei = false;
                MSXML2.IXMLDOMDocument2 domtemp = new MSXML2.DOMDocument();
                MSXML2.IXMLDOMDocument2 dom2temp = new MSXML2.DOMDocument();
                conn.Open(_objParam.LoginInfo.ConnectionStringForCom, "", "", -1);
                // vt and Parent are the last two arguments of every voucher Init call in the loop.
                string vt = "CS";
                object Parent = syst;
                // The loop processes one group per key. Any exception in a group rolls back that
                // group's transaction, logs the message against its trades, counts them as failed
                // and continues with the next key.
                foreach (string key in listGroup.Keys)
                {
                #region 参照销售订单生成销售出库单
                try
                {
                    // Every early continue below rolls back first, and the catch does too, so no
                    // transaction is still open when the next group begins.
                    conn.BeginTrans();
                    // irowno numbers body rows within the group and is shared by the gift voucher
                    // rows and the main voucher rows. With two gift rows, the first main row gets
                    // 3.
                    int irowno = 0;
                    // scurdate is the format for all date-typed custom fields and gift dates
                    // written into voucher XML.
                    string scurdate = "yyyy-MM-dd HH:mm:ss";
                    string sql = "", sqlDivide, cBill;
                    string cexch_name;

                    DataRow crow;
                    MSXML2.IXMLDOMDocument2 dom;
                    MSXML2.IXMLDOMDocument2 dom2;
                    MSXML2.IXMLDOMDocument2 domdef;
                    MSXML2.IXMLDOMDocument2 dom2def;
                    object sNoCheckID;
                    bool bSAVERIFY = false;

                    string strXML;

                    // When the caller supplies TempTableName with each trade's autoid and its utfs
                    // value formatted as text, an UPDATE that assigns trade_memo to itself is run
                    // only to count the rows whose utfs still matches. Fewer matches than trades
                    // in the group means a trade changed or disappeared since it was listed, and
                    // the group fails.
                    if (this.ObjParam.TempTableName.Length > 0)
                    {
                        object oUpdatenumme = null;
                        conn.Execute("update eb_trade set trade_memo = a.trade_memo from eb_trade a inner join " + this.ObjParam.TempTableName + " b on a.autoid = b.autoid and CONVERT(nchar, CONVERT(money, a.utfs), 2) = b.utfs where a.autoid in (" + string.Join(",", listGroup[key].ToArray()) + ")", out oUpdatenumme);
                        if (oUpdatenumme == null || (int)oUpdatenumme != listGroup[key].Count)
                        {
                            throw new Exception("电商订单已被修改或删除，无法合并发货。");
                        }
                    }

                    // Builds four result sets for one group. The header comes from the group's
                    // first trade joined to its sales order and shop. Then come the ordinary order
                    // lines (non-service, platform-discount lines only with negative adjust_fee,
                    // refund state 3 skipped) and the kit component lines. Last come the
                    // platform-discount lines with positive adjust_fee for the gift voucher.
                    // Ordering by sales order ID and row keeps body rows in sales order order.
                    sql = "select  t.tid,t.autoid,isnull(t.seller_memo,'') as seller_memo,s.cShipShowTempCode,t.cExpressCoID,t.cExpressCode,t.isinvoice,t.iweight,so.* from EB_Trade t with(nolock) inner join SO_SOMain so with(nolock) on t.cSOID = so.ID left join EB_Shop s on s.oid = t.cshopid where t.isHold <> 1 and t.autoID = " + listGroup[key][0] + " ; " + "select o.cwhcode,i.iGroupType,i.cGroupCode,isnull(i.bService,0) as bService,isnull(i.bInvType,0) as bInvType,o.num,o.payment,isnull(o.refund_num,0) as refund_num,isnull(o.refund_fee,0.00) as refund_fee,isnull(o.cRefundState,0) as crefundstate,o.autoid as iOrderID,o.isPostFee, o.isDiscount,u.ichangrate as iebrate,sd.*," + "isnull (o.fStorageOffsetMoney,0)as fStorageOffsetMoney,isnull(o.fStorageDiscountMoney,0) as fStorageDiscountMoney,isnull(o.fStorageRefundMoney,0)as fStorageRefundMoney," + //零售核算
                        "isnull(o.fStorageDiscountRefundMoney,0)as fStorageDiscountRefundMoney" +
                        " from EB_Trade t with(nolock) inner join EB_Order o with(nolock) on t.autoid = o.parentid inner join SO_SODetails sd  with(nolock) on o.autoID = sd.icorrowno and sd.ccorvouchtype = N'EB10' and isnull(sd.cchildcode,N'') = N'' left join inventory i with(nolock) on sd.cInvCode = i.cInvCode left join eb_item ii with(nolock) on ii.oid = o.citemid left join ComputationUnit u with(nolock) on u.cComunitCode = ii.cebunitid  where t.isHold <> 1 and isnull(isservice,0)=0" +
                        " and (isnull(isEBPlatDiscount,0) = 0 or (isnull(isEBPlatDiscount,0) = 1 and isnull(o.adjust_fee,0) < 0))" +//财付通拆单,订单优惠金额小于0相当于直减，正常发货
                        " and isnull(o.cRefundState,0) <> 3" +
                        " and o.parentID in (" + string.Join(",", listGroup[key].ToArray()) + ") order by sd.ID,sd.AutoID; " + "select o.cwhcode,i.iGroupType,i.cGroupCode,s.parentid,sd.* from EB_Trade t with(nolock) inner join EB_Order o with(nolock) on t.autoid = o.parentid inner join EB_OrderSub s  on o.autoid = s.parentid inner join SO_SODetails sd with(nolock) on s.autoID = sd.icorrowno and sd.ccorvouchtype = N'EB10' and isnull(sd.cchildcode,N'') <> N''  left join inventory i with(nolock) on sd.cInvCode = i.cInvCode  where t.isHold <> 1 and isnull(o.cRefundState,0) <> 3 and o.parentID in (" + string.Join(",", listGroup[key].ToArray()) + ") order by sd.ID,sd.AutoID;";
                    //促销赠品,线下赠品，线下赠品通过销售订单的促销设置，促销生成了赠品附件，这里不能带出来，否则重复，可能导致超可用量，状态重复显示等异常。促销赠品已自动拉下。这里的线下赠品无法自动拉下。	
                    sql += "select o.cwhcode,i.iGroupType,i.cGroupCode,isnull(i.bService,0) as bService,isnull(i.bInvType,0) as bInvType,o.num,o.payment,isnull(o.refund_num,0) as refund_num,isnull(o.refund_fee,0.00) as refund_fee,isnull(o.cRefundState,0) as crefundstate,o.autoid as iOrderID,u.ichangrate as iebrate,sd.*," +
                        "isnull (o.fStorageOffsetMoney,0)as fStorageOffsetMoney,isnull(o.fStorageDiscountMoney,0) as fStorageDiscountMoney,isnull(o.fStorageRefundMoney,0)as fStorageRefundMoney,isnull(o.fStorageDiscountRefundMoney,0)as fStorageDiscountRefundMoney" + //零售核算
                        " from EB_Trade t with(nolock) inner join EB_Order o with(nolock) on t.autoid = o.parentid inner join SO_SODetails sd  with(nolock) on o.autoID = sd.icorrowno and sd.ccorvouchtype = N'EB10' and isnull(sd.cchildcode,N'') = N'' left join inventory i with(nolock) on sd.cInvCode = i.cInvCode left join eb_item ii with(nolock) on ii.oid = o.citemid left join ComputationUnit u with(nolock) on u.cComunitCode = ii.cebunitid where t.isHold <> 1 and isnull(o.cRefundState,0) <> 3 and (isnull(isEBPlatDiscount,0) = 1 and isnull(o.adjust_fee,0) > 0)" +//财付通拆单促销订单	和线下加条赠品SQL重复出现线下赠品		
                        " and o.parentID in (" + string.Join(",", listGroup[key].ToArray()) +
                        ") order by sd.ID,sd.AutoID";

                    // Reads the latest verify date among the group's sales orders. A null result
                    // (no sales order, or none verified) logs the group with a fixed message,
                    // counts it as failed and skips it without throwing.
                    cBill = "select max(dverifydate) from so_somain with(nolock) where csocode in (select csocode from eb_trade with(nolock) where autoid in (" + string.Join(",", listGroup[key].ToArray()) + "))";
                    object oBill = SqlDB.ExecuteScalar(this.ObjParam.LoginInfo.ConnectionStringForNet, cBill);
                    if (oBill == null || oBill == System.DBNull.Value)
                    {
                        errMsg = "电商订单生成的销售订单不存在，或已被卸载，无法发货。";
                        this.WriteErrLog(listGroup[key], errMsg);
                        this.ObjParam.SingleShipFCount += listGroup[key].Count;
                        conn.RollbackTrans();
                        continue;
                    }

                    // bnottogoldtax is "1" unless any trade in the group has isinvoice = 1, in
                    // which case the whole merged voucher gets "0".
                    sqlDivide = "1";
                    if ((int)SqlDB.ExecuteScalar("select count(*) from eb_trade with(nolock) where isinvoice = 1 and autoid in (" + string.Join(",", listGroup[key].ToArray()) + ")") > 0)
                    {
                        sqlDivide = "0";
                    }

                    // Sets the express weight for the merged voucher. With cExpressWeightBy =
                    // "item" the heaviest trade counts, otherwise the weights add up. For example,
                    // trades of 1.2 and 0.8 give 1.2 or 2.0.
                    decimal febweight = 0.000M;
                    if (sAccCode == "item")
                    {
                        febweight = (decimal)SqlDB.ExecuteScalar("select max(isnull(iweight,0)) from eb_trade with(nolock) where autoid in (" + string.Join(",", listGroup[key].ToArray()) + ")");
                    }
                    else
                    {
                        febweight = (decimal)SqlDB.ExecuteScalar("select sum(isnull(iweight,0)) from eb_trade with(nolock) where autoid in (" + string.Join(",", listGroup[key].ToArray()) + ")");
                    }

                    // Runs promotion gifts for this group only when batch matching listed its key
                    // in eGroup. EB_PROC_PromotionMergeExcute runs on the ADODB connection, so its
                    // effects fall inside the group transaction. "false" fails the group. "true"
                    // with a trade ID leads to appending that trade's gift lines to its sales
                    // order.
                    if (bPromoApp == true && eGroup.Contains(key))
                    {
                        object recordsAffected;
                        ADODB.Command cmd = new ADODB.Command();
                        cmd.ActiveConnection = conn;
                        cmd.CommandTimeout = 0;
                        cmd.CommandType = ADODB.CommandTypeEnum.adCmdStoredProc;
                        cmd.CommandText = "EB_PROC_PromotionMergeExcute";
                        ADODB.Parameter oParamShiopID = cmd.CreateParameter("cshopid", ADODB.DataTypeEnum.adVarWChar, ADODB.ParameterDirectionEnum.adParamInput, 50, this.ObjParam.ShopID.ToString());
                        ADODB.Parameter oParamGroupKey = cmd.CreateParameter("cGroupKey", ADODB.DataTypeEnum.adVarWChar, ADODB.ParameterDirectionEnum.adParamInput, 500, key);
                        ADODB.Parameter oParamTable = cmd.CreateParameter("cTable", ADODB.DataTypeEnum.adVarWChar, ADODB.ParameterDirectionEnum.adParamInput, 100, tes2);
                        // ADO binds stored-procedure parameters by position unless NamedParameters
                        // is set. The Append order below must therefore match the procedure's
                        // parameter order, with the two outputs first.
                        ADODB.Parameter oParamReturnID = cmd.CreateParameter("Return", ADODB.DataTypeEnum.adVarWChar, ADODB.ParameterDirectionEnum.adParamOutput, 5, Type.Missing);
                        ADODB.Parameter oParamReturnTradeID = cmd.CreateParameter("tradeID", ADODB.DataTypeEnum.adVarWChar, ADODB.ParameterDirectionEnum.adParamOutput, 50, Type.Missing);
                        cmd.Parameters.Append(oParamReturnID);
                        cmd.Parameters.Append(oParamReturnTradeID);
                        cmd.Parameters.Append(oParamShiopID);
                        cmd.Parameters.Append(oParamGroupKey);
                        cmd.Parameters.Append(oParamTable);
                        cmd.Execute(out recordsAffected, Type.Missing, -1);
                        string returnString = "";
                        string returnTradeID = "";
                        // Null outputs become empty strings, so any result other than "false" or
                        // "true" with a trade ID leaves the group unchanged here.
                        if (oParamReturnID.Value != null) returnString = oParamReturnID.Value.ToString();
                        if (oParamReturnTradeID.Value != null) returnTradeID = oParamReturnTradeID.Value.ToString();
                        if (returnString == "false")
                        {
                            throw new Exception("增加线下促销赠品失败，无法发货。");
                        }
                        else if (returnString == "true" && returnTradeID.Length > 0)
                        {
                            // Selects the returned trade's gift lines (isgift = 1) that have no
                            // matching sales order row yet, compared by icorrowno with voucher
                            // type EB10 and the trade's csoid.
                            DataSet dspg = SqlDB.ExecuteDataSet("select distinct t.csoid,t.tid,t.created,o.* from eb_Trade t with(nolock) inner join EB_View_OrderList_neweb o with(nolock) on o.parentid = t.autoid where not exists (select icorrowno from SO_SODetails with(nolock) where o.autoID = icorrowno and ccorvouchtype = N'EB10' and isnull(cchildcode,N'') = N'' and t.csoid = id) and t.autoid = " + returnTradeID + " and o.isgift = 1");
                            if (dspg != null && dspg.Tables[0].Rows.Count > 0)
                            {
                                // New rows are numbered after the highest existing irowno on that
                                // sales order. A maximum of 4 with two gifts gives rows 5 and 6.
                                int expIndex = (int)SqlDB.ExecuteScalar("select max(irowno) from SO_SODetails so with(nolock) inner join eb_trade t with(nolock) on so.id = t.csoid where t.autoid = " + returnTradeID);
                                // Init with type 12 and GetVoucherData with the sales order ID
                                // load that existing voucher into domtemppg and dom2temppg. The
                                // gift rows are added with editprop "A" and the voucher is saved
                                // in mode 2. The error text on failure calls this a change of the
                                // sales order that adds offline gift lines.
                                object[] saleout = { 12, loginSA, conn, vt, Parent };
                                Interaction.CallByName(voucher, "Init", CallType.Method, saleout);
                                MSXML2.IXMLDOMDocument2 domtemppg = new MSXML2.DOMDocument();
                                MSXML2.IXMLDOMDocument2 dom2temppg = new MSXML2.DOMDocument();
                                object Id = dspg.Tables[0].Rows[0]["csoid"];
                                bool bSAVERIFYpg = false;
                                string SORDERNO = string.Empty;
                                object[] paraarr = { domtemppg, dom2temppg, Id, bSAVERIFYpg, SORDERNO };
                                Interaction.CallByName(voucher, "GetVoucherData", CallType.Method, paraarr);

                                int expCount = 0;
                                foreach (DataRow row in dspg.Tables[0].Rows)
                                {
                                    MSXML2.IXMLDOMElement z_rowpg = dom2temppg.createElement("z:row");

                                    expCount++;

                                    // Gift rows get zero prices and amounts with a discount rate
                                    // (kl) of 100. Only quantity, unit, free items, custom fields
                                    // and dates come from the order line. A missing tax rate
                                    // becomes 0.
                                    decimal expiTaxrate;

                                    if (row["iTaxRate"] != null && row["iTaxRate"] != System.DBNull.Value) expiTaxrate = Convert.ToDecimal(row["iTaxRate"]); else expiTaxrate = 0.0M;

                                    z_rowpg.setAttribute("bsaleprice", "1");
                                    z_rowpg.setAttribute("cinvcode", row["cInvCode"].ToString());
                                    z_rowpg.setAttribute("igrouptype", row["iGroupType"].ToString());
                                    // Sets the unit by iGroupType. With 0, num is the quantity and
                                    // the rate is 0. With 1 and a platform unit equal to cunitid,
                                    // the sales unit is used: num 24 with isachangrate 12 gives
                                    // inum 2. Otherwise the platform unit is used: num 2 with
                                    // iebchangerate 12 gives iquantity 24. Any other type writes
                                    // num to both fields with rate 1.
                                    if (row["iGroupType"].ToString() == "0")
                                    {
                                        z_rowpg.setAttribute("iquantity", row["num"].ToString());
                                        z_rowpg.setAttribute("iinvexchrate", "0");
                                    }
                                    else if (row["iGroupType"].ToString() == "1")
                                    {
                                        if (row["cunitid"].ToString() == row["cebunitid"].ToString())
                                        {
                                            z_rowpg.setAttribute("cunitid", row["cSAComUnitCode"].ToString());
                                            z_rowpg.setAttribute("iinvexchrate", row["isachangrate"].ToString());
                                            z_rowpg.setAttribute("iquantity", row["num"].ToString());
                                            z_rowpg.setAttribute("inum", (Convert.ToDecimal(row["num"]) / Convert.ToDecimal(row["isachangrate"])).ToString());
                                        }
                                        else
                                        {
                                            z_rowpg.setAttribute("cunitid", row["cebunitid"].ToString());
                                            z_rowpg.setAttribute("iinvexchrate", row["iebchangerate"].ToString());
                                            z_rowpg.setAttribute("inum", row["num"].ToString());
                                            z_rowpg.setAttribute("iquantity", (Convert.ToDecimal(row["num"]) * Convert.ToDecimal(row["iebchangerate"])).ToString());
                                        }
                                    }
                                    else
                                    {
                                        z_rowpg.setAttribute("cunitid", row["cebunitid"].ToString());
                                        z_rowpg.setAttribute("iinvexchrate", "1");
                                        z_rowpg.setAttribute("iquantity", row["num"].ToString());
                                        z_rowpg.setAttribute("inum", row["num"].ToString());
                                    }
                                    z_rowpg.setAttribute("cgroupcode", row["cGroupCode"].ToString());
                                    z_rowpg.setAttribute("itaxrate", expiTaxrate.ToString());
                                    z_rowpg.setAttribute("isum", "0");
                                    z_rowpg.setAttribute("itax", "0");
                                    z_rowpg.setAttribute("imoney", "0");
                                    z_rowpg.setAttribute("inatmoney", "0");
                                    z_rowpg.setAttribute("inattax", "0");
                                    z_rowpg.setAttribute("inatsum", "0");
                                    z_rowpg.setAttribute("iquotedprice", "0");
                                    z_rowpg.setAttribute("itaxunitprice", "0");
                                    z_rowpg.setAttribute("iunitprice", "0");
                                    z_rowpg.setAttribute("inatunitprice", "0");
                                    z_rowpg.setAttribute("idiscount", "0");
                                    z_rowpg.setAttribute("inatdiscount", "0");
                                    z_rowpg.setAttribute("kl", "100");

                                    z_rowpg.setAttribute("cfree1", row["cFree1"].ToString());
                                    z_rowpg.setAttribute("cfree2", row["cFree2"].ToString());
                                    z_rowpg.setAttribute("cfree3", row["cFree3"].ToString());
                                    z_rowpg.setAttribute("cfree4", row["cFree4"].ToString());
                                    z_rowpg.setAttribute("cfree5", row["cFree5"].ToString());
                                    z_rowpg.setAttribute("cfree6", row["cFree6"].ToString());
                                    z_rowpg.setAttribute("cfree7", row["cFree7"].ToString());
                                    z_rowpg.setAttribute("cfree8", row["cFree8"].ToString());
                                    z_rowpg.setAttribute("cfree9", row["cFree9"].ToString());
                                    z_rowpg.setAttribute("cfree10", row["cFree10"].ToString());

                                    z_rowpg.setAttribute("cdefine22", row["cDefine22"].ToString());
                                    z_rowpg.setAttribute("cdefine23", row["cDefine23"].ToString());
                                    z_rowpg.setAttribute("cdefine24", row["cDefine24"].ToString());
                                    z_rowpg.setAttribute("cdefine25", row["cDefine25"].ToString());
                                    z_rowpg.setAttribute("cdefine26", row["cDefine26"].ToString());
                                    z_rowpg.setAttribute("cdefine27", row["cDefine27"].ToString());
                                    z_rowpg.setAttribute("cdefine28", row["cDefine28"].ToString());
                                    z_rowpg.setAttribute("cdefine29", row["cDefine29"].ToString());
                                    z_rowpg.setAttribute("cdefine30", row["cDefine30"].ToString());
                                    z_rowpg.setAttribute("cdefine31", row["cDefine31"].ToString());
                                    z_rowpg.setAttribute("cdefine32", row["cDefine32"].ToString());
                                    z_rowpg.setAttribute("cdefine33", row["cDefine33"].ToString());
                                    z_rowpg.setAttribute("cdefine34", row["cDefine34"].ToString());
                                    z_rowpg.setAttribute("cdefine35", row["cDefine35"].ToString());
                                    // Date custom fields and the expected dates are written in
                                    // scurdate format, or left empty when the source is blank.
                                    // Convert.ToDateTime throws on a value that is not a date,
                                    // which fails the whole group.
                                    z_rowpg.setAttribute("cdefine36", row["cDefine36"].ToString() == "" ? "" : Convert.ToDateTime(row["cDefine36"]).ToString(scurdate));
                                    z_rowpg.setAttribute("cdefine37", row["cDefine37"].ToString() == "" ? "" : Convert.ToDateTime(row["cDefine37"]).ToString(scurdate));
                                    z_rowpg.setAttribute("dpremodate", row["created"].ToString() == "" ? "" : Convert.ToDateTime(row["created"]).ToString(scurdate));
                                    z_rowpg.setAttribute("dpredate", row["created"].ToString() == "" ? "" : Convert.ToDateTime(row["created"]).ToString(scurdate));

                                    z_rowpg.setAttribute("ccorvouchtype", "EB10");
                                    z_rowpg.setAttribute("icorrowno", row["autoID"].ToString());
                                    z_rowpg.setAttribute("editprop", "A");
                                    z_rowpg.setAttribute("irowno", (expIndex + expCount).ToString());
                                    z_rowpg.setAttribute("bgift", "1");
                                    z_rowpg.setAttribute("batomodel", "否");
                                    z_rowpg.setAttribute("cconfigstatus", "未选配");
                                    z_rowpg.setAttribute("binvmodel", "否");
                                    // Lines tracked by sales bill need a demand class. The
                                    // account's cDemandCode class is used when it exists.
                                    // Otherwise a class keyed by the trade's tid is created
                                    // through CheckAddDemandArc, and any message it returns fails
                                    // the group. The reader is closed on both branches before the
                                    // next query.
                                    if (row["bTrackSaleBill"] != null && Convert.ToBoolean(row["bTrackSaleBill"]))
                                    {
                                        string cDemandCode = EBPubClass.GetAccInfoStr("cDemandCode");
                                        string sSql = "SELECT cRClassCode,cRClassName from AA_RequirementClass where cRClassCode=N'" + (cDemandCode ?? "").Replace("'", "''") + "'";
                                        SqlDataReader rst = SqlDB.ExecuteReader(sSql);
                                        if (rst.Read())
                                        {
                                            z_rowpg.setAttribute("idemandtype", "4");
                                            z_rowpg.setAttribute("cdemandmemo", rst["cRClassName"].ToString());
                                            z_rowpg.setAttribute("cdemandcode", rst["cRClassCode"].ToString());
                                            rst.Close();
                                        }
                                        else
                                        {
                                            rst.Close();
                                            string sDate = row["created"].ToString() == "" ? "'9999-12-31'" : Convert.ToDateTime(row["created"]).ToString(scurdate);
                                            string sMsg = CheckAddDemandArc(row["tid"].ToString(), "电商订单交易编号", sDate, loginSA);
                                            if (sMsg != null && sMsg != "")
                                            {
                                                throw new Exception(sMsg);
                                            }
                                            // 增加到销售出库单表体
                                            z_rowpg.setAttribute("idemandtype", "4");
                                            z_rowpg.setAttribute("cdemandmemo", "电商订单交易编号");
                                            z_rowpg.setAttribute("cdemandcode", row["tid"].ToString());
                                        }
                                    }
                                    // Each gift row is appended to the rs:data section of the body
                                    // document, which Save reads as the voucher lines.
                                    MSXML2.IXMLDOMNode xmlnode = dom2temppg.selectSingleNode("//rs:data");
                                    xmlnode.appendChild(z_rowpg);

                                }
                                object[] paraValue = { domtemppg, dom2temppg, 2 };
                                // Save treats a null or empty return as success. Any other text
                                // becomes an exception that rolls back the group, including the
                                // promotion procedure's work.
                                string Ret = (string)Interaction.CallByName(voucher, "Save", CallType.Method, paraValue);
                                if ((Ret != null) && (Ret != ""))
                                {
                                    string Msg = string.Concat("变更销售订单增加线下赠品行失败，错误信息 ", Ret);
                                    throw new Exception(Msg);
                                }

                            }
                        }
                    }

                    // vDate is the latest verify date found above. It keeps the dispatch date from
                    // falling before its sales orders were verified.
                    DateTime vDate = Convert.ToDateTime(oBill);
                    DataSet ds;
                    // A missing header or no ordinary lines makes the group roll back and be
                    // skipped without a log entry or any change to the counters.
                    ds = SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, sql);
                    if (ds == null || ds.Tables[0].Rows.Count == 0 || ds.Tables[1].Rows.Count == 0)
                    {
                        conn.RollbackTrans();
                        continue;
                    }
                    // The header row is the first trade's, so head fields such as customer,
                    // address and express code come from that trade and its sales order alone.
                    mainRow = ds.Tables[0].Rows[0];
                    invTable = ds.Tables[1];
                    // Table 3 holds the positive-adjust platform-discount lines, which are built
                    // into the separate gift voucher.
                    giftTable = ds.Tables[3];
                    subDic = new Dictionary<string, List<DataRow>>();

                    if (ds.Tables[2].Rows.Count > 0)
                    {
                        IEnumerable<IGrouping<string, DataRow>> query = from sub in ds.Tables[2].AsEnumerable()
                                                                        group sub by sub["parentid"].ToString()
                                                                            into result
                                                                            select result;
                        foreach (IGrouping<string, DataRow> subGroup in query)
                        {
                            subDic.Add(subGroup.Key, subGroup.ToList());
                        }
                    }

                    // A header without a sales order code throws, so unlike the silent skip above
                    // this failure is logged and counted.
                    if (mainRow["cSOCode"] == null || mainRow["cSOCode"] == System.DBNull.Value)
                    {
                        throw new Exception("电商订单生成的销售订单不存在，或已被卸载，无法发货。");
                    }

                    // Normal sales (普通销售) and installment sales (分期收款) use voucher type 9 and
                    // cvouchtype "05". Any other business type uses type 15 and "06". Init runs
                    // per group because groups can differ in business type.
                    if (mainRow["cbustype"].ToString() == "普通销售" || mainRow["cbustype"].ToString() == "分期收款")
                    {
                        object[] data = { 9, loginSA, conn, vt, Parent };
                        Interaction.CallByName(voucher, "Init", CallType.Method, data);
                    }
                    else
                    {
                        object[] data = { 15, loginSA, conn, vt, Parent };
                        Interaction.CallByName(voucher, "Init", CallType.Method, data);
                    }

                    // Fresh DOMs per group: dom and dom2 are the main voucher's head and body,
                    // domdef and dom2def the gift voucher's. The first group fetches empty
                    // templates with GetVoucherData and caches their XML. Later groups reload that
                    // cache.
                    crow = null;
                    dom = new MSXML2.DOMDocument();
                    dom2 = new MSXML2.DOMDocument();
                    domdef = new MSXML2.DOMDocument();
                    dom2def = new MSXML2.DOMDocument();
                    sNoCheckID = 0;
                    bSAVERIFY = false;
                    strXML = string.Empty;

                    if (bCangWei == true)
                    {
                        dom.loadXML(domtemp.xml);
                        dom2.loadXML(dom2temp.xml);
                        domdef.loadXML(domtemp.xml);
                        dom2def.loadXML(dom2temp.xml);
                    }
                    else
                    {

                        object[] para11 = { dom, dom2, sNoCheckID, bSAVERIFY, strXML };
                        Interaction.CallByName(voucher, "GetVoucherData", CallType.Method, para11);
                        bCangWei = true;
                        domtemp.loadXML(dom.xml);
                        dom2temp.loadXML(dom2.xml);
                        domdef.loadXML(dom.xml);
                        dom2def.loadXML(dom2.xml);
                    }


                    // Builds the head row of the dispatch voucher from the first trade's sales
                    // order header. dom gets only this one z:row, so later lookups of item(0) for
                    // dlid and cdlcode find it.
                    MSXML2.IXMLDOMElement z_row = dom.createElement("z:row");
                    z_row.setAttribute("csvouchtype", "EB10");
                    z_row.setAttribute("cvouchtype", (mainRow["cbustype"].ToString() == "普通销售" || mainRow["cbustype"].ToString() == "分期收款") ? "05" : "06");
                    z_row.setAttribute("csocode", mainRow["cSOCode"].ToString());
                    // Uses the later of the operating date and the verify date. The operating date
                    // string is passed through as given, and the verify date in short date format.
                    z_row.setAttribute("ddate", Convert.ToDateTime(this.ObjParam.LoginInfo.UserInfo.operDate).Date > vDate.Date ? this.ObjParam.LoginInfo.UserInfo.operDate : vDate.ToShortDateString());
                    z_row.setAttribute("cbustype", mainRow["cbustype"].ToString());
                    z_row.setAttribute("cstcode", mainRow["cSTcode"].ToString());
                    z_row.setAttribute("ccuscode", mainRow["ccuscode"].ToString());
                    z_row.setAttribute("ccusname", mainRow["ccusname"].ToString());
                    z_row.setAttribute("ccusperson", mainRow["ccusperson"].ToString());
                    z_row.setAttribute("ccuspersoncode", mainRow["ccuspersoncode"].ToString());
                    z_row.setAttribute("cdepcode", mainRow["cDepCode"].ToString());
                    z_row.setAttribute("cshipaddress", mainRow["ccusoaddress"].ToString());
                    z_row.setAttribute("caddcode", mainRow["caddcode"].ToString());
                    z_row.setAttribute("csccode", mainRow["cSCCode"].ToString());
                    z_row.setAttribute("cpersoncode", mainRow["cPersonCode"].ToString());
                    // The head currency is the login's local currency with rate 1, whatever
                    // currency the sales order used.
                    cexch_name = _strLocalCurrency;
                    z_row.setAttribute("cexch_name", cexch_name);

                    z_row.setAttribute("iexchrate", "1");
                    z_row.setAttribute("itaxrate", mainRow["itaxrate"].ToString());
                    z_row.setAttribute("cmaker", _objParam.LoginInfo.UserInfo.UserName);
                    z_row.setAttribute("cinvoicecompany", mainRow["cinvoicecompany"].ToString());
                    z_row.setAttribute("bmustbook", "0");

                    // Memo fields are cut to their column limits: cmemo at 255, cebbuyernote at
                    // 4000 and cebbuyer at 2000 characters. GetTrade joined each of them per trade
                    // with trailing spaces, so a long merge can lose the last trades' text.
                    if (dicMemoList.ContainsKey(key))
                    {
                        if (dicMemoList[key].Length > 255) dicMemoList[key] = dicMemoList[key].Substring(0, 255);
                        z_row.setAttribute("cmemo", dicMemoList[key]);
                    }

                    //udf
                    z_row.setAttribute("cdefine1", mainRow["cDefine1"].ToString().Replace("'", "''"));
                    // Head custom fields are copied from the sales order. cdefine4 and cdefine6
                    // are written as dates in scurdate format, the others as text with single
                    // quotes doubled.
                    z_row.setAttribute("cdefine2", mainRow["cDefine2"].ToString().Replace("'", "''"));
                    z_row.setAttribute("cdefine3", mainRow["cDefine3"].ToString().Replace("'", "''"));
                    z_row.setAttribute("cdefine4", mainRow["cDefine4"].ToString() == "" ? "" : Convert.ToDateTime(mainRow["cDefine4"]).ToString(scurdate));
                    z_row.setAttribute("cdefine5", mainRow["cDefine5"].ToString().Replace("'", "''"));
                    z_row.setAttribute("cdefine6", mainRow["cDefine6"].ToString() == "" ? "" : Convert.ToDateTime(mainRow["cDefine6"]).ToString(scurdate));
                    z_row.setAttribute("cdefine7", mainRow["cDefine7"].ToString().Replace("'", "''"));
                    z_row.setAttribute("cdefine8", mainRow["cDefine8"].ToString().Replace("'", "''"));
                    z_row.setAttribute("cdefine9", mainRow["cDefine9"].ToString().Replace("'", "''"));
                    z_row.setAttribute("cdefine10", mainRow["cDefine10"].ToString().Replace("'", "''"));
                    z_row.setAttribute("cdefine11", mainRow["cDefine11"].ToString().Replace("'", "''"));
                    z_row.setAttribute("cdefine12", mainRow["cDefine12"].ToString().Replace("'", "''"));
                    z_row.setAttribute("cdefine13", mainRow["cDefine13"].ToString().Replace("'", "''"));
                    z_row.setAttribute("cdefine14", mainRow["cDefine14"].ToString().Replace("'", "''"));
                    z_row.setAttribute("cdefine15", mainRow["cDefine15"].ToString().Replace("'", "''"));
                    z_row.setAttribute("cdefine16", mainRow["cDefine16"].ToString().Replace("'", "''"));


                    z_row.setAttribute("iswfcontrolled", "0");
                    z_row.setAttribute("bcredit", "0");
                    z_row.setAttribute("breturnflag", "0");
                    z_row.setAttribute("isale", "0");
                    // ivtid is set only when the shop has a display template code other than "0".
                    // Otherwise the voucher keeps its default template.
                    if (mainRow["cShipShowTempCode"] != null && mainRow["cShipShowTempCode"] != System.DBNull.Value && mainRow["cShipShowTempCode"].ToString() != "0") z_row.setAttribute("ivtid", mainRow["cShipShowTempCode"].ToString());

                    z_row.setAttribute("cebexpresscode", mainRow["cExpressCode"].ToString());
                    z_row.setAttribute("iebexpresscoid", mainRow["cExpressCoID"].ToString());
                    // The flag worked out above applies to the whole merged voucher.
                    z_row.setAttribute("bnottogoldtax", sqlDivide);

                    z_row.setAttribute("cebtrnumber", mainRow["cebtrnumber"].ToString());


                    if (dicSMemoList.ContainsKey(key))
                    {
                        if (dicSMemoList[key].Length > 4000) dicSMemoList[key] = dicSMemoList[key].Substring(0, 4000);
                        z_row.setAttribute("cebbuyernote", dicSMemoList[key]);
                    }
                    if (dicBMsgList.ContainsKey(key))
                    {
                        if (dicBMsgList[key].Length > 2000) dicBMsgList[key] = dicBMsgList[key].Substring(0, 2000);
                        z_row.setAttribute("cebbuyer", dicBMsgList[key]);
                    }
                    z_row.setAttribute("ccontactname", mainRow["ccontactname"].ToString());
                    z_row.setAttribute("cebprovince", mainRow["cebprovince"].ToString());
                    z_row.setAttribute("cebcity", mainRow["cebcity"].ToString());
                    z_row.setAttribute("cebdistrict", mainRow["cebdistrict"].ToString());
                    z_row.setAttribute("cshipaddress", mainRow["ccusoaddress"].ToString());
                    z_row.setAttribute("cmobilephone", mainRow["cmobilephone"].ToString());
                    z_row.setAttribute("cinvoicecusname", mainRow["cinvoicecusname"].ToString());

                    // The group weight worked out above goes on the head, not on the lines.
                    z_row.setAttribute("febweight", febweight.ToString());

                    if (bCheckOverUseQty)
                        z_row.setAttribute("saveafterok", "1");

                    // The finished head row is appended to rs:data before the gift voucher head is
                    // copied from dom. That order is what lets domdef inherit the filled head.
                    MSXML2.IXMLDOMNode rownode = dom.selectSingleNode("//rs:data");
                    rownode.appendChild(z_row);

                    // isDisGiftData marks a zero-quantity main line that is written as a plain row
                    // even if it has components.
                    bool isDisGiftData = false;
                    if (giftTable != null && giftTable.Rows.Count > 0)
                    {
                        // The gift voucher head is a copy of the main head as it stands now, with
                        // cinvoicecusname blanked. domdef receives the filled head row only in
                        // this branch, and the z:row check after the main save decides whether the
                        // second voucher is saved.
                        domdef.loadXML(dom.xml);
                        domdef.getElementsByTagName("z:row").get_item(0).attributes.getNamedItem("cinvoicecusname").nodeValue = "";
                        for (int i = 0; i < giftTable.Rows.Count; i++)
                        {
                            // The gift rows take the first irowno values of the group, before the
                            // main rows.
                            irowno++;
                            crow = giftTable.Rows[i];

                            z_row = dom2def.createElement("z:row");
                            z_row.setAttribute("bsaleprice", "1");
                            z_row.setAttribute("cinvcode", crow["cInvCode"].ToString());
                            z_row.setAttribute("cinvname", crow["cInvName"].ToString());
                            z_row.setAttribute("cwhcode", crow["cWhCode"].ToString());
                            z_row.setAttribute("igrouptype", crow["igrouptype"].ToString());
                            z_row.setAttribute("cgroupcode", crow["cgroupcode"].ToString());
                            // Computes line amounts. Payment and quantity are net of refunds, and
                            // for unit-group inventory the quantity is scaled by iebrate. The tax
                            // is backed out of the tax-inclusive payment at the line's rate and
                            // rounded to 2 places. Payment 113 at rate 13 gives mTaxprice 113 × 13
                            // / 113 = 13.00 and mTax 100.00.
                            mPayment = (decimal.Parse(crow["payment"].ToString()) - decimal.Parse(crow["refund_fee"].ToString()));
                            mNum = (decimal.Parse(crow["num"].ToString()) - decimal.Parse(crow["refund_num"].ToString()));
                            if (crow["igrouptype"].ToString() != "0")
                            {
                                mNum = (decimal.Parse(crow["num"].ToString()) - decimal.Parse(crow["refund_num"].ToString())) * decimal.Parse(crow["iebrate"].ToString());
                            }

                            decimal iTaxrate;
                            if (crow["itaxrate"] != null && crow["itaxrate"] != System.DBNull.Value) iTaxrate = Convert.ToDecimal(crow["itaxrate"]); else iTaxrate = 0.0M;
                            mTaxprice = decimal.Round((mPayment * (iTaxrate / (100 + iTaxrate))), 2);

                            //增值税专用
                            mTax = mPayment - mTaxprice;
                            // Lines with refund state 0 keep the sales order's own prices and
                            // amounts. Other lines, unless the second comparison matches, are
                            // rebuilt from the net figures computed above.
                            if (crow["crefundstate"].ToString() == "0" || (mPayment == decimal.Parse(crow["iquantity"].ToString()) && mNum == decimal.Parse(crow["isum"].ToString())))
                            {
                                //增值税发票. 用酒头的金额等不修改.
                                z_row.setAttribute("iquantity", decimal.Parse(crow["iquantity"].ToString()).ToString());
                                if (crow["inum"] != null && crow["inum"].ToString() != "") z_row.setAttribute("inum", decimal.Parse(crow["inum"].ToString()).ToString());
                                z_row.setAttribute("cunitid", crow["cUnitID"].ToString());
                                z_row.setAttribute("iinvexchrate", crow["iinvexchrate"].ToString());
                                z_row.setAttribute("itaxrate", decimal.Parse(crow["itaxrate"].ToString()).ToString());
                                z_row.setAttribute("iquotedprice", decimal.Parse(crow["iquotedprice"].ToString()).ToString());
                                z_row.setAttribute("iunitprice", decimal.Parse(crow["iunitprice"].ToString()).ToString());
                                z_row.setAttribute("itaxunitprice", decimal.Parse(crow["itaxunitprice"].ToString()).ToString());
                                z_row.setAttribute("imoney", decimal.Parse(crow["imoney"].ToString()).ToString());
                                z_row.setAttribute("itax", decimal.Parse(crow["itax"].ToString()).ToString());
                                z_row.setAttribute("isum", decimal.Parse(crow["isum"].ToString()).ToString());
                                z_row.setAttribute("idiscount", decimal.Parse(crow["idiscount"].ToString()).ToString());
                                z_row.setAttribute("inatunitprice", decimal.Parse(crow["inatunitprice"].ToString()).ToString());
                                z_row.setAttribute("inatmoney", decimal.Parse(crow["inatmoney"].ToString()).ToString());
                                z_row.setAttribute("inattax", decimal.Parse(crow["inattax"].ToString()).ToString());
                                z_row.setAttribute("inatsum", decimal.Parse(crow["inatsum"].ToString()).ToString());
                                z_row.setAttribute("inatdiscount", decimal.Parse(crow["inatdiscount"].ToString()).ToString());
                                z_row.setAttribute("kl", decimal.Parse(crow["kl"].ToString()).ToString());

                                z_row.setAttribute("kl2", decimal.Parse(crow["kl2"].ToString()).ToString());
                            }
                            else
                            {
                                /*电商价格计算时保留四位小数后，如果couable2有小数点后4位以上数据，金额需要重算*/
                                z_row.setAttribute("iquantity", mNum.ToString());
                                // inum is derived from the rebuilt quantity through iinvexchrate
                                // and falls back to the quantity itself when the rate is 0. For
                                // example, 24 at rate 12 gives 2.
                                if (crow["inum"] != null && crow["inum"].ToString() != "" && crow["iinvexchrate"] != null)
                                {
                                    if (Convert.ToDecimal(crow["iinvexchrate"]) != 0)
                                        z_row.setAttribute("inum", (mNum / decimal.Parse(crow["iinvexchrate"].ToString())).ToString());
                                    else
                                        z_row.setAttribute("inum", mNum.ToString());
                                }
                                z_row.setAttribute("cunitid", crow["cUnitID"].ToString());
                                z_row.setAttribute("iinvexchrate", crow["iinvexchrate"].ToString());
                                z_row.setAttribute("itaxrate", decimal.Parse(crow["itaxrate"].ToString()).ToString());
                                z_row.setAttribute("iquotedprice", decimal.Parse(crow["iquotedprice"].ToString()).ToString());
                                // Unit prices are the amount without or with tax divided by
                                // quantity, and stay 0 for zero quantity so nothing is divided by
                                // zero. With payment 113, amount without tax 100 and quantity 2
                                // they are 50 and 56.5.
                                if (mNum == 0)
                                {
                                    z_row.setAttribute("iunitprice", "0");
                                    z_row.setAttribute("itaxunitprice", "0");
                                    z_row.setAttribute("inatunitprice", "0");
                                }
                                else
                                {
                                    z_row.setAttribute("iunitprice", (mTax / mNum).ToString());
                                    z_row.setAttribute("itaxunitprice", (mPayment / mNum).ToString());
                                    z_row.setAttribute("inatunitprice", (mTax / mNum).ToString());
                                }
                                z_row.setAttribute("imoney", mTax.ToString());
                                z_row.setAttribute("itax", mTaxprice.ToString());
                                z_row.setAttribute("isum", mPayment.ToString());
                                // The discount is list price times quantity minus payment, so 60 ×
                                // 2 − 113 = 7. kl is payment as a percentage of list value, 113 ×
                                // 100 / 120 ≈ 94.17, and stays 100 when list price or quantity is
                                // 0.
                                z_row.setAttribute("idiscount", (decimal.Parse(crow["iquotedprice"].ToString()) * mNum - mPayment).ToString());
                                z_row.setAttribute("inatmoney", mTax.ToString());
                                z_row.setAttribute("inattax", mTaxprice.ToString());
                                z_row.setAttribute("inatsum", mPayment.ToString());
                                z_row.setAttribute("inatdiscount", (decimal.Parse(crow["iquotedprice"].ToString()) * mNum - mPayment).ToString());

                                if (decimal.Parse(crow["iquotedprice"].ToString()) == 0 || mNum == 0)
                                    z_row.setAttribute("kl", "100");
                                else
                                    z_row.setAttribute("kl", (mPayment * 100 / (decimal.Parse(crow["iquotedprice"].ToString()) * mNum)).ToString());

                                z_row.setAttribute("kl2", decimal.Parse(crow["kl2"].ToString()).ToString());
                            }

                            z_row.setAttribute("cfree1", crow["cFree1"].ToString());
                            z_row.setAttribute("cfree2", crow["cFree2"].ToString());
                            z_row.setAttribute("cfree3", crow["cFree3"].ToString());
                            z_row.setAttribute("cfree4", crow["cFree4"].ToString());
                            z_row.setAttribute("cfree5", crow["cFree5"].ToString());
                            z_row.setAttribute("cfree6", crow["cFree6"].ToString());
                            z_row.setAttribute("cfree7", crow["cFree7"].ToString());
                            z_row.setAttribute("cfree8", crow["cFree8"].ToString());
                            z_row.setAttribute("cfree9", crow["cFree9"].ToString());
                            z_row.setAttribute("cfree10", crow["cFree10"].ToString());
                            //udf
                            z_row.setAttribute("cdefine22", crow["cDefine22"].ToString().Replace("'", "''"));
                            z_row.setAttribute("cdefine23", crow["cDefine23"].ToString().Replace("'", "''"));
                            z_row.setAttribute("cdefine24", crow["cDefine24"].ToString().Replace("'", "''"));
                            z_row.setAttribute("cdefine25", crow["cDefine25"].ToString().Replace("'", "''"));
                            z_row.setAttribute("cdefine26", crow["cDefine26"].ToString().Replace("'", "''"));
                            z_row.setAttribute("cdefine27", crow["cDefine27"].ToString().Replace("'", "''"));
                            z_row.setAttribute("cdefine28", crow["cDefine28"].ToString().Replace("'", "''"));
                            z_row.setAttribute("cdefine29", crow["cDefine29"].ToString().Replace("'", "''"));
                            z_row.setAttribute("cdefine30", crow["cDefine30"].ToString().Replace("'", "''"));
                            z_row.setAttribute("cdefine31", crow["cDefine31"].ToString().Replace("'", "''"));
                            z_row.setAttribute("cdefine32", crow["cDefine32"].ToString().Replace("'", "''"));
                            z_row.setAttribute("cdefine33", crow["cDefine33"].ToString().Replace("'", "''"));
                            z_row.setAttribute("cdefine34", crow["cDefine34"].ToString().Replace("'", "''"));
                            z_row.setAttribute("cdefine35", crow["cDefine35"].ToString().Replace("'", "''"));
                            z_row.setAttribute("cdefine36", crow["cDefine36"].ToString() == "" ? "" : Convert.ToDateTime(crow["cDefine36"]).ToString(scurdate));
                            z_row.setAttribute("cdefine37", crow["cDefine37"].ToString() == "" ? "" : Convert.ToDateTime(crow["cDefine37"]).ToString(scurdate));

                            z_row.setAttribute("cordercode", crow["cSOCode"].ToString());
                            z_row.setAttribute("csocode", crow["cSOCode"].ToString());
                            z_row.setAttribute("isosid", crow["iSOsID"].ToString());
                            z_row.setAttribute("iorderrowno", crow["iRowNo"].ToString());
                            // memo on every line is the first trade's seller memo, not the memo of
                            // the trade the line belongs to.
                            z_row.setAttribute("memo", mainRow["seller_memo"].ToString());
                            z_row.setAttribute("editprop", "A");
                            z_row.setAttribute("irowno", irowno.ToString());
                            z_row.setAttribute("bgift", crow["bgift"].ToString());

                            //检验检疫
                            z_row.setAttribute("bqaneedcheck", bInvNeedQMCheck(loginSA, crow["cInvCode"].ToString(), mainRow["ccuscode"].ToString()));
                            
                            // Rows with demand type 4 keep their demand code as both cdemandcode
                            // and cdemandid, with a fixed memo text.
                            if (crow["idemandtype"] != DBNull.Value && Convert.ToInt32(crow["idemandtype"]) == 4)
                            {
                                z_row.setAttribute("idemandtype", "4");
                                z_row.setAttribute("cdemandmemo", "电商订单交易编号");
                                z_row.setAttribute("cdemandcode", crow["cdemandcode"].ToString());
                                z_row.setAttribute("cdemandid", crow["cdemandcode"].ToString());
                            }

                            // Lines without components are appended as they are. Kit lines become
                            // a parent row with no warehouse, bptomodel "是" and icalctype "0",
                            // followed by one child row per component.
                            if (!subDic.ContainsKey(crow["iOrderID"].ToString()))
                            {
                                z_row.setAttribute("bptomodel", "否");
                                MSXML2.IXMLDOMNode rownode3 = dom2def.selectSingleNode("//rs:data");
                                rownode3.appendChild(z_row);
                            }
                            else
                            {
                                z_row.setAttribute("icalctype", "0");
                                z_row.setAttribute("bptomodel", "是");
                                z_row.setAttribute("cwhcode", "");
                                z_row.setAttribute("cparentcode", crow["cparentcode"].ToString());

                                MSXML2.IXMLDOMNode rownode2 = dom2def.selectSingleNode("//rs:data");
                                rownode2.appendChild(z_row);

                                decimal mNum2 = 0;
                                // Children follow their parent directly, and irowno keeps counting
                                // across parent and children.
                                foreach (DataRow crowSub in subDic[crow["iOrderID"].ToString()])
                                {
                                    irowno++;
                                    MSXML2.IXMLDOMElement z_rowSub = dom2def.createElement("z:row");
                                    z_rowSub.setAttribute("icalctype", "0");
                                    z_rowSub.setAttribute("bptomodel", "否");

                                    z_rowSub.setAttribute("cchildcode", crowSub["cchildcode"].ToString());
                                    z_rowSub.setAttribute("fchildqty", crowSub["fchildqty"].ToString());
                                    z_rowSub.setAttribute("fchildrate", crowSub["fchildrate"].ToString());

                                    // Child quantity is the parent's net quantity times fchildqty.
                                    // A parent quantity of 2 with fchildqty 3 gives 6, and inum
                                    // divides that by the child's iinvexchrate.
                                    mNum2 = mNum * decimal.Parse(crowSub["fchildqty"].ToString());

                                    z_rowSub.setAttribute("bsaleprice", "1");
                                    z_rowSub.setAttribute("cinvcode", crowSub["cInvCode"].ToString());
                                    z_rowSub.setAttribute("cinvname", crowSub["cInvName"].ToString());
                                    z_rowSub.setAttribute("cwhcode", crowSub["cWhCode"].ToString());
                                    z_rowSub.setAttribute("igrouptype", crowSub["igrouptype"].ToString());
                                    z_rowSub.setAttribute("cgroupcode", crowSub["cgroupcode"].ToString());
                                    z_rowSub.setAttribute("iquantity", mNum2.ToString());
                                    if (crowSub["inum"].ToString() != "") z_rowSub.setAttribute("inum", (mNum2 / decimal.Parse(crowSub["iinvexchrate"].ToString())).ToString());
                                    z_rowSub.setAttribute("cunitid", crowSub["cUnitID"].ToString());
                                    z_rowSub.setAttribute("iinvexchrate", crowSub["iinvexchrate"].ToString());
                                    z_rowSub.setAttribute("itaxrate", decimal.Parse(crowSub["itaxrate"].ToString()).ToString());
                                    // Child rows carry no prices or amounts and a kl of 100, so
                                    // the kit's value stays on the parent row.
                                    z_rowSub.setAttribute("iquotedprice", "0");
                                    z_rowSub.setAttribute("iunitprice", "0");
                                    z_rowSub.setAttribute("itaxunitprice", "0");
                                    z_rowSub.setAttribute("imoney", "0");
                                    z_rowSub.setAttribute("itax", "0");
                                    z_rowSub.setAttribute("isum", "0");
                                    z_rowSub.setAttribute("idiscount", "0");
                                    z_rowSub.setAttribute("inatunitprice", "0");
                                    z_rowSub.setAttribute("inatmoney", "0");
                                    z_rowSub.setAttribute("inattax", "0");
                                    z_rowSub.setAttribute("inatsum", "0");
                                    z_rowSub.setAttribute("inatdiscount", "0");
                                    z_rowSub.setAttribute("kl", "100");
                                    z_rowSub.setAttribute("kl2", decimal.Parse(crowSub["kl2"].ToString()).ToString());

                                    z_rowSub.setAttribute("cfree1", crowSub["cFree1"].ToString());
                                    z_rowSub.setAttribute("cfree2", crowSub["cFree2"].ToString());
                                    z_rowSub.setAttribute("cfree3", crowSub["cFree3"].ToString());
                                    z_rowSub.setAttribute("cfree4", crowSub["cFree4"].ToString());
                                    z_rowSub.setAttribute("cfree5", crowSub["cFree5"].ToString());
                                    z_rowSub.setAttribute("cfree6", crowSub["cFree6"].ToString());
                                    z_rowSub.setAttribute("cfree7", crowSub["cFree7"].ToString());
                                    z_rowSub.setAttribute("cfree8", crowSub["cFree8"].ToString());
                                    z_rowSub.setAttribute("cfree9", crowSub["cFree9"].ToString());
                                    z_rowSub.setAttribute("cfree10", crowSub["cFree10"].ToString());
                                    //udf
                                    z_rowSub.setAttribute("cdefine22", crowSub["cDefine22"].ToString().Replace("'", "''"));
                                    z_rowSub.setAttribute("cdefine23", crowSub["cDefine23"].ToString().Replace("'", "''"));
                                    z_rowSub.setAttribute("cdefine24", crowSub["cDefine24"].ToString().Replace("'", "''"));
                                    z_rowSub.setAttribute("cdefine25", crowSub["cDefine25"].ToString().Replace("'", "''"));
                                    z_rowSub.setAttribute("cdefine26", crowSub["cDefine26"].ToString().Replace("'", "''"));
                                    z_rowSub.setAttribute("cdefine27", crowSub["cDefine27"].ToString().Replace("'", "''"));
                                    z_rowSub.setAttribute("cdefine28", crowSub["cDefine28"].ToString().Replace("'", "''"));
                                    z_rowSub.setAttribute("cdefine29", crowSub["cDefine29"].ToString().Replace("'", "''"));
                                    z_rowSub.setAttribute("cdefine30", crowSub["cDefine30"].ToString().Replace("'", "''"));
                                    z_rowSub.setAttribute("cdefine31", crowSub["cDefine31"].ToString().Replace("'", "''"));
                                    z_rowSub.setAttribute("cdefine32", crowSub["cDefine32"].ToString().Replace("'", "''"));
                                    z_rowSub.setAttribute("cdefine33", crowSub["cDefine33"].ToString().Replace("'", "''"));
                                    z_rowSub.setAttribute("cdefine34", crowSub["cDefine34"].ToString().Replace("'", "''"));
                                    z_rowSub.setAttribute("cdefine35", crowSub["cDefine35"].ToString().Replace("'", "''"));
                                    z_rowSub.setAttribute("cdefine36", crowSub["cDefine36"].ToString() == "" ? "" : Convert.ToDateTime(crowSub["cDefine36"]).ToString(scurdate));
                                    z_rowSub.setAttribute("cdefine37", crowSub["cDefine37"].ToString() == "" ? "" : Convert.ToDateTime(crowSub["cDefine37"]).ToString(scurdate));

                                    z_rowSub.setAttribute("cordercode", crowSub["cSOCode"].ToString());
                                    z_rowSub.setAttribute("csocode", crowSub["cSOCode"].ToString());
                                    z_rowSub.setAttribute("isosid", crowSub["iSOsID"].ToString());
                                    z_rowSub.setAttribute("iorderrowno", crowSub["iRowNo"].ToString());
                                    z_rowSub.setAttribute("editprop", "A");
                                    z_rowSub.setAttribute("irowno", irowno.ToString());
                                    z_rowSub.setAttribute("bgift", crowSub["bgift"].ToString());
                                    //检验检疫
                                    z_rowSub.setAttribute("bqaneedcheck", bInvNeedQMCheck(loginSA, crowSub["cInvCode"].ToString(), mainRow["ccuscode"].ToString()));

                                    if (crowSub["idemandtype"] != DBNull.Value && Convert.ToInt32(crowSub["idemandtype"]) == 4)
                                    {
                                        z_rowSub.setAttribute("idemandtype", "4");
                                        z_rowSub.setAttribute("cdemandmemo", "电商订单交易编号");
                                        z_rowSub.setAttribute("cdemandcode", crowSub["cdemandcode"].ToString());
                                        z_rowSub.setAttribute("cdemandid", crowSub["cdemandcode"].ToString());
                                    }

                                    MSXML2.IXMLDOMNode rownode3 = dom2def.selectSingleNode("//rs:data");
                                    rownode3.appendChild(z_rowSub);
                                }
                            }
                        }
                    }

                    // Builds the main voucher body with one row per ordinary order line. It uses
                    // the same amount rules as the gift rows, plus the retail settlement amount
                    // and the zero-quantity cases.
                    for (int i = 0; i < invTable.Rows.Count; i++)
                    {

                        irowno++;
                        crow = invTable.Rows[i];
                        // Resets the flag for each line so a previous line's zero-quantity status
                        // does not carry over.
                        isDisGiftData = false;

                        z_row = dom2.createElement("z:row");
                        z_row.setAttribute("bsaleprice", "1");
                        z_row.setAttribute("cinvcode", crow["cInvCode"].ToString());
                        z_row.setAttribute("cinvname", crow["cInvName"].ToString());
                        // Service items and bInvType items get no warehouse, so no stock is drawn
                        // for them.
                        z_row.setAttribute("cwhcode", (Convert.ToBoolean(crow["bService"]) || Convert.ToBoolean(crow["bInvType"])) ? "" : crow["cWhCode"].ToString());
                        z_row.setAttribute("igrouptype", crow["igrouptype"].ToString());
                        z_row.setAttribute("cgroupcode", crow["cgroupcode"].ToString());
                        mPayment = (decimal.Parse(crow["payment"].ToString()) - decimal.Parse(crow["refund_fee"].ToString()));
                        mNum = (decimal.Parse(crow["num"].ToString()) - decimal.Parse(crow["refund_num"].ToString()));
                        if (crow["igrouptype"].ToString() != "0")
                        {
                            mNum = (decimal.Parse(crow["num"].ToString()) - decimal.Parse(crow["refund_num"].ToString())) * decimal.Parse(crow["iebrate"].ToString());
                        }

                        decimal iTaxrate;
                        if (crow["itaxrate"] != null && crow["itaxrate"] != System.DBNull.Value) iTaxrate = Convert.ToDecimal(crow["itaxrate"]); else iTaxrate = 0.0M;
                        mTaxprice = decimal.Round((mPayment * (iTaxrate / (100 + iTaxrate))), 2);

                        //增值税专用
                        mTax = mPayment - mTaxprice;
                        // As with the gift rows, lines with refund state 0 keep the sales order's
                        // figures. The rest are rebuilt from the net payment and quantity.
                        if (crow["crefundstate"].ToString() == "0" || (mPayment == decimal.Parse(crow["iquantity"].ToString()) && mNum == decimal.Parse(crow["isum"].ToString())))
                        {
                            //增值税发票. 用酒头的金额等不修改.
                            z_row.setAttribute("iquantity", decimal.Parse(crow["iquantity"].ToString()).ToString());
                            if (crow["inum"] != null && crow["inum"].ToString() != "") z_row.setAttribute("inum", decimal.Parse(crow["inum"].ToString()).ToString());
                            z_row.setAttribute("cunitid", crow["cUnitID"].ToString());
                            z_row.setAttribute("iinvexchrate", crow["iinvexchrate"].ToString());
                            z_row.setAttribute("itaxrate", decimal.Parse(crow["itaxrate"].ToString()).ToString());
                            z_row.setAttribute("iquotedprice", decimal.Parse(crow["iquotedprice"].ToString()).ToString());
                            z_row.setAttribute("iunitprice", decimal.Parse(crow["iunitprice"].ToString()).ToString());
                            z_row.setAttribute("itaxunitprice", decimal.Parse(crow["itaxunitprice"].ToString()).ToString());
                            z_row.setAttribute("imoney", decimal.Parse(crow["imoney"].ToString()).ToString());
                            z_row.setAttribute("itax", decimal.Parse(crow["itax"].ToString()).ToString());
                            z_row.setAttribute("isum", decimal.Parse(crow["isum"].ToString()).ToString());
                            z_row.setAttribute("idiscount", decimal.Parse(crow["idiscount"].ToString()).ToString());
                            z_row.setAttribute("inatunitprice", decimal.Parse(crow["inatunitprice"].ToString()).ToString());
                            z_row.setAttribute("inatmoney", decimal.Parse(crow["inatmoney"].ToString()).ToString());
                            z_row.setAttribute("inattax", decimal.Parse(crow["inattax"].ToString()).ToString());
                            z_row.setAttribute("inatsum", decimal.Parse(crow["inatsum"].ToString()).ToString());
                            z_row.setAttribute("inatdiscount", decimal.Parse(crow["inatdiscount"].ToString()).ToString());
                            z_row.setAttribute("kl", decimal.Parse(crow["kl"].ToString()).ToString());

                            z_row.setAttribute("kl2", decimal.Parse(crow["kl2"].ToString()).ToString());
                        }
                        else
                        {
                            /*电商价格计算时保留四位小数后，如果couable2有小数点后4位以上数据，金额需要重算*/
                            z_row.setAttribute("iquantity", mNum.ToString());
                            if (crow["inum"] != null && crow["inum"].ToString() != "" && crow["iinvexchrate"] != null)
                            {
                                if (Convert.ToDecimal(crow["iinvexchrate"]) != 0)
                                    z_row.setAttribute("inum", (mNum / decimal.Parse(crow["iinvexchrate"].ToString())).ToString());
                                else
                                    z_row.setAttribute("inum", mNum.ToString());
                            }
                            z_row.setAttribute("cunitid", crow["cUnitID"].ToString());
                            z_row.setAttribute("iinvexchrate", crow["iinvexchrate"].ToString());
                            z_row.setAttribute("itaxrate", decimal.Parse(crow["itaxrate"].ToString()).ToString());
                            z_row.setAttribute("iquotedprice", decimal.Parse(crow["iquotedprice"].ToString()).ToString());
                            // With zero remaining quantity, postage or discount lines stay "正常"
                            // rows. Any other line becomes a "退补" row without warehouse and is
                            // flagged, so it is never expanded into components.
                            if (mNum == 0)
                            {
                                z_row.setAttribute("iunitprice", "0");
                                z_row.setAttribute("itaxunitprice", "0");
                                z_row.setAttribute("inatunitprice", "0");
                                if (crow["isPostFee"].ToString() == "1" || crow["isDiscount"].ToString() == "1")
                                {
                                    z_row.setAttribute("itb", "正常");
                                    isDisGiftData = false;
                                }
                                else
                                {
                                    z_row.setAttribute("itb", "退补");
                                    z_row.setAttribute("cwhcode", "");
                                    isDisGiftData = true;
                                }
                            }
                            else
                            {
                                // A nonzero quantity gives unit prices from the amounts, e.g. 100
                                // and 113 over 2 give 50 and 56.5, and the row type "正常".
                                z_row.setAttribute("iunitprice", (mTax / mNum).ToString());
                                z_row.setAttribute("itaxunitprice", (mPayment / mNum).ToString());
                                z_row.setAttribute("inatunitprice", (mTax / mNum).ToString());
                                z_row.setAttribute("itb", "正常");
                            }
                            z_row.setAttribute("imoney", mTax.ToString());
                            z_row.setAttribute("itax", mTaxprice.ToString());
                            z_row.setAttribute("isum", mPayment.ToString());
                            // The discount and kl follow the same rule as the gift rows. For
                            // example, list 60, quantity 2 and payment 113 give discount 7 and kl
                            // ≈ 94.17.
                            z_row.setAttribute("idiscount", (decimal.Parse(crow["iquotedprice"].ToString()) * mNum - mPayment).ToString());
                            z_row.setAttribute("inatmoney", mTax.ToString());
                            z_row.setAttribute("inattax", mTaxprice.ToString());
                            z_row.setAttribute("inatsum", mPayment.ToString());
                            z_row.setAttribute("inatdiscount", (decimal.Parse(crow["iquotedprice"].ToString()) * mNum - mPayment).ToString());
                            if (decimal.Parse(crow["iquotedprice"].ToString()) == 0 || mNum == 0)
                                z_row.setAttribute("kl", "100");
                            else
                                z_row.setAttribute("kl", (mPayment * 100 / (decimal.Parse(crow["iquotedprice"].ToString()) * mNum)).ToString());

                            z_row.setAttribute("kl2", decimal.Parse(crow["kl2"].ToString()).ToString());
                        }

                        z_row.setAttribute("cfree1", crow["cFree1"].ToString());
                        z_row.setAttribute("cfree2", crow["cFree2"].ToString());
                        z_row.setAttribute("cfree3", crow["cFree3"].ToString());
                        z_row.setAttribute("cfree4", crow["cFree4"].ToString());
                        z_row.setAttribute("cfree5", crow["cFree5"].ToString());
                        z_row.setAttribute("cfree6", crow["cFree6"].ToString());
                        z_row.setAttribute("cfree7", crow["cFree7"].ToString());
                        z_row.setAttribute("cfree8", crow["cFree8"].ToString());
                        z_row.setAttribute("cfree9", crow["cFree9"].ToString());
                        z_row.setAttribute("cfree10", crow["cFree10"].ToString());
                        //udf
                        z_row.setAttribute("cdefine22", crow["cDefine22"].ToString().Replace("'", "''"));
                        z_row.setAttribute("cdefine23", crow["cDefine23"].ToString().Replace("'", "''"));
                        z_row.setAttribute("cdefine24", crow["cDefine24"].ToString().Replace("'", "''"));
                        z_row.setAttribute("cdefine25", crow["cDefine25"].ToString().Replace("'", "''"));
                        z_row.setAttribute("cdefine26", crow["cDefine26"].ToString().Replace("'", "''"));
                        z_row.setAttribute("cdefine27", crow["cDefine27"].ToString().Replace("'", "''"));
                        z_row.setAttribute("cdefine28", crow["cDefine28"].ToString().Replace("'", "''"));
                        z_row.setAttribute("cdefine29", crow["cDefine29"].ToString().Replace("'", "''"));
                        z_row.setAttribute("cdefine30", crow["cDefine30"].ToString().Replace("'", "''"));
                        z_row.setAttribute("cdefine31", crow["cDefine31"].ToString().Replace("'", "''"));
                        z_row.setAttribute("cdefine32", crow["cDefine32"].ToString().Replace("'", "''"));
                        z_row.setAttribute("cdefine33", crow["cDefine33"].ToString().Replace("'", "''"));
                        z_row.setAttribute("cdefine34", crow["cDefine34"].ToString().Replace("'", "''"));
                        z_row.setAttribute("cdefine35", crow["cDefine35"].ToString().Replace("'", "''"));
                        z_row.setAttribute("cdefine36", crow["cDefine36"].ToString() == "" ? "" : Convert.ToDateTime(crow["cDefine36"]).ToString(scurdate));
                        z_row.setAttribute("cdefine37", crow["cDefine37"].ToString() == "" ? "" : Convert.ToDateTime(crow["cDefine37"]).ToString(scurdate));

                        z_row.setAttribute("cordercode", crow["cSOCode"].ToString());
                        z_row.setAttribute("csocode", crow["cSOCode"].ToString());
                        z_row.setAttribute("isosid", crow["iSOsID"].ToString());
                        z_row.setAttribute("iorderrowno", crow["iRowNo"].ToString());
                        z_row.setAttribute("memo", mainRow["seller_memo"].ToString());
                        z_row.setAttribute("editprop", "A");
                        z_row.setAttribute("irowno", irowno.ToString());
                        z_row.setAttribute("bgift", crow["bgift"].ToString());
                        //零售核算
                        //建议客单价 = fStorageOffsetMoney - fStorageDiscountMoney - (fStorageRefundMoney - fStorageDiscountRefundMoney) --OS_Order
                        z_row.setAttribute("fretailsettleamount", (Convert.ToDecimal(crow["fStorageOffsetMoney"]) - Convert.ToDecimal(crow["fStorageDiscountMoney"]) - (Convert.ToDecimal(crow["fStorageRefundMoney"]) - Convert.ToDecimal(crow["fStorageDiscountRefundMoney"]))));

                        //检验检疫
                        z_row.setAttribute("bqaneedcheck", bInvNeedQMCheck(loginSA, crow["cInvCode"].ToString(), mainRow["ccuscode"].ToString()));

                        if (crow["idemandtype"] != DBNull.Value && Convert.ToInt32(crow["idemandtype"]) == 4)
                        {
                            z_row.setAttribute("idemandtype", "4");
                            z_row.setAttribute("cdemandmemo", "电商订单交易编号");
                            z_row.setAttribute("cdemandcode", crow["cdemandcode"].ToString());
                            z_row.setAttribute("cdemandid", crow["cdemandcode"].ToString());
                        }

                        // Flagged zero-quantity lines and lines without components are appended
                        // plainly. Kit lines expand into a parent row and component rows in the
                        // same way as in the gift voucher.
                        if (isDisGiftData || !subDic.ContainsKey(crow["iOrderID"].ToString()))
                        {
                            z_row.setAttribute("bptomodel", "否");
                            MSXML2.IXMLDOMNode rownode3 = dom2.selectSingleNode("//rs:data");
                            rownode3.appendChild(z_row);
                        }
                        else
                        {
                            z_row.setAttribute("icalctype", "0");
                            z_row.setAttribute("bptomodel", "是");
                            z_row.setAttribute("cwhcode", "");
                            z_row.setAttribute("cparentcode", crow["cparentcode"].ToString());

                            MSXML2.IXMLDOMNode rownode2 = dom2.selectSingleNode("//rs:data");
                            rownode2.appendChild(z_row);

                            decimal mNum2 = 0;

                            foreach (DataRow crowSub in subDic[crow["iOrderID"].ToString()])
                            {
                                irowno++;
                                MSXML2.IXMLDOMElement z_rowSub = dom2.createElement("z:row");
                                z_rowSub.setAttribute("icalctype", "0");
                                z_rowSub.setAttribute("bptomodel", "否");
                                z_rowSub.setAttribute("cchildcode", crowSub["cchildcode"].ToString());
                                z_rowSub.setAttribute("fchildqty", crowSub["fchildqty"].ToString());
                                z_rowSub.setAttribute("fchildrate", crowSub["fchildrate"].ToString());

                                // The component quantity scales with the parent's net quantity. A
                                // refund of one of three kits with fchildqty 2 leaves 2 × 2 = 4
                                // units.
                                mNum2 = mNum * decimal.Parse(crowSub["fchildqty"].ToString());

                                z_rowSub.setAttribute("bsaleprice", "1");
                                z_rowSub.setAttribute("cinvcode", crowSub["cInvCode"].ToString());
                                z_rowSub.setAttribute("cinvname", crowSub["cInvName"].ToString());
                                z_rowSub.setAttribute("cwhcode", crowSub["cWhCode"].ToString());
                                z_rowSub.setAttribute("igrouptype", crowSub["igrouptype"].ToString());
                                z_rowSub.setAttribute("cgroupcode", crowSub["cgroupcode"].ToString());
                                z_rowSub.setAttribute("iquantity", mNum2.ToString());
                                if (crowSub["inum"].ToString() != "") z_rowSub.setAttribute("inum", (mNum2 / decimal.Parse(crowSub["iinvexchrate"].ToString())).ToString());
                                z_rowSub.setAttribute("cunitid", crowSub["cUnitID"].ToString());
                                z_rowSub.setAttribute("iinvexchrate", crowSub["iinvexchrate"].ToString());
                                z_rowSub.setAttribute("itaxrate", decimal.Parse(crowSub["itaxrate"].ToString()).ToString());
                                z_rowSub.setAttribute("iquotedprice", "0");
                                z_rowSub.setAttribute("iunitprice", "0");
                                z_rowSub.setAttribute("itaxunitprice", "0");
                                z_rowSub.setAttribute("imoney", "0");
                                z_rowSub.setAttribute("itax", "0");
                                z_rowSub.setAttribute("isum", "0");
                                z_rowSub.setAttribute("idiscount", "0");
                                z_rowSub.setAttribute("inatunitprice", "0");
                                z_rowSub.setAttribute("inatmoney", "0");
                                z_rowSub.setAttribute("inattax", "0");
                                z_rowSub.setAttribute("inatsum", "0");
                                z_rowSub.setAttribute("inatdiscount", "0");
                                z_rowSub.setAttribute("kl", "100");
                                z_rowSub.setAttribute("kl2", decimal.Parse(crowSub["kl2"].ToString()).ToString());

                                z_rowSub.setAttribute("cfree1", crowSub["cFree1"].ToString());
                                z_rowSub.setAttribute("cfree2", crowSub["cFree2"].ToString());
                                z_rowSub.setAttribute("cfree3", crowSub["cFree3"].ToString());
                                z_rowSub.setAttribute("cfree4", crowSub["cFree4"].ToString());
                                z_rowSub.setAttribute("cfree5", crowSub["cFree5"].ToString());
                                z_rowSub.setAttribute("cfree6", crowSub["cFree6"].ToString());
                                z_rowSub.setAttribute("cfree7", crowSub["cFree7"].ToString());
                                z_rowSub.setAttribute("cfree8", crowSub["cFree8"].ToString());
                                z_rowSub.setAttribute("cfree9", crowSub["cFree9"].ToString());
                                z_rowSub.setAttribute("cfree10", crowSub["cFree10"].ToString());
                                //udf
                                z_rowSub.setAttribute("cdefine22", crowSub["cDefine22"].ToString().Replace("'", "''"));
                                z_rowSub.setAttribute("cdefine23", crowSub["cDefine23"].ToString().Replace("'", "''"));
                                z_rowSub.setAttribute("cdefine24", crowSub["cDefine24"].ToString().Replace("'", "''"));
                                z_rowSub.setAttribute("cdefine25", crowSub["cDefine25"].ToString().Replace("'", "''"));
                                z_rowSub.setAttribute("cdefine26", crowSub["cDefine26"].ToString().Replace("'", "''"));
                                z_rowSub.setAttribute("cdefine27", crowSub["cDefine27"].ToString().Replace("'", "''"));
                                z_rowSub.setAttribute("cdefine28", crowSub["cDefine28"].ToString().Replace("'", "''"));
                                z_rowSub.setAttribute("cdefine29", crowSub["cDefine29"].ToString().Replace("'", "''"));
                                z_rowSub.setAttribute("cdefine30", crowSub["cDefine30"].ToString().Replace("'", "''"));
                                z_rowSub.setAttribute("cdefine31", crowSub["cDefine31"].ToString().Replace("'", "''"));
                                z_rowSub.setAttribute("cdefine32", crowSub["cDefine32"].ToString().Replace("'", "''"));
                                z_rowSub.setAttribute("cdefine33", crowSub["cDefine33"].ToString().Replace("'", "''"));
                                z_rowSub.setAttribute("cdefine34", crowSub["cDefine34"].ToString().Replace("'", "''"));
                                z_rowSub.setAttribute("cdefine35", crowSub["cDefine35"].ToString().Replace("'", "''"));
                                z_rowSub.setAttribute("cdefine36", crowSub["cDefine36"].ToString() == "" ? "" : Convert.ToDateTime(crowSub["cDefine36"]).ToString(scurdate));
                                z_rowSub.setAttribute("cdefine37", crowSub["cDefine37"].ToString() == "" ? "" : Convert.ToDateTime(crowSub["cDefine37"]).ToString(scurdate));

                                z_rowSub.setAttribute("cordercode", crowSub["cSOCode"].ToString());
                                z_rowSub.setAttribute("csocode", crowSub["cSOCode"].ToString());
                                z_rowSub.setAttribute("isosid", crowSub["iSOsID"].ToString());
                                z_rowSub.setAttribute("iorderrowno", crowSub["iRowNo"].ToString());
                                z_rowSub.setAttribute("editprop", "A");
                                z_rowSub.setAttribute("irowno", irowno.ToString());
                                z_rowSub.setAttribute("bgift", crowSub["bgift"].ToString());
                                //检验检疫
                                z_rowSub.setAttribute("bqaneedcheck", bInvNeedQMCheck(loginSA, crowSub["cInvCode"].ToString(), mainRow["ccuscode"].ToString()));
                                if (crowSub["idemandtype"] != DBNull.Value && Convert.ToInt32(crowSub["idemandtype"]) == 4)
                                {
                                    z_rowSub.setAttribute("idemandtype", "4");
                                    z_rowSub.setAttribute("cdemandmemo", "电商订单交易编号");
                                    z_rowSub.setAttribute("cdemandcode", crowSub["cdemandcode"].ToString());
                                    z_rowSub.setAttribute("cdemandid", crowSub["cdemandcode"].ToString());
                                }
                                MSXML2.IXMLDOMNode rownode3 = dom2.selectSingleNode("//rs:data");
                                rownode3.appendChild(z_rowSub);
                            }
                        }
                    }

                    // The main voucher is saved in mode 0 and then verified. Either failure throws
                    // with the returned text, followed by each credit and credit-date error's
                    // cname and unpay values from the response DOM, which rolls back the group.
                    object oparameter3 = new object();
                    object[] para2 = { dom, dom2, 0, oparameter3 };
                    string Ret2 = (string)Interaction.CallByName(voucher, "Save", CallType.Method, para2);
                    if (Ret2 != null && Ret2 != "")
                    {
                        string Msg = Ret2;
                        if (dom.selectNodes("//error/credit") != null && dom.selectNodes("//error/credit").length > 0)
                        {
                            for (int i = 0; i < dom.selectNodes("//error/credit").length; i++)
                            {
                                Msg += dom.selectNodes("//error/credit").get_item(i).attributes.getNamedItem("cname").nodeValue + dom.selectNodes("//error/credit").get_item(i).attributes.getNamedItem("unpay").nodeValue.ToString();
                            }
                        }
                        if (dom.selectNodes("//error/creditdate") != null && dom.selectNodes("//error/creditdate").length > 0)
                        {
                            for (int i = 0; i < dom.selectNodes("//error/creditdate").length; i++)
                            {
                                Msg += dom.selectNodes("//error/creditdate").get_item(i).attributes.getNamedItem("cname").nodeValue + dom.selectNodes("//error/creditdate").get_item(i).attributes.getNamedItem("unpay").nodeValue.ToString();
                            }
                        }
                        throw new Exception(Msg);
                    }
                    // bSAVERIFY is set to true before VerifyVouch and passed with the saved head
                    // DOM.
                    bSAVERIFY = true;
                    object[] para3 = { dom, bSAVERIFY };
                    string RetVf = (string)Interaction.CallByName(voucher, "VerifyVouch", CallType.Method, para3);
                    if (RetVf != null && RetVf != "")
                    {
                        string Msg = RetVf;
                        if (dom.selectNodes("//error/credit") != null && dom.selectNodes("//error/credit").length > 0)
                        {
                            for (int i = 0; i < dom.selectNodes("//error/credit").length; i++)
                            {
                                Msg += dom.selectNodes("//error/credit").get_item(i).attributes.getNamedItem("cname").nodeValue + dom.selectNodes("//error/credit").get_item(i).attributes.getNamedItem("unpay").nodeValue.ToString();
                            }
                        }
                        if (dom.selectNodes("//error/creditdate") != null && dom.selectNodes("//error/creditdate").length > 0)
                        {
                            for (int i = 0; i < dom.selectNodes("//error/creditdate").length; i++)
                            {
                                Msg += dom.selectNodes("//error/creditdate").get_item(i).attributes.getNamedItem("cname").nodeValue + dom.selectNodes("//error/creditdate").get_item(i).attributes.getNamedItem("unpay").nodeValue.ToString();
                            }
                        }
                        throw new Exception(Msg);
                    }
                    // dlid is read from the saved head row and passed with dom to
                    // GetVoucherDataHead. WriteBack later reads dlid and cdlcode from dom's first
                    // row.
                    cBill = dom.getElementsByTagName("z:row").get_item(0).attributes.getNamedItem("dlid").text;
                    object[] para4 = { dom, cBill };
                    Interaction.CallByName(voucher, "GetVoucherDataHead", CallType.Method, para4);
                    dicVouchs.Add((long)mainRow["autoID"], dom);
                    // The gift voucher is saved, verified and reloaded the same way, but only when
                    // domdef received a head row. Its error details are read from domdef.
                    if (domdef.getElementsByTagName("z:row") != null && domdef.getElementsByTagName("z:row").length > 0)
                    {
                        object[] para5 = { domdef, dom2def, 0, oparameter3 };
                        Ret2 = (string)Interaction.CallByName(voucher, "Save", CallType.Method, para5);
                        if (Ret2 != null && Ret2 != "")
                        {
                            string Msg = Ret2;
                            if (domdef.selectNodes("//error/credit") != null && domdef.selectNodes("//error/credit").length > 0)
                            {
                                for (int i = 0; i < domdef.selectNodes("//error/credit").length; i++)
                                {
                                    Msg += domdef.selectNodes("//error/credit").get_item(i).attributes.getNamedItem("cname").nodeValue + domdef.selectNodes("//error/credit").get_item(i).attributes.getNamedItem("unpay").nodeValue.ToString();
                                }
                            }
                            if (domdef.selectNodes("//error/creditdate") != null && domdef.selectNodes("//error/creditdate").length > 0)
                            {
                                for (int i = 0; i < domdef.selectNodes("//error/creditdate").length; i++)
                                {
                                    Msg += domdef.selectNodes("//error/creditdate").get_item(i).attributes.getNamedItem("cname").nodeValue + domdef.selectNodes("//error/creditdate").get_item(i).attributes.getNamedItem("unpay").nodeValue.ToString();
                                }
                            }
                            throw new Exception(Msg);
                        }
                        bSAVERIFY = true;
                        object[] para6 = { domdef, bSAVERIFY };
                        RetVf = (string)Interaction.CallByName(voucher, "VerifyVouch", CallType.Method, para6);
                        if (RetVf != null && RetVf != "")
                        {
                            string Msg = RetVf;
                            if (domdef.selectNodes("//error/credit") != null && domdef.selectNodes("//error/credit").length > 0)
                            {
                                for (int i = 0; i < domdef.selectNodes("//error/credit").length; i++)
                                {
                                    Msg += domdef.selectNodes("//error/credit").get_item(i).attributes.getNamedItem("cname").nodeValue + domdef.selectNodes("//error/credit").get_item(i).attributes.getNamedItem("unpay").nodeValue.ToString();
                                }
                            }
                            if (domdef.selectNodes("//error/creditdate") != null && domdef.selectNodes("//error/creditdate").length > 0)
                            {
                                for (int i = 0; i < domdef.selectNodes("//error/creditdate").length; i++)
                                {
                                    Msg += domdef.selectNodes("//error/creditdate").get_item(i).attributes.getNamedItem("cname").nodeValue + domdef.selectNodes("//error/creditdate").get_item(i).attributes.getNamedItem("unpay").nodeValue.ToString();
                                }
                            }
                            throw new Exception(Msg);
                        }
                        cBill = domdef.getElementsByTagName("z:row").get_item(0).attributes.getNamedItem("dlid").text;
                        object[] para7 = { domdef, cBill };
                        Interaction.CallByName(voucher, "GetVoucherDataHead", CallType.Method, para7);
                    }
                    // WriteBack runs on the same ADODB connection before CommitTrans, so trade
                    // status and mapping rows commit or roll back together with the vouchers. Only
                    // after the commit is the group counted as shipped.
                    WriteBack(listGroup[key], dom, domdef, conn);
                    conn.CommitTrans();
                    // The DataSet is released only on success. A failed group leaves it to the
                    // garbage collector.
                    ds.Dispose();
                    this.ObjParam.SingleShipCount += listGroup[key].Count;
                }
                catch (Exception ex)
                {                                   
                    // Rolls back the group, including the promotion changes and both vouchers.
                    // errMsg gets one line per failed group for ObjParam.errMsg, the error log
                    // gets the bare message, and the stack trace goes only to the file log.
                    conn.RollbackTrans();
                    errMsg = errMsg + "合并发货错误 " + ex.Message + "\n";
                    this.WriteErrLog(listGroup[key], ex.Message);
                    this.ObjParam.SingleShipFCount += listGroup[key].Count;
                    LogHelper.Logger("[" + System.DateTime.Now.ToString() + "]" + "订单合并发货错误：" + ex.Message + ex.StackTrace);

                    continue;
                }
                #endregion
                }
                // Cleanup after all groups. DropTable removes the promotion work tables, which
                // exist only when bMergeJoinPromo ran.
                conn.Close();
                if (listGroup != null) listGroup.Clear();
                if (invTable != null) invTable.Dispose();
                if (giftTable != null) giftTable.Dispose();
                if (subDic != null) subDic.Clear();
                if (dicVouchs != null) dicVouchs.Clear();
                EBPubClass.DropTable(tes1, null, null);
                EBPubClass.DropTable(tes2, null, null);

                // errMsg collects the per-group failures. The method returns true once the loop
                // finishes, even if every group failed, so the counters carry the result.
                this.ObjParam.errMsg = errMsg;

                System.DateTime endTime = System.DateTime.Now;
                TimeSpan ts = endTime.Subtract(beginTime);
                t = "**EB_Log[TradeMergeShipBP-订单合并发货]：" + "订单合并发货结束[" + System.DateTime.Now.ToString() + "]，用时[" + ts.TotalSeconds + "]秒，合并发货成功订单数量：[" + this.ObjParam.SingleShipCount + "]" + "*****************";
                LogHelper.Logger(t);

                return true;
                #endregion
            }
        }

        /// <summary>
        /// 取得需要合并的订单列表（组装map）
        /// </summary>
        /// <param name="shopID">店铺ID</param>
        /// <param name="tradeIDs">订单ID集合</param>
        /// <returns></returns>
        private Dictionary<string, List<string>> GetTrade(
            long shopID,
            ICollection<string> tradeIDs,
            string mergeSql,
            string noChr,
            ref Dictionary<string, string> dicMemoList,
            ref Dictionary<string, string> dicSMemoList,
            ref Dictionary<string, string> dicBMsgList)
        {
            // Null or empty input returns null, which Do treats the same as no groups.
            if (tradeIDs == null || tradeIDs.Count == 0) return null;

            DataSet ds = null;
            // Returns one row per non-held trade with its memos and group key. With a marker,
            // marked trades are keyed by their own autoid so they stay alone. isHold <> 1 is false
            // for a null isHold, so such trades are left out as well.
            if (noChr.Length == 0)
                ds = SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, "select autoid,( isnull(seller_memo,'') + isnull(buyer_message,'') ) as memo,isnull(seller_memo,'') as seller_memo,isnull(buyer_message,'') as buyer_message," + mergeSql + " as groupKey  from EB_Trade where isHold <> 1 and autoid in (" + string.Join(",", tradeIDs.ToArray()) + ") order by groupKey");
            else
                ds = SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, "select autoid,( isnull(seller_memo,'') + isnull(buyer_message,'') ) as memo,isnull(seller_memo,'') as seller_memo,isnull(buyer_message,'') as buyer_message,case when isnull(seller_memo,'') like '%" + noChr + "%' then cast(autoid as nvarchar) else " + mergeSql + " end as groupKey  from EB_Trade where isHold <> 1 and autoid in (" + string.Join(",", tradeIDs.ToArray()) + ") order by groupKey");

            if (ds == null || ds.Tables[0].Rows.Count == 0) return null;

            // GroupBy keeps the order of first appearance, so groups come out in ORDER BY groupKey
            // order and trades inside a group in row order. The first trade of each group is the
            // one Do uses as voucher header.
            IEnumerable<IGrouping<string, DataRow>> groups = from p in ds.Tables[0].AsEnumerable()
                                                             group p by p["groupKey"].ToString()
                                                                 into result
                                                                 select result;

            Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();

            foreach (IGrouping<string, DataRow> group in groups)
            {
                if (dic.ContainsKey(group.Key)) continue;
                List<string> val = new List<string>();
                string mm = "";
                string ssm = "";
                string bm = "";
                // For each group, the trade IDs are collected and the three memo texts are joined
                // with a trailing space each. Seller memos "A" and "B" give "A B ".
                foreach (DataRow row in group.ToList())
                {
                    val.Add(row["autoID"].ToString());
                    mm = mm + row["memo"].ToString() + " ";
                    ssm = ssm + row["seller_memo"].ToString() + " ";
                    bm = bm + row["buyer_message"].ToString() + " ";
                }
                if (val.Count == 0) continue;

                // The three ref dictionaries receive exactly the result's keys. Add throws if a
                // caller passes a dictionary that already holds one of them.
                dic.Add(group.Key, val);
                dicMemoList.Add(group.Key, mm);
                dicSMemoList.Add(group.Key, ssm);
                dicBMsgList.Add(group.Key, bm);
            }
            return dic;
        }

        /// <summary>
        /// Builds a single SQL batch for one group and runs it on the caller's ADODB connection,
        /// inside that group's transaction. It sets each trade's shipping status and dispatch
        /// reference, logs an operation per trade, and adds trade-to-dispatch mapping rows for the
        /// main voucher and, when present, the gift voucher. Every trade of the group gets the same
        /// dispatch ID and code from dom's head row.
        /// </summary>
        private void WriteBack(List<string> autoIDList, MSXML2.IXMLDOMDocument2 dom, MSXML2.IXMLDOMDocument2 dom_platdis, ADODB.Connection conn)
        {

            StringBuilder sb = new StringBuilder("");
            string sqlLog;
            string sqlj;
            string sqlDlid;
            string cdlcode;
            MSXML2.IXMLDOMNode node = null;
            int f = 0;
            int d = 0;
            foreach (string g in autoIDList)
            {
                node = dom.getElementsByTagName("z:row").get_item(0);
                sqlDlid = node.attributes.getNamedItem("dlid").text;
                cdlcode = node.attributes.getNamedItem("cdlcode").text;
                string jerw = g;
                // f counts the trade's order lines on non-virtual items, and d is 1 when the trade
                // ships by ECDeliver. Both are read through ConnectionStringForNet, outside the
                // ADODB transaction.
                sqlLog = "select count(1) from EB_Order o with(nolock) " +
                "inner join EB_Item i with(nolock) on i.OID = o.cItemID " +
                 "where i.bVirtual = 0 and o.ParentID = " + g
                 ;

                 sqlj = "select count(1) from EB_Trade with(nolock) "
                     +   "where cShipMode = N'ECDeliver' and autoID = " + g
                     ;

                 // A trade with only virtual items (f = 0) or ECDeliver shipping becomes
                 // ShipConfirm and is marked uploaded with an upload time. Every other trade
                 // becomes Shipped. For example, a trade whose two lines are both virtual items
                 // gives f = 0 and so ShipConfirm.
                 f = (int)SqlDB.ExecuteScalar(this.ObjParam.LoginInfo.ConnectionStringForNet, sqlLog);
                 d = (int)SqlDB.ExecuteScalar(this.ObjParam.LoginInfo.ConnectionStringForNet, sqlj);
                 //修改发货时间
                 if (d > 0 || f == 0)
                     sb.Append("update eb_trade set dShipTime= getdate(), sysstatus=N'ShipConfirm',isupload = 1,dUploadTime = getdate(),cShipCode=N'" + cdlcode + "'" + ",cShipID = " + sqlDlid + " where autoID = " + g + ";");
                 else
                     sb.Append("update eb_trade set dShipTime= getdate(), sysstatus=N'Shipped',cShipCode=N'" + cdlcode + "'" + ",cShipID = " + sqlDlid + " where autoID = " + g + ";");
                 // Operation log per trade with action 发货 and batch flag "0". The user name is
                 // quote-escaped because it is spliced into the EXEC text.
                 string pf = "exec EB_PROC_Operationlog " +
                               " N'" + jerw.ToString() + "', " +
                               " 'null', " +
                               " N'null', " +
                               " '0', " +
                               " N'发货', " +
                               " '" + (this.ObjParam.LoginInfo.UserInfo.UserName ?? "").Replace("'", "''") + "';";
                sb.Append(pf);
            }
            
 
            // Mapping rows link each trade, by t_autoid, to the main dispatch voucher. NOT EXISTS
            // keeps each trade and dispatch pair unique if the batch runs again.
            foreach (string h in autoIDList)
            {
                node = dom.getElementsByTagName("z:row").get_item(0);
                sqlDlid = node.attributes.getNamedItem("dlid").text;
                cdlcode = node.attributes.getNamedItem("cdlcode").text;
                sb.Append("if not exists (select 1 from EB_TradeDispatchMapping where t_autoid=" + h + " and cshipid=" + sqlDlid + ") insert into EB_TradeDispatchMapping(tid,t_autoid,ctradecode,cshipid,cShipCode,cshopid,cbustype) select tid,autoid,ctradecode,"
                + sqlDlid + ",'" + cdlcode + "',cshopid,isnull(cbustype,'普通销售') cbustype from eb_trade where autoid= " + h + ";");//因合并发货可能一个发货单对应多个订单,改用t_autoid
            }
            foreach (string gi in autoIDList)
            {
                // Gift voucher mappings are added only when dom_platdis has a head row.
                // get_item(0) returns null on an empty node list.
                node = dom_platdis.getElementsByTagName("z:row").get_item(0);
                if (node != null)
                {
                    sqlDlid = node.attributes.getNamedItem("dlid").text;
                    cdlcode = node.attributes.getNamedItem("cdlcode").text;
                    sb.Append("if not exists (select 1 from EB_TradeDispatchMapping where t_autoid=" + gi + " and cshipid=" + sqlDlid + ") insert into EB_TradeDispatchMapping(tid,t_autoid,ctradecode,cshipid,cShipCode,cshopid,cbustype) select tid,autoid,ctradecode,"
                    + sqlDlid + ",'" + cdlcode + "',cshopid,isnull(cbustype,'普通销售') cbustype from eb_trade where autoid= " + gi + ";");
                }
            }
            if (sb.Length > 0)
            {
                 object ffg;
                 // Every statement of the group runs in one Execute call, so a failing statement
                 // raises into Do's catch and rolls back the group.
                 conn.Execute(sb.ToString(), out ffg);
            }
        }

        /// <summary>
        /// Looks up the tids of the given trade IDs and writes one error text for all of them under
        /// a single comma-joined tid value. An empty ID list, or no matching trade, writes nothing.
        /// </summary>
        private void WriteErrLog(List<string> idList, string err)
        {
            if (idList.Count == 0) return;
            StringBuilder sb = new StringBuilder("");
            string s = string.Join(",", idList.ToArray());
            DataSet ds = SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, "select tid from EB_Trade where autoID in (" + s + ")");
            if (ds == null || ds.Tables[0].Rows.Count == 0) return;
            string tid = "";
            tid = ds.Tables[0].Rows[0][0].ToString();
            for (int i = 1; i < ds.Tables[0].Rows.Count; i++)
            {
                DataRow dr = ds.Tables[0].Rows[i];
                tid = tid + "," + dr[0].ToString();
            }
            //非价税分离模式
            string[] errArr = Regex.Split(err, "，详细错误如下", RegexOptions.IgnoreCase);
            if (errArr != null && errArr.Length > 0)
            {
                err = errArr[0];
            }
            // Messages longer than 255 characters are stored as consecutive 255-character rows. A
            // 600-character message gives rows of 255, 255 and 90, and exactly 510 characters give
            // two rows with no remainder. Short messages are trimmed, long ones are not.
            if (err.Length > 255)
            {
                int loop = err.Length / 255;
                int j = 0;
                for (j = 0; j < loop; j++)
                {
                    sb.Append("insert into EB_ErrLog (tid, cErrLog, cAction, time) values(N'" + tid + "','" + err.Substring(j * 255, 255).Replace("'", "''") + "', '发货' , getdate());");
                }
                if (err.Length % 255 > 0) sb.Append("insert into EB_ErrLog (tid, cErrLog, cAction, time) values(N'" + tid + "','" + err.Substring(j * 255).Replace("'", "''") + "', '发货' , getdate());");
            }
            else
                sb.Append("insert into EB_ErrLog (tid, cErrLog, cAction, time) values(N'" + tid + "','" + err.Trim().Replace("'", "''") + "', '发货' , getdate());");
            if (sb.Length > 0)
            {
                SqlDB.ExecuteNonQuery(this.ObjParam.LoginInfo.ConnectionStringForNet, sb.ToString());
            }
        }

        /// <summary>
        /// Writes one EB_ErrLog row per dictionary entry, with the key stored unchanged as tid. The
        /// callers in Do pass the comma-joined autoid list as key. The message is cut at the
        /// separator, trimmed and quote-escaped, but not split into 255-character pieces.
        /// </summary>
        private void WriteErrLog(Dictionary<string, string> dicErrLog)
        {
            StringBuilder sb = new StringBuilder("");
            foreach (string key in dicErrLog.Keys)
            {
                string err = dicErrLog[key];
                //非价税分离模式
                string[] errArr = Regex.Split(err, "，详细错误如下", RegexOptions.IgnoreCase);
                if (errArr != null && errArr.Length > 0)
                {
                    err = errArr[0];
                }
                sb.Append("insert into EB_ErrLog (tid, cErrLog, cAction, time) values('" + key + "','" + err.Trim().Replace("'","''") + "', '发货' , getdate());");
            }
            if (sb.Length > 0)
            {
                SqlDB.ExecuteNonQuery(this.ObjParam.LoginInfo.ConnectionStringForNet, sb.ToString());
            }
        }
        /// <summary>
        /// Returns "是" or "否" for the voucher's bqaneedcheck attribute. The QM check component is
        /// asked only when the sales option bFHQACheck is on, otherwise the answer is "否". Do calls
        /// it once per body row.
        /// </summary>
        private string bInvNeedQMCheck(U8Login.clsLogin login, string cinvcode, string ccuscode)
        {
            string bs = "否";
            bool b2 = false;
            if (EBPubClass.getSAAccInfomation("bFHQACheck"))
            {
                clsIsCheck FHQA = new clsIsCheckClass();
                b2 = FHQA.IsCheck(ref cinvcode, ref ccuscode, 0, ref login);
            }
            bs = b2 ? "是" : "否";
            return bs;
        }

        /// <summary>
        /// Makes sure a demand class with code keyCode exists and has no stop date on or before
        /// sDate, and creates it through IClsCommon.Add with name keyName when it does not. Returns
        /// an empty string when the class exists or was created, otherwise a message. Exceptions
        /// are turned into their message, so callers check only the string.
        /// </summary>
        private string CheckAddDemandArc(string keyCode, string keyName, string sDate, U8Login.clsLogin login)
        {
            string returnStr = "";
            try
            {
                string sql = "SELECT cRClassCode from AA_RequirementClass where cRClassCode=N'" + keyCode.Replace("'", "''") + "' and isnull(dstopdate,'9999-12-31') > '" + sDate + "'";
                object vc = SqlDB.ExecuteScalar(sql);
                if (vc != null && vc != DBNull.Value) return returnStr;

                U8SrvTrans.IClsCommon m_clsAss = new U8SrvTrans.IClsCommonClass();
                string strXML = "";
                string istrTableName = "";
                string strErrMsg = "";
                object oLogin = login;
                if (!m_clsAss.InitNew(ref oLogin))
                {
                    returnStr = "电商订单生效时初始化需求分类号保存失败！";
                    m_clsAss = null;
                }
                else
                {
                    // SecurityElement.Escape replaces &, <, >, quote and apostrophe with entities,
                    // so code and name cannot break the XML passed to Add.
                    strXML = "<aa_requirementclass>"
                            + "<crclasscode>" + System.Security.SecurityElement.Escape(keyCode) + "</crclasscode>"
                            + "<crclassname>" + System.Security.SecurityElement.Escape(keyName) + "</crclassname>"
                            + "<dstopdate></dstopdate>"
                            + "</aa_requirementclass>";
                    istrTableName = "aa_requirementclass";
                    if (!m_clsAss.Add(ref strXML, ref istrTableName, ref strErrMsg))
                    {
                        returnStr = "电商订单生效时需求分类号增加失败，错误原因:" + strErrMsg;
                        m_clsAss = null;
                    }
                    m_clsAss = null;
                }

            }
            catch (System.Exception e)
            {
                returnStr = e.Message;
            }
            return returnStr;
        }
        /// <summary>
        /// Each ID must parse as a 64-bit integer in the invariant culture. NumberStyles.Integer
        /// still allows surrounding whitespace and a leading sign, so " 42" and "-1" pass while
        /// "4a" or "1,2" throw and stop Do before any query.
        /// </summary>
        private static void CheckAutoIDs(IEnumerable<string> ids)
        {
            long value;
            foreach (string id in ids)
            {
                if (!long.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                {
                    throw new ArgumentException("电商订单ID格式不正确，无法发货。");
                }
            }
        }

        #region 过滤不允许手工发货的自提订单
        /// <summary>
        /// Finds the trades flagged isPickSelf = 1 in AutoIDList, adds their count to
        /// SingleShipFCount and removes them from AutoIDList. Except also drops duplicate IDs, so
        /// {1,2,2,3} without {3} gives {1,2}. Returns the removed IDs, or an empty list when there
        /// are none.
        /// </summary>
        private List<string> RemovePickSelfTrade()
        {
            List<string> pickList = new List<string>();

            DataSet ds = SqlDB.ExecuteDataSet(_objParam.LoginInfo.ConnectionStringForNet, "select autoid, tid from eb_trade where autoid in (" + string.Join(",", _objParam.AutoIDList.ToArray()) + ") and isPickSelf = 1 ");
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                pickList = ds.Tables[0].AsEnumerable().Select(p => p["autoID"].ToString()).ToList();
            }

            if (pickList.Count > 0)
            {
                this.ObjParam.SingleShipFCount += pickList.Count;

                IEnumerable<string> lac = this.ObjParam.AutoIDList.Except(pickList);
                this.ObjParam.AutoIDList = lac.ToList();
            }

            return pickList;
        }
        #endregion

    }
}
