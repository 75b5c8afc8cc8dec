/*
 * Database helpers for orders: bulk copy of a DataTable, committing reserved outbound stock from a
 * work table, automatic merge before business approval, per-order sales order generation, guarded
 * deletion, SQL run over a selected set of orders, and pick lot assignment. Most methods load the
 * selected order autoids into a temporary table with CreateTempBulkTablebyIdList. They then run
 * set-based SQL joined to that table and drop it in a finally block. Several methods report
 * failures as returned strings or lists. CommitOutQuantity, SqlBulkCopyByDatatable and
 * DistributePickLot let exceptions propagate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using SelsaRo.U8.EB.BusinessDB;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public static partial class EBPubClass
    {
        #region 批量写入

        /// <summary>
        /// 把DataTable批量写入指定表（按列顺序对应），有连接时用该连接
        /// </summary>
        public static void SqlBulkCopyByDatatable(string connStr, string tableName, DataTable dt, SqlConnection sqlconn = null)
        {
            // With a given connection, SqlBulkCopy uses it as it is and leaves it open. With only
            // the connection string, it opens and closes its own connection.
            using (SqlBulkCopy bulkCopy = sqlconn != null ? new SqlBulkCopy(sqlconn) : new SqlBulkCopy(connStr))
            {
                bulkCopy.DestinationTableName = tableName;
                bulkCopy.WriteToServer(dt);
            }
        }

        #endregion

        #region 现存量

        /// <summary>
        /// 提交现存量的待发货数量
        /// <para>EB_BatchCommitStockForModify、EB_BatchCommitStockForShip、EB_StockForModify以关联号(如spid_57)为表名，
        /// 在tempdb中写入单据行修改前(iFlag=1)和修改后(iFlag=0)的数量：AutoID,cInvCode,cWhCode,cFree1~cFree10,cBatch,iFlag,iQuantity；
        /// 这里按两者差额回写CurrentStock.fOutQuantity，再删除该表</para>
        /// </summary>
        /// <param name="bCheck">占用增加时是否检查可用量</param>
        /// <param name="token">用户凭证</param>
        /// <param name="linkID">关联号</param>
        /// <param name="errMsg">可用量不足的提示</param>
        /// <param name="dicErr">订单autoid对应的可用量不足提示</param>
        /// <param name="dicST">库存选项(AccInformation中cSysID为ST的参数)</param>
        /// <returns>可用量不足且不允许零出库时返回false</returns>
        public static bool CommitOutQuantity(bool bCheck, string token, string linkID, ref string errMsg, ref Dictionary<string, string> dicErr, Dictionary<string, bool> dicST,
            ADODB.Connection adoConn, SqlCommand sqlComm, SqlTransaction sqlTrans, SqlConnection sqlConn)
        {
            // The link ID becomes a bracketed table name in tempdb, and doubling any ] keeps it
            // inside the brackets. For example, spid_57 gives tempdb..[spid_57].
            string workTable = "tempdb..[" + linkID.Replace("]", "]]") + "]";
            StringBuilder keyCols = new StringBuilder("cInvCode,cWhCode,isnull(cBatch,N'')");
            StringBuilder keyAlias = new StringBuilder("cInvCode,cWhCode,isnull(cBatch,N'') as cBatch");
            StringBuilder stockJoin = new StringBuilder("cs.cInvCode = q.cInvCode and cs.cWhCode = q.cWhCode and isnull(cs.cBatch,N'') = q.cBatch");
            StringBuilder workJoin = new StringBuilder("w.cInvCode = q.cInvCode and w.cWhCode = q.cWhCode and isnull(w.cBatch,N'') = q.cBatch");
            // Appends cFree1 to cFree10 so the grouping key and both joins cover inventory,
            // warehouse, batch and all ten free items. isnull maps NULL to N'' on both sides so
            // that NULL and empty values match.
            for (int i = 1; i <= 10; i++)
            {
                keyCols.Append(",isnull(cFree" + i + ",N'')");
                keyAlias.Append(",isnull(cFree" + i + ",N'') as cFree" + i);
                stockJoin.Append(" and isnull(cs.cFree" + i + ",N'') = q.cFree" + i);
                workJoin.Append(" and isnull(w.cFree" + i + ",N'') = q.cFree" + i);
            }

            //按存货+仓库+自由项+批次汇总差额并回写待发货数量
            CommitExecute("select " + keyAlias + ",sum(case when iFlag = 0 then iQuantity else -iQuantity end) as iQuantity into #EBCommitQty from " + workTable + " group by " + keyCols + ";"
                + "update cs set fOutQuantity = isnull(cs.fOutQuantity,0) + q.iQuantity from CurrentStock cs inner join #EBCommitQty q on " + stockJoin + " where q.iQuantity <> 0;",
                false, adoConn, sqlComm, sqlTrans, sqlConn);

            // Rows with iFlag 0 count plus and rows with iFlag 1 count minus. A line changed from
            // 5 to 8 nets +3 and raises fOutQuantity by 3, and a deleted line nets -5. Keys that
            // net to zero are not updated. result stays true unless the check below finds a
            // shortfall.
            bool result = true;
            if (bCheck)
            {
                // Only keys with a positive net change are checked. fQuantity is iQuantity minus
                // fStopQuantity. Joining back to the work table attaches each order line's AutoID,
                // so shortages are reported per line. Keys without a CurrentStock row drop out of
                // the inner join.
                DataTable dt = CommitExecute("select distinct w.AutoID,q.cInvCode,q.cWhCode,isnull(i.bInvBatch,0) as bInvBatch,isnull(cs.iQuantity,0) - isnull(cs.fStopQuantity,0) as fQuantity,"
                    + "isnull(cs.fInQuantity,0) as fInQuantity,isnull(cs.fTransInQuantity,0) as fTransInQuantity,isnull(cs.fOutQuantity,0) as fOutQuantity,isnull(cs.fTransOutQuantity,0) as fTransOutQuantity"
                    + " from #EBCommitQty q inner join CurrentStock cs on " + stockJoin + " inner join Inventory i on i.cInvCode = q.cInvCode inner join " + workTable + " w on " + workJoin + " where q.iQuantity > 0",
                    true, adoConn, sqlComm, sqlTrans, sqlConn);
                foreach (DataRow dr in dt.Rows)
                {
                    //批次存货与普通存货分别按各自的可用量公式和零出库选项判断
                    string kind = ToBool(dr["bInvBatch"]) ? "bBatch" : "bNormal";
                    // When zero-stock issuing is allowed for this kind of item, the row is never a
                    // shortage.
                    if (StOption(dicST, kind == "bBatch" ? "bBatchAllowZero" : "bAllowZero"))
                        continue;
                    // Available quantity starts from fQuantity and adds or subtracts each pending
                    // quantity only if its option is on. For example, 10 on hand, 4 in transit in
                    // with bNormalOnTransWay, and 16 reserved with bNormalOnDispatch gives 10 + 4
                    // - 16 = -2, a shortage. fOutQuantity was updated above, so the new
                    // reservation is already counted.
                    decimal ava = Convert.ToDecimal(dr["fQuantity"]);
                    if (StOption(dicST, kind + "OnCheck")) ava += Convert.ToDecimal(dr["fInQuantity"]);
                    if (StOption(dicST, kind + "OnTransWay")) ava += Convert.ToDecimal(dr["fTransInQuantity"]);
                    if (StOption(dicST, kind + "OnDispatch")) ava -= Convert.ToDecimal(dr["fOutQuantity"]);
                    if (StOption(dicST, kind + "OnTransOut")) ava -= Convert.ToDecimal(dr["fTransOutQuantity"]);
                    if (ava >= 0)
                        continue;

                    string msg = "存货编码[" + dr["cInvCode"] + "],仓库编码[" + dr["cWhCode"] + "]可用量不足";
                    string autoid = dr["AutoID"].ToString();
                    // Messages for the same order line are joined with ";". errMsg gets each
                    // distinct message once, with no leading separator.
                    dicErr[autoid] = dicErr.ContainsKey(autoid) ? dicErr[autoid] + ";" + msg : msg;
                    if (!(errMsg ?? "").Contains(msg))
                        errMsg = string.IsNullOrEmpty(errMsg) ? msg : errMsg + ";" + msg;
                    result = false;
                }
            }

            // The work table is dropped only here, after the check that still joins to it, so the
            // caller's rows are consumed by this call.
            CommitExecute("drop table #EBCommitQty;drop table " + workTable + ";", false, adoConn, sqlComm, sqlTrans, sqlConn);
            return result;
        }

        private static bool StOption(Dictionary<string, bool> dicST, string name)
        {
            bool value;
            // A missing dictionary, a missing key and a false value all read as off.
            return dicST != null && dicST.TryGetValue(name, out value) && value;
        }

        /// <summary>
        /// 在调用方的连接（ADODB连接、SqlCommand、事务或SqlConnection）上执行，查询时返回第一个结果集
        /// </summary>
        private static DataTable CommitExecute(string sql, bool query, ADODB.Connection adoConn, SqlCommand sqlComm, SqlTransaction sqlTrans, SqlConnection sqlConn)
        {
            // The first usable connection wins: the ADODB connection first, then the command's
            // transaction and connection, then the transaction or plain connection passed in.
            if (adoConn != null)
            {
                object recordsAffected;
                ADODB.Recordset rs = adoConn.Execute(sql, out recordsAffected, -1);
                return query ? ConvertRecordsetToDataTable(rs) : null;
            }
            if (sqlComm != null)
            {
                // A SqlCommand overrides the separately passed transaction and connection, so the
                // statement joins the command's transaction.
                sqlTrans = sqlComm.Transaction;
                sqlConn = sqlComm.Connection;
            }
            DataSet ds = sqlTrans != null ? SqlDB.ExecuteDataSet(sqlTrans, sqlConn, sql) : SqlDB.ExecuteDataSet(sqlConn, sql);
            // Only the first result set is returned. Batches used as queries must produce their
            // wanted rows first.
            return query ? ds.Tables[0] : null;
        }

        #endregion

        #region 订单辅助操作

        /// <summary>
        /// 客审前按合并发货参数(MergeShip)自动合并订单
        /// </summary>
        /// <returns>合并提示信息</returns>
        public static string AutoMergeBeforeBizApprove(ObjParam param)
        {
            // Nothing is merged when no orders are selected or the MergeShip option is off, and
            // the message is then empty.
            if (param.AutoIDList == null || param.AutoIDList.Count == 0 || !GetAccInfo("MergeShip"))
                return "";

            // These four values are saved before IsMerge and IsHandMerge are set for the call. The
            // finally block restores all four whether Merge returns or throws.
            List<string> autoIDList = param.AutoIDList;
            bool isMerge = param.IsMerge;
            bool isHandMerge = param.IsHandMerge;
            int effectiveCount = param.EffectiveCount;
            param.IsMerge = true;
            param.IsHandMerge = false;
            try
            {
                return Merge(param);
            }
            finally
            {
                //合并只改订单的发货批次，客审仍按原来选中的订单执行
                param.AutoIDList = autoIDList;
                param.IsMerge = isMerge;
                param.IsHandMerge = isHandMerge;
                param.EffectiveCount = effectiveCount;
            }
        }

        /// <summary>
        /// U订货订单财审时逐单生成销售订单(usp_ebtradetosaorder)
        /// </summary>
        /// <param name="tmpTable">U订货订单autoid临时表</param>
        /// <param name="log">生成失败的信息</param>
        /// <returns>生成失败的订单autoid</returns>
        public static List<string> MakeSo4UdhDoc(SqlConnection sqlConn, ObjParam param, string tmpTable, out string log)
        {
            List<string> errList = new List<string>();
            StringBuilder sbLog = new StringBuilder();
            // Only orders in tmpTable that have no sales order ID yet are processed. The shop's
            // template code goes to vt_id and is empty when the shop has none.
            DataSet ds = SqlDB.ExecuteDataSet(sqlConn, "select t.autoid,t.tid,isnull(s.cShipShowTempCode,N'') as cShipShowTempCode from eb_trade t inner join eb_shop s on s.oid = t.cshopid inner join "
                + tmpTable + " tmp on tmp.autoid = t.autoid where isnull(t.csoid,N'') = N''");
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                // Each order gets its own transaction, so one failure rolls back only that order
                // and the loop continues.
                SqlTransaction trans = sqlConn.BeginTransaction();
                try
                {
                    // The procedure runs on the same connection and transaction right after
                    // #ebtradetosaorder is filled with this one order, using its cCusCode as
                    // cinvoicecompany.
                    SqlCommand cmd = new SqlCommand("select autoid as autoid,cCusCode as cinvoicecompany into #ebtradetosaorder from eb_trade where autoid = @autoid", sqlConn, trans);
                    cmd.Parameters.AddWithValue("@autoid", Convert.ToInt64(dr["autoid"]));
                    cmd.ExecuteNonQuery();

                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "usp_ebtradetosaorder";
                    cmd.Parameters.Clear();
                    cmd.Parameters.Add(SqlDB.BuildInParameter("RemoteId", SqlDbType.NVarChar, 10, "00"));
                    cmd.Parameters.Add(SqlDB.BuildInParameter("cAcc_Id", SqlDbType.NVarChar, 10, param.LoginInfo.UserInfo.AccID));
                    cmd.Parameters.Add(SqlDB.BuildInParameter("username", SqlDbType.NVarChar, 100, param.LoginInfo.UserInfo.UserName));
                    cmd.Parameters.Add(SqlDB.BuildInParameter("ddate", SqlDbType.NVarChar, 10, param.LoginInfo.UserInfo.operDate));
                    cmd.Parameters.Add(SqlDB.BuildInParameter("vt_id", SqlDbType.NVarChar, 10, dr["cShipShowTempCode"].ToString()));
                    cmd.Parameters.Add(SqlDB.BuildInParameter("budh", SqlDbType.NVarChar, 1, "1"));
                    cmd.ExecuteNonQuery();

                    cmd.CommandType = CommandType.Text;
                    // Dropping the temp table before commit lets the next order create it again on
                    // the same connection.
                    cmd.CommandText = "drop table #ebtradetosaorder";
                    cmd.Parameters.Clear();
                    cmd.ExecuteNonQuery();
                    trans.Commit();
                }
                catch (SqlException ex)
                {
                    // Only SqlException is caught. The log insert runs outside the rolled-back
                    // transaction, so it is kept. The order's tid and message are also appended to
                    // log.
                    trans.Rollback();
                    errList.Add(dr["autoid"].ToString());
                    sbLog.Append(dr["tid"] + ":" + ex.Message + ";");
                    SqlCommand errCmd = new SqlCommand("insert into EB_ErrLog (tid, cErrLog, cAction, time) values(@tid, @cErrLog, N'财审', getdate())", sqlConn);
                    errCmd.Parameters.AddWithValue("@tid", dr["tid"].ToString());
                    errCmd.Parameters.AddWithValue("@cErrLog", "U订货订单生成销售订单失败:" + ex.Message);
                    errCmd.ExecuteNonQuery();
                }
            }
            ds.Dispose();
            log = sbLog.ToString();
            return errList;
        }

        /// <summary>
        /// 删除订单：只删除未客审、未生成销售订单和发货单、未上传、未勾兑、未关闭的订单及其明细
        /// </summary>
        /// <returns>成功返回空，否则返回提示信息</returns>
        public static string TradeDelete(ObjParam param)
        {
            if (param.AutoIDList == null || param.AutoIDList.Count == 0)
                return "没有需要删除的订单";

            SqlConnection sqlConn = new SqlConnection(param.LoginInfo.ConnectionStringForNet);
            sqlConn.Open();
            SqlTransaction tran = null;
            string idTable = "";
            string delTable = CreateRanTableName("tradedelete", param.LoginInfo);
            try
            {
                // Duplicate IDs are removed so the failure count below compares like with like.
                idTable = CreateTempBulkTablebyIdList(param.AutoIDList.Distinct().ToList(), "tradedelete_ids", sqlConn);
                SqlDB.ExecuteNonQuery(sqlConn, "select t.autoid into " + delTable + " from eb_trade t inner join " + idTable + " tmp on tmp.autoid = t.autoid"
                    + " where isnull(t.cBizAuditer,N'') = N'' and isnull(t.cShipID,N'') = N'' and isnull(t.cSOID,N'') = N'' and isnull(t.isUpload,0) <> 1 and isnull(t.isBlend,0) <> 1 and isnull(t.isClosed,0) <> 1");
                // When no order is eligible, no transaction is opened and nothing is logged or
                // deleted.
                int count = (int)SqlDB.ExecuteScalar(sqlConn, "select count(*) from " + delTable);
                if (count > 0)
                {
                    tran = sqlConn.BeginTransaction();
                    //先记日志，日志过程按订单取交易号
                    SqlCommand cmd = new SqlCommand("EB_PROC_Operationlog", sqlConn, tran);
                    cmd.CommandType = CommandType.StoredProcedure;
                    // id and tid are sent as the text null. The orders are passed through the
                    // where parameter as a select over delTable.
                    cmd.Parameters.Add(SqlDB.BuildInParameter("id", SqlDbType.NVarChar, 20, "null"));
                    cmd.Parameters.Add(SqlDB.BuildInParameter("tid", SqlDbType.NVarChar, 20, "null"));
                    cmd.Parameters.Add(SqlDB.BuildInParameter("where", SqlDbType.NVarChar, 200, "select autoid from " + delTable));
                    cmd.Parameters.Add(SqlDB.BuildInParameter("bBatch", SqlDbType.NVarChar, 10, "1"));
                    cmd.Parameters.Add(SqlDB.BuildInParameter("action", SqlDbType.NVarChar, 10, "删除"));
                    cmd.Parameters.Add(SqlDB.BuildInParameter("cUser", SqlDbType.NVarChar, 200, param.LoginInfo.UserInfo.UserName));
                    cmd.ExecuteNonQuery();

                    //订单解锁活动数量，再删除促销、服务、明细和订单
                    SqlDB.ExecuteNonQuery(tran, sqlConn, "update eb_promotionactdetails set gift_snum = (case when a.gift_snum < b.num then 0 else a.gift_snum - b.num end) from eb_promotionactdetails a "
                        + "inner join (select iactivityid,ischemeid,sum(igiftnum) as num from (select distinct iactivityid,ischemeid,igiftorderid,igiftnum from EB_TradePromotion where igiftorderid in "
                        + "(select autoid from eb_order where parentid in (select autoid from " + delTable + "))) cc group by iactivityid,ischemeid) b on a.parentid = b.iactivityid and a.ischemeid = b.ischemeid;"
                        + "delete from EB_TradePromotion where igifttradeid in (select autoid from " + delTable + ");"
                        + "delete from EB_ServiceOrders where itradeid in (select autoid from " + delTable + ");"
                        + "delete from EB_OrderPromationOnline where itradeid in (select autoid from " + delTable + ");"
                        + "delete from EB_OrderSub where iTradeID in (select autoid from " + delTable + ");"
                        + "delete from eb_order where parentid in (select autoid from " + delTable + ");"
                        + "delete from eb_trade where autoid in (select autoid from " + delTable + ");");
                    // Gift counts are reduced but floored at 0, so gift_snum 3 with 5 released
                    // becomes 0. Child rows are deleted before eb_trade, and the log, the release
                    // and the deletes commit together.
                    tran.Commit();
                    // Clearing tran keeps the catch block from rolling back a transaction that has
                    // already been committed.
                    tran = null;
                }
                // Every selected order that did not qualify counts as a failure, including IDs not
                // found in eb_trade. For example, 5 distinct IDs with 3 eligible gives 2.
                int failCount = param.AutoIDList.Distinct().Count() - count;
                if (failCount > 0)
                    return failCount + "张订单已客审、已生成销售订单或发货单、已上传、已勾兑或已关闭，不能删除";
                return "";
            }
            catch (Exception ex)
            {
                if (tran != null)
                    tran.Rollback();
                return ex.Message;
            }
            finally
            {
                // Both work tables are dropped on every path before the connection closes.
                DropTable(idTable, null, sqlConn);
                DropTable(delTable, null, sqlConn);
                sqlConn.Close();
            }
        }

        /// <summary>
        /// 按U8参数对订单的发货明细自动分配货位和批次(eb_proc_AutoMakePositionAndBatch)
        /// </summary>
        public static string AutoMakePositionAndBatch(ObjParam param)
        {
            return ExecForTrades(param, "positionbatch_ids", "exec eb_proc_AutoMakePositionAndBatch @table");
        }

        /// <summary>
        /// 按存货的外销、服务属性更新发货明细的ninspecttype（1外销，2服务，0其他），发货时据此判断
        /// </summary>
        public static string UpdateShipdetail4Inspect(ObjParam param)
        {
            // Here {0} is replaced by the table name, because a table cannot be a parameter in
            // plain SQL.
            return ExecForTrades(param, "inspect_ids", "update s set ninspecttype = (case when isnull(i.bExpSale,0) = 1 then 1 when isnull(i.bService,0) = 1 then 2 else 0 end)"
                + " from eb_shipdetail s inner join Inventory i on i.cInvCode = s.cInvCode where s.parentid in (select autoid from {0})");
        }

        /// <summary>
        /// 把所选订单写入autoid临时表后执行sql（{0}为表名，@table为表名参数），成功返回空，否则返回错误信息
        /// </summary>
        private static string ExecForTrades(ObjParam param, string prefix, string sql)
        {
            SqlConnection sqlConn = new SqlConnection(param.LoginInfo.ConnectionStringForNet);
            string idTable = "";
            try
            {
                // Opening inside try means a connection failure is returned as a message too.
                sqlConn.Open();
                idTable = CreateTempBulkTablebyIdList(param.AutoIDList, prefix, sqlConn);
                // Format fills in {0}, and @table is always added, so a statement may use either
                // one. CommandTimeout 0 removes the time limit.
                SqlCommand cmd = new SqlCommand(string.Format(sql, idTable), sqlConn);
                cmd.CommandTimeout = 0;
                cmd.Parameters.AddWithValue("@table", idTable);
                cmd.ExecuteNonQuery();
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            finally
            {
                DropTable(idTable, null, sqlConn);
                sqlConn.Close();
            }
        }

        /// <summary>
        /// 分配拣货批次：已有发货批次且未分配拣货批次的订单取一个新的拣货批次号(JH+序号，AccInformation中PickLotCount计数)，
        /// 按发货批次编排分拣位csorting
        /// </summary>
        public static void DistributePickLot(ObjParam param)
        {
            SqlConnection sqlConn = new SqlConnection(param.LoginInfo.ConnectionStringForNet);
            sqlConn.Open();
            SqlTransaction tran = null;
            string idTable = "";
            try
            {
                idTable = CreateTempBulkTablebyIdList(param.AutoIDList, "picklot_ids", sqlConn);
                tran = sqlConn.BeginTransaction();
                // Incrementing and reading the counter in one statement inside the transaction
                // holds the row lock until commit. A stored 41 becomes 42, which gives
                // JH000000042.
                string pickLot = SqlDB.ExecuteScalar(tran, sqlConn, "update AccInformation set cValue = cast(cValue as int) + 1 output inserted.cValue where cSysID = N'EB' and cName = N'PickLotCount'").ToString();
                // dense_rank numbers distinct shipping lots from 1 in cshiplot order, so lots A,
                // A, B give csorting 1, 1, 2. Orders with no shipping lot, with a pick lot
                // already, or closed are skipped, but the counter is still incremented.
                SqlCommand cmd = new SqlCommand("update t set cpicklot = @cpicklot,csorting = s.isort from eb_trade t inner join (select e.autoid,dense_rank() over (order by e.cshiplot) as isort from eb_trade e inner join "
                    + idTable + " tmp on tmp.autoid = e.autoid where isnull(e.cshiplot,N'') <> N'' and isnull(e.cpicklot,N'') = N'' and isnull(e.isclosed,0) = 0) s on s.autoid = t.autoid", sqlConn, tran);
                cmd.Parameters.AddWithValue("@cpicklot", "JH" + pickLot.PadLeft(9, '0'));
                cmd.ExecuteNonQuery();
                tran.Commit();
                tran = null;
            }
            finally
            {
                // There is no catch, so a failure rolls back here and the exception still
                // propagates after cleanup.
                if (tran != null)
                    tran.Rollback();
                DropTable(idTable, null, sqlConn);
                sqlConn.Close();
            }
        }

        #endregion
    }
}
