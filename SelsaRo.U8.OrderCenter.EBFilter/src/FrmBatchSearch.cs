/*
 * A dialog that collects a field choice and a pasted list of numbers for batch search, and hands
 * them back as a one-entry dictionary. The OK button closes the dialog only after GetConditions
 * yields at least one value.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace SelsaRo.U8.OrderCenter.EBFilter
{
    /// <summary>
    /// 批量查询：选择查询字段，每行录入一个单号
    /// </summary>
    public class FrmBatchSearch : XtraForm
    {
        public FrmBatchSearch() : this(null)
        {
        }

        /// <param name="batchSearchType">refund/refundjd/refundsource/refundsourcejd 为退款类单据</param>
        public FrmBatchSearch(string batchSearchType)
        {
            InitializeComponent();
            // The platform number is always the first item and, through SelectedIndex 0, the
            // default.
            cmbField.Properties.Items.Add(new ImageComboBoxItem("平台单号", "tid"));
            //退款类单据可按退款单号查询，其余按单据编号
            if (batchSearchType != null && batchSearchType.StartsWith("refund"))
            {
                // Any type that starts with refund, such as refundjd, adds refund_id. A null or
                // any other type adds code instead.
                cmbField.Properties.Items.Add(new ImageComboBoxItem("退款单号", "refund_id"));
            }
            else
            {
                cmbField.Properties.Items.Add(new ImageComboBoxItem("单据编号", "code"));
            }
            cmbField.SelectedIndex = 0;
        }

        /// <summary>
        /// 批量查询条件：键为字段名，值为去重后的单号列表
        /// </summary>
        public Dictionary<string, object> GetConditions()
        {
            List<string> values = new List<string>();
            // Values may be separated by line breaks, ASCII commas or full-width commas. They are
            // trimmed and duplicates are dropped in first-seen order, so "A, B\r\nA，C" gives [A,
            // B, C].
            foreach (string str in memoValues.Text.Split(new char[] { '\r', '\n', ',', '，' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string val = str.Trim();
                if (val != "" && !values.Contains(val))
                {
                    values.Add(val);
                }
            }
            Dictionary<string, object> dic = new Dictionary<string, object>();
            // The key is the selected item's value (tid, refund_id or code), not its caption.
            dic.Add(cmbField.EditValue.ToString(), values);
            return dic;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The list is rebuilt here rather than cached, and with no value the dialog stays
            // open.
            if (((List<string>)GetConditions()[cmbField.EditValue.ToString()]).Count == 0)
            {
                MessageBox.Show("请输入要查询的单号！", "批量查询");
                return;
            }
            // btnOk has no DialogResult of its own, so this assignment is what closes the modal
            // dialog once the check passes.
            this.DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.cmbField = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.memoValues = new DevExpress.XtraEditors.MemoEdit();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(12, 15);
            this.labelControl1.Size = new System.Drawing.Size(48, 14);
            this.labelControl1.Text = "查询字段";
            // 
            // cmbField
            // 
            this.cmbField.Location = new System.Drawing.Point(70, 12);
            this.cmbField.Size = new System.Drawing.Size(200, 20);
            this.cmbField.TabIndex = 0;
            // 
            // memoValues
            // 
            this.memoValues.Location = new System.Drawing.Point(12, 40);
            this.memoValues.Size = new System.Drawing.Size(258, 200);
            this.memoValues.TabIndex = 1;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(114, 250);
            this.btnOk.Size = new System.Drawing.Size(75, 25);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "查询";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(195, 250);
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "取消";
            // 
            // FrmBatchSearch
            // 
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(284, 287);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.cmbField);
            this.Controls.Add(this.memoValues);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmBatchSearch";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "批量查询";
            this.ResumeLayout(false);
        }

        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ImageComboBoxEdit cmbField;
        private DevExpress.XtraEditors.MemoEdit memoValues;
        private DevExpress.XtraEditors.SimpleButton btnOk;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
    }
}
