// Stand-in for the DevExpress WinForms controls of namespaces DevExpress.XtraGrid, DevExpress.XtraGrid.Columns,
// DevExpress.XtraGrid.Localization and DevExpress.XtraGrid.Editors, written on System.Windows.Forms:
// GridControl hosts a DataGridView that its MainView fills and drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid
{
    public enum ColumnFilterMode { Value, DisplayText }
    public enum FormatConditionEnum { None, Expression }

    /// <summary>表格控件：内部一个 DataGridView，由 MainView 按其列显示 DataSource 的数据。</summary>
    public class GridControl : UserControl, ISupportInitialize
    {
        public const int InvalidRowHandle = -2147483648;
        public const int NewItemRowHandle = -2147483647;

        object dataSource;
        BaseView mainView, focusedView;
        internal readonly DataGridView Grid = new DataGridView
        {
            Dock = DockStyle.Fill,
            AutoGenerateColumns = false,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            BackgroundColor = System.Drawing.SystemColors.Window,
            RowHeadersWidth = 24
        };

        public GridControl()
        {
            Controls.Add(Grid);
            Grid.Enter += (s, e) =>
            {
                // 表格得到焦点时，焦点视图变为主视图
                if (focusedView == mainView) return;
                focusedView = mainView;
                FocusedViewChanged?.Invoke(this, new ViewFocusEventArgs(mainView));
            };
        }

        /// <summary>数据源：DataTable（显示其 DefaultView）、DataView、BindingSource 或列表。</summary>
        public object DataSource
        {
            get { return dataSource; }
            set
            {
                if (value == dataSource) return;
                dataSource = value;
                (mainView as ColumnView)?.Bind(false);
            }
        }

        public BaseView MainView
        {
            get { return mainView; }
            set
            {
                mainView = value;
                if (value == null) return;
                value.GridControl = this;
                (value as ColumnView)?.Bind(false);
            }
        }

        public List<BaseView> ViewCollection { get; } = new List<BaseView>();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public GridLevelNode LevelTree { get; } = new GridLevelNode();
        public GridControlNavigator EmbeddedNavigator { get; } = new GridControlNavigator();
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();

        public event ViewFocusEventHandler FocusedViewChanged;

        /// <summary>
        /// BeginInit and EndInit do nothing in this stub, so settings made between them take effect
        /// at once, whereas in DevExpress the grid holds back such updates until EndInit.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }
        public void BeginUpdate() { Grid.SuspendLayout(); }
        public void EndUpdate() { Grid.ResumeLayout(); RefreshDataSource(); }

        /// <summary>重新读取数据源（列表的增删改在此之后显示），焦点行尽量保持。</summary>
        public void RefreshDataSource() { (mainView as ColumnView)?.Bind(true); }

        public void ExportToXls(string filePath) { (mainView as ColumnView)?.ExportToExcel(filePath); }
        /// <summary>
        /// The options argument is ignored and the separator is always a comma, unlike DevExpress,
        /// where CsvExportOptions sets the separator and other export settings.
        /// </summary>
        public void ExportToCsv(string filePath, DevExpress.XtraPrinting.CsvExportOptions options) { (mainView as ColumnView)?.Export(filePath, ","); }

        protected override void OnContextMenuStripChanged(EventArgs e)
        {
            Grid.ContextMenuStrip = ContextMenuStrip;
            base.OnContextMenuStripChanged(e);
        }
    }

    public class GridControlNavigator
    {
        public Padding Margin { get; set; }
    }

    /// <summary>主从表的层级节点（设计器里登记从表模板）。</summary>
    public class GridLevelNode
    {
        public string RelationName { get; set; }
        public BaseView LevelTemplate { get; set; }
        public GridLevelNodeCollection Nodes { get; } = new GridLevelNodeCollection();
    }

    public class GridLevelNodeCollection : List<GridLevelNode> { }

    public class GridSummaryItem
    {
        public SummaryItemType SummaryType { get; set; } = SummaryItemType.None;
        public string FieldName { get; set; }
        public string DisplayFormat { get; set; }
    }

    public class GridColumnSummaryItem : GridSummaryItem { }

    public class GridGroupSummaryItemCollection : List<GridSummaryItem>
    {
        /// <summary>
        /// The column argument is ignored here, unlike DevExpress, which uses it to show the group
        /// summary under that column in the group footer.
        /// </summary>
        public GridSummaryItem Add(SummaryItemType summaryType, string fieldName, GridColumn showInGroupColumnFooter, string displayFormat)
        {
            GridSummaryItem item = new GridSummaryItem { SummaryType = summaryType, FieldName = fieldName, DisplayFormat = displayFormat };
            Add(item);
            return item;
        }
    }

    /// <summary>条件格式的设置（按 Expression 改单元格外观）；此表格只保存设置。</summary>
    public class StyleFormatCondition
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public bool ApplyToRow { get; set; }
        public GridColumn Column { get; set; }
        public FormatConditionEnum Condition { get; set; }
        public bool Enabled { get; set; } = true;
        public string Expression { get; set; }
    }

    public class ViewFocusEventArgs : EventArgs
    {
        public ViewFocusEventArgs(BaseView view) { View = view; }
        public BaseView View { get; }
    }

    public delegate void ViewFocusEventHandler(object sender, ViewFocusEventArgs e);
}

