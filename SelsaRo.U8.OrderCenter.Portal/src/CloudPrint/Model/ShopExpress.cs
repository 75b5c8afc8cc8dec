/*
 * Shapes a shop's express printing settings record. ShopExpress wraps a result code and message
 * around one ShopExpressInfo. ShopExpressInfo keeps every value as a string, including the isPrint
 * flags, the waybill type and the ids, so callers compare or parse text rather than read booleans
 * or numbers.
 */
namespace SelsaRo.U8.OrderCenter.Portal.CloudPrint.Model
{
    /// <summary>
    ///获取国际物流单打印线面单记录
    /// </summary>
    public class ShopExpress
    {
        public string code { get; set; }
        public string message { get; set; }
        public ShopExpressInfo shopExpressInfo { get; set; }
    }

    public class ShopExpressInfo
    {
        public string cpCode { get; set; }
        public string shopName { get; set; }
        public string expressnextcode { get; set; }
        public string isPrintDelivery { get; set; }
        public string isPrintShipping { get; set; }
        public string shopcode { get; set; }
        public string expressName { get; set; }
        public string waybillType { get; set; }
        public string platId { get; set; }
        public string logisticSource { get; set; }
        public string shopId { get; set; }
        public string isPrintPicking { get; set; }
        public string expressId { get; set; }
    }
}
