namespace SelsaRo.U8.OrderCenter.CommonCls.Model
{
    /// <summary>
    /// 发货明细行
    /// </summary>
    public class ShipDetailRootItem
    {
        /// <summary>
        /// 发货批号
        /// </summary>
        public string sBatchNo { get; set; }
    }
}
