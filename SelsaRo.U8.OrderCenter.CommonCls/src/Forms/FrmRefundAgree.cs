/*
 * Collects a free-text return note for one refund and hands it to subscribers as a dictionary
 * under the key "remark". The refund row is read only once, to show its tid in the label. No
 * emptiness check is made, so a blank note is sent as an empty string.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;

namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 同意退货：输入给买家的退货说明（退货地址等），保存时经EventFrmSaveBackParams返回参数（remark）
    /// </summary>
    public class FrmRefundAgree : DevExpress.XtraEditors.XtraForm
    {
        public delegate void FrmSaveBackParamsHandle(Dictionary<string, object> paramsDic);
        public event FrmSaveBackParamsHandle EventFrmSaveBackParams;

        private DevExpress.XtraEditors.LabelControl lblInput;
        private DevExpress.XtraEditors.MemoEdit txtInput;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnCancel;

        /// <param name="drRefund">所选退款单行</param>
        public FrmRefundAgree(DataRow drRefund)
        {
            InitializeComponent();
            // Without a tid column the label keeps its default text. With tid 1001 it reads
            // "交易编号[1001]的退货说明".
            if (drRefund.Table.Columns.Contains("tid"))
            {
                this.lblInput.Text = "交易编号[" + drRefund["tid"] + "]的退货说明";
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The note is trimmed, so surrounding spaces and line breaks typed into the memo are
            // dropped.
            Dictionary<string, object> paramsDic = new Dictionary<string, object>();
            paramsDic.Add("remark", this.txtInput.Text.Trim());
            this.DialogResult = DialogResult.OK;
            EventFrmSaveBackParams?.Invoke(paramsDic);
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
            this.lblInput.Text = "退货说明";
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
            // FrmRefundAgree
            // 
            this.ClientSize = new System.Drawing.Size(392, 166);
            this.Controls.Add(this.lblInput);
            this.Controls.Add(this.txtInput);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmRefundAgree";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "同意退货";
            this.ResumeLayout(false);
        }
    }
}
