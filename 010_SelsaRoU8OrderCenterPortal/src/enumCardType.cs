namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// 卡片类型枚举
    /// </summary>
    public enum enumCardType
    {
        /// <summary>
        /// 未审核单子
        /// </summary>
        UnApprovedDoc = 0,
        /// <summary>
        /// 未发单子
        /// </summary>
        UnBizApprovedDoc = 1,
        /// <summary>
        /// 未财审核单子
        /// </summary>
        UnFinApprovedDoc = 2,
        /// <summary>
        /// 已审单子
        /// </summary>
        ApprovedDoc = 3,
        /// <summary>
        /// 已打印
        /// </summary>
        PrintDoc = 4,
        /// <summary>
        /// 未发货
        /// </summary>
        UnShippedDoc = 5,
        /// <summary>
        /// 已发货单子
        /// </summary>
        ShippedDoc = 6,
        /// <summary>
        /// 挂起单子
        /// </summary>
        HoldDoc = 7,
        /// <summary>
        /// 未过账单子
        /// </summary>
        TradeUnPostDoc = 8,
        /// <summary>
        /// 已过账单子
        /// </summary>
        TradePostedDoc = 9,
        /// <summary>
        /// 所有的单子
        /// </summary>
        AllDoc,
        /// <summary>
        /// 订单管理使用，所有的销售订单
        /// </summary>
        OrderListDoc,
        /// <summary>
        /// 退货中心
        /// </summary>
        RefundDoc,
        /// <summary>
        /// 退货来源中心
        /// </summary>
        RefundSourceDoc,

        /// <summary>
        /// /退换货查询
        /// </summary>
        RefundSourceDocTMExchange,

        /// <summary>
        /// 退换货查询订单中心的已完成和未完成的单子
        /// </summary>
        RefundOrderDocTMExchange,

        /// <summary>
        /// 京东售后
        /// </summary>
        RefundSourceJD,
        /// <summary>
        /// 库存查询
        /// </summary>
        StockQueryDoc,
        /// <summary>
        /// From AllDoc onward the values are implicit and continue from 9 (AllDoc is 10,
        /// OrderListDoc is 11 and so on). Inserting or reordering a member shifts every value after
        /// it, which breaks any stored or compared numbers, so add new members only at the end.
        /// </summary>
        ProDetailsQueryDOC,

        /// <summary>
        /// 拆单规则设置
        /// </summary>
        Eb_SplitRule,

        /// <summary>
        /// 盈亏规则设置
        /// </summary>
        EB_PTOOrderSalesProfit,

        /// <summary>
        /// 备注分析
        /// </summary>
        MemoAnalysis,

        /// <summary>
        /// 历史订单管理
        /// </summary>
        HistoryAndNowAllDoc,

        /// <summary>
        /// 京东预定
        /// </summary>
        TradeYD,

        /// <summary>
        /// 退货订单
        /// </summary>
        RefundRefTrade,

        /// <summary>
        /// 配送单中心
        /// </summary>
        DeliveryOrder,

        /// <summary>
        /// WMS售后订单
        /// </summary>
        RefundWMS,

        /// <summary>
        /// 渠道云
        /// </summary>
        ChannelCloud,

        /// <summary>
        /// 渠道云退货单
        /// </summary>
        ChannelClouRefund,

        //顺丰订单
        SFDeliver,
        /// <summary>
        /// 顺丰退货
        /// </summary>
        RefundSFWMS
    }
}
