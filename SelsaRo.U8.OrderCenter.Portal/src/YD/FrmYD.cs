/*
 * Windows Forms screen that lists order records in a paged DevExpress grid (gridVch_list) and
 * shows the current record's detail in a card view and in body, log and promotion grids inside a
 * split container. The constructor calls InitializeComponent first, makes the detail views
 * read-only, and attaches the list grid's mouse, key, focus, row-height and custom-draw handlers.
 * It also wires the paging text boxes and the filter control, whose refresh request goes to
 * RefreshData. Sort state kept in static members of PubFuncYH is reset on every construction, so
 * all open instances share it. The footer handlers paint a fixed 26-pixel summary band with a
 * label and one boxed value per column, and the cell handler tints the focused row.
 */
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using SelsaRo.U8.OrderCenter.Portal.OrderBase;
using WaitForm_SetDescription;

using SelsaRo.U8.OrderCenter.Portal.OmsBill;

namespace SelsaRo.U8.OrderCenter.Portal.YD
{
    public partial class FrmYD : DevExpress.XtraEditors.XtraForm
    {

        #region --- 变量定义 ---

        /// <summary>
        /// Created in the constructor with this form passed in, so it exists for the form's whole
        /// lifetime.
        /// </summary>
        private Loading loadingShow;
        int tabIndex;
        public bool flag0 = true;
        private bool isFocuEvent;
        bool falg = true;
        private TradeEnum enValue;
        XtraOrderBase uOrderBase;
        /// <summary>
        /// Both row-handle fields start at -1, the value they hold before any row handle has been
        /// stored in them.
        /// </summary>
        int StartRowHandle = -1;
        int CurrentRowHandle = -1;
        string SortFildKey = "";
        bool isMouseDown = false;
        private bool isSetStartRow = false;
        private bool isShiftKeyDown = false;
        private bool isCtrlKeyDown = false;
        FrmWaitNew mWaitDailog = null;
        DevExpress.Utils.WaitDialogForm mprint = null;
        int iSelectedRowCount = 0;
        SysyemSwitch _sysyemSwitches;

        List<string> checkIds = null;

        /// <summary>
        /// Initialised inline rather than in the constructor, so it is never null, even for code
        /// that runs before the constructor body.
        /// </summary>
        Dictionary<string, DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox> mDicComboBox = new System.Collections.Generic.Dictionary<string, DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox>();

        //获取方案名
        private string _solutionName;

        private Dictionary<string, string> enumKV = null;
        /// <summary>
        /// Keyed by Rectangle, which compares by value, so a lookup only finds an entry whose
        /// location and size match exactly. The dictionary is created in the constructor.
        /// </summary>
        private Dictionary<Rectangle, CustomButton> customButtonDic = null;

