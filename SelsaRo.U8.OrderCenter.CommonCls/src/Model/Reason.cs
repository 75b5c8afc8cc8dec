/*
 * Carries a single reason text; HoldReasonRoot and HoldReson keep lists of these.
 */
namespace SelsaRo.U8.OrderCenter.CommonCls.Model
{
    public class Reason
    {
        public string reason { get; set; }
    }
}
