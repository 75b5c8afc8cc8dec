using DevExpress.XtraEditors.Controls;

namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 编辑控件的中文文字
    /// </summary>
    public class ChLocalizer : Localizer
    {
        public override string GetLocalizedString(StringId id)
        {
            return id == StringId.OK ? "确定" : base.GetLocalizedString(id);
        }
    }
}
