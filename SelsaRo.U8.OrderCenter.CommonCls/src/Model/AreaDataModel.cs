/*
 * Wraps the list of region entries returned by a region query.
 */
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.CommonCls.Model
{
    /// <summary>
    /// 行政区域查询返回（/bill/query/region）
    /// </summary>
    public class AreaDataModel
    {
        public List<DataItem> data { get; set; }
    }
}
