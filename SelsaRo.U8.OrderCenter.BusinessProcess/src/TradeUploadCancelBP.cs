/*
 * Cancels the upload state of the trades listed in ObjParam.AutoIDList. Do checks the shop and ID
 * list, then opens one connection and calls DeleteDataTable. That step removes pick-self and
 * prepaid trades from the list by reference and logs each removal to EB_ErrLog. The remaining IDs
 * go into a bulk temp table, and three ordered UPDATEs reset isupload and choose a new sysstatus.
 * Do writes UploadCount, UploadFCount and errMsg back onto ObjParam. It returns false only on the
 * precondition checks, returns true on success, and throws when any error message was collected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using SelsaRo.U8.EB.BusinessDB;
using System.Data;
using SelsaRo.U8.EB.SwitchCenter.ServiceClient;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 订单取消上传业务
    /// </summary>
    public class TradeUploadCancelBP
    {
        /// <summary>
        /// 交易订单取消上传
        /// </summary>
        private ObjParam _objParam;
        /// <summary>
        /// 交易订单client取消上传
        /// </summary>
        public ObjParam ObjParam
        {
            get { return _objParam; }
            set { _objParam = value; }
        }
        private bool _isSysRequest;
        /// <summary>
        /// 是否系统调用
        /// </summary>
        public bool IsSysRequest
        {
            get { return _isSysRequest; }
            set { _isSysRequest = value; }
        }
        /// <summary>
        /// 业务方法
        /// </summary>
        /// <returns></returns>
        public bool Do()
        {
            List<string> autoIDList;
            string infoMessage = "";
            string logContent = "**EB_Log[TradeUploadBP-取消上传]：取消上传开始[" + DateTime.Now.ToString() + "]，取消上传订单数量：[" + this.ObjParam.AutoIDList.Count + "]*****************";
            LogHelper.Logger(logContent);
            //当前时间
            DateTime dtNow_s = DateTime.Now;
            // A shop ID of zero or below ends the call with false before any connection is opened.
            if (this.ObjParam.ShopID <= 0)
                return false;

            // A null or empty ID list also returns false without touching the database.
            if (this.ObjParam.AutoIDList == null || this.ObjParam.AutoIDList.Count == 0)
            {
                return false;
            }
            autoIDList = this.ObjParam.AutoIDList;
            if (autoIDList.Count == 0)
                return false;

            // One connection is opened here and passed to every helper and query below; it is
            // closed in the finally block.
            SqlConnection cn = new SqlConnection(this.ObjParam.LoginInfo.ConnectionStringForNet);
            cn.Open();
            //正式开始业务处理
            try
            {
                //订单总数量
                int totalCount = this.ObjParam.AutoIDList.Count;
                //过滤已付款，更新为已取消
                DeleteDataTable(ref autoIDList, cn);
                // After filtering, the list can be empty; then no update runs, UploadCount is 0
                // and every ID counts as failed.
                if (autoIDList.Count > 0)
                {
                    // The temp table name returned here is joined in all three UPDATEs. Order
                    // matters: every listed trade first becomes ShipConfirm. The second statement
                    // then overwrites rows that are not posted, not prepaid (0 or 2) and in one of
                    // the listed statuses with UnApprove.
                    string strTag = EBPubClass.CreateTempBulkTablebyIdList(autoIDList, "updCancelIDs", cn);
                    //修改订单状态
                    SqlDB.ExecuteNonQuery(cn, "update eb_trade set isupload = 0,sysstatus = N'ShipConfirm' from eb_trade e inner join " + strTag + " tmp on tmp.autoid=e.autoid;");
                    //普通取消
                    SqlDB.ExecuteNonQuery(cn, "update eb_trade set isupload = 0,sysstatus = N'UnApprove' from eb_trade e inner join " + strTag + " tmp on tmp.autoid=e.autoid where isnull(btradeposted,99)=99 and isnull(bprepaid,0) in(0,2) and status in (N'WAIT_BUYER_CONFIRM_GOODS',N'TRADE_FINISHED',N'WAIT_GOODS_RECEIVE_CONFIRM',N'FINISHED_L',N'DS_WAIT_BUYER_RECEIVE',N'DS_DEAL_END_NORMAL',N'300',N'1000');");
                    // Runs last, so trades of shops on the 'udh' platform end up Effective
                    // whatever the two earlier statements set.
                    SqlDB.ExecuteNonQuery(cn, "update eb_trade set isupload = 0,sysstatus = N'Effective' from eb_trade e inner join eb_shop s on e.cshopid = s.oid inner join " + strTag + " tmp on tmp.autoid=e.autoid where s.cebplatform = 'udh';");
                    foreach (string autoid in autoIDList)
                    {
                        // One operation-log row is written per remaining ID, using parameters for
                        // the ID and the login user name.
                        using (SqlCommand cmd = new SqlCommand("exec EB_PROC_Operationlog  @autoid, 'null', N'null', '0', N'订单取消上传', @userName;", cn))
                        {
                            cmd.Parameters.AddWithValue("@autoid", autoid ?? "");
                            cmd.Parameters.AddWithValue("@userName", this.ObjParam.LoginInfo.UserInfo.UserName ?? "");
                            cmd.ExecuteNonQuery();
                        }
                    }
                    // The temp table is dropped only on this path; the filter step made and
                    // dropped its own table.
                    EBPubClass.DropTable(strTag, null, cn);
                }
                // Example: 10 IDs with 2 pick-self and 1 prepaid leave 7, so UploadCount is 7 and
                // UploadFCount is 10 − 7 = 3.
                this.ObjParam.UploadCount = autoIDList.Count;
                // This recomputes and replaces the count DeleteDataTable accumulated. Except also
                // drops duplicate IDs, so duplicates add to the failed count.
                this.ObjParam.UploadFCount = totalCount - autoIDList.Count;
            }
            catch (Exception ex)
            {
                infoMessage += "取消上传错误： " + ex.Message + "\n";
                // On error the IDs still in the list, meaning those that passed the filter, are
                // counted as failed.
                this.ObjParam.UploadFCount = autoIDList.Count;
            }
            finally
            {
                SqlDB.CloseConn();
                cn.Close();
            }
            // errMsg is set after the finally block, so it is empty on success and holds the error
            // text otherwise.
            this.ObjParam.errMsg = infoMessage;
            //当前时间
            DateTime dtNow_e = DateTime.Now;
            TimeSpan span = dtNow_e.Subtract(dtNow_s);
            logContent = "**EB_Log[TradeUploadBP-订单取消上传]：订单取消上传结束[" + DateTime.Now.ToString() + "]，用时[" + span.TotalSeconds + "]秒，取消上传成功订单数量：[" + this.ObjParam.UploadCount + "]*****************";
            LogHelper.Logger(logContent);
            // An error is both stored in errMsg and thrown, so callers see an exception rather
            // than a false return.
            if (infoMessage != "")
                throw new Exception(infoMessage);
            return true;
        }

        /// <summary>
        /// 删除已付款
        /// </summary>
        /// <param name="autoIDList"></param>
        /// <param name="sqlconn"></param>
        private void DeleteDataTable(ref List<string> autoIDList, SqlConnection sqlconn)
        {
            // Creates a temp table of the incoming IDs. The table stays unchanged while the list
            // shrinks, so both SELECTs below test the original IDs.
            string strTag = EBPubClass.CreateTempBulkTablebyIdList(autoIDList, "deleteIds", sqlconn);
            string autoids = string.Join(",", autoIDList.ToArray());
            // The first filter finds pick-self trades (isPickSelf = 1), which cannot have their
            // upload cancelled.
            DataSet ds_Filte = SqlDB.ExecuteDataSet(sqlconn, "select eb_trade.autoid from eb_trade inner join " + strTag + " tmp on tmp.autoid=eb_trade.autoid where isnull(isPickSelf,0) = 1");
            if (ds_Filte != null && ds_Filte.Tables[0].Rows.Count > 0)
            {
                List<string> lstFilteIDs = ds_Filte.Tables[0].AsEnumerable().Select(p => p["autoid"].ToString()).ToList();
                var autodidsUSD = from p in autoIDList
                                  select p;
                var autodidsCE = from p in lstFilteIDs
                                 select p;
                // Except removes the filtered IDs and also removes duplicates; the new list is
                // assigned through the ref parameter, replacing the caller's list.
                autoIDList = autodidsUSD.Except(autodidsCE).ToList();
                // Starts the failed count with the pick-self trades; the prepaid check adds to it.
                this.ObjParam.UploadFCount = lstFilteIDs.Count;
                // Each blocked trade gets an EB_ErrLog row keyed by tid with a fixed reason and
                // action.
                SqlDB.ExecuteNonQuery(sqlconn, "insert into EB_ErrLog(tid, cErrLog, cAction, time) select tid,N'门店处理订单不能取消上传',N'取消上传',getdate() from eb_trade inner join " + strTag + " tmp on tmp.autoid=eb_trade.autoid where isnull(isPickSelf,0) = 1");
            }
            // The prepaid check runs only while IDs remain. Its SELECT still joins the full temp
            // table, so pick-self trades that are also prepaid are counted again in UploadFCount.
            if (autoIDList.Count > 0)
            {
                autoids = string.Join(",", autoIDList.ToArray());
                ds_Filte = SqlDB.ExecuteDataSet(sqlconn, "select eb_trade.autoid from eb_trade inner join " + strTag + " tmp on tmp.autoid=eb_trade.autoid where isnull(bprepaid,0) = 1");
                if (ds_Filte != null && ds_Filte.Tables[0].Rows.Count > 0)
                {
                    List<string> lstFilteIDs = ds_Filte.Tables[0].AsEnumerable().Select(p => p["autoid"].ToString()).ToList();
                    var autodidsUSD = from p in autoIDList
                                      select p;
                    var autodidsCE = from p in lstFilteIDs
                                     select p;
                    autoIDList = autodidsUSD.Except(autodidsCE).ToList();
                    // Adds the prepaid trades found by the second query to the count from the
                    // first filter.
                    this.ObjParam.UploadFCount = this.ObjParam.UploadFCount + lstFilteIDs.Count;
                    SqlDB.ExecuteNonQuery(sqlconn, "insert into EB_ErrLog(tid, cErrLog, cAction, time) select tid,N'储值卡充值订单不能取消上传',N'取消上传',getdate() from eb_trade inner join " + strTag + " tmp on tmp.autoid=eb_trade.autoid where isnull(bprepaid,0) = 1");
                }

            }
            // Drops the filter's temp table on the path with no exception.
            EBPubClass.DropTable(strTag, null, sqlconn);
        }
    }
}
