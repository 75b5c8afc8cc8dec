using SelsaRo.U8.OrderCenter.CommonCls;
namespace SelsaRo.U8.OrderCenter.Portal
{
    partial class FrmExpressTrack
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        string _autoId;

        public FrmExpressTrack(TrackResult trackResult)
        {
            this.InitializeComponent();
            LogisticsTracking ctl = new LogisticsTracking(trackResult);
            ctl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Controls.Add(ctl);
        }
        long _cshopid = 0;
        public long cshopid { get { return _cshopid; } set { _cshopid = value; } }
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FrmExpressTrack
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1084, 604);
            this.Name = "FrmExpressTrack";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "物流跟踪";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
