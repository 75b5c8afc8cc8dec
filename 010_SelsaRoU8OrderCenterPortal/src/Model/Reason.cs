namespace SelsaRo.U8.OrderCenter.Portal.Model
{
    /// <summary>
    /// A single hold reason, holding only its text.
    /// </summary>
    public class Reason
    {
        public string reason { get; set; }
    }
}
