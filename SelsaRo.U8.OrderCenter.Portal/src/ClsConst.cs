/*
 * Holds shared string constants: the Chinese names of the order template and the refund template,
 * plus four EB code strings.
 */
using log4net;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.CommonCls;
using System.Linq.Expressions;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public class ClsConst
    {
        public const string ORDER_TEMPLATE = "订单模板";
        public const string REFUND_TEMPLATE = "退款单模板";
        public const string EB30 = "EB30";
        public const string EB07 = "EB07";
        public const string EB08 = "EB08";
        public const string EB31 = "EB31";
    }
}
