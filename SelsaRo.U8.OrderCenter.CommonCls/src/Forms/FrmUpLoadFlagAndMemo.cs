/*
 * Uploads a seller flag and a seller memo for the selected trade orders through the OMS doaction
 * endpoint as an ec_tradeorder remarksUpload action. The caller must set ids and idPubts before
 * confirming, and they are passed unchanged as ids and partParam. After the call, whether it
 * succeeded or not, the form raises eventRefreshDataHandl and closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 上传旗帜和卖家备注：对所选订单（ids、idPubts）提交remarksUpload，完成后经eventRefreshDataHandl通知刷新列表
    /// </summary>
    public class FrmUpLoadFlagAndMemo : DevExpress.XtraEditors.XtraForm
    {
        public delegate void RefreshDataHandle();
        public event RefreshDataHandle eventRefreshDataHandl;

        /// <summary>
        /// 订单id，逗号隔开
        /// </summary>
        public string ids { get; set; }
        /// <summary>
        /// 订单id与pubts
        /// </summary>
        public Dictionary<string, string> idPubts { get; set; }

        private DevExpress.XtraEditors.LabelControl lblFlag;
        private DevExpress.XtraEditors.LabelControl lblMemo;
        private DevExpress.XtraEditors.ComboBoxEdit cmbFlag;
        private DevExpress.XtraEditors.MemoEdit txtMemo;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnCancel;

        public FrmUpLoadFlagAndMemo()
        {
            InitializeComponent();
            // Item order must match the flag codes because the selected index itself is sent, and
            // the default index 0 means no flag.
            this.cmbFlag.Properties.Items.AddRange(new object[] { "0-无", "1-红", "2-黄", "3-绿", "4-蓝", "5-紫" });
            this.cmbFlag.SelectedIndex = 0;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            // Picking 3-绿 gives SelectedIndex 3 and sends the string 3.
            externalData.Add("seller_flag", this.cmbFlag.SelectedIndex.ToString());
            // The memo is not checked, so an empty memo is uploaded as an empty string.
            externalData.Add("seller_memo", this.txtMemo.Text.Trim());
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", "remarksUpload");
            dic.Add("ids", ids);
            dic.Add("externalData", externalData);
            dic.Add("partParam", idPubts);
            string result = HttpHelper.HttpHelper.OMSPostReturnJson("", "/billoperation/doaction", dic);
            // A reply containing 200 anywhere is treated as success; otherwise the JSON message
            // field is shown.
            if (result.Contains("200"))
            {
                DevTips.ShowMsg("上传成功", DevTips.MsgType.Information);
            }
            else
            {
                DevTips.ShowMsg("上传失败：" + (string)JObject.Parse(result)["message"], DevTips.MsgType.Error);
            }
            eventRefreshDataHandl?.Invoke();
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblFlag = new DevExpress.XtraEditors.LabelControl();
            this.lblMemo = new DevExpress.XtraEditors.LabelControl();
            this.cmbFlag = new DevExpress.XtraEditors.ComboBoxEdit();
            this.txtMemo = new DevExpress.XtraEditors.MemoEdit();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();
            // 
            // lblFlag
            // 
            this.lblFlag.Location = new System.Drawing.Point(16, 22);
            this.lblFlag.Name = "lblFlag";
            this.lblFlag.Size = new System.Drawing.Size(60, 20);
            this.lblFlag.Text = "旗帜";
            // 
            // lblMemo
            // 
            this.lblMemo.Location = new System.Drawing.Point(16, 56);
            this.lblMemo.Name = "lblMemo";
            this.lblMemo.Size = new System.Drawing.Size(60, 20);
            this.lblMemo.Text = "卖家备注";
            // 
            // cmbFlag
            // 
            this.cmbFlag.Location = new System.Drawing.Point(84, 20);
            this.cmbFlag.Name = "cmbFlag";
            this.cmbFlag.Size = new System.Drawing.Size(292, 22);
            this.cmbFlag.TabIndex = 0;
            // 
            // txtMemo
            // 
            this.txtMemo.Location = new System.Drawing.Point(84, 54);
            this.txtMemo.Name = "txtMemo";
            this.txtMemo.Size = new System.Drawing.Size(292, 80);
            this.txtMemo.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(200, 146);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 28);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "上传";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(296, 146);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 28);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FrmUpLoadFlagAndMemo
            // 
            this.ClientSize = new System.Drawing.Size(392, 188);
            this.Controls.Add(this.lblFlag);
            this.Controls.Add(this.lblMemo);
            this.Controls.Add(this.cmbFlag);
            this.Controls.Add(this.txtMemo);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmUpLoadFlagAndMemo";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "上传旗帜和备注";
            this.ResumeLayout(false);
        }
    }
}
