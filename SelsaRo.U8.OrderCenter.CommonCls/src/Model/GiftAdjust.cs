/*
 * Wraps the gift-adjustment rows sent in a single submission.
 */
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.CommonCls.Model
{
    /// <summary>
    /// 赠品调整提交数据
    /// </summary>
    public class GiftAdjust
    {
        public List<GiftAdjustItem> data { get; set; }
    }
}
