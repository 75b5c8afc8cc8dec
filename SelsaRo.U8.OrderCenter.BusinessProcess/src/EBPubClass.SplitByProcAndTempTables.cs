/*
 * Static helpers that run SQL Server work for e-commerce orders. BatchSplitByProc finds multi-line
 * parent orders that hold items whose send date is still in the future. It passes them to a
 * calculate procedure, then to an execute procedure once per main row; both procedures share one
 * set of tempdb table names, so the execute step reads what the calculate step wrote, and the
 * tables are dropped afterwards. The other helpers create tempdb tables filled with IDs and return
 * the table name, which the caller then owns. They also build merge grouping-key SQL from account
 * switches, drop unpaid trades from an ID list, and look up currency, period-closing state and
 * unit rates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using U8Login;
using ADODB;
using System.Data.SqlClient;
using System.Data;
using SelsaRo.U8.EB.BusinessDB;
using System.Collections;
using System.Globalization;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 作用：公用层，放置业务层比较复杂的业务逻辑，可以供业务Proc、Controller调用
    /// </summary>
    public static partial class EBPubClass
    {
        /// <summary>
        /// 批量订单拆分
        /// </summary>
        /// <param name="autoIDList">需要拆分的交易IDList</param>
        public static List<string> BatchSplitByProc(List<string> autoIDList, ObjParam param)
        {
            string strCmd = string.Empty;
            DataSet ds;
            // A null list comes back as null and an empty list as the same empty list, with no
            // query run.
            if (autoIDList == null || autoIDList.Count == 0) return autoIDList;
            try
            {
                //首先查询预售商品的主子订单
                strCmd = string.Format("select parentid from eb_order where isnull(isebplatdiscount,0)=0 and isnull(ispostfee,0)=0 and isnull(isdiscount,0)=0 and isnull(isservice,0)=0 and parentid in({0}) group by parentid having count(parentid)>1", JoinIds(autoIDList));
                ds = SqlDB.ExecuteDataSet(param.LoginInfo.ConnectionStringForNet, strCmd);
                // No multi-line parent means nothing to split, so the input list is returned
                // unchanged.
                if (ds == null || ds.Tables[0].Rows.Count == 0) return autoIDList;
                List<string> ids = (from p in ds.Tables[0].AsEnumerable()
                                    select p["parentid"].ToString()).ToList();
                //查询预售时间未到的主子IDs
                strCmd = string.Format("select distinct o.parentid from eb_order o left join eb_item i on o.citemid = i.oid where i.dsenddate > Convert(varchar(10),getdate(),121) and o.parentid in ({0}) select distinct o.citemid from eb_order o left join eb_item i on o.citemid = i.oid where i.dsenddate > Convert(varchar(10),getdate(),121) and o.parentid in ({0})",
                JoinIds(ids));
                // The batch holds two SELECTs, so Tables[0] gets the parent IDs and Tables[1] the
                // item IDs. Both come from eb_item rows whose dsenddate is later than today's
                // date, formatted as a yyyy-mm-dd string. Order lines with no matching item drop
                // out, because comparing NULL is never true.
                ds = SqlDB.ExecuteDataSet(param.LoginInfo.ConnectionStringForNet, strCmd);
                // Splitting needs both the parents and the item IDs, so if either result is empty
                // the input is returned unchanged.
                if (ds == null || ds.Tables[0].Rows.Count == 0 || ds.Tables[1].Rows.Count == 0) return autoIDList;
                List<string> delids = (from p in ds.Tables[0].AsEnumerable()
                                       select p["parentid"].ToString()).ToList();
                List<string> delitemids = (from p in ds.Tables[1].AsEnumerable()
                                           select p["citemid"].ToString()).ToList();

                #region 拆分

                // Each of the ten names joins task ID, user ID and a fresh random number inside
                // brackets. This gives each run its own set of tables, and the same names are
                // passed to both procedures below.
                Random random = new Random();
                string _tmpTable = "tempdb..[tmpEBSplit_" + param.LoginInfo.Context.TaskID + param.LoginInfo.UserInfo.UserId + random.Next() + "]";
                string _tmpMainTable = "tempdb..[tmpEBMainsplit_" + param.LoginInfo.Context.TaskID + param.LoginInfo.UserInfo.UserId + random.Next() + "]";
                string _tmpSubTable = "tempdb..[tmpEBSub_" + param.LoginInfo.Context.TaskID + param.LoginInfo.UserInfo.UserId + random.Next() + "]";
                string _tmpDisTable = "tempdb..[tmpEBDis_" + param.LoginInfo.Context.TaskID + param.LoginInfo.UserInfo.UserId + random.Next() + "]";
                string _tmpNewDisTable = "tempdb..[tmpEBNewDis_" + param.LoginInfo.Context.TaskID + param.LoginInfo.UserInfo.UserId + random.Next() + "]";
                string _tmpNewTradeTable = "tempdb..[tmpEBNewTrade_" + param.LoginInfo.Context.TaskID + param.LoginInfo.UserInfo.UserId + random.Next() + "]";
                string _tmpPlatDisTable = "tempdb..[tmpEBPlatDis_" + param.LoginInfo.Context.TaskID + param.LoginInfo.UserInfo.UserId + random.Next() + "]";
                string _tmpPlatDisTable1 = "tempdb..[tmpEBPlatDis1_" + param.LoginInfo.Context.TaskID + param.LoginInfo.UserInfo.UserId + random.Next() + "]";
                string _tmpNewPlatDisTable = "tempdb..[tmpEBNewPlatDis_" + param.LoginInfo.Context.TaskID + param.LoginInfo.UserInfo.UserId + random.Next() + "]";
                string _tmpNewPlatDisTable1 = "tempdb..[tmpEBNewPlatDis1_" + param.LoginInfo.Context.TaskID + param.LoginInfo.UserInfo.UserId + random.Next() + "]";

                // The output parameter must stay at index 0, because its value is read back
                // through parmList[0] after the procedure runs.
                List<SqlParameter> parmList = new List<SqlParameter>();
                parmList.Add(SqlDB.BuildOutParameter("Return", SqlDbType.NVarChar, 5));
                // Parent IDs and item IDs are each passed as a single comma-joined string, for
                // example "10,11".
                parmList.Add(SqlDB.BuildInParameter("autoIDList", SqlDbType.NVarChar, 4000, string.Join(",", delids.ToArray())));
                parmList.Add(SqlDB.BuildInParameter("itemIDList", SqlDbType.NVarChar, 4000, string.Join(",", delitemids.ToArray())));
                parmList.Add(SqlDB.BuildInParameter("tmpEBSplitIDTbl", SqlDbType.NVarChar, 100, _tmpTable));
                parmList.Add(SqlDB.BuildInParameter("tmpMainTable", SqlDbType.NVarChar, 100, _tmpMainTable));
                parmList.Add(SqlDB.BuildInParameter("tmpSubTable", SqlDbType.NVarChar, 100, _tmpSubTable));
                parmList.Add(SqlDB.BuildInParameter("tmpDisTable", SqlDbType.NVarChar, 100, _tmpDisTable));
                parmList.Add(SqlDB.BuildInParameter("tmpNewDisTable", SqlDbType.NVarChar, 100, _tmpNewDisTable));
                parmList.Add(SqlDB.BuildInParameter("tmpNewTradeTable", SqlDbType.NVarChar, 100, _tmpNewTradeTable));
                parmList.Add(SqlDB.BuildInParameter("tmpPlatDisTable", SqlDbType.NVarChar, 100, _tmpPlatDisTable));
                parmList.Add(SqlDB.BuildInParameter("tmpPlatDisTable_1", SqlDbType.NVarChar, 100, _tmpPlatDisTable1));
                parmList.Add(SqlDB.BuildInParameter("tmpNewPlatDisTable", SqlDbType.NVarChar, 100, _tmpNewPlatDisTable));
                parmList.Add(SqlDB.BuildInParameter("tmpNewPlatDisTable_1", SqlDbType.NVarChar, 100, _tmpNewPlatDisTable1));
                // SqlDB is addressed by its type name, so Conn is static and this assignment is
                // seen by every other caller in the process.
                SqlDB.Conn = new SqlConnection(param.LoginInfo.ConnectionStringForNet);
                SqlDB.RunPro("EB_PROC_BatchSplitCalculate_NewEB", parmList.ToArray());
                //获取执行的返回值，这个返回值是指将没有拆分出来的子订单IDS对应的主订单ID还原了，返回值就是主订单autoID集合
                if (parmList[0].Value.ToString().ToLower() == "true")
                {
                    // Splitting goes ahead only when the output text equals "true", ignoring case.
                    // OBJECT_ID is then used to check whether the calculate step actually created
                    // the main table in tempdb before that table is read.
                    strCmd = "SELECT count(*) FROM tempdb.dbo.sysobjects WHERE id = OBJECT_ID(N'" + _tmpMainTable + "') ";
                    if ((int)SqlDB.ExecuteScalar(param.LoginInfo.ConnectionStringForNet, strCmd) > 0)
                    {
                        // Each row here is a main order that the execute procedure splits; tid and
                        // cshopid are used afterwards to find the resulting trade.
                        strCmd = "select autoID,cTradeCode,tid,cshopid from " + _tmpMainTable;
                        ds = SqlDB.ExecuteDataSet(param.LoginInfo.ConnectionStringForNet, strCmd);
                        if (ds != null && ds.Tables[0].Rows.Count > 0)
                        {
                            object id = null;
                            foreach (DataRow row in ds.Tables[0].Rows)
                            {
                                // The list is rebuilt for every row because the execute procedure
                                // takes a different parameter set: a one-character output and a
                                // single autoID in place of the ID lists.
                                parmList.Clear();
                                parmList.Add(SqlDB.BuildOutParameter("ReturnMsg", SqlDbType.NVarChar, 1));
                                parmList.Add(SqlDB.BuildInParameter("autoID", SqlDbType.NVarChar, 10, row["autoID"].ToString()));
                                parmList.Add(SqlDB.BuildInParameter("tmpEBSplitIDTbl", SqlDbType.NVarChar, 100, _tmpTable));
                                parmList.Add(SqlDB.BuildInParameter("tmpMainTable", SqlDbType.NVarChar, 100, _tmpMainTable));
                                parmList.Add(SqlDB.BuildInParameter("tmpSubTable", SqlDbType.NVarChar, 100, _tmpSubTable));
                                parmList.Add(SqlDB.BuildInParameter("tmpDisTable", SqlDbType.NVarChar, 100, _tmpDisTable));
                                parmList.Add(SqlDB.BuildInParameter("tmpNewDisTable", SqlDbType.NVarChar, 100, _tmpNewDisTable));
                                parmList.Add(SqlDB.BuildInParameter("tmpNewTradeTable", SqlDbType.NVarChar, 100, _tmpNewTradeTable));
                                parmList.Add(SqlDB.BuildInParameter("tmpPlatDisTable", SqlDbType.NVarChar, 100, _tmpPlatDisTable));
                                parmList.Add(SqlDB.BuildInParameter("tmpPlatDisTable_1", SqlDbType.NVarChar, 100, _tmpPlatDisTable1));
                                parmList.Add(SqlDB.BuildInParameter("tmpNewPlatDisTable", SqlDbType.NVarChar, 100, _tmpNewPlatDisTable));
                                parmList.Add(SqlDB.BuildInParameter("tmpNewPlatDisTable_1", SqlDbType.NVarChar, 100, _tmpNewPlatDisTable1));
                                SqlDB.RunPro("EB_PROC_BatchSplitExecute_NewEB", parmList.ToArray());
                                // max(autoID) for the tid/cshopid pair picks the newest trade row,
                                // which is the one the split has just written. Quotes are doubled
                                // so the values fit inside the N'...' literals.
                                strCmd = "select max(autoID) from EB_Trade where tid = N'" + EscapeSqlText(row["tid"]) + "' and cshopid = N'" + EscapeSqlText(row["cshopid"]) + "'";
                                id = SqlDB.ExecuteScalar(strCmd);
                                if (id != null)
                                {
                                    // New IDs are appended to the caller's own list, at most once
                                    // each. The list the method returns is that same, grown list.
                                    if (!autoIDList.Contains(id.ToString()))
                                    {
                                        autoIDList.Add(id.ToString());
                                    }
                                }
                            }
                        }
                        // The log procedure receives the text of a select over the main temp
                        // table, not the IDs themselves, together with the user name.
                        string strLog = "exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + _tmpMainTable + " ', '1', N'拆单', '" + EscapeSqlText(param.LoginInfo.UserInfo.UserName) + "';";
                        SqlDB.ExecuteNonQuery(strLog);
                    }
                }

                List<string> _table = new List<string>() { _tmpTable, _tmpMainTable, _tmpSubTable, _tmpDisTable, _tmpNewDisTable, _tmpNewTradeTable,
                                                          _tmpPlatDisTable, _tmpPlatDisTable1, _tmpNewPlatDisTable, _tmpNewPlatDisTable1 };
                // All ten tables are dropped, including any that the procedures left empty or
                // never used.
                EBPubClass.DropTable(_table[0], null, null);
                EBPubClass.DropTable(_table[1], null, null);
                EBPubClass.DropTable(_table[2], null, null);
                EBPubClass.DropTable(_table[3], null, null);
                EBPubClass.DropTable(_table[4], null, null);
                EBPubClass.DropTable(_table[5], null, null);
                EBPubClass.DropTable(_table[6], null, null);
                EBPubClass.DropTable(_table[7], null, null);
                EBPubClass.DropTable(_table[8], null, null);
                EBPubClass.DropTable(_table[9], null, null);

                #endregion 
            }
            catch (SqlException exp)
            {
                // Only SqlException is caught here. It is logged with a timestamp, and the list is
                // returned with whatever IDs had been added before the failure.
                string logs = "**EB_Log[TradeConfirmlistener-订单确认监听]：自动拆分预售商品错误[" + DateTime.Now.ToString() + "]：" + exp.Message;
                LogHelper.Logger(logs);
            }
            return autoIDList;
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal. Convert.ToString
        /// turns null and DBNull into an empty string.
        /// </summary>
        private static string EscapeSqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Parses with NumberStyles.Integer and the invariant culture, so surrounding whitespace
        /// and a leading sign are accepted. For example " 0042 " becomes "42" and "-7" stays "-7".
        /// "12a" throws FormatException, and a value beyond the long range throws
        /// OverflowException.
        /// </summary>
        private static string FormatId(string id)
        {
            return long.Parse(id, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// ["3"," 15"] becomes "3,15". An empty input gives an empty string; the callers above pass
        /// only lists already checked to be non-empty.
        /// </summary>
        private static string JoinIds(IEnumerable<string> ids)
        {
            return string.Join(",", ids.Select(FormatId));
        }

        /// <summary>
        /// Builds an in-memory table with one Int64 column. Convert.ToInt64 turns a null string
        /// into 0 and throws on non-numeric text, before any SQL runs. The tempdb table and its
        /// index are created, then bulk-loaded, and the caller must drop the returned name. An
        /// empty list still produces an empty table.
        /// </summary>
        public static string CreateTempBulkTablebyIdList(List<string> autoidList, string prefix, SqlConnection sqlconn)
        {
            System.Data.DataTable tmpTbl = new System.Data.DataTable();
            tmpTbl.Columns.Add(new System.Data.DataColumn("autoid", typeof(Int64)));

            foreach (string tid in autoidList)
            {
                System.Data.DataRow nrow = tmpTbl.NewRow();
                nrow[0] = Convert.ToInt64(tid);
                tmpTbl.Rows.Add(nrow);
            }

            // The name uses the first 20 of the 32 hex characters of a new GUID, after the given
            // prefix.
            string tmpTblName = "tempdb..[tmpEB" + prefix + System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 20) + "]";
            StringBuilder sbCreate = new StringBuilder("create table " + tmpTblName + " (autoid bigint)");
            sbCreate.Append("create index inx_idnew on " + tmpTblName + "(autoid);");
            SqlDB.ExecuteNonQuery(sqlconn, sbCreate.ToString());
            sbCreate.Remove(0, sbCreate.Length);

            // The table has to exist before this load, because the bulk copy targets it by name.
            SqlBulkCopyByDatatable(sqlconn.ConnectionString, tmpTblName, tmpTbl, sqlconn);
            tmpTbl.Dispose();

            return tmpTblName;
        }
        /// <summary>
        /// Works like the ID version but with one nvarchar(100) column. The caller's columnName is
        /// written into the SQL text without brackets, so it must be a valid plain identifier.
        /// </summary>
        public static string CreateTempBulkTablebyTid(List<string> tidlist, string prefix, SqlConnection sqlconn, string columnName)
        {
            System.Data.DataTable tmpTbl = new System.Data.DataTable();
            tmpTbl.Columns.Add(new System.Data.DataColumn(columnName, typeof(string)));

            foreach (string tid in tidlist)
            {
                System.Data.DataRow nrow = tmpTbl.NewRow();
                nrow[0] = tid;
                tmpTbl.Rows.Add(nrow);
            }

            string tmpTblName = "tempdb..[tmpEB" + prefix + System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 20) + "]";
            StringBuilder sbCreate = new StringBuilder("create table " + tmpTblName + " (" + columnName + " nvarchar(100))");
            sbCreate.Append("create index inx_idnew on " + tmpTblName + "(" + columnName + ");");
            SqlDB.ExecuteNonQuery(sqlconn, sbCreate.ToString());
            sbCreate.Remove(0, sbCreate.Length);

            SqlBulkCopyByDatatable(sqlconn.ConnectionString, tmpTblName, tmpTbl, sqlconn);
            tmpTbl.Dispose();

            return tmpTblName;
        }

        /// <summary>
        /// Builds one batch: create the table, create the index, then one insert per ID. Because
        /// FormatId runs while the text is built, a bad ID throws before anything executes and no
        /// table is created. For example, ["5","9"] gives two inserts.
        /// </summary>
        public static string CreateTempTbl4Ids(string prefix, List<string> Ids,SqlConnection sqlconn)
        {
            StringBuilder sqlcmddelete = new StringBuilder();
            string tempdbtable = "tempdb..[tmpEB" + prefix + System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 20) + "]";
            sqlcmddelete.Append("create table " + tempdbtable + "( [Autoid] bigint null);");
            sqlcmddelete.Append("create index inx_idnew on " + tempdbtable + "([Autoid]);");
            foreach (string id in Ids)
            {
                sqlcmddelete.Append("insert into " + tempdbtable + "(Autoid) values(" + FormatId(id) + ");");
            }
            SqlDB.ExecuteNonQuery(sqlconn, sqlcmddelete.ToString());
            return tempdbtable;
        }

        /// <summary>
        /// Single-ID form of the method above; it creates the same table shape holding one row.
        /// </summary>
        public static string CreateTempTbl4Id(string prefix, string ID, SqlConnection sqlconn)
        {
            StringBuilder sqlcmddelete = new StringBuilder();
            string tempdbtable = "tempdb..[tmpEB" + prefix + System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 20) + "]";
            sqlcmddelete.Append("create table " + tempdbtable + "( [Autoid] bigint null);");
            sqlcmddelete.Append("create index inx_idnew on " + tempdbtable + "([Autoid]);");
            sqlcmddelete.Append("insert into " + tempdbtable + "(Autoid) values(" + FormatId(ID) + ");");
            SqlDB.ExecuteNonQuery(sqlconn, sqlcmddelete.ToString());
            return tempdbtable;
        }

        /// <summary>
        /// 获取合并参数计算groupkey
        /// </summary>
        public static string GetMergeGroupSql()
        {
            // Returns a SQL string expression, not a value. cShipMode is always part of it, and
            // each switch read from GetAccInfo appends one more column with NULL mapped to ''.
            // With the nick and address switches on, the key is cShipMode + buyer_nick +
            // receiver_address, so rows that agree on these columns share a key.
            StringBuilder sb = new StringBuilder();
            sb.Append(" isnull(cShipMode,'') ");
            if (EBPubClass.GetAccInfo("bMergeByNick"))
                sb.Append("+ isnull(buyer_nick,'') ");
            if (EBPubClass.GetAccInfo("bMergeByRecName"))
                sb.Append("+ isnull(receiver_name,'') ");
            if (EBPubClass.GetAccInfo("bMergeByRecMobile"))
                sb.Append("+ isnull(receiver_mobile,'') ");
            if (EBPubClass.GetAccInfo("bMergeByRecAddress"))
                sb.Append("+ isnull(receiver_address,'') ");
            return sb.ToString();
        }
        /// <summary>
        /// 获取合并参数计算groupkey
        /// </summary>
        public static string GetMergeGroupSqlForMerge()
        {
            // Also includes shop code and platform, so orders from different shops or platforms
            // never share a key.
            StringBuilder sb = new StringBuilder();
            sb.Append(" isnull(cShipMode,'') + isnull(cshopcode,'') + isnull(cebplatform,'')");
            if (EBPubClass.GetAccInfo("bMergeByNick"))
                sb.Append("+ isnull(buyer_nick,'') ");
            if (EBPubClass.GetAccInfo("bMergeByRecName"))
                sb.Append("+ isnull(receiver_name,'') ");
            if (EBPubClass.GetAccInfo("bMergeByRecMobile"))
                sb.Append("+ isnull(receiver_mobile,'') ");
            if (EBPubClass.GetAccInfo("bMergeByRecAddress"))
                sb.Append("+ isnull(receiver_address,'') ");
            return sb.ToString();
        }

        /// <summary>
        /// First marks as UnConfirm every listed trade whose platform status maps to 'nopay' in
        /// EB_Switch_MutiStatusMap, comparing a NULL status as ''. It then selects those same
        /// trades and returns the input minus them.
        /// </summary>
        public static List<string> RemoveNoPayedTrades(List<string> autoIDList, string connstr)
        {
            SqlConnection sqlconn = new SqlConnection(connstr);

            if (autoIDList == null || autoIDList.Count == 0) return autoIDList;

            string tmpTradeList = EBPubClass.CreateTempBulkTablebyIdList(autoIDList, "tmpids", sqlconn);
            SqlDB.ExecuteNonQuery(sqlconn, "update eb_trade set sysstatus='UnConfirm' " +
                        " from eb_trade t inner join " + tmpTradeList + " tmp on tmp.autoid = t.autoid " +
                        "inner join EB_Switch_MutiStatusMap m on isnull(t.status,'') = m.cPlatStatus " +
                        "where m.cebstatus = 'nopay' ");

            string cmdnopay = "select t.autoID from EB_Trade t inner join " + tmpTradeList + " tmp on tmp.autoid = t.autoid " +
                        "inner join EB_Switch_MutiStatusMap m on isnull(t.status,'') = m.cPlatStatus " +
                        "where m.cebstatus = 'nopay' ";
            DataSet dsnopay = SqlDB.ExecuteDataSet(sqlconn, cmdnopay);

            // With no unpaid trades, the temp table is dropped and the original list object is
            // returned.
            if (dsnopay.Tables[0] == null || dsnopay.Tables[0].Rows.Count == 0)
            {
                EBPubClass.DropTable(tmpTradeList, null, sqlconn);
                sqlconn.Close();
                sqlconn.Dispose();
                return autoIDList;
            }

            //绑定待确认的订单
            List<string> ids = autoIDList;
            List<string> nopayIDs = (from p in dsnopay.Tables[0].AsEnumerable()
                                     select p["autoID"].ToString()).ToList();

            //只要含有没有付款的，改订单就撤回
            if (nopayIDs != null && nopayIDs.Count > 0)
            {
                // Except compares the strings exactly and also removes duplicates. [1,2,2,3] with
                // unpaid [2] gives [1,3], while an input "0042" would not match a database value
                // 42.
                IEnumerable<string> linqlist = autoIDList.Except(nopayIDs);
                ids = linqlist.ToList();
            }
            EBPubClass.DropTable(tmpTradeList, null, sqlconn);
            sqlconn.Close();
            sqlconn.Dispose();
            return ids;
        }
        /// <summary>
        /// 获取公司账套本位币
        /// </summary>
        /// <param name="login"></param>
        /// <returns></returns>
        public static string getLocalCurrency(clsLogin login, SqlConnection sqlconn = null)
        {
            // Reads every currency row flagged iotherused = -1 and keeps the name from the last
            // one. No rows, or any exception, gives "". The caller's connection is used when
            // given.
            string re = "";
            try
            {
                string sqlCmd = "select cexch_name  from foreigncurrency  where iotherused =-1  ";
                SqlDataReader dr;
                if (sqlconn != null)
                    dr = SqlDB.ExecuteReader(sqlconn, sqlCmd);
                else
                    dr = SqlDB.ExecuteReader(sqlCmd);
                while (dr.Read())
                {
                    re = dr["cexch_name"].ToString();
                }
                dr.Close();
                return re;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// The period comes from login.CurDate through GetPeriod. The month is padded to two digits
        /// after the year, so month 3 becomes "03". A row with bflag_sa = 1 for that period returns
        /// false; no row, or any exception, returns true. A call with just two arguments resolves
        /// to this overload, not the one below.
        /// </summary>
        public static bool CheckAccountMonth(string sDate, clsLogin login)
        {

            string t = "";
            string cSubEntCode = "";
            short iYear = 0;
            short iMonth = 0;
            int getPeriodResult = 0;
            getPeriodResult = login.GetPeriod(login.CurDate, ref iYear, ref iMonth);
            try
            {
                string strSql = "select bflag_sa from gl_mend where iyPeriod=N'" + iYear + string.Format("{0:d2}", iMonth) + "'  " +
                               "and bflag_sa=1 ";
                object objValue = SqlDB.ExecuteScalar(strSql);
                if (objValue != null && objValue != DBNull.Value)
                {
                    return false;
                }
                return true;
            }
            catch (Exception) 
            {
                return true; 
            }
        }

        /// <summary>
        /// Identical codes give 1 without a query. Otherwise the result is rate A divided by rate
        /// B, with a NULL rate read as 1; for example, rates 12 and 1 give 12. A missing unit
        /// throws KeyNotFoundException, a zero rate for B throws DivideByZeroException, and a
        /// duplicate unit row throws ArgumentException on Add.
        /// </summary>
        public static Decimal GetRateAtoB(string unitA, string unitB)
        {
            if (unitA == unitB) return Decimal.One;

            Dictionary<string, decimal> dic_unit = new Dictionary<string, decimal>();

            SqlDataReader rdr = SqlDB.ExecuteReader("select isnull(ichangrate,1) as irate,ccomunitcode from ComputationUnit where ccomunitcode in (N'" + EscapeSqlText(unitA) + "',N'" + EscapeSqlText(unitB) + "')");
            while (rdr.Read())
            {
                dic_unit.Add(rdr["ccomunitcode"].ToString(), Convert.ToDecimal(rdr["irate"]));
            }
            rdr.Close();

            return dic_unit[unitA] / dic_unit[unitB];
        }
        /// <summary>
        /// 主子物料匹配
        /// </summary>
        /// <param name="rIds">退单Autoid集合</param>
        /// <param name="sqlconn">没有事务的SqlConn</param>
        public static void MatchPtoChildItemsForRefundOrder(List<string> rIds, LoginInfo login, SqlConnection sqlconn = null)
        {
            string strCmd = "";
            // The caller's connection, or a new one when none is given, is used for the temporary
            // ID table and the setup statement.
            SqlConnection conn = sqlconn ?? new SqlConnection(login.ConnectionStringForNet);
            if (sqlconn == null) conn.Open();
            // The refund IDs are first bulk-loaded into a tempdb table on the same connection.
            string tmpTable = CreateTempBulkTablebyIdList(rIds, "tmpids", conn);
            // The ID table has a name unique to this call in the current database and is dropped
            // after the procedure. Only IDs that exist in eb_refundorder are kept, once each.
            string rIdsTable = "tempEB_MatchPtoItems_rIdsTable_" + System.Guid.NewGuid().ToString("N");
            // Unlike the tempdb tables, this table is created by select-into in the current
            // database. The procedure reaches it only through the name passed in rIdsTable.
            strCmd = "select distinct autoid as rid into " + rIdsTable + " from eb_refundorder where autoid in(select autoid from " + tmpTable + ")";
            SqlDB.ExecuteNonQuery(conn, strCmd);
            // The tempdb ID list is no longer needed once its IDs have been copied, so it is
            // dropped before the procedure runs.
            DropTable(tmpTable, null, conn);
            // A connection opened here is disposed now, and a second new connection is opened
            // below for the procedure.
            if (sqlconn == null) conn.Dispose();
            SqlCommand sqlcomm = new SqlCommand();
            // SqlCommand.ExecuteNonQuery requires an open connection, so a caller-supplied
            // connection must already be open.
            if (sqlconn != null)
                sqlcomm.Connection = sqlconn;
            else
            {
                sqlcomm.Connection = new SqlConnection(login.ConnectionStringForNet);
                if (sqlcomm.Connection.State == ConnectionState.Closed)
                    sqlcomm.Connection.Open();
            }
            // A timeout of 0 lets the procedure run without any time limit.
            sqlcomm.CommandTimeout = 0;
            sqlcomm.CommandType = CommandType.StoredProcedure;
            sqlcomm.CommandText = "EB_PROC_MatchPtoChildItemsForRefundOrder";
            SqlParameter param = SqlDB.BuildInParameter("rIdsTable", SqlDbType.NVarChar, 100, rIdsTable);
            sqlcomm.Parameters.Add(param);
            sqlcomm.ExecuteNonQuery();
            sqlcomm.Parameters.Clear();
            sqlcomm.CommandType = CommandType.Text;
            // The drop is guarded by a sysobjects lookup on the exact name, so it does nothing if
            // the procedure has already removed the table.
            sqlcomm.CommandText = "if  exists(select * from sysobjects where name='" + rIdsTable + "') drop table " + rIdsTable;
            sqlcomm.ExecuteNonQuery();
            // Only the connection this method opened is closed; the caller's connection is left
            // open.
            if (sqlconn == null) sqlcomm.Connection.Close();

        }
        /// <summary>
        /// 检查会计月份：SqlConnection
        /// </summary>
        /// <param name="sDate"></param>
        /// <param name="login"></param>
        /// <returns></returns>
        public static bool CheckAccountMonth(string sDate, clsLogin login, SqlConnection sqlconn = null,bool bST=false)
        {
            string t = "";
            string cSubEntCode = "";
            short iYear = 0;
            short iMonth = 0;
            int getPeriodResult = 0;

            getPeriodResult = login.GetPeriod(login.CurDate, ref iYear, ref iMonth);
            try
            {
                // bST selects the bflag_st column instead of bflag_sa. Both the select and the
                // filter use the chosen column.
                string _bflag = bST?"bflag_st":"bflag_sa";
                string strSql = "";
                strSql = "select " + _bflag + " from gl_mend where iyPeriod=N'" + iYear + string.Format("{0:d2}", iMonth) + "'  " +
                               "and " + _bflag + "= 1 ";

                object objValue;
                // The caller's connection is used when given; otherwise SqlDB runs the query on
                // its default connection.
                if (sqlconn == null)
                    objValue = SqlDB.ExecuteScalar(strSql);
                else
                    objValue = SqlDB.ExecuteScalar(sqlconn, strSql);
                // As in the other overload, a flagged period returns false, and a missing row or
                // any exception returns true.
                if (objValue != null && objValue != DBNull.Value)
                {
                    return false;
                }
                return true;
            }
            catch (Exception) 
            {
                return true; 
            }
        }
    }
}
