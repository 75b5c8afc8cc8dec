/*
 * Shows a list of body rows in a DevExpress grid whose columns are built from a template
 * DataTable, with one template row per field keyed by the "cfld" column. Callers hand over the
 * template with SetVoucherTemplateInfo and the rows with SetVoucherDataInfo or ReSetData.
 * ShowVoucher then checks the template, rebuilds the columns, binds the data, sizes the row-number
 * indicator and lays out the panel and grid. The template and data tables are fields shared by
 * column building, the value getters and the setters, so both must be set before anything is shown
 * or read. A "selcol" check column drives row selection, optionally limited to one row, and raises
 * RowSelected; SetVoucherState switches the grid between browsing and editing.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Data;
using System.Drawing;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;


using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors.Controls;
using DevExpress.Data;
using SelsaRo.U8.OrderCenter.RefCtrl;
using SelsaRo.U8.OrderCenter.OmsDevRef;


//模板操作所用
namespace SelsaRo.U8.OrderCenter.VoucherControl
{
    /// <summary>
    /// A user control that hosts a panel holding a single grid and its grid view, both created in
    /// InitializeComponent.
    /// </summary>
    public class EBListControl : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Scale factor applied to every template column width in setColumnStyle; for example an
        /// icolwidth of 1000 becomes 1000 * 0.10449 = 104.49 before PubFuncVoucher.ConvertToInt32
        /// turns it into the grid width.
        /// </summary>
        private decimal m_zoomWidthPara = 0.10449M;
        /// <summary>
        /// Template column that holds each field name; setColumnStyle reads it directly and
        /// GetBodyTemplateValue matches on it ignoring case.
        /// </summary>
        const string mFieldName = "cfld";//GridView的字段名 

        /// <summary>
        /// Template rows, one per body field; setColumnStyle dereferences this table without a null
        /// check, so it must be set before ShowVoucher, RefreshData or ReSetData runs.
        /// </summary>
        DataTable dtTemplate;
        /// <summary>
        /// Rows bound to the grid; SetVoucherDataInfo keeps the caller's own table, while ReSetData
        /// keeps a DataTable.Copy, so edits made through this control reach the caller's table only
        /// in the first case.
        /// </summary>
        DataTable dtData;

        /// <summary>
        /// Backing field for SelectOneRow; when true, SelCol_CheckStateChanged unchecks the
        /// previously checked row before checking a new one.
        /// </summary>
        private bool m_SelectOneRow;

        private EBVoucherState m_curState;
        private EBVoucherLayOutType m_LayOutType;

        /// <summary>
        /// -9999 means no row is selected; SelCol_CheckStateChanged treats any negative value as
        /// "none stored".
        /// </summary>
        private int mSelectedRowIndex = -9999;
        private bool mIsSingleSelect = true;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Raised from SelCol_CheckStateChanged whenever the selection column changes state.
        /// </summary>
        public event RowSelectedHandle RowSelected;

        /// <summary>
        /// Grid row handle of the row last checked while SelectOneRow is true, or -9999 after any
        /// uncheck; only SelCol_CheckStateChanged changes it.
        /// </summary>
        public int SelectedRowIndex
        {
            get
            {
                return this.mSelectedRowIndex;
            }
            private set
            {
                this.mSelectedRowIndex = value;
            }
        }

        public bool IsSingleSelect
        {
            get
            {
                return this.mIsSingleSelect;
            }
            set
            {
                this.mIsSingleSelect = value;
            }
        }

        /// <summary>
        /// Clears WS_CLIPCHILDREN from the window style, so painting of this control is not clipped
        /// around the areas of its child windows.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                const int WS_CLIPCHILDREN = 0x02000000;
                CreateParams cp = base.CreateParams;
                cp.Style &= ~WS_CLIPCHILDREN;
                return cp;
            }
        }

        /// <summary>
        /// Sets the layout type to Voucher before the designer code runs, then locks column order
        /// and turns on row numbering; any failure is logged and rethrown to the creator.
        /// </summary>
        public EBListControl()
        {
            try
            {
                this.LayOutType = EBVoucherLayOutType.Voucher;
                InitializeComponent();
                this.ebgridview.OptionsCustomization.AllowColumnMoving = false;
                this.ebgridview.OptionsCustomization.AllowColumnResizing = true;
                AddGridViewEvent();
            }
            catch (Exception er)
            {
                Logger.LogErr("ERR:e.Message = " + er.Message + " e.StackTrace = " + er.StackTrace);
                throw er;
            }
        }

        #region event

        /// <summary>
        /// For the selector column the view adds in CheckBoxRowSelect mode, replaces the header
        /// caption and marks the drawing as handled so the default header is not drawn.
        /// </summary>
        private void ebgridview_CustomDrawColumnHeader(object sender, ColumnHeaderCustomDrawEventArgs e)
        {
            if (e.Column != null)
            {
                if (e.Column.Name == "DX$CheckboxSelectorColumn")
                {
                    e.Column.Caption = "ddddddddddddddddd";
                    e.Handled = true;
                }
            }
            return;
        }

        /// <summary>
        /// Widens the row indicator as the row count gains digits so the numbers drawn by
        /// ebgridview_CustomDrawRowIndicator fit; for example 250 rows gives 45 pixels and 12000
        /// rows gives 60. It reads dtData, so it must only run once data is set.
        /// </summary>
        private void SetIndicatorWidth()
        {
            int rows = dtData.Rows.Count;
            if (rows < 10)
            {
                ebgridview.IndicatorWidth = 30;
            }
            else if (rows < 100)
            {
                ebgridview.IndicatorWidth = 40;
            }
            else if (rows < 1000)
            {
                ebgridview.IndicatorWidth = 45;
            }
            else if (rows < 10000)
            {
                ebgridview.IndicatorWidth = 50;
            }
            else
            {
                ebgridview.IndicatorWidth = 60;
            }
        }

        /// <summary>
        /// Shows one-based row numbers in the indicator, so handle 0 shows "1"; negative handles,
        /// such as group rows or the new-item row, keep their default text.
        /// </summary>
        private void ebgridview_CustomDrawRowIndicator(object sender, RowIndicatorCustomDrawEventArgs e)
        {
            if (e.Info.IsRowIndicator && e.RowHandle >= 0)
            {
                e.Info.DisplayText = (e.RowHandle + 1).ToString();
            }
        }
        #endregion

        public EBVoucherState CurState
        {
            get
            {
                return this.m_curState;
            }
        }

        /// <summary>
        /// Browse makes the grid read-only, allows sorting and removes the menu; every other state
        /// makes it editable, clears grouping and turns sorting off. In both cases column moving
        /// stays off and the group panel stays hidden.
        /// </summary>
        public void SetVoucherState(EBVoucherState state)
        {
            try
            {
                m_curState = state;
                if (state == EBVoucherState.Browse)
                {
                    // The menu is cleared first so that only the Voucher layout in a non-Browse
                    // state gets EBcontextMenuStrip back; all other cases end with no menu.
                    this.ebgrid.ContextMenuStrip = null;
                    this.ebgridview.OptionsBehavior.Editable = false;
                    this.ebgridview.OptionsCustomization.AllowColumnMoving = false;
                    this.ebgridview.OptionsCustomization.AllowSort = true;
                    this.ebgridview.OptionsView.ShowGroupPanel = false;
                }
                else
                {
                    this.ebgrid.ContextMenuStrip = null;
                    if (this.LayOutType == EBVoucherLayOutType.Voucher)
                        this.ebgrid.ContextMenuStrip = EBcontextMenuStrip;
                    this.ebgridview.OptionsBehavior.Editable = true;
                    this.ebgridview.ClearGrouping();
                    this.ebgridview.OptionsCustomization.AllowColumnMoving = false;
                    this.ebgridview.OptionsCustomization.AllowSort = false;
                    this.ebgridview.OptionsView.ShowGroupPanel = false;
                }

            }
            catch (Exception e)
            {
                Logger.LogErr("ERR:e.Message = " + e.Message + " e.StackTrace = " + e.StackTrace);
                throw e;
            }
        }

        private void Control_Load(object sender, EventArgs e)
        {

        }



        /// <summary>
        /// 获取某列的左上角的坐标
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        private void GetCellLeftTopXY(ref int X, ref int Y)
        {
            // Walks from the point (X, Y) one pixel per step, moving X left (or right when the
            // start point hits no column) and Y up, until the hit column or row handle changes. It
            // then adjusts by one pixel, writing the result back through the ref parameters. Both
            // axes move in the same loop until each has stopped. Example: starting at (57, 40)
            // inside column A, if X = 49 is the first pixel hitting column B, X is set back to 50.
            try
            {
                Logger.LogInfo("X=" + X + " Y=" + Y);
                string FieldName = "";
                string HitFieldName = "";
                int RowHandle = 0;
                bool SearchXOverFlag = false;
                bool SearchYOverFlag = false;
                bool SearchXDeraction = false;
                DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo ginfo = ebgridview.CalcHitInfo(new Point(X, Y));

                if (ginfo.Column == null)
                    Logger.LogInfo("HitInfo.InRowCell=" + ginfo.InRowCell.ToString() + " HitInfo.Column = null");
                else
                    Logger.LogInfo("HitInfo.InRowCell=" + ginfo.InRowCell.ToString() + " HitInfo.Column.FieldName " + ginfo.Column.FieldName + " HitInfo.RowHandle   = " + ginfo.RowHandle);

                if (ginfo.Column != null)
                {
                    FieldName = ginfo.Column.FieldName;
                }
                else
                {
                    // With no column under the start point, X moves right until a hit column's
                    // field name differs from the empty start name.
                    SearchXDeraction = true;
                    FieldName = "";
                }

                RowHandle = ginfo.RowHandle;
                //-> SearchX
                while (!SearchXOverFlag || !SearchYOverFlag)
                {
                    if (!SearchXOverFlag)
                    {
                        if (SearchXDeraction)
                            X += 1;
                        else
                            X += -1;

                    }
                    if (!SearchYOverFlag)
                        Y += -1;
                    ginfo = ebgridview.CalcHitInfo(new Point(X, Y));
                    // The edge checks end an axis at 0 or past 100000, so the loop finishes even
                    // when no column or row boundary is found.
                    if (X == 0)			//边界条件判断
                        SearchXOverFlag = true;
                    if (X > 100000)		//边界条件判断
                        SearchXOverFlag = true;
                    if (Y == 0)				//边界条件判断
                        SearchYOverFlag = true;
                    if (Y > 100000)			//边界条件判断
                        SearchYOverFlag = true;

                    if (ginfo.Column != null)
                        HitFieldName = ginfo.Column.FieldName;
                    else
                        HitFieldName = "";

                    // On the leftward search the first pixel outside the start column ends the X
                    // search, and adding one puts X back on that column's leftmost pixel.
                    if (!SearchXOverFlag)
                        if (FieldName != HitFieldName)
                        {
                            SearchXOverFlag = true;
                            X += 1;
                        }
                    // The first pixel whose row handle differs ends the Y search, and adding one
                    // leaves Y on the top pixel of the start row.
                    if (!SearchYOverFlag)
                        if (RowHandle != ginfo.RowHandle)
                        {
                            SearchYOverFlag = true;
                            Y += 1;
                        }
                    //<- SearchX
                }
                Logger.LogInfo("XXX=" + X + " YYY=" + Y);
            }
            catch (Exception e)
            {
                Logger.LogErr("ERR:e.Message = " + e.Message + " e.StackTrace = " + e.StackTrace);
                throw e;
            }
        }

        public bool IsBodyTableColumnsContained(string colName)
        {
            // Checks the bound data table, not the grid, so it also finds columns that have no
            // grid column; dtData must be set.
            return this.dtData.Columns.Contains(colName);
        }

        /// <summary>
        /// 获取表体模板中某个字段的其他栏目的信息
        /// </summary>
        /// <param name="fieldName">查询的字段名</param>
        /// <param name="ReturnField">返回字段值的栏目名</param>
        /// <returns></returns>
        private string GetBodyTemplateValue(string fieldName, string ReturnField)
        {
            // Scans the template rows in table order and returns the first match, comparing field
            // names case-insensitively. When no row matches it returns the same empty text as a
            // match whose value is empty. A ReturnField that is not a template column makes the
            // DataRow indexer throw.
            string RetVal = "";
            foreach (DataRow dr in dtTemplate.Rows)
            {
                if (fieldName.ToLower() == dr[mFieldName].ToString().ToLower())
                {
                    RetVal = dr[ReturnField].ToString();
                    break;
                }
            }
            return RetVal;
        }

        /// <summary>
        /// 根据容器内控件高度确定容器的高度
        /// </summary>
        /// <param name="box"></param>
        /// <returns></returns>
        private int GetGroupBoxHeightByInnerControl(GroupBox box)
        {
            // Returns the bottom edge of the lowest child, or 0 when the box has no children;
            // children with bottoms 30+20=50 and 60+25=85 give 85.
            int height = 0;
            foreach (Control c in box.Controls)
            {
                if (c.Top + c.Height > height)
                    height = c.Top + c.Height;
            }
            return height;
        }

        /// <summary>
        /// 根据容器内控件高度确定容器的高度
        /// </summary>
        /// <param name="panel"></param>
        /// <returns></returns>
        private int GetPanelHeightByInnerControl(DevExpress.XtraEditors.PanelControl panel)
        {
            // Same measure for a panel: the largest Top + Height among its children, or 0 when it
            // is empty.
            int height = 0;
            foreach (Control c in panel.Controls)
            {
                if (c.Top + c.Height > height)
                    height = c.Top + c.Height;
            }
            return height;
        }
        /// <summary>
        /// 布局控件
        /// </summary>
        private void LayOutControl()
        {
            try
            {

                // Both list layouts fill the control with the panel and make the grid 15 pixels
                // narrower and 35 pixels shorter; a 694x509 control gives a 679x474 grid. The
                // Voucher layout matches neither branch, so its sizes are left as they are.
                if (this.LayOutType == EBVoucherLayOutType.SimpleList || this.LayOutType == EBVoucherLayOutType.FilterList)
                {

                    ebpanel.Margin = new Padding(0, 0, 0, 0);
                    ebgrid.Margin = new Padding(0, 0, 0, 0);

                    this.ebpanel.AutoScroll = true;
                    this.ebpanel.AutoScrollPosition = new Point(0, 0);
                    this.ebpanel.Width = this.Width;
                    this.ebpanel.Height = this.Height;
                    this.ebpanel.Left = 0;
                    this.ebpanel.Top = 0;
                    this.ebpanel.ForeColor = Color.Red;

                    //布局表体网格控件
                    this.ebgrid.Width = ebpanel.Width - 15;
                    this.ebgrid.Height = this.Height - 35;


                    this.ebgrid.Left = 0;
                    this.ebgrid.Top = 0;
                }
                else if (this.LayOutType == EBVoucherLayOutType.TwoLists)
                {
                    ebpanel.Margin = new Padding(0, 0, 0, 0);
                    ebgrid.Margin = new Padding(0, 0, 0, 0);

                    this.ebpanel.AutoScroll = true;
                    this.ebpanel.AutoScrollPosition = new Point(0, 0);
                    this.ebpanel.Width = this.Width;
                    this.ebpanel.Height = this.Height;
                    this.ebpanel.Left = 0;
                    this.ebpanel.Top = 0;
                    this.ebpanel.ForeColor = Color.Red;

                    //布局表体网格控件
                    this.ebgrid.Width = ebpanel.Width - 15;
                    this.ebgrid.Height = this.Height;

                    this.ebgrid.Left = 0;
                    this.ebgrid.Top = 0;
                }

            }
            catch (Exception e)
            {
                Logger.LogErr("ERR:e.Message = " + e.Message + " e.StackTrace = " + e.StackTrace);
                throw e;
            }
        }

        private int GetEBGridHeight()
        {
            // Estimates the grid height as 80 pixels plus 21 per row, counting at least 5 rows; 3
            // rows give 80 + 105 = 185, and 10 rows give 290.
            int height = 80;
            int rows = this.ebgridview.RowCount;
            if (rows < 5)
                rows = 5;
            height = height + rows * 21;
            return height;
        }

        private int GetScrollBarWidth()
        {
            return 16;
        }

        /// <summary>
        /// 仅设置模板数据
        /// </summary>
        /// <param name="body"></param>
        public void SetVoucherTemplateInfo(DataTable body)
        {
            // Only stores the reference; no columns are built until ShowVoucher, RefreshData or
            // ReSetData runs.
            Logger.LogInfo("设置模板信息");
            this.dtTemplate = body;
        }
        /// <summary>
        /// 添加表格事件
        /// </summary>
        private void AddGridViewEvent()
        {
            //订阅
            ebgridview.CustomDrawRowIndicator -= new RowIndicatorCustomDrawEventHandler(this.ebgridview_CustomDrawRowIndicator);
            // The handler is removed on the line above before it is added, so repeated calls leave
            // exactly one subscription and each row number is drawn once.
            ebgridview.CustomDrawRowIndicator += new RowIndicatorCustomDrawEventHandler(this.ebgridview_CustomDrawRowIndicator);

        }
        public void ReSetData(DataTable body)
        {
            // Binds a copy of the caller's table and rebuilds the columns. Unlike RefreshData, it
            // neither resizes the indicator nor lays out the control, and it needs the template to
            // be set already.
            this.dtData = body.Copy();

            AddTableEvent();
            this.ebgrid.DataSource = this.dtData;
            setColumnStyle();
        }

        private void AddTableEvent()
        {
            if (dtData != null)
            {
            }
        }

        /// <summary>
        /// 仅设置单据数据
        /// </summary>
        /// <param name="body"></param>
        public void SetVoucherDataInfo(DataTable body)
        {
            Logger.LogInfo("设置单据数据");
            // Keeps the caller's table itself and calls AcceptChanges, so every row starts as
            // Unchanged and later RowState values reflect only edits made afterward. The grid is
            // not rebound until RefreshData or ShowVoucher.
            this.dtData = body;
            this.dtData.AcceptChanges();
            AddTableEvent();
        }
        /// <summary>
        /// 检查当前参数配置
        /// </summary>
        /// <returns></returns>
        public bool CheckPara()
        {
            // Only the template is checked; a null or empty template shows a message box and
            // returns false, and the data table is not checked at all.
            string err = "";

            if (this.dtTemplate == null || this.dtTemplate.Rows.Count == 0)
                err += "模板数据行数为零。";

            if (err != "")
            {
                PubFuncVoucher.MsgBox("出错：" + err);

                return false;

            }
            else
                return true;
        }

        /// <summary>
        /// 字段是否只在一行内选中
        /// </summary>
        public bool SelectOneRow
        {
            get
            {
                return this.m_SelectOneRow;
            }
            set
            {
                this.m_SelectOneRow = value;
            }
        }

        public EBVoucherLayOutType LayOutType
        {
            get
            {
                return this.m_LayOutType;
            }
            set
            {
                // Changing the layout type has no visible effect until LayOutControl runs again
                // through RefreshData.
                this.m_LayOutType = value;
            }
        }
        /// <summary>
        /// 自动换行
        /// </summary>
        public bool AutoWrap
        {
            get
            {
                // Maps straight onto the view's RowAutoHeight, which setColumnStyle pairs with
                // AutoHeight on each column editor.
                return ebgridview.OptionsView.RowAutoHeight;
            }
            set
            {
                ebgridview.OptionsView.RowAutoHeight = value;
            }
        }
        /// <summary>
        /// 设置控件是否可见
        /// </summary>
        /// <param name="bVisible"></param>
        public void SetMeVisible(bool bVisible)
        {
            // Hides or shows only the grid; the panel that holds it keeps its own visibility.
            this.ebgrid.Visible = bVisible;
        }

        /// <summary>
        /// 显示表体区
        /// </summary>
        public void ShowVoucher()
        {
            try
            {
                // Order: template check, column build, then RefreshData, which binds the data and
                // builds the columns once more. When dtData is null, the columns are built but
                // nothing is bound.
                Logger.LogInfo("EBControl ShowVoucher Begin");
                if (!CheckPara())
                    return;

                Logger.LogInfo("EBControl ShowVoucher setColumnStyle Begin");
                setColumnStyle();
                Logger.LogInfo("EBControl ShowVoucher setColumnStyle End");


                RefreshData();
            }
            catch (Exception e)
            {
                Logger.LogErr("ERR:e.Message = " + e.Message + " e.StackTrace = " + e.StackTrace);
                throw e;
            }
        }

        /// <summary>
        /// 刷新表体数据，触发颜色变化
        /// </summary>
        public void RefreshData()
        {
            // A null data table is only logged, and the grid keeps whatever it showed before.
            if (dtData == null)
            {
                Logger.LogInfo("dtBodyData数据集为null");
            }
            else
            {
                //表体网格控件与表体数据绑定

                this.ebgrid.DataSource = dtData;
                // Columns are rebuilt after binding. SetIndicatorWidth reads dtData, so it follows
                // the null check, and layout runs last.
                setColumnStyle();
                SetIndicatorWidth();
                LayOutControl();
            }
        }

        /// <summary>
        /// 根据模板 设置列的属性
        /// </summary>
        private void setColumnStyle()
        {
            // Clears every grid column and adds one for each template row whose bdisp is true. The
            // editor is chosen by the first matching case: the selcol check box, an enum combo
            // box, a calc editor for type "4", a date editor for type "5", then a button editor.
            // Only selcol stays writable. Any exception is logged and rethrown, which leaves the
            // columns built so far in place.
            try
            {
                this.ebgridview.HorzScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Auto;
                this.ebgridview.VertScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Auto;

                bool bIsenum = false, bNeedsum = false, bdisp = false;
                string enumtypestring = "";
                string Fieldname = "";
                string refertype = "", ReferenceFieldName = "";
                string sFieldType = "";
                string sFieldFormat = "";
                int sPointBit = 0;

                this.ebgridview.Columns.Clear();
                // Iterates the template's DefaultView, so rows filtered out of that view get no
                // column and its sort order sets the column order.
                for (int k = 0; k < this.dtTemplate.DefaultView.Count; k++)
                {
                    DataRow dr = this.dtTemplate.DefaultView[k].Row;
                    bIsenum = PubFuncVoucher.ConvertToBoolean(dr["isenum"]);
                    bNeedsum = PubFuncVoucher.ConvertToBoolean(dr["bNeedSum"]);
                    bdisp = PubFuncVoucher.ConvertToBoolean(dr["bdisp"]);
                    enumtypestring = dr["enumtypestring"].ToString();
                    Fieldname = dr[mFieldName].ToString();
                    refertype = dr["refertype"].ToString();
                    // Looked up again through GetBodyTemplateValue, so refertype "2" or "3"
                    // overrides iFieldType for editor selection.
                    sFieldType = GetFieldType(Fieldname);
                    ReferenceFieldName = "";

                    sFieldFormat = dr["cFormat"].ToString();
                    sPointBit = PubFuncVoucher.ConvertToInt32(dr["cpointbit"]);

                    if (bdisp)
                    {
                        GridColumn colTmp = this.ebgridview.Columns.Add();

                        colTmp.Caption = dr["cCaption"].ToString();
                        colTmp.Visible = bdisp;
                        // int.Parse throws on an empty or non-numeric icolwidth, which ends the
                        // whole column build through the catch block.
                        colTmp.Width = int.Parse(dr["icolwidth"].ToString());
                        colTmp.Width = PubFuncVoucher.ConvertToInt32(colTmp.Width * m_zoomWidthPara);
                        colTmp.FieldName = dr[mFieldName].ToString();
                        if (bNeedsum)
                        {
                            colTmp.SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.Sum;
                        }


                        // The check editor maps the stored values through
                        // Checkedit_QueryCheckStateByValue, and each click runs
                        // SelCol_CheckStateChanged.
                        if (Fieldname.ToLower() == "selcol")
                        {
                            RepositoryItemCheckEdit checkedit = new RepositoryItemCheckEdit();
                            checkedit.QueryCheckStateByValue += new QueryCheckStateByValueEventHandler(Checkedit_QueryCheckStateByValue);
                            checkedit.CheckStateChanged += new EventHandler(SelCol_CheckStateChanged);
                            colTmp.ColumnEdit = checkedit;
                        }
                        else if (bIsenum)
                        {
                            // When an enum field has no type string, the column keeps the grid's
                            // default editor.
                            if (!string.IsNullOrEmpty(enumtypestring))
                            {
                                RepositoryItemImageComboBox combobox = new RepositoryItemImageComboBox();
                                string[] _strVal = null;
                                string[] _strText = null;
                                PubFuncVoucher.SplitEnumTypeString(enumtypestring, ref _strVal, ref _strText);
                                // Items are added only when the value and text arrays have equal
                                // length, and any pair with an empty value or text is skipped.
                                if (_strVal != null && _strText != null && _strVal.Length == _strText.Length)
                                {
                                    for (int t = 0; t < _strVal.Length; t++)
                                    {
                                        if(_strVal[t]!="" && _strText [t]!="")
                                        combobox.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(_strText[t], _strVal[t]));
                                    }
                                }
                                colTmp.ColumnEdit = combobox;
                            }
                        }
                        else if (sFieldType == "4")
                        {
                            // cpointbit sets both the calc precision and the numeric display
                            // format.
                            RepositoryItemCalcEdit calcedit = new RepositoryItemCalcEdit();
                            calcedit.Precision = sPointBit;
                            calcedit.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
                            calcedit.DisplayFormat.FormatString = PubFuncVoucher.GetFormatNumericString(sPointBit);
                            colTmp.ColumnEdit = calcedit;

                        }
                        else if (sFieldType == "5")
                        {
                            // Date display and edit formatting are passed to PubFuncVoucher
                            // together with the template's cFormat.
                            RepositoryItemDateEdit dateedit = new RepositoryItemDateEdit();
                            PubFuncVoucher.SetDateTimeFormatInfo(colTmp.FieldName, dateedit, sFieldType, sFieldFormat);
                            colTmp.ColumnEdit = dateedit;
                        }
                        else if (PubFuncVoucher.isNeedOutRef(ReferenceFieldName))
                        {
                            RepositoryItemButtonEdit ebcontrol = new RepositoryItemButtonEdit();

                            colTmp.ColumnEdit = ebcontrol;
                        }
                        else if (PubFuncVoucher.isNeedEBRefCtrl(ReferenceFieldName, Fieldname, sFieldType, refertype, bIsenum))
                        {
                        }
                        // Every column except selcol is read-only, even in Add or Edit state where
                        // SetVoucherState makes the view editable.
                        if (Fieldname.ToLower() == "selcol")
                        {
                            colTmp.OptionsColumn.ReadOnly = false;
                            colTmp.ColumnEdit.ReadOnly = false;
                        }
                        else
                        {
                            colTmp.OptionsColumn.ReadOnly = true;
                        }
                        if (colTmp.ColumnEdit != null)
                            colTmp.ColumnEdit.AutoHeight = true;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogErr("ERR: e.Message = " + e.Message + " e.StackTrace = " + e.StackTrace);
                throw e;
            }
        }
        private string GetFieldType(string fieldname)
        {
            // refertype "2" returns "4" and "3" returns "5", which setColumnStyle maps to the calc
            // and date editors; any other value falls back to iFieldType. For example, refertype
            // "2" with iFieldType "1" yields "4".
            string refertype = GetBodyTemplateValue(fieldname, "refertype");
            string sfildtype_old = GetBodyTemplateValue(fieldname, "iFieldType");
            if (refertype == "2")
            {
                return "4";
            }
            else if (refertype == "3")
            {
                return "5";
            }
            else
                return sfildtype_old;
        }
        /// <summary>
        /// Turns the stored cell value into a check state. Null or DBNull counts as "false";
        /// "true", "yes" and "1" (ignoring case) are checked, and "false", "no" and "0" are
        /// unchecked. Any other text is checked, so "Y" and "N" both show as checked. Handled stops
        /// the editor's own value mapping.
        /// </summary>
        private void Checkedit_QueryCheckStateByValue(object sender, QueryCheckStateByValueEventArgs e)
        {
            string val = "";
            if (e.Value != null && e.Value != DBNull.Value)
            {
                val = e.Value.ToString();
            }
            else
            {
                val = "false";
            }
            System.Diagnostics.Debug.Print(val);
            switch (val.ToLower())
            {
                case "true":
                case "yes":
                case "1":
                    e.CheckState = System.Windows.Forms.CheckState.Checked;
                    break;
                case "false":
                case "no":
                case "0":
                    e.CheckState = System.Windows.Forms.CheckState.Unchecked;
                    break;
                default:
                    e.CheckState = System.Windows.Forms.CheckState.Checked;
                    break;
            }

            e.Handled = true;
        }


        /// <summary>
        /// 选择列的更改事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelCol_CheckStateChanged(object sender, EventArgs e)
        {
            // The sender is the in-place CheckEdit, and the target row is the focused grid row
            // handle. The values are written as the strings "true" and "false", which
            // SetValueToDataRow converts when the column is boolean. Every branch ends by raising
            // RowSelected.
            CheckEdit check = sender as CheckEdit;

            string errinfo = "";

            int row = GetFocusedRow();
            System.Diagnostics.Debug.Print(row.ToString());

            if (check.Checked && this.SelectOneRow)
            {
                // The previous row is unchecked only when one is stored, meaning the index is not
                // the negative sentinel.
                if (!(this.mSelectedRowIndex < 0))
                    this.SetBodyValue_NoTrigger(this.mSelectedRowIndex, "selcol", "false", ref errinfo);
                this.SetBodyValue_NoTrigger(row, "selcol", "true", ref errinfo);
                mSelectedRowIndex = row;
                if (this.RowSelected != null)
                    this.RowSelected();
            }
            else if (check.Checked)
            {
                this.SetBodyValue_NoTrigger(row, "selcol", "true", ref errinfo);
            }
            else
            {
                // Unchecking any row resets the stored index, even when that row was not the
                // stored one.
                this.mSelectedRowIndex = -9999;
                this.SetBodyValue_NoTrigger(row, "selcol", "false", ref errinfo);
            }
            if (this.RowSelected != null)
                this.RowSelected();
        }

        /// <summary>
        /// 设置网格控件中列的隐藏显示状态
        /// </summary>
        /// <param name="colName">字段名称</param>
        /// <param name="bVisible">是否可见</param>
        public void SetColumnVisible(string colName, bool bVisible)
        {
            // The column indexer looks up by field name; names with no grid column are ignored
            // without error.
            if (this.ebgridview.Columns[colName] != null)
                this.ebgridview.Columns[colName].Visible = bVisible;
        }

        /// <summary>
        /// 获取编辑区指定位置的某字段值
        /// </summary>
        /// <param name="row"></param>
        /// <param name="fieldname"></param>
        /// <returns></returns>
        public string GetBodyValue(int row, string fieldname)
        {
            // A field without a grid column is read raw from dtData through the data-source index
            // of the grid row. A shown field returns the grid's display text, so enum columns
            // return the item text and numbers come back formatted.
            if (this.ebgridview.Columns[fieldname] == null)
                return this.dtData.DefaultView[this.ebgridview.GetDataSourceRowIndex(row)][fieldname].ToString();
            else
                return this.ebgridview.GetRowCellDisplayText(row, fieldname);


        }

        /// <summary>
        /// 选中表体DataGridView里面指定行下面的某个字段的值
        /// </summary>
        /// <param name="row">指定行</param>
        /// <param name="fieldname">列名</param>
        /// <returns></returns>
        public string GetBodyDataTableValue(int row, string fieldname)
        {
            // Here row is a DefaultView position, not a grid row handle, so it matches the grid
            // row only while the grid adds no sorting or filtering of its own.
            return this.dtData.DefaultView[row][fieldname].ToString();
        }

        public int GetDataIndexByDataRow(System.Data.DataRow dr)
        {
            // Position in dtData.Rows, regardless of view order; -1 when the row is not in this
            // table.
            return this.dtData.Rows.IndexOf(dr);
        }

        /// <summary>
        /// 获取表体第i行的DataRow
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public DataRow GetDataRowByBodyIndex(int i)
        {
            // i is a grid row handle, so the row follows the grid's current sort and filter order.
            return ebgridview.GetDataRow(i);
        }

        /// <summary>
        /// 获取表体第i行的行号
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private int GetBodyIndexByDataRow(DataRow dr)
        {
            // Linear scan over the grid's data rows comparing references; returns -1 when the row
            // is not shown.
            for (int i = 0; i < this.GetRowsCount(); i++)
            {
                if (dr == this.ebgridview.GetDataRow(i))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// 为表体的列赋值：(不触发前后事件)
        /// </summary>
        /// <param name="row">指定行</param>
        /// <param name="fieldname">列名</param>
        /// <param name="value">赋值</param>
        /// <returns></returns>

        public bool SetBodyValue_NoTrigger(int row, string fieldname, object value, ref string errInfo)
        {
            try
            {
                // A missing column returns false with a message. A failed conversion inside
                // SetValueToDataRow is caught there and only fills errInfo, so the call can return
                // true with errInfo set.
                if (!dtData.Columns.Contains(fieldname))
                {
                    errInfo = "没有该fieldname " + fieldname;
                    return false;
                }
                SetValueToDataRow(GetDataRowByBodyIndex(row), fieldname, value, ref errInfo);
                return true;
            }
            catch (Exception e)
            {
                Logger.LogErr("SetBodyValue_NoTrigger " + errInfo);
                errInfo = e.Message;
                return false;
            }
        }

        public void SetValueToDataRow(DataRow dr, string fieldname, object value, ref string errInfo)
        {
            try
            {
                // String columns take the value as given. Boolean columns take a bool directly, or
                // else Convert.ToBoolean, where "true" works but "1" throws into errInfo. Other
                // column types turn null or empty text into DBNull and assign anything else,
                // leaving the conversion to the DataRow. For example, "" into a decimal column
                // becomes DBNull.
                System.Type t = dr.Table.Columns[fieldname].DataType;
                if (t == typeof(string))
                    dr[fieldname] = value;
                else if (t == typeof(bool))
                {
                    if (value is bool)
                        dr[fieldname] = value;
                    else
                        dr[fieldname] = Convert.ToBoolean(value);
                }
                else
                {
                    if (value == null || value.ToString() == "")
                    {
                        dr[fieldname] = DBNull.Value;
                        return;
                    }
                    dr[fieldname] = value;
                }
            }
            catch (Exception e)
            {
                errInfo = e.Message;
            }

        }

        /// <summary>
        /// 表体数据集的列的值改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Body_DataTableColumnChanging(object sender, DataColumnChangeEventArgs e)
        {
            try
            {


            }
            catch (Exception er)
            {
                Logger.LogInfo("DtBodyData_ColumnChanging  e.Message =" + er.Message);
                throw er;
            }
        }

        /// <summary>
        /// 得到整个表体数据集
        /// </summary>
        /// <returns></returns>
        public DataTable GetBodyTable()
        {
            // Returns the shared table itself, so changes made by the caller show up in the grid.
            return this.dtData;
        }

        /// <summary>
        /// 得到表体数据集的所有未删除数据的视图
        /// </summary>
        /// <returns></returns>
        public DataView GetBodyView_Current()
        {
            // A new view with no filter or sort whose CurrentRows state leaves out deleted rows.
            return new DataView(dtData, "", "", DataViewRowState.CurrentRows);
        }

        /// <summary>
        /// 返回编辑区有效记录的行数
        /// </summary>
        /// <returns></returns>
        public int GetRowsCount()
        {
            // DataRowCount counts the data rows left after the grid's filter, without group rows
            // or the new-item row.
            return this.ebgridview.DataRowCount;
        }

        /// <summary>
        /// 获取编辑区焦点所处的行号
        /// </summary>
        /// <returns></returns>
        public int GetFocusedRow()
        {
            // The handle can be negative, for example on the new-item row or a group row, so
            // callers must check it before indexing data.
            return this.ebgridview.FocusedRowHandle;
        }

        #region 编辑区网格Grid的事件处理函数

        private void ebgridview_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            // In Add or Edit state, the delete item is disabled when the focused handle is not
            // below the data row count, for example on the new-item row.
            if (this.CurState == EBVoucherState.Add || this.CurState == EBVoucherState.Edit)
            {
                int cur_row = GetFocusedRow();
                if (!(cur_row < GetRowsCount()))
                    this.PopMenuDelLine.Enabled = false;
            }
        }

        private void ebgridview_KeyDown(object sender, KeyEventArgs e)
        {
            // Subscribed in InitializeComponent; Ctrl+C copies only the focused cell, not the
            // selected rows.
            CopyCurrentCellValue(sender, e);
        }

        private void CopyCurrentCellValue(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.C)
            {
                CopyCurrentCellValue(sender as ColumnView);
                // Handled keeps the grid from running its own copy for the same keystroke.
                e.Handled = true;
            }
        }

        private void CopyCurrentCellValue(ColumnView view)
        {
            //获取当前选中行和列的值
            object value = view.GetFocusedRowCellValue(view.FocusedColumn);

            // A null cell copies nothing. SetDataObject keeps the text on the clipboard after the
            // program exits and retries 10 times with a 10 ms delay when the clipboard is busy; a
            // final failure is shown in a message box.
            if (value != null)
            {
                try
                {
                    //将值复制到剪切板中
                    Clipboard.SetDataObject(value.ToString(), true, 10, 10);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }
        #endregion


        /// <summary>
        /// Disposes the designer components container, then the base control, which disposes the
        /// child panel and grid.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region 网格表格的菜单控件
        private ContextMenuStrip EBcontextMenuStrip;
        private ToolStripMenuItem PopMenuAddLine;
        private ToolStripMenuItem PopMenuDelLine;
        private ToolStripMenuItem PopMenuInsertLine;
        private Panel ebpanel;
        private DevExpress.XtraGrid.GridControl ebgrid;
        private DevExpress.XtraGrid.Views.Grid.GridView ebgridview;

        #endregion
        /// <summary>
        /// Puts the grid inside the panel, both docked to fill the control. Sets the view to
        /// check-box row multi-select with a header check box and turns off column auto-width so
        /// template widths apply. Scroll bars start as Always, and setColumnStyle later switches
        /// them to Auto.
        /// </summary>
        private void InitializeComponent()
        {
            this.EBcontextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
            this.PopMenuAddLine = new System.Windows.Forms.ToolStripMenuItem();
            this.PopMenuDelLine = new System.Windows.Forms.ToolStripMenuItem();
            this.PopMenuInsertLine = new System.Windows.Forms.ToolStripMenuItem();
            this.ebpanel = new System.Windows.Forms.Panel();
            this.ebgrid = new DevExpress.XtraGrid.GridControl();
            this.ebgridview = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.ebpanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ebgrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ebgridview)).BeginInit();
            this.SuspendLayout();
            // 
            // EBcontextMenuStrip
            // 
            this.EBcontextMenuStrip.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.EBcontextMenuStrip.Name = "EBcontextMenuStrip";
            this.EBcontextMenuStrip.Size = new System.Drawing.Size(61, 4);
            // 
            // PopMenuAddLine
            // 
            this.PopMenuAddLine.Name = "PopMenuAddLine";
            this.PopMenuAddLine.Size = new System.Drawing.Size(32, 19);
            // 
            // PopMenuDelLine
            // 
            this.PopMenuDelLine.Name = "PopMenuDelLine";
            this.PopMenuDelLine.Size = new System.Drawing.Size(32, 19);
            // 
            // PopMenuInsertLine
            // 
            this.PopMenuInsertLine.Name = "PopMenuInsertLine";
            this.PopMenuInsertLine.Size = new System.Drawing.Size(32, 19);
            // 
            // ebpanel
            // 
            this.ebpanel.AutoScroll = true;
            this.ebpanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ebpanel.BackColor = System.Drawing.Color.Transparent;
            this.ebpanel.Controls.Add(this.ebgrid);
            this.ebpanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ebpanel.Location = new System.Drawing.Point(0, 0);
            this.ebpanel.Margin = new System.Windows.Forms.Padding(0);
            this.ebpanel.Name = "ebpanel";
            this.ebpanel.Size = new System.Drawing.Size(694, 509);
            this.ebpanel.TabIndex = 5;
            // 
            // ebgrid
            // 
            this.ebgrid.Cursor = System.Windows.Forms.Cursors.Default;
            this.ebgrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ebgrid.Location = new System.Drawing.Point(0, 0);
            this.ebgrid.LookAndFeel.UseWindowsXPTheme = true;
            this.ebgrid.MainView = this.ebgridview;
            this.ebgrid.Name = "ebgrid";
            this.ebgrid.Size = new System.Drawing.Size(694, 509);
            this.ebgrid.TabIndex = 7;
            this.ebgrid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.ebgridview});
            // 
            // ebgridview
            // 
            this.ebgridview.GridControl = this.ebgrid;
            this.ebgridview.HorzScrollStep = 1;
            this.ebgridview.HorzScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Always;
            this.ebgridview.Name = "ebgridview";
            this.ebgridview.OptionsCustomization.AllowGroup = false;
            this.ebgridview.OptionsCustomization.AllowSort = false;
            this.ebgridview.OptionsNavigation.AutoFocusNewRow = true;
            this.ebgridview.OptionsSelection.CheckBoxSelectorColumnWidth = 100;
            this.ebgridview.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.CheckBoxRowSelect;
            this.ebgridview.OptionsSelection.ShowCheckBoxSelectorInColumnHeader = DevExpress.Utils.DefaultBoolean.True;
            this.ebgridview.OptionsView.ColumnAutoWidth = false;
            this.ebgridview.OptionsView.ShowGroupPanel = false;
            this.ebgridview.VertScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Always;
            this.ebgridview.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ebgridview_KeyDown);
            // 
            // EBListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ebpanel);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "EBListControl";
            this.Size = new System.Drawing.Size(694, 509);
            this.Load += new System.EventHandler(this.Control_Load);
            this.ebpanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ebgrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ebgridview)).EndInit();
            this.ResumeLayout(false);

        }

        public delegate void AfterDelLineHandle(int row);
        public delegate void BodyValueChangedHandle(int row, string fieldName, ref string fieldValue, string fieldOldValue, ref int ret);
        public delegate void FillEBRefCtrlHandler(EBRefCtrl refControl, int row, string fieldname, string fieldvalue);
        public delegate void FocusedCellChangedHandle(int row, string fieldname);
        public delegate void FocusedRowChangedHandle(int preRow, int curRow);
        public delegate void ReferClickedHandle(string refid, int row, string fieldname, string fieldvalue, ref bool bCtrlInnerProcess); // 表体&表头点击事件
        public delegate void ReferDataSelectedHandle(EBRefCtrl refControl, int row, string fieldname, string fieldvalue);// 表体&表头选择记录事件
        /// <summary>
        /// Carries no arguments; handlers read SelectedRowIndex or query the rows themselves to
        /// learn what changed.
        /// </summary>
        public delegate void RowSelectedHandle();
    }
}
