/*
 * Shows one editable grid (EBCtrl) whose columns, rows and editing rules depend on an
 * EnumListType. It lets the user adjust, split or merge order lines and then hands the result to
 * whoever subscribed to the save events. The list type and filter are set through the constructor
 * or InitListPara before the form loads. Load then fetches the template and rows through
 * ListFormServices, sets button visibility, shows the grid and subscribes to EBControl's events.
 * Cell edits and reference picks pass through EBCtrl_eventBodyValueChanged,
 * FillRowByNoInterfaceRefer, FrmPopDevRef and FillBodyAfterReferMultiLine, all of which write back
 * into the grid. Save raises eventSaveCheck, then eventSaveClicked with JSON built by GetSaveJson
 * and split options from GetParaXML, and either handler can veto closing.
 */
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using SelsaRo.U8.OrderCenter.CommonCls.Config;
using SelsaRo.U8.OrderCenter.CommonCls.Model;
using SelsaRo.U8.OrderCenter.OmsDevRef;
using SelsaRo.U8.OrderCenter.RefCtrl;
using SelsaRo.U8.OrderCenter.VoucherControl;
using SelsaRo.U8.OrderCenter.CommonCls;
using System.Data;
namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmSimpleList : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// 刷新数量所需
        /// </summary>
        public CommonCls.Model.SkuRefData SkuRefDataVar { get; set; }
        /// <summary>
        /// Unlike the parameterless constructor, this one subscribes neither FormClosed nor the
        /// btnIrate click, and the designer does not wire btnIrate. On a form built this way the
        /// ratio button has no handler, and RefData.skurefdata is not reset on close.
        /// </summary>
        public FrmSimpleList(EnumListType m_enumListType, int recordNum)
        {
            this.InitializeComponent();
           
            // Only stored here. Load and reload apply it later through SetVoucherState, so
            // SetInitVoucherState can still override it before the form is shown.
            this.enumInitState = VoucherControl.EBVoucherState.Browsed;
            this.EBCtrl.SetFocusNull();
            this.m_enumListType = m_enumListType;
        }
        /// <summary>
        /// 批量拆单 stays the list type for the parameterless constructor until InitListPara replaces
        /// it.
        /// </summary>
        internal EnumListType m_enumListType = EnumListType.批量拆单;//列表类型
        public string bHistory = "";//是否上周历史记录
        /// <summary>
        /// 当前List显示的过滤条件
        /// </summary>
        internal string StrListFilter = "1=1";
        public FrmSimpleList()
        {
            this.InitializeComponent();
            // On close this resets the static RefData.skurefdata, which is shared with other
            // forms. The next form that reads it therefore starts with null.
            FormClosed += FrmSimpleList_FormClosed;
            this.enumInitState = VoucherControl.EBVoucherState.Browsed;
            this.EBCtrl.SetFocusNull();
            // The ratio button is wired here in code because the designer attaches no ItemClick
            // handler to btnIrate.
            btnIrate.ItemClick += BtnIrate_ItemClick;
        }
        /// <summary>
        /// 比例维护
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnIrate_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Opens the ratio-maintenance page at this relative path in a 900×600 web window,
            // captioned 比例维护.
            var form = new CommonMethod.InvokeWebFrom("比例维护", "/meta/voucherlist/ec_scaleMaintainlist", 900, 600);
            form.ShowWebFrom();
        }

        private void FrmSimpleList_FormClosed(object sender, FormClosedEventArgs e)
        {
            OmsDevRef.RefData.skurefdata = null;
        }

        /// <summary>
        /// Takes effect only if called before Load or before a later reload, because those are the
        /// only places that apply enumInitState to the grid.
        /// </summary>
        public void SetInitVoucherState(VoucherControl.EBVoucherState state)
        {
            this.enumInitState = state;
        }

        VoucherControl.EBVoucherState enumInitState = default(VoucherControl.EBVoucherState);
        /// <summary>
        /// Shared error buffer passed by ref to every SetBodyValue_NoTrigger call.
        /// EBCtrl_eventReferDataSelected and ProcessAfterDelLine clear it at their start, and
        /// EBCtrl_eventReferDataSelected shows its contents if anything was written.
        /// </summary>
        string errInfo = "";//设置模板表格内容出错

        int _mIPtoNum;
        public int iPTONum
        {
            get { return _mIPtoNum; }
            set { _mIPtoNum = value; }
        }

        string m_tmptbl = "";
        /// <summary>
        /// Names a temporary table that is dropped on save and on closing, but only for 关联查询 and
        /// 退款关联查询 and only when IsSafeTableName accepts the name.
        /// </summary>
        public string tmptbl
        {
            get { return m_tmptbl; }
            set { m_tmptbl = value; }
        }

        /// <summary>
        /// 初始化列表类型和过滤条件
        /// </summary>
        /// <param name="listType"></param>
        /// <param name="filterString"></param>
        public void InitListPara(EnumListType listType, string filterString)
        {
            // Must run before the form loads, because Load reads both m_enumListType and
            // StrListFilter.
            m_enumListType = listType;

            // For 按商品拆单 and 按商品数量拆单 only the save caption becomes 执行拆单 and the window title is
            // left unchanged. SetButtonEnable has no branch for these two types, so the caption
            // survives Load. For 批量拆单 and several query types, SetButtonEnable later overwrites
            // the caption with 确定.
            if (m_enumListType == EnumListType.出库称重)
                this.Text = "包裹清单";
            else if (m_enumListType == EnumListType.可用量查询)
                this.Text = "查看存量";
            else if (m_enumListType == EnumListType.按商品拆单 || m_enumListType == EnumListType.按商品数量拆单)
                this.btn_Save.Caption = "执行拆单";
            else
                this.Text = m_enumListType.ToString();

            this.StrListFilter = filterString;
        }


        /// <summary>
        /// 设置单据控件的输入状态。用于显示之前进行设置。
        /// </summary>
        private void SetVoucherState(VoucherControl.EBVoucherState state)
        {
            // Forwards the state to EBControl. Load and reload call this after ShowVoucher, so the
            // state applies to the grid that has just been built.
            this.EBCtrl.SetVoucherState(state);

        }

        #region 事件
        //重新计算控件大小和位置
        private void FrmSimpleList_OnResize(object sender, EventArgs e)
        {
            // The Resize event is raised from base.OnResize in the override below, so
            // ResezeControl runs twice per resize.
            this.ResezeControl();
        }
        //加载界面
        private void FrmSimpleList_Load(object sender, EventArgs e)
        {
            try
            {
                // Fills dtBodyTemplate and dtBodyData by ref for the current list type and filter.
                // If no template rows come back, the form disposes itself and skips every later
                // step, including event wiring.
                ListFormServices.SetTemplateAndData(m_enumListType, this.StrListFilter, ref dtBodyTemplate, ref dtBodyData, false, 1);
                if (dtBodyTemplate == null || dtBodyTemplate.Rows.Count == 0)
                {
                    this.Dispose();
                    return;
                }

                //生成固定的数据摘要
                DataTable dtSummary = new DataTable("Datas");
                // The summary table has an auto-increment ID that starts at 1 and steps by 1, plus
                // a Product column. The single instance serves as the summary template, the head
                // template and the head data at the same time.
                DataColumn col = null;
                col = dtSummary.Columns.Add("ID", typeof(int));
                col.AutoIncrement = true;
                col.AutoIncrementSeed = 1; 
                col.AutoIncrementStep = 1; 
                col.AllowDBNull = false;
                dtSummary.Columns.Add("Product", typeof(string));

                this.dtTemplateSummary = dtSummary;
                this.dtHeadTemplate = dtSummary;
                this.dtHeadData = dtSummary;

                // Button visibility is set before ShowVoucher. The per-type restyling below then
                // adjusts only the ribbon items that are already visible.
                this.SetButtonEnable();

                // 批量拆单 calls the ShowVoucher overload that passes false to EBCtrl.ShowVoucher, and
                // every other type uses the parameterless one.
                if (m_enumListType == EnumListType.批量拆单)
                {
                    this.ShowVoucher(false);
                }
                else
                {
                    this.ShowVoucher();
                }

                #region 增加不更改型样式修改界面
                // Only 关联Sku calls setEbGridPro(true, true). Its ribbon styling matches the block
                // below.
                if (m_enumListType == EnumListType.关联Sku)
                {
                    EB_RibbonControl.Height = 100;
                    EB_RibbonControl.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.MacOffice;
                    ribbonPageGroup2.ItemsLayout = DevExpress.XtraBars.Ribbon.RibbonPageGroupItemsLayout.TwoRows;
                    ribbonSplitItem.ItemsLayout = DevExpress.XtraBars.Ribbon.RibbonPageGroupItemsLayout.TwoRows;
                    //增加删除和新增的格式样式转换

                    btn_DelLine.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
                    btn_AddLine.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
                    this.btn_Cancel.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
                    this.btn_Save.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
                    EBCtrl.setEbGridPro(true, true);
                }
                // These five list types get a compact MacOffice ribbon with small text buttons.
                // Unlike 关联Sku, they keep the default grid options.
                if (m_enumListType == EnumListType.按商品数量拆单 || m_enumListType == EnumListType.按商品拆单 || m_enumListType == EnumListType.商品调整|| m_enumListType == EnumListType.手工拆单 || m_enumListType == EnumListType.赠品调整)
                {
                    EB_RibbonControl.Height = 100;
                    EB_RibbonControl.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.MacOffice;
                    ribbonPageGroup2.ItemsLayout = DevExpress.XtraBars.Ribbon.RibbonPageGroupItemsLayout.TwoRows;
                    ribbonSplitItem.ItemsLayout = DevExpress.XtraBars.Ribbon.RibbonPageGroupItemsLayout.TwoRows;

                    btn_DelLine.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
                    btn_AddLine.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
                    this.btn_Cancel.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
                    this.btn_Save.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
                }
                #endregion

                // Runs after the grid is built. SetCtrlEvent removes each handler before adding
                // it, so reload can call it again without creating double subscriptions.
                this.SetVoucherState(this.enumInitState);
                this.SetCtrlEvent();

                // Keeps the Rows.Count check below from throwing when the service returned no body
                // table.
                if (dtBodyData == null)
                {
                    dtBodyData = new DataTable();
                }

                if (dtBodyData.Rows.Count > 0)
                {
                    // Only 赠品调整 does work in this loop. A row's renum stays editable only while
                    // its preCode is empty: a row with preCode "" can be edited, and a row with
                    // preCode "A1" is locked.
                    for (int i = 0; i < dtBodyData.Rows.Count; i++)
                    {
                        if (m_enumListType != EnumListType.赠品调整)
                        {

                        }
                        else
                        {
                            EBCtrl.SetBodyFieldCanModify(i, "renum", EBCtrl.GetBodyValue(i, "preCode") == "");
                        }
                    }
                }

                // The ratio-maintenance button is visible only for the two adjustment types. For
                // every other type it is hidden here, whatever SetButtonEnable did earlier.
                if(m_enumListType == EnumListType.赠品调整 || m_enumListType==EnumListType.商品调整)
                {
                    btnIrate.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                }
                else
                {
                    btnIrate.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                }
               
            }
            catch (Exception ee)
            {
                // Errors are logged with their stack trace and shown in a message box. The form
                // stays open even though its state may be only partly set up.
                this.LogErr("ERR: e2.Message = " + ee.Message + " e2.StackTrace = " + ee.StackTrace);
                VoucherControl.PubFuncVoucher.MsgBox(ee.Message);
            }
        }

        private void EBCtrl_RepositoryItemButtonEdit_ButtonClick(DataRow dr)
        {
            // Copies one grid row into a GiftAdjustItem. The mapping is preid and prename to the
            // before fields, record and rename to the after fields, num and renum through
            // ConvertToInt16, and irate to times as text.
            GiftAdjustItem giftAdj = new GiftAdjustItem();
            giftAdj.beforeCode = dr["preid"].ToString();
            giftAdj.beforeName = dr["prename"].ToString();
            giftAdj.afterCode = dr["record"].ToString();
            giftAdj.afterName = dr["rename"].ToString();
            giftAdj.totalNum = PubFuncVoucher.ConvertToInt16(dr["num"]);
            giftAdj.num = PubFuncVoucher.ConvertToInt16(dr["renum"]);
            giftAdj.times = dr["irate"].ToString();
        }

        /// <summary>
        /// 设置控件的事件
        /// </summary>
        private void SetCtrlEvent()
        {
            // Every handler is removed before it is added. Calling SetCtrlEvent from both Load and
            // reload therefore leaves exactly one subscription per event.
            this.EBCtrl.eventFillEBRefCtrl -= new EBControl.FillEBRefCtrlHandler(EBCtrl_eventFillEBRefCtrl);
            this.EBCtrl.eventReferClicked -= new EBControl.ReferClickedHandle(EBCtrl_eventReferClicked);
            this.EBCtrl.eventReferDataSelected -= new EBControl.ReferDataSelectedHandle(EBCtrl_eventReferDataSelected);
            this.EBCtrl.eventBodyValueChanged -= new EBControl.BodyValueChangedHandle(EBCtrl_eventBodyValueChanged);
            this.EBCtrl.eventFocusedCellChanged -= new EBControl.FocusedCellChangedHandle(EBCtrl_eventFocusedCellChanged);

            this.EBCtrl.eventFillEBRefCtrl += new EBControl.FillEBRefCtrlHandler(EBCtrl_eventFillEBRefCtrl);
            this.EBCtrl.eventReferClicked += new EBControl.ReferClickedHandle(EBCtrl_eventReferClicked);
            this.EBCtrl.eventReferDataSelected += new EBControl.ReferDataSelectedHandle(EBCtrl_eventReferDataSelected);
            this.EBCtrl.eventBodyValueChanged += new EBControl.BodyValueChangedHandle(EBCtrl_eventBodyValueChanged);
            this.EBCtrl.eventFocusedCellChanged += new EBControl.FocusedCellChangedHandle(EBCtrl_eventFocusedCellChanged);


        }

        void EBCtrl_eventFocusedCellChanged(int row, string fieldname)
        {

            // For 赠品调整, renum is locked again on focus whenever the row has a preCode, so a row
            // cannot be edited before its first refresh. For 按商品数量拆单, whatever field gains focus
            // is made editable.
            if (m_enumListType == EnumListType.赠品调整)
            {
                if (fieldname.ToLower() == "renum")
                {
                    this.EBCtrl.SetBodyFieldCanModify(row, fieldname, EBCtrl.GetBodyValue(row, "preCode") == "");
                }
            }
            else if (m_enumListType == EnumListType.按商品数量拆单)
            {
                this.EBCtrl.SetBodyFieldCanModify(row, fieldname, true);
            }
        }

        /// <summary>
        /// 窗口大小改变
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(System.EventArgs e)
        {
            // base.OnResize raises the Resize event, which calls ResezeControl a second time
            // through FrmSimpleList_OnResize.
            this.ResezeControl();
            base.OnResize(e);
        }
        /// <summary>
        /// 重新计算控件大小
        /// </summary>
        private void ResezeControl()
        {

        }
        private void ShowVoucher()
        {
            try
            {
                // Templates are set first, then data, then the grid is shown. This overload
                // differs from the one below only in calling EBCtrl.ShowVoucher without a flag.
                this.EBCtrl.LayOutType = VoucherControl.EBVoucherLayOutType.SummaryOnly;

                this.EBCtrl.SetVoucherTemplateInfo(dtTemplateSummary, dtHeadTemplate, dtBodyTemplate, null, null);

                this.EBCtrl.SetVoucherDataInfo(dtHeadData, dtBodyData, null, null);

                this.EBCtrl.ShowVoucher();
            }
            catch (Exception ee)
            {
                // Errors here are shown to the user and not rethrown, so Load goes on to wire
                // events even if showing the grid failed.
                VoucherControl.PubFuncVoucher.MsgBox(ee.Message);
            }
        }
        private void ShowVoucher(bool falg)
        {
            try
            {
                this.EBCtrl.LayOutType = VoucherControl.EBVoucherLayOutType.SummaryOnly;

                this.EBCtrl.SetVoucherTemplateInfo(dtTemplateSummary, dtHeadTemplate, dtBodyTemplate, null, null);

                this.EBCtrl.SetVoucherDataInfo(dtHeadData, dtBodyData, null, null);

                EBCtrl.ShowVoucher(falg);
            }
            catch (Exception ee)
            {
                VoucherControl.PubFuncVoucher.MsgBox(ee.Message);
            }
        }

        private void btn_AddLine_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            EBCtrl.AddLine();
            // The flag is set on the control after AddLine returns. Its meaning lies inside
            // EBControl.
            EBCtrl.isnewaddrow = true;
            if (m_enumListType == EnumListType.批量拆单)
            {
                this.EBCtrl.Focus();
            }
            // irate on a new 赠品调整 line is locked, which leaves the ratio to be filled by a
            // reference pick. This and the next block act on whichever row has focus after
            // AddLine.
            if (m_enumListType == EnumListType.赠品调整)
            {
                int r = EBCtrl.GetFocusedRow();
                EBCtrl.SetBodyFieldCanModify(r, "irate", false);
            }
            if (m_enumListType == EnumListType.按商品数量拆单)
            {
                int r = EBCtrl.GetFocusedRow();
                EBCtrl.SetBodyFieldCanModify(r, "csplitnum", true);
            }
        }

        private void btn_DelLine_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // ProcessBeforeDelLine can veto the delete, which happens for 子件明细 when only one row
            // is left. After a delete, ProcessAfterDelLine recomputes dependent values.
            if (!ProcessBeforeDelLine())
                return;
            // 赠品调整 uses EBControl's DeleteLine, and every other type uses DelLine. The two are
            // separate methods on the control.
            if (m_enumListType == EnumListType.赠品调整)
            {
                EBCtrl.DeleteLine();
            }
            else
            {
                EBCtrl.DelLine();
            }
            ProcessAfterDelLine();

        }
        #endregion

        #region 按钮状态
        private void SetButtonEnable()
        {
            // Defaults are reset first: the split group, the cancel button and the instruction
            // header are hidden. Types without a branch below (按商品拆单, 按商品数量拆单, 子件明细, 日志) keep the
            // designer's visibility for save, add and delete.
            this.ribbonSplitItem.Visible = false;
            this.SetButtonEnable(this.btn_Cancel, false);
            this.barHeaderItem2.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            if (m_enumListType == EnumListType.赠品调整)
            {
                this.SetButtonEnable(this.btn_Save, true);
                this.SetButtonEnable(this.btn_AddLine, true);
                this.SetButtonEnable(this.btn_DelLine, true);
            }
            else if (m_enumListType == EnumListType.商品调整)
            {
                this.SetButtonEnable(this.btn_Save, true);
                this.SetButtonEnable(this.btn_AddLine, false);
                this.SetButtonEnable(this.btn_DelLine, false);
            }
            else if (m_enumListType == EnumListType.手工拆单)
            {
                this.SetButtonEnable(this.btn_Save, true);
                this.SetButtonEnable(this.btn_AddLine, false);
                this.SetButtonEnable(this.btn_DelLine, false);
            }
            else if (m_enumListType == EnumListType.批量拆单)
            {
                // Only 批量拆单 shows the split-style group. GetParaXML reads its check items when
                // saving.
                this.ribbonSplitItem.Visible = true;
                this.SetButtonEnable(this.btn_Save, true);
                this.SetButtonEnable(this.btn_AddLine, true);
                this.SetButtonEnable(this.btn_DelLine, true);
                this.btn_Save.Caption = "确定";
            }
            else if (m_enumListType == EnumListType.发货明细)
            {
                this.SetButtonEnable(this.btn_Save, true);
                this.SetButtonEnable(this.btn_AddLine, true);
                this.SetButtonEnable(this.btn_DelLine, false);
            }
            else if (m_enumListType == EnumListType.出库称重)
            {
                this.SetButtonEnable(this.btn_Save, true);
                this.SetButtonEnable(this.btn_AddLine, false);
                this.SetButtonEnable(this.btn_DelLine, false);
                this.btn_Save.Caption = "确定";
            }
            else if (m_enumListType == EnumListType.手工合并)
            {
                this.SetButtonEnable(this.btn_Save, true);
                this.SetButtonEnable(this.btn_AddLine, false);
                this.SetButtonEnable(this.btn_DelLine, false);
                // 手工合并 is the only type that shows the cancel button and the instruction to pick
                // the order whose shipping address is used.
                this.SetButtonEnable(this.btn_Cancel, true);
                this.btn_Save.Caption = "确定";
                this.barHeaderItem2.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;

            }
            else if (m_enumListType == EnumListType.关联查询 || m_enumListType == EnumListType.退款关联查询)
            {
                this.SetButtonEnable(this.btn_Save, true);
                this.SetButtonEnable(this.btn_AddLine, false);
                this.SetButtonEnable(this.btn_DelLine, false);
                this.btn_Save.Caption = "确定";
            }
            else if (m_enumListType == EnumListType.可用量查询)
            {
                this.SetButtonEnable(this.btn_Save, true);
                this.SetButtonEnable(this.btn_AddLine, false);
                this.SetButtonEnable(this.btn_DelLine, false);
                this.btn_Save.Caption = "确定";
            }
            else if (m_enumListType == EnumListType.关联Sku)
            {
                this.SetButtonEnable(this.btn_Save, true);
                this.SetButtonEnable(this.btn_AddLine, false);
                this.SetButtonEnable(this.btn_DelLine, false);
            }
        }
        /// <summary>
        /// Changes only Visibility. A hidden item cannot be clicked, while Enabled is left alone.
        /// </summary>
        private void SetButtonEnable(DevExpress.XtraBars.BarButtonItem button, bool enable)
        {
            if (enable)
            {
                button.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
            }
            else
            {
                button.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            }
        }




        #endregion


        #region 日志

        private void LogInfo(string str)
        {
            VoucherControl.Logger.LogInfo(str);
        }
        private void LogErr(string str)
        {
            VoucherControl.Logger.LogErr(str);
        }

        #endregion

        /// <summary>
        /// 根据字段名清空相关字段的值
        /// </summary>
        private bool SetRefNullValue(int row, string fieldName)
        {
            // Warehouse code and name are always cleared together, so clearing either one blanks
            // both. A return of true makes the caller skip all validation and logging for the
            // emptied cell.
            if (fieldName == "cwhcode" || fieldName == "cwhname")
            {
                EBCtrl.SetBodyValue_NoTrigger(row, "cwhcode", "", ref errInfo);
                EBCtrl.SetBodyValue_NoTrigger(row, "cwhname", "", ref errInfo);
                return true;
            }
            else if (fieldName == "cbatch" || fieldName == "cinvsn" || fieldName == "cposname")
            {
                EBCtrl.SetBodyValue_NoTrigger(row, fieldName, "", ref errInfo);
                return true;
            }
            else if (fieldName == "cfree1" || fieldName == "cfree2" || fieldName == "cfree3" || fieldName == "cfree4" || fieldName == "cfree5" || fieldName == "cfree6" || fieldName == "cfree7" || fieldName == "cfree8" || fieldName == "cfree9" || fieldName == "cfree10")
            {
                EBCtrl.SetBodyValue_NoTrigger(row, fieldName, "", ref errInfo);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Accepts only text that long.TryParse reads as a whole number under the current culture.
        /// For example, "12" gives true, while "1.5", "" and null give false.
        /// </summary>
        public static bool IsNumber(Object sNum)
        {
            if (sNum == null)
            {
                return false;
            }
            long result;
            if (long.TryParse(sNum.ToString(), out result))
                return true;
            return false;

        }
        /// <summary>
        /// Each branch rejects an edit by setting ret to 0 and usually returns early. For 商品调整 and
        /// 赠品调整 a rejected irate is also replaced through the ref fieldValue. Exceptions are logged
        /// and rethrown to EBControl.
        /// </summary>
        void EBCtrl_eventBodyValueChanged(int row, string fieldName, ref string fieldValue, string fieldOldValue, ref int ret)
        {
            try
            {
                // An emptied reference field is cleared together with its paired field, and the
                // method returns before any list-type validation.
                if (fieldValue == "")
                {
                    if (this.SetRefNullValue(row, fieldName))
                        return;
                }
                string destfieldvalue = "";
                if (m_enumListType == EnumListType.手工拆单)
                {
                    if (fieldName.Trim() == "isplitnum")
                    {
                        // Text that is not numeric is rejected before decimal.Parse runs.
                        if (!VoucherControl.PubFuncVoucher.IsCanConvertToDecimal(fieldValue))
                        {
                            MessageBox.Show("拆分数量要大于零而且小于等于原单数量。");
                            ret = 0;
                            return;
                        }
                        // Worked example: with iorinum 5, an isplitnum of 3 writes 2 into iresnum.
                        // An isplitnum of 0 or 6 is rejected with a message and leaves iresnum
                        // unchanged.
                        int afternum = VoucherControl.PubFuncVoucher.ConvertToInt32(decimal.Parse(fieldValue));
                        int num = VoucherControl.PubFuncVoucher.ConvertToInt32(decimal.Parse(EBCtrl.GetBodyValue(row, "iorinum")));
                        if (afternum <= 0 || afternum > num)
                        {
                            MessageBox.Show("拆分数量要大于零而且小于等于原单数量。");
                            ret = 0;
                            return;
                        }

                        string oldresnum = fieldOldValue;
                        string fine = "";
                        string newresnum = "";
                        newresnum = (num - afternum).ToString();
                        EBCtrl.SetBodyValue_NoTrigger(row, "iresnum", newresnum, ref fine);

                    }
                    else if (fieldName.Trim() == "citemcode" || fieldName.Trim() == "citemname")
                    {
                        // Text typed into the item code or name is looked up in the SKU reference.
                        // If nothing matches the edit is rejected, and a unique match fills the
                        // row.
                        bool bsuccess = FillRowByNoInterfaceRefer("ec_productskuref", false, row, fieldName, fieldName, ref fieldValue);
                        if (!bsuccess)
                            ret = 0;
                    }
                }
                else if (m_enumListType == EnumListType.商品调整)
                {
                    if (fieldName.Trim() == "caftercode")
                    {
                        // The typed after-code is matched against the reference's citemcode
                        // column, and the matched values are written into the caftercode mapping.
                        bool bsuccess = this.FillRowByNoInterfaceRefer("ec_productskuref", false, row, "citemcode", fieldName, ref fieldValue);
                        if (!bsuccess)
                            ret = 0;
                    }
                    else if (fieldName.Trim() == "irate")
                    {
                        // irate must be a positive whole number. For example, "0", "-2" or "x"
                        // show a message, are rejected and become "1", while "3" is accepted. A
                        // value that passes IsNumber but is too large for int makes int.Parse
                        // throw, which the catch below logs and rethrows.
                        if ((fieldValue != "") && IsNumber(fieldValue) && int.Parse(fieldValue) > 0)
                        {
                        }
                        else
                        {
                            MessageBox.Show("调整倍数必须为大于0的正整数");
                            ret = 0;
                            fieldValue = "1";
                            return;
                        }
                    }
                }
                else if (m_enumListType == EnumListType.按商品拆单 || m_enumListType == EnumListType.按商品数量拆单)
                {
                    // This loop runs for every edited field, but only procode edits can match.
                    // Both split-by-SKU types then resolve precode and crulecode through the SKU
                    // reference.
                    DataTable dt = EBCtrl.BodyData;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // The duplicate check only applies to the procode column and skips the
                        // edited row itself. The return here skips the logging below, and ret is
                        // set to 0, so the duplicate value is rejected.
                        if (i != row && dt.Rows[i][fieldName].ToString() == fieldValue && fieldName == "procode")
                        {

                            DevTips.ShowMsg($"SKU[{fieldValue}]已存在", DevTips.MsgType.ERROR);
                            ret = 0;
                            return;

                        }
                    }
                    if (fieldName.Trim() == "precode")
                    {
                        bool bsuccess = this.FillRowByNoInterfaceRefer("ec_productskuref", false, row, fieldName, fieldName, ref fieldValue);
                        if (!bsuccess)
                            ret = 0;
                    }
                    if (fieldName.Trim() == "crulecode")
                    {
                        bool bsuccess = this.FillRowByNoInterfaceRefer("ec_productskuref", false, row, fieldName, fieldName, ref fieldValue);
                        if (!bsuccess)
                        {
                            ret = 0;
                        }
                    }


                }
                else if (m_enumListType == EnumListType.赠品调整)
                {
                    if (fieldName.Trim().ToLower() == "renum")
                    {
                        // Only numeric values of zero or less are rejected here. Non-numeric text
                        // passes this check.
                        if (VoucherControl.PubFuncVoucher.IsCanConvertToDecimal(fieldValue)
                            && VoucherControl.PubFuncVoucher.ConvertToDecimal(fieldValue) <= 0)
                        {
                            MessageBox.Show("赠品数量不可以小于等于零。");
                            ret = 0;
                            return;
                        }
                    }
                    else if (fieldName.Trim() == "recode")
                    {
                        // recode is matched on the reference's citemcode and rename on its
                        // citemname. Each writes back through the template mapping of the edited
                        // field.
                        bool bsuccess = this.FillRowByNoInterfaceRefer("ec_productskuref", false, row, "citemcode", fieldName, ref fieldValue);
                        if (!bsuccess)
                            ret = 0;
                    }
                    else if (fieldName.Trim() == "rename")
                    {
                        bool bsuccess = this.FillRowByNoInterfaceRefer("ec_productskuref", false, row, "citemname", fieldName, ref fieldValue);
                        if (!bsuccess)
                            ret = 0;
                    }
                    else if (fieldName.Trim() == "irate")
                    {
                        if ((fieldValue != "") && IsNumber(fieldValue) && int.Parse(fieldValue) > 0)
                        {
                        }
                        else
                        {
                            MessageBox.Show("调整倍数必须为大于0的正整数");
                            ret = 0;
                            fieldValue = "1";
                            return;
                        }
                    }
                }

                // Every edit that no branch returned from early is logged, including those
                // rejected through a failed lookup.
                this.LogInfo("单据表体字段改变 row = " + row.ToString() + "  fieldName = " + fieldName + " fieldValue = " + fieldValue);



            }
            catch (Exception e)
            {
                this.LogErr("ERR: e2.Message = " + e.Message + " e2.StackTrace = " + e.StackTrace);
                throw e;
            }
        }

        void EBCtrl_eventReferClicked(string refid, bool bHeader, int row, string fieldname, string fieldvalue, ref bool bCtrlInnerProcess)
        {
            this.LogInfo("单据处理参照  fieldName = " + fieldname + " fieldValue = " + fieldvalue);

            //先处理参照展示的问题
            if (PubFuncVoucher.isNeedOutRef(refid))
            {
                // The typed cell text becomes the popup's filter. When the cell is empty, the
                // always-true "1=1" is used.
                string strFilter = "1=1";
                if (fieldvalue != "")
                {
                    strFilter = fieldvalue;
                }


                FrmPopDevRef frmRefer = new FrmPopDevRef();
                frmRefer.InitPara(refid, bHeader, row, fieldname, fieldvalue, strFilter, PubFuncYH.SessionId, PubFuncYH.helper);

                if (m_enumListType == EnumListType.赠品调整)
                {
                    string fieldPre = EBCtrl.GetBodyDataTableValue(row, "precode");//参照前的cpocode
                    string fieldAft = EBCtrl.GetBodyDataTableValue(row, fieldname);//参照前的cposname
                    // Multi-select is allowed only when both precode and the clicked field are
                    // empty. For example, with precode "P1" and an empty field, only a single row
                    // can be picked. Every other combination also forces single select.
                    if (string.IsNullOrEmpty(fieldPre) && string.IsNullOrEmpty(fieldAft))//如果都为空则都可以选择
                    {
                        frmRefer.IsSingleSelect = false;
                    }
                    else if (string.IsNullOrEmpty(fieldAft))//如果AFT为空只能单选
                    {
                        frmRefer.IsSingleSelect = true;
                    }
                    else if (string.IsNullOrEmpty(fieldPre))//如果PRE为空只能单选
                    {
                        frmRefer.IsSingleSelect = true;
                    }
                    else
                    {
                        frmRefer.IsSingleSelect = true;
                    }
                }
                else if (m_enumListType == EnumListType.商品调整 || m_enumListType == EnumListType.关联Sku)
                    frmRefer.IsSingleSelect = true;
                else
                    frmRefer.IsSingleSelect = false;


                frmRefer.eventFrmReferOKClicked -= new FrmPopDevRef.FrmReferOKClickedHandle(this.Frm_eventFrmReferOKClicked);
                frmRefer.eventFrmReferOKClicked += new FrmPopDevRef.FrmReferOKClickedHandle(this.Frm_eventFrmReferOKClicked);
                // ShowDialog is modal, so Frm_eventFrmReferOKClicked has already filled the grid
                // before bCtrlInnerProcess is set below.
                frmRefer.ShowDialog(this);

                bCtrlInnerProcess = false;
            }
        }

        void Frm_eventFrmReferOKClicked(string refId, bool bHeader, int row, string fieldname, DataTable dtReturn)
        {
            try
            {
                VoucherControl.Logger.LogInfo("参照返回数据集 开始 列表类型 = " + m_enumListType + " refId = " + refId + " fieldName = " + fieldname);

                // A pick that returns no rows is logged and ignored, so the grid is left unchanged
                // and focus is not reset.
                if (dtReturn == null || dtReturn.Rows.Count < 1)
                {
                    VoucherControl.Logger.LogErr("参照返回数据集为空。 列表类型 = " + m_enumListType + " refId = " + refId + " fieldName = " + fieldname);
                    return;
                }

                //单据上的这些参照栏目都提供了参照返回字段enumtypestring。不必针对每个单据类型分开写代码了。
                if (!bHeader && RefConfig.ReturnReflist().Contains(refId) && dtReturn.Rows.Count > 0)
                {
                    FillBodyAfterReferMultiLine(row, fieldname, dtReturn, this.GetRefReturnFields(m_enumListType, refId, fieldname));

                }
                this.EBCtrl.SetFocusNull();

                // The current cell is redrawn from the data source only for single-row picks.
                // Multi-row picks have added lines through FillBodyAfterReferMultiLine.
                if (dtReturn.Rows.Count == 1)
                    this.EBCtrl.DisplayCurCellValueFromDataSource();
                VoucherControl.Logger.LogInfo("参照返回数据集 结束 列表类型 = " + m_enumListType + " refId = " + refId + " fieldName = " + fieldname);
            }
            catch (Exception e)
            {
                this.LogErr("ERR: e2.Message = " + e.Message + " e2.StackTrace = " + e.StackTrace);
                throw e;
            }
        }

        private void FillBodyAfterReferMultiLine(int row, string fieldname, DataTable dtReturn, Dictionary<string, string> returFields)
        {
            try
            {
                // For both split-by-SKU types, each returned key is compared with the same column
                // in every existing row, the target row included. A single clash shows a message
                // and aborts all filling, including the rows that did not clash.
                if (dtReturn != null && (this.m_enumListType == EnumListType.按商品拆单 || m_enumListType == EnumListType.按商品数量拆单))
                {
                    string returnfield = string.Empty;

                    if (returFields.ContainsKey(fieldname))
                    {
                        returnfield = returFields[fieldname].ToString();
                    }
                    for (int i = 0; i < dtReturn.Rows.Count; i++)
                    {
                        for (int k = 0; k < EBCtrl.BodyData.Rows.Count; k++)
                        {
                            if (dtReturn.Rows[i][returnfield].ToString() == EBCtrl.BodyData.Rows[k][fieldname].ToString())
                            {
                                DevTips.ShowMsg($"SKU[{dtReturn.Rows[i][returnfield].ToString()}]已存在", DevTips.MsgType.ERROR);

                                return;

                            }
                        }
                    }
                }

                int nowrow = row;
                string pkValue = "";
                // dtReturn is null when FillRowByNoInterfaceRefer handles an emptied cell. Every
                // mapped field of that row is then blanked.
                if (dtReturn == null)
                {
                    foreach (string _tmptablcefield in returFields.Keys)
                    {
                        EBCtrl.SetBodyValue_NoTrigger(nowrow, _tmptablcefield, "", ref this.errInfo);
                    }
                }
                else
                {
                    // Worked example: three rows picked at row 4. Returned row 0 fills row 4, and
                    // returned rows 1 and 2 each go into a new line from AddLine. Finally row 4's
                    // own field gets row 0's mapped key.
                    for (int i = 0; i <= dtReturn.Rows.Count - 1; i++)
                    {
                        if (i > 0)
                        {
                            nowrow = EBCtrl.AddLine();
                        }
                        foreach (string _tmptablcefield in returFields.Keys)
                        {
                            // csplitnum is never overwritten by a reference, so a split quantity
                            // the user typed survives a new SKU pick.
                            if (_tmptablcefield == "csplitnum")
                            {
                                continue;
                            }
                            if (i == 0)//第一行才能参照到，其他行只是复制
                                if (returFields.ContainsKey(fieldname))
                                    pkValue = dtReturn.Rows[i][returFields[fieldname]].ToString();

                            EBCtrl.SetBodyValue_NoTrigger(nowrow, _tmptablcefield, dtReturn.Rows[i][returFields[_tmptablcefield]], ref this.errInfo);
                        }
                    }
                    // If fieldname is not a key of the mapping, pkValue stays "" and the edited
                    // field ends up cleared.
                    EBCtrl.SetBodyValue_NoTrigger(row, fieldname, pkValue, ref this.errInfo);
                }

            }
            catch (Exception e)
            {
                this.LogErr("ERR: e2.Message = " + e.Message + " e2.StackTrace = " + e.StackTrace);
                throw e;
            }
        }

        /// <summary>
        /// Set by Load and reload. dtBodyData is filled by ListFormServices, handed to EBControl
        /// and cleared by SetBarStatus before each reload.
        /// </summary>
        DataTable dtHeadData;
        DataTable dtBodyData;
        DataTable dtHeadTemplate;
        DataTable dtBodyTemplate;
        DataTable dtTemplateSummary;


        void EBCtrl_eventFillEBRefCtrl(EBRefCtrl refControl, bool bHeader, int row, string fieldname, string fieldvalue)
        {
            try
            {
                this.LogInfo("填充参照控件  fieldName = " + fieldname + " fieldValue = " + fieldvalue);

                // Every reference control gets the same URL, helper and SQL data source. Because
                // the switch has only a default case, every refId also gets the condition "1=1".
                refControl.OriUrl = ListCommon.oriUrl;
                refControl.m_Helper = PubFuncYH.helper;
                refControl.SourceFrom = DataSourceFrom.Sql;
                switch (refControl.RefId.ToLower())
                {
                    default:
                        refControl.Condition = "1=1";
                        break;
                }
            }
            catch (Exception e)
            {
                this.LogErr("ERR:e.Message = " + e.Message + " e.StackTrace = " + e.StackTrace);
            }
        }


        void EBCtrl_eventReferDataSelected(EBRefCtrl refControl, bool bHeader, int row, string fieldname, string fieldvalue)
        {
            try
            {
                VoucherControl.Logger.LogInfo("参照返回数据集 开始  bHeader = " + bHeader.ToString() + "   row = " + row.ToString() + " fieldName = " + fieldname + " fieldValue = " + fieldvalue);
                // errInfo is cleared here so that the message box at the end shows only errors
                // from this pick.
                this.errInfo = "";
                string refid = refControl.RefId.ToLower();

                DataTable dtFill = refControl.ResultData;

                if (dtFill == null || dtFill.Rows.Count < 1)
                {
                    VoucherControl.Logger.LogErr("参照返回数据集为空。 refId=" + refid + "  bHeader = " + bHeader.ToString() + "  row = " + row.ToString() + " fieldName = " + fieldname + " fieldValue = " + fieldvalue);
                    return;
                }
                //因为界面设置时 HeaderEnabled 属性，与此处还是不匹配 所以 HeaderEnabled == true 传给Header返回参数非bHeader
                if (PubFuncList.IsSimpleFillAllReturnField(m_enumListType.ToString(), bHeader, fieldname, refid))
                {
                    foreach (DataColumn dcReturn in dtFill.Columns)
                    {
                        string FilledColName = "";

                        FilledColName = dcReturn.ColumnName;
                        //表体填充数据：存在表体填充ColName 字段。表头填充只能是headdata中存在的字段。
                        if (!bHeader
                             && dtBodyData.Columns.Contains(FilledColName))
                        {
                            EBCtrl.SetBodyValue_NoTrigger(row, FilledColName, PubFuncVoucher.ConvertToString(dtFill.Rows[0][FilledColName]), ref this.errInfo);
                        }
                        else
                        {
                            LogErr("参照信息填充失败，提供的数据表不包括参照返回的" + FilledColName + "字段。bHeader =" + bHeader.ToString() +
                                   " refid =" + refid + " fieldname =" + fieldname + "  FilledColName = " + FilledColName);

                            this.LogInfo("模板表体数据 = " + VoucherControl.PubFuncVoucher.GetDataTableXML(dtBodyData));
                        }
                    }
                }
                else
                {
                    // Otherwise the mapping from GetRefReturnFields decides which grid field
                    // receives which reference column.
                    Dictionary<string, string> returnfields = this.GetRefReturnFields(m_enumListType, refid, fieldname);
                    foreach (string refname in returnfields.Keys)
                    {
                        EBCtrl.SetBodyValue_NoTrigger(row, refname, PubFuncVoucher.ConvertToString(dtFill.Rows[0][returnfields[refname]]), ref this.errInfo);
                    }
                }
                if (errInfo != "")
                {
                    VoucherControl.PubFuncVoucher.MsgBox(errInfo);
                }

                VoucherControl.Logger.LogInfo("参照返回数据集 结束  bHeader = " + bHeader.ToString() + "   row = " + row.ToString() + " fieldName = " + fieldname + " fieldValue = " + fieldvalue);
            }
            catch (Exception e)
            {
                this.LogErr("ERR:e.Message = " + e.Message + " e.StackTrace = " + e.StackTrace);
            }
        }

        /// <summary>
        /// Finds the first template row whose fieldname matches without regard to case and returns
        /// the requested column of that row as text. If no row matches, the result is "".
        /// </summary>
        private string GetBodyTemplateValue(string fieldName, string ReturnField)
        {
            string result = "";
            foreach (DataRow dr in this.dtBodyTemplate.Rows)
            {
                if (fieldName.ToLower() == dr["fieldname"].ToString().ToLower())
                {
                    result = dr[ReturnField].ToString();
                    break;
                }
            }
            return result;
        }



        private Dictionary<string, string> GetReturnFields(string fieldname)
        {
            // The template's enumtypestring for a field holds a JSON object that maps grid field
            // names to reference result columns. It is deserialised here into a dictionary.
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(this.GetBodyTemplateValue(fieldname, "enumtypestring"));
        }

        private Dictionary<string, string> GetRefReturnFields(EnumListType listType, string refid, string fieldname)
        {
            Dictionary<string, string> returnFields = new Dictionary<string, string>();
            // Later blocks overwrite this result. For both split-by-SKU types, the template
            // mapping is used whatever the refId, because the last block always reassigns it.
            if (refid == "ec_productskuref")//货品SKU参照返回值
            {
                returnFields = GetReturnFields(fieldname);
            }
            if (m_enumListType == EnumListType.赠品调整)
            {
                //参照货品返回
                if (refid == "ec_productskuref" && (fieldname == "recode" || fieldname == "rename"))
                {
                    returnFields = GetReturnFields(fieldname);
                }
                //参照比例维护返回
                if (string.Equals(refid, "ec_scaleMaintainref", StringComparison.OrdinalIgnoreCase))
                {
                        returnFields = GetReturnFields(fieldname);
                }

            }
            if (m_enumListType == EnumListType.商品调整)
            {
                //参照货品返回
                if (refid == "ec_productskuref" && (fieldname == "caftercode" || fieldname == "caftername"))
                {
                     returnFields = GetReturnFields(fieldname);
                }
                if (string.Equals(refid, "ec_scaleMaintainref", StringComparison.OrdinalIgnoreCase))
                {
                        returnFields = GetReturnFields(fieldname);
                }
            }
            if (m_enumListType == EnumListType.手工拆单)
            {
                //参照货品返回
                if (refid == "ec_productskuref" && (fieldname == "citemcode" || fieldname == "citemname"))
                {
                    returnFields.Add("citemcode", @"productskus_id");
                    returnFields.Add("citemname", @"skuName");
                }
                if (refid == "ref_item_plat" && (fieldname == "citemcode" || fieldname == "citemname"))
                {
                    returnFields.Add("citemcode", @"citemcode");
                    returnFields.Add("citemname", @"citemname");
                }

                if (refid == "ref_warehouse" && (fieldname == "cwhcode" || fieldname == "cwhname"))
                {
                    returnFields.Add("cwhcode", "cwhcode");
                    returnFields.Add("cwhname", "cwhname");
                }

            }
            if (m_enumListType == EnumListType.按商品拆单 || m_enumListType == EnumListType.按商品数量拆单)
            {
                //参照货品返回
                returnFields = GetReturnFields(fieldname);
            }
            return returnFields;
        }


        private void btn_Save_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // The refresh flag is set before any check can veto, so it stays true even when
                // saving is aborted. The cancel button sets it to false.
                CardFormFunc.bNeedRefresh = true;

                bool bSuccess = true;
                EBCtrl.ProtectUnLoad();
                // A subscriber can stop the save by setting bSuccess to false. In that case no
                // JSON is built and the form stays open.
                if (this.eventSaveCheck != null)
                {
                    this.eventSaveCheck(m_enumListType, EBCtrl.GetBodyView_Current(), GetParaXML(), ref bSuccess);
                    if (!bSuccess) return;
                }
                string saveJson = "";
                saveJson=GetSaveJson(EBCtrl.GetDataCurrentDS(), m_enumListType);
                LogInfo(saveJson);
                if (this.eventSaveClicked != null)
                {
                    // The save subscriber receives the JSON, the list filter and the split-style
                    // XML. If it reports failure, the temp table is kept and the form stays open.
                    this.eventSaveClicked(saveJson, this.StrListFilter, GetParaXML(), ref bSuccess);

                    if (!bSuccess) return;

                }

                if ((m_enumListType == EnumListType.关联查询 || m_enumListType == EnumListType.退款关联查询) && IsSafeTableName(this.tmptbl))
                {
                    // The table name is concatenated into SQL only after IsSafeTableName has
                    // accepted it. "if exists" makes the drop a no-op when the table is already
                    // gone.
                    string strsql = "if exists(select top 1 1 from sysobjects where id = OBJECT_ID('" + this.tmptbl + "'))  drop table " + this.tmptbl + "; ";
                    PubFuncList.GetDataTable(strsql, "body");
                }
                // While PubFunc.IsTest is set, the form stays open after a successful save.
                if (!PubFunc.IsTest)
                    this.Close();
            }
            catch (Exception ee)
            {
                this.LogErr("ERR: e2.Message = " + ee.Message + " e2.StackTrace = " + ee.StackTrace);
                VoucherControl.PubFuncVoucher.MsgBox(ee.Message);
            }
        }

        private string GetSaveJson(DataSet ds,EnumListType en)
        {
            string result = string.Empty;
            // Each mapped type reads the "Current" table of the grid's dataset. Types without a
            // mapping return "", so subscribers receive an empty string. 关联Sku serialises the
            // DataTable itself.
            switch (en)
            {
                case EnumListType.赠品调整:
                    result =  JsonConvert.SerializeObject(ModelMap.MapGiftAdjust(ds.Tables["Current"]));
                    break;
                case EnumListType.商品调整:
                    result = JsonConvert.SerializeObject(ModelMap.MapGoodsAdjust(ds.Tables["Current"]));
                    break;
                case EnumListType.手工拆单:
                    result  = JsonConvert.SerializeObject(ModelMap.MapSplitByHand(ds.Tables["Current"]));
                    break;
                case EnumListType.批量拆单:
                    result = JsonConvert.SerializeObject(ModelMap.MapTradeSplitByLarge(ds.Tables["Current"]));
                    break;
                case EnumListType.按商品拆单:
                    result = JsonConvert.SerializeObject(ModelMap.MapTradeSplitBySku(ds.Tables["Current"]));
                    break;
                case EnumListType.按商品数量拆单:
                    result = JsonConvert.SerializeObject(ModelMap.MapTradeSplitBySkuNum(ds.Tables["Current"]));
                    break;
                case EnumListType.子件明细:
                    break;
                case EnumListType.发货明细:
                    break;
                case EnumListType.手工合并:
                    result = JsonConvert.SerializeObject(ModelMap.TradeMergeByHand(ds.Tables["Current"]));
                    break;
                case EnumListType.出库称重:
                    break;
                case EnumListType.日志:
                    break;
                case EnumListType.关联查询:
                    break;
                case EnumListType.退款关联查询:
                    break;
                case EnumListType.关联Sku:
                    result = JsonConvert.SerializeObject(ds.Tables["Current"]);
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// bSuccess arrives as true, and a handler sets it to false to veto the save.
        /// </summary>
        public delegate void SaveCheckHandler(EnumListType listType, DataView dv, string strParaXML, ref bool bSuccess);
        public event SaveCheckHandler eventSaveCheck;

        public delegate void SaveClickedHandler(string saveJson, string strFilter, string strParaXML, ref bool bSuccess);
        public event SaveClickedHandler eventSaveClicked;

        /// <summary>
        /// 删除行时验证
        /// </summary>
        /// <returns></returns>
        private bool ProcessBeforeDelLine()
        {
            bool bRet = true;
            // Only 子件明细 is guarded. With one row left, the delete is refused with a message.
            if (m_enumListType == EnumListType.子件明细)
            {
                if (EBCtrl.GetRowsCount() <= 1)
                {
                    VoucherControl.PubFuncVoucher.MsgBox("至少保留一行。");
                    bRet = false;
                }
            }

            return bRet;
        }

        /// <summary>
        /// 删除数据行后对其他数据的处理
        /// </summary>
        private void ProcessAfterDelLine()
        {
            try
            {
                this.errInfo = "";
                // Every remaining row's irate becomes round(100 / (rowCount × iusednum), 8). For
                // example, 4 rows with iusednum 2 give 12.5. An iusednum of 0 throws a
                // divide-by-zero, which is caught and logged, and the remaining rows keep their
                // old irate.
                if (m_enumListType == EnumListType.子件明细)//重新计算使用比例
                {
                    int i = EBCtrl.GetRowsCount();
                    decimal iusednum = 0;
                    for (int ii = 0; ii < i; ii++)
                    {
                        if (VoucherControl.PubFuncVoucher.IsCanConvertToDecimal(EBCtrl.GetBodyValue(ii, "iusednum")))
                        {
                            iusednum = VoucherControl.PubFuncVoucher.ConvertToDecimal(EBCtrl.GetBodyValue(ii, "iusednum"));
                            iusednum = Math.Round(100 / (i * iusednum), 8);
                            EBCtrl.SetBodyValue_NoTrigger(ii, "irate", iusednum.ToString(), ref this.errInfo);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                this.LogErr("ERR:e.Message = " + e.Message + " e.StackTrace = " + e.StackTrace);


            }
        }

        private string GetParaXML()
        {
            string result = "";

            // Produces one splitstyle element per checked item, for example
            // "<parameters><splitstyle>1</splitstyle></parameters>" for split by quantity. Every
            // other list type gets "".
            if (m_enumListType == EnumListType.批量拆单)
            {
                result = "<parameters>";
                if (Btn_SplitByItem.Checked) result += "<splitstyle>0</splitstyle>";
                if (Btn_SplitByQuantity.Checked) result += "<splitstyle>1</splitstyle>";
                if (Btn_SplitByRule.Checked) result += "<splitstyle>2</splitstyle>";
                result += "</parameters>";
            }

            return result;
        }
        #region 工具条事件
        private void SetSplitStyle(string source)
        {
            // Styles 0 and 1 reload with an empty flag and style 2 with "byrule". Each case first
            // clears the rows and hides the reference editor.
            if (source == "0")
            {
                dtBodyData.Rows.Clear();
                this.EBCtrl.HideEBRefCtrl();
                this.reload("");
            }
            else if (source == "1")
            {
                dtBodyData.Rows.Clear();
                this.EBCtrl.HideEBRefCtrl();
                this.reload("");
            }
            else if (source == "2")
            {
                dtBodyData.Rows.Clear();
                this.EBCtrl.HideEBRefCtrl();
                this.reload("byrule");
            }
        }
        private void SetBarStatus(string source)
        {
            // Makes the three split check items mutually exclusive. Styles 0 and 1 also set the
            // static RefData.isSplitByGood, while style 2 leaves it unchanged. Each style then
            // clears the rows and reloads the template for that style.
            if (source == "0")
            {
                this.Btn_SplitByItem.Checked = true;
                OmsDevRef.RefData.isSplitByGood = true;
                this.Btn_SplitByQuantity.Checked = false;
                this.Btn_SplitByRule.Checked = false;

                dtBodyData.Rows.Clear();
                this.EBCtrl.HideEBRefCtrl();

                this.reload("");
            }
            else if (source == "1")
            {
                this.Btn_SplitByQuantity.Checked = true;
                this.Btn_SplitByItem.Checked = false;


                OmsDevRef.RefData.isSplitByGood = false;
                this.Btn_SplitByRule.Checked = false;

                dtBodyData.Rows.Clear();
                this.EBCtrl.HideEBRefCtrl();
                this.reload("");
                // This runs after reload because reload rebuilds the grid, which would otherwise
                // reset the editable setting.
                EBCtrl.SetBodyFieldCanModify("csplitnum", true);
                EBCtrl.eventBodyValueChanged += EBCtrl_eventBodyValueChanged;
            }
            else if (source == "2")
            {
                this.Btn_SplitByRule.Checked = true;
                this.Btn_SplitByItem.Checked = false;
                this.Btn_SplitByQuantity.Checked = false;

                dtBodyData.Rows.Clear();
                this.EBCtrl.HideEBRefCtrl();

                this.reload("byrule");
            }


        }

        /// <summary>
        /// 根据非参照栏目填充信息，如果提供的信息为“”则将此字段清空，如果匹配到多条信息则弹出参照窗口选择。
        /// </summary>
        /// <param name="refid"></param>
        /// <param name="bHeader"></param>
        /// <param name="row"></param>
        /// <param name="csourcefieldname">显示在界面上的源字段</param>
        /// <param name="cdestfieldname">传入数据的目的字段</param>
        /// <param name="fieldvalue"></param>
        public bool FillRowByNoInterfaceRefer(string refid, bool bHeader, int row, string csourcefieldname, string cdestfieldname, ref string fieldvalue)
        {
            try
            {
                DataTable dtReturn = null;
                // Only body fields named in the list below are looked up. Any other field, or a
                // header field, returns true without a lookup.
                if (!bHeader)
                {
                    if (csourcefieldname == "citemcode" || csourcefieldname == "citemname" || csourcefieldname == "cinvcode" || csourcefieldname == "crulecode" || csourcefieldname == "crulename" || csourcefieldname == "precode")
                    {
                        if (fieldvalue == "")
                        {
                            // Clearing the text blanks every mapped field of the row and counts as
                            // success.
                            FillBodyAfterReferMultiLine(row, cdestfieldname, dtReturn, GetRefReturnFields(m_enumListType, refid, cdestfieldname));
                            return true;
                        }
                        else
                        {
                            dtReturn = PubFuncList.GetPopDevRefNoInterfaceData(refid, bHeader, row, csourcefieldname, fieldvalue);
                            // A lookup that finds no rows rejects the edit with a message.
                            if (dtReturn.Rows.Count == 0)
                            {
                                VoucherControl.PubFuncVoucher.MsgBox("没有找到匹配的数据源。");
                                return false;
                            }
                            else if (dtReturn.Rows.Count > 1)
                            {
                                // Several matches open a single-select popup filtered by the typed
                                // text. The popup's OK handler fills the row, and the method falls
                                // through to return true.
                                FrmPopDevRef frmRefer = new FrmPopDevRef();

                                frmRefer.InitPara(refid, bHeader, row, cdestfieldname, fieldvalue, fieldvalue, PubFuncYH.SessionId, PubFuncYH.helper);
                                frmRefer.IsSingleSelect = true;
                                frmRefer.eventFrmReferOKClicked -= new FrmPopDevRef.FrmReferOKClickedHandle(this.Frm_eventFrmReferOKClicked);
                                frmRefer.eventFrmReferOKClicked += new FrmPopDevRef.FrmReferOKClickedHandle(this.Frm_eventFrmReferOKClicked);

                                frmRefer.ShowDialog(this);
                             
                            }
                            else
                            {
                                FillBodyAfterReferMultiLine(row, cdestfieldname, dtReturn, GetRefReturnFields(m_enumListType, refid, cdestfieldname));
                                // A single match fills the row, then replaces the typed text by
                                // ref with the mapped key, so the cell shows the looked-up value.
                                // The mapping must contain the destination field, or this lookup
                                // throws.
                                fieldvalue = dtReturn.Rows[0][GetRefReturnFields(m_enumListType, refid, cdestfieldname)[cdestfieldname]].ToString();
                                this.EBCtrl.SetFocusNull();
                                //填充表体数据
                                return true;
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                this.LogErr("ERR: e2.Message = " + e.Message + " e2.StackTrace = " + e.StackTrace);
                throw e;
            }
        }



       




        #endregion

        private void btn_Cancel_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Clearing the refresh flag marks the close as not needing a refresh. Closing still
            // runs FrmSimpleList_FormClosing, which can drop the temp table.
            CardFormFunc.bNeedRefresh = false;
            this.Close();
        }





        /// <summary>
        /// 根据现存量id获取数量
        /// </summary>
        /// <param name="dtQty"></param>
        private void GetAvaQty(DataTable dtQty)
        {
            try
            {
                // An empty table returns without querying. parentid is read only from the first
                // row, so all rows are assumed to share it.
                if (dtQty.Rows.Count < 1)
                    return;

                VoucherControl.Logger.LogInfo("FrmSimpleList 获取现存量 Begin");

                string parentid = dtQty.Rows[0]["parentid"].ToString();
                // Single quotes in parentid are doubled before the value is placed inside the
                // quoted argument of usp_getvouchstock.
                string querycondition = "exec usp_getvouchstock '" + parentid.Replace("'", "''") + "'";
                DataTable dtAvg = PubFuncList.GetDataTable(querycondition, "body");


                if (dtAvg.Rows.Count > 0)
                {
                    for (int i = 0; i < dtQty.Rows.Count; i++)
                    {
                        string tmpParenId = dtQty.Rows[i]["autoid"].ToString();

                        // Each row's autoid is inserted unquoted into the filter. When a match
                        // exists its iavaqty overwrites iquantity, and rows without a match keep
                        // their old quantity.
                        dtAvg.DefaultView.RowFilter = "autoid =" + tmpParenId;

                        if (dtAvg.DefaultView.Count > 0)
                        {
                            dtQty.Rows[i]["iquantity"] = dtAvg.DefaultView[0]["iavaqty"];
                        }
                    }
                }


                VoucherControl.Logger.LogInfo("FrmVoucher 获取现存量 End");
            }
            catch (Exception e)
            {
                VoucherControl.Logger.LogInfo("FrmVoucher 获取现存量 Err:" + e.Message);
                VoucherControl.PubFuncVoucher.MsgBox(e.Message);
            }
        }

        private void FrmSimpleList_FormClosing(object sender, FormClosingEventArgs e)
        {
            // This also runs after a successful save, which has already dropped the table. The "if
            // exists" guard makes the second drop do nothing.
            if ((m_enumListType == EnumListType.关联查询 || m_enumListType == EnumListType.退款关联查询) && IsSafeTableName(this.tmptbl))
            {
                string strsql = "if exists(select top 1 1 from sysobjects where id = OBJECT_ID('" + this.tmptbl + "'))  drop table " + this.tmptbl + "; ";
                PubFuncList.GetDataTable(strsql, "body");
            }
        }

        /// <summary>
        /// 临时表名只允许字母、数字、下划线、#和点
        /// </summary>
        private static bool IsSafeTableName(string name)
        {
            // Accepts only non-empty names made of letters, digits, '_', '#' and '.'.
            // char.IsLetterOrDigit also counts non-ASCII letters. For example, "#tmp_1" and
            // "db.t1" pass, while "t 1" and "a;b" fail.
            if (string.IsNullOrEmpty(name))
                return false;
            foreach (char c in name)
            {
                if (!char.IsLetterOrDigit(c) && c != '_' && c != '#' && c != '.')
                    return false;
            }
            return true;
        }

        private void Btn_SplitByQuantity_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Clicks map to split codes 0 (by item), 1 (by quantity) and 2 (by rule). The by-rule
            // item is hidden in the designer, so code 2 is reached only if that item is made
            // visible.
            SetBarStatus("1");
        }

        private void Btn_SplitByItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            SetBarStatus("0");
        }

        private void Btn_SplitByRule_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            SetBarStatus("2");
        }

        private void Btn_SplitByItem_CheckedChanged_1(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {

        }

        private void Btn_SplitByQuantity_CheckedChanged_1(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {

        }

        private void reload(string flag)
        {
            //加载界面
            try
            {

                // Like Load, but it passes the split flag to ListFormServices. It builds new empty
                // summary and head tables in place of Load's shared ID/Product table.
                ListFormServices.SetTemplateAndData(m_enumListType, this.StrListFilter, ref dtBodyTemplate, ref dtBodyData, false, 1, flag);

                //生成固定的数据摘要
                dtTemplateSummary = new DataTable();
                dtHeadTemplate = new DataTable();
                dtHeadData = new DataTable();

                // Only 手工拆单 replaces quantities in the freshly loaded rows with current stock
                // before they are shown.
                if (m_enumListType == EnumListType.手工拆单)
                {
                    GetAvaQty(dtBodyData);
                }


                // Unlike Load, reload always uses ShowVoucher(false) and skips the ribbon
                // restyling and ratio-button visibility. Those settings stay as Load left them.
                this.SetButtonEnable();
                this.ShowVoucher(false);
                this.SetVoucherState(this.enumInitState);
                this.SetCtrlEvent();
                this.Refresh();
            }
            catch (Exception ee)
            {
                this.LogErr("ERR: e2.Message = " + ee.Message + " e2.StackTrace = " + ee.StackTrace);
                VoucherControl.PubFuncVoucher.MsgBox(ee.Message);
            }

        }
    }

}
