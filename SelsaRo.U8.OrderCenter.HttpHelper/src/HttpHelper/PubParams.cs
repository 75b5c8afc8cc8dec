/*
 * Holds process-wide values: ContionRef, which DealWithPost adds as an org filter to product SKU
 * reference posts, and the edit-permission object that Login rebuilds.
 */
using System.Collections.Generic;
using SelsaRo.U8.OrderCenter.CommonCls.Model;

namespace SelsaRo.U8.OrderCenter.HttpHelper
{
    public class PubParams
    {
        public static string ContionRef
        {
            get;
            set;
        }
        public static AuthCardEdit authCardEdits
        {
            get;
            set;
        }
    }
    public class ConditionRef
    {
        public List<SimpleVORef> simpleVOs { get; set; }
        public bool isExtend { get; set; }
    }
}
