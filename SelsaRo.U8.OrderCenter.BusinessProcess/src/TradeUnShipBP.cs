/*
 * Cancels shipment for the e-commerce trades listed in ObjParam.AutoIDList and returns them to an
 * unshipped state. Do first calls GetShipID. That method drops IDs that fail the upload,
 * confirmation, reconciliation, self-pickup and sales-return checks, logs each rejection to
 * EB_ErrLog and adds it to ObjParam.UnShipFCount. It returns dispatch IDs mapped to comma-joined
 * tids, and fills side maps of one trade autoID and one business type per dispatch. Do then
 * handles each dispatch in its own ADODB transaction: an optional picking check, deletion of the
 * dispatch voucher through late-bound COM calls, promotion cleanup, relation deletes and
 * WriteBack. ObjParam must be set before Do runs, because both methods read its token, shop and
 * connection strings and Do writes the counters back into it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Linq;
using System.Data.SqlClient;

using SelsaRo.U8.EB.BusinessDB;

using U8Login;
using ADODB;
using System.Reflection;
using Microsoft.VisualBasic;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 取消发货的BL类
    /// </summary>
    class TradeUnShipBP
    {
        private ObjParam _objParam;
        private bool _isSysRequest;
        public ObjParam ObjParam
        {
            get { return _objParam; }
            set { _objParam = value; }
        }

        public bool IsSysRequest
        {
            get { return _isSysRequest; }
            set { _isSysRequest = value; }
        }

        /// <summary>
        /// Returns false only when GetShipID yields no dispatch IDs. Otherwise it returns true even
        /// if every dispatch failed, because failures are reported only through
        /// ObjParam.UnShipFCount and EB_ErrLog.
        /// </summary>
        public bool Do()
        {
            // The three dictionaries that GetShipID fills are all keyed by dispatch ID (cShipID).
            // dicErrLog is keyed by trade autoID instead, and only the catch block below adds to
            // it.
            Dictionary<string, string> dicShipIDs = new Dictionary<string, string>();
            Dictionary<string, string> dicErrLog = new Dictionary<string, string>();
            Dictionary<string, string> dicSoAutoIDs = new Dictionary<string, string>();
            Dictionary<string, string> dicBusType = new Dictionary<string, string>();//销售类型名

            dicShipIDs = GetShipID(ref dicSoAutoIDs, ref dicBusType);
            if (dicShipIDs.Count == 0)
            {
                return false;
            }

            Dictionary<string, string> dicFailMsg = new Dictionary<string, string>();
            int shopCount = 0;

            // One login object is built from the request token and reused for the system object,
            // every voucher Init call and temp table naming.
            U8Login.clsLogin u8Login = new U8Login.clsLoginClass();
            u8Login.ConstructLogin(_objParam.User_Token);

            string sUserID = "SA";
            string cardNumber = null, strSerial = null, strRelationUser = null, iManageType = null, strRealIP = null, strRealMac = null, strMC = null;
            u8Login.Login(ref sUserID, ref cardNumber, ref strSerial, ref strRelationUser, ref iManageType, ref strRealIP, ref strRealMac, ref strMC);

            string cVoucherNo = string.Empty;
            // The voucher object is created once here, and Init is called on it again for each
            // dispatch inside the loop.
            object objVchCO_CS = Interaction.CreateObject("VoucherCO_SA.ClsVoucherCO_SA", "");

            object objSys = Interaction.CreateObject("USSAServer.clsSystem", "");
            object[] objParams = new object[2];
            objParams[0] = u8Login;
            objParams[1] = cVoucherNo;

            // The system object is initialised with the login and an empty voucher number. Its
            // flags are then set by name through late binding: every bAuth_ flag is false, and
            // bMaker and bManualTrans are true. The object is later passed into each voucher Init.
            Interaction.CallByName(objSys, "Init", CallType.Method, objParams);
            Interaction.CallByName(objSys, "cModeCode", CallType.Let, "SA");
            Interaction.CallByName(objSys, "sUseMode2", CallType.Let, "CS");
            Interaction.CallByName(objSys, "bAuth_Cus", CallType.Let, false);
            Interaction.CallByName(objSys, "bAuth_Inv", CallType.Let, false);
            Interaction.CallByName(objSys, "bAuth_Dep", CallType.Let, false);
            Interaction.CallByName(objSys, "bAuth_Per", CallType.Let, false);
            Interaction.CallByName(objSys, "bMaker", CallType.Let, true);
            Interaction.CallByName(objSys, "bAuth_ST", CallType.Let, false);
            Interaction.CallByName(objSys, "bAuth_Wh", CallType.Let, false);
            Interaction.CallByName(objSys, "bAuth_Order", CallType.Let, false);
            Interaction.CallByName(objSys, "bManualTrans", CallType.Let, true);

            // A single Connection object is reused for every dispatch; it is opened at the top of
            // each iteration and closed in finally.
            ADODB.Connection conn = new ADODB.Connection();
            string tablename = "";

            // A temp table name is created only when bAutoSaleOut is on. Otherwise tablename stays
            // empty, yet it is still passed to DropTable after the loop.
            bool bAutoSaleOut = EBPubClass.GetAccInfo("bAutoSaleOut");
            //生成临时表名
            if (bAutoSaleOut)
            {
                tablename = EBPubClass.CreateTempTableName(u8Login);
            }

            // bMerge is never changed and is passed as false to every VerifyVouch call.
            bool bMerge = false;
            foreach (string key in dicShipIDs.Keys)
            {
                try
                {
                    // A dispatch is skipped if its trade autoID was already logged as failed. For
                    // example, if dispatches 101 and 102 both map to trade 7 and 101 throws, 102
                    // is skipped without opening a transaction or adding to the failure count.
                    if (dicErrLog.ContainsKey(dicSoAutoIDs[key]))
                    {
                        continue;
                    }

                    conn.Open(_objParam.LoginInfo.ConnectionStringForCom, "", "", -1);
                    // A client-side cursor lets the static recordset opened in the promotion block
                    // report a real RecordCount.
                    conn.CursorLocation = CursorLocationEnum.adUseClient;
                    // Every database change from here until CommitTrans belongs to this dispatch
                    // only, so one failing dispatch leaves the others untouched.
                    conn.BeginTrans();

                    #region  判断是否已生成拣货单且拣货单已审核
                    if (bAutoSaleOut)
                    {
                        //删除临时表
                        EBPubClass.DropTable(tablename, conn);
                        object recordsAffected;
                        object missing = System.Type.Missing;
                        // SELECT INTO fails if the table already exists, so it is dropped first.
                        // The statement copies this dispatch's lines that have a warehouse code,
                        // have no parent code, and sit in a warehouse flagged bWhPos = 1.
                        string strSQL2 = "select d.AutoID,d.idlsid into " + tablename + " from DispatchLists d " + 
                            "inner join Warehouse w on d.cWhCode = w.cWhCode and w.bWhPos = 1 " +
                            "where d.DLID = " + key + " and isnull(d.cwhcode,N'') <> N'' and isnull(d.cParentCode,N'') = N'';";
                        conn.Execute(strSQL2, out recordsAffected, -1);
                        // KC_SP_CancelDispatch reads the rows staged in the temp table and returns
                        // an integer in ret. A value of "3" raises an exception, which rolls back
                        // this dispatch and logs the message.
                        Command cmmm = new Command();
                        {
                            cmmm.ActiveConnection = conn;
                            cmmm.CommandTimeout = 0;
                            cmmm.CommandType = CommandTypeEnum.adCmdStoredProc;
                            cmmm.CommandText = "KC_SP_CancelDispatch";
                            Parameter cmd_p = cmmm.CreateParameter("tablename", DataTypeEnum.adVarWChar, ParameterDirectionEnum.adParamInput, 256, tablename);
                            Parameter ret_p = cmmm.CreateParameter("ret", DataTypeEnum.adInteger, ParameterDirectionEnum.adParamOutput, 0, System.Type.Missing);
                            cmmm.Parameters.Append(cmd_p);
                            cmmm.Parameters.Append(ret_p);
                            cmmm.Execute(out recordsAffected, ref missing, -1);
                            var rett = "";
                            // A null output value leaves rett empty, so no exception is raised.
                            if (ret_p.Value != null) rett = ret_p.Value.ToString();
                            if (rett == "3")
                            {
                                throw new Exception("发货单已生成拣货单且拣货单审核，不允许取消发货");
                            }
                        }
                    }
                    #endregion
                    #region 获取销售发货单VO后删除
                    //放在电子商务中，使用的单据模块登录时没有对单据模板上的项目进行授权，则此处创建单据类型会错误
                    string strProductType = "CS";
                    object obj = objSys;
                    //'单据类型：[米字空格]
                    //'15：委托代销发货单-（OrderType_ST）
                    //'0：代管发货单-（OrderType_DG）
                    //'9：委托代销结算单-（OrderType_SAL）

                    if (dicBusType[key] == "普通销售" || dicBusType[key] == "分期收款")
                    {
                        object[] objPara = { 9, u8Login, conn, strProductType, obj };
                        Interaction.CallByName(objVchCO_CS, "Init", CallType.Method, objPara);
                    }
                    else
                    {
                        object[] objPara = { 15, u8Login, conn, strProductType, obj };
                        Interaction.CallByName(objVchCO_CS, "Init", CallType.Method, objPara);
                    }

                    #region   医药单据的整体处理
                    MSXML2.IXMLDOMDocument2 doc;
                    MSXML2.IXMLDOMDocument2 docEx;
                    doc = new MSXML2.DOMDocumentClass();
                    docEx = new MSXML2.DOMDocumentClass();

                    object vvPKField = key;
                    bool bFlag = false;
                    //作用：获取XML的Doc

                    string cNewvno = string.Empty;//
                    // GetVoucherData loads the dispatch voucher identified by key into doc and
                    // docEx.
                    object[] objPara4 = { doc, docEx, vvPKField, bFlag, cNewvno };
                    Interaction.CallByName(objVchCO_CS, "GetVoucherData", CallType.Method, objPara4);
                    // The first z:row element is used as the voucher header. If there is none, the
                    // dispatch is reported as missing and rolled back.
                    MSXML2.IXMLDOMElement orderNode = doc.getElementsByTagName("z:row").get_item(0) as MSXML2.IXMLDOMElement;
                    if (orderNode == null)
                    {
                        throw new Exception("电商订单生成的发货单不存在，或已被卸载，无法进行取消发货。");
                    }
                    // The sreason attribute is written into the document before VerifyVouch sees
                    // it.
                    orderNode.setAttribute("sreason", "电商订单取消发货");

                    object[] objPara5 = { doc, bMerge };
                    // An empty result from VerifyVouch means the voucher may proceed. The
                    // documents are then loaded again and handed to Delete. A non-empty string
                    // from either VerifyVouch or Delete is thrown as the error text.
                    string strResult = (string)Interaction.CallByName(objVchCO_CS, "VerifyVouch", CallType.Method, objPara5);
                    if (string.IsNullOrEmpty(strResult))
                    {
                        object[] objPara6 = { doc, docEx, vvPKField, bFlag, cNewvno };
                        Interaction.CallByName(objVchCO_CS, "GetVoucherData", CallType.Method, objPara6);
                        object[] objPara7 = { doc, docEx };
                        strResult = (string)Interaction.CallByName(objVchCO_CS, "Delete", CallType.Method, objPara7);
                        if (!string.IsNullOrEmpty(strResult))
                        {
                            throw new Exception(strResult);
                        }
                    }
                    else
                    {
                        throw new Exception(strResult);
                    }
                    #endregion
                    #endregion

                    #region 补丁处理 修改N订单取消发货时只能回写最早填和醒快递单号信息到订单信息当中的BUG
                    // The promotion block runs only when the bMergeJoinPromo account option is on.
                    if (EBPubClass.GetAccInfo("bMergeJoinPromo"))
                    {
                        Recordset promtype = new Recordset();
                        // Looks up one trade autoID among all trades sharing this trade's cShipID,
                        // ordered by isGift so non-gift orders (0) come first. The value it finds
                        // replaces dicSoAutoIDs[key], which WriteBack and any error log entry then
                        // use.
                        promtype.Open("select top 1 o.parentID as autoid ,isnull(o.isGift,0) from EB_Trade t inner join EB_Order o on o.parentID = t.autoid where isnull(cShipID,0) in (select cShipID from EB_Trade where autoID in (" + dicSoAutoIDs[key] + ")) order by isnull(o.isGift,0)", conn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);
                        // When no row or no autoid comes back, the trade autoID found by GetShipID
                        // is kept.
                        if (promtype.RecordCount <= 0 || promtype.Fields["autoid"] == null || promtype.Fields["autoid"].Value == System.DBNull.Value)
                        { }
                        else
                        {
                            dicSoAutoIDs[key] = promtype.Fields["autoid"].Value.ToString();
                        }

                        //此部分处理合并发货单的促销信息
                        object _recordNum;
                        object missing = System.Type.Missing;
                        // The replacement trade shares the same cShipID as the original, so this
                        // temp table collects the same set of trade autoIDs either way.
                        string tempTablename = EBPubClass.CreateTempTableName(u8Login);
                        Command cmd = new Command();
                        cmd.ActiveConnection = conn;
                        cmd.CommandTimeout = 0;
                        cmd.CommandType = CommandTypeEnum.adCmdText;

                        cmd.CommandText = "select autoid into " + tempTablename + " from EB_Trade where isnull(cShipID,0) in (select cShipID from EB_Trade where autoID in (" + dicSoAutoIDs[key] + "))";
                        cmd.Execute(out _recordNum, ref missing, -1);
                        // The same Command object is switched to a stored procedure call. It
                        // passes an empty @tradeIds, the temp table name in @tmptable, and
                        // @bUnShip set to true.
                        cmd.CommandType = CommandTypeEnum.adCmdStoredProc;
                        cmd.CommandText = "EB_PROC_DelTradePromotion";
                        Parameter id_p = cmd.CreateParameter("@tradeIds", DataTypeEnum.adVarWChar, ParameterDirectionEnum.adParamInput, 2000, "");
                        Parameter tmptable_p = cmd.CreateParameter("@tmptable", DataTypeEnum.adVarWChar, ParameterDirectionEnum.adParamInput, 100, tempTablename);
                        Parameter bunsheep_p = cmd.CreateParameter("@bUnShip", DataTypeEnum.adBoolean, ParameterDirectionEnum.adParamInput, 1, "1");
                        cmd.Parameters.Append(id_p);
                        cmd.Parameters.Append(tmptable_p);
                        cmd.Parameters.Append(bunsheep_p);
                        missing = System.Type.Missing;
                        cmd.Execute(out _recordNum, ref missing, -1);

                    }
                    #endregion
                    //删除快递单之间的关系
                    DeleteWaybillRef(key, conn);

                    // These deletes and WriteBack run inside the transaction before the commit.
                    // WriteBack looks trades up by their cShipID and clears it in its final
                    // update, so it must come last.
                    DeleteTradeMapping(key, conn);

                    DeleteExpressDetails(key, conn);

                    // The count is the number of trade rows reset by WriteBack. It is added to
                    // shopCount only after the commit succeeds.
                    int count = WriteBack(this.ObjParam.ShopID, dicSoAutoIDs[key], conn);

                    conn.CommitTrans();

                    shopCount += count;
                }
                catch (Exception e)
                {
                    // The rollback undoes every change for this dispatch. The message is stored
                    // once per tid string and once per trade autoID. UnShipFCount grows by the
                    // number of comma-separated tids, so "T1,T2" adds 2.
                    conn.RollbackTrans();

                    if (!dicFailMsg.ContainsKey(dicShipIDs[key]))
                        dicFailMsg.Add(dicShipIDs[key], e.Message);

                    if (!dicErrLog.ContainsKey(dicSoAutoIDs[key]))
                        dicErrLog.Add(dicSoAutoIDs[key], e.Message);

                    this.ObjParam.UnShipFCount += dicShipIDs[key].Split(',').Length;

                    continue;
                }
                finally
                {
                    // State 1 is adStateOpen. Closing the connection lets the next iteration call
                    // Open on the same object.
                    if (conn.State == 1)
                        conn.Close();
                }
            }

            //删除临时表
            EBPubClass.DropTable(tablename);

            // UnShipCount is overwritten with the total number of trade rows reset, not the number
            // of dispatches. UnShipFCount, by contrast, keeps accumulating.
            this.ObjParam.UnShipCount = shopCount;

            // Failures are written after the loop through the .NET connection string, so they are
            // stored whatever happened to the ADO transactions.
            if (dicFailMsg.Count > 0)
                WriteErrLog(dicFailMsg);


            return true;
        }


        /// <summary>
        /// Narrows the requested IDs through a series of checks. After each check it returns early
        /// once no IDs remain. The surviving trades are then mapped to their dispatch IDs through
        /// EB_TradeDispatchMapping.
        /// </summary>
        private Dictionary<string, string> GetShipID(ref Dictionary<string, string> dicSoAutoIDs, ref Dictionary<string, string> dicBusType)
        {
            #region GetShipID

            // An empty request returns an empty map, which makes Do return false.
            if (this.ObjParam.AutoIDList.Count == 0)
                return new Dictionary<string, string>();

            // Every ID must pass IsIntegerId before any check runs, because the IDs are joined
            // straight into the IN lists below. A failure throws out of Do.
            if (!this.ObjParam.AutoIDList.All(IsIntegerId))
                throw new ArgumentException("订单ID格式不正确");

            Dictionary<string, string> shipIDsDic = new Dictionary<string, string>();
            List<string> orgidlist = new List<string>();
            List<string> idlist = new List<string>();
            // orgidlist is a copy of the request, while idlist starts as the very list object held
            // in ObjParam.
            orgidlist.AddRange(this.ObjParam.AutoIDList);
            idlist = this.ObjParam.AutoIDList;
            #region 检查是否属于已上传招商物流订单
            List<string> uploadList = EBPubClass.CheckUploadList(ref idlist, this.ObjParam.ShopID);
            // If CheckUploadList leaves nothing, the whole request counts as failed: five
            // requested IDs add 5 to UnShipFCount.
            if (idlist.Count == 0)
            {
                this.ObjParam.UnShipFCount += orgidlist.Count;
                WriteErrLog(orgidlist, uploadList);
            }
            else if (idlist.Count != orgidlist.Count)
            {
                // orgidlist is narrowed to the IDs removed by the upload check. The confirmation
                // check below uses a copy of the remaining IDs as its baseline.
                var list = orgidlist.Except(idlist);
                orgidlist = list.ToList();
                this.ObjParam.UnShipFCount += orgidlist.Count;
                WriteErrLog(orgidlist, uploadList);
            }
            #endregion
            #region 检查是否已确认发货单
            if (idlist.Count > 0)
            {
                // cfmBaseList snapshots the IDs that passed the upload check. If 4 pass and
                // CheckShipConfirmList keeps 1, then 3 are counted and logged.
                List<string> cfmBaseList = new List<string>(idlist);
                List<string> confirmList = EBPubClass.CheckShipConfirmList(ref idlist, this.ObjParam.ShopID);
                if (idlist.Count == 0)
                {
                    this.ObjParam.UnShipFCount += cfmBaseList.Count;
                    WriteErrLogCfm(cfmBaseList, confirmList);
                }
                else if (idlist.Count != cfmBaseList.Count)
                {
                    // The rejected set here is computed against the IDs that passed the upload
                    // check, so this count equals the IDs removed in this step.
                    var list = cfmBaseList.Except(idlist);
                    this.ObjParam.UnShipFCount += list.Count();
                    WriteErrLogCfm(list.ToList(), confirmList);
                }
            }
            #endregion
            if (idlist.Count == 0)
                return shipIDsDic;

            #region 检查是否对订单已勾对
            List<string> checkcomparelist = new List<string>();
            List<string> checktidlist = new List<string>();
            // Rejects any trade flagged isblend, and any trade sharing a cShipID with a flagged
            // trade. All rejected trades are written as one log row keyed by their joined tids.
            string checkcomparesql = "select autoid,tid from eb_trade where (isblend = 1 or cshipid in (select distinct cshipid from eb_trade where isblend =1)) and autoid in (" + string.Join(",", idlist.ToArray()) + ")";
            DataSet checkcomparedt = SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, checkcomparesql);
            if (checkcomparedt != null && checkcomparedt.Tables[0].Rows.Count > 0)
            {
                checkcomparelist = EBPubClass.AsEnumerable(checkcomparedt.Tables[0]).Select(p => p["autoID"].ToString()).ToList();
                checktidlist = EBPubClass.AsEnumerable(checkcomparedt.Tables[0]).Select(p => p["tid"].ToString()).ToList();
                if (checkcomparelist.Count > 0)
                {
                    var list = idlist.Except(checkcomparelist);
                    idlist = list.ToList();
                    // The failure count grows by the number of rows returned, one per rejected
                    // trade.
                    this.ObjParam.UnShipFCount += checkcomparelist.Count;
                    Dictionary<string, string> dicerrlist = new Dictionary<string, string>();
                    dicerrlist.Add(string.Join(",", checktidlist.ToArray()), "订单已经勾对或存在合并发货的已勾对订单，不允许取消发货");
                    WriteErrLog(dicerrlist);
                }
            }
            if (idlist.Count == 0)
                return shipIDsDic;
            #endregion

            #region 检查是否是门店自提订单
            // Rejects trades flagged ispickself; a null flag counts as 0.
            checkcomparesql = "select autoid,tid from eb_trade where isnull(ispickself,0) = 1 and autoid in (" + string.Join(",", idlist.ToArray()) + ")";
            checkcomparedt = SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, checkcomparesql);
            if (checkcomparedt != null && checkcomparedt.Tables[0].Rows.Count > 0)
            {
                checkcomparelist = EBPubClass.AsEnumerable(checkcomparedt.Tables[0]).Select(p => p["autoID"].ToString()).ToList();
                checktidlist = EBPubClass.AsEnumerable(checkcomparedt.Tables[0]).Select(p => p["tid"].ToString()).ToList();
                if (checkcomparelist.Count > 0)
                {
                    var list = idlist.Except(checkcomparelist);
                    idlist = list.ToList();
                    this.ObjParam.UnShipFCount += checkcomparelist.Count;
                    Dictionary<string, string> dicerrlist = new Dictionary<string, string>();
                    dicerrlist.Add(string.Join(",", checktidlist.ToArray()), "门店自提订单，不允许取消发货");
                    WriteErrLog(dicerrlist);
                }
            }
            if (idlist.Count == 0)
                return shipIDsDic;
            #endregion

            #region 检查是否生成销售退货单或合并发货的订单是否生成销售退货单
            // Rejects a trade when any sales order line behind its dispatch has a non-zero
            // fretquantity.
            checkcomparesql = "select distinct t.autoid,t.tid from eb_trade t inner join eb_trade tt on t.cshipid = tt.cshipid " +
                "inner join DispatchLists d on d.DLID=t.cShipID " +
                "inner join SO_SODetails s on s.iSOsID=d.iSOsID " +
                "where isnull(fretquantity,0)<>0 and t.autoid in (" + string.Join(",", idlist.ToArray()) + ")";
            checkcomparedt = SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, checkcomparesql);
            if (checkcomparedt != null && checkcomparedt.Tables[0].Rows.Count > 0)
            {
                checkcomparelist = EBPubClass.AsEnumerable(checkcomparedt.Tables[0]).Select(p => p["autoID"].ToString()).ToList();
                checktidlist = EBPubClass.AsEnumerable(checkcomparedt.Tables[0]).Select(p => p["tid"].ToString()).ToList();
                if (checkcomparelist.Count > 0)
                {
                    var list = idlist.Except(checkcomparelist);
                    idlist = list.ToList();
                    this.ObjParam.UnShipFCount += checkcomparelist.Count;
                    Dictionary<string, string> dicerrlist = new Dictionary<string, string>();
                    dicerrlist.Add(string.Join(",", checktidlist.ToArray()), "对应退款单已生成销售退货单或合并发货的订单对应退款单已生成销售退货单，不允许取消发货");
                    WriteErrLog(dicerrlist);
                }
            }
            if (idlist.Count == 0)
                return shipIDsDic;
            #endregion
            // Rows are ordered so non-gift orders come first, which makes dicSoAutoIDs keep a
            // non-gift trade per dispatch when one exists. For example, rows (D1, T1, 11) and (D1,
            // T2, 12) give shipIDsDic[D1] = "T1,T2" and dicSoAutoIDs[D1] = "11".
            string sql = string.Format("select distinct m.cshipid,m.tid,m.t_autoID,m.cbustype,isnull(o.isGift,0) from EB_TradeDispatchMapping " +
                " m inner join EB_Order o on o.parentID = m.t_autoid where m.cshopid='{0}' and m.t_autoID in ({1}) order by isnull(o.isGift,0) ",
                                                     this.ObjParam.ShopID, string.Join(",", idlist.ToArray()));
            DataSet ds = new System.Data.DataSet();
            ds = SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, sql);

            foreach (System.Data.DataRow row in ds.Tables[0].Rows)
            {
                if (!shipIDsDic.ContainsKey(row[0].ToString()))
                {
                    shipIDsDic.Add(row[0].ToString(), row[1].ToString());
                }
                else
                {
                    shipIDsDic[row[0].ToString()] = shipIDsDic[row[0].ToString()] + "," + row[1].ToString();
                }

                if (!dicSoAutoIDs.ContainsKey(row[0].ToString()))
                {
                    dicSoAutoIDs.Add(row[0].ToString(), row[2].ToString());
                }

                if (!dicBusType.ContainsKey(row[0].ToString()))
                {
                    dicBusType.Add(row[0].ToString(), row[3].ToString());
                }
            }

            return shipIDsDic;

            #endregion
        }

        /// <summary>
        /// Accepts whatever long.TryParse accepts with its default integer style, such as "42" or
        /// "-7". It rejects an empty string, "1,2" or "abc".
        /// </summary>
        private static bool IsIntegerId(string id)
        {
            long value;
            return long.TryParse(id, out value);
        }


        /// <summary>
        /// 回写
        /// </summary>
        /// <param name="autoID"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        private int WriteBack(long shopID, string autoID, ADODB.Connection conn)
        {
            object recordsAffected;

            string sql = "";

            //记录日志
            object recordsAff;
            // Single quotes in the user name are doubled, and a null name becomes an empty string.
            string writeSql = "exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from eb_trade where cshipid in (select cShipID from EB_Trade where autoID = " + autoID.ToString()
                + " ) ', '1', N'取消发货', '" + (this.ObjParam.LoginInfo.UserInfo.UserName ?? "").Replace("'", "''") + "'; ";
            conn.Execute(writeSql, out recordsAff, -1);

            #region 恢复网上订单的为未发货，数据回退
            // Clears the ship time, ship code, dispatch link and upload state, and sets sysstatus
            // back to 'Effective'.
            sql = string.Format("update eb_trade set dShipTime=null, sysstatus='Effective',cShipCode='',cShipID = null," +
                                "isupload = 0,dUploadTime = null where autoID in (select autoid from EB_Trade where cShipID in (select cShipID from EB_Trade where autoID in ({0}))) ",
                                                      autoID);
            conn.Execute(sql, out recordsAffected, -1);
            #endregion

            // The out value from the update is converted to int; the logging call's count goes to
            // a separate variable and is not used.
            return Convert.ToInt32(recordsAffected);
        }

        /// <summary>
        /// 删除之间的发发货关系
        /// </summary>
        /// <param name="shipid"></param>
        private void DeleteWaybillRef(string shipid, ADODB.Connection conn)
        {
            object recordsAffected;
            string sql = "";

            sql = string.Format("delete from EB_TradeWaybillRef where cshipid in ({0}) " +
                                "update EB_TradeWaybillFromCO set bused = 0 where cshipid in ({0})", shipid);
            conn.Execute(sql, out recordsAffected, -1);
        }


        /// <summary>
        /// 删除之间关系
        /// </summary>
        /// <param name="shipid"></param>
        private void DeleteTradeMapping(string shipid, ADODB.Connection conn)
        {
            if (shipid != null && shipid != "")
            {
                object recordsAffected;
                string sql = "";

                sql = string.Format("delete from EB_TradeDispatchMapping where cshipid in ({0})", shipid);
                conn.Execute(sql, out recordsAffected, -1);
            }
        }

        /// <summary>
        /// Removes the express detail and weighing rows for the dispatch as two separate
        /// statements.
        /// </summary>
        private void DeleteExpressDetails(string shipid, ADODB.Connection conn)
        {
            object recordsAffected;

            string sql = "";
            sql = string.Format("delete from EB_ExpressDetails where cshipid in ({0})", shipid);
            conn.Execute(sql, out recordsAffected, -1);

            sql = string.Format("delete from  EB_ExpressWeighing  where cshipid in ({0})", shipid);
            conn.Execute(sql, out recordsAffected, -1);

        }

        /// <summary>
        /// 错误日志记录在日志里
        /// </summary>
        /// <param name="dicErrLog"></param>
        private void WriteErrLog(Dictionary<string, string> dicErrLog)
        {
            StringBuilder sbSql = new StringBuilder();
            foreach (string key in dicErrLog.Keys)
            {
                sbSql.Append("insert into EB_ErrLog (tid, cErrLog, cAction, time) values('" + key.Replace("'", "''") + "','" + (dicErrLog[key] ?? "").Replace("'", "''") + "', '取消发货' , getdate());");
            }

            if (sbSql.Length > 0)
            {
                SqlDB.ExecuteNonQuery(this.ObjParam.LoginInfo.ConnectionStringForNet, sbSql.ToString());
            }
        }

        /// <summary>
        /// 错误日志记录在日志里
        /// </summary>
        /// <param name="idList"></param>
        /// <param name="uploadList"></param>
        private void WriteErrLog(List<string> idList, List<string> uploadList)
        {
            StringBuilder sbSql = new StringBuilder();
            string idlist = string.Join(",", idList.ToArray());
            DataSet ds = SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, "select tid from eb_Trade where autoid in (" + idlist + ")");
            idlist = string.Join(",", EBPubClass.AsEnumerable(ds.Tables[0]).Select(p => p["tid"].ToString()).ToArray());
            string errString = "由于存在已经上传的合并发货订单[" + string.Join(",", uploadList.ToArray()) + "]，不允许取消发货";

            sbSql.Append("insert into EB_ErrLog (tid, cErrLog, cAction, time) values('" + idlist.Replace("'", "''") + "','" + errString.Replace("'", "''") + "', '取消发货' , getdate());");

            SqlDB.ExecuteNonQuery(this.ObjParam.LoginInfo.ConnectionStringForNet, sbSql.ToString());

        }

        /// <summary>
        /// 错误日志记录在日志里
        /// </summary>
        /// <param name="idList"></param>
        /// <param name="confirmList"></param>
        private void WriteErrLogCfm(List<string> idList, List<string> confirmList)
        {
            StringBuilder sbSql = new StringBuilder();
            string idlist = string.Join(",", idList.ToArray());
            DataSet ds = SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, "select tid from eb_Trade where autoid in (" + idlist + ")");
            idlist = string.Join(",", EBPubClass.AsEnumerable(ds.Tables[0]).Select(p => p["tid"].ToString()).ToArray());
            string errString = "由于存在已经发货确认的合并发货订单[" + string.Join(",", confirmList.ToArray()) + "]，不允许取消发货";

            sbSql.Append("insert into EB_ErrLog (tid, cErrLog, cAction, time) values('" + idlist.Replace("'", "''") + "','" + errString.Replace("'", "''") + "', '取消发货' , getdate());");

            SqlDB.ExecuteNonQuery(this.ObjParam.LoginInfo.ConnectionStringForNet, sbSql.ToString());

        }
    }
}
