/*
 * Splits e-commerce order lines whose inventory is a PTO model into one line per BOM component,
 * and spreads the line's amounts over those components. SplitPtoItems loads the qualifying lines
 * for the given trades and resolves each line's BOM id and component list through EBBOMImpl,
 * caching both across lines. It then asks CalcChildRate for per-component weight percentages,
 * replaces each line with inserted component rows in one SQL batch, and adds rounding remainders
 * to the last row. Any failure is written to EB_ErrLog and marks the whole trade as failed, so its
 * remaining lines are skipped. Most database calls run on the passed SqlConnection when one is
 * given, and otherwise on the default connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using SelsaRo.U8.EB.BusinessDB;
using SelsaRo.U8.Framework.Login.UI;
using TalvaLor.U8.U8M.ForEBImpl;
using TalvaLor.U8.U8M.ForEBImpl.DO;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public static partial class EBPubClass
    {
        /// <summary>
        /// 套件拆解
        /// </summary>
        /// <param name="autoidlist">平台订单表里的autoid列表</param>
        /// <param name="User_Token">用户凭证</param>
        /// <remarks>套件拆解</remarks>
        /// <returns>拆解失败的平台订单autoid列表，没有失败时返回null</returns>
        public static List<string> SplitPtoItems(List<string> autoidlist, string User_Token, SqlConnection sqlconn = null, bool ishand = false)
        {
            // Everything after this guard runs inside one try block. An exception from SQL, the
            // BOM service or parsing therefore ends the whole batch, including trades the loop has
            // not reached yet.
            if (autoidlist == null || autoidlist.Count <= 0) return null;
            try
            {
                // The ids are trade autoids, matched against eb_order.parentid. They go into a
                // temporary table whose name is spliced into the subqueries below as 'select
                // autoid from <name>'.
                string _tableName = CreateTempBulkTablebyIdList(autoidlist, "tmpids", sqlconn);
                // Collects the parentid (trade autoid) of every trade that had a failing line. It
                // is both the return value and the skip list checked at the top of the loop.
                List<string> lPTOParentNO = new List<string>();
                //缓存存货+自由项对应的bomid
                Dictionary<string, int> htNewSortSeq = new Dictionary<string, int>();
                int newSortSeq = 0;
                // Holds component rows from every BOM fetched so far, each tagged with a bomid
                // column by AddCache. Later lines with the same bomid read their components from
                // here instead of calling GetBomComponent again.
                DataTable dtComponent = new DataTable();
                // Keeps its value from the previous row until one of the Select calls below
                // reassigns it.
                DataRow[] drChilds = null;
                DataSet ds = new DataSet();
                // Selects only lines whose inventory has bPTOModel = 1. Each row carries the
                // trade's created date and tid, the fee columns with nulls turned into 0, the ten
                // free items, and the factory code of the line's warehouse (an empty string when
                // no warehouse matches). Both branches run the same text; only the connection
                // differs.
                if (sqlconn != null)
                    ds = SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteDataSet(sqlconn, @"select t.created,t.tid,b.oid,b.parentid,b.autoid,b.num
,isnull(b.total_fee,0) as total_fee
,isnull(b.discount_fee,0) as discount_fee
,isnull(b.adjust_fee,0 ) as adjust_fee
,isnull(b.post_fee,0)as post_fee 
,isnull(b.payment,0)as payment
,isnull(b.fStorageOffsetMoney,0) fStorageOffsetMoney
,isnull(b.fStorageDiscountMoney,0) fStorageDiscountMoney
,i.cinvcode,b.cfree1,b.cfree2,b.cfree3,b.cfree4,b.cfree5,b.cfree6,b.cfree7,b.cfree8,b.cfree9,b.cfree10,b.guid,isnull(w.cfactorycode,'') as cfactorycode from eb_trade t inner join eb_order b on t.autoid = b.parentid inner join EB_Item i on b.citemid = i.oid inner join Inventory a on a.cinvcode = i.cinvcode left join Warehouse w on w.cwhcode = isnull(b.cwhcode,'')
 where a.bPTOModel = 1 and b.parentid in (select autoid from " + _tableName + ")");
                else
                    ds = SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteDataSet(@"select t.created,t.tid,b.oid,b.parentid,b.autoid,b.num
,isnull(b.total_fee,0) as total_fee
,isnull(b.discount_fee,0) as discount_fee
,isnull(b.adjust_fee,0 ) as adjust_fee
,isnull(b.post_fee,0)as post_fee 
,isnull(b.payment,0)as payment
,isnull(b.fStorageOffsetMoney,0) fStorageOffsetMoney
,isnull(b.fStorageDiscountMoney,0) fStorageDiscountMoney
,i.cinvcode,b.cfree1,b.cfree2,b.cfree3,b.cfree4,b.cfree5,b.cfree6,b.cfree7,b.cfree8,b.cfree9,b.cfree10,b.guid,isnull(w.cfactorycode,'') as cfactorycode from eb_trade t inner join eb_order b on t.autoid = b.parentid inner join EB_Item i on b.citemid = i.oid inner join Inventory a on a.cinvcode = i.cinvcode left join Warehouse w on w.cwhcode = isnull(b.cwhcode,'')
 where a.bPTOModel = 1 and b.parentid in (select autoid from " + _tableName + ")");

                // Copies the EB_Item code and name into oriItemCode and oriItemName of each kit
                // line before splitting. The insert further down copies those two columns from the
                // kit row, so every component row keeps the kit's item code and name. This runs
                // for all PTO lines in the batch, including ones that later fail.
                if (sqlconn != null)
                    SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(sqlconn, " update eb_order set oriItemCode=i.citemcode,oriItemName = i.cItemName from  eb_order b inner join EB_Item i on b.citemid = i.oid inner join Inventory a on a.cinvcode = i.cinvcode  where a.bPTOModel = 1 and b.parentid in (select autoid from " + _tableName + ")");
                else
                    SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(" update eb_order set oriItemCode=i.citemcode,oriItemName = i.cItemName from  eb_order b inner join EB_Item i on b.citemid = i.oid inner join Inventory a on a.cinvcode = i.cinvcode  where a.bPTOModel = 1 and b.parentid in (select autoid from " + _tableName + ")");

                // Called only after the select and update above, which are the last statements
                // that read the temporary table.
                DropTable(_tableName, null, sqlconn);
                // An empty result goes to the else branch, which logs only for manual runs.
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    // The login object is built from the user token. The token is then stored in
                    // Cryptography.m_userToken and the client context is refreshed. All of this
                    // happens before EBBOMImpl is created and InitEnvironment runs, and the BOM
                    // calls in the loop come after this setup.
                    U8Login.clsLogin myLogin = new U8Login.clsLoginClass();
                    ((U8Login._clsLogin)myLogin).ConstructLogin(User_Token);

                    Cryptography.m_userToken = User_Token;
                    SelsaRo.U8.Framework.ContextSrv.ClientUserContext.Instance.RefreshContext();

                    EBBOMImpl Ebbombll = new EBBOMImpl(User_Token);
                    Ebbombll.InitEnvironment();

                    object login = myLogin;//登录对象

                    DateTime cDate = System.DateTime.Now;
                    DateTime dProductionDate = DateTime.MinValue;
                    int oldVersion = 0;//根据旧版本还是新版本 
                    ADODB.Connection adoconn = null;

                    string childcinvcode = null;
                    string cfree1 = null;
                    string cfree2 = null;
                    string cfree3 = null;
                    string cfree4 = null;
                    string cfree5 = null;
                    string cfree6 = null;
                    string cfree7 = null;
                    string cfree8 = null;
                    string cfree9 = null;
                    string cfree10 = null;
                    string itemcode = null;
                    string curTradeID = null;
                    decimal curpayment = 0;
                    decimal curtotal_fee = 0;
                    decimal curdiscount_fee = 0;
                    decimal curadjust_fee = 0;
                    decimal curpost_fee = 0;
                    decimal curfStorageOffsetMoney = 0;
                    decimal curfStorageDiscountMoney = 0;

                    decimal spayment = 0;
                    decimal stotal_fee = 0;
                    decimal sdiscount_fee = 0;
                    decimal sadjust_fee = 0;
                    decimal spost_fee = 0;
                    decimal sfStorageOffsetMoney = 0;
                    decimal sfStorageDiscountMoney = 0;
                    // ipost stays 0 here, so the component rows get post_fee 0 and nothing is
                    // taken off their payment for freight.
                    decimal ipost = 0; //子件运费

                    string curguid = null; //当前平台子单的guid
                    string curautoid = null; //当前平台子单的autoid
                    string parentid = null; //当前平台子单的父ID

                    string tid = "", subiid = "", tnum = "";
                    ADODB.Recordset OriADORS = new ADODB.RecordsetClass();
                    DataSet dsBom = new BomDs();
                    int bomid = 0;
                    string strWarningout = "";
                    bool matExch = false;   //替代件是否可用
                    bool bISAUTOADDBOM = true;   //包子件时是否自动添加bom属性
                    double doParentInvQtyRate = 1;   //母件用量
                    short usedBatch = 1;      //计算带入的批量  1 固定
                    bool blResult = false;  //是否获取到bomid
                    bool blComponent = false; //是否获取到BOM子件
                    bool blCached = false; //bomid是否已缓存
                    int accXuHao = 0;//已拆解的子件行数
                    int MaterialState=0;
                    int newXuHao=0;//平台订单行数量
                    // Rows are handled one order line at a time. Each line either becomes
                    // component rows written in one batch, or stays unchanged with its trade
                    // marked as failed.
                    foreach (System.Data.DataRow dr in ds.Tables[0].Rows)
                    {
                        // Lines of the same trade that were split earlier in this loop stay split.
                        if (lPTOParentNO.Contains(dr["parentid"].ToString())) continue;//该订单已有拆解失败的行，不再拆解
                        // num is the line quantity. Each component's quantity is later its BOM
                        // usage times this value.
                        newXuHao=Convert.ToInt32(dr["num"]);
                        accXuHao = 0;
                        itemcode = dr["oid"].ToString();
                        curTradeID = dr["tid"].ToString();
                        curpayment = Convert.ToDecimal(dr["payment"]);
                        curtotal_fee = Convert.ToDecimal(dr["total_fee"]);
                        curdiscount_fee = Convert.ToDecimal(dr["discount_fee"]);
                        curadjust_fee = Convert.ToDecimal(dr["adjust_fee"]);
                        curpost_fee = Convert.ToDecimal(dr["post_fee"]);
                        curfStorageOffsetMoney = Convert.ToDecimal(dr["fStorageOffsetMoney"]);
                        curfStorageDiscountMoney = Convert.ToDecimal(dr["fStorageDiscountMoney"]);

                        // The s* values start at the line's amounts, and each component's rounded
                        // share is subtracted from them. What is left after the last component is
                        // the rounding remainder.
                        spayment = Convert.ToDecimal(dr["payment"]);
                        stotal_fee = Convert.ToDecimal(dr["total_fee"]);
                        sdiscount_fee = Convert.ToDecimal(dr["discount_fee"]);
                        sadjust_fee = Convert.ToDecimal(dr["adjust_fee"]);
                        spost_fee = Convert.ToDecimal(dr["post_fee"]);
                        sfStorageOffsetMoney = Convert.ToDecimal(dr["fStorageOffsetMoney"]);
                        sfStorageDiscountMoney = Convert.ToDecimal(dr["fStorageDiscountMoney"]);

                        curguid = dr["guid"].ToString();
                        curautoid = dr["autoid"].ToString();
                        parentid = dr["parentid"].ToString();
                        // The trade's created date, not the current time, is the date passed to
                        // GetBomId and GetBomComponent.
                        cDate = Convert.ToDateTime(dr["created"]);
                        childcinvcode = dr["cinvcode"].ToString();
                        cfree1 = dr["cfree1"].ToString();
                        cfree2 = dr["cfree2"].ToString();
                        cfree3 = dr["cfree3"].ToString();
                        cfree4 = dr["cfree4"].ToString();
                        cfree5 = dr["cfree5"].ToString();
                        cfree6 = dr["cfree6"].ToString();
                        cfree7 = dr["cfree7"].ToString();
                        cfree8 = dr["cfree8"].ToString();
                        cfree9 = dr["cfree9"].ToString();
                        cfree10 = dr["cfree10"].ToString();
                        // Passed to GetBomComponent. It is empty when the line has no warehouse or
                        // the warehouse code has no match.
                        string cfactorycode = dr["cfactorycode"].ToString();
                        // Cache key made of the inventory code plus the ten free items, joined
                        // with underscores. For example, 'A01_red_L________' when only the first
                        // two free items are set. A null column and an empty one give the same key
                        // because DBNull prints as an empty string.
                        string strKey = childcinvcode + "_" + cfree1 + "_" + cfree2 + "_" + cfree3 + "_" + cfree4 + "_" + cfree5 + "_" + cfree6 + "_" + cfree7 + "_" + cfree8 + "_" + cfree9 + "_" + cfree10;
                        // A cache miss calls GetBomId with the trade date, and a result of 0
                        // counts as not found. blResult and blCached are reset on this path
                        // because they carry over from the previous row.
                        if (!htNewSortSeq.ContainsKey(strKey))
                        {
                            blResult = false;
                            blCached = false;
                            MaterialState = 0;
                            string[] strFree = { cfree1, cfree2, cfree3, cfree4, cfree5, cfree6, cfree7, cfree8, cfree9, cfree10 };
                            bomid = Ebbombll.GetBomId(childcinvcode, ref strFree, cDate, 0, "", ref MaterialState);
                            if (bomid != 0)
                            {
                                blResult = true;
                            }
                        }
                        else
                        {
                            blResult = true;
                            blCached = true;
                        }
                        // A missing BOM id logs an error with strWarningout, which holds whatever
                        // the last GetBomComponent call wrote to it, and marks the trade failed.
                        // No continue is needed because the split happens only in the else branch.
                        if (!blResult)
                        {
                            if (sqlconn != null)
                                SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(sqlconn, "insert into EB_ErrLog (tid, cErrLog, cAction, time) values (N'" + ToSqlText(dr["tid"].ToString()) + "',N'订单行获取BOMID失败,请确认设置了BOM清单;" + ToSqlText(strWarningout) + "',N'套件拆解',getdate())");
                            else
                                SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery("insert into EB_ErrLog (tid, cErrLog, cAction, time) values (N'" + ToSqlText(dr["tid"].ToString()) + "',N'订单行获取BOMID失败,请确认设置了BOM清单;" + ToSqlText(strWarningout) + "',N'套件拆解',getdate())");
                            if (!lPTOParentNO.Contains(parentid))
                                lPTOParentNO.Add(parentid);
                        }
                        else
                        {
                            // A cache hit reuses the stored bomid. A fresh one is stored, so later
                            // rows with the same inventory and free items skip GetBomId.
                            if (blCached)
                            {
                                bomid = htNewSortSeq[strKey];
                            }
                            else
                            {
                                if (!htNewSortSeq.ContainsKey(strKey))
                                    htNewSortSeq.Add(strKey, bomid);
                            }
                            // Components come from the cache when dtComponent already has rows. If
                            // none of them carry this bomid, Select returns an empty array, which
                            // leads to GetBomComponent.
                            if (dtComponent != null && dtComponent.Rows.Count > 0)
                            {
                                drChilds = dtComponent.Select("bomid=" + bomid.ToString());
                            }
                            if (drChilds != null && drChilds.Length > 0)
                            {
                                blComponent = true;
                            }
                            else
                            {
                                // Fetches the components into dsBom using the constants set above,
                                // the trade date and the line's factory code. Its return value
                                // decides success, unless dsBom comes back without a table.
                                blComponent = Ebbombll.GetBomComponent(childcinvcode, cfree1, cfree2, cfree3, cfree4, cfree5,
                                   cfree6, cfree7, cfree8, cfree9, cfree10, matExch, out dsBom, out strWarningout,
                                   doParentInvQtyRate, bomid, cDate, matExch, bISAUTOADDBOM, bISAUTOADDBOM,
                                    dProductionDate, false, false
                                   , sqlconn, (int)usedBatch, oldVersion, bISAUTOADDBOM, strWarningout, false, cfactorycode);

                                // dtComponent is passed by ref, so AddCache may replace it when
                                // the cache is still empty. The children are then re-read from the
                                // cache, so drChilds holds rows that carry the bomid column.
                                if (dsBom != null && dsBom.Tables.Count > 0)
                                {
                                    AddCache(ref dtComponent, dsBom.Tables[0], bomid.ToString());
                                    drChilds = dtComponent.Select("bomid=" + bomid.ToString());

                                }
                                else
                                {
                                    blComponent = false;
                                }
                            }
                            // Without a component list, the error is logged, the trade is marked
                            // failed and this line is left unsplit.
                            if (!blComponent)
                            {
                                if (sqlconn != null)
                                    SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(sqlconn, "insert into EB_ErrLog (tid, cErrLog, cAction, time) values (N'" + ToSqlText(dr["tid"].ToString()) + "',N'订单行获取BOM清单失败,请确认设置了BOM清单',N'套件拆解',getdate())");
                                else
                                    SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery("insert into EB_ErrLog (tid, cErrLog, cAction, time) values (N'" + ToSqlText(dr["tid"].ToString()) + "',N'订单行获取BOM清单失败,请确认设置了BOM清单',N'套件拆解',getdate())");
                                if (!lPTOParentNO.Contains(parentid))
                                    lPTOParentNO.Add(parentid);
                                continue;
                            }
                            string sql = "";

                            // CalcChildRate fills dicrowuseqty in place with each component's
                            // usage. dicrowrate receives the weight percent per single unit of
                            // usage. Both are keyed by the component's inventory and free items,
                            // in the same form as strKey.
                            Dictionary<string, decimal> dicrowuseqty = new Dictionary<string, decimal>();
                            Dictionary<string, decimal> dicrowrate = new Dictionary<string, decimal>();
                            dicrowrate = CalcChildRate(drChilds, lPTOParentNO, curTradeID, parentid, dicrowuseqty, sqlconn);
                            // A null or empty result fails the trade. That happens when all
                            // weights are zero, or when an exception inside CalcChildRate came
                            // before any rate was stored.
                            if (dicrowrate == null || dicrowrate.Count == 0 || dicrowuseqty == null || dicrowuseqty.Count == 0)
                            {
                                if (sqlconn != null)
                                    SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(sqlconn, "insert into EB_ErrLog (tid, cErrLog, cAction, time) values (N'" + ToSqlText(dr["tid"].ToString()) + "',N'订单母件行存货[" + ToSqlText(childcinvcode) + "]权重比例计算错误,请检查权重比例计算依据及存货档案参考售价和成本',N'套件拆解',getdate())");
                                else
                                    SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery("insert into EB_ErrLog (tid, cErrLog, cAction, time) values (N'" + ToSqlText(dr["tid"].ToString()) + "',N'订单母件行存货[" + ToSqlText(childcinvcode) + "]权重比例计算错误,请检查权重比例计算依据及存货档案参考售价和成本',N'套件拆解',getdate())");
                                if (!lPTOParentNO.Contains(parentid))
                                    lPTOParentNO.Add(parentid);
                                continue;
                            }
                            // Sums usage times rate over all components. For example, A with usage
                            // 1 and rate 60 plus B with usage 2 and rate 20 gives 1*60 + 2*20 =
                            // 100.
                            decimal iExchRateCrTotal = 0;
                            foreach (string childkey in dicrowrate.Keys)
                            {
                                iExchRateCrTotal = iExchRateCrTotal + (dicrowuseqty[childkey] * dicrowrate[childkey]);
                            }
                            // Rounding to 8 decimals tolerates tiny decimal residue. A larger
                            // mismatch fails the trade.
                            if (decimal.Round(iExchRateCrTotal, 8) != 100)
                            {
                                if (sqlconn != null)
                                    SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(sqlconn, "insert into EB_ErrLog (tid, cErrLog, cAction, time) values (N'" + ToSqlText(dr["tid"].ToString()) + "',N'订单母件行存货[" + ToSqlText(childcinvcode) + "]∑（权重比例*使用数量）不等于100,请检查权重比例计算依据及存货档案参考售价和成本',N'套件拆解',getdate())");
                                else
                                    SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery("insert into EB_ErrLog (tid, cErrLog, cAction, time) values (N'" + ToSqlText(dr["tid"].ToString()) + "',N'订单母件行存货[" + ToSqlText(childcinvcode) + "]∑（权重比例*使用数量）不等于100,请检查权重比例计算依据及存货档案参考售价和成本',N'套件拆解',getdate())");
                                if (!lPTOParentNO.Contains(parentid))
                                    lPTOParentNO.Add(parentid);
                                continue;
                            }
                            
                            // Each component gets its share of every amount: the line amount times
                            // usage times rate/100, rounded to 2 decimals away from zero. With the
                            // example above, a line total_fee of 100 and num 3, A gets total 60
                            // and quantity 3, and B gets total 40, quantity 6 and price 40/6.
                            foreach (DataRow rows in drChilds)
                            {
                                //根据权重比例对当前行分摊
                                string ichildcinvcode = rows["invcode"].ToString();
                                decimal cQuantity = System.Convert.ToDecimal(rows["UseQty"].ToString());//子件使用数量

                                //数量
                                decimal inum = cQuantity * newXuHao;
                                // The cfree variables are reused from here on and hold the
                                // component's free items, which the EB_Item lookup and the insert
                                // use.
                                cfree1 = rows["free1"].ToString();
                                cfree2 = rows["free2"].ToString();
                                cfree3 = rows["free3"].ToString();
                                cfree4 = rows["free4"].ToString();
                                cfree5 = rows["free5"].ToString();
                                cfree6 = rows["free6"].ToString();
                                cfree7 = rows["free7"].ToString();
                                cfree8 = rows["free8"].ToString();
                                cfree9 = rows["free9"].ToString();
                                cfree10 = rows["free10"].ToString();

                                // Built the same way as in CalcChildRate, so the lookup finds the
                                // rate stored for this component. A key that CalcChildRate never
                                // added throws KeyNotFoundException, and the outer catch then
                                // fails the whole batch.
                                string key1 = ichildcinvcode + "_" + cfree1 + "_" + cfree2 + "_" + cfree3 + "_" + cfree4 + "_" + cfree5 + "_" + cfree6 + "_" + cfree7 + "_" + cfree8 + "_" + cfree9 + "_" + cfree10;
                                decimal iExchRateCrRate = dicrowrate[key1] / 100;
                                decimal fpayment = decimal.Round(curfStorageOffsetMoney * cQuantity * iExchRateCrRate, 2, MidpointRounding.AwayFromZero);
                                decimal ffperiodpayment = decimal.Round(curfStorageDiscountMoney * cQuantity * iExchRateCrRate, 2, MidpointRounding.AwayFromZero);
                                decimal idiscount = decimal.Round(curdiscount_fee * cQuantity * iExchRateCrRate, 2, MidpointRounding.AwayFromZero);
                                decimal iadjust = decimal.Round(curadjust_fee * cQuantity * iExchRateCrRate, 2, MidpointRounding.AwayFromZero);
                                decimal itotalpayment = decimal.Round(curtotal_fee * cQuantity * iExchRateCrRate, 2, MidpointRounding.AwayFromZero);   //总价	
                                // A child quantity of 0 makes this division throw
                                // DivideByZeroException. The outer catch then logs the error and
                                // returns the incoming ids.
                                decimal iprice = System.Convert.ToDecimal(itotalpayment / inum);
                                // payment is derived from this component's own rounded values
                                // rather than split from the line's payment. The difference
                                // therefore ends up in spayment's remainder.
                                decimal ipayment = System.Convert.ToDecimal(itotalpayment - ffperiodpayment - idiscount + iadjust - ipost);  //小计

                                //余数减分子
                                sfStorageOffsetMoney = sfStorageOffsetMoney - fpayment;
                                sfStorageDiscountMoney = sfStorageDiscountMoney - ffperiodpayment;
                                stotal_fee = stotal_fee - itotalpayment;
                                sdiscount_fee = sdiscount_fee - idiscount;
                                sadjust_fee = sadjust_fee - iadjust;
                                spayment = spayment - ipayment;
                                if (accXuHao == 0)
                                {
                                    //首个子件的存货及自由项
                                    itemcode = ichildcinvcode;   //存货编码
                                    subiid = cfree1;
                                    tnum = cfree2;
                                }
                                    // Looks up the first EB_Item whose inventory code and all ten
                                    // free items match. A null free item in EB_Item matches an
                                    // empty value.
                                    DataSet dsitem = new DataSet();
                                    if (sqlconn != null)
                                        dsitem = SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteDataSet(sqlconn, " select top 1 oid,citemcode  from eb_item where cinvcode='" + ToSqlText(ichildcinvcode) + "' and isnull(cfree1,'')='" + ToSqlText(cfree1) + "' and isnull(cfree2,'')='" + ToSqlText(cfree2) + "' and isnull(cfree3,'')='" + ToSqlText(cfree3) + "' and isnull(cfree4,'')='" + ToSqlText(cfree4) + "' and isnull(cfree5,'')='" + ToSqlText(cfree5) + "' and isnull(cfree6,'')='" + ToSqlText(cfree6) + "' and isnull(cfree7,'')='" + ToSqlText(cfree7) + "' and isnull(cfree8,'')='" + ToSqlText(cfree8) + "' and isnull(cfree9,'')='" + ToSqlText(cfree9) + "' and isnull(cfree10,'')='" + ToSqlText(cfree10) + "'");
                                    else
                                        dsitem = SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteDataSet(" select top 1 oid,citemcode  from eb_item where cinvcode='" + ToSqlText(ichildcinvcode) + "' and isnull(cfree1,'')='" + ToSqlText(cfree1) + "' and isnull(cfree2,'')='" + ToSqlText(cfree2) + "' and isnull(cfree3,'')='" + ToSqlText(cfree3) + "' and isnull(cfree4,'')='" + ToSqlText(cfree4) + "' and isnull(cfree5,'')='" + ToSqlText(cfree5) + "' and isnull(cfree6,'')='" + ToSqlText(cfree6) + "' and isnull(cfree7,'')='" + ToSqlText(cfree7) + "' and isnull(cfree8,'')='" + ToSqlText(cfree8) + "' and isnull(cfree9,'')='" + ToSqlText(cfree9) + "' and isnull(cfree10,'')='" + ToSqlText(cfree10) + "'");

                                    // If found, its oid becomes the component row's citemid. If
                                    // not, the error is logged, the trade is marked failed, sql is
                                    // cleared and the loop exits, so no insert or delete runs and
                                    // the kit line stays as it is.
                                    if (dsitem != null && dsitem.Tables[0].Rows.Count > 0)
                                    {
                                        itemcode = dsitem.Tables[0].Rows[0]["oid"].ToString();
                                    }
                                    else
                                    {
                                        if (sqlconn != null)
                                            SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(sqlconn, "insert into EB_ErrLog (tid, cErrLog, cAction, time) values (N'" + ToSqlText(dr["tid"].ToString()) + "',N'订单母件行存货[" + ToSqlText(childcinvcode) + "]存在不在商品档案的子件[" + ToSqlText(ichildcinvcode) + "]',N'套件拆解',getdate())");
                                        else
                                            SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery("insert into EB_ErrLog (tid, cErrLog, cAction, time) values (N'" + ToSqlText(dr["tid"].ToString()) + "',N'订单母件行存货[" + ToSqlText(childcinvcode) + "]存在不在商品档案的子件[" + ToSqlText(ichildcinvcode) + "]',N'套件拆解',getdate())");
                                        if (!lPTOParentNO.Contains(parentid))
                                            lPTOParentNO.Add(parentid);
                                        sql = "";
                                        accXuHao = 0;
                                        break;
                                    }

                                     // Each component row is an insert...select that copies the
                                     // kit row's columns (parentID, tid, title, oriItemCode and
                                     // the rest). It substitutes the computed citemid, price, num
                                     // and fees, the component's free items, a new guid and
                                     // isPtoSplit = 1. The statements only collect in sql until
                                     // every component has been resolved.
                                     sql += "insert into EB_Order(parentID,oid,tid,title,oriItemCode,oriItemName,num_iid,outer_iid,sku_id,outer_sku_id,sku_properties_name,citemid,price,num,discount_fee,adjust_fee,total_fee,payment,post_fee,fStorageOffsetMoney,fStorageDiscountMoney,modified,status,item_meal_id,refund_id,is_oversold,is_service_order,item_meal_name,seller_nick,buyer_nick,refund_status,snapshot,timeout_action_time,buyer_rate,seller_rate,seller_type,cid,cWhCode,isDiscount,isPostFee,cDefine22,cDefine23,cDefine24,cDefine25,cDefine26,cDefine27,cDefine28,cDefine29,cDefine30,cDefine31,cDefine32,cDefine33,cDefine34,cDefine35,cDefine36,cDefine37,cFree1,cFree2,cFree3,cFree4,cFree5,cFree6,cFree7,cFree8,cFree9,cFree10,isGift,guid,isPtoSplit,logistics_company,invoice_no,store_code ) "
                                                       + "select parentID,oid,tid,title,oriItemCode,oriItemName,num_iid,outer_iid,sku_id,outer_sku_id,sku_properties_name,'" + dsitem.Tables[0].Rows[0]["oid"] + "'," + iprice + ",'" + inum + "'," + idiscount + "," + iadjust + "," + itotalpayment + "," + ipayment + "," + ipost + "," + fpayment + "," + ffperiodpayment + ",'" + System.DateTime.Now.ToString() + "',status,item_meal_id,refund_id,is_oversold,is_service_order,item_meal_name,seller_nick,buyer_nick,refund_status,snapshot,timeout_action_time,buyer_rate,seller_rate,seller_type,cid,cWhCode,isDiscount,isPostFee,cDefine22,cDefine23,cDefine24,cDefine25,cDefine26,cDefine27,cDefine28,cDefine29,cDefine30,cDefine31,cDefine32,cDefine33,cDefine34,cDefine35,cDefine36,cDefine37,N'" + ToSqlText(cfree1) + "',N'" + ToSqlText(cfree2) + "',N'" + ToSqlText(cfree3) + "',N'" + ToSqlText(cfree4) + "',N'" + ToSqlText(cfree5) + "',N'" + ToSqlText(cfree6) + "',N'" + ToSqlText(cfree7) + "',N'" + ToSqlText(cfree8) + "',N'" + ToSqlText(cfree9) + "',N'" + ToSqlText(cfree10) + "',isGift,newid(),1,logistics_company,invoice_no,store_code  from eb_order where autoid=" + curautoid + ";";
                                    accXuHao = accXuHao + 1;
                            }

                            //整行数量为拆解的值
                            if (sql.Length > 0)
                            {
                                // The kit row and its eb_ordersub rows are deleted in the same
                                // batch that inserts the component rows.
                                sql += "delete EB_Order where autoid=" + curautoid + ";";
                                sql += " delete eb_ordersub where parentID=" + curautoid + ";";
                                if (sqlconn != null)
                                    SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(sqlconn, sql);
                                else
                                    SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(sql);


                                //分摊余数加到最后一行
                                if (stotal_fee != 0 || sdiscount_fee != 0 || sadjust_fee != 0 || spayment != 0)
                                {
                                    // Adds the remainders to the row with the highest autoid in
                                    // the trade and recomputes its price as (total_fee +
                                    // remainder) / num. For example, a total of 100 split three
                                    // ways by equal weight gives 33.33 each, so stotal_fee is 0.01
                                    // and that row's total becomes 33.34.
                                    sql = "update EB_Order set discount_fee=discount_fee+" + sdiscount_fee + ",adjust_fee=adjust_fee+" + sadjust_fee + ",total_fee=total_fee+" + stotal_fee + ",payment=payment+" + spayment + ",price=convert(decimal(26,9),(total_fee+" + stotal_fee + ")/num) where autoid=(select top 1 autoid from eb_order where parentid='" + parentid + "' order by autoid desc)";
                                    if (sqlconn != null)
                                        SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(sqlconn, sql);
                                    else
                                        SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(sql);
                                }


                                // Resets the trade's num to the sum of its order lines' num, which
                                // now includes the component quantities.
                                sql = "update eb_trade set num=(select sum(num) num from eb_order where parentid='" + parentid + "') where autoid='" + parentid + "'";
                                if (sqlconn != null)
                                    SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(sqlconn, sql);
                                else
                                    SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(sql);
                            }

                        }
                    }
                }
                else
                {
                    // Manual runs that find no PTO lines log one entry per distinct tid. Each id
                    // goes through long.Parse before joining the IN list, so a non-numeric id
                    // throws FormatException and ends in the catch.
                    if (ishand)
                    {
                        string idText = string.Join(",", autoidlist.Select(id => long.Parse(id)));
                        if (sqlconn != null)
                            SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(sqlconn, "insert into EB_ErrLog (tid, cErrLog, cAction, time) select distinct tid,N'没有符合套件拆解的行',N'套件拆解',getdate()  from eb_trade where autoid in(" + idText + ")");
                        else
                            SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery("insert into EB_ErrLog (tid, cErrLog, cAction, time) select distinct tid,N'没有符合套件拆解的行',N'套件拆解',getdate()  from eb_trade where autoid in(" + idText + ")");
                    }
                }
                // The method returns the failed trade ids, or null when none failed. Null is also
                // returned for empty input. After an exception all incoming ids are returned.
                if (lPTOParentNO.Count > 0)
                    return lPTOParentNO;

                return null;
            }
            catch (Exception ex)
            {
                // The error row is written with an empty tid and the exception message, and the
                // incoming ids also go to LogHelper.
                if (sqlconn != null)
                    SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(sqlconn, "insert into EB_ErrLog (tid, cErrLog, cAction, time) values (N'',N'" + ToSqlText(ex.Message) + "',N'套件拆解',getdate())");
                else
                    SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery("insert into EB_ErrLog (tid, cErrLog, cAction, time) values (N'',N'" + ToSqlText(ex.Message) + "',N'套件拆解',getdate())");
                LogHelper.Logger("套件拆解失败行ID:" + string.Join(",", autoidlist.ToArray()));
                return autoidlist;
            }
        }
        /// <summary>
        /// 结果缓存
        /// </summary>
        /// <param name="TargetTable">缓存到该表</param>
        /// <param name="OriTable">要添加的表</param>
        /// <param name="bomid"> 要添加的表的bomid</param>
        private static void AddCache(ref DataTable TargetTable, DataTable OriTable, string bomid)
        {
            // Tags every row of a freshly fetched BOM table with its bomid in a new string column.
            // A table that already has a bomid column keeps its values.
            if (!(OriTable.Columns.Contains("bomid")))
            {
                DataColumn dc = new DataColumn("bomid");
                dc.DataType = Type.GetType("System.String");
                OriTable.Columns.Add(dc);
                foreach (DataRow dr in OriTable.Rows)
                {
                    dr["bomid"] = bomid;
                }
            }
            // An empty cache is replaced by OriTable itself, so the cache and the fetched table
            // become the same object. A non-empty cache gets copies through ImportRow, which fills
            // only the columns the cache has.
            if (TargetTable.Rows.Count > 0)
            {
                foreach (DataRow dr in OriTable.Rows)
                {
                    TargetTable.ImportRow(dr);
                }
            }
            else
            {
                TargetTable = OriTable;
            }
        }
        /// <summary>
        /// 计算平台子件行金额分摊比例
        /// </summary>
        /// <param name="drs">物料清单行，权重比例会根据物料清单来计算</param>
        /// <param name="subBOMtIDList_1">需要拆解的子平台单（含工厂）</param>
        /// <param name="tid">当前父项目的tid</param>
        /// <param name="tradeID">当前父项目的autoid</param>
        /// <param name="dicrowuseqty">返回用量，key存货+free组成</param>
        /// <returns>子件权重比例，key存货+free组成</returns>
        private static Dictionary<string, decimal> CalcChildRate(DataRow[] drs, List<string> subBOMtIDList_1, string tid, string tradeID, Dictionary<string, decimal> dicrowuseqty, SqlConnection sqlconn = null)
        {
            // Computes a weight percent for each component so that usage times percent adds up to
            // 100. Pass one reads the allocation mode, stores each usage in dicrowuseqty and sums
            // the weights. Pass two turns each weight into a percent per unit of usage, weight /
            // total / usage * 100. Pass three pushes the decimal rounding gap onto the rows.
            string childcinvcode = "";
            decimal cQuantity = 0;//子件使用数量
            string cfree1 = "";
            string cfree2 = "";
            string cfree3 = "";
            string cfree4 = "";
            string cfree5 = "";
            string cfree6 = "";
            string cfree7 = "";
            string cfree8 = "";
            string cfree9 = "";
            string cfree10 = "";
            decimal iSumrate = 0; //权重分摊值合计
            decimal irowsumrate = 0;//权重比分摊值（求和）
            decimal iTotalRate = 0;//权重比*用量合计
            decimal iExchRateCrRate = 0;//权重比
            string strResult = "";//权重分摊方式
            string key1 = "";
            Dictionary<string, decimal> dicSumrate = new Dictionary<string, decimal>();
            Dictionary<string, decimal> dicrowrate = new Dictionary<string, decimal>();
            try
            {
                //获取分摊方式,默认sp售价分摊=0,参考成本分摊=2
                strResult = GetAccInfoStrBySysID("iCreateChildRateMode", "SA", sqlconn);
                // Weight is the reference sale price (mode '0') or reference cost (mode '2') times
                // usage, or 1 per row for any other mode. For example, A at price 30 with usage 1
                // and B at price 10 with usage 2 give weights 30 and 20, total 50.
                foreach (DataRow dr in drs)
                {
                    childcinvcode = dr["invcode"].ToString();
                    cQuantity = System.Convert.ToDecimal(dr["UseQty"].ToString());
                    cfree1 = dr["free1"].ToString();
                    cfree2 = dr["free2"].ToString();
                    cfree3 = dr["free3"].ToString();
                    cfree4 = dr["free4"].ToString();
                    cfree5 = dr["free5"].ToString();
                    cfree6 = dr["free6"].ToString();
                    cfree7 = dr["free7"].ToString();
                    cfree8 = dr["free8"].ToString();
                    cfree9 = dr["free9"].ToString();
                    cfree10 = dr["free10"].ToString();
                    key1 = childcinvcode + "_" + cfree1 + "_" + cfree2 + "_" + cfree3 + "_" + cfree4 + "_" + cfree5 + "_" + cfree6 + "_" + cfree7 + "_" + cfree8 + "_" + cfree9 + "_" + cfree10;
                    // Only the first usage for a key is kept.
                    if (!dicrowuseqty.ContainsKey(key1))
                        dicrowuseqty.Add(key1, cQuantity);

                    if (strResult == "0" || strResult == "2")
                    {
                        //获取物料成本或参考售价
                        string pric = GetInvValue(childcinvcode, strResult == "0" ? "iInvSPrice" : "iInvSCost", sqlconn);
                        // A missing price counts as 0. decimal.Parse throws on any other
                        // non-numeric text, and the catch below handles it.
                        if (pric == "")
                        {
                            pric = "0";
                        }
                        irowsumrate = decimal.Parse(pric) * cQuantity;
                        // A duplicate key is logged and its weight is left out of the total.
                        if (dicSumrate.ContainsKey(key1))
                        {
                            LogHelper.Logger("拆解错误DKey" + key1 + "tid" + tid);
                        }
                        else
                        {
                            dicSumrate.Add(key1, irowsumrate);
                            iSumrate += irowsumrate;
                        }
                    }
                    else
                    {
                        iSumrate += 1;
                    }
                }

                // When all weights are zero, for instance because no component has a price, the
                // method returns null, and the caller treats that as a failure.
                if (iSumrate == 0) return null;
                foreach (DataRow dr in drs)
                {
                    childcinvcode = dr["invcode"].ToString();
                    cQuantity = System.Convert.ToDecimal(dr["UseQty"]);
                    cfree1 = dr["free1"].ToString();
                    cfree2 = dr["free2"].ToString();
                    cfree3 = dr["free3"].ToString();
                    cfree4 = dr["free4"].ToString();
                    cfree5 = dr["free5"].ToString();
                    cfree6 = dr["free6"].ToString();
                    cfree7 = dr["free7"].ToString();
                    cfree8 = dr["free8"].ToString();
                    cfree9 = dr["free9"].ToString();
                    cfree10 = dr["free10"].ToString();
                    key1 = childcinvcode + "_" + cfree1 + "_" + cfree2 + "_" + cfree3 + "_" + cfree4 + "_" + cfree5 + "_" + cfree6 + "_" + cfree7 + "_" + cfree8 + "_" + cfree9 + "_" + cfree10;
                    if (strResult == "0" || strResult == "2")
                    {
                        irowsumrate = dicSumrate[key1];
                        // Continuing the example, A gets 30/50/1*100 = 60 and B gets 20/50/2*100 =
                        // 20, which matches 1*60 + 2*20 = 100. A usage of 0 throws
                        // DivideByZeroException, which the catch handles.
                        iExchRateCrRate = irowsumrate / iSumrate / cQuantity * 100;
                        // A duplicate key still reaches Add after logging, and Add throws. The
                        // catch then returns the rates stored so far.
                        if (dicrowrate.ContainsKey(key1))
                        {
                            LogHelper.Logger("拆解错误dicrowrate.ContainsKeyDKey" + key1 + "tid" + tid);
                        }
                        dicrowrate.Add(key1, iExchRateCrRate);
                    }
                    else
                    {
                        irowsumrate = 1;
                        // Every row gets the same share. With three components of usage 1, each
                        // rate is 100/3 cut to decimal precision, so the shares total just under
                        // 100.
                        iExchRateCrRate = irowsumrate / iSumrate / cQuantity * 100;
                        if (dicrowrate.ContainsKey(key1))
                        {
                            LogHelper.Logger("拆解错误dicrowrate2.ContainsKeyDKey" + key1 + "tid" + tid);
                        }
                        dicrowrate.Add(key1, iExchRateCrRate);
                    }
                    iTotalRate += iExchRateCrRate * cQuantity;
                }
                //有问题需要进行调整
                if (iTotalRate != 100)
                {
                    // iTotalRate now holds the gap still to distribute, which is positive when the
                    // shares fall short of 100.
                    iTotalRate = 100 - iTotalRate;
                    foreach (DataRow dr in drs)
                    {
                        // Rows are taken in order until the gap is used up. In the three-way
                        // example, the whole tiny gap lands on the first row.
                        if (iTotalRate == 0)
                            break;

                        childcinvcode = dr["invcode"].ToString();
                        cQuantity = System.Convert.ToDecimal(dr["UseQty"]);
                        cfree1 = dr["free1"].ToString();
                        cfree2 = dr["free2"].ToString();
                        cfree3 = dr["free3"].ToString();
                        cfree4 = dr["free4"].ToString();
                        cfree5 = dr["free5"].ToString();
                        cfree6 = dr["free6"].ToString();
                        cfree7 = dr["free7"].ToString();
                        cfree8 = dr["free8"].ToString();
                        cfree9 = dr["free9"].ToString();
                        cfree10 = dr["free10"].ToString();
                        //差额调整到子件行
                        key1 = childcinvcode + "_" + cfree1 + "_" + cfree2 + "_" + cfree3 + "_" + cfree4 + "_" + cfree5 + "_" + cfree6 + "_" + cfree7 + "_" + cfree8 + "_" + cfree9 + "_" + cfree10;
                        iExchRateCrRate = dicrowrate[key1];
                        // A row whose share is already 100 or more is skipped. If adding the gap
                        // would make the share negative, the row's rate is set to 0. Otherwise the
                        // share becomes share plus gap, and the gap drops to 0.
                        if (iExchRateCrRate * cQuantity < 100)
                        {
                            if ((iExchRateCrRate * cQuantity + iTotalRate) / cQuantity < 0)
                            {
                                irowsumrate = iExchRateCrRate * cQuantity;
                                dicrowrate[key1] = 0;
                            }
                            else
                            {
                                irowsumrate = iTotalRate;
                                dicrowrate[key1] = (iExchRateCrRate * cQuantity + iTotalRate) / cQuantity;
                            }

                        }
                        else
                        {
                            irowsumrate = 0;
                        }

                        iTotalRate = iTotalRate - irowsumrate;
                    }
                }
            }
            catch (Exception e)
            {
                // Logs to the file log with the current key and tid. The EB_ErrLog row always goes
                // through the default connection, even when sqlconn is given. The method then
                // returns whatever rates it had stored, which may be a partial set.
                LogHelper.Logger("拆解错误" + e.Message + e.StackTrace + "DKey" + key1 + "tid" + tid);
                SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery("insert into EB_ErrLog (tid, cErrLog, cAction, time) values (N'" + ToSqlText(tid) + "',N'" + ToSqlText(e.Message + e.StackTrace.ToString()) + "','套件拆解',getdate())");
            }
            return dicrowrate;
        }
        /// <summary>
        /// SQL字符串值中的单引号转义
        /// </summary>
        /// <param name="value">字符串值</param>
        /// <returns>转义后的值，null返回空串</returns>
        private static string ToSqlText(string value)
        {
            // Doubles each single quote, so O'Neil becomes O''Neil, for values placed inside
            // quoted SQL literals. A null value becomes the empty string.
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}
