/*
 * Holds a single member, 企业发货, whose underlying value is 0.
 */
namespace SelsaRo.U8.OrderCenter.CommonCls.Enum
{
    /// <summary>
    /// 发货方式（名称与单据cShipMode的值比对）
    /// </summary>
    public enum EnumShipMode
    {
        企业发货
    }
}
