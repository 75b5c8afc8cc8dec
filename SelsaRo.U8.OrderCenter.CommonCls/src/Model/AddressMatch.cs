/*
 * Plain string properties for an address split into province, city, district and town, each paired
 * with an ID, plus detail, name, phone and postcode fields.
 */
namespace SelsaRo.U8.OrderCenter.CommonCls.Model
{
    /// <summary>
    /// Nothing here fills in or checks values, so any property stays null until a caller sets it.
    /// </summary>
    public class AddressMatch
    {
        public string city { get; set; }
        public string cityId { get; set; }
        public string detailAddress { get; set; }
        public string district { get; set; }
        public string districtId { get; set; }
        public string mobile { get; set; }
        public string name { get; set; }
        public string postalcode { get; set; }
        public string province { get; set; }
        public string provinceId { get; set; }
        public string telephone { get; set; }
        public string town { get; set; }
        public string townId { get; set; }
    }
}
