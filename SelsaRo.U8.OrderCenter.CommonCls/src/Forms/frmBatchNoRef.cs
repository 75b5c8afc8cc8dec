/*
 * Lets the user pick one batch number or serial number for a document row. The constructor fixes
 * the mode, and the caller sets row plus batchNoData or sndata before showing. Load copies that
 * list into dtRef. Confirming with the button or by double-clicking the grid raises
 * eventReturnRefData with row and a one-row copy of the chosen record.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.CommonCls.Model;

namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 批号（batchNoData）或序列号（sndata）参照：选定一行后经eventReturnRefData返回所在单据行row及所选行
    /// （批号列batchno、producedate、invaliddate，序列号列sn）
    /// </summary>
    public class frmBatchNoRef : DevExpress.XtraEditors.XtraForm
    {
        public delegate void ReturnRefDataHandle(int row, DataTable dt);
        public event ReturnRefDataHandle eventReturnRefData;

        /// <summary>
        /// 可选的批号
        /// </summary>
        public List<BatchNo.BatchNoItem> batchNoData { get; set; }
        /// <summary>
        /// 可选的序列号
        /// </summary>
        public List<SNData.SNItem> sndata { get; set; }
        /// <summary>
        /// 单据行号
        /// </summary>
        public int row { get; set; }

        private RefType refType;
        private DataTable dtRef;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnCancel;

        /// <summary>
        /// Defaults to batch mode.
        /// </summary>
        public frmBatchNoRef() : this(RefType.RefBatch)
        {
        }

        public frmBatchNoRef(RefType refType)
        {
            InitializeComponent();
            this.refType = refType;
            this.Text = refType == RefType.RefSN ? "序列号参照" : "批号参照";
        }

        /// <summary>
        /// The list for the chosen mode must be set, or the foreach throws on null. All columns are
        /// untyped, so values are stored as text.
        /// </summary>
        private void frmBatchNoRef_Load(object sender, EventArgs e)
        {
            dtRef = new DataTable();
            if (refType == RefType.RefSN)
            {
                dtRef.Columns.Add("sn");
                foreach (SNData.SNItem item in sndata)
                {
                    dtRef.Rows.Add(item.sn);
                }
            }
            else
            {
                dtRef.Columns.Add("batchno");
                dtRef.Columns.Add("producedate");
                dtRef.Columns.Add("invaliddate");
                foreach (BatchNo.BatchNoItem item in batchNoData)
                {
                    dtRef.Rows.Add(item.batchno, item.producedate, item.invaliddate);
                }
            }
            this.gridControl1.DataSource = dtRef;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            DataRow dr = this.gridView1.GetFocusedDataRow();
            // Null when no row has focus, for example when the list is empty.
            if (dr == null)
            {
                DevTips.ShowMsg("请选择一行！", DevTips.MsgType.Warning);
                return;
            }
            // Clone copies only the columns and ImportRow copies the focused row in. The
            // subscriber therefore gets a separate table holding just the selection.
            DataTable dt = dtRef.Clone();
            dt.ImportRow(dr);
            // On a modal dialog, setting DialogResult closes the form only after this handler
            // returns, so the event is raised while the form is still open.
            this.DialogResult = DialogResult.OK;
            eventReturnRefData?.Invoke(row, dt);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // When shown modally, closing this way leaves DialogResult as Cancel and raises no
            // event.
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
            this.gridView1.OptionsBehavior.Editable = false;
            this.gridView1.DoubleClick += new System.EventHandler(this.btnOK_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(296, 284);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 28);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "确定";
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
            // frmBatchNoRef
            // 
            this.ClientSize = new System.Drawing.Size(484, 324);
            this.Controls.Add(this.gridControl1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmBatchNoRef";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.frmBatchNoRef_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
