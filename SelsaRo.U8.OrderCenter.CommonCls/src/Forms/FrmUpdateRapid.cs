/*
 * Turns pasted lines of trade number, ship code and express code into a list of records and posts
 * it as one BatchUpdateExpressCode call to the trade service under oriUrl. InitForm must run
 * before confirming so that the URL is set. After a post the form sets errMsg from the parsed
 * reply, sets bclosed to true and closes with OK, and the caller inspects both to report the
 * outcome.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Newtonsoft.Json;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.ReturnJsonResult;

namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 批量修改快递单号：每行输入“交易编号,发货单号,快递单号”，经服务（oriUrl）批量更新；提交后bclosed为true，errMsg为服务返回的错误
    /// </summary>
    public class FrmUpdateRapid : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// 是否已提交
        /// </summary>
        public bool bclosed { get; private set; }
        /// <summary>
        /// 服务返回的错误信息
        /// </summary>
        public string errMsg { get; private set; }

        private string oriUrl;

        private DevExpress.XtraEditors.LabelControl lblInput;
        private DevExpress.XtraEditors.MemoEdit txtInput;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnCancel;

        public FrmUpdateRapid()
        {
            InitializeComponent();
        }

        /// <param name="oriUrl">服务地址</param>
        public void InitForm(string oriUrl)
        {
            this.oriUrl = oriUrl;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
            foreach (string line in this.txtInput.Text.Split('\n'))
            {
                // ASCII comma, full-width comma and tab all separate fields, so columns pasted
                // from a spreadsheet also work.
                string[] values = line.Split(new char[] { ',', '，', '\t' });
                // Lines with fewer than three fields, such as blank ones, are skipped, and fields
                // after the third are ignored. For T1001,S01,EX9 with a trailing carriage return,
                // the Trim calls give tid T1001, cshipcode S01 and cExpressCode EX9.
                if (values.Length < 3)
                {
                    continue;
                }
                Dictionary<string, string> vo = new Dictionary<string, string>();
                vo.Add("tid", values[0].Trim());
                vo.Add("cshipcode", values[1].Trim());
                vo.Add("cExpressCode", values[2].Trim());
                list.Add(vo);
            }
            if (list.Count == 0)
            {
                DevTips.ShowMsg("请按“交易编号,发货单号,快递单号”每行输入一张单据！", DevTips.MsgType.Warning);
                return;
            }
            Dictionary<string, string> param = new Dictionary<string, string>();
            // The whole list is serialized to one JSON string under the key data.
            param.Add("data", JsonConvert.SerializeObject(list));
            string result = PubFuncList.helper.post(oriUrl + "/trade", "BatchUpdateExpressCode", param);
            JsonResult<string> res = ParseTools.Parsemsg<string>(result);
            this.errMsg = res.msg;
            this.bclosed = true;
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblInput = new DevExpress.XtraEditors.LabelControl();
            this.txtInput = new DevExpress.XtraEditors.MemoEdit();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();
            // 
            // lblInput
            // 
            this.lblInput.Location = new System.Drawing.Point(16, 14);
            this.lblInput.Name = "lblInput";
            this.lblInput.Size = new System.Drawing.Size(360, 20);
            this.lblInput.Text = "交易编号,发货单号,快递单号（每行一张单据）";
            // 
            // txtInput
            // 
            this.txtInput.Location = new System.Drawing.Point(16, 38);
            this.txtInput.Name = "txtInput";
            this.txtInput.Size = new System.Drawing.Size(360, 200);
            this.txtInput.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(200, 246);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 28);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "确定";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(296, 246);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 28);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FrmUpdateRapid
            // 
            this.ClientSize = new System.Drawing.Size(392, 286);
            this.Controls.Add(this.lblInput);
            this.Controls.Add(this.txtInput);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmUpdateRapid";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "批量修改快递单号";
            this.ResumeLayout(false);
        }
    }
}
