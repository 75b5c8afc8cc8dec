/*
 * Shows reference data in one of two ways: as a paged DevExpress grid with a checkbox column, or
 * as a tree list when the shared info holds "treeData" and no rows. Every configuration property
 * reads and writes the static info object, so all instances of this control share one set of
 * values. A host sets the properties and calls InitDevDT. Search, paging and page-size changes
 * update info and then call RefreshDEV, which rebinds the grid to info.DevDT and rewrites the
 * pager captions. Submit or double-click collects the checked rows, raises
 * eventCtrlReferOKClicked, and then ClearAll resets the filter, data and page index.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.CommonCls.CommonMethod;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using System.Drawing.Drawing2D;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraEditors.Controls;
using Newtonsoft.Json;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;

namespace SelsaRo.U8.OrderCenter.PopDevRefCtrl
{
    public partial class CustomDevExpress : UserControl
    {
        /// <summary>
        /// Toggled by CheckedRow after each pass, and every row receives its negation. The first
        /// click checks all rows and the second unchecks them, whatever the user ticked by hand in
        /// between.
        /// </summary>
        private bool checkStatus;

        // ‘是否单选’属性，控制复选框。
        private bool isSingleSelect = false;
        /// <summary>
        /// Static, so it is shared by every instance. Constructing any new control nulls DevDT and
        /// DevMeta for all of them.
        /// </summary>
        public static MODEL.IDevInfo info = new MODEL.DEVInfo();

        /// <summary>
        /// Receives the table of chosen rows. It is raised from the submit button, a grid
        /// double-click and a tree double-click, always before ClearAll runs.
        /// </summary>
        public delegate void CtrlReferOKClickedHandle(DataTable dtReturn);
        public event CtrlReferOKClickedHandle eventCtrlReferOKClicked;

        /// <summary>
        /// Raised by the return button after the control has already disposed itself.
        /// </summary>
        public delegate void CtrlReferReturnClickedHandle();
        public event CtrlReferReturnClickedHandle eventCtrlReferReturnClicked;

        /// <summary>
        /// Cached on every change of the search box and read by the Enter-key handler instead of
        /// the bar item's EditValue.
        /// </summary>
        private string valueSearchTxt = "";//搜索框中的搜索内容
        /// <summary>
        /// The last page index written by initPageInfo. txt_goto falls back to this text when its
        /// input parses to zero or fails to parse.
        /// </summary>
        private string pageNum = "1";

        /// <summary>
        /// InitializeComponent must run first because DEVContent and the bar items are created
        /// there. Fixed column order combined with resizing keeps the layout that initColumnStyle
        /// applies from metadata iOrder.
        /// </summary>
        public CustomDevExpress()
        {
            InitializeComponent();
            DEVContent.OptionsCustomization.AllowColumnMoving = false;
            DEVContent.OptionsCustomization.AllowColumnResizing = true;
            info.DevDT = null;
            info.DevMeta = null;
            info.Helper = Helper;
        }

        /// <summary>
        /// 暴露GridControl给外部
        /// </summary>
        public DevExpress.XtraGrid.GridControl gridControl
        {
            get 
            {
                return DEVGridControl;
            }
        }

        /// <summary>
        /// 暴露GridView给外部
        /// </summary>
        public DevExpress.XtraGrid.Views.Grid.GridView gridView
        {
            get 
            {
                return DEVContent;
            }
        }

        /// <summary>
        /// 设置/获取ispopref/IsSingleSelect
        /// </summary>
        public bool IsSingleSelect
        {
            get 
            {
                return isSingleSelect;
            }
            // Hides the check-all button when true. There is no branch that shows it again, so
            // setting false later leaves it hidden.
            set
            {
                this.isSingleSelect = value;
                if (isSingleSelect == true)
                {
                    this.bt_checkAll.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                }
            }
        }

        #region 响应逻辑
        /// <summary>
        /// Writes the size both to PageInfo and to the string value posted with requests. Any
        /// exception, for example from a null PageInfo, is swallowed.
        /// </summary>
        public void setPageSize(int pageSize) 
        {
            try
            {
               info.PageInfo.PageSize = pageSize;
               info.PostDataValue.PostPageSize = pageSize.ToString();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Replaces the default expand glyph. The node bounds shrink by 2 px at top and bottom, get
        /// a flat fill in BackColor and a gray border, and then a centred bold "-" (expanded) or
        /// "+" (collapsed) two points smaller. Setting Handled stops the default button from
        /// drawing over it.
        /// </summary>
        private void TreeList1_CustomDrawNodeButton(object sender, DevExpress.XtraTreeList.CustomDrawNodeButtonEventArgs e)
        {
            var rect = Rectangle.Inflate(e.Bounds, 0, -2);
            var brush = e.Cache.GetGradientBrush(rect, this.BackColor, this.BackColor, LinearGradientMode.ForwardDiagonal);
            e.Cache.FillRectangle(brush, rect);
            var Pen = e.Cache.GetPen(Color.Gray);
            e.Cache.DrawRectangle(Pen, rect);
            var ch = e.Expanded ? "-" : "+";
            var strFormat = e.Appearance.GetStringFormat();
            strFormat.Alignment = StringAlignment.Center;
            strFormat.LineAlignment = StringAlignment.Center;
            e.Appearance.FontSizeDelta = -2;
            e.Appearance.FontStyleDelta = FontStyle.Bold;
            e.Cache.DrawString(ch, e.Appearance.Font, e.Cache.GetSolidBrush(this.ForeColor),
                rect, strFormat);
            e.Handled = true;
        }

        /// <summary>
        /// Only a left double-click with exactly one selected node counts. The node's id and name
        /// go into a fresh one-row string table, which is stored in SelectDT, passed to the OK
        /// event and then released by ClearAll.
        /// </summary>
        private void TreeList1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left) 
            {
                TreeList tree = sender as TreeList;
                if (tree != null && tree.Selection.Count == 1) 
                {
                    object id = null;
                    object name = null;
                    id = tree.Selection[0].GetValue("id");
                    name = tree.Selection[0].GetValue("name");
                    DataTable dt = new DataTable();
                    dt.Columns.Add("id",Type.GetType("System.String"));
                    dt.Columns.Add("name",Type.GetType("System.String"));
                    DataRow dr = dt.NewRow();
                    dr["id"] = id;
                    dr["name"] = name;
                    dt.Rows.Add(dr);
                    info.SelectDT = dt;
                    if (eventCtrlReferOKClicked != null) eventCtrlReferOKClicked(info.SelectDT);
                    ClearAll();
                }
            }
        }

        /// <summary>
        /// Picks the display mode. Tree mode is used only when refDataInfoDic has a "treeData" key
        /// and RefData (taken from info.DevDT) is null or empty. Otherwise the grid is bound,
        /// styled from metadata and given pager captions. Any failure is shown in a message box and
        /// not rethrown.
        /// </summary>
        public void InitDevDT()
        {
            try
            {
                info.condition = this.Condition;
                this.BEISearchTxt.EditValue = info.FilterValue;
                this.RefData = info.DevDT;
                //treeData非空判断
                if (info.refDataInfoDic != null && info.refDataInfoDic.Keys.Count > 0 && info.refDataInfoDic.ContainsKey("treeData") && (this.RefData == null || this.RefData.Rows.Count == 0))
                {
                    // Removes the grid, splitter, dock controls and both bars from this instance.
                    // The grid branch below never re-adds them, so after a tree is shown this
                    // control cannot return to grid mode.
                    this.Controls.Clear();
                    bar3.Visible = false;
                    bMControl.Bars.Clear();
                    bMControl.Items.Clear(); 
                    DevExpress.XtraTreeList.TreeList t = new DevExpress.XtraTreeList.TreeList();
                    t.Dock = DockStyle.Fill;
                    t.Location = new System.Drawing.Point(0, 0);
                    t.Name = "treeList1";
                    t.OptionsBehavior.Editable = false;
                    t.Size = new System.Drawing.Size(737, 299);
                    t.TabIndex = 0;
                    t.OptionsView.ShowColumns = false;
                    t.OptionsView.ShowIndicator = false;
                    t.OptionsView.ShowVertLines = false;
                    t.CustomDrawNodeButton += TreeList1_CustomDrawNodeButton;
                    t.MouseDoubleClick += TreeList1_MouseDoubleClick;
                    // id and parent turn the flat list from TreeHelper into a hierarchy: a row
                    // whose parent equals another row's id becomes its child.
                    t.KeyFieldName = "id";
                    t.ParentFieldName = "parent";
                    this.Controls.Add(t);
                    TreeHelper treeHelper = new TreeHelper();
                    // The "treeData" value is passed as a string to TreeHelper, and its
                    // childrenItems list becomes the tree's data source.
                    treeHelper.TreeConvertList(info.refDataInfoDic["treeData"].ToString());
                    t.DataSource = treeHelper.childrenItems;
                    // The loop relies on columns created from the data source just assigned. Only
                    // the code and name fields stay visible.
                    foreach (TreeListColumn col in t.Columns)
                    {
                        if (col.FieldName == "code" || col.FieldName == "name")
                        {
                            col.Visible = true;
                        }
                        else 
                        {
                            col.Visible = false;
                        }
                    }
                      
                }
                else 
                {
                    // Order matters: columns exist only after binding, initColumnStyle then styles
                    // them, and initPageInfo fills the status bar from PageInfo.
                    this.DEVGridControl.DataSource = this.RefData;
                    initColumnStyle();
                    initPageInfo();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void ReSetPageInfo()
        { 
        
        }

        /// <summary>
        /// Clears the shared DevDT and returns whatever the info object yields for DevDT
        /// afterwards.
        /// </summary>
        public DataTable ReGetResultData()
        {
            info.DevDT = null;
            return info.DevDT;
        }

        /// <summary>
        /// Rebinds the grid to the current info.DevDT and refreshes pager captions. Column styling
        /// is not reapplied here.
        /// </summary>
        public void RefreshDEV()
        { 
            this.DEVGridControl.DataSource = info.DevDT;
            initPageInfo();
        }

        /// <summary>
        /// 获取选中数据
        /// </summary>
        /// <returns></returns>
        public DataTable GetSelectDT()
        {
            // RefData null means no grid data was loaded, so null is returned rather than an empty
            // table.
            if (RefData == null)
            {
                return null;
            } 
            List<DataRow> returnRows = new List<DataRow>();
            // Loops over DataRowCount, which covers only the data rows the view currently holds,
            // so rows hidden by the auto-filter row are not collected.
            for (int i = 0; i < DEVContent.DataRowCount; i++)
            {
                DataRow row = DEVContent.GetDataRow(i);
                // Accepts both the boolean and string forms the handlers write. A bool true gives
                // "True", which lowercases to "true", and "1" covers numeric flags.
                if (row["selcol"].ToString().ToLower() == "true" || row["selcol"].ToString().ToLower() == "1")
                {
                    returnRows.Add(row);
                }
            }
            return returnRows.ToArray().ToDataTable();
        }

        #endregion

        #region 属性
        //HttpHelper
        public SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper Helper 
        {
            // Like every property in this region except RefData, this one only forwards to the
            // static info, so the value is shared across instances.
            get
            {
                return info.Helper;
            }
            set 
            {
                info.Helper = value;
            }
        }

        //数据查询/检索/主键
        public string PrimaryKey 
        {
            get
            {
                return info.PrimaryKey;
            }
            set 
            {
                info.PrimaryKey = value;
            }
        }

        //数据查询/检索/搜索字段控件
        public string SearchKey
        {
            get
            {
                return info.SearchKey;
            }
            set 
            {
                info.SearchKey = value;
            }
        }
        
        //数据查询/检索/搜索内容
        public string SelectField
        {
            get
            {
                return info.SelectField;
            }
            set
            {
                info.SelectField = value;
            }
        }
        
        //元数据查询/检索/元数据视图名称
        public string ViewName
        {
            get
            {
                return info.ViewName;
            }
            set
            {
                info.ViewName = value;
            }
        }

        //元数据查询/检索/元数据过滤
        public string FilterName
        {
            get
            {
                return info.FilterName;
            }
            set
            {
                info.FilterName = value;
            }
        }

        //元数据查询/检索/是否表头
        public bool bHeader
        {
            get
            {
                return info.bHeader;
            }
            set
            {
                info.bHeader = value;
            }
        }

        //元数据查询/检索/过滤条件
        public string Condition
        {
            get
            {
                return info.condition;
            }
            set
            {
                info.condition = value;
            }
        }

        /// <summary>
        /// Copied into the search box by InitDevDT, overwritten from the box on search or page-size
        /// change, and reset to "" by ClearAll.
        /// </summary>
        public string FilterValue
        {
            get
            {
                return info.FilterValue;
            }
            set 
            {
                info.FilterValue = value;
            }
        }

        //参照前置条件
        public string RefId
        {
            get
            {
                return info.RefId;
            }
            set 
            {
                info.RefId = value;
            }
        }
        public string AuthType
        {
            get
            {
                return info.AuthType;
            }
            set 
            {
                info.AuthType = value;
            }
        }
        /// <summary>
        /// Both search handlers and the page-size handler reset this to "" before refetching, so
        /// only FilterValue narrows a search.
        /// </summary>
        public string FilterString 
        {
            get
            {
                return info.FilterString;
            }
            set
            {
                info.FilterString = value;
            }
        }

        public string SelectMetaField
        {
            get
            {
                return info.SelectMetaField;
            }
            set
            {
                info.SelectMetaField = value;
            }
        }

        public string ViewMetaName
        {
            get
            {
                return info.ViewMetaName;
            }
            set
            {
                info.ViewMetaName = value;
            }
        }
        public string FilterMetaString 
        {
            get
            {
                return info.FilterMetaString;
            }
            set 
            {
                info.FilterMetaString = value;
            }
        }

            //表格数据
        public DataTable ContentData 
        {
            get
            {
                return info.DevDT;
            }
            set 
            {
                info.DevDT = value;
            }
        }

            //选择数据
        public DataTable SelectDT 
        {
            get
            {
                return info.SelectDT;
            }
            // The assigned value is ignored; the setter recomputes the selection from the grid's
            // checkbox column.
            set 
            {
                info.SelectDT = GetSelectDT();
            }
        }

        // 内容数据类型
        public string ContentType
        {
            get
            {
                return info.ContentType;
            }
            set
            {
                info.ContentType = value;
            }
        }

        //元数据的URL
        public string MetaUrl
        {
            get
            {
                return info.MetaUrl;
            }
            set
            {
                info.MetaUrl = value;
            }
        }

        //表格数据的URL
        public string DataUrl
        {
            get
            {
                return info.DataUrl;
            }
            set
            {
                info.DataUrl = value;
            }
        }

        //查询的URL
        public string SearchUrl
        {
            get
            {
                return info.SearchUrl;
            }
            set
            {
                info.SearchUrl = value;
            }
        }

        //确定数据的URL
        public string ConfirmUrl
        {
            get
            {
                return info.ConfirmUrl;
            }
            set
            {
                info.ConfirmUrl = value;
            }
        }

        //Session信息
        public string Sessionid 
        {
            get
            {
                return info.SessionId;
            }
            set
            {
                info.SessionId = value;
            }
        }

        //数据总条数
        public string DataCountUrl
        {
            get
            {
                return info.DataCountUrl;
            }
            set
            {
                info.DataCountUrl = value;
            }
        }

        /// <summary>
        /// The only per-instance data property. InitDevDT sets it from info.DevDT, and GetSelectDT
        /// uses it to decide whether the grid has data.
        /// </summary>
        public DataTable RefData { get; set; }

        #endregion

        #region 窗体加载方法
        //初始化为DEV表格的样式
        private void initColumnStyle() 
        {
            // For each grid column, the first metadata row whose cFieldName or cItemName matches
            // it case-insensitively supplies order, caption, visibility and width plus 100. For
            // example, iColWidth 80 gives width 180. A null DevMeta throws inside the loop and
            // ends up in the message box.
            try
            {
                bool isExist = false;
                DataTable dtMeta = info.DevMeta;
                int showColCount = 0;
                foreach (GridColumn col in DEVContent.Columns)
                {
                    isExist = false;
                    foreach (DataRow dr in dtMeta.Rows)
                    {
                        if (col.FieldName.ToLower() == dr["cFieldName"].ToString().ToLower() || col.FieldName.ToLower() == dr["cItemName"].ToString().ToLower())
                        {

                            isExist = true;
                            col.VisibleIndex = int.Parse(dr["iOrder"].ToString());
                            col.Caption = dr["cCaption"].ToString();
                            col.Visible = Convert.ToBoolean(dr["bShowIt"].ToString());
                            col.Width = int.Parse(dr["iColWidth"].ToString()) + 100;
                            // Every matched column is read-only except selcol, which the block
                            // below turns into an editable 33 px checkbox.
                            col.OptionsColumn.ReadOnly = dr["cFieldName"].ToString().ToLower() == "selcol" ? false : true;
                            if (col.FieldName.ToLower() == "selcol")
                            {
                                DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit chkedit = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
                                chkedit.CheckStateChanged += Checkedit_CheckStateChanged;
                                col.ColumnEdit = chkedit;
                                col.Width = 33;
                                col.OptionsColumn.ReadOnly = false;
                                col.OptionsColumn.AllowEdit = true;
                            }

                            Dictionary<string, string> enumDic = new Dictionary<string, string>();

                            // Enum flags arrive as "1" or "true". cEnumString must be a JSON
                            // object of key to caption. For example, {"0":"Open"} adds an item
                            // whose stored value "0" displays as "Open".
                            if (dr["bEnum"].ToString() == "1" || dr["bEnum"].ToString().ToLower() == "true")
                            {
                                if (!enumDic.ContainsKey(dr["cName"].ToString()))
                                {
                                    enumDic.Add(dr["cName"].ToString(), dr["cEnumString"].ToString());
                                }
                                string strEnum = dr["cEnumString"].ToString();
                                if (!string.IsNullOrEmpty(strEnum))
                                {
                                    DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox combobox = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
                                    Dictionary<string, string> columns = new Dictionary<string, string>();
                                    columns = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(strEnum);
                                    foreach (string key in columns.Keys)
                                    {
                                        combobox.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(columns[key], key));
                                    }
                                    col.ColumnEdit = combobox;
                                }
                            }
                            // AllowEdit follows ReadOnly, so enum combo columns only display
                            // captions and cannot be edited.
                            col.OptionsColumn.AllowEdit = col.OptionsColumn.ReadOnly ? false : true;
                            if (col.Visible)
                            { 
                                showColCount ++;
                            }
                            // The first matching metadata row wins, and later duplicates for the
                            // same field are ignored.
                            break;
                        }
                    }
                    // Columns with no metadata row are hidden, except selcol, which stays as
                    // created by the data source.
                    if (!isExist && col.FieldName.ToLower() != "selcol")
                    {
                        col.Visible = false;
                    }
                }

                // Only matched, visible columns are counted. Past five, auto width is turned off
                // so columns keep their widths and the always-on horizontal scrollbar can scroll.
                if (showColCount > 5)
                {
                    DEVContent.OptionsView.ColumnAutoWidth = false;
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region 2017-10-19改动部分

        /// <summary>
        /// 复选框状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Checkedit_CheckStateChanged(object sender, EventArgs e)
        {
            // In single-select mode, every row in the view is unchecked first, so at most one row
            // ends up checked. The row written is the focused one, which is where the check box
            // being edited sits.
            DevExpress.XtraEditors.CheckEdit ckEditing = sender as DevExpress.XtraEditors.CheckEdit;
            if (this.isSingleSelect == true)  // 是否单选
            { 
                for(int i=0;i<this.DEVContent.RowCount;i++)
                {
                    this.DEVContent.GetDataRow(i)["selcol"] = false;
                }
            }

            // Writes the string "True" or "False", both of which GetSelectDT's lowercase test
            // handles.
            if(ckEditing.Checked)
                this.DEVContent.GetDataRow(DEVContent.FocusedRowHandle)["selcol"] = "True";
            else
                this.DEVContent.GetDataRow(DEVContent.FocusedRowHandle)["selcol"] = "False";
        }

        #endregion

        /// <summary>
        /// 初始化页数信息
        /// </summary>
        private void initPageInfo() 
        {
            // The captions are literal Chinese labels built from PageInfo. pageNum is synced from
            // the goto box so invalid goto input can fall back to the displayed page.
            this.lblCurrentPage.Caption = "当前第" + info.PageInfo.PageIndex + "页";
            this.txtPageSize.EditValue = info.PageInfo.PageSize.ToString();
            this.lblAllPage.Caption = "    总页数:" + info.PageInfo.PageCount;
            this.lblAllLineNo.Caption = "    总行数:" + info.PageInfo.TotalRowCount;
            this.txt_goto.EditValue = info.PageInfo.PageIndex.ToString();
            pageNum = this.txt_goto.EditValue.ToString();
        }
      
        /// <summary>
        /// 页底按钮
        /// </summary>
        private void initButton() 
        {
            // Hides check-all in single-select mode, the same as the IsSingleSelect setter.
            if (isSingleSelect == true)
            {
                this.bt_checkAll.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            }
        }
        #endregion Load_Method

        private void DEVContent_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
        }

        /// <summary>
        /// Takes the search text from the bar item, clears FilterString, fetches through GetDT only
        /// when info is a concrete DEVInfo, and then rebinds.
        /// </summary>
        private void bBISearch_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        { 
            info.FilterValue = this.BEISearchTxt.EditValue.ToString();
            info.FilterString = "";
            if (info is MODEL.DEVInfo)
            {
                info.SearchKey = SearchKey;
                ((MODEL.DEVInfo)info).GetDT();
            }
            RefreshDEV();

        }

        /// <summary>
        /// Collects checked rows, hands them to the host, then resets the shared state with
        /// ClearAll.
        /// </summary>
        private void bBISubmit_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            info.SelectDT = GetSelectDT();
            if (eventCtrlReferOKClicked!=null) eventCtrlReferOKClicked(info.SelectDT);
            ClearAll();
        }

        /// <summary>
        /// Dispose runs before the event and ClearAll. ClearAll touches only the static info, so it
        /// still works after disposal.
        /// </summary>
        private void bBIReturn_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.Dispose();
            if (eventCtrlReferReturnClicked!=null)eventCtrlReferReturnClicked();
            ClearAll();
        }

            #region 页码相关方法
        private void bt_previous_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Clamped at 1: page 1 stays 1, and page 3 goes to 2.
            int iPageIndex = info.PageInfo.PageIndex <= 1 ? 1 : info.PageInfo.PageIndex - 1;
            doWork(iPageIndex);
        }

        private void bt_first_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            int iPageIndex = 1;
            doWork(iPageIndex);
        }

        private void bt_end_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Jumps to PageCount as reported by PageInfo.
            int iPageIndex = info.PageInfo.PageCount;
            doWork(iPageIndex);
        }

        private void bt_next_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Clamped at PageCount: with PageIndex 5 and PageCount 5 the index stays 5; with
            // PageIndex 2 it becomes 3.
            int iPageIndex = info.PageInfo.PageIndex >= info.PageInfo.PageCount ? info.PageInfo.PageCount : info.PageInfo.PageIndex + 1; ;
            doWork(iPageIndex);

        }

        private void bt_goto_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Clamps the typed page into 1..PageCount. With PageCount 4, input 9 gives 4 and -3
            // gives 1. int.Parse needs numeric text, which txt_goto_EditValueChanged tries to keep
            // there.
            int iPageIndex = int.Parse(this.txt_goto.EditValue.ToString()) > info.PageInfo.PageCount ? info.PageInfo.PageCount : int.Parse(this.txt_goto.EditValue.ToString()) < 1 ? 1 : int.Parse(this.txt_goto.EditValue.ToString());
            doWork(iPageIndex);
        }
        #endregion
        #region 获取数据
        /// <summary>
        /// Shared by all pager buttons. It points ReqUrl at DataUrl, stores the index in both
        /// PageInfo and the post values, clears DevDT, and lets RefreshDEV bind whatever info.DevDT
        /// then returns.
        /// </summary>
        private void doWork(int pageIndex) 
        {
            info.ReqUrl = info.DataUrl;
            info.PageInfo.PageIndex = pageIndex;
            info.PostDataValue.PostPageIndex = info.PageInfo.PageIndex.ToString();
            info.DevDT = null;
            RefreshDEV();
        }
        #endregion

        /// <summary>
        /// Resets filter, data, tree data and page index to 1 in the shared info. PageSize and
        /// RefData are left as they are.
        /// </summary>
        public void ClearAll()
        { 
            this.FilterValue = "";
            info.DevDT = null;
            info.refDataInfoDic = null;
            info.PageInfo.PageIndex = 1;
            info.PostDataValue.PostPageIndex = "1";
        }

        /// <summary>
        /// 文本框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt_goto_EditValueChanged(object sender, EventArgs e)
        {
            // A failed TryParse leaves 0, so both "abc" and "0" revert to pageNum. Negative
            // numbers are kept and later clamped to 1 by bt_goto. The revert fires this handler
            // again with valid text, which then stops.
            int number = 0;
            int.TryParse(this.txt_goto.EditValue.ToString(), out number);
            if(number==0)
            {
                this.txt_goto.EditValue = pageNum;
            }
        }

        /// <summary>
        /// 全选按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bt_checkAll_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Toggles every row's checkbox through CheckedRow, using checkStatus rather than the
            // rows' current values.
            this.CheckedRow();
        }

        /// <summary>
        /// 选中所有行
        /// </summary>
        private void CheckedRow()
        {
           // BeginDataUpdate batches the writes, and DoEvents keeps the UI responsive during long
           // loops. checkStatus flips only after the loop, so a failure partway leaves it
           // unchanged while some rows have changed.
           try
           {
                this.DEVContent.BeginDataUpdate();
                for (int i = 0; i < this.DEVContent.RowCount; i++)
                {
                    this.DEVContent.SetRowCellValue(i, "selcol", !checkStatus);
                    Application.DoEvents();
                }
               checkStatus = !checkStatus;

               this.DEVContent.EndDataUpdate();                
               this.DEVContent.RefreshData();
           }
           catch(Exception ex)
           {
               MessageBox.Show(ex.Message);
           }
        }

        /// <summary>
        /// 单击表格
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DEVGridControl_Click(object sender, EventArgs e)
        {
            
        }
       
        /// <summary>
        /// 双击表格行时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DEVContent_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking outside any data row gives no DataRow and does nothing.
            if (this.DEVContent.GetDataRow(DEVContent.FocusedRowHandle) == null)
            {
                return;
            }
            if (isSingleSelect == true) 
            {
                for (int i = 0; i < this.DEVContent.RowCount; i++)
                {
                    // "SelCol" reaches the selcol column because DataTable column lookup by name
                    // falls back to a case-insensitive match.
                    this.DEVContent.GetDataRow(i)["SelCol"] = false;
                }
            }
            this.DEVContent.GetDataRow(DEVContent.FocusedRowHandle)["SelCol"] = "True";
            // Reuses the submit path, so a double-click both selects the row and confirms, then
            // runs ClearAll.
            bBISubmit_ItemClick(null, null);
        }

        //初始化每页行数
        private void txtPageSize_EditValueChanged(object sender, EventArgs e)
        {
            // Zero or non-numeric input restores the old size. Restoring re-fires this handler
            // with the old value, which the equality check then stops.
            int oldPageSize = info.PageInfo.PageSize;
            int pageSize = 0;
            int.TryParse(this.txtPageSize.EditValue.ToString(),out pageSize);
            if (pageSize == 0)
            {
                this.txtPageSize.EditValue = oldPageSize;
                return;
            }
            if (oldPageSize == pageSize)
            {
                return;
            }
            // Only the size changes here; the page index is kept, so the current page may exceed
            // the new page count until the next navigation.
            info.PageInfo.PageSize = pageSize;
            info.FilterValue = this.BEISearchTxt.EditValue.ToString();
            info.FilterString = "";
            if (info is MODEL.DEVInfo)
            {
                info.PostDataValue.PostPageSize = pageSize.ToString();
                ((MODEL.DEVInfo)info).GetDT();
            }
            RefreshDEV();
        }

        /// <summary>
        /// Enter runs the same refetch as the search button, but uses the text cached by the
        /// EditValueChanged handler.
        /// </summary>
        private void repositoryItemTextEdit1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return) 
            {
                info.FilterValue = valueSearchTxt;
                info.FilterString = "";
                if (info is MODEL.DEVInfo)
                {
                    info.SearchKey = SearchKey;
                    ((MODEL.DEVInfo)info).GetDT();
                }
                RefreshDEV();
            }
        }

        private void repositoryItemTextEdit1_EditValueChanged(object sender, EventArgs e)
        {
            // Caches the text on every change. The sender is the in-place editor, not the bar
            // item.
            DevExpress.XtraEditors.TextEdit searchBox = sender as DevExpress.XtraEditors.TextEdit;
            valueSearchTxt = searchBox.EditValue.ToString();
        }
    }
}
