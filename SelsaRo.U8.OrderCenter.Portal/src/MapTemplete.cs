/*
 * Response shapes for two template queries. WayBillTpl wraps a DataTpl whose data list holds
 * DataItemTpl records, each describing one template by code, type, name, URL and owner fields.
 * SFZLTpl has the same code, message, Result and isCancel frame, but its list holds
 * SFZLDataItemTpl name and code pairs. All values, including createTime, pubts and stopstatus, are
 * strings.
 */
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// 打印模版
    /// </summary>
    public class DataItemTpl
    {
        public string cpCode { get; set; }
        public string templateType { get; set; }
        public string templateName { get; set; }
        public string org { get; set; }
        public string createTime { get; set; }
        public string templateCode { get; set; }
        public string id { get; set; }
        public string pubts { get; set; }
        public string tenant { get; set; }
        public string stopstatus { get; set; }
        public string templateUrl { get; set; }
        
    }

    public class DataTpl
    {
        /// <summary>
        /// Result and isCancel are held as strings, not booleans.
        /// </summary>
        public string Result { get; set; }
        public string isCancel { get; set; }
        public List<DataItemTpl> data { get; set; }
    }
    public class WayBillTpl
    {
        public string code { get; set; }
        public string message { get; set; }
        public DataTpl data { get; set; }
    }

    public class SFZLTpl
    {
        public string code { get; set; }
        public string message { get; set; }
        public SFZLDataTpl data { get; set; }
    }
    public class SFZLDataTpl
    {
        public string Result { get; set; }
        public string isCancel { get; set; }
        public List<SFZLDataItemTpl> data { get; set; }
    }

    public class SFZLDataItemTpl
    {
        /// <summary>
        /// 快递公司名称
        /// </summary>
        public string enumname { get; set; }
        /// <summary>
        /// 快递公司编码
        /// </summary>
        public string enumcode { get; set; }
    }
}
