using System.Windows.Forms;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public interface IEBApplication
    {
        /// <summary>
        /// Entry point for an application module.
        /// </summary>
        void Run();
    }
    /// <summary>
    /// 业务按钮状态
    /// </summary>
    public enum ButtonStatus
    {
        MouseHover,
        MouseDown,
        MouseLeve
    }

    public enum CardSection
    {
        /// <summary>
        /// Single-letter section names used as card layout keys.
        /// </summary>
        T,
        B,
        S,
        L
    }

    /// <summary>
    /// 操作类型
    /// </summary>
    public enum ServiceIdEnum
    {
        // 审核
        Bizapprove=0,
        // 财务审核
        Finapprove,  
        // 开单
        Tradeopen, 
        // 弃审
        Tradeclose,
        // 取消挂起
        Tradeunhold,
        // 网页取消挂起
        TradeunholdNew,
        // 发货
        Tradeshipconfirm,  
        // 带单发货
        TradeshipconfirmByLabel,
        // 删除
        Tradedelete,
         //自动匹配
        Tradeautomatch,
         //自动确认
        Tradeupload,
        // 取消自动确认
        Tradecancelupload,
        // 取消合并
        TradeCancelCombine,
        // 自动合并
        TradeCombineByAuto,
        //取消发货
        Cancelshipconfirm,
        //源单删除
        Sourcetradedelete,
        //源单弃审
        Sourcetradeopen,
        //源单审核
        Sourcetradeclose,

        /// <summary>
        /// Values in this enum are implicit and count up from Bizapprove=0, so inserting or
        /// reordering members shifts every later number.
        /// </summary>
        Tradeforceupload,

        // 拒绝售后
        Refusemoney,
        //推送到WMS
        PostTrade2QDY,
        //重新发货
        OrderShipAgain2QDY,
        //重新入库
        RefundInBoundAgain2QDY,
        //推送订单
        PostTradeToQDY,
        //订单回传称重
        PostTradeWeightCalculate,
        //触发赠品
        tradegiftcalculate,
        //大数量拆单
        PostSplitByLarge,
        //sku数量拆单
        PostSplitBySkuNum,
        //缺货拆单
        PostSplitBySku,
        //库存调整拆单
        PostSplitByStockOut,
        //商品调整
        PostGoodsAdjust,
		//赠品调整
        PostGiftAdjust,

        // 手工匹配
        Tradematch,
        // 退货入库
        refundConfirmInbound,
        // 退货未入库
        refundUnInbound,
        // 京东源单删除
        sourcedeletejd,
        // 匹配京东源单
        sourcematchjd,
        // 源单审核
        refundsourceopen,
        // 源单弃审
        refundsourceclose,
        // 天猫退货源单删除
        tmListdelete,
        // 天猫退货原单转普通订单
        converttm,
        // 退货订单删除
        refunddelete,
        // 退货订单反审核
        RefundOrderUnAuditing,
        // 退货订单审核
        RefundOrderAuditing,
        // 退货订单审核
        refundopen,
        // 退货订单反审核
        refundclose,
        // 退货订单原单删除
        refundsourcedelete,
        // 退货订单匹配
        refundMatchingByAuto,

        //结束指派
        TradeEndUpload,

        //批量修改退货单
        RefundBatchUpdate,

        //取消出库
        UnBizapprove,
        //批量关联退款单
        RefundOrderBatchAddRef,
    }

    /// <summary>
    /// 打印
    /// </summary>
    public enum MenumEnum
    {
        /// <summary>
        /// Values are explicit, so members can be reordered without changing the stored numbers.
        /// </summary>
        ECRefundDeal0110 = 0,       // 天猫退货管理
        ECSourceOrder001 = 1,       // 天猫原始订单管理
        ECRefundDeal0210 = 2,       // 天猫退货汇总
        ECRefundDeal031 = 3,        // 天猫退货批量设置地址
        ECRefundDeal041 = 4,        // 应退评价
        ECRefundDeal05006 = 5,      // 复核集成称重明细
        ECORDER0110 = 6,            // 生成称重明细
        ECORDER0210 = 7,            // 称重明细汇总
        ECORDER0310 = 8,            // 拆单出库汇总
        ECORDER0710 = 9,            // 拆单出库明细
        ECORDER018 = 10,            // 商品调整
        ECORDER15_serach = 11,      // 销售出库单关联查询
        ECORDER0510 = 12,           // 出库称重汇总
        ECORDER04=13,                 // 订单管理关联查询
        ECWmsExchangeInfo_search = 14, // WMS交换关联查询
    }
    public enum EnumListType
    {
        /// <summary>
        /// Identifiers are Chinese words, and their values depend on the order they are declared
        /// in.
        /// </summary>
        赠品调整, 商品调整, 手工拆单, 批量拆单, 子件明细, 发货明细,
        手工合并, 出库称重, 日志, 关联查询, 退款关联查询, 退货明细, 退货行拆分, 可用量查询, 关联Sku, 按商品拆单, 按商品数量拆单, 按拆单方案拆单, 订单验货
    }
    //订单类型
    public enum TradeEnum
    {
        /// <summary>
        /// 原单 is 0, the default value.
        /// </summary>
        原单,
        订单
    }

    public enum ExceptionToCardEnum
    {
        /// <summary>
        /// Explicit values from 0 to 7. Keep them stable wherever they are stored or compared as
        /// numbers.
        /// </summary>
        tradesource=0,
        tradeaudit = 1,
        tradefin = 2,
        tradeprint = 3,
        tradeship = 4,
        tradelist = 5,
        refundsource = 6,
        refundorder = 7
    }

    public enum RefType
    {
        /// <summary>
        /// RefBatch is 0, the default value.
        /// </summary>
        RefBatch,
        RefSN
    }

    public enum RefEnum
    {
        Trade,
        Refund
    }

    /// <summary>
    /// 转换类型
    /// </summary>
    public enum convertType
    {
        /// <summary>
        /// The same members appear in YD.convertType, but the two are distinct types and do not
        /// convert between each other implicitly.
        /// </summary>
        toDataSet,
        toDataTable,
        toDictionary,
        toString,
        toBoolean
    }
}
