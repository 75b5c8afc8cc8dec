/*
 * Posts a batch of e-commerce trades through to sales and stock documents in the U8 database, over
 * one SqlConnection opened by Do. Do resolves the trade ids and checks that the accounting month
 * is open. CheckPosted then moves every trade that fails a shipping-detail check out of a bulk
 * temp id table, and an optional stock check removes more. The ids left in that temp table then
 * go, inside one SQL transaction, through the merge procedure, the batch stock commit and
 * EBPubClass.CommitOutQuantity. Failures are logged to EB_ErrLog through WriteErrLog, and the
 * number of trades not posted is reported back in ObjParam.TransToSaFCount.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Transactions;

using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using SelsaRo.U8.EB.BusinessDB;
using U8Login;
using ADODB;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public class TradePostBP
    {
        /// <summary>
        /// Shared request state: Do reads AutoIDList, ShopID, TempTableName, LoginInfo and
        /// User_Token from it, and writes back AutoIDList on system requests and TransToSaFCount on
        /// every path that returns after the id table is built.
        /// </summary>
        private ObjParam _objParam;
        public ObjParam ObjParam { get { return _objParam; } set { _objParam = value; } }

        /// <summary>
        /// When true, Do takes the trade ids from the table named by ObjParam.TempTableName and the
        /// operator from the shop record, instead of from AutoIDList and the logged-in user.
        /// </summary>
        private bool _isSysRequest;
        public bool IsSysRequest { get { return _isSysRequest; } set { _isSysRequest = value; } }

        /// <summary>
        /// Do reads login data from ObjParam.LoginInfo, not from this property.
        /// </summary>
        private LoginInfo _loginInfo;
        public LoginInfo LoginInfo { get { return _loginInfo; } set { _loginInfo = value; } }

        /// <summary>
        /// Returns true only when the transaction commits. It returns false when nothing is
        /// requested, when every trade fails the checks, when the merge procedure reports errors,
        /// when CommitOutQuantity fails, or on a SqlException. A closed accounting month throws
        /// instead.
        /// </summary>
        public bool Do()
        {
            #region 过账

            bool isSuccess = false;
            bool isBeginTrans = false;
            string autoIDList_table = string.Empty; ;
            if (IsSysRequest || (this.ObjParam.AutoIDList != null && this.ObjParam.AutoIDList.Count > 0))
            {
                // This one connection is used by every step, including CheckPosted and
                // WriteErrLog, so each early return below closes and disposes it itself before the
                // try/finally is reached.
                SqlConnection sqlconn = new SqlConnection(this.ObjParam.LoginInfo.ConnectionStringForNet);
                sqlconn.Open();

                string cOperator = "";
                if (IsSysRequest)
                {
                    // System requests have no interactive user, so the operator recorded in the
                    // operation log is the shop's configured cOperator.
                    string sql_cOperator = @"select top 1 cOperator from EB_Shop where oid = " + this.ObjParam.ShopID + ";";
                    cOperator = SqlDB.ExecuteScalar(sqlconn, sql_cOperator).ToString();
                }
                else
                {
                    cOperator = this.ObjParam.LoginInfo.UserInfo.UserName;
                }

                #region 会计月校验
                U8Login.clsLogin _objLogin;
                _objLogin = new clsLoginClass();
                // The U8 login object is rebuilt from the user token only to supply the current
                // login date for the accounting-month check.
                _objLogin.ConstructLogin(_objParam.User_Token);
                // A closed sales period stops the whole batch with an exception rather than a
                // false result, after releasing the connection.
                if (!EBPubClass.CheckAccountMonth(_objLogin.CurDate.ToString(), _objLogin, sqlconn, false))
                {
                    sqlconn.Close();
                    sqlconn.Dispose();
                    throw new Exception("当前会计月销售模块已经结账!");
                }
                #endregion

                _objLogin = null;

                // Read as text and turned into the bmerge bit further down; it is fetched here,
                // before the transaction is opened.
                string bmergepost = SqlDB.ExecuteScalar(sqlconn, "select cvalue from accinformation where csysid='eb' and cname='bmergepost'").ToString();

                List<string> autoIDList = new List<string>();
                if (!IsSysRequest)
                    autoIDList = this.ObjParam.AutoIDList;
                else
                {
                    // For system requests the caller has staged the ids in a table. The distinct
                    // list found there replaces ObjParam.AutoIDList so that later counts and
                    // error-log keys use it.
                    string sql = "select distinct autoid from " + this.ObjParam.TempTableName;
                    DataSet dsIds = SqlDB.ExecuteDataSet(sqlconn, sql.ToString());
                    if (dsIds != null && dsIds.Tables[0].Rows.Count > 0)
                    {
                        autoIDList = dsIds.Tables[0].AsEnumerable().Select(p => p["autoid"].ToString()).ToList();
                        this.ObjParam.AutoIDList = autoIDList;
                    }
                    dsIds.Dispose();
                }

                //批量订单临时表
                autoIDList_table = EBPubClass.CreateTempBulkTablebyIdList(autoIDList, "post_tmpids", sqlconn);
                #region 检查已经过账的订单，从临时表中删除
                List<string> check = new List<string>();
                // CheckPosted deletes failing trades from autoIDList_table but leaves autoIDList
                // untouched. From here on the temp table, not the list, decides which trades are
                // processed.
                check = CheckPosted(autoIDList_table, sqlconn);
                // Example: 3 requested ids and 3 distinct failures means nothing is left to post,
                // so the batch ends with TransToSaFCount = 3.
                if (check.Count == autoIDList.Count)
                {
                    EBPubClass.DropTable(autoIDList_table, null, sqlconn);
                    this.ObjParam.TransToSaFCount = check.Count;
                    sqlconn.Close();
                    sqlconn.Dispose();
                    return false;
                }
                #endregion

                int intErrCount = 0;
                //判断是否允许0库存出库
                bool isAllowZero = true;

                // The ST setting bAllowZero decides whether stock may go negative; only when it is
                // false are on-hand quantities checked before posting.
                isAllowZero = EBPubClass.getAccInfomationBySysID("bAllowZero", "ST", sqlconn);
                if (!isAllowZero)
                {
                    #region 现存量检查
                    StringBuilder sbcheck = new StringBuilder();

                    // Randomly named work table holding one row per detail line of the remaining
                    // trades, with an iCheck column that starts null.
                    string strtemptableCheckStock = EBPubClass.CreateRanTableName("EBOrderForStock", this.ObjParam.LoginInfo);
                    //查出订单表体
                    sbcheck.Append("select o.autoid,o.parentid,tid,cwhcode,num, cast(null as int) as iCheck into " + strtemptableCheckStock + " from EB_View_OrderList_neweb o " +
                        "inner join " + autoIDList_table + " tmp on tmp.autoid=o.parentid ;");

                    // The queries below treat rows whose iCheck is still null or 0 after this
                    // procedure as lines without enough stock.
                    sbcheck.Append("exec EB_PROC_CheckStockQty_NewEB '" + strtemptableCheckStock + "',1;");
                    SqlDB.ExecuteNonQuery(sqlconn, sbcheck.ToString());
                    sbcheck.Remove(0, sbcheck.Length);
                    //检查没有现存量的订单
                    sbcheck.Append("select count(distinct autoid) from " + strtemptableCheckStock + " where isnull(iCheck,0) = 0");
                    // Counts distinct detail-row autoid values, not trades. This number later
                    // feeds TransToSaFCount on the success path.
                    intErrCount = (int)SqlDB.ExecuteScalar(sqlconn, sbcheck.ToString());

                    sbcheck.Remove(0, sbcheck.Length);
                    if (intErrCount > 0)
                    {
                        //没有现存量的订单单据编号，订单明细
                        Dictionary<string, string> errorCheckStock = new Dictionary<string, string>();
                        // Item codes of the short lines, joined through eb_order and eb_item, so
                        // the message can name the goods per trade.
                        sbcheck.Append("select o.parentid,citemcode from eb_order o inner join eb_item it on it.oid=o.citemid " +
                            "inner join " + strtemptableCheckStock + " tmp on tmp.autoid=o.autoid and isnull(iCheck,0)=0;");

                        DataSet ds = SqlDB.ExecuteDataSet(sqlconn, sbcheck.ToString());
                        sbcheck.Remove(0, sbcheck.Length);
                        if (ds != null && ds.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow dr in ds.Tables[0].Rows)
                            {
                                if (!errorCheckStock.ContainsKey(dr["parentid"].ToString()))
                                {
                                    errorCheckStock.Add(dr["parentid"].ToString(), dr["citemcode"].ToString());
                                }
                                else
                                {
                                    // Several short lines of one trade are folded into one comma
                                    // list. Example: parentid 8 with items A then B gives "A,B".
                                    errorCheckStock[dr["parentid"].ToString()] = errorCheckStock[dr["parentid"].ToString()] + "," + dr["citemcode"].ToString();
                                }
                            }
                            ds.Dispose();
                        }

                        if (errorCheckStock.Keys != null && errorCheckStock.Keys.Count > 0)
                        {
                            foreach (string item in errorCheckStock.Keys)
                            {
                                // One parameterized command per trade: it writes the item list
                                // into the trade's approval log and adds an EB_ErrLog row for each
                                // tid of that trade.
                                using (SqlCommand cmdCheckStock = new SqlCommand(
                                    "update eb_trade set capprovelog=N'商品:' + @citemcodes + N' 现存量不足' where autoid=@autoid;" +
                                    "insert into EB_ErrLog (tid, cErrLog, cAction, time) select distinct tid,N'现存量不足',N'过账',getdate() from eb_trade where autoid =@autoid;", sqlconn))
                                {
                                    // Size -1 makes the parameter nvarchar(max), so a long comma
                                    // list of item codes is not cut off.
                                    cmdCheckStock.Parameters.Add("@citemcodes", SqlDbType.NVarChar, -1).Value = errorCheckStock[item];
                                    cmdCheckStock.Parameters.AddWithValue("@autoid", item);
                                    cmdCheckStock.ExecuteNonQuery();
                                }
                            }
                        }
                        sbcheck.Remove(0, sbcheck.Length);
                        //去掉无现存量的订单
                        sbcheck.Append("select distinct parentid from " + strtemptableCheckStock + " where isnull(iCheck,0) = 0");
                        DataSet dsrel = SqlDB.ExecuteDataSet(sqlconn, sbcheck.ToString());
                        sbcheck.Remove(0, sbcheck.Length);
                        if (dsrel != null && dsrel.Tables[0].Rows.Count > 0)
                        {
                            List<string> checkstock = dsrel.Tables[0].AsEnumerable().Select(p => p["parentid"].ToString()).ToList();
                            // The list is reduced only to test whether anything remains. Example:
                            // ids [1,2,3], earlier failures [1], short of stock [2] gives [3], so
                            // posting goes on.
                            autoIDList = autoIDList.Except(checkstock).Except(check).ToList();
                            if (autoIDList.Count == 0)
                            {
                                // Every trade failed one of the two checks, so both counts are
                                // reported and both temp tables are dropped before returning.
                                this.ObjParam.TransToSaFCount = checkstock.Count + check.Count;
                                dsrel.Dispose();
                                EBPubClass.DropTable(strtemptableCheckStock, null, sqlconn);
                                EBPubClass.DropTable(autoIDList_table, null, sqlconn);
                                sqlconn.Close();
                                sqlconn.Dispose();
                                return false;
                            }
                        }

                        // Short-stock trades are removed from the id table even when others
                        // remain, so the transaction below never touches them.
                        sbcheck.Append("delete from " + autoIDList_table + " where autoid in (select parentid from " + strtemptableCheckStock + " where isnull(iCheck,0) = 0);");
                        SqlDB.ExecuteNonQuery(sqlconn, sbcheck.ToString());
                        sbcheck.Remove(0, sbcheck.Length);
                        EBPubClass.DropTable(strtemptableCheckStock, null, sqlconn);
                    }
                    #endregion
                }

                #region 生成发货单
                string so_vt_id = "";
                string fhd_vt_id = "";
                string ckd_vt_id = "";
                string cbustype = "";
                Dictionary<string, string> dicShipID = new Dictionary<string, string>();
                // Template id of the voucher whose card number is 17, passed to the merge
                // procedure as so_vt_id.
                so_vt_id = SqlDB.ExecuteScalar(sqlconn, "select def_id from vouchers where cardnumber=N'17'").ToString();
                // The delivery-note template comes from the shop record, so trades of different
                // shops can use different layouts.
                fhd_vt_id = SqlDB.ExecuteScalar(sqlconn, @"select cShipShowTempCode from eb_shop where oid = " + this.ObjParam.ShopID + @"").ToString();
                ckd_vt_id = "0";

                int error = 0;
                // isBeginTrans tells the catch block whether a rollback is still needed. Each path
                // that rolls back clears it and nulls tran, so finally does not dispose a finished
                // transaction.
                SqlTransaction tran = sqlconn.BeginTransaction();
                isBeginTrans = true;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = sqlconn;
                // A connection with a pending local transaction rejects commands not enlisted in
                // it, so this command and the ExecuteDataSet call below both carry tran.
                cmd.Transaction = tran;
                // Zero removes the command timeout; the procedures below run on the whole batch at
                // once.
                cmd.CommandTimeout = 0;
                try
                {
                    //批量订单id插入临时表
                    cmd.CommandType = CommandType.Text;
                    // Session temp tables (#) stay visible to the stored procedures called later
                    // on this same connection. That is how the final id set and the error table
                    // reach EB_PROC_TRADEMergeTOSO.
                    cmd.CommandText = "select t.autoid into #EB_TradeIds from eb_view_tradelist_neweb t inner join " + autoIDList_table + " tmp on tmp.autoid=t.autoid order by t.autoid; create index inx_idnew on #EB_TradeIds (autoid);";
                    cmd.ExecuteNonQuery();
                    // The 1=2 filter creates an empty table with a single nvarchar(2000) column;
                    // any row found in it after the procedure counts as a failure.
                    cmd.CommandText = "select cast(null as nvarchar(2000)) as errdesc into #Errdesc where 1=2 ";
                    cmd.ExecuteNonQuery();

                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "EB_PROC_TRADEMergeTOSO";
                    SqlParameter p_RemoteId = SqlDB.BuildInParameter("RemoteId", SqlDbType.NVarChar, 10, "00");
                    SqlParameter p_cAcc_Id = SqlDB.BuildInParameter("cAcc_Id", SqlDbType.NVarChar, 10, this.ObjParam.LoginInfo.UserInfo.AccID);
                    SqlParameter p_username = SqlDB.BuildInParameter("username", SqlDbType.NVarChar, 100, this.ObjParam.LoginInfo.UserInfo.UserName);
                    SqlParameter p_ddate = SqlDB.BuildInParameter("ddate", SqlDbType.NVarChar, 10, this.ObjParam.LoginInfo.UserInfo.operDate);
                    SqlParameter p_so_vt_id = SqlDB.BuildInParameter("so_vt_id", SqlDbType.NVarChar, 10, so_vt_id);
                    SqlParameter p_fhd_vt_id = SqlDB.BuildInParameter("fhd_vt_id", SqlDbType.NVarChar, 10, fhd_vt_id);
                    SqlParameter p_ckd_vt_id = SqlDB.BuildInParameter("ckd_vt_id", SqlDbType.NVarChar, 10, ckd_vt_id);
                    // bmerge is true for the stored text "1" or any casing of "true". For example
                    // "True" gives 1, while "0" or an empty value gives 0.
                    SqlParameter p_bmerge = SqlDB.BuildInParameter("bmerge", SqlDbType.Bit, 1, (bmergepost == "1" || bmergepost.ToLower() == "true") ? System.Data.SqlTypes.SqlBoolean.True : System.Data.SqlTypes.SqlBoolean.False);

                    cmd.Parameters.Add(p_RemoteId);
                    cmd.Parameters.Add(p_cAcc_Id);
                    cmd.Parameters.Add(p_username);
                    cmd.Parameters.Add(p_ddate);
                    cmd.Parameters.Add(p_so_vt_id);
                    cmd.Parameters.Add(p_fhd_vt_id);
                    cmd.Parameters.Add(p_ckd_vt_id);
                    cmd.Parameters.Add(p_bmerge);

                    cmd.ExecuteNonQuery();
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "select count(*) from #Errdesc";

                    error = (int)cmd.ExecuteScalar();

                    if (error > 0)
                    {
                        #region 错误处理
                        cmd.CommandText = "select errdesc from #Errdesc";
                        string errdesc = "";
                        DataSet ds = new DataSet();
                        SqlDataAdapter adapter1 = new SqlDataAdapter(cmd);
                        adapter1.Fill(ds, "ds");
                        foreach (DataRow row in ds.Tables[0].Rows)
                        {
                            // Each message is closed with "。" and they are concatenated into one
                            // description for the whole batch.
                            errdesc += row[0].ToString() + "。";
                        }
                        ds.Dispose();
                        adapter1.Dispose();
                        // The rollback comes before WriteErrLog, so the log rows are written after
                        // the transaction ends and are not undone with it.
                        tran.Rollback();
                        isBeginTrans = false;
                        tran = null;
                        // The merge failed for the batch as a whole, so every requested id is
                        // counted as not posted, including ids already removed by the checks.
                        this.ObjParam.TransToSaFCount = this.ObjParam.AutoIDList.Count;

                        Dictionary<string, string> errLogMegmore = new Dictionary<string, string>();
                        // One entry keyed by all ids joined with commas. Example: ids 12 and 15
                        // give the key "12,15", which WriteErrLog stores as the tid.
                        errLogMegmore.Add(string.Join(",", this.ObjParam.AutoIDList.ToArray()), errdesc);
                        WriteErrLog(errLogMegmore, "过账", sqlconn);
                        return false;
                        #endregion
                    }

                    #region 商品分仓库，批量出库                     
                    string errmsg = "";
                    // A second random table receives the id list because EB_PROC_Operationlog and
                    // EB_BatchCommitStockForShip take a table name or a query text, not the
                    // session temp table.
                    string logtabletName = EBPubClass.CreateRanTableName("logtable", this.ObjParam.LoginInfo);

                    errmsg = "select distinct autoid into  " + logtabletName + " from #EB_TradeIds;";
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = errmsg;
                    cmd.ExecuteNonQuery();

                    // The select on the log table is passed as a text argument; the operator's
                    // quotes are doubled because the name is embedded in a string literal.
                    errmsg = "exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + logtabletName + " ', '1', N'过账', '" + cOperator.Replace("'", "''") + "'";
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = errmsg;
                    cmd.ExecuteNonQuery();

                    Dictionary<string, bool> stAccInformation = new Dictionary<string, bool>();

                    // Stock (ST) options for zero stock, availability checks and batches, loaded
                    // into a name-to-bool map that is passed to CommitOutQuantity.
                    errmsg = "select cName as stName,cValue as stValue from AccInformation where cSysID = N'ST' and cName in" +
                   "(N'bAllowZero',N'bNormalOnCheck',N'bNormalOnDispatch',N'bNormalOnTransWay',N'bNormalOnTransOut'" +
                   ",N'bTopLowByWh',N'bTopLowByVen',N'bBatchAllowZero',N'bBatchOnCheck',N'bBatchOnDispatch'" +
                   ",N'bBatchOnTransWay',N'bBatchOnTransOut');";

                    DataSet ds_AccInfo = SqlDB.ExecuteDataSet(tran, cmd.Connection, errmsg);
                    foreach (DataRow row in ds_AccInfo.Tables[0].Rows)
                    {
                        // Convert.ToBoolean on a string accepts only "true" or "false" text, in
                        // any casing; a duplicate cName would make Add throw.
                        stAccInformation.Add(row["stName"].ToString(), Convert.ToBoolean(row["stValue"].ToString()));
                    }
                    ds_AccInfo.Dispose();

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "select @@spid";
                    // @@spid is this connection's server session id. Example: session 57 gives
                    // linkID "spid_57", which is handed to both the batch stock procedure and
                    // CommitOutQuantity so they work on the same key.
                    object spid = cmd.ExecuteScalar();
                    string linkID = "spid_" + spid.ToString();

                    //批量过账有异常，订单回滚，返回false
                    errmsg = "exec EB_BatchCommitStockForShip  ' " + logtabletName + " ',1,1,'" + linkID + "'";

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = errmsg;
                    cmd.ExecuteNonQuery();

                    // The table is dropped inside the transaction, so tran is passed along with
                    // the connection.
                    EBPubClass.DropTable(logtabletName, tran, sqlconn);

                    #region 扣减库存
                    // Deducts stock quantities through the shared command, so it runs inside the
                    // same transaction. cbustype and dicShipID are passed by ref for it to fill.
                    bool ret = EBPubClass.CommitOutQuantity(false, this.ObjParam.User_Token,
                        linkID, ref cbustype, ref dicShipID,
                        stAccInformation, null, cmd, null, null);
                    if (!ret)
                    {
                        this.ObjParam.TransToSaFCount = this.ObjParam.AutoIDList.Count;
                        tran.Rollback();
                        isBeginTrans = false;
                        tran = null;
                        return false;
                    }
                    #endregion
                    #endregion

                    // On success the reported count covers trades removed before the transaction:
                    // intErrCount from the stock check plus the distinct failures of CheckPosted.
                    this.ObjParam.TransToSaFCount = intErrCount + check.Count;

                    tran.Commit();

                    EBPubClass.DropTable(autoIDList_table, null, sqlconn);
                    return true;
                }
                catch (SqlException SqlEx)
                {
                    // Any SqlException inside the try rolls the whole batch back; the error is
                    // then logged once against all requested ids joined together.
                    if (isBeginTrans) tran.Rollback();
                    EBPubClass.DropTable(autoIDList_table, null, sqlconn);
                    this.ObjParam.TransToSaFCount = this.ObjParam.AutoIDList.Count;

                    Dictionary<string, string> errLogMegmore = new Dictionary<string, string>();
                    errLogMegmore.Add(string.Join(",", this.ObjParam.AutoIDList.ToArray()), SqlEx.Message);
                    WriteErrLog(errLogMegmore, "过账", sqlconn);
                    return false;
                }
                finally
                {
                    // finally runs on every exit from the try, including the returns in the error
                    // branches, so the command and connection are released on each of them.
                    if (tran != null) tran.Dispose();
                    cmd.Dispose();
                    EBPubClass.DropTable(autoIDList_table, null, sqlconn);
                    sqlconn.Close();
                    sqlconn.Dispose();
                }
                #endregion
            }
            return false;
            #endregion
        }

        /// <summary>
        /// 订单收货检查，错误退回
        /// </summary>
        /// <param name="autoIDList_table">订单标识临时表</param>
        /// <returns></returns>
        private List<string> CheckPosted(string autoIDList_table, SqlConnection sqlconn)
        {
            // Accumulates the id of every trade that fails one of five checks. Each check logs its
            // message to EB_ErrLog and deletes its failures from autoIDList_table before the next
            // one runs, so later checks see only the trades still left.
            List<string> check = new List<string>();

            StringBuilder sbcheck = new StringBuilder();

            // The left join yields a parentid of 0 for trades with no eb_shipdetail row at all;
            // those are the trades selected here.
            sbcheck.Append("select distinct autoid from (select et.autoid,isnull(es.parentid,0) as parentid from eb_trade  et left join eb_shipdetail es " +
                      " on  es.parentid=et.autoid inner join " + autoIDList_table + "  tmp on tmp.autoid=et.autoid) b where b.parentid=0");
            DataSet ds = SqlDB.ExecuteDataSet(sqlconn, sbcheck.ToString());
            sbcheck.Remove(0, sbcheck.Length);
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                List<string> noShipDetailIds = ds.Tables[0].AsEnumerable().Select(p => p["autoid"].ToString()).ToList();
                check.AddRange(noShipDetailIds);
                // The failing ids are bulk-loaded into their own temp table so the log insert and
                // the delete can use them in an in (select ...) clause.
                string strnoShipDetailTable = EBPubClass.CreateTempBulkTablebyIdList(noShipDetailIds, "noShipDetailIds", sqlconn);
                sbcheck.Append("insert into EB_ErrLog (tid, cErrLog, cAction, time) select distinct tid,N'没有发货明细',N'过账',getdate() from eb_trade where autoid in(select autoid from " + strnoShipDetailTable + ")");
                SqlDB.ExecuteNonQuery(sqlconn, sbcheck.ToString());
                sbcheck.Remove(0, sbcheck.Length);
                sbcheck.Append("delete " + autoIDList_table + " where autoid in(select autoid from " + strnoShipDetailTable + ")");
                SqlDB.ExecuteNonQuery(sqlconn, sbcheck.ToString());
                sbcheck.Remove(0, sbcheck.Length);
                EBPubClass.DropTable(strnoShipDetailTable, null, sqlconn);
            }
            ds.Dispose();
            //数量不符验证
            sbcheck.Append("select distinct a.parentid from ");
            // Ordered quantity per trade is num minus refund_num, summed over lines where
            // IsService is null or 0. Example: num 5 with refund 1 gives 4; if the shipped
            // iquantity sums to 3 the trade fails.
            sbcheck.Append("(select parentid,sum(isnull(num,0)-isnull(refund_num,0)) num from eb_order where isnull(IsService,0)=0 group by parentid) a ");
            // Only shipping rows whose iordersubid is null or 0 are summed. Because this is an
            // inner join, a trade with no such rows is not compared here.
            sbcheck.Append("inner join (select parentid,sum(iquantity) iqty from eb_view_shipdetail where isnull(iordersubid,0)=0 group by parentid) b on a.parentID=b.parentid ");
            sbcheck.Append("inner join " + autoIDList_table + " tmp on tmp.autoid=a.parentid where isnull(a.num,0)<>isnulL(b.iqty,0)");
            ds = SqlDB.ExecuteDataSet(sqlconn, sbcheck.ToString());
            sbcheck.Remove(0, sbcheck.Length);
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                List<string> noQtyMatchIds = ds.Tables[0].AsEnumerable().Select(p => p["parentid"].ToString()).ToList();
                check.AddRange(noQtyMatchIds);
                string strnoQtyMatchTable = EBPubClass.CreateTempBulkTablebyIdList(noQtyMatchIds, "noQtyMatchIds", sqlconn);
                sbcheck.Append("insert into EB_ErrLog (tid, cErrLog, cAction, time) select distinct tid,N'发货明细上数量和订单表体数量不符',N'过账',getdate() from eb_trade where autoid in(select autoid from " + strnoQtyMatchTable + ")");
                SqlDB.ExecuteNonQuery(sqlconn, sbcheck.ToString());
                sbcheck.Remove(0, sbcheck.Length);
                sbcheck.Append("delete " + autoIDList_table + " where autoid in(select autoid from " + strnoQtyMatchTable + ")");
                SqlDB.ExecuteNonQuery(sqlconn, sbcheck.ToString());
                sbcheck.Remove(0, sbcheck.Length);
                EBPubClass.DropTable(strnoQtyMatchTable, null, sqlconn);
            }
            ds.Dispose();
            //批次验证
            sbcheck.Append("select distinct s.parentid from  eb_view_shipdetail s inner join " + autoIDList_table + " tmp on tmp.autoid=s.parentid  where s.bInvBatch=1 and isnull(s.cbatch,'')='';");
            ds = SqlDB.ExecuteDataSet(sqlconn, sbcheck.ToString());
            sbcheck.Remove(0, sbcheck.Length);
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                List<string> noBatchIds = ds.Tables[0].AsEnumerable().Select(p => p["parentid"].ToString()).ToList();
                check.AddRange(noBatchIds);
                string strnoBatchTable = EBPubClass.CreateTempBulkTablebyIdList(noBatchIds, "noBatchIds", sqlconn);
                sbcheck.Append("insert into EB_ErrLog (tid, cErrLog, cAction, time) select distinct tid,N'批次管理的发货明细没有批号',N'过账',getdate() from eb_trade where autoid in(select autoid from " + strnoBatchTable + ")");
                SqlDB.ExecuteNonQuery(sqlconn, sbcheck.ToString());
                sbcheck.Remove(0, sbcheck.Length);
                sbcheck.Append("delete " + autoIDList_table + " where autoid in(select autoid from " + strnoBatchTable + ")");
                SqlDB.ExecuteNonQuery(sqlconn, sbcheck.ToString());
                sbcheck.Remove(0, sbcheck.Length);
                EBPubClass.DropTable(strnoBatchTable, null, sqlconn);
            }
            ds.Dispose();

            //货位验证
            sbcheck.Append("select distinct s.parentid from  eb_view_shipdetail s inner join " + autoIDList_table + " tmp on tmp.autoid=s.parentid where s.bWhPos=1 and isnull(s.cposcode,'')='';");
            ds = SqlDB.ExecuteDataSet(sqlconn, sbcheck.ToString());
            sbcheck.Remove(0, sbcheck.Length);
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                List<string> noPosIds = ds.Tables[0].AsEnumerable().Select(p => p["parentid"].ToString()).ToList();
                check.AddRange(noPosIds);
                string strnoPosTable = EBPubClass.CreateTempBulkTablebyIdList(noPosIds, "noPosIds", sqlconn);
                sbcheck.Append("insert into EB_ErrLog (tid, cErrLog, cAction, time) select distinct tid,N'货位管理的发货明细没有货位',N'过账',getdate() from eb_trade where autoid in(select autoid from " + strnoPosTable + ")");
                SqlDB.ExecuteNonQuery(sqlconn, sbcheck.ToString());
                sbcheck.Remove(0, sbcheck.Length);
                sbcheck.Append("delete " + autoIDList_table + " where autoid in(select autoid from " + strnoPosTable + ")");
                SqlDB.ExecuteNonQuery(sqlconn, sbcheck.ToString());
                sbcheck.Remove(0, sbcheck.Length);
                EBPubClass.DropTable(strnoPosTable, null, sqlconn);
            }
            ds.Dispose();

            //序列号验证
            sbcheck.Append("select distinct s.parentid from  eb_view_shipdetail s inner join " + autoIDList_table + " tmp on tmp.autoid=s.parentid where s.bSerial=1 and isnull(s.cinvsn,'')='';");
            ds = SqlDB.ExecuteDataSet(sqlconn, sbcheck.ToString());
            sbcheck.Remove(0, sbcheck.Length);
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                List<string> noSerIds = ds.Tables[0].AsEnumerable().Select(p => p["parentid"].ToString()).ToList();
                check.AddRange(noSerIds);
                string strnoSerTable = EBPubClass.CreateTempBulkTablebyIdList(noSerIds, "noSerIds", sqlconn);
                sbcheck.Append("insert into EB_ErrLog (tid, cErrLog, cAction, time) select distinct tid,N'序列号管理的发货明细没有序列号',N'过账',getdate() from eb_trade where autoid in(select autoid from " + strnoSerTable + ")");
                SqlDB.ExecuteNonQuery(sqlconn, sbcheck.ToString());
                sbcheck.Remove(0, sbcheck.Length);
                sbcheck.Append("delete " + autoIDList_table + " where autoid in(select autoid from " + strnoSerTable + ")");
                SqlDB.ExecuteNonQuery(sqlconn, sbcheck.ToString());
                sbcheck.Remove(0, sbcheck.Length);
                EBPubClass.DropTable(strnoSerTable, null, sqlconn);
            }
            ds.Dispose();
            // Distinct keeps each failing trade once, so Do can compare the count with the
            // requested ids and add it to TransToSaFCount.
            return check.Distinct().ToList();
        }

        /// <summary>
        /// 错误写入日志
        /// </summary>
        private void WriteErrLog(Dictionary<string, string> dicErrLog, string cAction, SqlConnection sqlconn)
        {
            // All inserts are built into one batch and sent in a single call; an empty dictionary
            // sends nothing.
            StringBuilder sbErrLog = new StringBuilder();
            foreach (string strKey in dicErrLog.Keys)
            {
                //只截取异常第一部分描述(异常很长)
                string strErrDesc = dicErrLog[strKey];
                // Only the text before the marker "，详细错误如下" is kept, matched ignoring case.
                // Regex.Split returns the whole string as its only element when the marker is
                // absent.
                string[] arrSplitErrDesc = System.Text.RegularExpressions.Regex.Split(strErrDesc, "，详细错误如下", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                if (arrSplitErrDesc.Length > 0)
                {
                    strErrDesc = arrSplitErrDesc[0];
                }

                // Single quotes in the key and in the trimmed description are doubled because both
                // are written into SQL string literals.
                sbErrLog.Append("insert into EB_ErrLog (tid, cErrLog, cAction, time) values('" + strKey.Replace("'", "''") + "','" + strErrDesc.Trim().Replace("'", "''") + "', '" + cAction + "' , getdate());");
            }

            if (sbErrLog.Length > 0)
            {
                SqlDB.ExecuteNonQuery(sqlconn, sbErrLog.ToString());
            }
        }
    }
}
