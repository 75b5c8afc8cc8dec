/*
 * Plain data holder pairing a button's display text with its current and previous status values;
 * it has no logic.
 */
using DevExpress.XtraBars;
using SelsaRo.U8.OrderCenter.CommonCls;

namespace SelsaRo.U8.OrderCenter.Portal
{
    class CustomButton
    {
        /// <summary>
        /// 按钮状态
        /// </summary>
        public ButtonStatus Status { get; set; }

        public ButtonStatus OldStatus { get; set; }

        /// <summary>
        /// 按钮显示文字
        /// </summary>
        public string BtnText { get; set; }
    }
}
