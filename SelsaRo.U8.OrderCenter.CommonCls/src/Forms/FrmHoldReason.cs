/*
 * A modal dialog for choosing or typing a reason for an operation named by bFlag. On Load it fills
 * the combo box from a reason-list service; OK accepts any non-blank text, whether picked or
 * typed, stores it in Result and sets bclosed. bFlag must be set before the form is shown, because
 * Load uses it for both the label and the title.
 */
using System;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SelsaRo.U8.OrderCenter.CommonCls.Model;

namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 挂起原因：从服务取挂起原因列表（可另外输入），确定后bclosed为true，Result为所选原因
    /// </summary>
    public class FrmHoldReason : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// 服务地址
        /// </summary>
        public string oriUrl { get; set; }
        /// <summary>
        /// 操作名称（如“挂起”）
        /// </summary>
        public string bFlag { get; set; }
        /// <summary>
        /// 是否确定
        /// </summary>
        public bool bclosed { get; private set; }
        /// <summary>
        /// Holds a value only after a successful OK.
        /// </summary>
        public string Result { get; private set; }

        private DevExpress.XtraEditors.LabelControl lblReason;
        private DevExpress.XtraEditors.ComboBoxEdit cmbReason;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnCancel;

        public FrmHoldReason()
        {
            InitializeComponent();
        }

        private void FrmHoldReason_Load(object sender, EventArgs e)
        {
            // An unset bFlag leaves the label and title as just "原因".
            this.lblReason.Text = bFlag + "原因";
            this.Text = bFlag + "原因";
            try
            {
                // 取挂起原因：path 4
                string strRo = HttpHelper.HttpHelper.GetTradeReasonList("getreason", "4");
                // Success is judged by the response text containing "200" anywhere. If it does
                // not, the list stays empty and the user can still type a reason.
                if (strRo.Contains("200"))
                {
                    // "data" holds a JSON array as a string. Wrapping it as {"holdReason": ...}
                    // lets it deserialize into HoldReasonRoot; for example, [{"reason":"缺货"}] adds
                    // the item 缺货.
                    string data = (string)JObject.Parse(strRo)["data"];
                    HoldReasonRoot root = JsonConvert.DeserializeObject<HoldReasonRoot>("{\"holdReason\":" + data + "}");
                    foreach (Reason item in root.holdReason)
                    {
                        this.cmbReason.Properties.Items.Add(item.reason);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure only warns, and the dialog remains usable for typed input.
                DevTips.ShowMsg("获取" + bFlag + "原因失败：" + ex.Message, DevTips.MsgType.Warning);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this.cmbReason.Text.Trim() == "")
            {
                DevTips.ShowMsg("请选择或输入" + bFlag + "原因！", DevTips.MsgType.Warning);
                return;
            }
            // Taken from the combo text rather than the selected item, so free text is accepted.
            this.Result = this.cmbReason.Text.Trim();
            this.bclosed = true;
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblReason = new DevExpress.XtraEditors.LabelControl();
            this.cmbReason = new DevExpress.XtraEditors.ComboBoxEdit();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();
            // 
            // lblReason
            // 
            this.lblReason.Location = new System.Drawing.Point(16, 22);
            this.lblReason.Name = "lblReason";
            this.lblReason.Size = new System.Drawing.Size(80, 20);
            // 
            // cmbReason
            // 
            this.cmbReason.Location = new System.Drawing.Point(100, 20);
            this.cmbReason.Name = "cmbReason";
            this.cmbReason.Size = new System.Drawing.Size(260, 22);
            this.cmbReason.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(184, 60);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 28);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "确定";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(280, 60);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 28);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FrmHoldReason
            // 
            this.ClientSize = new System.Drawing.Size(376, 102);
            this.Controls.Add(this.lblReason);
            this.Controls.Add(this.cmbReason);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmHoldReason";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.FrmHoldReason_Load);
            this.ResumeLayout(false);
        }
    }
}
