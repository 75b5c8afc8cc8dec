using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.CommonCls.Model
{
    /// <summary>
    /// 批号查询返回
    /// </summary>
    public class BatchNo
    {
        public List<BatchNoItem> data { get; set; }

        public class BatchNoItem
        {
            /// <summary>
            /// 批号
            /// </summary>
            public string batchno { get; set; }
            /// <summary>
            /// 生产日期
            /// </summary>
            public string producedate { get; set; }
            /// <summary>
            /// 失效日期
            /// </summary>
            public string invaliddate { get; set; }
        }
    }
}
