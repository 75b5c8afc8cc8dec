/*
 * Ships a batch of e-commerce trades by hand as one merged sales delivery voucher, built from the
 * sales orders the trades were turned into, plus a second voucher when there are positive
 * platform-discount lines. Do narrows ObjParam.AutoIDList by dropping pick-up and orphaned trades,
 * loads four result sets through GetTrade, and fills XML templates from late-bound COM components.
 * It then saves and approves the vouchers and has WriteBack update the trades, all on one ADODB
 * connection inside one transaction. ObjParam is the shared state: its id list is replaced in
 * place, and its SingleShipCount, SingleShipFCount and errMsg carry the outcome back to the
 * caller. WriteErrLog and the id helpers FormatId and JoinIds serve every step, and the error log
 * is written on a separate connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ADODB;
using Microsoft.VisualBasic;
using U8Login;
using MSXML2;
using System.Data;
using System.Transactions;
using System.Text.RegularExpressions;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Globalization;
using SelsaRo.U8.EB.BusinessDB;
using SelsaRo.U8.Framework.Login.BO;
using Interop.UFArcCO;
using U8SrvTrans;
namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// One instance works on the ObjParam it is given. Do reads ObjParam on its first line, so the
    /// property must be set first, with ShopID, AutoIDList, MainID, LoginInfo and User_Token filled
    /// in. The counters on ObjParam are added to rather than reset, so reusing the same ObjParam
    /// for several runs accumulates their counts.
    /// </summary>
    public class TradeHandShipBP
    {
        /// <summary>
        /// The methods below use the field and the ObjParam property interchangeably. Both refer to
        /// the same object, so an AutoIDList replaced through one is seen at once through the
        /// other.
        /// </summary>
        private ObjParam _objParam;
        private bool _isSysRequest = false;

        /// <summary>
        /// Setting this replaces the parameter object that Do, GetTrade, WriteBack, WriteErrLog and
        /// RemovePickSelfTrade all read and update.
        /// </summary>
        public ObjParam ObjParam
        {
            get { return _objParam; }
            set { _objParam = value; }
        }

        /// <summary>
        /// 是否系统调用（true:系统调用，false:用户手工调用）
        /// </summary>
        public bool IsSysRequest
        {
            get { return _isSysRequest; }
            set { _isSysRequest = value; }
        }

        /// <summary>
        /// Runs the steps in a fixed order: filter ids, load data, start the COM components, build
        /// the main and discount documents, save and approve, write back, and commit. It returns
        /// false only when the input is empty or filtering leaves no ids. Failures after BeginTrans
        /// are caught and reported through ObjParam. Exceptions thrown earlier, for example by
        /// GetTrade, FormatId, COM creation or conn.Open, are not caught here and reach the caller.
        /// </summary>
        public bool Do()
        {
            bool bRet = false;
            // Does nothing and returns false without a shop or without ids.
            if (ObjParam.ShopID > 0 && ObjParam.AutoIDList.Count != 0)
            {
                string errMsg = "";
                DateTime dtStart, dtEnd;
                TimeSpan tSpan;
                string metaLog = "";
                // The logged count is taken before the pick-up and missing-sales-order filters, so
                // it can be larger than the number of trades actually shipped.
                metaLog = "**EB_Log[TradeHandShipBP-手工合并发货]：手工合并发货开始[" + System.DateTime.Now.ToString() + "]，手工合并发货订单数量：[" + ObjParam.AutoIDList.Count
                                          + "]*****************";
                LogHelper.Logger(metaLog);
                // The elapsed time in the closing log is measured from here. The early returns
                // write no closing log at all.
                dtStart = DateTime.Now;

                Dictionary<string, string> orderInfoDic = new Dictionary<string, string>();

                //自提订单不允许发货
                List<string> pickSelfTids = RemovePickSelfTrade();
                // RemovePickSelfTrade has already taken these ids out of AutoIDList and added them
                // to SingleShipFCount. This block only writes their error rows and stops when
                // nothing is left to ship.
                if (pickSelfTids != null && pickSelfTids.Count > 0)
                {
                    WriteErrLog(pickSelfTids, "自提订单不允许手工发货。");
                    if (ObjParam.AutoIDList.Count == 0)
                    {
                        bRet = false;
                        return bRet;
                    }
                }
                
                #region 销售订单不存在的订单不允许发货
                List<string> idList0 = new List<string>();
                List<string> idList1 = new List<string>();
                // Orders whose sales order is missing are logged and removed. Note that
                // SingleShipFCount is overwritten here, not added to, so this replaces the pick-up
                // count set just before.
                idList0 = EBPubClass.GetHasNotSOTradeIDs(_objParam.AutoIDList, _objParam.LoginInfo.ConnectionStringForNet, ref idList1);
                if (idList0.Count > 0)
                {
                    WriteErrLog(idList0, "电商订单生成的销售订单不存在，或已被卸载，无法发货。");
                    ObjParam.SingleShipFCount = idList0.Count;
                    // Except returns distinct elements, so duplicates are dropped as well. For
                    // example, {5, 5, 7} minus {7} leaves {5}. The same holds for the pick-up
                    // filter.
                    var rt = _objParam.AutoIDList.Except(idList0);
                    ObjParam.AutoIDList = rt.ToList();
                    if (ObjParam.AutoIDList.Count == 0)
                    {
                        bRet = false;
                        return bRet;
                    }
                }
                #endregion

                // MainID chooses the single trade that supplies the voucher head, while the detail
                // result sets cover every id still in AutoIDList. A MainID that is empty or "0"
                // makes GetTrade return null.
                DataSet dsTrade = GetTrade(_objParam.ShopID, _objParam.AutoIDList, _objParam.MainID);
                // An empty or missing dataset counts as success with nothing shipped, and no
                // connection is opened.
                if (dsTrade == null || dsTrade.Tables[0].Rows.Count == 0) bRet = true;
                else
                {
                    bool bFHQACheck = false;
                    List<string> list = new List<string>();

                    // Collects the saved main voucher DOM under the head trade's autoid. It is
                    // local, so it is dropped when Do returns.
                    Dictionary<long, MSXML2.IXMLDOMDocument2> RemoteDomDict = new Dictionary<long, IXMLDOMDocument2>();


                    // The login is rebuilt from the user token and then passed to both COM
                    // components and to every quality-check call.
                    clsLogin login = new clsLogin();
                    login.ConstructLogin(_objParam.User_Token);

                    // The account's local currency is written on the voucher head together with an
                    // exchange rate of 1.
                    string cexch_name = EBPubClass.getLocalCurrency(login, null);
                    // --------------- 调用VC模块生成电子凭证----------------
                    string szErr = string.Empty;
                    // The voucher and system components are late-bound COM objects; all calls go
                    // through CallByName with parameters passed by position.
                    object remoteCOSaleOut = Interaction.CreateObject("VoucherCO_SA.ClsVoucherCO_SA", "");
                    object clsSystem = Interaction.CreateObject("USSAServer.clsSystem", "");
                    object[] clsSystemPars = new object[] { login, szErr };
                    // Init must run before the property switches below are set. szErr is passed by
                    // position and is not read back.
                    Interaction.CallByName(clsSystem, "Init", CallType.Method, clsSystemPars);

                    // These switches set the sales mode, turn off data-permission checks on
                    // customer, item, department, person, warehouse and order, and allow manual
                    // batch mode, so that the save is not blocked by the operator's permission
                    // rules.
                    Interaction.CallByName(clsSystem, "cModeCode", CallType.Let, "SA");
                    Interaction.CallByName(clsSystem, "sUseMode2", CallType.Let, "CS");
                    Interaction.CallByName(clsSystem, "bAuth_Cus", CallType.Let, false);
                    Interaction.CallByName(clsSystem, "bAuth_Inv", CallType.Let, false);
                    Interaction.CallByName(clsSystem, "bAuth_Dep", CallType.Let, false);
                    Interaction.CallByName(clsSystem, "bAuth_Per", CallType.Let, false);
                    Interaction.CallByName(clsSystem, "bMaker", CallType.Let, true);
                    Interaction.CallByName(clsSystem, "bAuth_ST", CallType.Let, false);
                    Interaction.CallByName(clsSystem, "bAuth_Wh", CallType.Let, false);
                    Interaction.CallByName(clsSystem, "bAuth_Order", CallType.Let, false);
                    Interaction.CallByName(clsSystem, "bManualTrans", CallType.Let, true);
                    Interaction.CallByName(clsSystem, "bEditBatch", CallType.Let, false);

                    // The connection object is created here but opened after this point, outside
                    // the try block, so a failure to open it is not rolled back or logged by the
                    // catch below.
                    ADODB.Connection conn = new ADODB.ConnectionClass();
                    DataRow drTrade = null;
                    DataTable dtDetail = null;
                    DataTable dtDetailGift = null;
                    Dictionary<string, List<DataRow>> subDic = null;
                    // These totals are shared by the discount and main loops. Each line recomputes
                    // them before use, so no value carries over from one line to the next.
                    decimal iTax = 0, imoney = 0, iSum = 0, iUnitPrice = 0, iQuantity = 0;
                    // When the bOverStock option is on, the head is marked saveafterok so the save
                    // is accepted.
                    bool bSaveAfter = EBPubClass.getSAAccInfomation("bOverStock") ? true : false;
                    bool bDomSet = false;

                    // domHead and domBody keep plain copies of the empty template, which the
                    // bDomSet branch would reuse.
                    IXMLDOMDocument2 domHead = new DOMDocumentClass();
                    IXMLDOMDocument2 domBody = new DOMDocumentClass();

                    #region 开启连接
                    // The ADODB connection is opened with the COM connection string because the
                    // voucher component enlists in its transaction. The SQL helper calls use a
                    // separate .NET connection and are outside that transaction.
                    conn.Open(_objParam.LoginInfo.ConnectionStringForCom, "", "", -1);
                    // Passed as the action argument of the voucher component's Init. It is the
                    // same "CS" value given to sUseMode2.
                    string cAction = "CS";
                    #endregion

                    // Passing the configured clsSystem into the voucher component's Init makes
                    // that component work under the permission switches set above.
                    object remoteCo = clsSystem;
                    try
                    {
                        conn.BeginTrans();
                        // Starts at 0, so the first line written gets irowno 1.
                        int rowNo = 0;
                      
                        // HH gives a 24-hour clock, so a half-past-two afternoon time is written
                        // as 14:30:00.
                        string dateFormat = "yyyy-MM-dd HH:mm:ss";

                        // Takes the latest approval date over all linked sales orders; it
                        // lower-bounds the voucher date set below.
                        string Trans_Time = "select max(dverifydate) from so_somain with(nolock) where csocode in (select csocode from eb_trade with(nolock) where autoid in ("
                            + JoinIds(_objParam.AutoIDList) + "))";
                        // This runs on the .NET connection, so it sees only data committed outside
                        // this transaction. SQL MAX skips NULL dates, so the result is DBNull only
                        // when none of the linked sales orders has an approval date.
                        object Trans_Time_obj = SqlDB.ExecuteScalar(this.ObjParam.LoginInfo.ConnectionStringForNet, Trans_Time);

                        // Nothing has been written in the transaction yet, so the rollback has
                        // nothing to undo. The whole remaining batch is counted as failed, but the
                        // method still returns true and writes no closing log.
                        if (Trans_Time_obj == null || Trans_Time_obj == DBNull.Value)
                        {
                            errMsg = "电商订单生成的销售订单不存在，或已被卸载，无法发货。";
                            WriteErrLog(_objParam.AutoIDList, errMsg);
                            ObjParam.SingleShipFCount = ObjParam.SingleShipFCount + _objParam.AutoIDList.Count;
                            conn.RollbackTrans();
                            conn.Close();
                            ObjParam.errMsg = errMsg;
                            return true;
                        }
                       
                        // The conversion goes through Convert, so a stored date converts directly
                        // without any string parsing.
                        DateTime dtTime = Convert.ToDateTime(Trans_Time_obj);
                        // Only the first head row is read. The tables are taken by index in the
                        // fixed order GetTrade documents: 1 holds the detail lines, 2 the BOM
                        // children and 3 the discount lines.
                        drTrade = dsTrade.Tables[0].Rows[0];
                        dtDetail = dsTrade.Tables[1];
                        dtDetailGift = dsTrade.Tables[3];
                        subDic = new Dictionary<string, List<DataRow>>();

                        // BOM child rows are grouped by parent order id so each parent line can
                        // append its children right after itself.
                        if (dsTrade.Tables[2].Rows.Count > 0)
                        {
                            var results = from sub in dsTrade.Tables[2].AsEnumerable()
                                          group sub by sub["parentid"].ToString()
                                              into result
                                              select result;
                            foreach (var result in results)
                            {
                                // Add throws on a duplicate key, but the grouping gives each key
                                // once.
                                subDic.Add(result.Key, result.ToList());
                            }
                        }

                        // With no sales-order code the delivery cannot be linked back, so the
                        // whole batch goes to the catch block, which rolls back and logs every id.
                        if (drTrade["cSOCode"] == null || drTrade["cSOCode"] == DBNull.Value)
                        {

                            throw new Exception("电商订单生成的销售订单不存在，或已被卸载，无法发货。");
                        }                       

                        // 普通销售 and 分期收款 start the voucher component in mode 9 and use voucher type
                        // 05; every other business type uses mode 16 and type 06. Keep this test
                        // in step with the cvouchtype attribute below.
                        if (drTrade["cbustype"].ToString() == "普通销售" || drTrade["cbustype"].ToString() == "分期收款")
                        {
                            // Arguments go by position: mode, login, the open transactional
                            // connection, the action and the system object. The business-type test
                            // here must match the cvouchtype choice on the head.
                            object[] clsSaleOutPars = new object[] { 9, login, conn, cAction, remoteCo };
                            Interaction.CallByName(remoteCOSaleOut, "Init", CallType.Method, clsSaleOutPars);
                        }
                        else
                        {
                            object[] clsSaleOutPars = new object[] { 16, login, conn, cAction, remoteCo };
                            Interaction.CallByName(remoteCOSaleOut, "Init", CallType.Method, clsSaleOutPars);
                        }
                        DataRow drDetail = null;
                        // DomSaleOut and DomSaleOut_SubGift hold the head and lines of the main
                        // voucher; DomPlatDis and DomPlatDis_SubGift hold those of the discount
                        // voucher.
                        IXMLDOMDocument2 DomSaleOut = new DOMDocumentClass();
                        IXMLDOMDocument2 DomSaleOut_SubGift = new DOMDocumentClass();
                        IXMLDOMDocument2 DomPlatDis = new DOMDocumentClass();
                        IXMLDOMDocument2 DomPlatDis_SubGift = new DOMDocumentClass();
                        // Holds the head trade's autoid for GetVoucherData here, and later the
                        // saved voucher's dlid for each GetVoucherDataHead call.
                        object date = 0;
                        // AutoAuditing and szMsg are passed by position to GetVoucherData.
                        // Approval happens explicitly through VerifyVouch after the save.
                        bool AutoAuditing = false;
                        string szMsg = string.Empty;
                        // bDomSet is set in this same call, so in the shown code the else branch
                        // is the one that fills the templates.
                        if (bDomSet)
                        {

                            DomSaleOut.loadXML(domHead.xml);
                            DomSaleOut_SubGift.loadXML(domBody.xml);
                            DomPlatDis.loadXML(domHead.xml);
                            DomPlatDis_SubGift.loadXML(domBody.xml);
                        }
                        else //获取生成的电子凭证销售出库
                        {

                            // GetVoucherData fills DomSaleOut and DomSaleOut_SubGift with an empty
                            // template keyed on the head trade's autoid. The discount documents
                            // are copied from that same template, so both vouchers share one
                            // schema.
                            date = drTrade["autoid"].ToString();
                            object[] remoteCoPars = new object[] { DomSaleOut, DomSaleOut_SubGift, date, AutoAuditing, szMsg };
                            Interaction.CallByName(remoteCOSaleOut, "GetVoucherData", CallType.Method, remoteCoPars);
                            bDomSet = true;

                            domHead.loadXML(DomSaleOut.xml);
                            domBody.loadXML(DomSaleOut_SubGift.xml);
                            DomPlatDis.loadXML(DomSaleOut.xml);
                            DomPlatDis_SubGift.loadXML(DomSaleOut_SubGift.xml);
                        }

                        //单头

                        IXMLDOMElement domOrderRow = DomSaleOut.createElement("z:row");
                        // EB10 is the same source type that GetTrade requires on
                        // SO_SODetails.ccorvouchtype, which keeps the voucher and the sales-order
                        // lines it draws on consistent.
                        domOrderRow.setAttribute("csvouchtype", "EB10");
                        domOrderRow.setAttribute("cvouchtype", (drTrade["cbustype"].ToString() == "普通销售" || drTrade["cbustype"].ToString() == "分期收款") ? "05" : "06");
                        domOrderRow.setAttribute("csocode", drTrade["cSOCode"].ToString());
                        // The delivery date is the later of the operator's login date and the
                        // latest approval date of the linked sales orders. For example, an
                        // operator date of 2 March with an approval date of 5 March gives 5 March,
                        // so the delivery is never dated before its sales order was approved.
                        domOrderRow.setAttribute("ddate", (Convert.ToDateTime(this.ObjParam.LoginInfo.UserInfo.operDate).Date > dtTime.Date) ? this.ObjParam.LoginInfo.UserInfo.operDate : dtTime.ToShortDateString());
                        domOrderRow.setAttribute("cbustype", drTrade["cbustype"].ToString()); //业务类型
                        domOrderRow.setAttribute("cstcode", drTrade["cSTcode"].ToString()); //销售类型
                        domOrderRow.setAttribute("ccuscode", drTrade["ccuscode"].ToString()); //客户编码
                        domOrderRow.setAttribute("ccusname", drTrade["ccusname"].ToString()); //客户名称
                        domOrderRow.setAttribute("ccusperson", drTrade["ccusperson"].ToString()); //客户开户银行
                        domOrderRow.setAttribute("ccuspersoncode", drTrade["ccuspersoncode"].ToString());//开户银行编码
                        domOrderRow.setAttribute("cdepcode", drTrade["cDepCode"].ToString()); //销售部门编码
                        domOrderRow.setAttribute("cshipaddress", drTrade["ccusoaddress"].ToString()); //收货地址
                        domOrderRow.setAttribute("caddcode", drTrade["caddcode"].ToString());

                        domOrderRow.setAttribute("csccode", drTrade["cSCCode"].ToString()); //销售类型
                        domOrderRow.setAttribute("cpersoncode", drTrade["cPersonCode"].ToString()); //业务员编码
                        domOrderRow.setAttribute("cexch_name", cexch_name); //币种
                        // Fixed at 1 because the currency is always the account's local currency.
                        domOrderRow.setAttribute("iexchrate", "1"); //汇率
                        domOrderRow.setAttribute("itaxrate", drTrade["itaxrate"].ToString()); //税率

                        domOrderRow.setAttribute("cmaker", _objParam.LoginInfo.UserInfo.UserName); //制单人cMaker
                        domOrderRow.setAttribute("cinvoicecompany", drTrade["cinvoicecompany"].ToString()); //客户编码（开票单位）
                        domOrderRow.setAttribute("bmustbook", "0");

                        domOrderRow.setAttribute("cmemo", drTrade["cMemo"].ToString());
                        // Quotes are doubled in the text fields; date-like fields are written in
                        // yyyy-MM-dd HH:mm:ss, or left empty when the source is empty.
                        domOrderRow.setAttribute("cdefine1", drTrade["cDefine1"].ToString().Replace("'", "''"));
                        domOrderRow.setAttribute("cdefine2", drTrade["cDefine2"].ToString().Replace("'", "''"));
                        domOrderRow.setAttribute("cdefine3", drTrade["cDefine3"].ToString().Replace("'", "''"));
                        // A non-empty cDefine4 that cannot be read as a date makes Convert throw,
                        // and the catch block then rolls back the whole batch. The same holds for
                        // cDefine6 and for the line fields cDefine36 and cDefine37.
                        domOrderRow.setAttribute("cdefine4", drTrade["cDefine4"].ToString() == "" ? "" : Convert.ToDateTime(drTrade["cDefine4"]).ToString(dateFormat));
                        domOrderRow.setAttribute("cdefine5", drTrade["cDefine5"].ToString().Replace("'", "''"));
                        domOrderRow.setAttribute("cdefine6", drTrade["cDefine6"].ToString() == "" ? "" : Convert.ToDateTime(drTrade["cDefine6"]).ToString(dateFormat));
                        domOrderRow.setAttribute("cdefine7", drTrade["cDefine7"].ToString().Replace("'", "''"));
                        domOrderRow.setAttribute("cdefine8", drTrade["cDefine8"].ToString().Replace("'", "''"));
                        domOrderRow.setAttribute("cdefine9", drTrade["cDefine9"].ToString().Replace("'", "''"));
                        domOrderRow.setAttribute("cdefine10", drTrade["cDefine10"].ToString().Replace("'", "''"));
                        domOrderRow.setAttribute("cdefine11", drTrade["cDefine11"].ToString().Replace("'", "''"));
                        domOrderRow.setAttribute("cdefine12", drTrade["cDefine12"].ToString().Replace("'", "''"));
                        domOrderRow.setAttribute("cdefine13", drTrade["cDefine13"].ToString().Replace("'", "''"));
                        domOrderRow.setAttribute("cdefine14", drTrade["cDefine14"].ToString().Replace("'", "''"));
                        domOrderRow.setAttribute("cdefine15", drTrade["cDefine15"].ToString().Replace("'", "''"));
                        domOrderRow.setAttribute("cdefine16", drTrade["cDefine16"].ToString().Replace("'", "''"));

                        domOrderRow.setAttribute("iswfcontrolled", "0");//工作流状态
                        domOrderRow.setAttribute("bcredit", "0");
                        domOrderRow.setAttribute("breturnflag", "0");
                        domOrderRow.setAttribute("isale", "0");
                        // A display template is set only when the shop has a non-zero one;
                        // otherwise the component default applies.
                        if (drTrade["cShipShowTempCode"] != null && drTrade["cShipShowTempCode"] != DBNull.Value && drTrade["cShipShowTempCode"].ToString() != "0")
                            domOrderRow.setAttribute("ivtid", drTrade["cShipShowTempCode"].ToString());
                        domOrderRow.setAttribute("cebexpresscode", drTrade["cExpressCode"].ToString());//快递单号
                        domOrderRow.setAttribute("iebexpresscoid", drTrade["cExpressCoID"].ToString());//快递公司
                        //发票打印控制
                        domOrderRow.setAttribute("bnottogoldtax", Convert.ToBoolean(drTrade["isinvoice"]) ? "0" : "1");
                        //单头扩展字段
                        domOrderRow.setAttribute("cebtrnumber", drTrade["cebtrnumber"].ToString());  //归并号
                        domOrderRow.setAttribute("cebbuyer", drTrade["cebbuyer"].ToString());//买家会员号
                        domOrderRow.setAttribute("cebbuyernote", drTrade["cebbuyernote"].ToString());//买家留言
                        domOrderRow.setAttribute("ccontactname", drTrade["ccontactname"].ToString());//联系人
                        domOrderRow.setAttribute("cebprovince", drTrade["cebprovince"].ToString());//省
                        domOrderRow.setAttribute("cebcity", drTrade["cebcity"].ToString());//市
                        domOrderRow.setAttribute("cebdistrict", drTrade["cebdistrict"].ToString());//区
                        domOrderRow.setAttribute("cshipaddress", drTrade["ccusoaddress"].ToString());
                        domOrderRow.setAttribute("cmobilephone", drTrade["cmobilephone"].ToString());//手机

                        //开具发票抬头
                        domOrderRow.setAttribute("cinvoicecusname", drTrade["cinvoicecusname"].ToString());
                        // The trade's iweight goes into the head weight field, so the weight shown
                        // is that of the main trade only.
                        domOrderRow.setAttribute("febweight", drTrade["iweight"].ToString());

                        if (bSaveAfter)
                            domOrderRow.setAttribute("saveafterok", "1");
                        // A voucher holds exactly one head row, appended to the template's rs:data
                        // node; dlid and cdlcode are read back from that first z:row after saving.
                        IXMLDOMNode domOrderData = DomSaleOut.selectSingleNode("//rs:data");
                        domOrderData.appendChild(domOrderRow);

                        // blPlatDisc is reset for each row of the main detail loop and is set
                        // only in its zero-quantity branch.
                        bool blPlatDisc = false;

                        // The discount voucher head is copied from the finished sales head, so
                        // every head field is the same except for the invoice title, which is
                        // cleared.
                        if (dtDetailGift != null && dtDetailGift.Rows.Count > 0)
                        {
                            DomPlatDis.loadXML(DomSaleOut.xml);
                            ((IXMLDOMElement)DomPlatDis.getElementsByTagName("z:row").get_item(0)).attributes.getNamedItem("cinvoicecusname").nodeValue = "";

                            #region 平台优惠的情况
                            // rowNo keeps counting across the discount lines, the main lines and
                            // the BOM children, so every irowno stays unique and in order over
                            // both vouchers.
                            for (int k = 0; k < dtDetailGift.Rows.Count; k++)
                            {
                                rowNo += 1;
                                drDetail = dtDetailGift.Rows[k];
                                // Lines are created on the discount body document so that they
                                // append to its own rs:data node.
                                IXMLDOMElement domDetailRow = DomPlatDis_SubGift.createElement("z:row");
                                domDetailRow.setAttribute("bsaleprice", "1");
                                domDetailRow.setAttribute("cinvcode", drDetail["cInvCode"].ToString());
                                domDetailRow.setAttribute("cinvname", drDetail["cInvName"].ToString());
                                domDetailRow.setAttribute("cwhcode", drDetail["cWhCode"].ToString());
                                domDetailRow.setAttribute("igrouptype", drDetail["igrouptype"].ToString());
                                domDetailRow.setAttribute("cgroupcode", drDetail["cgroupcode"].ToString());

                                // Net amount and net quantity are the paid amount and bought
                                // quantity minus what was refunded. For example, payment 113 with
                                // refund_fee 0 gives imoney 113, and num 5 with refund_num 1 gives
                                // 4.
                                imoney = Convert.ToDecimal(drDetail["payment"]) - Convert.ToDecimal(drDetail["refund_fee"]);
                                iQuantity = Convert.ToDecimal(drDetail["num"]) - Convert.ToDecimal(drDetail["refund_num"]);
                                // For a grouped unit (igrouptype other than 0) the shop quantity
                                // is converted with the shop unit's rate. For example, 4 packs at
                                // iebrate 6 give 24.
                                if (drDetail["igrouptype"].ToString() != "0")
                                {
                                    iQuantity = (Convert.ToDecimal(drDetail["num"]) - Convert.ToDecimal(drDetail["refund_num"])) * Convert.ToDecimal(drDetail["iebrate"]);
                                }

                                if (drDetail["itaxrate"] != null && drDetail["itaxrate"] != DBNull.Value)
                                    iTax = Convert.ToDecimal(drDetail["itaxrate"]);
                                else iTax = 0;
                                // Tax is taken out of the tax-inclusive amount: with imoney 113
                                // and a rate of 13, iTax = round(113 × 13 / 113, 2) = 13.00 and
                                // iSum = 100. A missing rate counts as 0, so all of the amount is
                                // net.
                                iTax = Decimal.Round(imoney * (iTax / (100 + iTax)), 2);
                                iSum = imoney - iTax;

                                // When this test holds, the sales order's stored quantities and
                                // amounts are copied unchanged. Otherwise the line is rebuilt from
                                // the net refunded figures.
                                if (drDetail["crefundstate"].ToString() == "0"
                                    || (imoney == Convert.ToDecimal(drDetail["iQuantity"])
                                    && iQuantity == Convert.ToDecimal(drDetail["iSum"])))
                                {
                                    // Copying the sales-order values unchanged makes the delivery
                                    // line match its sales-order line to the cent, with no
                                    // rounding from recomputation.
                                    domDetailRow.setAttribute("iquantity", Convert.ToDecimal(drDetail["iQuantity"]).ToString());
                                    if (drDetail["iNum"] != null && drDetail["iNum"].ToString() != "")
                                        domDetailRow.setAttribute("inum", Convert.ToDecimal(drDetail["iNum"]).ToString());
                                    domDetailRow.setAttribute("cunitid", drDetail["cUnitID"].ToString());
                                    domDetailRow.setAttribute("iinvexchrate", drDetail["iinvexchrate"].ToString());
                                    // This conversion needs a non-null itaxrate on the row, even
                                    // though the iTax step above treats a null rate as 0.
                                    domDetailRow.setAttribute("itaxrate", Convert.ToDecimal(drDetail["itaxrate"]).ToString());
                                    domDetailRow.setAttribute("iquotedprice", Convert.ToDecimal(drDetail["iquotedprice"]).ToString());
                                    domDetailRow.setAttribute("iunitprice", Convert.ToDecimal(drDetail["iunitprice"]).ToString());
                                    domDetailRow.setAttribute("itaxunitprice", Convert.ToDecimal(drDetail["itaxunitprice"]).ToString());
                                    domDetailRow.setAttribute("imoney", Convert.ToDecimal(drDetail["imoney"]).ToString());
                                    domDetailRow.setAttribute("itax", Convert.ToDecimal(drDetail["itax"]).ToString());
                                    domDetailRow.setAttribute("isum", Convert.ToDecimal(drDetail["isum"]).ToString());
                                    domDetailRow.setAttribute("idiscount", Convert.ToDecimal(drDetail["idiscount"]).ToString());
                                    domDetailRow.setAttribute("inatunitprice", Convert.ToDecimal(drDetail["inatunitprice"]).ToString());
                                    domDetailRow.setAttribute("inatmoney", Convert.ToDecimal(drDetail["inatmoney"]).ToString());
                                    domDetailRow.setAttribute("inattax", Convert.ToDecimal(drDetail["inattax"]).ToString());
                                    domDetailRow.setAttribute("inatsum", Convert.ToDecimal(drDetail["inatsum"]).ToString());
                                    domDetailRow.setAttribute("inatdiscount", Convert.ToDecimal(drDetail["inatdiscount"]).ToString());
                                    domDetailRow.setAttribute("kl", Convert.ToDecimal(drDetail["kl"]).ToString());
                                    domDetailRow.setAttribute("kl2", Convert.ToDecimal(drDetail["kl2"]).ToString());
                                }
                                else
                                {
                                    domDetailRow.setAttribute("iquantity", iQuantity.ToString());
                                    // Second-unit quantity is quantity divided by the exchange
                                    // rate, for example 24 / 6 = 4. A zero rate falls back to the
                                    // quantity itself to avoid division by zero.
                                    if (drDetail["iNum"] != null && drDetail["iNum"].ToString() != "" && drDetail["iinvexchrate"] != null)
                                    { 
                                        if (Convert.ToDecimal(drDetail["iinvexchrate"]) != 0)
                                            domDetailRow.setAttribute("inum", (iQuantity / Convert.ToDecimal(drDetail["iinvexchrate"])).ToString());
                                        else domDetailRow.setAttribute("inum", iQuantity.ToString());
                                    }                                    
                                    domDetailRow.setAttribute("cunitid", drDetail["cUnitID"].ToString());
                                    domDetailRow.setAttribute("iinvexchrate", drDetail["iinvexchrate"].ToString());
                                    domDetailRow.setAttribute("itaxrate", Convert.ToDecimal(drDetail["itaxrate"]).ToString());
                                    domDetailRow.setAttribute("iquotedprice", Convert.ToDecimal(drDetail["iquotedprice"]).ToString());
                                    // A zero net quantity would make unit price division throw, so
                                    // unit prices are written as 0.
                                    if (iQuantity == 0)
                                    {
                                        domDetailRow.setAttribute("iunitprice", "0");
                                        domDetailRow.setAttribute("itaxunitprice", "0");
                                        domDetailRow.setAttribute("inatunitprice", "0");
                                    }
                                    else
                                    {
                                        // For example, iSum 100 and iQuantity 4 give an unit price
                                        // of 25, and imoney 113 gives a tax-inclusive unit price
                                        // of 28.25. Home-currency prices equal the document prices
                                        // because the exchange rate is 1.
                                        domDetailRow.setAttribute("iunitprice", (iSum / iQuantity).ToString());
                                        domDetailRow.setAttribute("itaxunitprice", (imoney / iQuantity).ToString());
                                        domDetailRow.setAttribute("inatunitprice", (iSum / iQuantity).ToString());
                                    }
                                    domDetailRow.setAttribute("imoney", iSum.ToString());
                                    domDetailRow.setAttribute("itax", iTax.ToString());
                                    domDetailRow.setAttribute("isum", imoney.ToString());
                                    // Discount is the list value minus the net amount, for example
                                    // 10 × 10 − 90 = 10. kl is the percentage paid, 90 × 100 / 100
                                    // = 90, and falls back to 100 when the quoted price or
                                    // quantity is zero.
                                    domDetailRow.setAttribute("idiscount", (Convert.ToDecimal(drDetail["iquotedprice"]) * iQuantity - imoney).ToString());
                                    domDetailRow.setAttribute("inatmoney", iSum.ToString());
                                    domDetailRow.setAttribute("inattax", iTax.ToString());
                                    domDetailRow.setAttribute("inatsum", imoney.ToString());
                                    domDetailRow.setAttribute("inatdiscount", (Convert.ToDecimal(drDetail["iquotedprice"]) * iQuantity - imoney).ToString());
                                    if (Convert.ToDecimal(drDetail["iquotedprice"]) == 0 || iQuantity == 0)
                                        domDetailRow.setAttribute("kl", "100");
                                    else
                                        domDetailRow.setAttribute("kl", (imoney * 100 / (Convert.ToDecimal(drDetail["iquotedprice"]) * iQuantity)).ToString());
                                    domDetailRow.setAttribute("kl2", Convert.ToDecimal(drDetail["kl2"]).ToString());
                                }

                                domDetailRow.setAttribute("cfree1", drDetail["cFree1"].ToString());
                                domDetailRow.setAttribute("cfree2", drDetail["cFree2"].ToString());
                                domDetailRow.setAttribute("cfree3", drDetail["cFree3"].ToString());
                                domDetailRow.setAttribute("cfree4", drDetail["cFree4"].ToString());
                                domDetailRow.setAttribute("cfree5", drDetail["cFree5"].ToString());
                                domDetailRow.setAttribute("cfree6", drDetail["cFree6"].ToString());
                                domDetailRow.setAttribute("cfree7", drDetail["cFree7"].ToString());
                                domDetailRow.setAttribute("cfree8", drDetail["cFree8"].ToString());
                                domDetailRow.setAttribute("cfree9", drDetail["cFree9"].ToString());
                                domDetailRow.setAttribute("cfree10", drDetail["cFree10"].ToString());

                                domDetailRow.setAttribute("cdefine22", drDetail["cDefine22"].ToString().Replace("'", "''"));
                                domDetailRow.setAttribute("cdefine23", drDetail["cDefine23"].ToString().Replace("'", "''"));
                                domDetailRow.setAttribute("cdefine24", drDetail["cDefine24"].ToString().Replace("'", "''"));
                                domDetailRow.setAttribute("cdefine25", drDetail["cDefine25"].ToString().Replace("'", "''"));
                                domDetailRow.setAttribute("cdefine26", drDetail["cDefine26"].ToString().Replace("'", "''"));
                                domDetailRow.setAttribute("cdefine27", drDetail["cDefine27"].ToString().Replace("'", "''"));
                                domDetailRow.setAttribute("cdefine28", drDetail["cDefine28"].ToString().Replace("'", "''"));
                                domDetailRow.setAttribute("cdefine29", drDetail["cDefine29"].ToString().Replace("'", "''"));
                                domDetailRow.setAttribute("cdefine30", drDetail["cDefine30"].ToString().Replace("'", "''"));
                                domDetailRow.setAttribute("cdefine31", drDetail["cDefine31"].ToString().Replace("'", "''"));
                                domDetailRow.setAttribute("cdefine32", drDetail["cDefine32"].ToString().Replace("'", "''"));
                                domDetailRow.setAttribute("cdefine33", drDetail["cDefine33"].ToString().Replace("'", "''"));
                                domDetailRow.setAttribute("cdefine34", drDetail["cDefine34"].ToString().Replace("'", "''"));
                                domDetailRow.setAttribute("cdefine35", drDetail["cDefine35"].ToString().Replace("'", "''"));
                                domDetailRow.setAttribute("cdefine36", drDetail["cDefine36"].ToString() == "" ? "" : Convert.ToDateTime(drDetail["cDefine36"]).ToString(dateFormat));
                                domDetailRow.setAttribute("cdefine37", drDetail["cDefine37"].ToString() == "" ? "" : Convert.ToDateTime(drDetail["cDefine37"]).ToString(dateFormat));


                                // cordercode and csocode both carry the sales-order code, while
                                // isosid and iorderrowno point at the exact sales-order line, so
                                // the delivery line can be matched back to that line.
                                domDetailRow.setAttribute("cordercode", drDetail["cSOCode"].ToString());
                                domDetailRow.setAttribute("csocode", drDetail["cSOCode"].ToString());
                                domDetailRow.setAttribute("isosid", drDetail["iSOsID"].ToString());
                                domDetailRow.setAttribute("iorderrowno", drDetail["iRowNo"].ToString());
                                // Every line takes its memo from the head trade's seller_memo, so
                                // in a merged batch the notes of the other trades do not appear.
                                domDetailRow.setAttribute("memo", drTrade["seller_memo"].ToString()); //备注
                                // "A" marks every row as newly added for Save. No existing rows
                                // are edited.
                                domDetailRow.setAttribute("editprop", "A");  //状态
                                domDetailRow.setAttribute("irowno", rowNo.ToString()); //行号
                                domDetailRow.setAttribute("bgift", drDetail["bgift"].ToString()); //赠品
                                // Each line asks the QM component separately, and only when the
                                // bFHQACheck account option is on.
                                domDetailRow.setAttribute("bqaneedcheck", bInvNeedQMCheck(login, drDetail["cInvCode"].ToString(), drTrade["ccuscode"].ToString()));
                                // Demand type 4 ties the delivery line to the shop trade number
                                // through cdemandcode.
                                if (drDetail["idemandtype"] != DBNull.Value && Convert.ToInt32(drDetail["idemandtype"]) == 4)
                                {
                                    domDetailRow.setAttribute("idemandtype", "4"); //需求跟踪号类型
                                    domDetailRow.setAttribute("cdemandmemo", "电商订单交易编号");
                                    domDetailRow.setAttribute("cdemandcode", drDetail["cdemandcode"].ToString());
                                    domDetailRow.setAttribute("cdemandid", drDetail["cdemandcode"].ToString());
                                }

                                // Lines without BOM children are normal rows. A parent line is
                                // marked as a BOM model with no warehouse, and its children, which
                                // carry the stock, follow right after it.
                                if (!subDic.ContainsKey(drDetail["iOrderID"].ToString()))
                                {
                                    domDetailRow.setAttribute("bptomodel", "否");
                                    IXMLDOMNode domPDetailData = DomPlatDis_SubGift.selectSingleNode("//rs:data");
                                    domPDetailData.appendChild(domDetailRow);
                                }
                                else
                                {
                                    // The parent and its children all get icalctype 0, and only
                                    // the children carry cchildcode and fchildqty.
                                    domDetailRow.setAttribute("icalctype", "0");
                                    domDetailRow.setAttribute("bptomodel", "是");
                                    domDetailRow.setAttribute("cwhcode", "");
                                    domDetailRow.setAttribute("cparentcode", drDetail["cparentcode"].ToString());

                                    IXMLDOMNode domPDetailData = DomPlatDis_SubGift.selectSingleNode("//rs:data");
                                    domPDetailData.appendChild(domDetailRow);

                                    decimal rowQty = 0;
                                    foreach (DataRow sdr in subDic[drDetail["iOrderID"].ToString()])
                                    {
                                        rowNo += 1;

                                        // Child rows are created on the same body document as
                                        // their parent and appended directly after it, so the
                                        // order in the XML keeps each group together.
                                        IXMLDOMElement petailSubRow = DomPlatDis_SubGift.createElement("z:row");
                                        petailSubRow.setAttribute("icalctype", "0");
                                        petailSubRow.setAttribute("bptomodel", "否");

                                        petailSubRow.setAttribute("cchildcode", sdr["cchildcode"].ToString());
                                        petailSubRow.setAttribute("fchildqty", sdr["fchildqty"].ToString());
                                        petailSubRow.setAttribute("fchildrate", sdr["fchildrate"].ToString());

                                        // The child quantity is the parent's net quantity times
                                        // the per-unit child usage, for example 4 × 2.5 = 10.
                                        // Children carry no price, because the whole amount stays
                                        // on the parent.
                                        rowQty = iQuantity * Convert.ToDecimal(sdr["fchildqty"]);

                                        petailSubRow.setAttribute("bsaleprice", "1");
                                        petailSubRow.setAttribute("cinvcode", sdr["cInvCode"].ToString()); //存货编码

                                        petailSubRow.setAttribute("cinvname", sdr["cInvName"].ToString());  //存货名称 
                                        petailSubRow.setAttribute("cwhcode", sdr["cWhCode"].ToString()); //发货仓库
                                        petailSubRow.setAttribute("igrouptype", sdr["igrouptype"].ToString());
                                        petailSubRow.setAttribute("cgroupcode", sdr["cgroupcode"].ToString());
                                        petailSubRow.setAttribute("iquantity", rowQty.ToString()); //数量
                                        // Unlike the parent lines, this division has no zero-rate
                                        // guard, so a child row with iNum set needs a non-zero
                                        // iinvexchrate.
                                        if (sdr["iNum"].ToString() != "")
                                            petailSubRow.setAttribute("inum", (rowQty / Convert.ToDecimal(sdr["iinvexchrate"])).ToString());
                                        petailSubRow.setAttribute("cunitid", sdr["cUnitID"].ToString());
                                        petailSubRow.setAttribute("iinvexchrate", sdr["iinvexchrate"].ToString());
                                        petailSubRow.setAttribute("itaxrate", Convert.ToDecimal(sdr["itaxrate"]).ToString()); //税率
                                        petailSubRow.setAttribute("iquotedprice", "0"); //报价

                                        petailSubRow.setAttribute("iunitprice", "0"); //单价
                                        petailSubRow.setAttribute("itaxunitprice", "0"); //含税单价
                                        petailSubRow.setAttribute("imoney", "0");
                                        petailSubRow.setAttribute("itax", "0"); //税额
                                        petailSubRow.setAttribute("isum", "0"); //价税合计
                                        petailSubRow.setAttribute("idiscount", "0"); //折扣额


                                        petailSubRow.setAttribute("inatunitprice", "0");
                                        petailSubRow.setAttribute("inatmoney", "0");
                                        petailSubRow.setAttribute("inattax", "0"); //本位币税额
                                        petailSubRow.setAttribute("inatsum", "0");

                                        petailSubRow.setAttribute("inatdiscount", "0");
                                        petailSubRow.setAttribute("kl", "100");
                                        petailSubRow.setAttribute("kl2", Convert.ToDecimal(sdr["kl2"]).ToString());

                                        petailSubRow.setAttribute("cfree1", sdr["cFree1"].ToString());
                                        petailSubRow.setAttribute("cfree2", sdr["cFree2"].ToString());
                                        petailSubRow.setAttribute("cfree3", sdr["cFree3"].ToString());
                                        petailSubRow.setAttribute("cfree4", sdr["cFree4"].ToString());
                                        petailSubRow.setAttribute("cfree5", sdr["cFree5"].ToString());
                                        petailSubRow.setAttribute("cfree6", sdr["cFree6"].ToString());
                                        petailSubRow.setAttribute("cfree7", sdr["cFree7"].ToString());
                                        petailSubRow.setAttribute("cfree8", sdr["cFree8"].ToString());
                                        petailSubRow.setAttribute("cfree9", sdr["cFree9"].ToString());
                                        petailSubRow.setAttribute("cfree10", sdr["cFree10"].ToString());


                                        petailSubRow.setAttribute("cdefine22", sdr["cDefine22"].ToString().Replace("'", "''"));
                                        petailSubRow.setAttribute("cdefine23", sdr["cDefine23"].ToString().Replace("'", "''"));
                                        petailSubRow.setAttribute("cdefine24", sdr["cDefine24"].ToString().Replace("'", "''"));
                                        petailSubRow.setAttribute("cdefine25", sdr["cDefine25"].ToString().Replace("'", "''"));
                                        petailSubRow.setAttribute("cdefine26", sdr["cDefine26"].ToString().Replace("'", "''"));
                                        petailSubRow.setAttribute("cdefine27", sdr["cDefine27"].ToString().Replace("'", "''"));
                                        petailSubRow.setAttribute("cdefine28", sdr["cDefine28"].ToString().Replace("'", "''"));
                                        petailSubRow.setAttribute("cdefine29", sdr["cDefine29"].ToString().Replace("'", "''"));
                                        petailSubRow.setAttribute("cdefine30", sdr["cDefine30"].ToString().Replace("'", "''"));
                                        petailSubRow.setAttribute("cdefine31", sdr["cDefine31"].ToString().Replace("'", "''"));
                                        petailSubRow.setAttribute("cdefine32", sdr["cDefine32"].ToString().Replace("'", "''"));
                                        petailSubRow.setAttribute("cdefine33", sdr["cDefine33"].ToString().Replace("'", "''"));
                                        petailSubRow.setAttribute("cdefine34", sdr["cDefine34"].ToString().Replace("'", "''"));
                                        petailSubRow.setAttribute("cdefine35", sdr["cDefine35"].ToString().Replace("'", "''"));
                                        petailSubRow.setAttribute("cdefine36", sdr["cDefine36"].ToString() == "" ? "" : Convert.ToDateTime(sdr["cDefine36"]).ToString(dateFormat));
                                        petailSubRow.setAttribute("cdefine37", sdr["cDefine37"].ToString() == "" ? "" : Convert.ToDateTime(sdr["cDefine37"]).ToString(dateFormat));


                                        petailSubRow.setAttribute("cordercode", sdr["cSOCode"].ToString());
                                        petailSubRow.setAttribute("csocode", sdr["cSOCode"].ToString());
                                        petailSubRow.setAttribute("isosid", sdr["iSOsID"].ToString());
                                        petailSubRow.setAttribute("iorderrowno", sdr["iRowNo"].ToString());

                                        petailSubRow.setAttribute("editprop", "A");  //状态
                                        petailSubRow.setAttribute("irowno", rowNo.ToString()); //行号
                                        petailSubRow.setAttribute("bgift", sdr["bgift"].ToString()); //赠品
                                        petailSubRow.setAttribute("bqaneedcheck", bInvNeedQMCheck(login, sdr["cInvCode"].ToString(), drTrade["ccuscode"].ToString()));
                                        if (sdr["idemandtype"] != DBNull.Value && Convert.ToInt32(sdr["idemandtype"]) == 4)
                                        {
                                            petailSubRow.setAttribute("idemandtype", "4"); //需求跟踪号类型
                                            petailSubRow.setAttribute("cdemandmemo", "电商订单交易编号");
                                            petailSubRow.setAttribute("cdemandcode", sdr["cdemandcode"].ToString());
                                            petailSubRow.setAttribute("cdemandid", sdr["cdemandcode"].ToString());
                                        }
                                        IXMLDOMNode subRowData = DomPlatDis_SubGift.selectSingleNode("//rs:data");
                                        subRowData.appendChild(petailSubRow);
                                    }

                                }
                            }
                            #endregion


                        }



                        //明细
                        for (int k = 0; k < dtDetail.Rows.Count; k++)
                        {
                            // Main lines continue the numbering after the discount lines. For
                            // example, two discount lines with one BOM child between them use 1 to
                            // 3, and the first main line then gets 4.
                            rowNo += 1;
                            drDetail = dtDetail.Rows[k];
                            blPlatDisc = false;
                            IXMLDOMElement domDetailRow = DomSaleOut_SubGift.createElement("z:row");

                            domDetailRow.setAttribute("bsaleprice", "1");
                            domDetailRow.setAttribute("cinvcode", drDetail["cInvCode"].ToString());
                           
                            domDetailRow.setAttribute("cinvname", drDetail["cInvName"].ToString());
                            domDetailRow.setAttribute("cwhcode", drDetail["cWhCode"].ToString());
                            domDetailRow.setAttribute("igrouptype", drDetail["igrouptype"].ToString());
                            domDetailRow.setAttribute("cgroupcode", drDetail["cgroupcode"].ToString());
                            // These steps repeat the discount loop's calculation exactly, so a
                            // change to how amounts, quantities or tax are derived must be made in
                            // both loops.
                            imoney = Convert.ToDecimal(drDetail["payment"]) - Convert.ToDecimal(drDetail["refund_fee"]);
                            iQuantity = Convert.ToDecimal(drDetail["num"]) - Convert.ToDecimal(drDetail["refund_num"]);
                            if (drDetail["igrouptype"].ToString() != "0")
                            {
                                iQuantity = (Convert.ToDecimal(drDetail["num"]) - Convert.ToDecimal(drDetail["refund_num"])) * Convert.ToDecimal(drDetail["iebrate"]);
                            }

                            if (drDetail["itaxrate"] != null && drDetail["itaxrate"] != DBNull.Value)
                                iTax = Convert.ToDecimal(drDetail["itaxrate"]);
                            else iTax = 0;
                            iTax = Decimal.Round(imoney * (iTax / (100 + iTax)), 2);
                            iSum = imoney - iTax;

                            // The same copy-or-rebuild test as in the discount loop decides
                            // whether this line keeps its sales-order figures.
                            if (drDetail["crefundstate"].ToString() == "0"
                                || (imoney == Convert.ToDecimal(drDetail["iQuantity"])
                                && iQuantity == Convert.ToDecimal(drDetail["iSum"])))
                            {
                                domDetailRow.setAttribute("iquantity", Convert.ToDecimal(drDetail["iQuantity"]).ToString());
                                if (drDetail["iNum"] != null && drDetail["iNum"].ToString() != "")
                                    domDetailRow.setAttribute("inum", Convert.ToDecimal(drDetail["iNum"]).ToString());

                                domDetailRow.setAttribute("cunitid", drDetail["cUnitID"].ToString());
                                domDetailRow.setAttribute("iinvexchrate", drDetail["iinvexchrate"].ToString());
                                domDetailRow.setAttribute("itaxrate", Convert.ToDecimal(drDetail["itaxrate"]).ToString());
                                domDetailRow.setAttribute("iquotedprice", Convert.ToDecimal(drDetail["iquotedprice"]).ToString());
                                domDetailRow.setAttribute("iunitprice", Convert.ToDecimal(drDetail["iunitprice"]).ToString());
                                domDetailRow.setAttribute("itaxunitprice", Convert.ToDecimal(drDetail["itaxunitprice"]).ToString());
                                domDetailRow.setAttribute("imoney", Convert.ToDecimal(drDetail["imoney"]).ToString());
                                domDetailRow.setAttribute("itax", Convert.ToDecimal(drDetail["itax"]).ToString());
                                domDetailRow.setAttribute("isum", Convert.ToDecimal(drDetail["isum"]).ToString());
                                domDetailRow.setAttribute("idiscount", Convert.ToDecimal(drDetail["idiscount"]).ToString());
                                domDetailRow.setAttribute("inatunitprice", Convert.ToDecimal(drDetail["inatunitprice"]).ToString());
                                domDetailRow.setAttribute("inatmoney", Convert.ToDecimal(drDetail["inatmoney"]).ToString());
                                domDetailRow.setAttribute("inattax", Convert.ToDecimal(drDetail["inattax"]).ToString());
                                domDetailRow.setAttribute("inatsum", Convert.ToDecimal(drDetail["inatsum"]).ToString());
                                domDetailRow.setAttribute("inatdiscount", Convert.ToDecimal(drDetail["inatdiscount"]).ToString());
                                domDetailRow.setAttribute("kl", Convert.ToDecimal(drDetail["kl"]).ToString());
                                domDetailRow.setAttribute("kl2", Convert.ToDecimal(drDetail["kl2"]).ToString());
                            }
                            else
                            {
                                // The rebuilt quantity is the net quantity after refunds, already
                                // converted for grouped units.
                                domDetailRow.setAttribute("iquantity", iQuantity.ToString());
                                if (drDetail["iNum"] != null && drDetail["iNum"].ToString() != "" && drDetail["iinvexchrate"] != null)
                                {
                                    if (Convert.ToDecimal(drDetail["iinvexchrate"]) != 0)
                                        domDetailRow.setAttribute("inum", (iQuantity / Convert.ToDecimal(drDetail["iinvexchrate"])).ToString());
                                    else domDetailRow.setAttribute("inum", iQuantity.ToString());
                                }
                                domDetailRow.setAttribute("cunitid", drDetail["cUnitID"].ToString());
                                domDetailRow.setAttribute("iinvexchrate", drDetail["iinvexchrate"].ToString());
                                domDetailRow.setAttribute("itaxrate", Convert.ToDecimal(drDetail["itaxrate"]).ToString());
                                domDetailRow.setAttribute("iquotedprice", Convert.ToDecimal(drDetail["iquotedprice"]).ToString());
                                if (iQuantity == 0)
                                {
                                    domDetailRow.setAttribute("iunitprice", "0");
                                    domDetailRow.setAttribute("itaxunitprice", "0");
                                    domDetailRow.setAttribute("inatunitprice", "0");

                                    // A zero-quantity line is written as a normal line when it is
                                    // postage or a discount. Any other zero-quantity line is a
                                    // price refund (退补) with no warehouse, and it also forces the
                                    // non-BOM path below.
                                    if (drDetail["isPostFee"].ToString() == "1" || drDetail["isDiscount"].ToString() == "1")
                                    {
                                        domDetailRow.setAttribute("itb", "正常");
                                        blPlatDisc = false;
                                    }
                                    else
                                    {
                                        domDetailRow.setAttribute("itb", "退补");                                        
                                        domDetailRow.setAttribute("cwhcode", "");
                                        blPlatDisc = true;
                                    } 
                                }
                                else
                                {
                                    domDetailRow.setAttribute("iunitprice", (iSum / iQuantity).ToString());
                                    domDetailRow.setAttribute("itaxunitprice", (imoney / iQuantity).ToString());
                                    domDetailRow.setAttribute("inatunitprice", (iSum / iQuantity).ToString());
                                    // Every line with a non-zero quantity is marked as normal.
                                    // Only the zero-quantity branch can mark a line as a price
                                    // refund.
                                    domDetailRow.setAttribute("itb", "正常");
                                }
                                
                                // imoney holds the tax-inclusive total and iSum the net total, so
                                // the names swap here: imoney gets the net amount iSum and isum
                                // gets the gross amount imoney.
                                domDetailRow.setAttribute("imoney", iSum.ToString());
                                domDetailRow.setAttribute("itax", iTax.ToString());
                                domDetailRow.setAttribute("isum", imoney.ToString());
                                domDetailRow.setAttribute("idiscount", (Convert.ToDecimal(drDetail["iquotedprice"]) * iQuantity - imoney).ToString());
                                domDetailRow.setAttribute("inatmoney", iSum.ToString());
                                domDetailRow.setAttribute("inattax", iTax.ToString());
                                domDetailRow.setAttribute("inatsum", imoney.ToString());
                                domDetailRow.setAttribute("inatdiscount", (Convert.ToDecimal(drDetail["iquotedprice"]) * iQuantity - imoney).ToString());
                                if (Convert.ToDecimal(drDetail["iquotedprice"]) == 0 || iQuantity == 0)
                                    domDetailRow.setAttribute("kl", "100");
                                else
                                    domDetailRow.setAttribute("kl", (imoney * 100 / (Convert.ToDecimal(drDetail["iquotedprice"]) * iQuantity)).ToString());
                                domDetailRow.setAttribute("kl2", Convert.ToDecimal(drDetail["kl2"]).ToString());
                            }

                            domDetailRow.setAttribute("cfree1", drDetail["cFree1"].ToString());
                            domDetailRow.setAttribute("cfree2", drDetail["cFree2"].ToString());
                            domDetailRow.setAttribute("cfree3", drDetail["cFree3"].ToString());
                            domDetailRow.setAttribute("cfree4", drDetail["cFree4"].ToString());
                            domDetailRow.setAttribute("cfree5", drDetail["cFree5"].ToString());
                            domDetailRow.setAttribute("cfree6", drDetail["cFree6"].ToString());
                            domDetailRow.setAttribute("cfree7", drDetail["cFree7"].ToString());
                            domDetailRow.setAttribute("cfree8", drDetail["cFree8"].ToString());
                            domDetailRow.setAttribute("cfree9", drDetail["cFree9"].ToString());
                            domDetailRow.setAttribute("cfree10", drDetail["cFree10"].ToString());

                            domDetailRow.setAttribute("cdefine22", drDetail["cDefine22"].ToString().Replace("'", "''"));
                            domDetailRow.setAttribute("cdefine23", drDetail["cDefine23"].ToString().Replace("'", "''"));
                            domDetailRow.setAttribute("cdefine24", drDetail["cDefine24"].ToString().Replace("'", "''"));
                            domDetailRow.setAttribute("cdefine25", drDetail["cDefine25"].ToString().Replace("'", "''"));
                            domDetailRow.setAttribute("cdefine26", drDetail["cDefine26"].ToString().Replace("'", "''"));
                            domDetailRow.setAttribute("cdefine27", drDetail["cDefine27"].ToString().Replace("'", "''"));
                            domDetailRow.setAttribute("cdefine28", drDetail["cDefine28"].ToString().Replace("'", "''"));
                            domDetailRow.setAttribute("cdefine29", drDetail["cDefine29"].ToString().Replace("'", "''"));
                            domDetailRow.setAttribute("cdefine30", drDetail["cDefine30"].ToString().Replace("'", "''"));
                            domDetailRow.setAttribute("cdefine31", drDetail["cDefine31"].ToString().Replace("'", "''"));
                            domDetailRow.setAttribute("cdefine32", drDetail["cDefine32"].ToString().Replace("'", "''"));
                            domDetailRow.setAttribute("cdefine33", drDetail["cDefine33"].ToString().Replace("'", "''"));
                            domDetailRow.setAttribute("cdefine34", drDetail["cDefine34"].ToString().Replace("'", "''"));
                            domDetailRow.setAttribute("cdefine35", drDetail["cDefine35"].ToString().Replace("'", "''"));
                            domDetailRow.setAttribute("cdefine36", drDetail["cDefine36"].ToString() == "" ? "" : Convert.ToDateTime(drDetail["cDefine36"]).ToString(dateFormat));
                            domDetailRow.setAttribute("cdefine37", drDetail["cDefine37"].ToString() == "" ? "" : Convert.ToDateTime(drDetail["cDefine37"]).ToString(dateFormat));


                            domDetailRow.setAttribute("cordercode", drDetail["cSOCode"].ToString());
                            domDetailRow.setAttribute("csocode", drDetail["cSOCode"].ToString());
                            domDetailRow.setAttribute("isosid", drDetail["iSOsID"].ToString());
                            domDetailRow.setAttribute("iorderrowno", drDetail["iRowNo"].ToString());
                            domDetailRow.setAttribute("memo", drTrade["seller_memo"].ToString()); //备注
                            domDetailRow.setAttribute("editprop", "A");  //状态
                            domDetailRow.setAttribute("irowno", rowNo.ToString()); //行号
                            domDetailRow.setAttribute("bgift", drDetail["bgift"].ToString()); //赠品
                            domDetailRow.setAttribute("bqaneedcheck", bInvNeedQMCheck(login, drDetail["cInvCode"].ToString(), drTrade["ccuscode"].ToString()));
                            if (drDetail["idemandtype"] != DBNull.Value && Convert.ToInt32(drDetail["idemandtype"]) == 4)
                            {
                                domDetailRow.setAttribute("idemandtype", "4"); //需求跟踪号类型
                                domDetailRow.setAttribute("cdemandmemo", "电商订单交易编号");
                                domDetailRow.setAttribute("cdemandcode", drDetail["cdemandcode"].ToString());
                                domDetailRow.setAttribute("cdemandid", drDetail["cdemandcode"].ToString());
                            }

                            // blPlatDisc makes even a BOM parent go in as a plain line without its
                            // children, because a refund-only line moves no stock.
                            if (blPlatDisc || !subDic.ContainsKey(drDetail["iOrderID"].ToString()))
                            {
                                domDetailRow.setAttribute("bptomodel", "否");               //BOM 是否子件

                                IXMLDOMNode domPDetailData = DomSaleOut_SubGift.selectSingleNode("//rs:data");
                                domPDetailData.appendChild(domDetailRow);
                            }
                            else
                            {
                                // A BOM parent holds the price and has no warehouse, while its
                                // children carry the stock with zero prices, so the voucher's
                                // amount equals the sum of the parent lines.
                                domDetailRow.setAttribute("icalctype", "0");
                                domDetailRow.setAttribute("bptomodel", "是");
                                domDetailRow.setAttribute("cwhcode", "");
                                domDetailRow.setAttribute("cparentcode", drDetail["cparentcode"].ToString());

                                IXMLDOMNode domPDetailData = DomSaleOut_SubGift.selectSingleNode("//rs:data");
                                domPDetailData.appendChild(domDetailRow);

                                decimal rowQty = 0;

                                foreach (DataRow sdr in subDic[drDetail["iOrderID"].ToString()])
                                {
                                    rowNo += 1;

                                    IXMLDOMElement petailSubRow = DomSaleOut_SubGift.createElement("z:row");

                                    petailSubRow.setAttribute("icalctype", "0");
                                    petailSubRow.setAttribute("bptomodel", "否");

                                    petailSubRow.setAttribute("cchildcode", sdr["cchildcode"].ToString());
                                    petailSubRow.setAttribute("fchildqty", sdr["fchildqty"].ToString());
                                    petailSubRow.setAttribute("fchildrate", sdr["fchildrate"].ToString());

                                    // If the parent is a grouped unit, its iQuantity has already
                                    // been multiplied by iebrate, so the children scale from the
                                    // converted figure.
                                    rowQty = iQuantity * Convert.ToDecimal(sdr["fchildqty"]);

                                    #region 正常订单处理
                                    petailSubRow.setAttribute("bsaleprice", "1");
                                    petailSubRow.setAttribute("cinvcode", sdr["cInvCode"].ToString()); //存货编码

                                    petailSubRow.setAttribute("cinvname", sdr["cInvName"].ToString());  //存货名称 
                                    petailSubRow.setAttribute("cwhcode", sdr["cWhCode"].ToString()); //发货仓库
                                    petailSubRow.setAttribute("igrouptype", sdr["igrouptype"].ToString());
                                    petailSubRow.setAttribute("cgroupcode", sdr["cgroupcode"].ToString());
                                    petailSubRow.setAttribute("iquantity", rowQty.ToString()); //数量
                                    if (sdr["iNum"].ToString() != "")
                                        petailSubRow.setAttribute("inum", (rowQty / Convert.ToDecimal(sdr["iinvexchrate"])).ToString());
                                    petailSubRow.setAttribute("cunitid", sdr["cUnitID"].ToString());
                                    petailSubRow.setAttribute("iinvexchrate", sdr["iinvexchrate"].ToString());
                                    petailSubRow.setAttribute("itaxrate", Convert.ToDecimal(sdr["itaxrate"]).ToString()); //税率
                                    petailSubRow.setAttribute("iquotedprice", "0"); //报价

                                    petailSubRow.setAttribute("iunitprice", "0"); //单价
                                    petailSubRow.setAttribute("itaxunitprice", "0"); //含税单价
                                    petailSubRow.setAttribute("imoney", "0");
                                    petailSubRow.setAttribute("itax", "0"); //税额
                                    petailSubRow.setAttribute("isum", "0"); //价税合计
                                    petailSubRow.setAttribute("idiscount", "0"); //折扣额


                                    petailSubRow.setAttribute("inatunitprice", "0");
                                    petailSubRow.setAttribute("inatmoney", "0");
                                    petailSubRow.setAttribute("inattax", "0"); //本位币税额
                                    petailSubRow.setAttribute("inatsum", "0");

                                    petailSubRow.setAttribute("inatdiscount", "0");
                                    petailSubRow.setAttribute("kl", "100");
                                    petailSubRow.setAttribute("kl2", Convert.ToDecimal(sdr["kl2"]).ToString());
                                    #endregion

                                    petailSubRow.setAttribute("cfree1", sdr["cFree1"].ToString());
                                    petailSubRow.setAttribute("cfree2", sdr["cFree2"].ToString());
                                    petailSubRow.setAttribute("cfree3", sdr["cFree3"].ToString());
                                    petailSubRow.setAttribute("cfree4", sdr["cFree4"].ToString());
                                    petailSubRow.setAttribute("cfree5", sdr["cFree5"].ToString());
                                    petailSubRow.setAttribute("cfree6", sdr["cFree6"].ToString());
                                    petailSubRow.setAttribute("cfree7", sdr["cFree7"].ToString());
                                    petailSubRow.setAttribute("cfree8", sdr["cFree8"].ToString());
                                    petailSubRow.setAttribute("cfree9", sdr["cFree9"].ToString());
                                    petailSubRow.setAttribute("cfree10", sdr["cFree10"].ToString());


                                    petailSubRow.setAttribute("cdefine22", sdr["cDefine22"].ToString().Replace("'", "''"));
                                    petailSubRow.setAttribute("cdefine23", sdr["cDefine23"].ToString().Replace("'", "''"));
                                    petailSubRow.setAttribute("cdefine24", sdr["cDefine24"].ToString().Replace("'", "''"));
                                    petailSubRow.setAttribute("cdefine25", sdr["cDefine25"].ToString().Replace("'", "''"));
                                    petailSubRow.setAttribute("cdefine26", sdr["cDefine26"].ToString().Replace("'", "''"));
                                    petailSubRow.setAttribute("cdefine27", sdr["cDefine27"].ToString().Replace("'", "''"));
                                    petailSubRow.setAttribute("cdefine28", sdr["cDefine28"].ToString().Replace("'", "''"));
                                    petailSubRow.setAttribute("cdefine29", sdr["cDefine29"].ToString().Replace("'", "''"));
                                    petailSubRow.setAttribute("cdefine30", sdr["cDefine30"].ToString().Replace("'", "''"));
                                    petailSubRow.setAttribute("cdefine31", sdr["cDefine31"].ToString().Replace("'", "''"));
                                    petailSubRow.setAttribute("cdefine32", sdr["cDefine32"].ToString().Replace("'", "''"));
                                    petailSubRow.setAttribute("cdefine33", sdr["cDefine33"].ToString().Replace("'", "''"));
                                    petailSubRow.setAttribute("cdefine34", sdr["cDefine34"].ToString().Replace("'", "''"));
                                    petailSubRow.setAttribute("cdefine35", sdr["cDefine35"].ToString().Replace("'", "''"));
                                    petailSubRow.setAttribute("cdefine36", sdr["cDefine36"].ToString() == "" ? "" : Convert.ToDateTime(sdr["cDefine36"]).ToString(dateFormat));
                                    petailSubRow.setAttribute("cdefine37", sdr["cDefine37"].ToString() == "" ? "" : Convert.ToDateTime(sdr["cDefine37"]).ToString(dateFormat));


                                    petailSubRow.setAttribute("cordercode", sdr["cSOCode"].ToString());
                                    petailSubRow.setAttribute("csocode", sdr["cSOCode"].ToString());
                                    petailSubRow.setAttribute("isosid", sdr["iSOsID"].ToString());
                                    petailSubRow.setAttribute("iorderrowno", sdr["iRowNo"].ToString());

                                    petailSubRow.setAttribute("editprop", "A");  //状态
                                    petailSubRow.setAttribute("irowno", rowNo.ToString()); //行号
                                    petailSubRow.setAttribute("bgift", sdr["bgift"].ToString()); //赠品
                                    petailSubRow.setAttribute("bqaneedcheck", bInvNeedQMCheck(login, sdr["cInvCode"].ToString(), drTrade["ccuscode"].ToString()));
                                    if (sdr["idemandtype"] != DBNull.Value && Convert.ToInt32(sdr["idemandtype"]) == 4)
                                    {
                                        petailSubRow.setAttribute("idemandtype", "4"); //需求跟踪号类型
                                        petailSubRow.setAttribute("cdemandmemo", "电商订单交易编号");
                                        petailSubRow.setAttribute("cdemandcode", sdr["cdemandcode"].ToString());
                                        petailSubRow.setAttribute("cdemandid", sdr["cdemandcode"].ToString());
                                    }

                                    IXMLDOMNode subRowData = DomSaleOut_SubGift.selectSingleNode("//rs:data");
                                    subRowData.appendChild(petailSubRow);
                                }

                            }



                        }

                        // The same Ret object is passed to both Save calls, and its value
                        // afterwards is not read.
                        object Ret = new Object();
                        // Save takes the head document, the body document, a 0 flag and Ret by
                        // position. It writes the saved ids, such as dlid, back into the head
                        // document.
                        object[] remoteSavePars = new object[] { DomSaleOut, DomSaleOut_SubGift, 0, Ret };
                        // Save returns an empty string on success; any other text is an error.
                        // Credit-limit and credit-term details found in the DOM's error nodes are
                        // added to the message before throwing, so the catch block rolls back the
                        // whole batch.
                        szMsg = (string)Interaction.CallByName(remoteCOSaleOut, "Save", CallType.Method, remoteSavePars);

                        if (szMsg != null && szMsg != "")
                        {
                            string err = szMsg;
                            // Each credit node adds its cname followed directly by its unpay
                            // value, with no separator. For example, cname "ABC" and unpay "500"
                            // append "ABC500" to the message.
                            if (DomSaleOut.selectNodes("//error/credit") != null && DomSaleOut.selectNodes("//error/credit").length > 0)
                                for (int i = 0; i < DomSaleOut.selectNodes("//error/credit").length; i++)
                                {
                                    err += ((IXMLDOMElement)DomSaleOut.selectNodes("//error/credit").get_item(i)).attributes.getNamedItem("cname").nodeValue +
                                           ((IXMLDOMElement)DomSaleOut.selectNodes("//error/credit").get_item(i)).attributes.getNamedItem("unpay").nodeValue.ToString();
                                }

                            // Credit-term nodes are read in the same way, after the credit-limit
                            // nodes, so their text follows the credit details in the message.
                            if (DomSaleOut.selectNodes("//error/creditdate") != null && DomSaleOut.selectNodes("//error/creditdate").length > 0)
                                for (int i = 0; i < DomSaleOut.selectNodes("//error/creditdate").length; i++)
                                {
                                    err += ((IXMLDOMElement)DomSaleOut.selectNodes("//error/creditdate").get_item(i)).attributes.getNamedItem("cname").nodeValue +
                                           ((IXMLDOMElement)DomSaleOut.selectNodes("//error/creditdate").get_item(i)).attributes.getNamedItem("unpay").nodeValue.ToString();
                                }

                            throw new Exception(err);
                        }

                        bool irecredit = true;
                        // VerifyVouch takes the saved head document and this flag by position.
                        object[] remoteVerifyPars = new object[] { DomSaleOut, irecredit };
                        // Approval runs on the same connection and transaction right after saving,
                        // so a failed approval also undoes the save.
                        szMsg = (string)Interaction.CallByName(remoteCOSaleOut, "VerifyVouch", CallType.Method, remoteVerifyPars);

                        // An approval failure builds its message in the same way as a save failure
                        // and throws it, so the save made a moment earlier is rolled back too.
                        if (szMsg != null && szMsg != "")
                        {
                            string err = szMsg;
                            if (DomSaleOut.selectNodes("//error/credit") != null && DomSaleOut.selectNodes("//error/credit").length > 0)
                                for (int i = 0; i < DomSaleOut.selectNodes("//error/credit").length; i++)
                                {
                                    err += ((IXMLDOMElement)DomSaleOut.selectNodes("//error/credit").get_item(i)).attributes.getNamedItem("cname").nodeValue +
                                           ((IXMLDOMElement)DomSaleOut.selectNodes("//error/credit").get_item(i)).attributes.getNamedItem("unpay").nodeValue.ToString();
                                }

                            if (DomSaleOut.selectNodes("//error/creditdate") != null && DomSaleOut.selectNodes("//error/creditdate").length > 0)
                                for (int i = 0; i < DomSaleOut.selectNodes("//error/creditdate").length; i++)
                                {
                                    err += ((IXMLDOMElement)DomSaleOut.selectNodes("//error/creditdate").get_item(i)).attributes.getNamedItem("cname").nodeValue +
                                           ((IXMLDOMElement)DomSaleOut.selectNodes("//error/creditdate").get_item(i)).attributes.getNamedItem("unpay").nodeValue.ToString();
                                }

                            throw new Exception(err);

                        }

                        // After saving, the head row carries dlid. Reloading the head by dlid
                        // brings in cdlcode and other server-side fields that WriteBack reads.
                        date = DomSaleOut.getElementsByTagName("z:row").get_item(0).attributes.getNamedItem("dlid").text;
                        object[] remoteHeadPars = new object[] { DomSaleOut, date };
                        // Head data is reloaded into DomSaleOut itself, which is the document
                        // WriteBack reads dlid and cdlcode from.
                        Interaction.CallByName(remoteCOSaleOut, "GetVoucherDataHead", CallType.Method, remoteHeadPars);
                        // Keyed by the head trade's autoid; Add throws if the same key is added
                        // twice.
                        RemoteDomDict.Add((long)drTrade["autoID"], DomSaleOut);
                        //增加平台优惠销售出库单回写
                        if (DomPlatDis.getElementsByTagName("z:row") != null && DomPlatDis.getElementsByTagName("z:row").length > 0)
                        {
                            object[] remoteSaveRedPars = new object[] { DomPlatDis, DomPlatDis_SubGift, 0, Ret };
                            // The discount voucher goes through the same save, approve and reload
                            // steps as the main voucher, on the same connection and transaction.
                            szMsg = (string)Interaction.CallByName(remoteCOSaleOut, "Save", CallType.Method, remoteSaveRedPars);


                            if (szMsg != null && szMsg != "")
                            {
                                string err = szMsg;
                                if (DomPlatDis.selectNodes("//error/credit") != null && DomPlatDis.selectNodes("//error/credit").length > 0)
                                    for (int i = 0; i < DomPlatDis.selectNodes("//error/credit").length; i++)
                                    {
                                        err += ((IXMLDOMElement)DomPlatDis.selectNodes("//error/credit").get_item(i)).attributes.getNamedItem("cname").nodeValue +
                                               ((IXMLDOMElement)DomPlatDis.selectNodes("//error/credit").get_item(i)).attributes.getNamedItem("unpay").nodeValue.ToString();
                                    }

                                if (DomPlatDis.selectNodes("//error/creditdate") != null && DomPlatDis.selectNodes("//error/creditdate").length > 0)
                                    for (int i = 0; i < DomPlatDis.selectNodes("//error/creditdate").length; i++)
                                    {
                                        err += ((IXMLDOMElement)DomPlatDis.selectNodes("//error/creditdate").get_item(i)).attributes.getNamedItem("cname").nodeValue +
                                               ((IXMLDOMElement)DomPlatDis.selectNodes("//error/creditdate").get_item(i)).attributes.getNamedItem("unpay").nodeValue.ToString();
                                }

                                throw new Exception(err);
                            }

                            object[] remoteVerifyRedPars = new object[] { DomPlatDis, irecredit };
                            szMsg = (string)Interaction.CallByName(remoteCOSaleOut, "VerifyVouch", CallType.Method, remoteVerifyRedPars);

                            if (szMsg != null && szMsg != "")
                            {
                                string err = szMsg;
                                if (DomPlatDis.selectNodes("//error/credit") != null && DomPlatDis.selectNodes("//error/credit").length > 0)
                                    for (int i = 0; i < DomPlatDis.selectNodes("//error/credit").length; i++)
                                    {
                                        err += ((IXMLDOMElement)DomPlatDis.selectNodes("//error/credit").get_item(i)).attributes.getNamedItem("cname").nodeValue +
                                               ((IXMLDOMElement)DomPlatDis.selectNodes("//error/credit").get_item(i)).attributes.getNamedItem("unpay").nodeValue.ToString();
                                    }

                                if (DomPlatDis.selectNodes("//error/creditdate") != null && DomPlatDis.selectNodes("//error/creditdate").length > 0)
                                    for (int i = 0; i < DomPlatDis.selectNodes("//error/creditdate").length; i++)
                                    {
                                        err += ((IXMLDOMElement)DomPlatDis.selectNodes("//error/creditdate").get_item(i)).attributes.getNamedItem("cname").nodeValue +
                                               ((IXMLDOMElement)DomPlatDis.selectNodes("//error/creditdate").get_item(i)).attributes.getNamedItem("unpay").nodeValue.ToString();
                                    }

                                throw new Exception(err);

                            }

                            // This reads the discount voucher's own dlid, which WriteBack later
                            // maps to every trade in the batch.
                            date = DomPlatDis.getElementsByTagName("z:row").get_item(0).attributes.getNamedItem("dlid").text;
                            object[] remoteHeadRedPars = new object[] { DomPlatDis, date };
                            Interaction.CallByName(remoteCOSaleOut, "GetVoucherDataHead", CallType.Method, remoteHeadRedPars);
                        }

                        // Write-back runs on the same ADODB connection before the commit, so trade
                        // status, mapping and operation log change together with the vouchers.
                        WriteBack(_objParam.AutoIDList, DomSaleOut, DomPlatDis, conn);
                    

                        // Nothing is permanent until this commit: the vouchers and the trade
                        // updates become visible together.
                        conn.CommitTrans();
                        // Counts every remaining order as shipped, because all orders in the batch
                        // share one voucher and one outcome.
                        ObjParam.SingleShipCount = ObjParam.SingleShipCount + _objParam.AutoIDList.Count;
                    }
                    catch (Exception ex)
                    {
                        // Any failure after BeginTrans undoes the vouchers and write-back for the
                        // whole batch, and every remaining id is logged as failed.
                        conn.RollbackTrans();
                        // errMsg starts empty, so after a failure it holds exactly one line with
                        // the exception text.
                        errMsg += "手工合并发货错误 " + ex.Message + "\n";
                        WriteErrLog(_objParam.AutoIDList, ex.Message);
                        ObjParam.SingleShipFCount = ObjParam.SingleShipFCount + _objParam.AutoIDList.Count;
                        // The log entry adds the stack trace, whereas the EB_ErrLog rows written
                        // by WriteErrLog hold only the message.
                        LogHelper.Logger("[" + System.DateTime.Now.ToString() + "]订单手工合并发货错误：" + ex.Message + ex.StackTrace);
                    }
                    // The connection is closed on both the success and failure paths.
                    conn.Close();
                    // On success errMsg is still empty, so this also clears any message left in
                    // ObjParam by an earlier run.
                    ObjParam.errMsg = errMsg;

                    dtEnd = DateTime.Now;
                    tSpan = dtEnd.Subtract(dtStart);
                    // SingleShipCount adds to earlier runs on the same ObjParam, so the logged
                    // figure is cumulative rather than a count for this batch alone.
                    metaLog = "**EB_Log[TradeHandShipBP-订单手工合并发货]：订单手工合并发货结束[" + System.DateTime.Now.ToString() + "]，用时[" + tSpan.TotalSeconds
                                              + "]秒，手工合并发货成功订单数量：[" + ObjParam.SingleShipCount + "]*****************";
                    LogHelper.Logger(metaLog);

                    // True means the batch was processed, even if it failed. Callers should read
                    // SingleShipCount, SingleShipFCount and errMsg for the result.
                    bRet = true;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Returns four result sets in a fixed order that Do reads by index: 0 is the head of the
        /// one trade chosen by mainID, 1 is the ordinary detail lines of all listed trades, 2 is
        /// the BOM child lines, and 3 is the platform-discount lines that go on their own voucher.
        /// Returns null when no ids are given or mainID is empty or "0".
        /// </summary>
        private DataSet GetTrade(long shopID, ICollection<string> tradeIDs, string mainID)
        {
            // A null mainID would throw on the Length check, so callers must pass a string.
            if (tradeIDs == null || tradeIDs.Count == 0) return null;
            if (mainID.Length == 0 || mainID == "0") return null;

            string sqlRet = "";

            DataSet ds = null;
            // The ids go through FormatId before reaching the SQL, so a non-numeric id throws here
            // instead of changing the query.
            string trades = JoinIds(tradeIDs);

            // Only the trade picked by mainID supplies the head, so the merged voucher takes its
            // customer, address, department and user-defined fields from that one trade. Held
            // trades (isHold = 1) give no head row, and Do then treats the batch as done.
            sqlRet = @"select  t.tid,t.autoid,isnull(t.seller_memo,'') as seller_memo,s.cShipShowTempCode," +
                @" so.*, t.cExpressCoID,t.cExpressCode,t.isinvoice,t.iweight from EB_Trade t inner join SO_SOMain so on t.cSOID = so.ID " +
                @" left join EB_Shop s on s.oid = t.cshopid where t.isHold <> 1 and t.autoID = " + FormatId(mainID) + "; ";

            // Detail lines exclude refund state 3, service items and rows that carry a child code.
            // Platform-discount rows stay in this set only when adjust_fee is negative; those with
            // a positive adjust_fee are moved to result set 3 instead.
            sqlRet = sqlRet + @" select o.cwhcode,i.iGroupType,i.cGroupCode,o.num,o.payment,isnull(o.refund_num,0) as refund_num,isnull(o.refund_fee,0.00) as refund_fee,isnull(o.cRefundState,0) as crefundstate," +
               @" o.autoid as iOrderID,o.isPostFee, o.isDiscount,u.ichangrate as iebrate," +
               @" sd.* from EB_Trade t inner join EB_Order o on t.autoid = o.parentid inner join SO_SODetails sd on o.autoID = sd.icorrowno " +
               @" and sd.ccorvouchtype = N'EB10' and isnull(sd.cchildcode,N'') = N'' left join inventory i on sd.cInvCode = i.cInvCode " +
               @" left join eb_item ii with(nolock) on ii.oid = o.citemid" +
               @" left join ComputationUnit u with(nolock) on u.cComunitCode = ii.cebunitid " +
               @" where t.isHold <> 1 and isnull(o.cRefundState,0) <> 3 and isnull(isservice,0)=0 " +
               @" and (isnull(isEBPlatDiscount,0) = 0 or (isnull(isEBPlatDiscount,0) = 1 and isnull(o.adjust_fee,0) < 0)) and o.parentID in (" + trades + ") ";
            // Ordering by SO detail keeps the voucher row numbers in sales-order line order.
            sqlRet = sqlRet + @" order by sd.ID,sd.AutoID; ";

            // Child rows of BOM parents. Do groups them by parentid, which is the EB_Order autoid,
            // and matches them against iOrderID of the parent detail line.
            sqlRet = sqlRet + @" select o.cwhcode,i.iGroupType,i.cGroupCode,s.parentid,sd.* from EB_Trade t inner join EB_Order o on t.autoid = o.parentid inner join EB_OrderSub s " +
               @" on o.autoid = s.parentid inner join SO_SODetails sd on s.autoID = sd.icorrowno and sd.ccorvouchtype = N'EB10' and isnull(sd.cchildcode,N'') <> N'' " +
               @" left join inventory i on sd.cInvCode = i.cInvCode " +
               @" where t.isHold <> 1 and isnull(o.cRefundState,0) <> 3 and o.parentID in (" + trades + ") order by sd.ID,sd.AutoID;";

            // Platform-discount lines with a positive adjust_fee. They go on a second voucher, not
            // on the main delivery voucher.
            sqlRet = sqlRet + @" select o.cwhcode,i.iGroupType,i.cGroupCode,o.num,o.payment,isnull(o.refund_num,0) as refund_num,isnull(o.refund_fee,0.00) as refund_fee,isnull(o.cRefundState,0) as crefundstate," +
               @" o.autoid as iOrderID,u.ichangrate as iebrate," +
               @" sd.* from EB_Trade t inner join EB_Order o on t.autoid = o.parentid inner join SO_SODetails sd on o.autoID = sd.icorrowno " +
               @" and sd.ccorvouchtype = N'EB10' and isnull(sd.cchildcode,N'') = N'' left join inventory i on sd.cInvCode = i.cInvCode " +
               @" left join eb_item ii with(nolock) on ii.oid = o.citemid" +
               @" left join ComputationUnit u with(nolock) on u.cComunitCode = ii.cebunitid " +
               @" where t.isHold <> 1 and isnull(o.cRefundState,0) <> 3 " +
               @" and (isnull(isEBPlatDiscount,0) = 1 and isnull(o.adjust_fee,0) > 0) and o.parentID in (" + trades + ") ";
            // All four result sets share this ordering, so lines appear in sales-order line order
            // within each voucher.
            sqlRet = sqlRet + @" order by sd.ID,sd.AutoID;";

            // The four SELECT statements run in one round trip, and the DataSet receives their
            // results as Tables[0] to Tables[3] in the order they were written.
            ds = SqlDB.ExecuteDataSet(ObjParam.LoginInfo.ConnectionStringForNet, sqlRet);
            return ds;
        }

        /// <summary>
        /// Marks every order in the batch as shipped against the one main delivery voucher and
        /// writes an operation log for each. It then maps each order to the main voucher and, when
        /// present, to the discount voucher. All statements run as one batch on the transaction
        /// connection.
        /// </summary>
        private void WriteBack(List<string> autoIDList, IXMLDOMDocument2 dom, IXMLDOMDocument2 dom_platdis, ADODB.Connection conn)
        {
           
            // All updates, log calls and mapping inserts are gathered into one batch and sent by a
            // single Execute at the end.
            StringBuilder mySql = new StringBuilder();

            string sqlRet = "";
            string strsql1 = "";
            string strsql2 = "";
            string dlid = "", cdlcode = "";
            IXMLDOMNode row;

            int undelCount = 0, delCount = 0;
            string Remark = "";
            StringBuilder LogSql = new StringBuilder();
            foreach (string pk in autoIDList)
            {
                // The same first head row is read on every pass, so each trade gets the one main
                // voucher's dlid and cdlcode.
                row = dom.getElementsByTagName("z:row").get_item(0);
                dlid = ((IXMLDOMElement)row).attributes.getNamedItem("dlid").text;
                // cdlcode is present because Do reloaded the head with GetVoucherDataHead after
                // saving.
                cdlcode = ((IXMLDOMElement)row).attributes.getNamedItem("cdlcode").text;

                // Counts the non-virtual items of the order. An order with only virtual items, or
                // one marked ECDeliver, goes straight to ShipConfirm with the upload flag set; any
                // other order becomes Shipped.
                strsql1 = @"select count(1) from EB_Order o with(nolock) inner join EB_Item i with(nolock) on i.OID = o.cItemID where i.bVirtual = 0 and o.ParentID = " + FormatId(pk);
                strsql2 = @"select count(1) from EB_Trade with(nolock) where cShipMode = N'ECDeliver' and autoID = " + FormatId(pk);

                // These counts are read through the .NET connection, outside the open ADODB
                // transaction.
                undelCount = (int)SqlDB.ExecuteScalar(ObjParam.LoginInfo.ConnectionStringForNet, strsql1);
                delCount = (int)SqlDB.ExecuteScalar(ObjParam.LoginInfo.ConnectionStringForNet, strsql2);
                // For example, a trade with two physical items and no ECDeliver mode gives
                // undelCount 2 and delCount 0, so it becomes Shipped. A trade with only virtual
                // items gives undelCount 0 and goes to ShipConfirm with isupload 1.
                if (undelCount == 0 || delCount > 0)
                {
                    mySql.Append("update eb_trade set dShipTime= getdate(), sysstatus=N'ShipConfirm',isupload = 1,dUploadTime = getdate(),cShipCode=N'" + cdlcode + "',cShipID = " + dlid + " where autoID = " + FormatId(pk) + ";");
                    Remark = "发货确认";
                }
                else
                {
                    mySql.Append("update eb_trade set dShipTime= getdate(), sysstatus=N'Shipped',cShipCode=N'" + cdlcode + "',cShipID = " + dlid + " where autoID = " + FormatId(pk) + ";");
                    Remark = "发货";
                }
                // The user name has its quotes doubled; the id is already numeric through
                // FormatId.
                mySql.Append("exec EB_PROC_Operationlog  N'" + FormatId(pk) + "', 'null', N'null', '0', N'" + Remark + "', '" + (ObjParam.LoginInfo.UserInfo.UserName ?? "").Replace("'", "''") + "';");
            }

            // This loop maps every trade to the main voucher. The next loop adds a second mapping
            // row to the discount voucher, so one trade can have two rows with different cshipid
            // values.
            foreach (string tid in autoIDList)
            {
                row = dom.getElementsByTagName("z:row").get_item(0);
                dlid = ((IXMLDOMElement)row).attributes.getNamedItem("dlid").text;
                cdlcode = ((IXMLDOMElement)row).attributes.getNamedItem("cdlcode").text;
                // The not-exists check keeps a rerun from inserting the same order and voucher
                // pair twice.
                mySql.Append(@"if not exists (select 1 from EB_TradeDispatchMapping where t_autoid=" + FormatId(tid) + " and cshipid=" + dlid + ") " +
                @"insert into EB_TradeDispatchMapping(tid,t_autoid,ctradecode,cshipid,cShipCode,cshopid,cbustype) select tid,autoid,ctradecode," + dlid + ",'"
                + cdlcode + "',cshopid,isnull(cbustype,'普通销售') cbustype from eb_trade where autoid= " + FormatId(tid) + ";");
                
            }
            //平台优惠发货写入
            foreach (string tid in autoIDList)
            {
                row = dom_platdis.getElementsByTagName("z:row").get_item(0);
                // row is null when no discount voucher was saved, and then no discount mapping is
                // written.
                if (row != null)
                {
                    dlid = ((IXMLDOMElement)row).attributes.getNamedItem("dlid").text;
                    cdlcode = ((IXMLDOMElement)row).attributes.getNamedItem("cdlcode").text;
                    mySql.Append(@"if not exists (select 1 from EB_TradeDispatchMapping where t_autoid=" + FormatId(tid) + " and cshipid=" + dlid + ") " +
                    @"insert into EB_TradeDispatchMapping(tid,t_autoid,ctradecode,cshipid,cShipCode,cshopid,cbustype) select tid,autoid,ctradecode," + dlid + ",'"
                    + cdlcode + "',cshopid,isnull(cbustype,'普通销售') cbustype from eb_trade where autoid= " + FormatId(tid) + ";");
                }
            }
            if (mySql.Length > 0)
            {
                object recordsAffected;
                // The batch runs on the transaction connection. A failure throws back into Do's
                // try block, which rolls back the vouchers as well. recordsAffected is not read.
                conn.Execute(mySql.ToString(), out recordsAffected, -1);
            }
           
        }

        #region 记录发货报错
        /// <summary>
        /// 记录发货报错
        /// </summary>
        /// <param name="idList"></param>
        /// <param name="err"></param>
        private void WriteErrLog(List<string> idList, string err)
        {
            // An empty list writes nothing, which keeps JoinIds from building an empty IN list.
            if (idList.Count == 0)
                return;

            StringBuilder mySql = new StringBuilder();
            string strid = JoinIds(idList);

            // One shared row is written for the whole list instead of one row per trade, so the
            // tid column holds every trade number joined by commas.
            DataSet ds = SqlDB.ExecuteDataSet(ObjParam.LoginInfo.ConnectionStringForNet, "select tid from EB_Trade where autoID in (" + strid + ")");
            if (ds == null || ds.Tables[0].Rows.Count == 0)
                return;

            string tid = "";
            // For example, tids A1 and B2 give "A1,B2". The quotes in the joined text are then
            // doubled for the SQL literal.
            tid = ds.Tables[0].Rows[0][0].ToString();
            for (int i = 1; i < ds.Tables[0].Rows.Count; i++)
            {
                DataRow dr = ds.Tables[0].Rows[i];
                tid = tid + "," + dr[0].ToString();
            }
            tid = tid.Replace("'", "''");

            // Split always returns at least one element, so aryErr[0] is the text before the
            // marker, or the whole message.
            string[] aryErr = System.Text.RegularExpressions.Regex.Split(err, "，详细错误如下", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            if (aryErr.Length > 0)
            {
                err = aryErr[0];
            }

            if (err.Length <= 255)
            {
                // Only this short-message path trims the text; longer messages are split
                // untrimmed.
                mySql.Append("insert into EB_ErrLog (tid, cErrLog, cAction, time) values(N'" + tid + "','" + err.Trim().Replace("'", "''") + "', '发货' , getdate());");
            }
            else
            {
                // Example: a 600-character message gives times = 2, so pieces 0–254 and 255–509
                // are written, and the remainder of 90 characters is written as a third row.
                int times = err.Length / 255;
                int j = 0;
                for (j = 0; j < times; j++)
                {
                    mySql.Append("insert into EB_ErrLog (tid, cErrLog, cAction, time) values(N'" + tid + "','" + err.Substring(j * 255, 255).Replace("'", "''") + "', '发货' , getdate());");
                }
                if (err.Length % 255 > 0) mySql.Append("insert into EB_ErrLog (tid, cErrLog, cAction, time) values(N'" + tid + "','" + err.Substring(j * 255).Replace("'", "''") + "', '发货' , getdate());");
            }
            if (mySql.Length > 0)
            {
                // The log uses the .NET connection, outside the ADODB transaction, so error rows
                // written from Do's catch block remain after the vouchers have been rolled back.
                SqlDB.ExecuteNonQuery(ObjParam.LoginInfo.ConnectionStringForNet, mySql.ToString());
            }
        }
        #endregion
        #region 判断存货是否要录需求分类材料
        /// <summary>
        /// 判断存货出库是否需要质检
        /// </summary>
        /// <param name="login"></param>
        /// <param name="cinvcode"></param>
        /// <param name="ccuscode"></param>
        /// <returns></returns>
        private string bInvNeedQMCheck(clsLogin login, string cinvcode, string ccuscode)
        {
            // The text "是" or "否" is returned because it is written straight into the bqaneedcheck
            // attribute.
            string strRet = "否";
            bool bNeedCheck = false;

                // The account option is read again for every line; when it is off, the QM
                // component is not created and the result is "否".
                if (EBPubClass.getSAAccInfomation("bFHQACheck"))
                {
                    clsIsCheck objIsCheck = new clsIsCheckClass();
                    QMCheckType checkType = default(QMCheckType);
                    // The inventory code, customer code, check type and login are all passed by
                    // reference, as the COM signature requires. checkType starts at its default
                    // value.
                    bNeedCheck = objIsCheck.IsCheck(ref cinvcode, ref ccuscode, ref checkType, ref login);

                }
                strRet = bNeedCheck ? "是" : "否";

            return strRet;

        }
        /// <summary>
        /// 添加需求分类信息
        /// </summary>
        /// <param name="keyCode">需求分类号</param>
        /// <param name="keyName">需求分类名称</param>
        /// <param name="sDate">生效日期</param>
        /// <param name="login">登录信息</param>
        /// <returns>增加需求分类信息</returns>
        private string CheckAddDemandArc(string keyCode, string keyName, string sDate, clsLogin login)
        {

            // An empty string means success, either because the class already exists or because it
            // was added. Any other text is an error message, so failures are returned instead of
            // thrown.
            string strRet = "";
            try
            {
                // isnull makes a missing stop date count as never stopping, so such a class is
                // treated as current and nothing is added.
                string strSql = "SELECT cRClassCode from AA_RequirementClass where cRClassCode=N'" + (keyCode ?? "").Replace("'", "''") + "' and isnull(dstopdate,'9999-12-31') > '" + (sDate ?? "").Replace("'", "''") + "'";
                object temp = SqlDB.ExecuteScalar(strSql);
                if (temp != null && temp != DBNull.Value)
                    return strRet;

                IClsCommon objCommon = new IClsCommonClass();
                string strInfo = "";
                string strTable = "";
                string strErr = "";

                object objLogin = login;
                // InitNew must succeed before Add can be called. On failure a fixed message is
                // returned and no record is added.
                if (!objCommon.InitNew(ref objLogin))
                {
                    strRet = "电商订单生效时初始化需求分类号保存失败！";
                    objCommon = null;
                    return strRet;
                }

                // keyCode and keyName are put into the XML as they stand.
                strInfo = "<aa_requirementclass><crclasscode>" + keyCode + "</crclasscode><crclassname>" + keyName + "</crclassname><dstopdate></dstopdate></aa_requirementclass>";
                strTable = "aa_requirementclass";
                // Add reports failure through its return value and fills strErr, which is copied
                // into the returned message.
                if (!objCommon.Add(ref strInfo, ref strTable, ref strErr))
                {
                    strRet = "电商订单生效时需求分类号增加失败，错误原因:" + strErr;
                    objCommon = null;
                    return strRet;
                }

                objCommon = null;

            }
            catch (Exception err)
            {
                // Exceptions from the query or the COM calls are turned into the returned message
                // instead of being thrown to the caller.
                strRet = err.Message;
            }

            return strRet;

        }
        #endregion

        #region 自提订单不允许发货
        /// <summary>
        /// 自提订单不允许发货
        /// </summary>
        /// <returns></returns>
        private List<string> RemovePickSelfTrade()
        {
            List<string> pickSelfTids = new List<string>();

            // This runs while AutoIDList is still unfiltered. Do only calls it when the list is
            // not empty, so the IN list is never empty.
            DataSet ds = SqlDB.ExecuteDataSet(_objParam.LoginInfo.ConnectionStringForNet,
                        "select autoid, tid from eb_trade where autoid in (" + JoinIds(_objParam.AutoIDList)
                                                     + ") and isPickSelf = 1 ");

            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                // autoID matches the query's autoid column because DataRow column lookup falls
                // back to a case-insensitive match.
                pickSelfTids = ds.Tables[0].AsEnumerable().Select(sub => sub["autoID"].ToString()).ToList();

            }
            if (pickSelfTids.Count > 0)
            {
                // These ids are counted as failed here, before Do writes their error rows.
                ObjParam.SingleShipFCount += pickSelfTids.Count;
                var rt = _objParam.AutoIDList.Except(pickSelfTids);
                ObjParam.AutoIDList = rt.ToList();
            }

            // Returns an empty list, not null, when no pick-up trades are found.
            return pickSelfTids;

        }
        #endregion

        /// <summary>
        /// Turns an id into a plain integer string, for example " 0012 " becomes "12". Non-numeric
        /// or out-of-range input throws instead of reaching the SQL text.
        /// </summary>
        private static string FormatId(string id)
        {
            // NumberStyles.Integer allows a leading sign, so "-5" passes as "-5". A value beyond
            // the range of long throws OverflowException, and null throws on Trim.
            return long.Parse(id.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gives a comma list for IN clauses; every element goes through FormatId, so one bad id
        /// throws for the whole list. An empty input gives an empty string.
        /// </summary>
        private static string JoinIds(IEnumerable<string> ids)
        {
            // For example, {"3", " 07"} gives "3,7". Every caller here passes a list already known
            // to be non-empty, since an empty one would produce "in ()".
            return string.Join(",", ids.Select(id => FormatId(id)).ToArray());
        }
    }
}
