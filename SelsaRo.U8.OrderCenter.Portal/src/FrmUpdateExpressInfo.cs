/*
 * Dialog for choosing an express company and a starting express number. The caller calls InitForm
 * with the current company and start number, may set isupdate, and then shows the form. Load fills
 * the controls from those fields and binds the reference picker. Picking a company updates
 * cNewExpressCoID and cNewcStartNo, and in update mode also ccompanycode and ccodesrc; typing in
 * the number box keeps cNewcStartNo in step. Confirm validates the input and sets isclose, so
 * after closing the caller can tell a confirmed dialog from a cancelled one and read the public
 * fields.
 */
using System;
using System.Data;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.RefCtrl;

namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// 更新物流信息
    /// </summary>
    public partial class FrmUpdateExpressInfo : DevExpress.XtraEditors.XtraForm
    {

        public FrmUpdateExpressInfo()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Must run before the form loads, because Load reads these fields. The new company id and
        /// start number start out equal to the old ones, so confirming without picking anything
        /// hands back the original values.
        /// </summary>
        public void InitForm(string tmpOriURL, string ctmpOldExpressCoName, string ctmpOldExpressCoID, string ctmpStartNo, string tmpori)
        {
            OriURL = tmpOriURL;
            cOldExpressCoName = ctmpOldExpressCoName;
            cOldExpressCoID = ctmpOldExpressCoID;
            this.cNewExpressCoID = this.cOldExpressCoID;
            cNewcStartNo = ctmpStartNo;
            this.cStartNo = ctmpStartNo;
            this.ori = tmpori;
        }
        private void FrmExpressTrackInfo_Load(object sender, EventArgs e)
        {
            // When isupdate is false the company picker is disabled and only the number can
            // change. Otherwise both branches treat ori alike: "0" enables the number box
            // prefilled with the old start number, and any other value disables and blanks it.
            if (!this.isupdate)
            {
                this.ebRefCtrl1.Enabled = false;
                if (this.ori == "0")
                {
                    this.BegiNExpressNumtxt.Enabled = true;
                    ebRefCtrl1.DisplayText = cOldExpressCoName;
                    BegiNExpressNumtxt.Text = this.cStartNo;
                }
                else
                {
                    this.BegiNExpressNumtxt.Enabled = false;
                    ebRefCtrl1.DisplayText = cOldExpressCoName;
                    BegiNExpressNumtxt.Text = "";
                }
            }
            else
            {
                if (this.ori == "0")
                {
                    this.BegiNExpressNumtxt.Enabled = true;
                    ebRefCtrl1.DisplayText = cOldExpressCoName;
                    BegiNExpressNumtxt.Text = this.cStartNo;
                }
                else
                {
                    this.BegiNExpressNumtxt.Enabled = false;
                    ebRefCtrl1.DisplayText = cOldExpressCoName;
                    BegiNExpressNumtxt.Text = "";
                }
            }

            // Binds the picker to the ref_express reference, the portal URL and the shared helper
            // after its display text has been set.
            ebRefCtrl1.RefId = "ref_express";
            ebRefCtrl1.SourceFrom = RefCtrl.DataSourceFrom.RefCtrlData;
            ebRefCtrl1.OriUrl = OriURL;
            ebRefCtrl1.m_Helper = PubFuncYH.helper;
        }

        /// <summary>
        /// Only the first row of the picker's result is read; a null or empty result leaves every
        /// field unchanged.
        /// </summary>
        private void ebRefCtrl1_DataSelected(object sender, EventArgs e)
        {
            DataTable selectSource = ebRefCtrl1.ResultData;
            if (selectSource != null && selectSource.Rows.Count > 0)
            {
                if (!isupdate)
                {
                    cNewExpressCoID = selectSource.Rows[0]["oid"].ToString();
                    cNewcStartNo = selectSource.Rows[0]["cstartexpresscode"].ToString();
                    // This local shadows the ccodesrc field, so outside update mode the field is
                    // not set here.
                    string ccodesrc = selectSource.Rows[0]["ccodesrc"].ToString();
                    // Codes 1, 2 and 3 disable the number box and clear the start number; any
                    // other code enables the box and fills it with the company's
                    // cstartexpresscode.
                    if (ccodesrc == "1" || ccodesrc == "2" || ccodesrc == "3")
                    {
                        BegiNExpressNumtxt.Enabled = false;
                        // Setting Text raises TextChanged, which copies the box into cNewcStartNo.
                        // The explicit assignment that follows leaves the value empty either way.
                        BegiNExpressNumtxt.Text = "";
                        cNewcStartNo = "";
                    }
                    else
                    {
                        BegiNExpressNumtxt.Enabled = true;
                        BegiNExpressNumtxt.Text = cNewcStartNo;
                    } 
                }
                else
                {
                    cNewExpressCoID = selectSource.Rows[0]["oid"].ToString();
                    cNewcStartNo = selectSource.Rows[0]["cstartexpresscode"].ToString();
                    this.ccompanycode = selectSource.Rows[0]["ccompanycode"].ToString();
                    this.ccodesrc = selectSource.Rows[0]["ccodesrc"].ToString();

                    this.ebRefCtrl1.DisplayText = selectSource.Rows[0]["cexpressconame"].ToString();

                    if (ccodesrc == "1" || ccodesrc == "2" || ccodesrc == "3")
                    {
                        BegiNExpressNumtxt.Enabled = false;
                        BegiNExpressNumtxt.Text = "";
                        cNewcStartNo = "";
                    }
                    else
                    {
                        // Any code other than 1, 2 or 3 is stored as "0"; e.g. a row with ccodesrc
                        // "4" leaves this field at "0".
                        this.ccodesrc = "0";
                        BegiNExpressNumtxt.Enabled = true;
                        BegiNExpressNumtxt.Text = cNewcStartNo;
                    }

                }
            }
        }

        private void ConfirmBtn_Click(object sender, EventArgs e)
        {
            // The start number is required only while its box is enabled. A company with code 1, 2
            // or 3, or an ori other than "0", therefore passes with an empty box.
            if (string.IsNullOrEmpty(ebRefCtrl1.DisplayText))
                MessageBox.Show("快递公司名称不能为空!");
            else if ((string.IsNullOrEmpty(BegiNExpressNumtxt.Text)) && BegiNExpressNumtxt.Enabled == true)
                MessageBox.Show("起始单号不能为空!");
            else
            {
                // isclose is set only here. It stays false when the dialog is closed by Cancel or
                // by the window's close button.
                isclose = true;
                this.Close();
            }
        }

        private void CancelBtn_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Keeps cNewcStartNo equal to whatever the box shows, including text set by code.
        /// </summary>
        private void BegiNExpressNumtxt_TextChanged(object sender, EventArgs e)
        {
            this.cNewcStartNo = BegiNExpressNumtxt.Text;
        }
    }
}
