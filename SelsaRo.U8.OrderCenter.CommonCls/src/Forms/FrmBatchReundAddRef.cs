/*
 * A modal dialog that collects trade numbers typed into a memo box and reduces them to a distinct,
 * trimmed list. On OK the list is joined with commas and passed to subscribers of
 * excuteRefundBatchAddRefEvent. DialogResult is set before the event is raised, so when the form
 * is shown modally it closes only after the handlers return.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 按交易编号批量新增退换货单：每行（或逗号分隔）一个交易编号，确定时经excuteRefundBatchAddRefEvent返回以逗号连接的交易编号
    /// </summary>
    public class FrmBatchReundAddRef : DevExpress.XtraEditors.XtraForm
    {
        public delegate void ExcuteRefundBatchAddRefHandle(string jsonStr, Dictionary<string, object> Dics);
        public event ExcuteRefundBatchAddRefHandle excuteRefundBatchAddRefEvent;

        private DevExpress.XtraEditors.LabelControl lblInput;
        private DevExpress.XtraEditors.MemoEdit txtInput;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnCancel;

        public FrmBatchReundAddRef()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            List<string> tids = new List<string>();
            // Splits on CR, LF, the ASCII comma and the full-width comma, so "A1\r\nA2，A1" becomes
            // A1 and A2, and the repeated A1 is dropped.
            foreach (string tid in this.txtInput.Text.Split(new char[] { '\r', '\n', ',', '，' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (tid.Trim() != "" && !tids.Contains(tid.Trim()))
                {
                    tids.Add(tid.Trim());
                }
            }
            // If nothing is left after filtering, a warning is shown and the dialog stays open
            // without raising the event.
            if (tids.Count == 0)
            {
                DevTips.ShowMsg("请输入交易编号！", DevTips.MsgType.Warning);
                return;
            }
            this.DialogResult = DialogResult.OK;
            // The dictionary argument is always passed empty from this form.
            excuteRefundBatchAddRefEvent?.Invoke(string.Join(",", tids.ToArray()), new Dictionary<string, object>());
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel closes without setting DialogResult and without raising the event.
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblInput = new DevExpress.XtraEditors.LabelControl();
            this.txtInput = new DevExpress.XtraEditors.MemoEdit();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();
            // 
            // lblInput
            // 
            this.lblInput.Location = new System.Drawing.Point(16, 14);
            this.lblInput.Name = "lblInput";
            this.lblInput.Size = new System.Drawing.Size(360, 20);
            this.lblInput.Text = "交易编号（每行一个）";
            // 
            // txtInput
            // 
            this.txtInput.Location = new System.Drawing.Point(16, 38);
            this.txtInput.Name = "txtInput";
            this.txtInput.Size = new System.Drawing.Size(360, 160);
            this.txtInput.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(200, 206);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 28);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "确定";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(296, 206);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 28);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FrmBatchReundAddRef
            // 
            this.ClientSize = new System.Drawing.Size(392, 246);
            this.Controls.Add(this.lblInput);
            this.Controls.Add(this.txtInput);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmBatchReundAddRef";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "批量新增退换货单";
            this.ResumeLayout(false);
        }
    }
}