namespace DevExpress.XtraGrid.Columns
{
    public enum FixedStyle { None, Left }
    public enum FilterPopupMode { Default, CheckedList }
    public enum AutoFilterCondition { Default, Contains }

    /// <summary>列的行为选项；影响显示的几项一改就让视图重排其列，可编辑性只改列的只读（当前单元格不动）。</summary>
    public class OptionsColumn
    {
        readonly GridColumn column;
        bool allowEdit = true, readOnly, showCaption = true, allowSize = true;
        DefaultBoolean allowSort = DefaultBoolean.Default;
        internal OptionsColumn(GridColumn column) { this.column = column; }
        public bool AllowEdit { get { return allowEdit; } set { allowEdit = value; column.view?.OnEditChanged(); } }
        public bool ReadOnly { get { return readOnly; } set { readOnly = value; column.view?.OnEditChanged(); } }
        public bool ShowCaption { get { return showCaption; } set { showCaption = value; column.Changed(); } }
        public bool AllowSize { get { return allowSize; } set { allowSize = value; column.Changed(); } }
        public DefaultBoolean AllowSort { get { return allowSort; } set { allowSort = value; column.Changed(); } }
        public bool AllowMove { get; set; } = true;
    }

    public class OptionsColumnFilter
    {
        public FilterPopupMode FilterPopupMode { get; set; }
        public AutoFilterCondition AutoFilterCondition { get; set; }
    }

    /// <summary>表格列：绑定 FieldName，Visible/VisibleIndex 决定是否及在何处显示。</summary>
    public class GridColumn : Component
    {
        string fieldName = "", caption = "";
        int visibleIndex = -1, width = 75;
        RepositoryItem columnEdit;
        FixedStyle fixedStyle;
        ColumnSortOrder sortOrder;
        internal ColumnView view;

        public GridColumn() { OptionsColumn = new OptionsColumn(this); }

