namespace SelsaRo.U8.OrderCenter.CommonCls.Enum
{
    /// <summary>
    /// 云打印组件类型
    /// </summary>
    public enum EnumExpressPrint
    {
        /// <summary>
        /// 菜鸟
        /// </summary>
        CaiNiao,
        /// <summary>
        /// 拼多多
        /// </summary>
        PinDuoDuo,
        PrinoVikYun
    }
}
