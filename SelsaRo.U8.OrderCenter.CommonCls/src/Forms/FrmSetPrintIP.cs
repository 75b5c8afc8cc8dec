/*
 * Lets the user edit the IP address kept in PrintController.PrintIP. The dialog opens showing the
 * current value and writes the trimmed entry back only when it is non-blank and confirmed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 设置打印组件所在电脑的IP（默认本机）
    /// </summary>
    public class FrmSetPrintIP : DevExpress.XtraEditors.XtraForm
    {

        private DevExpress.XtraEditors.LabelControl lblInput;
        private DevExpress.XtraEditors.TextEdit txtInput;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnCancel;

        public FrmSetPrintIP()
        {
            InitializeComponent();
            // Prefills the box so that confirming without edits keeps the current address.
            this.txtInput.Text = PrintController.PrintIP;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Whitespace-only input counts as empty, so the dialog stays open and the stored
            // address is left as it was.
            if (this.txtInput.Text.Trim() == "")
            {
                DevTips.ShowMsg("请输入IP！", DevTips.MsgType.Warning);
                return;
            }
            PrintController.PrintIP = this.txtInput.Text.Trim();
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblInput = new DevExpress.XtraEditors.LabelControl();
            this.txtInput = new DevExpress.XtraEditors.TextEdit();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();
            // 
            // lblInput
            // 
            this.lblInput.Location = new System.Drawing.Point(16, 14);
            this.lblInput.Name = "lblInput";
            this.lblInput.Size = new System.Drawing.Size(360, 20);
            this.lblInput.Text = "打印组件所在电脑的IP";
            // 
            // txtInput
            // 
            this.txtInput.Location = new System.Drawing.Point(16, 38);
            this.txtInput.Name = "txtInput";
            this.txtInput.Size = new System.Drawing.Size(360, 22);
            this.txtInput.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(200, 70);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 28);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "确定";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(296, 70);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 28);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FrmSetPrintIP
            // 
            this.ClientSize = new System.Drawing.Size(392, 110);
            this.Controls.Add(this.lblInput);
            this.Controls.Add(this.txtInput);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmSetPrintIP";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "设置打印IP";
            this.ResumeLayout(false);
        }
    }
}
