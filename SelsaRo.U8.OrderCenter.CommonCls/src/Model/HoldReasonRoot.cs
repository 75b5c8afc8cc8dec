/*
 * Wraps a list of Reason objects in the property holdReason.
 */
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.CommonCls.Model
{
    public class HoldReasonRoot
    {
        public List<Reason> holdReason { get; set; }
    }
}
