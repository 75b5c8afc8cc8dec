/*
 * Five statuses numbered 0 to 4 in declared order, 未审核 first.
 */
namespace SelsaRo.U8.OrderCenter.CommonCls.Enum
{
    /// <summary>
    /// 订单系统状态（名称与单据sys_Status的值比对）
    /// </summary>
    public enum EnumSysStatus
    {
        未审核,
        待审核,
        已客审,
        发布中,
        已发货
    }
}
