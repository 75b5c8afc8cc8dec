/*
 * Carries the header data of a voucher template, namely its card number, id, name, title and the
 * sizes and offsets of the template and its body, as plain settable properties with no logic.
 */
using Newtonsoft.Json;

namespace SelsaRo.U8.OrderCenter.Portal.OmsVoucher
{
    #region 单据实体

    /// <summary>
    /// Declared without an access modifier, so it is internal and usable only inside this assembly.
    /// </summary>
    class EbvoucherHeadSummary
    {

        public string vt_cardnumber { get; set; } //卡片编号

        public string vt_id { get; set; } //单据模板主键

        public string vt_name { get; set; } //单据模板名称

        public string vt_titlename { get; set; } //模板标题

        public int vt_width { get; set; } //模板宽度

        public int vt_height { get; set; } //模板高度

        public int vt_bodyleft { get; set; } //表体左端偏移

        public int vt_bodytop { get; set; } //表体顶端偏移

        public int vt_bodywidth { get; set; } //表体宽度

        public int vt_bodyheight { get; set; } //表体高度

        /// <summary>
        /// With NullValueHandling.Ignore, Json.NET leaves these group names out of its output when
        /// they are null instead of writing null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string groupname69270985 { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string groupname2 { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string groupname3 { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string groupname4 { get; set; }

    }
    #endregion 


}
