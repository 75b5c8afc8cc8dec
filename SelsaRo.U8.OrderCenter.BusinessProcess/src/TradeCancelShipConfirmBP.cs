/*
 * Reverts shipment confirmation for the trades listed in ObjParam.AutoIDList: their EB_Trade rows
 * go back to status 'Shipped' with bCreatePost cleared, and an operation log is written. Do first
 * removes merged-shipping trades that were already uploaded and logs them to EB_ErrLog. It then
 * bulk-loads the remaining ids into a table and branches on the VM setting dVMNatureDate. When
 * that value is NULL the updates run through SqlDB without a transaction. Otherwise they run in an
 * ADODB transaction on Cn together with DeleteFeeDetailForEB, and any per-trade error rolls
 * everything back. ObjParam receives the success or failure count, and the finally block closes
 * both connections.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelsaRo.U8.EB.BusinessDB;
using SelsaRo.U8.EB.SwitchCenter.ServiceClient;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 销售订单取消发货确认
    /// </summary>
    internal class TradeCancelShipConfirmBP
    {
        #region Property
        private ObjParam _objParam;
        public ObjParam ObjParam
        {
            get { return _objParam; }
            set { _objParam = value; }
        }

        private bool _isSysRequest;
        public bool IsSysRequest
        {
            get { return _isSysRequest; }
            set { _isSysRequest = value; }
        }
        #endregion

        #region Method
        /// <summary>
        /// 销售订单取消发货确认
        /// </summary>
        /// <returns></returns>
        public bool Do()
        {

            List<string> autoIDList = null;
            bool isBeginTrans = false;
            U8Login.clsLogin oLogin = new U8Login.clsLoginClass();
            // The login built from the user token is passed in when naming the temporary source
            // table below.
            oLogin.ConstructLogin(_objParam.User_Token);
            SelsaRo.U8.EB.VM.clsEBClass oEbClass = new SelsaRo.U8.EB.VM.clsEBClass();

            ADODB.Connection Cn = new ADODB.Connection();
            // Cn is opened before the try, so a failure here leaves Do without setting any count.
            Cn.Open(ObjParam.LoginInfo.ConnectionStringForCom, "", "", -1);

            //读取存储过程所需要的参数
            string tempSourceTable = EBPubClass.CreateTempTableName(oLogin);
            try
            {
                // A missing or empty list returns false at once; the finally block still closes Cn
                // and drops the temporary table.
                if (this.ObjParam.AutoIDList == null || this.ObjParam.AutoIDList.Count == 0)
                    return false;

                autoIDList = this.ObjParam.AutoIDList;

                if (autoIDList.Count == 0) return false;
                List<string> tmpAutoIDList = new List<string>();
                // Keeps the original ids, because CheckUploadList shrinks autoIDList by reference
                // and returns the uploaded merged orders.
                tmpAutoIDList.AddRange(autoIDList);

                //检查合并订单是否存在已经上传的，过滤掉这些订单
                List<string> uploadList = EBPubClass.CheckUploadList(ref autoIDList, ObjParam.ShopID);

                //判断过滤后的列表是否为空，如果为空则提示，结束
                if (autoIDList.Count == 0)
                {
                    // Every id was filtered out, so the whole request is logged with the uploaded
                    // order list and nothing is changed.
                    string s = "由于存在已经上传的合并发货订单[" + string.Join(",", uploadList.ToArray()) + "]，不允许取消发货确认";
                    WriteErrLog(tmpAutoIDList, s);
                    return false;
                }


                //判断过滤后的列表是否与原始的相同，如果不同则提示部分订单取消发货确认失败
                if (autoIDList.Count != tmpAutoIDList.Count)
                {
                    // Some ids were filtered: only the removed ones are logged, and the rest
                    // continue.
                    var tmp = tmpAutoIDList.Except(autoIDList);
                    string s = "由于存在已经上传的合并发货订单[" + string.Join(",", uploadList.ToArray()) + "]，不允许取消发货确认";
                    WriteErrLog(tmp.ToList(), s);
                }

                tmpAutoIDList = new List<string>();
                tmpAutoIDList.AddRange(autoIDList);

                // SqlDB.Conn must be open because the bulk id table is created on it.
                SqlDB.OpenConn();

                //把集合中自建表id保存到new table中
                var tableName = EBPubClass.CreateTempBulkTablebyIdList(autoIDList, "tmpids", SqlDB.Conn);
                //判断6.5业财一体化总账是否启用

                object obj = SqlDB.ExecuteScalar("select cvalue from accinformation where csysid = 'VM' and cname = 'dVMNatureDate'");

                // ExecuteScalar gives DBNull only when the setting row exists with a NULL cvalue.
                // With no matching row it gives null, which takes the transactional branch.
                if (obj == DBNull.Value)
                {
                    //未启用，直接生成取消凭证
                    SqlDB.ExecuteNonQuery(string.Format("update EB_Trade set  sysStatus = 'Shipped',bCreatePost = 0 where autoID in (select autoid from {0})", tableName));                   
                    //插入日志
                    var logtable = EBPubClass.CreateWellTableName("logtable",ObjParam.LoginInfo);
                    // The ids are copied into their own table because the logging procedure
                    // receives the text of a select over that table.
                    var sql = "select autoid into  " + logtable + " from eb_trade where autoID in (select autoid from " + tableName + ")";
                     SqlDB.ExecuteNonQuery(sql);  
                    // Quotes in the user name are doubled so it stays inside its SQL literal.
                    sql = "exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + logtable + " ', '1', N'取消发货确认', '" + (ObjParam.LoginInfo.UserInfo.UserName ?? "").Replace("'", "''") + "';";

                     SqlDB.ExecuteNonQuery(sql);
                }
                else
                {//启用了             
                    string objErr = "2";
                    string errMsg = "";
                    //开启事务
                    Cn.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                    Cn.BeginTrans();
                    isBeginTrans = true;
                    //更新业务单据主表
                    object o;
                    string sql = string.Format("update EB_Trade  set  sysStatus = 'Shipped',bCreatePost = 0 where autoID in (select autoid from {0})", tableName);
                    // The update runs on Cn inside the transaction, so a later failure rolls it
                    // back along with the fee changes.
                    Cn.Execute(sql, out o, -1);

                    //执行存储过程
                    sql = "select ctradecode as csourcecode,autoid  into " + tempSourceTable + " from eb_trade where   autoID in (select autoid from " + tableName + ")";
                    Cn.Execute(sql, out o, -1);
                    //插入日志
                    object o1 = "";
                    sql = "exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + tempSourceTable + " ', '1', N'取消发货确认', '" + (ObjParam.LoginInfo.UserInfo.UserName ?? "").Replace("'", "''") + "';";
                    Cn.Execute(sql, out o1, -1);

                    // DeleteFeeDetailForEB works over the rows in tempSourceTable; a false result
                    // aborts with its message, and the catch rolls back.
                    if (!oEbClass.DeleteFeeDetailForEB(ref Cn, ref objErr, ref tempSourceTable, ref errMsg))
                    {
                        throw new Exception(errMsg);
                    }

                    // Rows left with bflag 0, bError 1 and an error text mark trades the procedure
                    // could not process. Any such row aborts the whole batch.
                    sql = "select csourcecode,cErrInfo from " + tempSourceTable + " where bflag = 0 and bError =1 and isnull(cerrinfo,'') <> ''";

                    ADODB.Recordset rs = new ADODB.Recordset();
                    rs.Open(sql, Cn, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockReadOnly, -1);
                    if (rs.RecordCount > 0)
                    {
                        errMsg = "更新会员积分明细错误导致取消发货确认失败：\r\n";
                        while (!rs.EOF)
                        {
                            errMsg += "电商订单号[" + rs.Fields["csourcecode"].Value.ToString() + "]" + rs.Fields["cErrInfo"].Value.ToString() + " \r\n";
                            rs.MoveNext();
                        }
                        throw new Exception(errMsg);
                    }
                    // The commit comes only after the error check, so on this branch either the
                    // whole batch is cancelled or none of it is.
                    Cn.CommitTrans();
                }
                // Counts the ids left after filtering, not the original request.
                this.ObjParam.CancelShipConfirmCount = autoIDList.Count;
                EBPubClass.DropTable(tableName,null,SqlDB.Conn);
            }
            catch (Exception ex)
            {
                if (isBeginTrans)
                    Cn.RollbackTrans();
                // On failure the filtered list size is reported as the failure count, and the
                // error is rethrown carrying only its message.
                this.ObjParam.CancelShipConfirmFCount = autoIDList.Count;
                throw new Exception(ex.Message);
            }
            finally
            {
                Cn.Close();
                // The connection and the temporary source table are released on every path,
                // including the early returns.
                EBPubClass.DropTable(tempSourceTable, null, null);
                SqlDB.CloseConn();
            }

                         
            return true;
        }

        /// <summary>
        /// 记录合并订单编辑错误日志
        /// </summary>
        /// <param name="idList"></param>
        /// <param name="uploadList"></param>
        private void WriteErrLog(List<string> idList, List<string> uploadList)
        {
            StringBuilder sbErrMSG = new StringBuilder();
            string tid = string.Join(",", idList.ToArray());
            string errMsg = "由于存在已经上传的合并发货订单[" + string.Join(",", uploadList.ToArray()) + "]，不允许取消发货确认";
            // The ids are joined with commas into one tid value, and single quotes are doubled so
            // both values stay inside their literals.
            sbErrMSG.Append("insert into EB_ErrLog (tid, cErrLog, cAction, time) values('" + (tid ?? "").Replace("'", "''") + "','" + (errMsg ?? "").Replace("'", "''") + "', '取消发货确认' , getdate());");

            SqlDB.ExecuteNonQuery(this.ObjParam.LoginInfo.ConnectionStringForNet, sbErrMSG.ToString());
        }

        /// <summary>
        /// Same insert as above, but with the caller's message instead of the fixed one.
        /// </summary>
        private void WriteErrLog(List<string> idList, string msg)
        {
            StringBuilder sbErrMSG = new StringBuilder();
            string tid = string.Join(",", idList.ToArray());

            sbErrMSG.Append("insert into EB_ErrLog (tid, cErrLog, cAction, time) values('" + (tid ?? "").Replace("'", "''") + "','" + (msg ?? "").Replace("'", "''") + "', '取消发货确认' , getdate());");

            SqlDB.ExecuteNonQuery(this.ObjParam.LoginInfo.ConnectionStringForNet, sbErrMSG.ToString());
        }

        /// <summary>
        /// 删除业务单据的物流单
        /// </summary>
        /// <param name="autoIDList"></param>
        private void DeleteExpressDetails(List<string> autoIDList)
        {
            // The ids go unquoted into both IN lists, so each must be numeric; the delete and the
            // bCreatePost reset are sent as one batch.
            string idsStr = string.Join(",", autoIDList.ToArray());
            string sql = "delete from EB_ExpressDetails where cTradeID in (" + idsStr + ");" +
                        "update EB_Trade set bCreatePost = 0 where autoID in (" + idsStr + ");";
            SqlDB.ExecuteNonQuery(this.ObjParam.LoginInfo.ConnectionStringForNet, sql);
        }
        #endregion
    }
}
