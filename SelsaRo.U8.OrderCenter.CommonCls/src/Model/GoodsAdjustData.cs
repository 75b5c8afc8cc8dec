/*
 * One goods-exchange row, giving the item's code and name before and after the swap, plus times.
 */
namespace SelsaRo.U8.OrderCenter.CommonCls.Model
{
    /// <summary>
    /// 商品调换行
    /// </summary>
    public class GoodsAdjustData
    {
        public string itemid { get; set; }
        public string beforeCode { get; set; }
        public string beforeName { get; set; }
        public string afterCode { get; set; }
        public string afterName { get; set; }
        public string times { get; set; }
    }
}
