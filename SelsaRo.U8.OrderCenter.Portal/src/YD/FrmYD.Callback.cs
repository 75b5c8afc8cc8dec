/*
 * Adds to the partial form FrmYD a nested delegate type that fits any method taking no arguments
 * and returning nothing.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using Newtonsoft.Json;
using System.Speech.Synthesis;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.Portal;
using WaitForm_SetDescription;
using SelsaRo.U8.OrderCenter.CommonCls;

namespace SelsaRo.U8.OrderCenter.Portal.YD
{
    public partial class FrmYD : XtraForm
    {
        /// <summary>
        /// Being nested and public, code outside the form refers to it as FrmYD.callbackDelegate.
        /// </summary>
        public delegate void callbackDelegate();

    }
}