        /// <summary>
        /// Builds and configures the screen for the given TradeEnum value, which is stored in
        /// enValue. No data is loaded here; the last step reads the system switches through
        /// GetSysSwitches.
        /// </summary>
        public FrmYD(TradeEnum enVal)
        {
            // Must come first: every following line touches controls created by the designer code,
            // and calling them earlier would throw NullReferenceException.
            InitializeComponent();
            customButtonDic = new Dictionary<Rectangle, CustomButton>();
            loadingShow = new Loading(this);
            // The body grid and the base card view only display data; editing is turned off for
            // both.
            gridVch_body.OptionsBehavior.Editable = false;
            cdVch_base.OptionsBehavior.Editable = false;
            // With automatic column width off, columns keep their own widths and the grid scrolls
            // horizontally instead of squeezing every column into the visible area.
            gridVch_list.OptionsView.ColumnAutoWidth = false;
            gridVch_list.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.Default;
            gridVch_body.OptionsView.ColumnAutoWidth = false;
            // A 40-pixel indicator column leaves room for the text that the CustomDrawRowIndicator
            // handler attached below paints.
            gridVch_list.IndicatorWidth = 40;
            // The 26-pixel row height matches FooterPanelHeight and the height that
            // paintSunkenBackground forces, so rows and footer line up.
            this.gridVch_list.RowHeight = 26;
            this.gridVch_list.MouseDown += GridVch_list_MouseDown;
            this.gridVch_list.MouseUp += GridVch_list_MouseUp;
            this.gridVch_list.KeyDown += GridVch_list_KeyDown;
            this.gridVch_list.KeyUp += GridVch_list_KeyUp;
            // The CalcRowHeight handler can change the height of individual rows after RowHeight
            // sets the default.
            gridVch_list.CalcRowHeight += new RowHeightEventHandler(gridVch_list_CalcRowHeight);
            this.gridVch_list.FocusedRowChanged += GridVch_list_FocusedRowChanged;
            gridVch_list.CustomDrawCell += GridVchListOnCustomDrawCell;
            gridVch_list.CustomDrawRowIndicator += gridView1_CustomDrawRowIndicator;
            // Showing the footer is what raises CustomDrawFooter and CustomDrawFooterCell, the two
            // handlers attached below.
            gridVch_list.OptionsView.ShowFooter = true;
            // Null cell values are left out of summary calculations, so a column with only nulls
            // can produce empty summary text. gridView1_CustomDrawFooterCell then draws "0" in
            // that case.
            gridVch_list.OptionsBehavior.SummariesIgnoreNullValues = true;
            gridVch_list.FooterPanelHeight = 26;
            gridVch_list.CustomDrawFooter += GridVch_list_CustomDrawFooter;
            gridVch_list.CustomDrawFooterCell += gridView1_CustomDrawFooterCell;
            checkIds = new List<string>();

            GridViewSelItemHelper.setCopy(gridControl1, gridVch_list);

            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;


            // Removing the handler before adding it leaves exactly one subscription, even if one
            // was already attached. Removing a handler that is not attached does nothing, so the
            // first call is harmless.
            this.tsTxtCurrentPage.KeyUp -= TsTxtCurrentPage_KeyUp;
            this.tsTxtCurrentPage.KeyUp += TsTxtCurrentPage_KeyUp;

            this.tsTxtPageRows.KeyUp -= TsTxtPageRows_KeyUp;
            this.tsTxtPageRows.KeyUp += TsTxtPageRows_KeyUp;

            // The body, log and promotion grids all get the same lock: no grouping and no column
            // or group-panel menus, so users cannot regroup or customise these detail views.
            this.gridVch_body.OptionsCustomization.AllowGroup = false;
            this.gridVch_body.OptionsMenu.EnableColumnMenu = false;
            this.gridVch_body.OptionsMenu.EnableGroupPanelMenu = false;


            this.gridVch_log.OptionsCustomization.AllowGroup = false;
            this.gridVch_log.OptionsMenu.EnableColumnMenu = false;
            this.gridVch_log.OptionsMenu.EnableGroupPanelMenu = false;


            this.gridVch_promotion.OptionsCustomization.AllowGroup = false;
            this.gridVch_promotion.OptionsMenu.EnableColumnMenu = false;
            this.gridVch_promotion.OptionsMenu.EnableGroupPanelMenu = false;

            // Every refresh request from the filter control ends in a full RefreshData call.
            this.ebFilterCtrl1.RefresfDataHanleEvent += EbFilterCtrl1_RefresfDataHanleEvent;

            toolStripSelectCount.Visible = true;

            // These members are reached through the type name, so they are static. Building any
            // new FrmYD replaces the lock object and clears the sort filter, sort key and sort
            // column list for every open instance.
            PubFuncYH.statesLocker = new object();
            PubFuncYH.SortFilterString = "";
            PubFuncYH.SortFildKey = "";
            PubFuncYH.SortList = new List<GridColumn>();

            this.tableLayoutPanel1.AutoScroll = true;

            this.enValue = enVal;

            // Sizes come from the primary screen height. For 1080 pixels, MinSize = 1080 × 0.45 =
            // 486 and SplitterPosition = 1080 × 0.65 + 20 = 722. For 900 pixels they are 405 and
            // 605. Convert.ToInt16 rounds to the nearest whole number and throws OverflowException
            // above 32767.
            this.splitContainerControl1.Panel1.MinSize = Convert.ToInt16(Screen.PrimaryScreen.Bounds.Height * 0.45);
            this.splitContainerControl1.SplitterPosition = Convert.ToInt16(Screen.PrimaryScreen.Bounds.Height * 0.65) + 20;
            this.splitContainerControl1.Collapsed = false;
            this.panelControl2.Visible = true;
            Control.CheckForIllegalCrossThreadCalls = false;
            // Read last, after all layout and event wiring, and kept in _sysyemSwitches.
            _sysyemSwitches = GetSysSwitches();
        }

