/*
 * Lets the user pick an Excel workbook, reads it into a DataSet, and posts its first table as
 * JSON, together with SessionKey, to trade/Import through m_Helper. strUrl, SessionKey and
 * m_Helper must be set before Import is clicked, because btnImport_Click uses them. After the form
 * closes, bclosed says an import was attempted, and errMsg is empty on success or holds the
 * failure text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Newtonsoft.Json;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.ReturnJsonResult;

namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// 导入：选择Excel文件，读出第一个工作表，提交到服务端导入单据
    /// </summary>
    public class Import : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Base address passed to m_Helper.post along with the relative path trade/Import.
        /// </summary>
        public string strUrl { get; set; }
        public string SessionKey { get; set; }
        public HttpHelper.HttpHelper m_Helper { get; set; }
        /// <summary>
        /// 已执行导入后关闭
        /// </summary>
        public bool bclosed { get; set; }
        /// <summary>
        /// 导入失败的信息（含服务端返回的HTTP状态码）
        /// </summary>
        public string errMsg { get; set; }

        private DevExpress.XtraEditors.TextEdit txtFile;
        private DevExpress.XtraEditors.SimpleButton btnBrowse;
        private DevExpress.XtraEditors.SimpleButton btnImport;

        public Import()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.txtFile = new DevExpress.XtraEditors.TextEdit();
            this.btnBrowse = new DevExpress.XtraEditors.SimpleButton();
            this.btnImport = new DevExpress.XtraEditors.SimpleButton();
            this.txtFile.SetBounds(12, 16, 330, 22);
            this.btnBrowse.SetBounds(350, 15, 60, 24);
            this.btnBrowse.Text = "浏览";
            this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
            this.btnImport.SetBounds(350, 50, 60, 24);
            this.btnImport.Text = "导入";
            this.btnImport.Click += new EventHandler(this.btnImport_Click);
            this.ClientSize = new System.Drawing.Size(424, 88);
            this.Controls.Add(this.txtFile);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.btnImport);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "导入";
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Excel文件|*.xls;*.xlsx";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                txtFile.Text = dlg.FileName;
            }
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            string strMsg;
            DataSet ds = DealExcel.ExcelToDataSet(txtFile.Text, out strMsg);
            // A null DataSet, or one with no tables, stops here with strMsg shown; the form stays
            // open and bclosed is left unchanged.
            if (ds == null || ds.Tables.Count == 0)
            {
                MessageBox.Show("读取Excel失败：" + strMsg);
                return;
            }
            //第一行是列标题
            DealExcel.convertData(ds.Tables[0]);
            try
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("SessionKey", SessionKey);
                param.Add("Data", JsonConvert.SerializeObject(ds.Tables[0]));
                JsonResult<string> result = ParseTools.Parsemsg<string>(m_Helper.post(strUrl, "trade/Import", param));
                // Only code 1 counts as success and clears errMsg; any other code keeps the
                // server's msg.
                errMsg = result.code == 1 ? "" : result.msg;
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when there is one, so a wrapped error
                // shows its own text.
                errMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
            }
            // Set on the success and failure paths alike, so bclosed only says an attempt was
            // made; errMsg tells which.
            bclosed = true;
            this.Close();
        }
    }
}
