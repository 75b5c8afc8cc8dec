/*
 * Holds one delivery address for batch edits as strings. Province, city and district each carry
 * both an id and a name, while town and the detailed address are plain text only.
 */
namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 批量修改的收货地址（省、市、区、镇、详细地址）
    /// </summary>
    public class AddressInfo
    {
        public string stateId { get; set; }
        public string stateName { get; set; }
        public string cityId { get; set; }
        public string cityName { get; set; }
        public string districtId { get; set; }
        public string districtName { get; set; }
        public string town { get; set; }
        public string addressDetail { get; set; }
    }
}
