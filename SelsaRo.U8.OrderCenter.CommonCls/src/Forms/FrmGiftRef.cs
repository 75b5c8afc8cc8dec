/*
 * A modal dialog that shows a caller-supplied table of gift rows with a checkbox column. The user
 * ticks rows, and on OK the ticked rows are copied into a new table with the same schema and sent
 * through EventGetDtSelected. Column visibility, order and captions come from the GiftCols table.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 选择随退款一并退回的赠品行：勾选后经EventGetDtSelected返回所选行
    /// </summary>
    public class FrmGiftRef : DevExpress.XtraEditors.XtraForm
    {
        public delegate void GetDtSelectedHandle(DataTable dtSelected);
        public event GetDtSelectedHandle EventGetDtSelected;

        /// <summary>
        /// Column name of the checkbox that this form adds to the caller's table.
        /// </summary>
        private const string SelCol = "selcol";
        //显示的栏目（字段、标题），选择在前；其余栏目不显示
        private static readonly string[][] GiftCols = { new[] { SelCol, "选择" }, new[] { "tid", "平台单号" }, new[] { "product_code", "商品编码" }, new[] { "product_name", "商品名称" },
            new[] { "num", "数量" }, new[] { "price", "单价" }, new[] { "payment", "金额" } };
        /// <summary>
        /// The caller's table itself, not a copy, so the added checkbox column remains on it.
        /// </summary>
        private DataTable dtGift;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnCancel;

        /// <param name="dtGift">订单的赠品行</param>
        public FrmGiftRef(DataTable dtGift)
        {
            InitializeComponent();
            this.dtGift = dtGift;
            // Requires that the table has no column named selcol yet, since adding a duplicate
            // name fails.
            this.dtGift.Columns.Add(SelCol, typeof(bool)).DefaultValue = false;
            // DefaultValue applies only to rows added later. Existing rows are set explicitly,
            // otherwise they would hold DBNull and the (bool) cast in btnOK_Click would throw.
            foreach (DataRow dr in this.dtGift.Rows)
            {
                dr[SelCol] = false;
            }
            this.gridControl1.DataSource = this.dtGift;
            foreach (DevExpress.XtraGrid.Columns.GridColumn col in this.gridView1.Columns)
            {
                // The index in GiftCols drives both visibility and display order. For example,
                // "num" gives 4 and is shown fifth, while a field not in the list gives -1 and is
                // hidden.
                int i = Array.FindIndex(GiftCols, c => c[0] == col.FieldName);
                // Only the checkbox column can be edited; every data column is read-only.
                col.OptionsColumn.AllowEdit = col.FieldName == SelCol;
                col.Visible = i >= 0;
                col.VisibleIndex = i;
                col.Caption = i >= 0 ? GiftCols[i][1] : col.Caption;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Commits a checkbox that is still being edited, so the last click counts.
            this.gridView1.CloseEditor();
            // Clone copies only the schema, and ImportRow then copies each ticked row.
            DataTable dtSelected = dtGift.Clone();
            foreach (DataRow dr in dtGift.Rows)
            {
                if ((bool)dr[SelCol])
                {
                    dtSelected.ImportRow(dr);
                }
            }
            if (dtSelected.Rows.Count == 0)
            {
                DevTips.ShowMsg("请勾选赠品！", DevTips.MsgType.Warning);
                return;
            }
            // The checkbox column is removed only from the result, never from dtGift.
            dtSelected.Columns.Remove(SelCol);
            this.DialogResult = DialogResult.OK;
            // Subscribers receive the gift columns without the selection flag.
            EventGetDtSelected?.Invoke(dtSelected);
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
            this.gridControl1.Size = new System.Drawing.Size(660, 300);
            this.gridControl1.TabIndex = 0;
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(496, 324);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 28);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "确定";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(592, 324);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 28);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FrmGiftRef
            // 
            this.ClientSize = new System.Drawing.Size(684, 364);
            this.Controls.Add(this.gridControl1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmGiftRef";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "退回赠品";
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
