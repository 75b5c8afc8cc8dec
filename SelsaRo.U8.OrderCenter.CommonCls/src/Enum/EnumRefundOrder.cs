/*
 * Seven codes whose underlying values run 0 to 6 in declared order.
 */
namespace SelsaRo.U8.OrderCenter.CommonCls.Enum
{
    /// <summary>
    /// 退换货单权限码（名称即权限码，与authCodes比对）
    /// </summary>
    public enum EnumRefundOrder
    {
        audit,
        审核,
        弃审,
        模拟入库,
        模拟弃入库,
        列表模式设置,
        保存
    }
}
