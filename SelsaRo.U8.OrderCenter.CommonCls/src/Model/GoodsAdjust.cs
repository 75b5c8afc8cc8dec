/*
 * Wraps the goods-exchange rows sent in a single submission.
 */
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.CommonCls.Model
{
    /// <summary>
    /// 商品调换提交数据
    /// </summary>
    public class GoodsAdjust
    {
        public List<GoodsAdjustData> data { get; set; }
    }
}
