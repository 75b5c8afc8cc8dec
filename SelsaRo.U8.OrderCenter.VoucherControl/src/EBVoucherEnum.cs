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
        FilterList = 3,
        /// <summary>
        /// 单据布局的其他叫法：表头在上，表体在下
        /// </summary>
        standard = Voucher,
        Normal = Voucher,
        VERTICAL = Voucher,
        HORIZONTAL = Voucher,
        主视图 = Voucher,
        浏览视图 = Voucher,
        /// <summary>
        /// 不显示表头，只显示表体列表
        /// </summary>
        NoHeaderOnlyList = 4,
        /// <summary>
        /// 表头只作摘要，不显示，只显示表体列表
        /// </summary>
        SummaryOnly = 5,
        /// <summary>
        /// 网格布局
        /// </summary>
        GridLayOut = 6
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
        Closed = 5,
        /// <summary>
        /// 列表编辑状态
        /// </summary>
        List = 6,
        /// <summary>
        /// 窗体新增状态(可编辑)
        /// </summary>
        AddFrm = 7,
        /// <summary>
        /// 初始、单列、双列、禁用状态(单据均不可编辑；只有表体的列表除禁用外按列、单元格的可编辑属性录入)
        /// </summary>
        Init = 8,
        OneColumn = 9,
        TwoColumn = 10,
        Disabled = 11,
        /// <summary>
        /// 各窗体使用的同义状态
        /// </summary>
        添加 = Edit,
        AddNew = Edit,
        edit = Edit,
        Modify = Edit,
        ebVchStateModify = Edit,
        修改 = Edit,
        编辑态 = Edit,
        browse = Browse,
        Brow = Browse,
        Browsed = Browse,
        BrowseState = Browse,
        View = Browse,
        ebVchStateView = Browse,
        放弃 = Browse,
        EndCase = Closed
    }
}
