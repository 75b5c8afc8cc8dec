using DevExpress.XtraGrid.Localization;

namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 表格的中文文字
    /// </summary>
    public class ChGridLocalizer : GridLocalizer
    {
    }
}
