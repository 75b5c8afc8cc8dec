using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// Wrapper around a list of log entries, holding them under "data".
    /// </summary>
    public class OperationLogList
    {
        public List<OperationLogData> data { get; set; }
    }

    /// <summary>
    /// All fields are strings, including the time, so formatting the time is up to the caller.
    /// </summary>
    public class OperationLogData
    {
        /// <summary>
        /// 父ID
        /// </summary>
        public string parentid { get; set; }
        /// <summary>
        /// 操作人ID
        /// </summary>
        public string cuser { get; set; }
        /// <summary>
        /// 操作时间
        /// </summary>
        public string dtime { get; set; }
        /// <summary>
        /// 操作名称
        /// </summary>
        public string action { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string cmemo { get; set; }
        /// <summary>
        /// 主键
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// Together with org and tenant, this field is carried as received and not set in this
        /// file.
        /// </summary>
        public string pubts { get; set; }

        public string org { get; set; }

        public string tenant { get; set; }

    }


}
