namespace SelsaRo.U8.OrderCenter.OmsDevRef
{
    /// <summary>
    /// 参照分页信息
    /// </summary>
    public class Page
    {
        /// <summary>
        /// 总记录数
        /// </summary>
        public int recordCount { get; set; }
    }
}
