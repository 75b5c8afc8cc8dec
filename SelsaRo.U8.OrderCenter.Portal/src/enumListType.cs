namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// 头表自定义功能按钮的排序
    /// </summary>
    public enum enumListType
    {
        /// <summary>
        /// 赠品调整
        /// </summary>
        赠品调整,
        /// <summary>
        /// 商品调整
        /// </summary>
        商品调整,
        /// <summary>
        /// 手工拆单
        /// </summary>
        手工拆单,
        /// <summary>
        /// 批量拆单
        /// </summary>
        批量拆单,
        /// <summary>
        /// 子件明细
        /// </summary>
        子件明细,
        /// <summary>
        /// 发货明细
        /// </summary>
        发货明细,
        /// <summary>
        /// 手工合并
        /// </summary>
        手工合并,
        /// <summary>
        /// 出库称重
        /// </summary>
        出库称重,
        /// <summary>
        /// 日志
        /// </summary>
        日志,
        /// <summary>
        /// 关联查询
        /// </summary>
        关联查询
    };
}
