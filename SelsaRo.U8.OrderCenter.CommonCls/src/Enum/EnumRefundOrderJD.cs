/*
 * Seven codes numbered 0 to 6, matching the order in the refund-order enum.
 */
namespace SelsaRo.U8.OrderCenter.CommonCls.Enum
{
    /// <summary>
    /// 京东售后单权限码（名称即权限码，与authCodes比对）
    /// </summary>
    public enum EnumRefundOrderJD
    {
        auditmanual,
        审核,
        弃审,
        模拟入库,
        模拟弃入库,
        列表模式设置,
        保存
    }
}
