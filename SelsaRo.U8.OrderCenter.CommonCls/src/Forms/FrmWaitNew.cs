/*
 * Shows a caption, a description and a marquee bar while work runs, and SetFrmWaitValue replaces
 * both texts.
 */
using System.Windows.Forms;

namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 处理中的等待提示窗口：调用方用SetFrmWaitValue设置标题和说明，处理完后关闭
    /// </summary>
    public class FrmWaitNew : DevExpress.XtraEditors.XtraForm
    {
        private DevExpress.XtraEditors.LabelControl lblCaption;
        private DevExpress.XtraEditors.LabelControl lblDescription;
        private System.Windows.Forms.ProgressBar progressBar1;

        public FrmWaitNew()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 设置等待窗口的标题和说明
        /// </summary>
        public void SetFrmWaitValue(string caption, string description)
        {
            this.lblCaption.Text = caption;
            this.lblDescription.Text = description;
        }

        /// <summary>
        /// ControlBox is off and the form has no button, so the caller has to close it.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblCaption = new DevExpress.XtraEditors.LabelControl();
            this.lblDescription = new DevExpress.XtraEditors.LabelControl();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // lblCaption
            // 
            this.lblCaption.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Bold);
            this.lblCaption.Location = new System.Drawing.Point(20, 14);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(260, 22);
            this.lblCaption.Text = "请稍候";
            // 
            // lblDescription
            // 
            this.lblDescription.Location = new System.Drawing.Point(20, 40);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(260, 20);
            this.lblDescription.Text = "正在处理 ...";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(20, 66);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(260, 14);
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // FrmWaitNew
            // 
            this.ClientSize = new System.Drawing.Size(300, 96);
            this.ControlBox = false;
            this.Controls.Add(this.lblCaption);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.progressBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "FrmWaitNew";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "请稍候";
            this.ResumeLayout(false);
        }
    }
}
