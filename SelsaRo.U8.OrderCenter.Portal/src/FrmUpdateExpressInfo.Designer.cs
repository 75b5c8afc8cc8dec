namespace SelsaRo.U8.OrderCenter.Portal
{
    partial class FrmUpdateExpressInfo
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private SelsaRo.U8.OrderCenter.RefCtrl.EBRefCtrl ebRefCtrl1;
        private System.Windows.Forms.Label expressCompanyName;
        private System.Windows.Forms.Label BegiNExpressNum;
        private string cOldExpressCoName;
        private string cOldExpressCoID;
        public string cNewExpressCoID;
        public string cNewcStartNo;
        public string ccompanycode;
        public string ccodesrc;
        private string cStartNo;
        private string ori;
        private string cExpressCoName = string.Empty;
        private string cBeginExpressNum = string.Empty;
        public bool isupdate = false;
        private System.Windows.Forms.TextBox BegiNExpressNumtxt;
        private System.Windows.Forms.Button ConfirmBtn;
        private System.Windows.Forms.Button CancelBtn;
        private string OriURL;
        public bool isclose;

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

        private void InitializeComponent()
        {
            this.ebRefCtrl1 =  new SelsaRo.U8.OrderCenter.RefCtrl.EBRefCtrl();
            this.expressCompanyName = new System.Windows.Forms.Label();
            this.BegiNExpressNum = new System.Windows.Forms.Label();
            this.BegiNExpressNumtxt = new System.Windows.Forms.TextBox();
            this.ConfirmBtn = new System.Windows.Forms.Button();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ebRefCtrl1
            // 
            this.ebRefCtrl1.CanInput = true;
            this.ebRefCtrl1.Condition = null;
            this.ebRefCtrl1.OriUrl = null;
            this.ebRefCtrl1.DisplayMember = "";
            this.ebRefCtrl1.DisplayText = "";
            this.ebRefCtrl1.EditValue = "";
            this.ebRefCtrl1.Location = new System.Drawing.Point(97, 19);
            this.ebRefCtrl1.Name = "ebRefCtrl1";
            this.ebRefCtrl1.RefId = null;
            this.ebRefCtrl1.ShowAddNewButton = false;
            this.ebRefCtrl1.ShowClearButton = true;
            this.ebRefCtrl1.Size = new System.Drawing.Size(206, 20);
            this.ebRefCtrl1.SourceFrom = SelsaRo.U8.OrderCenter.RefCtrl.DataSourceFrom.RefCtrlData;
            this.ebRefCtrl1.TabIndex = 0;
            this.ebRefCtrl1.ValueMember = "";
            this.ebRefCtrl1.DataSelected += new SelsaRo.U8.OrderCenter.RefCtrl.EBRefCtrl.DataSelectedHandler(this.ebRefCtrl1_DataSelected);
            // 
            // expressCompanyName
            // 
            this.expressCompanyName.AutoSize = true;
            this.expressCompanyName.Location = new System.Drawing.Point(31, 23);
            this.expressCompanyName.Name = "expressCompanyName";
            this.expressCompanyName.Size = new System.Drawing.Size(53, 12);
            this.expressCompanyName.TabIndex = 1;
            this.expressCompanyName.Text = "快递公司";
            // 
            // BegiNExpressNum
            // 
            this.BegiNExpressNum.AutoSize = true;
            this.BegiNExpressNum.Location = new System.Drawing.Point(12, 61);
            this.BegiNExpressNum.Name = "BegiNExpressNum";
            this.BegiNExpressNum.Size = new System.Drawing.Size(77, 12);
            this.BegiNExpressNum.TabIndex = 2;
            this.BegiNExpressNum.Text = "起始快递单号";
            // 
            // BegiNExpressNumtxt
            // 
            this.BegiNExpressNumtxt.Location = new System.Drawing.Point(97, 58);
            this.BegiNExpressNumtxt.Name = "BegiNExpressNumtxt";
            this.BegiNExpressNumtxt.Size = new System.Drawing.Size(206, 21);
            this.BegiNExpressNumtxt.TabIndex = 3;
            this.BegiNExpressNumtxt.TextChanged += BegiNExpressNumtxt_TextChanged;
            // 
            // ConfirmBtn
            // 
            this.ConfirmBtn.Location = new System.Drawing.Point(136, 98);
            this.ConfirmBtn.Name = "ConfirmBtn";
            this.ConfirmBtn.Size = new System.Drawing.Size(75, 23);
            this.ConfirmBtn.TabIndex = 4;
            this.ConfirmBtn.Text = "确定";
            this.ConfirmBtn.UseVisualStyleBackColor = true;
            this.ConfirmBtn.Click += new System.EventHandler(this.ConfirmBtn_Click);
            // 
            // CancelBtn
            // 
            this.CancelBtn.Location = new System.Drawing.Point(228, 98);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new System.Drawing.Size(75, 23);
            this.CancelBtn.TabIndex = 5;
            this.CancelBtn.Text = "取消";
            this.CancelBtn.UseVisualStyleBackColor = true;
            this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
            // 
            // FrmUpdateExpressInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(315, 135);
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.ConfirmBtn);
            this.Controls.Add(this.BegiNExpressNumtxt);
            this.Controls.Add(this.BegiNExpressNum);
            this.Controls.Add(this.expressCompanyName);
            this.Controls.Add(this.ebRefCtrl1);
            this.Name = "FrmUpdateExpressInfo";
            this.Text = "更新物流信息";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.FrmExpressTrackInfo_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
