// Stand-in for the DevExpress WinForms controls of namespaces DevExpress.XtraGrid.Views.Base, DevExpress.XtraGrid.Views.Grid
// and DevExpress.XtraGrid.Views.Grid.ViewInfo, written on System.Windows.Forms: a view reads and writes the rows of the
// GridControl's data source by row handle (the visible row index) and shows its columns in the GridControl's DataGridView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ScrollVisibility { Auto, Never, Always }

    /// <summary>视图的公共部分：名称、所属表格、鼠标键盘事件。</summary>
    public abstract class BaseView : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public virtual GridControl GridControl { get; set; }
        public BorderStyles BorderStyle { get; set; }

        public event EventHandler Click;
        public event EventHandler DoubleClick;
        public event EventHandler DataSourceChanged;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event KeyPressEventHandler KeyPress;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;
        public event MouseEventHandler MouseMove;
        public event MouseEventHandler MouseWheel;

        public void BeginInit() { }
        public void EndInit() { }
        public virtual void RefreshData() { }
        // 布局的保存与恢复：列设置由代码每次重建，这里不另存
        public void SaveLayoutToXml(string xmlFile) { }
        public void RestoreLayoutFromXml(string xmlFile) { }

        internal void RaiseClick(EventArgs e) { Click?.Invoke(this, e); }
        internal void RaiseDoubleClick(EventArgs e) { DoubleClick?.Invoke(this, e); }
        internal void RaiseDataSourceChanged() { DataSourceChanged?.Invoke(this, EventArgs.Empty); }
        internal void RaiseKeyDown(KeyEventArgs e) { KeyDown?.Invoke(this, e); }
        internal void RaiseKeyUp(KeyEventArgs e) { KeyUp?.Invoke(this, e); }
        internal void RaiseKeyPress(KeyPressEventArgs e) { KeyPress?.Invoke(this, e); }
        internal void RaiseMouseDown(MouseEventArgs e) { MouseDown?.Invoke(this, e); }
        internal void RaiseMouseUp(MouseEventArgs e) { MouseUp?.Invoke(this, e); }
        internal void RaiseMouseMove(MouseEventArgs e) { MouseMove?.Invoke(this, e); }
        internal void RaiseMouseWheel(MouseEventArgs e) { MouseWheel?.Invoke(this, e); }
    }

    public class ColumnViewOptionsBehavior
    {
        readonly ColumnView view;
        bool editable = true, readOnly;
        internal ColumnViewOptionsBehavior(ColumnView view) { this.view = view; }
        public bool Editable { get { return editable; } set { editable = value; view.OnEditChanged(); } }
        public bool ReadOnly { get { return readOnly; } set { readOnly = value; view.OnEditChanged(); } }
        public EditorShowMode EditorShowMode { get; set; }
        public DefaultBoolean AllowAddRows { get; set; }
        public DefaultBoolean AllowDeleteRows { get; set; }
        public bool KeepGroupExpandedOnSorting { get; set; }
        public bool SummariesIgnoreNullValues { get; set; }
    }

    public class ColumnViewOptionsSelection
    {
        readonly ColumnView view;
        bool multiSelect;
        internal ColumnViewOptionsSelection(ColumnView view) { this.view = view; }
        public bool MultiSelect { get { return multiSelect; } set { multiSelect = value; view.OnLayoutChanged(); } }
        /// <summary>
        /// Only stored: SyncGrid adds no check-box selector column, while DevExpress shows one for
        /// CheckBoxRowSelect and selects single cells for CellSelect.
        /// </summary>
        public GridMultiSelectMode MultiSelectMode { get; set; }
        public int CheckBoxSelectorColumnWidth { get; set; }
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public DefaultBoolean ShowCheckBoxSelectorInColumnHeader { get; set; }
    }

    /// <summary>
    /// 有列的视图：行号（row handle）即可见行的序号 0..RowCount-1，对应数据源（DataTable 的 DefaultView、
    /// DataView、BindingSource、列表）里的同一位置；焦点行、选中行、单元格值与其事件都在这里。
    /// </summary>
    public class ColumnView : BaseView
    {
        IList rows;
        int focused = GridControl.InvalidRowHandle;
        readonly List<int> selected = new List<int>();
        bool sync, layoutPending, viewSorted, posting;
        string filter = "";
        GridControl attached;
        object editValue;
        DevExpress.XtraEditors.CheckEdit inplaceCheck;
        Action postCheck;

        public ColumnView()
        {
            Columns = new GridColumnCollection(this);
            OptionsBehavior = new ColumnViewOptionsBehavior(this);
            OptionsSelection = new ColumnViewOptionsSelection(this);
        }

        public GridColumnCollection Columns { get; }
        public ColumnViewOptionsBehavior OptionsBehavior { get; }
        public ColumnViewOptionsSelection OptionsSelection { get; }
        /// <summary>
        /// Only held: nothing in this view reads these conditions when it formats or paints cells,
        /// unlike DevExpress, where each condition restyles the cells whose values match it.
        /// </summary>
        public List<StyleFormatCondition> FormatConditions { get; } = new List<StyleFormatCondition>();

        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event CellValueChangedEventHandler CellValueChanged;
        public event CellValueChangedEventHandler CellValueChanging;
        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;

        /// <summary>本视图是其表格的主视图时，显示数据的 DataGridView。</summary>
        internal DataGridView Grid { get { return GridControl != null && GridControl.MainView == this ? GridControl.Grid : null; } }

        #region 数据
        /// <summary>取表格当前的数据源；keepFocus 为 false 时视为新数据源（焦点回到首行并发 DataSourceChanged）。</summary>
        internal void Bind(bool keepFocus)
        {
            Attach();
            object ds = GridControl == null ? null : GridControl.DataSource;
            if (ds is IListSource ls) ds = ls.GetList();
            if (rows is IBindingList old) old.ListChanged -= OnListChanged;
            rows = ds as IList;
            if (rows is IBindingList bl) bl.ListChanged += OnListChanged;
            if (Columns.Count == 0 && rows != null) PopulateColumns(rows);
            if (filter.Length > 0 && rows is DataView dv) dv.RowFilter = filter;
            int prev = focused;
            focused = RowCount == 0 ? GridControl.InvalidRowHandle : keepFocus && prev >= 0 && prev < RowCount ? prev : 0;
            selected.Clear();
            layoutPending = false;
            OnLayoutChanged();
            if (!keepFocus) RaiseDataSourceChanged();
            if (prev != focused) RaiseFocusedRowChanged();
        }

        /// <summary>按数据源的字段建列（视图还没有列时），逻辑型字段为勾选框。</summary>
        internal void PopulateColumns(IList list)
        {
            foreach (PropertyDescriptor pd in ListBindingHelper.GetListItemProperties(list))
            {
                GridColumn col = Columns.AddField(pd.Name);
                col.Name = "col" + pd.Name;
                //逻辑型字段默认用勾选框
                if (pd.PropertyType == typeof(bool)) col.ColumnEdit = new RepositoryItemCheckEdit();
                col.Visible = true;
            }
        }

        void OnListChanged(object sender, ListChangedEventArgs e)
        {
            // 代码改了正在编辑的那一行：编辑框跟着数据源，结束编辑时不把打开时的旧值写回去
            if (e.ListChangedType == ListChangedType.ItemChanged && e.NewIndex == Grid?.CurrentCell?.RowIndex) RefreshEditor();
            if (e.ListChangedType != ListChangedType.Reset && e.ListChangedType != ListChangedType.ItemAdded && e.ListChangedType != ListChangedType.ItemDeleted) return;
            // 行数变了：焦点行落回有效范围
            int prev = focused;
            if (RowCount == 0) focused = GridControl.InvalidRowHandle;
            else if (focused == GridControl.InvalidRowHandle) focused = 0;
            else if (focused >= RowCount) focused = RowCount - 1;
            if (prev != focused) RaiseFocusedRowChanged();
        }

        public int RowCount { get { return rows == null ? 0 : rows.Count; } }
        public int DataRowCount { get { return RowCount; } }
        public bool IsNewItemRow(int rowHandle) { return rowHandle == GridControl.NewItemRowHandle; }
        internal bool IsValidRowHandle(int rowHandle) { return rowHandle >= 0 && rowHandle < RowCount; }

        internal object GetRow(int rowHandle) { return IsValidRowHandle(rowHandle) ? rows[rowHandle] : null; }
        public DataRow GetDataRow(int rowHandle) { return (GetRow(rowHandle) as DataRowView)?.Row; }
        public DataRow GetFocusedDataRow() { return GetDataRow(focused); }

        /// <summary>行在数据源里的序号（DataTable 的行序号，或列表里的位置）。</summary>
        public int GetDataSourceRowIndex(int rowHandle)
        {
            DataRow row = GetDataRow(rowHandle);
            if (row != null) return row.Table.Rows.IndexOf(row);
            object item = GetRow(rowHandle);
            return item == null ? -1 : ((IList)ListBindingHelper.GetList(GridControl.DataSource)).IndexOf(item);
        }
        public int GetFocusedDataSourceRowIndex() { return GetDataSourceRowIndex(focused); }

        public object GetRowCellValue(int rowHandle, string fieldName)
        {
            object item = GetRow(rowHandle);
            if (item == null || string.IsNullOrEmpty(fieldName)) return null;
            if (item is DataRowView drv) return drv.Row.Table.Columns.Contains(fieldName) ? drv[fieldName] : null;
            PropertyDescriptor pd = TypeDescriptor.GetProperties(item).Find(fieldName, true);
            return pd == null ? null : pd.GetValue(item);
        }
        public object GetFocusedRowCellValue(string fieldName) { return GetRowCellValue(focused, fieldName); }
        public object GetFocusedRowCellValue(GridColumn column) { return column == null ? null : GetRowCellValue(focused, column.FieldName); }

        /// <summary>写入单元格值并发 CellValueChanged。</summary>
        public void SetRowCellValue(int rowHandle, string fieldName, object value)
        {
            object item = GetRow(rowHandle);
            if (item == null) return;
            if (item is DataRowView drv)
            {
                if (!drv.Row.Table.Columns.Contains(fieldName)) return;
                drv.Row[fieldName] = value ?? DBNull.Value;
            }
            else
            {
                PropertyDescriptor pd = TypeDescriptor.GetProperties(item).Find(fieldName, true);
                if (pd == null) return;
                pd.SetValue(item, value);
                if (Grid != null && rowHandle < Grid.Rows.Count) Grid.InvalidateRow(rowHandle);
            }
            RaiseCellValueChanged(CellValueChanged, rowHandle, Columns.ColumnByFieldName(fieldName), value);
        }

        /// <summary>单元格的显示文字：编辑器/显示格式转换后再经 CustomColumnDisplayText。</summary>
        public string GetRowCellDisplayText(int rowHandle, GridColumn column)
        {
            if (column == null) return "";
            object value = GetRowCellValue(rowHandle, column.FieldName);
            return GetDisplayText(column, value);
        }
        public string GetRowCellDisplayText(int rowHandle, string fieldName) { return GetRowCellDisplayText(rowHandle, Columns.ColumnByFieldName(fieldName)); }

        string GetDisplayText(GridColumn column, object value)
        {
            string text = column.ColumnEdit != null && !(column.ColumnEdit is RepositoryItemCheckEdit) && column.DisplayFormat.FormatType == FormatType.None
                ? column.ColumnEdit.GetDisplayText(value) : column.DisplayFormat.GetDisplayText(value);
            if (CustomColumnDisplayText == null) return text;
            CustomColumnDisplayTextEventArgs e = new CustomColumnDisplayTextEventArgs(column, text);
            CustomColumnDisplayText(this, e);
            return e.DisplayText;
        }

        /// <summary>当前的行过滤（DataView 的 RowFilter 语法）。</summary>
        public string ActiveFilterString
        {
            get { return filter; }
            set
            {
                // 只改本视图设过的过滤，不动代码自己在 DefaultView 上设的 RowFilter
                string old = filter;
                filter = value ?? "";
                // Only a DataView source is filtered, and the string goes to RowFilter as it
                // stands; a plain list keeps all its rows, unlike DevExpress, which filters any
                // source and reads the string as its own criteria syntax.
                if (rows is DataView dv && (filter.Length > 0 || old.Length > 0)) dv.RowFilter = filter;
            }
        }

        internal void ApplySort()
        {
            // Column sorting likewise reaches only a DataView; a plain list keeps its order,
            // whereas DevExpress sorts any data source.
            if (!(rows is DataView dv)) return;
            string sort = string.Join(",", Columns.Where(c => c.SortOrder != ColumnSortOrder.None)
                .Select(c => "[" + c.FieldName + "]" + (c.SortOrder == ColumnSortOrder.Descending ? " DESC" : " ASC")));
            if (sort.Length == 0 && !viewSorted) return;
            viewSorted = sort.Length > 0;
            dv.Sort = sort;
        }

        public void ClearSorting()
        {
            foreach (GridColumn c in Columns) if (c.SortOrder != ColumnSortOrder.None) c.SortOrder = ColumnSortOrder.None;
            if (Grid != null && Grid.SortedColumn != null && rows is DataView dv) dv.Sort = "";
        }

        /// <summary>按数据源重画；正在编辑的单元格，其编辑框也显示数据源里的值。</summary>
        public override void RefreshData()
        {
            RefreshEditor();
            Grid?.Invalidate();
        }
        /// <summary>
        /// Empty in this stub, so updates made between Begin and End still redraw at once;
        /// DevExpress holds back view updates until EndDataUpdate, which here only calls
        /// RefreshData.
        /// </summary>
        public void BeginDataUpdate() { }
        public void EndDataUpdate() { RefreshData(); }
        #endregion

        #region 编辑
        /// <summary>结束编辑：编辑框的值写回数据源，当前行的修改随即生效（不等离开该行）。</summary>
        public void CloseEditor() { postCheck?.Invoke(); Grid?.EndEdit(); (GetRow(focused) as IEditableObject)?.EndEdit(); }
        public void PostEditor() { postCheck?.Invoke(); Grid?.CommitEdit(DataGridViewDataErrorContexts.Commit); }
        /// <summary>结束编辑并把当前行的修改写回数据源。</summary>
        public void UpdateCurrentRow() { CloseEditor(); }

        bool CanEdit(GridColumn column)
        {
            return OptionsBehavior.Editable && !OptionsBehavior.ReadOnly && column.OptionsColumn.AllowEdit && !column.OptionsColumn.ReadOnly
                && (column.ColumnEdit == null || !column.ColumnEdit.ReadOnly);
        }
        #endregion

        #region 焦点与选择
        public int FocusedRowHandle
        {
            get { return focused; }
            set
            {
                if (value >= RowCount) value = RowCount - 1;
                if (value < 0 && value != GridControl.InvalidRowHandle && value != GridControl.NewItemRowHandle) return;
                if (value == focused) return;
                focused = value;
                if (OptionsSelection.MultiSelect) { selected.Clear(); if (value >= 0) selected.Add(value); }
                PushFocus();
                RaiseFocusedRowChanged();
            }
        }

        public GridColumn FocusedColumn
        {
            get { return Grid?.CurrentCell?.OwningColumn?.Tag as GridColumn ?? VisibleColumnsOrdered().FirstOrDefault(); }
            set
            {
                DataGridView g = Grid;
                DataGridViewColumn dc = g == null || value == null ? null : g.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Tag == value);
                if (dc != null && focused >= 0 && focused < g.Rows.Count) g.CurrentCell = g.Rows[focused].Cells[dc.Index];
            }
        }

        public int[] GetSelectedRows()
        {
            if (!OptionsSelection.MultiSelect) return focused >= 0 ? new[] { focused } : new int[0];
            return selected.Where(IsValidRowHandle).OrderBy(h => h).ToArray();
        }
        public int SelectedRowsCount { get { return GetSelectedRows().Length; } }
        public void SelectRange(int startRowHandle, int endRowHandle)
        {
            for (int i = Math.Min(startRowHandle, endRowHandle); i <= Math.Max(startRowHandle, endRowHandle); i++)
                if (IsValidRowHandle(i) && !selected.Contains(i)) selected.Add(i);
            PushSelection();
        }
        public void ClearSelection() { selected.Clear(); PushSelection(); }
        /// <summary>
        /// Both are empty here, so each selection change is pushed to the DataGridView at once;
        /// DevExpress holds back selection-change events until EndSelection.
        /// </summary>
        public void BeginSelection() { }
        public void EndSelection() { }

        void PushFocus()
        {
            DataGridView g = Grid;
            if (g == null || g.Columns.Count == 0) return;
            g.EndEdit();
            sync = true;
            try
            {
                if (focused >= 0 && focused < g.Rows.Count)
                    g.CurrentCell = g.Rows[focused].Cells[g.CurrentCell != null ? g.CurrentCell.ColumnIndex : 0];
            }
            finally { sync = false; }
            PushSelection();
        }

        void PushSelection()
        {
            DataGridView g = Grid;
            if (g == null) return;
            sync = true;
            try
            {
                int[] sel = GetSelectedRows();
                foreach (DataGridViewRow r in g.Rows) r.Selected = sel.Contains(r.Index);
            }
            finally { sync = false; }
        }
        #endregion

        #region DataGridView
        internal int NextVisibleIndex() { return Columns.Where(c => c.Visible).Select(c => c.VisibleIndex + 1).DefaultIfEmpty(0).Max(); }

        internal IEnumerable<GridColumn> VisibleColumnsOrdered()
        {
            return Columns.Where(c => c.Visible).Select((c, i) => new { c, i })
                .OrderBy(x => x.c.Fixed == FixedStyle.Left ? 0 : 1)
                .ThenBy(x => x.c.VisibleIndex).ThenBy(x => x.i).Select(x => x.c);
        }

        /// <summary>列或选项变了：在下一次消息循环里（句柄未建时在建好后）重排 DataGridView 的列。</summary>
        internal void OnLayoutChanged()
        {
            DataGridView g = Grid;
            if (g == null || layoutPending) return;
            layoutPending = true;
            if (g.IsHandleCreated) g.BeginInvoke(new MethodInvoker(SyncGrid));
        }

        internal virtual void ApplyOptions(DataGridView g) { }

        /// <summary>可编辑性变了：只改各列的只读，不重建列（当前单元格不动）。</summary>
        internal void OnEditChanged()
        {
            DataGridView g = Grid;
            if (g == null || layoutPending) return;
            foreach (DataGridViewColumn dc in g.Columns)
                if (dc.Tag is GridColumn c) dc.ReadOnly = !CanEdit(c);
            // 正在编辑的单元格变为只读：结束编辑
            if (g.IsCurrentCellInEditMode && g.CurrentCell.ReadOnly) g.EndEdit();
            g.Invalidate();
        }

        /// <summary>按可见列重建 DataGridView 的列并重新绑定数据。</summary>
        void SyncGrid()
        {
            layoutPending = false;
            DataGridView g = Grid;
            if (g == null || g.IsDisposed) return;
            g.EndEdit();
            sync = true;
            try
            {
                g.DataSource = null;
                g.Columns.Clear();
                g.MultiSelect = OptionsSelection.MultiSelect;
                foreach (GridColumn c in VisibleColumnsOrdered())
                {
                    bool edit = CanEdit(c);
                    DataGridViewColumn dc;
                    if (c.ColumnEdit is RepositoryItemCheckEdit) dc = new DataGridViewCheckBoxColumn { CellTemplate = new CheckCell() };
                    else if (c.ColumnEdit is RepositoryItemComboBox combo)
                    {
                        DataGridViewComboBoxColumn cc = new DataGridViewComboBoxColumn { CellTemplate = new ComboCell(), DisplayStyle = DataGridViewComboBoxDisplayStyle.DropDownButton, FlatStyle = FlatStyle.Flat };
                        foreach (object item in combo.Items) cc.Items.Add(item.ToString());
                        dc = cc;
                    }
                    else if (c.ColumnEdit is RepositoryItemButtonEdit && !(c.ColumnEdit is RepositoryItemPopupBase)) dc = new DataGridViewTextBoxColumn { CellTemplate = new ButtonCell() };
                    else dc = new DataGridViewTextBoxColumn();
                    dc.DataPropertyName = c.FieldName;
                    dc.HeaderText = c.OptionsColumn.ShowCaption ? c.GetCaption() : "";
                    dc.Width = c.Width;
                    dc.ReadOnly = !edit;
                    dc.Frozen = c.Fixed == FixedStyle.Left;
                    dc.Resizable = c.OptionsColumn.AllowSize ? DataGridViewTriState.True : DataGridViewTriState.False;
                    dc.SortMode = c.OptionsColumn.AllowSort == DefaultBoolean.False ? DataGridViewColumnSortMode.NotSortable : DataGridViewColumnSortMode.Automatic;
                    dc.Tag = c;
                    g.Columns.Add(dc);
                }
                ApplyOptions(g);
                g.DataSource = rows;
            }
            finally { sync = false; }
            PushFocus();
        }

        /// <summary>把 DataGridView 的用户操作接到本视图的事件上（每个表格只接一次）。</summary>
        void Attach()
        {
            DataGridView g = Grid;
            if (g == null || attached == GridControl) return;
            attached = GridControl;
            g.HandleCreated += (s, e) => { if (layoutPending && Grid == g) SyncGrid(); };
            g.DataBindingComplete += (s, e) => { if (!sync && Grid == g) PushFocus(); };
            g.DataError += (s, e) => e.ThrowException = false;
            g.CurrentCellChanged += (s, e) =>
            {
                if (sync || Grid != g || g.CurrentCell == null || g.CurrentCell.RowIndex == focused) return;
                focused = g.CurrentCell.RowIndex;
                RaiseFocusedRowChanged();
            };
            g.SelectionChanged += (s, e) =>
            {
                if (sync || Grid != g) return;
                selected.Clear();
                selected.AddRange(g.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index));
            };
            g.CellFormatting += (s, e) =>
            {
                if (Grid != g || e.RowIndex < 0 || !(g.Columns[e.ColumnIndex].Tag is GridColumn c)) return;
                OnCellFormatting(e, c);
                if (c.ColumnEdit is RepositoryItemCheckEdit) return;
                e.Value = GetDisplayText(c, e.Value);
                e.FormattingApplied = true;
            };
            g.CellBeginEdit += (s, e) =>
            {
                GridColumn c = g.Columns[e.ColumnIndex].Tag as GridColumn;
                posting = false;
                e.Cancel = c == null || !CanEdit(c);
                editValue = e.Cancel ? null : GetRowCellValue(e.RowIndex, c.FieldName);
            };
            g.EditingControlShowing += (s, e) => { if (g.CurrentCell.OwningColumn.Tag is GridColumn c) ShowEditValue(e.Control, c); };
            // 编辑框的值正写回数据源（其间的 ItemChanged 是这次写回）：到 CellValueChanged 为止
            g.CellValidated += (s, e) => posting = true;
            g.CellValueChanged += (s, e) =>
            {
                posting = false;
                if (Grid != g || e.RowIndex < 0 || !(g.Columns[e.ColumnIndex].Tag is GridColumn c)) return;
                object value = GetRowCellValue(e.RowIndex, c.FieldName);
                if (Equals(value, editValue)) return;
                editValue = value;
                RaiseCellValueChanged(CellValueChanged, e.RowIndex, c, value);
            };
            g.KeyDown += (s, e) => { if (Grid == g) RaiseKeyDown(e); };
            g.KeyUp += (s, e) => { if (Grid == g) RaiseKeyUp(e); };
            g.KeyPress += (s, e) => { if (Grid == g) RaiseKeyPress(e); };
            g.MouseDown += (s, e) => { if (Grid == g) OnMouseDown(e); };
            g.MouseUp += (s, e) => { if (Grid == g) RaiseMouseUp(e); };
            g.MouseMove += (s, e) => { if (Grid == g) RaiseMouseMove(e); };
            g.MouseWheel += (s, e) => { if (Grid == g) RaiseMouseWheel(e); };
            g.MouseClick += (s, e) => { if (Grid == g) RaiseClick(new DXMouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta)); };
            g.MouseDoubleClick += (s, e) => { if (Grid == g) RaiseDoubleClick(new DXMouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta)); };
            g.CellMouseClick += (s, e) =>
            {
                if (Grid != g || e.RowIndex < 0) return;
                Point p = g.PointToClient(Control.MousePosition);
                OnRowClick(new RowClickEventArgs(new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, 0), e.RowIndex));
            };
            g.CellPainting += (s, e) => { if (Grid == g && !sync) OnCellPainting(e, e.ColumnIndex >= 0 ? g.Columns[e.ColumnIndex].Tag as GridColumn : null); };
        }

        /// <summary>正在编辑的单元格在数据源里的值变了：编辑框换成这个值。</summary>
        void RefreshEditor()
        {
            DataGridView g = Grid;
            if (g == null || posting || g.EditingControl == null || !(g.CurrentCell.OwningColumn.Tag is GridColumn c)) return;
            object value = GetRowCellValue(g.CurrentCell.RowIndex, c.FieldName);
            if (Equals(value, editValue)) return;
            editValue = value;
            g.RefreshEdit();
            ShowEditValue(g.EditingControl, c);
        }

        /// <summary>编辑框里是值本身，不是显示文字。</summary>
        void ShowEditValue(Control editor, GridColumn column)
        {
            if (editor is TextBox tb && column.ColumnEdit == null) tb.Text = Convert.ToString(editValue);
        }

        /// <summary>
        /// 用户点了勾选框：以一个就地 CheckEdit 为 sender 发列编辑器的 CheckedChanged/CheckStateChanged，
        /// 再发 CellValueChanging，然后把 ValueChecked/ValueUnchecked 写回数据源（发 CellValueChanged）。
        /// </summary>
        internal void ToggleCheck(int rowHandle, GridColumn column, bool check)
        {
            RepositoryItemCheckEdit edit = (RepositoryItemCheckEdit)column.ColumnEdit;
            // 点到的行先成为焦点行（处理程序按焦点行取数据）
            FocusedRowHandle = rowHandle;
            if (inplaceCheck == null) inplaceCheck = new DevExpress.XtraEditors.CheckEdit();
            inplaceCheck.Checked = check;
            // 处理程序里 CloseEditor/PostEditor 把勾选框的值先写回单元格
            postCheck = () => SetRowCellValue(rowHandle, column.FieldName, edit.GetValue(inplaceCheck.CheckState));
            try
            {
                edit.RaiseCheckedChanged(inplaceCheck, EventArgs.Empty);
                edit.RaiseCheckStateChanged(inplaceCheck, EventArgs.Empty);
            }
            finally { postCheck = null; }
            // a handler may set the box back (e.g. a failed lock): the cell takes the box's final state
            object value = edit.GetValue(inplaceCheck.CheckState);
            RaiseCellValueChanged(CellValueChanging, rowHandle, column, value);
            SetRowCellValue(rowHandle, column.FieldName, value);
        }

        /// <summary>点了单元格里的按钮：列可编辑时以就地 ButtonEdit（值为单元格值）为 sender 发列编辑器的 ButtonClick。</summary>
        internal void PressButton(int rowHandle, GridColumn column, EditorButton button)
        {
            if (!CanEdit(column)) return;
            RepositoryItemButtonEdit edit = (RepositoryItemButtonEdit)column.ColumnEdit;
            using (DevExpress.XtraEditors.ButtonEdit inplace = new DevExpress.XtraEditors.ButtonEdit())
            {
                inplace.UseProperties(edit);
                inplace.InitEditValue(GetRowCellValue(rowHandle, column.FieldName));
                edit.RaiseButtonClick(inplace, new ButtonPressedEventArgs(button));
            }
        }

        /// <summary>按下鼠标：点列头（将排序）先结束编辑；右键先让该行成为焦点行。</summary>
        internal virtual void OnMouseDown(MouseEventArgs e)
        {
            DataGridView.HitTestInfo hit = Grid.HitTest(e.X, e.Y);
            if (hit.Type == DataGridViewHitTestType.ColumnHeader) Grid.EndEdit();
            if (e.Button == MouseButtons.Right && hit.RowIndex >= 0) FocusedRowHandle = hit.RowIndex;
            RaiseMouseDown(e);
        }
        internal virtual void OnRowClick(RowClickEventArgs e) { }
        internal virtual void OnCellFormatting(DataGridViewCellFormattingEventArgs e, GridColumn column) { }
        internal virtual void OnCellPainting(DataGridViewCellPaintingEventArgs e, GridColumn column) { }

        /// <summary>导出的内容：可见列的标题一行，再每行一行（单元格的显示文本，勾选列为 True/False）。</summary>
        IEnumerable<string[]> ExportRows()
        {
            GridColumn[] cols = VisibleColumnsOrdered().ToArray();
            yield return cols.Select(c => c.GetCaption()).ToArray();
            for (int i = 0; i < RowCount; i++)
                yield return cols.Select(c => c.ColumnEdit is RepositoryItemCheckEdit chk
                    ? (chk.GetCheckState(GetRowCellValue(i, c.FieldName)) == CheckState.Checked).ToString() : GetRowCellDisplayText(i, c)).ToArray();
        }

        /// <summary>把可见列与全部行写成文本文件（CSV 或制表符分隔）。</summary>
        internal void Export(string filePath, string separator)
        {
            Func<string, string> cell = s => separator == "," && (s.Contains(",") || s.Contains("\"") || s.Contains("\n"))
                ? "\"" + s.Replace("\"", "\"\"") + "\"" : s.Replace(separator, " ").Replace("\r", " ").Replace("\n", " ");
            using (StreamWriter w = new StreamWriter(filePath, false, Encoding.UTF8))
                foreach (string[] row in ExportRows())
                    w.WriteLine(string.Join(separator, row.Select(cell)));
        }

        /// <summary>把可见列与全部行写成 Excel 工作簿（NPOI）：.xlsx 为 Office Open XML，其余为 Excel 97-2003（.xls）。</summary>
        internal void ExportToExcel(string filePath)
        {
            NPOI.SS.UserModel.IWorkbook book = filePath.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase)
                ? (NPOI.SS.UserModel.IWorkbook)new NPOI.XSSF.UserModel.XSSFWorkbook() : new NPOI.HSSF.UserModel.HSSFWorkbook();
            NPOI.SS.UserModel.ISheet sheet = book.CreateSheet("Sheet1");
            int r = 0;
            foreach (string[] cells in ExportRows())
            {
                NPOI.SS.UserModel.IRow row = sheet.CreateRow(r++);
                for (int c = 0; c < cells.Length; c++)
                    row.CreateCell(c).SetCellValue(cells[c]);
            }
            using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                book.Write(fs);
        }
        #endregion

        /// <summary>勾选列的单元格：值与勾选状态的互换按列的 RepositoryItemCheckEdit。</summary>
        class CheckCell : DataGridViewCheckBoxCell
        {
            RepositoryItemCheckEdit Edit { get { return (OwningColumn.Tag as GridColumn)?.ColumnEdit as RepositoryItemCheckEdit; } }
            protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
            {
                return Edit != null && Edit.GetCheckState(value) == CheckState.Checked;
            }
            public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
            {
                return Edit.GetValue(true.Equals(formattedValue) || CheckState.Checked.Equals(formattedValue) ? CheckState.Checked : CheckState.Unchecked);
            }
            // 勾选即写回数据源（ToggleCheck），编辑中的值始终是单元格的当前值：结束编辑（PostEditor）不会把点击前的值写回
            public override object EditingCellFormattedValue { get { return Edit != null && Edit.GetCheckState(Value) == CheckState.Checked; } set { } }
            public override object GetEditingCellFormattedValue(DataGridViewDataErrorContexts context) { return EditingCellFormattedValue; }
            public override bool EditingCellValueChanged { get { return false; } set { } }
            protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue,
                string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
            {
                // 勾选框按换算后的勾选状态画
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);
                if ((paintParts & DataGridViewPaintParts.ContentForeground) != 0)
                    ControlPaint.DrawCheckBox(graphics, cellBounds.X + (cellBounds.Width - 13) / 2, cellBounds.Y + (cellBounds.Height - 13) / 2, 13, 13,
                        true.Equals(formattedValue) ? ButtonState.Checked | ButtonState.Flat : ButtonState.Flat);
            }
            /// <summary>单击勾选框（或按空格）：取反并立即写回。</summary>
            protected override void OnContentClick(DataGridViewCellEventArgs e)
            {
                GridColumn column = (GridColumn)OwningColumn.Tag;
                if (!ReadOnly) column.View.ToggleCheck(e.RowIndex, column, Edit.GetCheckState(Value) != CheckState.Checked);
            }
        }

        /// <summary>下拉列的单元格：列只读时画成文字（不画下拉按钮）。</summary>
        class ComboCell : DataGridViewComboBoxCell
        {
            // 图像下拉选中的说明文字存为其值（Mono 对下拉单元格不引发 CellParsing）
            public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
            {
                ImageComboBoxItem item = ((GridColumn)OwningColumn.Tag).ColumnEdit is RepositoryItemImageComboBox img ? img.Items.Cast<ImageComboBoxItem>().FirstOrDefault(i => i.Description == Convert.ToString(formattedValue)) : null;
                return item != null ? item.Value : base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
            }

            protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue,
                string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
            {
                if (!OwningColumn.ReadOnly) { base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts); return; }
                bool sel = (elementState & DataGridViewElementStates.Selected) != 0;
                using (SolidBrush b = new SolidBrush(sel ? cellStyle.SelectionBackColor : cellStyle.BackColor)) graphics.FillRectangle(b, cellBounds);
                PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
                TextRenderer.DrawText(graphics, Convert.ToString(formattedValue), cellStyle.Font, cellBounds, sel ? cellStyle.SelectionForeColor : cellStyle.ForeColor,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
        }

        /// <summary>按钮编辑器列的单元格：Buttons 自右向左画在格内，点中按钮即 PressButton。</summary>
        class ButtonCell : DataGridViewTextBoxCell
        {
            GridColumn Column { get { return (GridColumn)OwningColumn.Tag; } }

            IEnumerable<KeyValuePair<EditorButton, Rectangle>> Buttons(Rectangle cell)
            {
                int right = cell.Right - 1;
                foreach (EditorButton b in ((RepositoryItemButtonEdit)Column.ColumnEdit).Buttons.Cast<EditorButton>().Reverse())
                {
                    int w = b.Kind == ButtonPredefines.Glyph && b.Caption.Length > 0 ? TextRenderer.MeasureText(b.Caption, DataGridView.Font).Width + 8 : 20;
                    right -= w;
                    yield return new KeyValuePair<EditorButton, Rectangle>(b, new Rectangle(right, cell.Y + 1, w, cell.Height - 3));
                }
            }

            protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue,
                string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
                if ((paintParts & DataGridViewPaintParts.ContentForeground) == 0) return;
                foreach (KeyValuePair<EditorButton, Rectangle> b in Buttons(cellBounds))
                {
                    ControlPaint.DrawButton(graphics, b.Value, ButtonState.Normal);
                    TextRenderer.DrawText(graphics, b.Key.DisplayText, cellStyle.Font, b.Value, SystemColors.ControlText);
                }
            }

            protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
            {
                if (e.Button != MouseButtons.Left || e.RowIndex < 0) return;
                Point p = DataGridView.PointToClient(Control.MousePosition);
                foreach (KeyValuePair<EditorButton, Rectangle> b in Buttons(DataGridView.GetCellDisplayRectangle(ColumnIndex, e.RowIndex, false)))
                    if (b.Value.Contains(p)) { Column.View.PressButton(e.RowIndex, Column, b.Key); return; }
            }
        }

        void RaiseFocusedRowChanged() { FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(focused)); }
        void RaiseCellValueChanged(CellValueChangedEventHandler handler, int rowHandle, GridColumn column, object value)
        {
            handler?.Invoke(this, new CellValueChangedEventArgs(rowHandle, column, value));
        }
    }

    public class FilterControlEventArgs : EventArgs
    {
        public DevExpress.XtraEditors.FilterControl FilterControl { get; set; }
    }

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int focusedRowHandle) { FocusedRowHandle = focusedRowHandle; }
        public int FocusedRowHandle { get; }
    }
    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value) { RowHandle = rowHandle; Column = column; Value = value; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object Value { get; }
    }
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class CustomColumnDisplayTextEventArgs : EventArgs
    {
        public CustomColumnDisplayTextEventArgs(GridColumn column, string displayText) { Column = column; DisplayText = displayText; }
        public GridColumn Column { get; }
        public string DisplayText { get; set; }
    }
    public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);

    /// <summary>自绘参数：在 Graphics 的 Bounds 内画；Handled 为 true 时不再按默认方式画。</summary>
    public class CustomDrawEventArgs : EventArgs
    {
        public CustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance) { Cache = cache; Bounds = bounds; Appearance = appearance; }
        public GraphicsCache Cache { get; }
        public Graphics Graphics { get { return Cache.Graphics; } }
        public Rectangle Bounds { get; }
        public AppearanceObject Appearance { get; }
        public bool Handled { get; set; }
        // 只有分组面板的自绘处理程序调用它；此表格没有分组面板，也就不发那个事件
        public void DefaultDraw() { }
    }
    public delegate void CustomDrawEventHandler(object sender, CustomDrawEventArgs e);

    public class RowObjectCustomDrawEventArgs : CustomDrawEventArgs
    {
        public RowObjectCustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance) : base(cache, bounds, appearance) { }
    }
    public delegate void RowObjectCustomDrawEventHandler(object sender, RowObjectCustomDrawEventArgs e);

    public class RowCellCustomDrawEventArgs : CustomDrawEventArgs
    {
        public RowCellCustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, int rowHandle, GridColumn column, string displayText)
            : base(cache, bounds, appearance)
        {
            RowHandle = rowHandle; Column = column; DisplayText = displayText;
        }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public string DisplayText { get; }
    }
    public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid
{
    using DevExpress.XtraGrid.Views.Base;

    public enum DrawFocusRectStyle { CellFocus, RowFocus }
    public enum GridMultiSelectMode { RowSelect, CellSelect, CheckBoxRowSelect }
    public enum GridMenuType { User, Column, Row }

    public class GridOptionsView
    {
        readonly ColumnView view;
        bool columnAutoWidth = true, showIndicator = true, showColumnHeaders = true;
        internal GridOptionsView(ColumnView view) { this.view = view; }
        public bool ColumnAutoWidth { get { return columnAutoWidth; } set { columnAutoWidth = value; view.OnLayoutChanged(); } }
        public bool ShowIndicator { get { return showIndicator; } set { showIndicator = value; view.OnLayoutChanged(); } }
        public bool ShowColumnHeaders { get { return showColumnHeaders; } set { showColumnHeaders = value; view.OnLayoutChanged(); } }
        /// <summary>
        /// ShowGroupPanel, ShowFooter, ShowAutoFilterRow and the flags below are only held:
        /// ApplyOptions reads none of them, so no group panel, footer or auto-filter row appears,
        /// unlike DevExpress.
        /// </summary>
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowFooter { get; set; }
        public bool RowAutoHeight { get; set; }
        public bool ShowAutoFilterRow { get; set; }
        public bool EnableAppearanceEvenRow { get; set; }
        public bool EnableAppearanceOddRow { get; set; }
        public bool AllowHtmlDrawGroups { get; set; }
        public bool ShowDetailButtons { get; set; } = true;
        public bool ShowGroupExpandCollapseButtons { get; set; } = true;
    }

    public class GridOptionsCustomization
    {
        public bool AllowColumnMoving { get; set; } = true;
        public bool AllowColumnResizing { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public bool AllowSort { get; set; } = true;
        public bool AllowFilter { get; set; } = true;
    }

    public class GridOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableGroupPanelMenu { get; set; } = true;
    }

    public class GridOptionsLayout
    {
        public bool StoreDataSettings { get; set; } = true;
    }

    public class GridOptionsClipboard
    {
        public DefaultBoolean AllowCopy { get; set; }
        public DefaultBoolean CopyColumnHeaders { get; set; }
    }

    public class GridOptionsDetail
    {
        public bool ShowDetailTabs { get; set; } = true;
        public bool SmartDetailExpand { get; set; } = true;
    }

    public class GridOptionsFind
    {
        public bool AlwaysVisible { get; set; }
    }

    public class GridOptionsNavigation
    {
        public bool AutoFocusNewRow { get; set; }
    }

    public class GridViewAppearances
    {
        /// <summary>
        /// These appearances are never applied when cells are formatted, unlike DevExpress, which
        /// paints even, odd and focused rows with them when the matching options are on.
        /// </summary>
        public AppearanceObject EvenRow { get; } = new AppearanceObject();
        public AppearanceObject OddRow { get; } = new AppearanceObject();
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
    }

    /// <summary>表格视图：在 ColumnView 之上加选项、行头、右键菜单、点击定位与自绘事件。</summary>
    public class GridView : ColumnView
    {
        int indicatorWidth = -1, rowHeight = -1, topRowIndex;

        public GridView() { OptionsView = new GridOptionsView(this); }

        public GridOptionsView OptionsView { get; }
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
        public GridOptionsLayout OptionsLayout { get; } = new GridOptionsLayout();
        public GridOptionsClipboard OptionsClipboard { get; } = new GridOptionsClipboard();
        public GridOptionsDetail OptionsDetail { get; } = new GridOptionsDetail();
        public GridOptionsFind OptionsFind { get; } = new GridOptionsFind();
        public GridOptionsNavigation OptionsNavigation { get; } = new GridOptionsNavigation();
        public GridViewAppearances Appearance { get; } = new GridViewAppearances();
        public GridGroupSummaryItemCollection GroupSummary { get; } = new GridGroupSummaryItemCollection();
        public DrawFocusRectStyle FocusRectStyle { get; set; }
        public ScrollVisibility VertScrollVisibility { get; set; }
        public ScrollVisibility HorzScrollVisibility { get; set; }
        public int FooterPanelHeight { get; set; }
        public int FixedLineWidth { get; set; }
        public int HorzScrollStep { get; set; }
        public int IndicatorWidth { get { return indicatorWidth; } set { if (indicatorWidth == value) return; indicatorWidth = value; OnLayoutChanged(); } }
        public int RowHeight { get { return rowHeight; } set { rowHeight = value; OnLayoutChanged(); } }

        /// <summary>首个可见行。</summary>
        public int TopRowIndex
        {
            get { return Grid != null && Grid.Rows.Count > 0 ? Grid.FirstDisplayedScrollingRowIndex : topRowIndex; }
            set
            {
                topRowIndex = value;
                if (Grid != null && value >= 0 && value < Grid.Rows.Count) Grid.FirstDisplayedScrollingRowIndex = value;
            }
        }

        public IList<GridColumn> VisibleColumns { get { return VisibleColumnsOrdered().ToList(); } }

        public event RowClickEventHandler RowClick;
        public event RowStyleEventHandler RowStyle;
        public event PopupMenuShowingEventHandler PopupMenuShowing;
        /// <summary>
        /// Never raised: C# lets only GridView raise it, and GridView has no call to it. The same
        /// holds for CustomDrawFooter, CustomDrawFooterCell, CustomDrawGroupPanel,
        /// MasterRowExpanding and MasterRowGetChildList. DevExpress raises them when it measures
        /// rows, draws the footer and group panel, or expands master rows.
        /// </summary>
        public event RowHeightEventHandler CalcRowHeight;
        public event RowCellCustomDrawEventHandler CustomDrawCell;
        public event RowIndicatorCustomDrawEventHandler CustomDrawRowIndicator;
        public event ColumnHeaderCustomDrawEventHandler CustomDrawColumnHeader;
        public event RowObjectCustomDrawEventHandler CustomDrawFooter;
        public event FooterCellCustomDrawEventHandler CustomDrawFooterCell;
        public event CustomDrawEventHandler CustomDrawGroupPanel;
        public event MasterRowCanExpandEventHandler MasterRowExpanding;
        public event MasterRowGetChildListEventHandler MasterRowGetChildList;

        public void BestFitColumns() { Grid?.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells); }
        /// <summary>
        /// Empty because this view never groups rows; DevExpress ungroups every grouped column
        /// here.
        /// </summary>
        public void ClearGrouping() { }
        /// <summary>主从表的从表视图；此表格不展开从表，没有从表视图。</summary>
        public BaseView GetDetailView(int rowHandle, int relationIndex) { return null; }

        /// <summary>坐标（表格控件内）处是哪一行、哪一列。</summary>
        public GridHitInfo CalcHitInfo(int x, int y) { return CalcHitInfo(new Point(x, y)); }
        public GridHitInfo CalcHitInfo(Point pt)
        {
            GridHitInfo info = new GridHitInfo();
            if (Grid == null) return info;
            DataGridView.HitTestInfo hit = Grid.HitTest(pt.X, pt.Y);
            if (hit.ColumnIndex >= 0) info.Column = Grid.Columns[hit.ColumnIndex].Tag as GridColumn;
            if (hit.RowIndex >= 0) info.RowHandle = hit.RowIndex;
            info.InRowCell = hit.Type == DataGridViewHitTestType.Cell;
            info.InRow = info.InRowCell || hit.Type == DataGridViewHitTestType.RowHeader;
            info.InColumn = hit.Type == DataGridViewHitTestType.ColumnHeader;
            return info;
        }

        internal override void ApplyOptions(DataGridView g)
        {
            g.AutoSizeColumnsMode = OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
            g.RowHeadersVisible = OptionsView.ShowIndicator;
            if (indicatorWidth > 3) g.RowHeadersWidth = indicatorWidth;
            g.ColumnHeadersVisible = OptionsView.ShowColumnHeaders;
            if (rowHeight > 0) g.RowTemplate.Height = rowHeight;
            // Always is treated as Auto: the DataGridView shows a bar only when content overflows,
            // while DevExpress keeps a bar set to Always visible at all times.
            g.ScrollBars = (VertScrollVisibility == ScrollVisibility.Never ? ScrollBars.None : ScrollBars.Vertical)
                | (HorzScrollVisibility == ScrollVisibility.Never ? ScrollBars.None : ScrollBars.Horizontal);
            g.AllowUserToResizeColumns = OptionsCustomization.AllowColumnResizing;
            g.AllowUserToOrderColumns = OptionsCustomization.AllowColumnMoving;
            if (!OptionsCustomization.AllowSort) foreach (DataGridViewColumn dc in g.Columns) dc.SortMode = DataGridViewColumnSortMode.NotSortable;
        }

        /// <summary>右键：先发 PopupMenuShowing，处理程序加进 Menu 的项随后弹出。</summary>
        internal override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Right || PopupMenuShowing == null) return;
            GridHitInfo hit = CalcHitInfo(e.Location);
            PopupMenuShowingEventArgs args = new PopupMenuShowingEventArgs(hit.InColumn ? GridMenuType.Column : hit.InRow ? GridMenuType.Row : GridMenuType.User, hit);
            PopupMenuShowing(this, args);
            if (args.Menu.Items.Count > 0) args.Menu.ShowPopup(Grid, e.Location);
        }

        internal override void OnRowClick(RowClickEventArgs e) { RowClick?.Invoke(this, e); }

        internal override void OnCellFormatting(DataGridViewCellFormattingEventArgs e, GridColumn column)
        {
            if (RowStyle == null) return;
            // Raised for every cell that is formatted, so a handler runs once per cell of a row
            // and again on each repaint; DevExpress raises it once per row. Only the back and fore
            // colours are taken from the appearance.
            RowStyleEventArgs args = new RowStyleEventArgs(e.RowIndex);
            RowStyle(this, args);
            if (!args.Appearance.BackColor.IsEmpty) e.CellStyle.BackColor = args.Appearance.BackColor;
            if (!args.Appearance.ForeColor.IsEmpty) e.CellStyle.ForeColor = args.Appearance.ForeColor;
        }

        /// <summary>单元格、行头、列头的自绘事件；未 Handled 时按改过的外观照常画。</summary>
        internal override void OnCellPainting(DataGridViewCellPaintingEventArgs e, GridColumn column)
        {
            Rectangle r = e.CellBounds;
            AppearanceObject app = new AppearanceObject { BackColor = e.CellStyle.BackColor, ForeColor = e.CellStyle.ForeColor, Font = e.CellStyle.Font };
            if (e.RowIndex >= 0 && column != null && CustomDrawCell != null && r.Width > 0 && r.Height > 0)
            {
                // 处理程序画在透明底图上：默认内容按它改过的外观画好之后再叠上去
                using (Bitmap bmp = new Bitmap(r.Width, r.Height))
                using (Graphics bg = Graphics.FromImage(bmp))
                using (GraphicsCache cache = new GraphicsCache(bg))
                {
                    bg.TranslateTransform(-r.X, -r.Y);
                    RowCellCustomDrawEventArgs args = new RowCellCustomDrawEventArgs(cache, r, app, e.RowIndex, column, Convert.ToString(e.FormattedValue));
                    CustomDrawCell(this, args);
                    e.CellStyle.BackColor = app.BackColor;
                    e.CellStyle.ForeColor = app.ForeColor;
                    e.CellStyle.Font = app.Font;
                    if (!args.Handled) e.Paint(e.ClipBounds, e.PaintParts);
                    e.Graphics.DrawImage(bmp, r.Location);
                    e.Handled = true;
                }
            }
            else if (e.RowIndex >= 0 && e.ColumnIndex < 0 && CustomDrawRowIndicator != null)
            {
                RowIndicatorCustomDrawEventArgs args = new RowIndicatorCustomDrawEventArgs(new GraphicsCache(e.Graphics), r, app, e.RowIndex);
                CustomDrawRowIndicator(this, args);
                if (args.Handled || string.IsNullOrEmpty(args.Info.DisplayText)) { e.Handled = args.Handled; return; }
                e.PaintBackground(r, false);
                TextRenderer.DrawText(e.Graphics, args.Info.DisplayText, app.Font, r, app.ForeColor);
                e.Handled = true;
            }
            else if (e.RowIndex < 0 && column != null && CustomDrawColumnHeader != null)
            {
                GraphicsCache cache = new GraphicsCache(e.Graphics);
                ColumnHeaderCustomDrawEventArgs args = new ColumnHeaderCustomDrawEventArgs(cache, r, app, column, new HeaderObjectInfoArgs { Cache = cache, Bounds = r });
                CustomDrawColumnHeader(this, args);
                e.Handled = args.Handled;
            }
        }
    }

    /// <summary>列头自绘时画列头背景与边框。</summary>
    public class HeaderObjectPainter
    {
        public void DrawObject(HeaderObjectInfoArgs info)
        {
            info.Cache.FillRectangle(info.Cache.GetSolidBrush(SystemColors.Control), info.Bounds);
            info.Cache.DrawRectangle(info.Cache.GetPen(SystemColors.ControlDark), new Rectangle(info.Bounds.X, info.Bounds.Y, info.Bounds.Width - 1, info.Bounds.Height - 1));
        }
    }

    public class ColumnHeaderCustomDrawEventArgs : CustomDrawEventArgs
    {
        public ColumnHeaderCustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, GridColumn column, HeaderObjectInfoArgs info)
            : base(cache, bounds, appearance)
        {
            Column = column; Info = info;
        }
        public GridColumn Column { get; }
        public HeaderObjectInfoArgs Info { get; }
        public HeaderObjectPainter Painter { get; } = new HeaderObjectPainter();
    }
    public delegate void ColumnHeaderCustomDrawEventHandler(object sender, ColumnHeaderCustomDrawEventArgs e);

    public class IndicatorObjectInfoArgs
    {
        public string DisplayText { get; set; }
        public bool IsRowIndicator { get; set; }
    }

    public class RowIndicatorCustomDrawEventArgs : CustomDrawEventArgs
    {
        public RowIndicatorCustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, int rowHandle) : base(cache, bounds, appearance)
        {
            RowHandle = rowHandle;
            Info = new IndicatorObjectInfoArgs { IsRowIndicator = rowHandle >= 0 };
        }
        public int RowHandle { get; }
        public IndicatorObjectInfoArgs Info { get; }
    }
    public delegate void RowIndicatorCustomDrawEventHandler(object sender, RowIndicatorCustomDrawEventArgs e);

    public class FooterCellInfoArgs
    {
        public string DisplayText { get; set; }
    }

    public class FooterCellCustomDrawEventArgs : CustomDrawEventArgs
    {
        public FooterCellCustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance) : base(cache, bounds, appearance) { }
        public FooterCellInfoArgs Info { get; } = new FooterCellInfoArgs();
    }
    public delegate void FooterCellCustomDrawEventHandler(object sender, FooterCellCustomDrawEventArgs e);

    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(GridMenuType menuType, GridHitInfo hitInfo) { MenuType = menuType; HitInfo = hitInfo; }
        public GridMenuType MenuType { get; }
        public GridHitInfo HitInfo { get; }
        public DXPopupMenu Menu { get; } = new DXPopupMenu();
    }
    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    public class RowClickEventArgs : MouseEventArgs
    {
        public RowClickEventArgs(MouseEventArgs e, int rowHandle) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta) { RowHandle = rowHandle; }
        public int RowHandle { get; }
    }
    public delegate void RowClickEventHandler(object sender, RowClickEventArgs e);

    public class RowHeightEventArgs : EventArgs
    {
        public RowHeightEventArgs(int rowHandle, int rowHeight) { RowHandle = rowHandle; RowHeight = rowHeight; }
        public int RowHandle { get; }
        public int RowHeight { get; set; }
    }
    public delegate void RowHeightEventHandler(object sender, RowHeightEventArgs e);

    public class RowStyleEventArgs : EventArgs
    {
        public RowStyleEventArgs(int rowHandle) { RowHandle = rowHandle; }
        public int RowHandle { get; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }
    public delegate void RowStyleEventHandler(object sender, RowStyleEventArgs e);

    public class MasterRowCanExpandEventArgs : EventArgs { }
    public delegate void MasterRowCanExpandEventHandler(object sender, MasterRowCanExpandEventArgs e);

    public class MasterRowGetChildListEventArgs : EventArgs { }
    public delegate void MasterRowGetChildListEventHandler(object sender, MasterRowGetChildListEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    /// <summary>CalcHitInfo 的结果：点中的行（行号）与列，以及点在行、单元格还是列头上。</summary>
    public class GridHitInfo
    {
        public int RowHandle { get; internal set; } = GridControl.InvalidRowHandle;
        public GridColumn Column { get; internal set; }
        public bool InRow { get; internal set; }
        public bool InRowCell { get; internal set; }
        public bool InColumn { get; internal set; }
    }
}
