/*
 * Confirms a list of e-commerce trades for one shop. Do checks ObjParam, reads the shop row from
 * EB_Shop, then takes one of two paths. The batch path is built around the stored procedure
 * eb_proc_TradeBatchConfirm_NewEB. The step-by-step path fills regions, warehouses, customers,
 * items, express companies, weights, voucher codes and custom fields through SQL on EB_Trade and
 * EB_Order. Each trade that fails a step is written to EB_ErrLog and dropped from
 * ObjParam.AutoIDList, so the list shrinks stage by stage. Survivors are stamped with confirmer,
 * time and sysStatus UnApprove, sometimes after promotion gift matching. blnNeedReSync lets the
 * EB_RefundDetails sync run at most once per call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using SelsaRo.U8.Framework.Login.UI;
using SelsaRo.U8.EB.BusinessDB;
using SelsaRo.U8.Framework.SecurityCommon;
using System.Web;
using System.Transactions;
using SelsaRo.U8.EB.SwitchCenter.ServiceClient;


namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 订单确认
    /// </summary>
    public class TradeConfirmBP
    {
        /// <summary>
        /// Backing field for the business parameters. Do reads ShopID, LoginInfo, User_Token,
        /// IsHandMatch and AutoIDList from it. Do also writes back: AutoIDList is replaced several
        /// times as trades drop out, and ConfirmCount is set from it. After Do, callers can
        /// therefore read the surviving ids and their count from the same object they passed in.
        /// </summary>
        private ObjParam _objParam = null;
        /// <summary>
        /// 业务参数
        /// </summary>
        public ObjParam ObjParam
        {
            get { return _objParam; }
            set { _objParam = value; }
        }

        /// <summary>
        /// Chooses who is recorded as the operator. When true, the bill maker is the shop's
        /// cOperator column. When false, it is the logged-in user's UserName. The value is used for
        /// confirmer stamps, operation logs and the batch procedure's coperator parameter.
        /// </summary>
        private bool _isSysRequest = false;

        public bool IsSysRequest
        {
            get { return _isSysRequest; }
            set { _isSysRequest = value; }
        }
        /// <summary>
        /// Returns false when the id list is empty, ShopID is not positive, an id is not numeric,
        /// or any exception reaches the main catch. Returns true otherwise, even when every trade
        /// drops out along the way. How many trades were confirmed must be read from
        /// ObjParam.ConfirmCount and AutoIDList, not from the return value. Example: 10 ids in, 3
        /// logged to EB_ErrLog for missing items, 7 confirmed; the result is true and AutoIDList
        /// holds those 7.
        /// </summary>
        public bool Do()
        {
            string logStr = "**EB_Log[TradeConfirmBP-订单确认]：订单确认开始[" + DateTime.Now.ToString()+"]，确认订单数量：["+this.ObjParam.AutoIDList.Count+"]******************";
            LogHelper.Logger(logStr);
            // Start time for the total duration written to the closing log line.
            DateTime dtBegin = DateTime.Now;

            string cBillMaker = "";
            string cBillMakerSql = "";
            // Set from the shop's bfenxiao column. On the step path it adds the check that every
            // trade has a customer. On the platform code "top" it adds a second item match that
            // ignores the SKU.
            bool blnIsFenxiao = false; //是否分销系统
            // Guards the EB_RefundDetails sync statement that appears in many branches. Each
            // branch runs the sync only while this is false and sets it to true afterwards. So at
            // most one sync runs per Do call, on whichever id set reaches that point first.
            bool blnNeedReSync = false;

            // Most statements in Do run on this one connection, including the readers. Each reader
            // is closed before the next command is sent. The using block disposes the connection
            // on every return, including the early returns inside the try.
            using (SqlConnection comConn = new SqlConnection(this.ObjParam.LoginInfo.ConnectionStringForNet))
            {
            comConn.Open();

            try
            {
                List<string> lstTradeList = null;
                List<string> lstTradeList2 = new List<string>();
                // Rejects the call before any write when there are no ids or no valid shop.
                // Callers see false and nothing in the database changes.
                if (this.ObjParam.AutoIDList == null || this.ObjParam.AutoIDList.Count == 0 || this.ObjParam.ShopID <= 0) return false;

                lstTradeList = this.ObjParam.AutoIDList;
                if (lstTradeList.Count == 0) return false;
                // Every id must parse as a long. One bad id, such as "12a" or null, rejects the
                // whole call with false. Several later statements join ids straight into IN (...)
                // lists, so the text must be numeric for that SQL to parse.
                foreach (string cTradeAutoId in lstTradeList)
                {
                    long nTradeAutoId;
                    if (cTradeAutoId == null || !long.TryParse(cTradeAutoId, out nTradeAutoId)) return false;
                }
                string cEBPlatform = "";
                bool blnSetExCo = false;
                // Loads the shop's operator, distribution flag, platform code and express-company
                // flag. isnull turns a NULL bfenxiao into 0, so it reads as false below.
                string sSql = "select top 1 cOperator,isnull(bfenxiao,0) as bfenxiao,cEBPlatform, bSetExpressCo from EB_Shop where oid = " + this.ObjParam.ShopID + ";";
                DataSet ds = SqlDB.ExecuteDataSet(comConn, sSql);
                // When no shop row exists, cBillMaker and cEBPlatform stay empty. The code then
                // falls through to the generic, non-platform branches further on.
                if (ds != null && ds.Tables != null && ds.Tables[0].Rows.Count > 0)
                {
                    if (this.IsSysRequest)
                    {
                        cBillMaker = ds.Tables[0].Rows[0]["cOperator"].ToString();
                    }
                    else
                    {
                        cBillMaker = this.ObjParam.LoginInfo.UserInfo.UserName;
                    }
                    cEBPlatform = ds.Tables[0].Rows[0]["cEBPlatform"].ToString();
                    blnSetExCo = Convert.ToBoolean(ds.Tables[0].Rows[0]["bSetExpressCo"]);
                    blnIsFenxiao = Convert.ToBoolean(ds.Tables[0].Rows[0]["bfenxiao"]);
                }
                ds.Dispose();
                // Doubles single quotes so the name can sit inside '...' literals in the SQL built
                // later. For example, ab'c becomes ab''c. The unescaped cBillMaker is kept for the
                // places where it travels as a SqlParameter instead.
                cBillMakerSql = (cBillMaker ?? "").Replace("'", "''");


                bool blnIsBatchConfirm = EBPubClass.GetAccInfo("bBatchConfirm", comConn);
                blnIsBatchConfirm = true;

                bool blnIsSplitPtoItems = EBPubClass.GetAccInfo("bSplitPtoItems", comConn); //ERP账套是否启用模型组货是否进行拆分
                blnIsSplitPtoItems = true;

                // For the platform code "udh", the account setting bUDHCodeRule switches batch
                // confirmation off. The trades then go through the step-by-step path below, which
                // also generates voucher codes per trade.
                if (cEBPlatform.ToLower() == "udh" )
                {
                    bool blnIsEBUdhUsePrePay = EBPubClass.GetAccInfo("bUDHCodeRule", comConn); //是否使用UDH平台的订单制单号
                    if (blnIsEBUdhUsePrePay)
                    {
                        blnIsBatchConfirm = false; //如果使用UDH平台的订单制单号，则不用EB的批量确认方式，必须使用系统确认的方式进行匹配确认 2016.09.23
                    }
                }


                // Batch path. The three random table names are handed to the confirm procedure as
                // output tables. sTradeTable is then read back to learn which trades the procedure
                // kept. This path returns true at its end and never reaches the step path or the
                // PTO and promotion stages after the catch.
                if (blnIsBatchConfirm)
                {
                    string sTradeTable = EBPubClass.CreateRanTableName("BatchTradeConfirm", this.ObjParam.LoginInfo);
                    string sPtoModelTable = EBPubClass.CreateRanTableName("PTO_sale_model", this.ObjParam.LoginInfo);
                    string sNoMatchItemTbl = EBPubClass.CreateRanTableName("noMatchItemTbl", this.ObjParam.LoginInfo);

                    // Builds a table holding the requested ids. Later joins read it through its
                    // autoid column, and each statement below limits itself to those trades by
                    // joining or IN-selecting from it.
                    string mainTable = EBPubClass.CreateTempBulkTablebyIdList(lstTradeList, "mainTable", comConn);

                    StringBuilder sqlStr = new StringBuilder();
                    // Resets the trades before the procedure runs: business type 1, bTradePosted
                    // 0, and ship mode ECDeliver for trades flagged is_sh_ship. The second
                    // statement gives any trade with no or zero package count one package. Both
                    // statements go to the server as one batch.
                    sqlStr.Append("update EB_Trade set ibiztype=1,bTradePosted=0,cShipMode =(case when is_sh_ship=1 then 'ECDeliver' else  cShipMode end )  from eb_trade t inner join " + mainTable + " tmp on tmp.autoid=t.autoid;");
                    //包裹数为空的订单默认设置1个包裹
                    sqlStr.Append("update EB_Trade set ipackagecnt=1 from eb_trade t inner join " + mainTable + " tmp on tmp.autoid=t.autoid and isnull(t.ipackagecnt,0)=0;");
                    SqlDB.ExecuteNonQuery(comConn, sqlStr.ToString());
                    sqlStr.Remove(0, sqlStr.Length);

                    // The "udh" platform clears bTradePosted to NULL for all listed trades. The
                    // next statement does the same for prepaid trades on any platform. Both run
                    // after the reset to 0, so for those trades NULL is what remains.
                    if (cEBPlatform.ToLower() == "udh")
                    {
                        sqlStr.Append("update EB_Trade set bTradePosted=null from eb_trade t inner join " + mainTable + " tmp on tmp.autoid=t.autoid;");
                        SqlDB.ExecuteNonQuery(comConn, sqlStr.ToString());
                        sqlStr.Remove(0, sqlStr.Length);
                    }

                    sqlStr.Append("update EB_Trade set bTradePosted=null from eb_trade t inner join " + mainTable + " tmp on tmp.autoid=t.autoid where isnull(t.bprepaid,0) =1;");
                    SqlDB.ExecuteNonQuery(comConn, sqlStr.ToString());
                    sqlStr.Remove(0, sqlStr.Length);

                    //增加日志前先保存一份
                    string sWherelogtable = EBPubClass.CreateWellTableName("logtable", this.ObjParam.LoginInfo);
                    // Copies the ids into a named log table first. EB_PROC_Operationlog receives a
                    // where-clause text that selects from that table, recording one "自动匹配"
                    // operation entry per trade with the escaped bill maker.
                    string sSqlLog = "select autoid into  " + sWherelogtable + " from eb_trade where autoID in (select autoid from " + mainTable + ");";
                    SqlDB.ExecuteNonQuery(comConn, sSqlLog);
                    sSqlLog = "exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + sWherelogtable + " ', '1', N'自动匹配', '" + cBillMakerSql + "'";
                    SqlDB.ExecuteNonQuery(comConn, sSqlLog);

                    // When this setting is true, confirmation is held back until the promotion
                    // gift stage below. When false, trades are stamped as confirmed right after
                    // the batch procedure.
                    bool bConfrimJoinPromo = EBPubClass.GetAccInfo("bConfrimJoinPromo", comConn);

                    //------批量确认开始
                    SqlCommand scommand = new SqlCommand();
                    scommand.Connection = comConn;
                    // A CommandTimeout of 0 lets the batch procedure run without a client-side
                    // time limit, since it may process many trades in one call.
                    scommand.CommandTimeout = 0;
                    scommand.CommandType = System.Data.CommandType.StoredProcedure;
                    scommand.CommandText = "eb_proc_TradeBatchConfirm_NewEB";
                    SqlParameter cTable = SqlDB.BuildInParameter("mainTable", SqlDbType.NVarChar, 4000, mainTable);
                    SqlParameter cbillmaker = SqlDB.BuildInParameter("coperator", SqlDbType.NVarChar, 128, cBillMaker);
                    SqlParameter cEbPlatform = SqlDB.BuildInParameter("cEBPlatform", SqlDbType.NVarChar, 128, cEBPlatform);
                    SqlParameter bSetExCo = SqlDB.BuildInParameter("bSetExpressCo", SqlDbType.NVarChar, 128, blnSetExCo);
                    SqlParameter ibFenxiao = SqlDB.BuildInParameter("isFenxiao", SqlDbType.NVarChar, 128, blnIsFenxiao);
                    SqlParameter pConfrimJoinPromo = SqlDB.BuildInParameter("bConfrimJoinPromo", SqlDbType.NVarChar, 128, bConfrimJoinPromo);
                    SqlParameter cShopID = SqlDB.BuildInParameter("shopId", SqlDbType.NVarChar, 128, this.ObjParam.ShopID);
                    SqlParameter tradeTable = SqlDB.BuildInParameter("tradeTable", SqlDbType.NVarChar, 100, sTradeTable);
                    SqlParameter ptoSaleTable = SqlDB.BuildInParameter("PTO_sale_model", SqlDbType.NVarChar, 100, sPtoModelTable);
                    SqlParameter noMatchItemTbl = SqlDB.BuildInParameter("noMatchItemTbl", SqlDbType.NVarChar, 100, sNoMatchItemTbl);

                    scommand.Parameters.Add(cTable);
                    scommand.Parameters.Add(cbillmaker);
                    scommand.Parameters.Add(cEbPlatform);
                    scommand.Parameters.Add(bSetExCo);
                    scommand.Parameters.Add(ibFenxiao);
                    scommand.Parameters.Add(pConfrimJoinPromo);
                    scommand.Parameters.Add(cShopID);
                    scommand.Parameters.Add(tradeTable);
                    scommand.Parameters.Add(ptoSaleTable);
                    scommand.Parameters.Add(noMatchItemTbl);
                    // Runs the batch confirmation. Afterwards sTradeTable holds the tid and autoid
                    // of every trade the procedure accepted. sPtoModelTable and sNoMatchItemTbl
                    // are filled for its own use and dropped at the end of this path.
                    scommand.ExecuteNonQuery();
                    //------批量确认结束

                    string sGroupTb = "Select distinct tid,autoid from " + sTradeTable + " ;";
                    lstTradeList2 = new List<string>();
                    // Reads back the accepted trades, and their autoids become the new working
                    // list. Example: 5 ids go in and the procedure writes 3 rows, so AutoIDList
                    // becomes those 3. If the table is empty, the list stays the new empty list.
                    DataSet ds1 = SqlDB.ExecuteDataSet(comConn, sGroupTb);
                    if (ds1 != null && ds1.Tables[0].Rows.Count > 0)
                    {
                        lstTradeList2 = EBPubClass.AsEnumerable(ds1.Tables[0]).ToList().Select(p => p["autoid"].ToString()).ToList();
                    }
                    lstTradeList = lstTradeList2;
                    ds1.Dispose();

                    this.ObjParam.AutoIDList = lstTradeList;
                    // A second id table for the accepted trades. Built even when the list is
                    // empty, because later statements and the final DropTable refer to its name.
                    string auditTempIds2 = EBPubClass.CreateTempBulkTablebyIdList(lstTradeList, "audit_tmpids", comConn);
                    if (lstTradeList.Count > 0)
                    {
                        // Maximum length per custom field column, used as the substring length
                        // when order data is copied into cDefine columns. A mapping whose
                        // cDefineKey is not listed here throws KeyNotFoundException. The outer
                        // catch then logs it and Do returns false.
                        Dictionary<string, int> cdefineLens = new Dictionary<string, int>();
                        cdefineLens.Add("cDefine1", 20);
                        cdefineLens.Add("cDefine2", 20);
                        cdefineLens.Add("cDefine3", 20);
                        cdefineLens.Add("cDefine10", 60);
                        cdefineLens.Add("cDefine11", 120);
                        cdefineLens.Add("cDefine12", 120);
                        cdefineLens.Add("cDefine13", 120);
                        cdefineLens.Add("cDefine14", 120);
                        cdefineLens.Add("cDefine8", 4);
                        cdefineLens.Add("cDefine9", 8);
                        string shopName = "";
                        // The shop name is inlined into the SQL as an N'...' literal, so its
                        // quotes are doubled. A missing shop leaves it as an empty string.
                        DataSet retds1 = SqlDB.ExecuteDataSet(comConn, "select cShopName from EB_Shop where oid = " + this.ObjParam.ShopID);
                        if (retds1 != null && retds1.Tables[0].Rows.Count > 0)
                        {
                            shopName = retds1.Tables[0].Rows[0]["cShopName"].ToString().Trim().Replace("'", "''");
                        }
                        retds1.Dispose();

                        // Each row of EB_OrderDefineMapping names a custom field column
                        // (cDefineKey) and a comma-separated list of trade fields (cOrderInfoKey).
                        // The rows are folded into one UPDATE statement with one SET clause per
                        // row.
                        string sql = "select cOrderInfoKey, cDefineKey from EB_OrderDefineMapping where bDefault = 0";
                        SqlDataReader dr = SqlDB.ExecuteReader(comConn, sql);
                        string execStr = "";
                        string stra = "";
                        if (dr.Read())
                        {
                            if (dr["cOrderInfoKey"].ToString().Trim() == "" || dr["cDefineKey"].ToString().Trim() == "")
                            {
                            }
                            else
                            {
                                stra = "";
                                execStr = "Update EB_Trade Set ";
                                // Example: cOrderInfoKey "tid,cshopname" for cDefine10 produces
                                // the text cDefine10 = substring((isnull(tid,'')+N'
                                // '+N'Shop'),0,60). All tokens except the last get a trailing +N'
                                // '+ separator; the last token closes the expression.
                                string[] array_ccodekey = dr["cOrderInfoKey"].ToString().Split(',');

                                    execStr = execStr + dr["cDefineKey"].ToString() + " = substring((";
                                    for (int i = 0; i < array_ccodekey.Length - 1; i++)
                                    {
                                        // Token translation. "type" (compared case-sensitively)
                                        // becomes the EB.tradetype enum name through
                                        // dbo.EB_GetEnumName. "cshopname" becomes the shop name
                                        // literal, and "isinvoice" becomes a CASE yielding 是 or 否.
                                        // "pay_time" becomes CONVERT style 20, which is yyyy-mm-dd
                                        // hh:mi:ss. Any other token is used as a column name
                                        // wrapped in isnull(...,'').
                                        if (array_ccodekey[i].ToString() == "type") stra = " dbo.EB_GetEnumName(N'EB.tradetype'," + array_ccodekey[i].ToString() + ") ";
                                        else if (array_ccodekey[i].ToString().ToLower() == "cshopname") stra = "N'" + shopName + "'";
                                        else if (array_ccodekey[i].ToString().ToLower() == "isinvoice") stra = " case isInvoice when 1 then '是' else '否' end ";
                                        else if (array_ccodekey[i].ToString().ToLower() == "pay_time") stra = "CONVERT(varchar," + array_ccodekey[i].ToString() + ", 20 ) ";
                                        else stra = "isnull(" + array_ccodekey[i].ToString() + ",'')";
                                        execStr = execStr + stra + "+N' '+";
                                    }
                                    if (array_ccodekey[array_ccodekey.Length - 1].ToString() == "type") stra = " dbo.EB_GetEnumName(N'EB.tradetype'," + array_ccodekey[array_ccodekey.Length - 1].ToString() + ") ";
                                    else if (array_ccodekey[array_ccodekey.Length - 1].ToString().ToLower() == "cshopname") stra = "N'" + shopName + "'";
                                    else if (array_ccodekey[array_ccodekey.Length - 1].ToString().ToLower() == "isinvoice") stra = " case isInvoice when 1 then '是' else '否' end ";
                                    else if (array_ccodekey[array_ccodekey.Length - 1].ToString().ToLower() == "pay_time") stra = "CONVERT(varchar," + array_ccodekey[array_ccodekey.Length - 1].ToString() + ", 20 ) ";
                                    else stra = "isnull(" + array_ccodekey[array_ccodekey.Length - 1].ToString() + ",'')";

                                    // Closes the substring with start 0 and the column's length
                                    // from cdefineLens. A comma is appended so the next mapping
                                    // row can add its own SET clause.
                                    execStr = execStr + stra + "),0," + cdefineLens[dr["cDefineKey"].ToString()] + "),";

                                // Each further mapping row is appended with the same translation,
                                // so one UPDATE sets all mapped columns at once.
                                while (dr.Read())
                                {
                                    array_ccodekey = dr["cOrderInfoKey"].ToString().Split(',');
                                        execStr = execStr + dr["cDefineKey"].ToString() + " = substring((";
                                        for (int i = 0; i < array_ccodekey.Length - 1; i++)
                                        {
                                            if (array_ccodekey[i].ToString() == "type") stra = " dbo.EB_GetEnumName(N'EB.tradetype'," + array_ccodekey[i].ToString() + ") ";
                                            else if (array_ccodekey[i].ToString().ToLower() == "cshopname") stra = "N'" + shopName + "'";
                                            else if (array_ccodekey[i].ToString().ToLower() == "isinvoice") stra = " case isInvoice when 1 then '是' else '否' end ";
                                            else if (array_ccodekey[i].ToString().ToLower() == "pay_time") stra = "CONVERT(varchar," + array_ccodekey[i].ToString() + ", 20 ) ";
                                            else stra = "isnull(" + array_ccodekey[i].ToString() + ",'')";
                                            execStr = execStr + stra + "+N' '+";
                                        }
                                        if (array_ccodekey[array_ccodekey.Length - 1].ToString() == "type") stra = " dbo.EB_GetEnumName(N'EB.tradetype'," + array_ccodekey[array_ccodekey.Length - 1].ToString() + ") ";
                                        else if (array_ccodekey[array_ccodekey.Length - 1].ToString().ToLower() == "cshopname") stra = "N'" + shopName + "'";
                                        else if (array_ccodekey[array_ccodekey.Length - 1].ToString().ToLower() == "isinvoice") stra = " case isInvoice when 1 then '是' else '否' end ";
                                        else if (array_ccodekey[array_ccodekey.Length - 1].ToString().ToLower() == "pay_time") stra = "CONVERT(varchar," + array_ccodekey[array_ccodekey.Length - 1].ToString() + ", 20 ) ";
                                        else stra = "isnull(" + array_ccodekey[array_ccodekey.Length - 1].ToString() + ",'')";
                                        execStr = execStr + stra + "),0," + cdefineLens[dr["cDefineKey"].ToString()] + "),";

                                }
                                // Drops the trailing comma left by the last SET clause before the
                                // WHERE is added.
                                execStr = execStr.Remove(execStr.Length - 1);

                                execStr = execStr + " where autoID in (select autoid from " + auditTempIds2 + ")";
                            }
                        }
                        // The reader must be closed before the UPDATE is executed on the same
                        // connection. An empty execStr means nothing was built and no statement
                        // runs.
                        dr.Close();
                        if (execStr.Length > 0) SqlDB.ExecuteNonQuery(comConn, execStr);

                    }


                    // When promotions do not join confirmation, the accepted trades are stamped
                    // right away with confirmer, time and sysStatus UnApprove. The refund sync
                    // then runs for them.
                    if (this.ObjParam.AutoIDList.Count  > 0) //确认成功订单数
                    {

                        if (!EBPubClass.GetAccInfo("bConfrimJoinPromo", comConn))
                        {
                            string execStrConfirm = "update EB_Trade Set cConfirmer = '" + cBillMakerSql + "',dConfirmTime = getdate(),sysStatus = N'UnApprove' where autoID in (select autoid from " + auditTempIds2 + ");";
                            SqlDB.ExecuteNonQuery(comConn, execStrConfirm);

                            if (!blnNeedReSync)
                            {
                                // Refund sync: copies item id, warehouse and free fields 1–10 from
                                // each trade's EB_Order line into the EB_RefundDetails of refunds
                                // for the same tid, matching lines by num_iid. Refund rows then
                                // point at the same matched items as the trade.
                                execStrConfirm = "update EB_RefundDetails set EB_RefundDetails.cItemOID=od.cItemID ,cwhcode =od.cWhCode ,cFree1=od.cFree1 ,cFree2=od.cFree2 ,cFree3=od.cFree3 ,cFree4=od.cFree4 ,cFree5=od.cFree5 ,cFree6=od.cFree6 ,cFree7=od.cFree7 ,cFree8=od.cFree8 ,cFree9=od.cFree9 ,cFree10=od.cFree10  from EB_RefundDetails re inner join EB_RefundOrder  ro on ro.AutoID =re.ParentID inner  join EB_Trade  eb  on eb.tid =ro.tid inner join EB_Order od on  od.parentID  =eb.autoID   and  od .num_iid = re.num_iid  where od.parentID in (select autoid from " + auditTempIds2 + ");";
                                SqlDB.ExecuteNonQuery(comConn, execStrConfirm);
                                blnNeedReSync = true;
                            }
                        }
                    }

                    //------插入促销匹配赠品开始
                    this.ObjParam.ConfirmCount = this.ObjParam.AutoIDList.Count;
                    // Promotion stage of the batch path. It runs only with accepted trades left
                    // and only when bConfrimJoinPromo is true. Its result may empty AutoIDList,
                    // and that blocks the PTO split and the final stamping.
                    if ( this.ObjParam.AutoIDList.Count > 0)
                    {

                        List<string> iPromoAutoIDList = new List<string>();
                        bool Promoresult = false;

                                string tmpTable = EBPubClass.CreateRanTableName("trade", this.ObjParam.LoginInfo); //促销用的单据表
                                string tmpPromoTable = EBPubClass.CreateRanTableName("tradePromotion", this.ObjParam.LoginInfo); //返回的促销行表
                                string tmpPromoAll = EBPubClass.CreateRanTableName("promoall", this.ObjParam.LoginInfo); //所有促销行明细表，用于计算满减时中间用的临时表


                                // Builds the promotion input table from trades that are not on
                                // hold and not prepaid. groupKey is each trade's own autoid as
                                // text, so every trade forms its own group for the merge
                                // calculation.
                                if (bConfrimJoinPromo)
                                {
                                    //trade数据生成
                                    string sql23 = "select autoid,cast(autoid as nvarchar(20)) as groupKey into " + tmpTable + " from eb_trade where isHold <> 1 and isnull(bprepaid,0)<>1 and autoid in (select autoid from " + auditTempIds2 + ")";
                                    SqlDB.ExecuteNonQuery(comConn, sql23);

                                    //----批量促销匹配过程开始
                                    SqlCommand ucommand = new SqlCommand();
                                    ucommand.Connection = comConn;
                                    ucommand.CommandTimeout = 0;
                                    ucommand.CommandType = System.Data.CommandType.StoredProcedure;
                                    ucommand.CommandText = "EB_PROC_PromotionMergeCalc";
                                    SqlParameter cTrade2 = SqlDB.BuildInParameter("tradeTemp", SqlDbType.NVarChar, 100, tmpTable);
                                    SqlParameter cPromoAll = SqlDB.BuildInParameter("tradePromotion", SqlDbType.NVarChar, 100, tmpPromoTable);
                                    SqlParameter bSingle = SqlDB.BuildInParameter("isSingle", SqlDbType.Bit, 1, SqlBoolean.True);
                                    SqlParameter cPromoAll2 = SqlDB.BuildInParameter("promoall", SqlDbType.NVarChar, 100, tmpPromoAll); //增加tmpPromoAll传参，用于满减计算
                                    // The procedure answers through this NVarChar(5) output.
                                    // "true" means promotion rows were produced, "none" means no
                                    // promotion applies, and anything else is treated as failure.
                                    SqlParameter bReturn = SqlDB.BuildOutParameter("Return", SqlDbType.NVarChar, 5);
                                    ucommand.Parameters.Clear();
                                    ucommand.Parameters.Add(bReturn);
                                    ucommand.Parameters.Add(cTrade2);
                                    ucommand.Parameters.Add(cPromoAll);
                                    ucommand.Parameters.Add(bSingle);
                                    ucommand.Parameters.Add(cPromoAll2);
                                    ucommand.ExecuteNonQuery();
                                    // Promotions found. The distinct groupKeys are read from the
                                    // result table, then the batch execute procedure is run to
                                    // write gift lines for the shop and account.
                                    if (bReturn.Value != null && bReturn.Value.ToString() == "true")
                                    {
                                        Promoresult = true;
                                        ucommand.CommandType = System.Data.CommandType.Text;
                                        ucommand.CommandText = "select distinct groupKey from " + tmpPromoTable;
                                        DataSet groupds = new DataSet();
                                        SqlDataAdapter groupsda = new SqlDataAdapter(ucommand);
                                        groupsda.Fill(groupds, "ds");
                                        foreach (DataRow row in groupds.Tables[0].Rows)
                                        {
                                            iPromoAutoIDList.Add(row["groupKey"].ToString());
                                        }
                                        groupds.Dispose();
                                        groupsda.Dispose();
                                        if (Promoresult)
                                        {
                                            SqlCommand tcommand = new SqlCommand();
                                            tcommand.Connection = comConn;
                                            tcommand.CommandType = System.Data.CommandType.StoredProcedure;
                                            // Applies the promotion rows in tmpPromoTable to the
                                            // trades for this shop and account. It answers "true",
                                            // "none" or something else through its output
                                            // parameter, in the same style as the calculation
                                            // step.
                                            tcommand.CommandText = "EB_PROC_PromotionExcuteBatchForConfirm";
                                            SqlParameter cshopid = SqlDB.BuildInParameter("cshopid", SqlDbType.NVarChar, 50, this.ObjParam.ShopID.ToString());
                                            SqlParameter cTable2 = SqlDB.BuildInParameter("cTable", SqlDbType.NVarChar, 100, tmpPromoTable);
                                            SqlParameter cAcc_Id = SqlDB.BuildInParameter("cAcc_Id", SqlDbType.NVarChar, 10, this.ObjParam.LoginInfo.UserInfo.AccID);
                                            SqlParameter retoutbx2 = SqlDB.BuildOutParameter("Return", SqlDbType.NVarChar, 5);
                                            tcommand.Parameters.Clear();
                                            tcommand.Parameters.Add(retoutbx2);
                                            tcommand.Parameters.Add(cshopid);
                                            tcommand.Parameters.Add(cTable2);
                                            tcommand.Parameters.Add(cAcc_Id);
                                            tcommand.ExecuteNonQuery();

                                            // Gift lines were added. The refund sync runs if not
                                            // done yet, and ConfirmCount is refreshed from the
                                            // current list.
                                            if (retoutbx2.Value != null && retoutbx2.Value.ToString() == "true")
                                            {
                                                if (!blnNeedReSync)
                                                {
                                                    string execStrConfirm = "update EB_RefundDetails set EB_RefundDetails.cItemOID=od.cItemID ,cwhcode =od.cWhCode ,cFree1=od.cFree1 ,cFree2=od.cFree2 ,cFree3=od.cFree3 ,cFree4=od.cFree4 ,cFree5=od.cFree5 ,cFree6=od.cFree6 ,cFree7=od.cFree7 ,cFree8=od.cFree8 ,cFree9=od.cFree9 ,cFree10=od.cFree10  from EB_RefundDetails re inner join EB_RefundOrder  ro on ro.AutoID =re.ParentID inner  join EB_Trade  eb  on eb.tid =ro.tid inner join EB_Order od on  od.parentID  =eb.autoID   and  od .num_iid = re.num_iid  where od.parentID in (select autoid from " + auditTempIds2 + ");";
                                                    SqlDB.ExecuteNonQuery(comConn, execStrConfirm);
                                                    blnNeedReSync = true;
                                                }
                                                this.ObjParam.ConfirmCount = this.ObjParam.AutoIDList.Count; //重新获取
                                            }
                                            else if (retoutbx2.Value != null && retoutbx2.Value.ToString() == "none")
                                            {
                                                //在里面开一个新事务
                                                SqlTransaction trans = comConn.BeginTransaction();
                                                try
                                                {
                                                    SqlCommand sqlcommand = new SqlCommand();
                                                    sqlcommand.Connection = comConn;
                                                    sqlcommand.Transaction = trans;
                                                    sqlcommand.CommandTimeout = 0;
                                                    sqlcommand.CommandType = System.Data.CommandType.Text;
                                                    // The self-assigning update changes no data. It only
                                                    // counts listed trades that are still UnApprove, not
                                                    // closed and not held, and locks them within the
                                                    // transaction. A count of 0 means the trades changed
                                                    // meanwhile, so an error row is logged for each
                                                    // listed trade.
                                                    sqlcommand.CommandText = "update eb_trade set trade_memo = trade_memo where autoid in (select autoid from " + auditTempIds2 + ")  and sysstatus = N'UnApprove' and isClosed <> 1 and isHold <> 1";
                                                    if (sqlcommand.ExecuteNonQuery() == 0)
                                                    {
                                                        sqlcommand.CommandType = System.Data.CommandType.Text;
                                                        sqlcommand.CommandText = "insert into EB_ErrLog (tid, cErrLog, cAction, time) select tid,N'订单已被修改或删除，增加线下赠品失败',N'自动匹配',getdate() from eb_trade where autoid  in (select autoid from " + auditTempIds2 + ")";
                                                        sqlcommand.ExecuteNonQuery();
                                                    }
                                                    trans.Commit();
                                                }
                                                catch (SqlException sexc)
                                                {
                                                    // On a SQL error the transaction is undone. Each
                                                    // trade in sTradeTable gets an error row, with
                                                    // quotes removed from the message so it fits the
                                                    // literal. Do then returns false and skips all later
                                                    // stages.
                                                    trans.Rollback();
                                                    trans = null;
                                                    SqlDB.ExecuteNonQuery(comConn,"insert into EB_ErrLog (tid, cErrLog, cAction, time) select b.tid,N'增加线下促销赠品行失败导致匹配不成功 " + sexc.Message.Replace("'","")+ "',N'自动匹配',getdate() from " + sTradeTable +" a inner join eb_trade b on a.autoid = b.autoid");
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                // Execution failed. Every accepted trade is logged
                                                // to EB_ErrLog, the two working tables are dropped,
                                                // and the list is emptied. No trade is confirmed by
                                                // this call.
                                                SqlDB.ExecuteNonQuery(comConn,"insert into EB_ErrLog (tid, cErrLog, cAction, time) select b.tid,N'批量匹配促销赠品失败导致匹配不成功',N'自动匹配',getdate() from " + sTradeTable + " a inner join eb_trade b on a.autoid = b.autoid");
                                                EBPubClass.DropTable(sTradeTable, null, comConn);
                                                EBPubClass.DropTable(tmpPromoTable, null, comConn);
                                                this.ObjParam.AutoIDList = new List<string>();
                                                this.ObjParam.ConfirmCount = this.ObjParam.AutoIDList.Count;
                                            }
                                            //------增加促销赠品结束
                                        }
                                    }
                                    else if (bReturn.Value != null && bReturn.Value.ToString() == "none")
                                    {
                                        // No promotion applies. Trades go on to confirmation
                                        // unchanged, after the refund sync if it has not run yet.
                                        Promoresult = false;
                                        if (!blnNeedReSync)
                                        {
                                            string execStrConfirm = "update EB_RefundDetails set EB_RefundDetails.cItemOID=od.cItemID ,cwhcode =od.cWhCode ,cFree1=od.cFree1 ,cFree2=od.cFree2 ,cFree3=od.cFree3 ,cFree4=od.cFree4 ,cFree5=od.cFree5 ,cFree6=od.cFree6 ,cFree7=od.cFree7 ,cFree8=od.cFree8 ,cFree9=od.cFree9 ,cFree10=od.cFree10  from EB_RefundDetails re inner join EB_RefundOrder  ro on ro.AutoID =re.ParentID inner  join EB_Trade  eb  on eb.tid =ro.tid inner join EB_Order od on  od.parentID  =eb.autoID   and  od .num_iid = re.num_iid   where od.parentID in (select autoid from " + auditTempIds2 + ");";
                                            SqlDB.ExecuteNonQuery(comConn, execStrConfirm);
                                            blnNeedReSync = true;
                                        }
                                        this.ObjParam.ConfirmCount = this.ObjParam.AutoIDList.Count; //重新获取
                                    }
                                    else
                                    {
                                        // The calculation itself failed. All accepted trades are
                                        // logged and the list is emptied, so the final stamping
                                        // below touches no trade.
                                        SqlDB.ExecuteNonQuery(comConn, "insert into EB_ErrLog (tid, cErrLog, cAction, time) select b.tid,N'批量匹配促销赠品失败导致匹配不成功',N'自动匹配',getdate() from " + sTradeTable + " a inner join eb_trade b on a.autoid = b.autoid");
                                        this.ObjParam.AutoIDList = new List<string>();
                                        this.ObjParam.ConfirmCount = this.ObjParam.AutoIDList.Count; //重新获取
                                    }
                                    //----批量促销匹配过程结束

                                }

                        //需要进行分货进行部分发货订单生成处理
                        if (this.ObjParam.AutoIDList.Count > 0)
                        {
                            // PTO split. Trades whose PTO child items SplitPtoItems handles are
                            // removed from confirmation here. The remaining trades get
                            // pre-delivery dates and refund matching.
                            if (blnIsSplitPtoItems)
                            {
                                //20161019  拆分PTO子件订单明细，进行独立发货控制、生成、匹配
                                List<string> aPtoTidList = EBPubClass.SplitPtoItems(this.ObjParam.AutoIDList, _objParam.User_Token, comConn, false);

                                if (aPtoTidList != null && aPtoTidList.Count > 0)
                                {
                                    //先清除原有订单行
                                    SqlDB.ExecuteNonQuery(comConn, "delete from EB_OrderSub where iTradeID in (" + String.Join(",", aPtoTidList.ToArray<string>()) + ")");
                                    List<string> noPtoTidList = this.ObjParam.AutoIDList.Except(aPtoTidList).ToList();
                                    this.ObjParam.AutoIDList = noPtoTidList;
                                }
                                if (this.ObjParam.AutoIDList.Count > 0)
                                {
                                    string ptoTempIds = EBPubClass.CreateTempBulkTablebyIdList(this.ObjParam.AutoIDList, "tmpids", comConn);

                                    // Sets each sub-line's dpremodate to today plus the
                                    // inventory's iInvAdvance days, or NULL when that is 0 or
                                    // missing. Example: iInvAdvance 3 gives now + 3 days.
                                    SqlDB.ExecuteNonQuery(comConn, "update eb_ordersub set dpremodate = (case isnull(i.iInvAdvance,0) when 0 then null else dateadd(day, isnull(i.iInvAdvance,0),getdate()) end) from eb_ordersub s inner join inventory i on s.cinvcode = i.cinvcode and s.itradeid in (select autoid from " + ptoTempIds + ")");

                                    if (!blnNeedReSync)
                                    {
                                        SqlDB.ExecuteNonQuery(comConn, "update EB_RefundDetails set EB_RefundDetails.cItemOID=od.cItemID ,cwhcode =od.cWhCode ,cFree1=od.cFree1 ,cFree2=od.cFree2 ,cFree3=od.cFree3 ,cFree4=od.cFree4 ,cFree5=od.cFree5 ,cFree6=od.cFree6 ,cFree7=od.cFree7 ,cFree8=od.cFree8 ,cFree9=od.cFree9 ,cFree10=od.cFree10  from EB_RefundDetails re inner join EB_RefundOrder  ro on ro.AutoID =re.ParentID inner  join EB_Trade  eb  on eb.tid =ro.tid inner join EB_Order od on  od.parentID  =eb.autoID   and  od .num_iid = re.num_iid  where od.parentID in (select autoid from " + ptoTempIds + ");");
                                        blnNeedReSync = true;
                                    }

                                    // Finds refunds whose details match these trades' lines by tid
                                    // and num_iid. Those refunds are handed to
                                    // MatchPtoChildItemsForRefundOrder so their PTO child items
                                    // are matched too.
                                    string cPToDealStr = "Select distinct re.parentid from EB_RefundDetails re inner join EB_RefundOrder  ro on ro.AutoID =re.ParentID inner  join EB_Trade  eb  on eb.tid =ro.tid inner join EB_Order od on  od.parentID  =eb.autoID   and  od .num_iid = re.num_iid  where od.parentID in (select autoid from " + ptoTempIds + ")";
                                    List<string> cPToTidList = new List<string>();
                                    SqlDataReader drPTo = SqlDB.ExecuteReader(comConn, cPToDealStr);
                                    while (drPTo.Read())
                                    {
                                        cPToTidList.Add(drPTo["parentid"].ToString());
                                    }
                                    drPTo.Close();
                                    drPTo.Dispose();
                                    if (cPToTidList.Count > 0) EBPubClass.MatchPtoChildItemsForRefundOrder(cPToTidList, this.ObjParam.LoginInfo, comConn);

                                    EBPubClass.DropTable(ptoTempIds, null, comConn);
                                }
                            }
                        }

                        // Final confirmation of the batch path. It stamps every trade still in the
                        // list, whether or not promotions ran. Trades already stamped earlier get
                        // their confirmer and time written again.
                        string auditTempIds = EBPubClass.CreateTempBulkTablebyIdList(this.ObjParam.AutoIDList, "audit_tmpids", comConn);

                        string execStrConfirm2 = "update EB_Trade Set cConfirmer = '" + cBillMakerSql + "',dConfirmTime = getdate(),sysStatus = N'UnApprove' where autoID in (select  autoid from " + auditTempIds + ");";
                        SqlDB.ExecuteNonQuery(comConn, execStrConfirm2);
                        if (!blnNeedReSync)
                        {
                            execStrConfirm2 = "update EB_RefundDetails set EB_RefundDetails.cItemOID=od.cItemID ,cwhcode =od.cWhCode ,cFree1=od.cFree1 ,cFree2=od.cFree2 ,cFree3=od.cFree3 ,cFree4=od.cFree4 ,cFree5=od.cFree5 ,cFree6=od.cFree6 ,cFree7=od.cFree7 ,cFree8=od.cFree8 ,cFree9=od.cFree9 ,cFree10=od.cFree10  from EB_RefundDetails re inner join EB_RefundOrder  ro on ro.AutoID =re.ParentID inner  join EB_Trade  eb  on eb.tid =ro.tid inner join EB_Order od on  od.parentID  =eb.autoID   and  od .num_iid = re.num_iid  where od.parentID in (select  autoid from " + auditTempIds + ");";
                            SqlDB.ExecuteNonQuery(comConn, execStrConfirm2);
                            blnNeedReSync = true;
                        }
                        // Drops every working table of the batch path. DropTable is called with
                        // each name even when an earlier branch has already dropped it.
                        EBPubClass.DropTable(auditTempIds, null, comConn);
                        EBPubClass.DropTable(mainTable, null, comConn);
                        EBPubClass.DropTable(sTradeTable, null, comConn);
                        EBPubClass.DropTable(tmpPromoTable, null, comConn);
                        EBPubClass.DropTable(sPtoModelTable, null, comConn);
                        EBPubClass.DropTable(sNoMatchItemTbl, null, comConn);
                        EBPubClass.DropTable(auditTempIds2, null, comConn);
                    }

                    // Ends the batch path with true, whatever the number of trades confirmed.
                    return true;
                }

                //单笔确认处理
                //=========更新地区ID 2016.04.21
                string testOperSql = "";
                // Step-by-step path. Every statement below limits itself to the trades in this id
                // table until it is rebuilt from the narrowed list.
                string ebTempIds = EBPubClass.CreateTempBulkTablebyIdList(lstTradeList, "autoidtbl", comConn);

                //清除换行及制表符
                testOperSql = "update eb_trade  set  seller_memo=replace(seller_memo,char(10),''),buyer_message=replace(buyer_message,char(10),''),receiver_address=replace(receiver_address,char(10),'')  from eb_trade a  where a.autoID in ( select autoid  from  " + ebTempIds + ");";
                testOperSql += "update eb_trade  set seller_memo=replace(seller_memo,char(13),''),buyer_message=replace(buyer_message,char(13),''),receiver_address=replace(receiver_address,char(13),'')  from eb_trade a  where a.autoID in ( select autoid  from  " + ebTempIds + ");";
                testOperSql += "update eb_trade  set seller_memo=replace(seller_memo,char(9),''),buyer_message=replace(buyer_message,char(9),''),receiver_address=replace(receiver_address,char(9),'')  from eb_trade a  where a.autoID in ( select autoid  from  " + ebTempIds + ");";
                SqlDB.ExecuteNonQuery(comConn, testOperSql);

                // Province code from hr_ct007 level 0, matched with LIKE in both directions. The
                // trade's state with 省 stripped is tried against the short name, and the other way
                // round. Example: state "X省" matches a row whose short name is "X". Only trades
                // with an empty cProvinceID are touched.
                testOperSql = "update eb_trade set cProvinceID = b.ccodeID from eb_trade a inner join hr_ct007 b on (a.receiver_state like N'%' + b.vsimplename + N'%' or b.vsimplename like N'%' + replace(a.receiver_state,N'省',N'') + N'%') and ilevels = 0 and isnull(a.receiver_state,N'') <> N'' where a.autoID in (select autoid  from  " + ebTempIds + ") and isnull(cProvinceID,'') = ''";
                SqlDB.ExecuteNonQuery(comConn, testOperSql);
                // City code from level 1 under the matched province, with 市 stripped from the city
                // text. The four municipalities are excluded here because their city comes from
                // the district in the next statement.
                testOperSql = "update eb_trade set cCityID = b.ccodeID from eb_trade a inner join hr_ct007 b on (a.receiver_city like N'%' + b.vsimplename + N'%' or b.vsimplename like N'%' +  replace(a.receiver_city,N'市',N'') + N'%') and ilevels = 1 and isnull(a.receiver_city,N'') <> N'' and a.cProvinceID = b.cpcodeID where a.autoID in (select autoid  from  " + ebTempIds + ")  and replace(a.receiver_city,N'市',N'') not in (N'北京',N'天津',N'上海',N'重庆')  and isnull(cCityID,'') = ''";
                SqlDB.ExecuteNonQuery(comConn, testOperSql);
                // For the four municipalities, the district text is matched against level-1 rows
                // under the province to fill the city code.
                testOperSql = "update eb_trade set cCityID = b.ccodeID from eb_trade a inner join hr_ct007 b on (a.receiver_district like N'%' + b.vsimplename + N'%' or b.vsimplename like N'%' +  receiver_district + N'%') and ilevels = 1 and isnull(a.receiver_district,N'') <> N'' and a.cProvinceID = b.cpcodeID where a.autoID in (select autoid  from  " + ebTempIds + ")  and replace(a.receiver_city,N'市',N'') in (N'北京',N'天津',N'上海',N'重庆')  and isnull(cCityID,'') = ''";
                SqlDB.ExecuteNonQuery(comConn, testOperSql);
                // County code from level 2 under the matched city. For the municipalities, the
                // next statement copies the city code into an empty county code.
                testOperSql = "update eb_trade set cContyID = b.ccodeID from eb_trade a inner join hr_ct007 b on (a.receiver_district like N'%' + b.vsimplename + N'%' or b.vsimplename like N'%' + a.receiver_district + N'%') and ilevels = 2 and isnull(a.receiver_district,N'') <> N'' and a.cCityID = b.cpcodeID where a.autoID in (select autoid  from  " + ebTempIds + ") and isnull(cContyID,'') = ''";
                SqlDB.ExecuteNonQuery(comConn, testOperSql);
                testOperSql = "update eb_trade set cContyID = cCityID from eb_trade  where autoID in (select autoid  from  " + ebTempIds + ") and replace(receiver_city,N'市',N'') in (N'北京',N'天津',N'上海',N'重庆') and isnull(cContyID,'') = ''";
                SqlDB.ExecuteNonQuery(comConn, testOperSql);

                //-------填入仓库 cstorecode 调用后台过程取责任仓库（仅非预付下为空时取），再更新EB_Order中此列值

                string tempWhcodeTable = EBPubClass.CreateRanTableName("SetWhCode", this.ObjParam.LoginInfo);
                // Drops any table with the same name first, so the create below does not fail on a
                // leftover.
                EBPubClass.DropTable(tempWhcodeTable, null, comConn);
                testOperSql = "create table " + tempWhcodeTable +
                "( [Autoid] bigint null,[cProvinceID] nvarchar(30) null,[cCityID] nvarchar(30) null,[cContyID] nvarchar(30) null,[cWhCode] nvarchar(20) null,[cstoreCode] nvarchar(20) null)";
                SqlDB.ExecuteNonQuery(comConn, testOperSql);

                // Only non-prepaid trades shipped as EnterpriseDeliver get a warehouse lookup row,
                // carrying their region codes and store code.
                testOperSql = "insert into " + tempWhcodeTable + "(Autoid,cProvinceID,cCityID,cContyID,cstoreCode) select autoid,cProvinceID,cCityID,cContyID,cstoreCode from EB_Trade where autoID in (select autoid  from  " + ebTempIds + ")  and isnull(bprepaid,0)=0 and cShipMode = 'EnterpriseDeliver' ";
                SqlDB.ExecuteNonQuery(comConn, testOperSql);

                // Warehouse resolution order: first the warehouse of the trade's store in
                // EB_Store, then any non-empty warehouse on one of its EB_Order lines, then
                // EB_PROC_GetWhByEBOrder by ship-to region. Each later step fills only rows still
                // empty.
                testOperSql = "update   " + tempWhcodeTable + " set cWhCode = B.cwhcode  from  " + tempWhcodeTable + " A   inner join  EB_Store B on  a.cstorecode =B.cstorecode   and a.cstorecode is not null ";
                SqlDB.ExecuteNonQuery(comConn, testOperSql);

                //用eb_order的WhCode修正
                testOperSql = "update " + tempWhcodeTable + "  set cWhcode = OD.cwhcode from   " + tempWhcodeTable + " main  left join EB_Order  OD on  OD.parentID =main.autoID   where   isnull(OD.cWhCode,'') <> '' and isnull(main.cwhcode,'') = ''  ";
                SqlDB.ExecuteNonQuery(comConn, testOperSql);

                //用实际发货地区匹配仓库
                SqlCommand goodSchmcommand = new SqlCommand();
                goodSchmcommand.Connection = comConn;
                goodSchmcommand.CommandTimeout = 0;
                goodSchmcommand.CommandType = System.Data.CommandType.StoredProcedure;
                goodSchmcommand.CommandText = "EB_PROC_GetWhByEBOrder";
                SqlParameter cGoodSchame = SqlDB.BuildInParameter("tmpTableName", SqlDbType.NVarChar, 128, tempWhcodeTable);
                goodSchmcommand.Parameters.Add(cGoodSchame);
                goodSchmcommand.ExecuteNonQuery();

                // Back-fills the store code from the warehouse found, for rows that had no store
                // code.
                testOperSql = "update   " + tempWhcodeTable + " set cstorecode = B.cstorecode  from  " + tempWhcodeTable + " A   inner join  EB_Store B on  a.cWhCode =B.cWhCode   and a.cstorecode is  null ";
                SqlDB.ExecuteNonQuery(comConn, testOperSql);

                //再刷新一次Order 2016.11.12

                testOperSql = "update EB_Order set cWhCode = b.cWhCode from EB_Order a inner join eb_trade on a.parentid=eb_trade.autoid inner join " + tempWhcodeTable + " b on a.parentid = b.autoid where isnull(b.cWhCode,'') <> '' and isnull(a.cwhcode,'') = '' and isnull(a.isPostFee,0) = 0 and isnull(a.isDiscount,0) = 0 and isnull(a.isEBPlatDiscount,0) = 0 and isnull(eb_trade.bPrePaid,0)<>1 and a.parentid in (select autoid  from  " + ebTempIds + ")";
                // Copies the resolved warehouse onto order lines that have none. Postage, discount
                // and platform-discount lines and prepaid trades are left out.
                SqlDB.ExecuteNonQuery(comConn, testOperSql);

                // Except for "udh" shops: with no applier nickname, the customer comes from the
                // matched store or else the shop. Store code and type come from the matched store
                // when it has one.
                if (cEBPlatform.ToLower() != "udh")
                {
                    //先根据店铺对应客户进行初步客户匹配，再根据收货人昵称或分销商昵称进行对应客户加强匹配，并写入客户+业务员信息
                    testOperSql = " update EB_Trade  set cCusCode = (case when  isnull(applier_nick,'')=''    then      (case when isnull(c.ccuscode,'')='' then  s.ccuscode else c.ccuscode end )       else a.cCusCode end )  , cStoreCode=(case when isnull(c.cStoreCode,'')='' then a.cstorecode else c.cStoreCode end ) , iStoreType =(case when isnull(c.cStoreCode,'')='' then a.istoretype else  c.iStoreType end )  from EB_Trade a    inner join " + tempWhcodeTable + " b on a.autoid = b.autoid  and isnull(a.bPrePaid,0)<>1 inner join eb_Shop S on S.oid =a.cshopid      left join EB_Store c on c.cStoreCode =b.cstoreCode     and a.autoid in (select autoid  from  " + ebTempIds + ")";
                    SqlDB.ExecuteNonQuery(comConn, testOperSql);
                }
                testOperSql = " update EB_Trade  set isPickSelf =w.bshop   from EB_Trade a     inner join (select top 1 parentID,cWhCode from eb_order where isnull(cWhCode,'') <>'' )  c  on a.autoid =c.parentID  and isnull(a.bPrePaid,0)<>1    left join Warehouse   w on w.cwhcode =c.cWhCode       inner join " + tempWhcodeTable + " b on a.autoid = b.autoid      and a.autoid in (select autoid  from  " + ebTempIds + ")  ";
                SqlDB.ExecuteNonQuery(comConn, testOperSql);

                EBPubClass.DropTable(tempWhcodeTable, null, comConn);

                // A trade still without a customer takes the shop's customer, but only when it has
                // no applier nickname and the shop is not "udh".
                testOperSql = "Update EB_Trade set cCusCode =b.cCusCode from EB_Trade a inner join EB_Shop b on b.OID = a.cShopID and isnull(applier_nick,'')=''   where a.autoID in (select autoid  from  " + ebTempIds + ") and isnull(a.cCusCode,N'') = N'' and b.cebplatform<>'udh';";
                SqlDB.ExecuteNonQuery(comConn, testOperSql);
                // Salesperson from the shop (kept as-is for "udh") and department from the shop.
                // Only trades that already have a customer are updated.
                testOperSql = "Update EB_Trade set cPersonCode = (case when b.cebplatform<>'udh' then  b.cPersonCode else  a.cPersonCode end) ,cdepcode =b.cdepcode from EB_Trade a inner join EB_Shop b on b.OID = a.cShopID where a.autoID in (select autoid  from  " + ebTempIds + ") and isnull(a.cCusCode,N'') <> N'';";
                SqlDB.ExecuteNonQuery(comConn, testOperSql);

                // Trades without a sale type take business type, department, sale type, and (when
                // empty) dispatch code and ship mode from the shop. The second statement fills an
                // empty salesperson.
                testOperSql = "Update EB_Trade set cBusType=b.cBusType,cDepCode = b.cDepCode,cSTCode = b.cSTCode,cSSCode = (case isnull(a.cSSCode,'') when '' then b.cSSCode else a.cSSCode end),cShipMode = (case when isnull(a.cshipmode,'') = '' then b.cShipMode else a.cshipmode end)  from EB_Trade a inner join EB_Shop b on b.OID = a.cShopID where a.autoID in (select autoid  from  " + ebTempIds + ") and isnull(a.cSTCode,N'') = N'';";
                testOperSql = testOperSql + "Update EB_Trade set cPersonCode = b.cPersonCode from EB_Trade a inner join EB_Shop b on b.OID = a.cShopID where a.autoID in (select autoid  from  " + ebTempIds + ") and isnull(a.cSTCode,N'') = N'' and isnull(a.cPersonCode,N'') = N'';";
                SqlDB.ExecuteNonQuery(comConn, testOperSql);

                // Platform-specific customer. "udh" uses buyer_nick for empty customers. "yilian"
                // uses applier_nick and then the customer's cCusPPerson as salesperson. Other
                // platforms look up eb_distributor by applier nickname and shop.
                if (cEBPlatform.ToLower() == "udh")
                {
                    testOperSql = "update eb_trade set cCusCode = buyer_nick from eb_trade where isnull(ccuscode,'') = '' and autoID in (select autoid  from  " + ebTempIds + ")";
                }
                else if (cEBPlatform.ToLower() == "yilian")
                {
                    testOperSql = " update eb_trade set cCusCode = isnull(applier_nick,N'') from eb_trade where  isnull(applier_nick,N'') <> '' and autoID in (select autoid  from  " + ebTempIds + ") ;";
                    testOperSql = testOperSql+ " update EB_Trade  set cPersonCode =isnull(cus.cCusPPerson,'')  from EB_Trade  inner join Customer cus on cus.cCusCode =eb_Trade.cCusCode  where isnull(cus.cCusPPerson,'')<>'' and eb_trade.autoid  in (select autoid  from  " + ebTempIds + ") ;";
                }
                else
                {
                    testOperSql = "update eb_trade set cCusCode = b.cCusCode,cpersoncode = (case when isnull(b.cpersoncode,'''')='''' then t.cpersoncode else b.cpersoncode end) from eb_trade t  inner join eb_shop s on t.cshopid = s.oid inner join eb_distributor b on isnull(t.applier_nick,N'') = b.distributor_nick and t.cshopid=b.ishopid and isnull(applier_nick,'')<>''  where t.autoid  in (select autoid  from  " + ebTempIds + ") ";
                }
                SqlDB.ExecuteNonQuery(comConn, testOperSql);

                testOperSql = "";

                // Item matching. EB_Order lines without cItemID take item id and free fields 1–10
                // from EB_View_ItemInvDetails for this shop. The match key depends on the
                // platform, and fee, discount, service and platform-discount lines are skipped.
                if (cEBPlatform.ToLower()=="paipai")
                {
                    // On this platform the SKU key is outer_sku_id, or outer_iid when that is
                    // empty. Example: outer_sku_id "" and outer_iid "A1" compare "A1" with
                    // cOutSKUID.
                    testOperSql = "Update EB_Order set cItemID = b.cItemOID,cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10  from EB_Order a,EB_View_ItemInvDetails b where isnull(a.cItemID,0) = 0 and a.num_iid = b.cEBItemCode and (case when (isnull(a.outer_sku_id,'') = N'') then isnull(a.outer_iid,'') else isnull(a.outer_sku_id,'') end) = isnull(b.cOutSKUID,'') and a.parentID in (select autoid  from  " + ebTempIds + ") and " + this.ObjParam.ShopID + " = b.cShopOID   and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isebplatdiscount,0) = 0;";
                }
                else if (cEBPlatform.ToLower() == "dangdang" || cEBPlatform.ToLower() == "suning")
                {
                    //当当、苏宁特殊处理
                    testOperSql = "Update EB_Order set cItemID = b.cItemOID,cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10"
                                + "  from EB_Order a,EB_View_ItemInvDetails b where isnull(a.cItemID,0) = 0 and (a.num_iid = b.cEBItemCode or a.num_iid = isnull(b.cEBSKUID,''))"
                                + " and a.parentID in (select autoid  from  " + ebTempIds + ") and " + this.ObjParam.ShopID + " = b.cShopOID"
                                + "  and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isebplatdiscount,0) = 0;";
                }
                else if (cEBPlatform.ToLower() == "yhd")
                {
                    //2016-11-14 yhd特殊处理
                    testOperSql = "Update EB_Order set cItemID = b.cItemOID,cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10"
                                + "  from EB_Order a,EB_View_ItemInvDetails b where isnull(a.cItemID,0) = 0 and (a.num_iid = b.cEBItemCode or a.num_iid = isnull(b.cEBSKUID,''))"
                                + " and a.parentID in (select autoid  from  " + ebTempIds + ") and " + this.ObjParam.ShopID + " = b.cShopOID"
                                + "  and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isebplatdiscount,0) = 0;";
                }
                else if (cEBPlatform.ToLower() == "jumei") //聚美优品
                {
                    // Matches on item code plus platform SKU id. The empty strings from isnull
                    // make lines without a SKU match view rows without one.
                    testOperSql = "Update EB_Order set cItemID = b.cItemOID,cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10"
                                + "  from EB_Order a,EB_View_ItemInvDetails b where isnull(a.cItemID,0) = 0 and a.num_iid = b.cEBItemCode and isnull(a.sku_id,'') = isnull(b.cEBSKUID,'')"
                                + " and a.parentID in (select autoid  from  " + ebTempIds + ") and " + this.ObjParam.ShopID + " = b.cShopOID"
                                + "  and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isebplatdiscount,0) = 0;";
                }
                else if (cEBPlatform.ToLower() == "udh") //ECShop UDH接口特殊处理
                {
                    // Besides matching items by outer SKU only, this branch sets shop defaults on
                    // the trade and sets sysStatus UnApprove. It takes department from the
                    // salesperson and sets the customer to buyer_nick for every listed trade.
                    testOperSql = "Update EB_Trade set cBusType=b.cBusType,cDepCode = b.cDepCode,cPersonCode =(case when isnull(a.cPersonCode,'') = '' then '' else a.cPersonCode end),cSTCode = b.cSTCode,cShipMode = (case when isnull(a.cshipmode,'') = '' then b.cShipMode else a.cshipmode end),sysStatus = N'UnApprove' from EB_Trade a,EB_Shop b where a.autoID in (select autoid  from  " + ebTempIds + ") and b.Oid = " + this.ObjParam.ShopID + ";Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 from EB_Order a,EB_View_ItemInvDetails b where isnull(a.cItemID,0) = 0 and isnull(a.outer_sku_id,'') = isnull(b.cOutSKUID,'') and a.parentID in (select autoid  from  " + ebTempIds + ") and " + this.ObjParam.ShopID + " = b.cShopOID " + " and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isebplatdiscount,0) = 0;";
                    testOperSql += "update t set cDepCode=p.cDepCode from EB_Trade t inner join person p on p.cPersonCode=t.cPersonCode where t.autoid in(select autoid  from  " + ebTempIds + ") and isnull(t.cPersonCode,'')<>'';";
                    testOperSql += "update eb_trade set cCusCode = buyer_nick  from eb_trade where autoID in (select autoid  from  " + ebTempIds + ")";
                }
                else if (cEBPlatform.ToLower() == "umall") //UMALL接口特殊处理
                {
                    testOperSql = "Update EB_Trade set cBusType=b.cBusType,cDepCode = b.cDepCode,cPersonCode = b.cPersonCode,cSTCode = b.cSTCode,cShipMode = (case when isnull(a.cshipmode,'') = '' then b.cShipMode else a.cshipmode end),sysStatus = N'UnApprove' from EB_Trade a,EB_Shop b where a.autoID in (select autoid  from  " + ebTempIds + ") and b.Oid = " + this.ObjParam.ShopID + ";Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 from EB_Order a,EB_View_ItemInvDetails b where isnull(a.cItemID,0) = 0 and a.num_iid = b.cEBItemCode and isnull(a.sku_id,'') = isnull(b.cEBSKUID,'') and a.parentID in (select autoid  from  " + ebTempIds + ") and " + this.ObjParam.ShopID + " = b.cShopOID " + " and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isebplatdiscount,0) = 0;";
                }
                else if (cEBPlatform.ToLower() == "bop") //微梦圈接口特殊处理
                {
                   testOperSql="Update EB_Trade set cBusType=b.cBusType,cDepCode = b.cDepCode,cPersonCode = b.cPersonCode,cSTCode = b.cSTCode,cShipMode = (case when isnull(a.cshipmode,'') = '' then b.cShipMode else a.cshipmode end),sysStatus = N'UnApprove' from EB_Trade a,EB_Shop b where a.autoID in (select autoid  from  " + ebTempIds + ") and b.Oid = " + this.ObjParam.ShopID + ";"
                            + "Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 from EB_Order a,EB_View_ItemInvDetails b where isnull(a.cItemID,0) = 0 and a.num_iid = b.cEBItemCode and isnull(a.sku_id,'') = isnull(b.cEBSKUID,'') and a.parentID in (select autoid  from  " + ebTempIds + ") and " + this.ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isEBPlatDiscount,0) = 0;";
                }
                else if (cEBPlatform.ToLower() == "alibaba") //阿里巴巴
                {
                    testOperSql = "Update EB_Trade set cBusType=b.cBusType,cDepCode = b.cDepCode,cPersonCode = b.cPersonCode,cSTCode = b.cSTCode,cShipMode = (case when isnull(a.cshipmode,'') = '' then b.cShipMode else a.cshipmode end),sysStatus = N'UnApprove' from EB_Trade a,EB_Shop b where a.autoID in (select autoid  from  " + ebTempIds + ") and b.Oid = " + this.ObjParam.ShopID + ";"
                            + "Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 from EB_Order a,EB_View_ItemInvDetails b where isnull(a.cItemID,0) = 0 and a.num_iid = b.cEBItemCode and isnull(a.sku_id,'') = isnull(b.cEBSKUID,'') and a.parentID in (select autoid  from  " + ebTempIds + ") and " + this.ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isEBPlatDiscount,0) = 0;";
                }
                else if (cEBPlatform.ToLower() == "feiniu") //飞牛网
                {
                    // Two passes: lines without num_iid match on SKU id alone, and lines with
                    // num_iid match on both item code and SKU id.
                    testOperSql = "Update EB_Trade set cBusType=b.cBusType,cDepCode = b.cDepCode,cPersonCode = b.cPersonCode,cSTCode = b.cSTCode,cShipMode = (case when isnull(a.cshipmode,'') = '' then b.cShipMode else a.cshipmode end),sysStatus = N'UnApprove' from EB_Trade a,EB_Shop b where a.autoID in (select autoid  from  " + ebTempIds + ") and b.Oid = " + this.ObjParam.ShopID + ";"
                            + "Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 from EB_Order a,EB_View_ItemInvDetails b where isnull(a.cItemID,0) = 0  and isnull(a.sku_id,'') = isnull(b.cEBSKUID,'') and a.parentID in (select autoid  from  " + ebTempIds + ") and " + this.ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isEBPlatDiscount,0) = 0 and isnull(a.num_iid,'')='';"
                            + "Update EB_Order set cItemID = b.cItemOID, cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10 from EB_Order a,EB_View_ItemInvDetails b where isnull(a.cItemID,0) = 0 and a.num_iid = b.cEBItemCode and isnull(a.sku_id,'') = isnull(b.cEBSKUID,'') and a.parentID in (select autoid  from  " + ebTempIds + ") and " + this.ObjParam.ShopID + " = b.cShopOID  and ispostfee = 0 and isdiscount = 0 and isnull(isEBPlatDiscount,0) = 0 and isnull(a.num_iid,'')<>'';";
                }
                else
                {
                            // Default match on item code and SKU id. For distribution shops on
                            // "top", a second statement also matches lines by item code to view
                            // rows that have no SKU id.
                            testOperSql = "Update EB_Order set cItemID = b.cItemOID,cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10"
                                + "  from EB_Order a,EB_View_ItemInvDetails b where isnull(a.cItemID,0) = 0 and a.num_iid = b.cEBItemCode and isnull(a.sku_id,'') = isnull(b.cEBSKUID,'') and a.parentID in (select autoid  from  " + ebTempIds + ") and " + this.ObjParam.ShopID + " = b.cShopOID"
                                + "   and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isebplatdiscount,0) = 0;";

                    if (cEBPlatform.ToLower() == "top" & blnIsFenxiao)
                    {
                        testOperSql = testOperSql + "Update EB_Order set cItemID = b.cItemOID,cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10"
                                + "  from EB_Order a,EB_View_ItemInvDetails b where isnull(a.cItemID,0) = 0 and a.num_iid = b.cEBItemCode and isnull(b.cEBSKUID,'') = N'' and a.parentID in (select autoid  from  " + ebTempIds + ") and " + this.ObjParam.ShopID + " = b.cShopOID"
                                + "   and ispostfee = 0 and isdiscount = 0 and isnull(isservice,0) = 0 and isnull(isebplatdiscount,0) = 0;";
                    }
                }
                // Exactly one platform branch filled testOperSql, so one batch of item-matching
                // statements runs here.
                SqlDB.ExecuteNonQuery(comConn, testOperSql);

                //经过上面的匹配后仍需继续修正
                //-----仓库为空时取商品档案仓库，商品档案无仓库时取店铺默认仓库
                testOperSql = "UPDATE eb_order SET  cwhcode = (CASE ISNULL(i.cWhCode,'') WHEN '' THEN s.cwhcode ELSE i.cwhcode END) FROM eb_order INNER JOIN eb_trade on eb_trade.autoid=eb_order.parentid and isnull(eb_trade.bPrePaid,0)<>1 INNER JOIN eb_item i ON ISNULL(eb_order.citemid,0) = i.oid AND ISNULL(eb_order.cwhcode,'') = '' AND eb_order.parentid in (select autoid  from  " + ebTempIds + ") AND ISNULL(eb_order.isPostFee,0)=0 AND ISNULL(eb_order.isdiscount,0)=0 AND ISNULL(eb_order.IsService,0)=0 AND ISNULL(eb_order.isEBPlatDiscount,0)=0 INNER JOIN dbo.EB_Shop s ON s.oid = " + _objParam.ShopID;
                SqlDB.ExecuteNonQuery(comConn, testOperSql);

                //开始取订单能用的责任仓库信息
                if (cEBPlatform.ToLower() != "udh")
                {
                    //先根据店铺对应客户进行初步客户匹配，再根据收货人昵称或分销商昵称进行对应客户加强匹配，并写入客户+业务员信息
                    testOperSql = " update EB_Trade  set cCusCode = (case when   isnull(applier_nick,'')=''    then      (case when isnull(c.ccuscode,'')='' then  s.ccuscode else c.ccuscode end )       else a.cCusCode end )  , cStoreCode=(case when isnull(c.cStoreCode,'')='' then a.cstorecode else c.cStoreCode end ) , iStoreType =(case when isnull(c.cStoreCode,'')='' then a.istoretype else  c.iStoreType end )  from EB_Trade a     inner join eb_Shop S on S.oid =a.cshopid and isnull(a.bPrePaid,0)<>1 inner join EB_ORDER B on a.autoid = b.parentid  AND ISNULL(b.isPostFee,0)=0 AND ISNULL(b.isdiscount,0)=0 AND ISNULL(b.IsService,0)=0 AND ISNULL(b.isEBPlatDiscount,0)=0   and a.autoid in (select autoid  from  " + ebTempIds + ") left join EB_Store c on c.cWhCode =B.cWhCode  ";
                    SqlDB.ExecuteNonQuery(comConn, testOperSql);
                    testOperSql = " update EB_Trade  set isPickSelf =w.bshop from EB_Trade a inner join (select distinct parentID,cWhCode from eb_order where isnull(cWhCode,'') <>'' and parentID in (select autoid  from  " + ebTempIds + "))  c  on a.autoid =c.parentID and isnull(a.bPrePaid,0)<>1 left join Warehouse w on w.cwhcode =c.cWhCode where a.autoid in (select autoid  from  " + ebTempIds + ") ";
                    SqlDB.ExecuteNonQuery(comConn, testOperSql);
                }


                //====非现货设置仓库为空(增加值服务除外
                testOperSql = "Update EB_Order set cItemID = b.cItemID,cWhcode=N'',cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10  from EB_Order a,EB_View_FeeItemDetails b where isnull(a.cItemID,0) = 0 and a.isPostFee = 1 and b.cFeeKey = N'post_fee' and a.parentID in (select autoid  from  " + ebTempIds + ");";
                testOperSql = testOperSql + "Update EB_Order set cItemID = b.cItemID,cWhcode=N'',cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10  from EB_Order a,EB_View_FeeItemDetails b where isnull(a.cItemID,0) = 0 and a.isDiscount = 1 and b.cFeeKey = N'discount_fee' and a.parentID in (select autoid  from  " + ebTempIds + ");";
                testOperSql = testOperSql + "Update EB_Order set cItemID = b.cItemID,cWhcode=N'',cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10  from EB_Order a,EB_View_FeeItemDetails b where isnull(a.cItemID,0) = 0 and isnull(a.isebplatdiscount,0) = 1 and b.cFeeKey = N'iEBPlatDiscount' and a.parentID in (select autoid  from  " + ebTempIds + ");";
                testOperSql = testOperSql + "Update EB_Order set cWhCode = N'' from EB_Order o inner join eb_trade t on t.autoid =o.parentid  inner join EB_Item i on isnull(cItemID,0) = i.OID inner join Inventory inv on i.cInvCode = inv.cInvCode and (inv.bInvType = 1 or inv.bService = 1) where o.parentID in (select autoid  from  " + ebTempIds + ");";
                testOperSql = testOperSql + "Update EB_Order set cWhcode=N'' from EB_Order a,eb_trade main where isnull(main.bprepaid,0) = 1 and a.parentid =main.autoid  and a.parentID in (select autoid  from  " + ebTempIds + "); ";

                testOperSql = testOperSql + "Update eb_trade set ispickself=0,cStoreCode=N'',iStoreType=null from EB_Order a,eb_trade main where isnull(main.bprepaid,0) = 1 and a.parentid =main.autoid  and a.parentID in (select autoid  from  " + ebTempIds + "); ";

                SqlDB.ExecuteNonQuery(comConn, testOperSql);

                //增加值服务指定仓库过程视同业内通用的方式处理 2016.07.15
                testOperSql = "Update EB_Order set cItemID = b.cItemID,cWhcode=N'',cFree1 = b.cFree1,cFree2 = b.cFree2,cFree3 = b.cFree3,cFree4 = b.cFree4,cFree5 = b.cFree5,cFree6 = b.cFree6,cFree7 = b.cFree7,cFree8 = b.cFree8,cFree9 = b.cFree9,cFree10 = b.cFree10  from EB_Order a,EB_View_FeeItemDetails b where isnull(a.cItemID,0) = 0 and isnull(a.isService,0) = 1 and b.cFeeKey = a.title and a.parentID in (select autoid  from  " + ebTempIds + ");";
                SqlDB.ExecuteNonQuery(comConn, testOperSql);

                //====检查出是否还有零件存在
                string valueStr = "Select distinct tid,parentID from EB_Order where isnull(cItemID,0) = 0 and parentID in (select autoid  from  " + ebTempIds + ");";
                List<string> cTidList = new List<string>();
                List<string> nTid2List = new List<string>();

                SqlDataReader dr2 = SqlDB.ExecuteReader(comConn, valueStr);
                while (dr2.Read())
                {
                    cTidList.Add(dr2["tid"].ToString());
                    nTid2List.Add(dr2["parentID"].ToString());
                }
                dr2.Close();

                if (cTidList.Count > 0)
                {
                    DataTable dtTids = new DataTable();
                    dtTids.Columns.Add(new DataColumn("tid", typeof(string)));
                    foreach (string dr1 in cTidList)
                    {
                        DataRow mydr = dtTids.NewRow();
                        mydr[0] = dr1;
                        dtTids.Rows.Add(mydr);
                    }

                    // The tids are bulk-copied into a new tempdb table whose name carries the
                    // first 20 hex characters of a GUID. The error rows are then inserted in one
                    // statement, one per tid.
                    string testTempTable = "tempdb..[tmpEBconfirm_tmptids" + System.Guid.NewGuid().ToString().Replace("-", "").Substring(0,20) + "]";
                    StringBuilder sqlcrstr = new StringBuilder("create table " + testTempTable + " (tid nvarchar(40))");
                    sqlcrstr.Append("create index inx_idnew on " + testTempTable + "(tid);");
                    SqlDB.ExecuteNonQuery(comConn, sqlcrstr.ToString());
                    sqlcrstr.Remove(0, sqlcrstr.Length);
                    EBPubClass.SqlBulkCopyByDatatable(this.ObjParam.LoginInfo.ConnectionStringForNet, testTempTable, dtTids, comConn);
                    dtTids.Dispose();

                    string cErrLog2 = "insert into EB_ErrLog (tid, cErrLog, cAction, time) select tid,'存在未匹配到商品档案的商品明细记录', '自动匹配' , getdate() from " + testTempTable;
                    SqlDB.ExecuteNonQuery(comConn, cErrLog2);
                }
                // Example: list {1,2,3} with unmatched lines on trade 2 becomes {1,3}.
                lstTradeList = lstTradeList.Except(nTid2List).ToList();

                // Distribution shops only: trades still without a customer are logged, asking that
                // the distributor record be given a customer, and removed.
                if (blnIsFenxiao && lstTradeList.Count > 0)
                {
                    //20141002检验淘宝分销订单中是否有没有对应客户资料的客户
                    valueStr = "Select distinct tid,autoid from EB_Trade where isnull(ccuscode,N'') = N'' and autoid in (" + String.Join(",", lstTradeList.ToArray<string>()) + ");";
                    cTidList = new List<string>();
                    List<string> nTidList = new List<string>();
                    dr2 = SqlDB.ExecuteReader(comConn, valueStr);
                    while (dr2.Read())
                    {
                        cTidList.Add(dr2["tid"].ToString());
                        nTidList.Add(dr2["autoid"].ToString());
                    }
                    dr2.Close();

                    if (cTidList.Count > 0)
                    {
                        DataTable dtTids = new DataTable();
                        dtTids.Columns.Add(new DataColumn("tid", typeof(string)));
                        foreach (string dr1 in cTidList)
                        {
                            DataRow mydr = dtTids.NewRow();
                            mydr[0] = dr1;
                            dtTids.Rows.Add(mydr);
                        }

                        string testTempTable = "tempdb..[tmpEBconfirm_tmptids" + System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 20) + "]";
                        StringBuilder sqlcrstr = new StringBuilder("create table " + testTempTable + " (tid nvarchar(40))");
                        sqlcrstr.Append("create index inx_idnew on " + testTempTable + "(tid);");
                        SqlDB.ExecuteNonQuery(comConn, sqlcrstr.ToString());
                        sqlcrstr.Remove(0, sqlcrstr.Length);
                        EBPubClass.SqlBulkCopyByDatatable(this.ObjParam.LoginInfo.ConnectionStringForNet, testTempTable, dtTids, comConn);
                        dtTids.Dispose();

                        string cErrLog2 = "insert into EB_ErrLog (tid, cErrLog, cAction, time) select tid,'存在未匹配到分销商对应客户的订单记录，请检查分销商档案是否维护了客户', '自动匹配' , getdate() from " + testTempTable;
                        SqlDB.ExecuteNonQuery(comConn, cErrLog2);
                    }

                    lstTradeList = lstTradeList.Except(nTidList).ToList();
                }
                this.ObjParam.AutoIDList = lstTradeList;

                // The id table is rebuilt from the narrowed list, so later steps no longer touch
                // dropped trades.
                EBPubClass.DropTable(ebTempIds, null, comConn);


                //------
                if (lstTradeList.Count > 0)
                {
                    ebTempIds = EBPubClass.CreateTempBulkTablebyIdList(lstTradeList, "autoidtbl", comConn);
                    string cShipMode = EBPubClass.GetAccInfoStr("cExpressWeightBy", null, comConn);
                    // Trade weight from EB_Item.iweight × line quantity. Setting "order" sums the
                    // lines; any other value takes the largest single line. Example: 0.5 × 2 and 1
                    // × 1 give 2.0 with "order", otherwise 1.0.
                    if (cShipMode == "order")
                    {
                        SqlDB.ExecuteNonQuery(comConn, "UPDATE EB_Trade SET iweight = ( "
                            + " SELECT SUM(ISNULL(i.iweight,0) * ISNULL(o.num,0)) FROM EB_Item i INNER JOIN eb_order o ON o.citemid = i.oid"
                            + " WHERE o.parentid = eb_trade.autoid)"
                            + " WHERE autoID in (select autoid  from  " + ebTempIds + ")");
                    }
                    else
                    {
                        SqlDB.ExecuteNonQuery(comConn, "UPDATE EB_Trade SET iweight = ( "
                            + " SELECT MAX(ISNULL(i.iweight,0) * ISNULL(o.num,0)) FROM EB_Item i INNER JOIN eb_order o ON o.citemid = i.oid"
                            + " WHERE o.parentid = eb_trade.autoid)"
                            + " WHERE autoID in (select autoid  from  " + ebTempIds + ")");
                    }

                    // For "jingdong", cash-on-delivery trades without an express company take the
                    // company id from the account setting iJDCODLogisticID. Trades count as
                    // cash-on-delivery when type ends in 货到付款 or equals '2' or 'cod'. An empty or
                    // "0" setting skips the step.
                    if (cEBPlatform.ToLower() == "jingdong") //特殊处理货到付款的订单物流公司为京东
                    {
                        string jdcodLogisticID = EBPubClass.GetAccInfoStr("iJDCODLogisticID", null, comConn);
                        if (jdcodLogisticID != "" && jdcodLogisticID != "0")
                        {
                            SqlDB.ExecuteNonQuery(comConn, "Update EB_Trade set cExpresscoid = " + jdcodLogisticID + " where isnull(cExpresscoid,0) = 0 and (isnull(type,'') like '%货到付款' or isnull(type,'') = '2' or isnull(type,'') = 'cod') and autoID in (select autoid  from  " + ebTempIds + ")");

                        }
                    }

                    // For "top", the online logistics company name on the order lines is mapped
                    // through EB_Company to EB_ExpressCo. The trade takes that company's id and
                    // the line's invoice_no as tracking code.
                    if (cEBPlatform.ToLower() == "top")
                    {

                        string cTmpTopExCoTable = EBPubClass.CreateRanTableName("SetTopExCo", this.ObjParam.LoginInfo);
                        EBPubClass.DropTable(cTmpTopExCoTable, null, comConn);
                        testOperSql = "create table " + cTmpTopExCoTable +
                                      "([Autoid] bigint null,[Co_OID] bigint null,[invoice_no] nvarchar(30) null,[cCompanyName] nvarchar(30) null) on [PRIMARY]";
                        SqlDB.ExecuteNonQuery(comConn, testOperSql);

                        testOperSql = "insert into " + cTmpTopExCoTable +
                        "(Autoid,Co_OID,invoice_no,cCompanyName) select top 1 parentid, EB_ExpressCo.OID,invoice_no,EB_Company.cCompanyName" +
                        " from EB_Order inner join EB_Trade on EB_Trade.autoID=EB_Order.parentID" +
                        " inner join EB_Company on EB_Company.cCompanyName=eb_order.logistics_company and ISNULL(EB_Company.memo,'')='' " +
                        "inner join EB_ExpressCo on EB_ExpressCo.cCompanyCode=EB_Company.cCompanyCode " +
                        "where isnull(eb_order.logistics_company,'')<>'' and isnull(bprepaid,0)=0  and eb_order.parentID in (select autoid  from  " + ebTempIds + ")";
                        SqlDB.ExecuteNonQuery(comConn, testOperSql);

                        testOperSql = "Update EB_Trade set cExpresscoid =main.Co_OID,cExpressCode=main.invoice_no from EB_Trade inner join " + cTmpTopExCoTable + " main on main.Autoid=eb_trade.autoID;";

                        SqlDB.ExecuteNonQuery(comConn, testOperSql);

                        // EnterpriseDeliver trades whose online company name found no match are
                        // logged with that name appended to the message.
                        SqlDB.ExecuteNonQuery(comConn, "insert into EB_ErrLog (tid, cErrLog, cAction, time) select distinct EB_Trade.tid,N'线上实际发货的物流公司名称未匹配到物流公司档案记录,请添加对应物流公司档案并填写对应标准物流公司代码，线上物流公司为:'+ logistics_company ,N'自动匹配',getdate() from EB_Trade inner join eb_order on eb_order.parentid=eb_trade.autoid where isnull(cexpresscoid,0) = 0 and ISNULL(logistics_company,'')<>'' and cshipmode = N'EnterpriseDeliver' and eb_trade.autoID in (select autoid  from  " + ebTempIds + ")");

                        EBPubClass.DropTable(cTmpTopExCoTable, null, comConn);

                        if (lstTradeList.Count > 0)
                        {
                            //菜鸟仓发货的仓库取系统参数中设置的菜鸟仓
                            testOperSql = "update EB_Order set cWhCode=(select cvalue from AccInformation    inner join warehouse  w on w.cwhcode =cvalue where cName='cTopCNWhcode') from EB_Order inner join EB_Trade on EB_Trade.autoID=eb_order.parentID where ISNULL(is_sh_ship,0)=1 and ISNULL(isPostFee,0)=0 and ISNULL(isDiscount,0)=0 and ISNULL(IsService,0)=0 and ISNULL(isEBPlatDiscount,0)=0 and eb_trade.autoID in (select autoid  from  " + ebTempIds + ")";
                            SqlDB.ExecuteNonQuery(comConn, testOperSql);

                            string valueErrStr = "select distinct EB_Trade.tid,EB_Trade.autoid from EB_Order inner join EB_Trade on EB_Trade.autoID=eb_order.parentID where ISNULL(is_sh_ship,0)=1 and ISNULL(isPostFee,0)=0 and ISNULL(isDiscount,0)=0 and ISNULL(IsService,0)=0 and ISNULL(isEBPlatDiscount,0)=0 and ISNULL(cwhcode,'')='' and eb_trade.autoID in (select autoid  from  " + ebTempIds + ")";
                            List<string> cTidNoWhList = new List<string>();
                            List<string> nTidNoWhList = new List<string>();

                            SqlDataReader drNoWh = SqlDB.ExecuteReader(comConn, valueErrStr);
                            while (drNoWh.Read())
                            {
                                cTidNoWhList.Add(drNoWh["tid"].ToString());
                                nTidNoWhList.Add(drNoWh["autoid"].ToString());
                            }
                            drNoWh.Close();

                            if (cTidNoWhList.Count > 0)
                            {
                                // All tids still lacking a warehouse are joined with commas into a
                                // single error row.
                                SqlDB.ExecuteNonQuery(comConn, "insert into EB_ErrLog (tid, cErrLog, cAction, time) values('" + string.Join(",", cTidNoWhList.ToArray()).Replace("'", "''") + "',N'未找到菜鸟仓对应的U8仓库', '自动匹配' , getdate())");
                            }
                        }
                    }


                    if (lstTradeList.Count > 0)
                    {
                        //增根据系统其他配置决定是否设置物流公司对照
                        if (blnSetExCo)
                        {
                            string cTmpExCoTable = EBPubClass.CreateRanTableName("SetExCo", this.ObjParam.LoginInfo);

                            EBPubClass.DropTable(cTmpExCoTable, null, comConn);
                            testOperSql = "create table " + cTmpExCoTable +
                                          "( [Autoid] bigint null,[cOrigProvinceID] nvarchar(30) null,[cOrigCityID] nvarchar(30) null,[cOrigContyID] nvarchar(30) null,[cProvinceID] nvarchar(30) null,[cCityID] nvarchar(30) null,[cContyID] nvarchar(30) null,[bCOD] bit null,[OID] bigint null,[cWhcode] nvarchar(40) null,[iWeight] decimal(18,3) null) on [PRIMARY]";
                            SqlDB.ExecuteNonQuery(comConn, testOperSql);

                            // bCOD is 1 when type is N'cod' or N'货到付款', otherwise 0. Weight
                            // defaults to 0 when NULL.
                            testOperSql = "insert into " + cTmpExCoTable +
                                "(Autoid,cOrigProvinceID,cOrigCityID,cOrigContyID,cProvinceID,cCityID,cContyID,bCOD,cWhcode,iweight) select distinct EB_Trade.autoid,null,null,null,cProvinceID,cCityID,cContyID,( case when (type = N'cod' or type = N'货到付款') then 1 else 0 end) as bCOD,null,isnull(iWeight,0) from EB_Trade inner join eb_order od on  EB_Trade.autoid= od.parentid  where  ISNULL(od.logistics_company,'')='' and ISNULL(isPostFee,0)=0 and ISNULL(isDiscount,0)=0 and ISNULL(IsService,0)=0 and ISNULL(isEBPlatDiscount,0)=0 and isnull(cExpresscoid,0) = 0 and isnull(bprepaid,0)=0  and EB_Trade.autoID in (select autoid  from  " + ebTempIds + ")";
                            SqlDB.ExecuteNonQuery(comConn, testOperSql);

                            testOperSql = "update " + cTmpExCoTable + "  set cWhcode = OD.cwhcode from   " + cTmpExCoTable + " main  left join EB_Order  OD on  OD.parentID =main.autoID   where   OD.cWhCode is not null  ";
                            SqlDB.ExecuteNonQuery(comConn, testOperSql);

                            SqlCommand exCoCommand = new SqlCommand();
                            exCoCommand.Connection = comConn;
                            exCoCommand.CommandTimeout = 0;
                            exCoCommand.CommandType = System.Data.CommandType.StoredProcedure;
                            exCoCommand.CommandText = "EB_PROC_GetExpressCoByEBOrder";
                            SqlParameter cExpressTab = SqlDB.BuildInParameter("tmpTableName", SqlDbType.NVarChar, 128, cTmpExCoTable);
                            exCoCommand.Parameters.Add(cExpressTab);
                            exCoCommand.ExecuteNonQuery();

                            testOperSql = "update eb_trade set cExpresscoid = b.OID from eb_trade a inner join " + cTmpExCoTable + " b on a.autoid = b.autoid  where isnull(b.OID,0) > 0 and a.autoid in (select autoid  from  " + ebTempIds + ")";
                            SqlDB.ExecuteNonQuery(comConn, testOperSql);
                            EBPubClass.DropTable(cTmpExCoTable, null, comConn);
                        }
                        else
                        {
                            SqlDB.ExecuteNonQuery(comConn, "update eb_trade set cExpresscoid = s.iexpresscoid from eb_trade t inner join eb_shop s on s.oid = t.cshopid inner join eb_order od on  t.autoid= od.parentid  where  ISNULL(od.logistics_company,'')='' and ISNULL(isPostFee,0)=0 and ISNULL(isDiscount,0)=0 and ISNULL(IsService,0)=0 and ISNULL(isEBPlatDiscount,0)=0 and isnull(cExpresscoid,0) = 0 and  t.autoID in (select autoid  from  " + ebTempIds + ")");
                        }

                        //取不到 就提示
                        SqlDB.ExecuteNonQuery(comConn, "insert into EB_ErrLog (tid, cErrLog, cAction, time) select tid,N'确认时未匹配到物流公司',N'自动匹配',getdate() from EB_Trade where isnull(cexpresscoid,0) = 0 and cshipmode = N'EnterpriseDeliver' and autoid in (select autoid  from  " + ebTempIds + ")");

                        testOperSql = "";

                        testOperSql = "Update EB_Order set cWhCode = N'' from EB_Order o inner join EB_Item i on isnull(cItemID,0) = i.OID inner join Inventory inv on i.cInvCode = inv.cInvCode and (inv.bInvType = 1 or inv.bService = 1) where o.parentID in (select autoid  from  " + ebTempIds + ");";
                        SqlDB.ExecuteNonQuery(comConn, testOperSql);
                        //对无GUIID的订单生成GUID避免累库冲突
                        testOperSql = "update eb_order set guid = newid() where guid is null and parentid in (select autoid  from  " + ebTempIds + ");";
                        SqlDB.ExecuteNonQuery(comConn, testOperSql);

                        // Sets the pre-delivery date only for items whose inventory has a positive
                        // iInvAdvance. Other lines keep their current value.
                        testOperSql = "update eb_order set dPreMoDate = dateadd(day,inv.iInvAdvance,getdate()) from eb_order o inner join eb_item i on o.parentid in (select autoid  from  " + ebTempIds + ") and isnull(o.citemid,0) > 0 and isnull(o.citemid,0) = i.oid inner join inventory inv on i.cinvcode = inv.cinvcode and isnull(inv.iInvAdvance,0) > 0";
                        SqlDB.ExecuteNonQuery(comConn, testOperSql);
                    }


                    if (lstTradeList.Count > 0)
                    {
                        //----------增加非模型订单限制
                        cTidList = new List<string>();
                        Dictionary<string, string> cTidInvInfo = new Dictionary<string, string>();
                        // Finds lines whose inventory is model, sale and PTO model at once. Those
                        // trades are collected, and per tid the text "code[name] " is built up.
                        // Example: two such lines on tid T give "C1[N1] C2[N2] ". One error row is
                        // written per tid.
                        valueStr = "Select tid,parentID,citemid,i.citemcode,i.citemname from EB_Order o inner join EB_Item i on o.citemid = i.oid inner join Inventory inv on i.cinvcode = inv.cinvcode where parentID in (select autoid  from  " + ebTempIds + ") and inv.bInvModel = 1 and inv.bSale = 1 and inv.bPTOModel = 1;";
                        dr2 = SqlDB.ExecuteReader(comConn, valueStr);
                        while (dr2.Read())
                        {
                            string nTempId = dr2["parentID"].ToString();
                            if (!cTidList.Contains(nTempId)) cTidList.Add(nTempId);

                            string cTmpTid = dr2["tid"].ToString();

                            string cItemInfo = dr2["citemcode"].ToString() + "[" + dr2["citemname"].ToString() + "] ";

                            if (!cTidInvInfo.ContainsKey(cTmpTid))
                            {
                                cTidInvInfo.Add(cTmpTid, cItemInfo);
                            }
                            else
                            {
                                cTidInvInfo[cTmpTid] += cItemInfo;
                            }

                        }
                        dr2.Close();

                        if (cTidList.Count > 0)
                        {
                            string cSqlStrProTip = "";
                            foreach (string tmpKey in cTidInvInfo.Keys)
                            {
                                cSqlStrProTip = "insert into EB_ErrLog (tid, cErrLog, cAction, time) values('" + tmpKey.Replace("'", "''") + "',N'商品 " + cTidInvInfo[tmpKey].Replace("'", "''") + "对应的存货为PTO+内销+模型属性,电商销售无法支持，请修改', '自动匹配' , getdate())";
                                SqlDB.ExecuteNonQuery(comConn, cSqlStrProTip);
                            }
                        }
                        //--------------
                        IEnumerable<string> nTidList = lstTradeList.Except(cTidList);
                        // Trades without such lines continue. Under IsHandMatch the list is
                        // emptied instead, so the later PTO and confirmation stages do nothing.
                        // nTidList is a deferred Except, so each Count() evaluates it again.
                        if (nTidList != null && nTidList.Count() > 0 && !this.ObjParam.IsHandMatch)
                        {
                            string ebMainTable1 = EBPubClass.CreateTempBulkTablebyIdList(nTidList.ToList(), "newLsittbl", comConn);

                            #region 取订单号
                            logStr = "取订单号开始[" + DateTime.Now.ToString() + "]";
                            LogHelper.Logger(logStr);
                            DateTime tmDate1 = DateTime.Now;

                            // Voucher codes use the user id, not the user name stored in
                            // cBillMaker.
                            string cBillMaker1 = this.ObjParam.LoginInfo.UserInfo.UserId;
                            string cEBPlatform1 = SqlDB.ExecuteScalar(comConn, "select top 1 cEBPlatForm from EB_Shop where oid = " + this.ObjParam.ShopID + ";").ToString();

                            string sqlvb = "";
                            string valueStr2 = @"Select autoid, cshopID, tid, cpersonCode, created from eb_trade where autoid in (select autoid  from  " + ebMainTable1 + ");";


                            //-----修改此处改为数据阅读一笔笔进入再生成再更新
                            using (SqlDataReader dr3 = SqlDB.ExecuteReader(comConn, valueStr2))
                            {
                                // GenerateVoucherCode returns SQL text for each trade, and the
                                // pieces are concatenated. The batch runs only after the reader is
                                // closed, because the connection cannot run a command while the
                                // reader is open.
                                while (dr3.Read())
                                {
                                       sqlvb = sqlvb + EBPubClass.GenerateVoucherCode(dr3["autoid"].ToString(), dr3["cshopID"].ToString(), dr3["tid"].ToString(), dr3["cpersoncode"].ToString(), dr3["created"].ToString(), cEBPlatform1, cBillMaker1, this.ObjParam.LoginInfo.ConnectionStringForCom);
                                }
                                dr3.Close();
                            }

                            if (sqlvb.Length > 0) SqlDB.ExecuteNonQuery(comConn, sqlvb);

                            TimeSpan ucost = DateTime.Now.Subtract(tmDate1);

                            logStr = "取订单号结束[" + DateTime.Now.ToString() + "]," + "[" + nTidList.Count().ToString() + "]条记录，" + "用时[" + ucost.TotalSeconds + "秒]";
                            LogHelper.Logger(logStr);
                            #endregion

                            if (nTidList.Count() > 0)
                            {
                                #region 记录自定义项中类型转换量
                                logStr = "处理自定义项转换开始[" + DateTime.Now.ToString() + "]";
                                LogHelper.Logger(logStr);
                                tmDate1 = DateTime.Now;

                                Dictionary<string, int> cdefineLens = new Dictionary<string, int>();
                                cdefineLens.Add("cDefine1", 20);
                                cdefineLens.Add("cDefine2", 20);
                                cdefineLens.Add("cDefine3", 20);
                                cdefineLens.Add("cDefine10", 60);
                                cdefineLens.Add("cDefine11", 120);
                                cdefineLens.Add("cDefine12", 120);
                                cdefineLens.Add("cDefine13", 120);
                                cdefineLens.Add("cDefine14", 120);
                                cdefineLens.Add("cDefine8", 4);
                                cdefineLens.Add("cDefine9", 8);

                                string shopName = "";
                                SqlDataReader retds1 = SqlDB.ExecuteReader(comConn, "select cShopName from EB_Shop where oid = " + this.ObjParam.ShopID);
                                if (retds1.Read())
                                {
                                    shopName = retds1["cShopName"].ToString().Trim().Replace("'", "''");

                                }
                                retds1.Close();

                                // Same custom field fill as in the batch path, limited to mappings
                                // with an empty cdeftype. Only trades that received voucher codes
                                // are updated.
                                string sql1 = "select cOrderInfoKey, cDefineKey from EB_OrderDefineMapping where bDefault = 0 and ISNULL(cdeftype,'') = ''";
                                retds1 = SqlDB.ExecuteReader(comConn, sql1);

                                string execStr1 = "";
                                if (retds1.Read())
                                {
                                    if (retds1["cOrderInfoKey"].ToString().Trim() == "" || retds1["cDefineKey"].ToString().Trim() == "")
                                    {

                                    }
                                    else
                                    {
                                        string stra = "";
                                        execStr1 = "Update EB_Trade Set ";
                                        string[] array_ccodekey = retds1["cOrderInfoKey"].ToString().Split(',');

                                            execStr1 = execStr1 + retds1["cDefineKey"].ToString() + " = substring((";
                                            for (int i = 0; i < array_ccodekey.Length - 1; i++)
                                            {
                                                if (array_ccodekey[i].ToString() == "type") stra = " dbo.EB_GetEnumName(N'EB.tradetype'," + array_ccodekey[i].ToString() + ") ";
                                                else if (array_ccodekey[i].ToString().ToLower() == "cshopname") stra = "N'" + shopName + "'";
                                                else if (array_ccodekey[i].ToString().ToLower() == "isinvoice") stra = " case isInvoice when 1 then '是' else '否' end ";
                                                else if (array_ccodekey[i].ToString().ToLower() == "pay_time") stra = "CONVERT(varchar," + array_ccodekey[i].ToString() + ", 20 ) ";
                                                else stra = "isnull(" + array_ccodekey[i].ToString() + ",'')";
                                                execStr1 = execStr1 + stra + "+N' '+";
                                            }
                                            if (array_ccodekey[array_ccodekey.Length - 1].ToString() == "type") stra = " dbo.EB_GetEnumName(N'EB.tradetype'," + array_ccodekey[array_ccodekey.Length - 1].ToString() + ") ";
                                            else if (array_ccodekey[array_ccodekey.Length - 1].ToString().ToLower() == "cshopname") stra = "N'" + shopName + "'";
                                            else if (array_ccodekey[array_ccodekey.Length - 1].ToString().ToLower() == "isinvoice") stra = " case isInvoice when 1 then '是' else '否' end ";
                                            else if (array_ccodekey[array_ccodekey.Length - 1].ToString().ToLower() == "pay_time") stra = "CONVERT(varchar," + array_ccodekey[array_ccodekey.Length - 1].ToString() + ", 20 ) ";
                                            else stra = "isnull(" + array_ccodekey[array_ccodekey.Length - 1].ToString() + ",'')";

                                            execStr1 = execStr1 + stra + "),0," + cdefineLens[retds1["cDefineKey"].ToString()] + "),";

                                        while (retds1.Read())
                                        {
                                            array_ccodekey = retds1["cOrderInfoKey"].ToString().Split(',');
                                                execStr1 = execStr1 + retds1["cDefineKey"].ToString() + " = substring((";
                                                for (int i = 0; i < array_ccodekey.Length - 1; i++)
                                                {
                                                    if (array_ccodekey[i].ToString() == "type") stra = " dbo.EB_GetEnumName(N'EB.tradetype'," + array_ccodekey[i].ToString() + ") ";
                                                    else if (array_ccodekey[i].ToString().ToLower() == "cshopname") stra = "N'" + shopName + "'";
                                                    else if (array_ccodekey[i].ToString().ToLower() == "isinvoice") stra = " case isInvoice when 1 then '是' else '否' end ";
                                                    else if (array_ccodekey[i].ToString().ToLower() == "pay_time") stra = "CONVERT(varchar," + array_ccodekey[i].ToString() + ", 20 ) ";
                                                    else stra = "isnull(" + array_ccodekey[i].ToString() + ",'')";
                                                    execStr1 = execStr1 + stra + "+N' '+";
                                                }
                                                if (array_ccodekey[array_ccodekey.Length - 1].ToString() == "type") stra = " dbo.EB_GetEnumName(N'EB.tradetype'," + array_ccodekey[array_ccodekey.Length - 1].ToString() + ") ";
                                                else if (array_ccodekey[array_ccodekey.Length - 1].ToString().ToLower() == "cshopname") stra = "N'" + shopName + "'";
                                                else if (array_ccodekey[array_ccodekey.Length - 1].ToString().ToLower() == "isinvoice") stra = " case isInvoice when 1 then '是' else '否' end ";
                                                else if (array_ccodekey[array_ccodekey.Length - 1].ToString().ToLower() == "pay_time") stra = "CONVERT(varchar," + array_ccodekey[array_ccodekey.Length - 1].ToString() + ", 20 ) ";
                                                else stra = "isnull(" + array_ccodekey[array_ccodekey.Length - 1].ToString() + ",'')";
                                                execStr1 = execStr1 + stra + "),0," + cdefineLens[retds1["cDefineKey"].ToString()] + "),";
                                        }
                                        execStr1 = execStr1.Remove(execStr1.Length - 1);

                                        execStr1 = execStr1 + " where autoID in (select autoid from " + ebMainTable1 + ")";
                                    }
                                }
                                retds1.Close();
                                if (execStr1.Length > 0) SqlDB.ExecuteNonQuery(comConn, execStr1);

                                ucost = DateTime.Now.Subtract(tmDate1);
                                logStr = "处理自定义项转换结束[" + DateTime.Now.ToString() + "],用时[" + ucost.TotalSeconds + "秒]";
                                LogHelper.Logger(logStr);
                                #endregion
                            }
                            EBPubClass.DropTable(ebMainTable1, null, comConn);

                            // The trades that got voucher codes become the list handed to the PTO
                            // and confirmation stages after the catch.
                            this.ObjParam.AutoIDList = nTidList.ToList();
                        }
                        else
                        {
                            this.ObjParam.AutoIDList = new List<string>();
                        }
                        EBPubClass.DropTable(ebTempIds, null, comConn);
                    }

                }
            }
            catch (Exception ex)
            {
                string istable = "";
                // When the message contains the string truncation text, a hint is added saying the
                // custom field mapping may exceed the trade's custom field size. Any exception is
                // logged with its stack trace, and Do returns false.
                if (ex.Message.Contains("截断字符串")) istable = " 请检查其他设置中自定义项信息对照是否超过订单自定义项的存储范围。";
                LogHelper.Logger("[" + System.DateTime.Now.ToString() + "]订单匹配错误：" + ex.Message + istable + ex.StackTrace);
                return false;
            }

            //拆分PTO子件订单明细
            if (this.ObjParam.AutoIDList.Count > 0)
            {
                // Runs only for the step path, since the batch path has returned. Unlike the batch
                // path, it reads bSplitPtoItems straight from the account settings. The split,
                // pre-delivery and refund steps match the batch path but use inline IN lists.
                if (EBPubClass.GetAccInfo("bSplitPtoItems", comConn))
                {
                    List<string> aPtoTidList = EBPubClass.SplitPtoItems(this.ObjParam.AutoIDList, _objParam.User_Token, null, false);

                    if (aPtoTidList != null && aPtoTidList.Count > 0)
                    {
                        //先清除原有订单行
                        SqlDB.ExecuteNonQuery(comConn, "delete from EB_OrderSub where iTradeID in (" + String.Join(",", aPtoTidList.ToArray<string>()) + ")");
                        this.ObjParam.AutoIDList = this.ObjParam.AutoIDList.Except(aPtoTidList).ToList();
                    }
                    if (this.ObjParam.AutoIDList.Count > 0)
                    {
                        SqlDB.ExecuteNonQuery(comConn, "update eb_ordersub set dpremodate = (case isnull(i.iInvAdvance,0) when 0 then null else dateadd(day, isnull(i.iInvAdvance,0),getdate()) end) from eb_ordersub s inner join inventory i on s.cinvcode = i.cinvcode and s.itradeid in (" + String.Join(",", this.ObjParam.AutoIDList.ToArray<string>()) + ")");

                        if (!blnNeedReSync)
                        {
                            SqlDB.ExecuteNonQuery(comConn, "update EB_RefundDetails set EB_RefundDetails.cItemOID=od.cItemID ,cwhcode =od.cWhCode ,cFree1=od.cFree1 ,cFree2=od.cFree2 ,cFree3=od.cFree3 ,cFree4=od.cFree4 ,cFree5=od.cFree5 ,cFree6=od.cFree6 ,cFree7=od.cFree7 ,cFree8=od.cFree8 ,cFree9=od.cFree9 ,cFree10=od.cFree10  from EB_RefundDetails re inner join EB_RefundOrder  ro on ro.AutoID =re.ParentID inner  join EB_Trade  eb  on eb.tid =ro.tid inner join EB_Order od on  od.parentID  =eb.autoID   and  od .num_iid = re.num_iid  where od.parentID in (" + String.Join(",", this.ObjParam.AutoIDList.ToArray<string>()) + ");");
                            blnNeedReSync = true;
                        }

                        string cPToDealStr = "Select distinct re.parentid from EB_RefundDetails re inner join EB_RefundOrder  ro on ro.AutoID =re.ParentID inner  join EB_Trade  eb  on eb.tid =ro.tid inner join EB_Order od on  od.parentID  =eb.autoID   and  od .num_iid = re.num_iid  where od.parentID in (" + String.Join(",", this.ObjParam.AutoIDList.ToArray<string>()) + ")";
                        List<string> cPToTidList = new List<string>();
                        SqlDataReader drPTo = SqlDB.ExecuteReader(comConn, cPToDealStr);
                        while (drPTo.Read())
                        {
                            cPToTidList.Add(drPTo["parentid"].ToString());
                        }
                        drPTo.Close();
                        drPTo.Dispose();
                        if (cPToTidList != null && cPToTidList.Count > 0) EBPubClass.MatchPtoChildItemsForRefundOrder(cPToTidList, this.ObjParam.LoginInfo, comConn);
                    }
                }
            }

            //单笔确认及促销赠品处理
            if (this.ObjParam.AutoIDList.Count > 0)
            {
                string cTmpIds = EBPubClass.CreateTempBulkTablebyIdList(this.ObjParam.AutoIDList, "tmpids", comConn);
                // Without promotion joining, all remaining trades are stamped as confirmed, logged
                // through EB_PROC_Operationlog, and refund-synced.
                if (!EBPubClass.GetAccInfo("bConfrimJoinPromo", comConn))
                {
                    string execConfirm = "update EB_Trade Set cConfirmer = '" + cBillMakerSql + "',dConfirmTime = getdate(),sysStatus = N'UnApprove' where autoID in (select autoid from " + cTmpIds + ");";
                    SqlDB.ExecuteNonQuery(comConn, execConfirm);
                    string sLogTable = EBPubClass.CreateWellTableName("logtable", this.ObjParam.LoginInfo);
                    string sLogSql = "select autoid into  " + sLogTable + " from eb_trade where autoID in (select autoid from " + cTmpIds + ");";
                    SqlDB.ExecuteNonQuery(comConn, sLogSql);
                    sLogSql = "exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + sLogTable + " ', '1', N'自动匹配', '" + cBillMakerSql + "'";
                    SqlDB.ExecuteNonQuery(comConn, sLogSql);
                    if (!blnNeedReSync)
                    {
                        execConfirm = "update EB_RefundDetails set EB_RefundDetails.cItemOID=od.cItemID ,cwhcode =od.cWhCode ,cFree1=od.cFree1 ,cFree2=od.cFree2 ,cFree3=od.cFree3 ,cFree4=od.cFree4 ,cFree5=od.cFree5 ,cFree6=od.cFree6 ,cFree7=od.cFree7 ,cFree8=od.cFree8 ,cFree9=od.cFree9 ,cFree10=od.cFree10  from EB_RefundDetails re inner join EB_RefundOrder  ro on ro.AutoID =re.ParentID inner  join EB_Trade  eb  on eb.tid =ro.tid inner join EB_Order od on  od.parentID  =eb.autoID   and  od .num_iid = re.num_iid  where od.parentID in (select autoid from " + cTmpIds + ");";
                        SqlDB.ExecuteNonQuery(comConn, execConfirm);
                        blnNeedReSync = true;
                    }
                }
                else
                {
                    // With promotion joining, non-prepaid trades go into the input table for
                    // EB_PROC_PromotionCalculate. It answers through the same "true", "none" or
                    // failure output as the batch procedures.
                    string tmpTradeTable = EBPubClass.CreateRanTableName("trade", this.ObjParam.LoginInfo); //促销用的单据表
                    string tmpPromoTable = EBPubClass.CreateRanTableName("tradePromotion", this.ObjParam.LoginInfo); //返回的促销行表
                    SqlDB.ExecuteNonQuery(comConn, "select autoid into " + tmpTradeTable + " from eb_trade where isnull(bprepaid,0)<>1 and autoid in (select autoid from " + cTmpIds + ")");

                    //----促销匹配过程开始
                    SqlCommand pcommand = new SqlCommand();
                    pcommand.Connection = comConn;
                    pcommand.CommandTimeout = 0;
                    pcommand.CommandType = System.Data.CommandType.StoredProcedure;
                    pcommand.CommandText = "EB_PROC_PromotionCalculate";
                    SqlParameter cTradeTemp = SqlDB.BuildInParameter("tradeTemp", SqlDbType.NVarChar, 100, tmpTradeTable);
                    SqlParameter cTradePromotion = SqlDB.BuildInParameter("tradePromotion", SqlDbType.NVarChar, 100, tmpPromoTable);
                    SqlParameter pReturn = SqlDB.BuildOutParameter("Return", SqlDbType.NVarChar, 5);
                    pcommand.Parameters.Add(pReturn);
                    pcommand.Parameters.Add(cTradeTemp);
                    pcommand.Parameters.Add(cTradePromotion);
                    pcommand.ExecuteNonQuery();
                    if (pReturn.Value != null && pReturn.Value.ToString() == "true")
                    {
                        // Trades with promotion rows are split from the rest. Example: list
                        // {1,2,3} and promotions on {2}: trades 1 and 3 are confirmed at once and
                        // become the list. Trade 2 is added back only if its gift lines succeed.
                        List<string> promoTradeIds = EBPubClass.AsEnumerable(SqlDB.ExecuteDataSet(comConn, "select tradeID from " + tmpPromoTable).Tables[0]).ToList().Select(p => p["tradeID"].ToString()).Distinct().ToList();
                        IEnumerable<string> noPromoTradeIds = this.ObjParam.AutoIDList.Except(promoTradeIds);
                        if (noPromoTradeIds.Count() > 0)
                        {
                            //没有促销的订单直接确认
                            string execConfirm = "update EB_Trade Set cConfirmer = '" + cBillMakerSql + "',dConfirmTime = getdate(),sysStatus = N'UnApprove' where autoID in (" + String.Join(",", noPromoTradeIds.ToArray()) + ")";
                            SqlDB.ExecuteNonQuery(comConn, execConfirm);
                            string sLogTable = EBPubClass.CreateWellTableName("logtable", this.ObjParam.LoginInfo);
                            string sLogSql = "select autoid into  " + sLogTable + " from eb_trade where autoID in (select autoid from " + cTmpIds + ");";
                            SqlDB.ExecuteNonQuery(comConn, sLogSql);
                            sLogSql = "exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + sLogTable + " ', '1', N'自动匹配', '" + cBillMakerSql + "'";
                            SqlDB.ExecuteNonQuery(comConn, sLogSql);
                            if (!blnNeedReSync)
                            {
                                execConfirm = "update EB_RefundDetails set EB_RefundDetails.cItemOID=od.cItemID ,cwhcode =od.cWhCode ,cFree1=od.cFree1 ,cFree2=od.cFree2 ,cFree3=od.cFree3 ,cFree4=od.cFree4 ,cFree5=od.cFree5 ,cFree6=od.cFree6 ,cFree7=od.cFree7 ,cFree8=od.cFree8 ,cFree9=od.cFree9 ,cFree10=od.cFree10  from EB_RefundDetails re inner join EB_RefundOrder  ro on ro.AutoID =re.ParentID inner  join EB_Trade  eb  on eb.tid =ro.tid inner join EB_Order od on  od.parentID  =eb.autoID   and  od .num_iid = re.num_iid   where od.parentID in (" + String.Join(",", noPromoTradeIds.ToArray()) + ")";
                                SqlDB.ExecuteNonQuery(comConn, execConfirm);
                                blnNeedReSync = true;
                            }
                            this.ObjParam.AutoIDList = noPromoTradeIds.ToList();
                        }
                        else
                        {
                            this.ObjParam.AutoIDList = new List<string>();
                        }

                        //有促销的订单逐笔增加赠品行后确认
                        if (promoTradeIds.Count > 0)
                        {
                            foreach (string tradeID in promoTradeIds)
                            {
                                // Each promoted trade gets its own transaction on the shared
                                // connection, so a failure undoes only that trade's gift lines and
                                // confirmation.
                                SqlTransaction trans = comConn.BeginTransaction();
                                SqlCommand sqlcommand = new SqlCommand();
                                sqlcommand.Connection = comConn;
                                sqlcommand.Transaction = trans;
                                sqlcommand.CommandTimeout = 0;
                                sqlcommand.CommandType = System.Data.CommandType.Text;
                                try
                                {
                                    string sLogTable = EBPubClass.CreateWellTableName("logtable", this.ObjParam.LoginInfo);
                                    sqlcommand.CommandText = "select autoid into  " + sLogTable + " from eb_trade where autoID in (select autoid from " + cTmpIds + ");";
                                    sqlcommand.ExecuteNonQuery();
                                    // The self-assigning update counts the trade only if it is
                                    // still UnApprove, not closed and not held. A count of 0 logs
                                    // an error and commits. The trade is then skipped and not
                                    // added back.
                                    sqlcommand.CommandText = "update eb_trade set trade_memo = trade_memo where autoid = " + tradeID + " and sysstatus = N'UnApprove' and isClosed <> 1 and isHold <> 1";
                                    if (sqlcommand.ExecuteNonQuery() == 0)
                                    {
                                        sqlcommand.CommandType = System.Data.CommandType.Text;
                                        sqlcommand.CommandText = "insert into EB_ErrLog (tid, cErrLog, cAction, time) select tid,N'订单已被修改或删除，增加线下赠品失败',N'自动匹配',getdate() from eb_trade where autoid = " + tradeID;
                                        sqlcommand.ExecuteNonQuery();
                                        trans.Commit();
                                        continue;
                                    }
                                    sqlcommand.CommandType = System.Data.CommandType.StoredProcedure;
                                    sqlcommand.CommandText = "EB_PROC_PromotionExcute";
                                    SqlParameter cshopid = SqlDB.BuildInParameter("cshopid", SqlDbType.NVarChar, 50, this.ObjParam.ShopID.ToString());
                                    SqlParameter cTradeID = SqlDB.BuildInParameter("cTradeID", SqlDbType.NVarChar, 50, tradeID);
                                    SqlParameter cTable = SqlDB.BuildInParameter("cTable", SqlDbType.NVarChar, 100, tmpPromoTable);
                                    SqlParameter eReturn = SqlDB.BuildOutParameter("Return", SqlDbType.NVarChar, 5);
                                    sqlcommand.Parameters.Add(eReturn);
                                    sqlcommand.Parameters.Add(cshopid);
                                    sqlcommand.Parameters.Add(cTradeID);
                                    sqlcommand.Parameters.Add(cTable);
                                    sqlcommand.ExecuteNonQuery();
                                    // A null or "false" result logs an error and leaves the trade
                                    // unconfirmed. Otherwise the trade is stamped, logged and
                                    // refund-synced inside the same transaction.
                                    if (eReturn.Value == null || eReturn.Value.ToString() == "false")
                                    {
                                        sqlcommand.CommandType = System.Data.CommandType.Text;
                                        sqlcommand.CommandText = "insert into EB_ErrLog (tid, cErrLog, cAction, time) select tid,N'增加线下促销赠品行失败导致确认不成功',N'自动匹配',getdate() from eb_trade where autoid = " + tradeID;
                                        sqlcommand.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        sqlcommand.CommandType = System.Data.CommandType.Text;
                                        sqlcommand.CommandText = "update EB_Trade Set cConfirmer = '" + cBillMakerSql + "',dConfirmTime = getdate(),sysStatus = N'UnApprove' where autoid = " + tradeID;
                                        sqlcommand.ExecuteNonQuery();
                                        sqlcommand.CommandType = System.Data.CommandType.StoredProcedure;
                                        sqlcommand.CommandText = "EB_PROC_Operationlog";
                                        SqlParameter logId = SqlDB.BuildInParameter("id", SqlDbType.NVarChar, 50, "null");
                                        SqlParameter logTid = SqlDB.BuildInParameter("tid", SqlDbType.NVarChar, 50, "null");
                                        SqlParameter logWhere = SqlDB.BuildInParameter("where", SqlDbType.NVarChar, 100, "select autoid  from  " + sLogTable + " ");
                                        SqlParameter logBatch = SqlDB.BuildInParameter("bBatch", SqlDbType.NVarChar, 100, "1");
                                        SqlParameter logAction = SqlDB.BuildInParameter("action", SqlDbType.NVarChar, 100, "订单匹配");
                                        SqlParameter logUser = SqlDB.BuildInParameter("cUser", SqlDbType.NVarChar, 100, cBillMaker);
                                        // Clears the execute procedure's parameters, because the
                                        // same command now calls EB_PROC_Operationlog with a
                                        // different parameter set.
                                        sqlcommand.Parameters.Clear();
                                        sqlcommand.Parameters.Add(logId);
                                        sqlcommand.Parameters.Add(logTid);
                                        sqlcommand.Parameters.Add(logWhere);
                                        sqlcommand.Parameters.Add(logBatch);
                                        sqlcommand.Parameters.Add(logAction);
                                        sqlcommand.Parameters.Add(logUser);
                                        sqlcommand.ExecuteNonQuery();
                                        if (!blnNeedReSync)
                                        {
                                            sqlcommand.CommandType = System.Data.CommandType.Text;
                                            sqlcommand.CommandText = "update EB_RefundDetails set EB_RefundDetails.cItemOID=od.cItemID ,cwhcode =od.cWhCode ,cFree1=od.cFree1 ,cFree2=od.cFree2 ,cFree3=od.cFree3 ,cFree4=od.cFree4 ,cFree5=od.cFree5 ,cFree6=od.cFree6 ,cFree7=od.cFree7 ,cFree8=od.cFree8 ,cFree9=od.cFree9 ,cFree10=od.cFree10  from EB_RefundDetails re inner join EB_RefundOrder  ro on ro.AutoID =re.ParentID inner  join EB_Trade  eb  on eb.tid =ro.tid inner join EB_Order od on  od.parentID  =eb.autoID   and  od .num_iid = re.num_iid  where od.parentID = " + tradeID;
                                            sqlcommand.ExecuteNonQuery();
                                            blnNeedReSync = true;
                                        }
                                        this.ObjParam.AutoIDList.Add(tradeID);
                                    }
                                    trans.Commit();
                                }
                                catch (SqlException sexc)
                                {
                                    // Rolls back this trade only. The error row is written outside
                                    // the transaction, with quotes removed from the message, and
                                    // the loop continues with the next trade.
                                    trans.Rollback();
                                    trans = null;
                                    SqlDB.ExecuteNonQuery(comConn, "insert into EB_ErrLog (tid, cErrLog, cAction, time) select tid,N'增加线下促销赠品行失败导致匹配不成功 " + sexc.Message.Replace("'", "") + "',N'自动匹配',getdate() from eb_trade where autoid = " + tradeID);
                                }
                            }
                        }
                    }
                    else if (pReturn.Value != null && pReturn.Value.ToString() == "none")
                    {
                        // No promotion applies: every remaining trade is stamped, logged and
                        // refund-synced.
                        string execConfirm = "update EB_Trade Set cConfirmer = '" + cBillMakerSql + "',dConfirmTime = getdate(),sysStatus = N'UnApprove' where autoID in (select autoid from " + cTmpIds + ");";
                        SqlDB.ExecuteNonQuery(comConn, execConfirm);
                        string sLogTable = EBPubClass.CreateWellTableName("logtable", this.ObjParam.LoginInfo);
                        string sLogSql = "select autoid into  " + sLogTable + " from eb_trade where autoID in (select autoid from " + cTmpIds + ");";
                        SqlDB.ExecuteNonQuery(comConn, sLogSql);
                        sLogSql = "exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + sLogTable + " ', '1', N'自动匹配', '" + cBillMakerSql + "'";
                        SqlDB.ExecuteNonQuery(comConn, sLogSql);
                        if (!blnNeedReSync)
                        {
                            execConfirm = "update EB_RefundDetails set EB_RefundDetails.cItemOID=od.cItemID ,cwhcode =od.cWhCode ,cFree1=od.cFree1 ,cFree2=od.cFree2 ,cFree3=od.cFree3 ,cFree4=od.cFree4 ,cFree5=od.cFree5 ,cFree6=od.cFree6 ,cFree7=od.cFree7 ,cFree8=od.cFree8 ,cFree9=od.cFree9 ,cFree10=od.cFree10  from EB_RefundDetails re inner join EB_RefundOrder  ro on ro.AutoID =re.ParentID inner  join EB_Trade  eb  on eb.tid =ro.tid inner join EB_Order od on  od.parentID  =eb.autoID   and  od .num_iid = re.num_iid  where od.parentID in (select autoid from " + cTmpIds + ");";
                            SqlDB.ExecuteNonQuery(comConn, execConfirm);
                            blnNeedReSync = true;
                        }
                    }
                    else
                    {
                        // Calculation failed: all trades in the input table are logged and the
                        // list is emptied, so ConfirmCount becomes 0.
                        SqlDB.ExecuteNonQuery(comConn, "insert into EB_ErrLog (tid, cErrLog, cAction, time) select b.tid,N'批量匹配促销赠品失败导致匹配不成功',N'自动匹配',getdate() from " + tmpTradeTable + " a inner join eb_trade b on a.autoid = b.autoid");
                        this.ObjParam.AutoIDList = new List<string>();
                    }
                    //----促销匹配过程结束
                    EBPubClass.DropTable(tmpTradeTable, null, comConn);
                    EBPubClass.DropTable(tmpPromoTable, null, comConn);
                }
                // ConfirmCount is set only when trades reached this stage. An empty list leaves
                // any earlier value in ObjParam.
                this.ObjParam.ConfirmCount = this.ObjParam.AutoIDList.Count;
                EBPubClass.DropTable(cTmpIds, null, comConn);
            }

            DateTime tmDate2 = DateTime.Now;
            TimeSpan cost = tmDate2.Subtract(dtBegin);
            // The closing log reports total seconds since the start and the confirmed count.
            logStr = "**EB_Log[TradeConfirmBP-订单确认]：订单确认结束[" + DateTime.Now.ToString()+ "]，用时[" + cost.TotalSeconds + "]秒，确认成功订单数量：[" +this.ObjParam.ConfirmCount.ToString() +"]*****************";
            LogHelper.Logger(logStr);

            comConn.Close();
            comConn.Dispose();

            return true;
            }
        }
    }
}
