using System;
using System.Windows.Forms;

namespace SelsaRo.U8.OrderCenter.WS
{
    /// <summary>
    /// 显示订单中心的网页（地址已带token），可弹出或放在门户的页签中
    /// </summary>
    public class FrmWeb : DevExpress.XtraEditors.XtraForm
    {
        private string url;
        private System.Windows.Forms.WebBrowser webBrowser1;

        /// <param name="frmName">窗口标题</param>
        /// <param name="url">网页地址</param>
        public FrmWeb(string frmName, string url, int width, int height)
        {
            InitializeComponent();
            this.Text = frmName;
            this.url = url;
            if (width > 0 && height > 0)
            {
                this.Size = new System.Drawing.Size(width, height);
            }
        }

        private void FrmWeb_Load(object sender, EventArgs e)
        {
            this.webBrowser1.Navigate(url);
        }

        private void InitializeComponent()
        {
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.ScriptErrorsSuppressed = true;
            // 
            // FrmWeb
            // 
            this.ClientSize = new System.Drawing.Size(1000, 700);
            this.Controls.Add(this.webBrowser1);
            this.Name = "FrmWeb";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.FrmWeb_Load);
            this.ResumeLayout(false);
        }
    }
}
