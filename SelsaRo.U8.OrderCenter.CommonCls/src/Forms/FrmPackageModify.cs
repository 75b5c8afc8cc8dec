/*
 * Lets the user set an extra package count for each selected order row and hands the table and the
 * order ids to subscribers once every count is a positive integer. The constructor makes sure the
 * addpackagecount column exists, binds the table to the grid, and shows only tid, cshipcode and
 * the count, with only the count editable. The grid is bound to the caller's DataTable itself, so
 * edits land directly in its rows. idlist is not read here; it is only forwarded with the table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;

namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 追加打印包裹数：为所选订单填写追加的包裹数（addpackagecount列），确定时经additionalPackageInfoHandleEvent交给打印
    /// </summary>
    public class FrmPackageModify : DevExpress.XtraEditors.XtraForm
    {
        public delegate void AdditionalPackageInfoHandle(DataTable dt, List<string> idlist);
        public event AdditionalPackageInfoHandle additionalPackageInfoHandleEvent;

        /// <summary>
        /// 所选订单id
        /// </summary>
        public List<string> idlist { get; set; }

        private DataTable dtPackage;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnCancel;

        public FrmPackageModify(DataTable dt)
        {
            InitializeComponent();
            dtPackage = dt;
            // The column is added only when it is missing, so a table reused from an earlier
            // dialog keeps its counts instead of being reset to 1.
            if (!dtPackage.Columns.Contains("addpackagecount"))
            {
                // DefaultValue covers rows added later, and the loop fills rows that already
                // exist, which DefaultValue does not touch.
                dtPackage.Columns.Add("addpackagecount", typeof(int)).DefaultValue = 1;
                foreach (DataRow dr in dtPackage.Rows)
                {
                    dr["addpackagecount"] = 1;
                }
            }
            this.gridControl1.DataSource = dtPackage;
            foreach (GridColumn col in this.gridView1.Columns)
            {
                col.Visible = col.FieldName == "tid" || col.FieldName == "cshipcode" || col.FieldName == "addpackagecount";
                col.OptionsColumn.AllowEdit = col.FieldName == "addpackagecount";
            }
            this.gridView1.Columns["addpackagecount"].Caption = "追加包裹数";
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Commits a value still open in a cell editor, so the last typed count is included in
            // the check below.
            this.gridView1.CloseEditor();
            foreach (DataRow dr in dtPackage.Rows)
            {
                int count;
                // DBNull turns into "" and fails to parse, so a cleared cell blocks confirming, as
                // do 0 and -2. The first bad row shows a warning and the dialog stays open.
                if (!int.TryParse(dr["addpackagecount"].ToString(), out count) || count <= 0)
                {
                    DevTips.ShowMsg("追加包裹数须为正整数！", DevTips.MsgType.Warning);
                    return;
                }
            }
            this.DialogResult = DialogResult.OK;
            // Subscribers receive the validated table only after every row has passed the check.
            additionalPackageInfoHandleEvent?.Invoke(dtPackage, idlist);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControl1
            // 
            this.gridControl1.Location = new System.Drawing.Point(12, 12);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(460, 260);
            this.gridControl1.TabIndex = 0;
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(296, 284);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 28);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "打印";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(392, 284);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 28);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FrmPackageModify
            // 
            this.ClientSize = new System.Drawing.Size(484, 324);
            this.Controls.Add(this.gridControl1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmPackageModify";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "追加打印包裹数";
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
