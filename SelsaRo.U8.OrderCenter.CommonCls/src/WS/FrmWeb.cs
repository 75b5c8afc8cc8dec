/*
 * A form that shows a web page. On .NET it navigates an embedded WebBrowser. Under Mono it
 * replaces the browser with a read-only text box holding the page's text, which PageText downloads
 * and strips of markup.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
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
            // Both sizes must be positive; otherwise the 1000 by 700 client size set in
            // InitializeComponent stays.
            if (width > 0 && height > 0)
            {
                this.Size = new System.Drawing.Size(width, height);
            }
        }

        private void FrmWeb_Load(object sender, EventArgs e)
        {
            // Mono is detected by whether the Mono.Runtime type can be found.
            if (Type.GetType("Mono.Runtime") == null)
            {
                this.webBrowser1.Navigate(url);
                return;
            }
            // Mono 的 WebBrowser 没有浏览器内核：取回网页，显示其中的文字
            TextBox txtPage = new TextBox();
            txtPage.Multiline = true;
            txtPage.ReadOnly = true;
            txtPage.ScrollBars = ScrollBars.Both;
            txtPage.Dock = DockStyle.Fill;
            this.Controls.Remove(this.webBrowser1);
            this.Controls.Add(txtPage);
            // The download runs on the UI thread during Load, so the form can block for up to the
            // 30-second timeout.
            txtPage.Text = PageText(url);
        }

        /// <summary>
        /// 网页的文字：块级标签换行，其余标签去掉；取不到时为错误信息
        /// </summary>
        private static string PageText(string address)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(address);
                request.Timeout = 30000;
                string html;
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    // The body is decoded as UTF-8, whatever charset the server declares.
                    html = reader.ReadToEnd();
                }
                // Worked example: "<title>A</title><p>B &amp; C</p>" first gets line breaks around
                // A and before B. Next the remaining tags are dropped and entities decoded.
                // Finally trimming and collapsing the breaks give "A\r\nB & C".
                string text = Regex.Replace(html, @"<(br|p|h\d|div|tr|li|title)\b[^>]*>|</(title|h\d)>", "\r\n", RegexOptions.IgnoreCase);
                text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]+>", ""));
                return Regex.Replace(text.Trim(), @"(\r\n\s*)+", "\r\n");
            }
            catch (Exception ex)
            {
                // Any failure, including a timeout, comes back as text shown in the box instead of
                // an exception.
                return "网页打不开：" + ex.Message;
            }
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
