/*
 * Defines the card types that pick which document list or screen the order center works with. Only
 * the first ten members have explicit values, 0 to 9. Every later member takes the value before it
 * plus one, so its number depends only on where it is declared. Adding, removing or reordering a
 * member therefore changes the number of every member after it.
 */
namespace SelsaRo.U8.OrderCenter.CommonCls.Enum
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
        /// Takes the value 18, counting on from TradePostedDoc = 9, then AllDoc = 10, up to
        /// StockQueryDoc = 17.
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
        RefundSFWMS,

        //订单中心各界面的卡片类型
        AuditPage,
        /// <summary>
        /// Values continue from AuditPage = 31, so BUCHA_ORDER is 32 and each later line adds one,
        /// up to 209 for the last member. If these numbers are stored or compared as integers,
        /// inserting a member anywhere here shifts all of them.
        /// </summary>
        BUCHA_ORDER,
        Biz,
        BizApprove,
        /// <summary>
        /// BizApprove and Bizapprove differ only in letter case and have different values, 34 and
        /// 35. Only a case-sensitive name lookup, such as Enum.Parse without ignoreCase, tells them
        /// apart. The same is true of FinApprove and Finapprove and of ShipConfirm and Shipconfirm.
        /// </summary>
        Bizapprove,
        CardTypeOrder,
        /// <summary>
        /// ChannelCloudRefund (37) is a separate member from ChannelClouRefund (28), with its own
        /// value, so a switch case on one does not match the other.
        /// </summary>
        ChannelCloudRefund,
        CustomerService,
        EC_tradevouchlist,
        EXCHANGE_ORDER,
        Ecpurchase,
        Fin,
        FinApprove,
        Finapprove,
        Finunapprove,
        Init,
        Inspection,
        MergeList,
        Mini,
        /// <summary>
        /// None is 50, not zero, so the default of this enum, as in a new field or
        /// default(enumCardType), is UnApprovedDoc.
        /// </summary>
        None,
        /// <summary>
        /// Members named with Chinese characters are ordinary C# identifiers, and ToString returns
        /// their names exactly as written.
        /// </summary>
        OMS挂起单,
        Order,
        OrderAuditList,
        OrderCenter_JdOrder,
        OrderCenter_PddOrder,
        OrderShip,
        OrderShipList,
        PartialOrder,
        PreAuthorizationList,
        QMWMSDelivery,
        QMWMSRefund,
        Refund,
        RefundAuditList,
        RefundList,
        RefundOrderJDList,
        RefundOrderSourceJDList,
        RefundOrderSourceTMList,
        RefundOrderTMList,
        RefundRefer,
        ReportDoc,
        SA,
        SFWMSDelivery,
        SFWMSRefund,
        SI,
        SM,
        SO,
        SOMain,
        SaleOrderList,
        ServicecustomerDocument,
        ServicecustomerSearchTrade,
        Ship,
        ShipConfirm,
        Shipconfirm,
        TMexchange,
        TM已中间库退换货界面,
        TM退单界面,
        Trade,
        TradeOrder,
        TradeOrderAudited,
        TradeOrderPrint,
        TradeOrderSealOff,
        TradeOrderShip,
        TradeOrderUnAudit,
        TradeOrderUnShip,
        TradePost,
        TradePosted,
        Unapprove,
        VIP订单界面,
        VIP退换货界面,
        WMSExchangeInfo,
        WaitDeliverPage,
        WeightBill,
        WeightList,
        afterSaleShipDetail,
        /// <summary>
        /// all is 105 and is a separate member from AllDoc, which is 10.
        /// </summary>
        all,
        bQueryStockReportDoc,
        backVoucher,
        billQuery,
        cReview,
        converttm,
        deletetm,
        enumBackOrderAudit,
        enumExCentury,
        enumNoFinanceOrderAudit,
        enumOrder,
        enumOrderAduited,
        enumOrderHold,
        enumOrderIndex,
        enumOrderPrinted,
        enumOrderRegPosted,
        enumOrderShipped,
        enumOrderUnRegPost,
        enumOrderUnShipped,
        enumPreSaleOrderAudit,
        enumRefundRefTrade,
        enumSalDeliverIndex,
        enumSalDevilerSum,
        enumSalOutStockIndex,
        enumServiceCustomerOrder,
        enumUnShipDoc,
        enum_weight,
        execchange,
        fReview,
        logisticsAccount,
        on,
        printVoucher,
        queryVoucher,
        refundOrderShipDetail,
        refundorder,
        refundorderJD,
        refundorderTMExchange,
        refundsource,
        refundsourceJD,
        relevanceTrade,
        replenish,
        sendVoucher,
        simpleQuery,
        tradeaudit,
        tradefin,
        tradelist,
        tradeprint,
        tradeship,
        一次性编码获取界面,
        云仓退换货,
        云仓退订单物流对接,
        云仓退退货退款物流对接,
        五种平台,
        京东到家退单,
        京东到家退货,
        京东原始退货单,
        京东已中间库退换货界面,
        京东退单界面,
        京东退款,
        京东退货单,
        保存单据查询,
        全渠道订单界面,
        全渠道退换货界面,
        全部订单,
        出库账单,
        发货后处理界面,
        发货确认界面,
        商品匹配界面,
        处理中心已处理列表,
        处理中心未处理列表,
        复核界面,
        天猫换货,
        天猫退款,
        审核后处理界面,
        审核界面,
        已中间库订单界面,
        已发货单,
        当前客户电商订单界面,
        批量修改界面,
        抖音订单界面,
        抖音退款单界面,
        拆分界面,
        拆分还原界面,
        普通退单,
        普通退货,
        暂挂后处理界面,
        未发货单,
        淘宝换货原始订单,
        淘宝换货订单,
        淘宝退单,
        淘宝退货,
        物流对接,
        称重换单快递单,
        订单,
        订单审核,
        订单验货,
        财务单据查询,
        退单界面,
        退换货生成换货单界面,
        退货关联订单,
        退货单,
        退货退款单生成界面,
        速卖通订单界面,
        速卖通退款单界面,
        /// <summary>
        /// 销售退款单 ends the list at 209. A member added after it gets 210 and leaves every existing
        /// value unchanged, so the end of the list is the only place where an addition renumbers
        /// nothing.
        /// </summary>
        销售退款单
    }
}
