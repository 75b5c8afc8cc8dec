/*
 * Shows and edits one order voucher inside the EBControl, set up by whichever constructor is used:
 * a new order for a trade code with the address-parsing panel, a new order prefilled from head and
 * body tables handed in by the caller, or an existing voucher opened by card type and id. Each of
 * those three constructors subscribes to the control's stock event, so a body row whose warehouse
 * or item changes is sent to PubFuncYH.GetCurrentStock and its quantity columns are refilled.
 * setBtnVisible enables buttons from PubFuncYH.authCodeList. The reference-trade button opens a
 * FrmMain picker, and its OK event rebuilds the chosen trade's head and filtered detail and raises
 * EventTradeRefTradeDataHandle.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraLayout;
using DevExpress.XtraSplashScreen;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.Portal.Model;
using SelsaRo.U8.OrderCenter.ReturnJsonResult;
using Enum = SelsaRo.U8.OrderCenter.CommonCls.Enum;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmVoucher : DevExpress.XtraEditors.XtraForm
    {
        public string Action { get; set; }
        /// <summary>
        /// Head rows of the voucher; only the reference-trade constructor assigns them here, and
        /// setBtnVisible reads sys_Status from the first row.
        /// </summary>
        DataTable dtHeadData;
        DataTable dtBodyData;
        DataTable dtHeadTemplate;
        DataTable dtBodyTemplate;
        DataTable dtTemplateSummary;
        DataTable dtModelHeadTemplate;
        DataTable dtModelBodyTemplate;
        object _postResult;
        string strTmp;
        string _biinum;
        /// <summary>
        /// Bill key for the card: "ec_tradeorder_add" in both add constructors, otherwise derived
        /// from the card type by ConstClass.GetVoucherBillnum.
        /// </summary>
        string _autoid;
        private string _jsonTemplate;

        /// <summary>
        /// Set to "addref" only by the constructor that receives prefilled head and body tables.
        /// </summary>
        private string isRefTrade;

        public string VoucherUtfs { get; set; }
        SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper _helper;
        public string PageName { get; set; }
        public string ParentName { get; set; }
        /// <summary>
        /// Card type fixed by every constructor; both add constructors use Trade.
        /// </summary>
        SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType _cardType;
        private Boolean _bHasAuth;
        private string _dataJson;
        /// <summary>
        /// True in both add constructors and false when opening an existing voucher; setBtnVisible
        /// branches on the value passed from it.
        /// </summary>
        public bool bAdd { get; set; }
        private bool _bclosed = false;

        private double sNum;
        private double sPrice;
        private double sDiscountFee;
        private double sAdjustFee;
        private double sPostFee;
        private double sTotalFee;
        private double fStorageDiscountMoney;
        private double sPayment;
        private double sOrderTaxFee;

        private Dictionary<string, bool> suitGoodSkuCodeDic = new Dictionary<string, bool>();
        /// <summary>
        /// Shared buffer passed by ref to every SetBodyValue_NoTriggerStock call, so it holds
        /// whatever text the last such call wrote.
        /// </summary>
        private string errInfo = "";
        private string m_autoid = "";
        private string _oriUrl = "";

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraBars.Ribbon.RibbonControl EB_RibbonControl;
        private DevExpress.XtraBars.Ribbon.RibbonPage ribbonPage1;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup EB_RibbonPageGroup1;
        private DevExpress.XtraBars.BarButtonItem btn_Add;
        private DevExpress.XtraBars.BarButtonItem btn_Modify;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraBars.BarButtonItem btn_del;
        private DevExpress.XtraBars.BarButtonItem btn_Save;
        private DevExpress.XtraBars.BarButtonGroup barButtonGroup1;
        private DevExpress.XtraBars.BarButtonItem btn_First;
        private DevExpress.XtraBars.BarButtonItem barButtonItem3;
        private DevExpress.XtraBars.BarCheckItem barCheckItem1;
        private DevExpress.XtraBars.BarButtonItem btn_Previous;
        private DevExpress.XtraBars.BarButtonItem btn_Next;
        private DevExpress.XtraBars.BarButtonItem btn_Last;
        private DevExpress.XtraBars.BarButtonItem btn_AddLine;
        private DevExpress.XtraBars.BarButtonItem btn_DelLine;
        private DevExpress.XtraBars.BarButtonItem btn_InsertLine;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup2;
        private System.Windows.Forms.Panel EBPanel;
        private SelsaRo.U8.OrderCenter.VoucherControl.EBControl EBCtrl;
        private DevExpress.XtraBars.BarButtonItem btn_GetAvaQty;
        private DevExpress.XtraBars.BarButtonItem btn_ColSet;
        private DevExpress.XtraBars.BarButtonItem btn_Exit;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup1;
        private DevExpress.XtraBars.BarButtonItem btn_RefTrade;
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.LayoutControl layoutControl2;
        private DevExpress.XtraLayout.LayoutControlGroup HeadGroupRoot;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemHeadCmb;
        private DevExpress.XtraEditors.SimpleButton btnTiQuInfo;
        private DevExpress.XtraEditors.TextEdit textEdit1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;

        #region 钩子函数注册

        public event SaveJson eventSaveJson;
        public event SaveColRefresfVoucher EventSaveColRefresfVoucher;

        /// <summary>
        /// Raised with the rebuilt head and filtered body after a trade is picked in the reference
        /// dialog; with no subscriber the result is dropped.
        /// </summary>
        public event TradeRefTradeDataHandle EventTradeRefTradeDataHandle;
        public string CTradeCode { get; set; }

        #endregion

        /// <summary>
        /// Sets only the card type and toolbar, so no voucher is loaded and stock refresh is not
        /// wired.
        /// </summary>
        public FrmVoucher()
        {
            InitializeComponent();
            _cardType = Enum.enumCardType.Trade;
            EB_RibbonControl.ToolbarLocation = DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Hidden;
        }

        /// <summary>
        /// Add mode for a trade code. setBtnVisible runs with bAdd true, so only the
        /// available-quantity and column-setting buttons are decided. The stock handler is attached
        /// after ShowVoucherAdd, so stock events raised while the voucher loads are not handled by
        /// this form.
        /// </summary>
        public FrmVoucher(string tradeCode)
        {
            try
            {
                InitializeComponent();
                btn_RefTrade.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                bAdd = true;
                CTradeCode = tradeCode;
                _biinum = "ec_tradeorder_add";
                _cardType = Enum.enumCardType.Trade;
                EB_RibbonControl.ToolbarLocation = DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Hidden;
                setBtnVisible(bAdd);
                EBCtrl.Dock = DockStyle.Fill;
                EBCtrl.isAddFrm = "yes";
                ShowVoucherAdd();
                intiTiQu();
                EBCtrl.eventStockRershHandle += EBCtrl_eventStockRershHandle;
            }
            catch (Exception err)
            {
                // The caller receives a plain Exception carrying only the original message.
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// Add mode prefilled from the caller's tables. The stock handler is attached before
        /// ShowVoucherAddRefTrade so refreshes raised during loading are handled. The edit buttons
        /// are shown directly and setBtnVisible is not called.
        /// </summary>
        public FrmVoucher(string tradeCode, DataTable dtHead, DataTable dtBody)
        {
            try
            {
                InitializeComponent();

                EBCtrl.eventStockRershHandle += EBCtrl_eventStockRershHandle;

                btn_DelLine.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                btn_Save.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                btn_AddLine.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;

                btn_RefTrade.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;

                bAdd = true;
                isRefTrade = "addref";
                CTradeCode = tradeCode;
                dtHeadData = dtHead;
                dtBodyData = dtBody;
                _biinum = "ec_tradeorder_add";
                _cardType = Enum.enumCardType.Trade;
                EB_RibbonControl.ToolbarLocation = DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Hidden;
                ShowVoucherAddRefTrade();
                DeleteTiQu();
            }
            catch (Exception err)
            {
                // Message and stack trace are joined into the new exception's text.
                throw new Exception(err.Message + ";\r\n" + err.StackTrace);
            }
        }

        /// <summary>
        /// Only acts when the outer table layout has more than one row; the parse panel is disposed
        /// and the voucher item is moved to row 0 spanning two rows to take its space.
        /// </summary>
        private void DeleteTiQu()
        {
            //订单添加发货，隐藏地址解析选项
            if (this.layoutControlGroup1.OptionsTableLayoutGroup.RowDefinitions.Count > 1)
            {
                layoutControl2.Dispose();
                layoutControlItem1.OptionsTableLayoutItem.RowIndex = 0;
                layoutControlItem1.OptionsTableLayoutItem.RowSpan = 2;
            }
        }

        /// <summary>
        /// The handler is attached before SelectedIndex is set to 0, so the initial selection
        /// already runs it and shows the first format prompt; DisableTextEditor limits the combo to
        /// the three listed entries.
        /// </summary>
        private void intiTiQu()
        {
            comboBoxEdit1.Properties.Items.Add("地址解析格式1");
            comboBoxEdit1.Properties.Items.Add("地址解析格式2");
            comboBoxEdit1.Properties.Items.Add("地址解析格式3");
            comboBoxEdit1.SelectedIndexChanged += ComboBoxEdit1_SelectedIndexChanged;
            comboBoxEdit1.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            comboBoxEdit1.SelectedIndex = 0;

        }

        /// <summary>
        /// Clears typed text on every format switch. Indexes 0, 1 and 2 map to the three prompts;
        /// any other index keeps the previous prompt.
        /// </summary>
        private void ComboBoxEdit1_SelectedIndexChanged(object sender, EventArgs e)
        {
            textEdit1.Text = string.Empty;
            if (comboBoxEdit1.SelectedIndex == 0)
            {
                SetWatermark(textEdit1, "---格式:XXX省XXX市XXX县/区XXX镇XXX (例:北京市某区某路1号)----");
            }
            else if (comboBoxEdit1.SelectedIndex == 1)
            {
                SetWatermark(textEdit1, "---格式:姓名,手机号,电话,XXX省XXX市XXX县/区XXX镇XXX,邮编(例:张三,13800000000,010-00000000,北京市某区某路1号,100000)----");
            }
            else if (comboBoxEdit1.SelectedIndex == 2)
            {
                SetWatermark(textEdit1, "---格式:收货人:姓名 地址:XXX省XXX市XXX县/区XXX镇XXX,手机号码:号码(例:收货人:张三 地址:北京市某区某路1号 手机号:13800000000)----");
            }

        }

        private void SetWatermark(TextEdit textEdit, string watermark)
        {
            textEdit.Properties.NullValuePromptShowForEmptyValue = true; // 开启水印功能
            textEdit.Properties.NullValuePrompt = watermark; // 设置水印文本
        }

        /// <summary>
        /// Leaves NullValuePromptShowForEmptyValue on and blanks only the prompt text.
        /// </summary>
        private void ClearWatermark(TextEdit textEdit)
        {
            if (textEdit.Properties.NullValuePromptShowForEmptyValue)
                textEdit.Properties.NullValuePrompt = string.Empty;
        }

        /// <summary>
        /// Reacts only to changes of cWhCode or citemID. Both values must be non-empty and not the
        /// string "false" before a query is sent; e.g. choosing a warehouse on a row that has no
        /// item yet returns here.
        /// </summary>
        private void EBCtrl_eventStockRershHandle(int row, string fieldname, object value)
        {
            if (fieldname == "cWhCode" || fieldname == "citemID")
            {
                string whid = EBCtrl.GetBodyDataTableValue(row, "cWhCode");
                if (string.IsNullOrEmpty(whid) || whid == "false")
                {
                    return;
                }

                string itemId = EBCtrl.GetBodyDataTableValue(row, "citemID");
                if (string.IsNullOrEmpty(itemId) || itemId == "false")
                {
                    return;
                }

                List<StockModel> stockList = new List<StockModel>();
                stockList = GetStockModel(row, fieldname, value);
                if (stockList != null && stockList.Count > 0)
                {
                    string jsonString = JsonConvert.SerializeObject(stockList);
                    // The service gets a JSON array with one StockModel; the second argument is
                    // passed as null.
                    string result = PubFuncYH.GetCurrentStock(jsonString, null);
                    // Success is detected by the raw response text containing "200", not by a
                    // parsed status field.
                    if (result.Contains("200"))
                    {
                        ResultMsg resultMsg = JsonConvert.DeserializeObject<ResultMsg>(result);
                        // The message is only parsed when it contains both "id" and "citemId",
                        // i.e. when it looks like a list of stock results.
                        if (resultMsg.message.Contains("id") && resultMsg.message.Contains("citemId"))
                        {
                            // Wraps the bare array so it maps onto StockRoot; e.g.
                            // [{"id":"5","citemId":"A1"}] becomes
                            // {"stockResultList":[{"id":"5","citemId":"A1"}]}.
                            string sMsg = "{\"stockResultList\":" + resultMsg.message + "}";
                            StockRoot s = JsonConvert.DeserializeObject<StockRoot>(sMsg);

                            SetStockValue(row, EBCtrl.dtBodyData, s);
                        }

                    }
                }

            }

        }

        /// <summary>
        /// Compares every body row with every stock result by item id. All writes go to the row
        /// index passed in; the outer loop only decides whether, and how many times, the three
        /// values are written. Columns missing from the body table are skipped.
        /// </summary>
        private void SetStockValue(int row, DataTable bodyDt, StockRoot stockroot)
        {
            string availableqty = "availableqty";
            string ecavailableqty = "ecavailableqty";
            string currentqty = "currentqty";
            foreach (DataRow dr in bodyDt.Rows)
            {
                foreach (StockResult sr in stockroot.stockResultList)
                {
                    if (dr["citemID"] != null && dr["citemID"].ToString() == sr.citemId)
                    {
                        if (bodyDt.Columns.Contains(availableqty))
                        {
                            EBCtrl.SetBodyValue_NoTriggerStock(row, availableqty, sr.availableqty, ref errInfo);
                        }
                        if (bodyDt.Columns.Contains(ecavailableqty))
                        {
                            EBCtrl.SetBodyValue_NoTriggerStock(row, ecavailableqty, sr.ecavailableqty, ref errInfo);
                        }
                        if (bodyDt.Columns.Contains(currentqty))
                        {
                            EBCtrl.SetBodyValue_NoTriggerStock(row, currentqty, sr.currentqty, ref errInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a one-element list describing the given row. Each field is filled only when the
        /// cell value is non-null and not "false"; otherwise it keeps the StockModel default.
        /// </summary>
        private List<StockModel> GetStockModel(int row, string fieldname, object value)
        {
            List<StockModel> stockList = new List<StockModel>();
            Type method = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
            ILog hlog = LogManager.GetLogger(method);
            try
            {
                //仓库参照,然后执行存量刷新：citemId、whId
                StockModel stock = new StockModel();

                // Whouse_Code maps to whcode and cWhCode maps to whId; both are sent.
                string whString = "Whouse_Code";
                string whcode = EBCtrl.GetBodyDataTableValue(row, whString);
                if (whcode != null && whcode != "false")
                {
                    stock.whcode = whcode;
                }

                string whString2 = "cWhCode";
                string whId = EBCtrl.GetBodyDataTableValue(row, whString2);
                if (whId != null && whId != "false")
                {
                    stock.whId = whId;
                }

                string skuString = "citemID";
                string citemId = EBCtrl.GetBodyDataTableValue(row, skuString);
                if (citemId != null && citemId != "false")
                {
                    stock.citemId = citemId;
                }
                string idString = "id";
                string id = EBCtrl.GetBodyDataTableValue(row, idString);
                if (id != null && id != "false")
                {
                    stock.id = id;
                }
                stockList.Add(stock);
            }
            catch (Exception ex)
            {
                // A failure is logged at Info and the empty list is returned, which makes the
                // caller skip the stock service.
                hlog.Info("调用存量参数异常：" + ex.Message);
            }
            return stockList;
        }

        /// <summary>
        /// Opens an existing voucher. The stock handler is attached before ShowVoucher, and
        /// DeleteTiQu then removes the address-parsing panel, which is not needed when viewing.
        /// </summary>
        public FrmVoucher(string billnum, string autoid, SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType cardType)
        {
            try
            {
                InitializeComponent();
                btn_RefTrade.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                bAdd = false;
                _biinum = ConstClass.GetVoucherBillnum(cardType);
                _autoid = autoid;
                _cardType = cardType;
                EB_RibbonControl.ToolbarLocation = DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Hidden;

                EBCtrl.eventStockRershHandle += EBCtrl_eventStockRershHandle;

                ShowVoucher();

                DeleteTiQu();

            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// Admins return at once and keep the designer defaults. Otherwise, in open mode the edit
        /// buttons and the available-quantity button depend on the card type and auth codes. In add
        /// mode only the available-quantity button is set. The column-setting button is decided in
        /// both modes.
        /// </summary>
        private void setBtnVisible(bool bAdd)
        {
            List<string> listcode = PubFuncYH.authCodeList;
            bool bAdmin = PubFuncYH.bAdmin;

            if (bAdmin)
                return;


            if (bAdd == false)//打开界面
            {
                //订单打开时，按照订单菜单权限设置
                Enum.enumCardType _cardType1 = this.cardType;
                // A Shipconfirm card is judged by its head status instead; e.g. sys_Status
                // "finapprove" makes the edit check need ECORDER0720. Unknown statuses keep
                // Shipconfirm, which matches none of the edit conditions.
                if (this.cardType == Enum.enumCardType.Shipconfirm)
                {
                    string header = "sys_Status";
                    string sysStatus = string.Empty;
                    if (dtHeadData != null && dtHeadData.Rows.Count > 0 && dtHeadData.Columns.Contains(header))
                    {
                        if (dtHeadData.Rows[0][header] != null)
                        {
                            sysStatus = dtHeadData.Rows[0][header].ToString();

                            if (sysStatus == "unapprove")//待审核
                            {
                                this.cardType = Enum.enumCardType.Unapprove;
                            }
                            else if (sysStatus == "bizapprove")//商务已审
                            {
                                this.cardType = Enum.enumCardType.Bizapprove;
                            }
                            else if (sysStatus == "finapprove")//财务已审
                            {
                                this.cardType = Enum.enumCardType.Finapprove;
                            }
                            else if (sysStatus == "shipconfirm")//已发货
                            {
                                this.cardType = Enum.enumCardType.Shipconfirm;
                            }
                        }

                    }
                }

                // && binds tighter than ||, so the first clause reads (Trade or Unapprove) and
                // ECORDER0120. Bizapprove and Shipconfirm cards always get the edit buttons
                // disabled here.
                if ((cardType == Enum.enumCardType.Trade || this.cardType == Enum.enumCardType.Unapprove) && listcode.Contains("ECORDER0120") ||
                    (cardType == Enum.enumCardType.Finapprove && listcode.Contains("ECORDER0720")) ||
                    (cardType == Enum.enumCardType.Finunapprove && listcode.Contains("ECORDER0320")))
                {
                    btn_AddLine.Enabled = true;//添加行
                    btn_DelLine.Enabled = true;//删除行
                    btn_Save.Enabled = true;//保存
                }
                else
                {
                    btn_AddLine.Enabled = false;
                    btn_DelLine.Enabled = false;
                    btn_Save.Enabled = false;
                }


            

                // Bizapprove is allowed for refreshing quantities even though it is excluded from
                // editing above.
                if ((this.cardType == Enum.enumCardType.Trade || this.cardType == Enum.enumCardType.Unapprove || this.cardType == Enum.enumCardType.Bizapprove)
                    && listcode.Contains("ECORDER014"))
                {
                    btn_GetAvaQty.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;//刷新可用量
                }
                else
                {
                    btn_GetAvaQty.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                }
                this.cardType = _cardType1;
            }
            else//新增生成订单
            {
                // In add mode the add, delete and save buttons keep their current state; only this
                // one is decided.
                btn_GetAvaQty.Visibility = listcode.Contains("ECORDER014") ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;
            }


            btn_ColSet.Enabled = listcode.Contains("ECORDER013") ? true : false;//列设置

        }

        /// <summary>
        /// Uses a new HttpHelper, not the _helper field. ConstClass.refEnum is set before the
        /// picker loads, and the OK handler is attached before the modal ShowDialog so the
        /// selection comes back to this form.
        /// </summary>
        private void btn_RefTrade_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper _helper = new SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper();
            FrmMain dsform = new FrmMain(Enum.enumCardType.enumRefundRefTrade);
            ConstClass.refEnum = RefEnum.Trade;
            dsform.EventRefundRefTradeOkHandle += DsformOnEventRefundRefTradeOkHandle;
            dsform.Text = "订单参照列表";
            dsform.WindowState = FormWindowState.Normal;
            dsform.FormBorderStyle = FormBorderStyle.Fixed3D;
            dsform.InitForm(_helper, Enum.enumCardType.enumRefundRefTrade, "EB07", "eb_tradelist_tradeapprove", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh", "", "");
            dsform.loadFrm();
            dsform.WindowState = FormWindowState.Maximized;
            dsform.ShowDialog();
        }

        /// <summary>
        /// Expects dtHead to have at least one row with an id; only the first row's trade is
        /// reloaded.
        /// </summary>
        private void DsformOnEventRefundRefTradeOkHandle(DataTable dtHead, DataTable dtBody)
        {
            DataTable dtHead1 = new DataTable();
            DataTable dtBody2 = new DataTable();
            DataTable returnDtHead = new DataTable();
            DataTable returnDtBody = new DataTable();

            string tid = dtHead.Rows[0]["id"].ToString();
            // The full trade is fetched again with the ship bill key; the JSON holds the head in
            // table "data" and the lines in "tradeorderDetail".
            string result = PubFuncYH.OmsGetHeadAndBodyData(tid, "ec_tradeorder_ship");
            DataSet ds = new DataSet();
            ds = JsonHelper.GetJsonToDataSet(result);
            dtHead1 = ds.Tables["data"];
            dtBody2 = ds.Tables["tradeorderDetail"];

            List<DataRow> ls = new List<DataRow>();
            // Keeps fetched detail rows whose id matches a picked row; e.g. detail ids 1, 2, 3
            // with picked ids 2 and 3 keep rows 2 and 3. A detail row is added once per matching
            // picked row, so repeated picked ids repeat it.
            for (var i = 0; i < dtBody2.Rows.Count; i++)
            {
                for (var j = 0; j < dtBody.Rows.Count; j++)
                {
                    if (dtBody2.Rows[i]["id"].ToString() == dtBody.Rows[j]["id"].ToString())
                    {
                        ls.Add(dtBody2.Rows[i]);
                    }
                }

            }
            dtBody2 = DataTableHelper.ToDataTable(ls.ToArray());
            // HandleDtHead returns the head table and fills returnDtBody through the ref argument.
            returnDtHead = HandleDtHead(dtHead1, dtBody2, ref returnDtBody);
            if (EventTradeRefTradeDataHandle != null)
            {
                EventTradeRefTradeDataHandle(returnDtHead, returnDtBody);
            }
        }
    }
}
