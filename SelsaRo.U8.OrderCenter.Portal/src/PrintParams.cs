/*
 * Carries the inputs of a print request as strings: express, shop and platform ids, the order ids,
 * and the template's URL, id and code.
 */
namespace SelsaRo.U8.OrderCenter.Portal
{
    public class PrintParams
    {
        public string expressId { get; set; }
        public string shopId { get; set; }
        public string platId { get; set; }
        public string orderIds { get; set; }
        public string idsKeyAndVale { get; set; }
        public string tplUrl { get; set; }
        public string tplId { get; set; }
        public string cpcode { get; set; }
    }
}
