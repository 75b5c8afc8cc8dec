/*
 * Reverses the audit of e-commerce refund orders whose ids are in ObjParam.AutoIDList, working
 * against the database through ADO and late-bound sales COM components. Do first reads shared
 * settings and logs into the SA module. It then loads the refunds through GetRefund as two result
 * sets. Refunds tied to a return dispatch list are handled once per list: the returned voucher is
 * deleted, refund totals on orders are reversed, and affected trades are reopened and held.
 * Refunds without a list are handled one at a time: stock may be rechecked and rewritten, and
 * their trades are reopened. Each unit runs in its own transaction, and failures are collected in
 * ObjParam.errMsg while successes add to ObjParam.UnShipCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using SelsaRo.U8.EB.BusinessDB;
using Microsoft.VisualBasic;
using U8Login;
using System.Text.RegularExpressions;
using ADODB;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// ObjParam must be set before Do is called, and must carry AutoIDList, LoginInfo and
    /// User_Token. ObjParam is read for input and also receives the results in errMsg and
    /// UnShipCount.
    /// </summary>
    public class RefundUnApproveBP
    {
        private ObjParam _objParam;
        /// <summary>
        /// 参数对象
        /// </summary>
        public ObjParam ObjParam
        {
            get { return _objParam; }
            set { _objParam = value; }
        }
        private bool _isSysRequest;
        /// <summary>
        /// 是否为系统请求
        /// </summary>
        public bool IsSysRequest
        {
            get { return _isSysRequest; }
            set { _isSysRequest = value; }
        }
        /// <summary>
        /// 弃审操作
        /// </summary>
        /// <returns></returns>
        public bool Do()
        {
            List<string> idList = null;
            // A null or empty id list ends the call with false before any database or COM work.
            if (this.ObjParam.AutoIDList == null || this.ObjParam.AutoIDList.Count == 0)
            {
                return false;
            }
            else
            {
                idList = this.ObjParam.AutoIDList;
                bool bMemberIntegral = false;
                // A non-empty cvalue for the VM setting dVMNatureDate turns on member points
                // handling (bMemberIntegral) for both passes below.
                object result = SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteScalar(this.ObjParam.LoginInfo.ConnectionStringForNet, "select cvalue from accinformation where csysid = 'VM' and cname = 'dVMNatureDate'");
                // When this setting is false, refunds on effective trades get an
                // available-quantity check before stock is rewritten.
                bool bCheckCanBeSale = EBPubClass.getAccInfomationBySysID("bPassOrderAuditCheckAvaQty", "EB", null);
                Dictionary<string, bool> dicST = new Dictionary<string, bool>();
                // These ST settings are loaded into dicST and later passed to CommitOutQuantity.
                // Convert.ToBoolean accepts only "True" or "False" text, ignoring case, and
                // Dictionary.Add throws if the query returns the same name twice.
                DataSet dsST = SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, "select cName as stName,cValue as stValue from AccInformation where cSysID = N'ST' and cName in(N'bAllowZero',N'bNormalOnCheck',N'bNormalOnDispatch',N'bNormalOnTransWay',N'bNormalOnTransOut',N'bTopLowByWh',N'bTopLowByVen',N'bBatchAllowZero',N'bBatchOnCheck',N'bBatchOnDispatch',N'bBatchOnTransWay',N'bBatchOnTransOut')");
                if (dsST != null && dsST.Tables != null && dsST.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in dsST.Tables[0].Rows)
                        dicST.Add(dr["stName"].ToString(), Convert.ToBoolean(dr["stValue"].ToString()));
                }
                dsST.Dispose();

                if (result != null && result != DBNull.Value && result.ToString().Length > 0) bMemberIntegral = true;

                string refundIDList;
                DataSet ds;
                DataTable dt;
                // refundIDList is built from the raw ids, but GetRefund rebuilds its own filtered
                // list.
                refundIDList = string.Join(",", idList.ToArray());
                // Table 0 holds one row per distinct dispatch list (cDlCode, DLID, cbustype).
                // Table 1 holds refunds that have no cDlCode.
                ds = GetRefund(idList);
                dt = ds.Tables[0];

                bool bOverStock = false;
                // When bOverStock is true, the voucher header is marked with saveafterok="1"
                // before both the verify and the delete calls.
                bOverStock = EBPubClass.getSAAccInfomation("bOverStock");
                clsLogin objLogin = new clsLoginClass();
                // The login is rebuilt from the user token and logged into mode SA. The seven ref
                // arguments are passed as null and are not read afterwards.
                objLogin.ConstructLogin(_objParam.User_Token);
                string strModeCode = "SA";
                string loginArg1 = null, loginArg2 = null, loginArg3 = null, loginArg4 = null, loginArg5 = null, loginArg6 = null, loginArg7 = null;
                objLogin.Login(ref strModeCode, ref loginArg1, ref loginArg2, ref loginArg3, ref loginArg4, ref loginArg5, ref loginArg6, ref loginArg7);
                string errMsg = string.Empty;
                object voucherCO, saSystem;
                // Both components are created late-bound by ProgID, so a component that is not
                // registered fails here, before any rows are processed.
                voucherCO = Interaction.CreateObject("VoucherCO_SA.ClsVoucherCO_SA", "");
                saSystem = Interaction.CreateObject("USSAServer.clsSystem", "");
                object[] systemInitArgs = new object[] { objLogin, errMsg };
                // saSystem is initialised with the login and then configured. All bAuth_
                // permission checks are switched off, and bMaker and bManualTrans are set to true,
                // before it is handed to voucherCO.Init for each row.
                Interaction.CallByName(saSystem, "Init", CallType.Method, systemInitArgs);
                Interaction.CallByName(saSystem, "cModeCode", CallType.Let, "SA");
                Interaction.CallByName(saSystem, "sUseMode2", CallType.Let, "CS");
                Interaction.CallByName(saSystem, "bAuth_Cus", CallType.Let, false);
                Interaction.CallByName(saSystem, "bAuth_Inv", CallType.Let, false);
                Interaction.CallByName(saSystem, "bAuth_Dep", CallType.Let, false);
                Interaction.CallByName(saSystem, "bAuth_Per", CallType.Let, false);
                Interaction.CallByName(saSystem, "bMaker", CallType.Let, true);
                Interaction.CallByName(saSystem, "bAuth_ST", CallType.Let, false);
                Interaction.CallByName(saSystem, "bAuth_Wh", CallType.Let, false);
                Interaction.CallByName(saSystem, "bAuth_Order", CallType.Let, false);
                Interaction.CallByName(saSystem, "bManualTrans", CallType.Let, true);
                // One ADODB connection is shared by both loops. It is opened and closed for each
                // row, so every dispatch list or refund gets its own transaction.
                ADODB.Connection comCon = new ConnectionClass();
                foreach (DataRow dr in dt.Rows)
                {
                    StringBuilder sbSql = new StringBuilder();
                    try
                    {
                        // The connection is opened inside the try, so a failure to open is
                        // recorded in errMsg like any other failure for this row.
                        comCon.Open(_objParam.LoginInfo.ConnectionStringForCom, "", "", -1);
                        comCon.CursorLocation = CursorLocationEnum.adUseClient;
                        comCon.BeginTrans();

                        string strClsCode = "CS";
                        object obj = saSystem;
                        if (bMemberIntegral)
                        {
                            Interop.U8VMInterface.clsEBClass EBUnitOfSwitch = new Interop.U8VMInterface.clsEBClass();

                            string strServiceCode = "3";
                            string strMessage = "";
                            string strTableName = EBPubClass.CreateTempTableName(objLogin);
                            object oTemp;
                            // Collects into a temp table the refund codes tied to this dispatch
                            // list whose trade has a member id greater than 0. Single quotes in
                            // cDlCode are doubled so the value stays inside the SQL literal.
                            comCon.Execute("select distinct o.refundCode as csourcecode into " + strTableName + " from eb_refundorder o inner join eb_trade t on o.tid = t.tid and o.cshopid = t.cshopid where isnull(t.imemberid,0) > 0 and o.cDlCode = '" + dr["cDlCode"].ToString().Replace("'", "''") + "' and isnull(o.refundCode,'') <> ''", out oTemp, -1);
                            // DeleteFeeDetailForEB works from the temp table named in
                            // strTableName. A false return aborts this dispatch list with the
                            // message it gives back.
                            if (!EBUnitOfSwitch.DeleteFeeDetailForEB(ref comCon, ref strServiceCode, ref strTableName, ref strMessage))
                            {
                                throw new Exception(strMessage);
                            }
                            Recordset rs1 = new Recordset();
                            // Rows with bflag = 0, bError = 1 and a non-empty cErrInfo mark source
                            // codes that failed. Only the first such row's cErrInfo is put into
                            // the exception text.
                            rs1.Open("select csourcecode,cErrInfo from " + strTableName + " where bflag = 0 and bError =1 and isnull(cerrinfo,'') <> ''", comCon, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);
                            if (rs1.RecordCount > 0)
                            {
                                strMessage = "更新会员积分明细错误导致弃审失败：\r\n";
                                strMessage = strMessage + rs1.Fields["cErrInfo"].Value;
                                throw new Exception(strMessage);
                            }
                        }
                        // Init receives 10 when the business type is 普通销售 or 分期收款, and 16 for any
                        // other type.
                        if (dr["cbustype"].ToString() == "普通销售" || dr["cbustype"].ToString() == "分期收款")
                        {
                            object[] param = new object[] { 10, objLogin, comCon, strClsCode, obj };
                            Interaction.CallByName(voucherCO, "Init", CallType.Method, param);
                        }
                        else
                        {
                            object[] param = new object[] { 16, objLogin, comCon, strClsCode, obj };
                            Interaction.CallByName(voucherCO, "Init", CallType.Method, param);
                        }
                        MSXML2.IXMLDOMDocument2 doc1 = new MSXML2.DOMDocumentClass();
                        MSXML2.IXMLDOMDocument2 doc2 = new MSXML2.DOMDocumentClass();
                        object dlid = dr["DLID"];
                        bool blnNew = false;
                        string strXml = string.Empty;
                        // GetVoucherData is asked for the returned dispatch voucher by DLID, with
                        // doc1 as the header and doc2 as the body.
                        object[] voucherDataArgs = new object[] { doc1, doc2, dlid, blnNew, strXml };//表头表体
                        Interaction.CallByName(voucherCO, "GetVoucherData", CallType.Method, voucherDataArgs);
                        // The header's first z:row element is the voucher record. If it is
                        // missing, the voucher cannot be found and this dispatch list fails.
                        MSXML2.IXMLDOMElement dataNode1 = doc1.getElementsByTagName("z:row").get_item(0) as MSXML2.IXMLDOMElement;
                        if (dataNode1 == null)
                        {
                            throw new Exception("生成的退货单不存在，或已被卸载，无法弃审退款单。");
                        }
                        dataNode1.setAttribute("sreason", "电商退款单弃审。");
                        if (bOverStock) dataNode1.setAttribute("saveafterok", "1");
                        string[] strDetail = null;
                        object[] paramVerify = new object[] { doc1, false };
                        // An empty string from VerifyVouch counts as success. Any other text is
                        // cut down and thrown by the else branch.
                        string errmsg = Interaction.CallByName(voucherCO, "VerifyVouch", CallType.Method, paramVerify) as string;
                        if (string.IsNullOrEmpty(errmsg))
                        {
                            object[] reloadDataArgs = new object[] { doc1, doc2, dlid, blnNew, strXml };//表头表体
                            // The voucher is read again so that Delete receives the header and
                            // body as they stand after VerifyVouch. The saveafterok attribute is
                            // set again because the reload replaces doc1's contents.
                            Interaction.CallByName(voucherCO, "GetVoucherData", CallType.Method, reloadDataArgs);
                            dataNode1 = doc1.getElementsByTagName("z:row").get_item(0) as MSXML2.IXMLDOMElement;
                            if (bOverStock) dataNode1.setAttribute("saveafterok", "1");
                            object[] param2 = new object[] { doc1, doc2 };
                            errmsg = Interaction.CallByName(voucherCO, "Delete", CallType.Method, param2) as string;
                            if (!string.IsNullOrEmpty(errmsg))
                            {
                                // The provider's error text is split at "，详细错误如下" and only the
                                // part before it is kept. For example, "A，详细错误如下B" becomes "A",
                                // and text without that marker is kept whole.
                                strDetail = Regex.Split(errmsg, "，详细错误如下", RegexOptions.IgnoreCase);
                                if (strDetail.Length > 0)
                                {
                                    errmsg = strDetail[0];
                                }
                                throw new Exception(errmsg);
                            }
                        }
                        else
                        {
                            strDetail = Regex.Split(errmsg, "，详细错误如下", RegexOptions.IgnoreCase);
                            if (strDetail.Length > 0)
                            {
                                errmsg = strDetail[0];
                            }
                            throw new Exception(errmsg);
                        }
                        // For each order linked through EB_OrderRefundDelta to this dispatch list,
                        // the summed deltas are subtracted from its refund figures, and
                        // deltarefund_fee and deltarefund_num are cleared. For example, refund_fee
                        // 30 with deltas of 10 and 5 becomes 15.
                        sbSql.Append("update EB_Order set refund_num = ISNULL(o.refund_num,0) - ISNULL(aa.refund_num,0), refund_fee = ISNULL(o.refund_fee,0) - ISNULL(aa.refund_fee,0), deltarefund_fee = null, deltarefund_num = null, fStorageRefundMoney = ISNULL(o.fStorageRefundMoney,0) - ISNULL(aa.deltaStorageRefund,0), fStorageDiscountRefundMoney = ISNULL(o.fStorageDiscountRefundMoney,0) - ISNULL(aa.deltaStorageDiscount,0) from EB_Order o inner join (select iorderid,sum(deltafee) as refund_fee,sum(deltanum) as refund_num,sum(deltaStorageRefund ) as deltaStorageRefund,SUM(deltaStorageDiscount ) as deltaStorageDiscount from EB_RefundOrder ro inner join EB_OrderRefundDelta delta on ro.AutoID = delta.irefundid where ro.cDlCode = '" + dr["cDlCode"].ToString().Replace("'", "''") + "' group by iorderid) aa on o.autoID = aa.iorderid;");
                        // Order lines matched to non-exchange refund details are set to
                        // cRefundState = 1.
                        sbSql.Append("update EB_Order set cRefundState = 1 where autoID in (select distinct o.autoID from EB_RefundOrder ro inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o on t.autoID = o.parentID and rd.cItemOID = o.cItemID where ro.cDlCode = '" + dr["cDlCode"].ToString().Replace("'", "''") + "' and ISNULL(rd.bExchangeFlag,0) = 0 )");
                        // Only trades that have a financial auditer (cFinAuditer) are reopened,
                        // put on hold with type 1, and have their close fields cleared.
                        sbSql.Append("update EB_Trade set isHold = 1,iholdtype=1,cHoldReason = '退货自动打开并挂起',isClosed = 0,cCloser = null,dCloseTime = null where autoID in (select distinct o.parentID from EB_RefundOrder ro inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o on t.autoID = o.parentID and rd.cItemOID = o.cItemID where ro.cDlCode = '" + dr["cDlCode"].ToString().Replace("'", "''") + "' and ISNULL(rd.bExchangeFlag,0) = 0 and o.autoID is not null) and isnull(cFinAuditer,'')  <> '';");
                        // The deltas are deleted last in this batch because the first update reads
                        // them to work out the amounts to subtract.
                        sbSql.Append("delete from EB_OrderRefundDelta where irefundid in (select AutoID from EB_RefundOrder where cDlCode = '" + dr["cDlCode"].ToString().Replace("'", "''") + "')");
                        comCon.Execute(sbSql.ToString(), out obj, -1);
                        string wellTableName = EBPubClass.CreateWellTableName("logtable", this.ObjParam.LoginInfo);
                        // The trade ids are written to a log table before cDlCode is cleared
                        // further down. The selection joins on ro.cDlCode, so it would find
                        // nothing once that column is null.
                        string strSql2 = "select autoid into  " + wellTableName + " from eb_trade where autoID in (select distinct o.parentID from EB_RefundOrder ro inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o on t.autoID = o.parentID and rd.cItemOID = o.cItemID where ro.cDlCode = '" + dr["cDlCode"].ToString().Replace("'", "''") + "' and ISNULL(rd.bExchangeFlag,0) = 0 and o.autoID is not null) and isnull(cFinAuditer,'')  <> '';";
                        comCon.Execute(strSql2, out obj, -1);
                        // EB_PROC_Operationlog receives a select statement over the log table as
                        // text. The user name has its single quotes doubled for the literal.
                        strSql2 = "exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + wellTableName + " ', '1', N'退款单弃审-订单自动打开并挂起', '" + (this.ObjParam.LoginInfo.UserInfo.UserName ?? string.Empty).Replace("'", "''") + "'; ";
                        comCon.Execute(strSql2, out obj, -1);
                        // Clearing cDlCode, cAuditer and dAuditTime detaches the refunds from the
                        // deleted dispatch list and marks them as not audited.
                        strSql2 = "update EB_RefundOrder set cAuditer = null,dAuditTime = null,cDlCode = null where cDlCode = '" + dr["cDlCode"].ToString().Replace("'", "''") + "';";
                        comCon.Execute(strSql2, out obj, -1);
                        comCon.CommitTrans();
                        // obj holds the records-affected count from the last Execute, the
                        // EB_RefundOrder update. UnShipCount therefore grows by the number of
                        // refunds that were detached.
                        ObjParam.UnShipCount = ObjParam.UnShipCount + Convert.ToInt32(obj);
                    }
                    catch (Exception ex)
                    {
                        // A failure rolls back only this dispatch list and the loop goes on to the
                        // next. Messages are appended to errMsg without a separator.
                        comCon.RollbackTrans();
                        ObjParam.errMsg += "退款单弃审错误：" + ex.Message;
                    }
                    finally
                    {
                        // The connection is closed in every case so the next iteration can open it
                        // again.
                        comCon.Close();
                    }
                }
                #region 退货
                // Second pass: refunds with no dispatch list, handled one refund per transaction.
                dt = ds.Tables[1];
                foreach (DataRow dr in dt.Rows)
                {
                    string refundID = string.Empty, strTableName = string.Empty, tradeID = string.Empty, strErrorr = string.Empty, iBizType = string.Empty, sysstatus = string.Empty;
                    string refundNum = dr["refund_num"].ToString();
                    refundID = dr["AutoID"].ToString();

                    comCon.Open(_objParam.LoginInfo.ConnectionStringForCom, "", "", -1);
                    comCon.CursorLocation = CursorLocationEnum.adUseClient;
                    comCon.BeginTrans();
                    try
                    {
                        object obj;
                        Recordset rsCheck = new Recordset();
                        // refundID comes from the numeric AutoID column. The query returns the
                        // refund's trade only when at least one refund detail matches an order
                        // line of that trade.
                        rsCheck.Open("select refundCode,t.autoid,ISNULL(t.cFinAuditer,'') as cFinAuditer,t.isClosed,t.cTradeCode,isnull(t.cShipCode,'') as cShipCode,t.cShopID,t.tid,t.iBizType,t.sysstatus,t.bTradePosted from EB_RefundOrder ro left outer join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid where ro.AutoID = " + refundID + " and t.autoID in (select distinct o.parentID from EB_RefundOrder ro inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID left outer join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o on t.autoID = o.parentID and rd.cItemOID = o.cItemID where ro.AutoID = " + refundID + ")", comCon, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);

                        // A refund with no matching trade row fails with a "not found" message.
                        if (rsCheck.RecordCount <= 0 || rsCheck.Fields["autoid"] == null || rsCheck.Fields["autoid"].Value == DBNull.Value)
                        {
                            throw new Exception("找不到对应电商订单。");
                        }
                        iBizType = rsCheck.Fields["iBizType"].Value.ToString();
                        sysstatus = rsCheck.Fields["sysstatus"].Value.ToString();
                        tradeID = rsCheck.Fields["autoid"].Value.ToString();
                        rsCheck.Close();
                        // Status checks apply only when iBizType is "1". ShipConfirm blocks the
                        // un-approve, and Effective goes through the stock steps below. Other
                        // statuses skip straight to the updates.
                        if (iBizType == "1")
                        {
                            if (sysstatus == "ShipConfirm")
                            {
                                throw new Exception(dr["refundCode"].ToString() + "订单已发货，请先弃审订单。");
                            }
                            else if (sysstatus == "Effective")
                            {
                                #region 回写库存
                                int checkNum = 0;
                                if (!bCheckCanBeSale)
                                {
                                    string IdList = EBPubClass.CreateRanTableName("EBOrderForStock", this.ObjParam.LoginInfo);
                                    // Each order line of the trade is copied into a randomly named
                                    // table with num set to refundNum and iCheck set to null.
                                    // EB_PROC_CheckStockQty_NewEB is then run on that table.
                                    string strSQLTemp = "select o.autoid,o.parentid,tid,cwhcode," + refundNum + " num, cast(null as int) as iCheck into " + IdList + " from EB_View_OrderList_neweb o where o.parentid=" + tradeID + ";";
                                    comCon.Execute(strSQLTemp, out obj, -1);
                                    strSQLTemp = "exec EB_PROC_CheckStockQty_NewEB '" + IdList + "'";
                                    comCon.Execute(strSQLTemp, out obj, -1);
                                    // This counts the trades that still have lines with iCheck
                                    // null or 0 after the stock procedure. Any count above zero
                                    // means the available quantity is short.
                                    strSQLTemp = "select count(distinct tid) num from " + IdList + " where isnull(iCheck,0) = 0";
                                    rsCheck.Open(strSQLTemp, comCon, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);
                                    if (rsCheck.RecordCount > 0)
                                        checkNum = (int)rsCheck.Fields["num"].Value;
                                    rsCheck.Close();

                                    // A shortage stops Do altogether, not just this refund. It
                                    // drops the table, rolls back and returns false, and refunds
                                    // later in the list are left unprocessed. The finally block
                                    // still closes the connection.
                                    if (checkNum > 0)
                                    {
                                        StringBuilder sbSQLForBack = new StringBuilder();
                                        Dictionary<string, string> dicTradeAndItem = new Dictionary<string, string>();
                                        sbSQLForBack.Append("select o.parentid,citemcode from eb_order o inner join eb_item it on it.oid=o.citemid inner join " + IdList + " tmp on tmp.autoid=o.autoid and isnull(iCheck,0)=0;");
                                        rsCheck.Open(sbSQLForBack.ToString(), comCon, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);
                                        rsCheck.MoveFirst();
                                        while (!rsCheck.EOF)
                                        {
                                            // Item codes are grouped by trade. For example, rows
                                            // (7, A) and (7, B) give the entry 7 → "A,B".
                                            if (!dicTradeAndItem.ContainsKey(rsCheck.Fields["parentid"].Value.ToString()))
                                            {
                                                dicTradeAndItem.Add(rsCheck.Fields["parentid"].Value.ToString(), rsCheck.Fields["citemcode"].Value.ToString());
                                            }
                                            else
                                            {
                                                dicTradeAndItem[rsCheck.Fields["parentid"].Value.ToString()] = dicTradeAndItem[rsCheck.Fields["parentid"].Value.ToString()] + "," + rsCheck.Fields["citemcode"].Value.ToString();
                                            }

                                            rsCheck.MoveNext();
                                        }
                                        rsCheck.Close();

                                        if (dicTradeAndItem.Keys != null && dicTradeAndItem.Keys.Count > 0)
                                        {
                                            foreach (string key in dicTradeAndItem.Keys)
                                            {
                                                sbSQLForBack.Append("update eb_trade set capprovelog=N'商品:" + dicTradeAndItem[key] + " 可用量不足' where autoid=" + key + ";");
                                            }
                                        }

                                        ObjParam.errMsg += "退款单弃审错误：可用量不足";
                                        EBPubClass.DropTable(IdList, comCon);
                                        comCon.RollbackTrans();
                                        return false;
                                    }
                                    EBPubClass.DropTable(IdList, comCon);
                                }
                                #endregion

                                #region 回写库存
                                // The session's @@spid names the work table. For example, spid 53
                                // gives "spid_53", which the following procedures and
                                // CommitOutQuantity share.
                                rsCheck.Open("select @@spid sp_id", comCon, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);
                                comCon.Execute("select @@spid", out obj, -1);
                                strTableName = "spid_" + rsCheck.Fields["sp_id"].Value.ToString();
                                rsCheck.Close();
                                // EB_StockForModify is called with 1 before and 0 after
                                // eb_proc_updateshipdetail, both times on the same work table, and
                                // CommitOutQuantity then reads that table.
                                comCon.Execute("exec EB_StockForModify  ' " + tradeID + " ',1,1,'" + strTableName + "'", out obj, -1);
                                comCon.Execute("exec eb_proc_updateshipdetail '" + refundID + "',0 ", out obj, -1);
                                comCon.Execute("exec EB_StockForModify  ' " + tradeID + " ',0,1,'" + strTableName + "'", out obj, -1);
                                Dictionary<string, string> htError = new Dictionary<string, string>();
                                bool boolex = EBPubClass.CommitOutQuantity(true, this.ObjParam.User_Token, strTableName, ref strErrorr, ref htError, dicST, comCon, null, null, null);
                                // Error text is logged to EB_ErrLog and to the trade's approve log
                                // inside the open transaction. If boolex is also false, the
                                // rollback just below undoes these writes too.
                                if (!string.IsNullOrEmpty(strErrorr))
                                {
                                    string ss = "insert into EB_ErrLog (tid, cErrLog, cAction, time) select tid,N'" + strErrorr.Replace("'", "''") + "',N'退款弃审'," + "getdate()" + " from eb_trade where autoid=" + tradeID;
                                    ss += "update eb_trade set cApproveLog=N'" + strErrorr.Replace("'", "''") + "' where autoid=" + tradeID + ";";

                                    comCon.Execute(ss, out obj, -1);//插入日志表
                                }
                                // A false result from CommitOutQuantity rolls back and ends Do
                                // with false, so any remaining refunds are not processed.
                                if (!boolex)
                                {
                                    comCon.RollbackTrans();
                                    return false;
                                }
                                #endregion
                            }
                        }

                        StringBuilder strSql = new StringBuilder();

                        ADODB.Command oCommand = new ADODB.Command();
                        oCommand.ActiveConnection = comCon;
                        // In ADO, a CommandTimeout of 0 means the command waits with no time
                        // limit.
                        oCommand.CommandTimeout = 0;
                        // Only refunds with docStatus "1" have their returned quantities rewritten
                        // by EB_PROC_ExecUnRefundNum. A ReturnMsg value of "1" is treated as
                        // failure.
                        if (dr["docStatus"].ToString() == "1")
                        {
                            oCommand.CommandType = CommandTypeEnum.adCmdStoredProc;
                            oCommand.CommandText = "EB_PROC_ExecUnRefundNum";
                            ADODB.Parameter ReturnMsg = oCommand.CreateParameter("ReturnMsg", DataTypeEnum.adVarWChar, ParameterDirectionEnum.adParamOutput, 10, "");
                            ADODB.Parameter param1 = oCommand.CreateParameter("id", DataTypeEnum.adVarWChar, ParameterDirectionEnum.adParamInput, 50, refundID);
                            // ADO passes these parameters by position, so the output ReturnMsg
                            // must match the procedure's first parameter and id its second.
                            oCommand.Parameters.Append(ReturnMsg);
                            oCommand.Parameters.Append(param1);

                            object pVarRecordsAffected;
                            oCommand.Execute(out pVarRecordsAffected, Type.Missing, -1);
                            if (ReturnMsg.Value.ToString() == "1")
                            {
                                throw new Exception(dr["refundCode"].ToString() + "重写退货数量出错。");
                            }
                        }

                        oCommand.CommandType = CommandTypeEnum.adCmdText;
                        // This must run before the trade update below, which selects only trades
                        // whose matched lines now have cRefundState = 1.
                        oCommand.CommandText = "update EB_Order set cRefundState = 1 where autoID in (select distinct o.autoID from EB_RefundOrder ro inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o on t.autoID = o.parentID and rd.cItemOID = o.cItemID where ro.AutoID = " + refundID + " and ISNULL(rd.bExchangeFlag,0) = 0)";
                        object pVarRecordsAffected2;
                        oCommand.Execute(out pVarRecordsAffected2, Type.Missing, -1);

                        strSql.Append("update EB_Trade set isHold = 1,cHoldReason = '退货自动打开并挂起',isClosed = 0,cCloser = null,dCloseTime = null where autoID in (select distinct o.parentID from EB_RefundOrder ro inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o on t.autoID = o.parentID and rd.cItemOID = o.cItemID where ro.AutoID = " + refundID + " and o.cRefundState = 1 and ISNULL(rd.bExchangeFlag,0) = 0 ) and isnull(cFinAuditer,'')  <> '';");
                        // Only the audit fields are cleared here, because these refunds already
                        // have no cDlCode.
                        strSql.Append("update EB_RefundOrder set cAuditer = null,dAuditTime = null where autoid = '" + refundID + "';");

                        oCommand.CommandType = CommandTypeEnum.adCmdText;
                        oCommand.CommandText = strSql.ToString();
                        object pVarRecordsAffected3;
                        oCommand.Execute(out pVarRecordsAffected3, Type.Missing, -1);
                        //积分扣：
                        string wellTableName = EBPubClass.CreateWellTableName("logtable", this.ObjParam.LoginInfo);
                        // The log table selection repeats the trade update's filter, so the
                        // operation log covers exactly the trades that were reopened and held.
                        string strSql2 = "select autoid into  " + wellTableName + " from eb_trade where autoid in (select distinct o.parentID from EB_RefundOrder ro inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o on t.autoID = o.parentID and rd.cItemOID = o.cItemID where ro.AutoID = " + refundID + " and o.cRefundState = 1 and ISNULL(rd.bExchangeFlag,0) = 0 ) and isnull(cFinAuditer,'')  <> '';";
                        comCon.Execute(strSql2, out obj, -1);
                        strSql2 = " exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + wellTableName + " ', '1', N'退款单弃审-退货自动打开并挂起', '" + (this.ObjParam.LoginInfo.UserInfo.UserName ?? string.Empty).Replace("'", "''") + "'; ";
                        comCon.Execute(strSql2, out obj, -1);

                        // The member points reversal is done last in the transaction, keyed on
                        // this refund's id. A failure here rolls back all the updates above.
                        if (bMemberIntegral)
                        {
                            Interop.U8VMInterface.clsEBClass EBUnitOfSwitch = new Interop.U8VMInterface.clsEBClass();

                            string strServiceCode = "3";
                            string strMessage = "";
                            string strTempTableName = EBPubClass.CreateTempTableName(objLogin);
                            comCon.Execute("select distinct o.refundCode as csourcecode into " + strTempTableName + " from eb_refundorder o inner join eb_trade t on o.tid = t.tid and o.cshopid = t.cshopid where isnull(t.imemberid,0) > 0 and o.autoID = " + refundID, out obj, -1);
                            if (!EBUnitOfSwitch.DeleteFeeDetailForEB(ref comCon, ref strServiceCode, ref strTempTableName, ref strMessage))
                            {
                                throw new Exception(strMessage);
                            }
                            Recordset rs1 = new Recordset();
                            rs1.Open("select csourcecode,cErrInfo from " + strTempTableName + " where bflag = 0 and bError =1 and isnull(cerrinfo,'') <> ''", comCon, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);
                            if (rs1.RecordCount > 0)
                            {
                                strMessage = "更新会员积分明细错误导致弃审失败：\r\n";
                                strMessage = strMessage + rs1.Fields["cErrInfo"].Value;
                                throw new Exception(strMessage);
                            }
                        }
                        comCon.CommitTrans();
                        // Each committed refund adds exactly one to UnShipCount.
                        ObjParam.UnShipCount++;
                    }
                    catch (Exception ex)
                    {
                        comCon.RollbackTrans();
                        // A failure here rolls back only this refund and the loop moves on to the
                        // next.
                        ObjParam.errMsg += "退款单弃审错误" + ex.Message;
                    }
                    finally
                    {
                        comCon.Close();
                    }
                }
                #endregion
                // true is returned even when some rows failed, so callers must check errMsg to see
                // partial failures.
                return true;
            }
        }
        /// <summary>
        /// Returns two result sets for the given ids. The first lists distinct dispatch lists whose
        /// DispatchList has bReturnFlag = 1, and the second lists refunds whose cDlCode is empty.
        /// </summary>
        private DataSet GetRefund(List<string> idList)//获取退款单信息
        {
            // Only ids that parse as long are spliced into the SQL. For example, ["12","x","15"]
            // becomes "12,15".
            List<string> numericIDList = idList.Where(id => { long autoID; return long.TryParse(id, out autoID); }).ToList();
            // If no id parses, the list becomes "0", so the IN clause still has a value and the
            // statement remains valid SQL.
            string refundIDList = numericIDList.Count > 0 ? string.Join(",", numericIDList.ToArray()) : "0";
            DataSet ds = null;
            ds = SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, "select distinct ro.cDlCode,dl.DLID,dl.cbustype from EB_RefundOrder ro inner join DispatchList dl on ro.cDlCode = dl.cDLCode and dl.bReturnFlag = 1 where ro.AutoID in (" + refundIDList + ") and ISNULL(ro.cDlCode,'') <> '';select AutoID,docStatus,refundCode,isnull(refund_num,0) refund_num from EB_RefundOrder where AutoID in (" + refundIDList + ") and ISNULL(cDlCode,'') = '';");
            return ds;
        }
    }
}
