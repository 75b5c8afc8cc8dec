/*
 * Approves a batch of e-commerce refund orders and, where the trade was shipped, turns each one
 * into a U8 return delivery. Do first sets up a login, a late-bound sales voucher component and
 * its system object. It then loops over the distinct ids, and each refund gets a fresh session and
 * its own transaction on one shared ADODB connection. Inside a transaction the refund is checked
 * against its trade, allocated by a stored procedure, and, for Effective sales trades, has its
 * stock reservation rebuilt. It then takes one of two paths: it only updates order states, or it
 * builds, saves, verifies and pairs a negative return delivery, and afterwards updates the states
 * and writes logs and optional member points. Failures roll back that refund only and are gathered
 * into one message that is added to errMsg after the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using U8Login;
using SelsaRo.U8.EB.BusinessDB;
using System.Data.SqlClient;
using Microsoft.VisualBasic;
using System.Text.RegularExpressions;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 审核电商退款单客户端BP
    /// </summary>
    public partial class RefundConfirmBP
    {
        /// <summary>
        /// Approves every refund id in ObjParam.AutoIDList, each in its own transaction on one
        /// shared ADODB connection. A failing refund is rolled back, its message is added to
        /// ErrorList, and the loop moves on. The method returns false when the list is null or
        /// empty. It also returns false straight away when CommitOutQuantity reports failure, which
        /// leaves the remaining ids unprocessed and ErrorList unposted. Otherwise it returns true,
        /// even if some refunds failed. ConfirmCount counts only the committed ones.
        /// </summary>
        public bool Do()
        {
            // AutoIDList stays null unless the caller supplied at least one id. In that case the
            // whole body is skipped and the method falls through to return false at the end.
            List<string> AutoIDList = null;
            List<string> ResultList = new List<string>();
            if (this.ObjParam.AutoIDList != null && this.ObjParam.AutoIDList.Count != 0)
            {
                AutoIDList = this.ObjParam.AutoIDList;
                // Duplicates are dropped so the same refund is not approved twice in one batch,
                // which would allocate its quantities and amounts a second time.
                AutoIDList = this.ObjParam.AutoIDList.Distinct().ToList();

                #region 是否已取消自然日
                // This defaults to false, so the member-points step is skipped when the setting
                // row is missing or its value is empty.
                bool YCancleNatureDate = false;
                // Any non-empty dVMNatureDate value in the VM settings turns on the member-points
                // step near the end of each approval.
                object oYCancleNatureDate = SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteScalar(ObjParam.LoginInfo.ConnectionStringForNet, "select cvalue from accinformation where csysid = 'VM' and cname = 'dVMNatureDate'");
                // The three checks cover a missing result, a database NULL and an empty string.
                // Any of them leaves the points step switched off.
                if (oYCancleNatureDate != null && oYCancleNatureDate != DBNull.Value && oYCancleNatureDate.ToString().Length > 0)
                    YCancleNatureDate = true;
                #endregion

                //操作信息
                string ErrorList = "";
                //退货单号
                string cRefundCode = "";
                //发货单号
                string cShipCode = "";
                //店铺ID
                string cShopID = "";
                //交易单号
                string cTradeID = "";
                /// <summary>
                /// 业务类型
                /// </summary>
                string iBizType = string.Empty;
                /// <summary>
                /// 前置订单状态
                /// </summary>
                string sysstatus = string.Empty;
                /// <summary>
                /// 是否已过账
                /// </summary>
                string bTradePosted = string.Empty;
                //退货单主表自增ID
                string autoid = string.Empty;

                // The COM login is built from the caller's token. Both the sales voucher component
                // and the local-currency lookup need it.
                clsLogin objLogin = new U8Login.clsLogin();
                // The login has to be constructed before anything below uses it. The currency
                // lookup, the system object's Init and every voucher Init receive this same
                // object.
                objLogin.ConstructLogin(_objParam.User_Token);
                // The head of every return delivery is written in this currency with an exchange
                // rate fixed at 1. That is why the body writes the same figures to the
                // original-currency and the natural-currency columns.
                string LocalCurrency = EBPubClass.getLocalCurrency(objLogin, null);
                // FatherCom stays empty and is passed as the second argument of the system
                // object's Init.
                string FatherCom = string.Empty;

                #region 初始化销售组件

                // This object is late-bound. Init, GetVoucherData, Save, VerifyVouch,
                // GetVoucherDataHead and OrderClose are all resolved at run time through
                // CallByName, so a wrong member name or argument count fails only when that call
                // runs.
                object objVoucherCO;
                // The voucher component is created once for the whole batch. It is initialised
                // again for every refund below, because the voucher type (10 or 16) and the open
                // connection can differ each time.
                objVoucherCO = Interaction.CreateObject("VoucherCO_SA.ClsVoucherCO_SA", "");

                object sObjSystem;
                // Creating these COM objects happens before the per-refund try block. A failure
                // here propagates out of Do instead of being collected in ErrorList.
                sObjSystem = Interaction.CreateObject("USSAServer.clsSystem", "");

                // The array is handed to CallByName as the argument list of the system object's
                // Init: the login first, then the empty FatherCom.
                object[] InitParams = new object[] { objLogin, FatherCom };

                // The system object must be initialised with the login before its properties are
                // set. Every later voucher Init receives it as SVSO.
                Interaction.CallByName(sObjSystem, "Init", CallType.Method, InitParams);

                // The module code is set to SA after Init. Every voucher component Init below
                // receives this object already configured.
                Interaction.CallByName(sObjSystem, "cModeCode", CallType.Let, new object[] { "SA" });

                //使用方式
                Interaction.CallByName(sObjSystem, "sUseMode2", CallType.Let, new object[] { "CS" });

                // All data-permission checks are switched off and the maker check is left on, so
                // vouchers are saved regardless of the operator's customer, inventory, department,
                // person, warehouse or order rights.
                Interaction.CallByName(sObjSystem, "bAuth_Cus", CallType.Let, new object[] { false });
                Interaction.CallByName(sObjSystem, "bAuth_Inv", CallType.Let, new object[] { false });
                Interaction.CallByName(sObjSystem, "bAuth_Dep", CallType.Let, new object[] { false });
                Interaction.CallByName(sObjSystem, "bAuth_Per", CallType.Let, new object[] { false });
                //制单人
                Interaction.CallByName(sObjSystem, "bMaker", CallType.Let, new object[] { true });
                // The stock-type, warehouse and order permission flags are switched off as well,
                // matching the four data-permission flags above.
                Interaction.CallByName(sObjSystem, "bAuth_ST", CallType.Let, new object[] { false });
                Interaction.CallByName(sObjSystem, "bAuth_Wh", CallType.Let, new object[] { false });
                Interaction.CallByName(sObjSystem, "bAuth_Order", CallType.Let, new object[] { false });
                Interaction.CallByName(sObjSystem, "bManualTrans", CallType.Let, new object[] { true });

                #endregion

                // A single connection object serves the whole batch. Each iteration opens it, and
                // the finally block closes it, so every refund gets a fresh session and
                // transaction.
                ADODB.Connection cn = new ADODB.ConnectionClass();
                // These three values live outside the loop and are overwritten for every body row
                // before they are read. A value left over from an earlier refund is therefore
                // never used.
                decimal taxmoney = 0, notaxmoney = 0, TaxPrice = 0;

                // ErrTable is declared once for the whole batch and passed by ref to
                // CommitOutQuantity. The emptiness check after that call reads whatever value the
                // call leaves in it.
                string ErrTable = "";

                // oRet only receives the affected-record count from the Execute calls. Nothing
                // reads it afterwards.
                object oRet;

                // When this EB setting is on, the header and line custom fields of the return
                // delivery are taken from the refund order instead of the sales order. The column
                // lists below are spliced into the queries only in that case.
                Boolean bDefineValueFromRefund = EBPubClass.getAccInfomationBySysID("bDefineValueFromRefund", "EB", null);

                // Both strings stay empty when the setting is off, so the queries then select only
                // so.* and sd.*. The head and line code read the rc-prefixed columns only under
                // the same flag, so the query text and the readers always agree.
                string Define = "";
                string Define2 = "";
                if (bDefineValueFromRefund)
                {
                    // The trailing comma is required because this text is placed directly before
                    // "so.*" in the header query.
                    Define = "ro.cDefine1 as rcDefine1,ro.cDefine2 as rcDefine2,ro.cDefine3 as rcDefine3,ro.cDefine4 as rcDefine4,ro.cDefine5 as rcDefine5,ro.cDefine6 as rcDefine6,ro.cDefine7 as rcDefine7,ro.cDefine8 as rcDefine8,ro.cDefine9 as rcDefine9,ro.cDefine10 as rcDefine10,ro.cDefine11 as rcDefine11,ro.cDefine12 as rcDefine12,ro.cDefine13 as rcDefine13,ro.cDefine14 as rcDefine14,ro.cDefine15 as rcDefine15,ro.cDefine16 as rcDefine16,";
                    // The trailing comma is required because this text is placed directly before
                    // "sd.*" in the line query.
                    Define2 = "rd.cDefine22 as rcDefine22,rd.cDefine23 as rcDefine23,rd.cDefine24 as rcDefine24,rd.cDefine25 as rcDefine25,rd.cDefine26 as rcDefine26,rd.cDefine27 as rcDefine27,rd.cDefine28 as rcDefine28,rd.cDefine29 as rcDefine29,rd.cDefine30 as rcDefine30,rd.cDefine31 as rcDefine31,rd.cDefine32 as rcDefine32,rd.cDefine33 as rcDefine33,rd.cDefine34 as rcDefine34,rd.cDefine35 as rcDefine35,rd.cDefine36 as rcDefine36,rd.cDefine37 as rcDefine37,";
                }

                // Each refund is handled independently. A failure in one never undoes a refund
                // already committed earlier in the loop.
                foreach (string id in AutoIDList)
                {
                    // A new builder for each refund means the state and audit statements of an
                    // earlier refund are never executed again.
                    StringBuilder sbSql = new StringBuilder();

                    // Row numbers restart for each refund, so the first body row of every return
                    // delivery is numbered 1.
                    int k = 0;

                    // Everything from opening the connection to the commit sits inside this try.
                    // Any exception, including one from the voucher component, lands in the catch
                    // below, which rolls back and records the message.
                    try
                    {
                        // The connection is reopened here because the finally block closed it at
                        // the end of the previous iteration. A client-side cursor is needed
                        // because RecordCount is read from the recordsets opened on it.
                        cn.Open(ObjParam.LoginInfo.ConnectionStringForCom, "", "", -1);
                        cn.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                        // The transaction starts before the first query. The voucher component
                        // later receives this same connection in its Init, so its Save and close
                        // calls run on the session that holds this transaction.
                        cn.BeginTrans();

                        // refundID is only used for this check. The original id string is what
                        // gets spliced into the statements below.
                        long refundID;
                        // The id is concatenated into many SQL statements below, so only values
                        // that parse as a long are let through.
                        if (!long.TryParse(id, out refundID))
                        {
                            // The exception is caught below. An invalid id therefore becomes an
                            // entry in ErrorList, and the next id is processed.
                            throw new Exception("退款单ID无效。");
                        }

                        #region 检查退货单的电商状态为已关闭或未审核时，提示不能审核
                        // This recordset is reused below, for the session id query and for the
                        // stock settings query, after each earlier use has been closed.
                        ADODB.Recordset rg = new ADODB.RecordsetClass();
                        // The trade row comes back only if at least one order line matched by this
                        // refund still has quantity or amount left to refund. An empty result
                        // therefore covers both a missing trade and a fully refunded one.
                        rg.Open("select refundCode,t.autoid,ISNULL(t.cFinAuditer,'') as cFinAuditer,t.isClosed,t.cTradeCode,isnull(t.cShipCode,'') as cShipCode,t.cShopID,t.tid,t.iBizType,t.sysstatus,t.bTradePosted from EB_RefundOrder ro left outer join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid where ro.AutoID = " + id + " and t.autoID in (select distinct o.parentID from EB_RefundOrder ro inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID left outer join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o on t.autoID = o.parentID and rd.cItemOID = o.cItemID where ro.AutoID = " + id + " and (o.num>isnull(o.refund_num,0) or o.payment>isnull(o.refund_fee,0)))"
                            , cn, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockReadOnly, -1);
                        // RecordCount is reliable here only because the connection uses a
                        // client-side cursor. The autoid check also rejects a row whose
                        // left-joined trade columns came back NULL.
                        if (!(rg.RecordCount > 0 && rg.Fields["autoid"] != null && rg.Fields["autoid"].Value != DBNull.Value))
                        {
                            // One message covers three cases: the trade cannot be found, the
                            // refund order cannot be found, or no matched order line has quantity
                            // or amount left to refund.
                            throw new Exception("找不到对应电商订单。");
                        }
                        // These values come from the first returned row. If more than one row
                        // comes back, the loop below still checks every row, but messages and
                        // later steps use the first row's codes.
                        cRefundCode = rg.Fields["refundCode"].Value.ToString();
                        cShipCode = rg.Fields["cShipCode"].Value.ToString();
                        cShopID = rg.Fields["cShopID"].Value.ToString();
                        cTradeID = rg.Fields["tid"].Value.ToString();
                        iBizType = rg.Fields["iBizType"].Value.ToString();
                        sysstatus = rg.Fields["sysstatus"].Value.ToString();
                        bTradePosted = rg.Fields["bTradePosted"].Value.ToString();
                        // autoid is the EB_Trade id, not the refund's. It feeds EB_StockForModify,
                        // is the key looked up in errTidMap, is the value put into the one-row
                        // trade table, and is used in the error log statements.
                        autoid = rg.Fields["autoid"].Value.ToString();
                        // Every returned trade row must be financially audited and not closed. The
                        // first one that fails either check rejects the whole refund.
                        while (!rg.EOF)
                        {
                            // cFinAuditer was wrapped in ISNULL in the query, so an empty string
                            // is the only value that means the trade has no financial auditor.
                            if (rg.Fields["cFinAuditer"].Value.ToString() == "")
                            {
                                throw new Exception(cRefundCode + "对应电商订单" + rg.Fields["cTradeCode"].Value.ToString() + "存在未审核。");
                            }
                            // Both forms are accepted so that the check holds whether the flag
                            // renders as 1 or as True. ToLower covers the capitalised boolean
                            // text.
                            if (rg.Fields["isClosed"].Value.ToString() == "1" || rg.Fields["isClosed"].Value.ToString().ToLower() == "true")
                            {
                                throw new Exception(cRefundCode + "对应电商订单" + rg.Fields["cTradeCode"].Value.ToString() + "已关闭，请打开订单。");
                            }
                            rg.MoveNext();
                        }
                        // The cursor is rewound and then closed, so the next Open on rg starts
                        // from a closed recordset.
                        rg.MoveFirst();
                        rg.Close();
                        #endregion

                        #region 检查退货单退货数量不能大于对应订单可退货数量
                        // Refunds without a platform refund_id are skipped by the
                        // ISNULL(ro.refund_id,'') filter in this query. For those, this quantity
                        // check returns no rows and passes.
                        ADODB.Recordset rn = new ADODB.RecordsetClass();
                        // A refund detail can match several order lines, and then its Refund_num
                        // repeats on each of them. avg gives the single requested quantity and sum
                        // gives the total still refundable. Example: refund 3 matched to lines
                        // with 2 and 2 remaining gives avg 3 against sum 4, so it passes. Exchange
                        // lines are left out of this check.
                        rn.Open("select b.AutoID,avg(b.Refund_num) as refund_num,sum(b.num) as num from (select rd.AutoID,rd.Refund_num,(o.num - isnull(o.refund_num,0)) as num from EB_RefundOrder ro inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID left outer join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid left outer join EB_Order o on t.autoID = o.parentID and rd.cItemOID = o.cItemID where ro.AutoID = " + id + " and ISNULL(ro.refund_id,'') <> '' and isnull(rd.bexchangeflag,0) = 0) b group by b.AutoID"
                            , cn, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockReadOnly, -1);
                        // Each row is one refund detail, with its requested quantity and the
                        // combined remaining quantity of every order line it matched.
                        while (!rn.EOF)
                        {
                            if (Convert.ToDecimal(rn.Fields["refund_num"].Value) > Convert.ToDecimal(rn.Fields["num"].Value))
                            {
                                throw new Exception(cRefundCode + "退货数量大于对应电商订单可退货数量，不能审核。");
                            }
                            rn.MoveNext();
                        }
                        // The quantity check is complete at this point. Every later step depends
                        // on it having passed.
                        rn.Close();
                        #endregion

                        #region 业务类型为销售：提前校验设置

                        // Stype stays empty unless the trade is a sales trade in the Effective
                        // state. Only that path passes it to EB_StockForModify and
                        // CommitOutQuantity.
                        string Stype = "";

                        // Only sales-type trades (iBizType "1") have stock reservations and
                        // postings to adjust.
                        if (iBizType == "1")
                        {
                            // A shipped trade has to be posted before its refund can be approved.
                            if (sysstatus == "ShipConfirm" && bTradePosted == "0")
                                throw new Exception(cRefundCode + "已发货的订单退货，请先执行订单过账操作。");

                            if (sysstatus == "Effective")
                            {
                                // The session id tags the rows that EB_StockForModify writes, so
                                // concurrent sessions do not pick up each other's rows. Stype
                                // stays empty when the trade is not Effective.
                                rg.Open("select @@spid sp_id", cn, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockReadOnly, -1);

                                // Example: session 57 gives spid_57. Both EB_StockForModify calls
                                // and CommitOutQuantity receive this same text.
                                Stype = "spid_" + rg.Fields["sp_id"].Value.ToString();

                                // rg is closed right away so that it can be reopened for the stock
                                // settings query further down.
                                rg.Close();

                                // This call with flags 1,1 runs before the allocation. The call
                                // with 0,1 further down runs after it, and CommitOutQuantity reads
                                // the difference under the same Stype. Keep the two calls in this
                                // order around EB_PROC_ExecRefundNum.
                                cn.Execute("exec EB_StockForModify  ' " + autoid + " ',1,1,'" + Stype + "'", out oRet, -1);
                            }
                        }
                        #endregion

                        #region 退货单金额/数量按比例分配退订单行金额/数量
                        // The procedure runs on the refund's own connection, inside the
                        // transaction that began above.
                        ADODB.Command cmd = new ADODB.Command();
                        cmd.ActiveConnection = cn;
                        // 0 is ADO's value for no command timeout, so a long allocation is not cut
                        // off.
                        cmd.CommandTimeout = 0;
                        cmd.CommandType = ADODB.CommandTypeEnum.adCmdStoredProc;
                        cmd.CommandText = "EB_PROC_ExecRefundNum";

                        // The procedure reports failure by setting ReturnMsg to 1. Any other value
                        // is taken as success.
                        ADODB.Parameter returnMsg = cmd.CreateParameter("ReturnMsg", ADODB.DataTypeEnum.adInteger, ADODB.ParameterDirectionEnum.adParamOutput, 256, 0);
                        // Unlike most statements in this method, the id reaches the procedure as
                        // an nvarchar parameter instead of spliced text.
                        ADODB.Parameter id2 = cmd.CreateParameter("id", ADODB.DataTypeEnum.adVarWChar, ADODB.ParameterDirectionEnum.adParamInput, 256, id);
                        // ADO passes stored procedure parameters by position unless named
                        // parameters are switched on, so the return message has to be appended
                        // first and the id second, following the procedure's order.
                        cmd.Parameters.Append(returnMsg);
                        cmd.Parameters.Append(id2);

                        // This call spreads the refund's quantities and amounts over the order
                        // lines and writes the EB_OrderRefundDelta rows that the delivery queries
                        // below read.
                        cmd.Execute(out oRet, Type.Missing, -1);
                        // The null check covers the case where the procedure leaves the output
                        // parameter unset. That case counts as success.
                        if (returnMsg.Value != null && returnMsg.Value.ToString() == "1")
                        {
                            // This exception stops the refund before any delivery or state update,
                            // and the catch rolls back the allocation as well.
                            throw new Exception(cRefundCode + "退货数量金额分配到电商订单行出错。");
                        }
                        #endregion

                        #region 业务类型为销售：退货审核时，如发货订单已生成发货单，则要执行回冲并从写订单是否已回冲标志
                        // The business type and state checks are repeated here because the
                        // allocation above has to run between the first EB_StockForModify call and
                        // the steps below.
                        if (iBizType == "1")//销售
                        {
                            if (sysstatus == "Effective")
                            {
                                // This recalculates the shipping-detail figures after the
                                // allocation and before the stock change is committed.
                                cn.Execute("exec eb_proc_updateshipdetail '" + id + "',1 ", out oRet, -1);

                                // This map holds only the settings that exist in AccInformation. A
                                // missing name is simply absent from the map passed to
                                // CommitOutQuantity.
                                Dictionary<string, bool> accMap = new Dictionary<string, bool>();
                                // These ST switches control how CommitOutQuantity treats zero and
                                // negative stock. Dictionary.Add throws on a repeated cName, and
                                // every cValue must convert to a bool.
                                rg.Open("select cName,cValue from AccInformation where cSysID = N'ST' and cName in("
                                     + "N'bAllowZero',N'bNormalOnCheck',N'bNormalOnDispatch',N'bNormalOnTransWay',N'bNormalOnTransOut',N'bTopLowByWh',N'bTopLowByVen'"
                                     + ",N'bBatchAllowZero',N'bBatchOnCheck',N'bBatchOnDispatch',N'bBatchOnTransWay',N'bBatchOnTransOut')",
                                     cn, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockReadOnly, -1);
                                // The loop copies each setting row into the map, one row per
                                // setting name.
                                rg.MoveFirst();
                                while (!rg.EOF)
                                {
                                    accMap.Add(rg.Fields["cName"].Value.ToString(), Convert.ToBoolean(rg.Fields["cValue"].Value));
                                    rg.MoveNext();
                                }
                                rg.Close();

                                cn.Execute("exec EB_StockForModify  ' " + autoid + " ',0,1,'" + Stype + "'", out oRet, -1);


                                // errTidMap is filled by CommitOutQuantity and keyed by trade
                                // autoid as text. The log statements below look up this trade's
                                // entry by autoid.
                                Dictionary<string, string> errTidMap = new Dictionary<string, string>();
                                // isTrue decides whether the batch continues. Problems with
                                // individual trades are reported through ErrTable and errTidMap.
                                bool isTrue = EBPubClass.CommitOutQuantity(false, ObjParam.User_Token, Stype, ref ErrTable,
                                    ref errTidMap, accMap, cn, null, null, null);

                                // This branch expects errTidMap to hold an entry for this trade's
                                // autoid. The message is stored both in EB_ErrLog and on the
                                // trade.
                                if (!string.IsNullOrEmpty(ErrTable))
                                {
                                    // The message is escaped by doubling single quotes before it
                                    // goes inside the N'' literal. The insert copies the trade's
                                    // tid from eb_trade and is stamped with the server time.
                                    string strCloseErrInfoLog = "insert into EB_ErrLog (tid, cErrLog, cAction, time) "
                                        + "select tid,N'" + errTidMap[autoid].Replace("'", "''") + "',N'退款审核',getdate() from eb_trade where autoid=" + autoid;
                                    strCloseErrInfoLog += ("update eb_trade set cApproveLog=N'" + errTidMap[autoid].Replace("'", "''") + "' where autoid=" + autoid + ";");
                                    // Both statements run as a single batch, inside the refund's
                                    // transaction.
                                    cn.Execute(strCloseErrInfoLog, out oRet, -1);
                                }

                                bool isSuccess = true;

                                // The generated name is spliced into the create, insert, exec and
                                // drop statements, so all four refer to the same table.
                                string ty = EBPubClass.CreateRanTableName("tradeid4refund", ObjParam.LoginInfo);

                                StringBuilder exeSql = new StringBuilder();
                                // usp_ebsaveinposition reads its trade ids from a table, so a
                                // one-row table holding this trade is created and dropped right
                                // after the call.
                                exeSql.Append("create table " + ty + "( [Autoid] bigint null);");
                                // autoid is written as a bare number literal, matching the bigint
                                // column created just above.
                                exeSql.Append("insert into " + ty + "(Autoid) values(" + autoid + ");");
                                cn.Execute(exeSql.ToString(), out oRet, -1);

                                // The procedure receives the table name as text and reads the
                                // trade ids from that table.
                                cn.Execute("exec usp_ebsaveinposition '" + ty + "', '0'", out oRet, -1);

                                // The table is dropped on the same connection, so the drop is part
                                // of this refund's transaction.
                                EBPubClass.DropTable(ty, cn);

                                // isSuccess is never set to false, so only isTrue decides here. A
                                // false result rolls back this refund and ends the whole batch at
                                // once.
                                if (!isTrue || !isSuccess)
                                {
                                    // The rollback undoes the allocation, the stock rows and the
                                    // logs written so far for this refund.
                                    cn.RollbackTrans();
                                    // The finally block still closes the connection before the
                                    // method returns. Refunds committed earlier in the batch stay
                                    // committed and stay counted in ConfirmCount.
                                    return false;
                                }
                            }
                        }
                        #endregion

                        #region 生成销售订单信息,发货单信息，发票信息

                        // These four recordsets hold the header, the order lines, the BOM children
                        // and the exchange rows. Each is copied into a DataTable below.
                        ADODB.Recordset r = new ADODB.RecordsetClass();

                        ADODB.Recordset rso = new ADODB.RecordsetClass();

                        ADODB.Recordset r2 = new ADODB.RecordsetClass();

                        ADODB.Recordset rd2 = new ADODB.RecordsetClass();

                        // This returns one header row per refund, combining the trade, its sales
                        // order and the original delivery's tax flag. Define adds the refund
                        // order's own custom fields when that setting is on.
                        string sqlex = "select distinct t.cshopid,t.tid,t.created,t.autoid,isnull(t.cShipCode,'') as cShipCode,isnull(t.seller_memo,'') as seller_memo,ISNULL(t.cFinAuditer,'') as cFinAuditer,d.bnottogoldtax,t.cTradeCode,ro.company_name,ro.sid,"
                            + Define + " so.* from EB_Trade t inner join SO_SOMain so on t.cSOID = so.ID left join dispatchlist d on d.cdlcode = isnull(t.cShipCode,'') left join EB_OrderRefundDelta delta on delta.itradeid=t.autoID left join EB_RefundOrder ro on ro.AutoID=delta.irefundid where  irefundid = " + id;
                        // Service and non-stock inventory (bInvType or IsService equal to 1) gets
                        // an empty warehouse on both the order side and the refund side. Each row
                        // also carries the line's delta quantity, fee and storage figures, and the
                        // e-commerce unit's rate as iebrate.
                        string sqleo = "select o.autoid as iorderid, o.cItemID, case when (isnull(i.bInvType,0)=1 or isnull(IsService,0)=1) then '' else o.cwhcode end as cwhcode, case when (isnull(i.bInvType,0)=1 or isnull(IsService,0)=1) then '' else delta.cwhcode end as crewhcode, delta.cbatch, isnull(delta.deltanum,0) as deltarefund_num, isnull(delta.deltafee,0) as deltarefund_fee,isnull(delta.deltastoragerefund,0) as deltastoragerefund, isnull(delta.deltastoragediscount,0) as deltastoragediscount, o.isPostFee, o.isDiscount, i.iGroupType, i.cGroupCode,u.ichangrate as iebrate," + Define2 + " sd.* from eb_orderrefunddelta delta "
                            + "left outer join EB_Order o on delta.iorderid = o.autoID left join eb_item ii with(nolock) on ii.oid = o.citemid  "
                            + "left join inventory i with(nolock) on ii.cInvCode = i.cInvCode "
                            + "left join eb_trade t on t.autoID=o.parentID ";

                        // Sales order lines are matched on inventory code and all ten free items.
                        // Only EB10 lines that are not BOM children and have a shipped quantity or
                        // shipped amount are used.
                        sqleo = sqleo + " inner join SO_SODetails sd on t.cSOID=sd.id and sd.cInvCode = i.cInvCode and isnull(sd.cfree1,'')=isnull(o.cfree1,'')and isnull(sd.cfree2,'')=isnull(o.cfree2,'')and isnull(sd.cfree3,'')=isnull(o.cfree3,'')and isnull(sd.cfree4,'')=isnull(o.cfree4,'')and isnull(sd.cfree5,'')=isnull(o.cfree5,'')and isnull(sd.cfree6,'')=isnull(o.cfree6,'')and isnull(sd.cfree7,'')=isnull(o.cfree7,'')and isnull(sd.cfree8,'')=isnull(o.cfree8,'')and isnull(sd.cfree9,'')=isnull(o.cfree9,'')and isnull(sd.cfree10,'')=isnull(o.cfree10,'') and sd.ccorvouchtype = N'EB10' and isnull(sd.cchildcode,N'') = N'' and (sd.iFHQuantity > 0 or isnull(sd.iFHMoney,0) <> 0) left join ComputationUnit u with(nolock) on u.cComunitCode = ii.cebunitid ";
                        // Only delta rows that found a matching sales order line are kept. A delta
                        // row with no EB10 line behind it produces no body row.
                        sqleo = sqleo + " where delta.irefundid =" + id + " and isnull(sd.AutoID,0) <> 0 ;";

                        // Each row is one BOM child line of the sales order. It carries the parent
                        // order line's id as parentid and the delta quantity of that parent line.
                        string sqleox = "select o.cwhcode, delta.cwhcode as crewhcode,delta.cbatch, i.iGroupType,i.cGroupCode,s.parentid,isnull(delta.deltanum,0) as deltarefund_num,sd.* from EB_Trade t inner join EB_Order o on t.autoid = o.parentid  left outer join EB_OrderRefundDelta delta on delta.iorderid = o.autoID left join eb_item ii with(nolock) on ii.oid = o.citemid  ";

                        sqleox = sqleox + "inner join EB_OrderSub s  on o.autoid = s.parentid ";

                        // These are the BOM child lines (cchildcode set) of the same sales order.
                        // They are later grouped by the order line they belong to.
                        sqleox = sqleox + "inner join SO_SODetails sd on t.cSOID=sd.id and s.autoID = sd.icorrowno and sd.ccorvouchtype = N'EB10' and isnull(sd.cchildcode,N'') <> N''  left join inventory i on sd.cInvCode = i.cInvCode and isnull(sd.cfree1,'')=isnull(ii.cfree1,'')and isnull(sd.cfree2,'')=isnull(ii.cfree2,'')and isnull(sd.cfree3,'')=isnull(ii.cfree3,'')and isnull(sd.cfree4,'')=isnull(ii.cfree4,'')and isnull(sd.cfree5,'')=isnull(ii.cfree5,'')and isnull(sd.cfree6,'')=isnull(ii.cfree6,'')and isnull(sd.cfree7,'')=isnull(ii.cfree7,'')and isnull(sd.cfree8,'')=isnull(ii.cfree8,'')and isnull(sd.cfree9,'')=isnull(ii.cfree9,'')and isnull(sd.cfree10,'')=isnull(ii.cfree10,'') ";
                        // The child rows are limited to order lines that carry a delta for this
                        // refund.
                        sqleox = sqleox + " where delta.irefundid  = " + id + " and isnull(sd.AutoID,0) <> 0 ;";

                        // reItemOID is the item id of the refund line named by exchangefromid. The
                        // exchange loop matches it against each order line's cItemID, and the unit
                        // and rate columns feed the unit conversion there.
                        string sqlex1 = "select ex.AutoID, ex.ParentID, ex.cItemOID,ex.cwhcode as crewhcode, ex.Refund_num, ex.Refund_fee, ex.exchangefromid,ex.cbatch, "
                            + "ex.cFree1, ex.cFree2, ex.cFree3, ex.cFree4, ex.cFree5, ex.cFree6, ex.cFree7, ex.cFree8, ex.cFree9, ex.cFree10, ex.cDefine22, ex.cDefine23, ex.cDefine24, ex.cDefine25, ex.cDefine26, ex.cDefine27, ex.cDefine28, ex.cDefine29, ex.cDefine30, ex.cDefine31, ex.cDefine32, ex.cDefine33, ex.cDefine34, ex.cDefine35, ex.cDefine36, ex.cDefine37, "
                            + "ii.cInvCode, ii.cInvName, i.cGroupCode, i.igrouptype, i.iTaxRate, i.bTrackSaleBill, ii.cUnitID, "
                            + "rd.cItemOID as reItemOID,ii.cebunitid,i.cSAComUnitCode,u.ichangrate as iebchangerate,u1.ichangrate as isachangrate "
                            + "from EB_RefundDetails ex "
                            + "left outer join EB_RefundDetails rd on ex.ParentID = rd.ParentID and ex.exchangefromid = rd.AutoID "
                            + "left outer join EB_Item ii on ex.cItemOID = ii.OID "
                            + "left outer join Inventory i on ii.cInvCode = i.cInvCode "
                            + "left join ComputationUnit u with(nolock) on u.cComunitCode = ii.cebunitid "
                            + "left join ComputationUnit u1 with(nolock) on u1.cComunitCode = i.cSAComUnitCode "
                            + "where ex.ParentID = " + id + " and ex.bexchangeflag = 1 and 1=2";

                        // All four queries run on the refund's connection and see the allocation
                        // that this transaction has written.
                        r.Open(sqlex, cn, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockReadOnly, -1);


                        rso.Open(sqleo, cn, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockReadOnly, -1);

                        r2.Open(sqleox, cn, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockReadOnly, -1);

                        rd2.Open(sqlex1, cn, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockReadOnly, -1);

                        // The data is copied into DataTables so that the recordsets can be closed
                        // before the voucher component starts using the connection.
                        DataTable dtE = ConvertRecordsetToDataTable(r);
                        DataTable dtEo = ConvertRecordsetToDataTable(rso);
                        DataTable dtSe = ConvertRecordsetToDataTable(r2);
                        DataTable dtEx = ConvertRecordsetToDataTable(rd2);

                        // The key is EB_OrderSub.parentid, which is an EB_Order autoid. An order
                        // line found here is written as a BOM parent followed by these child rows.
                        Dictionary<string, List<DataRow>> dtSEdetail = new Dictionary<string, List<DataRow>>();
                        // When no BOM children exist, the map stays empty and every order line is
                        // written as a plain row.
                        if (dtSe.Rows.Count > 0)
                        {
                            // EBPubClass.AsEnumerable supplies the rows so that LINQ can group
                            // them by the parent order line.
                            var parentNode = from result in EBPubClass.AsEnumerable(dtSe)
                                             group result by result["parentid"].ToString() into GroupSesub
                                             select GroupSesub;
                            foreach (var node in parentNode)
                            {
                                // Group keys are distinct, so Add never meets a duplicate key
                                // here.
                                dtSEdetail.Add(node.Key, node.ToList());
                            }
                        }
                        // rd2 stays open here, while its data has already been copied to dtEx.
                        rso.Close();
                        r.Close();
                        r2.Close();

                        // CS matches the sUseMode2 value set on the system object.
                        string strJsCall = "CS";
                        object SVSO;

                        // SVSO is the configured system object, passed as the last Init argument.
                        SVSO = sObjSystem;
                        if (dtE.Rows.Count > 0)
                        {
                            // Normal and installment sales use voucher type 10. Every other
                            // business type uses 16. When there is no header row, type 10 is used.
                            // This matches cvouchtype 05 and 06 on the head below.
                            if (dtE.Rows[0]["cbustype"].ToString() == "普通销售" || dtE.Rows[0]["cbustype"].ToString() == "分期收款")
                            {
                                object[] InitParams2 = new object[] { 10, objLogin, cn, strJsCall, SVSO };
                                Interaction.CallByName(objVoucherCO, "Init", CallType.Method, InitParams2);
                            }
                            else
                            {
                                //模式不一样
                                object[] InitParams2 = new object[] { 16, objLogin, cn, strJsCall, SVSO };
                                Interaction.CallByName(objVoucherCO, "Init", CallType.Method, InitParams2);
                            }
                            
                        }
                        else
                        {
                            // Without a header row, the refund either takes the no-delivery path
                            // below or fails with the missing sales order message. Type 10 is used
                            // here only so that a template can still be loaded.
                            object[] InitParams2 = new object[] { 10, objLogin, cn, strJsCall, SVSO };
                            Interaction.CallByName(objVoucherCO, "Init", CallType.Method, InitParams2);
                        }
                        // Date-valued custom fields are rewritten in this format before they go
                        // into the voucher.
                        string dateformat = "yyyy-MM-dd HH:mm:ss";
                        MSXML2.IXMLDOMDocument2 rsHead = new MSXML2.DOMDocumentClass();
                        MSXML2.IXMLDOMDocument2 rsBody = new MSXML2.DOMDocumentClass();
                        // HeadKey starts at 0 for the template call. It is later replaced with the
                        // dlid of the saved delivery.
                        object HeadKey = 0;
                        bool isReplace = false;
                        string strErrCode = string.Empty;
                        // The two XML documents are objects, so the component fills them in place.
                        // The caller reads the template rows from rsHead and rsBody afterwards.
                        object[] getHeadParams = new object[] { rsHead, rsBody, HeadKey, isReplace, strErrCode };

                        // This fills rsHead and rsBody with empty voucher templates. Rows appended
                        // under rs:data become the return delivery's head and lines.
                        Interaction.CallByName(objVoucherCO, "GetVoucherData", CallType.Method, getHeadParams);

                        #endregion

                        // No return delivery is created in three cases: a sales trade that is
                        // still Effective, a trade with no shipment code, or no sales-order lines
                        // to reverse. Only the refund states, holds, logs and audit stamp are
                        // updated.
                        if ((iBizType == "1" && sysstatus == "Effective") || cShipCode == "" || dtEo.Rows.Count == 0)
                        {
                            // cRefundState 2 marks a partial refund (quantity or amount still
                            // left). 3 marks a full refund. null marks no refund. Lines that sit
                            // on another refund still unaudited and unclosed are skipped so that
                            // refund can decide their state.
                            sbSql.Append("update EB_Order set cRefundState = 2 where ((ISNULL(refund_fee,0) <> 0 or ISNULL(refund_num,0) <> 0) and (isnull(num,0) > isnull(refund_num,0)  or abs(isnull(refund_fee,0)) < abs(isnull(payment,0)))) and autoID in (select distinct o.autoID from EB_Trade t  inner join EB_Order o on t.autoid = o.parentid inner join EB_RefundOrder ro on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID and rd.cItemOID = o.cItemID where ro.AutoID = " + id + ") and autoID not in(select distinct isnull(o.autoID,0) from EB_RefundOrder ro inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o on t.autoID = o.parentID and rd.cItemOID = o.cItemID where ISNULL(ro.cAuditer,'') = '' and ISNULL(ro.cCloser,'') = '' and ISNULL(rd.bExchangeFlag,0) = 0 and ro.autoid <> " + id + ");");
                            // Full refund means both tests hold: the refunded quantity equals the
                            // ordered quantity and the refunded amount equals the payment in
                            // absolute value.
                            sbSql.Append("update EB_Order set cRefundState = 3 where ((ISNULL(refund_fee,0) <> 0 or ISNULL(refund_num,0) <> 0) and (isnull(num,0) = isnull(refund_num,0)  and abs(isnull(refund_fee,0)) = abs(isnull(payment,0)))) and autoID in (select distinct o.autoID from EB_Trade t  inner join EB_Order o on t.autoid = o.parentid inner join EB_RefundOrder ro on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID and rd.cItemOID = o.cItemID where ro.AutoID = " + id + ") and autoID not in(select distinct isnull(o.autoID,0) from EB_RefundOrder ro inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o on t.autoID = o.parentID and rd.cItemOID = o.cItemID where ISNULL(ro.cAuditer,'') = '' and ISNULL(ro.cCloser,'') = '' and ISNULL(rd.bExchangeFlag,0) = 0 and ro.autoid <> " + id + ");");
                            // Lines whose refund figures went back to zero lose their refund
                            // state. They are subject to the same exclusion of lines held by
                            // another open refund.
                            sbSql.Append("update EB_Order set cRefundState = null where isnull(refund_num,0) = 0 and isnull(refund_fee,0) = 0 and autoID in (select distinct o.autoID from EB_Trade t  inner join EB_Order o on t.autoid = o.parentid inner join EB_RefundOrder ro on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID and rd.cItemOID = o.cItemID where ro.AutoID = " + id + ") and autoID not in (select distinct isnull(o.autoID,0) from EB_RefundOrder ro inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o on t.autoID = o.parentID and rd.cItemOID = o.cItemID where ISNULL(ro.cAuditer,'') = '' and ISNULL(ro.cCloser,'') = '' and ISNULL(rd.bExchangeFlag,0) = 0 and ro.autoid <> " + id + ");");
                            // The hold is released only when none of the trade's lines is still in
                            // refund state 1.
                            sbSql.Append("update EB_Trade set isHold = 0,iholdtype=null,cHoldReason = N'',o2o_status = null where autoID in (select distinct t.autoID from EB_RefundOrder ro inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid where ro.AutoID = " + id + ") and autoID not in (select distinct isnull(o.parentID,0) from EB_RefundOrder ro inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o on t.autoID = o.parentID where ro.AutoID = " + id + " and o.cRefundState = 1)");

                            // The three state updates run before the hold release in the same
                            // batch. A line that moves out of state 1 there therefore no longer
                            // blocks its trade's release.
                            cn.Execute(sbSql.ToString(), out oRet, -1);

                            // The procedure fills this table with the trades it closed. The table
                            // is copied into a log table and dropped further down.
                            string ctrademaintable = EBPubClass.CreateRanTableName("TradeCloseByRefund", ObjParam.LoginInfo);
                            // The user name is escaped by doubling quotes, and the id is passed as
                            // quoted text.
                            string tradeCloseSql = "exec EB_PROC_TradeCloseByRefund '" + ctrademaintable + "','" + id + "',N'" + ObjParam.LoginInfo.UserInfo.UserName.Replace("'", "''") + "'";

                            cn.Execute(tradeCloseSql, out oRet, -1);

                            object otemp;

                            //'更新日志
                            string sTable = EBPubClass.CreateWellTableName("logtable", ObjParam.LoginInfo);

                            // These are the trades whose hold was just released. Their ids are
                            // passed to the operation log as a select over this table.
                            string sSql2 = "select autoid into  " + sTable + " from eb_trade where autoID in (select distinct t.autoID from EB_RefundOrder ro inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid where ro.AutoID = " + id + ") and autoID not in (select distinct isnull(o.parentID,0) from EB_RefundOrder ro inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o on t.autoID = o.parentID where ro.AutoID = " + id + " and o.cRefundState = 1)";

                            // This select repeats the release condition after the updates have
                            // run, so it lists the trades whose hold was released.
                            cn.Execute(sSql2, out otemp, -1);

                            // The operation log receives SQL text that selects the ids from the
                            // table. The table name sits inside an N'' literal, and the user name
                            // is escaped.
                            sSql2 = @"exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + sTable + " ', '1', N'退款单审核-自动解挂', '" + ObjParam.LoginInfo.UserInfo.UserName.Replace("'", "''") + @"'; ";
                            cn.Execute(sSql2, out otemp, -1);

                            //解决库存锁的问题
                            string orderLockPos = EBPubClass.CreateWellTableName("logtable", ObjParam.LoginInfo);

                            // The closed trade ids are copied into another log table before the
                            // procedure's table is dropped, because the operation log reads them
                            // from the copy.
                            string orderdelSql = "select autoid into  " + orderLockPos + " from " + ctrademaintable;

                            cn.Execute(orderdelSql, out otemp, -1);

                            // The procedure's work table is dropped only after its ids have been
                            // copied.
                            orderdelSql = "drop table " + ctrademaintable;

                            cn.Execute(orderdelSql, out otemp, -1);

                            // This second log entry records the trades that
                            // EB_PROC_TradeCloseByRefund closed, read from the copied ids.
                            orderdelSql = @"exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + orderLockPos + " ', '1', N'退款单审核-自动关闭', '" + ObjParam.LoginInfo.UserInfo.UserName.Replace("'", "''") + "'";

                            cn.Execute(orderdelSql, out otemp, -1);

                            // The audit stamp is written last, after all state changes for this
                            // refund are in place.
                            cn.Execute("update EB_RefundOrder set cAuditer = N'" + ObjParam.LoginInfo.UserInfo.UserName.Replace("'", "''") + "',dAuditTime = GETDATE() where AutoID = " + id + ";", out oRet, -1);
                        }
                        else
                        {
                            #region 1、生成退款退货单

                            // bOverStock switches on the saveafterok flag on the head, both before
                            // Save and again before verification and closing.
                            bool bOverStock = EBPubClass.getSAAccInfomation("bOverStock");
                            // This flag ensures that only the first body row written sets the
                            // head's tax rate.
                            bool headTaxRateSet = false;
                            // dtEo cannot be empty at this point, because an empty one takes the
                            // branch above. In practice only a missing header row reaches this
                            // exception.
                            if (dtE.Rows.Count < 1 || dtEo.Rows.Count < 1)
                            {
                                throw new Exception(cRefundCode + "对应销售订单不存在，或者已经被卸载。");
                            }

                            // The header row is the single distinct row per refund. Every head
                            // attribute and each row's memo are read from it.
                            DataRow dre = dtE.Rows[0];

                            // The row element uses the z prefix of the template that
                            // GetVoucherData loaded.
                            MSXML2.IXMLDOMElement HeadItem = rsHead.createElement("z:row");
                            HeadItem.setAttribute("csvouchtype", "EB10");
                            // 05 goes with voucher type 10 and 06 goes with 16, matching the Init
                            // call above.
                            HeadItem.setAttribute("cvouchtype", dre["cbustype"].ToString() == "普通销售" || dre["cbustype"].ToString() == "分期收款" ? "05" : "06");
                            // The head is tied to the original sales order by its code. Each body
                            // row also carries that code and its line id.
                            HeadItem.setAttribute("csocode", dre["cSOCode"].ToString());
                            // The delivery date is the later of the operating date and the sales
                            // order's verify date, so the return is never dated before its order.
                            HeadItem.setAttribute("ddate", Convert.ToDateTime(ObjParam.LoginInfo.UserInfo.operDate).Date > Convert.ToDateTime(dre["dverifydate"]).Date ? ObjParam.LoginInfo.UserInfo.operDate : Convert.ToDateTime(dre["dverifydate"]).ToShortDateString());
                            HeadItem.setAttribute("cbustype", dre["cbustype"].ToString());
                            HeadItem.setAttribute("cstcode", dre["cSTcode"].ToString());
                            HeadItem.setAttribute("ccuscode", dre["ccuscode"].ToString());
                            HeadItem.setAttribute("ccusname", dre["ccusname"].ToString());
                            HeadItem.setAttribute("ccusperson", dre["ccusperson"].ToString());
                            HeadItem.setAttribute("ccuspersoncode", dre["ccuspersoncode"].ToString());
                            HeadItem.setAttribute("cdepcode", dre["cDepCode"].ToString());
                            HeadItem.setAttribute("cshipaddress", dre["ccusoaddress"].ToString());
                            HeadItem.setAttribute("caddcode", dre["caddcode"].ToString());
                            HeadItem.setAttribute("csccode", dre["cSCCode"].ToString());
                            HeadItem.setAttribute("cpersoncode", dre["cPersonCode"].ToString());
                            // The local currency with rate 1 makes the natural-currency amounts on
                            // every row equal to the original ones.
                            HeadItem.setAttribute("cexch_name", LocalCurrency);
                            HeadItem.setAttribute("iexchrate", "1");
                            // The current user is recorded as the maker, and the maker check stays
                            // on in the system object.
                            HeadItem.setAttribute("cmaker", ObjParam.LoginInfo.UserInfo.UserName);
                            HeadItem.setAttribute("cinvoicecompany", dre["cinvoicecompany"].ToString());
                            HeadItem.setAttribute("bmustbook", "0");
                            // The express number and the memo come from the refund order. They are
                            // empty when the left join found no refund row.
                            HeadItem.setAttribute("cebexpresscode", dre["sid"].ToString());
                            HeadItem.setAttribute("cmemo", dre["company_name"].ToString());
                            if (bDefineValueFromRefund)
                            {
                                HeadItem.setAttribute("cdefine1", dre["rcDefine1"].ToString());
                                HeadItem.setAttribute("cdefine2", dre["rcDefine2"].ToString());
                                HeadItem.setAttribute("cdefine3", dre["rcDefine3"].ToString());
                                // Convert.ToDateTime throws on text that is not a date. That
                                // exception fails this refund through the catch.
                                HeadItem.setAttribute("cdefine4", dre["rcDefine4"].ToString() == "" ? "" : Convert.ToDateTime(dre["rcDefine4"].ToString()).ToString(dateformat));
                                HeadItem.setAttribute("cdefine5", dre["rcDefine5"].ToString());
                                HeadItem.setAttribute("cdefine6", dre["rcDefine6"].ToString() == "" ? "" : Convert.ToDateTime(dre["rcDefine6"].ToString()).ToString(dateformat));
                                HeadItem.setAttribute("cdefine7", dre["rcDefine7"].ToString());
                                HeadItem.setAttribute("cdefine8", dre["rcDefine8"].ToString());
                                HeadItem.setAttribute("cdefine9", dre["rcDefine9"].ToString());
                                HeadItem.setAttribute("cdefine10", dre["rcDefine10"].ToString());
                                HeadItem.setAttribute("cdefine11", dre["rcDefine11"].ToString());
                                HeadItem.setAttribute("cdefine12", dre["rcDefine12"].ToString());
                                HeadItem.setAttribute("cdefine13", dre["rcDefine13"].ToString());
                                HeadItem.setAttribute("cdefine14", dre["rcDefine14"].ToString());
                                HeadItem.setAttribute("cdefine15", dre["rcDefine15"].ToString());
                                HeadItem.setAttribute("cdefine16", dre["rcDefine16"].ToString());
                            }
                            else
                            {
                                HeadItem.setAttribute("cdefine1", dre["cDefine1"].ToString());
                                HeadItem.setAttribute("cdefine2", dre["cDefine2"].ToString());
                                HeadItem.setAttribute("cdefine3", dre["cDefine3"].ToString());
                                // The same date conversion applies to the sales order's cDefine4
                                // and cDefine6 when the refund's values are not used.
                                HeadItem.setAttribute("cdefine4", dre["cDefine4"].ToString() == "" ? "" : Convert.ToDateTime(dre["cDefine4"].ToString()).ToString(dateformat));
                                HeadItem.setAttribute("cdefine5", dre["cDefine5"].ToString());
                                HeadItem.setAttribute("cdefine6", dre["cDefine6"].ToString() == "" ? "" : Convert.ToDateTime(dre["cDefine6"].ToString()).ToString(dateformat));
                                HeadItem.setAttribute("cdefine7", dre["cDefine7"].ToString());
                                HeadItem.setAttribute("cdefine8", dre["cDefine8"].ToString());
                                HeadItem.setAttribute("cdefine9", dre["cDefine9"].ToString());
                                HeadItem.setAttribute("cdefine10", dre["cDefine10"].ToString());
                                HeadItem.setAttribute("cdefine11", dre["cDefine11"].ToString());
                                HeadItem.setAttribute("cdefine12", dre["cDefine12"].ToString());
                                HeadItem.setAttribute("cdefine13", dre["cDefine13"].ToString());
                                HeadItem.setAttribute("cdefine14", dre["cDefine14"].ToString());
                                HeadItem.setAttribute("cdefine15", dre["cDefine15"].ToString());
                                HeadItem.setAttribute("cdefine16", dre["cDefine16"].ToString());
                            }

                            // Workflow control and the credit flag are both sent as 0 on the head.
                            HeadItem.setAttribute("iswfcontrolled", "0");
                            HeadItem.setAttribute("bcredit", "0");
                            // breturnflag 1 makes this a return delivery. Every quantity and
                            // amount on its lines is sent with a negative sign.
                            HeadItem.setAttribute("breturnflag", "1");
                            HeadItem.setAttribute("cebtrnumber", dre["cebtrnumber"].ToString());
                            HeadItem.setAttribute("cebbuyer", dre["cebbuyer"].ToString());
                            HeadItem.setAttribute("cebbuyernote", dre["cebbuyernote"].ToString());
                            HeadItem.setAttribute("ccontactname", dre["ccontactname"].ToString());
                            HeadItem.setAttribute("cebprovince", dre["cebprovince"].ToString());
                            HeadItem.setAttribute("cebcity", dre["cebcity"].ToString());
                            HeadItem.setAttribute("cebdistrict", dre["cebdistrict"].ToString());
                            HeadItem.setAttribute("cshipaddress", dre["ccusoaddress"].ToString());
                            HeadItem.setAttribute("cmobilephone", dre["cmobilephone"].ToString());
                            HeadItem.setAttribute("cinvoicecusname", dre["cinvoicecusname"].ToString());
                            // The flag comes from the original delivery through a left join on
                            // cShipCode, so it is empty when no delivery with that code exists.
                            HeadItem.setAttribute("bnottogoldtax", dre["bnottogoldtax"].ToString());
                            HeadItem.setAttribute("isale", "0");

                            if (bOverStock)
                                HeadItem.setAttribute("saveafterok", "1");

                            // The head row is appended under rs:data, where the component reads
                            // the head when saving.
                            MSXML2.IXMLDOMNode aNode = rsHead.selectSingleNode("//rs:data");
                            aNode.appendChild(HeadItem);
                            // isBody is reset for every body row below. It marks an amount-only
                            // adjustment row, which is never written as a BOM parent.
                            bool isBody = false;

                            // refundQty is only used by the exchange rows when their unit equals
                            // the e-commerce unit.
                            decimal refundQty = 0;
                            decimal execnum = 0, execfee = 0, cEbbuyFee = 0, refund_fee = 0, refund_num = 0;
                            // dtEhas holds the running quantity and amount per order line over the
                            // joined body rows. dtEdelta holds the real totals for comparison.
                            string sEbNo = "";
                            List<decimal> sebeforeexc = new List<decimal>();
                            Dictionary<string, List<decimal>> dtEhas = new Dictionary<string, List<decimal>>();
                            Dictionary<string, List<decimal>> dtEdelta = new Dictionary<string, List<decimal>>();

                            #region 记录订单手工优惠、运费退补在退货单中的数量及金额

                            ADODB.Recordset buyFeedRd = new ADODB.RecordsetClass();
                            // These are the total delta quantity and amount per order line for
                            // this refund. The loop below compares a running total of the joined
                            // rows against them.
                            buyFeedRd.Open("select sum(deltanum)sumDeltaNum, sum(deltafee)sumDeltaFee,iorderid from eb_orderrefunddelta where irefundid = " + id + " group by iorderid", cn, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockReadOnly, -1);
                            while (!buyFeedRd.EOF)
                            {
                                List<decimal> sebefore = new List<decimal>();
                                // sEbNo is the order line's autoid as text, the same key form as
                                // the iorderid column in dtEo.
                                sEbNo = buyFeedRd.Fields["iorderid"].Value.ToString();
                                // cEbbuyFee holds the summed delta quantity, and execfee holds the
                                // summed delta fee for the order line.
                                cEbbuyFee = Convert.ToDecimal(buyFeedRd.Fields["sumDeltaNum"].Value.ToString());
                                execfee = Convert.ToDecimal(buyFeedRd.Fields["sumDeltaFee"].Value.ToString());

                                sebefore.Add(cEbbuyFee);
                                sebefore.Add(execfee);

                                // The query groups by iorderid, so each order line appears once,
                                // and this guard keeps the first pair.
                                if (!dtEdelta.ContainsKey(sEbNo))
                                {
                                    dtEdelta.Add(sEbNo, sebefore);
                                }
                                buyFeedRd.MoveNext();
                            }
                            buyFeedRd.Close();

                            #endregion

                            // Each joined delta row can become one body row, followed by its BOM
                            // children and any exchange rows.
                            foreach (DataRow drd in dtEo.Rows)
                            {
                                // k numbers the body rows. Child and exchange rows take the
                                // following numbers.
                                k += 1;
                                if (headTaxRateSet == false)
                                {
                                    // The head takes its tax rate from the first body row only.
                                    HeadItem.setAttribute("itaxrate", drd["itaxrate"].ToString());
                                    headTaxRateSet = true;
                                }

                                // Both values are the delta figures for this joined row, in the
                                // order line's own unit, before any conversion.
                                refund_fee = Convert.ToDecimal(drd["deltarefund_fee"].ToString());
                                refund_num = Convert.ToDecimal(drd["deltarefund_num"].ToString());

                                // The first row of an order line seeds the running totals. Later
                                // rows for the same line add to them.
                                string sEborderno = drd["iorderid"].ToString();
                                if (!dtEhas.ContainsKey(sEborderno))
                                {
                                    sebeforeexc = new List<decimal>();
                                    sebeforeexc.Add(refund_num);
                                    sebeforeexc.Add(refund_fee);
                                    dtEhas.Add(sEborderno, sebeforeexc);
                                }
                                else
                                {
                                    dtEhas[sEborderno][0] += refund_num;
                                    dtEhas[sEborderno][1] += refund_fee;
                                }
                                //累加退款的数量跟金额加起来小于等于退补的是不用传的
                                if (dtEdelta.ContainsKey(sEborderno))
                                {
                                    execnum = dtEhas[sEborderno][0] ;
                                    execfee = dtEhas[sEborderno][1];
                                    // A delta row can come back more than once when the join
                                    // matches several sales-order lines. Once the running total
                                    // passes the real delta, the extra rows are skipped. Example:
                                    // delta 2 units / 100 repeated twice gives 2/100, then 4/200,
                                    // so the second row is skipped.
                                    if (execnum > dtEdelta[sEborderno][0] || execfee > dtEdelta[sEborderno][1])//判断是否除去退补就没有回传了
                                    {
                                        // A skipped row writes nothing, but its running totals
                                        // stay added, so every later duplicate is skipped as well.
                                        continue;
                                    }
                                }
                                // Any group type other than 0 is multiplied by iebrate. For type 0
                                // the quantity stays as it is.
                                if (drd["igrouptype"].ToString() != "0")
                                {
                                    // Grouped-unit inventory is converted to the base unit before
                                    // it goes into the voucher. Example: 2 at rate 12 becomes 24.
                                    refund_num = refund_num * Convert.ToDecimal(drd["iebrate"]); //转换成销售需要传入基本单位的数量
                                }

                                // TaxPrice holds the line's tax rate in percent. A NULL rate
                                // counts as 0, which leaves the whole refund fee untaxed.
                                if (drd["itaxrate"] != null && !Convert.IsDBNull(drd["itaxrate"]))
                                    TaxPrice = Convert.ToDecimal(drd["itaxrate"]); else TaxPrice = 0;
                                // The tax is taken out of a tax-inclusive amount. Example: 113 at
                                // 13% gives 113 × 13 / 113 = 13.00 tax, leaving 100 net.
                                taxmoney = Math.Round(refund_fee * (TaxPrice / (100 + TaxPrice)), 2);

                                // The net amount is whatever remains after the rounded tax, so net
                                // plus tax always equals the refund fee.
                                notaxmoney = refund_fee - taxmoney;

                                MSXML2.IXMLDOMElement codeItems = rsBody.createElement("z:row");
                                // A NULL factory code is sent as an empty string so that the
                                // attribute is always present.
                                codeItems.setAttribute("cfactorycode", drd["cFactoryCode"] == null || drd["cFactoryCode"] == DBNull.Value ? "" : drd["cFactoryCode"].ToString());
                                codeItems.setAttribute("bsaleprice", "1"); //含税单价可修改
                                codeItems.setAttribute("cinvcode", drd["cInvCode"].ToString());
                                codeItems.setAttribute("cinvname", drd["cInvName"].ToString());
                                codeItems.setAttribute("igrouptype", drd["igrouptype"].ToString());
                                codeItems.setAttribute("cgroupcode", drd["cgroupcode"].ToString());
                                codeItems.setAttribute("cunitid", drd["cUnitID"].ToString());
                                // The conversion rate is copied from the sales order line and is
                                // used below to derive the auxiliary quantity.
                                codeItems.setAttribute("iinvexchrate", drd["iinvexchrate"].ToString()); // 辅计量
                                codeItems.setAttribute("itaxrate", TaxPrice.ToString());     // 税率
                                // Unit prices below divide by refund_num, so they are only
                                // computed in this branch, where refund_num is greater than 0.
                                if (refund_num > 0)
                                {
                                    // The refund's own warehouse wins. The order's warehouse is
                                    // the fallback.
                                    codeItems.setAttribute("cwhcode", (drd["crewhcode"].ToString() == "" ? drd["cwhcode"].ToString() : drd["crewhcode"].ToString()));
                                    // The batch comes from the delta row. An empty batch skips the
                                    // stock date lookup.
                                    codeItems.setAttribute("cbatch", drd["cbatch"].ToString());
                                    if (drd["cbatch"].ToString() != "")
                                    {
                                        // The batch's validity and mass dates are copied from
                                        // current stock so the returned batch carries the same
                                        // dates.
                                        string sSql = "select  dvdate,dmdate,dexpirationdate,cexpirationdate,cmassunit,imassdate,iexpiratdatecalcu from CurrentStock   where cwhcode = '" + codeItems.getAttribute("cwhcode").ToString().Replace("'", "''") + "' and  cinvcode ='" + drd["cinvcode"].ToString().Replace("'", "''") + "'  and cbatch ='" + drd["cbatch"].ToString().Replace("'", "''") + "'  ";
                                        ADODB.Recordset rs = new ADODB.RecordsetClass();
                                        rs.Open(sSql, cn, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockReadOnly, -1);
                                        // Only the first matching stock row is read. When none
                                        // matches, the row carries no batch dates.
                                        if (!rs.BOF && !rs.EOF)
                                        {
                                            if (rs.Fields["dvdate"].Value.ToString() != "")
                                            {
                                                // The date part is passed, so no time of day reaches
                                                // the voucher.
                                                codeItems.setAttribute("dvdate", Convert.ToDateTime(rs.Fields["dvdate"].Value.ToString()).Date);
                                            }
                                            if (rs.Fields["dmdate"].Value.ToString() != "")
                                            {
                                                codeItems.setAttribute("dmdate", Convert.ToDateTime(rs.Fields["dmdate"].Value.ToString()).Date);
                                            }
                                            if (rs.Fields["cexpirationdate"].Value.ToString() != "")
                                            {
                                                codeItems.setAttribute("cexpirationdate", rs.Fields["cexpirationdate"].Value.ToString());
                                            }
                                            if (rs.Fields["dexpirationdate"].Value.ToString() != "")
                                            {
                                                codeItems.setAttribute("dexpirationdate", Convert.ToDateTime(rs.Fields["dexpirationdate"].Value.ToString()).Date);
                                            }
                                            if (rs.Fields["cmassunit"].Value.ToString() != "")
                                            {
                                                codeItems.setAttribute("cmassunit", rs.Fields["cmassunit"].Value.ToString());
                                            }
                                            if (rs.Fields["iexpiratdatecalcu"].Value.ToString() != "")
                                            {
                                                codeItems.setAttribute("iexpiratdatecalcu", rs.Fields["iexpiratdatecalcu"].Value.ToString());
                                            }
                                            if (rs.Fields["imassdate"].Value.ToString() != "")
                                            {
                                                codeItems.setAttribute("imassdate", rs.Fields["imassdate"].Value.ToString());
                                            }
                                        }
                                        rs.Close();
                                    }
                                    codeItems.setAttribute("itb", "正常");
                                    // A row with quantity is never an adjustment, so it may become
                                    // a BOM parent below.
                                    isBody = false;
                                    // Example: a converted refund of 24 is sent as −24.
                                    codeItems.setAttribute("iquantity", (0 - refund_num).ToString());
                                    // The auxiliary quantity is the negated base quantity divided
                                    // by the conversion rate. Example: 24 at rate 12 gives −2.
                                    if (drd["inum"].ToString() != "" && drd["iinvexchrate"].ToString() != "")
                                        codeItems.setAttribute("inum", (0 - refund_num / Convert.ToDecimal(drd["iinvexchrate"])).ToString());
                                    // The quoted price is copied unchanged from the sales order
                                    // line and used for the discount figures.
                                    codeItems.setAttribute("iquotedprice", Convert.ToDecimal(drd["iquotedprice"]).ToString());
                                    // Unit prices stay positive while the totals are negative.
                                    // Example: 226 for 2 units at 13% gives tax 26 and net 200, so
                                    // iunitprice is 100, itaxunitprice 113, imoney −200, itax −26
                                    // and isum −226.
                                    codeItems.setAttribute("iunitprice", (notaxmoney / refund_num).ToString());
                                    codeItems.setAttribute("itaxunitprice", (refund_fee / refund_num).ToString());
                                    codeItems.setAttribute("imoney", (0 - notaxmoney).ToString());
                                    codeItems.setAttribute("itax", (0 - taxmoney).ToString());
                                    codeItems.setAttribute("isum", (0 - refund_fee).ToString());
                                    // The discount is the quoted value minus the refunded amount.
                                    // Example: 3 at 50 with 120 refunded gives 150 − 120 = 30.
                                    codeItems.setAttribute("idiscount", (Convert.ToDecimal(drd["iquotedprice"]) * refund_num - refund_fee).ToString());
                                    // The natural-currency columns repeat the original amounts,
                                    // because the head rate is 1.
                                    codeItems.setAttribute("inatunitprice", (notaxmoney / refund_num).ToString());
                                    codeItems.setAttribute("inatmoney", (0 - notaxmoney).ToString());
                                    codeItems.setAttribute("inattax", (0 - taxmoney).ToString());
                                    codeItems.setAttribute("inatsum", (0 - refund_fee).ToString());
                                    codeItems.setAttribute("inatdiscount", (Convert.ToDecimal(drd["iquotedprice"]) * refund_num - refund_fee).ToString());
                                    // A zero quoted price would divide by zero, so kl is fixed at
                                    // 100.
                                    if (Convert.ToDecimal(drd["iquotedprice"]) == 0)
                                    {
                                        codeItems.setAttribute("kl", "100");
                                    }
                                    else
                                    {
                                        // kl is the refunded amount as a percentage of the quoted
                                        // value. Example: 120 × 100 / 150 = 80.
                                        codeItems.setAttribute("kl", (refund_fee == 0 ? "0" : (refund_fee * 100 / (Convert.ToDecimal(drd["iquotedprice"]) * refund_num)).ToString()));

                                    }
                                 
                                    // kl2 is copied from the sales order line as it stands.
                                    codeItems.setAttribute("kl2", Convert.ToDecimal(drd["kl2"]).ToString());
                                }
                                else if (refund_num == 0)
                                {
                                    // Postage and discount lines stay normal rows. Any other
                                    // zero-quantity line is an amount-only adjustment (退补). Either
                                    // way it carries no warehouse, quantity or unit price.
                                    if (drd["isPostFee"].ToString() == "1" || drd["isDiscount"].ToString() == "1")
                                    {
                                        // Postage and discount lines keep the normal type and may
                                        // still become BOM parents when they have children.
                                        codeItems.setAttribute("itb", "正常");
                                        isBody = false;
                                    }
                                    else
                                    {
                                        codeItems.setAttribute("itb", "退补");
                                        isBody = true;
                                    }

                                    // With no quantity, the row has no warehouse, so it does not
                                    // move stock. Only the money figures carry the refund.
                                    codeItems.setAttribute("cwhcode", "");
                                    codeItems.setAttribute("iquantity", "0");
                                    if (drd["inum"].ToString() != "")
                                        codeItems.setAttribute("inum", "0");
                                    codeItems.setAttribute("iquotedprice", Convert.ToDecimal(drd["iquotedprice"]).ToString());
                                    codeItems.setAttribute("iunitprice", "0");
                                    codeItems.setAttribute("itaxunitprice", "0");
                                    // The negated net, tax and total amounts still come from the
                                    // refund fee, so an amount-only refund reverses money without
                                    // quantity.
                                    codeItems.setAttribute("imoney", (0 - notaxmoney).ToString());
                                    codeItems.setAttribute("itax", (0 - taxmoney).ToString());
                                    codeItems.setAttribute("isum", (0 - refund_fee).ToString());
                                    codeItems.setAttribute("idiscount", "0");
                                    codeItems.setAttribute("inatunitprice", "0");
                                    codeItems.setAttribute("inatmoney", (0 - notaxmoney).ToString());
                                    codeItems.setAttribute("inattax", (0 - taxmoney).ToString());
                                    codeItems.setAttribute("inatsum", (0 - refund_fee).ToString());
                                    codeItems.setAttribute("inatdiscount", "0");
                                    // No ratio can be computed without a quantity, so the sales
                                    // line's own kl is kept.
                                    codeItems.setAttribute("kl", Convert.ToDecimal(drd["kl"]).ToString());
                                    codeItems.setAttribute("kl2", Convert.ToDecimal(drd["kl2"]).ToString());
                                }
                                // The free items are copied from the sales order line so that the
                                // return row matches its stock dimensions.
                                codeItems.setAttribute("cfree1", drd["cFree1"].ToString());
                                codeItems.setAttribute("cfree2", drd["cFree2"].ToString());
                                codeItems.setAttribute("cfree3", drd["cFree3"].ToString());
                                codeItems.setAttribute("cfree4", drd["cFree4"].ToString());
                                codeItems.setAttribute("cfree5", drd["cFree5"].ToString());
                                codeItems.setAttribute("cfree6", drd["cFree6"].ToString());
                                codeItems.setAttribute("cfree7", drd["cFree7"].ToString());
                                codeItems.setAttribute("cfree8", drd["cFree8"].ToString());
                                codeItems.setAttribute("cfree9", drd["cFree9"].ToString());
                                codeItems.setAttribute("cfree10", drd["cFree10"].ToString());
                                if (bDefineValueFromRefund)
                                {
                                    codeItems.setAttribute("cdefine22", drd["rcDefine22"].ToString());
                                    codeItems.setAttribute("cdefine23", drd["rcDefine23"].ToString());
                                    codeItems.setAttribute("cdefine24", drd["rcDefine24"].ToString());
                                    codeItems.setAttribute("cdefine25", drd["rcDefine25"].ToString());
                                    codeItems.setAttribute("cdefine26", drd["rcDefine26"].ToString());
                                    codeItems.setAttribute("cdefine27", drd["rcDefine27"].ToString());
                                    codeItems.setAttribute("cdefine28", drd["rcDefine28"].ToString());
                                    codeItems.setAttribute("cdefine29", drd["rcDefine29"].ToString());
                                    codeItems.setAttribute("cdefine30", drd["rcDefine30"].ToString());
                                    codeItems.setAttribute("cdefine31", drd["rcDefine31"].ToString());
                                    codeItems.setAttribute("cdefine32", drd["rcDefine32"].ToString());
                                    codeItems.setAttribute("cdefine33", drd["rcDefine33"].ToString());
                                    codeItems.setAttribute("cdefine34", drd["rcDefine34"].ToString());
                                    codeItems.setAttribute("cdefine35", drd["rcDefine35"].ToString());
                                    // When the refund's custom fields are used, the two date
                                    // fields are reformatted, and non-date text fails the refund.
                                    codeItems.setAttribute("cdefine36", drd["rcDefine36"].ToString() == "" ? "" : Convert.ToDateTime(drd["rcDefine36"]).ToString(dateformat));
                                    codeItems.setAttribute("cdefine37", drd["rcDefine37"].ToString() == "" ? "" : Convert.ToDateTime(drd["rcDefine37"]).ToString(dateformat));
                                }
                                else
                                {
                                    codeItems.setAttribute("cdefine22", drd["cDefine22"].ToString());
                                    codeItems.setAttribute("cdefine23", drd["cDefine23"].ToString());
                                    codeItems.setAttribute("cdefine24", drd["cDefine24"].ToString());
                                    codeItems.setAttribute("cdefine25", drd["cDefine25"].ToString());
                                    codeItems.setAttribute("cdefine26", drd["cDefine26"].ToString());
                                    codeItems.setAttribute("cdefine27", drd["cDefine27"].ToString());
                                    codeItems.setAttribute("cdefine28", drd["cDefine28"].ToString());
                                    codeItems.setAttribute("cdefine29", drd["cDefine29"].ToString());
                                    codeItems.setAttribute("cdefine30", drd["cDefine30"].ToString());
                                    codeItems.setAttribute("cdefine31", drd["cDefine31"].ToString());
                                    codeItems.setAttribute("cdefine32", drd["cDefine32"].ToString());
                                    codeItems.setAttribute("cdefine33", drd["cDefine33"].ToString());
                                    codeItems.setAttribute("cdefine34", drd["cDefine34"].ToString());
                                    codeItems.setAttribute("cdefine35", drd["cDefine35"].ToString());
                                    codeItems.setAttribute("cdefine36", drd["cDefine36"].ToString() == "" ? "" : Convert.ToDateTime(drd["cDefine36"]).ToString(dateformat));
                                    codeItems.setAttribute("cdefine37", drd["cDefine37"].ToString() == "" ? "" : Convert.ToDateTime(drd["cDefine37"]).ToString(dateformat));
                                }

                                // These four attributes tie the row to its sales order line. The
                                // pairing query after verification matches return and original
                                // lines on isosid.
                                codeItems.setAttribute("cordercode", drd["cSOCode"].ToString());
                                codeItems.setAttribute("csocode", drd["cSOCode"].ToString());
                                codeItems.setAttribute("isosid", drd["iSOsID"].ToString());
                                codeItems.setAttribute("iorderrowno", drd["iRowNo"].ToString());
                                // Every row carries the trade's seller memo from the header row.
                                codeItems.setAttribute("memo", dre["seller_memo"].ToString());
                                codeItems.setAttribute("editprop", "A");
                                // k is also what child and exchange rows continue from, so numbers
                                // follow the order in which rows are appended.
                                codeItems.setAttribute("irowno", k.ToString());
                                // The gift flag is copied from the sales order line.
                                codeItems.setAttribute("bgift", drd["bgift"].ToString());


                                // The retail settlement figure is sent negated: the storage refund
                                // minus the storage discount, with the sign reversed.
                                codeItems.setAttribute("fretailsettleamount", (decimal.Zero - (Convert.ToDecimal(drd["deltastoragerefund"]) - Convert.ToDecimal(drd["deltastoragediscount"]))));


                                codeItems.setAttribute("bqaneedcheck", bInvNeedQMCheck(objLogin, drd["cInvCode"].ToString(), dre["ccuscode"].ToString()));

                                // The empty-string test keeps Convert.ToInt32 away from a NULL
                                // demand type.
                                if (drd["idemandtype"].ToString() != "" && Convert.ToInt32(drd["idemandtype"]) == 4)
                                {
                                    codeItems.setAttribute("idemandtype", "4");
                                    // Both the demand code and the demand id take the sales line's
                                    // demand code.
                                    codeItems.setAttribute("cdemandmemo", "电商订单交易编号");
                                    codeItems.setAttribute("cdemandcode", drd["cdemandcode"].ToString());
                                    codeItems.setAttribute("cdemandid", drd["cdemandcode"].ToString());
                                }

                                // Adjustment rows, and order lines without BOM children, go out as
                                // plain rows. Otherwise the row becomes a BOM parent with no
                                // warehouse, followed by its child rows.
                                if (isBody || !dtSEdetail.ContainsKey(drd["iOrderID"].ToString()))
                                {
                                    // A plain row is sent with calculation type 1 and is not a BOM
                                    // parent.
                                    codeItems.setAttribute("icalctype", "1");
                                    codeItems.setAttribute("bptomodel", "否");
                                    MSXML2.IXMLDOMNode bNewXMl = rsBody.selectSingleNode("//rs:data");
                                    bNewXMl.appendChild(codeItems);
                                }
                                else
                                {
                                    // The parent row is sent with calculation type 0. Its children
                                    // below also use 0.
                                    codeItems.setAttribute("icalctype", "0");
                                    codeItems.setAttribute("bptomodel", "是");
                                    codeItems.setAttribute("cwhcode", "");
                                    // The parent code is copied from the sales order line so that
                                    // the children are read as belonging to this row.
                                    codeItems.setAttribute("cparentcode", drd["cparentcode"].ToString());
                                    MSXML2.IXMLDOMNode bNewXMl = rsBody.selectSingleNode("//rs:data");
                                    bNewXMl.appendChild(codeItems);

                                    // childQty is recomputed for each child from the parent's
                                    // converted refund quantity.
                                    decimal childQty = Decimal.Zero;

                                    // Every child of the order line is written, each with the next
                                    // row number, directly after its parent.
                                    foreach (DataRow dr in dtSEdetail[drd["iOrderID"].ToString()])
                                    {
                                        k += 1;
                                        MSXML2.IXMLDOMElement codeItems2 = rsBody.createElement("z:row");
                                        codeItems2.setAttribute("cfactorycode", dr["cFactoryCode"] == null || dr["cFactoryCode"] == DBNull.Value ? "" : dr["cFactoryCode"].ToString());
                                        codeItems2.setAttribute("icalctype", "0");
                                        codeItems2.setAttribute("bptomodel", "否");
                                        codeItems2.setAttribute("cchildcode", dr["cchildcode"].ToString());
                                        // fchildqty is the per-unit quantity used for the child
                                        // quantity below. fchildrate is copied as it stands.
                                        codeItems2.setAttribute("fchildqty", dr["fchildqty"].ToString());
                                        codeItems2.setAttribute("fchildrate", dr["fchildrate"].ToString());

                                        // The child quantity is the parent refund times the
                                        // per-unit child quantity, negated. Example: 2 × 3 gives
                                        // −6.
                                        childQty = 0 - refund_num * Convert.ToDecimal(dr["fchildqty"]);

                                        codeItems2.setAttribute("bsaleprice", "1"); //含税单价可修改
                                        codeItems2.setAttribute("cinvcode", dr["cInvCode"].ToString());
                                        codeItems2.setAttribute("cinvname", dr["cInvName"].ToString());
                                        // The same rule as the parent: the refund's warehouse
                                        // wins, and the order's warehouse is the fallback.
                                        codeItems2.setAttribute("cwhcode", dr["crewhcode"].ToString() == "" ? dr["cwhcode"].ToString() : dr["crewhcode"].ToString());
                                        codeItems2.setAttribute("igrouptype", dr["igrouptype"].ToString());
                                        codeItems2.setAttribute("cgroupcode", dr["cgroupcode"].ToString());

                                        codeItems2.setAttribute("iquantity", childQty.ToString());
                                        // The auxiliary quantity is derived only when the line has
                                        // one and a rate exists.
                                        if (dr["inum"].ToString() != "" && dr["iinvexchrate"].ToString() != "")
                                            codeItems2.setAttribute("inum", (childQty / Convert.ToDecimal(dr["iinvexchrate"])).ToString());
                                        codeItems2.setAttribute("cunitid", dr["cUnitID"].ToString());
                                        codeItems2.setAttribute("iinvexchrate", dr["iinvexchrate"].ToString());
                                        codeItems2.setAttribute("itaxrate", Convert.ToDecimal(dr["itaxrate"]).ToString());
                                        // Children carry quantity only. Every money figure stays
                                        // on the parent row, and kl is fixed at 100 because there
                                        // is no discount to show.
                                        codeItems2.setAttribute("iquotedprice", "0");
                                        codeItems2.setAttribute("iunitprice", "0");
                                        codeItems2.setAttribute("itaxunitprice", "0");
                                        codeItems2.setAttribute("imoney", "0");
                                        codeItems2.setAttribute("itax", "0");
                                        codeItems2.setAttribute("isum", "0");
                                        codeItems2.setAttribute("idiscount", "0");
                                        codeItems2.setAttribute("inatunitprice", "0");
                                        codeItems2.setAttribute("inatmoney", "0");
                                        codeItems2.setAttribute("inattax", "0");
                                        codeItems2.setAttribute("inatsum", "0");
                                        codeItems2.setAttribute("inatdiscount", "0");
                                        codeItems2.setAttribute("kl", "100");
                                        codeItems2.setAttribute("kl2", Convert.ToDecimal(dr["kl2"]).ToString());
                                        codeItems2.setAttribute("cfree1", dr["cFree1"].ToString());
                                        codeItems2.setAttribute("cfree2", dr["cFree2"].ToString());
                                        codeItems2.setAttribute("cfree3", dr["cFree3"].ToString());
                                        codeItems2.setAttribute("cfree4", dr["cFree4"].ToString());
                                        codeItems2.setAttribute("cfree5", dr["cFree5"].ToString());
                                        codeItems2.setAttribute("cfree6", dr["cFree6"].ToString());
                                        codeItems2.setAttribute("cfree7", dr["cFree7"].ToString());
                                        codeItems2.setAttribute("cfree8", dr["cFree8"].ToString());
                                        codeItems2.setAttribute("cfree9", dr["cFree9"].ToString());
                                        codeItems2.setAttribute("cfree10", dr["cFree10"].ToString());
                                        // Child custom fields always come from the sales order
                                        // line, because the child query has no refund-side
                                        // columns.
                                        codeItems2.setAttribute("cdefine22", dr["cDefine22"].ToString());
                                        codeItems2.setAttribute("cdefine23", dr["cDefine23"].ToString());
                                        codeItems2.setAttribute("cdefine24", dr["cDefine24"].ToString());
                                        codeItems2.setAttribute("cdefine25", dr["cDefine25"].ToString());
                                        codeItems2.setAttribute("cdefine26", dr["cDefine26"].ToString());
                                        codeItems2.setAttribute("cdefine27", dr["cDefine27"].ToString());
                                        codeItems2.setAttribute("cdefine28", dr["cDefine28"].ToString());
                                        codeItems2.setAttribute("cdefine29", dr["cDefine29"].ToString());
                                        codeItems2.setAttribute("cdefine30", dr["cDefine30"].ToString());
                                        codeItems2.setAttribute("cdefine31", dr["cDefine31"].ToString());
                                        codeItems2.setAttribute("cdefine32", dr["cDefine32"].ToString());
                                        codeItems2.setAttribute("cdefine33", dr["cDefine33"].ToString());
                                        codeItems2.setAttribute("cdefine34", dr["cDefine34"].ToString());
                                        codeItems2.setAttribute("cdefine35", dr["cDefine35"].ToString());
                                        codeItems2.setAttribute("cdefine36", dr["cDefine36"].ToString() == "" ? "" : Convert.ToDateTime(dr["cDefine36"]).ToString(dateformat));
                                        codeItems2.setAttribute("cdefine37", dr["cDefine37"].ToString() == "" ? "" : Convert.ToDateTime(dr["cDefine37"]).ToString(dateformat));
                                        // Children are linked to their own sales order lines,
                                        // which lets the pairing query find them as well.
                                        codeItems2.setAttribute("cordercode", dr["cSOCode"].ToString());
                                        codeItems2.setAttribute("csocode", dr["cSOCode"].ToString());
                                        codeItems2.setAttribute("isosid", dr["iSOsID"].ToString());
                                        codeItems2.setAttribute("iorderrowno", dr["iRowNo"].ToString());
                                        codeItems2.setAttribute("editprop", "A");
                                        codeItems2.setAttribute("irowno", k.ToString());
                                        codeItems2.setAttribute("bgift", dr["bgift"].ToString());
                                        codeItems2.setAttribute("bqaneedcheck", bInvNeedQMCheck(objLogin, dr["cInvCode"].ToString(), dre["ccuscode"].ToString()));

                                        // Here a NULL demand type is tested directly before the
                                        // conversion.
                                        if (dr["idemandtype"] != DBNull.Value && Convert.ToInt32(dr["idemandtype"]) == 4)
                                        {
                                            codeItems2.setAttribute("idemandtype", "4");
                                            codeItems2.setAttribute("cdemandmemo", "电商订单交易编号");
                                            codeItems2.setAttribute("cdemandcode", dr["cdemandcode"].ToString());
                                            codeItems2.setAttribute("cdemandid", dr["cdemandcode"].ToString());
                                        }

                                        // Children are appended right after their parent, so
                                        // parent and children form one contiguous block of rows.
                                        MSXML2.IXMLDOMNode bNewXMl1 = rsBody.selectSingleNode("//rs:data");
                                        bNewXMl1.appendChild(codeItems2);
                                    }
                                }
                                //exchenge
                                for (int dtDelIndex = dtEx.Rows.Count - 1; dtDelIndex >= 0; dtDelIndex--)
                                {
                                    DataRow dr = dtEx.Rows[dtDelIndex];

                                    // An exchange row follows the order line whose item it
                                    // replaces.
                                    if (dr["reItemOID"].ToString() == drd["cItemID"].ToString())
                                    {
                                        k += 1;
                                        MSXML2.IXMLDOMElement codeItems2 = rsBody.createElement("z:row");
                                        codeItems2.setAttribute("bsaleprice", "1"); //含税单价可修改
                                        codeItems2.setAttribute("cinvcode", dr["cInvCode"].ToString());
                                        codeItems2.setAttribute("cinvname", dr["cInvName"].ToString());
                                        codeItems2.setAttribute("igrouptype", dr["igrouptype"].ToString());
                                        codeItems2.setAttribute("cgroupcode", dr["cgroupcode"].ToString());

                                        // Unit handling depends on the group type: 0 sends the
                                        // quantity with rate 0, 1 converts between the sales unit
                                        // and the e-commerce unit, and any other value sends the
                                        // quantity with rate 1.
                                        if (dr["igrouptype"].ToString() == "0")
                                        {
                                            codeItems2.setAttribute("iinvexchrate", "0");
                                            codeItems2.setAttribute("iquantity", dr["refund_num"].ToString());
                                        }
                                        else if (dr["igrouptype"].ToString() == "1")
                                        {
                                            if (dr["cunitid"].ToString() == dr["cebunitid"].ToString()) //使用退货单单位
                                            {
                                                //取销售对应单位
                                                refundQty = Convert.ToDecimal(dr["refund_num"]);
                                                codeItems2.setAttribute("cunitid", dr["cSAComUnitCode"].ToString());
                                                codeItems2.setAttribute("iinvexchrate", dr["isachangrate"].ToString());
                                                codeItems2.setAttribute("iquantity", dr["refund_num"].ToString());
                                                codeItems2.setAttribute("inum", (refundQty/ Convert.ToDecimal(dr["isachangrate"])).ToString()); 
                                            }
                                            else
                                            {
                                                // Example: 2 in the e-commerce unit at rate 12 gives
                                                // inum 2 and iquantity 24.
                                                codeItems2.setAttribute("cunitid", dr["cebunitid"].ToString());
                                                codeItems2.setAttribute("iinvexchrate", dr["iebchangerate"].ToString());
                                                codeItems2.setAttribute("inum", dr["refund_num"].ToString());
                                                codeItems2.setAttribute("iquantity", (Convert.ToDecimal(dr["refund_num"])*Convert.ToDecimal(dr["iebchangerate"])).ToString());
                                            }
                                        }
                                        else
                                        {
                                            codeItems2.setAttribute("iinvexchrate", "1");
                                            codeItems2.setAttribute("inum", dr["refund_num"].ToString());
                                            codeItems2.setAttribute("cunitid", dr["cebunitid"].ToString());
                                            codeItems2.setAttribute("iquantity", dr["refund_num"].ToString());
                                        }
                                        // Unlike the returned lines, exchange quantities are not
                                        // negated and the row type stays normal.
                                        codeItems2.setAttribute("itaxrate", dr["iTaxRate"].ToString());
                                        codeItems2.setAttribute("itb", "正常");


                                        //获取仓库信息
                                        codeItems2.setAttribute("cwhcode", dr["crewhcode"].ToString() == "" ? drd["cwhcode"].ToString() : dr["crewhcode"].ToString());
                                        codeItems2.setAttribute("cbatch", dr["cbatch"].ToString());

                                        if (drd["cbatch"].ToString() != "")
                                        {

                                            string sSql = "select  dvdate,dmdate,dexpirationdate,cexpirationdate,cmassunit,imassdate,iexpiratdatecalcu from CurrentStock   where cwhcode = '" + codeItems2.getAttribute("cwhcode").ToString().Replace("'", "''") + "' and  cinvcode ='" + drd["cinvcode"].ToString().Replace("'", "''") + "'  and cbatch ='" + drd["cbatch"].ToString().Replace("'", "''") + "'  ";
                                            ADODB.Recordset rs = new ADODB.RecordsetClass();
                                            rs.Open(sSql, cn, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockReadOnly, -1);
                                            if (!rs.BOF && !rs.EOF)
                                            {
                                                if (rs.Fields["dvdate"].Value.ToString() != "")
                                                {
                                                    codeItems2.setAttribute("dvdate", Convert.ToDateTime(rs.Fields["dvdate"].Value.ToString()).Date);
                                                }
                                                if (rs.Fields["dmdate"].Value.ToString() != "")
                                                {
                                                    codeItems2.setAttribute("dmdate", Convert.ToDateTime(rs.Fields["dmdate"].Value.ToString()).Date);
                                                }
                                                if (rs.Fields["cexpirationdate"].Value.ToString() != "")
                                                {
                                                    codeItems2.setAttribute("cexpirationdate", rs.Fields["cexpirationdate"].Value.ToString());
                                                }
                                                if (rs.Fields["dexpirationdate"].Value.ToString() != "")
                                                {
                                                    codeItems2.setAttribute("dexpirationdate", Convert.ToDateTime(rs.Fields["dexpirationdate"].Value.ToString()).Date);
                                                }
                                                if (rs.Fields["cmassunit"].Value.ToString() != "")
                                                {
                                                    codeItems2.setAttribute("cmassunit", rs.Fields["cmassunit"].Value.ToString());
                                                }
                                                if (rs.Fields["iexpiratdatecalcu"].Value.ToString() != "")
                                                {
                                                    codeItems2.setAttribute("iexpiratdatecalcu", rs.Fields["iexpiratdatecalcu"].Value.ToString());
                                                }
                                                if (rs.Fields["imassdate"].Value.ToString() != "")
                                                {
                                                    codeItems2.setAttribute("imassdate", rs.Fields["imassdate"].Value.ToString());
                                                }
                                            }
                                            rs.Close();
                                        }
                                        // Exchange rows carry no money. Every price and amount
                                        // column is sent as 0.
                                        codeItems2.setAttribute("iquotedprice", "0");
                                        codeItems2.setAttribute("iunitprice", "0");
                                        codeItems2.setAttribute("itaxunitprice", "0");
                                        codeItems2.setAttribute("imoney", "0");
                                        codeItems2.setAttribute("itax", "0");
                                        codeItems2.setAttribute("isum", "0");
                                        codeItems2.setAttribute("idiscount", "0");
                                        codeItems2.setAttribute("inatunitprice", "0");
                                        codeItems2.setAttribute("inatmoney", "0");
                                        codeItems2.setAttribute("inattax", "0");
                                        codeItems2.setAttribute("inatsum", "0");
                                        codeItems2.setAttribute("inatdiscount", "0");
                                        codeItems2.setAttribute("cfree1", dr["cFree1"].ToString());
                                        codeItems2.setAttribute("cfree2", dr["cFree2"].ToString());
                                        codeItems2.setAttribute("cfree3", dr["cFree3"].ToString());
                                        codeItems2.setAttribute("cfree4", dr["cFree4"].ToString());
                                        codeItems2.setAttribute("cfree5", dr["cFree5"].ToString());
                                        codeItems2.setAttribute("cfree6", dr["cFree6"].ToString());
                                        codeItems2.setAttribute("cfree7", dr["cFree7"].ToString());
                                        codeItems2.setAttribute("cfree8", dr["cFree8"].ToString());
                                        codeItems2.setAttribute("cfree9", dr["cFree9"].ToString());
                                        codeItems2.setAttribute("cfree10", dr["cFree10"].ToString());
                                        codeItems2.setAttribute("cdefine22", dr["cDefine22"].ToString());
                                        codeItems2.setAttribute("cdefine23", dr["cDefine23"].ToString());
                                        codeItems2.setAttribute("cdefine24", dr["cDefine24"].ToString());
                                        codeItems2.setAttribute("cdefine25", dr["cDefine25"].ToString());
                                        codeItems2.setAttribute("cdefine26", dr["cDefine26"].ToString());
                                        codeItems2.setAttribute("cdefine27", dr["cDefine27"].ToString());
                                        codeItems2.setAttribute("cdefine28", dr["cDefine28"].ToString());
                                        codeItems2.setAttribute("cdefine29", dr["cDefine29"].ToString());
                                        codeItems2.setAttribute("cdefine30", dr["cDefine30"].ToString());
                                        codeItems2.setAttribute("cdefine31", dr["cDefine31"].ToString());
                                        codeItems2.setAttribute("cdefine32", dr["cDefine32"].ToString());
                                        codeItems2.setAttribute("cdefine33", dr["cDefine33"].ToString());
                                        codeItems2.setAttribute("cdefine34", dr["cDefine34"].ToString());
                                        codeItems2.setAttribute("cdefine35", dr["cDefine35"].ToString());
                                        codeItems2.setAttribute("cdefine36", dr["cDefine36"].ToString() == "" ? "" : Convert.ToDateTime(dr["cDefine36"]).ToString(dateformat));
                                        codeItems2.setAttribute("cdefine37", dr["cDefine37"].ToString() == "" ? "" : Convert.ToDateTime(dr["cDefine37"]).ToString(dateformat));
                                        // Exchange rows are not tied to any sales order line, so
                                        // the pairing query never matches them.
                                        codeItems2.setAttribute("cordercode", "");
                                        codeItems2.setAttribute("csocode", "");
                                        codeItems2.setAttribute("isosid", "");
                                        codeItems2.setAttribute("iorderrowno", "");
                                        codeItems2.setAttribute("memo", dre["seller_memo"].ToString());
                                        codeItems2.setAttribute("editprop", "A");
                                        codeItems2.setAttribute("irowno", k.ToString());
                                        // Exchange rows are always sent as plain rows, never as
                                        // BOM parents, and never as gifts.
                                        codeItems2.setAttribute("icalctype", "1");
                                        codeItems2.setAttribute("bptomodel", "否");
                                        codeItems2.setAttribute("bgift", "0");
                                        codeItems2.setAttribute("bqaneedcheck", bInvNeedQMCheck(objLogin, dr["cInvCode"].ToString(), dre["ccuscode"].ToString()));
                                        //判断一下订单是否带入需求跟踪号
                                        if (dr["bTrackSaleBill"].ToString() != null && Convert.ToBoolean(dr["bTrackSaleBill"]))
                                        {
                                            // This lookup goes through SqlDB rather than cn, so it
                                            // runs outside the refund's ADODB session.
                                            string demandCode = SelsaRo.U8.EB.BusinessDB.EBPubClass.GetAccInfoStr("cDemandCode", null, null);
                                            string s = "SELECT cRClassCode,cRClassName from AA_RequirementClass where cRClassCode=N'" + (demandCode == null ? null : demandCode.Replace("'", "''")) + "'";
                                            SqlDataReader rds = SqlDB.ExecuteReader(s);
                                            // When the configured demand class exists, its name
                                            // and code become the row's demand memo and code.
                                            if (rds.Read())
                                            {
                                                codeItems2.setAttribute("idemandtype", "4");
                                                codeItems2.setAttribute("cdemandmemo", rds["cRClassName"].ToString());
                                                codeItems2.setAttribute("cdemandcode", rds["cRClassCode"].ToString());
                                                rds.Close();
                                            }
                                            else
                                            {
                                                // The reader is closed on both paths before anything
                                                // else runs.
                                                rds.Close();
                                                //检查需求跟踪表
                                                //参数4：需求跟踪日期  如果单据表头时间是空，则需求跟踪日期输入最大的日期
                                                string demandDate = "";

                                                // When the trade has no creation time, the latest
                                                // possible date is used as the demand-tracking date.
                                                demandDate = (dre["created"].ToString() == "" ? "'9999-12-31'" : Convert.ToDateTime(dre["created"]).ToString(dateformat));
                                                // A non-empty warning from the demand check fails
                                                // the whole refund.
                                                string warn = CheckAddDemandArc(dre["tid"].ToString(), "电商订单交易编号", demandDate, objLogin);
                                                if (warn != null && warn != "")
                                                {
                                                    throw new Exception(warn);
                                                }

                                                // The trade's tid becomes the demand code when the
                                                // class lookup fails but the check passes.
                                                codeItems2.setAttribute("idemandtype", "4");
                                                codeItems2.setAttribute("cdemandmemo", "电商订单交易编号");
                                                codeItems2.setAttribute("cdemandcode", dre["tid"].ToString());
                                            }
                                        }

                                        MSXML2.IXMLDOMNode bNewXMl2 = rsBody.selectSingleNode("//rs:data");
                                        bNewXMl2.appendChild(codeItems2);
                                        // The matched row is removed so that a later order line
                                        // cannot pick it up again.
                                        dtEx.Rows.Remove(dtEx.Rows[dtDelIndex]);
                                        // The loop stops early once every exchange row has been
                                        // written.
                                        if (dtEx.Rows.Count <= 0)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }

                            #endregion

                            // The last two arguments of Save are passed as 0 and a placeholder
                            // object.
                            object objSaveErr = new object();
                            object[] SaveParams = { rsHead, rsBody, 0, objSaveErr };
                            // Save returns an empty string on success. Any text it returns is an
                            // error message: the detail part after "，详细错误如下" is cut off, and any
                            // credit-limit entries are appended.
                            string voucherMsg = (string)Interaction.CallByName(objVoucherCO, "Save", CallType.Method, SaveParams);
                            if (voucherMsg != null && voucherMsg != "")
                            {
                                // For a batch-selection message, the empty bracketed voucher label
                                // is removed from the text.
                                if (voucherMsg.IndexOf("请选择批次") > 0)
                                    voucherMsg = voucherMsg.Replace("退货单[]", "");
                                string sumsghead = voucherMsg;
                                // Split always returns at least one element, so o[0] is the text
                                // before the first marker, or the whole message when there is
                                // none.
                                string[] o = System.Text.RegularExpressions.Regex.Split(sumsghead, "，详细错误如下", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                                if (o.Length > 0)
                                {
                                    sumsghead = o[0];
                                }
                                // After a failed Save, rsHead can carry credit error nodes. Each
                                // one appends its cname and unpay values to the message.
                                if (rsHead.selectNodes("//error/credit") != null && rsHead.selectNodes("//error/credit").length > 0)
                                {
                                    for (int m = 0; m <= rsHead.selectNodes("//error/credit").length - 1; m++)
                                    {
                                        sumsghead = sumsghead + rsHead.selectNodes("//error/credit").get_item(m).attributes.getNamedItem("cname").nodeValue + rsHead.selectNodes("//error/credit").get_item(m).attributes.getNamedItem("unpay").nodeValue.ToString();
                                    }
                                }
                                // Credit-date errors are appended in the same way, after the
                                // credit errors.
                                if (rsHead.selectNodes("//error/creditdate") != null && rsHead.selectNodes("//error/creditdate").length > 0)
                                {
                                    for (int m = 0; m <= rsHead.selectNodes("//error/creditdate").length - 1; m++)
                                    {
                                        sumsghead = sumsghead + rsHead.selectNodes("//error/creditdate").get_item(m).attributes.getNamedItem("cname").nodeValue + rsHead.selectNodes("//error/creditdate").get_item(m).attributes.getNamedItem("unpay").nodeValue.ToString();
                                    }
                                }
                                // The throw sends the combined message to the catch, which rolls
                                // back everything, including the saved delivery.
                                throw new Exception(sumsghead);
                            }
                            // Verify is passed as true to VerifyVouch together with the saved
                            // head.
                            bool Verify = true;

                            if (bOverStock)
                            {
                                // The head row is read again from rsHead after Save, and
                                // saveafterok is set on it before verification.
                                HeadItem = (MSXML2.IXMLDOMElement)rsHead.getElementsByTagName("z:row").get_item(0);
                                HeadItem.setAttribute("saveafterok", "1");
                            }

                            object[] VerifyParams = { rsHead, Verify };
                            // Verification uses the same conventions: an empty string means
                            // success, and any text is thrown as the error.
                            voucherMsg = (string)Interaction.CallByName(objVoucherCO, "VerifyVouch", CallType.Method, VerifyParams);
                            // Verification messages are cut at the same marker and extended with
                            // the same credit nodes as the Save message.
                            if (voucherMsg != null && voucherMsg != "")
                            {
                                string[] o = System.Text.RegularExpressions.Regex.Split(voucherMsg, "，详细错误如下", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                                if (o.Length > 0)
                                {
                                    voucherMsg = o[0];
                                }
                                string sumsghead = voucherMsg;
                                if (rsHead.selectNodes("//error/credit") != null && rsHead.selectNodes("//error/credit").length > 0)
                                {
                                    for (int m = 0; m <= rsHead.selectNodes("//error/credit").length - 1; m++)
                                    {
                                        sumsghead = sumsghead + rsHead.selectNodes("//error/credit").get_item(m).attributes.getNamedItem("cname").nodeValue + rsHead.selectNodes("//error/credit").get_item(m).attributes.getNamedItem("unpay").nodeValue.ToString();
                                    }
                                }
                                if (rsHead.selectNodes("//error/creditdate") != null && rsHead.selectNodes("//error/creditdate").length > 0)
                                {
                                    for (int m = 0; m <= rsHead.selectNodes("//error/creditdate").length - 1; m++)
                                    {
                                        sumsghead = sumsghead + rsHead.selectNodes("//error/creditdate").get_item(m).attributes.getNamedItem("cname").nodeValue + rsHead.selectNodes("//error/creditdate").get_item(m).attributes.getNamedItem("unpay").nodeValue.ToString();
                                    }
                                }
                                throw new Exception(sumsghead);
                            }


                            // dlid is the id of the return delivery that was just saved.
                            HeadKey = rsHead.getElementsByTagName("z:row").get_item(0).attributes.getNamedItem("dlid").text;

                            // This pairs each original delivery line that has not been shipped out
                            // or settled with a line on the new return delivery for the same
                            // sales-order line, of equal and opposite quantity and sum. Both lines
                            // of each pair are closed.
                            string dsql = "select dsf.idlsid as dsfid,dst.idlsid as dstid,df.dlid as dfid,dt.dlid as dtid from so_sodetails sd";
                            // Only original lines with no outbound quantity and no settlement
                            // quantity or amount qualify for pairing.
                            dsql = dsql + " inner join dispatchlists dsf on dsf.isosid = sd.isosid and isnull(dsf.fOutQuantity,0) = 0 and isnull(dsf.iSettleNum ,0) = 0 and isnull(dsf.iSettleQuantity ,0) = 0";
                            // The original side is limited to non-return deliveries.
                            dsql = dsql + " inner join dispatchlist df on df.dlid = dsf.dlid and df.bReturnFlag = 0";
                            // Example: an original line of 5 units and 500 pairs with a return
                            // line of −5 and −500 on the same sales order line.
                            dsql = dsql + " inner join dispatchlists dst on dst.isosid = sd.isosid and isnull(dsf.iQuantity,0) = isnull(-dst.iQuantity,0) and isnull(dsf.iSum,0) = isnull(-dst.iSum,0)";
                            // HeadKey holds the saved dlid text and is spliced in as a number.
                            dsql = dsql + " inner join dispatchlist dt on dt.dlid = dst.dlid and dt.bReturnFlag = 1 where dt.dlid = " + HeadKey.ToString();
                            ADODB.Recordset rdc = new ADODB.RecordsetClass();
                            rdc.Open(dsql, cn, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockReadOnly, -1);

                            // The rows are copied so that the recordset can be closed before
                            // OrderClose runs on the same connection.
                            DataTable dispatchT = ConvertRecordsetToDataTable(rdc);
                            rdc.Close();
                            if (dispatchT != null && dispatchT.Rows.Count > 0)
                            {
                                // isSucess and nowid go to OrderClose together with the head
                                // document.
                                bool isSucess = true;
                                int nowid = 0;
                                object Vid = new object();
                                // The original delivery is loaded into its own document, so rsHead
                                // keeps the return delivery.
                                MSXML2.IXMLDOMDocument2 odd = new MSXML2.DOMDocumentClass();
                                foreach (DataRow dr in dispatchT.Rows)
                                {

                                    // The return line is closed first, on rsHead. The original
                                    // delivery is then loaded into a separate document and its
                                    // line is closed. Any message from either call aborts the
                                    // refund.
                                    Vid = HeadKey;
                                    // dstid is the return delivery's line, and it is closed first.
                                    nowid = Convert.ToInt32(dr["dstid"]);
                                    object[] headeja = new object[] { rsHead, Vid };
                                    // The return head is reloaded on every pass, so each
                                    // OrderClose works on a freshly loaded head.
                                    Interaction.CallByName(objVoucherCO, "GetVoucherDataHead", CallType.Method, headeja);
                                    // saveafterok is set again on the reloaded head whenever
                                    // bOverStock is on.
                                    if (bOverStock)
                                    {
                                        HeadItem = (MSXML2.IXMLDOMElement)rsHead.getElementsByTagName("z:row").get_item(0);
                                        HeadItem.setAttribute("saveafterok", "1");
                                    }

                                    object[] Params = new object[] { rsHead, isSucess, nowid };
                                    voucherMsg = (string)Interaction.CallByName(objVoucherCO, "OrderClose", CallType.Method, Params);
                                    if (voucherMsg != null && voucherMsg != "")
                                    {
                                        string[] o = System.Text.RegularExpressions.Regex.Split(voucherMsg, "，详细错误如下", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                                        if (o.Length > 0)
                                        {
                                            voucherMsg = o[0];
                                        }
                                        string sumsghead = voucherMsg;
                                        throw new Exception(sumsghead);
                                    }
                                    // dsfid and dfid name the original delivery's line and head
                                    // for the second close.
                                    nowid = Convert.ToInt32(dr["dsfid"]);
                                    Vid = dr["dfid"];
                                    object[] headeja1 = new object[] { odd, Vid };
                                    // The original delivery's head is loaded into the separate
                                    // document before its line is closed.
                                    Interaction.CallByName(objVoucherCO, "GetVoucherDataHead", CallType.Method, headeja1);
                                    object[] Params1 = new object[] { odd, isSucess, nowid };
                                    voucherMsg = (string)Interaction.CallByName(objVoucherCO, "OrderClose", CallType.Method, Params1);
                                    if (voucherMsg != null && voucherMsg != "")
                                    {
                                        string[] o = System.Text.RegularExpressions.Regex.Split(voucherMsg, "，详细错误如下", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                                        if (o.Length > 0)
                                        {
                                            voucherMsg = o[0];
                                        }
                                        string sumsghead = voucherMsg;
                                        throw new Exception(sumsghead);
                                    }
                                }
                            }
                            ADODB.Recordset cdlcodeRd = new ADODB.RecordsetClass();
                            // The delivery code is stored on the refund order together with the
                            // audit stamp.
                            cdlcodeRd.Open("select cdlcode from dispatchlist where dlid = '" + HeadKey + "'", cn, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockReadOnly, -1);
                            string cdlCode = "";
                            if (cdlcodeRd != null)
                                cdlCode = cdlcodeRd.Fields["cdlcode"].Value.ToString();
                            else
                                cdlCode = rsHead.getElementsByTagName("z:row").get_item(0).attributes.getNamedItem("cdlcode").text;
                            // The code is read before the state updates, because the audit
                            // statement below stores it.
                            cdlcodeRd.Close();

                            // These are the same state, hold and log updates as the no-delivery
                            // branch. Here the audit update also records cDlCode.
                            sbSql.Append("update EB_Order set cRefundState = 2 where ((ISNULL(refund_fee,0) <> 0 or ISNULL(refund_num,0) <> 0) and (isnull(num,0) > isnull(refund_num,0)  or abs(isnull(refund_fee,0)) < abs(isnull(payment,0)))) and autoID in (select distinct o.autoID from EB_Trade t  inner join EB_Order o on t.autoid = o.parentid inner join EB_RefundOrder ro on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID and rd.cItemOID = o.cItemID where ro.AutoID = " + id + ") and autoID not in(select distinct isnull(o.autoID,0) from EB_RefundOrder ro inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o on t.autoID = o.parentID and rd.cItemOID = o.cItemID where ISNULL(ro.cAuditer,'') = '' and ISNULL(ro.cCloser,'') = '' and ISNULL(rd.bExchangeFlag,0) = 0 and ro.autoid <> " + id + ");");
                            sbSql.Append("update EB_Order set cRefundState = 3 where ((ISNULL(refund_fee,0) <> 0 or ISNULL(refund_num,0) <> 0) and (isnull(num,0) = isnull(refund_num,0)  and abs(isnull(refund_fee,0)) = abs(isnull(payment,0)))) and autoID in (select distinct o.autoID from EB_Trade t  inner join EB_Order o on t.autoid = o.parentid inner join EB_RefundOrder ro on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID and rd.cItemOID = o.cItemID where ro.AutoID = " + id + ") and autoID not in(select distinct isnull(o.autoID,0) from EB_RefundOrder ro inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o on t.autoID = o.parentID and rd.cItemOID = o.cItemID where ISNULL(ro.cAuditer,'') = '' and ISNULL(ro.cCloser,'') = '' and ISNULL(rd.bExchangeFlag,0) = 0 and ro.autoid <> " + id + ");");
                            sbSql.Append("update EB_Order set cRefundState = null where isnull(refund_num,0) = 0 and isnull(refund_fee,0) = 0 and autoID in (select distinct o.autoID from EB_Trade t  inner join EB_Order o on t.autoid = o.parentid inner join EB_RefundOrder ro on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID and rd.cItemOID = o.cItemID where ro.AutoID = " + id + ") and autoID not in (select distinct isnull(o.autoID,0) from EB_RefundOrder ro inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o on t.autoID = o.parentID and rd.cItemOID = o.cItemID where ISNULL(ro.cAuditer,'') = '' and ISNULL(ro.cCloser,'') = '' and ISNULL(rd.bExchangeFlag,0) = 0 and ro.autoid <> " + id + ");");
                            sbSql.Append("update EB_Trade set isHold = 0,cHoldReason = N'',o2o_status = null where autoID in (select distinct t.autoID from EB_RefundOrder ro inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid where ro.AutoID = " + id + ") and autoID not in (select distinct isnull(o.parentID,0) from EB_RefundOrder ro inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o on t.autoID = o.parentID where ro.AutoID = " + id + " and o.cRefundState = 1)");
                            // The delivery code and the user name are escaped before being stored
                            // together with the audit time.
                            sbSql.Append("update EB_RefundOrder set cDlCode = N'"+ cdlCode.Replace("'", "''") + "',cAuditer = N'" + ObjParam.LoginInfo.UserInfo.UserName.Replace("'", "''") + "',dAuditTime = GETDATE() where AutoID = " + id + ";");

                            // The state updates, the hold release and the audit stamp run as one
                            // batch, after the delivery has been saved, verified and paired.
                            cn.Execute(sbSql.ToString(), out oRet, -1);

                            // As in the no-delivery branch, the procedure fills a generated table
                            // with the trades it closed, and the table is copied, dropped and
                            // logged.
                            string ctrademaintable = EBPubClass.CreateRanTableName("TradeCloseByRefund", ObjParam.LoginInfo);
                            string tradeCloseSql = "exec EB_PROC_TradeCloseByRefund '" + ctrademaintable + "','" + id + "',N'" + ObjParam.LoginInfo.UserInfo.UserName.Replace("'", "''") + "'";

                            cn.Execute(tradeCloseSql, out oRet, -1);

                            object otemp;

                            //'更新日志
                            string sTable = EBPubClass.CreateWellTableName("logtable", ObjParam.LoginInfo);

                            // This lists the trades whose hold the batch above released, for the
                            // unhold log entry.
                            string sSql2 = "select autoid into  " + sTable + " from eb_trade where autoID in (select distinct t.autoID from EB_RefundOrder ro inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid where ro.AutoID = " + id + ") and autoID not in (select distinct isnull(o.parentID,0) from EB_RefundOrder ro inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o on t.autoID = o.parentID where ro.AutoID = " + id + " and o.cRefundState = 1)";

                            cn.Execute(sSql2, out otemp, -1);

                            sSql2 = @"exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + sTable + " ', '1', N'退款单审核-自动解挂', '" + ObjParam.LoginInfo.UserInfo.UserName.Replace("'", "''") + @"'; ";
                            cn.Execute(sSql2, out otemp, -1);

                            //解决库存锁的问题
                            string orderLockPos = EBPubClass.CreateWellTableName("logtable", ObjParam.LoginInfo);

                            // The closed trade ids are copied before the procedure's table is
                            // dropped.
                            string orderdelSql = "select autoid into  " + orderLockPos + " from " + ctrademaintable;

                            cn.Execute(orderdelSql, out otemp, -1);

                            orderdelSql = "drop table " + ctrademaintable;

                            cn.Execute(orderdelSql, out otemp, -1);

                            // The close log entry reads the copied ids, so it does not depend on
                            // the dropped table.
                            orderdelSql = @"exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + orderLockPos + " ', '1', N'退款单审核-自动关闭', '" + ObjParam.LoginInfo.UserInfo.UserName.Replace("'", "''") + "'";

                            cn.Execute(orderdelSql, out otemp, -1);
                        }

                        #region 更新会员积分明细
                        // Member-point details are written only when the natural-date setting
                        // above is present, and only for trades with a member id.
                        if (YCancleNatureDate)
                        {
                            // The component is created for each refund that reaches this step.
                            Interop.U8VMInterface.clsEBClass v = new Interop.U8VMInterface.clsEBClass();

                            object oDelete;
                            // strProcedure, sTable and sErrInfo are passed by ref, so the call can
                            // change any of them.
                            string strProcedure = "3";
                            string sErrInfo = "";
                            // The temporary table name is built from the login, and the select
                            // into below creates the table.
                            string sTable = EBPubClass.CreateTempTableName(objLogin);

                            // The refund fee becomes both the purchase amount and the points basis
                            // for this refund.
                            cn.Execute("select distinct refundCode as ctradecode,o.tid,p.cebplatform,o.cshopid,imemberid as unionedmemberid,getdate() as ddate,isnull(o.refund_fee,0) as fbuymoney ,isnull(o.refund_fee,0) as fcalcmoney into " + sTable + " from eb_refundorder o inner join eb_shop p on p.oid = o.cshopid inner join eb_trade t on t.tid = o.tid and t.cshopid = o.cshopid  where isnull(t.imemberid,0) > 0 and  o.autoid = " + id + " and isnull(refundCode,'') <> ''", out oDelete, -1);
                            // cn is passed by ref, so the points call works on this refund's
                            // connection and transaction. A false result fails the refund with
                            // sErrInfo.
                            if (!v.InsertFeeDetailForEB(ref cn, ref strProcedure, ref sTable, ref sErrInfo))
                            {
                                throw new Exception(sErrInfo);
                            }

                            ADODB.Recordset logFee = new ADODB.RecordsetClass();
                            // Rows flagged as errors by InsertFeeDetailForEB fail the approval,
                            // even when the call itself returned true.
                            logFee.Open("select ctradecode,cErrInfo from " + sTable + " where bflag = 0 and bError =1 and isnull(cerrinfo,'') <> ''", cn, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockReadOnly, -1);
                            // RecordCount works here because the connection uses a client-side
                            // cursor.
                            if (logFee.RecordCount > 0)
                            {
                                // Every flagged row adds its refund code and error text to one
                                // message, which fails the refund.
                                sErrInfo = "更新会员积分明细错误导致审核失败：\r\n";
                                while (!logFee.EOF)
                                {
                                    sErrInfo = sErrInfo + "退款单号[" + logFee.Fields["ctradecode"].Value + "]" + logFee.Fields["cErrInfo"].Value + " \r\n";
                                    logFee.MoveNext();
                                }
                                throw new Exception(sErrInfo);
                            }
                        }

                        #endregion

                        // The commit happens only after the delivery, the states, the logs and the
                        // points have all succeeded.
                        cn.CommitTrans();

                        // The counter grows only after a successful commit, so rolled-back refunds
                        // are never counted.
                        ObjParam.ConfirmCount++;

                    }
                    catch (Exception e)
                    {
                        // Any exception undoes all of this refund's work, including the saved
                        // delivery. The message is kept and the batch moves on to the next id.
                        cn.RollbackTrans();

                        // Each failure adds one line: a fixed prefix, the exception message and a
                        // newline.
                        ErrorList = ErrorList + "退款单审核失败：" + e.Message + "\n";
                        // continue moves to the next id, and the finally block still closes the
                        // connection first.
                        continue;
                    }
                    finally
                    {
                        // The connection closes after every refund, whether it committed, failed
                        // or returned early, so the next Open starts a new session.
                        cn.Close();
                    }
                }

                // Failures are appended to errMsg. They do not change the return value.
                ObjParam.errMsg += ErrorList;


                return true;
            }
            // This point is reached only when the caller supplied no ids.
            return false;
        }
    }
}
