namespace SelsaRo.U8.OrderCenter.EBFilter
{
    /// <summary>
    /// 单元格（参照）类型，数值与配置文件中 reftype 的取值一致（见 PubFuncFlt.ConvertToRefType）
    /// </summary>
    public enum CellRefType
    {
        None = -1,
        Text = 0,
        Refer = 1,
        Date = 2,
        Number = 3,
        Enum = 4,
        Time = 7,
        PopRefer = 11,
        DateTime = 21,
        CheckBox = 23,
        CheckCombo = 24,
        IntNumber,
        Int,
        /// <summary>
        /// 同 Refer（批改取参照结果的 id）
        /// </summary>
        Ref = Refer
    }
}
