/*
 * Result shapes for an inspection step. InspectionMsg carries a code, counts, flags and a single
 * ExternalMap, while SortingInspectionMsg wraps an InapectionData that splits ExternalMap entries
 * into successList and errorList. Counts and flags are held as strings, so code reading them must
 * parse them.
 */
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public class InspectionMsg
    {
        public string code { get; set; }
        public string isShowMsg { get; set; }
        public ExternalMap externalMap{ get; set; }
        public string failCount { get; set; }
        public string successCount { get; set; }
        /// <summary>
        /// 是否执行操作对象
        /// </summary>
        public string isExcuteAction { get; set; }
        public string actionName { get; set; }
    }

    public class SortingInspectionMsg
    {
        public string code { get; set; }
        public string message { get; set; }
        public InapectionData data { get; set; }
    }
    public class InapectionData
    {
        //成功的
        public List<ExternalMap> successList { get; set; }
        //失败的
        public List<ExternalMap> errorList { get; set; }
    }
    public class ExternalMap
    {
        public string result { get; set; }
        public string msg { get; set; }
        //这里是发货单号
        public string id { get; set; }
    }
}
