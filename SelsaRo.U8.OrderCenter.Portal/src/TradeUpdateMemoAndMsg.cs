/*
 * Carries an order's id, buyer message and seller memo, with pubts held as an untyped object.
 */
namespace SelsaRo.U8.OrderCenter.Portal
{
    public class TradeUpdateMemoAndMsg
    {
        public string buyerMsg { get; set; }
        public string id { get; set; }
        public string sellerMemo { get; set; }
        public object pubts { get; set; }
    }
}
