/*
 * Turns a shop's e-commerce trades (eb_trade rows) into sales orders. Do checks its inputs, the
 * platform settings and the accounting month on one SqlConnection. It then takes one of two
 * routes. The batch route hands all remaining trades to a stored procedure in one SQL transaction.
 * The other route builds a head/body voucher XML per trade and saves and verifies it through
 * late-bound SA COM objects, each trade in its own ADODB transaction. Both routes first split off
 * stored-value trades, marking them directly without any order. Successful vouchers are written
 * back with WriteBack, failures go to EB_ErrLog through WriteErrLog, and all counters and messages
 * are returned through the ObjParam object.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Dynamic;
using Microsoft.VisualBasic;
using System.Data;
using MSXML2;
using SelsaRo.U8.EB.BusinessDB;
using System.Linq;
using U8Login;
using U8SrvTrans;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 描述：电商交易生效BP。
    /// </summary>
    public class TradeEffectiveBP
    {
         /// <summary>
         /// Holds both the inputs Do reads (ShopID, AutoIDList, LoginInfo, User_Token,
         /// TempTableName) and the outputs it writes (EffectiveCount, EffectiveFCount,
         /// SingleShipFCount, UploadAutoIDList, errMsg).
         /// </summary>
         private ObjParam _objParam;
         private bool _isSysRequest;

         /// <summary>
         /// The same object is read and written by Do: AutoIDList may be replaced with a filtered
         /// list and counters are only ever added to. A reused instance therefore carries earlier
         /// counts into the next call.
         /// </summary>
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
        /// 订单生效方法
        /// </summary>
        public bool Do()
        {

            #region MyRegion

           
            // Guard clauses return false before any database work, without throwing.
            if (this.ObjParam.ShopID <= 0)
            {
                return false;
            }
            // An empty id list is also treated as a failed call, not as a no-op success.
            if (this.ObjParam.AutoIDList.Count == 0)
            {
                return false;
            }
            // Ids are later joined unquoted into SQL "in (...)" lists, so every entry must pass
            // long.TryParse. For example, {"101","abc"} makes the whole call return false.
            if (this.ObjParam.AutoIDList.Any(id => !IsAutoID(id)))
            {
                return false;
            }

            #endregion MyRegion

            #region MyRegion

        

            // The using block disposes the connection at the end. In batch mode the finally block
            // below also closes and disposes it before the using block ends.
            using (SqlConnection sqlconn = new SqlConnection(this.ObjParam.LoginInfo.ConnectionStringForNet))
            {
            sqlconn.Open();
            // The shop's platform code selects the UDH-specific and yilian/umall/formself-specific
            // branches below. It is compared only after ToLower, so case does not matter.
            string platformCode = SqlDB.ExecuteScalar(sqlconn, "select cebplatform from eb_shop where oid = " + this.ObjParam.ShopID).ToString();
            // Collects one line per failed trade in the per-voucher route; it is copied into
            // ObjParam.errMsg at the end.
            string _errorMsg = "";
            //是否批量生效
            bool isBatch = EBPubClass.GetAccInfo("bBatchEffective",sqlconn);//系统设置工具中开关控制
            // Only set on the UDH route; it picks which unit-conversion branch builds each body
            // line.
            bool isSUnit = false;
            #region 验证

            // For UDH shops isBatch ends as false whatever the settings say, so UDH trades always
            // take the per-voucher route. The shipping-method check below runs before anything is
            // written.
            if (platformCode.ToLower() == "udh")
            {
                if (EBPubClass.GetAccInfo("bUDHCodeRule", sqlconn) == true)
                    isBatch = false;
                isSUnit = EBPubClass.GetAccInfo("budhsounit", sqlconn);
                isBatch = false;
                var tradeErrLog = new List<string>();
                // Finds selected trades whose csccode is filled in but has no matching
                // ShippingChoice row. A single such row aborts the whole call with an exception.
                // This query runs through the connection string, not the already open sqlconn.
                var error = string.Format(@"select isnull(b.csccode,'') as cscccode   from EB_Trade  a left join ShippingChoice b on a.csccode=b.cSCCode  where     a.csccode is not null  and isnull(b.csccode,'')  ='' and a.autoid in ({0})", string.Join(",", this.ObjParam.AutoIDList.ToArray()));
                var scDs = SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, error);
                if (scDs!=null && scDs.Tables[0].Rows.Count>0)
                {
                    throw new Exception("当前U订货订单发运方式ERP编码在U8系统中不存在，请检查U订货线上的发运方式ERP编码是否与U8发运方式档案一致!");
                }
                scDs.Dispose();
            }

                // The login built from the caller's token is shared by the month check, currency
                // lookup, SA initialisation and demand-class creation.
                U8Login.clsLogin login = new U8Login.clsLoginClass();
                login.ConstructLogin(_objParam.User_Token);

                // Checks the login's current date against the sales module's closed months. A
                // closed month throws before any trade is touched.
                if (!EBPubClass.CheckAccountMonth(login.CurDate.ToString(), login, sqlconn, false))
                {
                    throw new Exception("当前会计月销售模块已经结账!");

                }

                // The local currency goes into every voucher head as cexch_name, always paired
                // with an exchange rate of 1.
                string cLocalCur = EBPubClass.getLocalCurrency(login, null);



                #endregion

                #region 批量


                // Batch route: every path out of this block returns or throws, so the per-voucher
                // code after it never runs when isBatch is true.
                if (isBatch)
                {

                    string currencyCode = "";
                    // The shop's cShipShowTempCode is read here and passed to the procedure as
                    // vt_id.
                    currencyCode = SqlDB.ExecuteScalar(sqlconn, "select cShipShowTempCode from eb_shop where oid = " + this.ObjParam.ShopID).ToString();

                    SqlTransaction trans = null;
                    try
                    {

                        #region 分离线下的易联储值交易

                        // Offline stored-value trades (iStoreType 2) are removed from AutoIDList,
                        // set to Effective without creating an order, logged and counted. These
                        // updates run outside the transaction opened later, so a later
                        // SqlException does not undo them.
                        var yliPayAutoIDList = new List<string>();
                        string yliSql = string.Format(@"select distinct autoid from eb_trade where isnull(iStoreType,0) = 2 and autoid in ({0})", string.Join(",", this.ObjParam.AutoIDList.ToArray()));
                        var yliTempDs = SqlDB.ExecuteDataSet(sqlconn, yliSql);
                        if (yliTempDs != null && yliTempDs.Tables[0].Rows.Count > 0)
                        {
                            yliPayAutoIDList = yliTempDs.Tables[0].AsEnumerable().Select(p => p["autoid"].ToString()).ToList();
                            // Except works like a set difference, so duplicates also disappear
                            // from AutoIDList. For example, {"5","5","7"} minus {"7"} gives {"5"}.
                            var tempAutoIDList = this.ObjParam.AutoIDList.Except(yliPayAutoIDList);
                            this.ObjParam.AutoIDList = tempAutoIDList.ToList();

                            SqlDB.ExecuteNonQuery(sqlconn, "update eb_trade set dEffectiveTime= getdate(), sysstatus=N'Effective' where autoID in (" + String.Join(",", yliPayAutoIDList.ToArray()) + ")");
                            // Creates a table named by CreateWellTableName with SELECT INTO.
                            // EB_PROC_Operationlog then receives the query text that reads those
                            // autoids back, plus the user name with its quotes doubled.
                            string logTableName = EBPubClass.CreateWellTableName("logtable", this.ObjParam.LoginInfo);
                            string beginLogsql = "select autoid into  " + logTableName + " from eb_trade where autoID in (" + String.Join(",", yliPayAutoIDList.ToArray()) + ");";
                            beginLogsql += "exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + logTableName + " ', '1', N'自提订单生效', '" + SqlText(this.ObjParam.LoginInfo.UserInfo.UserName) + "';";
                            SqlDB.ExecuteNonQuery(sqlconn, beginLogsql);
                            this.ObjParam.EffectiveCount += yliPayAutoIDList.Count;
                        }


                        #endregion 分离线下的易联储值交易 end
                        #region 分离线上储值交易

                        // Prepaid trades (bprepaid 1) are handled the same way but marked
                        // isupload=1 and Shipped. Their ids replace ObjParam.UploadAutoIDList, so
                        // the caller can pick them up.
                        if (this.ObjParam.AutoIDList.Count > 0)
                        {
                            yliSql = string.Format(@"select distinct autoid from eb_trade where isnull(bprepaid,0) = 1 and autoid in ({0})", string.Join(",", this.ObjParam.AutoIDList.ToArray()));
                            yliTempDs = SqlDB.ExecuteDataSet(sqlconn, yliSql);
                            if (yliTempDs != null && yliTempDs.Tables[0].Rows.Count > 0)
                            {
                                yliPayAutoIDList = new List<string>();
                                yliPayAutoIDList = yliTempDs.Tables[0].AsEnumerable().Select(p => p["autoid"].ToString()).ToList();
                                var tempAutoIDList = this.ObjParam.AutoIDList.Except(yliPayAutoIDList);
                                this.ObjParam.AutoIDList = tempAutoIDList.ToList();
                                this.ObjParam.UploadAutoIDList = yliPayAutoIDList;
                                this.ObjParam.EffectiveCount += yliPayAutoIDList.Count;

                                SqlDB.ExecuteNonQuery(sqlconn, "update eb_trade set dEffectiveTime= getdate(), isupload=1,sysstatus=N'Shipped' where autoID in (" + String.Join(",", yliPayAutoIDList.ToArray()) + ")");
                                string logTableName = EBPubClass.CreateWellTableName("logtable", this.ObjParam.LoginInfo);
                                string beginLogsql = "select autoid into  " + logTableName + " from eb_trade where autoID in (" + String.Join(",", yliPayAutoIDList.ToArray()) + ");";
                                beginLogsql += "exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + logTableName + " ', '1', N'易联储值订单生效', '" + SqlText(this.ObjParam.LoginInfo.UserInfo.UserName) + "';";
                                SqlDB.ExecuteNonQuery(sqlconn, beginLogsql);

                            }
                        }
                        #endregion 分离线上储值交易 end

                        // If only stored-value trades were selected, this returns true with no
                        // transaction. The finally block still closes the connection.
                        if (this.ObjParam.AutoIDList.Count == 0)
                        {
                            return true;
                        }

                        // One transaction covers the temp-table fill, the conversion procedure and
                        // its operation log, so they commit or roll back together.
                        trans = sqlconn.BeginTransaction();
                        SqlCommand cmd = new SqlCommand();
                        cmd.Connection = sqlconn;
                        cmd.Transaction = trans;
                        if (cmd.Connection.State == ConnectionState.Closed)
                            cmd.Connection.Open();
                        // A CommandTimeout of 0 lets the procedure run without a client-side time
                        // limit, since it processes the whole list in one call.
                        cmd.CommandTimeout = 0;

                        cmd.CommandType = CommandType.Text;//首先建立临时表
                        // The session temp table #ebtradetosaorder is how both stored procedures
                        // receive the trade ids. It must be created on this same connection and
                        // transaction before either procedure runs. cCusCode is copied into it as
                        // cinvoicecompany.
                        cmd.CommandText = @"select autoid as autoid  ,eb_trade.cCusCode as cinvoicecompany into #ebtradetosaorder from eb_trade where autoID in (" + string.Join(",", this.ObjParam.AutoIDList.ToArray()) + ")";
                        cmd.ExecuteNonQuery();
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandText = "usp_ebtradetosaorder";
                        // Procedure inputs: a fixed RemoteId of "00", account id, user name,
                        // operation date, the shop's template code as vt_id, and budh as "1" or
                        // "0" depending on whether the platform is UDH.
                        System.Data.SqlClient.SqlParameter p0 = SqlDB.BuildInParameter("RemoteId", System.Data.SqlDbType.NVarChar, 10, "00");
                        System.Data.SqlClient.SqlParameter p1 = SqlDB.BuildInParameter("cAcc_Id", System.Data.SqlDbType.NVarChar, 10, this.ObjParam.LoginInfo.UserInfo.AccID);
                        System.Data.SqlClient.SqlParameter p2 = SqlDB.BuildInParameter("username", System.Data.SqlDbType.NVarChar, 100, this.ObjParam.LoginInfo.UserInfo.UserName);
                        System.Data.SqlClient.SqlParameter p3 = SqlDB.BuildInParameter("ddate", System.Data.SqlDbType.NVarChar, 10, this.ObjParam.LoginInfo.UserInfo.operDate);
                        System.Data.SqlClient.SqlParameter p4 = SqlDB.BuildInParameter("vt_id", System.Data.SqlDbType.NVarChar, 10, currencyCode);
                        System.Data.SqlClient.SqlParameter p5 = SqlDB.BuildInParameter("budh", System.Data.SqlDbType.NVarChar, 1, platformCode.ToLower() == "udh" ? "1" : "0");
                        cmd.Parameters.Add(p0);
                        cmd.Parameters.Add(p1);
                        cmd.Parameters.Add(p2);
                        cmd.Parameters.Add(p3);
                        cmd.Parameters.Add(p4);
                        cmd.Parameters.Add(p5);

                        cmd.ExecuteNonQuery();

                        // The command object is reused, so Parameters.Clear must run before the
                        // log parameters are added. Otherwise the six conversion parameters would
                        // also be sent to EB_PROC_Operationlog.
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandText = @"EB_PROC_Operationlog";
                        System.Data.SqlClient.SqlParameter p01 = SqlDB.BuildInParameter("id", System.Data.SqlDbType.NVarChar, 20, "null");
                        System.Data.SqlClient.SqlParameter p11 = SqlDB.BuildInParameter("tid", System.Data.SqlDbType.NVarChar, 20, "null");
                        // The "where" argument is SQL text that the log procedure runs to get the
                        // affected autoids from the temp table.
                        System.Data.SqlClient.SqlParameter p21 = SqlDB.BuildInParameter("where", System.Data.SqlDbType.NVarChar, 100, "select  autoid from #ebtradetosaorder ");
                        System.Data.SqlClient.SqlParameter p31 = SqlDB.BuildInParameter("bBatch", System.Data.SqlDbType.NVarChar, 10, "1");
                        System.Data.SqlClient.SqlParameter p41 = SqlDB.BuildInParameter("action", System.Data.SqlDbType.NVarChar, 10, "生效");
                        System.Data.SqlClient.SqlParameter p51 = SqlDB.BuildInParameter("cUser", System.Data.SqlDbType.NVarChar, 200, this.ObjParam.LoginInfo.UserInfo.UserName);
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add(p01);
                        cmd.Parameters.Add(p11);
                        cmd.Parameters.Add(p21);
                        cmd.Parameters.Add(p31);
                        cmd.Parameters.Add(p41);
                        cmd.Parameters.Add(p51);
                        cmd.ExecuteNonQuery();


                        // Only trades still in AutoIDList are counted here. For example, with 10
                        // ids, 2 offline and 3 prepaid, 5 were counted above and 5 more are added
                        // after the commit, making 10.
                        trans.Commit();
                        this.ObjParam.EffectiveCount += this.ObjParam.AutoIDList.Count;
                        return true;

                    }
                    catch (System.Data.SqlClient.SqlException sqlE)
                    {
                        if (trans != null)
                            trans.Rollback();
                        trans = null;
                        this.ObjParam.SingleShipFCount = this.ObjParam.AutoIDList.Count;
                        var dicErrLogs = new Dictionary<string, string>();
                        dicErrLogs.Add(string.Join(",", this.ObjParam.AutoIDList.ToArray()), sqlE.Message);
                        WriteErrLog(dicErrLogs, sqlconn);
                        return false;
                    }
                    finally
                    {
                        // Runs on every exit from the batch block, including the early return when
                        // only stored-value trades were selected.
                        sqlconn.Close();
                        sqlconn.Dispose();
                    }

                }

                #endregion 批量

                #region 组装数据

                // Per-voucher route. The count logged here still includes stored-value trades,
                // because GetTrade filters only its own copy of the list.
                string logBegin = "**EB_Log[TradeEffectiveBP-订单生效]：订单生效开始[" + DateTime.Now + "]，生效订单数量：[" + this.ObjParam.AutoIDList.Count + "]*****************";
                LogHelper.Logger(logBegin);
                DateTime dtimeEffeBegin = DateTime.Now;
                string logGetData = "**EB_Log[TradeEffectiveBP-订单生效]：获取数据开始[" + DateTime.Now + "]*****************";
                LogHelper.Logger(logGetData);
                // GetTrade repeats the stored-value split and returns heads, lines and component
                // rows. It returns null when nothing is left, and that case counts as success.
                DataSet ds = GetTrade(_objParam.ShopID, _objParam.AutoIDList, sqlconn);
                
                string logEndData = "**EB_Log[TradeEffectiveBP-订单生效]：获取数据结束[" + DateTime.Now + "]*****************";
                LogHelper.Logger(logEndData);
                if (ds == null)
                    return true;

                // Successful vouchers keyed by trade autoID; their count is added to
                // EffectiveCount at the end. Errors are keyed by tid, and only the first message
                // per tid is kept.
                Dictionary<long, MSXML2.IXMLDOMDocument2> dicBackSucces = new Dictionary<long, MSXML2.IXMLDOMDocument2>();
                Dictionary<string, string> dicErrLog = new Dictionary<string, string>();


                string logBeginSa = "**EB_Log[TradeEffectiveBP-订单生效]：调用SA接口开始[" + DateTime.Now + "]*****************";
                LogHelper.Logger(logBeginSa);
                DateTime dtimeSaBegin = DateTime.Now;

                string _errMsg = string.Empty;
                //SA接口对象
                object vr = Interaction.CreateObject("VoucherCO_SA.ClsVoucherCO_SA","");
                object uSSAServer_UI = Interaction.CreateObject("USSAServer.clsSystem","");
                object[] objInitObj1 = { login, _errMsg };

                Interaction.CallByName(uSSAServer_UI, "Init", CallType.Method, objInitObj1);
                Interaction.CallByName(uSSAServer_UI, "cModeCode", CallType.Let, "SA");
                Interaction.CallByName(uSSAServer_UI, "sUseMode2", CallType.Let, "CS");
                Interaction.CallByName(uSSAServer_UI, "bAuth_Cus", CallType.Let, false);
                Interaction.CallByName(uSSAServer_UI, "bAuth_Inv", CallType.Let, false);
                Interaction.CallByName(uSSAServer_UI, "bAuth_Dep", CallType.Let, false);
                Interaction.CallByName(uSSAServer_UI, "bAuth_Per", CallType.Let, false);
                Interaction.CallByName(uSSAServer_UI, "bMaker", CallType.Let, true);
                Interaction.CallByName(uSSAServer_UI, "bAuth_ST", CallType.Let, false);
                Interaction.CallByName(uSSAServer_UI, "bAuth_Wh", CallType.Let, false);
                Interaction.CallByName(uSSAServer_UI, "bAuth_Order", CallType.Let, false);
                Interaction.CallByName(uSSAServer_UI, "bManualTrans", CallType.Let, true);

                // One ADODB connection carries every SA save, verify and write-back, with a
                // separate BeginTrans/CommitTrans pair per trade.
                ADODB.Connection saConn = new ADODB.ConnectionClass();

                DataTable dtHead = ds.Tables[0];
                DataTable dtSub = ds.Tables[1];
                // Component rows (Tables[2]) are grouped by parentid, which is the autoid of the
                // body line they belong to. A line with an entry here is built as a parent
                // followed by its components.
                Dictionary<string, List<DataRow>> dicSubComplex = new Dictionary<string, List<DataRow>>();
                if (ds.Tables[2].Rows.Count > 0)
                {
                    var subComplex = ds.Tables[2].AsEnumerable().GroupBy(sub => sub["parentid"].ToString(), result => result);
                    foreach (var subItem in subComplex)
                    {
                        dicSubComplex.Add(subItem.Key, subItem.ToList());
                    }
                }
                // i is a cursor into dtSub that carries over from one head to the next. This needs
                // heads ordered by autoid and lines ordered by parentid, as GetTrade's queries
                // return them, so that each head's lines form one block in the same order.
                int i = 0;
                decimal taxMoney, fMoney, paymoney, itaxrate;
                decimal _price;
                #endregion

                //建立SA链接
                saConn.Open(this._objParam.LoginInfo.ConnectionStringForCom, "", "", -1);
                var source = "CS";
                object uSSAServer = uSSAServer_UI;
                object[] objInitObj2 = {
                            Convert.ToInt32("12"),
                            login,
                            saConn,
                            source,
                            uSSAServer
                        };

                Interaction.CallByName(vr, "Init", CallType.Method, objInitObj2);

                //Construct
                foreach (DataRow row in dtHead.Rows)
                {
                    // k numbers the voucher rows as irowno. It is incremented for every dtSub row
                    // scanned and for every component row, so components get the numbers that
                    // follow their parent.
                    int k = 0;
                    // Becomes true at the first line of this head. The first non-matching line
                    // after that ends the scan.
                    bool isFindRow = false;

                    try
                    {

#region 订单生效，取数，并组成创建SA操作XML

                        // Each trade gets its own transaction. The change check, save, verify and
                        // write-back for it commit or roll back together without affecting other
                        // trades.
                        saConn.BeginTrans();


                        #region 校验订单是否已被修改

                        // When a snapshot table name is given, a no-op update of trade_memo must
                        // match this autoid with the same utfs value. utfs is formatted with
                        // CONVERT money style 2 to match the snapshot. Zero affected rows means
                        // the trade changed or vanished, and the trade fails.
                        if (this.ObjParam.TempTableName.Length>0)
                        {
                            object updrect = null;
                            saConn.Execute("update eb_trade set trade_memo = a.trade_memo from eb_trade a inner join " + this.ObjParam.TempTableName + " b on a.autoid = b.autoid and CONVERT(nchar, CONVERT(money, a.utfs), 2) = b.utfs where a.autoid = " + row["autoid"], out updrect, -1);
                            if (updrect == null || (int)updrect == 0)
                            {
                                throw new Exception("电商订单已被修改或删除，无法发货。");
                            }
                        }


                        
                        #endregion 校验订单是否已被修改

                        string timeFormatHH = "yyyy-MM-dd HH:mm:ss";
                        // Tracks whether the head tax rate is already set. A positive customer
                        // rate wins; otherwise the first line's inventory rate is used.
                        bool isGet = false;
                        System.Data.DataRow dataRow = null; 
                        IXMLDOMDocument2 xmlinfo = new DOMDocumentClass();
                        IXMLDOMDocument2 xmlsub = new DOMDocumentClass();
                        object lNewID = 0;
                        bool delQueryData = false;
                        string returnMsg = string.Empty;
                        object[] objGetVoucher = new object[] { xmlinfo, xmlsub, lNewID, delQueryData, returnMsg };
                        // Fills xmlinfo and xmlsub through the voucher object. The head row and
                        // body rows are then appended under each document's //rs:data node, so
                        // that node must exist after this call.
                        Interaction.CallByName(vr, "GetVoucherData", CallType.Method, objGetVoucher);
            
                        
                        IXMLDOMElement headnode = xmlinfo.createElement("z:row");
                        // For yilian, umall and formself trades whose type is one of the listed
                        // cash-on-delivery values, the invoice company comes from the customer
                        // code of the trade's express company. An empty or missing result leaves
                        // the attribute unset.
                        if((platformCode.ToLower() == "yilian" || platformCode.ToLower()=="umall" ||platformCode.ToLower()=="formself") && ( row["type"].ToString()== "货到付款" || row["type"].ToString()=="cod" || row["type"].ToString() == "super_market_cod_trade" || row["type"].ToString() == "2" || row["type"].ToString() == "9"))
                        {
                            var cp = "select cast((isnull(co.ccuscode,''))as nvarchar) as cinvoicecompany  from EB_Trade t left join EB_ExpressCo co on  co.OID = t.cExpressCoID    where  t.autoid = "+row["autoid"] ;
                            var sd = SqlDB.ExecuteReader(cp);
                            if (sd.Read())
                            {
                                if (sd["cinvoicecompany"].ToString() !="")
                                {
                                    var csna =sd["cinvoicecompany"].ToString();
                                    headnode.setAttribute("cinvoicecompany",csna );
                                }

                            }
                            sd.Close();
                        }


                        // Only non-UDH vouchers are marked with source type EB10.
                        if (platformCode.ToLower() != "udh")
                        headnode.setAttribute("csvouchtype", "EB10");
                        // Date attributes become an empty string when created is empty; otherwise
                        // they are formatted as yyyy-MM-dd HH:mm:ss.
                        headnode.setAttribute("ddate", row["created"].ToString() == "" ? "" : Convert.ToDateTime(row["created"]).ToString(timeFormatHH));
                        headnode.setAttribute("cbustype", row["cbustype"].ToString());
                        headnode.setAttribute("cstcode", row["cSTcode"].ToString());
                        headnode.setAttribute("iflowid", row["iflowid"].ToString());
                        headnode.setAttribute("ccuscode", row["ccuscode"].ToString());
                        headnode.setAttribute("ccusabbname", row["ccusabbname"].ToString());
                        headnode.setAttribute("ccusname", row["ccusname"].ToString());
                        headnode.setAttribute("csscode", row["csscode"].ToString());
                        headnode.setAttribute("cssname", row["cssname"].ToString());
                        headnode.setAttribute("cdepcode", row["cDepCode"].ToString());
                        headnode.setAttribute("cpersoncode", row["cPersonCode"].ToString());
                        headnode.setAttribute("cexch_name", cLocalCur);
                        headnode.setAttribute("iexchrate", "1");
                        headnode.setAttribute("cgatheringplan", "");
                        headnode.setAttribute("cmaker",this._objParam.LoginInfo.UserInfo.UserName);
                        if (platformCode.ToLower() != "udh")
                        {
                            headnode.setAttribute("dpredatebt", row["created"].ToString() == "" ? "" : Convert.ToDateTime(row["created"]).ToString(timeFormatHH));
                        }
                        else
                        {
                            // UDH heads use the trade's send date for dpredatebt, falling back to
                            // created when it is empty.
                            headnode.setAttribute("dpredatebt", (row["dsenddate"].ToString() == "" ? Convert.ToDateTime(row["created"]).ToString(timeFormatHH) : Convert.ToDateTime(row["dsenddate"]).ToString(timeFormatHH)));
                        }
                        headnode.setAttribute("dpremodatebt", row["created"].ToString() == "" ? "" : Convert.ToDateTime(row["created"]).ToString(timeFormatHH));
                        headnode.setAttribute("bmustbook", "0");
                        // Single quotes in text define fields are doubled before they go into the
                        // XML. cDefine4 and cDefine6 are handled as dates instead.
                        headnode.setAttribute("cdefine1", row["cDefine1"].ToString().Replace("'", "''"));
                        headnode.setAttribute("cdefine2", row["cDefine2"].ToString().Replace("'", "''"));
                        headnode.setAttribute("cdefine3", row["cDefine3"].ToString().Replace("'", "''"));
                        headnode.setAttribute("cdefine4", row["cDefine4"].ToString() == "" ? "" : Convert.ToDateTime(row["cDefine4"]).ToString(timeFormatHH));
                        headnode.setAttribute("cdefine5", row["cDefine5"].ToString().Replace("'", "''"));
                        headnode.setAttribute("cdefine6", row["cDefine6"].ToString() == "" ? "" : Convert.ToDateTime(row["cDefine6"]).ToString(timeFormatHH));
                        headnode.setAttribute("cdefine7", row["cDefine7"].ToString().Replace("'", "''"));
                        headnode.setAttribute("cdefine8", row["cDefine8"].ToString().Replace("'", "''"));
                        headnode.setAttribute("cdefine9", row["cDefine9"].ToString().Replace("'", "''"));
                        headnode.setAttribute("cdefine10", row["cDefine10"].ToString().Replace("'", "''"));
                        headnode.setAttribute("cdefine11", row["cDefine11"].ToString().Replace("'", "''"));
                        headnode.setAttribute("cdefine12", row["cDefine12"].ToString().Replace("'", "''"));
                        headnode.setAttribute("cdefine13", row["cDefine13"].ToString().Replace("'", "''"));
                        headnode.setAttribute("cdefine14", row["cDefine14"].ToString().Replace("'", "''"));
                        headnode.setAttribute("cdefine15", row["cDefine15"].ToString().Replace("'", "''"));
                        headnode.setAttribute("cdefine16", row["cDefine16"].ToString().Replace("'", "''"));
                        headnode.setAttribute("ccusoaddress", row["receiver_address"].ToString().Replace("'", "''"));
                        headnode.setAttribute("caddcode", "");
                        headnode.setAttribute("csccode", row["csccode"].ToString());
                        headnode.setAttribute("beairetailvouch", "1");
                        headnode.setAttribute("bcontinue", "1");
                        // The template id is set only when the shop has a template code other than
                        // "0"; otherwise the attribute is left out.
                        if (row["cSOShowTempCode"] != null && row["cSOShowTempCode"] != DBNull.Value && row["cSOShowTempCode"].ToString() != "0")
                            headnode.setAttribute("ivtid", row["cSOShowTempCode"].ToString());
                        headnode.setAttribute("cebtrnumber", row["tid"].ToString());
                        headnode.setAttribute("cebbuyer", row["buyer_message"].ToString());
                        headnode.setAttribute("cebbuyernote",row["seller_memo"].ToString());
                        headnode.setAttribute("ccontactname", row["receiver_name"].ToString());
                        headnode.setAttribute("cebprovince", row["receiver_state"].ToString());
                        headnode.setAttribute("cebcity", row["receiver_city"].ToString());
                        headnode.setAttribute("cebdistrict", row["receiver_district"].ToString());
                        headnode.setAttribute("ccusoaddress", row["receiver_address"].ToString());
                        headnode.setAttribute("cmobilephone",row["receiver_mobile"].ToString());
                        // Invoice name rule: invoice_name if present; else an empty string for
                        // UDH, or the receiver name for other platforms.
                        headnode.setAttribute("cinvoicecusname", row["invoice_name"].ToString() == "" ? platformCode.ToLower() == "udh" ? "" : row["receiver_name"].ToString() : row["invoice_name"].ToString());

                        if (Convert.ToDecimal(row["iCusTaxRate"]) > 0)
                        {
                            headnode.setAttribute("itaxrate", row["iCusTaxRate"].ToString());
                            isGet = true;
                        }

                        // The head row goes under rs:data in xmlinfo; body and component rows go
                        // into xmlsub.
                        IXMLDOMNode xmlgroot = xmlinfo.selectSingleNode(@"//rs:data");
                        xmlgroot.appendChild(headnode);

                        for (int j = i; j < dtSub.Rows.Count; j++)
                        {
                            k++;
                            dataRow = dtSub.Rows[j];
                            if(dataRow["parentID"].ToString() != row["autoID"].ToString())
                            {
                                //如果子订单已经有数据了
                                if (isFindRow)
                                {
                                    //数值行计数器 将当前索引传到父循环用于下次表头取值
                                    i = j;
                                    break;
                                }
                                continue;
                            }
                            isFindRow = true;

                            if (!isGet)
                            {
                                headnode.setAttribute("itaxrate", dataRow["iTaxRate"].ToString());
                                isGet = true;
                            }

                            IXMLDOMElement bodynode = xmlsub.createElement("z:row");
                            // Amounts and quantities are net of refunds: payment minus refund_fee,
                            // and num minus refund_num.
                            paymoney = Convert.ToDecimal(dataRow["payment"]) - Convert.ToDecimal(dataRow["refund_fee"]);

                            decimal quantity = Convert.ToDecimal(dataRow["num"]) - Convert.ToDecimal(dataRow["refund_num"]);
                            // Line tax rate: the customer rate if positive, else the inventory
                            // rate, else 0 when that is DBNull.
                            if (Convert.ToDecimal(row["iCusTaxRate"]) > 0)
                            {
                                itaxrate = Convert.ToDecimal(row["iCusTaxRate"]);
                            }
                            else
                            {
                                if (dataRow["iTaxRate"] != null && !(dataRow["iTaxRate"] == DBNull.Value))
                                    itaxrate = Convert.ToDecimal(dataRow["iTaxRate"]);
                                else
                                    itaxrate = 0;
                            }
                            // Tax is taken out of a tax-inclusive total. For example, paid 113 at
                            // rate 13 gives 113*13/113 = 13.00 tax and 100 net.
                            taxMoney = Decimal.Round((paymoney * (itaxrate / (100 + itaxrate))), 2);
                            fMoney = paymoney - taxMoney;
                            // The raw price is a default; the group-type branches below may
                            // replace it with a per-base-unit price.
                            _price = Convert.ToDecimal(dataRow["price"]);

                            bodynode.setAttribute("cmemo", dataRow["order_memo"].ToString());
                            if (platformCode.ToLower() != "udh")
                            {
                                bodynode.setAttribute("dpredate", (row["dsenddate"].ToString() == "" ? Convert.ToDateTime(dataRow["created"]).ToString(timeFormatHH) : Convert.ToDateTime(row["dsenddate"]).ToString(timeFormatHH)));
                            }
                            else
                            {
                                bodynode.setAttribute("dpredate", (dataRow["dPreMoDate"] != null && dataRow["dPreMoDate"] != DBNull.Value ? Convert.ToDateTime(dataRow["dPreMoDate"]).ToString(timeFormatHH) : Convert.ToDateTime(dataRow["created"]).ToString(timeFormatHH)));
                            }

                            bodynode.setAttribute("bsaleprice", "1");
                            bodynode.setAttribute("cinvcode", dataRow["cInvCode"].ToString());
                            bodynode.setAttribute("cgroupcode", dataRow["cGroupCode"].ToString());
                            // Group type 0 sends the quantity unchanged with an exchange rate of 0
                            // and no unit id.
                            if (dataRow["iGroupType"].ToString() == "0")
                            {
                                bodynode.setAttribute("iinvexchrate", "0");
                                _price = Convert.ToDecimal(dataRow["price"]);
                                bodynode.setAttribute("iquantity", quantity.ToString());
                            }
                            else if (dataRow["iGroupType"].ToString() == "1")
                            {
                                // When the EB unit equals the inventory unit, the line uses the
                                // sales unit and inum = quantity / isachangrate. For example, 24
                                // at rate 12 gives inum 2. The price is divided by iebchangerate.
                                if (dataRow["cunitid"].ToString() == dataRow["cebunitid"].ToString())
                                {
                                    bodynode.setAttribute("cunitid", dataRow["cSAComUnitCode"].ToString());
                                    bodynode.setAttribute("iinvexchrate", dataRow["isachangrate"].ToString());
                                    bodynode.setAttribute("iquantity", quantity.ToString());
                                    bodynode.setAttribute("inum", (quantity / Convert.ToDecimal(dataRow["isachangrate"])).ToString());
                                    _price = Convert.ToDecimal(dataRow["price"]) / Convert.ToDecimal(dataRow["iebchangerate"]);
                                }
                                else if (isSUnit)
                                {
                                    decimal temp = EBPubClass.GetRateAtoB(dataRow["cebunitid"].ToString(), dataRow["cSAComUnitCode"].ToString());
                                    bodynode.setAttribute("cunitid", dataRow["cSAComUnitCode"].ToString());
                                    bodynode.setAttribute("iinvexchrate", dataRow["isachangrate"].ToString());
                                    quantity = quantity * Convert.ToDecimal(dataRow["iebchangerate"]);
                                    bodynode.setAttribute("iquantity", quantity.ToString());
                                    bodynode.setAttribute("inum", (quantity / Convert.ToDecimal(dataRow["isachangrate"])).ToString());
                                    _price = Convert.ToDecimal(dataRow["price"]) / Convert.ToDecimal(dataRow["iebchangerate"]);
                                }
                                else
                                {
                                    bodynode.setAttribute("cunitid", dataRow["cebunitid"].ToString());
                                    bodynode.setAttribute("iinvexchrate", dataRow["iebchangerate"].ToString());
                                    bodynode.setAttribute("inum", quantity.ToString());
                                    quantity = quantity * Convert.ToDecimal(dataRow["iebchangerate"]);
                                    bodynode.setAttribute("iquantity", quantity.ToString());
                                    _price = Convert.ToDecimal(dataRow["price"]) / Convert.ToDecimal(dataRow["iebchangerate"]);
                                }
                            }
                            else
                            {
                                // Any other group type uses the sales unit when the UDH sales-unit
                                // setting is on. Otherwise it uses the EB unit with a rate of 1,
                                // so inum and iquantity are equal.
                                if (isSUnit)
                                {
                                    bodynode.setAttribute("cunitid", dataRow["cSAComUnitCode"].ToString());
                                    bodynode.setAttribute("iinvexchrate", dataRow["isachangrate"].ToString());
                                    bodynode.setAttribute("iquantity", quantity.ToString());
                                    bodynode.setAttribute("inum", (quantity / Convert.ToDecimal(dataRow["isachangrate"])).ToString());
                                    _price = Convert.ToDecimal(dataRow["price"]) / Convert.ToDecimal(dataRow["iebchangerate"]);
                                }
                                else
                                {
                                    bodynode.setAttribute("iinvexchrate", "1");
                                    bodynode.setAttribute("inum", quantity.ToString());
                                    bodynode.setAttribute("cunitid", dataRow["cebunitid"].ToString());
                                    _price = Convert.ToDecimal(dataRow["price"]);
                                    bodynode.setAttribute("iquantity", quantity.ToString());
                                }
                            }
                            // Native-currency amounts equal the original amounts because every
                            // head uses the local currency at rate 1.
                            bodynode.setAttribute("iquotedprice", _price.ToString());
                            bodynode.setAttribute("itaxrate", itaxrate.ToString());
                            bodynode.setAttribute("isum", paymoney.ToString());
                            bodynode.setAttribute("itax", taxMoney.ToString());
                            bodynode.setAttribute("imoney", fMoney.ToString());
                            bodynode.setAttribute("inatmoney", fMoney.ToString());
                            bodynode.setAttribute("inattax", taxMoney.ToString());
                            bodynode.setAttribute("inatsum", paymoney.ToString());
                            // The zero guard checks the raw num, not the refund-adjusted quantity
                            // used as the divisor below. Unit prices are paid and net amounts
                            // divided by that quantity.
                            if (Convert.ToDecimal(dataRow["num"]) == 0)
                            {
                                bodynode.setAttribute("itaxunitprice", "0");
                                bodynode.setAttribute("iunitprice", "0");
                                bodynode.setAttribute("inatunitprice", "0");
                            }
                            else
                            {
                                bodynode.setAttribute("itaxunitprice", (paymoney / quantity).ToString());
                                bodynode.setAttribute("iunitprice", (fMoney / quantity).ToString());
                                bodynode.setAttribute("inatunitprice", (fMoney / quantity).ToString());
                            }
                            // Discount is list value minus paid, floored at 0 with kl 100. For
                            // example, price 10, quantity 3, paid 27 gives discount 3 and kl =
                            // 27*100/30 = 90.
                            if ((_price * quantity - paymoney) < 0)
                            {
                                bodynode.setAttribute("idiscount", "0");
                                bodynode.setAttribute("inatdiscount", "0");
                                bodynode.setAttribute("kl", "100");
                            }
                            else
                            {
                                bodynode.setAttribute("idiscount", (_price * quantity - paymoney).ToString());
                                bodynode.setAttribute("inatdiscount", (_price * quantity - paymoney).ToString());
                                // kl falls back to 100 when the raw price or raw num is zero, so
                                // the percentage never divides by zero.
                                if (Convert.ToDecimal(dataRow["price"]) == 0 || Convert.ToDecimal(dataRow["num"]) == 0)
                                {
                                    bodynode.setAttribute("kl", "100");
                                }
                                else
                                {
                                    bodynode.setAttribute("kl", (paymoney * 100 / (_price * quantity)).ToString());
                                }
                            }
                            //子表自由项赋值
                            bodynode.setAttribute("cfree1", dataRow["cFree1"].ToString());
                            bodynode.setAttribute("cfree2", dataRow["cFree2"].ToString());
                            bodynode.setAttribute("cfree3", dataRow["cFree3"].ToString());
                            bodynode.setAttribute("cfree4", dataRow["cFree4"].ToString());
                            bodynode.setAttribute("cfree5", dataRow["cFree5"].ToString());
                            bodynode.setAttribute("cfree6", dataRow["cFree6"].ToString());
                            bodynode.setAttribute("cfree7", dataRow["cFree7"].ToString());
                            bodynode.setAttribute("cfree8", dataRow["cFree8"].ToString());
                            bodynode.setAttribute("cfree9", dataRow["cFree9"].ToString());
                            bodynode.setAttribute("cfree10", dataRow["cFree10"].ToString());

                            // Single quotes in body text define fields are doubled; cDefine36 and
                            // cDefine37 are formatted as dates.
                            bodynode.setAttribute("cdefine22", dataRow["cDefine22"].ToString().Replace("'", "''"));
                            bodynode.setAttribute("cdefine23", dataRow["cDefine23"].ToString().Replace("'", "''"));
                            bodynode.setAttribute("cdefine24", dataRow["cDefine24"].ToString().Replace("'", "''"));
                            bodynode.setAttribute("cdefine25", dataRow["cDefine25"].ToString().Replace("'", "''"));
                            bodynode.setAttribute("cdefine26", dataRow["cDefine26"].ToString().Replace("'", "''"));
                            bodynode.setAttribute("cdefine27", dataRow["cDefine27"].ToString().Replace("'", "''"));
                            bodynode.setAttribute("cdefine28", dataRow["cDefine28"].ToString().Replace("'", "''"));
                            bodynode.setAttribute("cdefine29", dataRow["cDefine29"].ToString().Replace("'", "''"));
                            bodynode.setAttribute("cdefine30", dataRow["cDefine30"].ToString().Replace("'", "''"));
                            bodynode.setAttribute("cdefine31", dataRow["cDefine31"].ToString().Replace("'", "''"));
                            bodynode.setAttribute("cdefine32", dataRow["cDefine32"].ToString().Replace("'", "''"));
                            bodynode.setAttribute("cdefine33", dataRow["cDefine33"].ToString().Replace("'", "''"));
                            bodynode.setAttribute("cdefine34", dataRow["cDefine34"].ToString().Replace("'", "''"));
                            bodynode.setAttribute("cdefine35", dataRow["cDefine35"].ToString().Replace("'", "''"));
                            bodynode.setAttribute("cdefine36", dataRow["cDefine36"].ToString() == "" ? "" : Convert.ToDateTime(dataRow["cDefine36"]).ToString(timeFormatHH));
                            bodynode.setAttribute("cdefine37", dataRow["cDefine37"].ToString() == "" ? "" : Convert.ToDateTime(dataRow["cDefine37"]).ToString(timeFormatHH));
                            // This second dpredate assignment replaces the one set earlier.
                            // Non-UDH lines use dPreMoDate or created; UDH lines use the head's
                            // dSendDate or the line's dPreMoDate.
                            if (platformCode.ToLower() != "udh")
                            {
                                bodynode.setAttribute("dpredate", (dataRow["dPreMoDate"] != null && dataRow["dPreMoDate"] != DBNull.Value ? Convert.ToDateTime(dataRow["dPreMoDate"]).ToString(timeFormatHH) : Convert.ToDateTime(dataRow["created"]).ToString(timeFormatHH)));
                            }
                            else
                            {
                                bodynode.setAttribute("dpredate", (row["dSendDate"].ToString() == "" ? Convert.ToDateTime(dataRow["dPreMoDate"]).ToString(timeFormatHH) : Convert.ToDateTime(row["dSendDate"]).ToString(timeFormatHH)));
                            }
                            bodynode.setAttribute("dpremodate", (dataRow["dPreMoDate"] != null && dataRow["dPreMoDate"] != DBNull.Value ? Convert.ToDateTime(dataRow["dPreMoDate"]).ToString(timeFormatHH) : Convert.ToDateTime(dataRow["created"]).ToString(timeFormatHH)));
                            // ccorvouchtype EB10 and icorrowno link each voucher line to its
                            // source EB line's autoID; editprop A marks the row as added.
                            bodynode.setAttribute("ccorvouchtype", "EB10");
                            bodynode.setAttribute("icorrowno", dataRow["autoID"].ToString());
                            bodynode.setAttribute("editprop", "A");
                            bodynode.setAttribute("irowno", k.ToString());
                            bodynode.setAttribute("bgift", dataRow["isgift"].ToString());
                            // Lines with sale-bill tracking need a demand class. The configured
                            // cDemandCode is used if it exists in AA_RequirementClass. Otherwise a
                            // class coded by the trade's tid is created when missing, and any
                            // error it returns fails the whole trade.
                            if (dataRow["bTrackSaleBill"] != null && Convert.ToBoolean(dataRow["bTrackSaleBill"]))
                            {
                                String cDemandCode = EBPubClass.GetAccInfoStr("cDemandCode", null, null);
                                string strRequ = "SELECT cRClassCode,cRClassName from AA_RequirementClass where cRClassCode=N'" + SqlText(cDemandCode) + "'";
                                SqlDataReader sdrRequ = SqlDB.ExecuteReader(strRequ);
                                if (sdrRequ.Read())
                                {
                                    bodynode.setAttribute("idemandtype", "4");
                                    bodynode.setAttribute("cdemandmemo", sdrRequ["cRClassName"].ToString());
                                    bodynode.setAttribute("cdemandcode", sdrRequ["cRClassCode"].ToString());
                                    sdrRequ.Close();
                                }
                                else
                                {
                                    sdrRequ.Close();
                                    // created is passed to CheckAddDemandArc as the stop-date
                                    // comparison point, defaulting to a far-future date when it is
                                    // empty.
                                    string sDate = row["created"].ToString() == "" ? "'9999-12-31'" : Convert.ToDateTime(row["created"]).ToString(timeFormatHH);
                                    string err = this.CheckAddDemandArc(row["tid"].ToString(), "电商订单交易编号", sDate, login);
                                    if (err != null && err != "")
                                    { throw new Exception(err); }
                                    bodynode.setAttribute("idemandtype", "4");
                                    bodynode.setAttribute("cdemandmemo", "电商订单交易编号");
                                    bodynode.setAttribute("cdemandcode", row["tid"].ToString());
                                }
                            }
                            // A line with no component rows is appended as a plain row. A line
                            // with components becomes a parent: cparentcode on the parent and
                            // cchildcode on each component both hold the line's autoid, which
                            // links them.
                            if (!dicSubComplex.ContainsKey(dataRow["autoid"].ToString()))
                            {
                                IXMLDOMNode bodyroot = xmlsub.selectSingleNode(@"//rs:data");
                                bodyroot.appendChild(bodynode);
                            }
                            else
                            {
                                bodynode.setAttribute("icalctype", "0");
                                bodynode.setAttribute("cparentcode", dataRow["autoid"].ToString());
                                IXMLDOMNode bodyroot = xmlsub.selectSingleNode(@"//rs:data");
                                bodyroot.appendChild(bodynode);
                                //子组件赋值
                                decimal quantityComplex = 0;
                                decimal itaxrateComplex = 0;
                                // Components carry quantity = parent quantity * iusednum (for
                                // example, 2 * 3 = 6). All their money fields are 0 with kl 100
                                // and bgift 0, so the whole amount stays on the parent line.
                                foreach (DataRow subComplexDram in dicSubComplex[dataRow["autoid"].ToString()])
                                {
                                    k++;
                                    IXMLDOMElement bodyComplexnode = xmlsub.createElement("z:row");
                                    bodyComplexnode.setAttribute("icalctype", "0");
                                    bodyComplexnode.setAttribute("cchildcode", dataRow["autoid"].ToString());
                                    bodyComplexnode.setAttribute("fchildqty", subComplexDram["iusednum"].ToString());
                                    bodyComplexnode.setAttribute("fchildrate", subComplexDram["irate"].ToString());
                                    quantityComplex = quantity * Convert.ToDecimal(subComplexDram["iusednum"]);
                                    //子组件税率
                                    if (subComplexDram["iTaxRate"] != null && !(subComplexDram["iTaxRate"] == DBNull.Value))
                                        itaxrateComplex = Convert.ToDecimal(subComplexDram["iTaxRate"]);
                                    else
                                        itaxrateComplex = 0;

                                    bodyComplexnode.setAttribute("bsaleprice", "1");
                                    bodyComplexnode.setAttribute("cinvcode", subComplexDram["cInvCode"].ToString());
                                    // Component unit handling follows the inventory group type: 0
                                    // sends no unit, 1 divides by isachangrate for inum, and any
                                    // other value uses rate 1.
                                    if (subComplexDram["iGroupType"].ToString() == "0")
                                    {
                                        bodyComplexnode.setAttribute("iinvexchrate", "0");
                                        bodyComplexnode.setAttribute("iquantity", quantityComplex.ToString());
                                    }
                                    else if (subComplexDram["iGroupType"].ToString() == "1")
                                    {
                                        bodyComplexnode.setAttribute("cunitid", subComplexDram["cSAComUnitCode"].ToString());
                                        bodyComplexnode.setAttribute("iinvexchrate", subComplexDram["isachangrate"].ToString());
                                        bodyComplexnode.setAttribute("iquantity", quantityComplex.ToString());
                                        bodyComplexnode.setAttribute("inum", (quantityComplex / Convert.ToDecimal(subComplexDram["isachangrate"])).ToString());
                                    }
                                    else
                                    {
                                        bodyComplexnode.setAttribute("cunitid", subComplexDram["cSAComUnitCode"].ToString());
                                        bodyComplexnode.setAttribute("iinvexchrate", "1");
                                        bodyComplexnode.setAttribute("iquantity", quantityComplex.ToString());
                                        bodyComplexnode.setAttribute("inum", quantityComplex.ToString());
                                    }
                                    bodyComplexnode.setAttribute("cgroupcode", subComplexDram["cGroupCode"].ToString());
                                    bodyComplexnode.setAttribute("itaxrate", itaxrateComplex.ToString());
                                    bodyComplexnode.setAttribute("isum", "0");
                                    bodyComplexnode.setAttribute("itax", "0");
                                    bodyComplexnode.setAttribute("imoney", "0");
                                    bodyComplexnode.setAttribute("inatmoney", "0");
                                    bodyComplexnode.setAttribute("inattax", "0");
                                    bodyComplexnode.setAttribute("inatsum", "0");
                                    bodyComplexnode.setAttribute("iquotedprice", "0");
                                    bodyComplexnode.setAttribute("itaxunitprice", "0");
                                    bodyComplexnode.setAttribute("iunitprice", "0");
                                    bodyComplexnode.setAttribute("inatunitprice", "0");
                                    bodyComplexnode.setAttribute("idiscount", "0");
                                    bodyComplexnode.setAttribute("inatdiscount", "0");
                                    bodyComplexnode.setAttribute("kl", "100");
                                    //子表自由项赋值
                                    bodyComplexnode.setAttribute("cfree1", subComplexDram["cFree1"].ToString());
                                    bodyComplexnode.setAttribute("cfree2", subComplexDram["cFree2"].ToString());
                                    bodyComplexnode.setAttribute("cfree3", subComplexDram["cFree3"].ToString());
                                    bodyComplexnode.setAttribute("cfree4", subComplexDram["cFree4"].ToString());
                                    bodyComplexnode.setAttribute("cfree5", subComplexDram["cFree5"].ToString());
                                    bodyComplexnode.setAttribute("cfree6", subComplexDram["cFree6"].ToString());
                                    bodyComplexnode.setAttribute("cfree7", subComplexDram["cFree7"].ToString());
                                    bodyComplexnode.setAttribute("cfree8", subComplexDram["cFree8"].ToString());
                                    bodyComplexnode.setAttribute("cfree9", subComplexDram["cFree9"].ToString());
                                    bodyComplexnode.setAttribute("cfree10", subComplexDram["cFree10"].ToString());
                                    bodyComplexnode.setAttribute("cdefine22", "");
                                    bodyComplexnode.setAttribute("cdefine23", "");
                                    bodyComplexnode.setAttribute("cdefine24", "");
                                    bodyComplexnode.setAttribute("cdefine25", "");
                                    bodyComplexnode.setAttribute("cdefine26", "");
                                    bodyComplexnode.setAttribute("cdefine27", "");
                                    bodyComplexnode.setAttribute("cdefine28", "");
                                    bodyComplexnode.setAttribute("cdefine29", "");
                                    bodyComplexnode.setAttribute("cdefine30", "");
                                    bodyComplexnode.setAttribute("cdefine31", "");
                                    bodyComplexnode.setAttribute("cdefine32", "");
                                    bodyComplexnode.setAttribute("cdefine33", "");
                                    bodyComplexnode.setAttribute("cdefine34", "");
                                    bodyComplexnode.setAttribute("cdefine35", "");
                                    bodyComplexnode.setAttribute("cdefine36", "");
                                    bodyComplexnode.setAttribute("cdefine37", "");
                                    // Component dates use the component's own dPreMoDate, falling
                                    // back to the parent line's created date.
                                    bodyComplexnode.setAttribute("dpremodate", (subComplexDram["dPreMoDate"] != null && subComplexDram["dPreMoDate"] != DBNull.Value ? Convert.ToDateTime(subComplexDram["dPreMoDate"]).ToString(timeFormatHH) : Convert.ToDateTime(dataRow["created"]).ToString(timeFormatHH)));
                                    bodyComplexnode.setAttribute("dpredate", (subComplexDram["dPreMoDate"] != null && subComplexDram["dPreMoDate"] != DBNull.Value ? Convert.ToDateTime(subComplexDram["dPreMoDate"]).ToString(timeFormatHH) : Convert.ToDateTime(dataRow["created"]).ToString(timeFormatHH)));
                                    bodyComplexnode.setAttribute("ccorvouchtype", "EB10");
                                    bodyComplexnode.setAttribute("icorrowno", subComplexDram["autoID"].ToString());
                                    bodyComplexnode.setAttribute("editprop", "A");
                                    bodyComplexnode.setAttribute("irowno", k.ToString());
                                    bodyComplexnode.setAttribute("bgift", "0");
                                    // Same demand-class rule as for ordinary lines, applied when
                                    // the component inventory tracks sale bills.
                                    if (subComplexDram["bTrackSaleBill"] != null && Convert.ToBoolean(subComplexDram["bTrackSaleBill"]))
                                    {
                                        String cDemandCode = EBPubClass.GetAccInfoStr("cDemandCode", null, null);
                                        string strRequ = "SELECT cRClassCode,cRClassName from AA_RequirementClass where cRClassCode=N'" + SqlText(cDemandCode) + "'";
                                        SqlDataReader sdrRequ = SqlDB.ExecuteReader(strRequ);
                                        if (sdrRequ.Read())
                                        {
                                            bodyComplexnode.setAttribute("idemandtype", "4");
                                            bodyComplexnode.setAttribute("cdemandmemo", sdrRequ["cRClassName"].ToString());
                                            bodyComplexnode.setAttribute("cdemandcode", sdrRequ["cRClassCode"].ToString());
                                            sdrRequ.Close();
                                        }
                                        else
                                        {
                                            sdrRequ.Close();
                                            string sDate = row["created"].ToString() == "" ? "'9999-12-31'" : Convert.ToDateTime(row["created"]).ToString(timeFormatHH);
                                            string err = this.CheckAddDemandArc(row["tid"].ToString(), "电商订单交易编号", sDate, login);
                                            if (err != null && err != "")
                                            { throw new Exception(err); }
                                            bodyComplexnode.setAttribute("idemandtype", "4");
                                            bodyComplexnode.setAttribute("cdemandmemo", "电商订单交易编号");
                                            bodyComplexnode.setAttribute("cdemandcode", row["tid"].ToString());

                                        }
                                    }
                                    // 放到子件的行
                                    IXMLDOMNode bodyComplexRoot = xmlsub.selectSingleNode(@"//rs:data");
                                    bodyComplexRoot.appendChild(bodyComplexnode);
                                }
                            }

                        }
#endregion

                        #region 存储sa对象

                        
                        var logSave = "**EB_Log[TradeEffectiveBP-订单生效]：SA单张保存开始[" + DateTime.Now + "]*****************";
                        LogHelper.Logger(logSave);
                        DateTime logSaveDte = DateTime.Now;
                        object vvv = new object();
                        // SaveForEB gets the head and body documents, a 0 and an output
                        // placeholder. A non-empty string return means failure.
                        object[] objSave = { xmlinfo, xmlsub, Convert.ToInt32("0"), vvv };
                        string s = null;                        
                        s = (string)Interaction.CallByName(vr, "SaveForEB", CallType.Method, objSave);
                        DateTime logendSaveDte = DateTime.Now;
                        var tsData = logendSaveDte.Subtract(logSaveDte);
                        var logEndSave = "**EB_Log[TradeEffectiveBP-订单生效]：SA单张保存结束[" + DateTime.Now + "],用时[" + tsData.TotalSeconds + "秒]*****************";
                        LogHelper.Logger(logEndSave);
                        // The failure text is extended with each //err/list cvalue and each credit
                        // or credit-date cname plus unpay found in xmlinfo. It is then thrown, so
                        // the catch below rolls back this trade.
                        if (s != null && s != "")
                        {
                            string err = s;
                            if (xmlinfo.selectNodes("//err/list") != null && xmlinfo.selectNodes("//err/list").length > 0)
                            {
                                for (int n = 0; n < xmlinfo.selectNodes("//err/list").length; n++)
                                    err += xmlinfo.selectNodes("//err/list")[n].attributes.getNamedItem("cvalue").nodeValue;
                            }
                            if (xmlinfo.selectNodes("//error/credit") != null && xmlinfo.selectNodes("//error/credit").length > 0)
                            {
                                for (int n = 0; n < xmlinfo.selectNodes("//error/credit").length; n++)
                                    err += xmlinfo.selectNodes("//error/credit")[n].attributes.getNamedItem("cname").nodeValue + xmlinfo.selectNodes("//error/credit")[n].attributes.getNamedItem("unpay").nodeValue.ToString();
                            }
                            if (xmlinfo.selectNodes("//error/creditdate") != null && xmlinfo.selectNodes("//error/creditdate").length > 0)
                            {
                                for (int n = 0; n < xmlinfo.selectNodes("//error/creditdate").length; n++)
                                    err += xmlinfo.selectNodes("//error/creditdate")[n].attributes.getNamedItem("cname").nodeValue + xmlinfo.selectNodes("//error/creditdate")[n].attributes.getNamedItem("unpay").nodeValue.ToString();
                            }
                            throw new Exception(err);
                        }
                        var logSaveXE = "**EB_Log[TradeEffectiveBP-订单生效]：解析保存返回XML结束[" + DateTime.Now + "]*****************";
                        LogHelper.Logger(logSaveXE);
                        logSaveDte = DateTime.Now;
                        bool isVerify = true;
                        // GetVoucherData is called again with the same documents before
                        // VerifyVouch, which receives xmlinfo and a verify flag of true.
                        object[] objGet_Voouch = { xmlinfo, xmlsub, lNewID, delQueryData, returnMsg };
                        Interaction.CallByName(vr, "GetVoucherData", CallType.Method, objGet_Voouch);
                        

                        object[] objVerify = { xmlinfo, isVerify };
                        s = null;                        
                        s = (string)Interaction.CallByName(vr, "VerifyVouch", CallType.Method, objVerify);
                        logEndSave = "**EB_Log[TradeEffectiveBP-订单生效]：SA单张审核结束[" + DateTime.Now + "],用时[" + (DateTime.Now.Subtract(logSaveDte)).TotalSeconds + "秒]*****************";
                        LogHelper.Logger(logEndSave);
                        // Verify failures are reported like save failures, except that //err/list
                        // is not read here.
                        if (s != null && s != "")
                        {
                            string err = s;
                            if (xmlinfo.selectNodes("//error/credit") != null && xmlinfo.selectNodes("//error/credit").length > 0)
                            {
                                for (int n = 0; n < xmlinfo.selectNodes("//error/credit").length; n++)
                                    err += xmlinfo.selectNodes("//error/credit")[n].attributes.getNamedItem("cname").nodeValue + xmlinfo.selectNodes("//error/credit")[n].attributes.getNamedItem("unpay").nodeValue.ToString();
                            }
                            if (xmlinfo.selectNodes("//error/creditdate") != null && xmlinfo.selectNodes("//error/creditdate").length > 0)
                            {
                                for (int n = 0; n < xmlinfo.selectNodes("//error/creditdate").length; n++)
                                    err += xmlinfo.selectNodes("//error/creditdate")[n].attributes.getNamedItem("cname").nodeValue + xmlinfo.selectNodes("//error/creditdate")[n].attributes.getNamedItem("unpay").nodeValue.ToString();
                            }
                            throw new Exception(err);

                        }

                        var logAuditXE = "**EB_Log[TradeEffectiveBP-订单生效]：解析审核XML结束[" + DateTime.Now + "]*****************";
                        LogHelper.Logger(logAuditXE);
                        #endregion

                        // The saved voucher's id is read from the first z:row of xmlinfo.
                        // WriteBack reads the same id attribute and csocode from the document.
                        lNewID = xmlinfo.getElementsByTagName("z:row")[0].attributes.getNamedItem("id").text;

                        // The cast requires the autoID column to come back as a 64-bit integer;
                        // any other boxed type fails the cast and the trade.
                        dicBackSucces.Add((long)row["autoID"], xmlinfo);
                        #endregion
                        // WriteBack runs on saConn inside this trade's transaction, so the
                        // eb_trade update commits or rolls back with the voucher.
                        WriteBack((long)row["autoID"], xmlinfo, saConn, platformCode, row["tid"].ToString());

                        var logWriteBack = "**EB_Log[TradeEffectiveBP-订单生效]：回写结束[" + DateTime.Now + "]*****************";
                        LogHelper.Logger(logWriteBack);

                        saConn.CommitTrans();
                    }
                    catch (Exception eaa)
                    {
                        // Any exception for this trade rolls back its work, records the first
                        // message per tid, appends a line to the message text, adds one to
                        // EffectiveFCount and logs the stack trace. The loop then continues with
                        // the next trade.
                        saConn.RollbackTrans();
                        if (!dicErrLog.ContainsKey(row["tid"].ToString()))
                            dicErrLog.Add(row["tid"].ToString(), eaa.Message);
                        _errorMsg += row["tid"].ToString() + "生效错误 " + eaa.Message + "\n";
                        this.ObjParam.EffectiveFCount += 1;
                        LogHelper.Logger("["+DateTime.Now+"]订单生效错误："+eaa.Message+eaa.StackTrace);
                    }

                    ds.Dispose();
                }
                // Successes are counted only after the loop, from the dictionary of saved
                // vouchers.
                saConn.Close();
                this.ObjParam.EffectiveCount += dicBackSucces.Count;

                var logEndSa = "**EB_Log[TradeEffectiveBP-订单生效]：调用SA接口[" + DateTime.Now + "],用时[" + (DateTime.Now.Subtract(dtimeSaBegin)).TotalSeconds + "秒]*****************";
                LogHelper.Logger(logEndSa);
                // Error rows are written through the SqlConnection after all SA transactions have
                // ended, so they are kept whatever happened to the vouchers.
                if (dicErrLog.Count > 0)
                    WriteErrLog(dicErrLog, sqlconn);
                this.ObjParam.errMsg = _errorMsg;

                var logWriteErrLog = "**EB_Log[TradeEffectiveBP-订单生效]：回写错误日志结束[" + DateTime.Now + "]*****************";
                LogHelper.Logger(logWriteErrLog);

                DateTime dtimeEffeEnd = DateTime.Now;
                var tsEffeData = dtimeEffeEnd.Subtract(dtimeEffeBegin);
                var logEnd = "**EB_Log[TradeEffectiveBP-订单生效]：订单生效结束[" + DateTime.Now + "]，用时[" + tsEffeData.TotalSeconds + "]秒，生效成功订单数量：[" + this.ObjParam.EffectiveCount + "]*****************";
                LogHelper.Logger(logEnd);
                // Returns true even when some or all trades failed. Callers must read
                // EffectiveFCount and errMsg to see failures.
                return true;
            }
        }


        /// <summary>
        /// Returns null for a null or empty id list, or when only stored-value trades remain.
        /// Otherwise it returns three result sets: heads, lines and component rows. It applies the
        /// same stored-value split as the batch route, with the same updates, logs and
        /// EffectiveCount additions. Only the local tradeIDs copy is filtered; ObjParam.AutoIDList
        /// is left as it was. The split does not double-count, because this method is only reached
        /// when the batch block did not run.
        /// </summary>
        private System.Data.DataSet GetTrade(long shopID, ICollection<string> tradeIDs, SqlConnection sqlconn)
        {
             

            if (tradeIDs == null || tradeIDs.Count == 0)
            {
                return null;
            }

            string selSql = "";
            DataSet saveDs = null;


            #region 分离线下易联储值交易

            var yliPayAutoIDList = new List<string>();
            // The offline stored-value trades are marked Effective and logged here, outside any
            // transaction, before the order data is read.
            selSql = string.Format(@"select distinct autoid from eb_trade where isnull(iStoreType,0) = 2 and autoid in ({0})", string.Join(",", tradeIDs.ToArray()));
            saveDs = SqlDB.ExecuteDataSet(sqlconn, selSql);
            if (saveDs != null && saveDs.Tables[0].Rows.Count > 0)
            {
                yliPayAutoIDList = saveDs.Tables[0].AsEnumerable().Select(p => p["autoid"].ToString()).ToList();
                var tempAutoIDList = tradeIDs.Except(yliPayAutoIDList);
                tradeIDs = tempAutoIDList.ToList();
                this.ObjParam.EffectiveCount += yliPayAutoIDList.Count;

                SqlDB.ExecuteNonQuery(sqlconn, "update eb_trade set dEffectiveTime= getdate(), sysstatus=N'Effective' where autoID in (" + String.Join(",", yliPayAutoIDList.ToArray()) + ")");
                string logTableName = EBPubClass.CreateWellTableName("logtable", this.ObjParam.LoginInfo);
                string beginLogsql = "select autoid into  " + logTableName + " from eb_trade where autoID in (" + String.Join(",", yliPayAutoIDList.ToArray()) + ");";
                beginLogsql += "exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + logTableName + " ', '1', N'自提订单生效', '" + SqlText(this.ObjParam.LoginInfo.UserInfo.UserName) + "';";
                SqlDB.ExecuteNonQuery(sqlconn, beginLogsql);

            
            }
            #endregion 分离线下易联储值交易 end
            #region 分离线上储值交易

            if (tradeIDs.Count > 0)
            {
                // Prepaid trades are marked Shipped with isupload=1 here, but unlike the batch
                // route UploadAutoIDList is not updated.
                selSql = string.Format(@"select distinct autoid from eb_trade where isnull(bprepaid,0) = 1 and autoid in ({0})", string.Join(",", tradeIDs.ToArray()));
                saveDs = SqlDB.ExecuteDataSet(sqlconn, selSql);
                if (saveDs != null && saveDs.Tables[0].Rows.Count > 0)
                {
                    yliPayAutoIDList = saveDs.Tables[0].AsEnumerable().Select(p => p["autoid"].ToString()).ToList();
                    var tempAutoIDList = tradeIDs.Except(yliPayAutoIDList);
                    tradeIDs = tempAutoIDList.ToList();
                    this.ObjParam.EffectiveCount += yliPayAutoIDList.Count;

                    SqlDB.ExecuteNonQuery(sqlconn, "update eb_trade set dEffectiveTime= getdate(),isupload=1 , sysstatus=N'Shipped' where autoID in (" + String.Join(",", yliPayAutoIDList.ToArray()) + ")");
                    string logTableName = EBPubClass.CreateWellTableName("logtable", this.ObjParam.LoginInfo);
                    string beginLogsql = "select autoid into  " + logTableName + " from eb_trade where autoID in (" + String.Join(",", yliPayAutoIDList.ToArray()) + ");";
                    beginLogsql += "exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + logTableName + " ', '1', N'易联储值订单生效', '" + SqlText(this.ObjParam.LoginInfo.UserInfo.UserName) + "';";
                    SqlDB.ExecuteNonQuery(sqlconn, beginLogsql);
                }
            }
            #endregion 分离线上储值交易 end
            if (tradeIDs.Count == 0)
            {
                return null;
            }

            // All three queries skip held trades, trades that already have a csocode, and trades
            // of other shops, so rerunning only picks up trades without an order. Lines come from
            // EB_View_OrderList_neweb excluding cRefundState 3 and are ordered by parentid,
            // matching Do's cursor scan. Components join EB_OrderSub to Inventory for group type,
            // tax rate, sales unit rate and tracking flag.
            selSql = string.Format(@"select isnull(c.iCusTaxRate,0) as iCusTaxRate, c.ccusabbname,c.ccusname,s.cSOShowTempCode,ss.cssname,bf.iflowid ,t.* from eb_trade t left join Customer c on t.ccuscode = c.ccuscode LEFT JOIN SettleStyle ss ON ss.cSSCode=t.cSSCode left join EB_Shop s on s.oid = t.cshopid  left join SA_BizFlow bf on  bf.cbustype =s.cbustype and bf.cstcode =s.cSTCode  and toolbarname ='sa_17voucher' where t.isHold <> 1 and isnull(t.csocode,N'') = N'' and t.cshopid = '{0}' and t.autoID in ({1}) order by autoid;select t.created,o.* from eb_Trade t inner join EB_View_OrderList_neweb o on o.parentid = t.autoid where t.isHold <> 1 and isnull(t.csocode,N'') = N'' and t.cshopid = '{0}' and t.autoID in ({1}) and isnull(o.cRefundState,0) <> 3  order by parentid;select s.*,inv.cInvName,inv.cGroupCode, inv.cSAComUnitCode,u1.ichangrate as isachangrate, inv.iGroupType, isnull(inv.iTaxRate,0) as iTaxRate,inv.cSRPolicy,inv.bTrackSaleBill,inv.cComUnitCode from eb_Trade t inner join EB_View_OrderList_neweb o on o.parentid = t.autoid inner join EB_OrderSub s on o.autoid = s.parentid inner join Inventory inv on s.cinvcode = inv.cinvcode left join ComputationUnit as u1 ON inv.cSAComUnitCode = u1.cComunitCode where t.isHold <> 1 and isnull(t.csocode,N'') = N'' and t.cshopid = '{0}' and t.autoID in ({1}) and isnull(o.cRefundState,0) <> 3", shopID, string.Join(",", tradeIDs.ToArray()));

            DataSet result = SqlDB.ExecuteDataSet(sqlconn, selSql);

            return result;
             
        }

        /// <summary>
        /// Builds one eb_trade update per dictionary entry, setting Effective, cSOCode and cSOID
        /// from the first z:row of its document, plus one operation-log call per entry. The updates
        /// and logs then run as two batches on the given connection. An empty dictionary executes
        /// nothing.
        /// </summary>
        private void WriteBack(Dictionary<long, MSXML2.IXMLDOMDocument2> dicBack, ADODB.Connection conn)
        {
             
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
            System.Text.StringBuilder sbLog = new System.Text.StringBuilder();
            string id = "";
            string csocode = "";
            IXMLDOMNode xnode = null;
            foreach (long k in dicBack.Keys)
            {
                xnode = dicBack[k].getElementsByTagName("z:row")[0];
                id = xnode.attributes.getNamedItem("id").text;
                csocode = xnode.attributes.getNamedItem("csocode").text;
                sbSql.Append("update eb_trade set dEffectiveTime= getdate(), sysstatus=N'Effective',cSOCode=N'" + csocode + "',cSOID = " + id + " where autoID = " + k.ToString() + ";");
                string log = "exec EB_PROC_Operationlog  N'" + k.ToString() + "', 'null', N'null', '0', N'生效', '" + SqlText(this.ObjParam.LoginInfo.UserInfo.UserName) + "';";
                sbLog.Append(log);
            }

            if (sbSql.Length > 0)
            {
                conn.Execute(sbSql.ToString(), out _,-1);
                conn.Execute(sbLog.ToString(),out _ , -1);
            }
             
        }

        /// <summary>
        /// Marks one trade Effective with the new voucher id and code from the first z:row of the
        /// document. It then copies csocode again from so_somain through the stored cSOID, so the
        /// trade holds the code from the order table. Finally it logs the action with autoID and
        /// the quote-doubled tid. All three statements run as one batch on the caller's ADODB
        /// connection and transaction.
        /// </summary>
        private void WriteBack(long autoID, IXMLDOMDocument2 dom, ADODB.Connection conn, string ebPlat,string tid)
        {
             
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
            System.Text.StringBuilder sbLog = new System.Text.StringBuilder();
            string id = "";
            string csocode = "";
            IXMLDOMNode xnode = null;
            xnode = dom.getElementsByTagName("z:row")[0];
            id = xnode.attributes.getNamedItem("id").text;
            csocode = xnode.attributes.getNamedItem("csocode").text;
            sbSql.Append("update eb_trade set dEffectiveTime= getdate(), sysstatus=N'Effective',cSOCode=N'" + csocode + "',cSOID = " + id + "  where autoID = " + autoID.ToString() + ";");
            sbSql.Append("update eb_trade set cSOCode=so_somain.csocode from eb_trade left join so_somain on eb_trade.csoid=so_somain.id   where eb_trade.autoID = " + autoID.ToString() + ";");
            sbSql.Append("exec EB_PROC_Operationlog  N'" + autoID.ToString() + "', N'"+SqlText(tid)+ "', N'null', '0', N'生效', '" + SqlText(this.ObjParam.LoginInfo.UserInfo.UserName) + "';");
            if (sbSql.Length > 0)
            {
                conn.Execute(sbSql.ToString(), out _, -1);
            }
             
        }

        /// <summary>
        /// Builds one EB_ErrLog insert per entry with action 生效 and the current server time,
        /// doubling quotes in both tid and message. Nothing runs for an empty dictionary.
        /// </summary>
        private void WriteErrLog(Dictionary<string, string> dicErrLog, SqlConnection sqlconn)
        {
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
            foreach (string k in dicErrLog.Keys)
            {
                sbSql.Append("insert into EB_ErrLog (tid, cErrLog, cAction, time) values('" + SqlText(k) + "','" + SqlText(dicErrLog[k]) + "', '生效' , getdate());");
            }
            if (sbSql.Length > 0)
            {
                SqlDB.ExecuteNonQuery(sqlconn, sbSql.ToString());
            }
        }
        /// <summary>
        /// Returns an empty string when the demand class keyCode exists and its stop date is after
        /// sDate; a NULL stop date counts as 9999-12-31. Otherwise it creates the class through the
        /// common archive object with XML-escaped code and name and an empty stop date. Failures
        /// are returned as message text, never thrown. Callers treat any non-empty result as an
        /// error.
        /// </summary>
        private string CheckAddDemandArc(string keyCode, string keyName, string sDate, U8Login.clsLogin login)
        {
            string Err = "";
            try
            {
                string sSql = "SELECT cRClassCode from AA_RequirementClass where cRClassCode=N'" + SqlText(keyCode) + "' and isnull(dstopdate,'9999-12-31') > '"+sDate+"'";
                object isscode = SqlDB.ExecuteScalar(sSql);
                if (isscode != null && isscode != DBNull.Value) return Err;
                //否则，放到需求分类档案里
                IClsCommon  objCommonAA = new IClsCommonClass() ;
                string sBusObj = "",sElement="",Opera="";
                object loginObj = login;
                if(!objCommonAA.InitNew(ref loginObj)){
                    Err = "电商订单生效时初始化需求分类号保存失败！";
                    objCommonAA=null;
                    return Err;
                }
                //用needthis 不适用,dstopdate 这种取当前日期的赋值方式
                sBusObj="<aa_requirementclass>" +
                     "<crclasscode>" + System.Security.SecurityElement.Escape(keyCode) + "</crclasscode>" +
                     "<crclassname>" + System.Security.SecurityElement.Escape(keyName) + "</crclassname>" +
                     "<dstopdate></dstopdate></aa_requirementclass>";
                sElement = "aa_requirementclass";
                // Add receives the XML record and element name, and on failure the third argument
                // supplies the reason that is put into the message.
                if(!objCommonAA.Add(ref sBusObj,ref sElement,ref Opera)){
                    Err = "电商订单生效时需求分类号增加失败，错误原因:"+Opera;
                    objCommonAA = null;
                    return Err;
                }
                objCommonAA = null;
            }
            catch (Exception e)
            {
                Err = e.Message;
            }
            return Err;
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL string literal, for
        /// example O'Neil becomes O''Neil. null becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Accepts what long.TryParse accepts with default settings, for example "42", " 42" or
        /// "-7". Values such as "4.2", "" or ones beyond the long range are rejected.
        /// </summary>
        private static bool IsAutoID(string value)
        {
            long id;
            return long.TryParse(value, out id);
        }
    }
}