        public string Name { get; set; } = "";
        public string CustomizationCaption { get; set; }
        public string FieldName { get { return fieldName; } set { fieldName = value ?? ""; Changed(); } }
        public string Caption { get { return caption; } set { caption = value ?? ""; Changed(); } }
        public int Width { get { return width; } set { width = value; Changed(); } }
        public bool Visible
        {
            get { return visibleIndex >= 0; }
            set
            {
                if (value == Visible) return;
                visibleIndex = value ? (view == null ? 0 : view.NextVisibleIndex()) : -1;
                Changed();
            }
        }
        public int VisibleIndex { get { return visibleIndex; } set { visibleIndex = value < 0 ? -1 : value; Changed(); } }
        public RepositoryItem ColumnEdit { get { return columnEdit; } set { columnEdit = value; Changed(); } }
        public FixedStyle Fixed { get { return fixedStyle; } set { fixedStyle = value; Changed(); } }
        public ColumnSortOrder SortOrder { get { return sortOrder; } set { sortOrder = value; view?.ApplySort(); } }
        public OptionsColumn OptionsColumn { get; }
        public OptionsColumnFilter OptionsFilter { get; } = new OptionsColumnFilter();
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public ColumnFilterMode FilterMode { get; set; }
        public UnboundColumnType UnboundType { get; set; }
        public GridColumnSummaryItem SummaryItem { get; } = new GridColumnSummaryItem();
        public List<GridColumnSummaryItem> Summary { get; } = new List<GridColumnSummaryItem>();
        public ColumnView View { get { return view; } }
        public int ColumnHandle { get { return view == null ? -1 : view.Columns.IndexOf(this); } }

        /// <summary>列头显示的文字：Caption 为空时用字段名。</summary>
        internal string GetCaption() { return caption.Length > 0 ? caption : fieldName; }
        internal void Changed() { view?.OnLayoutChanged(); }
        internal void SetVisibleIndex(int index) { visibleIndex = index; }
    }

    /// <summary>卡片视图的列：设计器里登记的列都显示。</summary>
    public class LayoutViewColumn : GridColumn
    {
        public LayoutViewColumn() { SetVisibleIndex(0); }
        public DevExpress.XtraGrid.Views.Layout.LayoutViewField LayoutViewField { get; set; }
    }

    /// <summary>视图的列集合：按字段名或列名取列。</summary>
    public class GridColumnCollection : IEnumerable<GridColumn>
    {
        readonly List<GridColumn> list = new List<GridColumn>();
        readonly ColumnView view;
        internal GridColumnCollection(ColumnView view) { this.view = view; }

        public int Count { get { return list.Count; } }
        public GridColumn this[int index] { get { return list[index]; } }
        public GridColumn this[string fieldName] { get { return ColumnByFieldName(fieldName) ?? list.Find(c => c.Name == fieldName); } }

        public GridColumn ColumnByFieldName(string fieldName) { return list.Find(c => c.FieldName == fieldName); }
        internal int IndexOf(GridColumn column) { return list.IndexOf(column); }
        public bool Contains(GridColumn column) { return list.Contains(column); }

        public GridColumn Add() { return Add(new GridColumn()); }
        GridColumn Add(GridColumn column)
        {
            column.view = view;
            list.Add(column);
            view.OnLayoutChanged();
            return column;
        }
        public GridColumn AddField(string fieldName) { return Add(new GridColumn { FieldName = fieldName }); }
        public void AddRange(GridColumn[] columns) { foreach (GridColumn c in columns) Add(c); }
        public void Clear()
        {
            foreach (GridColumn c in list) c.view = null;
            list.Clear();
            view.OnLayoutChanged();
        }

        public IEnumerator<GridColumn> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }
}

namespace DevExpress.XtraGrid.Localization
{
    public enum GridStringId { }

    /// <summary>表格界面文字；Active 可换成自定义的本地化类。</summary>
    public class GridLocalizer
    {
        public static GridLocalizer Active { get; set; } = new GridLocalizer();
        /// <summary>
        /// Returns the name of the enum member, and because GridStringId has no members here, that
        /// is the number as text. DevExpress instead returns the built-in interface text for each
        /// id.
        /// </summary>
        public virtual string GetLocalizedString(GridStringId id) { return id.ToString(); }
    }
}

namespace DevExpress.XtraGrid.Editors
{
    /// <summary>SearchLookUpEdit 下拉窗口里的内容面板。</summary>
    public class SearchEditLookUpPopup : UserControl
    {
    }
}
