/*
 * Defines a base list form for electronic-commerce return and exchange documents: a filter control
 * on top, a paged grid with a check column named "selcol", and a bottom detail panel that shows
 * the focused row's head and body data. One of the InitForm overloads must run before the form
 * loads, because it attaches the Load handler and sets the card type, server URL and view name. On
 * load, loadFrm builds the columns from cached XML or the server, configures the filter, adds the
 * ribbon toolbar and may refresh at once. RefreshData starts the overridable LoadData on a worker
 * thread and blocks behind a modal wait dialog. Derived forms override the empty virtual hooks
 * (LoadData, RefreshOperation, double-click, focus change, toolbar clicks) and use PostData with
 * ReturnInfo for server calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Layout;
using Newtonsoft.Json;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.CommonCls.Model;
using SelsaRo.U8.OrderCenter.EBFilter;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.PopDevRefCtrl;
using SelsaRo.U8.OrderCenter.Portal.Common;
using SelsaRo.U8.OrderCenter.Portal.CommonMethod;
using SelsaRo.U8.OrderCenter.Portal.OmsBill;
using SelsaRo.U8.OrderCenter.Portal.OrderBase;
using SelsaRo.U8.OrderCenter.VoucherControl;
using SelsaRo.U8.OrderCenter.ReturnJsonResult;
using WaitForm_SetDescription;
using DevTips = SelsaRo.U8.OrderCenter.CommonCls.DevTips;
using Enum = SelsaRo.U8.OrderCenter.CommonCls.Enum;
using ThreadState = System.Diagnostics.ThreadState;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmListBase : DevExpress.XtraEditors.XtraForm
    {
        #region 自定义工具栏按钮===
        /// <summary>
        /// Compared with ConstClass.INDEXTOCARDFlAG in loadFrm to decide whether the list is
        /// refreshed as soon as the form has loaded; set only by the InitForm overload that takes a
        /// card name.
        /// </summary>
        protected string _cardName;
        /// <summary>
        /// Ids handed over by the InitForm overload that takes a card name; only stored here, for
        /// derived forms to read.
        /// </summary>
        protected List<string> _cardIds;
        /// <summary>
        /// Created at the end of the constructor with this form as its owner, so it exists before
        /// any derived code runs.
        /// </summary>
        protected Loading _loading;
        /// <summary>
        /// Shared by ShowWaitDialog and CloseWaitDailog; a non-null value means a dialog is still
        /// referenced, and the show methods create a new one only when it is null.
        /// </summary>
        private FrmWaitNew _mWaitDailog = null;//等待对话框
        //私有属性：定义ExStyle
        protected override CreateParams CreateParams
        {
            get
            {
                // Read when the window handle is created; ORing into the base value keeps every
                // style the base class already set.
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x02000000;    //用双缓存绘制窗口的所有子控件
                return cp;
            }
        }


        #endregion
        protected bool falg = true;//左侧页是否打开标识
        /// <summary>
        /// Created only at run time (not in the designer), so it is null while the form is being
        /// designed.
        /// </summary>
        protected Dictionary<string, System.Data.DataSet> AutoidList;
        protected string RefundBillnum;
        protected string RefundVoucherBillnum;
        protected TradeEnum EnumTrade;
        /// <summary>
        /// Detail control for the bottom panel; this class only calls BindData and ClearBindData on
        /// it and never assigns it, so a derived form has to set it before FoucsEvent or RenewInit
        /// runs.
        /// </summary>
        protected XtraOrderBase _uOrderBase;
        /// <summary>
        /// False while RefreshData reloads and restores the focus, true afterwards; derived
        /// focus-changed handlers can read it to tell a reload from a focus change made by the
        /// user.
        /// </summary>
        protected bool _isFocuEvent = false;
        protected SysyemSwitch _sysyemSwitches;
        private string _solutionName;
        /// <summary>
        /// Field name to JSON text of a value-to-caption map, filled by
        /// GridViewSelItemHelper.InitColumns and read each time a cell's display text is formatted.
        /// </summary>
        private Dictionary<string, string> _enumKv;
        /// <summary>
        /// Written by PostData and read by ReturnInfo and derived forms; PostData sets it to null
        /// on a transport error or a rejected reply, so check it for null before use.
        /// </summary>
        protected object _postResult;
        /// <summary>
        /// Error text from the last PostData call; success paths other than the dictionary one
        /// leave it unchanged, so it can still hold text from an earlier failed call.
        /// </summary>
        protected object _postErr;
        /// <summary>
        /// Same object as the public helper property; PostData posts through that property to
        /// postUrl.
        /// </summary>
        protected HttpHelper.HttpHelper _helper;
        /// <summary>
        /// Filled in loadFrm from CardFormFunc.getDefaultFilter for the current card type, for use
        /// by derived loaders.
        /// </summary>
        protected string defaultFilter;
        protected string tempvar;

        protected string _selectField_total = string.Empty;  //筛选统计数据时的字段
        protected string _selectField_list = string.Empty; //筛选list数据时的字段
        protected string _orderField_list = string.Empty;   //list数据时的排序

        //定义选择项
        bool isMouseDown = false;
        /// <summary>
        /// Reset in MouseUp together with the two row handles below, so each press of the mouse
        /// starts a new range.
        /// </summary>
        bool isSetStartRow = false;
        /// <summary>
        /// Row handles for Shift range selection; -1 means no row, and SelectRows does nothing
        /// while either end is -1.
        /// </summary>
        int StartRowHandle = -1;
        int CurrentRowHandle = -1;
        private EnumListType _enumListType;
        protected Enum.enumCardType _enumcardType;
        Dictionary<string, RepositoryItemImageComboBox> mDicComboBox = new Dictionary<string, RepositoryItemImageComboBox>();

        #region 分页参数
        /// <summary>
        /// Rows per page; changed only through the page-size box (positive integers only) and reset
        /// to 1000 by RenewInit.
        /// </summary>
        int pageSize = 1000;
        int nTotalCount = 0;
        /// <summary>
        /// Number of pages, recomputed from the total row count by ResetPageInfo and RenewInit; the
        /// page box and the Last link use it as the highest page.
        /// </summary>
        int pageCount = 0;
        /// <summary>
        /// One-based number of the page that LoadData is asked for.
        /// </summary>
        int pageCurrent = 1;
        #endregion
        System.Data.DataTable _selectDt_total = null;    //统计数据栏目
        System.Data.DataTable _selectDt_list = null;   //list数据栏目
        private string _localeId = "zh-cn";
        protected string _postUrl = "";
        protected string _oriUrl = "";
        /// <summary>
        /// Default list key until InitForm overwrites it; cKey exposes it to callers.
        /// </summary>
        string _cKey = "17";
        protected string _cardNumber = "17";

        ColSetSrv colSetSrv;

        /// <summary>
        /// Default view or table expression for the list query; every InitForm overload replaces it
        /// with its listviewName argument.
        /// </summary>
        protected string _listviewName = "SaleOrderQ with (nolock) inner join SaleOrderSQ with (nolock) on SaleOrderQ.id=SaleOrderSQ.id";

        /// <summary>
        /// Set by the search button only while its RefreshData call runs, so LoadData can tell a
        /// search started by hand from other refreshes; which of the two flags is set depends on
        /// ConstClass.EnumCardType.
        /// </summary>
        protected bool isHandSearch = false;
        protected bool isHandSearch1 = false;

        #region
        public string cKey
        {
            get { return _cKey; }
            set { _cKey = value; }
        }
        public HttpHelper.HttpHelper helper
        {
            get { return _helper; }
            set { _helper = value; }
        }
        public EnumListType enumListType
        {
            get { return _enumListType; }
            set { _enumListType = value; }
        }
        /// <summary>
        /// Read-only here; the card type can change only through the constructor or InitForm.
        /// </summary>
        public Enum.enumCardType enumCardType
        {
            get { return _enumcardType; }
        }
        public string postUrl
        {
            set { _postUrl = value; }
            get { return _postUrl; }
        }
        /// <summary>
        /// Read-only here; filled from PubFuncYH.GetOriUrl by InitForm and handed to the filter
        /// control as its data URL.
        /// </summary>
        public string oriUrl
        {
            get { return _oriUrl; }
        }
        public string listviewName
        {
            get { return _listviewName; }
            set { _listviewName = value; }
        }
        #endregion
        #region   初始化继承类

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cardType"> 卡片类型 </param>
        public FrmListBase(Enum.enumCardType cardType)
        {
            // Must run first, since every later step reads controls that InitializeComponent
            // creates.
            InitializeComponent();

            EnumTrade = TradeEnum.订单;
            // Both bill numbers come from the card type given to the constructor; RefundBillnum
            // keys the column cache and the column settings, RefundVoucherBillnum the voucher.
            RefundBillnum = ConstClass.GetSetColBiinum(EnumTrade, cardType);
            RefundVoucherBillnum = ConstClass.GetVoucherBillnum(cardType);
            this._enumcardType = ConstClass.EnumCardType;
            this._enumcardType = cardType;

            // Sizes follow the primary screen height, not the form: on a 1080-pixel screen the
            // upper panel is at least 378 pixels high and the splitter starts at 702 + 18 = 720.
            this.splitContainerControl1.Panel1.MinSize = Convert.ToInt16(Screen.PrimaryScreen.Bounds.Height * 0.35); //设置上侧栏目的最小高度为35%
            this.splitContainerControl1.SplitterPosition = Convert.ToInt16(Screen.PrimaryScreen.Bounds.Height * 0.65) + 18; //设置p1的初始值为65%
            this.splitContainerControl1.Collapsed = false; //默认展示下侧栏目


            // Loads the system switches once per form; derived forms read them from
            // _sysyemSwitches.
            _sysyemSwitches = ReadSwitch.GetSysSwitches(ConstClass.GetSysSwitchDic());
            #region  布局
            // Everything inside runs only at run time, so the designer shows the plain layout
            // without handlers or run-time grid settings.
            if (!this.DesignMode)
            {


                AutoidList = new Dictionary<string, DataSet>();
                new Dictionary<System.Drawing.Rectangle, CustomButton>(); //初始化每一页按钮的判断


                // Columns keep their configured widths (from the iColWidth values of the column
                // table) and the grid scrolls sideways instead of squeezing them; the 40-pixel
                // indicator leaves room for the row numbers drawn in
                // gridView1_CustomDrawRowIndicator.
                this.gridVch_list.OptionsView.ColumnAutoWidth = false;  //列是否自动填充，该有这种效果
                this.gridVch_list.IndicatorWidth = 40;//设置行号宽度
                this.gridVch_list.OptionsView.ShowFooter = false;       //统计行不显示
                this.gridVch_list.RowHeight = 26;//行高
                this.FormBorderStyle = FormBorderStyle.None;
                // 当前页输入框回车
                tsTxtCurrentPage.KeyUp -= TsTxtCurrentPage_KeyUp;
                // Removing the handler before adding it keeps one subscription even if this code
                // runs again, so one Enter press does not load the page twice.
                tsTxtCurrentPage.KeyUp += TsTxtCurrentPage_KeyUp;
                // 每页行数输入框回车
                tsTxtPageRows.KeyUp -= TsTxtPageRows_KeyUp;
                tsTxtPageRows.KeyUp += TsTxtPageRows_KeyUp;
                gridVch_list.MouseDown += GridVch_list_MouseDown;
                gridVch_list.MouseUp += GridVch_list_MouseUp;
                gridVch_list.CalcRowHeight += gridVch_list_CalcRowHeight;

                this.gridVch_list.DoubleClick += GridVchListOnDoubleClick;
                this.gridVch_list.CustomColumnDisplayText += gridVch_list_CustomColumnDisplayText;
                //列表需要手动添加双击事件，双击编辑
                this.gridVch_list.FocusedRowChanged += GridVchListOnFocusedRowChanged;
                gridVch_list.CustomDrawRowIndicator += gridView1_CustomDrawRowIndicator;
                gridVch_list.CustomDrawCell += this.GridVchListOnCustomDrawCell;  //自定义工具栏
                // Each change of conditions reported by the filter control reloads the list
                // through RefreshData.
                this.ebFilterCtrl1.RefresfDataHanleEvent += EbFilterCtrl1_RefresfDataHanleEvent;


                #region   底部footer更改
                // The footer row carries the subtotal cells; its height of 26 matches the height
                // that paintSunkenBackground forces on the background.
                this.gridVch_list.OptionsView.ShowFooter = true;       //统计行显示

                this.gridVch_list.FooterPanelHeight = 26;  //设置统计行高度

                this.gridVch_list.CustomDrawFooter += this.GridVch_list_CustomDrawFooter;    //小计小样式
                this.gridVch_list.CustomDrawFooterCell += this.gridView1_CustomDrawFooterCell;   //修改Footer样式

                #endregion
                this.toolStripSelectCount.Visible = true;

                #region  批量编辑主副表
                // The check-box helper reports changes of the "selcol" column through these
                // events, which recount the selected rows for the status label.
                GridViewSelItemHelper.EventCheckStateChanged -= GridViewSelItemHelperOnEventCheckStateChanged;
                GridViewSelItemHelper.EventCheckStateChanged += GridViewSelItemHelperOnEventCheckStateChanged;
                GridViewSelItemHelper.EventCheckStateSelAll += GridViewSelItemHelper_EventCheckStateSelAll;
                GridViewSelItemHelper.setCopy(gridControl1, gridVch_list);
                #endregion

            }

            #endregion
            // Control.CheckForIllegalCrossThreadCalls is static, so this turns off the
            // cross-thread check for every control in the process, not only this form.
            System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls = false;//这个类中我们不检查跨线程的调用是否合法
            this._loading = new Loading(this);
        }
        #endregion

        #region 底部统计行绘制

        /// <summary>
        /// Paints the footer background and a bold "小计:" caption across the whole footer area, then
        /// sets Handled so the grid does not paint its default footer over it.
        /// </summary>
        private void GridVch_list_CustomDrawFooter(object sender, RowObjectCustomDrawEventArgs e)
        {
            this.paintSunkenBackground(e.Graphics, e.Bounds);
            StringFormat sf = new StringFormat();
            //垂直排布
            sf.LineAlignment = StringAlignment.Center;
            //水平排布-靠左排布
            sf.Alignment = StringAlignment.Near;
            //截取样式-使用“…”代替
            sf.Trimming = StringTrimming.EllipsisCharacter;
            //字体

            Font f = new Font("Tahoma", 8, FontStyle.Bold);
            //绘制至应该在的位置
            e.Cache.DrawString("小计:", f, new SolidBrush(Color.Navy), e.Bounds, sf);

            e.Handled = true;
        }
        /// <summary>
        /// Both gradient stops are Cornsilk, so the brush fills a single colour; the height is
        /// forced to 26 to match FooterPanelHeight, and the raised top and sunken bottom edges give
        /// the bar its look.
        /// </summary>
        private void paintSunkenBackground(Graphics g, Rectangle bounds)
        {
            //设置高度
            bounds.Height = 26;
            //渐变色
            LinearGradientBrush brush = new LinearGradientBrush(bounds, Color.Cornsilk, Color.Cornsilk, LinearGradientMode.Horizontal);
            g.FillRectangle(brush, bounds);
            //3D绘制边框-上下两侧
            ControlPaint.DrawBorder3D(g, bounds, Border3DStyle.Raised, Border3DSide.Top);
            ControlPaint.DrawBorder3D(g, bounds, Border3DStyle.Sunken, Border3DSide.Bottom);
        }
        /// <summary>
        /// Draws each summary cell: a frame with a dark grey border colour, then a one-pixel inset
        /// OldLace fill, then the text left-aligned and centred vertically in bold Tahoma.
        /// </summary>
        void gridView1_CustomDrawFooterCell(object sender, FooterCellCustomDrawEventArgs e)
        {
            // Taking 5 pixels off the height keeps the cell inside the 26-pixel footer bar drawn
            // by paintSunkenBackground.
            Rectangle r = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height - 5);
            LinearGradientBrush brush = new LinearGradientBrush(r, Color.OldLace, Color.OldLace, LinearGradientMode.Horizontal);
            BorderPainter painter = DevExpress.Utils.Drawing.BorderHelper.GetPainter(BorderStyles.NoBorder);
            AppearanceObject app = new AppearanceObject(e.Appearance);
            app.BorderColor = Color.DarkGray;
            painter.DrawObject(new BorderObjectInfoArgs(e.Cache, app, r));
            //padding
            r.Inflate(-1, -1);
            e.Cache.FillRectangle(brush, r);      //使用变位置的画笔和画刷
            e.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            e.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            e.Appearance.Font = new Font("Tahoma", 8, FontStyle.Bold);
            // When the grid has rows but the summary has no text, "0" is drawn, so an empty column
            // shows a zero subtotal; with no rows the empty text is drawn as it is.
            if (this.gridVch_list.RowCount > 0 && string.IsNullOrEmpty(e.Info.DisplayText))
            {
                e.Appearance.DrawString(e.Cache, "0", r);
            }
            else
            {
                e.Appearance.DrawString(e.Cache, e.Info.DisplayText, r);
            }
            e.Handled = true;

        }
        /// <summary>
        /// Hook for derived forms to colour or change cells; the base draws nothing and leaves the
        /// grid's default drawing in place.
        /// </summary>
        protected virtual void GridVchListOnCustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {

        }
        #endregion

        #region  eBFile查询自动刷新
        /// <summary>
        /// EbFilterControl查询条件改变执行事件
        /// </summary>
        private void EbFilterCtrl1_RefresfDataHanleEvent(Dictionary<string, object> reserveDic)
        {
            // The dictionary the filter control passes is not used; the reload reads the
            // conditions from the control itself.
            RefreshData();
        }
        #endregion


        /// <summary>
        /// 选中总数量
        /// </summary>
        /// <param name="selectCount"></param>
        public void setSelectCount(int selectCount)
        {
            // Same label text format as the selection counters below, for callers that know the
            // count themselves.
            this.toolStripSelectCount.Text = string.Format("已选择{0}条记录", selectCount);
        }

        /// <summary>
        /// Recounts the checked rows rather than trusting the count passed in, so the label always
        /// matches the "selcol" values.
        /// </summary>
        public void GridViewSelItemHelper_EventCheckStateSelAll(int selectCount)
        {
            // Closing the editor and updating the row first commits a check box that is still
            // being edited, otherwise IsRowSelected would read the old value of the focused row.
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            int count = 0;
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (this.IsRowSelected(i))
                {
                    count++;   //若被选中
                }
            }
            this.toolStripSelectCount.Text = string.Format("已选择{0}条记录", count);
        }

        /// <summary>
        /// 判断Grid中是否多行被选中
        /// </summary>
        /// <returns></returns>
        protected bool BMultiRowSelected()
        {
            // Stops at the second checked row, so it answers "more than one" without counting the
            // whole grid.
            int iResult = 0;
            this.gridVch_list.CloseEditor();
            this.gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < this.gridVch_list.RowCount; i++)
            {
                if (this.IsRowSelected(i))
                {
                    iResult++;
                    if (iResult > 1) return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Clears the drag state on every mouse release, so a later Shift-click uses the focused
        /// row as its start again.
        /// </summary>
        private void GridVch_list_MouseUp(object sender, MouseEventArgs e)
        {
            StartRowHandle = -1;
            CurrentRowHandle = -1;
            isMouseDown = false;
            isSetStartRow = false;
        }

        /// <summary>
        /// Running counts of checked rows kept by the mouse handlers; which of the two is changed
        /// depends on ConstClass.EnumCardType. The label shows any negative value as 0.
        /// </summary>
        protected int iSelectedRowCount { get; set; }
        protected int iSelectedRowCountRefund { get; set; }

        /// <summary>
        /// Left button with Ctrl toggles the check box of the clicked row; with Shift it checks the
        /// range from the focused row to the clicked row. Clicks without a modifier only set
        /// isMouseDown.
        /// </summary>
        private void GridVch_list_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                isMouseDown = true;
                //判断选择多行
                Debug.Print(Control.ModifierKeys.ToString());
                // Only Ctrl alone matches, because ModifierKeys is compared for equality;
                // Ctrl+Shift goes through neither branch.
                if (Control.ModifierKeys == Keys.Control)
                {
                    Debug.Print("aaa" + gridVch_list.SelectedRowsCount);

                    GridHitInfo hit = gridVch_list.CalcHitInfo(e.X, e.Y);
                    if (hit.InRow)
                    {
                        // Reads the check value as text, so "True" and "true" both count as
                        // checked, and the toggle flips it and moves the matching counter by one.
                        object checkevalue = gridVch_list.GetRowCellValue(hit.RowHandle, "selcol");
                        if (checkevalue.ToString().ToLower() == "true")
                        {
                            gridVch_list.SetRowCellValue(hit.RowHandle, "selcol", false);
                            if (ConstClass.EnumCardType == Enum.enumCardType.退货单)
                            {
                                iSelectedRowCount--;
                            }
                            else
                            {
                                iSelectedRowCountRefund--;
                            }

                        }
                        else
                        {
                            gridVch_list.SetRowCellValue(hit.RowHandle, "selcol", true);
                            if (ConstClass.EnumCardType == Enum.enumCardType.退货单)
                            {
                                iSelectedRowCount++;
                            }
                            else
                            {
                                iSelectedRowCountRefund++;
                            }
                        }
                    }


                    if (ConstClass.EnumCardType == Enum.enumCardType.退货单)
                    {
                        this.toolStripSelectCount.Text = string.Format("已选择{0}条记录", (iSelectedRowCount < 0 ? 0 : iSelectedRowCount));
                    }
                    else
                    {
                        this.toolStripSelectCount.Text = string.Format("已选择{0}条记录", (iSelectedRowCountRefund < 0 ? 0 : iSelectedRowCountRefund));
                    }

                }
                //Shift连续多选
                if (Control.ModifierKeys == Keys.Shift)
                {
                    // The focused row is the start of the range, so the first row clicked without
                    // Shift sets where a later Shift-click range begins.
                    StartRowHandle = gridVch_list.FocusedRowHandle;
                    GridHitInfo hit = gridVch_list.CalcHitInfo(e.X, e.Y);
                    if (hit.InRow)
                    {
                        int rowHandle = hit.RowHandle;

                        // Recomputes the range only when the clicked row differs from the last
                        // end; afterwards the counter is pushed into
                        // GridViewSelItemHelper.selectCount so the helper's count matches.
                        if (CurrentRowHandle != rowHandle)
                        {
                            CurrentRowHandle = rowHandle;
                            SelectRows(StartRowHandle, CurrentRowHandle);
                        }
                        if (ConstClass.EnumCardType == Enum.enumCardType.退货单)
                        {
                            GridViewSelItemHelper.selectCount = iSelectedRowCount;
                        }
                        else
                        {
                            GridViewSelItemHelper.selectCount = iSelectedRowCountRefund;
                        }

                    }


                    if (ConstClass.EnumCardType == Enum.enumCardType.退货单)
                    {
                        this.toolStripSelectCount.Text = string.Format("已选择{0}条记录", (iSelectedRowCount < 0 ? 0 : iSelectedRowCount));
                    }
                    else
                    {
                        this.toolStripSelectCount.Text = string.Format("已选择{0}条记录", (iSelectedRowCountRefund < 0 ? 0 : iSelectedRowCountRefund));
                    }
                }
            }
        }

        #region   shift连续多选
        /// <summary>
        /// 连续多选
        /// </summary>
        /// <param name="startRow">开始行</param>
        /// <param name="endRow">结束行</param>
        private void SelectRows(int startRow, int endRow)
        {
            // Both ends must be valid row handles. Every "selcol" value is cleared and both
            // counters reset before the inclusive range is checked, so the range replaces any
            // earlier checks; start 5 and end 2 check rows 2 to 5 and give a count of 4.
            if (startRow > -1 && endRow > -1)
            {
                gridVch_list.BeginSelection();
                gridVch_list.ClearSelection();
                gridVch_list.SelectRange(startRow, endRow);
                //加行同时更新行号选中为false  先全部重置为false
                for (int row = 0; row < this.gridVch_list.RowCount; row++)
                {
                    this.gridVch_list.SetRowCellValue(row, "selcol", false);
                }
                iSelectedRowCount = 0;
                iSelectedRowCountRefund = 0;

                if (startRow > endRow)
                {
                    for (int row = endRow; row <= startRow; row++)
                    {
                        gridVch_list.SetRowCellValue(row, "selcol", true);
                        if (ConstClass.EnumCardType == Enum.enumCardType.退货单)
                        {
                            iSelectedRowCount++;//选中设置为 true
                        }
                        else
                        {
                            iSelectedRowCountRefund++;//选中设置为 true
                        }
                    }
                }
                else
                {
                    for (int row = startRow; row <= endRow; row++)
                    {
                        gridVch_list.SetRowCellValue(row, "selcol", true);
                        if (ConstClass.EnumCardType == Enum.enumCardType.退货单)
                        {
                            iSelectedRowCount++;//选中设置为 true
                        }
                        else
                        {
                            iSelectedRowCountRefund++;//选中设置为 true
                        }
                    }
                }

                gridVch_list.EndSelection();
            }
        }
        #endregion


        /// <summary>
        /// Load handler attached by the InitForm overloads that take a solution name or a card
        /// name; it only calls loadFrm.
        /// </summary>
        private void FrmListBase_Load11(object sender, EventArgs e)
        {
            loadFrm();
        }
        /// <summary>
        /// Builds the form in order: columns first, then the filter control, then the ribbon
        /// toolbar in row 0. Each step reads state set by the one before, and InitForm must have
        /// set the card type.
        /// </summary>
        public void loadFrm()
        {
            if (!this.DesignMode)
            {
                // Passes an empty second argument, so the default filter depends only on the card
                // type.
                defaultFilter = CardFormFunc.getDefaultFilter(this._enumcardType, "");
                InitColumnFields();
                string enumType;
                string filterType = string.Empty;
                string ebFormId = "";
                // The lock on the shared ThreadLocker.locker object keeps the type mapping and the
                // filter setup from running at the same time as other code that takes the same
                // lock.
                lock (ThreadLocker.locker)
                {
                    // Maps both the Chinese and the English name of each card type to the same
                    // document type, form id and batch-search type; any other type gets an empty
                    // document type, form id and batch type.
                    switch (this._enumcardType)
                    {
                        //退款管理相关单据
                        case Enum.enumCardType.退货单:
                        case Enum.enumCardType.refundsource:
                            enumType = "RefundSourceDoc";
                            ebFormId = "NewEB1046";
                            filterType = "refundsource";
                            break;
                        case Enum.enumCardType.销售退款单:
                        case Enum.enumCardType.refundorder:
                            enumType = "RefundDoc";
                            ebFormId = "NewEB1046";
                            filterType = "refund";
                            break;
                        case Enum.enumCardType.淘宝换货原始订单:
                        case Enum.enumCardType.TMexchange:
                            enumType = "RefundSourceDocTMExchange";
                            ebFormId = "NewEB1046";
                            filterType = "refundtm";
                            break;
                        case Enum.enumCardType.淘宝换货订单:
                        case Enum.enumCardType.refundorderTMExchange:
                            enumType = "RefundOrderDocTMExchange";
                            ebFormId = "NewEB1046";
                            filterType = "refundtm";
                            break;
                        case Enum.enumCardType.京东原始退货单:
                        case Enum.enumCardType.refundsourceJD:
                            enumType = "RefundSourceJD";
                            ebFormId = "NewEB1046";
                            filterType = "refundsourcejd";
                            break;
                        case Enum.enumCardType.京东退货单:
                        case Enum.enumCardType.refundorderJD:
                            enumType = "RefundOrderJD";
                            ebFormId = "NewEB1046";
                            filterType = "refundjd";
                            break;
                        default:
                            enumType = "";
                            break;
                    }
                    // The grid is renamed after the document type, so its Name identifies the list
                    // kind to code that reads it.
                    this.gridVch_list.Name = enumType;
                    InitFilterCtrl(enumType, filterType);
                }

                // The toolbar is created at load time because its menu depends on the form id, the
                // document type, the admin flag and the user's auth codes; every click goes to
                // RibbonControl_ItemCommonClick.
                RibbonToolBar toolRibbon = new RibbonToolBar();
                toolRibbon.Height = 25;
                toolRibbon.Dock = DockStyle.Fill;
                toolRibbon.ItemCommonClick += this.RibbonControl_ItemCommonClick;//通用click
                toolRibbon.cFormCode = ebFormId;
                toolRibbon.enumType = enumType;
                toolRibbon.cPageName = this.Name;
                toolRibbon.bAdmin = PubFuncYH.bAdmin;
                toolRibbon.authCodes = PubFuncYH.authCodeList;
                toolRibbon.InitMenu();
                tableLayoutPanel1.Controls.Add(toolRibbon, 0, 0);


                // Row 0 gets a fixed 28 pixels for the toolbar and row 1 the current filter
                // height, leaving the percent row for the grid.
                tableLayoutPanel1.RowStyles[0].SizeType = SizeType.Absolute;
                tableLayoutPanel1.RowStyles[0].Height = 28;
                tableLayoutPanel1.RowStyles[1].SizeType = SizeType.Absolute;
                tableLayoutPanel1.RowStyles[1].Height = ebFilterCtrl1.Height;

            }
            gridVch_list.OptionsSelection.MultiSelect = true;
            gridVch_list.OptionsSelection.CheckBoxSelectorColumnWidth = 30;
            // Only a form opened with the card-name flag loads data at once; other forms stay
            // empty until a search or another refresh runs.
            if (_cardName == ConstClass.INDEXTOCARDFlAG)
            {
                RefreshData();
            }
        }
        private void FrmListBase_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs when a background column load finishes: builds the grid columns from the field
        /// table in e.Result, adds the check column and locks every other column against editing.
        /// </summary>
        private void GridviewControl_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            DataTable dataTable = new DataTable();
            dataTable = e.Result as DataTable;
            _enumKv = new Dictionary<string, string>();
            GridViewSelItemHelper.InitColumns(this._enumcardType, dataTable, this.gridVch_list, true, ref _enumKv);
            SetGridCheckBox();//添加checkbox
            SetListColumnEdit();
            this._selectDt_total = new DataTable();
            gridVch_list.OptionsSelection.MultiSelect = true;
            gridVch_list.OptionsSelection.CheckBoxSelectorColumnWidth = 30;
            if (_cardName == ConstClass.INDEXTOCARDFlAG)
            {
                RefreshData();
            }
        }
        private void GridviewControl_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread and only builds the column table; the grid itself is
            // touched in the completed handler, on the thread of the form.
            DataTable dt_SelectField = CardFormFunc.ReadXml(RefundBillnum, @"\SelectFieldInfo\");
            if (dt_SelectField.Rows.Count == 0)
            {
                //获取栏目信息
                string strRetrunJson = PubFuncYH.OmsGetViewRetrunJson(RefundBillnum);
                OmsListCloum OmsListCloum = new OmsListCloum(strRetrunJson);
                dt_SelectField = OmsListCloum.GetListColums();
                dt_SelectField.TableName = RefundBillnum;
                CardFormFunc.WriteXml(RefundBillnum, @"\SelectFieldInfo\", dt_SelectField);//写入xml
            }
            DataRow dr = dt_SelectField.NewRow();
            dr["cName"] = "selcol";
            dr["cShowCaption"] = "选择";
            dr["cCaption"] = "选择";
            dr["iOrder"] = "0";//初始放置第一列
            dr["iColWidth"] = "33";
            dr["bShowit"] = "True";
            dr["cSubId"] = "EC";
            dt_SelectField.Rows.Add(dr);

            _selectDt_list = dt_SelectField;
            e.Result = dt_SelectField;
        }
        private void BarControl_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            RibbonToolBar toolRibbon = new RibbonToolBar();
            toolRibbon.Height = 25;
            toolRibbon.Dock = DockStyle.Fill;
            toolRibbon.ItemCommonClick += this.RibbonControl_ItemCommonClick;//通用click
            toolRibbon.cFormCode = "NewEB1046";
            toolRibbon.enumType = this._enumcardType.ToString();
            toolRibbon.cPageName = this.Name;
            toolRibbon.bAdmin = PubFuncYH.bAdmin;
            toolRibbon.authCodes = PubFuncYH.authCodeList;
            toolRibbon.InitMenu();
            tableLayoutPanel1.Controls.Add(toolRibbon, 0, 0);


            tableLayoutPanel1.RowStyles[0].SizeType = SizeType.Absolute;
            tableLayoutPanel1.RowStyles[0].Height = 28;
        }
        private void FilterControl_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            string enumType;
            string filterType = string.Empty;
            string ebFormId = "";
            switch (this._enumcardType)
            {
                //退款管理相关单据
                case Enum.enumCardType.退货单:
                    enumType = "RefundSourceDoc";
                    ebFormId = "NewEB1046";
                    filterType = "refundsource";
                    break;
                case Enum.enumCardType.销售退款单:
                    enumType = "RefundDoc";
                    ebFormId = "NewEB1046";
                    filterType = "refund";
                    break;
                case Enum.enumCardType.淘宝换货原始订单:
                    enumType = "RefundSourceDocTMExchange";
                    ebFormId = "NewEB1046";
                    filterType = "refundtm";
                    break;
                case Enum.enumCardType.淘宝换货订单:
                    enumType = "RefundOrderDocTMExchange";
                    ebFormId = "NewEB1046";
                    filterType = "refundtm";
                    break;
                case Enum.enumCardType.京东原始退货单:
                    enumType = "RefundSourceJD";
                    ebFormId = "NewEB1046";
                    filterType = "refundsourcejd";
                    break;
                case Enum.enumCardType.京东退货单:
                    enumType = "RefundOrderJD";
                    ebFormId = "NewEB1046";
                    filterType = "refundjd";
                    break;
                default:
                    enumType = "";
                    break;
            }
            this.gridVch_list.Name = enumType;
            InitFilterCtrl(enumType, filterType);

            tableLayoutPanel1.RowStyles[1].SizeType = SizeType.Absolute;
            tableLayoutPanel1.RowStyles[1].Height = ebFilterCtrl1.Height;
        }

        #region 栏目动态加载
        /// <summary>
        /// 表格增加选中列
        /// </summary>
        public void SetGridCheckBox()
        {
            // Adds the "selcol" column to the grid and gives it a 33-pixel check editor;
            // RefreshData calls this again after each reload.
            GridViewSelItemHelper.SetGridSelColumn(this.gridVch_list, "selcol");
            GridViewSelItemHelper.GridCheckEdit(this.gridVch_list, "selcol", 33);

        }


        /// <summary>
        /// Returns while no data row is focused (negative handle); otherwise commits the pending
        /// edit and recounts all checked rows for the label.
        /// </summary>
        private void GridViewSelItemHelperOnEventCheckStateChanged(object sender, EventArgs eventArgs)
        {
            if (gridVch_list.FocusedRowHandle < 0) return;
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            int count = 0;
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (this.IsRowSelected(i))
                {
                    count++;   //若被选中
                }
            }
            this.toolStripSelectCount.Text = string.Format("已选择{0}条记录", count);
        }
        #endregion
        /// <summary>
        /// Configures the filter control and then calls Init, so the id, URL, widths, batch type
        /// and helper have to be set before that call.
        /// </summary>
        protected void InitFilterCtrl(string docName, string batchsearchtype)
        {
            // docName selects the filter definition; an empty name comes from card types that
            // loadFrm does not map.
            ebFilterCtrl1.FilterId = docName;
            ebFilterCtrl1.DataUrl = this.oriUrl;

            ebFilterCtrl1.CellCaptionWidth = 60;//加载文字长度
            ebFilterCtrl1.CellEditorWidth = 148;//加载输入框长度
            ebFilterCtrl1.CellMarginWidth = 5;

            //如果不需要【批量查询】按钮请将此设置为false。
            ebFilterCtrl1.IsShowBatchSearchButton = true;
            ebFilterCtrl1.IsShowAdvCodition = true;
            ebFilterCtrl1.IsShowAdvCodition = false;
            // The batch-search type decides which batch search the filter's batch button runs,
            // such as "refundsource" or "refundjd".
            ebFilterCtrl1.batchSearchType = batchsearchtype;
            ebFilterCtrl1.m_Helper = PubFuncYH.helper;
            ebFilterCtrl1.Init();
            //如果是从方案查询进来的，需要重新搜索
            if (!string.IsNullOrEmpty(_solutionName))
            {
                // Set only by the InitForm overload that takes a solution name; the stored
                // solution is run after waiting the "waitDoTime" value from the config.
                string waitDoTime = Common.ReadConfig.GetConfig("waitDoTime");
                ebFilterCtrl1.GetSolutionAndSearch(_solutionName, waitDoTime);
            }

            #region   ==方案筛选查询重载

            // The handlers are added only while solutions are shown; removing before adding keeps
            // one solution and one batch subscription when InitFilterCtrl runs again.
            if (ebFilterCtrl1.IsShowSolution)   //设置显示或者隐藏方案
            {
                ebFilterCtrl1.SolutionClick -= EbFilterCtrl1_SolutionClick;
                ebFilterCtrl1.BatchSearchClick -= EbFilterCtrl1_BatchSearchClick;
                ebFilterCtrl1.SolutionClick += EbFilterCtrl1_SolutionClick;
                ebFilterCtrl1.BatchSearchClick += EbFilterCtrl1_BatchSearchClick;
                ebFilterCtrl1.SearchClick += ebFilterCtrl1_SearchClick;
            }
            // Keeps table row 1 as tall as the filter control, so when the filter grows (for
            // example to show more conditions) the grid moves down instead of being covered.
            ebFilterCtrl1.Resize += EbFilterCtrl1_Resize;
            #endregion
        }

        #region 
        private void EbFilterCtrl1_Resize(object sender, EventArgs e)
        {
            tableLayoutPanel1.RowStyles[1].Height = ebFilterCtrl1.Height;
        }

        private void EbFilterCtrl1_BatchSearchClick(object sender, EventArgs e)
        {
            RefreshData();
        }

        private void EbFilterCtrl1_SolutionClick(object sender, LinkLabelLinkClickedEventArgs e)
        {
            RefreshData();
        }
        #endregion

        /// <summary>
        /// 跳转到相应的单据界面所需要的信息集合
        /// 结束作用：当前用户设置信息区分
        /// </summary>
        /// <param name="enumcardType"> 单据操作类型 </param>
        /// <param name="cardNumber"> 单据类型 </param>
        /// <param name="listKey"> 列表界面关键值区分备用  </param>
        /// <param name="listviewName"> 列表界面对应的数据库表 </param>
        public void InitForm(Enum.enumCardType enumcardType, string cardNumber, string listKey, string listviewName)
        {
            // This overload attaches FrmListBase_Load, which does nothing, so loadFrm is not run
            // by the Load event for a form set up this way. Each InitForm call adds another Load
            // handler.
            this.Load += FrmListBase_Load;
            _helper = PubFuncYH.helper;
            _cardNumber = cardNumber;
            _cKey = listKey;
            tempvar = listKey;
            _listviewName = listviewName;
            _oriUrl = PubFuncYH.GetOriUrl();
            _enumcardType = enumcardType;


        }
        /// <summary>
        /// 跳转到相应的单据界面所需要的信息集合
        /// 结束作用：当前用户设置信息区分
        /// </summary>
        /// <param name="cardname"></param>
        /// <param name="ids"></param>
        /// <param name="enumcardType"></param>
        /// <param name="cardNumber"></param>
        /// <param name="listKey"></param>
        /// <param name="listviewName"></param>
        public void InitForm(string cardname, List<string> ids, Enum.enumCardType enumcardType, string cardNumber, string listKey, string listviewName)
        {
            // Attaches the handler that runs loadFrm; the card name decides in loadFrm whether
            // data is loaded at once.
            this.Load += FrmListBase_Load11;
            _helper = PubFuncYH.helper;
            _cardNumber = cardNumber;
            _cKey = listKey;
            _listviewName = listviewName;
            _oriUrl = PubFuncYH.GetOriUrl();
            _enumcardType = enumcardType;

            _cardName = cardname;
            _cardIds = ids;

        }

        /// <summary>
        /// 跳转到相应的单据界面所需要的信息集合
        /// 结束作用：当前用户设置信息区分
        /// </summary>
        /// <param name="solutionName"> 查询方案名称 </param>
        /// <param name="enumcardType"> 单据操作类型 </param>
        /// <param name="cardNumber"> 单据类型 </param>
        /// <param name="listKey"> 列表界面关键值区分备用  </param>
        /// <param name="listviewName"> 列表界面对应的数据库表 </param>
        public void InitForm(string solutionName, Enum.enumCardType enumcardType, string cardNumber, string listKey, string listviewName)
        {
            // Same setup as the card-name overload, plus the solution name that InitFilterCtrl
            // uses to rerun a saved query.
            this.Load += FrmListBase_Load11;
            _helper = PubFuncYH.helper;
            _cardNumber = cardNumber;
            _cKey = listKey;
            tempvar = listKey;
            _listviewName = listviewName;
            _oriUrl = PubFuncYH.GetOriUrl();
            _enumcardType = enumcardType;
            _solutionName = solutionName;

        }



        #region  初始化栏目信息

        /// <summary>
        /// Builds the grid columns from a field table cached as XML under RefundBillnum plus the
        /// card type, fetching and caching it from the server when the cache has no rows. Logs the
        /// start, end and seconds taken.
        /// </summary>
        private void InitColumnFields()
        {
            LoggerUtils.Logger("******************初始化栏目开始[" + DateTime.Now.ToString() + "]");

            DateTime mydate = DateTime.Now;

            {
                _enumKv = new Dictionary<string, string>();
                // The cache key joins the bill number and the card type, so two card types that
                // share a bill number keep separate column layouts.
                DataTable dt_SelectField = CardFormFunc.ReadXml(RefundBillnum + this._enumcardType.ToString(), @"\SelectFieldInfo\");
                // An empty cache means the first open for this key: the field list comes from
                // OmsGetViewRetrunJson and is written back so later opens read the file.
                if (dt_SelectField.Rows.Count == 0)
                {
                    //获取栏目信息
                    string strRetrunJson = PubFuncYH.OmsGetViewRetrunJson(RefundBillnum);
                    OmsListCloum OmsListCloum = new OmsListCloum(strRetrunJson);
                    dt_SelectField = OmsListCloum.GetListColums();
                    dt_SelectField.TableName = RefundBillnum + this._enumcardType.ToString();
                    CardFormFunc.WriteXml(RefundBillnum + this._enumcardType.ToString(), @"\SelectFieldInfo\", dt_SelectField);//写入xml
                }

                // The check column is added to the table in memory only, after the cache has been
                // written, so the file never stores it; iOrder "0" places it first and width 33
                // matches the editor set in SetGridCheckBox.
                DataRow dr = dt_SelectField.NewRow();
                dr["cName"] = "selcol";
                dr["cShowCaption"] = "选择";
                dr["cCaption"] = "选择";
                dr["iOrder"] = "0"; //初始放置第一列
                dr["iColWidth"] = "33";
                dr["bShowit"] = "True";
                dr["cSubId"] = "EC";
                dt_SelectField.Rows.Add(dr);

                this._selectDt_list = dt_SelectField;
                // InitColumns also fills _enumKv with the value-to-caption maps that
                // gridVch_list_CustomColumnDisplayText applies.
                GridViewSelItemHelper.InitColumns(enumCardType, dt_SelectField, this.gridVch_list, true, ref _enumKv);
                SetGridCheckBox();//添加checkbox
                SetListColumnEdit();
                this._selectDt_total = new DataTable();
            }

            TimeSpan timeDiffer = DateTime.Now.Subtract(mydate);
            LoggerUtils.Logger("******************初始化栏目结束[" + DateTime.Now.ToString() + "],用时[" + timeDiffer.TotalSeconds + "秒]");
        }
        #endregion

        #region 设置列表字段是否允置编辑,同时
        /// <summary>
        /// Makes the grid read-only except for the "selcol" check column, compared without case, so
        /// users can only tick rows.
        /// </summary>
        public void SetListColumnEdit()
        {
            for (int i = 0; i < this.gridVch_list.Columns.Count; i++)
            {
                this.gridVch_list.Columns[i].OptionsColumn.ReadOnly = this.gridVch_list.Columns[i].FieldName.ToLower() == "selcol" ? false : true;
                this.gridVch_list.Columns[i].OptionsColumn.AllowEdit = this.gridVch_list.Columns[i].FieldName.ToLower() == "selcol" ? true : false;
            }

        }
        #endregion

        #region 系统等待页面关闭显示
        /// <summary>
        /// 关闭等待框
        /// </summary>
        /// <param name="isDailog"> 是否模态 </param>
        public void CloseWaitDailog(bool isDailog = false)
        {
            // Closes the dialog on the form's thread through RunMethod; the second null check
            // inside the action covers a dialog already cleared between the outer check and the
            // call. Failures show a warning instead of being thrown.
            try
            {
                if (isDailog || _mWaitDailog != null)
                {
                    RunMethod(new Action(() =>
                    {
                        if (_mWaitDailog == null) return;
                        // A modal dialog is ended by setting DialogResult, which returns its
                        // ShowDialog call, and is then disposed; a modeless one is closed. Both
                        // cases clear the field so the next show creates a new dialog.
                        if (isDailog)
                        {
                            _mWaitDailog.DialogResult = DialogResult.OK;
                            _mWaitDailog.Dispose();
                            _mWaitDailog = null;
                        }
                        else
                        {
                            _mWaitDailog.Close();
                            _mWaitDailog = null;
                        }
                    }), this);
                }
            }
            catch (Exception)
            {

                DevTips.ShowMsg("关闭等待提示框出错", DevTips.MsgType.warnning);
            }
        }

        /// <summary>
        /// 显示等待框
        /// </summary>
        /// <param name="isDailog"> 是否模态 </param>
        public void ShowWaitDialog(bool isDailog = false)
        {
            // With isDailog true, ShowDialog blocks the caller until CloseWaitDailog(true) ends
            // it; the modeless path returns at once.
            try
            {
                // A visible dialog is closed but the field keeps the closed instance, so no new
                // dialog is created in this call; one appears only after the field has been
                // cleared by CloseWaitDailog.
                if (_mWaitDailog != null && _mWaitDailog.Visible)
                {
                    _mWaitDailog.Close();
                }
                if (_mWaitDailog == null)
                {
                    _mWaitDailog = new FrmWaitNew();
                    _mWaitDailog.StartPosition = FormStartPosition.CenterParent;
                    _mWaitDailog.SetFrmWaitValue("请稍候", "正在处理 ...");

                    if (isDailog)
                    {
                        _mWaitDailog.ShowDialog();
                    }
                    else
                    {
                        _mWaitDailog.TopLevel = true;
                        _mWaitDailog.StartPosition = FormStartPosition.CenterParent;
                        _mWaitDailog.Show();
                    }
                }
            }
            catch (Exception)
            {
                DevTips.ShowMsg("显示等待提示框出错", DevTips.MsgType.warnning);
            }
        }


        /// <summary>
        /// Same flow as the parameterless overload; only the message differs, naming the group
        /// being processed.
        /// </summary>
        public void ShowWaitDialog(string groupNo, bool isDailog = false)
        {
            try
            {
                if (_mWaitDailog != null && _mWaitDailog.Visible)
                {
                    _mWaitDailog.Close();
                }
                if (_mWaitDailog == null)
                {
                    _mWaitDailog = new FrmWaitNew();
                    _mWaitDailog.StartPosition = FormStartPosition.CenterParent;
                    _mWaitDailog.SetFrmWaitValue("请稍候", "第" + groupNo + " 组数据正在处理 ...");

                    if (isDailog)
                    {
                        _mWaitDailog.ShowDialog();
                    }
                    else
                    {
                        _mWaitDailog.TopLevel = true;
                        _mWaitDailog.StartPosition = FormStartPosition.CenterParent;
                        _mWaitDailog.Show();
                    }
                }
            }
            catch (Exception)
            {
                DevTips.ShowMsg("显示等待提示框出错", DevTips.MsgType.warnning);
            }
        }

        /// <summary>
        /// Integer form of the group overload; the number is joined into the message text.
        /// </summary>
        public void ShowWaitDialog(int groupNo, bool isDailog = false)
        {
            try
            {
                if (_mWaitDailog != null && _mWaitDailog.Visible)
                {
                    _mWaitDailog.Close();
                }
                if (_mWaitDailog == null)
                {
                    _mWaitDailog = new FrmWaitNew();
                    _mWaitDailog.StartPosition = FormStartPosition.CenterParent;
                    _mWaitDailog.SetFrmWaitValue("请稍候", "第" + groupNo + " 组数据正在处理 ...");

                    if (isDailog)
                    {
                        _mWaitDailog.ShowDialog();
                    }
                    else
                    {
                        _mWaitDailog.TopLevel = true;
                        _mWaitDailog.StartPosition = FormStartPosition.CenterParent;
                        _mWaitDailog.Show();
                    }
                }
            }
            catch (Exception)
            {
                DevTips.ShowMsg("显示等待提示框出错", DevTips.MsgType.warnning);
            }
        }
        #endregion

        #region  对象??
        /// <summary>
        /// 对象和类
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="dt"></param>
        /// <param name="tableName"> 数据集中存入的表名称 </param>
        /// <param name="orderField"> 排序字段 </param>
        protected void AddTableToDs(DataSet ds, DataTable dt, string tableName, string orderField = "")
        {

            // A null table is ignored. With an order field the table is sorted through its
            // DefaultView and replaced by a sorted copy, and that copy is what gets added; an
            // existing table of the same name is removed first, so each name appears once.
            if (dt == null) return;

            if (!string.IsNullOrEmpty(orderField))
            {
                dt.DefaultView.Sort = orderField;
                dt = dt.DefaultView.ToTable();
            }
            dt.TableName = tableName;
            if (ds.Tables.Contains(tableName))
            {
                ds.Tables.Remove(tableName);
            }
            ds.Tables.Add(dt);
        }

        /// <summary>
        /// 重置页面信息（记录数，总页数，每页行数，当前权的页数）
        /// </summary>
        /// <param name="nTotalCount"> 总记录数 </param>
        protected void ResetPageInfo(int nTotalCount)
        {
            //分页栏在界面线程上更新（由加载数据的线程调用）
            if (bdnInfo.InvokeRequired) { bdnInfo.Invoke(new MethodInvoker(() => ResetPageInfo(nTotalCount))); return; }
            LoggerUtils.Logger("******************ResetPageInfo开始*********************");
            // Whole pages plus one for any remainder: 2500 rows at 1000 per page give 2, plus 1
            // for the 500 left over, so 3 pages; 0 rows give 0 pages.
            pageCount = nTotalCount / pageSize;
            if (nTotalCount % pageSize > 0) pageCount++;

            tslblTotalRows.Text = string.Format("共{0}条记录", nTotalCount);
            // The Tag keeps the "共{0}页" format, so the label can be formatted again after its Text
            // has been overwritten.
            tslblTotalPages.Text = string.Format(tslblTotalPages.Tag.ToString(), pageCount);
            tsTxtPageRows.Text = pageSize.ToString();
            tsTxtCurrentPage.Text = pageCurrent.ToString();
            LoggerUtils.Logger("******************ResetPageInfo结束*********************");
        }
        #endregion




        /// <summary>
        /// 刷新相关数据
        /// </summary>
        protected void RefreshData()
        {
            // Saves the scroll position and focused row before the reload, so they can be restored
            // after the new data is in the grid.
            focusRow = gridVch_list.TopRowIndex;
            int _focus = gridVch_list.FocusedRowHandle;
            _isFocuEvent = false;
            try
            {
                // LoadData runs on a new thread with column rebuilding and needRefresh on; the
                // modal ShowWaitDialog that follows blocks this method until the dialog is closed,
                // so everything after it runs once the load has closed the dialog.
                Thread thread = new Thread(() =>
                {
                    LoadData(this.pageSize, this.pageCurrent, true, needRefresh: true);
                });
                thread.Start();
                ShowWaitDialog(true);
            }
            catch (Exception ex)
            {
                LoggerUtils.Logger("*********数据刷新异常：[" + ex.Message + ";" + ex.StackTrace + "]*********");
                CloseWaitDailog(true);
                DevTips.ShowMsg("数据刷新出现错误！", DevTips.MsgType.error);
            }




            // The check column and the read-only settings are applied again after the reload, in
            // case LoadData rebuilt the columns.
            SetGridCheckBox();//添加checkbox
            SetListColumnEdit();
            gridVch_list.TopRowIndex = focusRow;
            this.gridVch_list.FocusedRowHandle = _focus;
            // Focus events count again only after the position is restored, then FoucsEvent loads
            // the detail panel for the focused row.
            _isFocuEvent = true;
            FoucsEvent();
        }
        /// <summary>
        /// Loads the head and body of the focused row into the detail panel. It returns when the
        /// row has no "id" or it cannot be read, clears the panel when the grid is empty, and
        /// swallows every error so a failed detail load never stops the list.
        /// </summary>
        protected void FoucsEvent()
        {
            try
            {
                if (!falg) return; //当左侧栏目关闭时不用调用
                if (this.gridVch_list.RowCount > 0)
                {
                    try
                    {
                        // Reading the id can throw when the focused row is not a data row, for
                        // example the auto-filter row; that case returns quietly.
                        if (string.IsNullOrEmpty(this.gridVch_list.GetFocusedDataRow()["id"].ToString())) return;
                    }
                    catch (Exception)
                    {
                        return;
                    }

                    string id = this.gridVch_list.GetFocusedDataRow()["id"].ToString();
                    // The data URL is built from the row id and the voucher bill number of the
                    // current card type, then bound into _uOrderBase; RefreshOperation follows so
                    // derived forms can update their actions.
                    string _oriUrl = PubFuncYH.OmsGetHeadAndBodyData(id, ConstClass.GetVoucherBillnum(this._enumcardType));
                    _uOrderBase.BindData(_oriUrl);

                    RefreshOperation();
                }
                else
                {
                    _uOrderBase.ClearBindData(this.EnumTrade);
                }

            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Hook run after the detail panel has been bound to a new row; the base does nothing.
        /// </summary>
        protected virtual void RefreshOperation() { }
        /// <summary>
        /// Opens the column settings dialog with the server's "Table_3" settings. On OK it reloads
        /// the cached column XML, adds the check column with sum disabled, rebuilds the grid
        /// columns and reloads the data.
        /// </summary>
        protected void ColSet()
        {

            DataTable dt_SelectField = new DataTable();
            string strRetrunJson = PubFuncYH.OmsGetSetCol(RefundBillnum, "Table_3");
            SetColData SetColData = new SetColData(strRetrunJson);
            dt_SelectField = SetColData.GetHeadColSet();

            FrmColset f = new FrmColset(dt_SelectField, true, this.EnumTrade, this._enumcardType);
            // The dialog's reset-to-default event calls ColSet again, which opens a new settings
            // dialog with the settings read afresh.
            f.RefershColsetDefaultEvent += new FrmColset.RefershColsetDefault(FrmColset_RefershColsetDefaultEvent);
            f.groupsColSet = new List<string>() { "Table_3" };
            if (DialogResult.OK == f.ShowDialog())
            {
                // Reads the same cache key that InitColumnFields uses, so the layout saved by the
                // dialog is used from then on.
                DataTable dt_SelectField1 = CardFormFunc.ReadXml(RefundBillnum + this._enumcardType.ToString(), @"\SelectFieldInfo\");

                DataRow dr = dt_SelectField1.NewRow();
                dr["cName"] = "selcol";
                dr["cShowCaption"] = "选择";
                dr["cCaption"] = "选择";
                dr["iOrder"] = "1";//初始放置第一列
                dr["iColWidth"] = "33";
                dr["bShowit"] = "True";
                dr["cSubId"] = "EC";
                dr["bNeedSum"] = "0";

                dt_SelectField1.Rows.Add(dr);


                this._selectDt_list = dt_SelectField1;
                GridViewSelItemHelper.InitColumns(_enumcardType, dt_SelectField1, this.gridVch_list, true, ref _enumKv);
                SetGridCheckBox();//添加checkbox
                RefreshData();
            }
        }
        /// <summary>
        /// Runs ColSet again when the settings dialog asks for a reset to defaults.
        /// </summary>
        private void FrmColset_RefershColsetDefaultEvent()
        {
            ColSet();
        }

        /// <summary>
        /// CollapsePanel is Panel2, so this fires when the bottom detail panel is hidden or shown.
        /// falg follows the panel, and showing it again reloads the detail of the focused row,
        /// which may have changed while it was hidden.
        /// </summary>
        private void splitContainerControl1_SplitGroupPanelCollapsed(object sender, SplitGroupPanelCollapsedEventArgs e)
        {
            //显示和隐藏
            if (e.Collapsed)
            {
                falg = false;
            }
            else
            {
                falg = true;
            }
            if (falg)
            {
                FoucsEvent();
            }
        }

        #region  分页输入框相关事件
        private void tsTxtPageRows_Click(object sender, EventArgs e)
        {

        }

        private void tsTxtCurrentPage_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// 【首页】事件
        /// </summary>

        private void tslblFirstPage_Click(object sender, EventArgs e)
        {
            // Setting the text raises tsTxtCurrentPage_TextChanged, which does the loading; the
            // page links rely on that handler.
            tsTxtCurrentPage.Text = "1";
        }
        /// <summary>
        /// Enter applies a new page size: non-numbers show a warning, zero or negative values are
        /// ignored, and a valid value reloads the current page with the old page number kept.
        /// </summary>
        private void TsTxtPageRows_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                int vPageRows = 0;
                if (!int.TryParse(tsTxtPageRows.Text, out vPageRows))
                {
                    DevTips.ShowMsg("每页行数必须是正整数。", DevTips.MsgType.warnning);
                    return;
                }
                if (vPageRows <= 0) return;
                pageSize = vPageRows;
                LoadData(this.pageSize, this.pageCurrent, false, true);

            }
        }

        /// <summary>
        /// Enter in the page box: the typed page is capped at pageCount and loaded without
        /// rebuilding columns; typing 9 with 3 pages loads page 3. Values below 1 are not raised.
        /// </summary>
        private void TsTxtCurrentPage_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                int vCurrentPage = 0;
                if (!int.TryParse(tsTxtCurrentPage.Text, out vCurrentPage))
                {
                    DevTips.ShowMsg("当前页必须是正整数。", DevTips.MsgType.warnning);
                    return;
                }
                if (vCurrentPage > pageCount) vCurrentPage = pageCount;
                pageCurrent = vCurrentPage;
                LoadData(this.pageSize, this.pageCurrent, false);

            }
        }

        /// <summary>
        /// True while RenewInit clears the paging bar, so changing the page box text there does not
        /// start a load.
        /// </summary>
        bool isRenewInit = false;

        /// <summary>
        /// Loads a page when the page box text is changed by code, as the First, Previous, Next and
        /// Last links do. With pageCurrent 2 of 3, Next writes "3" and page 3 is loaded.
        /// </summary>
        private void tsTxtCurrentPage_TextChanged(object sender, EventArgs e)
        {
            //当页数据手动输入后不会再触发此事件
            if (isRenewInit) return;//当更新界面数据时不进行查询

            // While the box has focus the user is typing, and only Enter (TsTxtCurrentPage_KeyUp)
            // loads, so partial input does not start a query.
            if (this.tsTxtCurrentPage.Focused) return;
            int vCurrentPage = 0;

            if (!int.TryParse(tsTxtCurrentPage.Text, out vCurrentPage))
            {
                DevTips.ShowMsg("当前页必须是正整数。", DevTips.MsgType.warnning);
                return;
            }
            if (vCurrentPage > pageCount) vCurrentPage = pageCount;
            if (pageCurrent == vCurrentPage) return;
            pageCurrent = vCurrentPage;
            LoadData(this.pageSize, this.pageCurrent, false);

        }

        private void tsTxtPageRows_Validating(object sender, CancelEventArgs e)
        {
        }


        private void tsTxtCurrentPage_Validating(object sender, CancelEventArgs e)
        {
        }

        #endregion

        #region  分页
        /// <summary>
        /// 【末页】事件
        /// </summary>

        private void tslblLastPage_Click(object sender, EventArgs e)
        {
            // Writes the last page number into the box, and the text-changed handler loads it.
            tsTxtCurrentPage.Text = this.pageCount.ToString();
        }

        /// <summary>
        /// 【上一页】事件
        /// </summary>

        private void tslblPrevious_Click(object sender, EventArgs e)
        {
            // Stops at page 1; otherwise the smaller number goes into the page box for TextChanged
            // to load.
            if (this.pageCurrent == 1) return;
            tsTxtCurrentPage.Text = (this.pageCurrent - 1).ToString();
        }

        /// <summary>
        /// 【下一页】事件
        /// </summary>

        private void tslblNext_Click(object sender, EventArgs e)
        {
            // Stops on the last page; otherwise the next number goes into the page box for
            // TextChanged to load.
            if (this.pageCurrent == this.pageCount) return;
            tsTxtCurrentPage.Text = (this.pageCurrent + 1).ToString();
        }
        /// <summary>
        /// Top visible row saved by RefreshData before a reload and restored after it.
        /// </summary>
        int focusRow = 0;//刷新时焦点现阶段单据列表所处的位置
        /// <summary>
        /// Negative row handles are the grid's special rows, such as the auto-filter row, and get
        /// the filter height; data rows get ConstClass.RowHeight.
        /// </summary>
        private void gridVch_list_CalcRowHeight(object sender, RowHeightEventArgs e)
        {
            if (e.RowHandle < 0)
            {
                e.RowHeight = ConstClass.RowHeightFilter;
            }
            else
                e.RowHeight = ConstClass.RowHeight;
        }

        #endregion

        #region 添加rowIndicator
        /// <summary>
        /// 设置行号
        /// </summary>
        private void gridView1_CustomDrawRowIndicator(object sender, DevExpress.XtraGrid.Views.Grid.RowIndicatorCustomDrawEventArgs e)
        {

            // Numbers data rows from 1 (handle 0 shows "1") in the 40-pixel indicator; negative
            // handles keep their own content.
            if (e.Info.IsRowIndicator && e.RowHandle > -1)
            {
                e.Info.DisplayText = (e.RowHandle + 1).ToString();
            }

        }
        private void gridList_CustomDrawRowIndicator(object sender, DevExpress.XtraGrid.Views.Grid.RowIndicatorCustomDrawEventArgs e)
        {
            if (e.Info.IsRowIndicator && e.RowHandle >= 0) e.Info.DisplayText = (e.RowHandle + 1).ToString();

            foreach (GridColumn item in gridVch_list.Columns)
            {
                item.OptionsFilter.AutoFilterCondition = AutoFilterCondition.Contains;
            }

        }
        #endregion

        //查询
        private void ebFilterCtrl1_SearchClick(object sender, EventArgs e)
        {
            // The flag stays set during the whole load, because RefreshData returns only after the
            // modal wait dialog has closed; both flags are cleared afterwards.
            if (ConstClass.EnumCardType == Enum.enumCardType.退货单)
            {
                isHandSearch = true;
            }
            else
            {
                isHandSearch1 = true;
            }
            RefreshData();
            isHandSearch1 = false;
            isHandSearch = false;
        }

        #region  export/storeControl
        /// <summary>
        /// 标题:导出数据
        ///
        /// 说明:
        ///           将表格控件中的数据导出到文件
        /// </summary>
        protected void tradeExport()
        {
            // FilterIndex is one-based, so 2 is the CSV entry and every other choice writes an XLS
            // file; a cancelled dialog writes nothing.
            try
            {
                SaveFileDialog dlgSave = new SaveFileDialog();
                dlgSave.Title = "导出Excel";
                dlgSave.Filter = "Excel文件(*.xls)|*.xls|CSV（逗号分隔）(*.csv)|*.csv";
                DialogResult nDlg = dlgSave.ShowDialog(this);
                if (nDlg == DialogResult.OK)
                {
                    if (dlgSave.FilterIndex == 2)
                    {
                        DevExpress.XtraPrinting.CsvExportOptions csvOps = new DevExpress.XtraPrinting.CsvExportOptions();
                        //保存Grid
                        this.gridControl1.ExportToCsv(dlgSave.FileName, csvOps);
                    }
                    else
                    {
                        DevExpress.XtraPrinting.XlsExportOptions xlsOps = new DevExpress.XtraPrinting.XlsExportOptions();
                        //保存Grid
                        this.gridControl1.ExportToXls(dlgSave.FileName);
                    }

                    DevExpress.XtraEditors.XtraMessageBox.Show("保存成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            finally { }
        }
        #endregion

        #region 按下ctrl+c复制当前cell的值

        private void gridVch_list_KeyDown(object sender, KeyEventArgs e)
        {
            CopyCurrentCellValue(sender, e);
        }

        /// <summary>
        /// Ctrl+C copies the focused cell's value as text; e.Handled stops the grid from running
        /// its own copy as well.
        /// </summary>
        private void CopyCurrentCellValue(object sender, KeyEventArgs e)
        {
            if (e.Control & e.KeyCode == Keys.C) //如果按下了Ctrl和C
            {
                this.CopyCurrentCellValue(sender as ColumnView);
                e.Handled = true;  //设置按键被处理过了
            }
        }
        /// <summary>
        /// Turns stored codes into captions: when the column has a JSON map in _enumKv and the cell
        /// text is one of its keys, the mapped text is shown. A map such as {"1":"A"} shows "A" for
        /// "1"; text not in the map stays as it is.
        /// </summary>
        private void gridVch_list_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            //代码生成的枚举类型转换
            if (_enumKv != null && _enumKv.ContainsKey(e.Column.FieldName))
            {
                // The JSON is deserialized on each call, that is for each cell drawn in the
                // column.
                string json = _enumKv[e.Column.FieldName];
                if (!string.IsNullOrEmpty(json))
                {
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
                    if (dic.ContainsKey(e.DisplayText))
                    {
                        e.DisplayText = dic[e.DisplayText];
                    }
                }
            }
        }
        #endregion
        private string ReplaceWithSpecialChar(string value, int startLen = 4, int endLen = 4, char specialChar = '*')
        {
            try
            {
                var tempVal = value.Length - startLen - endLen;
                var temp = value.Substring(startLen, tempVal);
                var temp2 = string.Empty;
                for (int i = 0; i < temp.Length; i++)
                {
                    temp2 += specialChar;
                }
                value = value.Replace(temp, temp2);
            }
            catch (Exception)
            {
                throw;
            }
            return value;
        }

        /// <summary>
        /// Runs the action on the thread that owns contol when this form needs an invoke, otherwise
        /// at once; an InvalidOperationException, such as one from a control whose handle is gone,
        /// is swallowed.
        /// </summary>
        protected void RunMethod(Action action, Control contol)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    contol.Invoke(action);
                }
                else
                {
                    action();
                }
            }
            catch (InvalidOperationException)
            { }
        }

        /// <summary>
        /// 发送Post到中间件
        /// </summary>
        /// <param name="jsonpara">传值Json</param>
        /// <param name="ctype">强制转换类型</param>
        /// <param name="flag">
        /// 如果code为0,后续需要进行的操作，为空则标识结果为错误
        /// </param>  
        public void PostData(string jsonpara, convertType ctype, string flag = "")
        {
            // Posts jsonpara to postUrl and leaves the outcome in _postResult and _postErr instead
            // of returning it; ctype selects the data type the reply is parsed into. A reply
            // counts as success only when code is 1, and for most types only when msg is also
            // empty.
            string postResultJson = string.Empty;

            // The helper signals a transport failure with the literal string "error". In that case
            // _postResult is cleared and _postErr holds that string.
            postResultJson = helper.post(postUrl, "", jsonpara);
            if (postResultJson == "error")
            {
                _postResult = null;
                _postErr = postResultJson;
            }
            if (postResultJson != "error")
            {
                try
                {
                    if (ctype == convertType.toDataTable)
                    {
                        JsonResult<DataTable> jr = ParseTools.Parsemsg<DataTable>(postResultJson);
                        if (jr.code == 1 && string.IsNullOrEmpty(jr.msg))
                        { _postResult = jr.data; }
                        else
                        {
                            _postErr = jr.msg;
                            _postResult = null;
                        }
                    }
                    else if (ctype == convertType.toDataSet)
                    {
                        JsonResult<DataSet> jr = ParseTools.Parsemsg<DataSet>(postResultJson);
                        if (jr.code == 1 && string.IsNullOrEmpty(jr.msg))
                        { _postResult = jr.data; }
                        else
                        {
                            _postErr = jr.msg;
                            _postResult = null;
                        }
                    }
                    else if (ctype == convertType.toDictionary)
                    {
                        // Dictionary replies differ: with code 1 both data and msg are kept; on
                        // failure the data is still kept when flag is "needresult", so a caller
                        // can refresh the screen from a rejected request.
                        JsonResult<Dictionary<string, string>> jr = ParseTools.Parsemsg<Dictionary<string, string>>(postResultJson);
                        if (jr.code == 1)
                        {
                            _postResult = jr.data;
                            _postErr = jr.msg;
                        }
                        else
                        {
                            _postErr = jr.msg;
                            //作废单据需要刷新页面数据，如果code失败时，必须要将data数据取出到界面上。
                            if (flag == "needresult")
                            {
                                _postResult = jr.data;
                            }
                            else
                            {
                                _postResult = null;
                            }
                        }
                    }
                    else if (ctype == convertType.toString)
                    {
                        // String replies succeed in two ways: code 1 with empty msg stores data,
                        // and code 1 with empty data stores msg; anything else is stored as an
                        // error.
                        JsonResult<string> jr = ParseTools.Parsemsg<string>(postResultJson);

                        if (jr.code == 1 && string.IsNullOrEmpty(jr.msg))
                        { _postResult = jr.data; }
                        else if (jr.code == 1 && string.IsNullOrEmpty(jr.data))
                        {
                            _postResult = jr.msg;
                        }
                        else
                        {
                            _postErr = jr.msg;
                            _postResult = null;
                        }
                    }
                    else if (ctype == convertType.toBoolean)
                    {
                        JsonResult<bool> jr = ParseTools.Parsemsg<bool>(postResultJson);
                        if (jr.code == 1 && string.IsNullOrEmpty(jr.msg))
                        { _postResult = jr.data; }
                        else
                        {
                            _postErr = jr.msg;
                            _postResult = null;
                        }
                    }
                    else
                    { }
                }
                catch (Exception)
                {
                    // On a parse failure only the error text is set; _postResult keeps whatever
                    // the previous call left.
                    _postErr = "返回数据转换失败，请检查调用是否出错";


                }


            }
        }

        /// <summary>
        /// A null cell value leaves the clipboard unchanged; other values are copied as their
        /// ToString text.
        /// </summary>
        private void CopyCurrentCellValue(ColumnView view)
        {
            DevExpress.XtraGrid.Columns.GridColumn col = view.FocusedColumn;
            object value = view.GetFocusedRowCellValue(col);
            if (value != null)
            {
                Clipboard.SetText(value.ToString());
            }
        }


        /// <summary>
        /// 整体角度判断行是否被选中
        /// </summary>
        /// <param name="i"> 传入当前需要判断的行 </param>
        protected bool IsRowSelected(int i)
        {
            // The selection state comes from the "selcol" check column through the helper, not
            // from the grid's own row selection.
            return GridViewSelItemHelper.IsRowSelected(this.gridVch_list, i, "selcol");
        }



        protected virtual void gridList_DoubleClick(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Receives every toolbar item click, wired in loadFrm; derived forms decide what each item
        /// does.
        /// </summary>
        protected virtual void RibbonControl_ItemCommonClick(object sender, ItemClickEventArgs e)
        {

        }

        /// <summary>
        /// Filled in by derived forms. RefreshData calls it on a worker thread, so an override has
        /// to close the modal wait dialog when done (CloseWaitDailog(true)) or RefreshData stays
        /// blocked; the paging handlers call it on the form's thread.
        /// </summary>
        protected virtual void LoadData(int pageSize, int current, bool reCreateColumns, bool needRefresh = false)
        {
        }

        #region 关闭窗体时关闭弹出框，如果不取消会影响其他界面。
        /// <summary>
        /// Closes the shared wait dialog kept by PubFuncYH, so a progress dialog left open by this
        /// form does not stay on screen after it closes.
        /// </summary>
        private void FrmListBase_FormClosing(object sender, FormClosingEventArgs e)
        {
            PubFuncYH.CloseWaitDailog(false);//作废时候会显示进度条，如果点叉关闭也需要关闭进度条。
        }
        #endregion

        #region 初始化界面数据
        /// <summary>
        /// Returns the list to its empty state: clears conditions, counters, the paging bar, the
        /// grid and the detail panel. On an error the message is logged and isRenewInit is still
        /// reset.
        /// </summary>
        public void RenewInit()
        {
            try
            {
                // Set first, because clearing the page box below raises TextChanged, which would
                // otherwise try to parse the empty text and load a page.
                isRenewInit = true;
                //每次关闭操作栏后，对界面上列表里的数据进行初始化
                //清空筛选条件
                ebFilterCtrl1.ClearCondition();

                iSelectedRowCount = 0;

                this.toolStripSelectCount.Text = string.Format("已选择{0}条记录", iSelectedRowCount);
                #region 分页参数
                // With page size 1000 and no rows, pageCount is 0, so the bar shows 0 rows and 0
                // pages until the next load.
                pageSize = 1000;
                int nTotalCount = 0;
                pageCount = nTotalCount / pageSize;
                if (nTotalCount % pageSize > 0) pageCount++;
                this.tslblTotalRows.Text = string.Format("共{0}条记录", nTotalCount);
                tslblTotalPages.Text = string.Format(tslblTotalPages.Tag.ToString(), pageCount);
                tsTxtPageRows.Text = pageSize.ToString();
                tsTxtCurrentPage.Text = "";
                #endregion

                // An empty DataTable replaces the old data so the grid shows no rows.
                this.gridControl1.DataSource = new DataTable();
                gridControl1.RefreshDataSource();
                //清除 _uOrderBase oOrderBase中的数据
                _uOrderBase.ClearBindData(EnumTrade);
                isRenewInit = false;
            }
            catch (Exception ex)
            {
                CommonMethod.WriteLogMsg.Write(ex.Message + ex.StackTrace);
                isRenewInit = false;
            }
        }

        #endregion
        /// <summary>
        /// gridvchlist的双击事件，需要重写父类方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        protected virtual void GridVchListOnDoubleClick(object sender, EventArgs eventArgs)
        {
        }
        /// <summary>
        /// gridvchlist焦点改变事件
        /// </summary>
        /// <param name="sender"> 事件触发对象 </param>
        /// <param name="focusedRowChangedEventArgs"> 焦点改变参数 </param>
        protected virtual void GridVchListOnFocusedRowChanged(object sender, FocusedRowChangedEventArgs focusedRowChangedEventArgs)
        {
        }
        /// <summary>
        /// 获取datatable指定列返回以临时表
        /// </summary>
        /// <param name="sourceDT"> 作为数据源的datatable </param>
        /// <param name="desttbName"> 目标列 </param>
        /// <returns> 经过筛选的临时datatable </returns>
        protected DataTable findSpecifiedColumnsTable(DataTable sourceDT, string desttbName)
        {
            DataTable dt = sourceDT.DefaultView.ToTable(desttbName);
            return dt;
        }


        #region 创建PopupMenu菜单


        /// <summary>
        /// 弹出快捷菜单前激发
        /// </summary>
        private void gridVch_list_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            // Return documents keep the context menu as it is; for other types the batch-edit item
            // is shown and enabled.
            if (_enumcardType == Enum.enumCardType.退货单) return;
            MenuBatModBody.Visible = true;
            MenuBatModBody.Enabled = true;
        }




        /// <summary>
        /// Shows the outcome of the last PostData call from the _postResult and _postErr fields:
        /// success only when the result text is "success", otherwise the error text after falseMsg.
        /// The two flags choose whether the list is reloaded after success or after failure.
        /// </summary>
        protected void ReturnInfo(object postResult, object postErr, string trueMsg, string falseMsg, bool errNeedRef, bool sucNeedRef)
        {
            if (_postResult != null && _postResult.ToString() == "success")
            {
                MessageBox.Show(trueMsg);

                if (sucNeedRef)
                {
                    this.RefreshData();
                }
            }
            else
            {
                if (_postErr != null)
                {
                    MessageBox.Show(falseMsg + _postErr.ToString());
                }
                else
                {
                    MessageBox.Show(trueMsg.Replace(":", "!"));
                }
                if (errNeedRef)  //设置是否需要刷新
                {
                    this.RefreshData();
                }
            }
        }

        /// <summary>
        /// Hook for a batch change of body rows; the base does nothing.
        /// </summary>
        protected virtual void BatchModifyBody()
        {
        }

        //打印预览生成单据
        protected void PrintPreview(string sData, string sStyle)
        {
        }
        #endregion
    }
}
