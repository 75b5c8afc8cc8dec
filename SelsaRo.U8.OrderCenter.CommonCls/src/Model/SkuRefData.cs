/*
 * Holds SKU data that RefData serves locally when splitting by goods.
 */
namespace SelsaRo.U8.OrderCenter.CommonCls.Model
{
    /// <summary>
    /// 订单商品参照数据（/uiBind//queryTradeSkuInfo 返回），弹出拆分窗体期间由RefData持有
    /// </summary>
    public class SkuRefData
    {
        public object data { get; set; }
    }
}
