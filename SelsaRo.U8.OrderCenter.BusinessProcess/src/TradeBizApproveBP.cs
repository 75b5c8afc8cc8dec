/*
 * Runs the customer-audit step for a batch of e-commerce trades over one SQL Server connection
 * that Do opens and closes itself. The requested ids are first widened to every unaudited open
 * trade that shares a ship lot, then filtered by EBPubClass.ApproveCheck. The remaining trades are
 * split three ways: udh-platform and store-type trades are marked audited at once, and unposted
 * non-udh trades are moved to ShipConfirm. The rest go through an optional merged-promotion
 * calculation and an available-stock precheck, then one transaction that stamps the auditor, logs
 * the operation, runs the shipment, position and batch procedures and commits stock quantities. Id
 * sets pass between these steps as temporary tables joined on autoid. Results come back through
 * ObjParam, where BizAuditCount is the number of trades audited and AutoIDList is emptied on
 * several failure paths.
 */
using System;
using System.Data.Common;
using System.IO.Compression;
using System.EnterpriseServices;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using SelsaRo.U8.Framework.LoginContext;


using SelsaRo.U8.EB.BusinessDB;
using System.Linq;
using System.Text;
using SelsaRo.U8.Framework.SecurityCommon;
using SelsaRo.U8.Framework.Login.UI;
using System.Web;
using SelsaRo.U8.Framework.Login.BO;
using SelsaRo.U8.EB.SwitchCenter.ServiceClient;


namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 交易订单客审
    /// </summary>
    public class TradeBizApproveBP
    {
        #region 属性

        /// <summary>
        /// Holds the request. Do reads AutoIDList, LoginInfo, ShopID and User_Token from it and
        /// writes its results back into BizAuditCount and AutoIDList, so the caller inspects this
        /// same object after Do returns.
        /// </summary>
        ObjParam _objParam;
        /// <summary>
        /// 传入参数
        /// </summary>
        public ObjParam ObjParam
        {
            get { return _objParam; }
            set { _objParam = value; }
        }

        /// <summary>
        /// Chooses whose name goes into cBizAuditer. When true, the shop's cOperator is looked up
        /// by ShopID; otherwise the logged-in user name is used.
        /// </summary>
        bool _isSysRequest;
        /// <summary>
        /// 是否系统请求，非手动客审
        /// </summary>
        public bool IsSysRequest
        {
            get { return _isSysRequest; }
            set { _isSysRequest = value; }
        }

        #endregion

        #region 主方法

        /// <summary>
        /// 方法入口点
        /// </summary>
        /// <returns></returns>
        public bool Do()
        {
            // These two names are declared outside the try so the outer finally can drop both
            // tables on every exit. They stay empty until the matching table is created.
            string rndTargetTable = "";
            string rndSourceTable = "";
            List<string> DetailTidlist = new List<string>();
            string LogContent = "**EB_Log[TradeBizApproveBP-订单客审]：订单客审开始["
                              + DateTime.Now.ToString() + "]，客审订单数量：[" + this.ObjParam.AutoIDList.Count + "]*****************";
            LogHelper.Logger(LogContent);
            // Start time for the elapsed-seconds figure in the closing log, which is only written
            // when Do reaches its last line.
            DateTime proccheckstart = DateTime.Now;
            // One connection serves every query, procedure and the transaction below. The outer
            // finally closes and disposes it, including on the early returns.
            SqlConnection myConnectionSql = new SqlConnection(this.ObjParam.LoginInfo.ConnectionStringForNet);
            myConnectionSql.Open();

            try
            {
              try
              {
                #region  需要财审免审判断的交易客审

                // Stays true unless CommitOutQuantity reports a failure. Together with the
                // position check, it decides between commit and rollback.
                bool blnIsCHKSuccess = true;

              
                List<string> idlist = null;
                string cUser = "";
                //初始订单自动编号
                if (this.ObjParam.AutoIDList == null || this.ObjParam.AutoIDList.Count == 0)
                {
                    // A missing or empty request ends Do with false before any table is created.
                    return false;
                }

                //客户化需求：需要先判断互斥条件
                idlist = this.ObjParam.AutoIDList;

                //客户要求增加发货号条件，必须根据销售订单整体经过客审了才能客审
                string rndShipLotTable = EBPubClass.CreateTempBulkTablebyIdList(idlist, "audit_tmpids", myConnectionSql);
                // Widens the batch to every unaudited, open, not-held trade that shares a
                // non-empty cshiplot with a requested trade, so a ship lot is audited as a whole.
                // For example, requesting trade 5 with cshiplot L1, while trades 6 and 7 also
                // carry L1 and are unaudited, yields the set {5, 6, 7} after the Distinct below.
                DataSet plDS = SqlDB.ExecuteDataSet(myConnectionSql, "select distinct autoid from eb_trade where isnull(cBizAuditer,'')='' and isnull(isclosed,0)=0 and isnull(ishold,0)=0 and isnull(cshiplot,'')<>'' and  cshiplot in(select cshiplot from eb_trade t inner join " + rndShipLotTable + " tmp on tmp.autoid=t.autoid);");
                DetailTidlist = plDS.Tables[0].AsEnumerable().Select(p => p["autoid"].ToString()).ToList();
                DetailTidlist.AddRange(idlist);
                DetailTidlist = DetailTidlist.Distinct().ToList();
                idlist = DetailTidlist;
                plDS.Dispose();

                // The ship-lot lookup table is no longer needed once the widened list is in
                // memory.
                EBPubClass.DropTable(rndShipLotTable, null, myConnectionSql);

                //调用客审检查方法
                LogContent = "客审检查开始[" + DateTime.Now.ToString() + "]";
                LogHelper.Logger(LogContent);
                DateTime chkstart = DateTime.Now;
                // ApproveCheck returns the ids that pass the audit checks. An empty result ends Do
                // with false, and the finally block still closes the connection.
                idlist = EBPubClass.ApproveCheck(myConnectionSql, idlist, this.ObjParam);
                TimeSpan tschk = DateTime.Now.Subtract(chkstart);
                LogContent = "客审检查结束[" + DateTime.Now.ToString() + "],用时[" + tschk.TotalSeconds + "秒]";
                LogHelper.Logger(LogContent);
                if (idlist.Count == 0)               
                {
                    return false;
                }                
                //避免排除无需处理的单据
              DetailTidlist = idlist;

                // System requests are recorded under the shop's cOperator rather than the
                // logged-in user; when the shop has no row, the logged-in user is taken instead.
                if (IsSysRequest == true)
                {
                    string approver_SQL = "select top 1 cOperator from EB_Shop where oid = @oid;";
                    SqlCommand cmdApprover = new SqlCommand(approver_SQL, myConnectionSql);
                    cmdApprover.Parameters.AddWithValue("@oid", ObjParam.ShopID);
                    cUser = Convert.ToString(cmdApprover.ExecuteScalar() ?? this.ObjParam.LoginInfo.UserInfo.UserName);
                    cmdApprover.Dispose();
                }
                else
                {
                    cUser = this.ObjParam.LoginInfo.UserInfo.UserName;
                }
                // Quotes are doubled because cUser is concatenated into SQL string literals in
                // several statements below. A null name becomes an empty string.
                cUser = (cUser ?? "").Replace("'", "''");
                // rndTargetTable keeps the full checked list for the whole run. The inner catch
                // uses it to write an error row for each trade, even after trades have been split
                // off.
                rndTargetTable = EBPubClass.CreateTempBulkTablebyIdList(DetailTidlist, "audit_tmpIdtbl", myConnectionSql);                
                // Three reads over the same checked list pick out trades handled outside the main
                // path. These are trades of shops on the udh platform, trades with istoretype 2
                // that have order lines, and non-udh trades whose btradeposted is null. The
                // builder is cleared after each read so it can be reused.
                StringBuilder getUDHIDSql = new StringBuilder();
                getUDHIDSql.Append("select distinct e.autoid from eb_trade e ");
                getUDHIDSql.Append(" inner join eb_shop p on p.oid=e.cShopID ");
                getUDHIDSql.Append(" inner join " + rndTargetTable + " tmp on tmp.autoid=e.autoid ");
                getUDHIDSql.Append(" where p.cEBPlatform='udh';");
                DataSet getUDHDS = SqlDB.ExecuteDataSet(myConnectionSql, getUDHIDSql.ToString());
                getUDHIDSql.Remove(0, getUDHIDSql.Length);
                
                getUDHIDSql.Append("select distinct e.autoid from eb_trade e ");
                getUDHIDSql.Append(" inner join EB_Order o on e.autoid = o.parentid ");
                getUDHIDSql.Append(" inner join " + rndTargetTable + " tmp on tmp.autoid=e.autoid ");
                getUDHIDSql.Append(" where isnull(e.istoretype,0)  = 2;");
                DataSet getStoreDS = SqlDB.ExecuteDataSet(myConnectionSql, getUDHIDSql.ToString());
                getUDHIDSql.Remove(0, getUDHIDSql.Length);
                
                getUDHIDSql.Append("select distinct e.autoid from eb_trade e ");
                getUDHIDSql.Append(" inner join eb_shop p on p.oid=e.cShopID ");
                getUDHIDSql.Append(" inner join " + rndTargetTable + " tmp on tmp.autoid=e.autoid ");
                getUDHIDSql.Append(" where p.cEBPlatform<>'udh' and e.btradeposted is null;");
                DataSet getNonPosted = SqlDB.ExecuteDataSet(myConnectionSql, getUDHIDSql.ToString());
                getUDHIDSql.Remove(0, getUDHIDSql.Length);


                // udh trades get the audit stamp directly, with no promotion, stock or transaction
                // steps, and are counted in BizAuditCount. Except removes them from the working
                // list so they are not processed again.
                if (getUDHDS != null && getUDHDS.Tables[0].Rows.Count > 0)
                {
                    List<string> udhIdlist = getUDHDS.Tables[0].AsEnumerable().Select(p => p["autoid"].ToString()).ToList();
                    DetailTidlist = DetailTidlist.Distinct().ToList().Except(udhIdlist).ToList();

                    string rndUDHTable = EBPubClass.CreateTempBulkTablebyIdList(udhIdlist, "udhIdtbl", myConnectionSql);
                    string updateUDHSql = "update EB_Trade set cBizAuditer = '" + cUser
                                        + "',cLocker =null,dBizAuditTime = getdate(),cApproveLog = N'',cApproveFlag = N'' where autoID in (select autoid from "
                                        + rndUDHTable + ") ;";
                    SqlDB.ExecuteNonQuery(myConnectionSql, updateUDHSql);
                    this.ObjParam.BizAuditCount += udhIdlist.Count;
                    EBPubClass.DropTable(rndUDHTable, null, myConnectionSql);
                }
                // Store-type trades get the same direct audit stamp as udh trades and are added to
                // BizAuditCount.
                if (getStoreDS != null && getStoreDS.Tables[0].Rows.Count > 0)
                {
                    List<string> StoreIdlist = getStoreDS.Tables[0].AsEnumerable().Select(p => p["autoid"].ToString()).ToList();
                    DetailTidlist = DetailTidlist.Distinct().ToList().Except(StoreIdlist).ToList();

                    string rndStoreTable = EBPubClass.CreateTempBulkTablebyIdList(StoreIdlist, "storeIdtbl", myConnectionSql);
                    string updateStoreSql = "update EB_Trade set cBizAuditer = '" + cUser
                                        + "',cLocker =null,dBizAuditTime = getdate(),cApproveLog = N'',cApproveFlag = N'' where autoID in (select autoid from "
                                        + rndStoreTable + ") ;";
                    SqlDB.ExecuteNonQuery(myConnectionSql, updateStoreSql);
                    this.ObjParam.BizAuditCount += StoreIdlist.Count;
                    EBPubClass.DropTable(rndStoreTable, null, myConnectionSql);
                }
                // Unposted non-udh trades are not audited here. They are moved to sysstatus
                // ShipConfirm with isupload 1, dropped from the working list, and not added to
                // BizAuditCount.
                if (getNonPosted != null && getNonPosted.Tables[0].Rows.Count > 0)
                {
                    List<string> NonPostedIdlist = getNonPosted.Tables[0].AsEnumerable().Select(p => p["autoid"].ToString()).ToList();
                    DetailTidlist = DetailTidlist.Distinct().ToList().Except(NonPostedIdlist).ToList();
                    string rndNonPostedTable = EBPubClass.CreateTempBulkTablebyIdList(NonPostedIdlist, "nonPostedIdtbl", myConnectionSql);

                    getUDHIDSql.Append("update e set sysstatus=N'ShipConfirm',isupload=1,dUploadTime=getdate() from eb_trade e inner join " + rndNonPostedTable + " tmp on tmp.autoid=e.autoid");
                    SqlDB.ExecuteNonQuery(myConnectionSql, getUDHIDSql.ToString());
                    getUDHIDSql.Remove(0, getUDHIDSql.Length);

                    EBPubClass.DropTable(rndNonPostedTable, null, myConnectionSql);
                }
                getUDHDS.Dispose();
                getStoreDS.Dispose();
                getNonPosted.Dispose();

                // rndSourceTable holds what is left for the full audit path. Every later step
                // reads and shrinks this table rather than the in-memory list.
                if (DetailTidlist.Count > 0)
                {
                    rndSourceTable = EBPubClass.CreateTempBulkTablebyIdList(DetailTidlist, "audit_noudhmainID", myConnectionSql);
                }
                else
                {
                    // When the direct branches handled every trade, BizAuditCount is set to the
                    // size of the original request rather than the widened list. Returning here
                    // skips the closing log.
                    this.ObjParam.BizAuditCount = this.ObjParam.AutoIDList.Count;
                    return true;
                }

                bool tranStarted = false;
                bool blnProm = false;
                List<string> dicPromIds = new List<string>();
                //获取参数：单据审核时，可发量检查是否包含当前审核单的量
                bool AvaQtyIsContainsThisBill = EBPubClass.getAccInfomationBySysID("bPassOrderAuditCheckAvaQty", "EB", myConnectionSql);

                // Only names are made here. rndTradeTemp is created by the select-into below, and
                // the other two names are passed to the promotion procedures.
                string rndTradeTemp = EBPubClass.CreateRanTableName("trade", this.ObjParam.LoginInfo);
                string rndTradePromotionTemp = EBPubClass.CreateRanTableName("tradePromotion", this.ObjParam.LoginInfo);
                string rndSTTempItemPromo = EBPubClass.CreateRanTableName("promoall", this.ObjParam.LoginInfo);
                // The merged promotion runs only when bMergeJoinPromo is on, and this calculation
                // step runs before the transaction is opened.
                if (EBPubClass.GetAccInfo("bMergeJoinPromo", myConnectionSql) == true)
                {
                    // Copies the not-held, non-prepaid trades with a groupKey that is their
                    // cshiplot, or their autoid as text when no lot is set. For example, autoid 12
                    // without a lot gets "12", while trades 13 and 14 in lot L1 both get "L1".
                    SqlDB.ExecuteNonQuery(myConnectionSql, "select autoid,cast(case when isnull(cshiplot,'')='' then cast(autoid as nvarchar(20)) else  isnull(cshiplot,'') end  as nvarchar(20)) as groupKey into " + rndTradeTemp + " from eb_trade where isHold=0 and isnull(bprepaid,0) =0 and autoid in (select autoid from " + rndSourceTable + ")");
                    SqlCommand cmdPromotionMerge = new SqlCommand();
                    cmdPromotionMerge.Connection = myConnectionSql;
                    cmdPromotionMerge.CommandTimeout = 0;
                    cmdPromotionMerge.CommandType = CommandType.StoredProcedure;
                    cmdPromotionMerge.CommandText = "EB_PROC_PromotionMergeCalc";
                    SqlParameter sourceTable = SqlDB.BuildInParameter("tradeTemp", SqlDbType.NVarChar, 100, rndTradeTemp);
                    SqlParameter targetTable = SqlDB.BuildInParameter("tradePromotion", SqlDbType.NVarChar, 100, rndTradePromotionTemp);
                    SqlParameter Single = SqlDB.BuildInParameter("isSingle", SqlDbType.Bit, 1, System.Data.SqlTypes.SqlBoolean.True);
                    SqlParameter promoall = SqlDB.BuildInParameter("promoall", SqlDbType.NVarChar, 100, rndSTTempItemPromo);
                    SqlParameter returnValue = SqlDB.BuildOutParameter("Return", SqlDbType.NVarChar, 5);
                    cmdPromotionMerge.Parameters.Clear();
                    cmdPromotionMerge.Parameters.Add(returnValue);
                    cmdPromotionMerge.Parameters.Add(sourceTable);
                    cmdPromotionMerge.Parameters.Add(targetTable);
                    cmdPromotionMerge.Parameters.Add(Single);
                    cmdPromotionMerge.Parameters.Add(promoall);
                    cmdPromotionMerge.ExecuteNonQuery();
                    // The procedure's Return output picks the branch. "true" means promotions
                    // apply and the distinct group keys are read; "none" means there is nothing to
                    // apply. Anything else, including no value, is treated as failure.
                    if (returnValue.Value!=null&&returnValue.Value.ToString() == "true")
                    {
                        blnProm = true;
                        cmdPromotionMerge.CommandType = CommandType.Text;
                        cmdPromotionMerge.CommandText = "select distinct groupKey from " + rndTradePromotionTemp;
                        DataSet dsProm = new DataSet();
                        SqlDataAdapter dapProm = new SqlDataAdapter(cmdPromotionMerge);
                        dapProm.Fill(dsProm, "ds");
                        foreach (DataRow dr in dsProm.Tables[0].Rows)
                        {
                            dicPromIds.Add(dr["groupKey"].ToString());
                        }

                        dsProm.Dispose();
                        dapProm.Dispose();
                    }
                    else if(returnValue.Value != null && returnValue.Value.ToString() == "none")
                    {
                        blnProm = false;
                    }
                    else
                    {
                        // On a calculation failure, one EB_ErrLog row is written per copied trade
                        // and both outputs are cleared. Do then returns true, so the return value
                        // alone does not show that nothing was audited.
                        SqlDB.ExecuteNonQuery(myConnectionSql, "insert into EB_ErrLog (tid, cErrLog, cAction, time) select b.tid,N'批量匹配促销赠品计算失败导致客审不成功',N'客审',getdate() from " + rndTradeTemp + " a inner join eb_trade b on a.autoid = b.autoid");
                        this.ObjParam.BizAuditCount = 0;
                        this.ObjParam.AutoIDList = new List<string>();
                        return true;
                    }
                }

                // Everything from the promotion execution to the stock commit runs in this one
                // transaction, so a rollback undoes the audit stamp, the stock flags and the
                // generated records together. The direct udh, store and ShipConfirm updates above
                // were already applied and stay in place.
                SqlTransaction tran = myConnectionSql.BeginTransaction();
                tranStarted = true;
                try
                {
                    if (blnProm == true)
                    {
                        // Applies the calculated promotions inside the transaction, for the shop
                        // in ShopID and the account in LoginInfo.
                        SqlCommand cmdPromotionExcut = new SqlCommand();
                        cmdPromotionExcut.Connection = myConnectionSql;
                        cmdPromotionExcut.Transaction = tran;
                        cmdPromotionExcut.CommandTimeout = 0;
                        cmdPromotionExcut.CommandType = CommandType.StoredProcedure;
                        cmdPromotionExcut.CommandText = "EB_PROC_PromotionMergeExcuteBatch_NewEB";
                        SqlParameter cshopid = SqlDB.BuildInParameter("cshopid", SqlDbType.NVarChar, 50, this.ObjParam.ShopID.ToString());
                        SqlParameter cTable = SqlDB.BuildInParameter("cTable", SqlDbType.NVarChar, 100, rndTradePromotionTemp);
                        SqlParameter promoall = SqlDB.BuildInParameter("promoall", SqlDbType.NVarChar, 100, rndSTTempItemPromo);
                        SqlParameter cAcc_Id = SqlDB.BuildInParameter("cAcc_Id", SqlDbType.NVarChar, 10, this.ObjParam.LoginInfo.UserInfo.AccID);
                        SqlParameter returnValue = SqlDB.BuildOutParameter("Return", SqlDbType.NVarChar, 5);
                        cmdPromotionExcut.Parameters.Clear();
                        cmdPromotionExcut.Parameters.Add(returnValue);
                        cmdPromotionExcut.Parameters.Add(cshopid);
                        cmdPromotionExcut.Parameters.Add(cTable);
                        cmdPromotionExcut.Parameters.Add(cAcc_Id);
                        cmdPromotionExcut.Parameters.Add(promoall);
                        cmdPromotionExcut.ExecuteNonQuery();
                        if (returnValue.Value != null && returnValue.Value.ToString() == "true")
                        {

                        }
                        else if (returnValue.Value != null && returnValue.Value.ToString() == "none")
                        {

                        }
                        else
                        {
                            // The transaction is rolled back before EB_ErrLog is written, so the
                            // error rows are not undone. The temp tables are then dropped outside
                            // any transaction, and Do returns false.
                            tran.Rollback();
                            tranStarted = false;
                            tran = null;
                            SqlDB.ExecuteNonQuery(myConnectionSql, "insert into EB_ErrLog (tid, cErrLog, cAction, time) select b.tid,N'批量匹配促销赠品执行失败导致客审不成功',N'客审',getdate() from " + rndTradeTemp + " a inner join eb_trade b on a.autoid = b.autoid");
                            this.ObjParam.BizAuditCount = 0;
                            this.ObjParam.AutoIDList = new List<string>();
                            #region 删除临时表
                            EBPubClass.DropTable(rndTradeTemp, null, myConnectionSql);
                            EBPubClass.DropTable(rndTradePromotionTemp, null, myConnectionSql);
                            EBPubClass.DropTable(rndSTTempItemPromo, null, myConnectionSql);
                            #endregion
                            return false;
                        }
                    // On success, the three promotion tables are dropped inside the transaction.
                    EBPubClass.DropTable(rndTradeTemp, tran, myConnectionSql);
                    EBPubClass.DropTable(rndTradePromotionTemp, tran, myConnectionSql);
                    EBPubClass.DropTable(rndSTTempItemPromo, tran, myConnectionSql);
                    cmdPromotionExcut.Dispose();
                    }

                    //检查可发量
                    int ckStock = 0;
                    if (AvaQtyIsContainsThisBill == false && !string.IsNullOrEmpty(rndSourceTable))
                    {
                        // The variable is given a fresh name for the stock-check table; the name
                        // it held before is not used after this point.
                        rndSTTempItemPromo = EBPubClass.CreateRanTableName("EBOrderForStock", this.ObjParam.LoginInfo);
                        // Copies the order lines of the remaining trades with iCheck set to null,
                        // then runs EB_PROC_CheckStockQty_NewEB over that table in the same batch.
                        // Lines whose iCheck is still null or 0 afterwards count as short of
                        // stock.
                        getUDHIDSql.Append("select o.autoid,o.parentid,tid,cwhcode,num, cast(null as int) as iCheck into " + rndSTTempItemPromo + " from eb_order o inner join "
                        + rndSourceTable + " tmp  on tmp.autoid=o.parentID;");

                        getUDHIDSql.Append("exec EB_PROC_CheckStockQty_NewEB '" + rndSTTempItemPromo + "';");
                        SqlDB.ExecuteNonQuery(tran, myConnectionSql, getUDHIDSql.ToString());
                        getUDHIDSql.Remove(0, getUDHIDSql.Length);

                        getUDHIDSql.Append("select count(distinct tid) from " + rndSTTempItemPromo + " where isnull(iCheck,0) = 0");
                        ckStock = (int)SqlDB.ExecuteScalar(tran, myConnectionSql, getUDHIDSql.ToString());
                        getUDHIDSql.Remove(0, getUDHIDSql.Length);
                        if (ckStock > 0)
                        {
                            // Builds one message per failing trade by joining its short item codes
                            // with commas; for parentid 12 with items A and B, the log reads
                            // 商品:A,B可用量不足. These updates run inside the transaction, so a later
                            // rollback clears them too.
                            Dictionary<string, string> dicSIdsErr = new Dictionary<string, string>();
                            getUDHIDSql.Append("select o.parentid,citemcode from eb_order o inner join eb_item it on it.oid=o.citemid inner join " 
                                + rndSTTempItemPromo + " tmp on tmp.autoid=o.autoid and isnull(iCheck,0)=0;");
                            DataSet dsParentID = SqlDB.ExecuteDataSet(tran, myConnectionSql, getUDHIDSql.ToString());
                            getUDHIDSql.Remove(0, getUDHIDSql.Length);
                            if (dsParentID != null && dsParentID.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow InvcodeRow in dsParentID.Tables[0].Rows)
                                {
                                    if (!dicSIdsErr.ContainsKey(InvcodeRow["parentid"].ToString()))
                                    {
                                        dicSIdsErr.Add(InvcodeRow["parentid"].ToString(), InvcodeRow["citemcode"].ToString());
                                    }
                                    else
                                    {
                                        dicSIdsErr[InvcodeRow["parentid"].ToString()] = dicSIdsErr[InvcodeRow["parentid"].ToString()] + "," + InvcodeRow["citemcode"].ToString();
                                    }
                                }
                                dsParentID.Dispose();
                            }

                            if (dicSIdsErr.Keys != null && dicSIdsErr.Keys.Count > 0)
                            {
                                foreach (string strErrId in dicSIdsErr.Keys)
                                {
                                    getUDHIDSql.Append("update eb_trade set capprovelog=N'商品:" + dicSIdsErr[strErrId].Replace("'", "''") + "可用量不足',cApproveFlag='可用量不足' where autoid=" + strErrId + ";");
                                }
                            }

                            // Failing trades are removed from rndSourceTable so the audit steps
                            // below skip them.
                            getUDHIDSql.Append("delete from " + rndSourceTable + " where autoid in (select parentid from " + rndSTTempItemPromo + " where isnull(iCheck,0) = 0);");
                            SqlDB.ExecuteNonQuery(tran, myConnectionSql, getUDHIDSql.ToString());
                            getUDHIDSql.Remove(0, getUDHIDSql.Length);
                            //发货号

                            getUDHIDSql.Append("select distinct autoid from eb_trade where isnull(cshiplot,'')<>'' and cshiplot in(select cshiplot from eb_trade where autoid in(select parentid from " + rndSTTempItemPromo + " where isnull(iCheck,0) = 0)) and autoid not in(select parentid from " + rndSTTempItemPromo + " where isnull(iCheck,0) = 0)");
                            DataSet dsStockErrIds = SqlDB.ExecuteDataSet(tran, myConnectionSql, getUDHIDSql.ToString());
                            getUDHIDSql.Remove(0, getUDHIDSql.Length);
                            List<string> listErrStockId = dsStockErrIds.Tables[0].AsEnumerable().Select(p => p["autoid"].ToString()).ToList();

                            if (listErrStockId.Count > 0)
                            {
                                //批量插入回写状态
                                getUDHIDSql.Append("update eb_trade set capprovelog=N'此电商发货号对应的订单有商品可用量不足',cApproveFlag='可用量不足' where autoid in(" + string.Join(",", listErrStockId.ToArray()) + ");");
                                getUDHIDSql.Append("delete from " + rndSourceTable + " where autoid in(" + string.Join(",", listErrStockId.ToArray()) + ")");
                                SqlDB.ExecuteNonQuery(tran, myConnectionSql, getUDHIDSql.ToString());
                            }
                            getUDHIDSql.Remove(0, getUDHIDSql.Length);

                            getUDHIDSql.Append("select count(*) from " + rndSourceTable);
                            int Idlistsum = (int)SqlDB.ExecuteScalar(tran, myConnectionSql, getUDHIDSql.ToString());

                            getUDHIDSql.Remove(0, getUDHIDSql.Length);
                            // If no trade is left, the flag updates are committed so the shortage
                            // reasons persist, and Do returns false.
                            if (Idlistsum == 0)
                            {
                                EBPubClass.DropTable(rndSTTempItemPromo, tran, myConnectionSql);
                                if (tranStarted == true)
                                {
                                    tran.Commit();
                                    tranStarted = false;
                                }
                                tran = null;
                                return false;
                               
                            }
                        }
                        EBPubClass.DropTable(rndSTTempItemPromo, tran, myConnectionSql);
                    }

                        #region 表修改,减少冲突
                        // Stamps the auditor on the trades that survived every check; cUser was
                        // quote-escaped above.
                        string strSQL = "update EB_Trade set cBizAuditer = '" + cUser + "',cLocker =null,dBizAuditTime = getdate(),cApproveLog = N'',cApproveFlag = N'' where autoID in (select autoid from " + rndSourceTable + ") ;";
                        SqlDB.ExecuteNonQuery(tran, myConnectionSql, strSQL);
                        #endregion

                        #region 记录日志
                        // The operation-log procedure receives the query text over rndSourceTable
                        // rather than a list of ids.
                        strSQL = "exec EB_PROC_Operationlog "
                                    + " 'null', 'null', N' select autoid  from  " + rndSourceTable + " ', '1', N'客审', '" + cUser + "'";
                        SqlDB.ExecuteNonQuery(tran, myConnectionSql, strSQL);
                        #endregion

                        #region 自动生成零售单分销单
                        // Runs in the same transaction as the audit stamp, so these records are
                        // undone if a later step fails.
                        strSQL = "exec eb_proc_AutomakeShipDetail  ' " + rndSourceTable + " '";
                        SqlDB.ExecuteNonQuery(tran, myConnectionSql, strSQL);
                        #endregion

                        #region 根据U8参数，对货位和批次等信息进行分配
                        if (!string.IsNullOrEmpty(rndSourceTable))
                        {
                            {
                                strSQL = "exec eb_proc_AutoMakePositionAndBatch  ' " + rndSourceTable + " '";
                                SqlDB.ExecuteNonQuery(tran, myConnectionSql, strSQL);
                            }
                        }
                        #endregion

                        #region 回写SP

                        if (!string.IsNullOrEmpty(rndSourceTable))
                        {
                            Dictionary<string, bool> dicST = new Dictionary<string, bool>();

                            #region STSetting
                            // Reads the ST stock switches into dicST for CommitOutQuantity. Each
                            // cValue must parse as a Boolean and each cName may appear only once.
                            // Otherwise an exception reaches the catch below and the transaction
                            // is rolled back.
                            strSQL = "select cName as stName,cValue as stValue from AccInformation where cSysID = N'ST' and cName in(N'bAllowZero',N'bNormalOnCheck',N'bNormalOnDispatch',N'bNormalOnTransWay',N'bNormalOnTransOut',N'bTopLowByWh',N'bTopLowByVen',N'bBatchAllowZero',N'bBatchOnCheck',N'bBatchOnDispatch',N'bBatchOnTransWay',N'bBatchOnTransOut');";
                            DataSet dsST = SqlDB.ExecuteDataSet(tran, myConnectionSql, strSQL);
                            foreach (DataRow dr in dsST.Tables[0].Rows)
                            {
                                dicST.Add(dr["stName"].ToString(), System.Convert.ToBoolean(dr["stValue"].ToString()));
                            }
                            dsST.Dispose();
                            #endregion

                            #region 现存量处理
                            // The same spid-based key goes to EB_BatchCommitStockForModify and to
                            // CommitOutQuantity, tying both calls to this session. The transaction
                            // is passed along as well.
                            object spidObj = SqlDB.ExecuteScalar(tran, myConnectionSql, "select @@spid");
                            string spidStr = "spid_" + spidObj.ToString();
                            string strOutPut = "";

                            strSQL = "exec EB_BatchCommitStockForModify  '" + rndSourceTable + "',0,1,'" + spidStr + "'";
                            SqlDB.ExecuteNonQuery(tran, myConnectionSql, strSQL);
                            Dictionary<string, string> lstResMsg = new Dictionary<string, string>();
                            blnIsCHKSuccess = EBPubClass.CommitOutQuantity(true, this.ObjParam.User_Token, spidStr, ref strOutPut, ref lstResMsg, dicST, null, null, tran, myConnectionSql);
                            #endregion

                            bool blnPositionChkSucc = true;
                            // With the setting on, the position procedure runs in mode '0' and its
                            // result is not read, so blnPositionChkSucc stays true.
                            if (AvaQtyIsContainsThisBill == true)
                                SqlDB.ExecuteNonQuery(tran, myConnectionSql, "exec usp_ebsaveinposition '" + rndSourceTable + "', '0'");
                            else
                            {
                                getUDHIDSql.Remove(0, getUDHIDSql.Length);
                                // In mode '1' the procedure returns shortage rows. Each row
                                // becomes an EB_ErrLog insert that is held in the builder and not
                                // run yet, because it must survive the rollback that follows a
                                // failed check.
                                DataSet dsErr = SqlDB.ExecuteDataSet(tran, myConnectionSql, "exec usp_ebsaveinposition '" + rndSourceTable
                                    + "', '1'");
                                if (dsErr != null && dsErr.Tables != null && dsErr.Tables[0].Rows.Count > 0)
                                {
                                    foreach (DataRow drErrs in dsErr.Tables[0].Rows)
                                    {
                                        getUDHIDSql.Append("insert into EB_ErrLog (tid, cErrLog, cAction, time) values( N'',N'存货编码["
                                            + drErrs["cInvCode"].ToString().Replace("'", "''") + "],仓库编码[" + drErrs["cWhCode"].ToString().Replace("'", "''") + "],货位编码["
                                            + drErrs["cPosCode"].ToString().Replace("'", "''") + "]货位存量不足',N'客审',getdate());");
                                    }
                                    blnPositionChkSucc = false;
                                }
                                dsErr.Dispose();
                            }

                            // A commit needs both the stock commit and the position check to
                            // succeed. BizAuditCount then grows by the working-list size minus the
                            // stock failures; for example, 10 remaining trades with 2 short of
                            // stock add 8.
                            if (blnIsCHKSuccess && blnPositionChkSucc) //如果返回的DS表为空，表示订单单据中的记录现存量和货位现存量判断通过
                            {
                                tran.Commit();
                                tranStarted = false;
                                tran = null;
                                //改变审核数量
                                this.ObjParam.BizAuditCount = this.ObjParam.BizAuditCount + DetailTidlist.Count - ckStock;
                            }
                            else
                            {
                                // On failure, everything in the transaction is undone, including
                                // the stock-shortage flags, and the buffered position errors are
                                // then written on their own. Do still goes on to return true with
                                // BizAuditCount unchanged.
                                tran.Rollback();
                                tranStarted = false;
                                tran = null;
                                if (getUDHIDSql.Length > 0)
                                {
                                    SqlDB.ExecuteNonQuery(myConnectionSql, getUDHIDSql.ToString());
                                    getUDHIDSql.Remove(0, getUDHIDSql.Length);
                                }
                            }
                        }
                        else
                        {
                            tran.Commit();
                            tranStarted = false;
                            tran = null;
                            this.ObjParam.BizAuditCount = this.ObjParam.BizAuditCount + DetailTidlist.Count;
                        }
                        #endregion 回写SP
                    }
                    catch (Exception ex)
                    {
                        // Any exception inside the transaction lands here. The transaction is
                        // rolled back if still open, and one EB_ErrLog row with the message is
                        // written for each trade in rndTargetTable, the full checked list.
                        if (tranStarted == true)
                        {
                            tran.Rollback();
                        }
                        tranStarted = false;
                        tran = null;
                        SqlDB.ExecuteNonQuery(myConnectionSql, "insert into EB_ErrLog (tid, cErrLog, cAction, time) select b.tid,N'客审不成功:" + ex.Message.Replace("'", "''") + "',N'客审',getdate() from " + rndTargetTable + " a inner join eb_trade b on a.autoid = b.autoid");

                        #region 删除临时表
                        // AutoIDList is cleared, but BizAuditCount keeps any count added by the
                        // direct udh and store branches.
                        this.ObjParam.AutoIDList = new List<string>();
                        EBPubClass.DropTable(rndTradeTemp, null, myConnectionSql);
                        EBPubClass.DropTable(rndTradePromotionTemp, null, myConnectionSql);
                        EBPubClass.DropTable(rndTargetTable, null, myConnectionSql);
                        EBPubClass.DropTable(rndSourceTable, null, myConnectionSql);
                        #endregion
                        return false;
                    }

                }
                catch (Exception ex)
                {
                    // Errors outside the transaction, including one raised while the inner catch
                    // runs, reset both outputs and log the message with its stack trace. They are
                    // then rethrown as a new exception that carries only the message.
                    this.ObjParam.BizAuditCount = 0;
                    this.ObjParam.AutoIDList = new List<string>();
                    LogHelper.Logger("[" + DateTime.Now.ToString() + "]订单客审错误：" + ex.Message + ex.StackTrace);
                    Exception eException = new Exception("订单审核错误:" + ex.Message);
                    throw eException;
                }               

                #endregion
            }
            finally
            {
                // Runs on every exit, including the early returns; both tables are dropped with no
                // transaction passed.
                EBPubClass.DropTable(rndTargetTable, null, myConnectionSql);
                EBPubClass.DropTable(rndSourceTable, null, myConnectionSql);
                myConnectionSql.Close();
                myConnectionSql.Dispose();
            }
            // Reached only when no early return was taken; logs the total seconds and the final
            // BizAuditCount.
            DateTime proccheckend = DateTime.Now;
            TimeSpan tspCheck = proccheckend.Subtract(proccheckstart);
            LogContent = "**EB_Log[TradeBizApproveBP-订单客审]：订单客审结束["
                              + DateTime.Now.ToString() + "]，用时[" + tspCheck.TotalSeconds + "]秒，客审成功订单数量：[" + this.ObjParam.BizAuditCount + "]*****************";
            LogHelper.Logger(LogContent);
            return true;

        }
        #endregion

    }
}
