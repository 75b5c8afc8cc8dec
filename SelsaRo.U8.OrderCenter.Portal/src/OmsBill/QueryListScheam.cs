using System.Collections.Generic;
using Newtonsoft;
using Newtonsoft.Json;
using SelsaRo.U8.OrderCenter.Portal.OmsBill;

namespace SelsaRo.U8.OrderCenter.Portal.OmsBill
{
    public class Page
    {
        /// <summary>
        /// 每页大小
        /// </summary>
        public int pageSize { get; set; }
        /// <summary>
        /// 页数
        /// </summary>
        public int pageIndex { get; set; }
    }

    public class SystemCondition{
        /// <summary>
        /// 栏位名称
        /// </summary>
        public string schamename { get; set;  }
        /// <summary>
        /// 条件1
        /// </summary>
        public string value1 { get; set; }
        /// <summary>
        /// 条件2
        /// </summary>
        public string value2 { get; set;}
    }
    /// <summary>
    /// 常用栏位
    /// </summary>
    public class CommonVOs { 
         /// <summary>
        /// 栏位名称
        /// </summary>
        public string itemName { get; set; }
        /// <summary>
        /// 条件1
        /// </summary>
        public string value1 { get; set;}
        /// <summary>
        /// 条件2
        /// </summary>
        public string value2 { get; set;}
    }

    /// <summary>
    /// 查询条件
    /// </summary>
    public class Condition
    {
        /// <summary>
        /// Sent to the server in the list request; the first entry is always the scheme name,
        /// followed by any system conditions.
        /// </summary>
        public List<CommonVOs> commonVOs { get; set; }
        /// <summary>
        /// 筛选方案Id
        /// </summary>
        public string filtersId { get; set; }
        /// <summary>
        /// 方案Id(快速方案)
        /// </summary>
        public int solutionId { get; set;}

    }
    /// <summary>
    /// 查询列表数据参数
    /// </summary>
    public class QueryListSchame
    {
        /// <summary>
        /// 分页信息
        /// </summary>
        public Page page { get; set; }
        /// <summary>
        /// 单据类型
        /// </summary>
        public string billnum { get; set; }
        /// <summary>
        /// 查询条件
        /// </summary>
        public Condition condition { get; set; }
        /// <summary>
        /// 额外条件
        /// </summary>
        public object externalData { get; set; }
    }

    internal class TestParallel
    {
    }
}
