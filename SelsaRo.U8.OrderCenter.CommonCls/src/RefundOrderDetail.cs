/*
 * A plain data class for one refund or exchange line, with every value held as a string, including
 * quantities, prices and amounts. It shares many names with TradeOrderDetail, such as tid, oid,
 * citemID and product_code, but names its warehouse fields Warehouse_code and Warehouse_name.
 */
namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 退换货单明细行（属性名即单据表体字段名）
    /// </summary>
    public class RefundOrderDetail
    {
        public string tid { get; set; }
        public string iWarehouseId { get; set; }
        public string Warehouse_code { get; set; }
        public string Warehouse_name { get; set; }
        public string product_skucode { get; set; }
        public string product_skuname { get; set; }
        public string citemID { get; set; }
        public string product_code { get; set; }
        public string product_name { get; set; }
        public string productID { get; set; }
        public string oid { get; set; }
        public string num_iid { get; set; }
        public string title { get; set; }
        public string sku_id { get; set; }
        public string sku { get; set; }
        public string outer_id { get; set; }
        /// <summary>
        /// num, enableNum and actualReturnQuantity are text, so any arithmetic needs parsing first,
        /// and an empty value is not the same as zero.
        /// </summary>
        public string num { get; set; }
        public string enableNum { get; set; }
        public string actualReturnQuantity { get; set; }
        public string price { get; set; }
        public string payment { get; set; }
        public string cTradeLineId { get; set; }
        public string cTradeCodeLine { get; set; }
        public string refund_phase { get; set; }
        public string isInbound { get; set; }
        public string isGift { get; set; }
        public string created { get; set; }
        public string total_fee { get; set; }
        public string goodtype { get; set; }
    }
}
