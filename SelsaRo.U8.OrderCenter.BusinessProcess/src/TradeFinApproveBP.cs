/*
 * Financially approves a batch of order rows named by ObjParam.AutoIDList on one SQL Server
 * connection, with no enclosing transaction. Do narrows the ids in stages, and each stage joins
 * against its own temporary id table built by EBPubClass. Orders without a business auditor are
 * logged and dropped, and orders sharing a ship lot are pulled in. Orders of udh-platform shops go
 * through MakeSo4UdhDoc, and the ones that fail are removed; orders with only virtual items are
 * approved and shipped at once. The rest are approved, held when an open refund covers one of
 * their items, and logged, and prepaid ones are moved to ShipConfirm. ObjParam.FinAuditCount
 * receives the number reported as approved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using SelsaRo.U8.EB.BusinessDB;
using System.Data;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public   class TradeFinApproveBP
    {
        /// <summary>
        /// Supplies the connection string, user, shop id and id list, and receives FinAuditCount;
        /// it must be set before Do is called.
        /// </summary>
        private ObjParam _objParam;
        /// <summary>
        /// When true, the approver name is read from the shop's cOperator instead of the logged-in
        /// user.
        /// </summary>
        private bool _isSysRequest = false;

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
        /// Doubles single quotes so a value can be placed inside a quoted SQL literal, e.g. ab'c
        /// becomes ab''c; null is returned as null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Runs the approval stages in order. It returns false when no ids are given or every id
        /// fails the business-audit check, and true otherwise. Any exception is logged with its
        /// stack trace and rethrown as a new Exception carrying only the message, and the
        /// connection is closed in finally on every path.
        /// </summary>
        public bool Do()
        {

            string sValue = "**EB_Log[TradeFinApproveBP-订单财审]：订单财审开始[" + System.DateTime.Now.ToString() + "]*****************";
            LogHelper.Logger(sValue);
            // dStart feeds the elapsed-seconds figure in the closing log line; the early returns
            // inside try skip that line.
            System.DateTime dStart = System.DateTime.Now;
            SqlConnection sqlConn;
            sqlConn = new SqlConnection(ObjParam.LoginInfo.ConnectionStringForNet);
            sqlConn.Open();
            try
            {
                List<string> AutoList=null;
                string _username_ = "";//财审人
                // A null or empty list ends the call with false before any SQL runs; finally still
                // closes the connection opened above.
                if (ObjParam.AutoIDList == null || ObjParam.AutoIDList.Count == 0)
                    return false;
                else
                    AutoList = ObjParam.AutoIDList;


                // For system requests the approver is the operator kept on the order's shop;
                // ExecuteScalar gives null when no shop row matches, which is read as an empty name.
                if (IsSysRequest)//邮件系统   要求 必须有财审人  ，取订单店铺 维护时候的操作员
                {
                    string strsql = "select top 1 cOperator from EB_Shop where oid = @shopId;";
                    using (SqlCommand shopCmd = new SqlCommand(strsql, sqlConn))
                    {
                        shopCmd.Parameters.AddWithValue("@shopId", (object)this.ObjParam.ShopID ?? DBNull.Value);
                        _username_ = Convert.ToString(shopCmd.ExecuteScalar());
                    }
                }
                else
                {
                    _username_ = this.ObjParam.LoginInfo.UserInfo.UserName;
                }

                // Covers both a shop id with no matching row and a shop whose operator is blank.
                if (string.IsNullOrEmpty(_username_))//操作员为空，取当前登录账套的用户
                    _username_ = this.ObjParam.LoginInfo.UserInfo.UserName;

                // Escaped once here because the name is pasted into several update and log
                // statements below.
                string sqlUser = SqlText(_username_);

                if (AutoList.Count == 0)
                    return false;

                // Lets the SQL join on the ids instead of listing them; the table is dropped when
                // this stage ends.
                string tmptableName = EBPubClass.CreateTempBulkTablebyIdList(AutoList, "finaudit_tmpids", sqlConn);

                StringBuilder strSql = new StringBuilder();

                #region 1、订单程序订审后才能执行财审，否则报错 提示未订审的订单不能财审

                // Finds ids that are not closed and not held but have no business auditor; these
                // are the ones refused.
                var tmpList = SqlDB.ExecuteDataSet(sqlConn, "select distinct t.autoid from eb_trade t inner join " + tmptableName + " tmp on tmp.autoid=t.autoid where  isnull(cBizAuditer,'')='' and isnull(isclosed,0)=0 and isnull(ishold,0)=0;");
                List<string> lst_bm = EBPubClass.AsEnumerable(tmpList.Tables[0]).Select(p => p["autoid"].ToString()).ToList();
                if (lst_bm != null && lst_bm.Count > 0)
                {
                    // Writes one error row per refused order, keyed by its tid, using the autoid
                    // values returned by the query above.
                    strSql.Append("insert into EB_ErrLog (tid, cErrLog, cAction, time) select tid,N'未客审订单不能财审',N'客审',getdate() from eb_trade where autoid in(" + string.Join(",", lst_bm.ToArray()) + ");");
                    SqlDB.ExecuteNonQuery(sqlConn, strSql.ToString());
                    strSql.Remove(0, strSql.Length);
                }
                EBPubClass.DropTable(tmptableName, null, sqlConn);
                tmpList.Dispose();
                #endregion

                #region 2、异常检测



                // Removes the refused ids; closed or held orders never enter lst_bm, so they stay
                // in the list.
                AutoList = AutoList.Except(lst_bm).ToList();
                if (AutoList.Count == 0)
                    return false;

                tmptableName = EBPubClass.CreateTempBulkTablebyIdList(AutoList, "finaudit2_tmpids", sqlConn);

                #region 打开订单开启挂起错误
                // Collects other orders that share a non-empty ship lot with the selected ones and
                // are business-audited, not yet financially audited, not closed and not held.
                strSql.Append("select distinct autoid from eb_trade where isnull(cshiplot,'')<>'' and cshiplot in (select t.cshiplot from eb_trade t inner join " + tmptableName + " l on l.autoid=t.autoid)  and isnull(cbizauditer,'')<>'' and isnull(cFinAuditer,'')='' and isnull(isclosed,0)=0 and isnull(ishold,0)=0;");
                var lst_ds = SqlDB.ExecuteDataSet(sqlConn, strSql.ToString());
                List<string> lstauto = EBPubClass.AsEnumerable(lst_ds.Tables[0]).Select(p => p["autoid"].ToString()).ToList();
                // Forms the union of lot partners and remaining ids without duplicates, e.g. ids 5
                // and 6 plus lot partner 7 give 5, 6, 7.
                lstauto.AddRange(AutoList);
                lstauto = lstauto.Distinct().ToList();
                lst_ds.Dispose();
                AutoList = lstauto;

                EBPubClass.DropTable(tmptableName, null, sqlConn);
                strSql.Remove(0, strSql.Length);
                #endregion

                #region 处于“单证抵顶订单”==true的订单  不允许操作订单查询条件里面改为，当且仅当订单处于“单证抵顶订单”==true AND “抵顶状态”为UDH订单未下载时，订单处理为【单证抵顶订单】状态标为：下载失败  ；其余情况，此判断取消
                // This table is the working set for the rest of Do: later stages delete from it,
                // and it is dropped at the end through finAuditTmpName.
                tmptableName = EBPubClass.CreateTempBulkTablebyIdList(AutoList, "finaudit3_tmpids", sqlConn);
                // Starts as the size of the expanded list and becomes FinAuditCount unless a later
                // stage returns early.
                int _Avacount = AutoList.Count; ;

                // Picks the working orders whose shop has the platform code udh.
                strSql.Append("select distinct e.autoid from eb_trade e inner join eb_shop p on p.oid=e.cShopID inner join ");
                strSql.Append(tmptableName);
                strSql.Append(" tmp on tmp.autoid=e.autoid where p.cEBPlatform='udh';");
                var lst_UDHds = SqlDB.ExecuteDataSet(sqlConn, strSql.ToString());
                strSql.Remove(0, strSql.Length);
                if (lst_UDHds != null && lst_UDHds.Tables[0].Rows.Count > 0)//只查询udh平台的店铺
                {
                    List<string> lst_auto = EBPubClass.AsEnumerable(lst_UDHds.Tables[0]).Select(p => p["autoid"].ToString()).ToList();
                    string udhtmptableName = EBPubClass.CreateTempBulkTablebyIdList(lst_auto, "udhIdtbl", sqlConn);
                    string udhlog = string.Empty;
                    // MakeSo4UdhDoc processes the udh orders and returns the ids that failed;
                    // those ids are then deleted from the working table so they are not approved.
                    List<string> udherrlst = EBPubClass.MakeSo4UdhDoc(sqlConn, this.ObjParam, udhtmptableName, out udhlog);
                    string errudhtmptableName = EBPubClass.CreateTempBulkTablebyIdList(udherrlst, "errudhIdtbl", sqlConn);
                    strSql.Append(" delete from " + tmptableName + " where autoid in (select autoid from " + errudhtmptableName + ");");
                    SqlDB.ExecuteNonQuery(sqlConn, strSql.ToString());
                    strSql.Remove(0, strSql.Length);
                    //UDH抵顶后订审失败的订单清除
                    EBPubClass.DropTable(udhtmptableName, null, sqlConn);
                    EBPubClass.DropTable(errudhtmptableName, null, sqlConn);

                    #region 判断是否还有订单，没有直接返回
                    strSql.Append(" select count(*) from " + tmptableName);
                    // Counts the orders left after the failed udh orders are removed.
                    _Avacount = (int)SqlDB.ExecuteScalar(sqlConn, strSql.ToString());
                    strSql.Remove(0, strSql.Length);
                    // With nothing left, the udh orders that did not fail are reported as
                    // approved, e.g. 4 udh orders with 1 failure give 3. Do then returns true
                    // without the closing log line.
                    if (_Avacount == 0)
                    {
                        EBPubClass.DropTable(tmptableName, null, sqlConn);
                        this.ObjParam.FinAuditCount = lst_auto.Count - udherrlst.Count;
                        return true;
                    }
                    else
                    {
                        _Avacount = AutoList.Count;
                    }
                    #endregion

                }

                #endregion

                #region 赠品自动财审及发货
                strSql.Remove(0, strSql.Length);
                // Selects working orders that have no order line whose item has bVirtual = 0, so
                // every line is virtual or the order has no lines. An order with one virtual and
                // one physical line is not selected.
                strSql.Append(@"select distinct e.autoid from eb_trade e inner join " + tmptableName + " tmp on tmp.autoid=e.autoid and e.autoid not in" +
                                   "(select parentid from EB_Order o with(nolock) inner join EB_Item i with(nolock) on i.OID = o.cItemID inner join " + tmptableName + " tmp on tmp.autoid=o.parentid where i.bVirtual = 0);");
                DataSet rs = SqlDB.ExecuteDataSet(sqlConn, strSql.ToString());
                if (rs != null && rs.Tables[0].Rows.Count > 0)
                {
                    List<string> lst_virtual = EBPubClass.AsEnumerable(rs.Tables[0]).Select(p => p["autoid"].ToString()).ToList();
                    string virtualtmptableName = EBPubClass.CreateTempBulkTablebyIdList(lst_virtual, "virtualIDtbl", sqlConn);

                    strSql.Remove(0, strSql.Length);
                    // These orders skip the normal flow: the approver and time are set, and they
                    // go straight to ShipConfirm with the upload flag and upload time set.
                    strSql.Append(" update eb_trade set cFinAuditer = '" + sqlUser + "',dFinAuditTime = getdate(), dShipTime= getdate(), sysstatus=N'ShipConfirm',isupload = 1,dUploadTime = getdate() from eb_trade t inner join ");
                    strSql.Append(virtualtmptableName).Append(" l on t.autoid=l.autoid;");
                    SqlDB.ExecuteNonQuery(sqlConn, strSql.ToString());
                    strSql.Remove(0, strSql.Length);

                    // Taken out of the working table so the main approval below does not touch
                    // them again.
                    strSql.Append("delete from " + tmptableName + " where autoid in (select autoid from " + virtualtmptableName + ");");
                    SqlDB.ExecuteNonQuery(sqlConn, strSql.ToString());
                    EBPubClass.DropTable(virtualtmptableName, null, sqlConn);
                    strSql.Remove(0, strSql.Length);
                    #region 判断是否还有订单，没有直接返回
                    strSql.Append(" select count(*) from " + tmptableName);
                    _Avacount = (int)SqlDB.ExecuteScalar(sqlConn, strSql.ToString());
                    strSql.Remove(0, strSql.Length);
                    // If only virtual orders were left, their number becomes the approved count
                    // and Do returns true early.
                    if (_Avacount == 0)
                    {
                        EBPubClass.DropTable(tmptableName, null, sqlConn);
                        this.ObjParam.FinAuditCount = lst_virtual.Count;//赠品订单无赠品时 增加判断的执行条件
                        return true;
                    }
                    else
                    {
                        _Avacount = AutoList.Count;
                    }
                    #endregion

                }




                #endregion

                #region 执行财审误操作
                // Holds the working table's name so it can be dropped after the last stage.
                string finAuditTmpName = tmptableName;

                // ECDeliver orders go to ShipConfirm with isupload = 1, while all others become
                // Effective and keep their isupload; the approval log and flag are cleared.
                strSql.Append("update EB_Trade set cFinAuditer = '" + sqlUser + "',dFinAuditTime = getdate(), sysStatus = (case when cShipMode='ECDeliver' then N'ShipConfirm' else   'Effective' end ),isupload=(case when cShipMode='ECDeliver' then 1 else  isupload end ),cApproveLog = N'',cApproveFlag = N'' from eb_trade t inner join " + tmptableName + " l on t.autoid=l.autoid;");
                //订单挂起异常处理
                strSql.Append("update EB_Trade set isHold = 1, cHoldReason = '退货自动挂起'");
                // Holds an approved order when a refund with the same shop and tid covers one of
                // its items and that refund has neither an auditor nor a closer.
                strSql.Append(" where EB_Trade.autoID in (select distinct o.parentid from EB_Trade t inner join EB_Order o on t.autoID = o.parentID " +
                " inner join EB_RefundOrder ro on t.cShopID = ro.cShopID and t.tid = ro.tid inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID and o.cItemID = rd.cItemOID inner join "
                + tmptableName + " l on l.autoid=t.autoid where ISNULL(ro.cAuditer,'') = '' and ISNULL(ro.cCloser,'') = '') ");
                SqlDB.ExecuteNonQuery(sqlConn, strSql.ToString());
                strSql.Remove(0, strSql.Length);
                // Applies the same approval again, this time also stamping dEffectiveTime, and
                // follows it with the same hold rule written with an IN subquery.
                strSql.Append(" update EB_Trade set cFinAuditer = '" + sqlUser + "',dFinAuditTime = getdate(),  " +
                                " sysStatus=(case when cShipMode='ECDeliver' then N'ShipConfirm' else   'Effective' end )  ,cApproveLog = N'',cApproveFlag = N'',dEffectiveTime= getdate()" +
                                ",isupload=(case when cShipMode='ECDeliver' then 1 else  isupload end )  where autoID in (select autoid from ");
                strSql.Append(tmptableName + ");");
                strSql.Append("update EB_Trade set isHold = 1, cHoldReason = '退货自动挂起'");
                strSql.Append(" where EB_Trade.autoID in (select distinct o.parentid from EB_Trade t inner join EB_Order o on t.autoID = o.parentID " +
                " inner join EB_RefundOrder ro on t.cShopID = ro.cShopID and t.tid = ro.tid inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID" +
                " and o.cItemID = rd.cItemOID where t.autoID in (select autoid from  "
                + tmptableName + ") and ISNULL(ro.cAuditer,'') = '' and ISNULL(ro.cCloser,'') = '') ");
                SqlDB.ExecuteNonQuery(sqlConn, strSql.ToString());


                strSql.Remove(0, strSql.Length);
                //日志记录
                SqlDB.ExecuteNonQuery(sqlConn, "exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + tmptableName + " ', '1', N'财审', '" + sqlUser + "'");
                strSql.Remove(0, strSql.Length);

                // Captures the ids of orders matched by the refund-hold rule so their hold is
                // logged separately under the hold reason.
                string logTbl1 = EBPubClass.CreateWellTableName("logtable1", this.ObjParam.LoginInfo);
                SqlDB.ExecuteNonQuery(sqlConn, "select autoid into  " + logTbl1 + " from eb_trade where autoID in " +
                                                                                                                                                               "((select distinct o.parentid from EB_Trade t inner join EB_Order o on t.autoID = o.parentID " +
                                                                                                                                                               " inner join EB_RefundOrder ro on t.cShopID = ro.cShopID and t.tid = ro.tid inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID and o.cItemID = rd.cItemOID inner join " +
                                                                                                                                                               tmptableName + " l on l.autoid=t.autoid where ISNULL(ro.cAuditer,'') = '' and ISNULL(ro.cCloser,'') = ''));");
                SqlDB.ExecuteNonQuery(sqlConn, "exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + logTbl1 + " ', '1', N'退货自动挂起', '" + sqlUser + "'");
                //订单挂起日志
                #endregion


                #region 执行易联储值订单处理 前台bprepaid=1


                string strSql_yl = string.Format("select distinct t.autoid from eb_trade t inner join {0} l on l.autoid=t.autoid where isnull(bprepaid,0) = 1",
                           tmptableName);
                // Approved orders flagged bprepaid = 1 are moved on to ShipConfirm with isupload =
                // 1 and an effective time, whatever their ship mode.
                DataSet rs_yl = SqlDB.ExecuteDataSet(sqlConn, strSql_yl);
                if (rs_yl != null && rs_yl.Tables[0].Rows.Count > 0)
                {
                    List<string> lst_virtual = EBPubClass.AsEnumerable(rs_yl.Tables[0]).Select(p => p["autoid"].ToString()).ToList();
                    string finAuditYLTptableName = EBPubClass.CreateTempBulkTablebyIdList(lst_virtual, "finaudit3_tmpids", sqlConn);

                    //执行操作
                    StringBuilder strSqlYL = new StringBuilder();

                    SqlDB.ExecuteNonQuery(sqlConn, "update eb_trade set dEffectiveTime= getdate(),isupload=1 , sysstatus=N'ShipConfirm' from eb_trade t inner join " + finAuditYLTptableName + " tmp on tmp.autoid=t.autoid;");
                    //日志记录
                    strSqlYL.Append("exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + finAuditYLTptableName + " ', '1', N'易联储值订单财审', '" + SqlText(this.ObjParam.LoginInfo.UserInfo.UserName) + "';");
                    // This log entry uses the logged-in user name, not the approver chosen above.
                    SqlDB.ExecuteNonQuery(sqlConn, strSqlYL.ToString());
                    strSqlYL.Remove(0, strSqlYL.Length);

                    //释放易联储值订单临时表
                    EBPubClass.DropTable(finAuditYLTptableName, null, sqlConn);
                }



                #endregion


                #endregion

                // The value stored is the working-set size from the last reset, not a count of
                // updated rows.
                _objParam.FinAuditCount = _Avacount;

                //释放财审BP建立的临时表
                EBPubClass.DropTable(finAuditTmpName, null, sqlConn);



            }
            catch (Exception ex)
            {
                // The full message and stack trace go only to the log; callers receive a new
                // Exception with just the message.
                LogHelper.Logger("[" + System.DateTime.Now.ToString() + "]订单财审错误：" + ex.Message + ex.StackTrace);
                Exception be = new Exception("订单财审错误:" + ex.Message);
                throw be;
            }
            finally
            {
              
                    // Runs on every path, including the early returns inside try.
                    sqlConn.Close();
                    sqlConn.Dispose();
            }//end try-catch-finally

            System.DateTime dEnd = DateTime.Now;

            TimeSpan ts = dEnd.Subtract(dStart);

            // Written only when Do reaches the end; early returns skip it.
            sValue = "**EB_Log[TradeFinApproveBP-订单财审]：订单财审结束[" + DateTime.Now.ToString() + "]，用时[" + ts.TotalSeconds + "]秒，财审成功订单数量：[" + this.ObjParam.FinAuditCount + "]*****************";
            LogHelper.Logger(sValue);
            return true;

        }



    }
}
