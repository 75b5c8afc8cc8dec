/*
 * Reopens closed orders one id at a time, each on its own connection and in its own transaction.
 * For each id, four lookups decide whether stock checks are skipped: a udh-platform shop,
 * istoretype 2, an already posted order, or no business auditor. Otherwise the EB setting
 * bPassOrderAuditCheckAvaQty decides whether available quantity is checked up front and whether
 * position shortfalls fail the reopen. The order is then marked open and logged, and unless
 * skipped, its stock commitment is redone through the stock procedures and CommitOutQuantity
 * before commit or rollback. A failure on one id ends the loop with false, and earlier ids stay
 * committed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Transactions;
using System.Data;
using SelsaRo.U8.EB.BusinessDB;
using SelsaRo.U8.Framework.LoginContext;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public class TradeOpenBP
    {
        /// <summary>
        /// Supplies the connection string, user, shop id, token and the ids to reopen; it must be
        /// set before Do is called.
        /// </summary>
        private ObjParam _objParam;
        private bool _isSysRequest = false;
        private LoginInfo _loginInfo;

        #region 属性
        /// <summary>
        /// 提供单据信息
        /// </summary>
        public ObjParam ObjParam
        {
            set
            {
                _objParam = value;
            }
            get
            {
                return _objParam;
            }
        }

        /// <summary>
        /// 是否是电商接口请求操作
        /// </summary>
        public bool IsSysRequest
        {
            set
            {
                _isSysRequest = value;
            }
            get
            {
                return _isSysRequest;
            }
        }

        /// <summary>
        /// 登录信息
        /// </summary>
        public LoginInfo LoginInfo
        {
            set
            {
                _loginInfo = value;
            }
            get
            {
                return _loginInfo;
            }
        }
        #endregion

        /// <summary>
        /// Doubles single quotes for use inside a quoted SQL literal, e.g. ab'c becomes ab''c; null
        /// stays null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns false for an empty id list, a failed availability check or a failed stock
        /// commit, and true once every parsable id has been handled. Exceptions are rethrown as a
        /// new Exception with only the message.
        /// </summary>
        public bool Do()
        {
            List<string> AutoList = null;
            if (ObjParam.AutoIDList == null || ObjParam.AutoIDList.Count == 0)
                return false;
            else
                AutoList = ObjParam.AutoIDList;

            string tids = string.Join(",", AutoList.ToArray());
            bool IsSuccess = true;
            bool IsTransaction = false;
            bool IsUdhOrder = false;//udh订单需执行单证抵顶操作
            foreach (string autoid in AutoList)
            {
                long idValue;
                // Ids that do not parse as a long are skipped; the rest are pasted into SQL text
                // as numbers.
                if (!long.TryParse(autoid, out idValue))
                    continue;
                // Reset for each id so a skip decision does not carry over to the next order.
                IsUdhOrder = false;

                SqlConnection sqlConn;
                sqlConn = new SqlConnection(this.ObjParam.LoginInfo.ConnectionStringForNet);
                sqlConn.Open();

                bool bCheckStore = true;

                // A one-row temporary table holding this id, used as the join target by the reopen
                // update and the stock procedures.
                string tmpTable = EBPubClass.CreateTempTbl4Id("mainID", autoid, sqlConn);

                // IsUdhOrder becomes true if any of the four lookups below returns a row; when
                // true, every stock check and stock commit for this order is skipped.
                string sql_get = "select e.autoid from eb_trade e inner join eb_shop p on p.oid=e.cShopID where p.cEBPlatform='udh' and e.autoid=" + autoid + ";";
                object udhorder = SqlDB.ExecuteScalar(sqlConn, sql_get);
                if (udhorder != null && udhorder != DBNull.Value)//订单是udh平台订单 打开订单需要单证抵顶
                    IsUdhOrder = true;
                sql_get = "select e.autoid from eb_trade e where isnull(e.istoretype,0) = 2 and e.autoid=" + autoid + ";";//门店自提订单打开直接打开不需要校验
                object udhorder2 = SqlDB.ExecuteScalar(sqlConn, sql_get);
                if (udhorder2 != null && udhorder2 != DBNull.Value)//门店自提订单不需要校验可打开
                    IsUdhOrder = true;

                sql_get = "select e.autoid from eb_trade e where e.btradeposted=1 and e.autoid=" + autoid + ";";//已发货订单打开直接打开不需要校验
                object udhorder3 = SqlDB.ExecuteScalar(sqlConn, sql_get);
                if (udhorder3 != null && udhorder3 != DBNull.Value)//已发货订单不需要校验可打开
                    IsUdhOrder = true;

                sql_get = "select e.autoid from eb_trade e where isnull(e.cbizauditer,'')='' and e.autoid=" + autoid + ";";//订单客审通过打开直接打开
                object udhorder4 = SqlDB.ExecuteScalar(sqlConn, sql_get);
                if (udhorder4 != null && udhorder4 != DBNull.Value)//订单客审通过不需要校验可打开
                    IsUdhOrder = true;

                if (!IsUdhOrder)//可用量校验
                {
                    int errCount = 0;
                    // A true setting skips the up-front availability check and later runs
                    // usp_ebsaveinposition in mode '0' without reading its error rows.
                    bCheckStore = EBPubClass.getAccInfomationBySysID("bPassOrderAuditCheckAvaQty", "EB", sqlConn); //验证默认存储
                    if (!bCheckStore)
                    {
                        string tmp4stockName = EBPubClass.CreateRanTableName("EBOrderForStock", this.ObjParam.LoginInfo);//创建临时表
                        // Copies this order's lines with a null iCheck; after
                        // EB_PROC_CheckStockQty_NewEB runs on the table, lines still 0 or null
                        // count as short.
                        string sql = "select o.autoid,o.parentid,tid,cwhcode,num, cast(null as int) as iCheck into " + tmp4stockName + " from EB_View_OrderList_neweb o where o.parentid=" + autoid + ";";
                        SqlDB.ExecuteNonQuery(sqlConn, sql);

                        sql = "exec EB_PROC_CheckStockQty_NewEB '" + tmp4stockName + "'";
                        SqlDB.ExecuteNonQuery(sqlConn, sql);

                        sql = "select count(distinct tid) from " + tmp4stockName + " where isnull(iCheck,0) = 0";
                        errCount = (int)SqlDB.ExecuteScalar(sqlConn, sql);

                        if (errCount > 0)
                        {
                            System.Text.StringBuilder sqlStr = new StringBuilder();
                            Dictionary<string, string> lstOrder = new Dictionary<string, string>();
                            sqlStr.Append("select o.parentid,citemcode from eb_order o inner join eb_item it on it.oid=o.citemid inner join " + tmp4stockName + " tmp on tmp.autoid=o.autoid and isnull(iCheck,0)=0;");
                            DataSet odrDS = SqlDB.ExecuteDataSet(sqlConn, sqlStr.ToString());
                            sqlStr.Remove(0, sqlStr.Length);

                            if (odrDS != null && odrDS.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow errRow in odrDS.Tables[0].Rows)
                                {
                                    // Groups short item codes by order, e.g. items A and B on
                                    // order 42 become 42 -> "A,B".
                                    if (!lstOrder.ContainsKey(errRow["parentid"].ToString()))
                                    {
                                        lstOrder.Add(errRow["parentid"].ToString(), errRow["citemcode"].ToString());
                                    }
                                    else
                                    {
                                        lstOrder[errRow["parentid"].ToString()] = lstOrder[errRow["parentid"].ToString()] + "," + errRow["citemcode"].ToString();
                                    }
                                }
                                odrDS.Dispose();
                            }
                            if (lstOrder.Keys != null && lstOrder.Keys.Count > 0)
                            {
                                foreach (string erOrder in lstOrder.Keys)
                                {
                                    // Writes the shortage message into capprovelog of each
                                    // affected order.
                                    sqlStr.Append("update eb_trade set capprovelog=N'商品:" + SqlText(lstOrder[erOrder]) + " 可用量不足' where autoid=" + erOrder + ";");
                                }
                            }

                            SqlDB.ExecuteNonQuery(sqlConn, sqlStr.ToString());
                            EBPubClass.DropTable(tmp4stockName, null, sqlConn);//删除临时表
                            EBPubClass.DropTable(tmpTable, null, sqlConn);
                            sqlConn.Close();
                            sqlConn.Dispose();
                            // Returns right after cleanup, so ids later in the list are not
                            // processed.
                            return false;
                        }
                        EBPubClass.DropTable(tmp4stockName, null, sqlConn);//删除临时表
                    }
                }




                // Every step up to commit or rollback runs in this transaction on the same
                // connection.
                SqlTransaction trans = sqlConn.BeginTransaction();
                IsTransaction = true;
                try
                {
                    #region 打开订单处理

                    // Reopens the order only if it belongs to ObjParam.ShopID, which is sent as a
                    // parameter, or as DBNull when null.
                    string strSql = "update EB_Trade set isClosed = 0 , dCloseTime = null, cCloser = '' " +
                                            " from eb_trade inner join " + tmpTable + " tmp on tmp.autoid=eb_trade.autoid where cShopID = @shopId;";
                    using (SqlCommand openCmd = new SqlCommand(strSql, sqlConn, trans))
                    {
                        openCmd.Parameters.AddWithValue("@shopId", (object)this.ObjParam.ShopID ?? DBNull.Value);
                        openCmd.ExecuteNonQuery();
                    }

                    // Writes the operation log entry inside the transaction, so a rollback removes
                    // it too.
                    strSql = "exec EB_PROC_Operationlog  N'" + autoid.ToString() + "', 'null', N'null', '0', N'打开', '" + SqlText(this.ObjParam.LoginInfo.UserInfo.UserName) + "';";
                    SqlDB.ExecuteNonQuery(trans, sqlConn, strSql);
                    if (!IsUdhOrder)
                    {
                        Dictionary<string, bool> xtPara = new Dictionary<string, bool>();

                        // Loads the ST stock settings into a name-to-bool map for
                        // CommitOutQuantity. Each cValue must parse as a boolean and each name
                        // must be unique, or the conversion or Add throws and the catch rolls
                        // back.
                        strSql = @"select cName as stName,cValue as stValue from AccInformation where cSysID = N'ST' and cName in(N'bAllowZero',N'bNormalOnCheck',
N'bNormalOnDispatch',N'bNormalOnTransWay',N'bNormalOnTransOut',N'bTopLowByWh',N'bTopLowByVen',N'bBatchAllowZero',N'bBatchOnCheck',N'bBatchOnDispatch',N'bBatchOnTransWay',N'bBatchOnTransOut');";
                        DataSet xtDs = SqlDB.ExecuteDataSet(trans, sqlConn, strSql);

                        foreach (DataRow drp in xtDs.Tables[0].Rows)
                        {
                            xtPara.Add(drp["stName"].ToString(), System.Convert.ToBoolean(drp["stValue"].ToString()));
                        }
                        xtDs.Dispose();

                        // The session id forms a per-session status key, e.g. spid 57 gives
                        // spid_57, which is shared by the stock procedures and CommitOutQuantity.
                        object spid = SqlDB.ExecuteScalar(trans, sqlConn, "select @@spid");
                        string sAutoStatus = "spid_" + spid.ToString();
                        string msgError = "";
                        // One batch runs the stock procedure with 1, then restores shipment-detail
                        // quantities from ibakqty and zeroes ibakqty, then runs the procedure
                        // again with 0.
                        strSql = "exec EB_BatchCommitStockForModify  ' " + tmpTable + @" ',1,1,'" + sAutoStatus + @"';";
                        //更新出库单中的实发与应发数量
                        strSql += "update a set iquantity=ibakqty,ibakqty=0 from eb_shipdetail a inner join " + tmpTable + @"" +
                                                            " tmp on tmp.autoid=a.parentid inner join eb_view_tradelist_neweb t on t.autoid=tmp.autoid ;";

                        strSql += "exec EB_BatchCommitStockForModify  ' " + tmpTable + @" ',0,1,'" + sAutoStatus + @"';";
                        SqlDB.ExecuteNonQuery(trans, sqlConn, strSql);

                        Dictionary<string, string> dicCommitQty = new Dictionary<string, string>();//实发量来源[商品编号=数据来源]
                        IsSuccess = EBPubClass.CommitOutQuantity(true, this.ObjParam.User_Token, sAutoStatus, ref msgError, ref dicCommitQty, xtPara, null, null, trans, sqlConn);

                        bool ischeckSuccess = true;//库存不足可用量判断
                        // With the setting on, the position save runs in mode '0' and its result
                        // is not checked. With it off, mode '1' returns rows naming the short
                        // item, warehouse and position.
                        if (bCheckStore)
                        {
                            SqlDB.ExecuteNonQuery(trans, sqlConn, "exec usp_ebsaveinposition '" + tmpTable + "', '0'");
                        }
                        else
                        {
                            StringBuilder strSqlYl = new StringBuilder();
                            Dictionary<string, string> lstOrder = new Dictionary<string, string>();
                            DataSet odrDS = SqlDB.ExecuteDataSet(trans, sqlConn, "exec usp_ebsaveinposition '" + tmpTable + "', '1'");

                            if (odrDS != null && odrDS.Tables != null && odrDS.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow errRow in odrDS.Tables[0].Rows)
                                {
                                    // Writes one error row per short position; any such row makes
                                    // the reopen fail.
                                    strSqlYl.Append("insert into EB_ErrLog (tid, cErrLog, cAction, time) values( N'',N'存货编码[" + SqlText(errRow["cInvCode"].ToString()) + "],仓库编码[" + SqlText(errRow["cWhCode"].ToString()) + "],货位编码[" + SqlText(errRow["cPosCode"].ToString()) + "]货位存量不足',N'客审',getdate());");
                                }
                                SqlDB.ExecuteNonQuery(trans, sqlConn, strSqlYl.ToString());
                                ischeckSuccess = false;
                            }
                            odrDS.Dispose();

                        }

                        // Both flags must be true for the commit.
                        if (IsSuccess & ischeckSuccess)//打开订单成功
                        {
                            EBPubClass.DropTable(tmpTable, trans, sqlConn);//删除临时表
                            trans.Commit();
                            IsTransaction = false;
                            trans = null;
                        }
                        else
                        {
                            trans.Rollback();
                            IsTransaction = false;
                            trans = null;
                        }

                        strSql = "";
                        // The error is written outside the transaction, after commit or rollback,
                        // so it is kept even when the reopen was rolled back.
                        if (!string.IsNullOrEmpty(msgError))
                        {
                            strSql += "insert into EB_ErrLog (tid, cErrLog, cAction, time) select tid,N'" + SqlText(msgError) + "',N'打开',getdate() from eb_trade where autoid=" + autoid + ";";
                            strSql += "update eb_trade set cApproveLog=N'" + SqlText(msgError) + "' where autoid=" + autoid + ";";

                            SqlDB.ExecuteNonQuery(sqlConn, strSql);

                        }
                        // On failure Do returns false here; finally still drops the temp table and
                        // closes the connection, and later ids are not processed.
                        if (!(IsSuccess & ischeckSuccess))
                            return false;
                    }
                    else
                    {
                        // Skipped orders only need the reopen and the log entry, so they commit
                        // straight away.
                        EBPubClass.DropTable(tmpTable, trans, sqlConn);//删除临时表
                        trans.Commit();
                        IsTransaction = false;
                        trans = null;
                    }

                    #endregion
                }
                catch (Exception e)
                {
                    // IsTransaction shows whether the transaction is still open, so a failure
                    // after commit or rollback does not roll back again.
                    if (IsTransaction)
                    {
                        trans.Rollback();
                        IsTransaction = false;
                        trans = null;
                    }
                    EBPubClass.DropTable(tmpTable, null, sqlConn);
                    throw new Exception(e.Message);
                }
                finally
                {
                    // Runs on every path, including returns inside try, so the temp table may be
                    // dropped again after an earlier drop.
                    EBPubClass.DropTable(tmpTable, null, sqlConn);
                    sqlConn.Close();
                    sqlConn.Dispose();
                }

            }


            // Reached only when every id was reopened or skipped as unparsable.
            return true;



        }


    }
}