        #endregion

        #region 列表页脚绘制

        /// <summary>
        /// Replaces the whole footer background. paintSunkenBackground fills the band, then "小计:"
        /// is drawn left-aligned and vertically centred, with an ellipsis if it does not fit.
        /// Setting Handled stops the grid's default footer painting. The per-column values are
        /// drawn separately by gridView1_CustomDrawFooterCell.
        /// </summary>
        private void GridVch_list_CustomDrawFooter(object sender, RowObjectCustomDrawEventArgs e)
        {
            paintSunkenBackground(e.Graphics, e.Bounds);
            StringFormat format = new StringFormat();
            format.LineAlignment = StringAlignment.Center;
            format.Alignment = StringAlignment.Near;
            format.Trimming = StringTrimming.EllipsisCharacter;
            Font footerFont = new Font("Tahoma", 8f, FontStyle.Bold);
            e.Cache.DrawString("小计:", footerFont, new SolidBrush(Color.Navy), e.Bounds, format);
            e.Handled = true;
        }

        /// <summary>
        /// Both gradient colours are the same, so the result is a solid Cornsilk fill with a raised
        /// top edge and a sunken bottom edge. The height is forced to 26 whatever the incoming
        /// bounds are, matching FooterPanelHeight. Rectangle is a struct, so the caller's bounds
        /// are not changed.
        /// </summary>
        private void paintSunkenBackground(Graphics g, Rectangle bounds)
        {
            bounds.Height = 26;
            LinearGradientBrush brush = new LinearGradientBrush(bounds, Color.Cornsilk, Color.Cornsilk, LinearGradientMode.Horizontal);
            g.FillRectangle(brush, bounds);
            ControlPaint.DrawBorder3D(g, bounds, Border3DStyle.Raised, Border3DSide.Top);
            ControlPaint.DrawBorder3D(g, bounds, Border3DStyle.Sunken, Border3DSide.Bottom);
        }

        private void gridView1_CustomDrawFooterCell(object sender, FooterCellCustomDrawEventArgs e)
        {
            // The cell box is 5 pixels shorter than the cell. For bounds of 100 × 26 at (10, 3) it
            // becomes 100 × 21 at (10, 3).
            Rectangle cellRect = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height - 5);
            LinearGradientBrush brush = new LinearGradientBrush(cellRect, Color.OldLace, Color.OldLace, LinearGradientMode.Horizontal);
            // The border is drawn around the full cell box first. The box is then shrunk by 1
            // pixel on each side (100 × 21 at (10, 3) becomes 98 × 19 at (11, 4)), so the OldLace
            // fill stays inside the border.
            BorderPainter painter = BorderHelper.GetPainter(DevExpress.XtraEditors.Controls.BorderStyles.Default);
            AppearanceObject appearance = new AppearanceObject(e.Appearance);
            appearance.BorderColor = Color.DarkGray;
            painter.DrawObject(new BorderObjectInfoArgs(e.Cache, appearance, cellRect));
            cellRect.Inflate(-1, -1);
            e.Cache.FillRectangle(brush, cellRect);
            e.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
            e.Appearance.TextOptions.VAlignment = VertAlignment.Center;
            e.Appearance.Font = new Font("Tahoma", 8f, FontStyle.Bold);
            // When the grid has rows but the summary text is empty, for example a column whose
            // values are all null, "0" is drawn instead. With no rows, the empty text is drawn, so
            // the footer stays blank.
            if (gridVch_list.RowCount > 0 && string.IsNullOrEmpty(e.Info.DisplayText))
            {
                e.Appearance.DrawString(e.Cache, "0", cellRect);
            }
            else
            {
                e.Appearance.DrawString(e.Cache, e.Info.DisplayText, cellRect);
            }
            // Without Handled, the grid would paint its default footer cell over the custom
            // drawing.
            e.Handled = true;
        }

