// 替身(stand-in)：EvWinLocalization 库（不可得）。DXActive.Localization() 把 DevExpress 控件文字换成中文。
using DevExpress.XtraEditors.Controls;

namespace EvWinLocalization
{
    /// <summary>
    /// Sets the DevExpress localizer to one that translates only StringId.OK into Chinese; every
    /// other string keeps the base localizer's text.
    /// </summary>
    public static class DXActive
    {
        /// <summary>
        /// 启用中文的控件文字
        /// </summary>
        public static void Localization()
        {
            Localizer.Active = new ChsLocalizer();
        }

        private class ChsLocalizer : Localizer
        {
            public override string GetLocalizedString(StringId id)
            {
                return id == StringId.OK ? "确定" : base.GetLocalizedString(id);
            }
        }
    }
}
