/*
 * Prepares downloaded trades for storage. Fee-item ids are read once from EB_FeeItemMapping. Each
 * trade then runs a fixed chain that turns postage, discounts, platform discount and paid service
 * orders into order lines, spreads discount and stored-value amounts across lines, and re-derives
 * trade totals from the lines. Order matters: later steps recompute Total_fee as Price * Num and
 * Payment from line fields, so earlier values survive only through Discount_fee, Adjust_fee,
 * Post_fee and the stored-value money fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelsaRo.U8.EB.BusinessDB;
using System.Data.SqlClient;
using System.Data;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public class PostProcess
    {
        #region 「运费」订单处理

        /// <summary>
        /// Every trade passed in is reset to UnConfirm before processing.
        /// </summary>
        public static void PostProcessMethod(List<Trade> tradeList,string plat,bool isfenxiao,SqlConnection sqlconn)
        {
            long? post_cItemID,discount_cItemID,platdiscount_cItemID;
            post_cItemID = null;
            discount_cItemID = null;
            platdiscount_cItemID = null;
            Dictionary<string, string> dicfeeitemids = GetFeeItemId(sqlconn);
            // A key missing from the mapping leaves its id null, and the matching synthetic line
            // gets CItemID 0; a non-numeric cItemID makes long.Parse throw before any trade is
            // touched.
            if (dicfeeitemids.ContainsKey("post_fee"))
                post_cItemID = long.Parse(dicfeeitemids["post_fee"]);
            if (dicfeeitemids.ContainsKey("discount_fee"))
                discount_cItemID = long.Parse(dicfeeitemids["discount_fee"]);
            if (dicfeeitemids.ContainsKey("iEBPlatDiscount"))
                platdiscount_cItemID = long.Parse(dicfeeitemids["iEBPlatDiscount"]);
            foreach (Trade trade in tradeList)
            {
                trade.SysStatus = "UnConfirm";

                // Point_fee is read as hundredths: 250 becomes 2.50 in both fields, rounded half
                // away from zero.
                if (trade.Point_fee != 0)
                {
                    trade.iEBPlatDiscount = Decimal.Round(trade.Point_fee / Convert.ToDecimal(100.00000), 2, MidpointRounding.AwayFromZero);
                    trade.jd_coupon_jingdou = Decimal.Round(trade.Point_fee / Convert.ToDecimal(100.00000), 2, MidpointRounding.AwayFromZero);
                }


                // Discount handling runs first, so its proration and first-line remainder involve
                // only the parsed item lines, before any synthetic lines exist.
                Discount_Fee_Transform(trade, discount_cItemID, plat, isfenxiao, sqlconn);
                Discount_PlatForm_Transform(trade, platdiscount_cItemID);
                Post_Fee_Transform(trade, post_cItemID);
                Service_Order_Transform(trade, dicfeeitemids);
                // AddTidToOrder and TradeFeeAdjust run after all synthetic lines are added, so
                // those lines get the Tid and count in the trade sums; CardPay_Transform runs
                // last, after the trade totals are set.
                AddTidToOrder(trade);
                TradeFeeAdjust(trade);
                CardPay_Transform(trade);
            }
        }

        private static void AddTidToOrder(Trade trade) 
        {
            foreach (var order in trade.Orders)
            {
                // Synthetic line Oids were built from trade.Tid, but their Tid field is filled
                // only here.
                order.Tid = trade.Tid;
                order.Payment = order.Total_fee - order.Discount_fee + order.Adjust_fee + order.Post_fee;
            }
        }
        /// <summary>
        /// 运费处理处理
        /// </summary>
        private static void Post_Fee_Transform(Trade trade, long? post_cItemID)
        {
            // Postage line with Num and Price 0: TradeFeeAdjust later resets its Total_fee to 0,
            // so its Payment equals its Post_fee. Postage 8 gives a line paying 8, and the trade's
            // re-summed Post_fee adds this to any Post_fee already on item lines.
            if (trade.Post_fee > 0)
            {
                Order postOrder = new Order()
                {
                    Title = "运费",
                    Num = 0,
                    Price = 0,
                    Discount_fee = 0,
                    Adjust_fee = 0,
                    CItemID = post_cItemID.HasValue ? (Int64)post_cItemID : 0,
                    Post_fee = trade.Post_fee,
                    Total_fee = trade.Post_fee,
                    IsPostFee = true,
                    Oid = trade.Tid + "_post"
                };

                trade.Orders.Add(postOrder);
            }
        }

        /// <summary>
        /// Only a positive trade discount is handled. With the bShareDiscount account setting on,
        /// it is pushed onto item lines; otherwise one whole-order discount line carries it.
        /// </summary>
        private static void Discount_Fee_Transform(Trade trade, long? discount_cItemID, string plat, bool isfenxiao, SqlConnection sqlconn)
        {
            if (trade.Discount_fee > 0)
            {
                //单品分摊折扣独立出来
                if (EBPubClass.GetAccInfo("bShareDiscount", sqlconn))
                {
                    //平台折扣
                    if (plat.ToLower() == "top" && !isfenxiao)
                    {
                        // Each line takes its own part_mjz_discount into Discount_fee, and the
                        // trade discount is cleared instead of prorated.
                        trade.Orders.ForEach(order => order.Discount_fee = order.Discount_fee + (decimal)order.part_mjz_discount);//订单折扣金额相加
                        trade.Orders.ForEach(order => order.Payment = order.Total_fee - order.Discount_fee + order.Adjust_fee + order.Post_fee);//商品实收更新
                        trade.Discount_fee = 0;
                    }
                    //分销折扣
                    else
                    {
                        // Line totals and payments are recomputed first so the shares below use
                        // Price * Num.
                        trade.Orders.ForEach(order => order.Total_fee = order.Price * order.Num);
                        trade.Orders.ForEach(order => order.Payment = order.Total_fee - order.Discount_fee + order.Adjust_fee + order.Post_fee);

                        #region 奇数折扣调至第一节
                        int i = 0, length = trade.Orders.Count;
                        decimal payment_sum = 0;
                        decimal trade_discount = 0;
                        decimal fStorageOffsetSum = 0;
                        decimal fStorageDiscountSum = 0;
                        decimal discount = 0;decimal topinterface = 0;
                        decimal pyofsum = 0;
                        payment_sum = trade.Orders.Sum(p => p.Payment);
                        trade_discount = trade.Discount_fee;
                        fStorageOffsetSum = trade.fStorageOffsetSum;
                        fStorageDiscountSum = trade.fStorageDiscountSum;
                        for (i = 0; i <= length - 1; i++)
                        {
                            // Each line gets the trade discount times its share of summed Payment,
                            // in cents. For discount 10 over payments 1, 1, 1, each line gets
                            // 3.33. A zero payment sum makes the division throw, and an empty
                            // Orders list fails at Orders[0].
                            discount = decimal.Round((trade.Discount_fee) * trade.Orders[i].Payment / payment_sum, 2, MidpointRounding.AwayFromZero);
                            topinterface = decimal.Round((trade.Discount_fee) * trade.Orders[i].Payment / payment_sum, 2, MidpointRounding.AwayFromZero);
                            pyofsum = decimal.Round((trade.Discount_fee) * trade.Orders[i].Payment / payment_sum, 2, MidpointRounding.AwayFromZero);
                            trade_discount -= discount;
                            trade.Orders[i].Discount_fee += discount;
                            // trade.Payment is lowered by each rounded share here; TradeFeeAdjust
                            // later recomputes it from the lines.
                            trade.Payment -= discount;
                        }
                        trade.Orders[0].Discount_fee += trade_discount;
                        trade.Orders[0].Payment -= trade_discount;
                        #endregion
                    }



                }
                else
                {
                    // With the setting off, this line carries the whole trade discount. With no
                    // other amounts on it, TradeFeeAdjust gives it a negative Payment, e.g. −5 for
                    // a discount of 5.
                    Order discountOrder = new Order()
                    {
                        Title = "整单折扣",
                        Num = 0,
                        Price = 0,
                        Adjust_fee = 0,
                        CItemID = discount_cItemID.HasValue ? (Int64)discount_cItemID : 0,
                        Discount_fee = trade.Discount_fee,
                        IsDiscount = true,
                        Oid = trade.Tid + "_discount"
                    };

                    trade.Orders.Add(discountOrder);
                }
            }
        }

        /// <summary>
        /// 服务订单处理
        /// </summary>
        /// <param name="trade"></param>
        /// <param name="dicFeeItemIDs"></param>
        private static void Service_Order_Transform(Trade trade, Dictionary<string, string> dicFeeItemIDs)
        {
            // Only service orders with a positive payment become lines. CItemID is looked up by
            // the service title in the fee mapping and falls back to 0. The isService flag keeps
            // these lines out of the stored-value allocation.
            if (trade.service_orders.Count > 0)
            {
                foreach (ServiceOrder so in trade.service_orders)
                {
                    if (so.payment.HasValue && so.payment > 0)
                    {
                        Order newOrder = new Order()
                        {
                            Title = so.title,
                            Num = so.num,
                            Price = (decimal)so.price,
                            Total_fee = (decimal)so.total_fee,
                            Discount_fee = 0,
                            Adjust_fee = 0,
                            Payment = (decimal)so.payment,
                            CItemID = dicFeeItemIDs.ContainsKey(so.title) ? long.Parse(dicFeeItemIDs[so.title]) : 0,
                            Post_fee = 0,
                            isService = true,
                            Oid = so.oid
                        };
                        trade.Orders.Add(newOrder);
                    }
                }
            }
            else { }
        }
        private static void CardPay_Transform(Trade trade)
        {
            decimal AllOrder_Payment = new decimal();
            if (trade.fStorageOffsetSum > 0)
            {
                foreach (var order in trade.Orders)
                {
                    // The payment base leaves out discount and service lines. The loop below
                    // allocates only to the lines in the base.
                    if (!order.IsDiscount && !order.isService)
                    {
                        order.Total_fee = order.Price * order.Num;
                        order.Payment = order.Total_fee - order.Discount_fee + order.Adjust_fee + order.Post_fee;
                        AllOrder_Payment += order.Payment;
                    }
                }
                int i = 0, length = trade.Orders.Count;
                decimal payment_sum = 0;
                decimal fStorageOffsetSum = 0;
                decimal FstorageDiscountSum = 0;
                decimal pyofsum = 0;
                decimal pydisctsum = 0;
                payment_sum = AllOrder_Payment;
                fStorageOffsetSum = trade.fStorageOffsetSum;
                FstorageDiscountSum = trade.fStorageDiscountSum;
                for (i = 0; i <= length - 1; i++)
                {
                    if (!trade.Orders[i].IsDiscount && !trade.Orders[i].isService)
                    {
                        pyofsum = decimal.Round((trade.fStorageOffsetSum) * trade.Orders[i].Payment / payment_sum, 2, MidpointRounding.AwayFromZero);
                        pydisctsum = decimal.Round((trade.fStorageDiscountSum) * trade.Orders[i].Payment / payment_sum, 2, MidpointRounding.AwayFromZero);
                        fStorageOffsetSum -= pyofsum;
                        FstorageDiscountSum -= pydisctsum;
                        trade.Orders[i].fStorageOffsetMoney += pyofsum;
                        trade.Orders[i].fStorageDiscountMoney += pydisctsum;
                        // Subtracts the line's accumulated fStorageDiscountMoney, not only the
                        // share added in this pass.
                        trade.Orders[i].Payment = trade.Orders[i].Payment - trade.Orders[i].fStorageDiscountMoney;
                    }
                }
                trade.Orders[0].fStorageOffsetMoney += fStorageOffsetSum;
                trade.Orders[0].fStorageDiscountMoney += FstorageDiscountSum;
                trade.Orders[0].Payment = trade.Orders[0].Payment -= FstorageDiscountSum;
            }
        }
        /// <summary>
        /// 商城折扣
        /// </summary>
        /// <param name="trade"></param>
        /// <param name="platdiscount_cItemID"></param>
        private static void Discount_PlatForm_Transform(Trade trade, long? platdiscount_cItemID)
        {
            // A positive platform discount adds a pair of lines with opposite Adjust_fee and the
            // same Oid, e.g. +2.50 and −2.50. Their net Adjust_fee and Payment are zero, while the
            // amount stays visible on the lines.
            if (trade.iEBPlatDiscount > 0)
            {
                Order platdiscountOrder = new Order()
                {
                    Title = "商城折扣",
                    Num = 0,
                    Price = 0,
                    Discount_fee = 0,
                    Adjust_fee = trade.iEBPlatDiscount,
                    CItemID = platdiscount_cItemID.HasValue ? (Int64)platdiscount_cItemID : 0,
                    IsEBPlatDiscount = true,
                    Oid = trade.Tid + "_platdiscount"
                };

                trade.Orders.Add(platdiscountOrder);
                Order discountOrder = new Order()
                {
                    Title = "商城折扣",
                    Num = 0,
                    Price = 0,
                    Discount_fee = 0,
                    Adjust_fee = -trade.iEBPlatDiscount,
                    CItemID = platdiscount_cItemID.HasValue ? (Int64)platdiscount_cItemID : 0,
                    IsEBPlatDiscount = true,
                    Oid = trade.Tid + "_platdiscount"
                };

                trade.Orders.Add(discountOrder);

            }
        }

        /// <summary>
        /// 各种折扣  实收数据 调整
        /// </summary>
        private static void TradeFeeAdjust(Trade trade) 
        {
            // Every line's Total_fee becomes Price * Num, which is zero on the synthetic lines,
            // and Payment is then recomputed net of stored-value discount money. The trade totals
            // become sums over all lines; the trade Payment also subtracts the trade-level
            // fStorageDiscountSum.
            trade.Orders.ForEach(order => order.Total_fee = order.Price * order.Num);
            trade.Orders.ForEach(order => order.Payment = order.Total_fee - order.Discount_fee + order.Adjust_fee + order.Post_fee-order.fStorageDiscountMoney);

            decimal? post_sum = trade.Orders.Sum(order => order.Post_fee);
            decimal? discount_sum = trade.Orders.Sum(order => order.Discount_fee);
            decimal? adjust_sum = trade.Orders.Sum(order => order.Adjust_fee);
            decimal? num_sum = trade.Orders.Sum(order => order.Num);
            decimal? payment_sum = trade.Orders.Sum(order => order.Payment);
            decimal? totalfee_sum = trade.Orders.Sum(order => order.Total_fee);

            trade.Post_fee=post_sum.Value;
            trade.Discount_fee = discount_sum.Value;
            trade.Adjust_fee = adjust_sum.Value;
            trade.Num = num_sum.Value;
            trade.Payment = payment_sum.Value - trade.fStorageDiscountSum;
            trade.Total_fee = totalfee_sum.Value;

        }

        /// <summary>
        /// 获取处理运费和折扣为U8单据行录入ID
        /// </summary>
        /// <param name="post_cItemID"></param>
        /// <param name="discount_cItemID"></param>
        private static void GetCItemId(ref Int64? post_cItemID, ref Int64? discount_cItemID)
        {
            // Reads only the post_fee and discount_fee ids through the shared SqlDB connection;
            // the finally block closes the reader and the connection even when reading fails.
            string sqlString = "select * from EB_FeeItemMapping where cFeeKey in ('post_fee', 'discount_fee')";
            SqlDataReader dr = null;
            try
            {
                SqlDB.OpenConn();
                dr = SqlDB.ExecuteReader(sqlString);
                while (dr.Read())
                {
                    if (dr["cFeeKey"].ToString().Equals("post_fee"))
                    {
                        post_cItemID = ((Int64?)dr["cItemID"]);
                    }
                    else if (dr["cFeeKey"].ToString().Equals("discount_fee"))
                    {
                        discount_cItemID = ((Int64?)dr["cItemID"]);
                    }
                }
            }
            catch (Exception ex)
            {
                // Rewraps the failure, keeping only its message.
                throw new Exception(ex.Message);
            }
            finally
            {
                if (dr != null)
                    dr.Close();
                SqlDB.CloseConn();
            }
        }

        /// <summary>
        /// Maps each cFeeKey to its cItemID text; the keys serve both fixed fees such as post_fee
        /// and service titles. A duplicate cFeeKey makes Dictionary.Add throw, rewrapped with only
        /// its message. An empty table yields an empty map.
        /// </summary>
        private static Dictionary<string, string> GetFeeItemId(SqlConnection sqlconn)
        {
            Dictionary<string, string> dicfeeitemids = new Dictionary<string, string>();
            string sqlString = "select * from EB_FeeItemMapping";
            DataSet ds = new DataSet();
            try
            {
                ds = SqlDB.ExecuteDataSet(sqlString);
                if (ds != null && ds.Tables != null && ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        dicfeeitemids.Add(dr["cFeeKey"].ToString(), dr["cItemID"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                ds.Dispose();
            }
            return dicfeeitemids;
        }
        #endregion
    }
}
