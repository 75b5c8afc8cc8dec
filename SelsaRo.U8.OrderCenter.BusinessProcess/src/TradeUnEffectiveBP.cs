/*
 * Invalidates e-commerce trade orders in eb_trade and undoes the sales orders they produced.
 * GetSOIDs screens the requested autoids in stages. Blended orders, store-downloaded orders and
 * orders whose sales order has an empty cVerifier are rejected into EB_ErrLog. Store type 2
 * orders, and udh-platform orders whose sales order is gone, are reset at once. The rest are
 * grouped by sales order id. Do then runs one ADODB transaction per sales order: it calls the
 * late-bound sales voucher COM objects for VerifyVouch where needed and then Delete, and resets
 * every linked eb_trade row on that same connection before committing. Success and failure totals
 * build up in ObjParam's EffectiveCount and EffectiveFCount; GetSOIDs sets them first and Do adds
 * to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Globalization;
using Microsoft.VisualBasic;
using System.Transactions;
using U8Login;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 电商订单失效 - 业务流程节点
    /// </summary>
    public class TradeUnEffectiveBP
    {
        /// <summary>
        /// Supplies the autoid list, shop id, login token, connection strings and user name, and
        /// receives the success and failure counters; Do and GetSOIDs dereference it without a null
        /// check, so it must be set before Do runs.
        /// </summary>
        private ObjParam _objParam;
        private Boolean _isSysRequest = false;

        /// <summary>
        /// 操作参数
        /// </summary>
        public ObjParam ObjParam
        {
            get
            {
                return _objParam;
            }
            set
            {
                _objParam = value;
            }
        }

        /// <summary>
        /// 是否系统发起的请求
        /// </summary>
        public Boolean IsSysRequest
        {
            get
            {
                return this._isSysRequest;
            }

            set
            {
                this._isSysRequest = value;
            }
        }

        /// <summary>
        /// 执行处理
        /// </summary>
        /// <returns>返回执行结果</returns>
        public Boolean Do()
        {
            // GetSOIDs fills this with sales order id to comma-joined autoids. Do uses it to know
            // which eb_trade rows to reset and how many orders each success or failure counts for.
            Dictionary<string, string> dicErrLog = new Dictionary<string, string>();
            Dictionary<string, string> dicSOIDs = GetSOIDs(ref dicErrLog);
            // Empty when every requested order was rejected or handled directly in GetSOIDs; in
            // that case the counters and error rows have already been written there.
            if (dicSOIDs.Count == 0)
            {
                return true;
            }

            Dictionary<string, string> dicErrSaveLog = new Dictionary<string, string>();
            Int32 count = 0;
            
            // The COM login object is rebuilt from the caller's token and handed to both COM
            // objects below.
            clsLogin ostlogin = new clsLoginClass();
            ostlogin.ConstructLogin(_objParam.User_Token);

            String strErrDescription = String.Empty;

            // Both COM objects are created late-bound by ProgID and driven through CallByName, so
            // member names are checked only at run time. These setup calls sit outside the try, so
            // a failure here escapes Do.
            object new_ccfbasefunction = Interaction.CreateObject("VoucherCO_SA.ClsVoucherCO_SA", "");
            object new_ccfssystem = Interaction.CreateObject("USSAServer.clsSystem", "");
            Object[] paraIpt20 = new Object[] { ostlogin, strErrDescription };
            Interaction.CallByName(new_ccfssystem, "Init", CallType.Method, paraIpt20);
            // The system object is configured once with these mode and flag properties, then
            // passed as the function center to every voucher Init in the loop.
            Interaction.CallByName(new_ccfssystem, "cModeCode", CallType.Let, "SA");
            Interaction.CallByName(new_ccfssystem, "sUseMode2", CallType.Let, "CS");
            Interaction.CallByName(new_ccfssystem, "bAuth_Cus", CallType.Let, false);
            Interaction.CallByName(new_ccfssystem, "bAuth_Inv", CallType.Let, false);
            Interaction.CallByName(new_ccfssystem, "bAuth_Dep", CallType.Let, false);
            Interaction.CallByName(new_ccfssystem, "bAuth_Per", CallType.Let, false);
            Interaction.CallByName(new_ccfssystem, "bMaker", CallType.Let, true);
            Interaction.CallByName(new_ccfssystem, "bAuth_ST", CallType.Let, false);
            Interaction.CallByName(new_ccfssystem, "bAuth_Wh", CallType.Let, false);
            Interaction.CallByName(new_ccfssystem, "bAuth_Order", CallType.Let, false);
            Interaction.CallByName(new_ccfssystem, "bManualTrans", CallType.Let, true);

            // The single connection object is opened and closed on every iteration. Each sales
            // order therefore gets its own transaction, and one failure does not undo sales orders
            // already committed.
            ADODB.Connection cnn = new ADODB.Connection() as ADODB.Connection;
            // Passed unchanged to every VerifyVouch call.
            Boolean isAll = false;
            foreach (String sotableid in dicSOIDs.Keys)
            {
                try
                {
                    cnn.Open(_objParam.LoginInfo.ConnectionStringForCom, "", "", 0);
                    cnn.BeginTrans();
                    String AppIDode = "CS";
                    Object FunctionCenter = new_ccfssystem;

                    Object[] paraIpt8 = new Object[] { (int)SelsaRo.U8.Framework.SecurityCommon.ModuleIDConst.ORDERSYSTEM,
                                    ostlogin, cnn, AppIDode, FunctionCenter };

                    // Init runs inside the loop so the voucher object receives the connection
                    // after it has been opened and its transaction begun.
                    Interaction.CallByName(new_ccfbasefunction, "Init", CallType.Method, paraIpt8);

                    MSXML2.IXMLDOMDocument2 oXMLDoc = new MSXML2.DOMDocument();
                    MSXML2.IXMLDOMDocument2 oXMLDoc1 = new MSXML2.DOMDocument();

                    object cVouchID = sotableid;
                    bool bEditVouch = false;
                    string sBillDef = string.Empty;
                    Object[] paraIpt10 = new Object[] { oXMLDoc, oXMLDoc1, cVouchID, bEditVouch, sBillDef };
                    // GetVoucherData loads the sales order named by the sales order id key into
                    // oXMLDoc; only the first z:row element is read afterwards.
                    Interaction.CallByName(new_ccfbasefunction, "GetVoucherData", CallType.Method, paraIpt10);

                    MSXML2.IXMLDOMElement oNode = ((MSXML2.IXMLDOMNodeList)oXMLDoc.getElementsByTagName("z:row")).get_item(0) as MSXML2.IXMLDOMElement;
                    // If there is no z:row, the sales order id stored in eb_trade has no matching
                    // voucher, and every order in this group is counted as failed.
                    if (oNode == null)
                    {
                        throw new Exception("电商订单生成的销售订单不存在，或已被卸载，无法进行失效。");
                    }
                    // The reason attribute is set on the loaded XML before oXMLDoc is handed to
                    // VerifyVouch.
                    oNode.setAttribute("sreason", "电商订单失效联动销售订单弃审删除");

                    string cverifier = string.Empty;
                    string errMsg = string.Empty;
                    cverifier = oNode.getAttribute("cverifier").ToString();
                    // VerifyVouch runs only when cverifier is filled. If VerifyVouch or Delete
                    // returns a non-empty string, it is thrown so the catch rolls back.
                    if (!string.IsNullOrEmpty(cverifier))
                    {
                        Object[] paraIpt00 = new Object[] { oXMLDoc, isAll };
                        errMsg = (string)Interaction.CallByName(new_ccfbasefunction, "VerifyVouch", CallType.Method, paraIpt00);
                    }
                    if (string.IsNullOrEmpty(errMsg))
                    {
                        // The voucher is read again into both documents before Delete, so Delete
                        // gets data loaded after the VerifyVouch step instead of the earlier copy.
                        Object[] paraIpt10000 = new Object[] { oXMLDoc, oXMLDoc1, cVouchID, bEditVouch, sBillDef };
                        Interaction.CallByName(new_ccfbasefunction, "GetVoucherData", CallType.Method, paraIpt10000);
                        Object[] paraIpt00000 = new Object[] { oXMLDoc, oXMLDoc1 };
                        errMsg = (string)Interaction.CallByName(new_ccfbasefunction, "Delete", CallType.Method, paraIpt00000);
                        if (!string.IsNullOrEmpty(errMsg))
                        {
                            throw new Exception(errMsg);
                        }
                    }
                    else
                    {
                        throw new Exception(errMsg);
                    }

                    // Every eb_trade row tied to this sales order is reset through the same
                    // connection, so the resets commit or roll back together with the voucher
                    // deletion. Example: dicErrLog["5001"] = "12,15" resets autoids 12 and 15 and
                    // later adds 2 to count.
                    string[] soAutoIDs = dicErrLog[sotableid].Split(',');
                    foreach (string soAutoID in soAutoIDs)
                        WriteBack(this.ObjParam.ShopID, soAutoID, cnn);

                    cnn.CommitTrans();

                    // count is added to EffectiveCount only after the loop, and it counts trade
                    // orders, not sales orders.
                    count = count + soAutoIDs.Length;

                }
                catch (Exception err)
                {
                    // Rolls back both the voucher work and any eb_trade resets of this group.
                    cnn.RollbackTrans();
                    // Errors are keyed by the first order's tid; if a second sales order maps to
                    // the same tid, only the first message is kept.
                    if (!dicErrSaveLog.ContainsKey(dicSOIDs[sotableid]))
                        dicErrSaveLog.Add(dicSOIDs[sotableid], err.Message);
                    // Failures are counted per trade order in the group, the same way successes
                    // are.
                    ObjParam.EffectiveFCount += dicErrLog[sotableid].Split(',').Length;
                }
                finally
                {
                    // Closing here lets the next iteration open a fresh connection and
                    // transaction.
                    cnn.Close();
                }
            }

            this.ObjParam.EffectiveCount += count;

            if (dicErrSaveLog.Count > 0)
                WriteErrLog(dicErrSaveLog);

            // Always returns true; per-order failures show up only in EffectiveFCount and
            // EB_ErrLog, while exceptions raised before the loop propagate.
            return true;
        }

        /// <summary>
        /// 获取可以进行失效处理的订单
        /// </summary>
        /// <param name="dicSoAutoIDs"></param>
        /// <returns>返回符合条件的SOID</returns>
        private Dictionary<string, string> GetSOIDs(ref Dictionary<string, string> dicSoAutoIDs)
        {
            // The result maps sales order id to the tid of its first order; the ref dictionary
            // receives sales order id to comma-joined autoids.
            Dictionary<string, string> dicSOIDs = new Dictionary<string, string>();
            List<string> autoIDs = new List<string>();
            List<string> autoIDs1 = new List<string>();
            List<string> autoIDs2 = new List<string>();
            // autoIDs starts as the caller's list, and each stage replaces it with a new list from
            // Except, so the list held in ObjParam is never modified.
            autoIDs = this.ObjParam.AutoIDList;

            //已勾对的订单不允许失效
            String strSql = "select autoid,tid from eb_trade where isblend = 1 and autoid in (" + JoinIDs(this.ObjParam.AutoIDList) + ")";
            // Every stage builds its IN clause with JoinIDs, so only integer text reaches the SQL.
            DataSet dsTemp = SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, strSql);
            if (dsTemp != null && dsTemp.Tables[0].Rows.Count > 0)
            {
                autoIDs1 = EBPubClass.AsEnumerable(dsTemp.Tables[0]).Select(p => p["autoID"].ToString()).ToList();
                autoIDs2 = EBPubClass.AsEnumerable(dsTemp.Tables[0]).Select(p => p["tid"].ToString()).ToList();
                if (autoIDs1.Count > 0)
                {
                    IEnumerable<string> ieeNoneList = autoIDs.Except(autoIDs1);
                    // This first stage assigns EffectiveFCount instead of adding to it, which
                    // replaces any earlier failure total; later stages add.
                    autoIDs = ieeNoneList.ToList<string>();
                    //失败计数器
                    this.ObjParam.EffectiveFCount = autoIDs1.Count;

                    Dictionary<String, String> dicl = new Dictionary<String, String>();
                    // All rejected tids of a stage share one EB_ErrLog row keyed by the
                    // comma-joined tids. Example: tids A1 and A2 become one row "A1,A2" with the
                    // blended message.
                    dicl.Add(string.Join(",", autoIDs2.ToArray()), "订单已经勾对，不允许失效");
                    WriteErrLog(dicl);
                }
            }

            // Each stage returns early once nothing is left, which also keeps the next IN list
            // from being empty.
            if (autoIDs.Count == 0)
            {
                return dicSOIDs;
            }

            autoIDs1 = new List<string>();
            autoIDs2 = new List<string>();
            //-------门店自提转来的电商订单所生成的销售订单已经被门店下载到门店POS机上的订单，不允许修改失效掉;          
            strSql = "select autoid,tid from eb_trade where isnull(o2o_status,0) = 1 and autoid in (" + JoinIDs(autoIDs) + ")";
            dsTemp = SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, strSql);
            if (dsTemp != null && dsTemp.Tables[0].Rows.Count > 0)
            {
                autoIDs1 = EBPubClass.AsEnumerable(dsTemp.Tables[0]).Select(p => p["autoID"].ToString()).ToList();
                autoIDs2 = EBPubClass.AsEnumerable(dsTemp.Tables[0]).Select(p => p["tid"].ToString()).ToList();
                if (autoIDs1.Count > 0)
                {
                    IEnumerable<String> ieeNoneList = autoIDs.Except(autoIDs1);
                    autoIDs = ieeNoneList.ToList<string>();
                    //失败计数器
                    this.ObjParam.EffectiveFCount += autoIDs1.Count;

                    Dictionary<String, String> dicl = new Dictionary<String, String>();
                    dicl.Add(string.Join(",", autoIDs2.ToArray()), "订单已经被门店下载，不允许失效");

                    WriteErrLog(dicl);
                }
            }

            if (autoIDs.Count == 0)
            {
                return dicSOIDs;
            }

            //下游销售订单已弃审的不允许失效
            autoIDs1 = new List<string>();
            autoIDs2 = new List<string>();
            // Rejects orders whose linked so_somain row exists with an empty cVerifier; orders
            // with no linked row pass on to the next stage.
            strSql = "select autoid,tid from eb_trade where autoid in (" + JoinIDs(autoIDs) + ") and exists(select id from so_somain where id = isnull(eb_trade.csoid,0) and isnull(cVerifier,'') = '')";
            dsTemp = SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, strSql);
            if (dsTemp != null && dsTemp.Tables[0].Rows.Count > 0)
            {
                autoIDs1 = EBPubClass.AsEnumerable(dsTemp.Tables[0]).Select(p => p["autoID"].ToString()).ToList();
                autoIDs2 = EBPubClass.AsEnumerable(dsTemp.Tables[0]).Select(p => p["tid"].ToString()).ToList();
                if (autoIDs1.Count > 0)
                {
                    IEnumerable<String> ieeNoneList = autoIDs.Except(autoIDs1);
                    autoIDs = ieeNoneList.ToList<string>();
                    //失败计数器
                    this.ObjParam.EffectiveFCount += autoIDs1.Count;

                    Dictionary<String, String> dicl = new Dictionary<String, String>();
                    dicl.Add(string.Join(",", autoIDs2.ToArray()), "下游销售订单已经被弃审，请先删除销售订单后再失效");

                    WriteErrLog(dicl);
                }
            }

            if (autoIDs.Count == 0)
            {
                return dicSOIDs;
            }

            //门店自提订单处理  
            autoIDs1 = new List<string>();
            autoIDs2 = new List<string>();
            // Store type 2 orders skip sales order handling entirely. Their eb_trade rows are
            // reset and logged right here, outside any transaction, and count as successes.
            strSql = "select autoid from eb_trade where isnull(iStoreType,0) = 2 and autoid in (" + JoinIDs(autoIDs) + ")";
            dsTemp = SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, strSql);
            if (dsTemp != null && dsTemp.Tables[0].Rows.Count > 0)
            {
                autoIDs1 = EBPubClass.AsEnumerable(dsTemp.Tables[0]).Select(p => p["autoID"].ToString()).ToList();
                if (autoIDs1.Count > 0)
                {
                    IEnumerable<String> ieeNoneList = autoIDs.Except(autoIDs1);
                    // EffectiveCount is assigned here rather than added to, which replaces any
                    // earlier success total; the later stages add to it.
                    autoIDs = ieeNoneList.ToList<string>();

                    //成功计数器
                    this.ObjParam.EffectiveCount = autoIDs1.Count;

                    string strUplateSql = "update eb_trade set dEffectiveTime=null, sysstatus='Approved',cSOCode='',cSOID = null,capproveflag = N'' ,o2o_status=null where autoid in (" + String.Join(",", autoIDs1.ToArray()) + ")";
                    SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(strUplateSql);

                    //日志
                    String strLog = EBPubClass.CreateWellTableName("logtable", this.ObjParam.LoginInfo);
                    // The affected autoids are copied into a new table named by
                    // CreateWellTableName. EB_PROC_Operationlog then receives a select over that
                    // table with the '1' flag, unlike the per-order call in WriteBack.
                    String LogSql = "select autoid into  " + strLog + " from eb_trade where autoID in(" + String.Join(",", autoIDs1.ToArray()) + ") ;";
                    LogSql = LogSql + " exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + strLog + " ', '1', N'加盟门店自提订单失效', '" + EscapeSql(this.ObjParam.LoginInfo.UserInfo.UserName) + "';";
                    SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(LogSql);
                }
            }

            if (autoIDs.Count == 0)
            {
                return dicSOIDs;
            }

            // Repeats the store type 2 query over the remaining ids. The stage above already
            // removed its matches, so this selects only rows that became store type 2 between the
            // two queries, and it adds to EffectiveCount.
            strSql = "select autoid from eb_trade where isnull(iStoreType,0) = 2 and autoid in (" + JoinIDs(autoIDs) + ")";
            dsTemp = SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, strSql);
            if (dsTemp != null && dsTemp.Tables[0].Rows.Count > 0)
            {
                autoIDs1 = EBPubClass.AsEnumerable(dsTemp.Tables[0]).Select(p => p["autoID"].ToString()).ToList();
                if (autoIDs1.Count > 0)
                {
                    IEnumerable<String> ieeNoneList = autoIDs.Except(autoIDs1);
                    autoIDs = ieeNoneList.ToList<string>();

                    //成功计数器
                    this.ObjParam.EffectiveCount += autoIDs1.Count;

                    string strUplateSql = "update eb_trade set dEffectiveTime=null, sysstatus='Approved',cSOCode='',cSOID = null,capproveflag = N'' ,o2o_status=null where autoid in (" + String.Join(",", autoIDs1.ToArray()) + ")";
                    SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(strUplateSql);

                    //日志
                    String strLog = EBPubClass.CreateWellTableName("logtable", this.ObjParam.LoginInfo);
                    String LogSql = "select autoid into  " + strLog + " from eb_trade where autoID in(" + String.Join(",", autoIDs1.ToArray()) + ") ;";
                    LogSql = LogSql + " exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + strLog + " ', '1', N'加盟门店自提订单失效', '" + EscapeSql(this.ObjParam.LoginInfo.UserInfo.UserName) + "';";
                    SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(LogSql);
                }
            }

            if (autoIDs.Count == 0)//仅有批处理自提单，返回
            {
                return dicSOIDs;
            }

            //对于U订货数据如果删除了销售订单就允许失效
            autoIDs1 = new List<string>();
            autoIDs2 = new List<string>();
            // Orders from shops on the udh platform whose sales order no longer exists in
            // so_somain are reset directly, because there is no voucher left to delete.
            strSql = "select autoid,tid from eb_trade t inner join eb_shop s on t.cshopid = s.oid where s.cebplatform = 'udh' and autoid in (" + JoinIDs(autoIDs) + ") and not exists(select id from so_somain where id = isnull(t.csoid,0))";
            dsTemp = SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, strSql);
            if (dsTemp != null && dsTemp.Tables[0].Rows.Count > 0)
            {
                autoIDs1 = EBPubClass.AsEnumerable(dsTemp.Tables[0]).Select(p => p["autoID"].ToString()).ToList();
                if (autoIDs1.Count > 0)
                {
                    IEnumerable<String> ieeNoneList = autoIDs.Except(autoIDs1);
                    autoIDs = ieeNoneList.ToList<string>();

                    //成功计数器		
                    this.ObjParam.EffectiveCount += autoIDs1.Count;

                    string strUplateSql = "update eb_trade set dEffectiveTime=null, sysstatus='Approved',cSOCode='',cSOID = null,capproveflag = N'' ,o2o_status=null where autoid in (" + String.Join(",", autoIDs1.ToArray()) + ")";
                    SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(strUplateSql);

                    //日志
                    String strLog = EBPubClass.CreateWellTableName("logtable", this.ObjParam.LoginInfo);
                    String LogSql = "select autoid into  " + strLog + " from eb_trade where autoID in(" + String.Join(",", autoIDs1.ToArray()) + ") ;";
                    LogSql = LogSql + " exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + strLog + " ', '1', N'U订货订单已删除销售订单后失效', '" + EscapeSql(this.ObjParam.LoginInfo.UserInfo.UserName) + "';";
                    SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(LogSql);
                }
            }

            if (autoIDs.Count == 0)
            {
                return dicSOIDs;
            }

            // Remaining orders are limited to ObjParam.ShopID; an order from another shop is
            // neither processed nor counted.
            strSql = String.Format("select csoid,tid,autoID from eb_trade where cshopid='{0}' and autoID in ({1})", this.ObjParam.ShopID, JoinIDs(autoIDs));
            DataSet dsSOID = new DataSet();
            dsSOID = SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, strSql);

            foreach (DataRow dr in dsSOID.Tables[0].Rows)
            {
                // Several orders sharing one sales order id keep only the first order's tid; their
                // autoids are collected comma-joined so each order is reset through WriteBack.
                if (!dicSOIDs.ContainsKey(dr[0].ToString()))
                {
                    dicSOIDs.Add(dr[0].ToString(), dr[1].ToString());
                }
                if (!dicSoAutoIDs.ContainsKey(dr[0].ToString()))
                {
                    dicSoAutoIDs.Add(dr[0].ToString(), dr[2].ToString());
                }
                else
                {
                    dicSoAutoIDs[dr[0].ToString()] += "," + dr[2].ToString();
                }
            }
            return dicSOIDs;
        }

        /// <summary>
        /// 失效后，回写电子商务相关状态表
        /// </summary>
        /// <param name="shopID"></param>
        private void WriteBack(Int64 shopID, ICollection<string> tradeIDs, ADODB.Connection conn)
        {
            // Resets rows by tid for the given shop on the caller's connection, so it joins any
            // transaction open there; each tid is escaped and quoted on its own.
            string strUpdateSql = string.Format("update eb_trade set dEffectiveTime=null, sysstatus='Approved',cSOCode='',cSOID = null,capproveflag = N'',o2o_status=null where tid in ('{0}') and cshopid='{1}'", String.Join("' ,'", tradeIDs.Select(EscapeSql).ToArray()), shopID);
            object records;
            conn.Execute(strUpdateSql.ToString(), out records, -1);

            //日志
            object recordsLog;
            String strLog = EBPubClass.CreateWellTableName("logtable", this.ObjParam.LoginInfo);
            String LogSql = "select autoid into  " + strLog + " from eb_trade where autoID in (" + String.Join("' ,'", tradeIDs.Select(EscapeSql).ToArray()) + ");";
            conn.Execute(LogSql, out recordsLog, -1);
            LogSql = "exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + strLog + " ', '1', N'失效', '" + EscapeSql(this.ObjParam.LoginInfo.UserInfo.UserName) + "';";
            conn.Execute(LogSql, out recordsLog, -1);
        }

        /// <summary>
        /// 失效后，回写电子商务相关状态表
        /// </summary>
        /// <param name="shopID"></param>
        private void WriteBack(Int64 shopID, string autoID, ADODB.Connection conn)
        {
            // For one autoid in the shop, clears the sales order link and effective time and sets
            // sysstatus to Approved. It runs on the caller's connection, so Do's rollback undoes
            // it.
            string strUpdateSql = string.Format("update eb_trade set dEffectiveTime=null, sysstatus='Approved',cSOCode='',cSOID = null,capproveflag = N'',o2o_status=null where autoID = ({0}) and cshopid='{1}'", autoID, shopID);
            object records;
            conn.Execute(strUpdateSql.ToString(), out records, -1);

            //日志
            object recordsLog;
            // Logs per order, passing the autoid itself with the '0' flag.
            string LogSql = "exec EB_PROC_Operationlog  N'" + autoID + "', 'null', N'null', '0', N'失效', '" + EscapeSql(this.ObjParam.LoginInfo.UserInfo.UserName) + "' ;";
            conn.Execute(LogSql.ToString(), out recordsLog, -1);
        }

        /// <summary>
        /// 写入错误日志
        /// </summary>
        /// <param name="dicErrLog"></param>
        private void WriteErrLog(Dictionary<String, String> dicErrLog)
        {
            StringBuilder sbSql = new StringBuilder();
            // Builds one insert per key and sends them all as a single batch on the .NET
            // connection string, outside Do's ADODB transactions; nothing is sent for an empty
            // dictionary.
            foreach (String key in dicErrLog.Keys)
            {
                sbSql.Append("insert into EB_ErrLog (tid, cErrLog, cAction, time) values('" + EscapeSql(key) + "','" + EscapeSql(dicErrLog[key]) + "', '失效' , getdate());");
            }
            if (sbSql.Length > 0)
            {
                SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(this.ObjParam.LoginInfo.ConnectionStringForNet, sbSql.ToString());
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles single quotes so the value stays inside its literal, e.g. O'Neil becomes
            // O''Neil; null passes through as null.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 将订单ID列表按整数格式拼接
        /// </summary>
        private static string JoinIDs(IEnumerable<string> ids)
        {
            // Parsing as Int64 makes a non-numeric id throw FormatException before any SQL runs,
            // and reformatting normalizes the text, e.g. " 42" becomes 42.
            return String.Join(",", ids.Select(id => Int64.Parse(id, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)).ToArray());
        }
    }
}
