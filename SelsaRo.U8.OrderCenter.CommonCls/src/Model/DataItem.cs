/*
 * One region entry, linked to its parent through parentCode.
 */
namespace SelsaRo.U8.OrderCenter.CommonCls.Model
{
    /// <summary>
    /// 行政区域
    /// </summary>
    public class DataItem
    {
        public string id { get; set; }
        public string code { get; set; }
        public string name { get; set; }
        public string parentCode { get; set; }
    }
}
