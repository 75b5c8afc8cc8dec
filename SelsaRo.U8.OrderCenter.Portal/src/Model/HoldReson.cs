/*
 * Holds a list of the shared Reason items in reasonList.
 */
using System.Collections.Generic;
using SelsaRo.U8.OrderCenter.CommonCls.Model;

namespace SelsaRo.U8.OrderCenter.Portal.Model
{
    public class HoldReson
    {
        public List<Reason> reasonList { get; set; }
    }
}
