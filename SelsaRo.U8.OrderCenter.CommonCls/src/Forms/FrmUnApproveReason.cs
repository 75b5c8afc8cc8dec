/*
 * Collects a required reason text plus three clear-status choices (ship, express, pickup) for an
 * unapprove action. bclosed starts true and only a confirmed, non-blank reason flips it to false,
 * so every other way of closing counts as a cancel. Whenever the form closes it raises
 * eventFrmUnApproveReasonIsCancel with that flag, and callers read Result and the Clear properties
 * for the confirmed values.
 */
using System;
using System.Windows.Forms;

namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 弃审（解挂重审）原因：输入原因并选择要清除的发货、快递、拣货状态。
    /// 未确定就关闭时bclosed为true，并经eventFrmUnApproveReasonIsCancel通知取消
    /// </summary>
    public class FrmUnApproveReason : DevExpress.XtraEditors.XtraForm
    {
        public delegate void FrmUnApproveReasonIsCancelHandle(bool isCancel);
        public event FrmUnApproveReasonIsCancelHandle eventFrmUnApproveReasonIsCancel;

        /// <summary>
        /// 服务地址
        /// </summary>
        public string oriUrl { get; set; }
        /// <summary>
        /// 操作名称（如“挂起”“解挂”）
        /// </summary>
        public string bFlag { get; set; }
        /// <summary>
        /// 是否未确定就关闭
        /// </summary>
        public bool bclosed { get; private set; } = true;
        public string Result { get; private set; }
        /// <summary>
        /// These read the check boxes at the moment of access, not a copy taken at confirmation.
        /// </summary>
        public bool ClearShipStatus { get { return chkClearShip.Checked; } }
        public bool ClearExpressStatus { get { return chkClearExpress.Checked; } }
        public bool ClearPickupStatus { get { return chkClearPickup.Checked; } }

        private DevExpress.XtraEditors.LabelControl lblReason;
        private DevExpress.XtraEditors.MemoEdit txtReason;
        private DevExpress.XtraEditors.CheckEdit chkClearShip;
        private DevExpress.XtraEditors.CheckEdit chkClearExpress;
        private DevExpress.XtraEditors.CheckEdit chkClearPickup;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnCancel;

        public FrmUnApproveReason()
        {
            InitializeComponent();
        }

        /// <param name="showText">原因的标题</param>
        public FrmUnApproveReason(string showText) : this()
        {
            // The chained this() builds the controls first. The new label text also feeds the
            // empty-input warning, so showText 解挂原因 gives 请输入解挂原因！.
            this.lblReason.Text = showText;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this.txtReason.Text.Trim() == "")
            {
                DevTips.ShowMsg("请输入" + this.lblReason.Text + "！", DevTips.MsgType.Warning);
                return;
            }
            this.Result = this.txtReason.Text.Trim();
            this.bclosed = false;
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FrmUnApproveReason_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Passes true for a close by Cancel or the title bar, and false after a confirmed
            // reason.
            eventFrmUnApproveReasonIsCancel?.Invoke(bclosed);
        }

        private void InitializeComponent()
        {
            this.lblReason = new DevExpress.XtraEditors.LabelControl();
            this.txtReason = new DevExpress.XtraEditors.MemoEdit();
            this.chkClearShip = new DevExpress.XtraEditors.CheckEdit();
            this.chkClearExpress = new DevExpress.XtraEditors.CheckEdit();
            this.chkClearPickup = new DevExpress.XtraEditors.CheckEdit();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();
            // 
            // lblReason
            // 
            this.lblReason.Location = new System.Drawing.Point(16, 14);
            this.lblReason.Name = "lblReason";
            this.lblReason.Size = new System.Drawing.Size(200, 20);
            this.lblReason.Text = "弃审原因";
            // 
            // txtReason
            // 
            this.txtReason.Location = new System.Drawing.Point(16, 38);
            this.txtReason.Name = "txtReason";
            this.txtReason.Size = new System.Drawing.Size(360, 80);
            this.txtReason.TabIndex = 0;
            // 
            // chkClearShip
            // 
            this.chkClearShip.Location = new System.Drawing.Point(16, 126);
            this.chkClearShip.Name = "chkClearShip";
            this.chkClearShip.Size = new System.Drawing.Size(116, 22);
            this.chkClearShip.TabIndex = 1;
            this.chkClearShip.Text = "清除发货状态";
            // 
            // chkClearExpress
            // 
            this.chkClearExpress.Location = new System.Drawing.Point(136, 126);
            this.chkClearExpress.Name = "chkClearExpress";
            this.chkClearExpress.Size = new System.Drawing.Size(116, 22);
            this.chkClearExpress.TabIndex = 2;
            this.chkClearExpress.Text = "清除快递状态";
            // 
            // chkClearPickup
            // 
            this.chkClearPickup.Location = new System.Drawing.Point(256, 126);
            this.chkClearPickup.Name = "chkClearPickup";
            this.chkClearPickup.Size = new System.Drawing.Size(116, 22);
            this.chkClearPickup.TabIndex = 3;
            this.chkClearPickup.Text = "清除拣货状态";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(200, 158);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 28);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "确定";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(296, 158);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 28);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FrmUnApproveReason
            // 
            this.ClientSize = new System.Drawing.Size(392, 198);
            this.Controls.Add(this.lblReason);
            this.Controls.Add(this.txtReason);
            this.Controls.Add(this.chkClearShip);
            this.Controls.Add(this.chkClearExpress);
            this.Controls.Add(this.chkClearPickup);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmUnApproveReason";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "弃审";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmUnApproveReason_FormClosed);
            this.ResumeLayout(false);
        }
    }
}
