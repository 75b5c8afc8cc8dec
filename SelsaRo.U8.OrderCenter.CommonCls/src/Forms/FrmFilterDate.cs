/*
 * A modal dialog for picking a start and end date. bOK becomes true only when the OK check passes,
 * and callers read date1 and date2 straight from the editors afterwards.
 */
using System;
using System.Windows.Forms;

namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 选择起止日期：确定后bOK为true，未选的日期为DateTime.MinValue
    /// </summary>
    public class FrmFilterDate : DevExpress.XtraEditors.XtraForm
    {
        public bool bOK { get; private set; }
        /// <summary>
        /// Not cached: each read reflects the editor's current value.
        /// </summary>
        public DateTime date1 { get { return this.dateEdit1.DateTime; } }
        public DateTime date2 { get { return this.dateEdit2.DateTime; } }

        private DevExpress.XtraEditors.LabelControl lblDate1;
        private DevExpress.XtraEditors.LabelControl lblDate2;
        private DevExpress.XtraEditors.DateEdit dateEdit1;
        private DevExpress.XtraEditors.DateEdit dateEdit2;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnCancel;

        public FrmFilterDate()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The order check runs only when both dates differ from DateTime.MinValue, so a
            // one-sided range passes. When both are set and the start is later than the end, the
            // user is warned and the dialog stays open.
            if (date1 != DateTime.MinValue && date2 != DateTime.MinValue && date1 > date2)
            {
                DevTips.ShowMsg("开始日期不能晚于结束日期！", DevTips.MsgType.Warning);
                return;
            }
            // bOK is set only here, so Cancel or closing the window leaves it false.
            this.bOK = true;
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblDate1 = new DevExpress.XtraEditors.LabelControl();
            this.lblDate2 = new DevExpress.XtraEditors.LabelControl();
            this.dateEdit1 = new DevExpress.XtraEditors.DateEdit();
            this.dateEdit2 = new DevExpress.XtraEditors.DateEdit();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();
            // 
            // lblDate1
            // 
            this.lblDate1.Location = new System.Drawing.Point(16, 22);
            this.lblDate1.Name = "lblDate1";
            this.lblDate1.Size = new System.Drawing.Size(60, 20);
            this.lblDate1.Text = "开始日期";
            // 
            // lblDate2
            // 
            this.lblDate2.Location = new System.Drawing.Point(16, 56);
            this.lblDate2.Name = "lblDate2";
            this.lblDate2.Size = new System.Drawing.Size(60, 20);
            this.lblDate2.Text = "结束日期";
            // 
            // dateEdit1
            // 
            this.dateEdit1.Location = new System.Drawing.Point(84, 20);
            this.dateEdit1.Name = "dateEdit1";
            this.dateEdit1.Size = new System.Drawing.Size(180, 22);
            this.dateEdit1.TabIndex = 0;
            // 
            // dateEdit2
            // 
            this.dateEdit2.Location = new System.Drawing.Point(84, 54);
            this.dateEdit2.Name = "dateEdit2";
            this.dateEdit2.Size = new System.Drawing.Size(180, 22);
            this.dateEdit2.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(88, 94);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 28);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "确定";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(184, 94);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 28);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FrmFilterDate
            // 
            this.ClientSize = new System.Drawing.Size(282, 136);
            this.Controls.Add(this.lblDate1);
            this.Controls.Add(this.lblDate2);
            this.Controls.Add(this.dateEdit1);
            this.Controls.Add(this.dateEdit2);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmFilterDate";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "选择日期";
            this.ResumeLayout(false);
        }
    }
}
