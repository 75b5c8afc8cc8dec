/*
 * Closes sales trades and releases the stock they hold, choosing one of two paths by what ObjParam
 * supplies. When TempTableName is set, every trade in that table is marked closed and logged in
 * one transaction, and only trades that pass four exclusion queries get their stock occupation
 * released. Otherwise each id in AutoIDList gets its own connection, single-id temp table and
 * transaction, and a failed stock release rolls back just that trade's close. Both paths release
 * stock the same way: read ST options from AccInformation, run EB_BatchCommitStockForModify around
 * the ship-detail write-back, then call CommitOutQuantity and usp_ebsaveinposition.
 * TradeCloseListener receives the completion event but does nothing with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelsaRo.U8.EB.BusinessDB;
using System.Data;
using System.Data.SqlClient;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    //关闭
    public class TradeCloseBP
    {
        private ObjParam _objParam;
        private bool _isSysRequest;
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
        /// Doubles every single quote so the value can sit inside a '...' SQL literal, for example
        /// a'b becomes a''b; null becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
        private static object ExecuteScalarById(SqlTransaction transaction, SqlConnection connection, string sql, string id)
        {
            using (SqlCommand command = new SqlCommand(sql, connection, transaction))
            {
                command.Parameters.AddWithValue("@id", id);
                return command.ExecuteScalar();
            }
        }
        private static int ExecuteNonQueryById(SqlTransaction transaction, SqlConnection connection, string sql, string id)
        {
            using (SqlCommand command = new SqlCommand(sql, connection, transaction))
            {
                command.Parameters.AddWithValue("@id", id);
                return command.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Returns false when the id-list path has nothing to close, or when an order's stock
        /// release failed there and its close was rolled back; database errors are rethrown with
        /// only the message, dropping the original stack trace.
        /// </summary>
        public bool Do()
        {
            // Stays null unless the temp table read returns rows.
            List<string> list = null;
            bool stockCommitted = true;
            // Cleared only in the per-id path when an order's stock release fails; it becomes the
            // return value.
            bool allClosed = true;
            // Tracks whether the batch transaction is still open, so the catch rolls back only a
            // transaction that was not yet committed.
            bool isBeginTransaction = false;
            // The login user name is written to cCloser and passed to the operation log.
            string cUser = this.ObjParam.LoginInfo.UserInfo.UserName;
            // A non-empty TempTableName selects the batch path; that table must already hold an
            // autoid column with the trade ids to close.
            if (this.ObjParam.TempTableName.Length > 0)
            {
                SqlConnection sqlConnection = new SqlConnection(this.ObjParam.LoginInfo.ConnectionStringForNet);
                sqlConnection.Open();
                SqlTransaction sqlTransaction = sqlConnection.BeginTransaction();
                isBeginTransaction = true;
                try
                {
                    DataSet dataSet = SqlDB.ExecuteDataSet(sqlTransaction, sqlConnection, "select autoid from "+this.ObjParam.TempTableName);
                    if (dataSet != null && dataSet.Tables[0].Rows.Count > 0)                   
                    {
                        list = (from p in dataSet.Tables[0].AsEnumerable() select p["autoid"].ToString()).ToList<string>();                                 
                    }
                    // Four queries pick out trades that are still closed but get no stock release:
                    // shops on the 'udh' platform, trades with orders and store type 2, posted
                    // trades with orders, and trades with no business auditor.
                    string sq = "select e.autoid from eb_trade e inner join eb_shop p on p.oid=e.cShopID inner join " 
                        + this.ObjParam.TempTableName + " tmp on tmp.autoid=e.autoid where p.cEBPlatform='udh';";
                    DataSet dsEbShop = SqlDB.ExecuteDataSet(sqlTransaction, sqlConnection, sq);
                    sq = "select e.autoid from eb_trade e inner join EB_Order o on e.autoid = o.parentid inner join " 
                        + this.ObjParam.TempTableName + " tmp on tmp.autoid=e.autoid where isnull(e.istoretype,0)  = 2;";
                    DataSet dsstoreOrder = SqlDB.ExecuteDataSet(sqlTransaction, sqlConnection, sq);
                    sq = "select e.autoid from eb_trade e inner join EB_Order o on e.autoid = o.parentid inner join " 
                        + this.ObjParam.TempTableName + " tmp on tmp.autoid=e.autoid where e.btradeposted=1;";
                    DataSet dstDataSet = SqlDB.ExecuteDataSet(sqlTransaction, sqlConnection, sq);
                    sq = "select e.autoid from eb_trade e inner join " 
                        + this.ObjParam.TempTableName + " tmp on tmp.autoid=e.autoid where isnull(e.cbizauditer,'')='';";
                    DataSet closeDataSet = SqlDB.ExecuteDataSet(sqlTransaction, sqlConnection, sq);
                    string tempTable = this.ObjParam.TempTableName;
                    string tempTable1 = "";
                    // Each Except removes one group of excluded ids, and Distinct drops
                    // duplicates. For example, list {1,2,3} with 2 on a 'udh' shop and 3 unaudited
                    // leaves {1}, so all three are closed but only trade 1 has its stock released.
                    if (dsEbShop != null && dsEbShop.Tables[0].Rows.Count > 0)                    
                    {
                        var templist = (from p in dsEbShop.Tables[0].AsEnumerable() select p["autoid"].ToString()).ToList<string>();
                        list = list.Distinct().Except(templist).ToList<string>();
                    }
                    if (dsstoreOrder != null && dsstoreOrder.Tables[0].Rows.Count > 0)                    
                    {
                        var templist = (from p in dsstoreOrder.Tables[0].AsEnumerable() select p["autoid"].ToString()).ToList<string>();
                        list = list.Distinct().Except(templist).ToList<string>();
                    }
                    if (dstDataSet != null && dstDataSet.Tables[0].Rows.Count > 0)                    
                    {
                        var templist = (from p in dstDataSet.Tables[0].AsEnumerable() select p["autoid"].ToString()).ToList<string>();
                        list = list.Distinct().Except(templist).ToList<string>();
                    }
                    if (closeDataSet != null && closeDataSet.Tables[0].Rows.Count > 0)
                    {
                        var templist = (from p in closeDataSet.Tables[0].AsEnumerable() select p["autoid"].ToString()).ToList<string>();
                        list = list.Distinct().Except(templist).ToList<string>();
                    }
                    dsEbShop.Dispose();
                    dsstoreOrder.Dispose();
                    dstDataSet.Dispose();
                    closeDataSet.Dispose();
                    if (list.Count > 0)
                    {
                        // Copies the remaining ids into a bulk temp table; when none remain,
                        // tempTable1 stays empty and the stock release block below is skipped.
                        tempTable1 = EBPubClass.CreateTempBulkTablebyIdList(list, "refund_tmpids", sqlConnection);
                    }
                    // Closes every trade in the caller's temp table, including the excluded ones,
                    // stamping the current server time and the escaped user name.
                    sq = "update EB_Trade set isClosed = 1 , dCloseTime = getdate(), cCloser = '" 
                        + SqlText(cUser) + "' from eb_trade t inner join " + this.ObjParam.TempTableName + " tmp on t.autoid = tmp.autoid";
                    SqlDB.ExecuteNonQuery(sqlTransaction, sqlConnection, sq);

                    // Passes the operation log a query over the temp table rather than a single
                    // id, so one log call covers the whole batch.
                    string str = "exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from " 
                        + this.ObjParam.TempTableName + " ', '1', N'关闭', '" + SqlText(cUser) + "'";
                    SqlDB.ExecuteNonQuery(sqlTransaction, sqlConnection, str);

                    //订单释放占用
                    if (!string.IsNullOrEmpty(tempTable1))
                    {
                        // Convert.ToBoolean needs each cValue to read as true or false, and Add
                        // throws on a repeated cName; either failure lands in the catch and rolls
                        // back the whole batch.
                        Dictionary<string, bool> dictionary = new Dictionary<string, bool>();
                        sq = "select cName as stName,cValue as stValue from AccInformation where cSysID = N'ST' and cName in(N'bAllowZero',N'bNormalOnCheck',N'bNormalOnDispatch',N'bNormalOnTransWay',N'bNormalOnTransOut',N'bTopLowByWh',N'bTopLowByVen',N'bBatchAllowZero',N'bBatchOnCheck',N'bBatchOnDispatch',N'bBatchOnTransWay',N'bBatchOnTransOut');";
                        DataSet data = SqlDB.ExecuteDataSet(sqlTransaction, sqlConnection, sq);
                        foreach (var dr in data.Tables[0].Rows)
                        {
                            dictionary.Add(((DataRow)dr)["stName"].ToString(), Convert.ToBoolean(((DataRow)dr)["stValue"].ToString()));
                        }
                        data.Dispose();
                        // The session id from @@spid becomes the key "spid_N" that links both
                        // EB_BatchCommitStockForModify calls and CommitOutQuantity to this
                        // connection's work.
                        object objSpid = SqlDB.ExecuteScalar(sqlTransaction, sqlConnection, "select @@spid");
                        string spid = "spid_" + objSpid.ToString();
                        string lossEditRef = "";
                        // Three statements go to the server as one command in this order: the
                        // procedure with second argument 1, the write-back that moves iquantity
                        // into ibakqty for audited trades (iquantity 5 becomes ibakqty 5,
                        // iquantity 0), then the procedure with second argument 0.
                        sq = "exec EB_BatchCommitStockForModify  ' " + tempTable1 + " ',1,1,'" + spid.ToString() + "';";
                        //回写已出数量                                       
                        sq += "update a set ibakqty=iquantity,iquantity=0 from eb_shipdetail a inner join "
                           + tempTable1 + " tmp on tmp.autoid=a.parentid inner join eb_view_tradelist_neweb t on t.autoid=tmp.autoid where isnull(t.cbizauditer,'')<>'';";
                        sq += "exec EB_BatchCommitStockForModify  ' "+ tempTable1 + " ',0,1,'" + spid.ToString() + "';";
                        SqlDB.ExecuteNonQuery(sqlTransaction, sqlConnection, sq);
                        Dictionary<string, string> dictstocklist = new Dictionary<string, string>();
                        // In the batch path a false result throws, so the catch below rolls back
                        // the whole batch.
                        stockCommitted = EBPubClass.CommitOutQuantity(true, this.ObjParam.User_Token, spid.ToString(), ref lossEditRef, ref dictstocklist, dictionary, null, null, sqlTransaction, sqlConnection);
                        if (!stockCommitted)
                            throw new Exception(string.IsNullOrEmpty(lossEditRef) ? "CommitOutQuantity failed" : lossEditRef);
                        //更新委托代办报表
                        SqlDB.ExecuteNonQuery(sqlTransaction, sqlConnection, "exec usp_ebsaveinposition '" + tempTable1 + "', '0'");
                        sq = "";
                        // The bulk id table is dropped inside the transaction, before the commit.
                        EBPubClass.DropTable(tempTable1, sqlTransaction, sqlConnection);
                    }
                    // The caller's temp table is dropped here as well, so a successful call
                    // consumes it.
                    EBPubClass.DropTable(tempTable, sqlTransaction, sqlConnection);
                    if (isBeginTransaction)
                    {
                        sqlTransaction.Commit();
                        isBeginTransaction = false;
                        sqlTransaction.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    if (isBeginTransaction)
                    {
                        // Rollback undoes the closing, the log entry and every stock change made
                        // for the batch.
                        sqlTransaction.Rollback();
                        isBeginTransaction = false;
                        sqlTransaction.Dispose();
                    }
                    throw new Exception(ex.Message);
                }
                finally
                {
                    // The connection is closed on both success and failure.
                    sqlConnection.Close();
                    sqlConnection.Dispose();
                }
            }
            else
            {
                // With no temp table, a null or empty AutoIDList returns false without touching
                // the database.
                if (this.ObjParam.AutoIDList == null) return false;
                if (this.ObjParam.AutoIDList.Count == 0) return false;
                list = this.ObjParam.AutoIDList;
                {
                    if (list.Count == 0)
                        return false;
                    bool isBeginTransaction1 = false;
                    bool flagzero = false;
                    string idlist = string.Join(",", list.ToArray());
                    foreach (var id in list)
                    {
                        // Reset for every id; any of the four exclusion checks below sets it, and
                        // a set flag means the trade is closed and logged without releasing stock.
                        flagzero = false;
                        string sq = "";
                        // Each id gets its own connection, so trades commit one by one; an
                        // exception on one id stops the loop while earlier trades stay committed.
                        SqlConnection sqlconn = new SqlConnection(this.ObjParam.LoginInfo.ConnectionStringForNet);
                        sqlconn.Open();
                        // Builds a temp table holding just this id, so the batch procedures below
                        // act on one trade.
                        string tempTableName = EBPubClass.CreateTempTbl4Id("mainID", id, sqlconn);
                        sq = "select e.autoid from eb_trade e inner join eb_shop p on p.oid=e.cShopID where p.cEBPlatform='udh' and e.autoid=@id;";
                        // The exclusion checks run with no transaction, before this trade's
                        // transaction begins.
                        object objEbShop = ExecuteScalarById(null, sqlconn, sq, id);
                        if (objEbShop != null && objEbShop != DBNull.Value)
                            flagzero = true;
                        sq = "select e.autoid from eb_trade e inner join EB_Order o on e.autoid = o.parentid where isnull(e.istoretype,0) = 2 and e.autoid=@id;";
                        object objstoreOrder = ExecuteScalarById(null, sqlconn, sq, id);
                        if (objstoreOrder != null && objstoreOrder != DBNull.Value)
                            flagzero = true;
                        sq = "select e.autoid from eb_trade e inner join EB_Order o on e.autoid = o.parentid where e.btradeposted=1 and e.autoid=@id;";
                        object objDataSet = ExecuteScalarById(null, sqlconn, sq, id);
                        if (objDataSet != null && objDataSet != DBNull.Value)
                            flagzero = true;
                        sq = "select e.autoid from eb_trade e where isnull(e.cbizauditer,'')='' and e.autoid=@id;";
                        object closeDataSet = ExecuteScalarById(null, sqlconn, sq, id);
                        if (closeDataSet != null && closeDataSet != DBNull.Value)
                            flagzero = true;
                        SqlTransaction objSqlTransaction = sqlconn.BeginTransaction();
                        isBeginTransaction1 = true;
                        try
                        {                            
                            sq = "update EB_Trade set isClosed = 1 , dCloseTime = getdate(), cCloser = '" +
                                    SqlText(cUser) + "' where autoid =@id";
                            ExecuteNonQueryById(objSqlTransaction, sqlconn, sq, id);
                            // Logs the single trade id with flag '0', where the batch path passes
                            // a query with flag '1'.
                            sq = "exec EB_PROC_Operationlog  N'" + SqlText(id.ToString()) +
                            "', 'null', N'null', '0', N'关闭', '" + SqlText(ObjParam.LoginInfo.UserInfo.UserName) + "';";
                            SqlDB.ExecuteNonQuery(objSqlTransaction, sqlconn, sq);
                            //订单释放占用
                            if (!flagzero)
                            {
                            Dictionary<string, bool> dictionary = new Dictionary<string, bool>();
                            sq = "select cName as stName,cValue as stValue from AccInformation where cSysID = N'ST' and cName in(N'bAllowZero',N'bNormalOnCheck',N'bNormalOnDispatch',N'bNormalOnTransWay',N'bNormalOnTransOut',N'bTopLowByWh',N'bTopLowByVen',N'bBatchAllowZero',N'bBatchOnCheck',N'bBatchOnDispatch',N'bBatchOnTransWay',N'bBatchOnTransOut');";
                            DataSet data = SqlDB.ExecuteDataSet(objSqlTransaction, sqlconn, sq);
                            foreach (var dr in data.Tables[0].Rows)
                            {
                                dictionary.Add(((DataRow)dr)["stName"].ToString(), Convert.ToBoolean(((DataRow)dr)["stValue"].ToString()));
                            }
                            data.Dispose();
                            object objSpid = SqlDB.ExecuteScalar(objSqlTransaction, sqlconn, "select @@spid");
                            string spid = "spid_" + objSpid.ToString();
                            string lossEditRef = "";
                            sq = "exec EB_BatchCommitStockForModify  ' " + tempTableName + " ',1,1,'" + spid.ToString() + "';";
                            //回写已出数量                            
                            sq += "update a set ibakqty=iquantity,iquantity=0 from eb_shipdetail a inner join " 
                                + tempTableName+ " tmp on tmp.autoid=a.parentid inner join eb_view_tradelist_neweb t on t.autoid=tmp.autoid where isnull(t.cbizauditer,'')<>'';";

                            sq += "exec EB_BatchCommitStockForModify  ' " + tempTableName + " ',0,1,'" + spid.ToString() + "';";

                            SqlDB.ExecuteNonQuery(objSqlTransaction, sqlconn, sq);
                            Dictionary<string, string> dictstocklist = new Dictionary<string, string>();
                            // Unlike the batch path, a false result does not throw here;
                            // usp_ebsaveinposition still runs, and the result is checked
                            // afterwards.
                            stockCommitted = EBPubClass.CommitOutQuantity(true, this.ObjParam.User_Token, spid.ToString(), ref lossEditRef, ref dictstocklist, dictionary, null, null, objSqlTransaction, sqlconn);
                            //更新委托代办报表
                            SqlDB.ExecuteNonQuery(objSqlTransaction, sqlconn, "exec usp_ebsaveinposition '" + tempTableName + "', '0'");
                            if (stockCommitted)
                            {
                                EBPubClass.DropTable(tempTableName, objSqlTransaction, sqlconn);
                                objSqlTransaction.Commit();
                                isBeginTransaction1 = false;
                                objSqlTransaction = null;
                            }
                            else
                            {
                                // Rolls back this trade's close and stock changes, marks the call
                                // as not fully successful, and the loop continues with the next
                                // id; the temp table is not dropped in this branch.
                                objSqlTransaction.Rollback();
                                isBeginTransaction1 = false;
                                objSqlTransaction = null;
                                allClosed = false;
                            }                                                                                  
                            sq = "";
                            // Any message from CommitOutQuantity is written after the commit or
                            // rollback, with no transaction, so it persists even when the close
                            // was rolled back; it goes to EB_ErrLog and to the trade's
                            // cApproveLog.
                            if (!string.IsNullOrEmpty(lossEditRef))
                            {
                                sq += "insert into EB_ErrLog (tid, cErrLog, cAction, time) select tid,N'" + SqlText(lossEditRef) + "',N'打开',getdate() from eb_trade where autoid=@id;";
                                sq += "update eb_trade set cApproveLog=N'" + SqlText(lossEditRef) + "' where autoid=@id;";
                                ExecuteNonQueryById(null, sqlconn, sq, id);
                            }
                            }
                            else
                            {
                                // Excluded trades are committed closed and logged with no stock
                                // release.
                                EBPubClass.DropTable(tempTableName, objSqlTransaction, sqlconn);
                                objSqlTransaction.Commit();
                                isBeginTransaction1 = false;
                                objSqlTransaction = null;
                            }
                        }
                        catch (Exception ex)
                        {
                            if (isBeginTransaction1)
                            {
                                // Rolls back only the trade being processed, then the rethrow ends
                                // the loop for the ids still left.
                                objSqlTransaction.Rollback();
                                isBeginTransaction1 = false;
                                objSqlTransaction = null;                                
                            }
                            throw new Exception(ex.Message);
                        }
                        finally
                        {
                            sqlconn.Close();
                            sqlconn.Dispose();
                        }

                    }
                }
            }
            // True unless a per-id stock release failed; the batch path throws rather than
            // returning false.
            return allClosed;
        }
    }

    /// <summary>
    /// 销售订单关闭成功的消息处理类
    /// </summary>
    public class TradeCloseListener : IListener
    {
        #region IListener 成员

        /// <summary>
        /// The body is empty whether or not the event succeeded, so the close result triggers no
        /// further work.
        /// </summary>
        public void ActionCompleted(IEvent e)
        {
            if (e.EventSuccessd)
            {
            }
            
        }
        #endregion
    }
}
