/*
 * Progress for one batch action; MiniForm keys its grid rows by actionname and shows sucCount,
 * failCount and message.
 */
namespace SelsaRo.U8.OrderCenter.CommonCls.Model
{
    /// <summary>
    /// 批量操作进度（成功数、失败数）
    /// </summary>
    public class ProcessRateModel
    {
        public string actionname { get; set; }
        public string firstkey { get; set; }
        public string secondkey { get; set; }
        public int sucCount { get; set; }
        public int failCount { get; set; }
        public string message { get; set; }
    }
}
