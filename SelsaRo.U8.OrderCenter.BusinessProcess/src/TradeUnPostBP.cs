/*
 * Cancels posting for a set of trade records: it takes the trade ids in ObjParam.AutoIDList,
 * widens them to every trade sharing a shipment id, and drops any that later documents block. For
 * the rest it runs one transaction that unlinks the trades from their sales orders, writes an
 * operation log and recommits stock quantities, then commits or rolls back. CheckUnPost does the
 * filtering on the same open connection, deleting ids from a shared id table and writing a reason
 * row to EB_ErrLog for each. ObjParam.TransToSaFCount is set on every path past the initial
 * empty-list check. Only SqlException is logged here through WriteErrLog; other exceptions reach
 * the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using SelsaRo.U8.EB.BusinessDB;
using System.Text.RegularExpressions;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public class TradeUnPostBP
    {
        private ObjParam _objParam;
        private bool _isSysRequest;
        private LoginInfo _loginInfo;


        /// <summary>
        /// Carries the input (AutoIDList, ShopID, User_Token, LoginInfo with the connection string)
        /// and receives the output count TransToSaFCount; it must be set before Do is called.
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

        /// <summary>
        /// When true, the operator written to the operation log is read from EB_Shop for
        /// ObjParam.ShopID; otherwise it is the logged-in user name.
        /// </summary>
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
        /// Do reads the connection and user from ObjParam.LoginInfo, not from this property.
        /// </summary>
        public LoginInfo LoginInfo
        {
            get
            {
                return _loginInfo;
            }
            set
            {
                _loginInfo = value;
            }
        }

        /// <summary>
        ///  取消过账
        /// </summary>
        /// <returns></returns>
        public bool Do()
        {
            // tran records whether sqlTran is still open, so the SqlException handler knows
            // whether a rollback is needed.
            bool result = false;
            bool tran = false;
            // An empty or null id list returns false before any connection is opened, and
            // TransToSaFCount is left untouched.
            if (ObjParam.AutoIDList == null || ObjParam.AutoIDList.Count == 0)
            {
                return result;
            }

            // The connection stays open for the whole call because the temp id tables and #-tables
            // created below belong to this session.
            SqlConnection sqlconn = new SqlConnection(this.ObjParam.LoginInfo.ConnectionStringForNet);
            sqlconn.Open();

            string cShop = "";
            //系统请求时取客户端
            if (IsSysRequest)
            {
                //系统请求时取客户端
                String strShop = "select top 1 cOperator from EB_Shop where oid = @shopId;";
                // If no shop row matches, the operator stays an empty string, since
                // Convert.ToString turns a null or DBNull result into "".
                using (SqlCommand shopCmd = new SqlCommand(strShop, sqlconn))
                {
                    shopCmd.Parameters.AddWithValue("@shopId", this.ObjParam.ShopID);
                    cShop = Convert.ToString(shopCmd.ExecuteScalar());
                }
            }
            else
            {
                cShop = this.ObjParam.LoginInfo.UserInfo.UserName;
            }
            //判断订单，把处理不了的去掉
            List<string> autoIdLst = new List<string>(); //当前需要取消过账的eb_trade.autoid;
            autoIdLst = this.ObjParam.AutoIDList;
            // The returned name is a table of the requested ids; later steps join against it by
            // autoid.
            string tempIdTbl = EBPubClass.CreateTempBulkTablebyIdList(autoIdLst, "unpost_tmpids", sqlconn);

            #region 再判断同一批下推的出库单，处理其中排在前面的，过滤掉后面的
            string sql1 = "";
            string tempIdTbl1 = "";
            // Trades sharing a cshipid with any requested trade are pulled in, so a shipment batch
            // is handled as a whole; for example, picking one of three trades under the same
            // cshipid yields all three ids.
            sql1 = "select distinct autoid from eb_trade where cshipid in(select cshipid from eb_trade t inner join " + tempIdTbl + " tmp on tmp.autoid=t.autoid) ";
            DataSet dstemp = SqlDB.ExecuteDataSet(sqlconn, sql1);
            if ((dstemp != null) && (dstemp.Tables[0].Rows.Count > 0))
            {
                List<string> innerAutoidLst = (from p in dstemp.Tables[0].AsEnumerable()
                                               select p["autoid"].ToString()).ToList();
                // The widened list replaces the original table and also autoIdLst, so later counts
                // are measured against the widened batch.
                tempIdTbl1 = EBPubClass.CreateTempBulkTablebyIdList(innerAutoidLst, "unpost_tmpids", sqlconn);
                EBPubClass.DropTable(tempIdTbl, null, sqlconn);
                autoIdLst = innerAutoidLst;
            }
            else
            {
                // With no rows, the original table stays in use unchanged.
                tempIdTbl1 = tempIdTbl;
            }
            dstemp.Dispose();
            #endregion
            #region 检查
            // CheckUnPost deletes ids that may not be unposted from this table and logs a reason
            // for each, so it must run before the count below.
            CheckUnPost(tempIdTbl1, sqlconn);
            string sqlStringNew = "select count(*) from " + tempIdTbl1;
            // count is the number of ids that survived the checks.
            int count = int.Parse(SqlDB.ExecuteScalar(sqlconn, sqlStringNew).ToString());
            // Nothing left to process: every id in the batch counts as failed, and the connection
            // is closed here because this return bypasses the try/finally below.
            if (count == 0)
            {

                EBPubClass.DropTable(tempIdTbl1, null, sqlconn);
                ObjParam.TransToSaFCount = autoIdLst.Count;
                sqlconn.Close();
                sqlconn.Dispose();
                return false;
            }
            string tid = "";
            Dictionary<string, string> dicErrLog = new Dictionary<string, string>();
            // Every step from here to commit shares this transaction through sqlComm, so a failure
            // undoes the unlinking, logging and stock changes together.
            SqlTransaction sqlTran = sqlconn.BeginTransaction();
            tran = true;
            SqlCommand sqlComm = new SqlCommand();
            sqlComm.Connection = sqlconn;
            sqlComm.Transaction = sqlTran;
            // Zero means no command timeout, so the stored procedures below may run as long as
            // they need.
            sqlComm.CommandTimeout = 0;
            try
            {
                sqlComm.CommandType = CommandType.Text;
                // Only ids that also appear in eb_view_tradelist_neweb are copied into
                // #EB_TradeIds; the procedures called next run in the same session and can see
                // that temp table.
                sqlComm.CommandText = "select t.autoid into #EB_TradeIds from eb_view_tradelist_neweb t inner join " + tempIdTbl1 + " tmp on tmp.autoid=t.autoid order by t.autoid; create index inx_idnew on #EB_TradeIds (autoid);";
                sqlComm.ExecuteNonQuery();

                sqlComm.CommandType = CommandType.StoredProcedure;
                // The procedure receives no id argument, only the errMsg output; it works on the
                // trades listed in #EB_TradeIds.
                sqlComm.CommandText = "EB_PROC_CancelTRADEMergeTOSO";
                //删除和订单的关联
                SqlParameter alertErr = SqlDB.BuildOutParameter("errMsg", SqlDbType.NVarChar, 255);
                sqlComm.Parameters.Add(alertErr);
                sqlComm.ExecuteNonQuery();
                // A non-empty errMsg rolls back and throws a plain Exception, which the
                // SqlException handler does not catch; finally still runs but skips dropping the
                // id table because the connection is already closed.
                if (!String.IsNullOrEmpty(alertErr.Value.ToString()))
                {
                    sqlTran.Rollback();
                    sqlTran.Dispose();
                    EBPubClass.DropTable(tempIdTbl1, null, sqlconn);
                    sqlconn.Close();
                    sqlconn.Dispose();
                    sqlComm.Dispose();
                    ObjParam.TransToSaFCount = autoIdLst.Count;
                    throw new Exception(alertErr.Value.ToString());
                }
                #region 增加钻石Log
                //增加钻石Log
                String sqlLog = "";
                // The log table is a real table with a generated name, because its name is passed
                // inside SQL text to the procedures below.
                string logTbName = EBPubClass.CreateRanTableName("logtable", ObjParam.LoginInfo);
                sqlLog = "select distinct autoid into  "+logTbName+" from #EB_TradeIds;";
                sqlComm.CommandType = CommandType.Text;
                sqlComm.CommandText = sqlLog;
                sqlComm.ExecuteNonQuery();

                // The operation-log procedure receives a query string that selects the logged ids,
                // plus the operator name from cShop as a parameter.
                sqlLog = "exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  "+logTbName+" ', '1', N'取消过账', @cShop";
                sqlComm.CommandType = CommandType.Text;
                sqlComm.CommandText = sqlLog;
                sqlComm.Parameters.AddWithValue("@cShop", cShop);
                sqlComm.ExecuteNonQuery();
                #endregion

                //根据参数来进行相应的可用量扣减动作
                Dictionary<string, bool> dicAccInformation = new Dictionary<string, bool>();
                // The stock-system switches are read into a dictionary, which CommitOutQuantity
                // takes as an argument.
                sqlLog = "select cName as stName,cValue as stValue from AccInformation where cSysID = N'ST' and cName in(N'bAllowZero',N'bNormalOnCheck',N'bNormalOnDispatch',N'bNormalOnTransWay',N'bNormalOnTransOut',N'bTopLowByWh',N'bTopLowByVen',N'bBatchAllowZero',N'bBatchOnCheck',N'bBatchOnDispatch',N'bBatchOnTransWay',N'bBatchOnTransOut');";
                DataSet dstemp1 = SqlDB.ExecuteDataSet(sqlTran,sqlComm.Connection,sqlLog);
                foreach (DataRow dr in dstemp1.Tables[0].Rows)
                {
                    // Each cValue must be text Convert.ToBoolean accepts, such as True or False,
                    // and a repeated cName would throw on Add.
                    dicAccInformation.Add(dr["stName"].ToString(), Convert.ToBoolean(dr["stValue"].ToString()));
                }
                dstemp1.Dispose();
                sqlComm.CommandType = CommandType.Text;
                sqlComm.CommandText = "select @@spid";
                object objtemp = sqlComm.ExecuteScalar();
                // The session id tags the rows for this run; for session 57 the tag is "spid_57".
                string spid = "spid_" + objtemp.ToString();

                // The log table name is passed with a leading space inside the quotes, followed by
                // the arguments 0 and 1 and the spid tag that CommitOutQuantity also receives.
                sqlLog = "exec EB_BatchCommitStockForShip  ' "+logTbName+" ',0,1,'"+spid+"'";
                sqlComm.CommandType = CommandType.Text;
                sqlComm.CommandText = sqlLog;
                sqlComm.ExecuteNonQuery();

                // CommitOutQuantity runs on sqlComm and so inside the transaction; tid and
                // dicErrLog are passed by ref, and its boolean result decides between commit and
                // rollback.
                bool commitStock = EBPubClass.CommitOutQuantity(false, ObjParam.User_Token, spid, ref tid, ref dicErrLog
                    ,dicAccInformation, null ,sqlComm, null,null);

                // On failure the whole batch counts as failed; the log table, created inside the
                // transaction, goes away with the rollback, and sqlTran is set to null so finally
                // does not dispose it again.
                if (!commitStock)
                {
                    this.ObjParam.TransToSaFCount = autoIdLst.Count;
                    sqlTran.Rollback();
                    tran = false;
                    sqlTran = null;
                    result = false;
                }
                else
                {
                    // On success the log table is dropped inside the transaction before it
                    // commits.
                    EBPubClass.DropTable(logTbName, sqlTran, sqlconn);
                    // The failed count is the number of ids removed by the checks; for example, 5
                    // ids in the batch with 3 surviving gives 2.
                    this.ObjParam.TransToSaFCount = autoIdLst.Count - count;
                    sqlTran.Commit();
                    result = true;
                }
            }
            catch (SqlException se)
            {
                if (tran)
                {
                    sqlTran.Rollback();
                }
                this.ObjParam.TransToSaFCount = autoIdLst.Count;
                Dictionary<string, string> dicErrLog1 = new Dictionary<string, string>();
                // The error row is keyed by the comma-joined ids as originally requested, not the
                // widened batch, and it is written outside the transaction after the rollback.
                dicErrLog1.Add(String.Join(",", ObjParam.AutoIDList.ToArray()), se.Message);
                WriteErrLog(dicErrLog1, "过账", sqlconn);
                result = false;
            }
            finally
            {
                // finally runs on every path out of the try, including the early throw, so
                // disposal here may repeat earlier disposal.
                if (sqlTran != null)
                {
                    sqlTran.Dispose();
                }
                sqlComm.Dispose();
                // The id table is dropped only when the connection is still open; the errMsg
                // branch closes it first and drops the table itself.
                if (sqlconn.State == ConnectionState.Open)
                {
                    EBPubClass.DropTable(tempIdTbl1, null, sqlconn);
                }
                sqlconn.Close();
                sqlconn.Dispose();
            }
            #endregion


            return result;
        }

        #region 私有方法
        /// <summary>
        /// Writes one EB_ErrLog row per dictionary entry, with the key as tid, in a single batched
        /// command on the given connection with no transaction.
        /// </summary>
        private void WriteErrLog(Dictionary<string, string> dicErrLog, string cAction, SqlConnection sqlconn)
        {
            StringBuilder insertErrSql = new StringBuilder();
            SqlCommand insertCmd = new SqlCommand();
            int paramIndex = 0;
            foreach (string key in dicErrLog.Keys)
            {
                string cErrLog = dicErrLog[key];
                // Only the text before the detailed-error marker is kept, so long nested error
                // details are not stored.
                string[] sSplit = Regex.Split(cErrLog, "，详细错误如下", RegexOptions.IgnoreCase);
                if (sSplit.Length != 0)
                {
                    cErrLog = sSplit[0];
                }

                // Parameter names are numbered per entry, so two entries produce @tid0, @cErrLog0,
                // @cAction0 and @tid1, @cErrLog1, @cAction1 in one batch.
                insertErrSql.Append("insert into EB_ErrLog (tid, cErrLog, cAction, time) values(@tid" + paramIndex + ", @cErrLog" + paramIndex + ", @cAction" + paramIndex + " , getdate());");
                insertCmd.Parameters.AddWithValue("@tid" + paramIndex, key);
                insertCmd.Parameters.AddWithValue("@cErrLog" + paramIndex, cErrLog.Trim());
                insertCmd.Parameters.AddWithValue("@cAction" + paramIndex, cAction);
                paramIndex++;
            }

            using (insertCmd)
            {
                // An empty dictionary builds no SQL, and no command is executed.
                if (insertErrSql.Length > 0)
                {
                    insertCmd.Connection = sqlconn;
                    insertCmd.CommandType = CommandType.Text;
                    insertCmd.CommandText = insertErrSql.ToString();
                    insertCmd.ExecuteNonQuery();
                }
            }
        }
        /// <summary>
        /// 检查
        /// </summary>
        /// <param name="tmptbl_ids"></param>
        /// <param name="sqlconn"></param>
        private void CheckUnPost(string tmptbl_ids, SqlConnection sqlconn)
        {
            string check_sql = string.Empty;
            string  cacc_id = string.Empty;//账套号
            string macctid = string.Empty; //本期
            string maxDate = string.Empty; //本期最大日期
            System.Data.DataSet ds = new System.Data.DataSet();
            string sql = string.Empty;
            StringBuilder sbsql = new StringBuilder();
            // #ids holds the ship-detail rows of the candidate trades, where parentid is the trade
            // autoid and the other columns link to sales orders, dispatch lines and outbound
            // records. It is built once, before any deletions, so each later check sees all
            // candidates, and a trade can be logged under several reasons.
            sbsql.Append("select id,parentid ,bodyid ,iRdID,iRdsID,isosid,isoid,idlsid,dlid into #ids from eb_shipdetail where parentid in (select autoID from " + tmptbl_ids + ") ");
            //删除行条件：
            //产生销售订单的（eb_shipdetail.isosid），销售系统已结账的
            //销售出库单ID非空的，库存系统已结账的
            sql = sbsql.ToString();
            sbsql.Remove(0, sbsql.Length);
            SqlDB.ExecuteNonQuery(sqlconn, sql);
            List<string> lst = new List<string>();

            #region 对接系统结账情况判断
            // The account number is looked up by the current database name and is used to find
            // period end dates.
            cacc_id = SqlDB.ExecuteScalar(sqlconn, "select cacc_id from  ufsystem..UA_AccountDatabase where cDatabase  =DB_NAME()").ToString();
            //销售系统已结账
            //取结账最大期间
            macctid = SqlDB.ExecuteScalar(sqlconn, "select MAX(iyperiod) from GL_mend where bflag_SA =1").ToString();
            // The period value is split by position; for example, 202405 gives year 2024 and
            // period 05, and that period's end date is returned as yyyy-mm-dd.
            maxDate = string.IsNullOrEmpty(macctid) ? string.Empty : SqlDB.ExecuteScalar(sqlconn, "select convert(varchar(10),dEnd,121) as dMaxDate from ufsystem..UA_Period  where cAcc_Id =" + cacc_id + " and iyear =left(" + macctid + ",4) and iId =RIGHT(" + macctid + ",2)").ToString();
            if (!string.IsNullOrEmpty(maxDate))
            {
                //按销售订单
                sbsql.Append("select distinct eb.parentid from SO_SOMain so inner join #ids eb on eb.isoid=so.id inner join eb_trade et on et.autoid=eb.parentid where so.ddate <= '" + maxDate + "';");
                sql = sbsql.ToString();
                sbsql.Remove(0, sbsql.Length);
                ds = SqlDB.ExecuteDataSet(sqlconn, sql);
                if ((ds != null) && (ds.Tables[0].Rows.Count > 0))
                {
                    List<string> sidLst = (from p in ds.Tables[0].AsEnumerable()
                                           select p["parentid"].ToString()).ToList();
                    // lst collects each blocked trade id once, while the delete and the reason row
                    // are queued for every hit and sent as one batch.
                    foreach (string sid in sidLst)
                    {
                        if (!lst.Contains(sid))
                            lst.Add(sid);
                        sbsql.Append("delete " + tmptbl_ids + " where autoid = " + sid + ";");
                        sbsql.Append("insert into EB_ErrLog(tid, cErrLog, cAction, time) select tid, N'销售系统已经结账', N'取消过账', getdate() from eb_trade where autoid = " + sid + ";");
                    }
                    sql = sbsql.ToString();
                    sbsql.Remove(0, sbsql.Length);
                    SqlDB.ExecuteNonQuery(sqlconn, sql);
                }
            }

            //库存系统已结账
            macctid = SqlDB.ExecuteScalar(sqlconn, "select MAX(iyperiod) from GL_mend where bflag_ST =1").ToString();
            maxDate = string.IsNullOrEmpty(macctid) ? string.Empty : SqlDB.ExecuteScalar(sqlconn, "select convert(varchar(10),dEnd,121) as dMaxDate from ufsystem..UA_Period  where cAcc_Id =" + cacc_id + " and iyear =left(" + macctid + ",4) and iId =RIGHT(" + macctid + ",2)").ToString();
            if (!string.IsNullOrEmpty(maxDate))
            {
                // Trades whose linked outbound record is dated on or before the last closed stock
                // period end are blocked.
                sbsql.Append("select distinct eb.parentid from rdrecord32 rd inner join #ids eb on eb.iRdID=rd.id inner join eb_trade et on et.autoid=eb.parentid where rd.ddate <= '" + maxDate + "';");
                sql = sbsql.ToString();
                sbsql.Remove(0, sbsql.Length);
                ds = SqlDB.ExecuteDataSet(sqlconn, sql);
                if ((ds != null) && (ds.Tables[0].Rows.Count > 0))
                {
                    List<string> sidLst = (from p in ds.Tables[0].AsEnumerable()
                                           select p["parentid"].ToString()).ToList();
                    foreach (string sid in sidLst)
                    {
                        if (!lst.Contains(sid))
                            lst.Add(sid);
                        sbsql.Append("delete " + tmptbl_ids + " where autoid = " + sid + ";");
                        sbsql.Append("insert into EB_ErrLog(tid, cErrLog, cAction, time) select tid, N'库存系统已经结账', N'取消过账', getdate() from eb_trade where autoid = " + sid + ";");
                    }
                    sql = sbsql.ToString();
                    sbsql.Remove(0, sbsql.Length);
                    SqlDB.ExecuteNonQuery(sqlconn, sql);
                }
            }

            #endregion
            #region 过账状态判断
            // Any linked dispatch line with a non-empty cSCloser blocks the trade.
            sbsql.Append("select distinct eb.parentid from DispatchLists disps inner join #ids eb on eb.idlsid=disps.iDLsID inner join eb_trade et on et.autoid=eb.parentid where isnull(disps.cSCloser, '') <> ''");
            sql = sbsql.ToString();
            sbsql.Remove(0, sbsql.Length);
            ds = SqlDB.ExecuteDataSet(sqlconn, sql);
            if ((ds != null) && (ds.Tables[0].Rows.Count > 0))
            {
                List<string> sidLst = (from p in ds.Tables[0].AsEnumerable()
                                       select p["parentid"].ToString()).ToList();
                foreach (string sid in sidLst)
                {
                    if (!lst.Contains(sid))
                        lst.Add(sid);
                    sbsql.Append("delete " + tmptbl_ids + " where autoid = " + sid + ";");
                    sbsql.Append("insert into EB_ErrLog(tid, cErrLog, cAction, time) select tid, N'对应销售发货单有已经关闭的行', N'取消过账', getdate() from eb_trade where autoid = " + sid + ";");
                }
                sql = sbsql.ToString();
                sbsql.Remove(0, sbsql.Length);
                SqlDB.ExecuteNonQuery(sqlconn, sql);
            }
            #endregion
            #region 过滤已开票的行

            // This matches on dlid, so an invoice on any line of a linked dispatch blocks the
            // trade, not just an invoice on the trade's own line.
            sbsql.Append("select distinct eb.parentid from salebillvouchs sb inner join DispatchLists disps on disps.idlsid=sb.idlsid inner join #ids eb on eb.dlid=disps.dlid inner join eb_trade et on et.autoid=eb.parentid ;");
            sql = sbsql.ToString();
            sbsql.Remove(0, sbsql.Length);
            ds = SqlDB.ExecuteDataSet(sqlconn, sql);
            if ((ds != null) && (ds.Tables[0].Rows.Count > 0))
            {
                List<string> sidLst = (from p in ds.Tables[0].AsEnumerable()
                                       select p["parentid"].ToString()).ToList();
                foreach (string sid in sidLst)
                {
                    if (!lst.Contains(sid))
                        lst.Add(sid);
                    sbsql.Append("delete " + tmptbl_ids + " where autoid = " + sid + ";");
                    sbsql.Append("insert into EB_ErrLog(tid, cErrLog, cAction, time) select tid, N'对应发货单或出库单已经开票', N'取消过账', getdate() from eb_trade where autoid = " + sid + ";");
                }
                sql = sbsql.ToString();
                sbsql.Remove(0, sbsql.Length);
                SqlDB.ExecuteNonQuery(sqlconn, sql);
            }
            #endregion
            #region  过滤已结算的行
            // Settlement rows are matched to dispatch lines through iCorID, and again any line of
            // a linked dispatch counts.
            sbsql.Append("select distinct eb.parentid from SA_SettleVouchs ss inner join DispatchLists disps on disps.idlsid=ss.iCorID inner join #ids eb on eb.dlid=disps.dlid inner join eb_trade et on et.autoid=eb.parentid ;");
            sql = sbsql.ToString();
            sbsql.Remove(0, sbsql.Length);
            ds = SqlDB.ExecuteDataSet(sqlconn, sql);
            if ((ds != null) && (ds.Tables[0].Rows.Count > 0))
            {
                List<string> sidLst = (from p in ds.Tables[0].AsEnumerable()
                                       select p["parentid"].ToString()).ToList();
                foreach (string sid in sidLst)
                {
                    if (!lst.Contains(sid))
                        lst.Add(sid);
                    sbsql.Append("delete " + tmptbl_ids + " where autoid = " + sid + ";");
                    sbsql.Append("insert into EB_ErrLog(tid, cErrLog, cAction, time) select tid, N'对应发货单已经结算', N'取消过账', getdate() from eb_trade where autoid = " + sid + ";");
                }
                sql = sbsql.ToString();
                sbsql.Remove(0, sbsql.Length);
                SqlDB.ExecuteNonQuery(sqlconn, sql);
            }
            #endregion
            #region  过滤已退货的行
            //增加退货的行
            sbsql.Append("select distinct eb.parentid  from DispatchLists dts inner join DispatchList dt on dts.dlid=dt.dlid and dt.bReturnFlag=1 inner join eb_trade et on et.tid=dt.cEBTrnumber inner join #ids eb on eb.parentid=et.autoid and eb.isosid=dts.isosid ");
            sql = sbsql.ToString();
            sbsql.Remove(0, sbsql.Length);
            ds = SqlDB.ExecuteDataSet(sqlconn, sql);
            if ((ds != null) && (ds.Tables[0].Rows.Count > 0))
            {
                List<string> sidLst = (from p in ds.Tables[0].AsEnumerable()
                                       select p["parentid"].ToString()).ToList();
                foreach (string sid in sidLst)
                {
                    if (!lst.Contains(sid))
                        lst.Add(sid);
                    sbsql.Append("delete " + tmptbl_ids + " where autoid = " + sid + ";");
                    sbsql.Append("insert into EB_ErrLog(tid, cErrLog, cAction, time) select tid, N'对应发货单已经退货', N'取消过账', getdate() from eb_trade where autoid = " + sid + ";");
                }
                sql = sbsql.ToString();
                sbsql.Remove(0, sbsql.Length);
                SqlDB.ExecuteNonQuery(sqlconn, sql);
            }
            #endregion
            #region  过滤已记账的行
            // The comparison with '' is true only for a non-null, non-empty cbaccounter, meaning
            // the dispatch line has been booked.
            sbsql.Append("select distinct eb.parentid from  DispatchLists disps inner join #ids eb on eb.dlid=disps.dlid inner join eb_trade et on et.autoid=eb.parentid where disps.cbaccounter >'' ;");
            sql = sbsql.ToString();
            sbsql.Remove(0, sbsql.Length);
            ds = SqlDB.ExecuteDataSet(sqlconn, sql);
            if ((ds != null) && (ds.Tables[0].Rows.Count > 0))
            {
                List<string> sidLst = (from p in ds.Tables[0].AsEnumerable()
                                       select p["parentid"].ToString()).ToList();
                foreach (string sid in sidLst)
                {
                    if (!lst.Contains(sid))
                        lst.Add(sid);
                    sbsql.Append("delete " + tmptbl_ids + " where autoid = " + sid + ";");
                    sbsql.Append("insert into EB_ErrLog(tid, cErrLog, cAction, time) select tid, N'对应发货单已经记账', N'取消过账', getdate() from eb_trade where autoid = " + sid + ";");
                }
                sql = sbsql.ToString();
                sbsql.Remove(0, sbsql.Length);
                SqlDB.ExecuteNonQuery(sqlconn, sql);
            }
            // The same booked test applies to the linked outbound record lines.
            sbsql.Append("select distinct eb.parentid from rdrecords32 rds inner join #ids eb on eb.irdsid=rds.autoid inner join eb_trade et on et.autoid=eb.parentid where rds.cbaccounter >'' ;");
            sql = sbsql.ToString();
            sbsql.Remove(0, sbsql.Length);
            ds = SqlDB.ExecuteDataSet(sqlconn, sql);
            if ((ds != null) && (ds.Tables[0].Rows.Count > 0))
            {
                List<string> sidLst = (from p in ds.Tables[0].AsEnumerable()
                                       select p["parentid"].ToString()).ToList();
                foreach (string sid in sidLst)
                {
                    if (!lst.Contains(sid))
                        lst.Add(sid);
                    sbsql.Append("delete " + tmptbl_ids + " where autoid = " + sid + ";");
                    sbsql.Append("insert into EB_ErrLog(tid, cErrLog, cAction, time) select tid, N'对应出库单已经记账', N'取消过账', getdate() from eb_trade where autoid = " + sid + ";");
                }
                sql = sbsql.ToString();
                sbsql.Remove(0, sbsql.Length);
                SqlDB.ExecuteNonQuery(sqlconn, sql);
            }
            #endregion
            // Blocked trades remove their whole shipment batch from tmptbl_ids; the sibling trades
            // removed this way get no EB_ErrLog row of their own.
            if (lst.Count > 0)
            {
                string tempIdTbl = EBPubClass.CreateTempBulkTablebyIdList(lst, "unpost_failids", sqlconn);
                //取进来其中排在前面不能取消过账的记录（如果有），再排除掉后面的
                string sql1 = "select distinct autoid from eb_trade where cshipid in(select cshipid from eb_trade t inner join " + tempIdTbl + " tmp on tmp.autoid=t.autoid) ";
                ds = SqlDB.ExecuteDataSet(sqlconn, sql1);
                if ((ds != null) && (ds.Tables[0].Rows.Count > 0))
                { 
                    List<string> innerAutoidLst = (from p in ds.Tables[0].AsEnumerable()
                                               select p["autoid"].ToString()).ToList();
                    #region 再废弃批次中
                    // The ids are joined into one IN list, so the whole batch is deleted in one
                    // statement.
                    sbsql.Append("delete " + tmptbl_ids + " where autoid in (" + String.Join(",",innerAutoidLst.ToArray()) + ");");
                    sql = sbsql.ToString();
                    sbsql.Remove(0, sbsql.Length);
                    SqlDB.ExecuteNonQuery(sqlconn, sql);
                    #endregion
                }
                ds.Dispose();
            }

        }
        #endregion
    }
}
