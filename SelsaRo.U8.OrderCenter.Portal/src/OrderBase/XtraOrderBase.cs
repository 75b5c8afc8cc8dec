/*
 * Shows the detail area of an order or refund document: a tab strip of read-only grids for body
 * lines, a base-info summary, promotions or services and an operation log, with a memo panel
 * beside it. A constructor uses the card or trade type to choose which body-template tables in the
 * supplied DataSet define each grid's columns, and it fills grvBodyEnumDic with the enum display
 * maps for grvBody. Callers then pass JSON to BindData, BindDataStock or BindRefundRefTrade, which
 * parse it into a DataSet and bind its named tables. BindBase then builds the base-info grid,
 * masks restricted fields and uses the ReceiverMobile value that the earlier bind set. For the
 * refund-linked-order type, the control shrinks to one editable grid with a "chk" column, and
 * GetSelectDataTable returns the checked rows. Memo edits and tab changes are passed out through
 * public events.
 */
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.CommonCls.Model;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.Portal.Model;
using SelsaRo.U8.OrderCenter.VoucherControl;
using SelsaRo.U8.OrderCenter.ReturnJsonResult;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;

namespace SelsaRo.U8.OrderCenter.Portal.OrderBase
{
    public partial class XtraOrderBase : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// 卖家备注
        /// </summary>
        public string SellerMemo
        {
            // Not updated when the memo box is typed in; it holds the memo text only after
            // GetMemoAndMsg has run.
            get;
            set;
        }
        /// <summary>
        /// 买家留言
        /// </summary>
        public string BuyerMsg
        {
            // Like SellerMemo, this holds the buyer message box text only after GetMemoAndMsg has
            // copied it.
            get;
            set;
        }
        //收货人电话
        public string ReceiverMobile
        {
            // Set by BindData(string, TradeEnum) and BindDataStock from the first row of the JSON
            // "data" table, or set to empty. BaseInfo reads it, so it must be set before BindBase
            // runs.
            get;
            set;
        }
        //数据格式模板
        string _jsonTemplate;
        /// <summary>
        /// Template DataSet passed to a constructor. Its tables are looked up by body name, often
        /// followed by the bill number string and the card-type name, and they give the column
        /// layout for each grid.
        /// </summary>
        DataSet ds;
        /// <summary>
        /// Body-table names for this document. Each Init method walks this list and sets up only
        /// the grids whose names it recognises.
        /// </summary>
        List<string> _bodyList;
        //记录速查表体项单据类型转换与枚举的关系
        Dictionary<string, string> grvBodyEnumDic;
        /// <summary>
        /// Assigned only by the TradeEnum constructor. BaseInfo compares its name with "订单" to
        /// choose which field lists to lay out.
        /// </summary>
        private TradeEnum _enval;
        //记录单据类型
        private enumCardType _cardType;
        /// <summary>
        /// Set only in the refund-linked-order branch, where gridControl1 becomes the control's
        /// only child.
        /// </summary>
        private DevExpress.XtraGrid.GridControl grdctrl;
        public SysyemSwitch _sysyemSwitches;//系统开关
        /// <summary>
        /// Field name of the column that gets the hand-drawn header checkbox. One value is shared
        /// by every grid passed to GridCheckEdit, so the last call decides it.
        /// </summary>
        private string chkFileName = "";
        /// <summary>
        /// Width given to the check column each time its grid's data source changes; GridCheckEdit
        /// also sets it.
        /// </summary>
        private int chkWidth = 30;
        // 记录各表格表头的全选状态
        Dictionary<string, bool> dicSelAllState;
        /// <summary>
        /// 选中行数
        /// </summary>
        private int iSelectedRowCount;

