/*
 * A plain data class whose properties are all strings, so quantities such as refundNum and amounts
 * such as refundFee must be parsed before any arithmetic. It carries a default warehouse id in
 * iWarehouseIdDefault beside the warehouse id, code and name.
 */
namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 退货行拆分入库：原行数量金额及拆出的各仓库行
    /// </summary>
    public class RefundSplitLineModel
    {
        public string code { get; set; }
        public string name { get; set; }
        public string refundNum { get; set; }
        public string refundFee { get; set; }
        public string actualNum { get; set; }
        public string refundEnableNum { get; set; }
        public string refundEnableFee { get; set; }
        public string iWarehouseIdDefault { get; set; }
        public string iWarehouseId { get; set; }
        public string Warehouse_code { get; set; }
        public string Warehouse_name { get; set; }
        public string tradeLineId { get; set; }
        public string num { get; set; }
        public string fee { get; set; }
        public string refundNumLine { get; set; }
        public string EnableNumLine { get; set; }
        public string EnableFeeLine { get; set; }
    }
}
