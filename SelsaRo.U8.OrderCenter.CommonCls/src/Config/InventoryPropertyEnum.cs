/*
 * The numeric values 0, 1 and 2 follow declaration order: code, name, SKU code.
 */
namespace SelsaRo.U8.OrderCenter.CommonCls.Config
{
    /// <summary>
    /// 存货属性字段（名称即单据字段名）
    /// </summary>
    public enum InventoryPropertyEnum
    {
        product_code,
        product_name,
        product_skucode
    }
}
