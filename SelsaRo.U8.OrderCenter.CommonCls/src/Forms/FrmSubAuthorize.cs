/*
 * Sends a shop id and a sub-account authorization code to the OMS doaction endpoint as an ec_shop
 * updatesubtoken action. Both boxes must be non-blank, and the code travels inside a nested
 * externalData map while the shop text goes in ids. The dialog closes with OK only on success;
 * otherwise it shows the server message and stays open for another try.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 店铺子账号授权：输入店铺及子账号授权码，更新店铺的子账号token（ec_shop updatesubtoken）
    /// </summary>
    public class FrmSubAuthorize : DevExpress.XtraEditors.XtraForm
    {
        private DevExpress.XtraEditors.LabelControl lblShop;
        private DevExpress.XtraEditors.LabelControl lblToken;
        private DevExpress.XtraEditors.TextEdit txtShop;
        private DevExpress.XtraEditors.TextEdit txtToken;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnCancel;

        public FrmSubAuthorize()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this.txtShop.Text.Trim() == "" || this.txtToken.Text.Trim() == "")
            {
                DevTips.ShowMsg("请输入店铺和授权码！", DevTips.MsgType.Warning);
                return;
            }
            // The code is wrapped in its own map so the server receives it as an externalData
            // object rather than as a top-level field.
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("subToken", this.txtToken.Text.Trim());
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_shop");
            dic.Add("action", "updatesubtoken");
            dic.Add("ids", this.txtShop.Text.Trim());
            dic.Add("externalData", externalData);
            string result = HttpHelper.HttpHelper.OMSPostReturnJson("", "/billoperation/doaction", dic);
            // Success is decided by the reply text containing 200 anywhere, and any other reply is
            // parsed as JSON for its message field.
            if (result.Contains("200"))
            {
                DevTips.ShowMsg("授权成功", DevTips.MsgType.Information);
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                DevTips.ShowMsg("授权失败：" + (string)JObject.Parse(result)["message"], DevTips.MsgType.Error);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblShop = new DevExpress.XtraEditors.LabelControl();
            this.lblToken = new DevExpress.XtraEditors.LabelControl();
            this.txtShop = new DevExpress.XtraEditors.TextEdit();
            this.txtToken = new DevExpress.XtraEditors.TextEdit();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();
            // 
            // lblShop
            // 
            this.lblShop.Location = new System.Drawing.Point(16, 22);
            this.lblShop.Name = "lblShop";
            this.lblShop.Size = new System.Drawing.Size(80, 20);
            this.lblShop.Text = "店铺";
            // 
            // lblToken
            // 
            this.lblToken.Location = new System.Drawing.Point(16, 56);
            this.lblToken.Name = "lblToken";
            this.lblToken.Size = new System.Drawing.Size(80, 20);
            this.lblToken.Text = "子账号授权码";
            // 
            // txtShop
            // 
            this.txtShop.Location = new System.Drawing.Point(100, 20);
            this.txtShop.Name = "txtShop";
            this.txtShop.Size = new System.Drawing.Size(276, 22);
            this.txtShop.TabIndex = 0;
            // 
            // txtToken
            // 
            this.txtToken.Location = new System.Drawing.Point(100, 54);
            this.txtToken.Name = "txtToken";
            this.txtToken.Size = new System.Drawing.Size(276, 22);
            this.txtToken.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(200, 94);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 28);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "授权";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(296, 94);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 28);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FrmSubAuthorize
            // 
            this.ClientSize = new System.Drawing.Size(392, 136);
            this.Controls.Add(this.lblShop);
            this.Controls.Add(this.lblToken);
            this.Controls.Add(this.txtShop);
            this.Controls.Add(this.txtToken);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmSubAuthorize";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "子账号授权";
            this.ResumeLayout(false);
        }
    }
}
