/*
 * Creates exchange sales orders from refund records, and groups e-commerce trades into shared
 * shipment lots or undoes that grouping, by building SQL text and running it through SqlDB.
 * CreateExchangeTradeForRefundOrder copies one header row per refund from EB_Trade and detail rows
 * from exchange-flagged EB_RefundDetails into eb_order, and logs to EB_ErrLog when a step yields
 * nothing. Merge first normalizes IDs with ToIdList. To merge, it groups trades by a key through
 * GetTrade, numbers the groups with GetShipLot from a counter in AccInformation, then rewrites
 * eb_trade and EB_ExpressList. To undo, it clears lot data for every trade that shares a lot with
 * the selection. Merge uses the caller's connection and transaction when given; otherwise it opens
 * and closes its own connection.
 */
using SelsaRo.U8.Framework.Login.BO;
using SelsaRo.U8.EB.BusinessDB;
using System.Transactions;
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Linq;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public static partial class EBPubClass
   {
        /// <summary>
        /// 换货执行时根据选择的记录生成换货订单
        /// </summary>
        /// <param name="param">当前登录对象等参数</param>
        /// <returns></returns>
        public static List<String> CreateExchangeTradeForRefundOrder(ObjParam param)
       {
           {
               // Only SqlException and FormatException are caught. Both set param.errMsg and
               // return null, so callers must test for null rather than for an empty list. Other
               // exceptions propagate to the caller.
               try
               {
                   // Holds the refund's tid. It is used only to decide whether the refund row
                   // exists and to tag error-log rows.
                   object tid;　//退货单tid
                   StringBuilder builder = new StringBuilder();
                   List<String> tradeList = new List<string>();
                   string autoIDStr = string.Join(",", param.AutoIDList.ToArray());

                   // Identity of the header row inserted in the current iteration. The
                   // ExecuteScalar result overwrites it on every pass.
                   string lastid = "";//新生成的销售订单ID
                   int iRec = 0;

                   // ToIdList parses every id before the first query runs. One bad id such as
                   // "12a" therefore throws FormatException before any insert, and the method
                   // returns null with the message in errMsg.
                   foreach (string autoID in ToIdList(param.AutoIDList))
                   {
                       // The builder is reused for every statement and must be emptied first, or
                       // the next SQL would be appended to the previous text.
                       builder.Remove(0, builder.Length);
                       builder.Append("select top 1 tid from EB_RefundOrder where autoid=" + autoID);
                       tid = SqlDB.ExecuteScalar(builder.ToString());
                       // A refund id that yields no tid is skipped without an error-log row and
                       // without stamping the refund.
                       if (tid != null)
                       {
                           builder.Remove(0, builder.Length);
                           // Column list of the new header row. The matching SELECT must keep the
                           // same order and count, since INSERT…SELECT binds by position.
                           builder.Append("insert into EB_Trade(bPrePaid,cTradeCode,sysstatus,cShopID,tid ,title,buyer_nick,receiver_name,receiver_state,receiver_city,receiver_district,receiver_address,receiver_zip,receiver_mobile,isInvoice,receiver_phone,buyer_email,seller_memo,created,pay_time,promotion,buyer_message,trade_memo,invoice_name,cInvoiceCode,cExpressCoID,cExpressCode,cDepCode,cPersonCode,cSTCode,cSSCode,type,total_fee ,num,post_fee ,discount_fee ,iEBPlatDiscount,adjust_fee,payment,cShipMode,modified,cDefine1,cDefine2,cDefine3,cDefine4,cDefine5,cDefine6,cDefine7,cDefine8,cDefine9,cDefine10,cDefine11,cDefine12,cDefine13,cDefine14,cDefine15,cDefine16,ispickself,isBlend,isClosed,isCollection,isHold,isUpload,is_3D,is_brand_sale,is_force_wlb,is_lgtype,seller_cod_fee,buyer_cod_fee,cod_fee,express_agency_fee,has_post_fee,yfx_fee,point_fee,real_point_fee,buyer_obtain_point_fee,commission_fee,available_confirm_fee,has_yfx,can_rate,seller_rate,buyer_rate,received_payment,fRefundMny,cCusCode,cBusType,shipping_type,iweight,cstorecode,istoretype,cplatmembercode,cplatmemberid,bofflinepointed,cpickupcode,bTradePosted,seller_memo_online,ibiztype,iinvoicetype,cinvoicetaxpayernum,cinvoicecompanyaddr,cinvoicecompanyphone,cinvoicecompanybank,cinvoicecompanyaccount) ");
                           // Copies the original trade found through the refund's tid. It sets
                           // bPrePaid to 2, derives a new trade code with dbo.EB_GetSplitCode,
                           // starts the status as 'UnApprove', clears the express code and zeroes
                           // the flag and fee columns. The join to details with bexchangeflag = 1
                           // means a header is produced only if at least one exchange-flagged
                           // detail exists; top 1 keeps it to a single header even when several
                           // details match.
                           builder.Append("select top 1 2 as bPrePaid,dbo.EB_GetSplitCode(et.cTradeCode) as cTradeCode,'UnApprove' as sysstatus,et.cshopid,et.tid ,et.title,et.buyer_nick,et.receiver_name,et.receiver_state,et.receiver_city,et.receiver_district,et.receiver_address,et.receiver_zip,et.receiver_mobile,et.isInvoice,et.receiver_phone,et.buyer_email,et.seller_memo,et.created,et.pay_time,et.promotion,et.buyer_message,et.trade_memo,et.invoice_name,et.cInvoiceCode,et.cExpressCoID,NULL as cExpressCode,et.cDepCode,et.cPersonCode,et.cSTCode,et.cSSCode,et.type,et.total_fee ,et.num,et.post_fee ,et.discount_fee ,et.iEBPlatDiscount,et.adjust_fee,et.payment,et.cShipMode,et.modified,et.cDefine1,et.cDefine2,et.cDefine3,et.cDefine4,et.cDefine5,et.cDefine6,et.cDefine7,et.cDefine8,et.cDefine9,et.cDefine10,et.cDefine11,et.cDefine12,et.cDefine13,et.cDefine14,et.cDefine15,et.cDefine16,0 as ispickself,0 as isBlend,0 as isClosed,0 as isCollection,0 as isHold,0 as isUpload,0 as is_3D,0 as is_brand_sale,0 as is_force_wlb,0 as is_lgtype,0 as seller_cod_fee,0 as buyer_cod_fee,0 as cod_fee,0 as express_agency_fee,0 as has_post_fee,0 as yfx_fee,0 as point_fee,0 as real_point_fee,0 as buyer_obtain_point_fee,0 as commission_fee,0 as available_confirm_fee,0 as has_yfx,0 as can_rate,0 as seller_rate,0 as buyer_rate,received_payment,fRefundMny,cCusCode,cBusType,et.shipping_type,iweight,cstorecode,istoretype,cplatmembercode,cplatmemberid,bofflinepointed,cpickupcode,0,seller_memo_online,ibiztype,iinvoicetype,cinvoicetaxpayernum,cinvoicecompanyaddr,cinvoicecompanyphone,cinvoicecompanybank,cinvoicecompanyaccount from EB_Trade et left join EB_RefundOrder eo on eo.tid=et.tid left join EB_RefundDetails ex on eo.autoID=ex.ParentID where ex.bexchangeflag = 1 and ex.ParentID =" + autoID);
                           // The identity is read in the same batch, so it belongs to this
                           // session's insert.
                           builder.Append(";select @@IDENTITY;");
                           lastid = SqlDB.ExecuteScalar(builder.ToString()).ToString();
                           // An empty identity means no header was created. The refund is logged
                           // with its tid and the loop moves on without inserting details.
                           if (string.IsNullOrEmpty(lastid))
                           {
                               SqlDB.ExecuteNonQuery("insert into EB_ErrLog (tid, cErrLog, cAction, time) values (N'" + EscapeSqlText(tid.ToString()) + "',N'换货执行时生成换货订单表头失败',N'换货执行',getdate())");
                               continue;
                           }
                           // Collects the distinct new header ids that are returned to the caller.
                           if (!tradeList.Contains(lastid))
                               tradeList.Add(lastid);

                           builder.Remove(0, builder.Length);
                           // Inserts one eb_order row per exchange-flagged detail of this refund,
                           // parented to the header id in lastid.
                           builder.Append("insert into eb_order(parentID,tid,oid,cItemID,title,num_iid,outer_iid,sku_id,outer_sku_id,sku_properties_name,cWhCode,price,num,discount_fee,adjust_fee,total_fee,payment,post_fee,isDiscount,isPostFee,isEBPlatDiscount,isGift,cDefine22,cDefine23,cDefine24,cDefine25,cDefine26,cDefine27,cDefine28,cDefine29,cDefine30,cDefine31,cDefine32,cDefine33,cDefine34,cDefine35,cDefine36,cDefine37,cFree1,cFree2,cFree3,cFree4,cFree5,cFree6,cFree7,cFree8,cFree9,cFree10,is_oversold,is_service_order,refund_status,snapshot,buyer_rate,seller_rate,dPreMoDate,guid,srcorderid,exorderid) ");
                           // Price is abs(Refund_fee)/Refund_num, or 0 when the count is null or
                           // 0: a fee of -90 over 3 units gives 30. The fee mapping decides where
                           // the amount lands. 'discount_fee' puts the absolute fee into
                           // discount_fee and sets isDiscount. 'post_fee' puts the signed fee into
                           // post_fee and sets isPostFee. No mapping puts the absolute fee into
                           // total_fee. payment keeps the sign, and exorderid points back to the
                           // detail row.
                           builder.Append("select " + lastid + " as parentID,eo.tid,'' as oid,ex.cItemOID as cItemID,NULL as title,NULL as num_iid,NULL as outer_iid,NULL as sku_id,NULL as outer_sku_id,NULL as sku_properties_name,ex.cwhcode,case when ISNULL(ex.Refund_num,0)=0 then 0 else abs(ex.Refund_fee)/ex.Refund_num end as price,isnull(ex.Refund_num,0) as num,case when isnull(fi.cFeeKeyCode,'')='discount_fee' then abs(ex.Refund_fee) else 0 end as discount_fee,0 as adjust_fee,case when isnull(fi.cFeeKeyCode,'')='' then abs(ex.Refund_fee) else 0 end as total_fee,ex.Refund_fee as payment,case when isnull(fi.cFeeKeyCode,'')='post_fee' then ex.Refund_fee else 0 end as post_fee,case when isnull(fi.cFeeKeyCode,'')='discount_fee' then 1 else 0 end as isDiscount,case when isnull(fi.cFeeKeyCode,'')='post_fee' then 1 else 0 end as isPostFee,0 as isEBPlatDiscount,0 as isGift,ex.cDefine22,ex.cDefine23,ex.cDefine24,ex.cDefine25,ex.cDefine26,ex.cDefine27,ex.cDefine28,ex.cDefine29,ex.cDefine30,ex.cDefine31,ex.cDefine32,ex.cDefine33,ex.cDefine34,ex.cDefine35,ex.cDefine36,ex.cDefine37,ex.cFree1,ex.cFree2,ex.cFree3,ex.cFree4,ex.cFree5,ex.cFree6,ex.cFree7,ex.cFree8,ex.cFree9,ex.cFree10 ,0 as is_oversold,0 as is_service_order,'' as refund_status,NULL as [snapshot],0 as buyer_rate,0 as seller_rate,NULL as dPreMoDate,NEWID() as [guid],'' as srcorderid,ex.AutoID as exorderid ");
                           builder.Append("from EB_RefundDetails ex left join EB_RefundOrder eo on ex.ParentID=eo.AutoID left join EB_View_FeeItemMappingList fi on fi.cItemID=ex.cItemOID ");
                           builder.Append("where ex.bExchangeFlag=1 and  ex.ParentID =" + autoID);
                           // @@ROWCOUNT in the same batch reports how many detail rows the insert
                           // just added.
                           builder.Append(";select @@ROWCOUNT");
                           //如果与条件不符操作执行失败
                           iRec = (int)SqlDB.ExecuteScalar(builder.ToString());
                           // When no detail rows were inserted, the error is logged and the refund
                           // is not stamped. The header inserted above stays in the table, and its
                           // id is already in tradeList.
                           if (iRec == 0)
                           {
                               SqlDB.ExecuteNonQuery("insert into EB_ErrLog (tid, cErrLog, cAction, time) values (N'" + EscapeSqlText(tid.ToString()) + "',N'换货执行时生成换货订单表体失败',N'换货执行',getdate())");
                               continue;
                           }
                           builder.Remove(0, builder.Length);
                           // Stamps the refund with the executing user's name, with quotes
                           // doubled, and the current time. This runs only after both the header
                           // and detail inserts produced rows.
                           builder.Append("update EB_RefundOrder set cExecChanger= '"+EscapeSqlText(param.LoginInfo.UserInfo.UserName)+"',dExecChangeTime=getdate() where autoid="+autoID);
                           SqlDB.ExecuteNonQuery(builder.ToString());
                       }
                   }
                   // The list is empty, not null, when no refund produced a header.
                   return tradeList;
               }
               catch (SqlException sqle)
               {
                   param.errMsg = sqle.Message;
                   return null;
               }
               catch (FormatException fe)
               {
                   param.errMsg = fe.Message;
                   return null;
               }
               finally
               {
               }
           }
       }

        /// <summary>
        /// 将文本中的单引号转义后用于SQL字符串常量
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            // Doubles each single quote so the text fits inside a quoted SQL literal; null becomes
            // an empty string. Example: O'Neil becomes O''Neil. Percent and underscore are left as
            // they are, so inside a LIKE pattern they still act as wildcards.
            return (value ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// 将订单ID转换为整数形式的文本
        /// </summary>
        private static List<string> ToIdList(IEnumerable<string> ids)
        {
            // Returns every id in canonical integer text, which makes it fit for joining into an
            // IN (...) list. An empty input gives an empty list.
            List<string> list = new List<string>();
            foreach (string id in ids)
            {
                long value;
                // Parsing as long rejects anything that is not an integer and throws
                // FormatException with the offending id. Accepted values are re-rendered, so "007"
                // becomes "7".
                if (!long.TryParse(id, out value))
                    throw new FormatException("订单ID格式不正确:" + id);
                list.Add(value.ToString());
            }
            return list;
        }

        #region 合并订单
        /// <summary>
        /// 合并订单
        /// </summary>
        /// <param name="param"></param>
        /// <param name="sqlTrans"></param>
        /// <param name="sqlConn"></param>
        /// <returns></returns>
        public static string Merge(ObjParam param, SqlTransaction sqlTrans = null, SqlConnection sqlConn = null)
        {

            #region 变量声明
            // In this mode the caller supplies the main order id in param.autoID, and no grouping
            // conditions or memo exclusions are evaluated.
            bool isHandMerge = param.IsHandMerge;//true-手动合并(废弃)
            bool isMerge = param.IsMerge;//true-合并，false-取消合并
            // When true, each trade is its own group, keyed by its autoid, so trades never share a
            // lot and all are marked main.
            bool isOneDocOneCode = param.bOneDocOneCode;//true-一单一票，false-多单一票
            string strShipLot = string.Empty;
            StringBuilder builder = new StringBuilder();
            DataSet tradeDS = null;
            // Records whether this method opened the connection, so that finally closes only a
            // connection it owns.
            bool isCloseConn = false;
            #endregion
            // Both checks return before any connection is opened. Throughout Merge, a non-empty
            // return string is a failure message and "" means success.
            if (param.AutoIDList.Count == 0) return "没有需要合并的订单";
            if (!(param.ShopID > 0)) return "店铺不能为空";

            // A caller-supplied connection is used as is and left open for the caller.
            if (sqlConn == null)//如果数据库连接为空
            {
                sqlConn = new SqlConnection(param.LoginInfo.ConnectionStringForNet);
                sqlConn.Open();
                isCloseConn = true;
            }

            try
            {
                // IDs are normalized before any SQL is built. A malformed id ends up in the
                // general catch below as an exception message.
                param.AutoIDList = ToIdList(param.AutoIDList);

                if (isMerge)//合并
                {
                    #region 合并订单
                    Dictionary<string, string> dicShipLot = new Dictionary<string, string>();//订单ID，发货批次
                    Dictionary<string, List<string>> dicTradeDS = new Dictionary<string, List<string>>();//主订单ID,所有订单ID
                    string paramCShipLot = "", paramCExpressCoID="", paramCExpressCode="", paramIPackageCnt="";

                    #region 合并判断条件
                    string mergeSql = "";
                    string noChr = "";
                    //手工合并不判断合并条件
                    if (!isHandMerge)
                    {
                        // Default group key: the autoid as text, which puts every trade in a group
                        // of its own.
                        mergeSql = "cast(autoid as nvarchar)";
                        noChr = "";
                        if (!isOneDocOneCode)
                        {
                            // Replaces the key with the expression from GetMergeGroupSqlForMerge.
                            // That expression is placed into SELECT and JOIN text, so it must be a
                            // valid SQL expression over trade-list columns.
                            mergeSql = GetMergeGroupSqlForMerge();

                            // Trades whose seller memo contains this text get their own autoid as
                            // key in GetTrade, so they are not merged with others.
                            noChr = GetAccInfoStr("NoMergeChr", sqlTrans, sqlConn);//不合并的备注

                            //是否自动勾选尚未合并的记录
                            if (!string.IsNullOrEmpty(param.WhereStr) && param.WhereStr.Length > 0 && param.AutoIDList.Count > 0 && GetAccInfo("bMergeContainNoSel"))//包含未勾选项
                            {
                                #region 补充符合条件的记录

                                // Fills a temporary table with every trade id matching the
                                // caller's list filter; the join below uses it to find candidate
                                // trades.
                                string tableIDALL = CreateRanTableName("EBMERGEID_ALL",param.LoginInfo);//创建随机表名
                                if (sqlTrans != null)
                                    SqlDB.ExecuteNonQuery(sqlTrans, sqlConn, "select distinct autoid as tradeid into " + tableIDALL + " from eb_view_tradelist_neweb where " + param.WhereStr);
                                else
                                    SqlDB.ExecuteNonQuery(sqlConn, "select distinct autoid as tradeid into " + tableIDALL + " from eb_view_tradelist_neweb where " + param.WhereStr);

                                // Prefixes column references with the aliases t and tt by
                                // rewriting every "(" as "(t." or "(tt.". Example: cast(autoid as
                                // nvarchar) becomes cast(t.autoid as nvarchar). This only binds
                                // columns that directly follow an opening parenthesis.
                                string mergeSql2 = mergeSql.Replace("(", "(t.");
                                string mergeSql3 = mergeSql.Replace("(", "(tt.");
                                string strTest = "";
                                string autoidStr = string.Join(",", param.AutoIDList.ToArray());
                                if (noChr.Length == 0)//没有不需要合并的备注
                                {
                                    // Finds every filtered trade of the same shop whose key and
                                    // express company (null treated as 0) equal those of some
                                    // selected trade. A selected trade matches itself when it also
                                    // passes the filter.
                                    strTest = "select t.autoid from eb_view_tradelist_neweb t inner join " + tableIDALL + " tmp on t.autoid = tmp.tradeid"
                                        + " and t.cshopid = " + param.ShopID.ToString() + " inner join eb_view_tradelist_neweb tt on " + mergeSql2 + " = " + mergeSql3 + " and isnull(t.cexpresscoid,0)= isnull(tt.cexpresscoid,0) where tt.autoid in (" + autoidStr + ") order by tt.autoid";
                                }
                                else//有不需要合并的备注
                                {
                                    // Same search, but a candidate whose seller memo contains the
                                    // no-merge text is left out unless it was selected explicitly.
                                    strTest = "select t.autoid from eb_view_tradelist_neweb t inner join " + tableIDALL + " tmp on t.autoid = tmp.tradeid"
                                        + " and t.cshopid = " + param.ShopID.ToString() + " and (isnull(t.seller_memo,'') not like '%" + EscapeSqlText(noChr) + "%' or t.autoid in (" + autoidStr +")) inner join eb_view_tradelist_neweb tt on " + mergeSql2 + " = " + mergeSql3 + " and isnull(t.cexpresscoid,0)= isnull(tt.cexpresscoid,0) and tt.autoid in (" + autoidStr + ") order by tt.autoid";
                                }
                                if (sqlTrans != null)
                                    tradeDS = SqlDB.ExecuteDataSet(sqlTrans, sqlConn, strTest);
                                else
                                    tradeDS = SqlDB.ExecuteDataSet(sqlConn, strTest);
                                // The distinct ids replace the selection, which grows to include
                                // unchecked matches. If nothing matched, the list becomes empty,
                                // GetTrade returns null, and the "no orders to merge" message
                                // follows.
                                List<string> autoIDList = tradeDS.Tables[0].AsEnumerable().Select(p => p["autoid"].ToString()).ToList().Distinct().ToList();
                                param.AutoIDList = autoIDList;
                                #endregion
                            }
                        }



                        // Returns group key mapped to trade ids, taken only from trades that are
                        // not on hold and have no lot yet.
                        dicTradeDS = GetTrade(param, mergeSql, noChr, sqlTrans, sqlConn);
                    }
                    else//手工合并
                    {
                        // In manual mode the group key is the supplied main order id, and the
                        // whole selection forms that one group.
                        paramCShipLot = param.autoID.ToString();//取发货批次
                        if (string.IsNullOrEmpty(paramCShipLot))
                            return "手工合并没有传入主订单id";

                        dicTradeDS.Add(paramCShipLot, param.AutoIDList);
                    }



                    // An empty result is a failure in multi-order mode, but returns "" in
                    // one-order-one-shipment mode.
                    if (dicTradeDS == null || dicTradeDS.Count == 0)
                    {
                        if (!isOneDocOneCode)
                            return "没有符合合并的订单";
                        else
                            return "";
                    }



                    //没有相同的合并要求就返回     只考虑自动勾选合并
                    if (!isOneDocOneCode && string.IsNullOrEmpty(param.IsUpdate))
                    {
                        // Unless IsUpdate is set, groups holding a single trade are dropped, since
                        // they have nothing to merge with. Example: {K1:[1,2], K2:[3]} keeps only
                        // K1.
                        var removelist = dicTradeDS.Where(p => p.Value.Count == 1).ToList();
                        for (int i = 0; i < removelist.Count; i++)
                        {
                            dicTradeDS.Remove(removelist[i].Key);//把单一票的记录移除
                        }
                        if (dicTradeDS == null || dicTradeDS.Count == 0)
                        {
                            return "没有符合合并的订单";
                        }
                    }

                    #endregion

                    #region 获取发货批次

                    // Reads the current lot counter; new lot numbers start one above it.
                    int shipLotCount = Convert.ToInt32(SqlDB.ExecuteScalar("select cvalue from AccInformation with(updlock) where cSysID='eb' and cname='ShipLotCount'").ToString());
                    // Each remaining group receives its own lot number.
                    dicShipLot = GetShipLot(dicTradeDS, shipLotCount);
                    #endregion

                    #region 更新订单状态等信息


                    foreach (string key in dicTradeDS.Keys)
                    {
                        // GetShipLot gives every group a key, so strShipLot is refreshed for each
                        // group.
                        if (dicShipLot.ContainsKey(key))
                        {
                            strShipLot = dicShipLot[key].ToString();
                        }

                        builder.Remove(0, builder.Length);
                        if (!isHandMerge)
                        {
                            // The lowest autoid of the group is chosen to supply the main order
                            // and its express data.
                            builder.Append("select top 1 autoid,cexpresscoid,cexpresscode,isnull(ipackagecnt,1) as ipackagecnt from eb_trade where autoid in (" + string.Join(",", dicTradeDS[key].ToArray()) + ") order by autoid");
                        }
                        else
                        {
                            // In manual mode the dictionary holds a single key, the main id, so
                            // this reads that trade.
                            builder.Append("select top 1 autoid,cexpresscoid,cexpresscode,isnull(ipackagecnt,1) as ipackagecnt from eb_trade where autoid in (" + string.Join(",", dicTradeDS.Keys.ToArray()) + ") order by autoid");
                        }
                        if (sqlTrans != null)
                            tradeDS = SqlDB.ExecuteDataSet(sqlTrans, sqlConn, builder.ToString());
                        else
                            tradeDS = SqlDB.ExecuteDataSet(sqlConn, builder.ToString());

                        // Outside manual mode the main order is the lowest autoid; in manual mode
                        // the supplied id is kept. If the query returns no row, Rows[0] throws and
                        // the catch turns it into a message.
                        paramCShipLot = (!isHandMerge || string.IsNullOrEmpty(paramCShipLot)) ? tradeDS.Tables[0].Rows[0]["autoid"].ToString() : paramCShipLot;
                        paramCExpressCoID = tradeDS.Tables[0].Rows[0]["cexpresscoid"].ToString();
                        paramCExpressCode = tradeDS.Tables[0].Rows[0]["cexpresscode"].ToString();
                        paramIPackageCnt = tradeDS.Tables[0].Rows[0]["ipackagecnt"].ToString();


                        builder.Remove(0, builder.Length);

                        // One-order-one-shipment mode marks every trade of the group as main;
                        // otherwise only the chosen trade is marked.
                        if (isOneDocOneCode)
                            builder.Append("update eb_trade set bmainorder = 1  where autoid in(" + string.Join(",", dicTradeDS[key].ToArray()) + ")");
                        else
                            builder.Append("update eb_trade set bmainorder = 1  where autoid =" + paramCShipLot);

                        if (sqlTrans != null)
                            SqlDB.ExecuteNonQuery(sqlTrans, sqlConn, builder.ToString());
                        else
                            SqlDB.ExecuteNonQuery(sqlConn, builder.ToString());

                        //1、更新发货批次
                        builder.Remove(0, builder.Length);
                        // Assigns the lot to the whole group. The next statement then clears
                        // bmainorder on every other trade in the main order's lot, leaving one
                        // main order per lot in multi-order mode.
                        builder.Append("update eb_trade set cshiplot='" + strShipLot + "' from eb_trade  where autoid in (" + string.Join(",", dicTradeDS[key].ToArray()) + ")");
                        builder.Append("update eb_trade set bmainorder = 0  where cshiplot in ( select distinct cshiplot from eb_trade where  autoid =" + paramCShipLot + ") and  autoid not in (" + paramCShipLot + ")");
                        if (sqlTrans != null)
                            SqlDB.ExecuteNonQuery(sqlTrans, sqlConn, builder.ToString());
                        else
                            SqlDB.ExecuteNonQuery(sqlConn, builder.ToString());
                        // Only groups of several orders need their shipping data unified.
                        if (!isOneDocOneCode)//多单一票时更新配送方式
                        {
                            //2、更新发货批次的物流为第一个物流
                            builder.Remove(0, builder.Length);
                            // Copies the main order's express company, code and package count to
                            // every trade in the group. The package count comes from
                            // isnull(ipackagecnt,1), so it is never empty.
                            builder.Append(" update eb_trade set cexpresscoid='" + EscapeSqlText(paramCExpressCoID) + "',cexpresscode='" + EscapeSqlText(paramCExpressCode) + "',ipackagecnt=" + paramIPackageCnt + " from eb_trade  where autoid in (" + string.Join(",", dicTradeDS[key].ToArray()) + ")");
                            //把发货批次中(非主订单的)所有物流更新为第一单的物流(主订单电商平台已经从第一单更新物流)
                            builder.Append(" update eb_trade set cexpresscoid='" + EscapeSqlText(paramCExpressCoID) + "',cexpresscode='" + EscapeSqlText(paramCExpressCode) + "',ipackagecnt=" + paramIPackageCnt + " from eb_trade  where cshiplot='" + strShipLot + "' and isnull(bmainorder,1)=0 ");
                            if (sqlTrans != null)
                                SqlDB.ExecuteNonQuery(sqlTrans, sqlConn, builder.ToString());
                            else
                                SqlDB.ExecuteNonQuery(sqlConn, builder.ToString());

                            //3、把主订单表体的包裹信息更新到附属订单上(经常操作的不删除只插入)
                            builder.Remove(0, builder.Length);
                            // Deletes the package rows of non-main trades first, then copies the
                            // main order's EB_ExpressList rows to each non-main trade of the lot
                            // under that trade's own tid. Deleting first keeps repeated merges
                            // from duplicating rows.
                            builder.Append("delete EB_ExpressList where parentid in(select autoid from eb_trade where autoid in(" + string.Join(",", dicTradeDS[key].ToArray()) + ") and isnull(bmainorder,1)=0);");
                            builder.Append("insert into EB_ExpressList(parentid,cexpresscode,iweight,cweighter,dweighttime,tid,ismain) select tt.autoid,ex.cexpresscode,ex.iweight,cweighter,dweighttime,tt.tid,ismain from EB_ExpressList ex inner join eb_trade t on t.autoid=ex.parentid left join eb_trade tt on t.cshiplot=tt.cshiplot where isnull(t.cshiplot,'')<>'' and isnull(t.bmainorder,1)=1 and isnull(tt.bmainorder,1)=0 and t.autoid =" + paramCShipLot);
                            if (sqlTrans != null)
                                SqlDB.ExecuteNonQuery(sqlTrans, sqlConn, builder.ToString());
                            else
                                SqlDB.ExecuteNonQuery(sqlConn, builder.ToString());
                        }
                    }
                    //更新发货批次
                    builder.Remove(0, builder.Length);
                    // Advances the counter by the number of lots issued, so the next merge starts
                    // after the last number used here.
                    builder.Append("update AccInformation set cvalue= cvalue+" + dicShipLot.Count.ToString() + " where cSysID = N'EB' and cName = N'ShipLotCount'");
                    if (sqlTrans != null)
                        SqlDB.ExecuteNonQuery(sqlTrans, sqlConn, builder.ToString());
                    else
                        SqlDB.ExecuteNonQuery(sqlConn, builder.ToString());
                    // Counts groups (lots created), not individual trades.
                    param.EffectiveCount = dicTradeDS.Keys.Count;
                    return "";

                    #endregion

                    #endregion
                }
                else
                {
                    //取消合并
                    #region 取消合并订单
                    //取消合并先判断是否符合条件（只判断是否存在发货批次字段）
                    //把发货批次置为“”，并把点击的订单及合并的单据都置为标记为单一票


                    builder.Remove(0, builder.Length);
                    // Collects the distinct non-empty lots among the selected trades; trades
                    // without a lot add nothing.
                    builder.Append("select distinct cshiplot from eb_trade where isnull(cshiplot,'')<>'' and autoid in (" + string.Join(",", param.AutoIDList.ToArray()) + ");");
                    if (sqlTrans != null)
                        tradeDS = SqlDB.ExecuteDataSet(sqlTrans, sqlConn, builder.ToString());
                    else
                        tradeDS = SqlDB.ExecuteDataSet(sqlConn, builder.ToString());

                    List<string> cShipLotList = tradeDS.Tables[0].AsEnumerable().Select(p => p["cshiplot"].ToString()).ToList();
                    // No lot found means there is nothing to undo: every selected trade is counted
                    // as failed.
                    if (cShipLotList != null && !(cShipLotList.Count > 0))
                    {
                        param.EffectiveCount = 0;
                        param.EffectiveFCount = param.AutoIDList.Count;
                        return "没有符合取消合并的订单";
                    }

                    builder.Remove(0, builder.Length);
                    // Expands to every trade in those lots, including ones the user did not
                    // select.
                    builder.Append("select distinct autoid from eb_trade where cshiplot in('" + string.Join("','", cShipLotList.ToArray()) + "');");
                    if (sqlTrans != null)
                        tradeDS = SqlDB.ExecuteDataSet(sqlTrans, sqlConn, builder.ToString());
                    else
                        tradeDS = SqlDB.ExecuteDataSet(sqlConn, builder.ToString());

                    List<string> childAutoIDList = tradeDS.Tables[0].AsEnumerable().Select(p => p["autoid"].ToString()).ToList();
                    // Package rows are removed from non-main trades only. This must run before the
                    // update at 388, which marks every trade main; after that, no trade would
                    // match bmainorder = 0.
                    builder.Remove(0, builder.Length);

                    //修改子订单包裹信息
                    builder.Append("delete EB_ExpressList where parentid in(select autoid from eb_trade where autoid in(" + string.Join(",", childAutoIDList.ToArray()) + ") and isnull(bmainorder,1)=0);");

                    if (sqlTrans != null)
                        SqlDB.ExecuteNonQuery(sqlTrans, sqlConn, builder.ToString());
                    else
                        SqlDB.ExecuteNonQuery(sqlConn, builder.ToString());

                    //修改子订单主表发货批次，快递公司
                    builder.Remove(0, builder.Length);
                    // Non-main trades lose their lot and express code. This has to precede the
                    // next statement for the same reason as the delete above.
                    builder.Append("update eb_trade set cshiplot='',cexpresscode='' where autoid in(" + string.Join(",", childAutoIDList.ToArray()) + ") and isnull(bmainorder,1)=0;");
                    if (sqlTrans != null)
                        SqlDB.ExecuteNonQuery(sqlTrans, sqlConn, builder.ToString());
                    else
                        SqlDB.ExecuteNonQuery(sqlConn, builder.ToString());

                    //修改选中的订单为跌单
                    builder.Remove(0, builder.Length);
                    // Every trade of the affected lots becomes a standalone main order with an
                    // empty lot.
                    builder.Append("update eb_trade set cshiplot='',bmainorder=1 where autoid in(" + string.Join(",", childAutoIDList.ToArray()) + ");");
                    if (sqlTrans != null)
                        SqlDB.ExecuteNonQuery(sqlTrans, sqlConn, builder.ToString());
                    else
                        SqlDB.ExecuteNonQuery(sqlConn, builder.ToString());
                    // Reports the number of selected ids, not the number of expanded trades.
                    param.EffectiveCount = param.AutoIDList.Count;
                    return "";

                    #endregion
                }
            }
            catch (Exception e)
            {
                // Every exception becomes a message prefixed with "异常:". A supplied transaction is
                // not touched here, so committing or rolling it back stays with the caller.
                return "异常:" + e.Message;
            }
            finally
            {
                // Closes the connection only when Merge opened it, so a caller's connection
                // outlives the call.
                if (isCloseConn)
                {
                    sqlConn.Close();
                }
            }
        }

        /// <summary>
        /// 自动产生唯一的发货批次
        /// </summary>
        /// <returns></returns>
        private static Dictionary<string, string> GetShipLot(Dictionary<string, List<string>> dicTradeDS, int shipLotCount)
        {
            // Numbers groups in dictionary order, each with one more than the previous.
            Dictionary<string, string> dicShipLot = new Dictionary<string, string>();
            string shipLot = "";

            foreach (string key in dicTradeDS.Keys)
            {
                shipLotCount++;
                // Pads to nine digits and prefixes "FH": a counter of 41 with two groups yields
                // FH000000042 and FH000000043. Longer numbers are not truncated.
                shipLot = shipLotCount.ToString().PadLeft(9, '0');
                shipLot = "FH" + shipLot;//无需验证不同配置是否相同
                if (!dicShipLot.ContainsKey(key))
                    dicShipLot.Add(key, shipLot);
            }
            return dicShipLot;
        }

        /// <summary>
        /// 根据合并条件找对应的子订单明细
        /// </summary>
        /// <param name="mergeSql">合并订单的判断条件</param>
        /// <param name="noChr">不合并题头的备注</param>
        /// <param name="sqlTrans">事务</param>
        /// <param name="sqlConn">SqlConnection 连接</param>
        /// <returns></returns>
        private static Dictionary<string, List<string>> GetTrade(ObjParam param, string mergeSql, string noChr, SqlTransaction sqlTrans = null, SqlConnection sqlConn = null)
        {
            // Returns null on an empty selection; Merge treats null as "no groups".
            if (param.AutoIDList == null || param.AutoIDList.Count == 0) return null;

            string strSql = "";
            DataSet tradeDS = null;
            //先取得客户端需要合并的订单ID

            if (sqlConn == null)//如果数据库连接为空
            {
                // Opens a connection from the login's connection string when the caller passed
                // none.
                sqlConn = new SqlConnection(param.LoginInfo.ConnectionStringForNet);
                sqlConn.Open();
            }
            if (noChr.Length == 0)//不合并没设置
            {
                // Selects only trades not on hold and without a lot, computing groupKey from the
                // merge expression. Rows are ordered by that key, but grouping below depends only
                // on groupKey and autoid.
                strSql = "select autoid,( isnull(seller_memo,'') + isnull(buyer_message,'') ) as memo,isnull(seller_memo,'') as seller_memo,isnull(buyer_message,'') as buyer_message," + mergeSql + " as groupKey "
                    + " from eb_view_tradelist_neweb where isHold =0 and autoid in (" + string.Join(",", ToIdList(param.AutoIDList).ToArray()) + ") and isnull(cshiplot,'')='' order by groupKey";

                if (sqlTrans != null)
                    tradeDS = SqlDB.ExecuteDataSet(sqlTrans, sqlConn, strSql);
                else
                    tradeDS = SqlDB.ExecuteDataSet(sqlConn, strSql);
            }
            else
            {//不允许合并的订单不参与合并       
                // A seller memo containing the no-merge text replaces the key with the trade's own
                // autoid, so the trade forms a single-member group that Merge later drops unless
                // IsUpdate is set.
                strSql = "select autoid,( isnull(seller_memo,'') + isnull(buyer_message,'') ) as memo,isnull(seller_memo,'') as seller_memo,isnull(buyer_message,'') as buyer_message,case when isnull(seller_memo,'') like '%" + EscapeSqlText(noChr) + "%' then cast(autoid as nvarchar) else " + mergeSql + " end as groupKey "
                    + " from eb_view_tradelist_neweb where isHold =0 and autoid in (" + string.Join(",", ToIdList(param.AutoIDList).ToArray()) + ") and isnull(cshiplot,'')='' order by groupKey";
                if (sqlTrans != null)
                    tradeDS = SqlDB.ExecuteDataSet(sqlTrans, sqlConn, strSql);
                else
                    tradeDS = SqlDB.ExecuteDataSet(sqlConn, strSql);
            }
            // An empty result gives null, the same as an empty selection.
            if (tradeDS == null || tradeDS.Tables[0].Rows.Count == 0) return null;

            // Groups rows by the text of groupKey, so trades with equal key text end up together.
            var querylist = from result in tradeDS.Tables[0].AsEnumerable().GroupBy(p => p["groupKey"].ToString()) select result;

            Dictionary<string, List<string>> dicTradeDS = new Dictionary<string, List<string>>();
            foreach (var item in querylist)
            {
                if (dicTradeDS.ContainsKey(item.Key))
                    continue;
                List<string> dicList = new List<string>();
                foreach (DataRow dr in item.ToList<DataRow>())
                {
                    // DataRow column lookup ignores case when no exact match exists, so "autoID"
                    // finds the autoid column.
                    dicList.Add(dr["autoID"].ToString());
                }
                if (dicList.Count == 0)
                {
                    continue;
                }
                dicTradeDS.Add(item.Key, dicList);
            }
            // Example: trades 5 and 6 with key K1 and trade 7 with K2 give {K1:[5,6], K2:[7]}.
            return dicTradeDS;

        }
        #endregion


   }
}
