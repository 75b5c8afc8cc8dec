/*
 * Serial-number query result; frmBatchNoRef lists each SNItem.sn in serial mode.
 */
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.CommonCls.Model
{
    /// <summary>
    /// 序列号查询返回
    /// </summary>
    public class SNData
    {
        public List<SNItem> data { get; set; }

        public class SNItem
        {
            /// <summary>
            /// 序列号
            /// </summary>
            public string sn { get; set; }
        }
    }
}
