/*
 * Filters lists of order header keys (EB_Trade autoID values held as strings) against database
 * rules before automatic approval or waybill steps. The business and finance checks first set
 * aside orders whose platform status appears in eb_switch_mutistatusmap, using
 * GetNoCheckApproveList. They then load order lines and the shop's strategy row in one batched
 * query. For orders that fail, they write a reason to cApproveLog, clear cApproveFlag, and return
 * the orders that may pass. The three shipping checks take the list by ref, remove conflicting
 * orders from it, and return the tids of the orders that caused the conflict. IN lists built from
 * caller input go through JoinIDs, while lists taken from query results are joined directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data.Linq.Mapping;
using System.Data.Linq;
using SelsaRo.U8.EB.BusinessDB;
using System.Data;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public static partial class EBPubClass
    {
        #region 函数

        /// <summary>
        /// DataTable转IEnumerable<DataRow>;
        /// </summary>
        /// <param name="table">要转换的DataTable</param>
        /// <returns>IEnumerable<DataRow>结果</returns>
        public static IEnumerable<DataRow> AsEnumerable(this DataTable table)
        {
            // Rows are yielded lazily in table order, and a null table throws when Rows is read.
            return table.Rows.Cast<DataRow>();
        }

        /// <summary>
        /// 只拼接数字形式的自增键，供SQL的in条件使用
        /// </summary>
        private static string JoinIDs(IEnumerable<string> ids)
        {
            // Keeps only ids that parse as long, preserving order and duplicates; for example
            // {"12","a","7"} becomes "12,7".
            return string.Join(",", ids.Where(id => { long value; return long.TryParse(id, out value); }).ToArray());
        }

        /// <summary>
        /// 判断是否进行业务免审
        /// </summary>
        /// <param name="autoIDList">订单主表自增键列表</param>
        /// <param name="shopID"></param>
        /// <returns>不用走业务免审的autoIDList</returns>
        public static List<string> CheckBizApproveStrategy(List<string> autoIDList, long shopID, string connStrForNet)
        {
            List<string> noNeedBiz = new List<string>();
            List<string> autoIDList1 = new List<string>();
            List<string> autoIDList2 = new List<string>();

            // An empty input returns at once, before any connection or query is made.
            if (autoIDList.Count == 0)
                return noNeedBiz;

            // The same connection object is handed to every SqlDB call below and is closed and
            // disposed only at the end of the method.
            SqlConnection myConn = new SqlConnection(connStrForNet);


            // Orders whose platform status is in the status map skip every business rule and are
            // returned as passing.
            List<string> noCheckApproveList = GetNoCheckApproveList(autoIDList, myConn);
            if (noCheckApproveList.Count > 0)
            {
                noNeedBiz.AddRange(noCheckApproveList);
                // Except uses set semantics, so duplicate ids in the input also collapse to one
                // entry here.
                IEnumerable<string> noApprovedListQuery = autoIDList.Except(noCheckApproveList);
                autoIDList = noApprovedListQuery.ToList(); //先过滤不需要客户审核的单据
                if (autoIDList.Count == 0)
                    return noNeedBiz;
            }


            string strID = JoinIDs(autoIDList);
            string strLogs = "";
            string strUpdateSet = "";
            DataSet tempDS = new DataSet();
            //查询是否包含物流单，供后续补充日志使用；
            string strechop = "select t.autoID,o.tid,t.cshopid,o.oid,o.citemid,t.buyer_message,t.seller_memo,o.cWhCode from EB_Order o inner join EB_Trade t on o.parentID = t.autoID " +
                              " where o.parentID in (" + strID + ") and isnull(o.cRefundState,0) <> 3 ; " +
                              //查询是否存在业务免审策略，以及业务免审策略的具体设置
                              "select cShopOID, bBizAll, bHasBizStrategy, bNoBuyerMsg, bNoSellerMemo, bSameWh, cNoIncItemIDs, bMustBiz,bMustFin " +
                              "from EB_View_ApproveStrategy " +
                              "where bNoUsed = 0 " +
                              "and cShopOID = " + shopID + ";" +
                              "select count(distinct cwhcode ) as whCount,parentid from eb_order where parentID in ("
                              + strID + ") and isPostFee = 0 and isDiscount = 0 and isnull(isservice,0) = 0 and isnull(isEBPlatDiscount,0) = 0 and isnull(cRefundState,0) <> 3 group by parentid";

            // Tables[0] holds order lines joined to their trade, with refunded lines (cRefundState
            // 3) left out. Tables[1] holds the shop's active strategy. Tables[2] holds, per order,
            // the number of distinct warehouses over merchandise lines only: postage, discount,
            // service, platform-discount and refunded lines are excluded.
            tempDS = SqlDB.ExecuteDataSet(myConn, strechop);
            DataRow BizApproveStrategy = null;
            List<DataRow> rootList = null;
            List<DataRow> subRows = null;
            List<DataRow> subRows2 = null;

            // When no strategy exists, every order with at least one non-refunded line is logged
            // and held back; only orders with no such line are returned. For example, with ids
            // {5,6} where only 5 has lines, 5 is logged and 6 is returned.
            if (tempDS.Tables[1] == null || tempDS.Tables[1].Rows.Count <= 0)//无业务免审策略；
            {
                strLogs = "#该店铺未设置业务免审策略";
                autoIDList1 = tempDS.Tables[0].AsEnumerable().ToList().Select(p => p["autoID"].ToString()).Distinct().ToList();
                if (autoIDList1.Count > 0)
                {
                    strUpdateSet = " Update EB_Trade Set cApproveLog = N'" + strLogs + "',cApproveFlag = N'' where autoID in (" + string.Join(",", autoIDList1.ToArray()) + ")";    
                    SqlDB.ExecuteNonQuery(myConn, strUpdateSet);                
                    IEnumerable<string> needUploadQuery = autoIDList.Except(autoIDList1); 
                    noNeedBiz.AddRange(needUploadQuery.ToList());
                }
                else
                {
                    noNeedBiz.AddRange(autoIDList);
                }
            }
            else
            {
                // Only the first strategy row is read. The (bool) casts below need non-null bit
                // values, because casting DBNull throws.
                BizApproveStrategy = tempDS.Tables[1].Rows[0]; //只需要一行数据，一个店铺只能一条业务免审策略
                rootList = tempDS.Tables[0].AsEnumerable().ToList();
                // Branch priority is bHasBizStrategy, then bMustBiz, then bBizAll, then no flag
                // set. The last two both let every remaining order pass.
                if ((bool)BizApproveStrategy["bHasBizStrategy"])
                {
                    //限定业务明细条件
                    bool noMsg = (bool)BizApproveStrategy["bNoBuyerMsg"];
                    bool noMemo = (bool)BizApproveStrategy["bNoSellerMemo"];
                    bool sameWh = (bool)BizApproveStrategy["bSameWh"];
                    // Split always yields at least one element (an empty setting gives [""]), so
                    // the Length tests below are always true, and an empty setting matches lines
                    // whose cItemID is empty.
                    string[] NoIncItemIDs = BizApproveStrategy["cNoIncItemIDs"].ToString().Split(',');
                    // A line is flagged if any enabled condition hits it, and an order fails if
                    // any of its lines is flagged. DBNull values read through ToString as "", so a
                    // null message or memo counts as empty.
                    subRows = rootList.Where(row => ( 
                                                    (noMsg && (row["buyer_message"].ToString() != "")) ||
                                                    (noMemo && (row["seller_memo"].ToString() != "")) ||
                                                    ((NoIncItemIDs.Length != 0) && NoIncItemIDs.Contains(row["cItemID"].ToString()))
                                                    )
                                       ).ToList();
                    // The reason statements are appended in a fixed order: buyer message, seller
                    // memo, excluded item, then multiple warehouses. An order failing several
                    // rules gets several updates, and the last one executed sets its final log.
                    if (subRows.Count > 0)//确实存在不需要营业审核的单据
                    {
                        if (noMsg)
                        {
                            strLogs = "#买家留言非空无法免审";
                            // buyer_message and seller_memo come from the trade, so they repeat on
                            // every line of the order, and Distinct reduces them to one id per
                            // order.
                            autoIDList1 = subRows.Where(p=>p["buyer_message"].ToString() != "").Select(p => p["autoID"].ToString()).Distinct().ToList();  //不应该免审的订单供填写打回原因；
                            if (autoIDList1.Count > 0)
                            {
                                strUpdateSet = strUpdateSet + "Update EB_Trade Set cApproveLog = N'" + strLogs + "',cApproveFlag = N'' where autoID in (" + string.Join(",", autoIDList1.ToArray()) + ");";
                            }
                        }
                        if (noMemo)
                        {
                            strLogs = "#卖家备注非空无法免审";
                            autoIDList1 = subRows.Where(p=>p["seller_memo"].ToString() != "").Select(p => p["autoID"].ToString()).Distinct().ToList();  //不应该免审的订单供填写打回原因；
                            if (autoIDList1.Count > 0)
                            {
                                strUpdateSet = strUpdateSet + "Update EB_Trade Set cApproveLog = N'" + strLogs + "',cApproveFlag = N'' where autoID in (" + string.Join(",", autoIDList1.ToArray()) + ");";
                            }
                        }
                        if (NoIncItemIDs.Length != 0)
                        {
                            strLogs = "#商品明细中有非免审商品";
                            autoIDList1 = subRows.Where(p=>NoIncItemIDs.Contains(p["cItemID"].ToString())).Select(p => p["autoID"].ToString()).Distinct().ToList();  //不应该免审的订单供填写打回原因；
                            if (autoIDList1.Count > 0)
                            {
                                strUpdateSet = strUpdateSet + "Update EB_Trade Set cApproveLog = N'" + strLogs + "',cApproveFlag = N'' where autoID in (" + string.Join(",", autoIDList1.ToArray()) + ");";
                            }
                        }

                        // The held-back set is every order with any flagged line, whichever rule
                        // flagged it.
                        autoIDList1 = subRows.Select(p => p["autoID"].ToString()).Distinct().ToList();

                    }
                    else
                    {
                        autoIDList1 = new List<string>();
                    }

                    //限定多仓订单不能免审
                    if (sameWh)
                    {
                        // Tables[2] is read only when the same-warehouse rule is enabled.
                        subRows2 = tempDS.Tables[2].AsEnumerable().ToList();

                        if (subRows2.Count > 0)
                        {
                            // An order whose lines ship from W1 and W2 has whCount 2 and is held
                            // back. Null cWhCode values are not counted by count(distinct), so
                            // they do not raise the count.
                            autoIDList2 = subRows2.Where(p => Convert.ToInt32(p["whCount"]) > 1).Select(p => p["parentid"].ToString()).Distinct().ToList();
                            if (autoIDList2.Count > 0)
                            {
                                strUpdateSet = strUpdateSet + "Update EB_Trade Set cApproveLog = N'订单存在多个发货仓库,不能免审',cApproveFlag = N'' where autoID in (" + string.Join(",", autoIDList2.ToArray()) + ");";
                            }
                        }
                    }
                    // All collected updates run together in one batch, and only if at least one
                    // rule produced a statement.
                    if (strUpdateSet.Length > 0)
                        SqlDB.ExecuteNonQuery(myConn, strUpdateSet);

                    // Orders failing either the line rules or the warehouse rule are removed from
                    // the remaining list, and what is left is returned.
                    List<string> ThatBizApproveList = autoIDList1.Union(autoIDList2).ToList();
                    IEnumerable<string> ThatNeedUpload = autoIDList.Except(ThatBizApproveList);
                    noNeedBiz.AddRange(ThatNeedUpload.ToList());
                }
                else if ((bool)BizApproveStrategy["bMustBiz"])
                {
                    // Under bMustBiz, an order is held for manual approval if any of its lines has
                    // an item not in cNoIncItemIDs. For example, with the list "A,B", an order
                    // with lines A and C is held because of C. Orders whose lines are all listed,
                    // or that have no lines in Tables[0], pass.
                    string[] NoIncItemIDs = BizApproveStrategy["cNoIncItemIDs"].ToString().Split(',');
                    if (NoIncItemIDs.Length != 0)
                    {
                        strLogs = "#免审策略设置必须手工客审";
                        subRows = rootList.Where(p => !NoIncItemIDs.Contains(p["cItemID"].ToString())).ToList();
                        autoIDList1 = subRows.Select(p => p["autoID"].ToString()).Distinct().ToList();  //需要手工经过业务审核的订单(设置了必须业务审核)；
                        if (autoIDList1.Count > 0)
                        {
                            strUpdateSet = "Update EB_Trade Set cApproveLog = N'" + strLogs + "',cApproveFlag = N'' where autoID in (" + string.Join(",", autoIDList1.ToArray()) + ");";
                            SqlDB.ExecuteNonQuery(myConn, strUpdateSet);
                        }
                    }
                    else
                    {
                        autoIDList1 = autoIDList;
                    }

                    // Orders not held by the rule above are the ones the system may approve on its
                    // own.
                    IEnumerable<string> mustBizQuery = autoIDList.Except(autoIDList1); //可以由系统自动业务审核的订单

                    noNeedBiz.AddRange(mustBizQuery.ToList());
                }
                else if ((bool)BizApproveStrategy["bBizAll"])//业务全免
                {
                    //业务全免不需要执行单据体规则
                    noNeedBiz.AddRange(autoIDList);
                }
                else
                {
                    //未设置策略，可以由系统自动审核的订单，包括财务也可以自动审核的
                    noNeedBiz.AddRange(autoIDList);
                }

            }

            // Releases the dataset and the connection before returning the collected ids.
            tempDS.Dispose();
            myConn.Close();
            myConn.Dispose();
            return noNeedBiz;
        }

        /// <summary>
        /// 判断是否进行财务免审
        /// </summary>
        /// <param name="autoIDList">订单主表自增键列表</param>
        /// <param name="shopID"></param>
        /// <returns>不用走财务免审的autoIDList</returns>
        public static List<string> CheckFinApproveStrategy(List<string> autoIDList, long shopID, string connStrForNet)
        {
            // Mirrors the business check but applies the finance strategy fields. It checks
            // bFinAll before bMustFin, the reverse of the business check's bMustBiz-before-bBizAll
            // order.
            List<string> noNeedFin = new List<string>();
            List<string> autoIDList1 = new List<string>();
            if (autoIDList.Count == 0)
                return noNeedFin;

            SqlConnection myConn = new SqlConnection(connStrForNet);

            // Status-map orders are returned as passing and are excluded from every finance rule.
            List<string> noCheckApproveList = GetNoCheckApproveList(autoIDList, myConn);
            if (noCheckApproveList.Count > 0)
            {
                noNeedFin.AddRange(noCheckApproveList);
                IEnumerable<string> noApprovedListQuery = autoIDList.Except(noCheckApproveList);
                autoIDList = noApprovedListQuery.ToList(); //先过滤不需要客户审核的单据

                if (autoIDList.Count == 0)
                    return noNeedFin;
            }


            // Tables[0] contains merchandise lines only. lowerPrice is the shop's own item price
            // when it is above 0, otherwise the shop-0 price, otherwise 0. For example, shop price
            // 0 and default 12 gives 12. Tables[1] is the shop's active strategy.
            string strechop = "select t.autoID,o.tid,t.cshopid,o.oid,t.total_fee,t.discount_fee,o.isGift,o.isPostFee,o.isDiscount,t.dModifyTime,t.cModifier,o.num,o.payment,o.citemid,case when isnull(p.price,0) > 0 then p.price else isnull(pp.price,0) end as lowerPrice " +
                              "from EB_Order o inner join EB_Trade t on o.parentID = t.autoID " +
                              "left join EB_View_ItemPrice p on p.citemid = o.citemid and t.cshopid = p.cshopoid " +
                              "left join EB_View_ItemPrice pp on pp.citemid = o.citemid and pp.cshopoid = 0 " +
                              "where o.parentID in (" + JoinIDs(autoIDList) + ") and o.isPostFee = 0 and o.isDiscount = 0 and isnull(o.isservice,0) = 0 and isnull(o.isEBPlatDiscount,0) = 0 and isnull(o.cRefundState,0) <> 3; " +
            //查询是否存在财务免审策略，以及财务免审策略的具体设置
                              "select cShopOID, bFinAll,bHasFinStrategy,decDiscount,bNoPriceItem,bNoZeroLine,bChkDiscount,bNoModify,bMustFin " +
                              "from EB_View_ApproveStrategy " +
                              "where bNoUsed = 0 " +
                              "and cShopOID =  " + shopID + ";";

            DataSet tempDS = SqlDB.ExecuteDataSet(myConn, strechop);
            DataRow FinApproveStrategy = null;
            List<DataRow> rootList = null;
            List<DataRow> subRows = null;

            string strLog = "";
            string strUpdata = "";

            // With no finance strategy, orders with merchandise lines are logged. Nothing is added
            // to noNeedFin in this branch, so only the status-map orders are returned.
            if (tempDS.Tables[1] == null || tempDS.Tables[1].Rows.Count <= 0)//无财务经营审策略；
            {
                strLog = "#该店铺未设置财务免审策略";
                autoIDList1 = tempDS.Tables[0].AsEnumerable().ToList().Select(p => p["autoID"].ToString()).Distinct().ToList();
                if (autoIDList1.Count > 0)
                {
                    strUpdata = " Update EB_Trade Set cApproveLog = N'" + strLog + "',cApproveFlag = N'' where autoID in (" + string.Join(",", autoIDList1.ToArray()) + ");";
                    SqlDB.ExecuteNonQuery(myConn, strUpdata);
                }
            }
            else
            {
                FinApproveStrategy = tempDS.Tables[1].Rows[0]; //只需要一行数据，一个店铺只能一条免审策略
                // The (decimal) cast needs a non-null decDiscount. The value is a percentage
                // compared against a ratio, so 90 means 0.9.
                decimal discount = (decimal)FinApproveStrategy["decDiscount"];
                bool bNoPriceItem = Convert.ToBoolean(FinApproveStrategy["bNoPriceItem"]);
                bool bNoZeroLine = Convert.ToBoolean(FinApproveStrategy["bNoZeroLine"]);
                bool bChkDiscount = Convert.ToBoolean(FinApproveStrategy["bChkDiscount"]);
                bool bNoModify = Convert.ToBoolean(FinApproveStrategy["bNoModify"]);
                //判断当前单据是否存在财务免审策略
                rootList = tempDS.Tables[0].AsEnumerable().ToList();
                if ((bool)FinApproveStrategy["bHasFinStrategy"])
                {
                    // Price rule: a non-gift line with payment below num times lowerPrice is
                    // flagged; for example, num 2, lowerPrice 10, payment 18 is flagged because 18
                    // < 20, and a lowerPrice of 0 never flags. Zero rule: payment == 0, gifts
                    // included. Discount rule: total 100, discount_fee 15, decDiscount 90 gives
                    // 0.85 < 0.9, so the line is flagged; a total_fee <= 0 is flagged before the
                    // division runs. Modify rule: a non-empty cModifier or dModifyTime.
                    subRows = rootList.Where(row => (
                                                    (bNoPriceItem && !Convert.ToBoolean(row["isGift"]) && Convert.ToDecimal(row["payment"]) < Convert.ToDecimal(row["num"]) * Convert.ToDecimal(row["lowerPrice"])) || //存在低于最低售价商品                                                                                    
                                                    (bNoZeroLine && Convert.ToDecimal(row["payment"]) == 0) || //商品行上存在应付金额为0   
                                                    (bChkDiscount && (Convert.ToDecimal(row["total_fee"]) <= 0 || (Convert.ToDecimal(row["total_fee"]) - Convert.ToDecimal(row["discount_fee"])) / Convert.ToDecimal(row["total_fee"]) < discount / 100)) || //扣率低于免审扣率  
                                                    (
                                                    (bNoModify
                                                    && ((Convert.ToString(row["cModifier"]) != "" && !Convert.IsDBNull(row["cModifier"])) || (bNoModify && (Convert.ToString(row["dModifyTime"]) != "" && !Convert.IsDBNull(row["dModifyTime"])))))//修改者或修改时间非空
                                                    ) //有修改
                                                    )
                                       ).ToList();

                    // As in the business check, reasons are appended in a fixed order, and the
                    // last matching statement decides an order's final log.
                    if (subRows.Count > 0)//确实存在不满足财务免审策略的单据，这些单据必须手工审核，给出原因,单据状态保持待财务审核
                    {
                        if (bNoPriceItem)
                        {
                            strLog = "#订单中存在低于最低售价的商品行";
                            autoIDList1 = subRows.Where(p => !Convert.ToBoolean(p["isGift"]) && Convert.ToDecimal(p["payment"]) < Convert.ToDecimal(p["num"]) * Convert.ToDecimal(p["lowerPrice"])).Select(p => p["autoID"].ToString()).Distinct().ToList();  //不应该财务免审免审的订单供填写打回原因；
                            if (autoIDList1.Count > 0)
                            {
                                strUpdata = strUpdata + "Update EB_Trade Set cApproveLog = N'" + strLog + "',cApproveFlag = N'' where autoID in (" + string.Join(",", autoIDList1.ToArray()) + ");";
                            }
                        }
                        if (bNoZeroLine)
                        {
                            strLog = "#订单中存在应付金额是0的商品行";
                            autoIDList1 = subRows.Where(p => Convert.ToDecimal(p["payment"]) == 0).Select(p => p["autoID"].ToString()).Distinct().ToList();  //不应该财务免审免审的订单供填写打回原因；
                            if (autoIDList1.Count > 0)
                            {
                                strUpdata = strUpdata + "Update EB_Trade Set cApproveLog = N'" + strLog + "',cApproveFlag = N'' where autoID in (" + string.Join(",", autoIDList1.ToArray()) + ");";
                            }
                        }
                        if (bChkDiscount)
                        {
                            // The log text embeds the configured discount percentage, formatted
                            // with decimal.ToString.
                            strLog = "#扣率[(商品金额-系统优惠金额)/商品金额] 小于 免审扣率["+discount.ToString()+"]";
                            autoIDList1 = subRows.Where(p => Convert.ToDecimal(p["total_fee"]) <= 0 || (Convert.ToDecimal(p["total_fee"]) - Convert.ToDecimal(p["discount_fee"])) / Convert.ToDecimal(p["total_fee"]) < discount / 100).Select(p => p["autoID"].ToString()).Distinct().ToList();  //不应该财务免审免审的订单供填写打回原因；
                            if (autoIDList1.Count > 0)
                            {
                                strUpdata = strUpdata + "Update EB_Trade Set cApproveLog = N'" + strLog + "',cApproveFlag = N'' where autoID in (" + string.Join(",", autoIDList1.ToArray()) + ");";
                            }
                        }
                        if (bNoModify)
                        {
                            strLog = "#订单中存在已修改的订单";
                            autoIDList1 = subRows.Where(p => (
                                                            (Convert.ToString(p["cModifier"]) != "" && !Convert.IsDBNull(p["cModifier"])) ||
                                                            (Convert.ToString(p["dModifyTime"]) != "" && !Convert.IsDBNull(p["dModifyTime"]))
                                                            )
                                             ).Select(p => p["autoID"].ToString()).Distinct().ToList();  //不应该财务免审免审的订单供填写打回原因；
                            if (autoIDList1.Count > 0)
                            {
                                strUpdata = strUpdata + "Update EB_Trade Set cApproveLog = N'" + strLog + "',cApproveFlag = N'' where autoID in (" + string.Join(",", autoIDList1.ToArray()) + ");";
                            }
                        }
                        // Every order with any flagged line is held, whatever the rule.
                        autoIDList1 = subRows.Select(p => p["autoID"].ToString()).Distinct().ToList();
                    }
                    else
                    {
                        //剩下的单据都可以财务免审
                        autoIDList1 = new List<string>();
                    }
                }
                else if ((bool)FinApproveStrategy["bFinAll"]) //存在财务全免的情况
                {
                    // bFinAll holds no order, so all remaining orders pass.
                    autoIDList1 = new List<string>();
                }
                else if ((bool)FinApproveStrategy["bMustFin"])//必须手工财审
                {
                    // bMustFin holds every remaining order and logs all of them in one statement.
                    autoIDList1 = autoIDList;
                    strLog = "#免审策略设置必须手工财审";
                    strUpdata = strUpdata + "Update EB_Trade Set cApproveLog = N'" + strLog + "',cApproveFlag = N'' where autoID in (" + JoinIDs(autoIDList1) + ");";
                }
                else //没有设置任何的免审策略（财务、业务）
                {
                    // With no finance flag set, every remaining order passes.
                    autoIDList1 = new List<string>();
                }
                // Collected updates run as one batch only when some statement was built.
                if (strUpdata.Length > 0)
                {
                    SqlDB.ExecuteNonQuery(myConn, strUpdata);     
                }

                // Except removes held orders and also collapses duplicate ids.
                IEnumerable<string> needCheckListUpQuery = autoIDList.Except(autoIDList1);
                noNeedFin.AddRange(needCheckListUpQuery.ToList());
            }
            tempDS.Dispose();
            myConn.Close();
            myConn.Dispose();
            return noNeedFin;
        }


        /// <summary>
        /// 获取所有状态可以已经更改，不需要客审的单据.列表
        /// </summary>
        /// <param name="autoIDList">订单主表自增键列表</param>
        /// <returns></returns>
        public static List<string> GetNoCheckApproveList(List<string> autoIDList, SqlConnection sqlconn)
        {
            // Returns the autoids whose EB_Trade.status appears in
            // eb_switch_mutistatusmap.cplatstatus. It uses the caller's connection and leaves it
            // for the caller to close. Callers remove these from their input with string Except,
            // so an input "007" is not removed by a returned "7".
            List<string> NoNeedBizCheckList = new List<string>();

            string sql = string.Format("select distinct autoid from eb_trade where status in (select cplatstatus from eb_switch_mutistatusmap) and autoid in ({0})",
                            JoinIDs(autoIDList));

            DataSet oriDs = SqlDB.ExecuteDataSet(sqlconn,sql);


            // No rows, or a null dataset, yields an empty list.
            if (oriDs != null && oriDs.Tables[0].Rows.Count > 0)
            {
                NoNeedBizCheckList = oriDs.Tables[0].AsEnumerable().ToList().Select(p => p["autoid"].ToString()).ToList();
            }
            return NoNeedBizCheckList;
        }


        /// <summary>
        /// 检查仅店铺发货的单据是否包含虚拟商品，或者相同物流单号下是否存在自己发货的订单,不能下载电子面单
        /// </summary>
        /// <param name="autoIDList">要下载电子面单的订单列表</param>
        /// <param name="shopID"></param>
        /// <returns></returns>
        public static List<string> CheckUploadList(ref List<string> autoIDList, long shopID)
        {
            // Finds trades already uploaded (isupload 1, cShipMode not ECDeliver) that share a
            // cshipID with any requested order. It keeps those with at least one non-virtual item,
            // then removes from autoIDList every requested order sharing a cshipID with them.
            List<string> checkUPloadList = new List<string>();
            List<string> errList = new List<string>();

            // An empty request returns an empty error list, and autoIDList is left unchanged.
            if (autoIDList.Count == 0)
                return errList;

            string strID = JoinIDs(autoIDList);

            string sqlCUL = "select autoID from EB_Trade where isupload = 1 and cshipID in (select cshipID from EB_Trade where autoid in ( " + strID + " )) and cShipMode <> N'ECDeliver' ";

            // These shipping checks use SqlDB's overload without a connection argument, unlike the
            // approval checks.
            DataSet DSCUL = SqlDB.ExecuteDataSet(sqlCUL);

            if (DSCUL == null || DSCUL.Tables[0].Rows.Count <= 0)
            {
                return errList;
            }

            // The result can include requested orders themselves when they are already uploaded.
            List<string> allUploadedAutoIDList = DSCUL.Tables[0].AsEnumerable().ToList().Select(p => p["autoID"].ToString()).ToList();

            sqlCUL = "select distinct parentid,tid from EB_Order o inner join EB_Item i on i.OID = o.cItemID where i.bVirtual = 0 and o.ParentID in ( " + string.Join(",", allUploadedAutoIDList.ToArray()) + " )";

            DataSet DSCUL1 = SqlDB.ExecuteDataSet(sqlCUL);

            if (DSCUL1 == null || DSCUL1.Tables[0].Rows.Count <= 0)
            {
                // checkUPloadList is still empty here, so an empty list is returned and autoIDList
                // is left unchanged.
                return checkUPloadList;
            }
            checkUPloadList = DSCUL1.Tables[0].AsEnumerable().ToList().Select(p => p["parentid"].ToString()).ToList();
            // errList holds one tid per distinct parentid/tid pair, which may belong to orders
            // outside the request.
            errList = DSCUL1.Tables[0].AsEnumerable().ToList().Select(p => p["tid"].ToString()).ToList();
            //获取与前面已确认订单物流单号相同的订单，这些订单不可以下载电子面单
            
            sqlCUL = "select autoID from EB_Trade where autoID in (" + JoinIDs(autoIDList) + ") and cshipID in (select cshipID from EB_Trade where autoID in (" + string.Join(",", checkUPloadList.ToArray()) + "))";

            DataSet DSCUL2 = SqlDB.ExecuteDataSet(sqlCUL);

            if (DSCUL2 == null || DSCUL2.Tables[0].Rows.Count <= 0)
            {
                // The tids are returned even when no requested order needs removal.
                return errList;
            }

            List<string> alreadyUploadList = DSCUL2.Tables[0].AsEnumerable().ToList().Select(p => p["autoID"].ToString()).ToList();

            IEnumerable<string> allNeedConfirmQuery = autoIDList.Except(alreadyUploadList);
            // autoIDList is replaced by a new list of the remaining ids. Except also drops
            // duplicates.
            autoIDList = allNeedConfirmQuery.ToList(); 

            return errList;
        }


        /// <summary>
        /// 不能对已经发货的ef单据再次发货，同步物流、联合物流信息，（包含的单据：微仓的，已经下载了RealLogistics，已经同步了物流但是不完整同步物流接口）
        /// </summary>
        /// <param name="autoIDList">要下载电子面单的订单列表</param>
        /// <returns></returns>
        public static List<string> CheckExpressBlendList(ref List<string> autoIDList)
        {
            // Removes from autoIDList every requested order with an EB_ExpressDetails row whose
            // cblender is non-empty, and returns those orders' tids.
            List<string> tranNums = new List<string>();
            List<string> errList = new List<string>();

            // An empty request returns an empty error list.
            if (autoIDList.Count == 0)
                return errList;

            string strID = JoinIDs(autoIDList);

            string strEBS = "select a.autoID,a.tid from EB_Trade a inner join EB_ExpressDetails b on a.autoID = b.cTradeID where a.autoID in (" + strID + ") and isnull(b.cblender,N'') <> N''; ";

            DataSet DSEBS = SqlDB.ExecuteDataSet(strEBS);

            if (DSEBS == null || DSEBS.Tables[0].Rows.Count <= 0)
            {
                return errList;
            }

            tranNums = DSEBS.Tables[0].AsEnumerable().ToList().Select(p => p["autoID"].ToString()).ToList();

            // The join has no distinct, so an order with two blended detail rows contributes its
            // tid twice.
            errList = DSEBS.Tables[0].AsEnumerable().ToList().Select(p => p["tid"].ToString()).ToList();

            IEnumerable<string> allNeedConfirmQuery = autoIDList.Except(tranNums); //未联合物流的订单
            // Duplicates in tranNums do not matter, because Except compares by set.
            autoIDList = allNeedConfirmQuery.ToList(); //现在的autoIDList，只包含未联合物流的订单

            return errList;
        }

        /// <summary>
        /// 检查仅店铺发货的单据，没有电子面单已下，就真实物流下载过了的订单，不能再走电子面单流程;
        /// </summary>
        /// <param name="autoIDList">要下载电子面单的订单列表</param>
        /// <param name="shopID"></param>
        /// <returns></returns>
        public static List<string> CheckShipConfirmList(ref List<string> autoIDList, long shopID)
        {
            // Finds trades in ShipConfirm that are not uploaded (isupload 0) and share a cshipID
            // with any requested order. It then removes every requested order sharing a cshipID
            // with those trades and returns the found trades' tids.
            List<string> checkUPloadList = new List<string>();
            List<string> errList = new List<string>();

            // An empty request returns an empty error list.
            if (autoIDList.Count == 0)
                return errList;

            string strID = JoinIDs(autoIDList);

            string sqlS = "select autoID,tid from EB_Trade where sysstatus=N'ShipConfirm' and isupload = 0 and cshipID in (select cshipID from EB_Trade where autoid in ( " + strID + " )) ";

            DataSet DSS = SqlDB.ExecuteDataSet(sqlS);

            if (DSS == null || DSS.Tables[0].Rows.Count <= 0)
            {
                return errList;
            }

            // A requested order that is itself in ShipConfirm and not uploaded appears here, so it
            // is removed below and its tid is reported.
            checkUPloadList = DSS.Tables[0].AsEnumerable().ToList().Select(p => p["autoID"].ToString()).ToList();
            errList = DSS.Tables[0].AsEnumerable().ToList().Select(p => p["tid"].ToString()).ToList();
            
            sqlS = "select autoID from EB_Trade where autoid in (" + JoinIDs(autoIDList) + ") and cshipID in (select cshipID from EB_Trade where autoID in (" + string.Join(",", checkUPloadList.ToArray()) + "))";

            DataSet DSS1 = SqlDB.ExecuteDataSet(sqlS);

            if (DSS1 == null || DSS1.Tables[0].Rows.Count <= 0)
            {
                // The error tids are still returned when no requested order matches.
                return errList;
            }

            List<string> alreadyUploadList = DSS1.Tables[0].AsEnumerable().ToList().Select(p => p["autoID"].ToString()).ToList();

            IEnumerable<string> allNeedConfirmQuery = autoIDList.Except(alreadyUploadList);
            // The ref list now holds only requested orders whose shipment has no confirmed,
            // non-uploaded trade.
            autoIDList = allNeedConfirmQuery.ToList(); 

            return errList;
        }

        #endregion

    }
}
