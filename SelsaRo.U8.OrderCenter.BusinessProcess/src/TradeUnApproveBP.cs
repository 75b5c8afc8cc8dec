/*
 * Reverses approval for the trades in ObjParam.AutoIDList. It first sorts them into a plain path,
 * a UDH path and a blocked set, then widens both paths to trades that share a ship lot. Id lists
 * pass between queries as tables built by EBPubClass.CreateTempBulkTablebyIdList on one open
 * connection, and each returned table name is spliced into the next SQL text. Plain trades release
 * committed stock, lose express and ship details, and have their audit fields cleared; UDH trades
 * instead lose their linked sales order. Blocked trades are only written to EB_ErrLog, and
 * ObjParam.EffectiveCount collects the trades handled on each path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using SelsaRo.U8.EB.BusinessDB;
using System.Transactions;


namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// U易订货弃审BP
    /// </summary>
    public class TradeUnApproveBP
    {
        /// <summary>
        /// Holds the input ids, reason, clear flags, login (connection string, user name) and user
        /// token, and receives EffectiveCount; Do reads it without a null check, so it must be set
        /// before Do is called.
        /// </summary>
        ObjParam _objParam;
        bool _isSysRequest;

        /// <summary>
        /// U易订货审核参数
        /// </summary>
        public ObjParam ObjParam
        {
            get { return _objParam; }
            set { _objParam = value; }
        }

        /// <summary>
        /// 是否系统端请求(商城、分销商)
        /// </summary>
        public bool IsSysRequest
        {
            get { return _isSysRequest; }
            set { _isSysRequest = value; }
        }

        /// <summary>
        /// 执行弃审操作
        /// </summary>
        /// <returns></returns>
        public bool Do()
        {
            // Returns false without touching the database when the id list is null or empty;
            // otherwise returns OtherDo, which becomes false only when CommitOutQuantity reports
            // failure.
            List<string> tradeAutoIDList = null;
            //单张弃审是否要中止整个单据集的处理，否则继续处理。
            bool OtherDo = true;

            if (this.ObjParam.AutoIDList == null || this.ObjParam.AutoIDList.Count == 0)
            {
                return false;
            }
            else
            {
                tradeAutoIDList = this.ObjParam.AutoIDList;

                if (tradeAutoIDList.Count == 0)
                    return false;
            }

            string cReason = this.ObjParam.cReason;
            bool clearShipStatus = this.ObjParam.bClearShipStatus;
            bool clearExpressStatus = this.ObjParam.bClearExpressStatus;

            // tradeBlend gathers the blocked trades that are only logged at the end, while
            // tradeHasUDH and tradeAutoIDNoUDH are the two paths that actually get unapproved.
            List<string> tradeBlend = new List<string>();
            List<string> tradeNoUDH = new List<string>();

            List<string> tradeHasUDH = new List<string>();
            List<string> tradeAutoIDNoUDH = new List<string>();

            string NoUDHTmpName = "";
            string UDHTmpName = "";

            //1. 获得连接 
            SqlConnection udhConnection = new SqlConnection(this.ObjParam.LoginInfo.ConnectionStringForNet);
            // This one connection carries every query, table build and procedure call below, and
            // it is closed in the finally block at the end of the transaction.
            udhConnection.Open();

            // Loads every requested id into a table whose returned name is concatenated into the
            // SQL that follows.
            string tmptblname = EBPubClass.CreateTempBulkTablebyIdList(tradeAutoIDList, "unaudit_tmpids", udhConnection);
            // A trade counts as UDH when its shop's platform is 'udh', or when it has lines in
            // EB_Order and istoretype is 2; the union returns an id once even if it matches both
            // tests.
            string sql = "select e.autoid from eb_trade e inner join eb_shop p on p.oid=e.cShopID inner join " + tmptblname + " tmp on tmp.autoid=e.autoid where p.cEBPlatform='udh' "
                + " union select e.autoid from eb_trade e inner join EB_Order o on e.autoid = o.parentid inner join " + tmptblname + " tmp on tmp.autoid=e.autoid where isnull(e.istoretype,0) = 2";
            DataSet dsUDH = SqlDB.ExecuteDataSet(udhConnection, sql);
            if (dsUDH != null && dsUDH.Tables[0].Rows.Count > 0)
            {
                // From here on ids are compared as strings, so the values in AutoIDList must be
                // written exactly as autoid.ToString() prints them, or Except and Intersect will
                // not match them.
                tradeHasUDH = dsUDH.Tables[0].AsEnumerable().Select(p => p["autoid"].ToString()).ToList();
                // The plain path is the requested ids minus the UDH ones; for example, requested
                // {1,2,3} with UDH {2} leaves {1,3}.
                tradeAutoIDNoUDH = tradeAutoIDList.Except(tradeHasUDH).ToList();
                sql = "select e.autoid from eb_trade e inner join " + tmptblname + " tmp on tmp.autoid=e.autoid where isnull(isblend,0)=1;";
                DataSet dsBlendNoUDH = SqlDB.ExecuteDataSet(udhConnection, sql);
                // The blend query covers all requested ids, so Intersect keeps only blended plain
                // trades; a blended UDH trade is not blocked by this step.
                List<string> tradeBlendNoUDH = dsBlendNoUDH.Tables[0].AsEnumerable().Select(p => p["autoid"].ToString()).Intersect(tradeAutoIDNoUDH).ToList();
                dsBlendNoUDH.Dispose();
                // Blended plain trades leave the plain path and are only logged; for example,
                // {1,3} with 3 blended leaves {1} on the path and blocks 3.
                tradeAutoIDNoUDH = tradeAutoIDNoUDH.Except(tradeBlendNoUDH).ToList();
                tradeBlend.AddRange(tradeBlendNoUDH);

                dsUDH.Dispose();

                if (tradeHasUDH.Count > 0)
                {
                    string udhtmptblname = EBPubClass.CreateTempBulkTablebyIdList(tradeHasUDH, "unaudit_udhIDList", udhConnection);
                    // Blocks UDH trades whose linked sales order (csoid to so_sodetails) already
                    // has a dispatch list. Only shops with platform 'udh' are checked here, so
                    // istoretype 2 trades from other platforms pass this test.
                    sql = "select e.autoid from dispatchlists d inner join so_sodetails s on s.isosid=d.iSOsID inner join eb_trade e on e.csoid=s.id inner join eb_shop p on p.oid=e.cShopID"
                        + " inner join " + udhtmptblname + " tmp on tmp.autoid= e.autoid where p.cEBPlatform='udh';";

                    DataSet adsHasUDH = SqlDB.ExecuteDataSet(udhConnection, sql);
                    if (adsHasUDH != null && adsHasUDH.Tables[0].Rows.Count > 0)
                    {
                        // A trade yields one row per matching dispatch line, so tradeBlend can
                        // hold repeats; the later Except and the IN list give the same result
                        // either way.
                        tradeBlend.AddRange(adsHasUDH.Tables[0].AsEnumerable().Select(p => p["autoid"].ToString()));
                        tradeHasUDH = tradeHasUDH.Except(tradeBlend).ToList();
                    }
                    EBPubClass.DropTable(udhtmptblname, null, udhConnection);

                    //增加易商城订单
                    udhtmptblname = EBPubClass.CreateTempBulkTablebyIdList(tradeHasUDH, "unaudit_udhIDList", udhConnection);
                    // This reads the UDH table built just above, so any UDH trade with
                    // o2o_status 1 is dropped from the UDH set and joins the blocked set.
                    sql = "select e.autoid from eb_trade e inner join " + udhtmptblname + " tmp on tmp.autoid=e.autoid where isnull(e.o2o_status,0) = 1;";

                    DataSet adsHasUDH1 = SqlDB.ExecuteDataSet(udhConnection, sql);
                    if (adsHasUDH1 != null && adsHasUDH1.Tables[0].Rows.Count > 0)
                    {
                        // tradeBlend is appended to here, so the ids of every query reach the
                        // error log.
                        tradeBlend.AddRange(adsHasUDH1.Tables[0].AsEnumerable().Select(p => p["autoid"].ToString()));
                        tradeHasUDH = tradeHasUDH.Except(tradeBlend).ToList();
                    }
                    EBPubClass.DropTable(udhtmptblname, null, udhConnection);
                    adsHasUDH1.Dispose();

                    adsHasUDH.Dispose();
                }
            }
            else
            {
                // With no UDH trades, every requested id starts on the plain path, and blended
                // ones are blocked as on the other branch.
                tradeAutoIDNoUDH = tradeAutoIDList;

                NoUDHTmpName = EBPubClass.CreateTempBulkTablebyIdList(tradeAutoIDNoUDH, "unaudit_noudhtmptbl", udhConnection);
                sql = "select e.autoid from eb_trade e inner join " + NoUDHTmpName + " tmp on tmp.autoid= e.autoid where isnull(isblend,0)=1;";

                DataSet dsNoUDH = SqlDB.ExecuteDataSet(udhConnection, sql);

                if (dsNoUDH != null && dsNoUDH.Tables[0].Rows.Count > 0)
                {

                    // Plain assignment is enough because tradeBlend is still empty on this branch.
                    tradeBlend = dsNoUDH.Tables[0].AsEnumerable().Select(p => p["autoid"].ToString()).ToList();
                    tradeAutoIDNoUDH = tradeAutoIDNoUDH.Except(tradeBlend).ToList();
                }
                dsNoUDH.Dispose();

                EBPubClass.DropTable(NoUDHTmpName, null, udhConnection);
            }
            // The full-id table is dropped on both branches; later steps build new tables from the
            // filtered lists.
            EBPubClass.DropTable(tmptblname, null, udhConnection);
            string idList = "";
            // spidName is set inside the transaction from the session id and is passed to both
            // stock calls.
            string spidName = "";

            if (tradeAutoIDNoUDH.Count > 0)
            {

                NoUDHTmpName = EBPubClass.CreateTempBulkTablebyIdList(tradeAutoIDNoUDH, "unaudit_noudhtmpids", udhConnection);
                // Trades sharing a ship lot with the chosen ones are pulled in when they are not
                // posted, are audited, and are neither closed nor held. A lot is not partly
                // unapproved, except for blocked trades and trades of the other path.
                string chksql = "select distinct autoid from eb_trade where isnull(bTradePosted,0)=0 and isnull(cshiplot,'')<>'' and cshiplot in (select cshiplot from eb_trade t inner join "
                    + NoUDHTmpName + " tmp on tmp.autoid=t.autoid) and (isnull(cBizAuditer,'')<>'' or isnull(cFinAuditer,'')<>'') and isnull(isclosed,0)=0 and isnull(ishold,0)=0;";
                DataSet dsChkNoUDH = SqlDB.ExecuteDataSet(udhConnection, chksql);

                // The lot query may or may not return the chosen trades themselves, so they are
                // appended afterwards; this keeps them even when they are posted, unaudited,
                // closed or held.
                List<string> tradeAutoIDNoUDH2 = dsChkNoUDH.Tables[0].AsEnumerable().Select(p => p["autoid"].ToString()).ToList();
                tradeAutoIDNoUDH2.AddRange(tradeAutoIDNoUDH);
                dsChkNoUDH.Dispose();

                EBPubClass.DropTable(NoUDHTmpName, null, udhConnection);

                // Distinct removes ids found by both sources, and lot mates that are already
                // blocked or on the UDH path are taken out. For example, chosen {1} with lot
                // results {1,4,5}, where 5 is UDH, gives {1,4}.
                tradeAutoIDNoUDH2 = tradeAutoIDNoUDH2.Distinct().Except(tradeBlend).Except(tradeHasUDH).ToList();

                tradeAutoIDNoUDH = tradeAutoIDNoUDH2;
                // The plain-path table is rebuilt from the widened list; it is read inside the
                // transaction and dropped there.
                NoUDHTmpName = EBPubClass.CreateTempBulkTablebyIdList(tradeAutoIDNoUDH2, "unaudit_noudhtmptbl", udhConnection);
            }

            if (tradeHasUDH.Count > 0)
            {
                UDHTmpName = EBPubClass.CreateTempBulkTablebyIdList(tradeHasUDH, "unaudit_udhtmpids", udhConnection);
                string chksql = "select distinct autoid from eb_trade where isnull(bTradePosted,0)=0 and isnull(cshiplot,'')<>'' and cshiplot in (select cshiplot from eb_trade t inner join "
                    + UDHTmpName + " tmp on tmp.autoid=t.autoid) and (isnull(cBizAuditer,'')<>'' or isnull(cFinAuditer,'')<>'') and isnull(isclosed,0)=0 and isnull(ishold,0)=0;";
                DataSet dsChkUDH = SqlDB.ExecuteDataSet(udhConnection, chksql);

                List<string> tradeAutoIDUDH2 = dsChkUDH.Tables[0].AsEnumerable().Select(p => p["autoid"].ToString()).ToList();
                tradeAutoIDUDH2.AddRange(tradeHasUDH);
                dsChkUDH.Dispose();

                EBPubClass.DropTable(UDHTmpName, null, udhConnection);

                // The plain path is widened first, so a trade found by both lot expansions is
                // removed here and stays on the plain path.
                tradeAutoIDUDH2 = tradeAutoIDUDH2.Distinct().Except(tradeBlend).Except(tradeAutoIDNoUDH).ToList();

                tradeHasUDH = tradeAutoIDUDH2;
                UDHTmpName = EBPubClass.CreateTempBulkTablebyIdList(tradeAutoIDUDH2, "unaudit_udhtmptbl", udhConnection);
            }

            // The rest of the work runs in one ambient transaction and only commits when OtherDo
            // is true. If stock commit fails, nothing is written and the method returns false.
            using (TransactionScope sc = new TransactionScope())
            {
                try
                {
                    // Enlisting puts the already open connection into the scope, so the writes
                    // below roll back together unless Complete is reached.
                    udhConnection.EnlistTransaction(System.Transactions.Transaction.Current);
                    if (tradeAutoIDNoUDH.Count > 0)
                    {
                        Dictionary<string, bool> optionDict = new Dictionary<string, bool>();

                        // Loads the stock (ST) options into a name-to-bool map for
                        // CommitOutQuantity. Convert.ToBoolean accepts only 'True' or 'False'
                        // text, so a value such as '1' throws and aborts the whole unapprove; a
                        // duplicate name throws on Add.
                        sql = "select cName as stName,cValue as stValue from AccInformation where cSysID = N'ST' and cName in"
                            + "(N'bAllowZero',N'bNormalOnCheck',N'bNormalOnDispatch',N'bNormalOnTransWay',N'bNormalOnTransOut',N'bTopLowByWh',N'bTopLowByVen'"
                            + ",N'bBatchAllowZero',N'bBatchOnCheck',N'bBatchOnDispatch',N'bBatchOnTransWay',N'bBatchOnTransOut');";

                        DataSet dsStOption = SqlDB.ExecuteDataSet(udhConnection, sql);
                        foreach (DataRow dr in dsStOption.Tables[0].Rows)
                        {
                            optionDict.Add(dr["stName"].ToString(), Convert.ToBoolean(dr["stValue"].ToString()));
                        }
                        dsStOption.Dispose();

                        object spidnum = SqlDB.ExecuteScalar(udhConnection, "select @@spid");

                        // @@spid is the current SQL Server session id; for example, a session id
                        // of 57 gives 'spid_57'.
                        spidName = "spid_" + spidnum.ToString();

                        string strMessage = "";

                        sql = "exec EB_BatchCommitStockForModify  ' " + NoUDHTmpName + " ',1,1,'" + spidName + "'";
                        SqlDB.ExecuteNonQuery(udhConnection, sql);

                        Dictionary<string, string> errAutoid = new Dictionary<string, string>();
                        // The result becomes OtherDo. When it is false the statements below still
                        // run, but they are rolled back because Complete is skipped.
                        OtherDo = EBPubClass.CommitOutQuantity(false, this.ObjParam.User_Token, spidName, ref strMessage, ref errAutoid, optionDict, null, null, null, udhConnection);

                        sql = "";
                        // On this path express details are matched by trade id, whereas the UDH
                        // path matches them by express company and code.
                        sql = "delete a  from EB_ExpressDetails a where a.ctradeid in (select autoid from " + NoUDHTmpName + ");";
                        SqlDB.ExecuteNonQuery(udhConnection, sql);

                        sql = " exec eb_proc_UnapproveDeleteShipDetail '" + NoUDHTmpName + " '";
                        SqlDB.ExecuteNonQuery(udhConnection, sql);

                        SqlDB.ExecuteNonQuery(udhConnection, "exec usp_ebsaveinposition '" + NoUDHTmpName + "', '0'");

                        // A null reason is stored as an empty string, and single quotes are
                        // doubled so the reason stays inside its SQL literal.
                        sql += "update  eb_trade set cFinAuditer = '',dFinAuditTime = null, cBizAuditer = '',dBizAuditTime = null, sysStatus = 'UnApprove',cpicklot=null"
                            + ",csorting=null,dShipTime=null,cUnApproveReason='" + (cReason ?? "").Replace("'", "''") + "' from eb_trade t inner join " + NoUDHTmpName + " tmp on tmp.autoid=t.autoid;";
                        // The print statuses are reset only when the caller asked for it through
                        // bClearShipStatus and bClearExpressStatus.
                        if (clearShipStatus)
                            sql += "update  eb_trade set cShipPrintStatus=0 from eb_trade t inner join " + NoUDHTmpName + " tmp on tmp.autoid=t.autoid;";
                        if (clearExpressStatus)
                            sql += "update  eb_trade set cExcoPrintStatus=0 from eb_trade t inner join " + NoUDHTmpName + " tmp on tmp.autoid=t.autoid;";
                        SqlDB.ExecuteNonQuery(udhConnection, sql);

                        // Refreshes num from eb_view_ordersumfee by parentid; because of the inner
                        // join, a trade with no row in the view keeps its old num.
                        sql = "update eb_trade set num=s.num from eb_trade t inner join eb_view_ordersumfee s on t.autoid=s.parentid"
                            + " inner join " + NoUDHTmpName + " tmp on tmp.autoid=t.autoid;";
                        SqlDB.ExecuteNonQuery(udhConnection, sql);

                        // Promotion rows are removed only when the bMergeJoinPromo account option
                        // is on; the UDH path has no such step.
                        if (EBPubClass.GetAccInfo("bMergeJoinPromo", udhConnection))
                        {
                            sql = "exec EB_PROC_DelTradePromotion_NewEB  '" + NoUDHTmpName + "', '1' ";
                            SqlDB.ExecuteNonQuery(udhConnection, sql);
                        }

                        // Writes the operation log under the login user name, with single quotes
                        // doubled; the select over the plain-path table is passed as a text
                        // argument.
                        sql = "exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + NoUDHTmpName + " ', '1', N'弃审', '" + (this.ObjParam.LoginInfo.UserInfo.UserName ?? "").Replace("'", "''") + "';";
                        SqlDB.ExecuteNonQuery(udhConnection, sql);

                        EBPubClass.DropTable(NoUDHTmpName, null, udhConnection);

                        // The count uses the widened list, so lot mates that were pulled in are
                        // counted too.
                        this.ObjParam.EffectiveCount += tradeAutoIDNoUDH.Count;
                    }

                    if (tradeHasUDH.Count > 0)
                    {
                        sql = "";
                        // Deletes the sales order lines before their header, both found through
                        // each trade's csoid; csocode and csoid are blanked further down.
                        sql = "delete SO_SODetails where id in(select a.csoid  from eb_trade a inner join " + UDHTmpName + " b on a.autoid=b.autoid);";
                        sql += "delete so_somain where id in(select a.csoid from eb_trade a inner join " + UDHTmpName + " b on a.autoid=b.autoid);";
                        SqlDB.ExecuteNonQuery(udhConnection, sql);

                        // isnull maps a trade's null express company to 0 before the comparison
                        // with EB_ExpressDetails.
                        sql = "delete a from EB_ExpressDetails a inner join eb_trade on a.cExpressCoID = isnull(eb_trade.cExpressCoID,0) and a.cexpresscode =eb_trade.cexpresscode inner join " + UDHTmpName + " tmp on tmp.autoid=eb_trade.autoid;";
                        SqlDB.ExecuteNonQuery(udhConnection, sql);

                        sql = " exec eb_proc_UnapproveDeleteShipDetail '" + UDHTmpName + " '";
                        SqlDB.ExecuteNonQuery(udhConnection, sql);

                        sql = "";
                        // Gift lines with igiftmatchpoint 1 are deleted before num is refreshed
                        // below, so the new num no longer reflects them.
                        sql += "delete eb_order from eb_order o inner join " + UDHTmpName + " tmp on tmp.autoid=o.parentid where isnull(isGift,0)=1 and isnull(igiftmatchpoint,0)=1;";
                        sql += "update  eb_trade set csocode='',csoid='', cFinAuditer = '',dFinAuditTime = null, cBizAuditer = '',dBizAuditTime = null, sysStatus = 'UnApprove',cpicklot=null,csorting=null,dShipTime=null from eb_trade t inner join " + UDHTmpName + " tmp on tmp.autoid=t.autoid;";
                        SqlDB.ExecuteNonQuery(udhConnection, sql);

                        sql = "update eb_trade set num=s.num from eb_trade t inner join eb_view_ordersumfee s on t.autoid=s.parentid"
                            + " inner join " + UDHTmpName + " tmp on tmp.autoid=t.autoid;";
                        SqlDB.ExecuteNonQuery(udhConnection, sql);

                        sql = "exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + UDHTmpName + " ', '1', N'弃审', '" + (this.ObjParam.LoginInfo.UserInfo.UserName ?? "").Replace("'", "''") + "';";
                        SqlDB.ExecuteNonQuery(udhConnection, sql);

                        EBPubClass.DropTable(UDHTmpName, null, udhConnection);

                        // Adds the widened UDH list, including lot mates, to the same counter as
                        // the plain path.
                        this.ObjParam.EffectiveCount += tradeHasUDH.Count;
                    }

                    if (tradeBlend.Count > 0)
                    {
                        tradeNoUDH = tradeAutoIDList.Except(tradeBlend).ToList();
                        // Blocked trades are logged by tid inside the same transaction, so these
                        // log rows also roll back when OtherDo is false.
                        SqlDB.ExecuteNonQuery(udhConnection, "insert into EB_ErrLog (tid, cErrLog, cAction, time) select tid,N'U订货订单审核生成的销售订单已发货、已经被门店参照生成的、已勾兑的单据，弃审不成功',N'弃审',getdate() from eb_trade where autoid in (" + string.Join(",", tradeBlend.ToArray()) + ")");
                    }

                    if (OtherDo)
                    {
                        sc.Complete();
                    }
                    else
                    {
                        // The counter is zeroed on failure even though both paths already added to
                        // it, because none of their writes will be kept.
                        this.ObjParam.EffectiveCount = 0;
                    }
                }
                catch (Exception ex)
                {
                    // The counter is zeroed and, since Complete was never called, every write
                    // rolls back before the error reaches the caller.
                    this.ObjParam.EffectiveCount = 0;
                    throw new Exception(ex.Message);
                }
                finally
                {
                    // Disposing a scope that was not completed rolls it back; the connection is
                    // closed here whether the work succeeded, failed or threw.
                    sc.Dispose();
                    udhConnection.Close();
                    udhConnection.Dispose();
                }

            }
            return OtherDo;
        }
    }
}
