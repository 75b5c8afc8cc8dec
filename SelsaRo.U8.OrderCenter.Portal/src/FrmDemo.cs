/*
 * Runs a paged order-list window built on DevExpress views: a list grid whose SelCol column marks
 * chosen rows, a card view for header fields, and detail grids for body, log and promotion rows.
 * The host calls InitForm to store the HTTP helper, card type, view names and base URL. The Load
 * handler then reads the card type and base URL to set up the filter control and the ribbon
 * toolbar, so InitForm has to run before the form is shown. The constructor attaches mouse and key
 * handlers to the list grid and sets display options on every grid. Those handlers share the
 * row-handle and modifier-key fields: a Ctrl-click flips one row's SelCol, and a Shift-click marks
 * every row from the focused row to the clicked row.
 */
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Localization;
using DevExpress.Utils.Menu;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO.Ports;
using System.Resources;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.VoucherControl;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;
using DevExpress.Utils;
using AxPRINTCONTROLLib;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Layout;
using System.Speech.Synthesis;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmDemo : Form
    {
        /// <summary>
        /// Maps a screen rectangle to the custom button drawn in it. It is created in the
        /// constructor so lookups never hit a null dictionary.
        /// </summary>
        private Dictionary<Rectangle, CustomButton> customButtonDic;
        private DataSet ds;
        private DataSet ds_ForSave;
        private DataTable totalTable;
        private DataTable listTable;
        private object tempObject;

        /// <summary>
        /// Maps a string key to a DataSet. It is created empty in the constructor.
        /// </summary>
        private Dictionary<string, DataSet> autoidList;

        private DataTable vchTable_base;
        private DataTable vchTable_body;
        private DataTable vchTable_log;
        private DataTable vchTable_promotion;

        private object _postResult;
        private object _postErr;
        private HttpHelper.HttpHelper _helper;

        private List<string> newList;
        private Dictionary<string, object> newDictionary;//存储界面Field和值的对应字典集
        private string newString;
        private string defaultFilter;
        private string totalWhere;
        private Dictionary<string, string> tmppara;
        private enumListType _enumListType;
        private enumCardType _enumcardType;
        private string _fieldFilter;
        ColSetSrv colSetSrv;

        #region 统计数据用变量

        private double sNum;
        private double sPrice;
        private double sDiscountFee;
        private double sAdjustFee;
        private double sPostFee;
        private double sTotalFee;
        private double sFStorageDiscountMoney;
        private double sPayment;

        #endregion 统计数据用变量

        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridVch_list;
        private RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridVch_body;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.BindingSource bdsInfo;
        private System.Windows.Forms.BindingNavigator bdnInfo;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripLabel tslblLastPage;
        private System.Windows.Forms.ToolStripLabel tslblNext;
        private System.Windows.Forms.ToolStripLabel tslblPrevious;
        private System.Windows.Forms.ToolStripLabel tslblFirstPage;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripLabel toolStripLabel6;
        private System.Windows.Forms.ToolStripTextBox tsTxtCurrentPage;
        private System.Windows.Forms.ToolStripLabel toolStripLabel5;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripLabel toolStripLabel8;
        private System.Windows.Forms.ToolStripTextBox tsTxtPageRows;
        private System.Windows.Forms.ToolStripLabel toolStripLabel7;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripLabel tslblTotalPages;
        private DevExpress.XtraGrid.Views.Grid.GridView gridVch_log;
        private SelsaRo.U8.OrderCenter.EBFilter.EBFilterCtrl ebFilterCtrl1;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEdit1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem MenuBatModHead;
        private ToolStripMenuItem MenuBatModBody;
        private ToolStripMenuItem MenuLock;
        private ToolStripMenuItem MenuUnLock;
        private ToolStripMenuItem MenuReCalcWeight;
        private ToolStripMenuItem MenuUnShipLot;
        private ToolStripMenuItem MenuAutoBatch;
        private ToolStripMenuItem MenuAutoPosition;
        private AxPRINTCONTROLLib.AxPrintControl axPrintControl1;
        private TableLayoutPanel tableLayoutPanel1;
        private LayoutView cdVch_base;
        private LayoutViewColumn autoid;
        private LayoutViewColumn tid;
        private LayoutViewColumn cTradeCode;
        private LayoutViewColumn created;
        private LayoutViewColumn cEBPlatform;
        private LayoutViewColumn type;
        private LayoutViewColumn cShopName;
        private LayoutViewColumn sysStatus;
        private LayoutViewColumn seller_memo;
        private LayoutViewColumn buyer_nick;
        private LayoutViewColumn cExpressCoName;
        private LayoutViewColumn cExpressCode;
        private LayoutViewColumn post_fee;
        private LayoutViewColumn receiver_address;
        private LayoutViewColumn receiver_state;
        private LayoutViewColumn receiver_city;
        private LayoutViewColumn receiver_district;
        private LayoutViewColumn receiver_name;
        private LayoutViewColumn receiver_mobile;
        private LayoutViewColumn receiver_phone;
        private LayoutViewColumn shipping_type;
        private LayoutViewColumn cCusCode;
        private LayoutViewColumn cCusName;
        private LayoutViewColumn cInvoiceCode;
        private LayoutViewColumn cSSName;
        private LayoutViewColumn isInvoice;
        private LayoutViewColumn cshiplot;
        private LayoutViewColumn cpicklot;
        private LayoutViewColumn csorting;
        private LayoutViewColumn bmainorder;
        private LayoutViewColumn iprintcount;
        private RibbonToolBar ribbonControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridVch_promotion;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripLabel tslblTotalRows;
        private LayoutViewColumn pay_time;
        private LayoutViewColumn status;
        private LayoutViewColumn buyer_message;
        private LayoutViewColumn trade_memo;
        private LayoutViewColumn cShipMode;
        private LayoutViewColumn cFenxiaoType;
        private LayoutViewColumn cSOCode;
        private LayoutViewColumn cShipCode;
        private LayoutViewColumn cAPBillCode;
        private LayoutViewColumn num;
        private LayoutViewColumn total_fee;
        private LayoutViewColumn discount_fee;
        private LayoutViewColumn adjust_fee;
        private LayoutViewColumn payment;
        private LayoutViewColumn refund_num;
        private LayoutViewColumn refund_fee;
        private LayoutViewColumn iweight;
        private LayoutViewColumn iinvoicetype;
        private LayoutViewColumn invoice_name;
        private LayoutViewColumn cinvoicetaxpayernum;
        private LayoutViewColumn cinvoicecompanyphone;
        private LayoutViewColumn cinvoicecompanyaddr;
        private LayoutViewColumn cinvoicecompanybank;
        private LayoutViewColumn cinvoicecompanyaccount;
        private ToolStripButton toolStripButton1;
        private LayoutViewField layoutViewField_colautoid1;
        private LayoutViewField layoutViewField_colcEBPlatform1;
        private LayoutViewField layoutViewField_colcShopName1;
        private LayoutViewField layoutViewField_coltid1;
        private LayoutViewField layoutViewField_colcTradeCode1;
        private LayoutViewField layoutViewField_colbuyer_nick1;
        private LayoutViewField layoutViewField_colcreated1;
        private LayoutViewField layoutViewField_colpay_time1;
        private LayoutViewField layoutViewField_colsysStatus1;
        private LayoutViewField layoutViewField_colstatus1;
        private LayoutViewField layoutViewField_colbuyer_message1;
        private LayoutViewField layoutViewField_colseller_memo1;
        private LayoutViewField layoutViewField_coltrade_memo1;
        private LayoutViewField layoutViewField_coltype1;
        private LayoutViewField layoutViewField_colcShipMode1;
        private LayoutViewField layoutViewField_colcFenxiaoType1;
        private LayoutViewField layoutViewField_colcSOCode1;
        private LayoutViewField layoutViewField_colcShipCode1;
        private LayoutViewField layoutViewField_colcAPBillCode1;
        private LayoutViewField layoutViewField_colnum1;
        private LayoutViewField layoutViewField_coltotal_fee1;
        private LayoutViewField layoutViewField_coldiscount_fee1;
        private LayoutViewField layoutViewField_coladjust_fee1;
        private LayoutViewField layoutViewField_colpost_fee1;
        private LayoutViewField layoutViewField_colpayment1;
        private LayoutViewField layoutViewField_colrefund_num1;
        private LayoutViewField layoutViewField_colrefund_fee1;
        private LayoutViewField layoutViewField_coliweight1;
        private LayoutViewField layoutViewField_colshipping_type1;
        private LayoutViewField layoutViewField_colcExpressCoName1;
        private LayoutViewField layoutViewField_colcExpressCode1;
        private LayoutViewField layoutViewField_colreceiver_name1;
        private LayoutViewField layoutViewField_colreceiver_mobile1;
        private LayoutViewField layoutViewField_colreceiver_state1;
        private LayoutViewField layoutViewField_colreceiver_city1;
        private LayoutViewField layoutViewField_colreceiver_district1;
        private LayoutViewField layoutViewField_colreceiver_address1;
        private LayoutViewField layoutViewField_colreceiver_phone1;
        private LayoutViewField layoutViewField_colisInvoice1;
        private LayoutViewField layoutViewField_coliinvoicetype1;
        private LayoutViewField layoutViewField_colinvoice_name1;
        private LayoutViewField layoutViewField_colcInvoiceCode1;
        private LayoutViewField layoutViewField_colcinvoicetaxpayernum1;
        private LayoutViewField layoutViewField_colcinvoicecompanyphone1;
        private LayoutViewField layoutViewField_colcinvoicecompanyaddr1;
        private LayoutViewField layoutViewField_colcinvoicecompanybank1;
        private LayoutViewField layoutViewField_colcinvoicecompanyaccount1;
        private LayoutViewField layoutViewField_colcCusCode1;
        private LayoutViewField layoutViewField_colcCusName1;
        private LayoutViewField layoutViewField_colcSSName1;
        private LayoutViewField layoutViewField_colcshiplot1;
        private LayoutViewField layoutViewField_colcpicklot1;
        private LayoutViewField layoutViewField_colcsorting1;
        private LayoutViewField layoutViewField_colbmainorder1;
        private LayoutViewField layoutViewField_coliprintcount1;
        private LayoutViewCard layoutViewCard1;
        private DevExpress.XtraLayout.SimpleSeparator item1;
        private DevExpress.XtraLayout.SimpleSeparator item2;
        private DevExpress.XtraLayout.SimpleSeparator item3;
        private DevExpress.XtraLayout.EmptySpaceItem item4;
        private DevExpress.XtraLayout.EmptySpaceItem item5;
        private DevExpress.XtraLayout.EmptySpaceItem item6;
        private DevExpress.XtraLayout.EmptySpaceItem item7;
        private DevExpress.XtraLayout.EmptySpaceItem item8;
        private System.Windows.Forms.ToolStripButton toolStripButton2;
        private DevExpress.XtraLayout.SimpleSeparator item10;


        #region 防止控件闪烁

        /// <summary>
        /// 防止控件闪烁
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                // Starts from the params the base class builds, so only the extended-style bit is
                // ORed in and every other style the framework sets is kept.
                CreateParams createParams = base.CreateParams;
                createParams.ExStyle |= 0x02000000;     // Turn on WS_EX_COMPOSITED
                return createParams;
            }
        }

        #endregion 防止控件闪烁

        /// <summary>
        /// Mouse and selection state shared by the list-grid handlers. The left-button MouseDown
        /// sets isMouseDown and MouseUp clears it. isSetStartRow is only ever cleared here.
        /// </summary>
        private bool isMouseDown = false;
        private bool isSetStartRow = false;
        /// <summary>
        /// -1 means no row. SelectRows does nothing while either handle is negative, and MouseUp
        /// puts both back to -1.
        /// </summary>
        private int StartRowHandle = -1;
        private int CurrentRowHandle = -1;
        /// <summary>
        /// KeyDown sets these flags and any KeyUp clears both. The mouse handler reads
        /// Control.ModifierKeys directly, not these flags.
        /// </summary>
        private bool isShiftKeyDown = false;
        private bool isCtrlKeyDown = false;

        #region 排序变量

        private FrmWait mWaitDailog = null;
        private DevExpress.Utils.WaitDialogForm mprint = null;
        private string SortFildKey = "";
        private string SortFilterString = "";
        /// <summary>
        /// Image combo-box editors keyed by string. The dictionary is created when the field is
        /// declared, so it exists before the constructor body runs.
        /// </summary>
        private Dictionary<string, DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox> mDicComboBox = new Dictionary<string, DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox>();

        #endregion 排序变量

        /// <summary>
        /// Paging state. Pages start at 1000 rows, and the totals and current page start at zero
        /// until data is loaded.
        /// </summary>
        private int pageSize = 1000;
        private int nTotalCount = 0; //总的数据条数
        private int pageCount = 0; //总的页数
        private int pageCurrent = 0;

        #region 表体缓存

        /// <summary>
        /// 缓存列表行对应的表体明细
        /// 每次表体触发行改变事件的时候，首先检查缓存有没有，有使用缓存的数据
        /// 只有缓存没有该数据的时候，在发起ajax请求
        /// </summary>
        private Dictionary<string, DataTable> dicBodyTableCache = new Dictionary<string, DataTable>();

        #endregion 表体缓存

        /// <summary>
        /// Default list key and card number. InitForm replaces them with its listKey and cardNumber
        /// arguments.
        /// </summary>
        private string _cKey = "17";
        private string _cardNumber = "17";

        /// <summary>
        /// Default list source. It is a SQL FROM fragment that joins the head view to the body view
        /// on id, with nolock hints so reads take no shared locks. InitForm overwrites this and the
        /// head and body view names.
        /// </summary>
        private string _listviewName = "SaleOrderQ with (nolock) inner join SaleOrderSQ with (nolock) on SaleOrderQ.id=SaleOrderSQ.id";
        private string _headviewName = "SaleOrderQ";
        private string _bodyviewName = "SaleOrderSQ";

        /// <summary>
        /// Selected-field tables for each area of the form (total, list, base, body, log,
        /// promotion). They stay null until something assigns them.
        /// </summary>
        private System.Data.DataTable _selectDt_total = null;
        private System.Data.DataTable _selectDt_list = null;
        private System.Data.DataTable _selectDt_base = null;
        private System.Data.DataTable _selectDt_body = null;
        private System.Data.DataTable _selectDt_log = null;
        private System.Data.DataTable _selectDt_promotion = null;

        /// <summary>
        /// Field and order-by lists for each area. Each starts empty.
        /// </summary>
        private string _selectField_total = string.Empty;
        private string _selectField_list = string.Empty;
        private string _orderField_list = string.Empty;
        private string _selectField_base = string.Empty;
        private string _selectField_rcv = string.Empty;
        private string _selectField_logistics = string.Empty;
        private string _selectField_invoice = string.Empty;
        private string _selectField_log = string.Empty;
        private string _selectField_body = string.Empty;
        private string _orderField_body = string.Empty;
        private string _selectField_promotion = string.Empty;

        /// <summary>
        /// Locale defaults to zh-cn. The post and base URLs start empty, and InitForm is the only
        /// code here that sets the base URL.
        /// </summary>
        private string _localeId = "zh-cn";
        private string _postUrl = "";
        private string _oriUrl = "";

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Helper属性，提供与服务端通信的功能
        /// </summary>
        public HttpHelper.HttpHelper helper { get { return _helper; } set { _helper = value; } }

        /// <summary>
        /// 获取设置窗口声明方式
        /// </summary>
        public enumListType enumListType
        {
            get { return this._enumListType; }
            set { this._enumListType = value; }
        }

        /// <summary>
        /// Read-only to callers. InitForm is the only code here that sets the card type, and Load
        /// branches on it.
        /// </summary>
        public enumCardType enumCardType
        {
            get { return this._enumcardType; }
        }

        /// <summary>
        /// Url的后缀，用于Post请求，比如dataUrl=ddd/ee.ashx，会组合成http://localhost:8080/u8/ddd/ee.ashx
        /// </summary>
        public string postUrl { get { return _postUrl; } set { _postUrl = value; } }

        public string fieldFilter { get { return _fieldFilter; } set { _fieldFilter = value; } }

        /// <summary>
        /// Read-only to callers because InitForm sets it. Load uses it as the filter control's data
        /// URL and as the prefix for the ribbon's endpoints.
        /// </summary>
        public string oriUrl { get { return _oriUrl; } }

        public string cKey { get { return this._cKey; } set { _cKey = value; } }

        public string localeId { get { return _localeId; } set { _localeId = value; } }

        public string cardNumber { get { return _cardNumber; } set { _cardNumber = value; } }

        public string listviewName { get { return _listviewName; } set { _listviewName = value; } }

        public string headviewName { get { return _headviewName; } set { _headviewName = value; } }

        public string bodyviewName { get { return _bodyviewName; } set { _bodyviewName = value; } }

        /// <summary>
        /// InitializeComponent must run first, because it creates every grid, view and tool-strip
        /// item that the rest of this constructor configures.
        /// </summary>
        public FrmDemo()
        {
            InitializeComponent();
            this.autoidList = new Dictionary<string, DataSet>();
            this.customButtonDic = new Dictionary<Rectangle, CustomButton>();
            // The body grid and the header card view are display-only, so their cells cannot be
            // edited.
            this.gridVch_body.OptionsBehavior.Editable = false;
            this.cdVch_base.OptionsBehavior.Editable = false;
            // Auto width is off on the list and body grids, so columns keep their own widths and
            // the grid scrolls sideways instead of squeezing them.
            this.gridVch_list.OptionsView.ColumnAutoWidth = false;
            this.gridVch_list.OptionsBehavior.EditorShowMode = EditorShowMode.Default;

            this.gridVch_body.OptionsView.ColumnAutoWidth = false;
            // The list grid shows a 40-pixel row indicator, a footer row and 26-pixel rows.
            this.gridVch_list.IndicatorWidth = 40;
            this.gridVch_list.OptionsView.ShowFooter = true;
            this.gridVch_list.RowHeight = 26;

            // These handlers drive Ctrl/Shift selection on the list grid.
            this.gridVch_list.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GridVch_list_MouseDown);
            this.gridVch_list.MouseMove += new System.Windows.Forms.MouseEventHandler(this.GridVch_list_MouseMove);
            this.gridVch_list.MouseUp += new System.Windows.Forms.MouseEventHandler(this.GridVch_list_MouseUp);
            this.gridVch_list.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GridVch_list_KeyDown);
            this.gridVch_list.KeyUp += new System.Windows.Forms.KeyEventHandler(this.GridVch_list_KeyUp);
            // The form has no border or title bar.
            this.FormBorderStyle = FormBorderStyle.None;

            // The handler is removed before it is added, so it is attached exactly once. Removing
            // a handler that is not attached does nothing.
            tsTxtCurrentPage.KeyUp -= TsTxtCurrentPage_KeyUp;
            tsTxtCurrentPage.KeyUp += TsTxtCurrentPage_KeyUp;
            tsTxtPageRows.KeyUp -= TsTxtPageRows_KeyUp;
            tsTxtPageRows.KeyUp += TsTxtPageRows_KeyUp;

            // The body, log and promotion grids get the same setup: no grouping and no column or
            // group-panel menus, so users cannot regroup the detail rows.
            this.gridVch_body.OptionsCustomization.AllowGroup = false;
            this.gridVch_body.OptionsMenu.EnableColumnMenu = false;
            this.gridVch_body.OptionsMenu.EnableGroupPanelMenu = false;

            this.gridVch_log.OptionsCustomization.AllowGroup = false;
            this.gridVch_log.OptionsMenu.EnableColumnMenu = false;
            this.gridVch_log.OptionsMenu.EnableGroupPanelMenu = false;

            this.gridVch_promotion.OptionsCustomization.AllowGroup = false;
            this.gridVch_promotion.OptionsMenu.EnableColumnMenu = false;
            this.gridVch_promotion.OptionsMenu.EnableGroupPanelMenu = false;

        }

        /// <summary>
        /// Any key release clears both flags, even if Shift or Ctrl is still held while another key
        /// is released.
        /// </summary>
        private void GridVch_list_KeyUp(object sender, KeyEventArgs e)
        {
            isShiftKeyDown = false;
            isCtrlKeyDown = false;
        }

        /// <summary>
        /// Shift is tested first. If Shift and Ctrl are both down, only isShiftKeyDown is set.
        /// </summary>
        private void GridVch_list_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Shift)
            {
                isShiftKeyDown = true;
            }
            else if (e.Control)
            {
                isCtrlKeyDown = true;
            }
        }

        /// <summary>
        /// Resets the range state after every mouse press. Because CurrentRowHandle goes back to
        /// -1, the next Shift-click never matches the previous row and always reselects.
        /// </summary>
        private void GridVch_list_MouseUp(object sender, MouseEventArgs e)
        {
            this.StartRowHandle = -1;
            this.CurrentRowHandle = -1;
            this.isMouseDown = false;
            this.isSetStartRow = false;
        }

        /// <summary>
        /// 鼠标移动选择会影响选择速度（特别是字段多的情况）
        /// 选择功能通过Shift和Ctrl按键来实现，和Excel选择一样的效果
        /// </summary>
        private void GridVch_list_MouseMove(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Only the left button is handled. Each modifier test compares ModifierKeys for equality,
        /// so Ctrl+Shift+click matches neither branch and changes nothing.
        /// </summary>
        private void GridVch_list_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.isMouseDown = true;
                // Debug.Print is a conditional method, so this and the call below only run in
                // debug builds.
                Debug.Print(System.Windows.Forms.Control.ModifierKeys.ToString());

                //按下Ctrl键，实现选择和不选择的互换功能
                if (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control)
                {
                    Debug.Print("aaa" + gridVch_list.SelectedRowsCount);
                    // Hit-tests the click point. Clicks on headers or empty space do not count as
                    // InRow and are ignored.
                    DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo hitInfo = this.gridVch_list.CalcHitInfo(e.X, e.Y);
                    if (hitInfo.InRow)
                    {
                        // The SelCol value is compared as lowercased text. A bool true gives
                        // "True" and becomes "true". Any other value, including DBNull (which
                        // gives an empty string), counts as unselected and is set to true.
                        object oRow = this.gridVch_list.GetRowCellValue(hitInfo.RowHandle, "SelCol");
                        if (oRow.ToString().ToLower() == "true")
                        {
                            // Only the SelCol cell changes here. The grid's own row selection is
                            // left as it is.
                            this.gridVch_list.SetRowCellValue(hitInfo.RowHandle, "SelCol", false);
                        }
                        else
                        {
                            this.gridVch_list.SetRowCellValue(hitInfo.RowHandle, "SelCol", true);
                        }
                    }
                }

                //按下Shift键，选择连续几行
                if (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Shift)
                {
                    // The range anchor is whatever row has focus when the Shift-click arrives.
                    this.StartRowHandle = this.gridVch_list.FocusedRowHandle;
                    DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo hitInfo = this.gridVch_list.CalcHitInfo(e.X, e.Y);
                    if (hitInfo.InRow)
                    {
                        int RowHandle = hitInfo.RowHandle;
                        // A repeat click on the row already recorded as CurrentRowHandle returns
                        // early and does not rebuild the same range.
                        if (CurrentRowHandle == RowHandle)
                        {
                            return;
                        }

                        CurrentRowHandle = RowHandle;
                        SelectRows(StartRowHandle, CurrentRowHandle);
                    }
                }
            }
        }

        /// <summary>
        /// Marks a contiguous block of rows in two ways: by the grid's selection and by SelCol =
        /// true. Every other row's SelCol is reset to false first.
        /// </summary>
        private void SelectRows(int startRow, int endRow)
        {
            // Returns without changes if either handle is negative, such as the -1 that means no
            // row.
            if (!(startRow > -1 && endRow > -1))
            {
                return;
            }
            // BeginSelection and EndSelection wrap the changes, so the grid reports one selection
            // change instead of one per row.
            this.gridVch_list.BeginSelection();
            this.gridVch_list.ClearSelection();
            this.gridVch_list.SelectRange(startRow, endRow);

            // Clears SelCol on every row the view holds, so rows marked by earlier Ctrl-clicks are
            // dropped when a Shift range is made.
            for (int i = 0; i < this.gridVch_list.RowCount; i++)
            {
                this.gridVch_list.SetRowCellValue(i, "SelCol", false);
            }

            // The loops always run from the lower handle to the higher one. For example, start 7
            // and end 3 marks rows 3, 4, 5, 6 and 7; start 3 and end 7 marks the same five rows.
            if (startRow > endRow)
            {
                for (int i = endRow; i <= startRow; i++)
                {
                    this.gridVch_list.SetRowCellValue(i, "SelCol", true);
                }
            }
            else
            {
                for (int i = startRow; i <= endRow; i++)
                {
                    this.gridVch_list.SetRowCellValue(i, "SelCol", true);
                }
            }
            this.gridVch_list.EndSelection();

        }

        /// <summary>
        /// Setting Localizer.Active and GridLocalizer.Active is static, so the localizers apply to
        /// every DevExpress editor and grid in the process, not just this form.
        /// </summary>
        private void FrmDemo_Load(object sender, EventArgs e)
        {
            DevExpress.XtraEditors.Controls.Localizer.Active = new ChLocalizer();
            DevExpress.XtraGrid.Localization.GridLocalizer.Active = new ChGridLocalizer();

            // The default filter depends on the card type, so InitForm must already have stored
            // that type.
            this.defaultFilter = CardFormFunc.getDefaultFilter(this._enumcardType);

            InitColumnFields(false);

            string UI = "";

            // Turns the card type into a string id. The same id names the filter solution and the
            // list grid view. Any type not listed gets an empty id.
            switch (this._enumcardType)
            {
                case enumCardType.UnApprovedDoc:
                    UI = "UnApprovedDoc";
                    break;
                case enumCardType.ApprovedDoc:
                    UI = "ApprovedDoc";
                    break;

                case enumCardType.PrintDoc:
                    UI = "PrintDoc";
                    break;

                case enumCardType.UnShippedDoc:
                    UI = "UnShippedDoc";
                    break;

                case enumCardType.ShippedDoc:
                    UI = "ShippedDoc";
                    break;

                case enumCardType.HoldDoc:
                    UI = "HoldDoc";
                    break;

                case enumCardType.TradeUnPostDoc:
                    UI = "TradePostDoc";
                    break;

                case enumCardType.TradePostedDoc:
                    UI = "TradePostedDoc";
                    break;

                case enumCardType.AllDoc:
                    UI = "AllDoc";
                    break;

                default:
                    UI = "";
                    break;
            }

            // The filter control takes its data URL from oriUrl and its helper from
            // PubFuncYH.helper. The ribbon below uses this form's own _helper.
            this.ebFilterCtrl1.FilterId = UI;
            this.gridVch_list.Name = UI;
            this.ebFilterCtrl1.DataUrl = this.oriUrl;
            this.ebFilterCtrl1.CellCaptionWidth = 60;
            this.ebFilterCtrl1.CellEditorWidth = 110;
            this.ebFilterCtrl1.CellMarginWidth = 5;
            this.ebFilterCtrl1.m_Helper = PubFuncYH.helper;
            // Init runs before IsShowSolution is read, so the solution link is subscribed only if
            // Init turns it on. Its click reloads the data.
            this.ebFilterCtrl1.Init();
            if (this.ebFilterCtrl1.IsShowSolution)
            {
                this.ebFilterCtrl1.SolutionClick += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(EbFilterCtrl1_SolutionClick);
            }
            this.ribbonControl1.helper = this._helper;
            // Both ribbon endpoints are built by adding a fixed path under oriUrl. If oriUrl is
            // empty, they are relative paths.
            this.ribbonControl1.dataUrl = this.oriUrl + "/common/queryMetaBySQL";
            this.ribbonControl1.cFormCode = "NewEB1020";
            this.ribbonControl1.cPageName = this.Name;
            this.ribbonControl1.SessionKey = PubFuncYH.SessionId;
            // The button permissions must be fetched and assigned before the ribbon's Init, which
            // runs on the next line.
            this.ribbonControl1.btnfilter = CardFormFunc.getbtnFilter(this.oriUrl + "/common/QueryButtonAuth", this._enumcardType);
            this.ribbonControl1.Init();

            // Row 0 is fixed at 75 pixels. Row 1 is fixed to the filter control's height, read
            // after its Init so it matches the height Init leaves it with.
            this.tableLayoutPanel1.RowStyles[0].Height = 75;
            this.tableLayoutPanel1.RowStyles[0].SizeType = SizeType.Absolute;
            this.tableLayoutPanel1.RowStyles[1].SizeType = SizeType.Absolute;
            this.tableLayoutPanel1.RowStyles[1].Height = this.ebFilterCtrl1.Height;

        }

        /// <summary>
        /// Choosing a filter solution reloads the list through RefreshData.
        /// </summary>
        private void EbFilterCtrl1_SolutionClick(object sender, LinkLabelLinkClickedEventArgs e)
        {
            RefreshData();
        }

        /// <summary>
        /// Only stores its arguments and does no UI work. The values take effect when Load runs, so
        /// call this before the form is shown. listKey is stored as the cKey value.
        /// </summary>
        public void InitForm(HttpHelper.HttpHelper helper, enumCardType enumcardType, string cardNumber, string listKey, string listviewName, string headviewName, string bodyviewName, string localeId, string oriUrl)
        {

            this._helper = helper;

            this._cardNumber = cardNumber;
            this._cKey = listKey;

            this._listviewName =listviewName;
            this._headviewName = headviewName;
            this._bodyviewName = bodyviewName;

            this._localeId = localeId;
            this._oriUrl = oriUrl;


            // The card type is set only here. Load reads it to choose the filter id, the default
            // filter and the ribbon's button permissions.
            this._enumcardType = enumcardType;
        }

    }
}
