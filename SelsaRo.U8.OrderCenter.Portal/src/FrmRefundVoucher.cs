/*
 * Hosts the refund and exchange voucher card on top of the voucher base form and adds a ribbon of
 * commands that changes with how the form is used. The first constructor wires every designer
 * ribbon item to a shared click handler and records which buttons need refreshing. The second
 * constructor keeps the supplied head and body tables and puts a scrolling notice beside the
 * ribbon. InitRibbonMatch and InitRibbonAdd replace the designer page with a smaller command set,
 * one for matching a refund to an order and one for adding a refund by referencing a trade. Saves
 * serialize the voucher to JSON and pass it to subscribers through events, and the shared
 * PubFuncYH.brefundsave flag tells SaveJsonRef whether a subscriber accepted the save.
 */
using DevExpress.XtraEditors;
using System;
using System.Data;
using SelsaRo.U8.OrderCenter.CommonCls;
using System.Windows.Forms;
using System.Collections.Generic;
using DevExpress.XtraLayout;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors.Repository;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;
using SelsaRo.U8.OrderCenter.Portal.Common;
using SelsaRo.U8.OrderCenter.VoucherControl;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmRefundVoucher : FrmVoucherBase
    {
        /// <summary>
        /// Passed as the voucher id to the column-refresh events raised after template settings are
        /// saved.
        /// </summary>
        public string m_autoid;
        public string m_autoid_body;
        private bool hasExchange = false;
        /// <summary>
        /// Created only by the second constructor; with the first constructor it stays null.
        /// </summary>
        private ScrollUC.XtraUCScroll scrollUC;

        private RibbonControl EB_RibbonControl;
        private BarButtonItem btnSave;
        private BarButtonItem btn_Previous;
        private BarButtonItem btn_Next;
        private BarButtonItem btn_Last;
        private BarButtonItem btnAddLine;
        private BarButtonItem btnDelLine;
        private BarButtonItem btnColSet;
        private BarButtonItem btnApprove;
        private BarButtonItem btnUnApprove;
        private BarButtonItem btnExecChange;
        private RibbonPage ribbonPage1;
        private RibbonPageGroup EB_RibbonPageGroup1;
        private RibbonPageGroup ribbonPageGroup2;
        private RibbonPageGroup ribbonPageGroup1;
        private LayoutControlItem layoutControlItem1;
        private LayoutControlItem layoutControlItem2;
        private BarButtonItem btnInbound;
        private BarButtonItem btnAgreeBackMoney;
        private BarButtonItem btnUpdateToken;
        private BarButtonItem btnUnInbound;
        private BarButtonItem btnGiftHandle;
        private BarButtonItem btnExchangeExcute;
        private DevExpress.Utils.ImageCollection imageCollection1;
        private BarButtonItem btnSplitLine;
        private BarButtonItem btnCancelSplit;
        private BarButtonItem btnExchangeToReturn;
        private System.ComponentModel.IContainer components = null;

        public FrmRefundVoucher(String billnum)
        {
            InitializeComponent();
            this._billnum = billnum;
            // Sets the shared static ConstClass.IsRefundCol flag, which is set again just before
            // the column template dialog opens.
            ConstClass.IsRefundCol = true;
            EB_RibbonControl.Visible = true;
            EB_RibbonControl.ToolbarLocation = RibbonQuickAccessToolbarLocation.Hidden;

            // Only the items made by InitializeComponent exist at this point, so buttons built
            // later by InitRibbonMatch or InitRibbonAdd are not routed to RibbonButton_ItemClick
            // and use their own handlers instead.
            for (int i = 0; i < EB_RibbonControl.Items.Count; i++)
            {
                EB_RibbonControl.Items[i].ItemClick += RibbonButton_ItemClick;
            }

            //初始化RIBBONControl按钮
            this.hsNeedRefreshButtons.Add("btngiveup");
            // The set is created by its field initializer before this constructor body runs, so
            // these adds cannot hit null. The names are all lowercase and HashSet compares
            // case-sensitively by default, so any lookup must use the same case.
            this.hsNeedRefreshButtons.Add("btnapprove");
            this.hsNeedRefreshButtons.Add("btnunapprove");
            this.hsNeedRefreshButtons.Add("btnfinaudit");
            this.hsNeedRefreshButtons.Add("btnsave");
            this.hsNeedRefreshButtons.Add("btnexecchange");
            this.hsNeedRefreshButtons.Add("btnrefresh");
            #region Ribbon正式修改样式

            EB_RibbonControl.Dock = DockStyle.Fill;

            layoutControl1.BeginUpdate();
            // Places the ribbon in row 0 spanning both table columns, because this constructor
            // puts nothing beside it.
            LayoutControlItem lyi = layoutControl1.AddItem("按钮", EB_RibbonControl);
            lyi.TextVisible = false;
            lyi.OptionsTableLayoutItem.ColumnSpan = 2;
            lyi.OptionsTableLayoutItem.RowIndex = 0;
            lyi.OptionsTableLayoutItem.ColumnIndex = 0;

            layoutControl1.EndUpdate();

            #endregion
        }

        public FrmRefundVoucher(String billnum, DataTable dtHead, DataTable dtBody)
        {
            // Unlike the first constructor, this one neither subscribes ribbon items to
            // RibbonButton_ItemClick nor fills hsNeedRefreshButtons. It keeps the given tables in
            // the base form's dtHeadData and dtBodyData.
            InitializeComponent();
            scrollUC = new ScrollUC.XtraUCScroll();
            ConstClass.IsRefundCol = true;
            this._billnum = billnum;
            this.dtHeadData = dtHead;
            this.dtBodyData = dtBody;
            EB_RibbonControl.Visible = true;
            EB_RibbonControl.ToolbarLocation = RibbonQuickAccessToolbarLocation.Hidden;
            #region ribbon正式修改样式

            EB_RibbonControl.Dock = DockStyle.Fill;

            layoutControl1.BeginUpdate();
            LayoutControlItem lyi = layoutControl1.AddItem("按钮", EB_RibbonControl);
            lyi.TextVisible = false;
            // The ribbon takes only column 0 of row 0, leaving column 1 of the same row for the
            // scrolling notice added below.
            lyi.OptionsTableLayoutItem.ColumnSpan = 1;
            lyi.OptionsTableLayoutItem.RowIndex = 0;
            lyi.OptionsTableLayoutItem.ColumnIndex = 0;
            //主版本1.0滚动内容
            LayoutControlItem testItem1 = layoutControl1.AddItem("滚动提示", scrollUC);
            testItem1.TextVisible = false;
            testItem1.OptionsTableLayoutItem.ColumnSpan = 1;
            testItem1.OptionsTableLayoutItem.RowIndex = 0;
            testItem1.OptionsTableLayoutItem.ColumnIndex = 1;

            layoutControl1.EndUpdate();

            #endregion
        }

        public void InitRibbonMatch()
        {
            // Clearing the pages drops the designer page, so only the page built below is shown.
            // It holds save, delete line, a hidden gift button and column settings.
            EB_RibbonControl.Pages.Clear();
            RibbonPage page = new RibbonPage();
            RibbonPageGroup group1 = new RibbonPageGroup();

            BarButtonItem btnSaveMatchOrder = EB_RibbonControl.Items.CreateButton("保存");
            btnSaveMatchOrder.ImageIndex = 0;
            btnSaveMatchOrder.Glyph = imageCollection1.Images["save.png"];
            btnSaveMatchOrder.Id = EB_RibbonControl.Manager.GetNewItemId();
            btnSaveMatchOrder.ItemClick += new ItemClickEventHandler(ItemSaveMatchOnItemClick);
            BarButtonItem delline = EB_RibbonControl.Items.CreateButton("删行");
            delline.ImageIndex = 0;
            delline.Glyph = imageCollection1.Images["delete.png"];
            delline.Id = EB_RibbonControl.Manager.GetNewItemId();
            delline.ItemClick += new ItemClickEventHandler(ItemDelLine_ItemClick1);

            BarButtonItem btnGift = EB_RibbonControl.Items.CreateButton("赠品");
            btnGift.ImageIndex = 0;
            btnGift.Glyph = imageCollection1.Images["gift.png"];
            btnGift.Id = EB_RibbonControl.Manager.GetNewItemId();
            btnGift.ItemClick += new ItemClickEventHandler(ItemGift_ItemClick);
            // Hidden, so on this ribbon gift handling is reached only through the prompt in
            // ItemSaveMatchOnItemClick.
            btnGift.Visibility = BarItemVisibility.Never;

            BarButtonItem btnItemSetCol = new BarButtonItem(EB_RibbonControl.Manager, "栏目设置");
            btnItemSetCol.ImageIndex = 1;
            btnItemSetCol.Glyph = imageCollection1.Images["colset.png"];
            btnItemSetCol.Id = EB_RibbonControl.Manager.GetNewItemId();
            btnItemSetCol.ItemClick += new ItemClickEventHandler(ItemSetColOnItemClick);


            group1.ItemLinks.AddRange(new BarItem[] {btnSaveMatchOrder, delline, btnGift, btnItemSetCol});


            page.Groups.Add(group1);
            EB_RibbonControl.Pages.Add(page);
        }

        private void ItemGift_ItemClick(object sender, ItemClickEventArgs e)
        {
            GiftHandle();
        }

        private void ItemDelLine_ItemClick1(object sender, ItemClickEventArgs e)
        {
            DelLine();
        }

        private void ItemSaveMatchOnItemClick(object sender, ItemClickEventArgs itemClickEventArgs)
        {
            // A failed check neither counts nor sends anything, so the gift prompt can still
            // appear on the next valid click.
            if (!SaveMatchCheck()) return;

            count++;
            // count only grows, so the prompt appears at most once per form. For example, the
            // first valid click has count 1 and asks; answering Yes runs GiftHandle and keeps the
            // form open. The second valid click has count 2 and sends the JSON and closes without
            // asking.
            if (isNeedTipGift() && count == 1)
            {
                if (SelsaRo.U8.OrderCenter.CommonCls.DevTips.ShowMsg("对应的订单含有赠品,是否需要处理？", CommonCls.DevTips.MsgType.YesNo) ==
                    DialogResult.Yes)
                {
                    GiftHandle();
                }
                else
                {
                    // Declining gift handling sends the current voucher JSON to the match
                    // subscriber and closes the form at once.
                    string saveJson = Voucher.GetDataRefSaveJson();
                    if (EventMatchRefundOrderHandle != null)
                    {
                        EventMatchRefundOrderHandle(saveJson);
                    }
                    this.Close();
                }
            }
            else
            {
                string saveJson = Voucher.GetDataRefSaveJson();
                if (EventMatchRefundOrderHandle != null)
                {
                    EventMatchRefundOrderHandle(saveJson);
                }
                this.Close();
            }
        }

        #region 参数
        public event RefTradeDataHandle EventRefTradeDataHandle;
        /// <summary>
        /// Raised with the voucher JSON on save in both ribbon modes. In add mode the subscriber
        /// signals acceptance by setting PubFuncYH.brefundsave.
        /// </summary>
        public event MatchRefundOrderHandle EventMatchRefundOrderHandle;
        public event SaveColRefresfVoucher EventSaveColRefresfVoucher;
        public event SaveColRefresfVoucherNotPop EventSaveColRefresfVoucherNotPop;
        public event SaveColRefresfVoucherNotPopAdd EventSaveColRefresfVoucherNotPopAdd;
        public event SaveColRefresfVoucherNotPopRef EventSaveColRefresfVoucherNotPopRef;

        private FrmWaitNew _mWaitDailog = null;
        private string created;
        private int splitLineNo;
        private bool bHasGift = false;
        private bool tradeIsSplite = false; //交易单是否拆分行中
        private HashSet<string> hsNeedRefreshButtons = new HashSet<string>();
        /// <summary>
        /// Counts match-mode save clicks that passed SaveMatchCheck; only the first one can raise
        /// the gift prompt.
        /// </summary>
        private int count = 0;

        #endregion

        public bool isNeedTipGift()
        {
            if (!bHasGift) return false;
            SysyemSwitch sys = new SysyemSwitch();
            sys = SelsaRo.U8.OrderCenter.Portal.Common.ReadSwitch.GetSysSwitches(ConstClass.GetisGiftSwitch());
            // Only a head refund_phase of "onsale" can lead to a prompt; any other value,
            // including null, returns false.
            if (!(this.Voucher.GetHeadValue("refund_phase") == "onsale")) return false;

            if (!(Voucher.GetHeadValue("plat") != "2")) return false;

            // By this point bHasGift is true and plat is not "2", so the test reduces to isGiftCal
            // && !tradeIsSplite. For example, isGiftCal true with no split in progress gives false
            // (no prompt), and isGiftCal true while a split is in progress gives true.
            if (sys.isGiftCal && bHasGift && Voucher.GetHeadValue("plat") != "2" && !tradeIsSplite) return false;
            return true;
        }


        public void InitRibbonAdd()
        {
            EB_RibbonControl.Pages.Clear();
            RibbonPage page = new RibbonPage();
            RibbonPageGroup group1 = new RibbonPageGroup();

            BarButtonItem btnSaveRefTrade = EB_RibbonControl.Items.CreateButton("保存");
            btnSaveRefTrade.ImageIndex = 0;
            btnSaveRefTrade.Glyph = imageCollection1.Images["save.png"];
            btnSaveRefTrade.Id = EB_RibbonControl.Manager.GetNewItemId();
            btnSaveRefTrade.ItemClick += new ItemClickEventHandler(ItemSaveRefTradeOnItemClick);

            BarButtonItem btnRefTrade = EB_RibbonControl.Items.CreateButton("参照订单");
            btnRefTrade.ImageIndex = 0;
            btnRefTrade.Id = EB_RibbonControl.Manager.GetNewItemId();
            btnRefTrade.ItemClick += new ItemClickEventHandler(ItemRefTradeOnItemClick);

            // These locals shadow the btnAddLine and btnDelLine fields, so the fields keep their
            // designer instances.
            BarButtonItem btnAddLine = new BarButtonItem(EB_RibbonControl.Manager, "增行");
            btnAddLine.ImageIndex = 1;
            btnAddLine.Glyph = imageCollection1.Images["add.png"];
            btnAddLine.Id = EB_RibbonControl.Manager.GetNewItemId();
            btnAddLine.ItemClick += new ItemClickEventHandler(ItemAddLine_ItemClick);


            BarButtonItem btnDelLine = new BarButtonItem(EB_RibbonControl.Manager, "删行");
            btnDelLine.ImageIndex = 1;
            btnDelLine.Glyph = imageCollection1.Images["delete.png"];
            btnDelLine.Id = EB_RibbonControl.Manager.GetNewItemId();
            btnDelLine.ItemClick += new ItemClickEventHandler(ItemDelLine_ItemClick);

            BarButtonItem btnExchange = new BarButtonItem(EB_RibbonControl.Manager, "换货");
            btnExchange.ImageIndex = 1;
            btnExchange.Glyph = imageCollection1.Images["exchange.png"];
            btnExchange.Id = EB_RibbonControl.Manager.GetNewItemId();
            btnExchange.ItemClick += new ItemClickEventHandler(ItemExchange_ItemClick);


            BarButtonItem btnItemSetCol = new BarButtonItem(EB_RibbonControl.Manager, "栏目设置");
            btnItemSetCol.ImageIndex = 1;
            btnItemSetCol.Glyph = imageCollection1.Images["colset.png"];
            btnItemSetCol.Id = EB_RibbonControl.Manager.GetNewItemId();
            btnItemSetCol.ItemClick += new ItemClickEventHandler(ItemSetColOnItemClick);
            // Admins always get column setup; other users need the ECRefundDeal017 auth code, and
            // a null code list disables the button.
            if (PubFuncYH.bAdmin) btnItemSetCol.Enabled = true;
            else
            {
                if (PubFuncYH.authCodeList != null)
                {
                    btnItemSetCol.Enabled = PubFuncYH.authCodeList.Contains("ECRefundDeal017");
                }
                else
                {
                    btnItemSetCol.Enabled = false;
                }
            }

            group1.ItemLinks.AddRange(new BarItem[] { btnSaveRefTrade,btnRefTrade,btnAddLine, btnDelLine,btnExchange,  btnItemSetCol});


            page.Groups.Add(group1);
            EB_RibbonControl.Pages.Add(page);
        }

        private void ItemExchange_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.ExecChange();
        }

        private void ItemDelLine_ItemClick(object sender, ItemClickEventArgs e)
        {
            int row = Voucher.GetFocusedRow();
            // Although it is named isGift, the flag is true for rows whose exchange_lable is "hh",
            // and those rows are deleted without the check below.
            bool isGift = Voucher.GetBodyDataTableValue(row, "exchange_lable") == "hh";
            if (!isGift)
            {
                // Any other row is refused while checkGiftIsHasExhangeLine reports lines tied to
                // its id, so the linked lines must be deleted before the line they belong to.
                if (this.checkGiftIsHasExhangeLine(Voucher.GetBodyDataTableValue(row, "id")))
                {
                    SelsaRo.U8.OrderCenter.CommonCls.DevTips.ShowMsg("目前退货行还存在换货行，请先删除换货行！", CommonCls.DevTips.MsgType.Warn);
                    return;
                }
            }

            Voucher.DelLine(row);
            AfterDelLine();
        }

        private void ItemAddLine_ItemClick(object sender, ItemClickEventArgs e)
        {
            // srctype is null-checked before ToString. Vouchers with source type "4" or "5" get no
            // new lines, as the warning says they come from a referenced order.
            if (Voucher.GetHeadValue("srctype") != null && (Voucher.GetHeadValue("srctype").ToString() == "5" || Voucher.GetHeadValue("srctype").ToString() == "4"))
            {
                SelsaRo.U8.OrderCenter.CommonCls.DevTips.ShowMsg("参照订单生成的退换货单,不允许增行！", CommonCls.DevTips.MsgType.Warn);
            }
            else
            {
                int row1 = Voucher.AddLine();
                ProcessAfterAddLine(row1);
            }
        }

        protected override void ProcessAfterAddLine(int row)
        {
            // Totals are recalculated first. The new row then gets its defaults: isgift, goodtype
            // and isInbound set to 0, the form's created value, a fresh trade line code, and
            // refund_phase "aftersale".
            ReCalNumAndFee();
            Voucher.SetBodyValue_NoTrigger(row, "isgift", "0", ref errInfo);
            Voucher.SetBodyValue_NoTrigger(row, "goodtype", "0", ref errInfo);
            Voucher.SetBodyValue_NoTrigger(row, "isInbound", "0", ref errInfo);
            Voucher.SetBodyValue_NoTrigger(row, "created", created, ref errInfo);
            Voucher.SetBodyValue_NoTrigger(row, "cTradeLineId", GetNewTradeCode(), ref errInfo);
            Voucher.SetBodyValue_NoTrigger(row, "refund_phase", "aftersale", ref errInfo);
        }

        private void ItemSaveRefTradeOnItemClick(object sender, ItemClickEventArgs itemClickEventArgs)
        {
            SaveJsonRef();
        }

        public void SaveJsonRef()
        {
            this.Focus();
            // The flag is cleared first, so a value left over from an earlier save cannot close
            // this form. A subscriber sets it to true when it accepts the save, and the finally
            // block clears it again.
            PubFuncYH.brefundsave = false;
            try
            {
                if (!SaveMatchCheck()) return;
                //事件处理

                string savejson = Voucher.GetDataRefSaveJson();

                if (EventMatchRefundOrderHandle != null)
                {
                    EventMatchRefundOrderHandle(savejson);
                }
                if (PubFuncYH.brefundsave)
                {
                    // On acceptance the portal tab 退换货单 is closed through the parent FormPortal,
                    // and the form is then disposed and closed.
                    FormPortal fp = this.ParentForm as FormPortal;
                    fp.SaveClosedTapge("退换货单");
                    this.Dispose();
                    this.Close();
                }
            }
            catch (System.Exception)
            {

            }
            finally
            {
                PubFuncYH.brefundsave = false;
            }
        }

        private void ItemSetColOnItemClick(object sender, ItemClickEventArgs itemClickEventArgs)
        {
            ConstClass.IsRefundCol = true;
            // The template dialog is modal; FrmOnEventSaveRefreshCol runs when it reports saved
            // columns.
            FrmTemplateSet fts = new FrmTemplateSet(this._billnum);
            fts.EventSaveRefreshCol += FrmOnEventSaveRefreshCol;
            fts.ShowDialog();
        }

        private void FrmOnEventSaveRefreshCol()
        {
            // Each refresh event fires only if it has subscribers, in this order. The full refresh
            // hides this form, passes the voucher id and bill number, then closes it. The
            // reference refresh still runs afterwards with dtHeadRef and dtbodyRef.
            if (this.EventSaveColRefresfVoucherNotPop != null)
            {
                EventSaveColRefresfVoucherNotPop(m_autoid, this.isAuditing, this._billnum);
            }

            if (this.EventSaveColRefresfVoucherNotPopAdd != null)
            {
                EventSaveColRefresfVoucherNotPopAdd(m_autoid, this.isAuditing, this._billnum);
            }

            if (this.EventSaveColRefresfVoucher != null)
            {
                this.Hide();
                EventSaveColRefresfVoucher(m_autoid, this._billnum);
                this.Close();
            }

            if (this.EventSaveColRefresfVoucherNotPopRef != null)
            {
                this.EventSaveColRefresfVoucherNotPopRef(this.dtHeadRef, this.dtbodyRef);
            }
        }

        private void ItemRefTradeOnItemClick(object sender, ItemClickEventArgs itemClickEventArgs)
        {
            SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper http = new SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper();
            FrmMain fm = new FrmMain(enumCardType.enumRefundRefTrade);
            // ConstClass.refEnum is shared static state and is set to Refund before the reference
            // list is initialized.
            ConstClass.refEnum = RefEnum.Refund;
            fm.EventRefundRefTradeOkHandle += DsformOnEventRefundRefTradeOkHandle;
            fm.Text = "订单参照列表";
            fm.WindowState = FormWindowState.Normal;
            fm.FormBorderStyle = FormBorderStyle.Fixed3D;
            // The window starts normal while it is initialized and loaded, and is maximized only
            // just before ShowDialog blocks until the list closes.
            fm.InitForm(http, enumCardType.enumRefundRefTrade, "EB07", "eb_tradelist_tradeapprove", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn",
                "", "");
            fm.loadFrm();
            fm.WindowState = FormWindowState.Maximized;
            fm.ShowDialog();
        }

        private void DsformOnEventRefundRefTradeOkHandle(DataTable dtHead, DataTable dtBody)
        {
            try
            {
                // Forwards the chosen head and body tables to EventRefTradeDataHandle. An
                // exception from the subscriber is caught and shown as a reference-generation
                // warning, so it does not reach the list form.
                if (this.EventRefTradeDataHandle != null)
                {
                    this.EventRefTradeDataHandle(dtHead, dtBody);
                }
            }
            catch (Exception)
            {
                SelsaRo.U8.OrderCenter.CommonCls.DevTips.ShowMsg("参照生单错误！", CommonCls.DevTips.MsgType.Warn);
            }
        }

        /// <summary>
        /// Overrides the base after-delete handler with an empty body, so this form runs nothing
        /// extra on that event.
        /// </summary>
        protected override void EBCtrl_eventAfterDelLine(int row)
        {
        }

        private void CalcSumData()
        {
            double fnum = 0;
            double ftotal_fee = 0;
            double fpayment = 0;
            double fdiscount_fee = 0;
            double fadjust_fee = 0;
            double fpost_fee = 0;
            // Sums the body rows into six totals and writes each one to the head field of the same
            // name. The double.ToString calls format the values using the current culture.
            GetBodySumData(-1, "", "", ref fnum, ref ftotal_fee, ref fpayment, ref fdiscount_fee, ref fadjust_fee, ref fpost_fee);

            Voucher.SetHeadValue_NoTrigger("total_fee", ftotal_fee.ToString(), ref errInfo);
            Voucher.SetHeadValue_NoTrigger("payment", fpayment.ToString(), ref errInfo);
            Voucher.SetHeadValue_NoTrigger("num", fnum.ToString(), ref errInfo);
            Voucher.SetHeadValue_NoTrigger("discount_fee", fdiscount_fee.ToString(), ref errInfo);
            Voucher.SetHeadValue_NoTrigger("adjust_fee", fadjust_fee.ToString(), ref errInfo);
            Voucher.SetHeadValue_NoTrigger("post_fee", fpost_fee.ToString(), ref errInfo);
        }
    }
}
