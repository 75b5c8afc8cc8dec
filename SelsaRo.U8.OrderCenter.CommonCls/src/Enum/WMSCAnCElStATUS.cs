/*
 * A single member, 拦截失败, whose underlying value is 0.
 */
namespace SelsaRo.U8.OrderCenter.CommonCls.Enum
{
    /// <summary>
    /// WMS拦截状态（名称与列表wmsCancleStatus的值比对）
    /// </summary>
    public enum WMSCAnCElStATUS
    {
        拦截失败
    }
}
