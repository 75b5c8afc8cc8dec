/*
 * Collects a required refusal message for one refund and raises EventFrmSaveReturnParams with a
 * dictionary holding it under refuse_message. The refund row only supplies the tid shown in the
 * label.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;

namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 拒绝退款：输入拒绝说明，保存时经EventFrmSaveReturnParams返回参数（refuse_message）
    /// </summary>
    public class FrmRefundRefuse : DevExpress.XtraEditors.XtraForm
    {
        public delegate void FrmSaveReturnParamsHandle(Dictionary<string, object> paramsDic);
        public event FrmSaveReturnParamsHandle EventFrmSaveReturnParams;

        private DevExpress.XtraEditors.LabelControl lblInput;
        private DevExpress.XtraEditors.MemoEdit txtInput;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnCancel;

        /// <param name="drRefund">所选退款单行</param>
        public FrmRefundRefuse(DataRow drRefund)
        {
            InitializeComponent();
            // Without a tid column the label keeps its default text. With tid 1001 it reads
            // "交易编号[1001]的拒绝退款说明".
            if (drRefund.Table.Columns.Contains("tid"))
            {
                this.lblInput.Text = "交易编号[" + drRefund["tid"] + "]的拒绝退款说明";
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // An empty or whitespace-only message shows a warning and keeps the dialog open, so
            // subscribers never receive a blank refuse_message.
            if (this.txtInput.Text.Trim() == "")
            {
                DevTips.ShowMsg("请输入拒绝说明！", DevTips.MsgType.Warning);
                return;
            }
            Dictionary<string, object> paramsDic = new Dictionary<string, object>();
            paramsDic.Add("refuse_message", this.txtInput.Text.Trim());
            // The event fires only after validation, and the result is already OK while
            // subscribers run.
            this.DialogResult = DialogResult.OK;
            EventFrmSaveReturnParams?.Invoke(paramsDic);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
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
            this.lblInput.Text = "拒绝退款说明";
            // 
            // txtInput
            // 
            this.txtInput.Location = new System.Drawing.Point(16, 38);
            this.txtInput.Name = "txtInput";
            this.txtInput.Size = new System.Drawing.Size(360, 80);
            this.txtInput.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(200, 126);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 28);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "确定";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(296, 126);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 28);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FrmRefundRefuse
            // 
            this.ClientSize = new System.Drawing.Size(392, 166);
            this.Controls.Add(this.lblInput);
            this.Controls.Add(this.txtInput);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmRefundRefuse";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "拒绝退款";
            this.ResumeLayout(false);
        }
    }
}
