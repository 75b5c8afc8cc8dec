/*
 * Holds one product reference as an item id and item name.
 */
namespace SelsaRo.U8.OrderCenter.Portal
{
    public class RefProduct
    {
        public string citemid { get; set; }
        public string citemname { get; set; }
    }
}
