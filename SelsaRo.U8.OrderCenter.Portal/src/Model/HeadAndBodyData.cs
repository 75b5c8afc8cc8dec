/*
 * Pairs a numeric code and message with one Data order record.
 */
namespace SelsaRo.U8.OrderCenter.Portal.Model {
    public class HeadAndBodyData {
        public int code { get; set; }
        public string message { get; set; }
        public Data data { get; set; }
    }
}
