/*
 * A plain data class for one order line, with every value held as a string, including num, price
 * and payment. Its warehouse fields are cWhCode, Whouse_Code and Whouse_Name, which differ from
 * the Warehouse_code and Warehouse_name of RefundOrderDetail, so those values do not match by
 * name.
 */
namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 订单明细行（参照赠品时选中的订单行）
    /// </summary>
    public class TradeOrderDetail
    {
        public string id { get; set; }
        public string tid { get; set; }
        public string oid { get; set; }
        public string cTradeCodeLine { get; set; }
        public string cWhCode { get; set; }
        public string Whouse_Code { get; set; }
        public string Whouse_Name { get; set; }
        public string citemID { get; set; }
        public string productID { get; set; }
        public string product_code { get; set; }
        public string product_name { get; set; }
        public string product_skucode { get; set; }
        public string product_skuname { get; set; }
        public string num_iid { get; set; }
        public string title { get; set; }
        public string sku_properties_name { get; set; }
        public string outer_iid { get; set; }
        public string num { get; set; }
        public string price { get; set; }
        public string payment { get; set; }
        public string refund_phase { get; set; }
        public string isInbound { get; set; }
        public string isGift { get; set; }
        public string goodtype { get; set; }
    }
}
