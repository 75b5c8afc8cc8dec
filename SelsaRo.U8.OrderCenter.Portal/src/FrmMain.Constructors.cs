/*
 * Sets up the order list form: the grid, paging boxes, splitter, the detail control below the
 * list, and how list cells are drawn. Two constructors configure the same grid gridVch_list with
 * different handlers. The one taking a dictionary adds a footer, a different cell painter and the
 * system switches read by GetSysSwitches. The one taking only a card type makes the grid
 * single-choice through the "selcol" column and loads a different detail body. Both reset the
 * static sort state in PubFuncYH, so every open instance shares it. InitTableBody builds the
 * XtraOrderBase detail control from cached or server column definitions; its tab and memo events
 * lead back into this form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;
using SelsaRo.U8.OrderCenter.PopDevRefCtrl;
using SelsaRo.U8.OrderCenter.EBFilter;
using SelsaRo.U8.OrderCenter.HttpHelper;
using System.Linq;
using SelsaRo.U8.OrderCenter.Portal.OrderBase;
using System.IO;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using WaitForm_SetDescription;
using EvWinLocalization;
using log4net;
using System.Reflection;
using WebSocketSharp;
using DevExpress.XtraPrinting;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using SelsaRo.U8.OrderCenter.ReturnJsonResult;
using SelsaRo.U8.OrderCenter.VoucherControl;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using System.Data.SqlClient;
using DevExpress.XtraGrid.Views.Grid;
using SelsaRo.U8.OrderCenter.CommonCls;

namespace SelsaRo.U8.OrderCenter.Portal {
    public partial class FrmMain : DevExpress.XtraEditors.XtraForm {
        public string postUrl { get; set; } = "";
        public string oriUrl { get; private set; } = "";
        /// <summary>
        /// 开发平台ID
        /// </summary>
        public string cKey { get; set; } = "17";
        /// <summary>
        /// 语言
        /// </summary>
        public string localeId { get; set; } = "zh-cn";
        /// <summary>
        /// 订单类型ID
        /// </summary>
        public string cardNumber { get; set; } = "17";
        /// <summary>
        /// 列表模板名
        /// </summary>
        public string listviewName { get; set; } = "";
        /// <summary>
        /// 单头模板名
        /// </summary>
        public string headviewName { get; set; } = "SaleOrderQ";
        /// <summary>
        /// 单体模板名
        /// </summary>
        public string bodyviewName { get; set; } = "SaleOrderSQ";
        /// <summary>
        /// 特殊单据处理
        /// </summary>
        public string specVoucher = "";
        /// <summary>
        /// Background workers owned by the form. They are kept in a list so that more than one can
        /// be tracked at a time.
        /// </summary>
        private readonly List<BackgroundWorker> _bws = new List<BackgroundWorker>();
        /// <summary>
        /// 使用辅助字段选择的订单相关数据
        /// </summary>
        private readonly List<string> _secondkeyList = new List<string>();
        /// <summary>
        /// 是否是云打印
        /// </summary>
        private string _isCloudPrint = string.Empty;
        /// <summary>
        /// 列表或者单据的个性化方案
        /// </summary>
        private string _chkFileName = "";
        private int _chkWidth = 30;
        public bool Flag0 = true;
        private string _oldRate = string.Empty;
        private bool falg = true;
        int StartRowHandle = -1;
        int CurrentRowHandle = -1;
        private string ParentName = string.Empty;
        /// <summary>
        ///  用于列表排序，存放已经排序的列的字段名
        /// </summary>
        private string SortFildKey = "";
        /// <summary>
        /// Paging state for the list: page size defaults to 1000 rows, the current page starts at
        /// 1, and nTotalCount holds the total row count used alongside them.
        /// </summary>
        int pageSize = 1000;
        int nTotalCount = 0;
        int pageCurrent = 1;

        /// <summary>
        /// Body tables cached by string key, so the same body data can be reused without building
        /// it again.
        /// </summary>
        Dictionary<string, DataTable> dicBodyTableCache = new Dictionary<string, DataTable>();

        DataTable _selectDt_log = null;
        DataTable _selectDt_promotion = null;


        private string _selectField_total = string.Empty;
        private readonly string _selectField_list = string.Empty;


        /// <summary>
        /// 订单列表查询除查询字段列表外，需要额外查询的字段
        /// </summary>
        private string _orderField_list = string.Empty;
        private string _selectField_base = string.Empty;
        private string _selectField_rcv = string.Empty;
        private string _selectField_logistics = string.Empty;
        private string _selectField_invoice = string.Empty;
        private string _selectField_log = string.Empty;
        private string _selectField_body = string.Empty;
        private string _orderField_body = string.Empty;
        private string _selectField_promotion = string.Empty;
        #region 弹框表格
        private readonly List<BackgroundWorker> bwsFrm = new List<BackgroundWorker>();
        private Dictionary<string, object> externalDataForUnHoldNew = new Dictionary<string, object>();
        #endregion
        /// <summary>
        /// 标识，刷新页面自定义列时不刷新自定义列，防止重复合并
        /// </summary>
        private bool isRenewInit = false;

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Full constructor. Localization runs before InitializeComponent so the DevExpress
        /// controls pick up localized strings as they are created. It ends by loading the system
        /// switches, which also sets static flags on TradeLockAndUnLock.
        /// </summary>
        public FrmMain(enumCardType _cardTypeEnum, Dictionary<string, object> reservDic) {
            EvWinLocalization.DXActive.Localization();
            this.InitializeComponent();
            this._loadingShow = new Loading(this);
            DataTable dt = new DataTable();
            this.InsertIds = new List<string>();
            this.enumCardType = _cardTypeEnum;
            this._enValue = TradeEnum.订单;
            #region
            gridVch_list.OptionsView.ColumnAutoWidth = false;
            gridVch_list.IndicatorWidth = 40;
            // ShowFooter is set false here and set back to true further down, so the footer is
            // shown once construction ends.
            gridVch_list.OptionsView.ShowFooter = false;
            gridVch_list.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            gridVch_list.RowHeight = 26;
            gridVch_list.MouseDown += GridVch_list_MouseDown;
            gridVch_list.MouseMove += GridVch_list_MouseMove;
            gridVch_list.MouseUp += GridVch_list_MouseUp;
            gridVch_list.KeyDown += new KeyEventHandler(GridVch_list_KeyDown);
            gridVch_list.KeyUp += new KeyEventHandler(GridVch_list_KeyUp);
            gridVch_list.CalcRowHeight += new RowHeightEventHandler(gridVch_list_CalcRowHeight);
            gridVch_list.FocusedRowChanged += GridVch_list_FocusedRowChanged;
            gridVch_list.CustomColumnDisplayText += gridVch_list_CustomColumnDisplayText;
            gridVch_list.CustomDrawCell += GridVchListOnCustomDrawCell;
            gridVch_list.OptionsView.ShowFooter = true;
            gridVch_list.FooterPanelHeight = 26;
            gridVch_list.CustomDrawFooter += GridVch_list_CustomDrawFooter;
            gridVch_list.CustomDrawFooterCell += gridView1_CustomDrawFooterCell;
            gridVch_list.CustomDrawRowIndicator += gridView1_CustomDrawRowIndicator;
            #endregion
            // Refresh requests from the filter control are routed to
            // EbFilterCtrl1_RefresfDataHanleEvent.
            ebFilterCtrl1.RefresfDataHanleEvent += new EBFilterCtrl.RefresfDataHanle(EbFilterCtrl1_RefresfDataHanleEvent);

            GridViewSelItemHelper.setCopy(gridControl1, gridVch_list);
            this.FormBorderStyle = FormBorderStyle.None;

            // Each handler is removed before it is added, so running this again still leaves
            // exactly one KeyUp subscription per paging box.
            tsTxtCurrentPage.KeyUp -= TsTxtCurrentPage_KeyUp;
            tsTxtCurrentPage.KeyUp += TsTxtCurrentPage_KeyUp;
            tsTxtPageRows.KeyUp -= TsTxtPageRows_KeyUp;
            tsTxtPageRows.KeyUp += TsTxtPageRows_KeyUp;
            _checkIds = new List<string>();
            // These PubFuncYH members are static, so resetting them here clears the sort state
            // seen by every form that uses PubFuncYH, not just this one.
            PubFuncYH.statesLocker = new object();
            PubFuncYH.SortFilterString = "";
            PubFuncYH.SortFildKey = "";
            PubFuncYH.SortList = new List<DevExpress.XtraGrid.Columns.GridColumn>();
            toolStripSelectCount.Visible = true;
            tslblTotalRows.Visible = true;

            tableLayoutPanel1.AutoScroll = true;

            // Panel1 is kept to at least 35% of the primary screen height, and the splitter sits
            // at 65% plus 20 px. On a 1080 px screen that gives a MinSize of 378 and a
            // SplitterPosition of 702 + 20 = 722. Convert.ToInt16 rounds the products.
            splitContainerControl1.Panel1.MinSize = Convert.ToInt16(Screen.PrimaryScreen.Bounds.Height * 0.35); //总屏高度的0.35;
            splitContainerControl1.SplitterPosition = Convert.ToInt16(Screen.PrimaryScreen.Bounds.Height * 0.65) + 20;
            splitContainerControl1.Collapsed = false;
            Control.CheckForIllegalCrossThreadCalls = false;
            lockTrade.Visible = false;
            unlockTrade.Visible = false;
            // Runs last, after the grid and controls exist, and stores the switch object for later
            // checks.
            _sysyemSwitches = GetSysSwitches();
        }

        /// <summary>
        /// Every time the grid builds a filter editor, this hooks it so its value editors can be
        /// swapped per field.
        /// </summary>
        private void GridView1_FilterEditorCreated(object sender, DevExpress.XtraGrid.Views.Base.FilterControlEventArgs e) {
            e.FilterControl.BeforeShowValueEditor += new DevExpress.XtraEditors.Filtering.ShowValueEditorEventHandler(FilterControl_BeforeShowValueEditor);
        }
        private void FilterControl_BeforeShowValueEditor(object sender, DevExpress.XtraEditors.Filtering.ShowValueEditorEventArgs e) {
            // Only conditions on the "payment" field get a custom editor. Other fields keep the
            // default editor.
            if (e.CurrentNode.FirstOperand.PropertyName != "payment")
                return;
            // A calc edit with the standard "c" currency mask replaces the plain text editor for
            // payment values in the filter builder.
            RepositoryItemTextEdit repository = new RepositoryItemCalcEdit();
            repository.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            repository.Mask.EditMask = "c";
            e.CustomRepositoryItem = repository;
        }

        private void GridVch_list_RowStyle(object sender, DevExpress.XtraGrid.Views.Grid.RowStyleEventArgs e) {
            if (e.RowHandle == gridVch_list.FocusedRowHandle) {
                e.Appearance.BackColor = Color.Khaki;
            }
        }

        /// <summary>
        /// Cell painter used by the full constructor. It colours payments and refund states,
        /// highlights the focused row, and draws label icons.
        /// </summary>
        private void GridVchListOnCustomDrawCell(object sender, RowCellCustomDrawEventArgs e) {
            // Rows with no backing DataRow are skipped, so the column lookups below never index a
            // null row.
            if (gridVch_list.GetDataRow(e.RowHandle) == null) return;
            // A payment whose text contains "-" (a negative amount) is drawn in bold red.
            if (e.Column.FieldName == "payment") {
                if (gridVch_list.GetDataRow(e.RowHandle)["payment"] != null && gridVch_list.GetDataRow(e.RowHandle)["payment"].ToString().Contains("-")) {
                    e.Appearance.ForeColor = Color.Red;
                    e.Appearance.FontStyleDelta = FontStyle.Bold;
                }
            }
            // The focused row is painted khaki in every column except the label column, which
            // stays transparent so its icon background shows through.
            if (e.RowHandle == gridVch_list.FocusedRowHandle && e.Column.FieldName != "lablecolumn") {
                e.Appearance.BackColor = Color.Khaki;
            }
            if (e.RowHandle == gridVch_list.FocusedRowHandle && e.Column.FieldName == "lablecolumn") {
                e.Appearance.BackColor = Color.Transparent;
            }
            // The label text is turned into an icon file name by GetPicName and, when that file
            // exists under SelectFieldInfo, the image is drawn 3 px in from the cell corner. The
            // fore colour is made transparent so the text does not show over the icon.
            if (e.Column.FieldName == "lablecolumn") {
                string labelTxt = e.DisplayText;
                string picNmae = string.Empty;
                if (String.IsNullOrEmpty(labelTxt)) return;
                picNmae = GetPicName(labelTxt);
                if (picNmae != "0000000000000") {
                    string _imagesFolder = PubFuncYH.StartupPath + @"\SelectFieldInfo\" + picNmae + ".png";
                    if (File.Exists(_imagesFolder)) {
                        e.Appearance.ForeColor = Color.Transparent;
                        // The image is loaded from disk on every paint of the cell and disposed
                        // right after drawing, so no file handle stays open.
                        using (System.Drawing.Image image = System.Drawing.Image.FromFile(_imagesFolder)) {
                            e.Cache.DrawImage(image, new Point(e.Bounds.X + 3, e.Bounds.Y + 3));
                        }
                    }

                }


            }
            //判断退款状态字段
            string columnRefundStatus = "refundStatus";
            // Refund states map to colours: refundRefuse and refundFinish are bold red, refundPart
            // is bold DodgerBlue, refunding is bold ForestGreen. Any other value keeps the default
            // look.
            if (e.Column.FieldName == columnRefundStatus) {
                if (gridVch_list.GetDataRow(e.RowHandle)[columnRefundStatus] != null && gridVch_list.GetDataRow(e.RowHandle)[columnRefundStatus].ToString() == "refundNot") {

                }
                if (gridVch_list.GetDataRow(e.RowHandle)[columnRefundStatus] != null && gridVch_list.GetDataRow(e.RowHandle)[columnRefundStatus].ToString() == "refundRefuse") {
                    e.Appearance.ForeColor = Color.Red;
                    e.Appearance.FontStyleDelta = FontStyle.Bold;
                }

                if (gridVch_list.GetDataRow(e.RowHandle)[columnRefundStatus] != null && gridVch_list.GetDataRow(e.RowHandle)[columnRefundStatus].ToString() == "refundFinish") {
                    e.Appearance.ForeColor = Color.Red;
                    e.Appearance.FontStyleDelta = FontStyle.Bold;
                }

                if (gridVch_list.GetDataRow(e.RowHandle)[columnRefundStatus] != null && gridVch_list.GetDataRow(e.RowHandle)[columnRefundStatus].ToString() == "refundPart") {
                    e.Appearance.ForeColor = Color.DodgerBlue;
                    e.Appearance.FontStyleDelta = FontStyle.Bold;
                }

                if (gridVch_list.GetDataRow(e.RowHandle)[columnRefundStatus] != null && gridVch_list.GetDataRow(e.RowHandle)[columnRefundStatus].ToString() == "refunding") {
                    e.Appearance.ForeColor = Color.ForestGreen;
                    e.Appearance.FontStyleDelta = FontStyle.Bold;
                }
            }


        }

        /// <summary>
        /// 【页面右侧分单标记图片排列】获取图片名称
        /// </summary>
        /// <param name="txtVal"></param>
        /// <returns></returns>
        private string GetPicName(string txtVal) {
            // Builds a 19-character icon name. There are 13 flag digits, one per keyword, in a
            // fixed order starting with refund and exchange, set to "1" when the text contains the
            // keyword. They are followed by a 6-character suffix. For text containing "退款" and
            // "拒收" the result is "1000000000000" + "210000" = "1000000000000210000". The digit
            // order must match the image file names under SelectFieldInfo.
            string picNmae = string.Empty;
            if (txtVal.Contains("退款")) {
                picNmae = picNmae + "1";
            } else {
                picNmae = picNmae + "0";
            }
            if (txtVal.Contains("换货")) {
                picNmae = picNmae + "1";
            } else {
                picNmae = picNmae + "0";
            }
            if (txtVal.Contains("存量缺")) {
                picNmae = picNmae + "1";
            } else {
                picNmae = picNmae + "0";
            }
            if (txtVal.Contains("挂起")) {
                picNmae = picNmae + "1";
            } else {
                picNmae = picNmae + "0";
            }
            if (txtVal.Contains("关闭")) {
                picNmae = picNmae + "1";
            } else {
                picNmae = picNmae + "0";
            }
            if (txtVal.Contains("提前预警")) {
                picNmae = picNmae + "1";
            } else {
                picNmae = picNmae + "0";
            }
            if (txtVal.Contains("超时预警")) {
                picNmae = picNmae + "1";
            } else {
                picNmae = picNmae + "0";
            }
            if (txtVal.Contains("菜鸟仓订单")) {
                picNmae = picNmae + "1";
            } else {
                picNmae = picNmae + "0";
            }
            if (txtVal.Contains("有备注")) {
                picNmae = picNmae + "1";
            } else {
                picNmae = picNmae + "0";
            }
            if (txtVal.Contains("已合并")) {
                picNmae = picNmae + "1";
            } else {
                picNmae = picNmae + "0";
            }
            if (txtVal.Contains("已拆单")) {
                picNmae = picNmae + "1";
            } else {
                picNmae = picNmae + "0";
            }
            if (txtVal.Contains("京东仓订单")) {
                picNmae = picNmae + "1";
            } else {
                picNmae = picNmae + "0";
            }
            //增加待付款标识图片
            if (txtVal.Contains("存在待付")) {
                picNmae = picNmae + "1";
            } else {
                picNmae = picNmae + "0";
            }
            // The suffix always starts with "2". Then "10" or "11" is added for the two rejection
            // markers, with "拒收" winning when both are present, and "00" when neither is.
            string forder = "2";
            if (txtVal.Contains("拒收")) {
                forder = forder + "10";
            } else if (txtVal.Contains("拒退")) {
                forder = forder + "11";
            } else {
                forder = forder + "00";
            }
            // Three fixed zeros end the suffix, so it is always six characters long.
            forder = forder + "000";
            picNmae = picNmae + forder;
            return picNmae;


        }

        /// <summary>
        /// 【页面右侧分单标记】从文本框获取筛选文字
        /// </summary>
        /// <param name="txtVal"></param>
        /// <returns></returns>
        private string SortLabelName(string txtVal) {
            // Collects the first eight label keywords found in the text, in a fixed order, each
            // followed by a comma. For example, text containing "退款" and "挂起" returns "退款,挂起,".
            // Text with none of them returns an empty string.
            string strSortLabelname = string.Empty;
            if (txtVal.Contains("退款")) {
                strSortLabelname = strSortLabelname + "退款,";
            } else {
                // The string is never null here, so each else branch leaves it unchanged.
                strSortLabelname = strSortLabelname ?? "";
            }
            if (txtVal.Contains("换货")) {
                strSortLabelname = strSortLabelname + "换货,";
            } else {
                strSortLabelname = strSortLabelname ?? "";
            }
            if (txtVal.Contains("存量缺")) {
                strSortLabelname = strSortLabelname + "存量缺,";
            } else {
                strSortLabelname = strSortLabelname ?? "";
            }
            if (txtVal.Contains("挂起")) {
                strSortLabelname = strSortLabelname + "挂起,";
            } else {
                strSortLabelname = strSortLabelname ?? "";
            }
            if (txtVal.Contains("关闭")) {
                strSortLabelname = strSortLabelname + "关闭,";
            } else {
                strSortLabelname = strSortLabelname ?? "";
            }
            if (txtVal.Contains("提前预警")) {
                strSortLabelname = strSortLabelname + "提前预警,";
            } else {
                strSortLabelname = strSortLabelname ?? "";
            }
            if (txtVal.Contains("超时预警")) {
                strSortLabelname = strSortLabelname + "超时预警,";
            } else {
                strSortLabelname = strSortLabelname ?? "";
            }
            if (txtVal.Contains("菜鸟仓订单")) {
                strSortLabelname = strSortLabelname + "菜鸟仓订单,";
            } else {
                strSortLabelname = strSortLabelname ?? "";
            }
            // The result keeps its trailing comma, so callers that split on commas will see one
            // empty last entry.
            return strSortLabelname;
        }

        /// <summary>
        /// 获取开关量
        /// </summary>
        /// <returns></returns>
        private SysyemSwitch GetSysSwitches() {
            // Fills a SysyemSwitch by reflection. For each key from ConstClass.GetSysSwitchDic,
            // the property with exactly that name gets the switch value. Properties with no
            // matching key keep their defaults.
            SysyemSwitch _sysyemSwitches = new SysyemSwitch();
            Dictionary<string, string> dicSwitchs = new Dictionary<string, string>();
            dicSwitchs = ConstClass.GetSysSwitchDic();

            // Each key triggers its own PubFuncYH.GetSysSwitch call, so the number of lookups
            // equals the number of dictionary entries.
            foreach (string onekey in dicSwitchs.Keys) {
                string retval = PubFuncYH.GetSysSwitch(dicSwitchs[onekey], onekey);
                Type classType = _sysyemSwitches.GetType();
                PropertyInfo[] pros = classType.GetProperties();
                foreach (PropertyInfo pro in pros) {
                    string proname = pro.Name;
                    if (proname == onekey) {
                        // A response whose text contains "200" is parsed as a ResultMsg and its
                        // data is turned into a bool. Any other response sets the property to
                        // false, so a failed lookup switches the feature off.
                        if (retval.Contains("200")) {
                            ResultMsg resmsg = JsonConvert.DeserializeObject<ResultMsg>(retval);
                            pro.SetValue(_sysyemSwitches, resmsg.data.ConvertToBoolean());
                        } else {
                            pro.SetValue(_sysyemSwitches, false);
                        }
                    }
                }
            }
            // Copies two switches into static members of TradeLockAndUnLock. This makes the lock
            // and MQ-audit settings global, and the last form constructed decides them.
            TradeLockAndUnLock.isLockFun = _sysyemSwitches.TradeOrderAuth;
            TradeLockAndUnLock.isMQAudit = _sysyemSwitches.isAuditByMQ;
            return _sysyemSwitches;
        }

        /// <summary>
        /// Lighter constructor. It has no localization or switch lookup, drops the grid's popup and
        /// context menus, and turns on multi-row selection. It hides the selection count and total
        /// row labels and uses a single-choice "selcol" column.
        /// </summary>
        public FrmMain(enumCardType cardType) {
            InitializeComponent();
            this._loadingShow = new Loading(this);
            DataTable dt = new DataTable();
            this.InsertIds = new List<string>();
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            #region
            // Removing the popup handler and clearing ContextMenuStrip leaves this grid with no
            // right-click menu.
            gridVch_list.PopupMenuShowing -= new DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventHandler(this.gridVch_list_PopupMenuShowing);
            gridControl1.ContextMenuStrip = null;
            gridVch_list.OptionsView.ColumnAutoWidth = false;
            gridVch_list.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.Default;
            gridVch_list.IndicatorWidth = 40;
            gridVch_list.OptionsView.ShowFooter = false;
            gridVch_list.RowHeight = 26;
            gridVch_list.MouseDown += GridVch_list_MouseDown;
            gridVch_list.MouseMove += GridVch_list_MouseMove;
            gridVch_list.MouseUp += GridVch_list_MouseUp;
            gridVch_list.KeyDown += new KeyEventHandler(GridVch_list_KeyDown);
            gridVch_list.KeyUp += new KeyEventHandler(GridVch_list_KeyUp);
            gridVch_list.CustomDrawCell += new RowCellCustomDrawEventHandler(this.GridVch_list_CustomDrawCell);
            gridVch_list.CalcRowHeight += new RowHeightEventHandler(gridVch_list_CalcRowHeight);
            gridVch_list.FocusedRowChanged += GridVch_list_FocusedRowChanged;
            gridVch_list.CellValueChanging += GridVch_list_CellValueChanging;
            gridVch_list.CustomDrawRowIndicator += gridView1_CustomDrawRowIndicator;
            #endregion
            _checkIds = new List<string>();
            this.FormBorderStyle = FormBorderStyle.None;

            tsTxtCurrentPage.KeyUp -= TsTxtCurrentPage_KeyUp;
            tsTxtCurrentPage.KeyUp += TsTxtCurrentPage_KeyUp;
            tsTxtPageRows.KeyUp -= TsTxtPageRows_KeyUp;
            tsTxtPageRows.KeyUp += TsTxtPageRows_KeyUp;
            // The same static PubFuncYH reset as in the full constructor, so opening this form
            // also clears shared sort state.
            PubFuncYH.statesLocker = new object();
            PubFuncYH.SortFilterString = "";
            PubFuncYH.SortFildKey = "";
            PubFuncYH.SortList = new List<DevExpress.XtraGrid.Columns.GridColumn>();



            tableLayoutPanel1.AutoScroll = true;

            // Here Panel1 keeps at least 45% of the screen height and the splitter sits at exactly
            // 65%. On a 1080 px screen that gives 486 and 702.
            splitContainerControl1.Panel1.MinSize = Convert.ToInt16(Screen.PrimaryScreen.Bounds.Height * 0.45); //总屏高度的0.45;
            splitContainerControl1.SplitterPosition = Convert.ToInt16(Screen.PrimaryScreen.Bounds.Height * 0.65);
            splitContainerControl1.Collapsed = false;
            this._enValue = TradeEnum.订单;
            this.enumCardType = cardType;
            // The enum values are assigned before this call, which suggests InitRefTradeTableBody
            // reads them while building the body.
            InitRefTradeTableBody();
            layoutControlItem2.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
            toolStripSelectCount.Visible = false;
            tslblTotalRows.Visible = false;
            this.MinimizeBox = false;

            this.WindowState = FormWindowState.Maximized;

            // Whole rows are selected, and several can be selected at once, independent of the
            // single "selcol" tick.
            gridVch_list.OptionsSelection.MultiSelect = true;
            gridVch_list.OptionsSelection.MultiSelectMode = GridMultiSelectMode.RowSelect;

            Control.CheckForIllegalCrossThreadCalls = false;
            ebFilterCtrl1.RefresfDataHanleEvent += new EBFilterCtrl.RefresfDataHanle(EbFilterCtrl1_RefresfDataHanleEvent);

        }
        /// <summary>
        /// Painter used by the lighter constructor. It draws only label icons, placed at the cell's
        /// top-left corner, and applies no row or status colouring.
        /// </summary>
        private void GridVch_list_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e) {
            // Icons are drawn only on the audit and wait-deliver pages. Here the file is opened
            // only when it exists, so a missing image is skipped.
            if (e.Column.FieldName == "lablecolumn" && (this.enumCardType == enumCardType.AuditPage || this.enumCardType == enumCardType.WaitDeliverPage)) {
                string labelTxt = e.DisplayText;
                string picNmae = string.Empty;
                if (String.IsNullOrEmpty(labelTxt)) return;
                picNmae = GetPicName(labelTxt);
                if (picNmae != "0000000000000") {
                    string _imagesFolder = PubFuncYH.StartupPath + @"\SelectFieldInfo\" + picNmae + ".png";
                    if (File.Exists(_imagesFolder)) {
                        e.Appearance.ForeColor = Color.Transparent;
                        using (System.Drawing.Image image = System.Drawing.Image.FromFile(_imagesFolder)) {
                            e.Cache.DrawImage(image, e.Bounds.Location);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps "selcol" single-choice. When any row's tick is edited, that row gets "1" and every
        /// other data row gets "0". With three rows and an edit on row 1, rows 0 and 2 become "0".
        /// </summary>
        private void GridVch_list_CellValueChanging(object sender, CellValueChangedEventArgs e) {
            if (e.Column.FieldName != "selcol")
                return;
            // Row handles 0 to DataRowCount - 1 are the data rows in view order, so the loop
            // visits each visible data row once.
            for (int i = 0; i < gridVch_list.DataRowCount; i++) {
                if (i != e.RowHandle) {
                    this.gridVch_list.GetDataRow(i)["selcol"] = "0";
                } else {
                    this.gridVch_list.GetDataRow(i)["selcol"] = "1";
                    // The editor is closed and the row committed at once, so the tick is stored
                    // before focus moves. The new-item row is left alone, so no empty row gets
                    // committed.
                    if (!this.gridVch_list.IsNewItemRow(this.gridVch_list.FocusedRowHandle)) {
                        this.gridVch_list.CloseEditor();
                        this.gridVch_list.UpdateCurrentRow();
                    }
                }
            }
        }
        /// <summary>
        /// This has the same single-choice effect, but follows the focused row instead
        /// of an edited cell.
        /// </summary>
        private void setCheckBox() {
            // No editor is closed here. If the focused handle is negative (a group or new-item
            // row), no index matches and every row ends up with "0".
            for (int i = 0; i < gridVch_list.DataRowCount; i++) {
                if (i != gridVch_list.FocusedRowHandle) {
                    this.gridVch_list.GetDataRow(i)["selcol"] = "0";
                } else {
                    this.gridVch_list.GetDataRow(i)["selcol"] = "1";
                }
            }
        }
        /// <summary>
        /// Builds the detail control under the list. Column definitions come from local XML when
        /// both cached tables have rows. Otherwise they are fetched from the server and written
        /// back to the cache. A fixed operations table from ConfigFiles is then added.
        /// </summary>
        private void InitTableBody() {
            DataSet ds_Body = new DataSet();
            List<string> selectList = ConstClass.GetBodyList(this._enValue, this.enumCardType);
            DataTable dt = new DataTable();
            DataTable dt_pro = new DataTable();
            #region
            // Cache file names join the table name, the bill number for the card type, and the
            // card type name. Each card type therefore keeps its own column layout.
            dt = CardFormFunc.ReadXml("ec_tradeorder_body_page_base_data" + ConstClass.GetVoucherBillnum(this.enumCardType) + this.enumCardType.ToString(), @"\SelectFieldInfo\");
            dt_pro = CardFormFunc.ReadXml("ec_tradeorder_body_page_promotion_data" + ConstClass.GetVoucherBillnum(this.enumCardType) + this.enumCardType.ToString(), @"\SelectFieldInfo\");
            // If either cached table is empty, both are fetched again, so the two tables always
            // come from the same server response.
            if (dt.Rows.Count == 0 || dt_pro.Rows.Count == 0) {
                List<string> filter = new List<string>() { "ec_tradeorder_body_page_base_data", "ec_tradeorder_body_page_promotion_data" };
                // The server view JSON is split into the base and promotion tables. Each one is
                // renamed in place to its suffixed name and saved, so ds_Body carries the same
                // table names as the cached path.
                string retuenData = PubFuncYH.OmsGetViewRetrunJson(ConstClass.GetVoucherBillnum(this.enumCardType));
                SetColData jsonData = new SetColData(retuenData);
                ds_Body = jsonData.GetBodyCloSet(filter);
                foreach (string name in filter) {
                    dt = ds_Body.Tables[name];
                    dt.TableName = name + ConstClass.GetVoucherBillnum(this.enumCardType) + this.enumCardType.ToString();
                    CardFormFunc.WriteXml(name + ConstClass.GetVoucherBillnum(this.enumCardType) + this.enumCardType.ToString(), @"\SelectFieldInfo\", dt);
                }
            } else {
                // The cached tables are copied because a DataTable can belong to only one DataSet.
                // A copy has no owner and can be added here.
                ds_Body.Tables.Add(dt.Copy());
                ds_Body.Tables.Add(dt_pro.Copy());
            }
            #endregion
            // The operations table is added after the other two under a fixed name, with no card
            // type suffix.
            dt = CardFormFunc.ReadXml("ec_tradeorder_body_page_operation_data", @"\ConfigFiles\");
            dt.TableName = "ec_tradeorder_body_page_operation_data";
            ds_Body.Tables.Add(dt);
            // XtraOrderBase receives the three tables, the order type, the selected body fields
            // and the card type. Its tab and memo events are then wired back to this form.
            this._uOrderBase = new XtraOrderBase(ds_Body, this._enValue, selectList, this.enumCardType);
            this._uOrderBase.tab_click_event += new OrderBase.XtraOrderBase.tab_click(Tab_Click);
            this._uOrderBase.tab_SelectedPageChanged_event += Tab_SelectedPageChanged;
            this._uOrderBase.memo_changed_event += _uOrderBase_memo_changed_event;
            this._uOrderBase.Dock = DockStyle.Fill;
            this._uOrderBase.Visible = true;
            // The panel is cleared first, so calling this again replaces the old detail control
            // instead of stacking a second one.
            this.panelControl2.Controls.Clear();
            this.panelControl2.Controls.Add(this._uOrderBase);
        }

        private void _uOrderBase_memo_changed_event(object sender, EventArgs e, string sellerMemo, string buyerMsg) {
            // The memo is applied to the focused row handle, so it must be read while that row is
            // still focused.
            updateSellerMemoAndBuyerMsg(gridVch_list.FocusedRowHandle, sellerMemo, buyerMsg);
        }

        /// <summary>
        /// Tab 5 acts as a command rather than a page. Selecting it jumps back to the last real tab
        /// and opens the column setup. Tab 1 refreshes base info each time it is shown.
        /// </summary>
        private void Tab_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e) {
            if (((DevExpress.XtraTab.XtraTabControl)sender).SelectedTabPageIndex == 5) {
                ((DevExpress.XtraTab.XtraTabControl)sender).SelectedTabPageIndex = this._tabIndex;
                this.OrderColSet();
            }
            if (((DevExpress.XtraTab.XtraTabControl)sender).SelectedTabPageIndex == 1)
            {
                this.RefreshBaseInfo();
            }
            // The index is read after any redirect, so _tabIndex keeps the restored tab and never
            // 5. The next tab 5 selection can then return to it.
            this._tabIndex = ((DevExpress.XtraTab.XtraTabControl)sender).SelectedTabPageIndex;
        }

        /// <summary>
        /// Same tab 5 and tab 1 handling as on page change, but for clicks. It does not update
        /// _tabIndex, so only page changes move the remembered tab.
        /// </summary>
        private void Tab_Click(object sender, EventArgs e) {
            if (((DevExpress.XtraTab.XtraTabControl)sender).SelectedTabPageIndex == 5)  //另存列
            {
                ((DevExpress.XtraTab.XtraTabControl)sender).SelectedTabPageIndex = this._tabIndex;
                this.OrderColSet();
            }
            if (((DevExpress.XtraTab.XtraTabControl)sender).SelectedTabPageIndex == 1) {
                this.RefreshBaseInfo();
            }
        }
    }
}
