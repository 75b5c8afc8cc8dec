namespace SelsaRo.U8.OrderCenter.VoucherControl
{
    /// <summary>
    /// 表示支持的单据布局类型。
    /// </summary>
    public enum EBVoucherLayOutType
    {
        /// <summary>
        /// 单据布局
        /// </summary>
        Voucher = 0,
        /// <summary>
        /// 单表布局
        /// </summary>
        SimpleList = 1,
        /// <summary>
        /// 双表布局
        /// </summary>
        TwoLists = 2,
        /// <summary>
        /// 过滤表布局
        /// </summary>
        FilterList = 3
    }

    /// <summary>
    /// 表示单据状态的枚举类型。
    /// </summary>
    public enum EBVoucherState
    {
        /// <summary>
        /// 未知
        /// </summary>
        NullValue = 0,
        /// <summary>
        /// 增加状态
        /// </summary>
        Add = 1,
        /// <summary>
        /// 编辑状态
        /// </summary>
        Edit = 2,
        /// <summary>
        /// 浏览状态
        /// </summary>
        Browse = 3,
        /// <summary>
        /// 已审核
        /// </summary>
        Approved = 4,
        /// <summary>
        /// 已关闭(作废)
        /// </summary>
        Closed = 5
    }
}
