/*
 * One gift-adjustment row: the item before and after, by code and name, with counts, times and the
 * insert, update or delete option.
 */
namespace SelsaRo.U8.OrderCenter.CommonCls.Model
{
    /// <summary>
    /// 赠品调整行：option为insert、update、delete
    /// </summary>
    public class GiftAdjustItem
    {
        public string itemid { get; set; }
        public string beforeCode { get; set; }
        public string beforeName { get; set; }
        public string afterCode { get; set; }
        public string afterName { get; set; }
        public int totalNum { get; set; }
        public short num { get; set; }
        public string times { get; set; }
        public string option { get; set; }
    }
}
