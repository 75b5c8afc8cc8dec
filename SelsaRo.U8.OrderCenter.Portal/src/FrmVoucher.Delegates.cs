/*
 * Declares three delegate types nested in FrmVoucher: one takes an id, one carries JSON save
 * details, and one passes head and body tables.
 */
namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmVoucher : DevExpress.XtraEditors.XtraForm
    {
        public delegate void SaveColRefresfVoucher(string id);

        public delegate void SaveJson(string jsondata, bool bclosed, string id, string pubts, string pageName, string action);

        public delegate void TradeRefTradeDataHandle(System.Data.DataTable dtHead, System.Data.DataTable dtBody);
    }
}
