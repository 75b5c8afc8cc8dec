/*
 * Adds shared members to the main form: one MiniForm created when FrmMain's static fields
 * initialise, and a delegate type taking header and body tables.
 */
using System.Windows.Forms;
using System.Security.AccessControl;
using System.Data;
using System.Data.SqlClient;

using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.UserSkins;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;
using EvWinLocalization;
using System.Drawing.Printing;
using SelsaRo.U8.OrderCenter.CommonCls;
using log4net;
using DevExpress.XtraPrinting;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// 主窗体
    /// </summary>
    public partial class FrmMain : DevExpress.XtraEditors.XtraForm
    {
      
        /// <summary>
        /// Static, so every FrmMain instance and caller refers to this same MiniForm.
        /// </summary>
        public static MiniForm miniFrom = new MiniForm();

        public delegate void RefundRefTradeOkHandle(System.Data.DataTable dtHead, System.Data.DataTable dtBody);
    }
}
