/*
 * Data shapes for a logistics address search result, nested four levels: QueryAddressRoot holds a
 * Logistics_address_search_response carrying a request_id and an Addresses object, whose
 * address_result list holds one Address_resultItem per address with contact, region, phone and
 * flag fields. The types only hold values; area_id and contact_id are integers and all other
 * fields are text.
 */
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public class QueryAddressRoot
    {
        public Logistics_address_search_response logistics_address_search_response { get; set; }
    }

    public class Logistics_address_search_response
    {
        public Addresses addresses { get; set; }
        public string request_id { get; set; }
    }

    public class Addresses
    {
        public List<Address_resultItem> address_result { get; set; }
    }

    public class Address_resultItem
    {
        public string addr { get; set; }
        public int area_id { get; set; }
        public string cancel_def { get; set; }
        public string city { get; set; }
        public int contact_id { get; set; }
        public string contact_name { get; set; }
        public string country { get; set; }
        public string get_def { get; set; }
        public string memo { get; set; }
        public string mobile_phone { get; set; }
        public string phone { get; set; }
        public string province { get; set; }
        public string seller_company { get; set; }
        public string send_def { get; set; }
        public string zip_code { get; set; }
    }
}
