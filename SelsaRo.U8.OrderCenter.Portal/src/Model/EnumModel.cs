namespace SelsaRo.U8.OrderCenter.Portal.Model
{
    /// <summary>
    /// 按商品拆解类型
    /// </summary>
    public enum EnumUnPickType { one = 1, more = 2 };

    /// <summary>
    /// 按商品拆解类型
    /// </summary>
    public enum EnumUnpickBasic { sku = 1, skuNum = 2 };
}
