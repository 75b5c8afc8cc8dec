/*
 * Confirms shipment for a batch of trade records named by ObjParam.AutoIDList, with every
 * statement on one SqlConnection opened in Do. Do first removes trades that match either of two
 * store-order conditions and logs each one to EB_ErrLog. It then marks the rest as ShipConfirm,
 * sets upload flags and status by several rules, writes operation-log entries, passes the
 * confirmed trades to a user plugin and finally calls UpdateExpressDetail. IDs reach SQL through
 * bulk-loaded temporary ID tables. UpdateExpressDetail reads the surviving IDs from _shipIdList,
 * which Do must set first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using SelsaRo.U8.Framework.LoginContext;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 发货确认
    /// </summary>
    public class TradeShipConfirmBP
    {
        /// <summary>
        /// 命令参数
        /// </summary>
        private ObjParam _objParam;
        /// <summary>
        /// 命令参数
        /// </summary>
        public ObjParam ObjParam
        {
            set { _objParam = value; }
            get { return _objParam; }
        }

        /// <summary>
        /// 是否系统命令请求
        /// </summary>
        private bool _isSysRequest;
        /// <summary>
        /// 系统命令请求
        /// </summary>
        public bool IsSysRequest
        {
            get { return _isSysRequest; }
            set { _isSysRequest = value; }
        }

        /// <summary>
        /// 过滤后的发货ID
        /// </summary>
        private List<string> _shipIdList;

        /// <summary>
        /// 业务处理
        /// </summary>
        /// <returns>处理结果</returns>
        public bool Do()
        {
            List<string> autoIdList = null;

            // Returns false before any connection exists when no IDs are supplied; a null ObjParam
            // throws here instead.
            if (this.ObjParam.AutoIDList == null || this.ObjParam.AutoIDList.Count == 0)
                return false;

            autoIdList = this.ObjParam.AutoIDList;
            if (autoIdList.Count == 0)
                return false;

            // The connection stays open for the whole method and is disposed in finally, which
            // also runs on the early false returns inside try.
            SqlConnection sqlconn = new SqlConnection(this.ObjParam.LoginInfo.ConnectionStringForNet);
            sqlconn.Open();
            try
            {
                // First filter. The IDs go into a temporary table so the join works for any list
                // size, and trades whose istoretype is 2 (null counts as 0) are removed from the
                // batch.
                string queryIdTableName = EBPubClass.CreateTempBulkTablebyIdList(autoIdList, "tmpids_store1", sqlconn);
                List<string> sysStatusList = new List<string>();

                string SQL = "select e.autoid from eb_trade e inner join " + queryIdTableName + " tmp on tmp.autoid= e.autoid where isnull(e.istoretype,0)  = 2;";
                DataSet ds = SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteDataSet(sqlconn, SQL);
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    sysStatusList = EBPubClass.AsEnumerable(ds.Tables[0]).Select(p => p["autoid"].ToString()).ToList<string>();
                    // Except is a set difference, so it also collapses repeated IDs; e.g. [5,5,7]
                    // minus [7] gives [5]. When the query finds nothing, the list keeps its
                    // duplicates.
                    autoIdList = autoIdList.Except(sysStatusList).ToList();
                    // Each removed trade gets an EB_ErrLog row keyed by its tid and stamped with
                    // the current time; this only runs when rows were found, so the IN list always
                    // has at least one ID.
                    SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(sqlconn, "insert into EB_ErrLog (tid, cErrLog, cAction, time) select tid,N'门店自提订单，发货失败',N'弃审',getdate() from eb_trade where autoid in (" + string.Join(",", sysStatusList.ToArray()) + ")");
                }
                if (ds != null)
                    ds.Dispose();
                EBPubClass.DropTable(queryIdTableName, null, sqlconn);

                // If every ID was filtered out, no trade is touched and the result is false.
                if (autoIdList.Count == 0)
                    return false;

                // Second filter with the same pattern on the narrowed list: trades with o2o_status
                // 1 are removed and logged with the same message and action.
                queryIdTableName = EBPubClass.CreateTempBulkTablebyIdList(autoIdList, "tmpids_store2", sqlconn);

                SQL = "select e.autoid from eb_trade e inner join " + queryIdTableName + " tmp on tmp.autoid= e.autoid where isnull(e.o2o_status,0) = 1;";
                ds = SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteDataSet(sqlconn, SQL);
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    sysStatusList = EBPubClass.AsEnumerable(ds.Tables[0]).Select(p => p["autoid"].ToString()).ToList<string>();
                    autoIdList = autoIdList.Except(sysStatusList).ToList();
                    SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(sqlconn, "insert into EB_ErrLog (tid, cErrLog, cAction, time) select tid,N'门店自提订单，发货失败',N'弃审',getdate() from eb_trade where autoid in (" + string.Join(",", sysStatusList.ToArray()) + ")");
                }
                if (ds != null)
                    ds.Dispose();
                EBPubClass.DropTable(queryIdTableName, null, sqlconn);

                if (autoIdList.Count == 0)
                    return false;

                // The remaining IDs are loaded into the table that every update, log query and
                // plugin lookup below joins on; it is dropped only after the log tables are
                // filled.
                queryIdTableName = EBPubClass.CreateTempBulkTablebyIdList(autoIdList, "tmpids", sqlconn);
                StringBuilder tradeSql = new StringBuilder();

                // These statements skip closed trades (null isClosed counts as open) and held
                // ones; a null isHold also fails isHold <> 1 under SQL null comparison, so those
                // trades are skipped as well.
                tradeSql.Append("update EB_Trade set sysStatus = 'ShipConfirm',dshiptime=getdate() from eb_trade t inner join " + queryIdTableName + " tmp on tmp.autoid=t.autoid where isHold <> 1 and isnull(isClosed,0) = 0;");
                // Marks a trade uploaded when some EB_Trade row with the same tid in the same shop
                // already has isupload 1; that row can be the trade itself.
                tradeSql.Append("update EB_Trade set isupload = 1, dUploadTime = getdate(), status = N'WAIT_BUYER_CONFIRM_GOODS' from eb_trade t inner join " + queryIdTableName + " tmp on tmp.autoid=t.autoid where isHold <> 1 and isnull(isClosed,0) = 0 and tid in (select tid from EB_Trade where isupload = 1 and cShopID = @ShopID);");
                // Self-pickup trades are marked uploaded and moved to WAIT_BUYER_CONFIRM_GOODS.
                tradeSql.Append("update EB_Trade set isupload = 1, dUploadTime = getdate(), status = N'WAIT_BUYER_CONFIRM_GOODS' from eb_trade t inner join " + queryIdTableName + " tmp on tmp.autoid=t.autoid where isnull(isPickSelf,0) = 1 and isHold <> 1 and isnull(isClosed,0) = 0;");
                // Trades already in one of the listed platform statuses only get the upload flag
                // and time; their status is left unchanged.
                tradeSql.Append("update EB_Trade set isupload = 1, dUploadTime = getdate() from eb_trade t inner join " + queryIdTableName + " tmp on tmp.autoid=t.autoid where isHold <> 1 and isnull(isClosed,0) = 0 and status in (N'WAIT_BUYER_CONFIRM_GOODS',N'TRADE_FINISHED',N'WAIT_GOODS_RECEIVE_CONFIRM',N'FINISHED_L',N'DS_WAIT_BUYER_RECEIVE',N'DS_DEAL_END_NORMAL',N'300',N'1000',N'ORDER_OUT_OF_WH',N'ORDER_FINISH');");
                //京东的订单&菜谱订单
                tradeSql.Append("update EB_Trade set isupload = 1, dUploadTime = getdate(), status = N'WAIT_BUYER_CONFIRM_GOODS' from eb_trade t inner join " + queryIdTableName + " tmp on tmp.autoid=t.autoid where cShipMode = N'ECDeliver' and isHold <> 1 and isnull(isClosed,0) = 0 ;");

                // All five statements run as one batch through ExecuteNonQueryByShop so that
                // @ShopID is bound; with no ShopID it is sent as NULL, and the cShopID comparison
                // then matches no rows.
                ExecuteNonQueryByShop(sqlconn, tradeSql.ToString());
                tradeSql.Remove(0, tradeSql.Length);

                // Selects batch trades that have no order line pointing at a non-virtual item,
                // e.g. one whose lines all reference items with bVirtual = 1. Unlike the updates
                // above, it does not check isHold or isClosed.
                tradeSql.Append("select distinct e.autoid from eb_trade e inner join " + queryIdTableName + " tmp on tmp.autoid=e.autoid and e.autoid not in(select parentid from EB_Order o with(nolock) inner join EB_Item i with(nolock) on i.OID = o.cItemID inner join " + queryIdTableName + " tmp on tmp.autoid=o.parentid where i.bVirtual = 0);");
                DataSet dsUpload = SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteDataSet(sqlconn, tradeSql.ToString());
                if (dsUpload != null && dsUpload.Tables[0].Rows.Count > 0)
                {
                    List<string> autoLst = EBPubClass.AsEnumerable(dsUpload.Tables[0]).Select(p => p["autoid"].ToString()).ToList<string>();
                    // Those trades are marked uploaded with status WAIT_BUYER_CONFIRM_GOODS
                    // through their own temporary table, which is dropped right after.
                    string virtualAutoIDTablename = EBPubClass.CreateTempBulkTablebyIdList(autoLst, "virtualIDtbl", sqlconn);
                    tradeSql.Remove(0, tradeSql.Length);
                    tradeSql.Append("update eb_trade set isupload = 1, dUploadTime = getdate(), status = N'WAIT_BUYER_CONFIRM_GOODS' from eb_trade t inner join " + virtualAutoIDTablename + " l on t.autoid=l.autoid;");

                    SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(sqlconn, tradeSql.ToString());
                    tradeSql.Remove(0, tradeSql.Length);

                    EBPubClass.DropTable(virtualAutoIDTablename, null, sqlconn);
                }

                // This is the filtered batch size, which still includes held or closed trades that
                // the updates skipped.
                this.ObjParam.ShipConfirmCount = autoIdList.Count;

                // Single quotes are doubled because the name is placed inside a quoted literal in
                // the exec strings below.
                string userName = (this.ObjParam.LoginInfo.UserInfo.UserName ?? string.Empty).Replace("'", "''");

                // Each log step copies matching IDs into a new table with select into, then gives
                // EB_PROC_Operationlog a query text that reads that table. This first log covers
                // every unheld, open trade.
                string sqlTableName = EBPubClass.CreateWellTableName("logtable", this.ObjParam.LoginInfo);
                string queryStringSQL = "select t.autoid into  " + sqlTableName + " from eb_trade t inner join " + queryIdTableName + " tmp on tmp.autoid=t.autoid where isHold <> 1 and isnull(isClosed,0) = 0 ;";
                SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(sqlconn, queryStringSQL);
                queryStringSQL = "exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + sqlTableName + " ', '1', N'发货确认', '" + userName + "';";
                SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(sqlconn, queryStringSQL);

                // The second log uses the same same-shop uploaded-tid condition as the earlier
                // update, so it goes through ExecuteNonQueryByShop to get @ShopID.
                string sqlTableNameForUpload = EBPubClass.CreateWellTableName("logtableUpload", this.ObjParam.LoginInfo);
                string queryStringForUploadSQL = "select t.autoid into  " + sqlTableNameForUpload + " from eb_trade t inner join " + queryIdTableName + " tmp on tmp.autoid=t.autoid where isHold <> 1 and isnull(isClosed,0) = 0 and tid in (select tid from EB_Trade where isupload = 1 and cShopID = @ShopID);";
                ExecuteNonQueryByShop(sqlconn, queryStringForUploadSQL);
                queryStringForUploadSQL = "exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + sqlTableNameForUpload + " ', '1', N'上传', '" + userName + "';";
                SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(sqlconn, queryStringForUploadSQL);

                // The third log records the upload of self-pickup trades, mirroring the
                // self-pickup update.
                string sqlTableNameForUpload1 = EBPubClass.CreateWellTableName("logtableUpload1", this.ObjParam.LoginInfo);
                string queryStringForUploadSQL1 = "select t.autoid into  " + sqlTableNameForUpload1 + " from eb_trade t inner join " + queryIdTableName + " tmp on tmp.autoid=t.autoid where isnull(isPickSelf,0) = 1 and isHold <> 1 and isnull(isClosed,0) = 0 ;";
                SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(sqlconn, queryStringForUploadSQL1);
                queryStringForUploadSQL1 = "exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + sqlTableNameForUpload1 + " ', '1', N'上传', '" + userName + "';";
                SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(sqlconn, queryStringForUploadSQL1);

                EBPubClass.DropTable(queryIdTableName, null, sqlconn);

                //调用插件的自后置
                if (this.ObjParam.ShipConfirmCount > 0)
                {
                    // Builds a quoted, comma-separated ID list for the plugin query; e.g. [12, 15]
                    // becomes '12','15'.
                    string autoIDFinddata = string.Join(",", autoIdList.Select(id => "'" + (id ?? string.Empty).Replace("'", "''") + "'").ToArray());
                    CallPluginAfter(autoIDFinddata,sqlconn);
                }

                // UpdateExpressDetail takes its IDs from this field, so it must be set before that
                // call.
                _shipIdList = autoIdList;
                UpdateExpressDetail(sqlconn);
                return true;
            }
            catch (Exception ee)
            {
                // The failure count is the list size at the moment of the error, which the filters
                // may already have narrowed; the new exception carries only the original message.
                this.ObjParam.ShipConfirmFCount = autoIdList.Count;
                throw new Exception(ee.Message);
            }
            finally
            {
                sqlconn.Dispose();
            }
        }


        /// <summary>
        /// 处理数据
        /// </summary>
        /// <param name="autoIDArray"></param>
        /// <param name="sqlconn"></param>
        private void CallPluginAfter(string autoIDArray,SqlConnection sqlconn)
        {
            DataSet tradeset = new DataSet();
            // Reloads full trade rows limited to the current shop; a NULL ShopID returns no rows,
            // and then the plugin is not called.
            tradeset = ExecuteDataSetByShop(sqlconn, "select * from eb_trade where cshopid = @ShopID and autoID in (" + autoIDArray + ")");
            if (tradeset == null || tradeset.Tables[0].Rows.Count <= 0)
                return;

            //调用插件
            PluginService ps = new PluginService();
            // The plugin gets the loaded trades together with the user token from ObjParam.
            ps.InvokeUserPluginExtend("ECTrade", APIMsgType.ShipConfirm_After, tradeset, this.ObjParam.User_Token);

        }

        private void ExecuteNonQueryByShop(SqlConnection sqlconn, string sql)
        {
            using (SqlCommand cmd = new SqlCommand(sql, sqlconn))
            {
                cmd.CommandTimeout = 0;
                cmd.Parameters.AddWithValue("@ShopID", (object)this.ObjParam.ShopID ?? DBNull.Value);
                cmd.ExecuteNonQuery();
            }
        }

        private DataSet ExecuteDataSetByShop(SqlConnection sqlconn, string sql)
        {
            using (SqlCommand cmd = new SqlCommand(sql, sqlconn))
            using (SqlDataAdapter da = new SqlDataAdapter(cmd))
            {
                cmd.CommandTimeout = 0;
                cmd.Parameters.AddWithValue("@ShopID", (object)this.ObjParam.ShopID ?? DBNull.Value);
                DataSet ds = new DataSet();
                da.Fill(ds);
                return ds;
            }
        }

        /// <summary>
        /// Rebuilds express detail rows and their fees for the trades in _shipIdList on the
        /// caller's open connection; Do must have set that field.
        /// </summary>
        private void UpdateExpressDetail(SqlConnection sqlconn)
        {
            // This uses the filtered autoIdList from Do, so the store orders skipped there are not
            // covered by the express detail rebuild and the bCreatePost flag below.
            string queryIdTableName = EBPubClass.CreateTempBulkTablebyIdList(_shipIdList, "EBUpdExDetail", sqlconn);
            // Old detail rows for these trades are deleted first, matched on express company (null
            // taken as 0) and express code, so confirming again does not duplicate them.
            StringBuilder updExDetailSQL = new StringBuilder();

            //清理旧数据
            updExDetailSQL.Append("delete a from EB_ExpressDetails a inner join eb_trade on a.cExpressCoID = isnull(eb_trade.cExpressCoID,0) and a.cexpresscode =eb_trade.cexpresscode and a.cTradeID in (select autoid from " + queryIdTableName + ");");
            // 物流明细表填充
            updExDetailSQL.Append(@"INSERT INTO EB_ExpressDetails(cExpressCoID,dDate,cExpressCode,cReceiverName,iWeight,iExpressFee,iPostFee,
cMemo,iDifference,cBuyerNick,cReceiverAddress,cReceiverMobile,cTradeID,cProvinceID,cCityID)");
            // Adds one detail row per EB_ExpressList row of each main trade (null bmainorder
            // counts as main). Weight is the list row's own weight when nonzero, else the trade
            // weight on the main list row, else 0; e.g. list weight 0, ismain 1 and trade weight
            // 2.5 give 2.5.
            updExDetailSQL.Append(@"select cExpressCoID,GETDATE() as dDate,el.cExpressCode,receiver_name,
(case when isnull(el.iweight,0)<>0 then el.iweight else (case when isnull(el.ismain,0)=1 then EB_Trade.iweight else 0 end)end) as iWeight,
iYKgPrice, post_fee,cshiplot as cMemo,0 as iDifference,buyer_nick,receiver_address,receiver_mobile,EB_Trade.autoid,cProvinceID,cCityID from EB_Trade 
inner join EB_ExpressList el on EB_Trade.autoID = el.parentid 
inner join EB_ExpressCo on EB_Trade.cExpressCoID = EB_ExpressCo.OID
where eb_trade.autoid in(select autoid from " + queryIdTableName + ") " +
@"and isnull(eb_trade.bmainorder,1) =1");

            SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(sqlconn, updExDetailSQL.ToString());
            updExDetailSQL.Remove(0, updExDetailSQL.Length);


            // A work table with a generated name carries the rows to the fee procedure, which
            // receives only the table's name.
            string tbName = EBPubClass.CreateRanTableName("postfee", this.ObjParam.LoginInfo);
            updExDetailSQL.Append("create table " + tbName + "( [Autoid] bigint null," +
              "[cOrigProvinceID] nvarchar(30) null,[cOrigCityID] nvarchar(30) null," +
              "[cTargetProvinceID] nvarchar(30) null,[cTargetCityID] nvarchar(30) null," +
              "[dValidDate] datetime null,[iWeight] decimal(18,6) null,[OID] bigint null," +
              "[iFee] decimal(18,2) null,[cWhcode] nvarchar(40) null,[cItemOID] nvarchar(30) null," +
              "itradeid nvarchar(100)null, bsumfee bit null" +
              " ) on [PRIMARY]"
            );
            SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(sqlconn, updExDetailSQL.ToString());
            updExDetailSQL.Remove(0, updExDetailSQL.Length);

            // Only EnterpriseDeliver trades that reached ShipConfirm are priced. Autoid holds the
            // detail row OID, OID holds the express company ID and itradeid holds the trade
            // autoid.
            updExDetailSQL.Append("insert into " + tbName + "(Autoid,cOrigProvinceID,cOrigCityID,cTargetProvinceID,cTargetCityID,dValidDate,iWeight," +
                             "OID,iFee,cWhcode,cItemOID,itradeid,bsumfee) " +
                  "select distinct a.OID,null,null,b.cProvinceID,b.cCityID,a.dDate,a.iWeight,a.cExpressCoID,null,null,null,b.autoid,null " +
                  "from EB_ExpressDetails a inner join EB_Trade b on a.cTradeID = b.autoID " +
                  "where b.cShipMode = 'EnterpriseDeliver' and b.autoid in (select EB_Trade.autoid from EB_Trade inner join " + queryIdTableName + " tmp  on tmp.autoid=EB_Trade.autoid where EB_Trade.sysStatus = 'ShipConfirm' )"
            );
            SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(sqlconn, updExDetailSQL.ToString());
            updExDetailSQL.Remove(0, updExDetailSQL.Length);

            // The warehouse code comes from the trade's order lines; when several lines have one,
            // the update-from join does not determine which value is kept.
            updExDetailSQL.Append("update " + tbName + "  set cWhcode = OD.cwhcode " +
                      " from   " + tbName + " main  " +
                      " inner join EB_Trade TR on tr.autoID =main.itradeid" +
                      " left join EB_Order  OD on  OD.parentID =TR.autoID " +
                      "  where   OD.cWhCode is not null  "
            );
            SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(sqlconn, updExDetailSQL.ToString());
            updExDetailSQL.Remove(0, updExDetailSQL.Length);

            //获取快递费用
            SqlCommand spCmd = new SqlCommand();
            spCmd.Connection = sqlconn;
            spCmd.CommandTimeout = 0;

            spCmd.CommandType = CommandType.StoredProcedure;
            spCmd.CommandText = "EB_PROC_GetExpressCoFeeByEBOrder";
            // The work table name is passed as an nvarchar(128) input parameter.
            SqlParameter sp = SelsaRo.U8.EB.BusinessDB.SqlDB.BuildInParameter("tmpTableName", SqlDbType.NVarChar, 128, tbName);
            spCmd.Parameters.Add(sp);

            spCmd.ExecuteNonQuery();
            spCmd.Dispose();

            //费用填充
            updExDetailSQL.Append("update EB_ExpressDetails set iExpressFee = b.iFee from EB_ExpressDetails a inner join " + tbName + " b on a.OID = b.autoid and isnull(b.iFee,0) > 0 ");
            // Fees the procedure put in the work table are copied back onto detail rows matched by
            // OID; rows whose fee stays null or 0 keep the value inserted from iYKgPrice.
            SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(sqlconn, updExDetailSQL.ToString());
            updExDetailSQL.Remove(0, updExDetailSQL.Length);

            //更新创建物流单标志
            updExDetailSQL.Append("update EB_Trade set bCreatePost = 1 from eb_trade inner join " + queryIdTableName + " a on a.autoid=eb_trade.autoid;");
            // bCreatePost is set for every ID in the batch, including trades that were held,
            // closed or not priced.
            SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(sqlconn, updExDetailSQL.ToString());
            updExDetailSQL.Remove(0, updExDetailSQL.Length);

            // The fee work table and the ID table are dropped only after all the statements above
            // have succeeded.
            EBPubClass.DropTable(tbName, null, sqlconn);

            // 删除temp表
            EBPubClass.DropTable(queryIdTableName, null, sqlconn);
        }
    }
}
