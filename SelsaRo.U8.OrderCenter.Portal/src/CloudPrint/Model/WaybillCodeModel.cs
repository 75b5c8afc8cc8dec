/*
 * Builds the request for printing an express waybill: PrintData pairs a signature and template URL
 * with a Data payload. Data nests the recipient and sender, the carrier's routing info, a shipping
 * option, the carrier code and the waybill number. RoutingInfo gathers the consolidation, origin
 * and sortation entries with the EMS sorting details and a plain route code string.
 */
namespace SelsaRo.U8.OrderCenter.Portal.CloudPrint.Model
{    /// <summary>
     /// 快递面单请求参数
     /// </summary>

    //地址信息
    public class Address
    {
        public string city { get; set; }
        public string detail { get; set; }
        public string district { get; set; }
        public string province { get; set; }
        public string town { get; set; }
    }

    //收件人信息
    public class Recipient
    {
        public Address address { get; set; }
        public string mobile { get; set; }
        public string name { get; set; }
        public string phone { get; set; }
    }

    //要求集中到达的城市/站点名称与代码
    public class Consolidation
    {
        public string name { get; set; }
        public string code { get; set; }
    }

    //官方要求该包裹在其在寄出站标准件格口上揽件时的寄出站名称与代码
    public class Origin
    {
        public string code { get; set; }
        public string name { get; set; }
    }

    //官方要求该包裹在其达到站部标准件格口上下车时的格口名称
    public class Sortation
    {
        public string name { get; set; }
    }

    /// <summary>
    /// EMS格口分拣信息,不带括号的汉字（例如：山东烟台）/按照地区简称
    /// </summary>
    public class DmsSortingInfo
    {
        public string siteAreaCode { get; set; }
        public string siteAreaName { get; set; }
        public string citySimpleCode { get; set; }
    }

    public class RoutingInfo
    {
        public Consolidation consolidation { get; set; }
        public Origin origin { get; set; }
        public Sortation sortation { get; set; }
        public DmsSortingInfo dmsSortingInfo { get; set; }
        public string routeCode { get; set; }
    }

    //发件人信息
    public class Sender
    {
        /// <summary>
        /// Sender reuses the same Address type as Recipient, so both ends are filled with the same
        /// province, city, district, town and detail fields.
        /// </summary>
        public Address address { get; set; }
        public string mobile { get; set; }
        public string name { get; set; }
        public string phone { get; set; }
    }

    //菜鸟电子面单特有
    public class ShippingOption
    {
        public string code { get; set; }
        public string title { get; set; }
    }

    public class Data
    {
        public Recipient recipient { get; set; }
        public RoutingInfo routingInfo { get; set; }
        public Sender sender { get; set; }
        public ShippingOption shippingOption { get; set; }
        public string cpCode { get; set; }
        public string waybillCode { get; set; }
    }

    /// <summary>
    /// Request参数实体
    /// </summary>
    public class PrintData
    {
        /// <summary>
        /// signature and templateURL sit at the top level beside data, outside the waybill payload
        /// itself.
        /// </summary>
        public string signature { get; set; }
        public string templateURL { get; set; }
        public Data data { get; set; }
    }
}
