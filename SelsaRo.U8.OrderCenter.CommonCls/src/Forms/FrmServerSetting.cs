/*
 * Edits two URLs stored as value attributes of elements in an XML config file at strFilePath. On
 * load it reads both elements into text boxes, switching captions to English when langid is en-us.
 * On confirm it reloads the file from disk, writes both values, creates any missing elements along
 * each path, and saves over the file. strFilePath must be set before the form is shown, because
 * Load opens it.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace SelsaRo.U8.OrderCenter.CommonCls.CommonMethod
{
    /// <summary>
    /// 服务器设置：修改EBSpusConfig.xml（strFilePath）中的应用服务器地址loginsetting/clienturl和升级服务地址othersetting/ussurl
    /// </summary>
    public class FrmServerSetting : DevExpress.XtraEditors.XtraForm
    {
        private const string ClientUrlPath = "/configuration/EBServerCSC/loginsetting/clienturl";
        private const string UssUrlPath = "/configuration/EBServerCSC/othersetting/ussurl";

        /// <summary>
        /// 配置文件全路径
        /// </summary>
        public string strFilePath { get; set; }
        /// <summary>
        /// 界面语言（zh、zh-tw、en-us）
        /// </summary>
        public string langid { get; set; }

        private DevExpress.XtraEditors.LabelControl lblClientUrl;
        private DevExpress.XtraEditors.LabelControl lblUssUrl;
        private DevExpress.XtraEditors.TextEdit txtClientUrl;
        private DevExpress.XtraEditors.TextEdit txtUssUrl;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnCancel;

        public FrmServerSetting()
        {
            InitializeComponent();
        }

        private void FrmServerSetting_Load(object sender, EventArgs e)
        {
            // Only en-us changes the captions. Any other langid, including zh-tw, keeps the
            // Chinese text set in InitializeComponent.
            if (langid == "en-us")
            {
                this.Text = "Server Setting";
                this.lblClientUrl.Text = "Server URL";
                this.lblUssUrl.Text = "Update URL";
                this.btnOK.Text = "OK";
                this.btnCancel.Text = "Cancel";
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(strFilePath);
            this.txtClientUrl.Text = GetValue(doc, ClientUrlPath);
            this.txtUssUrl.Text = GetValue(doc, UssUrlPath);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            XmlDocument doc = new XmlDocument();
            // The file is reloaded instead of reusing the copy read on load, so changes made to it
            // since then are kept apart from these two attributes.
            doc.Load(strFilePath);
            SetValue(doc, ClientUrlPath, this.txtClientUrl.Text.Trim());
            SetValue(doc, UssUrlPath, this.txtUssUrl.Text.Trim());
            doc.Save(strFilePath);
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// A missing element gives "". An element without a value attribute also gives "", because
        /// GetAttribute returns an empty string.
        /// </summary>
        private static string GetValue(XmlDocument doc, string xpath)
        {
            XmlElement node = doc.SelectSingleNode(xpath) as XmlElement;
            return node == null ? "" : node.GetAttribute("value");
        }

        /// <summary>
        /// 节点不存在时按路径逐级创建
        /// </summary>
        private static void SetValue(XmlDocument doc, string xpath, string value)
        {
            // Walks the path from the document node. The clienturl path splits into configuration,
            // EBServerCSC, loginsetting and clienturl. At each step the first child with that name
            // is taken, or a new element is appended. So a file lacking loginsetting gains
            // loginsetting and clienturl under the existing EBServerCSC.
            XmlNode node = doc;
            foreach (string name in xpath.Trim('/').Split('/'))
            {
                // A bare name is a relative XPath that matches child elements only, so deeper
                // elements with the same name are never picked.
                XmlNode child = node.SelectSingleNode(name);
                if (child == null)
                {
                    child = node.AppendChild(doc.CreateElement(name));
                }
                node = child;
            }
            ((XmlElement)node).SetAttribute("value", value);
        }

        private void InitializeComponent()
        {
            this.lblClientUrl = new DevExpress.XtraEditors.LabelControl();
            this.lblUssUrl = new DevExpress.XtraEditors.LabelControl();
            this.txtClientUrl = new DevExpress.XtraEditors.TextEdit();
            this.txtUssUrl = new DevExpress.XtraEditors.TextEdit();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();
            // 
            // lblClientUrl
            // 
            this.lblClientUrl.Location = new System.Drawing.Point(16, 22);
            this.lblClientUrl.Name = "lblClientUrl";
            this.lblClientUrl.Size = new System.Drawing.Size(90, 20);
            this.lblClientUrl.Text = "应用服务器地址";
            // 
            // lblUssUrl
            // 
            this.lblUssUrl.Location = new System.Drawing.Point(16, 58);
            this.lblUssUrl.Name = "lblUssUrl";
            this.lblUssUrl.Size = new System.Drawing.Size(90, 20);
            this.lblUssUrl.Text = "升级服务地址";
            // 
            // txtClientUrl
            // 
            this.txtClientUrl.Location = new System.Drawing.Point(112, 20);
            this.txtClientUrl.Name = "txtClientUrl";
            this.txtClientUrl.Size = new System.Drawing.Size(300, 22);
            this.txtClientUrl.TabIndex = 0;
            // 
            // txtUssUrl
            // 
            this.txtUssUrl.Location = new System.Drawing.Point(112, 56);
            this.txtUssUrl.Name = "txtUssUrl";
            this.txtUssUrl.Size = new System.Drawing.Size(300, 22);
            this.txtUssUrl.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(236, 96);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 28);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "确定";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(332, 96);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 28);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FrmServerSetting
            // 
            this.ClientSize = new System.Drawing.Size(428, 138);
            this.Controls.Add(this.lblClientUrl);
            this.Controls.Add(this.lblUssUrl);
            this.Controls.Add(this.txtClientUrl);
            this.Controls.Add(this.txtUssUrl);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmServerSetting";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "服务器设置";
            this.Load += new System.EventHandler(this.FrmServerSetting_Load);
            this.ResumeLayout(false);
        }
    }
}