        private void GridVchListOnCustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            // GetDataRow returns null for row handles that are not backed by a DataRow, such as
            // group rows, so only data rows are considered for the tint.
            if (gridVch_list.GetDataRow(e.RowHandle) == null) return;
            // The handler runs once per cell, so every cell of the focused row gets the Khaki
            // background. Other rows keep their normal appearance.
            if (e.RowHandle == gridVch_list.FocusedRowHandle)
            {
                e.Appearance.BackColor = Color.Khaki;
            }
        }

        #endregion

        #region float model handler

        private int focusRow = 0;

        #endregion

        #region --- 主表列表分页 ---
        /// <summary>
        /// 分页每页记录数
        /// </summary>
        private int pageSize = 1000;
        /// <summary>
        /// 记录总数
        /// </summary>
        private int nTotalCount = 0;
        /// <summary>
        /// 当前展示第几页,首页为1
        /// </summary>
        private int pageCurrent = 1;
        /// <summary>
        /// 总页数
        /// </summary>
        private int pageCount;
        #endregion

        #region valuable
        private string _cKey = "17";
        private string _cardNumber = "17";
        private string _listviewName = "";
        private string _headviewName = "SaleOrderQ";
        private string _bodyviewName = "SaleOrderSQ";

        DataTable _selectDt_total = null;
        DataTable _selectDt_base = null;
        DataTable _selectDt_body = null;
        DataTable _selectDt_log = null;
        DataTable _selectDt_promotion = null;
        string _selectField_total = string.Empty;
        string _selectField_list = string.Empty;
        string _orderFieldList = string.Empty;

        string _selectField_base = string.Empty;
        string _selectField_rcv = string.Empty; //收货人信息

        string _selectField_logistics = string.Empty;
        string _selectField_invoice = string.Empty;
        string _selectField_log = string.Empty;
        string _selectField_body = string.Empty;
        string _orderField_body = string.Empty;
        string _selectField_promotion = string.Empty;
        /// <summary>
        /// Locale identifier that defaults to Simplified Chinese.
        /// </summary>
        string _localeId = "zh-cn";
        string _postUrl = "";
        string _oriUrl = "";
        DataSet ds;
        DataSet ds_ForSave;
        public string specVoucher = "";
        DataTable totalTable;
        public DataTable listTable;
        object tempObject;
        DataTable vchTable_base;
        DataTable vchTable_body;
        DataTable vchTable_log;
        DataTable vchTable_promotion;
        DataTable _selectDt_list;
        object _postResult;
        object _postErr;

        private SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper _helper;

        private List<string> newList;
        private Dictionary<string, object> newDictionary;
        private string newString;

        /// <summary>
        /// 底层缓存表格体  
        /// </summary>
        private Dictionary<string, DataTable> dicBodyTableCache = new Dictionary<string, DataTable>();

        private string defaultFilter;

        private string totalWhere = "";
        Dictionary<string, string> tmppara = new Dictionary<string, string>();

        #region 增加枚举类的显示及取值

        private EnumListType _enumListType;

        #endregion
        #region 增加标记功能

        private enumCardType _enumcardType;

        #endregion

        #endregion
        bool isHandSearch = false; //是否手动查找
        #region --默认过滤--

        /// <summary>
        /// The reserveDic argument is not used: every refresh request from the filter control
        /// triggers the same full RefreshData call.
        /// </summary>
        private void EbFilterCtrl1_RefresfDataHanleEvent(Dictionary<string, object> reserveDic)
        {
            RefreshData();
        }
        #endregion

        private string _fieldFilter;

        private ColSetSrv colSetSrv;

        private List<OmsColumnSetting> omsColumnSettings;

        private Dictionary<string, string> matchSkupartParam;


        /// <summary>
        /// Adds the Win32 extended style WS_EX_COMPOSITED (0x02000000) to the window. Windows then
        /// paints the form and all child controls bottom to top with double buffering, which
        /// reduces flicker when the grids repaint with custom drawing. The flag is combined with |=
        /// so the base class's other extended styles are kept.
        /// </summary>
        protected override CreateParams CreateParams {
            get {
                CreateParams createparams;
                createparams = base.CreateParams;
                createparams.ExStyle |= 0x02000000;
                return createparams;
            }
        }

        private Dictionary<string, bool> dicSelAllState = null;

        private string chkFileName = "";

        private int chkWidth = 30;

        private bool isRenewInit = false;

        #region 界面控件

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridVch_list;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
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
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEdit1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem MenuBatModHead;
        private System.Windows.Forms.ToolStripMenuItem MenuBatModBody;
        private System.Windows.Forms.ToolStripMenuItem MenuLock;
        private System.Windows.Forms.ToolStripMenuItem MenuUnLock;
        private System.Windows.Forms.ToolStripMenuItem MenuReCalcWeight;
        private System.Windows.Forms.ToolStripMenuItem MenuUnShipLot;
        private System.Windows.Forms.ToolStripMenuItem MenuAutoBatch;
        private System.Windows.Forms.ToolStripMenuItem MenuAutoPosition;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private RibbonToolBar ribbonControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridVch_promotion;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripLabel tslblTotalRows;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripLabel toolStripSelectCount;
        private SelsaRo.U8.OrderCenter.EBFilter.EBFilterCtrl ebFilterCtrl1;
        private DevExpress.XtraGrid.Views.Layout.LayoutView layoutView1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewCard layoutViewCard2;
        private DevExpress.XtraGrid.Views.Layout.LayoutView cdVch_base;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn autoid;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn cEBPlatform;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn cShopName;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn tid;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn cTradeCode;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn buyer_nick;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn created;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn pay_time;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn sysStatus;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn status;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn buyer_message;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn seller_memo;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn trade_memo;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn type;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn cShipMode;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn cFenxiaoType;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn cSOCode;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn cShipCode;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn cAPBillCode;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn num;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn total_fee;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn discount_fee;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn adjust_fee;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn post_fee;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn payment;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn refund_num;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn refund_fee;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn iweight;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn shipping_type;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn cExpressCoName;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn cExpressCode;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn receiver_name;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn receiver_mobile;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn receiver_state;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn receiver_city;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn receiver_district;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn receiver_address;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn receiver_phone;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn isInvoice;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn iinvoicetype;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn invoice_name;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn cInvoiceCode;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn cinvoicetaxpayernum;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn cinvoicecompanyphone;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn cinvoicecompanyaddr;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn cinvoicecompanybank;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn cinvoicecompanyaccount;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn cCusCode;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn cCusName;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn cSSName;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn cshiplot;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn cpicklot;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn csorting;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn bmainorder;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn iprintcount;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colautoid1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colcEBPlatform1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colcShopName1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_coltid1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colcTradeCode1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colbuyer_nick1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colcreated1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colpay_time1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colsysStatus1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colstatus1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colbuyer_message1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colseller_memo1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_coltrade_memo1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_coltype1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colcShipMode1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colcFenxiaoType1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colcSOCode1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colcShipCode1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colcAPBillCode1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colnum1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_coltotal_fee1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_coldiscount_fee1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_coladjust_fee1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colpost_fee1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colpayment1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colrefund_num1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colrefund_fee1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_coliweight1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colshipping_type1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colcExpressCoName1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colcExpressCode1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colreceiver_name1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colreceiver_mobile1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colreceiver_state1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colreceiver_city1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colreceiver_district1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colreceiver_address1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colreceiver_phone1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colisInvoice1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_coliinvoicetype1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colinvoice_name1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colcInvoiceCode1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colcinvoicetaxpayernum1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colcinvoicecompanyphone1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colcinvoicecompanyaddr1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colcinvoicecompanybank1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colcinvoicecompanyaccount1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colcCusCode1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colcCusName1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colcSSName1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colcshiplot1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colcpicklot1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colcsorting1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colbmainorder1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_coliprintcount1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewCard layoutViewCard1;
        private DevExpress.XtraLayout.SimpleSeparator item1;
        private DevExpress.XtraLayout.SimpleSeparator item2;
        private DevExpress.XtraLayout.SimpleSeparator item3;
        private DevExpress.XtraLayout.EmptySpaceItem item4;
        private DevExpress.XtraLayout.EmptySpaceItem item5;
        private DevExpress.XtraLayout.EmptySpaceItem item6;
        private DevExpress.XtraLayout.EmptySpaceItem item7;
        private DevExpress.XtraLayout.EmptySpaceItem item8;
        private DevExpress.XtraLayout.SimpleSeparator item10;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
        private DevExpress.XtraEditors.PanelControl panelControl2;

        #endregion
    }
}
