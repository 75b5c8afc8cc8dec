/*
 * Audits a batch of refund orders, one database transaction per refund id, and reports failures as
 * text instead of stopping the batch. Each id goes through checks on its e-commerce trade, a
 * stored procedure that spreads refund quantities onto order lines, and, for effective trades,
 * stock write-back. For business type "1" it then updates refund and hold states, closes trades,
 * writes operation logs and stamps the auditor. When the VM option is set, it also posts member
 * points. Per-id errors are collected in errMsg and copied to ObjParam.errMsg at the end, and
 * ConfirmCount counts committed ids.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using ADODB;
using SelsaRo.U8.EB.BusinessDB;
using U8Login;

namespace SelsaRo.U8.OrderCenter.BusinessProcess {
    public partial class RefundConfirmBP    {
        /// <summary>
        /// 审核
        /// </summary>
        public bool Audit() {
            // Holds the refund-order AutoID strings to audit; an empty or missing list ends the
            // call with false before any database work.
            List<string> templist = null;

            if (this.ObjParam.AutoIDList == null || this.ObjParam.AutoIDList.Count == 0) {
                return false;
            } else {
                templist = this.ObjParam.AutoIDList;
            }

            // Becomes true only when the VM setting dVMNatureDate has a non-empty value; it
            // switches on the member-points step near the end of each transaction.
            bool bIsKCJT = false;
            object o = SqlDB.ExecuteScalar(this.ObjParam.LoginInfo.ConnectionStringForNet, "select cvalue from accinformation where csysid = 'VM' and cname = 'dVMNatureDate'");
            if (o != null && o != DBNull.Value && o.ToString().Length > 0) {
                bIsKCJT = true;
            }

            // Accumulates one line per failed id across the whole batch, and is also passed by ref
            // to CommitOutQuantity, which can append to it.
            string errMsg = "";
            string refundCode = "";
            string cshipcode = "";
            // These fields are overwritten with the first row of each refund's trade query and
            // reused by the later steps for that same id.
            string cshopid = "";
            string tid = "";
            string ibiztype = string.Empty;
            string sysstate = string.Empty;
            string bposted = string.Empty;
            string autoid = string.Empty; 

            // This login object is used only to create the temp table name for the points step.
            U8Login.clsLogin clsLoginT = new U8Login.clsLoginClass();
            clsLoginT.ConstructLogin(_objParam.User_Token);

            // A single connection object serves every id: it is opened inside the try and closed
            // in the finally, so each id gets a fresh transaction.
            ADODB.Connection conn = new ADODB.ConnectionClass();
            foreach (string id in templist) {
                long idValue;
                // Only ids that parse as a long go on; the original string, not idValue, is what
                // gets embedded in the SQL below.
                if (!long.TryParse(id, out idValue)) {
                    errMsg += "退款单审核失败：参数错误\n";
                    continue;
                }
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                try {
                    conn.Open(_objParam.LoginInfo.ConnectionStringForCom, "", "", -1);
                    // A client cursor with the static cursors below makes RecordCount return a
                    // real count, which the not-found check relies on.
                    conn.CursorLocation = CursorLocationEnum.adUseClient;
                    conn.BeginTrans();
                    ADODB.Recordset rs = new ADODB.RecordsetClass();
                    // Only trades with at least one order line still refundable are kept: that
                    // line must match a refund detail item and still have num > refund_num or
                    // payment > refund_fee. For example, a line with num 2, refund_num 2, payment
                    // 100 and refund_fee 100 is excluded, so a fully refunded trade ends in the
                    // not-found error.
                    rs.Open("select refundCode,t.autoid,ISNULL(t.cFinAuditer,'') as cFinAuditer,t.isClosed,t.cTradeCode,isnull(t.cShipCode,'') as cShipCode,t.cShopID,t.tid,t.iBizType,t.sysstatus,t.bTradePosted from EB_RefundOrder ro left outer join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid where ro.AutoID = " + id + " and t.autoID in (select distinct o.parentID from EB_RefundOrder ro inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID left outer join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o on t.autoID = o.parentID and rd.cItemOID = o.cItemID where ro.AutoID = " + id + " and (o.num>isnull(o.refund_num,0) or o.payment>isnull(o.refund_fee,0)))", conn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);
                    if (rs.RecordCount <= 0 || rs.Fields["autoid"] == null || rs.Fields["autoid"].Value == DBNull.Value) {
                        throw new Exception("找不到对应电商订单。");
                    } else {
                        refundCode = rs.Fields["refundCode"].Value.ToString();
                        cshipcode = rs.Fields["cShipCode"].Value.ToString();
                        cshopid = rs.Fields["cShopID"].Value.ToString();
                        tid = rs.Fields["tid"].Value.ToString();
                        ibiztype = rs.Fields["iBizType"].Value.ToString();
                        sysstate = rs.Fields["sysstatus"].Value.ToString();
                        bposted = rs.Fields["bTradePosted"].Value.ToString();
                        autoid = rs.Fields["autoid"].Value.ToString();
                    }

                    // Every returned row must already carry a financial auditor and be open;
                    // isClosed is accepted as either "1" or "true".
                    while (!rs.EOF) {
                        if (rs.Fields["cFinAuditer"].Value.ToString() == "") {
                            throw new Exception(refundCode + "对应电商订单" + rs.Fields["cTradeCode"].Value.ToString() + "存在未审核。");
                        } else if (rs.Fields["isClosed"].Value.ToString() == "1" || rs.Fields["isClosed"].Value.ToString().ToLower() == "true") {
                            throw new Exception(refundCode + "对应电商订单" + rs.Fields["cTradeCode"].Value.ToString() + "已关闭，请打开订单。");
                        } 
                        rs.MoveNext();
                    }
                    rs.MoveFirst();
                    rs.Close();

                    // One row per non-exchange refund detail, for refunds that have a refund_id.
                    // avg returns the detail's own Refund_num, which repeats on every joined order
                    // line, while sum adds up what remains on those lines. For example, Refund_num
                    // 3 against two lines with 1 left each gives 3 > 2 and fails. If refund_id is
                    // empty, no rows come back and the check passes.
                    rs.Open("select b.AutoID,avg(b.Refund_num) as refund_num,sum(b.num) as num from (select rd.AutoID,rd.Refund_num,(o.num - isnull(o.refund_num,0)) as num from EB_RefundOrder ro inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID left outer join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid left outer join EB_Order o on t.autoID = o.parentID and rd.cItemOID = o.cItemID where ro.AutoID = " + id + " and ISNULL(ro.refund_id,'') <> '' and isnull(rd.bexchangeflag,0) = 0) b group by b.AutoID", conn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);
                    while (!rs.EOF) {
                        if (Convert.ToDecimal(rs.Fields["refund_num"].Value) > Convert.ToDecimal(rs.Fields["num"].Value)) {
                            throw new Exception(refundCode + "退货数量大于对应电商订单可退货数量，不能审核。");
                        } 
                        rs.MoveNext();
                    }
                    rs.Close();

                    //执行存储过程。
                    string idid = "";
                    ADODB.Command cmd = new ADODB.CommandClass();
                    cmd.ActiveConnection = conn;
                    cmd.CommandTimeout = 0;
                    cmd.CommandType = CommandTypeEnum.adCmdStoredProc;
                    cmd.CommandText = "EB_PROC_ExecRefundNum";
                    // The integer output parameter signals failure with the value 1.
                    ADODB.Parameter param = cmd.CreateParameter("ReturnMsg", DataTypeEnum.adInteger, ParameterDirectionEnum.adParamOutput, 256, 0);
                    ADODB.Parameter param1 = cmd.CreateParameter("id", DataTypeEnum.adVarWChar, ParameterDirectionEnum.adParamInput, 256, id);
                    cmd.Parameters.Append(param);
                    cmd.Parameters.Append(param1);
                    cmd.Execute(out o, System.Type.Missing, -1);
                    if (param.Value != null && param.Value.ToString() == "1") {
                        throw new Exception(refundCode + "退货数量金额分配到电商订单行出错。");
                    }

                    // Stock write-back, the shipment-detail update and the in-position save run
                    // only for trades whose sysstatus is "Effective".
                    if ("Effective" == sysstate)// 有效状态的才回写
                    {
                        conn.Execute("exec eb_proc_updateshipdetail '" + id + "',1 ", out o);

                        Dictionary<string, bool> optsHoldStyle = new Dictionary<string, bool>();
                        // Builds the stock-option map passed to CommitOutQuantity. A duplicate
                        // cName makes Add throw, and a cValue that Convert.ToBoolean can't read
                        // also throws; either one rolls this id back through the catch.
                        rs.Open("select cName,cValue from AccInformation where cSysID = N'ST' and cName in(N'bAllowZero',N'bNormalOnCheck',N'bNormalOnDispatch',N'bNormalOnTransWay',N'bNormalOnTransOut',N'bTopLowByWh',N'bTopLowByVen',N'bBatchAllowZero',N'bBatchOnCheck',N'bBatchOnDispatch',N'bBatchOnTransWay',N'bBatchOnTransOut')", conn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);
                        rs.MoveFirst();
                        while (!rs.EOF) {
                            optsHoldStyle.Add(rs.Fields["cName"].Value.ToString(), Convert.ToBoolean(rs.Fields["cValue"].Value));
                            rs.MoveNext();
                        }
                        rs.Close();

                        // Passes the trade autoid and the still-empty idid, the same idid later
                        // handed to CommitOutQuantity.
                        conn.Execute("exec EB_StockForModify  ' " + autoid + " ',0,1,'" + idid + "'", out o);

                        Dictionary<string, string> dictErrorLog = new Dictionary<string, string>();
                        bool stockCommitted = EBPubClass.CommitOutQuantity(false, this.ObjParam.User_Token, idid, ref errMsg, ref dictErrorLog, optsHoldStyle, conn, null, null, null);
                        // If the stock commit logged an error for this trade, the text goes both
                        // to EB_ErrLog and to the trade's cApproveLog, with quotes doubled for the
                        // SQL literal.
                        if (dictErrorLog.ContainsKey(autoid)) {
                            string sqlError = "insert into EB_ErrLog (tid, cErrLog, cAction, time) select tid,N'" + dictErrorLog[autoid].Replace("'", "''") + "',N'退款审核',getdate() from eb_trade where autoid=" + autoid;
                            sqlError += "update eb_trade set cApproveLog=N'" + dictErrorLog[autoid].Replace("'", "''") + "' where autoid=" + autoid + ";";
                            conn.Execute(sqlError, out o);
                        }

                        bool result = true;
                        // A temporary table holding only this trade's autoid is passed by name to
                        // usp_ebsaveinposition and dropped straight after.
                        string tableName = EBPubClass.CreateRanTableName("tradeid4refund", this.ObjParam.LoginInfo);
                        StringBuilder strAutoid = new StringBuilder();
                        strAutoid.Append("create table " + tableName + "( [Autoid] bigint null);");
                        strAutoid.Append("insert into " + tableName + "(Autoid) values(" + autoid + ");");
                        conn.Execute(strAutoid.ToString(), out o);
                        conn.Execute("exec usp_ebsaveinposition '" + tableName + "', '0'", out o);
                        EBPubClass.DropTable(tableName, conn);
                        // Only stockCommitted can trigger this, since result is never set to false
                        // here. Returning leaves the whole method, so any remaining ids are
                        // skipped and the errMsg gathered so far is not copied to ObjParam.errMsg;
                        // the finally still closes the connection.
                        if (false == stockCommitted || result == false) {
                            conn.RollbackTrans();
                            return false;
                        }
                    }
                    cmd = null;

                    //2013-12-26 修改退款退货挂起与否 add begin
                    if (ibiztype == "1" && sysstate == "Effective") {
                        //1.对有退货数量的退货行所在订单置为“部分退货”
                        sb.Append("update EB_Order set cRefundState = 2 where ((ISNULL(refund_fee,0) <> 0 or ISNULL(refund_num,0) <> 0) and (isnull(num,0) > isnull(refund_num,0)  or abs(isnull(refund_fee,0)) < abs(isnull(payment,0)))) ");
                        // Order lines that another refund order still uses, one with no auditor,
                        // no closer and a non-exchange detail, are excluded. For example, if
                        // refund 7 and an unaudited refund 9 both cover a line, auditing 7 leaves
                        // that line's state alone. Statements 2 and 3 repeat the same exclusion.
                        sb.Append(" and autoID in (select distinct o.autoID from EB_Trade t " +
                                    " inner join EB_Order o on t.autoid = o.parentid inner join EB_RefundOrder ro on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_RefundDetails rd " +
                                    " on ro.AutoID = rd.ParentID and rd.cItemOID = o.cItemID where ro.AutoID = " + id + ") and autoID not in" +
                                     "(select distinct isnull(o.autoID,0) from EB_RefundOrder ro inner join EB_RefundDetails rd " +
                                     " on ro.AutoID = rd.ParentID inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o " +
                                     " on t.autoID = o.parentID and rd.cItemOID = o.cItemID where ISNULL(ro.cAuditer,'') = '' and ISNULL(ro.cCloser,'') =  '' " +
                                     " and ISNULL(rd.bExchangeFlag,0) = 0 and ro.autoid <> " + id + ");");

                        //2.对全部退货退款的订单行置为cRefundState=3
                        sb.Append("update EB_Order set cRefundState = 3 where ((ISNULL(refund_fee,0) <> 0 or ISNULL(refund_num,0) <> 0) and (isnull(num,0) = isnull(refund_num,0)  and abs(isnull(refund_fee,0)) = abs(isnull(payment,0)))) ");
                        sb.Append(" and autoID in (select distinct o.autoID from EB_Trade t " +
                                 " inner join EB_Order o on t.autoid = o.parentid inner join EB_RefundOrder ro on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_RefundDetails rd " +
                                 " on ro.AutoID = rd.ParentID and rd.cItemOID = o.cItemID where ro.AutoID = " + id + ") and autoID not in (select distinct isnull(o.autoID,0) from EB_RefundOrder ro inner join EB_RefundDetails rd " +
                                  " on ro.AutoID = rd.ParentID inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o " +
                                  " on t.autoID = o.parentID and rd.cItemOID = o.cItemID where ISNULL(ro.cAuditer,'') = '' and ISNULL(ro.cCloser,'') =  '' " +
                                  " and ISNULL(rd.bExchangeFlag,0) = 0 and ro.autoid <> " + id + ");");

                        //3.对所有无退款的挂起状态置为“无退款”
                        sb.Append("update EB_Order set cRefundState = null where isnull(refund_num,0) = 0 and isnull(refund_fee,0) = 0 and autoID in (select distinct o.autoID from EB_Trade t " +
                                   " inner join EB_Order o on t.autoid = o.parentid inner join EB_RefundOrder ro on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_RefundDetails rd " +
                                   " on ro.AutoID = rd.ParentID and rd.cItemOID = o.cItemID where ro.AutoID = " + id + ") and autoID not in (select distinct isnull(o.autoID,0) from EB_RefundOrder ro inner join EB_RefundDetails rd " +
                                    " on ro.AutoID = rd.ParentID inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o " +
                                    " on t.autoID = o.parentID and rd.cItemOID = o.cItemID where ISNULL(ro.cAuditer,'') = '' and ISNULL(ro.cCloser,'') =  '' " +
                                    " and ISNULL(rd.bExchangeFlag,0) = 0 and ro.autoid <> " + id + ");");

                        // Releases the hold on this refund's trade unless any of its order lines,
                        // item match or not, still has cRefundState = 1. This runs after the three
                        // state updates in the same batch, so it sees their results.
                        sb.Append("update EB_Trade set isHold = 0,cHoldReason = N'',o2o_status = null where autoID in (select distinct t.autoID from EB_RefundOrder ro " +
                                  " inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid where ro.AutoID = " + id + ") and autoID not in (select distinct isnull(o.parentID,0) " +
                                  " from EB_RefundOrder ro inner join EB_RefundDetails rd " +
                                  " on ro.AutoID = rd.ParentID inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o " +
                                  " on t.autoID = o.parentID where ro.AutoID = " + id + " and o.cRefundState = 1)");

                        // All four statements run as one batch in the order they were appended.
                        conn.Execute(sb.ToString(), out o);

                        string refundTId = EBPubClass.CreateRanTableName("TradeCloseByRefund", this.ObjParam.LoginInfo);
                        // The procedure is given a fresh random table name, which the logging step
                        // below reads autoids from; the user name has its quotes doubled.
                        string refundCloseSql = " exec EB_PROC_TradeCloseByRefund '" + refundTId + "','" + id + "',N'" + this.ObjParam.LoginInfo.UserInfo.UserName.Replace("'", "''") + "'";
                        conn.Execute(refundCloseSql, out o);

                        // 操作日志 
                        sb = new StringBuilder();
                        object o1;
                        string nameString = EBPubClass.CreateWellTableName("logtable", this.ObjParam.LoginInfo);
                        // Uses the same criteria as the unhold update. Those criteria don't depend
                        // on isHold, so this picks up exactly the trades just released.
                        sb.Append("select autoid into  " + nameString + " from eb_trade where autoID in (select distinct t.autoID from EB_RefundOrder ro " +
                                " inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid where ro.AutoID = " + id + ") and autoID not in (select distinct isnull(o.parentID,0) " +
                                " from EB_RefundOrder ro inner join EB_RefundDetails rd " +
                                " on ro.AutoID = rd.ParentID inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o " +
                                " on t.autoID = o.parentID where ro.AutoID = " + id + " and o.cRefundState = 1) ");
                        conn.Execute(sb.ToString(), out o1);

                        sb = new StringBuilder();
                        // The log procedure receives a SELECT over the logging table as text,
                        // labelled as the automatic unhold from refund audit.
                        sb.Append("exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + nameString + " ', '1', N'退款单审核-自动解挂', '" + this.ObjParam.LoginInfo.UserInfo.UserName.Replace("'", "''") + "'; ");
                        conn.Execute(sb.ToString(), out o1);

                        // 操作日志 
                        nameString = EBPubClass.CreateWellTableName("logtable", this.ObjParam.LoginInfo);
                        sb = new StringBuilder();
                        // Copies the trades that the close procedure put into its table, then
                        // drops that table, before logging them as automatically closed.
                        sb.Append(" select autoid into  " + nameString + " from " + refundTId);
                        conn.Execute(sb.ToString(), out o1);
                        sb = new StringBuilder();
                        sb.Append(" drop table " + refundTId);
                        conn.Execute(sb.ToString(), out o1);

                        sb = new StringBuilder();
                        sb.Append("exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + nameString + " ', '1', N'退款单审核-自动关闭', '" + this.ObjParam.LoginInfo.UserInfo.UserName.Replace("'", "''") + "'");
                        conn.Execute(sb.ToString(), out o1);

                        // The auditor and audit time are written only inside this business-type
                        // branch, although every committed id is still counted below.
                        conn.Execute("update EB_RefundOrder set cAuditer = N'" + _objParam.LoginInfo.UserInfo.UserName.Replace("'", "''") + "',dAuditTime = GETDATE() where AutoID = " + id + ";", out o);
                    }
                    //2013-12-26 修改退款退货挂起与否 add end
                    if (bIsKCJT) {
                        Interop.U8VMInterface.clsEBClass clsEBClassT = new Interop.U8VMInterface.clsEBClass();
                        // 处理核算积分
                        object objectValue;
                        // Type "3" marks the points calculation as being for refund orders.
                        string ZhangTaoType = "3"; // 3 计算退款单
                        string sAdjErrorInfo = "";
                        string ctraderidsTableName = EBPubClass.CreateTempTableName(clsLoginT);

                        // Rows appear only for trades with a member id above zero and refunds with
                        // a non-empty refundCode. Both the buy amount and the calc amount are
                        // taken from refund_fee.
                        conn.Execute(@"select distinct refundCode as ctradecode,o.tid,p.cebplatform,o.cshopid,imemberid as unionedmemberid,getdate() as ddate,isnull(o.refund_fee,0) as fbuymoney 
                                ,isnull(o.refund_fee,0) as fcalcmoney into " + ctraderidsTableName + " from eb_refundorder o inner join eb_shop p on p.oid = o.cshopid  " +
                              "inner join eb_trade t on t.tid = o.tid and t.cshopid = o.cshopid  where isnull(t.imemberid,0) > 0 and  o.autoid =" + id + " and isnull(refundCode,'') <> ''", out objectValue);
                        // The call works on the same connection and transaction and reports a hard
                        // failure through sAdjErrorInfo.
                        if (!clsEBClassT.InsertFeeDetailForEB(ref conn, ref ZhangTaoType, ref ctraderidsTableName, ref sAdjErrorInfo))
                        {
                            conn.RollbackTrans();
                            throw new Exception(sAdjErrorInfo);
                        } else {
                            ADODB.Recordset SNamerrorRecordset = new ADODB.RecordsetClass();
                            // Even after a successful call, any row marked bflag 0 and bError 1
                            // with error text fails the audit, and every such row is listed in the
                            // message.
                            SNamerrorRecordset.Open("select ctradecode,cErrInfo from " + ctraderidsTableName + " where bflag = 0 and bError =1 and isnull(cerrinfo,'') <> ''", conn, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockReadOnly, -1);
                            if (SNamerrorRecordset.RecordCount > 0) {
                                sAdjErrorInfo = "更新会员积分明细错误导致审核失败：\r\n";
                                while (!SNamerrorRecordset.EOF) {
                                    sAdjErrorInfo += "退款单号[" + SNamerrorRecordset.Fields["ctradecode"].Value.ToString() + "]" + SNamerrorRecordset.Fields["cErrInfo"].Value.ToString() + " \r\n";
                                    SNamerrorRecordset.MoveNext();
                                }
                                conn.RollbackTrans();
                                throw new Exception(sAdjErrorInfo);
                            }
                        }
                    }
                    // Committing here makes every change for this id permanent at once, and only
                    // then is ConfirmCount raised.
                    conn.CommitTrans();
                    this.ObjParam.ConfirmCount++;
                } catch (Exception ex) {
                    // Any failure for this id undoes its transaction and adds a line to errMsg,
                    // and the loop moves on to the next id.
                    conn.RollbackTrans();
                    errMsg += "退款单审核失败：" + ex.Message + "\n";
                    continue;
                } finally {
                    conn.Close();
                }
            }
            // Errors are appended to what ObjParam.errMsg already holds, not replacing it.
            this.ObjParam.errMsg += errMsg;

            // True is returned even when every id failed; callers must check errMsg and
            // ConfirmCount.
            return true;
        }
    }
}
