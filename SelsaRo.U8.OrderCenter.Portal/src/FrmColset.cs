/*
 * Lets a user choose which fields a voucher grid shows, in what order and at what width, by
 * editing one row per field in a grid bound to the caller's DataTable. Each public constructor
 * adds the six grid columns with InitColumns and binds the table with BindData, which removes
 * hidden rows from that same table. The move buttons all go through MoveRow, which swaps or
 * reinserts table rows and calls CalcuteColPos to keep iOrder increasing. OK runs save, which
 * normalises the show flag, posts the rows as Col objects and, when the reply contains "200",
 * fetches the layout again and rewrites the cache files picked by _isHead, _enval and
 * _enumCardType. The header checkbox state is kept in m_checkStatus, which header drawing reads
 * and MouseUp flips.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.VoucherControl;
using WaitForm_SetDescription;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.Portal.OmsBill;
using SelsaRo.U8.OrderCenter.Portal.CommonMethod;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;

namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// Dialog for showing, ordering and sizing a grid's fields. It saves the layout to the order
    /// service, then rewrites the locally cached layout files under \SelectFieldInfo\.
    /// </summary>
    public class FrmColset : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Picks the head branch or the body branch in save and btnSysDef. Only the second public
        /// constructor sets it, so a dialog built with the first constructor keeps the default
        /// false and takes the body branch.
        /// </summary>
        private bool _isHead;

        /// <summary>
        /// Trade type that selects the body table list and bill numbers. In save, its ToString is
        /// compared to "订单" to choose between the order-voucher cache files and SetColSourceTrade.
        /// </summary>
        private TradeEnum _enval;


        public SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper helper
        {
            get;
        }

        public string oriUrl
        {
            get;
        }

        /// <summary>
        /// State of the header checkbox. It starts false, so the first header click sets every
        /// shown row to true. After that, each hit on the header flips it.
        /// </summary>
        private bool m_checkStatus;

        /// <summary>
        /// save sets this to the grid's bound table before posting, so after save it holds the
        /// normalised rows.
        /// </summary>
        public DataTable DtColset
        {
            get;
            set;
        }

        /// <summary>
        /// Body names sent one by one to the default-reset call in btnSysDef. Both public
        /// constructors start it empty, so the caller must fill it before the reset button can
        /// succeed.
        /// </summary>
        public List<string> groupsColSet
        {
            get;
            set;
        }

        /// <summary>
        /// Combined with _enval to build the bill numbers used for fetching layouts and for naming
        /// cache files.
        /// </summary>
        public SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType _enumCardType;

        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraEditors.SimpleButton btnTop;
        private DevExpress.XtraEditors.SimpleButton btnBottom;
        private DevExpress.XtraEditors.SimpleButton btnUp;
        private DevExpress.XtraEditors.SimpleButton btnDown;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnMoveTo;
        private DevExpress.XtraEditors.SpinEdit seRowIndex;
        private DevExpress.XtraEditors.SimpleButton btnSysDef;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Both public constructors chain to this with : this(), so all controls exist before they
        /// set grid options.
        /// </summary>
        private FrmColset()
        {
            InitializeComponent();
        }

        private string mQuerySql;

        private string mCkey;

        /// <summary>
        /// Constructor that takes an HTTP helper, source URL, key and query. It binds the given
        /// columns and starts groupsColSet empty.
        /// </summary>
        public FrmColset(DataTable dtCol, SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper httphelper, string oriUrl, string ckey, string strSql, params string[] colName)
            : this()
        {
            simpleButton1.Visible = false;
            this.groupsColSet = new List<string>();
            this.helper = httphelper;
            this.oriUrl = oriUrl;
            this.mQuerySql = strSql;
            this.mCkey = ckey;

            //设置行列属性
            this.gridView1.IndicatorWidth = 70;

            // Sorting, filtering and column moving are off because row position defines the saved
            // field order.
            this.gridView1.OptionsCustomization.AllowSort = false;
            this.gridView1.OptionsCustomization.AllowFilter = false;
            this.gridView1.OptionsCustomization.AllowColumnMoving = false;
            this.gridView1.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.Default;

            // The order of these names matters: index 0 becomes the checkbox column that the
            // header click and drawing rely on.
            string[] strColumn = new string[] { "bShowIt", "cFieldName", "cShowCaption", "iOrder", "iColWidth", "cCaption" };

            // Column i of the grid is bound to strColumn[i]. Columns are added by field name and
            // then the table is bound, so the table must contain these six columns.
            InitColumns(strColumn);
            // A null or empty table is never bound, so the grid stays without a data source.
            if (dtCol != null && dtCol.Rows.Count > 0)
            {
                BindData(dtCol);
            }
        }
        /// <summary>
        /// 要货单
        /// </summary>
        public FrmColset(DataTable dtCol, bool isHead, TradeEnum enval, enumCardType __cardType)
            : this()
        {
            this.groupsColSet = new List<string>();

            // Unlike the first constructor, this one records the head/body choice, trade type and
            // card type. save and btnSysDef need these to pick bill numbers and file names. It
            // does not set helper or oriUrl.
            this._isHead = isHead;
            this._enval = enval;
            this._enumCardType = __cardType;

            this.simpleButton1.Visible = false;
            //设置行列属性
            this.gridView1.IndicatorWidth = 70;

            this.gridView1.OptionsCustomization.AllowSort = false;
            this.gridView1.OptionsCustomization.AllowFilter = false;
            this.gridView1.OptionsCustomization.AllowColumnMoving = false;
            this.gridView1.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.Default;
            string[] strColumn = new string[] { "bShowIt", "cFieldName", "cShowCaption", "iOrder", "iColWidth", "cCaption" };

            InitColumns(strColumn);
            if (dtCol != null && dtCol.Rows.Count > 0)
            {
                BindData(dtCol);
            }
        }

        /// <summary>
        /// The filtering works on the caller's own DataTable, so the caller sees the removed rows
        /// and every later edit, move and save.
        /// </summary>
        private void BindData(DataTable dt)
        {

            // Rows are walked backwards so that RemoveAt does not shift rows that have not yet
            // been checked. Rows whose bHidden is "1" or "true" are never offered in the dialog.
            for (int i = dt.Rows.Count - 1; i >= 0; i--)
            {
                DataRow row = dt.Rows[i];
                // The indexer requires a bHidden column in the table. A bool True gives "True",
                // which lowers to "true", so both stored forms match. DBNull gives neither and the
                // row is kept.
                if (row["bHidden"] != System.DBNull.Value && (row["bHidden"].ToString() == "1" || row["bHidden"].ToString().ToLower() == "true"))
                    dt.Rows.RemoveAt(i);
            }
            // Rows.RemoveAt removes rows outright. AcceptChanges then marks the remaining state as
            // unchanged before binding.
            dt.AcceptChanges();
            this.gridControl1.DataSource = dt;

        }

        /// <summary>
        /// Reads colName by fixed position, so it needs at least six names. Each column's Name is
        /// set equal to its field name, and the header code depends on that.
        /// </summary>
        private void InitColumns(params string[] colName)
        {
            //显示
            DevExpress.XtraGrid.Columns.GridColumn col = gridView1.Columns.AddField(colName[0]);
            col.Visible = true;
            col.Caption = "显示";
            col.Name = colName[0];
            col.Width = 30;
            //字段名称
            col = gridView1.Columns.AddField(colName[1]);
            col.Visible = false;
            col.Name = colName[1];
            col.Width = 150;
            //显示名称
            col = gridView1.Columns.AddField(colName[2]);
            col.Visible = true;
            col.Caption = "显示名称";
            col.Name = colName[2];
            col.OptionsColumn.AllowEdit = false;
            col.Width = 150;

            //顺序
            col = gridView1.Columns.AddField(colName[3]);
            col.Visible = true;
            col.Caption = "顺序";
            col.Name = colName[3];
            col.Width = 75;
            //	宽度
            col = gridView1.Columns.AddField(colName[4]);
            col.Visible = true;
            col.Caption = "宽度";
            col.Name = colName[4];
            col.OptionsColumn.AllowEdit = true;
            col.Width = 75;

            //标题名称
            col = gridView1.Columns.AddField(colName[5]);
            col.Visible = true;
            col.Caption = "名称";
            col.Name = colName[5];
            col.OptionsColumn.AllowEdit = false;
            col.Width = 150;

            // This check editor goes on column 0 only. DrawCheckBox also uses it to paint the
            // header box, so the header looks like the cells.
            RepositoryItemCheckEdit riCheckEdit = new RepositoryItemCheckEdit();
            riCheckEdit.AutoHeight = false;
            // Stored values are 1 and 0 to match what save normalises to.
            riCheckEdit.ValueChecked = 1;
            riCheckEdit.ValueUnchecked = 0;
            riCheckEdit.NullStyle = StyleIndeterminate.Unchecked;
            riCheckEdit.QueryCheckStateByValue += new QueryCheckStateByValueEventHandler(riCheckEdit_QueryCheckStateByValue);
            gridView1.Columns[0].ColumnEdit = riCheckEdit;
            gridView1.Columns[0].OptionsColumn.ShowCaption = false;
        }

        /// <summary>
        /// Maps the stored show flag to a check state. Null and unknown values count as checked,
        /// while "", "0", "No" and "False" count as unchecked.
        /// </summary>
        private void riCheckEdit_QueryCheckStateByValue(object sender, QueryCheckStateByValueEventArgs e)
        {
            // A DBNull cell gives "" from ToString and so shows unchecked. Only a null reference
            // takes the "True" branch. The switch is case-sensitive, so a lower-case "false" falls
            // to default and shows checked.
            string strEditValue = "";
            if (e.Value != null)
            {
                strEditValue = e.Value.ToString();
            }
            else
            {
                strEditValue = "True";
            }
            switch (strEditValue)
            {
                case "True":
                    e.CheckState = CheckState.Checked;
                    break;
                case "Yes":
                    e.CheckState = CheckState.Checked;
                    break;
                case "1":
                    e.CheckState = CheckState.Checked;
                    break;
                case "False":
                    e.CheckState = CheckState.Unchecked;
                    break;
                case "No":
                    e.CheckState = CheckState.Unchecked;
                    break;
                case "0":
                    e.CheckState = CheckState.Unchecked;
                    break;
                case "":
                    e.CheckState = CheckState.Unchecked;
                    break;
                default:
                    e.CheckState = CheckState.Checked;
                    break;
            }
            // Handled makes the editor use this mapping instead of comparing the value with
            // ValueChecked and ValueUnchecked.
            e.Handled = true;
        }

        private void gridView1_CustomDrawRowIndicator(object sender, DevExpress.XtraGrid.Views.Grid.RowIndicatorCustomDrawEventArgs e)
        {
            if (e.Info.IsRowIndicator)
            {
                // Negative handles are not data rows and get no number. Data rows show a 1-based
                // number.
                if (e.RowHandle < 0) return;

                // For example, row handle 0 shows "1". This matches the 1-based number that
                // btnMoveTo reads from seRowIndex.
                e.Info.DisplayText = (e.RowHandle + 1).ToString();
            }

        }

        private void gridView1_CustomDrawColumnHeader(object sender, DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventArgs e)
        {
            // The header of the check column is drawn as a checkbox showing m_checkStatus.
            // InitColumns sets each column's Name equal to its field name, so the comparison
            // matches.
            if (e.Column != null && e.Column.FieldName == this.gridView1.Columns[0].Name)
            {
                // Clearing the inner elements stops the caption and glyphs from being painted.
                // Only the header background is drawn before the checkbox.
                e.Info.InnerElements.Clear();
                e.Painter.DrawObject(e.Info);
                DrawCheckBox(e, m_checkStatus);
                // Handled stops the default header painting from drawing over the checkbox.
                e.Handled = true;
            }
        }

        /// <summary>
        /// If the column has no check editor, no checkbox is painted. The header then shows only
        /// its background.
        /// </summary>
        private void DrawCheckBox(DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventArgs e, bool chk)
        {
            RepositoryItemCheckEdit edit = e.Column.ColumnEdit as RepositoryItemCheckEdit;
            if (edit != null)
            {
                Graphics g = e.Graphics;
                Rectangle r = e.Bounds;
                CheckEditViewInfo info = edit.CreateViewInfo() as CheckEditViewInfo;
                CheckEditPainter painter = edit.CreatePainter() as CheckEditPainter;
                // The value here is the bool chk, not 1 or 0.
                info.EditValue = chk;
                info.Bounds = r;
                info.CalcViewInfo(g);
                ControlGraphicsInfoArgs args = new ControlGraphicsInfoArgs(info, new DevExpress.Utils.Drawing.GraphicsCache(g), r);
                painter.Draw(args);
                // The graphics cache is created for each draw and disposed here.
                args.Cache.Dispose();
            }
        }

        /// <summary>
        /// Writes !currentStatus as a bool into every row the view currently lists. save later
        /// turns these true and false values into 1 and 0.
        /// </summary>
        private bool ClickGridCheckBox(DevExpress.XtraGrid.Views.Grid.GridView gridView, string fieldName, bool currentStatus, Point mousePoint)
        {
            bool handle = false;

            if (gridView != null)
            {
                // Sorting is cleared and any pending edit posted before every row is overwritten,
                // so the edit does not land afterwards and undo the toggle.
                gridView.ClearSorting();
                gridView.PostEditor();
                // MouseUp passes e.Location in grid control coordinates, which is what CalcHitInfo
                // expects. A click on a data cell is not InColumn, so cells toggle on their own
                // without touching the others.
                DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo hi = gridView.CalcHitInfo(mousePoint);
                // This only acts when the click hits the header of the given column. The caller
                // flips its header state only when this returns true.
                if (hi.InColumn && hi.Column != null && hi.Column.FieldName == fieldName)
                {
                    for (int k = 0; k < gridView.RowCount; k++)
                    {
                        gridView.SetRowCellValue(k, fieldName, !currentStatus);
                    }
                    return true;

                }
            }
            return handle;


        }



        /// <summary> 
        /// 列 上下移动 
        /// </summary> 
        private void MoveRow(int currentRowIndex, int toRowIndex, DataTable dt)
        {
            int cnt = 0;

            // Out-of-range targets are clamped. For example, Up on row 0 asks for -1, which
            // becomes 0 and returns at once. Down on the last row asks for Count, which becomes
            // Count-1.
            if (toRowIndex < 0)
                toRowIndex = 0;

            if (currentRowIndex == 0 && toRowIndex == 0)
                return;

            if (toRowIndex >= dt.Rows.Count)
                toRowIndex = dt.Rows.Count - 1;

            //上下移动一行-交换
            if (Math.Abs(currentRowIndex - toRowIndex) == 1)
                cnt = 1;
            else if (toRowIndex == 0)//移动到顶行
                cnt = 2;
            else if (toRowIndex == dt.Rows.Count - 1)//移动到底行
                cnt = 3;
            else
                cnt = 4;

            DataRow MoveRow = dt.Rows[currentRowIndex];
            DataRow NextRow = dt.Rows[toRowIndex];
            // tempRow is a detached row. For a one-row move it is only scratch space and is never
            // added to the table.
            DataRow tempRow = dt.NewRow();




            // When moving by one row, every column is swapped except iOrder, so each position
            // keeps its order value. For example, rows 2 and 3 with iOrder 3 and 4 trade contents,
            // and the positions keep 3 and 4.
            if (cnt == 1)
            {
                foreach (DataColumn col in dt.Columns)
                {
                    if (col.ColumnName.ToLower() == "iorder")
                        continue;

                    tempRow[col] = MoveRow[col];
                    MoveRow[col] = NextRow[col];
                    NextRow[col] = tempRow[col];
                }

            }
            else
            {
                // The row's values are copied into a new row first, because the row removed from
                // the table cannot be inserted back in its place.
                foreach (DataColumn col in dt.Columns)
                {
                    tempRow[col] = MoveRow[col];
                }
                dt.Rows.Remove(MoveRow);
                dt.Rows.InsertAt(tempRow, toRowIndex);
                // Moving to the top forces iOrder to 1 and renumbers from row 1. Any row whose
                // order is not above the row before it is pushed up by one.
                if (cnt == 2)
                {
                    tempRow["iOrder"] = "1";
                    CalcuteColPos(dt, 0);
                }
                else if (cnt == 3)
                {

                    CalcuteColPos(dt, dt.Rows.Count - 2);
                }
                else if (cnt == 4)
                {
                    // Moving to the middle takes the order value of the row above it. The
                    // renumbering then shifts it and the following tied or lower rows up one by
                    // one.
                    tempRow["iOrder"] = dt.Rows[toRowIndex - 1]["iOrder"];
                    CalcuteColPos(dt, toRowIndex - 1);
                }
            }

        }
        /// <summary>
        /// Makes iOrder strictly increase from iBeginRow on, stopping at the first row that is
        /// already higher than the one before it. For example, orders 1,1,2,5 starting at row 0
        /// become 1,2,3,5: row 3 stops the pass because 5 &gt; 3.
        /// </summary>
        private void CalcuteColPos(DataTable dt, int iBeginRow)
        {
            int iOrder = PubFuncVoucher.ConvertToInt32(dt.Rows[iBeginRow]["iOrder"]);
            iBeginRow += 1;
            // The anchor row at iBeginRow is never changed. If it is the last row, the loop does
            // not run.
            for (; iBeginRow < dt.Rows.Count; iBeginRow++)
            {
                int iOrdert = PubFuncVoucher.ConvertToInt32(dt.Rows[iBeginRow]["iOrder"]);
                if (iOrder >= iOrdert)
                {
                    iOrder = iOrder + 1;
                    dt.Rows[iBeginRow]["iOrder"] = iOrder;
                }
                else
                    return;
            }
        }

        private void btnMoveTo_Click(object sender, EventArgs e)
        {
            // The spin box is 1-based, and the grid index is 0-based.
            int toIndex = PubFuncVoucher.ConvertToInt32(seRowIndex.Text) - 1;
            DataTable dt = gridControl1.DataSource as DataTable;
            // The first selected row handle is the row that moves, so this needs a selected row.
            MoveRow(gridView1.GetSelectedRows()[0], toIndex, dt);
            gridView1.FocusedRowHandle = toIndex;
        }

        private void btnTop_Click(object sender, EventArgs e)
        {
            int toIndex = 0;
            DataTable dt = gridControl1.DataSource as DataTable;
            MoveRow(gridView1.GetSelectedRows()[0], toIndex, dt);
            // Focusing the target keeps the moved field selected. Repeated clicks then keep moving
            // the same field.
            gridView1.FocusedRowHandle = toIndex;
        }

        private void btnBottom_Click(object sender, EventArgs e)
        {
            DataTable dt = gridControl1.DataSource as DataTable;
            int toIndex = dt.Rows.Count - 1;
            MoveRow(gridView1.GetSelectedRows()[0], toIndex, dt);
            gridView1.FocusedRowHandle = toIndex;
        }

        private void btnUp_Click(object sender, EventArgs e)
        {
            // Both the target and the source come from the same selected handle, read before
            // MoveRow changes anything.
            int toIndex = gridView1.GetSelectedRows()[0] - 1;
            DataTable dt = gridControl1.DataSource as DataTable;
            MoveRow(gridView1.GetSelectedRows()[0], toIndex, dt);
            gridView1.FocusedRowHandle = toIndex;
        }

        private void btnDown_Click(object sender, EventArgs e)
        {
            // On the last row this asks for Count. MoveRow clamps it and treats it as a move to
            // the bottom.
            int toIndex = gridView1.GetSelectedRows()[0] + 1;
            DataTable dt = gridControl1.DataSource as DataTable;
            MoveRow(gridView1.GetSelectedRows()[0], toIndex, dt);
            gridView1.FocusedRowHandle = toIndex;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Loading load = new Loading(this);
            try
            {
                load.ShowMessage();
                // The editor is closed and the row committed first, so a value still being typed
                // reaches the DataTable before save reads it.
                gridView1.CloseEditor();
                gridView1.UpdateCurrentRow();

                // An exception from save, such as when no column is shown, is caught below and its
                // message is displayed. The wait message is hidden in every path by finally.
                if (save())
                {
                    // DialogResult OK tells a modal caller that the layout was posted and the
                    // cache files were rewritten.
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
                else
                {
                    // The wait message is hidden before the warning, so it does not stay up behind
                    // the prompt. finally hides it again.
                    load.HideMessage();
                    DevTips.ShowMsg("保存失败！", DevTips.MsgType.WARN);
                }

            }
            catch (Exception ex)
            {
                load.HideMessage();
                DevTips.ShowMsg(ex.Message, DevTips.MsgType.MSG);
            }
            finally
            {
                load.HideMessage();
            }
        }



        private bool save()
        {
            string result = string.Empty;
            // Reads the bound table back, so every move and in-place edit is what gets posted.
            DtColset = gridControl1.DataSource as DataTable;
            bool bTurn = true;
            foreach (DataRow row in DtColset.Rows)
            {
                // Checkbox edits can leave true or false in the column, so these are normalised to
                // 1 or 0 before posting.
                if (row["bShowit"].ToString().ToLower() == "true")
                {
                    row["bShowit"] = 1;
                }
                else if (row["bShowit"].ToString().ToLower() == "false")
                {
                    row["bShowit"] = 0;
                }
                // bTurn stays true only when no row converts to a true show flag.
                if (PubFuncVoucher.ConvertToBoolean(row["bShowit"]))
                {
                    bTurn = false;
                }
            }
            // At least one field must stay shown, otherwise saving is refused.
            if (bTurn)
            {
                throw new Exception("请至少选择一条栏目");
            }
            if (this._isHead)
            {

                DtColset.AcceptChanges();
                List<Col> datali = ListMapTable.TableToList<Col>(DtColset, true);
                result = PubFuncYH.OmsPostSetCol(datali);
                // A response counts as success when its text contains "200". After success the
                // layout is fetched back from the service and written to the local file, so the
                // cache matches the server.
                if (result.Contains("200"))
                {
                    DataTable dt = new DataTable();


                    // The same bill number is used to fetch the layout, to name the table, and as
                    // the file name, followed by the card type's enum name. So the cache key
                    // matches what the head layout reader would look up.
                    string strOmsBillSetView = PubFuncYH.OmsGetViewRetrunJson(ConstClass.GetSetColBiinum(_enval, _enumCardType));
                    OmsListCloum dgOms = new OmsListCloum(strOmsBillSetView);
                    dt = dgOms.GetListColums();
                    dt.TableName = ConstClass.GetSetColBiinum(_enval, _enumCardType) + this._enumCardType;
                    CardFormFunc.WriteXml(ConstClass.GetSetColBiinum(_enval, _enumCardType) + this._enumCardType, @"\SelectFieldInfo\", dt);

                    return true;
                }
                else
                    return false;

            }
            else
            {

                DtColset.AcceptChanges();
                List<Col> datali = ListMapTable.TableToList<Col>(DtColset, true);
                result = PubFuncYH.OmsPostSetCol(datali);
                if (result.Contains("200"))
                {
                    // Order vouchers cache one file per body table, named with the table, the
                    // voucher bill number and the card type. Other trade types go through
                    // SetColSourceTrade.
                    if (this._enval.ToString() == "订单")
                    {
                        List<string> listbody = new List<string>();
                        listbody = ConstClass.GetBodyList(_enval);
                        DataSet dt = new DataSet();
                        // For order vouchers the body layout is fetched by the card type's voucher
                        // bill number, not by _enval.
                        string strOmsBillSetView = PubFuncYH.OmsGetViewRetrunJson(ConstClass.GetVoucherBillnum(_enumCardType));
                        SetColData setCol = new SetColData(strOmsBillSetView);
                        dt = setCol.GetBodyCloSet(listbody);
                        foreach (string var in listbody)
                        {
                            // A body table missing from the fetched set is skipped, so its
                            // existing cache file is left as it was.
                            if (dt.Tables.Contains(var))
                            {
                                DataTable dtCol = new DataTable();
                                dtCol = dt.Tables[var];
                                // The name suffix comes from ConstClass.EnumCardType, while the
                                // bill number uses this dialog's _enumCardType.
                                dtCol.TableName = var + ConstClass.GetVoucherBillnum(_enumCardType) + ConstClass.EnumCardType.ToString();
                                CardFormFunc.WriteXml(var + ConstClass.GetVoucherBillnum(_enumCardType) + ConstClass.EnumCardType.ToString(), @"\SelectFieldInfo\", dtCol);
                            }
                        }

                        return true;
                    }
                    else
                    {
                        // Reaches true once the loop ends, whatever files SetColSourceTrade wrote.
                        SetColSourceTrade();
                        return true;
                    }
                }
                else
                    return false;

            }
        }


        /// <summary>
        /// Rewrites the cached body layouts for non-order trade types. Each file is named after its
        /// body table alone.
        /// </summary>
        private void SetColSourceTrade()
        {
            List<string> listbody = new List<string>();
            listbody = ConstClass.GetBodyList(_enval);
            DataSet dt = new DataSet();
            // Here the layout is fetched by the trade type's bill number from GetBillNum(_enval),
            // not by card type.
            string strOmsBillSetView = PubFuncYH.OmsGetViewRetrunJson(ConstClass.GetBillNum(_enval));
            SetColData setCol = new SetColData(strOmsBillSetView);
            dt = setCol.GetBodyCloSet(listbody);
            foreach (string var in listbody)
            {
                if (dt.Tables.Contains(var))
                {
                    CardFormFunc.WriteXml(var, @"\SelectFieldInfo\", dt.Tables[var]);
                }
            }
        }


        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closing a modal form without setting DialogResult makes it Cancel. Nothing is posted
            // and no file is written.
            this.Close();
        }

        private void gridView1_MouseWheel(object sender, MouseEventArgs e)
        {

        }

        private void gridView1_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void gridView1_MouseUp(object sender, MouseEventArgs e)
        {
            // Every mouse-up in the grid goes through ClickGridCheckBox. That call clears sorting
            // and posts the editor even when the click misses the header. Column 0's Name is
            // passed as the field name, which works because Name equals the field name.
            if (ClickGridCheckBox(gridView1, this.gridView1.Columns[0].Name, m_checkStatus, e.Location))
            {
                m_checkStatus = !m_checkStatus;
            }
        }

        private void btnSysDef_Click(object sender, EventArgs e)
        {
            string result = string.Empty;
            // Only the last call's result decides the message shown. With an empty groupsColSet,
            // result stays empty and the failure message is shown.
            foreach (string body in this.groupsColSet)
            {
                // The head branch resets by the same bill number that save uses for head layouts.
                // The body branch resets by the card type's voucher bill number.
                if (this._isHead)
                    result = PubFuncYH.OmsGetSetDefaultCol(ConstClass.GetSetColBiinum(_enval, _enumCardType), body, null);
                else
                    result = PubFuncYH.OmsGetSetDefaultCol(ConstClass.GetVoucherBillnum(_enumCardType), body, null);

            }
            if (result.Contains("200"))
            {
                DevTips.ShowMsg("恢复栏目设置成功", DevTips.MsgType.MSG);
                // The dialog is hidden before the caller refreshes, then closed. Without a
                // subscriber it stays open after the success message.
                if (RefershColsetDefaultEvent != null)
                {
                    this.Hide();
                    RefershColsetDefaultEvent();
                    this.Close();
                }
            }
            else
            {
                // The raw response is logged because the user sees only a generic warning.
                WriteLogMsg.Write(result);
                DevTips.ShowMsg("恢复栏目设置报错", DevTips.MsgType.WARN);
            }
        }

        /// <summary>
        /// Raised by btnSysDef after a reset reply containing "200". While the handler runs, the
        /// dialog is hidden, and it is closed afterwards.
        /// </summary>
        public delegate void RefershColsetDefault();
        public event RefershColsetDefault RefershColsetDefaultEvent;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Grid events are wired here: header drawing, indicator drawing and MouseUp drive the row
        /// numbers and the check-all header. The find panel is always shown. simpleButton1 has no
        /// click handler and both public constructors hide it.
        /// </summary>
        private void InitializeComponent()
        {
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.btnTop = new DevExpress.XtraEditors.SimpleButton();
            this.btnBottom = new DevExpress.XtraEditors.SimpleButton();
            this.btnUp = new DevExpress.XtraEditors.SimpleButton();
            this.btnDown = new DevExpress.XtraEditors.SimpleButton();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnMoveTo = new DevExpress.XtraEditors.SimpleButton();
            this.seRowIndex = new DevExpress.XtraEditors.SpinEdit();
            this.btnSysDef = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.seRowIndex.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControl1
            // 
            this.gridControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridControl1.Cursor = System.Windows.Forms.Cursors.Default;
            this.gridControl1.Location = new System.Drawing.Point(12, 12);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(628, 471);
            this.gridControl1.TabIndex = 0;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsFind.AlwaysVisible = true;
            this.gridView1.OptionsMenu.EnableColumnMenu = false;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.CustomDrawColumnHeader += new DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventHandler(this.gridView1_CustomDrawColumnHeader);
            this.gridView1.CustomDrawRowIndicator += new DevExpress.XtraGrid.Views.Grid.RowIndicatorCustomDrawEventHandler(this.gridView1_CustomDrawRowIndicator);
            this.gridView1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gridView1_MouseUp);
            this.gridView1.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.gridView1_MouseWheel);
            this.gridView1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gridView1_MouseMove);
            // 
            // btnTop
            // 
            this.btnTop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTop.Location = new System.Drawing.Point(653, 12);
            this.btnTop.Name = "btnTop";
            this.btnTop.Size = new System.Drawing.Size(71, 23);
            this.btnTop.TabIndex = 2;
            this.btnTop.Text = "置顶";
            this.btnTop.Click += new System.EventHandler(this.btnTop_Click);
            // 
            // btnBottom
            // 
            this.btnBottom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBottom.Location = new System.Drawing.Point(653, 43);
            this.btnBottom.Name = "btnBottom";
            this.btnBottom.Size = new System.Drawing.Size(71, 23);
            this.btnBottom.TabIndex = 3;
            this.btnBottom.Text = "置底";
            this.btnBottom.Click += new System.EventHandler(this.btnBottom_Click);
            // 
            // btnUp
            // 
            this.btnUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUp.Location = new System.Drawing.Point(653, 74);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(71, 23);
            this.btnUp.TabIndex = 4;
            this.btnUp.Text = "上移";
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // btnDown
            // 
            this.btnDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDown.Location = new System.Drawing.Point(653, 105);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(71, 23);
            this.btnDown.TabIndex = 5;
            this.btnDown.Text = "下移";
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(645, 430);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(86, 23);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "确定";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(645, 459);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(86, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnMoveTo
            // 
            this.btnMoveTo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMoveTo.Location = new System.Drawing.Point(653, 164);
            this.btnMoveTo.Name = "btnMoveTo";
            this.btnMoveTo.Size = new System.Drawing.Size(71, 23);
            this.btnMoveTo.TabIndex = 12;
            this.btnMoveTo.Text = "移动到";
            this.btnMoveTo.Click += new System.EventHandler(this.btnMoveTo_Click);
            // 
            // seRowIndex
            // 
            this.seRowIndex.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.seRowIndex.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.seRowIndex.Location = new System.Drawing.Point(653, 136);
            this.seRowIndex.Name = "seRowIndex";
            this.seRowIndex.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.seRowIndex.Size = new System.Drawing.Size(71, 20);
            this.seRowIndex.TabIndex = 14;
            // 
            // btnSysDef
            // 
            this.btnSysDef.Location = new System.Drawing.Point(645, 401);
            this.btnSysDef.Name = "btnSysDef";
            this.btnSysDef.Size = new System.Drawing.Size(86, 23);
            this.btnSysDef.TabIndex = 15;
            this.btnSysDef.Text = "恢复默认设置";
            this.btnSysDef.Click += new System.EventHandler(this.btnSysDef_Click);
            // 
            // simpleButton1
            // 
            this.simpleButton1.Location = new System.Drawing.Point(645, 372);
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Size = new System.Drawing.Size(86, 23);
            this.simpleButton1.TabIndex = 16;
            this.simpleButton1.Text = "读取公共设置";
            // 
            // FrmColset
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(732, 495);
            this.Controls.Add(this.simpleButton1);
            this.Controls.Add(this.btnSysDef);
            this.Controls.Add(this.seRowIndex);
            this.Controls.Add(this.btnMoveTo);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnDown);
            this.Controls.Add(this.btnUp);
            this.Controls.Add(this.btnBottom);
            this.Controls.Add(this.btnTop);
            this.Controls.Add(this.gridControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "FrmColset";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "栏目设置";
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.seRowIndex.Properties)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