        /// <summary>
        /// Raised by memoKeFu_Leave with the current text of both memo boxes, so a listener can
        /// react to unsaved memo edits.
        /// </summary>
        public delegate void memo_changed(object sender, EventArgs e, string sellerMemo, string buyerMsg);
        public event memo_changed memo_changed_event;
        /// <summary>
        /// TabControl1_SelectedPageChanged forwards tab changes through this event.
        /// </summary>
        public delegate void tab_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e);
        public event tab_SelectedPageChanged tab_SelectedPageChanged_event;
        /// <summary>
        /// Raised by TabControl1_Click only when a listener is attached.
        /// </summary>
        public delegate void tab_click(object sender, EventArgs e);
        public event tab_click tab_click_event;

        /// <summary>
        /// Constructor for refund document types and the refund-linked-order picker. It lays out
        /// grids from the template DataSet according to enValue. Card types not matched by any
        /// branch get no grid columns here.
        /// </summary>
        public XtraOrderBase(System.Data.DataSet ds, SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType enValue, List<string> bodyList)
        {
            // Must run first, because every later step uses the controls the designer creates.
            InitializeComponent();
            SetEvent();
            // Base info, promotion and log tabs start hidden; the refund branches below show only
            // the log tab again.
            xtraTabPage2.PageVisible = false;
            xtraTabPage3.PageVisible = false;
            xtraTabPage4.PageVisible = false;
            this.ds = ds;
            _bodyList = bodyList;
            _cardType = enValue;
            // The Chinese and English enum members select the same setup, so either name of a
            // refund type works.
            if (enValue == enumCardType.普通退单 || enValue == enumCardType.refundorder)
            {
                xtraTabPage4.PageVisible = true;
                InitRefundTrade();
                setCopy();
            }
            else if (enValue == enumCardType.普通退货 || enValue == enumCardType.refundsource)
            {
                xtraTabPage4.PageVisible = true;
                InitRefundSource();
                setCopy();
            }
            else if (enValue == enumCardType.退货关联订单)
            {
                // This branch turns the control into a row picker. It adds a "chk" column, pins it
                // to the left, lets the helper handle the checkbox, and allows only "chk" to be
                // edited.
                InitRefundRefTrade();
                InitColumns(grvBody);
                grvBody.Columns["chk"].Fixed = FixedStyle.Left;
                GridViewSelItemHelper.GridCheckEdit(grvBody, "chk", 50);
                SetListColumnEdit();
                // The designer makes grvBody read-only, so editing has to be turned back on here,
                // or the check column could not be toggled.
                grvBody.OptionsBehavior.Editable = true;
                grdctrl = gridControl1;
                // Removes the split container, which holds the tab strip and memo panel. Adding
                // gridControl1 here moves it out of its tab page, so only the grid is left filling
                // the control.
                this.Controls.Clear();
                this.Controls.Add(grdctrl);
            }
            else if (enValue == enumCardType.淘宝退货 || enValue == enumCardType.TMexchange)
            {
                xtraTabPage4.PageVisible = true;
                InitRefundSourceTM();
                setCopy();
            }
            else if (enValue == enumCardType.京东到家退货 || enValue == enumCardType.refundsourceJD)
            {
                xtraTabPage4.PageVisible = true;
                InitRefundSourceJD();
                setCopy();
            }
            else if (enValue == enumCardType.淘宝退单)
            {
                xtraTabPage4.PageVisible = true;
                InitRefundOrderTM();
                setCopy();
            }
            else if (enValue == enumCardType.京东到家退单 || enValue == enumCardType.refundorderJD)
            {
                xtraTabPage4.PageVisible = true;
                InitRefundOrderJD();
                setCopy();
            }
            // Runs for every card type, including the picker branch whose tab strip is no longer
            // on screen.
            setTabEvent();
            // Hides the memo panel until setSplitControl is called.
            setSplitCancel();
        }

        /// <summary>
        /// 列下拉框设置
        /// </summary>
        public void SetListColumnEdit()
        {
            // Every column except "chk" is made read-only and not editable. The name is compared
            // case-insensitively, so "CHK" would also stay editable.
            for (int i = 0; i < grvBody.Columns.Count; i++)
            {
                grvBody.Columns[i].OptionsColumn.ReadOnly = (grvBody.Columns[i].FieldName.ToLower() == "chk" ? false : true);
                grvBody.Columns[i].OptionsColumn.AllowEdit = (grvBody.Columns[i].FieldName.ToLower() == "chk" ? true : false);
            }
        }
        /// <summary>
        /// 添加选择列
        /// </summary>
        /// <param name="colView"></param>
        internal static void InitColumns(ColumnView colView)
        {
            // AddField creates a column bound to field "chk". BindRefundRefTrade later adds a
            // matching Boolean data column so the check editor has a value to show.
            GridColumn column = colView.Columns.AddField("chk");
            column.Visible = true;
            column.Name = "chk";
            column.Caption = "选择";
            column.OptionsColumn.AllowEdit = true;
            RepositoryItemCheckEdit repo = new RepositoryItemCheckEdit();
            column.ColumnEdit = repo;
        }
        /// <summary>
        /// Sets up the JD refund-source grids. The body template table is keyed by body name + bill
        /// number string + card-type name, and the shared operation-log template is keyed by body
        /// name only. Names not handled in the switch are skipped.
        /// </summary>
        private void InitRefundSourceJD()
        {
            this.grvBodyEnumDic = new Dictionary<string, string>();
            foreach (string bodyName in _bodyList)
            {
                switch (bodyName)
                {
                    case "ec_refundsourceJD_body_page_base_data":
                        // The ref argument lets the helper record, in grvBodyEnumDic, which
                        // columns hold enum codes and their JSON value maps, for
                        // grvBody_CustomColumnDisplayText.
                        GridViewSelItemHelper.InitColumns(ds.Tables[bodyName + ConstClass.GetVoucherBillnum(_cardType) + _cardType.ToString()], grvBody, false, ref this.grvBodyEnumDic); xtraTabPage1.Text = "表体信息";
                        break;
                    case "ec_tradeorder_body_page_operation_data":
                        GridViewSelItemHelper.InitColumns(ds.Tables[bodyName], grvLog, false); xtraTabPage4.Text = "操作日志";
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Same setup as InitRefundSourceJD, but for the JD refund-order body template.
        /// </summary>
        private void InitRefundOrderJD()
        {
            this.grvBodyEnumDic = new Dictionary<string, string>();
            foreach (string bodyName in _bodyList)
            {
                switch (bodyName)
                {
                    case "ec_refundorderJD_body_page_base_data":
                        GridViewSelItemHelper.InitColumns(ds.Tables[bodyName + ConstClass.GetVoucherBillnum(_cardType) + _cardType.ToString()], grvBody, false, ref this.grvBodyEnumDic); xtraTabPage1.Text = "表体信息";
                        break;
                    case "ec_tradeorder_body_page_operation_data":
                        GridViewSelItemHelper.InitColumns(ds.Tables[bodyName], grvLog, false); xtraTabPage4.Text = "操作日志";
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Same setup for the Tmall return body template, with the shared operation-log template
        /// for grvLog.
        /// </summary>
        private void InitRefundSourceTM()
        {
            this.grvBodyEnumDic = new Dictionary<string, string>();
            foreach (string bodyName in _bodyList)
            {
                switch (bodyName)
                {
                    case "ec_refundsourceTM_body_page_base_data":
                        GridViewSelItemHelper.InitColumns(ds.Tables[bodyName + ConstClass.GetVoucherBillnum(_cardType) + _cardType.ToString()], grvBody, false, ref this.grvBodyEnumDic); xtraTabPage1.Text = "表体信息";
                        break;
                    case "ec_tradeorder_body_page_operation_data":
                        GridViewSelItemHelper.InitColumns(ds.Tables[bodyName], grvLog, false); xtraTabPage4.Text = "操作日志";
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Same setup for the Tmall refund-order type. It uses the same body name as
        /// InitRefundTrade, and the card-type part of the key tells the two tables apart.
        /// </summary>
        private void InitRefundOrderTM()
        {
            this.grvBodyEnumDic = new Dictionary<string, string>();
            foreach (string bodyName in _bodyList)
            {
                switch (bodyName)
                {
                    case "ec_refundorder_body_page_base_data":
                        GridViewSelItemHelper.InitColumns(ds.Tables[bodyName + ConstClass.GetVoucherBillnum(_cardType) + _cardType.ToString()], grvBody, false, ref this.grvBodyEnumDic); xtraTabPage1.Text = "表体信息";
                        break;
                    case "ec_tradeorder_body_page_operation_data":
                        GridViewSelItemHelper.InitColumns(ds.Tables[bodyName], grvLog, false); xtraTabPage4.Text = "操作日志";
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// 设置控件编辑
        /// </summary>
        private void GrvBody_CellValueChanging(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            // Gives "selcol" radio-button behaviour. When one row's value changes, every other row
            // is set to "0". Example: with three rows, changing row 1 resets rows 0 and 2.
            if (e.Column.FieldName != "selcol") return;
            for (int i = 0; i < grvBody.DataRowCount; i++)
            {
                if (i != e.RowHandle)
                {
                    // Writes through to the DataRow with the column's handle as the index. This
                    // relies on the grid column order matching the DataTable column order.
                    grvBody.GetDataRow(i)[e.Column.ColumnHandle] = "0";
                }
            }
        }
        /// <summary>
        /// 初始化退单关联订单
        /// </summary>
        private void InitRefundRefTrade()
        {
            // The picker's columns come from the order-audit body template, whatever refund type
            // opened it, so the picker shows order lines.
            this.grvBodyEnumDic = new Dictionary<string, string>();
            System.Data.DataTable oftable = new System.Data.DataTable();
            oftable = this.ds.Tables["ec_tradeorder_body_page_base_data" + "ec_tradeorder_audit" + SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.订单审核.ToString()];
            GridViewSelItemHelper.InitColumns(oftable, grvBody, false, ref this.grvBodyEnumDic); xtraTabPage1.Text = "表体信息";
        }
        /// <summary>
        /// 获取当前选择行的行数据
        /// </summary>
        /// <returns>非空代表处理该方法使用者须注意</returns>
        public DataTable GetSelectDataTable()
        {
            // Returns a table with the same schema as grvBody's source, holding copies of the
            // checked rows, or null when no row is checked, because ToDataTable returns null for
            // an empty array.
            DataTable selectTable = new DataTable();
            // Commits an open checkbox edit and the current row first; otherwise the last click
            // may not be in the DataRow yet and the row would read as unchecked.
            grvBody.CloseEditor();
            grvBody.UpdateCurrentRow();
            List<DataRow> changedRows = new List<DataRow>();
            // Walks row handles 0 to RowCount-1, which are the rows the view shows, so rows hidden
            // by a filter are never returned.
            for (int i = 0; i < grvBody.RowCount; i++)//循环公式页签重所有的行
            {
                if (IsRowSelected(i))
                {
                    changedRows.Add(grvBody.GetDataRow(i));
                }
            }
            selectTable = ToDataTable(changedRows.ToArray());
            return selectTable;
        }
        private bool IsRowSelected(int i)
        {
            // The "chk" column decides selection, not the grid's own row selection.
            return GridViewSelItemHelper.IsRowSelected(this.grvBody, i, "chk");
        }
        /// <summary>
        /// 绑定退单关联订单数据
        /// </summary>
        /// <param name="jsonData"></param>
        public void BindRefundRefTrade(string jsonData)
        {
            // Binds the order lines the picker can choose from. The JSON must contain a
            // "tradeOrderDetail" table.
            System.Data.DataSet dsError = new System.Data.DataSet();
            dsError = JsonHelper.GetJsonToDataSet(jsonData);
            System.Data.DataTable _dt = new System.Data.DataTable();
            _dt = dsError.Tables["tradeOrderDetail"];
            // In refund mode, lines whose refund is already finished are removed before binding.
            if (ConstClass.refEnum == RefEnum.Refund)//退货退单时过滤退款完成的数据
                _dt = FilterNotRefundFinish(_dt);
            // The added Boolean "chk" column defaults to true, so every line starts checked and
            // the user unchecks what is not wanted.
            DataColumn dc = new DataColumn("chk", System.Type.GetType("System.Boolean"));
            dc.DefaultValue = true;
            _dt.Columns.Add(dc);
            gridControl1.DataSource = _dt;
            gridControl1.RefreshDataSource();
        }

        /// <summary>
        /// 过滤退款完成的数据
        /// </summary>
        /// <param name="dataTable"></param>
        /// <returns></returns>
        private DataTable FilterNotRefundFinish(DataTable dataTable)
        {
            // Keeps rows whose cRefundState is not "1" or "4". Example: states 0, 1, 4, 2 keep the
            // rows with 0 and 2. Returns the input unchanged when the column is absent. Returns a
            // new table with no columns when the input is null or empty, or when nothing is kept.
            DataTable filterTable = new DataTable();
            List<DataRow> selList = new List<DataRow>();
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                string fieldName = ("cRefundState");
                if (dataTable.Columns.Contains(fieldName))
                {
                    foreach (DataRow dr in dataTable.Rows)
                    {
                        if (dr[fieldName] == null)
                            selList.Add(dr);
                        else if (dr[fieldName].ToString() != "1" && dr[fieldName].ToString() != "4")
                        {
                            selList.Add(dr);
                        }                       
                    }
                }
                else
                {
                    return dataTable;
                }
            }
            if (selList.Count > 0)
            {
                filterTable = DataTableHelper.ToDataTable(selList.ToArray());
            }
            return filterTable;
        }
        /// <summary>
        /// 过滤数量为0的记录，去掉数量为零的数据
        /// </summary>
        /// <param name="dataTable"></param>
        /// <returns></returns>
        private DataTable FilterNotNum(DataTable dataTable)
        {
            // Keeps rows with num minus aftersale_num above zero, both converted by
            // PubFuncVoucher.ConvertToInt16. Example: num 3 and aftersale_num 1 keep the row; 2
            // and 2 drop it. Only "num" is checked for presence, so "aftersale_num" must also
            // exist.
            DataTable filterTable = new DataTable();
            List<DataRow> selList = new List<DataRow>();
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                string fieldName = ("num");
                if (dataTable.Columns.Contains(fieldName))
                {
                    selList.AddRange((from dr in dataTable.Rows.Cast<DataRow>()
                                      where PubFuncVoucher.ConvertToInt16(dr[fieldName]) - PubFuncVoucher.ConvertToInt16(dr["aftersale_num"]) > 0
                                      select dr).ToList());
                }
                else
                {
                    return dataTable;
                }
            }
            if (selList.Count > 0)
            {
                filterTable = DataTableHelper.ToDataTable(selList.ToArray());
            }
            return filterTable;
        }
        /// <summary>
        /// Sets up the plain refund-order grids. The body template goes to grvBody and the
        /// operation-log template to grvLog.
        /// </summary>
        private void InitRefundTrade()
        {
            this.grvBodyEnumDic = new Dictionary<string, string>();
            foreach (string bodyName in _bodyList)
            {
                switch (bodyName)
                {
                    case "ec_refundorder_body_page_base_data":
                        GridViewSelItemHelper.InitColumns(ds.Tables[bodyName + ConstClass.GetVoucherBillnum(_cardType) + _cardType.ToString()], grvBody, false, ref this.grvBodyEnumDic); xtraTabPage1.Text = "表体信息";
                        break;
                    case "ec_tradeorder_body_page_operation_data":
                        GridViewSelItemHelper.InitColumns(ds.Tables[bodyName], grvLog, false); xtraTabPage4.Text = "操作日志";
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Sets up the plain refund-source grids the same way, using the refund-source body
        /// template.
        /// </summary>
        private void InitRefundSource()
        {
            this.grvBodyEnumDic = new Dictionary<string, string>();
            foreach (string bodyName in _bodyList)
            {
                switch (bodyName)
                {
                    case "ec_refundsource_body_page_base_data":
                        GridViewSelItemHelper.InitColumns(ds.Tables[bodyName + ConstClass.GetVoucherBillnum(_cardType) + _cardType.ToString()], grvBody, false, ref this.grvBodyEnumDic); xtraTabPage1.Text = "表体信息";
                        break;
                    case "ec_tradeorder_body_page_operation_data":
                        GridViewSelItemHelper.InitColumns(ds.Tables[bodyName], grvLog, false); xtraTabPage4.Text = "操作日志";
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Binds parsed JSON for the card type given at construction. Each branch picks the detail
        /// table for grvBody and, for Tmall and JD types, the log table. Any type not listed falls
        /// to the last branch and binds "refundOrderDetail" without a log. A missing table name
        /// binds null, which leaves the grid empty.
        /// </summary>
        public void BindData(string jsonData)
        {
            System.Data.DataSet tempDs = new System.Data.DataSet();
            tempDs = JsonHelper.GetJsonToDataSet(jsonData);
            if (_cardType == enumCardType.普通退货 || _cardType == enumCardType.refundsource)
            {
                gridControl1.DataSource = tempDs.Tables["refundSourceDetail"];
                gridControl1.RefreshDataSource();
            }
            else if (_cardType == enumCardType.淘宝退货 || _cardType == enumCardType.TMexchange)
            {
                gridControl1.DataSource = tempDs.Tables["refundSourceDetailTM"];
                gridControl1.RefreshDataSource();
                // Log rows go through BindLogData so they show newest first.
                BindLogData(tempDs.Tables["refundSourceOperationTM"]);
            }
          
            else if (_cardType == enumCardType.京东到家退货 || _cardType == enumCardType.refundsourceJD)
            {
                gridControl1.DataSource = tempDs.Tables["jdRefundSourceDetail"];
                gridControl1.RefreshDataSource();
                BindLogData(tempDs.Tables["jdRefundSourceOperation"]);
            }
           
            else if (_cardType == enumCardType.淘宝退单)
            {
                gridControl1.DataSource = tempDs.Tables["refundOrderDetail"];
                gridControl1.RefreshDataSource();
                BindLogData(tempDs.Tables["refundOrderOperation"]);
            }
            else
            {
                tempDs = JsonHelper.GetJsonToDataSet(jsonData);
                gridControl1.DataSource = tempDs.Tables["refundOrderDetail"];
                gridControl1.RefreshDataSource();
            }
        }
        /// <summary>
        /// 左边绑定日志
        /// </summary>
        /// <param name="dt"></param>
        public void BindLogData(System.Data.DataTable dt)
        {
            // Only the DefaultView is sorted. A grid bound to a DataTable shows that view, so the
            // log appears newest first.
            dt = GetDataTableBySort(dt);
            gridControl4.DataSource = dt;
            gridControl4.RefreshDataSource();
        }
        public void ClearBindLogData()
        {
            // A new empty table clears the log grid, which is safer than a null source for code
            // that reads it.
            DataTable dt = new DataTable();
            gridControl4.DataSource = dt;
            gridControl4.RefreshDataSource();
        }
        /// <summary>
        /// Constructor for trade documents. InitA runs when the TradeEnum member's name is "订单";
        /// every other value gets InitB's voucher layout. The memo panel stays hidden and copy
        /// support is set on the four main grids.
        /// </summary>
        public XtraOrderBase(System.Data.DataSet ds, TradeEnum enValue, List<string> bodyList, SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType _enumCardType)
        {
            InitializeComponent();
            _cardType = _enumCardType;
            SetEvent();
            _enval = enValue;
            this.ds = ds;
            _bodyList = bodyList;
            if (enValue.ToString() == "订单")
            {
                this.InitA();
            }
            else
            {
                this.InitB();
            }
            setSplitCancel();
            setTabEvent();
            setCopy();
        }
        /// <summary>
        /// 右边表头设置为无按钮，真正展开是通过setSplitControl
        /// </summary>
        private void setSplitCancel()
        {
            // Shows Panel1 only, so the memo panel and its splitter are hidden until
            // setSplitControl runs.
            splitContainerControl1.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Panel1;
        }
        /// <summary>
        /// 配货页签展开
        /// </summary>
        public void setSplitControl()
        {
            // Opens the memo panel and fixes its width. The splitter goes to 12% of the primary
            // screen width; on a 1920-pixel screen, 1920 × 0.12 = 230.4 rounds to 230. The buyer
            // message box is made read-only; the seller memo box is controlled by setStatusMemo.
            memoBuyerMsg.Enabled = false;
            splitContainerControl1.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Both;
            splitContainerControl1.CollapsePanel = SplitCollapsePanel.Panel2;
            splitContainerControl1.Collapsed = false;
            splitContainerControl1.FixedPanel = SplitFixedPanel.Panel2;
            int screenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            splitContainerControl1.SplitterPosition = Convert.ToInt32(screenWidth * 0.12);
        }
        private void setTabEvent()
        {
            // Unsubscribing first keeps the handler attached only once if this runs again.
            tabControl1.SelectedPageChanged -= TabControl1_SelectedPageChanged;
            tabControl1.SelectedPageChanged += TabControl1_SelectedPageChanged;
        }
        private void TabControl1_Click(object sender, EventArgs e)
        {
            if (tab_click_event != null)
            {
                tab_click_event(sender, e);
            }
        }
        private void TabControl1_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
        {
            if (tab_SelectedPageChanged_event != null)
            {
                tab_SelectedPageChanged_event(sender, e);
            }
        }
        /// <summary>
        /// Order layout: body lines to grvBody, promotions to grvProm on tab 3, and the log to
        /// grvLog on tab 4. The body and promotion templates use the bill number and card-type
        /// suffix, and the log template uses its plain name.
        /// </summary>
        private void InitA()
        {
            this.grvBodyEnumDic = new Dictionary<string, string>();
            foreach (string bodyName in _bodyList)
            {
                switch (bodyName)
                {
                    case "ec_tradeorder_body_page_base_data":
                        GridViewSelItemHelper.InitColumns(ds.Tables[bodyName + ConstClass.GetVoucherBillnum(_cardType) + _cardType.ToString()], grvBody, false, ref this.grvBodyEnumDic); xtraTabPage1.Text = "表体信息";
                        break;
                    case "ec_tradeorder_body_page_promotion_data":
                        GridViewSelItemHelper.InitColumns(ds.Tables[bodyName + ConstClass.GetVoucherBillnum(_cardType) + _cardType.ToString()], grvProm, false); xtraTabPage3.Text = "促销信息";
                        break;
                    case "ec_tradeorder_body_page_operation_data":
                        GridViewSelItemHelper.InitColumns(ds.Tables[bodyName], grvLog, false); xtraTabPage4.Text = "操作日志";
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Voucher layout. Body lines go to grvBody. The service template goes to grvProm on tab 3,
        /// labelled service info. The promotion template goes to grvLog on tab 4, labelled
        /// promotions, so BindData must bind the matching JSON tables to those grids.
        /// </summary>
        private void InitB()
        {
            this.grvBodyEnumDic = new Dictionary<string, string>();
            foreach (string bodyName in _bodyList)
            {
                switch (bodyName)
                {
                    case "ec_tradevouch_body_page_base_data":
                        GridViewSelItemHelper.InitColumns(ds.Tables[bodyName], grvBody, false, ref this.grvBodyEnumDic); xtraTabPage1.Text = "表体信息";
                        break;
                    case "ec_tradevouch_body_page_service_data":
                        GridViewSelItemHelper.InitColumns(ds.Tables[bodyName], grvProm, false); xtraTabPage3.Text = "服务信息";
                        break;
                    case "ec_tradevouch_body_page_promotion_data":
                        GridViewSelItemHelper.InitColumns(ds.Tables[bodyName], grvLog, false); xtraTabPage4.Text = "促销信息";
                        break;
                    case "ec_tradevouch_body_page_operation_data":
                        // The operation-source tab is shown only when its template table exists
                        // and has rows; otherwise it stays hidden.
                        if (ds.Tables[bodyName] != null && ds.Tables[bodyName].Rows.Count > 0)
                        {
                            xtraTabPage6.PageVisible = true;
                            GridViewSelItemHelper.InitColumns(ds.Tables[bodyName], grdOperationSource, false); xtraTabPage6.Text = "操作日志";
                        }
                        else
                        {
                            xtraTabPage6.PageVisible = false;
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        private void setCopy()
        {
            // Adds the focused-row colouring before the helper sets copy behaviour on the body,
            // base info, promotion and log grids.
            grvBody.RowStyle += GridVch_list_RowStyle;
            GridViewSelItemHelper.setCopy(this.gridControl1, this.grvBody);
            GridViewSelItemHelper.setCopy(this.gridControl2, this.gridView1);
            GridViewSelItemHelper.setCopy(this.gridControl3, this.grvProm);
            GridViewSelItemHelper.setCopy(this.gridControl4, this.grvLog);
        }
        private void GridVch_list_RowStyle(object sender, DevExpress.XtraGrid.Views.Grid.RowStyleEventArgs e)
        {
            // Paints the focused row AliceBlue on every style pass, so the focused row still
            // stands out when focus leaves the grid.
            if (e.RowHandle == this.grvBody.FocusedRowHandle)
            {
                //阻止grid默认焦点行被清空
                e.Appearance.BackColor = System.Drawing.Color.AliceBlue;
            }
        }
        private void SetEvent()
        {
        }

        private DataTable GetDataTableBySort(DataTable dt)
        {
            // A null table, or one without "dtime", is returned unsorted.
            if (dt != null && dt.Columns.Contains("dtime"))
            {
                dt.DefaultView.Sort = "dtime desc";
            }

            return dt;
        }
        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="jsonData"></param>
        /// <param name="enValue"></param>
        public void BindData(string jsonData, TradeEnum enValue)
        {
            // Binds a trade document. For orders, the detail, promotion and sorted log tables go
            // to grids 1, 3 and 4. Otherwise the voucher detail, service, promotion and
            // source-operation tables go to grids 1, 3, 4 and 5, matching InitB's layout.
            System.Data.DataSet tempDs = new System.Data.DataSet();
            tempDs = JsonHelper.GetJsonToDataSet(jsonData);
            if (enValue.ToString() == "订单")
            {
                gridControl1.DataSource = tempDs.Tables["tradeOrderDetail"];
                gridControl1.RefreshDataSource();
                gridControl3.DataSource = tempDs.Tables["promotionOrderDetail"];
                gridControl3.RefreshDataSource();
                System.Data.DataTable dt_cLog = new System.Data.DataTable();
                dt_cLog = tempDs.Tables["tradeOrderOperation"];
                dt_cLog = GetDataTableBySort(dt_cLog);
                gridControl4.DataSource = dt_cLog;
                gridControl4.RefreshDataSource();
            }
            else
            {
                tempDs = JsonHelper.GetJsonToDataSet(jsonData);
                gridControl1.DataSource = tempDs.Tables["orderVouchDetail"];
                gridControl1.RefreshDataSource();
                gridControl3.DataSource = tempDs.Tables["serviceVouchDetail"];
                gridControl3.RefreshDataSource();
                gridControl4.DataSource = tempDs.Tables["promotionVouchDetail"];
                gridControl4.RefreshDataSource();
                gridControl5.DataSource = tempDs.Tables["tradeSourceOperation"];
                gridControl5.RefreshDataSource();
            }
            // The mobile is read from the first row of "data". A DBNull value passes the null
            // check and becomes an empty string through ToString.
            if (tempDs.Tables.Contains("data")
                && tempDs.Tables["data"].Rows.Count > 0
                && tempDs.Tables["data"].Columns.Contains("receiver_mobile")
                && tempDs.Tables["data"].Rows[0]["receiver_mobile"] != null)
            {
                ReceiverMobile = tempDs.Tables["data"].Rows[0]["receiver_mobile"].ToString();
            }
            else
            {
                ReceiverMobile = string.Empty;
            }
        }

        /// <summary>
        /// 绑定订单数据，带存量数据
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <param name="enValue"></param>
        public void BindDataStock(string jsonStr, TradeEnum enValue, bool isLookStock, Dictionary<string, object> resverDic)
        {
            // Only orders query live stock. With isLookStock set, the line table gets missing
            // template columns and then available, EC-available and current quantities matched by
            // line id. If the stock call or parsing fails, the unchanged lines are still bound.
            // resverDic is not read here.
            if (enValue.ToString() == "订单")
            {
                System.Data.DataSet tempDs = new System.Data.DataSet();
                tempDs = JsonHelper.GetJsonToDataSet(jsonStr);
                if (isLookStock)
                {
                    DataTable dt = new DataTable();
                    dt = tempDs.Tables["tradeOrderDetail"];
                    List<StockModel> listModel = new List<StockModel>();
                    // When "tradeOrderDetail" is missing, GetStockModel catches the resulting
                    // exception and returns an empty list, so no stock call is made and the grid
                    // is bound to null.
                    listModel = GetStockModel(dt);
                    if (listModel != null && listModel.Count > 0)
                    {
                        string jsonModel = JsonConvert.SerializeObject(listModel);
                        // Sends the JSON list of StockModel to the stock service and gets the raw
                        // response text.
                        string stockResult = PubFuncYH.GetCurrentStock(jsonModel, null);
                        // Success is judged by a substring match on the raw response text. The
                        // message must then mention "id" and "citemId" before it is treated as a
                        // result list.
                        if (stockResult.Contains("200")) //查询成功
                        {
                            ResultMsg resultMsg = JsonConvert.DeserializeObject<ResultMsg>(stockResult);
                            if (resultMsg.message.Contains("id") && resultMsg.message.Contains("citemId"))
                            {
                                // The message is a bare JSON array, so it is wrapped as
                                // {"stockResultList": [...]} to deserialise into StockRoot.
                                string newResult = "{\"stockResultList\":" + resultMsg.message + "}";
                                StockRoot stockroot = JsonConvert.DeserializeObject<StockRoot>(newResult);
                                DataTable bodyDt = new DataTable();
                                bodyDt = ds.Tables["ec_tradeorder_body_page_base_data" + ConstClass.GetVoucherBillnum(_cardType) + _cardType.ToString()];
                                // Stock columns such as availableqty exist only if the body
                                // template lists them. Adding them first lets SetStockValue fill
                                // them; otherwise those values are skipped.
                                AddColumnFromTemplate(bodyDt, ref dt); //根据模板添加表体表需要显示的字段
                                SetStockValue(ref dt, stockroot);
                            }
                        }
                    }
                    gridControl1.DataSource = dt;
                    gridControl1.RefreshDataSource();
                }
                else
                {
                    gridControl1.DataSource = tempDs.Tables["tradeOrderDetail"];
                    gridControl1.RefreshDataSource();
                }

                // Promotions and the log are bound whether or not stock was looked up.
                gridControl3.DataSource = tempDs.Tables["promotionOrderDetail"];
                gridControl3.RefreshDataSource();
                System.Data.DataTable dt_cLog = new System.Data.DataTable();
                dt_cLog = tempDs.Tables["tradeOrderOperation"];
                dt_cLog = GetDataTableBySort(dt_cLog);
                gridControl4.DataSource = dt_cLog;
                gridControl4.RefreshDataSource();
                // Same ReceiverMobile rule as BindData(string, TradeEnum), repeated because this
                // branch does not call it.
                if (tempDs.Tables.Contains("data")
                    && tempDs.Tables["data"].Rows.Count > 0
                    && tempDs.Tables["data"].Columns.Contains("receiver_mobile")
                    && tempDs.Tables["data"].Rows[0]["receiver_mobile"] != null)
                {
                    ReceiverMobile = tempDs.Tables["data"].Rows[0]["receiver_mobile"].ToString();
                }
                else
                {
                    ReceiverMobile = string.Empty;
                }
            }
            else
            {
                // Only orders fetch stock; every other type falls back to BindData, which also
                // sets ReceiverMobile. The order branch here sets it as well.
                BindData(jsonStr, enValue);
            }
        }

        /// <summary>
        /// Compares every line with every stock result by id as text, so the work is rows ×
        /// results. A line whose id matches no result keeps its values. Example: line id "7" and a
        /// result with id "7" and availableqty 5 set that line's availableqty to 5, provided the
        /// column exists.
        /// </summary>
        private void SetStockValue(ref DataTable bodyDt, StockRoot stockroot)
        {
            string avaliKey = "availableqty";
            string ecAbliKey = "ecavailableqty";
            string currKey = "currentqty";
            foreach (DataRow dr in bodyDt.Rows)
            {
                foreach (StockResult st in stockroot.stockResultList)
                {
                    if (dr["id"] != null && dr["id"].ToString() == st.id)
                    {
                        if (bodyDt.Columns.Contains(avaliKey))
                        {
                            dr[avaliKey] = st.availableqty;
                        }
                        if (bodyDt.Columns.Contains(ecAbliKey))
                        {
                            dr[ecAbliKey] = st.ecavailableqty;
                        }
                        if (bodyDt.Columns.Contains(currKey))
                        {
                            dr[currKey] = st.currentqty;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Builds one StockModel per line: Whouse_Code to whcode, cWhCode to whId, citemID to
        /// citemId, id to id. Missing columns leave those members unset, but the row is still
        /// added.
        /// </summary>
        private List<StockModel> GetStockModel(DataTable bodyDt)
        {
            List<StockModel> listModel = new List<StockModel>();
            Type methodType = MethodInfo.GetCurrentMethod().DeclaringType;
            ILog log = LogManager.GetLogger(methodType);
            // An exception is logged at Info level, and the models built before it are still
            // returned.
            try
            {
                foreach (DataRow dr in bodyDt.Rows)
                {
                    StockModel stoModel = new StockModel();
                    string fname = "Whouse_Code";
                    if (bodyDt.Columns.Contains(fname))
                    {
                        if (dr[fname] != null)
                        {
                            stoModel.whcode = dr[fname].ToString();
                        }
                    }
                    fname = "cWhCode";
                    if (bodyDt.Columns.Contains(fname))
                    {
                        if (dr[fname] != null)
                        {
                            stoModel.whId = dr[fname].ToString();
                        }
                    }
                    fname = "citemID";
                    if (bodyDt.Columns.Contains(fname))
                    {
                        if (dr[fname] != null)
                        {
                            stoModel.citemId = dr[fname].ToString();
                        }
                    }
                    fname = "id";
                    if (bodyDt.Columns.Contains(fname))
                    {
                        if (dr[fname] != null)
                        {
                            stoModel.id = dr[fname].ToString();
                        }
                    }
                    listModel.Add(stoModel);
                }
            }
            catch (Exception ex)
            {
                log.Info("调用存量参数异常：" + ex.Message);
            }
            return listModel;
        }

        /// <summary>
        /// 清除数据
        /// </summary>
        /// <param name="enValue"></param>
        public void ClearBindData(TradeEnum enValue)
        {
            // One empty table is shared by the four grids. gridControl5 is not reset. For orders
            // the memo boxes are also emptied.
            System.Data.DataTable dt = new System.Data.DataTable();
            if (enValue.ToString() == "订单")
            {
                gridControl1.DataSource = dt;
                gridControl1.RefreshDataSource();
                gridControl2.DataSource = dt;
                gridControl2.RefreshDataSource();
                gridControl3.DataSource = dt;
                gridControl3.RefreshDataSource();
                gridControl4.DataSource = dt;
                gridControl4.RefreshDataSource();
                //清空数据后客服备注清空
                this.memoBuyerMsg.Text = "";
                this.memoKeFu.Text = "";
            }
            else
            {
                gridControl1.DataSource = dt;
                gridControl1.RefreshDataSource();
                gridControl2.DataSource = dt;
                gridControl2.RefreshDataSource();
                gridControl3.DataSource = dt;
                gridControl3.RefreshDataSource();
                gridControl4.DataSource = dt;
                gridControl4.RefreshDataSource();
            }
        }
        /// <summary>
        /// 绑定基本信息表体
        /// </summary>
        public void BindBase(System.Data.DataTable _selectDt_base, System.Data.DataRow dr)
        {
            // A null row is ignored, so the base-info grid keeps what it showed before.
            if (dr == null) return;
            System.Data.DataRow[] drs = new System.Data.DataRow[1];
            drs[0] = dr;
            // ImportRow copies the row into a clone of its table, so masking in BaseInfo changes
            // the copy and never the caller's row.
            System.Data.DataTable bodyTable_ = ToDataTable(drs);
            //鉴权控制敏感字段
            BaseInfo(_selectDt_base, bodyTable_);
        }
        /// <summary>
        /// 单据显示生成基本信息表页
        /// </summary>
        /// <param name="_selectDt_base"></param>
        /// <param name="baseDt"></param>
        private void BaseInfo(System.Data.DataTable _selectDt_base, System.Data.DataTable baseDt)
        {
            // Masking rule: the prefix is the data source name in the template's first row. A
            // column is masked when its "prefix.column" entry holds "0" and the user is not an
            // admin. Example: prefix S, column receiver_mobile, entry "S.receiver_mobile" = "0",
            // so every value becomes "*******".
            SelsaRo.U8.OrderCenter.CommonCls.Model.AuthCol authCol = SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.AuthColInfo;
            string controlCode = "cDataSourceName";
            if (_selectDt_base.Rows.Count > 0 && _selectDt_base.Columns.Contains(controlCode))
            {
                if (_selectDt_base.Rows[0][controlCode] != null)
                {
                    controlCode = _selectDt_base.Rows[0][controlCode].ToString();
                }
                if (authCol != null && !authCol.isAdmin && authCol.colDic != null)
                {
                    foreach (DataColumn dc in baseDt.Columns)
                    {
                        if (authCol.colDic.ContainsKey(controlCode + "." + dc.ColumnName))
                        {
                            if (authCol.colDic[controlCode + "." + dc.ColumnName] != null
                                && authCol.colDic[controlCode + "." + dc.ColumnName].ToString() == "0")
                            {
                                foreach (DataRow dr in baseDt.Rows)
                                {
                                    dr[dc.ColumnName] = "*******";
                                }
                            }

                        }
                    }
                }
            }
            // Template columns are added to the one-row table before it is read by name below.
            DataTableHelper.AddColumnFromTemplate(_selectDt_base, baseDt);
            // The result has five caption/value column pairs, caption0 to caption4 and filed0 to
            // filed4. Row i holds the i-th field of each of the five lists, so all five lists must
            // have the same length: eight for orders, nine otherwise.
            DataTable tableClone = new DataTable();
            string caption = "caption";
            string filed = "filed";
            string displayName = string.Empty;
            string fieldName = string.Empty;
            string isEnum = string.Empty;
            string enumValue = string.Empty;
            string val = "";
            string[] nameList1;
            string[] valueList1;
            string[] nameList2;
            string[] valueList2;
            string[] nameList3;
            if (_enval.ToString() == "订单")
            {
                displayName = "cItemName";
                fieldName = "cCaption";
                isEnum = "bEnum";
                enumValue = "cEnumString";
                nameList1 = new string[] { "cShopName", "tid", "cTradeCode", "buyer_nick", "created", "pay_time", "sys_Status", "status" };
                nameList2 = new string[] { "buyer_message", "seller_memo", "trade_memo", "type", "cShipMode", "shipping_type", "srctype", "iweight" };
                nameList3 = new string[] { "total_fee", "payment", "discount_fee", "adjust_fee", "post_fee", "coupon_ticket", "coupon_point", "coupon_card" };
                valueList1 = new string[] { "expressName", "cExpressCode", "receiver_name", "receiver_mobile", "receiver_state", "receiver_city", "receiver_district", "receiver_address" };
                valueList2 = new string[] { "invoice_name", "iinvoicetype", "invoice_amount", "taxpayer_ident", "registered_address", "registered_phone", "deposit_bank", "bank_account" };
            }
            else
            {
                displayName = "cItemName";
                fieldName = "cCaption";
                isEnum = "bEnum";
                enumValue = "cEnumString";
                nameList1 = new string[] { "Shop_Name", "tid", "plat", "buyer_nick", "created", "pay_time", "modified", "create_time", "curErrlog" };
                nameList2 = new string[] { "buyer_message", "seller_memo", "applier_nick", "type", "has_post_fee", "shipping_type", "is_hold", "order_status", "iconverttype" };
                nameList3 = new string[] { "num", "total_fee", "payment", "discount_fee", "adjust_fee", "post_fee", "coupon_ticket", "coupon_point", "coupon_card" };
                valueList1 = new string[] { "receiver_name", "receiver_mobile", "receiver_state", "receiver_city", "receiver_district", "receiver_town", "receiver_address", "consign_time", "is_other_stock" };
                valueList2 = new string[] { "invoice_type", "invoice_kind", "invoice_amount", "taxpayer_ident", "registered_address", "registered_phone", "deposit_bank", "bank_account", "order_tax_fee" };
            }
            // Creates the ten string columns that gridControl2 shows without headers.
            for (int i = 0; i < 5; i++)
            {
                tableClone.Columns.Add(new DataColumn(caption + i, typeof(String)));
                tableClone.Columns.Add(new DataColumn(filed + i, typeof(String)));
            }
            for (int i = 0; i < nameList1.Length; i++)
            {
                DataRow dr1_ = tableClone.NewRow();
                // Finds the template row whose cItemName is the field. Its cCaption becomes the
                // label, and when bEnum is true its cEnumString JSON turns the stored code into
                // display text.
                DataRow temRow = getRow(_selectDt_base, displayName, nameList1[i]);
                dr1_["caption0"] = temRow[fieldName] + ":";
                if (ConverBoolEnum(temRow[isEnum].ToString()))
                {
                    dr1_["filed0"] = ReturnEnumValue(baseDt.Rows[0][nameList1[i]].ToString(), temRow[enumValue].ToString());
                }
                else
                {
                    val = baseDt.Rows[0][nameList1[i]].ToString();
                    dr1_["filed0"] = val;
                }
                temRow = getRow(_selectDt_base, displayName, nameList2[i]);
                dr1_["caption1"] = temRow[fieldName] + ":";
                if (ConverBoolEnum(temRow[isEnum].ToString()))
                {
                    dr1_["filed1"] = ReturnEnumValue(baseDt.Rows[0][nameList2[i]].ToString(), temRow[enumValue].ToString());
                }
                else
                {
                    val = baseDt.Rows[0][nameList2[i]].ToString();
                    dr1_["filed1"] = val;
                }

                temRow = getRow(_selectDt_base, displayName, nameList3[i]);
                dr1_["caption2"] = temRow[fieldName] + ":";
                if (ConverBoolEnum(temRow[isEnum].ToString()))
                {
                    dr1_["filed2"] = ReturnEnumValue(baseDt.Rows[0][nameList3[i]].ToString(), temRow[enumValue].ToString());
                }
                else
                {
                    val = baseDt.Rows[0][nameList3[i]].ToString();
                    dr1_["filed2"] = val;
                }

                temRow = getRow(_selectDt_base, displayName, valueList1[i]);
                dr1_["caption3"] = temRow[fieldName] + ":";
                if (ConverBoolEnum(temRow[isEnum].ToString()))
                {
                    dr1_["filed3"] = ReturnEnumValue(baseDt.Rows[0][valueList1[i]].ToString(), temRow[enumValue].ToString());
                }
                else
                {
                    // Unless masked in the base row, the mobile number comes from
                    // ReceiverMobile, which BindData fills, so BindData must run before BindBase.
                    // Otherwise this cell shows an empty or earlier value.
                    if (valueList1[i] == "receiver_mobile" && baseDt.Rows[0][valueList1[i]].ToString() != "*******")
                    {
                        val = ReceiverMobile;
                    }
                    else
                    {
                        val = baseDt.Rows[0][valueList1[i]].ToString();
                    }
                    dr1_["filed3"] = val;
                }
                temRow = getRow(_selectDt_base, displayName, valueList2[i]);
                dr1_["caption4"] = temRow[fieldName] + ":";
                if (ConverBoolEnum(temRow[isEnum].ToString()))
                {
                    dr1_["filed4"] = ReturnEnumValue(baseDt.Rows[0][valueList2[i]].ToString(), temRow[enumValue].ToString());
                }
                else
                {
                    val = baseDt.Rows[0][valueList2[i]].ToString();
                    dr1_["filed4"] = val;
                }
                tableClone.Rows.Add(dr1_);
            }
            // Bound only here; gridControl2 has no other source apart from ClearBindData.
            this.gridControl2.DataSource = tableClone;
        }

        /// <summary>
        /// 是否枚举值
        /// </summary>
        /// <param name="bVal"></param>
        /// <returns></returns>
        private bool ConverBoolEnum(string bVal)
        {
            // Accepts "true" in any letter case, or "1". Any other string, including empty, means
            // not an enum.
            if (bVal.ToLower() == "true" || bVal == "1")
                return true;
            else
                return false;
        }
        /// <summary>
        ///  转换枚举类型
        /// </summary>
        /// <param name="key"></param>
        /// <param name="strDic"></param>
        /// <returns></returns>
        private string ReturnEnumValue(string key, string strDic)
        {
            // Deserialises strDic as a JSON object of code to text and returns the text for key.
            // Example: key "2" with {"1":"A","2":"B"} returns "B". An unknown key, an empty key or
            // an empty map returns an empty string.
            string retvalue = string.Empty;
            if (!string.IsNullOrEmpty(strDic) && !string.IsNullOrEmpty(key))
            {
                Dictionary<string, string> enumDic = new Dictionary<string, string>();
                enumDic = JsonConvert.DeserializeObject<Dictionary<string, string>>(strDic);
                if (enumDic.ContainsKey(key))
                {
                    retvalue = enumDic[key];
                    return retvalue;
                }
                return "";
            }
            return retvalue;
        }
        /// <summary>
        /// 根据条件获取数据行
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="columnName"></param>
        /// <param name="fieldData"></param>
        /// <returns></returns>
        private System.Data.DataRow getRow(System.Data.DataTable dt,string columnName,string fieldData)
        {
            // Builds a DataTable filter expression. With no matching row, indexing [0] on the
            // empty result throws, so the template must have a row for every field BaseInfo asks
            // for.
            System.Data.DataRow dr = dt.Select(columnName + "='" + fieldData + "'")[0];

            return dr;
        }
        private System.Data.DataTable ToDataTable(System.Data.DataRow[] rows)
        {
            // Returns null rather than an empty table for no rows; GetSelectDataTable and BindBase
            // both depend on this.
            if (rows == null || rows.Length == 0) return null;
            System.Data.DataTable tmp = rows[0].Table.Clone();  // 复制DataRow的表结构
            foreach (System.Data.DataRow row in rows)
                tmp.ImportRow(row);  // 将DataRow添加到DataTable中
            return tmp;
        }
        /// <summary>
        /// 自动转换表体枚举类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grvBody_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            try
            {
                // grvBodyEnumDic maps a field to a JSON code-to-text object. Example: with
                // {"0":"No","1":"Yes"}, a cell showing "1" is shown as "Yes". Codes not in the map
                // are shown as they are. The JSON is parsed again for every cell drawn.
                string fieldName = e.Column.FieldName;
                if (grvBodyEnumDic.ContainsKey(fieldName))
                {
                    string value = grvBodyEnumDic[fieldName];
                    if (!string.IsNullOrEmpty(value))
                    {
                        Dictionary<string, string> enumDic = new Dictionary<string, string>();
                        enumDic = JsonConvert.DeserializeObject<Dictionary<string, string>>(value);
                        string displayText = e.DisplayText;
                        if (enumDic.ContainsKey(displayText))
                        {
                            e.DisplayText = enumDic[displayText];
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown to the user as an error tip instead of being raised from the
                // drawing event.
                DevTips.ShowMsg(ex.Message, DevTips.MsgType.Err);
            }
        }
        #region 附加功能展示，目前为右键粘贴单元格数据功能，需要cs文件PubFuncVoucher里面配置
        /// <summary>
        /// PC键盘复制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridVch_list_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Ctrl+C is handled; other keys pass through untouched.
            CopyCurrentCellValue(sender, e);
        }
        /// <summary>
        /// 复制当前行的选定单元格的值
        /// </summary>
        /// <param name="view"></param>
        private void CopyCurrentCellValue(DevExpress.XtraGrid.Views.Base.ColumnView view)
        {
            // Copies the focused cell's value as text. A null cell copies nothing.
            object currentCellValue = view.GetFocusedRowCellValue(view.FocusedColumn);
            if (currentCellValue != null)
            {
                try
                {
                    // Asks the clipboard to keep the data after exit, retrying 10 times 10 ms
                    // apart. If that throws, it tries again with 20 retries 20 ms apart, and a
                    // second failure is not caught.
                    Clipboard.SetDataObject(currentCellValue.ToString(), true, 10, 10);
                }
                catch (Exception)
                {
                    Clipboard.SetDataObject(currentCellValue.ToString(), true, 20, 20);
                    //如果复制失败就重新复制
                }
            }
        }
        private void CopyCurrentCellValue(object sender, KeyEventArgs e)
        {
            // The & operator here combines two bools, so both Ctrl and C must be true.
            if (e.Control & e.KeyCode == Keys.C)
            {
                CopyCurrentCellValue(sender as DevExpress.XtraGrid.Views.Base.ColumnView);
                // Marks the key handled so the grid does not also process Ctrl+C.
                e.Handled = true;
            }
        }
        #endregion
        /// <summary>
        /// 当存在模板列是，表体没有需要此方法添加
        /// </summary>
        /// <param name="templateTable"></param>
        /// <param name="dataTable"></param>
        private void AddColumnFromTemplate(DataTable templateTable, ref DataTable dataTable)
        {
            // Through ref, a null target is replaced by a new table. Each cName in the template
            // that the target lacks is added as a string column defaulting to "". Names already
            // present are skipped. An empty or null template changes nothing.
            if (dataTable == null)
            {
                dataTable = new DataTable();
            }
            if (!IsNullTable(templateTable))
            {
                DataRowCollection rows = templateTable.Rows;
                DataColumnCollection cols = dataTable.Columns;
                string fname = "";
                // 适应硬编码DataColumn命名中包含“.”的情形
                for (int i = rows.Count - 1; i >= 0; i--)
                {
                    fname = rows[i]["cName"].ToString();
                    if (!cols.Contains(fname))
                    {
                        DataColumn dc = new DataColumn(fname, typeof(string));
                        dc.DefaultValue = "";
                        dataTable.Columns.Add(dc);
                    }
                }
            }
        }
        /// <summary>
        /// 判断table是否为空
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        private bool IsNullTable(System.Data.DataTable table)
        {
            // Treats both null and zero-row tables as empty.
            if (table != null && table.Rows != null && table.Rows.Count > 0)
                return false;
            else
                return true;
        }
        private void setGridCheckBox()
        {
            // Sets up "selcol" as a check column. Any value type is read through
            // riCheckEdit_QueryCheckStateByValue, and each toggle updates iSelectedRowCount. The
            // header checkbox is then added with width 33.
            RepositoryItemCheckEdit repo1 = new RepositoryItemCheckEdit();
            repo1.ValueChecked = true;
            repo1.ValueUnchecked = false;
            repo1.NullStyle = StyleIndeterminate.Unchecked;
            repo1.QueryCheckStateByValue += new DevExpress.XtraEditors.Controls.QueryCheckStateByValueEventHandler(this.riCheckEdit_QueryCheckStateByValue);
            // Removing before adding keeps one subscription; on a new repository item the removal
            // has nothing to remove.
            repo1.CheckedChanged -= new EventHandler(this.RiCheckEdit_CheckStateChanged);
            repo1.CheckedChanged += new EventHandler(this.RiCheckEdit_CheckStateChanged);
            grvBody.Columns["selcol"].ColumnEdit = repo1;
            grvBody.Columns["selcol"].Fixed = FixedStyle.Left;
            this.GridCheckEdit(grvBody, "selcol", 33);
        }
        private void riCheckEdit_QueryCheckStateByValue(object sender, DevExpress.XtraEditors.Controls.QueryCheckStateByValueEventArgs e)
        {
            // Maps stored values to check states. "true", "yes" and "1" mean checked; "false",
            // "no", "0" and null mean unchecked. Any other value, such as "2", is also checked.
            string val = "";
            if (e.Value != null)
            {
                val = e.Value.ToString();
            }
            else
            {
                val = "False";
            }
            switch (val.ToLower())
            {
                case "true":
                case "yes":
                case "1":
                    e.CheckState = CheckState.Checked;
                    break;
                case "false":
                case "no":
                case "0":
                    e.CheckState = CheckState.Unchecked;
                    break;
                default:
                    e.CheckState = CheckState.Checked;
                    break;
            }
            // Handled stops the editor from applying its own value-to-state rule after this
            // mapping.
            e.Handled = true;
        }
        private void RiCheckEdit_CheckStateChanged(object sender, EventArgs e)
        {
            CheckEdit edit1;
            edit1 = sender as CheckEdit;
            // A negative count is reset to zero before this toggle is applied.
            if (iSelectedRowCount < 0)
                iSelectedRowCount = 0;
            if (edit1.Checked)
            {
                iSelectedRowCount += 1;
            }
            else
            {
                iSelectedRowCount -= 1;
            }
        }
        /// <summary>
        /// GridView表头显示复选框，并支持整列选取、整列反选等操作
        /// </summary>
        /// <param name="gv">要显示的GridView</param>
        /// <param name="checkFileName">要显示CheckBox的列名名称，通常包含在实现定义的GridView中</param>
        /// <param name="checkWidth">设置这列CheckBox的宽度</param>
        public void GridCheckEdit(GridView gv, string checkFileName, int checkWidth)
        {
            // Turns a column header into a select-all checkbox. The column name and width go into
            // fields shared by all grids. The header state, kept per GridView.Name, starts
            // unchecked. Events are removed before being added so that repeated calls do not stack
            // handlers. A null view is ignored.
            if (gv != null)
            {
                chkFileName = checkFileName;
                chkWidth = checkWidth;
                gv.Columns[chkFileName].OptionsColumn.ShowCaption = false;
                if (dicSelAllState == null)
                {
                    dicSelAllState = new Dictionary<string, bool>();
                }
                if (dicSelAllState.ContainsKey(gv.Name))
                {
                    dicSelAllState[gv.Name] = false;
                }
                else
                {
                    dicSelAllState.Add(gv.Name, false);
                }
                gv.Click -= new EventHandler(gv_Click);
                gv.Click += new EventHandler(gv_Click);
                gv.CustomDrawColumnHeader -= new ColumnHeaderCustomDrawEventHandler(gv_CustomDrawColumnHeader);
                gv.DataSourceChanged -= new EventHandler(gv_DataSourceChanged);
                gv.CustomDrawColumnHeader += new ColumnHeaderCustomDrawEventHandler(gv_CustomDrawColumnHeader);
                gv.DataSourceChanged += new EventHandler(gv_DataSourceChanged);
            }
        }
        /// <summary>
        /// 鼠标点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gv_Click(object sender, EventArgs e)
        {
            // The click arguments are cast to DXMouseEventArgs for the click position used to
            // hit-test the header.
            int x = ((DevExpress.Utils.DXMouseEventArgs)e).X;
            int y = ((DevExpress.Utils.DXMouseEventArgs)e).Y;
            if (dicSelAllState == null)
            {
                dicSelAllState = new Dictionary<string, bool>();
            }
            GridView gridView = sender as GridView;
            string name = gridView.Name;
            // The filter string is stored in the shared PubFuncYH.SortFilterString so
            // ClickGridCheckBox can apply it again after changing values.
            PubFuncYH.SortFilterString = gridView.ActiveFilterString;
            bool currentStatus = false;
            if (dicSelAllState.ContainsKey(name))
            {
                currentStatus = dicSelAllState[name];
            }
            // The header state flips only when the click was on the check column header. The count
            // is then set to all visible rows or to zero; for example, 12 rows after a select-all
            // gives 12.
            if (ClickGridCheckBox(sender as GridView, chkFileName, currentStatus, x, y))
            {
                if (dicSelAllState.ContainsKey(name))
                {
                    dicSelAllState[name] = !dicSelAllState[name];
                }
                else
                {
                    dicSelAllState[name] = true;

                }
                if (dicSelAllState[name])
                    iSelectedRowCount = gridView.RowCount;
                else
                    iSelectedRowCount = 0;
            }
        }
        /// <summary>
        /// 点击标题栏上的CheckBox
        /// </summary>
        /// <param name="gridView">要显示的GridView</param>
        /// <param name="fieldName">要显示CheckBox的列名名称，通常包含在实现定义的GridView中</param>
        /// <param name="currentStatus">字段值因为是布尔类型，true 为选中，false为未选中。主要用于判断是全选还是全取消</param>
        /// <param name="x">鼠标的横坐标</param>
        /// <param name="y">鼠标的纵坐标</param>
        /// <returns>如果点击了CheckBox返回 true ，否则为 False</returns>
        private bool ClickGridCheckBox(GridView gridView, string fieldName, bool currentStatus, int x, int y)
        {
            // Returns true only when the click hit the header of fieldName, after setting every
            // visible row's value to the opposite of currentStatus.
            bool result = false;
            if (gridView != null)
            {
                //修改内容是立即保存
                gridView.PostEditor();
                //开启选择一行数据的时候就让 CheckBox 为全选值
                gridView.OptionsSelection.MultiSelect = true;
                // Multi-select row mode is switched on for every click on the grid, whether or not
                // the header was hit.
                gridView.OptionsSelection.MultiSelectMode = GridMultiSelectMode.RowSelect;
                GridHitInfo GridHitInfo = gridView.CalcHitInfo(x, y);
                if (GridHitInfo.InColumn && GridHitInfo.Column != null && GridHitInfo.Column.FieldName == fieldName)
                {
                    //在点击可选择列表头CheckBox前先把其他的列排序去掉，目的为了显示的排序顺序和选择的排序顺序一致
                    gridView.ClearSorting();
                    //点击了CheckBox
                    for (int i = 0; i < gridView.RowCount; i++)
                    {
                        // Only visible rows, 0 to RowCount-1, are changed; rows hidden by the
                        // filter keep their values.
                        gridView.SetRowCellValue(i, fieldName, !currentStatus);
                    }
                    gridView.ActiveFilterString = PubFuncYH.SortFilterString;
                    gridView.OptionsBehavior.KeepGroupExpandedOnSorting = true;
                    gridView.OptionsLayout.StoreDataSettings = true;
                    //根据点击的时间记录重新排序
                    if (PubFuncYH.SortList != null)
                    {
                        if (PubFuncYH.SortList.Count > 0)
                        {
                            for (int i = 0; i < PubFuncYH.SortList.Count; i++)
                            {
                                // Columns named in PubFuncYH.SortList are sorted ascending again,
                                // so the sort cleared above comes back, although always ascending.
                                gridView.Columns[PubFuncYH.SortList[i].FieldName].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
                            }

                        }
                    }
                    result = true;
                }

            }
            return result;
        }
        /// <summary>
        /// GridView自绘列头
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gv_CustomDrawColumnHeader(object sender, ColumnHeaderCustomDrawEventArgs e)
        {
            // Draws the check column header as a checkbox showing that grid's select-all state.
            // The inner elements are cleared so the header background is drawn without caption or
            // sort glyph. Handled stops the default header drawing.
            if (e.Column != null && e.Column.FieldName == chkFileName)
            {
                    ((HeaderObjectInfoArgs)e.Info).InnerElements.Clear();
                e.Painter.DrawObject(e.Info);
                string name = (sender as GridView).Name;
                // dicSelAllState is created in GridCheckEdit before this handler is attached, so
                // it is never null here.
                if (dicSelAllState.ContainsKey(name))
                {
                    DrawCheckBox(e, dicSelAllState[name]);
                }
                else
                {
                    DrawCheckBox(e, false);

                }
                e.Handled = true;
            }
        }
        /// <summary>
        ///  因GridControl的DataSource有时设置得比较晚(如在加载数据源的时候)，故需捕获GridView对象的DataSourceChanged事
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gv_DataSourceChanged(object sender, EventArgs e)
        {
            // Runs again each time the grid is rebound. It reapplies width and hidden caption and
            // puts in a fresh plain check editor, replacing any editor set on that column before.
            GridView gridView = sender as GridView;
            GridColumn showCheckCol = (gridView).Columns.ColumnByFieldName(chkFileName);
            if (showCheckCol != null)
            {
                showCheckCol.Width = chkWidth;
                showCheckCol.OptionsColumn.ShowCaption = false;
                showCheckCol.ColumnEdit = new RepositoryItemCheckEdit();
            }
        }
        /// <summary>
        /// 绘制表头checkbox
        /// </summary>
        /// <param name="e"></param>
        /// <param name="chk"></param>
        private void DrawCheckBox(ColumnHeaderCustomDrawEventArgs e, bool chk)
        {
            //获取当前列的编辑信息          
            RepositoryItemCheckEdit edit = e.Column.ColumnEdit as RepositoryItemCheckEdit;
            // Nothing is drawn unless the column's editor is a check editor; gv_DataSourceChanged
            // sets one up.
            if (edit != null)
            {
                // 获取当前绘图对象
                Graphics g = e.Graphics;
                // 当前绘制bounds
                System.Drawing.Rectangle r = e.Bounds;
                // 创建View信息对象

                CheckEditViewInfo viewInfo = edit.CreateViewInfo() as CheckEditViewInfo;
                CheckEditPainter painter = edit.CreatePainter() as CheckEditPainter;
                // A view-info object built from the column's repository item, given the header
                // bounds and the select-all state, so the checkbox looks like the cell checkboxes.
                viewInfo.EditValue = chk; // 默认是否选中
                viewInfo.Bounds = r;
                viewInfo.CalcViewInfo(g);

                ControlGraphicsInfoArgs info = new ControlGraphicsInfoArgs(viewInfo, new GraphicsCache(g), r);
                painter.Draw(info);
                // The GraphicsCache made for this draw is disposed; the Graphics object belongs to
                // the event and is not disposed.
                info.Cache.Dispose();
            }
        }

        /// <summary>
        /// 绑定客服备注和买家留言
        /// </summary>
        /// <param name="seller_memo"></param>
        /// <param name="buyer_message"></param>
        public void BindDataMsg(string seller_memo, string buyer_message)
        {
            // Writes both memo boxes directly. SellerMemo and BuyerMsg stay as they were until
            // GetMemoAndMsg runs.
            this.memoKeFu.Text = seller_memo;
            this.memoBuyerMsg.Text = buyer_message;

        }

        /// <summary>
        /// 点击保存时，获取客服备注和买家留言
        /// </summary>
        public void GetMemoAndMsg()
        {
            // Copies both memo boxes into the public properties; callers read them after this
            // call.
            SellerMemo = memoKeFu.Text;
            BuyerMsg = memoBuyerMsg.Text;
        }

        /// <summary>
        ///客服备注框失去焦点时，更改保存按钮背景色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void memoKeFu_Leave(object sender, EventArgs e)
        {
            // The designer wires the Leave events of both memo boxes to this handler, so leaving
            // either one raises memo_changed_event with both texts.
            if (memo_changed_event != null)
            {
                memo_changed_event(sender, e, this.memoKeFu.Text, this.memoBuyerMsg.Text);
            }
        }
        /// <summary>
        /// 控制客服备注可编辑性，只有未审核才可以编辑
        /// </summary>
        /// <param name="sysStatus"></param>
        public void setStatusMemo(string sysStatus,bool bcanmodify)
        {
            // The seller memo can be edited only when the status is "unapprove" and bcanmodify is
            // true; any other status or false disables it.
            if (sysStatus == "unapprove" & bcanmodify)
            {
                memoKeFu.Enabled = true;
            }
            else
            {
                memoKeFu.Enabled = false;
            }
        }
    }
}
