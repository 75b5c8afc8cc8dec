namespace SelsaRo.U8.OrderCenter.Portal.CloudPrint
{
    /// <summary>
    ///     面单类型
    /// </summary>
    internal enum EnumWaybilltype
    {
        /// <summary>
        /// Numbering starts at 1, so a default of 0 matches no waybill type.
        /// </summary>
        YunZhan = 1,
        JDWuJie = 2,
        ZLSF = 3,
        ZLEMS = 4,
        ZLJD = 5,
        PDD = 6
    }

    /// <summary>
    ///     模板类型
    /// </summary>
    internal enum EnumTemplateType
    {
        /// <summary>
        /// Declared out of numeric order. The explicit values decide the meaning, not the position.
        /// </summary>
        WayBill = 0, //快递面单模板
        PaperBill = 2, //纸质文件
        SendBill = 1, //物流配货单模板
        Summary = 3 //物流云电子面单拣货单模板 
    }

    /// <summary>
    ///     快递单类型
    /// </summary>
    internal enum EnumExpressType
    {
        /// <summary>
        /// With SystemCal, a waybill that is passed in is used first, otherwise the system
        /// calculates one.
        /// </summary>
        WayBill = 0, //二维码快递面单
        SystemCal = 1 //系统计算快递面单（传了优先取传的面单，不传则系统计算）
    }

    /// <summary>
    ///     打印类型
    /// </summary>
    internal enum EnumPrintType
    {
        /// <summary>
        /// Implicit values from 0, so order matters.
        /// </summary>
        PrintEx,
        PrintSaleOut,
        PrintShip
    }
}
