/*
 * A dialog that asks for a query-scheme name and closes with OK only when the trimmed name is not
 * empty.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace SelsaRo.U8.OrderCenter.EBFilter
{
    /// <summary>
    /// 保存查询方案：录入方案名称
    /// </summary>
    public class FrmSaveSolution : XtraForm
    {
        public FrmSaveSolution()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 方案名称
        /// </summary>
        public string SolutionName
        {
            get { return txtSolutionName.Text.Trim(); }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Whitespace-only input trims to empty and is rejected. Pressing Enter reaches this
            // check too, because btnOk is the AcceptButton.
            if (SolutionName == "")
            {
                MessageBox.Show("请输入方案名称！", "查询方案");
                return;
            }
            this.DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.txtSolutionName = new DevExpress.XtraEditors.TextEdit();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(12, 15);
            this.labelControl1.Size = new System.Drawing.Size(48, 14);
            this.labelControl1.Text = "方案名称";
            // 
            // txtSolutionName
            // 
            this.txtSolutionName.Location = new System.Drawing.Point(70, 12);
            this.txtSolutionName.Size = new System.Drawing.Size(180, 20);
            this.txtSolutionName.TabIndex = 0;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(94, 45);
            this.btnOk.Size = new System.Drawing.Size(75, 25);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "确定";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(175, 45);
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            // 
            // FrmSaveSolution
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(264, 82);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.txtSolutionName);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmSaveSolution";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "保存查询方案";
            this.ResumeLayout(false);
        }

        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.TextEdit txtSolutionName;
        private DevExpress.XtraEditors.SimpleButton btnOk;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
    }
}
