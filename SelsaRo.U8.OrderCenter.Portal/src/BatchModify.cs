/*
 * Holds one batch-modify submission: string-to-string maps for header fields and body fields, plus
 * the shipping address as a JSON string.
 */
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// 批量修改订单提交的内容：表头字段、表体字段、收货地址（JSON）
    /// </summary>
    public class BatchModify
    {
        public Dictionary<string, string> head { get; set; }
        public Dictionary<string, string> body { get; set; }
        public string addressInfo { get; set; }
    }
}
