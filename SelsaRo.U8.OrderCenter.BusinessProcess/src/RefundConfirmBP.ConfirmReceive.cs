/*
 * Confirms receipt of e-commerce refund orders, handling each ID in the parameter object's
 * AutoIDList in its own transaction. After checking the trade behind a refund, it takes one of two
 * paths. One only updates order refund states, trade holds, trade closing and the refund's
 * approver. The other builds a red sales return voucher as header and body XML, and the sales
 * voucher component saves it, approves it and closes the matching dispatch rows. The component and
 * its system object are created once and shared across the loop, while the connection is reopened
 * on every pass. Failures are rolled back per refund and collected into errMsg.
 */
namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Text.RegularExpressions;
    using ADODB;
    using Microsoft.VisualBasic;
    using MSXML2;
    using U8Login;
    using SelsaRo.U8.EB.BusinessDB;
    using System.Linq;
    using SelsaRo.U8.Framework.ContextSrv;
    using System.Text;

    /// <summary>
    /// 电商销售退货单生单业务处理BP
    /// </summary>
    public partial class RefundConfirmBP
    {
        /// <summary>
        /// 确认收货
        /// </summary>
        /// <returns></returns>
        public bool ConfirmReceive()
        {
            // A null or empty ID list returns false without touching the database.
            if (this.ObjParam.AutoIDList == null || this.ObjParam.AutoIDList.Count == 0)
            {
                return false;
            }
            // The IDs are checked against a digits-only pattern inside the loop, not here, so one
            // bad ID does not stop the rest of the list from being processed.
            var lstAutoIds = this.ObjParam.AutoIDList;

            // Messages from every failed refund build up here across the whole loop. They are
            // added to ObjParam.errMsg once, after the last ID, so a caller sees all failures of
            // one batch together.
            string strErrMsg = "";
            // These per-refund values are declared outside the loop. In each pass they are
            // reassigned from the first query's row before anything in that pass reads them. A
            // refund that fails before that point never reaches the code that uses them.
            string strrefundcode = "";
            string strcDlCode = "";
            string strShopID = "";
            string strTid = "";
            string strStatus = string.Empty;
            string strTradeStatus = string.Empty;
            string strPosted = string.Empty;
            string strrefundid = string.Empty;
            // _Variable first takes the records-affected output of each Execute call. After the
            // voucher is approved, it holds the new voucher's dlid, which is then concatenated
            // into the dispatch queries. Its content at that point matters.
            object _Variable = null;
            Connection DBConn;
            // The login object is built from the user token. It is passed on to the currency
            // lookup, the system object's Init, every voucher Init, each quality check call and
            // the demand archive call.
            clsLogin LoginClient = new clsLoginClass();
            LoginClient.ConstructLogin(this._objParam.User_Token);

            // 本位币
            string relCode = EBPubClass.getLocalCurrency(LoginClient, null);

            string AccYear = string.Empty;

            // 调用单据VO中心，保存单据信息
            object VoucherCO_SA;
            // One sales voucher object and one system object are shared by all refunds. Init is
            // called on the voucher object again for each refund with that refund's connection.
            VoucherCO_SA = Interaction.CreateObject("VoucherCO_SA.ClsVoucherCO_SA", "");
            // str is set to "CS" on each pass just before it becomes the fourth Init argument of
            // the voucher object. The system object also gets "CS" as its sUseMode2.
            string str;
            object OBJTEMP;
            object[] ParaArray;
            // Both COM objects are created late-bound by ProgID, and every member on them is
            // reached through Interaction.CallByName, so a misspelled member name fails only at
            // run time. This setup runs before the loop and outside any try, so an exception here
            // leaves the method instead of being added to errMsg.
            OBJTEMP = Interaction.CreateObject("USSAServer.clsSystem", "");
            ParaArray = new object[] { LoginClient, AccYear };
            // Init receives the login object and AccYear, and only after it are the mode and
            // switch properties set. The bAuth_ switches all go to false, and bMaker and
            // bManualTrans go to true. This configured object is what each voucher Init later
            // receives as its last argument.
            Interaction.CallByName(OBJTEMP, "Init", CallType.Method, ParaArray);
            Interaction.CallByName(OBJTEMP, "cModeCode", CallType.Let, "SA");
            Interaction.CallByName(OBJTEMP, "sUseMode2", CallType.Let, "CS");  //是否启用销售系统的出库对账功能   
            Interaction.CallByName(OBJTEMP, "bAuth_Cus", CallType.Let, false);
            Interaction.CallByName(OBJTEMP, "bAuth_Inv", CallType.Let, false);
            Interaction.CallByName(OBJTEMP, "bAuth_Dep", CallType.Let, false);
            Interaction.CallByName(OBJTEMP, "bAuth_Per", CallType.Let, false);
            Interaction.CallByName(OBJTEMP, "bMaker", CallType.Let, true);

            Interaction.CallByName(OBJTEMP, "bAuth_ST", CallType.Let, false);
            Interaction.CallByName(OBJTEMP, "bAuth_Wh", CallType.Let, false);
            Interaction.CallByName(OBJTEMP, "bAuth_Order", CallType.Let, false);
            Interaction.CallByName(OBJTEMP, "bManualTrans", CallType.Let, true);

            // One ADODB connection object serves the whole loop. It is opened at the top of every
            // pass and closed in finally, so each refund runs on a freshly opened connection with
            // its own transaction.
            DBConn = new ConnectionClass();
            // These decimals are rewritten for every detail row. dFee is the tax-inclusive refund
            // fee and dTax is the tax inside it. dTotalTax holds the fee less that tax, and that
            // value is written, negated, to imoney and inatmoney.
            decimal dTotalTax, dFee, dTax, dTaxRate;
            dTotalTax = 0;
            dFee = 0;
            dTax = 0;
            dTaxRate = 0;

            // Both strings end with a comma because they are spliced into SELECT lists directly in
            // front of so.* and sd.*. When they stay empty, the queries return only the sales
            // order columns and no rcDefine columns exist. The header and body code check the same
            // strings before reading rcDefine columns.
            string sDefineValueFromRefund = "";
            string sSODefineValueFromRefund = "";
            // When this account option is on, the defines from the refund order and refund details
            // replace those of the sales order on the voucher. The empty strings mean the option
            // is off.
            if (EBPubClass.getAccInfomationBySysID("bDefineValueFromRefund", "EB", null))
            {
                sDefineValueFromRefund = "ro.cDefine1 as rcDefine1,ro.cDefine2 as rcDefine2,ro.cDefine3 as rcDefine3,ro.cDefine4 as rcDefine4,ro.cDefine5 as rcDefine5,ro.cDefine6 as rcDefine6,ro.cDefine7 as rcDefine7,ro.cDefine8 as rcDefine8,ro.cDefine9 as rcDefine9,ro.cDefine10 as rcDefine10,ro.cDefine11 as rcDefine11,ro.cDefine12 as rcDefine12,ro.cDefine13 as rcDefine13,ro.cDefine14 as rcDefine14,ro.cDefine15 as rcDefine15,ro.cDefine16 as rcDefine16,";
                sSODefineValueFromRefund = "rd.cDefine22 as rcDefine22,rd.cDefine23 as rcDefine23,rd.cDefine24 as rcDefine24,rd.cDefine25 as rcDefine25,rd.cDefine26 as rcDefine26,rd.cDefine27 as rcDefine27,rd.cDefine28 as rcDefine28,rd.cDefine29 as rcDefine29,rd.cDefine30 as rcDefine30,rd.cDefine31 as rcDefine31,rd.cDefine32 as rcDefine32,rd.cDefine33 as rcDefine33,rd.cDefine34 as rcDefine34,rd.cDefine35 as rcDefine35,rd.cDefine36 as rcDefine36,rd.cDefine37 as rcDefine37,";
            }

            // Each refund ID gets its own connection and transaction, so one failure does not undo
            // the others.
            foreach (string strtradeid in lstAutoIds)
            {
                // sb is created fresh for each refund. In the branch without a voucher it collects
                // four updates that run as one batch. In the voucher branch it receives only the
                // final refund update.
                StringBuilder sb = new StringBuilder();
                // sRowNo numbers the body rows of this refund's voucher. Parent lines, their
                // components and exchange lines all draw from it in the order they are appended. A
                // parent with two components followed by another line gives 1, 2, 3 and then 4.
                int sRowNo = 0;
                try
                {
                    // A client-side cursor location is set before any recordset is opened. This
                    // gives the static recordsets below a usable RecordCount and lets MoveFirst
                    // rewind them.
                    DBConn.Open(_objParam.LoginInfo.ConnectionStringForCom, "", "", -1);
                    DBConn.CursorLocation = CursorLocationEnum.adUseClient;
                    // The transaction begins before the ID check. An ID that fails validation
                    // therefore still leaves an open transaction for the rollback in the catch
                    // block.
                    DBConn.BeginTrans();

                    // The ID is concatenated directly into every query below, so it must consist
                    // only of digits. A null or non-numeric ID fails only this refund, through the
                    // catch below.
                    if (strtradeid == null || !Regex.IsMatch(strtradeid, @"^\d+$"))
                    {
                        throw new Exception("退款单ID无效：" + strtradeid);
                    }

                    // This one Recordset object is used first for the trade check and then, after
                    // Close, for the @@spid query. Each new Open on it must follow a Close.
                    Recordset rs = new Recordset();
                    // This returns rows only when the refund's trade exists and still has an order
                    // line with quantity or payment left to refund. A refund whose lines are
                    // already fully covered therefore falls to "找不到对应电商订单".
                    rs.Open("select refundCode,t.autoid,ISNULL(t.cFinAuditer,'') as cFinAuditer,t.isClosed,t.cTradeCode," +
                        "isnull(t.cShipCode,'') as cShipCode,t.cShopID,t.tid,t.iBizType,t.sysstatus,t.bTradePosted from EB_RefundOrder ro left outer join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid " +
                        "where ro.AutoID = " + strtradeid +
                        " and t.autoID in (select distinct o.parentID from EB_RefundOrder ro inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID " +
                        "left outer join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o on t.autoID = o.parentID  and rd.cItemOID = o.cItemID " +
                        "where ro.AutoID = " + strtradeid + " and (o.num>isnull(o.refund_num,0) or o.payment>isnull(o.refund_fee,0)))",
                        DBConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);
                    // The trade join is a left join, so a null autoid means no trade matched. That
                    // is handled the same as an empty result.
                    if (rs.RecordCount > 0 && rs.Fields["autoid"] != null && rs.Fields["autoid"].Value != DBNull.Value)
                    {
                        // When more than one trade row comes back, these values are read from the
                        // first row only. The audit and close checks in the loop below look at
                        // every returned row.
                        strrefundcode = rs.Fields["refundCode"].Value.ToString();
                        strcDlCode = rs.Fields["cShipCode"].Value.ToString();
                        strShopID = rs.Fields["cShopID"].Value.ToString();
                        strTid = rs.Fields["tid"].Value.ToString();
                        strTradeStatus = rs.Fields["iBizType"].Value.ToString();
                        strStatus = rs.Fields["sysstatus"].Value.ToString();
                        strPosted = rs.Fields["bTradePosted"].Value.ToString();
                        // strrefundid is filled from the trade's autoid column, not from the
                        // refund's own ID. That trade ID is what EB_StockForModify receives below.
                        strrefundid = rs.Fields["autoid"].Value.ToString();
                        // Every returned trade row must be finance-audited and open. The first row
                        // that fails either check aborts this refund. isClosed may come back as
                        // "1" or as a boolean "True", so both are accepted.
                        while (!rs.EOF)
                        {
                            if (rs.Fields["cFinAuditer"].Value.ToString() == "")
                            {
                                throw new Exception(strrefundcode + "对应电商订单" + rs.Fields["cTradeCode"].Value.ToString() + "存在未审核。");
                            }
                            if (rs.Fields["isClosed"].Value.ToString() == "1" || rs.Fields["isClosed"].Value.ToString().ToLower() == "true")
                            {
                                throw new Exception(strrefundcode + "对应电商订单" + rs.Fields["cTradeCode"].Value.ToString() + "已关闭，请打开订单。");
                            }
                            rs.MoveNext();
                        }
                        // The cursor is rewound and closed so that the same Recordset object can
                        // be reused for the @@spid query.
                        rs.MoveFirst();
                        rs.Close();

                        //【管控源头】 判断电商订单出库是否和退款单退货未执行的退货数量一致
                        string strSpid = "";
                        // For business type 1, a shipped but unposted trade has to be posted
                        // before it can be refunded. An effective, unshipped trade instead has its
                        // stock adjusted by the procedure. The procedure is tagged with this
                        // session's @@spid.
                        if (strTradeStatus == "1")
                        {
                            // A type 1 trade that is shipped but not posted stops here, before any
                            // voucher work. The catch block rolls back with this message.
                            if (strStatus == "ShipConfirm" && strPosted == "0")
                                throw new Exception(strrefundcode + "已发货的订单退货，请先执行订单过账操作。");

                            // A type 1 Effective trade also takes the branch without a voucher
                            // further on, because that branch's condition repeats the same type
                            // and status test.
                            if (strStatus == "Effective")
                            {
                                // @@spid is the id of this connection's server session, so the tag
                                // names the session that holds this refund's transaction. For spid
                                // 57 the tag is spid_57.
                                rs.Open("select @@spid sp_id", DBConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);
                                strSpid = "spid_" + rs.Fields["sp_id"].Value.ToString();
                                rs.Close();
                                // The procedure runs on this connection inside the open
                                // transaction, so its changes roll back if any later step of this
                                // pass throws.
                                DBConn.Execute("exec EB_StockForModify  ' " + strrefundid + " ',1,1,'" + strSpid + "'", out _Variable, -1);
                            }
                        }

                        // DISTINCT is needed because the delta join can match several delta rows
                        // for one trade. The irefundid filter in the WHERE clause drops trades
                        // with no delta row for this refund. dtTrade then stays empty, which leads
                        // either to the branch without a voucher or to the "对应销售订单不存在" error.
                        string sql = "select distinct t.cshopid,t.tid,t.created,t.autoid,isnull(t.cShipCode,'') as cShipCode,isnull(t.seller_memo,'') as seller_memo," +
                            "ISNULL(t.cFinAuditer,'') as cFinAuditer,d.bnottogoldtax,t.cTradeCode," + sDefineValueFromRefund + "so.* from EB_Trade t " +
                            "inner join SO_SOMain so on t.cSOID = so.ID left join dispatchlist d on d.cdlcode = isnull(t.cShipCode,'') " +
                            "left join EB_OrderRefundDelta delta on delta.itradeid=t.autoID left join EB_RefundOrder ro on ro.autoID=delta.irefundid where  irefundid = " + strtradeid + "";

                        // Service items and items with bInvType 1 get empty order and return
                        // warehouses. Only delta rows that match an EB10 sales order line with no
                        // child code qualify. That line must have shipped quantity, or a non-zero
                        // shipped amount, and have the same free items. This is the source for the
                        // voucher body lines.
                        string sqldetailNormal = @"select o.autoid as iorderid
                                                , o.cItemID, case when (isnull(i.bInvType,0)=1 or isnull(IsService,0)=1) then '' else o.cwhcode end as cwhcode
                                                , case when (isnull(i.bInvType,0)=1 or isnull(IsService,0)=1) then '' else delta.cwhcode end as crewhcode
                                                , delta.cbatch, isnull(delta.deltanum,0) as deltarefund_num, isnull(delta.deltafee,0) as deltarefund_fee
                                                ,isnull(delta.deltastoragerefund,0) as deltastoragerefund, isnull(delta.deltastoragediscount,0) as deltastoragediscount
                                                , o.isPostFee, o.isDiscount, i.iGroupType, i.cGroupCode,u.ichangrate as iebrate," + sSODefineValueFromRefund + @" sd.* 
                                                from eb_orderrefunddelta delta left outer join EB_Order o on delta.iorderid = o.autoID 
                                                left join eb_item ii with(nolock) on ii.oid = o.citemid 
                                                left join inventory i with(nolock) on ii.cInvCode = i.cInvCode 
                                                left join eb_trade t on t.autoID=o.parentID ";
                        // Each free-item pair is compared through isnull(...,''), so null and
                        // empty count as equal. An item whose free values differ from the order
                        // line in any of the ten positions finds no sales order line and drops out
                        // of the detail set.
                        sqldetailNormal += @" inner join SO_SODetails sd on t.cSOID=sd.id and sd.cInvCode = i.cInvCode
							    and isnull(sd.cfree1,'')=isnull(ii.cfree1,'')
							    and isnull(sd.cfree2,'')=isnull(ii.cfree2,'')
							    and isnull(sd.cfree3,'')=isnull(ii.cfree3,'')
							    and isnull(sd.cfree4,'')=isnull(ii.cfree4,'')
							    and isnull(sd.cfree5,'')=isnull(ii.cfree5,'')
							    and isnull(sd.cfree6,'')=isnull(ii.cfree6,'')
							    and isnull(sd.cfree7,'')=isnull(ii.cfree7,'')
							    and isnull(sd.cfree8,'')=isnull(ii.cfree8,'')
							    and isnull(sd.cfree9,'')=isnull(ii.cfree9,'')
							    and isnull(sd.cfree10,'')=isnull(ii.cfree10,'')
                                and sd.ccorvouchtype = N'EB10' and isnull(sd.cchildcode,N'') = N'' and (sd.iFHQuantity > 0 or isnull(sd.iFHMoney,0) <> 0) 
                                left join ComputationUnit u with(nolock) on u.cComunitCode = ii.cebunitid 
                                where delta.irefundid =" + strtradeid + " and isnull(sd.AutoID,0) <> 0 ;";

                        // These are component lines of the same sales order, which are the EB10
                        // lines with a child code, each joined to its own EB_OrderSub row through
                        // icorrowno. They are keyed by the EB_OrderSub parentid, so they can be
                        // grouped under the order line they belong to.
                        string sqldetailCpt = @"select o.cwhcode, delta.cwhcode as crewhcode,delta.cbatch, i.iGroupType,i.cGroupCode,s.parentid
                                    ,isnull(delta.deltanum,0) as deltarefund_num,sd.* from EB_Trade t 
                                    inner join EB_Order o on t.autoid = o.parentid 
                                    left outer join EB_OrderRefundDelta delta on delta.iorderid = o.autoID 
                                    left join eb_item ii with(nolock) on ii.oid = o.citemid 
                                    inner join EB_OrderSub s  on o.autoid = s.parentid 
                                    inner join SO_SODetails sd on t.cSOID=sd.id and s.autoID = sd.icorrowno and sd.ccorvouchtype = N'EB10' and isnull(sd.cchildcode,N'') <> N''  
                                    left join inventory i on sd.cInvCode = i.cInvCode
                                    and isnull(sd.cfree1,'')=isnull(ii.cfree1,'')
								    and isnull(sd.cfree2,'')=isnull(ii.cfree2,'')
								    and isnull(sd.cfree3,'')=isnull(ii.cfree3,'')
								    and isnull(sd.cfree4,'')=isnull(ii.cfree4,'')
								    and isnull(sd.cfree5,'')=isnull(ii.cfree5,'')
								    and isnull(sd.cfree6,'')=isnull(ii.cfree6,'')
								    and isnull(sd.cfree7,'')=isnull(ii.cfree7,'')
								    and isnull(sd.cfree8,'')=isnull(ii.cfree8,'')
								    and isnull(sd.cfree9,'')=isnull(ii.cfree9,'')
								    and isnull(sd.cfree10,'')=isnull(ii.cfree10,'')
                                where delta.irefundid  = " + strtradeid + " and isnull(sd.AutoID,0) <> 0 ;";

                        // Exchange lines are EB_RefundDetails rows of this refund with
                        // bexchangeflag 1. Each is joined back through exchangefromid to the
                        // refund line it came from, and that line's item OID comes out as
                        // reItemOID, which ties the exchange line to an order line in the body
                        // loop. The two ComputationUnit joins supply the external and sales unit
                        // rates used to convert its quantity.
                        string sqlreturndetail1 = "select ex.AutoID,ex.ParentID,ex.cItemOID,ex.cwhcode as crewhcode,ex.Refund_num,ex.Refund_fee,ex.exchangefromid,ex.cbatch,ex.cFree1,ex.cFree2,ex.cFree3,ex.cFree4,ex.cFree5,ex.cFree6,ex.cFree7,ex.cFree8,ex.cFree9,ex.cFree10," +
                            "ex.cDefine22,ex.cDefine23,ex.cDefine24,ex.cDefine25,ex.cDefine26,ex.cDefine27,ex.cDefine28,ex.cDefine29,ex.cDefine30,ex.cDefine31,ex.cDefine32,ex.cDefine33,ex.cDefine34,ex.cDefine35,ex.cDefine36,ex.cDefine37," +
                            "ii.cInvCode,ii.cInvName,i.cGroupCode,i.igrouptype,i.iTaxRate,i.bTrackSaleBill,ii.cUnitID,rd.cItemOID as reItemOID,ii.cebunitid,i.cSAComUnitCode,u.ichangrate as iebchangerate,u1.ichangrate as isachangrate from EB_RefundDetails ex left outer join EB_RefundDetails rd on ex.ParentID = rd.ParentID and ex.exchangefromid = rd.AutoID " +
                            "left outer join EB_Item ii on ex.cItemOID = ii.OID  left outer join Inventory i on ii.cInvCode = i.cInvCode " +
                            "left join ComputationUnit u with(nolock) on u.cComunitCode = ii.cebunitid " +
                            "left join ComputationUnit u1 with(nolock) on u1.cComunitCode = i.cSAComUnitCode where ex.ParentID = " + strtradeid + " and ex.bexchangeflag = 1 and 1=2";

                        // All four detail sets are loaded into DataTables before any voucher work
                        // starts. The Recordsets are then closed.
                        Recordset rsTrade = new Recordset();
                        rsTrade.Open(sql, DBConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);

                        Recordset rsdetail = new Recordset();
                        rsdetail.Open(sqldetailNormal, DBConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);

                        Recordset rscptdetail = new Recordset();
                        rscptdetail.Open(sqldetailCpt, DBConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);

                        Recordset rsreturndetail = new Recordset();
                        rsreturndetail.Open(sqlreturndetail1, DBConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);

                        // Every later read of these four result sets goes through the DataTables,
                        // so building the voucher does not depend on the recordsets staying open.
                        DataTable dtTrade = ConvertRecordsetToDataTable(rsTrade);
                        DataTable dtdetail = ConvertRecordsetToDataTable(rsdetail);
                        DataTable dtcptdetail = ConvertRecordsetToDataTable(rscptdetail);
                        DataTable dtreturndetail = ConvertRecordsetToDataTable(rsreturndetail);

                        // Dictionary收集父件和子件
                        Dictionary<string, List<DataRow>> dicJobList = new Dictionary<string, List<DataRow>>();
                        if (dtcptdetail.Rows.Count > 0)
                        {
                            var jobList = from sub in EBPubClass.AsEnumerable(dtcptdetail)
                                          group sub by sub["parentid"].ToString() into result
                                          select result;
                            foreach (var result in jobList)
                            {
                                // Grouping yields each key once, so Add never meets a duplicate
                                // key here.
                                dicJobList.Add(result.Key, result.ToList());
                            }
                        }

                        rsdetail.Close();
                        rsTrade.Close();
                        rscptdetail.Close();

                        str = "CS";
                        if (dtTrade.Rows.Count > 0)
                        {
                            // The business type of the sales order picks the first argument passed
                            // to the voucher Init. 普通销售 and 分期收款 take one value and every other
                            // type takes the other. When no trade row is found, the first value is
                            // used.
                            if (dtTrade.Rows[0]["cbustype"].ToString() == "普通销售" || dtTrade.Rows[0]["cbustype"].ToString() == "分期收款")
                            {
                                ParaArray = new object[] { 10, LoginClient, DBConn, str, OBJTEMP };
                            }
                            else
                            {
                                ParaArray = new object[] { 16, LoginClient, DBConn, str, OBJTEMP };
                            }
                        }
                        else
                        {
                            ParaArray = new object[] { 10, LoginClient, DBConn, str, OBJTEMP };
                        }
                        // Init gives the component this pass's freshly opened connection, together
                        // with the login and system objects, so it is called again on every pass.
                        // Its first argument comes from the business type check above.
                        Interaction.CallByName(VoucherCO_SA, "Init", CallType.Method, ParaArray);
                        // vt is the format used whenever a define value is written as a date-time,
                        // on header and body rows alike.
                        string vt = "yyyy-MM-dd HH:mm:ss";
                        DOMDocument DOC = new DOMDocumentClass();
                        DOMDocument DOC1 = new DOMDocumentClass();
                        object ilngRowCount = 0;
                        bool blnDelOrd = false;
                        string iBillNo = string.Empty;
                        // GetVoucherData receives its two documents inside the argument array. The
                        // header row is built later in DOC and the body rows in DOC1. It runs on
                        // every pass. No voucher is built when the trade is an effective type 1
                        // trade, has no ship code, or matched no shipped sales order line. Every
                        // other refund goes down the voucher branch.
                        ParaArray = new object[] { DOC, DOC1, ilngRowCount, blnDelOrd, iBillNo };
                        // GetVoucherData fills DOC and DOC1 with the empty header and body
                        // schemas. The rows built below are appended under their //rs:data nodes.
                        Interaction.CallByName(VoucherCO_SA, "GetVoucherData", CallType.Method, ParaArray);

                        //无需生成退货单时，更新退款状态，并判断是否需要解挂、关闭订单
                        if ((strTradeStatus == "1" && strStatus == "Effective") || strcDlCode == "" || dtdetail.Rows.Count == 0)
                        {
                            // This marks order lines as partly refunded (state 2). It applies when
                            // something was refunded but quantity or absolute fee is still short
                            // of the order. Lines still referenced by another refund that is
                            // neither approved nor closed, and is not an exchange, are left alone.
                            // That refund will set their state later.
                            sb.Append("update EB_Order set cRefundState = 2 " +
                                    "where ((ISNULL(refund_fee,0) <> 0 or ISNULL(refund_num,0) <> 0) and (isnull(num,0) > isnull(refund_num,0)" +
                                    " or abs(isnull(refund_fee,0)) < abs(isnull(payment,0)))) and autoID in (select distinct o.autoID from EB_Trade t " +
                                    " inner join EB_Order o on t.autoid = o.parentid inner join EB_RefundOrder ro on ro.cShopID = t.cShopID and ro.tid = t.tid " +
                                    " inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID and rd.cItemOID = o.cItemID where ro.AutoID = " + strtradeid +
                                    ") and autoID not in(select distinct isnull(o.autoID,0) from EB_RefundOrder ro inner join EB_RefundDetails rd " +
                                    "on ro.AutoID = rd.ParentID inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o " +
                                    "on t.autoID = o.parentID and rd.cItemOID = o.cItemID where ISNULL(ro.cAuditer,'') = '' " +
                                    "and ISNULL(ro.cCloser,'') = '' and ISNULL(rd.bExchangeFlag,0) = 0 and ro.autoid <> " + strtradeid + ");");

                            // This marks order lines as fully refunded (state 3). It applies when
                            // the refunded quantity equals the ordered quantity and the absolute
                            // refund fee equals the absolute payment. For example, num 2,
                            // refund_num 2, payment 50 and refund_fee -50 qualify. Lines pending
                            // on another open refund are excluded, the same as above.
                            sb.Append("update EB_Order set cRefundState = 3 " +
                                    "where ((ISNULL(refund_fee,0) <> 0 or ISNULL(refund_num,0) <> 0) and (isnull(num,0) = isnull(refund_num,0)" +
                                    " and abs(isnull(refund_fee,0)) = abs(isnull(payment,0)))) and autoID in (select distinct o.autoID from EB_Trade t " +
                                    " inner join EB_Order o on t.autoid = o.parentid inner join EB_RefundOrder ro on ro.cShopID = t.cShopID and ro.tid = t.tid " +
                                    " inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID and rd.cItemOID = o.cItemID where ro.AutoID = " + strtradeid +
                                    ") and autoID not in(select distinct isnull(o.autoID,0) from EB_RefundOrder ro inner join EB_RefundDetails rd " +
                                    "on ro.AutoID = rd.ParentID inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o " +
                                    "on t.autoID = o.parentID and rd.cItemOID = o.cItemID where ISNULL(ro.cAuditer,'') = '' " +
                                    "and ISNULL(ro.cCloser,'') = '' and ISNULL(rd.bExchangeFlag,0) = 0 and ro.autoid <> " + strtradeid + ");");

                            // Lines whose refunded quantity and fee are both zero have their
                            // refund state cleared. This uses the same exclusion of lines that
                            // another open refund still references.
                            sb.Append("update EB_Order set cRefundState = null " +
                                    "where isnull(refund_num,0) = 0 and isnull(refund_fee,0) = 0 and autoID in (select distinct o.autoID from EB_Trade t " +
                                    " inner join EB_Order o on t.autoid = o.parentid inner join EB_RefundOrder ro on ro.cShopID = t.cShopID and ro.tid = t.tid " +
                                    " inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID and rd.cItemOID = o.cItemID where ro.AutoID = " + strtradeid +
                                    ") and autoID not in (select distinct isnull(o.autoID,0) from EB_RefundOrder ro inner join EB_RefundDetails rd " +
                                    "on ro.AutoID = rd.ParentID inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o " +
                                    "on t.autoID = o.parentID and rd.cItemOID = o.cItemID where ISNULL(ro.cAuditer,'') = '' " +
                                    "and ISNULL(ro.cCloser,'') = '' and ISNULL(rd.bExchangeFlag,0) = 0 and ro.autoid <> " + strtradeid + ");");
                            // The hold is released on this refund's trade unless one of its order
                            // lines is still in refund state 1. The three state updates above run
                            // first in the same batch, so this check sees their results.
                            sb.Append("update EB_Trade set isHold = 0,cHoldReason = N'',o2o_status = null where autoID in (select distinct t.autoID from EB_RefundOrder ro inner join EB_Trade t " +
                                " on ro.cShopID = t.cShopID and ro.tid = t.tid " +
                                " where ro.AutoID = " + strtradeid + ") and autoID not in (select distinct isnull(o.parentID,0) " +
                                "from EB_RefundOrder ro inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID inner join EB_Trade t " +
                                "on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o on t.autoID = o.parentID " +
                                "where ro.AutoID = " + strtradeid + " and o.cRefundState = 1)");
                            // All four updates run as one batch inside this refund's transaction.
                            DBConn.Execute(sb.ToString(), out _Variable, -1);

                            // The user name is quote-doubled because it is placed inside quoted
                            // SQL literals, both in the procedure and log calls and in the
                            // approver update below.
                            string strUserName = (this.ObjParam.LoginInfo.UserInfo.UserName ?? "").Replace("'", "''");
                            string TradeCloseByRefund = EBPubClass.CreateRanTableName("TradeCloseByRefund", this.ObjParam.LoginInfo);
                            // The user name is single-quote doubled because it is placed inside an
                            // N'...' literal. The procedure is given a generated table name, which
                            // it fills with the trades it closes. The close log below is then read
                            // from that table.
                            string sqlStr = string.Format("exec EB_PROC_TradeCloseByRefund '{0}','{1}',N'{2}'", TradeCloseByRefund, strtradeid, strUserName);
                            DBConn.Execute(sqlStr, out _Variable, -1);

                            // 记录解挂日志
                            string logTableName = EBPubClass.CreateWellTableName("logtable", this.ObjParam.LoginInfo);
                            // This captures the trades whose hold was just released, using the
                            // same condition as the hold update. The log procedure can then list
                            // them.
                            sqlStr = string.Format("select autoid into  {0} from eb_trade where autoID in (select distinct t.autoID from EB_RefundOrder ro inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid where ro.AutoID = " + strtradeid + ") and autoID not in (select distinct isnull(o.parentID,0) " +
                                "from EB_RefundOrder ro inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID inner join EB_Trade t " +
                                "on ro.cShopID = t.cShopID and ro.tid = t.tid inner join EB_Order o on t.autoID = o.parentID " +
                                "where ro.AutoID = " + strtradeid + " and o.cRefundState = 1)", logTableName);
                            DBConn.Execute(sqlStr, out _Variable, -1);
                            // The operation log reads the trade IDs through a select over the
                            // captured table. That table name is embedded inside the quoted N'...'
                            // text.
                            sqlStr = string.Format("exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  {0} ', '1', N'退款单审核-自动解挂', '{1}'; ", logTableName, strUserName);
                            // The first two arguments are the quoted text 'null', not SQL NULL.
                            // The fourth is '1', and the last is the quote-doubled user name.
                            DBConn.Execute(sqlStr, out _Variable, -1);

                            // 记录关闭日志
                            string logTableName2 = EBPubClass.CreateWellTableName("logtable", this.ObjParam.LoginInfo);
                            // The closed-trade IDs are copied to a second log table before the
                            // generated table is dropped. The log call after the drop reads only
                            // the copy.
                            sqlStr = string.Format("select autoid into  {0} from {1}", logTableName2, TradeCloseByRefund);
                            DBConn.Execute(sqlStr, out _Variable, -1);
                            sqlStr = string.Format("drop table {0}", TradeCloseByRefund);
                            // The drop runs on the same connection inside the open transaction,
                            // after the closed trades were copied, so nothing after it reads the
                            // generated table.
                            DBConn.Execute(sqlStr, out _Variable, -1);
                            sqlStr = string.Format("exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  {0} ', '1', N'退款单审核-自动关闭', '{1}'", logTableName2, strUserName);
                            DBConn.Execute(sqlStr, out _Variable, -1);

                            // 更新退款单审核人和审核时间
                            DBConn.Execute("update EB_RefundOrder set cAuditer = N'" + strUserName + "',dAuditTime = GETDATE() where AutoID = " + strtradeid + ";", out _Variable, -1);
                            // The commit comes after every step of this branch, so a failure in
                            // the state updates, the closing procedure, the logs or the approver
                            // stamp rolls all of them back together. ConfirmCount is not raised
                            // for refunds that finish here.
                            DBConn.CommitTrans();
                        }
                        else
                        {
                            // bOverStock is read from the sales account options for each refund
                            // that reaches the voucher path.
                            bool bOverStock = EBPubClass.getSAAccInfomation("bOverStock");
                            bool bHeadTaxRateSet = false;

                            // A voucher needs both the sales order header and at least one
                            // matching detail line. Either one missing aborts this refund.
                            if (dtTrade.Rows.Count < 1 || dtdetail.Rows.Count < 1)
                            {
                                throw new System.Exception(strrefundcode + "对应销售订单不存在，或者已经被卸载。");
                            }

                            // dtRow is the first trade row. It supplies every header field, the
                            // seller memo on parent and exchange rows, the customer code for
                            // quality checks, and the tid and created time used for demand
                            // archiving.
                            DataRow dtRow = dtTrade.Rows[0];
                            #region 主表结构
                            // dom 保存表头数据
                            IXMLDOMElement dom = DOC.createElement("z:row");
                            // csvouchtype EB10 is the same value the detail queries require in
                            // ccorvouchtype, so the voucher's source type matches the sales order
                            // lines it is built from.
                            dom.setAttribute("csvouchtype", "EB10");
                            // Returns against 普通销售 or 分期收款 use voucher type 05. Every other
                            // business type uses 06.
                            dom.setAttribute("cvouchtype", (dtRow["cbustype"].ToString() == "普通销售" || dtRow["cbustype"].ToString() == "分期收款") ? "05" : "06");
                            dom.setAttribute("csocode", dtRow["cSOCode"].ToString());
                            // The voucher date is the later of the operating date and the sales
                            // order's verify date. An operating date earlier than the verify date
                            // never dates the voucher.
                            dom.setAttribute("ddate", Convert.ToDateTime(this.ObjParam.LoginInfo.UserInfo.operDate).Date > Convert.ToDateTime(dtRow["dverifydate"]).Date ? this.ObjParam.LoginInfo.UserInfo.operDate : Convert.ToDateTime(dtRow["dverifydate"]).ToShortDateString());
                            dom.setAttribute("cbustype", dtRow["cbustype"].ToString());
                            dom.setAttribute("cstcode", dtRow["cSTcode"].ToString());
                            dom.setAttribute("ccuscode", dtRow["ccuscode"].ToString());
                            dom.setAttribute("ccusname", dtRow["ccusname"].ToString());
                            dom.setAttribute("ccusperson", dtRow["ccusperson"].ToString());
                            dom.setAttribute("ccuspersoncode", dtRow["ccuspersoncode"].ToString());
                            dom.setAttribute("cdepcode", dtRow["cDepCode"].ToString());
                            dom.setAttribute("cshipaddress", dtRow["ccusoaddress"].ToString());
                            dom.setAttribute("caddcode", dtRow["caddcode"].ToString());
                            dom.setAttribute("csccode", dtRow["cSCCode"].ToString());
                            dom.setAttribute("cpersoncode", dtRow["cPersonCode"].ToString());
                            dom.setAttribute("cexch_name", relCode);
                            dom.setAttribute("iexchrate", "1");
                            // The maker is the login user name, written as is, because here it
                            // goes into an XML attribute and not into SQL text.
                            dom.setAttribute("cmaker", _objParam.LoginInfo.UserInfo.UserName);
                            dom.setAttribute("cinvoicecompany", dtRow["cinvoicecompany"].ToString());
                            dom.setAttribute("bmustbook", "0");
                            dom.setAttribute("cmemo", dtRow["cMemo"].ToString());
                            // When the account option is on, header defines come from the refund
                            // order (rcDefineN). Otherwise they come from the sales order. Defines
                            // 4 and 6 are reformatted as date-times, and an empty value stays
                            // empty.
                            if (sDefineValueFromRefund != "")
                            {
                                dom.setAttribute("cdefine1", dtRow["rcDefine1"].ToString());
                                dom.setAttribute("cdefine2", dtRow["rcDefine2"].ToString());
                                dom.setAttribute("cdefine3", dtRow["rcDefine3"].ToString());
                                dom.setAttribute("cdefine4", dtRow["rcDefine4"].ToString() == "" ? "" : Convert.ToDateTime(dtRow["rcDefine4"].ToString()).ToString(vt));
                                dom.setAttribute("cdefine5", dtRow["rcDefine5"].ToString());
                                dom.setAttribute("cdefine6", dtRow["rcDefine6"].ToString() == "" ? "" : Convert.ToDateTime(dtRow["rcDefine6"].ToString()).ToString(vt));
                                dom.setAttribute("cdefine7", dtRow["rcDefine7"].ToString());
                                dom.setAttribute("cdefine8", dtRow["rcDefine8"].ToString());
                                dom.setAttribute("cdefine9", dtRow["rcDefine9"].ToString());
                                dom.setAttribute("cdefine10", dtRow["rcDefine10"].ToString());
                                dom.setAttribute("cdefine11", dtRow["rcDefine11"].ToString());
                                dom.setAttribute("cdefine12", dtRow["rcDefine12"].ToString());
                                dom.setAttribute("cdefine13", dtRow["rcDefine13"].ToString());
                                dom.setAttribute("cdefine14", dtRow["rcDefine14"].ToString());
                                dom.setAttribute("cdefine15", dtRow["rcDefine15"].ToString());
                                dom.setAttribute("cdefine16", dtRow["rcDefine16"].ToString());
                            }
                            else
                            {
                                dom.setAttribute("cdefine1", dtRow["cDefine1"].ToString());
                                dom.setAttribute("cdefine2", dtRow["cDefine2"].ToString());
                                dom.setAttribute("cdefine3", dtRow["cDefine3"].ToString());
                                dom.setAttribute("cdefine4", dtRow["cDefine4"].ToString() == "" ? "" : Convert.ToDateTime(dtRow["cDefine4"].ToString()).ToString(vt));
                                dom.setAttribute("cdefine5", dtRow["cDefine5"].ToString());
                                dom.setAttribute("cdefine6", dtRow["cDefine6"].ToString() == "" ? "" : Convert.ToDateTime(dtRow["cDefine6"].ToString()).ToString(vt));
                                dom.setAttribute("cdefine7", dtRow["cDefine7"].ToString());
                                dom.setAttribute("cdefine8", dtRow["cDefine8"].ToString());
                                dom.setAttribute("cdefine9", dtRow["cDefine9"].ToString());
                                dom.setAttribute("cdefine10", dtRow["cDefine10"].ToString());
                                dom.setAttribute("cdefine11", dtRow["cDefine11"].ToString());
                                dom.setAttribute("cdefine12", dtRow["cDefine12"].ToString());
                                dom.setAttribute("cdefine13", dtRow["cDefine13"].ToString());
                                dom.setAttribute("cdefine14", dtRow["cDefine14"].ToString());
                                dom.setAttribute("cdefine15", dtRow["cDefine15"].ToString());
                                dom.setAttribute("cdefine16", dtRow["cDefine16"].ToString());
                            }
                            dom.setAttribute("iswfcontrolled", "0");
                            dom.setAttribute("bcredit", "0");
                            // breturnflag 1 marks this as a red return voucher. That is why
                            // quantities and amounts below are negative.
                            dom.setAttribute("breturnflag", "1");
                            dom.setAttribute("cebtrnumber", dtRow["cebtrnumber"].ToString());
                            dom.setAttribute("cebbuyer", dtRow["cebbuyer"].ToString());
                            dom.setAttribute("cebbuyernote", dtRow["cebbuyernote"].ToString());
                            dom.setAttribute("ccontactname", dtRow["ccontactname"].ToString());
                            dom.setAttribute("cebprovince", dtRow["cebprovince"].ToString());
                            dom.setAttribute("cebcity", dtRow["cebcity"].ToString());
                            dom.setAttribute("cebdistrict", dtRow["cebdistrict"].ToString());
                            dom.setAttribute("cshipaddress", dtRow["ccusoaddress"].ToString());
                            dom.setAttribute("cmobilephone", dtRow["cmobilephone"].ToString());
                            dom.setAttribute("cinvoicecusname", dtRow["cinvoicecusname"].ToString());
                            // bnottogoldtax comes from the dispatch list joined by the trade's
                            // ship code. With no matching dispatch it is written as empty text.
                            dom.setAttribute("bnottogoldtax", dtRow["bnottogoldtax"].ToString());
                            dom.setAttribute("isale", "0");

                            // saveafterok is set when the sales option bOverStock is on. It is set
                            // again on DOC before approval and before each row close.
                            if (bOverStock)
                                dom.setAttribute("saveafterok", "1");

                            IXMLDOMNode rootNode;
                            // The header row is appended under the data node of DOC that
                            // GetVoucherData prepared. DOC is then what Save receives as its first
                            // argument.
                            rootNode = DOC.selectSingleNode("//rs:data");
                            rootNode.appendChild(dom);
                            #endregion

                            // bRefundOnly is set by the two quantity branches below and is read
                            // when choosing between a single line and a PTO parent. A row that
                            // takes neither branch keeps the value left by the previous row.
                            bool bRefundOnly = false;
                            foreach (DataRow row in dtdetail.Rows)
                            {
                                // Each detail row takes the next number before its own components
                                // or exchange lines take theirs.
                                sRowNo = sRowNo + 1;

                                // The header tax rate is taken from the first detail row only.
                                if (!bHeadTaxRateSet)
                                {
                                    dom.setAttribute("itaxrate", row["itaxrate"].ToString());
                                    bHeadTaxRateSet = true;
                                }

                                // Both values are this order line's refund deltas, which the query
                                // defaults to 0 when the delta holds no value.
                                dFee = Convert.ToDecimal(row["deltarefund_fee"].ToString());
                                decimal refund_num = Convert.ToDecimal(row["deltarefund_num"].ToString());

                                // For combination items, the quantity is scaled by the external
                                // unit rate. For example, refund 2 at iebrate 6 gives 12 in the
                                // base unit.
                                if (row["igrouptype"].ToString() != "0")
                                {
                                    //解决组合件条码退货数量没按照面向外部的数量计算问题
                                    refund_num = refund_num * Convert.ToDecimal(row["iebrate"]);
                                }
                                // The tax rate comes from the sales order line selected through
                                // sd.*. A null rate counts as 0.
                                if (row["itaxrate"] != null && row["itaxrate"] != DBNull.Value)
                                    dTaxRate = Convert.ToDecimal(row["itaxrate"]);
                                else dTaxRate = 0;

                                // Tax is extracted from a tax-inclusive fee and rounded to 2
                                // places. For example, fee 113 at rate 13 gives tax 113*13/113 =
                                // 13.00 and net 100. With rate 0 the tax is 0 and the net equals
                                // the fee.
                                dTax = decimal.Round(dFee * (dTaxRate / (100 + dTaxRate)), 2);
                                dTotalTax = dFee - dTax;

                                // Each body row is created in DOC1, the body document, and is
                                // appended to its data node only after all its attributes are set.
                                IXMLDOMElement domrow = DOC1.createElement("z:row");
                                //需要根据退货数量进行不同的判断：正常，退补，电商订单退货单只允许退货。
                                domrow.setAttribute("cfactorycode", (row["cFactoryCode"] == null || row["cFactoryCode"] == DBNull.Value) ? "" : row["cFactoryCode"].ToString());
                                domrow.setAttribute("bsaleprice", "1");
                                domrow.setAttribute("cinvcode", row["cInvCode"].ToString());
                                domrow.setAttribute("cinvname", row["cInvName"].ToString());
                                domrow.setAttribute("igrouptype", row["igrouptype"].ToString());
                                domrow.setAttribute("cgroupcode", row["cgroupcode"].ToString());
                                domrow.setAttribute("cunitid", row["cUnitID"].ToString());
                                domrow.setAttribute("iinvexchrate", row["iinvexchrate"].ToString());
                                // The row's itaxrate is the same rate used to split tax from the
                                // fee, so the row's rate and its computed amounts agree.
                                domrow.setAttribute("itaxrate", dTaxRate.ToString());

                                // Lines with a quantity are returned goods. The refund warehouse
                                // is preferred and the order warehouse is the fallback. Batch
                                // shelf-life data is copied from CurrentStock when the batch
                                // exists there.
                                if (refund_num > 0)
                                {
                                    // For example, a delta warehouse "02" and an order warehouse
                                    // "01" give "02", and an empty delta warehouse gives "01".
                                    // Service items and items with bInvType 1 carry two empty
                                    // values and so get an empty warehouse.
                                    domrow.setAttribute("cwhcode", row["crewhcode"].ToString() == "" ? row["cwhcode"].ToString() : row["crewhcode"].ToString());
                                    domrow.setAttribute("cbatch", row["cbatch"].ToString());

                                    if (row["cbatch"].ToString() != "")
                                    {
                                        // The warehouse, item code and batch are quote-doubled
                                        // before going into the literals. Only the first matching
                                        // stock row is read.
                                        var batchstr = "select  dvdate,dmdate,dexpirationdate,cexpirationdate,cmassunit,imassdate,iexpiratdatecalcu from CurrentStock " +
                                         "  where cwhcode = '" + Convert.ToString(domrow.getAttribute("cwhcode")).Replace("'", "''") + "' and  cinvcode ='" + row["cinvcode"].ToString().Replace("'", "''") + "'  and cbatch ='" + row["cbatch"].ToString().Replace("'", "''") + "'  ";
                                        Recordset rsbatch = new Recordset();
                                        rsbatch.Open(batchstr, DBConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);
                                        // BOF and EOF both false means at least one row exists. A
                                        // batch that is not in CurrentStock leaves the shelf-life
                                        // attributes unset, and each field below is copied only
                                        // when it is non-empty.
                                        if (!rsbatch.BOF && !rsbatch.EOF)
                                        {
                                            if (rsbatch.Fields["dvdate"].Value.ToString() != "")
                                            {
                                                domrow.setAttribute("dvdate", Convert.ToDateTime(rsbatch.Fields["dvdate"].Value.ToString()).Date);
                                            }
                                            if (rsbatch.Fields["dmdate"].Value.ToString() != "")
                                            {
                                                domrow.setAttribute("dmdate", Convert.ToDateTime(rsbatch.Fields["dmdate"].Value.ToString()).Date);
                                            }
                                            if (rsbatch.Fields["cexpirationdate"].Value.ToString() != "")
                                            {
                                                domrow.setAttribute("cexpirationdate", rsbatch.Fields["cexpirationdate"].Value.ToString());
                                            }
                                            if (rsbatch.Fields["dexpirationdate"].Value.ToString() != "")
                                            {
                                                domrow.setAttribute("dexpirationdate", Convert.ToDateTime(rsbatch.Fields["dexpirationdate"].Value.ToString()).Date);
                                            }
                                            if (rsbatch.Fields["cmassunit"].Value.ToString() != "")
                                            {
                                                domrow.setAttribute("cmassunit", rsbatch.Fields["cmassunit"].Value.ToString());
                                            }
                                            if (rsbatch.Fields["iexpiratdatecalcu"].Value.ToString() != "")
                                            {
                                                domrow.setAttribute("iexpiratdatecalcu", rsbatch.Fields["iexpiratdatecalcu"].Value.ToString());
                                            }
                                            if (rsbatch.Fields["imassdate"].Value.ToString() != "")
                                            {
                                                domrow.setAttribute("imassdate", rsbatch.Fields["imassdate"].Value.ToString());
                                            }
                                        }
                                        rsbatch.Close();
                                    }

                                    domrow.setAttribute("itb", "正常");
                                    bRefundOnly = false;
                                    // Quantity and amounts are written negated. For example,
                                    // refund 2, fee 113, tax 13 and quoted price 60 give iquantity
                                    // -2 and isum -113. They also give imoney -100, unit price 50,
                                    // discount 60*2-113 = 7 and kl 113*100/120 ≈ 94.17.
                                    domrow.setAttribute("iquantity", decimal.Subtract(0, refund_num));
                                    // inum is written only when the sales order line has both an
                                    // inum and a rate. For example, refund 12 at iinvexchrate 6
                                    // gives inum -2.
                                    if (row["inum"].ToString() != "" && row["iinvexchrate"].ToString() != "")
                                        domrow.setAttribute("inum", decimal.Divide(-refund_num, Convert.ToDecimal(row["iinvexchrate"])));
                                    domrow.setAttribute("iquotedprice", Convert.ToDecimal(row["iquotedprice"]));
                                    // Unit prices are written positive while totals are negated.
                                    // With refund 2, fee 113 and tax 13, iunitprice is 100/2 = 50
                                    // and itaxunitprice is 113/2 = 56.5. refund_num is above 0 in
                                    // this branch, so these divisions cannot hit a zero divisor.
                                    domrow.setAttribute("iunitprice", decimal.Divide(dTotalTax, refund_num));
                                    domrow.setAttribute("itaxunitprice", decimal.Divide(dFee, refund_num));
                                    domrow.setAttribute("imoney", decimal.Subtract(0, dTotalTax));
                                    domrow.setAttribute("itax", decimal.Subtract(0, dTax));
                                    domrow.setAttribute("isum", decimal.Subtract(0, dFee));
                                    domrow.setAttribute("idiscount", Convert.ToDecimal(row["iquotedprice"]) * refund_num - dFee);
                                    domrow.setAttribute("inatunitprice", decimal.Divide(dTotalTax, refund_num));
                                    domrow.setAttribute("inatmoney", decimal.Subtract(0, dTotalTax));
                                    domrow.setAttribute("inattax", decimal.Subtract(0, dTax));
                                    domrow.setAttribute("inatsum", decimal.Subtract(0, dFee));
                                    domrow.setAttribute("inatdiscount", Convert.ToDecimal(row["iquotedprice"]) * refund_num - dFee);
                                    // A zero quoted price gives kl 100, which avoids dividing by
                                    // zero. A zero fee gives kl 0.
                                    if (Convert.ToDecimal(row["iquotedprice"]) == 0)
                                        domrow.setAttribute("kl", "100");
                                    else
                                        domrow.setAttribute("kl", dFee == 0 ? "0" : (dFee * 100 / (Convert.ToDecimal(row["iquotedprice"]) * refund_num)).ToString());
                                    // kl2 is copied unchanged from the sales order line.
                                    domrow.setAttribute("kl2", Convert.ToDecimal(row["kl2"]));
                                }
                                else if (refund_num == 0)
                                {
                                    // A money-only line with quantity 0 counts as 正常 when it is
                                    // postage or a discount, and otherwise as 退补. Only 退补 lines
                                    // are kept from being expanded into components. Amounts stay
                                    // negated, while unit prices and discount are 0.
                                    if (row["isPostFee"].ToString() == "1" || row["isDiscount"].ToString() == "1")
                                    {
                                        domrow.setAttribute("itb", "正常");
                                        bRefundOnly = false;
                                    }
                                    else
                                    {
                                        domrow.setAttribute("itb", "退补");
                                        bRefundOnly = true;
                                    }
                                    // Money-only lines carry no warehouse and a zero quantity.
                                    // inum is written as 0 only when the sales order line has an
                                    // inum.
                                    domrow.setAttribute("cwhcode", "");
                                    domrow.setAttribute("iquantity", 0);
                                    if (row["inum"].ToString() != "")
                                        domrow.setAttribute("inum", 0);
                                    domrow.setAttribute("iquotedprice", Convert.ToDecimal(row["iquotedprice"]));
                                    domrow.setAttribute("iunitprice", 0);
                                    domrow.setAttribute("itaxunitprice", 0);
                                    domrow.setAttribute("imoney", decimal.Subtract(0, dTotalTax));
                                    domrow.setAttribute("itax", decimal.Subtract(0, dTax));
                                    domrow.setAttribute("isum", decimal.Subtract(0, dFee));
                                    domrow.setAttribute("idiscount",  0);
                                    domrow.setAttribute("inatunitprice",  0);
                                    domrow.setAttribute("inatmoney", decimal.Subtract(0, dTotalTax));
                                    domrow.setAttribute("inattax", decimal.Subtract(0, dTax));
                                    domrow.setAttribute("inatsum", decimal.Subtract(0, dFee));
                                    domrow.setAttribute("inatdiscount", 0);
                                    // Here kl comes from the sales order line instead of being
                                    // computed from the fee and the quoted price.
                                    domrow.setAttribute("kl", Convert.ToDecimal(row["kl"]));
                                    domrow.setAttribute("kl2", Convert.ToDecimal(row["kl2"]));
                                }

                                // A line whose delta quantity is negative passes neither branch
                                // above. It keeps no quantity or amount attributes but is still
                                // appended.
                                domrow.setAttribute("cfree1", row["cFree1"].ToString());
                                domrow.setAttribute("cfree2", row["cFree2"].ToString());
                                domrow.setAttribute("cfree3", row["cFree3"].ToString());
                                domrow.setAttribute("cfree4", row["cFree4"].ToString());
                                domrow.setAttribute("cfree5", row["cFree5"].ToString());
                                domrow.setAttribute("cfree6", row["cFree6"].ToString());
                                domrow.setAttribute("cfree7", row["cFree7"].ToString());
                                domrow.setAttribute("cfree8", row["cFree8"].ToString());
                                domrow.setAttribute("cfree9", row["cFree9"].ToString());
                                domrow.setAttribute("cfree10", row["cFree10"].ToString());

                                // Body defines 22 to 37 follow the same switch as the header.
                                // Defines 36 and 37 are reformatted as date-times, and an empty
                                // value stays empty.
                                if (sSODefineValueFromRefund != "")
                                {
                                    domrow.setAttribute("cdefine22", row["rcDefine22"].ToString());
                                    domrow.setAttribute("cdefine23", row["rcDefine23"].ToString());
                                    domrow.setAttribute("cdefine24", row["rcDefine24"].ToString());
                                    domrow.setAttribute("cdefine25", row["rcDefine25"].ToString());
                                    domrow.setAttribute("cdefine26", row["rcDefine26"].ToString());
                                    domrow.setAttribute("cdefine27", row["rcDefine27"].ToString());
                                    domrow.setAttribute("cdefine28", row["rcDefine28"].ToString());
                                    domrow.setAttribute("cdefine29", row["rcDefine29"].ToString());
                                    domrow.setAttribute("cdefine30", row["rcDefine30"].ToString());
                                    domrow.setAttribute("cdefine31", row["rcDefine31"].ToString());
                                    domrow.setAttribute("cdefine32", row["rcDefine32"].ToString());
                                    domrow.setAttribute("cdefine33", row["rcDefine33"].ToString());
                                    domrow.setAttribute("cdefine34", row["rcDefine34"].ToString());
                                    domrow.setAttribute("cdefine35", row["rcDefine35"].ToString());
                                    domrow.setAttribute("cdefine36", row["rcDefine36"].ToString() == "" ? "" : Convert.ToDateTime(row["rcDefine36"]).ToString(vt));
                                    domrow.setAttribute("cdefine37", row["rcDefine37"].ToString() == "" ? "" : Convert.ToDateTime(row["rcDefine37"]).ToString(vt));
                                }
                                else
                                {
                                    domrow.setAttribute("cdefine22", row["cDefine22"].ToString());
                                    domrow.setAttribute("cdefine23", row["cDefine23"].ToString());
                                    domrow.setAttribute("cdefine24", row["cDefine24"].ToString());
                                    domrow.setAttribute("cdefine25", row["cDefine25"].ToString());
                                    domrow.setAttribute("cdefine26", row["cDefine26"].ToString());
                                    domrow.setAttribute("cdefine27", row["cDefine27"].ToString());
                                    domrow.setAttribute("cdefine28", row["cDefine28"].ToString());
                                    domrow.setAttribute("cdefine29", row["cDefine29"].ToString());
                                    domrow.setAttribute("cdefine30", row["cDefine30"].ToString());
                                    domrow.setAttribute("cdefine31", row["cDefine31"].ToString());
                                    domrow.setAttribute("cdefine32", row["cDefine32"].ToString());
                                    domrow.setAttribute("cdefine33", row["cDefine33"].ToString());
                                    domrow.setAttribute("cdefine34", row["cDefine34"].ToString());
                                    domrow.setAttribute("cdefine35", row["cDefine35"].ToString());
                                    domrow.setAttribute("cdefine36", row["cDefine36"].ToString() == "" ? "" : Convert.ToDateTime(row["cDefine36"]).ToString(vt));
                                    domrow.setAttribute("cdefine37", row["cDefine37"].ToString() == "" ? "" : Convert.ToDateTime(row["cDefine37"]).ToString(vt));
                                }


                                // These four attributes link the return row to its source sales
                                // order line by order code, line ID and row number. iSOsID and
                                // iRowNo come from the sd.* columns.
                                domrow.setAttribute("cordercode", row["cSOCode"].ToString());
                                domrow.setAttribute("csocode", row["cSOCode"].ToString());
                                domrow.setAttribute("isosid", row["iSOsID"].ToString());
                                domrow.setAttribute("iorderrowno", row["iRowNo"].ToString());

                                // Parent rows and exchange rows carry the trade's seller memo.
                                // Component rows do not set it.
                                domrow.setAttribute("memo", dtRow["seller_memo"].ToString());

                                domrow.setAttribute("editprop", "A");
                                // irowno is the running counter. The sales order's own row number
                                // goes into iorderrowno.
                                domrow.setAttribute("irowno", sRowNo.ToString());
                                domrow.setAttribute("bgift", row["bgift"].ToString());
                                // The retail settle amount is the negated difference of storage
                                // refund and storage discount. For example, 30 and 5 give -25.
                                domrow.setAttribute("fretailsettleamount", decimal.Zero - (Convert.ToDecimal(row["deltastoragerefund"]) - Convert.ToDecimal(row["deltastoragediscount"])));
                                // The quality check result is computed for each inventory code and
                                // customer code and written as the row's bqaneedcheck.
                                domrow.setAttribute("bqaneedcheck", bInvNeedQMCheck(LoginClient, row["cInvCode"].ToString(), dtRow["ccuscode"].ToString()));
                                // Demand tracking is copied only when the order line is of demand
                                // type 4. An empty demand type is skipped before conversion.
                                if (row["idemandtype"].ToString() != "" && Convert.ToInt32(row["idemandtype"]) == 4)
                                {
                                    domrow.setAttribute("idemandtype", "4");
                                    domrow.setAttribute("cdemandmemo", "电商订单交易编号");
                                    domrow.setAttribute("cdemandcode", row["cdemandcode"].ToString());
                                    domrow.setAttribute("cdemandid", row["cdemandcode"].ToString());
                                }
                                // Refund-only lines, and lines with no components, are priced as
                                // single lines. Otherwise the line becomes a PTO parent with no
                                // warehouse. Each of its components then follows as a zero-amount
                                // row with kl 100, drawing its own row number from the shared
                                // counter.
                                if (bRefundOnly || !dicJobList.ContainsKey(row["iOrderID"].ToString()))
                                {
                                    domrow.setAttribute("icalctype", "1");
                                    domrow.setAttribute("bptomodel", "否");
                                    rootNode = DOC1.selectSingleNode("//rs:data");
                                    rootNode.appendChild(domrow);
                                }
                                else
                                {
                                    domrow.setAttribute("icalctype", "0");
                                    domrow.setAttribute("bptomodel", "是");
                                    domrow.setAttribute("cwhcode", "");
                                    // The PTO parent takes cparentcode from the sales order line
                                    // and keeps the amounts computed above. Its components below
                                    // carry quantities but no money.
                                    domrow.setAttribute("cparentcode", row["cparentcode"].ToString());

                                    rootNode = DOC1.selectSingleNode("//rs:data");
                                    rootNode.appendChild(domrow);

                                    decimal jobfreturnNum = 0;
                                    // Components are appended in the order the grouping produced
                                    // them, each on the next row number, right after their parent.
                                    foreach (DataRow item in dicJobList[row["iOrderID"].ToString()])
                                    {
                                        sRowNo = sRowNo + 1;
                                        IXMLDOMElement jobDomrow = DOC1.createElement("z:row");
                                        jobDomrow.setAttribute("cfactorycode", (item["cFactoryCode"] == null || item["cFactoryCode"] == DBNull.Value) ? "" : item["cFactoryCode"].ToString());
                                        jobDomrow.setAttribute("icalctype", "0");
                                        jobDomrow.setAttribute("bptomodel", "否");
                                        jobDomrow.setAttribute("cchildcode", item["cchildcode"].ToString());
                                        jobDomrow.setAttribute("fchildqty", item["fchildqty"].ToString());
                                        jobDomrow.setAttribute("fchildrate", item["fchildrate"].ToString());
                                        // The component quantity is the parent quantity times the
                                        // per-unit child quantity, negated. For example, refund 2
                                        // with fchildqty 3 gives -6.
                                        jobfreturnNum = -refund_num * Convert.ToDecimal(item["fchildqty"]);

                                        jobDomrow.setAttribute("bsaleprice", "1");
                                        jobDomrow.setAttribute("cinvcode", item["cInvCode"].ToString());
                                        jobDomrow.setAttribute("cinvname", item["cInvName"].ToString());
                                        // Component rows prefer the delta warehouse over the order
                                        // warehouse, the same rule as single lines. The component
                                        // query has no service or bInvType case, so a component
                                        // warehouse is never blanked that way.
                                        jobDomrow.setAttribute("cwhcode", item["crewhcode"].ToString() == "" ? item["cwhcode"].ToString() : item["crewhcode"].ToString());
                                        jobDomrow.setAttribute("igrouptype", item["igrouptype"].ToString());
                                        jobDomrow.setAttribute("cgroupcode", item["cgroupcode"].ToString());
                                        jobDomrow.setAttribute("iquantity", jobfreturnNum);
                                        // For example, a component quantity of -6 at iinvexchrate
                                        // 3 gives inum -2. inum is skipped when either value is
                                        // empty.
                                        if (item["inum"].ToString() != "" && item["iinvexchrate"].ToString() != "")
                                            jobDomrow.setAttribute("inum", Convert.ToDecimal(jobfreturnNum) / Convert.ToDecimal(item["iinvexchrate"].ToString()));

                                        jobDomrow.setAttribute("cunitid", item["cUnitID"].ToString());
                                        jobDomrow.setAttribute("iinvexchrate", item["iinvexchrate"].ToString());
                                        // The component's tax rate comes from its own sales order
                                        // line, not from the parent's.
                                        jobDomrow.setAttribute("itaxrate", Convert.ToDecimal(item["itaxrate"]));
                                        jobDomrow.setAttribute("iquotedprice", 0);
                                        jobDomrow.setAttribute("iunitprice", (decimal)0);
                                        jobDomrow.setAttribute("itaxunitprice", (decimal)0);
                                        jobDomrow.setAttribute("imoney", (decimal)0);
                                        jobDomrow.setAttribute("itax", (decimal)0);
                                        jobDomrow.setAttribute("isum", (decimal)0);
                                        jobDomrow.setAttribute("idiscount", (decimal)0);
                                        jobDomrow.setAttribute("inatunitprice", (decimal)0);
                                        jobDomrow.setAttribute("inatmoney", (decimal)0);
                                        jobDomrow.setAttribute("inattax", (decimal)0);
                                        jobDomrow.setAttribute("inatsum", (decimal)0);
                                        jobDomrow.setAttribute("inatdiscount", (decimal)0);

                                        jobDomrow.setAttribute("kl", 100);
                                        jobDomrow.setAttribute("kl2", Convert.ToDecimal(item["kl2"]));
                                        jobDomrow.setAttribute("cfree1", item["cFree1"].ToString());
                                        jobDomrow.setAttribute("cfree2", item["cFree2"].ToString());
                                        jobDomrow.setAttribute("cfree3", item["cFree3"].ToString());
                                        jobDomrow.setAttribute("cfree4", item["cFree4"].ToString());
                                        jobDomrow.setAttribute("cfree5", item["cFree5"].ToString());
                                        jobDomrow.setAttribute("cfree6", item["cFree6"].ToString());
                                        jobDomrow.setAttribute("cfree7", item["cFree7"].ToString());
                                        jobDomrow.setAttribute("cfree8", item["cFree8"].ToString());
                                        jobDomrow.setAttribute("cfree9", item["cFree9"].ToString());
                                        jobDomrow.setAttribute("cfree10", item["cFree10"].ToString());
                                        jobDomrow.setAttribute("cdefine22", item["cDefine22"].ToString());
                                        jobDomrow.setAttribute("cdefine23", item["cDefine23"].ToString());
                                        jobDomrow.setAttribute("cdefine24", item["cDefine24"].ToString());
                                        jobDomrow.setAttribute("cdefine25", item["cDefine25"].ToString());
                                        jobDomrow.setAttribute("cdefine26", item["cDefine26"].ToString());
                                        jobDomrow.setAttribute("cdefine27", item["cDefine27"].ToString());
                                        jobDomrow.setAttribute("cdefine28", item["cDefine28"].ToString());
                                        jobDomrow.setAttribute("cdefine29", item["cDefine29"].ToString());
                                        jobDomrow.setAttribute("cdefine30", item["cDefine30"].ToString());
                                        jobDomrow.setAttribute("cdefine31", item["cDefine31"].ToString());
                                        jobDomrow.setAttribute("cdefine32", item["cDefine32"].ToString());
                                        jobDomrow.setAttribute("cdefine33", item["cDefine33"].ToString());
                                        jobDomrow.setAttribute("cdefine34", item["cDefine34"].ToString());
                                        jobDomrow.setAttribute("cdefine35", item["cDefine35"].ToString());
                                        jobDomrow.setAttribute("cdefine36", item["cDefine36"].ToString() == "" ? "" : Convert.ToDateTime(item["cDefine36"]).ToString(vt));
                                        jobDomrow.setAttribute("cdefine37", item["cDefine37"].ToString() == "" ? "" : Convert.ToDateTime(item["cDefine37"]).ToString(vt));
                                        jobDomrow.setAttribute("cordercode", item["cSOCode"].ToString());
                                        jobDomrow.setAttribute("csocode", item["cSOCode"].ToString());
                                        jobDomrow.setAttribute("isosid", item["iSOsID"].ToString());
                                        jobDomrow.setAttribute("iorderrowno", item["iRowNo"].ToString());
                                        jobDomrow.setAttribute("editprop", "A");
                                        jobDomrow.setAttribute("irowno", sRowNo.ToString());
                                        jobDomrow.setAttribute("bgift", item["bgift"].ToString());
                                        jobDomrow.setAttribute("bqaneedcheck", bInvNeedQMCheck(LoginClient, item["cInvCode"].ToString(), dtRow["ccuscode"].ToString()));
                                        // A DBNull demand type is skipped here before int.Parse
                                        // reads the text. These are the component's own sales
                                        // order demand values.
                                        if (item["idemandtype"] != DBNull.Value && int.Parse(item["idemandtype"].ToString()) == 4)
                                        {
                                            jobDomrow.setAttribute("idemandtype", "4");
                                            jobDomrow.setAttribute("cdemandmemo", "电商订单交易编号");
                                            jobDomrow.setAttribute("cdemandcode", item["cdemandcode"].ToString());
                                            jobDomrow.setAttribute("cdemandid", item["cdemandcode"].ToString());
                                        }
                                        rootNode = DOC1.selectSingleNode("//rs:data");
                                        rootNode.appendChild(jobDomrow);
                                    }
                                }
                                // This walks backwards because matched rows are removed as they
                                // are used. Removing them keeps indexes valid and lets each
                                // exchange row attach to one order line only.
                                for (int i = dtreturndetail.Rows.Count - 1; i>=0; i--)
                                {
                                    DataRow lrow = dtreturndetail.Rows[i];
                                    // An exchange line attaches to the order line whose cItemID
                                    // equals its reItemOID. It is appended right after that line
                                    // and its components.
                                    if (lrow["reItemOID"].ToString() == row["cItemID"].ToString())
                                    {
                                        sRowNo = sRowNo + 1;
                                        IXMLDOMElement domrow1 = DOC1.createElement("z:row");
                                        domrow1.setAttribute("bsaleprice", "1");
                                        domrow1.setAttribute("cinvcode", lrow["cInvCode"].ToString().Trim());
                                        domrow1.setAttribute("cinvname", lrow["cInvName"].ToString().Trim());
                                        domrow1.setAttribute("igrouptype", lrow["igrouptype"].ToString().Trim());
                                        domrow1.setAttribute("cgroupcode", lrow["cgroupcode"].ToString().Trim());
                                        // Group type 0 writes only the base quantity. For type 1,
                                        // when the item unit equals the external unit, the sales
                                        // unit is used and inum is quantity/rate. Otherwise the
                                        // external unit is used and iquantity is inum*rate. For
                                        // example, 3 at rate 12 gives 36. Any other type uses a
                                        // rate of 1.
                                        if (lrow["iGroupType"].ToString() == "0")
                                        {
                                            domrow1.setAttribute("iinvexchrate",0 );
                                            domrow1.setAttribute("iquantity", lrow["refund_num"].ToString());
                                        }
                                        else if (lrow["iGroupType"].ToString() == "1")
                                        {
                                            //销售默认按照业务数量登记
                                            if (lrow["cunitid"].ToString() == lrow["cebunitid"].ToString())
                                            {
                                                domrow1.setAttribute("cunitid", lrow["cSAComUnitCode"].ToString().Trim());
                                                domrow1.setAttribute("iinvexchrate", lrow["isachangrate"].ToString());
                                                domrow1.setAttribute("iquantity", lrow["refund_num"].ToString());
                                                domrow1.setAttribute("inum", decimal.Divide(decimal.Parse(lrow["refund_num"].ToString()), decimal.Parse(lrow["isachangrate"].ToString())));
                                            }
                                            else
                                            {
                                                domrow1.setAttribute("cunitid", lrow["cebunitid"].ToString().Trim());
                                                domrow1.setAttribute("iinvexchrate", lrow["iebchangerate"].ToString());
                                                domrow1.setAttribute("inum",lrow["refund_num"].ToString());
                                                domrow1.setAttribute("iquantity", decimal.Multiply(decimal.Parse(lrow["refund_num"].ToString()), decimal.Parse(lrow["iebchangerate"].ToString())));
                                            }
                                        }
                                        else
                                        {
                                            domrow1.setAttribute("iinvexchrate",1 );
                                            domrow1.setAttribute("inum", lrow["refund_num"].ToString());
                                            domrow1.setAttribute("cunitid", lrow["cebunitid"].ToString().Trim());
                                            domrow1.setAttribute("iquantity", lrow["refund_num"].ToString());
                                        }
                                        // The exchange row's tax rate is the inventory's iTaxRate,
                                        // trimmed, not a sales order line's rate.
                                        domrow1.setAttribute("itaxrate",  lrow["iTaxRate"].ToString().Trim());
                                        domrow1.setAttribute("itb", "正常");
                                        // An exchange line without its own warehouse takes the
                                        // order line's warehouse.
                                        domrow1.setAttribute("cwhcode", lrow["crewhcode"].ToString() == "" ? row["cwhcode"].ToString().Trim(): lrow["crewhcode"].ToString().Trim());
                                        domrow1.setAttribute("cbatch", lrow["cbatch"].ToString());
                                        if (row["cbatch"].ToString() != "")
                                        {
                                            var batchstr = "select  dvdate,dmdate,dexpirationdate,cexpirationdate,cmassunit,imassdate,iexpiratdatecalcu from CurrentStock " +
                                             "  where cwhcode = '" + Convert.ToString(domrow1.getAttribute("cwhcode")).Replace("'", "''") + "' and  cinvcode ='" + row["cinvcode"].ToString().Trim().Replace("'", "''") + "'  and cbatch ='" + row["cbatch"].ToString().Trim().Replace("'", "''") + "'  ";
                                            Recordset rsbatch = new Recordset();
                                            rsbatch.Open(batchstr, DBConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);
                                            if (!rsbatch.BOF && !rsbatch.EOF)
                                            {
                                                if (rsbatch.Fields["dvdate"].Value.ToString() != "")
                                                {
                                                    domrow1.setAttribute("dvdate", Convert.ToDateTime(rsbatch.Fields["dvdate"].Value.ToString()).Date);
                                                }
                                                if (rsbatch.Fields["dmdate"].Value.ToString() != "")
                                                {
                                                    domrow1.setAttribute("dmdate", Convert.ToDateTime(rsbatch.Fields["dmdate"].Value.ToString()).Date);
                                                }
                                                if (rsbatch.Fields["cexpirationdate"].Value.ToString() != "")
                                                {
                                                    domrow1.setAttribute("cexpirationdate", rsbatch.Fields["cexpirationdate"].Value.ToString());
                                                }
                                                if (rsbatch.Fields["dexpirationdate"].Value.ToString() != "")
                                                {
                                                    domrow1.setAttribute("dexpirationdate", Convert.ToDateTime(rsbatch.Fields["dexpirationdate"].Value.ToString()).Date);
                                                }
                                                if (rsbatch.Fields["cmassunit"].Value.ToString() != "")
                                                {
                                                    domrow1.setAttribute("cmassunit", rsbatch.Fields["cmassunit"].Value.ToString());
                                                }
                                                if (rsbatch.Fields["iexpiratdatecalcu"].Value.ToString() != "")
                                                {
                                                    domrow1.setAttribute("iexpiratdatecalcu", rsbatch.Fields["iexpiratdatecalcu"].Value.ToString());
                                                }
                                                if (rsbatch.Fields["imassdate"].Value.ToString() != "")
                                                {
                                                    domrow1.setAttribute("imassdate", rsbatch.Fields["imassdate"].Value.ToString());
                                                }
                                            }
                                            rsbatch.Close();
                                        }
                                        // Exchange rows carry quantities but no money, so every
                                        // price, amount and discount on them is 0.
                                        domrow1.setAttribute("iquotedprice", 0);
                                        domrow1.setAttribute("iunitprice", 0);
                                        domrow1.setAttribute("itaxunitprice", 0);
                                        domrow1.setAttribute("imoney", 0);
                                        domrow1.setAttribute("itax", 0);
                                        domrow1.setAttribute("isum", 0);
                                        domrow1.setAttribute("idiscount", 0);
                                        domrow1.setAttribute("inatunitprice", 0);
                                        domrow1.setAttribute("inatmoney", 0);
                                        domrow1.setAttribute("inattax", 0);
                                        domrow1.setAttribute("inatsum", 0);
                                        domrow1.setAttribute("inatdiscount", 0);

                                        domrow1.setAttribute("cfree1", lrow["cFree1"].ToString());
                                        domrow1.setAttribute("cfree2", lrow["cFree2"].ToString());
                                        domrow1.setAttribute("cfree3", lrow["cFree3"].ToString());
                                        domrow1.setAttribute("cfree4", lrow["cFree4"].ToString());
                                        domrow1.setAttribute("cfree5", lrow["cFree5"].ToString());
                                        domrow1.setAttribute("cfree6", lrow["cFree6"].ToString());
                                        domrow1.setAttribute("cfree7", lrow["cFree7"].ToString());
                                        domrow1.setAttribute("cfree8", lrow["cFree8"].ToString());
                                        domrow1.setAttribute("cfree9", lrow["cFree9"].ToString());
                                        domrow1.setAttribute("cfree10", lrow["cFree10"].ToString());
                                        domrow1.setAttribute("cdefine22", lrow["cDefine22"].ToString());
                                        domrow1.setAttribute("cdefine23", lrow["cDefine23"].ToString());
                                        domrow1.setAttribute("cdefine24", lrow["cDefine24"].ToString());
                                        domrow1.setAttribute("cdefine25", lrow["cDefine25"].ToString());
                                        domrow1.setAttribute("cdefine26", lrow["cDefine26"].ToString());
                                        domrow1.setAttribute("cdefine27", lrow["cDefine27"].ToString());
                                        domrow1.setAttribute("cdefine28", lrow["cDefine28"].ToString());
                                        domrow1.setAttribute("cdefine29", lrow["cDefine29"].ToString());
                                        domrow1.setAttribute("cdefine30", lrow["cDefine30"].ToString());
                                        domrow1.setAttribute("cdefine31", lrow["cDefine31"].ToString());
                                        domrow1.setAttribute("cdefine32", lrow["cDefine32"].ToString());
                                        domrow1.setAttribute("cdefine33", lrow["cDefine33"].ToString());
                                        domrow1.setAttribute("cdefine34", lrow["cDefine34"].ToString());
                                        domrow1.setAttribute("cdefine35", lrow["cDefine35"].ToString());
                                        domrow1.setAttribute("cdefine36", lrow["cDefine36"].ToString() == "" ? "" : Convert.ToDateTime(lrow["cDefine36"].ToString()).ToString(vt));
                                        domrow1.setAttribute("cdefine37", lrow["cDefine37"].ToString() == "" ? "" : Convert.ToDateTime(lrow["cDefine37"].ToString()).ToString(vt));
                                        // Unlike parent rows, exchange rows have no link to a
                                        // sales order line. Order code, line ID and row number are
                                        // all written empty.
                                        domrow1.setAttribute("cordercode", "");
                                        domrow1.setAttribute("csocode", "");
                                        domrow1.setAttribute("isosid", "");
                                        domrow1.setAttribute("iorderrowno", "");

                                        domrow1.setAttribute("memo", dtRow["seller_memo"].ToString());

                                        domrow1.setAttribute("editprop", "A");
                                        domrow1.setAttribute("irowno", sRowNo.ToString());
                                        // Exchange rows are priced as single lines, are never PTO
                                        // parents, and have bgift fixed at 0.
                                        domrow1.setAttribute("icalctype", "1");
                                        domrow1.setAttribute("bptomodel", "否");
                                        domrow1.setAttribute("bgift", "0");
                                        domrow1.setAttribute("bqaneedcheck", bInvNeedQMCheck(LoginClient, lrow["cInvCode"].ToString(), dtRow["ccuscode"].ToString()));
                                        //追加赠品退货，相应的需求分类要写
                                        if ((lrow["bTrackSaleBill"].ToString()) != null && Convert.ToBoolean(lrow["bTrackSaleBill"].ToString()))
                                        {
                                            // When the item tracks sales bills, demand tracking is
                                            // filled in from one of two sources. The requirement
                                            // class named by the account option cDemandCode is
                                            // preferred. When no such class exists, the trade's
                                            // tid is archived as a demand code and used instead.
                                            string sDemand = EBPubClass.GetAccInfoStr("cDemandCode", null, null);
                                            string strsql = "SELECT cRClassCode,cRClassName from AA_RequirementClass where cRClassCode=N'" + (sDemand ?? "").Replace("'", "''") + "'";
                                            // This lookup goes through SqlDB rather than the ADODB
                                            // connection. The reader is closed in both branches
                                            // before anything else runs.
                                            SqlDataReader reader = SqlDB.ExecuteReader(strsql);
                                            if (reader.Read())
                                            {
                                                domrow1.setAttribute("idemandtype", "4");    //需求跟踪行类别,需求类别4：电商订单交易编号
                                                domrow1.setAttribute("cdemandmemo", reader["cRClassName"].ToString());  //需求分类名称
                                                domrow1.setAttribute("cdemandcode", reader["cRClassCode"].ToString());  //需求分类代码
                                                reader.Close();
                                            }
                                            else
                                            {
                                                reader.Close();
                                                // The created time, in vt format, becomes the
                                                // archive date. An empty created value is replaced
                                                // by a fixed quoted date literal.
                                                string strdate = dtRow["created"].ToString() == "" ? "'9999-12-31'" : Convert.ToDateTime(dtRow["created"].ToString()).ToString(vt);
                                                //需求追踪号归档
                                                string demandArcError = CheckAddDemandArc(dtRow["tid"].ToString(), "电商订单交易编号", strdate, LoginClient);
                                                // A non-empty message from the archive call aborts
                                                // this refund with that message. The trade's tid
                                                // then becomes the demand code.
                                                if (!String.IsNullOrEmpty(demandArcError))
                                                {
                                                    throw new Exception(demandArcError);
                                                }
                                                domrow1.setAttribute("idemandtype", "4");    //需求跟踪行类别,需求类别4：电商订单交易编号
                                                domrow1.setAttribute("cdemandmemo", "电商订单交易编号");  //需求分类名称
                                                domrow1.setAttribute("cdemandcode", dtRow["tid"].ToString());  //需求分类代码
                                            }
                                        }
                                        rootNode = DOC1.selectSingleNode("//rs:data");
                                        rootNode.appendChild(domrow1);
                                        // RemoveAt at index i only shifts rows above i, which have
                                        // already been checked, so the backward loop still visits
                                        // each remaining row once.
                                        dtreturndetail.Rows.RemoveAt(i);
                                        // Once every exchange line is used up, the search ends
                                        // early for this order line.
                                        if (dtreturndetail.Rows.Count <= 0)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                            // Save receives the header document, the body document, a 0 and a new
                            // object, in that order.
                            object obj = new Object();
                            ParaArray = new object[] { DOC, DOC1, 0, obj };
                            // Save returns an empty string on success. Otherwise the message is
                            // cut at "，详细错误如下" and the customer name and unpaid amount from each
                            // credit and credit-date error in DOC are appended. Split always
                            // returns at least one element, so sArray[0] exists.
                            string voucherMsg = (string)Interaction.CallByName(VoucherCO_SA, "Save", CallType.Method, ParaArray);
                            // A null or empty result means success. Any other text is condensed
                            // and thrown, which rolls back this refund.
                            if (voucherMsg != null && voucherMsg != "")
                            {
                                //整理错误信息
                                string[] sArray = System.Text.RegularExpressions.Regex.Split(voucherMsg, "，详细错误如下", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                                if (sArray.Length > 0)
                                {
                                    voucherMsg = sArray[0];
                                }
                                // Each credit error adds its cname directly followed by its unpay
                                // value, with no separator. Two credit errors give the condensed
                                // message, then a name and an amount, then another name and
                                // amount, all run together.
                                if (DOC.selectNodes("//error/credit") != null && DOC.selectNodes("//error/credit").length > 0)
                                {
                                    for (int i = 0; i < DOC.selectNodes("//error/credit").length; i++)
                                    {
                                        voucherMsg += DOC.selectNodes("//error/credit").get_item(i).attributes.getNamedItem("cname").nodeValue +
                                            DOC.selectNodes("//error/credit").get_item(i).attributes.getNamedItem("unpay").nodeValue.ToString();
                                    }
                                }
                                if (DOC.selectNodes("//error/creditdate") != null && DOC.selectNodes("//error/creditdate").length > 0)
                                {
                                    for (int i = 0; i < DOC.selectNodes("//error/creditdate").length; i++)
                                    {
                                        voucherMsg += DOC.selectNodes("//error/creditdate").get_item(i).attributes.getNamedItem("cname").nodeValue +
                                            DOC.selectNodes("//error/creditdate").get_item(i).attributes.getNamedItem("unpay").nodeValue.ToString();
                                    }
                                }
                                // The catch block rolls back this refund's transaction and records
                                // this message. The loop then continues with the next ID.
                                throw new System.Exception(voucherMsg);
                            }

                            // bFlag is passed to VerifyVouch as true, next to DOC.
                            bool bFlag = true;

                            //销售不允许超可用量标识的处理
                            if (bOverStock)
                            {
                                // The first z:row in DOC is the header, so saveafterok is written
                                // on the header again before approval.
                                dom = (IXMLDOMElement)DOC.getElementsByTagName("z:row").get_item(0);
                                dom.setAttribute("saveafterok", "1");
                            }

                            // VerifyVouch receives DOC as it stands after Save, so the approval
                            // acts on the voucher that Save just stored.
                            object[] vbArray = new object[] { DOC, bFlag };
                            // VerifyVouch approves the saved voucher. Its error text is condensed
                            // in the same way as for Save.
                            voucherMsg = (string)Interaction.CallByName(VoucherCO_SA, "VerifyVouch", CallType.Method, vbArray);

                            if (voucherMsg != null && voucherMsg != "")
                            {
                                //整理错误信息
                                string[] sArray = System.Text.RegularExpressions.Regex.Split(voucherMsg, "，详细错误如下", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                                if (sArray.Length > 0)
                                {
                                    voucherMsg = sArray[0];
                                }
                                // In this path the credit details are collected in strEx, which
                                // becomes the thrown message.
                                string strEx = voucherMsg;
                                if (DOC.selectNodes("//error/credit") != null && DOC.selectNodes("//error/credit").length > 0)
                                {
                                    for (int i = 0; i < DOC.selectNodes("//error/credit").length; i++)
                                    {
                                        strEx = strEx + DOC.selectNodes("//error/credit").get_item(i).attributes.getNamedItem("cname").nodeValue +
                                                        DOC.selectNodes("//error/credit").get_item(i).attributes.getNamedItem("unpay").nodeValue;
                                    }
                                }
                                if (DOC.selectNodes("//error/creditdate") != null && DOC.selectNodes("//error/creditdate").length > 0)
                                {
                                    for (int i = 0; i < DOC.selectNodes("//error/creditdate").length; i++)
                                    {
                                        strEx = strEx + DOC.selectNodes("//error/creditdate").get_item(i).attributes.getNamedItem("cname").nodeValue +
                                                        DOC.selectNodes("//error/creditdate").get_item(i).attributes.getNamedItem("unpay").nodeValue;
                                    }
                                }
                                throw new System.Exception(strEx);
                            }
                            //销售退货单审核后需自动做订单关闭处理
                            _Variable = DOC.getElementsByTagName("z:row").get_item(0).attributes.getNamedItem("dlid").text;
                            // This pairs each source dispatch row with a red row that mirrors it.
                            // The source row must be on a non-return dispatch and have no outbound
                            // or settled quantity. The red row must be on a return dispatch from
                            // this voucher, for the same sales order line, with exactly negated
                            // quantity and sum. A row with quantity 5 and sum 100 matches only a
                            // red row with -5 and -100.
                            string dsQuerycls = " select dsf.idlsid as dsfid,dst.idlsid as dstid, df.dlid as dfid,dt.dlid as dtid "
                                + " from so_sodetails sd "
                                + " inner join dispatchlists dsf"
                                + " on dsf.isosid = sd.isosid and isnull(dsf.fOutQuantity,0) = 0 and isnull(dsf.iSettleNum ,0) = 0 and isnull(dsf.iSettleQuantity ,0) = 0"
                                + " inner join dispatchlist df"
                                + " on df.dlid = dsf.dlid and df.bReturnFlag = 0 "
                                + " inner join dispatchlists dst"
                                + " on dst.isosid = sd.isosid and isnull(dsf.iQuantity,0) = isnull(-dst.iQuantity,0) and isnull(dsf.iSum,0) = isnull(-dst.iSum,0)"
                                + " inner join dispatchlist dt"
                                + " on dt.dlid = dst.dlid and dt.bReturnFlag = 1 "
                                + " where dt.dlid = " + _Variable;
                            // _Variable now holds the dlid read from the header in DOC after
                            // approval. It is concatenated into the matching query here and into
                            // the cdlcode lookup below. The matched pairs are copied into dtcls
                            // before any close call runs, so closing rows cannot change the set
                            // being walked.
                            Recordset rscls = new Recordset();
                            rscls.Open(dsQuerycls, DBConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);
                            DataTable dtcls = ConvertRecordsetToDataTable(rscls);
                            rscls.Close();
                            if (dtcls != null && dtcls.Rows.Count > 0)
                            {
                                // The same _UnChk value and the same doc_cls document are reused
                                // for every pair.
                                bool _UnChk = true;
                                int lsid = 0;
                                object vId = new object();
                                // doc_cls is a separate document for the source dispatch header,
                                // so DOC keeps the new voucher for the cdlcode read after the
                                // loop.
                                IXMLDOMDocument2 doc_cls = new DOMDocumentClass();
                                // Each matched pair closes two rows: first the red row on the new
                                // voucher, then the source row on the original dispatch. The first
                                // failure throws, which rolls back the voucher and everything else
                                // for this refund.
                                foreach (DataRow drcls in dtcls.Rows)
                                {
                                    // vId is reset to the new voucher's dlid on each pair because
                                    // later in the same iteration it is changed to the source
                                    // dispatch's dlid.
                                    vId = _Variable;
                                    // dstid is the red row's dispatch body ID. It goes to
                                    // OrderClose as an int, as the row to close.
                                    lsid = Convert.ToInt32(drcls["dstid"]);
                                    ParaArray = new object[] { DOC, vId };
                                    // The header of the new voucher is reloaded into DOC before
                                    // each close. The close call takes the voucher document
                                    // together with a dispatch body row ID, not an order row ID.
                                    Interaction.CallByName(VoucherCO_SA, "GetVoucherDataHead", CallType.Method, ParaArray);
                                    //红字发货行关闭
                                    if (bOverStock)
                                    {
                                        dom = (IXMLDOMElement)DOC.getElementsByTagName("z:row").get_item(0);
                                        dom.setAttribute("saveafterok", "1");
                                    }
                                    object[] vbrk = new object[] { DOC, _UnChk, lsid };
                                    // A non-empty message throws. A pair therefore never ends half
                                    // closed in a committed refund, because the rollback undoes
                                    // the first close too.
                                    voucherMsg = (string)Interaction.CallByName(VoucherCO_SA, "OrderClose", CallType.Method, vbrk);
                                    if (voucherMsg != null && voucherMsg != "")
                                    {
                                        //整理错误信息
                                        string[] sArray = System.Text.RegularExpressions.Regex.Split(voucherMsg, "，详细错误如下", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                                        if (sArray.Length > 0)
                                        {
                                            voucherMsg = sArray[0];
                                        }
                                        string strEx = voucherMsg;
                                        throw new System.Exception(strEx);
                                    }
                                    //来源单据行关闭
                                    lsid = Convert.ToInt32(drcls["dsfid"]);
                                    vId = drcls["dfid"];
                                    // The source dispatch header is loaded into doc_cls, which the
                                    // second OrderClose then receives.
                                    ParaArray = new object[] { doc_cls, vId };
                                    // The source dispatch header goes into a separate document,
                                    // doc_cls, so that DOC keeps the new voucher for the later
                                    // cdlcode read.
                                    Interaction.CallByName(VoucherCO_SA, "GetVoucherDataHead", CallType.Method, ParaArray);
                                    //行关闭要求是根据发货单表体记录ID
                                    object[] vbrk2 = new object[] { doc_cls, _UnChk, lsid };
                                    voucherMsg = (string)Interaction.CallByName(VoucherCO_SA, "OrderClose", CallType.Method, vbrk2);
                                    if (voucherMsg != null && voucherMsg != "")
                                    {
                                        //整理错误信息
                                        string[] sArray = System.Text.RegularExpressions.Regex.Split(voucherMsg, "，详细错误如下", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                                        if (sArray.Length > 0)
                                        {
                                            voucherMsg = sArray[0];
                                        }
                                        string strEx = voucherMsg;
                                        throw new System.Exception(strEx);
                                    }
                                }
                            }
                            // This looks up cdlcode for the new voucher's dlid in the dispatch
                            // list.
                            Recordset rsdl = new Recordset();
                            rsdl.Open("select cdlcode from dispatchlist where dlid = '" + _Variable + "'", DBConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);
                            if (rsdl != null)
                                strcDlCode = rsdl.Fields["cdlcode"].Value.ToString();
                            else strcDlCode = DOC.getElementsByTagName("z:row").get_item(0).attributes.getNamedItem("cdlcode").text;
                            rsdl.Close();

                            // The voucher code that is stored comes from the header in DOC. It
                            // overrides whatever the dispatch lookup above returned.
                            strcDlCode = DOC.getElementsByTagName("z:row").get_item(0).attributes.getNamedItem("cdlcode").text;
                            //保存销售退货单号、审核信息
                            string strUserName = (this.ObjParam.LoginInfo.UserInfo.UserName ?? "").Replace("'", "''");
                            // In this branch sb is still empty at this point, so this batch holds
                            // only the refund update. It writes the voucher code, the approver and
                            // the approval time.
                            sb.Append("update EB_RefundOrder set cDlCode = N'" + strcDlCode + "',cAuditer = N'" + strUserName + "',dAuditTime = GETDATE() where AutoID = " + strtradeid + ";");

                            // The refund update runs on this pass's connection inside its open
                            // transaction, so it commits or rolls back together with the voucher
                            // steps.
                            DBConn.Execute(sb.ToString(), out _Variable, -1);

                            // The commit happens only after the voucher is saved and approved, the
                            // matching rows are closed and the refund is stamped. Any exception
                            // before it rolls all of that back together.
                            DBConn.CommitTrans();
                            // ConfirmCount rises only after the commit. It counts refunds whose
                            // voucher was saved, approved and committed.
                            this.ObjParam.ConfirmCount++;
                        }
                    }
                    else
                    {
                        // This is reached when the first query returned no row or its trade autoid
                        // was null. The message carries no refund code because none was read.
                        throw new Exception("找不到对应电商订单。");
                    }
                }
                catch (Exception tempException)
                {
                    // A failure rolls back only this refund and appends its message. The loop then
                    // moves on to the next ID, and the connection is reopened on the next pass
                    // because finally closes it.
                    DBConn.RollbackTrans();
                    // Each failure adds one line: "退款单审核失败：", then the exception message, then a
                    // newline. Two failures give two lines in the order of the IDs.
                    strErrMsg = strErrMsg + "退款单审核失败：" + tempException.Message + "\n";
                }
                finally
                {
                    // Closing the connection ends this pass's session, and the next ID opens a
                    // fresh one. For a failure, the rollback has already run in the catch block.
                    DBConn.Close();
                }
            }
            // errMsg is appended to, not replaced, so messages already there from earlier calls
            // stay in front of this batch's messages.
            this.ObjParam.errMsg += strErrMsg;
            // The method returns false only for an empty ID list. Individual failures are reported
            // only through errMsg, and ConfirmCount counts only refunds that went through the
            // voucher path.
            return true;
        }
    }
}
